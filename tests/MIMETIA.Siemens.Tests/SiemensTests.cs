using System;
using System.Linq;
using System.Threading;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using S7PlcStandIn;
using Xunit;

namespace MIMETIA.Siemens.Tests
{
    /// <summary>SubServer_Snap7 for one Device of SubView.xml, built as ZJConfig.GetDevice builds it for DeviceType 51</summary>
    public sealed class S7Device : IDisposable
    {
        public readonly Device Device = new Device();
        public readonly SubServer_Snap7 Server;

        public S7Device(byte deviceNo)
        {
            Device.OperationFlag = new bool[10];
            Device.OperationFlag[0] = true;
            Device.OperationFlag[1] = false;
            Device.DeviceType = 51;
            Device.lockAOperation = new object();
            Device.Name = "S7_" + deviceNo;
            Device.DeviceNo = deviceNo;
            Server = new SubServer_Snap7(Device);
            INIHelper.Write("DeviceOperationFlag", deviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", FilesOperation.AssemblyDirectory + "\\ZJConf.ini");
        }

        static long Now => (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

        public Node this[uint id] => Device.SubItems.Cast<Node>().First(n => n.NodeId == id);

        /// <summary>as ZJGroup asks for reads</summary>
        public void Read(params uint[] ids) { foreach (var id in ids) { this[id].ReadTimeSpan = Now; this[id].Read = true; } }

        /// <summary>as ZJGroup asks for a write</summary>
        public void Write(uint id, object value) { this[id].WriteValue = value; this[id].WriteTimeSpan = Now; this[id].Write = true; }

        public static bool Until(Func<bool> done, int ms = 8000)
        {
            for (int t = 0; t < ms && !done(); t += 20) Thread.Sleep(20);
            return done();
        }

        public void Dispose()
        {
            Device.OperationFlag[0] = false;
            Server.Dispose();
        }
    }

    public sealed class Plc1 : IDisposable
    {
        public readonly S7Plc Plc = new S7Plc(15040);
        public readonly S7Device S7;
        public Plc1() { Plc.Start(); S7 = new S7Device(1); }
        public void Dispose() { S7.Dispose(); Plc.Stop(); }
    }

    public class SiemensReadWriteTests : IClassFixture<Plc1>
    {
        readonly S7Plc plc;
        readonly S7Device s7;
        public SiemensReadWriteTests(Plc1 f) { plc = f.Plc; s7 = f.S7; }

        [Theory]
        [InlineData(S7Plc.I, 1u)]
        [InlineData(S7Plc.Q, 2u)]
        [InlineData(S7Plc.M, 3u)]
        [InlineData(S7Plc.DB, 4u)]
        public void ReadsBit2_3OfEachArea(byte area, uint id)
        {
            lock (plc) plc.Area(area, 1)[2] = 0x08;
            s7.Read(id);
            Assert.True(S7Device.Until(() => !s7[id].Read));
            Assert.Equal(true, s7[id].Value);
        }

        [Fact]
        public void ReadsDbWordsDwordsAndRealsEachFromItsOwnDb()
        {
            lock (plc)
            {
                new byte[] { 0xFF, 0xFE, 0xFF, 0xFE, 0xFF, 0xFF, 0xFE, 0xD4, 0x00, 0x01, 0x00, 0x00, 0x3F, 0xC0, 0, 0 }.CopyTo(plc.Area(S7Plc.DB, 1), 10);
                plc.Area(S7Plc.DB, 2)[11] = 7;
            }
            s7.Read(10, 11, 12, 13, 14, 15);
            Assert.True(S7Device.Until(() => Enumerable.Range(10, 6).All(i => !s7[(uint)i].Read)));
            Assert.Equal((short)-2, s7[10].Value);
            Assert.Equal((ushort)65534, s7[11].Value);
            Assert.Equal(-300, s7[12].Value);
            Assert.Equal(65536u, s7[13].Value);
            Assert.Equal(1.5f, s7[14].Value);
            Assert.Equal((short)7, s7[15].Value);
        }

        [Theory]
        [InlineData(S7Plc.I, 21u)]
        [InlineData(S7Plc.Q, 22u)]
        [InlineData(S7Plc.M, 23u)]
        [InlineData(S7Plc.DB, 24u)]
        public void WritesBit30_5OfEachArea(byte area, uint id)
        {
            lock (plc) plc.Area(area, 1)[30] = 0x01;
            s7.Write(id, true);
            Assert.True(S7Device.Until(() => !s7[id].Write));
            lock (plc) Assert.Equal(0x21, plc.Area(area, 1)[30]);
            Assert.Equal(true, s7[id].Value);
        }

        [Fact]
        public void WritesDbWordsAsOneBlockAndRealsDwordsAsItems()
        {
            for (uint id = 30; id <= 40; id++) s7.Write(id, (short)(id * 100));
            s7.Write(41, 1.5f);
            s7.Write(42, 70000u);
            Assert.True(S7Device.Until(() => Enumerable.Range(30, 13).All(i => !s7[(uint)i].Write)));
            lock (plc)
            {
                byte[] db3 = plc.Area(S7Plc.DB, 3);
                Assert.Equal(new byte[] { 0x0B, 0xB8, 0x0C, 0x1C }, db3.Take(4));
                Assert.Equal(new byte[] { 0x0F, 0xA0 }, db3.Skip(20).Take(2));
                Assert.Equal(new byte[] { 0x3F, 0xC0, 0, 0 }, db3.Skip(40).Take(4));
                Assert.Equal(new byte[] { 0, 1, 0x11, 0x70 }, plc.Area(S7Plc.DB, 4).Skip(50).Take(4));
            }
            Assert.Equal((short)4000, s7[40].Value);
            Assert.Equal(70000u, s7[42].Value);
        }
    }

    public class SiemensPlcDownTests
    {
        [Fact]
        public void ReadWaitsWhileThePlcIsDownAndCompletesOnceItIsUp()
        {
            using (var s7 = new S7Device(2))
            {
                s7.Read(1);
                Thread.Sleep(1000);
                Assert.True(s7[1].Read);
                Assert.Null(s7[1].Value);

                var plc = new S7Plc(15041);
                lock (plc) plc.Area(S7Plc.I)[2] = 0x08;
                plc.Start();
                Assert.True(S7Device.Until(() => !s7[1].Read));
                Assert.Equal(true, s7[1].Value);
                plc.Stop();
            }
        }
    }
}
