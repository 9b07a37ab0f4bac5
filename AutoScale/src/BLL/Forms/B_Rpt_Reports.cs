using System;
using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 报表查询画面 (菜单 M013-M020, M040, M047, M054, M058) 的数据: 期间 From-To, 工单号为空时不作条件;
    /// 列名同各报表 (.rdlc) 的字段
    /// </summary>
    public class B_Rpt_Reports
    {
        private static DataTable Query(string sql, DateTime From, DateTime To, string WorkOrderNo)
        {
            return DbHelperSQL.Query(sql, new SqlParameter("@From", From), new SqlParameter("@To", To), new SqlParameter("@WorkOrderNo", WorkOrderNo ?? "")).Tables[0];
        }

        /// <summary>
        /// 称量记录 (每笔): WorkOrderNo, FormulaCode, Batch, WeighTime, MaterialNo, WeighingValue (kg)
        /// </summary>
        public DataTable GetWeighingRecord(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT r.WorkOrderNo, w.FormulaCode, r.Batch, r.WeighingTime AS WeighTime, r.MaterialNo, r.WeighingValue FROM t_MFG_WeighingRecord r " +
                "LEFT JOIN t_MFG_WorkOrder w ON w.WorkOrderNo = r.WorkOrderNo WHERE r.WeighingTime >= @From AND r.WeighingTime <= @To AND (@WorkOrderNo = '' OR r.WorkOrderNo = @WorkOrderNo) " +
                "ORDER BY r.WorkOrderNo, r.Batch, r.ChannelNo_Sort", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 称量条码: WorkOrderNo, Batch, BatchWeight, Barcode (批次完成条码), MaterialNo, WeighingValue, MaterialBarcode (称量条码), CreateTime
        /// </summary>
        public DataTable GetWeighingBarcode(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT b.WorkOrderNo, b.Batch, c.BatchWeight, c.Barcode, b.MaterialNo, b.WeighingValue, b.Barcode AS MaterialBarcode, b.CreateTime FROM t_MFG_WeighingRecordBarcode b " +
                "LEFT JOIN t_MFG_WorkOrderCompletionBarcode c ON c.WorkOrderNo = b.WorkOrderNo AND c.Batch = b.Batch " +
                "WHERE b.CreateTime >= @From AND b.CreateTime <= @To AND (@WorkOrderNo = '' OR b.WorkOrderNo = @WorkOrderNo) ORDER BY b.WorkOrderNo, b.Batch, b.id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 报警记录: AlarmGroup, AlarmTime, AlarmCode, AlarmMsg, Notes, WorkOrderNo, Batch
        /// </summary>
        public DataTable GetErrorLog(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT AlarmGroup, AlarmTime, AlarmCode, AlarmMsg, AlarmNote AS Notes, WorkOrderNo, Batch FROM t_SYS_AlarmLog " +
                "WHERE AlarmTime >= @From AND AlarmTime <= @To AND (@WorkOrderNo = '' OR WorkOrderNo = @WorkOrderNo) ORDER BY AlarmTime, id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 料桶库存调整: MaterialNo, BucketNo, Qty, AdjustTime
        /// </summary>
        public DataTable GetBucketStockAdjust(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT MaterialNo, BucketNo, Qty, AdjustTime FROM t_BAS_BucketStockAdjustment WHERE AdjustTime >= @From AND AdjustTime <= @To ORDER BY AdjustTime, id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 工单成本分析 (期间内完成的工单): WorkOrderNo, FormulaCode, ProductNo, TargetBatchNum, FinishBatchNum, OrderWeight, ActualWeight (称量合计), RejectsWeight
        /// </summary>
        public DataTable GetWorkOrderCostAnalysis(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT w.WorkOrderNo, w.FormulaCode, w.ProductNo, w.TargetBatchNum, w.FinishBatchNum, w.OrderWeight, " +
                "(SELECT ISNULL(SUM(r.WeighingValue), 0) FROM t_MFG_WeighingRecord r WHERE r.WorkOrderNo = w.WorkOrderNo) AS ActualWeight, w.RejectsWeight " +
                "FROM t_MFG_WorkOrder w WHERE w.OrderState = 3 AND w.EndTime >= @From AND w.EndTime <= @To AND (@WorkOrderNo = '' OR w.WorkOrderNo = @WorkOrderNo) ORDER BY w.EndTime, w.id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 料桶入库记录: BucketNo, MaterialNo, UnitBarcodeWeight (条码重量), Barcode, CreateTime, ExpirationDate, op1
        /// </summary>
        public DataTable GetBucketStockInRecord(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT s.BucketNo, s.MaterialNo, s.Qty AS UnitBarcodeWeight, s.Barcode, s.CreateTime, mb.ExpiryDate AS ExpirationDate, s.op1 FROM t_BAS_BucketStock s " +
                "LEFT JOIN LineInventory.dbo.t_BAS_MaterialBarcode mb ON mb.Barcode = s.Barcode WHERE s.Barcode IS NOT NULL AND s.CreateTime >= @From AND s.CreateTime <= @To ORDER BY s.CreateTime, s.id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 原料耗用: MaterialNo, MaterialName, Times (称量次数), SetValue, WeighingValue (合计)
        /// </summary>
        public DataTable GetMaterialConsumption(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT MaterialNo, MAX(MaterialName) AS MaterialName, COUNT(*) AS Times, SUM(SetValue) AS SetValue, SUM(WeighingValue) AS WeighingValue FROM t_MFG_WeighingRecord " +
                "WHERE WeighingTime >= @From AND WeighingTime <= @To AND (@WorkOrderNo = '' OR WorkOrderNo = @WorkOrderNo) GROUP BY MaterialNo ORDER BY MaterialNo", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 手动称量 (RecordType 1-4): MaterialNo, WeighingValue, WeighTime, WorkOrderNo, Batch
        /// </summary>
        public DataTable GetManualWeighing(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT MaterialNo, WeighingValue, WeighingTime AS WeighTime, WorkOrderNo, Batch FROM t_MFG_WeighingRecord WHERE RecordType IN (1, 2, 3, 4) " +
                "AND WeighingTime >= @From AND WeighingTime <= @To AND (@WorkOrderNo = '' OR WorkOrderNo = @WorkOrderNo) ORDER BY WeighingTime, id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 批次报表的称量: WorkOrderNo, Batch, MaterialNo, PartName, ChannelNo, WeighingValue, IsError
        /// </summary>
        public DataTable GetBatchWeighing(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT WorkOrderNo, Batch, MaterialNo, MaterialName AS PartName, ChannelNo, WeighingValue, IsError FROM t_MFG_WeighingRecord " +
                "WHERE WeighingTime >= @From AND WeighingTime <= @To AND (@WorkOrderNo = '' OR WorkOrderNo = @WorkOrderNo) ORDER BY WorkOrderNo, Batch, ChannelNo_Sort", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 数据分析: 每笔称量的 WeighTime, MaterialNo, SetValue, WeighingValue, IsError (有称量时间的)
        /// </summary>
        public DataTable GetBatchWeighingForAnalyse(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT WeighingTime AS WeighTime, MaterialNo, SetValue, WeighingValue, IsError FROM t_MFG_WeighingRecord " +
                "WHERE WeighingTime >= @From AND WeighingTime <= @To AND (@WorkOrderNo = '' OR WorkOrderNo = @WorkOrderNo) ORDER BY WeighingTime, id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 批次报表的报警: AlarmTime, AlarmCode, AlarmMessage
        /// </summary>
        public DataTable GetBatchAlarm(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT AlarmTime, AlarmCode, AlarmMsg AS AlarmMessage FROM t_SYS_AlarmLog WHERE AlarmTime >= @From AND AlarmTime <= @To AND (@WorkOrderNo = '' OR WorkOrderNo = @WorkOrderNo) ORDER BY AlarmTime, id",
                From, To, WorkOrderNo);
        }

        /// <summary>
        /// 批次报表的追溯 (期间内投入料桶的原料条码): MaterialNo, PartName, WeighingValue, MaterialBarcode, FeedinOP, FeedinTime
        /// </summary>
        public DataTable GetBatchTrace(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT s.MaterialNo, m.PartName, s.Qty AS WeighingValue, s.Barcode AS MaterialBarcode, s.op1 AS FeedinOP, s.CreateTime AS FeedinTime FROM t_BAS_BucketStock s " +
                "LEFT JOIN t_BAS_Material m ON m.PartNo = s.MaterialNo WHERE s.Barcode IS NOT NULL AND s.CreateTime >= @From AND s.CreateTime <= @To " +
                "AND (@WorkOrderNo = '' OR s.MaterialNo IN (SELECT MaterialNo FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = @WorkOrderNo)) ORDER BY s.CreateTime, s.id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 空桶校秤记录: ScaleNo, Tolerance, StandardValue, RealValue, StartTime, EndTime, IsError (Y: 实测值超出标准值 ± 公差, 如校秤时所判)
        /// </summary>
        public DataTable GetEmptyBucketCheckScaleRecord(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT ScaleNo, Tolerance, StandardValue, RealValue, StartTime, EndTime, " +
                "CASE WHEN ABS(CAST(RealValue AS FLOAT) - CAST(StandardValue AS FLOAT)) > CAST(Tolerance AS FLOAT) THEN 'Y' ELSE 'N' END AS IsError " +
                "FROM t_SYS_ScaleCheckRecord WHERE StartTime >= @From AND StartTime <= @To ORDER BY StartTime, id", From, To, WorkOrderNo);
        }

        /// <summary>
        /// 自动校秤记录: ScaleNo, SetValue, Tolerance, CalibrateRealValue, CalibrateStartTime, CalibrateState (OK / NG), IsError (Y / N)
        /// </summary>
        public DataTable GetAutoCheckScaleRecord(DateTime From, DateTime To, string WorkOrderNo)
        {
            return Query("SELECT ScaleNo, SetValue, Tolerance, RealValue AS CalibrateRealValue, StartTime AS CalibrateStartTime, CASE WHEN IsError = 1 OR Abnormal = 1 THEN 'NG' ELSE 'OK' END AS CalibrateState, " +
                "CASE WHEN IsError = 1 THEN 'Y' ELSE 'N' END AS IsError " +
                "FROM t_SYS_AutoCheckScaleRecord WHERE StartTime >= @From AND StartTime <= @To ORDER BY StartTime, id", From, To, WorkOrderNo);
        }
    }
}
