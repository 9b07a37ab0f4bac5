namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// 系统设置类型
    /// </summary>
    public enum SystemSettingTypeEnum
    {
        /// <summary>
        /// 默认
        /// </summary>
        defualt = 0,

        /// <summary>
        /// 是否开启桶震
        /// </summary>
        VibrationOpen = 1,

        /// <summary>
        /// 是否关闭桶震
        /// </summary>
        VibrationClose = 2,

        /// <summary>
        /// 计量超时
        /// </summary>
        MeasuringTimeout = 3,

        /// <summary>
        /// 其他系统参数
        /// </summary>
        OtherSystemParameter = 4,

        /// <summary>
        /// LS小料秤还是HS大料秤
        /// </summary>
        MachineType = 5,

        /// <summary>
        /// 配方桶的类型
        /// </summary>
        BucketType = 6,

        /// <summary>
        /// 空机
        /// </summary>
        EmptyMachine = 7
    }
}
