using AutoScale.Business.Common.SystemClass;
using Xunit;

namespace AutoScale.Business.Tests
{
    /// <summary>
    /// The manual-scale line's alarm notifier (RealTimeValueMS.MachineAlarm, which AotoManualScale binds):
    /// its alarm entries become the important message shown ahead of the machine's error text.
    /// </summary>
    public class AlarmNotifyMSTests
    {
        [Fact]
        public void AlarmEntriesComeFirstInTheShownMessage()
        {
            var alarm = RealTimeValueMS.MachineAlarm;
            alarm.ImportantAlarm.Clear();
            alarm.ErrorMassage = "E1;";
            alarm.ImportantAlarm.Add("MeteringTimeout_NO_1", "T1;");
            alarm.ImportantAlarm.Add("MeteringOverproof_NO_2", "O2;");
            alarm.ImportantMassage = "";

            Assert.Equal("T1;O2;", alarm.ImportantMassage);
            Assert.Equal("T1;O2;E1;", alarm.ShowErrorMassage);

            alarm.ImportantAlarm.Remove("MeteringTimeout_NO_1");
            alarm.ImportantMassage = "";
            Assert.Equal("O2;E1;", alarm.ShowErrorMassage);
        }
    }
}
