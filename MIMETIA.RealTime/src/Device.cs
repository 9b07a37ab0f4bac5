using System.Collections.Concurrent;
using System.Collections.Generic;
using MIMETIA.Interface;

namespace MIMETIA.RealTime
{
    /// <summary>
    /// 对象数据设备 (DeviceType 10): 节点值保存在内存中, 供上传实时数据
    /// </summary>
    public class Device : ISubDevice
    {
        public string Name { get; set; }
        public int DeviceType { get; set; }
        public byte DeviceNo { get; set; }
        public int ScanRate { get; set; } = 50;
        public int RequestTimeout { get; set; } = 500;
        public int Timeout { get; set; } = 3000;
        public bool[] OperationFlag { get; set; }
        public long Timestamp { get; set; }
        public object lockAOperation { get; set; }
        public ConcurrentBag<ISubNode> SubItems { get; set; }
        public List<ISubNode> Items { get; set; }
        public ConcurrentBag<ISubNode> SystemItems { get; set; }
    }
}
