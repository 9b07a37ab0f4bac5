using System;

namespace AutoScale.Model
{
    /// <summary>
    /// 工厂配置的机台参数: id 及值
    /// </summary>
    public class MachineParametersModel
    {
        public int id { get; set; }
        public string ParamValue { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
