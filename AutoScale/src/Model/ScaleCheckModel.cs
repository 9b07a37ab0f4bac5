using System;

namespace AutoScale.Model
{
    /// <summary>
    /// 校秤记录 (手动模式)
    /// </summary>
    public class ScaleCheckModel
    {
        public string ScaleNo { get; set; }
        public string Tolerance { get; set; }
        public string StandardValue { get; set; }
        public string RealValue { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
