/*
 * Lets the user edit two grids: part master data (dgvPN, bound to dtPN) and the part assigned to
 * each bucket of the current machine (dgvBucket, bound to dtBucket). Each bind method replaces its
 * table and keeps a copy in OlddtPN or OlddtBucket, and AddtOperationLog compares that copy with
 * the edited table after a save. Right-click menus drive all edits. Add opens a dialog whose
 * callback rebinds everything, delete only marks a row, and save sends the table to the business
 * layer and rebinds. A bucket save first rejects duplicate part numbers and asks for confirmation
 * when a bucket still holds stock of a different part, then saves, updates stocks, raises
 * ModifyBucketConfig and reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.BLL;
using Common;

namespace AutoScale.Forms
{
    public partial class frm_MaterialAndBucket : frmTemplates.FrmTemp1
    {
        /// <summary>
        /// Replaced on every bindDGV call, so any unsaved edits in the grid are dropped whenever
        /// the parts are rebound.
        /// </summary>
        DataTable dtPN = new DataTable();
        DataTable dtBucket = new DataTable();
        /// <summary>
        /// Baseline for the operation log; it has to be retaken after each save, which bindDGV and
        /// BindTanksMaterial do.
        /// </summary>
        DataTable OlddtPN = new DataTable();
        DataTable OlddtBucket = new DataTable();
        public frm_MaterialAndBucket()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_MaterialAndBucket_Load(object sender, EventArgs e)
        {
            fromInitialize();
            // For machine type 99 with function type 3, the bucket tab is taken out of the tab
            // control unless MSBucket is set; the bucket grid is still bound below.
            if (Mtd.MachineType == 99 && Mtd.FunctionType == 3)
            {
                if (!Mtd.MSBucket)
                {
                    tabPage2.Parent = null;
                }
            }
            // bindMachine fills the part-number combo list before BindTanksMaterial binds the
            // bucket rows whose values are looked up in that list.
            this.bindDGV();
            this.bindMachine();
            BindTanksMaterial();
            SetLanguage();
        }

        private void bindDGV()
        {
            try
            {
                B_WordBank bWordBank = new B_WordBank();
                this.Units.DisplayMember = "WordName";
                this.Units.ValueMember = "WordCode";
                this.Units.DataSource = bWordBank.GetWords("Units", 3);

                BLL.Forms.B_MaterialAndBucket bll = new BLL.Forms.B_MaterialAndBucket();
                this.dtPN = bll.GetMaterials();
                this.dgvPN.AutoGenerateColumns = false;
                this.dgvPN.DataSource = dtPN;
                // DataTable.Copy duplicates the rows, so later edits to dtPN leave this snapshot
                // unchanged.
                OlddtPN = ((DataTable)dgvPN.DataSource).Copy();
            }
            catch (Exception ex)
            {
                // On failure the grid keeps whatever source it had before.
                MessageBox.Show(ex.Message);
            }
        }

        private void bindMachine()
        {
            try
            {
                BLL.Forms.B_MaterialAndBucket bll = new BLL.Forms.B_MaterialAndBucket();
                // The column (物料编号) shows the part no. it stores: Mono's combo cell stores the text it shows
                this.cbPartNo.DisplayMember = "PartNo";
                this.cbPartNo.ValueMember = "PartNo";
                this.cbPartNo.DataSource = bll.GetPartNoList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvPN_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            //只有在单元格单击右键时才弹出工具条（在其他地方右键没有现实工具条），为此做了以下工作
            //  （1）首先判定是否是右击
            //  （2）其次判定有没有单元格被单击
            //  （3）如果选中则忽略，未选中则选中，记录有没有选中的行为行索引不是-1。
            //  （4）根据以上真假结果显示或弹出工具条  
            if (e.Button == MouseButtons.Right)
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                {
                    if (dgvPN.Rows[e.RowIndex].Selected == false)
                    {
                        dgvPN.ClearSelection();
                        dgvPN.Rows[e.RowIndex].Selected = true;
                    }
                    // Because MultiSelect is off, this moves the current cell to the clicked cell,
                    // so SelectedRows[0] in the delete handler is the right-clicked row.
                    if (dgvPN.SelectedRows.Count == 1)
                    {
                        dgvPN.CurrentCell = dgvPN.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    }
                    CMS_PN.Show(MousePosition.X, MousePosition.Y);
                }
            }
        }

        /// <summary>
        /// Shows the menu on a right click anywhere in the grid, including empty space where no
        /// cell is hit and CellMouseDown's check does not pass.
        /// </summary>
        private void dgvPN_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                CMS_PN.Show(MousePosition.X, MousePosition.Y);
            }
        }

        private void tsmAdd_Click(object sender, EventArgs e)
        {
            frm_MaterialAndBucket_Add frm = new frm_MaterialAndBucket_Add();
            // Once the dialog reports a new part, the parts, the combo list and the buckets are
            // all reloaded, which also discards any unsaved edits in either grid.
            frm.EndAddPart += new frm_MaterialAndBucket_Add.PopEventArgs(() => { bindDGV(); bindMachine(); BindTanksMaterial(); });
            frm.ShowDialog();
        }

        private void tsmDelete_Click(object sender, EventArgs e)
        {
            // Nothing is removed from storage here: the row is only marked Deleted in dtPN and
            // goes away when Save sends the table on.
            if (dgvPN.SelectedRows.Count > 0)
            {
                try
                {
                    BLL.Forms.B_MaterialAndBucket bll = new BLL.Forms.B_MaterialAndBucket();
                    if (bll.CanBeDelete(dgvPN.SelectedRows[0].Cells["PartNo"].Value.ToString()))
                    {
                        ((DataRowView)dgvPN.SelectedRows[0].DataBoundItem).Row.Delete();
                    }
                    else
                    {
                        // The message comes from dtLang by code, with built-in text used when the
                        // code is not found.
                        DataRow[] dr = dtLang.Select("ControlName='W0172'");
                        string msgInfo = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行失败!";
                        MessageBox.Show(msgInfo);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

        }

        private void tsmSave_Click(object sender, EventArgs e)
        {
            try
            {
                BLL.Forms.B_MaterialAndBucket bll = new BLL.Forms.B_MaterialAndBucket();
                // Commits a cell that is still being edited so that its value is in dtPN before
                // saving.
                this.Validate();
                bll.SaveParts(dtPN, dgvPN);
                //增加日志记录  增加物料删除日志
                try
                {
                    // A logging failure only goes to the error log, so it cannot undo or hide a
                    // save that already succeeded.
                    AddtOperationLog(OlddtPN, dtPN, dgvPN, "W0002", "PartNo");
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.操作信息);

                }
                // Rebinding resets both dtPN and OlddtPN, so the next save is logged against the
                // state that was just saved.
                bindDGV();
                bindMachine();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Wired to dgvBucket's DataError in the designer; it only shows the exception text and
        /// does not change e.Cancel or e.ThrowException.
        /// </summary>
        private void dgvPN_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        private void BindTanksMaterial()
        {
            try
            {
                BLL.Forms.B_MaterialAndBucket b_Tank = new BLL.Forms.B_MaterialAndBucket();
                // Only the buckets of the current machine are loaded, so a save covers just those.
                dtBucket = b_Tank.GetBuckets(Mtd.MachineID);
                this.dgvBucket.AutoGenerateColumns = false;
                this.dgvBucket.DataSource = dtBucket;
                OlddtBucket = ((DataTable)dgvBucket.DataSource).Copy();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvBucket_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                CMS_Bucket.Show(MousePosition.X, MousePosition.Y);
            }
        }

        /// <summary>
        /// Raised after a successful bucket save so that a subscriber can react to the new
        /// configuration.
        /// </summary>
        public event ParamEventArgs ModifyBucketConfig;
        public delegate void ParamEventArgs();//定义事件代理

        private void tsmSaveBucket_Click(object sender, EventArgs e)
        {
            try
            {
                this.Validate();
                // Mono's Validate does nothing: the row being edited is ended here, so its pick is in dtBucket
                BindingContext[dtBucket].EndCurrentEdit();

                DataRow[] dr;
                String msgInfo = String.Empty;

                //1.判断每个料桶中料号不能有重复
                List<String> lBucketPartNoList = new List<String>();

                // Each row's part number is compared with those of the rows above it, and the
                // first repeat stops the save. For example, B1=P1, B2=P2, B3=P1 stops at B3. Find
                // returns "" for a blank match, which counts as no match, so several blank buckets
                // still pass.
                foreach (DataGridViewRow dgvr in dgvBucket.Rows)
                {
                    if (!String.IsNullOrEmpty(lBucketPartNoList.Find(o => o == dgvr.Cells["cbPartNo"].Value.ToString())))
                    {
                        dr = dtLang.Select("ControlName='W0018'");
                        msgInfo = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "各料桶中有重复料号";
                        MessageBox.Show(msgInfo);
                        return;
                    }
                    else
                    {
                        lBucketPartNoList.Add(dgvr.Cells["cbPartNo"].Value.ToString());
                    }
                }
                BLL.Forms.B_MaterialAndBucket b_MatAndBucket = new BLL.Forms.B_MaterialAndBucket();
                DataTable bucketStocks = b_MatAndBucket.getBucketStocks();
                String bucketNo = String.Empty;
                String partNo = String.Empty;

                // Looks for stock held in each bucket under a part other than its new pick. For
                // example, if B1 holds stock of P1 and is now set to P2, the message names B1 and
                // P1. The loop breaks at the first hit, so only one bucket is named even if
                // several would lose stock.
                foreach (DataGridViewRow dgvr in dgvBucket.Rows)
                {
                    bucketNo = dgvr.Cells["BucketNo"].Value.ToString();
                    partNo = dgvr.Cells["cbPartNo"].Value.ToString();
                    var oldPartNoStocks = bucketStocks.AsEnumerable().Where(o => o.Field<String>("BucketNo").Equals(bucketNo) && !o.Field<String>("MaterialNo").Equals(partNo));
                    // Where never returns null; the count alone decides.
                    if (oldPartNoStocks != null && oldPartNoStocks.ToList().Count > 0)
                    {
                        partNo = oldPartNoStocks.FirstOrDefault().Field<String>("MaterialNo");
                        dr = dtLang.Select("ControlName='W0674'");
                        msgInfo = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "料桶[{0}]中料号[{1}]还有存量，若存档存量将被清零，确认存档？";
                        msgInfo = string.Format(msgInfo, bucketNo, partNo);
                        break;
                    }
                }
                // msgInfo can only be non-empty here when a stock conflict was found, because the
                // duplicate path has already returned.
                if (!String.IsNullOrWhiteSpace(msgInfo))
                {
                    if (MessageBox.Show(msgInfo, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }

                //2、存档料桶配置
                b_MatAndBucket.SaveBuckets(dtBucket, dgvBucket);
                //增加操作日志记录  
                try
                {
                    AddtOperationLog(OlddtBucket, dtBucket, dgvBucket, "W0011", "BucketNo");
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.操作信息);
                }
                // msgInfo doubles as the flag: stocks are updated only when the warning was shown
                // and confirmed.
                if (!String.IsNullOrWhiteSpace(msgInfo)) b_MatAndBucket.uptBucketStocks(dtBucket);
                if (null != ModifyBucketConfig) ModifyBucketConfig();

                DoDelegCommon(null);

                // Reloading refreshes both dtBucket and the OlddtBucket snapshot for the next log
                // comparison.
                BindTanksMaterial();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvBucket_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Stamps the local time each time an edit ends in a row, even if the value is
            // unchanged; the column is hidden and read-only, so this is where it gets set.
            dgvBucket.Rows[e.RowIndex].Cells["EditTime"].Value = DateTime.Now;
        }
    }
}
