using System;
using System.IO.Ports;
using System.Threading;
using DeviceService.NetWork.ReceiveEvent;

namespace DeviceService
{
    /// <summary>
    /// 串口 (条码枪): 收到的每一行 (以 CR 或 LF 结束, 去掉结束符) 以 DataReceived 送出
    /// </summary>
    public class NetRs232
    {
        protected readonly SerialPort port;
        private string buffer = "";
        public event StringDataReceivedHandler DataReceived;

        public NetRs232(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            port = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        }

        /// <summary>
        /// 打开串口并开始接收; 打不开时记入日志并返回 false
        /// </summary>
        public bool Open()
        {
            try
            {
                port.Open();
                new Thread(Receive) { IsBackground = true }.Start();
                return true;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DeviceService);
                return false;
            }
        }

        /// <summary>
        /// 关闭串口; 接收线程随之结束
        /// </summary>
        public void Close()
        {
            port.Close();
        }

        private void Receive()
        {
            byte[] bytes = new byte[256];
            try
            {
                int n;
                while ((n = port.BaseStream.Read(bytes, 0, bytes.Length)) > 0)
                {
                    buffer += port.Encoding.GetString(bytes, 0, n);
                    int end;
                    while ((end = buffer.IndexOfAny(new[] { '\r', '\n' })) >= 0)
                    {
                        string line = buffer.Substring(0, end);
                        buffer = buffer.Substring(end + 1);
                        if (line.Length > 0) DataReceived?.Invoke(this, line);
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DeviceService);
            }
        }
    }
}
