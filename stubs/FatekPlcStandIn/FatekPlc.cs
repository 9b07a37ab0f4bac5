// Fatek PLC stand-in (replaces a real Fatek FBs/FBe PLC on its Ethernet port): a plain TCP server
// on 127.0.0.1 that holds the PLC's memory and answers the Fatek ASCII frames
//   STX, station (2 hex), command (2), body, checksum (2 hex: byte sum from STX, mod 256), ETX
// with  STX, station, command, error code (1 char, '0' = normal), data, checksum, ETX.
// Commands: 44 read bits, 45 write bits, 46 read registers, 47 write registers, 48 mixed read,
// 49 mixed write, 4E loop back. Bits X Y M S T C ("M0010"); registers D R F RT RC ("D00100",
// "RT0005") and the words of 16 bits WX WY WM WS WT WC ("WM0016"); a "D" before a register name
// means 32 bits, low word at the address ("DD00104"). Error codes: 4 bad format / command / checksum,
// A address out of range; ErrorCode (not '0') answers every frame with that code and no data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FatekPlcStandIn
{
    public class FatekPlc : IDisposable
    {
        public const int Size = 100000;
        public int Port { get; }
        /// <summary>Bit areas X Y M S T C</summary>
        public readonly Dictionary<string, bool[]> Bits = "X Y M S T C".Split(' ').ToDictionary(a => a, a => new bool[Size]);
        /// <summary>Register areas D R F RT RC</summary>
        public readonly Dictionary<string, ushort[]> Words = "D R F RT RC".Split(' ').ToDictionary(a => a, a => new ushort[Size]);
        /// <summary>'0' answers normally; another code is sent in every reply instead (for tests)</summary>
        public char ErrorCode { get; set; } = '0';

        readonly object sync = new object();
        readonly List<TcpClient> clients = new List<TcpClient>();
        TcpListener listener;

        public FatekPlc(int port) { Port = port; }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (clients) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            var frame = new List<byte>();
            var buf = new byte[1024];
            try
            {
                NetworkStream stream = client.GetStream();
                int n;
                while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                    for (int i = 0; i < n; i++)
                    {
                        if (buf[i] == 0x02) frame.Clear();
                        frame.Add(buf[i]);
                        if (buf[i] == 0x03 && frame[0] == 0x02)
                        {
                            byte[] reply = Answer(Encoding.ASCII.GetString(frame.ToArray()));
                            if (reply != null) stream.Write(reply, 0, reply.Length);
                            frame.Clear();
                        }
                    }
            }
            catch (Exception) { }
            finally { client.Close(); }
        }

        static string Sum(string s) => (s.Sum(c => (int)c) % 256).ToString("X2");

        /// <summary>Reply to one whole frame (STX .. ETX); null for a frame too short to answer</summary>
        public byte[] Answer(string frame)
        {
            if (frame.Length < 8) return null;
            string head = frame.Substring(0, 5), body = frame.Substring(5, frame.Length - 8);
            char error = ErrorCode;
            string data = "";
            if (Sum(frame.Substring(0, frame.Length - 3)) != frame.Substring(frame.Length - 3, 2))
                error = '4';
            else if (error == '0')
            {
                try { lock (sync) data = Execute(frame.Substring(3, 2), body); }
                catch (Exception ex) { error = ex is IndexOutOfRangeException || ex is KeyNotFoundException ? 'A' : '4'; data = ""; }
            }
            string reply = head + error + data;
            return Encoding.ASCII.GetBytes(reply + Sum(reply) + "\u0003");
        }

        string Execute(string command, string body)
        {
            if (command == "4E") return body;
            var sb = new StringBuilder();
            int count = Convert.ToInt32(body.Substring(0, 2), 16), pos = 2;
            if (count == 0) count = 256;
            string area;
            int addr;
            bool dword;
            switch (command)
            {
                case "44":
                case "45":
                    ReadName(body, ref pos, out area, out addr, out dword);
                    for (int i = 0; i < count; i++)
                        if (command == "44") sb.Append(Bits[area][addr + i] ? '1' : '0');
                        else Bits[area][addr + i] = body[pos + i] == '1';
                    break;
                case "46":
                case "47":
                    if (!ReadName(body, ref pos, out area, out addr, out dword) || count > 64) throw new FormatException();
                    for (int i = 0; i < count; i++, pos += 4)
                        if (command == "46") sb.Append(GetWord(area, addr + i * Step(area)).ToString("X4"));
                        else SetWord(area, addr + i * Step(area), Convert.ToUInt16(body.Substring(pos, 4), 16));
                    break;
                case "48":
                case "49":
                    for (int i = 0; i < count; i++)
                    {
                        bool isWord = ReadName(body, ref pos, out area, out addr, out dword);
                        int next = addr + Step(area);
                        if (!isWord)
                        {
                            if (command == "48") sb.Append(Bits[area][addr] ? '1' : '0');
                            else Bits[area][addr] = body[pos++] == '1';
                        }
                        else if (command == "48")
                            sb.Append(dword ? ((uint)GetWord(area, next) << 16 | GetWord(area, addr)).ToString("X8") : GetWord(area, addr).ToString("X4"));
                        else
                        {
                            uint value = Convert.ToUInt32(body.Substring(pos, dword ? 8 : 4), 16);
                            pos += dword ? 8 : 4;
                            SetWord(area, addr, (ushort)value);
                            if (dword) SetWord(area, next, (ushort)(value >> 16));
                        }
                    }
                    break;
                default:
                    throw new FormatException();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads one element name at pos: a bit (X0010, 5 chars, returns false), a register
        /// (D00100, RT0005, WM0016: 6 chars, returns true) or a 32-bit register ("D" + register).
        /// </summary>
        static bool ReadName(string body, ref int pos, out string area, out int addr, out bool dword)
        {
            dword = body[pos] == 'D' && char.IsLetter(body[pos + 1]);
            if (dword) pos++;
            bool isWord = dword || !("XYMSTC".IndexOf(body[pos]) >= 0 && char.IsDigit(body[pos + 1]));
            string name = body.Substring(pos, isWord ? 6 : 5);
            area = new string(name.TakeWhile(char.IsLetter).ToArray());
            addr = int.Parse(name.Substring(area.Length));
            pos += name.Length;
            return isWord;
        }

        /// <summary>WX WY WM WS WT WC are 16 bits of X Y M S T C, so the next word is 16 addresses on</summary>
        static int Step(string area) => area[0] == 'W' ? 16 : 1;

        ushort GetWord(string area, int addr)
        {
            if (Step(area) == 1) return Words[area][addr];
            int v = 0;
            for (int i = 0; i < 16; i++)
                if (Bits[area.Substring(1)][addr + i]) v |= 1 << i;
            return (ushort)v;
        }

        void SetWord(string area, int addr, ushort value)
        {
            if (Step(area) == 1) Words[area][addr] = value;
            else
                for (int i = 0; i < 16; i++)
                    Bits[area.Substring(1)][addr + i] = (value >> i & 1) == 1;
        }

        /// <summary>Stops listening and drops every connection (the PLC goes away)</summary>
        public void Dispose()
        {
            listener?.Stop();
            lock (clients) clients.ForEach(c => c.Close());
        }
    }
}
