using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RS4In4Out.Tests")]

namespace RS4In4Out
{
    /// <summary>输入点 (ID01..ID08 为板上输入 1-8)</summary>
    public enum StateID { ID01, ID02, ID03, ID04, ID05, ID06, ID07, ID08, KeyMetering }

    /// <summary>输出点 (继电器 1-4)</summary>
    public enum OutputNo { OutPut01, OutPut02, OutPut03, OutPut04 }

    public enum WriteState { Open, Close }

    public static class ReceiveEvent
    {
        /// <summary>变化了的输入点及其新状态</summary>
        public delegate void DictionaryDataReceivedHandler(object sender, Dictionary<StateID, bool> data);
    }

    /// <summary>
    /// 串口 IO 板 (站号 1, Modbus RTU): 每 200 毫秒以功能码 02 读 8 个输入, 有变化时以 ChangeDataReceived 送出变化的点
    /// (打开后首次读到时送出全部); 输出以功能码 05 写线圈 0-3. 1 秒内没有正确回复时 OnLine 为 false
    /// </summary>
    public class RSPort
    {
        private const byte Station = 1;
        private readonly SerialPort port;
        private bool[] inputs;
        internal readonly ConcurrentQueue<byte[]> Pending = new ConcurrentQueue<byte[]>();
        public event ReceiveEvent.DictionaryDataReceivedHandler ChangeDataReceived;
        public bool OnLine { get; private set; }

        public RSPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            port = new SerialPort(portName, baudRate, parity, dataBits, stopBits) { ReadTimeout = 1000 };
        }

        /// <summary>打开串口并开始轮询; 打不开时记入日志并返回 false</summary>
        public bool Open()
        {
            try
            {
                port.Open();
                new Thread(Poll) { IsBackground = true }.Start();
                return true;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DeviceService);
                return false;
            }
        }

        /// <summary>写一个输出 (Open 吸合, Close 断开); 由轮询线程依次送出</summary>
        public void WriteData(OutputNo outputNo, WriteState writeState)
        {
            Pending.Enqueue(Frame(0x05, (int)outputNo, writeState == WriteState.Open ? 0xFF00 : 0x0000));
        }

        internal static byte[] ReadInputsFrame { get { return Frame(0x02, 0, 8); } }

        private void Poll()
        {
            while (port.IsOpen)
            {
                try
                {
                    while (Pending.TryDequeue(out byte[] write))
                        OnLine = Exchange(write, 8) != null;
                    byte[] reply = Exchange(ReadInputsFrame, 6);
                    OnLine = reply != null && Receive(reply);
                }
                catch (Exception ex)
                {
                    OnLine = false;
                    global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DeviceService);
                }
                Thread.Sleep(200);
            }
        }

        private byte[] Exchange(byte[] request, int replyLength)
        {
            port.DiscardInBuffer();
            port.Write(request, 0, request.Length);
            byte[] reply = new byte[replyLength];
            try
            {
                for (int n = 0; n < replyLength;)
                    n += port.Read(reply, n, replyLength - n);
            }
            catch (TimeoutException)
            {
                return null;
            }
            return Crc(reply, replyLength - 2) == (reply[replyLength - 2] | reply[replyLength - 1] << 8) ? reply : null;
        }

        /// <summary>
        /// 处理读输入的回复 (站号, 02, 字节数, 输入位, CRC); 格式不对返回 false
        /// </summary>
        internal bool Receive(byte[] reply)
        {
            if (reply.Length < 6 || reply[0] != Station || reply[1] != 0x02 || reply[2] != 1
                || Crc(reply, 4) != (reply[4] | reply[5] << 8))
                return false;
            bool[] now = Enumerable.Range(0, 8).Select(i => (reply[3] >> i & 1) == 1).ToArray();
            var changed = new Dictionary<StateID, bool>();
            for (int i = 0; i < 8; i++)
                if (inputs == null || inputs[i] != now[i])
                    changed.Add((StateID)i, now[i]);
            inputs = now;
            if (changed.Count > 0)
                ChangeDataReceived?.Invoke(this, changed);
            return true;
        }

        private static byte[] Frame(byte function, int address, int value)
        {
            byte[] frame = { Station, function, (byte)(address >> 8), (byte)address, (byte)(value >> 8), (byte)value, 0, 0 };
            int crc = Crc(frame, 6);
            frame[6] = (byte)crc;
            frame[7] = (byte)(crc >> 8);
            return frame;
        }

        internal static int Crc(byte[] data, int length)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }
    }
}
