namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// 手动秤的复选框情况
    /// </summary>
    public enum OnLineManualScaleTypeEnum
    {
        /// <summary>
        /// 没有手动秤
        /// </summary>
        NoManualScale = 0,
        /// <summary>
        /// 虚拟手动称重
        /// </summary>
        VirtualManualScale = 1,

        /// <summary>
        /// 批完成砝码
        /// </summary>
        BatchCompleteMetering = 2,

        /// <summary>
        /// 批开始计量
        /// </summary>
        BatchStartMetering = 3
    }
}
