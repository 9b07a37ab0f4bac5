/*
 * Runs the recipe download and record upload handshakes between this scale station and a Fatek
 * PLC, using flags that write-completion callbacks set and the writing methods poll.
 * WriteFormulaDetail sends six recipe parameter groups, records one address per group in
 * listFormulas, and waits about 3 s for FpDownLoad_WriteSeriesDataComplete to confirm every entry
 * and set isFormula. That confirmation updates the work order and triggers RNDownloadDevice, whose
 * completion handler clears the download points through WriteFpDownLoadOFF. On upload, a device
 * change with every point at "1" leads WriteFpUpLoadON to set the upload points, and its callback
 * fetches weighing data. Each write method that times out restarts itself on a BackgroundWorker,
 * and all handlers share and replace the arrLog field.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.Common.Device;
using DeviceService;
using AutoScale.Business.Common.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AutoScale.Business.PropertyUI;
using Common;
using AutoScale.BLL.Forms;

namespace AutoScale.Business.StationUI
{
    public partial class MicroScale_2412 : UserControl
    {
        #region  获取配方【超差】

        /// <summary>
        /// 获取配方【超差】
        /// </summary>
        /// <param name="pListFormulaMdl">配方详情表数据</param>
        /// <param name="pChannelNo">通道号(1开始)</param>
        /// <returns></returns>
        private string GetOverproof(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            try
            {
                // Scale factor for the tolerance is 1000 when MeterDigits is 3 and 10000
                // otherwise. For example, Overproof 0.25 gives 250 with 3 digits and 2500 with any
                // other setting.
                int ratio = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;
                // A null list returns "0" without conversion, the same result as when no channel
                // matches.
                if (pListFormulaMdl == null) return "0";
                // A row matches when ChannelNo_Sort equals pChannelNo as text, or when ChannelNo
                // equals "NO." plus the number padded to two digits, so "3" matches "NO.03".
                // Because of ||, int.Parse runs only when the first test fails, and a non-numeric
                // pChannelNo then throws FormatException. The first matching row wins.
                foreach (var item in pListFormulaMdl)
                {
                    //pChannelNo  01,02,...... 
                    //primay key channelno    No.01,No.02... 
                    if (item.ChannelNo_Sort.ToString() == pChannelNo || item.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                    {
                        // Math.Floor drops the fraction, so 0.2567 * 1000 = 256.7 becomes "256". A
                        // product beyond the int range makes int.Parse throw OverflowException on
                        // the next line.
                        string check = Math.Floor(item.Overproof * ratio).ToString();
                        // The truncated integer goes to Convert10To16 with 8 as its second
                        // argument, and that string is the value written to the PLC for this
                        // channel.
                        return Function.GetIns().Convert10To16(int.Parse(check), 8).ToString();
                    }
                }
                // A channel without a recipe row is written as "0".
                return "0";
            }
            catch (Exception)
            {
                // The exception is rethrown, so it reaches WriteFormulaDetail's outer catch, where
                // it is logged and the attempt ends without a retry.
                throw;
            }
        }

        #endregion

        #region 写入配方详细

        /// <summary>
        /// 写入配方详细
        /// </summary>
        private void WriteFormulaDetail()
        {
            try
            {
                // The flag is reset before any write, so the wait below can only be ended by a
                // confirmation that arrives after this attempt began.
                isFormula = false;//初始化FALSE

                // 配方详细
                ScaleSchedulingNotify scalemdl;
                // The newest entry in the queue (the last element) supplies the recipe. If the
                // queue is empty, an empty model is enqueued instead, and no model matches any
                // channel below.
                if (qScaleSchedulingModels.Count > 0)
                {
                    // The entry is read and not dequeued, so it is still in the queue for the
                    // work-order update in the confirmation callback.
                    scalemdl = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
                }
                else
                {
                    scalemdl = new ScaleSchedulingNotify();
                    scalemdl.listFormulaModels = new List<FormulaModel>();
                    scalemdl.listOutsideFormulaModels = new List<FormulaModel>();
                    // With empty formula lists, GetOverproof yields "0" for every channel.
                    qScaleSchedulingModels.Enqueue(scalemdl);
                }

                // FpDownLoad_WriteSeriesDataComplete locks the same list. Holding the lock across
                // all six writes makes a callback that arrives mid-batch wait until every entry is
                // added, so it never judges completion over a partial list.
                lock (listFormulas)
                {
                // Clearing drops entries from an earlier attempt, including confirmed ones, so a
                // retry needs fresh confirmations.
                listFormulas.Clear();

                // Rows are indexed by Title - 1, one row per device of the group. A device Title
                // larger than the group's device count throws IndexOutOfRange, which is logged at
                // the outer catch and stops this attempt without a retry.
                string[,] mixedData;

                #region 【设定值】

                // 配方下载【设定值】FP
                var updownLoadSetValue = deviceService.listGroups.Where(n => n.Name == "Formula_SetValue").FirstOrDefault();
                // Each group gets one row per device. The filled array is sent in a single
                // WriteMixedData call through that group's own protocol object, here
                // FpDownLoadSetValue. A group name with no match leaves this null, throws
                // NullReferenceException, and ends the attempt without a retry.
                mixedData = new string[updownLoadSetValue.listDevices.Count, 2];
                int i = 0;
                foreach (var item in updownLoadSetValue.listDevices)
                {
                    // The device Title serves as the channel number passed to the value getter.
                    string rData = GetSetValue(scalemdl.listFormulaModels, item.Title);
                    mixedData[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    mixedData[int.Parse(item.Title) - 1, 1] = rData;

                    // Only the first device of each group is recorded. listFormulas therefore
                    // holds one entry per group, six in all, and confirmation is tracked per group
                    // write, not per address.
                    if (i == 0)
                    {
                        listFormulas.Add(new WeighingModel { IO_Address = item.IO_Address, ISWeighing = false });
                    }
                    i++;

                    // A new list per device makes each log call carry exactly one line.
                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【设定值】 " + item.IO_Address + "  值" + rData + "   Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);
                }

                ((FatekProtocolYH)this.FpDownLoadSetValue).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, mixedData);

                #endregion

                #region 【二段速】

                // A fresh array is needed per group so that no address from the previous group is
                // written again.
                // 配方下载【二段速】FP
                var updownLoadSpeed2 = deviceService.listGroups.Where(n => n.Name == "Formula_Speed2").FirstOrDefault();
                mixedData = new string[updownLoadSpeed2.listDevices.Count, 2];
                i = 0;
                foreach (var item in updownLoadSpeed2.listDevices)
                {
                    // The second-speed values come from the same newest model and are sent through
                    // FpDownLoadSpeed2.
                    string rData = GetSpeed2(scalemdl.listFormulaModels, item.Title);
                    mixedData[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    mixedData[int.Parse(item.Title) - 1, 1] = rData;

                    if (i == 0)
                    {
                        listFormulas.Add(new WeighingModel { IO_Address = item.IO_Address, ISWeighing = false });
                    }
                    i++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【二段速】 " + item.IO_Address + "  值" + rData + "   Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);
                }

                ((FatekProtocolYH)this.FpDownLoadSpeed2).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, mixedData);

                #endregion

                #region 【三段速】

                // 配方下载【三段速】FP
                var updownLoadSpeed3 = deviceService.listGroups.Where(n => n.Name == "Formula_Speed3").FirstOrDefault();
                // The third-speed group follows the same pattern, sent through FpDownLoadSpeed3.
                mixedData = new string[updownLoadSpeed3.listDevices.Count, 2];
                i = 0;
                foreach (var item in updownLoadSpeed3.listDevices)
                {
                    string rData = GetSpeed3(scalemdl.listFormulaModels, item.Title);
                    mixedData[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    mixedData[int.Parse(item.Title) - 1, 1] = rData;

                    if (i == 0)
                    {
                        listFormulas.Add(new WeighingModel { IO_Address = item.IO_Address, ISWeighing = false });
                    }
                    i++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【三段速】 " + item.IO_Address + "  值" + rData + "   Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);
                }

                ((FatekProtocolYH)this.FpDownLoadSpeed3).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, mixedData);

                #endregion

                #region 【寸动】

                // 配方下载【寸动】FP
                var updownLoadInch = deviceService.listGroups.Where(n => n.Name == "Formula_Inch").FirstOrDefault();
                // The inch group follows the same pattern, sent through FpDownLoadInch.
                mixedData = new string[updownLoadInch.listDevices.Count, 2];
                i = 0;
                foreach (var item in updownLoadInch.listDevices)
                {
                    string rData = GetInch(scalemdl.listFormulaModels, item.Title);
                    mixedData[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    mixedData[int.Parse(item.Title) - 1, 1] = rData;

                    if (i == 0)
                    {
                        listFormulas.Add(new WeighingModel { IO_Address = item.IO_Address, ISWeighing = false });
                    }
                    i++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【寸动】 " + item.IO_Address + "  值" + rData + "   Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);
                }

                ((FatekProtocolYH)this.FpDownLoadInch).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, mixedData);

                #endregion

                #region 【落差】

                // 配方下载【落差】FP
                var updownLoadDrop = deviceService.listGroups.Where(n => n.Name == "Formula_Drop").FirstOrDefault();
                // The drop group follows the same pattern, sent through FpDownLoadDrop.
                mixedData = new string[updownLoadDrop.listDevices.Count, 2];
                i = 0;
                foreach (var item in updownLoadDrop.listDevices)
                {
                    string rData = GetDrop(scalemdl.listFormulaModels, item.Title);
                    mixedData[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    mixedData[int.Parse(item.Title) - 1, 1] = rData;

                    if (i == 0)
                    {
                        listFormulas.Add(new WeighingModel { IO_Address = item.IO_Address, ISWeighing = false });
                    }
                    i++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【落差】 " + item.IO_Address + "  值" + rData + "   Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);

                }

                ((FatekProtocolYH)this.FpDownLoadDrop).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, mixedData);

                #endregion

                #region 【超差】

                // 配方下载【超差】FP
                var updownLoadOverproof = deviceService.listGroups.Where(n => n.Name == "Formula_Overproof").FirstOrDefault();
                // The tolerance group is sent last, through FpDownLoadOverproof, and its values
                // come from GetOverproof.
                mixedData = new string[updownLoadOverproof.listDevices.Count, 2];
                i = 0;
                foreach (var item in updownLoadOverproof.listDevices)
                {
                    // If GetOverproof throws, the five earlier groups have already been sent. The
                    // exception is logged at the outer catch and no retry is scheduled.
                    string rData = GetOverproof(scalemdl.listFormulaModels, item.Title);
                    mixedData[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    mixedData[int.Parse(item.Title) - 1, 1] = rData;

                    if (i == 0)
                    {
                        listFormulas.Add(new WeighingModel { IO_Address = item.IO_Address, ISWeighing = false });
                    }
                    i++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【超差】 " + item.IO_Address + "  值" + rData + "   Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);
                }

                ((FatekProtocolYH)this.FpDownLoadOverproof).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, mixedData);

                #endregion
                }

                // 连续监控 等待 isFormula = true
                using (Task task = new Task(() =>
                {
                    // The loop checks the flag 30 times, 100 ms apart (intConnect 0 to 29), so the
                    // wait lasts about 3 s. Because task.Wait blocks right after Start, the
                    // calling thread is held for the whole wait.
                    int intConnect = 0;
                    while (intConnect * 100 < 3000)
                    {
                        if (isFormula) break;
                        Thread.Sleep(100);
                        intConnect++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                // On timeout, a BackgroundWorker reruns the whole method, which re-sends all six
                // groups. Nothing limits the number of attempts, so retries go on while
                // confirmations stay missing.
                if (!isFormula)
                {
                    using (BackgroundWorker bg = new BackgroundWorker())
                    {
                        bg.DoWork += delegate { WriteFormulaDetail(); };
                        bg.RunWorkerCompleted += delegate { bg.Dispose(); };

                        bg.RunWorkerAsync();
                    }
                }
                else
                {
                    // Confirmed. The next handshake step has already been started from the
                    // confirmation callback.
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failed group lookup, Title parse, value getter or write lands here. It is
                // logged and the download is not retried.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }
        #endregion

        #region 【PLC记录下载FP_WriteSeriesDataComplete】
        /// <summary>
        /// 【PLC记录下载】的核实是否成功下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Every returned point and value is logged as one line each.
                arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + " " + pointValue[key]);// 远程IO写入返回值
                }
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);
                bool allConfirmed;
                lock (listFormulas)
                {
                    // Only the first key of pointValue is examined, and an entry matches when its
                    // IO_Address appears inside that key. When nothing matches, no entry is
                    // marked, but completion is still evaluated.
                    var listFind = listFormulas.Where(ia => pointValue.Keys.First().Contains(ia.IO_Address)).FirstOrDefault();
                    if (listFind != null) listFind.ISWeighing = true;
                    // With six entries and five confirmed, this is false. Once all six are
                    // confirmed it is true. An empty list, as before any download has run, also
                    // gives true.
                    allConfirmed = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }
                if (allConfirmed)
                {
                    // Setting the flag ends the polling wait in WriteFormulaDetail.
                    isFormula = true;//配方下载完成
                    //更新工单状态为2
                    try
                    {
                        // The newest queue entry is read again, which is the one
                        // WriteFormulaDetail sent as long as nothing was enqueued in between.
                        if (qScaleSchedulingModels.Count > 0)//配方还在队列中............
                        {
                            // 配方排程
                            if (qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo != "")
                            {
                                b_WorkOrder.UpdateWorkOrderState(
                                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo, (int)Model.WorkOrderState.生产);//更新状态为2
                                // Stock is deducted only for batch 1, so later batches of the same
                                // work order do not deduct again.
                                if (qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch == 1)//第一次下单的时候备库扣料
                                {
                                    b_WorkOrder.BucketStockWorkOrder(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo, 0);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed work-order update is logged, but the handshake still continues
                        // below.
                        global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
                    }
                    // arrLog still holds the point lines, so they are written again under 交握FLAG状态
                    // with this line added.
                    arrLog.Add("配方下载完成 ");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.交握FLAG状态);
                    // The PLC handshake is started before UpdateQueue, and the work-order lookups
                    // above run before either.
                    DownloadDeviceRun();
                    UpdateQueue();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 配方下载 PLC 交握OFF
        /// </summary>
        private void DownloadDeviceRun()
        {
            try
            {
                // If RNDownloadDevice is null, nothing runs and the OFF write is never started.
                if (this.RNDownloadDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("配方下载PLC 交握OFF");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.交握FLAG状态);

                    // Its completion arrives in RNDownloadDevice_DeviceActionComplete, which goes
                    // on to WriteFpDownLoadOFF.
                    this.RNDownloadDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }
        /// <summary>
        /// 配方下载 PLC 交握OFF 结果
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void RNDownloadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("配方下载 PLC 交握OFF Complete");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.交握FLAG状态);
                // The call is synchronous, so this handler does not return until the OFF write is
                // confirmed or has timed out after about 3 s.
                WriteFpDownLoadOFF();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 配方下载完成 开启FP配方下载OFF 
        /// </summary>
        private void WriteFpDownLoadOFF()
        {
            try
            {
                // The flag is reset before writing, so only this write's callback,
                // FpDownLoadOFF_WriteMixedDataComplete, can end the wait.
                isDownLoadOFF = false;
                // The Interaction group is looked up once per device. A missing group or Title
                // throws NullReferenceException, which is logged without a retry.
                Device InDownLoad_Device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                // Both handshake points are written "0" in one two-row mixed write.
                Device DownLoadComplete_Device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpDownLoadOFF).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR,
                    new string[2, 2] { { InDownLoad_Device.IO_Address, "0" }, { DownLoadComplete_Device.IO_Address, "0" } });
                // 连续监控 等待 
                using (Task task = new Task(() =>
                {
                    // The same 30 checks at 100 ms give about a 3 s wait for isDownLoadOFF.
                    int intConnect = 0;
                    while (intConnect * 100 < 3000)
                    {
                        if (isDownLoadOFF) break;
                        Thread.Sleep(100);
                        intConnect++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                // On timeout, both zeros are written again on a BackgroundWorker.
                if (!isDownLoadOFF)
                {
                    using (BackgroundWorker bg = new BackgroundWorker())
                    {
                        bg.DoWork += delegate { WriteFpDownLoadOFF(); };
                        bg.RunWorkerCompleted += delegate { bg.Dispose(); };

                        bg.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 配方下载完成，核实各个动作是否OFF成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpDownLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set before logging, so the waiting method sees success even if a
                // conversion below throws.
                isDownLoadOFF = true;
                arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    // The returned values are passed through Convert16To10 only for the log text.
                    arrLog.Add(StationName + "  " + key + " OFF 返回值 " + Function.GetIns().Convert16To10(pointValue[key]));// 远程IO写入返回值
                }
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);

                // This line is appended to the same list, so the point lines are logged a second
                // time under 交握FLAG状态.
                arrLog.Add("配方下载确认信号(或复归) OFF ");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.交握FLAG状态);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        #endregion

        #region 【记录上传】

        /// <summary>
        /// PLC上传资料有改变
        /// </summary>
        /// <param name="DeviceValue"></param>
        private void RMMUploadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                // A fresh list collects the changed points for logging.
                arrLog = new ArrayList();
                arrLog.Add("PLC上传资料有改变");
                foreach (string key in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + " " + DeviceValue[key]);// 远程IO写入返回值
                }

                //地址上 ON值=1
                var valueIsChange = DeviceValue.Where(pair => DeviceValue[pair.Key] == "1");
                // Every value must equal "1"; a single other value skips the ON write. An empty
                // dictionary also passes, since 0 equals 0.
                if (valueIsChange.Count() == DeviceValue.Count)
                {
                    // In Manual mode the method returns before any logging, so the lines gathered
                    // so far are dropped.
                    if (runningType == RunningType.Manual) return;
                    arrLog.Add("上传信号 ON ");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.交握FLAG状态);
                    // This call blocks for up to about 3 s. Its callback assigns a new list to
                    // arrLog, so the next log call writes whatever arrLog holds once the call
                    // returns.
                    WriteFpUpLoadON();//键值对上传收集
                }
                // This runs for every change outside Manual mode, whether or not the ON write was
                // started.
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        //通知PLC上传开始
        private void WriteFpUpLoadON()
        {
            try
            {
                // The flag is reset so only FpUpLoadON_WriteMixedDataComplete can end the wait
                // below.
                isFpUpLoadON = false;//初始化FALSE
                // The lookup follows the same pattern as the download OFF write: a missing
                // Interaction group or Title ends this attempt through the catch, without a retry.
                Device InUpLoad_Device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                Device UpLoadComplete_Device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpUpLoadON).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR,
                    new string[2, 2] { { InUpLoad_Device.IO_Address, "1" }, { UpLoadComplete_Device.IO_Address, "1" } });
                // 连续监控 等待 isFpUpLoadON = true
                using (Task task = new Task(() =>
                {
                    // The loop waits about 3 s, 30 checks at 100 ms, for isFpUpLoadON.
                    int intConnect = 0;
                    while (intConnect * 100 < 3000)
                    {
                        if (isFpUpLoadON) break;
                        Thread.Sleep(100);
                        intConnect++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                // On timeout, both "1" values are written again on a BackgroundWorker.
                if (!isFpUpLoadON)
                {
                    using (BackgroundWorker bg = new BackgroundWorker())
                    {
                        bg.DoWork += delegate { WriteFpUpLoadON(); };
                        bg.RunWorkerCompleted += delegate { bg.Dispose(); };

                        bg.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 通知PLC上传开始，核实是否成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpUpLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set first, which releases WriteFpUpLoadON. GetWeighingData runs
                // next, before any logging, so an exception there skips the return-value log.
                isFpUpLoadON = true;
                //更新称量状态
                GetWeighingData();
                arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + "  ON 返回值   " + Function.GetIns().Convert16To10(pointValue[key]));// 远程IO写入返回值
                }
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.配方上下发消息);

                // This line is appended to the same list, so the return values are logged again
                // under 交握FLAG状态.
                arrLog.Add("开始获取上传资料");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.交握FLAG状态);

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }



        /// <summary>
        /// 数据上传 PLC 交握OFF
        /// </summary>
        private void UploadDeviceRun()
        {
            try
            {
                // If RNUploadDevice is null, nothing runs and the upload OFF step is never
                // started.
                if (this.RNUploadDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("数据上传PLC 交握OFF");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.交握FLAG状态);

                    // Its completion arrives in RNUploadDevice_DeviceActionComplete, which calls
                    // WriteFpUpLoadOFF.
                    this.RNUploadDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }
        /// <summary>
        /// 数据上传 PLC 交握OFF 结果
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void RNUploadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("数据上传 PLC 交握OFF Complete");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.交握FLAG状态);
                // The call is synchronous, so this handler returns only after WriteFpUpLoadOFF
                // returns.
                WriteFpUpLoadOFF();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }

        }




        #endregion

    }
}
