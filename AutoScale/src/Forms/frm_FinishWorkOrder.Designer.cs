namespace AutoScale.Forms
{
    partial class frm_FinishWorkOrder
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_FinishWorkOrder));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.btnExport = new System.Windows.Forms.Button();
            this.cbDateRange = new System.Windows.Forms.ComboBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.dgvWo = new System.Windows.Forms.DataGridView();
            this.Chk = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WorkOrderNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProductNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TargetBatchNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinishBatchNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OrderWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RejectsWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWo)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnExport, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbDateRange, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnQuery, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.dtpTo, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.dtpFrom, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.TabStop = false;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // cbDateRange
            // 
            resources.ApplyResources(this.cbDateRange, "cbDateRange");
            this.cbDateRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDateRange.FormattingEnabled = true;
            this.cbDateRange.Name = "cbDateRange";
            this.cbDateRange.SelectedIndexChanged += new System.EventHandler(this.cbDateRange_SelectedIndexChanged);
            // 
            // btnQuery
            // 
            resources.ApplyResources(this.btnQuery, "btnQuery");
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // dtpTo
            // 
            resources.ApplyResources(this.dtpTo, "dtpTo");
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTo.Name = "dtpTo";
            // 
            // dtpFrom
            // 
            resources.ApplyResources(this.dtpFrom, "dtpFrom");
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFrom.Name = "dtpFrom";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // dgvWo
            // 
            this.dgvWo.AllowUserToAddRows = false;
            this.dgvWo.AllowUserToDeleteRows = false;
            this.dgvWo.AllowUserToResizeRows = false;
            this.dgvWo.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvWo.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvWo.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvWo.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvWo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Chk,
            this.id,
            this.WorkOrderNo,
            this.ProductNo,
            this.TargetBatchNum,
            this.FinishBatchNum,
            this.OrderWeight,
            this.RejectsWeight});
            resources.ApplyResources(this.dgvWo, "dgvWo");
            this.dgvWo.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvWo.Name = "dgvWo";
            this.dgvWo.RowTemplate.Height = 23;
            this.dgvWo.TabStop = false;
            this.dgvWo.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvWo_DataError);
            this.dgvWo.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dgvWo_RowStateChanged);
            // 
            // Chk
            // 
            resources.ApplyResources(this.Chk, "Chk");
            this.Chk.Name = "Chk";
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            resources.ApplyResources(this.id, "id");
            this.id.Name = "id";
            this.id.ReadOnly = true;
            // 
            // WorkOrderNo
            // 
            this.WorkOrderNo.DataPropertyName = "WorkOrderNo";
            resources.ApplyResources(this.WorkOrderNo, "WorkOrderNo");
            this.WorkOrderNo.Name = "WorkOrderNo";
            this.WorkOrderNo.ReadOnly = true;
            // 
            // ProductNo
            // 
            this.ProductNo.DataPropertyName = "ProductNo";
            resources.ApplyResources(this.ProductNo, "ProductNo");
            this.ProductNo.Name = "ProductNo";
            this.ProductNo.ReadOnly = true;
            // 
            // TargetBatchNum
            // 
            this.TargetBatchNum.DataPropertyName = "TargetBatchNum";
            resources.ApplyResources(this.TargetBatchNum, "TargetBatchNum");
            this.TargetBatchNum.Name = "TargetBatchNum";
            this.TargetBatchNum.ReadOnly = true;
            // 
            // FinishBatchNum
            // 
            this.FinishBatchNum.DataPropertyName = "FinishBatchNum";
            resources.ApplyResources(this.FinishBatchNum, "FinishBatchNum");
            this.FinishBatchNum.Name = "FinishBatchNum";
            this.FinishBatchNum.ReadOnly = true;
            // 
            // OrderWeight
            // 
            this.OrderWeight.DataPropertyName = "OrderWeight";
            dataGridViewCellStyle2.Format = "N1";
            this.OrderWeight.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.OrderWeight, "OrderWeight");
            this.OrderWeight.Name = "OrderWeight";
            this.OrderWeight.ReadOnly = true;
            // 
            // RejectsWeight
            // 
            this.RejectsWeight.DataPropertyName = "RejectsWeight";
            dataGridViewCellStyle3.Format = "N1";
            this.RejectsWeight.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.RejectsWeight, "RejectsWeight");
            this.RejectsWeight.Name = "RejectsWeight";
            // 
            // frm_FinishWorkOrder
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvWo);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "frm_FinishWorkOrder";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.frm_FinishWorkOrder_Load);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.dgvWo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.ComboBox cbDateRange;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DataGridView dgvWo;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Chk;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
        private System.Windows.Forms.DataGridViewTextBoxColumn WorkOrderNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProductNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn TargetBatchNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinishBatchNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn OrderWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn RejectsWeight;
    }
}
