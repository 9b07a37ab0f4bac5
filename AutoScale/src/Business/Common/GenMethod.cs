namespace AutoScale.Business.Common
{
    /// <summary>
    /// 通用定义
    /// </summary>
    public class GenMethod
    {
        /// <summary>
        /// 报警类型 (AlarmInformationModel.AlarmType)
        /// </summary>
        public enum EmErrorMessageCode
        {
            /// <summary> 空料斗超时锁料 </summary>
            DisruptionOfEmptyTankTimeoutLock = 3,
        }
    }
}
