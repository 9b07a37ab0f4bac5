/*
 * Runs a manual weighing station with discharge buckets by talking to a Fatek PLC through a device
 * service chosen by station name. At startup, background loops probe the PLC connection and poll
 * the real-time input points every 200 ms. Each polled input goes to a property that acts only
 * when its value changes. The manual confirm point starts weight confirmation when it turns on,
 * and the cover sensors update the shared DischargeCoverIsOpen flag. When discharge lock mode is
 * on, that flag gates confirmation, metering start and the next metering judgement. Each lamp or
 * cover write clears a success flag, sends the frame and waits up to 3 s for its completion
 * handler to set the flag, and retries on a background worker if it does not.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI.Manual;
using AutoScale.Model.ManualPC;
using Common;
using DeviceService;
using MQTTJsonFormat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using LogType = global::Common.Log.LogType;

namespace AutoScale.Business.StationUI.Manual
{
    public class ManualScalePCBucket : ManualScalePC
    {
        #region 私有变量

        /// <summary>
        /// The device service selected in the constructor. Its IP and StationNo address every PLC
        /// frame, and its Port is parsed as an int on each request. Its named groups supply the
        /// point addresses for reads and writes.
        /// </summary>
        private Common.SystemClass.DeviceService ds;
        /// <summary>
        /// 组：实时值
        /// </summary>
        private Common.SystemClass.Group gRealTimeValue;
        /// <summary>
        /// 组：信号灯
        /// </summary>
        private Common.SystemClass.Group gWeighingLight;
        /// <summary>
        /// 组：Bucket出料盖
        /// </summary>
        private Common.SystemClass.Group gDischargeCoverOutput = null;

        /// <summary>
        /// PLC 连接状态通讯对象
        /// </summary>
        private DeviceService.FatekProtocol FpConnectionStatus;
        /// <summary>
        /// Each kind of request has its own FatekProtocol instance. That way each completion event
        /// is wired to exactly one handler and, for writes, to one success flag.
        /// </summary>
        private DeviceService.FatekProtocol fpRealTimeValue;
        private DeviceService.FatekProtocol fpGreenLight;
        private DeviceService.FatekProtocol fpRedLight;
        /// <summary>
        /// This instance carries both the all-covers close and the single-bucket close. Replies to
        /// either reach fpDischargeCoverClose_WriteMixedDataComplete.
        /// </summary>
        private DeviceService.FatekProtocol fpDischargeCoverClose;
        private DeviceService.FatekProtocol fpDischargeCoverOpen;

        /// <summary>
        /// 站点名称
        /// </summary>
        private string StationName = "";
        /// <summary>
        /// 实时值
        /// </summary>
        protected bool IsReadRealTime = false;
        /// <summary>
        /// 料桶出料盖已打开
        /// </summary>
        private bool DischargeCoverIsOpen = false;

        /// <summary>
        /// The connection probe loop clears this before each loopback request.
        /// FpConnectionStatus_LoopBackComplete sets it when the PLC answers, and the loop polls it
        /// for up to 5 s to decide whether the PLC is reachable.
        /// </summary>
        private bool isState = false;
        /// <summary>
        /// Starts at 0 so the first connection probe runs as soon as the loop starts. After the
        /// first round it is set to 5000, so later probes are 5 s apart, plus up to 5 s spent
        /// waiting for each reply.
        /// </summary>
        private int sleepTime = 0;
        #endregion

        #region 构造函数
        /// <summary>
        /// This constructor sets up no device service, groups or protocol objects. Only the string
        /// constructor below prepares PLC communication and starts the background loops.
        /// </summary>
        public ManualScalePCBucket()
        {
        }

        /// <summary>
        /// Prepares PLC communication for the station, then runs the startup sequence on a separate
        /// task. The constructor therefore returns without waiting for any PLC reply.
        /// </summary>
        public ManualScalePCBucket(string StationName) : base(StationName)
        {
            // The two Mtd flags can replace the name used for the lookup. Lamp mode without
            // discharge lock selects "OfflineManualScaleLamp", and discharge lock without lamp
            // mode selects "OfflineManualScale". With both or neither set, the name passed in is
            // kept. These assignments change the constructor parameter, which is the name the
            // lookup below reads.
            try
            {
                //20210825 切换采购称时，相应切换站点标准
                if (!global::Common.Mtd.MSDischargeLock && global::Common.Mtd.isMeteringLamp)
                    StationName = "OfflineManualScaleLamp";
                else if (global::Common.Mtd.MSDischargeLock && !global::Common.Mtd.isMeteringLamp)
                    StationName = "OfflineManualScale";

                // FirstOrDefault gives null when no service has this name. The group lookups below
                // then throw, the catch logs it, and the protocol objects stay unassigned with no
                // startup task started.
                ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == StationName).FirstOrDefault();

                // A missing group gives null. For gRealTimeValue this only disables polling,
                // because ReadRealTimeValue checks it. A missing light group, or a missing cover
                // group in the open and single-bucket writers, shows up as an exception that those
                // methods catch and log.
                gRealTimeValue = ds.listGroups.Where(d => d.Name == "RealTimeValue").FirstOrDefault();
                gWeighingLight = ds.listGroups.Where(d => d.Name == "WeighingLight").FirstOrDefault();

                gDischargeCoverOutput = ds.listGroups.Where(d => d.Name == "DischargeCoverOutput").FirstOrDefault();

                //20210703 PLC启动时写关灯信号，并关闭料桶出料盖

                FpConnectionStatus = new FatekProtocol();
                // Each completion handler is attached here, before the startup task sends any
                // request through these objects.
                FpConnectionStatus.LoopBackComplete += FpConnectionStatus_LoopBackComplete;

                fpGreenLight = new FatekProtocol();
                fpGreenLight.WriteMixedDataComplete += fpGreenLight_WriteMixedDataComplete;
                fpRedLight = new FatekProtocol();
                fpRedLight.WriteMixedDataComplete += fpRedLight_WriteMixedDataComplete;

                fpDischargeCoverClose = new FatekProtocol();
                fpDischargeCoverClose.WriteMixedDataComplete += fpDischargeCoverClose_WriteMixedDataComplete;
                fpDischargeCoverOpen = new FatekProtocol();
                fpDischargeCoverOpen.WriteMixedDataComplete += fpDischargeCoverOpen_WriteMixedDataComplete;

                fpRealTimeValue = new FatekProtocol();
                fpRealTimeValue.ReadMixedDataComplete += fpRealTimeValue_ReadMixedDataComplete;

                //初始化
                Task task = new Task(() =>
                {
                    // Startup order matters. TestPLCState only launches its own endless task and
                    // returns at once. IsReadRealTime must be true before ReadRealTimeValue runs,
                    // because its polling loop exits as soon as the flag is false. Then both lamps
                    // are switched off and every cover output is written to 0.
                    TestPLCState();
                    IsReadRealTime = true;
                    ReadRealTimeValue();
                    // Each write here blocks this startup task for up to 3 s while it waits for an
                    // acknowledgement. So the red and green writes finish or time out before the
                    // all-covers close is sent, up to about 9 s in all.
                    WriteRedGreenLightOff();
                    WriteDischargeCoverClose();
                });
                task.Start();
            }
            catch (Exception ex)
            {
                // This catch covers only setting up the objects. Exceptions thrown later inside
                // the startup task are not caught here.
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 静止次数完成
        /// </summary>
        /// <param name="sender"></param>
        protected override void stWeighingTimes_StableTimesCompleted(object StableTimesFlag)
        {
            // Called when the stability counter finishes. The flag is true only for a stable
            // weight, and nothing happens unless material metering is still active. If discharge
            // lock is on and no cover is open, confirmation is put off. A worker checks
            // DischargeCoverIsOpen every 500 ms and calls WeightConformFinish once a cover reports
            // open. In every other case WeightConformFinish runs straight away.
            try
            {
                //重量稳定
                if ((bool)StableTimesFlag)
                {
                    if (this.CurrentWorkOrder.CurrentState.MaterialMetering)
                    {
                        this.arrLog.Clear();
                        this.arrLog.Add(string.Format("重量稳定{0}秒后，自动确认", RealTimeValueMS.manualWeightingParameter.WeightStableTimes));
                        Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                        if (Mtd.MSDischargeLock)
                        {
                            if (!DischargeCoverIsOpen)
                            {
                                this.arrLog.Clear();
                                this.arrLog.Add("出料桶未打开，无法称重确认");
                                Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                                // If RunWorkerAsync is called from the UI thread,
                                // RunWorkerCompleted is raised back on that thread. That is why
                                // WeightConformFinish is called from the completion callback and
                                // not from DoWork.
                                using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                                {
                                    bw.DoWork += delegate (object send, System.ComponentModel.DoWorkEventArgs args)
                                    {
                                        try
                                        {
                                            // This wait has no timeout and ends only when a cover
                                            // sensor edge sets DischargeCoverIsOpen.
                                            // WeightConformFinish checks the flag again, in case
                                            // it has been cleared by then. An exception here is
                                            // written with the database log type, not the error
                                            // log type.
                                            while (!DischargeCoverIsOpen)
                                            {
                                                Thread.Sleep(500);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.GetIns().WriteErrorLog(ex, LogType.WriteDB);
                                        }
                                    };
                                    bw.RunWorkerCompleted += delegate (object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                                    {
                                        //将受保护的UI操作割裂出去
                                        this.WeightConformFinish();
                                        bw.Dispose();
                                    };
                                    bw.RunWorkerAsync();
                                }
                            }
                            else
                                this.WeightConformFinish();
                        }
                        else
                            this.WeightConformFinish();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
                // Besides being logged, the error is shown to the operator in a message box.
                MessageBox.Show(ex.Message);
            }
        }

        #region PLC通讯与实时值

        /// <summary>
        /// PLC连接状态检测
        /// </summary>
        private void TestPLCState()
        {
            // Starts an endless probe loop on its own task and returns at once. Each round sleeps
            // sleepTime (0 the first time, 5000 after that), clears isState, sends a loopback
            // request, and polls isState every 100 ms for up to 5 s. A reply reports the PLC as
            // connected through the handler. Silence reports it as disconnected here. One round
            // takes about 5 to 10 s.
            try
            {
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        Thread.Sleep(sleepTime);
                        // Cleared just before sending, so only a completion raised after this
                        // point can end this round's wait early.
                        isState = false;
                        // Forces a full garbage collection on every probe round.
                        GC.Collect();
                        // Sends a loopback request with command code G. The handler treats any
                        // non-empty reply dictionary as a live connection. int.Parse throws if
                        // Port is not numeric. That exception ends the task, because the
                        // surrounding try only covers starting it.
                        FpConnectionStatus.LoopBack(
                            ds.IP,
                            int.Parse(ds.Port),
                            ds.StationNo,
                            CommandCode.G,
                            "ABC");

                        sleepTime = 5000;

                        // i runs from 0 to 49, since 50 × 100 is not below 5000. That allows at
                        // most 50 sleeps of 100 ms, 5 s in all, and the loop exits early once the
                        // handler sets isState.
                        for (int i = 0; i * 100 < 5000; i++)
                        {
                            if (isState)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                        }

                        if (isState)
                        {
                        }
                        else
                        {
                            // Only the no-reply case is reported here. The connected case is
                            // reported by FpConnectionStatus_LoopBackComplete, so PLCState is set
                            // true after each answered round and false after each silent one.
                            isPLCStateChange(false);
                        }
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// PLC回环测试完成
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="pointValue"></param>
        private void FpConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // An empty reply is ignored. isState then stays false, so the probe loop times out
                // and reports the PLC as disconnected for this round.
                if (pointValue.Count > 0)
                {
                    isState = true;
                    isPLCStateChange(true);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// PLC连接状态改变
        /// </summary>
        /// <param name="state">状态</param>
        private void isPLCStateChange(bool isConnection)
        {
            try
            {
                // Writes straight to the work-order state from a background thread, without going
                // through the Dispatcher. If CurrentWorkOrder or its state is null, the exception
                // is logged and the state is left as it was.
                this.CurrentWorkOrder.CurrentState.PLCState = isConnection;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 开始读取实时值
        /// </summary>
        private void ReadRealTimeValue()
        {
            // Polls the RealTimeValue group on a background worker. The address list is built
            // once, in the group's device order. After that, a read with command code R is sent
            // every 200 ms while IsReadRealTime stays true. Results arrive separately in
            // fpRealTimeValue_ReadMixedDataComplete. If the group is missing or empty, the worker
            // ends at once and no inputs are ever read.
            try
            {
                System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
                bw.DoWork += delegate (object send, System.ComponentModel.DoWorkEventArgs args) {
                    if (gRealTimeValue != null && gRealTimeValue.listDevices.Count > 0)
                    {
                        List<string> AddressList = new List<string>();

                        foreach (Common.SystemClass.Device deviceData in gRealTimeValue.listDevices)
                        {
                            AddressList.Add(deviceData.IO_Address);
                        }

                        // In this file only the finalizer sets IsReadRealTime to false, so this
                        // loop normally runs for the life of the object.
                        while (IsReadRealTime)
                        {
                            fpRealTimeValue.ReadMixedData(ds.IP,
                            int.Parse(ds.Port),
                            ds.StationNo,
                            CommandCode.R,
                            AddressList.ToArray());

                            // The 200 ms sleep sets the polling rate: about five requests a
                            // second, plus the time each ReadMixedData call itself takes.
                            Thread.Sleep(200);
                        }
                    }
                };
                bw.RunWorkerCompleted += delegate (object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                {
                    // The worker is disposed once DoWork returns, which happens only when polling
                    // stops or the group is empty.
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 读取实时值完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fpRealTimeValue_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Each returned address is matched to its configured device by IO_Address, and the
            // device Title decides what the value drives. Values are compared as strings. "1"
            // counts as true and any other text as false, so a missing or malformed value reads as
            // off.
            try
            {
                foreach (var key in pointValue.Keys)
                {
                    foreach (Common.SystemClass.Device deviceData in gRealTimeValue.listDevices)
                    {
                        if (key == deviceData.IO_Address)
                        {
                            switch (deviceData.Title)
                            {
                                //20211113 手动确认
                                case "WeightConfirm":
                                    // The value is assigned through the property because its
                                    // setter calls WeightConform only when the value changes from
                                    // false to true. A button held at "1" over many polls confirms
                                    // once. For example, polls of 0, 1, 1, 0, 1 call WeightConform
                                    // twice.
                                    WeightConformValue = pointValue[key] == "1" ? true : false;
                                    break;
                            }
                        }
                    }
                }

                //料桶出料盖传感器
                if (Mtd.MSDischargeLock)
                {
                    // Cover sensors are handled only in discharge lock mode. Otherwise their
                    // readings are ignored and DischargeCoverIsOpen keeps its last value. Each
                    // sensor string is read twice. The DischargeCoverInputN property treats "1" as
                    // open, while the DischargeBucketLocking_NO flag treats "0" as locked, so any
                    // other text makes both false.
                    foreach (var key in pointValue.Keys)
                    {
                        foreach (Common.SystemClass.Device deviceData in gRealTimeValue.listDevices)
                        {
                            if (key == deviceData.IO_Address)
                            {
                                switch (deviceData.Title)
                                {
                                    case "DischargeCoverInput1":
                                        // The property setter calls BucketDischargeCoverOpenClose
                                        // only when the value actually changes, so repeated
                                        // identical readings cause no action.
                                        DischargeCoverInput1 = pointValue[key] == "1" ? true : false;
                                        RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO1 = pointValue[key] == "0" ? true : false;
                                        break;
                                    case "DischargeCoverInput2":
                                        DischargeCoverInput2 = pointValue[key] == "1" ? true : false;
                                        RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO2 = pointValue[key] == "0" ? true : false;
                                        break;
                                    case "DischargeCoverInput3":
                                        DischargeCoverInput3 = pointValue[key] == "1" ? true : false;
                                        RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO3 = pointValue[key] == "0" ? true : false;
                                        break;
                                    case "DischargeCoverInput4":
                                        DischargeCoverInput4 = pointValue[key] == "1" ? true : false;
                                        RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO4 = pointValue[key] == "0" ? true : false;
                                        break;
                                    case "DischargeCoverInput5":
                                        DischargeCoverInput5 = pointValue[key] == "1" ? true : false;
                                        RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO5 = pointValue[key] == "0" ? true : false;
                                        break;
                                    case "DischargeCoverInput6":
                                        DischargeCoverInput6 = pointValue[key] == "1" ? true : false;
                                        RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO6 = pointValue[key] == "0" ? true : false;
                                        break;
                                    case "DischargeCoverInput7":
                                        DischargeCoverInput7 = pointValue[key] == "1" ? true : false;
                                        RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO7 = pointValue[key] == "0" ? true : false;
                                        break;
                                    case "DischargeCoverInput8":
                                        DischargeCoverInput8 = pointValue[key] == "1" ? true : false;
                                        RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO8 = pointValue[key] == "0" ? true : false;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the points already handled updated and skips
                // the rest until the next poll.
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }
        #endregion

        #region 绑定属性
        /// <summary>
        /// 原料确认状态
        /// </summary>
        bool _WeightConformValue = false;
        /// <summary>
        /// Detects changes on the manual confirm input. Only a change from false to true calls
        /// WeightConform. A change back to false just stores the value, which lets the next press
        /// count again.
        /// </summary>
        public bool WeightConformValue
        {
            get { return _WeightConformValue; }
            set
            {
                if (_WeightConformValue != value)
                {
                    _WeightConformValue = value;
                    if (value)//上升沿
                    {
                        WeightConform();
                    }
                }
            }
        }

        /// <summary>
        /// 料桶出料盖1
        /// </summary>
        #region 料桶出料盖
        bool _DischargeCoverInput1 = false;
        /// <summary>
        /// All eight cover properties work this way: only a change from the stored value calls
        /// BucketDischargeCoverOpenClose, with true for open and false for closed. All eight feed
        /// the single DischargeCoverIsOpen flag.
        /// </summary>
        public bool DischargeCoverInput1
        {
            get { return _DischargeCoverInput1; }
            set { if (_DischargeCoverInput1 != value)
                {
                    _DischargeCoverInput1 = value;
                    BucketDischargeCoverOpenClose(value);

                }
            }
        }

        /// <summary>
        /// 料桶出料盖2
        /// </summary>
        bool _DischargeCoverInput2 = false;
        public bool DischargeCoverInput2
        {
            get { return _DischargeCoverInput2; }
            set
            {
                if (_DischargeCoverInput2 != value)
                {
                    _DischargeCoverInput2 = value;
                    BucketDischargeCoverOpenClose(value);

                }
            }
        }

        /// <summary>
        /// 料桶出料盖3
        /// </summary>
        bool _DischargeCoverInput3 = false;
        public bool DischargeCoverInput3
        {
            get { return _DischargeCoverInput3; }
            set
            {
                if (_DischargeCoverInput3 != value)
                {
                    _DischargeCoverInput3 = value;
                    BucketDischargeCoverOpenClose(value);

                }
            }
        }

        /// <summary>
        /// 料桶出料盖4
        /// </summary>
        bool _DischargeCoverInput4 = false;
        public bool DischargeCoverInput4
        {
            get { return _DischargeCoverInput4; }
            set
            {
                if (_DischargeCoverInput4 != value)
                {
                    _DischargeCoverInput4 = value;
                    BucketDischargeCoverOpenClose(value);

                }
            }
        }

        /// <summary>
        /// 料桶出料盖5
        /// </summary>
        bool _DischargeCoverInput5 = false;
        public bool DischargeCoverInput5
        {
            get { return _DischargeCoverInput5; }
            set
            {
                if (_DischargeCoverInput5 != value)
                {
                    _DischargeCoverInput5 = value;
                    BucketDischargeCoverOpenClose(value);

                }
            }
        }

        /// <summary>
        /// 料桶出料盖6
        /// </summary>
        bool _DischargeCoverInput6 = false;
        public bool DischargeCoverInput6
        {
            get { return _DischargeCoverInput6; }
            set
            {
                if (_DischargeCoverInput6 != value)
                {
                    _DischargeCoverInput6 = value;
                    BucketDischargeCoverOpenClose(value);

                }
            }
        }

        /// <summary>
        /// 料桶出料盖7
        /// </summary>
        bool _DischargeCoverInput7 = false;
        public bool DischargeCoverInput7
        {
            get { return _DischargeCoverInput7; }
            set
            {
                if (_DischargeCoverInput7 != value)
                {
                    _DischargeCoverInput7 = value;
                    BucketDischargeCoverOpenClose(value);

                }
            }
        }

        /// <summary>
        /// 料桶出料盖8
        /// </summary>
        bool _DischargeCoverInput8 = false;
        public bool DischargeCoverInput8
        {
            get { return _DischargeCoverInput8; }
            set
            {
                if (_DischargeCoverInput8 != value)
                {
                    _DischargeCoverInput8 = value;
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }

        /// <summary>
        /// 料桶出料盖开关动作
        /// </summary>
        /// <param name="isOpen">开/关</param>
        private void BucketDischargeCoverOpenClose(bool isOpen)
        {
            // Combines the individual cover changes into one flag. Any cover opening sets
            // DischargeCoverIsOpen. A cover closing acts only if the flag is set: it logs, writes
            // every cover output to 0 if no material is being metered, and then clears the flag.
            // For example, if covers 1 and 2 both open and then cover 1 closes, the flag becomes
            // false, and cover 2 closing later does nothing more.
            if(isOpen)
            {
                DischargeCoverIsOpen = true;
            }
            else
            {
                if (DischargeCoverIsOpen)
                {
                    this.arrLog.Clear();
                    this.arrLog.Add("出料盖锁关闭，准备上锁");
                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                    // While material is still being metered, the outputs stay as they are. The
                    // all-covers close is written only when no metering for the current material
                    // is active.
                    if (!CurrentWorkOrder.CurrentState.MaterialMetering)//出料盖落锁后，料桶灭灯(称重完成上报状态)
                        WriteDischargeCoverClose();
                    // The flag is cleared only after WriteDischargeCoverClose returns, which can
                    // take up to 3 s while it waits for an acknowledgement. Until then
                    // DischargeCoverIsOpen still reads open to the waiting workers and to
                    // MeteringStart.
                    DischargeCoverIsOpen = false;
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 原料确认
        /// </summary>
        public override void WeightConform()
        {
            try
            {
                // Manual confirmation, triggered by the PLC confirm input turning on or by direct
                // callers. In discharge lock mode with no cover open, it logs and stops. There is
                // no deferred wait here, unlike the stable-weight path. Otherwise it hands over to
                // WeightConformFinish, which checks the cover again and applies the weight-range
                // and state tests.
                this.arrLog.Clear();
                this.arrLog.Add("重量手动确认");
                Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                if (Mtd.MSDischargeLock && !DischargeCoverIsOpen)
                {
                    this.arrLog.Clear();
                    this.arrLog.Add("出料桶未打开，无法称重确认");
                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                    return;
                }
                this.WeightConformFinish();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 原料确认完成
        /// </summary>
        public void WeightConformFinish()
        {
            try
            {
                // The cover is checked again because the deferred stable-weight caller reaches
                // this point after waiting, and the flag may have changed since then.
                if (Mtd.MSDischargeLock && !DischargeCoverIsOpen)
                {
                    this.arrLog.Clear();
                    this.arrLog.Add("出料桶未打开，无法称重确认");
                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                    return;
                }

                //  20200625 增加原料判断
                if ((CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight < CurrentWorkOrder.CurrentState.OverproofDown)
                    || (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight > CurrentWorkOrder.CurrentState.OverproofUp))
                {
                    this.arrLog.Clear();
                    this.arrLog.Add("物料称重不在范围内");
                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                    return;
                }
                
                bool isConform = false;
                // The scale must be communicating, system and material metering must both be on,
                // and no zeroing may be in progress. If any test fails, the method returns without
                // logging anything more.
                if (CurrentWorkOrder.CurrentState.ScaleState && CurrentWorkOrder.CurrentState.SystemMetering && CurrentWorkOrder.CurrentState.MaterialMetering && !IsZeroing)
                {
                    this.arrLog.Clear();
                    this.arrLog.Add("计量秤通讯正常，且零点判断已完成");
                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                    isConform = true;
                }

                if (isConform)
                {
                    this.arrLog.Clear();
                    this.arrLog.Add("重量确认成功");
                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                    // The stability counter is stopped before the metering state changes and the
                    // upload starts.
                    stWeighingTimes.Stop();
                    // MaterialMetering is set through the Dispatcher because this method is
                    // reached from background threads: PLC read completions and worker callbacks.
                    // Invoke blocks until the UI thread has applied the change. Once it is false,
                    // later stable-weight completions skip confirmation, and a cover close is
                    // allowed to write the all-covers close.
                    this.Dispatcher.Invoke(new System.Action(delegate {
                        CurrentWorkOrder.CurrentState.MaterialMetering = false;
                    }));
                    // Uploads the same net weight that passed the range check.
                    WeightUpLoad(CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 计量启动
        /// </summary>
        public override void MeteringStart()
        {
            try
            {
                // In discharge lock mode, metering will not start while any cover is flagged open.
                // The operator is shown a message instead. If an exception occurs, SystemMetering
                // is set false, so a failed start does not leave the station marked as metering.
                if (Mtd.MSDischargeLock)
                {
                    //是否有出料盖没有落锁
                    if (DischargeCoverIsOpen)
                    {
                        MessageBox.Show("有打开的出料盖，请先关闭所有出料盖后再启动");
                        return;
                    }
                }
                base.MeteringStart();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
                this.CurrentWorkOrder.CurrentState.SystemMetering = false;
            }
        }

        /// <summary>
        /// 原料判断完成
        /// </summary>
        protected override void MeterJudgePre()
        {
            //带开关盖的，当判定计量原料与上次计量原料相同时，不需要落锁开锁
            try
            {
                // Decides whether the next metering judgement must wait for the covers to close.
                // The next material number is compared with SetFormula.MaterialNO. If it is empty
                // (no batch left) or different, the worker waits in 500 ms steps until
                // DischargeCoverIsOpen is false. If the same material follows, it does not wait.
                // MeterJudge runs afterwards from the completion callback, even when DoWork failed
                // and only logged. Without discharge lock, MeterJudge runs directly.
                if (Mtd.MSDischargeLock)
                {
                    //开启后台执行开关出料盖操作
                    using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                    {
                        bw.DoWork += delegate (object send, System.ComponentModel.DoWorkEventArgs args)
                        {
                            try
                            {
                                string MaterialNo = this.GetMeterJudgeMaterialNo();
                                if (string.IsNullOrWhiteSpace(MaterialNo) || MaterialNo != SetFormula.MaterialNO)
                                {
                                    this.arrLog.Clear();
                                    this.arrLog.Add("称重上报完成，下一次计量原料与当前计量原料不同或者工单结束，需等待出料盖关闭");
                                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                                    // There is no timeout: the judgement waits for as long as the
                                    // cover flag stays open.
                                    while (DischargeCoverIsOpen)
                                    {
                                        Thread.Sleep(500);
                                    }
                                }
                                else
                                {
                                    this.arrLog.Clear();
                                    this.arrLog.Add("称重上报完成，判断下一次计量原料与当前计量原料相同，不需要等待出料盖关闭");
                                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                                }
                            }catch(Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, LogType.WriteDB);
                            }
                        };
                        bw.RunWorkerCompleted += delegate (object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                        {
                            //将受保护的UI操作割裂出去
                            MeterJudge();
                            bw.Dispose();
                        };
                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    MeterJudge();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 获取称重判断原料号
        /// 与称重料桶严格联系
        /// </summary>
        public string GetMeterJudgeMaterialNo()
        {
            // Returns the material number that will be judged next. If any formula detail is in
            // the Metering state, the first such detail's number is used. Otherwise, if another
            // batch remains, the first detail in the list is used. For example, batch 2 of 3 gives
            // 3 <= 3, true, while batch 3 of 3 gives 4 <= 3, false, and returns "". A null detail
            // list or an exception also returns an empty string.
            string MaterialNo = string.Empty;
            try
            {
                if (CurrentWorkOrder.listFormulaDetails != null)
                {
                    if (CurrentWorkOrder.listFormulaDetails.Where(ms => ms.MaterialMeteringState == MaterialMeteringStateEnum.Metering).Count() > 0)
                    {
                        FormulaDetail fd = CurrentWorkOrder.listFormulaDetails.Where(ms => ms.MaterialMeteringState == MaterialMeteringStateEnum.Metering).FirstOrDefault();
                        if (fd!=null)
                            MaterialNo = fd.MaterialNO;
                    }
                    else
                    {
                        if ((CurrentWorkOrder.CurrentBatch + 1) <= CurrentWorkOrder.Batch)
                        {
                            FormulaDetail fd = CurrentWorkOrder.listFormulaDetails.FirstOrDefault();
                            if (fd != null)
                                MaterialNo = fd.MaterialNO;
                        }
                        else
                            MaterialNo = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
            return MaterialNo;
        }

        /// <summary>
        /// 称重上报料桶处理
        /// </summary>
        protected override void UpdateWeighingMaterial()
        {
            try
            {
                // The base update runs first. The bucket number then comes from the BucketNo text
                // with "MT." removed and trimmed, so "MT.3" gives 3 and sets NO_Metering_3. Text
                // that is not numeric makes Convert.ToInt32 throw; that is logged and no cover
                // output is written. Numbers outside 1 to 10 set no flag but still reach the cover
                // write below.
                base.UpdateWeighingMaterial();

                //料桶处理
                int BucketNo = Convert.ToInt32(CurrentWorkOrder.CurrentState.BucketNo.Replace("MT.", "").Trim());
                this.arrLog.Clear();
                this.arrLog.Add(string.Format("bucketNo：{0}", BucketNo));
                Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                switch (BucketNo)
                {
                    case 1:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_1 = true;
                        break;
                    case 2:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_2 = true;
                        break;
                    case 3:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_3 = true;
                        break;
                    case 4:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_4 = true;
                        break;
                    case 5:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_5 = true;
                        break;
                    case 6:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_6 = true;
                        break;
                    case 7:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_7 = true;
                        break;
                    case 8:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_8 = true;
                        break;
                    case 9:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_9 = true;
                        break;
                    case 10:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_10 = true;
                        break;
                }
                //开启料桶出料盖开关功能
                if (Mtd.MSDischargeLock || Mtd.isMeteringLamp)
                {
                    this.arrLog.Clear();
                    this.arrLog.Add(string.Format("料桶：{0}，亮灯", BucketNo));
                    Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                    WriteDischargeCoverOpen(BucketNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// Runs after the weight upload has finished. It parses the bucket number the same way as
        /// UpdateWeighingMaterial and clears that bucket's NO_Metering flag. Only in lamp mode
        /// without discharge lock is the bucket's output switched off right here. With discharge
        /// lock, outputs are cleared by the all-covers close when a cover closes while no material
        /// is being metered, or at startup.
        /// </summary>
        protected override void WeightUpLoadComplete()
        {
            try
            {
                //料桶处理
                int BucketNo = Convert.ToInt32(CurrentWorkOrder.CurrentState.BucketNo.Replace("MT.", "").Trim());
                switch (BucketNo)
                {
                    case 1:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_1 = false;
                        break;
                    case 2:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_2 = false;
                        break;
                    case 3:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_3 = false;
                        break;
                    case 4:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_4 = false;
                        break;
                    case 5:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_5 = false;
                        break;
                    case 6:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_6 = false;
                        break;
                    case 7:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_7 = false;
                        break;
                    case 8:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_8 = false;
                        break;
                    case 9:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_9 = false;
                        break;
                    case 10:
                        RealTimeValueMS.RealTimeWeighing.NO_Metering_10 = false;
                        break;
                }
                // 20210628 称重上报完成，点灭料桶指示灯
                if (!Mtd.MSDischargeLock && Mtd.isMeteringLamp)
                    WriteDischargeCoverClose(BucketNo.ToString());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        #region 写灯

        /// <summary>
        /// 红灯开
        /// </summary>
        protected override void RedLightOn()
        {
            try
            {
                // Logs first, then calls WriteRedLight, which can hold the caller for up to 3 s
                // waiting for the PLC to acknowledge.
                this.arrLog.Clear();
                this.arrLog.Add("计量异常指示灯开");
                Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile,StationName);
                WriteRedLight(true);   
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 红灯关
        /// </summary>
        protected override void RedLightOff()
        {
            try
            {
                this.arrLog.Clear();
                this.arrLog.Add("计量异常指示灯关");
                Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                WriteRedLight(false);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// True while no red-lamp write is waiting for an acknowledgement. WriteRedLight clears it
        /// before sending, and fpRedLight_WriteMixedDataComplete sets it when the PLC reply's first
        /// value is "0". It starts true so nothing is pending at first.
        /// </summary>
        private bool isWriteRedLight = true;

        /// <summary>
        /// 写红灯
        /// </summary>
        /// <param name="IsOn">开/关</param>
        private void WriteRedLight(bool IsOn)
        {
            try
            {
                // Cleared before sending, so only an acknowledgement that arrives after this point
                // can end the wait. The lamp address comes from the device titled "RedLight". If
                // that device is missing, the null reference is caught and logged, and no retry is
                // scheduled. "1" switches the lamp on and "0" switches it off.
                isWriteRedLight = false;
                Common.SystemClass.Device RedLightDevice = gWeighingLight.listDevices.Where(p => p.Title == "RedLight").FirstOrDefault();
                fpRedLight.WriteMixedData(
                    ds.IP,
                    int.Parse(ds.Port),
                    ds.StationNo,
                    CommandCode.W,
                    new string[1, 2] { { RedLightDevice.IO_Address, (IsOn ? "1" : "0") } });
                // i runs from 0 to 29: 30 checks of 100 ms, about 3 s. t.Wait blocks the calling
                // thread for that whole time unless the acknowledgement arrives first.
                using (Task t = new Task(() =>
                {
                    //循环多次检测，直至成功
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isWriteRedLight)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    t.Start();
                    t.Wait();
                    t.Dispose();
                }
                // On timeout the same write is started again by a new WriteRedLight call on a
                // background worker, which waits another 3 s. This repeats until an
                // acknowledgement arrives, while the current caller returns without waiting for
                // the retry.
                if (!isWriteRedLight)
                {
                    using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                    {
                        bw.DoWork += delegate (object send, System.ComponentModel.DoWorkEventArgs args)
                        {
                            WriteRedLight(IsOn);
                        };
                        bw.RunWorkerCompleted += delegate (object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                        {
                            bw.Dispose();
                        };
                        bw.RunWorkerAsync();
                    }
                }else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 写红灯完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fpRedLight_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Only the first returned value is checked, and "0" counts as success. Any other
                // value leaves the flag false, so the waiting write times out and retries. An
                // empty reply makes First throw, which is logged. The loop writes one log line for
                // each returned value.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    isWriteRedLight = true;
                    foreach (var key in pointValue.Keys)
                    {
                        arrLog.Clear();
                        arrLog.Add(string.Format("计量异常指示灯状态：{0}", pointValue[key]));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.WriteFile, StationName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 绿灯开
        /// </summary>
        protected override void GreenLightOn()
        {
            try
            {
                // Logs first, then calls WriteGreenLight, which can hold the caller for up to 3 s.
                this.arrLog.Clear();
                this.arrLog.Add("计量正常指示灯开");
                Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                WriteGreenLight(true);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 绿灯关
        /// </summary>
        protected override void GreenLightOff()
        {
            try
            {
                this.arrLog.Clear();
                this.arrLog.Add("计量正常指示灯关");
                Log.GetIns().WriteReadmeLog(this.arrLog, LogType.WriteFile, StationName);
                WriteGreenLight(false);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// Same role as isWriteRedLight, for the green lamp. It is cleared by WriteGreenLight and
        /// set by fpGreenLight_WriteMixedDataComplete when the reply's first value is "0".
        /// </summary>
        private bool isWriteGreenLight = true;

        /// <summary>
        /// 写绿灯
        /// </summary>
        /// <param name="IsOn"></param>
        private void WriteGreenLight(bool IsOn)
        {
            try
            {
                // Same sequence as WriteRedLight, using the device titled "GreenLight" and the
                // isWriteGreenLight flag. A missing device is caught and logged without a retry.
                isWriteGreenLight = false;
                Common.SystemClass.Device GreenLightDevice = gWeighingLight.listDevices.Where(p => p.Title == "GreenLight").FirstOrDefault();
                fpGreenLight.WriteMixedData(
                    ds.IP,
                    int.Parse(ds.Port),
                    ds.StationNo,
                    CommandCode.W,
                    new string[1, 2] { { GreenLightDevice.IO_Address, (IsOn ? "1" : "0") } });
                // 30 checks of 100 ms, so the calling thread is blocked for up to about 3 s.
                using (Task t = new Task(() =>
                {
                    //循环多次检测，直至成功
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isWriteGreenLight)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    t.Start();
                    t.Wait();
                    t.Dispose();
                }
                // After a timeout, the same write is retried on a background worker, and each
                // retry can wait another 3 s, until an acknowledgement sets the flag.
                if (!isWriteGreenLight)
                {
                    using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                    {
                        bw.DoWork += delegate (object send, System.ComponentModel.DoWorkEventArgs args)
                        {
                            WriteGreenLight(IsOn);
                        };
                        bw.RunWorkerCompleted += delegate (object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                        {
                            bw.Dispose();
                        };
                        bw.RunWorkerAsync();
                    }
                }else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }

        }

        /// <summary>
        /// 写绿灯完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fpGreenLight_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // As with the red lamp, "0" in the first returned value counts as success. Any
                // other value leads to a timeout and a retry.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    isWriteGreenLight = true;
                    foreach (var key in pointValue.Keys)
                    {
                        arrLog.Clear();
                        arrLog.Add(string.Format("计量正常指示灯状态：{0}", pointValue[key]));
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.WriteFile, StationName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 红绿灯关
        /// </summary>
        public override void WriteRedGreenLightOff()
        {
            try
            {
                // Red is written before green, one after the other. With neither acknowledged, the
                // caller can be held for about 6 s before both retries run in the background.
                RedLightOff();
                GreenLightOff();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// True while no cover-open write is waiting for an acknowledgement.
        /// WriteDischargeCoverOpen clears it, and fpDischargeCoverOpen_WriteMixedDataComplete sets
        /// it when the first value is "0".
        /// </summary>
        private bool isWriteDischargeCoverOpen = true;

        /// <summary>
        /// 写料桶出料盖开
        /// </summary>
        private void WriteDischargeCoverOpen(int BucketNO)
        {
            try
            {
                // The flag is cleared before the device lookup, so if no device is titled with the
                // bucket number, the method returns with the flag still false. The title is built
                // from the number: bucket 3 looks for "DischargeCoverOutput3". A null cover group
                // throws here, and that is logged.
                isWriteDischargeCoverOpen = false;
                Common.SystemClass.Device BucketDevice = gDischargeCoverOutput.listDevices.Where(p => p.Title == "DischargeCoverOutput" + BucketNO.ToString()).FirstOrDefault();
                if (BucketDevice == null)
                    return;
                fpDischargeCoverOpen.WriteMixedData(
                    ds.IP,
                    int.Parse(ds.Port),
                    ds.StationNo,
                    CommandCode.W,
                    new string[1, 2] { { BucketDevice.IO_Address, "1" } });
                // Waits up to 30 × 100 ms = 3 s for the acknowledgement, blocking the calling
                // thread.
                using (Task t = new Task(() =>
                {
                    //循环多次检测，直至成功
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isWriteDischargeCoverOpen)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    t.Start();
                    t.Wait();
                    t.Dispose();
                }
                // On timeout, the write is retried with the same bucket number on a background
                // worker. Each retry clears the flag and waits again.
                if (!isWriteDischargeCoverOpen)
                {
                    using(System.ComponentModel.BackgroundWorker bw=new System.ComponentModel.BackgroundWorker())
                    {
                        bw.DoWork += delegate (object send, System.ComponentModel.DoWorkEventArgs args)
                        {
                            WriteDischargeCoverOpen(BucketNO);
                        };
                        bw.RunWorkerCompleted += delegate (object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                        {
                            bw.Dispose();
                        };
                        bw.RunWorkerAsync();
                    }
                }else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }
        /// <summary>
        /// Public flag for the all-covers close. WriteDischargeCoverClose clears it.
        /// fpDischargeCoverClose_WriteMixedDataComplete sets it, including for replies to the
        /// single-bucket close, which shares the same protocol object.
        /// </summary>
        public bool isWriteDischargeCoverClose = true;
        /// <summary>
        /// 写料桶出料盖开成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fpDischargeCoverOpen_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // A first returned value of "0" counts as the unlock being written. Any other
                // value makes the waiting write time out and retry.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    isWriteDischargeCoverOpen = true;
                    arrLog.Clear();
                    arrLog.Add(string.Format("料桶出料盖开锁完成"));
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.WriteFile, StationName);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 写料桶出料盖关
        /// </summary>
        public override void WriteDischargeCoverClose()
        {
            try
            {
                // Builds one frame that sets every output in the cover group to "0". For example,
                // 8 configured outputs give an 8×2 array of {address, "0"} rows. If the group is
                // missing or empty, nothing is sent and the flag stays false.
                isWriteDischargeCoverClose = false;
                if (gDischargeCoverOutput != null && gDischargeCoverOutput.listDevices.Count > 0)
                {
                    int dataNum = gDischargeCoverOutput.listDevices.Count;
                    string[,] DataArray = new string[dataNum, 2];
                    int i = 0;
                    for (i = 0; i < dataNum; i++)
                    {
                        DataArray[i, 0] = gDischargeCoverOutput.listDevices[i].IO_Address;
                        DataArray[i, 1] = "0";
                    }
                    fpDischargeCoverClose.WriteMixedData(
                        ds.IP,
                        int.Parse(ds.Port),
                        ds.StationNo,
                        CommandCode.W,
                        DataArray);
                    // Waits up to 3 s (30 × 100 ms) for the acknowledgement. That wait runs on the
                    // calling thread, which may be the startup task or the real-time read
                    // completion.
                    using (Task t = new Task(() =>
                    {
                        //循环多次检测，直至成功
                        for (int j = 0; j * 100 < 3000; j++)
                        {
                            if (isWriteDischargeCoverClose)
                            {
                                return;
                            }
                            Thread.Sleep(100);
                        }
                    }))
                    {
                        t.Start();
                        t.Wait();
                        t.Dispose();
                    }
                    // On timeout, the whole all-covers frame is rebuilt and sent again by a new
                    // call on a background worker. This repeats until an acknowledgement arrives.
                    if (!isWriteDischargeCoverClose)
                    {
                        using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                        {
                            bw.DoWork += delegate (object send, System.ComponentModel.DoWorkEventArgs args)
                            {
                                WriteDischargeCoverClose();
                            };
                            bw.RunWorkerCompleted += delegate (object send, System.ComponentModel.RunWorkerCompletedEventArgs args)
                            {
                                bw.Dispose();
                            };
                            bw.RunWorkerAsync();
                        }
                    }else
                    {
                        return;
                    }                                
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        public void WriteDischargeCoverClose(string BucketNO)
        {
            try
            {
                // Closes a single bucket: it writes "0" only to the output titled
                // DischargeCoverOutput plus the given text. There is no wait and no retry. If no
                // device matches, it does nothing. A null cover group throws here, and that is
                // logged.
                Common.SystemClass.Device BucketDevice = gDischargeCoverOutput.listDevices.Where(p => p.Title == "DischargeCoverOutput" + BucketNO.ToString()).FirstOrDefault();
                if (BucketDevice != null)
                    fpDischargeCoverClose.WriteMixedData(
                        ds.IP,
                        int.Parse(ds.Port),
                        ds.StationNo,
                        CommandCode.W,
                        new string[1, 2] { { BucketDevice.IO_Address, "0" } });//关  
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        /// <summary>
        /// 写料桶出料盖关完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void fpDischargeCoverClose_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // A first returned value of "0" counts as the lock being written. This handler
                // also receives replies to single-bucket closes, because both use
                // fpDischargeCoverClose.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    isWriteDischargeCoverClose = true;
                    arrLog.Clear();
                    arrLog.Add(string.Format("料桶出料盖关锁完成"));
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.WriteFile, StationName);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
            }
        }

        #endregion




        /// <summary>
        /// 信号静止次数完成
        /// </summary>
        /// <param name="sender"></param>
        private void stSignalTimes_StableTimesCompleted(object StableTimesFlag)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.WriteErrorLog);
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        ~ManualScalePCBucket()
        {
            // Runs when the object is finalized. It clears IsReadRealTime so the 200 ms polling
            // loop stops at its next check.
            this.IsReadRealTime = false;
        }
    }
}
