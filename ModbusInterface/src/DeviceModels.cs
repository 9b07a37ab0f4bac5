using System.Collections.Generic;
using System.Xml.Serialization;
namespace ModbusInterface
{
    /// <summary>
    /// 统一服务列表: 程序目录下 XML\DeviceModels.xml (与 ModbusTCP.xml 同目录) 的根,
    /// 以 XmlSerializer 装载, ModbusTcpInf 取其中 Name 等于 DeviceServiceName 的一项
    /// </summary>
    [XmlRoot("DeviceModels")]
    public class DeviceModels : List<DeviceServiceModel>
    {
    }
}
