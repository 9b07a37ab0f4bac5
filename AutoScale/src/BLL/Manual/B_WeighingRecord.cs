using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using AutoScale.DAL;
using AutoScale.Model.Manual;
using Records = AutoScale.BLL.Forms.B_WeighingRecord;

namespace AutoScale.BLL.Manual
{
    /// <summary>
    /// 手动秤的称重记录 (RecordType 3), 批次完成及料桶库存
    /// </summary>
    public class B_WeighingRecord
    {
        public void AddRealTimeWeighingRecord(WeighingRecordModel model)
        {
            Records.AddRecord(3, model.WorkOrderNo, model.Batch, model.ChannelNo, 0, model.MaterialNo, model.MaterialName, model.SetValue, model.WeighingValue, 0, 0);
        }

        public void AddRealTimeWeighingRecord(List<WeighingRecordModel> models)
        {
            foreach (WeighingRecordModel model in models)
                AddRealTimeWeighingRecord(model);
        }

        /// <summary>
        /// 一批完成 (批次 CurrentBatch): 完成条码 (批重为各记录之和) 及各记录, 称出的重量从料桶库存扣除; 工单完成批数至少为该批, 并通知工单批数变化
        /// </summary>
        public void AddWeighingRecord(WorkOrderCompletionBarcodeModel model)
        {
            List<WeighingRecordModel> list = model.listWeighingRecordModels ?? new List<WeighingRecordModel>();
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(Records.CompletionBarcode(model.WorkOrderNo, model.ProductNo, model.Barcode, model.CurrentBatch, list.Sum(w => w.WeighingValue), 0, null, null));
            foreach (WeighingRecordModel w in list)
            {
                cmds.Add(Records.BarcodeRecord(model.Barcode, model.WorkOrderNo, model.CurrentBatch, w.ChannelNo, w.MaterialNo, w.MaterialName, w.SetValue, w.WeighingValue, false));
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_BucketStock (BucketNo, MaterialNo, Barcode, Qty, Validflag, op1, CreateTime) VALUES (@BucketNo, @MaterialNo, @Barcode, @Qty, 1, @op1, GETDATE())",
                    new[] { new SqlParameter("@BucketNo", (object)w.ChannelNo ?? DBNull.Value), new SqlParameter("@MaterialNo", (object)w.MaterialNo ?? DBNull.Value),
                        new SqlParameter("@Barcode", (object)model.Barcode ?? DBNull.Value), new SqlParameter("@Qty", -w.WeighingValue), new SqlParameter("@op1", model.WorkOrderNo) }));
            }
            cmds.Add(Records.FinishBatch(model.WorkOrderNo, model.CurrentBatch));
            DbHelperSQL.ExecuteSqlTran(cmds);
            B_MainForm.OnUpdateWorkOrderBatch(model.WorkOrderNo, model.CurrentBatch);
        }

        /// <summary>
        /// 料桶 (如 SS.01) 的有效库存 (kg)
        /// </summary>
        public decimal GetMaterialStock(string BucketNo)
        {
            object o = DbHelperSQL.GetSingle("SELECT SUM(Qty) FROM t_BAS_BucketStock WHERE BucketNo = @BucketNo AND Validflag = 1", new SqlParameter("@BucketNo", BucketNo));
            return o == null || o == DBNull.Value ? 0 : Convert.ToDecimal(o);
        }
    }
}
