using System;
using System.IO.Ports;
using System.Text;
using DeviceService;

namespace PCManualScale
{
    public static class ReceiveEvent
    {
        /// <summary>
        /// 电子秤送来一行数据
        /// </summary>
        public delegate void StringDataReceivedHandler(object sender, string data);
    }

    /// <summary>
    /// 手工秤串口: DeviceService 的 NetRs232 (逐行接收), 加上 IsOpen 与向秤发送指令 (R 读数, T 去皮, Z 归零)
    /// </summary>
    public class ScalePort : NetRs232
    {
        public ScalePort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }

        public new event ReceiveEvent.StringDataReceivedHandler DataReceived
        {
            add { base.DataReceived += new DeviceService.NetWork.ReceiveEvent.StringDataReceivedHandler(value); }
            remove { base.DataReceived -= new DeviceService.NetWork.ReceiveEvent.StringDataReceivedHandler(value); }
        }

        public bool IsOpen { get { return port.IsOpen; } }

        /// <summary>
        /// 发送指令; IsHex 为 true 时 Data 为十六进制文本 (如 "52 0D"), 否则按字符发送
        /// </summary>
        public bool SendData(string Data, bool IsHex)
        {
            try
            {
                byte[] bytes = IsHex ? HexToBytes(Data) : Encoding.ASCII.GetBytes(Data);
                port.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DeviceService);
                return false;
            }
        }

        private static byte[] HexToBytes(string hex)
        {
            hex = hex.Replace(" ", "");
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
