/*
 * Displays a caller-supplied error log table in a local RDLC report with a localized title and
 * column headers. Both tables arrive through the two-argument constructor. On Load the form
 * resolves its title and each header through GetLangName, which falls back to built-in Chinese
 * text. It then stamps the display name with the current time, binds the data and refreshes the
 * viewer.
 */
using AutoScale.BLL;
using Microsoft.Reporting.WinForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AutoScale.Forms.ReportsForms
{
    /// <summary>
    /// 异常记录导出查询窗口
    /// </summary>
    public class frm_Rpt_RdlcErrorLogExport : Form
    {
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;

        /// <summary>
        /// 异常记录表
        /// </summary>
        private DataTable dtErrorLog = null;


        /// <summary>
        /// 语言表
        /// </summary>
        private DataTable dtLang = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public frm_Rpt_RdlcErrorLogExport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 异常记录导出查询
        /// </summary>
        /// <param name="pDtErrorLog"></param>
        public frm_Rpt_RdlcErrorLogExport(DataTable pDtErrorLog, DataTable pDtLang)
        {
            // The tables are only read in Load, so storing them after InitializeComponent is
            // enough; with the parameterless constructor dtLang stays null, and the first
            // GetLangName call in Load throws because there is no try block here.
            InitializeComponent();
            this.dtErrorLog = pDtErrorLog;
            this.dtLang = pDtLang;
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void frm_Rpt_RdlcErrorLogExport_Load(object sender, EventArgs e)
        {
            this.Text = this.GetLangName("frm_Rpt_ErrorLog", "异常记录查询");

            // Twelve digits down to the second, appended to the title so that each export of the
            // report gets a distinct default name.
            string tempTime = DateTime.Now.ToString("yyMMddHHmmss");

            reportViewer1.Messages = new ReportViewMessageClass();

            this.reportViewer1.LocalReport.DisplayName = this.Text + tempTime;

            reportViewer1.LocalReport.ReportPath = System.Windows.Forms.Application.StartupPath
                + "/Forms/Reports/ErrorLogRecord.rdlc";

            this.reportViewer1.LocalReport.DataSources.Clear();
            this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("ErrorLogRecord", dtErrorLog));

            reportViewer1.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;
            reportViewer1.ZoomPercent = 100;

            // These names must match parameters declared in ErrorLogRecord.rdlc; each header uses
            // the language table's text when a row exists, otherwise the Chinese default given
            // here.
            ReportParameter[] p1 = new ReportParameter[]
            {
                new ReportParameter("PTitle", this.Text),
                new ReportParameter("AlarmGroup", GetLangName("AlarmGroup", "异常类别")),
                new ReportParameter("AlarmTime",GetLangName("AlarmTime", "异常时间")),
                new ReportParameter("AlarmCode", GetLangName("AlarmCode", "异常代码")),
                new ReportParameter("AlarmMsg",GetLangName("AlarmMsg", "异常内容")),
                new ReportParameter("Notes",GetLangName("Notes", "备注"))
            };
            this.reportViewer1.LocalReport.SetParameters(p1);
            this.reportViewer1.RefreshReport();
        }

        /// <summary>
        /// 获取中文
        /// </summary>
        /// <param name="controlName">控件名</param>
        /// <param name="msg">信息</param>
        /// <returns></returns>
        private string GetLangName(string controlName, string msg)
        {
            // The first row whose ControlName matches wins; with no match the default passed in is
            // returned, so GetLangName("Notes", "备注") yields "备注" when the table has no Notes row.
            DataRow[] drControlName = dtLang.Select("ControlName='" + controlName + "'");
            if (drControlName.Length > 0)
            {
                msg = drControlName[0]["ControlText"].ToString();
            }
            return msg;
        }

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
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.SuspendLayout();
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer1.Location = new System.Drawing.Point(0, 0);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.Size = new System.Drawing.Size(858, 558);
            this.reportViewer1.TabIndex = 0;
            // 
            // frm_Rpt_RdlcErrorLogExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 558);
            this.Controls.Add(this.reportViewer1);
            this.Name = "frm_Rpt_RdlcErrorLogExport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "异常记录查询";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frm_Rpt_RdlcErrorLogExport_Load);
            this.ResumeLayout(false);
        }
    }
}
