namespace AutoScale.Business.Common
{
    /// <summary>
    /// 报警信息的类别与状态
    /// </summary>
    public class HMIEnum
    {
        /// <summary> 报警类别 (AlarmInformationModel.AlarmType) </summary>
        public enum AlarmCode
        {
            警告消息 = 0,
        }

        /// <summary> 报警状态 </summary>
        public enum AlarmType
        {
            On = 1,
        }
    }
}
