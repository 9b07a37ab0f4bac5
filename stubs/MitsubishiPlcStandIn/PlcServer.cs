// Stand-in for a Mitsubishi PLC (Q/FX series Ethernet port, MC protocol / SLMP 3E binary frames).
// A TCP server on 127.0.0.1 that holds the devices D, W, TN (words) and M, X, Y (bits) in memory
// and answers batch read 0401 (sub 0000 words / 0001 bits) and random write 1402 (sub 0000 words
// and double words / 0001 bits). Addresses outside a device answer end code C056, other commands
// C059, as the PLC does. Used in-process by the tests and as an exe (Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MitsubishiPlcStandIn
{
    public class PlcServer : IDisposable
    {
        public readonly short[] D = new short[12288], W = new short[8192], TN = new short[2048];
        public readonly bool[] M = new bool[12288], X = new bool[8192], Y = new bool[8192];
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        public PlcServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient c = listener.AcceptTcpClient();
                    lock (clients) clients.Add(c);
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        private void Serve(TcpClient c)
        {
            try
            {
                NetworkStream s = c.GetStream();
                while (true)
                {
                    byte[] head = ReadFull(s, 9);
                    byte[] body = ReadFull(s, head[7] | head[8] << 8);
                    byte[] reply;
                    lock (this) reply = Answer(head, body);
                    s.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception) { }
            finally { c.Close(); }
        }

        private static byte[] ReadFull(Stream s, int n)
        {
            byte[] b = new byte[n];
            for (int off = 0, r; off < n; off += r)
                if ((r = s.Read(b, off, n - off)) <= 0) throw new EndOfStreamException();
            return b;
        }

        /// <summary>body: timer(2) command(2) subcommand(2) data</summary>
        private byte[] Answer(byte[] head, byte[] body)
        {
            int cmd = body[2] | body[3] << 8, sub = body[4] | body[5] << 8;
            var data = new List<byte>();
            int end = 0;
            if (cmd == 0x0401 && sub <= 1)
            {
                int addr = Addr(body, 6), count = body[10] | body[11] << 8;
                Array area = Area(body[9]);
                if (area == null || (area is bool[]) != (sub == 1)) end = 0xC059;
                else if (count <= 0 || addr + count > area.Length) end = 0xC056;
                else if (area is bool[] bits)
                    for (int i = 0; i < count; i += 2)
                        data.Add((byte)((bits[addr + i] ? 0x10 : 0) | (i + 1 < count && bits[addr + i + 1] ? 0x01 : 0)));
                else
                    for (int i = 0; i < count; i++)
                        data.AddRange(BitConverter.GetBytes(((short[])area)[addr + i]));
            }
            else if (cmd == 0x1402 && sub <= 1)
                end = sub == 1 ? WriteBits(body) : WriteWords(body);
            else
                end = 0xC059;

            var r = new List<byte> { 0xD0, 0x00, head[2], head[3], head[4], head[5], head[6] };
            int len = 2 + (end == 0 ? data.Count : 9);
            r.AddRange(new[] { (byte)len, (byte)(len >> 8), (byte)end, (byte)(end >> 8) });
            if (end == 0) r.AddRange(data);
            else
            {
                r.AddRange(new[] { head[2], head[3], head[4], head[5], head[6] });
                for (int i = 2; i < 6; i++) r.Add(body[i]);
            }
            return r.ToArray();
        }

        private int WriteBits(byte[] body)
        {
            int n = body[6];
            for (int pass = 0; pass < 2; pass++)
                for (int i = 0, p = 7; i < n; i++, p += 5)
                {
                    Array area = Area(body[p + 3]);
                    int addr = Addr(body, p);
                    if (pass == 0 && !(area is bool[])) return 0xC059;
                    if (pass == 0 && addr >= area.Length) return 0xC056;
                    if (pass == 1) ((bool[])area)[addr] = body[p + 4] == 0x01;
                }
            return 0;
        }

        private int WriteWords(byte[] body)
        {
            int words = body[6], dwords = body[7];
            for (int pass = 0; pass < 2; pass++)
                for (int i = 0, p = 8; i < words + dwords; i++)
                {
                    int size = i < words ? 2 : 4;
                    short[] area = Area(body[p + 3]) as short[];
                    int addr = Addr(body, p);
                    if (pass == 0 && area == null) return 0xC059;
                    if (pass == 0 && addr + size / 2 > area.Length) return 0xC056;
                    if (pass == 1)
                        for (int k = 0; k < size / 2; k++)
                            area[addr + k] = BitConverter.ToInt16(body, p + 4 + 2 * k);
                    p += 4 + size;
                }
            return 0;
        }

        private static int Addr(byte[] b, int p) => b[p] | b[p + 1] << 8 | b[p + 2] << 16;

        private Array Area(byte code)
        {
            switch (code)
            {
                case 0xA8: return D;
                case 0xB4: return W;
                case 0xC2: return TN;
                case 0x90: return M;
                case 0x9C: return X;
                case 0x9D: return Y;
                default: return null;
            }
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients) clients.ForEach(c => c.Close());
        }
    }
}
