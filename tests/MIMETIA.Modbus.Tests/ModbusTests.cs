using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using Xunit;

namespace MIMETIA.Modbus.Tests
{
    /// <summary>modbus_slave.py (Debian python3-pymodbus) on 127.0.0.1:port</summary>
    public sealed class Slave : IDisposable
    {
        readonly Process process;
        public Slave(int port)
        {
            string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            process = Process.Start(new ProcessStartInfo(python, "modbus_slave.py " + port) { WorkingDirectory = FilesOperation.AssemblyDirectory, UseShellExecute = false });
            for (int i = 0; i < 200; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; } catch (SocketException) { Thread.Sleep(50); }
            }
            Dispose();
            throw new InvalidOperationException("modbus_slave.py did not start on " + port);
        }
        public void Dispose() { if (!process.HasExited) process.Kill(); process.WaitForExit(5000); }
    }

    /// <summary>A Modbus device as ZJConfig (DeviceType 1-6, 21-25) builds it, configured by SubView.xml</summary>
    public sealed class ModbusDevice : IDisposable
    {
        public readonly Device Device = new Device();
        public readonly SubServer Server;

        public ModbusDevice(byte deviceNo, int deviceType, string name, string flags = "1,0,0,0,0,0,0,0,0,0")
        {
            INIHelper.Write("DeviceOperationFlag", deviceNo.ToString(), flags, FilesOperation.AssemblyDirectory + "\\ZJConf.ini");
            Device.OperationFlag = new bool[10];
            Device.OperationFlag[0] = true;
            Device.OperationFlag[1] = false;
            Device.DeviceType = deviceType;
            Device.lockAOperation = new object();
            Device.Name = name;
            Device.DeviceNo = deviceNo;
            File.Delete(LogPath("Send"));
            File.Delete(LogPath("TimeOut"));
            Server = new SubServer(Device);
        }

        /// <summary>The driver's log file (written while flag 1 of ZJConf.ini is on)</summary>
        string LogPath(string file) => AppDomain.CurrentDomain.BaseDirectory + "MIMETIA\\Driver\\" + DateTime.Now.ToString("yyyyMM") + "\\" + Device.Name + Device.DeviceNo + file + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
        public string LogText(string file) { try { return File.Exists(LogPath(file)) ? File.ReadAllText(LogPath(file)) : ""; } catch (IOException) { return ""; } } // the driver may be writing it

        public Node this[uint id] => Device.SubItems.Cast<Node>().First(n => n.NodeId == id);
        public long Timestamp => Device.SystemItems.First(n => n.NodeId == 65501).Timestamp;
        static long Now => (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

        /// <summary>As ZJGroup.AsyncRead / AsyncWrite set a node</summary>
        public void Read(params uint[] ids) { foreach (var id in ids) { this[id].ReadTimeSpan = Now; this[id].Read = true; } }
        public void Write(uint id, object value) { var n = this[id]; n.WriteTimeSpan = Now; n.WriteValue = value; n.WritePriority = 1; n.Write = true; }

        /// <summary>Waits for done, asking again like the host's repeated AsyncRead/AsyncWrite</summary>
        public bool Until(Func<bool> done, int ms = 10000)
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

        public void Dispose() { Device.OperationFlag[0] = false; Server.Dispose(); }
    }

    public sealed class TcpFixture : IDisposable
    {
        public readonly Slave Slave = new Slave(15020);
        public readonly ModbusDevice Modbus = new ModbusDevice(1, 1, "Tcp");
        public void Dispose() { Modbus.Dispose(); Slave.Dispose(); }
    }

    public class ModbusTcpTests : IClassFixture<TcpFixture>
    {
        readonly ModbusDevice modbus;
        public ModbusTcpTests(TcpFixture f) { modbus = f.Modbus; }

        [Fact]
        public void ReadsEachAreaWithTheDataTypeAndFormat()
        {
            uint[] ids = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
            modbus.Read(ids);
            Assert.True(modbus.Until(() => ids.All(id => !modbus[id].Read)));
            Assert.Equal(new object[] { true, false, true, false, true }, new uint[] { 1, 2, 3, 4, 5 }.Select(id => modbus[id].Value));
            Assert.Equal((short)7, modbus[6].Value);
            Assert.Equal(unchecked((short)0x8001), modbus[7].Value);
            Assert.Equal((short)-2, modbus[8].Value);
            Assert.Equal((ushort)65000, modbus[9].Value);
            Assert.Equal(0x12345678, modbus[10].Value);        // CDAB: low word first
            Assert.Equal(-123.456f, modbus[11].Value);
            Assert.True(modbus.Timestamp > 0);
        }

        [Fact]
        public void WritesTwoCoilsAndARegister_TheSlaveHoldsThem()
        {
            modbus.Write(20, true);
            modbus.Write(21, true);
            modbus.Write(24, (short)-300);
            Assert.True(modbus.Until(() => !modbus[20].Write && !modbus[21].Write && !modbus[24].Write));
            modbus.Read(22, 23, 25);
            Assert.True(modbus.Until(() => !modbus[22].Read && !modbus[23].Read && !modbus[25].Read));
            Assert.Equal(true, modbus[22].Value);
            Assert.Equal(true, modbus[23].Value);
            Assert.Equal((short)-300, modbus[25].Value);
        }
    }

    public class ModbusTimeoutTests
    {
        [Fact]
        public void ReadTimesOutWhenTheSlaveIsGone_AndResumesWhenItIsBack()
        {
            using (var slave = new Slave(15021))
            using (var modbus = new ModbusDevice(2, 1, "Gone", "1,1,0,0,0,0,0,0,0,0"))
            {
                modbus.Read(1);
                Assert.True(modbus.Until(() => !modbus[1].Read));
                slave.Dispose();
                Thread.Sleep(1000);   // replies already on their way
                long seen = modbus.Timestamp;
                modbus.Read(1);
                Assert.False(modbus.Until(() => !modbus[1].Read, 2000));
                Assert.Equal(seen, modbus.Timestamp);
                Assert.Contains("ROW:超时", modbus.LogText("TimeOut"));   // duROW's timeout handler ran
                using (new Slave(15021))   // back again: the driver reconnects
                    Assert.True(modbus.Until(() => !modbus[1].Read));
            }
        }
    }

    public class ModbusInd131Tests
    {
        [Fact]
        public void WritesTwoRegistersApart_TheSlaveHoldsBoth()
        {
            using (new Slave(15022))
            using (var modbus = new ModbusDevice(4, 23, "Ind131"))
            {
                modbus.Write(1, (short)11);
                modbus.Write(2, (short)22);
                Assert.True(modbus.Until(() => !modbus[1].Write && !modbus[2].Write));
                modbus.Read(3, 4);
                Assert.True(modbus.Until(() => !modbus[3].Read && !modbus[4].Read));
                Assert.Equal((short)11, modbus[3].Value);
                Assert.Equal((short)22, modbus[4].Value);
            }
        }
    }

    public class ModbusD700Tests
    {
        [Fact]
        public void AStationThatNeverAnswersHoldsUpNoOther()
        {
            using (new Slave(15023))
            using (var modbus = new ModbusDevice(5, 24, "D700"))
            {
                modbus.Read(1, 2);
                Assert.True(modbus.Until(() => !modbus[1].Read));
                Assert.Equal((short)-2, modbus[1].Value);
                Assert.True(modbus[2].Read);   // no answer: the read stays asked for
            }
        }
    }

    /// <summary>Mono cannot open a serial port (pty: "Inappropriate ioctl for device"), so the
    /// RTU device runs without its port and the slave's replies are handed to its receive handler.</summary>
    public class ModbusRtuTests
    {
        static void Reply(object operation, string hex)
        {
            byte[] frame = hex.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();
            operation.GetType().GetMethod("NetRs232_DataReceived", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(operation, new object[] { null, frame });
        }

        [Fact]
        public void RtuFrameAndRepliesThroughTheClass()
        {
            using (var modbus = new ModbusDevice(3, 2, "Rtu", "1,1,0,0,0,0,0,0,0,0"))
            {
                FieldInfo field = typeof(SubServer).GetField("operationModbus", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True(modbus.Until(() => field.GetValue(modbus.Server) != null));
                object operation = field.GetValue(modbus.Server);
                Assert.IsType<OperationRtu>(operation);

                modbus.Read(1, 2);
                Assert.True(modbus.Until(() => modbus.LogText("Send").Contains("Send_BR:01-03-00-00-00-03-05-CB")));
                Reply(operation, "01 03 06 FF FE C2 F6 E9 79 4F 56");
                Assert.False(modbus[1].Read);
                Assert.Equal((short)-2, modbus[1].Value);
                Assert.Equal(-123.456f, modbus[2].Value);

                modbus.Write(1, (short)-5);
                Assert.True(modbus.Until(() => modbus.LogText("Send").Contains("Send_W_W:01-10-00-00-00-01-02-FF-FB-A6-23")));
                Reply(operation, "01 10 00 00 00 01 01 C9");
                Assert.False(modbus[1].Write);
                Assert.Equal((short)-5, modbus[1].Value);

                // one register: a 7-byte reply; station 2's reply stamps station 2's node, not station 1's
                modbus.Read(1);
                Assert.True(modbus.Until(() => modbus.LogText("Send").Contains("Send_BR:01-03-00-00-00-01-84-0A")));
                Reply(operation, "01 03 02 00 07 F9 86");
                Assert.Equal((short)7, modbus[1].Value);
                long seen = modbus.Timestamp;
                modbus.Read(3);
                Assert.True(modbus.Until(() => modbus.LogText("Send").Contains("Send_BR:02-03-00-00-00-01-84-39")));
                Reply(operation, "02 03 02 00 09 3C 42");
                Assert.Equal((short)9, modbus[3].Value);
                Assert.Equal(seen, modbus.Timestamp);
                Assert.True(modbus.Device.SystemItems.First(n => n.NodeId == 65502).Timestamp > 0);
            }
        }
    }
}
