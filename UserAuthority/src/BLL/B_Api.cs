using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using UserAuthority.Common;
using UserAuthority.DAL;
using UserAuthority.FormsStyle2;
using UserAuthority.Model;

namespace UserAuthority.BLL
{
    /// <summary>
    /// 权限接口: 登录/登出, 由数据库菜单生成主窗体 (WPF) 菜单, 按当前群组的权限启用菜单及窗体按钮.
    /// 生成的菜单项及登录通知为全局 (静态), 各处 new 出的 B_Api 共用.
    /// </summary>
    public class B_Api
    {
        private D_Api dal = new D_Api();
        private D_User dalUser = new D_User();
        private D_Api.MenuClickDelegEvent menuClick;
        private static D_Api.DelegEvent formAuthCheck;
        private static D_Api.DelegEvent formAuthInit;
        /// <summary>
        /// 最近一次 GenerateMenu 生成的菜单项 (MenuItem), 按菜单编号; 存为 object, 不用 WPF 的调用 (登录/登出) 便不加载 WPF
        /// </summary>
        private static Dictionary<string, object> wpfMenus = new Dictionary<string, object>();

        /// <summary>
        /// 不生成的菜单编号 (连同其下级), 在 GenerateMenu 之前加入
        /// </summary>
        public List<string> ArrHideMenu = new List<string>();

        #region 登录
        /// <summary>
        /// 显示登录窗口; 登录成功后按新群组启用菜单并通知 SetFormAuthCheckDelegentEvent 注册的方法
        /// </summary>
        public void Login()
        {
            using (frm_Login frm = new frm_Login())
            {
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    SetAuthorityWPFMenu();
                    Raise(formAuthCheck);
                }
            }
        }

        /// <summary>
        /// 验证用户名及密码, 成功时该用户成为当前用户 (未适配群组的用户用 DEFAULT 群组)
        /// </summary>
        public bool Login(string pUserName, string pPassword)
        {
            DataTable dt = dalUser.GetUser((pUserName ?? "").Trim());
            if (dt.Rows.Count == 0 || dt.Rows[0]["Password"].ToString() != EncryptPassword(pPassword))
                return false;
            DataRow dr = dt.Rows[0];
            Mtd.UserName = dr["UserName"].ToString();
            Mtd.UserNickName = dr["NickName"].ToString();
            Mtd.UserGroupNo = dr["GroupNo"].ToString() == "" ? Mtd.DefaultGroupNo : dr["GroupNo"].ToString();
            return true;
        }

        /// <summary>
        /// 登出: 回到 DEFAULT 群组, 按其权限启用菜单并通知 SetFormAuthInitDelegentEvent 注册的方法
        /// </summary>
        public void Logout()
        {
            Mtd.UserName = "";
            Mtd.UserNickName = "";
            Mtd.UserGroupNo = Mtd.DefaultGroupNo;
            SetAuthorityWPFMenu();
            Raise(formAuthInit);
        }

