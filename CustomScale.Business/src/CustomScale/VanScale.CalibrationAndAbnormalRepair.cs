/*
 * Drives three PLC exchanges for one partial scale class: calibration weights, the calibration
 * handshake and scale-number read, and a save-and-restore of four repair platforms. Manual
 * calibration weights are written on a background task, gated by isManualCalibration, and
 * confirmed by the group's write-complete handler. The calibration handshake runs as a chain of
 * device callbacks that hand control to each other and end in the on- and off-complete events. The
 * scale-number read uses isCalibrationScaleNo as a busy flag and a countdown that reissues the
 * read on timeout. Repair data for the M, D, R and T groups is copied between the PLC and
 * AbnormalRepair.ini one group after another, each completion handler starting the next group or
 * retrying its own.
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
    public partial class VanScale
    {
        #region 磅秤触发后写入称重值 PC -> PLC

        /// <summary>
        /// 磅秤触发后写入称重值
        /// </summary>
        /// <param name="dicValue"></param>
        public void MManualCalibrationWrite(Dictionary<int, double> dicValue)
        {
            // Any exception while scheduling the task reopens the gate below, so a failed attempt
            // never leaves later calls blocked.
            try
            {
                // isManualCalibration acts as a ready flag: false means a write is in flight, so a
                // second request is logged and dropped rather than queued.
                if (!isManualCalibration)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("获写入自动较秤信号过程中........");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, TypeHelper.GetIns().GetDescription<global::CustomScale.Business.Common.SystemManage.SystemEnum.LogTypeEnum>(global::CustomScale.Business.Common.SystemManage.SystemEnum.LogTypeEnum.ManualMeasuring));
                    return;
                }
                // The write runs on a separate task, so the caller returns at once and learns of
                // the outcome only through the write-complete handler and its event.
                Task task = new Task(() =>
               {
                   try
                   {
                       this.arrLog = new ArrayList();
                       this.arrLog.Add(string.Format("PC 开始写入手动较秤信号{0}", ""));
                       Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, TypeHelper.GetIns().GetDescription<global::CustomScale.Business.Common.SystemManage.SystemEnum.LogTypeEnum>(global::CustomScale.Business.Common.SystemManage.SystemEnum.LogTypeEnum.ManualMeasuring));

                       // The gate is closed inside the task and reopened only by the
                       // write-complete handler or one of the catch blocks, so an AsyncWrite that
                       // never completes leaves the gate closed.
                       isManualCalibration = false;
                       // The array is sized by the dictionary, and each slot i pairs with the i-th
                       // dictionary entry, whose key is matched against a group item's
                       // ClientHandle; a key with no matching item leaves its slot unset.
                       Item[] arrWeigth = new Item[dicValue.Count];
                       for (int i = 0; i < dicValue.Count; i++)
                       {
                           foreach (var weigth in CalibrationScaleReceiveGroup.DeviceGroup.ListItems)
                           {
                               if (weigth.ClientHandle == dicValue.ElementAt(i).Key)
                               {
                                   arrWeigth[i] = new Item();
                                   arrWeigth[i].ClientHandle = weigth.ClientHandle;
                                   // Scales the weight to a whole number of the item's decimal
                                   // places and rounds down, e.g. 12.345 with DecimalDigit 2 gives
                                   // 1234.5, then 1234; a result outside the int range makes
                                   // int.Parse throw and the catch below reopens the gate.
                                   arrWeigth[i].Value = int.Parse(Math.Floor(dicValue.Values.ElementAt(i) * Math.Pow(10, weigth.DecimalDigit)).ToString());
                                   break;
                               }
                           }
                       }
                       // Completion arrives asynchronously in
                       // CalibrationScaleReceiveGroup_AsyncWriteComplete, not here; the closing
                       // log entry only means the request was sent.
                       CalibrationScaleReceiveGroup.AsyncWrite(arrWeigth, CalibrationScaleReceiveGroup.DeviceGroup.TransactionID);

                       this.arrLog = new ArrayList();
                       this.arrLog.Add(string.Format("PC 写入自动较秤信号{0}结束", ""));
                       Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, TypeHelper.GetIns().GetDescription<global::CustomScale.Business.Common.SystemManage.SystemEnum.LogTypeEnum>(global::CustomScale.Business.Common.SystemManage.SystemEnum.LogTypeEnum.ManualMeasuring));
                   }
                   catch (Exception x)
                   {
                       // Reopens the gate when building or sending the write fails, so the next
                       // calibration request is accepted.
                       isManualCalibration = true;
                       Log.GetIns().WriteErrorLog(x, Log.LogType.Error);
                   }
               });
                task.Start();
            }
            catch (Exception e)
            {
                isManualCalibration = true;
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 磅秤值写入
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void CalibrationScaleReceiveGroup_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            // Exceptions from the success event's subscribers are caught here and logged, after
            // the gate has already been reopened.
            try
            {
                // The gate reopens whatever the result, so a failed write can be retried by
                // calling MManualCalibrationWrite again.
                isManualCalibration = true;

                int tran;
                int.TryParse(requestHandle.ToString(), out tran);

                // Success means a non-null result in which no item has ResultID false; on a null
                // or partly failed result nothing is logged and EPCCalibrationRunComplete is not
                // raised.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PC 写入自动较秤信号 ON 成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, TypeHelper.GetIns().GetDescription<global::CustomScale.Business.Common.SystemManage.SystemEnum.LogTypeEnum>(global::CustomScale.Business.Common.SystemManage.SystemEnum.LogTypeEnum.ManualMeasuring));
                    if (EPCCalibrationRunComplete != null)
                        EPCCalibrationRunComplete();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #endregion

        #region 磅秤较秤点交握 <FOR-CABIN_BCR_MEASURE_ZERO>

        /// <summary>
        /// 磅秤较秤点交握 <FOR-CABIN_BCR_MEASURE_ZERO>
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPLCRepuestHandshakeAutoCheck_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                // Entry point of the handshake chain: the PLC has raised its calibration points,
                // and the PC answers by switching its own handshake signal on.
                arrLog = new ArrayList();
                arrLog.Add("PLC 磅秤校秤点位同时ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                arrLog = new ArrayList();
                arrLog.Add("开始写入PC 磅秤校秤点交握 TRUE");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                // ReceiveON's completion continues in
                // IPLCRepuestHandshakeAutoCheck_ReceiveONComplete; with no handshake object the
                // chain stops here.
                if (IPLCRepuestHandshakeAutoCheck != null)
                    IPLCRepuestHandshakeAutoCheck.ReceiveON();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        private void IPLCRepuestHandshakeAutoCheck_ReceiveONComplete(object ActionEventArgs)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("PC 磅秤校秤点信号开始写入 True 成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                // With a countdown configured, the chain waits for it to elapse in
                // DountdownCalibrationScale_TimeElapsedComplete before reporting the handshake as
                // on.
                if (DountdownCalibrationScale != null)
                {
                    this.arrLog = new ArrayList();
                    this.arrLog.Add("磅秤校秤 倒计时 2s");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                    DountdownCalibrationScale.Start();
                }
                else
                {
                    // Without a countdown the calibration is logged as abnormal and the handshake
                    // is taken straight down through the request-OFF step instead of reporting
                    // on-complete.
                    arrLog = new ArrayList();
                    arrLog.Add("磅秤较秤 异常");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                    MGetPLCRepuestHandshakeCalibrationScaleRequestOFF();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 获取PLC 磅秤较秤点交握 <FOR-CABIN_BCR_MEASURE_ZERO_END> Requst OFF Complete
        /// </summary>
        public void MGetPLCRepuestHandshakeCalibrationScaleRequestOFF()
        {
            // Starts the off half of the handshake and is also called from outside the class; it
            // continues in IPLCRepuestHandshakeAutoCheck_RequestOFFComplete.
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("获取PLC 磅秤较秤 Requst OFF Complete,开始写入PC 交握OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                // GetRequestOFF's completion is handled by
                // IPLCRepuestHandshakeAutoCheck_RequestOFFComplete, which then switches the PC
                // signal off.
                if (IPLCRepuestHandshakeAutoCheck != null)
                    IPLCRepuestHandshakeAutoCheck.GetRequestOFF();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        private void IPLCRepuestHandshakeAutoCheck_RequestOFFComplete(object ActionEventArgs)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("获取PLC 较秤 Requst OFF Complete,开始写入PC 交握OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                // ReceiveOFF's completion continues in
                // IPLCRepuestHandshakeAutoCheck_ReceiveOFFComplete, the last step of the off
                // sequence.
                if (IPLCRepuestHandshakeAutoCheck != null)
                    IPLCRepuestHandshakeAutoCheck.ReceiveOFF();
            }
            catch (Exception)
            {
                // Unlike the other handlers, this one does not log; exceptions are rethrown to
                // whatever raised the event.
                throw;
            }
        }

        private void IPLCRepuestHandshakeAutoCheck_ReceiveOFFComplete(object ActionEventArgs)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("PC 较秤信号开始写入 False 成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                // Final step of the off half: subscribers learn that both the PLC request and the
                // PC answer are off.
                if (EPCCalibrationScaleHandShakeOffComplete != null)
                    EPCCalibrationScaleHandShakeOffComplete();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 倒计时 - 磅秤较秤交握
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void DountdownCalibrationScale_TimeElapsedComplete(params object[] ActionEventArgs)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("磅秤较秤点 时间到");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                // Reached only when a countdown was started in the ReceiveON handler; it raises
                // the on-complete event, and the off half starts only when
                // MGetPLCRepuestHandshakeCalibrationScaleRequestOFF is called.
                if (EPCCalibrationScaleHandShakeOnComplete != null)
                    EPCCalibrationScaleHandShakeOnComplete();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #endregion

        #region 获取较秤工位号 PC -> PLC

        /// <summary>
        /// Requests the calibration scale number and value from the PLC on a background task,
        /// guarded by isCalibrationScaleNo and retried by DountdownCalibrationScaleNo until a read
        /// completes; results arrive in CalibrationScaleReceiveGroup_AsyncReadComplete.
        /// </summary>
        public void MGetCalibrationScaleNo()
        {
            try
            {
                // While a read is outstanding the flag is false, and further requests are logged
                // and dropped.
                if (!isCalibrationScaleNo)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("读取称位较秤工位号中........");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);
                    return;
                }
                Task task = new Task(() =>
                {
                    try
                    {
                        this.arrLog = new ArrayList();
                        this.arrLog.Add("开始获取较秤工位号");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                        // The flag is closed and the timer started before the read is sent, so a
                        // read that never completes still ends in the timeout handler, which
                        // reopens the flag and retries.
                        isCalibrationScaleNo = false;
                        DountdownCalibrationScaleNo.Start();
                        this.CalibrationScaleReceiveGroup.AsyncRead(null, this.CalibrationScaleReceiveGroup.DeviceGroup.TransactionID);

                        this.arrLog = new ArrayList();
                        this.arrLog.Add("较秤工位号结束");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);
                    }
                    catch (Exception e)
                    {
                        // A failure while sending reopens the flag so a later call can try again;
                        // the timer may already be running and will still fire.
                        isCalibrationScaleNo = true;
                        Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
                    }
                });
                task.Start();
            }
            catch (Exception e)
            {
                isCalibrationScaleNo = true;
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #endregion
        /// <summary>
        /// Handles the scale-number read: it clears the timeout, reopens the request flag and, when
        /// every item succeeded, raises EPCCalibrationScaleComplete with the scale number and its
        /// value.
        /// </summary>
        private void CalibrationScaleReceiveGroup_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // The timer is stopped first so a read that has completed is not reissued by the
                // timeout handler.
                DountdownCalibrationScaleNo.Stop();
                isCalibrationScaleNo = true;

                // A null or partly failed result still reopens the flag and stops the timer, but
                // raises no event and does not retry.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("读取秤位成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                    // The item with ClientHandle 5 is the scale number, scaled down by its decimal
                    // places and truncated, e.g. DecimalValue 300 with DecimalDigit 2 gives 3.0
                    // and then 3.
                    int scaleNo = (int)double.Parse((ItemValues.Where(w => w.ClientHandle == 5).FirstOrDefault().DecimalValue / Math.Pow(10, ItemValues.Where(w => w.ClientHandle == 5).FirstOrDefault().DecimalDigit)).ToString());
                    // The item with ClientHandle 3 is the weight, kept fractional, e.g.
                    // DecimalValue 12345 with DecimalDigit 2 gives 123.45.
                    double scaleValue = ItemValues.Where(w => w.ClientHandle == 3).FirstOrDefault().DecimalValue / Math.Pow(10, ItemValues.Where(w => w.ClientHandle == 3).FirstOrDefault().DecimalDigit);

                    if (EPCCalibrationScaleComplete != null)
                        EPCCalibrationScaleComplete(scaleNo, scaleValue);
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Timeout for the scale-number read: with no completion in time, the read is reissued.
        /// </summary>
        private void DountdownCalibrationScaleNo_TimeElapsedComplete(params object[] ActionEventArgs)
        {
            try
            {
                // Both flags are set true so that the MGetCalibrationScaleNo call below passes its
                // gate; each further timeout repeats the cycle until a read completes and stops
                // the timer.
                this.isBucketWeighingRead = true;
                this.isCalibrationScaleNo = true;

                this.arrLog = new ArrayList();
                this.arrLog.Add("获取较秤工位号,超时");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Common, this.IDeviceChannel.Name + this.IDeviceChannel.LineNo);

                MGetCalibrationScaleNo();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #region 平台异常维修

        /// <summary>
        /// 初始化加载货物异常维修
        /// </summary>
        private void InitLoadAbnormalRepair()
        {
            // Creates the four repair groups on a background worker, so the groups may not exist
            // yet when this method returns.
            try
            {
                using (var worker = new BackgroundWorker())
                {
                    // Each group is paired with its own read- and write-complete handlers, which
                    // drive the M, D, R, T chains below.
                    worker.DoWork += (send, args) =>
                    {
                        try
                        {
                            // M平台异常维修
                            ISubGroupAbnormalRepairM = ISubServer.CreateGroup(IDeviceChannel, "AbnormalRepair_M");
                            // Handlers are attached right after each group is created, so any read
                            // or write sent later reports back to its own handler.
                            ISubGroupAbnormalRepairM.AsyncReadComplete += new AsyncReadCompleteEventHandler(ISubGroupAbnormalRepairM_AsyncReadComplete);
                            ISubGroupAbnormalRepairM.AsyncWriteComplete += new AsyncWriteCompleteEventHandler(ISubGroupAbnormalRepairM_AsyncWriteComplete);

                            // D平台异常维修
                            ISubGroupAbnormalRepairD = ISubServer.CreateGroup(IDeviceChannel, "AbnormalRepair_D");
                            ISubGroupAbnormalRepairD.AsyncReadComplete += new AsyncReadCompleteEventHandler(ISubGroupAbnormalRepairD_AsyncReadComplete);
                            ISubGroupAbnormalRepairD.AsyncWriteComplete += new AsyncWriteCompleteEventHandler(ISubGroupAbnormalRepairD_AsyncWriteComplete);

                            // R平台异常维修
                            ISubGroupAbnormalRepairR = ISubServer.CreateGroup(IDeviceChannel, "AbnormalRepair_R");
                            ISubGroupAbnormalRepairR.AsyncReadComplete += new AsyncReadCompleteEventHandler(ISubGroupAbnormalRepairR_AsyncReadComplete);
                            ISubGroupAbnormalRepairR.AsyncWriteComplete += new AsyncWriteCompleteEventHandler(ISubGroupAbnormalRepairR_AsyncWriteComplete);

                            // T平台异常维修
                            ISubGroupAbnormalRepairT = ISubServer.CreateGroup(IDeviceChannel, "AbnormalRepair_T");
                            ISubGroupAbnormalRepairT.AsyncReadComplete += new AsyncReadCompleteEventHandler(ISubGroupAbnormalRepairT_AsyncReadComplete);
                            ISubGroupAbnormalRepairT.AsyncWriteComplete += new AsyncWriteCompleteEventHandler(ISubGroupAbnormalRepairT_AsyncWriteComplete);
                        }
                        catch (Exception e)
                        {
                            Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
                        }
                    };

                    // Disposes the worker once its work has finished.
                    worker.RunWorkerCompleted += (send, args) =>
                    {
                        worker.Dispose();
                    };

                    // Starts the group creation on the worker's thread; failures inside DoWork are
                    // logged there and leave the remaining groups unset.
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 读取货物异常维修数据
        /// </summary>
        /// <param name="strAddressType"></param>
        private void ReadAbnormalRepair(string strAddressType)
        {
            // Each read and every retry in the chain goes through here, so setting Repaircancel
            // stops both normal progress and endless retries at the next step.
            try
            {
                if (Repaircancel)
                    return;
                Task task = new Task(() =>
                {
                    try
                    {
                        // The letter selects the group; an unknown letter does nothing, and the
                        // chain ends quietly.
                        switch (strAddressType)
                        {
                            case "M":
                                // Completion arrives in the matching
                                // ISubGroupAbnormalRepair*_AsyncReadComplete handler, which saves
                                // the values and moves to the next letter.
                                ISubGroupAbnormalRepairM.AsyncRead(null, ISubGroupAbnormalRepairM.DeviceGroup.TransactionID);
                                break;

                            case "D":
                                ISubGroupAbnormalRepairD.AsyncRead(null, ISubGroupAbnormalRepairM.DeviceGroup.TransactionID);
                                break;

                            case "R":
                                ISubGroupAbnormalRepairR.AsyncRead(null, ISubGroupAbnormalRepairM.DeviceGroup.TransactionID);
                                break;

                            case "T":
                                ISubGroupAbnormalRepairT.AsyncRead(null, ISubGroupAbnormalRepairM.DeviceGroup.TransactionID);
                                break;

                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception here means no read was sent, so no completion handler runs
                        // and the chain stops.
                        Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
                    }
                });
                task.Start();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 写入货物异常维修数据
        /// </summary>
        /// <param name="strAddressType"></param>
        private void WriteAbnormalRepair(string strAddressType)
        {
            // Mirror of ReadAbnormalRepair: restores saved values from AbnormalRepair.ini to one
            // group, and Repaircancel halts the chain and its retries in the same way.
            try
            {
                if (Repaircancel)
                    return;
                Task task = new Task(() =>
                {
                    try
                    {
                        switch (strAddressType)
                        {
                            case "M":

                                // Group values are reset before being refilled from the INI file.
                                ISubGroupAbnormalRepairM.ResetDeviceGroupValue();
                                foreach (var item in ISubGroupAbnormalRepairM.DeviceGroup.ListItems)
                                {
                                    // The INI section is the group letter and the key is the
                                    // item's ClientHandle; M values are passed on as the stored
                                    // strings, which the read handler saves as "1" or "0".
                                    string strValue = INIHelper.Read("M", item.ClientHandle.ToString(), System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                                    item.Value = strValue;
                                }
                                ISubGroupAbnormalRepairM.AsyncWrite(ISubGroupAbnormalRepairM.DeviceGroup.ListItems.ToArray(), ISubGroupAbnormalRepairM.DeviceGroup.TransactionID);

                                break;

                            case "D":

                                ISubGroupAbnormalRepairD.ResetDeviceGroupValue();
                                foreach (var item in ISubGroupAbnormalRepairD.DeviceGroup.ListItems)
                                {
                                    string strValue = INIHelper.Read("D", item.ClientHandle.ToString(), System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                                    // D, R and T values are parsed as short, so a missing,
                                    // non-numeric or out-of-range entry throws, nothing is
                                    // written, and the catch below ends the chain without a
                                    // completion.
                                    item.Value = short.Parse(strValue);
                                }
                                ISubGroupAbnormalRepairD.AsyncWrite(ISubGroupAbnormalRepairD.DeviceGroup.ListItems.ToArray(), ISubGroupAbnormalRepairD.DeviceGroup.TransactionID);

                                break;

                            case "R":

                                ISubGroupAbnormalRepairR.ResetDeviceGroupValue();
                                foreach (var item in ISubGroupAbnormalRepairR.DeviceGroup.ListItems)
                                {
                                    string strValue = INIHelper.Read("R", item.ClientHandle.ToString(), System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                                    item.Value = short.Parse(strValue);
                                }
                                ISubGroupAbnormalRepairR.AsyncWrite(ISubGroupAbnormalRepairR.DeviceGroup.ListItems.ToArray(), ISubGroupAbnormalRepairR.DeviceGroup.TransactionID);

                                break;

                            case "T":

                                ISubGroupAbnormalRepairT.ResetDeviceGroupValue();
                                foreach (var item in ISubGroupAbnormalRepairT.DeviceGroup.ListItems)
                                {
                                    string strValue = INIHelper.Read("T", item.ClientHandle.ToString(), System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                                    item.Value = short.Parse(strValue);
                                }
                                ISubGroupAbnormalRepairT.AsyncWrite(ISubGroupAbnormalRepairT.DeviceGroup.ListItems.ToArray(), ISubGroupAbnormalRepairT.DeviceGroup.TransactionID);

                                break;

                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Ends this write step; with no AsyncWrite sent, no write-complete handler
                        // runs and no further group is written.
                        Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
                    }
                });
                task.Start();
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #region 平台异常维修 M

        /// <summary>
        /// M平台货物异常维修 - 写入成功后写入后续D
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupAbnormalRepairM_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            // Write chain step 1: on success the D group is written next and
            // RepairStateProcessChange reports (false, 1), where false marks a write and 1 marks
            // M.
            try
            {
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    WriteAbnormalRepair("D");
                    RepairStateProcessChange(false, 1);
                }
                else
                {
                    // Any failed item or null result rewrites M in full, with no retry limit other
                    // than Repaircancel.
                    WriteAbnormalRepair("M");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// M平台货物异常维修 - 更新成功后读取后续D
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupAbnormalRepairM_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            // Read chain step 1: M is a bit group, so each item's BooleanValue is saved as "1" or
            // "0".
            try
            {
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    foreach (var item in ItemValues)
                    {
                        INIHelper.Write("M", item.ClientHandle.ToString(), item.BooleanValue ? "1" : "0", System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                    }
                    // The D read is sent before progress is reported as (true, 1), where true
                    // marks a read; on failure M is read again.
                    ReadAbnormalRepair("D");
                    RepairStateProcessChange(true, 1);
                }
                else
                {
                    ReadAbnormalRepair("M");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #endregion

        #region 平台异常维修 D

        /// <summary>
        /// D平台货物异常维修 - 写入成功后写入后续R
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupAbnormalRepairD_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Write chain step 2: success moves on to R and reports (false, 2); failure
                // rewrites D.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    WriteAbnormalRepair("R");
                    RepairStateProcessChange(false, 2);
                }
                else
                {
                    WriteAbnormalRepair("D");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// D平台货物异常维修 - 更新成功后读取后续R
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupAbnormalRepairD_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Read chain step 2: D items are saved by DecimalValue, the same text
                // WriteAbnormalRepair later parses as short.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    foreach (var item in ItemValues)
                    {
                        INIHelper.Write("D", item.ClientHandle.ToString(), item.DecimalValue.ToString(), System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                    }
                    // The R read is sent, then progress is reported as (true, 2); a failed read
                    // retries D.
                    ReadAbnormalRepair("R");
                    RepairStateProcessChange(true, 2);
                }
                else
                {
                    ReadAbnormalRepair("D");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #endregion

        #region 平台异常维修 R

        /// <summary>
        /// R平台货物异常维修 - 写入成功后写入后续T
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupAbnormalRepairR_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Write chain step 3: success moves on to T and reports (false, 3); failure
                // rewrites R.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    WriteAbnormalRepair("T");
                    RepairStateProcessChange(false, 3);
                }
                else
                {
                    WriteAbnormalRepair("R");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// R平台货物异常维修 - 更新成功后读取后续T
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupAbnormalRepairR_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Read chain step 3: R items are saved by DecimalValue, then T is read and
                // progress is reported as (true, 3).
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    foreach (var item in ItemValues)
                    {
                        INIHelper.Write("R", item.ClientHandle.ToString(), item.DecimalValue.ToString(), System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                    }
                    ReadAbnormalRepair("T");
                    RepairStateProcessChange(true, 3);
                }
                else
                {
                    ReadAbnormalRepair("R");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #endregion

        #region 平台异常维修 T

        /// <summary>
        /// T平台货物异常维修 -  写入成功后判断交握完成
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupAbnormalRepairT_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // The last restore step reports completion only when every item succeeds;
                // otherwise T is written again, as with M, D and R.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    // T is the last group, so no further write is started.
                    RepairStateProcessChange(false, 4);
                }
                else
                {
                    WriteAbnormalRepair("T");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// T平台货物异常维修
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupAbnormalRepairT_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Read chain step 4 and its end: T values are saved and (true, 4) is reported with
                // no further read; a failed read retries T.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    foreach (var item in ItemValues)
                    {
                        INIHelper.Write("T", item.ClientHandle.ToString(), item.DecimalValue.ToString(), System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                    }

                    RepairStateProcessChange(true, 4);
                }
                else
                {
                    ReadAbnormalRepair("T");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Error);
            }
        }

        #endregion

        #endregion
    }
}
