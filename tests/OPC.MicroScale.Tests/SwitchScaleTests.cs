using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using CustomScale.Business.Common.SystemManage.SystemClass;
using DriverServiceEx;
using DriverServiceEx.Device;
using FatekPlcStandIn;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using OPC.MicroScale.Business.CustomMachine;
using OPC.MicroScale.Business.CustomModel;
using Opc.Ua.Reference.Client;
using Xunit;
using OPCSetting = OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OPC.MicroScale.Tests
{
    /// <summary>
    /// The automatic line as AutoDAMachine creates it: a SwitchScale kind that connects itself (OPCSystemSetting.ConnectServer)
    /// to the ZJ host over 001's shipped SubView.xml, its port pointed at the Fatek stand-in PLC, and to the line's channel in
    /// 001's shipped XML/SubDeviceService.xml. Points as shipped: M0 PLC state, M10/M11 formula request/receive, D100-D105 SET/SP2/SP3/INC/DRO/OVE
    /// of bucket NO.01, D120 measuring flag, M20/M21 upload, D200/D201 bucket weights, M30/M31 run, M35 pause, M50 emergency stop, M52 bucket 1 time-out.
    /// </summary>
    public class SwitchScaleTests
    {
        // The lines of earlier tests keep their 500 ms scale reads, each holding a pool thread until the stopped host times it out
        static SwitchScaleTests() { ThreadPool.SetMinThreads(64, 64); }

        /// <summary>Waits for done; a check that throws (the line's threads change what it reads) counts as not yet</summary>
        static bool Until(Func<bool> done, int ms = 10000)
        {
            Func<bool> check = () => { try { return done(); } catch (Exception) { return false; } };
            for (int t = 0; t < ms && !check(); t += 50) Thread.Sleep(50);
            return check();
        }

        static void Line(int port, Action<FatekPlc> run)
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(ZJConfig).Assembly.CodeBase).LocalPath);
            File.WriteAllText(Path.Combine(dir, "SubView.xml"), File.ReadAllText(Path.Combine(dir, "Shipped", "SubView.xml")).Replace("RemotePort=\"500\"", $"RemotePort=\"{port}\""));
            using (var plc = new FatekPlc(port))
            {
                plc.Start();
                try { run(plc); }
                finally { OPCSystemSetting.DisConnectServer(); }
            }
        }

        [Fact]
        public void TheLineConnectsRunsTakesAFormulaAndCountsAnUpload()
        {
            Line(15300, plc =>
            {
                var ss = new ASFABEx(new OPCSetting { MachineID = 1, ScaleNum = 6, EachScaleBucketNum = 2 });
                // picked as AutoDAMachine builds it: ConduitNo is the bucket number, the serial its last two digits
                ss.FormualToChoose += workOrder => ss.ONS_ManualFormulaWrite(new FormulaDetailModel
                { ConduitNo = "NO.01", ConduitSerialNo = 1, BucketNo = "NO.01", MaterialNo = "M-7", WorkOrderNo = "WO1", SetValue = 12.345m, Speed2 = 5.5m, Speed3 = 2.5m, Inch = 0.7m, Drop = 0.12m });
                var batches = new BlockingCollection<string>();
                ss.WorkOrderBatchChange += (wo, batch) => batches.Add(wo + " " + batch);
                Assert.False(ss.ONSystemRun());
                plc.Bits["M"][0] = true;
                Assert.True(Until(() => ss.MachineRealTime.Connected));

                Assert.True(ss.ONSystemRun());
                Assert.True(Until(() => plc.Bits["M"][30]));
                plc.Bits["M"][31] = true;
                Assert.True(Until(() => ss.MachineRealTime.Measurement && !plc.Bits["M"][30]));

                plc.Bits["M"][10] = true;
                Assert.True(Until(() => plc.Bits["M"][11] && ss.TanksRealTime.TankNotify_NO_01.MaterialNo == "M-7"));
                Assert.Equal(new ushort[] { 1234, 55, 25, 7, 12, 0 }, plc.Words["D"].Skip(100).Take(6));
                Assert.Equal(1, plc.Words["D"][120]);
                plc.Bits["M"][10] = false;
                Assert.True(Until(() => !plc.Bits["M"][11]));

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
            });
        }

        [Fact]
        public void FormulaChosenBeforeThePlcAsksIsWrittenOnItsRequestWithoutAsking()
        {
            Line(15301, plc =>
            {
                var ss = new HMI(new OPCSetting { MachineID = 1 });
                int asked = 0;
                ss.FormualToChoose += workOrder => asked++;
                ss.ONS_ManualFormulaWrite(new FormulaDetailModel { ConduitNo = "NO.01", ConduitSerialNo = 2, SetValue = 3.21m, Speed2 = 1.2m });
                Thread.Sleep(500);
                Assert.Equal(0, plc.Words["D"][100]);   // nothing is written before the PLC asks

                plc.Bits["M"][10] = true;
                Assert.True(Until(() => plc.Bits["M"][11] && plc.Words["D"][100] == 321));
                Assert.Equal(new ushort[] { 321, 12 }, plc.Words["D"].Skip(100).Take(2));
                Assert.Equal(2, plc.Words["D"][120]);
                Assert.Equal(0, asked);
            });
        }

        [Fact]
        public void AlarmBitsOfThePlcShowInTheAlarmDisplay()
        {
            Line(15302, plc =>
            {
                var ss = new DSFAB(new OPCSetting { MachineID = 1 });
                plc.Bits["M"][50] = true;
                plc.Bits["M"][52] = true;
                Assert.True(Until(() => ss.Alarm.ImportantAlarm.ContainsKey("OtherAlarmAG102") && ss.Alarm.ImportantAlarm.ContainsKey("TimeOut001")));
                plc.Bits["M"][50] = false;
                Assert.True(Until(() => !ss.Alarm.ImportantAlarm.ContainsKey("OtherAlarmAG102")));
                Assert.True(ss.Alarm.ImportantAlarm.ContainsKey("TimeOut001"));
            });
        }

        [Fact]
        public void EveryWriteReachesThePlcWhileTheLinePolls()
        {
            Line(15303, plc =>
            {
                var ss = new ASFABEx(new OPCSetting { MachineID = 1 });
                Channel<Group<Item>> line = SubsystemSetting.IDeviceService.ListItems.First(c => c.LineNo == "1");
                ISubGroup pause = SubsystemSetting.ISubServer.CreateGroup(line, "PCControlPause");
                var done = new BlockingCollection<bool>();
                pause.AsyncWriteComplete += (items, handle) => done.Add(items != null && items.All(v => v.ResultID));
                int reached = 0;
                for (int i = 0; i < 16; i++)
                {
                    pause.AsyncWrite(new[] { new Item { ClientHandle = 1, Value = i % 2 == 0 ? "1" : "0" } }, i);
                    Assert.True(done.TryTake(out bool written, 10000));
                    if (written && plc.Bits["M"][35] == (i % 2 == 0)) reached++;
                }
                Assert.Equal(16, reached);
            });
        }
    }
}
