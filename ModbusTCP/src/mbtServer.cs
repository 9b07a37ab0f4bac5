using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ModbusTCP
{
    /// <summary>
    /// Modbus TCP 服务端 (从站), 端口 RealTimeValueClass.Port, 数据在 RealTimeValueClass 的四个表中:
    /// 01 读线圈, 02 读离散输入, 03 读保持寄存器, 04 读输入寄存器 (表中没有的地址读为 0; 表由程序写入,
    /// 客户端只读). 自定义功能码 0x41 (刷新工单) 触发 CustomFunCodeRefreshWOEvent, 原样回复功能码.
    /// 其它功能码回复异常码 01.
    /// </summary>
    public class mbtServer : IDisposable
    {
        /// <summary>自定义功能码: 客户端请求刷新工单</summary>
        public const byte CustomFunCodeRefreshWO = 0x41;

        public delegate void ParamEventArgs3();
        public event ParamEventArgs3 CustomFunCodeRefreshWOEvent;

        private TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        /// <summary>
        /// 开始监听; 每个客户端一个线程
        /// </summary>
        public void RunSocketServer()
        {
            listener = new TcpListener(IPAddress.Any, RealTimeValueClass.Port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        lock (clients) clients.Add(client);
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] head = new byte[7];
                while (Read(stream, head))
                {
                    // MBAP: 事务号 2, 协议号 2, 长度 2 (单元号起), 单元号 1
                    byte[] pdu = new byte[(head[4] << 8 | head[5]) - 1];
                    if (!Read(stream, pdu)) break;
                    byte[] answer = Answer(pdu);
                    byte[] reply = new byte[7 + answer.Length];
                    Array.Copy(head, reply, 4);
                    reply[4] = (byte)((answer.Length + 1) >> 8);
                    reply[5] = (byte)(answer.Length + 1);
                    reply[6] = head[6];
                    Array.Copy(answer, 0, reply, 7, answer.Length);
                    stream.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is ObjectDisposedException))
                    DTC.Log.GetIns().WriteErrorLog(ex, DTC.Log.LogType.BusinessLogic);
            }
            finally
            {
                lock (clients) clients.Remove(client);
                client.Close();
            }
        }

        private static bool Read(NetworkStream stream, byte[] buffer)
        {
            for (int n = 0, r; n < buffer.Length; n += r)
                if ((r = stream.Read(buffer, n, buffer.Length - n)) <= 0) return false;
            return true;
        }

        /// <summary>
        /// 一个请求 (功能码起) 的回复
        /// </summary>
        private byte[] Answer(byte[] pdu)
        {
            byte code = pdu[0];
            if (code == CustomFunCodeRefreshWO)
            {
                CustomFunCodeRefreshWOEvent?.Invoke();
                return new[] { code };
            }
            int start = pdu.Length >= 5 ? pdu[1] << 8 | pdu[2] : 0;
            int count = pdu.Length >= 5 ? pdu[3] << 8 | pdu[4] : 0;
            switch (code)
            {
                case 0x01:
                case 0x02:
                    {
                        BindingList<IOModel> table = code == 0x01 ? RealTimeValueClass.blCoilStatus : RealTimeValueClass.blInputStatus;
                        byte[] answer = new byte[2 + (count + 7) / 8];
                        answer[0] = code;
                        answer[1] = (byte)(answer.Length - 2);
                        for (int i = 0; i < count; i++)
                        {
                            IOModel m = table.FirstOrDefault(o => int.Parse(o.IOAddress) == start + i);
                            if (m != null && m.BitValue) answer[2 + i / 8] |= (byte)(1 << i % 8);
                        }
                        return answer;
                    }
                case 0x03:
                case 0x04:
                    {
                        Dictionary<int, ushort> registers = Registers(code == 0x03 ? RealTimeValueClass.blHoldingReg : RealTimeValueClass.blInputReg);
                        byte[] answer = new byte[2 + count * 2];
                        answer[0] = code;
                        answer[1] = (byte)(count * 2);
                        for (int i = 0; i < count; i++)
                        {
                            ushort v;
                            registers.TryGetValue(start + i, out v);
                            answer[2 + i * 2] = (byte)(v >> 8);
                            answer[3 + i * 2] = (byte)v;
                        }
                        return answer;
                    }
                default:
                    return new[] { (byte)(code | 0x80), (byte)0x01 };
            }
        }

        /// <summary>
        /// 表中各项按地址展开为寄存器
        /// </summary>
        private static Dictionary<int, ushort> Registers(IEnumerable<IOModel> table)
        {
            Dictionary<int, ushort> registers = new Dictionary<int, ushort>();
            foreach (IOModel m in table)
                for (int i = 0; i < m.Registers.Length; i++)
                    registers[int.Parse(m.IOAddress) + i] = m.Registers[i];
            return registers;
        }

        public void Dispose()
        {
            listener?.Stop();
            lock (clients) clients.ForEach(c => c.Close());
        }
    }
}
