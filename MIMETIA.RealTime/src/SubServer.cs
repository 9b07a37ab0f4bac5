using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;

namespace MIMETIA.RealTime
{
    /// <summary>
    /// 对象数据服务: 节点取自 SubView.xml 中本设备 (DeviceNo) 的子节点 (NodeId, DataType);
    /// 写请求把 WriteValue 存为 Value, 读请求直接完成 (值在内存中)
    /// </summary>
    public class SubServer : MIMETIA.Interface.SubServer, IDisposable
    {
        public Device DeviceItem;
        private bool Run = true;
        private Thread thread;

        public SubServer(Device DeviceItem)
        {
            this.DeviceItem = DeviceItem;
            GetDevice();
            RealTimeConfig.RealTimeDevice.Items = DeviceItem.Items;
            thread = new Thread(DeviceOperation) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// 设备操作: 每 ScanRate 毫秒完成读写请求
        /// </summary>
        void DeviceOperation()
        {
            while (Run)
            {
                if (DeviceItem.OperationFlag[0])
                {
                    foreach (ISubNode node in DeviceItem.SubItems)
                    {
                        if (node.Write)
                        {
                            node.Value = node.WriteValue;
                            node.Timestamp = DateTime.Now.Ticks;
                            node.Write = false;
                        }
                        if (node.Read)
                        {
                            node.Read = false;
                        }
                    }
                }
                Thread.Sleep(DeviceItem.ScanRate);
            }
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        public void GetDevice()
        {
            DeviceItem.SubItems = new ConcurrentBag<ISubNode>();
            DeviceItem.Items = new List<ISubNode>();
            DeviceItem.SystemItems = new ConcurrentBag<ISubNode>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(FilesOperation.AssemblyDirectory + "\\SubView.xml");
                foreach (XmlElement xe in doc.DocumentElement.GetElementsByTagName("Device"))
                {
                    if (xe.GetAttribute("DeviceNo") != DeviceItem.DeviceNo.ToString()) continue;
                    if (xe.GetAttributeNode("ScanRate") != null) DeviceItem.ScanRate = int.Parse(xe.GetAttribute("ScanRate"));
                    if (xe.GetAttributeNode("TimeOut") != null) DeviceItem.Timeout = int.Parse(xe.GetAttribute("TimeOut"));
                    foreach (XmlNode child in xe.ChildNodes)
                    {
                        if (!(child is XmlElement xe1)) continue;
                        Node node = new Node { NodeId = uint.Parse(xe1.GetAttribute("NodeId")), DataType = (TypeCode)int.Parse(xe1.GetAttribute("DataType")) };
                        // 初值: 该类型的 0 (Boolean 为 false, String 为 "")
                        node.Value = node.DataType == TypeCode.String ? "" : Convert.ChangeType(0, node.DataType);
                        DeviceItem.SubItems.Add(node);
                        DeviceItem.Items.Add(node);
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 停止设备
        /// </summary>
        public void Dispose()
        {
            Run = false;
        }
    }
}
