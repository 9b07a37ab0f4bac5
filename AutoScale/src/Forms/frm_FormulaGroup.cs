using System;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 配方组 (菜单 M043): 列出配方组及组内的配方, 把所选配方改到另一组 (组名必填)
    /// </summary>
    public partial class frm_FormulaGroup : FrmTemp1
    {
        B_Formula bf = new B_Formula();

        public frm_FormulaGroup()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_FormulaGroup_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindGroup();
        }

        private void BindGroup()
        {
            try
            {
                dgvGroup.DataSource = bf.GetFormulaGroup(false, "");
                BindFormula();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BindFormula()
        {
            try
            {
                string group = dgvGroup.CurrentRow == null ? null : Convert.ToString(dgvGroup.CurrentRow.Cells["GroupNo"].Value);
                dgvFormula.DataSource = group == null ? null : bf.GetFormula(group, "");
                foreach (string c in new[] { "GUID", "GUIDA" })
                    if (dgvFormula.Columns.Contains(c)) dgvFormula.Columns[c].Visible = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvGroup_SelectionChanged(object sender, EventArgs e)
        {
            BindFormula();
        }

        private void btnMove_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFormula.CurrentRow == null)
                {
                    MessageBox.Show("请先选择配方");
                    return;
                }
                if (txtGroupNo.Text.Trim() == "")
                {
                    MessageBox.Show("配方组不能为空");
                    txtGroupNo.Focus();
                    return;
                }
                bf.UpdateFormulaGroup(Convert.ToString(dgvFormula.CurrentRow.Cells["FormulaCode"].Value), txtGroupNo.Text.Trim());
                BindGroup();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private TextBox txtGroupNo;
        private Button btnMove;
        private DataGridView dgvGroup, dgvFormula;
        private SplitContainer split;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.txtGroupNo = new TextBox { Name = "txtGroupNo", Width = 120 };
            this.btnMove = new Button { Name = "btnMove", Text = "改到此组", AutoSize = true };
            this.btnMove.Click += new EventHandler(this.btnMove_Click);
            this.pnlTop.Controls.AddRange(new Control[] { new Label { Name = "lblGroupNo", Text = "配方组", AutoSize = true }, this.txtGroupNo, this.btnMove });
            this.dgvGroup = new DataGridView { Name = "dgvGroup", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.dgvGroup.SelectionChanged += new EventHandler(this.dgvGroup_SelectionChanged);
            this.dgvFormula = new DataGridView { Name = "dgvFormula", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.split = new SplitContainer { Dock = DockStyle.Fill, Name = "split", SplitterDistance = 200 };
            this.split.Panel1.Controls.Add(this.dgvGroup);
            this.split.Panel2.Controls.Add(this.dgvFormula);
            this.Controls.Add(this.split);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(900, 500);
            this.Name = "frm_FormulaGroup";
            this.Text = "配方组";
            this.Load += new EventHandler(this.frm_FormulaGroup_Load);
        }
        #endregion
    }
}
