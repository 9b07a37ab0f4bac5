using System;
using System.Linq;
using System.Threading;
using MIMETIA.Mitsubishi;
using MIMETIA.Mitsubishi.SLMP;
using MitsubishiPlcStandIn;
using Xunit;

namespace MIMETIA.Mitsubishi.Tests
{
    /// <summary>
    /// A stand-in PLC and the SubServer for one Device of SubView.xml, built as ZJConfig.GetDevice
    /// builds it for DeviceType 41 (SubServer_SLMP) and 42 (SubServer_MC).
    /// </summary>
    public abstract class PlcFixture : IDisposable
    {
        public readonly PlcServer Plc;
        public readonly Device Device = new Device();
        public readonly Interface.SubServer Server;

        protected PlcFixture(int port, byte deviceNo, int deviceType)
        {
            Plc = new PlcServer(port);
            Device.OperationFlag = new bool[10];
            Device.OperationFlag[0] = true;
            Device.DeviceType = deviceType;
            Device.lockAOperation = new object();
            Device.DeviceNo = deviceNo;
            Server = deviceType == 41 ? new SubServer_SLMP(Device) : (Interface.SubServer)new SubServer_MC(Device);
        }

        public static long Now => (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

        public static void Until(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(50);
        }

        public Node Node(uint id) => Device.SubItems.Cast<Node>().First(n => n.NodeId == id);

        /// <summary>as ZJGroup asks for a read</summary>
        public object Read(uint id)
        {
            Node n = Node(id);
            n.ReadTimeSpan = Now;
            n.Read = true;
            Until(() => !n.Read);
            return n.Value;
        }

        /// <summary>as ZJGroup asks for a write</summary>
        public Node Write(uint id, object value)
        {
            Node n = Node(id);
            n.WriteValue = value;
            n.WriteTimeSpan = Now;
            n.Write = true;
            Until(() => !n.Write);
            return n;
        }

        public void Dispose()
        {
            Device.OperationFlag[0] = false;
            Server.Dispose();
            Plc.Dispose();
        }
    }

    public class SlmpFixture : PlcFixture { public SlmpFixture() : base(15060, 41, 41) { } }
    public class McFixture : PlcFixture { public McFixture() : base(15061, 42, 42) { } }
    public class SlmpErrorFixture : PlcFixture { public SlmpErrorFixture() : base(15062, 43, 41) { } }

    public class SubServerSlmpTests : IClassFixture<SlmpFixture>
    {
        private readonly SlmpFixture f;
        public SubServerSlmpTests(SlmpFixture f) { this.f = f; }

        [Fact]
        public void ReadsWordD8500()
        {
            f.Plc.D[8500] = -1234;
            Assert.Equal((short)-1234, f.Read(1));
        }

        [Fact]
        public void ReadsBitM8500()
        {
            f.Plc.M[8500] = true;
            Assert.Equal(true, f.Read(2));
        }

        [Fact]
        public void WritesWordD100()
        {
            Node n = f.Write(3, (short)321);
            Assert.Equal(321, f.Plc.D[100]);
            Assert.Equal((short)321, n.Value);
        }

        [Fact]
        public void WritesBitY17AsOctalAndValueStaysBool()
        {
            Node n = f.Write(4, true);
            Assert.True(f.Plc.Y[15]);
            Assert.Equal(true, n.Value);
        }

        [Fact]
        public void ReadOfAnUndecodedTypeHoldsUpNoWrite()
        {
            Node d = f.Node(5);
            d.ReadTimeSpan = PlcFixture.Now;
            d.Read = true;
            Thread.Sleep(500);
            f.Write(3, (short)77);
            Assert.Equal(77, f.Plc.D[100]);
        }
    }

    public class SubServerMcTests : IClassFixture<McFixture>
    {
        private readonly McFixture f;
        public SubServerMcTests(McFixture f) { this.f = f; }

        [Fact]
        public void ReadsWordW1F()
        {
            f.Plc.W[31] = 4321;
            Assert.Equal((short)4321, f.Read(1));
        }

        [Fact]
        public void ReadsBitX1FAsHex()
        {
            f.Plc.X[31] = true;
            Assert.Equal(true, f.Read(2));
        }

        [Fact]
        public void WritesSingleD200AsTwoWords()
        {
            Node n = f.Write(3, 12.5f);
            byte[] b = BitConverter.GetBytes(f.Plc.D[200]).Concat(BitConverter.GetBytes(f.Plc.D[201])).ToArray();
            Assert.Equal(12.5f, BitConverter.ToSingle(b, 0));
            Assert.Equal(12.5f, n.Value);
        }

        [Fact]
        public void WritesBitY1F()
        {
            Node n = f.Write(4, true);
            Assert.True(f.Plc.Y[31]);
            Assert.Equal(true, n.Value);
        }
    }

    public class SubServerErrorTests : IClassFixture<SlmpErrorFixture>
    {
        private readonly SlmpErrorFixture f;
        public SubServerErrorTests(SlmpErrorFixture f) { this.f = f; }

        [Fact]
        public void WriteAnsweredWithEndCodeC056StaysPending()
        {
            Node n = f.Node(2);
            n.WriteValue = (short)7;
            n.WriteTimeSpan = PlcFixture.Now;
            n.Write = true;
            Thread.Sleep(1000);
            Assert.True(n.Write);
            Assert.Null(n.Value);
        }
    }
}
