/*
 * Lists finished work orders for a date window and exports the checked ones to CSV files. Picking
 * a range in cbDateRange sets both date pickers and runs the same query as btnQuery, which rebinds
 * dgvWo to a new table from B_WorkOrder. Export walks the grid rows and, for each checked order,
 * writes up to three CSV files under the folder named by the WorkOrderCompletionPath app setting.
 * It then shows a localized success message.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;
using AutoScale.BLL.Forms;
using AutoScale.BLL;
using System.Configuration;
using Common;

namespace AutoScale.Forms
{
    public partial class frm_FinishWorkOrder : FrmTemp1
    {
        System.Data.DataTable dtWo = new DataTable();
        public frm_FinishWorkOrder()
        {
            InitializeComponent();

            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_FinishWorkOrder_Load(object sender, EventArgs e)
        {
            fromInitialize();
            bindCB();
            SetLanguage();
        }

        private void bindCB()
        {
            try
            {
                B_WordBank bllWB = new B_WordBank();
                cbDateRange.DisplayMember = "WordName";
                cbDateRange.ValueMember = "WordCode";
                // Setting DataSource can raise SelectedIndexChanged, so the first range may be
                // applied and queried here; the handler's null check covers the moment before any
                // value is selected.
                cbDateRange.DataSource = bllWB.GetWords("DateRange", 3, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            DateTime dtFrom = dtpFrom.Value;
            DateTime dtTo = dtpTo.Value;
            try
            {
                B_WorkOrder bllWo = new B_WorkOrder();
                // Shows only the designer columns, which map to the table through
                // DataPropertyName.
                dgvWo.AutoGenerateColumns = false;
                dtWo = bllWo.GetFinishedWorkOrder(dtFrom, dtTo);
                dgvWo.DataSource = dtWo;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDateRange.SelectedValue == null)
                return;
            // The range code must be an integer string, because int.Parse throws otherwise. For 7,
            // the start is midnight six days ago and the end is 23:59:59 today (tomorrow's
            // midnight minus one second), which gives seven whole days including today; 1 gives
            // today only.
            int iDay = int.Parse(cbDateRange.SelectedValue.ToString());
            this.dtpFrom.Value = DateTime.Now.AddDays(-(iDay - 1)).Date;
            this.dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            btnQuery_Click(null, null);
        }

        private void dgvWo_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Numbers the rows from 1 in the row header as their state changes.
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        private void dgvWo_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid edits on enter, so this commits an open check box edit and the last
                // click counts.
                Validate();
                B_WorkOrder bll = new B_WorkOrder();
                foreach (DataGridViewRow r in dgvWo.Rows)
                {
                    if (r.Cells["Chk"].Value == null)
                        continue;
                    // An unchecked cell may be null and is skipped above; comparing upper-cased
                    // text matches a boolean True.
                    if (r.Cells["Chk"].Value.ToString().ToUpper() == "TRUE")
                    {
                        string WoNo = r.Cells["WorkOrderNo"].Value.ToString();
                        var dtWorkOrderToExport = bll.GetWorkOrderForExport(WoNo);
                        if (dtWorkOrderToExport.Rows.Count > 0)
                        {
                            CSVFileHelper csv = new CSVFileHelper();
                            // Files go to WorkOrderCompletion\<order>.csv,
                            // WorkOrderCompletionToMainScale\<order>.csv and
                            // WorkOrderCompletion\<order>_Alarm.csv, and each is written only when
                            // its query returns rows. A missing setting makes ToString throw, and
                            // the catch reports it.
                            csv.SaveCSV(dtWorkOrderToExport, ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString() + @"\WorkOrderCompletion\" + WoNo + ".csv");
                        }

                        // 导出机组电脑秤的数据
                        dtWorkOrderToExport.Clear();
                        dtWorkOrderToExport = bll.GetWorkOrderForExportToMainScale(WoNo);
                        if (dtWorkOrderToExport.Rows.Count > 0)
                        {
                            CSVFileHelper csv = new CSVFileHelper();
                            csv.SaveCSV(dtWorkOrderToExport, ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString() + @"\WorkOrderCompletionToMainScale\" + WoNo + ".csv");
                        }
                        
                        // 导出报警信息
                        dtWorkOrderToExport.Clear();
                        dtWorkOrderToExport = new B_WordBank().GetWorkOrderForExport_Alarm(WoNo);
                        if (dtWorkOrderToExport.Rows.Count > 0)
                        {
                            CSVFileHelper csv = new CSVFileHelper();
                            csv.SaveCSV(dtWorkOrderToExport, ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString() + @"\WorkOrderCompletion\" + WoNo + "_Alarm.csv");
                        }


                    }
                }

                // Shown even when no row was checked. An exception stops the loop and leaves files
                // already written. The text comes from dtLang by control name W0140, or the
                // built-in default if no row matches.
                DataRow[] drFi = dtLang.Select("ControlName='W0140'");
                string sMsg = drFi.Length > 0 ? drFi[0]["ControlText"].ToString() : "导出成功";
                MessageBox.Show(sMsg);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
