using System.Collections.Generic;
using System.Xml.Serialization;
using AutoScale.Business.Converts;
using OPC.MicroScale.Business.CustomModel;

namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// PLC 点位 (字段同 DeviceService 的 Device; XML 类型名与之区分, 元素名仍为 Device)
    /// </summary>
    [XmlType("SystemClassDevice")]
    public class Device : global::DeviceService.Device.Device
    {
        /// <summary>语言表的 ControlName (frm_SystemConfig 的 IO 名称)</summary>
        public string LanguageCode { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// 点位分组
    /// </summary>
    public class Group
    {
        public string Name { get; set; }
        [XmlArrayItem("Device")]
        public List<Device> listDevices { get; set; }
    }

    /// <summary>
    /// 一台 PLC (工站) 及其分组
    /// </summary>
    public class DeviceService
    {
        public string Name { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string StationNo { get; set; }
        public List<Group> listGroups { get; set; }
    }

    /// <summary>
    /// 设备配置文件 XML\DeviceService.xml 的内容
    /// </summary>
    public class DeviceXml
    {
        public List<DeviceService> DeviceServices { get; set; } = new List<DeviceService>();
        public List<PrintBarcode> PrintBarcodes { get; set; } = new List<PrintBarcode>();
        public List<WordCodeGroupModel> WordCodeGroups { get; set; } = new List<WordCodeGroupModel>();
    }

    /// <summary>
    /// 载入程序目录下 XML\DeviceService.xml: 各工站的 PLC 点位, 各工站的标签打印, 配置画面的多语言词组
    /// </summary>
    public static class LoadDeviceXml
    {
        public static List<DeviceService> listDeviceServices = new List<DeviceService>();
        public static List<PrintBarcode> printBarcodes = new List<PrintBarcode>();
        public static List<WordCodeGroupModel> listWordCodeGroupModels = new List<WordCodeGroupModel>();

        public static void InitDevice()
        {
            DeviceXml deviceXml = XMLConvert.XMLFileConvertClass<DeviceXml>(global::Common.FilesOperation.AssemblyDirectory + "\\XML\\DeviceService.xml");
            listDeviceServices = deviceXml.DeviceServices;
            printBarcodes = deviceXml.PrintBarcodes;
            listWordCodeGroupModels = deviceXml.WordCodeGroups;
        }
    }
}
