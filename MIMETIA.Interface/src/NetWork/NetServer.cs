using System.Collections.Concurrent;
using System.IO.Ports;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;

namespace MIMETIA.Interface.NetWork
{
    /// <summary>
    /// 网络信号参数类
    /// </summary>
    public class NetServer
    {
        /// <summary>
        /// 要连接主机的IP
        /// </summary>
        public string RemoteIP { get; set; }
        /// <summary>
        /// 远程主机的端口
        /// </summary>
        public int RemotePort { get; set; }
        /// <summary>
        ///设置的设备编号
        /// </summary>
        public byte DeviceNo { get; set; }
        /// <summary>
        /// 接收等待时间 Ms
        /// </summary>
        public int ReceiveTimeout { get; set; }
        /// <summary>
        /// 串口用
        /// </summary>
        public string PortName { get; set; }
        /// <summary>
        /// 波特率串口用
        /// </summary>
        public int BaudRate { get; set; }
        /// <summary>
        /// 校验方式串口用
        /// </summary>
        public Parity Parity { get; set; }
        /// <summary>
        /// 数据位
        /// </summary>
        public int DataBits { get; set; }
        /// <summary>
        /// 停止位串口使用
        /// </summary>
        public StopBits StopBits { get; set; }
        /// <summary>
        /// 检查数据间隔值串口使用
        /// </summary>
        public int Delay { get; set; }


        /// <summary>
        /// 是否记录通讯日志
        /// </summary>
        public bool IsLog { get; set; }
    }
}
