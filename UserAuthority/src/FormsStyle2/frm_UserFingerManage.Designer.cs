namespace UserAuthority.FormsStyle2
{
    partial class frm_UserFingerManage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.dgv1 = new System.Windows.Forms.DataGridView();
            this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NickName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FingerID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblFingerID = new System.Windows.Forms.Label();
            this.numFingerID = new System.Windows.Forms.NumericUpDown();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFingerID)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv1
            // 
            this.dgv1.AllowUserToAddRows = false;
            this.dgv1.AllowUserToDeleteRows = false;
            this.dgv1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.UserName,
            this.NickName,
            this.FingerID});
            this.dgv1.Location = new System.Drawing.Point(12, 12);
            this.dgv1.MultiSelect = false;
            this.dgv1.Name = "dgv1";
            this.dgv1.ReadOnly = true;
            this.dgv1.RowHeadersVisible = false;
            this.dgv1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv1.Size = new System.Drawing.Size(360, 300);
            this.dgv1.TabIndex = 0;
            // 
            // UserName
            // 
            this.UserName.DataPropertyName = "UserName";
            this.UserName.HeaderText = "用户名";
            this.UserName.Name = "UserName";
            this.UserName.ReadOnly = true;
            // 
            // NickName
            // 
            this.NickName.DataPropertyName = "NickName";
            this.NickName.HeaderText = "昵称";
            this.NickName.Name = "NickName";
            this.NickName.ReadOnly = true;
            this.NickName.Width = 140;
            // 
            // FingerID
            // 
            this.FingerID.DataPropertyName = "FingerID";
            this.FingerID.HeaderText = "指纹编号";
            this.FingerID.Name = "FingerID";
            this.FingerID.ReadOnly = true;
            // 
            // lblFingerID
            // 
            this.lblFingerID.Location = new System.Drawing.Point(385, 15);
            this.lblFingerID.Name = "lblFingerID";
            this.lblFingerID.Size = new System.Drawing.Size(60, 20);
            this.lblFingerID.Text = "指纹编号";
            // 
            // numFingerID
            // 
            this.numFingerID.Location = new System.Drawing.Point(450, 12);
            this.numFingerID.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.numFingerID.Name = "numFingerID";
            this.numFingerID.Size = new System.Drawing.Size(100, 21);
            this.numFingerID.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(385, 50);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(80, 28);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "登记";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(475, 50);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(80, 28);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "清除";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // frm_UserFingerManage
            // 
            this.ClientSize = new System.Drawing.Size(605, 325);
            this.Controls.Add(this.dgv1);
            this.Controls.Add(this.lblFingerID);
            this.Controls.Add(this.numFingerID);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frm_UserFingerManage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "指纹管理";
            this.Load += new System.EventHandler(this.frm_UserFingerManage_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFingerID)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView dgv1;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserName;
        private System.Windows.Forms.DataGridViewTextBoxColumn NickName;
        private System.Windows.Forms.DataGridViewTextBoxColumn FingerID;
        private System.Windows.Forms.Label lblFingerID;
        private System.Windows.Forms.NumericUpDown numFingerID;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnSave;
    }
}
