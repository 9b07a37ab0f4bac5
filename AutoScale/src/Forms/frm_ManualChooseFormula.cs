/*
 * Lets the user pick a formula and then one of its entries, and passes that entry's parameters to
 * whoever subscribes to FormulaChoosed. On load, the group combo is filled and the formula grid is
 * bound. Changing the group reloads the formulas. Typing in the text box filters them by code
 * through a DataView over dtFormula. Selecting a formula loads its entries, sorted by bucket.
 * Double-clicking an entry builds a FormulaEntryParamModel from that row and the selected formula,
 * raises the event and sets DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using Common;

namespace AutoScale.Forms
{
    public partial class frm_ManualChooseFormula : AutoScale.Forms.frmTemplates.FrmTemp1
    {
        B_Formula Bfa = new B_Formula();
        /// <summary>
        /// Holds the last formula table loaded by BindFormula; the code filter in
        /// txtFormula_TextChanged always builds its view over this table.
        /// </summary>
        DataTable dtFormula = new DataTable();

        public delegate void PopEventArgs(FormulaEntryParamModel fe);

        /// <summary>
        /// Raised only from the entry grid's double-click; with no subscriber the form stays open
        /// and nothing is returned.
        /// </summary>
        public event PopEventArgs FormulaChoosed;

        public frm_ManualChooseFormula()
        {
            InitializeComponent();
            // Styling and sizing run only at run time, so the designer is not affected by them.
            if (!this.DesignMode)
            {
                showStyle(this.Controls);
                SetFormSize();
            }
        }
        private void frm_ManualChooseFormula_Load(object sender, EventArgs e)
        {
            fromInitialize();
            string UseAB = string.Empty;
            // When A/B mode is on, user groups LEVEL-1A, LEVEL-2A and LEVEL-3A (any letter case)
            // map to "A" and every other group maps to "B"; with the mode off, an empty string is
            // passed.
            if (Mtd.IsUseAB)
                UseAB = (global::UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-1A" || global::UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-2A" || global::UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-3A") ? "A" : "B";
            // Setting DataSource can raise SelectedIndexChanged, which already calls BindFormula;
            // the explicit call below makes sure the grid is loaded either way.
            cmbFormulaGroup.DataSource = Bfa.GetFormulaGroup(true, UseAB);
            cmbFormulaGroup.ValueMember = "GroupNo";
            cmbFormulaGroup.DisplayMember = "GroupNo";
            BindFormula();
            SetLanguage();
            if (Mtd.MeterDigits == 4)
            {
                MaterialWeight.DefaultCellStyle.Format = "0.0.";
                Speed2.DefaultCellStyle.Format = "0.0.";
                Speed3.DefaultCellStyle.Format = "0.0.";
                Inching.DefaultCellStyle.Format = "0.0.";
                DropDiff.DefaultCellStyle.Format = "0.0.";
                Tolerance.DefaultCellStyle.Format = "0.0.";
            }
        }

        private void BindFormula()
        {
            try
            {
                B_Formula bfa = new B_Formula();
                dgvFormula.AutoGenerateColumns = false;
                // Only an index above 0 sends the chosen group; index 0, or an empty list, loads
                // with an empty group string.
                if (cmbFormulaGroup.Items.Count > 0 && cmbFormulaGroup.SelectedIndex > 0)
                    dtFormula = bfa.GetFormula(cmbFormulaGroup.SelectedValue.ToString(), null);
                else
                    dtFormula = bfa.GetFormula("", null);
                dgvFormula.DataSource = dtFormula;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvFormula_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                FormulaEntryParamModel fem = new FormulaEntryParamModel();
                // With no selected row the model stays empty, yet the entry query still runs and
                // rebinds the grid.
                if (dgvFormula.SelectedRows.Count > 0)
                {
                    fem.MFormulaGUID = dgvFormula.SelectedRows[0].Cells["FGUID"].Value.ToString();
                    fem.FormulaCode = dgvFormula.SelectedRows[0].Cells["FormulaCode"].Value.ToString();
                    fem.FormulaVersion = dgvFormula.SelectedRows[0].Cells["FormulaVersion"].Value.ToString();
                }
                B_Formula bfa = new B_Formula();
                dgvFormulaEntry.AutoGenerateColumns = false;
                DataTable dt= bfa.GetFormulaEntryParam(fem);

                // Select returns a separate DataRow array, so removing rows from the table inside
                // this loop does not disturb the enumeration.
                foreach (DataRow dr in dt.Select(" BucketNo = '0' "))
                {
                    dt.Rows.Remove(dr); //去除0号位
                } 
                dgvFormulaEntry.DataSource = dt;
                // BucketNo's SortMode is Programmatic, which is what allows this call to sort the
                // bound grid.
                dgvFormulaEntry.Sort(this.dgvFormulaEntry.Columns["BucketNo"], ListSortDirection.Ascending);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtFormula_TextChanged(object sender, EventArgs e)
        {
            string formulaCode = txtFormula.Text.Trim().ToString();
            if (string.IsNullOrEmpty(formulaCode))
            {
                // Clearing the box rebinds the unfiltered table.
                dgvFormula.DataSource = dtFormula;
            }
            else
            {
                DataView dataView = new DataView(dtFormula);
                // The code is matched anywhere in FormulaCode; for example, typing 10% becomes the
                // filter FormulaCode like '%10[%]%'.
                dataView.RowFilter = "FormulaCode like '%" + EscapeLikeValue(formulaCode) + "%'";
                dgvFormula.DataSource = dataView;
            }
        }

        /// <summary>
        /// Brackets each wildcard or bracket character so it matches literally, and doubles single
        /// quotes so the filter string stays well formed; for example, O'K becomes O''K.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private void dgvFormulaEntry_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (dgvFormulaEntry.SelectedRows.Count > 0)
                {
                    FormulaEntryParamModel fe = new FormulaEntryParamModel();
                    fe.ParamID = int.Parse(dgvFormulaEntry.SelectedRows[0].Cells["ParamID"].Value.ToString());
                    // The formula code comes from the formula grid's selected row, not from the
                    // entry row.
                    fe.FormulaCode = dgvFormula.SelectedRows[0].Cells["FormulaCode"].Value.ToString();
                    fe.BucketNo = dgvFormulaEntry.SelectedRows[0].Cells["BucketNo"].Value.ToString();
                    // MaterialNo is taken from the hidden pn column, not from the visible
                    // MaterialNo column.
                    fe.MaterialNo = dgvFormulaEntry.SelectedRows[0].Cells["pn"].Value.ToString();
                    // An empty cell, including DBNull, whose ToString is empty, becomes 0; any
                    // other text goes through decimal.Parse, and a parse failure ends in the
                    // message box below.
                    fe.MaterialWeight = string.IsNullOrEmpty(dgvFormulaEntry.SelectedRows[0].Cells["MaterialWeight"].Value.ToString()) ? 0 : decimal.Parse(dgvFormulaEntry.SelectedRows[0].Cells["MaterialWeight"].Value.ToString());
                    fe.Speed2 = string.IsNullOrEmpty(dgvFormulaEntry.SelectedRows[0].Cells["Speed2"].Value.ToString()) ? 0 : decimal.Parse(dgvFormulaEntry.SelectedRows[0].Cells["Speed2"].Value.ToString());
                    fe.Speed3 = string.IsNullOrEmpty(dgvFormulaEntry.SelectedRows[0].Cells["Speed3"].Value.ToString()) ? 0 : decimal.Parse(dgvFormulaEntry.SelectedRows[0].Cells["Speed3"].Value.ToString());
                    fe.Inching = string.IsNullOrEmpty(dgvFormulaEntry.SelectedRows[0].Cells["Inching"].Value.ToString()) ? 0 : decimal.Parse(dgvFormulaEntry.SelectedRows[0].Cells["Inching"].Value.ToString());
                    fe.DropDiff = string.IsNullOrEmpty(dgvFormulaEntry.SelectedRows[0].Cells["DropDiff"].Value.ToString()) ? 0 : decimal.Parse(dgvFormulaEntry.SelectedRows[0].Cells["DropDiff"].Value.ToString());
                    fe.Tolerance = string.IsNullOrEmpty(dgvFormulaEntry.SelectedRows[0].Cells["Tolerance"].Value.ToString()) ? 0 : decimal.Parse(dgvFormulaEntry.SelectedRows[0].Cells["Tolerance"].Value.ToString());
                    if (FormulaChoosed != null)
                    {
                        FormulaChoosed(fe);
                        // On a form shown with ShowDialog, setting OK here closes the dialog after
                        // the subscriber has handled the entry.
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cmbFormulaGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindFormula();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
