using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using DBDataClear;
using Xunit;

namespace DataBackupRestore.Tests
{
    // Needs the SQL Server stand-in on 127.0.0.1:1433 (.ci/run starts it).
    public class DataBackupRestoreTests
    {
        static object Exec(string dbName, string sql, bool scalar = false)
        {
            var db = new DB { DBName = dbName };
            return scalar ? db.ExecuteScalar(sql) : db.ExecuteNonQuery(sql);
        }

        [Fact]
        public void RestoreBringsBackTheRowsOfTheBackup()
        {
            DB.DBIP = "127.0.0.1";
            string name = "BackRestore" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string dir = Path.Combine(Path.GetTempPath(), name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            try
            {
                Exec(null, "CREATE DATABASE [" + name + "]");
                Exec(name, "CREATE TABLE t_Test (id INT, v NVARCHAR(20))");
                Exec(name, "INSERT INTO t_Test (id, v) VALUES (1, 'before')");
                var bm = new B_DataBackupRestore();

                // The dialog's backup (003's) and then its restore of that file.
                Assert.True(bm.DBBackup(new ArrayList { name }, dir));
                string bak = Directory.GetFiles(dir, name + "_*.BAK")[0];
                Exec(name, "UPDATE t_Test SET v = 'after'");
                Assert.True(bm.DBRestore(name, bak));

                Assert.Equal("before", Exec(name, "SELECT v FROM t_Test WHERE id = 1", true));
                // A file that is not there: the restore reports failure and the database stays.
                Assert.False(bm.DBRestore(name, dir + "missing.BAK"));
                Assert.Equal("before", Exec(name, "SELECT v FROM t_Test WHERE id = 1", true));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
