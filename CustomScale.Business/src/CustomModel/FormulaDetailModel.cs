namespace CustomScale.Business.CustomModel
{
    /// <summary>
    /// 配方明细: 一个管道 (料桶) 的设定
    /// </summary>
    public class FormulaDetailModel
    {
        public int ID { get; set; }
        public string FormulaNo { get; set; }
        public string WorkOrderNo { get; set; }
        public int CurrentBatch { get; set; }
        public string MaterialNo { get; set; }
        public string BucketNo { get; set; }
        /// <summary>管道号, 对应配方组点位的 Name</summary>
        public string ConduitNo { get; set; }
        public int ConduitSerialNo { get; set; }
        public decimal SetValue { get; set; }
        public decimal Speed1 { get; set; }
        public decimal Speed2 { get; set; }
        public decimal Speed3 { get; set; }
        public decimal Inch { get; set; }
        public decimal Drop { get; set; }
        public decimal UpperLimit { get; set; }
        public decimal Tolerance { get; set; }
    }
}
