/*
 * Lets the user find weighing records by work order number, formula code and a weighing-time
 * range, lists them in a grid, and reprints the barcode label of the selected row as many times as
 * requested. Picking a quick date range fills both date pickers and starts a query at once. The
 * query runs on a background task that fills the shared dtRpt table through br, then binds it to
 * the grid on the UI thread. Printing reads the selected row's cells, writes one log entry and
 * sends each copy to barcodePrinter, which is created in the Load handler.
 */
using AutoScale.BarcodePrint;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using Common;
using System;
using System.Collections;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace AutoScale.Forms
{
    public partial class frm_PrintBarcode : frmTemplates.FrmTemp1
    {
        private Printer barcodePrinter;

        public frm_PrintBarcode()
        {
            InitializeComponent();

            if (!this.DesignMode)
            {
                showStyle(this.Controls);
                SetFormSize();
            }
        }

        private void frm_PrintBarcode_Load(object sender, EventArgs e)
        {
            // bindCB runs before SetLanguage; setting the combo's data source can raise
            // SelectedIndexChanged, which fills the date pickers and runs a first query.
            fromInitialize();
            bindCB();
            SetLanguage();
            barcodePrinter = new AutoScale.BarcodePrint.Printer("Scale012DBarcode");
        }

        /// <summary>
        /// 绑定下拉框
        /// </summary>
        private void bindCB()
        {
            try
            {
                //==========绑定下拉框=================

                B_WordBank b_wb = new B_WordBank();

                // DisplayMember and ValueMember are set before DataSource so the first selection
                // already carries WordCode, which cbDateRange_SelectedIndexChanged parses as a
                // whole number of days.
                cbDateRange.DisplayMember = "WordName";
                cbDateRange.ValueMember = "WordCode";
                DataTable dtbWord = b_wb.GetWords("DateRange", 3, null);
                cbDateRange.DataSource = dtbWord;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            // The button stays disabled until the task re-enables it on success or on failure, so
            // overlapping queries cannot start from a click.
            btnQuery.Enabled = false;

            // Control values are read here on the UI thread before the task starts; the grid update below is
            // marshalled back with Invoke because controls may only be touched on the thread that
            // created them.
            string sWo = txtWorkOrderNo.Text.Trim();
            DateTime? sDtf = dtpFrom.Value;
            DateTime? sDtt = dtpTo.Value;
            string sFc = txtFormulaCode.Text.Trim();
            var task = new Task(() =>
                {
                    try
                    {
                        // The delegate writes the shared dtRpt field, which the grid binding below
                        // then reads.
                        frmWaitingBox frmWB = new frmWaitingBox(delegate
                        {
                            dtRpt = br.GetPrintBarcode(sWo, sDtf, sDtt, sFc);
                        });


                        dgvWeighing.Invoke(new Action(() =>
                        {
                            // Clearing DataSource and turning off AutoGenerateColumns before
                            // rebinding keeps only the designer columns, matched by
                            // DataPropertyName, instead of adding a column for every field in the
                            // table.
                            dgvWeighing.DataSource = null;
                            dgvWeighing.AutoGenerateColumns = false;
                            dgvWeighing.DataSource = dtRpt;
                            // The grid was just rebound, so SetLanguage runs again.
                            SetLanguage();
                            // The Query button is re-enabled here on success; the catch
                            // block re-enables it on failure.
                            btnQuery.Enabled = true;
                        }));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.打印条码);
                        // This runs on the worker thread, so the button is reached through Invoke.
                        btnQuery.Invoke(new Action(() => btnQuery.Enabled = true));
                    }
                });
            task.Start();
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                int iPages = 0;
                // Text that is not a number selects the box for re-entry; 0 or a negative count
                // parses, and the loop below then prints nothing, though the log entry is still
                // written.
                if (int.TryParse(txtPages.Text, out iPages))
                {
                    // Only the first selected row is printed; with no selection the click does
                    // nothing.
                    if (dgvWeighing.SelectedRows.Count > 0)
                    {
                        // Cells are looked up by column Name; the hidden ProductNo column still
                        // carries its bound value.
                        string WorkOrderNo = dgvWeighing.SelectedRows[0].Cells["WorkOrderNo"].Value.ToString();
                        string Batch = dgvWeighing.SelectedRows[0].Cells["Batch"].Value.ToString();
                        string strBatchWeight = dgvWeighing.SelectedRows[0].Cells["BatchWeight"].Value.ToString();
                        string WeightTime = dgvWeighing.SelectedRows[0].Cells["WeighingTime"].Value.ToString();
                        string FormulaNo = dgvWeighing.SelectedRows[0].Cells["FormulaNo"].Value.ToString();
                        string FormulaName = dgvWeighing.SelectedRows[0].Cells["FormulaName"].Value.ToString();
                        string Barcode = dgvWeighing.SelectedRows[0].Cells["Barcode"].Value.ToString();
                        string ProductNo = dgvWeighing.SelectedRows[0].Cells["ProductNo"].Value.ToString();

                        ArrayList log = new ArrayList();
                        // One log entry is written per click, before any copy prints, and it
                        // records the requested count.
                        log.Add(string.Format("条码补印条码:{0}工单号:{1}批次:{2}配方名称:{3}配方编号:{4}产品编号:{5}批次重量:{6}时间:{7}份数{8}", Barcode, WorkOrderNo, Batch,
                            FormulaName, FormulaNo, ProductNo, strBatchWeight, WeightTime, iPages));
                        Log.GetIns().WriteReadmeLog(log, Log.LogType.条码补印, "PrintBarcode");

                        // One PrintBarcode call per copy: a count of 3 sends the same label three
                        // times.
                        for (int i = 1; i <= iPages; i++)
                        {
                            barcodePrinter.PrintBarcode(Barcode, WorkOrderNo, Batch, FormulaName, FormulaNo,
                            ProductNo, strBatchWeight, WeightTime);

                        }
                    }
                }
                else
                {
                    txtPages.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }


        }

        /// <summary>
        /// 时间快捷键改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue can be null, for example while the combo is being bound, so nothing
            // happens then.
            if (cbDateRange.SelectedValue == null) return;
            int DayBefor = int.Parse(cbDateRange.SelectedValue.ToString());
            // The range starts at midnight DayBefor − 1 days back: a value of 1 gives today 00:00,
            // and 7 gives midnight six days ago.
            dtpFrom.Value = DateTime.Now.AddDays(-(DayBefor - 1)).Date;
            // The range ends one second before tomorrow's midnight, today at 23:59:59.
            dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);

            btnQuery_Click(null, null);
        }

        #region 查询

        /// <summary>
        /// Shared between the query task, which replaces it, and the grid, which binds to it.
        /// </summary>
        DataTable dtRpt = new DataTable();
        B_Rpt_WeighingRecord br = new B_Rpt_WeighingRecord();

        #endregion

        private void dgvWeighing_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Row headers show 1-based numbers, so index 0 is labelled "1".
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        private void frm_PrintBarcode_Shown(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
