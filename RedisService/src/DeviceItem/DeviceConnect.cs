/*
 * Pairs an integer key with the DeviceParameter settings of one device connection.
 */
namespace RedisService.DeviceItem
{
    public class DeviceConnect
    {
        public int Key { get; set; }
        public DeviceParameter DeviceParameters { get; set; }
    }
}
