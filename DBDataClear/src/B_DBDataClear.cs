/*
 * Runs maintenance against a SQL Server instance through DB: it lists user databases, writes a
 * full backup of each named database, deletes rows older than a month-based cutoff from known
 * tables, and shrinks database files. Listing, backup and shrink build SQL on a DB whose DBName is
 * unset, so they connect to master. The cleanup sets DBName per database before each group of
 * statements. Except GetSysDataBase, the public methods catch all exceptions, write a message and
 * the exception to the system log through Log.GetIns(), and report failure as false. DB.DBIP must
 * be set before any call, since every connection string reads it.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using Common;

namespace DBDataClear
{
    /// <summary>
    /// 数据库数据清理、数据库备份
    /// </summary>
    public class B_DBDataClear
    {
        /// <summary>
        /// 数据库访问对象 (连接 DB.DBIP)
        /// </summary>
        protected virtual DB NewDB()
        {
            // The instance has no DBName, so its connection opens master until a caller assigns
            // one. DBBackup, DBDataClear and DBFileClear get their DB here, so a subclass
            // overriding NewDB changes where all three send their SQL.
            return new DB();
        }

        /// <summary>
        /// 获取数据库列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetSysDataBase()
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                // Reads master.dbo.sysdatabases, so the list covers every database on the server
                // except the system and fixed names excluded below. Rows come back with columns
                // DBName and FileName and are sorted by name.
                sb.AppendLine(" select name DBName,[filename] [FileName] From master.dbo.sysdatabases  ");
                sb.AppendLine(" where name not in");
                sb.AppendLine(" ('master','tempdb','model','msdb','ReportServer','ReportServerTempDB','ReportServer$SQLEXPRESS','ReportServer$SQLEXPRESSTempDB','AMMWS_Language') ");
                sb.AppendLine(" order by name ");
              
               // Builds a DB directly rather than through NewDB, so this query always runs on
               // master at DB.DBIP, whatever NewDB returns.
               return    new DB().ExecuteDataTable(sb.ToString());

            }
            catch
            {
                // Errors are rethrown unchanged, unlike the other methods here, so callers get the
                // exception rather than a false result.
                throw;
            }
        }
        /// <summary>
        /// 自动备份数据库
        /// </summary>
        /// <param name="DataBaseNameList"></param>
        /// <param name="BackupPath">bak备份文件路径</param>
        /// <returns></returns>
        public bool DBBackup(ArrayList DataBaseNameList, string BackupPath)
        {
            try
            {
                StringBuilder sqlBak = new StringBuilder();

                // Taken once, so every backup in one call shares the same date and time in its
                // file name, even though the backups run one after another.
                DateTime now = DateTime.Now;

                string FileNameAndPath = string.Empty;

                foreach (string dbName in DataBaseNameList)
                {
                    // BackupPath is concatenated as-is, so it must end with a directory separator.
                    // For a path ending in a backslash and database AMMWS, the name becomes that
                    // path followed by AMMWS_yyMMdd_HHmmss.BAK, filled in from now.
                    FileNameAndPath = BackupPath + dbName + "_" + now.ToString("yyMMdd") + "_" + now.ToString("HHmmss") + ".BAK";
                    // The database name goes inside square brackets with any ] doubled, and the
                    // path goes inside single quotes with any ' doubled, so names containing those
                    // characters still form valid T-SQL.
                    sqlBak.AppendLine(string.Format("  BACKUP DATABASE [{0}] TO DISK = '{1}' ", dbName.Replace("]", "]]"), FileNameAndPath.Replace("'", "''")));
                }
                // All BACKUP statements go to the server as one batch on a master connection with
                // no command timeout, so a long backup is not cut off by the client.
                NewDB().ExecuteNonQuery(sqlBak.ToString());

                // True means only that the batch returned without an exception; the method does
                // not check that each .BAK file exists.
                return true;
            }
            catch (Exception ER)
            {
                // Any failure, including one partway through the batch, is logged as a readme line
                // plus the exception and reported as false, with no indication of which databases
                // were already backed up.
                ArrayList list = new ArrayList();
                list.Add("数据库备份失败");
                Log.GetIns().WriteReadmeLog(list, Log.LogType.System);
                Log.GetIns().WriteErrorLog(ER, Log.LogType.System);
                return false;
            }
        }

        /// <summary>
        /// 数据库数据清理
        /// </summary>
        /// <param name="DataBaseNameList"></param>
        /// <param name="dbClearMonth"></param>
        /// <returns></returns>
        public bool DBDataClear(ArrayList DataBaseNameList, int dbClearMonth)
        {
            // Stays true until an ExecuteSqlTran_1 call returns false or an exception is caught.
            // Once it is false, every later transaction call in the loop is skipped, but the
            // table-existence queries and truncates still run.
            bool isCom = true;
            try
            {
                // One DB is reused for all databases. Its connection string is rebuilt from DBName
                // on each call, so assigning DBName in the loop sends every following statement,
                // including the SysObjects checks, to that database.
                DB db = NewDB();
                ArrayList list = new ArrayList();
                StringBuilder deleteSql = new StringBuilder();

                // The cutoff is dbClearMonth months before now: 6 gives six months back, 0 gives
                // today, and AddMonths moves a 31st to the last day of a shorter month. Only
                // yyyy-MM-dd is kept, so each comparison is against midnight of that day, and rows
                // from the cutoff day itself survive.
                DateTime MinDate = DateTime.Now.AddMonths(dbClearMonth * -1);
                string FileName = MinDate.ToString("yyyy-MM-dd");

                foreach (string dbName in DataBaseNameList)
                {
                    db.DBName = dbName;
                    list.Clear();

                    // Names are matched exactly and case-sensitively. A database in the list that
                    // matches none of the three branches has nothing deleted.
                    if (dbName == "AWS_V5")
                    {
                        deleteSql.Clear();
                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete from AWS_V5.dbo.t_BAS_BucketStock");
                        // Of the bucket stock rows older than the cutoff, only those with
                        // Validflag 0 are removed.
                        deleteSql.AppendLine(" where Validflag=0");
                        deleteSql.AppendLine(string.Format(" and CreateTime<'{0}'", FileName));
                        // The list holds this database's statements only, and each
                        // ExecuteSqlTran_1 call replays the earlier ones in one transaction before
                        // the new one. Deletes that have already run find no rows the second time,
                        // but the whole list rolls back together if any one statement fails.
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete from AWS_V5.dbo.t_BAS_BucketStockAdjustment");
                        deleteSql.AppendLine(string.Format(" where AdjustTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        // Linked rows are found by joining to t_MFG_WorkOrder on WorkOrderNo and
                        // filtering on the work order's CreateTime. These deletes must therefore
                        // run before t_MFG_WorkOrder is cleared below; after that, the join finds
                        // no old work orders and the linked rows stay.
                        deleteSql.AppendLine(" delete t1 from AWS_V5.dbo.t_BAS_BucketStockWorkOrder t1,AWS_V5.dbo.t_MFG_WorkOrder t2 ");
                        deleteSql.AppendLine(" where  t1.WorkOrderNo=t2.WorkOrderNo  ");
                        deleteSql.AppendLine(string.Format(" and t2.CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete t1 from AWS_V5.dbo.t_MFG_WeighingRecord t1,AWS_V5.dbo.t_MFG_WorkOrder t2 ");
                        deleteSql.AppendLine(" where  t1.WorkOrderNo=t2.WorkOrderNo  ");
                        deleteSql.AppendLine(string.Format(" and t2.CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete t1 from AWS_V5.dbo.t_MFG_WeighingRecordBarcode t1,AWS_V5.dbo.t_MFG_WorkOrder t2 ");
                        deleteSql.AppendLine(" where  t1.WorkOrderNo=t2.WorkOrderNo  ");
                        deleteSql.AppendLine(string.Format(" and t2.CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete t1 from AWS_V5.dbo.t_MFG_WorkOrderCompletionBarcode t1,AWS_V5.dbo.t_MFG_WorkOrder t2 ");
                        deleteSql.AppendLine(" where  t1.WorkOrderNo=t2.WorkOrderNo  ");
                        deleteSql.AppendLine(string.Format(" and t2.CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete t1 from AWS_V5.dbo.t_MFG_WorkOrderFormula t1,AWS_V5.dbo.t_MFG_WorkOrder t2 ");
                        deleteSql.AppendLine(" where  t1.WorkOrderNo=t2.WorkOrderNo  ");
                        deleteSql.AppendLine(string.Format(" and t2.CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete from AWS_V5.dbo.t_MFG_WorkOrder");
                        deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        // Alarm log rows are aged by AlarmTime rather than CreateTime.
                        deleteSql.AppendLine(" delete from AWS_V5.dbo.t_SYS_AlarmLog ");
                        deleteSql.AppendLine(string.Format(" where AlarmTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        // COUNT(*) always returns one row, so ToString and int.Parse get a number.
                        // object_id resolves the name in the connected database, which is AWS_V5
                        // here because DBName was set above.
                        bool IsExistInterfaceLog = int.Parse(db.ExecuteScalar("SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_SYS_InterfaceLog]')").ToString()) > 0;
                        if (IsExistInterfaceLog)
                        {
                            // The truncate runs outside the transaction list.
                            deleteSql.Clear();
                            deleteSql.AppendLine(" truncate table AWS_V5.dbo.t_SYS_InterfaceLog ");
                            // TRUNCATE empties the whole table, whatever the cutoff date, and
                            // through ExecuteNonQuery it runs with no timeout.
                            db.ExecuteNonQuery(deleteSql.ToString());

                        }

                    }
                    else if (dbName == "LineInventory")
                    {
                        deleteSql.Clear();
                        // The same Validflag rule as in AWS_V5 applies. This branch touches only
                        // stock, stock adjustments and material barcodes.
                        deleteSql.AppendLine(" delete from LineInventory.dbo.t_BAS_BucketStock");
                        deleteSql.AppendLine(" where Validflag=0");
                        deleteSql.AppendLine(string.Format(" and CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);


                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete from LineInventory.dbo.t_BAS_BucketStockAdjustment");
                        deleteSql.AppendLine(string.Format(" where AdjustTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);


                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete from [LineInventory].[dbo].[t_BAS_MaterialBarcode] ");
                        deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                    }

                    else if (dbName == "AMMWS")
                    {
                        deleteSql.Clear();
                        // Each of the six tables checked here is deleted from only when it exists
                        // in the connected database. A missing table is never added to the list,
                        // so it cannot make a later replay fail.
                        if (int.Parse(db.ExecuteScalar("SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_MFG_ProcessDataCollection]')").ToString()) > 0)
                        {
                            deleteSql.Clear();
                            deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_ProcessDataCollection ");
                            deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                            list.Add(deleteSql.ToString());
                            if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        }

                        if (int.Parse(db.ExecuteScalar("SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_MFG_ProcessTypeRecord]')").ToString()) > 0)
                        {
                            deleteSql.Clear();
                            deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_ProcessTypeRecord ");
                            deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                            list.Add(deleteSql.ToString());
                            if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        }
                        if (int.Parse(db.ExecuteScalar("SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_MFG_WorkingTimeRecord]')").ToString()) > 0)
                        {
                            deleteSql.Clear();
                            deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_WorkingTimeRecord ");
                            deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                            list.Add(deleteSql.ToString());
                            if (isCom) isCom = db.ExecuteSqlTran_1(list);
                        }

                        if (int.Parse(db.ExecuteScalar("SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_MFG_WeighingRecheckRecord]')").ToString()) > 0)
                        {
                            deleteSql.Clear();
                            deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_WeighingRecheckRecord ");
                            // Recheck records use RecheckingTime as their age column.
                            deleteSql.AppendLine(string.Format(" where RecheckingTime<'{0}'", FileName));
                            list.Add(deleteSql.ToString());
                            if (isCom) isCom = db.ExecuteSqlTran_1(list);
                        }

                        if (int.Parse(db.ExecuteScalar("SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_MFG_WorkingDataCollection]')").ToString()) > 0)
                        {
                            deleteSql.Clear();
                            deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_WorkingDataCollection");
                            deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                            list.Add(deleteSql.ToString());
                            if (isCom) isCom = db.ExecuteSqlTran_1(list);
                        }

                        if (int.Parse(db.ExecuteScalar("SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_MFG_WorkOrderPackingList]')").ToString()) > 0)
                        {
                            deleteSql.Clear();
                            deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_WorkOrderPackingList");
                            deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                            list.Add(deleteSql.ToString());
                            if (isCom) isCom = db.ExecuteSqlTran_1(list);
                        }




                        deleteSql.Clear();
                        // Unlike the checked tables above, these tables are assumed to exist. If
                        // one is missing, the SqlException from ExecuteSqlTran_1 ends the whole
                        // run through the catch below.
                        deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_WeighingRecord ");
                        deleteSql.AppendLine(string.Format(" where WeighTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_WeighingRecordBarcode");
                        deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_WorkOrderCompletionBarcode ");
                        deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        // Routing rows are deleted only for work orders created before the cutoff.
                        deleteSql.AppendLine(" delete t1 from AMMWS.dbo.t_MFG_WorkOrderBlowdownRouting t1,AMMWS.dbo.t_MFG_WorkOrder t2 ");
                        deleteSql.AppendLine(" where  t1.WorkOrderNo=t2.WorkOrderNo  ");
                        deleteSql.AppendLine(string.Format(" and t2.CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete t1 from AMMWS.dbo.t_MFG_WorkOrderProcess t1,AMMWS.dbo.t_MFG_WorkOrder t2 ");
                        deleteSql.AppendLine(" where  t1.WorkOrderNo=t2.WorkOrderNo  ");
                        deleteSql.AppendLine(string.Format(" and t2.CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete t1 from AMMWS.dbo.t_MFG_WorkOrderFormula t1,AMMWS.dbo.t_MFG_WorkOrder t2 ");
                        deleteSql.AppendLine(" where  t1.WorkOrderNo=t2.WorkOrderNo  ");
                        deleteSql.AppendLine(string.Format(" and t2.CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        // Cleared only after the routing, process and formula joins above have
                        // used its CreateTime to find their rows.
                        deleteSql.AppendLine(" delete from AMMWS.dbo.t_MFG_WorkOrder");
                        deleteSql.AppendLine(string.Format(" where CreateTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        deleteSql.Clear();
                        deleteSql.AppendLine(" delete from AMMWS.dbo.t_SYS_AlarmLog ");
                        deleteSql.AppendLine(string.Format(" where AlarmTime<'{0}'", FileName));
                        list.Add(deleteSql.ToString());
                        if (isCom) isCom = db.ExecuteSqlTran_1(list);

                        // This is the same truncate as in AWS_V5.
                        bool IsExistInterfaceLog = int.Parse(db.ExecuteScalar("SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_SYS_InterfaceLog]')").ToString()) > 0;
                        if (IsExistInterfaceLog)
                        {
                            deleteSql.Clear();
                            deleteSql.AppendLine(" truncate table AMMWS.dbo.t_SYS_InterfaceLog ");
                            db.ExecuteNonQuery(deleteSql.ToString());

                        }

                    }

                }

            }
            catch (Exception ER)
            {
                // Cleanup stops at the first exception, so databases later in the list are not
                // processed. Statements already committed by earlier ExecuteSqlTran_1 calls stay
                // deleted.
                ArrayList list = new ArrayList();
                list.Add("数据库清理失败");
                Log.GetIns().WriteReadmeLog(list, Log.LogType.System);
                Log.GetIns().WriteErrorLog(ER, Log.LogType.System);
                // The catch reports false, with no record of which database or step stopped the
                // run.
                isCom = false;
            }

            // True only when every transaction call returned true and nothing threw. Database
            // names that matched no branch still count as success.
            return isCom;
        }
        /// <summary>
        /// 数据库文件瘦身
        /// </summary>
        /// <param name="DataBaseNameList"></param>
        /// <returns></returns>
        public bool DBFileClear(ArrayList DataBaseNameList)
        {
            try
            {
                StringBuilder sql = new StringBuilder();
                foreach (string dbName in DataBaseNameList)
                {
                    // Each database gets one DBCC SHRINKDATABASE, with its name bracketed and any
                    // ] doubled.
                    sql.AppendLine(string.Format("  DBCC SHRINKDATABASE([{0}]) ", dbName.Replace("]", "]]")));

                }

                // All shrink statements run as one batch on a master connection with no command
                // timeout, so a slow shrink is not cancelled by the client.
                NewDB().ExecuteNonQuery(sql.ToString());

                return true;
            }
            catch (Exception ER)
            {
                // Failures are logged and reported as false, in the same way as DBBackup.
                ArrayList list = new ArrayList();
                list.Add("数据库瘦身失败");
                Log.GetIns().WriteReadmeLog(list, Log.LogType.System);
                Log.GetIns().WriteErrorLog(ER, Log.LogType.System);
                return false;
            }
        }


    }
}
