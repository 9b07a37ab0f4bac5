namespace AutoScale.Business.CustomModel
{
    /// <summary>
    /// 手工上料称重个性化参数
    /// </summary>
    public class ManualAutoScaleParameter
    {
        /// <summary>
        /// 配料机ID
        /// </summary>
        public string MachineID { get; set; }
        /// <summary>
        /// 设备服务名称
        /// </summary>
        public string deviceServiceName { get; set; }
    }
}
