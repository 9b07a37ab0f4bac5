/*
 * Runs a manual weighing window that talks to a weighing controller through one Fatek protocol
 * object per operation, and it also runs an empty-bucket scale check. Window_Loaded starts loops
 * that poll once a second while the static IsWindowOpened flag is true: platform and jog state,
 * live scale values, the measurement signal and the scale-check handshake bits. Their completion
 * handlers update the screen through the Dispatcher. A weighing run is a chain of writes: bucket
 * number, formula parameters, DownLoadComplete ON then OFF, then MeteringRun ON. Each step clears
 * its own acknowledgement flag, waits up to 3 s for its handler to set that flag, and otherwise
 * retries on a new BackgroundWorker. When the measurement signal falls, the final weight is read
 * and stored and MeteringRun is cleared. The scale check answers each start/request pair from the
 * controller by reading a scale number and a weight, recording a pass/fail row, and resetting the
 * handshake.
 */
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections;
using AutoScale.Model;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using AutoScale.Business;
using AutoScale.Business.PropertyUI;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AutoScale.Forms;
using AutoScale.Business.Common;

namespace AutoScale
{
    /// <summary>
    /// ManualMode.xaml 的交互逻辑
    /// </summary>
    public partial class ManualMode
    {
        /// <summary>
        /// Subscribers hear about each stored manual weighing. WeighingComplete raises the event
        /// with a null argument after both records are written, and only when at least one handler
        /// is attached.
        /// </summary>
        public delegate void ManualRefresh(object obj);
        public event ManualRefresh manualRefresh;
        /// <summary>
        /// Every polling loop, wait loop and retry checks this flag. Window_Loaded sets it true and
        /// Window_Closing sets it false, so closing stops the background traffic within about a
        /// second.
        /// </summary>
        private static bool IsWindowOpened = true;
        /// <summary>
        /// The constructor keeps this default unless FunctionType is 1 or the machine is the
        /// 24-tank FunctionType 0 model. The name prefixes every log line and is passed to the
        /// automatic check window.
        /// </summary>
        private string StationName = "MMicroScale01";

        /// <summary>
        /// The scale between controller counts and displayed units. It is 1 for three-digit meters
        /// and 10 otherwise; raw readings are divided by it and formula values are multiplied by it
        /// before download.
        /// </summary>
        private int multiple = 0;

        /// <summary>
        /// Each controller operation has its own protocol object, so a completion event reaches
        /// only the handler wired to it in the constructor. fp is written without any handler, so
        /// the platform and jog buttons get no acknowledgement or retry.
        /// </summary>
        private DeviceService.FatekProtocol fpReadButtonStatus;
        private DeviceService.FatekProtocol fp;
        /// <summary>
        /// Both groups are looked up by name in Window_Loaded. Most control bits used here come
        /// from gg, where each device is picked by its Title.
        /// </summary>
        private Group gg;
        private Group gFormula;
        private DeviceService.FatekProtocol fpReadRealTimeScaleValue;
        /// <summary>
        /// Holds the ScaleValue and Measurement devices. The live display, the measurement polls
        /// and the scale check all derive their addresses from it.
        /// </summary>
        private Group gRealTimeWeighing;
        /// <summary>
        /// Only assigned on the 24-tank machine, where each tank has its own measurement device
        /// titled with its two-digit tank number.
        /// </summary>
        private Group RealTimeWeighing_Mesurement;
        private DeviceService.FatekProtocol fpReadMaterialWeighing;
        private DeviceService.FatekProtocol FpDownLoadBucketNo;
        private DeviceService.FatekProtocol FpDownLoadCompleteON;
        private DeviceService.FatekProtocol FpDownLoadCompleteOFF;
        private DeviceService.FatekProtocol FpDownLoadCompleteOFF1;
        private DeviceService.FatekProtocol FpWeighingON;
        private DeviceService.FatekProtocol FpWeighingOFF;
        private DeviceService.FatekProtocol fpReadMaterialWeightValue;
        private DeviceService.FatekProtocol FpStopWeighingON;
        private DeviceService.FatekProtocol FpStopWeighingOFF;
        private DeviceService.FatekProtocol FpScaleCheckRealTimeValue;
        /// <summary>
        /// The four scale-check handshake devices are resolved from gg in ScaleCheckRealTimeValue.
        /// The write methods use them later without looking them up again.
        /// </summary>
        private Device dHandshakeStart;
        private Device dHandshakeRequest;
        private Device dHandshakeReceive;
        private Device dHandshakeComplete;
        private Device dScaleNo;
        /// <summary>
        /// The scale check uses these two read objects in sequence: the scale number first, then
        /// the weight register for that scale.
        /// </summary>
        private DeviceService.FatekProtocol FpReadScaleNo;
        private DeviceService.FatekProtocol FpReadScaleWeight;
        private DeviceService.FatekProtocol FpScaleCheckHandshakeONWrite;
        private DeviceService.FatekProtocol FpScaleCheckHandshakeOFFWrite;
        private DeviceService.FatekProtocol FpScaleCheckON;
        private DeviceService.FatekProtocol FpScaleCheckOFF;

        /// <summary>
        /// Resolved when the window is constructed, and Window_Loaded may replace it for
        /// FunctionType 1 or the 24-tank machine. If no service with the name is loaded, ds is null
        /// and Window_Loaded fails at its first group lookup, showing the exception message.
        /// </summary>
        private AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();
        /// <summary>
        /// The formula last returned by the choose dialog. Its BucketNo and MaterialNo go into the
        /// weighing record, and its parameters are saved by the save button.
        /// </summary>
        private FormulaEntryParamModel fepm = new FormulaEntryParamModel();
        /// <summary>
        /// Updated only by the button-status poll. Start refuses to run until this is true.
        /// </summary>
        private bool IsPlatformUp = false;
        /// <summary>
        /// Set when Start passes its checks. It is cleared by the Stop button and again when
        /// MeteringRun OFF is acknowledged, and it blocks choosing a formula, starting again and
        /// the scale check.
        /// </summary>
        private bool IsWeighing = false;
        /// <summary>
        /// One object per formula parameter. All six share FpDownLoad_WriteSeriesDataComplete and,
        /// on the 24-tank machine, FpDownLoad_WriteMixedDataComplete, so the shared handler can
        /// only tell the replies apart by the address tracked in listFormulas.
        /// </summary>
        private DeviceService.FatekProtocol FpDownLoadSetValue = new DeviceService.FatekProtocol();
        private DeviceService.FatekProtocol FpDownLoadSpeed2 = new DeviceService.FatekProtocol();
        private DeviceService.FatekProtocol FpDownLoadSpeed3 = new DeviceService.FatekProtocol();
        private DeviceService.FatekProtocol FpDownLoadInch = new DeviceService.FatekProtocol();
        private DeviceService.FatekProtocol FpDownLoadDrop = new DeviceService.FatekProtocol();
        private DeviceService.FatekProtocol FpDownLoadOverproof = new DeviceService.FatekProtocol();
        /// <summary>
        /// Tracks which downloads are acknowledged: one entry per parameter write plus a marker
        /// entry, each marked done by the completion handlers. All access to it goes through
        /// lock(listFormulas).
        /// </summary>
        private List<WeighingModel> listFormulas = new List<WeighingModel>();
        /// <summary>
        /// One entry per controller slot. Every slot is zero except the selected tank's, and
        /// WriteFormulaDetail rebuilds it on every call.
        /// </summary>
        private List<FormulaEntryParamModel> listFormulaDetails = new List<FormulaEntryParamModel>();
        /// <summary>
        /// isFormula starts true so the wait loop only sees false after a download has begun.
        /// </summary>
        private bool isFormula = true;
        /// <summary>
        /// Each is-flag below follows one pattern: its write or read method clears it just before
        /// sending, and the matching completion handler sets it. The 3 s wait loops poll these
        /// flags to decide whether to retry.
        /// </summary>
        private bool isDownLoadBucketNoComplete = false;
        private bool isDownLoadCompleteON = false;
        private bool isDownLoadCompleteOFF = false;
        private bool isWeighingON = false;
        private bool isWeighingOFF = false;
        private bool isMaterialWeighed = false;
        /// <summary>
        /// Writes the manual weighing records in WeighingComplete and the scale-check rows in
        /// SaveScaleCheckDataToDB.
        /// </summary>
        private B_WeighingRecord bWeighingRecord = new B_WeighingRecord();
        /// <summary>
        /// Set only when Stop is pressed before measurement has started. Start clears it. While it
        /// is set, the download chain and its retries stop at their next check.
        /// </summary>
        private bool IsStopClick = false;
        private bool isStopWeighingON = false;
        private bool isStopWeighingOFF = false;
        /// <summary>
        /// The four handshake addresses polled together. ScaleCheckRealTimeValue adds them in a
        /// fixed order.
        /// </summary>
        private List<string> ltScaleCheckRealTimeRead = new List<string>();
        /// <summary>
        /// These ack flags start true. The read and write methods clear them before each request.
        /// </summary>
        private bool isReadScaleNo = true;
        private bool isReadScaleWeight = true;
        /// <summary>
        /// Computed by ReadScaleWeight and read by its completion handler to pick the right value
        /// out of the reply. It is shared instance state, so only one weight read at a time can be
        /// matched correctly.
        /// </summary>
        private string ScaleWeightAddress = "";
        /// <summary>
        /// Scale-check acknowledgement flags, cleared by their write methods and set by their
        /// handlers.
        /// </summary>
        private bool isScaleCheckHandshakeON = true;
        private bool isScaleCheckHandshakeOFF = true;
        private bool isScaleCheckON = true;
        private bool isScaleCheckOFF = true;

        /// <summary>
        /// Creates every protocol object and wires its completion handler. If anything throws, the
        /// exception is logged and the remaining objects stay unset, so later calls on them fail
        /// inside their own try blocks.
        /// </summary>
        public ManualMode()
        {
            InitializeComponent();
            try
            {
                // A meter with MeterDigits 3 works in whole units, so multiple is 1. Any other
                // meter reports tenths, so a raw 12345 is shown as 1234.5.
                multiple = Common.Mtd.MeterDigits == 3 ? 1 : 10;

                // The station name selects the device service entry. FunctionType 1 uses
                // SMicroScale01, the 24-tank FunctionType 0 machine uses MMicroScale2412, and
                // every other setup keeps MMicroScale01.
                if (Common.Mtd.FunctionType == 1)
                {
                    StationName = "SMicroScale01";
                }
                else if (Common.Mtd.FunctionType == 0 && Common.Mtd.MachineType == 24)
                {
                    StationName = "MMicroScale2412";
                }

                // Reads the PlatformUp, PlatformDn and ConveyorJogLight bits in one mixed read
                // every second.
                fpReadButtonStatus = new DeviceService.FatekProtocol();
                fpReadButtonStatus.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpReadButtonStatus_ReadMixedDataComplete);

                // Reads the whole block of scale registers in one series read. The handler picks
                // out the pair of registers for the selected tank.
                fpReadRealTimeScaleValue = new DeviceService.FatekProtocol();
                fpReadRealTimeScaleValue.ReadSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpReadRealTimeScaleValue_ReadSeriesDataComplete);

                // The series handler serves the non-24-tank machines. The 24-tank machine adds a
                // mixed-read handler to the same object in Window_Loaded.
                fpReadMaterialWeighing = new DeviceService.FatekProtocol();
                fpReadMaterialWeighing.ReadSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpReadMaterialWeighing_ReadSeriesDataComplete);

                // Used only by the hold-to-run buttons. It has no completion handler.
                fp = new DeviceService.FatekProtocol();

