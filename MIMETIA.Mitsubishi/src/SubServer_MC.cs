/*
 * Loads one device's connection settings and readable addresses from SubView.xml, then runs it on
 * two threads. One thread only constructs an Operation for the device. The other loops every
 * ScanRate milliseconds and, every 100 passes, copies the first two run switches from ZJConf.ini
 * into Device.OperationFlag. The constructor calls GetDevice before starting either thread, so the
 * Device handed to Operation already holds RemoteIP, RemotePort, StationNo and its Node list.
 * Dispose stops the switch loop and disposes the Operation if it exists.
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
    /// Reads the digits of ZR, X, Y, B and W addresses as hexadecimal and all other addresses as
    /// decimal. SubServer_SLMP differs: it reads X and Y as octal and ZR as decimal.
    /// </summary>
    public class SubServer_MC : SubServer, IDisposable
    {
        //设备句柄
        public Device DeviceItem;
        /// <summary>
        /// Stays null until DeviceOperation runs on its own thread, which is why Dispose uses a
        /// null-conditional call.
        /// </summary>
        private Operation operationSLMP;
        public string ID { get; set; }


        /// <summary>
        /// GetDevice runs synchronously here, and its errors are only logged, so construction still
        /// succeeds with an empty or partial node list.
        /// </summary>
        public SubServer_MC(Device DeviceItem)
        {
            this.DeviceItem = DeviceItem;
            GetDevice();
            // DeviceOperation matches ParameterizedThreadStart; calling Start() without an
            // argument passes null for obj, which is never read.
            thread = new System.Threading.Thread(DeviceOperation);
            thread.Start();
            System.Threading.ThreadStart childref = new System.Threading.ThreadStart(LogOperation);
            threadLog = new System.Threading.Thread(childref);
            threadLog.Start();
        }

        /// <summary>
        /// LogOperation notices the cleared flag only at its next loop check, so it can run for up
        /// to one more ScanRate sleep after this returns.
        /// </summary>
        public void Dispose()
        {
            LogRun = false;
            operationSLMP?.Dispose();
        }
        
        /// <summary>
        /// Dispose clears LogRun, so the refresh loop ends after its current pass.
        /// </summary>
        private System.Threading.Thread thread;
        private System.Threading.Thread threadLog;
        
        /// <summary>
        /// Loop condition of LogOperation; only Dispose clears it.
        /// </summary>
        bool LogRun = true;
        /// <summary>
        /// Pass counter for the switch loop. The INI file is read once the counter reaches 100, and
        /// then the counter is reset, so reads happen every 100 passes: with ScanRate 30, that is
        /// about every 3000 ms.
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
                            // Section DeviceOperationFlag, with the device number as the key, in
                            // ZJConf.ini beside the assembly.
                            string iniFile = Interface.Log.FilesOperation.AssemblyDirectory + "\\ZJConf.ini";
                            string value = MIMETIA.Interface.Helper.INIHelper.Read("DeviceOperationFlag", DeviceItem.DeviceNo.ToString(), iniFile);
                            // Both switches are updated only when the value has exactly ten
                            // comma-separated fields. For example, "1,0,0,0,0,0,0,0,0,0" sets flag
                            // 0 true and flag 1 false. A list of any other length leaves the flags
                            // unchanged, and a field other than "1" counts as false.
                            var OperationString = value.Split(',');
                            //1号开关位
                            if (DeviceItem.OperationFlag.Count() > 0 && OperationString.Count() == 10)
                                DeviceItem.OperationFlag[0] = OperationString[0] == "1" ? true : false;
                            //2号开关位
                            if (DeviceItem.OperationFlag.Count() > 1 && OperationString.Count() == 10)
                                DeviceItem.OperationFlag[1] = OperationString[1] == "1" ? true : false;
                            // The reset comes after the read and updates. If any of them throws,
                            // the counter keeps growing past 100 and the read is retried on every
                            // pass until it succeeds.
                            IntLogRun = 0;
                        }                          
                    }
                    catch (Exception ex)
                    {
                        // An error in one pass is logged, and the loop carries on with the next
                        // sleep.
                        Log.GetIns().WriteErrorLog(ex);
                    }
                    IntLogRun++;
                    System.Threading.Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception ex)
            {
                // Reached only when something outside the inner try throws; the loop is not
                // resumed, and the thread ends.
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// 设备通讯协程
        /// </summary>
        private void DeviceOperation(object obj)
        {
            // This is the thread's whole workload; the thread ends as soon as the Operation
            // constructor returns.
            operationSLMP = new Operation(DeviceItem);
        }



        /// <summary>
        /// 解析设备xml，获取通信设备相关信息
        /// </summary>
        public void GetDevice()
        {
            // Any failure, such as a missing file, a bad number or an unknown prefix, is logged.
            // The device then keeps the nodes added before the failure, and the timestamp system
            // node is not added.
            try
            {
                XmlDocument document = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                // The file is read from the application base directory; comments in it are skipped
                // by the reader settings.
                XmlReader reader = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + @"\SubView.xml", settings);
                document.Load(reader);
                XmlElement root = document.DocumentElement;
                XmlNodeList xmlNodeList = root.GetElementsByTagName("Device");
                reader.Close();
                // Both bags are replaced, so calling GetDevice again discards the earlier nodes
                // rather than appending to them.
                DeviceItem.SubItems = new ConcurrentBag<ISubNode>();
                DeviceItem.SystemItems = new ConcurrentBag<ISubNode>();
                Node node;
                foreach (XmlNode node3 in xmlNodeList)
                {
                    XmlElement element = (XmlElement)node3;
                    if (element.GetAttributeNode("DeviceNo") != null)
                    {
                        int num4 = int.Parse(element.GetAttribute("DeviceNo"));
                        // Only the first Device element whose DeviceNo equals this device is used,
                        // because the break below skips any later duplicates. Elements without a
                        // DeviceNo attribute are ignored.
                        if (num4 == DeviceItem.DeviceNo)
                        {
                            if (element.GetAttributeNode("RemoteIP") != null)
                                DeviceItem.RemoteIP = element.GetAttribute("RemoteIP");
                            if (element.GetAttributeNode("RemotePort") != null)
                                DeviceItem.RemotePort = int.Parse(element.GetAttribute("RemotePort"));
                            if (element.GetAttributeNode("StationNo") != null)
                                DeviceItem.StationNo = int.Parse(element.GetAttribute("StationNo"));
                            XmlNodeList list2 = ((XmlElement)node3).ChildNodes;
                            // Each child is cast to XmlElement, so every remaining child must be
                            // an element.
                            foreach (XmlNode node5 in list2)
                            {
                                // A node is added even without an Address attribute, leaving
                                // QAddress null and SoftElement at its default.
                                node = new Node();
                                XmlElement element2 = (XmlElement)node5;
                                if (element2.GetAttributeNode("NodeId") != null)
                                {
                                    node.NodeId = uint.Parse(element2.GetAttribute("NodeId"));
                                }
                                if (element2.GetAttributeNode("Address") != null)
                                {
                                    node.Address = element2.GetAttribute("Address");
                                    // Takes the first letter as the prefix. An address of only one
                                    // character gives an empty prefix, which fails Enum.Parse and
                                    // ends parsing through the catch.
                                    string FirstString = null != node.Address && node.Address.Length > 1 ? node.Address.Substring(0, 1) : "";
                                    // T, C and Z begin two-letter device names, so the prefix is
                                    // widened to two characters; e.g. "TN12" gives "TN".
                                    if (FirstString == "T" || FirstString == "C" || FirstString == "Z")
                                    {
                                        FirstString = null != node.Address && node.Address.Length > 2 ? node.Address.Substring(0, 2) : "";                                
                                        // ZR digits are hexadecimal here: "ZR1A" gives
                                        // QAddressNumber 26 and QAddress "ZR00026".
                                        if (FirstString == "ZR")
                                        {
                                            string strAddress = null != node.Address && node.Address.Length > 2 ? node.Address.Substring(2, node.Address.Length - 2) : "0";
                                            node.QAddressNumber = Convert.ToInt32(strAddress, 16);
                                            node.QAddress = FirstString + node.QAddressNumber.ToString("00000");
                                            node.SoftElement = Soft_3E_Enum.ZR;
                                        }
                                        else
                                        {
                                            // Other two-letter names are decimal: "TN12" gives 12
                                            // and "TN00012". Enum.Parse is case-sensitive and
                                            // throws if no member has that exact name.
                                            node.QAddressNumber = (null != node.Address && node.Address.Length > 2) ? int.Parse(node.Address.Substring(2, node.Address.Length - 2)) : 0;
                                            node.QAddress = FirstString + node.QAddressNumber.ToString("00000");
                                            node.SoftElement = (Soft_3E_Enum)Enum.Parse(typeof(Soft_3E_Enum), FirstString);
                                        }
                                    }
                                    else
                                    {
                                        // X, Y, B and W take hexadecimal digits: "X1F" gives 31
                                        // and QAddress "X00031".
                                        if (FirstString == "X" || FirstString == "Y" || FirstString == "B" || FirstString == "W")
                                        {
                                            string str3 = null != node.Address && node.Address.Length > 1 ? node.Address.Substring(1, node.Address.Length - 1) : "0";
                                            node.QAddressNumber = Convert.ToInt32(str3, 16);
                                            node.QAddress = FirstString + node.QAddressNumber.ToString("00000");
                                        }
                                        else
                                        {
                                            // Every other one-letter name is decimal, e.g. "M100"
                                            // gives "M00100".
                                            node.QAddressNumber = (null != node.Address && node.Address.Length > 1) ? int.Parse(node.Address.Substring(1, node.Address.Length - 1)) : 0;
                                            node.QAddress = FirstString + node.QAddressNumber.ToString("00000");
                                        }
                                        node.SoftElement = (Soft_3E_Enum)Enum.Parse(typeof(Soft_3E_Enum), FirstString);
                                    }
                                }
                                if (element2.GetAttributeNode("DataType") != null)
                                {
                                    // The number is a System.TypeCode value, e.g. 3 for Boolean or
                                    // 9 for Int32.
                                    node.DataType = (TypeCode)int.Parse(element2.GetAttribute("DataType"));
                                }
                                DeviceItem.SubItems.Add(node);
                            }
                            break;
                        }
                    }
                }
                // Added after the loop, so the node is present even when no Device element
                // matched; the freshly created bag holds just this one node.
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
