namespace AutoScale.Forms
{
    partial class frm_FactoryConfig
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.dgvScrewUse = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOValue = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.pid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Inching = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.cms2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave2 = new System.Windows.Forms.ToolStripMenuItem();
            this.MT2412 = new System.Windows.Forms.RadioButton();
            this.MT0404 = new System.Windows.Forms.RadioButton();
            this.MT0402 = new System.Windows.Forms.RadioButton();
            this.MT1212 = new System.Windows.Forms.RadioButton();
            this.MT1111 = new System.Windows.Forms.RadioButton();
            this.MT1010 = new System.Windows.Forms.RadioButton();
            this.MT0909 = new System.Windows.Forms.RadioButton();
            this.MT0808 = new System.Windows.Forms.RadioButton();
            this.MT0707 = new System.Windows.Forms.RadioButton();
            this.MT2010 = new System.Windows.Forms.RadioButton();
            this.MT0606 = new System.Windows.Forms.RadioButton();
            this.MT1608 = new System.Windows.Forms.RadioButton();
            this.MT0505 = new System.Windows.Forms.RadioButton();
            this.MT1206 = new System.Windows.Forms.RadioButton();
            this.MT0804 = new System.Windows.Forms.RadioButton();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.lblDogExpiryDate = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnEmailConfig = new System.Windows.Forms.Button();
            this.btnAppConfig = new System.Windows.Forms.Button();
            this.cbOther = new System.Windows.Forms.CheckBox();
            this.cbWordBank = new System.Windows.Forms.CheckBox();
            this.cbMachineParameter = new System.Windows.Forms.CheckBox();
            this.cbIOConfig2 = new System.Windows.Forms.CheckBox();
            this.cbIOConfig1 = new System.Windows.Forms.CheckBox();
            this.cbBuckets = new System.Windows.Forms.CheckBox();
            this.btnClearDatabase = new System.Windows.Forms.Button();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.dgvMenuLevel = new System.Windows.Forms.DataGridView();
            this.id2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MenuName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MenuHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LevelID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms3 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave3 = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.LastScaleNoUse = new System.Windows.Forms.CheckBox();
            this.EmptyBarrelcheckBox = new System.Windows.Forms.CheckBox();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvScrewUse)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.cms2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMenuLevel)).BeginInit();
            this.cms3.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.cms1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.dgvScrewUse);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(945, 535);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "磅桶传送型式";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // dgvScrewUse
            // 
            this.dgvScrewUse.AllowUserToAddRows = false;
            this.dgvScrewUse.AllowUserToDeleteRows = false;
            this.dgvScrewUse.AllowUserToResizeRows = false;
            this.dgvScrewUse.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvScrewUse.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvScrewUse.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvScrewUse.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvScrewUse.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.IOName,
            this.IOValue,
            this.pid,
            this.Speed2,
            this.Speed3,
            this.Inching,
            this.DropDiff,
            this.Tolerance,
            this.UpdateTime});
            this.dgvScrewUse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvScrewUse.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvScrewUse.Location = new System.Drawing.Point(3, 3);
            this.dgvScrewUse.Name = "dgvScrewUse";
            this.dgvScrewUse.RowTemplate.Height = 23;
            this.dgvScrewUse.Size = new System.Drawing.Size(939, 529);
            this.dgvScrewUse.TabIndex = 1;
            this.dgvScrewUse.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvScrewUse_CellValueChanged);
            this.dgvScrewUse.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvScrewUse_MouseDown);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.Frozen = true;
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            this.id.Width = 42;
            // 
            // IOName
            // 
            this.IOName.DataPropertyName = "IOName";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.IOName.DefaultCellStyle = dataGridViewCellStyle2;
            this.IOName.HeaderText = "磅桶桶号";
            this.IOName.Name = "IOName";
            this.IOName.ReadOnly = true;
            this.IOName.Width = 78;
            // 
            // IOValue
            // 
            this.IOValue.DataPropertyName = "IOValue";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle3.NullValue = false;
            this.IOValue.DefaultCellStyle = dataGridViewCellStyle3;
            this.IOValue.HeaderText = "传送型式(勾选为螺旋,否则为皮带)";
            this.IOValue.Name = "IOValue";
            this.IOValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.IOValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.IOValue.Width = 216;
            // 
            // pid
            // 
            this.pid.DataPropertyName = "pid";
            this.pid.HeaderText = "参数ID";
            this.pid.Name = "pid";
            this.pid.ReadOnly = true;
            this.pid.Visible = false;
            this.pid.Width = 66;
            // 
            // Speed2
            // 
            this.Speed2.DataPropertyName = "Speed2";
            dataGridViewCellStyle4.Format = "N1";
            this.Speed2.DefaultCellStyle = dataGridViewCellStyle4;
            this.Speed2.HeaderText = "二段速(g)";
            this.Speed2.Name = "Speed2";
            this.Speed2.Visible = false;
            this.Speed2.Width = 84;
            // 
            // Speed3
            // 
            this.Speed3.DataPropertyName = "Speed3";
            dataGridViewCellStyle5.Format = "N1";
            this.Speed3.DefaultCellStyle = dataGridViewCellStyle5;
            this.Speed3.HeaderText = "三段速(g)";
            this.Speed3.Name = "Speed3";
            this.Speed3.Visible = false;
            this.Speed3.Width = 84;
            // 
            // Inching
            // 
            this.Inching.DataPropertyName = "Inching";
            dataGridViewCellStyle6.Format = "N1";
            this.Inching.DefaultCellStyle = dataGridViewCellStyle6;
            this.Inching.HeaderText = "寸动(g)";
            this.Inching.Name = "Inching";
            this.Inching.Visible = false;
            this.Inching.Width = 72;
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            dataGridViewCellStyle7.Format = "N1";
            this.DropDiff.DefaultCellStyle = dataGridViewCellStyle7;
            this.DropDiff.HeaderText = "落差(g)";
            this.DropDiff.Name = "DropDiff";
            this.DropDiff.Visible = false;
            this.DropDiff.Width = 72;
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            dataGridViewCellStyle8.Format = "N1";
            this.Tolerance.DefaultCellStyle = dataGridViewCellStyle8;
            this.Tolerance.HeaderText = "超差(g)";
            this.Tolerance.Name = "Tolerance";
            this.Tolerance.Visible = false;
            this.Tolerance.Width = 72;
            // 
            // UpdateTime
            // 
            this.UpdateTime.DataPropertyName = "UpdateTime";
            dataGridViewCellStyle9.Format = "yyyy-MM-dd HH:mm:ss";
            this.UpdateTime.DefaultCellStyle = dataGridViewCellStyle9;
            this.UpdateTime.HeaderText = "修改时间";
            this.UpdateTime.Name = "UpdateTime";
            this.UpdateTime.ReadOnly = true;
            this.UpdateTime.Visible = false;
            this.UpdateTime.Width = 78;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 25);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(953, 561);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.ContextMenuStrip = this.cms2;
            this.tabPage2.Controls.Add(this.MT2412);
            this.tabPage2.Controls.Add(this.MT0404);
            this.tabPage2.Controls.Add(this.MT0402);
            this.tabPage2.Controls.Add(this.MT1212);
            this.tabPage2.Controls.Add(this.MT1111);
            this.tabPage2.Controls.Add(this.MT1010);
            this.tabPage2.Controls.Add(this.MT0909);
            this.tabPage2.Controls.Add(this.MT0808);
            this.tabPage2.Controls.Add(this.MT0707);
            this.tabPage2.Controls.Add(this.MT2010);
            this.tabPage2.Controls.Add(this.MT0606);
            this.tabPage2.Controls.Add(this.MT1608);
            this.tabPage2.Controls.Add(this.MT0505);
            this.tabPage2.Controls.Add(this.MT1206);
            this.tabPage2.Controls.Add(this.MT0804);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(945, 535);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "机器型号设定";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // cms2
            // 
            this.cms2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave2});
            this.cms2.Name = "cms1";
            this.cms2.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave2
            // 
            this.tsmiSave2.Name = "tsmiSave2";
            this.tsmiSave2.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave2.Text = "存档(&S)";
            this.tsmiSave2.Click += new System.EventHandler(this.tsmiSave2_Click);
            // 
            // MT2412
            // 
            this.MT2412.AutoSize = true;
            this.MT2412.Location = new System.Drawing.Point(35, 198);
            this.MT2412.Name = "MT2412";
            this.MT2412.Size = new System.Drawing.Size(71, 16);
            this.MT2412.TabIndex = 2;
            this.MT2412.TabStop = true;
            this.MT2412.Text = "24口12磅";
            this.MT2412.UseVisualStyleBackColor = true;
            // 
            // MT0404
            // 
            this.MT0404.AutoSize = true;
            this.MT0404.Location = new System.Drawing.Point(148, 38);
            this.MT0404.Name = "MT0404";
            this.MT0404.Size = new System.Drawing.Size(59, 16);
            this.MT0404.TabIndex = 1;
            this.MT0404.Text = "4口4磅";
            this.MT0404.UseVisualStyleBackColor = true;
            // 
            // MT0402
            // 
            this.MT0402.AutoSize = true;
            this.MT0402.Location = new System.Drawing.Point(35, 38);
            this.MT0402.Name = "MT0402";
            this.MT0402.Size = new System.Drawing.Size(59, 16);
            this.MT0402.TabIndex = 1;
            this.MT0402.Text = "4口2磅";
            this.MT0402.UseVisualStyleBackColor = true;
            // 
            // MT1212
            // 
            this.MT1212.AutoSize = true;
            this.MT1212.Location = new System.Drawing.Point(148, 280);
            this.MT1212.Name = "MT1212";
            this.MT1212.Size = new System.Drawing.Size(71, 16);
            this.MT1212.TabIndex = 0;
            this.MT1212.Text = "12口12磅";
            this.MT1212.UseVisualStyleBackColor = true;
            // 
            // MT1111
            // 
            this.MT1111.AutoSize = true;
            this.MT1111.Location = new System.Drawing.Point(148, 249);
            this.MT1111.Name = "MT1111";
            this.MT1111.Size = new System.Drawing.Size(71, 16);
            this.MT1111.TabIndex = 0;
            this.MT1111.Text = "11口11磅";
            this.MT1111.UseVisualStyleBackColor = true;
            // 
            // MT1010
            // 
            this.MT1010.AutoSize = true;
            this.MT1010.Location = new System.Drawing.Point(148, 218);
            this.MT1010.Name = "MT1010";
            this.MT1010.Size = new System.Drawing.Size(71, 16);
            this.MT1010.TabIndex = 0;
            this.MT1010.Text = "10口10磅";
            this.MT1010.UseVisualStyleBackColor = true;
            // 
            // MT0909
            // 
            this.MT0909.AutoSize = true;
            this.MT0909.Location = new System.Drawing.Point(148, 188);
            this.MT0909.Name = "MT0909";
            this.MT0909.Size = new System.Drawing.Size(59, 16);
            this.MT0909.TabIndex = 0;
            this.MT0909.Text = "9口9磅";
            this.MT0909.UseVisualStyleBackColor = true;
            // 
            // MT0808
            // 
            this.MT0808.AutoSize = true;
            this.MT0808.Location = new System.Drawing.Point(148, 158);
            this.MT0808.Name = "MT0808";
            this.MT0808.Size = new System.Drawing.Size(59, 16);
            this.MT0808.TabIndex = 0;
            this.MT0808.Text = "8口8磅";
            this.MT0808.UseVisualStyleBackColor = true;
            // 
            // MT0707
            // 
            this.MT0707.AutoSize = true;
            this.MT0707.Location = new System.Drawing.Point(148, 128);
            this.MT0707.Name = "MT0707";
            this.MT0707.Size = new System.Drawing.Size(59, 16);
            this.MT0707.TabIndex = 0;
            this.MT0707.Text = "7口7磅";
            this.MT0707.UseVisualStyleBackColor = true;
            // 
            // MT2010
            // 
            this.MT2010.AutoSize = true;
            this.MT2010.Checked = true;
            this.MT2010.Location = new System.Drawing.Point(35, 166);
            this.MT2010.Name = "MT2010";
            this.MT2010.Size = new System.Drawing.Size(71, 16);
            this.MT2010.TabIndex = 0;
            this.MT2010.TabStop = true;
            this.MT2010.Text = "20口10磅";
            this.MT2010.UseVisualStyleBackColor = true;
            // 
            // MT0606
            // 
            this.MT0606.AutoSize = true;
            this.MT0606.Location = new System.Drawing.Point(148, 98);
            this.MT0606.Name = "MT0606";
            this.MT0606.Size = new System.Drawing.Size(59, 16);
            this.MT0606.TabIndex = 0;
            this.MT0606.Text = "6口6磅";
            this.MT0606.UseVisualStyleBackColor = true;
            // 
            // MT1608
            // 
            this.MT1608.AutoSize = true;
            this.MT1608.Location = new System.Drawing.Point(35, 134);
            this.MT1608.Name = "MT1608";
            this.MT1608.Size = new System.Drawing.Size(65, 16);
            this.MT1608.TabIndex = 0;
            this.MT1608.Text = "16口8磅";
            this.MT1608.UseVisualStyleBackColor = true;
            // 
            // MT0505
            // 
            this.MT0505.AutoSize = true;
            this.MT0505.Location = new System.Drawing.Point(148, 68);
            this.MT0505.Name = "MT0505";
            this.MT0505.Size = new System.Drawing.Size(59, 16);
            this.MT0505.TabIndex = 0;
            this.MT0505.Text = "5口5磅";
            this.MT0505.UseVisualStyleBackColor = true;
            // 
            // MT1206
            // 
            this.MT1206.AutoSize = true;
            this.MT1206.Location = new System.Drawing.Point(35, 102);
            this.MT1206.Name = "MT1206";
            this.MT1206.Size = new System.Drawing.Size(65, 16);
            this.MT1206.TabIndex = 0;
            this.MT1206.Text = "12口6磅";
            this.MT1206.UseVisualStyleBackColor = true;
            // 
            // MT0804
            // 
            this.MT0804.AutoSize = true;
            this.MT0804.Location = new System.Drawing.Point(35, 70);
            this.MT0804.Name = "MT0804";
            this.MT0804.Size = new System.Drawing.Size(59, 16);
            this.MT0804.TabIndex = 0;
            this.MT0804.Text = "8口4磅";
            this.MT0804.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.lblDogExpiryDate);
            this.tabPage3.Controls.Add(this.label1);
            this.tabPage3.Controls.Add(this.btnEmailConfig);
            this.tabPage3.Controls.Add(this.btnAppConfig);
            this.tabPage3.Controls.Add(this.cbOther);
            this.tabPage3.Controls.Add(this.cbWordBank);
            this.tabPage3.Controls.Add(this.cbMachineParameter);
            this.tabPage3.Controls.Add(this.cbIOConfig2);
            this.tabPage3.Controls.Add(this.cbIOConfig1);
            this.tabPage3.Controls.Add(this.cbBuckets);
            this.tabPage3.Controls.Add(this.btnClearDatabase);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(945, 535);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "恢复出厂设置";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // lblDogExpiryDate
            // 
            this.lblDogExpiryDate.AutoSize = true;
            this.lblDogExpiryDate.Location = new System.Drawing.Point(767, 523);
            this.lblDogExpiryDate.Name = "lblDogExpiryDate";
            this.lblDogExpiryDate.Size = new System.Drawing.Size(0, 12);
            this.lblDogExpiryDate.TabIndex = 54;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Location = new System.Drawing.Point(321, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(395, 12);
            this.label1.TabIndex = 53;
            this.label1.Text = "将料桶等基础数据恢复出厂设置前，需先确保配置中的MachineID是正确的";
            // 
            // btnEmailConfig
            // 
            this.btnEmailConfig.Location = new System.Drawing.Point(185, 275);
            this.btnEmailConfig.Name = "btnEmailConfig";
            this.btnEmailConfig.Size = new System.Drawing.Size(194, 23);
            this.btnEmailConfig.TabIndex = 52;
            this.btnEmailConfig.TabStop = false;
            this.btnEmailConfig.Text = "邮件通知功能配置...";
            this.btnEmailConfig.UseVisualStyleBackColor = true;
            this.btnEmailConfig.Click += new System.EventHandler(this.btnEmailConfig_Click);
            // 
            // btnAppConfig
            // 
            this.btnAppConfig.Location = new System.Drawing.Point(185, 232);
            this.btnAppConfig.Name = "btnAppConfig";
            this.btnAppConfig.Size = new System.Drawing.Size(194, 23);
            this.btnAppConfig.TabIndex = 51;
            this.btnAppConfig.TabStop = false;
            this.btnAppConfig.Text = "系统程序参数配置...";
            this.btnAppConfig.UseVisualStyleBackColor = true;
            this.btnAppConfig.Click += new System.EventHandler(this.btnAppConfig_Click);
            // 
            // cbOther
            // 
            this.cbOther.AutoSize = true;
            this.cbOther.Checked = true;
            this.cbOther.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOther.Location = new System.Drawing.Point(185, 136);
            this.cbOther.Name = "cbOther";
            this.cbOther.Size = new System.Drawing.Size(108, 16);
            this.cbOther.TabIndex = 6;
            this.cbOther.Tag = "Other";
            this.cbOther.Text = "配方及生产数据";
            this.cbOther.UseVisualStyleBackColor = true;
            // 
            // cbWordBank
            // 
            this.cbWordBank.AutoSize = true;
            this.cbWordBank.Checked = true;
            this.cbWordBank.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbWordBank.Location = new System.Drawing.Point(185, 114);
            this.cbWordBank.Name = "cbWordBank";
            this.cbWordBank.Size = new System.Drawing.Size(48, 16);
            this.cbWordBank.TabIndex = 5;
            this.cbWordBank.Tag = "WordBank";
            this.cbWordBank.Text = "词库";
            this.cbWordBank.UseVisualStyleBackColor = true;
            // 
            // cbMachineParameter
            // 
            this.cbMachineParameter.AutoSize = true;
            this.cbMachineParameter.Checked = true;
            this.cbMachineParameter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMachineParameter.Location = new System.Drawing.Point(185, 92);
            this.cbMachineParameter.Name = "cbMachineParameter";
            this.cbMachineParameter.Size = new System.Drawing.Size(96, 16);
            this.cbMachineParameter.TabIndex = 3;
            this.cbMachineParameter.Tag = "MachineParameter";
            this.cbMachineParameter.Text = "默认下料参数";
            this.cbMachineParameter.UseVisualStyleBackColor = true;
            // 
            // cbIOConfig2
            // 
            this.cbIOConfig2.AutoSize = true;
            this.cbIOConfig2.Checked = true;
            this.cbIOConfig2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIOConfig2.Location = new System.Drawing.Point(185, 70);
            this.cbIOConfig2.Name = "cbIOConfig2";
            this.cbIOConfig2.Size = new System.Drawing.Size(72, 16);
            this.cbIOConfig2.TabIndex = 2;
            this.cbIOConfig2.Tag = "IOConfig2";
            this.cbIOConfig2.Text = "机械结构";
            this.cbIOConfig2.UseVisualStyleBackColor = true;
            // 
            // cbIOConfig1
            // 
            this.cbIOConfig1.AutoSize = true;
            this.cbIOConfig1.Checked = true;
            this.cbIOConfig1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIOConfig1.Location = new System.Drawing.Point(185, 48);
            this.cbIOConfig1.Name = "cbIOConfig1";
            this.cbIOConfig1.Size = new System.Drawing.Size(72, 16);
            this.cbIOConfig1.TabIndex = 1;
            this.cbIOConfig1.Tag = "IOConfig1";
            this.cbIOConfig1.Text = "设备参数";
            this.cbIOConfig1.UseVisualStyleBackColor = true;
            // 
            // cbBuckets
            // 
            this.cbBuckets.AutoSize = true;
            this.cbBuckets.Checked = true;
            this.cbBuckets.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBuckets.Location = new System.Drawing.Point(185, 26);
            this.cbBuckets.Name = "cbBuckets";
            this.cbBuckets.Size = new System.Drawing.Size(72, 16);
            this.cbBuckets.TabIndex = 0;
            this.cbBuckets.Tag = "Buckets";
            this.cbBuckets.Text = "料桶资料";
            this.cbBuckets.UseVisualStyleBackColor = true;
            // 
            // btnClearDatabase
            // 
            this.btnClearDatabase.Location = new System.Drawing.Point(185, 190);
            this.btnClearDatabase.Name = "btnClearDatabase";
            this.btnClearDatabase.Size = new System.Drawing.Size(194, 23);
            this.btnClearDatabase.TabIndex = 50;
            this.btnClearDatabase.Text = "恢复数据库出厂设置";
            this.btnClearDatabase.UseVisualStyleBackColor = true;
            this.btnClearDatabase.Click += new System.EventHandler(this.btnClearDatabase_Click);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.dgvMenuLevel);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(945, 535);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "操作权限维护";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // dgvMenuLevel
            // 
            this.dgvMenuLevel.AllowUserToAddRows = false;
            this.dgvMenuLevel.AllowUserToDeleteRows = false;
            this.dgvMenuLevel.AllowUserToResizeRows = false;
            this.dgvMenuLevel.BackgroundColor = System.Drawing.Color.White;
            this.dgvMenuLevel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMenuLevel.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id2,
            this.MenuName,
            this.MenuHeader,
            this.LevelID});
            this.dgvMenuLevel.ContextMenuStrip = this.cms3;
            this.dgvMenuLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvMenuLevel.Location = new System.Drawing.Point(3, 3);
            this.dgvMenuLevel.Name = "dgvMenuLevel";
            this.dgvMenuLevel.RowTemplate.Height = 23;
            this.dgvMenuLevel.Size = new System.Drawing.Size(939, 529);
            this.dgvMenuLevel.TabIndex = 1;
            this.dgvMenuLevel.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvMenuLevel_DataError);
            this.dgvMenuLevel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvMenuLevel_KeyDown);
            // 
            // id2
            // 
            this.id2.DataPropertyName = "id";
            this.id2.HeaderText = "id";
            this.id2.Name = "id2";
            this.id2.ReadOnly = true;
            this.id2.Visible = false;
            // 
            // MenuName
            // 
            this.MenuName.DataPropertyName = "MenuName";
            this.MenuName.HeaderText = "菜单名称";
            this.MenuName.Name = "MenuName";
            this.MenuName.ReadOnly = true;
            this.MenuName.Visible = false;
            // 
            // MenuHeader
            // 
            this.MenuHeader.DataPropertyName = "MenuHeader";
            this.MenuHeader.HeaderText = "菜单";
            this.MenuHeader.Name = "MenuHeader";
            this.MenuHeader.ReadOnly = true;
            this.MenuHeader.Width = 448;
            // 
            // LevelID
            // 
            this.LevelID.DataPropertyName = "LevelID";
            this.LevelID.HeaderText = "权限等级";
            this.LevelID.Name = "LevelID";
            this.LevelID.Width = 448;
            // 
            // cms3
            // 
            this.cms3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave3});
            this.cms3.Name = "cms1";
            this.cms3.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave3
            // 
            this.tsmiSave3.Name = "tsmiSave3";
            this.tsmiSave3.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave3.Text = "存档(&S)";
            this.tsmiSave3.Click += new System.EventHandler(this.tsmiSave3_Click);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.LastScaleNoUse);
            this.tabPage5.Controls.Add(this.EmptyBarrelcheckBox);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(945, 535);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "空车试机";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // LastScaleNoUse
            // 
            this.LastScaleNoUse.AutoSize = true;
            this.LastScaleNoUse.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LastScaleNoUse.Location = new System.Drawing.Point(32, 81);
            this.LastScaleNoUse.Name = "LastScaleNoUse";
            this.LastScaleNoUse.Size = new System.Drawing.Size(199, 23);
            this.LastScaleNoUse.TabIndex = 3;
            this.LastScaleNoUse.Tag = "0";
            this.LastScaleNoUse.Text = "最后一个称位不使用";
            this.LastScaleNoUse.UseVisualStyleBackColor = true;
            this.LastScaleNoUse.CheckedChanged += new System.EventHandler(this.LastScaleNoUse_CheckedChanged);
            // 
            // EmptyBarrelcheckBox
            // 
            this.EmptyBarrelcheckBox.AutoSize = true;
            this.EmptyBarrelcheckBox.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.EmptyBarrelcheckBox.Location = new System.Drawing.Point(32, 40);
            this.EmptyBarrelcheckBox.Name = "EmptyBarrelcheckBox";
            this.EmptyBarrelcheckBox.Size = new System.Drawing.Size(104, 23);
            this.EmptyBarrelcheckBox.TabIndex = 0;
            this.EmptyBarrelcheckBox.Text = "空桶试机";
            this.EmptyBarrelcheckBox.UseVisualStyleBackColor = true;
            this.EmptyBarrelcheckBox.CheckedChanged += new System.EventHandler(this.EmptyBarrelcheckBox_CheckedChanged);
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave});
            this.cms1.Name = "cms1";
            this.cms1.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // frm_FactoryConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(953, 586);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "frm_FactoryConfig";
            this.ShowIcon = false;
            this.Text = "出厂参数设置";
            this.Load += new System.EventHandler(this.frm_FactoryConfig_Load);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvScrewUse)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.cms2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMenuLevel)).EndInit();
            this.cms3.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.cms1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.DataGridView dgvScrewUse;
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.RadioButton MT2010;
        private System.Windows.Forms.RadioButton MT1608;
        private System.Windows.Forms.RadioButton MT1206;
        private System.Windows.Forms.RadioButton MT0804;
        private System.Windows.Forms.ContextMenuStrip cms2;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave2;
        private System.Windows.Forms.RadioButton MT0402;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Button btnClearDatabase;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.DataGridView dgvMenuLevel;
        private System.Windows.Forms.DataGridViewTextBoxColumn id2;
        private System.Windows.Forms.DataGridViewTextBoxColumn MenuName;
        private System.Windows.Forms.DataGridViewTextBoxColumn MenuHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn LevelID;
        private System.Windows.Forms.ContextMenuStrip cms3;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave3;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.CheckBox EmptyBarrelcheckBox;
        private System.Windows.Forms.CheckBox cbBuckets;
        private System.Windows.Forms.CheckBox cbIOConfig1;
        private System.Windows.Forms.CheckBox cbIOConfig2;
        private System.Windows.Forms.CheckBox cbMachineParameter;
        private System.Windows.Forms.CheckBox cbOther;
        private System.Windows.Forms.CheckBox cbWordBank;
        private System.Windows.Forms.RadioButton MT0404;
        private System.Windows.Forms.RadioButton MT0808;
        private System.Windows.Forms.RadioButton MT0707;
        private System.Windows.Forms.RadioButton MT0606;
        private System.Windows.Forms.RadioButton MT0505;
        private System.Windows.Forms.Button btnAppConfig;
        private System.Windows.Forms.RadioButton MT1010;
        private System.Windows.Forms.RadioButton MT0909;
        private System.Windows.Forms.RadioButton MT2412;
        private System.Windows.Forms.Button btnEmailConfig;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblDogExpiryDate;
        private System.Windows.Forms.RadioButton MT1212;
        private System.Windows.Forms.RadioButton MT1111;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOName;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IOValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn pid;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Inching;
        private System.Windows.Forms.DataGridViewTextBoxColumn DropDiff;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tolerance;
        private System.Windows.Forms.DataGridViewTextBoxColumn UpdateTime;
        private System.Windows.Forms.CheckBox LastScaleNoUse;
    }
}
