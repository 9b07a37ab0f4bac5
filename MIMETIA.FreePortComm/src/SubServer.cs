/*
 * Loads one device's settings and point list from SubView.xml into the shared Device object, then
 * starts two background threads. One builds the OperationStandard that works the device; the other
 * polls ZJConf.ini every five seconds and copies this device number's first two operation flags
 * onto DeviceItem. The constructor fixes the order: the letter table is filled, GetDevice parses
 * the configuration, and only then do the threads start, so the operation object is built from an
 * already configured device. Dispose stops the polling, aborts threads still running and disposes
 * the operation object if one exists.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Xml.Schema;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.Helper;

namespace MIMETIA.FreePortComm
{
    public class SubServer : MIMETIA.Interface.SubServer, IDisposable
    {
        /// <summary>
        /// Shared state: GetDevice fills it, the operation object is built from it, and the polling
        /// thread keeps rewriting its OperationFlag entries.
        /// </summary>
        public Device DeviceItem;

        /// <summary>
        /// 序号-实时数据通知
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Maps each Format letter to an index from 0 to 3; it must be filled before GetDevice
        /// runs, and any letter outside A to D is absent, so that slot keeps its default.
        /// </summary>
        readonly Dictionary<char, int> dicFormat = new Dictionary<char, int>();

        /// <summary>
        /// Set on the device thread, so it stays null until OperationStandard's constructor
        /// returns, and stays null for good if that constructor throws.
        /// </summary>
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
            ThreadStart start = new ThreadStart(DeviceOperation);
            // Runs DeviceOperation, which ends as soon as the operation object is built or its
            // construction fails.
            thread = new Thread(start);
            thread.Start();

            ThreadStart startLog = new ThreadStart(LogOperation);
            threadLog = new Thread(startLog);
            threadLog.Start();
        }

        /// <summary>
        /// Cleared by Dispose so the polling loop ends after its current sleep.
        /// </summary>
        private bool LogRun = true;
        /// <summary>
        /// 日志操作
        /// </summary>
        void LogOperation()
        {
            try
            {
                while (LogRun)
                {
                    try
                    {
                        // The file is read again on every pass, so edits take effect within about
                        // five seconds without a restart.
                        string Path = FilesOperation.AssemblyDirectory + "\\ZJConf.ini";
                        string value = INIHelper.Read("DeviceOperationFlag", DeviceItem.DeviceNo.ToString(), Path);
                        string[] strs = value.Split(',');
                        // Flags are copied only when the value has exactly ten comma-separated
                        // parts, and only "1" counts as true: "1,0,0,0,0,0,0,0,0,0" sets flag 0
                        // true and flag 1 false, while a nine-part value changes nothing.
                        if (DeviceItem.OperationFlag.Count() > 0 && strs.Count() == 10)
                        {
                            DeviceItem.OperationFlag[0] = strs[0] == "1";
                        }
                        if (DeviceItem.OperationFlag.Count() > 1 && strs.Count() == 10)
                        {
                            DeviceItem.OperationFlag[1] = strs[1] == "1";
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in one pass is logged and polling continues.
                        MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Custom);
                    }
                    Thread.Sleep(5000);
                }
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Custom);
            }
        }

        /// <summary>
        /// 设备操作
        /// </summary>
        void DeviceOperation()
        {
            try
            {
                // Any exception from building the operation object is logged here, and
                // operationModbus stays null.
                operationModbus = new OperationStandard(DeviceItem);
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Custom);
            }
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        public void GetDevice()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;//忽略文档里面的注释 
                // Skipping comments matters below: every child of a Device element is cast to
                // XmlElement, and a comment child would make that cast throw and abort the whole
                // parse.
                XmlReader reader = XmlReader.Create(FilesOperation.AssemblyDirectory + "\\SubView.xml", settings);
                doc.Load(reader);

                XmlElement root = doc.DocumentElement;
                XmlNodeList list = root.GetElementsByTagName("Device");
                reader.Close();
                // The three collections are replaced on each call, so a second GetDevice discards
                // earlier nodes instead of appending to them.
                DeviceItem.SubItems = new ConcurrentBag<MIMETIA.Interface.ISubNode>();
                DeviceItem.Items = new List<MIMETIA.Interface.ISubNode>();
                DeviceItem.SystemItems = new ConcurrentBag<MIMETIA.Interface.ISubNode>();

                Node node;
                foreach (XmlNode item in list)
                {
                    XmlElement xe = (XmlElement)item;
                    // Device elements without DeviceNo are skipped; a DeviceNo that is not a byte
                    // makes Byte.Parse throw, which ends the parse at the catch below.
                    if (xe.GetAttributeNode("DeviceNo") != null)
                    {
                        Byte deviceNo = Byte.Parse(xe.GetAttribute("DeviceNo"));
                        // Only the first matching Device is read, and the break after its children
                        // ends the search. Each attribute is optional and leaves the current
                        // DeviceItem value when absent, but a present value that fails to parse
                        // throws.
                        if (deviceNo == DeviceItem.DeviceNo)
                        {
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

                            // Format must be exactly four characters. Each one maps through
                            // dicFormat, so "CDAB" gives {2, 3, 0, 1}, and an unknown letter keeps
                            // its slot's own index, so "CDAX" gives {2, 3, 0, 3}.
                            if (xe.GetAttributeNode("Format") != null &&xe.GetAttribute("Format") != null && xe.GetAttribute("Format").Length == 4)
                            {
                                string datef = xe.GetAttribute("Format");
                                DeviceItem.Format = new int[4] { 0, 1, 2, 3 };
                                for (int m = 0; m < DeviceItem.Format.Length; m++)
                                {
                                    if (dicFormat.ContainsKey(datef[m]))
                                    {
                                        DeviceItem.Format[m] = dicFormat[datef[m]];
                                    }
                                }
                            }

                            XmlNodeList xnl = ((XmlElement)item).ChildNodes;
                            foreach (XmlNode item1 in xnl)
                            {
                                // A fresh Node per child; it is added to both lists only when its
                                // Address is an integer in a mapped band.
                                node = new Node();
                                XmlElement xe1 = (XmlElement)item1;
                                if (xe1.GetAttributeNode("NodeId") != null)
                                {
                                    node.NodeId = UInt32.Parse(xe1.GetAttribute("NodeId"));
                                }
                                if (xe1.GetAttributeNode("DataType") != null)
                                {
                                    node.DataType = (TypeCode)int.Parse(xe1.GetAttribute("DataType"));
                                }
                                if (xe1.GetAttributeNode("StationNo") != null)
                                {
                                    node.StationNo = byte.Parse(xe1.GetAttribute("StationNo"));
                                }
                                if (xe1.GetAttributeNode("Address") != null)
                                {
                                    node.Address = xe1.GetAttribute("Address");
                                    int SN = 0;
                                    bool tryres = int.TryParse(node.Address, out SN);
                                    if (tryres)
                                    {
                                        // The decimal address picks the area by its ten-thousands
                                        // band and keeps the offset within it: below 10000 is
                                        // CoilStatus unchanged, 10000–19999 InputStatus,
                                        // 30000–39999 InputRegister and 40000–49999
                                        // HoldingRegister. So "40005" becomes HoldingRegister 5
                                        // and "10003" becomes InputStatus 3.
                                        if (SN < 0x2710)
                                        {
                                            node.SoftElement = SoftElementEnum.CoilStatus;
                                            node.AddressNumber = SN;
                                            DeviceItem.SubItems.Add(node);
                                            DeviceItem.Items.Add(node);
                                        }
                                        else if (SN < 0x4e20)
                                        {
                                            node.SoftElement = SoftElementEnum.InputStatus;
                                            node.AddressNumber = SN - 0x2710;
                                            DeviceItem.SubItems.Add(node);
                                            DeviceItem.Items.Add(node);
                                        }
                                        else if (SN < 0x7530)
                                        {
                                            // Addresses 20000–29999 are skipped; addresses of
                                            // 50000 or more match no branch and are not added
                                            // either.
                                            continue;
                                        }
                                        else if (SN < 0x9c40)
                                        {
                                            node.SoftElement = SoftElementEnum.InputRegister;
                                            node.AddressNumber = SN - 0x7530;
                                            DeviceItem.SubItems.Add(node);
                                            DeviceItem.Items.Add(node);
                                        }
                                        else if (SN < 0xc350)
                                        {
                                            node.SoftElement = SoftElementEnum.HoldingRegister;
                                            node.AddressNumber = SN - 0x9c40;
                                            DeviceItem.SubItems.Add(node);
                                            DeviceItem.Items.Add(node);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                /// 系统参数
                for (ushort i = 65501; i < 65530; i++)
                {
                    DeviceItem.SystemItems.Add(new Node
                    {
                        DataType = TypeCode.Boolean,
                        NodeId = i,
                    });
                }
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Custom);
            }
        }

        /// <summary>
        /// 关闭采集设备
        /// </summary>
        public void Dispose()
        {
            try
            {
                // The flag is cleared first, so a polling thread that is sleeping, and therefore
                // not Running and not aborted, ends by itself after its sleep.
                LogRun = false;
                if (threadLog != null && threadLog.ThreadState == ThreadState.Running)
                {
                    threadLog.Abort();
                }
                // The device thread ends once the operation object is built, so it is aborted only
                // while that construction is still running.
                if (thread != null && thread.ThreadState == ThreadState.Running)
                {
                    thread.Abort();
                }
                // Null when construction failed or has not finished; in that case nothing is
                // disposed.
                if (operationModbus != null)
                {
                    operationModbus.Dispose();
                }
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Custom);
            }
        }
    }
}
