/*
 * Shows up to four batch reports, weighing, alarm, trace and formula, each on its own tab with its
 * own local report viewer. The constructor detaches every tab page from the tab control. The Load
 * handler then reattaches only the pages named in the caller's list and configures that page's
 * viewer with its table, report file and captions. Captions come from GetLangName, which looks up
 * a key in the language table and otherwise falls back to built-in Chinese text. The tables stay
 * as handed in; the form only reads them.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AutoScale.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcReportBatchExport : Form
    {

        DataTable dtWeighing = null;
        DataTable dtAlarm = null;
        DataTable dtTrace = null;
        DataTable dtFormula = null;
        DataTable dtLang = null;
        /// <summary>
        /// Holds tab page names such as "tpWeighing"; the constructor replaces this list with the
        /// caller's.
        /// </summary>
        List<string> listControlName = new List<string>();
        public frm_Rpt_RdlcReportBatchExport()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Each data table is read only when its tab's name is in pListControlName, so a table for
        /// an unlisted tab is never bound; dtLang is always read on load.
        /// </summary>
        public frm_Rpt_RdlcReportBatchExport(DataTable pDtWeighing, DataTable pDtAlarm, DataTable pDtTrace, DataTable pDtFormula, DataTable pDtLang, List<string> pListControlName)
        {
            InitializeComponent();
            // Setting Parent to null removes the page from tabControl1; without these four lines
            // every tab would show even when the list asks for fewer.
            this.tpWeighing.Parent = null;
            this.tpAlarm.Parent = null;
            this.tpTrace.Parent = null;
            this.tpFormula.Parent = null;
            dtWeighing = pDtWeighing;
            dtAlarm = pDtAlarm;
            dtTrace = pDtTrace;
            dtFormula = pDtFormula;
            dtLang = pDtLang;
            listControlName = pListControlName;
        }
        private void frm_Rpt_RdlcReportBatchExport_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_Rpt_BatchReport", "批次报表");
            // Computed once before the loop, so every shown tab's export name carries the same
            // yyMMddHHmmss suffix.
            string fileName = DateTime.Now.ToString("yyMMddHHmmss");
            // Pages are added back in list order, so the tab order follows the list: ["tpTrace",
            // "tpWeighing"] puts Trace first. Names matching no case are skipped. An empty list
            // leaves the tab control with no pages. A duplicate name runs its case again.
            foreach (string l in listControlName)
            {
                switch (l)
                {
                    case "tpWeighing":
                        this.tpWeighing.Parent = this.tabControl1;
                        this.tpWeighing.Text = GetLangName("tpWeighing", "称量记录");
                        // Uses the localized caption set just above, so it must stay after the
                        // Text assignment.
                        this.reportViewer1.LocalReport.DisplayName = tpWeighing.Text + fileName;
                        // Each viewer gets its own ReportViewMessageClass instance as the provider
                        // of its interface strings.
                        this.reportViewer1.Messages = new ReportViewMessageClass();
                        this.reportViewer1.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/WorkOrderBatchWeighing.rdlc";
                        // Clearing first keeps exactly one data source on the report, even when a
                        // duplicate name makes this case run twice.
                        this.reportViewer1.LocalReport.DataSources.Clear();
                        // "WeighingRecord" must match the dataset name in
                        // WorkOrderBatchWeighing.rdlc.
                        this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WeighingRecord", dtWeighing));
                        this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                        this.reportViewer1.ZoomMode = ZoomMode.PageWidth;
                        this.reportViewer1.ZoomPercent = 100;

                        // Length 6 matches the six slots filled below. Parameter names must match
                        // those declared in the report, but lookup keys may differ: MaterialName
                        // is looked up under "PartName" and BucketNo under "ChannelNo".
                        ReportParameter[] WeighingParameters = new ReportParameter[6];
                        ReportParameter PTitleWeighing = new ReportParameter("PTitle", tpWeighing.Text);
                        WeighingParameters[0] = PTitleWeighing;
                        ReportParameter MaterialNo = new ReportParameter("MaterialNo", GetLangName("MaterialNo", "原料编号"));
                        WeighingParameters[1] = MaterialNo;
                        ReportParameter MaterialName = new ReportParameter("MaterialName", GetLangName("PartName", "原料名称"));
                        WeighingParameters[2] = MaterialName;
                        ReportParameter BucketNo = new ReportParameter("BucketNo", GetLangName("ChannelNo", "桶号"));
                        WeighingParameters[3] = BucketNo;
                        ReportParameter WeighingValue1 = new ReportParameter("WeighingValue", GetLangName("WeighingValue", "重量"));
                        WeighingParameters[4] = WeighingValue1;
                        ReportParameter IsErrorName = new ReportParameter("IsErrorName", GetLangName("IsError", "计量错误"));
                        WeighingParameters[5] = IsErrorName;

                        // SetParameters works on the definition loaded from ReportPath, so it
                        // stays after that assignment. RefreshReport then renders with the data
                        // source and captions in place.
                        this.reportViewer1.LocalReport.SetParameters(WeighingParameters);
                        this.reportViewer1.RefreshReport();
                        break;
                    case "tpAlarm":
                        this.tpAlarm.Parent = this.tabControl1;
                        this.tpAlarm.Text = GetLangName("tpAlarm", "异常记录");
                        this.reportViewer2.LocalReport.DisplayName = tpAlarm.Text + fileName;
                        this.reportViewer2.Messages = new ReportViewMessageClass();
                        this.reportViewer2.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/WorkOrderBatchAlarm.rdlc";
                        this.reportViewer2.LocalReport.DataSources.Clear();
                        // "Alarm" must match the dataset name in WorkOrderBatchAlarm.rdlc.
                        this.reportViewer2.LocalReport.DataSources.Add(new ReportDataSource("Alarm", dtAlarm));
                        this.reportViewer2.SetDisplayMode(DisplayMode.PrintLayout);
                        this.reportViewer2.ZoomMode = ZoomMode.PageWidth;
                        this.reportViewer2.ZoomPercent = 100;

                        // Four slots; the AlarmMsg parameter takes the text stored under key
                        // "AlarmMessage".
                        ReportParameter[] alarmParameters = new ReportParameter[4];
                        ReportParameter PTitleAlarm = new ReportParameter("PTitle", tpAlarm.Text);
                        alarmParameters[0] = PTitleAlarm;
                        ReportParameter AlarmTime = new ReportParameter("AlarmTime", GetLangName("AlarmTime", "异常时间"));
                        alarmParameters[1] = AlarmTime;
                        ReportParameter AlarmCode = new ReportParameter("AlarmCode", GetLangName("AlarmCode", "异常代码"));
                        alarmParameters[2] = AlarmCode;
                        ReportParameter AlarmMsg = new ReportParameter("AlarmMsg", GetLangName("AlarmMessage", "异常内容"));
                        alarmParameters[3] = AlarmMsg;

                        this.reportViewer2.LocalReport.SetParameters(alarmParameters);
                        this.reportViewer2.RefreshReport();
                        break;
                    case "tpTrace":
                        this.tpTrace.Parent = this.tabControl1;
                        this.tpTrace.Text = GetLangName("tpTrace", "追溯");
                        this.reportViewer3.LocalReport.DisplayName = tpTrace.Text + fileName;
                        this.reportViewer3.Messages = new ReportViewMessageClass();
                        this.reportViewer3.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/WorkOrderBatchTrace.rdlc";
                        this.reportViewer3.LocalReport.DataSources.Clear();
                        // "Trace" must match the dataset name in WorkOrderBatchTrace.rdlc.
                        this.reportViewer3.LocalReport.DataSources.Add(new ReportDataSource("Trace", dtTrace));
                        this.reportViewer3.SetDisplayMode(DisplayMode.PrintLayout);
                        this.reportViewer3.ZoomMode = ZoomMode.PageWidth;
                        this.reportViewer3.ZoomPercent = 100;

                        // Nine slots. The keys MaterialNo2, PartName2 and WeighingValue2 let these
                        // captions be worded apart from the Weighing tab's, even though the
                        // parameter names are the same.
                        ReportParameter[] traceParameters = new ReportParameter[9];
                        ReportParameter PTitleTrace = new ReportParameter("PTitle", tpTrace.Text);
                        traceParameters[0] = PTitleTrace;
                        ReportParameter MaterialNo2 = new ReportParameter("MaterialNo", GetLangName("MaterialNo2", "原料编号"));
                        traceParameters[1] = MaterialNo2;
                        ReportParameter PartName = new ReportParameter("PartName", GetLangName("PartName2", "原料名称"));
                        traceParameters[2] = PartName;
                        ReportParameter WeighingValue2 = new ReportParameter("WeighingValue", GetLangName("WeighingValue2", "重量"));
                        traceParameters[3] = WeighingValue2;
                        ReportParameter MaterialBarcode = new ReportParameter("MaterialBarcode", GetLangName("MaterialBarcode", "原料条码"));
                        traceParameters[4] = MaterialBarcode;
                        ReportParameter UnitBarcodeWeight = new ReportParameter("UnitBarcodeWeight", GetLangName("UnitBarcodeWeight", "条码重量"));
                        traceParameters[5] = UnitBarcodeWeight;
                        ReportParameter FeedinOP = new ReportParameter("FeedinOP", GetLangName("FeedinOP", "入料人员"));
                        traceParameters[6] = FeedinOP;
                        ReportParameter FeedinTime = new ReportParameter("FeedinTime", GetLangName("FeedinTime", "入料时间"));
                        traceParameters[7] = FeedinTime;
                        ReportParameter ExpirationDate = new ReportParameter("ExpirationDate", GetLangName("ExpirationDate", "质保期"));
                        traceParameters[8] = ExpirationDate;

                        this.reportViewer3.LocalReport.SetParameters(traceParameters);
                        this.reportViewer3.RefreshReport();
                        break;
                    case "tpFormula":
                        this.tpFormula.Parent = this.tabControl1;
                        this.tpFormula.Text = GetLangName("tpFormula", "配方");
                        this.reportViewer4.LocalReport.DisplayName = tpFormula.Text + fileName;
                        this.reportViewer4.Messages = new ReportViewMessageClass();
                        this.reportViewer4.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/WorkOrderBatchFormula.rdlc";
                        this.reportViewer4.LocalReport.DataSources.Clear();
                        // "Formula" must match the dataset name in WorkOrderBatchFormula.rdlc.
                        this.reportViewer4.LocalReport.DataSources.Add(new ReportDataSource("Formula", dtFormula));
                        this.reportViewer4.SetDisplayMode(DisplayMode.PrintLayout);
                        this.reportViewer4.ZoomMode = ZoomMode.PageWidth;
                        this.reportViewer4.ZoomPercent = 100;

                        // Ten slots. ChannelNo2, MaterialNo3 and PartName3 are keys distinct from
                        // the other tabs', so each tab's language rows can differ.
                        ReportParameter[] formulaParameters = new ReportParameter[10];
                        ReportParameter PTitleFormula = new ReportParameter("PTitle", tpFormula.Text);
                        formulaParameters[0] = PTitleFormula;
                        ReportParameter ChannelNo = new ReportParameter("ChannelNo", GetLangName("ChannelNo2", "桶号"));
                        formulaParameters[1] = ChannelNo;
                        ReportParameter MaterialNo3 = new ReportParameter("MaterialNo", GetLangName("MaterialNo3", "原料编号"));
                        formulaParameters[2] = MaterialNo3;
                        ReportParameter PartName3 = new ReportParameter("PartName", GetLangName("PartName3", "原料名称"));
                        formulaParameters[3] = PartName3;
                        ReportParameter MaterialWeight = new ReportParameter("MaterialWeight", GetLangName("MaterialWeight", "重量"));
                        formulaParameters[4] = MaterialWeight;
                        ReportParameter Speed2 = new ReportParameter("Speed2", GetLangName("Speed2", "二段速"));
                        formulaParameters[5] = Speed2;
                        ReportParameter Speed3 = new ReportParameter("Speed3", GetLangName("Speed3", "三段速"));
                        formulaParameters[6] = Speed3;
                        ReportParameter Inching = new ReportParameter("Inching", GetLangName("Inching", "寸动"));
                        formulaParameters[7] = Inching;
                        ReportParameter DropDiff = new ReportParameter("DropDiff", GetLangName("DropDiff", "落差"));
                        formulaParameters[8] = DropDiff;
                        ReportParameter Tolerance = new ReportParameter("Tolerance", GetLangName("Tolerance", "允差"));
                        formulaParameters[9] = Tolerance;

                        this.reportViewer4.LocalReport.SetParameters(formulaParameters);
                        this.reportViewer4.RefreshReport();
                        break;
                }
            }

        }
        private void reportViewer1_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Returns ControlText of the first language row whose ControlName equals controlName, or
        /// msg when none matches. A null key is treated as empty, and single quotes are doubled so
        /// the key stays inside the filter's string literal.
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
