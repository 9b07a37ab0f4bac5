/*
 * Lets the user pick a formula from a grid and creates work orders from it. The grid is filtered
 * by the group combo and the search box, and each list is loaded with the "B" argument. Selecting
 * a row loads that formula's entries and the entries of its linked formula into two read-only
 * grids. It also stores the selected formula's GUID, total weight and linked GUID in the Tag
 * properties of txtFormulaCode, txtBatch and txtFormulaCodeA, which btnSave_Click reads back.
 * Saving checks the batch count, the micro-material rule and that entries exist, then writes one
 * order per entry row or one for the whole formula, raises the completion events, and may close
 * the dialog.
 */
using AutoScale.Forms.frmTemplates;
using System;
using System.Linq;
using System.Text;

using System.Windows.Forms;

namespace AutoScale.Forms
{
    public partial class frm_WorkOrderAdd_B : FrmTemp1
    {
        public frm_WorkOrderAdd_B()
        {
            InitializeComponent();
        }

        #region 变量
        /// <summary>
        /// Full result of the last BindFormula call; the search box only layers DataViews over it,
        /// so an empty search shows this table again.
        /// </summary>
        private System.Data.DataTable dtFormula = new System.Data.DataTable();
        #endregion

        #region 事件

        /// <summary>
        /// 添加工单，成功事件
        /// </summary>
        public event PopEventArgs EndAddWorkOrder;
        public delegate void PopEventArgs();


        /// <summary>
        /// 添加工单，成功事件2，返回机台编号
        /// </summary>
        public event PopParmEventArgs EndParmAddWorkOrder;
        /// <summary>
        /// Raised once per order in the per-entry branch of btnSave_Click, with that row's machine
        /// code boxed as the argument.
        /// </summary>
        public delegate void PopParmEventArgs(object obj);
        #endregion

        #region 窗体事件
        /// <summary>
        /// The formula grid is not filled here; it is loaded through
        /// cmbFormulaGroup_SelectedIndexChanged when the combo's selection changes.
        /// </summary>
        private void frm_WorkOrderAdd_Load(object sender, EventArgs e)
        {

            cmbFormulaGroup.ValueMember = "GroupNo";
            cmbFormulaGroup.DisplayMember = "GroupNo";
            cmbFormulaGroup.DataSource = new BLL.Forms.B_Formula().GetFormulaGroup(true,"B");

            // FunctionType 3 with MachineType 99 shows entry weights in kilograms with four
            // decimals; the same pair sets convertCoefficient to 1 in btnSave_Click.
            if (Common.Mtd.FunctionType == 3 && Common.Mtd.MachineType == 99)
            {
                this.BucketNo.Visible = false;

                this.MaterialWeight.DefaultCellStyle.Format = "0.0000";
                if (this.MaterialWeight.HeaderText.Contains("(g)"))
                    this.MaterialWeight.HeaderText = this.MaterialWeight.HeaderText.Replace("(g)", "(kg)");
            }

            UserAuthority.BLL.B_Api bLL = new UserAuthority.BLL.B_Api();
            var list = bLL.GetAuthByMenuNo("M010");
            // Without an "FD" authorization under menu "M010" the entry grid is only hidden; it is
            // still bound, and btnSave_Click still reads its rows.
            if (list.Where(w => w.AuthNo == "FD") .Count()== 0)
            {
                dgvFormulaEntry.Visible = false;
            }

            // Runs after the kilogram branch, so a MeterDigits value of 3 overrides "0.0000" with
            // whole numbers.
            if (Common.Mtd.MeterDigits == 3)
                this.MaterialWeight.DefaultCellStyle.Format = "0"; 
        }

