using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace UserAuthority.DAL
{
    /// <summary>
    /// 用户、群组及用户群组适配的数据访问
    /// </summary>
    public class D_User
    {
        #region 用户
        /// <summary>
        /// 用户及其群组 (UserName, NickName, Password, FingerID, GroupNo)
        /// </summary>
        public DataTable GetUsers()
        {
            return DbHelperSQL.Query("SELECT u.UserName, u.NickName, u.Password, u.FingerID, COALESCE(g.GroupNo, '') AS GroupNo"
                + " FROM t_UA_User u LEFT JOIN t_UA_UserGroup g ON g.UserName = u.UserName ORDER BY u.UserName");
        }

        public DataTable GetUser(string pUserName)
        {
            return DbHelperSQL.Query("SELECT u.UserName, u.NickName, u.Password, u.FingerID, COALESCE(g.GroupNo, '') AS GroupNo"
                + " FROM t_UA_User u LEFT JOIN t_UA_UserGroup g ON g.UserName = u.UserName WHERE u.UserName = @UserName",
                new SqlParameter("@UserName", pUserName ?? ""));
        }

        public void AddUser(string pUserName, string pNickName, string pPassword)
        {
            DbHelperSQL.ExecuteSql("INSERT INTO t_UA_User (UserName, NickName, Password) VALUES (@UserName, @NickName, @Password)",
                new SqlParameter("@UserName", pUserName), new SqlParameter("@NickName", pNickName), new SqlParameter("@Password", pPassword));
        }

        public int UpdateNickName(string pUserName, string pNickName)
        {
            return DbHelperSQL.ExecuteSql("UPDATE t_UA_User SET NickName = @NickName WHERE UserName = @UserName",
                new SqlParameter("@UserName", pUserName), new SqlParameter("@NickName", pNickName));
        }

        public int UpdatePassword(string pUserName, string pPassword)
        {
            return DbHelperSQL.ExecuteSql("UPDATE t_UA_User SET Password = @Password WHERE UserName = @UserName",
                new SqlParameter("@UserName", pUserName), new SqlParameter("@Password", pPassword));
        }

        /// <summary>
        /// 指纹机上的指纹编号, null 为清除
        /// </summary>
        public int UpdateFingerID(string pUserName, int? pFingerID)
        {
            return DbHelperSQL.ExecuteSql("UPDATE t_UA_User SET FingerID = @FingerID WHERE UserName = @UserName",
                new SqlParameter("@UserName", pUserName), new SqlParameter("@FingerID", SqlDbType.Int) { Value = (object)pFingerID ?? DBNull.Value });
        }

        public void DeleteUser(string pUserName)
        {
            DbHelperSQL.ExecuteSqlTran(new List<KeyValuePair<string, SqlParameter[]>>
            {
                D_Api.Sql("DELETE FROM t_UA_UserGroup WHERE UserName = @UserName", new SqlParameter("@UserName", pUserName)),
                D_Api.Sql("DELETE FROM t_UA_User WHERE UserName = @UserName", new SqlParameter("@UserName", pUserName))
            });
        }
        #endregion

        #region 群组
        public DataTable GetGroups()
        {
            return DbHelperSQL.Query("SELECT GroupNo, GroupName FROM t_UA_Group ORDER BY GroupNo");
        }

        public void AddGroup(string pGroupNo, string pGroupName)
        {
            DbHelperSQL.ExecuteSql("INSERT INTO t_UA_Group (GroupNo, GroupName) VALUES (@GroupNo, @GroupName)",
                new SqlParameter("@GroupNo", pGroupNo), new SqlParameter("@GroupName", pGroupName));
        }

        public int UpdateGroup(string pGroupNo, string pGroupName)
        {
            return DbHelperSQL.ExecuteSql("UPDATE t_UA_Group SET GroupName = @GroupName WHERE GroupNo = @GroupNo",
                new SqlParameter("@GroupNo", pGroupNo), new SqlParameter("@GroupName", pGroupName));
        }

        /// <summary>
        /// 删除群组及其权限和用户适配
        /// </summary>
        public void DeleteGroup(string pGroupNo)
        {
            DbHelperSQL.ExecuteSqlTran(new List<KeyValuePair<string, SqlParameter[]>>
            {
                D_Api.Sql("DELETE FROM t_UA_UserGroup WHERE GroupNo = @GroupNo", new SqlParameter("@GroupNo", pGroupNo)),
                D_Api.Sql("DELETE FROM t_UA_GroupMenu WHERE GroupNo = @GroupNo", new SqlParameter("@GroupNo", pGroupNo)),
                D_Api.Sql("DELETE FROM t_UA_GroupAuth WHERE GroupNo = @GroupNo", new SqlParameter("@GroupNo", pGroupNo)),
                D_Api.Sql("DELETE FROM t_UA_Group WHERE GroupNo = @GroupNo", new SqlParameter("@GroupNo", pGroupNo))
            });
        }
        #endregion

        #region 用户群组适配
        /// <summary>
        /// 用户归入群组 (一个用户一个群组); 群组为空时取消适配
        /// </summary>
        public void SetUserGroup(string pUserName, string pGroupNo)
        {
            List<KeyValuePair<string, SqlParameter[]>> list = new List<KeyValuePair<string, SqlParameter[]>>();
            list.Add(D_Api.Sql("DELETE FROM t_UA_UserGroup WHERE UserName = @UserName", new SqlParameter("@UserName", pUserName)));
            if (!string.IsNullOrEmpty(pGroupNo))
            {
                list.Add(D_Api.Sql("INSERT INTO t_UA_UserGroup (UserName, GroupNo) VALUES (@UserName, @GroupNo)",
                    new SqlParameter("@UserName", pUserName), new SqlParameter("@GroupNo", pGroupNo)));
            }
            DbHelperSQL.ExecuteSqlTran(list);
        }
        #endregion
    }
}
