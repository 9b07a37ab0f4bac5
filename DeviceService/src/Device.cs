using System.Collections.Generic;

namespace DeviceService.Device
{
    /// <summary>
    /// PLC 点位
    /// </summary>
    public class Device
    {
        public string IO_Address { get; set; }
        public int Length { get; set; }
        public int Step { get; set; }
        public int Byte { get; set; }
        public int DataType { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// 点位分组
    /// </summary>
    public class Group
    {
        public string Name { get; set; }
        public List<Device> listDevices { get; set; }
    }
}
