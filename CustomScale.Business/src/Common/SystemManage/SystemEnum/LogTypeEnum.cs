/*
 * Log record categories, each tagged with a Description string that can differ from the member
 * name; values run 0 to 5, with Other at 99.
 */
using System.ComponentModel;

namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    public enum LogTypeEnum : int
    {	 	                        //  计量日志记录类型
        /// <summary>
        /// The tag is reached through reflection on DescriptionAttribute; FormulaDownload's tag is
        /// "Formula", not its name.
        /// </summary>
        [Description("Formula")]
        FormulaDownload = 0,        //  配方下载日志
        
        [Description("Data")]
        DataUpload = 1,             //  计量状态
        
        [Description("Button")]
        ButtonAction = 2,           //  按键动作

        [Description("Flag")]
        FlagOfMeasurement = 3,      //  计量开始或结束

        [Description("Manual")]
        ManualMeasuring = 4,         //  手动计量

        [Description("NextMeasurementFlag")]
        NextMeasurementFlag = 5,    //  下桶标记位变化

        [Description("Other")]
        Other = 99                  //  其他
    }
}
