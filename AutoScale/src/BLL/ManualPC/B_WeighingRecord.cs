using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using AutoScale.DAL;
using AutoScale.Model.ManualPC;
using Records = AutoScale.BLL.Forms.B_WeighingRecord;

namespace AutoScale.BLL.ManualPC
{
    /// <summary>
    /// 电脑手动秤的称重记录 (RecordType 4) 及批次完成
    /// </summary>
    public class B_WeighingRecord
    {
        /// <summary>
        /// 一个原料称完: 工单, 批次 (CurrentBatch), 料桶 (ChannelNo), 原料, 称重值
        /// </summary>
        public void AddRealTimeWeighingRecord(WorkOrderModel model)
        {
            Records.AddRecord(4, model.WorkOrderNo, model.CurrentBatch, model.ChannelNo, 0, model.MaterialNo, null, 0, model.WeighingValue, 0, 0);
        }

        /// <summary>
        /// 一批完成 (批次 CurrentBatch): 完成条码 (批重为各原料之和) 及各原料的记录, 工单完成批数至少为该批, 状态为 State (2 生产, 3 完成); 并通知工单批数变化
        /// </summary>
        public void AddWeighingRecord(WorkOrderModel model)
        {
            List<FormulaDetail> list = model.listFormulaDetails == null ? new List<FormulaDetail>() : model.listFormulaDetails.ToList();
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(Records.CompletionBarcode(model.WorkOrderNo, model.ProductNo, model.Barcode, model.CurrentBatch, list.Sum(f => f.WeighingValue), 0, null, null));
            foreach (FormulaDetail f in list)
                cmds.Add(Records.BarcodeRecord(model.Barcode, model.WorkOrderNo, model.CurrentBatch, f.BucketNO, f.MaterialNO, f.MaterialName, f.SetValue, f.WeighingValue, false));
            cmds.Add(Records.FinishBatch(model.WorkOrderNo, model.CurrentBatch));
            if (model.State > 0)
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_MFG_WorkOrder SET OrderState = @State, EndTime = CASE WHEN @State = 3 THEN GETDATE() ELSE EndTime END WHERE WorkOrderNo = @WorkOrderNo",
                    new[] { new SqlParameter("@State", model.State), new SqlParameter("@WorkOrderNo", model.WorkOrderNo) }));
            DbHelperSQL.ExecuteSqlTran(cmds);
            B_MainForm.OnUpdateWorkOrderBatch(model.WorkOrderNo, model.CurrentBatch);
        }
    }
}
