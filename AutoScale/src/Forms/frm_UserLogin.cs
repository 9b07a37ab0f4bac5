using System;
using System.Windows.Forms;

namespace AutoScale.Forms
{
    /// <summary>
    /// 登录 (旧菜单 ucMenu 的 mLogin): UserAuthority 的登录画面 (FormsStyle2.frm_Login, 菜单 M032 同),
    /// 登录成功 (以 OK 关闭) 后触发 AfterLogin
    /// </summary>
    public class frm_UserLogin : UserAuthority.FormsStyle2.frm_Login
    {
        public delegate void PopEventArgs();
        public event PopEventArgs AfterLogin;

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult == DialogResult.OK && AfterLogin != null) AfterLogin();
        }
    }

    /// <summary>
    /// 改密码 (旧菜单 ucMenu 的 mPassword): UserAuthority 的改密码画面 (菜单 M022 同)
    /// </summary>
    public class frm_ChangePassword : UserAuthority.FormsStyle2.frm_UserChangePassword
    {
    }

    /// <summary>
    /// 数据库清理 (旧菜单 ucMenu 的 mDataBaseClean): 003 的 DBDataClear (菜单 M050 同), 用程序的语言
    /// </summary>
    public class frm_DataBaseClean : DBDataClear.DBDataClear
    {
        public frm_DataBaseClean() : base(Common.Mtd.Language)
        {
        }
    }
}
