using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 料桶库存调整 (菜单 M008): 各料桶各原料的有效库存, 改库存数后存档 (差额记入库存调整),
    /// 再以 "BucketStock" 通知主画面
    /// </summary>
    public partial class frm_BucketStockAdjust : FrmTemp1
    {
        B_MaterialAndBucket bll = new B_MaterialAndBucket();
        DataTable dtStock = new DataTable();

        /// <summary>Raised after the stock is saved, so the caller can refresh what shows it.</summary>
        public event Action FinishStockAdjust;

        public frm_BucketStockAdjust()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_BucketStockAdjust_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindStock();
        }

        private void BindStock()
        {
            try
            {
                dtStock = bll.GetBucketStockList();
                dgvStock.DataSource = dtStock;
                dgvStock.Columns["BucketNo"].ReadOnly = true;
                dgvStock.Columns["MaterialNo"].ReadOnly = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                dgvStock.EndEdit();
                // the grid's EndEdit leaves the row being edited in edit (RowState Unchanged): its edit is ended here
                BindingContext[dtStock].EndCurrentEdit();
                foreach (DataRow row in dtStock.Rows)
                {
                    decimal qty;
                    if (row.RowState == DataRowState.Modified && (!decimal.TryParse(Convert.ToString(row["Qty"]), out qty) || qty < 0))
                    {
                        MessageBox.Show("库存数不能为空或负数");
                        return;
                    }
                }
                foreach (DataRow row in dtStock.Rows)
                    if (row.RowState == DataRowState.Modified)
                        bll.AdjustBucketStock(row["BucketNo"].ToString(), row["MaterialNo"].ToString(), Convert.ToDecimal(row["Qty"]), UserAuthority.Common.Mtd.UserName);
                BindStock();
                DoDelegCommon(new string[] { "BucketStock" });
                FinishStockAdjust?.Invoke();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private Button btnSave;
        private DataGridView dgvStock;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.btnSave = new Button { Name = "btnSave", Text = "保存" };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.pnlTop.Controls.Add(this.btnSave);
            this.dgvStock = new DataGridView { Name = "dgvStock", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvStock);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(700, 500);
            this.Name = "frm_BucketStockAdjust";
            this.Text = "料桶库存调整";
            this.Load += new EventHandler(this.frm_BucketStockAdjust_Load);
        }
        #endregion
    }
}
