using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 原料主档 (菜单 M046): 列出原料, 新增 (frm_MaterialAndBucket_Add), 修改后存档, 删除未被料桶及未完成工单使用的原料
    /// </summary>
    public partial class frm_Material : FrmTemp1
    {
        B_MaterialAndBucket bll = new B_MaterialAndBucket();
        DataTable dtPN = new DataTable();

        public frm_Material()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_Material_Load(object sender, EventArgs e)
        {
            fromInitialize();
            bindDGV();
        }

        private void bindDGV()
        {
            try
            {
                dtPN = bll.GetMaterials();
                dgvPN.DataSource = dtPN;
                if (dgvPN.Columns.Contains("id")) dgvPN.Columns["id"].Visible = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            frm_MaterialAndBucket_Add frm = new frm_MaterialAndBucket_Add();
            frm.EndAddPart += new frm_MaterialAndBucket_Add.PopEventArgs(bindDGV);
            frm.ShowDialog();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgvPN.SelectedRows.Count == 0) return;
            try
            {
                string partNo = dgvPN.SelectedRows[0].Cells["PartNo"].Value.ToString();
                // 料桶或未完成工单在用的原料不能删除; 删除在存档时写入
                if (bll.CanBeDelete(partNo))
                    ((DataRowView)dgvPN.SelectedRows[0].DataBoundItem).Row.Delete();
                else
                    MessageBox.Show("原料 " + partNo + " 使用中, 不能删除");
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
                dgvPN.EndEdit();
                foreach (DataRow row in dtPN.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row["PartNo"].ToString().Trim() == "")
                    {
                        MessageBox.Show("料号不能为空");
                        return;
                    }
                }
                bll.SaveParts(dtPN, dgvPN);
                bindDGV();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private Button btnAdd, btnDelete, btnSave;
        private DataGridView dgvPN;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.btnAdd = new Button { Name = "btnAdd", Text = "新增" };
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnDelete = new Button { Name = "btnDelete", Text = "删除" };
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.btnSave = new Button { Name = "btnSave", Text = "保存" };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.pnlTop.Controls.AddRange(new Control[] { this.btnAdd, this.btnDelete, this.btnSave });
            this.dgvPN = new DataGridView { Name = "dgvPN", Dock = DockStyle.Fill, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvPN);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(900, 500);
            this.Name = "frm_Material";
            this.Text = "原料";
            this.Load += new EventHandler(this.frm_Material_Load);
        }
        #endregion
    }
}
