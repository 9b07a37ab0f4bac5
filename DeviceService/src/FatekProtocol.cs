using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DeviceService.NetWork.ReceiveEvent;

namespace DeviceService
{
    /// <summary>
    /// 永宏 (Fatek) PLC 通讯, Fatek ASCII 协议 over TCP:
    /// STX, 站号 (2 位十六进制), 命令 (2), 内容, 校验 (2 位十六进制: STX 起各字节和 mod 256), ETX;
    /// 回复在命令后多一位错误码 ('0' 正常).
    /// 每次调用立即返回, 回复在线程池中以 *Complete 事件送出: 地址 (与调用时写法相同) → 值,
    /// 位为 "0"/"1", 寄存器为十六进制文本 (16 位 4 位, 32 位 8 位).
    /// 读取与回路测试失败 (PLC 错误码、连不上、超时) 时事件送出空字典; 写入只在 PLC 接受后送出事件,
    /// 值为 PLC 回复的错误码 "0" (正常), 调用者以事件未到判定写入失败. 失败记入日志 (LogType.DeviceService).
    /// 地址: 位 X Y M S T C ("M0010"), 寄存器 D R F RT RC 及位组成的字 WX WY WM WS WT WC ("D00100"),
    /// 寄存器名前加 "D" 为 32 位 ("DD00100", 低字在该地址).
    /// </summary>
    public class FatekProtocolYH : IDisposable
    {
        public event PLCRespondHandler ReadSeriesDataComplete;
        public event PLCRespondHandler WriteSeriesDataComplete;
        public event PLCRespondHandler ReadMixedDataComplete;
        public event PLCRespondHandler WriteMixedDataComplete;
        public event PLCRespondHandler LoopBackComplete;

        /// <summary>
        /// 连接与等待回复的时间 (毫秒)
        /// </summary>
        private const int TimeOut = 3000;
        /// <summary>
        /// 每台 PLC (IP:Port) 一条连接, 各对象共用, 一问一答依次进行; 出错后下次调用时重连
        /// </summary>
        private static readonly Dictionary<string, TcpClient[]> links = new Dictionary<string, TcpClient[]>();
        private bool disposed;

        /// <summary>
        /// 读取连续 Length 个点 (位 44, 寄存器 46)
        /// </summary>
        public void ReadSeriesData(string IP, int Port, string StationNo, CommandCode Code, string Address, int Length)
        {
            Point p = Point.Parse(Address);
            // 32 位寄存器按两个 16 位寄存器读, 低字在前
            int count = p.DWord ? Length * 2 : Length;
            Send(IP, Port, StationNo, p.Bit ? "44" : "46", count.ToString("X2") + p.Name(0, false), ReadSeriesDataComplete, true, data =>
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                for (int i = 0; i < Length; i++)
                {
                    if (p.Bit) result[p.Key(i)] = data.Substring(i, 1);
                    else if (p.DWord) result[p.Key(i * 2)] = data.Substring(i * 8 + 4, 4) + data.Substring(i * 8, 4);
                    else result[p.Key(i * p.Step)] = data.Substring(i * 4, 4);
                }
                return result;
            });
        }

        /// <summary>
        /// 自 Address 起写入连续的点 (位 45: "1"/"0"; 寄存器 47: 十六进制文本, 8 位的值占两个寄存器, 低字在前)
        /// </summary>
        public void WriteSeriesData(string IP, int Port, string StationNo, CommandCode Code, string Address, string[] Values)
        {
            Point p = Point.Parse(Address);
            Dictionary<string, string> written = new Dictionary<string, string>();
            StringBuilder data = new StringBuilder();
            foreach (string value in Values)
            {
                if (p.Bit)
                {
                    written[p.Key(data.Length)] = "0";
                    data.Append(value == "1" ? '1' : '0');
                    continue;
                }
                int offset = data.Length / 4;
                written[p.Key(p.Step == 16 ? offset * 16 : offset)] = "0";
                if (p.DWord || value.Length > 4)
                {
                    string v = value.PadLeft(8, '0');
                    data.Append(v.Substring(4, 4)).Append(v.Substring(0, 4));
                }
                else
                    data.Append(value.PadLeft(4, '0'));
            }
            int count = p.Bit ? data.Length : data.Length / 4;
            Send(IP, Port, StationNo, p.Bit ? "45" : "47", count.ToString("X2") + p.Name(0, false) + data, WriteSeriesDataComplete, false, reply => written);
        }

