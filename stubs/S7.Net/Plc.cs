// Stand-in for the S7netplus client (namespace S7.Net), written from its callers in MIMETIA.Siemens:
// only the members they call. Speaks S7 over ISO-on-TCP (RFC 1006): TPKT/COTP connect, S7 setup
// communication, then read var / write var jobs on the I, Q, M and DB areas.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace S7.Net
{
    public enum CpuType { S7200 = 0, Logo0BA8 = 1, S7200Smart = 2, S7300 = 10, S7400 = 20, S71200 = 30, S71500 = 40 }

    /// <summary>S7 area codes as they go on the wire.</summary>
    public enum DataType { Input = 129, Output = 130, Memory = 131, DataBlock = 132 }

    public enum VarType { Bit, Word, DWord, Int, DInt, Real }

    public class Plc
    {
        private readonly CpuType cpu;
        private readonly string ip;
        private readonly int port;
        private readonly short rack, slot;
        private TcpClient client;
        private NetworkStream stream;

        public Plc(CpuType cpu, string ip, int port, short rack, short slot)
        {
            this.cpu = cpu; this.ip = ip; this.port = port; this.rack = rack; this.slot = slot;
        }

        /// <summary>Connects: COTP connection request with the CPU's TSAPs, then S7 setup communication.</summary>
        public void Open()
        {
            Close();
            client = new TcpClient { ReceiveTimeout = 5000, SendTimeout = 5000 };
            client.Connect(ip, port);
            stream = client.GetStream();
            int local = cpu == CpuType.S7200 ? 0x1000 : 0x0100;
            int remote = cpu == CpuType.S7200 ? 0x1001 : cpu < CpuType.S7300 ? 0x0200 : 0x0300 | (rack << 5) | slot;
            Send(new byte[] { 3, 0, 0, 22, 17, 0xE0, 0, 0, 0, 1, 0, 0xC1, 2, (byte)(local >> 8), (byte)local,
                0xC2, 2, (byte)(remote >> 8), (byte)remote, 0xC0, 1, 0x0A });
            if (Receive()[5] != 0xD0) throw new IOException("COTP connection refused");
            Job(new byte[] { 0xF0, 0, 0, 1, 0, 1, 0x01, 0xE0 }, new byte[0]);
        }

        public void Close()
        {
            if (client != null) client.Close();
            client = null;
            stream = null;
        }

        public byte[] ReadBytes(DataType dataType, int db, int startByteAdr, int count)
        {
            var param = new List<byte> { 0x04, 1 };
            param.AddRange(Item(dataType, db, 0x02, count, startByteAdr * 8));
            byte[] reply = Job(param.ToArray(), new byte[0]);
            if (reply[21] != 0xFF) throw new IOException("read error " + reply[21]);
            int length = (reply[23] << 8 | reply[24]) / (reply[22] == 0x04 ? 8 : 1);
            var data = new byte[length];
            Array.Copy(reply, 25, data, 0, length);
            return data;
        }

        public void WriteBytes(DataType dataType, int db, int startByteAdr, byte[] value)
        {
            WriteItems(new[] { Item(dataType, db, 0x02, value.Length, startByteAdr * 8) }, new[] { value });
        }

        public void Write(params Types.DataItem[] dataItems)
        {
            var items = new List<byte[]>();
            var values = new List<byte[]>();
            foreach (var d in dataItems)
            {
                byte[] v;
                switch (d.VarType)
                {
                    case VarType.Bit: v = new[] { (byte)(Convert.ToBoolean(d.Value) ? 1 : 0) }; break;
                    case VarType.Word: v = BitConverter.GetBytes(Convert.ToUInt16(d.Value)); break;
                    case VarType.Int: v = BitConverter.GetBytes(Convert.ToInt16(d.Value)); break;
                    case VarType.DWord: v = BitConverter.GetBytes(Convert.ToUInt32(d.Value)); break;
                    case VarType.DInt: v = BitConverter.GetBytes(Convert.ToInt32(d.Value)); break;
                    default: v = BitConverter.GetBytes(Convert.ToSingle(d.Value)); break;
                }
                Array.Reverse(v);
                bool bit = d.VarType == VarType.Bit;
                items.Add(Item(d.DataType, d.DB, bit ? 0x01 : 0x02, v.Length, d.StartByteAdr * 8 + (bit ? d.BitAdr : 0)));
                values.Add(v);
            }
            WriteItems(items.ToArray(), values.ToArray());
        }

        /// <summary>One write var job; each data part: reserved, transport size (3 bits / 4 bytes), length in bits, data, pad to even.</summary>
        private void WriteItems(byte[][] items, byte[][] values)
        {
            var param = new List<byte> { 0x05, (byte)items.Length };
            var data = new List<byte>();
            for (int i = 0; i < items.Length; i++)
            {
                param.AddRange(items[i]);
                bool bit = items[i][3] == 0x01;
                int bits = bit ? 1 : values[i].Length * 8;
                data.AddRange(new byte[] { 0, (byte)(bit ? 0x03 : 0x04), (byte)(bits >> 8), (byte)bits });
                data.AddRange(values[i]);
                if (i < items.Length - 1 && values[i].Length % 2 == 1) data.Add(0);
            }
            byte[] reply = Job(param.ToArray(), data.ToArray());
            for (int i = 0; i < items.Length; i++)
                if (reply[21 + i] != 0xFF) throw new IOException("write error " + reply[21 + i]);
        }

        /// <summary>Variable specification: 12 0A 10, transport size, count, DB, area, bit address (3 bytes).</summary>
        private static byte[] Item(DataType area, int db, int transport, int count, int bitAddress)
        {
            return new byte[] { 0x12, 0x0A, 0x10, (byte)transport, (byte)(count >> 8), (byte)count, (byte)(db >> 8), (byte)db,
                (byte)area, (byte)(bitAddress >> 16), (byte)(bitAddress >> 8), (byte)bitAddress };
        }

        /// <summary>Sends one S7 job (TPKT + COTP DT + S7 header) and returns the ack-data frame.</summary>
        private byte[] Job(byte[] param, byte[] data)
        {
            if (stream == null) throw new IOException("not connected");
            var f = new List<byte> { 3, 0, 0, 0, 2, 0xF0, 0x80, 0x32, 1, 0, 0, 0, 1,
                (byte)(param.Length >> 8), (byte)param.Length, (byte)(data.Length >> 8), (byte)data.Length };
            f.AddRange(param);
            f.AddRange(data);
            f[2] = (byte)(f.Count >> 8);
            f[3] = (byte)f.Count;
            Send(f.ToArray());
            byte[] reply = Receive();
            if (reply.Length < 21 || reply[8] != 3 || reply[17] != 0 || reply[18] != 0)
                throw new IOException("S7 error reply");
            return reply;
        }

        private void Send(byte[] frame)
        {
            stream.Write(frame, 0, frame.Length);
        }

        /// <summary>Reads one TPKT frame (4-byte header with the total length).</summary>
        private byte[] Receive()
        {
            byte[] head = ReadExact(4);
            byte[] rest = ReadExact((head[2] << 8 | head[3]) - 4);
            var frame = new byte[4 + rest.Length];
            head.CopyTo(frame, 0);
            rest.CopyTo(frame, 4);
            return frame;
        }

        private byte[] ReadExact(int n)
        {
            var b = new byte[n];
            for (int got = 0, r; got < n; got += r)
                if ((r = stream.Read(b, got, n - got)) <= 0) throw new IOException("connection closed");
            return b;
        }
    }
}

namespace S7.Net.Types
{
    public class DataItem
    {
        public DataType DataType { get; set; }
        public VarType VarType { get; set; }
        public int DB { get; set; }
        public int StartByteAdr { get; set; }
        public byte BitAdr { get; set; }
        public int Count { get; set; } = 1;
        public object Value { get; set; }
    }
}
