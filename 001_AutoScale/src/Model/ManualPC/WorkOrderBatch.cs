using System.Collections.Generic;

namespace AutoScale.Model.ManualPC
{
    /// <summary>
    /// 下发到设备的一批工单 (手动与自动原料明细)
    /// </summary>
    public class WorkOrderBatch
    {
        public string WorkOrderNo { get; set; }
        public string FormulaNo { get; set; }
        public string FormulaName { get; set; }
        public int FinishBatch { get; set; }
        public int Batch { get; set; }
        public int CurrentBatch { get; set; }
        public int StartBatch { get; set; }
        public bool IsJump { get; set; }
        public bool BarcodePrint { get; set; }
        public bool BarcodeReprint { get; set; }
        public bool IsManualFormula { get; set; }
        public ManualWeightEnum ManualWeightEnum { get; set; }
        public List<FormulaDetail> FormulaModels { get; set; }
    }
}
