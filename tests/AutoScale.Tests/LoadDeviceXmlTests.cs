using System.Linq;
using AutoScale.Business.Common.SystemClass;
using Xunit;

namespace AutoScale.Tests
{
    public class LoadDeviceXmlTests
    {
        /// <summary>
        /// The device file shipped with 001 (XML/DeviceService.xml next to the program), read as App_Startup
        /// reads it, holds the PLCs, groups, points and label jobs the windows App opens look up.
        /// </summary>
        [Fact]
        public void TheShippedDeviceFileHoldsWhatTheWindowsLookUp()
        {
            LoadDeviceXml.InitDevice();
            // ManualScaleSWS: eight positions (StationUI.Manual.AutoScale, ManualAutoScale) on device services 11-18.
            foreach (string name in new[] { "11", "12", "13", "14", "15", "16", "17", "18" })
                AssertHolds(name,
                    new[] { "Formula", "SetValue", "Batch", "StartBatch", "CurrentBatch", "WorkOrderNo", "FormulaNo", "MaterialNo" },
                    new[] { "RealTimeValue", "Ready", "CurrentBatch", "RealScaleValue" },
                    new[] { "Interaction", "Ready", "PCReceive" },
                    new[] { "GetWeighing", "ActualValue", "Batch" },
                    new[] { "BucketsAndBarcode", "IsBucketOpen" });
            // M0804's MicroScale station "MMicroScale01": without its label job its constructor stops before the PLC groups.
            Assert.Single(LoadDeviceXml.printBarcodes, p => p.StationName == "MMicroScale01");
            string[] handshake = { "Start", "Request", "Receive", "Complete" };
            AssertHolds("MMicroScale01",
                new[] { "Interaction", "Auto", "PCRest", "INDownLoad", "DownLoadComplete", "INUpLoad", "UpLoadComplete", "PCPaused", "PCReady", "PCAlarm", "FoolProofing" },
                new[] { "DownLoadReceive" }.Concat(handshake).ToArray(),
                new[] { "UpLoadReceive" }.Concat(handshake).ToArray(),
                new[] { "DeviceStartup" }.Concat(handshake).ToArray(),
                new[] { "DeviceReset" }.Concat(handshake).ToArray(),
                new[] { "FormulaUpt" }.Concat(handshake).ToArray(),
                new[] { "AbnormalReceive" }.Concat(handshake).ToArray(),
                new[] { "RepairReceive" }.Concat(handshake).ToArray(),
                new[] { "SystemReset" },
                new[] { "RealTimeWeighing", "ScaleValue_New", "Measurement" },
                new[] { "PLCAlarm", "TotalAlarm" },
                new[] { "GetWeighing", "01" },
                new[] { "OtherParametersSetting", "NextMeasurementFlag", "Batch", "TargetBatch" },
                new[] { "Formula", "SetValue", "Flag" },
                new[] { "FormulaNew", "Flag" });
            // M030 frm_FactoryConfig: the ManualMode group of MMicroScale01, or SMicroScale01 with FunctionType 1.
            foreach (string name in new[] { "MMicroScale01", "SMicroScale01" })
                AssertHolds(name, new[] { "ManualMode", "EmptyBarrelTest", "LastScaleNoUse", "MT0804" });
            // M056 frm_PrintBarcode's label job.
            Assert.Single(LoadDeviceXml.printBarcodes, p => p.StationName == "Scale012DBarcode");
        }

        /// <summary>
        /// What the stations look up beyond their windows' start: ManualScaleSWS's upload point and label jobs (by MachineID),
        /// MicroScale's abnormal repair (steps 1..n) and batch label, M029's I/O tables (numeric Titles: those up to MachineType
        /// are listed), and ManualScaleOffline's bucket station (MSBucket 1) under each of its three names and its entry lock.
        /// </summary>
        [Fact]
        public void TheShippedDeviceFileHoldsWhatTheStationsLookUp()
        {
            LoadDeviceXml.InitDevice();
            foreach (string id in new[] { "1", "2", "3", "4", "5", "6", "7", "8" })
            {
                AssertHolds("1" + id, new[] { "RealTimeValue", "Upload" });
                Assert.NotEmpty(LoadDeviceXml.printBarcodes.Single(p => p.StationName == id).printWords);
            }
            Assert.NotEmpty(LoadDeviceXml.printBarcodes.Single(p => p.StationName == "MMicroScale012DBarcode").printCodes);
            var micro = LoadDeviceXml.listDeviceServices.Single(d => d.Name == "MMicroScale01").listGroups;
            var repair = micro.Single(g => g.Name == "AbnormalRepair").listDevices;
            Assert.Equal(Enumerable.Range(1, repair.Count), repair.Select(d => d.Step));
            foreach (string g in new[] { "INCH_ON_T", "INCH_OFF_T", "S_OV_T", "CancelLoad" })
                Assert.Equal(Enumerable.Range(1, g == "CancelLoad" ? 8 : 12), micro.Single(x => x.Name == g).listDevices.Select(d => int.Parse(d.Title)));
            Assert.All(micro.Single(x => x.Name == "OTHER").listDevices, d => Assert.False(string.IsNullOrEmpty(d.Description)));
            string[] bucket = Enumerable.Range(1, 8).Select(i => i.ToString()).ToArray();
            foreach (string name in new[] { "PCManualScale", "OfflineManualScale", "OfflineManualScaleLamp" })
                AssertHolds(name,
                    new[] { "RealTimeValue", "WeightConfirm" }.Concat(bucket.Select(i => "DischargeCoverInput" + i)).ToArray(),
                    new[] { "WeighingLight", "RedLight", "GreenLight" },
                    new[] { "DischargeCoverOutput" }.Concat(bucket.Select(i => "DischargeCoverOutput" + i)).ToArray());
            // MSEntryLock: ucBarcodeScanMS("OfflineManualScale") reads the entry covers, unlocks one and writes the scan state,
            // on points of their own on that PLC.
            AssertHolds("OfflineManualScale",
                new[] { "EntryCoverInput" }.Concat(bucket.Select(i => "EntryCoverInput" + i)).ToArray(),
                new[] { "EntryCoverOutput" }.Concat(bucket.Select(i => "EntryCoverOutput" + i)).ToArray(),
                new[] { "BarcodeScanState", "BarcodeScanState" });
            var points = LoadDeviceXml.listDeviceServices.Single(d => d.Name == "OfflineManualScale").listGroups.SelectMany(g => g.listDevices).Select(d => d.IO_Address).ToList();
            Assert.Equal(points.Count, points.Distinct().Count());
        }

        /// <summary>The service on 127.0.0.1 with a numeric port, each group (first item) holding one point of each title.</summary>
        static void AssertHolds(string service, params string[][] groups)
        {
            var ds = LoadDeviceXml.listDeviceServices.Single(d => d.Name == service);
            Assert.Equal("127.0.0.1", ds.IP);
            int.Parse(ds.Port);
            foreach (string[] g in groups)
            {
                Group group = ds.listGroups.Single(x => x.Name == g[0]);
                Assert.NotEmpty(group.listDevices);
                foreach (string title in g.Skip(1))
                    Assert.True(group.listDevices.Count(d => d.Title == title) == 1, service + " " + g[0] + " " + title);
            }
        }
    }
}
