using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using UserAuthority.Model;

namespace UserAuthority.DAL
{
    /// <summary>
    /// 菜单、权限及登录的数据访问
    /// </summary>
    public class D_Api
    {
        /// <summary>
        /// 登录/登出后通知主窗体 (参数: 用户名, 昵称, 群组)
        /// </summary>
        public delegate void DelegEvent(string[] p);
        /// <summary>
        /// 菜单点击: 菜单编号及当前群组在该菜单下的权限
        /// </summary>
        public delegate void MenuClickDelegEvent(string pMenuNo, List<AuthModel> pListAuth);

        /// <summary>
        /// 全部菜单, MenuText 取指定语言, 没有时取 en-US, 再没有时为菜单编号
        /// </summary>
        public DataTable GetMenus(string pLanguage)
        {
            string sql = "SELECT m.MenuNo, m.ParentNo, m.Sort, m.IsShow, COALESCE(t.MenuText, e.MenuText, m.MenuNo) AS MenuText"
                       + " FROM t_UA_Menu m"
                       + " LEFT JOIN t_UA_MenuText t ON t.MenuNo = m.MenuNo AND t.LanguageCode = @Language"
                       + " LEFT JOIN t_UA_MenuText e ON e.MenuNo = m.MenuNo AND e.LanguageCode = 'en-US'"
                       + " ORDER BY m.ParentNo, m.Sort, m.MenuNo";
            return DbHelperSQL.Query(sql, new SqlParameter("@Language", pLanguage ?? ""));
        }

        /// <summary>
        /// 群组可用的菜单编号
        /// </summary>
        public DataTable GetGroupMenus(string pGroupNo)
        {
            return DbHelperSQL.Query("SELECT MenuNo FROM t_UA_GroupMenu WHERE GroupNo = @GroupNo",
                new SqlParameter("@GroupNo", pGroupNo ?? ""));
        }

        /// <summary>
        /// 群组在一个菜单下持有的权限
        /// </summary>
        public DataTable GetAuthByMenuNo(string pGroupNo, string pMenuNo)
        {
            string sql = "SELECT a.MenuNo, a.AuthNo, a.AuthName FROM t_UA_MenuAuth a"
                       + " INNER JOIN t_UA_GroupAuth g ON g.MenuNo = a.MenuNo AND g.AuthNo = a.AuthNo"
                       + " WHERE g.GroupNo = @GroupNo AND a.MenuNo = @MenuNo ORDER BY a.AuthNo";
            return DbHelperSQL.Query(sql, new SqlParameter("@GroupNo", pGroupNo ?? ""), new SqlParameter("@MenuNo", pMenuNo ?? ""));
        }

        /// <summary>
        /// 全部菜单下可授的权限
        /// </summary>
        public DataTable GetMenuAuths()
        {
            return DbHelperSQL.Query("SELECT MenuNo, AuthNo, AuthName FROM t_UA_MenuAuth ORDER BY MenuNo, AuthNo");
        }

        /// <summary>
        /// 群组持有的全部权限
        /// </summary>
        public DataTable GetGroupAuths(string pGroupNo)
        {
            return DbHelperSQL.Query("SELECT MenuNo, AuthNo FROM t_UA_GroupAuth WHERE GroupNo = @GroupNo",
                new SqlParameter("@GroupNo", pGroupNo ?? ""));
        }

        /// <summary>
        /// 重写群组的菜单及权限
        /// </summary>
        public void SaveGroupAuth(string pGroupNo, List<string> pMenuNos, List<AuthModel> pAuths)
        {
            List<KeyValuePair<string, SqlParameter[]>> list = new List<KeyValuePair<string, SqlParameter[]>>();
            list.Add(Sql("DELETE FROM t_UA_GroupMenu WHERE GroupNo = @GroupNo", new SqlParameter("@GroupNo", pGroupNo)));
            list.Add(Sql("DELETE FROM t_UA_GroupAuth WHERE GroupNo = @GroupNo", new SqlParameter("@GroupNo", pGroupNo)));
            foreach (string menuNo in pMenuNos)
            {
                list.Add(Sql("INSERT INTO t_UA_GroupMenu (GroupNo, MenuNo) VALUES (@GroupNo, @MenuNo)",
                    new SqlParameter("@GroupNo", pGroupNo), new SqlParameter("@MenuNo", menuNo)));
            }
            foreach (AuthModel auth in pAuths)
            {
                list.Add(Sql("INSERT INTO t_UA_GroupAuth (GroupNo, MenuNo, AuthNo) VALUES (@GroupNo, @MenuNo, @AuthNo)",
                    new SqlParameter("@GroupNo", pGroupNo), new SqlParameter("@MenuNo", auth.MenuNo), new SqlParameter("@AuthNo", auth.AuthNo)));
            }
            DbHelperSQL.ExecuteSqlTran(list);
        }

        /// <summary>
        /// 菜单初始化: 群组得到全部菜单及权限
        /// </summary>
        public void GrantAll(string pGroupNo)
        {
            List<KeyValuePair<string, SqlParameter[]>> list = new List<KeyValuePair<string, SqlParameter[]>>();
            list.Add(Sql("DELETE FROM t_UA_GroupMenu WHERE GroupNo = @GroupNo", new SqlParameter("@GroupNo", pGroupNo)));
            list.Add(Sql("DELETE FROM t_UA_GroupAuth WHERE GroupNo = @GroupNo", new SqlParameter("@GroupNo", pGroupNo)));
            list.Add(Sql("INSERT INTO t_UA_GroupMenu (GroupNo, MenuNo) SELECT @GroupNo, MenuNo FROM t_UA_Menu", new SqlParameter("@GroupNo", pGroupNo)));
            list.Add(Sql("INSERT INTO t_UA_GroupAuth (GroupNo, MenuNo, AuthNo) SELECT @GroupNo, MenuNo, AuthNo FROM t_UA_MenuAuth", new SqlParameter("@GroupNo", pGroupNo)));
            DbHelperSQL.ExecuteSqlTran(list);
        }

        internal static KeyValuePair<string, SqlParameter[]> Sql(string sql, params SqlParameter[] parameters)
        {
            return new KeyValuePair<string, SqlParameter[]>(sql, parameters);
        }
    }
}
