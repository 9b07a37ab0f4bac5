using System;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 原料条码 (菜单 M007): 线边仓登记的原料条码 (可按原料筛选), 登记新条码 (条码必填且不重复, 重量大于 0, 有效期)
    /// </summary>
    public partial class frm_MaterialBarcode : FrmTemp1
    {
        B_MaterialAndBucket bll = new B_MaterialAndBucket();

        public frm_MaterialBarcode()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_MaterialBarcode_Load(object sender, EventArgs e)
        {
            fromInitialize();
            try
            {
                cmbMaterial.ValueMember = "PartNo";
                cmbMaterial.DisplayMember = "PartNo";
                cmbMaterial.DataSource = bll.GetPartNoList();
                dtpExpiry.Value = DateTime.Today.AddDays(30);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            BindBarcode();
        }

        private void BindBarcode()
        {
            try
            {
                dgvBarcode.DataSource = bll.GetMaterialBarcodes(chkFilter.Checked ? Convert.ToString(cmbMaterial.SelectedValue) : "");
                if (dgvBarcode.Columns.Contains("id")) dgvBarcode.Columns["id"].Visible = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            BindBarcode();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                decimal qty;
                string barcode = txtBarcode.Text.Trim();
                if (barcode == "" || cmbMaterial.SelectedValue == null)
                {
                    MessageBox.Show("条码及原料不能为空");
                    txtBarcode.Focus();
                    return;
                }
                if (!decimal.TryParse(txtQty.Text.Trim(), out qty) || qty <= 0)
                {
                    MessageBox.Show("重量须大于 0");
                    txtQty.Focus();
                    return;
                }
                if (bll.IsMaterialBarcodeExisting(barcode))
                {
                    MessageBox.Show("条码已存在");
                    return;
                }
                bll.AddMaterialBarcode(barcode, Convert.ToString(cmbMaterial.SelectedValue), qty, dtpExpiry.Value.Date);
                txtBarcode.Text = txtQty.Text = "";
                BindBarcode();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private ComboBox cmbMaterial;
        private CheckBox chkFilter;
        private TextBox txtBarcode, txtQty;
        private DateTimePicker dtpExpiry;
        private Button btnQuery, btnAdd;
        private DataGridView dgvBarcode;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.cmbMaterial = new ComboBox { Name = "cmbMaterial", DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            this.chkFilter = new CheckBox { Name = "chkFilter", Text = "只看此原料", AutoSize = true };
            this.txtBarcode = new TextBox { Name = "txtBarcode", Width = 160 };
            this.txtQty = new TextBox { Name = "txtQty", Width = 70 };
            this.dtpExpiry = new DateTimePicker { Name = "dtpExpiry", Format = DateTimePickerFormat.Short, Width = 110 };
            this.btnQuery = new Button { Name = "btnQuery", Text = "查询" };
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            this.btnAdd = new Button { Name = "btnAdd", Text = "登记" };
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.pnlTop.Controls.AddRange(new Control[] {
                new Label { Name = "lblMaterial", Text = "原料", AutoSize = true }, this.cmbMaterial, this.chkFilter, this.btnQuery,
                new Label { Name = "lblBarcode", Text = "条码", AutoSize = true }, this.txtBarcode,
                new Label { Name = "lblQty", Text = "重量", AutoSize = true }, this.txtQty,
                new Label { Name = "lblExpiry", Text = "有效期", AutoSize = true }, this.dtpExpiry, this.btnAdd });
            this.dgvBarcode = new DataGridView { Name = "dgvBarcode", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvBarcode);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(1000, 500);
            this.Name = "frm_MaterialBarcode";
            this.Text = "原料条码";
            this.Load += new EventHandler(this.frm_MaterialBarcode_Load);
        }
        #endregion
    }
}
