using System;
using System.Windows.Forms;
using AutoScale.Model;

namespace AutoScale.Forms
{
    /// <summary>
    /// A/B 配方 (菜单 M004, SwitchSystem.ini IsUseAB=Y): 只列出登入用户的组可见的配方 (LEVEL-1A/2A/3A 为 A, 其他为 B);
    /// A 组以配方代码新增 A 配方 (同 frm_Formula), B 组新增用 frm_FormulaAdd_B (关联一个 A 配方), 改关联的 A 配方用 frm_FormulaAChange
    /// </summary>
    public class frm_FormulaB : frm_Formula
    {
        private Button btnChangeA;

        public frm_FormulaB()
        {
            string group = (UserAuthority.Common.Mtd.UserGroupNo ?? "").ToUpper();
            Authority = (group == "LEVEL-1A" || group == "LEVEL-2A" || group == "LEVEL-3A") ? "A" : "B";
            txtFormulaCode.Visible = txtFormulaName.Visible = txtFormulaGroupNo.Visible = Authority == "A";
            btnChangeA = new Button { Name = "btnChangeA", Text = "更改A配方" };
            btnChangeA.Click += new EventHandler(btnChangeA_Click);
            pnlTop.Controls.Add(btnChangeA);
            this.Name = "frm_FormulaB";
        }

        protected override void btnAdd_Click(object sender, EventArgs e)
        {
            if (Authority == "A")
            {
                base.btnAdd_Click(sender, e);
                return;
            }
            frm_FormulaAdd_B frm = new frm_FormulaAdd_B(Convert.ToString(cmbFormulaGroup.SelectedValue));
            frm.EndAddFormula += (code) => { BindGroup(); SelectFormula(code); };
            frm.ShowDialog();
        }

        private void btnChangeA_Click(object sender, EventArgs e)
        {
            if (dgvFormula.CurrentRow == null) return;
            FormulaModel fm = new FormulaModel
            {
                FormulaCode = Convert.ToString(dgvFormula.CurrentRow.Cells["FormulaCode"].Value),
                FormulaCodeA = Convert.ToString(dgvFormula.CurrentRow.Cells["FormulaCodeA"].Value)
            };
            frm_FormulaAChange frm = new frm_FormulaAChange(fm);
            frm.EndChangeFormula += (code) => { BindFormula(); SelectFormula(code); };
            frm.ShowDialog();
        }
    }
}
