using System;
using System.Windows.Forms;
using UserAuthority.BLL;

namespace UserAuthority.FormsStyle2
{
    /// <summary>
    /// 用户群组维护: 新增、改名、删除 (连同其权限及用户适配); 按钮按 M034 的权限 (A/S/D) 启用
    /// </summary>
    public partial class frm_UserGroup : Form
    {
        B_User bu = new B_User();

        public frm_UserGroup()
        {
            InitializeComponent();
        }

        private void frm_UserGroup_Load(object sender, EventArgs e)
        {
            try
            {
                new B_Api().SetFormAuthCheck(this, "M034");
                BindGroups();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BindGroups()
        {
            dgv1.AutoGenerateColumns = false;
            dgv1.DataSource = bu.GetGroups();
        }

        private void dgv1_SelectionChanged(object sender, EventArgs e)
        {
            if (dgv1.SelectedRows.Count == 0) return;
            txtGroupNo.Text = dgv1.SelectedRows[0].Cells["GroupNo"].Value.ToString();
            txtGroupName.Text = dgv1.SelectedRows[0].Cells["GroupName"].Value.ToString();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtGroupNo.Text.Trim() == "")
                {
                    MessageBox.Show("请输入群组编号");
                    return;
                }
                bu.AddGroup(txtGroupNo.Text.Trim(), txtGroupName.Text.Trim());
                BindGroups();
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
                bu.UpdateGroup(txtGroupNo.Text.Trim(), txtGroupName.Text.Trim());
                BindGroups();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定删除？", "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            try
            {
                bu.DeleteGroup(txtGroupNo.Text.Trim());
                BindGroups();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
