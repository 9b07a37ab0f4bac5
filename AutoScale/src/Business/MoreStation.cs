using AutoScale.Business.Common.Device;

namespace AutoScale.Business  
{
    public class MoreStation
    {
        MasterMonitor MMonitor;
        string StationName = "";
        public MoreStation(string StationName)
        {
            // The name is kept before the monitor is built so the same value is passed to it.
            this.StationName = StationName;
            MMonitor = new MasterMonitor(this.StationName);
        }
    }
}
