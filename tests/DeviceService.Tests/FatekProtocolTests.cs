using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeviceService.NetWork.ReceiveEvent;
using FatekPlcStandIn;
using Xunit;

namespace DeviceService.Tests
{
    public class FatekProtocolTests
    {
        /// <summary>Subscribes, calls and waits for the event (null: none within ms)</summary>
        static Dictionary<string, string> Call(Action<PLCRespondHandler> subscribe, Action call, int ms = 5000)
        {
            var done = new TaskCompletionSource<Dictionary<string, string>>();
            subscribe((s, v) => done.TrySetResult(v));
            call();
            return done.Task.Wait(ms) ? done.Task.Result : null;
        }

        [Fact]
        public void ReadsBitsAndDoubleWordsAsTheMonitorsAskForThem()
        {
            using (var plc = new FatekPlc(15180))
            using (var fp = new FatekProtocol())
            {
                plc.Start();
                plc.Bits["M"][10] = true;
                plc.Words["D"][2300] = 0xE240;
                plc.Words["D"][2301] = 0x0001;
                // MasterMonitor: one point, its value stored in Device.xml
                var bit = Call(h => fp.ReadSeriesDataComplete += h, () => ((FatekProtocolYH)fp).ReadSeriesData("127.0.0.1", 15180, "1", CommandCode.RR, "M0010", 1));
                Assert.Equal("1", bit["M0010"]);
                // RealTimeWeighingNotify_2412: a 32-bit weight, key as configured, high word first
                var weight = Call(h => fp.ReadSeriesDataComplete += h, () => ((FatekProtocolYH)fp).ReadSeriesData("127.0.0.1", 15180, "1", CommandCode.ReadDoublewordDataAddress, "DD02300", 1));
                Assert.Equal("0001E240", weight["DD02300"]);
                Assert.Equal(123456, global::Common.Function.GetIns().Convert16To10(weight["DD02300"]));
            }
        }

        [Fact]
        public void WritesAPointAsMasterNotifyDoes()
        {
            using (var plc = new FatekPlc(15181))
            using (var fp = new FatekProtocol())
            {
                plc.Start();
                var written = Call(h => fp.WriteSeriesDataComplete += h, () => ((FatekProtocolYH)fp).WriteSeriesData("127.0.0.1", 15181, "1", CommandCode.Force_ON, "Y0005", new[] { "1" }));
                // each written address with the PLC's reply code: "0", which the callers take as OK
                Assert.Equal("0", written["Y0005"]);
                Assert.True(plc.Bits["Y"][5]);
                // frm_SystemConfig / ManualMode write registers with mixed writes
                Call(h => fp.WriteMixedDataComplete += h, () => fp.WriteMixedData("127.0.0.1", 15181, "1", CommandCode.WriteMixData, new[,] { { "D00010", "0064" }, { "DD00020", "0001E240" } }));
                Assert.Equal(100, plc.Words["D"][10]);
                Assert.Equal(0xE240, plc.Words["D"][20]);
                Assert.Equal(1, plc.Words["D"][21]);
                // ucBarcodeScanMS relocks all its entry covers with one row more than it fills: that row is not written
                plc.Bits["Y"][10] = plc.Bits["Y"][11] = true;
                var relocked = Call(h => fp.WriteMixedDataComplete += h, () => fp.WriteMixedData("127.0.0.1", 15181, "1", CommandCode.W_CONT_STATUS, new string[,] { { "Y0010", "0" }, { "Y0011", "0" }, { null, null } }));
                Assert.Equal("0", relocked["Y0010"]);
                Assert.False(plc.Bits["Y"][10] || plc.Bits["Y"][11]);
            }
        }

        [Fact]
        public void AnErrorReplyGivesAnEmptyReadAndNoWriteComplete()
        {
            using (var plc = new FatekPlc(15182) { ErrorCode = 'A' })
            using (var fp = new FatekProtocol())
            {
                plc.Start();
                Assert.Empty(Call(h => fp.ReadSeriesDataComplete += h, () => fp.ReadSeriesData("127.0.0.1", 15182, "1", CommandCode.RD, "D00100", 1)));
                // MasterNotify takes a missing write event as a failed write and writes again
                Assert.Null(Call(h => fp.WriteSeriesDataComplete += h, () => fp.WriteSeriesData("127.0.0.1", 15182, "1", CommandCode.Force_ON, "Y0005", new[] { "1" }), 1500));
                Assert.False(plc.Bits["Y"][5]);
            }
        }

        [Fact]
        public void ThePlcDownGivesAnEmptyLoopBack()
        {
            using (var fp = new FatekProtocol())
                // MicroScale's heartbeat: only a non-empty reply counts as connected
                Assert.Empty(Call(h => fp.LoopBackComplete += h, () => fp.LoopBack("127.0.0.1", 15183, "1", CommandCode.LOOPBACK, "ABC")));
        }
    }
}
