namespace AutoScale.Model.ManualPC
{
    /// <summary>
    /// 手动称量工单的一个原料 (料桶) 明细; 列名与 B_WorkOrder.GetWorkOrder 的列一致 (ConvertHelper 按名复制)
    /// </summary>
    public class FormulaDetail
    {
        public string WorkOrderNo { get; set; }
        public string FormulaNo { get; set; }
        public string FormulaName { get; set; }
        public string ProductNo { get; set; }
        public int Batch { get; set; }
        public int CurrentBatch { get; set; }
        public int StartBatch { get; set; }
        public short OrderState { get; set; }
        public bool IsJump { get; set; }
        public long Sort { get; set; }
        public long DenseRank { get; set; }
        public string MaterialNO { get; set; }
        public string MaterialName { get; set; }
        public string BucketNO { get; set; }
        public decimal SetValue { get; set; }
        public decimal WeighingValue { get; set; }
        public decimal Tolerance { get; set; }
        public decimal OverproofUp { get; set; }
        public decimal OverproofDown { get; set; }
        public double ActualValue { get; set; }
        public bool IsAutoMeasuring { get; set; }
        public MaterialMeteringStateEnum MaterialMeteringState { get; set; } = MaterialMeteringStateEnum.Wait;
    }
}
