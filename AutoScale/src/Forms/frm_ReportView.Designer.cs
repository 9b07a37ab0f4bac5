namespace AutoScale.Forms
{
    partial class frm_ReportView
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbReportNames = new System.Windows.Forms.ComboBox();
            this.dgvReportColumnVisible = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCaption = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.lblReportName = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvReportColumnVisible)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblReportName);
            this.panel1.Controls.Add(this.cmbReportNames);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(513, 44);
            this.panel1.TabIndex = 0;
            // 
            // cmbReportNames
            // 
            this.cmbReportNames.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbReportNames.DropDownHeight = 200;
            this.cmbReportNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbReportNames.FormattingEnabled = true;
            this.cmbReportNames.IntegralHeight = false;
            this.cmbReportNames.Location = new System.Drawing.Point(223, 10);
            this.cmbReportNames.Name = "cmbReportNames";
            this.cmbReportNames.Size = new System.Drawing.Size(278, 20);
            this.cmbReportNames.TabIndex = 1;
            this.cmbReportNames.SelectedIndexChanged += new System.EventHandler(this.cmbReportNames_SelectedIndexChanged);
            // 
            // dgvReportColumnVisible
            // 
            this.dgvReportColumnVisible.AllowUserToAddRows = false;
            this.dgvReportColumnVisible.AllowUserToDeleteRows = false;
            this.dgvReportColumnVisible.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvReportColumnVisible.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvReportColumnVisible.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvReportColumnVisible.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnCaption,
            this.ColumnVisible});
            this.dgvReportColumnVisible.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvReportColumnVisible.Location = new System.Drawing.Point(0, 69);
            this.dgvReportColumnVisible.Name = "dgvReportColumnVisible";
            this.dgvReportColumnVisible.ReadOnly = true;
            this.dgvReportColumnVisible.RowHeadersVisible = false;
            this.dgvReportColumnVisible.RowTemplate.Height = 23;
            this.dgvReportColumnVisible.Size = new System.Drawing.Size(513, 578);
            this.dgvReportColumnVisible.TabIndex = 1;
            this.dgvReportColumnVisible.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvReportColumnVisible_CellClick);
            // 
            // ColumnName
            // 
            this.ColumnName.DataPropertyName = "ColumnName";
            this.ColumnName.HeaderText = "ColumnName";
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.ReadOnly = true;
            this.ColumnName.Visible = false;
            // 
            // ColumnCaption
            // 
            this.ColumnCaption.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnCaption.DataPropertyName = "ColumnCaption";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnCaption.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnCaption.HeaderText = "列名";
            this.ColumnCaption.MinimumWidth = 300;
            this.ColumnCaption.Name = "ColumnCaption";
            this.ColumnCaption.ReadOnly = true;
            // 
            // ColumnVisible
            // 
            this.ColumnVisible.DataPropertyName = "Visible";
            this.ColumnVisible.HeaderText = "列名可见";
            this.ColumnVisible.MinimumWidth = 200;
            this.ColumnVisible.Name = "ColumnVisible";
            this.ColumnVisible.ReadOnly = true;
            this.ColumnVisible.Width = 200;
            // 
            // lblReportName
            // 
            this.lblReportName.AutoSize = true;
            this.lblReportName.Location = new System.Drawing.Point(24, 13);
            this.lblReportName.Name = "lblReportName";
            this.lblReportName.Size = new System.Drawing.Size(59, 12);
            this.lblReportName.TabIndex = 2;
            this.lblReportName.Text = "报表选择:";
            this.lblReportName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frm_ReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 647);
            this.Controls.Add(this.dgvReportColumnVisible);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "frm_ReportView";
            this.ShowIcon = false;
            this.Text = "报表列名配置";
            this.Load += new System.EventHandler(this.frm_ReportView_Load);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.dgvReportColumnVisible, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvReportColumnVisible)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbReportNames;
        private System.Windows.Forms.DataGridView dgvReportColumnVisible;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCaption;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnVisible;
        private System.Windows.Forms.Label lblReportName;
    }
}
