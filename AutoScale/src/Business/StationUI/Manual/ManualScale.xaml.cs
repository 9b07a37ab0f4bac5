/*
 * Runs one manual weighing station by sending FatekProtocol requests to its controller. It loads
 * the station's work order from the database and writes the formula into controller registers.
 * When the controller signals an upload, it reads the weighed value of each channel, then saves
 * the records, prints a label and either advances or closes the order. Most controller exchanges
 * follow one scheme: a bool flag is cleared, a request is sent, the completion handler sets the
 * flag, and the caller polls it for about three seconds before sending the same step again from a
 * BackgroundWorker. Two endless loops start in the constructor: one reads status registers every
 * second, the other writes a heartbeat relay every three seconds. workOrderFormula,
 * listWorkOrderFormulas and arrLog are shared by all these threads.
 */
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.BLL;
using AutoScale.BLL.Manual;
using AutoScale.Model.Manual;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using Timer = System.Threading.Timer; // 明确引入
using AutoScale.BLL.Forms;

namespace AutoScale.Business.StationUI.Manual;

/// <summary>
/// ManualScale.xaml 的交互逻辑
/// </summary>
public partial class ManualScale : System.Windows.Controls.UserControl
{
    #region
    /// <summary>
    /// Station name; it selects this station's device and print configuration and prefixes log
    /// lines. The "-1" default is replaced in the constructor.
    /// </summary>
    string MachineID = "-1";

    /// <summary>
    /// Holds the controller's IP, Port and StationNo, plus named register groups (Formula,
    /// Interaction, GetWeighing, RealTimeValue). Every read and write below looks these up by
    /// Group.Name and Device.Title.
    /// </summary>
    global::AutoScale.Business.Common.SystemClass.DeviceService deviceService;
    /// <summary>
    /// Label layout for this station; when no entry matches it is null and PrintBarcode prints
    /// nothing.
    /// </summary>
    PrintBarcode printService;
    /// <summary>
    /// Scratch list of log lines, reassigned before most log writes; as a field it is shared by
    /// handlers and workers running on other threads.
    /// </summary>
    ArrayList arrLog;

    /// <summary>
    /// Eight channel keys filled by InitScaleQueue_ChannelNO. Their order fixes the order of
    /// listWorkOrderFormulas and so the order of values in each download write.
    /// </summary>
    string[] strChannelNo = new string[8];

    /// <summary>
    /// One entry per register block written by DownLoad, keyed by its start address. The completion
    /// handler sets ISWeighing for each acknowledged block, and the download counts as done only
    /// when no entry is left false. Access is guarded by a lock on the list itself.
    /// </summary>
    List<WeighingModel> listFormulas = new List<WeighingModel>();
    /// <summary>
    /// Header of the active work order (number, product, batch counts) plus live values filled from
    /// the controller: CurrentBatch from uploads, RealScaleValue from polling, and SetValue of the
    /// channel being metered.
    /// </summary>
    public WorkOrderFormula workOrderFormula = new WorkOrderFormula();
    /// <summary>
    /// Per-channel formula rows, eight after GetWorkOrder, in MS.01 to MS.08 order; uploads write
    /// each channel's WeighingValue back into them.
    /// </summary>
    List<WorkOrderFormula> listWorkOrderFormulas = new List<WorkOrderFormula>();
    /// <summary>
    /// Turns the work order DataTable into WorkOrderFormula objects in GetWorkOrder.
    /// </summary>
    ConvertHelper<WorkOrderFormula> chWorkOrderFOrmula = new ConvertHelper<WorkOrderFormula>();
    global::AutoScale.BLL.Manual.B_WorkOrder b_workOrder = new global::AutoScale.BLL.Manual.B_WorkOrder();
    /// <summary>
    /// Stores real-time and final weighing records in AddBarcode and AddWeighingRecord.
    /// </summary>
    global::AutoScale.BLL.Manual.B_WeighingRecord bWeighingRecord = new global::AutoScale.BLL.Manual.B_WeighingRecord();


    MasterMonitor MMReadPLC;
    /// <summary>
    /// One FatekProtocol per formula register block, so each write is sent and acknowledged on its
    /// own; all seven report to FpDownLoad_WriteSeriesDataComplete.
    /// </summary>
    FatekProtocol FpDownLoadSetValue, FpDownLoadTolerance, FpDownLoadMaterialNo, FpDownLoadBucketNo, FpDownLoadFormula, FpDownLoadBatch, FpDownLoadStartBatch;
    /// <summary>
    /// False while a formula download is outstanding; the completion handler sets it true once
    /// every block is acknowledged, which ends DownLoad's wait loop.
    /// </summary>
    bool isDownLoad = true;
    /// <summary>
    /// Watches the UploadSignal and UploadHandshake points; the upload starts only when both report
    /// 1.
    /// </summary>
    ReadMoreMonitor RMMUploadSignal_Handshake;
    FatekProtocol FpUpLoad, FpUpLoadON, FpUpLoadOFF;
    /// <summary>
    /// Flags for the three upload steps, each cleared before its request and set by the matching
    /// completion handler. isWeighingComplete also lets the read handler ignore replies when no
    /// read is pending.
    /// </summary>
    bool isUpLoadON = true, isWeighingComplete = true, isUpLoadOFF = true;
    /// <summary>
    /// UploadHandshake device from the Interaction group, and the notifier acting on it; its
    /// DeviceActionComplete leads to UpLoadOFF.
    /// </summary>
    Device UploadDevice;
    ReceiveNotify RNUploadDevice;

    /// <summary>
    /// Reads the RealTimeValue group once a second for the loop started in RealTimeValue.
    /// </summary>
    FatekProtocol FpRealTimeValue;

    FatekProtocol FpGoodCommunication;

