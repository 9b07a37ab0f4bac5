/*
 * Plain data holders: a string key with a list of address entries, each carrying IP, port, type,
 * station and length, all kept as strings.
 */
using System.Collections.Generic;

namespace RedisService.DeviceItem
{
    //地址格式設定
    public class DevicePort
    {
        public string Key { get; set; }
        public List<DevicePortParameter> DevicePortParameters { get; set; }
    }

    public class DevicePortParameter
    {
        public string IP { get; set; }
        public string Port { get; set; }
        public string Type { get; set; }
        public string Station { get; set; }
        public string Length { get; set; }
    }
}
