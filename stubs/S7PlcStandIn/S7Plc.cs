// Stand-in S7 PLC (a device, not the real one): a small TCP server on 127.0.0.1 speaking S7 over
// ISO-on-TCP (RFC 1006). It answers the COTP connection request, S7 setup communication, and read
// var / write var jobs on I, Q, M and DB byte areas held in memory. Usable in-process (new S7Plc(port)
// .Start()) or as an exe: S7PlcStandIn <port>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace S7PlcStandIn
{
    public class S7Plc
    {
        public const byte I = 0x81, Q = 0x82, M = 0x83, DB = 0x84;
        private const int AreaSize = 1024;
        private readonly Dictionary<int, byte[]> areas = new Dictionary<int, byte[]>();
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        public S7Plc(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public static void Main(string[] args)
        {
            new S7Plc(int.Parse(args[0])).Start();
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>The live bytes of an area (I, Q, M; or DB with its number); lock on the S7Plc to touch them.</summary>
        public byte[] Area(byte area, int db = 0)
        {
            lock (this)
            {
                int key = area << 16 | (area == DB ? db : 0);
                if (!areas.ContainsKey(key)) areas[key] = new byte[AreaSize];
                return areas[key];
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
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
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Stops listening and drops every open connection (the PLC goes down).</summary>
        public void Stop()
        {
            listener.Stop();
            lock (clients) clients.ForEach(c => c.Close());
        }

        private void Serve(TcpClient c)
        {
            using (c)
            {
                try
                {
                    NetworkStream s = c.GetStream();
                    while (true)
                    {
                        byte[] f = ReadFrame(s);
                        byte[] reply = f[5] == 0xE0 ? ConnectConfirm(f) : Job(f);
                        s.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }

        private static byte[] ConnectConfirm(byte[] f)
        {
            byte[] r = (byte[])f.Clone();
            r[5] = 0xD0;
            r[6] = f[8]; r[7] = f[9];
            r[8] = 0; r[9] = 1;
            return r;
        }

        /// <summary>One S7 job: F0 setup communication, 04 read var, 05 write var.</summary>
        private byte[] Job(byte[] f)
        {
            byte func = f[17], count = f[18];
            var param = new List<byte> { func, count };
            var data = new List<byte>();
            if (func == 0xF0)
            {
                param.Clear();
                for (int n = 17; n < 25; n++) param.Add(f[n]);
            }
            else
            {
                int dataPos = 19 + count * 12;
                for (int i = 0; i < count; i++)
                {
                    int p = 19 + i * 12;
                    byte ts = f[p + 3], area = f[p + 8];
                    int len = f[p + 4] << 8 | f[p + 5], db = f[p + 6] << 8 | f[p + 7];
                    int addr = f[p + 9] << 16 | f[p + 10] << 8 | f[p + 11], start = addr >> 3;
                    bool ok = area >= I && area <= DB && start + (ts == 1 ? 1 : len) <= AreaSize;
                    lock (this)
                    {
                        byte[] mem = ok ? Area(area, db) : null;
                        if (func == 0x04)
                        {
                            if (i > 0 && data.Count % 2 == 1) data.Add(0);
                            data.AddRange(new byte[] { (byte)(ok ? 0xFF : 0x05), (byte)(ok ? 0x04 : 0), (byte)(ok ? len * 8 >> 8 : 0), (byte)(ok ? len * 8 : 0) });
                            for (int n = 0; ok && n < len; n++) data.Add(mem[start + n]);
                        }
                        else if (func == 0x05)
                        {
                            int bits = f[dataPos + 2] << 8 | f[dataPos + 3], bytes = f[dataPos + 1] == 0x04 ? bits / 8 : 1;
                            if (ok && ts == 1)
                                mem[start] = (byte)(f[dataPos + 4] != 0 ? mem[start] | 1 << (addr & 7) : mem[start] & ~(1 << (addr & 7)));
                            else if (ok)
                                Array.Copy(f, dataPos + 4, mem, start, bytes);
                            dataPos += 4 + bytes + bytes % 2;
                            data.Add((byte)(ok ? 0xFF : 0x05));
                        }
                    }
                }
            }
            var r = new List<byte> { 3, 0, 0, 0, 2, 0xF0, 0x80, 0x32, 3, 0, 0, f[11], f[12],
                (byte)(param.Count >> 8), (byte)param.Count, (byte)(data.Count >> 8), (byte)data.Count, 0, 0 };
            r.AddRange(param);
            r.AddRange(data);
            r[2] = (byte)(r.Count >> 8);
            r[3] = (byte)r.Count;
            return r.ToArray();
        }

        private static byte[] ReadFrame(NetworkStream s)
        {
            byte[] head = ReadExact(s, 4);
            byte[] f = new byte[head[2] << 8 | head[3]];
            head.CopyTo(f, 0);
            ReadExact(s, f.Length - 4).CopyTo(f, 4);
            return f;
        }

        private static byte[] ReadExact(NetworkStream s, int n)
        {
            var b = new byte[n];
            for (int got = 0, r; got < n; got += r)
                if ((r = s.Read(b, got, n - got)) <= 0) throw new IOException("closed");
            return b;
        }
    }
}
