/*
 * Loads PLC and other field devices from SubView.xml and creates a protocol-specific device and
 * sub server for each one. Each Device element's DeviceType chooses the Fatek, Modbus, free-port,
 * Mitsubishi, Siemens or real-time classes, or starts a TCP slave instead. Every loaded device
 * starts with OperationFlag[0] set, and a matching "1,0,…" entry is written to ZJConf.ini. Dispose
 * later clears that flag on every device and disposes every sub server; GetDevice itself calls
 * Dispose when the first real-time configuration item is true. Errors are logged rather than
 * thrown, so construction never fails, but it may leave only some devices loaded.
 */
using Opc.Ua.Reference.Client.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MIMETIA.Interface;
using Opc.Ua.Reference.Client.Log;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using System.Xml;
using System.IO;
using MIMETIA.FreePortComm;
using MIMETIA.Mitsubishi;
using MIMETIA.Siemens;
using Opc.Ua.Reference.Client.Config;
using MIMETIA.RealTime;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// ZJ协议回调过程服务器
    /// </summary>
    internal class ZJCallBackResult
    {
        /// <summary>
        /// Pairs a request handle with the device and the node/value pairs it concerns.
        /// </summary>
        internal object requestHandle { get; set; }
        internal ISubDevice ZJDecice { get; set; }
        internal List<KeyValuePair<ISubNode, NodeValue>> Nodes { get; set; }
        public ZJCallBackResult()
        {
        }
    }

    /// <summary>
    /// ZJ协议配置
    /// </summary>
    public class ZJConfig : IOpcuaConfig, IDisposable
    {
        /// <summary>
        /// Devices in the order their elements appear in the XML; Dispose walks this list to clear
        /// their run flags.
        /// </summary>
        internal List<ISubDevice> subDevices = new List<ISubDevice>();
        /// <summary>
        /// Holds one sub server per device in subDevices, added at the same time; Dispose disposes
        /// each one.
        /// </summary>
        private List<MIMETIA.Interface.SubServer> subServers = new List<MIMETIA.Interface.SubServer>();
        public ZJConfig()
        {
            // With no server given, every Device element in the XML is loaded.
            GetDevice();
        }
        public ZJConfig(Server server)
        {
            // Loads only the element whose DeviceNo equals server.DeviceNo.
            GetDevice(server.DeviceNo);
        }
        /// <summary>
        /// 获取设备
        /// </summary>
        /// <param name="DeviceIndex">设备Index从1开始；等于0是获取所有设备</param>
        public void GetDevice(int DeviceIndex = 0)
        {
            // The whole load sits in one try, so the first exception ends it; devices added before
            // that point stay in both lists.
            try
            {
                // INI file where each loaded device's operation flags are recorded.
                string DeviceOperationPath = FilesOperation.AssemblyDirectory + "\\ZJConf.ini";
                XmlDocument doc = new XmlDocument();
                //导入XML文件
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;    //忽略文档里面的注释
                // Comments are ignored, so commented-out Device elements are not loaded.
                XmlReader reader = XmlReader.Create(FilesOperation.AssemblyDirectory + "\\SubView.xml", settings);
                doc.Load(reader);
                //获取根节点
                XmlElement root = doc.DocumentElement;
                //通过标签获取子节点
                XmlNodeList Devices = root.GetElementsByTagName("Device");
                // Closing the reader after Load is fine because the node list is backed by the
                // in-memory document.
                reader.Close();
                foreach (XmlNode Device in Devices)
                {
                    XmlElement DeviceElement = (XmlElement)Device;
                    // Elements without a DeviceType attribute are skipped.
                    if (DeviceElement.GetAttributeNode("DeviceType") != null)
                    {
                        int DeviceType = int.Parse(DeviceElement.GetAttribute("DeviceType"));
                        // DeviceNo must parse as a byte from 0 to 255; anything else throws and
                        // aborts the remaining devices.
                        byte iDeviceNo = byte.Parse(DeviceElement.GetAttribute("DeviceNo"));
                        // For example, DeviceIndex 0 loads every element, while DeviceIndex 3
                        // loads only elements with DeviceNo 3. Several elements sharing that
                        // number are all loaded.
                        if (DeviceIndex == 0 || DeviceIndex == iDeviceNo)
                        {
                            // A DeviceType that matches no case is skipped with no log and no INI
                            // entry.
                            switch (DeviceType)
                            {
                                case 0://FATEK FB/FC系列
                                    {
                                        var _Device = new MIMETIA.Fatek.Device();
                                        // Ten flags: index 0 true is the running flag that Dispose
                                        // clears, and index 1 starts false. This matches the INI
                                        // value written below.
                                        _Device.OperationFlag = new bool[10];
                                        _Device.OperationFlag[0] = true;
                                        _Device.OperationFlag[1] = false;
                                        _Device.DeviceType = DeviceType;
                                        // Each device gets its own lock object for its operations.
                                        _Device.lockAOperation = new object();
                                        if (DeviceElement.GetAttributeNode("Name") != null) _Device.Name = DeviceElement.GetAttribute("Name");
                                        // Re-reads the same attribute already parsed into
                                        // iDeviceNo.
                                        if (DeviceElement.GetAttributeNode("DeviceNo") != null) _Device.DeviceNo = byte.Parse(DeviceElement.GetAttribute("DeviceNo"));

                                        // The sub server wraps this device; both go into the lists
                                        // together so that Dispose reaches both.
                                        var SubServer = new MIMETIA.Fatek.SubServer(_Device);
                                        subServers.Add(SubServer);
                                        subDevices.Add(_Device);
                                        // Key is the device number under section
                                        // DeviceOperationFlag; a later element with the same
                                        // number overwrites the entry.
                                        INIHelper.Write("DeviceOperationFlag", iDeviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", DeviceOperationPath);
                                    }
                                    break;
                                case 1://标准Modbus TCP
                                case 2://标准Modbus RTU 1客户端从机寄存器手动写入
                                case 3://标准Modbus ASCII
                                case 4://标准Modbus RTU Tcp
                                case 5://标准Modbus RTU Tcp 2为服务器（从机）手动写入
                                case 6://标准Modbus RTU Tcp 2为服务器（从机）自动加密寄存器
                                case 21://标准Modbus RTU Tcp 21为服务器（从机）仿物理寄存器值, 测试写入用，不是真正的物理寄存器值
                                case 22://标准Modbus RTU Tcp 22为服务器（从机）自动定周期累加
                                case 23:
                                case 24:
                                case 25:
                                    {
                                        // Every Modbus variant shares one device and sub server
                                        // class; the stored DeviceType keeps the variant available
                                        // to that code.
                                        var _Device = new MIMETIA.Modbus.Device();
                                        _Device.OperationFlag = new bool[10];
                                        _Device.OperationFlag[0] = true;
                                        _Device.OperationFlag[1] = false;
                                        _Device.DeviceType = DeviceType;
                                        _Device.lockAOperation = new object();
                                        if (DeviceElement.GetAttributeNode("Name") != null) _Device.Name = DeviceElement.GetAttribute("Name");
                                        if (DeviceElement.GetAttributeNode("DeviceNo") != null) _Device.DeviceNo = byte.Parse(DeviceElement.GetAttribute("DeviceNo"));

                                        var SubServer = new MIMETIA.Modbus.SubServer(_Device);
                                        subServers.Add(SubServer);
                                        subDevices.Add(_Device);
                                        INIHelper.Write("DeviceOperationFlag", iDeviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", DeviceOperationPath);
                                    }
                                    break;
                                case 31://ZJ实验室建立的模拟设备
                                    {
                                        // Type 31 only starts the TCP slave. It adds nothing to
                                        // the lists and writes no INI entry, so Dispose does not
                                        // reach it.
                                        TcpSlaveRun.Run();
                                    }
                                    break;
                                case 32://自由接口
                                    {
                                        // Free-port devices follow the same setup pattern with
                                        // their own sub server.
                                        var _Device = new MIMETIA.FreePortComm.Device();
                                        _Device.OperationFlag = new bool[10];
                                        _Device.OperationFlag[0] = true;
                                        _Device.OperationFlag[1] = false;
                                        _Device.DeviceType = DeviceType;
                                        _Device.lockAOperation = new object();
                                        if (DeviceElement.GetAttributeNode("Name") != null) _Device.Name = DeviceElement.GetAttribute("Name");
                                        if (DeviceElement.GetAttributeNode("DeviceNo") != null) _Device.DeviceNo = byte.Parse(DeviceElement.GetAttribute("DeviceNo"));

                                        var SubServer = new MIMETIA.FreePortComm.SubServer(_Device);
                                        subServers.Add(SubServer);
                                        subDevices.Add(_Device);
                                        INIHelper.Write("DeviceOperationFlag", iDeviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", DeviceOperationPath);
                                    }
                                    break;
                                case 41://三菱 It is MC protocol serial port or TCP port. specifies to use SLMP mode。>= Q 系列
                                    {
                                        var _Device = new MIMETIA.Mitsubishi.Device();
                                        _Device.OperationFlag = new bool[10];
                                        _Device.OperationFlag[0] = true;
                                        _Device.OperationFlag[1] = false;
                                        _Device.DeviceType = DeviceType;
                                        _Device.lockAOperation = new object();
                                        if (DeviceElement.GetAttributeNode("Name") != null) _Device.Name = DeviceElement.GetAttribute("Name");
                                        if (DeviceElement.GetAttributeNode("DeviceNo") != null) _Device.DeviceNo = byte.Parse(DeviceElement.GetAttribute("DeviceNo"));
                                        // Type 41 uses the SLMP sub server.
                                        var SubServer = new MIMETIA.Mitsubishi.SubServer_SLMP(_Device);
                                        subServers.Add(SubServer);
                                        subDevices.Add(_Device);
                                        INIHelper.Write("DeviceOperationFlag", iDeviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", DeviceOperationPath);
                                    }
                                    break;
                                case 42://三菱 <= FX系列
                                    {
                                        var _Device = new MIMETIA.Mitsubishi.Device();
                                        _Device.OperationFlag = new bool[10];
                                        _Device.OperationFlag[0] = true;
                                        _Device.OperationFlag[1] = false;
                                        _Device.DeviceType = DeviceType;
                                        _Device.lockAOperation = new object();
                                        if (DeviceElement.GetAttributeNode("Name") != null) _Device.Name = DeviceElement.GetAttribute("Name");
                                        if (DeviceElement.GetAttributeNode("DeviceNo") != null) _Device.DeviceNo = byte.Parse(DeviceElement.GetAttribute("DeviceNo"));
                                        // Type 42 uses the same Mitsubishi device class but the MC
                                        // sub server.
                                        var SubServer = new MIMETIA.Mitsubishi.SubServer_MC(_Device);
                                        subServers.Add(SubServer);
                                        subDevices.Add(_Device);
                                        INIHelper.Write("DeviceOperationFlag", iDeviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", DeviceOperationPath);
                                    }
                                    break;
                                case 51://西门子 S7-200SMART -1500 S7-300 S7-400
                                    {
                                        var _Device = new MIMETIA.Siemens.Device();
                                        _Device.OperationFlag = new bool[10];
                                        _Device.OperationFlag[0] = true;
                                        _Device.OperationFlag[1] = false;
                                        _Device.DeviceType = DeviceType;
                                        _Device.lockAOperation = new object();
                                        if (DeviceElement.GetAttributeNode("Name") != null) _Device.Name = DeviceElement.GetAttribute("Name");
                                        if (DeviceElement.GetAttributeNode("DeviceNo") != null) _Device.DeviceNo = byte.Parse(DeviceElement.GetAttribute("DeviceNo"));

                                        // Siemens devices are served through the Snap7 sub server.
                                        var SubServer = new MIMETIA.Siemens.SubServer_Snap7(_Device);
                                        subServers.Add(SubServer);
                                        subDevices.Add(_Device);
                                        INIHelper.Write("DeviceOperationFlag", iDeviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", DeviceOperationPath);
                                    }
                                    break;
                                case 10://对象数据,供上传实时数据
                                    {
                                        // Type 10 builds the real-time data device.
                                        var _Device = new MIMETIA.RealTime.Device();
                                        _Device.OperationFlag = new bool[10];
                                        _Device.OperationFlag[0] = true;
                                        _Device.OperationFlag[1] = false;
                                        _Device.DeviceType = DeviceType;
                                        _Device.lockAOperation = new object();
                                        if (DeviceElement.GetAttributeNode("Name") != null) _Device.Name = DeviceElement.GetAttribute("Name");
                                        if (DeviceElement.GetAttributeNode("DeviceNo") != null) _Device.DeviceNo = byte.Parse(DeviceElement.GetAttribute("DeviceNo"));

                                        var SubServer = new MIMETIA.RealTime.SubServer(_Device);
                                        subServers.Add(SubServer);
                                        subDevices.Add(_Device);
                                        INIHelper.Write("DeviceOperationFlag", iDeviceNo.ToString(), "1,0,0,0,0,0,0,0,0,0", DeviceOperationPath);
                                    }
                                    break;

                            }
                        }

                    }
                }

                // Runs after all devices are built. If the first real-time item's Value is true,
                // Dispose immediately clears every flag and disposes every sub server just
                // created. A Value that is not a bool throws here and is logged below.
                if (RealTimeConfig.RealTimeDevice.Items != null)
                {
                    var item = RealTimeConfig.RealTimeDevice.Items.FirstOrDefault();
                    if ((bool)item.Value == true)
                    {
                        Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers, including both constructors,
                // see no failure.
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // A failure on one item stops the rest of the release, and the exception is only
            // logged.
            try
            {
                foreach (var item in subDevices)
                {
                    // Arrays with no entries are skipped; every device built by GetDevice has ten.
                    if (item.OperationFlag.Count() > 0)
                    {
                        // Reverses the true set at load.
                        item.OperationFlag[0] = false;
                        Log.Log.GetIns().WriteReadmeLog(new ArrayList() { "item.OperationFlag:释放" }, Log.Log.LogType.Handshake, "Devices");
                    }
                }
                foreach (var item in subServers)
                {
                    // Sub servers are disposed only after every device flag has been cleared.
                    item.Dispose();
                    Log.Log.GetIns().WriteReadmeLog(new ArrayList() { "SubServer:释放" }, Log.Log.LogType.Handshake, "Devices");
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
    }
}
