/*
 * Shows a prepared record table in a local RDLC report, taking its text from the word bank under
 * this form's name. The Load handler first rewrites each row's IsError flag into localized text.
 * It then binds the table to the report, sets the business unit, machine and user parameters from
 * Mtd, and passes the remaining word-bank rows through as report parameters. The table has to be
 * supplied through the DataTable constructor before the form is shown.
 */
using AutoScale.BLL;
using Common;
using Microsoft.Reporting.WinForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AutoScale.Forms.ReportsForms
{
    public class frm_Rpt_RdlcEmptyBucketCheckScaleRecord : Form
    {
        /// <summary>
        /// The caller's table, held by reference, so the IsError rewrite in Load also changes the
        /// caller's rows; it is null when the parameterless constructor is used, and Load then
        /// fails inside its try block.
        /// </summary>
        private DataTable dtRecord;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
        private System.ComponentModel.IContainer components = null;

        public frm_Rpt_RdlcEmptyBucketCheckScaleRecord()
        {
            InitializeComponent();
        }
        public frm_Rpt_RdlcEmptyBucketCheckScaleRecord(DataTable dt)
        {
            dtRecord = dt;
            InitializeComponent();
        }

        private void frm_Rpt_RdlcEmptyBucketCheckScaleRecord_Load(object sender, EventArgs e)
        {
            try
            {
                B_WordBank bllWordBank = new B_WordBank();
                DataTable dt1 = bllWordBank.GetMultiLanguageWords("frm_Rpt_RdlcEmptyBucketCheckScaleRecord");
                // IsError is compared case-insensitively: "y" or "Y" becomes the W1168 text, and
                // anything else, including empty, becomes W1169. If either word is missing from
                // the bank, indexing the empty Select result throws and the catch reports it.
                foreach (DataRow dr in dtRecord.Rows)
                {
                    if (dr["IsError"].ToString().ToUpper() == "Y")
                    {
                        dr["IsError"] = dt1.Select("ControlName='W1168'")[0]["ControlText"].ToString();
                    }
                    else
                    {
                        dr["IsError"] = dt1.Select("ControlName='W1169'")[0]["ControlText"].ToString();
                    }
                }

                reportViewer1.Messages = new ReportViewMessageClass();
                reportViewer1.LocalReport.ReportPath = System.Windows.Forms.Application.StartupPath + "/Forms/Reports/EmptyBucketCheckScaleRecord.rdlc";
                this.reportViewer1.LocalReport.DataSources.Clear();
                this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("EmptyBucketCheckScaleRecord", dtRecord));
                reportViewer1.LocalReport.SetParameters(new ReportParameter("BUCode", Mtd.BU_Code));
                reportViewer1.LocalReport.SetParameters(new ReportParameter("MachineID", Mtd.MachineID));
                reportViewer1.LocalReport.SetParameters(new ReportParameter("LoginUser", Mtd.UserName));
                // Word-bank rows are split three ways. The row named after this form sets the
                // window title, W1168 and W1169 are skipped because they were already used as cell
                // text, and every other ControlName is sent as a report parameter, so each must be
                // declared in the RDLC.
                if (dt1 != null)
                {
                    foreach (System.Data.DataRow dr in dt1.Rows)
                    {
                        if (dr["ControlName"].ToString() == "frm_Rpt_RdlcEmptyBucketCheckScaleRecord")
                        {
                            this.Text = dr["ControlText"].ToString();

                        }
                        else
                        {
                            if (dr["ControlName"].ToString() == "W1168" || dr["ControlName"].ToString() == "W1169")
                            {
                                continue;
                            }
                            ReportParameter rp = new ReportParameter(dr["ControlName"].ToString(), dr["ControlText"].ToString());
                            reportViewer1.LocalReport.SetParameters(rp);
                        }

                    }
                }

                reportViewer1.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
                reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;
                reportViewer1.ZoomPercent = 100;
                reportViewer1.RefreshReport();
            }
            catch (Exception ex)
            {
                // Any failure in loading, binding or setting parameters is shown as the full
                // exception text, and the form still opens.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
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
            this.reportViewer1.Size = new System.Drawing.Size(692, 586);
            this.reportViewer1.TabIndex = 0;
            // 
            // frm_Rpt_RdlcEmptyBucketCheckScaleRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 586);
            this.Controls.Add(this.reportViewer1);
            this.Name = "frm_Rpt_RdlcEmptyBucketCheckScaleRecord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frm_Rpt_RdlcEmptyBucketCheckScaleRecord";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frm_Rpt_RdlcEmptyBucketCheckScaleRecord_Load);
            this.ResumeLayout(false);
        }
    }
}