        private void BindFormula()
        {

            try
            {
                string group = string.Empty;
                // Index 0 is treated as no group filter, so an empty group string is passed; only
                // later entries filter the list.
                if (cmbFormulaGroup.Items.Count > 0 && cmbFormulaGroup.SelectedIndex > 0)
                    group = cmbFormulaGroup.SelectedValue.ToString();

                AutoScale.BLL.Forms.B_Formula bll = new BLL.Forms.B_Formula();
                dgvFormula.AutoGenerateColumns = false;
                // Replacing dtFormula and the DataSource here drops any DataView from the search
                // box, so existing search text is not reapplied until it changes.
                dtFormula =  Common.Mtd.FormulaNeedVerify ? bll.GetFormula2(group, "B") : bll.GetFormula(group, "B");
                dgvFormula.DataSource = dtFormula;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtFormula_TextChanged(object sender, EventArgs e)
        {
            string condition = txtFormula.Text.Trim().ToString();
            if (string.IsNullOrEmpty(condition))
            {
                dgvFormula.DataSource = dtFormula;
                return;
            }

            // Wraps '[', ']', '*' and '%' in brackets so DataView LIKE matches them literally, and
            // doubles single quotes so they cannot end the string literal; for example 50%'a
            // becomes 50[%]''a.
            StringBuilder escaped = new StringBuilder();
            foreach (char ch in condition)
            {
                if (ch == '[' || ch == ']' || ch == '*' || ch == '%') escaped.Append('[').Append(ch).Append(']');
                else if (ch == '\'') escaped.Append("''");
                else escaped.Append(ch);
            }
            condition = escaped.ToString();

            System.Data.DataView dv = new System.Data.DataView(dtFormula);
            dv.RowFilter = "FormulaCode like '%" + condition + "%' or FormulaName  like '%" + condition + "%' ";
            dgvFormula.DataSource = dv;
        }

        private void dgvFormula_SelectionChanged(object sender, EventArgs e)
        {
            AutoScale.Model.FormulaEntryParamModel model = new AutoScale.Model.FormulaEntryParamModel();
            //清空
            txtFormulaCode.Clear();

            if (dgvFormula.SelectedRows.Count > 0)
            {
                // The hidden columns carry what saving needs: the GUID goes to txtFormulaCode.Tag
                // and the total weight to txtBatch.Tag.
                model.MFormulaGUID = dgvFormula.SelectedRows[0].Cells["FGUID"].Value.ToString();
                model.FormulaCode = dgvFormula.SelectedRows[0].Cells["FormulaCode"].Value.ToString();
                model.FormulaVersion = dgvFormula.SelectedRows[0].Cells["FormulaVersion"].Value.ToString();
                txtBatch.Tag = dgvFormula.SelectedRows[0].Cells["MaterialTotalWeight"].Value.ToString();

                txtFormulaCodeA.Text = dgvFormula.SelectedRows[0].Cells["FormulaCodeA"].Value.ToString();
                txtFormulaCodeA.Tag = dgvFormula.SelectedRows[0].Cells["GUIDA"].Value.ToString();
            }

            txtFormulaCode.Tag = model.MFormulaGUID;
            // Product number is code plus version joined with no separator, e.g. code F01 and
            // version 2 give F012. btnSave_Click uses this text as ProductNo and for the
            // micro-material check.
            txtFormulaCode.Text = model.FormulaCode + model.FormulaVersion;
            try
            {
                AutoScale.BLL.Forms.B_WorkOrder bll = new BLL.Forms.B_WorkOrder();
                dgvFormulaEntry.AutoGenerateColumns = false;
                dgvFormulaEntry.DataSource = bll.GetFormulaEntry(model.MFormulaGUID);

                // Leaves no entry row highlighted after rebinding.
                dgvFormulaEntry.ClearSelection();

                dgvFormulaEntryA.AutoGenerateColumns = false;
                // The linked formula's entries are looked up by the GUIDA value stored in the Tag
                // a few lines above.
                dgvFormulaEntryA.DataSource = bll.GetFormulaEntry(txtFormulaCodeA.Tag.ToString());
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
                Common.Mtd mtd = new Common.Mtd();
                // Checks run in order: positive batch count, then micro-material, then at least
                // one entry row. Each message comes from dtLang by ControlName, with the Chinese
                // text as fallback when no row matches.
                if (!mtd.isPosNum(txtBatch.Text.Trim().ToString()))
                {
                    System.Data.DataRow[] drs = dtLang.Select("ControlName='W0120'");
                    string message = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "批数格式必须为数字格式";
                    MessageBox.Show(message);
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                    return;
                }

                BLL.Forms.B_WorkOrder bll = new BLL.Forms.B_WorkOrder();
                // The micro-material rule applies when FunctionType is not 3. For FunctionType 3
                // it applies only on MachineType 99 with MSBucket set.
                if (!bll.OneMicroMaterialatLeast(txtFormulaCode.Text.Trim()) &&
                    (Common.Mtd.FunctionType != 3 || (Common.Mtd.MachineType == 99 && Common.Mtd.FunctionType == 3 && Common.Mtd.MSBucket)))
                {
                    System.Data.DataRow[] drs = dtLang.Select("ControlName='W0753'");
                    string message = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "配方中至少包含一个微磅原料";
                    MessageBox.Show(message);
                    txtBatch.Focus();
                    txtBatch.SelectAll();
                    return;
                }

                if (dgvFormulaEntry.RowCount == 0)
                {
                    System.Data.DataRow[] drs = dtLang.Select("ControlName='W0973'");
                    string message = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "配方中至少包含一种原料";
                    MessageBox.Show(message);
                    return;
                }

                // Entry weights are in grams, so dividing by 1000 gives kilograms; in the
                // FunctionType 3 / MachineType 99 case they are already kilograms, so the divisor
                // is 1.
                decimal convertCoefficient = 1000; //转换系数
                if (Common.Mtd.FunctionType == 3 && Common.Mtd.MachineType == 99) convertCoefficient = 1;
                decimal? weight;
                decimal batch;
                AutoScale.Model.WorkOrderModel model;
                // One order per entry row, each weighted from that row alone: batch 3 with a 250.5
                // g row gives 751.5 / 1000 = 0.7515. The machine code comes from the hidden
                // MachineCode2 column.
                if (Common.Mtd.FunctionType == 2)  //投料机型，每个桶次作为一个工单
                {
                    foreach (System.Windows.Forms.DataGridViewRow entityrow in dgvFormulaEntry.Rows)
                    {
                        model = new AutoScale.Model.WorkOrderModel();
                        model.FormDate2 = this.dtpDate.Value.Date;
                        model.ProductNo = txtFormulaCode.Text.Trim();
                        model.FormulaGUID = txtFormulaCode.Tag.ToString();
                        model.OrderBatchNum = int.Parse(this.txtBatch.Text.Trim());
                        batch = model.OrderBatchNum ?? decimal.Zero;   //?? 操作符，如果类型为 null，则为操作符提供要使用的预设值
                        weight = batch * decimal.Parse(entityrow.Cells["MaterialWeight"].Value.ToString());
                        model.OrderWeight = weight / convertCoefficient;   //convertCoefficient转换系数（kg转化为g除以1000，为了计算方便用钱一位）
                        model.MachineID = int.Parse(Common.Mtd.MachineID);
                        model.MachineCode = int.Parse(entityrow.Cells["MachineCode2"].Value.ToString());
                        model.Authority = "B";
                        model.FormulaGUIDA = txtFormulaCodeA.Tag.ToString();
                        bll.AddWorkOrder(model);

                        if (EndParmAddWorkOrder != null) EndParmAddWorkOrder(model.MachineCode);
                    }
                }
                else  //秤机型，每个配方作为一个工单
                {

                    // One order for the whole formula from its total weight in txtBatch.Tag: batch
                    // 2 with a 1200 g total gives 2.4. MachineCode reuses the local MachineID.
                    model = new AutoScale.Model.WorkOrderModel();
                    model.FormDate2 = this.dtpDate.Value.Date;
                    model.ProductNo = txtFormulaCode.Text.Trim();
                    model.FormulaGUID = txtFormulaCode.Tag.ToString();
                    model.OrderBatchNum = int.Parse(this.txtBatch.Text.Trim());
                    batch = model.OrderBatchNum ?? decimal.Zero;
                    weight = batch * decimal.Parse(txtBatch.Tag.ToString());
                    model.OrderWeight = weight / convertCoefficient;
                    model.MachineID = int.Parse(Common.Mtd.MachineID);
                    model.MachineCode = int.Parse(Common.Mtd.MachineID);
                    model.Authority = "B";
                    model.FormulaGUIDA = txtFormulaCodeA.Tag.ToString();
                    bll.AddWorkOrder(model);
                }

                // Raised once, after every order for this save has been added.
                if (EndAddWorkOrder != null) EndAddWorkOrder();

                // The batch box is cleared, so a further save fails the number check until a count
                // is entered again. Setting DialogResult closes a modally shown form; unchecking
                // cbClose keeps it open.
                txtBatch.Clear();
                if (cbClose.Checked) this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbFormulaGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindFormula();
        }

        private void cmb1_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindFormula();
        }
        #endregion
    }
}
