/*
 * Runs the PC side of a weighing-station screen that talks to a Fatek PLC. The constructor reads
 * the barrel count, loads the device configuration, and finds this station's device service and
 * print services. It then creates one FatekProtocol, monitor or notifier per PLC operation and
 * hooks each one to its completion or change handler. Several download writers share a single
 * completion handler, and the formula-update writers share another. Once everything is wired,
 * background tasks start polling and write the initial PLC flags. The MState property shows the
 * run state on the start button from the UI thread, and StartupRun moves the state to RUNNING once
 * the PLC confirms the startup group.
 */
using AutoScale.Business.Common.File;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using DeviceService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections;
using AutoScale.Business.Common.Device;
using AutoScale.Model.ManualPC;
using AutoScale.Business.Common;
using System.Windows.Threading;
using Microsoft.Reporting.WinForms;
using System.Data;
using Common;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using WorkOrderModel = AutoScale.Model.ManualPC.WorkOrderModel;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScale_2412PCMS.xaml 的互動邏輯
    /// </summary>
    public partial class MicroScale_2412PCMS : UserControl
    {
        /// <summary>
        /// Monitor for this station's PLC, built only after both the device service and the print
        /// service have been found.
        /// </summary>
        MasterMonitor MMReadPLC;
        Group StartupGroup;
        MasterNotify MNStartup;
        Group ResetGroup;
        MasterNotify MNReset;

        FatekProtocol FpSystemReset;
        /// <summary>
        /// FpDownLoad reports through WriteSeriesDataComplete, while the set-value, speed, inch,
        /// drop and overproof writers report through WriteMixedDataComplete. All of them feed the
        /// same handler, FpDownLoad_WriteSeriesDataComplete. FpDownLoadON and FpDownLoadOFF each
        /// have their own handlers.
        /// </summary>
        FatekProtocol FpDownLoad, FpDownLoadSetValue, FpDownLoadSpeed2, FpDownLoadSpeed3, FpDownLoadInch, FpDownLoadDrop, FpDownLoadOverproof, FpDownLoadON, FpDownLoadOFF;
        Common.SystemClass.Device DownloadDevice;
        /// <summary>
        /// Notifier built on the "DownloadHandshake" device of the "Interaction" group, so it
        /// targets the same PLC address, port and station number as the rest of the station.
        /// </summary>
        ReceiveNotify RNDownloadDevice;

        /// <summary>
        /// Upload side, mirroring the download side: one reader for the uploaded data, writers that
        /// raise and clear the upload flag, and a notifier on the "UploadHandshake" device.
        /// </summary>
        FatekProtocol FpUpLoad, FpUpLoadON, FpUpLoadOFF;
        Common.SystemClass.Device UploadDevice;
        ReceiveNotify RNUploadDevice;

        FatekProtocol FpRealTimeWeighing, FpRealTimeMeasurement;

        FatekProtocol FpSystemReady;
        FatekProtocol FpFoolProofing;
        FatekProtocol FpConnectionStatus;

        FatekProtocol FpAlarm;

        FatekProtocol FpPCRest, FpPCUnRest;
        /// <summary>
        /// Each of these monitors watches a signal and its handshake point together, one pair for
        /// download and one for upload.
        /// </summary>
        AutoScale.Business.Common.Device.ReadMoreMonitor RMMDownloadSignal_Handshake;
        AutoScale.Business.Common.Device.ReadMoreMonitor RMMUploadSignal_Handshake;

        FatekProtocol FpPauseON, FpPauseOFF;

        FatekProtocol FpAutoManual;

        Group FormulaUptGroup;
        MasterNotify MNFormulaUpt;     
        /// <summary>
        /// All six formula-update writers, scale flag included, report to the one handler
        /// FpFormulaUpt_WriteSeriesDataComplete.
        /// </summary>
        FatekProtocol FpFormulaUptSpeed2, FpFormulaUptSpeed3, FpFormulaUptInch, FpFormulaUptDrop, FpFormulaUptOverproof, FpFormulaScaleFlag;
        FatekProtocol FpPCAlarmON, FpPCAlarmOFF;

        /// <summary>
        /// Single-point monitors on the PLC's rest, running, manual and auto points. Each is keyed
        /// by StationName and a point title.
        /// </summary>
        ReadMonitor RMPLCRest;
        ReadMonitor RMPLCRUNNING;
        ReadMonitor RMPLCManual;
        ReadMonitor RMPLCAuto;

        AutoScale.Business.Common.SystemClass.DeviceService deviceService;
        PrintBarcode printService;
        PrintBarcode printErrorService;
        /// <summary>
        /// Filled in from LoadDeviceXml in the constructor. printErrorService is matched by
        /// StationName with "Error" appended.
        /// </summary>
        AutoScale.BarcodePrint.Printer barcodePrinter;

        ScaleSchedulingNotify ScaleModel;

        string[] strChannelNo;
        /// <summary>
        /// Public and static, so every instance of this control and any other class sees the same
        /// array.
        /// </summary>
        public static int[] ScaleIndex;
        ManualMode mm;

        internal Grid LayoutBody;
        internal Button btnStart;
        internal Button btnManual;
        internal Button btnError;

        /// <summary>
        /// The getter reads the dependency property xStateMachine. The setter stores the value
        /// first and then updates the UI, so the switch below reads back the value just set.
        /// </summary>
        public StateMachine MState
        {
            get
            {
                return (StateMachine)GetValue(xStateMachine);
            }
            set
            {
                SetValue(xStateMachine, value);

                // The switch runs through btnStart's dispatcher, so the setter can be called from
                // PLC callback threads. When the caller is already on the UI thread, Invoke runs
                // the delegate at once.
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    // Each handled state writes the same value to
                    // RealTimeValue_2412MS.runningState (a static shared value) and to
                    // RunningState, then sets the button's text resource key and colours. A state
                    // with no case, such as Error, leaves the button and both copies as they were.
                    switch (MState)
                    {
                        case StateMachine.IDLE:
                            AutoScale.Business.Common.SystemClass.RealTimeValue_2412MS.runningState = StateMachine.IDLE;
                            RunningState = StateMachine.IDLE;
                            btnStart.SetResourceReference(ContentProperty, "W0510");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                            break;

                        case StateMachine.Ready:
                            AutoScale.Business.Common.SystemClass.RealTimeValue_2412MS.runningState = StateMachine.Ready;
                            RunningState = StateMachine.Ready;
                            btnStart.SetResourceReference(ContentProperty, "W0511");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(0, 51, 153));
                            break;

                        case StateMachine.RUNNING:
                            btnStart.SetResourceReference(ContentProperty, "W0512");
                            AutoScale.Business.Common.SystemClass.RealTimeValue_2412MS.runningState = StateMachine.RUNNING;
                            RunningState = StateMachine.RUNNING;
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.Black);
                            btnStart.Background = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                            break;

                        // Pause uses the same black-on-green colours as RUNNING, so only the W0513
                        // text tells the two states apart.
                        case StateMachine.Pause:
                            btnStart.SetResourceReference(ContentProperty, "W0513");
                            AutoScale.Business.Common.SystemClass.RealTimeValue_2412MS.runningState = StateMachine.Pause;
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
        /// Starts as Error and changes only when MState is set to one of the four states handled
        /// above.
        /// </summary>
        public StateMachine RunningState = StateMachine.Error;

        public event Action<WorkOrderModel> MSGetWorkOrderDetailEvent;
        public event Action MSStartWeighingEvent;

        public string MSStationName = "OnlinePCMS";

        bool isOutsideWeighing = false;

        private string StationName = "MMicroScale2412";
        private int BarrelNum = 24;

        System.Collections.ArrayList arrLog = new System.Collections.ArrayList();

        List<FormulaModel> fms = new List<FormulaModel>();
        List<WeighingModel> listFormulas = new List<WeighingModel>();

        AutoScale.BLL.Forms.B_WorkOrder b_WorkOrder = new AutoScale.BLL.Forms.B_WorkOrder();
        AutoScale.BLL.Forms.B_WeighingRecord b_WeighingRecord = new AutoScale.BLL.Forms.B_WeighingRecord();
        ConvertHelper<FormulaModel> chFormulaModel = new ConvertHelper<FormulaModel>();
        FileFunction ff = new FileFunction();

        /// <summary>
        /// These flags start as shown here and are only declared in this part of the class.
        /// </summary>
        bool isSystemReset = true, isAutoManual = true, RestON = false, RestOFF = false;

        bool isDownLoadON = false, isFormula = true, isDownLoadOFF = false;
        bool isFpUpLoadON = false, isFpUpLoadOFF = false, isWeighingData = false, isReady = false;
        bool isState = false;
        bool isCurrentConnection = false;
        int sleepTime = 0;

        bool isPauseON = true, isPauseOFF = true;
        bool isPCAlarmON = true, isPCAlarmOFF = true;

        bool isFoolProofing = false;

        /// <summary>
        /// Buffers for a pending formula change: the new weighing rows, the work order number and
        /// the entry parameters.
        /// </summary>
        bool isFormulaUpt = true;
        List<WeighingModel> listUptFormulas = new List<WeighingModel>();
        string uptWorkOrderNo = "";
        FormulaEntryParamModel uptFepm = new FormulaEntryParamModel();

        bool isam = false;

        /// <summary>
        /// Errors anywhere in set-up are caught at the end and only logged. Members after the
        /// failing step then stay null, and the control still loads.
        /// </summary>
        public MicroScale_2412PCMS()
        {
            InitializeComponent();

            try
            {
                StationName = "MMicroScale2412";
                // A non-numeric MachineType makes int.Parse throw, which jumps to the catch and
                // skips all of the wiring. A numeric value below 4 falls back to 24: for example
                // "2" gives 24, while "12" stays 12.
                BarrelNum = int.Parse(SysteSetting.MachineType);
                if(BarrelNum < 4)
                {
                    BarrelNum = 24;
                }

                arrLog = new System.Collections.ArrayList();
                arrLog.Add("程序启动");
                arrLog.Add("磅秤料桶数量：" + BarrelNum.ToString());
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.CAL);

                // The device XML must be loaded before the lookups below, which read
                // LoadDeviceXml.listDeviceServices and LoadDeviceXml.printBarcodes.
                LoadDeviceXml.InitDevice();
                // showButton and InitScaleQueue_ChannelNO run before the null checks below, so
                // they still run when this station has no configuration.
                showButton(0);
                InitScaleQueue_ChannelNO();
                // FirstOrDefault gives null when no service has this StationName, and the check
                // further down then stops the constructor.
                deviceService = LoadDeviceXml.listDeviceServices.Where(n => n.Name == StationName).FirstOrDefault();
                printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName).FirstOrDefault();
                printErrorService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName + "Error").FirstOrDefault();

                // When barcode creation is on and the uppercased factory code equals
                // Mtd.FactoryCode2DBarcode, the printer uses the fixed configuration name
                // "MMicroScale012DBarcode". Otherwise it uses StationName.
                if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == Mtd.FactoryCode2DBarcode)
                    barcodePrinter = new BarcodePrint.Printer("MMicroScale012DBarcode");
                else
                    barcodePrinter = new BarcodePrint.Printer(StationName);

                // A missing print service or device service ends set-up quietly. No monitors or
                // protocols are created, and the background tasks never start.
                if (printService == null)
                    return;

                if (deviceService == null)
                    return;

                MMReadPLC = new MasterMonitor(StationName);

                #region 系統就緒處理
                FpSystemReady = new FatekProtocol();
                FpSystemReady.WriteSeriesDataComplete += FpSystemReady_WriteSeriesDataComplete;

                #region 防呆
                FpFoolProofing = new FatekProtocol();
                FpFoolProofing.WriteSeriesDataComplete += FpFoolProofing_WriteSeriesDataComplete;
                #endregion

                FpDownLoad = new FatekProtocol();
                FpDownLoad.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

                FpDownLoadSetValue = new FatekProtocol();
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

                // FirstOrDefault on the group is dereferenced directly. If there is no
                // "Interaction" group, a NullReferenceException is thrown here and the catch logs
                // it.
                DownloadDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(d => d.Title == "DownloadHandshake").FirstOrDefault();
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

                UploadDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(d => d.Title == "UploadHandshake").FirstOrDefault();
                RNUploadDevice = new ReceiveNotify(UploadDevice, deviceService.IP, deviceService.Port, deviceService.StationNo, "0");
                RNUploadDevice.DeviceActionComplete += RNUploadDevice_DeviceActionComplete;

                // Each ReadMoreMonitor is given two point titles and reports changes through
                // DeviceChange.
                RMMDownloadSignal_Handshake = new ReadMoreMonitor(this.StationName, new string[] { "DownloadSignal", "DownloadHandshake" });
                RMMDownloadSignal_Handshake.DeviceChange += RMMDownloadSignal_Handshake_DeviceChange;
                RMMUploadSignal_Handshake = new ReadMoreMonitor(this.StationName, new string[] { "UploadSignal", "UploadHandshake" });
                RMMUploadSignal_Handshake.DeviceChange += RMMUploadSignal_Handshake_DeviceChange;

                RMPLCRest = new ReadMonitor(this.StationName, "PLCRest");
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

                RMPLCRUNNING = new ReadMonitor(this.StationName, "PLCRUNNING");
                RMPLCRUNNING.DeviceChange += RMPLCRUNNING_DeviceChange;

                RMPLCManual = new ReadMonitor(this.StationName, "PLCManual");
                RMPLCManual.DeviceChange += RMPLCManual_DeviceChange;

                RMPLCAuto = new ReadMonitor(this.StationName, "PLCAUTO");
                RMPLCAuto.DeviceChange += RMPLCAuto_DeviceChange;

                FpAutoManual = new FatekProtocol();
                FpAutoManual.WriteSeriesDataComplete += FpAutoManual_WriteSeriesDataComplete;
                #endregion

                #region PC警報提示處理

                FpPCAlarmON = new FatekProtocol();
                FpPCAlarmON.WriteSeriesDataComplete += FpPCAlarmON_WriteSeriesDataComplete;
                FpPCAlarmOFF = new FatekProtocol();
                FpPCAlarmOFF.WriteSeriesDataComplete += FpPCAlarmOFF_WriteSeriesDataComplete;

                #endregion

                #region 開機
                // The startup, reset and formula-change notifiers each wrap a whole configured
                // group ("DeviceStartup", "DeviceReset", "FormulaUpt") and send it as one action.
                StartupGroup = deviceService.listGroups.Where(g => g.Name == "DeviceStartup").FirstOrDefault();
                MNStartup = new MasterNotify(StartupGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
                MNStartup.DeviceActionComplete += MNStartup_DeviceActionComplete;
                #endregion

                #region 停車               
                ResetGroup = deviceService.listGroups.Where(g => g.Name == "DeviceReset").FirstOrDefault();
                MNReset = new MasterNotify(ResetGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
                MNReset.DeviceActionComplete += MNReset_DeviceActionComplete;
                FpSystemReset = new FatekProtocol();
                FpSystemReset.WriteMixedDataComplete += FpSystemReset_WriteMixedDataComplete;
                #endregion

                #region 配方更換
                FormulaUptGroup = deviceService.listGroups.Where(g => g.Name == "FormulaUpt").FirstOrDefault();
                MNFormulaUpt = new MasterNotify(FormulaUptGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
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
                #endregion

                #region 暫停
                FpPauseON = new FatekProtocol();
                FpPauseON.WriteSeriesDataComplete += FpPauseON_WriteSeriesDataComplete;
                FpPauseOFF = new FatekProtocol();
                FpPauseOFF.WriteSeriesDataComplete += FpPauseOFF_WriteSeriesDataComplete;
                #endregion

                // These four calls run one after another on a single task, so each one starts only
                // after the previous one has returned.
                Task task1 = new Task(() =>
                {
                    TestPLCState();
                    GetRealTimeWeighing();
                    GetRealTimeMeasurement();
                    GetRealTimeAlarm();
                    
                });
                task1.Start();

                // Tasks 2 to 6 each run one initial PLC write on their own task. Their order
                // relative to each other and to task 1 is not fixed.
                Task task2 = new Task(() =>
                {
                    WriteFpDownLoadOFF();
                });
                task2.Start();

                Task task3 = new Task(() =>
                {
                    WriteFpUpLoadOFF();
                });
                task3.Start();

                Task task4 = new Task(() =>
                {
                    // Writes "0" as the system-ready value at startup.
                    WriteSysteReady("0");
                });
                task4.Start();

                Task task5 = new Task(() =>
                {
                    // Sends "1" or "0" to the PLC, depending on the FoolProofing setting.
                    FoolProofing(SysteSetting.FoolProofing ? "1" : "0");
                });
                task5.Start();

                Task task6 = new Task(() =>
                {
                    FpPCRestON();
                });
                task6.Start();

                // Set last, so it is skipped whenever set-up returns early or throws.
                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// Builds the visual tree in code: a three-column grid holding the start, manual and error
        /// buttons in that order. It then becomes the control's content.
        /// </summary>
        private void InitializeComponent()
        {
            LayoutBody = new Grid();
            // showButton sizes three columns: start, manual, error
            for (int i = 0; i < 3; i++) LayoutBody.ColumnDefinitions.Add(new ColumnDefinition());

            btnStart = new Button { Name = "btnStart" };
            btnManual = new Button { Name = "btnManual" };
            btnError = new Button { Name = "btnError" };

            LayoutBody.Children.Add(btnStart);
            LayoutBody.Children.Add(btnManual);
            LayoutBody.Children.Add(btnError);
            Grid.SetColumn(btnManual, 1);
            Grid.SetColumn(btnError, 2);

            Content = LayoutBody;
        }

        private void RMPLCRUNNING_DeviceChange(string PointAddress, string PointValue)
        {
        }
        /// <summary>
        /// Does nothing if MNStartup was never created, as after an early return in the
        /// constructor. The state change comes later, from MNStartup_DeviceActionComplete, not from
        /// here.
        /// </summary>
        private void StartupRun()
        {
            try
            {
                if (MNStartup != null)
                {
                    #region 總線結束
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("设备启动讯号");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.CAL);
                    
                    // Sends the configured "DeviceStartup" group to the PLC. Completion arrives
                    // through MNStartup_DeviceActionComplete.
                    MNStartup.DeviceAction();
                    #endregion
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ERROR);
            }
        }
        /// <summary>
        /// Logs the completion, then sets MState to RUNNING. That turns the start button green with
        /// the W0512 text and records RUNNING in RunningState and the shared static.
        /// </summary>
        private void MNStartup_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("设备启动Complete");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.CAL);

                // The outer Invoke moves onto the UI thread, so the inner Invoke in the MState
                // setter runs straight away on that same thread.
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.RUNNING;
                }));
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ERROR);
            }
        }

    }
}
