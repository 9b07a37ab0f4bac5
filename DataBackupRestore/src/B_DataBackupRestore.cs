using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Common;
using DBDataClear;

namespace DataBackupRestore
{
    /// <summary>
    /// 数据库备份、还原: the database list and the backup are 003's (B_DBDataClear); this adds the
    /// restore of a .BAK file that the backup wrote.
    /// </summary>
    public class B_DataBackupRestore : B_DBDataClear
    {
        /// <summary>
        /// 还原数据库: replaces database dbName with the backup in backupFile (a path on the SQL
        /// Server machine); runs on master.
        /// </summary>
        public bool DBRestore(string dbName, string backupFile)
        {
            try
            {
                string sql = string.Format("RESTORE DATABASE [{0}] FROM DISK = @BackupFile WITH REPLACE", dbName.Replace("]", "]]"));
                NewDB().ExecuteNonQuery(sql, CommandType.Text, new[] { new SqlParameter("@BackupFile", backupFile) });
                return true;
            }
            catch (Exception ER)
            {
                ArrayList list = new ArrayList();
                list.Add("数据库还原失败");
                Log.GetIns().WriteReadmeLog(list, Log.LogType.System);
                Log.GetIns().WriteErrorLog(ER, Log.LogType.System);
                return false;
            }
        }
    }
}
