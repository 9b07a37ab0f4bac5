/*
 * Renders a caller-supplied manual weighing table as a local RDLC report, with the title and the
 * headers for material number, weight and weigh time taken from a language table. The form must be
 * built with both tables. Load then names the report after the title plus a timestamp, binds
 * ManualWeighingInquiry, sets the header parameters and refreshes.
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
    /// 手动计量查询窗口
    /// </summary>
    public class frm_Rpt_RdlcManualWeighingInquiry : Form
    {
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;

        /// <summary>
        /// 计量数据表
        /// </summary>
        private DataTable dtWeighing = null;


        /// <summary>
        /// 语言表
        /// </summary>
        private DataTable dtLang = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public frm_Rpt_RdlcManualWeighingInquiry()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 手动计量查询
        /// </summary>
        /// <param name="pDtWeighing"></param>
        public frm_Rpt_RdlcManualWeighingInquiry(DataTable pDtWeighing, DataTable pDtLang)
        {
            // The tables are stored after InitializeComponent because nothing reads them until
            // Load; if the parameterless constructor is used, dtLang is null and Load throws on
            // its first lookup.
            InitializeComponent();
            this.dtWeighing = pDtWeighing;
            this.dtLang = pDtLang;
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void frm_Rpt_RdlcManualWeighingInquiry_Load(object sender, EventArgs e)
        {
            this.Text = this.GetLangName("frm_Rpt_ManualWeighingInquiry", "手动计量查询");

            string tempTime = DateTime.Now.ToString("yyMMddHHmmss");

            reportViewer1.Messages = new ReportViewMessageClass();

            // Title plus a twelve-digit yyMMddHHmmss stamp, so exports made at different seconds
            // get different default file names.
            this.reportViewer1.LocalReport.DisplayName = this.Text + tempTime;

            reportViewer1.LocalReport.ReportPath = System.Windows.Forms.Application.StartupPath
                + "/Forms/Reports/ManualWeighingInquiry.rdlc";

            this.reportViewer1.LocalReport.DataSources.Clear();
            this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("ManualWeighingInquiry", dtWeighing));

            reportViewer1.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
            reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;
            reportViewer1.ZoomPercent = 100;

            // ManualWeighingInquiry.rdlc must declare these four parameters by these exact names;
            // SetParameters is called once with all of them before RefreshReport renders.
            ReportParameter[] p1 = new ReportParameter[]
            {
                 new ReportParameter("PTitle", this.Text),
                 new ReportParameter("MaterialNo", GetLangName("MaterialNo", "物料编号")),
                new ReportParameter("WeighingValue",GetLangName("WeighingValue", "重量")),
                new ReportParameter("WeighTime", GetLangName("WeighTime", "称量时间"))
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
            // Looks up the text for a control name; when several rows match only the first is
            // used, and when none match the caller's default comes back unchanged.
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

        /// <summary>
        /// Builds a maximized, centered form with the viewer docked to fill it, and hooks Load so
        /// the report is built when the form is first shown.
        /// </summary>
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
            // frm_Rpt_RdlcManualWeighingInquiry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 558);
            this.Controls.Add(this.reportViewer1);
            this.Name = "frm_Rpt_RdlcManualWeighingInquiry";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "手动计量查询";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frm_Rpt_RdlcManualWeighingInquiry_Load);
            this.ResumeLayout(false);
        }
    }
}
