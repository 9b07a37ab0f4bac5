namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// 料秤工单
    /// </summary>
    public enum WorkOrderMeasuring
    {
        /// <summary>
        /// 初始化当前工单状态
        /// </summary>
        IDEL = 0,

        /// <summary>
        /// 等待下载配方
        /// </summary>
        WaitDownLoadFormula = 10,

        /// <summary>
        /// 配方下载完成
        /// </summary>
        DownLoadFormulaComplete = 20,

        /// <summary>
        /// 正在进行配方计量
        /// </summary>
        Measuring = 30,

        /// <summary>
        /// 配方计量完成
        /// </summary>
        MeasurementComplete = 40
    }
}
