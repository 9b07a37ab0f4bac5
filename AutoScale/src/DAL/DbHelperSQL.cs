using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace AutoScale.DAL
{
    /// <summary>
    /// SQL Server 访问: 服务器取配置文件 DBIP (如 127.0.0.1 或 127.0.0.1\SQLEXPRESS), 库 AWS_V5, SQL Server 身份验证 (sa, 同 DBDataClear)
    /// </summary>
    public class DbHelperSQL
    {
        public static string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
                sb.DataSource = ConfigurationManager.AppSettings["DBIP"].ToString();
                sb.InitialCatalog = "AWS_V5";
                sb.UserID = "sa";
                sb.Password = "YOUR_PASSWORD";
                return sb.ConnectionString;
            }
        }

        /// <summary>
        /// 打开一次连接, 连不上时抛出异常
        /// </summary>
        public static void TestConnection()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
            }
        }

        /// <summary>
        /// 查询, 结果放在 DataSet
        /// </summary>
        public static DataSet Query(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                DataSet ds = new DataSet();
                new SqlDataAdapter(cmd).Fill(ds);
                return ds;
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
        /// 执行一条增删改语句, 返回影响的行数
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
        /// 在一个事务中依次执行多条语句 (语句, 参数); 任一条失败时全部回滚并抛出异常. 返回影响的总行数
        /// </summary>
        public static int ExecuteSqlTran(List<KeyValuePair<string, SqlParameter[]>> commands)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        int rows = 0;
                        foreach (KeyValuePair<string, SqlParameter[]> c in commands)
                        {
                            using (SqlCommand cmd = new SqlCommand(c.Key, conn, tran))
                            {
                                if (c.Value != null) cmd.Parameters.AddRange(c.Value);
                                rows += cmd.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                        return rows;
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
