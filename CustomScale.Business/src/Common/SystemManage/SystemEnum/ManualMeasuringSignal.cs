namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// These values are the signal codes sent from L2 to the PLC for manual operations. Values 7-9
    /// are unused, and calibration sits at 10.
    /// </summary>
    public enum ManualMeasuringSignal
    {
        /// <summary>
        /// L2通知PLC开始下载手动配方。
        /// </summary>
        DownloadManualFormulaSignal = 1,
        /// <summary>
        /// L2通知PLC底盘上抬／下降
        /// </summary>
        MachineUpAndDown = 2,
        /// <summary>
        /// L2通知PLC启动手动输送链
        /// </summary>
        ManualMobileChainConveyor = 3,
        /// <summary>
        /// L2通知PLC开始手动计量
        /// </summary>
        StartTheManualMeasurement = 4,
        /// <summary>
        /// L2通知PLC上传手动计量数据
        /// </summary>
        ManualStopWeighing = 5,
        /// <summary>
        /// Check-weighing start is placed right after the manual weighing signals, at 6.
        /// </summary>
        ScaleCheckStart = 6,

        ScaleCalibrationStart = 10

    }
}
