using System.Collections.Concurrent;
using MIMETIA.Interface;
namespace MIMETIA.FreePortComm
{
    /// <summary>
    /// Settings holder for one device. Protocol operations read their link, station, polling and
    /// length limits from here; the class itself holds no behaviour.
    /// </summary>
    public class Device : ISubDevice
    {
        /// <summary>
        /// 远程IP地址
        /// </summary>
        public string RemoteIP { get; set; }
        /// <summary>
        /// 通信接口 COM1
        /// </summary>
        public string[] SerialPort { get; set; }
        /// <summary>
        /// 远程端口
        /// </summary>
        public int RemotePort { get; set; }
        /// <summary>
        /// 延时
        /// </summary>
        public int Delay { get; set; }
        /// <summary>
        /// 轮询间隔
        /// </summary>
        public int ScanRate { get; set; } = 30;
        /// <summary>
        /// JK_PLC类型,对应驱动节点通讯方式:
        /// 0 AplyComProtocol_ ModbusTcp
        /// 1 AplyComProtocol_ ModbusRtu
        /// 2 AplyComProtocol_ ModbusAscii
        /// </summary>
        public int[] Format { get; set; } = { 0, 1, 2, 3 };

        /// <summary>
        /// 请求超时
        /// </summary>
        public int RequestTimeout { get; set; } = 500;
        /// <summary>
        /// 超时间隔 3000 主要用于尝试连接次数的设置，避免进入重连机制超时，ms
        /// </summary>
        public int Timeout { get; set; } = 3000;
        /// <summary>
        /// 线圈长度
        /// </summary>
        public ushort CoilLength { get; set; } = 100;
        /// <summary>
        /// 寄存器长度
        /// </summary>
        public ushort RegsiterLength { get; set; } = 100;
        /// <summary>
        /// 站点
        /// </summary>
        public byte StationNo { get; set; }
        /// <summary>
        /// 获取或设置是否已更新
        /// </summary>
        public long Timestamp { get; set; } = 0;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 设备类型
        /// 20016 系统内部PC
        /// 20015 系统内部PLC
        /// 20014 系统内部挖掘机
        /// 20010 系统内部ON/OFF功能
        /// 20008 系统内部速度调节功能
        /// 20007 系统内部遥控挖掘机
        /// 20003 KEB57
        /// 20002 SUK10
        /// 20012 SBERTA1803
        /// 20009 MOXA101
        /// 20001 MOXA102
        /// 20004 MOXA103
        /// 20017 伟创
        /// 20020 MOXA104
        /// 20018 MOXA105
        /// 20000 MOXANPORTS
        /// 20021 GJC
        /// 20022 纯网口设备
        /// </summary>
        public int DeviceType { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public byte DeviceNo { get; set; }
        /// <summary>
        /// 节点集
        /// </summary>
        public ConcurrentBag<ISubNode> SubItems { get; set; }
        /// <summary>
        /// 系统节点
        /// </summary>
        public ConcurrentBag<ISubNode> SystemItems { get; set; }
        /// <summary>
        /// 使用标志
        /// </summary>
        public bool[] OperationFlag { get; set; }

        /// <summary>
        /// Shared lock object for this device. Code that touches the device's items must use the
        /// same instance for the lock to mean anything.
        /// </summary>
        public object lockAOperation { get; set; }
        /// <summary>
        /// Plain List, unlike the ConcurrentBag collections above, so concurrent access needs
        /// lockAOperation or similar.
        /// </summary>
        public System.Collections.Generic.List<ISubNode> Items { get; set; }
    }
}
