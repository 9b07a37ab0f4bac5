using System;
using System.Windows.Forms;
using UserAuthority.BLL;

namespace UserAuthority.FormsStyle2
{
    /// <summary>
    /// 用户维护: 新增、修改昵称/重设密码、删除; 按钮按 M038 的权限 (A/S/D) 启用
    /// </summary>
    public partial class frm_User : Form
    {
        B_User bu = new B_User();

        public frm_User()
        {
            InitializeComponent();
        }

        private void frm_User_Load(object sender, EventArgs e)
        {
            try
            {
                new B_Api().SetFormAuthCheck(this, "M038");
                BindUsers();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BindUsers()
        {
            dgv1.AutoGenerateColumns = false;
            dgv1.DataSource = bu.GetUsers();
        }

        private void dgv1_SelectionChanged(object sender, EventArgs e)
        {
            if (dgv1.SelectedRows.Count == 0) return;
            txtUserName.Text = dgv1.SelectedRows[0].Cells["UserName"].Value.ToString();
            txtNickName.Text = dgv1.SelectedRows[0].Cells["NickName"].Value.ToString();
            txtPassword.Clear();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtUserName.Text.Trim() == "" || txtPassword.Text == "")
                {
                    MessageBox.Show("请输入用户名及密码");
                    return;
                }
                bu.AddUser(txtUserName.Text.Trim(), txtNickName.Text.Trim(), txtPassword.Text);
                BindUsers();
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
                bu.UpdateUser(txtUserName.Text.Trim(), txtNickName.Text.Trim(), txtPassword.Text);
                BindUsers();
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
                bu.DeleteUser(txtUserName.Text.Trim());
                BindUsers();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
