namespace AutoScale.Forms
{
    partial class frm_MaterialAndBucket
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.CMS_PN = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSave = new System.Windows.Forms.ToolStripMenuItem();
            this.CMS_Bucket = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmSaveBucket = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.dgvPN = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PartNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PartName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PartClass = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Units = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.UnitBagWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UnitBarcodeWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BarcodeFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UsefulLife = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Notes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValidFlag = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dgvBucket = new System.Windows.Forms.DataGridView();
            this.id2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cbPartNo = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.EditTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            this.CMS_PN.SuspendLayout();
            this.CMS_Bucket.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPN)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBucket)).BeginInit();
            this.SuspendLayout();
            // 
            // CMS_PN
            // 
            this.CMS_PN.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmAdd,
            this.tsmDelete,
            this.tsmSave});
            this.CMS_PN.Name = "CMS_PN";
            this.CMS_PN.Size = new System.Drawing.Size(118, 70);
            // 
            // tsmAdd
            // 
            this.tsmAdd.Name = "tsmAdd";
            this.tsmAdd.Size = new System.Drawing.Size(180, 22);
            this.tsmAdd.Tag = "A";
            this.tsmAdd.Text = "新增(&A)";
            this.tsmAdd.Click += new System.EventHandler(this.tsmAdd_Click);
            // 
            // tsmDelete
            // 
            this.tsmDelete.Name = "tsmDelete";
            this.tsmDelete.Size = new System.Drawing.Size(180, 22);
            this.tsmDelete.Tag = "D";
            this.tsmDelete.Text = "删除(&D)";
            this.tsmDelete.Click += new System.EventHandler(this.tsmDelete_Click);
            // 
            // tsmSave
            // 
            this.tsmSave.Name = "tsmSave";
            this.tsmSave.Size = new System.Drawing.Size(180, 22);
            this.tsmSave.Tag = "S";
            this.tsmSave.Text = "存档(&S)";
            this.tsmSave.Click += new System.EventHandler(this.tsmSave_Click);
            // 
            // CMS_Bucket
            // 
            this.CMS_Bucket.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmSaveBucket});
            this.CMS_Bucket.Name = "CMS_Bucket";
            this.CMS_Bucket.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmSaveBucket
            // 
            this.tsmSaveBucket.Name = "tsmSaveBucket";
            this.tsmSaveBucket.Size = new System.Drawing.Size(115, 22);
            this.tsmSaveBucket.Tag = "S";
            this.tsmSaveBucket.Text = "存档(&S)";
            this.tsmSaveBucket.Click += new System.EventHandler(this.tsmSaveBucket_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 25);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(649, 624);
            this.tabControl1.TabIndex = 4;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.dgvPN);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(641, 598);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "原料基本资料";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // dgvPN
            // 
            this.dgvPN.AllowUserToAddRows = false;
            this.dgvPN.AllowUserToDeleteRows = false;
            this.dgvPN.AllowUserToResizeRows = false;
            this.dgvPN.BackgroundColor = System.Drawing.Color.White;
            this.dgvPN.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPN.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.PartNo,
            this.PartName,
            this.PartClass,
            this.Units,
            this.UnitBagWeight,
            this.UnitBarcodeWeight,
            this.BarcodeFormat,
            this.UsefulLife,
            this.Notes,
            this.ValidFlag});
            this.dgvPN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPN.Location = new System.Drawing.Point(3, 3);
            this.dgvPN.MultiSelect = false;
            this.dgvPN.Name = "dgvPN";
            this.dgvPN.RowTemplate.Height = 23;
            this.dgvPN.Size = new System.Drawing.Size(635, 592);
            this.dgvPN.TabIndex = 0;
            this.dgvPN.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvPN_CellMouseDown);
            this.dgvPN.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvPN_MouseDown);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.Frozen = true;
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            // 
            // PartNo
            // 
            this.PartNo.DataPropertyName = "PartNo";
            this.PartNo.Frozen = true;
            this.PartNo.HeaderText = "物料编号";
            this.PartNo.Name = "PartNo";
            this.PartNo.ReadOnly = true;
            // 
            // PartName
            // 
            this.PartName.DataPropertyName = "PartName";
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.PartName.DefaultCellStyle = dataGridViewCellStyle1;
            this.PartName.Frozen = true;
            this.PartName.HeaderText = "物料名称";
            this.PartName.Name = "PartName";
            this.PartName.Width = 200;
            // 
            // PartClass
            // 
            this.PartClass.DataPropertyName = "PartClass";
            this.PartClass.Frozen = true;
            this.PartClass.HeaderText = "物料类别";
            this.PartClass.Name = "PartClass";
            this.PartClass.ReadOnly = true;
            this.PartClass.Visible = false;
            this.PartClass.Width = 60;
            // 
            // Units
            // 
            this.Units.DataPropertyName = "Units";
            this.Units.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.Units.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Units.Frozen = true;
            this.Units.HeaderText = "单位";
            this.Units.Name = "Units";
            this.Units.ReadOnly = true;
            this.Units.Width = 60;
            // 
            // UnitBagWeight
            // 
            this.UnitBagWeight.DataPropertyName = "UnitBagWeight";
            dataGridViewCellStyle2.Format = "N1";
            this.UnitBagWeight.DefaultCellStyle = dataGridViewCellStyle2;
            this.UnitBagWeight.Frozen = true;
            this.UnitBagWeight.HeaderText = "每包重量";
            this.UnitBagWeight.Name = "UnitBagWeight";
            this.UnitBagWeight.Visible = false;
            this.UnitBagWeight.Width = 80;
            // 
            // UnitBarcodeWeight
            // 
            this.UnitBarcodeWeight.DataPropertyName = "UnitBarcodeWeight";
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle3.Format = "N1";
            this.UnitBarcodeWeight.DefaultCellStyle = dataGridViewCellStyle3;
            this.UnitBarcodeWeight.Frozen = true;
            this.UnitBarcodeWeight.HeaderText = "单位条码重量";
            this.UnitBarcodeWeight.Name = "UnitBarcodeWeight";
            this.UnitBarcodeWeight.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.UnitBarcodeWeight.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.UnitBarcodeWeight.Width = 130;
            // 
            // BarcodeFormat
            // 
            this.BarcodeFormat.DataPropertyName = "BarcodeFormat";
            this.BarcodeFormat.Frozen = true;
            this.BarcodeFormat.HeaderText = "条码编号格式";
            this.BarcodeFormat.Name = "BarcodeFormat";
            this.BarcodeFormat.Visible = false;
            // 
            // UsefulLife
            // 
            this.UsefulLife.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.UsefulLife.DataPropertyName = "UsefulLife";
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.UsefulLife.DefaultCellStyle = dataGridViewCellStyle4;
            this.UsefulLife.HeaderText = "质保期(天)";
            this.UsefulLife.Name = "UsefulLife";
            // 
            // Notes
            // 
            this.Notes.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Notes.DataPropertyName = "Notes";
            this.Notes.HeaderText = "备注";
            this.Notes.Name = "Notes";
            this.Notes.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Notes.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Notes.Visible = false;
            // 
            // ValidFlag
            // 
            this.ValidFlag.DataPropertyName = "ValidFlag";
            this.ValidFlag.HeaderText = "有效";
            this.ValidFlag.Name = "ValidFlag";
            this.ValidFlag.ReadOnly = true;
            this.ValidFlag.Visible = false;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.dgvBucket);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(641, 598);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "料桶原料配置";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // dgvBucket
            // 
            this.dgvBucket.AllowUserToAddRows = false;
            this.dgvBucket.AllowUserToDeleteRows = false;
            this.dgvBucket.AllowUserToResizeRows = false;
            this.dgvBucket.BackgroundColor = System.Drawing.Color.White;
            this.dgvBucket.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBucket.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id2,
            this.BucketNo,
            this.cbPartNo,
            this.EditTime});
            this.dgvBucket.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBucket.Location = new System.Drawing.Point(3, 3);
            this.dgvBucket.MultiSelect = false;
            this.dgvBucket.Name = "dgvBucket";
            this.dgvBucket.RowTemplate.Height = 23;
            this.dgvBucket.Size = new System.Drawing.Size(635, 592);
            this.dgvBucket.TabIndex = 1;
            this.dgvBucket.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvBucket_CellEndEdit);
            this.dgvBucket.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvPN_DataError);
            this.dgvBucket.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvBucket_MouseDown);
            // 
            // id2
            // 
            this.id2.DataPropertyName = "id";
            this.id2.Frozen = true;
            this.id2.HeaderText = "id";
            this.id2.Name = "id2";
            this.id2.ReadOnly = true;
            this.id2.Visible = false;
            // 
            // BucketNo
            // 
            this.BucketNo.DataPropertyName = "BucketNo";
            this.BucketNo.Frozen = true;
            this.BucketNo.HeaderText = "料桶编号";
            this.BucketNo.Name = "BucketNo";
            this.BucketNo.ReadOnly = true;
            // 
            // cbPartNo
            // 
            this.cbPartNo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.cbPartNo.DataPropertyName = "cbPartNo";
            dataGridViewCellStyle5.NullValue = "\"\"";
            this.cbPartNo.DefaultCellStyle = dataGridViewCellStyle5;
            this.cbPartNo.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.cbPartNo.HeaderText = "物料编号";
            this.cbPartNo.Name = "cbPartNo";
            // 
            // EditTime
            // 
            this.EditTime.DataPropertyName = "EditTime";
            this.EditTime.HeaderText = "编辑时间";
            this.EditTime.Name = "EditTime";
            this.EditTime.ReadOnly = true;
            this.EditTime.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.EditTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.EditTime.Visible = false;
            // 
            // frm_MaterialAndBucket
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 649);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "frm_MaterialAndBucket";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "原料与料桶";
            this.Load += new System.EventHandler(this.frm_MaterialAndBucket_Load);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.CMS_PN.ResumeLayout(false);
            this.CMS_Bucket.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPN)).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBucket)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ContextMenuStrip CMS_PN;
        private System.Windows.Forms.ToolStripMenuItem tsmAdd;
        private System.Windows.Forms.ToolStripMenuItem tsmDelete;
        private System.Windows.Forms.ToolStripMenuItem tsmSave;
        private System.Windows.Forms.ContextMenuStrip CMS_Bucket;
        private System.Windows.Forms.ToolStripMenuItem tsmSaveBucket;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.DataGridView dgvPN;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn PartNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn PartName;
        private System.Windows.Forms.DataGridViewTextBoxColumn PartClass;
        private System.Windows.Forms.DataGridViewComboBoxColumn Units;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnitBagWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnitBarcodeWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn BarcodeFormat;
        private System.Windows.Forms.DataGridViewTextBoxColumn UsefulLife;
        private System.Windows.Forms.DataGridViewTextBoxColumn Notes;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ValidFlag;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.DataGridView dgvBucket;
        private System.Windows.Forms.DataGridViewTextBoxColumn id2;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNo;
        private System.Windows.Forms.DataGridViewComboBoxColumn cbPartNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn EditTime;
    }
}
