using System.Collections.Concurrent;
using System.Collections.Generic;

namespace MIMETIA.Siemens
{
    /// <summary>
    /// 设备句柄类，封装西门子PLC设备的相关信息 (SubServer_Snap7.GetDevice fills it from SubView.xml)
    /// </summary>
    public class Device : Interface.ISubDevice
    {
        public string RemoteIP { get; set; }
        public int RemotePort { get; set; }
        public int StationNo { get; set; }
        /// <summary>
        /// S7.Net.CpuType 的数值 (0 S7200, 10 S7300, 20 S7400, 30 S71200, 40 S71500)
        /// </summary>
        public int CpuType { get; set; }
        public short Rack { get; set; }
        public short Slot { get; set; }
        public int ScanRate { get; set; } = 30;
        public bool[] OperationFlag { get; set; }
        public int RequestTimeout { get; set; } = 500;//响应超时
        public int Timeout { get; set; } = 3000;//设备超时
        public long Timestamp { get; set; }
        public string Name { get; set; }
        public int DeviceType { get; set; }
        public byte DeviceNo { get; set; }
        public ConcurrentBag<Interface.ISubNode> SubItems { get; set; }
        public ConcurrentBag<Interface.ISubNode> SystemItems { get; set; }
        public object lockAOperation { get; set; }
        public List<Interface.ISubNode> Items { get; set; }
    }
}
