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
        /// 初始状态
        /// </summary>
        Initial = 5,

        /// <summary>
        /// 手动秤称量中
        /// </summary>
        ManualScale = 6,

        /// <summary>
        /// 服务端异常
        /// </summary>
        SERVER_CRASH = 7,

        /// <summary>
        /// 校秤中
        /// </summary>
        CHECKING = 8,

        /// <summary>
        /// 等待
        /// </summary>
        WAIT = 9,

        /// <summary>
        /// 错误
        /// </summary>
        Error = 10,

        /// <summary>
        /// 暂停中
        /// </summary>
        PAUSE = 11,

        /// <summary>
        /// 称量中
        /// </summary>
        SCALING = 12

    }
}
