/*
 * Drives one weighing station's controller through several DeviceService.FatekProtocol objects. It
 * polls a group of controller points once a second and acts on edges of the Ready and Upload bits.
 * When Ready falls, it asks the database every 5 s until an order exists, writes the order to the
 * Formula group, sets Ready back to 1 once every write is acknowledged, and marks the order state
 * 2. When Upload rises, it reads the actual value and batch, then saves, prints and reports the
 * record, writes the next batch or marks the order state 3, and pulses PCReceive. workOrderFormula
 * is the state all these worker-thread paths share, and each confirmed write retries every ~3 s
 * until its handler answers.
 */
using AutoScale.BLL.Manual;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model.Manual;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AutoScale.Business.StationUI.Manual
{
    /// <summary>
    /// AutoScale.xaml 的交互逻辑
    /// </summary>
    public partial class AutoScale : UserControl
    {
        /// <summary>
        /// Replaced by the constructor argument. It selects the device and printer entries,
        /// prefixes log lines, and builds the channel string "SS.0" + MachineID. ID 3 gives
        /// "SS.03", which both the stock lookup and the weighing records use.
        /// </summary>
        private string MachineID = "-1";

        #region  参数
        #region 设备交互
        /// <summary>
        /// 设备服务
        /// </summary>
        private global::AutoScale.Business.Common.SystemClass.DeviceService deviceService;

        /// <summary>
        /// 打印条码机
        /// </summary>
        private PrintBarcode printService;

        /// <summary>
        /// 文档控制流
        /// </summary>
        private ArrayList arrLog;
        #endregion

        #region 数据交互
        /// <summary>
        /// 参数下载
        /// </summary>
        #region 设定值
        //设定值
        private DeviceService.FatekProtocol FpDownLoadSetValue;
        //批次
        private DeviceService.FatekProtocol FpDownLoadBatch;
        //起始计量批
        private DeviceService.FatekProtocol FpDownLoadStartBatch;
        //当前计量批
        private DeviceService.FatekProtocol FpDownLoadCurrentBatch;
        //工单号
        private DeviceService.FatekProtocol FpDownLoadWorkOrderNo;
        //产品名
        private DeviceService.FatekProtocol FpDownLoadFormulaNo;
        //原料号
        private DeviceService.FatekProtocol FpDownLoadMaterialNo;
        #endregion

        #region 更新参数
        //当前计量批
        private DeviceService.FatekProtocol FpCurrentBatch;
        #endregion
        /// <summary>
        /// 反馈数据
        /// </summary>
        #region 实时数据
        //配方参数 读取服务
        private DeviceService.FatekProtocol FpRealTimeValue;
        #endregion

        /// <summary>
        /// 修改批次
        /// </summary>
        private DeviceService.FatekProtocol FpChangeBatch;

        #region 交流数据
        //PCReady 和 PLCREady
        private DeviceService.FatekProtocol FpPCReady;

        //获取数据
        private DeviceService.FatekProtocol FpGetWeighing;

        //Receive ON
        private DeviceService.FatekProtocol FpReceiveON;

        //Receive OFF
        private DeviceService.FatekProtocol FpReceiveOFF;

        //MeteringStop
        private DeviceService.FatekProtocol FpMeteringStop;
        #endregion

        #region PLC 交互参数
        //BOOL    计量开始
        private bool _PCReady = true;
        /// <summary>
        /// This value mirrors the controller's Ready bit, refreshed about once a second by
        /// FpRealTimeValue_ReadMixedDataComplete. Only a change acts, and a falling edge clears the
        /// current formula and starts fetching the next order (PCUnReadyGetWork). Ready rises
        /// again only once that order is downloaded, so one fetch runs per falling edge.
        /// </summary>
        public bool PCReady
        {
            get
            {
                return _PCReady;
            }
            set
            {
                // Only a change of value acts, so repeated 0s from the once-a-second poll do not
                // fetch again. _PCReady starts true, so a controller that reports 0 on the first
                // poll already counts as a falling edge and starts a fetch at once.
                if (_PCReady != value)
                {
                    _PCReady = value;

                    if (value)
                    {
                    }
                    else
                    {
                        // The formula is disposed before the fetch starts, so GetWorkOrder fills
                        // its fields again from the database rather than adding to the previous
                        // order.
                        workOrderFormula.Dispose();
                        // PCUnReadyGetWork only starts a worker and returns, so the realtime read
                        // handler that runs this setter is not held up by the database loop or the
                        // download.
                        PCUnReadyGetWork();
                    }
                }
            }
        }
        //Bool 上传标记
        private bool _Upload = false;
        public bool Upload
        {
            set
            {
                if (_Upload != value)
                {
                    _Upload = value;

                    // Acts on the rising edge only. Upload staying 1 over later polls does not
                    // read again, and the falling edge does nothing. GetWeighing waits up to about
                    // 3 s for its reply, and this setter runs inside the realtime read handler, so
                    // that handler is held for that time.
                    if (value)
                    {

                        arrLog = new ArrayList();
                        arrLog.Add(MachineID + " 开始获取称量数据");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME);
                        GetWeighing();
                    }
                    else
                    {
                    }
                }
            }
        }
        //BOOL PLC状态
        private bool _PLCRun = false;
        /// <summary>
        /// PLCRun, PLCMeteringComplete and PLCEmptyBucket only store the polled value when it
        /// changes. None of them has a getter, and neither edge triggers any action.
        /// </summary>
        public bool PLCRun
        {
            set
            {
                if (_PLCRun != value)
                {
                    _PLCRun = value;

                    if (value)
                    {
                    }
                    else
                    {
                    }
                }
            }
        }

        //BOOL 计量开始
        private bool _PLCMetering = false;
        public bool PLCMetering
        {
            set
            {
                if (_PLCMetering != value)
                {
                    _PLCMetering = value;
                    // Passes each change of the polled Metering bit to the shared formula object,
                    // so its Metering follows the controller up to one poll later.
                    workOrderFormula.Metering = value;
                }
            }
        }

        //BOOL 计量完成
        private bool _PLCMeteringComplete = false;
        public bool PLCMeteringComplete
        {
            set
            {
                if (_PLCMeteringComplete != value)
                {
                    _PLCMeteringComplete = value;

                    if (value)
                    {
                    }
                    else
                    {
                    }
                }
            }
        }

        //BOOL 空料桶到位
        private bool _PLCEmptyBucket = false;
        public bool PLCEmptyBucket
        {
            set
            {
                if (_PLCEmptyBucket != value)
                {
                    _PLCEmptyBucket = value;


                    if (value)
                    {
                    }
                    else
                    {
                    }
                }
            }
        }
        #endregion 
        #endregion

        #region 工作流程参数
        /// <summary>
        /// PLC 可以计量
        /// </summary>
        private bool PCReadyON = true;

        /// <summary>
        /// Holds one entry per Formula-group write that DownLoadFormula sent, keyed by IO_Address,
        /// with ISWeighing meaning "acknowledged" here. DownLoadFormula rebuilds the list and the
        /// write handler marks entries, and both hold a lock on the list itself while doing so.
        /// </summary>
        private List<WeighingModel> listFormulas = new List<WeighingModel>();

        /// <summary>
        /// Ten chunks each of the order, product and material numbers as read back from the
        /// controller. They are filled only while the realtime handler's assembly condition holds,
        /// then joined in index order. A chunk that was never filled stays null, and String.Join
        /// treats it as empty.
        /// </summary>
        private string[] strWorkOrderNo = new string[10];
        private string[] strFormulaNo = new string[10];
        private string[] strMaterialNo = new string[10];
        #endregion


        #region 实例化
        /// <summary>
        /// 工单 业务逻辑
        /// </summary>
        private B_WorkOrder b_workOrder = new B_WorkOrder();

        /// <summary>
        /// Shared by every path. Downloads read it, the realtime handler and the weighing reply
        /// write into it, and the batch logic compares its Batch with CurrentBatch. These run on
        /// different worker threads and on the poll callback.
        /// </summary>
        public WorkOrderFormula workOrderFormula = new WorkOrderFormula();
        /// <summary>
        /// Two weighing-record classes with near-identical names. The first (Manual namespace)
        /// stores real-time records, weighing records and stock. The Forms one is used only for
        /// GetBarcode.
        /// </summary>
        private B_WeighingRecord bWeighingRecord = new B_WeighingRecord();
        private global::AutoScale.BLL.Forms.B_WeighingRecord b_WeighingRecord = new BLL.Forms.B_WeighingRecord();
        #endregion

        #region 计量称结果判断逻辑
        /// <summary>
        /// Raised from a worker thread once per weighed batch, with the record's order number and
        /// batch. Subscribers that touch WPF controls must move to the dispatcher themselves.
        /// </summary>
        public delegate void BatchCompleteEventArgs(string WorkOrderNo, int Batch);
        public event BatchCompleteEventArgs BatchComplete;
        #endregion
        #region 配方参数下载
        /// <summary>
        /// isFormula, isMeteringStop, PCReadyON, PCReceiveON, PCReceiveOFF and isWeighingComplete
        /// follow one convention. True means idle or acknowledged. False means a request was sent
        /// and its completion handler has not yet answered, and each waiting loop below polls for
        /// the flag to turn true.
        /// </summary>
        private bool isFormula = true;
        #endregion

        #region 配方参数下载
        private bool isMeteringStop = true;
        #endregion
        /// <summary>
        /// MachineID selects this station's device and printer entries by name. If no device entry
        /// matches, deviceService is null, and the exception in RealTimeValue is only logged.
        /// deviceServiceName, when given, names the device entry instead (ManualAutoScale's positions).
        /// </summary>
        public AutoScale(string MachineID, string deviceServiceName = null)
        {
            InitializeComponent();
            this.MachineID = MachineID;


            // The device lookup uses deviceServiceName when one is given, but the printer lookup
            // on the next line always uses MachineID. With no matching printer entry, printService
            // is null and PrintBarcode does nothing.
            deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == (deviceServiceName ?? MachineID)).FirstOrDefault();
            printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == MachineID).FirstOrDefault();
            //配方下载 定义
            FpDownLoadSetValue = new DeviceService.FatekProtocol();
            // The seven formula writers share one completion handler. It tells their replies apart
            // by the first address key in each reply, matched against listFormulas.
            FpDownLoadSetValue.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

            FpDownLoadBatch = new DeviceService.FatekProtocol();
            FpDownLoadBatch.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

            FpDownLoadStartBatch = new DeviceService.FatekProtocol();
            FpDownLoadStartBatch.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

            FpDownLoadCurrentBatch = new DeviceService.FatekProtocol();
            FpDownLoadCurrentBatch.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

            FpDownLoadWorkOrderNo = new DeviceService.FatekProtocol();
            FpDownLoadWorkOrderNo.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

            FpDownLoadFormulaNo = new DeviceService.FatekProtocol();
            FpDownLoadFormulaNo.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

            FpDownLoadMaterialNo = new DeviceService.FatekProtocol();
            FpDownLoadMaterialNo.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;

            // FpCurrentBatch and FpChangeBatch have empty completion handlers. Their writes are
            // sent once, with no acknowledgement tracking and no retry.
            FpCurrentBatch = new DeviceService.FatekProtocol();
            FpCurrentBatch.WriteSeriesDataComplete += FpCurrentBatch_WriteSeriesDataComplete;

            // FpRealTimeValue is the only reader for the polled group. Its handler drives every
            // edge-triggered property above and the read-back of order data.
            FpRealTimeValue = new DeviceService.FatekProtocol();
            FpRealTimeValue.ReadMixedDataComplete += FpRealTimeValue_ReadMixedDataComplete;

            FpChangeBatch=new DeviceService.FatekProtocol();
            FpChangeBatch.WriteSeriesDataComplete += FpChangeBatch_WriteSeriesDataComplete;

            // Each of these writers backs one flag-and-retry method (FpPCReadyON, ReceiveON,
            // ReceiveOFF, MeteringStop), and its handler sets that method's flag. FpGetWeighing
            // backs GetWeighing in the same way.
            FpPCReady = new DeviceService.FatekProtocol();
            FpPCReady.WriteSeriesDataComplete += FpPCReady_WriteSeriesDataComplete;

            FpGetWeighing = new DeviceService.FatekProtocol();
            FpGetWeighing.ReadMixedDataComplete += FpGetWeighing_ReadMixedDataComplete;


            FpReceiveON = new DeviceService.FatekProtocol();
            FpReceiveON.WriteSeriesDataComplete += FpReceiveON_WriteSeriesDataComplete;

            FpReceiveOFF = new DeviceService.FatekProtocol();
            FpReceiveOFF.WriteSeriesDataComplete += FpReceiveOFF_WriteSeriesDataComplete;


            FpMeteringStop = new DeviceService.FatekProtocol();
            FpMeteringStop.WriteSeriesDataComplete += FpMeteringStop_WriteSeriesDataComplete;


            // Polling starts only after every handler is attached, because the first reply may
            // already drive PCReady or Upload and, through them, the other protocol objects. If
            // deviceService is null, RealTimeValue throws inside its own try, the error is logged,
            // and no polling runs.
            RealTimeValue();

            // Fills MaterialStock on a worker, so the constructor does not wait on the database.
            GetMaterialStock();
        }
        /// <summary>
        /// 配方写入
        /// </summary>
        private void DownLoadFormula()
        {
            try
            {
                // Cleared before any write is sent, so the wait below can only end when the write
                // handler sees every entry acknowledged.
                isFormula = false;
                //先下载 配方文件
                lock (listFormulas)
                {
                // The list is rebuilt on every call, including retries, so each attempt starts
                // with all of its entries unacknowledged.
                listFormulas.Clear();
                // If the device has no "Formula" group, group is null and the foreach throws. The
                // outer catch logs it, no retry is scheduled, and isFormula stays false.
                Group group = deviceService.listGroups.Where(n => n.Name == "Formula").FirstOrDefault();
                foreach (Device device in group.listDevices)
                {
                    // Only the seven titles below are written and tracked. A device with any other
                    // title is skipped and adds no entry to wait for.
                    switch (device.Title)
                    {
                        case "SetValue":
                            // SetValue is sent in tenths: multiplied by 10, floored, and passed to
                            // Convert10To16 with width 8. For 1234.6 that is 12346, and finer
                            // digits are dropped, so 1234.67 also gives 12346.
                            FpDownLoadSetValue.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, new string[] { Function.GetIns().Convert10To16(int.Parse(Math.Floor(workOrderFormula.SetValue * 10).ToString()), 8) });
                            arrLog = new ArrayList();
                            arrLog.Add(MachineID + "  " + device.IO_Address + "  值" + workOrderFormula.SetValue + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEVICE, MachineID);
                            // The entry is added after its write is sent. The handler finds it by
                            // matching the reply's first key to this IO_Address.
                            listFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "Batch":
                            // Batch, StartBatch and CurrentBatch go out as whole numbers with
                            // width 4. WorkOrderNo, ProductNo and MaterialNo are instead passed
                            // through ConvertStringToASCII with each device's Length.
                            FpDownLoadBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, new string[] { Function.GetIns().Convert10To16(workOrderFormula.Batch, 4) });
                            arrLog = new ArrayList();
                            arrLog.Add(MachineID + "  " + device.IO_Address + "  值" + workOrderFormula.Batch + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEVICE, MachineID);
                            listFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "StartBatch":
                            FpDownLoadStartBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, new string[] { Function.GetIns().Convert10To16(workOrderFormula.StartBatch, 4) });
                            arrLog = new ArrayList();
                            arrLog.Add(MachineID + "  " + device.IO_Address + "  值" + workOrderFormula.StartBatch + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEVICE, MachineID);
                            listFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "CurrentBatch":
                            FpDownLoadCurrentBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, new string[] { Function.GetIns().Convert10To16(workOrderFormula.CurrentBatch, 4) });
                            arrLog = new ArrayList();
                            arrLog.Add(MachineID + "  " + device.IO_Address + "  值" + workOrderFormula.CurrentBatch + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEVICE, MachineID);
                            listFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "WorkOrderNo":
                            FpDownLoadWorkOrderNo.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, Function.GetIns().ConvertStringToASCII(new string[] { workOrderFormula.WorkOrderNo }, 4,device.Length));
                            arrLog = new ArrayList();
                            arrLog.Add(MachineID + "  " + device.IO_Address + "  值" + workOrderFormula.WorkOrderNo + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEVICE, MachineID);
                            listFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "FormulaNo":
                            // The FormulaNo point receives ProductNo. The realtime handler reads
                            // the FormulaNo chunks back into ProductNo, so the mapping is the same
                            // in both directions.
                            FpDownLoadFormulaNo.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, Function.GetIns().ConvertStringToASCII(new string[] { workOrderFormula.ProductNo }, 4, device.Length));
                            arrLog = new ArrayList();
                            arrLog.Add(MachineID + "  " + device.IO_Address + "  值" + workOrderFormula.ProductNo + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEVICE, MachineID);
                            listFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "MaterialNo":
                            FpDownLoadMaterialNo.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, Function.GetIns().ConvertStringToASCII(new string[] { workOrderFormula.MaterialNo }, 4, device.Length));
                            arrLog = new ArrayList();
                            arrLog.Add(MachineID + "  " + device.IO_Address + "  值" + workOrderFormula.MaterialNo + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEVICE, MachineID);
                            listFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        default:
                            break;
                    }
                }
                }

                // The task polls isFormula every 100 ms for at most 30 rounds (i from 0 to 29),
                // about 3 s, and Wait blocks the caller for that time. If the handler sets
                // isFormula sooner, the loop stops early.
                using (Task task = new Task(() =>
                {

                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isFormula)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }

                }))
                {
                    task.Start();
                    task.Wait();
                }
                // If no full acknowledgement arrives within the window, a worker runs
                // DownLoadFormula again, which re-sends every write and waits again. This repeats
                // with no limit until one attempt sees every write acknowledged.
                if (!isFormula)
                {
                    using (System.ComponentModel.BackgroundWorker BackDownLoadFormula = new System.ComponentModel.BackgroundWorker())
                    {
                        BackDownLoadFormula.DoWork += (send, args) =>
                        {
                            DownLoadFormula();
                        };
                        BackDownLoadFormula.RunWorkerCompleted += (send, args) =>
                        {
                            BackDownLoadFormula.Dispose();
                        };
                        BackDownLoadFormula.RunWorkerAsync();
                    }
                }
                else { return; }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        /// <summary>
        /// Shared completion for the seven formula writes. It logs the reply and marks the matching
        /// entry acknowledged. Once no entry is left unacknowledged, it ends DownLoadFormula's
        /// wait, raises Ready and marks the order state 2.
        /// </summary>
        private void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                foreach (var key in pointValue.Keys)
                {
                    arrLog.Add(MachineID + "  " + key + " " + pointValue[key]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEVICE, MachineID);
                bool allAcknowledged;
                lock (listFormulas)
                {
                    // Only the first key is matched, so each reply acknowledges at most one entry.
                    // A reply whose key matches no entry is logged and otherwise ignored. An empty
                    // reply makes First throw, and the outer catch logs it.
                    var N = listFormulas.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                    if (N != null)
                    {
                        N.ISWeighing = true;
                    }
                    // The count is taken inside the same lock as the mark, so it sees the list as
                    // just updated. With an empty list this also evaluates to true.
                    allAcknowledged = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }
                if (allAcknowledged)
                {
                    // Set before FpPCReadyON, which itself waits up to about 3 s, so
                    // DownLoadFormula's wait is released without waiting for the Ready write.
                    isFormula = true;

                    arrLog = new ArrayList();
                    arrLog.Add(MachineID + " 配方写入成功");
                    arrLog.Add(MachineID + " PC写入可生产标记");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                    // Ready is written only after every tracked formula write in this attempt has
                    // been confirmed.
                    FpPCReadyON();
                    try
                    {
                        // State 2 is written on a worker after FpPCReadyON returns, whether or not
                        // the Ready write was confirmed within its first window.
                        UpdateWorkOrderState(workOrderFormula.WorkOrderNo, 2);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
                    }

                    // arrLog still holds the two lines logged above, so this second call writes
                    // them again together with the completion line.
                    arrLog.Add("配方下载完成 ");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        #region 变更背批次
        /// <summary>
        /// Writes the next batch number to the CurrentBatch point of the RealTimeValue group, the
        /// address the poll reads, not the Formula group's point. It uses width 4, as the download
        /// does, with no acknowledgement or retry.
        /// </summary>
        private void WriteCurrentBatch(int CurrentBatch)
        {
            try
            {
                // A missing group or device makes this line throw, and the catch only logs it.
                Device device = deviceService.listGroups.Where(g => g.Name == "RealTimeValue").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "CurrentBatch").FirstOrDefault();
                FpCurrentBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, new string[] { Function.GetIns().Convert10To16(CurrentBatch, 4) });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        private void FpCurrentBatch_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {

        }

        #endregion

        /// <summary>
        /// Sets the Interaction group's Ready point to 1 and repeats the write every ~3 s until
        /// FpPCReady's handler confirms it. MeteringStop writes 0 to the same point.
        /// </summary>
        private void FpPCReadyON()
        {
            try
            {
                // PLC 可以计量
                PCReadyON = false;
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Ready").FirstOrDefault();
                // Single-bit points are written with COMWR and a plain "1" or "0". The formula
                // points use COMWRB with values passed through the conversion helpers.
                FpPCReady.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWR, device.IO_Address, new string[] { "1" });

                // Same 30 × 100 ms wait as DownLoadFormula, here watching PCReadyON.
                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (PCReadyON)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }

                }))
                {
                    task.Start();
                    task.Wait();
                }
                // On timeout the method re-runs itself on a worker and returns, so its caller, the
                // formula handler, is held for only one window.
                if (!PCReadyON)
                {
                    using (System.ComponentModel.BackgroundWorker BackDownLoadFormula = new System.ComponentModel.BackgroundWorker())
                    {
                        BackDownLoadFormula.DoWork += (send, args) =>
                        {
                            FpPCReadyON();
                        };
                        BackDownLoadFormula.RunWorkerCompleted += (send, args) =>
                        {
                            BackDownLoadFormula.Dispose();
                        };
                        BackDownLoadFormula.RunWorkerAsync();
                    }
                }
                else { return; }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        /// <summary>
        /// Any reply counts as success; the content of pointValue is not checked.
        /// </summary>
        private void FpPCReady_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                PCReadyON = true;

                arrLog = new ArrayList();
                arrLog.Add("PC Ready ON  complete  PLC可以计量");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        /// <summary>
        /// 参数反馈
        /// </summary>
        private void RealTimeValue()
        {
            try
            {
                // Builds one comma-joined address list from every device in the RealTimeValue
                // group, for example three devices give "A,B,C". The loop splits it back into an
                // array for each read.
                Group group = deviceService.listGroups.Where(g => g.Name == "RealTimeValue").FirstOrDefault();
                string strReadTime = "";
                for (int i = 0; i < group.listDevices.Count; i++)
                {
                    strReadTime += strReadTime == "" ? group.listDevices[i].IO_Address : "," + group.listDevices[i].IO_Address;
                }
                // The loop never ends. It requests a read every second whether or not the previous
                // reply came back, and FpRealTimeValue_ReadMixedDataComplete handles each reply.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        FpRealTimeValue.ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMRDD, strReadTime.Split(','));
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        /// <summary>
        /// 参数反馈 数据读取完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpRealTimeValue_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Each device in the group is matched to the reply key equal to its address.
                // Devices missing from a reply keep their last applied value.
                Group group = deviceService.listGroups.Where(g => g.Name == "RealTimeValue").FirstOrDefault();
                if (group != null)
                {

                    foreach (var device in group.listDevices)
                    {

                        foreach (var key in pointValue.Keys)
                        {
                            if (device.IO_Address == key)
                            {
                                switch (device.Title)
                                {
                                    case "Ready":
                                        {
                                            // Bit points compare the text with "1", so any other
                                            // value, such as "0" or an empty string, counts as
                                            // false. The assignment goes through the setter, so an
                                            // edge here can start a fetch or a weighing read from
                                            // this handler.
                                            PCReady = pointValue[key].ToString() == "1" ? true : false;
                                        }
                                        break;
                                    case "Upload":
                                        {
                                            Upload = pointValue[key].ToString() == "1" ? true : false;
                                        }
                                        break;
                                    case "PLCRun":
                                        {
                                            PLCRun = pointValue[key].ToString() == "1" ? true : false;
                                        }
                                        break;
                                    case "Metering":
                                        {
                                            PLCMetering = pointValue[key].ToString() == "1" ? true : false;
                                        }
                                        break;
                                    case "MeteringComplete":
                                        {
                                            PLCMeteringComplete = pointValue[key].ToString() == "1" ? true : false;
                                        }
                                        break;
                                    case "EmptyBucket":
                                        {
                                            PLCEmptyBucket = pointValue[key].ToString() == "1" ? true : false;
                                        }
                                        break;
                                    // Converts tenths to units, the same scale the download uses
                                    // for SetValue: a raw 12346 becomes 1234.6.
                                    case "RealScaleValue":
                                        //实时更新实际称量值
                                        workOrderFormula.RealScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / 10;
                                        break;
                                    // Names, numbers and batch values are taken only when Ready is
                                    // high, isInit is still set and no order number is held.
                                    // GetWorkOrder clears isInit, so values read back from the
                                    // controller never overwrite an order fetched from the
                                    // database.
                                    case "WorkOrderNo_01":
                                    case "WorkOrderNo_02":
                                    case "WorkOrderNo_03":
                                    case "WorkOrderNo_04":
                                    case "WorkOrderNo_05":
                                    case "WorkOrderNo_06":
                                    case "WorkOrderNo_07":
                                    case "WorkOrderNo_08":
                                    case "WorkOrderNo_09":
                                    case "WorkOrderNo_10":
                                    case "FormulaNo_01":
                                    case "FormulaNo_02":
                                    case "FormulaNo_03":
                                    case "FormulaNo_04":
                                    case "FormulaNo_05":
                                    case "FormulaNo_06":
                                    case "FormulaNo_07":
                                    case "FormulaNo_08":
                                    case "FormulaNo_09":
                                    case "FormulaNo_10":
                                    case "MaterialNo_01":
                                    case "MaterialNo_02":
                                    case "MaterialNo_03":
                                    case "MaterialNo_04":
                                    case "MaterialNo_05":
                                    case "MaterialNo_06":
                                    case "MaterialNo_07":
                                    case "MaterialNo_08":
                                    case "MaterialNo_09":
                                    case "MaterialNo_10":
                                    case "SetValue":
                                    case "Batch":
                                    case "CurrentBatch":
                                        {
                                            if (PCReady && workOrderFormula.isInit && (workOrderFormula.WorkOrderNo == null || workOrderFormula.WorkOrderNo == ""))
                                            {
                                                switch (device.Title)
                                                {
                                                    // Each chunk is decoded by ConvertASCIIToString,
                                                    // then passed through UpSideDown, and stored at the
                                                    // index given by its title's suffix, 01 to 10.
                                                    case "WorkOrderNo_01": strWorkOrderNo[0] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_02": strWorkOrderNo[1] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_03": strWorkOrderNo[2] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_04": strWorkOrderNo[3] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_05": strWorkOrderNo[4] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_06": strWorkOrderNo[5] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_07": strWorkOrderNo[6] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_08": strWorkOrderNo[7] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_09": strWorkOrderNo[8] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "WorkOrderNo_10": strWorkOrderNo[9] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_01": strFormulaNo[0] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_02": strFormulaNo[1] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_03": strFormulaNo[2] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_04": strFormulaNo[3] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_05": strFormulaNo[4] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_06": strFormulaNo[5] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_07": strFormulaNo[6] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_08": strFormulaNo[7] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_09": strFormulaNo[8] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "FormulaNo_10": strFormulaNo[9] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_01": strMaterialNo[0] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_02": strMaterialNo[1] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_03": strMaterialNo[2] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_04": strMaterialNo[3] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_05": strMaterialNo[4] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_06": strMaterialNo[5] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_07": strMaterialNo[6] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_08": strMaterialNo[7] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_09": strMaterialNo[8] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    case "MaterialNo_10": strMaterialNo[9] = Function.GetIns().UpSideDown(Function.GetIns().ConvertASCIIToString(pointValue[key])); break;
                                                    // SetValue and Batch come back in the units they
                                                    // were written in. A raw SetValue of 12346 gives
                                                    // 1234.6, and Batch and CurrentBatch are taken as
                                                    // whole numbers.
                                                    case "SetValue": workOrderFormula.SetValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / 10; break;
                                                    case "Batch":
                                                        workOrderFormula.Batch = Function.GetIns().Convert16To10(pointValue[key]); break;
                                                    case "CurrentBatch":
                                                        workOrderFormula.CurrentBatch = Function.GetIns().Convert16To10(pointValue[key]); break;
                                                }
                                            }

                                        }
                                        break;
                                }
                                // Leaves the key loop after the first matching key, so each device
                                // is applied at most once per reply.
                                break;
                            }
                        }
                    }

                    // Same condition as above, checked after the whole reply has been applied, and
                    // isInit is cleared first so the assembly runs only once. Null chunks join as
                    // empty, NUL characters are removed and spaces trimmed, so "AB12", "34\0\0"
                    // and eight nulls give "AB1234".
                    if (PCReady && workOrderFormula.isInit && (workOrderFormula.WorkOrderNo == null || workOrderFormula.WorkOrderNo == ""))
                    {
                        workOrderFormula.isInit = false;
                        workOrderFormula.WorkOrderNo = String.Join("", strWorkOrderNo).Replace("\0", "").TrimEnd().ToString().TrimStart();
                        workOrderFormula.MaterialNo = String.Join("", strMaterialNo).Replace("\0", "").TrimEnd().ToString().TrimStart();
                        workOrderFormula.ProductNo = String.Join("", strFormulaNo).Replace("\0", "").TrimEnd().ToString().TrimStart();
                        // Stock is read again once the assembled order is in place.
                        GetMaterialStock();
                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        #endregion

        #region 工作流程
        /// <summary>
        /// Sets the local Batch first, then writes it to the Formula group's Batch point with width
        /// 4. The completion handler below is empty, so no acknowledgement is tracked.
        /// </summary>
        public void ChangeBatch(int Batch)
        {
            try
            {
                //批次更改
                Device device = deviceService.listGroups.Where(g => g.Name == "Formula").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Batch").FirstOrDefault();
                workOrderFormula.Batch = Batch;
                FpChangeBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWRB, device.IO_Address, new string[] { Function.GetIns().Convert10To16(Batch, 4) });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        private void FpChangeBatch_WriteSeriesDataComplete(object sender, Dictionary<string, string> state)
        {

        }
        #endregion
        #region 计量终止
        /// <summary>
        /// Writes 0 to the same Interaction Ready point that FpPCReadyON sets to 1, with the same 3
        /// s wait and unbounded retry. On confirmation, the handler disposes the formula.
        /// </summary>
        public void MeteringStop()
        {
            try
            {
                //计量中断
                isMeteringStop = false;
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Ready").FirstOrDefault();
                FpMeteringStop.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWR, device.IO_Address, new string[] { "0" });

                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isMeteringStop)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }

                }))
                {
                    task.Start();
                    task.Wait();
                }
                if (!isMeteringStop)
                {
                    using (System.ComponentModel.BackgroundWorker BackDownLoadFormula = new System.ComponentModel.BackgroundWorker())
                    {
                        BackDownLoadFormula.DoWork += (send, args) =>
                        {
                            MeteringStop();
                        };
                        BackDownLoadFormula.RunWorkerCompleted += (send, args) =>
                        {
                            BackDownLoadFormula.Dispose();
                        };
                        BackDownLoadFormula.RunWorkerAsync();
                    }
                }
                else { return; }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        private void FpMeteringStop_WriteSeriesDataComplete(object sender, Dictionary<string, string> state)
        {
            try
            {
                isMeteringStop = true;

                arrLog = new ArrayList();
                arrLog.Add("PC 计量终止 ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                // Dispose runs here on confirmation. If the poll then reads Ready as 0, the
                // PCReady setter disposes again and starts fetching the next order.
                workOrderFormula.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }

        }
        #endregion
        #region 计量页面 数据下载

        #region 获取工单
        /// <summary>
        /// 获取当前计量称工单
        /// </summary>
        private bool GetWorkOrder()
        {
            try
            {
                // Only the first row of the first table is used; the loop breaks after it.
                DataSet dataSet = b_workOrder.GetWorkOrder(MachineID);
                if (dataSet.Tables.Count > 0)
                {
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow d in dataSet.Tables[0].Rows)
                        {
                            workOrderFormula.Batch = int.Parse(d["Batch"].ToString());
                            workOrderFormula.CurrentBatch = int.Parse(d["CurrentBatch"].ToString());
                            // StartBatch is taken from the CurrentBatch column as well, so the
                            // download sends the same number to both points.
                            workOrderFormula.StartBatch = int.Parse(d["CurrentBatch"].ToString());
                            workOrderFormula.MaterialNo = d["MaterialNo"].ToString();
                            workOrderFormula.MaterialName = d["MaterialName"].ToString();
                            workOrderFormula.ProductNo = d["ProductNo"].ToString();
                            // SetValue from the database is multiplied by 1000 and rounded to one
                            // decimal, with halves going to even because Math.Round on decimal
                            // does so. 1.23456 becomes 1234.6, which DownLoadFormula then sends as
                            // 12346.
                            workOrderFormula.SetValue = Math.Round(decimal.Parse(d["SetValue"].ToString()) * 1000,1);//g
                            workOrderFormula.WorkOrderNo = d["WorkOrderNo"].ToString();
                            // Clearing isInit keeps the realtime handler from overwriting these
                            // fields with values read back from the controller.
                            workOrderFormula.isInit = false;
                            break;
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
                // Any failure, including a Batch that does not parse, is logged as a database
                // error and reported as no order.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DATABASE);
                return false;
            }
        }

        public bool RunMetering()
        {
            try
            {
                // Refused while Ready is high. Otherwise the fetch and the download run on the
                // calling thread and block it until the formula is confirmed or about 3 s have
                // passed.
                if (PCReady)
                {
                    return false;
                }


                arrLog = new ArrayList();
                arrLog.Add(MachineID + " 开始获取工单");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                bool isWorkOrder = GetWorkOrder();

                if (isWorkOrder)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(MachineID + " 工单获取成功");
                    arrLog.Add(MachineID + " 开始写入配方");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                    //写入配方
                    DownLoadFormula();
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add(MachineID + " 工单获取成功,未获取到工单");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);

                }


                return isWorkOrder;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
                return false;
            }
        }


        /// <summary>
        /// 计量称工单为准备的时候获取工单
        /// </summary>
        private void PCUnReadyGetWork()
        {
            arrLog = new ArrayList();
            arrLog.Add(MachineID + " 开始获取工单");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
            // The worker asks the database every 5 s until an order is found, with no limit or
            // cancel. The sleep also follows the successful call, so the download starts about 5 s
            // after the order is found.
            using (System.ComponentModel.BackgroundWorker BackGetWorkOrder = new System.ComponentModel.BackgroundWorker())
            {
                BackGetWorkOrder.DoWork += (send, args) =>
                {
                    bool isWorkOrder = false;
                    while (!isWorkOrder)
                    {
                        isWorkOrder = GetWorkOrder();
                        System.Threading.Thread.Sleep(5000);
                    }
                };
                BackGetWorkOrder.RunWorkerCompleted += (send, args) =>
                {
                    arrLog = new ArrayList();
                    arrLog.Add(MachineID + " 工单获取成功");
                    arrLog.Add(MachineID + " 开始写入配方");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                    // The download starts from the completed handler, only after the fetch loop
                    // has ended with an order.
                    BackGetWorkOrder.Dispose();
                    //写入配方
                    DownLoadFormula();
                };
                BackGetWorkOrder.RunWorkerAsync();
            }
        }
        #endregion
        #endregion

        #region 数据下载反馈
        #region 称重数据计算完成反馈
        private bool isWeighingComplete = true;

        private void GetWeighing()
        {
            try
            {
                // Cleared before the read so that FpGetWeighing_ReadMixedDataComplete accepts only
                // a reply to a pending read.
                isWeighingComplete = false;
                Group group = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();
                String strWeighing = "";
                // Only the ActualValue and Batch points of the GetWeighing group are read; other
                // titles in the group are ignored.
                foreach (Device device in group.listDevices)
                {
                    switch (device.Title)
                    {
                        case "ActualValue":
                        case "Batch":
                            strWeighing += strWeighing == "" ? device.IO_Address : "," + device.IO_Address;
                            break;
                        default:
                            break;

                    }
                }
                FpGetWeighing.ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMRDD, strWeighing.Split(','));
                // Same 3 s wait. Without a reply, the read is repeated on a worker until one
                // arrives.
                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isWeighingComplete)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }

                }))
                {
                    task.Start();
                    task.Wait();
                }
                if (!isWeighingComplete)
                {
                    using (System.ComponentModel.BackgroundWorker BackDownLoadFormula = new System.ComponentModel.BackgroundWorker())
                    {
                        BackDownLoadFormula.DoWork += (send, args) =>
                        {
                            GetWeighing();
                        };
                        BackDownLoadFormula.RunWorkerCompleted += (send, args) =>
                        {
                            BackDownLoadFormula.Dispose();
                        };
                        BackDownLoadFormula.RunWorkerAsync();
                    }
                }
                else { return; }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        private void FpGetWeighing_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {

                // The flag is set first, so GetWeighing's retry stops even if building the record
                // fails later. A reply that arrives when no read is pending is ignored.
                if (isWeighingComplete)
                {
                    return;
                }
                isWeighingComplete = true;
                Group group = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();

                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                weighingRecordModel.WorkOrderNo = workOrderFormula.WorkOrderNo;
                // Uses the same "SS.0" + MachineID string as GetMaterialStock, so MachineID 3
                // gives "SS.03".
                weighingRecordModel.ChannelNo = "SS.0" + MachineID;
                weighingRecordModel.MaterialNo = workOrderFormula.MaterialNo;
                weighingRecordModel.MaterialName = workOrderFormula.MaterialName;
                foreach (var key in pointValue.Keys)
                {
                    foreach (Device device in group.listDevices)
                    {
                        if (key == device.IO_Address)
                        {
                            switch (device.Title)
                            {

                                case "ActualValue":
                                    // The actual value is scaled down by 10000: a raw 12500
                                    // becomes 1.25, which PrintBarcode prints as 1250 g.
                                    weighingRecordModel.WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / 10000;break;
                                case "Batch":
                                    weighingRecordModel.Batch= Function.GetIns().Convert16To10(pointValue[key]);
                                    // The controller's batch becomes CurrentBatch here, before
                                    // AddWeighingRecord compares it with Batch to decide whether
                                    // the order is finished.
                                    workOrderFormula.CurrentBatch = Function.GetIns().Convert16To10(pointValue[key]);
                                    break;

                            }
                            break;
                        }
                    }
                }

                // AddBarcode returns at once. Storing, printing and batch handling continue on
                // workers.
                AddBarcode(weighingRecordModel);
                arrLog = new ArrayList();
                arrLog.Add("数据上传成功");
                arrLog.Add("获取成功信号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        /// <summary>
        /// 获取称仓原料库存
        /// </summary>
        public void GetMaterialStock()
        {
            try
            {

                using (System.ComponentModel.BackgroundWorker BackGetMaterialStock = new System.ComponentModel.BackgroundWorker())
                {
                    BackGetMaterialStock.DoWork += (send, args) =>
                    {
                        try
                        {
                            // Stock for this station's channel is scaled by 1000, the same factor
                            // GetWorkOrder applies to SetValue. If the read fails, the old
                            // MaterialStock stays and the error is logged.
                            workOrderFormula.MaterialStock = bWeighingRecord.GetMaterialStock("SS.0" + MachineID) * 1000;

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DATABASE);
                        }

                    };
                    BackGetMaterialStock.RunWorkerCompleted += (send, args) =>
                    {
                        BackGetMaterialStock.Dispose();
                    };
                    BackGetMaterialStock.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        #endregion
        #region 工业网关交互
        private bool PCReceiveON = true;
        private bool PCReceiveOFF = true;

        /// <summary>
        /// 数据接收 on
        /// </summary>
        private void ReceiveON()
        {
            try
            {
                // Sets PCReceive to 1 with the same 3 s wait and unbounded retry. Its handler
                // clears the point again about 2 s later, so the controller sees a pulse.
                PCReceiveON = false;
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCReceive").FirstOrDefault();
                FpReceiveON.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWR, device.IO_Address, new string[] { "1" });

                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (PCReceiveON)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }

                }))
                {
                    task.Start();
                    task.Wait();
                }
                if (!PCReceiveON)
                {
                    using (System.ComponentModel.BackgroundWorker BackDownLoadFormula = new System.ComponentModel.BackgroundWorker())
                    {
                        BackDownLoadFormula.DoWork += (send, args) =>
                        {
                            ReceiveON();
                        };
                        BackDownLoadFormula.RunWorkerCompleted += (send, args) =>
                        {
                            BackDownLoadFormula.Dispose();
                        };
                        BackDownLoadFormula.RunWorkerAsync();
                    }
                }
                else { return; }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        private void FpReceiveON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                PCReceiveON = true;

                arrLog = new ArrayList();
                arrLog.Add("PC 数据接收成功 ON Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                using (System.ComponentModel.BackgroundWorker BackGetMaterialStock = new System.ComponentModel.BackgroundWorker())
                {
                    BackGetMaterialStock.DoWork += (send, args) =>
                    {
                        // The 2 s sleep sets how long PCReceive stays at 1 before ReceiveOFF
                        // writes 0.
                        System.Threading.Thread.Sleep(2000);
                        arrLog = new ArrayList();
                        arrLog.Add("获取成功信号 OFF");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                        ReceiveOFF();
                    };
                    BackGetMaterialStock.RunWorkerCompleted += (send, args) =>
                    {
                        BackGetMaterialStock.Dispose();
                    };
                    BackGetMaterialStock.RunWorkerAsync();
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        /// <summary>
        /// Writes 0 to PCReceive and retries every ~3 s until FpReceiveOFF's handler confirms,
        /// ending the pulse that ReceiveON began.
        /// </summary>
        private void ReceiveOFF()
        {
            try
            {
                PCReceiveOFF = false;
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCReceive").FirstOrDefault();
                FpReceiveOFF.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.COMWR, device.IO_Address, new string[] { "0" });
                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (PCReceiveOFF)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }

                }))
                {
                    task.Start();
                    task.Wait();
                }
                if (!PCReceiveOFF)
                {
                    using (System.ComponentModel.BackgroundWorker BackDownLoadFormula = new System.ComponentModel.BackgroundWorker())
                    {
                        BackDownLoadFormula.DoWork += (send, args) =>
                        {
                            ReceiveOFF();
                        };
                        BackDownLoadFormula.RunWorkerCompleted += (send, args) =>
                        {
                            BackDownLoadFormula.Dispose();
                        };
                        BackDownLoadFormula.RunWorkerAsync();
                    }
                }
                else { return; }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        private void FpReceiveOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 数据接收成功 OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.REALTIME, MachineID);
                PCReceiveOFF = true;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        #endregion
        #endregion

        #region 数据处理

        #region 添加条码
        /// <summary>
        /// 添加条码
        /// </summary>
        /// <param name="weighingRecordModel"></param>
        private void AddBarcode(WeighingRecordModel weighingRecordModel)
        {
            try
            {
                using (System.ComponentModel.BackgroundWorker BackAddBarcode = new System.ComponentModel.BackgroundWorker())
                {
                    BackAddBarcode.DoWork += (send, args) =>
                    {
                        try
                        {
                            // The database error is caught inside DoWork, so the completed handler
                            // still runs and the record goes on to AddWeighingRecord even if this
                            // insert failed.
                            bWeighingRecord.AddRealTimeWeighingRecord(weighingRecordModel);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DATABASE);
                        }


                    };
                    BackAddBarcode.RunWorkerCompleted += (send, args) =>
                    {
                        // AddWeighingRecord and the stock refresh each start their own worker, so
                        // this handler returns quickly.
                        AddWeighingRecord(weighingRecordModel);

                        GetMaterialStock();

                        BackAddBarcode.Dispose();
                    };
                    BackAddBarcode.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        #endregion

        #region 添加计量记录
        /// <summary>
        /// 添加到工单记录中
        /// </summary>
        /// <param name="weighingRecordModel"></param>
        private void AddWeighingRecord(WeighingRecordModel weighingRecordModel)
        {
            try
            {
                using (System.ComponentModel.BackgroundWorker BackAddBarcode = new System.ComponentModel.BackgroundWorker())
                {
                    BackAddBarcode.DoWork += (send, args) =>
                    {
                        try
                        {
                            WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                            workOrderCompletionBarcodeModel.WorkOrderNo = workOrderFormula.WorkOrderNo;
                            workOrderCompletionBarcodeModel.Batch = workOrderFormula.Batch;
                            workOrderCompletionBarcodeModel.CurrentBatch = weighingRecordModel.Batch;
                            workOrderCompletionBarcodeModel.ProductNo = workOrderFormula.ProductNo;
                            workOrderCompletionBarcodeModel.MaterialNo = workOrderFormula.MaterialNo;
                            workOrderCompletionBarcodeModel.MaterialName = workOrderFormula.MaterialName;
                            // The fallback barcode is the order number plus the record's batch
                            // padded to four digits, so order "A100" with batch 7 gives
                            // "A1000007". With MES enabled, GetBarcode replaces it, and if
                            // GetBarcode throws, the fallback stays.
                            if (SysteSetting.MESExist)
                            {
                                //on
                                workOrderCompletionBarcodeModel.Barcode = workOrderFormula.WorkOrderNo + (weighingRecordModel.Batch).ToString("0000");
                                try
                                {
                                    // Both arguments are built from SysteSetting.MachineID and the
                                    // device entry's name (prefixed by BU_Code or "AWS_"), not
                                    // from this control's MachineID.
                                    workOrderCompletionBarcodeModel.Barcode = b_WeighingRecord.GetBarcode(SysteSetting.BU_Code + SysteSetting.MachineID.ToString() + deviceService.Name, "AWS_" + SysteSetting.MachineID.ToString() + deviceService.Name);
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DATABASE);
                                }
                            }
                            else
                            {
                                //off
                                workOrderCompletionBarcodeModel.Barcode = workOrderFormula.WorkOrderNo + (weighingRecordModel.Batch).ToString("0000");
                            }
                            workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                            workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);


                            // The label is printed before the record is saved. PrintBarcode
                            // catches its own errors, so a print failure does not stop the save.
                            PrintBarcode(workOrderCompletionBarcodeModel);
                            bWeighingRecord.AddWeighingRecord(workOrderCompletionBarcodeModel);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DATABASE);
                        }


                    };
                    // Batch ≤ CurrentBatch finishes the order. With Batch 5, a weighed batch 3
                    // leaves CurrentBatch 3, so 4 is written as the next batch. Weighed batch 5
                    // gives 5 ≤ 5, so the order is set to state 3 and the formula disposed.
                    BackAddBarcode.RunWorkerCompleted += (send, args) =>
                    {
                        //判定计量是否完成
                        if (workOrderFormula.Batch <= workOrderFormula.CurrentBatch)
                        {
                            UpdateWorkOrderState(workOrderFormula.WorkOrderNo, 3);
                            workOrderFormula.Dispose();
                        }
                        else
                        {
                            // Both the local CurrentBatch and the controller's point are set to
                            // one past the weighed batch.
                            workOrderFormula.CurrentBatch = weighingRecordModel.Batch + 1;
                            WriteCurrentBatch(weighingRecordModel.Batch + 1);
                        }
                        // Called in both branches, after any Dispose. It reads only the record,
                        // which was filled before the formula was cleared.
                        WorkOrderBatchComplete(weighingRecordModel);
                        BackAddBarcode.Dispose();
                    };
                    BackAddBarcode.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }

        /// <summary>
        /// 更新工单执行状态
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="state"></param>
        private void UpdateWorkOrderState(string WorkOrderNo, int state)
        {
            try
            {
                using (System.ComponentModel.BackgroundWorker BackUpdateWorkOrderState = new System.ComponentModel.BackgroundWorker())
                {
                    BackUpdateWorkOrderState.DoWork += (send, args) =>
                    {
                        try
                        {

                            // This file uses state 2 after the formula download is confirmed and
                            // state 3 after the last batch. The main list is refreshed after each
                            // update, and failures are only logged.
                            b_workOrder.UpdateWorkOrderState(WorkOrderNo, state);
                            BLL.B_MainForm.RefreshWorkOrderList();
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DATABASE);
                        }


                    };
                    BackUpdateWorkOrderState.RunWorkerCompleted += (send, args) =>
                    {
                        BackUpdateWorkOrderState.Dispose();
                    };
                    BackUpdateWorkOrderState.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        #endregion
        #region 运行触发
        #region 打印条码
        /// <summary>
        /// 打印条码
        /// </summary>
        private void PrintBarcode(WorkOrderCompletionBarcodeModel wcbm)
        {
            try
            {
                // Printing is skipped unless both PrintBarcode and IsPrint are set, and also when
                // this station has no printer entry.
                if (SysteSetting.PrintBarcode == false || !SysteSetting.IsPrint) return;

                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        foreach (var pw in printService.printWords)
                        {
                            var value = pw.Text;

                            // Words with empty Text are skipped. The others get Text followed by
                            // the value for their Key, and keys not listed below keep their
                            // previous Content.
                            if (String.IsNullOrEmpty(value)) { continue; }

                            switch (pw.Key)
                            {
                                case "WorkCommand":
                                    pw.Content = value + wcbm.WorkOrderNo;
                                    break;
                                case "Batch":
                                    pw.Content = value + wcbm.CurrentBatch.ToString();
                                    break;
                                case "FormulaName":
                                    pw.Content = value + wcbm.ProductNo;
                                    break;
                                case "MaterialPackageWeight":
                                    // Sums every record in the list and scales back by 1000, so
                                    // one record of 1.25 prints "1250 g".
                                    pw.Content = value + (Convert.ToDouble(wcbm.listWeighingRecordModels.Sum(w => w.WeighingValue)) * 1000).ToString() + " g";
                                    break;
                                case "MachineName":
                                    pw.Content = value + MachineID;
                                    break;
                                case "WeighingTime":
                                    // Uses the local time when the label is printed, not the time
                                    // of the weighing reply.
                                    pw.Content = value + DateTime.Now.ToString();
                                    break;
                                case "MaterialNo":
                                    pw.Content = value + wcbm.MaterialNo;
                                    break;
                                case "MaterialName":
                                    pw.Content = value + wcbm.MaterialName;
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)
                    {
                        // Every barcode on the label gets the same value.
                        printService.printCodes.ForEach(b => b.Code = wcbm.Barcode);
                    }
                    // Called whenever a printer entry exists, even if it has no words or codes.
                    printService.TSCBarcodePrint();


                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        #endregion
        private void WorkOrderBatchComplete(WeighingRecordModel weighingRecordModel)
        {
            try
            {
                // ReceiveON waits up to about 3 s for its own confirmation before the event is
                // raised.
                ReceiveON();
                if (BatchComplete != null)
                {
                    using (System.ComponentModel.BackgroundWorker BackDownLoadFormula = new System.ComponentModel.BackgroundWorker())
                    {
                        BackDownLoadFormula.DoWork += (send, args) =>
                        {
                            try
                            {

                                // An exception thrown by a subscriber is logged here and does not
                                // reach the caller.
                                BatchComplete(weighingRecordModel.WorkOrderNo, weighingRecordModel.Batch);
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
                            }
                        };
                        BackDownLoadFormula.RunWorkerCompleted += (send, args) =>
                        {
                            BackDownLoadFormula.Dispose();
                        };
                        BackDownLoadFormula.RunWorkerAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYSTEM);
            }
        }
        #endregion
        #endregion
    }
}
