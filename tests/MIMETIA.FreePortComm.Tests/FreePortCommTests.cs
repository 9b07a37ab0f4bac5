using System;
using System.Collections;
using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using Xunit;

namespace MIMETIA.FreePortComm.Tests
{
    public class FreePortCommTests
    {
        // DeviceType 31: 从站固定在 502，本进程只启动一次
        static FreePortCommTests() { TcpSlaveRun.Run(); }

        // Debian 的 python3-pymodbus（/usr/bin/python3）作对端
        static Process Python(string script, params string[] args)
        {
            var p = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-c \"" + script + "\" " + string.Join(" ", args))
            { UseShellExecute = false, RedirectStandardOutput = true });
            return p;
        }

        static long Now() { return (long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds; }

        // 同 ZJGroup：置请求标志，等驱动清除
        static void WaitCleared(Func<bool> pending)
        {
            for (int i = 0; i < 200 && pending(); i++) Thread.Sleep(50);
            Assert.False(pending());
        }

        [Fact]
        public void MasterReadsAndWritesThroughSubServer()
        {
            var server = Python("import sys;from pymodbus.server import StartTcpServer;from pymodbus.datastore import ModbusSequentialDataBlock as B,ModbusSlaveContext as S,ModbusServerContext as C;"
                + "StartTcpServer(context=C(slaves=S(co=B(0,[1]+[0]*99),di=B(0,[0]*100),ir=B(0,[0]*100),hr=B(0,[0xFFFE,0x1234,0x5678]+[0]*97),zero_mode=True)),address=('127.0.0.1',15100))");
            // 同 ZJConfig DeviceType 32
            var device = new Device { OperationFlag = new bool[10], DeviceType = 32, lockAOperation = new object(), Name = "FreePort", DeviceNo = 1 };
            device.OperationFlag[0] = true;
            SubServer sub = null;
            try
            {
                for (int i = 0; i < 100; i++)
                {
                    try { using (new TcpClient("127.0.0.1", 15100)) break; } catch (SocketException) { Thread.Sleep(100); }
                }
                sub = new SubServer(device);
                INIHelper.Write("DeviceOperationFlag", "1", "1,0,0,0,0,0,0,0,0,0", FilesOperation.AssemblyDirectory + "\\ZJConf.ini");
                var nodes = device.SubItems.Cast<Node>().OrderBy(n => n.NodeId).ToArray();

                Action read = () =>
                {
                    foreach (var n in nodes) { n.Value = null; n.ReadTimeSpan = Now(); n.Read = true; }
                    WaitCleared(() => nodes.Any(n => n.Read));
                };
                read();
                // 40001 的 Int32 是最后一个地址，需多读一个寄存器
                Assert.Equal(new object[] { true, false, (short)-2, 0x12345678 }, nodes.Select(n => n.Value));
                Assert.True(device.SystemItems.Single(n => n.NodeId == 65501).Timestamp > 0);

                object[] values = { false, true, (short)1234, -100000 };
                for (int i = 0; i < nodes.Length; i++) { nodes[i].WriteValue = values[i]; nodes[i].WriteTimeSpan = Now(); nodes[i].Write = true; }
                WaitCleared(() => nodes.Any(n => n.Write));
                read();
                Assert.Equal(values, nodes.Select(n => n.Value));
            }
            finally
            {
                // 同 ZJConfig.Dispose：先停轮询再释放
                device.OperationFlag[0] = false;
                sub?.Dispose();
                server.Kill();
            }
        }

        [Fact]
        public void SlaveAnswersAReadAndAWriteFromAMaster()
        {
            var client = Python("from pymodbus.client import ModbusTcpClient;c=ModbusTcpClient('127.0.0.1',port=502);c.connect();"
                + "w=[c.write_coils(0,[True,False,True]).isError(),c.write_register(3999,0x1234).isError()];"
                + "print(w,c.read_coils(0,3).bits[:3],c.read_holding_registers(3998,2).registers)");
            string output = client.StandardOutput.ReadToEnd().Trim();
            client.WaitForExit();
            // 地址 0 和最后一个寄存器都可达
            Assert.Equal("[False, False] [True, False, True] [0, 4660]", output);
            // 从站内存在命名共享内存 md1502 中：线圈一字节一个，寄存器自 40000 起两字节（高字节在前）
            using (var map = MemoryMappedFile.OpenExisting("md1502"))
            using (var view = map.CreateViewAccessor())
            {
                Assert.Equal(new byte[] { 1, 0, 1, 0x12, 0x34 }, new[] { view.ReadByte(0), view.ReadByte(1), view.ReadByte(2), view.ReadByte(47998), view.ReadByte(47999) });
            }
        }

        [Fact]
        public void SlaveRepliesAnExceptionForAnAddressOutOfRange()
        {
            using (var tcp = new TcpClient("127.0.0.1", 502))
            {
                var s = tcp.GetStream();
                s.ReadTimeout = 3000;
                // 读保持寄存器 4000（只有 0-3999）
                s.Write(new byte[] { 0x00, 0x07, 0x00, 0x00, 0x00, 0x06, 0x01, 0x03, 0x0F, 0xA0, 0x00, 0x01 }, 0, 12);
                var buf = new byte[32];
                int n = s.Read(buf, 0, buf.Length);
                Assert.Equal(new byte[] { 0x00, 0x07, 0x00, 0x00, 0x00, 0x03, 0x01, 0x83, 0x02 }, buf.Take(n));
            }
        }

        [Fact]
        public void SlaveDropsAMasterThatResetsBeforeTheReply()
        {
            var server = ((Array)typeof(TcpSlaveRun).GetField("net_TcpServers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetValue(0);
            var clients = (ICollection)server.GetType().GetField("lstClient", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            var tcp = new TcpClient("127.0.0.1", 502) { LingerState = new LingerOption(true, 0) };
            Thread.Sleep(100); // 等从站接受并开始读
            tcp.GetStream().Write(new byte[] { 0x00, 0x08, 0x00, 0x00, 0x00, 0x06, 0x01, 0x03, 0x00, 0x00, 0x00, 0x01 }, 0, 12);
            // 立即复位：从站应答写失败后不能再续读，应释放连接并移出连接表
            tcp.Close();
            WaitCleared(() => clients.Count > 0);
        }
    }
}
