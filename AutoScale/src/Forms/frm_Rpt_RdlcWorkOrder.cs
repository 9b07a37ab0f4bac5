/*
 * Shows a work order report from WorkOrder.rdlc in a full-window ReportViewer. The constructor
 * takes the work order and formula tables, a parameter object and a language table. On Load, the
 * window title is looked up in the language table, and the two tables are bound as the data
 * sources WorkOrder and Formula. Then each non-empty public property of the parameter object is
 * set as a report parameter, and after that every row of the rdlc_WorkOrder word bank is set as
 * well. Because the word-bank parameters are set last, a row with the same name as a property
 * overrides that property's value.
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
    public class frm_Rpt_RdlcWorkOrder : Form
    {
        ReportViewer reportViewer1;
        DataTable dtWorkOrder = null;
        DataTable dtFormula = null;
        RdlcParametersWOModel rdlcParameters = null;

        B_WordBank bw = new B_WordBank();
        /// <summary>
        /// This table holds language rows with ControlName and ControlText columns and is read by
        /// GetLangName. Only the four-argument constructor sets it.
        /// </summary>
        private DataTable dtLang = null;
        private System.ComponentModel.IContainer components = null;
        public frm_Rpt_RdlcWorkOrder()
        {
            InitializeComponent();
        }
        public frm_Rpt_RdlcWorkOrder(DataTable pDtWorkOrder, DataTable pDtFormula, RdlcParametersWOModel pRdlcParameters, DataTable pDtLang)
        {
            InitializeComponent();
            dtWorkOrder = pDtWorkOrder;
            dtFormula = pDtFormula;
            dtLang = pDtLang;
            rdlcParameters = pRdlcParameters;
        }

        private void frm_Rpt_WorkOrderBatchWeighingRecord_Load(object sender, EventArgs e)
        {
            try
            {
                
                // The built-in title is kept when dtLang has no row for this form name.
                this.Text = GetLangName("frm_Rpt_RdlcWorkOrder", "工单报表");
                reportViewer1.Messages = new ReportViewMessageClass();

                reportViewer1.LocalReport.ReportPath = Application.StartupPath + "/Forms/Reports/WorkOrder.rdlc";
                reportViewer1.LocalReport.DataSources.Clear();


                // The names WorkOrder and Formula have to match the dataset names inside the rdlc
                // file.
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WorkOrder", dtWorkOrder)); //DataSet1中的表名 DataSource
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("Formula", dtFormula));


                this.reportViewer1.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
                this.reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                this.reportViewer1.ZoomPercent = 100;



                Type type = rdlcParameters.GetType();
                object value = null;
                string str = "";
                string PropertyInfoName = "";

                ReportParameter rp = null;
                // Each public property whose value is not null and whose text is not empty becomes
                // a report parameter of the same name. Properties with empty values are not set
                // from this object.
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

                //启用多语言文字时使用
                DataTable dt = bw.GetMultiLanguageWords("rdlc_WorkOrder");
                if (dt != null)
                {
                    // Unlike the batch report, no row is held back here: every ControlName becomes
                    // a parameter name with its ControlText as the value.
                    foreach (DataRow dr in dt.Rows)
                    {
                        ReportParameter controlText = new ReportParameter(dr["ControlName"].ToString(), dr["ControlText"].ToString());
                        reportViewer1.LocalReport.SetParameters(controlText);
                    }
                }
                // The refresh comes after all parameters are set, so the report renders with the
                // final values.
                reportViewer1.RefreshReport();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the ControlText of the first dtLang row whose ControlName equals controlName, or
        /// msg when no row matches. Single quotes are doubled so that a quote in the name stays
        /// literal inside the Select filter, and a null controlName is matched as an empty name.
        /// </summary>
        private string GetLangName(string controlName, string msg)
        {
            DataRow[] query = dtLang.Select("ControlName='" + (controlName ?? "").Replace("'", "''") + "'");
            return query.Length > 0 ? query[0]["ControlText"].ToString() : msg;
           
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
            // frm_Rpt_RdlcWorkOrder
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
