/*
 * Shows a caller-supplied table of check records in a local RDLC report viewer. On load, each
 * row's IsError flag is replaced in place with localized text taken from the word-bank rows W1168
 * and W1169. The table is then bound as data source "AutoCheckScaleRecord", and business unit,
 * machine and user parameters are set from Common.Mtd. Every remaining word-bank row becomes a
 * report parameter, except the row named after the form, which sets the window title.
 */
using AutoScale.BLL;
using Microsoft.Reporting.WinForms;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AutoScale.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcAutoCheckScaleRecord : Form
    {
        /// <summary>
        /// Leaves dtRecord null, so Load would fail at the row loop and the exception would be
        /// shown in a message box.
        /// </summary>
        public frm_Rpt_RdlcAutoCheckScaleRecord()
        {
            InitializeComponent();
        }

        DataTable dtRecord;
        public frm_Rpt_RdlcAutoCheckScaleRecord(DataTable dt)
        {
            dtRecord =dt;
            InitializeComponent();
        }

        private void frm_Rpt_RdlcAutoCheckScaleRecord_Load(object sender, EventArgs e)
        {
            try
            {
                B_WordBank bw = new B_WordBank();
                DataTable dt_Word = bw.GetMultiLanguageWords(this.Name);

                // "y" also counts as Y because of ToUpper. Any other value, including empty or
                // DBNull, gets the W1169 text. The rows belong to the caller's table, so they stay
                // converted after the form closes.
                foreach (DataRow dr in dtRecord.Rows)
                {
                    if (dr["IsError"].ToString().ToUpper() =="Y")
                    {
                        // If the word bank has no W1168 row, indexing [0] throws and the catch
                        // below shows the exception.
                        dr["IsError"] = dt_Word.Select("ControlName='W1168'")[0]["ControlText"].ToString(); 
                    }
                    else
                    {
                        dr["IsError"] = dt_Word.Select("ControlName='W1169'")[0]["ControlText"].ToString();
                    }
                }
                this.reportViewer1.Messages = new ReportViewMessageClass();

                this.reportViewer1.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/AutoCheckScaleRecord.rdlc";
                // Clearing first keeps a repeated load from binding a second copy of the data
                // source.
                this.reportViewer1.LocalReport.DataSources.Clear();
                this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("AutoCheckScaleRecord", dtRecord));

                this.reportViewer1.LocalReport.SetParameters(new ReportParameter("BUCode", Common.Mtd.BU_Code));
                this.reportViewer1.LocalReport.SetParameters(new ReportParameter("MachineID", Common.Mtd.MachineID));
                this.reportViewer1.LocalReport.SetParameters(new ReportParameter("LoginUser", Common.Mtd.UserName));
                if (dt_Word != null)
                {                   
                    foreach (DataRow dr in dt_Word.Rows)
                    {
                        // W1168 and W1169 are only used to fill IsError, so they are skipped
                        // rather than sent to the report as parameters.
                        if (dr["ControlName"].ToString() == this.Name)
                        {
                            this.Text = dr["ControlText"].ToString();
                        }
                        else if(dr["ControlName"].ToString() =="W1168" || dr["ControlName"].ToString() == "W1169")
                        {
                            continue;
                        }
                        else
                        { 
                            ReportParameter d1 = new ReportParameter(dr["ControlName"].ToString(), dr["ControlText"].ToString());
                            this.reportViewer1.LocalReport.SetParameters(d1);
                        }
                        
                    }
                }
                this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                this.reportViewer1.ZoomMode = ZoomMode.PageWidth;
                this.reportViewer1.ZoomPercent = 100;
                this.reportViewer1.RefreshReport();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());

            }
            // Runs even after the catch, so the viewer still refreshes with whatever settings were
            // applied before a failure.
            this.reportViewer1.RefreshReport();
        }


    }
}