    FatekProtocol FpMeteringStopON, FpMeteringStopOFF;
    /// <summary>
    /// Cleared before each Stop relay write and set by its completion handler, which bounds the
    /// wait in MeteringStop and MeteringStopOFF.
    /// </summary>
    bool isMeteringStopON = true, isMeteringStopOFF = true;

    FatekProtocol FpChangeBatch;


    /// <summary>
    /// Receives the metering and download status bits read by the real-time loop; its change events
    /// drive meterFlag_MeterChange and meterFlag_MeteringChange.
    /// </summary>
    public MeterFlag meterFlag;

    FatekProtocol FpDownLoadON, FpDownLoadOFF;
    /// <summary>
    /// Acknowledgement flags for setting and clearing the DownLoadComplete relay.
    /// </summary>
    bool isDownLoadON = true, isDownLoadOFF = true;

    /// <summary>
    /// Signature of BatchComplete: the work order number and the batch number just recorded.
    /// </summary>
    public delegate void BatchCompleteEventArgs(string WorkOrderNo, int Batch);
    /// <summary>
    /// Raised on a BackgroundWorker thread after each batch's records are saved, so subscribers
    /// that touch WPF controls have to go through the Dispatcher.
    /// </summary>
    public event BatchCompleteEventArgs BatchComplete;
    /// <summary>
    /// Used here only to request the barcode from GetBarcode when SysteSetting.MESExist is set.
    /// </summary>
    global::AutoScale.BLL.Forms.B_WeighingRecord b_WeighingRecord = new global::AutoScale.BLL.Forms.B_WeighingRecord();
    /// <summary>
    /// Every completion handler is attached before RealTimeValue and GoodCommunication start
    /// sending, so even the first replies find a handler.
    /// </summary>
    public ManualScale(string MachineID)
    {
        InitializeComponent();
        this.MachineID = MachineID;
        // Requires a device entry whose Name equals MachineID. With none, deviceService is null
        // and the Interaction lookup below throws out of the constructor, which has no try block.
        deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == MachineID).FirstOrDefault();
        printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == MachineID).FirstOrDefault();
        // Channel keys must exist before GetWorkOrder builds the per-channel rows.
        InitScaleQueue_ChannelNO();

        MMReadPLC = new MasterMonitor(MachineID);

        FpDownLoadSetValue = new FatekProtocol();
        FpDownLoadSetValue.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

        FpDownLoadTolerance = new FatekProtocol();
        FpDownLoadTolerance.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

        FpDownLoadMaterialNo = new FatekProtocol();
        FpDownLoadMaterialNo.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

        FpDownLoadBucketNo = new FatekProtocol();
        FpDownLoadBucketNo.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

        FpDownLoadFormula = new FatekProtocol();
        FpDownLoadFormula.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

        FpDownLoadBatch = new FatekProtocol();
        FpDownLoadBatch.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

        FpDownLoadStartBatch = new FatekProtocol();
        FpDownLoadStartBatch.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

        FpDownLoadON = new FatekProtocol();
        FpDownLoadON.WriteSeriesDataComplete += FpDownLoadON_WriteSeriesDataComplete;

        FpDownLoadOFF = new FatekProtocol();
        FpDownLoadOFF.WriteSeriesDataComplete += FpDownLoadOFF_WriteSeriesDataComplete;

        RMMUploadSignal_Handshake = new ReadMoreMonitor(MachineID, new string[] { "UploadSignal", "UploadHandshake" });
        RMMUploadSignal_Handshake.DeviceChange += RMMUploadSignal_Handshake_DeviceChange;

        FpUpLoad = new FatekProtocol();
        FpUpLoad.ReadMixedDataComplete += FpUpLoad_ReadMixedDataComplete;

        FpUpLoadON = new FatekProtocol();
        FpUpLoadON.WriteMixedDataComplete += FpUpLoadON_WriteMixedDataComplete;

        FpUpLoadOFF = new FatekProtocol();
        FpUpLoadOFF.WriteMixedDataComplete += FpUpLoadOFF_WriteMixedDataComplete;
        // Requires an Interaction group containing an UploadHandshake device; RNUploadDevice is
        // bound to it with the controller's address and station number.
        UploadDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(d => d.Title == "UploadHandshake").FirstOrDefault();
        RNUploadDevice = new ReceiveNotify(UploadDevice, deviceService.IP, deviceService.Port, deviceService.StationNo, "0");
        RNUploadDevice.DeviceActionComplete += RNUploadDevice_DeviceActionComplete;

        FpRealTimeValue = new FatekProtocol();
        FpRealTimeValue.ReadMixedDataComplete += FpRealTimeValue_ReadMixedDataComplete;

        FpGoodCommunication = new FatekProtocol();
        FpGoodCommunication.WriteSeriesDataComplete += FpGoodCommunication_WriteSeriesDataComplete;

        FpMeteringStopON = new FatekProtocol();
        FpMeteringStopON.WriteSeriesDataComplete += FpMeteringStopON_WriteSeriesDataComplete;

        FpMeteringStopOFF = new FatekProtocol();
        FpMeteringStopOFF.WriteSeriesDataComplete += FpMeteringStopOFF_WriteSeriesDataComplete;

        FpChangeBatch = new FatekProtocol();
        FpChangeBatch.WriteSeriesDataComplete += FpChangeBatch_WriteSeriesDataComplete;


        // meterFlag must exist before RealTimeValue starts, because the first poll reply already
        // writes into it.
        meterFlag = new MeterFlag();

        meterFlag.MeterChange += meterFlag_MeterChange;
        meterFlag.MeteringChange += meterFlag_MeteringChange;
        meterFlag.DownloadCompleteChange += meterFlag_DownloadCompleteChange;


        // Both loops run on their own tasks with no stop condition; nothing in this class ends
        // them.
        RealTimeValue();
        GoodCommunication();
    }

    /// <summary>
    /// Writes listWorkOrderFormulas and workOrderFormula into the controller's Formula registers,
    /// one request per device title, then waits for all of them to be acknowledged.
    /// </summary>
    void DownLoad()
    {
        try
        {
            // Cleared before any write so that a fast reply cannot be overwritten; the handler
            // sets it back only after every block is acknowledged.
            isDownLoad = false;
            // The completion handler reads listFormulas on the reply's thread. Holding the lock
            // while the list is cleared and refilled keeps the handler from seeing a half-built
            // list and declaring the download complete after the first block.
            lock (listFormulas)
            {
            listFormulas.Clear();
            Group g = deviceService.listGroups.Where(n => n.Name == "Formula").FirstOrDefault();
            // Only devices with the six titles below are written; any other title in the Formula
            // group is skipped and gets no tracking entry.
            foreach (Device d in g.listDevices)
            {
                switch (d.Title)
                {
                    case "SetValue":
                        // Set values are scaled by 10000 and floored before Convert10To16 with
                        // width 8: 1.23456 becomes 12345 and 0.5 becomes 5000. Values follow
                        // channel order, so entry i lands in the slot for channel i+1.
                        string[] strSetValue = listWorkOrderFormulas.Select(sv => Math.Floor(sv.SetValue * 10000).ToString()).ToArray();
                        FpDownLoadSetValue.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.D, d.IO_Address, strSetValue.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                        arrLog = new ArrayList();
                        arrLog.Add(MachineID + "  " + d.IO_Address + " 长度" + d.Length + "  值" + string.Join(",", strSetValue) + "   Send");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);
                        // Each write adds an unacknowledged entry keyed by its start address,
                        // which the completion handler matches against the first key of the reply.
                        listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                        break;
                    case "Tolerance":
                        // Tolerances use the same ×10000 scale, so 0.02 is sent as 200.
                        strSetValue = listWorkOrderFormulas.Select(sv => Math.Floor(sv.Tolerance * 10000).ToString()).ToArray();
                        FpDownLoadTolerance.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.D, d.IO_Address, strSetValue.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                        arrLog = new ArrayList();
                        arrLog.Add(MachineID + "  " + d.IO_Address + " 长度" + d.Length + "  值" + string.Join(",", strSetValue) + "   Send");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);
                        listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                        break;
                    case "MaterialNo":
                        // Material numbers are sent as text through ConvertStringToASCII with
                        // width 4 and the device's Step, not as numbers.
                        strSetValue = listWorkOrderFormulas.Select(sv => sv.MaterialNo.ToString()).ToArray();
                        FpDownLoadMaterialNo.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.D, d.IO_Address, Function.GetIns().ConvertStringToASCII(strSetValue, 4, d.Step));
                        arrLog = new ArrayList();
                        arrLog.Add(MachineID + "  " + d.IO_Address + " 长度" + d.Length + "  值" + string.Join(",", strSetValue) + "   Send");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);
                        listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                        break;
                    case "FormulaNo":
                        // The order's product number goes into the FormulaNo block as text.
                        FpDownLoadFormula.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.D, d.IO_Address, Function.GetIns().ConvertStringToASCII(new string[] { workOrderFormula.ProductNo }, 4, d.Step));
                        arrLog = new ArrayList();
                        arrLog.Add(MachineID + "  " + d.IO_Address + " 长度" + d.Length + "  值" + workOrderFormula.ProductNo + "   Send");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);
                        listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                        break;
                    case "Batch":
                        // Batch is the order's total. StartBatch below carries the CurrentBatch
                        // value that GetWorkOrder loaded from the database.
                        FpDownLoadBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.D, d.IO_Address, new string[] { Function.GetIns().Convert10To16(int.Parse(workOrderFormula.Batch.ToString()), 4) });
                        arrLog = new ArrayList();
                        arrLog.Add(MachineID + "  " + d.IO_Address + " 长度" + d.Length + "  值" + workOrderFormula.Batch.ToString() + "   Send");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);
                        listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                        break;
                    case "StartBatch":
                        FpDownLoadStartBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.D, d.IO_Address, new string[] { Function.GetIns().Convert10To16(int.Parse(workOrderFormula.StartBatch.ToString()), 4) });
                        arrLog = new ArrayList();
                        arrLog.Add(MachineID + "  " + d.IO_Address + " 长度" + d.Length + "  值" + workOrderFormula.StartBatch.ToString() + "   Send");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);
                        listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                        break;
                }
            }
            }
            // Polls isDownLoad every 100 ms for 30 rounds (i = 0 to 29), so the caller blocks for
            // at most about 3 seconds; the loop ends early once every block is acknowledged.
            using (Task task = new Task(() =>
            {
                for (int i = 0; i * 100 < 3000; i++)
                {
                    if (isDownLoad) break;
                    Thread.Sleep(100);
                }
            }))
            {
                task.Start();
                task.Wait();
            }

            // If not all blocks were acknowledged in time, the whole download is sent again from a
            // BackgroundWorker while this call returns. That includes blocks already acknowledged,
            // because the retry clears listFormulas. This repeats until one round completes.
            if (!isDownLoad)
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        DownLoad();
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    /// <summary>
    /// Runs once for each completed formula block write; the last acknowledgement moves the order
    /// to state 2 and raises DownLoadComplete.
    /// </summary>
    void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        try
        {
            arrLog = new ArrayList();
            foreach (string key in pointValue.Keys)
            {
                arrLog.Add(MachineID + "  " + key + " " + pointValue[key]);
            }
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);


            bool allAcknowledged;
            lock (listFormulas)
            {
                // The reply's first key is taken as the block's start address, and a key matching
                // no entry leaves the list unchanged. An empty reply throws here and is only
                // logged.
                var v = listFormulas.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                if (v != null)
                {
                    v.ISWeighing = true;
                }
                // Example: six blocks written and five acknowledged leaves one false entry, so
                // nothing happens; the sixth reply leaves none. The result is computed inside the
                // lock but acted on outside it, so the slower steps below do not hold the lock.
                allAcknowledged = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
            }
            if (allAcknowledged)
            {
                // Ends DownLoad's wait loop, which then skips its retry.
                isDownLoad = true;
                arrLog = new ArrayList();
                arrLog.Add(MachineID + " 配方写入成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
                // Sets the work order to state 2 in the database; the update runs on a worker and
                // does not delay DownLoadON.
                UpdateWorkOrderState(workOrderFormula.WorkOrderNo, 2);


                // arrLog still holds the success line, so this second write logs both lines.
                arrLog.Add("配方下载完成 ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
                // Raises the DownLoadComplete relay. This handler blocks for up to about 3 seconds
                // while DownLoadON waits for its own acknowledgement.
                DownLoadON();
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }

    void RMMUploadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
    {
        try
        {
            arrLog = new ArrayList();

            foreach (string key in DeviceValue.Keys)
            {
                arrLog.Add(MachineID + "  " + key + " " + DeviceValue[key]);
            }
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);

            // Counts the watched points that read exactly "1"; the upload starts only when all of
            // them do. Example: signal 1 and handshake 0 give 1 of 2, and nothing happens.
            var newPair = from pair in DeviceValue
                          where DeviceValue[pair.Key] == "1"
                          select pair;
            if (newPair.Count() == DeviceValue.Count)
            {
                arrLog = new ArrayList();
                arrLog.Add("开始获取数据");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
                UpLoadON();
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }

    /// <summary>
    /// First upload step: raises the UpLoad and UpLoadComplete points and waits for the controller
    /// to acknowledge.
    /// </summary>
    void UpLoadON()
    {
        try
        {
            isUpLoadON = false;
            Device UploadSign = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoad").FirstOrDefault();
            Device UploadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
            // One mixed write sets both points to 1. If either device is missing from the
            // Interaction group, the lookup throws and the error is only logged.
            FpUpLoadON.WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.W, new string[,] { { UploadSign.IO_Address, "1" }, { UploadComplete.IO_Address, "1" } });


            // Same three-second wait as DownLoad; without an acknowledgement the write is resent
            // from a worker until one arrives.
            using (Task task = new Task(() =>
            {
                for (int i = 0; i * 100 < 3000; i++)
                {
                    if (isUpLoadON) break;
                    Thread.Sleep(100);
                }
            }))
            {
                task.Start();
                task.Wait();
            }

            if (!isUpLoadON)
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        UpLoadON();
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpUpLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        try
        {
            // Set before GetWeighing because GetWeighing blocks for up to about 3 seconds; set
            // afterwards, UpLoadON's wait loop could time out and resend.
            isUpLoadON = true;
            GetWeighing();
            arrLog = new ArrayList();
            foreach (string key in pointValue.Keys)
            {
                // Reply values pass through Convert16To10 only for logging.
                arrLog.Add(MachineID + "  " + key + "  ON 返回值   " + Function.GetIns().Convert16To10(pointValue[key]));
            }
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual, MachineID);
            arrLog.Add("开始数据上传 ");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }

    void GetWeighing()
    {
        try
        {
            isWeighingComplete = false;
            Group g = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();
            string strReadTime = "";
            // Collects the addresses of the eight channel weights and CurrentBatch into one comma
            // list so that all of them arrive in a single mixed read. Three devices at A, B and C
            // give "A,B,C".
            foreach (Device d in g.listDevices)
            {
                switch (d.Title)
                {
                    case "01":
                    case "02":
                    case "03":
                    case "04":
                    case "05":
                    case "06":
                    case "07":
                    case "08":
                    case "CurrentBatch":
                        strReadTime += (strReadTime == "" ? "" : ",") + d.IO_Address;
                        break;
                }
            }
            // If the group lists none of these titles, strReadTime stays empty and Split yields
            // one empty address.
            FpUpLoad.ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.R, strReadTime.Split(','));
            // Waits up to about 3 seconds for the read handler to set isWeighingComplete, and
            // rereads from a worker if it was not set.
            using (Task task = new Task(() =>
            {
                for (int i = 0; i * 100 < 3000; i++)
                {
                    if (isWeighingComplete) break;
                    Thread.Sleep(100);
                }
            }))
            {
                task.Start();
                task.Wait();
            }

            if (!isWeighingComplete)
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        GetWeighing();
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpUpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        try
        {
            // A reply that arrives when no read is pending is ignored.
            if (isWeighingComplete)
            {
                return;
            }
            // Set at once, so a second reply for the same read returns at the guard above instead
            // of saving the batch twice.
            isWeighingComplete = true;
            Group g = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();
            WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
            WeighingRecordModel weighingRecordModel;
            foreach (string key in pointValue.Keys)
            {
                // Each reply key is matched to the device with that address; the inner break stops
                // at the first match.
                foreach (Device d in g.listDevices)
                {
                    if (key == d.IO_Address)
                    {
                        switch (d.Title)
                        {
                            case "CurrentBatch":
                                // CurrentBatch is stored in both the barcode model and
                                // workOrderFormula, and the latter then stamps each record's Batch
                                // below.
                                workOrderCompletionBarcodeModel.CurrentBatch = Function.GetIns().Convert16To10(pointValue[key]);
                                workOrderFormula.CurrentBatch = Function.GetIns().Convert16To10(pointValue[key]);
                                break;
                            case "01":
                            case "02":
                            case "03":
                            case "04":
                            case "05":
                            case "06":
                            case "07":
                            case "08":
                                // Channel weights are divided by 10000, matching the download
                                // scale: a value of 12345 from Convert16To10 becomes 1.2345. It is
                                // stored under "MS." plus the title, so "03" becomes "MS.03".
                                UpdateWeighingValue("MS." + d.Title, decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / 10000);
                                break;
                        }
                        break;
                    }
                }
            }
            workOrderCompletionBarcodeModel.WorkOrderNo = workOrderFormula.WorkOrderNo;
            workOrderCompletionBarcodeModel.ProductNo = workOrderFormula.ProductNo;
            workOrderCompletionBarcodeModel.Batch = workOrderFormula.Batch;
            if (SysteSetting.MESExist)
            {
                // The local barcode is assigned first as a fallback; if GetBarcode throws, this
                // value stays.
                workOrderCompletionBarcodeModel.Barcode = workOrderFormula.WorkOrderNo + workOrderCompletionBarcodeModel.CurrentBatch.ToString("0000");
                try
                {
                    // Both GetBarcode arguments are built from BU_Code or an "AWS_" prefix, the
                    // configured MachineID, and this station's device name.
                    workOrderCompletionBarcodeModel.Barcode = b_WeighingRecord.GetBarcode(SysteSetting.BU_Code + SysteSetting.MachineID.ToString() + deviceService.Name, "AWS_" + SysteSetting.MachineID.ToString() + deviceService.Name);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                }
            }
            else
            {
                // The work order number followed by CurrentBatch padded to four digits: order A100
                // at batch 7 gives A1000007.
                workOrderCompletionBarcodeModel.Barcode = workOrderFormula.WorkOrderNo + workOrderCompletionBarcodeModel.CurrentBatch.ToString("0000");
            }


            // Only channels with a positive WeighingValue become records; channels at zero are
            // left out.
            workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
            foreach (WorkOrderFormula wf in listWorkOrderFormulas)
            {
                if (wf.WeighingValue > 0)
                {
                    weighingRecordModel = new WeighingRecordModel();

                    weighingRecordModel.WorkOrderNo = workOrderFormula.WorkOrderNo;
                    weighingRecordModel.Batch = workOrderFormula.CurrentBatch;
                    weighingRecordModel.ChannelNo = wf.ChannelNo;
                    weighingRecordModel.MaterialNo = wf.MaterialNo;
                    weighingRecordModel.WeighingValue = wf.WeighingValue;
                    weighingRecordModel.SetValue = wf.SetValue;
                    weighingRecordModel.MaterialName = wf.MaterialName;
                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                }
            }

            // Saving and printing run on workers, so this handler goes on to the handshake step
            // without waiting for the database.
            AddBarcode(workOrderCompletionBarcodeModel);

            arrLog = new ArrayList();
            arrLog.Add("数据上传成功");
            arrLog.Add("获取成功信号 ON");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
            // Acts on the UploadHandshake device; RNUploadDevice_DeviceActionComplete then clears
            // the upload points through UpLoadOFF.
            UploadDeviceRun();
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void UploadDeviceRun()
    {
        if (RNUploadDevice != null)
        {
            RNUploadDevice.DeviceAction();
        }
    }
    /// <summary>
    /// Ends the upload cycle once the handshake action finishes.
    /// </summary>
    void RNUploadDevice_DeviceActionComplete(string ActionEventArgs)
    {
        UpLoadOFF();
    }

    void UpLoadOFF()
    {
        try
        {
            isUpLoadOFF = false;
            Device UploadSign = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoad").FirstOrDefault();
            Device UploadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
            // Mirrors UpLoadON: both points go back to 0 in one mixed write, with the same
            // three-second wait and resend.
            FpUpLoadOFF.WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.W, new string[,] { { UploadSign.IO_Address, "0" }, { UploadComplete.IO_Address, "0" } });


            using (Task task = new Task(() =>
            {
                for (int i = 0; i * 100 < 3000; i++)
                {
                    if (isUpLoadOFF) break;
                    Thread.Sleep(100);
                }
            }))
            {
                task.Start();
                task.Wait();
            }

            if (!isUpLoadOFF)
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        UpLoadOFF();
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpUpLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        // Only releases UpLoadOFF's wait loop.
        isUpLoadOFF = true;
    }

    void RealTimeValue()
    {
        try
        {
            Group g = deviceService.listGroups.Where(n => n.Name == "RealTimeValue").FirstOrDefault();
            string strReadTime = "";
            foreach (Device d in g.listDevices)
            {
                // Joins the address of every device in the RealTimeValue group, so adding a device
                // to that group adds it to the poll.
                strReadTime += (strReadTime == "" ? d.IO_Address : "," + d.IO_Address);
            }

            // Sends a read once a second; replies are handled by
            // FpRealTimeValue_ReadMixedDataComplete.
            Task task = new Task(() =>
            {
                while (true)
                {
                    FpRealTimeValue.ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.R, strReadTime.Split(','));
                    Thread.Sleep(1000);
                }
            });
            task.Start();
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpRealTimeValue_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        try
        {
            // The group is looked up again for every reply; if it is missing, the reply is
            // ignored.
            Group g = deviceService.listGroups.Where(n => n.Name == "RealTimeValue").FirstOrDefault();
            if (g != null)
            {
                foreach (Device d in g.listDevices)
                {
                    foreach (string key in pointValue.Keys)
                    {
                        if (d.IO_Address == key)
                        {
                            switch (d.Title)
                            {
                                case "MeteringFlag01":
                                    // Each flag is true only for the exact text "1"; any other
                                    // value, including "0" or "01", clears it.
                                    meterFlag.Metering_NO_01 = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "MeteringFlag02":
                                    meterFlag.Metering_NO_02 = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "MeteringFlag03":
                                    meterFlag.Metering_NO_03 = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "MeteringFlag04":
                                    meterFlag.Metering_NO_04 = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "MeteringFlag05":
                                    meterFlag.Metering_NO_05 = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "MeteringFlag06":
                                    meterFlag.Metering_NO_06 = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "MeteringFlag07":
                                    meterFlag.Metering_NO_07 = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "MeteringFlag08":
                                    meterFlag.Metering_NO_08 = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "Metering":
                                    meterFlag.Metering = (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "DownLoadComplete":
                                    // DownloadComplete is what RunMetering checks before it starts
                                    // a new order.
                                    meterFlag.DownloadComplete= (pointValue[key].ToString() == "1" ? true : false);
                                    break;
                                case "RealScaleValue":
                                    // The scale value uses a factor of 10, not 10000: a value of
                                    // 1234 becomes 123.4.
                                    workOrderFormula.RealScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / 10;
                                    break;
                            }
                            break;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }

    void GoodCommunication()
    {
        try
        {
            // The device is looked up once. The loop then writes 1 to the same relay every 3
            // seconds with no acknowledgement check, because its handler is empty.
            Device communicationDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "GoodCommunication").FirstOrDefault();
            Task task = new Task(() =>
            {
                while (true)
                {
                    FpGoodCommunication.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.M, communicationDevice.IO_Address, new string[] { "1" });
                    Thread.Sleep(3000);
                }
            });
            task.Start();
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpGoodCommunication_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
    {

    }


    /// <summary>
    /// Pulses the Stop relay to 1 and later back to 0; the OFF step's handler then clears the
    /// DownLoadComplete relay.
    /// </summary>
    public void MeteringStop()
    {
        try
        {
            isMeteringStopON = false;
            Device d = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Stop").FirstOrDefault();
            FpMeteringStopON.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.M, d.IO_Address, new string[] { "1" });

            // Same wait and resend scheme as the other writes; on acknowledgement the handler
            // schedules the OFF write.
            using (Task task = new Task(() =>
            {
                for (int i = 0; i * 100 < 3000; i++)
                {
                    if (isMeteringStopON) break;
                    Thread.Sleep(100);
                }
            }))
            {
                task.Start();
                task.Wait();
            }

            if (!isMeteringStopON)
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        MeteringStop();
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpMeteringStopON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        try
        {
            isMeteringStopON = true;
            arrLog = new ArrayList();
            arrLog.Add("PC 计量终止 ON Complete");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
            // The OFF write is delayed 2 seconds on a worker, so the Stop relay stays at 1 for at
            // least that long while this handler returns at once.
            using (BackgroundWorker work = new BackgroundWorker())
            {
                work.DoWork += (send, args) =>
                {
                    Thread.Sleep(2000);
                    arrLog = new ArrayList();
                    arrLog.Add("计量终止 OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
                    MeteringStopOFF();
                };
                work.RunWorkerCompleted += (send, args) =>
                {
                    work.Dispose();
                };
                work.RunWorkerAsync();
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void MeteringStopOFF()
    {
        try
        {
            isMeteringStopOFF = false;
            Device d = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Stop").FirstOrDefault();
            FpMeteringStopOFF.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.M, d.IO_Address, new string[] { "0" });

            using (Task task = new Task(() =>
            {
                for (int i = 0; i * 100 < 3000; i++)
                {
                    if (isMeteringStopOFF) break;
                    Thread.Sleep(100);
                }
            }))
            {
                task.Start();
                task.Wait();
            }
            if (!isMeteringStopOFF)
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        MeteringStopOFF();
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpMeteringStopOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        try
        {
            arrLog = new ArrayList();
            arrLog.Add("PC 计量终止 OFF Complete");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
            // DownLoadOFF runs before isMeteringStopOFF is set and waits up to about 3 seconds for
            // its own acknowledgement, so MeteringStopOFF's wait loop sees the flag only after
            // that.
            DownLoadOFF();
            isMeteringStopOFF = true;
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }


    /// <summary>
    /// Updates the batch count locally and in the controller. Like DownLoad, this write converts
    /// the batch to 4-digit hex first.
    /// </summary>
    public void ChangeBatch(int Batch)
    {
        try
        {
            // The Batch device of the Formula group, the same register DownLoad writes.
            Device d = deviceService.listGroups.Where(g => g.Name == "Formula").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Batch").FirstOrDefault();
            // The local total changes before the write. No acknowledgement wait follows, because
            // FpChangeBatch_WriteSeriesDataComplete is empty.
            workOrderFormula.Batch = Batch;
            FpChangeBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.D, d.IO_Address, new string[] { Function.GetIns().Convert10To16(Batch, 4) });
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpChangeBatch_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
    {

    }

    void meterFlag_MeterChange(bool isMetering, string strChannelNO)
    {
        WorkOrderFormula wf;
        if (isMetering)
        {
            try
            {
                // strChannelNO has to be in the "MS.nn" form of strChannelNo to match; an
                // unmatched channel leaves SetValue unchanged.
                wf = listWorkOrderFormulas.Where(cn => cn.ChannelNo == strChannelNO).FirstOrDefault();
                if (wf != null)
                {
                    // The active channel's set value is multiplied by 1000, so 0.25 becomes 250. A
                    // change to not metering leaves SetValue alone.
                    workOrderFormula.SetValue = wf.SetValue * 1000;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }
    }
    /// <summary>
    /// When metering ends, the order and its channel rows are dropped, meterFlag is disposed and
    /// the DownLoadComplete relay is cleared, which blocks this handler for up to about 3 seconds.
    /// </summary>
    void meterFlag_MeteringChange(bool isMetering)
    {
        if (!isMetering)
        {
            workOrderFormula.Dispose();
            listWorkOrderFormulas.Clear();
            meterFlag.Dispose();
            DownLoadOFF();
        }
    }
    void meterFlag_DownloadCompleteChange(bool isDownloadComplete)
    {
    }


    void DownLoadON()
    {
        try
        {
            isDownLoadON = false;
            Device d = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
            // Sets the DownLoadComplete relay to 1; it is reached from
            // FpDownLoad_WriteSeriesDataComplete once all formula blocks are acknowledged.
            FpDownLoadON.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.M, d.IO_Address, new string[] { "1" });

            using (Task task = new Task(() =>
            {
                for (int i = 0; i * 100 < 3000; i++)
                {
                    if (isDownLoadON) break;
                    Thread.Sleep(100);
                }
            }))
            {
                task.Start();
                task.Wait();
            }
            if (!isDownLoadON)
            {


                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        DownLoadON();
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpDownLoadON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        isDownLoadON = true;
    }

    void DownLoadOFF()
    {
        try
        {
            isDownLoadOFF = false;
            Device d = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
            // Clears the DownLoadComplete relay; it is called from the metering stop path and when
            // metering ends.
            FpDownLoadOFF.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.M, d.IO_Address, new string[] { "0" });

            using (Task task = new Task(() =>
            {
                for (int i = 0; i * 100 < 3000; i++)
                {
                    if (isDownLoadOFF) break;
                    Thread.Sleep(100);
                }
            }))
            {
                task.Start();
                task.Wait();
            }

            if (!isDownLoadOFF)
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        DownLoadOFF();
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void FpDownLoadOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
    {
        isDownLoadOFF = true;
    }


    bool GetWorkOrder()
    {
        try
        {
            // Returns true when the query yields at least one row; a result with no table or no
            // rows, or any exception, returns false.
            DataSet ds = b_workOrder.GetWorkOrder(MachineID);
            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Rows are grouped by order header. If several groups come back, each one
                    // overwrites workOrderFormula and rebuilds the list, so the last group wins.
                    var groupChannel = chWorkOrderFOrmula.ConvertToList(ds.Tables[0]).GroupBy(w => new { w.WorkOrderNo, w.ProductNo, w.Batch, w.OrderState, w.CurrentBatch }).ToList();
                    foreach (var g in groupChannel)
                    {
                        workOrderFormula.WorkOrderNo = g.Key.WorkOrderNo;
                        workOrderFormula.ProductNo = g.Key.ProductNo;
                        workOrderFormula.Batch = g.Key.Batch;
                        // StartBatch and CurrentBatch both start at the stored CurrentBatch.
                        workOrderFormula.StartBatch = g.Key.CurrentBatch;
                        workOrderFormula.CurrentBatch = g.Key.CurrentBatch;
                        listWorkOrderFormulas.Clear();
                        // Always builds eight rows, one per channel key. A channel with no
                        // matching row gets only ChannelNo and ChannelNoSort, and its other fields
                        // stay at their defaults.
                        for (int i = 0; i < strChannelNo.Length; i++)
                        {
                            WorkOrderFormula wf = new WorkOrderFormula();
                            wf.ChannelNo = strChannelNo[i];
                            wf.ChannelNoSort = i + 1;
                            foreach (var s in g.ToList())
                            {
                                // If two rows name the same channel, the later one overwrites the
                                // earlier.
                                if (strChannelNo[i] == s.ChannelNo)
                                {
                                    wf.WorkOrderNo = g.Key.WorkOrderNo;
                                    wf.ProductNo = g.Key.ProductNo;
                                    wf.Batch = g.Key.Batch;
                                    wf.CurrentBatch = g.Key.CurrentBatch;
                                    wf.MaterialNo = s.MaterialNo;
                                    wf.MaterialName = s.MaterialName;
                                    wf.SetValue = s.SetValue;
                                    wf.Tolerance = s.Tolerance;
                                }
                            }
                            listWorkOrderFormulas.Add(wf);
                        }
                    }
                    return true;
                }
                else
                {

                    return false;
                }
            }
            else
            {

                return false;
            }

        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);

            return false;
        }
    }
    /// <summary>
    ///  开始计量
    /// </summary>
    /// <returns></returns>
    public bool RunMetering()
    {
        try
        {
            // Refuses to start while the controller still reports DownloadComplete from an earlier
            // formula.
            if (meterFlag.DownloadComplete)
            {
                return false;
            }
            arrLog = new ArrayList();
            arrLog.Add(MachineID + " 开始获取工单");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);

            if (GetWorkOrder())
            {
                arrLog = new ArrayList();
                arrLog.Add(MachineID + " 工单获取成功");
                arrLog.Add(MachineID + " 开始写入配方");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);

                // DownLoad blocks for up to about 3 seconds and may leave a retry running. So true
                // means an order was found and its download started, not that the download was
                // acknowledged.
                DownLoad();
                return true;
            }
            else
            {
                arrLog = new ArrayList();
                arrLog.Add(MachineID + " 工单获取成功,未获取到工单");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
                return false;
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            return false;
        }
    }
    /// <summary>
    /// 自动查找工单信息
    /// </summary>
    void PCUnReadyGetWork()
    {
        arrLog = new ArrayList();
        arrLog.Add(MachineID + " 开始获取工单");
        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
        using (BackgroundWorker work = new BackgroundWorker())
        {
            work.DoWork += (send, args) =>
            {
                bool Isgrid = false;
                // Tries every 5 seconds until a work order is found. The sleep also runs after the
                // successful try, so DownLoad starts about 5 seconds after the order is found.
                while (!Isgrid)
                {
                    Isgrid = GetWorkOrder();
                    Thread.Sleep(5 * 1000);
                }
            };
            // RunWorkerCompleted is raised on the caller's synchronization context, so when this
            // method is called from the UI thread, DownLoad and its wait run there.
            work.RunWorkerCompleted += (send, args) =>
            {
                arrLog = new ArrayList();
                arrLog.Add(MachineID + " 工单获取成功");
                arrLog.Add(MachineID + " 开始写入配方");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Store, MachineID);
                work.Dispose();
                DownLoad();
            };
            work.RunWorkerAsync();
        }
    }
    void UpdateWeighingValue(string strChannelNo, decimal weighingValue)
    {
        try
        {
            // Looks the channel up by its "MS.nn" key; a key with no row is ignored.
            WorkOrderFormula wf = listWorkOrderFormulas.Where(cn => cn.ChannelNo == strChannelNo).FirstOrDefault();
            if (wf != null)
            {
                wf.WeighingValue = weighingValue;
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
        }
    }
    void AddBarcode(WorkOrderCompletionBarcodeModel wcbm)
    {
        try
        {
            // First step of the save chain: the real-time records are written on a worker, and
            // AddWeighingRecord starts only when that finishes, so the two writes for one batch do
            // not overlap. A failed write is logged and the chain still continues.
            using (BackgroundWorker work = new BackgroundWorker())
            {
                work.DoWork += (send, args) =>
                {
                    try
                    {
                        bWeighingRecord.AddRealTimeWeighingRecord(wcbm.listWeighingRecordModels);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                    }
                };
                work.RunWorkerCompleted += (send, args) =>
                {
                    AddWeighingRecord(wcbm);
                    work.Dispose();
                };
                work.RunWorkerAsync();
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void AddWeighingRecord(WorkOrderCompletionBarcodeModel wcbm)
    {
        try
        {
            using (BackgroundWorker work = new BackgroundWorker())
            {
                work.DoWork += (send, args) =>
                {
                    try
                    {
                        // PrintBarcode catches its own errors, so a failed print does not keep the
                        // record from being saved.
                        PrintBarcode(wcbm);
                        bWeighingRecord.AddWeighingRecord(wcbm);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                    }
                };
                work.RunWorkerCompleted += (send, args) =>
                {
                    // Batch is the order total. With Batch 10, a CurrentBatch of 10 closes the
                    // order with state 3 and disposes workOrderFormula, while a CurrentBatch of 7
                    // moves the local count to 8.
                    if (wcbm.Batch <= wcbm.CurrentBatch)
                    {
                        UpdateWorkOrderState(wcbm.WorkOrderNo, 3);
                        workOrderFormula.Dispose();
                    }
                    else
                    {
                        workOrderFormula.CurrentBatch = workOrderFormula.CurrentBatch + 1;
                    }
                    // BatchComplete is raised in both cases, after the state decision.
                    WorkOrderBatchComplete(wcbm);
                    work.Dispose();
                };
                work.RunWorkerAsync();
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void PrintBarcode(WorkOrderCompletionBarcodeModel wcbm)
    {
        try
        {
            if (!SysteSetting.PrintBarcode || !SysteSetting.IsPrint) return;
            if (printService != null)
            {
                if (printService.printWords != null)
                {
                    foreach (var p in printService.printWords)
                    {
                        // Each word's Content is rebuilt from its fixed Text plus the current
                        // value, so no value carries over from an earlier batch.
                        string Content = p.Text;
                        // wrm is the first record with a positive set value, recomputed for every
                        // print word. If none exists it is null, a MaterialNo or MaterialName word
                        // then throws, the catch logs it and the label is not printed.
                        WeighingRecordModel wrm = wcbm.listWeighingRecordModels.Where(sv => sv.SetValue > 0).FirstOrDefault();
                        switch (p.Key)
                        {
                            case "WorkCommand":
                                p.Content = Content + wcbm.WorkOrderNo;
                                break;
                            case "Batch":
                                p.Content = Content + wcbm.CurrentBatch.ToString();
                                break;
                            case "FormulaName":
                                p.Content = Content + wcbm.ProductNo;
                                break;
                            case "MaterialPackageWeight":
                                // Total weight of all records times 1000, with a " g" suffix:
                                // records of 0.5 and 0.25 give "750 g".
                                p.Content = Content + ((double)wcbm.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000).ToString() + " g";
                                break;
                            case "MachineName":
                                p.Content = Content + MachineID;
                                break;
                            case "WeighingTime":
                                p.Content = Content + DateTime.Now.ToString();
                                break;
                            case "MaterialNo":
                                p.Content = Content + wrm.MaterialNo;
                                break;
                            case "MaterialName":
                                p.Content = Content + wrm.MaterialName;
                                break;
                        }
                    }
                }
                if (printService.printCodes != null)
                {
                    // Every barcode element receives the same barcode string.
                    printService.printCodes.ForEach(b => b.Code = wcbm.Barcode);
                }
                printService.TSCBarcodePrint();
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    void UpdateWorkOrderState(string WorkOrderNo, int state)
    {
        try
        {
            using (BackgroundWorker work = new BackgroundWorker())
            {
                // The database update and B_MainForm.RefreshWorkOrderList run on a worker. This
                // class passes 2 after the formula download is acknowledged and 3 after the last
                // batch is saved.
                work.DoWork += (send, args) =>
                {
                    try
                    {
                        b_workOrder.UpdateWorkOrderState(WorkOrderNo, state);
                        B_MainForm.RefreshWorkOrderList();
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                    }
                };
                work.RunWorkerCompleted += (send, args) =>
                {
                    work.Dispose();
                };
                work.RunWorkerAsync();
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }

    /// <summary>
    /// 初始化通道号
    /// </summary>
    /// <returns></returns>
    bool InitScaleQueue_ChannelNO()
    {
        try
        {
            for (int i = 0; i < strChannelNo.Length; i++)
            {
                // Index 0 gives "MS.01" and index 7 gives "MS.08"; these keys must match the "MS."
                // plus title keys built from upload replies.
                strChannelNo[i] = "MS." + (i+1).ToString("00");

            }
            return true;
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            return false;
        }
    }


    /// <summary>
    /// 通知批次完成
    /// </summary>
    /// <param name="workOrderCompletionBarcodeModel"></param>
    void WorkOrderBatchComplete(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
    {
        try
        {
            // Skipped when there are no subscribers; otherwise the handlers run on a worker
            // thread, and their exceptions are logged instead of reaching the save chain.
            if (BatchComplete != null)
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        try
                        {
                            // Passes the batch just recorded from the reply, not the local count
                            // that AddWeighingRecord incremented.
                            BatchComplete(workOrderCompletionBarcodeModel.WorkOrderNo,workOrderCompletionBarcodeModel.CurrentBatch);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                        }
                    };
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
        }
        catch (Exception ex)
        {
            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
        }
    }
    #endregion

}