        /// <summary>
        /// 密码存其 SHA-256 (十六进制小写)
        /// </summary>
        public static string EncryptPassword(string pPassword)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(pPassword ?? ""));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }
        #endregion

        #region 权限
        /// <summary>
        /// 当前群组在该菜单下持有的权限
        /// </summary>
        public List<AuthModel> GetAuthByMenuNo(string pMenuNo)
        {
            return dal.GetAuthByMenuNo(Mtd.UserGroupNo, pMenuNo).AsEnumerable()
                .Select(r => new AuthModel { MenuNo = r["MenuNo"].ToString(), AuthNo = r["AuthNo"].ToString(), AuthName = r["AuthName"].ToString() })
                .ToList();
        }

        /// <summary>
        /// 窗体中 Tag 为权限编号的控件及工具栏项, 当前群组在该菜单下持有此权限时才可用
        /// </summary>
        public void SetFormAuthCheck(System.Windows.Forms.Control pForm, string pMenuNo)
        {
            HashSet<string> auths = new HashSet<string>(GetAuthByMenuNo(pMenuNo).Select(a => a.AuthNo.Trim()));
            SetControlAuth(pForm, auths);
        }

        private void SetControlAuth(System.Windows.Forms.Control pControl, HashSet<string> pAuths)
        {
            foreach (System.Windows.Forms.Control ctl in pControl.Controls)
            {
                if (ctl.Tag is string tag && tag.Trim() != "")
                    ctl.Enabled = pAuths.Contains(tag.Trim());
                if (ctl is System.Windows.Forms.ToolStrip ts)
                {
                    foreach (System.Windows.Forms.ToolStripItem item in ts.Items)
                    {
                        if (item.Tag is string itemTag && itemTag.Trim() != "")
                            item.Enabled = pAuths.Contains(itemTag.Trim());
                    }
                }
                SetControlAuth(ctl, pAuths);
            }
        }

        /// <summary>
        /// 登录时 (Login) 通知的方法
        /// </summary>
        public void SetFormAuthCheckDelegentEvent(D_Api.DelegEvent pDeleg)
        {
            formAuthCheck -= pDeleg;
            formAuthCheck += pDeleg;
        }

        /// <summary>
        /// 登出时 (Logout) 通知的方法
        /// </summary>
        public void SetFormAuthInitDelegentEvent(D_Api.DelegEvent pDeleg)
        {
            formAuthInit -= pDeleg;
            formAuthInit += pDeleg;
        }

        private static void Raise(D_Api.DelegEvent pDeleg)
        {
            if (pDeleg != null)
                pDeleg(new string[] { Mtd.UserName, Mtd.UserNickName, Mtd.UserGroupNo });
        }
        #endregion

        #region 菜单
        /// <summary>
        /// 要显示的菜单 (按上级、顺序), 文字取 Mtd.Language; 不含 ArrHideMenu 及其下级、不显示的菜单;
        /// Enabled 为当前群组可用
        /// </summary>
        public List<MenuModel> GetMenus()
        {
            HashSet<string> allowed = new HashSet<string>(dal.GetGroupMenus(Mtd.UserGroupNo).AsEnumerable().Select(r => r["MenuNo"].ToString()));
            List<MenuModel> all = dal.GetMenus(Mtd.Language).AsEnumerable().Select(r => new MenuModel
            {
                MenuNo = r["MenuNo"].ToString(),
                ParentNo = r["ParentNo"].ToString(),
                Sort = Convert.ToInt32(r["Sort"]),
                IsShow = Convert.ToBoolean(r["IsShow"]),
                MenuText = r["MenuText"].ToString(),
                Enabled = allowed.Contains(r["MenuNo"].ToString())
            }).ToList();

            List<MenuModel> list = new List<MenuModel>();
            AddMenus(all, "", list);
            return list;
        }

        private void AddMenus(List<MenuModel> pAll, string pParentNo, List<MenuModel> pList)
        {
            foreach (MenuModel m in pAll.Where(m => m.ParentNo == pParentNo))
            {
                if (!m.IsShow || ArrHideMenu.Contains(m.MenuNo)) continue;
                pList.Add(m);
                AddMenus(pAll, m.MenuNo, pList);
            }
        }

        /// <summary>
        /// 菜单点击时调用的方法 (参数: 菜单编号, 当前群组在该菜单下的权限); 在 GenerateMenu 之前设置
        /// </summary>
        public void SetMenuClickDelegentEvent(D_Api.MenuClickDelegEvent pDeleg)
        {
            menuClick = pDeleg;
        }

        /// <summary>
        /// 由数据库菜单重建 pRoot 的菜单项 (Tag 为菜单编号)
        /// </summary>
        public void GenerateMenu(ref Menu pRoot)
        {
            pRoot.Items.Clear();
            wpfMenus.Clear();
            D_Api.MenuClickDelegEvent click = menuClick;
            foreach (MenuModel m in GetMenus())
            {
                MenuItem item = new MenuItem { Header = m.MenuText, Tag = m.MenuNo, IsEnabled = m.Enabled };
                object parent;
                if (m.ParentNo != "" && wpfMenus.TryGetValue(m.ParentNo, out parent))
                    ((MenuItem)parent).Items.Add(item);
                else
                    pRoot.Items.Add(item);
                wpfMenus[m.MenuNo] = item;

                string menuNo = m.MenuNo;
                item.Click += (s, e) =>
                {
                    // 只处理点击的菜单项本身, 不处理由下级冒泡上来的点击
                    if (e.OriginalSource != item || item.HasItems) return;
                    e.Handled = true;
                    if (click != null) click(menuNo, GetAuthByMenuNo(menuNo));
                };
            }
        }

        /// <summary>
        /// 按 Mtd.Language 重设 pRoot 下各菜单项文字
        /// </summary>
        public void MenuSetLanguage(ref Menu pRoot)
        {
            Dictionary<string, string> texts = dal.GetMenus(Mtd.Language).AsEnumerable()
                .ToDictionary(r => r["MenuNo"].ToString(), r => r["MenuText"].ToString());
            SetHeader(pRoot.Items, texts);
        }

        private void SetHeader(ItemCollection pItems, Dictionary<string, string> pTexts)
        {
            foreach (object o in pItems)
            {
                MenuItem item = o as MenuItem;
                if (item == null) continue;
                string text;
                if (item.Tag is string no && pTexts.TryGetValue(no, out text))
                    item.Header = text;
                SetHeader(item.Items, pTexts);
            }
        }

        /// <summary>
        /// 按当前群组启用已生成的菜单项
        /// </summary>
        public void SetAuthorityWPFMenu()
        {
            if (wpfMenus.Count == 0) return;
            EnableWPFMenus(new HashSet<string>(dal.GetGroupMenus(Mtd.UserGroupNo).AsEnumerable().Select(r => r["MenuNo"].ToString())));
        }

        private void EnableWPFMenus(HashSet<string> pAllowed)
        {
            foreach (KeyValuePair<string, object> kv in wpfMenus)
                ((MenuItem)kv.Value).IsEnabled = pAllowed.Contains(kv.Key);
        }

        /// <summary>
        /// 已生成的菜单项, 没有时为 null
        /// </summary>
        public MenuItem GetMenu(string pMenuNo)
        {
            object item;
            return wpfMenus.TryGetValue(pMenuNo, out item) ? (MenuItem)item : null;
        }
        #endregion
    }
}
