/*
 * Loads one device's settings and data nodes from SubView.xml, then starts two threads that share
 * DeviceItem. One thread only constructs OperationNewEx from the configured DeviceItem. The other
 * polls ZJConf.ini to refresh the first two OperationFlag entries. Dispose stops the polling loop
 * through LogRun, clears those flags, waits, then releases the threads and the operation object.
 */
using System;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using MIMETIA.Interface;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.SubEnum;

namespace MIMETIA.Fatek
{
    public class SubServer : MIMETIA.Interface.SubServer, IDisposable
    {
        public String ID { get; set; }
        public Device DeviceItem;

        /// <summary>
        /// 设备操作类
        /// </summary>
        OperationNewEx operationFatek;
        Thread thread;
        Thread threadLog;
        /// <summary>
        /// 是否要进行输出日志
        /// </summary>
        bool LogRun = true;
        int IntLogRun = 0;
        /// <summary>
        /// GetDevice runs synchronously before either thread starts, so OperationNewEx is built
        /// from a DeviceItem whose settings and SubItems are already parsed.
        /// </summary>
        public SubServer(Device DeviceItem)
        {
            this.DeviceItem = DeviceItem;
            GetDevice();
            // DeviceOperation takes an object, so this binds to ParameterizedThreadStart, and
            // Start() with no argument passes null.
            thread = new Thread(DeviceOperation);
            thread.Start();
            ThreadStart start = new ThreadStart(LogOperation);
            threadLog = new Thread(start);
            threadLog.Start();
        }
        /// <summary>
        /// Each pass sleeps ScanRate ms, and the INI is reread only every 100 passes. At the
        /// default 50 ms that is roughly every 5 s, plus read time.
        /// </summary>
        private void LogOperation()
        {
            try
            {
                while (LogRun)
                {
                    // The inner catch keeps the loop alive after a failure. Because IntLogRun is
                    // not reset when a read throws, it stays at 100 or more, and the read is
                    // retried on every following pass until it succeeds.
                    try
                    {
                        if (IntLogRun >= 100)
                        {
                            String ConfigFile = FilesOperation.AssemblyDirectory + "\\ZJConf.ini";
                            // The key is the device number as a decimal string under section
                            // DeviceOperationFlag, holding a comma list such as "1,0,...".
                            String LogOpration = INIHelper.Read("DeviceOperationFlag", DeviceItem.DeviceNo.ToString(), ConfigFile);
                            String[] LogOprations = LogOpration.Split(',');
                            // The line is applied only if it splits into exactly ten fields, and
                            // only the first two are used. Any value other than "1" clears the
                            // flag.
                            if ((DeviceItem.OperationFlag.Length > 0 && LogOprations.Length == 10))
                            {
                                DeviceItem.OperationFlag[0] = (LogOprations[0] == "1" ? true : false);
                            }
                            if ((DeviceItem.OperationFlag.Length > 1 && LogOprations.Length == 10))
                            {
                                DeviceItem.OperationFlag[1] = (LogOprations[1] == "1" ? true : false);
                            }

                            IntLogRun = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Device);
                    }
                    IntLogRun++;
                    Thread.Sleep(DeviceItem.ScanRate);
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Device);
            }
        }
        /// <summary>
        /// The thread body is only this constructor call; the result is kept in operationFatek so
        /// Dispose can release it.
        /// </summary>
        private void DeviceOperation(object obj)
        {
            operationFatek = new OperationNewEx(DeviceItem);
        }
        /// <summary>
        /// Finds the first Device element whose DeviceNo matches DeviceItem.DeviceNo, copies
        /// whichever attributes it has, and turns its children into nodes. The break stops the
        /// search after that first match. Any parse error jumps to the outer catch, so nodes added
        /// before it stay, and the Timestamp system node is skipped.
        /// </summary>
        public void GetDevice()
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();

                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;//忽略文档里面的注释
                XmlReader reader = XmlReader.Create(FilesOperation.AssemblyDirectory + "\\SubView.xml", settings);
                xmlDocument.Load(reader);
                XmlElement xmRoot = xmlDocument.DocumentElement;
                XmlNodeList xnDeviceList = xmRoot.GetElementsByTagName("Device");
                reader.Close();
                // The bags are recreated on every call, so calling GetDevice again replaces
                // earlier lists instead of appending to them.
                DeviceItem.SubItems = new ConcurrentBag<ISubNode>();
                DeviceItem.SystemItems = new ConcurrentBag<ISubNode>();
                foreach (XmlNode xmlNode in xnDeviceList)
                {
                    XmlElement xEDevice = (XmlElement)xmlNode;
                    if (xEDevice.GetAttributeNode("DeviceNo") != null)
                    {
                        // Byte.Parse throws for values outside 0–255 or for non-numeric text,
                        // which ends the whole load.
                        Byte DeviceNo = Byte.Parse(xEDevice.GetAttribute("DeviceNo"));
                        if (DeviceNo == DeviceItem.DeviceNo)
                        {
                            if (xEDevice.GetAttributeNode("RemoteIP") != null) DeviceItem.RemoteIP = xEDevice.GetAttribute("RemoteIP");
                            if (xEDevice.GetAttributeNode("RemotePort") != null) DeviceItem.RemotePort = Int32.Parse(xEDevice.GetAttribute("RemotePort"));
                            if (xEDevice.GetAttributeNode("StationNo") != null) DeviceItem.StationNo = Int32.Parse(xEDevice.GetAttribute("StationNo"));
                            if (xEDevice.GetAttributeNode("ScanRate") != null) DeviceItem.ScanRate = Int32.Parse(xEDevice.GetAttribute("ScanRate"));
                            if (xEDevice.GetAttributeNode("RequestTimeout") != null) DeviceItem.RequestTimeout = Int32.Parse(xEDevice.GetAttribute("RequestTimeout"));
                            // The attribute is spelled "TimeOut", unlike the property name.
                            if (xEDevice.GetAttributeNode("TimeOut") != null) DeviceItem.Timeout = Int32.Parse(xEDevice.GetAttribute("TimeOut"));
                            XmlNodeList xNodes = ((XmlElement)xmlNode).ChildNodes;
                            foreach (XmlNode xmlNodeItem in xNodes)
                            {
                                Node node = new Node();
                                // Comments are dropped by the reader settings, so children are
                                // cast straight to XmlElement; any other non-element child would
                                // throw here.
                                XmlElement xENode = (XmlElement)xmlNodeItem;
                                if (xENode.GetAttributeNode("NodeId") != null)
                                {
                                    node.NodeId = UInt32.Parse(xENode.GetAttribute("NodeId"));
                                }
                                if (xENode.GetAttributeNode("DataType") != null)
                                {
                                    node.DataType = (TypeCode)(int.Parse(xENode.GetAttribute("DataType")));
                                }
                                if (xENode.GetAttributeNode("Address") != null)
                                {
                                    node.Address = xENode.GetAttribute("Address");
                                    // Digits and uppercase letters are split apart. "D100" gives
                                    // AdrNum "100" and AdrChar "D"; "WM8" gives "8" and "WM".
                                    // Lowercase letters are discarded, and an address with no
                                    // digits makes int.Parse throw.
                                    String AdrNum = Regex.Replace(node.Address, @"[^0-9]+", "");
                                    String AdrChar = Regex.Replace(node.Address, @"[^A-Z]+", "");
                                    node.AddressNumber = int.Parse(AdrNum);
                                    SoftElementEnum SoftElement = SoftElementEnum.Empty;
                                    // Letters that name no SoftElementEnum member fail to parse,
                                    // and that node is silently dropped, as is any node without an
                                    // Address.
                                    Boolean IsSuccess = Enum.TryParse<SoftElementEnum>(AdrChar, out SoftElement);
                                    if (IsSuccess)
                                    {
                                        node.SoftElement = SoftElement;
                                        // Bit, word and temporary-register elements get a
                                        // four-digit number, so "WM8" becomes "WM0008". D, R and F
                                        // get five, so "D100" becomes "D00100". Empty is never
                                        // added.
                                        switch (SoftElement)
                                        {
                                            case SoftElementEnum.Empty:
                                                break;
                                            case SoftElementEnum.X:
                                            case SoftElementEnum.Y:
                                            case SoftElementEnum.M:
                                            case SoftElementEnum.S:
                                            case SoftElementEnum.T:
                                            case SoftElementEnum.C:
                                                node.FatekAddress = AdrChar + node.AddressNumber.ToString("0000");
                                                DeviceItem.SubItems.Add(node);
                                                break;
                                            case SoftElementEnum.WX:
                                            case SoftElementEnum.WY:
                                            case SoftElementEnum.WM:
                                            case SoftElementEnum.WS:
                                            case SoftElementEnum.WT:
                                            case SoftElementEnum.WC:
                                                node.FatekAddress = AdrChar + node.AddressNumber.ToString("0000");
                                                DeviceItem.SubItems.Add(node);
                                                break;
                                            case SoftElementEnum.RT:
                                            case SoftElementEnum.RC:
                                                node.FatekAddress = AdrChar + node.AddressNumber.ToString("0000");
                                                DeviceItem.SubItems.Add(node);
                                                break;
                                            case SoftElementEnum.D:
                                            case SoftElementEnum.R:
                                            case SoftElementEnum.F:
                                                node.FatekAddress = AdrChar + node.AddressNumber.ToString("00000");
                                                DeviceItem.SubItems.Add(node);
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                // Added after the device search, even when no Device element matched, but not when
                // parsing threw first.
                DeviceItem.SystemItems.Add(new Node
                {
                    DataType = TypeCode.Boolean,
                    NodeId = (uint)DevNodeIDEnum.Timestamp
                });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Device);
            }
        }
        /// <summary>
        /// Shutdown order matters: stop the polling loop and clear flags first, wait, then stop the
        /// construction thread and dispose the operation object.
        /// </summary>
        public void Dispose()
        {
            try
            {
                LogRun = false;
                IntLogRun = 0;
                DeviceItem.OperationFlag[0] = false;
                DeviceItem.OperationFlag[1] = false;
                // The log loop checks LogRun once per ScanRate sleep, so two periods plus 10 ms
                // (110 ms at the default 50) gives it time to leave the loop.
                Thread.Sleep(DeviceItem.ScanRate * 2 + 10);
                if (thread != null)
                {
                    if (thread.ThreadState == ThreadState.Running)
                    {
                        thread.Abort();
                    }
                }
                // This is still null if the construction thread has not yet assigned it.
                if (operationFatek != null)
                {
                    operationFatek.Dispose();
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Device);
            }

        }
    }
}
