using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using AutoScale.DAL;
using AutoScale.Model;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 称重记录 (实时, 每料桶每批一行; 重量 kg), 批次完成条码及其记录, 校秤记录
    /// </summary>
    public class B_WeighingRecord
    {
        /// <summary>t_MFG_WeighingRecord.RecordType: 0 机台自动, 1 手动模式, 2 在线手动秤, 3 手动秤, 4 电脑手动秤</summary>
        internal static int AddRecord(int RecordType, string WorkOrderNo, int Batch, string ChannelNo, int ChannelNo_Sort, string MaterialNo, string MaterialName,
            decimal SetValue, decimal WeighingValue, int IsError, int PrintError)
        {
            return DbHelperSQL.ExecuteSql("INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, ChannelNo, ChannelNo_Sort, MaterialNo, MaterialName, SetValue, WeighingValue, IsError, PrintError, RecordType, WeighingTime) " +
                "VALUES (@WorkOrderNo, @Batch, @ChannelNo, @ChannelNo_Sort, @MaterialNo, @MaterialName, @SetValue, @WeighingValue, @IsError, @PrintError, @RecordType, GETDATE())",
                RecordParameters(WorkOrderNo, Batch, ChannelNo, MaterialNo, MaterialName, SetValue, WeighingValue).Concat(new[] {
                    new SqlParameter("@ChannelNo_Sort", ChannelNo_Sort), new SqlParameter("@IsError", IsError),
                    new SqlParameter("@PrintError", PrintError), new SqlParameter("@RecordType", RecordType) }).ToArray());
        }

        internal static SqlParameter[] RecordParameters(string WorkOrderNo, int Batch, string ChannelNo, string MaterialNo, string MaterialName, decimal SetValue, decimal WeighingValue)
        {
            return new[] { new SqlParameter("@WorkOrderNo", (object)WorkOrderNo ?? DBNull.Value), new SqlParameter("@Batch", Batch),
                new SqlParameter("@ChannelNo", (object)ChannelNo ?? DBNull.Value), new SqlParameter("@MaterialNo", (object)MaterialNo ?? DBNull.Value),
                new SqlParameter("@MaterialName", (object)MaterialName ?? DBNull.Value), new SqlParameter("@SetValue", SetValue), new SqlParameter("@WeighingValue", WeighingValue) };
        }

        /// <summary>
        /// 一批完成的记录: 完成条码一行, 及其各料的称重记录 (IsOutside 机台外); 随后工单的完成批数至少为该批
        /// </summary>
        internal static KeyValuePair<string, SqlParameter[]> BarcodeRecord(string Barcode, string WorkOrderNo, int Batch, string ChannelNo, string MaterialNo, string MaterialName,
            decimal SetValue, decimal WeighingValue, bool IsOutside)
        {
            return new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_MFG_WeighingRecordBarcode (Barcode, WorkOrderNo, Batch, ChannelNo, MaterialNo, MaterialName, SetValue, WeighingValue, IsOutside, WeighingTime) " +
                "VALUES (@Barcode, @WorkOrderNo, @Batch, @ChannelNo, @MaterialNo, @MaterialName, @SetValue, @WeighingValue, @IsOutside, GETDATE())",
                RecordParameters(WorkOrderNo, Batch, ChannelNo, MaterialNo, MaterialName, SetValue, WeighingValue).Concat(new[] {
                    new SqlParameter("@Barcode", (object)Barcode ?? DBNull.Value), new SqlParameter("@IsOutside", IsOutside) }).ToArray());
        }

        internal static KeyValuePair<string, SqlParameter[]> FinishBatch(string WorkOrderNo, int Batch)
        {
            return new KeyValuePair<string, SqlParameter[]>("UPDATE t_MFG_WorkOrder SET FinishBatchNum = @Batch WHERE WorkOrderNo = @WorkOrderNo AND FinishBatchNum < @Batch",
                new[] { new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@Batch", Batch) });
        }

        internal static KeyValuePair<string, SqlParameter[]> CompletionBarcode(string WorkOrderNo, string ProductNo, string Barcode, int Batch, decimal BatchWeight,
            int AlarmType, string AlarmStation, string OperatorID)
        {
            return new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_MFG_WorkOrderCompletionBarcode (WorkOrderNo, ProductNo, Barcode, Batch, BatchWeight, AlarmType, AlarmStation, OperatorID, Uploaded, CreateTime) " +
                "VALUES (@WorkOrderNo, @ProductNo, @Barcode, @Batch, @BatchWeight, @AlarmType, @AlarmStation, @OperatorID, 0, GETDATE())",
                new[] { new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@ProductNo", (object)ProductNo ?? DBNull.Value),
                    new SqlParameter("@Barcode", (object)Barcode ?? DBNull.Value), new SqlParameter("@Batch", Batch), new SqlParameter("@BatchWeight", BatchWeight),
                    new SqlParameter("@AlarmType", AlarmType), new SqlParameter("@AlarmStation", (object)AlarmStation ?? DBNull.Value),
                    new SqlParameter("@OperatorID", (object)OperatorID ?? DBNull.Value) });
        }

        /// <summary>
        /// 机台自动称量的实时记录
        /// </summary>
        public void AddRealTimeWeighingRecord(WeighingRecordModel model)
        {
            AddRecord(0, model.WorkOrderNo, model.Batch, model.ChannelNo, model.ChannelNo_Sort, model.MaterialNo, model.MaterialName, model.SetValue, model.WeighingValue, model.IsError, model.PrintError);
        }

        /// <summary>
        /// 手动模式称量的实时记录
        /// </summary>
        public void AddManualRealTimeWeighingRecord(WeighingRecordModel model)
        {
            AddRecord(1, model.WorkOrderNo, model.Batch, model.ChannelNo, model.ChannelNo_Sort, model.MaterialNo, model.MaterialName, model.SetValue, model.WeighingValue, model.IsError, model.PrintError);
        }

        /// <summary>
        /// 手动模式称量完成的记录 (无完成条码)
        /// </summary>
        public void AddManualWeighingRecord(WeighingRecordModel model)
        {
            KeyValuePair<string, SqlParameter[]> c = BarcodeRecord("", model.WorkOrderNo, model.Batch, model.ChannelNo, model.MaterialNo, model.MaterialName, model.SetValue, model.WeighingValue, false);
            DbHelperSQL.ExecuteSql(c.Key, c.Value);
        }

        /// <summary>
        /// 在线手动秤称量的实时记录
        /// </summary>
        public void AddOnlineManualRealTimeWeighingRecord(WeighingRecordModel model)
        {
            AddRecord(2, model.WorkOrderNo, model.Batch, model.ChannelNo, model.ChannelNo_Sort, model.MaterialNo, model.MaterialName, model.SetValue, model.WeighingValue, model.IsError, model.PrintError);
        }

        /// <summary>
        /// 一批完成 (机台料桶及机台外手工称量): 完成条码 (批重为全部记录之和) 及各记录; ExistAuto 时该批的自动部分已记过,
        /// 只加机台外记录并把其重量加到批重. 工单完成批数至少为该批, 并通知工单批数变化
        /// </summary>
        public bool AddWeighingRecordMS(WorkOrderCompletionBarcodeModel model, bool ExistAuto)
        {
            List<WeighingRecordModel> inside = model.listWeighingRecordModels ?? new List<WeighingRecordModel>();
            List<WeighingRecordModel> outside = model.listOutsideWeighingRecordModels ?? new List<WeighingRecordModel>();
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            if (ExistAuto)
            {
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_MFG_WorkOrderCompletionBarcode SET BatchWeight = BatchWeight + @Weight WHERE WorkOrderNo = @WorkOrderNo AND Batch = @Batch",
                    new[] { new SqlParameter("@Weight", outside.Sum(w => w.WeighingValue)), new SqlParameter("@WorkOrderNo", model.WorkOrderNo), new SqlParameter("@Batch", model.Batch) }));
            }
            else
            {
                cmds.Add(CompletionBarcode(model.WorkOrderNo, model.ProductNo, model.Barcode, model.Batch, inside.Sum(w => w.WeighingValue) + outside.Sum(w => w.WeighingValue),
                    model.AlarmType, model.AlarmStation, model.OperatorID));
                foreach (WeighingRecordModel w in inside)
                    cmds.Add(BarcodeRecord(model.Barcode, model.WorkOrderNo, model.Batch, w.ChannelNo, w.MaterialNo, w.MaterialName, w.SetValue, w.WeighingValue, false));
            }
            foreach (WeighingRecordModel w in outside)
                cmds.Add(BarcodeRecord(model.Barcode, model.WorkOrderNo, model.Batch, w.ChannelNo, w.MaterialNo, w.MaterialName, w.SetValue, w.WeighingValue, true));
            cmds.Add(FinishBatch(model.WorkOrderNo, model.Batch));
            DbHelperSQL.ExecuteSqlTran(cmds);
            B_MainForm.OnUpdateWorkOrderBatch(model.WorkOrderNo, model.Batch);
            return true;
        }

        /// <summary>
        /// 自动线一批完成: 同 AddWeighingRecordMS (无先记的自动部分)
        /// </summary>
        public bool AddWeighingRecord(WorkOrderCompletionBarcodeModel model)
        {
            return AddWeighingRecordMS(model, false);
        }

        /// <summary>
        /// 该批已记的完成条码及批重: Barcode, WeighingValue
        /// </summary>
        public DataSet GetWorkOrderAutoBarcode(WorkOrderCompletionBarcodeModel model)
        {
            return DbHelperSQL.Query("SELECT Barcode, BatchWeight AS WeighingValue FROM t_MFG_WorkOrderCompletionBarcode WHERE WorkOrderNo = @WorkOrderNo AND Batch = @Batch",
                new SqlParameter("@WorkOrderNo", model.WorkOrderNo), new SqlParameter("@Batch", model.Batch));
        }

        /// <summary>
        /// 工单最近完成的一批 (待列印): WorkOrderNo, ProductNo, Barcode, BatchWeight, FinishBatchNum (工单目标批数), PrintBatch (该批)
        /// </summary>
        public DataTable GetPrintBarcodeWO(string WorkOrderNo)
        {
            return DbHelperSQL.Query("SELECT TOP 1 c.WorkOrderNo, c.ProductNo, c.Barcode, c.BatchWeight, w.TargetBatchNum AS FinishBatchNum, c.Batch AS PrintBatch " +
                "FROM t_MFG_WorkOrderCompletionBarcode c JOIN t_MFG_WorkOrder w ON w.WorkOrderNo = c.WorkOrderNo WHERE c.WorkOrderNo = @WorkOrderNo ORDER BY c.Batch DESC, c.id DESC",
                new SqlParameter("@WorkOrderNo", WorkOrderNo ?? "")).Tables[0];
        }

        /// <summary>
        /// 改一批的完成条码及批重 (加上手工称量后)
        /// </summary>
        public void UpdateCompletionBarcode(string WorkOrderNo, int Batch, decimal BatchWeight, string Barcode)
        {
            DbHelperSQL.ExecuteSql("UPDATE t_MFG_WorkOrderCompletionBarcode SET BatchWeight = @BatchWeight, Barcode = @Barcode WHERE WorkOrderNo = @WorkOrderNo AND Batch = @Batch",
                new SqlParameter("@BatchWeight", BatchWeight), new SqlParameter("@Barcode", (object)Barcode ?? DBNull.Value),
                new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@Batch", Batch));
        }

        /// <summary>
        /// 取新的完成条码: 前缀 + yyMMdd + 当日流水 (4 位), 流水按名称 SerialName 分别计数
        /// </summary>
        public string GetBarcode(string Prefix, string SerialName)
        {
            string day = DateTime.Today.ToString("yyMMdd");
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_SYS_BarcodeSerial SET SerialNo = SerialNo + 1 WHERE SerialName = @SerialName AND SerialDate = @SerialDate",
                new[] { new SqlParameter("@SerialName", SerialName), new SqlParameter("@SerialDate", day) }));
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_SYS_BarcodeSerial (SerialName, SerialDate, SerialNo) SELECT @SerialName, @SerialDate, 1 WHERE NOT EXISTS (SELECT 1 FROM t_SYS_BarcodeSerial WHERE SerialName = @SerialName AND SerialDate = @SerialDate)",
                new[] { new SqlParameter("@SerialName", SerialName), new SqlParameter("@SerialDate", day) }));
            DbHelperSQL.ExecuteSqlTran(cmds);
            int n = Convert.ToInt32(DbHelperSQL.GetSingle("SELECT SerialNo FROM t_SYS_BarcodeSerial WHERE SerialName = @SerialName AND SerialDate = @SerialDate",
                new SqlParameter("@SerialName", SerialName), new SqlParameter("@SerialDate", day)));
            return Prefix + day + n.ToString("0000");
        }

        /// <summary>
        /// 自动校秤的结果
        /// </summary>
        public void SaveAutoCheckScaleRecord(List<AutoCalibrateScaleModel> list)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (AutoCalibrateScaleModel m in list)
            {
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_SYS_AutoCheckScaleRecord (ScaleNo, SetValue, Tolerance, RealValue, StartTime, EndTime, IsError, Abnormal, CreateTime) VALUES (@ScaleNo, @SetValue, @Tolerance, @RealValue, @StartTime, @EndTime, @IsError, @Abnormal, GETDATE())",
                    new[] { new SqlParameter("@ScaleNo", m.ScaleNo), new SqlParameter("@SetValue", m.SetValue), new SqlParameter("@Tolerance", m.Tolerance),
                        new SqlParameter("@RealValue", m.CalibrateRealValue), new SqlParameter("@StartTime", m.CalibrateStartTime == DateTime.MinValue ? (object)DBNull.Value : m.CalibrateStartTime),
                        new SqlParameter("@EndTime", m.CalibrateEndTime == DateTime.MinValue ? (object)DBNull.Value : m.CalibrateEndTime),
                        new SqlParameter("@IsError", m.IsError), new SqlParameter("@Abnormal", m.Abnormal) }));
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 校秤记录: 开始时新增一行; IsUpdateEndTime 时写入该秤该次 (ScaleNo, StartTime) 的结束时间及实测值
        /// </summary>
        public void SaveScaleCheckDataToDB(ScaleCheckModel model, bool IsUpdateEndTime)
        {
            SqlParameter[] ps = { new SqlParameter("@ScaleNo", (object)model.ScaleNo ?? DBNull.Value), new SqlParameter("@Tolerance", (object)model.Tolerance ?? DBNull.Value),
                new SqlParameter("@StandardValue", (object)model.StandardValue ?? DBNull.Value), new SqlParameter("@RealValue", (object)model.RealValue ?? DBNull.Value),
                new SqlParameter("@StartTime", model.StartTime), new SqlParameter("@EndTime", model.EndTime == DateTime.MinValue ? (object)DBNull.Value : model.EndTime) };
            if (IsUpdateEndTime)
                DbHelperSQL.ExecuteSql("UPDATE t_SYS_ScaleCheckRecord SET EndTime = @EndTime, RealValue = @RealValue WHERE ScaleNo = @ScaleNo AND StartTime = @StartTime", ps);
            else
                DbHelperSQL.ExecuteSql("INSERT INTO t_SYS_ScaleCheckRecord (ScaleNo, Tolerance, StandardValue, RealValue, StartTime, EndTime) VALUES (@ScaleNo, @Tolerance, @StandardValue, @RealValue, @StartTime, @EndTime)", ps);
        }

        /// <summary>
        /// 批次完工上报 MES: 该批的完成条码及记录写入接口表 t_SYS_InterfaceLog (MES 由此读取), 完成条码标记为已上报
        /// </summary>
        public void UploadWeighingRecordToMES(string WorkOrderNo, int Batch)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_SYS_InterfaceLog (InterfaceName, WorkOrderNo, Batch, Barcode, MaterialNo, WeighingValue, CreateTime) " +
                "SELECT 'MES_BatchComplete', WorkOrderNo, Batch, Barcode, MaterialNo, WeighingValue, GETDATE() FROM t_MFG_WeighingRecordBarcode WHERE WorkOrderNo = @WorkOrderNo AND Batch = @Batch",
                new[] { new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@Batch", Batch) }));
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_MFG_WorkOrderCompletionBarcode SET Uploaded = 1 WHERE WorkOrderNo = @WorkOrderNo AND Batch = @Batch",
                new[] { new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@Batch", Batch) }));
            DbHelperSQL.ExecuteSqlTran(cmds);
        }
    }
}
