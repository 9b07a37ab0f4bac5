using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;
using AutoScale.Model;
using Common;

namespace AutoScale.BLL
{
    /// <summary>
    /// 主画面: 工单队列, 料桶, 原料条码, 报警记录, 及画面间的工单刷新事件
    /// </summary>
    public class B_MainForm
    {
        public delegate void ParamEventArgs();
        public delegate void UpdateWorkOrderBatchEventArgs(string WorkOrderNo, int Batch);
        public delegate void AddWorkOrderEventArgs(object obj);
        public delegate void UpdateWorkOrderBatchSWSEventArgs(string MachineCode, string WorkOrderNo, int Batch, bool isComplete);

        /// <summary>工单列表有变化 (新增, 插单, 结单)</summary>
        public static event ParamEventArgs RefreshWorkOrder;
        /// <summary>工单完成的批数有变化</summary>
        public static event UpdateWorkOrderBatchEventArgs UpdateWorkOrderBatch;
        /// <summary>手动秤 (SWS) 某机台 (参数为机台号 "0".."8") 的工单列表有变化</summary>
        public static event AddWorkOrderEventArgs RefreshSWSWorkOrder;
        /// <summary>手动秤 (SWS) 某机台的工单批数有变化</summary>
        public static event UpdateWorkOrderBatchSWSEventArgs UpdateWorkOrderBatchSWS;

        public static void RefreshWorkOrderList()
        {
            RefreshWorkOrder?.Invoke();
        }

        internal static void OnUpdateWorkOrderBatch(string WorkOrderNo, int Batch)
        {
            UpdateWorkOrderBatch?.Invoke(WorkOrderNo, Batch);
        }

        internal static void OnRefreshSWSWorkOrder(int MachineCode)
        {
            RefreshSWSWorkOrder?.Invoke(MachineCode.ToString());
        }

        internal static void OnUpdateWorkOrderBatchSWS(int MachineCode, string WorkOrderNo, int Batch, bool isComplete)
        {
            UpdateWorkOrderBatchSWS?.Invoke(MachineCode.ToString(), WorkOrderNo, Batch, isComplete);
        }

        /// <summary>
        /// 测试数据库连接, 结果存入 Mtd.DatabaseConnectionOK
        /// </summary>
        public void TestDBConn()
        {
            try
            {
                DbHelperSQL.TestConnection();
                Mtd.DatabaseConnectionOK = true;
            }
            catch (Exception ex)
            {
                Mtd.DatabaseConnectionOK = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        private const string WorkOrderListSql = "SELECT w.WorkOrderNo, w.FormulaCode, f.FormulaName, w.TargetBatchNum AS BatchNum, w.OrderState FROM t_MFG_WorkOrder w LEFT JOIN t_BAS_Formula f ON f.GUID = w.FormulaGUID ";

        /// <summary>
        /// 未完成的工单 (等待 1, 生产 2), 生产中的在前, 其余按队列顺序: WorkOrderNo, FormulaCode, FormulaName, BatchNum, OrderState
        /// </summary>
        public DataTable GetWorkOrderList()
        {
            return GetWorkOrderList(null);
        }

        /// <summary>
        /// 未完成的工单; Authority 为 A/B 时只取该权限的工单, null 取全部
        /// </summary>
        public DataTable GetWorkOrderList(string Authority)
        {
            return WorkOrderList(Authority, null);
        }

        /// <summary>
        /// 本机台 (Mtd.MachineID) 未完成的工单 (工单画面 M010); Authority 同上
        /// </summary>
        public DataTable GetMachineWorkOrderList(string Authority)
        {
            return WorkOrderList(Authority, MachineID());
        }

        private DataTable WorkOrderList(string Authority, int? MachineID)
        {
            return DbHelperSQL.Query(WorkOrderListSql + "WHERE w.OrderState IN (1, 2) AND (@Authority IS NULL OR w.Authority = @Authority) AND (@MachineID IS NULL OR w.MachineID = @MachineID) ORDER BY w.OrderState DESC, w.IsJump DESC, w.SortID, w.id",
                new SqlParameter("@Authority", (object)Authority ?? DBNull.Value), new SqlParameter("@MachineID", (object)MachineID ?? DBNull.Value)).Tables[0];
        }

        /// <summary>
        /// 工单进度: 最近完成的 FinishedCount 张工单 (先完成的在前), 接着未完成的工单, 共最多 Count 行
        /// </summary>
        public DataTable GetWorkOrderList(int FinishedCount, int Count)
        {
            DataTable finished = DbHelperSQL.Query(WorkOrderListSql + "WHERE w.OrderState = 3 ORDER BY w.EndTime DESC, w.id DESC").Tables[0];
            DataTable dt = finished.Clone();
            for (int i = Math.Min(FinishedCount, finished.Rows.Count) - 1; i >= 0; i--)
                dt.ImportRow(finished.Rows[i]);
            foreach (DataRow row in GetWorkOrderList(null).Rows)
            {
                if (dt.Rows.Count >= Count) break;
                dt.ImportRow(row);
            }
            return dt;
        }

        /// <summary>
        /// 本机台各料桶: BucketNo (桶号数字, 如 "3"), PartNo, PartName, IOValue (料桶类型, 1/0)
        /// </summary>
        public DataTable GetBucketsInfo()
        {
            DataTable dt = DbHelperSQL.Query("SELECT b.BucketNo, b.PartNo, m.PartName, b.IOValue FROM t_BAS_Bucket b LEFT JOIN t_BAS_Material m ON m.PartNo = b.PartNo WHERE b.MachineID = @MachineID ORDER BY b.BucketNo",
                new SqlParameter("@MachineID", MachineID())).Tables[0];
            foreach (DataRow row in dt.Rows)
                row["BucketNo"] = BucketNumber(row["BucketNo"].ToString()).ToString();
            return dt;
        }

        /// <summary>
        /// 原料条码是否可投入料桶 (条码可为 "条码,..." , 取第一段). 返回该原料所在料桶的桶号, 或报警代码:
        /// 91 条码不存在 (不合法), 92 条码已投料, 93 条码已过期, 94 原料不在本机台任何料桶 (物料和桶不匹配)
        /// </summary>
        public int IsValidBarcode(string Barcode)
        {
            string barcode = FirstField(Barcode);
            DataTable dt = DbHelperSQL.Query("SELECT MaterialNo, ExpiryDate FROM LineInventory.dbo.t_BAS_MaterialBarcode WHERE Barcode = @Barcode",
                new SqlParameter("@Barcode", barcode)).Tables[0];
            if (dt.Rows.Count == 0) return 91;
            if (Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM t_BAS_BucketStock WHERE Barcode = @Barcode",
                new SqlParameter("@Barcode", barcode))) > 0) return 92;
            if (dt.Rows[0]["ExpiryDate"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]) < DateTime.Today) return 93;
            return BucketOfPart(dt.Rows[0]["MaterialNo"].ToString());
        }

