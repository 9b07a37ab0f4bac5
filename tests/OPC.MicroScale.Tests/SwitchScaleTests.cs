using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using CustomScale.Business.Common.SystemManage.SystemClass;
using DriverServiceEx.Device;
using FatekPlcStandIn;
using OPC.MicroScale.Business.CustomMachine;
using OPC.MicroScale.Business.CustomModel;
using Opc.Ua.Reference.Client;
using Xunit;
using OPCSetting = OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting;
using ZJItem = Opc.Ua.Reference.Client.Device.Item;
using ZJServer = Opc.Ua.Reference.Client.Device.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OPC.MicroScale.Tests
{
    /// <summary>
    /// The automatic line as AutoDAMachine joins it: the Fatek driver hosted by ZJConfig (SubView.xml) against the
    /// Fatek stand-in PLC, a ZJSession as SubsystemSetting.ISubServer, the line's channel, and a SwitchScale kind.
    /// </summary>
    public class SwitchScaleTests
    {
        /// <summary>"group,name,type,client handle,decimal digits,PLC address,TypeCode" (3 Boolean, 7 Int16)</summary>
        static readonly string[] Points = { "DeviceState,State,,1,0,M0,3",
            "FormulaDownLoad,,Request,1,0,M10,3", "FormulaDownLoad,,Receive,2,0,M11,3",
            "Formula,1,SET,1,2,D100,7", "Formula,1,SP2,2,1,D101,7", "Formula,,ManualMeasuringFlag,3,0,D102,7",
            "DataUpload,,Request,1,0,M20,3", "DataUpload,,Receive,2,0,M21,3", "WeighingData,1,,1,2,D200,7", "WeighingData,2,,2,2,D201,7" };

        static bool Until(Func<bool> done, int ms = 10000)
        {
            for (int t = 0; t < ms && !done(); t += 50) Thread.Sleep(50);
            return done();
        }

        static ZJConfig Line(FatekPlc plc)
        {
            string[][] rows = Points.Select(p => p.Split(',')).ToArray();
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(ZJConfig).Assembly.CodeBase).LocalPath), "SubView.xml"),
                $"<SubView><Device DeviceType=\"0\" DeviceNo=\"1\" Name=\"Fatek\" RemoteIP=\"127.0.0.1\" RemotePort=\"{plc.Port}\" StationNo=\"1\" ScanRate=\"20\" RequestTimeout=\"300\" TimeOut=\"1000\">"
                + string.Concat(rows.Select((r, i) => $"<Node NodeId=\"{i + 1}\" DataType=\"{r[6]}\" Address=\"{r[5]}\" />")) + "</Device></SubView>");
            var server = new ZJServer { DeviceNo = 1 };
            var config = new ZJConfig(server);
            var channel = new Channel<Group<Item>> { Name = "Line", LineNo = "1" };
            for (int i = 0; i < rows.Length; i++)
            {
                Group<Item> group = channel.ListItems.FirstOrDefault(g => g.Name == rows[i][0]);
                if (group == null) channel.ListItems.Add(group = new Group<Item> { Name = rows[i][0], TransactionID = 100 });
                group.ListItems.Add(new ZJItem { NodeId = (i + 1).ToString(), Name = rows[i][1], Type = rows[i][2], ClientHandle = int.Parse(rows[i][3]), DecimalDigit = int.Parse(rows[i][4]) });
            }
            SubsystemSetting.ISubServer = new ZJSession(config, server);
            SubsystemSetting.IDeviceService = new DeviceService<Channel<Group<Item>>> { ListItems = { channel } };
            return config;
        }

        [Fact]
        public void FormulaDownloadAsksTheScreenAndWritesItsChoice()
        {
            using (var plc = new FatekPlc(15210))
            {
                plc.Start();
                using (Line(plc))
                {
                    var ss = new ASFABEx(new OPCSetting { MachineID = 1 });
                    ss.FormualToChoose += workOrder => ss.ONS_ManualFormulaWrite(new FormulaDetailModel
                    { ConduitNo = "1", ConduitSerialNo = 1, BucketNo = "A01", MaterialNo = "M-7", WorkOrderNo = "WO1", SetValue = 12.345m, Speed2 = 5.5m });
                    var log = new ConcurrentQueue<string>();
                    ss.AddLog += (form, type, bucket, result) => log.Enqueue($"{type} {bucket} {result}");
                    plc.Bits["M"][0] = true;
                    Assert.True(Until(() => ss.MachineRealTime.Connected));

                    plc.Bits["M"][10] = true;
                    Assert.True(Until(() => plc.Bits["M"][11] && plc.Words["D"][100] == 1234));
                    Assert.Equal(new ushort[] { 1234, 55, 1 }, plc.Words["D"].Skip(100).Take(3));
                    Assert.True(Until(() => log.Contains("FormulaDownLoad A01 True")));
                    Assert.Equal("M-7", ss.TanksRealTime.TankNotify_NO_01.MaterialNo);
                    plc.Bits["M"][10] = false;
                    Assert.True(Until(() => !plc.Bits["M"][11]));
                }
            }
        }

        [Fact]
        public void WeighingUploadFillsTheTanksAndCountsTheBatch()
        {
            using (var plc = new FatekPlc(15211))
            {
                plc.Start();
                using (Line(plc))
                {
                    var ss = new DSFAB(new OPCSetting { MachineID = 1 });
                    var batches = new BlockingCollection<string>();
                    ss.WorkOrderBatchChange += (wo, batch) => batches.Add(wo + " " + batch);
                    ss.UpdateWorkOrderBatch("WO1", 3, true);
                    Assert.True(batches.TryTake(out string first, 1000));
                    Assert.Equal("WO1 0", first);

                    plc.Words["D"][200] = 1234;
                    plc.Words["D"][201] = 507;
                    plc.Bits["M"][20] = true;
                    Assert.True(batches.TryTake(out string uploaded, 10000));
                    Assert.Equal("WO1 1", uploaded);
                    Assert.Equal(new[] { 12.34, 5.07 }, new[] { ss.TanksRealTime.TankNotify_NO_01.RealValue, ss.TanksRealTime.TankNotify_NO_02.RealValue });
                    Assert.Equal("17.41", ss.WoBatchsRealTime.WoBatchNotify_NO_01.ScaleRealValue);
                    Assert.True(Until(() => plc.Bits["M"][21]));
                    plc.Bits["M"][20] = false;
                    Assert.True(Until(() => !plc.Bits["M"][21]));
                }
            }
        }
        [Fact]
        public void FormulaChosenBeforeThePlcAsksIsWrittenOnItsRequestWithoutAsking()
        {
            using (var plc = new FatekPlc(15212))
            {
                plc.Start();
                using (Line(plc))
                {
                    var ss = new HMI(new OPCSetting { MachineID = 1 });
                    int asked = 0;
                    ss.FormualToChoose += workOrder => asked++;
                    ss.ONS_ManualFormulaWrite(new FormulaDetailModel { ConduitNo = "1", ConduitSerialNo = 2, SetValue = 3.21m, Speed2 = 1.2m });
                    Assert.Equal(0, plc.Words["D"][100]);   // nothing is written before the PLC asks

                    plc.Bits["M"][10] = true;
                    Assert.True(Until(() => plc.Bits["M"][11] && plc.Words["D"][100] == 321));
                    Assert.Equal(new ushort[] { 321, 12, 2 }, plc.Words["D"].Skip(100).Take(3));
                    Assert.Equal(0, asked);
                }
            }
        }
    }
}
