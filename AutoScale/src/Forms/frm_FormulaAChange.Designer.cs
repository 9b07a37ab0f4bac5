namespace AutoScale.Forms
{
    partial class frm_FormulaAChange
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvFormulaEntry = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblFormulaCode = new System.Windows.Forms.Label();
            this.cbClose = new System.Windows.Forms.CheckBox();
            this.lblNFormulaCodeA = new System.Windows.Forms.Label();
            this.cmbNFormulaCodeA = new System.Windows.Forms.ComboBox();
            this.lblFormulaCodeA = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtFormulaCode = new System.Windows.Forms.TextBox();
            this.txtFormulaCodeA = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaEntry)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvFormulaEntry
            // 
            this.dgvFormulaEntry.AllowUserToAddRows = false;
            this.dgvFormulaEntry.AllowUserToDeleteRows = false;
            this.dgvFormulaEntry.AllowUserToResizeRows = false;
            this.dgvFormulaEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvFormulaEntry.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvFormulaEntry.BackgroundColor = System.Drawing.Color.White;
            this.dgvFormulaEntry.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFormulaEntry.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.MaterialNo,
            this.BucketNo,
            this.MaterialWeight,
            this.dataGridViewTextBoxColumn5,
            this.Speed2,
            this.dataGridViewTextBoxColumn7,
            this.dataGridViewTextBoxColumn8,
            this.DropDiff,
            this.Tolerance,
            this.dataGridViewTextBoxColumn11,
            this.dataGridViewTextBoxColumn12});
            this.dgvFormulaEntry.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvFormulaEntry.Location = new System.Drawing.Point(402, 13);
            this.dgvFormulaEntry.MultiSelect = false;
            this.dgvFormulaEntry.Name = "dgvFormulaEntry";
            this.dgvFormulaEntry.RowHeadersVisible = false;
            this.dgvFormulaEntry.RowTemplate.Height = 23;
            this.dgvFormulaEntry.Size = new System.Drawing.Size(504, 415);
            this.dgvFormulaEntry.TabIndex = 33;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "EntryID";
            this.dataGridViewTextBoxColumn1.HeaderText = "EntryID";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Visible = false;
            // 
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "物料编号";
            this.MaterialNo.Name = "MaterialNo";
            this.MaterialNo.ReadOnly = true;
            this.MaterialNo.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.MaterialNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "BucketNo";
            this.BucketNo.HeaderText = "桶号";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            this.BucketNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // MaterialWeight
            // 
            this.MaterialWeight.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle1.Format = "0.0";
            this.MaterialWeight.DefaultCellStyle = dataGridViewCellStyle1;
            this.MaterialWeight.HeaderText = "重量(g)";
            this.MaterialWeight.Name = "MaterialWeight";
            this.MaterialWeight.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.DataPropertyName = "ParamID";
            this.dataGridViewTextBoxColumn5.HeaderText = "ParamID";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn5.Visible = false;
            // 
            // Speed2
            // 
            this.Speed2.DataPropertyName = "Speed2";
            dataGridViewCellStyle2.Format = "0.0";
            this.Speed2.DefaultCellStyle = dataGridViewCellStyle2;
            this.Speed2.HeaderText = "二段速";
            this.Speed2.Name = "Speed2";
            this.Speed2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Speed2.Visible = false;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.DataPropertyName = "Speed3";
            dataGridViewCellStyle3.Format = "0.0";
            this.dataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewTextBoxColumn7.HeaderText = "三段速";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn7.Visible = false;
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.DataPropertyName = "Inching";
            dataGridViewCellStyle4.Format = "0.0";
            this.dataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn8.HeaderText = "寸动";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn8.Visible = false;
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            dataGridViewCellStyle5.Format = "0.0";
            this.DropDiff.DefaultCellStyle = dataGridViewCellStyle5;
            this.DropDiff.HeaderText = "落差";
            this.DropDiff.Name = "DropDiff";
            this.DropDiff.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            dataGridViewCellStyle6.Format = "0.0";
            this.Tolerance.DefaultCellStyle = dataGridViewCellStyle6;
            this.Tolerance.HeaderText = "超差";
            this.Tolerance.Name = "Tolerance";
            this.Tolerance.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn11
            // 
            this.dataGridViewTextBoxColumn11.DataPropertyName = "UpdateTime";
            this.dataGridViewTextBoxColumn11.HeaderText = "修改时间";
            this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
            this.dataGridViewTextBoxColumn11.ReadOnly = true;
            this.dataGridViewTextBoxColumn11.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn11.Visible = false;
            // 
            // dataGridViewTextBoxColumn12
            // 
            this.dataGridViewTextBoxColumn12.DataPropertyName = "CreateTime";
            this.dataGridViewTextBoxColumn12.HeaderText = "创建时间";
            this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            this.dataGridViewTextBoxColumn12.ReadOnly = true;
            this.dataGridViewTextBoxColumn12.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn12.Visible = false;
            // 
            // lblFormulaCode
            // 
            this.lblFormulaCode.Location = new System.Drawing.Point(12, 22);
            this.lblFormulaCode.Name = "lblFormulaCode";
            this.lblFormulaCode.Size = new System.Drawing.Size(141, 18);
            this.lblFormulaCode.TabIndex = 32;
            this.lblFormulaCode.Text = "配方编号";
            this.lblFormulaCode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbClose
            // 
            this.cbClose.AutoSize = true;
            this.cbClose.Checked = true;
            this.cbClose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbClose.Location = new System.Drawing.Point(34, 412);
            this.cbClose.Name = "cbClose";
            this.cbClose.Size = new System.Drawing.Size(84, 16);
            this.cbClose.TabIndex = 30;
            this.cbClose.TabStop = false;
            this.cbClose.Text = "保存并关闭";
            this.cbClose.UseVisualStyleBackColor = true;
            // 
            // lblNFormulaCodeA
            // 
            this.lblNFormulaCodeA.Location = new System.Drawing.Point(8, 91);
            this.lblNFormulaCodeA.Name = "lblNFormulaCodeA";
            this.lblNFormulaCodeA.Size = new System.Drawing.Size(145, 18);
            this.lblNFormulaCodeA.TabIndex = 29;
            this.lblNFormulaCodeA.Text = "新关联配方编号";
            this.lblNFormulaCodeA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmbNFormulaCodeA
            // 
            this.cmbNFormulaCodeA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNFormulaCodeA.FormattingEnabled = true;
            this.cmbNFormulaCodeA.Location = new System.Drawing.Point(164, 91);
            this.cmbNFormulaCodeA.Name = "cmbNFormulaCodeA";
            this.cmbNFormulaCodeA.Size = new System.Drawing.Size(211, 20);
            this.cmbNFormulaCodeA.TabIndex = 28;
            this.cmbNFormulaCodeA.SelectedIndexChanged += new System.EventHandler(this.cmbNFormulaA_SelectedIndexChanged);
            // 
            // lblFormulaCodeA
            // 
            this.lblFormulaCodeA.Location = new System.Drawing.Point(10, 55);
            this.lblFormulaCodeA.Name = "lblFormulaCodeA";
            this.lblFormulaCodeA.Size = new System.Drawing.Size(143, 18);
            this.lblFormulaCodeA.TabIndex = 26;
            this.lblFormulaCodeA.Text = "关联配方编号";
            this.lblFormulaCodeA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(283, 405);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 25;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(150, 405);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 24;
            this.btnSave.TabStop = false;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtFormulaCode
            // 
            this.txtFormulaCode.Enabled = false;
            this.txtFormulaCode.Location = new System.Drawing.Point(164, 19);
            this.txtFormulaCode.Name = "txtFormulaCode";
            this.txtFormulaCode.Size = new System.Drawing.Size(211, 21);
            this.txtFormulaCode.TabIndex = 31;
            // 
            // txtFormulaCodeA
            // 
            this.txtFormulaCodeA.Enabled = false;
            this.txtFormulaCodeA.Location = new System.Drawing.Point(164, 55);
            this.txtFormulaCodeA.Name = "txtFormulaCodeA";
            this.txtFormulaCodeA.Size = new System.Drawing.Size(211, 21);
            this.txtFormulaCodeA.TabIndex = 34;
            // 
            // frm_FormulaAChange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(915, 441);
            this.Controls.Add(this.txtFormulaCodeA);
            this.Controls.Add(this.dgvFormulaEntry);
            this.Controls.Add(this.lblFormulaCode);
            this.Controls.Add(this.cbClose);
            this.Controls.Add(this.lblNFormulaCodeA);
            this.Controls.Add(this.cmbNFormulaCodeA);
            this.Controls.Add(this.lblFormulaCodeA);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtFormulaCode);
            this.Name = "frm_FormulaAChange";
            this.Text = "更换关联配方";
            this.Load += new System.EventHandler(this.frm_FormulaAChange_Load);
            this.Controls.SetChildIndex(this.txtFormulaCode, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.lblFormulaCodeA, 0);
            this.Controls.SetChildIndex(this.cmbNFormulaCodeA, 0);
            this.Controls.SetChildIndex(this.lblNFormulaCodeA, 0);
            this.Controls.SetChildIndex(this.cbClose, 0);
            this.Controls.SetChildIndex(this.lblFormulaCode, 0);
            this.Controls.SetChildIndex(this.dgvFormulaEntry, 0);
            this.Controls.SetChildIndex(this.txtFormulaCodeA, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaEntry)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvFormulaEntry;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn DropDiff;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tolerance;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private System.Windows.Forms.Label lblFormulaCode;
        private System.Windows.Forms.CheckBox cbClose;
        private System.Windows.Forms.Label lblNFormulaCodeA;
        private System.Windows.Forms.ComboBox cmbNFormulaCodeA;
        private System.Windows.Forms.Label lblFormulaCodeA;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox txtFormulaCode;
        private System.Windows.Forms.TextBox txtFormulaCodeA;
    }
}