        /// <summary>
        /// 条码即料号: 返回该料号所在料桶的桶号; 91 料号不存在, 94 料号不在本机台任何料桶
        /// </summary>
        public int IsValidBarcodeOnlyPartNo(string Barcode)
        {
            string partNo = FirstField(Barcode);
            if (Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM t_BAS_Material WHERE PartNo = @PartNo",
                new SqlParameter("@PartNo", partNo))) == 0) return 91;
            return BucketOfPart(partNo);
        }

        /// <summary>
        /// 原料条码所在的料桶 (如 NO.03); 条码不存在或原料不在料桶时为空
        /// </summary>
        public string GetBarcodeBucketNo(string Barcode)
        {
            object o = DbHelperSQL.GetSingle("SELECT b.BucketNo FROM LineInventory.dbo.t_BAS_MaterialBarcode mb JOIN t_BAS_Bucket b ON b.PartNo = mb.MaterialNo WHERE mb.Barcode = @Barcode AND b.MachineID = @MachineID",
                new SqlParameter("@Barcode", FirstField(Barcode)), new SqlParameter("@MachineID", MachineID()));
            return o == null || o == DBNull.Value ? "" : o.ToString();
        }

        /// <summary>
        /// 投料: 原料条码 (及其重量) 记入其原料所在料桶的库存
        /// </summary>
        public void AddBarcodeToBucket(MaterialBarcodeModel model)
        {
            string barcode = FirstField(model.Barcode);
            DbHelperSQL.ExecuteSql("INSERT INTO t_BAS_BucketStock (BucketNo, MaterialNo, Barcode, Qty, Validflag, op1, CreateTime) " +
                "SELECT b.BucketNo, mb.MaterialNo, mb.Barcode, mb.Qty, 1, @op1, GETDATE() FROM LineInventory.dbo.t_BAS_MaterialBarcode mb JOIN t_BAS_Bucket b ON b.PartNo = mb.MaterialNo " +
                "WHERE mb.Barcode = @Barcode AND b.MachineID = @MachineID",
                new SqlParameter("@Barcode", barcode), new SqlParameter("@op1", (object)model.op1 ?? DBNull.Value), new SqlParameter("@MachineID", MachineID()));
        }

        /// <summary>
        /// 手动秤投料: 同 AddBarcodeToBucket, 操作人为当前用户
        /// </summary>
        public void AddBarcodeToBucketForManualScale(string Barcode)
        {
            AddBarcodeToBucket(new MaterialBarcodeModel { Barcode = Barcode, op1 = Mtd.UserName });
        }

        /// <summary>
        /// 记录报警
        /// </summary>
        public void AddAlarmLog(AlarmModel model)
        {
            InsertAlarm(model);
        }

        internal static int InsertAlarm(AlarmModel model)
        {
            return DbHelperSQL.ExecuteSql("INSERT INTO t_SYS_AlarmLog (AlarmCode, AlarmMsg, AlarmNote, AlarmGroup, WorkOrderNo, Batch, AlarmTime) VALUES (@AlarmCode, @AlarmMsg, @AlarmNote, @AlarmGroup, @WorkOrderNo, @Batch, GETDATE())",
                new SqlParameter("@AlarmCode", (object)model.AlarmCode ?? DBNull.Value), new SqlParameter("@AlarmMsg", (object)model.AlarmMsg ?? DBNull.Value),
                new SqlParameter("@AlarmNote", (object)model.AlarmNote ?? DBNull.Value), new SqlParameter("@AlarmGroup", (object)model.AlarmGroup ?? DBNull.Value),
                new SqlParameter("@WorkOrderNo", (object)model.WorkOrderNo ?? DBNull.Value), new SqlParameter("@Batch", model.Batch));
        }

        /// <summary>
        /// 可否切单: 队列中有等待的工单可以插到前面
        /// </summary>
        public bool CanJumpOrderQueue()
        {
            return Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE OrderState = 1")) > 0;
        }

        /// <summary>
        /// 切单: 当前工单回到等待 (1) 并标记为插单, 队列中最前的等待工单随后生产
        /// </summary>
        public void UpdateJumpState(string WorkOrderNo)
        {
            DbHelperSQL.ExecuteSql("UPDATE t_MFG_WorkOrder SET IsJump = 1, OrderState = 1 WHERE WorkOrderNo = @WorkOrderNo",
                new SqlParameter("@WorkOrderNo", WorkOrderNo));
        }

        /// <summary>
        /// HMI 用: 表0 最多 MaterialCount 个原料 (id, PartNo), 表1 最多 WorkOrderCount 张未完成工单 (id, WorkOrderNo, FormulaCode);
        /// PartClass 不为 null 时只取该类原料
        /// </summary>
        public DataSet GetHMI(int MaterialCount, int WorkOrderCount, string PartClass)
        {
            DataSet ds = new DataSet();
            DataTable materials = DbHelperSQL.Query("SELECT TOP (@n) id, PartNo FROM t_BAS_Material WHERE (@PartClass IS NULL OR PartClass = @PartClass) ORDER BY id",
                new SqlParameter("@n", MaterialCount), new SqlParameter("@PartClass", (object)PartClass ?? DBNull.Value)).Tables[0];
            DataTable orders = DbHelperSQL.Query("SELECT TOP (@n) id, WorkOrderNo, FormulaCode FROM t_MFG_WorkOrder WHERE OrderState IN (1, 2) ORDER BY SortID, id",
                new SqlParameter("@n", WorkOrderCount)).Tables[0];
            ds.Tables.Add(materials.Copy());
            DataTable o = orders.Copy();
            o.TableName = "Table1";
            ds.Tables.Add(o);
            return ds;
        }

        /// <summary>
        /// 菜单的权限等级: MenuName, LevelID
        /// </summary>
        public DataTable GetMenuLevel()
        {
            return DbHelperSQL.Query("SELECT MenuName, LevelID FROM t_SYS_MenuLevel").Tables[0];
        }

        private static string FirstField(string data)
        {
            string[] arr = (data ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return arr.Length > 0 ? arr[0].Trim() : "";
        }

        private int BucketOfPart(string PartNo)
        {
            object o = DbHelperSQL.GetSingle("SELECT BucketNo FROM t_BAS_Bucket WHERE PartNo = @PartNo AND MachineID = @MachineID ORDER BY BucketNo",
                new SqlParameter("@PartNo", PartNo), new SqlParameter("@MachineID", MachineID()));
            return o == null || o == DBNull.Value ? 94 : BucketNumber(o.ToString());
        }

        /// <summary>
        /// 桶号 "NO.03" (或 "MT.3", "3") 的数字
        /// </summary>
        internal static int BucketNumber(string BucketNo)
        {
            string s = BucketNo.Trim();
            int i = s.IndexOf('.');
            return int.Parse(i >= 0 ? s.Substring(i + 1) : s);
        }

        internal static int MachineID()
        {
            int id;
            return int.TryParse(Mtd.MachineID, out id) ? id : 0;
        }
    }
}