                FpDownLoadSetValue = new DeviceService.FatekProtocol();
                FpDownLoadSetValue.WriteSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteSeriesDataComplete);

                FpDownLoadSpeed2 = new DeviceService.FatekProtocol();
                FpDownLoadSpeed2.WriteSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteSeriesDataComplete);

                FpDownLoadSpeed3 = new DeviceService.FatekProtocol();
                FpDownLoadSpeed3.WriteSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteSeriesDataComplete);

                FpDownLoadInch = new DeviceService.FatekProtocol();
                FpDownLoadInch.WriteSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteSeriesDataComplete);

                FpDownLoadDrop = new DeviceService.FatekProtocol();
                FpDownLoadDrop.WriteSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteSeriesDataComplete);

                FpDownLoadOverproof = new DeviceService.FatekProtocol();
                FpDownLoadOverproof.WriteSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteSeriesDataComplete);

                // On the 24-tank machine every parameter is sent as a mixed write, so the
                // mixed-complete handler is attached as well. The series handlers stay attached
                // but series writes are not issued there.
                if (Common.Mtd.FunctionType == 0 && Common.Mtd.MachineType == 24)
                {
                    FpDownLoadSetValue.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteMixedDataComplete);
                    FpDownLoadSpeed2.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteMixedDataComplete);
                    FpDownLoadSpeed3.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteMixedDataComplete);
                    FpDownLoadInch.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteMixedDataComplete);
                    FpDownLoadDrop.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteMixedDataComplete);
                    FpDownLoadOverproof.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoad_WriteMixedDataComplete);
                }

                // DownLoadComplete uses two OFF objects. The OFF handler then starts metering, and
                // the OFF1 handler only logs, which is how a save during a run avoids restarting
                // metering.
                FpDownLoadCompleteON = new DeviceService.FatekProtocol();
                FpDownLoadCompleteON.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoadCompleteON_WriteMixedDataComplete);

                FpDownLoadCompleteOFF = new DeviceService.FatekProtocol();
                FpDownLoadCompleteOFF.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoadCompleteOFF_WriteMixedDataComplete);

                // OFF1 is chosen by WriteFpDownLoadCompleteOFF when the download came from the
                // save button.
                FpDownLoadCompleteOFF1 = new DeviceService.FatekProtocol();
                FpDownLoadCompleteOFF1.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoadCompleteOFF1_WriteMixedDataComplete);

                FpWeighingON = new DeviceService.FatekProtocol();
                FpWeighingON.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpWeighingON_WriteMixedDataComplete);

                FpWeighingOFF = new DeviceService.FatekProtocol();
                FpWeighingOFF.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpWeighingOFF_WriteMixedDataComplete);

                FpDownLoadBucketNo = new DeviceService.FatekProtocol();
                FpDownLoadBucketNo.WriteSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpDownLoadBucketNoComplete_WriteSeriesDataComplete);

                // Reads the final material weight once measurement has finished. Its handler
                // stores the record.
                fpReadMaterialWeightValue = new DeviceService.FatekProtocol();
                fpReadMaterialWeightValue.ReadSeriesDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpReadMaterialWeightValue_ReadSeriesDataComplete);

                FpStopWeighingON = new DeviceService.FatekProtocol();
                FpStopWeighingON.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpStopWeighingON_WriteMixedDataComplete);

                FpStopWeighingOFF = new DeviceService.FatekProtocol();
                FpStopWeighingOFF.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpStopWeighingOFF_WriteMixedDataComplete);

                FpScaleCheckON = new DeviceService.FatekProtocol();
                FpScaleCheckON.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpScaleCheckON_WriteMixedDataComplete);

                FpScaleCheckOFF = new DeviceService.FatekProtocol();
                FpScaleCheckOFF.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpScaleCheckOFF_WriteMixedDataComplete);

                // Polls the four scale-check handshake bits. Its handler feeds the edge-detecting
                // signal properties.
                FpScaleCheckRealTimeValue = new DeviceService.FatekProtocol();
                FpScaleCheckRealTimeValue.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpScaleCheckRealTimeValue_ReadMixedDataComplete);

                // The handshake answer to the controller is written as ON and OFF through two
                // objects, so each acknowledgement moves the scale check to its next step.
                FpScaleCheckHandshakeONWrite = new DeviceService.FatekProtocol();
                FpScaleCheckHandshakeONWrite.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpScaleCheckHandshakeONWrite_WriteMixedDataComplete);

                FpScaleCheckHandshakeOFFWrite = new DeviceService.FatekProtocol();
                FpScaleCheckHandshakeOFFWrite.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpScaleCheckHandshakeOFFWrite_WriteMixedDataComplete);

                // The scale check reads the scale number and then that scale's weight. Each
                // handler starts the following step.
                FpReadScaleNo = new DeviceService.FatekProtocol();
                FpReadScaleNo.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpReadScaleNo_ReadMixedDataComplete);

                FpReadScaleWeight = new DeviceService.FatekProtocol();
                FpReadScaleWeight.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpReadScaleWeight_ReadMixedDataComplete);
            }
            catch (Exception ex)
            {
                // Logged rather than shown, because the window has not loaded yet.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        #region 窗体的基本操作

        /// <summary>
        /// Resolves the device service and its groups, starts three BackgroundWorker polling loops
        /// and the handshake poll task, derives ScaleNum and clears ScaleCheckRun. Any exception,
        /// such as a group or device missing from the configuration, is shown in a message box and
        /// stops the rest of the setup.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Re-resolves the service for the two special setups. For FunctionType 1 the
                // literal name and StationName agree, so both branches pick the service matching
                // StationName.
                if (Common.Mtd.FunctionType == 1)
                {
                    ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SMicroScale01").FirstOrDefault();
                }
                else if (Common.Mtd.FunctionType == 0 && Common.Mtd.MachineType == 24)
                {
                    ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == StationName).FirstOrDefault();
                }

                // Start, Stop and Save stay disabled until a formula with a bucket number has been
                // chosen.
                btnStartWeighing.IsEnabled = false;
                btnStopWeighing.IsEnabled = false;
                btnSaveParameter.IsEnabled = false;

                // gg must be resolved before ScaleCheckRealTimeValue and before any button handler
                // runs, because all of them pick devices from it.
                gg = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();

                gFormula = ds.listGroups.Where(d => d.Name == "Formula").FirstOrDefault();

                // Only these three bits are polled for the status images. The addresses are
                // collected in the group's device order.
                List<string> listDevicesIO = new List<string>();
                foreach (Device FD in gg.listDevices)
                {
                    if (FD.Title == "PlatformUp" || FD.Title == "PlatformDn" || FD.Title == "ConveyorJogLight")
                        listDevicesIO.Add(FD.IO_Address);
                }
                string[] sDevices = listDevicesIO.ToArray();

                // The first polling loop. Each reply goes to
                // fpReadButtonStatus_ReadMixedDataComplete, and the worker disposes itself when
                // the loop ends.
                BackgroundWorker bw = new BackgroundWorker();
                IsWindowOpened = true;
                bw.DoWork += (send, args) =>
                {
                    while (IsWindowOpened)
                    {
                        // Each loop polls once a second until IsWindowOpened goes false. Replies
                        // are handled on the protocol's callback thread and then marshalled to the
                        // UI.
                        fpReadButtonStatus.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadMixData, sDevices);
                        Thread.Sleep(1000);
                    }
                };
                // The loop ends only when IsWindowOpened becomes false, so this cleanup runs after
                // the window closes.
                bw.RunWorkerCompleted += (send, args) =>
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();

                //读取所有桶称重值 DM2200  46
                gRealTimeWeighing = ds.listGroups.Where(d => d.Name == "RealTimeWeighing").FirstOrDefault();
                // ScaleValue defines the first scale's register and how many registers are polled.
                // The display handler picks two registers per scale out of this block.
                string RealTimeScaleValueAddress = gRealTimeWeighing.listDevices.Where(d => d.Title == "ScaleValue").FirstOrDefault().IO_Address;
                int RealTimeScaleValueLength = gRealTimeWeighing.listDevices.Where(d => d.Title == "ScaleValue").FirstOrDefault().Length;
                // The second loop reads the full scale block once a second for the live scale
                // value display.
                BackgroundWorker bw1 = new BackgroundWorker();
                bw1.DoWork += (send, args) =>
                {
                    while (IsWindowOpened)
                    {
                        fpReadRealTimeScaleValue.ReadSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadSeries, RealTimeScaleValueAddress, RealTimeScaleValueLength);
                        Thread.Sleep(1000);
                    }
                };
                bw1.RunWorkerCompleted += (send, args) =>
                {
                    bw1.Dispose();
                };
                bw1.RunWorkerAsync();

                //计量信号 某桶  44
                string MaterialWeighingAddress = gRealTimeWeighing.listDevices.Where(d => d.Title == "Measurement").FirstOrDefault().IO_Address;
                int MaterialWeighingLength = gRealTimeWeighing.listDevices.Where(d => d.Title == "Measurement").FirstOrDefault().Length;
                // Created before the branch because each machine type attaches a different DoWork.
                // Only one loop is ever started.
                BackgroundWorker bw2 = new BackgroundWorker();
                if (Common.Mtd.FunctionType == 0 && Common.Mtd.MachineType == 24)
                {
                    RealTimeWeighing_Mesurement = ds.listGroups.Where(d => d.Name == "RealTimeWeighing_Mesurement").FirstOrDefault();
                    // On the 24-tank machine only the first 24 measurement devices are polled. Any
                    // more are ignored, and any fewer leave null entries.
                    string[] _strIOAddress = new string[24];
                    int i = 0;
                    foreach (Device RDevice in RealTimeWeighing_Mesurement.listDevices)
                    {
                        if (i < 24)
                        {
                            _strIOAddress[i] = RDevice.IO_Address;
                            i++;
                        }
                    }

                    // Attached here rather than in the constructor, so only the 24-tank machine
                    // receives mixed measurement replies. The loop below sends only mixed reads,
                    // so the series handler stays idle on this machine.
                    fpReadMaterialWeighing.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpReadMaterialWeighing_ReadMixedDataComplete);
                    bw2.DoWork += (send, args) =>
                    {
                        while (IsWindowOpened)
                        {
                            fpReadMaterialWeighing.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadMixData, _strIOAddress);
                            Thread.Sleep(1000);
                        }
                    };
                }
                else
                {
                    bw2.DoWork += (send, args) =>
                    {
                        while (IsWindowOpened)
                        {
                            fpReadMaterialWeighing.ReadSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadSeriesDiscrete, MaterialWeighingAddress, MaterialWeighingLength);
                            Thread.Sleep(1000);
                        }
                    };
                }

                bw2.RunWorkerCompleted += (send, args) =>
                {
                    bw2.Dispose();
                };
                bw2.RunWorkerAsync();

                // Integer division drops a remainder, so with FunctionType 0 a MachineType of 24
                // gives 12.
                if (Common.Mtd.FunctionType == 0)
                {
                    ScaleNum = Common.Mtd.MachineType / 2;
                }
                else
                {
                    ScaleNum = Common.Mtd.MachineType;
                }

                // With LastScaleNoCheck set, the last scale is left out of the check count.
                if (Common.Mtd.LastScaleNoCheck)
                {
                    ScaleNum = ScaleNum - 1;
                }

                // Clears the previous check's rows and result text before the handshake poll can
                // start a new check.
                ListScaleRealWeightNotify.Clear();
                tbCheckResult.Text = "";
                // Must run after gg is assigned, because it looks up the handshake devices there.
                // It starts its own polling task and returns.
                ScaleCheckRealTimeValue();

                //每次窗体打开，自动写0上定位Off
                Task task = new Task(() =>
                {
                    // ScaleCheckRun is cleared on every open, so a pulse left high by an earlier
                    // session does not restart the check.
                    WriteFpScaleCheckOFF();
                });
                // Runs on a pool thread so the OFF write's 3 s acknowledgement wait does not block
                // the window from finishing its load.
                task.Start();

                // Without automatic scale checking configured, the button that opens the automatic
                // check dialog is hidden.
                if (!Common.Mtd.isAutoCheckScale)
                    btnAutoScaleCheckStart.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 键盘按键处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Compares the key's name, so only the Escape key closes. Close goes through
            // Window_Closing, which can still cancel during a run.
            try
            {
                if (e.Key.ToString().ToUpper() == "ESCAPE")
                    Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 手动模式

        #region 读取状态

        /// <summary>
        /// 读取台秤上升位信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fpReadButtonStatus_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Runs on the protocol's reply thread and uses Dispatcher.Invoke, which blocks that
            // thread until the UI has updated the images. A missing device makes the lookup return
            // null, and the exception is logged.
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    Device device = gg.listDevices.Where(p => p.Title == "PlatformUp").FirstOrDefault();
                    // If the reply lacks the PlatformUp address, the image shows down but
                    // IsPlatformUp keeps its previous value.
                    if (pointValue.Keys.Contains(device.IO_Address))
                    {
                        IsPlatformUp = pointValue[device.IO_Address] == "0" ? false : true;

                        imgPlatformState.Source = pointValue[device.IO_Address] == "0" ? new BitmapImage(new System.Uri("/AutoScale;component/Images/PlatDown.png", UriKind.RelativeOrAbsolute)) :
                                                                                     new BitmapImage(new System.Uri("/AutoScale;component/Images/PlatUp.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        imgPlatformState.Source = new BitmapImage(new System.Uri("/AutoScale;component/Images/PlatDown.png", UriKind.RelativeOrAbsolute));
                    }

                    // A 0 value shows the Arrow9w image and any other value shows Arrow9g. A
                    // missing key falls back to Arrow9w.
                    device = gg.listDevices.Where(p => p.Title == "ConveyorJogLight").FirstOrDefault();
                    if (pointValue.Keys.Contains(device.IO_Address))
                    {
                        imgConveyorJogLight.Source = pointValue[device.IO_Address] == "0" ? new BitmapImage(new System.Uri("/AutoScale;component/Images/Arrow9w.png", UriKind.RelativeOrAbsolute)) :
                                                                                         new BitmapImage(new System.Uri("/AutoScale;component/Images/Arrow9g.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        imgConveyorJogLight.Source = new BitmapImage(new System.Uri("/AutoScale;component/Images/Arrow9w.png", UriKind.RelativeOrAbsolute));
                    }
                });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Format);
            }
        }

        /// <summary>
        /// 读取实时称重值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fpReadRealTimeScaleValue_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Reads the selected tank's scale value from the polled block once a second. The
            // device list is searched again on every reply.
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // With no tank selected, the display is cleared and no address is computed.
                    if (string.IsNullOrEmpty(tbTankNo.Text))
                    {
                        tbScaleValue.Text = "";
                    }
                    else
                    {
                        // A tank text shorter than two characters or not numeric makes int.Parse
                        // throw, and the exception is logged each second until a formula is
                        // chosen.
                        string iORealTimeScaleValueAddress = gRealTimeWeighing.listDevices.Where(d => d.Title == "ScaleValue").FirstOrDefault().IO_Address;
                        // The tank number's last two digits map to a scale, two tanks per scale:
                        // tanks 01 and 02 give scale 0, 03 and 04 give scale 1 ((3+1)/2-1 = 1).
                        // When FunctionType is 1 each tank has its own scale, so tank 05 gives
                        // scale 4.
                        int iScaleNo = ((int.Parse(tbTankNo.Text.Substring(tbTankNo.Text.Length - 2)) + 1) / 2 - 1);
                        if (Common.Mtd.FunctionType == 1) iScaleNo = int.Parse(tbTankNo.Text.Substring(tbTankNo.Text.Length - 2)) - 1;

                        // The first three characters of the address are kept as the prefix, and
                        // the numeric part moves two registers per scale, because each scale value
                        // takes two registers. A base of "R0002200" with scale 3 becomes prefix +
                        // (2200 + 6). The prefix must stay exactly three characters or the parse
                        // fails.
                        iORealTimeScaleValueAddress = iORealTimeScaleValueAddress.Substring(0, 3) + (int.Parse(iORealTimeScaleValueAddress.Substring(3)) + 2 * iScaleNo).ToString();
                        if (pointValue.Keys.Contains(iORealTimeScaleValueAddress) && Common.Function.GetIns().Convert16To10(pointValue[iORealTimeScaleValueAddress]) > 0)
                        {
                            // The raw count is divided by multiple (1 for three-digit meters, 10
                            // otherwise), so a raw 12345 shows as 1234.5 on a non-three-digit
                            // meter. A zero or negative count shows "0" instead.
                            tbScaleValue.Text = (decimal.Parse(Common.Function.GetIns().Convert16To10(pointValue[iORealTimeScaleValueAddress]).ToString()) / multiple).ToString();
                        }
                        else
                        {
                            tbScaleValue.Text = "0";
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Format);
            }
        }

        // 手动模式计量是否正常执行 去读取原料实重值
        private bool _MaterialWeighingSignalChange = false;
        /// <summary>
        /// 手动模式计量是否正常执行
        /// </summary>
        private bool MaterialWeighingSignalChange
        {
            get { return _MaterialWeighingSignalChange; }
            set
            {
                // The actions below run only on a real edge. Repeated identical poll results do
                // nothing, and only the 1→0 change (measurement finished) reads the final weight
                // and clears MeteringRun. If this guard is dropped, every poll of 0 re-reads the
                // weight and writes another record.
                if (_MaterialWeighingSignalChange != value)
                {
                    _MaterialWeighingSignalChange = value;
                    if (!value)
                    {
                        // The weight must be read before MeteringRun is cleared. The OFF
                        // acknowledgement resets IsWeighing, and once that happens another run can
                        // start.
                        GetMaterialWeight();
                        WriteFpWeighingOFF();
                    }
                }
            }
        }

        /// <summary>
        /// 读取某桶计量信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fpReadMaterialWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Used on every machine except the 24-tank model. It finds the measurement bit for the
            // selected tank and passes its value through the edge-detecting property.
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Without a selected tank there is nothing to match, and the signal keeps its
                    // last value.
                    if (string.IsNullOrEmpty(tbTankNo.Text))
                    { }
                    else
                    {
                        string iOMaterialWeight = gRealTimeWeighing.listDevices.Where(d => d.Title == "Measurement").FirstOrDefault().IO_Address;
                        // The last two characters of the tank text give the tank number, so "T07"
                        // and "07" both give 7.
                        int iBucketNo = int.Parse(tbTankNo.Text.Substring(tbTankNo.Text.Length - 2));
                        // The measurement bit for tank n is the base M relay plus n-1, padded to
                        // four digits. With a base of M0100, tank 07 reads M0106. This mapping
                        // only works if the base address starts with "M".
                        iOMaterialWeight = "M" + (int.Parse(iOMaterialWeight.Substring(1)) + iBucketNo - 1).ToString().PadLeft(4, '0');

                        // If the polled block does not cover the computed bit, the reply is
                        // ignored and the signal is unchanged.
                        if (pointValue.Keys.Contains(iOMaterialWeight))
                        {
                            MaterialWeighingSignalChange = pointValue[iOMaterialWeight] == "0" ? false : true;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Format);
            }
        }

        /// <summary>
        /// 读取所有桶计量信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fpReadMaterialWeighing_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The 24-tank counterpart of the series handler. The measurement address comes from
            // the device whose Title matches the tank.
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (string.IsNullOrEmpty(tbTankNo.Text))
                    { }
                    else
                    {
                        string iOMaterialWeight = "";
                        // If no Title matches, the address stays empty, no key matches, and the
                        // signal is left unchanged.
                        foreach (Device dd in RealTimeWeighing_Mesurement.listDevices)
                        {
                            // On the 24-tank machine, each measurement device's Title holds a
                            // two-digit tank number. The matching device is found by comparing
                            // Title with the last two digits of the tank box, rather than by
                            // computing the address.
                            if (dd.Title == tbTankNo.Text.Substring(tbTankNo.Text.Length - 2))
                            {
                                iOMaterialWeight = dd.IO_Address;
                            }
                        }
                        // Every key is compared, so if the reply somehow held the address twice
                        // the later value would win.
                        foreach (var vv in pointValue)
                        {
                            if (vv.Key == iOMaterialWeight)
                            {
                                MaterialWeighingSignalChange = vv.Value == "0" ? false : true;
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Format);
            }
        }
        #endregion

        #region 手动操作

        /// <summary>
        /// 按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlatformUpDown_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Sets PlatformUpDown to 1 while the left button is held. The paired mouse-up handler
            // writes 0, so the platform moves only for as long as the button is pressed.
            try
            {
                Device device = gg.listDevices.Where(p => p.Title == "PlatformUpDown").FirstOrDefault();
                fp.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { device.IO_Address, "1" } });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Format);
            }
        }

        /// <summary>
        /// 抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlatformUpDown_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Releases the PlatformUpDown bit. No acknowledgement is awaited, so a lost write
            // leaves the bit as it was.
            try
            {
                Device device = gg.listDevices.Where(p => p.Title == "PlatformUpDown").FirstOrDefault();
                fp.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { device.IO_Address, "0" } });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Format);
            }
        }

        /// <summary>
        /// 寸动按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConveyorJog_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Holds ConveyorJog at 1 while pressed. ConveyorJogLight in the status poll shows the
            // resulting state.
            try
            {
                Device device = gg.listDevices.Where(p => p.Title == "ConveyorJog").FirstOrDefault();
                fp.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { device.IO_Address, "1" } });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Format);
            }
        }

        /// <summary>
        /// 寸动抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConveyorJog_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clears ConveyorJog when the button is released, with the same write-once behaviour
            // as the platform button.
            try
            {
                Device device = gg.listDevices.Where(p => p.Title == "ConveyorJog").FirstOrDefault();
                fp.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { device.IO_Address, "0" } });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Format);
            }
        }
        #endregion

        #region 选取配方，保存配方数据

        /// <summary>
        /// 选取配方
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChooseFormula_Click(object sender, RoutedEventArgs e)
        {
            // A formula cannot be changed while a run is active.
            if (IsWeighing)
            {
                MessageBox.Show(Application.Current.FindResource("A0054").ToString());
                return;
            }

            // The callback fills the boxes from the chosen formula. MeterDigits 3 shows whole
            // numbers (N0), other meters show one decimal (N1), and the speed boxes have their
            // group separator removed.
            frm_ManualChooseFormula frmcf = new frm_ManualChooseFormula();
            frmcf.FormulaChoosed += (FormulaEntryParamModel fe) =>
            {
                fepm = fe;
                tbFormulaCode.Text = fe.FormulaCode;
                tbTankNo.Text = fe.BucketNo;
                tbMaterialNo.Text = fe.MaterialNo;

                // The N0 and N1 formats insert the culture's group separator, so the target, jog,
                // free-fall and tolerance boxes can hold text such as 1,234.5.
                if (Common.Mtd.MeterDigits == 3)
                {
                    tbSettingValue.Text = string.Format("{0:N0}", fe.MaterialWeight);
                    tbSpeed2.Text = string.Format("{0:N0}", fe.Speed2).Replace(",", "");
                    tbSpeed3.Text = string.Format("{0:N0}", fe.Speed3).Replace(",", "");
                    tbJog.Text = string.Format("{0:N0}", fe.Inching);
                    tbFreeFall.Text = string.Format("{0:N0}", fe.DropDiff);
                    tbTolerance.Text = string.Format("{0:N0}", fe.Tolerance);
                }
                else
                {
                    tbSettingValue.Text = string.Format("{0:N1}", fe.MaterialWeight);
                    tbSpeed2.Text = string.Format("{0:N1}", fe.Speed2).Replace(",", "");
                    tbSpeed3.Text = string.Format("{0:N1}", fe.Speed3).Replace(",", "");
                    tbJog.Text = string.Format("{0:N1}", fe.Inching);
                    tbFreeFall.Text = string.Format("{0:N1}", fe.DropDiff);
                    tbTolerance.Text = string.Format("{0:N1}", fe.Tolerance);
                }

                // Tag holds the scale number for the tank, two tanks per scale: tank 05 gives
                // ceil(5/2) = 3. An empty bucket number gives "0".
                tbTankNo.Tag = string.IsNullOrEmpty(fe.BucketNo) ? "0" : Math.Ceiling((decimal.Parse(fe.BucketNo.Substring(fe.BucketNo.Length - 2)) / 2)).ToString();
                // A new formula clears the previous run's actual weight.
                tbActualValue.Text = "";
            };
            frmcf.ShowDialog();
            // The buttons are enabled only after the dialog closes, and only if a formula with a
            // bucket number was picked. fepm keeps the last choice when the dialog is cancelled.
            if (!string.IsNullOrEmpty(fepm.BucketNo))
            {
                btnSaveParameter.IsEnabled = true;
                btnStartWeighing.IsEnabled = true;
            }
        }

        /// <summary>
        /// Tells the DownLoadComplete ON handler whether the download came from the save button.
        /// True routes the OFF write through OFF1, which does not start metering. Start sets it
        /// back to false.
        /// </summary>
        private bool IsSave = false;

        /// <summary>
        /// 保存配方数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveParameter_Click(object sender, RoutedEventArgs e)
        {
            // IsSave is set before validation, so a save rejected by validation still leaves the
            // flag set until the next Start clears it.
            try
            {
                IsSave = true;
                Common.Mtd mtd = new Common.Mtd();

                // Each box must pass Common.Mtd.isFloat. The first box that fails is selected and
                // focused, and the handler returns without a message.
                if (!mtd.isFloat(tbSpeed2.Text.Trim()))
                {
                    tbSpeed2.SelectAll();
                    tbSpeed2.Focus();
                    return;
                }
                if (!mtd.isFloat(tbSpeed3.Text.Trim()))
                {
                    tbSpeed3.SelectAll();
                    tbSpeed3.Focus();
                    return;
                }
                if (!mtd.isFloat(tbJog.Text.Trim()))
                {
                    tbJog.SelectAll();
                    tbJog.Focus();
                    return;
                }
                if (!mtd.isFloat(tbFreeFall.Text.Trim()))
                {
                    tbFreeFall.SelectAll();
                    tbFreeFall.Focus();
                    return;
                }
                if (!mtd.isFloat(tbTolerance.Text.Trim()))
                {
                    tbTolerance.SelectAll();
                    tbTolerance.Focus();
                    return;
                }

                // The boxes are entered in display units, rounded to one decimal place and stored
                // divided by 1000. For example, 250.0 is stored as 0.25.
                fepm.Speed2 = Math.Round(decimal.Parse(tbSpeed2.Text.Trim()), 1) / 1000;
                fepm.Speed3 = Math.Round(decimal.Parse(tbSpeed3.Text.Trim()), 1) / 1000;
                fepm.Inching = Math.Round(decimal.Parse(tbJog.Text.Trim()), 1) / 1000;
                fepm.DropDiff = Math.Round(decimal.Parse(tbFreeFall.Text.Trim()), 1) / 1000;
                fepm.Tolerance = Math.Round(decimal.Parse(tbTolerance.Text.Trim()), 1) / 1000;

                // The saved parameters are the scaled values just written to fepm. The target
                // weight box is not part of this save.
                BLL.Forms.B_Formula bllf = new BLL.Forms.B_Formula();
                bllf.SaveFormulaParameterForManualMode(this.fepm);
                // Saving during a run also sends the changed values to the controller. The
                // "btnSaveParameter" marker added to listFormulas makes the completion handler
                // show the saved message.
                if (IsWeighing)
                {
                    //写入配方和启动称重
                    WriteFormulaDetail("btnSaveParameter");
                }
                else
                {
                    MessageBox.Show(Application.Current.FindResource("A0059") != null ? Application.Current.FindResource("A0059").ToString() : "保存成功");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 开始称重，停止称重
        /// <summary>
        /// 开始称重
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStartWeighing_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order: no scale check in progress, no run active, platform up,
            // enough on the scale, then every parameter box numeric. Each failure shows its
            // resource message or focuses the box and returns before anything is written.
            try
            {
                IsSave = false;
                Common.Mtd mtd = new Common.Mtd();
                // A scale check and a weighing run share the same controller bits, so the two
                // cannot overlap.
                if (IsScaleChecking)
                {
                    MessageBox.Show(Application.Current.FindResource("A0058").ToString());
                    return;
                }

                if (IsWeighing)
                {
                    MessageBox.Show(Application.Current.FindResource("A0054").ToString());
                    return;
                }

                // IsPlatformUp reflects the last status poll, so a platform raised less than a
                // second ago may still be rejected.
                if (!IsPlatformUp)
                {
                    MessageBox.Show(Application.Current.FindResource("A0053").ToString());
                    return;
                }
                // A scale reading under 1000 blocks the start. This value is the display value
                // after division by multiple.
                if (string.IsNullOrEmpty(tbScaleValue.Text) || decimal.Parse(tbScaleValue.Text) < 1000)
                {
                    MessageBox.Show(Application.Current.FindResource("A0055").ToString());
                    return;
                }

                // The target weight box is not checked here, so a non-numeric target fails later
                // inside WriteFormulaDetail, where the exception is logged and no formula is sent.
                if (!mtd.isFloat(tbSpeed2.Text.Trim()))
                {
                    tbSpeed2.SelectAll();
                    tbSpeed2.Focus();
                    return;
                }
                if (!mtd.isFloat(tbSpeed3.Text.Trim()))
                {
                    tbSpeed3.SelectAll();
                    tbSpeed3.Focus();
                    return;
                }
                if (!mtd.isFloat(tbJog.Text.Trim()))
                {
                    tbJog.SelectAll();
                    tbJog.Focus();
                    return;
                }
                if (!mtd.isFloat(tbFreeFall.Text.Trim()))
                {
                    tbFreeFall.SelectAll();
                    tbFreeFall.Focus();
                    return;
                }
                if (!mtd.isFloat(tbTolerance.Text.Trim()))
                {
                    tbTolerance.SelectAll();
                    tbTolerance.Focus();
                    return;
                }
                tbActualValue.Text = "";
                // IsWeighing is set before any write is sent, so Choose, Save and Close all see
                // the run as active while the handshake chain is still in progress.
                IsWeighing = true;
                // Clearing IsStopClick lets the download chain and its retries run again after an
                // earlier stop.
                IsStopClick = false;
                // The chain starts on the UI thread. WriteFpDownLoadBucketNoComplete waits up to 3
                // s for its acknowledgement before this handler returns, and every later step is
                // started from completion handlers.
                btnChooseFormula.IsEnabled = false;
                btnStartWeighing.IsEnabled = false;
                btnStopWeighing.IsEnabled = true;

                //写入桶号
                WriteFpDownLoadBucketNoComplete();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 写入配方
        /// </summary>
        /// <param name="strSource">执行源头</param>
        private void WriteFormulaDetail(string strSource = null)
        {
            // A stop click breaks the chain here. Retries that are already queued also return
            // without writing.
            if (IsStopClick)
                return;

            // Called from the bucket-number handler, from a retry worker, or from the save button
            // during a run. Every call rebuilds all values from the text boxes, so edits made
            // between retries are picked up.
            try
            {
                // isFormula stays false until every address in listFormulas has been acknowledged.
                // The 3 s wait loop below polls this flag.
                isFormula = false;
                // The write calls are sent while this lock is held, so an acknowledgement that
                // arrives early waits in its handler until every tracking entry, including the
                // marker, has been added. Without that, a fast reply could find the list half
                // built and report the download complete.
                lock (listFormulas)
                {
                // Both lists are emptied, so a retry never counts acknowledgements from an earlier
                // attempt.
                listFormulaDetails.Clear();
                listFormulas.Clear();
                if (Common.Mtd.FunctionType == 0 && Common.Mtd.MachineType == 24)
                {
                    #region 2412

                    // The 24-tank controller takes each value as a separate register write. All 24
                    // slots are sent every time, with zeros for every tank except the selected
                    // one.
                    for (int i = 0; i < 24; i++)
                    {
                        // The 24 zero slots make every other tank's set values zero on the
                        // controller, whatever they held before.
                        listFormulaDetails.Add(new FormulaEntryParamModel
                        {
                            MaterialWeight = 0,
                            Speed2 = 0,
                            Speed3 = 0,
                            Inching = 0,
                            DropDiff = 0,
                            Tolerance = 0
                        });
                    }

                    // The default is kept only if the Dispatcher call throws before assigning,
                    // which also ends the method through the catch below.
                    int iTankNo = 1;
                    // This method usually runs on a reply or worker thread, so the text boxes are
                    // read through the Dispatcher. Invoke waits until the values have been
                    // computed.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        iTankNo = int.Parse(tbTankNo.Text.Substring(tbTankNo.Text.Length - 2));
                        // Values are scaled into controller counts by multiple and floored. The
                        // speed, jog and free-fall settings become switch points below the target:
                        // with a target of 1000 and Speed2 of 50 (multiple 1), 950 is sent.
                        // Tolerance is sent as target plus tolerance, so 1000 + 5 gives 1005.
                        decimal dM = Math.Floor(decimal.Parse(tbSettingValue.Text.Trim()) * multiple);
                        // iTankNo-1 must fall within 0..23. A tank number of 00 or above 24
                        // throws, and the catch below swallows the error, so nothing is
                        // downloaded.
                        listFormulaDetails[iTankNo - 1].BucketNo = tbTankNo.Text;
                        listFormulaDetails[iTankNo - 1].MaterialWeight = dM;
                        listFormulaDetails[iTankNo - 1].Speed2 = dM - Math.Floor(decimal.Parse(tbSpeed2.Text.Trim()) * multiple);
                        listFormulaDetails[iTankNo - 1].Speed3 = dM - Math.Floor(decimal.Parse(tbSpeed3.Text.Trim()) * multiple);
                        listFormulaDetails[iTankNo - 1].Inching = dM - Math.Floor(decimal.Parse(tbJog.Text.Trim()) * multiple);
                        listFormulaDetails[iTankNo - 1].DropDiff = dM - Math.Floor(decimal.Parse(tbFreeFall.Text.Trim()) * multiple);
                        listFormulaDetails[iTankNo - 1].Tolerance = Math.Floor(decimal.Parse(tbTolerance.Text.Trim()) * multiple) + dM;
                    }));

                    //Formula_SetValue  下载设定值 //48
                    listFormulas.Clear();
                    string[,] sI48 = new string[24, 2];
                    // The groups are found by name. If one is missing, gF48 is null, the foreach
                    // throws, and the catch logs it after the earlier writes have already been
                    // sent.
                    Group gF48 = ds.listGroups.Where(n => n.Name == "Formula_SetValue").FirstOrDefault();
                    int ik = 0;
                    foreach (Device di in gF48.listDevices)
                    {
                        // Device Title is the tank number as an integer. Only the device whose
                        // title equals the selected tank gets the real value.
                        string value48 = iTankNo == int.Parse(di.Title) ? listFormulaDetails[iTankNo - 1].MaterialWeight.ToString() : "0";
                        // The slot index comes from Title, not from list order, so devices may be
                        // configured in any order. Two devices with the same Title write to the
                        // same slot and leave another slot null.
                        sI48[int.Parse(di.Title) - 1, 0] = di.IO_Address;
                        // int.Parse needs a whole number. The decimal has already been floored, so
                        // its text has no fraction, but a negative switch point (setting larger
                        // than the target) is still sent as it is.
                        sI48[int.Parse(di.Title) - 1, 1] = Common.Function.GetIns().Convert10To16(int.Parse(value48), 8);
                        // Only the first device of each group is tracked. The mixed-write
                        // acknowledgement is matched by whether its first key contains this
                        // address, so one entry stands for the whole 24-register write.
                        if (ik == 0)
                        {
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = di.IO_Address,
                                ISWeighing = false
                            });
                        }
                        ik++;
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(StationName + " 手动模式 下载配方【设定值】 " + di.IO_Address + "  值" + value48 + "   Send");
                        Common.Log.GetIns().WriteReadmeLog(arrLog);
                    }
                    // One mixed write carries all 24 addresses. Its reply is matched to the
                    // tracking entry added for the group's first device.
                    FpDownLoadSetValue.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, sI48);

                    //Formula_Speed2  下载二段速 //50
                    sI48 = new string[24, 2];
                    // The same 24-slot pattern as the set-value block, carrying each tank's
                    // second-speed switch point.
                    Group gF50 = ds.listGroups.Where(n => n.Name == "Formula_Speed2").FirstOrDefault();
                    ik = 0;
                    foreach (Device di in gF50.listDevices)
                    {
                        string value50 = iTankNo == int.Parse(di.Title) ? listFormulaDetails[iTankNo - 1].Speed2.ToString() : "0";
                        sI48[int.Parse(di.Title) - 1, 0] = di.IO_Address;
                        sI48[int.Parse(di.Title) - 1, 1] = Common.Function.GetIns().Convert10To16(int.Parse(value50), 8);
                        if (ik == 0)
                        {
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = di.IO_Address,
                                ISWeighing = false
                            });
                        }

                        ik++;
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(StationName + " 下载配方【二段速】 " + di.IO_Address + "  值" + value50 + "   Send");
                        Common.Log.GetIns().WriteReadmeLog(arrLog);
                    }
                    // Its acknowledgement marks the Speed2 tracking entry. The next group is built
                    // and sent without waiting for it.
                    FpDownLoadSpeed2.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, sI48);

                    //Formula_Speed3  下载三段速 //U54
                    sI48 = new string[24, 2];
                    // Third-speed switch points, built and tracked the same way.
                    Group gF54 = ds.listGroups.Where(n => n.Name == "Formula_Speed3").FirstOrDefault();
                    ik = 0;
                    foreach (Device di in gF54.listDevices)
                    {
                        string value54 = iTankNo == int.Parse(di.Title) ? listFormulaDetails[iTankNo - 1].Speed3.ToString() : "0";

                        sI48[int.Parse(di.Title) - 1, 0] = di.IO_Address;
                        sI48[int.Parse(di.Title) - 1, 1] = Common.Function.GetIns().Convert10To16(int.Parse(value54), 8);
                        if (ik == 0)
                        {
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = di.IO_Address,
                                ISWeighing = false
                            });
                        }
                        ik++;
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(StationName + " 下载配方【三段速】 " + di.IO_Address + "  值" + value54 + "   Send");
                        Common.Log.GetIns().WriteReadmeLog(arrLog);
                    }
                    FpDownLoadSpeed3.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, sI48);

                    //Formula_Inch  下载寸动 //U60
                    sI48 = new string[24, 2];
                    // Jog switch points.
                    Group gF60 = ds.listGroups.Where(n => n.Name == "Formula_Inch").FirstOrDefault();
                    ik = 0;
                    foreach (Device di in gF60.listDevices)
                    {
                        string value60 = iTankNo == int.Parse(di.Title) ? listFormulaDetails[iTankNo - 1].Inching.ToString() : "0";
                        sI48[int.Parse(di.Title) - 1, 0] = di.IO_Address;
                        sI48[int.Parse(di.Title) - 1, 1] = Common.Function.GetIns().Convert10To16(int.Parse(value60), 8);
                        if (ik == 0)
                        {
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = di.IO_Address,
                                ISWeighing = false
                            });
                        }
                        ik++;
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(StationName + " 下载配方【寸动】 " + di.IO_Address + "  值" + value60 + "   Send");
                        Common.Log.GetIns().WriteReadmeLog(arrLog);
                    }
                    FpDownLoadInch.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, sI48);

                    //Formula_Drop  下载落差 //U62
                    sI48 = new string[24, 2];
                    // Free-fall switch points.
                    Group gF62 = ds.listGroups.Where(n => n.Name == "Formula_Drop").FirstOrDefault();
                    ik = 0;
                    foreach (Device di in gF62.listDevices)
                    {
                        string value62 = iTankNo == int.Parse(di.Title) ? listFormulaDetails[iTankNo - 1].DropDiff.ToString() : "0";
                        sI48[int.Parse(di.Title) - 1, 0] = di.IO_Address;
                        sI48[int.Parse(di.Title) - 1, 1] = Common.Function.GetIns().Convert10To16(int.Parse(value62), 8);
                        if (ik == 0)
                        {
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = di.IO_Address,
                                ISWeighing = false
                            });
                        }
                        ik++;
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(StationName + " 下载配方【落差】 " + di.IO_Address + "  值" + value62 + "   Send");
                        Common.Log.GetIns().WriteReadmeLog(arrLog);
                    }
                    FpDownLoadDrop.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, sI48);

                    //Formula_Overproof  下载超差 //U66
                    sI48 = new string[24, 2];
                    // The upper weight limit, that is target plus tolerance, for each tank.
                    Group gF66 = ds.listGroups.Where(n => n.Name == "Formula_Overproof").FirstOrDefault();
                    ik = 0;
                    foreach (Device di in gF66.listDevices)
                    {
                        string value66 = iTankNo == int.Parse(di.Title) ? listFormulaDetails[iTankNo - 1].Tolerance.ToString() : "0";
                        sI48[int.Parse(di.Title) - 1, 0] = di.IO_Address;
                        sI48[int.Parse(di.Title) - 1, 1] = Common.Function.GetIns().Convert10To16(int.Parse(value66), 8);
                        if (ik == 0)
                        {
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = di.IO_Address,
                                ISWeighing = false
                            });
                        }
                        ik++;
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(StationName + " 下载配方【超差】 " + di.IO_Address + "  值" + value66 + "   Send");
                        Common.Log.GetIns().WriteReadmeLog(arrLog);
                    }
                    FpDownLoadOverproof.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, sI48);

                    #endregion
                }
                else
                {
                    // Other machines keep all parameters in the Formula group, one device per
                    // parameter. Each is written as a single series from its start address.
                    Group formula = ds.listGroups.Where(d => d.Name == "Formula").FirstOrDefault();
                    // The first device's Length sets how many slots are sent for every parameter,
                    // so all parameter blocks are assumed to be the same length.
                    Device device = formula.listDevices.FirstOrDefault();
                    // On other machines the Formula group's first device gives the slot count.
                    // Each parameter is written as one series starting at its device's address, so
                    // the tank's value lands at offset tank-1.
                    for (int i = 0; i < device.Length; i++)
                    {
                        listFormulaDetails.Add(new FormulaEntryParamModel
                        {
                            MaterialWeight = 0,
                            Speed2 = 0,
                            Speed3 = 0,
                            Inching = 0,
                            DropDiff = 0,
                            Tolerance = 0
                        });
                    }

                    // The same scaling and switch-point formulas as the 24-tank branch, applied to
                    // listFormulaDetails.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // A tank number of zero or above the slot count makes the index throw. The
                        // exception is logged, and no write has been sent yet in this branch.
                        int itankNo = int.Parse(tbTankNo.Text.Substring(tbTankNo.Text.Length - 2));
                        decimal dM = Math.Floor(decimal.Parse(tbSettingValue.Text.Trim()) * multiple);
                        listFormulaDetails[itankNo - 1].BucketNo = tbTankNo.Text;
                        listFormulaDetails[itankNo - 1].MaterialWeight = dM;
                        listFormulaDetails[itankNo - 1].Speed2 = dM - Math.Floor(decimal.Parse(tbSpeed2.Text.Trim()) * multiple);
                        listFormulaDetails[itankNo - 1].Speed3 = dM - Math.Floor(decimal.Parse(tbSpeed3.Text.Trim()) * multiple);
                        listFormulaDetails[itankNo - 1].Inching = dM - Math.Floor(decimal.Parse(tbJog.Text.Trim()) * multiple);
                        listFormulaDetails[itankNo - 1].DropDiff = dM - Math.Floor(decimal.Parse(tbFreeFall.Text.Trim()) * multiple);
                        listFormulaDetails[itankNo - 1].Tolerance = Math.Floor(decimal.Parse(tbTolerance.Text.Trim()) * multiple) + dM;
                    }));
                    // Devices are handled in configuration order. A Title other than the six below
                    // gets no write and no tracking entry.
                    foreach (Device d in formula.listDevices)
                    {
                        switch (d.Title)
                        {

                            case "SetValue":
                                // Every slot's value is sent, zeros included, so the series
                                // rewrites the whole block from the start address.
                                string[] setValue = listFormulaDetails.Select(FM => FM.MaterialWeight.ToString()).ToArray();
                                // Each value becomes an 8-digit hex word, the same width used on
                                // the 24-tank machine.
                                FpDownLoadSetValue.WriteSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteSeries, d.IO_Address, setValue.Select(v => Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                                ArrayList l48 = new ArrayList();
                                l48.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "    " + setValue.Length.ToString() + "  值" + string.Join(",", setValue) + "   Send");
                                Common.Log.GetIns().WriteReadmeLog(l48);
                                // The entry is keyed by the series start address, which is what
                                // the series handler compares with the reply's first key.
                                listFormulas.Add(new WeighingModel
                                {
                                    IO_Address = d.IO_Address,
                                    ISWeighing = false
                                });
                                break;
                            case "Speed2":
                                string[] speed2 = listFormulaDetails.Select(FM => FM.Speed2.ToString()).ToArray();
                                FpDownLoadSpeed2.WriteSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteSeries, d.IO_Address, speed2.Select(v => Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                                ArrayList l50 = new ArrayList();
                                l50.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "    " + speed2.Length.ToString() + "  值" + string.Join(",", speed2) + "   Send");
                                Common.Log.GetIns().WriteReadmeLog(l50);
                                listFormulas.Add(new WeighingModel
                                {
                                    IO_Address = d.IO_Address,
                                    ISWeighing = false
                                });
                                break;
                            case "Speed3":
                                string[] speed3 = listFormulaDetails.Select(FM => FM.Speed3.ToString()).ToArray();
                                FpDownLoadSpeed3.WriteSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteSeries, d.IO_Address, speed3.Select(v => Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                                ArrayList l54 = new ArrayList();
                                l54.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "    " + speed3.Length.ToString() + "  值" + string.Join(",", speed3) + "   Send");
                                Common.Log.GetIns().WriteReadmeLog(l54);
                                listFormulas.Add(new WeighingModel
                                {
                                    IO_Address = d.IO_Address,
                                    ISWeighing = false
                                });
                                break;
                            case "Inch":
                                string[] inch = listFormulaDetails.Select(FM => FM.Inching.ToString()).ToArray();
                                FpDownLoadInch.WriteSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteSeries, d.IO_Address, inch.Select(v => Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                                ArrayList l60 = new ArrayList();
                                l60.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "    " + inch.Length.ToString() + "  值" + string.Join(",", inch) + "   Send");
                                Common.Log.GetIns().WriteReadmeLog(l60);
                                listFormulas.Add(new WeighingModel
                                {
                                    IO_Address = d.IO_Address,
                                    ISWeighing = false
                                });
                                break;
                            case "Drop":
                                string[] drop = listFormulaDetails.Select(FM => FM.DropDiff.ToString()).ToArray();
                                FpDownLoadDrop.WriteSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteSeries, d.IO_Address, drop.Select(v => Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                                ArrayList l62 = new ArrayList();
                                l62.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "    " + drop.Length.ToString() + "  值" + string.Join(",", drop) + "   Send");
                                Common.Log.GetIns().WriteReadmeLog(l62);
                                listFormulas.Add(new WeighingModel
                                {
                                    IO_Address = d.IO_Address,
                                    ISWeighing = false
                                });
                                break;
                            case "Overproof":
                                string[] tolerance = listFormulaDetails.Select(FM => FM.Tolerance.ToString()).ToArray();
                                FpDownLoadOverproof.WriteSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteSeries, d.IO_Address, tolerance.Select(v => Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                                ArrayList l66 = new ArrayList();
                                l66.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "    " + tolerance.Length.ToString() + "  值" + string.Join(",", tolerance) + "   Send");
                                Common.Log.GetIns().WriteReadmeLog(l66);
                                listFormulas.Add(new WeighingModel
                                {
                                    IO_Address = d.IO_Address,
                                    ISWeighing = false
                                });
                                break;
                        }
                    }
                }

                // This extra entry is already marked done. It only carries the source name, so the
                // completion handler can tell a save-triggered download apart from a normal one.
                // Its address is null for a normal run.
                listFormulas.Add(new WeighingModel
                {
                    IO_Address = strSource,
                    ISWeighing = true
                });
                }

                //等待一段时间
                Task task1 = new Task(() =>
                {
                    // This waits up to 3 s (30 × 100 ms) for the acknowledgements. If none arrive,
                    // the whole download is resent on a new worker, so retries repeat every 3 s
                    // for as long as the window is open and no stop has been clicked.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isFormula || IsStopClick || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                // The wait runs on a pool task, but Wait blocks the calling thread, often a reply
                // thread, for up to 3 s.
                task1.Start();
                task1.Wait();

                //配方没有下载成功
                if (!isFormula && !IsStopClick && IsWindowOpened)
                {
                    // The retry runs on a fresh worker, so the current call returns and retries do
                    // not pile up on one stack. Each retry sends everything again.
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFormulaDetail();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Shared by all six series downloads. It logs the reply, marks the matching entry, and
        /// starts the DownLoadComplete ON step once nothing is left unacknowledged.
        /// </summary>
        private void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The log keeps one line per returned key and value. The same list gets a
                // completion line appended later.
                ArrayList l65 = new ArrayList();
                //写入配方，设置回应值
                foreach (string oo in pointValue.Keys)
                {
                    l65.Add(StationName + "  " + oo + " " + pointValue[oo]);
                }
                Common.Log.GetIns().WriteReadmeLog(l65);
                // A series acknowledgement is matched by its first key equalling the start
                // address. Replies whose first key is a different register mark nothing as done.
                bool allAcked;
                bool fromSave;
                lock (listFormulas)
                {
                    // Keys.First() throws on an empty reply, and the exception is logged without
                    // marking anything.
                    WeighingModel wwa = listFormulas.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                    if (wwa != null)
                    {
                        wwa.ISWeighing = true;
                    }
                    allAcked = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                    fromSave = listFormulas.Where(w => w.IO_Address == "btnSaveParameter").Count() > 0;
                }
                // Once every tracked address has been acknowledged, the chain moves on to
                // DownLoadComplete ON. Because isFormula is also set, the wait loop does not send
                // a retry.
                if (allAcked)
                {
                    // Setting isFormula before the ON write lets the download's wait loop end as a
                    // success instead of resending.
                    isFormula = true;
                    l65.Add("手动模式配方下载完成 ");
                    Common.Log.GetIns().WriteReadmeLog(l65, Common.Log.LogType.DBug);
                    if (!IsStopClick)
                        WriteFpDownLoadCompleteON();

                    // The save message is shown on the reply thread after the ON write, and its
                    // wait, have already run.
                    if (fromSave)
                    {
                        MessageBox.Show(Application.Current.FindResource("A0059") != null ? Application.Current.FindResource("A0059").ToString() : "保存成功");
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// The 24-tank version of the download acknowledgement. It has no save-message branch, and
        /// the marker entry counts only as already done.
        /// </summary>
        private void FpDownLoad_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                ArrayList l65 = new ArrayList();
                //写入配方，设置回应值
                foreach (string oo in pointValue.Keys)
                {
                    l65.Add(StationName + "  " + oo + " " + pointValue[oo]);
                }
                Common.Log.GetIns().WriteReadmeLog(l65);
                // A mixed write answers with many keys. The entry whose address appears in the
                // first key is marked done; a plain Contains is used, so a shorter address can
                // also match a longer key.
                bool allAcked;
                lock (listFormulas)
                {
                    WeighingModel wwa = listFormulas.Where(ia => pointValue.Keys.First().Contains(ia.IO_Address)).FirstOrDefault();
                    if (wwa != null)
                    {
                        wwa.ISWeighing = true;
                    }
                    allAcked = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }
                // Completion leads to the same DownLoadComplete ON step as on the series path.
                if (allAcked)
                {
                    isFormula = true;
                    l65.Add("手动模式配方下载完成 ");
                    Common.Log.GetIns().WriteReadmeLog(l65, Common.Log.LogType.DBug);
                    if (!IsStopClick)
                        WriteFpDownLoadCompleteON();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }
        #endregion

        /// <summary>
        /// First step of a run: sends the selected tank number to the BucketNo register and retries
        /// every 3 s until the reply handler sets the flag.
        /// </summary>
        private void WriteFpDownLoadBucketNoComplete()
        {
            try
            {
                // Cleared before sending, so only a reply to this write can end the wait as a
                // success.
                isDownLoadBucketNoComplete = false;
                string sTankNo = "";
                // Start calls this on the UI thread, and retries call it from workers.
                // Dispatcher.Invoke works from both, running inline when already on the UI thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    sTankNo = tbTankNo.Text.Substring(tbTankNo.Text.Length - 2);
                }));
                // The two-digit tank suffix is sent as a number, so "07" is sent as 7, in a
                // four-digit hex word.
                string[] Value = { int.Parse(sTankNo).ToString() };
                #region
                // The register comes from the ManualMode group. If it is not configured, the
                // lookup gives null and the call is logged as an error with no retry.
                Device bucketNoDevice = gg.listDevices.Where(t => t.Title == "BucketNo").FirstOrDefault();
                // A single 4-digit hex word is written, where formula values use 8 digits.
                FpDownLoadBucketNo.WriteSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteSeries, bucketNoDevice.IO_Address, Value.Select(v => Common.Function.GetIns().Convert10To16(int.Parse(v), 4)).ToArray());
                #endregion

                // The wait also ends early on a stop or on closing. In those cases the final check
                // below returns without retrying.
                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isDownLoadBucketNoComplete || IsStopClick || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                //写入没有成功
                if (!isDownLoadBucketNoComplete && !IsStopClick && IsWindowOpened)
                {
                    // A timed-out write is resent whole, including a fresh read of the tank box.
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpDownLoadBucketNoComplete();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Marks the bucket number as written and, unless stopped, runs the whole formula download
        /// on this reply thread.
        /// </summary>
        private void FpDownLoadBucketNoComplete_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Acknowledging the bucket number immediately starts the formula download. The
                // download runs on the callback's thread, and its 3 s wait blocks that thread.
                isDownLoadBucketNoComplete = true;
                ArrayList l64 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    // Each returned value is logged as a decimal.
                    l64.Add(StationName + "  " + oo + " 写入桶号值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l64);

                l64.Add("手动模式桶号写入完成 ");
                Common.Log.GetIns().WriteReadmeLog(l64, Common.Log.LogType.DBug);

                //继续写入配方
                if (!IsStopClick)
                    WriteFormulaDetail();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Raises DownLoadComplete after every formula value has been acknowledged. The
        /// acknowledgement handler holds it for 3 s and then clears it.
        /// </summary>
        private void WriteFpDownLoadCompleteON()
        {
            try
            {
                // Cleared before the write, so a late reply from an earlier attempt can still set
                // it and end this wait early.
                isDownLoadCompleteON = false;
                #region
                Device d23 = gg.listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                // Writes 1 to the DownLoadComplete bit through the ON object, whose handler
                // schedules the OFF write.
                FpDownLoadCompleteON.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { d23.IO_Address, "1" } });
                #endregion
                // The wait ends on the acknowledgement, a stop or closing. Only a timeout with
                // none of these resends ON.
                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isDownLoadCompleteON || IsStopClick || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                //写入没有成功
                if (!isDownLoadCompleteON && !IsStopClick && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpDownLoadCompleteON();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Runs on the reply thread and blocks it for 3 s before clearing the bit, so the bit stays
        /// high for at least that long.
        /// </summary>
        private void FpDownLoadCompleteON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Setting the flag first ends the ON write's wait before the 3 s hold begins, so
                // the ON write is not resent.
                isDownLoadCompleteON = true;
                ArrayList l64 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l64.Add(StationName + "  " + oo + " ON 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l64);
                l64.Add("手动模式配方下载完成信号 ON ");
                Common.Log.GetIns().WriteReadmeLog(l64, Common.Log.LogType.DBug);
                //等待三秒后，把下载完成信号置零

                System.Threading.Thread.Sleep(3000);

                // After a save the OFF write goes through FpDownLoadCompleteOFF1, whose handler
                // does not start metering. After a Start it goes through FpDownLoadCompleteOFF,
                // whose handler writes MeteringRun ON.
                WriteFpDownLoadCompleteOFF(!IsSave);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Clears DownLoadComplete. Isweigh chooses which object sends the write, and so whether
        /// the acknowledgement goes on to start metering.
        /// </summary>
        private void WriteFpDownLoadCompleteOFF(bool Isweigh)
        {
            try
            {
                isDownLoadCompleteOFF = false;
                #region
                Device d23 = gg.listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                // True after a Start, which goes through FpDownLoadCompleteOFF and then
                // MeteringRun. False after a save during a run, which goes through OFF1 and stops
                // there.
                if (Isweigh)
                    FpDownLoadCompleteOFF.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { d23.IO_Address, "0" } });
                else
                    FpDownLoadCompleteOFF1.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { d23.IO_Address, "0" } });
                #endregion

                Task task1 = new Task(() =>
                {
                    // The wait ignores IsStopClick, so the bit is still cleared after a stop.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isDownLoadCompleteOFF || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                //写入没有成功
                if (!isDownLoadCompleteOFF && IsWindowOpened)
                {
                    // The retry passes Isweigh on, so a resend keeps the same path.
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpDownLoadCompleteOFF(Isweigh);
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Acknowledges the post-Start OFF write and then raises MeteringRun, unless the run was
        /// stopped in the meantime.
        /// </summary>
        private void FpDownLoadCompleteOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Both OFF handlers set the same flag, so either reply ends the OFF wait.
                isDownLoadCompleteOFF = true;
                ArrayList l64 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l64.Add(StationName + "  " + oo + " OFF 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l64);
                l64.Add("手动模式配方下载完成信号 OFF ");
                Common.Log.GetIns().WriteReadmeLog(l64, Common.Log.LogType.DBug);

                //启动计量
                if (!IsStopClick)
                    WriteFpWeighingON();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Acknowledges the post-save OFF write. It only logs, leaving any running measurement
        /// untouched.
        /// </summary>
        private void FpDownLoadCompleteOFF1_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Shared with the other OFF handler, as the wait loop does not know which path was
                // taken.
                isDownLoadCompleteOFF = true;
                ArrayList l64 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l64.Add(StationName + "  " + oo + " OFF 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l64);
                l64.Add("手动模式配方下载完成信号 OFF ");
                Common.Log.GetIns().WriteReadmeLog(l64, Common.Log.LogType.DBug);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Last step of the start chain: raises MeteringRun and retries every 3 s until
        /// acknowledged or stopped.
        /// </summary>
        private void WriteFpWeighingON()
        {
            try
            {
                isWeighingON = false;
                #region
                Device dd = gg.listDevices.Where(t => t.Title == "MeteringRun").FirstOrDefault();
                // Writes 1 to the MeteringRun bit. Measurement progress is then tracked through
                // the polled measurement signal, not through this write.
                FpWeighingON.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { dd.IO_Address, "1" } });
                #endregion

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isWeighingON || IsStopClick || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                //写入没有成功
                if (!isWeighingON && !IsStopClick && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpWeighingON();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Only records the acknowledgement. The run continues when the measurement signal rises
        /// and later falls.
        /// </summary>
        private void FpWeighingON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Ends the MeteringRun ON wait as a success.
                isWeighingON = true;
                ArrayList l66 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l66.Add(StationName + "  " + oo + " ON 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l66);
                l66.Add("手动模式计量信号 ON ");
                Common.Log.GetIns().WriteReadmeLog(l66, Common.Log.LogType.DBug);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Clears MeteringRun. It is called when the measurement signal falls and when Stop is
        /// pressed before measuring starts.
        /// </summary>
        private void WriteFpWeighingOFF()
        {
            try
            {
                isWeighingOFF = false;
                #region
                Device dd = gg.listDevices.Where(t => t.Title == "MeteringRun").FirstOrDefault();
                // The write goes through FpWeighingOFF, whose handler ends the run and re-enables
                // the buttons.
                FpWeighingOFF.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { dd.IO_Address, "0" } });
                #endregion

                // Like the other OFF waits, it ignores IsStopClick, so a stop cannot prevent
                // MeteringRun from being cleared.
                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isWeighingOFF || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                //写入没有成功
                if (!isWeighingOFF && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpWeighingOFF();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// The end of a run on the controller side. It clears IsWeighing and restores the buttons
        /// on the UI thread.
        /// </summary>
        private void FpWeighingOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isWeighingOFF = true;
                ArrayList l66 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l66.Add(StationName + "  " + oo + " OFF 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l66);
                l66.Add("手动模式计量信号 OFF ");
                Common.Log.GetIns().WriteReadmeLog(l66, Common.Log.LogType.DBug);

                //计量完成
                IsWeighing = false;
                // Dispatcher.Invoke is needed because this runs on the reply thread. The buttons
                // return to the state they had before Start.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    btnChooseFormula.IsEnabled = true;
                    btnStartWeighing.IsEnabled = true;
                    btnStopWeighing.IsEnabled = false;
                }));
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Reads the tank's final weight once measurement ends. It retries every 3 s until the
        /// reply arrives or the window closes, ignoring a stop.
        /// </summary>
        private void GetMaterialWeight()
        {
            try
            {
                // Cleared before the read, so only a reply to this request, or a late one, ends
                // the wait.
                isMaterialWeighed = false;
                string sTankNo = "";
                // This runs inside the measurement property setter, which is itself running on the
                // UI thread. Dispatcher.Invoke from that thread runs the delegate immediately.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    sTankNo = tbTankNo.Text.Substring(tbTankNo.Text.Length - 2);
                }));

                // GetWeighing devices are titled with the two-digit tank suffix ("07"), not the
                // plain number. The final weight is read as a single register.
                Device Front = ds.listGroups.ToList().Where(g => g.Name == "GetWeighing").FirstOrDefault().listDevices.Where(t => t.Title == sTankNo).FirstOrDefault();
                // Reads one register starting at the tank's GetWeighing address. A missing group
                // or device throws, and the exception is logged with no retry.
                fpReadMaterialWeightValue.ReadSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadSeries, Front.IO_Address, 1);
                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isMaterialWeighed || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                //写入没有成功
                if (!isMaterialWeighed && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        GetMaterialWeight();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Turns the final weight into display units, shows it and stores the record. Each reply
        /// that arrives stores one record.
        /// </summary>
        private void fpReadMaterialWeightValue_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set first so the read's wait ends even if the conversion below throws.
                isMaterialWeighed = true;
                ArrayList l98 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l98.Add(StationName + "  " + oo + " 原料称重抓取值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l98);
                l98.Add("手动模式原料称重值 抓取完成 ");
                Common.Log.GetIns().WriteReadmeLog(l98, Common.Log.LogType.DBug);

                // Only the first returned register is used. A zero, negative or empty value is
                // recorded as 0.
                string MaterialValue = pointValue[pointValue.FirstOrDefault().Key];
                if (!string.IsNullOrEmpty(MaterialValue) && Common.Function.GetIns().Convert16To10(MaterialValue) > 0)
                {
                    // A converted count of 2500 with multiple 10 becomes "250". With multiple 1 it
                    // stays "2500".
                    MaterialValue = (decimal.Parse(Common.Function.GetIns().Convert16To10(MaterialValue).ToString()) / multiple).ToString();
                }
                else
                {
                    MaterialValue = "0";
                }

                // The actual-weight box is updated on the UI thread before the record is written.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    tbActualValue.Text = MaterialValue;
                }));

                // This call writes one record every time the measurement signal falls, including a
                // stop during measurement.
                WeighingComplete(decimal.Parse(MaterialValue));
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// 称重完成的订单处理
        /// </summary>
        private void WeighingComplete(decimal WeighingValue)
        {
            // Builds a manual weighing record from fepm and the measured value and writes it
            // twice: first the real-time record, then the history record. If the first write
            // throws, the second is skipped and the error is logged.
            try
            {
                WeighingRecordModel wrm = new WeighingRecordModel();
                // Manual records share the fixed work order "ManualWeighed" and batch 1.
                wrm.WorkOrderNo = "ManualWeighed";
                wrm.Batch = 1;
                // The channel and material come from the chosen formula, not from the tank box, so
                // they always match what was downloaded.
                wrm.ChannelNo = fepm.BucketNo;
                wrm.MaterialNo = fepm.MaterialNo;
                // The value shown on screen is divided by 1000 again before it is stored, so a
                // display of 1234.5 is stored as 1.2345.
                wrm.WeighingValue = WeighingValue / 1000;
                bWeighingRecord.AddManualRealTimeWeighingRecord(wrm);
                bWeighingRecord.AddManualWeighingRecord(wrm);

                // Listeners are told after both writes have succeeded.
                if (manualRefresh != null)
                {
                    manualRefresh(null);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WebService);
            }
        }

        /// <summary>
        /// 窗体关闭，询问是否真的关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // While a run is active, closing asks for confirmation. Either way, clearing
            // IsWindowOpened stops all polling and retries.
            if (IsWeighing)
            {
                if (MessageBox.Show(Application.Current.FindResource("A0056").ToString(), Application.Current.FindResource("A0057").ToString(), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Clearing this flag ends every polling loop and every retry that checks it.
                    // The flag is static, so it is shared by all instances of this window.
                    IsWindowOpened = false;
                }
                else
                {
                    // A cancelled close leaves the run and every loop going.
                    e.Cancel = true;
                }
            }
            else
            {
                IsWindowOpened = false;
            }
        }

        /// <summary>
        /// The stop path depends on whether the measurement signal has risen. Either way the
        /// buttons are restored at once, without waiting for the controller.
        /// </summary>
        private void btnStopWeighing_Click(object sender, RoutedEventArgs e)
        {
            // Stop does nothing unless a run is active.
            if (!IsWeighing)
                return;

            // If measurement has not started yet (signal low), the stop also clears MeteringRun
            // and blocks the rest of the chain. If it is already measuring, only StopWeighing is
            // pulsed, and the falling measurement signal then reads the weight and clears
            // MeteringRun.
            if (!_MaterialWeighingSignalChange)
            {
                IsStopClick = true;
                btnStopWeighing.IsEnabled = false;
                // Both calls block the UI thread for up to 3 s each while they wait for
                // acknowledgements.
                WriteFpWeighingOFF();
                WriteFpStopWeighingON();
            }
            else
            {
                // Stopping during measurement leaves IsStopClick clear. The falling measurement
                // signal then still reads the weight, stores a record and clears MeteringRun.
                btnStopWeighing.IsEnabled = false;
                WriteFpStopWeighingON();
            }

            //色母计量完成
            btnChooseFormula.IsEnabled = true;
            btnStartWeighing.IsEnabled = true;

            // IsWeighing is reset here without waiting for the controller. The OFF acknowledgement
            // resets it again later.
            IsWeighing = false;
        }

        /// <summary>
        /// Pulses StopWeighing: this method writes 1, and its acknowledgement handler writes 0, so
        /// the pulse lasts about one reply round trip.
        /// </summary>
        private void WriteFpStopWeighingON()
        {
            try
            {
                isStopWeighingON = false;

                Device dd = gg.listDevices.Where(t => t.Title == "StopWeighing").FirstOrDefault();
                // A missing StopWeighing device makes the lookup null, and the exception is logged
                // with no retry.
                FpStopWeighingON.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { dd.IO_Address, "1" } });

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isStopWeighingON || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                //写入没有成功
                if (!isStopWeighingON && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpStopWeighingON();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Starts clearing StopWeighing from the reply thread. That thread then blocks in the OFF
        /// write's 3 s wait.
        /// </summary>
        private void FpStopWeighingON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isStopWeighingON = true;
                ArrayList l66 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l66.Add(StationName + "  " + oo + " ON 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l66);
                l66.Add("手动模式终止信号 ON ");
                Common.Log.GetIns().WriteReadmeLog(l66, Common.Log.LogType.DBug);

                //写OFF
                WriteFpStopWeighingOFF();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Second half of the stop pulse. It retries until acknowledged or the window closes.
        /// </summary>
        private void WriteFpStopWeighingOFF()
        {
            try
            {
                isStopWeighingOFF = false;

                Device dd = gg.listDevices.Where(t => t.Title == "StopWeighing").FirstOrDefault();
                FpStopWeighingOFF.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { dd.IO_Address, "0" } });

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isStopWeighingOFF || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                //写入没有成功
                if (!isStopWeighingOFF && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpStopWeighingOFF();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Completes the stop pulse. It only logs, because the run state was already reset when
        /// Stop was pressed.
        /// </summary>
        private void FpStopWeighingOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isStopWeighingOFF = true;
                ArrayList l66 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l66.Add(StationName + "  " + oo + " OFF 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l66);
                l66.Add("手动模式终止信号 OFF ");
                Common.Log.GetIns().WriteReadmeLog(l66, Common.Log.LogType.DBug);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }
        #endregion

        #region 称体重校正

        /// <summary>
        /// True from the check's start click until the number of recorded rows reaches ScaleNum.
        /// While set, weighing and a second check are refused.
        /// </summary>
        private bool IsScaleChecking = false;
        /// <summary>
        /// Resolves the four handshake devices and starts a pool task that reads them once a second
        /// while the window is open.
        /// </summary>
        private void ScaleCheckRealTimeValue()
        {
            try
            {
                // A missing handshake device leaves a null here. Adding its address throws, the
                // exception is logged, and no handshake poll is started.
                dHandshakeStart = gg.listDevices.Where(d => d.Title == "BucketWeightUploadStart").FirstOrDefault();
                dHandshakeRequest = gg.listDevices.Where(d => d.Title == "BucketWeightUploadRequest").FirstOrDefault();
                dHandshakeReceive = gg.listDevices.Where(d => d.Title == "BucketWeightUploadReceive").FirstOrDefault();
                dHandshakeComplete = gg.listDevices.Where(d => d.Title == "BucketWeightUploadComplete").FirstOrDefault();

                // Only the four handshake bits are polled, once a second. Each property setter
                // reacts only to changes.
                ltScaleCheckRealTimeRead.Add(dHandshakeStart.IO_Address);
                ltScaleCheckRealTimeRead.Add(dHandshakeRequest.IO_Address);
                ltScaleCheckRealTimeRead.Add(dHandshakeReceive.IO_Address);
                ltScaleCheckRealTimeRead.Add(dHandshakeComplete.IO_Address);

                // A plain Task is used, so unlike the BackgroundWorker loops nothing is disposed
                // when the loop ends.
                Task task = new Task(() =>
                {
                    while (IsWindowOpened)
                    {
                        //采用48指令批量读取数据
                        FpScaleCheckRealTimeValue.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadMixData, ltScaleCheckRealTimeRead.ToArray());
                        Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// 读取实时写入值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FpScaleCheckRealTimeValue_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Runs on the reply thread. Setting a property can trigger the handshake write, which
            // blocks this thread for up to 3 s, so the next poll reply waits.
            try
            {
                foreach (string IO_Address in pointValue.Keys)
                {
                    // Each returned address is mapped back to its device. Addresses not in gg are
                    // ignored.
                    Device d = gg.listDevices.Where(r => r.IO_Address == IO_Address).FirstOrDefault();
                    if (d != null)
                    {
                        switch (d.Title)
                        {
                            case "BucketWeightUploadStart":
                                // Only "1" counts as high. Any other value, including an empty
                                // one, counts as low.
                                BucketWeightUploadStartSignal = pointValue[IO_Address].ToString() == "1";
                                break;
                            case "BucketWeightUploadRequest":
                                BucketWeightUploadRequestSignal = pointValue[IO_Address].ToString() == "1";
                                break;
                            case "BucketWeightUploadReceive":
                                BucketWeightUploadReceiveSignal = pointValue[IO_Address].ToString() == "1";
                                break;
                            case "BucketWeightUploadComplete":
                                BucketWeightUploadCompleteSignal = pointValue[IO_Address].ToString() == "1";
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Last seen levels of the four handshake bits, used for edge detection in the properties
        /// below.
        /// </summary>
        private bool _BucketWeightUploadStartSignal = false;
        private bool _BucketWeightUploadRequestSignal = false;
        private bool _BucketWeightUploadReceiveSignal = false;
        private bool _BucketWeightUploadCompleteSignal = false;

        #region 信号处理

        /// <summary>
        /// 开始称重信号
        /// </summary>
        public bool BucketWeightUploadStartSignal
        {
            get { return _BucketWeightUploadStartSignal; }
            set
            {
                if (_BucketWeightUploadStartSignal != value)
                {
                    _BucketWeightUploadStartSignal = value;
                    // The PC replies only when both start and request are high. Whichever of the
                    // two rises last triggers the reply, so it is sent once per rising edge.
                    if (value && _BucketWeightUploadRequestSignal)
                    {
                        ScaleCheckHandshakeONWrite();
                    }
                }
            }
        }

        /// <summary>
        /// 称重数据上传请求信号
        /// </summary>
        public bool BucketWeightUploadRequestSignal
        {
            get { return _BucketWeightUploadRequestSignal; }
            set
            {
                if (_BucketWeightUploadRequestSignal != value)
                {
                    _BucketWeightUploadRequestSignal = value;
                    if (value && _BucketWeightUploadStartSignal)
                    {
                        ScaleCheckHandshakeONWrite();
                    }
                }
            }
        }

        /// <summary>
        /// 称重数据上传接收信号
        /// </summary>
        public bool BucketWeightUploadReceiveSignal
        {
            // Receive is tracked but triggers nothing. The PC side writes it itself in the
            // handshake methods.
            get { return _BucketWeightUploadReceiveSignal; }
            set
            {
                if (_BucketWeightUploadReceiveSignal != value)
                {
                    _BucketWeightUploadReceiveSignal = value;
                }
            }
        }

        /// <summary>
        /// 单次称重测试完成信号
        /// </summary>
        public bool BucketWeightUploadCompleteSignal
        {
            // Like Receive, this only stores the polled level.
            get { return _BucketWeightUploadCompleteSignal; }
            set
            {
                if (_BucketWeightUploadCompleteSignal != value)
                {
                    _BucketWeightUploadCompleteSignal = value;
                }
            }
        }
        #endregion

        #region 称体重校正

        #region 属性
        /// <summary>
        /// GetValue and SetValue must run on the window's thread. That is why RecordData and PCRest
        /// reach the collection through the Dispatcher.
        /// </summary>
        public ObservableCollection<ScaleRealWeightNotify> ListScaleRealWeightNotify
        {
            get { return (ObservableCollection<ScaleRealWeightNotify>)GetValue(ListScaleRealWeightNotifyProperty); }
            set { SetValue(ListScaleRealWeightNotifyProperty, value); }
        }

        /// <summary>
        /// The default collection is created once in the metadata, so it is shared by every window
        /// instance that never sets its own collection.
        /// </summary>
        public static readonly DependencyProperty ListScaleRealWeightNotifyProperty =
            DependencyProperty.Register("ListScaleRealWeightNotify", typeof(ObservableCollection<ScaleRealWeightNotify>), typeof(ManualMode)
            , new PropertyMetadata(new ObservableCollection<ScaleRealWeightNotify>()));

        /// <summary>
        /// This default is replaced in Window_Loaded by MachineType/2 for FunctionType 0, or by
        /// MachineType otherwise, minus one when LastScaleNoCheck is set. With MachineType 24 and
        /// FunctionType 0 the result is 12, or 11.
        /// </summary>
        private int ScaleNum = 10;//复秤秤靠秤数量
        /// <summary>
        /// 1-based scale number read from the controller for the current handshake. It decides the
        /// weight address and the row label.
        /// </summary>
        private int CurrentScaleNum = 0;//当前复秤秤

        /// <summary>
        /// The start time is taken when the check button is clicked, so every row of one check
        /// shares it. The end time is taken as each row is recorded.
        /// </summary>
        private DateTime ScaleCheckStartTime = DateTime.Now;//秤的桶重确认开始时间
        private DateTime ScaleCheckEndTime = DateTime.Now;//秤的桶重确认结束时间
        /// <summary>
        /// The target and tolerance are parsed from the boxes when the check starts and stay fixed
        /// for the whole check. The real weight is overwritten by each scale read.
        /// </summary>
        private decimal dBucketSetWeight = 0;
        private decimal dBucketTolerance = 0;
        private decimal dBucketRealWeight = 0;

        #endregion

        /// <summary>
        /// Validates the bucket weight and tolerance, then pulses ScaleCheckRun so the controller
        /// starts reporting scales one by one.
        /// </summary>
        private void btnScaleCheckStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A format string filled with the label of the box that failed to parse.
                string sEntryParameter = Application.Current.FindResource("A0027").ToString();//"请录入{0}";

                if (!decimal.TryParse(tbBucketWeight.Text, out dBucketSetWeight))
                {
                    MessageBox.Show(string.Format(sEntryParameter, lblBucketWG.Content.ToString()));
                    tbBucketWeight.Focus();
                    tbBucketWeight.SelectAll();
                    return;
                }

                if (!decimal.TryParse(tbBucketTolerance.Text, out dBucketTolerance))
                {
                    MessageBox.Show(string.Format(sEntryParameter, lblBucketTolerance.Content.ToString()));
                    tbBucketTolerance.Focus();
                    tbBucketTolerance.SelectAll();
                    return;
                }

                // The inputs are parsed before the run checks, so the parsed values are stored
                // even when the check is refused.
                if (IsWeighing)
                {
                    MessageBox.Show(Application.Current.FindResource("A0054").ToString());
                    return;
                }

                //复秤
                if (IsScaleChecking)
                    return;

                // From here the controller drives the check. It sends a start/request pair for
                // each scale, and each pair leads to a handshake, a scale number read, a weight
                // read, a recorded row and a handshake reset.
                IsScaleChecking = true;
                // Both check buttons stay disabled until RecordData reaches ScaleNum rows.
                btnScaleCheckStart.IsEnabled = false;
                btnAutoScaleCheckStart.IsEnabled = false;  //复称的时候，无法跳到自动界面
                ListScaleRealWeightNotify.Clear();
                ScaleCheckStartTime = DateTime.Now;
                tbCheckResult.Text = "";
                // Writes ScaleCheckRun ON. The acknowledgement handler holds it for 2 s and then
                // clears it.
                WriteFpScaleCheckON();//写ON，交给PLC写入每桶最新重量

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads the scale number the controller is reporting. It retries every 3 s until a reply
        /// arrives or the window closes.
        /// </summary>
        private void ReadScaleNo()
        {
            try
            {
                isReadScaleNo = false;

                // The register is looked up on every call, and dScaleNo keeps the last result.
                dScaleNo = gg.listDevices.Where(d => d.Title == "ScaleNo").FirstOrDefault();
                FpReadScaleNo.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadMixData, new string[] { dScaleNo.IO_Address });

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isReadScaleNo || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                if (!isReadScaleNo && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        ReadScaleNo();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Stores the reported scale number and moves straight on to reading that scale's weight on
        /// this reply thread.
        /// </summary>
        private void FpReadScaleNo_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isReadScaleNo = true;
                ArrayList l99 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l99.Add(StationName + "  " + oo + " ON 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l99);
                l99.Add("读取秤位成功");
                Common.Log.GetIns().WriteReadmeLog(l99, Common.Log.LogType.DBug);

                foreach (string IO_Address in pointValue.Keys)
                {
                    Device d = gg.listDevices.Where(r => r.IO_Address == IO_Address).FirstOrDefault();
                    if (d != null)
                    {
                        switch (d.Title)
                        {
                            case "ScaleNo":
                                // The scale number arrives as hex from the controller and is
                                // 1-based. It indexes the weight register in ReadScaleWeight.
                                CurrentScaleNum = int.Parse(Common.Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString());
                                break;
                        }
                    }
                }
                // Called once per reply, whatever the reply contained. If ScaleNo was missing, the
                // previous CurrentScaleNum is used.
                ReadScaleWeight();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Reads the current scale's two-register value and stores the address so the reply handler
        /// can find it.
        /// </summary>
        private void ReadScaleWeight()
        {
            try
            {
                isReadScaleWeight = false;

                ScaleWeightAddress = gRealTimeWeighing.listDevices.Where(d => d.Title == "ScaleValue").FirstOrDefault().IO_Address;
                // Converts the 1-based scale number to a 0-based offset. A scale number of 0 gives
                // an offset of -2.
                int iScaleNo = CurrentScaleNum - 1;
                // This uses the same two-registers-per-scale layout as the live display: scale 1
                // reads the base address and scale 4 reads base + 6.
                ScaleWeightAddress = ScaleWeightAddress.Substring(0, 3) + (int.Parse(ScaleWeightAddress.Substring(3)) + 2 * iScaleNo).ToString();
                // A mixed read of the single computed address.
                FpReadScaleWeight.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.ReadMixData, new string[] { ScaleWeightAddress });

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isReadScaleWeight || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                if (!isReadScaleWeight && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        ReadScaleWeight();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Converts the weight to display units, with 0 on a missing or non-positive reading, then
        /// records the row.
        /// </summary>
        private void FpReadScaleWeight_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isReadScaleWeight = true;
                ArrayList l99 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l99.Add(StationName + "  " + oo + " ON 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l99);
                l99.Add("读取桶重成功");
                Common.Log.GetIns().WriteReadmeLog(l99, Common.Log.LogType.DBug);

                // A zero, negative or missing reading is recorded as 0, so it fails any check with
                // a bucket weight above the tolerance.
                if (pointValue.Keys.Contains(ScaleWeightAddress) && Common.Function.GetIns().Convert16To10(pointValue[ScaleWeightAddress]) > 0)
                {
                    // The converted count is divided by multiple, so 5000 on a tenths meter
                    // becomes 500.
                    if (!decimal.TryParse((decimal.Parse(Common.Function.GetIns().Convert16To10(pointValue[ScaleWeightAddress]).ToString()) / multiple).ToString(), out dBucketRealWeight))
                    {
                        dBucketRealWeight = 0;
                    }
                }
                else
                {
                    dBucketRealWeight = 0;
                }

                // Recording happens on the UI thread through RecordData, which also sends the
                // handshake reset.
                RecordData();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Adds one row for the current scale, judges it against the tolerance, saves it, and
        /// finishes the check when enough rows exist. The handshake reset is always sent, including
        /// after an exception.
        /// </summary>
        private void RecordData()
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Scales numbered above ScaleNum are not recorded, but their handshake is
                    // still reset below.
                    if (CurrentScaleNum <= ScaleNum)
                    {
                        // Each row is judged on its own. The overall result is only decided when
                        // the last row arrives.
                        bool isError = false;
                        // Bounds are inclusive. With a weight of 500 and a tolerance of 5,
                        // readings from 495 to 505 pass.
                        if (dBucketRealWeight < dBucketSetWeight - dBucketTolerance || dBucketRealWeight > dBucketSetWeight + dBucketTolerance)
                        {
                            isError = true;
                            // Any failing scale sets the NG text at once and saves the failed
                            // check mode. Later passing rows do not undo this, because OK is only
                            // set when no row has an error.
                            tbCheckResult.Text = Application.Current.FindResource("ScaleCheckNG").ToString();
                            tbCheckResult.Foreground = new SolidColorBrush(Colors.Red);

                            //不通过
                            Common.ConfigJudge.SaveEmptyBucketCheckScaleMode(false);
                        }
                        // Each row gets its own end time. Only the final save passes true for the
                        // end-time update.
                        ScaleCheckEndTime = DateTime.Now;
                        // The database row carries the target, tolerance and real value as
                        // strings.
                        ScaleCheckModel scm = new ScaleCheckModel()
                        {
                            ScaleNo = CurrentScaleNum.ToString(),
                            Tolerance = dBucketTolerance.ToString(),
                            StandardValue = dBucketSetWeight.ToString(),
                            RealValue = dBucketRealWeight.ToString(),
                            StartTime = ScaleCheckStartTime,
                            EndTime = ScaleCheckEndTime
                        };

                        // Added on the UI thread, so a bound list shows the row immediately.
                        ListScaleRealWeightNotify.Add(new ScaleRealWeightNotify()
                        {
                            ScaleNO = CurrentScaleNum.ToString(),
                            RealWeight = dBucketRealWeight.ToString(),
                            IsError = isError
                        });

                        // The check ends when the row count reaches ScaleNum. If the controller
                        // sends the same scale twice, a row is duplicated and the check ends
                        // early.
                        if (ListScaleRealWeightNotify.Count == ScaleNum)
                        {
                            IsScaleChecking = false;
                            btnScaleCheckStart.IsEnabled = true;
                            btnAutoScaleCheckStart.IsEnabled = true;
                            // The final row is saved with IsUpdateEndTime true.
                            SaveScaleCheckDataToDB(scm, true);

                            // OK needs every row, including the last, to be within tolerance.
                            if (ListScaleRealWeightNotify.Where(s => s.IsError).Count() == 0)
                            {
                                tbCheckResult.Text = Application.Current.FindResource("ScaleCheckOK").ToString();
                                tbCheckResult.Foreground = new SolidColorBrush(Colors.Blue);

                                //通过
                                Common.ConfigJudge.SaveEmptyBucketCheckScaleMode(true);
                            }
                        }
                        else
                        {
                            // Rows before the last are saved without the end-time update.
                            SaveScaleCheckDataToDB(scm, false);
                        }
                    }
                }));

                //下程写复称完成，打回秤reset
                ScaleCheckHandshakeOFFWrite();
            }
            catch (Exception ex)
            {
                // An error is both logged and shown. Because the reset below still runs, the
                // controller can move on to the next scale.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
                MessageBox.Show(ex.Message);
                // The reset is repeated here because an exception skips the one after the
                // Dispatcher call.
                ScaleCheckHandshakeOFFWrite();//下程写复称完成，打回秤reset
            }
        }

        /// <summary>
        /// Wraps the store so a database error is logged and shown without ending the check.
        /// </summary>
        private void SaveScaleCheckDataToDB(ScaleCheckModel scm, bool IsUpdateEndTime)
        {
            try
            {
                // This is called from inside RecordData's Dispatcher delegate, so the save and any
                // error message run on the UI thread.
                bWeighingRecord.SaveScaleCheckDataToDB(scm, IsUpdateEndTime);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);

                MessageBox.Show(ex.Message);
            }
        }

        #region 复秤控制位
        /// <summary>
        /// 称体重校正
        /// </summary>
        private void ScaleCheckHandshakeONWrite()
        {
            // The PC's answer to a start/request pair: Receive and Complete are raised in one
            // write, retried every 3 s until acknowledged or the window closes.
            try
            {
                isScaleCheckHandshakeON = false;

                // Receive and complete are raised together in one write, as the PC's answer to the
                // start/request pair.
                FpScaleCheckHandshakeONWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { dHandshakeReceive.IO_Address, "1" }, { dHandshakeComplete.IO_Address, "1" } });

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isScaleCheckHandshakeON || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                if (!isScaleCheckHandshakeON && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        ScaleCheckHandshakeONWrite();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Once the answer is acknowledged, the scale number read starts on this reply thread.
        /// </summary>
        private void FpScaleCheckHandshakeONWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isScaleCheckHandshakeON = true;
                ArrayList l64 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l64.Add(StationName + "  " + oo + " ON 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l64);

                l64.Add("复秤 PC回应交握信号 ON ");
                Common.Log.GetIns().WriteReadmeLog(l64, Common.Log.LogType.DBug);

                // 开始读取复称秤位
                ReadScaleNo();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// 称体重校正 交握信号置0
        /// </summary>
        private void ScaleCheckHandshakeOFFWrite()
        {
            // Lowers Receive and Complete after a row is recorded, retrying until acknowledged.
            // The controller can then raise its next start/request pair.
            try
            {
                isScaleCheckHandshakeOFF = false;

                // Both bits are lowered in one write, mirroring the ON write.
                FpScaleCheckHandshakeOFFWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { dHandshakeReceive.IO_Address, "0" }, { dHandshakeComplete.IO_Address, "0" } });

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //调试程序，运行逻辑
                        if (isScaleCheckHandshakeOFF || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                if (!isScaleCheckHandshakeOFF && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        ScaleCheckHandshakeOFFWrite();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Only logs. The next scale begins when the handshake poll sees a new rising edge.
        /// </summary>
        private void FpScaleCheckHandshakeOFFWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isScaleCheckHandshakeOFF = true;
                ArrayList l64 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l64.Add(StationName + "  " + oo + " OFF 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l64);

                l64.Add("复秤 PC回应交握信号 OFF ");
                Common.Log.GetIns().WriteReadmeLog(l64, Common.Log.LogType.DBug);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// 复秤
        /// </summary>
        private void WriteFpScaleCheckON()
        {
            // Raises ScaleCheckRun to start the check, retrying every 3 s until acknowledged or
            // the window closes.
            try
            {
                isScaleCheckON = false;

                // A missing ScaleCheckRun device makes the lookup null, and the exception is
                // logged with no retry.
                Device scaleCheckRun = gg.listDevices.Where(t => t.Title == "ScaleCheckRun").FirstOrDefault();
                FpScaleCheckON.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { scaleCheckRun.IO_Address, "1" } });

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isScaleCheckON || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                if (!isScaleCheckON && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpScaleCheckON();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Ends the ON wait, holds ScaleCheckRun for 2 s on this reply thread, and then clears it.
        /// </summary>
        private void FpScaleCheckON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isScaleCheckON = true;
                ArrayList l65 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l65.Add(StationName + "  " + oo + " ON 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l65);

                l65.Add("复秤启动信号 ON ");
                Common.Log.GetIns().WriteReadmeLog(l65, Common.Log.LogType.DBug);

                // ScaleCheckRun is held ON for 2 s before it is cleared. The sleep blocks the
                // acknowledgement thread.
                System.Threading.Thread.Sleep(2000);
                WriteFpScaleCheckOFF();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Clears ScaleCheckRun. It is called after the 2 s hold and on every window load.
        /// </summary>
        private void WriteFpScaleCheckOFF()
        {
            try
            {
                isScaleCheckOFF = false;

                Device scaleCheckRun = gg.listDevices.Where(t => t.Title == "ScaleCheckRun").FirstOrDefault();
                FpScaleCheckOFF.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WriteMixData, new string[,] { { scaleCheckRun.IO_Address, "0" } });

                Task task1 = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isScaleCheckOFF || !IsWindowOpened)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                task1.Start();
                task1.Wait();

                if (!isScaleCheckOFF && IsWindowOpened)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += (send, args) =>
                    {
                        WriteFpScaleCheckOFF();
                    };
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };
                    bw.RunWorkerAsync();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }

        /// <summary>
        /// Only logs. The check continues through the handshake poll.
        /// </summary>
        private void FpScaleCheckOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isScaleCheckOFF = true;
                ArrayList l64 = new ArrayList();
                foreach (string oo in pointValue.Keys)
                {
                    l64.Add(StationName + "  " + oo + " OFF 返回值 " + Common.Function.GetIns().Convert16To10(pointValue[oo]).ToString());
                }
                Common.Log.GetIns().WriteReadmeLog(l64);
                l64.Add("复秤启动信号 OFF ");
                Common.Log.GetIns().WriteReadmeLog(l64, Common.Log.LogType.DBug);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Way);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Lets other code clear the check rows and result text. Dispatcher.Invoke makes it
        /// callable from any thread.
        /// </summary>
        public void PCRest()
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ListScaleRealWeightNotify.Clear();
                    tbCheckResult.Text = "";
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 自动复称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAutoScaleCheckStart_Click(object sender, RoutedEventArgs e)
        {
            // Opens the automatic check dialog, passing this window's station, scale count,
            // service and groups so both use the same controller addresses.
            try
            {
                if (IsWeighing || IsScaleChecking)
                {
                    MessageBox.Show(Application.Current.FindResource("A0054").ToString());
                    return;
                }
                // The dialog gets the same ScaleNum as the manual check, including the
                // LastScaleNoCheck reduction.
                ManualMode_AutoCheck mmac = new ManualMode_AutoCheck(StationName, ScaleNum, ds, gg, gRealTimeWeighing);
                // The owner is taken as the second open application window, so this depends on the
                // order in which windows were opened.
                mmac.Owner = Application.Current.Windows[1];
                mmac.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
