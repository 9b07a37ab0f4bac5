/*
 * Loads one named service's PLC settings from the XML device list, starts a Modbus TCP server, and
 * polls a FATEK PLC on a background thread, copying each reply into the RealTimeValueClass lists
 * by the Modbus address each point maps to. A read pass walks the scan groups in order: the scan
 * loop starts it, ReadPLC sends one group's read, and the reply handler stores the values,
 * advances iFlag and calls ReadPLC for the next group until the pass ends. iFlag and isReading are
 * the state the loop and the reply handler share. Separately, whatever is put into blWO is written
 * into input registers as work order, formula code and batch counts, and a work-order refresh
 * raised by the server is passed on through CustomFunCodeRefreshWOEvent. The constructor starts
 * all of this and Dispose stops it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ModbusTCP.DTC;
using ModbusTCP;
using System.Threading;
using System.ComponentModel;
using DeviceServiceEx;
using DeviceServiceEx.Device;
using DeviceService;

namespace ModbusInterface
{
    public class ModbusTcpInf : IDisposable
    {
        //PLC实时数据装载对象
        private DeviceServiceModel dsm;
        //IOModel 对象
        private IOModel iom = null;
        //FATEK 通讯协议模式
        private FatekProtocol fpScan = null;
        //扫描线程
        private Thread ScanThread;
        //Modbus Server对象
        private mbtServer ms = null;
        //装载所有与Modbus相关的工单信息
        public BindingList<string> blWO = new BindingList<string>();

        // Configure the delegate
        public delegate void CustomFunCodeRefreshWOArgs();
        // Create the event  
        public event CustomFunCodeRefreshWOArgs CustomFunCodeRefreshWOEvent;

        /// <summary>
        /// Full path of the device list read by the constructor, the XML folder under the
        /// application base directory.
        /// </summary>
        private string xmlFilePath = string.Empty;
        private XmlDocument xd = new XmlDocument();
        //私有成员定义
        private bool isRun = true;//启动扫描线程
        /// <summary>
        /// Index of the group being read. Only the read-complete handler advances it, and ReadPLC
        /// resets it to 0 after the last group. The scan loop starts a new pass only while it is 0
        /// and no pass is in progress.
        /// </summary>
        private int iFlag = 0;
        //一轮读取是否进行中
        private volatile bool isReading = false;
        //定义此类对象是否可以释放的标识位
        private bool _disposed = false;

        //构造函数
        public ModbusTcpInf(int CommType,string DeviceServiceName)
        {
            try
            {
                // The path comes from the application base directory, so it does not depend on the
                // working directory the process was started from.
                xmlFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "DeviceModels.xml");
                // First throws when no entry's Name equals DeviceServiceName, so the constructor
                // fails before the server or the scan thread is started.
                using (XmlReader reader = XmlReader.Create(xmlFilePath))
                    dsm = ((DeviceModels)new XmlSerializer(typeof(DeviceModels)).Deserialize(reader)).First(d => d.Name == DeviceServiceName);
                ms = new mbtServer();
                // The handler is attached before the server is run, so a refresh handled as soon
                // as the server starts already reaches CustomFunCodeRefreshWO.
                ms.CustomFunCodeRefreshWOEvent += new mbtServer.ParamEventArgs3(CustomFunCodeRefreshWO);

                ms.RunSocketServer();
                // Every change to blWO, including each single Add, rewrites all the work-order
                // registers through blWO_ListChanged.
                blWO.ListChanged += new ListChangedEventHandler(blWO_ListChanged);
                // A background thread does not keep the process alive after the foreground threads
                // end.
                ScanThread = new Thread(new ThreadStart(StartScan0)) { IsBackground = true };
                ScanThread.Start();
            }
            catch 
            {
                // Rethrows with the original stack, so the caller sees the XML, lookup or server
                // error as it was raised.
                throw;
            }
        }
       

        //工单列表发生变化事件
        void blWO_ListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                // Needs blWO to hold at least four entries: [0] work order, [1] formula code, [2]
                // planned batch, [3] actual batch; with fewer, the indexing below throws and the
                // exception goes back to whoever changed the list.
                List<IOModel> iml = (from o in RealTimeValueClass.blInputReg where o.Title == "WorkOrder" select o).ToList();
                string strWO = blWO[0].ToString();
                // Packs the text two characters per register into the WorkOrder registers in list
                // order: "WO12345" gives "WO", "12", "34", "5"; unused registers keep their old
                // text and characters past the last register are dropped.
                foreach (IOModel item in iml)
                {
                    if (strWO.Length == 0) break;
                    if (strWO.Length > 1)
                    {
                        item.StringValue = strWO.Substring(0, 2);
                        strWO = strWO.Substring(2);
                    }
                    else
                    {
                        item.StringValue = strWO;
                        strWO = string.Empty;
                    }
                }
                // Same two-character packing, from blWO[1] into the FormulaCode registers.
                iml = (from o in RealTimeValueClass.blInputReg where o.Title == "FormulaCode" select o).ToList();
                strWO = blWO[1].ToString();
                foreach (IOModel item in iml)
                {
                    if (strWO.Length == 0) break;
                    if (strWO.Length > 1)
                    {
                        item.StringValue = strWO.Substring(0, 2);
                        strWO = strWO.Substring(2);
                    }
                    else
                    {
                        item.StringValue = strWO;
                       strWO = string.Empty;
                    }
                }
                // This local hides the field iom; short.Parse throws on text outside the Int16
                // range, such as "40000", and a missing PlanBatch or ActualBatch register leaves
                // null here so the assignment throws.
                IOModel iom = (from o in RealTimeValueClass.blInputReg where o.Title == "PlanBatch" select o).FirstOrDefault<IOModel>();
                iom.Int16Value = short.Parse(blWO[2].ToString());
                iom = (from o in RealTimeValueClass.blInputReg where o.Title == "ActualBatch" select o).FirstOrDefault<IOModel>();
                iom.Int16Value = short.Parse(blWO[3].ToString());
            }
            catch
            {
                throw;
            }
        }

        //设置Bucket剩量
        public void SetBucketQty(int BucketNo, int BucketQty)
        {
            try
            {
                // Pads the bucket number to two digits: 3 gives TankStock03, 12 gives TankStock12,
                // 105 gives TankStock105.
                string tempTitle = string.Format("TankStock{0}", BucketNo.ToString().PadLeft(2, '0'));
                iom = RealTimeValueClass.blInputReg.Where((IOModel o) => o.Title == tempTitle).FirstOrDefault();
                // A bucket number with no matching register is ignored without error; the match is
                // kept in the field iom, which the reply handler also writes.
                if (iom != null) iom.IntValue = BucketQty;
            }
            catch
            {
                throw;
            }
        }
        //数据变化后，触发的事件
        //DA客户端读取时触发的事件
        private void DataChangeEventHandler(object subscriptionHandle, object requestHandle, Item[] values)
        {
            try
            {
                if (values != null)
                {
                    IOModel iom;
                    foreach (Item item in values)
                    {
                        DeviceModel dm = ltDM.Where((DeviceModel d) => d.ClientHandle == item.ClientHandle.ToString()).FirstOrDefault();
                        if (dm != null)
                        {
                            switch (dm.FunctionCode)
                            {
                                case "01":
                                    iom = RealTimeValueClass.blCoilStatus.Where((IOModel o) => o.Title == item.ClientHandle.ToString()).FirstOrDefault();
                                    if (iom != null) iom.BitValue = item.BooleanValue;
                                    break;
                                case "02":
                                    iom = RealTimeValueClass.blInputStatus.Where((IOModel o) => o.Title == item.ClientHandle.ToString()).FirstOrDefault();
                                    if (iom != null) iom.BitValue = item.BooleanValue;
                                    break;
                                case "03":
                                    iom = RealTimeValueClass.blHoldingReg.Where((IOModel o) => o.Title == item.ClientHandle.ToString()).FirstOrDefault();
                                    if (iom != null)
                                    {
                                        switch (dm.DataType)
                                        {
                                            
                                            case "REAL":
                                                iom.FloatValue = (float)(item.DecimalValue / Math.Pow(10, item.DecimalDigit));
                                                break;
                                            case "INT":
                                                iom.Int16Value = (Int16)item.DecimalValue;
                                                break;
                                            case "DINT":
                                                iom.IntValue = item.DecimalValue;
                                                break;
                                        }
                                    }                                    
                                    break;
                                case "04":
                                    iom = RealTimeValueClass.blInputReg.Where((IOModel o) => o.Title == item.ClientHandle.ToString()).FirstOrDefault();
                                    if (iom != null)
                                    {
                                        switch (dm.DataType)
                                        {
                                            case "REAL":
                                                iom.FloatValue = (float)(item.DecimalValue / Math.Pow(10, item.DecimalDigit));
                                                break;
                                            case "INT":
                                                iom.Int16Value = (Int16)item.DecimalValue;
                                                break;
                                            case "DINT":
                                                iom.IntValue = item.DecimalValue;
                                                break;
                                        }
                                    }
                                    break;
                            }

                        }
                        
                    }
                }
            }
            catch(Exception ex)
            {
                ModbusTCP.DTC.Log.GetIns().WriteErrorLog(ex, ModbusTCP.DTC.Log.LogType.BusinessLogic);
            }
        }

        //轮询PLC数据
        private void StartScan0()
        {
            try
            {
                // The protocol object and its completion handler are set up once on the scan
                // thread, before the loop.
                fpScan = new FatekProtocol();
                fpScan.ReadSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpScan_ReadSeriesDataComplete);
                while (isRun)
                {
                    // With no scan groups the loop ends and the thread exits, so nothing is
                    // polled.
                    if (dsm.ListDeviceGroup.Count <= 0) break;
                    // A new pass starts only after the previous one has closed in ReadPLC; the
                    // check runs once a second, so a finished pass waits up to one second before
                    // the next begins.
                    if (iFlag == 0 && !isReading)
                    {
                        isReading = true;
                        ReadPLC();
                    }
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                // An exception here ends the loop and the thread, so this instance stops scanning.
                ModbusTCP.DTC.Log.GetIns().WriteErrorLog(ex, ModbusTCP.DTC.Log.LogType.BusinessLogic);
            }
        }
        //读取PLC数据
        private void ReadPLC()
        {
            try
            {
                // Reached once the reply handler has moved past the last group: with three groups,
                // iFlag becomes 3 after the third reply and the pass closes here.
                if (iFlag >= dsm.ListDeviceGroup.Count)
                {
                    iFlag = 0;
                    isReading = false;
                    return;
                }
                // IOType "M" reads with CommandCode.M and any other value, null included, with
                // CommandCode.D; a non-numeric Port makes int.Parse throw, which ends the pass in
                // the catch.
                if (dsm.ListDeviceGroup[iFlag].IOType == "M")
                {
                    // The values for this group are handled in fpScan_ReadSeriesDataComplete,
                    // which uses iFlag to find the group and then calls ReadPLC again.
                    fpScan.ReadSeriesData(dsm.IP, int.Parse(dsm.Port), dsm.StationNo, CommandCode.M, dsm.ListDeviceGroup[iFlag].IO_Address, dsm.ListDeviceGroup[iFlag].Length);
                }
                else
                {
                    fpScan.ReadSeriesData(dsm.IP, int.Parse(dsm.Port), dsm.StationNo, CommandCode.D, dsm.ListDeviceGroup[iFlag].IO_Address, dsm.ListDeviceGroup[iFlag].Length);
                }
            }
            catch (Exception ex)
            {
                // A failure here is logged, no read is sent for this group, and the pass ends so
                // the scan loop can start a new one.
                ModbusTCP.DTC.Log.GetIns().WriteErrorLog(ex, ModbusTCP.DTC.Log.LogType.BusinessLogic);
                iFlag = 0;
                isReading = false;
            }
        }
        /// <summary>
        /// Reply keys are PLC addresses and are looked up in the group at iFlag, so iFlag must not
        /// change between the request and this call.
        /// </summary>
        private void fpScan_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // An empty reply leaves iFlag unchanged, so ReadPLC requests the same group again
                // at once.
                if (pointValue.Count > 0)
                {
                    foreach (KeyValuePair<string, string> kvp in pointValue)
                    {
                        // Keys not listed in the group are skipped; FunctionCode then picks coils
                        // (01), input status (02), holding registers (03) or input registers (04),
                        // matched by ModbusAddress, and any other code writes nothing.
                        DeviceModel dm = dsm.ListDeviceGroup[iFlag].ListDevice.Where((DeviceModel o) => o.IO_Address == kvp.Key).FirstOrDefault<DeviceModel>();
                        if (dm != null)
                        {
                            switch (dm.FunctionCode)
                            {
                                case "01":
                                    iom = RealTimeValueClass.blCoilStatus.Where((IOModel m) => m.IOAddress == dm.ModbusAddress).FirstOrDefault<IOModel>();
                                    // Only the exact text "1" sets the bit; any other text clears
                                    // it.
                                    if (iom != null) iom.BitValue = kvp.Value == "1";
                                    break;
                                case "02":
                                    iom = RealTimeValueClass.blInputStatus.Where((IOModel m) => m.IOAddress == dm.ModbusAddress).FirstOrDefault<IOModel>();
                                    if (iom != null) iom.BitValue = kvp.Value == "1";
                                    break;
                                case "03":
                                    iom = RealTimeValueClass.blHoldingReg.Where((IOModel m) => m.IOAddress == dm.ModbusAddress).FirstOrDefault<IOModel>();
                                    if (iom != null)
                                    {
                                        switch (dm.DataType)
                                        {
                                            case "REAL":
                                                // REAL divides the converted value by ten to the
                                                // point's Decimals: 1234 with Decimals 2 is stored
                                                // as 12.34, and Decimals 0 leaves it unchanged.
                                                iom.FloatValue = (float)(FunctionHelper.GetIns().Convert16To10(kvp.Value, true) / Math.Pow(10, dm.Decimals));
                                                break;
                                            case "INT":
                                                // In the default unchecked context the cast keeps
                                                // only the low 16 bits, so 40000 is stored as
                                                // -25536.
                                                iom.Int16Value = (Int16)FunctionHelper.GetIns().Convert16To10(kvp.Value, true);
                                                break;
                                            case "DINT":
                                                // DINT stores the converted value as is; a DataType
                                                // other than REAL, INT or DINT writes nothing.
                                                iom.IntValue = FunctionHelper.GetIns().Convert16To10(kvp.Value, true);
                                                break;
                                        }
                                    }                                    
                                    break;
                                case "04":
                                    iom = RealTimeValueClass.blInputReg.Where((IOModel m) => m.IOAddress == dm.ModbusAddress).FirstOrDefault<IOModel>();
                                    if (iom != null)
                                    {
                                        switch (dm.DataType)
                                        {
                                            case "REAL":
                                                iom.FloatValue = (float)(FunctionHelper.GetIns().Convert16To10(kvp.Value, true) / Math.Pow(10, dm.Decimals));
                                                break;
                                            case "INT":
                                                iom.Int16Value = (Int16)FunctionHelper.GetIns().Convert16To10(kvp.Value, true);
                                                break;
                                            case "DINT":
                                                iom.IntValue = FunctionHelper.GetIns().Convert16To10(kvp.Value, true);
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    // Advanced only after all points of the reply are stored, so the next ReadPLC
                    // moves to the following group or closes the pass.
                    iFlag++;
                }
                ReadPLC();                
            }
            catch (Exception ex)
            {
                ModbusTCP.DTC.Log.GetIns().WriteErrorLog(ex, ModbusTCP.DTC.Log.LogType.BusinessLogic);
                // On an error the rest of this reply is dropped and the pass moves on to the next
                // group.
                iFlag++;
                ReadPLC();
            }
        }

        /// <summary>
        /// Relays the server's work-order refresh to this class's subscribers; with none attached
        /// it does nothing.
        /// </summary>
        private void CustomFunCodeRefreshWO()
        {
            if (CustomFunCodeRefreshWOEvent != null)
                CustomFunCodeRefreshWOEvent.Invoke();
        }

        //OPCServer对象定义
        private DeviceServiceEx.IOPCServer IOPCServer = null;
        //Device 通道管理及分组
        private Channel<Group<Item>> IDeviceChannel;
        //装载地址编写步骤的list
        private List<DeviceModel> ltDM;
        #region IDisposable 成员
        public void Dispose()
        {
            Dispose(true); // 释放所有资源。   
            // After an explicit Dispose the finalizer does not run.
            GC.SuppressFinalize(this);
        }
        ~ModbusTcpInf()
        {
            // The finalizer only marks the object disposed, because the managed objects it holds
            // may already have been finalized.
            Dispose(false);// 释放非托管资源。   
        }
        protected virtual void Dispose(bool disposing)
        {
            // Any exception while releasing is swallowed, so Dispose and the finalizer do not
            // throw.
            try
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        // Clearing isRun ends the scan loop at its next check.
                        isRun = false;
                        if (ms != null) ms.Dispose();
                        // The handler is detached before fpScan is disposed, so a reply raised
                        // later no longer reaches fpScan_ReadSeriesDataComplete and calls ReadPLC.
                        if (fpScan != null) fpScan.ReadSeriesDataComplete -= fpScan_ReadSeriesDataComplete;
                        if (fpScan != null) fpScan.Dispose();
                        if (ScanThread != null) ScanThread.Abort();
                    }
                    _disposed = true;
                }
            }
            catch { }
        }
        #endregion
    }
}
