using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;

namespace MIMETIA.Modbus
{
    /// <summary>
    /// Modbus 设备服务: reads the device and its nodes from SubView.xml, the run/log flags from
    /// ZJConf.ini, and starts the Operation class of the DeviceType.
    /// </summary>
    public class SubServer : MIMETIA.Interface.SubServer, IDisposable
    {
        public Device DeviceItem;

        readonly Dictionary<char, int> dicFormat = new Dictionary<char, int>();

        Operation operationModbus;
        Thread thread;
        Thread threadLog;

        public SubServer(Device DeviceItem)
        {
            this.DeviceItem = DeviceItem;
            dicFormat.Add('A', 0); dicFormat.Add('B', 1); dicFormat.Add('C', 2); dicFormat.Add('D', 3);
            //  获取配置
            GetDevice();

            //设备操作
            thread = new Thread(new ThreadStart(DeviceOperation));
            thread.Start();

            threadLog = new Thread(new ThreadStart(LogOperation));
            threadLog.Start();
        }

        private bool LogRun = true;
        /// <summary>
        /// 日志操作: ZJConf.ini [DeviceOperationFlag] DeviceNo=flag0,...,flag9 (0 run, 1 log), every 5 s
        /// </summary>
        void LogOperation()
        {
            while (LogRun)
            {
                try
                {
                    string Path = FilesOperation.AssemblyDirectory + "\\ZJConf.ini";
                    string[] strs = INIHelper.Read("DeviceOperationFlag", DeviceItem.DeviceNo.ToString(), Path).Split(',');
                    if (DeviceItem.OperationFlag.Count() > 1 && strs.Count() == 10)
                    {
                        DeviceItem.OperationFlag[0] = strs[0] == "1";
                        DeviceItem.OperationFlag[1] = strs[1] == "1";
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.Modbus);
                }
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 设备操作: 2 RTU (串口), 23 IND131, 24 CS800/D700, the others Modbus TCP
        /// </summary>
        void DeviceOperation()
        {
            try
            {
                switch (DeviceItem.DeviceType)
                {
                    case 2:
                        operationModbus = new OperationRtu(DeviceItem);
                        break;
                    case 23:
                        operationModbus = new Operation_IND131_TimeOutNew(DeviceItem);
                        break;
                    case 24:
                        operationModbus = new Operation_CS800_D700_TimeOutNew(DeviceItem);
                        break;
                    default:
                        operationModbus = new OperationASCII(DeviceItem);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Modbus);
            }
        }

        /// <summary>
        /// 获取设备: the Device element of DeviceNo and its nodes (Address 0xxxx coils, 1xxxx inputs,
        /// 3xxxx input registers, 4xxxx holding registers)
        /// </summary>
        public void GetDevice()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;//忽略文档里面的注释
                using (XmlReader reader = XmlReader.Create(FilesOperation.AssemblyDirectory + "\\SubView.xml", settings))
                {
                    doc.Load(reader);
                }
                DeviceItem.SubItems = new ConcurrentBag<MIMETIA.Interface.ISubNode>();
                DeviceItem.Items = new List<MIMETIA.Interface.ISubNode>();
                DeviceItem.SystemItems = new ConcurrentBag<MIMETIA.Interface.ISubNode>();

                foreach (XmlElement xe in doc.DocumentElement.GetElementsByTagName("Device"))
                {
                    if (xe.GetAttributeNode("DeviceNo") == null || Byte.Parse(xe.GetAttribute("DeviceNo")) != DeviceItem.DeviceNo)
                        continue;
                    if (xe.GetAttributeNode("RemoteIP") != null)
                        DeviceItem.RemoteIP = xe.GetAttribute("RemoteIP");
                    if (xe.GetAttributeNode("SerialPort") != null)
                        DeviceItem.SerialPort = xe.GetAttribute("SerialPort").Split(',');
                    if (xe.GetAttributeNode("RemotePort") != null)
                        DeviceItem.RemotePort = int.Parse(xe.GetAttribute("RemotePort"));
                    if (xe.GetAttributeNode("Delay") != null)
                        DeviceItem.Delay = int.Parse(xe.GetAttribute("Delay"));
                    if (xe.GetAttributeNode("StationNo") != null)
                        DeviceItem.StationNo = Byte.Parse(xe.GetAttribute("StationNo"));
                    if (xe.GetAttributeNode("ScanRate") != null)
                        DeviceItem.ScanRate = int.Parse(xe.GetAttribute("ScanRate"));
                    if (xe.GetAttributeNode("RequestTimeout") != null)
                        DeviceItem.RequestTimeout = int.Parse(xe.GetAttribute("RequestTimeout"));
                    if (xe.GetAttributeNode("TimeOut") != null)
                        DeviceItem.Timeout = int.Parse(xe.GetAttribute("TimeOut"));
                    if (xe.GetAttributeNode("CoilLength") != null)
                        DeviceItem.CoilLength = ushort.Parse(xe.GetAttribute("CoilLength"));
                    if (xe.GetAttributeNode("RegsiterLength") != null)
                        DeviceItem.RegsiterLength = ushort.Parse(xe.GetAttribute("RegsiterLength"));
                    // Format: 4 letters A-D, the byte positions of a 32-bit value
                    string datef = xe.GetAttribute("Format");
                    if (datef.Length == 4)
                    {
                        DeviceItem.Format = new int[4] { 0, 1, 2, 3 };
                        for (int m = 0; m < 4; m++)
                        {
                            if (dicFormat.ContainsKey(datef[m]))
                                DeviceItem.Format[m] = dicFormat[datef[m]];
                        }
                    }

                    foreach (XmlElement xe1 in xe.ChildNodes.OfType<XmlElement>())
                    {
                        Node node = new Node();
                        if (xe1.GetAttributeNode("NodeId") != null)
                            node.NodeId = UInt32.Parse(xe1.GetAttribute("NodeId"));
                        if (xe1.GetAttributeNode("DataType") != null)
                            node.DataType = (TypeCode)int.Parse(xe1.GetAttribute("DataType"));
                        if (xe1.GetAttributeNode("StationNo") != null)
                            node.StationNo = byte.Parse(xe1.GetAttribute("StationNo"));
                        node.Address = xe1.GetAttribute("Address");
                        int SN;
                        if (!int.TryParse(node.Address, out SN) || SN < 0 || (SN >= 20000 && SN < 30000) || SN >= 50000)
                            continue;
                        if (SN < 10000)
                            node.SoftElement = SoftElementEnum.CoilStatus;
                        else if (SN < 20000)
                            node.SoftElement = SoftElementEnum.InputStatus;
                        else if (SN < 40000)
                            node.SoftElement = SoftElementEnum.InputRegister;
                        else
                            node.SoftElement = SoftElementEnum.HoldingRegister;
                        node.AddressNumber = SN % 10000;
                        DeviceItem.SubItems.Add(node);
                        DeviceItem.Items.Add(node);
                    }
                    break;
                }
                // 系统参数
                for (ushort i = 65501; i < 65530; i++)
                {
                    DeviceItem.SystemItems.Add(new Node { DataType = TypeCode.Boolean, NodeId = i });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Modbus);
            }
        }

        /// <summary>
        /// 关闭采集设备
        /// </summary>
        public void Dispose()
        {
            try
            {
                LogRun = false;
                if (operationModbus != null)
                {
                    operationModbus.Dispose();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Modbus);
            }
        }
    }
}
