namespace AutoScale.Forms
{
    partial class frm_MachineVATParameterAdd
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.cbTankNo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dgvMaTPadd = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SpiralType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SpiralDiameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BigMotorRPM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BigMotorHighFreouency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BigMotorLowFreouency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BigMotorReductionRatio = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SmallMotorRPM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SmallMotorFreouency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SmallMotorReductionRatio = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FirstSpeed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SecondTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SecondSpeed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ThirdTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ThirdSpeed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InchingTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InchingSpeed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FirstInertia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SecondInertia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ThirdInertia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InchingInertia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BigMotorAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FirstAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SecondAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ThirdAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMaTPadd)).BeginInit();
            this.SuspendLayout();
            // 
            // cbTankNo
            // 
            this.cbTankNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTankNo.FormattingEnabled = true;
            this.cbTankNo.Location = new System.Drawing.Point(119, 6);
            this.cbTankNo.Name = "cbTankNo";
            this.cbTankNo.Size = new System.Drawing.Size(156, 20);
            this.cbTankNo.TabIndex = 5;
            this.cbTankNo.SelectedIndexChanged += new System.EventHandler(this.cbTankNo_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "请选择料桶编号：";
            // 
            // dgvMaTPadd
            // 
            this.dgvMaTPadd.AllowUserToAddRows = false;
            this.dgvMaTPadd.AllowUserToDeleteRows = false;
            this.dgvMaTPadd.AllowUserToResizeRows = false;
            this.dgvMaTPadd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvMaTPadd.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvMaTPadd.BackgroundColor = System.Drawing.Color.White;
            this.dgvMaTPadd.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMaTPadd.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.SpiralType,
            this.SpiralDiameter,
            this.BigMotorRPM,
            this.BigMotorHighFreouency,
            this.BigMotorLowFreouency,
            this.BigMotorReductionRatio,
            this.SmallMotorRPM,
            this.SmallMotorFreouency,
            this.SmallMotorReductionRatio,
            this.FirstSpeed,
            this.SecondTime,
            this.SecondSpeed,
            this.ThirdTime,
            this.ThirdSpeed,
            this.InchingTime,
            this.InchingSpeed,
            this.FirstInertia,
            this.SecondInertia,
            this.ThirdInertia,
            this.InchingInertia,
            this.BigMotorAngle,
            this.FirstAngle,
            this.SecondAngle,
            this.ThirdAngle});
            this.dgvMaTPadd.Location = new System.Drawing.Point(12, 31);
            this.dgvMaTPadd.MultiSelect = false;
            this.dgvMaTPadd.Name = "dgvMaTPadd";
            this.dgvMaTPadd.RowHeadersVisible = false;
            this.dgvMaTPadd.RowTemplate.Height = 23;
            this.dgvMaTPadd.Size = new System.Drawing.Size(1106, 300);
            this.dgvMaTPadd.TabIndex = 3;
            this.dgvMaTPadd.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMaTPadd_CellDoubleClick);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.Visible = false;
            this.id.Width = 23;
            // 
            // SpiralType
            // 
            this.SpiralType.DataPropertyName = "SpiralType";
            this.SpiralType.HeaderText = "类别";
            this.SpiralType.Name = "SpiralType";
            this.SpiralType.ReadOnly = true;
            this.SpiralType.Width = 51;
            // 
            // SpiralDiameter
            // 
            this.SpiralDiameter.DataPropertyName = "SpiralDiameter";
            this.SpiralDiameter.HeaderText = "螺旋直径";
            this.SpiralDiameter.Name = "SpiralDiameter";
            this.SpiralDiameter.ReadOnly = true;
            this.SpiralDiameter.Width = 61;
            // 
            // BigMotorRPM
            // 
            this.BigMotorRPM.DataPropertyName = "BigMotorRPM";
            this.BigMotorRPM.HeaderText = "高速电机转速(转/分)";
            this.BigMotorRPM.Name = "BigMotorRPM";
            this.BigMotorRPM.ReadOnly = true;
            this.BigMotorRPM.Width = 99;
            // 
            // BigMotorHighFreouency
            // 
            this.BigMotorHighFreouency.DataPropertyName = "BigMotorHighFreouency";
            this.BigMotorHighFreouency.HeaderText = "高速电机高速频率";
            this.BigMotorHighFreouency.Name = "BigMotorHighFreouency";
            this.BigMotorHighFreouency.ReadOnly = true;
            this.BigMotorHighFreouency.Width = 83;
            // 
            // BigMotorLowFreouency
            // 
            this.BigMotorLowFreouency.DataPropertyName = "BigMotorLowFreouency";
            this.BigMotorLowFreouency.HeaderText = "高速电机低速频率";
            this.BigMotorLowFreouency.Name = "BigMotorLowFreouency";
            this.BigMotorLowFreouency.ReadOnly = true;
            this.BigMotorLowFreouency.Width = 83;
            // 
            // BigMotorReductionRatio
            // 
            this.BigMotorReductionRatio.DataPropertyName = "BigMotorReductionRatio";
            this.BigMotorReductionRatio.HeaderText = "高速电机减速比";
            this.BigMotorReductionRatio.Name = "BigMotorReductionRatio";
            this.BigMotorReductionRatio.ReadOnly = true;
            this.BigMotorReductionRatio.Width = 83;
            // 
            // SmallMotorRPM
            // 
            this.SmallMotorRPM.DataPropertyName = "SmallMotorRPM";
            this.SmallMotorRPM.HeaderText = "低速电机转速";
            this.SmallMotorRPM.Name = "SmallMotorRPM";
            this.SmallMotorRPM.ReadOnly = true;
            this.SmallMotorRPM.Width = 72;
            // 
            // SmallMotorFreouency
            // 
            this.SmallMotorFreouency.DataPropertyName = "SmallMotorFreouency";
            this.SmallMotorFreouency.HeaderText = "低速电机频率";
            this.SmallMotorFreouency.Name = "SmallMotorFreouency";
            this.SmallMotorFreouency.ReadOnly = true;
            this.SmallMotorFreouency.Width = 72;
            // 
            // SmallMotorReductionRatio
            // 
            this.SmallMotorReductionRatio.DataPropertyName = "SmallMotorReductionRatio";
            this.SmallMotorReductionRatio.HeaderText = "低速电机减速比";
            this.SmallMotorReductionRatio.Name = "SmallMotorReductionRatio";
            this.SmallMotorReductionRatio.ReadOnly = true;
            this.SmallMotorReductionRatio.Width = 83;
            // 
            // FirstSpeed
            // 
            this.FirstSpeed.DataPropertyName = "FirstSpeed";
            this.FirstSpeed.HeaderText = "一段速";
            this.FirstSpeed.Name = "FirstSpeed";
            this.FirstSpeed.ReadOnly = true;
            this.FirstSpeed.Width = 61;
            // 
            // SecondTime
            // 
            this.SecondTime.DataPropertyName = "SecondTime";
            this.SecondTime.HeaderText = "二段速默认时间";
            this.SecondTime.Name = "SecondTime";
            this.SecondTime.ReadOnly = true;
            this.SecondTime.Width = 83;
            // 
            // SecondSpeed
            // 
            this.SecondSpeed.DataPropertyName = "SecondSpeed";
            this.SecondSpeed.HeaderText = "二段速";
            this.SecondSpeed.Name = "SecondSpeed";
            this.SecondSpeed.ReadOnly = true;
            this.SecondSpeed.Width = 61;
            // 
            // ThirdTime
            // 
            this.ThirdTime.DataPropertyName = "ThirdTime";
            this.ThirdTime.HeaderText = "三段速默认时间";
            this.ThirdTime.Name = "ThirdTime";
            this.ThirdTime.ReadOnly = true;
            this.ThirdTime.Width = 83;
            // 
            // ThirdSpeed
            // 
            this.ThirdSpeed.DataPropertyName = "ThirdSpeed";
            this.ThirdSpeed.HeaderText = "三段速";
            this.ThirdSpeed.Name = "ThirdSpeed";
            this.ThirdSpeed.ReadOnly = true;
            this.ThirdSpeed.Width = 61;
            // 
            // InchingTime
            // 
            this.InchingTime.DataPropertyName = "InchingTime";
            this.InchingTime.HeaderText = "寸动默认时间";
            this.InchingTime.Name = "InchingTime";
            this.InchingTime.ReadOnly = true;
            this.InchingTime.Width = 72;
            // 
            // InchingSpeed
            // 
            this.InchingSpeed.DataPropertyName = "InchingSpeed";
            this.InchingSpeed.HeaderText = "寸动段速";
            this.InchingSpeed.Name = "InchingSpeed";
            this.InchingSpeed.ReadOnly = true;
            this.InchingSpeed.Width = 61;
            // 
            // FirstInertia
            // 
            this.FirstInertia.DataPropertyName = "FirstInertia";
            this.FirstInertia.HeaderText = "第一段惯性";
            this.FirstInertia.Name = "FirstInertia";
            this.FirstInertia.ReadOnly = true;
            this.FirstInertia.Visible = false;
            this.FirstInertia.Width = 72;
            // 
            // SecondInertia
            // 
            this.SecondInertia.DataPropertyName = "SecondInertia";
            this.SecondInertia.HeaderText = "第二段惯性";
            this.SecondInertia.Name = "SecondInertia";
            this.SecondInertia.ReadOnly = true;
            this.SecondInertia.Visible = false;
            this.SecondInertia.Width = 72;
            // 
            // ThirdInertia
            // 
            this.ThirdInertia.DataPropertyName = "ThirdInertia";
            this.ThirdInertia.HeaderText = "第三段惯性";
            this.ThirdInertia.Name = "ThirdInertia";
            this.ThirdInertia.ReadOnly = true;
            this.ThirdInertia.Visible = false;
            this.ThirdInertia.Width = 72;
            // 
            // InchingInertia
            // 
            this.InchingInertia.DataPropertyName = "InchingInertia";
            this.InchingInertia.HeaderText = "寸动惯性";
            this.InchingInertia.Name = "InchingInertia";
            this.InchingInertia.ReadOnly = true;
            this.InchingInertia.Visible = false;
            this.InchingInertia.Width = 61;
            // 
            // BigMotorAngle
            // 
            this.BigMotorAngle.DataPropertyName = "BigMotorAngle";
            this.BigMotorAngle.HeaderText = "二段速惯性重量加上螺杆旋转该角度的重量";
            this.BigMotorAngle.Name = "BigMotorAngle";
            this.BigMotorAngle.ReadOnly = true;
            this.BigMotorAngle.Visible = false;
            this.BigMotorAngle.Width = 169;
            // 
            // FirstAngle
            // 
            this.FirstAngle.DataPropertyName = "FirstAngle";
            this.FirstAngle.HeaderText = "二段变速系数(角度)";
            this.FirstAngle.Name = "FirstAngle";
            this.FirstAngle.Width = 99;
            // 
            // SecondAngle
            // 
            this.SecondAngle.DataPropertyName = "SecondAngle";
            this.SecondAngle.HeaderText = "三段变速系数(角度)";
            this.SecondAngle.Name = "SecondAngle";
            this.SecondAngle.Width = 99;
            // 
            // ThirdAngle
            // 
            this.ThirdAngle.DataPropertyName = "ThirdAngle";
            this.ThirdAngle.HeaderText = "寸动系数(角度)";
            this.ThirdAngle.Name = "ThirdAngle";
            this.ThirdAngle.Width = 78;
            // 
            // frm_MachineVATParameterAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1130, 343);
            this.Controls.Add(this.cbTankNo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dgvMaTPadd);
            this.MinimizeBox = false;
            this.Name = "frm_MachineVATParameterAdd";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "添加参数";
            this.Load += new System.EventHandler(this.frm_MachineVATParameterAdd_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMaTPadd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbTankNo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dgvMaTPadd;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn SpiralType;
        private System.Windows.Forms.DataGridViewTextBoxColumn SpiralDiameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn BigMotorRPM;
        private System.Windows.Forms.DataGridViewTextBoxColumn BigMotorHighFreouency;
        private System.Windows.Forms.DataGridViewTextBoxColumn BigMotorLowFreouency;
        private System.Windows.Forms.DataGridViewTextBoxColumn BigMotorReductionRatio;
        private System.Windows.Forms.DataGridViewTextBoxColumn SmallMotorRPM;
        private System.Windows.Forms.DataGridViewTextBoxColumn SmallMotorFreouency;
        private System.Windows.Forms.DataGridViewTextBoxColumn SmallMotorReductionRatio;
        private System.Windows.Forms.DataGridViewTextBoxColumn FirstSpeed;
        private System.Windows.Forms.DataGridViewTextBoxColumn SecondTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn SecondSpeed;
        private System.Windows.Forms.DataGridViewTextBoxColumn ThirdTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn ThirdSpeed;
        private System.Windows.Forms.DataGridViewTextBoxColumn InchingTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn InchingSpeed;
        private System.Windows.Forms.DataGridViewTextBoxColumn FirstInertia;
        private System.Windows.Forms.DataGridViewTextBoxColumn SecondInertia;
        private System.Windows.Forms.DataGridViewTextBoxColumn ThirdInertia;
        private System.Windows.Forms.DataGridViewTextBoxColumn InchingInertia;
        private System.Windows.Forms.DataGridViewTextBoxColumn BigMotorAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn FirstAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn SecondAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ThirdAngle;
    }
}
