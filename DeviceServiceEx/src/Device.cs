using System;
using System.Collections.Generic;

namespace DeviceServiceEx.Device
{
    /// <summary>
    /// 通道 (一条产线), 含若干分组
    /// </summary>
    public class Channel<T>
    {
        public string LineNo { get; set; }
        public List<T> ListItems { get; set; }
    }

    /// <summary>
    /// 分组, 含若干 Item
    /// </summary>
    public class Group<T>
    {
        public List<T> ListItems { get; set; }
        public int TransactionID { get; set; }
    }

    /// <summary>
    /// OPC 点位及其读写结果
    /// </summary>
    public class Item
    {
        public int ClientHandle { get; set; }
        public object Value { get; set; }
        public int DecimalDigit { get; set; }
        public bool ResultID { get; set; }
        public string Quality { get; set; }
        /// <summary>Value 为 "1" 或 True 时为 true</summary>
        public bool BooleanValue { get { return Value != null && (Value.ToString() == "1" || Value.ToString().ToLower() == "true"); } }
        /// <summary>Value 的整数值 (小数位数见 DecimalDigit)</summary>
        public int DecimalValue { get { return Convert.ToInt32(Value); } }
    }
}

namespace DeviceServiceEx.Device
{
    /// <summary>
    /// 设备服务: 所有产线通道
    /// </summary>
    public class DeviceService<T>
    {
        public List<T> ListItems { get; set; } = new List<T>();
    }
}
