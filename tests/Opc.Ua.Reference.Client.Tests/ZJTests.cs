using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using FatekPlcStandIn;
using MIMETIA.Interface.Log;
using MitsubishiPlcStandIn;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using S7PlcStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Opc.Ua.Reference.Client.Tests
{
    /// <summary>ZJ mode as a program uses it: ZJConfig (SubView.xml) for one DeviceNo, a ZJSession and a group.</summary>
    public sealed class ZJHost : IDisposable
    {
        public readonly ZJConfig Config;
        public readonly IOpcuaGroup Group;

        public ZJHost(byte deviceNo)
        {
            var server = new Server { DeviceNo = deviceNo };
            Config = new ZJConfig(server);
            Group = new ZJSession(Config, server).CreateGroup(new Group { Name = "g", Items = new[] { Node(1), Node(2) }.ToList() });
        }

        public static Item Node(uint id, object value = null) => new Item { NodeId = id.ToString(), Name = "N" + id, ClientHandle = (int)id, Value = value };

        public void Dispose() { Config.Dispose(); }
    }

    public class ZJTests
    {
        /// <summary>The stand-in PLC of each device of SubView.xml; pymodbus serves the Modbus ones.</summary>
        static IDisposable StartPlc(int deviceNo, int port)
        {
            switch (deviceNo)
            {
                case 1: var fatek = new FatekPlc(port); fatek.Start(); return fatek;
                case 3: case 4: return new PlcServer(port);
                case 5: var s7 = new S7Plc(port); s7.Start(); return new Stop(s7.Stop);
                default:
                    string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
                    var slave = Process.Start(new ProcessStartInfo(python, "-c \"import sys; from pymodbus.server import StartTcpServer as S; from pymodbus.datastore import ModbusSequentialDataBlock as B, ModbusSlaveContext as C, ModbusServerContext as X; "
                        + "S(context=X(slaves=C(co=B(0, [0]*100), di=B(0, [0]*100), ir=B(0, [0]*100), hr=B(0, [0]*100), zero_mode=True), single=True), address=('127.0.0.1', " + port + "))\"") { UseShellExecute = false });
                    Thread.Sleep(1500);
                    return new Stop(slave.Kill);
            }
        }
        sealed class Stop : IDisposable { readonly Action a; public Stop(Action a) { this.a = a; } public void Dispose() { a(); } }

        [Theory]
        [InlineData(1, 15140)] // Fatek
        [InlineData(2, 15141)] // Modbus TCP
        [InlineData(3, 15142)] // Mitsubishi SLMP
        [InlineData(4, 15143)] // Mitsubishi MC
        [InlineData(5, 15144)] // Siemens S7
        [InlineData(7, 15145)] // free port (Modbus TCP master)
        public void DriverWritesAndReadsBackThroughZJGroup(byte deviceNo, int port)
        {
            using (StartPlc(deviceNo, port))
            using (var host = new ZJHost(deviceNo))
            {
                Assert.Equal("GOOD", host.Group.SyncWrite(new[] { ZJHost.Node(2, (short)-1234) }).Single().StatusCode);
                Item read = host.Group.SyncRead(new[] { ZJHost.Node(2) }).Single();
                Assert.Equal("GOOD", read.StatusCode);
                Assert.Equal((short)-1234, read.Value);
            }
        }

        [Fact]
        public void AsyncWriteAndReadRaiseTheirEventsToEveryHandler()
        {
            using (var host = new ZJHost(6))
            {
                var written = new BlockingCollection<Item[]>();
                var read = new BlockingCollection<object>();
                host.Group.AsyncWriteComplete += (items, handle) => written.Add(items);
                host.Group.AsyncReadComplete += (items, handle) => read.Add(items.Single().Value);
                host.Group.AsyncReadComplete += (items, handle) => read.Add(handle);

                host.Group.AsyncWrite(new[] { ZJHost.Node(2, (short)42) }, "w");
                Assert.True(written.TryTake(out Item[] w, 5000));
                Assert.Equal(new object[] { "2", true, "GOOD" }, new object[] { w[0].NodeId, w[0].ResultID, w[0].StatusCode });

                host.Group.AsyncRead(new[] { ZJHost.Node(2), ZJHost.Node(9) }, "r");
                Assert.True(read.TryTake(out object a, 5000));
                Assert.True(read.TryTake(out object b, 5000));
                Assert.Equal(new object[] { (short)42, "r" }, new[] { a, b }.OrderBy(o => o is string).ToArray());

                // Dispose stops the driver: nothing serves the next write
                host.Config.Dispose();
                Assert.Equal("TimeOut", host.Group.SyncWrite(new[] { ZJHost.Node(2, (short)1) }).Single().StatusCode);
            }
        }

        [Fact]
        public void ReadOfADeviceThatIsDownTimesOut()
        {
            using (var host = new ZJHost(8))
            {
                var read = new BlockingCollection<Item[]>();
                host.Group.AsyncReadComplete += (items, handle) => read.Add(items);
                host.Group.AsyncRead(new[] { ZJHost.Node(2) }, 1);
                Assert.True(read.TryTake(out Item[] r, 5000));
                Assert.Equal(new object[] { false, "TimeOut", null }, new[] { r[0].ResultID, r[0].StatusCode, r[0].Value });
            }
        }

        [Fact]
        public void WriteOfTheWrongTypeIsRefusedAndLeavesTheNode()
        {
            using (var host = new ZJHost(6))
            {
                Item[] r = host.Group.SyncWrite(new[] { ZJHost.Node(1, 1), ZJHost.Node(2, (short)7) });
                Assert.Equal(new[] { "DataTypeError", "GOOD" }, r.OrderBy(i => i.NodeId).Select(i => i.StatusCode));
                Assert.Equal(false, host.Group.SyncRead(new[] { ZJHost.Node(1) }).Single().Value);
            }
        }
    }
}
