/*
 * Renders a work-order batch report from three tables (weighing records, alarms and trace back)
 * plus a parameter model. Load localizes the title from the passed language table and reads the
 * "rdlc_WorkOrders" word bank into report parameters, keeping the Yes/No words aside to label each
 * weighing row's IsError flag in a new IsErrorText column. It then binds all three tables and
 * turns each non-empty public property of the model into a parameter of the same name. The second
 * constructor must be used, because Load reads every field it sets.
 */
using AutoScale.BLL;
using AutoScale.Model;
using Microsoft.Reporting.WinForms;
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace AutoScale.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcBatchs : Form
    {
        /// <summary>
        /// These fields are filled only by the second constructor. With the parameterless one they
        /// stay null, and Load fails at GetLangName.
        /// </summary>
        private DataTable dtWeighingRecord = null;
        private DataTable dtAlarm = null;
        private DataTable dtTraceBack = null;
        private RdlcParametersWOModel rdlcParameters = null;
        private B_WordBank bw = new B_WordBank();
        /// <summary>
        /// 多语言
        /// </summary>
        private DataTable dtLang = null;
        public frm_Rpt_RdlcBatchs()
        {
            InitializeComponent();
        }
        public frm_Rpt_RdlcBatchs(System.Data.DataTable pDtWeighingRecord, System.Data.DataTable pDtAlarm, System.Data.DataTable pDtTraceBack, RdlcParametersWOModel pRdlcParameters, System.Data.DataTable pDtLang)
        {
            InitializeComponent();
            dtWeighingRecord = pDtWeighingRecord;
            dtAlarm = pDtAlarm;
            dtTraceBack = pDtTraceBack;
            dtLang = pDtLang;
            rdlcParameters = pRdlcParameters;
        }

        private void frm_Rpt_RdlcBatchs_Load(object sender, EventArgs e)
        {
            try
            {
                // Looks up the key "frm_Rpt_RdlcWorkOrder", not this form's own Name, and falls
                // back to the Chinese default when that key is missing.
                this.Text = GetLangName("frm_Rpt_RdlcWorkOrder", "工单报表");
                reportViewer1.LocalReport.ReportPath = Application.StartupPath + @"/Forms/Reports/WorkOrderBatchs.rdlc";
                reportViewer1.LocalReport.DataSources.Clear();
                // These defaults remain if the word bank lacks Yes or No rows, or returns null.
                string Yes = "是";
                string No = "否";
                DataTable dt_Word = bw.GetMultiLanguageWords("rdlc_WorkOrders");
                if (dt_Word != null)
                {
                    foreach (DataRow dr in dt_Word.Rows)
                    {
                        // Only the Yes/No checks trim the control name; the parameter name built
                        // below uses it untrimmed.
                        if (dr["ControlName"].ToString().Trim() == "Yes")
                        {
                            Yes = dr["ControlText"].ToString();
                        }
                        else if (dr["ControlName"].ToString().Trim() == "No")
                        {
                            No = dr["ControlText"].ToString();
                        }
                        else
                        {
                            ReportParameter d1 = new ReportParameter(dr["ControlName"].ToString(), dr["ControlText"].ToString());
                            this.reportViewer1.LocalReport.SetParameters(d1);
                        }
                    }
                }
                // An empty or null table gets no IsErrorText column. A populated table gains the
                // column once, even across repeated loads.
                if (dtWeighingRecord != null && dtWeighingRecord.Rows.Count > 0)
                {
                    if (!dtWeighingRecord.Columns.Contains("IsErrorText"))
                    {
                        dtWeighingRecord.Columns.Add("IsErrorText");
                    }
                    foreach (DataRow item in dtWeighingRecord.Rows)
                    {
                        // "1" becomes Yes and "0" becomes No. Any other value, such as DBNull
                        // (which reads as ""), leaves IsErrorText unchanged, which is DBNull for a
                        // newly added column.
                        if (item["IsError"].ToString() == "1")
                        {
                            item["IsErrorText"] = Yes;
                        }
                        else if (item["IsError"].ToString() == "0")
                        {
                            item["IsErrorText"] = No;
                        }
                    }
                }
                this.reportViewer1.Messages = new ReportViewMessageClass();
                // These names must match the dataset names declared in WorkOrderBatchs.rdlc for
                // the tables to bind.
                this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WorkOrder", dtWeighingRecord));
                this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("Alarm", dtAlarm));
                this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("TraceBack", dtTraceBack));
                this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                this.reportViewer1.ZoomMode = ZoomMode.PageWidth;
                this.reportViewer1.ZoomPercent = 100;
                System.Type stype = rdlcParameters.GetType();
                object value = null;
                string stringValue = "";
                string parm_Name = "";
                ReportParameter d = null;

                // Each public property yields one parameter named after it. For example, a
                // property holding 12 sets that parameter to "12". Null or empty values are
                // skipped, so the report keeps its own value for those.
                foreach (PropertyInfo item in stype.GetProperties())
                {
                    value = item.GetValue(rdlcParameters, null);
                    parm_Name = item.Name;
                    stringValue = value == null ? "" : value.ToString();
                    if (stringValue != "")
                    {
                        d = new ReportParameter(parm_Name, stringValue);
                        this.reportViewer1.LocalReport.SetParameters(d);
                    }
                }


                this.reportViewer1.RefreshReport();
            }
            catch (Exception)
            {
                // Rethrows unchanged, so failures reach whoever is showing the form instead of
                // being reported here.
                throw;
            }
        }

        /// <summary>
        /// Returns ControlText from the first language row whose ControlName matches, or msg when
        /// none does. dtLang must not be null.
        /// </summary>
        private string GetLangName(string controlName, string msg)
        {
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
