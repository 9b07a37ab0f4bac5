using System.ComponentModel;

namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// 下桶需要计量标记
    /// </summary>
    public enum NextMeasuringEnum
    {
        /// <summary>
        /// 初始化
        /// </summary>
        [Description("初始化")]
        MeasuringDefault = 0,

        /// <summary>
        /// 进桶配方是否相同-----相同进桶
        /// </summary>
        [Description("执行相同配方进空桶，进桶执行和上一个桶相同的配方")]
        SameFormulaIntoBarrel = 1,

        /// <summary>
        /// 执行不同配方进空桶，进桶执行不同的配方
        /// </summary>
        [Description("执行不同配方进空桶，进桶执行不同的配方")]
        DifferentFormulaIntoBarrel = 2,

        /// <summary>
        /// 进空桶不执行配方
        /// 配方完成之后置位，当前桶不计量
        /// </summary>
        [Description("进空桶不执行配方,当前桶不计量")]
        IntoTheEmptyBarrels = 3,

        /// <summary>
        /// 执行相同配方不进桶
        /// 配方完成之前置位(下桶无工单情况下)，且有入空桶请求信号时执行相同配方
        /// </summary>
        [Description("执行相同配方不进桶")]
        SameFormulaNotIntoBarrel = 4,

        /// <summary>
        /// 计量结束
        /// </summary>
        [Description("计量结束")]
        MeasurementEnd = 5

    }
}
