/*
 * Runs one online manual weighing station as a WPF control. The constructor opens the serial scale
 * from the ScaleCOM setting and wires the transport chosen by Mtd.CommType. It then starts
 * background loops for scale and PLC status, for real-time signals and, with MSCommunicationType
 * 1, for polling the scale. A batch runs once GetWorkOrderDetail has loaded ingredients into the
 * static CurrentWorkOrder and MeteringStart has been called: MeterJudge picks the next waiting
 * ingredient, MaterialWeighingRun waits for a stable zero and then drives the lights, and the
 * stable-time watcher or a rising weight-confirm signal calls WeightUpLoad, which stores the net
 * weight against PreSumWeight and loops back into MeterJudge. When no ingredient is left waiting,
 * MeterJudge copies the batch, gives it a barcode, clears the shared state and raises
 * BatchComppleteEvent, while a rising barcode-print signal separately reprints a finished batch
 * and raises QueueChange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model.ManualPC;
using AutoScale.BLL.ManualPC;
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using Common;
using System.Data;
using System.Threading.Tasks;
using PCManualScale;
using AutoScale.Model;
using System.Configuration;
using LogType = global::Common.Log.LogType;
using WorkOrderModel = AutoScale.Model.ManualPC.WorkOrderModel;

namespace AutoScale.Business.StationUI.OnLineManual
{

    /// <summary>
    /// Base control for an online manual weighing station: reads a serial scale, steps through the
    /// current work order's ingredients, checks each net weight against the ingredient's limits,
    /// drives the green weighing light over PLC, OPC or the sub-driver path, and raises
    /// batch-complete and reprint events.
    /// </summary>
    public class ManualScalePCMS : UserControl
    {
        /// <summary>
        /// 工单模型内容
        /// </summary>
        public static AutoScale.Model.ManualPC.WorkOrderModel CurrentWorkOrder = new AutoScale.Model.ManualPC.WorkOrderModel();
        /// <summary>
        /// 站名
        /// </summary>
        public string StationName = "OnlinePCMS";
        /// <summary>
        /// Scratch list reused for each log write. A caller clears it, adds one or more lines and
        /// passes it to WriteReadmeLog. The OPC and sub-driver light methods replace it with a new
        /// list instead of clearing it. It is created in the string constructor, so an instance
        /// made with the parameterless constructor has no list until something assigns one.
        /// </summary>
        public ArrayList arrLog;
        /// <summary>
        /// 磅单位
        /// </summary>
        public string ScaleUnit = "kg";
        /// <summary>
        /// 获取磅离线时间
        /// </summary>
        public int ScaleOffLineTime = 0;
        /// <summary>
        /// 前置累计
        /// </summary>
        public decimal PreSumWeight = 0;
        /// <summary>
        /// 零点确认中标志位
        /// </summary>
        public bool IsZeroing = false;
        /// <summary>
        /// 配方详细解析系列化
        /// </summary>
        public ConvertHelper<FormulaDetail> chFormulaDetail = new ConvertHelper<FormulaDetail>();
        /// <summary>
        /// 手工工单
        /// </summary>
        public B_WorkOrder bWorkOrder = new B_WorkOrder();
        /// <summary>
        /// 称量记录
        /// </summary>
        public B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();
        /// <summary>
        /// 当前称量原料
        /// </summary>
        public FormulaDetail WeighingMaterial = new FormulaDetail();
        /// <summary>
        /// 当前称量原料号
        /// </summary>
        public string CurMeteringMaterialNo = string.Empty;
        /// <summary>
        /// 串口称重类
        /// </summary>
        public ScalePort netGetWeight;

        /// <summary>
        /// 实时稳定量时间
        /// </summary>
        protected StableTimesClass stWeighingTimes;
        /// <summary>
        /// 实时上报信号稳定时间
        /// </summary>
        protected StableTimesClass stSignalTimes;
        /// <summary>
        /// 条码列印机
        /// </summary>
        public AutoScale.BarcodePrint.Printer barcodePrinter;
        /// <summary>
        /// 刷新工单显示
        /// </summary>
        public Action RefreshWorkOrderShow;

        /// <summary>
        /// Device service entry matched by station name on the PLC path. Its IP, its Port (parsed
        /// with int.Parse on every request) and its StationNo address every Fatek request made by
        /// the loopback, real-time and green-light calls. It is set only when CommType is 0.
        /// </summary>
        public AutoScale.Business.Common.SystemClass.DeviceService ds;
        /// <summary>
        /// Group named "MS_RealTimeValue" in the PLC device service. The IO_Address of each of its
        /// devices is polled, and each reply is mapped back to a device Title in
        /// fpRealTimeValue_ReadMixedDataComplete. When the group is missing, ReadRealTimeValue does
        /// not poll at all.
        /// </summary>
        public Group gRealTimeValue;
        /// <summary>
        /// Group named "MS_WeighingLight". PLCWriteGreenLight looks in it for the device titled
        /// "GreenLight" and writes that device's IO_Address.
        /// </summary>
        public Group gWeighingLight;
        /// <summary>
        /// Three separate FatekProtocol instances are used, each with its own completion event:
        /// this one answers the loopback connection checks, fpRealTimeValue answers the mixed reads
        /// of the confirm and print signals, and fpGreenLight answers the light writes. Each reply
        /// therefore reaches exactly one handler.
        /// </summary>
        public FatekProtocol FpConnectionStatus;
        public FatekProtocol fpRealTimeValue;
        public FatekProtocol fpGreenLight;
        /// <summary>
        /// OPC-path fields, set only when CommType is 1. The three groups are created
        /// asynchronously by the InitLoad methods, so they can still be null for a short time after
        /// the constructor has returned.
        /// </summary>
        private DeviceServiceEx.IOPCServer IOPCServer;
        private DeviceServiceEx.Device.Channel<DeviceServiceEx.Device.Group<DeviceServiceEx.Device.Item>> IDeviceChannel;
        private DeviceServiceEx.IOPCGroup IOPCGroupPLCConnectionState;
        private DeviceServiceEx.IOPCGroup IOPCGroupRealTimeValue;
        private DeviceServiceEx.IOPCGroup IOPCGroupGreenLight;
        /// <summary>
        /// Sub-driver fields, set only when CommType is 2. The channel is matched by LineNo in the
        /// same way as on the OPC path, and the two groups are created asynchronously by
        /// InitLoadSubRealTimeValue and InitLoadSubGreenLight.
        /// </summary>
        private DriverServiceEx.ISubServer ISubServer;
        private DriverServiceEx.Device.Channel<DriverServiceEx.Device.Group<DriverServiceEx.Device.Item>> ISubDeviceChannel;
        private DriverServiceEx.ISubGroup ISubGroupRealTimeValue;
        private DriverServiceEx.ISubGroup ISubGroupGreenLight;

        /// <summary>
        /// 批次完成上报
        /// </summary>
        public event Action<AutoScale.Model.ManualPC.WorkOrderModel> BatchComppleteEvent;

        /// <summary>
        /// 读取实时值线程开关
        /// </summary>
        protected bool IsReadRealTime = false;
        public bool DischargeCoverIsOpen = false;
        /// <summary>
        /// 手工磅
        /// </summary>
        public ManualScalePCMS()
        { }
        /// <summary>
        /// Sets up the printer, the stable-time watcher, the scale port and the transport for
        /// Mtd.CommType, then starts the background loops. Failures are logged instead of thrown,
        /// so a constructed instance can be only partly set up, for example with no scale port or
        /// no device service.
        /// </summary>
        public ManualScalePCMS(string stationName)
        {
            try
            {
                // The log list is created first because every later step, including the catch
                // blocks, writes through it.
                arrLog = new ArrayList();
                // The factory-code match is case-insensitive on this side only, because only
                // FactoryCode is upper-cased before comparing with Mtd.FactoryCode2DBarcode.
                if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == Mtd.FactoryCode2DBarcode)
                {
                    // With barcode creation on and a matching factory code, the printer is built
                    // with a fixed name. Otherwise it is built with the station name passed in.
                    barcodePrinter = new AutoScale.BarcodePrint.Printer("MMicroScale012DBarcode");
                }
                else
                {
                    barcodePrinter = new AutoScale.BarcodePrint.Printer(stationName);
                }
                // CurrentWorkOrder is static, so each new instance replaces the state object that
                // every other instance and every binding on the shared work order sees.
                CurrentWorkOrder.CurrentState = new StateModel();
                CurMeteringMaterialNo = string.Empty;
                stWeighingTimes = new StableTimesClass();
                stWeighingTimes.stableTimesModel = new StableTimesModel();
                // The watcher reports through StableTimesReadCompleted with a boxed bool. It is
                // armed with limits and a duration only in MaterialWeighingRun, after the zero
                // check.
                stWeighingTimes.StableTimesReadCompleted += new Action<object>(stWeighingTimes_StableTimesCompleted);
                try
                {
                    // ScaleCOM must hold exactly five comma-separated fields: port name, baud
                    // rate, parity as an integer, data bits, and stop bits as an integer. With any
                    // other count no scale port is created, netGetWeight stays null, and every
                    // WriteR/WriteT/WriteZ call returns without sending.
                    string[] scaleCom = ConfigurationManager.AppSettings["ScaleCOM"].ToString().Split(',');
                    if (scaleCom.Count() == 5)
                    {
                        // Parity and StopBits are cast straight from integers onto the
                        // System.IO.Ports enums. For example "COM1,9600,0,8,1" gives Parity.None
                        // and StopBits.One.
                        netGetWeight = new ScalePort(scaleCom[0], int.Parse(scaleCom[1]), (System.IO.Ports.Parity)int.Parse(scaleCom[2]),
                            int.Parse(scaleCom[3]), (System.IO.Ports.StopBits)int.Parse(scaleCom[4]));
                        // The data handler is virtual and empty in this class, so readings
                        // received on the port become weights only in code that overrides it.
                        // GetScaleWeightData is the parser available for that.
                        netGetWeight.DataReceived += new PCManualScale.ReceiveEvent.StringDataReceivedHandler(netGetWeight_DataReceived);
                        // The port is opened only after the handler is attached, so no reading
                        // arrives before a subscriber exists.
                        netGetWeight.Open();
                    }
                }
                catch (Exception ee)
                {
                    // A bad ScaleCOM value, such as a non-numeric baud rate, or a port that will
                    // not open, is logged and shown to the user. The constructor carries on, so
                    // the transport setup and the background loops still run.
                    Log.GetIns().WriteErrorLog(ee, LogType.Error);
                    MessageBox.Show(ee.Message);
                }
                // CommType picks the light and real-time transport: 0 is a direct PLC on
                // FatekProtocol, 1 is an OPC server, 2 is the sub-driver server. Only the fields
                // for the chosen path are set up here.
                if (Mtd.CommType == 0)//PLC
                {
                    // When no device service matches stationName, ds is null. The next line then
                    // throws, and the outer catch only logs it, so the monitoring task below never
                    // starts.
                    ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == stationName).FirstOrDefault();
                    // Either group can be null when the device service has no group of that name.
                    // ReadRealTimeValue checks gRealTimeValue for null before polling.
                    gRealTimeValue = ds.listGroups.Where(d => d.Name == "MS_RealTimeValue").FirstOrDefault();
                    gWeighingLight = ds.listGroups.Where(d => d.Name == "MS_WeighingLight").FirstOrDefault();
                    FpConnectionStatus = new FatekProtocol();
                    // Each handler is attached before any request is sent on its instance, so no
                    // reply is missed. The requests begin only in the background task started
                    // below.
                    FpConnectionStatus.LoopBackComplete += new PLCRespondHandler(FpConnectionStatus_LoopBackComplete);
                    fpGreenLight = new FatekProtocol();
                    fpGreenLight.WriteMixedDataComplete += new PLCRespondHandler(fpGreenLight_WriteMixedDataComplete);
                    fpRealTimeValue = new FatekProtocol();
                    fpRealTimeValue.ReadMixedDataComplete += new PLCRespondHandler(fpRealTimeValue_ReadMixedDataComplete);
                }
                else if (Mtd.CommType == 1)//OPC
                {
                    // The OPC server and the device list come from a shared system setting. The
                    // channel is the one whose LineNo equals the machine ID as a string, so a
                    // missing line leaves IDeviceChannel null.
                    IOPCServer = OPC.MicroScale.Business.Common.SystemManage.SystemClass.OPCSystemSetting.IOPCServer;
                    IDeviceChannel = OPC.MicroScale.Business.Common.SystemManage.SystemClass.OPCSystemSetting.IDeviceService.ListItems
                        .Where(line => line.LineNo == Mtd.MachineID.ToString()).FirstOrDefault();
                }
                else if (Mtd.CommType == 2)
                {
                    ISubServer = CustomScale.Business.Common.SystemManage.SystemClass.SubsystemSetting.ISubServer;
                    ISubDeviceChannel = CustomScale.Business.Common.SystemManage.SystemClass.SubsystemSetting.IDeviceService?.ListItems
                        .Where(line => line.LineNo == Mtd.MachineID.ToString()).FirstOrDefault();
                }
                // All monitoring loops start on one background task so the constructor returns
                // without waiting on devices. SystemReset and ReadWeightData run only after the
                // transport-specific setup calls have returned.
                Task task = new Task(() =>
                {
                    // TestState, TestPLCState and ReadRealTimeValue each start their own loop and
                    // return at once. This task therefore finishes quickly, and the loops keep
                    // running after it has finished.
                    TestState();
                    if (Mtd.CommType == 0)
                    {
                        TestPLCState();
                        // IsReadRealTime is set before ReadRealTimeValue is called because the
                        // polling loop inside runs only while this flag is true.
                        IsReadRealTime = true;
                        ReadRealTimeValue();
                    }
                    else if (Mtd.CommType == 1)
                    {
                        // Each InitLoad call creates one OPC group on its own BackgroundWorker and
                        // returns before the group exists. Signals and light writes start to work
                        // only once the matching group has been created.
                        InitLoadPLCConnectionState();
                        InitLoadOPCRealTimeValue();
                        InitLoadGreenLight();
                    }
                    else if (Mtd.CommType == 2)
                    {
                        InitLoadSubRealTimeValue();
                        InitLoadSubGreenLight();
                    }
                    // SystemReset runs after the transport setup. Scale polling, when enabled,
                    // starts last.
                    SystemReset();
                    // MSCommunicationType 1 means the scale is polled with "R" commands and tared
                    // from this PC. With 0, readings are expected to arrive from the scale on
                    // their own.
                    if (Mtd.MSCommunicationType == 1)
                        ReadWeightData();
                });
                task.Start();
                // The weighing parameters are loaded on the calling thread and may finish before
                // the background task has read them.
                RealTimeValueMS.manualWeightingParameter.GetMSWeightParams();
            }
            catch (Exception eee)
            {
                // Anything that escapes the inner try, such as a missing ScaleCOM key, a null
                // device service or a failing parameter load, is only logged here. Construction
                // still completes.
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// 稳定量时间完成
        /// </summary>
        public virtual void stWeighingTimes_StableTimesCompleted(object StableTimesFlag)
        {
            try
            {
                // The flag arrives as an object and is unboxed here. A false flag does nothing,
                // and a value that is not a boxed bool throws and is caught below.
                if ((bool)StableTimesFlag)
                {
                    // This check stops a second upload. Once WeightConformFinish or an earlier
                    // timer event has cleared MaterialMetering, a late event from the watcher is
                    // ignored.
                    if (CurrentWorkOrder.CurrentState.MaterialMetering)
                    {
                        // The log line records the configured WeightStableTimes, which is the
                        // number of seconds the weight had to stay inside the limits.
                        arrLog.Clear(); arrLog.Add(string.Format("重量稳定{0}秒后自动确认", RealTimeValueMS.manualWeightingParameter.WeightStableTimes));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                        // MaterialMetering is cleared on the UI thread before the upload, so the
                        // light loop in LightJudge ends and the same weight cannot be confirmed a
                        // second time.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            CurrentWorkOrder.CurrentState.MaterialMetering = false;
                        }));
                        // The uploaded value is the net amount for this ingredient: the scale
                        // reading minus what the earlier ingredients already put on the scale. For
                        // example, 12.5 read with 10.0 already accumulated gives 2.5.
                        WeightUpLoad(CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight);
                    }
                }
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
                MessageBox.Show(ee.Message);
            }
        }
        /// <summary>
        /// 秤数据返回
        /// </summary>
        protected virtual void netGetWeight_DataReceived(object sender, string data)
        {
        }
        /// <summary>
        /// 站状态检测
        /// </summary>
        private void TestState()
        {
            try
            {
                Task task = new Task(() =>
                    {
                        // This loop never ends and runs once per constructed instance.
                        while (true)
                        {
                            // The counter and ScaleState are changed on the UI thread because
                            // CurrentState is bound to the UI. Invoke blocks this loop until that
                            // update has run.
                            this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // The counter grows by 1 every 100 ms, and any value above 3
                                    // marks the scale offline, which is about 0.4 s after the last
                                    // reset. Nothing in this class sets the counter back, and
                                    // ScaleState is never set to true here. Other code has to do
                                    // both, or WeightConformFinish will refuse manual confirms.
                                    ScaleOffLineTime++;
                                    if (ScaleOffLineTime > 3)
                                        CurrentWorkOrder.CurrentState.ScaleState = false;
                                }));
                            System.Threading.Thread.Sleep(100);
                        }

                    });
                task.Start();
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
                MessageBox.Show(eee.Message);
            }
        }

        bool isState = false;
        /// <summary>
        /// 通信设备状态检测
        /// </summary>
        private void TestPLCState()
        {
            try
            {
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        // sleepTime starts at 0, so the first loopback is sent at once. From the
                        // first cycle on it is 5000 ms, so a cycle lasts between about 5 s and 10
                        // s, depending on how fast the reply comes.
                        Thread.Sleep(sleepTime);
                        // isState must be reset before the request is sent; otherwise a reply left
                        // over from the previous cycle would count as success.
                        isState = false;
                        System.GC.Collect();
                        // The loopback request goes to the device service's address. A reply
                        // arrives in FpConnectionStatus_LoopBackComplete, which sets isState and
                        // reports the connection as up.
                        FpConnectionStatus.LoopBack(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.PLC_LOOPBACK, "ABC");

                        sleepTime = 5000;
                        int i = 0;
                        // Polls in 100 ms steps, up to 50 steps (5000 ms), and leaves early once
                        // the reply arrives.
                        while (i * 100 < 5000)
                        {
                            if (isState)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                            i++;
                        }
                        // Only a failure is reported from this loop. A success has already been
                        // reported by the reply handler, so PLCState is written once per cycle
                        // either way.
                        if (isState)
                        {
                        }
                        else
                        {
                            isPLCStateChange(false);
                        }
                    }

                });
                task.Start();
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        private void FpConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Any non-empty loopback reply counts as connected. The content is not checked.
                if (pointValue.Count > 0)
                {
                    isState = true;
                    // PLCState is set from the reply handler's thread, not the UI thread.
                    isPLCStateChange(true);
                     
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// This is the one place that writes PLCState. The loopback reply, the loopback timeout and
        /// the OPC state handler all go through it, and an exception, for example when CurrentState
        /// is null, is only logged.
        /// </summary>
        private void isPLCStateChange(bool isConnection)
        {
            try
            {
                CurrentWorkOrder.CurrentState.PLCState = isConnection;
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// Subscribes to the OPC "PLCState" group. Changes arrive in PLCStateDataChangeHandler. The
        /// worker is disposed when it completes, so the using block only covers the case where
        /// starting it throws.
        /// </summary>
        private void InitLoadPLCConnectionState()
        {
            try
            {
                using (BackgroundWorker bgWorker = new BackgroundWorker()) 
                {
                    bgWorker.DoWork += new DoWorkEventHandler(
                        delegate(object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                // The group is created with PLCStateDataChangeHandler as its
                                // change callback. Only the returned group is kept, in
                                // IOPCGroupPLCConnectionState.
                                IOPCGroupPLCConnectionState = IOPCServer.CreateGroup(IDeviceChannel, "PLCState", PLCStateDataChangeHandler);
                            }
                            catch (Exception e1)
                            {
                                Log.GetIns().WriteErrorLog(e1, LogType.Error);
                            }
                        }
                    );
                    bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        delegate(object send, RunWorkerCompletedEventArgs args)
                        {
                            bgWorker.Dispose();
                        }
                    );
                    bgWorker.RunWorkerAsync();//执行异步操作
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        public void PLCStateDataChangeHandler(object subscriptionHandle, object requestHandle, DeviceServiceEx.Device.Item[] values)
        {
            try
            {
                // A null batch of values is ignored. A null Quality on a handle 1 or 2 item throws
                // at ToLower, and the catch below then skips the rest of that batch.
                if (values != null)
                {
                    foreach (var v in values)
                    {
                        // Client handle 1 carries the connected state as it is, and handle 2
                        // carries it inverted. Only items with a good result and "good" quality
                        // change PLCState, and when both handles appear in one update, the later
                        // one wins.
                        switch (v.ClientHandle)
                        {
                            case 1:
                                // Quality is compared after ToLower, so "Good" and "GOOD" both
                                // pass.
                                if (v.ResultID && v.Quality.ToLower() == "good")
                                {
                                    isPLCStateChange(v.BooleanValue);
                                }
                                break;
                            case 2:
                                if (v.ResultID && v.Quality.ToLower() == "good")
                                {
                                    isPLCStateChange(!v.BooleanValue);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// Shared between cycles of TestPLCState. It starts at 0 for an immediate first loopback
        /// and is set to 5000 after each send.
        /// </summary>
        int sleepTime = 0;
        bool isSystemReset = true;
        private void SystemReset()
        {
            try
            { 
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// Polling loop for MSCommunicationType 1. It asks for a reading every 300 ms. While
        /// metering is on, no ingredient is finished yet, the PC does the taring, and the reading
        /// is below ZeroLowerlimit, it sends zero ("Z") and then tare ("T") 200 ms apart, so a
        /// negative drift before the first ingredient is cleared on the scale.
        /// </summary>
        private void ReadWeightData()
        {
            try
            {
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        // The "R" request asks the scale for one reading, and the reply comes back
                        // through the port's DataReceived handler. One loop cycle takes at least
                        // 300 ms.
                        WriteR();
                        Thread.Sleep(300);
                        // This condition runs on a background thread against the live formula
                        // list, which the UI thread clears in WorkBatchCommandEndClear.
                        bool noneFinished = false;
                        try
                        {
                            // When reading the list throws, noneFinished stays false, and no
                            // zeroing is done in that cycle.
                            noneFinished = CurrentWorkOrder.listFormulaDetails.Where(ms => ms.MaterialMeteringState == MaterialMeteringStateEnum.Finish).Count() < 1;
                        }
                        catch (Exception ee)
                        {
                            Log.GetIns().WriteErrorLog(ee, LogType.Error);
                        }
                        // All four conditions are needed. The PC must be the one taring, no
                        // ingredient of this batch may be finished, a batch must be metering, and
                        // the gross reading must be below ZeroLowerlimit. For example, with
                        // ZeroLowerlimit set to -0.05, a reading of -0.2 qualifies.
                        if (!RealTimeValueMS.manualWeightingParameter.IsManualTare &&
                            noneFinished &&
                            CurrentWorkOrder.CurrentState.SystemMetering &&
                            CurrentWorkOrder.CurrentState.RealWeight < RealTimeValueMS.manualWeightingParameter.ZeroLowerlimit)
                        {
                           
                                // A cycle that sends zero and tare lasts about 700 ms: 300 ms
                                // after R, 200 ms after Z and 200 ms after T.
                                WriteZ();
                                Thread.Sleep(200);
                                WriteT();
                                Thread.Sleep(200);
                            
                        }

                    }
                });
                task.Start();
            }
            catch (Exception eee)
            {
                // Only an error raised while creating or starting the task is shown here. Errors
                // inside the loop go to the handlers of WriteR, WriteZ and WriteT.
                MessageBox.Show(eee.Message);
            }
        }
        /// <summary>
        /// The scale command senders lock on the port, so the polling loop and the tare/zero calls
        /// on other threads never interleave a write. Each one returns without sending when the
        /// port was never created or is closed.
        /// </summary>
        private void WriteR()
        {
            try
            {
                // The check before the lock is needed because lock throws on a null reference. The
                // check inside the lock repeats it and also requires the port to be open.
                if (null == netGetWeight) return;
                lock (netGetWeight)
                {
                    if (null != netGetWeight && netGetWeight.IsOpen)
                        netGetWeight.SendData("R", false);
                }
            }
            catch (Exception ee)
            {
                // A send error is shown in a message box and not logged. This can happen on the
                // polling thread or on any other caller's thread.
                MessageBox.Show(ee.Message);
            }
        }
        private void WriteT()
        {
            try
            {
                if (null == netGetWeight) return;
                lock (netGetWeight)
                {
                    if (null != netGetWeight && netGetWeight.IsOpen)
                        netGetWeight.SendData("T", false);
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }
        private void WriteZ()
        {
            try
            {
                if (null == netGetWeight) return;
                lock (netGetWeight)
                {
                    if (null != netGetWeight && netGetWeight.IsOpen)
                        netGetWeight.SendData("Z", false);
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }
        #region 实时值处理

        /// <summary>
        /// 获取实时值，头皮料仓等物理特征
        /// </summary>
        private void ReadRealTimeValue()
        {
            try
            {
                BackgroundWorker bg = new BackgroundWorker();
                bg.DoWork += new DoWorkEventHandler(
                    delegate(object send, DoWorkEventArgs args)
                    {
                        // The address list is built once, before the loop starts, so devices added
                        // to the group afterwards are never polled.
                        if (gRealTimeValue != null && gRealTimeValue.listDevices.Count > 0)
                        {
                            List<string> listAddress = new List<string>();
                            foreach (Device d in gRealTimeValue.listDevices)
                            {
                                listAddress.Add(d.IO_Address);
                            }
                            // Every 200 ms a single ReadMixedData request asks for all the
                            // addresses at once. The reply arrives in
                            // fpRealTimeValue_ReadMixedDataComplete, not here.
                            while (IsReadRealTime)
                            {
                                fpRealTimeValue.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.PLC_READ,
                                    listAddress.ToArray());
                                System.Threading.Thread.Sleep(200);
                            }
                        }
                    }
                );
                bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    delegate(object send, RunWorkerCompletedEventArgs args)
                    {
                        // The worker is disposed only after the loop ends, which happens when
                        // IsReadRealTime becomes false.
                        bg.Dispose();
                    }
                );
                bg.RunWorkerAsync();//执行异步操作
                
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// Maps each returned address back to its device by IO_Address and passes "WeightConfirm"
        /// and "BarcodePrint" on to the edge-triggered properties. Only the string "1" counts as
        /// true.
        /// </summary>
        protected virtual void fpRealTimeValue_ReadMixedDataComplete(object sender, Dictionary<string,string> pointValue)
        {
            try
            {
                foreach (string key in pointValue.Keys)
                {
                    // Each returned key is compared with every device in the group, so a key that
                    // matches no IO_Address is ignored.
                    foreach (Device d in gRealTimeValue.listDevices)
                    {
                        if (key == d.IO_Address)
                        {
                            switch (d.Title)
                            {
                                // Both properties react only to a change. A "1" that is read again
                                // on each 200 ms poll triggers WeightConform only once, until a
                                // value other than "1" has been read in between.
                                case "WeightConfirm":
                                    WeightConformValue = pointValue[key] == "1" ? true : false;
                                    break;
                                case "BarcodePrint":
                                    BarcodePrintValue = pointValue[key] == "1" ? true : false;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
            }
        }
        #endregion

        #region OPC读取实时值


        /// <summary>
        /// Subscribes to the OPC "MS_RealTimeValue" group on a BackgroundWorker, with
        /// RealTimeDataChangeHandler as the change callback. The created group is kept in
        /// IOPCGroupRealTimeValue.
        /// </summary>
        private void InitLoadOPCRealTimeValue()
        {
            try
            {
                using (BackgroundWorker bgWorker = new BackgroundWorker()) 
                {
                    bgWorker.DoWork += new DoWorkEventHandler(
                        delegate(object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                IOPCGroupRealTimeValue = IOPCServer.CreateGroup(IDeviceChannel, "MS_RealTimeValue", RealTimeDataChangeHandler);
                            }
                            catch (Exception e1)
                            {
                                Log.GetIns().WriteErrorLog(e1, LogType.Error);
                            }
                        }
                    );
                    bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        delegate(object send, RunWorkerCompletedEventArgs args)
                        {
                            bgWorker.Dispose();
                        }
                    );
                    bgWorker.RunWorkerAsync();//执行异步操作
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// OPC counterpart of the PLC real-time read. Handle 1 is weight confirm and handle 2 is
        /// barcode print, and only good-quality results pass through.
        /// </summary>
        public void RealTimeDataChangeHandler(object subscriptionHandle, object requestHandle,
            DeviceServiceEx.Device.Item[] values)
        {
            try
            {
                if (values != null)
                {
                    foreach (var v in values)
                    {
                        switch (v.ClientHandle)
                        {
                            case 1://称量确认
                                if (v.ResultID && v.Quality.ToLower() == "good")
                                    WeightConformValue = v.BooleanValue;
                                break;
                            case 2://条码列印
                                if (v.ResultID && v.Quality.ToLower() == "good")
                                    BarcodePrintValue = v.BooleanValue;
                                break;
                        }
                    }
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        #endregion

        #region 子程序读取实时值

        /// <summary>
        /// Creates the sub-driver "MS_RealTimeValue" group and then attaches
        /// ISubGroupRealTimeValue_DataChanged to its DataChanged event. When creation throws,
        /// nothing is attached and the error is only logged.
        /// </summary>
        private void InitLoadSubRealTimeValue()
        {
            try
            {
                using (BackgroundWorker bgWorker = new BackgroundWorker()) 
                {
                    bgWorker.DoWork += new DoWorkEventHandler(
                        delegate(object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                ISubGroupRealTimeValue = ISubServer.CreateGroup(ISubDeviceChannel, "MS_RealTimeValue");
                                ISubGroupRealTimeValue.DataChanged += new DriverServiceEx.ReceiveEvent.DataChangedEventHandler(ISubGroupRealTimeValue_DataChanged);
                            }
                            catch (Exception e1)
                            {
                                Log.GetIns().WriteErrorLog(e1, LogType.Error);
                            }
                        }
                    );
                    bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        delegate(object send, RunWorkerCompletedEventArgs args)
                        {
                            bgWorker.Dispose();
                        }
                    );
                    bgWorker.RunWorkerAsync();//执行异步操作
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// Sub-driver counterpart. Here only ResultID is checked, since the items carry no quality
        /// string.
        /// </summary>
        public void ISubGroupRealTimeValue_DataChanged(DriverServiceEx.Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues != null)
                {
                    Dictionary<int, bool> dicItems = new Dictionary<int, bool>();

                    foreach (var v in ItemValues)
                    {
                        switch (v.ClientHandle)
                        {
                            case 1://称量确认
                                if (v.ResultID)
                                {
                                    // The property setter is edge-triggered in the same way as on
                                    // the PLC and OPC paths.
                                    WeightConformValue = v.BooleanValue;
                                }
                                break;
                            case 2://条码列印
                                if (v.ResultID)
                                {
                                    BarcodePrintValue = v.BooleanValue;
                                }
                                break;
                        }
                        if (v.ResultID)
                        {
                            // Dictionary.Add throws on a duplicate client handle in one update.
                            // The exception is caught below, and any later items in that update
                            // are skipped.
                            dicItems.Add(v.ClientHandle, v.BooleanValue);
                        }
                    }
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }




        #endregion
        /// <summary>
        /// 称量确认读写
        /// </summary>
        bool _WeightConformValue = false;
        /// <summary>
        /// 称量确认值
        /// </summary>
        public bool WeightConformValue
        {
            get
            {
                return _WeightConformValue;
            }
            set
            {
                // The setter acts only on a change of value. A rising edge calls WeightConform and
                // a falling edge calls WeightConformOff. It runs on whichever thread delivered the
                // signal, which can be a PLC reply, an OPC callback or a sub-driver callback.
                if (_WeightConformValue != value)
                {
                    _WeightConformValue = value;
                    if (value)
                    {
                        WeightConform();
                    }
                    else
                    {
                        WeightConformOff();
                    }
                }
            }
        }
        /// <summary>
        /// 称量确认
        /// </summary>
        public virtual void WeightConform()
        {
            try
            {
                arrLog.Clear(); arrLog.Add("重量手动确认");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                // All the checks and the upload happen in WeightConformFinish. This method only
                // adds the log line for a manual confirm.
                WeightConformFinish();

            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
                MessageBox.Show(ee.Message);
            }
        }
        /// <summary>
        /// 称量确认断开
        /// </summary>
        public virtual void WeightConformOff()
        {
            try
            {
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
                MessageBox.Show(ee.Message);
            }
        }
        /// <summary>
        /// 称量确认完成上报处理
        /// </summary>
        public void WeightConformFinish()
        {
            try
            {
                // The limits are compared with the net weight, so they hold the allowed net range
                // for this ingredient, not a gross scale reading.
                if (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight < CurrentWorkOrder.CurrentState.OverproofDown ||
                    CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight > CurrentWorkOrder.CurrentState.OverproofUp)
                {
                    arrLog.Clear(); arrLog.Add("重量不在范围内");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                    return;
                }
                // ScaleState is cleared by the TestState counter, and IsZeroing stays true until
                // the zero loop in MaterialWeighingRun ends. MaterialMetering is not part of this
                // check.
                if (CurrentWorkOrder.CurrentState.ScaleState && CurrentWorkOrder.CurrentState.SystemMetering && !IsZeroing)
                {
                    arrLog.Clear(); arrLog.Add("重量手动确认成功");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                    // The auto-confirm timer is stopped first, so the manual confirm and the timed
                    // confirm cannot both upload this ingredient.
                    stWeighingTimes.Stop();
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CurrentWorkOrder.CurrentState.MaterialMetering = false;
                    }));
                    WeightUpLoad(CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight);

                }
                else
                {
                    // The same message is logged whichever of the three conditions failed,
                    // including an offline scale or no running batch.
                    arrLog.Clear(); arrLog.Add("零点确认中");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName); 
                }
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
                MessageBox.Show(ee.Message);
            }
        }
        /// <summary>
        /// 条码列印值读写
        /// </summary>
        bool _BarcodePrintValue = false;
        /// <summary>
        /// 条码列印值
        /// </summary>
        public bool BarcodePrintValue
        {
            get
            {
                return _BarcodePrintValue;
            }
            set
            {
                // Only a rising edge starts a print. A falling edge only stores the new value, so
                // the next rising edge is possible.
                if (_BarcodePrintValue != value)
                {
                    _BarcodePrintValue = value;
                    if (value)
                    {
                        BarCodePrint();
                    }
                }
            }
        }

        /// <summary>
        /// 称量上报
        /// </summary>
        public void WeightUpLoad(Decimal weight)
        {
            try
            {
                arrLog.Clear(); arrLog.Add("原料称重上报");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                // With type 0 and no manual tare, the scale is never re-tared between ingredients,
                // so PreSumWeight adds up the net weights. For example, 2.5 then 1.2 leaves 3.7 as
                // the offset for the third ingredient. With manual tare, or with type 1 where
                // WriteT tares the scale, the offset drops back to 0.
                if (Mtd.MSCommunicationType == 0)
                {
                    // The new offset is set before the ingredient is marked finished. The next
                    // ingredient's zero check, lights and limits all measure against this new
                    // value.
                    PreSumWeight = RealTimeValueMS.manualWeightingParameter.IsManualTare ? 0 : PreSumWeight + weight;
                }
                else if (Mtd.MSCommunicationType == 1)
                {
                    PreSumWeight = 0;
                }
                FormulaDetail fd = new FormulaDetail();
                if (CurrentWorkOrder.listFormulaDetails != null)
                {
                    // At most one ingredient is expected in the Metering state. When none is, the
                    // weight is not stored but MeterJudgePre still runs.
                    fd = CurrentWorkOrder.listFormulaDetails.Where(sms => sms.MaterialMeteringState == MaterialMeteringStateEnum.Metering).FirstOrDefault();
                    if (fd != null)
                    {
                        fd.WeighingValue = weight;
                        fd.MaterialMeteringState = MaterialMeteringStateEnum.Finish;

                        arrLog.Clear(); arrLog.Add(string.Format("原料：{0}，称量重量：{1}", fd.MaterialNO, weight)); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                        // With MSBucket, each finished ingredient is also saved at once as a
                        // real-time record on channel "0", keyed by work order, current batch and
                        // material.
                        if (Mtd.MSBucket)
                        {
                            WeighingRecordModel wrm = new WeighingRecordModel();
                            wrm.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                            wrm.Batch = CurrentWorkOrder.CurrentBatch;
                            wrm.ChannelNo = "0";
                            wrm.MaterialNo = fd.MaterialNO;
                            wrm.WeighingValue = fd.WeighingValue;
                            // AddRealTimeWeighingRecord handles its own errors and does not
                            // rethrow, so a failed save still lets the upload go on to the next
                            // ingredient.
                            AddRealTimeWeighingRecord(wrm);
                            arrLog.Clear(); arrLog.Add(string.Format("工单{0}，实时称量计量添加成功", wrm.WorkOrderNo)); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                        }
                    }
                }

                arrLog.Clear(); arrLog.Add("称重上报完成，判断下一次计量"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                MeterJudgePre();
            }
            catch (Exception eee)
            {
                // An exception before MeterJudgePre is logged here, and then the next ingredient
                // is not started and the batch does not complete.
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// 获取工单批次内容
        /// </summary>
        public virtual void GetWorkOrderDetail(WorkOrderModel wom)
        {
            try
            {
                arrLog.Clear(); arrLog.Add("用传入的工单批次内容更新CurrentWorkOrder");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                // A new work order is refused while a batch is metering, so the ingredients cannot
                // be swapped in the middle of a batch.
                if (CurrentWorkOrder != null && CurrentWorkOrder.CurrentState.SystemMetering)
                {
                    arrLog.Clear(); arrLog.Add("手工磅正在计量，无法用传入的工单批次内容更新CurrentWorkOrder");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    return;
                }
                // A null or empty ingredient list is logged as invalid content, and the current
                // order stays as it was. A null list throws at Count, and that is only logged.
                if (wom != null && wom.listFormulaDetails.Count > 0)
                {
                    CurrentWorkOrder.WorkOrderNo = wom.WorkOrderNo;
                    CurrentWorkOrder.FormulaNo = wom.FormulaNo;
                    CurrentWorkOrder.FormulaName = wom.FormulaName;
                    CurrentWorkOrder.Batch = wom.Batch;
                    CurrentWorkOrder.CurrentBatch = wom.CurrentBatch;
                    // The list is cleared in place, not replaced, so bindings to
                    // listFormulaDetails keep the same collection.
                    CurrentWorkOrder.listFormulaDetails.Clear();
                    foreach (FormulaDetail fd in wom.listFormulaDetails)
                    {
                        // Each ingredient is copied into a new FormulaDetail, so later state
                        // changes do not touch the caller's objects. WeighingValue is not copied.
                        FormulaDetail fdT = new FormulaDetail();
                        fdT.WorkOrderNo = fd.WorkOrderNo;
                        fdT.FormulaNo = fd.FormulaNo;
                        fdT.FormulaName = fd.FormulaName;
                        fdT.Batch = fd.Batch;
                        fdT.CurrentBatch = fd.CurrentBatch;
                        fdT.MaterialNO = fd.MaterialNO;
                        fdT.MaterialName = fd.MaterialName;
                        fdT.BucketNO = fd.BucketNO;
                        fdT.SetValue = fd.SetValue;
                        fdT.OverproofUp = fd.OverproofUp;
                        fdT.OverproofDown = fd.OverproofDown;
                        // StartBatch is taken from the incoming CurrentBatch.
                        fdT.StartBatch = fd.CurrentBatch;
                        fdT.Tolerance = fd.Tolerance;
                        // Every ingredient starts in Wait, which is the state that MeterJudge and
                        // UpdateWeighingMaterial look for.
                        fdT.MaterialMeteringState = MaterialMeteringStateEnum.Wait;
                        CurrentWorkOrder.listFormulaDetails.Add(fdT);
                    }
                }
                else
                {
                    arrLog.Clear(); arrLog.Add("传入无效工单批次内容"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// 工单计量开始
        /// </summary>
        public virtual void MeteringStart()
        {
            try
            {
                if (CurrentWorkOrder.CurrentState.SystemMetering)
                {
                    arrLog.Clear(); arrLog.Add("手工磅正在计量，无法启动计量");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    return;
                }
                arrLog.Clear(); arrLog.Add("计量启动"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                // SystemMetering is set before the ingredient check. It is cleared again when
                // there are no ingredients and when an exception occurs, so a failed start does
                // not leave the station marked busy.
                CurrentWorkOrder.CurrentState.SystemMetering = true;
                if (CurrentWorkOrder != null && CurrentWorkOrder.listFormulaDetails.Count > 0)
                {
                    arrLog.Clear(); arrLog.Add("在线手工磅准备计量");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    // A new batch starts from an empty scale, with no net offset carried over from
                    // an earlier batch.
                    PreSumWeight = 0;
                    MeterJudgePre();
                }
                else
                {
                    arrLog.Clear(); arrLog.Add("在线手工磅计量启动,无批次称量内容");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    CurrentWorkOrder.CurrentState.SystemMetering = false;
                }
            }
            catch (Exception eee)
            {
                CurrentWorkOrder.CurrentState.SystemMetering = false;
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// 计量判断预处理
        /// </summary>
        protected virtual void MeterJudgePre()
        {
            try
            {
               
                MeterJudge();
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// 计量判断
        /// </summary>
        protected void MeterJudge()
        {
            try
            {
                arrLog.Clear(); arrLog.Add("计量判断"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                if (CurrentWorkOrder.listFormulaDetails != null)
                {
                    // While any ingredient is still in Wait, the next one is started. Otherwise
                    // the batch counts as complete, and this branch is reached only after the last
                    // WeightUpLoad has marked the final ingredient Finish.
                    if (CurrentWorkOrder.listFormulaDetails.Where(ms => ms.MaterialMeteringState == MaterialMeteringStateEnum.Wait).Count() > 0)
                    {
                        arrLog.Clear(); arrLog.Add("批次有原料继续称量"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                        // UpdateWeighingMaterial has to run first. It marks the ingredient
                        // Metering and loads its limits into CurrentState, and the zero check,
                        // LightJudge and WeightConformFinish all read those limits.
                        UpdateWeighingMaterial();
                        MaterialWeighingRun();
                    }
                    else
                    {
                        PreSumWeight = 0;

                        // The copy is built before WorkBatchCommandEndClear clears
                        // listFormulaDetails; without it the event would receive an empty list.
                        WorkOrderModel wo = new WorkOrderModel();
                        wo.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                        wo.FormulaNo = CurrentWorkOrder.FormulaNo;
                        wo.FormulaName = CurrentWorkOrder.FormulaName;
                        wo.Batch = CurrentWorkOrder.Batch;
                        wo.ProductName = CurrentWorkOrder.ProductName;
                        wo.ProductNo = CurrentWorkOrder.ProductNo;
                        wo.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                        // State 3 is used when this was the last batch (CurrentBatch >= Batch),
                        // and 2 otherwise.
                        wo.State = CurrentWorkOrder.CurrentBatch >= CurrentWorkOrder.Batch ? 3 : 2;
                        // The copy gets its own new collection, so clearing
                        // CurrentWorkOrder.listFormulaDetails afterwards does not empty the list
                        // sent with the event.
                        wo.listFormulaDetails = new System.Collections.ObjectModel.ObservableCollection<FormulaDetail>();

                        foreach (FormulaDetail fd in CurrentWorkOrder.listFormulaDetails)
                        {
                            // Only the fields listed here are copied. The limits, the tolerance
                            // and the metering state of each ingredient are not part of the
                            // reported batch.
                            wo.listFormulaDetails.Add(new FormulaDetail
                            {
                                Batch = CurrentWorkOrder.Batch,
                                CurrentBatch = CurrentWorkOrder.CurrentBatch,
                                BucketNO = fd.BucketNO,
                                FormulaNo = CurrentWorkOrder.FormulaNo,
                                FormulaName = fd.FormulaName,
                                MaterialNO = fd.MaterialNO,
                                MaterialName = fd.MaterialName,
                                SetValue = fd.SetValue,
                                WeighingValue = fd.WeighingValue,
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                            });
                        }
                        try
                        {
                            if (SysteSetting.CreateBarcode)
                            {
                                try
                                {
                                    if (barcodePrinter != null)
                                    {
                                        // Barcode creation falls back to the fixed placeholder
                                        // both when there is no printer and when GetBarcode
                                        // throws, so the event always gets a barcode while
                                        // CreateBarcode is on.
                                        wo.Barcode = barcodePrinter.GetBarcode(SysteSetting.BU_Code, wo);
                                    }
                                    else
                                    {
                                        wo.Barcode = "Test0000001";
                                    }
                                }
                                catch (Exception)
                                {
                                    wo.Barcode = "Test0000001";
                                }
                            }
                            else
                            {
                                // Without barcode creation the code is work order number + machine
                                // id + the batch padded to four digits. For example, order "WO12",
                                // machine 3 and batch 7 give "WO1230007".
                                wo.Barcode = wo.WorkOrderNo + SysteSetting.MachineID.ToString() + wo.CurrentBatch.ToString("0000");
                            }
                        }
                        catch (Exception ee)
                        {
                            Log.GetIns().WriteErrorLog(ee, LogType.Exception);
                        }
                        arrLog.Clear(); arrLog.Add("在线手工磅批次完成"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                        // The shared list, the state, the lights and the timers are cleared before
                        // the event is raised. Handlers therefore see an idle station and get the
                        // finished batch only through wo.
                        WorkBatchCommandEndClear();

                        if (BatchComppleteEvent != null)
                        {
                            arrLog.Clear(); arrLog.Add("在线手工磅批次完成上报"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                            // The event is raised on whichever thread made the final upload, which
                            // can be the stable-time watcher or a signal callback. It is not
                            // necessarily the UI thread.
                            BatchComppleteEvent(wo);
                        }
                    }

                }
                else
                {
                    // A null formula list only resets the state object, and no completion is
                    // reported.
                    CurrentWorkOrder.CurrentState.Dispose();
                }

            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// 获取计量判断原料号
        /// </summary>
        public string GetMeterJudgeMaterialNo()
        {
            string strMeterJudgeMaterialNo = string.Empty;
            try
            {
                if (CurrentWorkOrder.listFormulaDetails != null)
                {
                    // List order is used here, while UpdateWeighingMaterial picks by MaterialNO
                    // order, so the two can name different materials when the list is not sorted
                    // by number.
                    if (CurrentWorkOrder.listFormulaDetails.Where(ms => ms.MaterialMeteringState == MaterialMeteringStateEnum.Wait).Count() > 0)
                    {
                        FormulaDetail fd = CurrentWorkOrder.listFormulaDetails.Where(sms => sms.MaterialMeteringState == MaterialMeteringStateEnum.Wait).FirstOrDefault();
                        if (fd != null)
                        {
                            strMeterJudgeMaterialNo = fd.MaterialNO;
                        }
                    }
                    else
                    {
                        if (CurrentWorkOrder.CurrentBatch + 1 <= CurrentWorkOrder.Batch)
                        {
                            FormulaDetail fdData = CurrentWorkOrder.listFormulaDetails.FirstOrDefault();
                            if (fdData != null)
                            {
                                strMeterJudgeMaterialNo = fdData.MaterialNO;
                            }
                        }
                        else
                        {
                            strMeterJudgeMaterialNo = "";
                        }
                    }
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
            return strMeterJudgeMaterialNo;
        }
        /// <summary>
        /// 更新当前称量原料
        /// </summary>
        protected virtual void UpdateWeighingMaterial()
        {
            try
            {
                arrLog.Clear(); arrLog.Add("更新当前称量原料"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                // CurrentState is prepared by MaterialMeteringInLoad before the ingredient fields
                // are filled in below.
                CurrentWorkOrder.CurrentState.MaterialMeteringInLoad();

                if (CurrentWorkOrder.listFormulaDetails != null)
                {
                    // OrderBy is a stable sort, so two waiting ingredients with the same
                    // MaterialNO are taken in list order. For example, waiting materials "M02" and
                    // "M01" give "M01" first.
                    FormulaDetail fd = CurrentWorkOrder.listFormulaDetails.Where(sms => sms.MaterialMeteringState == MaterialMeteringStateEnum.Wait)
                        .OrderBy(o => o.MaterialNO).FirstOrDefault();
                    if (fd != null)
                    {
                        CurrentWorkOrder.CurrentState.BarcodeScaned = false;
                        CurrentWorkOrder.CurrentState.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                        CurrentWorkOrder.CurrentState.FormulaNo = CurrentWorkOrder.FormulaNo;
                        CurrentWorkOrder.CurrentState.MaterialNo = fd.MaterialNO;
                        CurMeteringMaterialNo = fd.MaterialNO;
                        CurrentWorkOrder.CurrentState.MaterialName = fd.MaterialName;
                        CurrentWorkOrder.CurrentState.BucketNo = fd.BucketNO;
                        // SetValue is stored as text for display. The limits stay numeric because
                        // LightJudge, WeightConformFinish and the watcher compare against them.
                        CurrentWorkOrder.CurrentState.SetValue = fd.SetValue.ToString();
                        CurrentWorkOrder.CurrentState.OverproofUp = fd.OverproofUp;
                        CurrentWorkOrder.CurrentState.OverproofDown = fd.OverproofDown;
                        // The display shows the upper limit first. For example, limits of 2.6 and
                        // 2.4 appear as "2.6 / 2.4".
                        CurrentWorkOrder.CurrentState.OverproofUpDown =
                            fd.OverproofUp.ToString() + " / " + fd.OverproofDown.ToString();
                        CurrentWorkOrder.CurrentState.CurrentBatch = CurrentWorkOrder.CurrentBatch.ToString();
                        // Marking the ingredient Metering is how WeightUpLoad later finds which
                        // ingredient to store the weight on.
                        fd.MaterialMeteringState = MaterialMeteringStateEnum.Metering;
                        // ToList() makes a copy so ForEach can run. The elements are shared, so
                        // every ingredient's CurrentBatch is still updated.
                        CurrentWorkOrder.listFormulaDetails.ToList().ForEach(f => f.CurrentBatch = CurrentWorkOrder.CurrentBatch);

                        arrLog.Clear(); 
                        arrLog.Add(string.Format("工单号：{0},当前批次：{1},配方号：{2},料号：{3},设定值：{4},上限：{5},下限：{6}", 
                            CurrentWorkOrder.WorkOrderNo, CurrentWorkOrder.CurrentBatch, 
                            CurrentWorkOrder.FormulaNo, fd.MaterialNO, fd.SetValue, fd.OverproofUp, fd.OverproofDown));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                         
                    }
                    else
                    {
                        arrLog.Clear(); arrLog.Add("没有需要下载的配方"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    }
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// 工单物料计量运行
        /// </summary>
        private void MaterialWeighingRun()
        {
            try
            {

                arrLog.Clear(); arrLog.Add("原料计量开始"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                if (Mtd.MSCommunicationType == 1 && RealTimeValueMS.manualWeightingParameter.IsManualTare == false)
                {
                    // When the PC does the taring, the scale is tared before each ingredient. This
                    // matches WeightUpLoad, which sets PreSumWeight to 0 for this communication
                    // type.
                    WriteT();
                }
                GreenLightOff();

                // IsZeroing blocks manual confirmation in WeightConformFinish until the zero check
                // passes, so a weight still on the scale from the last ingredient cannot be
                // confirmed.
                IsZeroing = true;
                // MaterialMetering is set before the zero check starts. The stable-time handler
                // and the LightJudge loop both depend on it staying true until a weight is
                // confirmed.
                CurrentWorkOrder.CurrentState.MaterialMetering = true;
                using (System.ComponentModel.BackgroundWorker bgDown = new System.ComponentModel.BackgroundWorker())
                {
                    bgDown.DoWork += new System.ComponentModel.DoWorkEventHandler(
                        delegate(object send, System.ComponentModel.DoWorkEventArgs args)
                        {
                            try
                            {
                                arrLog.Clear(); arrLog.Add("零点确认"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                                decimal zeroTimeCount = 0.0M;
                                // The loop also ends when IsZeroing is cleared from outside, for
                                // example by WorkBatchCommandEndClear. The completion step below
                                // then runs anyway.
                                while (IsZeroing)
                                {
                                    // The net weight has to sit inside [ZeroLowerlimit,
                                    // ZeroUpperlimit]. Any reading outside that band resets the
                                    // count to zero.
                                    if (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight >= RealTimeValueMS.manualWeightingParameter.ZeroLowerlimit &&
                                        CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight <= RealTimeValueMS.manualWeightingParameter.ZeroUpperlimit)//重量为0
                                    {
                                        zeroTimeCount = zeroTimeCount + 1;
                                    }
                                    else
                                    {
                                        zeroTimeCount = 0.0M;
                                    }
                                    // One count is added per 100 ms sample, so count/10 is in
                                    // seconds. With ZeroStableTimes 2, the loop ends after 21
                                    // samples in a row, about 2.1 s.
                                    if (zeroTimeCount / 10 > RealTimeValueMS.manualWeightingParameter.ZeroStableTimes)
                                    {
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(100);

                                }
                                // Clearing IsZeroing here is what allows manual confirmation in
                                // WeightConformFinish.
                                IsZeroing = false;
                                arrLog.Clear(); arrLog.Add("零点确认成功"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                            }
                            catch (Exception eee)
                            {
                                Log.GetIns().WriteErrorLog(eee, LogType.Exception);
                            }
                        }
                    );
                    bgDown.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(
                        delegate(object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                        {
                            // The red light is switched on first, and LightJudge then sets both
                            // lights from the first in-range check.
                            RedLightOn();
                            LightJudge();
                            // Auto-confirm is armed only when WeightStableTimes is above 0. With
                            // 0, an ingredient can be finished only through the weight-confirm
                            // signal.
                            if (CurrentWorkOrder.CurrentState.MaterialMetering == true && RealTimeValueMS.manualWeightingParameter.WeightStableTimes > 0.0M)
                            {
                                arrLog.Clear(); arrLog.Add("进入重量按时间自动确认判断"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                                // The limits are shifted by PreSumWeight into gross scale values,
                                // which the stable-time watcher compares against. For example, a
                                // 3.7 offset and a net range of 2.4 to 2.6 give gross limits of
                                // 6.1 to 6.3.
                                CurrentWorkOrder.CurrentState.WeightLowerLimit = PreSumWeight + CurrentWorkOrder.CurrentState.OverproofDown;
                                CurrentWorkOrder.CurrentState.WeightUpperLimit = PreSumWeight + CurrentWorkOrder.CurrentState.OverproofUp;
                                // The watcher is stopped before its duration and limits change, so
                                // a run left over from the previous ingredient cannot fire with
                                // the new limits.
                                stWeighingTimes.Stop();
                                // WeightStableTimes is in seconds and the timer works in
                                // milliseconds. The cast drops any fraction first, so 2.5 gives
                                // 2000 ms, and any value below 1 gives 0.
                                stWeighingTimes.stableTimesModel.StableTimes = (int)RealTimeValueMS.manualWeightingParameter.WeightStableTimes * 1000;
                                stWeighingTimes.Start();
                            }
                            bgDown.Dispose();
                        }
                    );
                    bgDown.RunWorkerAsync();//执行异步操作
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// While the ingredient is metering, compares the net weight with the limits every 100 ms
        /// and drives the lights through WeightInRange. Once metering ends, both lights are
        /// switched off.
        /// </summary>
        private void LightJudge()
        {
            try
            {
                using (System.ComponentModel.BackgroundWorker bgLight = new System.ComponentModel.BackgroundWorker())
                {
                    bgLight.DoWork += new System.ComponentModel.DoWorkEventHandler(
                        delegate(object send, System.ComponentModel.DoWorkEventArgs args)
                        {
                            try
                            {
                                arrLog.Clear(); 
                                arrLog.Add("重量是否在范围内判断，触发指示灯"); 
                                Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                                while (CurrentWorkOrder.CurrentState.MaterialMetering)
                                {
                                    // The range is inclusive at both ends and is the same one
                                    // WeightConformFinish checks first. The green light is
                                    // therefore on exactly when a manual confirm would pass that
                                    // check.
                                    if (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight
                                        >= CurrentWorkOrder.CurrentState.OverproofDown &&
                                        CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight
                                        <= CurrentWorkOrder.CurrentState.OverproofUp)
                                    {
                                        WeightInRange = true;
                                    }
                                    else
                                    {
                                        WeightInRange = false;
                                    }
                                     
                                    System.Threading.Thread.Sleep(100);

                                }
                                // IsZeroing is cleared again when metering ends, so a confirm is
                                // not blocked by a zero check that was still running.
                                IsZeroing = false;
                            }
                            catch (Exception eee)
                            {
                                Log.GetIns().WriteErrorLog(eee, LogType.Exception);
                            }
                        }
                    );
                    bgLight.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(
                        delegate(object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                        {
                            RedLightOff();
                            GreenLightOff();
                            bgLight.Dispose();
                        }
                    );
                    bgLight.RunWorkerAsync();//执行异步操作
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// Starts false, so a first out-of-range reading sends no light write, while a first
        /// in-range reading switches the green light on.
        /// </summary>
        bool _WeightInRange = false;
        /// <summary>
        /// The lights change only when the in-range state changes, so the 100 ms loop does not send
        /// a write every cycle.
        /// </summary>
        public bool WeightInRange
        {
            get
            {
                return _WeightInRange;
            }
            set
            {
                if (value != _WeightInRange)
                {
                    _WeightInRange = value;
                    if (value)
                    {
                        GreenLightOn();
                        RedLightOff();
                    }
                    else
                    {
                        RedLightOn();
                        GreenLightOff();
                    }
                }
            }
        }

        /// <summary>
        /// Backing value for ManualBatchChange. Setting the same value again raises no event.
        /// </summary>
        int _ManualBatchChange = 0;
        public delegate void IntValueChangeEventArgs(int Value);
        public event IntValueChangeEventArgs ManualScaleBatchChange;
        /// <summary>
        /// Raises ManualScaleBatchChange only when the value actually changes.
        /// </summary>
        public int ManualBatchChange
        {
            get { return _ManualBatchChange; }
            set
            {
                if (_ManualBatchChange != value)
                {
                    _ManualBatchChange = value;
                    ManualScaleBatchChange?.Invoke(value);
                }
            }
        }

        int _ManualRefreshSchedule = 0;
        /// <summary>
        /// Static, so each subscriber hears changes from every instance and from the static
        /// UpdateQueue.
        /// </summary>
        public static event QueueChangeEventArgs QueueChange;
        /// <summary>
        /// Raises the static QueueChange, which every instance shares, only when the value changes.
        /// </summary>
        public int ManualRefreshSchedule
        {
            get { return _ManualRefreshSchedule; }
            set
            {
                if (_ManualRefreshSchedule != value)
                {
                    _ManualRefreshSchedule = value;
                    QueueChange?.Invoke();
                }
            }
        }

        /// <summary>
        /// 工单批次指令清零
        /// </summary>
        public void WorkBatchCommandEndClear()
        {
            try
            {
                arrLog.Clear(); arrLog.Add("工单批次计量结束"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                // Everything an ingredient left running is reset here: the offset, both lights,
                // the zero loop through IsZeroing and any pending auto-confirm through the
                // watcher.
                PreSumWeight = 0;
                RedLightOff();
                GreenLightOff();

                IsZeroing = false;
                stWeighingTimes.Stop();
                // When the PC does the taring, a task waits for the gross reading to fall below
                // ZeroLowerlimit and then sends tare, then zero, 200 ms apart. ReadWeightData
                // sends them in the opposite order.
                if (Mtd.MSCommunicationType == 1)
                {
                     
                    bool isEnd = true;
                    // This task spins with no sleep until the reading falls below ZeroLowerlimit.
                    // If manual tare is on, the condition is never true and the loop keeps
                    // running.
                    Task task = new Task(() =>
                        {
                            while (isEnd)
                            {
                                if (RealTimeValueMS.manualWeightingParameter.IsManualTare == false && CurrentWorkOrder.CurrentState.RealWeight < RealTimeValueMS.manualWeightingParameter.ZeroLowerlimit)
                                {
                                    WriteT();
                                    Thread.Sleep(200);
                                    WriteZ();
                                    Thread.Sleep(200);
                                    isEnd = false;
                                }
                            }

                        });
                    task.Start();
                }
                // The list and the state are bound to the UI, so they are cleared on the
                // dispatcher thread.
                this.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        // Invoke blocks the caller until the UI thread has cleared the list and
                        // the state. MeterJudge builds its event copy before calling this method.
                        CurrentWorkOrder.listFormulaDetails.Clear();
                        CurrentWorkOrder.CurrentState.Dispose();
                    }));
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }




        protected void RedLightOn()
        {
            try
            {
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        protected void RedLightOff()
        {                
            try
            {
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// Only the green light has a device write. It goes through WriteGreenLight, which picks
        /// the transport by CommType.
        /// </summary>
        protected void GreenLightOn()
        {
            try
            {
                arrLog.Clear(); arrLog.Add("计量正常指示灯开"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                WriteGreenLight(true);

            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        protected void GreenLightOff()
        {
            try
            {
                arrLog.Clear(); arrLog.Add("计量正常指示灯关"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                WriteGreenLight(false);

            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
        /// <summary>
        /// A CommType other than 0, 1 or 2 makes this a no-op, and the light is left unchanged.
        /// </summary>
        private void WriteGreenLight(bool IsOn)
        {
            if (Mtd.CommType == 0)//PLC
            {
                PLCWriteGreenLight(IsOn);
            }
            else if (Mtd.CommType == 1)//OPC
            {
                OPCWriteGreenLight(IsOn);
            }
            else if (Mtd.CommType == 2)
            {
                SubWriteGreenLight(IsOn);
            }
        }
        bool isWriteGreenLight = true;
        /// <summary>
        /// Writes the green light over the PLC and blocks up to 3 s for the write confirmation. If
        /// none comes, it tries again on a background worker, and this repeats until a write is
        /// confirmed.
        /// </summary>
        private void PLCWriteGreenLight(bool IsOn)
        {
            try
            {
                // The confirmation flag is cleared before the write, so only a reply to this write
                // can end the wait below.
                isWriteGreenLight = false;
                // If no device titled "GreenLight" exists, d is null; the resulting exception is
                // only logged, and no retry is made.
                Device d = gWeighingLight.listDevices.Where(p => p.Title == "GreenLight").FirstOrDefault();
                fpGreenLight.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.PLC_WRITE_MIX, new string[,] { { d.IO_Address, IsOn ? "1" : "0" } });
                // The wait task is started and then waited on at once, so the calling thread is
                // blocked for up to 3 s, polling 30 times at 100 ms. For example, a reply after
                // about 450 ms ends the wait on the fifth poll.
                using (Task task = new Task(() =>
                    {
                        int i = 0;
                        while (i * 100 < 3000)
                        { 
                            if (isWriteGreenLight)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                            i++;
                        } 
                    })) 
                {
                    task.Start();
                    task.Wait();
                    task.Dispose();
                }
                if (!isWriteGreenLight)
                {
                    using (BackgroundWorker bgDown = new BackgroundWorker())
                    {
                        bgDown.DoWork += new DoWorkEventHandler(
                            delegate(object send, DoWorkEventArgs args)
                            {
                                // The retry calls WriteGreenLight again, so CommType is read again
                                // and another confirmation wait of up to 3 s runs on the worker
                                // thread.
                                WriteGreenLight(IsOn);
                            }
                        );
                        bgDown.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                            delegate(object send, RunWorkerCompletedEventArgs args)
                            {
                                bgDown.Dispose();
                            }
                        );
                        bgDown.RunWorkerAsync();//执行异步操作
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        private void fpGreenLight_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Only the first value is checked. A "0" there is taken as a confirmed write and
                // sets isWriteGreenLight.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    isWriteGreenLight = true;
                    // Every returned value is logged, although only the first one decides whether
                    // the write counts as confirmed.
                    foreach (string key in pointValue.Keys)
                    {
                        arrLog.Clear(); arrLog.Add(string.Format("计量正常指示灯状态：{0}", pointValue[key])); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    }
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        bool isGreenLight = true;
        /// <summary>
        /// OPC light write. isGreenLight lets only one asynchronous write be pending at a time; any
        /// call made while a write is pending is dropped, not queued, and the flag is set back in
        /// IOPCGroupGreenLight_AsyncWriteComplete or on error.
        /// </summary>
        public void OPCWriteGreenLight(bool value)
        {
            try
            {
                if (!isGreenLight)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("写入计量正常指示灯开关值过程中........");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                    return;
                }

                Task task = new Task(() =>
                {
                    try
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("PC 开始写入计量正常指示灯开关值{0}", value));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                        isGreenLight = false;
                        // Every item in the light group gets the same value, written as the string
                        // "1" or "0". The sub-driver path writes the integers 1 and 0 instead.
                        IOPCGroupGreenLight.DeviceGroup.ListItems.ForEach(v => v.Value = value ? "1" : "0");
                        // The transaction id encodes the value written: TransactionID for on and
                        // TransactionID + 1 for off. The completion handler uses this to tell
                        // which one succeeded.
                        IOPCGroupGreenLight.AsyncWrite(IOPCGroupGreenLight.DeviceGroup.ListItems.ToArray(),
                        value ? IOPCGroupGreenLight.DeviceGroup.TransactionID : (IOPCGroupGreenLight.DeviceGroup.TransactionID + 1));
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("PC 写入计量正常指示灯开关值{0}结束", value));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    }
                    catch (Exception ee)
                    {
                        isGreenLight = true;
                        Log.GetIns().WriteErrorLog(ee, LogType.Error);
                    }
                });
                task.Start();
            }
            catch (Exception ee)
            {
                isGreenLight = true;
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
            }
        }

        /// <summary>
        /// Clears the busy flag first and then decodes the transaction id from requestHandle. For
        /// example, with TransactionID 10, a handle of 10 is logged as an "on" success and 11 as an
        /// "off" success. A handle that does not parse becomes 0.
        /// </summary>
        private void IOPCGroupGreenLight_AsyncWriteComplete(DeviceServiceEx.Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
                isGreenLight = true;
                int RID;
                int.TryParse(requestHandle.ToString(), out RID);
                // Success is logged only when every item reports ResultID. Either way, the busy
                // flag has already been cleared.
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    if (RID == IOPCGroupGreenLight.DeviceGroup.TransactionID)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("PC 计量正常指示灯开关 True 成功");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("PC 计量正常指示灯开关 False 成功");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    }
                }
                else
                {
                }
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
            }
        }

        /// <summary>
        /// Sub-driver light write. It uses the same on/off transaction-id encoding as the OPC path
        /// but has no busy flag, so writes can overlap.
        /// </summary>
        public void SubWriteGreenLight(bool value)
        {
            try
            {
                Task task = new Task(() =>
                {
                    try
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("PC 开始写入计量正常指示灯开关值{0}", value));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                        // The items take the integers 1 and 0 here, unlike the strings used by the
                        // OPC group.
                        ISubGroupGreenLight.DeviceGroup.ListItems.ForEach(v => v.Value = value ? 1 : 0);
                        ISubGroupGreenLight.AsyncWrite(ISubGroupGreenLight.DeviceGroup.ListItems.ToArray(),
                        value ? ISubGroupGreenLight.DeviceGroup.TransactionID : (ISubGroupGreenLight.DeviceGroup.TransactionID + 1));
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("PC 写入计量正常指示灯开关值{0}结束", value));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    }
                    catch (Exception ee)
                    {
                        Log.GetIns().WriteErrorLog(ee, LogType.Error);
                    }
                }
                );
                task.Start();
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
            }
        }

        /// <summary>
        /// Decodes the on/off transaction id in the same way as the OPC handler. It also sets
        /// isGreenLight, although SubWriteGreenLight never checks that flag.
        /// </summary>
        private void ISubGroupGreenLight_AsyncWriteComplete(DriverServiceEx.Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
                isGreenLight = true;
                int RID;
                int.TryParse(requestHandle.ToString(), out RID);
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    if (RID == ISubGroupGreenLight.DeviceGroup.TransactionID)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("PC 计量正常指示灯开关 True 成功");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("PC 计量正常指示灯开关 False 成功");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                    }
                }
                else
                {
                }
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
            }
        }



        /// <summary>
        /// Creates the OPC "MS_WeighingLight" group with no change callback, attaching only the
        /// write-completion handler. Until the group exists, an OPCWriteGreenLight task throws, and
        /// its catch sets the busy flag back.
        /// </summary>
        private void InitLoadGreenLight()
        {
            try
            {
                using (BackgroundWorker bgWorker = new BackgroundWorker()) 
                {
                    bgWorker.DoWork += new DoWorkEventHandler(
                        delegate(object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                IOPCGroupGreenLight = IOPCServer.CreateGroup(IDeviceChannel, "MS_WeighingLight");
                                IOPCGroupGreenLight.AsyncWriteComplete += new DeviceServiceEx.NetWork.ReceiveEvent.AsyncWriteCompleteEventHandler(IOPCGroupGreenLight_AsyncWriteComplete);
                            }
                            catch (Exception e1)
                            {
                                Log.GetIns().WriteErrorLog(e1, LogType.Error);
                            }
                        }
                    );
                    bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        delegate(object send, RunWorkerCompletedEventArgs args)
                        {
                            bgWorker.Dispose();
                        }
                    );
                    bgWorker.RunWorkerAsync();//执行异步操作
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// Creates the sub-driver "MS_WeighingLight" group and attaches its write-completion
        /// handler. Until it exists, SubWriteGreenLight tasks throw and only log.
        /// </summary>
        private void InitLoadSubGreenLight()
        {
            try
            {
                using (BackgroundWorker bgWorker = new BackgroundWorker()) 
                {
                    bgWorker.DoWork += new DoWorkEventHandler(
                        delegate(object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                ISubGroupGreenLight = ISubServer.CreateGroup(ISubDeviceChannel, "MS_WeighingLight");
                                ISubGroupGreenLight.AsyncWriteComplete += new DriverServiceEx.ReceiveEvent.AsyncWriteCompleteEventHandler(ISubGroupGreenLight_AsyncWriteComplete);
                            }
                            catch (Exception e1)
                            {
                                Log.GetIns().WriteErrorLog(e1, LogType.Error);
                            }
                        }
                    );
                    bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        delegate(object send, RunWorkerCompletedEventArgs args)
                        {
                            bgWorker.Dispose();
                        }
                    );
                    bgWorker.RunWorkerAsync();//执行异步操作
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }


        /// <summary>
        /// 保存批次
        /// </summary>
        /// <param name="workOrderModel"></param>
        private void AddWeighingRecord(WorkOrderModel workOrderModel)
        {
            try
            {
                arrLog.Clear(); arrLog.Add("保存称量记录"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                using (BackgroundWorker bgWorker = new BackgroundWorker())
                {
                    bgWorker.DoWork += new DoWorkEventHandler(
                        delegate(object send, DoWorkEventArgs args)
                        {
                            try
                            {
                                b_WeighingRecord.AddWeighingRecord(workOrderModel);
                            }
                            catch (Exception ee)
                            {
                                Log.GetIns().WriteErrorLog(ee, LogType.Exception);
                            }


                            arrLog.Clear(); arrLog.Add(string.Format("工单编号：{0}", workOrderModel.WorkOrderNo));
                            foreach (FormulaDetail fl in workOrderModel.listFormulaDetails)
                            {
                                arrLog.Add(string.Format("原料编号：{0}", fl.MaterialNO));
                                arrLog.Add(string.Format("设定重量：{0}", fl.SetValue));
                                arrLog.Add(string.Format("计量重量：{0}", fl.WeighingValue));
                            }
                            Log.GetIns().WriteReadmeLog(arrLog, LogType.Operator, StationName);

                        }
                    );
                    bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        delegate(object send, RunWorkerCompletedEventArgs args)
                        {
                            bgWorker.Dispose();
                        }
                    );
                    bgWorker.RunWorkerAsync();//执行异步操作
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// Runs on the caller's thread, which is the thread that called WeightUpLoad. A failure is
        /// shown and logged but not rethrown.
        /// </summary>
        private void AddRealTimeWeighingRecord(WeighingRecordModel wrm)
        {
            try
            {
                new AutoScale.BLL.Forms.B_WeighingRecord().AddOnlineManualRealTimeWeighingRecord(wrm);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
            }

        }
        /// <summary>
        /// The handler returns whether the completion barcode was printed.
        /// </summary>
        public delegate bool PrintCompleteBarcodeEventArgs(WorkOrderModel model);
        public event PrintCompleteBarcodeEventArgs PrintCompleteBarcodeEvent;
        public delegate void QueueChangeEventArgs();
        bool isBarCodePrintON = false;
        /// <summary>
        /// 触发条码列印
        /// </summary>
        public virtual void BarCodePrint()
        {
            bool isPrint = false;
            // The flag is cleared as soon as the worker is started, not when it finishes, so it
            // only guards the synchronous setup part.
            if (isBarCodePrintON) { return; }
            try
            {
                isBarCodePrintON = true;
                arrLog.Clear(); arrLog.Add("启动写入条码列印"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                AutoScale.BLL.Forms.B_WeighingRecord b_WR = new AutoScale.BLL.Forms.B_WeighingRecord();
                DataTable workOrderDT = b_WR.GetPrintBarcodeWO(CurrentWorkOrder.CurrentState.BarcodePrintWorkOrderNo);
                if (workOrderDT != null && workOrderDT.Rows.Count > 0)
                {
                    arrLog.Clear(); arrLog.Add("写入条码列印，获取待列印工单数量：" + workOrderDT.Rows.Count); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                    string WorkOrderNo = workOrderDT.Rows[0]["WorkOrderNo"].ToString();
                    // The values are converted from their text form, so a missing or non-numeric
                    // column throws. The catch then clears isBarCodePrintON.
                    int FinishBatchNum = Convert.ToInt32(workOrderDT.Rows[0]["FinishBatchNum"].ToString());
                    int PrintBatch = Convert.ToInt32(workOrderDT.Rows[0]["PrintBatch"].ToString());
                    string ProductNo = workOrderDT.Rows[0]["ProductNo"].ToString();
                    // Totals are kept in thousandths, so the double sum is done on scaled values
                    // and divided back at the end. For example, 25.0 plus 1.25 gives 26250,
                    // reported as 26.25.
                    double BatchWG = Convert.ToDouble(workOrderDT.Rows[0]["BatchWeight"].ToString()) * 1000;
                    string Barcode = workOrderDT.Rows[0]["Barcode"].ToString();

                    if (!string.IsNullOrWhiteSpace(WorkOrderNo) && PrintBatch > 0)
                    {
                        arrLog.Clear(); arrLog.Add($"写入条码列印，工单号{WorkOrderNo}，批次{PrintBatch}："); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                        if (CurrentWorkOrder.CurrentState.RealWeight > 0)
                        {
                            BatchWG = BatchWG + (double)(double)CurrentWorkOrder.CurrentState.RealWeight * 1000;
                            arrLog.Clear(); arrLog.Add($"写入条码列印，手工磅称量重量：{CurrentWorkOrder.CurrentState.RealWeight.ToString()},批次总重：{BatchWG.ToString()}"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);
                            using (BackgroundWorker bgWorker = new BackgroundWorker())
                            {
                                bgWorker.DoWork += new DoWorkEventHandler(
                                    delegate(object send, DoWorkEventArgs args)
                                    {
                                        WorkOrderModel wom = new WorkOrderModel();
                                        wom.WorkOrderNo = WorkOrderNo;
                                        wom.CurrentBatch = PrintBatch;
                                        wom.ProductNo = ProductNo;
                                        // The scaled double is turned back into kilograms as a
                                        // decimal. For example, 26250 gives 26.25.
                                        wom.WeighingValue = Convert.ToDecimal(BatchWG) / 1000;
                                        wom.Barcode = Barcode;
                                        if (PrintCompleteBarcodeEvent != null)
                                        {
                                            arrLog.Clear(); arrLog.Add($"补印完工条码 {Barcode}"); Log.GetIns().WriteReadmeLog(arrLog, LogType.Task, StationName);

                                            isPrint = PrintCompleteBarcodeEvent(wom);
                                            // The displayed batch progress is only changed while
                                            // no batch is metering, so it cannot overwrite the
                                            // metering display. After the last batch the print
                                            // fields are cleared; otherwise the display moves to
                                            // the next batch.
                                            if (!CurrentWorkOrder.CurrentState.SystemMetering)
                                            {
                                                if (FinishBatchNum == PrintBatch)
                                                {
                                                    CurrentWorkOrder.CurrentState.BarcodePrintWorkOrderNo = "";
                                                    CurrentWorkOrder.CurrentState.WorkOrderNo = "";
                                                    CurrentWorkOrder.CurrentState.CurrentBatch = "";
                                                }
                                                else
                                                {
                                                    CurrentWorkOrder.CurrentState.CurrentBatch = (PrintBatch + 1).ToString() + " / " + FinishBatchNum.ToString();
                                                }
                                            }
                                        }
                                    }
                                );
                                bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                    delegate(object send, RunWorkerCompletedEventArgs args)
                                    {
                                        // The queue refresh runs when the worker finishes, whether
                                        // or not the print handler reported success.
                                        UpdateQueue();
                                        bgWorker.Dispose();
                                    }
                                );
                                bgWorker.RunWorkerAsync();//执行异步操作
                            }
                        }
                    }
                }

                isBarCodePrintON = false;
            }
            catch (Exception ee)
            {
                isBarCodePrintON = false;
                Log.GetIns().WriteErrorLog(ee, LogType.Error);
            }
        }

        /// <summary>
        /// 条码列印
        /// </summary>
        /// <param name="workOrderNo"></param>
        public void BarcodePrintInfo(string workOrderNo)
        {
            try
            {
                AutoScale.BLL.Forms.B_WeighingRecord b_WR = new AutoScale.BLL.Forms.B_WeighingRecord();
                DataTable workOrderDT = b_WR.GetPrintBarcodeWO(workOrderNo);


                if (workOrderDT != null && workOrderDT.Rows.Count > 0)
                {
                    string WorkOrderNo = workOrderDT.Rows[0]["WorkOrderNo"].ToString();
                    int FinishBatchNum = Convert.ToInt32(workOrderDT.Rows[0]["FinishBatchNum"].ToString());
                    int PrintBatch = Convert.ToInt32(workOrderDT.Rows[0]["PrintBatch"].ToString());
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo) && PrintBatch > 0)
                    {
                        if (!CurrentWorkOrder.CurrentState.SystemMetering)
                        {
                            // Setting BarcodePrintWorkOrderNo here is what lets a later
                            // BarCodePrint find this order.
                            CurrentWorkOrder.CurrentState.BarcodePrintWorkOrderNo = WorkOrderNo;
                            CurrentWorkOrder.CurrentState.WorkOrderNo = WorkOrderNo;
                            CurrentWorkOrder.CurrentState.CurrentBatch = PrintBatch.ToString() + " / " + FinishBatchNum.ToString();
                        }
                    }
                }
                else
                {
                    CurrentWorkOrder.CurrentState.BarcodePrintWorkOrderNo = "";
                    CurrentWorkOrder.CurrentState.WorkOrderNo = "";
                    CurrentWorkOrder.CurrentState.CurrentBatch = "";
                }
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// 工单批次计量完成后，补印特定工单
        /// </summary>
        public static void UpdateQueue()
        {
            try
            {
                         Task task = new Task(() =>
                         {
                             if (QueueChange != null)
                             {
                                 QueueChange();
                             }
                         });
                         task.Start();
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }

        /// <summary>
        /// Parses one scale reading. The sign comes from '-' or '+', the trailing word after the
        /// last space becomes ScaleUnit, and the rest is parsed as a decimal. Empty input, a line
        /// with no sign or unit marker, or a number that fails to parse all return 0.
        /// </summary>
        public decimal GetScaleWeightData(string data)
        {
            decimal rel = 0;
            try
            {
                bool pn = true;
                data = data.Trim();
                if (string.IsNullOrWhiteSpace(data)) return 0;
                // For example, "+  12.50 kg" gives 12.50 with unit "kg", and "-0.30 kg" gives
                // -0.30.
                if (!data.Contains('-') && !data.Contains('+') && !data.Contains("kg") && !data.Contains("lb")) return 0;

                // Any '-' marks the reading as negative. For example, "-0.30 kg" becomes "0.30 kg"
                // before the unit is split off.
                if (data.Contains('-'))
                {
                    pn = false;
                    // Everything up to and including the first '-' is dropped, so only text after
                    // the sign is parsed.
                    data = data.Substring(data.IndexOf("-") + 1);
                }
                if (data.Contains('+') && data.IndexOf('+') < data.Length) data = data.Substring(data.IndexOf("+") + 1);
                data.Trim();
                // Text after the last space becomes the unit only when that space is neither the
                // first nor the last character, so a reading with no unit leaves ScaleUnit
                // unchanged.
                if (data.LastIndexOf(" ") > 0 && data.LastIndexOf(" ") < data.Length - 1) ScaleUnit = data.Substring(data.LastIndexOf(" ") + 1);
                // The unit is cut off here. For example, in "12.50 kg" the last space is at index
                // 5, which gives the unit "kg" and the number "12.50".
                if (data.LastIndexOf(" ") > 0) data = data.Substring(0, data.LastIndexOf(" "));
                // TryParse uses the current culture, so a number that does not parse returns 0 and
                // is not reported as an error.
                if (!Decimal.TryParse(data, out rel)) return 0;
                rel = pn ? rel : 0 - rel;

            }
            catch
            {
                // The exception is rethrown, so a null argument, which fails at Trim, reaches the
                // caller.
                throw;
            }
            return rel;
        }

        public virtual void WriteDischargeCoverClose()
        {
        }
        /// <summary>
        /// 磅复位
        /// </summary>
        public virtual void msReset()
        {
            PreSumWeight = 0;
        }

        /// <summary>
        /// 重新获取公秤参数
        /// </summary>
        public void GetMSWeightParams()
        {
            try
            {
                RealTimeValueMS.manualWeightingParameter.GetMSWeightParams();
            }
            catch (Exception eee)
            {
                Log.GetIns().WriteErrorLog(eee, LogType.Error);
            }
        }
    }
}
