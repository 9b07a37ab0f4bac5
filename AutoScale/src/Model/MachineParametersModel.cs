using System;

namespace AutoScale.Model
{
    /// <summary>
    /// 工厂配置的默认下料参数 (一组, pid)
    /// </summary>
    public class MachineParametersModel
    {
        public int pid { get; set; }
        public decimal Speed2 { get; set; }
        public decimal Speed3 { get; set; }
        public decimal Inching { get; set; }
        public decimal DropDiff { get; set; }
        public decimal Tolerance { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
