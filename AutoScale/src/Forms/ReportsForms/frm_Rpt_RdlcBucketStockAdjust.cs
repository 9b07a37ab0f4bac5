/*
 * Displays a caller-supplied table of bucket stock adjustments in an RDLC report. Load localizes
 * the title from the passed language table and stamps the report's display name with the current
 * time. It binds the table as "BucketStockAdjust" and sends the title plus four column captions as
 * parameters in a single call before refreshing. Each caption falls back to a Chinese default when
 * the language table lacks its key.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Data;
using System.Windows.Forms;

namespace AutoScale.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcBucketStockAdjust : Form
    {
        /// <summary>
        /// 料桶存量调整明细
        /// </summary>
        DataTable dtBucketStock = null;
        /// <summary>
        /// 多语言
        /// </summary>
        private DataTable dtLang = null;
        /// <summary>
        /// Leaves dtLang null, so the first GetLangName call in Load would throw.
        /// </summary>
        public frm_Rpt_RdlcBucketStockAdjust()
        {
            InitializeComponent();
        }
        public frm_Rpt_RdlcBucketStockAdjust(System.Data.DataTable pDtBucketStock, System.Data.DataTable pDtLang)
        {
            InitializeComponent();
            dtBucketStock = pDtBucketStock;
            dtLang = pDtLang;

        }

        private void frm_Rpt_RdlcBucketStockAdjust_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_Rpt_BucketStockAdjust", "料桶存量调整记录");
            // Twelve digits, two each for year, month, day, hour, minute and second, appended
            // directly after the title with no separator.
            string StartTime = DateTime.Now.ToString("yyMMddHHmmss");
            reportViewer1.LocalReport.DisplayName = this.Text + StartTime;
            this.reportViewer1.Messages = new ReportViewMessageClass();
            this.reportViewer1.LocalReport.ReportPath = Application.StartupPath + @"/Forms/Reports/BucketStockAdjust.rdlc";
            // Clearing first means a repeated load binds the table only once.
            reportViewer1.LocalReport.DataSources.Clear();
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BucketStockAdjust", dtBucketStock));
            this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            this.reportViewer1.ZoomMode = ZoomMode.PageWidth;
            this.reportViewer1.ZoomPercent = 100;
            // The parameter names must match those declared in BucketStockAdjust.rdlc. Captions
            // are looked up under the same key as the parameter name.
            ReportParameter[] p = new ReportParameter[]{
                                   new ReportParameter("PTitle", this.Text) 
                                   ,new ReportParameter("MaterialNo", GetLangName("MaterialNo","物料编号"))  
                                   ,new ReportParameter("BucketNo", GetLangName("BucketNo","桶号"))  
                                   ,new ReportParameter("Qty", GetLangName("Qty","调整量"))  
                                   ,new ReportParameter("AdjustTime", GetLangName("AdjustTime","调整时间"))  
            };
            reportViewer1.LocalReport.SetParameters(p);
            reportViewer1.RefreshReport();

        }

        /// <summary>
        /// 获取多语言。
        /// </summary>
        /// <param name="controlName"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private string GetLangName(string controlName, string msg)
        {
            // Returns the first match's ControlText or the fallback msg. dtLang must be set by the
            // second constructor.
            System.Data.DataRow[] dr = dtLang.Select("ControlName='" + controlName + "'");
            if (dr.Length > 0)
            {
                return dr[0]["ControlText"].ToString();
            }
            else
            {
                return msg;
            }
        }

    }
}
