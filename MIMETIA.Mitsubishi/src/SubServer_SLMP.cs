/*
 * Loads one device's settings and address list from SubView.xml in the constructor, then starts
 * two threads. The first thread only constructs an Operation for the device. The second re-reads
 * the first two run switches from ZJConf.ini every 100 passes of a ScanRate-millisecond loop.
 * GetDevice must finish before the threads start, so Operation receives a Device whose connection
 * fields and Node bag are already filled. Dispose ends the switch loop and disposes the Operation
 * once it exists.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Xml;
using MIMETIA.Interface;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.SubEnum;
using MIMETIA.Mitsubishi.SLMP;

namespace MIMETIA.Mitsubishi
{
    /// <summary>
    /// Reads X and Y address digits as octal, B and W as hexadecimal, and every other address,
    /// including ZR, as decimal.
    /// </summary>
    public class SubServer_SLMP : SubServer, IDisposable
    {
        //设备句柄
        public Device DeviceItem;
        /// <summary>
        /// Remains null until DeviceOperation has run on its thread, hence the null-conditional
        /// call in Dispose.
        /// </summary>
        private Operation operationSLMP;
        public string ID { get; set; }

        /// <summary>
        /// Parsing happens before either thread starts; a parsing error is only logged, so the
        /// object is still built with whatever nodes were read.
        /// </summary>
        public SubServer_SLMP(Device DeviceItem)
        {
            this.DeviceItem = DeviceItem;
            GetDevice();
            // Start() passes null as the thread argument, and DeviceOperation never reads it.
            thread = new System.Threading.Thread(DeviceOperation);
            thread.Start();
            System.Threading.ThreadStart childref = new System.Threading.ThreadStart(LogOperation);
            threadLog = new System.Threading.Thread(childref);
            threadLog.Start();
        }

        /// <summary>
        /// The switch loop exits only at its next check of LogRun, up to one ScanRate sleep later.
        /// </summary>
        public void Dispose()
        {
            LogRun = false;
            operationSLMP?.Dispose();
        }
        
        private System.Threading.Thread thread;
        /// <summary>
        /// Runs LogOperation until Dispose clears LogRun.
        /// </summary>
        private System.Threading.Thread threadLog;

        bool LogRun = true;
        /// <summary>
        /// Counts loop passes; the INI file is read each time the counter reaches 100, which is
        /// about every 3000 ms at the default ScanRate of 30.
        /// </summary>
        int IntLogRun = 0;
        /// <summary>
        /// 定时从配置文件读取2个运行开关位
        /// </summary>
        private void LogOperation()
        {
            try
            {
                while (LogRun)
                {
                    try
                    {
                        if (IntLogRun >= 100)
                        {
                            string iniFile = Interface.Log.FilesOperation.AssemblyDirectory + "\\ZJConf.ini";
                            string value = MIMETIA.Interface.Helper.INIHelper.Read("DeviceOperationFlag", DeviceItem.DeviceNo.ToString(), iniFile);
                            // The flags change only when there are exactly ten comma-separated
                            // fields; a field equal to "1" gives true, and anything else gives
                            // false.
                            var OperationString = value.Split(',');
                            //1号开关位
                            if (DeviceItem.OperationFlag.Count() > 0 && OperationString.Count() == 10)
                                DeviceItem.OperationFlag[0] = OperationString[0] == "1" ? true : false;
                            //2号开关位
                            if (DeviceItem.OperationFlag.Count() > 1 && OperationString.Count() == 10)
                                DeviceItem.OperationFlag[1] = OperationString[1] == "1" ? true : false;
                            // If the read or the updates throw, this reset is skipped, so the
                            // counter stays above 100 and the read is retried on every pass.
                            IntLogRun = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failed pass is logged, and looping continues.
                        Log.GetIns().WriteErrorLog(ex);
                    }
                    IntLogRun++;
                    // Pause in milliseconds; it also bounds how long Dispose takes to stop the
                    // loop.
                    System.Threading.Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception ex)
            {
                // Ends the thread for good if anything outside the inner try fails.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 设备通讯协程
        /// </summary>
        private void DeviceOperation(object obj)
        {
            // The thread finishes as soon as this constructor call returns.
            operationSLMP = new Operation(DeviceItem);
        }



        /// <summary>
        /// 解析设备xml，获取通信设备相关信息
        /// </summary>
        public void GetDevice()
        {
            // On any exception, the nodes parsed so far are kept, and the timestamp system node is
            // not added.
            try
            {
                XmlDocument document = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                XmlReader reader = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + @"\SubView.xml", settings);
                document.Load(reader);
                XmlElement root = document.DocumentElement;
                XmlNodeList xmlNodeList = root.GetElementsByTagName("Device");
                reader.Close();
                // Fresh bags are created, so a repeated call replaces the earlier nodes.
                DeviceItem.SubItems = new ConcurrentBag<ISubNode>();
                DeviceItem.SystemItems = new ConcurrentBag<ISubNode>();
                Node node;
                foreach (XmlNode node3 in xmlNodeList)
                {
                    XmlElement element = (XmlElement)node3;
                    if (element.GetAttributeNode("DeviceNo") != null)
                    {
                        int num4 = int.Parse(element.GetAttribute("DeviceNo"));
                        // The first Device element with a matching DeviceNo wins; the break below
                        // ignores any later one.
                        if (num4 == DeviceItem.DeviceNo)
                        {
                            if (element.GetAttributeNode("RemoteIP") != null)
                                DeviceItem.RemoteIP = element.GetAttribute("RemoteIP");
                            if (element.GetAttributeNode("RemotePort") != null)
                                DeviceItem.RemotePort = int.Parse(element.GetAttribute("RemotePort"));
                            if (element.GetAttributeNode("StationNo") != null)
                                DeviceItem.StationNo = int.Parse(element.GetAttribute("StationNo"));
                            XmlNodeList list2 = ((XmlElement)node3).ChildNodes;
                            // Comments were dropped by the reader settings, so each remaining
                            // child must be an element for the cast below.
                            foreach (XmlNode node5 in list2)
                            {
                                // Nodes without an Address keep a null QAddress and the default
                                // SoftElement.
                                node = new Node();
                                XmlElement element2 = (XmlElement)node5;
                                if (element2.GetAttributeNode("NodeId") != null)
                                {
                                    node.NodeId = uint.Parse(element2.GetAttribute("NodeId"));
                                }
                                if (element2.GetAttributeNode("Address") != null)
                                {
                                    node.Address = element2.GetAttribute("Address");
                                    // A one-character address yields an empty prefix, which makes
                                    // Enum.Parse throw.
                                    string FirstString = null != node.Address && node.Address.Length > 1 ? node.Address.Substring(0, 1) : "";
                                    if (FirstString == "T" || FirstString == "C" || FirstString == "Z")
                                    {
                                        FirstString = null != node.Address && node.Address.Length > 2 ? node.Address.Substring(0, 2) : "";
                                        // All two-letter names, ZR included, are decimal here:
                                        // "ZR100" gives 100 and "ZR00100", whereas SubServer_MC
                                        // would read it as hexadecimal 256.
                                        node.QAddressNumber = (null != node.Address && node.Address.Length > 2) ? int.Parse(node.Address.Substring(2, node.Address.Length - 2)) : 0;
                                        node.QAddress = FirstString + node.QAddressNumber.ToString("00000");
                                        node.SoftElement = (Soft_3E_Enum)Enum.Parse(typeof(Soft_3E_Enum), FirstString);
                                    }
                                    else
                                    {
                                        // X and Y are octal here: "X17" gives 15 and QAddress
                                        // "X00015"; a digit 8 or 9 makes Convert.ToInt32 throw.
                                        if (FirstString == "X" || FirstString == "Y")
                                        {
                                            string str2 = null != node.Address && node.Address.Length > 1 ? node.Address.Substring(1, node.Address.Length - 1) : "0";
                                            node.QAddressNumber = Convert.ToInt32(str2, 8);
                                            node.QAddress = FirstString + node.QAddressNumber.ToString("00000");
                                        }
                                        else if (FirstString == "B" || FirstString == "W")
                                        {
                                            string str3 = null != node.Address && node.Address.Length > 1 ? node.Address.Substring(1, node.Address.Length - 1) : "0";
                                            // B and W are hexadecimal: "B1F" gives 31 and
                                            // "B00031".
                                            node.QAddressNumber = Convert.ToInt32(str3, 16);
                                            node.QAddress = FirstString + node.QAddressNumber.ToString("00000");
                                        }
                                        else
                                        {
                                            // Remaining one-letter names are decimal, e.g. "D100"
                                            // gives "D00100".
                                            node.QAddressNumber = (null != node.Address && node.Address.Length > 1) ? int.Parse(node.Address.Substring(1, node.Address.Length - 1)) : 0;
                                            node.QAddress = FirstString + node.QAddressNumber.ToString("00000");
                                        }
                                        node.SoftElement = (Soft_3E_Enum)Enum.Parse(typeof(Soft_3E_Enum), FirstString);
                                    }
                                }
                                if (element2.GetAttributeNode("DataType") != null)
                                {
                                    // Read as a System.TypeCode number, e.g. 3 for Boolean.
                                    node.DataType = (TypeCode)int.Parse(element2.GetAttribute("DataType"));
                                }
                                DeviceItem.SubItems.Add(node);
                            }
                            break;
                        }
                    }
                }
                // Added even when no Device element matched; this is the only system node.
                DeviceItem.SystemItems.Add(new Node()
                {
                    DataType = TypeCode.Boolean,
                    NodeId = (uint)DevNodeIDEnum.Timestamp
                });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
    }
}
