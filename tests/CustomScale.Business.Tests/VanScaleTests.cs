using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CustomScale.Business.Common.SystemManage.SystemClass;
using CustomScale.Business.Common.SystemManage.SystemEnum;
using CustomScale.Business.CustomModel;
using CustomScale.Business.CustomScale;
using CustomScale.Business.PropertyUI;
using DriverServiceEx.Device;
using FatekPlcStandIn;
using Opc.Ua.Reference.Client;
using Xunit;
using ZJItem = Opc.Ua.Reference.Client.Device.Item;
using ZJServer = Opc.Ua.Reference.Client.Device.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomScale.Business.Tests
{
    /// <summary>
    /// A scale line as the program joins it: the Fatek driver hosted by ZJConfig (SubView.xml) against the
    /// Fatek stand-in PLC, a ZJSession as SubsystemSetting.ISubServer, the line's channel, and VanScale.
    /// </summary>
    sealed class Line : IDisposable
    {
        public readonly FatekPlc Plc;
        public readonly ZJConfig Config;
        public readonly VanScale Scale;

        /// <param name="points">"group,name,type,client handle,decimal digits,PLC address,TypeCode" (3 Boolean, 7 Int16)</param>
        public Line(int port, bool startPlc, params string[] points)
        {
            string[][] rows = points.Select(p => p.Split(',')).ToArray();
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(ZJConfig).Assembly.CodeBase).LocalPath), "SubView.xml"),
                $"<SubView><Device DeviceType=\"0\" DeviceNo=\"1\" Name=\"Fatek\" RemoteIP=\"127.0.0.1\" RemotePort=\"{port}\" StationNo=\"1\" ScanRate=\"20\" RequestTimeout=\"300\" TimeOut=\"1000\">"
                + string.Concat(rows.Select((r, i) => $"<Node NodeId=\"{i + 1}\" DataType=\"{r[6]}\" Address=\"{r[5]}\" />")) + "</Device></SubView>");
            Plc = new FatekPlc(port);
            if (startPlc) Plc.Start();
            var server = new ZJServer { DeviceNo = 1 };
            Config = new ZJConfig(server);
            var channel = new Channel<Group<Item>> { Name = "Line", LineNo = "1" };
            for (int i = 0; i < rows.Length; i++)
            {
                Group<Item> group = channel.ListItems.FirstOrDefault(g => g.Name == rows[i][0]);
                if (group == null) channel.ListItems.Add(group = new Group<Item> { Name = rows[i][0], TransactionID = 100 });
                group.ListItems.Add(new ZJItem { NodeId = (i + 1).ToString(), Name = rows[i][1], Type = rows[i][2], ClientHandle = int.Parse(rows[i][3]), DecimalDigit = int.Parse(rows[i][4]) });
            }
            SubsystemSetting.ISubServer = new ZJSession(Config, server);
            SubsystemSetting.IDeviceService = new DeviceService<Channel<Group<Item>>> { ListItems = { channel } };
            Scale = new VanScale(new SystemSetting { MachineID = 1 });
        }

        public bool[] M => Plc.Bits["M"];
        public ushort[] D => Plc.Words["D"];

        public static bool Until(Func<bool> done, int ms = 10000)
        {
            for (int t = 0; t < ms && !done(); t += 50) Thread.Sleep(50);
            return done();
        }

        public void Dispose() { Config.Dispose(); Plc.Dispose(); }
    }

    public class VanScaleTests
    {
        static readonly string[] FormulaPoints = { "DeviceState,State,,1,0,M0,3", "FormulaDownLoad,,Request,1,0,M10,3", "FormulaDownLoad,,Receive,2,0,M11,3",
            "Formula,1,SET,1,2,D100,7", "Formula,1,SP2,2,1,D101,7", "Formula,,ManualMeasuringFlag,3,0,D102,7" };
        static readonly List<FormulaDetailModel> Formulas = new List<FormulaDetailModel> { new FormulaDetailModel { ConduitNo = "1", SetValue = 12.345m, Speed2 = 5.5m } };

        [Fact]
        public void PlcRequestDownloadsTheFormula()
        {
            using (var line = new Line(15200, true, FormulaPoints))
            {
                VanScale scale = line.Scale;
                var connected = new ConcurrentQueue<bool>();
                scale.ConnectionComplete += c => connected.Enqueue(c);
                scale.FormulaReceiveONComplete += () => scale.FormulaWrite(Formulas, 3);
                scale.FormulaAutoWriteComplete += () => scale.GetFormulaPLCRepuest();
                scale.FormulaRequestComplete += () => scale.FormulaPCHandShake(false);
                line.M[0] = true;
                Assert.True(Line.Until(() => connected.Contains(true)));

                line.M[10] = true;
                Assert.True(Line.Until(() => line.M[11] && line.D[100] == 1234));
                Assert.Equal(new ushort[] { 1234, 55, 3 }, line.D.Skip(100).Take(3));
                line.M[10] = false;
                Assert.True(Line.Until(() => !line.M[11]));
            }
        }

        [Fact]
        public void DataUploadReadsTheBucketWeights()
        {
            using (var line = new Line(15201, true, "DataUpload,,Request,1,0,M20,3", "DataUpload,,Receive,2,0,M21,3", "WeighingData,1,,1,2,D200,7", "WeighingData,2,,2,2,D201,7"))
            {
                VanScale scale = line.Scale;
                var weights = new BlockingCollection<Dictionary<int, double>>();
                scale.DataUpLoadReceiveONComplete += () => scale.BucketWeighingRead();
                scale.DataUpLoadBucketComplete += d => { weights.Add(d); scale.GetDataUploadPLCRepuest(); };
                scale.DataUpLoadRequestComplete += () => scale.DataUploadPCHandShake(false);
                line.D[200] = 1234;
                line.D[201] = 507;
                line.M[20] = true;
                Assert.True(weights.TryTake(out Dictionary<int, double> w, 10000));
                Assert.Equal(new[] { 12.34, 5.07 }, new[] { w[1], w[2] });
                Assert.True(line.M[21]);
                line.M[20] = false;
                Assert.True(Line.Until(() => !line.M[21]));
            }
        }

        [Fact]
        public void AbnormalHandshakeSavesTheRepairDataAndRepairWritesItBack()
        {
            using (var line = new Line(15202, true, "Abnormal,,Request,1,0,M30,3", "Abnormal,,Request,2,0,M31,3", "Abnormal,,Receive,3,0,M32,3", "Repair,,,1,0,M40,3",
                "AbnormalRepair_M,,,1,0,M50,3", "AbnormalRepair_D,,,1,0,D300,7", "AbnormalRepair_R,,,1,0,R300,7", "AbnormalRepair_T,,,1,0,D310,7"))
            {
                VanScale scale = line.Scale;
                var progress = new BlockingCollection<string>();
                scale.RepairStateProcessChange += (sr, process) => progress.Add(sr + " " + process);
                line.M[50] = true;
                line.D[300] = 11;
                line.Plc.Words["R"][300] = 22;
                line.D[310] = 33;
                line.M[30] = line.M[31] = true;
                Assert.True(Line.Until(() => line.M[32] && line.M[40]));
                line.M[30] = line.M[31] = false;
                Assert.True(Line.Until(() => !line.M[32]));
                Assert.Equal(new[] { "True 0", "True 1", "True 2", "True 3", "True 4" }, Take(progress, 5).OrderBy(s => s));

                line.M[50] = false;
                line.D[300] = line.Plc.Words["R"][300] = line.D[310] = 0;
                scale.OnRepairRun();
                Assert.Equal(new[] { "False 0", "False 1", "False 2", "False 3", "False 4" }, Take(progress, 5).OrderBy(s => s));
                Assert.Equal(new object[] { true, (ushort)11, (ushort)22, (ushort)33 }, new object[] { line.M[50], line.D[300], line.Plc.Words["R"][300], line.D[310] });
            }
        }

        [Fact]
        public void FormulaDownloadWithNoAnswerFailsAndIsRetried()
        {
            using (var line = new Line(15203, false, FormulaPoints))
            {
                var written = new ManualResetEventSlim();
                line.Scale.FormulaAutoWriteComplete += () => written.Set();
                Thread.Sleep(1000); // the groups are created on background workers
                line.Scale.FormulaWrite(Formulas, 3);
                Assert.False(written.Wait(3000));
                line.Plc.Start();
                Assert.True(written.Wait(10000));
                Assert.Equal(new ushort[] { 1234, 55, 3 }, line.D.Skip(100).Take(3));
            }
        }

        static string[] Take(BlockingCollection<string> c, int n)
        {
            return Enumerable.Range(0, n).Select(i => c.TryTake(out string s, 10000) ? s : "none").ToArray();
        }

        [Fact]
        public void AlarmBitsBecomeAlarmEntries()
        {
            var alarms = new AlarmNotify();
            alarms.BucketAlarm_NO_07[AlarmEnum.TimeOut] = true;
            alarms.BucketAlarm_NO_07[AlarmEnum.TimeOut] = true;
            alarms.ScaleAlarm_NO_12[AlarmEnum.MotorOverload] = true;
            alarms.MachineAlarm_NO_02[MachineAlarmEnum.MotorOverload] = true;
            alarms.BucketAlarm_NO_07[AlarmEnum.TimeOut] = false;
            Assert.Equal(new[] { "MotorOverload012 NO.12 AC000", "OtherAlarmAG205 NO.02 AG105" }, alarms.ImportantAlarm.Select(a => $"{a.Key} {a.Value.FixedText} {a.Value.LanguageCode}"));
        }
    }
}
