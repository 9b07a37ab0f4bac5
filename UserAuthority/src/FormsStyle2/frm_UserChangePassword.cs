using System;
using System.Windows.Forms;
using UserAuthority.BLL;

namespace UserAuthority.FormsStyle2
{
    /// <summary>
    /// 当前用户修改密码; 旧密码不对或两次新密码不同时不改
    /// </summary>
    public partial class frm_UserChangePassword : Form
    {
        public frm_UserChangePassword()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtNew.Text != txtConfirm.Text)
                {
                    MessageBox.Show("两次输入的新密码不一致");
                    return;
                }
                if (!new B_User().ChangePassword(txtOld.Text, txtNew.Text))
                {
                    MessageBox.Show("未登录或旧密码错误");
                    return;
                }
                MessageBox.Show("密码已修改");
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
