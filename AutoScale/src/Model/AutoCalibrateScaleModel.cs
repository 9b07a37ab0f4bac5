using System;

namespace AutoScale.Model
{
    /// <summary>
    /// 自动校秤: 一台秤的设定值, 允差, 实测值及状态
    /// </summary>
    public class AutoCalibrateScaleModel
    {
        public int ScaleNo { get; set; }
        public decimal SetValue { get; set; }
        public decimal Tolerance { get; set; }
        public decimal CalibrateRealValue { get; set; }
        public DateTime CalibrateStartTime { get; set; }
        public DateTime CalibrateEndTime { get; set; }
        public CalibrateStateEnum CalibrateState { get; set; }
        public bool Abnormal { get; set; }
        public bool IsCalibrate { get; set; }
        public bool IsError { get; set; }
    }
}
