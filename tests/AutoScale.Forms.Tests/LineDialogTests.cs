using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using Common;
using CustomScale.Business.Common.SystemManage.SystemClass;
using CustomScale.Business.Common.SystemManage.SystemEnum;
using DriverServiceEx.Device;
using FatekPlcStandIn;
using OPC.MicroScale.Business.CustomMachine;
using Opc.Ua.Reference.Client;
using Xunit;
using OPCSetting = OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting;
using ZJItem = Opc.Ua.Reference.Client.Device.Item;
using ZJServer = Opc.Ua.Reference.Client.Device.Server;

namespace AutoScale.Forms.Tests
{
    // The automatic line's dialogs and reloads, reached as AutoDAMachine reaches them (SwitchScale's ONS_* ->
    // HostDialog -> the program's HostDialogs, joined as App joins it), over a line on the Fatek stand-in.
    public class LineDialogTests
    {
        static void Join() => typeof(frm_LineState).Assembly.GetType("AutoScale.HostDialogs")
            .GetMethod("Join", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);

        /// <summary>"group,name,type,client handle,decimal digits,PLC address,TypeCode" (3 Boolean, 7 Int16)</summary>
        static readonly string[] Points = { "DeviceState,State,,1,0,M0,3", "ControlPoint,Valve,,1,0,M30,3",
            "ManualMeasuringSignal,,Signal,1,0,D310,7", "ScaleRealValue,1,,1,1,D300,7" };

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
            using (var plc = new FatekPlc(15350))
            {
                plc.Start();
                using (Line(plc))
                {
                    plc.Bits["M"][0] = plc.Bits["M"][30] = true;
                    plc.Words["D"][300] = 1234;
                    plc.Words["D"][310] = 4;
                    var ss = new HMI(new OPCSetting { MachineID = 1 });
                    Join();
                    Func<DataRow, string> value = r => r["Value"].ToString() == "" ? "" : r["Group"] + " " + r["Name"] + r["Type"] + "=" + r["Value"];
                    Assert.Equal(new[] { "DeviceState State=True", "ControlPoint Valve=True", "ManualMeasuringSignal Signal=4", "ScaleRealValue 1=123.4" },
                        Shown(ss.ONS_ShowIOState, "dgvItems", value));
                    Assert.Equal(new[] { "ControlPoint Valve=True", "ManualMeasuringSignal Signal=4" }, Shown(ss.ONShowManual, "dgvItems", value));
                }
            }
        }

        [Fact]
        public void UploadAlarm_shows_the_alarms_in_the_language_given()
        {
            string language = "L" + Ui.Tag();
            Ui.Exec("INSERT INTO t_SYS_WordBank (WordCode, WordType, Language, WordName) VALUES ('AA000', 'Alarm', @p0, @p1)", language, "timeout " + language);
            var ss = new ASFAB(new OPCSetting { MachineID = 1 });
            ss.Alarm.BucketAlarm_NO_03[AlarmEnum.TimeOut] = true;
            ss.Alarm.ScaleAlarm_NO_02[AlarmEnum.MotorOverload] = true;
            Join();
            Assert.Equal(new[] { "NO.03 AA000 timeout " + language, "NO.02 AC000 AC000" },
                Shown(() => ss.ONS_ShowUploadAlarm(language, null), "dgvAlarm", r => r["No"] + " " + r["AlarmCode"] + " " + r["AlarmMsg"]));
        }

        [Fact]
        public void Reloads_show_the_bucket_material_and_its_stock_in_the_tanks()
        {
            string tag = Ui.Tag(), part = "P" + tag, bucket = "T" + tag + ".05";
            Mtd.MachineID = new Random().Next(100000, 900000).ToString();
            Mtd.BucketLowGaugeValue = 10;
            Ui.Exec("INSERT INTO t_BAS_Material (PartNo, PartName, ValidFlag) VALUES (@p0, @p1, 1)", part, "red " + tag);
            Ui.Exec("INSERT INTO t_BAS_Bucket (BucketNo, MachineID) VALUES (@p0, @p1)", bucket, int.Parse(Mtd.MachineID));
            var ss = new ASFAB(new OPCSetting { MachineID = 1 });
            Join();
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
        }
    }
}
