using System;
using System.Collections.Generic;

namespace DriverServiceEx.Device
{
    /// <summary>
    /// 设备服务: 所有产线通道
    /// </summary>
    public class DeviceService<T>
    {
        public List<T> ListItems { get; set; } = new List<T>();
    }

    /// <summary>
    /// 通道 (一条产线), 含若干分组
    /// </summary>
    public class Channel<T>
    {
        public string Name { get; set; }
        public string LineNo { get; set; }
        public List<T> ListItems { get; set; } = new List<T>();
    }

    /// <summary>
    /// 分组, 含若干 Item
    /// </summary>
    public class Group<T>
    {
        public string Name { get; set; }
        public List<T> ListItems { get; set; } = new List<T>();
        public int TransactionID { get; set; }
    }

    /// <summary>
    /// 点位及其读写结果; 组内以 ClientHandle 区分
    /// </summary>
    public class Item
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
        public int DecimalDigit { get; set; }
        public int ClientHandle { get; set; }
        public bool ResultID { get; set; }
        /// <summary>Value 为 "1" 或 True 时为 true</summary>
        public bool BooleanValue { get { return Value != null && (Value.ToString() == "1" || Value.ToString().ToLower() == "true"); } }
        /// <summary>Value 的整数值 (小数位数见 DecimalDigit)</summary>
        public int DecimalValue { get { return Convert.ToInt32(Value); } }
    }
}
