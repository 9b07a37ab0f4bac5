/*
 * Shows the operation log in a full-window local report viewer. The log rows and a language table
 * come from the caller. On load, the title and each column caption are looked up in the language
 * table by key, with built-in Chinese text as the fallback, and passed to OperationLog.rdlc as
 * parameters beside the log rows.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AutoScale.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcOperationLog : Form
    {
        DataTable dtOperationLog = null;
        DataTable dtLang = null;
        public frm_Rpt_RdlcOperationLog()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Load reads dtLang through GetLangName, so build the form with this constructor; the
        /// parameterless one leaves dtLang null.
        /// </summary>
        public frm_Rpt_RdlcOperationLog(DataTable pDtOperationLog, DataTable pDtLang)
        {
            InitializeComponent();
            dtOperationLog = pDtOperationLog;
            dtLang = pDtLang;
        }
        private void frm_Rpt_RdlcOperationLog_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_Rpt_OperationLog", "操作日志查询");
            // Twelve digits (yyMMddHHmmss) appended to the title, so the export name differs from
            // one opening to the next.
            string fileName = DateTime.Now.ToString("yyMMddHHmmss");
            this.reportViewer1.Messages = new ReportViewMessageClass();
            this.reportViewer1.LocalReport.DisplayName = this.Text + fileName;
            this.reportViewer1.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/OperationLog.rdlc";
            this.reportViewer1.LocalReport.DataSources.Clear();
            // "OperationLog" must match the dataset name inside the report file.
            this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("OperationLog", dtOperationLog));
            this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            this.reportViewer1.ZoomMode = ZoomMode.PageWidth;
            this.reportViewer1.ZoomPercent = 100;

            // These values are column captions, not filters, and each name must match a parameter
            // declared in the report.
            ReportParameter[] parameters1 = new ReportParameter[6];             
            ReportParameter PTitle = new ReportParameter("PTitle", this.Text);
            parameters1[0] = PTitle;
            ReportParameter OperatingForm = new ReportParameter("OperatingForm", GetLangName("OperatingForm", "操作内容"));
            parameters1[1] = OperatingForm;
            ReportParameter OperatingType = new ReportParameter("OperatingType", GetLangName("OperatingType", "操作功能"));
            parameters1[2] = OperatingType;
            ReportParameter Field = new ReportParameter("Field", GetLangName("Field", "内容详细"));
            parameters1[3] = Field;
            ReportParameter Operator = new ReportParameter("Operator", GetLangName("Operator", "操作人员"));
            parameters1[4] = Operator;
            ReportParameter OperatingTime = new ReportParameter("OperatingTime", GetLangName("OperatingTime", "操作时间"));
            parameters1[5] = OperatingTime;
            this.reportViewer1.LocalReport.SetParameters(parameters1);
            this.reportViewer1.RefreshReport();
        }

        /// <summary>
        /// Returns ControlText of the first row whose ControlName equals the key, or msg when none
        /// matches; quotes are doubled so a key like O'Name stays inside the filter literal.
        /// </summary>
        private string GetLangName(string controlName, string msg)
        {
            DataRow[] dtRow = dtLang.Select("ControlName='" + (controlName ?? string.Empty).Replace("'", "''") + "'");
            if (dtRow.Length > 0)
            {
                return dtRow[0]["ControlText"].ToString();
            }
            return msg;

        }
    }
}
