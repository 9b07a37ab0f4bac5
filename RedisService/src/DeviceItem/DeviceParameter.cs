/*
 * Plain settings holder for one device connection, with fields for a network endpoint (IP, Port,
 * StationNO) and for a serial port (PortName, BaudRate, Parity, DataBits, StopBits).
 */
namespace RedisService.DeviceItem
{
    public class DeviceParameter
    {
        public string Name { get; set; }
        public int Model { get; set; }
        public int Protocol { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public int StationNO { get; set; }
        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int Parity { get; set; }
        public int DataBits { get; set; }
        public int StopBits { get; set; }
        public int PlcModel { get; set; }
    }
}
