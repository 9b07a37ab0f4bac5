/*
 * Holds one device entry's settings and its current value as plain settable properties with no
 * logic of its own, plus a read/write status taken from OperationEnum.
 */
using RedisService.Redis;
using System;

namespace RedisService.DeviceItem
{
    public class Device
    {
        public String Name { get; set; }
        public String Key { get; set; }
        public int ClientHandle { get; set; }
        public Boolean RealTime { get; set; }
        public int DecimalDigit { get; set; }
        public Boolean SystemFlag { get; set; }
        public int DataType { get; set; }
        public String Address { get; set; }
        public String ComCode { get; set; }
        public int ComAddr { get; set; }
        public String PLCAddr { get; set; }
        public String Value { get; set; }
        public int ReadMillisecond { get; set; }
        public int WriteMillisecond { get; set; }
        public String Type { get; set; }
        public String LanguageCode { get; set; }
        public String Description { get; set; }

        /// <summary>
        /// Until something assigns it, this is OperationEnum.Default, because an enum property
        /// starts at zero.
        /// </summary>
        public OperationEnum ResultID { get; set; } 
    }
}
