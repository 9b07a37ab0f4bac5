using System.Collections.Generic;
namespace ModbusInterface
{
    /// <summary>
    /// DeviceServiceModel对象
    /// 结构说明:装载统一服务通讯参数，统一服务名称，服务设备分组信息
    /// </summary>
    public class DeviceServiceModel
    { 
        /// <summary>
        /// PLC IP 地址
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// PLC IP 端口
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// PLC网口站号
        /// </summary>
        public string StationNo { get; set; }
        /// <summary>
        /// PLC名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 扫描分组
        /// </summary>
        public List<DeviceGroupModel> ListDeviceGroup { get; set; }
    }

    /// <summary>
    ///  DeviceGroupModel 对象
    ///  结构说明:统一服务单选扫描分组
    /// </summary>
    public class DeviceGroupModel
    {
        /// <summary>
        /// 分组名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// PLC地址起始区域
        /// </summary>
        public string IO_Address { get; set; }
        /// <summary>
        /// Length is passed as the number of points to read from IO_Address when this group is
        /// polled, and stays 0 if the configuration never sets it. An IOType of "M" selects the M
        /// command; any other value, null included, reads D. Each ListDevice entry is found by
        /// comparing its IO_Address with the keys of the read reply, so the strings must match
        /// exactly.
        /// </summary>
        private int _Length = 0;
        /// <summary>
        /// PLC地址长度
        /// </summary>
        public int Length { get { return _Length; } set { _Length = value; } }
        /// <summary>
        /// 扫描方式(自动 或者 trigger special)
        /// </summary>
        public string ScanType { get; set; }
        /// <summary>
        /// 装载的PLC地址类型
        /// </summary>
        public string IOType { get; set; }
        /// <summary>
        /// 组件下具体的PLC Item节点
        /// </summary>
        public List<DeviceModel> ListDevice { get; set; }
        
    }
    /// <summary>
    /// DeviceModel 对象
    /// 结构说明:分组下的具体一条PLC地址对象
    /// </summary>
    public class DeviceModel
    {
        /// <summary>
        /// PLC地址
        /// </summary>
        public string IO_Address { get; set; }
        /// <summary>
        /// 映射到Modbus TCP server 中的地址
        /// </summary>
        public string ModbusAddress { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 计量单位的小数位数
        /// </summary>
        public int Decimals { get; set; }
        /// <summary>
        /// 功能码
        /// </summary>
        public string FunctionCode { get; set; }
        /// <summary>
        /// PLC控件名称
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// OPC ClientHandle 对象
        /// </summary>
        public string ClientHandle { get; set; }
    }
}
