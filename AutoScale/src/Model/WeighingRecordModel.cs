namespace AutoScale.Model
{
    /// <summary>
    /// 称重记录: 一个料桶 (通道) 一批的设定值与称重值, 重量 kg
    /// </summary>
    public class WeighingRecordModel
    {
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        public string ChannelNo { get; set; }
        public int ChannelNo_Sort { get; set; }
        public string MaterialNo { get; set; }
        public string MaterialName { get; set; }
        public decimal SetValue { get; set; }
        public decimal WeighingValue { get; set; }
        /// <summary>0 正常, 1/2 异常</summary>
        public int IsError { get; set; }
        /// <summary>0 正常, 1/2 条码打印异常</summary>
        public int PrintError { get; set; }
    }
}