        /// <summary>
        /// 混合读取 (48): 每个地址一个点, 位、16 位与 32 位寄存器可混用
        /// </summary>
        public void ReadMixedData(string IP, int Port, string StationNo, CommandCode Code, string[] Addresses)
        {
            Point[] points = Addresses.Select(Point.Parse).ToArray();
            Send(IP, Port, StationNo, "48", points.Length.ToString("X2") + string.Concat(points.Select(p => p.Name(0, true))), ReadMixedDataComplete, true, data =>
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                int pos = 0;
                foreach (Point p in points)
                {
                    result[p.Key(0)] = data.Substring(pos, p.Width);
                    pos += p.Width;
                }
                return result;
            });
        }

        /// <summary>
        /// 混合写入 (49): Values[i, 0] 地址, Values[i, 1] 值 (位 "1"/"0", 寄存器十六进制文本); 没有地址的行不写 (ucBarcodeScanMS 的全部锁盖多留一行)
        /// </summary>
        public void WriteMixedData(string IP, int Port, string StationNo, CommandCode Code, string[,] Values)
        {
            Dictionary<string, string> written = new Dictionary<string, string>();
            StringBuilder body = new StringBuilder();
            int count = 0;
            for (int i = 0; i < Values.GetLength(0); i++)
            {
                if (Values[i, 0] == null) continue;
                count++;
                Point p = Point.Parse(Values[i, 0]);
                string value = Values[i, 1];
                written[p.Key(0)] = "0";
                body.Append(p.Name(0, true)).Append(p.Bit ? (value == "1" ? "1" : "0") : value.PadLeft(p.Width, '0'));
            }
            Send(IP, Port, StationNo, "49", count.ToString("X2") + body, WriteMixedDataComplete, false, reply => written);
        }

        /// <summary>
        /// 回路测试 (4E): PLC 原样送回 Text; 事件为 Text → 送回的文本
        /// </summary>
        public void LoopBack(string IP, int Port, string StationNo, CommandCode Code, string Text)
        {
            Send(IP, Port, StationNo, "4E", Text, LoopBackComplete, true, data => new Dictionary<string, string> { { Text, data } });
        }

        private void Send(string IP, int Port, string StationNo, string Command, string Body, PLCRespondHandler Complete, bool OnFailure, Func<string, Dictionary<string, string>> Parse)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                Dictionary<string, string> result;
                try
                {
                    result = Parse(Exchange(IP, Port, StationNo, Command, Body));
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DeviceService);
                    if (!OnFailure) return;
                    result = new Dictionary<string, string>();
                }
                try
                {
                    Complete?.Invoke(this, result);
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DeviceService);
                }
            });
        }

        private static string Sum(string s)
        {
            return (s.Sum(c => (int)c) % 256).ToString("X2");
        }

        /// <summary>
        /// 送出一帧并等回复, 返回回复中的数据部分; PLC 错误码不为 '0' 时抛出异常
        /// </summary>
        private string Exchange(string IP, int Port, string StationNo, string Command, string Body)
        {
            string frame = "\u0002" + Convert.ToInt32(StationNo).ToString("X2") + Command + Body;
            frame += Sum(frame) + "\u0003";
            StringBuilder reply = new StringBuilder();
            TcpClient[] link;
            lock (links)
                if (!links.TryGetValue(IP + ":" + Port, out link)) links[IP + ":" + Port] = link = new TcpClient[1];
            lock (link)
            {
                if (disposed) throw new ObjectDisposedException(GetType().Name);
                try
                {
                    if (link[0] == null)
                    {
                        link[0] = new TcpClient();
                        if (!link[0].ConnectAsync(IP, Port).Wait(TimeOut)) throw new IOException("连接 PLC 超时 " + IP + ":" + Port);
                        link[0].ReceiveTimeout = TimeOut;
                    }
                    NetworkStream stream = link[0].GetStream();
                    byte[] bytes = Encoding.ASCII.GetBytes(frame);
                    stream.Write(bytes, 0, bytes.Length);
                    int b;
                    while ((b = stream.ReadByte()) != 0x03)
                    {
                        if (b < 0) throw new IOException("PLC 已断开连接");
                        if (b == 0x02) reply.Clear();
                        reply.Append((char)b);
                    }
                }
                catch
                {
                    link[0]?.Close();
                    link[0] = null;
                    throw;
                }
            }
            string r = reply.ToString();
            if (r.Length < 8 || r[0] != '\u0002' || r.Substring(1, 4) != frame.Substring(1, 4) || Sum(r.Substring(0, r.Length - 2)) != r.Substring(r.Length - 2))
                throw new IOException("PLC 回复格式错误: " + r.TrimStart((char)2));
            if (r[5] != '0')
                throw new IOException("PLC 错误码 " + r[5] + ", 命令 " + frame.Substring(1, frame.Length - 4));
            return r.Substring(6, r.Length - 8);
        }

        /// <summary>
        /// 此对象不再发送 (连接由同一 PLC 的其它对象继续使用)
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>
        /// 一个 Fatek 地址: Prefix 为调用者的写法 ("DD"), Area 为 PLC 的区 ("D")
        /// </summary>
        private class Point
        {
            private static readonly string[] Registers = { "D", "R", "F", "RT", "RC", "WX", "WY", "WM", "WS", "WT", "WC" };
            private string Prefix;
            private string Area;
            private int Number;
            private int Digits;
            public bool Bit;
            public bool DWord;
            /// <summary>位组成的字 (WM 等) 下一个字在 16 个地址后</summary>
            public int Step { get { return Area[0] == 'W' ? 16 : 1; } }
            /// <summary>回复中一个点的字符数</summary>
            public int Width { get { return Bit ? 1 : DWord ? 8 : 4; } }

            public static Point Parse(string Address)
            {
                Match m = Regex.Match(Address.Trim(), @"^([A-Za-z]+)(\d+)$");
                if (!m.Success) throw new FormatException("Fatek 地址错误: " + Address);
                Point p = new Point { Prefix = m.Groups[1].Value, Area = m.Groups[1].Value.ToUpper(), Number = int.Parse(m.Groups[2].Value), Digits = m.Groups[2].Length };
                p.DWord = p.Area.Length > 1 && p.Area[0] == 'D' && Registers.Contains(p.Area.Substring(1));
                if (p.DWord) p.Area = p.Area.Substring(1);
                p.Bit = "XYMSTC".Contains(p.Area) && p.Area.Length == 1;
                if (!p.Bit && !Registers.Contains(p.Area)) throw new FormatException("Fatek 地址错误: " + Address);
                return p;
            }

            /// <summary>
            /// 送给 PLC 的名称: 位 5 字符 ("M0010"), 寄存器 6 字符 ("D00100"); Mixed 时 32 位前加 "D"
            /// </summary>
            public string Name(int Offset, bool Mixed)
            {
                string name = Area + (Number + Offset).ToString().PadLeft((Bit ? 5 : 6) - Area.Length, '0');
                return Mixed && DWord ? "D" + name : name;
            }

            /// <summary>
            /// 回复中的键: 与调用者的写法相同, 如 "DD02300" 后一个 32 位为 "DD02302"
            /// </summary>
            public string Key(int Offset)
            {
                return Prefix + (Number + Offset).ToString().PadLeft(Digits, '0');
            }
        }
    }

    /// <summary>
    /// 永宏 PLC 通讯 (调用者多以 FatekProtocolYH 使用)
    /// </summary>
    public class FatekProtocol : FatekProtocolYH
    {
    }
}
