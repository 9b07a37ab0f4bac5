using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using CustomScale.Business.Common.SystemManage.SystemClass;
using DriverServiceEx.Device;
using MODBUS.MicroScale.Business.Common.SystemManage.SystemClass;
using MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS;
using Opc.Ua.Reference.Client;
using Xunit;
using ModbusSetting = MODBUS.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting;
using ZJItem = Opc.Ua.Reference.Client.Device.Item;
using ZJServer = Opc.Ua.Reference.Client.Device.Server;

namespace MODBUS.MicroScale.Tests
{
    /// <summary>
    /// A Modbus scale's tank values as the manual-scale window's CustomTemplate reads them (the template is a WPF
    /// UserControl, which Mono can't load, so its TankRealTime is used as the template builds it): the Modbus
    /// driver (DeviceType 1) hosted by ZJConfig against a pymodbus slave, a ZJSession as SubsystemSetting.ISubServer.
    /// </summary>
    public class TankRealTimeTests
    {
        const int Port = 15220;

        static Process Slave()
        {
            string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
            var slave = Process.Start(new ProcessStartInfo(python, "-c \"from pymodbus.server import StartTcpServer as S; from pymodbus.datastore import ModbusSequentialDataBlock as B, ModbusSlaveContext as C, ModbusServerContext as X; "
                + "S(context=X(slaves=C(co=B(0, [1]+[0]*99), di=B(0, [0]*100), ir=B(0, [0]*100), hr=B(0, [1234, 1450, 77]+[0]*97), zero_mode=True), single=True), address=('127.0.0.1', " + Port + "), allow_reuse_address=True)\"") { UseShellExecute = false });
            for (int i = 0; i < 200; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return slave; } catch (SocketException) { Thread.Sleep(50); }
            }
            slave.Kill();
            throw new InvalidOperationException("pymodbus slave did not start");
        }

        [Fact]
        public void TankValuesOfTheModbusScaleAndTheConnection()
        {
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(ZJConfig).Assembly.CodeBase).LocalPath), "SubView.xml"),
                $"<SubView><Device DeviceType=\"1\" DeviceNo=\"1\" Name=\"Scale\" RemoteIP=\"127.0.0.1\" RemotePort=\"{Port}\" StationNo=\"1\" ScanRate=\"20\" RequestTimeout=\"300\" TimeOut=\"1000\">"
                + "<Node NodeId=\"1\" DataType=\"7\" Address=\"40001\" /><Node NodeId=\"2\" DataType=\"3\" Address=\"00001\" />"
                + "<Node NodeId=\"3\" DataType=\"7\" Address=\"40002\" /><Node NodeId=\"4\" DataType=\"7\" Address=\"40003\" /></Device></SubView>");
            Process slave = Slave();
            var server = new ZJServer { DeviceNo = 1 };
            using (var config = new ZJConfig(server))
            {
                var tank = new Group<Item> { Name = "TankRealTime", TransactionID = 100 };
                tank.ListItems.Add(new ZJItem { NodeId = "1", Name = "1", Type = "ScaleRealValue", ClientHandle = 1, DecimalDigit = 2 });
                tank.ListItems.Add(new ZJItem { NodeId = "2", Name = "1", Type = "BucketNoLock", ClientHandle = 2 });
                tank.ListItems.Add(new ZJItem { NodeId = "3", Name = "1", Type = "BigMotorRPM", ClientHandle = 3 });
                tank.ListItems.Add(new ZJItem { NodeId = "4", Name = "2", Type = "BigMotorRPM", ClientHandle = 4 });
                SubsystemSetting.ISubServer = new ZJSession(config, server);
                SubsystemSetting.IDeviceService = new DeviceService<Channel<Group<Item>>> { ListItems = { new Channel<Group<Item>> { LineNo = "3", ListItems = { tank } } } };
                var states = new BlockingCollection<bool>();
                using (var reader = new TankRealTime(new ModbusSetting { MachineID = 3 }, 1))
                {
                    reader.PLCStateChange += state => states.Add(state);
                    bool up = false;
                    for (int i = 0; i < 10 && !up; i++)     // the first polls may find no connection yet
                        Assert.True(states.TryTake(out up, 5000));
                    Assert.True(up);
                    var t1 = reader.TanksRealTime.TankNotify_NO_01;
                    Assert.Equal(new object[] { 12.34m, true, 1450 }, new object[] { t1.ScaleRealValue, t1.BucketNoLock, t1.BigMotorRPM });
                    Assert.Equal(0, reader.TanksRealTime.TankNotify_NO_02.BigMotorRPM);   // another station's bucket
                    Assert.True(ModbusConnectionState.plcConnectionState.PLCState);

                    slave.Kill();
                    slave.WaitForExit();
                    Assert.True(states.TryTake(out bool down, 15000));
                    Assert.False(down);
                    Assert.False(ModbusConnectionState.plcConnectionState.PLCState);
                }
            }
        }
    }
}
