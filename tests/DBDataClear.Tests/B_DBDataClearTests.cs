using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace DBDataClear.Tests
{
    /// <summary>
    /// Runs B_DBDataClear against a DB that records the statements instead of sending them.
    /// </summary>
    public class B_DBDataClearTests
    {
        class RecordingDB : DB
        {
            public List<string[]> Transactions = new List<string[]>();
            public List<string> NonQueries = new List<string>();
            public string FailOn;

            public override bool ExecuteSqlTran_1(ArrayList SqlList)
            {
                string[] sql = SqlList.Cast<string>().ToArray();
                Transactions.Add(sql);
                if (FailOn != null && sql.Any(s => s.Contains(FailOn))) throw new InvalidOperationException("lock timeout");
                return true;
            }
            public override object ExecuteScalar(string sql) { return 1; }
            public override int ExecuteNonQuery(string sql) { NonQueries.Add(sql); return 0; }
        }

        class TestClear : B_DBDataClear
        {
            public RecordingDB Db = new RecordingDB();
            protected override DB NewDB() { return Db; }
        }

        [Fact]
        public void ClearBuildsEachDatabasesStatementsWithTheMonthCutOff()
        {
            var bm = new TestClear();
            string cutOff = DateTime.Now.AddMonths(-3).ToString("yyyy-MM-dd");

            Assert.True(bm.DBDataClear(new ArrayList { "AWS_V5", "LineInventory" }, 3));

            var tx = bm.Db.Transactions;
            Assert.Equal(12, tx.Count);
            Assert.Contains("delete from AWS_V5.dbo.t_BAS_BucketStock", tx[0][0]);
            Assert.Contains(string.Format("CreateTime<'{0}'", cutOff), tx[0][0]);
            // Within a database each transaction replays the earlier statements.
            Assert.Equal(9, tx[8].Length);
            Assert.Contains(string.Format("AlarmTime<'{0}'", cutOff), tx[8][8]);
            // The next database starts with its own statements only.
            Assert.Single(tx[9]);
            Assert.Contains("delete from LineInventory.dbo.t_BAS_BucketStock", tx[9][0]);
            Assert.Equal(3, tx[11].Length);
            // The interface log truncate goes alone.
            Assert.Equal("truncate table AWS_V5.dbo.t_SYS_InterfaceLog", bm.Db.NonQueries.Single().Trim());
        }

        [Fact]
        public void AFailedStatementStopsTheRestAndIsLoggedAsAClearFailure()
        {
            var bm = new TestClear();
            bm.Db.FailOn = "t_MFG_WorkOrderFormula";
            string log = Path.Combine(Common.Log.LogPath, "System", DateTime.Now.ToString("yyyyMM"), DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            string before = File.Exists(log) ? File.ReadAllText(log) : "";

            Assert.False(bm.DBDataClear(new ArrayList { "AWS_V5", "LineInventory" }, 6));

            Assert.Equal(7, bm.Db.Transactions.Count);
            Assert.Empty(bm.Db.NonQueries);
            string text = File.ReadAllText(log).Substring(before.Length);
            Assert.Contains("数据库清理失败", text);
            Assert.Contains("lock timeout", text);
        }
    }
}
