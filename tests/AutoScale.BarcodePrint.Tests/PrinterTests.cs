using System;
using System.Collections.Generic;
using System.IO;
using AutoScale.BarcodePrint;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model;
using Xunit;

namespace AutoScale.BarcodePrint.Tests
{
    // The label goes through PrintBarcode.TSCBarcodePrint to the TSCLib stand-in (libTSCLib.so,
    // built next to the tests), which writes the commands to <PrintName>.prn in TSCLIB_DIR.
    public class PrinterTests
    {
        [Fact]
        public void BatchLabelIsWrittenWithTheStationsLayout()
        {
            string dir = Path.Combine(Path.GetTempPath(), "TSCLib" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TSCLIB_DIR", dir);
            // Printing on: PrintBarcode=Y in App.config, and user.ini's [Print] IsPrint=Y (which the
            // tests' app domain looks for beside, not in, its base folder).
            SysteSetting.IsPrint = true;
            // As the stations: the device file first, then the station's printer.
            LoadDeviceXml.InitDevice();
            var printer = new Printer("MMicroScale01");

            printer.PrintBarcode("WO001", "3", "P-01", 12500, "BC0001", new WorkOrderCompletionBarcodeModel
            {
                listWeighingRecordModels = new List<WeighingRecordModel>
                {
                    new WeighingRecordModel { MaterialNo = "M0", MaterialName = "空", SetValue = 0 },
                    new WeighingRecordModel { MaterialNo = "M1", MaterialName = "水", SetValue = 1.5m },
                },
            });

            string[] label = File.ReadAllLines(Path.Combine(dir, "TSC TTP-244.prn"));
            Assert.Equal(new[]
            {
                "SIZE 60 mm, 40 mm", "SPEED 4", "DENSITY 8", "GAP 2 mm, 0 mm", "CLS",
                "WINDOWSFONT 20,10,28,0,0,0,\"Arial\",\"工单:WO001\"",
                "WINDOWSFONT 20,45,28,0,0,0,\"Arial\",\"批次:3\"",
                "WINDOWSFONT 20,80,28,0,0,0,\"Arial\",\"重量:12500 g\"",
                "WINDOWSFONT 20,115,28,0,0,0,\"Arial\",\"原料:水\"",
                "BARCODE 20,160,\"128\",60,1,0,2,2,\"BC0001\"",
                "PRINT 1,1",
            }, label);
        }

        [Fact]
        public void StationWithoutALabelJobPrintsNothing()
        {
            string dir = Path.Combine(Path.GetTempPath(), "TSCLib" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TSCLIB_DIR", dir);
            SysteSetting.IsPrint = true;
            LoadDeviceXml.InitDevice();
            // As ManualScalePC ("PCManualScale") and frm_PrintBarcode: the printer comes first, whatever the file holds.
            var printer = new Printer("MMicroScale02");

            printer.PrintBarcode("WO001", "3", "P-01", 12500, "BC0001", null);
            printer.PrintErrorBarcode(new WorkOrderCompletionBarcodeModel { WorkOrderNo = "WO001", Barcode = "BC0001" });

            Assert.Empty(Directory.GetFiles(dir));
        }
    }
}
