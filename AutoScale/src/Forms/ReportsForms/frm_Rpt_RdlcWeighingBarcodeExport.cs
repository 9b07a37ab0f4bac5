/*
 * Shows the batch weighing trace report in one full-window viewer. The two-table constructor
 * stores the weighing rows and the language table. On load, the title and nine report parameters
 * are built from language-table captions with Chinese fallbacks. The rows are then bound under
 * "WeighingBarcodeE" and the report is rendered.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AutoScale.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcWeighingBarcodeExport : Form
    {
        DataTable dtWeighing = null;
        DataTable dtLang = null;
        public frm_Rpt_RdlcWeighingBarcodeExport()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Load reads dtLang through GetLangName; the parameterless constructor leaves it null, so
        /// build the form with this one.
        /// </summary>
        public frm_Rpt_RdlcWeighingBarcodeExport(DataTable pDtWeighing, DataTable pDtLang)
        {
            InitializeComponent();
            dtWeighing = pDtWeighing;
            dtLang = pDtLang;
        }

        private void frm_Rpt_RdlcWeighingBarcodeExport_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_WeighingBarcode", "批次称量追溯");
            string fileName = DateTime.Now.ToString("yyMMddHHmmss");
            // The title plus a twelve-digit yyMMddHHmmss stamp becomes the export name, so this
            // line must follow the title assignment.
            this.reportViewer1.LocalReport.DisplayName = this.Text + fileName;
            this.reportViewer1.Messages = new ReportViewMessageClass();
            this.reportViewer1.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/WeighingBarcode.rdlc";
            this.reportViewer1.LocalReport.DataSources.Clear();
            // "WeighingBarcodeE" must match the dataset name in WeighingBarcode.rdlc.
            this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WeighingBarcodeE", dtWeighing));
            this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
            this.reportViewer1.ZoomMode = ZoomMode.PageWidth;
            this.reportViewer1.ZoomPercent = 100;

            // Nine slots, each filled below. Every lookup key here equals its parameter name, and
            // those names must match the report's parameters.
            ReportParameter[] parameters1 = new ReportParameter[9];
            ReportParameter PTitle = new ReportParameter("PTitle", this.Text);
            parameters1[0] = PTitle;
            ReportParameter WorkOrderNo = new ReportParameter("WorkOrderNo", GetLangName("WorkOrderNo", "工单号"));
            parameters1[1] = WorkOrderNo;
            ReportParameter Batch = new ReportParameter("Batch", GetLangName("Batch", "批次"));
            parameters1[2] = Batch;
            ReportParameter BatchWeight = new ReportParameter("BatchWeight", GetLangName("BatchWeight", "批次重量"));
            parameters1[3] = BatchWeight;
            ReportParameter Barcode = new ReportParameter("Barcode", GetLangName("Barcode", "批次条码"));
            parameters1[4] = Barcode;
            ReportParameter MaterialNo = new ReportParameter("MaterialNo", GetLangName("MaterialNo", "原料编号"));
            parameters1[5] = MaterialNo;
            ReportParameter WeighingValue = new ReportParameter("WeighingValue", GetLangName("WeighingValue", "称量重量"));
            parameters1[6] = WeighingValue;
            ReportParameter MaterialBarcode = new ReportParameter("MaterialBarcode", GetLangName("MaterialBarcode", "原料条码"));
            parameters1[7] = MaterialBarcode;
            ReportParameter CreateTime = new ReportParameter("CreateTime", GetLangName("CreateTime", "称量时间"));
            parameters1[8] = CreateTime;
            // SetParameters works on the definition loaded from ReportPath, so it stays after that
            // assignment; RefreshReport renders with data and captions in place.
            this.reportViewer1.LocalReport.SetParameters(parameters1);
            this.reportViewer1.RefreshReport();
        }
        /// <summary>
        /// Returns the first matching ControlText, or msg when no row matches; doubled quotes keep
        /// a key like O'Name inside the filter literal.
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
