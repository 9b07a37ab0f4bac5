using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;
using AutoScale.Model;
using Common;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 工单: 新增, 队列, 状态 (OrderState 1 等待, 2 生产, 3 完成), 配方明细, 导出
    /// </summary>
    public class B_WorkOrder
    {
        /// <summary>
        /// 工单的配方代码及目标批数: FormulaCode, TargetBatchNum
        /// </summary>
        public DataTable GetWorkOrderInfoForModbus(string WorkOrderNo)
        {
            return DbHelperSQL.Query("SELECT FormulaCode, TargetBatchNum FROM t_MFG_WorkOrder WHERE WorkOrderNo=@WorkOrderNo",
                new SqlParameter("@WorkOrderNo", WorkOrderNo)).Tables[0];
        }

        /// <summary>
        /// 工单的称量明细 (StationUI FormulaModel 的列): 每个料桶一行, 工单次序 Sort/DenseRank
        /// </summary>
        private const string WorkOrderFormulaSql =
            "SELECT w.id AS WorkOrderid, wf.id AS Materialid, w.WorkOrderNo, w.FormulaCode AS FormulaNo, f.FormulaName, w.ProductNo, " +
            "w.TargetBatchNum AS Batch, w.FinishBatchNum + 1 AS CurrentBatch, w.OrderState, w.IsJump, " +
            "DENSE_RANK() OVER (ORDER BY w.SortID, w.id) AS Sort, DENSE_RANK() OVER (ORDER BY w.id) AS DenseRank, " +
            "wf.ChannelNo, wf.ChannelNo_Sort, wf.MaterialNo, wf.MaterialName, wf.SetValue, wf.Speed2, wf.Speed3, wf.Inching AS Inch, wf.DropDiff AS [Drop], " +
            "wf.Tolerance, wf.Tolerance AS Overproof " +
            "FROM t_MFG_WorkOrder w JOIN t_MFG_WorkOrderFormula wf ON wf.WorkOrderNo = w.WorkOrderNo AND wf.Authority = 'B' " +
            "LEFT JOIN t_BAS_Formula f ON f.GUID = w.FormulaGUID ";

        /// <summary>
        /// 本机台下一张要生产的工单 (生产中的, 否则插单的, 否则队列最前的等待工单) 的称量明细
        /// </summary>
        public DataSet GetWorkOrder()
        {
            return DbHelperSQL.Query(WorkOrderFormulaSql + "WHERE w.id = (SELECT TOP 1 id FROM t_MFG_WorkOrder WHERE OrderState IN (1, 2) AND MachineID = @MachineID " +
                "ORDER BY OrderState DESC, IsJump DESC, SortID, id) ORDER BY wf.ChannelNo_Sort",
                new SqlParameter("@MachineID", B_MainForm.MachineID()));
        }

        /// <summary>
        /// 指定工单 (t_MFG_WorkOrder.id) 的称量明细
        /// </summary>
        public DataSet GetWorkOrderid(int WorkOrderid)
        {
            return DbHelperSQL.Query(WorkOrderFormulaSql + "WHERE w.id = @id ORDER BY wf.ChannelNo_Sort", new SqlParameter("@id", WorkOrderid));
        }

        /// <summary>
        /// 改工单状态 (1 等待, 2 生产, 3 完成); 工单号为空时把所有生产中的工单改为该状态 (开机复位)
        /// </summary>
        public bool UpdateWorkOrderState(string WorkOrderNo, int OrderState)
        {
            string sql = "UPDATE t_MFG_WorkOrder SET OrderState = @OrderState, " +
                "StartTime = CASE WHEN @OrderState = 2 AND StartTime IS NULL THEN GETDATE() ELSE StartTime END, " +
                "EndTime = CASE WHEN @OrderState = 3 THEN GETDATE() ELSE EndTime END ";
            if (string.IsNullOrEmpty(WorkOrderNo))
            {
                DbHelperSQL.ExecuteSql(sql + "WHERE OrderState = 2", new SqlParameter("@OrderState", OrderState));
                return true;
            }
            return DbHelperSQL.ExecuteSql(sql + "WHERE WorkOrderNo = @WorkOrderNo",
                new SqlParameter("@OrderState", OrderState), new SqlParameter("@WorkOrderNo", WorkOrderNo)) > 0;
        }

        /// <summary>
        /// 结单: 工单以已完成的批数 (TargetBatchNum) 结束
        /// </summary>
        public void UpdateWorkOrder(WorkOrderModel model)
        {
            DbHelperSQL.ExecuteSql("UPDATE t_MFG_WorkOrder SET TargetBatchNum = @Batch, FinishBatchNum = @Batch, OrderState = 3, EndTime = GETDATE() WHERE WorkOrderNo = @WorkOrderNo",
                new SqlParameter("@Batch", model.TargetBatchNum), new SqlParameter("@WorkOrderNo", model.WorkOrderNo));
        }

        /// <summary>
        /// 记录工单的料桶库存操作 (StockType, 如 WorkOrderBucketStockType.解除库存)
        /// </summary>
        public void BucketStockWorkOrder(string WorkOrderNo, int StockType)
        {
            DbHelperSQL.ExecuteSql("INSERT INTO t_BAS_BucketStockWorkOrder (WorkOrderNo, StockType, CreateTime) VALUES (@WorkOrderNo, @StockType, GETDATE())",
                new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@StockType", StockType));
        }

        public void BucketStockWorkOrder(string WorkOrderNo, StockArae StockType)
        {
            BucketStockWorkOrder(WorkOrderNo, (int)StockType);
        }

        /// <summary>
        /// 工单各料桶的称量参数: ChannelNo, Speed2, Speed3, Inch, Drop, Overproof
        /// </summary>
        public DataSet GetWorkOrderUpdateParameter(string WorkOrderNo)
        {
            return DbHelperSQL.Query("SELECT ChannelNo, Speed2, Speed3, Inching AS Inch, DropDiff AS [Drop], Tolerance AS Overproof FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = @WorkOrderNo AND Authority = 'B'",
                new SqlParameter("@WorkOrderNo", WorkOrderNo));
        }

        /// <summary>
        /// 手动秤 (SWS) 机台下一张可插单的等待工单: id, SortID
        /// </summary>
        public DataTable GetSWSJumpWorkOrder(int MachineCode)
        {
            return new BLL.AWS.B_WorkOrder().GetSwitchWorkOrder(MachineCode);
        }

        /// <summary>
        /// 手动秤 (SWS) 插单: 工单 id 排到当前工单之前, 当前工单回到等待
        /// </summary>
        public void SWSJumpWorkOrder(string WorkOrderNo, int id, int SortID)
        {
            new BLL.AWS.B_WorkOrder().SwitchWorkOrder(WorkOrderNo, id, SortID);
        }

        /// <summary>
        /// 新增工单: 工单号 = 生产日期 yyyyMMdd + 3 位流水, 复制配方明细 (B, 及 A 配方) 为工单明细; 重量 g 换成 kg.
        /// 投料机型 (FunctionType 2) 每个料桶 (MachineCode) 一张工单, 只取该料桶的明细
        /// </summary>
        public void AddWorkOrder(WorkOrderModel model)
        {
            string prefix = model.FormDate2.ToString("yyyyMMdd");
            int n = Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo LIKE @prefix", new SqlParameter("@prefix", prefix + "%")));
            string wo;
            do
            {
                n++;
                wo = prefix + n.ToString("000");
            } while (Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM t_MFG_WorkOrder WHERE WorkOrderNo = @wo", new SqlParameter("@wo", wo))) > 0);
            model.WorkOrderNo = wo;
            bool perBucket = Mtd.FunctionType == 2;
            decimal factor = Mtd.FunctionType == 3 && Mtd.MachineType == 99 ? 1m : 0.001m;

            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(new KeyValuePair<string, SqlParameter[]>(
                "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, FormulaGUID, FormulaCode, FormulaGUIDA, ProductNo, TargetBatchNum, FinishBatchNum, OrderWeight, RejectsWeight, OrderState, IsJump, SortID, MachineID, MachineCode, Authority, FormDate, CreateTime) " +
                "SELECT @WorkOrderNo, GUID, FormulaCode, @FormulaGUIDA, @ProductNo, @Batch, 0, @OrderWeight, 0, 1, 0, (SELECT ISNULL(MAX(SortID), 0) + 1 FROM t_MFG_WorkOrder), @MachineID, @MachineCode, @Authority, @FormDate, GETDATE() " +
                "FROM t_BAS_Formula WHERE GUID = @FormulaGUID",
                new[] { new SqlParameter("@WorkOrderNo", wo), new SqlParameter("@FormulaGUIDA", (object)model.FormulaGUIDA ?? DBNull.Value),
                    new SqlParameter("@ProductNo", (object)model.ProductNo ?? DBNull.Value), new SqlParameter("@Batch", model.OrderBatchNum ?? 0),
                    new SqlParameter("@OrderWeight", (object)model.OrderWeight ?? DBNull.Value), new SqlParameter("@MachineID", model.MachineID),
                    new SqlParameter("@MachineCode", model.MachineCode), new SqlParameter("@Authority", (object)model.Authority ?? DBNull.Value),
                    new SqlParameter("@FormDate", model.FormDate2), new SqlParameter("@FormulaGUID", (object)model.FormulaGUID ?? DBNull.Value) }));
            foreach (KeyValuePair<string, string> ab in new[] { new KeyValuePair<string, string>("B", model.FormulaGUID), new KeyValuePair<string, string>("A", model.FormulaGUIDA) })
            {
                if (string.IsNullOrEmpty(ab.Value)) continue;
                cmds.Add(new KeyValuePair<string, SqlParameter[]>(
                    "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, Authority, ChannelNo, ChannelNo_Sort, MaterialNo, MaterialName, MaterialWeight, SetValue, Speed2, Speed3, Inching, DropDiff, Tolerance, MachineCode) " +
                    "SELECT @WorkOrderNo, @Authority, e.BucketNo, e.ChannelNo, e.MaterialNo, m.PartName, e.MaterialWeight, e.MaterialWeight * @Factor, e.Speed2, e.Speed3, e.Inching, e.DropDiff, e.Tolerance, e.MachineCode " +
                    "FROM t_BAS_FormulaEntry e LEFT JOIN t_BAS_Material m ON m.PartNo = e.MaterialNo WHERE e.GUID = @GUID AND (@PerBucket = 0 OR e.MachineCode = @MachineCode)",
                    new[] { new SqlParameter("@WorkOrderNo", wo), new SqlParameter("@Authority", ab.Key), new SqlParameter("@Factor", factor),
                        new SqlParameter("@GUID", ab.Value), new SqlParameter("@PerBucket", perBucket ? 1 : 0), new SqlParameter("@MachineCode", model.MachineCode) }));
            }
            DbHelperSQL.ExecuteSqlTran(cmds);
            if (perBucket) B_MainForm.OnRefreshSWSWorkOrder(model.MachineCode);
        }

        /// <summary>
        /// 配方 (配方代码) 至少有一个微磅原料 (放在料桶中, 由机台称量)
        /// </summary>
        public bool OneMicroMaterialatLeast(string FormulaCode)
        {
            return Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM t_BAS_FormulaEntry e JOIN t_BAS_Formula f ON f.GUID = e.GUID WHERE f.FormulaCode = @FormulaCode AND e.BucketNo <> ''",
                new SqlParameter("@FormulaCode", FormulaCode))) > 0;
        }

        /// <summary>
        /// 配方明细 (新增工单画面): MachineCode, MachineCode2, BucketNo, MaterialNo, PartName, MaterialWeight (g)
        /// </summary>
        public DataTable GetFormulaEntry(string GUID)
        {
            return DbHelperSQL.Query("SELECT e.MachineCode, e.MachineCode AS MachineCode2, e.BucketNo, e.MaterialNo, m.PartName, e.MaterialWeight FROM t_BAS_FormulaEntry e LEFT JOIN t_BAS_Material m ON m.PartNo = e.MaterialNo WHERE e.GUID = @GUID ORDER BY e.ChannelNo, e.EntryID",
                new SqlParameter("@GUID", GUID)).Tables[0];
        }

        /// <summary>
        /// 期间内完成的工单: id, WorkOrderNo, ProductNo, TargetBatchNum, FinishBatchNum, OrderWeight, RejectsWeight
        /// </summary>
        public DataTable GetFinishedWorkOrder(DateTime From, DateTime To)
        {
            return DbHelperSQL.Query("SELECT id, WorkOrderNo, ProductNo, TargetBatchNum, FinishBatchNum, OrderWeight, RejectsWeight FROM t_MFG_WorkOrder WHERE OrderState = 3 AND EndTime >= @From AND EndTime <= @To ORDER BY EndTime",
                new SqlParameter("@From", From), new SqlParameter("@To", To)).Tables[0];
        }

        /// <summary>
        /// 导出 (CSV): 工单在机台料桶称量的各批记录
        /// </summary>
        public DataTable GetWorkOrderForExport(string WorkOrderNo)
        {
            return ExportRecords(WorkOrderNo, false);
        }

        /// <summary>
        /// 导出 (CSV): 工单在机组电脑秤 (机台外) 称量的各批记录
        /// </summary>
        public DataTable GetWorkOrderForExportToMainScale(string WorkOrderNo)
        {
            return ExportRecords(WorkOrderNo, true);
        }

        private DataTable ExportRecords(string WorkOrderNo, bool Outside)
        {
            return DbHelperSQL.Query("SELECT WorkOrderNo, Barcode, Batch, ChannelNo, MaterialNo, MaterialName, SetValue, WeighingValue, WeighingTime FROM t_MFG_WeighingRecordBarcode WHERE WorkOrderNo = @WorkOrderNo AND IsOutside = @Outside ORDER BY Batch, id",
                new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@Outside", Outside)).Tables[0];
        }

        /// <summary>
        /// 工单明细: ChannelNo, MaterialNo, MaterialWeight, Speed2, Speed3, Inching, DropDiff, Tolerance; Authority 为 A/B 时只取该配方, null 取全部
        /// </summary>
        public DataTable GetWorkOrderFormula(string WorkOrderNo, string Authority)
        {
            return DbHelperSQL.Query("SELECT ChannelNo, MaterialNo, MaterialWeight, Speed2, Speed3, Inching, DropDiff, Tolerance FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = @WorkOrderNo AND (@Authority IS NULL OR Authority = @Authority) ORDER BY Authority, ChannelNo_Sort",
                new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@Authority", (object)Authority ?? DBNull.Value)).Tables[0];
        }
    }
}
