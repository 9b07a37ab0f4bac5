namespace AutoScale.Forms
{
    partial class frm_ModifyParameter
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.dgvPara = new System.Windows.Forms.DataGridView();
            this.WorkOrderNo1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChannelNo2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Inching = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            this.cms1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPara)).BeginInit();
            this.SuspendLayout();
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
            // dgvPara
            // 
            this.dgvPara.AllowUserToAddRows = false;
            this.dgvPara.AllowUserToDeleteRows = false;
            this.dgvPara.AllowUserToResizeRows = false;
            this.dgvPara.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvPara.BackgroundColor = System.Drawing.Color.White;
            this.dgvPara.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPara.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.WorkOrderNo1,
            this.ChannelNo2,
            this.MaterialWeight,
            this.Speed2,
            this.Speed3,
            this.Inching,
            this.DropDiff,
            this.Tolerance});
            this.dgvPara.ContextMenuStrip = this.cms1;
            this.dgvPara.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPara.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvPara.Location = new System.Drawing.Point(0, 25);
            this.dgvPara.Name = "dgvPara";
            this.dgvPara.RowHeadersVisible = false;
            this.dgvPara.RowTemplate.Height = 23;
            this.dgvPara.Size = new System.Drawing.Size(873, 182);
            this.dgvPara.TabIndex = 3;
            this.dgvPara.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvPara_DataError);
            // 
            // WorkOrderNo1
            // 
            this.WorkOrderNo1.DataPropertyName = "WorkOrderNo";
            this.WorkOrderNo1.HeaderText = "工单编号";
            this.WorkOrderNo1.Name = "WorkOrderNo1";
            this.WorkOrderNo1.ReadOnly = true;
            // 
            // ChannelNo2
            // 
            this.ChannelNo2.DataPropertyName = "ChannelNo";
            this.ChannelNo2.HeaderText = "料桶编号";
            this.ChannelNo2.Name = "ChannelNo2";
            this.ChannelNo2.ReadOnly = true;
            // 
            // MaterialWeight
            // 
            this.MaterialWeight.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle11.Format = "0.0";
            this.MaterialWeight.DefaultCellStyle = dataGridViewCellStyle11;
            this.MaterialWeight.HeaderText = "配方值";
            this.MaterialWeight.Name = "MaterialWeight";
            this.MaterialWeight.ReadOnly = true;
            // 
            // Speed2
            // 
            this.Speed2.DataPropertyName = "Speed2";
            dataGridViewCellStyle12.Format = "0.0";
            this.Speed2.DefaultCellStyle = dataGridViewCellStyle12;
            this.Speed2.HeaderText = "二段速";
            this.Speed2.Name = "Speed2";
            // 
            // Speed3
            // 
            this.Speed3.DataPropertyName = "Speed3";
            dataGridViewCellStyle13.Format = "0.0";
            this.Speed3.DefaultCellStyle = dataGridViewCellStyle13;
            this.Speed3.HeaderText = "三段速";
            this.Speed3.Name = "Speed3";
            // 
            // Inching
            // 
            this.Inching.DataPropertyName = "Inching";
            dataGridViewCellStyle14.Format = "0.0";
            this.Inching.DefaultCellStyle = dataGridViewCellStyle14;
            this.Inching.HeaderText = "寸动";
            this.Inching.Name = "Inching";
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            dataGridViewCellStyle15.Format = "0.0";
            this.DropDiff.DefaultCellStyle = dataGridViewCellStyle15;
            this.DropDiff.HeaderText = "落差";
            this.DropDiff.Name = "DropDiff";
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            dataGridViewCellStyle16.Format = "0.0";
            this.Tolerance.DefaultCellStyle = dataGridViewCellStyle16;
            this.Tolerance.HeaderText = "超差";
            this.Tolerance.Name = "Tolerance";
            // 
            // frm_ModifyParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(873, 207);
            this.Controls.Add(this.dgvPara);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "frm_ModifyParameter";
            this.ShowIcon = false;
            this.Text = "工单参数修改";
            this.Load += new System.EventHandler(this.frm_ModifyParameter_Load);
            this.Controls.SetChildIndex(this.dgvPara, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.cms1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPara)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.DataGridView dgvPara;
        private System.Windows.Forms.DataGridViewTextBoxColumn WorkOrderNo1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChannelNo2;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaterialWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Speed3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Inching;
        private System.Windows.Forms.DataGridViewTextBoxColumn DropDiff;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tolerance;
    }
}
