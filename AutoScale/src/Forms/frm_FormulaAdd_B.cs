/*
 * Adds a formula with authority "B". On load it fills the group list, applies the language texts
 * and lists the formulas that can be linked. Choosing a linked formula shows that formula's entry
 * parameters in the read-only grid. Saving fills the shared FormulaModel from the inputs and
 * checks the code: it must not be empty, must pass isRegularWords and must not already exist. It
 * then stores the formula, raises EndAddFormula with the new code and closes with OK only when
 * "save and close" is checked. Each message text is looked up in dtLang by ControlName, with a
 * built-in Chinese text if no row matches.
 */
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;
using AutoScale.Model;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AutoScale.Forms
{
    public partial class frm_FormulaAdd_B : FrmTemp1
    {
        public frm_FormulaAdd_B()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the group number that the Load handler selects in the group combo box.
        /// </summary>
        public frm_FormulaAdd_B(string _FormulaGroupNo)
        {
            InitializeComponent();
            FormulaGroupNo = _FormulaGroupNo;
        }

        public delegate void PopEventArgs(string s);

        public event PopEventArgs EndAddFormula;

        B_Formula bf = new B_Formula();

        DataTable dtFormulaEntry = new DataTable();

        /// <summary>
        /// Filled on every save and kept between saves, so a field the save does not set again
        /// keeps its earlier value.
        /// </summary>
        FormulaModel fm = new FormulaModel();

        string FormulaGroupNo = "";

        private void frm_FormulaAdd_B_Load(object sender, EventArgs e)
        {
            cmbFormulaGroup.DataSource = bf.GetFormulaGroup(true, "B");
            cmbFormulaGroup.ValueMember = "GroupNo";
            cmbFormulaGroup.DisplayMember = "GroupNo";
            cmbFormulaGroup.SelectedValue = FormulaGroupNo;
            SetLanguage();
            BindFormulaA();

            // The group is selected again after SetLanguage and BindFormulaA, so it is the last
            // selection made before the form is shown.
            cmbFormulaGroup.SelectedValue = FormulaGroupNo;
        }

        /// <summary>
        /// The value and display members are set before DataSource, so they are already in place
        /// when the bound list fills and the selection handler reads SelectedValue.
        /// </summary>
        public void BindFormulaA()
        {
            cbFormulaA.ValueMember = "FormulaCode";
            cbFormulaA.DisplayMember = "FormulaName";
            cbFormulaA.DataSource = bf.GetFormulaCodeA();
        }

        private void cbFormulaA_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With an empty list there is no selected value, so the grid is left as it was.
                if (cbFormulaA.Items.Count > 0)
                {
                    string FormulaCodeA = cbFormulaA.SelectedValue.ToString();
                    dtFormulaEntry = bf.GetFormulaEntryParams(FormulaCodeA);
                    dgvFormulaEntry.AutoGenerateColumns = false;
                    dgvFormulaEntry.DataSource = dtFormulaEntry;
                }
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
                // If the group list is empty, fm keeps the group number from an earlier save, or
                // null on the first save.
                if (cmbFormulaGroup.Items.Count > 0)
                    fm.FormulaGroupNo = cmbFormulaGroup.SelectedValue.ToString();

                fm.FormulaCode = txtFormulaCode.Text.Trim();
                fm.FormulaName = txtFormulaName.Text.Trim();
                fm.MachineCode = Common.Mtd.MachineID;
                fm.Authority = "B";
                fm.FormulaCodeA = cbFormulaA.SelectedValue.ToString();

                if (string.IsNullOrEmpty(fm.FormulaCode))
                {
                    DataRow[] drSingle = dtLang.Select("ControlName='W0055'");
                    string row = (drSingle.Length > 0) ? drSingle[0]["ControlText"].ToString() : "请输入配方编号";
                    MessageBox.Show(row);

                    txtFormulaCode.Focus();
                    txtFormulaCode.SelectAll();
                    return;
                }

                if (!(new Common.Mtd().isRegularWords(fm.FormulaCode)))
                {
                    DataRow[] drSingle = dtLang.Select("ControlName='W0820'");
                    string row = (drSingle.Length > 0) ? drSingle[0]["ControlText"].ToString() : "配方编号只能包含字母、数字、中线和下划线且必须以字母或数字开头";
                    MessageBox.Show(row);

                    txtFormulaCode.Focus();
                    txtFormulaCode.SelectAll();
                    return;
                }

                B_Formula bf = new B_Formula();
                //检测配方是否已经存在
                if (bf.isFormulaExisting(fm))
                {
                    DataRow[] drSingle = dtLang.Select("ControlName='W0056'");
                    string row = (drSingle.Length > 0) ? drSingle[0]["ControlText"].ToString() : "该配方编号已存在,无法重复增加!";
                    MessageBox.Show(row);

                    txtFormulaCode.Focus();
                    txtFormulaCode.SelectAll();
                    return;
                }

                bf.AddFormula(fm);

                // Subscribers get the saved code before the code box is cleared.
                if (EndAddFormula != null)
                    EndAddFormula(fm.FormulaCode);

                // Only the code is cleared, so the form is ready for another formula with the same
                // group, name and linked formula.
                txtFormulaCode.Clear();
                txtFormulaCode.Focus();
                // Setting DialogResult closes the dialog; when the box is unchecked, the form
                // stays open.
                if (cbClose.Checked == true)
                    this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
