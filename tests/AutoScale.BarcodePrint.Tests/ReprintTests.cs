using System;
using System.IO;
using AutoScale.Business.Common.SystemClass;
using Xunit;

namespace AutoScale.BarcodePrint.Tests
{
    public class ReprintTests
    {
        // M056 (frm_PrintBarcode) hands the reprint the stored BatchWeight as its grid shows it (kg).
        [Fact]
        public void ReprintPrintsTheStoredKgBatchWeightInGrams()
        {
            string dir = Path.Combine(Path.GetTempPath(), "TSCLib" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TSCLIB_DIR", dir);
            SysteSetting.IsPrint = true;
            LoadDeviceXml.InitDevice();

            new Printer("MMicroScale01").PrintBarcode("BC0002", "WO002", "4", "F", "F01", "P-02", 2.005m.ToString("0.0000"), DateTime.Now.ToString());

            Assert.Contains("WINDOWSFONT 20,80,28,0,0,0,\"Arial\",\"重量:2005 g\"", File.ReadAllLines(Path.Combine(dir, "TSC TTP-244.prn")));
        }
    }
}
