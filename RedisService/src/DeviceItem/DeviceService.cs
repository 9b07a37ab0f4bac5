/*
 * Plain data holders describing a server by database index, name and IP, with named groups that
 * each hold a list of Device entries.
 */
using System.Collections.Generic;

namespace RedisService.DeviceItem
{
    //服务器
    public class DeviceService
    {
        public int DBIndex { get; set; }
        public string Name { get; set; }
        public string IP { get; set; }
        public List<Group> Groups { get; set; }
    }

    //分组
    public class Group
    {
        public string Name { get; set; }
        public int Num { get; set; }
        public List<Device> Devices { get; set; }
    }


}
