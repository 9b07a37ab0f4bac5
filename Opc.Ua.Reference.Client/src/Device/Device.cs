using System.Collections.Generic;
using System.Xml.Serialization;

namespace Opc.Ua.Reference.Client.Device
{
    /// <summary>
    /// 服务端点: OPC UA 为 url; ZJ 协议为 SubView.xml 中的 DeviceNo
    /// </summary>
    public class Server
    {
        public string url { get; set; }
        public byte DeviceNo { get; set; }
    }

    /// <summary>
    /// 信号 (节点) 及其读写结果 (Name, Type, Value, DecimalDigit, ClientHandle, ResultID 见 DriverServiceEx.Device.Item);
    /// XML 中的类型名为 ZJItem (与 DriverServiceEx 的 Item 区分)
    /// </summary>
    [XmlType("ZJItem")]
    public class Item : DriverServiceEx.Device.Item
    {
        /// <summary>
        /// OPC UA: "ns=2;s=..."; ZJ: SubView.xml 中的 NodeId
        /// </summary>
        public string NodeId { get; set; }
        public int ServerHandle { get; set; }
        public string LanguageCode { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public int Byte { get; set; }
        public string StatusCode { get; set; }
        public byte StationNo { get; set; }
        public long WritePriority { get; set; }
        public int SamplingInterval { get; set; }
    }

    /// <summary>
    /// 一次读写请求中的节点值
    /// </summary>
    public class NodeValue : Item
    {
        /// <summary>
        /// 设备已完成该节点的读写
        /// </summary>
        public bool IsOperation { get; set; }
    }

    /// <summary>
    /// 信号组
    /// </summary>
    public class Group
    {
        public string Name { get; set; }
        public List<Item> Items { get; set; }
    }
}
