/*
 * Sets up and drives one PLC-connected weighing station screen. The constructor reads the barrel
 * count and loads the device configuration. It looks up this station's device service and
 * printers, then creates one protocol object, monitor or notifier per signal, each wired to its
 * own completion or change handler. It then starts background tasks that poll PLC state and write
 * initial OFF, ready, fool-proofing and PC-rest values. The MState property is the shared state
 * switch: setting it restyles the start button and copies the value into RunningState and
 * RealTimeValueMS.runningState. StartupRun sends the one-key startup signal through the notifier
 * built in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.Common.File;
using AutoScale.Business.Common.Device;

using AutoScale.Model;
using DeviceService;
using System.Linq.Expressions;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// 手动计量
    /// </summary>
    public partial class MicroScalePCMS : UserControl
    {
        #region 设备状态
        /// <summary>
        /// MState is backed by the dependency property xStateMachine. Only assignments through this
        /// CLR setter run the button update below; WPF bindings and direct SetValue calls store the
        /// value without it.
        /// </summary>
        public StateMachine MState
        {
            get { return (StateMachine)GetValue(xStateMachine); }
            set
            {
                SetValue(xStateMachine, value);
                // Dispatcher.Invoke is synchronous, so a caller on a background thread, such as a
                // device callback, blocks until the UI thread has restyled the button. Called on
                // the UI thread, it runs at once.
                btnStart.Dispatcher.Invoke(new Action(() =>
                {

                    // Reads the value just stored back through the getter. Values other than the
                    // four cases, for example Error, change nothing here: RunningState and the
                    // button keep their previous look.
                    switch (MState)
                    {
                        case StateMachine.IDLE:
                            RealTimeValueMS.runningState = StateMachine.IDLE;
                            RunningState = StateMachine.IDLE;
                            // SetResourceReference binds the button text to the resource key, not
                            // to a fixed string, so the text follows later changes to that
                            // resource.
                            btnStart.SetResourceReference(ContentControl.ContentProperty, "W0510");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                            break;
                        case StateMachine.Ready:
                            RealTimeValueMS.runningState = StateMachine.Ready;
                            RunningState = StateMachine.Ready;
                            btnStart.SetResourceReference(ContentControl.ContentProperty, "W0511");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(0, 51, 153));
                            break;
                        // RUNNING and Pause use the same black-on-green colours, so on screen they
                        // differ only by their resource text.
                        case StateMachine.RUNNING:
                            btnStart.SetResourceReference(ContentControl.ContentProperty, "W0512");
                            RealTimeValueMS.runningState = StateMachine.RUNNING;
                            RunningState = StateMachine.RUNNING;
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.Black);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                            break;
                        case StateMachine.Pause:
                            btnStart.SetResourceReference(ContentControl.ContentProperty, "W0513");
                            RealTimeValueMS.runningState = StateMachine.Pause;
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
        /// Starts as Error and is changed only by the four cases of the MState setter, so it stays
        /// Error until MState is first set to IDLE, Ready, RUNNING or Pause.
        /// </summary>
        public StateMachine RunningState = StateMachine.Error;
        #endregion
        #region 主线程开始称重

        public event Action<AutoScale.Model.ManualPC.WorkOrderModel> MSGetWorkOrderDetailEvent =null;
        public event Action MSStartWeighingEvent = null;
        /// <summary>
        /// Public station label, kept apart from the private StationName that the constructor sets
        /// for all device and printer lookups.
        /// </summary>
        public string MSStationName = "OnlinePCMS";
        #endregion
        private bool isOutsideWeighing = false;
        private string StationName = "";
        /// <summary>
        /// The default of 16 is replaced in the constructor by the parsed machine type, falling
        /// back to 16 again for values below 4.
        /// </summary>
        private int BarrelNum = 16;
        /// <summary>
        /// Log buffer shared by the constructor's log writes. The constructor keeps appending to
        /// one list, so each write there passes the earlier lines as well. StartupRun replaces it
        /// with a new list.
        /// </summary>
        private ArrayList arrLog = new ArrayList();
        private List<FormulaModel> fms = new List<FormulaModel>();
        private List<WeighingModel> listFormulas = new List<WeighingModel>();
        #region 读取PLC状态
        private Common.Device.MasterMonitor MMReadPLC;
        #endregion
        #region 一键启动
        private Group StartupGroup;//一键启动
        private Common.Device.MasterNotify MNStartup;
        #endregion
        #region 一键重置
        private Group ResetGroup;//一键重置
        private Common.Device.MasterNotify MNReset;
        #endregion
        #region PLC系统重置
        private FatekProtocol FpSystemReset;
        #endregion
        #region 条码下载
        private FatekProtocol FpDownLoad;
        private FatekProtocol FpDownLoadSetValue;
        private FatekProtocol FpDownLoadSpeed2;
        private FatekProtocol FpDownLoadSpeed3;
        private FatekProtocol FpDownLoadInch;
        private FatekProtocol FpDownLoadDrop;
        private FatekProtocol FpDownLoadOverproof;
        private FatekProtocol FpDownLoadON;
        private FatekProtocol FpDownLoadOFF;
        private Device DownloadDevice;
        private ReceiveNotify RNDownloadDevice;
        #endregion
        #region 条码上载
        private FatekProtocol FpUpLoad;
        private FatekProtocol FpUpLoadON;
        private FatekProtocol FpUpLoadOFF;
        private Device UploadDevice;
        private ReceiveNotify RNUploadDevice;
        #endregion
        #region 实时数据
        private FatekProtocol FpRealTimeWeighing;
        private FatekProtocol FpRealTimeMeasurement;
        private FatekProtocol FpSystemReady;
        private FatekProtocol FpFoolProofing;
        private FatekProtocol FpConnectionStatus;
        private FatekProtocol FpAlarm;
        private FatekProtocol FpPCRest;
        private FatekProtocol FpPCUnRest;
        public Common.SystemClass.DeviceService deviceService;
        private ReadMoreMonitor RMMDownloadSignal_Handshake;
        private ReadMoreMonitor RMMUploadSignal_Handshake;
        #endregion
        #region 暂停
        private FatekProtocol FpPauseON;
        private FatekProtocol FpPauseOFF;
        private FatekProtocol FpAutoManual;
        #endregion
        #region 配方修改
        private Group FormulaUptGroup;
        private Common.Device.MasterNotify MNFormulaUpt;
        private FatekProtocol FpFormulaUptSpeed2;
        private FatekProtocol FpFormulaUptSpeed3;
        private FatekProtocol FpFormulaUptInch;
        private FatekProtocol FpFormulaUptDrop;
        private FatekProtocol FpFormulaUptOverproof;
        private FatekProtocol FpFormulaScaleFlag;
        #endregion
        #region PC报警
        private FatekProtocol FpPCAlarmON;
        private FatekProtocol FpPCAlarmOFF;
        #endregion
        #region 打印
        private PrintBarcode printService;
        private PrintBarcode printErrorService;


        private BarcodePrint.Printer barcodePrinter;
        #endregion
        #region 工单
        private AutoScale.BLL.Forms.B_WorkOrder b_WorkOrder = new AutoScale.BLL.Forms.B_WorkOrder();
        #endregion
        #region 称重记录
        private AutoScale.BLL.Forms.B_WeighingRecord b_WeighingRecord = new AutoScale.BLL.Forms.B_WeighingRecord();

        #endregion
        private global::Common.ConvertHelper<FormulaModel> chFormulaModel = new global::Common.ConvertHelper<FormulaModel>();
        private FileFunction ff = new FileFunction();
        private Boolean isSystemReset = true;
        private Boolean isAutoManual = true;
        #region 监控PLC
        private ReadMonitor RMPLCRest;
        private ReadMonitor RMPLCRUNNING;
        private ReadMonitor RMPLCManual;
        private ReadMonitor RMPLCAuto;
        private Boolean RestON = false;
        private Boolean RestOFF = false;
        private Boolean isDownLoadON = false;
        private Boolean isFormula = true;
        private Boolean isDownLoadOFF = false;
        private Boolean isFpUpLoadON = false;
        private Boolean isFpUpLoadOFF = false;
        private Boolean isWeighingData = false;
        private Boolean isReady = false;
        private Boolean isState = false;
        private Boolean isCurrentConnection = false;
        private int sleepTime = 0;
        private Boolean isPauseON = true;
        private Boolean isPauseOFF = true;
        private Boolean isPCAlarmON = true;
        private Boolean isPCAlarmOFF = true;
        private Boolean isFoolProofing = false;
        private Boolean isFormulaUpt = true;
        #endregion
        private List<WeighingModel> listUptFormulas = new List<WeighingModel>();
        private string uptWorkOrderNo = "";

        private FormulaEntryParamModel uptFepm = new FormulaEntryParamModel();
        private Boolean isam = false;
        #region 放料轮询
        private PropertyUI.ScaleSchedulingNotify ScaleModel;
        #endregion
        #region 供需比对轮询
        #region 计量料仓
        private string[] strChannelNo;
        /// <summary>
        /// Static, so every instance of this control shares the same array.
        /// </summary>
        public static int[] ScaleIndex;
        #endregion
        #endregion

        private ManualMode mm;


        /// <summary>
        /// Setup runs in a fixed order inside one try block. First configuration is loaded, then
        /// services are looked up, then protocol objects and monitors are built and subscribed,
        /// then background tasks start. Any early return or exception stops at that point and
        /// leaves every later field null.
        /// </summary>
        public MicroScalePCMS()
        {
            InitializeComponent();

            try
            {
                this.StationName = "MMicroScale01";

                // int.Parse throws on a non-numeric machine type. The catch at the end then logs
                // it and skips all device setup. Example: "2" becomes 16, "24" stays 24, and a
                // negative value also becomes 16.
                this.BarrelNum = int.Parse(SysteSetting.MachineType);
                if (this.BarrelNum < 4)
                {
                    this.BarrelNum = 16;
                }
                arrLog = new ArrayList();
                arrLog.Add("程序启动");
                arrLog.Add("磅秤料桶数量：" + this.BarrelNum.ToString());
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Busy);

                // Must run before the lookups below, which read LoadDeviceXml.listDeviceServices
                // and LoadDeviceXml.printBarcodes.
                LoadDeviceXml.InitDevice();//初始化设备配置文件

                showButton(0);//按钮显示

                #region PC称重 订单供需量初始化

                InitScaleQueue_ChannelNO();
                #endregion

                #region
                // FirstOrDefault yields null when no entry has this station name. deviceService
                // and printService are checked further down; the error printer is not.
                this.deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == this.StationName).FirstOrDefault();
                this.printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == this.StationName).FirstOrDefault();
                // The error printer is found under the station name plus "Error", for example
                // "MMicroScale01Error".
                printErrorService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == this.StationName + "Error").FirstOrDefault();

                // The printer is created before the null checks, so barcodePrinter is set even
                // when the constructor returns early. With barcode creation on and a matching
                // factory code (upper-cased on this side only), the "MMicroScale012DBarcode"
                // printer name is used instead of the station name.
                if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == global::Common.Mtd.FactoryCode2DBarcode)
                    this.barcodePrinter = new BarcodePrint.Printer("MMicroScale012DBarcode");
                else
                    this.barcodePrinter = new BarcodePrint.Printer(this.StationName);

                // An early return here or at the next check leaves every protocol object, monitor
                // and notifier null and starts no background task. StartupRun's null check on
                // MNStartup relies on this.
                if (this.printService == null)
                {
                    arrLog.Add("printService==null");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Busy);
                    return;
                }

                if (this.deviceService == null)
                {
                    arrLog.Add("deviceService==null");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Busy);
                    return;
                }

                MMReadPLC = new Common.Device.MasterMonitor(this.StationName);

                // Each register write gets its own protocol instance, so each completion event
                // reaches the handler subscribed for that write.
                FpSystemReady = new FatekProtocol();
                FpSystemReady.WriteSeriesDataComplete += FpSystemReady_WriteSeriesDataComplete;

                FpFoolProofing = new FatekProtocol();
                FpFoolProofing.WriteSeriesDataComplete += FpFoolProofing_WriteSeriesDataComplete;

                FpDownLoad = new FatekProtocol();
                FpDownLoad.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                // These six writers and FpDownLoad share FpDownLoad_WriteSeriesDataComplete, so
                // that handler receives the completions of all seven download writes.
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

                // Each FirstOrDefault in this chain except the last is dereferenced at once. A
                // missing "Interaction" group throws NullReferenceException and ends setup through
                // the outer catch. A missing "DownloadHandshake" device gives null, which is
                // passed on to ReceiveNotify.
                this.DownloadDevice = LoadDeviceXml.listDeviceServices.Where(N => N.Name == this.StationName).FirstOrDefault().listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(d => d.Title == "DownloadHandshake").FirstOrDefault();

                // The notifier takes the handshake device together with the IP, port and station
                // number of the station's device service.
                this.RNDownloadDevice = new ReceiveNotify(this.DownloadDevice, this.deviceService.IP, this.deviceService.Port, this.deviceService.StationNo, "0");
                this.RNDownloadDevice.DeviceActionComplete += RNDownloadDevice_DeviceActionComplete;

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

                // Same lookup chain as for the download device, with the same null behaviour, here
                // for "UploadHandshake".
                this.UploadDevice = LoadDeviceXml.listDeviceServices.Where(N => N.Name == this.StationName).FirstOrDefault().listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(d => d.Title == "UploadHandshake").FirstOrDefault();

                this.RNUploadDevice = new ReceiveNotify(this.UploadDevice, this.deviceService.IP, this.deviceService.Port, this.deviceService.StationNo, "0");
                this.RNUploadDevice.DeviceActionComplete += RNUploadDevice_DeviceActionComplete;

                // Watches the signal and handshake points as one set and reports changes through
                // DeviceChange.
                this.RMMDownloadSignal_Handshake = new ReadMoreMonitor(this.StationName, new string[] { "DownloadSignal", "DownloadHandshake" });
                this.RMMDownloadSignal_Handshake.DeviceChange += RMMDownloadSignal_Handshake_DeviceChange;

                this.RMMUploadSignal_Handshake = new ReadMoreMonitor(this.StationName, new string[] { "UploadSignal", "UploadHandshake" });
                this.RMMUploadSignal_Handshake.DeviceChange += RMMUploadSignal_Handshake_DeviceChange;

                this.RMPLCRest = new ReadMonitor(this.StationName, "PLCRest");
                this.RMPLCRest.DeviceChange += RMPLCRest_DeviceChange;

                FpPCRest = new FatekProtocol();
                FpPCRest.WriteSeriesDataComplete += FpPCRest_WriteSeriesDataComplete;

                FpPCUnRest = new FatekProtocol();
                FpPCUnRest.WriteSeriesDataComplete += FpPCUnRest_WriteSeriesDataComplete;

                FpRealTimeWeighing = new FatekProtocol();
                FpRealTimeWeighing.ReadSeriesDataComplete += FpRealTimeWeighing_ReadSeriesDataComplete;

                FpRealTimeMeasurement = new FatekProtocol();
                FpRealTimeMeasurement.ReadSeriesDataComplete += FpRealTimeMeasurement_ReadSeriesDataComplete;

                FpConnectionStatus = new FatekProtocol();
                FpConnectionStatus.LoopBackComplete += FpConnectionStatus_LoopBackComplete;

                FpAlarm = new FatekProtocol();
                FpAlarm.ReadSeriesDataComplete += FpAlarm_ReadSeriesDataComplete;

                // Its handler is empty, so changes of this point are received and ignored.
                this.RMPLCRUNNING = new ReadMonitor(this.StationName, "PLCRUNNING");
                this.RMPLCRUNNING.DeviceChange += RMPLCRUNNING_DeviceChange;

                this.RMPLCManual = new ReadMonitor(this.StationName, "PLCManual");
                this.RMPLCManual.DeviceChange += RMPLCManual_DeviceChange;

                this.RMPLCAuto = new ReadMonitor(this.StationName, "PLCAUTO");
                this.RMPLCAuto.DeviceChange += RMPLCAuto_DeviceChange;

                FpAutoManual = new FatekProtocol();
                FpAutoManual.WriteSeriesDataComplete += FpAutoManual_WriteSeriesDataComplete;

                FpPCAlarmON = new FatekProtocol();
                FpPCAlarmON.WriteSeriesDataComplete += FpPCAlarmON_WriteSeriesDataComplete;

                FpPCAlarmOFF = new FatekProtocol();
                FpPCAlarmOFF.WriteSeriesDataComplete += FpPCAlarmOFF_WriteSeriesDataComplete;
                #endregion

                #region
                // The group is null if the configuration has no "DeviceStartup" group; it is
                // passed to MasterNotify unchecked, as are the reset and formula groups below.
                this.StartupGroup = this.deviceService.listGroups.Where(g => g.Name == "DeviceStartup").FirstOrDefault();
                MNStartup = new Common.Device.MasterNotify(StartupGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
                MNStartup.DeviceActionComplete += MNStartup_DeviceActionComplete;

                this.ResetGroup = this.deviceService.listGroups.Where(g => g.Name == "DeviceReset").FirstOrDefault();
                MNReset = new Common.Device.MasterNotify(ResetGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
                MNReset.DeviceActionComplete += MNReset_DeviceActionComplete;

                FpSystemReset = new FatekProtocol();
                FpSystemReset.WriteMixedDataComplete += FpSystemReset_WriteMixedDataComplete;

                FormulaUptGroup = this.deviceService.listGroups.Where(g => g.Name == "FormulaUpt").FirstOrDefault();
                MNFormulaUpt = new Common.Device.MasterNotify(FormulaUptGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
                MNFormulaUpt.DeviceActionComplete += MNFormulaUpt_DeviceActionComplete;

                // All six formula-update writers, the scale flag writer included, share
                // FpFormulaUpt_WriteSeriesDataComplete.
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

                FpPauseON = new FatekProtocol();
                FpPauseON.WriteSeriesDataComplete += FpPauseON_WriteSeriesDataComplete;

                FpPauseOFF = new FatekProtocol();
                FpPauseOFF.WriteSeriesDataComplete += FpPauseOFF_WriteSeriesDataComplete;
                #endregion

                #region 实时数据
                // The four calls run one after another on a thread-pool task. The constructor does
                // not wait for them, and exceptions thrown inside the task never reach the
                // constructor's catch block.
                Task TestPLCStateTask = new Task(new Action(() =>
                {
                    TestPLCState();
                    GetRealTimeWeighing();
                    GetRealTimeMeasurement();
                    GetRealTimeAlarm();
                }));
                TestPLCStateTask.Start();
                #endregion

                #region 再次更新DownLoad为OFF PLC上条码下载忙碌 PC结束 PC上条码下载忙碌 PLC上料完毕

                // The download OFF and upload OFF writes each run in their own task. They run at
                // the same time as each other and as the polling task, with no order between them.
                Task WriteFpDownLoadOFFTask = new Task(new Action(() =>
                {
                    WriteFpDownLoadOFF();
                }));
                WriteFpDownLoadOFFTask.Start();

                Task WriteFpUpLoadOFFTask = new Task(new Action(() =>
                {
                    WriteFpUpLoadOFF();
                }));
                WriteFpUpLoadOFFTask.Start();
                #endregion

                #region 系统准备就绪 0.系统准备就绪off 1防呆启动关闭 2防呆启动开启
                Task SysteReadyTask = new Task(new Action(() =>
                {
                    WriteSysteReady("0");
                }));
                SysteReadyTask.Start();

                Task FoolProofingTask = new Task(new Action(() =>
                {
                    // A true FoolProofing setting sends "1", a false one sends "0".
                    FoolProofing(SysteSetting.FoolProofing ? "1" : "0");
                }));
                FoolProofingTask.Start();


                #endregion

                #region PC通讯正常 料仓运转中

                // Also started without waiting, so the constructor can finish before the PC-rest
                // write is sent.
                Task FpPCRestONTask = new Task(new Action(() =>
                {
                    this.FpPCRestON();
                }));
                FpPCRestONTask.Start();

                #region 计量料仓=放料模式

                // Assigned last and synchronously, so an early return or any exception above
                // leaves meteringControl at its previous value.
                meteringControl = MeteringControl.DifferentMeasurementInBarrel;

                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the control still constructs, with setup
                // stopped wherever the exception occurred.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.System);
            }
        }
        /// <summary>
        /// Subscribed to the PLCRUNNING monitor; changes of that point have no effect.
        /// </summary>
        private void RMPLCRUNNING_DeviceChange(string PointAddress, string PointValue)
        {

        }
        /// <summary>
        /// 一键启动
        /// </summary>
        private void StartupRun()
        {
            try
            {
                // MNStartup is null when the constructor returned early or failed before creating
                // it. The call then does nothing and writes no log.
                if (MNStartup != null)
                {
                    // A fresh list, so this log write holds only the startup entry and none of the
                    // constructor's lines.
                    arrLog = new ArrayList();
                    arrLog.Add("设备启动讯号");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Busy);
                    // The result arrives later through MNStartup_DeviceActionComplete, which the
                    // constructor subscribed.
                    MNStartup.DeviceAction();
                }
            }
            catch (Exception exc)
            {
                // Failures are only logged; the caller gets no sign that the startup signal was
                // not sent.
                global::Common.Log.GetIns().WriteErrorLog(exc, global::Common.Log.LogType.System);
            }
        }
    }
}
