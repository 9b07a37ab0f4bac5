/*
 * Holds one PLC device's connection settings and runtime state. SubServer fills the address, port,
 * station, scan rate and timeouts from SubView.xml, rebuilds both node bags, and its log thread
 * rewrites OperationFlag entries. Defaults: 50 ms scan, 500 request timeout, 3000 timeout.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using MIMETIA.Interface;

namespace MIMETIA.Fatek
{
    public class Device:ISubDevice
    {
        /// <summary>
        /// 远程IP
        /// </summary>
        public string RemoteIP { get; set; }
        /// <summary>
        /// 远程端口
        /// </summary>
        public int RemotePort { get; set; }
        /// <summary>
        /// 工作站号
        /// </summary>
        public int StationNo { get; set; }
        /// <summary>
        /// 扫描周期 默认 50
        /// </summary>
        public int ScanRate { get; set; } = 50;
        /// <summary>
        /// 请求超时时间
        /// </summary>
        public int RequestTimeout { get; set; } = 500;
        /// <summary>
        /// 超时时间
        /// </summary>
        public int Timeout { get; set; } = 3000;
        public long Timestamp { get; set; }
        public string Name { get; set; }
        public int DeviceType { get; set; }
        public byte DeviceNo { get; set; }
        public ConcurrentBag<ISubNode> SubItems { get; set; }
        public ConcurrentBag<ISubNode> SystemItems { get; set; }
        /// <summary>
        /// SubServer reads and writes indexes 0 and 1 without allocating this array, so it must be
        /// set before Dispose runs.
        /// </summary>
        public bool[] OperationFlag { get; set; }
        public object lockAOperation { get; set; }
        public List<ISubNode> Items { get; set; }
    }
}
