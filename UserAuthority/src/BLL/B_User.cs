using System.Collections.Generic;
using System.Data;
using UserAuthority.Common;
using UserAuthority.DAL;
using UserAuthority.Model;

namespace UserAuthority.BLL
{
    /// <summary>
    /// 用户、群组、适配及群组授权的维护 (FormsStyle2 各窗体用)
    /// </summary>
    public class B_User
    {
        private D_User dal = new D_User();
        private D_Api dalApi = new D_Api();

        /// <summary>
        /// 修改当前用户密码; 未登录或旧密码不对时不改, 返回 false
        /// </summary>
        public bool ChangePassword(string pOldPassword, string pNewPassword)
        {
            if (string.IsNullOrEmpty(Mtd.UserName)) return false;
            DataTable dt = dal.GetUser(Mtd.UserName);
            if (dt.Rows.Count == 0 || dt.Rows[0]["Password"].ToString() != B_Api.EncryptPassword(pOldPassword)) return false;
            return dal.UpdatePassword(Mtd.UserName, B_Api.EncryptPassword(pNewPassword)) > 0;
        }

        public DataTable GetUsers() { return dal.GetUsers(); }

        public void AddUser(string pUserName, string pNickName, string pPassword)
        {
            dal.AddUser(pUserName, pNickName, B_Api.EncryptPassword(pPassword));
        }

        /// <summary>
        /// 修改昵称; 密码不为空时一并重设
        /// </summary>
        public void UpdateUser(string pUserName, string pNickName, string pPassword)
        {
            dal.UpdateNickName(pUserName, pNickName);
            if (!string.IsNullOrEmpty(pPassword))
                dal.UpdatePassword(pUserName, B_Api.EncryptPassword(pPassword));
        }

        public void DeleteUser(string pUserName) { dal.DeleteUser(pUserName); }

        public void SetFingerID(string pUserName, int? pFingerID) { dal.UpdateFingerID(pUserName, pFingerID); }

        public DataTable GetGroups() { return dal.GetGroups(); }

        public void AddGroup(string pGroupNo, string pGroupName) { dal.AddGroup(pGroupNo, pGroupName); }

        public void UpdateGroup(string pGroupNo, string pGroupName) { dal.UpdateGroup(pGroupNo, pGroupName); }

        public void DeleteGroup(string pGroupNo) { dal.DeleteGroup(pGroupNo); }

        public void SetUserGroup(string pUserName, string pGroupNo) { dal.SetUserGroup(pUserName, pGroupNo); }

        #region 群组授权
        /// <summary>
        /// 全部菜单 (编号, 上级, 当前语言文字), 含不显示的权限菜单
        /// </summary>
        public DataTable GetAllMenus() { return dalApi.GetMenus(Mtd.Language); }

        public DataTable GetMenuAuths() { return dalApi.GetMenuAuths(); }

        public DataTable GetGroupMenus(string pGroupNo) { return dalApi.GetGroupMenus(pGroupNo); }

        public DataTable GetGroupAuths(string pGroupNo) { return dalApi.GetGroupAuths(pGroupNo); }

        public void SaveGroupAuth(string pGroupNo, List<string> pMenuNos, List<AuthModel> pAuths)
        {
            dalApi.SaveGroupAuth(pGroupNo, pMenuNos, pAuths);
        }

        /// <summary>
        /// 菜单初始化: 群组得到全部菜单及权限
        /// </summary>
        public void GrantAll(string pGroupNo) { dalApi.GrantAll(pGroupNo); }
        #endregion
    }
}
