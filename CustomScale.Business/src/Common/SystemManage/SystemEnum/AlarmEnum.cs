namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// Values step by ten so each alarm kind sits apart from the next; 80 is unused, so LowLevel at
    /// 70 is followed directly by NoMeasurement at 90. None is zero and is the default value of any
    /// unset field of this type.
    /// </summary>
    public enum AlarmEnum : int
    {

        /// <summary>
        /// 计量正常
        /// </summary>
        None = 0,
        
        /// <summary>
        /// 计量超时
        /// </summary>
        TimeOut = 10,

        /// <summary>
        /// 计量超重
        /// </summary>
        MeasuringSurplus = 20,

        /// <summary>
        /// 复称超重
        /// </summary>
        ScaleWeightChecking = 30,

        /// <summary>
        /// 马达过载
        /// </summary>
        MotorOverload = 40,

        /// <summary>
        /// 异常中断
        /// </summary>
        Abnormal = 50,

        /// <summary>
        /// 稳定分钟超时
        /// </summary>
        StableTimeOut = 60,

        // BATCH_START_LT_TIMEOUT_ERROR
        LowLevel = 70,

        /// <summary>
        /// 不计量
        /// </summary>
        NoMeasurement = 90,

        /// <summary>
        /// 其他报警
        /// </summary>
        OtherAlarm = 100
    }
}
