/*
 * Drives a scale's PLC exchanges over one device channel. It covers bucket weight reads,
 * per-bucket weight reads for 24 measuring buckets, the data-upload handshake the PLC starts, and
 * PC-issued start, restart, reset-to-zero and pause requests. Each InitLoad method builds its
 * groups, handshakes and countdowns and wires their completion handlers, and the matching public
 * methods rely on those objects existing. Reads and writes run on thread-pool tasks. A bool gate
 * per operation (isBucketWeighingRead, isPCControlReset, isPause) is cleared when a request starts
 * and set again on completion, countdown expiry or exception. Results reach subscribers through
 * the class's events, and each step logs through the shared arrLog field.
 */
using Common;
using DriverServiceEx;
using DriverServiceEx.Device;
using DriverServiceEx.Handshake;
using DriverServiceEx.ReceiveEvent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace CustomScale.Business.CustomScale
{
    /// <summary>
    /// 范式电子衡
    /// </summary>
    public partial class VanScale
    {
        /// <summary>
        /// 页面逻辑初始化
        /// </summary>
        private void InitLoadSubBucketWeighing()
        {
            // The setup runs on a worker thread, so this method returns before
            // ISubGroupBucketWeighing, DountdownBucketWeighing and IPLCRepuestHandshakeDataUpload
            // exist. A BucketWeighingRead made that early fails inside its task, reopens its gate
            // and only logs.
            try
            {
                // The using block ends before the work does. DoWork still runs on its thread, and
                // the completion handler disposes the worker once it finishes.
                using (BackgroundWorker bkWorkerInit = new BackgroundWorker())
                {
                    bkWorkerInit.DoWork += (send, args) =>
                    {
                        try
                        {
                            //获取桶的计量重量
                            ISubGroupBucketWeighing = ISubServer.CreateGroup(IDeviceChannel, @"WeighingData");
                            // Each completed read of the "WeighingData" group arrives in
                            // ISubGroupBucketWeighing_AsyncReadComplete, which turns the item
                            // values into bucket weights.
                            ISubGroupBucketWeighing.AsyncReadComplete += new AsyncReadCompleteEventHandler(ISubGroupBucketWeighing_AsyncReadComplete);


                            //获取桶的计量重量 超时监控
                            DountdownBucketWeighing = new Dountdown(90);
                            // BucketWeighingRead starts this countdown and the read callback stops
                            // it. If it elapses first, the timeout handler reopens the gate and
                            // issues a new read.
                            DountdownBucketWeighing.TimeElapsedComplete += new DountdownEventArgs(DountdownBucketWeighing_TimeElapsedComplete);

                            //PLC请求交握数据上传
                            IPLCRepuestHandshakeDataUpload = ISubServer.CreatePLCRepuestHandshake(IDeviceChannel, @"DataUpload");
                            // The PLC-side "DataUpload" handshake reports each stage through its
                            // own event. DeviceActionComplete starts the PC's answer, and
                            // ReceiveONComplete and RequestOFFComplete are passed on to the
                            // class's upload events.
                            IPLCRepuestHandshakeDataUpload.DeviceActionComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeDataUpload_DeviceActionComplete);
                            IPLCRepuestHandshakeDataUpload.ReceiveOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeDataUpload_ReceiveOFFComplete);
                            IPLCRepuestHandshakeDataUpload.ReceiveONComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeDataUpload_ReceiveONComplete);
                            IPLCRepuestHandshakeDataUpload.RequestOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeDataUpload_RequestOFFComplete);
                            IPLCRepuestHandshakeDataUpload.StartOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeDataUpload_StartOFFComplete);

                        }
                        catch (Exception ex)
                        {
                            // An exception stops the setup at the failing step; objects created
                            // before it stay wired, and those after it stay null.
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                        }
                    };

                    bkWorkerInit.RunWorkerCompleted += (send, args) =>
                    {
                        bkWorkerInit.Dispose();
                    };

                    // RunWorkerAsync queues DoWork on a thread-pool thread and returns at once.
                    bkWorkerInit.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        #region 称重界面的读点位以及交握
        /// <summary>
        /// PLC数据请求
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPLCRepuestHandshakeDataUpload_DeviceActionComplete(object ActionEventArgs)
        {
            // Runs when the PLC side of the "DataUpload" handshake reports its action. The PC
            // answers by switching its receive signal ON through DataUploadPCHandShake.
            try
            {
                // arrLog is a shared field, replaced with a fresh list before every log write in
                // this class.
                arrLog = new ArrayList();
                arrLog.Add(@"PLC 数据上传点位同时ON");
                // The third argument joins the channel's Name and LineNo, so each channel's
                // handshake lines land under its own label.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"开始写入PC 数据上传 TRUE");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);

                // The ON write is queued on a task rather than made here, so this handler returns
                // to the driver first. Its result comes back in
                // IPLCRepuestHandshakeDataUpload_ReceiveONComplete.
                DataUploadPCHandShake(true);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        /// <summary>
        /// PC数据请求
        /// </summary>
        /// <param name="value">ON:true；OFF:False</param>
        public void DataUploadPCHandShake(bool value)
        {
            // value chooses the call: true runs ReceiveON, which is followed by ReceiveONComplete,
            // and false runs ReceiveOFF, followed by ReceiveOFFComplete. The call runs on a new
            // task, so the caller never waits and any error is only logged.
            try
            {
                System.Threading.Tasks.Task task = new Task(() =>
                {
                    try
                    {
                        if (value)//ON
                        {
                            IPLCRepuestHandshakeDataUpload.ReceiveON();
                        }
                        else//OFF
                        {
                            IPLCRepuestHandshakeDataUpload.ReceiveOFF();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                    }
                });

                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        /// <summary>
        /// PLC数据请求写入PC-ON成功
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPLCRepuestHandshakeDataUpload_ReceiveONComplete(object ActionEventArgs)
        {
            // Confirms that the PC receive signal was written ON and passes this on to
            // DataUpLoadReceiveONComplete subscribers. With no subscriber, only the log line is
            // written.
            try
            {
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"PC 数据上传信号开始写入 True 成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                if (DataUpLoadReceiveONComplete != null)
                {
                    DataUpLoadReceiveONComplete();
                }
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        /// <summary>
        /// PLC数据请求写入PC-OFF成功
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPLCRepuestHandshakeDataUpload_ReceiveOFFComplete(object ActionEventArgs)
        {
            // The OFF confirmation is only logged; no event of this class is raised for it.
            try
            {
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"PC 数据上传信号开始写入 False 成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// 获取PLC数据请求
        /// </summary>
        public void GetDataUploadPLCRepuest()
        {
            // Public entry for the owner to ask the handshake for the PLC request's OFF state.
            // Unlike DataUploadPCHandShake, it runs on the caller's thread, and a failure is only
            // logged.
            try
            {
                IPLCRepuestHandshakeDataUpload.GetRequestOFF();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        /// <summary>
        /// 获取PLC数据请求OFF 成功
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPLCRepuestHandshakeDataUpload_RequestOFFComplete(object ActionEventArgs)
        {
            // Relays the handshake's RequestOFFComplete to DataUpLoadRequestComplete subscribers
            // after logging it.
            try
            {
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"获取PLC 数据上传 Requst OFF Complete,开始写入PC 配方交握OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                if (DataUpLoadRequestComplete != null)
                {
                    DataUpLoadRequestComplete();
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        private void IPLCRepuestHandshakeDataUpload_StartOFFComplete(object ActionEventArgs)
        {
        }
        #endregion 称重界面的读点位以及交握

        #region 计量值读取
        /// <summary>
        /// 自动称重读取
        /// </summary>
        public void BucketWeighingRead()
        {
            // isBucketWeighingRead true means no bucket read is pending. A call made while it is
            // false only logs and returns; it does not queue a later read.
            try
            {
                if (!isBucketWeighingRead)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(@"读取桶号计量重量过程中........");
                    // This refusal line is logged without the channel label, unlike the other
                    // lines in this class.
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC);
                    return;
                }

                // Inside the task the gate is closed, the countdown starts, and then the read is
                // issued. The read callback, the countdown handler or an exception here each
                // reopen the gate.
                System.Threading.Tasks.Task task = new Task(() =>
                {
                    try
                    {
                        //禁止下次读
                        isBucketWeighingRead = false;
                        //开启超时
                        DountdownBucketWeighing.Start(new object[0]);
                        // The group's TransactionID is passed as the request handle; the read
                        // callback does not use it.
                        ISubGroupBucketWeighing.AsyncRead(null, ISubGroupBucketWeighing.DeviceGroup.TransactionID);
                    }
                    catch (Exception ex)
                    {
                        // Reopening the gate on an exception lets a later call try again instead
                        // of being refused.
                        isBucketWeighingRead = true;
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                    }
                });

                task.Start();
            }
            catch (Exception ex)
            {
                // Covers a failure to start the task itself, which would otherwise leave the gate
                // as it was.
                isBucketWeighingRead = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// 获取桶计量重量回调
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle">用来区分桶的位置，如：3#桶</param>
        private void ISubGroupBucketWeighing_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            // The countdown is stopped and the gate reopened before the result is checked, so both
            // the success path and the retry path start from an idle state.
            try
            {
                //关闭计时器
                DountdownBucketWeighing.Stop();
                //释放读取进程
                isBucketWeighingRead = true;

                // A read counts as good only if no item has ResultID false. A null array fails,
                // and an empty array passes with no weights, so subscribers get an empty
                // dictionary.
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    //日志
                    arrLog = new ArrayList();
                    arrLog.Add(@"获取重量成功，更新队列中相对应的桶的计量重量");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    //ItemValues
                    Dictionary<int, double> dItemValues = new Dictionary<int, double>();
                    foreach (Item ItemValue in ItemValues)
                    {
                        // Weights are keyed by ClientHandle; when two items share a handle, only
                        // the first is kept.
                        if (!dItemValues.ContainsKey(ItemValue.ClientHandle))
                        {
                            // The raw value is scaled by its decimal digits. For example,
                            // DecimalValue 12345 with DecimalDigit 2 gives 12345 / 10^2 = 123.45,
                            // and DecimalDigit 0 leaves the value unchanged.
                            dItemValues.Add(ItemValue.ClientHandle, ItemValue.DecimalValue / Math.Pow(10, ItemValue.DecimalDigit));
                        }
                    }

                    OPCGroupBucketWeighingComplete(dItemValues);
                }
                else
                {
                    //日志
                    arrLog = new ArrayList();
                    // On failure a new read is issued at once through BucketWeighingRead. The gate
                    // is already open, so this repeats for as long as the group keeps returning
                    // failed items.
                    arrLog.Add(@"获取重量失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    //继续下次读
                    BucketWeighingRead();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// OPC通道桶重量值读取成功
        /// </summary>
        /// <param name="dItemValues">桶号与重量</param>
        private void OPCGroupBucketWeighingComplete(Dictionary<int, double> dItemValues)
        {
            // Raises DataUpLoadBucketComplete on a background worker, so the driver's read
            // callback returns without waiting for subscribers. The dictionary maps each
            // ClientHandle to its scaled weight.
            try
            {
                using (BackgroundWorker bkWorkerInit = new BackgroundWorker())
                {
                    bkWorkerInit.DoWork += (send, args) =>
                    {
                        try
                        {
                            if (DataUpLoadBucketComplete != null)
                            {
                                DataUpLoadBucketComplete(dItemValues);
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                        }
                    };

                    bkWorkerInit.RunWorkerCompleted += (send, args) =>
                    {
                        bkWorkerInit.Dispose();
                    };

                    bkWorkerInit.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// 桶计量重量读取 超时
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void DountdownBucketWeighing_TimeElapsedComplete(object[] ActionEventArgs)
        {
            // Countdown expiry means no read answer arrived. The gate is reopened first, because
            // BucketWeighingRead refuses while it is closed, and then a fresh read is issued.
            try
            {
                //释放读取进程
                isBucketWeighingRead = true;
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"获取重量失败,超时");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                //继续下次读
                BucketWeighingRead();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// 页面逻辑初始化 单通多计量桶
        /// </summary>
        private void InitLoadSubMeasuringBucketWeighing()
        {
            // Unlike the other InitLoad methods, this one runs on the caller's thread, so the
            // groups exist once it returns.
            try
            {
                // Bucket numbers 1 to 24 map to indexes 0 to 23. ToString("00") gives group names
                // WeighingData_01 through WeighingData_24, and all groups share
                // CustomTemplate_AsyncReadComplete.
                ISubGroupConduitWeighing = new ISubGroup[24];//默认视计量桶为1-24
                for (int intBucketNo = 1; intBucketNo <= 24; intBucketNo++)
                {
                    //获取桶的计量重量
                    ISubGroupConduitWeighing[intBucketNo - 1] = ISubServer.CreateGroup(IDeviceChannel, @"WeighingData_" + intBucketNo.ToString("00"));
                    ISubGroupConduitWeighing[intBucketNo - 1].AsyncReadComplete += new AsyncReadCompleteEventHandler(CustomTemplate_AsyncReadComplete);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so buckets after the failing one keep null slots,
                // which MeasuringBucketWeighingRead skips.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        /// <summary>
        /// 自动称重读取 单通多计量桶
        /// </summary>
        public void MeasuringBucketWeighingRead(int BucketNo)
        {
            // BucketNo is 1-based and is passed as the request handle, so the shared callback
            // knows which bucket answered. There is no gate or countdown here, so reads of several
            // buckets can be pending at once.
            try
            {
                System.Threading.Tasks.Task task = new Task(() =>
                {
                    try
                    {
                        // The length check skips numbers above 24. A slot left null by a failed
                        // setup is skipped too, without a log line.
                        if (ISubGroupConduitWeighing.Count() >= BucketNo && ISubGroupConduitWeighing[(BucketNo - 1)] != null)
                        {
                            ISubGroupConduitWeighing[(BucketNo - 1)].AsyncRead(null, BucketNo);
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                    }
                });

                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// 获取计量桶回调 单通多计量桶
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle">计量桶号</param>
        private void CustomTemplate_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // requestHandle carries the bucket number handed to AsyncRead; if it does not
                // parse, bucketNo stays 0.
                int bucketNo = 0;
                int.TryParse(requestHandle.ToString(), out bucketNo);

                // This uses the same success test as the bucket read, but on success only the
                // first item is used.
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    //日志
                    arrLog = new ArrayList();
                    arrLog.Add(@"获取计量通重量成功，更新队列中相对应的桶的计量重量");
                    // These lines are logged under the fixed label "Measuring" instead of the
                    // channel name.
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, @"Measuring");

                    Dictionary<int, double> dItemValues = new Dictionary<int, double>();
                    // The first item's ClientHandle becomes the key, and its value is scaled as in
                    // the bucket read. For example, 5000 with DecimalDigit 1 gives 500, which then
                    // goes through ToString and double.Parse.
                    dItemValues.Add(ItemValues.FirstOrDefault().ClientHandle, double.Parse((ItemValues.FirstOrDefault().DecimalValue / Math.Pow(10, ItemValues.FirstOrDefault().DecimalDigit)).ToString()));
                    // The event is raised on the callback's own thread, unlike the bucket-weight
                    // event, which goes through a background worker.
                    if (DataUpLoadMeasureBucketComplete != null)
                    {
                        DataUpLoadMeasureBucketComplete(dItemValues);
                    }
                }
                else
                {
                    //日志
                    arrLog = new ArrayList();
                    // A failed read is retried at once for the same bucket number. These groups
                    // have no countdown, so a read that never answers is not repeated.
                    arrLog.Add(@"获取计量通重量失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, @"Measuring");
                    //继续下次读
                    MeasuringBucketWeighingRead(bucketNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        #endregion 计量值读取

        #region 系统启动
        /// <summary>
        /// 页面逻辑初始化 系统启动
        /// </summary>
        private void InitLoadSystemRun()
        {
            // Creates the "SystemRun" PC request handshake on a background worker. SystemRun
            // returns without action until the handshake exists.
            try
            {
                using (BackgroundWorker bkWorkerInit = new BackgroundWorker())
                {
                    bkWorkerInit.DoWork += (send, args) =>
                    {
                        try
                        {
                            //PC请求交握 系统启动
                            IPCRequestHandshakeSystemRun = ISubServer.CreatePCRequestHandshake(IDeviceChannel, @"SystemRun");
                            // DeviceActionComplete on this handshake ends a start request and
                            // leads to SystemRunComplete.
                            IPCRequestHandshakeSystemRun.DeviceActionComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPCRequestHandshakeSystemRun_DeviceActionComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                        }
                    };

                    bkWorkerInit.RunWorkerCompleted += (send, args) =>
                    {
                        bkWorkerInit.Dispose();
                    };

                    bkWorkerInit.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        /// <summary>
        /// 系统启动
        /// </summary>
        public void SystemRun()
        {
            try
            {
                // This null check covers calls made before InitLoadSystemRun's worker has created
                // the handshake; such a call returns silently.
                if (IPCRequestHandshakeSystemRun != null)
                {
                    System.Threading.Tasks.Task task = new Task(() =>
                    {
                        try
                        {
                            //日志
                            arrLog = new ArrayList();
                            arrLog.Add(@"PC 启动设备");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                            // DeviceAction runs on a task, so the caller does not wait for the
                            // handshake. Its end is reported to
                            // IPCRequestHandshakeSystemRun_DeviceActionComplete.
                            IPCRequestHandshakeSystemRun.DeviceAction();
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                        }
                    });

                    task.Start();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        /// <summary>
        /// 系统已启动
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPCRequestHandshakeSystemRun_DeviceActionComplete(object ActionEventArgs)
        {
            // Relays the finished start to SystemRunComplete subscribers; with no subscriber, only
            // the log line remains.
            try
            {
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"PC 启动设备 Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                if (SystemRunComplete != null)
                {
                    SystemRunComplete();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        #endregion 系统启动

        #region 系统重启、系统急停、系统启动
        /// <summary>
        /// 页面逻辑初始化 系统重启
        /// </summary>
        private void InitLoadPCControlReset()
        {
            // Builds the "SystemReset" write group with its countdown and the "DeviceRestart" PC
            // request handshake, then runs one reset.
            try
            {
                using (BackgroundWorker bkWorkerInit = new BackgroundWorker())
                {
                    bkWorkerInit.DoWork += (send, args) =>
                    {
                        try
                        {
                            //复位
                            ISubGroupPCControlReset = ISubServer.CreateGroup(IDeviceChannel, @"SystemReset");
                            ISubGroupPCControlReset.AsyncWriteComplete += new AsyncWriteCompleteEventHandler(ISubGroupPCControlReset_AsyncWriteComplete);

                            //复位 超时监控
                            DountdownPCControlReset = new Dountdown(90);
                            DountdownPCControlReset.TimeElapsedComplete += new DountdownEventArgs(DountdownPCControlReset_TimeElapsedComplete);
                            IPCRequestHandshakeSystemReset = ISubServer.CreatePCRequestHandshake(IDeviceChannel, @"DeviceRestart");
                            IPCRequestHandshakeSystemReset.DeviceActionComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPCRequestHandshakeSystemReset_DeviceActionComplete);

                            // SystemReset uses the group and countdown created above, so it must
                            // come after them. It queues its own task, so this worker does not
                            // wait for the write.
                            SystemReset();
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                        }
                    };

                    bkWorkerInit.RunWorkerCompleted += (send, args) =>
                    {

                        bkWorkerInit.Dispose();
                    };

                    bkWorkerInit.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        
        #region 复位初始化所有点位
        /// <summary>
        /// 系统复归
        /// </summary>
        public void SystemReset()
        {
            try
            {
                // isPCControlReset true means no reset write is pending. A call while it is false
                // only logs and returns.
                if (!isPCControlReset)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(@"初始化所有点位过程中........");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    return;
                }

                // Inside the task the gate closes and the countdown starts. Then every item of the
                // group is set to the string "0" and written in one AsyncWrite with the group's
                // TransactionID.
                System.Threading.Tasks.Task task = new Task(() =>
                {
                    try
                    {
                        //日志
                        arrLog = new ArrayList();
                        arrLog.Add(@"开始复归初始化所有点位");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);

                        //禁止下次读
                        isPCControlReset = false;
                        //开启超时
                        DountdownPCControlReset.Start(new object[0]);
                        // ResetDeviceGroupValue runs before the values are assigned, and the whole
                        // item list goes out in a single asynchronous write.
                        ISubGroupPCControlReset.ResetDeviceGroupValue();
                        ISubGroupPCControlReset.DeviceGroup.ListItems.ForEach(v => v.Value = "0");
                        ISubGroupPCControlReset.AsyncWrite(ISubGroupPCControlReset.DeviceGroup.ListItems.ToArray(), ISubGroupPCControlReset.DeviceGroup.TransactionID);


                        //日志
                        arrLog = new ArrayList();
                        // This closing line is logged as soon as the write is issued. The result
                        // arrives in ISubGroupPCControlReset_AsyncWriteComplete or, if none comes,
                        // in the countdown handler.
                        arrLog.Add(@"复归初始化所有点位结束");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    }
                    catch (Exception ex)
                    {
                        // Reopening the gate here lets the next SystemReset call pass its check.
                        isPCControlReset = true;
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                    }
                });

                task.Start();
            }
            catch (Exception ex)
            {
                isPCControlReset = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// Handles the reset write's result, stopping the countdown and reopening the gate before
        /// the check so a retry can pass SystemReset's gate. If no item has ResultID false,
        /// SystemResetComplete is raised, and an empty array also counts as success. A null array
        /// or any failed item starts another full reset write.
        /// </summary>
        private void ISubGroupPCControlReset_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                //关闭计时器
                DountdownPCControlReset.Stop();
                //释放读取进程
                isPCControlReset = true;

                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {
                    //日志
                    arrLog = new ArrayList();
                    arrLog.Add(@"PC复归初始化所有点位 成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);

                    if (SystemResetComplete != null)
                    {
                        SystemResetComplete();
                    }
                }
                else
                {
                    //日志
                    arrLog = new ArrayList();
                    arrLog.Add(@"PC复归初始化所有点位 失败");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    //继续下次写
                    SystemReset();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }

        }
        /// <summary>
        /// PC复归初始化所有点位 超时
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void DountdownPCControlReset_TimeElapsedComplete(object[] ActionEventArgs)
        {
            // Expiry of the reset countdown reopens the gate, which SystemReset requires, and then
            // writes every point to "0" again.
            try
            {
                //释放读取进程
                isPCControlReset = true;
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"PC复归初始化所有点位 失败,超时");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                //继续下次写
                SystemReset();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        #endregion 复位初始化所有点位

        #region 系统重启
        /// <summary>
        /// 系统复归
        /// </summary>
        public void SystemRestart()
        {
            try
            {
                // Starts the "DeviceRestart" handshake created in InitLoadPCControlReset; the call
                // returns silently if that worker has not created it yet.
                if (IPCRequestHandshakeSystemReset != null)
                {
                    System.Threading.Tasks.Task task = new Task(() =>
                    {
                        try
                        {
                            //日志
                            arrLog = new ArrayList();
                            arrLog.Add(@"PC 启动复归");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);

                            // The end of this action arrives in
                            // IPCRequestHandshakeSystemReset_DeviceActionComplete.
                            IPCRequestHandshakeSystemReset.DeviceAction();
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                        }
                    });

                    task.Start();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        /// <summary>
        /// 系统复归
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPCRequestHandshakeSystemReset_DeviceActionComplete(object ActionEventArgs)
        {
            // Relays the end of the restart handshake to SystemRestartComplete subscribers. No
            // gate or countdown is involved in a restart.
            try
            {
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"PC 复归完成 Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                if (SystemRestartComplete != null)
                {
                    SystemRestartComplete();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        #endregion 系统重启

        #region 系统急停
        /// <summary>
        /// 页面逻辑初始化 系统急停
        /// </summary>
        private void InitLoadPause()
        {
            // Creates the "PCControlPause" write group and its countdown on a background worker. A
            // Pause call made before that fails inside its task, reopens the gate and only logs.
            try
            {
                using (BackgroundWorker bkWorkerInit = new BackgroundWorker())
                {
                    bkWorkerInit.DoWork += (send, args) =>
                    {
                        try
                        {
                            //暂停
                            ISubGroupPause = ISubServer.CreateGroup(IDeviceChannel, @"PCControlPause");
                            ISubGroupPause.AsyncWriteComplete += new AsyncWriteCompleteEventHandler(ISubGroupPause_AsyncWriteComplete);

                            //暂停 超时监控
                            DountdownPause = new Dountdown(90);
                            DountdownPause.TimeElapsedComplete += new DountdownEventArgs(DountdownPause_TimeElapsedComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                        }
                    };

                    bkWorkerInit.RunWorkerCompleted += (send, args) =>
                    {
                        bkWorkerInit.Dispose();
                    };

                    bkWorkerInit.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        #region 急停
        /// <summary>
        /// 系统急停
        /// </summary>
        public void Pause(bool value)
        {
            try
            {
                // isPause gates pause writes like the other gates. A call while a write is pending
                // is dropped with a log line, whatever its value, so a later ON or OFF is not
                // queued behind the pending one.
                if (!isPause)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(@"写入暂停值过程中........");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    return;
                }

                // The task closes the gate, starts the countdown, sets every item to "1" for true
                // or "0" for false, and writes them. The request handle encodes the value: with a
                // group TransactionID of 7, ON is written with handle 7 and OFF with 8.
                System.Threading.Tasks.Task task = new Task(() =>
                {
                    try
                    {
                        //日志
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format(@"PC 开始写入暂停值{0}", value));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);

                        isPause = false;
                        //开启超时
                        DountdownPause.Start(new object[0]);

                        //点位赋值
                        ISubGroupPause.DeviceGroup.ListItems.ForEach(v => v.Value = (value ? "1" : "0"));
                        //写入
                        ISubGroupPause.AsyncWrite(ISubGroupPause.DeviceGroup.ListItems.ToArray(), (value ? ISubGroupPause.DeviceGroup.TransactionID : ISubGroupPause.DeviceGroup.TransactionID + 1));

                        //日志
                        arrLog = new ArrayList();
                        arrLog.Add(string.Format(@"PC 写入暂停值{0}结束", value));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);


                    }
                    catch (Exception ex)
                    {
                        // Reopening the gate on an exception lets a later Pause call try again.
                        isPause = true;
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                    }
                });

                task.Start();
            }
            catch (Exception ex)
            {
                isPause = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }


        /// <summary>
        /// Stops the countdown and reopens the gate, then parses the request handle back to a
        /// number, defaulting to 0 when it does not parse. On success, a handle equal to the
        /// group's TransactionID is logged as True and any other as False; with TransactionID 7, a
        /// handle of 7 logs True and 8 logs False.
        /// </summary>
        private void ISubGroupPause_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                //关闭计时器
                DountdownPause.Stop();
                //释放读取进程
                isPause = true;
                int TransactionID = 0;
                int.TryParse(requestHandle.ToString(), out TransactionID);

                // Success uses the same test as the other callbacks: a non-null array with no item
                // whose ResultID is false.
                if (ItemValues != null && ItemValues.Where(v => !v.ResultID).Count() == 0)
                {

                    //TransactionID与点位组一致：即ON，写入的是true
                    if (TransactionID == ISubGroupPause.DeviceGroup.TransactionID)
                    {
                        //日志
                        arrLog = new ArrayList();
                        arrLog.Add(@"PC 暂停 True 成功");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    }
                    else
                    {
                        //日志
                        arrLog = new ArrayList();
                        arrLog.Add(@"PC 暂停 False 成功");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    }

                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// PC 写入暂停值 超时
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void DountdownPause_TimeElapsedComplete(object[] ActionEventArgs)
        {
            // Timeout of the pause write: no completion came, so the gate is reopened for the
            // next pause request. The value is not written again.
            try
            {
                //释放读取进程
                isPause = true;
                //日志
                arrLog = new ArrayList();
                arrLog.Add(@"PC 写入暂停值 失败,超时");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        
        #endregion 急停
        #endregion 系统急停

        #region 系统切换
        /// <summary>
        /// 页面逻辑初始化 系统切换
        /// </summary>
        private void InitLoadAuto_Maual()
        {
            // Creates the "PCControlAuto_Manual" write group and its countdown on a background
            // worker, as the other InitLoad methods do. Their results go to
            // ISubGroupAuto_Manual_AsyncWriteComplete and
            // DountdownAuto_Manual_TimeElapsedComplete.
            try
            {
                using (BackgroundWorker bkWorkerInit = new BackgroundWorker())
                {
                    bkWorkerInit.DoWork += (send, args) =>
                    {
                        try
                        {
                            //切换
                            ISubGroupAuto_Manual = ISubServer.CreateGroup(IDeviceChannel, @"PCControlAuto_Manual");
                            ISubGroupAuto_Manual.AsyncWriteComplete += new AsyncWriteCompleteEventHandler(ISubGroupAuto_Manual_AsyncWriteComplete);
                            //切换 超时监控
                            DountdownAuto_Manual = new Dountdown(90);
                            DountdownAuto_Manual.TimeElapsedComplete += new DountdownEventArgs(DountdownAuto_Manual_TimeElapsedComplete);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                        }
                    };

                    bkWorkerInit.RunWorkerCompleted += (send, args) =>
                    {
                        bkWorkerInit.Dispose();
                    };

                    // This returns at once; the group and countdown exist only after DoWork
                    // finishes on the worker thread.
                    bkWorkerInit.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
        #endregion 系统切换
        #endregion 系统重启、系统急停、系统启动
    }
}
