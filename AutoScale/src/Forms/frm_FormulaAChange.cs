/*
 * Lets the user replace the linked formula code of one formula. Load shows the current codes and
 * fills the combo box from GetFormulaCodeA, and each selection there loads that formula's entry
 * parameters into the grid for preview. Save copies the selected code into the passed-in model,
 * persists it, raises EndChangeFormula with the formula code, then closes with OK if the checkbox
 * is ticked.
 */
using AutoScale.Forms.frmTemplates;
using AutoScale.Model;
using System;
using System.Windows.Forms;
namespace AutoScale.Forms
{
    public partial class frm_FormulaAChange : FrmTemp1
    {
        public frm_FormulaAChange(FormulaModel _fm)
        {
            InitializeComponent();
            // Field initializers run before this body, so the default model is replaced by the
            // caller's instance; Save changes that same object.
            this._fm = _fm;
        }
        FormulaModel _fm = new FormulaModel();
        BLL.Forms.B_Formula bf = new BLL.Forms.B_Formula();
        public delegate void PopEventArgs(string FormulaCode);//定义的委托，参数用括号括起来
        public event PopEventArgs EndChangeFormula;
        private void frm_FormulaAChange_Load(object sender, EventArgs e)
        {
            try
            {
                this.txtFormulaCode.Text = _fm.FormulaCode;
                this.txtFormulaCodeA.Text = _fm.FormulaCodeA;

                BLL.Forms.B_Formula _bf = new BLL.Forms.B_Formula();
                this.cmbNFormulaCodeA.ValueMember = "FormulaCode";
                this.cmbNFormulaCodeA.DisplayMember = "FormulaCode";
                this.cmbNFormulaCodeA.DataSource = _bf.GetFormulaCodeA();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbNFormulaA_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With an empty list there is no selected value to read.
                if (this.cmbNFormulaCodeA.Items.Count > 0)
                {
                    System.Data.DataTable dt = new System.Data.DataTable();
                    string FormulaCode = this.cmbNFormulaCodeA.SelectedValue.ToString();
                    dt = this.bf.GetFormulaEntryParams(FormulaCode);
                    // Keeps the grid to the designer columns, matched to table columns by
                    // DataPropertyName.
                    this.dgvFormulaEntry.AutoGenerateColumns = false;
                    this.dgvFormulaEntry.DataSource = dt;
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
                // With an empty list, the original FormulaCodeA is saved unchanged.
                if (this.cmbNFormulaCodeA.Items.Count > 0)
                    this._fm.FormulaCodeA = this.cmbNFormulaCodeA.SelectedValue.ToString();

                this.bf.UpdataFormulaCodeA(this._fm);

                if (EndChangeFormula != null) EndChangeFormula(this._fm.FormulaCode);

                this.cmbNFormulaCodeA.Focus();
                // Setting DialogResult closes the form.
                if (this.cbClose.Checked) this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }




    }
}
