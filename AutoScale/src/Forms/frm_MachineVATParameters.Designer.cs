namespace AutoScale.Forms
{
    partial class frm_MachineVATParameters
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.cms = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmModify = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.dgv1 = new System.Windows.Forms.DataGridView();
            this.ChannelNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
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
            this.cms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).BeginInit();
            this.SuspendLayout();
            // 
            // cms
            // 
            this.cms.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmAdd,
            this.tsmModify,
            this.tsmDelete});
            this.cms.Name = "cms";
            this.cms.Size = new System.Drawing.Size(101, 70);
            // 
            // tsmAdd
            // 
            this.tsmAdd.Name = "tsmAdd";
            this.tsmAdd.Size = new System.Drawing.Size(100, 22);
            this.tsmAdd.Text = "新增";
            this.tsmAdd.Click += new System.EventHandler(this.tsmAdd_Click);
            // 
            // tsmModify
            // 
            this.tsmModify.Name = "tsmModify";
            this.tsmModify.Size = new System.Drawing.Size(100, 22);
            this.tsmModify.Text = "修改";
            this.tsmModify.Click += new System.EventHandler(this.tsmModify_Click);
            // 
            // tsmDelete
            // 
            this.tsmDelete.Name = "tsmDelete";
            this.tsmDelete.Size = new System.Drawing.Size(100, 22);
            this.tsmDelete.Text = "删除";
            this.tsmDelete.Click += new System.EventHandler(this.tsmDelete_Click);
            // 
            // dgv1
            // 
            this.dgv1.AllowUserToAddRows = false;
            this.dgv1.AllowUserToDeleteRows = false;
            this.dgv1.AllowUserToResizeRows = false;
            this.dgv1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgv1.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChannelNo,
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
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv1.Location = new System.Drawing.Point(0, 0);
            this.dgv1.Name = "dgv1";
            this.dgv1.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv1.RowTemplate.Height = 23;
            this.dgv1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv1.Size = new System.Drawing.Size(1348, 471);
            this.dgv1.TabIndex = 3;
            this.dgv1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgv1_MouseDown);
            // 
            // ChannelNo
            // 
            this.ChannelNo.DataPropertyName = "ChannelNo";
            this.ChannelNo.HeaderText = " 磅桶桶号";
            this.ChannelNo.Name = "ChannelNo";
            this.ChannelNo.ReadOnly = true;
            this.ChannelNo.Width = 84;
            // 
            // BigMotorRPM
            // 
            this.BigMotorRPM.DataPropertyName = "BigMotorRPM";
            this.BigMotorRPM.HeaderText = "高速电机转速";
            this.BigMotorRPM.Name = "BigMotorRPM";
            this.BigMotorRPM.ReadOnly = true;
            this.BigMotorRPM.Width = 102;
            // 
            // BigMotorHighFreouency
            // 
            this.BigMotorHighFreouency.DataPropertyName = "BigMotorHighFreouency";
            this.BigMotorHighFreouency.HeaderText = "高速电机高频";
            this.BigMotorHighFreouency.Name = "BigMotorHighFreouency";
            this.BigMotorHighFreouency.ReadOnly = true;
            this.BigMotorHighFreouency.Width = 102;
            // 
            // BigMotorLowFreouency
            // 
            this.BigMotorLowFreouency.DataPropertyName = "BigMotorLowFreouency";
            this.BigMotorLowFreouency.HeaderText = "高速电机低频";
            this.BigMotorLowFreouency.Name = "BigMotorLowFreouency";
            this.BigMotorLowFreouency.ReadOnly = true;
            this.BigMotorLowFreouency.Width = 102;
            // 
            // BigMotorReductionRatio
            // 
            this.BigMotorReductionRatio.DataPropertyName = "BigMotorReductionRatio";
            this.BigMotorReductionRatio.HeaderText = "高速电机减速比";
            this.BigMotorReductionRatio.Name = "BigMotorReductionRatio";
            this.BigMotorReductionRatio.ReadOnly = true;
            this.BigMotorReductionRatio.Width = 114;
            // 
            // SmallMotorRPM
            // 
            this.SmallMotorRPM.DataPropertyName = "SmallMotorRPM";
            this.SmallMotorRPM.HeaderText = "低速电机转速";
            this.SmallMotorRPM.Name = "SmallMotorRPM";
            this.SmallMotorRPM.ReadOnly = true;
            this.SmallMotorRPM.Width = 102;
            // 
            // SmallMotorFreouency
            // 
            this.SmallMotorFreouency.DataPropertyName = "SmallMotorFreouency";
            this.SmallMotorFreouency.HeaderText = "低速电机频率";
            this.SmallMotorFreouency.Name = "SmallMotorFreouency";
            this.SmallMotorFreouency.ReadOnly = true;
            this.SmallMotorFreouency.Width = 102;
            // 
            // SmallMotorReductionRatio
            // 
            this.SmallMotorReductionRatio.DataPropertyName = "SmallMotorReductionRatio";
            this.SmallMotorReductionRatio.HeaderText = "低速电机减速比";
            this.SmallMotorReductionRatio.Name = "SmallMotorReductionRatio";
            this.SmallMotorReductionRatio.ReadOnly = true;
            this.SmallMotorReductionRatio.Width = 114;
            // 
            // FirstSpeed
            // 
            this.FirstSpeed.DataPropertyName = "FirstSpeed";
            this.FirstSpeed.HeaderText = "一段速";
            this.FirstSpeed.Name = "FirstSpeed";
            this.FirstSpeed.ReadOnly = true;
            this.FirstSpeed.Width = 66;
            // 
            // SecondTime
            // 
            this.SecondTime.DataPropertyName = "SecondTime";
            this.SecondTime.HeaderText = "二段速默认时间";
            this.SecondTime.Name = "SecondTime";
            this.SecondTime.ReadOnly = true;
            this.SecondTime.Width = 114;
            // 
            // SecondSpeed
            // 
            this.SecondSpeed.DataPropertyName = "SecondSpeed";
            this.SecondSpeed.HeaderText = "二段速";
            this.SecondSpeed.Name = "SecondSpeed";
            this.SecondSpeed.ReadOnly = true;
            this.SecondSpeed.Width = 66;
            // 
            // ThirdTime
            // 
            this.ThirdTime.DataPropertyName = "ThirdTime";
            this.ThirdTime.HeaderText = "三段速默认时间";
            this.ThirdTime.Name = "ThirdTime";
            this.ThirdTime.ReadOnly = true;
            this.ThirdTime.Width = 114;
            // 
            // ThirdSpeed
            // 
            this.ThirdSpeed.DataPropertyName = "ThirdSpeed";
            this.ThirdSpeed.HeaderText = "三段速";
            this.ThirdSpeed.Name = "ThirdSpeed";
            this.ThirdSpeed.ReadOnly = true;
            this.ThirdSpeed.Width = 66;
            // 
            // InchingTime
            // 
            this.InchingTime.DataPropertyName = "InchingTime";
            this.InchingTime.HeaderText = "寸动默认时间";
            this.InchingTime.Name = "InchingTime";
            this.InchingTime.ReadOnly = true;
            this.InchingTime.Width = 102;
            // 
            // InchingSpeed
            // 
            this.InchingSpeed.DataPropertyName = "InchingSpeed";
            this.InchingSpeed.HeaderText = "寸动段速";
            this.InchingSpeed.Name = "InchingSpeed";
            this.InchingSpeed.ReadOnly = true;
            this.InchingSpeed.Width = 78;
            // 
            // FirstInertia
            // 
            this.FirstInertia.DataPropertyName = "FirstInertia";
            this.FirstInertia.HeaderText = "第一惯性";
            this.FirstInertia.Name = "FirstInertia";
            this.FirstInertia.ReadOnly = true;
            this.FirstInertia.Visible = false;
            this.FirstInertia.Width = 78;
            // 
            // SecondInertia
            // 
            this.SecondInertia.DataPropertyName = "SecondInertia";
            this.SecondInertia.HeaderText = "第二惯性";
            this.SecondInertia.Name = "SecondInertia";
            this.SecondInertia.ReadOnly = true;
            this.SecondInertia.Visible = false;
            this.SecondInertia.Width = 78;
            // 
            // ThirdInertia
            // 
            this.ThirdInertia.DataPropertyName = "ThirdInertia";
            this.ThirdInertia.HeaderText = "第三惯性";
            this.ThirdInertia.Name = "ThirdInertia";
            this.ThirdInertia.ReadOnly = true;
            this.ThirdInertia.Visible = false;
            this.ThirdInertia.Width = 78;
            // 
            // InchingInertia
            // 
            this.InchingInertia.DataPropertyName = "InchingInertia";
            this.InchingInertia.HeaderText = "寸动惯性";
            this.InchingInertia.Name = "InchingInertia";
            this.InchingInertia.ReadOnly = true;
            this.InchingInertia.Visible = false;
            this.InchingInertia.Width = 78;
            // 
            // BigMotorAngle
            // 
            this.BigMotorAngle.DataPropertyName = "BigMotorAngle";
            this.BigMotorAngle.HeaderText = "二段速惯性重量加螺杆旋转角度重量";
            this.BigMotorAngle.Name = "BigMotorAngle";
            this.BigMotorAngle.ReadOnly = true;
            this.BigMotorAngle.Visible = false;
            this.BigMotorAngle.Width = 222;
            // 
            // FirstAngle
            // 
            this.FirstAngle.DataPropertyName = "FirstAngle";
            this.FirstAngle.HeaderText = "一段速系数";
            this.FirstAngle.Name = "FirstAngle";
            this.FirstAngle.ReadOnly = true;
            this.FirstAngle.Width = 90;
            // 
            // SecondAngle
            // 
            this.SecondAngle.DataPropertyName = "SecondAngle";
            this.SecondAngle.HeaderText = "二段速系数";
            this.SecondAngle.Name = "SecondAngle";
            this.SecondAngle.ReadOnly = true;
            this.SecondAngle.Width = 90;
            // 
            // ThirdAngle
            // 
            this.ThirdAngle.DataPropertyName = "ThirdAngle";
            this.ThirdAngle.HeaderText = "三段速系数";
            this.ThirdAngle.Name = "ThirdAngle";
            this.ThirdAngle.ReadOnly = true;
            this.ThirdAngle.Width = 90;
            // 
            // frm_MachineVATParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1348, 471);
            this.Controls.Add(this.dgv1);
            this.MinimizeBox = false;
            this.Name = "frm_MachineVATParameters";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "料桶默认参数";
            this.Load += new System.EventHandler(this.frm_MachineVATParameters_Load);
            this.cms.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip cms;
        private System.Windows.Forms.ToolStripMenuItem tsmAdd;
        private System.Windows.Forms.ToolStripMenuItem tsmModify;
        private System.Windows.Forms.ToolStripMenuItem tsmDelete;
        private System.Windows.Forms.DataGridView dgv1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChannelNo;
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
