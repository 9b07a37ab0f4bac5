/*
 * Displays a caller-supplied table of material-into-bucket records in an RDLC report. Load
 * localizes the title from the passed language table and appends a timestamp to the report's
 * display name. It binds the table under the dataset name "BucketStockInRecordE" and sets the
 * title and six column captions together before refreshing. Each caption uses its Chinese default
 * when the language table has no row for its key.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Data;
using System.Windows.Forms;

namespace AutoScale.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcBucketStockInRecord : Form
    {
        /// <summary>
        /// 原料入桶记录明细
        /// </summary>
        DataTable dtBucketStock = null;

        DataTable dtLang = null;
        /// <summary>
        /// Leaves both tables null; Load would then throw in its first GetLangName call.
        /// </summary>
        public frm_Rpt_RdlcBucketStockInRecord()
        {
            InitializeComponent();
        }
        public frm_Rpt_RdlcBucketStockInRecord(System.Data.DataTable pDtBucketStock, DataTable pDtLang)
        {
            InitializeComponent();
            dtBucketStock = pDtBucketStock;
            dtLang = pDtLang;
        }
        private void frm_Rpt_RdlcBucketStockInRecord_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_Rpt_BucketStockInRecord", "原料入桶记录");
            // The timestamp is twelve digits (year, month, day, hour, minute, second, two each)
            // joined straight onto the title.
            string StartTime = DateTime.Now.ToString("yyMMddHHmmss");
            reportViewer1.LocalReport.DisplayName = this.Text + StartTime;
            this.reportViewer1.Messages = new ReportViewMessageClass();
            this.reportViewer1.LocalReport.ReportPath = Application.StartupPath + @"/Forms/Reports/BucketStockInRecord.rdlc";
            reportViewer1.LocalReport.DataSources.Clear();
            // The "E" suffix is part of the dataset name the report file expects, so it must stay
            // as written.
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("BucketStockInRecordE", dtBucketStock));
            this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            this.reportViewer1.ZoomMode = ZoomMode.PageWidth;
            this.reportViewer1.ZoomPercent = 100;
            // Each parameter name is also its lookup key in the language table. All are sent in
            // one SetParameters call.
            ReportParameter[] p = new ReportParameter[]{
                                   new ReportParameter("PTitle", this.Text) 
                                   ,new ReportParameter("BucketNo", GetLangName("BucketNo","桶号"))  
                                   ,new ReportParameter("MaterialNo", GetLangName("MaterialNo","原料编号"))  
                                   ,new ReportParameter("UnitBarcodeWeight", GetLangName("UnitBarcodeWeight","单位重量"))  
                                   ,new ReportParameter("Barcode", GetLangName("Barcode","物料条码"))  
                                   ,new ReportParameter("CreateTime", GetLangName("CreateTime","加料日期"))  
                                   ,new ReportParameter("ExpirationDate", GetLangName("ExpirationDate","有效期"))  
            };
            reportViewer1.LocalReport.SetParameters(p);
            reportViewer1.RefreshReport();
        }

        private string GetLangName(string controlName, string msg)
        {
            // Takes ControlText from the first matching row, or returns msg when nothing matches.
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
