using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FatekPlcStandIn;
using ModbusTCP;
using Xunit;

namespace ModbusInterface.Tests
{
    /// <summary>The Fatek PLC of XML/DeviceModels.xml (device service AWS01)</summary>
    public sealed class Plc : IDisposable
    {
        public readonly FatekPlc Fatek = new FatekPlc(15161);
        public Plc() { Fatek.Start(); }
        public void Dispose() { Fatek.Dispose(); }
    }

    public class ModbusTcpInfTests : IClassFixture<Plc>
    {
        readonly FatekPlc plc;
        public ModbusTcpInfTests(Plc f) { plc = f.Fatek; }

        /// <summary>Sends one Modbus TCP request (PDU) and returns the reply's PDU</summary>
        static byte[] Request(NetworkStream stream, params byte[] pdu)
        {
            byte[] frame = new byte[7 + pdu.Length];
            frame[0] = 0x12; frame[1] = 0x34; frame[5] = (byte)(pdu.Length + 1); frame[6] = 1;
            pdu.CopyTo(frame, 7);
            stream.Write(frame, 0, frame.Length);
            byte[] head = new byte[7];
            for (int n = 0; n < 7;) n += stream.Read(head, n, 7 - n);
            Assert.Equal(0x34, head[1]);
            byte[] reply = new byte[head[5] - 1];
            for (int n = 0; n < reply.Length;) n += stream.Read(reply, n, reply.Length - n);
            return reply;
        }

        [Fact]
        public void ServesBucketStocksAndRaisesTheRefreshRequest()
        {
            // as 001's ModbusServer.StartModbusTcpServer starts it
            using (var mti = new ModbusTcpInf(2, "AWS01"))
            using (var client = new TcpClient("127.0.0.1", 15160))
            {
                int refreshed = 0;
                mti.CustomFunCodeRefreshWOEvent += () => Interlocked.Increment(ref refreshed);
                mti.SetBucketQty(1, 1234);
                mti.SetBucketQty(2, 70000);
                mti.SetBucketQty(3, 5);

                // read input registers 0..3: TankStock01 and TankStock02, high word first
                Assert.Equal(new byte[] { 0x04, 8, 0, 0, 0x04, 0xD2, 0, 1, 0x11, 0x70 }, Request(client.GetStream(), 0x04, 0, 0, 0, 4));
                // the client's refresh request (custom function code 0x41)
                Assert.Equal(new byte[] { 0x41 }, Request(client.GetStream(), 0x41));
                Assert.Equal(1, refreshed);
                // a function the server does not serve: exception 01
                Assert.Equal(new byte[] { 0x86, 0x01 }, Request(client.GetStream(), 0x06, 0, 0, 0, 1));
            }
        }

        [Fact]
        public void ServesThePlcValueTheScanCopiesUntilDisposed()
        {
            plc.Words["D"][100] = unchecked((ushort)-1234);
            IOModel weight = RealTimeValueClass.blHoldingReg.Single(o => o.Title == "Weight");
            using (var mti = new ModbusTcpInf(2, "AWS01"))
            using (var client = new TcpClient("127.0.0.1", 15160))
            {
                // the scan reads D00100 and puts it in holding register 0
                byte[] reply = null;
                for (int t = 0; t < 5000 && (reply = Request(client.GetStream(), 0x03, 0, 0, 0, 1))[3] != 0xD2; t += 100) Thread.Sleep(100);
                Assert.Equal(new byte[] { 0x03, 2, 0xFB, 0x2E }, reply);
            }
            // Dispose stops the scan
            plc.Words["D"][100] = 5;
            Thread.Sleep(2500);
            Assert.Equal(-1234, weight.Int16Value);
        }

        [Fact]
        public void ServesTheWorkOrderPutInBlWO()
        {
            using (var mti = new ModbusTcpInf(2, "AWS01"))
            using (var client = new TcpClient("127.0.0.1", 15160))
            {
                // work order, formula code, plan batch, actual batch; the change of the actual batch raises the copy
                mti.blWO.RaiseListChangedEvents = false;
                foreach (string v in new[] { "WO1234", "F1", "10", "0" }) mti.blWO.Add(v);
                mti.blWO.RaiseListChangedEvents = true;
                mti.blWO[3] = "3";
                // input registers 10..15: WorkOrder x3, FormulaCode, PlanBatch, ActualBatch
                Assert.Equal(new byte[] { 0x04, 12, (byte)'W', (byte)'O', (byte)'1', (byte)'2', (byte)'3', (byte)'4', (byte)'F', (byte)'1', 0, 10, 0, 3 },
                    Request(client.GetStream(), 0x04, 0, 10, 0, 6));
            }
        }

        [Fact]
        public void APlcSlowerThanTheScanTickIsReadOneGroupAfterTheOther()
        {
            plc.Words["D"][200] = 11;
            plc.Words["D"][201] = 22;
            // AWS02's PLC: the stand-in, answering each request 1.5 s late (the scan ticks once a second)
            var requests = new ConcurrentQueue<string>();
            var listener = new TcpListener(IPAddress.Loopback, 15162);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    using (TcpClient c = listener.AcceptTcpClient())
                    {
                        NetworkStream s = c.GetStream();
                        var frame = new StringBuilder();
                        for (int b; (b = s.ReadByte()) >= 0;)
                        {
                            frame.Append((char)b);
                            if (b != 3) continue;
                            requests.Enqueue(frame.ToString());
                            Thread.Sleep(1500);
                            byte[] reply = plc.Answer(frame.ToString());
                            s.Write(reply, 0, reply.Length);
                            frame.Clear();
                        }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            IOModel second = RealTimeValueClass.blHoldingReg.Single(o => o.Title == "Group2");
            try
            {
                using (new ModbusTcpInf(2, "AWS02"))
                {
                    for (int t = 0; t < 8000 && second.Int16Value != 22; t += 100) Thread.Sleep(100);
                    Assert.Equal(22, second.Int16Value);
                    Assert.Equal(new[] { "D00200", "D00201" }, requests.Take(2).Select(r => r.Substring(7, 6)));
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
