/*
 * Shows a batch report from WorkOrderBatch.rdlc in a full-window ReportViewer, fed by three
 * DataTables and a parameter object handed to the constructor. On Load, the word-bank rows for
 * rdlc_Batch are set as report parameters, except the Yes and No rows, which are kept aside as the
 * texts for the IsError flag. Those texts are written into an IsErrorText column added to the
 * weighing-record table, and then the three tables are bound under the data source names the
 * report expects. Last, each public property of the parameter object with a non-empty value
 * becomes a report parameter of the same name, and the report is refreshed.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using AutoScale.Model;
using AutoScale.Forms.ReportsForms;
using AutoScale.BLL;

namespace AutoScale.Forms
{
    public class frm_Rpt_RdlcBatch : Form
    {
        ReportViewer reportViewer1;
        /// <summary>
        /// These tables and the parameter object are set only by the four-argument constructor; the
        /// parameterless one leaves them null.
        /// </summary>
        DataTable dtWeighingRecord = null;
        DataTable dtAlarm = null;
        DataTable dtTraceBack = null;
        RdlcParametersBatchModel rdlcParameters = null;
        B_WordBank bw = new B_WordBank();
        private System.ComponentModel.IContainer components = null;

        public frm_Rpt_RdlcBatch()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The tables are kept by reference. Load adds a column to pDtWeighingRecord and writes
        /// into its rows, so the caller's table sees those changes.
        /// </summary>
        public frm_Rpt_RdlcBatch(DataTable pDtWeighingRecord, DataTable pDtAlarm, DataTable pDtTraceBack, RdlcParametersBatchModel pRdlcParameters)
        {
            InitializeComponent();
            dtWeighingRecord = pDtWeighingRecord;
            dtAlarm=pDtAlarm;
            dtTraceBack = pDtTraceBack;
            rdlcParameters = pRdlcParameters;
        }

        private void frm_Rpt_WorkOrderBatchWeighingRecord_Load(object sender, EventArgs e)
        {
            try
            {
                // The path is built from the program folder, so the rdlc file has to sit under
                // Forms/Reports beside the executable.
                reportViewer1.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/WorkOrderBatch.rdlc";
                reportViewer1.LocalReport.DataSources.Clear();

                // These defaults stay in use when the word bank returns no Yes or No row.
                string IsErrorTrue = "是";
                string IsErrorFalse = "否";
                //启用多语言文字时使用
                DataTable dt = bw.GetMultiLanguageWords("rdlc_Batch");
                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The Yes and No rows only supply the flag texts and are never sent as
                        // parameters. Every other row becomes a parameter named by its
                        // ControlName.
                        if (dr["ControlName"].ToString().Trim() == "Yes")
                        {
                            IsErrorTrue = dr["ControlText"].ToString();
                            continue;
                        }
                        if (dr["ControlName"].ToString().Trim() == "No")
                        {
                            IsErrorFalse = dr["ControlText"].ToString();
                            continue;
                        }
                        ReportParameter controlText = new ReportParameter(dr["ControlName"].ToString(), dr["ControlText"].ToString());
                        reportViewer1.LocalReport.SetParameters(controlText);
                    }
                }
                //修改判故结果值
                if (dtWeighingRecord != null && dtWeighingRecord.Rows.Count > 0)
                {
                    // The column is added only when it is missing, so running Load again on the
                    // same table keeps a single IsErrorText column.
                    if (!dtWeighingRecord.Columns.Contains("IsErrorText"))
                    {
                        dtWeighingRecord.Columns.Add("IsErrorText");
                    }

                    foreach (DataRow dr in dtWeighingRecord.Rows)
                    {
                        // IsError is compared as text: 1 gives the Yes text and 0 gives the No
                        // text. Any other value, including DBNull, whose ToString is empty, leaves
                        // IsErrorText unset.
                        if (dr["IsError"].ToString() == "1")
                        {
                            dr["IsErrorText"] = IsErrorTrue;
                        }
                        else if (dr["IsError"].ToString() == "0")
                        {
                            dr["IsErrorText"] = IsErrorFalse;
                        }
                    }
                }

                reportViewer1.Messages = new ReportViewMessageClass();
                // The names WeighingRecord, Alarm and TraceBack have to match the dataset names
                // inside the rdlc file for the report to bind these tables.
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WeighingRecord", dtWeighingRecord)); //DataSet1中的表名 DataSource
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("Alarm", dtAlarm));
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("TraceBack", dtTraceBack));

                this.reportViewer1.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
                this.reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                this.reportViewer1.ZoomPercent = 100;



                Type type = rdlcParameters.GetType();
                object value = null;
                string str = "";
                string PropertyInfoName = "";

                ReportParameter rp = null;
                foreach (PropertyInfo pi in type.GetProperties())
                {
                    value = pi.GetValue(rdlcParameters, null);
                    PropertyInfoName = pi.Name;

                    str = value == null ? "" : value.ToString();
                    if (str != "")
                    {
                        rp = new ReportParameter(PropertyInfoName, str);
                        reportViewer1.LocalReport.SetParameters(rp);
                    }
                }

                // Rendering is requested only after every data source and parameter is in place.
                reportViewer1.RefreshReport();

            }
            catch (Exception ex)
            {
                // Any failure in the steps above, such as a missing rdlc file, is shown as the
                // full exception text, and the form stays open.
                MessageBox.Show(ex.ToString());
            }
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
            // frm_Rpt_RdlcBatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 558);
            this.Controls.Add(this.reportViewer1);
            this.Name = "frm_Rpt_RdlcWorkOrder";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "工单报表";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frm_Rpt_WorkOrderBatchWeighingRecord_Load);
            this.ResumeLayout(false);
        }
    }
}
