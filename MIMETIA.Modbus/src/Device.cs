/*
 * Holds the settings and runtime state of one Modbus device: its TCP endpoint and bound serial
 * ports, timing values, station number, float byte order, coil and register counts, and the node
 * collections that callers fill. Only the scalar settings and Format have defaults; SerialPort,
 * the node collections, OperationFlag and lockAOperation have no initializer and start as null.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using MIMETIA.Interface;

namespace MIMETIA.Modbus
{
    public class Device : MIMETIA.Interface.ISubDevice
    {
        /// <summary>
        /// 设备IP地址
        /// </summary>
        public string RemoteIP { get; set; }
        /// <summary>
        /// TCP绑定串口端
        /// </summary>
        public string[] SerialPort { get; set; }
        /// <summary>
        /// 设备端口
        /// </summary>
        public int RemotePort { get; set; }
        public int Delay { get; set; }
        /// <summary>
        /// 扫描频率（帧/秒）
        /// </summary>
        public int ScanRate { get; set; } = 30;
        /// <summary>
        /// modbus请求超时（毫秒）
        /// </summary>
        public int RequestTimeout { get; set; } = 500;
        /// <summary>
        /// 超时时间，断开连接时间（毫秒）
        /// </summary>
        public int Timeout { get; set; } = 3000;
        /// <summary>
        /// 站号
        /// </summary>
        public byte StationNo { get; set; }
        /// <summary>
        /// 最后一帧通讯数据写入数据点的时间戳
        /// </summary>
        public long Timestamp { get; set; }
        /// <summary>
        /// 浮点数高低字节格式
        /// </summary>
        public int[] Format { get; set; }= new int[] { 0,1,2,3 };
        /// <summary>
        /// 线圈长度
        /// </summary>
        public ushort CoilLength { get; set; } = 100;
        /// <summary>
        /// 寄存器长度
        /// </summary>
        public ushort RegsiterLength { get; set; } = 100;
        public string Name { get; set; }
        public int DeviceType { get; set; }
        public byte DeviceNo { get; set; }
        /// <summary>
        /// ConcurrentBag is unordered, so nodes come back in no fixed order and duplicates are
        /// kept.
        /// </summary>
        public ConcurrentBag<ISubNode> SubItems { get; set; }
        public ConcurrentBag<ISubNode> SystemItems { get; set; }
        public bool[] OperationFlag { get; set; }
        /// <summary>
        /// It is typed as object and has no initializer, so a lock statement on it before a caller
        /// assigns an instance throws ArgumentNullException.
        /// </summary>
        public object lockAOperation { get; set; }
        /// <summary>
        /// Unlike the two bags above, a List has no built-in synchronization.
        /// </summary>
        public List<ISubNode> Items { get; set; }
    }
}
