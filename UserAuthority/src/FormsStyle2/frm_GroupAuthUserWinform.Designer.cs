namespace UserAuthority.FormsStyle2
{
    partial class frm_GroupAuthUserWinform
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
            this.lblGroup = new System.Windows.Forms.Label();
            this.cboGroup = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.tvAuth = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // lblGroup
            // 
            this.lblGroup.Location = new System.Drawing.Point(12, 15);
            this.lblGroup.Name = "lblGroup";
            this.lblGroup.Size = new System.Drawing.Size(50, 20);
            this.lblGroup.Text = "群组";
            // 
            // cboGroup
            // 
            this.cboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGroup.Location = new System.Drawing.Point(65, 12);
            this.cboGroup.Name = "cboGroup";
            this.cboGroup.Size = new System.Drawing.Size(180, 21);
            this.cboGroup.TabIndex = 0;
            this.cboGroup.SelectedIndexChanged += new System.EventHandler(this.cboGroup_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(260, 9);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(80, 28);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "保存";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tvAuth
            // 
            this.tvAuth.CheckBoxes = true;
            this.tvAuth.Location = new System.Drawing.Point(12, 45);
            this.tvAuth.Name = "tvAuth";
            this.tvAuth.Size = new System.Drawing.Size(410, 460);
            this.tvAuth.TabIndex = 2;
            // 
            // frm_GroupAuthUserWinform
            // 
            this.ClientSize = new System.Drawing.Size(434, 517);
            this.Controls.Add(this.lblGroup);
            this.Controls.Add(this.cboGroup);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.tvAuth);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frm_GroupAuthUserWinform";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用户群组授权";
            this.Load += new System.EventHandler(this.frm_GroupAuthUserWinform_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblGroup;
        private System.Windows.Forms.ComboBox cboGroup;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TreeView tvAuth;
    }
}
