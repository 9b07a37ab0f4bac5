using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;
using AutoScale.Model;
using Common;

namespace AutoScale.Forms
{
    /// <summary>
    /// 工单 (菜单 M010): 本机台未完成的工单; 以配方及批数新增工单 (A/B 时用 frm_WorkOrderAdd_B),
    /// 改工单状态 (1 等待, 2 生产, 3 完成), 双击看工单明细 (frm_WorkOrderFormula / _B)
    /// </summary>
    public partial class frm_WorkOrder : FrmTemp1
    {
        B_WorkOrder bll = new B_WorkOrder();
        B_Formula bf = new B_Formula();

        public frm_WorkOrder()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_WorkOrder_Load(object sender, EventArgs e)
        {
            fromInitialize();
            try
            {
                cmbFormula.ValueMember = "GUID";
                cmbFormula.DisplayMember = "FormulaCode";
                cmbFormula.DataSource = bf.GetFormula("", Mtd.IsUseAB ? "B" : "");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            BindWorkOrder();
        }

        private void BindWorkOrder()
        {
            try
            {
                dgvWo.DataSource = new BLL.B_MainForm().GetMachineWorkOrderList(Mtd.IsUseAB ? "B" : null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 新增工单: 须选配方, 批数为正整数
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (Mtd.IsUseAB)
            {
                frm_WorkOrderAdd_B frm = new frm_WorkOrderAdd_B();
                frm.listAuthModel = listAuthModel;
                frm.EndAddWorkOrder += BindWorkOrder;
                frm.EndParmAddWorkOrder += (o) => BindWorkOrder();
                frm.ShowDialog();
                return;
            }
            try
            {
                int batch;
                if (cmbFormula.SelectedValue == null || Convert.ToString(cmbFormula.SelectedValue) == "")
                {
                    MessageBox.Show("请选择配方");
                    return;
                }
                if (!int.TryParse(txtBatch.Text.Trim(), out batch) || batch <= 0)
                {
                    MessageBox.Show("批数须为正整数");
                    txtBatch.Focus();
                    return;
                }
                DataRowView formula = (DataRowView)cmbFormula.SelectedItem;
                decimal factor = Mtd.FunctionType == 3 && Mtd.MachineType == 99 ? 1m : 0.001m;
                WorkOrderModel model = new WorkOrderModel
                {
                    FormulaGUID = Convert.ToString(formula["GUID"]),
                    ProductNo = txtProductNo.Text.Trim() != "" ? txtProductNo.Text.Trim() : Convert.ToString(formula["FormulaCode"]),
                    OrderBatchNum = batch,
                    OrderWeight = Convert.ToDecimal(formula["MaterialTotalWeight"]) * batch * factor,
                    FormDate2 = DateTime.Today,
                    MachineID = Convert.ToInt32(Mtd.MachineID),
                    MachineCode = Convert.ToInt32(Mtd.MachineID),
                    Authority = Mtd.IsUseAB ? "B" : null
                };
                bll.AddWorkOrder(model);
                txtBatch.Text = "";
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void SetState(int OrderState)
        {
            if (dgvWo.CurrentRow == null) return;
            try
            {
                bll.UpdateWorkOrderState(Convert.ToString(dgvWo.CurrentRow.Cells["WorkOrderNo"].Value), OrderState);
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnWait_Click(object sender, EventArgs e) { SetState(1); }
        private void btnStart_Click(object sender, EventArgs e) { SetState(2); }
        private void btnFinish_Click(object sender, EventArgs e) { SetState(3); }

        private void dgvWo_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            string wo = Convert.ToString(dgvWo.Rows[e.RowIndex].Cells["WorkOrderNo"].Value);
            Form frm = Mtd.IsUseAB ? (Form)new frm_WorkOrderFormula_B(wo) : new frm_WorkOrderFormula(wo);
            frm.ShowDialog();
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private ComboBox cmbFormula;
        private TextBox txtBatch, txtProductNo;
        private Button btnAdd, btnWait, btnStart, btnFinish;
        private DataGridView dgvWo;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.cmbFormula = new ComboBox { Name = "cmbFormula", DropDownStyle = ComboBoxStyle.DropDownList, Width = 140 };
            this.txtBatch = new TextBox { Name = "txtBatch", Width = 60 };
            this.txtProductNo = new TextBox { Name = "txtProductNo", Width = 120 };
            this.btnAdd = new Button { Name = "btnAdd", Text = "新增工单" };
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnWait = new Button { Name = "btnWait", Text = "等待" };
            this.btnWait.Click += new EventHandler(this.btnWait_Click);
            this.btnStart = new Button { Name = "btnStart", Text = "生产" };
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            this.btnFinish = new Button { Name = "btnFinish", Text = "完成" };
            this.btnFinish.Click += new EventHandler(this.btnFinish_Click);
            this.pnlTop.Controls.AddRange(new Control[] {
                new Label { Name = "lblFormula", Text = "配方", AutoSize = true }, this.cmbFormula,
                new Label { Name = "lblBatch", Text = "批数", AutoSize = true }, this.txtBatch,
                new Label { Name = "lblProductNo", Text = "产品编号", AutoSize = true }, this.txtProductNo,
                this.btnAdd, this.btnWait, this.btnStart, this.btnFinish });
            this.dgvWo = new DataGridView { Name = "dgvWo", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.dgvWo.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvWo_CellDoubleClick);
            this.Controls.Add(this.dgvWo);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Name = "frm_WorkOrder";
            this.Text = "工单";
            this.Load += new EventHandler(this.frm_WorkOrder_Load);
        }
        #endregion
    }
}
