namespace AutoScale.Forms
{
    partial class frm_WorkOrderFormula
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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvWoFormula = new System.Windows.Forms.DataGridView();
            this.ChannelNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Inching = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWoFormula)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvWoFormula
            // 
            this.dgvWoFormula.AllowUserToAddRows = false;
            this.dgvWoFormula.AllowUserToDeleteRows = false;
            this.dgvWoFormula.AllowUserToResizeRows = false;
            this.dgvWoFormula.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvWoFormula.BackgroundColor = System.Drawing.Color.White;
            this.dgvWoFormula.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWoFormula.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChannelNo,
            this.MaterialNo,
            this.MaterialWeight,
            this.Speed2,
            this.Speed3,
            this.Inching,
            this.DropDiff,
            this.Tolerance});
            this.dgvWoFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvWoFormula.Location = new System.Drawing.Point(0, 25);
            this.dgvWoFormula.Name = "dgvWoFormula";
            this.dgvWoFormula.ReadOnly = true;
            this.dgvWoFormula.RowHeadersVisible = false;
            this.dgvWoFormula.RowTemplate.Height = 23;
            this.dgvWoFormula.Size = new System.Drawing.Size(676, 451);
            this.dgvWoFormula.TabIndex = 0;
            // 
            // ChannelNo
            // 
            this.ChannelNo.DataPropertyName = "ChannelNo";
            this.ChannelNo.HeaderText = "料桶编号";
            this.ChannelNo.Name = "ChannelNo";
            this.ChannelNo.ReadOnly = true;
            // 
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "原料编号";
            this.MaterialNo.Name = "MaterialNo";
            this.MaterialNo.ReadOnly = true;
            // 
            // MaterialWeight
            // 
            this.MaterialWeight.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle5.Format = "N1";
            this.MaterialWeight.DefaultCellStyle = dataGridViewCellStyle5;
            this.MaterialWeight.HeaderText = "原料重量";
            this.MaterialWeight.Name = "MaterialWeight";
            this.MaterialWeight.ReadOnly = true;
            // 
            // Speed2
            // 
            this.Speed2.DataPropertyName = "Speed2";
            dataGridViewCellStyle6.Format = "N1";
            this.Speed2.DefaultCellStyle = dataGridViewCellStyle6;
            this.Speed2.HeaderText = "二段速";
            this.Speed2.Name = "Speed2";
            this.Speed2.ReadOnly = true;
            // 
            // Speed3
            // 
            this.Speed3.DataPropertyName = "Speed3";
            dataGridViewCellStyle7.Format = "N1";
            this.Speed3.DefaultCellStyle = dataGridViewCellStyle7;
            this.Speed3.HeaderText = "三段速";
            this.Speed3.Name = "Speed3";
            this.Speed3.ReadOnly = true;
            // 
            // Inching
            // 
            this.Inching.DataPropertyName = "Inching";
            dataGridViewCellStyle8.Format = "N1";
            this.Inching.DefaultCellStyle = dataGridViewCellStyle8;
            this.Inching.HeaderText = "寸动";
            this.Inching.Name = "Inching";
            this.Inching.ReadOnly = true;
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            dataGridViewCellStyle9.Format = "N1";
            this.DropDiff.DefaultCellStyle = dataGridViewCellStyle9;
            this.DropDiff.HeaderText = "落差";
            this.DropDiff.Name = "DropDiff";
            this.DropDiff.ReadOnly = true;
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            dataGridViewCellStyle10.Format = "N1";
            this.Tolerance.DefaultCellStyle = dataGridViewCellStyle10;
            this.Tolerance.HeaderText = "超差";
            this.Tolerance.Name = "Tolerance";
            this.Tolerance.ReadOnly = true;
            // 
            // frm_WorkOrderFormula
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(676, 476);
            this.Controls.Add(this.dgvWoFormula);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "frm_WorkOrderFormula";
            this.ShowIcon = false;
            this.Text = "工单配方及参数";
            this.Load += new System.EventHandler(this.frm_WorkOrderFormula_Load);
            this.Controls.SetChildIndex(this.dgvWoFormula, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWoFormula)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView dgvWoFormula;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChannelNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Inching;
        private System.Windows.Forms.DataGridViewTextBoxColumn DropDiff;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tolerance;
    }
}
