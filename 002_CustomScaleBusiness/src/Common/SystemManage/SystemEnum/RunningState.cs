namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// 机器运行状态
    /// </summary>
    public enum RunningState
    {

        /// <summary>
        /// 空闲
        /// </summary>
        IDLE = 0,

        /// <summary>
        /// 已准备
        /// </summary>
        Ready = 1,

        /// <summary>
        /// 正常运行中
        /// </summary>
        RUNNING = 2,

        /// <summary>
        /// 暂停
        /// </summary>
        Pause = 3,

        /// <summary>
        /// 机器处于手动状态
        /// </summary>
        MANUAL = 4,

        /// <summary>
        /// 错误
        /// </summary>
        Error = 10

    }
}
