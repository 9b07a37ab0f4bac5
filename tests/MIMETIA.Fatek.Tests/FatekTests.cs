using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using FatekPlcStandIn;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using Xunit;

namespace MIMETIA.Fatek.Tests
{
    /// <summary>A Fatek device as ZJConfig (DeviceType 0) builds it, configured by SubView.xml</summary>
    public sealed class FatekDevice : IDisposable
    {
        public readonly Device Device = new Device();
        public readonly SubServer Server;

        public FatekDevice(byte deviceNo)
        {
            Device.OperationFlag = new bool[10];
            Device.OperationFlag[0] = true;
            Device.OperationFlag[1] = false;
            Device.DeviceType = 0;
            Device.lockAOperation = new object();
            Device.Name = "Fatek" + deviceNo;
            Device.DeviceNo = deviceNo;
            Server = new SubServer(Device);
            INIHelper.Write("DeviceOperationFlag", deviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", FilesOperation.AssemblyDirectory + "\\ZJConf.ini");
        }

        public Node this[uint id] => Device.SubItems.Cast<Node>().First(n => n.NodeId == id);
        public long Timestamp => Device.SystemItems.First(n => n.NodeId == 65501).Timestamp;
        static long Now => (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

        public void Read(params uint[] ids) { foreach (var id in ids) { this[id].ReadTimeSpan = Now; this[id].Read = true; } }
        public void Write(uint id, object value) { this[id].WriteTimeSpan = Now; this[id].WriteValue = value; this[id].Write = true; }

        /// <summary>Waits for done, asking again like the host's repeated AsyncRead/AsyncWrite</summary>
        public bool Until(Func<bool> done, int ms = 15000)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                foreach (Node n in Device.SubItems) { if (n.Read) n.ReadTimeSpan = Now; if (n.Write) n.WriteTimeSpan = Now; }
                Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose() => Server.Dispose();
    }

    public sealed class Plc1 : IDisposable
    {
        public readonly FatekPlc Plc = new FatekPlc(15080);
        public readonly FatekDevice Fatek;
        public Plc1() { Plc.Start(); Fatek = new FatekDevice(1); }
        public void Dispose() { Fatek.Dispose(); Plc.Dispose(); }
    }

    public class FatekReadWriteTests : IClassFixture<Plc1>
    {
        readonly FatekPlc plc;
        readonly FatekDevice fatek;
        public FatekReadWriteTests(Plc1 f) { plc = f.Plc; fatek = f.Fatek; }

        [Fact]
        public void BitRead_UpdatesValuesAndTheTimestampNode()
        {
            plc.Bits["M"][10] = true;
            plc.Bits["M"][12] = false;
            fatek.Read(1, 2);
            Assert.True(fatek.Until(() => !fatek[1].Read && !fatek[2].Read));
            Assert.Equal(true, fatek[1].Value);
            Assert.Equal(false, fatek[2].Value);
            Assert.True(fatek.Timestamp > 0);
        }

        [Fact]
        public void RegisterRead_Int16AndUInt16()
        {
            plc.Words["D"][100] = 0xFFFE;
            plc.Words["D"][102] = 0xFFFE;
            fatek.Read(3, 4);
            Assert.True(fatek.Until(() => !fatek[3].Read && !fatek[4].Read));
            Assert.Equal((short)-2, fatek[3].Value);
            Assert.Equal((ushort)65534, fatek[4].Value);
        }

        [Fact]
        public void Read32Bit_LowWordFirst()
        {
            plc.Words["D"][200] = 0x5678;
            plc.Words["D"][201] = 0x1234;
            fatek.Read(5);
            Assert.True(fatek.Until(() => !fatek[5].Read));
            Assert.Equal(0x12345678, fatek[5].Value);
        }

        [Fact]
        public void MixedWrite_BitRegisterAnd32Bit()
        {
            fatek.Write(6, true);
            fatek.Write(7, (short)-2);
            fatek.Write(8, 0x12345678);
            Assert.True(fatek.Until(() => !fatek[6].Write && !fatek[7].Write && !fatek[8].Write));
            Assert.True(plc.Bits["M"][11]);
            Assert.Equal(0xFFFE, plc.Words["D"][101]);
            Assert.Equal(0x5678, plc.Words["D"][104]);
            Assert.Equal(0x1234, plc.Words["D"][105]);
            Assert.Equal(0x12345678, fatek[8].Value);
        }
    }

    public class FatekErrorReplyTests
    {
        [Fact]
        public void ReplyWithErrorCode_LeavesTheValueAndKeepsTheRequest()
        {
            using (var plc = new FatekPlc(15081) { ErrorCode = '4' })
            {
                plc.Start();
                plc.Bits["M"][10] = true;
                using (var fatek = new FatekDevice(2))
                {
                    fatek.Read(1);
                    Assert.True(fatek.Until(() => fatek.Timestamp > 0));
                    Assert.Null(fatek[1].Value);
                    Assert.True(fatek[1].Read);
                }
            }
        }
    }

    public class FatekPlcDownTests
    {
        [Fact]
        public void PlcDown_NoValueUntilItComesUp()
        {
            using (var fatek = new FatekDevice(3))
            {
                fatek.Read(1);
                Assert.False(fatek.Until(() => !fatek[1].Read, 2000));
                Assert.Null(fatek[1].Value);
                Assert.Equal(0, fatek.Timestamp);
                using (var plc = new FatekPlc(15082))
                {
                    plc.Bits["M"][10] = true;
                    plc.Start();
                    Assert.True(fatek.Until(() => !fatek[1].Read));
                    Assert.Equal(true, fatek[1].Value);
                }
            }
        }
    }
}
