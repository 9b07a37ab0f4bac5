/*
 * Builds the WPF panel for one weighing station and connects it to its PLC through FatekProtocol
 * writers/readers, MasterNotify groups and signal monitors. The constructor reads the barrel count
 * from settings and loads the device XML. It finds this station's device and barcode-print
 * configuration by StationName, then creates one protocol or monitor object per PLC signal and
 * wires each completion or change event to a handler. Background tasks then start the polling
 * loops and write starting values to the PLC. The start button's look follows MState, which the
 * startup notify sets to RUNNING once the device reports completion.
 */
using AutoScale.Business.Common;
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.File;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static System.Threading.Thread;
using Common;
using DeviceService.NetWork;
using Point = System.Windows.Point;
using AutoScale.BLL.Forms;
using System.Runtime.Remoting.Contexts;
using AutoScale.BarcodePrint;
using AutoScale.BLL;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale_2412.xaml 的互動邏輯
    /// </summary>
    public partial class MicroScale_2412 : UserControl
    {
        /// <summary>
        /// Monitor bound to this station's name; built only after both the print and device
        /// configurations are found.
        /// </summary>
        private MasterMonitor MMReadPLC;
        private Group StartupGroup;
        private MasterNotify MNStartup;

        private Group ResetGroup;
        private MasterNotify MNReset;

        private FatekProtocol FpSystemReset;
        private FatekProtocol FpDownLoad;
        private FatekProtocol FpDownLoadSetValue;
        private FatekProtocol FpDownLoadSpeed2;
        private FatekProtocol FpDownLoadSpeed3;
        private FatekProtocol FpDownLoadInch;
        private FatekProtocol FpDownLoadDrop;
        private FatekProtocol FpDownLoadOverproof;
        private FatekProtocol FpDownLoadON;
        private FatekProtocol FpDownLoadOFF;
        /// <summary>
        /// Handshake device taken from the station's "Interaction" group; RNDownloadDevice drives
        /// it and reports back through DeviceActionComplete.
        /// </summary>
        private Device DownloadDevice;
        private ReceiveNotify RNDownloadDevice;
        private FatekProtocol FpUpLoad;
        private FatekProtocol FpUpLoadON;
        private FatekProtocol FpUpLoadOFF;
        private Device UploadDevice;
        private ReceiveNotify RNUploadDevice;
        private FatekProtocol FpRealTimeWeighing;
        private FatekProtocol FpRealTimeMeasurement;
        private FatekProtocol FpSystemReady;
        private FatekProtocol FpFoolProofing;
        private FatekProtocol FpConnectionStatus;
        private FatekProtocol FpAlarm;
        private FatekProtocol FpPCRest;
        private FatekProtocol FpPCUnRest;

        /// <summary>
        /// Each ReadMoreMonitor watches a signal point and its handshake point as one set, so a
        /// single DeviceChange handler sees both.
        /// </summary>
        private ReadMoreMonitor RMMDownloadSignal_Handshake;
        private ReadMoreMonitor RMMUploadSignal_Handshake;
        private FatekProtocol FpPauseON;
        private FatekProtocol FpPauseOFF;
        private FatekProtocol FpAutoManual;

        private Group FormulaUptGroup;
        private MasterNotify MNFormulaUpt;
        private FatekProtocol FpFormulaUptSpeed2;
        private FatekProtocol FpFormulaUptSpeed3;
        private FatekProtocol FpFormulaUptInch;
        private FatekProtocol FpFormulaUptDrop;
        private FatekProtocol FpFormulaUptOverproof;
        private FatekProtocol FpFormulaScaleFlag;
        private FatekProtocol FpPCAlarmON;
        private FatekProtocol FpPCAlarmOFF;
        private ReadMonitor RMPLCRest;
        private ReadMonitor RMPLCRUNNING;
        private ReadMonitor RMPLCManual;
        private ReadMonitor RMPLCAuto;

        /// <summary>
        /// Flags shared between the event handlers and the background tasks; the constructor does
        /// not set them, so they hold these initial values until a handler changes them.
        /// </summary>
        private bool isSystemReset = true;
        private bool isAutoManual = true;
        private bool RestON = false;
        private bool RestOFF = false;
        private bool isDownLoadON = false;
        private bool isFormula = true;
        private bool isDownLoadOFF = false;
        private bool isFpUpLoadON = false;
        private bool isFpUpLoadOFF = false;
        private bool isWeighingData = false;
        private bool isReady = false;
        private bool isState = false;
        private bool isCurrentConnection = false;
        private int sleepTime = 0;
        private bool isPauseON = true;
        private bool isPauseOFF = true;
        private bool isPCAlarmON = true;
        private bool isPCAlarmOFF = true;
        private bool isFoolProofing = false;
        private bool isFormulaUpt = true;
        private List<WeighingModel> listUptFormulas = new List<WeighingModel>();
        private string uptWorkOrderNo = "";
        private bool isam = false;

        /// <summary>
        /// Default barrel count; the constructor replaces it with the parsed machine type unless
        /// that parses to less than 4.
        /// </summary>
        private int BarrelNum = 24;
        /// <summary>
        /// Key used to look up the device service, the print configurations (plain and with an
        /// "Error" suffix), the monitors and the barcode printer, so it must match the names in the
        /// device XML.
        /// </summary>
        private string StationName = "MMicroScale2412";

        private AutoScale.Business.Common.SystemClass.DeviceService deviceService;
        private AutoScale.Business.Common.SystemClass.PrintBarcode printService;
        private AutoScale.Business.Common.SystemClass.PrintBarcode printErrorService;
        /// <summary>
        /// Reused as a scratch list for trace logging; each log call assigns a new ArrayList so one
        /// call's messages are not carried into the next.
        /// </summary>
        private ArrayList arrLog = new ArrayList();

        private AutoScale.BarcodePrint.Printer barcodePrinter;//20230228标签打印

        private ScaleSchedulingNotify ScaleModel;

        private B_WorkOrder b_WorkOrder = new B_WorkOrder();
        private B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();
        private global::Common.ConvertHelper<FormulaModel> chFormulaModel = new global::Common.ConvertHelper<FormulaModel>();

        private string[] strChannelNo;
        /// <summary>
        /// Static, so all instances of this control share it.
        /// </summary>
        public static int[] ScaleIndex;
        private List<FormulaModel> fms = new List<FormulaModel>();
        private List<WeighingModel> listFormulas = new List<WeighingModel>();

        /// <summary>
        /// Dependency property backed by xStateMachine; assigning it also restyles btnStart and
        /// copies the state into RealTimeValue_2412.runningState and RunningState.
        /// </summary>
        public StateMachine MState
        {
            get => (StateMachine)GetValue(xStateMachine);
            // SetValue requires the control's thread, so callers on worker threads must marshal
            // first, as MNStartup_DeviceActionComplete does.
            set
            {
                SetValue(xStateMachine, value);
                // Dispatcher.Invoke is synchronous: a worker-thread caller waits until the button
                // is updated, and a call already on the UI thread runs inline.
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    // Reads the value back from the property, so it acts on what was just stored.
                    // A state with no case here, such as Error, leaves the button and both
                    // mirrored states unchanged.
                    switch (MState)
                    {
                        // IDLE and Ready both leave the button enabled with white text and differ
                        // only in caption and background; the captions are resource keys, so
                        // SetResourceReference picks up a changed resource dictionary.
                        case StateMachine.IDLE:
                            RealTimeValue_2412.runningState = StateMachine.IDLE;
                            RunningState = StateMachine.IDLE;
                            btnStart.SetResourceReference(ContentProperty, "W0510");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                            break;
                        case StateMachine.Ready:
                            RealTimeValue_2412.runningState = StateMachine.Ready;
                            RunningState = StateMachine.Ready;
                            btnStart.SetResourceReference(ContentProperty, "W0511");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(0, 51, 153));
                            break;
                        // RUNNING and Pause share the same black-on-green styling and differ only
                        // in caption.
                        case StateMachine.RUNNING:
                            btnStart.SetResourceReference(ContentProperty, "W0512");
                            RealTimeValue_2412.runningState = StateMachine.RUNNING;
                            RunningState = StateMachine.RUNNING;                            
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.Black);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                            break;
                        case StateMachine.Pause:
                            btnStart.SetResourceReference(ContentProperty, "W0513");
                            RealTimeValue_2412.runningState = StateMachine.Pause;
                            RunningState = StateMachine.Pause;                            
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.Black);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                            break;
                    }
                }));
            }
        }

        /// <summary>
        /// Starts as Error and changes only through the MState setter, so it stays Error until the
        /// first IDLE, Ready, RUNNING or Pause assignment.
        /// </summary>
        public StateMachine RunningState = StateMachine.Error;
        private ManualMode mm;
        private FormulaEntryParamModel uptFepm = new FormulaEntryParamModel();

        private FileFunction ff = new FileFunction();
        /// <summary>
        /// Setup runs top to bottom inside one try. Any exception, or a missing print or device
        /// configuration, stops it part-way: later PLC objects stay null and none of the background
        /// tasks start.
        /// </summary>
        public MicroScale_2412()
        {
            InitializeComponent();
            try
            {
                StationName = "MMicroScale2412";

                // int.Parse throws on a non-numeric MachineType; the catch below logs it, and the
                // rest of setup is skipped. For example, "12" gives 12 barrels, while "2" is below
                // 4 and becomes 24.
                BarrelNum = int.Parse(SysteSetting.MachineType);
                if (BarrelNum < 4)
                {
                    BarrelNum = 24;
                }
                arrLog = new ArrayList();
                arrLog.Add("程序启动");
                arrLog.Add("磅秤料桶数量：" + BarrelNum.ToString());
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Trace);
                // Must run before the lookups below, which read LoadDeviceXml.listDeviceServices
                // and printBarcodes.
                LoadDeviceXml.InitDevice();
                showButton(0);
                InitScaleQueue_ChannelNO();

                // FirstOrDefault gives null when no entry matches StationName; the null checks
                // further down depend on that.
                deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();
                printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName).FirstOrDefault();
                // Error labels use their own print configuration, found under StationName +
                // "Error".
                printErrorService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName + "Error").FirstOrDefault();

                // Only the settings value is upper-cased before comparing, so the factory code
                // matches in any letter case. When it matches and CreateBarcode is on, the printer
                // is created with the fixed name "MMicroScale012DBarcode"; otherwise it uses
                // StationName.
                if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == Mtd.FactoryCode2DBarcode)
                    barcodePrinter = new Printer("MMicroScale012DBarcode"); //20230228标签打印
                else
                    barcodePrinter = new Printer(StationName); //20230228标签打印
                // The barcode printer is created before these checks, so it exists even when the
                // constructor returns here.
                if (printService == null)
                    return;
                if (deviceService == null)
                    return;

                // From here on, each FatekProtocol is created once and keeps its handler for the
                // life of the control; the calls that trigger them are made from other methods.
                MMReadPLC = new MasterMonitor(StationName);
                FpSystemReady = new FatekProtocol();
                FpSystemReady.WriteSeriesDataComplete += FpSystemReady_WriteSeriesDataComplete;

                FpFoolProofing = new FatekProtocol();
                FpFoolProofing.WriteSeriesDataComplete += FpFoolProofing_WriteSeriesDataComplete;


                FpDownLoad = new FatekProtocol();
                FpDownLoad.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadSetValue = new FatekProtocol();
                // The set-value, speed, inch, drop and overproof writers report mixed-data writes
                // to the same handler that FpDownLoad uses for series writes, so one handler
                // receives every download completion.
                FpDownLoadSetValue.WriteMixedDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadSpeed2 = new FatekProtocol();
                FpDownLoadSpeed2.WriteMixedDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadSpeed3 = new FatekProtocol();
                FpDownLoadSpeed3.WriteMixedDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadInch = new FatekProtocol();
                FpDownLoadInch.WriteMixedDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadDrop = new FatekProtocol();
                FpDownLoadDrop.WriteMixedDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadOverproof = new FatekProtocol();
                FpDownLoadOverproof.WriteMixedDataComplete += FpDownLoad_WriteSeriesDataComplete;

                // Expects the station's device service to contain an "Interaction" group holding a
                // device titled "DownloadHandshake"; the chained lookups give no fallback if
                // either is absent.
                DownloadDevice = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName)
                                                                .FirstOrDefault().listGroups.Where(g => g.Name == "Interaction")
                                                                .FirstOrDefault().listDevices.Where(d => d.Title == "DownloadHandshake").FirstOrDefault();
                // Uses the IP, port and station number of the device service found above, so the
                // handshake goes to the same PLC as the other writers.
                RNDownloadDevice = new ReceiveNotify(DownloadDevice, deviceService.IP, deviceService.Port, deviceService.StationNo, "0");
                RNDownloadDevice.DeviceActionComplete += RNDownloadDevice_DeviceActionComplete;
                FpDownLoadON = new FatekProtocol();
                FpDownLoadON.WriteMixedDataComplete += FpDownLoadON_WriteMixedDataComplete;

                FpDownLoadOFF = new FatekProtocol();
                FpDownLoadOFF.WriteMixedDataComplete += FpDownLoadOFF_WriteMixedDataComplete;


                FpUpLoad = new FatekProtocol();
                FpUpLoad.ReadMixedDataComplete += FpUpLoad_ReadMixedDataComplete;

                FpUpLoadON = new FatekProtocol();
                FpUpLoadON.WriteMixedDataComplete += FpUpLoadON_WriteMixedDataComplete;

                FpUpLoadOFF = new FatekProtocol();
                FpUpLoadOFF.WriteMixedDataComplete += FpUpLoadOFF_WriteMixedDataComplete;


                // Same lookup as the download handshake, for the device titled "UploadHandshake".
                UploadDevice = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName)
                                                                .FirstOrDefault().listGroups.Where(g => g.Name == "Interaction")
                                                                .FirstOrDefault().listDevices.Where(d => d.Title == "UploadHandshake").FirstOrDefault();
                RNUploadDevice = new ReceiveNotify(UploadDevice, deviceService.IP, deviceService.Port, deviceService.StationNo, "0");
                RNUploadDevice.DeviceActionComplete += RNUploadDevice_DeviceActionComplete;
                //----------------------------------------------多个接收讯号

                RMMDownloadSignal_Handshake = new ReadMoreMonitor(StationName, new string[] { "DownloadSignal", "DownloadHandshake" });
                RMMDownloadSignal_Handshake.DeviceChange += RMMDownloadSignal_Handshake_DeviceChange;

                RMMUploadSignal_Handshake = new ReadMoreMonitor(StationName, new string[] { "UploadSignal", "UploadHandshake" });
                RMMUploadSignal_Handshake.DeviceChange += RMMUploadSignal_Handshake_DeviceChange;

                // Monitors for the PLC's reset, running, manual and auto points, each delivering
                // PointAddress and PointValue to its own DeviceChange handler.
                RMPLCRest = new ReadMonitor(StationName, "PLCRest");
                RMPLCRest.DeviceChange += RMPLCRest_DeviceChange;
                FpPCRest = new FatekProtocol();
                FpPCRest.WriteSeriesDataComplete += FpPCRest_WriteSeriesDataComplete;
                FpPCUnRest = new FatekProtocol();
                FpPCUnRest.WriteSeriesDataComplete += FpPCUnRest_WriteSeriesDataComplete;

                FpRealTimeWeighing = new FatekProtocol();
                FpRealTimeWeighing.ReadSeriesDataComplete += FpRealTimeWeighing_ReadSeriesDataComplete;

                FpRealTimeMeasurement = new FatekProtocol();
                FpRealTimeMeasurement.ReadMixedDataComplete += FpRealTimeMeasurement_ReadMixedDataComplete;

                FpConnectionStatus = new FatekProtocol();
                FpConnectionStatus.LoopBackComplete += FpConnectionStatus_LoopBackComplete;

                FpAlarm = new FatekProtocol();
                FpAlarm.ReadSeriesDataComplete += FpAlarm_ReadSeriesDataComplete;
                RMPLCRUNNING = new ReadMonitor(StationName, "PLCRUNNING");
                RMPLCRUNNING.DeviceChange += RMPLCRUNNING_DeviceChange;

                RMPLCManual = new ReadMonitor(StationName, "PLCManual");
                RMPLCManual.DeviceChange += RMPLCManual_DeviceChange;
                RMPLCAuto = new ReadMonitor(StationName, "PLCAUTO");
                RMPLCAuto.DeviceChange += RMPLCAuto_DeviceChange;

                FpAutoManual = new FatekProtocol();
                FpAutoManual.WriteSeriesDataComplete += FpAutoManual_WriteSeriesDataComplete;

                //是否允许PLC蜂鸣器启动：开启
                //是否允许PLC蜂鸣器启动：关闭
                FpPCAlarmON = new FatekProtocol();
                FpPCAlarmON.WriteSeriesDataComplete += FpPCAlarmON_WriteSeriesDataComplete;
                FpPCAlarmOFF = new FatekProtocol();
                FpPCAlarmOFF.WriteSeriesDataComplete += FpPCAlarmOFF_WriteSeriesDataComplete;

                //startup 开机设置
                StartupGroup = deviceService.listGroups.Where(g => g.Name == "DeviceStartup").FirstOrDefault();
                // Startup, reset and formula-update groups come from the named groups in the
                // device service; each MasterNotify acts on all devices in its group and then
                // raises DeviceActionComplete.
                MNStartup = new MasterNotify(StartupGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
                MNStartup.DeviceActionComplete += MNStartup_DeviceActionComplete;

                ResetGroup = deviceService.listGroups.Where(g => g.Name == "DeviceReset").FirstOrDefault();
                MNReset = new MasterNotify(ResetGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
                MNReset.DeviceActionComplete += MNReset_DeviceActionComplete;

                FpSystemReset = new FatekProtocol();
                FpSystemReset.WriteMixedDataComplete += FpSystemReset_WriteMixedDataComplete;

                FormulaUptGroup = deviceService.listGroups.Where(g => g.Name == "FormulaUpt").FirstOrDefault();
                MNFormulaUpt = new MasterNotify(FormulaUptGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
                MNFormulaUpt.DeviceActionComplete += MNFormulaUpt_DeviceActionComplete;


                // All six formula-update writers, including the scale flag, share one series-write
                // completion handler.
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

                //PauseON
                FpPauseON = new FatekProtocol();
                FpPauseON.WriteSeriesDataComplete += FpPauseON_WriteSeriesDataComplete;
                //Pauseoff
                FpPauseOFF = new FatekProtocol();
                FpPauseOFF.WriteSeriesDataComplete += FpPauseOFF_WriteSeriesDataComplete;

                // Runs the connection test and the three real-time reads one after another on a
                // single task, so each starts only after the previous call returns.
                Task task = new Task(() =>
                {
                    TestPLCState();
                    GetRealTimeWeighing();
                    GetRealTimeMeasurement();//20230109
                    GetRealTimeAlarm();
                });
                task.Start();

                // The remaining tasks run independently of each other and of the polling task, so
                // the order in which their PLC writes arrive is not fixed.
                Task task1 = new Task(() =>
                {
                    WriteFpDownLoadOFF();
                });
                task1.Start();

                Task task2 = new Task(() =>
                {
                    WriteFpUpLoadOFF();
                });
                task2.Start();

                Task task3 = new Task(() =>
                {
                    // Writes "0" to the system-ready output at startup.
                    WriteSysteReady("0");
                });
                task3.Start();

                Task task4 = new Task(() =>
                {
                    // The FoolProofing setting becomes "1" when on and "0" when off.
                    FoolProofing(SysteSetting.FoolProofing ? "1" : "0");
                });
                task4.Start();

                Task task5 = new Task(() =>
                {
                    FpPCRestON();
                });
                task5.Start();
                // Assigned after the tasks are started and without waiting for them; the
                // constructor returns while they are still running.
                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
            }
            catch (Exception er)
            {
                // Logs the exception and leaves the control shown, with whatever setup finished
                // before the failure.
                Log.GetIns().WriteErrorLog(er, Log.LogType.Error);
            }
        }

        #region PLC读写

        //FpRealTimeWeighing（AD配料）
        //FpRealTimeMeasurement（2412）
        //FpRealTimeAlarm（AD报警）
        #region startup wtpm60 开机设置  20210918

        /// <summary>
        /// 设备启动
        /// </summary>
        private void StartupRun()
        {
            // Sends the startup group action; the result arrives asynchronously in
            // MNStartup_DeviceActionComplete, not as a return value.
            try
            {
                // MNStartup is null when the constructor stopped early, so startup is only logged
                // and sent when setup got that far.
                if (MNStartup != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("设备启动讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Trace);
                    MNStartup.DeviceAction();
                }
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.Error);
            }

        }

        /// <summary>
        /// Called by MasterNotify once the startup group action finishes, possibly off the UI
        /// thread.
        /// </summary>
        private void MNStartup_DeviceActionComplete(string ActionEventArgs)
        {
            {
                try
                {
                    arrLog = new ArrayList();
                    arrLog.Add("设备启动Complete" );
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Trace);
                    // Marshals to btnStart's dispatcher because MState's setter calls SetValue,
                    // which needs the control's thread; afterwards the button shows the RUNNING
                    // state.
                    btnStart.Dispatcher.Invoke(new Action(() =>
                    {
                        MState = StateMachine.RUNNING;
                    }));
                }
                catch (Exception er)
                {
                    Log.GetIns().WriteErrorLog(er, Log.LogType.Error);
                }

            }
        }
        #endregion

        private void RMPLCRUNNING_DeviceChange(string PointAddress, string PointValue)
        {
        }

        #endregion


    }
}
