namespace AutoScale.Forms
{
    partial class frm_SystemConfig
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.dgvInchOn = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dgvInchOff = new System.Windows.Forms.DataGridView();
            this.id2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOName2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOValue2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOAddress2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.dgvSOT = new System.Windows.Forms.DataGridView();
            this.id3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOName3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOValue3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOAddress3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.dgvCL = new System.Windows.Forms.DataGridView();
            this.IOName_CL = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOValue_CL = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IOAddress_CL = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.dgvOther = new System.Windows.Forms.DataGridView();
            this.id4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOName4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOValue4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOAddress4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabManualScale = new System.Windows.Forms.TabPage();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbBucketAutoCloseTime = new System.Windows.Forms.TextBox();
            this.lbBucketAutoCloseTime = new System.Windows.Forms.Label();
            this.tbWeightStableTimes = new System.Windows.Forms.TextBox();
            this.tbZeroStableTimes = new System.Windows.Forms.TextBox();
            this.tbZeroLowerlimit = new System.Windows.Forms.TextBox();
            this.tbZeroUpperlimit = new System.Windows.Forms.TextBox();
            this.lbWeightStableTimes = new System.Windows.Forms.Label();
            this.lbZeroStableTimes = new System.Windows.Forms.Label();
            this.lbZeroLower = new System.Windows.Forms.Label();
            this.lbZeroUpper = new System.Windows.Forms.Label();
            this.ManualTareCheckBox = new System.Windows.Forms.CheckBox();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReset = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInchOn)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInchOff)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSOT)).BeginInit();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCL)).BeginInit();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOther)).BeginInit();
            this.tabManualScale.SuspendLayout();
            this.cms1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabManualScale);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 25);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(613, 563);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.dgvInchOn);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(605, 537);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "气锤振动开时间";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // dgvInchOn
            // 
            this.dgvInchOn.AllowUserToAddRows = false;
            this.dgvInchOn.AllowUserToDeleteRows = false;
            this.dgvInchOn.AllowUserToResizeRows = false;
            this.dgvInchOn.BackgroundColor = System.Drawing.Color.White;
            this.dgvInchOn.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInchOn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.IOName,
            this.IOValue,
            this.IOAddress});
            this.dgvInchOn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvInchOn.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvInchOn.Location = new System.Drawing.Point(3, 3);
            this.dgvInchOn.Name = "dgvInchOn";
            this.dgvInchOn.RowTemplate.Height = 23;
            this.dgvInchOn.Size = new System.Drawing.Size(599, 531);
            this.dgvInchOn.TabIndex = 0;
            this.dgvInchOn.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvInchOn_DataError);
            this.dgvInchOn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvInchOn_MouseDown);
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
            // IOName
            // 
            this.IOName.DataPropertyName = "IOName";
            this.IOName.Frozen = true;
            this.IOName.HeaderText = "参数名称";
            this.IOName.Name = "IOName";
            this.IOName.ReadOnly = true;
            this.IOName.Width = 400;
            // 
            // IOValue
            // 
            this.IOValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.IOValue.DataPropertyName = "IOValue";
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.IOValue.DefaultCellStyle = dataGridViewCellStyle1;
            this.IOValue.HeaderText = "参数值";
            this.IOValue.Name = "IOValue";
            // 
            // IOAddress
            // 
            this.IOAddress.DataPropertyName = "IOAddress";
            this.IOAddress.HeaderText = "IOAddress";
            this.IOAddress.Name = "IOAddress";
            this.IOAddress.ReadOnly = true;
            this.IOAddress.Visible = false;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.dgvInchOff);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(605, 537);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "气锤振动关时间";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // dgvInchOff
            // 
            this.dgvInchOff.AllowUserToAddRows = false;
            this.dgvInchOff.AllowUserToDeleteRows = false;
            this.dgvInchOff.AllowUserToResizeRows = false;
            this.dgvInchOff.BackgroundColor = System.Drawing.Color.White;
            this.dgvInchOff.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInchOff.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id2,
            this.IOName2,
            this.IOValue2,
            this.IOAddress2});
            this.dgvInchOff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvInchOff.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvInchOff.Location = new System.Drawing.Point(3, 3);
            this.dgvInchOff.Name = "dgvInchOff";
            this.dgvInchOff.RowTemplate.Height = 23;
            this.dgvInchOff.Size = new System.Drawing.Size(599, 531);
            this.dgvInchOff.TabIndex = 1;
            this.dgvInchOff.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvInchOff_DataError);
            this.dgvInchOff.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvInchOff_MouseDown);
            // 
            // id2
            // 
            this.id2.DataPropertyName = "id";
            this.id2.HeaderText = "id";
            this.id2.Name = "id2";
            this.id2.Visible = false;
            // 
            // IOName2
            // 
            this.IOName2.DataPropertyName = "IOName";
            this.IOName2.HeaderText = "参数名称";
            this.IOName2.Name = "IOName2";
            this.IOName2.ReadOnly = true;
            this.IOName2.Width = 400;
            // 
            // IOValue2
            // 
            this.IOValue2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.IOValue2.DataPropertyName = "IOValue";
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.IOValue2.DefaultCellStyle = dataGridViewCellStyle2;
            this.IOValue2.HeaderText = "参数值";
            this.IOValue2.Name = "IOValue2";
            // 
            // IOAddress2
            // 
            this.IOAddress2.DataPropertyName = "IOAddress";
            this.IOAddress2.HeaderText = "IOAddress";
            this.IOAddress2.Name = "IOAddress2";
            this.IOAddress2.Visible = false;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.dgvSOT);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(605, 537);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "计量逾时时间";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // dgvSOT
            // 
            this.dgvSOT.AllowUserToAddRows = false;
            this.dgvSOT.AllowUserToDeleteRows = false;
            this.dgvSOT.AllowUserToResizeRows = false;
            this.dgvSOT.BackgroundColor = System.Drawing.Color.White;
            this.dgvSOT.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSOT.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id3,
            this.IOName3,
            this.IOValue3,
            this.IOAddress3});
            this.dgvSOT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSOT.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvSOT.Location = new System.Drawing.Point(3, 3);
            this.dgvSOT.Name = "dgvSOT";
            this.dgvSOT.RowTemplate.Height = 23;
            this.dgvSOT.Size = new System.Drawing.Size(599, 531);
            this.dgvSOT.TabIndex = 1;
            this.dgvSOT.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvSOT_DataError);
            this.dgvSOT.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvSOT_MouseDown);
            // 
            // id3
            // 
            this.id3.DataPropertyName = "id";
            this.id3.HeaderText = "id";
            this.id3.Name = "id3";
            this.id3.Visible = false;
            // 
            // IOName3
            // 
            this.IOName3.DataPropertyName = "IOName";
            this.IOName3.HeaderText = "参数名称";
            this.IOName3.Name = "IOName3";
            this.IOName3.ReadOnly = true;
            this.IOName3.Width = 400;
            // 
            // IOValue3
            // 
            this.IOValue3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.IOValue3.DataPropertyName = "IOValue";
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.IOValue3.DefaultCellStyle = dataGridViewCellStyle3;
            this.IOValue3.HeaderText = "参数值";
            this.IOValue3.Name = "IOValue3";
            // 
            // IOAddress3
            // 
            this.IOAddress3.DataPropertyName = "IOAddress";
            this.IOAddress3.HeaderText = "IOAddress3";
            this.IOAddress3.Name = "IOAddress3";
            this.IOAddress3.Visible = false;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.dgvCL);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(605, 537);
            this.tabPage5.TabIndex = 5;
            this.tabPage5.Text = "称位取消使用";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // dgvCL
            // 
            this.dgvCL.AllowUserToAddRows = false;
            this.dgvCL.AllowUserToDeleteRows = false;
            this.dgvCL.AllowUserToResizeRows = false;
            this.dgvCL.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvCL.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvCL.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvCL.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCL.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IOName_CL,
            this.IOValue_CL,
            this.IOAddress_CL});
            this.dgvCL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCL.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvCL.Location = new System.Drawing.Point(0, 0);
            this.dgvCL.Name = "dgvCL";
            this.dgvCL.RowTemplate.Height = 23;
            this.dgvCL.Size = new System.Drawing.Size(605, 537);
            this.dgvCL.TabIndex = 2;
            this.dgvCL.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCL_CellContentClick);
            this.dgvCL.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvCL_MouseDown);
            // 
            // IOName_CL
            // 
            this.IOName_CL.DataPropertyName = "IOName";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.IOName_CL.DefaultCellStyle = dataGridViewCellStyle5;
            this.IOName_CL.HeaderText = "秤位号";
            this.IOName_CL.Name = "IOName_CL";
            this.IOName_CL.ReadOnly = true;
            this.IOName_CL.Width = 66;
            // 
            // IOValue_CL
            // 
            this.IOValue_CL.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.IOValue_CL.DataPropertyName = "IOValue";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle6.NullValue = false;
            this.IOValue_CL.DefaultCellStyle = dataGridViewCellStyle6;
            this.IOValue_CL.HeaderText = "勾选取消使用";
            this.IOValue_CL.Name = "IOValue_CL";
            this.IOValue_CL.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.IOValue_CL.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // IOAddress_CL
            // 
            this.IOAddress_CL.DataPropertyName = "IOAddress";
            this.IOAddress_CL.HeaderText = "IOAddress";
            this.IOAddress_CL.Name = "IOAddress_CL";
            this.IOAddress_CL.ReadOnly = true;
            this.IOAddress_CL.Visible = false;
            this.IOAddress_CL.Width = 84;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.dgvOther);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(605, 537);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "其他参数";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // dgvOther
            // 
            this.dgvOther.AllowUserToAddRows = false;
            this.dgvOther.AllowUserToDeleteRows = false;
            this.dgvOther.AllowUserToResizeRows = false;
            this.dgvOther.BackgroundColor = System.Drawing.Color.White;
            this.dgvOther.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOther.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id4,
            this.IOName4,
            this.IOValue4,
            this.IOAddress4});
            this.dgvOther.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOther.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvOther.Location = new System.Drawing.Point(3, 3);
            this.dgvOther.Name = "dgvOther";
            this.dgvOther.RowTemplate.Height = 23;
            this.dgvOther.Size = new System.Drawing.Size(599, 531);
            this.dgvOther.TabIndex = 1;
            this.dgvOther.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvOther_DataError);
            this.dgvOther.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvOther_MouseDown);
            // 
            // id4
            // 
            this.id4.DataPropertyName = "id";
            this.id4.HeaderText = "id";
            this.id4.Name = "id4";
            this.id4.Visible = false;
            // 
            // IOName4
            // 
            this.IOName4.DataPropertyName = "IOName";
            this.IOName4.HeaderText = "参数名称";
            this.IOName4.Name = "IOName4";
            this.IOName4.ReadOnly = true;
            this.IOName4.Width = 400;
            // 
            // IOValue4
            // 
            this.IOValue4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.IOValue4.DataPropertyName = "IOValue";
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.IOValue4.DefaultCellStyle = dataGridViewCellStyle7;
            this.IOValue4.HeaderText = "参数值";
            this.IOValue4.Name = "IOValue4";
            // 
            // IOAddress4
            // 
            this.IOAddress4.DataPropertyName = "IOAddress";
            this.IOAddress4.HeaderText = "IOAddress4";
            this.IOAddress4.Name = "IOAddress4";
            this.IOAddress4.Visible = false;
            // 
            // tabManualScale
            // 
            this.tabManualScale.Controls.Add(this.label5);
            this.tabManualScale.Controls.Add(this.label3);
            this.tabManualScale.Controls.Add(this.label4);
            this.tabManualScale.Controls.Add(this.label2);
            this.tabManualScale.Controls.Add(this.label1);
            this.tabManualScale.Controls.Add(this.tbBucketAutoCloseTime);
            this.tabManualScale.Controls.Add(this.lbBucketAutoCloseTime);
            this.tabManualScale.Controls.Add(this.tbWeightStableTimes);
            this.tabManualScale.Controls.Add(this.tbZeroStableTimes);
            this.tabManualScale.Controls.Add(this.tbZeroLowerlimit);
            this.tabManualScale.Controls.Add(this.tbZeroUpperlimit);
            this.tabManualScale.Controls.Add(this.lbWeightStableTimes);
            this.tabManualScale.Controls.Add(this.lbZeroStableTimes);
            this.tabManualScale.Controls.Add(this.lbZeroLower);
            this.tabManualScale.Controls.Add(this.lbZeroUpper);
            this.tabManualScale.Controls.Add(this.ManualTareCheckBox);
            this.tabManualScale.Location = new System.Drawing.Point(4, 22);
            this.tabManualScale.Name = "tabManualScale";
            this.tabManualScale.Padding = new System.Windows.Forms.Padding(3);
            this.tabManualScale.Size = new System.Drawing.Size(605, 537);
            this.tabManualScale.TabIndex = 4;
            this.tabManualScale.Text = "手工磅";
            this.tabManualScale.UseVisualStyleBackColor = true;
            this.tabManualScale.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tabPage5_MouseDown);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new System.Drawing.Point(419, 99);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(33, 24);
            this.label5.TabIndex = 13;
            this.label5.Text = "(s)";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(419, 128);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 24);
            this.label3.TabIndex = 12;
            this.label3.Text = "(s)";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(419, 69);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 24);
            this.label4.TabIndex = 11;
            this.label4.Text = "(kg)";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(418, 162);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 24);
            this.label2.TabIndex = 9;
            this.label2.Text = "(s)";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(418, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 24);
            this.label1.TabIndex = 8;
            this.label1.Text = "(kg)";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbBucketAutoCloseTime
            // 
            this.tbBucketAutoCloseTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbBucketAutoCloseTime.Location = new System.Drawing.Point(245, 165);
            this.tbBucketAutoCloseTime.Name = "tbBucketAutoCloseTime";
            this.tbBucketAutoCloseTime.Size = new System.Drawing.Size(167, 21);
            this.tbBucketAutoCloseTime.TabIndex = 5;
            // 
            // lbBucketAutoCloseTime
            // 
            this.lbBucketAutoCloseTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbBucketAutoCloseTime.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbBucketAutoCloseTime.Location = new System.Drawing.Point(8, 165);
            this.lbBucketAutoCloseTime.Name = "lbBucketAutoCloseTime";
            this.lbBucketAutoCloseTime.Size = new System.Drawing.Size(231, 24);
            this.lbBucketAutoCloseTime.TabIndex = 6;
            this.lbBucketAutoCloseTime.Text = "桶盖自动关闭时间(s):";
            this.lbBucketAutoCloseTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbWeightStableTimes
            // 
            this.tbWeightStableTimes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWeightStableTimes.Location = new System.Drawing.Point(245, 133);
            this.tbWeightStableTimes.Name = "tbWeightStableTimes";
            this.tbWeightStableTimes.Size = new System.Drawing.Size(167, 21);
            this.tbWeightStableTimes.TabIndex = 4;
            // 
            // tbZeroStableTimes
            // 
            this.tbZeroStableTimes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbZeroStableTimes.Location = new System.Drawing.Point(245, 102);
            this.tbZeroStableTimes.Name = "tbZeroStableTimes";
            this.tbZeroStableTimes.Size = new System.Drawing.Size(167, 21);
            this.tbZeroStableTimes.TabIndex = 3;
            // 
            // tbZeroLowerlimit
            // 
            this.tbZeroLowerlimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbZeroLowerlimit.Location = new System.Drawing.Point(245, 71);
            this.tbZeroLowerlimit.Name = "tbZeroLowerlimit";
            this.tbZeroLowerlimit.Size = new System.Drawing.Size(167, 21);
            this.tbZeroLowerlimit.TabIndex = 2;
            // 
            // tbZeroUpperlimit
            // 
            this.tbZeroUpperlimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbZeroUpperlimit.Location = new System.Drawing.Point(245, 40);
            this.tbZeroUpperlimit.Name = "tbZeroUpperlimit";
            this.tbZeroUpperlimit.Size = new System.Drawing.Size(167, 21);
            this.tbZeroUpperlimit.TabIndex = 1;
            // 
            // lbWeightStableTimes
            // 
            this.lbWeightStableTimes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbWeightStableTimes.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbWeightStableTimes.Location = new System.Drawing.Point(8, 131);
            this.lbWeightStableTimes.Name = "lbWeightStableTimes";
            this.lbWeightStableTimes.Size = new System.Drawing.Size(231, 24);
            this.lbWeightStableTimes.TabIndex = 4;
            this.lbWeightStableTimes.Text = "称重稳定时间:";
            this.lbWeightStableTimes.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbZeroStableTimes
            // 
            this.lbZeroStableTimes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbZeroStableTimes.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbZeroStableTimes.Location = new System.Drawing.Point(8, 100);
            this.lbZeroStableTimes.Name = "lbZeroStableTimes";
            this.lbZeroStableTimes.Size = new System.Drawing.Size(231, 24);
            this.lbZeroStableTimes.TabIndex = 4;
            this.lbZeroStableTimes.Text = "零点稳定时间:";
            this.lbZeroStableTimes.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbZeroLower
            // 
            this.lbZeroLower.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbZeroLower.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbZeroLower.Location = new System.Drawing.Point(8, 69);
            this.lbZeroLower.Name = "lbZeroLower";
            this.lbZeroLower.Size = new System.Drawing.Size(231, 24);
            this.lbZeroLower.TabIndex = 4;
            this.lbZeroLower.Text = "零点下限:";
            this.lbZeroLower.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbZeroUpper
            // 
            this.lbZeroUpper.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbZeroUpper.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbZeroUpper.Location = new System.Drawing.Point(8, 38);
            this.lbZeroUpper.Name = "lbZeroUpper";
            this.lbZeroUpper.Size = new System.Drawing.Size(231, 24);
            this.lbZeroUpper.TabIndex = 4;
            this.lbZeroUpper.Text = "零点上限:";
            this.lbZeroUpper.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ManualTareCheckBox
            // 
            this.ManualTareCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ManualTareCheckBox.AutoSize = true;
            this.ManualTareCheckBox.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ManualTareCheckBox.Location = new System.Drawing.Point(245, 203);
            this.ManualTareCheckBox.Name = "ManualTareCheckBox";
            this.ManualTareCheckBox.Size = new System.Drawing.Size(104, 23);
            this.ManualTareCheckBox.TabIndex = 6;
            this.ManualTareCheckBox.Text = "手工去皮";
            this.ManualTareCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ManualTareCheckBox.UseVisualStyleBackColor = true;
            // 
            // cms1
            // 
            this.cms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave,
            this.tsmiReset});
            this.cms1.Name = "cms1";
            this.cms1.Size = new System.Drawing.Size(137, 48);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(136, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // tsmiReset
            // 
            this.tsmiReset.Name = "tsmiReset";
            this.tsmiReset.Size = new System.Drawing.Size(136, 22);
            this.tsmiReset.Tag = "SR";
            this.tsmiReset.Text = "复归设定值";
            this.tsmiReset.Click += new System.EventHandler(this.tsmiReset_Click);
            // 
            // frm_SystemConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(613, 588);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "frm_SystemConfig";
            this.ShowIcon = false;
            this.Text = "系统参数设置";
            this.Load += new System.EventHandler(this.frm_SystemConfig_Load);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInchOn)).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInchOff)).EndInit();
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSOT)).EndInit();
            this.tabPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCL)).EndInit();
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvOther)).EndInit();
            this.tabManualScale.ResumeLayout(false);
            this.tabManualScale.PerformLayout();
            this.cms1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.DataGridView dgvInchOn;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.DataGridView dgvInchOff;
        private System.Windows.Forms.DataGridView dgvSOT;
        private System.Windows.Forms.DataGridView dgvOther;
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.TabPage tabManualScale;
        private System.Windows.Forms.CheckBox ManualTareCheckBox;
        private System.Windows.Forms.Label lbZeroUpper;
        private System.Windows.Forms.Label lbWeightStableTimes;
        private System.Windows.Forms.Label lbZeroStableTimes;
        private System.Windows.Forms.Label lbZeroLower;
        private System.Windows.Forms.TextBox tbWeightStableTimes;
        private System.Windows.Forms.TextBox tbZeroStableTimes;
        private System.Windows.Forms.TextBox tbZeroLowerlimit;
        private System.Windows.Forms.TextBox tbZeroUpperlimit;
        private System.Windows.Forms.Label lbBucketAutoCloseTime;
        private System.Windows.Forms.TextBox tbBucketAutoCloseTime;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripMenuItem tsmiReset;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOName;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn id2;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOName2;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOValue2;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOAddress2;
        private System.Windows.Forms.DataGridViewTextBoxColumn id3;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOName3;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOValue3;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOAddress3;
        private System.Windows.Forms.DataGridViewTextBoxColumn id4;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOName4;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOValue4;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOAddress4;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.DataGridView dgvCL;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOName_CL;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IOValue_CL;
        private System.Windows.Forms.DataGridViewTextBoxColumn IOAddress_CL;
    }
}
