using System;

namespace AutoScale.Model
{
    /// <summary>
    /// 工厂配置的 IO 点
    /// </summary>
    public class IOConfigModel
    {
        public int id { get; set; }
        public bool IOValue { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
