using System.Linq;
using AutoScale.Business.Common.SystemClass;
using Xunit;

namespace AutoScale.Tests
{
    public class LoadDeviceXmlTests
    {
        /// <summary>The device file shipped with 001 (XML/DeviceService.xml next to the program) loads as the stations read it.</summary>
        [Fact]
        public void InitDeviceReadsTheShippedDeviceFile()
        {
            LoadDeviceXml.InitDevice();
            AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Single(d => d.Name == "MMicroScale01");
            Assert.Equal(new[] { "127.0.0.1", "500", "1" }, new[] { ds.IP, ds.Port, ds.StationNo });
            Device auto = ds.listGroups.Single(g => g.Name == "Interaction").listDevices.Single(d => d.Title == "Auto");
            Assert.Equal(("M0", 1, 1), (auto.IO_Address, auto.Length, auto.Step));
            Assert.Equal(1, LoadDeviceXml.printBarcodes.Single(p => p.StationName == "MMicroScale01").PrintQty);
            Assert.Empty(LoadDeviceXml.listWordCodeGroupModels);
        }
    }
}
