/*
 * Wraps System.Data.SqlClient for the cleanup code. Each call builds a connection string from the
 * static server address DBIP and the instance's DBName, opens a fresh SqlConnection, runs one
 * command and closes the connection in a finally block. Queries come back as a DataTable or a
 * single scalar, statements as an affected-row count, and ExecuteSqlTran_1 runs a list of
 * statements inside one transaction. The string-only overloads forward to the three-argument ones
 * with CommandType.Text and no parameters.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace DBDataClear
{
    public class DB
    {
        /// <summary>
        /// Static, so every DB instance shares one server address, which must be assigned before
        /// the first call.
        /// </summary>
        public static string DBIP { set; get; }
        /// <summary>
        /// Per instance: null or whitespace selects master; otherwise this database becomes the
        /// Initial Catalog.
        /// </summary>
        public string DBName { set; get; }
        private string connectionString
        {
            get
            {
                // Rebuilt on every read, so changing DBName between calls takes effect on the next
                // command without creating a new DB.
                if (string.IsNullOrWhiteSpace(DBName))
                    return string.Format("Data Source={0};Initial Catalog=master;User ID=sa;Pwd=YOUR_PASSWORD", DBIP);
                else
                    return string.Format("Data Source={0};Initial Catalog={1};User ID=sa;Pwd=YOUR_PASSWORD", DBIP, DBName);
            }
        }

        /// <summary>
        /// 查询语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql)
        {
            try
            {
                return ExecuteDataTable(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 查询语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="commandtype"></param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql, CommandType commandtype, SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand comm = new SqlCommand(sql, conn))
                {
                    try
                    {
                        comm.CommandType = commandtype;
                        if (parameters != null)
                        {
                            foreach (SqlParameter parameter in parameters)
                            {
                                comm.Parameters.Add(parameter);
                            }
                        }
                        SqlDataAdapter da = new SqlDataAdapter(comm);
                        // Fill opens the closed connection itself and closes it again, so no Open
                        // call is needed. This path keeps SqlCommand's default 30-second timeout,
                        // unlike ExecuteNonQuery and ExecuteSqlTran_1.
                        da.Fill(dt);
                    }
                    catch (SqlException ex)
                    {
                        throw (ex);
                    }
                    finally
                    {
                        conn.Close();
                        comm.Connection.Close();
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 执行 Insert Update Delete 语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>受影响行数</returns>
        public virtual int ExecuteNonQuery(string sql)
        {
            try
            {
                return ExecuteNonQuery(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 执行 Insert Update Delete 语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="commandType"></param>
        /// <param name="parameters"></param>
        /// <returns>受影响行数</returns>
        public int ExecuteNonQuery(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            int result = 0;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand comm = new SqlCommand(sql, conn);
            comm.CommandType = commandType;
            // Zero removes the command timeout, so long deletes, backups, truncates and shrinks
            // run until the server finishes.
            comm.CommandTimeout = 0;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    comm.Parameters.Add(parameter);
                }
            }
            try
            {
                conn.Open();
                // The affected-row count is returned to the caller; the backup, shrink and
                // truncate callers ignore it.
                result = comm.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                throw (ex);
            }
            finally
            {
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// 执行查询，并返回查询所返回的结果集中第一行的第一列。忽略其他列或行。
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public virtual object ExecuteScalar(string sql)
        {
            try
            {
                return ExecuteScalar(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }
        public object ExecuteScalar(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            object result = null;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand comm = new SqlCommand(sql, conn);
            comm.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    comm.Parameters.Add(parameter);
                }
            }
            try
            {
                conn.Open();
                // Yields the first column of the first row, or null when the query returns no
                // rows. The SysObjects COUNT(*) callers always get a row back.
                result = comm.ExecuteScalar();
            }
            catch (SqlException ex)
            {
                throw (ex);
            }
            finally
            {
                conn.Close();
                comm.Connection.Close();
            }
            return result;
        }
        public virtual bool ExecuteSqlTran_1(ArrayList SqlList)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            // The connection opens before the try, so a failure to connect goes straight to the
            // caller with no transaction started.
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandTimeout = 0;
            SqlTransaction tx = conn.BeginTransaction();
            // Every command shares this one transaction, so the statements in SqlList commit
            // together or not at all.
            cmd.Transaction = tx;
            try
            {
                for (int n = 0; n < SqlList.Count; n++)
                {
                    string strsql = SqlList[n].ToString();
                    // Entries that are empty or a single character after trimming are skipped
                    // rather than sent.
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Commit happens only after every statement has run. True is the only value this
                // method returns, since failures leave by exception.
                tx.Commit();
                return true;
            }
            catch (SqlException E)
            {
                // A SqlException rolls back everything run so far in this call and is then
                // rethrown to the caller.
                tx.Rollback();
                throw (E);
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
        }
    }
}
