namespace AutoScale.Forms
{
    partial class frm_WorkOrderAdd_B
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgvFormula = new System.Windows.Forms.DataGridView();
            this.FGUID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GUIDA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaCodeA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaGroupNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormulaVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialTotalWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MachineCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtFormula = new System.Windows.Forms.TextBox();
            this.cmbFormulaGroup = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtFormulaCodeA = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.dgvFormulaEntryA = new System.Windows.Forms.DataGridView();
            this.MachineCodeA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNoA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNoA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PartNameA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeightA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvFormulaEntry = new System.Windows.Forms.DataGridView();
            this.MachineCode2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PartName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFormulaCode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtBatch = new System.Windows.Forms.TextBox();
            this.cbClose = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormula)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaEntryA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaEntry)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Left;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dgvFormula);
            this.splitContainer1.Panel1.Controls.Add(this.txtFormula);
            this.splitContainer1.Panel1.Controls.Add(this.cmbFormulaGroup);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Panel2.Controls.Add(this.dgvFormulaEntryA);
            this.splitContainer1.Panel2.Controls.Add(this.dgvFormulaEntry);
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(768, 648);
            this.splitContainer1.SplitterDistance = 178;
            this.splitContainer1.TabIndex = 9;
            this.splitContainer1.TabStop = false;
            // 
            // dgvFormula
            // 
            this.dgvFormula.AllowUserToAddRows = false;
            this.dgvFormula.AllowUserToDeleteRows = false;
            this.dgvFormula.AllowUserToResizeRows = false;
            this.dgvFormula.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvFormula.BackgroundColor = System.Drawing.Color.White;
            this.dgvFormula.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFormula.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FGUID,
            this.GUIDA,
            this.FormulaCodeA,
            this.FormulaCode,
            this.FormulaName,
            this.FormulaGroupNo,
            this.FormulaVersion,
            this.MaterialTotalWeight,
            this.MachineCode});
            this.dgvFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFormula.Location = new System.Drawing.Point(0, 41);
            this.dgvFormula.MultiSelect = false;
            this.dgvFormula.Name = "dgvFormula";
            this.dgvFormula.ReadOnly = true;
            this.dgvFormula.RowHeadersVisible = false;
            this.dgvFormula.RowTemplate.Height = 23;
            this.dgvFormula.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFormula.Size = new System.Drawing.Size(178, 607);
            this.dgvFormula.TabIndex = 4;
            this.dgvFormula.SelectionChanged += new System.EventHandler(this.dgvFormula_SelectionChanged);
            // 
            // FGUID
            // 
            this.FGUID.DataPropertyName = "GUID";
            this.FGUID.HeaderText = "GUID";
            this.FGUID.Name = "FGUID";
            this.FGUID.ReadOnly = true;
            this.FGUID.Visible = false;
            this.FGUID.Width = 35;
            // 
            // GUIDA
            // 
            this.GUIDA.DataPropertyName = "GUIDA";
            this.GUIDA.HeaderText = "GUIDA";
            this.GUIDA.Name = "GUIDA";
            this.GUIDA.ReadOnly = true;
            this.GUIDA.Visible = false;
            this.GUIDA.Width = 41;
            // 
            // FormulaCodeA
            // 
            this.FormulaCodeA.DataPropertyName = "FormulaCodeA";
            this.FormulaCodeA.HeaderText = "FormulaCodeA";
            this.FormulaCodeA.Name = "FormulaCodeA";
            this.FormulaCodeA.ReadOnly = true;
            this.FormulaCodeA.Visible = false;
            this.FormulaCodeA.Width = 83;
            // 
            // FormulaCode
            // 
            this.FormulaCode.DataPropertyName = "FormulaCode";
            this.FormulaCode.HeaderText = "配方编号";
            this.FormulaCode.Name = "FormulaCode";
            this.FormulaCode.ReadOnly = true;
            this.FormulaCode.Width = 78;
            // 
            // FormulaName
            // 
            this.FormulaName.DataPropertyName = "FormulaName";
            this.FormulaName.HeaderText = "配方名称";
            this.FormulaName.Name = "FormulaName";
            this.FormulaName.ReadOnly = true;
            this.FormulaName.Width = 78;
            // 
            // FormulaGroupNo
            // 
            this.FormulaGroupNo.DataPropertyName = "FormulaGroupNo";
            this.FormulaGroupNo.HeaderText = "配方分组";
            this.FormulaGroupNo.Name = "FormulaGroupNo";
            this.FormulaGroupNo.ReadOnly = true;
            this.FormulaGroupNo.Width = 78;
            // 
            // FormulaVersion
            // 
            this.FormulaVersion.DataPropertyName = "FormulaVersion";
            this.FormulaVersion.HeaderText = "配方版本";
            this.FormulaVersion.Name = "FormulaVersion";
            this.FormulaVersion.ReadOnly = true;
            this.FormulaVersion.Visible = false;
            this.FormulaVersion.Width = 78;
            // 
            // MaterialTotalWeight
            // 
            this.MaterialTotalWeight.DataPropertyName = "MaterialTotalWeight";
            this.MaterialTotalWeight.HeaderText = "配方总重";
            this.MaterialTotalWeight.Name = "MaterialTotalWeight";
            this.MaterialTotalWeight.ReadOnly = true;
            this.MaterialTotalWeight.Visible = false;
            this.MaterialTotalWeight.Width = 78;
            // 
            // MachineCode
            // 
            this.MachineCode.DataPropertyName = "MachineCode";
            this.MachineCode.HeaderText = "MachineCode";
            this.MachineCode.Name = "MachineCode";
            this.MachineCode.ReadOnly = true;
            this.MachineCode.Visible = false;
            this.MachineCode.Width = 96;
            // 
            // txtFormula
            // 
            this.txtFormula.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtFormula.Location = new System.Drawing.Point(0, 20);
            this.txtFormula.Name = "txtFormula";
            this.txtFormula.Size = new System.Drawing.Size(178, 21);
            this.txtFormula.TabIndex = 0;
            this.txtFormula.TextChanged += new System.EventHandler(this.txtFormula_TextChanged);
            // 
            // cmbFormulaGroup
            // 
            this.cmbFormulaGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbFormulaGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormulaGroup.FormattingEnabled = true;
            this.cmbFormulaGroup.Location = new System.Drawing.Point(0, 0);
            this.cmbFormulaGroup.Name = "cmbFormulaGroup";
            this.cmbFormulaGroup.Size = new System.Drawing.Size(178, 20);
            this.cmbFormulaGroup.TabIndex = 5;
            this.cmbFormulaGroup.SelectedIndexChanged += new System.EventHandler(this.cmbFormulaGroup_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.txtFormulaCodeA);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Location = new System.Drawing.Point(3, 331);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(583, 42);
            this.panel2.TabIndex = 9;
            // 
            // txtFormulaCodeA
            // 
            this.txtFormulaCodeA.Location = new System.Drawing.Point(107, 12);
            this.txtFormulaCodeA.Name = "txtFormulaCodeA";
            this.txtFormulaCodeA.ReadOnly = true;
            this.txtFormulaCodeA.Size = new System.Drawing.Size(92, 21);
            this.txtFormulaCodeA.TabIndex = 4;
            this.txtFormulaCodeA.TabStop = false;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 11);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(98, 21);
            this.label4.TabIndex = 3;
            this.label4.Text = "关联配方编号";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dgvFormulaEntryA
            // 
            this.dgvFormulaEntryA.AllowUserToAddRows = false;
            this.dgvFormulaEntryA.AllowUserToDeleteRows = false;
            this.dgvFormulaEntryA.AllowUserToResizeRows = false;
            this.dgvFormulaEntryA.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvFormulaEntryA.BackgroundColor = System.Drawing.Color.White;
            this.dgvFormulaEntryA.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFormulaEntryA.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.MachineCodeA,
            this.BucketNoA,
            this.MaterialNoA,
            this.PartNameA,
            this.MaterialWeightA});
            this.dgvFormulaEntryA.Enabled = false;
            this.dgvFormulaEntryA.Location = new System.Drawing.Point(3, 375);
            this.dgvFormulaEntryA.Name = "dgvFormulaEntryA";
            this.dgvFormulaEntryA.ReadOnly = true;
            this.dgvFormulaEntryA.RowHeadersVisible = false;
            this.dgvFormulaEntryA.RowTemplate.Height = 23;
            this.dgvFormulaEntryA.Size = new System.Drawing.Size(580, 272);
            this.dgvFormulaEntryA.TabIndex = 8;
            this.dgvFormulaEntryA.TabStop = false;
            // 
            // MachineCodeA
            // 
            this.MachineCodeA.DataPropertyName = "MachineCode";
            this.MachineCodeA.HeaderText = "MachineCodeA";
            this.MachineCodeA.Name = "MachineCodeA";
            this.MachineCodeA.ReadOnly = true;
            this.MachineCodeA.Visible = false;
            // 
            // BucketNoA
            // 
            this.BucketNoA.DataPropertyName = "BucketNo";
            this.BucketNoA.HeaderText = "桶号";
            this.BucketNoA.Name = "BucketNoA";
            this.BucketNoA.ReadOnly = true;
            // 
            // MaterialNoA
            // 
            this.MaterialNoA.DataPropertyName = "MaterialNo";
            this.MaterialNoA.HeaderText = "原料编号";
            this.MaterialNoA.Name = "MaterialNoA";
            this.MaterialNoA.ReadOnly = true;
            // 
            // PartNameA
            // 
            this.PartNameA.DataPropertyName = "PartName";
            this.PartNameA.HeaderText = "原料名称";
            this.PartNameA.Name = "PartNameA";
            this.PartNameA.ReadOnly = true;
            // 
            // MaterialWeightA
            // 
            this.MaterialWeightA.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle1.Format = "N1";
            this.MaterialWeightA.DefaultCellStyle = dataGridViewCellStyle1;
            this.MaterialWeightA.HeaderText = "重量(g)";
            this.MaterialWeightA.Name = "MaterialWeightA";
            this.MaterialWeightA.ReadOnly = true;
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
            this.MachineCode2,
            this.BucketNo,
            this.MaterialNo,
            this.PartName,
            this.MaterialWeight});
            this.dgvFormulaEntry.Enabled = false;
            this.dgvFormulaEntry.Location = new System.Drawing.Point(0, 44);
            this.dgvFormulaEntry.Name = "dgvFormulaEntry";
            this.dgvFormulaEntry.ReadOnly = true;
            this.dgvFormulaEntry.RowHeadersVisible = false;
            this.dgvFormulaEntry.RowTemplate.Height = 23;
            this.dgvFormulaEntry.Size = new System.Drawing.Size(583, 282);
            this.dgvFormulaEntry.TabIndex = 7;
            this.dgvFormulaEntry.TabStop = false;
            // 
            // MachineCode2
            // 
            this.MachineCode2.DataPropertyName = "MachineCode";
            this.MachineCode2.HeaderText = "MachineCode2";
            this.MachineCode2.Name = "MachineCode2";
            this.MachineCode2.ReadOnly = true;
            this.MachineCode2.Visible = false;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "BucketNo";
            this.BucketNo.HeaderText = "桶号";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            // 
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "原料编号";
            this.MaterialNo.Name = "MaterialNo";
            this.MaterialNo.ReadOnly = true;
            // 
            // PartName
            // 
            this.PartName.DataPropertyName = "PartName";
            this.PartName.HeaderText = "原料名称";
            this.PartName.Name = "PartName";
            this.PartName.ReadOnly = true;
            // 
            // MaterialWeight
            // 
            this.MaterialWeight.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle2.Format = "N1";
            this.MaterialWeight.DefaultCellStyle = dataGridViewCellStyle2;
            this.MaterialWeight.HeaderText = "重量(g)";
            this.MaterialWeight.Name = "MaterialWeight";
            this.MaterialWeight.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dtpDate);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtFormulaCode);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtBatch);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(586, 44);
            this.panel1.TabIndex = 0;
            // 
            // dtpDate
            // 
            this.dtpDate.CustomFormat = "yyyy-MM-dd";
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDate.Location = new System.Drawing.Point(52, 12);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(103, 21);
            this.dtpDate.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "日期";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFormulaCode
            // 
            this.txtFormulaCode.Location = new System.Drawing.Point(265, 12);
            this.txtFormulaCode.Name = "txtFormulaCode";
            this.txtFormulaCode.ReadOnly = true;
            this.txtFormulaCode.Size = new System.Drawing.Size(92, 21);
            this.txtFormulaCode.TabIndex = 2;
            this.txtFormulaCode.TabStop = false;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(161, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "配方编号";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(363, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 24);
            this.label3.TabIndex = 0;
            this.label3.Text = "批次数";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtBatch
            // 
            this.txtBatch.Location = new System.Drawing.Point(449, 12);
            this.txtBatch.Name = "txtBatch";
            this.txtBatch.Size = new System.Drawing.Size(51, 21);
            this.txtBatch.TabIndex = 1;
            this.txtBatch.Text = "1";
            // 
            // cbClose
            // 
            this.cbClose.AutoSize = true;
            this.cbClose.Checked = true;
            this.cbClose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbClose.Location = new System.Drawing.Point(774, 81);
            this.cbClose.Name = "cbClose";
            this.cbClose.Size = new System.Drawing.Size(84, 16);
            this.cbClose.TabIndex = 12;
            this.cbClose.Text = "保存并关闭";
            this.cbClose.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(774, 42);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(120, 23);
            this.btnClose.TabIndex = 10;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(774, 10);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(120, 23);
            this.btnSave.TabIndex = 11;
            this.btnSave.TabStop = false;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // frm_WorkOrderAdd_B
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(904, 648);
            this.Controls.Add(this.cbClose);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.splitContainer1);
            this.Name = "frm_WorkOrderAdd_B";
            this.Text = "新建工单";
            this.Load += new System.EventHandler(this.frm_WorkOrderAdd_Load);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.cbClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormula)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaEntryA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaEntry)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dgvFormula;
        private System.Windows.Forms.DataGridViewTextBoxColumn FGUID;
        private System.Windows.Forms.DataGridViewTextBoxColumn GUIDA;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaCodeA;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaName;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaGroupNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormulaVersion;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialTotalWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn MachineCode;
        private System.Windows.Forms.TextBox txtFormula;
        private System.Windows.Forms.ComboBox cmbFormulaGroup;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox txtFormulaCodeA;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DataGridView dgvFormulaEntryA;
        private System.Windows.Forms.DataGridViewTextBoxColumn MachineCodeA;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNoA;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialNoA;
        private System.Windows.Forms.DataGridViewTextBoxColumn PartNameA;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialWeightA;
        private System.Windows.Forms.DataGridView dgvFormulaEntry;
        private System.Windows.Forms.DataGridViewTextBoxColumn MachineCode2;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn PartName;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialWeight;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DateTimePicker dtpDate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFormulaCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtBatch;
        private System.Windows.Forms.CheckBox cbClose;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
    }
}
