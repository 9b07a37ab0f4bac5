namespace AutoScale.Forms.ReportsForms
{
    partial class frm_Rpt_RdlcReportBatchExport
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpWeighing = new System.Windows.Forms.TabPage();
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.tpAlarm = new System.Windows.Forms.TabPage();
            this.reportViewer2 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.tpTrace = new System.Windows.Forms.TabPage();
            this.reportViewer3 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.tpFormula = new System.Windows.Forms.TabPage();
            this.reportViewer4 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.tabControl1.SuspendLayout();
            this.tpWeighing.SuspendLayout();
            this.tpAlarm.SuspendLayout();
            this.tpTrace.SuspendLayout();
            this.tpFormula.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpWeighing);
            this.tabControl1.Controls.Add(this.tpAlarm);
            this.tabControl1.Controls.Add(this.tpTrace);
            this.tabControl1.Controls.Add(this.tpFormula);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ItemSize = new System.Drawing.Size(50, 22);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(858, 558);
            this.tabControl1.TabIndex = 0;
            // 
            // tpWeighing
            // 
            this.tpWeighing.Controls.Add(this.reportViewer1);
            this.tpWeighing.Location = new System.Drawing.Point(4, 26);
            this.tpWeighing.Name = "tpWeighing";
            this.tpWeighing.Padding = new System.Windows.Forms.Padding(3);
            this.tpWeighing.Size = new System.Drawing.Size(850, 528);
            this.tpWeighing.TabIndex = 0;
            this.tpWeighing.Text = "称量";
            this.tpWeighing.UseVisualStyleBackColor = true;
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer1.Location = new System.Drawing.Point(3, 3);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.Size = new System.Drawing.Size(844, 522);
            this.reportViewer1.TabIndex = 0;
            // 
            // tpAlarm
            // 
            this.tpAlarm.Controls.Add(this.reportViewer2);
            this.tpAlarm.Location = new System.Drawing.Point(4, 22);
            this.tpAlarm.Name = "tpAlarm";
            this.tpAlarm.Padding = new System.Windows.Forms.Padding(3);
            this.tpAlarm.Size = new System.Drawing.Size(850, 532);
            this.tpAlarm.TabIndex = 1;
            this.tpAlarm.Text = "报警";
            this.tpAlarm.UseVisualStyleBackColor = true;
            // 
            // reportViewer2
            // 
            this.reportViewer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer2.Location = new System.Drawing.Point(3, 3);
            this.reportViewer2.Name = "reportViewer2";
            this.reportViewer2.Size = new System.Drawing.Size(844, 526);
            this.reportViewer2.TabIndex = 0;
            // 
            // tpTrace
            // 
            this.tpTrace.Controls.Add(this.reportViewer3);
            this.tpTrace.Location = new System.Drawing.Point(4, 22);
            this.tpTrace.Name = "tpTrace";
            this.tpTrace.Padding = new System.Windows.Forms.Padding(3);
            this.tpTrace.Size = new System.Drawing.Size(850, 532);
            this.tpTrace.TabIndex = 2;
            this.tpTrace.Text = "追溯";
            this.tpTrace.UseVisualStyleBackColor = true;
            // 
            // reportViewer3
            // 
            this.reportViewer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer3.Location = new System.Drawing.Point(3, 3);
            this.reportViewer3.Name = "reportViewer3";
            this.reportViewer3.Size = new System.Drawing.Size(844, 526);
            this.reportViewer3.TabIndex = 0;
            // 
            // tpFormula
            // 
            this.tpFormula.Controls.Add(this.reportViewer4);
            this.tpFormula.Location = new System.Drawing.Point(4, 26);
            this.tpFormula.Name = "tpFormula";
            this.tpFormula.Padding = new System.Windows.Forms.Padding(3);
            this.tpFormula.Size = new System.Drawing.Size(850, 528);
            this.tpFormula.TabIndex = 3;
            this.tpFormula.Text = "配方";
            this.tpFormula.UseVisualStyleBackColor = true;
            // 
            // reportViewer4
            // 
            this.reportViewer4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer4.Location = new System.Drawing.Point(3, 3);
            this.reportViewer4.Name = "reportViewer4";
            this.reportViewer4.Size = new System.Drawing.Size(844, 522);
            this.reportViewer4.TabIndex = 0;
            // 
            // frm_Rpt_RdlcReportBatchExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 558);
            this.Controls.Add(this.tabControl1);
            this.Name = "frm_Rpt_RdlcReportBatchExport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批次报表打印";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frm_Rpt_RdlcReportBatchExport_Load);
            this.tabControl1.ResumeLayout(false);
            this.tpWeighing.ResumeLayout(false);
            this.tpAlarm.ResumeLayout(false);
            this.tpTrace.ResumeLayout(false);
            this.tpFormula.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpWeighing;
        private System.Windows.Forms.TabPage tpAlarm;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
        private System.Windows.Forms.TabPage tpTrace;
        private System.Windows.Forms.TabPage tpFormula;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer2;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer3;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer4;
    }
}
