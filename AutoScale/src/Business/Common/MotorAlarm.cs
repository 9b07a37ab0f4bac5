namespace AutoScale.Business.Common
{
    /// <summary>
    /// 报警类型 (AlarmInformationModel.AlarmType) of a scale's check-weight and motor alarms.
    /// </summary>
    public enum MotorAlarm
    {
        /// <summary> 检重超差 </summary>
        CheckOverWeight = 3,
        /// <summary> 电机过载 </summary>
        MotorOverLoad = 4,
    }
}
