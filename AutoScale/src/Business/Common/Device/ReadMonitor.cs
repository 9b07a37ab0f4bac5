/*
 * Polls Device.xml for values stored by the PLC monitors and turns differences into events.
 * ReadMonitor watches one device: every 500 ms it compares the device's IO_OldValue and
 * IO_NewValue. When they differ and DeviceChange has a subscriber, it raises the event with the
 * address and new value, copies the new value into the old one and saves. ReadMoreMonitor does the
 * same for a list of devices and raises one event carrying every device's current value once any
 * of them changed. Both loops stop when SysteSetting.RepairState turns true, and both hold
 * lockClass.lockres while the file is loaded, compared and saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Common;
using AutoScale.Business.Common.SystemClass;
using System.Threading.Tasks;

namespace AutoScale.Business.Common.Device
{
    /// <summary>
    /// 读取变更类
    /// </summary>
    public class ReadMonitor
    {
        /// <summary>
        /// Reloaded from disk on each poll and cleared at the end, so no state is kept between
        /// passes.
        /// </summary>
        private XmlDocument document;

        /// <summary>
        /// 变更订阅
        /// </summary>
        /// <param name="PointAddress">变化的点位</param>
        /// <param name="PointValue">变化的值</param>
        public delegate void DeviceChangeEventArgs(string PointAddress, string PointValue);
        /// <summary>
        /// Raised on the polling task while lockClass.lockres is still held, so a handler holds up
        /// every other reader and writer of Device.xml until it returns.
        /// </summary>
        public event DeviceChangeEventArgs DeviceChange;

        /// <summary>
        /// 服务名称
        /// </summary>
        private string DeviceServiceName { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        private string DeviceName { get; set; }

        /// <summary>
        /// Polling starts inside the constructor. A change found before anyone subscribes is not
        /// consumed and is reported on a later pass.
        /// </summary>
        public ReadMonitor(string DeviceServiceName, string DeviceName)
        {
            try
            {
                this.DeviceServiceName = DeviceServiceName;
                this.DeviceName = DeviceName;

                string xmlFilePath = AppDomain.CurrentDomain.BaseDirectory + "Device.xml";

                //读取线程轮询信号
                Task taskMonitor = new Task(() =>
                {
                    while (!SysteSetting.RepairState)
                    {
                        ReadXML(xmlFilePath);
                        System.Threading.Thread.Sleep(500);
                    }
                });
                taskMonitor.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 读取XML相关变化
        /// </summary>
        /// <param name="xmlFilePath">XML位置</param>
        public void ReadXML(string xmlFilePath)
        {
            try
            {
                lock (lockClass.lockres)
                {
                    using (XmlReader reader = XmlReader.Create(xmlFilePath))
                    {
                        //读取配置文件
                        document = new XmlDocument();
                        document.Load(reader);
                        reader.Close();

                        //获取根节点元素
                        XmlElement elemRoot = null;
                        elemRoot = document.DocumentElement;

                        //查询指定值节点
                        XmlNodeList listNodes = null;
                        // The union result is in document order. If IO_Address, IO_OldValue and
                        // IO_NewValue appear in that order, indexes 0, 1 and 2 are the address,
                        // the old value and the new value.
                        string xpath = string.Format("/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_Address|" +
                            "/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_OldValue|" +
                            "/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_NewValue", DeviceServiceName, DeviceName);
                        listNodes = elemRoot.SelectNodes(xpath);
                        //查询到点位有三个
                        if (listNodes.Count == 3)
                        {
                            // The comparison is on text, so "1" and "01" count as different
                            // values.
                            if (listNodes[1].InnerText != listNodes[2].InnerText)
                            {
                                // Without a subscriber nothing is written back, so the difference
                                // stays in the file until a handler is attached.
                                if (DeviceChange != null)
                                {
                                    ArrayList arr = new ArrayList();
                                    arr.Add(listNodes[0].InnerText + ":" + listNodes[2].InnerText + "信号有改变");
                                    global::Common.Log.GetIns().WriteReadmeLog(arr, global::Common.Log.LogType.PlcCommLog);
                                    //设备中断 事件触发
                                    DeviceChange(listNodes[0].InnerText, listNodes[2].InnerText);
                                    //实时更新该XML
                                    listNodes[1].InnerText = listNodes[2].InnerText;
                                    arr = new ArrayList();
                                    arr.Add("信号有改变,事件已触发");
                                    global::Common.Log.GetIns().WriteReadmeLog(arr, global::Common.Log.LogType.PlcCommLog);
                                    // Saved only after the handler returns. If the handler throws,
                                    // the catch below skips the save, the old value stays
                                    // unchanged on disk, and the same change is raised again on
                                    // the next pass.
                                    document.Save(AppDomain.CurrentDomain.BaseDirectory + "Device.xml");
                                    arr = new ArrayList();
                                    arr.Add("信号有改变,XML已保存");
                                    global::Common.Log.GetIns().WriteReadmeLog(arr, global::Common.Log.LogType.PlcCommLog);
                                }
                            }
                        }
                        document = null;
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }
    }

    /// <summary>
    /// 读取变更类
    /// </summary>
    public class ReadMoreMonitor
    {
        private XmlDocument document;

        /// <summary>
        /// 变更订阅
        /// </summary>
        /// <param name="DeviceValue">变化点位值</param>
        public delegate void DeviceChangeEventArgs(Dictionary<string, string> DeviceValue);
        /// <summary>
        /// Carries the values of all configured devices, not only the ones that changed; a handler
        /// must do its own comparison to find which point moved.
        /// </summary>
        public event DeviceChangeEventArgs DeviceChange;

        /// <summary>
        /// 服务名称
        /// </summary>
        private string DeviceServiceName { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        private string[] DeviceName { get; set; }

        public ReadMoreMonitor(string DeviceServiceName, string[] DeviceName)
        {
            try
            {
                this.DeviceServiceName = DeviceServiceName;
                this.DeviceName = DeviceName;

                string xmlFilePath = AppDomain.CurrentDomain.BaseDirectory + "Device.xml";

                //读取线程轮询信号
                Task taskMonitor = new Task(() =>
                {
                    while (!SysteSetting.RepairState)
                    {
                        ReadXML(xmlFilePath);
                        System.Threading.Thread.Sleep(500);
                    }
                });
                taskMonitor.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Static, so every ReadMoreMonitor instance shares it; here it is taken inside
        /// lockClass.lockres for each pass.
        /// </summary>
        public static object lockbool = new object();

        /// <summary>
        /// 读取XML相关变化
        /// </summary>
        /// <param name="xmlFilePath">XML位置</param>
        public void ReadXML(string xmlFilePath)
        {
            try
            {
                lock (lockClass.lockres)
                {
                    using (XmlReader reader = XmlReader.Create(xmlFilePath))
                    {
                        lock (lockbool)
                        {
                            //读取配置文件
                            document = new XmlDocument();
                            document.Load(reader);
                            reader.Close();

                            //获取根节点元素
                            XmlElement elemRoot = null;
                            elemRoot = document.DocumentElement;

                            //查询指定值节点
                            XmlNodeList listNodes = null;
                            // Keys are the device name and IO_Address joined by a dash: a device
                            // named D1 at address X0 gives "D1-X0". A name listed twice in
                            // DeviceName makes Add throw; the outer catch logs it and nothing is
                            // saved on that pass.
                            Dictionary<string, string> IO_Address_Value = new Dictionary<string, string>();
                            bool blIOChange = false;
                            foreach (string DeviceNameOn in DeviceName)
                            {
                                string xpath = string.Format("/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_Address|" +
                                    "/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_OldValue|" +
                                    "/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_NewValue", DeviceServiceName, DeviceNameOn);
                                // A device without exactly three matches is left out of the
                                // dictionary entirely.
                                listNodes = elemRoot.SelectNodes(xpath);
                                //查询到点位有三个
                                if (listNodes.Count == 3)
                                {
                                    if (listNodes[1].InnerText != listNodes[2].InnerText)
                                    {
                                        // One changed device is enough to raise the event for the
                                        // whole set.
                                        blIOChange = true;
                                        //实时更新该XML
                                        listNodes[1].InnerText = listNodes[2].InnerText;
                                    }
                                    // Added whether or not this device changed, using its
                                    // IO_NewValue text.
                                    IO_Address_Value.Add(DeviceNameOn + "-" + listNodes[0].InnerText, listNodes[2].InnerText);
                                }
                            }
                            elemRoot = null;
                            listNodes = null;
                            if (blIOChange)
                            {
                                // With no subscriber, the in-memory copies into the old values are
                                // dropped with the document, so the same changes are found again
                                // on the next pass.
                                if (DeviceChange != null)
                                {
                                    ArrayList arr = new ArrayList();
                                    arr.Add(string.Join(",", IO_Address_Value.Keys) + ":" + string.Join(",", IO_Address_Value.Values) + "信号有改变");
                                    global::Common.Log.GetIns().WriteReadmeLog(arr, global::Common.Log.LogType.PlcCommLog);
                                    //设备中断 事件触发
                                    DeviceChange(IO_Address_Value);
                                    arr = new ArrayList();
                                    arr.Add("信号有改变,事件已触发");
                                    global::Common.Log.GetIns().WriteReadmeLog(arr, global::Common.Log.LogType.PlcCommLog);
                                    // As in ReadMonitor, the save follows the handler, so an
                                    // exception in the handler skips it and the same changes
                                    // reappear on the next pass.
                                    document.Save(AppDomain.CurrentDomain.BaseDirectory + "Device.xml");
                                    arr = new ArrayList();
                                    arr.Add("信号有改变,XML已保存");
                                    global::Common.Log.GetIns().WriteReadmeLog(arr, global::Common.Log.LogType.PlcCommLog);
                                }

                            }
                            document = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }


    }
}
