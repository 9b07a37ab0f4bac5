namespace AutoScale.Business
{
    /// <summary>
    /// 投料机确认称重界面数据
    /// </summary>
    public class WeighingModel
    {
        /// <summary>
        /// IO地址
        /// </summary>
        public string IO_Address { get; set; }
        /// <summary>
        /// 是否正在称重
        /// </summary>
        public bool ISWeighing { get; set; }
        /// <summary>
        /// 称重量
        /// </summary>
        public string Weighing { get; set; }
    }
}
