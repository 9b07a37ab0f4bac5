/*
 * Polls PLC points and mirrors their readings into Device.xml. Each constructor loads Device.xml
 * under lockClass.lockres and uses XPath to pull the service's IP, Port and StationNo attributes
 * plus one or more IO_Address values. If enough nodes are found, it starts a background task that
 * reads the points through FatekProtocolYH until SysteSetting.RepairState becomes true. Reads
 * finish through an event: the single-device constructor's handler passes the first value to
 * Write, and the all-devices constructor's handler passes the whole dictionary to WriteMixed. Both
 * writers reload the file under the same lock, shift the stored value into the neighbouring
 * element, store the new reading and save.
 */
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Common;
using AutoScale.Business.Common.SystemClass;
using System.Threading.Tasks;

namespace AutoScale.Business.Common.Device
{
    /// <summary>
    /// 本地服务器监控类
    /// </summary>
    public class MasterMonitor
    {
        /// <summary>
        /// Reassigned from disk on every use by the constructors and writers, so nothing carries
        /// over from one call to the next.
        /// </summary>
        private XmlDocument document;
        /// <summary>
        /// Holds the FatekProtocol instance whose completion events drive Write or WriteMixed; the
        /// constructors cast it to FatekProtocolYH both to subscribe and to issue reads.
        /// </summary>
        private FatekProtocol fp;
        /// <summary>
        /// 服务名称
        /// </summary>
        private string DeviceServiceName { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        private string DeviceName { get; set; }
        /// <summary>
        /// 构造初始化
        /// </summary>
        /// <param name="DeviceServiceName">服务名称</param>
        /// <param name="DeviceName">设备名称</param>
        public MasterMonitor(string DeviceServiceName, string DeviceName)
        {
            // These names key every XPath query in this class, here and again in Write each time a
            // reading arrives.
            this.DeviceServiceName = DeviceServiceName;
            this.DeviceName = DeviceName;
            try
            {
                //对象实例化
                fp = new FatekProtocol();
                ((FatekProtocolYH)fp).ReadSeriesDataComplete += fp_ReadSeriesDataComplete;

                // Every load and save of Device.xml in the shown classes takes this lock, so this
                // read cannot interleave with Write, WriteMixed or the ReadMonitor and
                // ReadMoreMonitor polls.
                lock (lockClass.lockres)
                {
                    using (XmlReader reader = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + "Device.xml"))
                    {
                        document = new XmlDocument();
                        document.Load(reader);
                        reader.Close();

                        //获取根节点元素
                        XmlElement elemRoot = null;
                        elemRoot = document.DocumentElement;

                        //查询指定值节点
                        XmlNodeList listNodes = null;
                        // An XPath union returns nodes in document order, not in the order written
                        // here. Indexes 0 to 3 therefore mean IP, Port, StationNo and IO_Address
                        // only when the file puts the attributes in that order ahead of the
                        // device's IO_Address element. The //@ steps also match these attributes
                        // on any descendant of the service element.
                        string xpath = string.Format("/Project/DeviceService[@Name='{0}']//@IP|" +
                            "/Project/DeviceService[@Name='{0}']//@Port|" +
                            "/Project/DeviceService[@Name='{0}']//@StationNo|" +
                            "/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_Address", DeviceServiceName, DeviceName);
                        // The check below needs exactly four matches. An extra IP, Port or
                        // StationNo attribute under the service, or a second device with the same
                        // name, gives five or more, and no polling starts.
                        listNodes = elemRoot.SelectNodes(xpath);
                        // The polling task reads the nodes through listNodes, not through this
                        // field.
                        document = null;
                        //查询到点位有四个
                        if (listNodes.Count == 4)
                        {
                            //监控线程轮询点位信号
                            Task taskMonitor = new Task(() =>
                            {

                                // The loop ends for good once SysteSetting.RepairState turns true;
                                // nothing in this class starts it again.
                                while (!SysteSetting.RepairState)
                                {
                                    // 轮询点位
                                    ((FatekProtocolYH)fp).ReadSeriesData(listNodes[0].InnerText, (listNodes[1].InnerText == "" ? 500 : int.Parse(listNodes[1].InnerText)), listNodes[2].InnerText, CommandCode.RR, listNodes[3].InnerText, 1);
                                    //监控PLC频率调整
                                    System.Threading.Thread.Sleep(500);
                                }

                            });
                            // Construction returns at once while this task polls. Each pass reads
                            // one point with CommandCode.RR and then sleeps 500 ms. An empty Port
                            // text falls back to 500; any other text goes through int.Parse.
                            taskMonitor.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while loading or querying the file is only logged, leaving the object
                // constructed but with no polling task.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 读取成功时执行
        /// </summary>
        /// <param name="sender">来源</param>
        /// <param name="pointValue">读取的点值</param>
        private void fp_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Runs on whatever thread raises ReadSeriesDataComplete; Write catches its own errors,
            // so this catch covers picking the value out of the dictionary.
            try
            {
                //点位有值设置为新值
                if (pointValue.Count > 0)
                {
                    // The poll passes a count of 1, so only the first entry's value is used; an
                    // empty dictionary writes nothing.
                    Write(pointValue[pointValue.First().Key]);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 写入数据到本地XML文件
        /// </summary>
        /// <param name="strValue">更改值</param>
        private void Write(string strValue)
        {
            try
            {
                // Same shared lock as the constructor and the ReadMonitor pollers, so a reading is
                // never stored while another thread has the file loaded for rewriting.
                lock (lockClass.lockres)
                {
                    using (XmlReader reader = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + "Device.xml"))
                    {
                        document = new XmlDocument();
                        document.Load(reader);
                        reader.Close();

                        //获取根节点元素
                        XmlElement elemRoot = null;
                        elemRoot = document.DocumentElement;

                        //查询指定值节点
                        XmlNodeList listNodes = null;
                        // Matches come back in document order. If the device lists IO_OldValue,
                        // IO_NewValue and IO_Value in that order, index 1 is IO_NewValue and index
                        // 2 is IO_Value.
                        string xpath = string.Format("/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_OldValue|/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_NewValue|/Project/DeviceService[@Name='{0}']/Device[@Name='{1}']/IO_Value", DeviceServiceName, DeviceName);
                        listNodes = elemRoot.SelectNodes(xpath);
                        // Anything other than exactly three matches, such as a missing element or
                        // a duplicated device name, leaves the file untouched.
                        if (listNodes.Count == 3)
                        {
                            // The previous reading moves from the third node into the second
                            // before the third is overwritten: readings 0 then 1 leave second=0
                            // and third=1. The first node is not touched here, so ReadMonitor can
                            // compare it with the second.
                            listNodes[1].InnerText = listNodes[2].InnerText;
                            listNodes[2].InnerText = strValue;
                            // The whole file is saved on every callback, even when the reading did
                            // not change.
                            document.Save(AppDomain.CurrentDomain.BaseDirectory + "Device.xml");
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

        /// <summary>
        /// 构造初始化,读取服务下所有点位
        /// </summary>
        /// <param name="DeviceServiceName">服务名称</param>
        public MasterMonitor(string DeviceServiceName)
        {
            // Only the service name is stored; DeviceName stays null because this mode covers
            // every device of the service.
            this.DeviceServiceName = DeviceServiceName;

            try
            {
                //对象实例化
                fp = new FatekProtocol();
                ((FatekProtocolYH)fp).ReadMixedDataComplete += fp_ReadMixedDataComplete;

                lock (lockClass.lockres)
                {
                    using (XmlReader reader = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + "Device.xml"))
                    {
                        document = new XmlDocument();
                        document.Load(reader);
                        reader.Close();

                        //获取根节点元素
                        XmlElement elemRoot = null;
                        elemRoot = document.DocumentElement;

                        //查询指定值节点
                        XmlNodeList listNodes = null;
                        // Without a device filter, the last branch returns the IO_Address of every
                        // device in the service, which follow the three connection attributes in
                        // document order.
                        string xpath = string.Format("/Project/DeviceService[@Name='{0}']//@IP|" +
                            "/Project/DeviceService[@Name='{0}']//@Port|" +
                            "/Project/DeviceService[@Name='{0}']//@StationNo|" +
                            "/Project/DeviceService[@Name='{0}']/Device/IO_Address", DeviceServiceName);
                        listNodes = elemRoot.SelectNodes(xpath);
                        document = null;
                        //查询到点位至少四个
                        if (listNodes.Count >= 4)
                        {
                            // Every node after the first three is an address. For example, 3
                            // attributes and 5 addresses give 8 nodes, and an array of 5 filled
                            // from indexes 3 to 7.
                            string[] strMonitorPoint = new string[listNodes.Count - 3];
                            for (int i = 3; i < listNodes.Count; i++)
                            {
                                strMonitorPoint[i - 3] = listNodes[i].InnerText;
                            }

                            //监控线程轮询点位信号
                            Task taskMonitor = new Task(() =>
                            {

                                // Same stop rule as the single-device poll, but all addresses are
                                // read in one call with CommandCode.ER, and passes are 800 ms
                                // apart.
                                while (!SysteSetting.RepairState)
                                {
                                    // 轮询点位
                                    ((FatekProtocolYH)fp).ReadMixedData(listNodes[0].InnerText, (listNodes[1].InnerText == "" ? 500 : int.Parse(listNodes[1].InnerText)), listNodes[2].InnerText, CommandCode.ER, strMonitorPoint);
                                    //监控PLC频率调整
                                    System.Threading.Thread.Sleep(800);
                                }

                            });
                            taskMonitor.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }


        /// <summary>
        /// Completion handler for the mixed read: an empty result writes nothing, otherwise the
        /// whole dictionary goes to WriteMixed.
        /// </summary>
        private void fp_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                //点位有值设置为新值
                if (pointValue.Count > 0)
                {
                    WriteMixed(pointValue);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }
        /// <summary>
        /// Applies a batch of readings keyed by IO_Address to Device.xml in one load and one save,
        /// under lockClass.lockres.
        /// </summary>
        private void WriteMixed(Dictionary<string, string> pointValue)
        {
            try
            {
                lock (lockClass.lockres)
                {
                    using (XmlReader reader = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + "Device.xml"))
                    {
                        document = new XmlDocument();
                        document.Load(reader);
                        reader.Close();

                        //获取根节点元素
                        XmlElement elemRoot = null;
                        elemRoot = document.DocumentElement;

                        //查询指定值节点
                        XmlNodeList listNodes = null;

                        foreach (string strPoint in pointValue.Keys)
                        {

                            // Picks the device by its IO_Address child rather than by its Name, so
                            // the dictionary keys must match the addresses exactly as written in
                            // the file.
                            string xpath = string.Format("/Project/DeviceService[@Name='{0}']/Device[IO_Address='{1}']/IO_NewValue|/Project/DeviceService[@Name='{0}']/Device[IO_Address='{1}']/IO_Value", DeviceServiceName, strPoint);
                            listNodes = elemRoot.SelectNodes(xpath);
                            // Exactly two nodes are expected. An address missing from the file, or
                            // shared by two devices (four matches), is skipped without error.
                            if (listNodes.Count != 2)
                                continue;
                            // In document order with IO_NewValue before IO_Value, the stored value
                            // moves to IO_NewValue and the new reading goes into IO_Value.
                            listNodes[0].InnerText = listNodes[1].InnerText;
                            listNodes[1].InnerText = pointValue[strPoint];
                        }
                        elemRoot = null;
                        // Saved once after the loop, even if every key was skipped.
                        document.Save(AppDomain.CurrentDomain.BaseDirectory + "Device.xml");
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
}
