using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;
using AutoScale.Model;

namespace AutoScale.Forms
{
    /// <summary>
    /// 配方 (菜单 M075, 及不分 A/B 时的 M004): 按配方组列出配方, 新增配方, 编辑所选配方的明细 (料桶, 原料, 重量 g, 称量参数) 并存档
    /// </summary>
    public partial class frm_Formula : FrmTemp1
    {
        protected B_Formula bf = new B_Formula();
        protected DataTable dtEntry = new DataTable();
        /// <summary>
        /// 配方的 A/B 权限: 空为不分 (frm_FormulaB 按登入用户的组设定)
        /// </summary>
        protected string Authority = "";

        public frm_Formula()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_Formula_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindGroup();
        }

        protected void BindGroup()
        {
            try
            {
                cmbFormulaGroup.SelectedIndexChanged -= cmbFormulaGroup_SelectedIndexChanged;
                cmbFormulaGroup.ValueMember = "GroupNo";
                cmbFormulaGroup.DisplayMember = "GroupNo";
                cmbFormulaGroup.DataSource = bf.GetFormulaGroup(true, Authority);
                cmbFormulaGroup.SelectedIndexChanged += cmbFormulaGroup_SelectedIndexChanged;
                BindFormula();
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

        protected void BindFormula()
        {
            try
            {
                dgvFormula.DataSource = bf.GetFormula(Convert.ToString(cmbFormulaGroup.SelectedValue), Authority);
                foreach (string c in new[] { "GUID", "GUIDA" })
                    if (dgvFormula.Columns.Contains(c)) dgvFormula.Columns[c].Visible = false;
                BindEntry();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 所选配方的 GUID, 没有选中时为空
        /// </summary>
        protected string SelectedGUID
        {
            get { return dgvFormula.CurrentRow == null ? "" : Convert.ToString(dgvFormula.CurrentRow.Cells["GUID"].Value); }
        }

        private void dgvFormula_SelectionChanged(object sender, EventArgs e)
        {
            BindEntry();
        }

        protected void BindEntry()
        {
            try
            {
                dtEntry = bf.GetFormulaEntryParam(new FormulaEntryParamModel { MFormulaGUID = SelectedGUID });
                // a blank row at the end to type the next detail into (the grid adds none: on Mono its own new row
                // went into the table empty as it was entered, and the rows typed after it were lost)
                dtEntry.Rows.Add();
                dgvEntry.DataSource = dtEntry;
                foreach (string c in new[] { "EntryID", "ParamID", "PartName", "UpdateTime", "CreateTime" })
                    if (dgvEntry.Columns.Contains(c)) dgvEntry.Columns[c].ReadOnly = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A detail typed into the blank last row: another blank row for the next one
        /// </summary>
        private void dgvEntry_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == dgvEntry.Rows.Count - 1) dtEntry.Rows.Add();
        }

        /// <summary>
        /// 新增配方: 配方代码必填且不能重复, 配方组为空时取画面所选的组
        /// </summary>
        protected virtual void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtFormulaCode.Text.Trim() == "")
                {
                    MessageBox.Show("配方代码不能为空");
                    txtFormulaCode.Focus();
                    return;
                }
                FormulaModel fm = new FormulaModel
                {
                    FormulaCode = txtFormulaCode.Text.Trim(),
                    FormulaName = txtFormulaName.Text.Trim(),
                    FormulaGroupNo = txtFormulaGroupNo.Text.Trim() != "" ? txtFormulaGroupNo.Text.Trim() : Convert.ToString(cmbFormulaGroup.SelectedValue),
                    MachineCode = Common.Mtd.MachineID,
                    Authority = Authority == "" ? "B" : Authority
                };
                if (bf.isFormulaExisting(fm))
                {
                    MessageBox.Show("配方代码已存在");
                    return;
                }
                bf.AddFormula(fm);
                txtFormulaCode.Text = txtFormulaName.Text = "";
                BindGroup();
                SelectFormula(fm.FormulaCode);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected void SelectFormula(string FormulaCode)
        {
            foreach (DataGridViewRow r in dgvFormula.Rows)
                if (Convert.ToString(r.Cells["FormulaCode"].Value) == FormulaCode)
                {
                    dgvFormula.CurrentCell = r.Cells["FormulaCode"];
                    BindEntry();
                    return;
                }
        }

        /// <summary>
        /// 存档所选配方的明细: 每行须有原料, 重量须大于 0 (空白行不算明细, 不存)
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                string guid = SelectedGUID;
                if (guid == "")
                {
                    MessageBox.Show("请先选择配方");
                    return;
                }
                dgvEntry.EndEdit();
                BindingContext[dtEntry].EndCurrentEdit();
                DataRow[] blank = dtEntry.Select("ISNULL(MaterialNo, '') = '' AND MaterialWeight IS NULL");
                foreach (DataRow row in dtEntry.Rows)
                {
                    if (row.RowState == DataRowState.Deleted || Array.IndexOf(blank, row) >= 0) continue;
                    decimal w;
                    if (Convert.ToString(row["MaterialNo"]).Trim() == "" || !decimal.TryParse(Convert.ToString(row["MaterialWeight"]), out w) || w <= 0)
                    {
                        MessageBox.Show("明细的原料不能为空, 重量须大于 0");
                        return;
                    }
                }
                foreach (DataRow row in blank) row.Delete();
                string code = Convert.ToString(dgvFormula.CurrentRow.Cells["FormulaCode"].Value);
                bf.SaveFormulaEntries(guid, dtEntry);
                BindFormula();
                SelectFormula(code);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        protected FlowLayoutPanel pnlTop;
        protected ComboBox cmbFormulaGroup;
        protected TextBox txtFormulaCode, txtFormulaName, txtFormulaGroupNo;
        protected Button btnAdd, btnSave;
        protected DataGridView dgvFormula, dgvEntry;
        private SplitContainer split;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.cmbFormulaGroup = new ComboBox { Name = "cmbFormulaGroup", DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            this.txtFormulaCode = new TextBox { Name = "txtFormulaCode", Width = 120 };
            this.txtFormulaName = new TextBox { Name = "txtFormulaName", Width = 160 };
            this.txtFormulaGroupNo = new TextBox { Name = "txtFormulaGroupNo", Width = 100 };
            this.btnAdd = new Button { Name = "btnAdd", Text = "新增配方" };
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnSave = new Button { Name = "btnSave", Text = "保存明细" };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.pnlTop.Controls.AddRange(new Control[] {
                new Label { Name = "lblFormulaGroup", Text = "配方组", AutoSize = true }, this.cmbFormulaGroup,
                new Label { Name = "lblFormulaCode", Text = "配方代码", AutoSize = true }, this.txtFormulaCode,
                new Label { Name = "lblFormulaName", Text = "配方名称", AutoSize = true }, this.txtFormulaName,
                new Label { Name = "lblFormulaGroupNo", Text = "新配方组", AutoSize = true }, this.txtFormulaGroupNo,
                this.btnAdd, this.btnSave });
            this.dgvFormula = new DataGridView { Name = "dgvFormula", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.dgvFormula.SelectionChanged += new EventHandler(this.dgvFormula_SelectionChanged);
            this.dgvEntry = new DataGridView { Name = "dgvEntry", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.dgvEntry.CellValueChanged += new DataGridViewCellEventHandler(this.dgvEntry_CellValueChanged);
            this.split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, Name = "split" };
            this.split.Panel1.Controls.Add(this.dgvFormula);
            this.split.Panel2.Controls.Add(this.dgvEntry);
            this.Controls.Add(this.split);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Name = "frm_Formula";
            this.Text = "配方";
            this.Load += new EventHandler(this.frm_Formula_Load);
        }
        #endregion
    }
}
