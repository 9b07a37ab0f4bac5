/*
 * Plain settings holder for one device: the subservers fill its address, port, station number and
 * node bags from SubView.xml by matching DeviceNo, and refresh its first two OperationFlag entries
 * from an INI file.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace MIMETIA.Mitsubishi
{
    /// <summary>
    /// 设备句柄类，封装设备的相关信息
    /// </summary>
    public class Device : Interface.ISubDevice
    {
       
        public string RemoteIP { get; set; }
       
        public int RemotePort { get; set; }
        /// <summary>
        /// Milliseconds each pass of the subservers' switch loop sleeps; at the default 30, the INI
        /// switches are refreshed about every 3 seconds.
        /// </summary>
        public int ScanRate { get; set; } = 30;
        public bool[] OperationFlag { get; set; }
      
        public int RequestTimeout { get; set; } = 500;//响应超时，指超过多少时间认为单词通讯失败  
     
        public int Timeout { get; set; } = 3000;//设备超时，指通讯几次异常后认为设备掉线  
        public int StationNo { get; set; }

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
