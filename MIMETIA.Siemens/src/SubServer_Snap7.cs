/*
 * Sets up one Siemens S7 device. The constructor first fills the shared Device from the
 * SubView.xml entry whose DeviceNo matches, then starts two threads. One thread builds the
 * Operation object for the device. The other loops every ScanRate milliseconds and, on every
 * hundredth pass, rereads the device's first two operation flags from ZJConf.ini. Dispose stops
 * that loop and disposes the Operation once it exists. Parsing and flag-reading errors go to the
 * COMM log instead of being thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using Log = MIMETIA.Interface.Log.Log;
using System.Xml;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.SubEnum;
using System.Net.NetworkInformation;

namespace MIMETIA.Siemens
{
    public class SubServer_Snap7 : SubServer, IDisposable
    {
        public Device DeviceItem;
        /// <summary>
        /// Assigned on the worker thread in DeviceOperation, so it stays null until that thread has
        /// run; Dispose skips it while null.
        /// </summary>
        Operation operationS7;
        public string ID
        {
            get;
            set;
        }

        Thread thread;
        Thread threadLog;

        #region IDisposable Members
        bool LogRun = true;
        public void Dispose()
        {
            LogRun = false;
            if (operationS7 != null) operationS7.Dispose();
        }
        #endregion
        /// <summary>
        /// Counts passes of the flag loop and is reset to 0 after each reread, so the ini file is
        /// read about every 100 × ScanRate milliseconds; with ScanRate 100 that is roughly every 10
        /// seconds.
        /// </summary>
        int IntLogRun = 0;
        public SubServer_Snap7(Device DeviceItem)
        {
            this.DeviceItem = DeviceItem;

            // Runs on the calling thread before either worker starts, so the address fields and
            // SubItems are already set when Operation is built and the flag loop reads
            // OperationFlag.
            GetDevice();

            // DeviceOperation ignores its parameter, and Start is called without one.
            this.thread = new Thread(new ParameterizedThreadStart(DeviceOperation));
            this.thread.Start();


            ThreadStart threadStart = new ThreadStart(LogOperation);
            this.threadLog = new Thread(threadStart);
            this.threadLog.Start();
        }
        private void LogOperation()
        {
            try
            {
                // LogRun starts true and Dispose clears it, so this loop runs until the server is
                // disposed or an exception escapes the inner handler.
                while (this.LogRun)
                {
                    try
                    {
                        // The check comes before the increment, so the first reread happens on the
                        // 101st pass and each later one 100 passes after the reset.
                        if (IntLogRun >= 100)
                        {
                            string strPath = FilesOperation.AssemblyDirectory + "\\ZJConf.ini";
                            string str = INIHelper.Read("DeviceOperationFlag", DeviceItem.DeviceNo.ToString(), strPath);
                            // The value is expected as ten comma-separated entries. Only the first
                            // two are used, and only when exactly ten are present and the device
                            // has that many flags. "1" gives true and anything else gives false;
                            // "1,0,0,0,0,0,0,0,0,0" sets flag 0 true and flag 1 false.
                            string[] flag = str.Split(',');
                            if (DeviceItem.OperationFlag.Count() > 0 && flag.Count() == 10) DeviceItem.OperationFlag[0] = flag[0] == "1";
                            if (DeviceItem.OperationFlag.Count() > 1 && flag.Count() == 10) DeviceItem.OperationFlag[1] = flag[1] == "1";

                            IntLogRun = 0;
                        }
                    }
                    catch (Exception e)
                    {
                        // An error in one pass is logged, and the loop continues after the sleep.
                        Log.GetIns().WriteErrorLog(e, Log.LogType.COMM);
                    }
                    IntLogRun++;
                    Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception e)
            {
                // An exception that reaches here ends the flag loop for good.
                Log.GetIns().WriteErrorLog(e, Log.LogType.COMM);
            }
        }
        private void DeviceOperation(object obj)
        {
            operationS7 = new Operation(DeviceItem);
        }

        /// <summary>
        /// 解析 SubView 配置信息
        /// </summary>
        public void GetDevice()
        {
            try
            {
                XmlDocument xmlSubDoc = new XmlDocument();
                XmlReaderSettings xmlrs = new XmlReaderSettings();
                xmlrs.IgnoreComments = true;
                XmlReader xmlReadSubDoc;
                // Read from the application base directory, while ZJConf.ini is read from
                // FilesOperation.AssemblyDirectory.
                xmlReadSubDoc = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + "\\SubView.xml", xmlrs);
                xmlSubDoc.Load(xmlReadSubDoc);

                XmlElement childRootSub = xmlSubDoc.DocumentElement;
                XmlNodeList nodesSub = childRootSub.GetElementsByTagName("Device");
                xmlReadSubDoc.Close();
                // Once the file has loaded, both bags are replaced, so an unmatched DeviceNo
                // leaves SubItems empty and SystemItems holding only the timestamp node.
                DeviceItem.SubItems = new ConcurrentBag<ISubNode>();
                DeviceItem.SystemItems = new ConcurrentBag<ISubNode>();

                foreach (XmlNode js in nodesSub)
                {
                    XmlElement element = (XmlElement)js;
                    // Elements without DeviceNo are skipped. A non-numeric DeviceNo throws into
                    // the catch, so SystemItems then never gets the timestamp node.
                    if (element.GetAttributeNode("DeviceNo") != null)
                    {
                        int deviceno = int.Parse(element.GetAttribute("DeviceNo"));
                        if (deviceno == DeviceItem.DeviceNo)
                        {
                            // Each connection attribute is optional; when it is absent, the field
                            // keeps whatever value DeviceItem already had.
                            if (element.GetAttributeNode("RemoteIP") != null)
                                DeviceItem.RemoteIP = element.GetAttribute("RemoteIP");
                            if (element.GetAttributeNode("RemotePort") != null)
                                DeviceItem.RemotePort = int.Parse(element.GetAttribute("RemotePort"));
                            if (element.GetAttributeNode("StationNo") != null)
                                DeviceItem.StationNo = int.Parse(element.GetAttribute("StationNo"));
                            if (element.GetAttributeNode("CpuType") != null)
                                DeviceItem.CpuType = int.Parse(element.GetAttribute("CpuType"));
                            if (element.GetAttributeNode("Rack") != null)
                                DeviceItem.Rack = short.Parse(element.GetAttribute("Rack"));
                            if (element.GetAttributeNode("Slot") != null)
                                DeviceItem.Slot = short.Parse(element.GetAttribute("Slot"));

                            XmlNodeList xml = ((XmlElement)js).ChildNodes;
                            foreach (XmlNode node in xml)
                            {
                                Node item = new Node();
                                // Every child is cast to XmlElement, so a child that is not an
                                // element, such as text, makes the cast throw and the rest of the
                                // parse is abandoned through the catch.
                                XmlElement element1 = (XmlElement)node;
                                if (element1.GetAttributeNode("NodeId") != null)
                                {
                                    item.NodeId = uint.Parse(element1.GetAttribute("NodeId"));
                                }
                                if (element1.GetAttributeNode("NodeType") != null)
                                {
                                    item.NodeType = ushort.Parse(element1.GetAttribute("NodeType"));
                                }
                                if (element1.GetAttributeNode("DBNumber") != null)
                                {
                                    item.DBNumber = ushort.Parse(element1.GetAttribute("DBNumber"));
                                }
                                if (element1.GetAttributeNode("ByteAddress") != null)
                                {
                                    item.ByteAddress = ushort.Parse(element1.GetAttribute("ByteAddress"));
                                }
                                if (element1.GetAttributeNode("BitAddress") != null)
                                {
                                    item.BitAddress = ushort.Parse(element1.GetAttribute("BitAddress"));
                                }
                                if (element1.GetAttributeNode("DataType") != null)
                                {
                                    // The attribute holds the numeric TypeCode value; for example,
                                    // 3 gives Boolean and 9 gives Int32.
                                    item.DataType = (TypeCode)int.Parse(element1.GetAttribute("DataType"));
                                }
                                DeviceItem.SubItems.Add(item);
                            }
                            // Parsing stops at the first matching Device element; later elements
                            // with the same DeviceNo are ignored.
                            break;
                        }
                    }
                }


                // Added whether or not a device matched, but only when nothing earlier in the try
                // threw.
                DeviceItem.SystemItems.Add(new Node() { DataType = TypeCode.Boolean, NodeId = (uint)DevNodeIDEnum.Timestamp });
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.COMM);
            }
        }


    }
}
