/*
 * Drives one scale machine's PLC channel: the constructor finds the device channel whose LineNo
 * matches the machine ID, then wires up subscription groups, handshakes and countdown timers.
 * Connection changes arrive through the DeviceState group and are passed on through
 * ConnectionComplete. Formula download follows a handshake: the PLC raises its request, the PC
 * writes its receive signal ON, FormulaWrite scales each formula value into integer PLC items and
 * writes them asynchronously under a countdown, and the write result or the timeout reopens the
 * isFormulaWrite gate and retries on failure. The shared arrLog field is refilled before each log
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomScale.Business.Common.SystemManage.SystemClass;
using CustomScale.Business.CustomModel;
using DriverServiceEx;
using DriverServiceEx.ReceiveEvent;
using Common;
using DriverServiceEx.Device;
using System.Threading.Tasks;
using System.ComponentModel;

namespace CustomScale.Business.CustomScale
{
    public partial class VanScale
    {
        //Sub Server
        ISubServer ISubServer;
        //准备数据
        DriverServiceEx.Device.Channel<DriverServiceEx.Device.Group<DriverServiceEx.Device.Item>> IDeviceChannel;
        DriverServiceEx.Device.Group<DriverServiceEx.Device.Item> GroupState;
        ISubGroup ISubGroupState;
        #region SystemReset System On定量机器复位

        //开始复位一些操作
        DriverServiceEx.Handshake.IPCRequestHandshake IPCRequestHandshakeSystemReset;
        //PC序列号WRITE 读取 PCControlReset 的定时器
        Dountdown DountdownPCControlReset;
        //SubGroup
        ISubGroup ISubGroupPCControlReset;
        //人工配置 暂停01 等CFormula1定量机器 时将暂停
        ISubGroup ISubGroupPause;
        //暂停写入 超时
        Dountdown DountdownPause;
        ISubGroup ISubGroupRepair;
        //恢复信号写入 超时
        Dountdown DountdownRepair;
        #endregion

        #region Abnormal 系统异常命令信号CRepaire01

        //Dountdown 句柄
        Dountdown DountdownAbnormal;
        //系统异常修复功能符
        public DriverServiceEx.Handshake.IPLCRepuestHandshake IPLCRepuestHandshakeAbnormal;
        //CRepaire01 计量异常修复BOOL ADD
        ISubGroup ISubGroupAuto_Manual;
        //切换写入 超时
        Dountdown DountdownAuto_Manual;
        #endregion

        #region FormulaDownLoad 配方下载,CFormula8机器

        //配送线自动上传手动上传交握
        public DriverServiceEx.Handshake.IPLCRepuestHandshake IPLCRepuestHandshakeFormula;
        //每3秒连接判断一次是否成功写入PLC，超时90秒，即30次
        Dountdown DountdownFormula;
        //配方组
        ISubGroup ISubGroupFormula;

        #endregion

        #region DeviceCall 自动检量，计量桶子重量CFormula9机器

        //计量机是否有新的数据上传
        DriverServiceEx.Handshake.IPLCRepuestHandshake IPLCRepuestHandshakeEmptyBucketCheckScale;
        //配送线读取计量桶称重值
        Dountdown DountdownEmptyBucketCheckScale;
        //开始复位一些操作
        public DriverServiceEx.Handshake.IPLCRepuestHandshake IPLCRepuestHandshakeDataUpload;
        //检秤测试用
        //10s读取计量机读取桶重数据
        Dountdown DountdownBucketWeighing;
        //计量桶称重值读取组
        ISubGroup ISubGroupBucketWeighing;
        //实时读取计量机称重值 不利用数据修改事件，定时每500ms读取
        ISubGroup ISubGroupScaleRealValue;
        //Write之后0s，读取NextMeasure flag
        Dountdown DountdownNextMeasuringFlag;
        //获取PLC下一次应该进行计量的管道号
        ISubGroup ISubGroupNextMeasuringFlag;

        //配料机称量桶重值获取
        //管道数组
        ISubGroup[] ISubGroupConduitWeighing;
        #endregion

        #region  SystemRun 系统运行CFormula1定量机器

        //SystemRun的参数
        DriverServiceEx.Handshake.IPCRequestHandshake IPCRequestHandshakeSystemRun;
        //ControlPoint配置控制点
        ISubGroup ISubGroupControlPoint;
        //计量旗标
        ISubGroup ISubGroupMeasuringFlag;
        #endregion
        #region VibrationOpen 震动开启断开开时间Scale.CFormula:2+管道数量+1 Enginess.CFormula:2+管道数量

        //震动开启断开开时间
        ISubGroup ISubGroupVibrationOpen;
        //震动关闭
        ISubGroup ISubGroupVibrationClose;
        #endregion

        #region  计量超时  实时称重值 手动计量信号读取 其他系统参数

        ISubGroup ISubGroupMeasuringTimeout;
        //实时称重值读取
        //计量机类型CFormula2
        ISubGroup ISubGroupOtherSystemParameter;
        //投料方式CFormula2+管道数量+1
        ISubGroup ISubGroupMachineType;
        //分装方式Scale.CFormula:2+管道数量+2 Enginess.CFormula:2+管道数量+1
        ISubGroup ISubGroupBlankingWay;
        //配料称空桶称重值配料机器独有
        ISubGroup ISubGroupEmptyMachine;
        #endregion


        #region 警报信号Scale.CFormula:2+管道数量+3 Enginess.CFormula:2+管道数量+2

        ISubGroup ISubGroupAlarm;

        #endregion

        #region  手动信号需要等待3s读取Scale.CFormula:2+管道数量+4 Enginess.CFormula:2+管道数量+3

        //手动计量信号
        Dountdown DountdownManualMeasuringSignal;
        ISubGroup ISubGroupManualMeasuringSignal;
        #endregion

        #region 扫描Scale.CFormula:2+管道数量+5 Enginess.CFormula:2+管道数量+4

        ISubGroup ISubGroupBarcodeCodeScanning;

        #endregion

        #region 差异 手动复原信号，警报工控机写Scale.CFormula:2+管道数量+8 Enginess.CFormula:2+管道数量+7

        ISubGroup ISubGroupPCAlarm;
        ISubGroup ISubGroupAbnormalRepairM;
        ISubGroup ISubGroupAbnormalRepairD;
        ISubGroup ISubGroupAbnormalRepairR;
        ISubGroup ISubGroupAbnormalRepairT;//计量机报警修复的时候恢复的设置点

        #endregion

        #region
        //计量类型用的情况二，计量机对工控机
        public DriverServiceEx.Handshake.IPLCRepuestHandshake IPLCRepuestHandshakeAutoCheck;
        Dountdown DountAUtoCheck;
        #endregion

        #region CalibrationScale
        ISubGroup CalibrationScaleReceiveGroup;
        //校秤计时器设置
        DeviceServiceEx.Dountdown DountdownCalibrationScale;
        /// <summary>
        /// 校秤无修数据用定时器
        /// </summary>
        DeviceServiceEx.Dountdown DountdownCalibrationScaleNo;
        #endregion
        //配方存储,用户超时再次写入用
        protected SystemSetting systemSetting;
        List<FormulaDetailModel> listBucketFormulas;
        ArrayList arrLog = new ArrayList();
        /// <summary>
        /// 校秤标志
        /// </summary>
        private bool isBucketWeighingRead = true;
        private bool isPCControlReset = true;
        private bool isPause = true;
        private bool isAuto_Manual = true;
        private bool isPCAlarm = true;
        private bool isNextMeasuringFlag = true;
        private bool isManualMeasuringSignal = true;
        private bool isBarcodeCodeScanning = true;
        private bool isManualCalibration = true;
        private bool isCalibrationScaleNo = true;
        private bool Repaircancel = false;
        private bool isRepairSignal = true;

        public event DeviceActionEventArgs DataUpLoadReceiveONComplete;
        public event DataUpLoadEventArgs DataUpLoadBucketComplete;
        public event DeviceActionEventArgs DataUpLoadReceiveOFFComplete;
        public event DeviceActionEventArgs DataUpLoadRequestComplete;
        public event DataUpLoadEventArgs DataUpLoadMeasureBucketComplete;
        public event DeviceActionEventArgs SystemRunComplete;
        public event DeviceActionEventArgs SystemRestartComplete;
        public event DeviceActionEventArgs SystemResetComplete;
        public event DeviceActionEventArgs NextMeasurementFlagComplete;
        public event RealTimeValueEventArgs RealTimeValue;
        public event DataUpLoadEventArgs ScaleRealTimeValue;
        public event RepairStateChangeEventArgs RepairStateChange;
        public event RepairStateProcessChangeEventArgs RepairStateProcessChange;
        public event DeviceActionEventArgs PCAlarmComplete;
        public event ManualMeasuringSignalWriteCompleteEventArgs ManualMeasuringSignalWriteComplete;
        public event SaveParameterActionEventArgs SaveParameterComplete;
        public event GetDoubleValueEventArgs GetDoubleParameterComplete;
        public event GetBoolenValueEventArgs GetBoolenParameterComplete;
        public event DeviceActionEventArgs ScanWriteComplete;
        public event DeviceActionEventArgs ScanResetBucketNoComplete;
        public event DeviceActionEventArgs ScanResetFlagComplete;
        public event DeviceActionEventArgs ScaleCheckRecordData;
        public event DeviceActionEventArgs SystemResetInitLoadComplete;
        public event CheckScaleEventArgs EPCCalibrationRunComplete;
        public event DeviceActionEventArgs EPCCalibrationScaleHandShakeOnComplete;
        public event CheckScaleEventArg EPCCalibrationScaleComplete;
        public event DeviceActionEventArgs EPCCalibrationScaleHandShakeOffComplete;


        //系统信息配置的获取
        public VanScale(SystemSetting systemSetting)
        {
            try
            {
                this.systemSetting = systemSetting;
                ISubServer = SubsystemSetting.ISubServer;
                // FirstOrDefault gives null when no channel's LineNo equals the machine ID as
                // text; every later step that reads IDeviceChannel then throws, and those
                // exceptions end in the log.
                IDeviceChannel = SubsystemSetting.IDeviceService.ListItems.Where(line => line.LineNo == systemSetting.MachineID.ToString()).FirstOrDefault();
                // The connection-state and formula steps shown here start BackgroundWorkers, so
                // their groups, handshakes and countdowns may still be null when the constructor
                // returns. A FormulaWrite call made that early fails inside its task and reopens
                // the gate.
                InitLoadPLCConnectionState();
                InitLoadSubFormula();
                InitLoadSubBucketWeighing();
                InitLoadSubMeasuringFlag();
                InitLoadSubNextMeasuringFlag();
                InitLoadSubAlarm();
                InitLoadSubControlPoint();
                InitLoadSystemRun();
                InitLoadSubScaleRealValue();
                InitLoadSubMeasuringBucketWeighing();
                InitLoadPause();
                InitLoadAuto_Maual();
                InitLoadPCControlReset();
                InitLoadManualMeasuringSignal();
                InitLoadPCAlarm();
                InitLoadOPCEmptyBucketCheckScale();
                InitLoadVibrationOpen();
                InitLoadVibrationClose();
                InitLoadOtherSystemParameter();
                InitLoadMeasuringTimeout();
                InitLoadMachineType();
                InitLoadEmptyMachine();
                InitLoadBlankingWay();
                InitLoadBarcodeCodeScanning();
                InitLoadCalibrationScale();
                InitLoadRepair();
                InitLoadSuAbnormal();
                InitLoadAbnormalRepair();
            }
            catch (Exception ex)
            {
                // Any step that throws synchronously skips every step after it, and the object is
                // still constructed, so it can be partly wired.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }

        #region PLC连接状态
        private void InitLoadPLCConnectionState()
        {
            try
            {
                // Creating the group runs off the constructor's thread. ISubGroupState is set
                // later, on the worker's thread.
                BackgroundWorker bwPLCLinkStateLoad = new BackgroundWorker();
                bwPLCLinkStateLoad.DoWork += new DoWorkEventHandler(
                    (object send, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            // This is null when the channel has no group named DeviceState.
                            // Whatever the next calls then throw is logged here and not passed
                            // back to the constructor.
                            GroupState = IDeviceChannel.ListItems.Where(sn => sn.Name == "DeviceState").FirstOrDefault();
                            ISubGroupState = ISubServer.CreateGroup(GroupState);
                            // Connection changes are pushed through DataChanged and are not
                            // polled.
                            ISubGroupState.DataChanged += new DataChangedEventHandler(ISubGroupState_DataChanged);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
                        }
                    }
                    );
                bwPLCLinkStateLoad.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        // The worker is disposed once its single run completes. Each call to this
                        // method builds a new one.
                        bwPLCLinkStateLoad.Dispose();
                    }
                    );
                bwPLCLinkStateLoad.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        /// <summary>
        /// This handler is the only path from the DeviceState group to ConnectionComplete.
        /// </summary>
        private void ISubGroupState_DataChanged(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues != null)
                {
                    foreach (var item in ItemValues)
                    {
                        // Only an item whose read succeeded and whose ClientHandle is 1 carries
                        // the connection bit. The break reports the first such item only, so an
                        // update with no matching item raises nothing.
                        if (item.ResultID && item.ClientHandle == 1)
                        {
                            isPLCStateChange(item.BooleanValue);
                            break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        //连接状态变更
        public event ConnectionEventArgs ConnectionComplete;
        //连接状态变更
        private void isPLCStateChange(Boolean isConnection)
        {
            try
            {
                // The event is raised only when it has subscribers. A subscriber's exception is
                // caught and logged here.
                if (ConnectionComplete != null)
                {
                    ConnectionComplete(isConnection);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        #endregion

        #region FormulaDownLoad 配方下载

        //配方交握事件
        public event DeviceActionEventArgs FormulaReceiveONComplete;
        //配方写入成功
        public event DeviceActionEventArgs FormulaAutoWriteComplete;
        //手动下载
        public event DeviceActionEventArgs FormulaManualWriteComplete;
        //配方交握事件
        public event DeviceActionEventArgs FormulaReceiveOFFComplete;
        //PLCRequest成功通知事件
        public event DeviceActionEventArgs FormulaRequestComplete;
        //配方是否可进行写入
        private bool isFormulaWrite = true;
        //输入配方的时候要能能修改并且存储
        public event ShowBtnSaveState showBtnSaveState;
        /// <summary>
        /// Builds the formula download parts on a background worker: the FormulaDownLoad request
        /// handshake, the Formula item group and the write-timeout countdown. FormulaWrite and the
        /// handshake handlers below depend on all of them.
        /// </summary>
        private void InitLoadSubFormula()
        {
            try
            {
                BackgroundWorker InitLoadSubFormula = new BackgroundWorker();
                InitLoadSubFormula.DoWork += new DoWorkEventHandler(
                    (object send, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            // The handshake events are hooked right after the handshake is
                            // created, so no PLC request can arrive without a handler.
                            IPLCRepuestHandshakeFormula = ISubServer.CreatePLCRepuestHandshake(IDeviceChannel, "FormulaDownLoad");
                            IPLCRepuestHandshakeFormula.DeviceActionComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeFormula_DeviceActionComplete);
                            IPLCRepuestHandshakeFormula.ReceiveOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeFormula_ReceiveOFFComplete);
                            IPLCRepuestHandshakeFormula.ReceiveONComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeFormula_ReceiveONComplete);
                            IPLCRepuestHandshakeFormula.RequestOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeFormula_RequestOFFComplete);
                            IPLCRepuestHandshakeFormula.StartOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeFormula_StartOFFComplete);
                            // Every item of this group is written in one AsyncWrite. Item Type
                            // picks which formula field the item receives, and item Name picks the
                            // conduit.
                            ISubGroupFormula = ISubServer.CreateGroup(IDeviceChannel, "Formula");
                            // The write result comes back here and not from AsyncWrite. This
                            // handler stops the countdown and decides whether to retry.
                            ISubGroupFormula.AsyncWriteComplete += new AsyncWriteCompleteEventHandler(ISubGroupFormula_AsyncWriteComplete);
                            // The countdown is started with the write arguments as its state. When
                            // it elapses, DountdownFormula_TimeElapsedComplete gets them back and
                            // writes again.
                            DountdownFormula = new DriverServiceEx.Dountdown(90);
                            DountdownFormula.TimeElapsedComplete += new DountdownEventArgs(DountdownFormula_TimeElapsedComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
                        }
                    }
                    );
                InitLoadSubFormula.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        InitLoadSubFormula.Dispose();
                    }
                    );
                InitLoadSubFormula.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        //PLCHandShake开始之后的完成的状态
        private void IPLCRepuestHandshakeFormula_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                // arrLog is replaced and not cleared, so a list already given to WriteReadmeLog is
                // not emptied later by this class. The same field is shared with the write task
                // and the other handlers.
                arrLog = new ArrayList();
                arrLog.Add("PLC 配方下载点位同时ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                arrLog = new ArrayList();
                arrLog.Add("开始写入PC 配方交握 TRUE");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                FormulaPCHandShake(true);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        /// <summary>
        /// Sets the PC side of the formula handshake: true calls ReceiveON and false calls
        /// ReceiveOFF. In this code only the DeviceActionComplete handler sends true; the OFF side
        /// is left to callers of this public method.
        /// </summary>
        public void FormulaPCHandShake(bool value)
        {
            try
            {
                if (value)
                {
                    IPLCRepuestHandshakeFormula.ReceiveON();
                }
                else
                {
                    IPLCRepuestHandshakeFormula.ReceiveOFF();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        //Ture的时候完成之后会执行配方下载,返回的是PLCData的值
        private void IPLCRepuestHandshakeFormula_ReceiveONComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 配方下载信号开始写入 True 成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                if (FormulaReceiveONComplete != null)
                {
                    FormulaReceiveONComplete();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }

        //写入下载开始状态交握 OFF
        public void GetFormulaPLCRepuest()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("获取PLC 配方下载 Requst OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                IPLCRepuestHandshakeFormula.GetRequestOFF();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        /// <summary>
        /// Once the PLC has dropped its request, FormulaRequestComplete is raised. The log text
        /// shows the PC receive signal is written OFF next.
        /// </summary>
        private void IPLCRepuestHandshakeFormula_RequestOFFComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("获取PLC 配方下载 Requst OFF Complete,开始写入PC 配方交握OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                if (FormulaRequestComplete != null)
                {
                    FormulaRequestComplete();
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        /// <summary>
        /// This is the last step of the formula handshake: the PC receive signal has been written
        /// OFF, and only a log entry follows.
        /// </summary>
        private void IPLCRepuestHandshakeFormula_ReceiveOFFComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 配方下载信号开始写入 False 成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        private void IPLCRepuestHandshakeFormula_StartOFFComplete(object ActionEventArgs)
        {

        }

        /// <summary>
        /// 配方写入
        /// </summary>
        /// <param name="listBucketFormulas">配方数据</param>
        /// <param name="ManualMeasuringFlag">计量旗标</param>
        public void FormulaWrite(List<FormulaDetailModel> listBucketFormulas, int ManualMeasuringFlag)
        {
            try
            {
                // isFormulaWrite is true when no write is pending. A call made while a write is
                // pending is only logged and then dropped; it is not queued.
                if (isFormulaWrite)//如果是第一次进行配方数据的写入
                {
                    //同步保存写入配方数据
                    this.listBucketFormulas = listBucketFormulas;
                    //如果数据不存在，修改配送状态
                    if (this.listBucketFormulas == null)
                    {
                        // A null list writes nothing and leaves the gate open, so a later call can
                        // still proceed.
                        isFormulaWrite = true;
                        return;
                    }
                    // The conversion and the write run on a Task, so FormulaWrite returns at once.
                    // Errors inside the task are caught there and reopen the gate.
                    Task ISubGroupFormulaWriteTask = new Task(new Action(
                        () =>
                        {
                            try
                            {
                                arrLog = new ArrayList();
                                // Runs before the items are filled. The write below sends every
                                // item of the group, including items whose Name matches no
                                // ConduitNo in the list.
                                ISubGroupFormula.ResetDeviceGroupValue();
                                //根据管道号的不同，去配方数据找寻相应的管道号射.的数值，自动转换有小数点时默认向下小数保留,数量*10的倍数
                                foreach (FormulaDetailModel item in this.listBucketFormulas)
                                {
                                    //设定值
                                    foreach (var SetItem in ISubGroupFormula.DeviceGroup.ListItems.Where(t => t.Type == "SET"))
                                    {
                                        // Matching uses item Name against the formula's ConduitNo.
                                        // The break fills only the first SET item with that name,
                                        // and a conduit with no SET item is skipped without error.
                                        if (item.ConduitNo == SetItem.Name)
                                        {
                                            // The decimal value is shifted by the item's
                                            // DecimalDigit, floored, and parsed as an int. For
                                            // example, 12.345 with 2 digits gives 1234.5, then
                                            // 1234. A negative value floors downward: -1.25 with 1
                                            // digit gives -12.5, then -13.
                                            SetItem.Value = int.Parse((Math.Floor(item.SetValue * (decimal)Math.Pow(10, SetItem.DecimalDigit)).ToString()));
                                            break;
                                        }
                                    }
                                    //二段速
                                    foreach (var Speed2Item in ISubGroupFormula.DeviceGroup.ListItems.Where(t => t.Type == "SP2"))
                                    {
                                        if (item.ConduitNo == Speed2Item.Name)
                                        {
                                            // Same scaling as the set value, applied to the
                                            // second-speed field on SP2 items. For example, 3.99
                                            // with 1 digit gives 39.9, then 39.
                                            Speed2Item.Value = int.Parse((Math.Floor(item.Speed2 * (decimal)Math.Pow(10, Speed2Item.DecimalDigit)).ToString()));
                                            break;
                                        }
                                    }
                                    //三段速
                                    foreach (var Speed3Item in ISubGroupFormula.DeviceGroup.ListItems.Where(t => t.Type == "SP3"))
                                    {
                                        if (item.ConduitNo == Speed3Item.Name)
                                        {
                                            // Same scaling for the third-speed field on SP3 items.
                                            Speed3Item.Value = int.Parse((Math.Floor(item.Speed3 * (decimal)Math.Pow(10, Speed3Item.DecimalDigit)).ToString()));
                                            break;
                                        }
                                    }
                                    //寸动
                                    foreach (var InchItem in ISubGroupFormula.DeviceGroup.ListItems.Where(t => t.Type == "INC"))
                                    {
                                        if (item.ConduitNo == InchItem.Name)
                                        {
                                            // Same scaling for the inch field on INC items.
                                            InchItem.Value = int.Parse((Math.Floor(item.Inch * (decimal)Math.Pow(10, InchItem.DecimalDigit)).ToString()));
                                            break;
                                        }
                                    }
                                    //落差
                                    foreach (var DropItem in ISubGroupFormula.DeviceGroup.ListItems.Where(t => t.Type == "DRO"))
                                    {
                                        if (item.ConduitNo == DropItem.Name)
                                        {
                                            // Same scaling for the drop field on DRO items.
                                            DropItem.Value = int.Parse((Math.Floor(item.Drop * (decimal)Math.Pow(10, DropItem.DecimalDigit)).ToString()));
                                            break;
                                        }
                                    }
                                    //上限
                                    foreach (var OverItem in ISubGroupFormula.DeviceGroup.ListItems.Where(t => t.Type == "OVE"))
                                    {
                                        if (item.ConduitNo == OverItem.Name)
                                        {
                                            // Same scaling for the upper limit on OVE items. A
                                            // scaled result outside the int range makes int.Parse
                                            // throw, which aborts the whole write and reopens the
                                            // gate.
                                            OverItem.Value = int.Parse((Math.Floor(item.UpperLimit * (decimal)Math.Pow(10, OverItem.DecimalDigit)).ToString()));
                                            break;
                                        }
                                    }
                                    // The log records the unscaled decimal values from the model,
                                    // not the integers sent to the PLC.
                                    arrLog.Add(string.Format("设定值:{0},二段速:{1},三段速:{2}，寸动:{3}落差:{4}，上限:{5},工单编号:{6},批次:{7},管道号:{8} send",
                                    item.SetValue, item.Speed2, item.Speed3, item.Inch, item.Drop, item.UpperLimit, item.WorkOrderNo, item.CurrentBatch, item.ConduitNo));
                                }
                                //计量旗标
                                arrLog.Add(string.Format("计量旗标：{0}", ManualMeasuringFlag));
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Alert, IDeviceChannel.Name + IDeviceChannel.LineNo);
                                // A flag of zero or below leaves the ManualMeasuringFlag items at
                                // whatever value the reset gave them.
                                if (ManualMeasuringFlag > 0)
                                {
                                    foreach (var MeasuringItem in ISubGroupFormula.DeviceGroup.ListItems.Where(t => t.Type == "ManualMeasuringFlag"))
                                    {
                                        // The flag passes through Int16, so a value above 32767
                                        // throws OverflowException. That aborts this write in the
                                        // task's catch.
                                        MeasuringItem.Value = Int16.Parse(ManualMeasuringFlag.ToString());
                                    }
                                }
                                // The gate closes only after every value has been converted. A
                                // conversion failure therefore never leaves it closed.
                                isFormulaWrite = false;
                                arrLog = new ArrayList();
                                arrLog.Add("开始写入配方数据");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Alert, IDeviceChannel.Name + IDeviceChannel.LineNo);
                                // The countdown starts before the write and holds the formula list
                                // and the flag. If no write result stops it in time, the timeout
                                // handler rewrites with these same two values.
                                DountdownFormula.Start(new object[] { listBucketFormulas, ManualMeasuringFlag });
                                // The flag is carried in the request handle as TransactionID plus
                                // flag, so the completion handler can get it back. For example,
                                // TransactionID 100 and flag 3 give handle 103.
                                ISubGroupFormula.AsyncWrite(ISubGroupFormula.DeviceGroup.ListItems.ToArray(),
                                    ISubGroupFormula.DeviceGroup.TransactionID + ManualMeasuringFlag);
                                arrLog = new ArrayList();
                                arrLog.Add("写入配方数据结束");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Alert, IDeviceChannel.Name + IDeviceChannel.LineNo);
                            }
                            catch (Exception ex)
                            {
                                // Any failure inside the task reopens the gate, so the next
                                // FormulaWrite call is accepted.
                                isFormulaWrite = true;
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
                            }
                        }));
                    ISubGroupFormulaWriteTask.Start();
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("写入配方信息过程中........");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                // This covers failures that happen before the task starts, such as creating or
                // starting it.
                isFormulaWrite = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        //写入配方数据的值
        private void ISubGroupFormula_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Stopping the countdown first keeps the timeout handler from starting a second
                // retry for a write that has already reported back.
                DountdownFormula.Stop();
                // The gate reopens before any retry, because the FormulaWrite call below would
                // otherwise only log and drop it.
                isFormulaWrite = true;
                int iOutputPlanBackNo = 0;
                // If the handle does not parse, iOutputPlanBackNo stays 0. The retry flag then
                // works out to minus TransactionID, and the flag items are skipped.
                int.TryParse(requestHandle.ToString(), out iOutputPlanBackNo);
                // The write counts as successful only when a result array came back and every
                // item's ResultID is true. A null array counts as a failure.
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                  
                    arrLog = new ArrayList();
                    arrLog.Add("配方写入成功,开始获取配方下载 PLC Request OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    if (FormulaAutoWriteComplete != null)
                    {
                        // FormulaAutoWriteComplete marks a confirmed write. The log text shows the
                        // next step is reading the PLC request OFF.
                        FormulaAutoWriteComplete();
                    }
                    //保存形状的菜单开启了 
                    try
                    { if (showBtnSaveState != null) showBtnSaveState(); }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
                    }
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("配方写入失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    // The retry uses the stored field list and gets the flag back from the handle.
                    // For example, handle 103 minus TransactionID 100 gives flag 3. This retries
                    // again after each failed result.
                    FormulaWrite(listBucketFormulas, iOutputPlanBackNo - ISubGroupFormula.DeviceGroup.TransactionID);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        //超时溢出
        private void DountdownFormula_TimeElapsedComplete(object[] ActionEventArgs)
        {
            try
            {
                // The gate reopens even when the state array is malformed. In that case nothing is
                // retried and the next call is accepted.
                isFormulaWrite = true;
                // Exactly two entries are expected, matching the array built when the countdown
                // was started: the formula list, then the flag.
                if (ActionEventArgs != null && ActionEventArgs.Count() == 2)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("配方写入失败,超时");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Short, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    List<FormulaDetailModel> listBucketFormulas = (List<FormulaDetailModel>)ActionEventArgs[0];
                    int iOutputPlanBackNo = (int)ActionEventArgs[1];
                    // The retry passes through the same gate and rescales the values from scratch,
                    // so it runs exactly like a fresh call.
                    FormulaWrite(listBucketFormulas, iOutputPlanBackNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SuperError);
            }
        }
        #endregion
    }
}
