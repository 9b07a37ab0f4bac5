using System.Collections.Generic;

namespace AutoScale.Model.Manual
{
    /// <summary>
    /// 手动秤工单一批完成: 完成条码及该批的称重记录
    /// </summary>
    public class WorkOrderCompletionBarcodeModel
    {
        public string WorkOrderNo { get; set; }
        public string ProductNo { get; set; }
        public string Barcode { get; set; }
        public string MaterialNo { get; set; }
        public string MaterialName { get; set; }
        /// <summary>目标批数</summary>
        public int Batch { get; set; }
        /// <summary>完成的批次</summary>
        public int CurrentBatch { get; set; }
        public List<WeighingRecordModel> listWeighingRecordModels { get; set; }
    }
}
