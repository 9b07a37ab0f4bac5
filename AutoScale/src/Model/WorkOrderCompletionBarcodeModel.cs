using System.Collections.Generic;

namespace AutoScale.Model
{
    /// <summary>
    /// 工单一批完成: 完成条码及该批的称重记录
    /// </summary>
    public class WorkOrderCompletionBarcodeModel
    {
        public string WorkOrderNo { get; set; }
        public string ProductNo { get; set; }
        public string Barcode { get; set; }
        public int Batch { get; set; }
        /// <summary>工单完成的批数</summary>
        public int FinishBatch { get; set; }
        public decimal BatchWeight { get; set; }
        /// <summary>工单已全部完成</summary>
        public bool isComplete { get; set; }
        public int AlarmType { get; set; }
        public string AlarmStation { get; set; }
        public string OperatorID { get; set; }
        /// <summary>机台料桶的称重记录</summary>
        public List<WeighingRecordModel> listWeighingRecordModels { get; set; }
        /// <summary>机台外 (手工) 称重记录</summary>
        public List<WeighingRecordModel> listOutsideWeighingRecordModels { get; set; }
    }
}
