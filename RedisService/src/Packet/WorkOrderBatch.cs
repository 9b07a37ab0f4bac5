using System.Collections.Generic;

namespace RedisService.Packet
{
    /// <summary>
    /// A work order as the PC manual scale station writes it, as JSON, into the WordOrderDetail
    /// devices (001 ManualScalePCMSNew.GetWorkOrderDetail).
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
        /// <summary>
        /// Manual details first, then the automatic ones.
        /// </summary>
        public List<FormulaDetail> FormulaModels { get; set; }
    }

    /// <summary>
    /// One material line of a WorkOrderBatch.
    /// </summary>
    public class FormulaDetail
    {
        public string WorkOrderNo { get; set; }
        public string FormulaNo { get; set; }
        public string FormulaName { get; set; }
        public int Batch { get; set; }
        public int CurrentBatch { get; set; }
        public int StartBatch { get; set; }
        public string MaterialNO { get; set; }
        public string MaterialName { get; set; }
        public string BucketNO { get; set; }
        public decimal SetValue { get; set; }
        /// <summary>
        /// Weighed value in kg (automatic details only).
        /// </summary>
        public double ActualValue { get; set; }
        public decimal OverproofUp { get; set; }
        public decimal OverproofDown { get; set; }
        public decimal Tolerance { get; set; }
        public bool IsAutoMeasuring { get; set; }
    }

    public enum ManualWeightEnum
    {
        None
    }
}
