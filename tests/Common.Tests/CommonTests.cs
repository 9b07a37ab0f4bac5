using System;
using System.Collections;
using System.IO;
using Common;
using Xunit;

namespace Common.Tests
{
    public class CommonTests
    {
        [Fact]
        public void INIHelper_RoundTripAndMissingKey()
        {
            // The abnormal-repair state as VanScale writes it and SysteSetting reads it back.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "AbnormalRepairState.ini");
            INIHelper.Write("AR", "B", "1", path);
            INIHelper.Write("AR", "B", "0", path);
            Assert.Equal("0", INIHelper.Read("AR", "B", path));
            Assert.Equal("", INIHelper.Read("AR", "M", path));
            File.Delete(path);
        }

        [Fact]
        public void Function_RegisterConversions()
        {
            Function f = Function.GetIns();
            Assert.Equal(100, f.Convert16To10("0064"));
            Assert.Equal(-10, f.Convert16To10("FFFFFFF6"));
            Assert.Equal("000004D2", f.Convert10To16(1234, 8));
            Assert.Equal("FFFF", f.Convert10To16(-1, 4));
            // A work order goes down two characters a register and comes back through UpSideDown.
            string[] regs = f.ConvertStringToASCII(new[] { "WO1" }, 4, 3);
            Assert.Equal(new[] { "4F57", "0031", "0000" }, regs);
            string back = "";
            foreach (string r in regs) back += f.UpSideDown(f.ConvertASCIIToString(r));
            Assert.Equal("WO1", back);
        }

        [Fact]
        public void Log_WritesTheDaysFileUnderTypeAndMonth()
        {
            string file = Path.Combine(Log.LogPath, "实时", DateTime.Now.ToString("yyyyMM"), "Station1_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            if (File.Exists(file)) File.Delete(file);
            Log.GetIns().WriteReadmeLog(new ArrayList { "称量完成" }, Log.LogType.实时, "Station1");
            Log.GetIns().WriteErrorLog(new InvalidOperationException("PLC 超时"), Log.LogType.实时, "Station1");
            string text = File.ReadAllText(file);
            Assert.Contains("称量完成", text);
            Assert.Contains("Error Msg：PLC 超时", text);
        }
    }
}
