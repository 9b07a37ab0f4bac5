using System;
using System.Collections.ObjectModel;
using System.IO;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.Converts;
using AutoScale.Model.ManualPC;
using Xunit;

namespace AutoScale.BarcodePrint.Tests
{
    public class PCScaleLabelTests
    {
        // ManualScaleOffline's station "PCManualScale" with the job of 001's shipped XML/DeviceService.xml (beside the
        // tests as Shipped/DeviceService.xml), printing a batch as ManualScalePC.MeterJudge hands it on: the order's
        // formula code and no ProductNo, weights in kg.
        [Fact]
        public void PCScaleBatchLabelPrintsTheSumOfTheMaterialsInGrams()
        {
            string dir = Path.Combine(Path.GetTempPath(), "TSCLib" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TSCLIB_DIR", dir);
            SysteSetting.IsPrint = true;
            LoadDeviceXml.printBarcodes = XMLConvert.XMLFileConvertClass<DeviceXml>(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shipped", "DeviceService.xml")).PrintBarcodes;

            new Printer("PCManualScale").PrintPCScaleBarcode(new WorkOrderModel
            {
                WorkOrderNo = "WO003", FormulaNo = "F-03", CurrentBatch = 2, Barcode = "WO00310002",
                listFormulaDetails = new ObservableCollection<FormulaDetail>
                {
                    new FormulaDetail { MaterialNO = "M1", WeighingValue = 1.502m },
                    new FormulaDetail { MaterialNO = "M2", WeighingValue = 0.299m },
                },
            });

            string[] label = File.ReadAllLines(Path.Combine(dir, "TSC.prn"));
            Assert.Contains("WINDOWSFONT 20,10,28,0,0,0,\"Arial\",\"工单:WO003\"", label);
            Assert.Contains("WINDOWSFONT 20,45,28,0,0,0,\"Arial\",\"批次:2\"", label);
            Assert.Contains("WINDOWSFONT 20,80,28,0,0,0,\"Arial\",\"配方:F-03\"", label);
            Assert.Contains("WINDOWSFONT 20,115,28,0,0,0,\"Arial\",\"重量:1801 g\"", label);
            Assert.Contains("BARCODE 20,160,\"128\",60,1,0,2,2,\"WO00310002\"", label);
        }
    }
}
