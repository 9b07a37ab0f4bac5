using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ModbusTCP
{
    /// <summary>
    /// Modbus 服务端的四个数据表与端口, 首次使用时由程序目录下 XML\ModbusTCP.xml 装载:
    /// &lt;ModbusTCP Port="502"&gt;&lt;InputReg&gt;&lt;IOModel Title="TankStock01" IOAddress="0" DataType="DINT" /&gt;...
    /// (表: CoilStatus, InputStatus, HoldingReg, InputReg; 无此文件时四表为空, 端口 502)
    /// </summary>
    public static class RealTimeValueClass
    {
        public static readonly int Port;
        public static readonly BindingList<IOModel> blCoilStatus;
        public static readonly BindingList<IOModel> blInputStatus;
        public static readonly BindingList<IOModel> blHoldingReg;
        public static readonly BindingList<IOModel> blInputReg;

        static RealTimeValueClass()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "ModbusTCP.xml");
            XElement root = File.Exists(path) ? XDocument.Load(path).Root : new XElement("ModbusTCP");
            Port = (int?)root.Attribute("Port") ?? 502;
            blCoilStatus = Load(root, "CoilStatus");
            blInputStatus = Load(root, "InputStatus");
            blHoldingReg = Load(root, "HoldingReg");
            blInputReg = Load(root, "InputReg");
        }

        private static BindingList<IOModel> Load(XElement root, string table)
        {
            return new BindingList<IOModel>(root.Elements(table).Elements("IOModel")
                .Select(e => new IOModel((string)e.Attribute("Title"), (string)e.Attribute("IOAddress"), (string)e.Attribute("DataType") ?? "INT")).ToList());
        }
    }
}
