using System.ComponentModel;

namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// 设置通知信号
    /// </summary>
    public enum MachineParametersChangeEnum
    {
        /// <summary>
        /// 暂停
        /// </summary>
        [Description("暂停")]
        Pause = 0,

        /// <summary>
        /// 手动
        /// </summary>
        [Description("手动")]
        Manual = 1
    }
}
