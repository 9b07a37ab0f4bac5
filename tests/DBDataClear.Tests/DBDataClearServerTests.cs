using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace DBDataClear.Tests
{
    // Needs the SQL Server stand-in on 127.0.0.1:1433 with AWS_V5 and LineInventory made from
    // AutoScale/Database/*.sql (.ci/run starts it).
    public class DBDataClearServerTests
    {
        const string Server = "127.0.0.1";

        static int Exec(string dbName, string sql, params object[] values)
        {
            var p = values.Select((v, i) => new SqlParameter("@p" + i, v)).ToArray();
            return new DB { DBName = dbName }.ExecuteNonQuery(sql, CommandType.Text, p);
        }

        static int Count(string dbName, string sql, params object[] values)
        {
            var p = values.Select((v, i) => new SqlParameter("@p" + i, v)).ToArray();
            return Convert.ToInt32(new DB { DBName = dbName }.ExecuteScalar(sql, CommandType.Text, p));
        }

        [Fact]
        public void TheListOffersTheUserDatabasesAndAShrinkFreesTheDeletedSpace()
        {
            DB.DBIP = Server;
            var bm = new B_DBDataClear();
            string db = "Shrink" + Guid.NewGuid().ToString("N").Substring(0, 8);
            new DB().ExecuteNonQuery("CREATE DATABASE [" + db + "]");
            Exec(db, "CREATE TABLE t_Big (v NVARCHAR(MAX))");
            Exec(db, "INSERT INTO t_Big (v) VALUES (@p0)", new string('x', 400000));
            Exec(db, "DELETE FROM t_Big");

            var names = bm.GetSysDataBase().Rows.Cast<DataRow>().Select(r => r["DBName"].ToString()).ToList();
            Assert.Contains("AWS_V5", names);
            Assert.Contains("LineInventory", names);
            Assert.Contains(db, names);
            Assert.DoesNotContain("master", names);

            // the database's size as its backup file shows it, before and after the shrink
            string dir = Path.Combine(Path.GetTempPath(), db) + Path.DirectorySeparatorChar;
            Func<string, long> size = sub =>
            {
                Directory.CreateDirectory(dir + sub);
                Assert.True(bm.DBBackup(new ArrayList { db }, dir + sub + Path.DirectorySeparatorChar));
                return new FileInfo(Directory.GetFiles(dir + sub).Single()).Length;
            };
            try
            {
                long before = size("before");
                Assert.True(bm.DBFileClear(new ArrayList { db }));
                Assert.True(size("after") < before / 4);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void BackupWritesAFilePerDatabaseIntoTheFolder()
        {
            DB.DBIP = Server;
            string dir = Path.Combine(Path.GetTempPath(), "DBBackup" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            try
            {
                Assert.True(new B_DBDataClear().DBBackup(new ArrayList { "AWS_V5", "LineInventory" }, dir));

                var files = Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f).ToArray();
                Assert.Equal(2, files.Length);
                Assert.Matches(@"^AWS_V5_\d{6}_\d{6}\.BAK$", files[0]);
                Assert.StartsWith("LineInventory_", files[1]);
                Assert.True(new FileInfo(dir + files[0]).Length > 0);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void BackupToAMissingFolderFailsAndIsLogged()
        {
            DB.DBIP = Server;
            string dir = Path.Combine(Path.GetTempPath(), "NoSuchFolder" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            string log = Path.Combine(Common.Log.LogPath, "System", DateTime.Now.ToString("yyyyMM"), DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            string logged = File.Exists(log) ? File.ReadAllText(log) : "";

            Assert.False(new B_DBDataClear().DBBackup(new ArrayList { "AWS_V5" }, dir));

            string text = File.ReadAllText(log).Substring(logged.Length);
            Assert.Contains("数据库备份失败", text);
            Assert.Contains(dir.Replace("'", "''"), text);
        }

        [Fact]
        public void ClearDeletesRowsBeforeTheMonthCutAndKeepsTheLaterOnes()
        {
            DB.DBIP = Server;
            string tag = Guid.NewGuid().ToString("N").Substring(0, 12);
            string oldWo = "O" + tag, newWo = "N" + tag;
            DateTime before = DateTime.Now.AddMonths(-7), after = DateTime.Now.AddMonths(-5);
            foreach (var wo in new[] { Tuple.Create(oldWo, before), Tuple.Create(newWo, after) })
            {
                Exec("AWS_V5", "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, CreateTime) VALUES (@p0, @p1)", wo.Item1, wo.Item2);
                Exec("AWS_V5", "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo) VALUES (@p0)", wo.Item1);
                Exec("AWS_V5", "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo) VALUES (@p0)", wo.Item1);
                Exec("AWS_V5", "INSERT INTO t_BAS_BucketStock (BucketNo, Validflag, CreateTime) VALUES (@p0, 0, @p1)", wo.Item1, wo.Item2);
                Exec("AWS_V5", "INSERT INTO t_SYS_AlarmLog (AlarmCode, AlarmTime) VALUES (@p0, @p1)", wo.Item1, wo.Item2);
                Exec("LineInventory", "INSERT INTO t_BAS_MaterialBarcode (Barcode, CreateTime) VALUES (@p0, @p1)", wo.Item1, wo.Item2);
            }
            // Stock still in use stays whatever its age.
            Exec("AWS_V5", "INSERT INTO t_BAS_BucketStock (BucketNo, Validflag, CreateTime) VALUES (@p0, 1, @p1)", "V" + tag, before);
            Exec("AWS_V5", "INSERT INTO t_SYS_InterfaceLog (LogText) VALUES (@p0)", tag);

            Assert.True(new B_DBDataClear().DBDataClear(new ArrayList { "AWS_V5", "LineInventory" }, 6));

            foreach (string table in new[] { "t_MFG_WorkOrder", "t_MFG_WeighingRecord", "t_MFG_WorkOrderFormula" })
            {
                Assert.Equal(0, Count("AWS_V5", "SELECT COUNT(*) FROM " + table + " WHERE WorkOrderNo = @p0", oldWo));
                Assert.Equal(1, Count("AWS_V5", "SELECT COUNT(*) FROM " + table + " WHERE WorkOrderNo = @p0", newWo));
            }
            Assert.Equal(new[] { 0, 1, 1 }, new[] { oldWo, newWo, "V" + tag }.Select(b =>
                Count("AWS_V5", "SELECT COUNT(*) FROM t_BAS_BucketStock WHERE BucketNo = @p0", b)));
            Assert.Equal(new[] { 0, 1 }, new[] { oldWo, newWo }.Select(a =>
                Count("AWS_V5", "SELECT COUNT(*) FROM t_SYS_AlarmLog WHERE AlarmCode = @p0", a)));
            Assert.Equal(new[] { 0, 1 }, new[] { oldWo, newWo }.Select(b =>
                Count("LineInventory", "SELECT COUNT(*) FROM t_BAS_MaterialBarcode WHERE Barcode = @p0", b)));
            Assert.Equal(0, Count("AWS_V5", "SELECT COUNT(*) FROM t_SYS_InterfaceLog"));
        }

        [Fact]
        public void ClearKeepsTheRoutingOfAnAMMWSWorkOrderAfterTheMonthCut()
        {
            DB.DBIP = Server;
            string tag = Guid.NewGuid().ToString("N").Substring(0, 12);
            foreach (var wo in new[] { Tuple.Create("O" + tag, DateTime.Now.AddMonths(-7)), Tuple.Create("N" + tag, DateTime.Now.AddMonths(-5)) })
            {
                Exec("AMMWS", "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, CreateTime) VALUES (@p0, @p1)", wo.Item1, wo.Item2);
                Exec("AMMWS", "INSERT INTO t_MFG_WorkOrderBlowdownRouting (WorkOrderNo) VALUES (@p0)", wo.Item1);
            }

            Assert.True(new B_DBDataClear().DBDataClear(new ArrayList { "AMMWS" }, 6));

            Assert.Equal(new[] { 0, 1 }, new[] { "O" + tag, "N" + tag }.Select(wo =>
                Count("AMMWS", "SELECT COUNT(*) FROM t_MFG_WorkOrderBlowdownRouting WHERE WorkOrderNo = @p0", wo)));
        }
    }
}
