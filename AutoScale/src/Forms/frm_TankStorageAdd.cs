using System;
using System.Windows.Forms;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;
using AutoScale.Model;

namespace AutoScale.Forms
{
    /// <summary>
    /// 料桶入库 (菜单 M041): 扫原料条码, 合法的条码 (见 B_MainForm.IsValidBarcode) 记入其原料所在料桶的库存,
    /// 再以 "BucketStock" 通知主画面; 下方为各料桶的有效库存
    /// </summary>
    public partial class frm_TankStorageAdd : FrmTemp1
    {
        B_MainForm bllMain = new B_MainForm();

        /// <summary>Raised after the stock is saved, so the caller can refresh what shows it.</summary>
        public event Action FinishStockAdd;

        public frm_TankStorageAdd()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_TankStorageAdd_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindStock();
        }

        private void BindStock()
        {
            try
            {
                dgvStock.DataSource = new B_MaterialAndBucket().GetBucketsQty().Tables[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                string barcode = txtBarcode.Text.Trim();
                if (barcode == "")
                {
                    MessageBox.Show("条码不能为空");
                    txtBarcode.Focus();
                    return;
                }
                int r = bllMain.IsValidBarcode(barcode);
                switch (r)
                {
                    case 91: MessageBox.Show("条码不存在"); return;
                    case 92: MessageBox.Show("条码已投料"); return;
                    case 93: MessageBox.Show("条码已过期"); return;
                    case 94: MessageBox.Show("物料和桶不匹配"); return;
                }
                bllMain.AddBarcodeToBucket(new MaterialBarcodeModel { Barcode = barcode, op1 = UserAuthority.Common.Mtd.UserName });
                txtBarcode.Text = "";
                BindStock();
                DoDelegCommon(new string[] { "BucketStock" });
                FinishStockAdd?.Invoke();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtBarcode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) btnAdd_Click(sender, e);
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private TextBox txtBarcode;
        private Button btnAdd;
        private DataGridView dgvStock;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.txtBarcode = new TextBox { Name = "txtBarcode", Width = 240 };
            this.txtBarcode.KeyDown += new KeyEventHandler(this.txtBarcode_KeyDown);
            this.btnAdd = new Button { Name = "btnAdd", Text = "入库" };
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.pnlTop.Controls.AddRange(new Control[] { new Label { Name = "lblBarcode", Text = "原料条码", AutoSize = true }, this.txtBarcode, this.btnAdd });
            this.dgvStock = new DataGridView { Name = "dgvStock", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvStock);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Name = "frm_TankStorageAdd";
            this.Text = "料桶入库";
            this.Load += new EventHandler(this.frm_TankStorageAdd_Load);
        }
        #endregion
    }
}
