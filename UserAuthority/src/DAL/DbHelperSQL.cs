using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace UserAuthority.DAL
{
    /// <summary>
    /// SQL Server 访问: 服务器取配置文件 DBIP, 库 AWS_V5, SQL Server 身份验证 (sa, 同 001 的 DAL 及 DBDataClear)
    /// </summary>
    public class DbHelperSQL
    {
        private static string connectionString;

        /// <summary>
        /// 连接字符串; 未设置时由配置文件生成
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                if (connectionString != null) return connectionString;
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
                sb.DataSource = ConfigurationManager.AppSettings["DBIP"];
                sb.InitialCatalog = "AWS_V5";
                sb.UserID = "sa";
                sb.Password = "YOUR_PASSWORD";
                return sb.ConnectionString;
            }
            set { connectionString = value; }
        }

        /// <summary>
        /// 查询, 结果放在 DataTable
        /// </summary>
        public static DataTable Query(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                DataTable dt = new DataTable();
                new SqlDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// 查询第一行第一列
        /// </summary>
        public static object GetSingle(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 执行一条语句, 返回影响行数
        /// </summary>
        public static int ExecuteSql(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 在一个事务中依次执行多条语句 (语句及其参数), 出错时全部回滚并抛出
        /// </summary>
        public static void ExecuteSqlTran(List<KeyValuePair<string, SqlParameter[]>> sqlList)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (KeyValuePair<string, SqlParameter[]> item in sqlList)
                        {
                            using (SqlCommand cmd = new SqlCommand(item.Key, conn, tran))
                            {
                                cmd.Parameters.AddRange(item.Value);
                                cmd.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                    }
                    catch
                    {
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }
    }
}
