namespace AutoScale.Model
{
    /// <summary>
    /// 配方明细参数 (一个料桶的原料重量及称量参数, kg)
    /// </summary>
    public class FormulaEntryParamModel
    {
        public int ParamID { get; set; }
        public string FormulaCode { get; set; }
        public string FormulaVersion { get; set; }
        public string MFormulaGUID { get; set; }
        public int ChannelNo { get; set; }
        public string BucketNo { get; set; }
        public string MaterialNo { get; set; }
        public decimal MaterialWeight { get; set; }
        public decimal Speed1 { get; set; }
        public decimal Speed2 { get; set; }
        public decimal Speed3 { get; set; }
        public decimal Inching { get; set; }
        public decimal DropDiff { get; set; }
        public decimal Tolerance { get; set; }
    }
}
