namespace AutoScale.Business.CustomModel
{
    /// <summary>
    /// One completion flag per I/O address; plain data holder with no validation, so Title,
    /// IO_Address and DeviceValue may be null.
    /// </summary>
    public class FormulaSetComplete
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// IO地址
        /// </summary>
        public string IO_Address { get; set; }
        /// <summary>
        /// 设置完成
        /// </summary>
        public bool isSetComplete { get; set; }
        /// <summary>
        /// 设备值
        /// </summary>
        public string DeviceValue { get; set; }
    }
}
