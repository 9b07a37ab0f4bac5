using System;

namespace AutoScale.Model
{
    /// <summary>
    /// 操作记录: 画面, 操作类型, 对象, 字段 (词库代码) 的旧值与新值
    /// </summary>
    public class OperationLog
    {
        public string Operator { get; set; }
        public string OperatingForm { get; set; }
        public string OperatingType { get; set; }
        public string OperatingObject { get; set; }
        public string Field { get; set; }
        public string OldValve { get; set; }
        public string NewValue { get; set; }
        public DateTime OperatingTime { get; set; }
    }
}
