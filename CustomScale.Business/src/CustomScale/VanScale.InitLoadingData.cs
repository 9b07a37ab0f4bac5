/*
 * Each setting group of one device channel is set up here: a "load" method starts a
 * BackgroundWorker that creates a named group on ISubServer and attaches completion handlers to
 * it. Those handlers run when the group's async reads or writes finish. A read that succeeds is
 * turned into a dictionary keyed by ClientHandle and raised through GetDoubleParameterComplete or
 * GetBoolenParameterComplete, tagged with a SystemSettingTypeEnum value; a write that succeeds
 * raises SaveParameterComplete. The barcode group differs: WirteBarcodeCodeScanning packs the kind
 * of write into the request handle, uses isBarcodeCodeScanning to allow one write at a time, and
 * resends on failure. Calibration setup also wires a PLC handshake and two countdowns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using DriverServiceEx;
using DriverServiceEx.Device;
using Common;
using ReceiveEvent = DriverServiceEx.ReceiveEvent;

namespace CustomScale.Business.CustomScale
{
    /// <summary>
    /// 初始化装载数据
    /// </summary>
    public partial class VanScale
    {
        #region 初始化加载DLL

        /// <summary>
        /// 加载其他系统参数
        /// </summary>
        private void InitLoadOtherSystemParameter()
        {
            // This catch only sees failures in building or starting the worker; errors raised
            // while the group is created are caught inside DoWork, on the worker thread.
            try
            {
                // RunWorkerAsync returns at once, so the group field and its handlers are set
                // later on a pool thread; callers cannot count on ISubGroupOtherSystemParameter
                // being set when this method returns.
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (send, args) =>
                    {
                        try
                        {
                            // The group must exist before its events can be wired, and the
                            // handlers must be attached before any read or write is issued on it,
                            // or that completion is not seen here.
                            ISubGroupOtherSystemParameter = ISubServer.CreateGroup(IDeviceChannel, "OtherSystemParameter");
                            ISubGroupOtherSystemParameter.AsyncWriteComplete += new ReceiveEvent.AsyncWriteCompleteEventHandler(ISubGroupOtherSystemParameter_AsyncWriteComplete);
                            ISubGroupOtherSystemParameter.AsyncReadComplete += new ReceiveEvent.AsyncReadCompleteEventHandler(ISubGroupOtherSystemParameter_AsyncReadComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
                        }
                    };

                    // Releases the worker once its DoWork has run to the end.
                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };

                    // Starts DoWork on a thread-pool thread; the method then leaves the using
                    // block without waiting.
                    bw.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// Handles a finished read of the other-system-parameter group and passes the values on as
        /// numbers.
        /// </summary>
        private void ISubGroupOtherSystemParameter_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // The read counts as a success only when the array is not null and no item has
                // ResultID false; an empty array also passes and yields an empty dictionary.
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获取其他参数成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    
                    // Each raw value is scaled by its DecimalDigit: DecimalValue 1234 with
                    // DecimalDigit 2 gives 1234 / 10^2 = 12.34, and DecimalDigit 0 leaves it
                    // unchanged.
                    Dictionary<int, double> dic = new Dictionary<int, double>();
                    foreach (Item item in ItemValues)
                    {
                        // When two items share a ClientHandle, the first one wins and later ones
                        // are dropped, so Add never throws on a duplicate.
                        if (!dic.ContainsKey(item.ClientHandle))
                            dic.Add(item.ClientHandle, item.DecimalValue / Math.Pow(10, item.DecimalDigit));
                    }
                    // If nobody is subscribed, the values are read and logged but not delivered
                    // anywhere.
                    if (GetDoubleParameterComplete != null)
                        GetDoubleParameterComplete(Common.SystemManage.SystemEnum.SystemSettingTypeEnum.OtherSystemParameter, dic);
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获取其他参数失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// Handles a finished write to the other-system-parameter group; on failure it only logs
        /// and raises no event, so subscribers to SaveParameterComplete get no notice of it.
        /// </summary>
        private void ISubGroupOtherSystemParameter_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Same test as for reads: success needs a non-null array with every ResultID true.
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("保存其他参数 成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    // Only the setting type is passed on, not the values that were written.
                    if (SaveParameterComplete != null)
                        SaveParameterComplete(Common.SystemManage.SystemEnum.SystemSettingTypeEnum.OtherSystemParameter);
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("保存其他参数 失败" );
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// 加载机台类型
        /// </summary>
        private void InitLoadMachineType()
        {            
            // Same worker pattern as InitLoadOtherSystemParameter, here for the "MachineType"
            // group.
            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (send, args) =>
                    {
                        try
                        {
                            // The machine-type group carries flags, so its read handler delivers
                            // booleans rather than scaled numbers.
                            ISubGroupMachineType = ISubServer.CreateGroup(IDeviceChannel, "MachineType");
                            ISubGroupMachineType.AsyncWriteComplete += new ReceiveEvent.AsyncWriteCompleteEventHandler(ISubGroupMachineType_AsyncWriteComplete);
                            ISubGroupMachineType.AsyncReadComplete += new ReceiveEvent.AsyncReadCompleteEventHandler(ISubGroupMachineType_AsyncReadComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
                        }
                    };

                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };

                    bw.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// Handles a finished machine-type read and delivers each item's BooleanValue, keyed by
        /// ClientHandle.
        /// </summary>
        private void ISubGroupMachineType_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获取机台类型成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    // As with the numeric read, the first item for a given ClientHandle is kept
                    // and any repeat is skipped.
                    Dictionary<int, bool> dic = new Dictionary<int, bool>();
                    foreach (Item item in ItemValues)
                    {
                        if (!dic.ContainsKey(item.ClientHandle))
                            dic.Add(item.ClientHandle, item.BooleanValue);
                    }
                    // The booleans are raised with the MachineType setting type.
                    if (GetBoolenParameterComplete != null)
                        GetBoolenParameterComplete(Common.SystemManage.SystemEnum.SystemSettingTypeEnum.MachineType, dic);
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获取其他参数失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// A write that succeeds raises SaveParameterComplete tagged MachineType; a failed one is
        /// only logged.
        /// </summary>
        private void ISubGroupMachineType_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("保存机台类型 成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    if (SaveParameterComplete != null)
                        SaveParameterComplete(Common.SystemManage.SystemEnum.SystemSettingTypeEnum.MachineType);
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("保存机台类型 失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// 加载下料方式
        /// </summary>
        private void InitLoadBlankingWay()
        {            
            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (send, args) =>
                    {
                        try
                        {
                            // Among the groups set up here, only this one also subscribes to
                            // DataChanged, so it reports value changes pushed by the group as well
                            // as read and write results.
                            ISubGroupBlankingWay = ISubServer.CreateGroup(IDeviceChannel, "BlankingWay");
                            ISubGroupBlankingWay.DataChanged += new ReceiveEvent.DataChangedEventHandler(ISubGroupBlankingWay_DataChanged);
                            ISubGroupBlankingWay.AsyncWriteComplete += new ReceiveEvent.AsyncWriteCompleteEventHandler(ISubGroupBlankingWay_AsyncWriteComplete);
                            ISubGroupBlankingWay.AsyncReadComplete += new ReceiveEvent.AsyncReadCompleteEventHandler(ISubGroupBlankingWay_AsyncReadComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
                        }
                    };

                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };

                    bw.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// Blanking-way values are delivered under the BucketType setting type, for both reads and
        /// writes.
        /// </summary>
        private void ISubGroupBlankingWay_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获取下料方式成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    Dictionary<int, bool> dic = new Dictionary<int, bool>();
                    foreach (Item item in ItemValues)
                    {
                        if (!dic.ContainsKey(item.ClientHandle))
                            dic.Add(item.ClientHandle, item.BooleanValue);
                    }
                    // Subscribers receive this group's values as BucketType, not under a name of
                    // their own.
                    if (GetBoolenParameterComplete != null)
                        GetBoolenParameterComplete(Common.SystemManage.SystemEnum.SystemSettingTypeEnum.BucketType, dic);
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获取下料方式失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// A successful write raises SaveParameterComplete with BucketType; a failure is only
        /// logged.
        /// </summary>
        private void ISubGroupBlankingWay_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("保存下料方式 成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    if (SaveParameterComplete != null)
                        SaveParameterComplete(Common.SystemManage.SystemEnum.SystemSettingTypeEnum.BucketType);
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("保存下料方式 失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// Turns each pushed change of the blanking-way group into a boolean dictionary and raises
        /// RealTimeValue with the key "Measurement".
        /// </summary>
        private void ISubGroupBlankingWay_DataChanged(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // A null array is ignored with nothing raised; an empty one raises RealTimeValue
                // with an empty dictionary.
                if (ItemValues != null)
                {
                    Dictionary<int, bool> dic = new Dictionary<int, bool>();
                    foreach (Item item in ItemValues)
                    {
                        // Unlike the read handlers, this one filters item by item: items with
                        // ResultID false are left out and the rest are still delivered. There is
                        // no ContainsKey check, so two good items with the same ClientHandle make
                        // Add throw; the catch below logs it and no event is raised for that
                        // change.
                        if (item.ResultID)
                        {
                            dic.Add(item.ClientHandle, item.BooleanValue);
                        }
                    }
                    if (RealTimeValue != null)
                    {
                        RealTimeValue("Measurement", dic);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// 加载空桶试机
        /// </summary>
        private void InitLoadEmptyMachine()
        {
            // Same worker pattern as the others, for the "EmptyMachine" group.
            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (send, args) =>
                    {
                        try
                        {
                            // Only read and write results are handled for this group.
                            ISubGroupEmptyMachine = ISubServer.CreateGroup(IDeviceChannel, "EmptyMachine");
                            ISubGroupEmptyMachine.AsyncWriteComplete += new ReceiveEvent.AsyncWriteCompleteEventHandler(ISubGroupEmptyMachine_AsyncWriteComplete);
                            ISubGroupEmptyMachine.AsyncReadComplete += new ReceiveEvent.AsyncReadCompleteEventHandler(ISubGroupEmptyMachine_AsyncReadComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
                        }
                    };

                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };

                    bw.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// Delivers the empty-machine flags as booleans under EmptyMachine; the first item per
        /// ClientHandle wins.
        /// </summary>
        private void ISubGroupEmptyMachine_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获取空桶试机成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    Dictionary<int, bool> dic = new Dictionary<int, bool>();
                    foreach (Item item in ItemValues)
                    {
                        if (!dic.ContainsKey(item.ClientHandle))
                            dic.Add(item.ClientHandle, item.BooleanValue);
                    }
                    if (GetBoolenParameterComplete != null)
                        GetBoolenParameterComplete(Common.SystemManage.SystemEnum.SystemSettingTypeEnum.EmptyMachine, dic);
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获取空桶试机失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// A successful write raises SaveParameterComplete with EmptyMachine; a failure is only
        /// logged.
        /// </summary>
        private void ISubGroupEmptyMachine_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("保存空桶试机 成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    if (SaveParameterComplete != null)
                        SaveParameterComplete(Common.SystemManage.SystemEnum.SystemSettingTypeEnum.EmptyMachine);
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("保存空桶试机 失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// 加载沥干扫描
        /// </summary>
        private void InitLoadBarcodeCodeScanning()
        {
            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (send, args) =>
                    {
                        try
                        {
                            // This group is only written to, through WirteBarcodeCodeScanning, so
                            // only the write-complete handler is attached.
                            ISubGroupBarcodeCodeScanning = ISubServer.CreateGroup(IDeviceChannel, "BarcodeCodeScanning");
                            ISubGroupBarcodeCodeScanning.AsyncWriteComplete += new ReceiveEvent.AsyncWriteCompleteEventHandler(ISubGroupBarcodeCodeScanning_AsyncWriteComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
                        }
                    };

                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };

                    bw.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// 扫描完成后更新旗标和桶号
        /// </summary>
        public void WirteBarcodeCodeScanning(Dictionary<string, int> dicValue)
        {
            // Expects dicValue keys to be item names of the barcode group and its values the ints
            // to write; the keys "BucketNo" and "BarcodeScanningOK" decide which kind of write the
            // request handle records.
            try
            {
                // isBarcodeCodeScanning is true when no barcode write is in flight. While a write
                // is pending, a new request is logged and dropped, not queued, so the caller's
                // values are lost.
                if (!isBarcodeCodeScanning)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获写入扫描旗标过程中........");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication);
                    return;
                }
                // The lookup and the write run on a separate task; this method returns before the
                // write is even issued.
                var task = new System.Threading.Tasks.Task(
                () =>
                {
                    try
                    {
                        // Slot i is filled with the group item whose Name equals key i. If no item
                        // matches, slot i stays null and is passed to AsyncWrite that way.
                        Item[] writeItemValues = new Item[dicValue.Count];

                        for (int i = 0; i < dicValue.Keys.Count; i++)
                        {
                            // Keys.ElementAt(i) and Values.ElementAt(i) belong to the same entry
                            // because a Dictionary lists its keys and values in the same order.
                            foreach (Item scItem in ISubGroupBarcodeCodeScanning.DeviceGroup.ListItems)
                            {
                                if (dicValue.Keys.ElementAt(i) == scItem.Name)
                                {
                                    writeItemValues[i] = new Item();
                                    writeItemValues[i].ClientHandle = scItem.ClientHandle;
                                    writeItemValues[i].Value = dicValue.Values.ElementAt(i);
                                    break;
                                }
                            }
                        }
                        string barcodeCodeScanningType = "";
                        // The request handle records the kind of write, so the completion handler
                        // can tell which kind it was. The offsets below are all relative to the
                        // group's TransactionID.
                        int requestHandle = ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID;
                        // With more than one key this is a "Scan Bucket" write. Its handle is
                        // TransactionID + BucketNo + 10; for example, TransactionID 100 and
                        // BucketNo 5 give 115, which the completion handler decodes back to 115 -
                        // 10 - 100 = 5.
                        if (dicValue.Count > 1)
                        {
                            barcodeCodeScanningType = "Scan Bucket";

                            if (dicValue.ContainsKey("BucketNo"))
                            {
                                // The +10 keeps small bucket numbers clear of the +1 and +2
                                // handles: BucketNo 0 gives TransactionID + 10.
                                requestHandle = ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID + dicValue["BucketNo"] + 10;
                            }
                            else
                            {
                                requestHandle = ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID;
                            }
                        }
                        else
                        {
                            // With a single key, BucketNo alone is a bucket reset (handle +1) and
                            // BarcodeScanningOK alone is a flag reset (handle +2). Any other
                            // single key leaves the type empty and the handle at TransactionID.
                            if (dicValue.ContainsKey("BucketNo"))
                            {
                                barcodeCodeScanningType = "Bucket";

                                requestHandle = ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID + 1;
                            }
                            else if (dicValue.ContainsKey("BarcodeScanningOK"))
                            {
                                barcodeCodeScanningType = "Scan";

                                requestHandle = ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID + 2;
                            }
                        }
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("开始写入扫描旗标{0}", barcodeCodeScanningType));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, "Barcode");

                        // The gate is closed just before the write is issued. It reopens in the
                        // write-complete handler, or in the catch blocks if anything throws before
                        // that.
                        isBarcodeCodeScanning = false;
                        // The result comes back through
                        // ISubGroupBarcodeCodeScanning_AsyncWriteComplete with this requestHandle.
                        ISubGroupBarcodeCodeScanning.AsyncWrite(writeItemValues, requestHandle);

                        arrLog = new ArrayList();
                        arrLog.Add(string.Format("写入扫描旗标{0}结束", barcodeCodeScanningType));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, "Barcode");
                    }
                    catch (Exception ex)
                    {
                        isBarcodeCodeScanning = true;
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
                    }
                }
                );
                task.Start();
            }
            catch (Exception ex)
            {
                isBarcodeCodeScanning = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        /// <summary>
        /// Finishes a barcode write: it reopens the gate, decodes the request handle, and either
        /// reports success by kind or resends the write.
        /// </summary>
        private void ISubGroupBarcodeCodeScanning_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // The gate must reopen before the retries below, because they call
                // WirteBarcodeCodeScanning, which would otherwise drop them.
                isBarcodeCodeScanning = true;
                int requestId;
                // requestHandle goes through its string form; a value that does not parse leaves
                // requestId at 0. A null handle throws here, and the catch logs it with the gate
                // already open.
                int.TryParse(requestHandle.ToString(), out requestId);
                // Success needs a non-null array with every ResultID true. The kind is then found
                // by comparing requestId with TransactionID + 1 or + 2, which matches only if
                // TransactionID still has the value it had when the write was issued.
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("写入扫描旗标成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, "Barcode");

                    // Handle +1 means a bucket-number write; ScanResetBucketNoComplete is raised.
                    if (requestId == ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID + 1)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("桶号复位成功  Bucket");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, "Barcode");

                        if (ScanResetBucketNoComplete != null)
                            ScanResetBucketNoComplete();
                    }
                    else if (requestId == ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID + 2)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("扫描完成旗标复位成功 Scan");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, "Barcode");
                        if (ScanResetFlagComplete != null)
                            ScanResetFlagComplete();
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("扫描成功，写入桶号和扫描完成旗标成功 Scan Bucket");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, "Barcode");

                        if (ScanWriteComplete != null)
                            ScanWriteComplete();
                    }

                }
                else
                {
                    // On failure the same kind of write is sent again, with no retry count, so a
                    // write that keeps failing is resent on each completion.
                    arrLog = new ArrayList();
                    arrLog.Add("写入扫描旗标失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication, "Barcode");
                    // A failed bucket write is resent with BucketNo 0, which is not necessarily
                    // the value first requested.
                    if (requestId == ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID + 1)
                    {
                        Dictionary<string, int> dic = new Dictionary<string, int>();
                        dic.Add("BucketNo", 0);
                        WirteBarcodeCodeScanning(dic);
                    }
                    else if (requestId == ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID + 2)
                    {
                        Dictionary<string, int> dic = new Dictionary<string, int>();
                        dic.Add("BarcodeScanningOK", 0);
                        WirteBarcodeCodeScanning(dic);
                    }
                    else
                    {
                        // Anything that is not +1 or +2 is treated as a Scan Bucket write:
                        // BarcodeScanningOK 1 plus the bucket number decoded from the handle (115
                        // - 10 - 100 = 5 in the earlier example).
                        Dictionary<string, int> dic = new Dictionary<string, int>();
                        dic.Add("BarcodeScanningOK", 1);
                        dic.Add("BucketNo", requestId - 10 - ISubGroupBarcodeCodeScanning.DeviceGroup.TransactionID);
                        WirteBarcodeCodeScanning(dic);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reopens the gate so that a later scan write is not blocked after an exception
                // here.
                isBarcodeCodeScanning = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }
        #endregion

        #region 自动校验
        /// <summary>
        /// 装载自动校验
        /// </summary>
        private void InitLoadCalibrationScale()
        {
            // Same worker pattern; besides the group, it builds the handshake and two countdowns
            // used by automatic calibration.
            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (send, args) =>
                    {
                        try
                        {
                            // The "AutoCheck" group gets read- and write-complete handlers, like
                            // the setting groups above.
                            CalibrationScaleReceiveGroup = ISubServer.CreateGroup(IDeviceChannel, "AutoCheck");
                            CalibrationScaleReceiveGroup.AsyncWriteComplete += new ReceiveEvent.AsyncWriteCompleteEventHandler(CalibrationScaleReceiveGroup_AsyncWriteComplete);
                            CalibrationScaleReceiveGroup.AsyncReadComplete += new ReceiveEvent.AsyncReadCompleteEventHandler(CalibrationScaleReceiveGroup_AsyncReadComplete);

                            // The "AutoCheckRun" handshake reports four stages, each to its own
                            // handler: device action complete, receive ON, receive OFF and request
                            // OFF.
                            IPLCRepuestHandshakeAutoCheck = ISubServer.CreatePLCRepuestHandshake(IDeviceChannel, "AutoCheckRun");
                            IPLCRepuestHandshakeAutoCheck.DeviceActionComplete += new ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAutoCheck_DeviceActionComplete);
                            IPLCRepuestHandshakeAutoCheck.ReceiveOFFComplete += new ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAutoCheck_ReceiveOFFComplete);
                            IPLCRepuestHandshakeAutoCheck.ReceiveONComplete += new ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAutoCheck_ReceiveONComplete);
                            IPLCRepuestHandshakeAutoCheck.RequestOFFComplete += new ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAutoCheck_RequestOFFComplete);

                            // Two Dountdown instances, built with 2 and 90, each report through
                            // TimeElapsedComplete to a separate handler.
                            DountdownCalibrationScale = new DeviceServiceEx.Dountdown(2);
                            DountdownCalibrationScale.TimeElapsedComplete += new DeviceServiceEx.NetWork.ReceiveEvent.DountdownEventArgs(DountdownCalibrationScale_TimeElapsedComplete);

                            // Like the group fields, both countdown fields are set on the worker
                            // thread, after InitLoadCalibrationScale has already returned.
                            DountdownCalibrationScaleNo = new DeviceServiceEx.Dountdown(90);
                            DountdownCalibrationScaleNo.TimeElapsedComplete += new DeviceServiceEx.NetWork.ReceiveEvent.DountdownEventArgs(DountdownCalibrationScaleNo_TimeElapsedComplete);

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
                        }
                    };

                    bw.RunWorkerCompleted += (send, args) =>
                    {
                        bw.Dispose();
                    };

                    bw.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }
        #endregion

    }

}
