/*
 * Sets up a weighing-scale station view and its PLC links, then starts the work that talks to the
 * controller. The constructor reads the barrel count and logs startup. It loads the device
 * configuration and finds this station's device and print services by name. It then creates one
 * FatekProtocol instance per PLC operation, each wired to a completion handler. It also builds
 * handshake and notify objects for the download, upload, abnormal, repair, startup, reset and
 * formula-update point groups. Last, it starts background tasks that poll connection, weighing,
 * measurement and alarm data and write initial states. StartupRun later sends the start signal,
 * and its completion handler sets MState to RUNNING on the UI thread.
 */
#region

using AutoScale.BarcodePrint;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common;
using AutoScale.Business.Common.File;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using Common;
using CustomControl;
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using EncryptDogCancel;
using Microsoft.Win32;
using Newtonsoft.Json;
using RS4In4Out;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Group = DeviceService.Device.Group;
using Device = DeviceService.Device.Device;
using AutoScale.Business.Common.Device;
using ModbusInterface;
using System.Resources;
using SystemClass = AutoScale.Business.Common.SystemClass;

#endregion

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale
    {
        /// <summary>
        /// Starts in the Error state until the station reports otherwise.
        /// </summary>
        public StateMachine RunningState = StateMachine.Error;
        //料桶数量
        private int BarrelNum = 16;
        //抽象站点名称
        protected string StationName = "";
        //日志集合
        protected ArrayList arrLog = new ArrayList();
        //配方秤量集合
        private List<FormulaModel> fms = new List<FormulaModel>();
        //配方秤量集合
        protected List<WeighingModel> listFormulas = new List<WeighingModel>();
        /// <summary>
        /// Business-layer helpers for work orders, weighing records and FormulaModel conversion,
        /// created with the view.
        /// </summary>
        protected B_WorkOrder b_WorkOrder = new B_WorkOrder();
        protected B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();
        protected ConvertHelper<FormulaModel> chFormulaModel = new ConvertHelper<FormulaModel>();
        private FileFunction ff = new FileFunction();
        //系统是否发出重置指令，已经启动开裆门判断是否有重置指令
        private bool isSystemReset = true;
        //手动1；自动0
        private bool isAutoManual = true;
        //是否发出重置指令
        private bool RestON = false;
        //是否发出解锁指令,解锁会同时停止称重
        private bool RestOFF = false;
        //是否监听【3字等待交互】
        private bool isDownLoadON = false;
        //是否是配方
        protected bool isFormula = true;
        //是否监听【写入下位机交互点清0】
        private bool isDownLoadOFF = false;
        //是否切换工单【称完1工单后，是否同时切换下一个工单开始称量】
        private bool isNextFlag = false;
        //是否监听【3字等待交互】
        private bool isFpUpLoadON = false;
        //是否监听【写入下位机交互点清0】
        private bool isFpUpLoadOFF = false;
        //总定量值
        private bool isWeighingData = false;
        //设备是否准备完成
        private bool isReady = false;
        private bool isState = false;
        //是否连接
        private bool isCurrentConnection = false;
        private int sleepTime = 0;
        //是否暂停在MQTT
        private bool isPauseON = true;
        //是否暂停在系统
        private bool isPauseOFF = true;
        //PC是否报警
        private bool isPCAlarmON = true;
        //PC是否报警
        private bool isPCAlarmOFF = true;
        //系统是否呼防错
        private bool isFoolProofing = false;
        //是否监听广州机调配方
        private bool isFormulaUpt = true;
        //同配方多工单临时保存工单集合，等PLC发送调取配方才保存
        private List<WeighingModel> listUptFormulas = new List<WeighingModel>();
        //广州机当前工单
        private string uptWorkOrderNo = "";
        //广州机公用配方数据读取
        private FormulaEntryParamModel uptFepm = new FormulaEntryParamModel();
        //广州机料斗翻新的问题
        private bool isam = false;
        //当地的标志：KeepFlag
        private bool isKeepON = true;
        private bool isKeepOFF = true;
        private Mutex myMutex = null;
        #region 连接PLC

        /// <summary>
        /// All setup runs inside one try block: any exception is written to the error log and the
        /// constructor still returns. Every object after the failing step is then left unassigned.
        /// </summary>
        public MicroScale()
        {
            InitializeComponent();
            try
            {
                // Subscribed first so that later repair-state changes reach the handler; a state
                // that is already on at startup is handled separately near the end.
                SystemClass.SysteSetting.RepairStateChange += SysteSetting_RepairStateChange;
                //实时状态属性通知
                MachineRealTime = new MachineNotify();
                //默认为电脑异常
                MachineRealTime.PCError = false;

                //初始化站点名称                
                StationName = "MMicroScale01";

                //料桶数量
                BarrelNum = int.Parse(SystemClass.SysteSetting.MachineType);
                // Example: MachineType "8" gives 8 barrels, while "2" gives 16. A non-numeric
                // value makes int.Parse throw, which jumps to the catch and skips all later setup.
                if (BarrelNum < 4)
                {
                    BarrelNum = 16;
                }

                //日志集合
                arrLog = new ArrayList();
                // The startup message and barrel count are logged together in one write.
                arrLog.Add("程序启动");
                arrLog.Add("磅秤料桶数量：" + BarrelNum);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FILE);                

                // Must run before the lookups below, because they query listDeviceServices and
                // printBarcodes, which this call fills.
                SystemClass.LoadDeviceXml.InitDevice();

                //按钮设置成在系统禁用状态
                showButton(0);                

                //初始化称量值，通道
                InitScaleQueue_ChannelNO();

                //站点服务
                deviceService = SystemClass.LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();

                //打印服务
                printService = SystemClass.LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName).FirstOrDefault();

                //打印错误服务
                printErrorService = SystemClass.LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName + "Error").FirstOrDefault();

                // The 2D barcode printer is created with a fixed name, independent of the print
                // services found above.
                barcodePrinter = new Printer("MMicroScale012DBarcode");


                // If either the print service or the device service is missing, the constructor
                // stops here. No PLC objects are created and no background task starts. The error
                // print service may still be null without stopping anything.
                if (printService == null) return;
                if (deviceService == null) return;

                #region 下位机已经投入称量

                // Writers for the "system ready" and fool-proofing points, each reporting through
                // its own completion handler.
                FpSystemReady = new FatekProtocol();
                FpSystemReady.WriteSeriesDataComplete += FpSystemReady_WriteSeriesDataComplete;

                //防呆按钮
                FpFoolProofing = new FatekProtocol();
                FpFoolProofing.WriteSeriesDataComplete += FpFoolProofing_WriteSeriesDataComplete;
                #endregion

                #region 下载配方到PLC交互

                // Rebuilds the configured "DownLoadReceive" group as single-unit points: only
                // IO_Address and Title are copied, with Length and Step fixed at 1. If the
                // configuration has no such group, FirstOrDefault yields null, and the resulting
                // exception skips the rest of setup.
                DownLoadReceiveGroup = new Group();
                DownLoadReceiveGroup.Name = "DownLoadReceive";
                DownLoadReceiveGroup.listDevices = new List<Device>();
                foreach (SystemClass.Device device in deviceService.listGroups.Where(n => n.Name == "DownLoadReceive").FirstOrDefault().listDevices)
                {
                    DownLoadReceiveGroup.listDevices.Add(new Device
                    {
                        IO_Address = device.IO_Address, Length = 1, Step = 1, Byte = 0, DataType = 0, Title = device.Title
                    });
                }
                // The port is stored as text and parsed here, so a non-numeric port also ends
                // setup through the catch.
                H_DownLoad = new PLCRepuestHandshake(DownLoadReceiveGroup, "", deviceService.IP,
                    int.Parse(deviceService.Port), deviceService.StationNo);
                // Four events cover the handshake stages: device action, request, receive start
                // and receive complete.
                H_DownLoad.DeviceActionComplete += H_DownLoad_DeviceActionComplete;
                H_DownLoad.RequestActionComplete += H_DownLoad_RequestActionComplete;
                H_DownLoad.ReceiveActionStart += H_DownLoad_ReceiveActionStart;
                H_DownLoad.ReceiveActionComplete += H_DownLoad_ReceiveActionComplete;

                // Each download parameter gets its own protocol instance, but all of them report
                // to the same FpDownLoad_WriteSeriesDataComplete handler.
                FpDownLoad = new FatekProtocol();
                FpDownLoad.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadSetValue = new FatekProtocol();
                FpDownLoadSetValue.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadSpeed2 = new FatekProtocol();
                FpDownLoadSpeed2.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadSpeed3 = new FatekProtocol();
                FpDownLoadSpeed3.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadInch = new FatekProtocol();
                FpDownLoadInch.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadDrop = new FatekProtocol();
                FpDownLoadDrop.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadOverproof = new FatekProtocol();
                FpDownLoadOverproof.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadWorkOrder = new FatekProtocol();
                FpDownLoadWorkOrder.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadBatch = new FatekProtocol();
                FpDownLoadBatch.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadM_Set = new FatekProtocol();
                FpDownLoadM_Set.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadM_Tolerance = new FatekProtocol();
                FpDownLoadM_Tolerance.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadM_M = new FatekProtocol();
                FpDownLoadM_M.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadFlag = new FatekProtocol();
                FpDownLoadFlag.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                // The ON and OFF interaction points use mixed-data writes and have separate
                // handlers.
                FpDownLoadON = new FatekProtocol();
                FpDownLoadON.WriteMixedDataComplete += FpDownLoadON_WriteMixedDataComplete;

                FpDownLoadOFF = new FatekProtocol();
                FpDownLoadOFF.WriteMixedDataComplete += FpDownLoadOFF_WriteMixedDataComplete;

                #endregion

                #region 从PLC上传配方交互

                // Same single-unit rebuild as the download group, from the configured
                // "UpLoadReceive" group.
                UpLoadReceiveGroup = new Group();
                UpLoadReceiveGroup.Name = "UpLoadReceive";
                UpLoadReceiveGroup.listDevices = new List<Device>();
                foreach (SystemClass.Device device in deviceService.listGroups.Where(n => n.Name == "UpLoadReceive").FirstOrDefault().listDevices)
                {
                    UpLoadReceiveGroup.listDevices.Add(new Device
                    {
                        IO_Address = device.IO_Address,
                        Length = 1,
                        Step = 1,
                        Byte = 0,
                        DataType = 0,
                        Title = device.Title
                    });
                }
                H_UpLoad = new PLCRepuestHandshake(UpLoadReceiveGroup, "", deviceService.IP,
                    int.Parse(deviceService.Port), deviceService.StationNo);
                H_UpLoad.DeviceActionComplete += H_UpLoad_DeviceActionComplete;
                H_UpLoad.RequestActionComplete += H_UpLoad_RequestActionComplete;
                H_UpLoad.ReceiveActionStart += H_UpLoad_ReceiveActionStart;
                H_UpLoad.ReceiveActionComplete += H_UpLoad_ReceiveActionComplete;

                // Upload reads the formula back with a mixed-data read; the ON and OFF writers set
                // and clear the upload interaction points.
                FpUpLoad = new FatekProtocol();
                FpUpLoad.ReadMixedDataComplete += FpUpLoad_ReadMixedDataComplete;

                FpUpLoadON = new FatekProtocol();
                FpUpLoadON.WriteMixedDataComplete += FpUpLoadON_WriteMixedDataComplete;

                FpUpLoadOFF = new FatekProtocol();
                FpUpLoadOFF.WriteMixedDataComplete += FpUpLoadOFF_WriteMixedDataComplete;

                #endregion

                #region 切换公共配方设定247和248
                // Listens for both series and mixed write completions, so both kinds of write on
                // this instance reach a handler.
                FpNextFlag = new FatekProtocol();
                FpNextFlag.WriteSeriesDataComplete += FpNextFlag_WriteSeriesDataComplete;
                FpNextFlag.WriteMixedDataComplete += FpNextFlag_WriteMixedDataComplete;
                #endregion

                #region PC解锁、重置
                // Separate instances for the PC reset pulse and the unlock write.
                FpPCRest = new FatekProtocol();
                FpPCRest.WriteSeriesDataComplete += FpPCRest_WriteSeriesDataComplete;

                FpPCUnRest = new FatekProtocol();
                FpPCUnRest.WriteSeriesDataComplete += FpPCUnRest_WriteSeriesDataComplete;

                #endregion

                #region 实时参数
                //实时称量
                FpRealTimeWeighing = new FatekProtocol();
                // Only read completions are wired for the real-time weighing, measurement and
                // alarm readers.
                FpRealTimeWeighing.ReadSeriesDataComplete += FpRealTimeWeighing_ReadSeriesDataComplete;

                //实时计量
                FpRealTimeMeasurement = new FatekProtocol();
                FpRealTimeMeasurement.ReadSeriesDataComplete += FpRealTimeMeasurement_ReadSeriesDataComplete;

                //通讯连接状态
                FpConnectionStatus = new FatekProtocol();
                // Connection status is detected through a loop-back exchange, not a data read.
                FpConnectionStatus.LoopBackComplete += FpConnectionStatus_LoopBackComplete;

                //报警信号
                FpAlarm = new FatekProtocol();
                FpAlarm.ReadSeriesDataComplete += FpAlarm_ReadSeriesDataComplete;

                //自动手动信号
                FpAutoManual = new FatekProtocol();
                // The auto/manual and PC alarm ON/OFF writers each get their own completion
                // handler.
                FpAutoManual.WriteSeriesDataComplete += FpAutoManual_WriteSeriesDataComplete;

                //PC联动報警_解鎖_設備重置
                FpPCAlarmON = new FatekProtocol();
                FpPCAlarmON.WriteSeriesDataComplete += FpPCAlarmON_WriteSeriesDataComplete;

                FpPCAlarmOFF = new FatekProtocol();
                FpPCAlarmOFF.WriteSeriesDataComplete += FpPCAlarmOFF_WriteSeriesDataComplete;

                #endregion

                #region 开机和重置信号

                // Unlike the handshake groups, this configured group is passed on as is.
                // MasterNotify also receives the port as text rather than as a parsed number.
                StartupGroup = deviceService.listGroups.Where(g => g.Name == "DeviceStartup").FirstOrDefault();
                MNStartup = new MasterNotify(StartupGroup, deviceService.IP,
                    deviceService.Port, deviceService.StationNo);
                MNStartup.DeviceActionComplete += MNStartup_DeviceActionComplete;

                // The reset signal follows the same MasterNotify pattern, using the "DeviceReset"
                // group.
                ResetGroup = deviceService.listGroups.Where(g => g.Name == "DeviceReset").FirstOrDefault();
                MNReset = new MasterNotify(ResetGroup, deviceService.IP,
                    deviceService.Port, deviceService.StationNo);
                MNReset.DeviceActionComplete += MNReset_DeviceActionComplete;

                //系统重置
                FpSystemReset = new FatekProtocol();
                // System reset uses a mixed-data write.
                FpSystemReset.WriteMixedDataComplete += FpSystemReset_WriteMixedDataComplete;

                //广州机调配方
                FormulaUptGroup = deviceService.listGroups.Where(g => g.Name == "FormulaUpt").FirstOrDefault();
                // Notifications from the "FormulaUpt" group drive the formula-update flow; its
                // writers below share one completion handler.
                MNFormulaUpt = new MasterNotify(FormulaUptGroup, deviceService.IP,
                    deviceService.Port, deviceService.StationNo);
                MNFormulaUpt.DeviceActionComplete += MNFormulaUpt_DeviceActionComplete;

                FpFormulaUptSpeed2 = new FatekProtocol();
                FpFormulaUptSpeed2.WriteSeriesDataComplete += FpFormulaUpt_WriteSeriesDataComplete;

                FpFormulaUptSpeed3 = new FatekProtocol();
                FpFormulaUptSpeed3.WriteSeriesDataComplete += FpFormulaUpt_WriteSeriesDataComplete;

                FpFormulaUptInch = new FatekProtocol();
                FpFormulaUptInch.WriteSeriesDataComplete += FpFormulaUpt_WriteSeriesDataComplete;

                FpFormulaUptDrop = new FatekProtocol();
                FpFormulaUptDrop.WriteSeriesDataComplete += FpFormulaUpt_WriteSeriesDataComplete;

                FpFormulaUptOverproof = new FatekProtocol();
                FpFormulaUptOverproof.WriteSeriesDataComplete += FpFormulaUpt_WriteSeriesDataComplete;

                FpFormulaScaleFlag = new FatekProtocol();
                FpFormulaScaleFlag.WriteSeriesDataComplete += FpFormulaUpt_WriteSeriesDataComplete;

                //系統暫停在MQTT
                FpPauseON = new FatekProtocol();
                // Pause and keep signals each have separate ON and OFF writers with their own
                // handlers.
                FpPauseON.WriteSeriesDataComplete += FpPauseON_WriteSeriesDataComplete;
                FpPauseOFF = new FatekProtocol();
                FpPauseOFF.WriteSeriesDataComplete += FpPauseOFF_WriteSeriesDataComplete;

                //设备监控
                FpKeepON = new FatekProtocol();
                FpKeepON.WriteSeriesDataComplete += FpKeepON_WriteSeriesDataComplete;
                FpKeepOFF = new FatekProtocol();
                FpKeepOFF.WriteSeriesDataComplete += FpKeepOFF_WriteSeriesDataComplete;
                #endregion

                #region 发送查询PLC连接状态和实时称量计量

                // The task is created and then started, so the constructor does not wait for it.
                // Inside it, the connection test runs first, followed in turn by the weighing,
                // measurement and alarm polling calls.
                Task connectPlc = new Task(() =>
                {
                    TestPLCState();

                    //upload control real time weighing and measurement data
                    GetRealTimeWeighing();
                    GetRealTimeMeasurement();

                    //upload control alarm data
                    GetRealTimeAlarm();
                });
                // The separate tasks started from here on run in parallel with one another, with
                // no set order between them.
                connectPlc.Start();
                #endregion

                #region 解锁控制      
                // Writes the download-OFF state to the controller in the background.
                Task downOff = new Task(() =>
                {
                    //write PC unlock data to control
                    WriteFpDownLoadOFF();
                });
                downOff.Start();
                #endregion

                #region 通讯完成
                // Writes the upload-OFF state to the controller in the background.
                Task upOff = new Task(() =>
                {
                    //write upload switch off data to control
                    WriteFpUpLoadOFF();
                });
                upOff.Start();
                #endregion

                #region 系统准备就绪
                Task sysReady = new Task(() =>
                {
                    // Writes "0" to the system-ready point at startup.
                    WriteSysteReady("0");
                });
                sysReady.Start();
                #endregion

                #region 系统呼防错
                Task fool = new Task(() =>
                {
                    // Sends "1" when the FoolProofing setting is on and "0" when it is off.
                    FoolProofing(SystemClass.SysteSetting.FoolProofing ? "1" : "0");
                });
                fool.Start();
                #endregion

                #region 写入1S脉波给PC
                Task pcRest = new Task(() =>
                {
                    // Per its region comment, sends the PC pulse in the background.
                    PCRest();
                });
                pcRest.Start();
                #endregion

                #region 计量

                //沿用老模式，统一分桶计量
                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                #endregion


                #region 异常修复数据
                // The repair-data helper reports through two events: one when a repair completes
                // and one when saving completes.
                ard = new AbnormalRepairData();
                ard.RepairComplete += ard_RepairComplete;
                ard.SaveComplete += ard_SaveComplete;

                // Same single-unit rebuild, from the configured "AbnormalReceive" group.
                AbnormalReceiveGroup = new Group();
                AbnormalReceiveGroup.Name = "AbnormalReceive";
                AbnormalReceiveGroup.listDevices = new List<Device>();
                foreach (SystemClass.Device device in deviceService.listGroups.Where(n => n.Name == "AbnormalReceive").FirstOrDefault().listDevices)
                {
                    AbnormalReceiveGroup.listDevices.Add(new Device
                    {
                        IO_Address = device.IO_Address,
                        Length = 1,
                        Step = 1,
                        Byte = 0,
                        DataType = 0,
                        Title = device.Title
                    });
                }
                H_Abnormal = new PLCRepuestHandshake(AbnormalReceiveGroup, "", deviceService.IP,
                    int.Parse(deviceService.Port), deviceService.StationNo);
                H_Abnormal.DeviceActionComplete += H_Abnormal_DeviceActionComplete;
                H_Abnormal.RequestActionComplete += H_Abnormal_RequestActionComplete;
                H_Abnormal.ReceiveActionStart += H_Abnormal_ReceiveActionStart;
                H_Abnormal.ReceiveActionComplete += H_Abnormal_ReceiveActionComplete;

                // The repair group is rebuilt the same way. It uses a PC-initiated handshake type,
                // and only its DeviceActionComplete event is wired.
                RepairReceiveGroup = new Group();
                RepairReceiveGroup.Name = "RepairReceive";
                RepairReceiveGroup.listDevices = new List<Device>();
                foreach (SystemClass.Device device in deviceService.listGroups.Where(n => n.Name == "RepairReceive").FirstOrDefault().listDevices)
                {
                    RepairReceiveGroup.listDevices.Add(new Device
                    {
                        IO_Address = device.IO_Address,
                        Length = 1,
                        Step = 1,
                        Byte = 0,
                        DataType = 0,
                        Title = device.Title
                    });
                }
                H_Repair = new DeviceService.Handshake.PCRequestHandshake(RepairReceiveGroup, "",
                    deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
                H_Repair.DeviceActionComplete += H_Repair_DeviceActionComplete;

                // The event subscribed earlier fires only on later changes, so a repair state
                // already on at startup is applied by calling the handler directly.
                if (SystemClass.SysteSetting.RepairState)
                {
                    SysteSetting_RepairStateChange(true);
                }


                #endregion
            }
            catch (Exception ex)
            {
                //输出系统出现异常
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FILE);
            }
        }

        #endregion

        private void RMPLCRUNNING_DeviceChange(string PointAddress, string PointValue)
        {
        }

        private void RMPAUSE_DeviceChange(string PointAddress, string PointValue)
        {
        }

        /// <summary>
        /// 发送启动信号
        /// </summary>
        protected void StartupRun()
        {
            // If setup stopped before MNStartup was created, the method does nothing and logs
            // nothing.
            try
            {
                if (MNStartup != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("设备启动讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FILE);
                    // The result is not returned here; it arrives later through
                    // MNStartup_DeviceActionComplete.
                    MNStartup.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FILE);
            }
        }

        /// <summary>
        /// Called when the startup notification finishes. It logs the completion and switches the
        /// station to RUNNING.
        /// </summary>
        private void MNStartup_DeviceActionComplete(string ActionEventArgs)
        {

            try
            {
                arrLog = new ArrayList();
                arrLog.Add("设备启动Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FILE);
                // Dispatcher.Invoke runs the state change on the thread that owns btnStart,
                // whichever thread raises the event.
                btnStart.Dispatcher.Invoke(new Action(delegate
                {
                    //设置按钮启动状
                    MState = StateMachine.RUNNING;
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FILE);
            }
        }
    }
}
