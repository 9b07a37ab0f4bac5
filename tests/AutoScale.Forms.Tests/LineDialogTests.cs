using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using CustomScale.Business.Common.SystemManage.SystemClass;
using Common;
using FatekPlcStandIn;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using OPC.MicroScale.Business.CustomMachine;
using Opc.Ua.Reference.Client;
using Xunit;
using OPCSetting = OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting;

namespace AutoScale.Forms.Tests
{
    // The automatic line's dialogs and reloads, reached as AutoDAMachine reaches them (SwitchScale's ONS_* ->
    // HostDialog -> the program's HostDialogs, joined as App joins it). The line connects itself over 001's shipped
    // SubView.xml (its port pointed at the Fatek stand-in) and XML/SubDeviceService.xml: M0 PLC state, M200-M207 control points and
    // M210-M217 manual measuring signals of buckets 1-8, D210 scale 1's live weight, M51 machine motor overload, M52 bucket 1 time-out.
    public class LineDialogTests
    {
        static LineDialogTests() { ThreadPool.SetMinThreads(64, 64); }

        static void Join() => typeof(frm_LineState).Assembly.GetType("AutoScale.HostDialogs")
            .GetMethod("Join", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);

        static void Line(int port, Action<FatekPlc> run)
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(ZJConfig).Assembly.CodeBase).LocalPath);
            File.WriteAllText(Path.Combine(dir, "SubView.xml"), File.ReadAllText(Path.Combine(dir, "Shipped", "SubView.xml")).Replace("RemotePort=\"500\"", $"RemotePort=\"{port}\""));
            using (var plc = new FatekPlc(port))
            {
                plc.Start();
                Join();
                try { run(plc); }
                finally { OPCSystemSetting.DisConnectServer(); }
            }
        }

        /// <summary>Calls the caller on a UI thread; the dialog it opens is read once rows shows values, then closed.</summary>
        static string[] Shown(Action caller, string grid, Func<DataRow, string> rows)
        {
            string[] shown = null;
            Ui.Run(() => Assert.Single(Ui.Watch(caller, dlg =>
            {
                var dgv = Ui.Find<DataGridView>(dlg, grid);
                for (int t = 0; t < 10000 && (shown == null || shown.Any(string.IsNullOrEmpty)); t += 50)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                    shown = ((DataTable)dgv.DataSource)?.Rows.Cast<DataRow>().Select(rows).ToArray();
                }
                Ui.Dismiss(dlg);
            })));
            return shown;
        }

        [Fact]
        public void IOState_and_Manual_show_the_line_points_read_from_the_plc()
        {
            Line(15350, plc =>
            {
                plc.Bits["M"][0] = plc.Bits["M"][202] = true;
                plc.Words["D"][210] = 1234;
                var ss = new HMI(new OPCSetting { MachineID = 1 });
                for (int t = 0; t < 10000 && !ss.MachineRealTime.Connected; t += 50) Thread.Sleep(50);
                string[] groups = { "DeviceState", "ControlPoint", "ManualMeasuringSignal", "ScaleRealValue" };
                Func<DataRow, string> value = r => r["Value"].ToString() == "" ? "" : r["Group"] + " " + r["Name"] + r["Type"] + "=" + r["Value"];
                Assert.Equal(new[] { "DeviceState =True", "ScaleRealValue 1=12.34", "ControlPoint 3=True" },
                    Shown(ss.ONS_ShowIOState, "dgvItems", value).Where(v => groups.Contains(v.Split(' ')[0]) && !v.EndsWith("False")));
                string[] manual = Shown(ss.ONShowManual, "dgvItems", value);
                Assert.Equal(16, manual.Length);
                Assert.Equal(new[] { "ControlPoint 3=True" }, manual.Where(v => v.EndsWith("True")));
                // a manual-scale position's page (HostDialogs.ShowStationManual): the points named by its bucket number
                Assert.Equal(new[] { "ControlPoint 3=True", "ManualMeasuringSignal 3=False" },
                    Shown(() => new frm_LineState("手动画面", SubsystemSetting.IDeviceService.ListItems.Single(c => c.LineNo == "1"), "3", "ControlPoint", "ManualMeasuringSignal").ShowDialog(), "dgvItems", value));
            });
        }

        [Fact]
        public void UploadAlarm_shows_the_alarms_in_the_language_given()
        {
            string language = "L" + Ui.Tag();
            Ui.Exec("INSERT INTO t_SYS_WordBank (WordCode, WordType, Language, WordName) VALUES ('AA000', 'Alarm', @p0, @p1)", language, "timeout " + language);
            Line(15351, plc =>
            {
                var ss = new ASFAB(new OPCSetting { MachineID = 1 });
                plc.Bits["M"][51] = plc.Bits["M"][52] = true;
                for (int t = 0; t < 10000 && ss.Alarm.ImportantAlarm.Count < 2; t += 50) Thread.Sleep(50);
                Assert.Equal(new[] { " AG105 AG105", "NO.01 AA000 timeout " + language },
                    Shown(() => ss.ONS_ShowUploadAlarm(language, null), "dgvAlarm", r => r["No"] + " " + r["AlarmCode"] + " " + r["AlarmMsg"]).OrderBy(r => r));
            });
        }

        [Fact]
        public void Uploads_print_their_batch_labels_with_the_line_job_until_printing_is_off()
        {
            string dir = Path.Combine(Path.GetTempPath(), "TSCLib" + Ui.Tag());
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TSCLIB_DIR", dir);
            // Printing on (App.config PrintBarcode=Y, user.ini IsPrint=Y), 001's shipped device file read as at start, the job as AutoDAMachine loads
            SysteSetting.PrintBarcode = SysteSetting.IsPrint = true;
            LoadDeviceXml.InitDevice();
            OPCSetting.PrintStationName = "Scale01";
            Line(15353, plc =>
            {
                var setting = new OPCSetting { MachineID = 1, PrintBarcode = true, IsPrint = true };
                var ss = new ASFABEx(setting);
                var batches = new BlockingCollection<int>();
                ss.WorkOrderBatchChange += (wo, batch) => batches.Add(batch);
                ss.UpdateWorkOrderBatch("WO38", 3, true);
                Assert.True(batches.TryTake(out _, 1000));
                foreach (ushort weight in new ushort[] { 1234, 507, 99 })
                {
                    if (weight == 99) setting.IsPrint = false;   // M073 through OnChangePrintSetting
                    plc.Words["D"][200] = weight;
                    plc.Bits["M"][20] = true;
                    Assert.True(batches.TryTake(out _, 10000));
                    for (int t = 0; t < 10000 && !plc.Bits["M"][21]; t += 50) Thread.Sleep(50);
                    plc.Bits["M"][20] = false;
                    for (int t = 0; t < 10000 && plc.Bits["M"][21]; t += 50) Thread.Sleep(50);
                }
            });
            Assert.Equal(new[] { "工单:WO38", "批次:1", "重量:12.34 g", "工单:WO38", "批次:2", "重量:5.07 g" },
                File.ReadAllLines(Path.Combine(dir, "TSC.prn")).Where(l => l.StartsWith("WINDOWSFONT")).Select(l => l.Split('"')[3]));
        }

        [Fact]
        public void Reloads_show_the_bucket_material_and_its_stock_in_the_tanks()
        {
            string tag = Ui.Tag(), part = "P" + tag, bucket = "T" + tag + ".05";
            Mtd.MachineID = new Random().Next(100000, 900000).ToString();
            Mtd.BucketLowGaugeValue = 10;
            Ui.Exec("INSERT INTO t_BAS_Material (PartNo, PartName, ValidFlag) VALUES (@p0, @p1, 1)", part, "red " + tag);
            Ui.Exec("INSERT INTO t_BAS_Bucket (BucketNo, MachineID) VALUES (@p0, @p1)", bucket, int.Parse(Mtd.MachineID));
            Line(15352, plc =>
            {
                var ss = new ASFAB(new OPCSetting { MachineID = 1 });
                var bll = new B_MaterialAndBucket();
                // M003: the bucket gets the material
                DataTable buckets = bll.GetBuckets(Mtd.MachineID);
                buckets.Rows[0]["cbPartNo"] = part;
                bll.SaveBuckets(buckets, null);
                ss.GetMaterialTank();
                var tank = ss.TanksRealTime.TankNotify_NO_05;
                Assert.Equal(new object[] { part, "red " + tag, "0", true }, new object[] { tank.MaterialNo, tank.MaterialName, tank.BucketNoStock, tank.LowLevel });
                // M008: its stock adjusted
                bll.AdjustBucketStock(bucket, part, 12.5m, "op");
                ss.ONS_GetMaterialStock(false);
                Assert.Equal(new object[] { "12.5", false }, new object[] { tank.BucketNoStock, tank.LowLevel });
            });
        }
    }
}
