/*
 * Builds the PLC formula download from the newest queued schedule and runs the download and upload
 * handshakes that follow it. WriteFormulaDetail writes six parameter groups, each through its own
 * writer, and records one tracking entry per group in listFormulas. Confirmation callbacks mark
 * those entries, and the last one sets isFormula, updates the work order, starts RNDownloadDevice
 * and calls UpdateQueue. When that device action completes, the Interaction handshake bits are
 * cleared. On the upload side, a signal change where every value is "1" sets the upload handshake
 * bits, and the confirmation of that write starts GetWeighingData. Each write step resets a shared
 * flag, polls it for about three seconds and, if no callback has set it, reruns itself on a
 * BackgroundWorker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using AutoScale.BLL;
using AutoScale.Business.Common;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI.OnLineManual;
using Log = global::Common.Log;


namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScale_2412PCMS.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale_2412PCMS : UserControl
    {
        #region Format
        /// <summary>
        /// Returns the overproof value for one channel. It is either the converted scaled value of
        /// the first matching formula model or "0" when the list is null or no model matches; a "0"
        /// is written to the device like any other value.
        /// </summary>
        private string GetOverproof(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            // The factor is 1000 when MeterDigits is 3 and 10000 otherwise, so the same overproof
            // gives a different integer depending on the meter setting.
            int iAccuracyInforFactor = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000; 
            if (pListFormulaMdl == null) return "0";

            foreach (FormulaModel item in pListFormulaMdl)
            {
                // A model matches when its ChannelNo_Sort text equals the channel, or its
                // ChannelNo equals "NO." plus the channel padded to two digits, so title "3"
                // matches "NO.03". int.Parse runs only if the first test fails, and it throws on a
                // non-numeric channel.
                if (item.ChannelNo_Sort.ToString() == pChannelNo || item.ChannelNo == ("NO." + int.Parse(pChannelNo).ToString("00")))
                {
                    // Example: an overproof of 0.0125 with three meter digits gives 12.5, which is
                    // floored to 12 before Convert10To16(12, 8). A scaled value beyond the int
                    // range makes the int.Parse below throw, which reaches the caller's catch.
                    string Value = Math.Floor(item.Overproof * iAccuracyInforFactor).ToString();
                    return global::Common.Function.GetIns().Convert10To16(int.Parse(Value), 8).ToString();
                }
            }
            return "0";
        }
        #endregion


        #region 下载配方详细参数


        private void WriteFormulaDetail()
        {
            try
            {
                // Reset before writing. FpDownLoad_WriteSeriesDataComplete sets it back to true
                // only once every tracking entry is confirmed, and that is what ends the wait
                // below.
                isFormula = false;
                ScaleSchedulingNotify ssModels;
                if (qScaleSchedulingModels.Count > 0)
                {
                    // ElementAt(Count - 1) is the most recently enqueued schedule, not the head of
                    // the queue.
                    ssModels = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
                }
                else
                {
                    // With an empty queue a blank schedule is enqueued. It has zero formula
                    // models, so no model matches any channel below.
                    ssModels = new ScaleSchedulingNotify();
                    ssModels.listFormulaModels = new List<FormulaModel>();
                    ssModels.listOutsideFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.Enqueue(ssModels);
                }
                // The lock covers the clear, every tracking entry and all six writes. A
                // confirmation callback takes the same lock, so it cannot see a partly built list
                // and report everything confirmed too early.
                lock (listFormulas)
                {
                listFormulas.Clear();
                int count = ssModels.listFormulaModels.Count;
                // One row per device of the group, holding the address and the value. A device Title
                // must be a number from 1 to the group's device count. Any other title throws, and the outer catch
                // logs it and ends this attempt without retrying.
                //配方设定值
                Group grSetValue = deviceService.listGroups.Where(n => n.Name == "Formula_SetValue").FirstOrDefault();
                // Rows are filled by title rather than in loop order. A repeated title overwrites
                // the earlier row and leaves another row null.
                var Datas = new string[grSetValue.listDevices.Count, 2];
                int Index = 0;
                foreach (Device item in grSetValue.listDevices)
                {
                    string Value = GetSetValue(ssModels.listFormulaModels, item.Title);
                    Datas[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    Datas[int.Parse(item.Title) - 1, 1] = Value;

                    // Only the first device of each group becomes a tracking entry, so
                    // confirmations are counted per group write, not per device. A group with no
                    // devices adds no entry.
                    if (Index == 0)
                        listFormulas.Add(new WeighingModel() { IO_Address = item.IO_Address, ISWeighing = false });
                    Index++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【设定值】 " + item.IO_Address + "  值" + Value + "   Send");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
                }
                (FpDownLoadSetValue as DeviceService.FatekProtocolYH).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                    DeviceService.CommandCode.WriteMixedData, Datas);
                //下载二段速
                // Each group below repeats the same pattern with its own writer, and each writer's
                // callback marks its own tracking entry. A group missing from the device
                // configuration makes FirstOrDefault return null, and the next line then throws.
                Group grSpeedFirst = deviceService.listGroups.Where(n => n.Name == "Formula_Speed2").FirstOrDefault();
                Datas = new string[grSpeedFirst.listDevices.Count, 2];
                Index = 0;
                foreach (Device item in grSpeedFirst.listDevices)
                {
                    string Value = GetSpeed2(ssModels.listFormulaModels, item.Title);
                    Datas[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    Datas[int.Parse(item.Title) - 1, 1] = Value;

                    if (Index == 0)
                        listFormulas.Add(new WeighingModel() { IO_Address = item.IO_Address, ISWeighing = false });
                    Index++;


                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【二段速】 " + item.IO_Address + "  值" + Value + "   Send");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
                }
                (FpDownLoadSpeed2 as DeviceService.FatekProtocolYH).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                    DeviceService.CommandCode.WriteMixedData, Datas);

                //下载三段速
                Group grSpeedSecond = deviceService.listGroups.Where(n => n.Name == "Formula_Speed3").FirstOrDefault();
                Datas = new string[grSpeedSecond.listDevices.Count, 2];
                Index = 0;
                foreach (Device item in grSpeedSecond.listDevices)
                {
                    string Value = GetSpeed3(ssModels.listFormulaModels, item.Title);
                    Datas[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    Datas[int.Parse(item.Title) - 1, 1] = Value;
                    if (Index == 0)
                        listFormulas.Add(new WeighingModel() { IO_Address = item.IO_Address, ISWeighing = false });
                    Index++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【三段速】 " + item.IO_Address + "  值" + Value + "   Send");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);

                }
                (FpDownLoadSpeed3 as DeviceService.FatekProtocolYH).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                    DeviceService.CommandCode.WriteMixedData, Datas);

                //寸动

                Group grInch = deviceService.listGroups.Where(n => n.Name == "Formula_Inch").FirstOrDefault();
                Datas = new string[grInch.listDevices.Count, 2];
                Index = 0;
                foreach (Device item in grInch.listDevices)
                {
                    string Value = GetInch(ssModels.listFormulaModels, item.Title);

                    Datas[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    Datas[int.Parse(item.Title) - 1, 1] = Value;

                    if (Index == 0)
                        listFormulas.Add(new WeighingModel() { IO_Address = item.IO_Address, ISWeighing = false });
                    Index++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【寸动】 " + item.IO_Address + "  值" + Value + "   Send");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
                }
                (FpDownLoadInch as DeviceService.FatekProtocolYH).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                    DeviceService.CommandCode.WriteMixedData, Datas);


                Group grDrop = deviceService.listGroups.Where(n => n.Name == "Formula_Drop").FirstOrDefault();
                Datas = new string[grDrop.listDevices.Count, 2];
                Index = 0;
                foreach (Device item in grDrop.listDevices)
                {
                    string Value = GetDrop(ssModels.listFormulaModels, item.Title);

                    Datas[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    Datas[int.Parse(item.Title) - 1, 1] = Value;

                    if (Index == 0)
                        listFormulas.Add(new WeighingModel() { IO_Address = item.IO_Address, ISWeighing = false });
                    Index++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【落差】 " + item.IO_Address + "  值" + Value + "   Send");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
                }
                (FpDownLoadDrop as DeviceService.FatekProtocolYH).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                    DeviceService.CommandCode.WriteMixedData, Datas);

                // The titles here also feed GetOverproof as channel numbers, so they must match
                // its ChannelNo_Sort or NO.xx forms for a real value to be sent.
                Group grOver = deviceService.listGroups.Where(n => n.Name == "Formula_Overproof").FirstOrDefault();
                Datas = new string[grOver.listDevices.Count, 2];
                Index = 0;
                foreach (Device item in grOver.listDevices)
                {
                    string Value = GetOverproof(ssModels.listFormulaModels, item.Title);
                    Datas[int.Parse(item.Title) - 1, 0] = item.IO_Address;
                    Datas[int.Parse(item.Title) - 1, 1] = Value;

                    if (Index == 0)
                        listFormulas.Add(new WeighingModel() { IO_Address = item.IO_Address, ISWeighing = false });
                    Index++;

                    arrLog = new ArrayList();
                    arrLog.Add(StationName + " 下载配方【超差】 " + item.IO_Address + "  值" + Value + "   Send");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
                }
                (FpDownLoadOverproof as DeviceService.FatekProtocolYH).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                    DeviceService.CommandCode.WriteMixedData, Datas);
                }


                // Polls isFormula every 100 ms. Since dp * 100 < 3000 allows 30 sleeps, the wait
                // ends after about three seconds, or sooner once the callback confirms. Start
                // followed by Wait blocks this thread for that time.
                using (Task task1 = new Task(() => {
                    int dp = 0;
                    while (dp * 100 < 3000)
                    {
                        if (isFormula)
                            return;
                        System.Threading.Thread.Sleep(100);
                        dp++;
                    }
                }))
                {
                    task1.Start();
                    task1.Wait();
                }
                // A false flag means at least one group write went unconfirmed. The rerun happens
                // on a BackgroundWorker so this call returns instead of nesting deeper on the same
                // stack. Every rerun clears listFormulas and resends all groups, and reruns
                // continue until a round is confirmed.
                if (isFormula == false)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            WriteFormulaDetail();
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception er)
            {
                // Any exception, such as a missing group or an out-of-range title, ends the round
                // here without scheduling a rerun, so isFormula stays false.
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }


        /// <summary>
        /// Handles one write confirmation at a time and finishes the download only when no tracking
        /// entry is left unconfirmed. With six entries, for example, the first five confirmations
        /// only log, and the sixth starts the work order update and the handshake.
        /// </summary>
        private void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                foreach (string titlename in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + titlename + " " + pointValue[titlename]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
                bool allConfirmed;
                lock (listFormulas)
                {
                    // Matching looks only at the first returned key and is a substring test, so
                    // the first entry in list order whose address appears inside that key is
                    // marked. An empty dictionary makes First throw, which the outer catch logs,
                    // and a key that matches nothing changes no entry.
                    var Weighing = listFormulas.Where(ia => pointValue.Keys.First().Contains(ia.IO_Address)).FirstOrDefault();
                    if (Weighing != null)
                    {
                        Weighing.ISWeighing = true;
                    }
                    // Evaluated inside the lock so it reflects the mark just made. An empty list
                    // counts as fully confirmed.
                    allConfirmed = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }

                if (allConfirmed)
                {
                    // Set before the work order calls, so the poll in WriteFormulaDetail stops
                    // even if those calls throw.
                    isFormula = true;
                    try
                    {
                        // Reads the newest queued schedule, the same one WriteFormulaDetail used
                        // unless the queue changed in between. State 2 is written only for a
                        // non-empty work order number, and BucketStockWorkOrder is called only
                        // when CurrentBatch is 1.
                        if (qScaleSchedulingModels.Count > 0)
                        {
                            if (qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo != "")
                            {
                                b_WorkOrder.UpdateWorkOrderState(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo, 2);
                                if (qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch == 1)
                                {
                                    b_WorkOrder.BucketStockWorkOrder(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo, 0);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Work order failures are logged here, and the handshake steps below still
                        // run.
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.FatekProtocolYHException);
                    }

                    // Appended to the list that already holds the point lines, so the FreshData
                    // entry repeats them together with the completion line.
                    arrLog.Add("配方下载完成 ");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FreshData);
                    // Starts the RNDownloadDevice action before the queue advances. That action's
                    // completion handler is what clears the download handshake bits.
                    DownloadDeviceRun();
                    UpdateQueue();
                }
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }

        /// <summary>
        /// When RNDownloadDevice is null, nothing is logged or run, and this path never reaches
        /// WriteFpDownLoadOFF.
        /// </summary>
        private void DownloadDeviceRun()
        {
            try
            {
                if (RNDownloadDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("配方下载PLC 交握OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FreshData);
                    RNDownloadDevice.DeviceAction();
                }
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }

        /// <summary>
        /// Moves the download sequence to its last step, clearing the handshake bits. The event
        /// argument is not read.
        /// </summary>
        private void RNDownloadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("配方下载 PLC 交握OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FreshData);
                WriteFpDownLoadOFF();
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }


        #endregion

        #region 配方下载 PLC 交握OFF
        #region WriteFpDownLoadOFF
        // 配方下载 PLC 交握OFF 
        // 配方下载 PLC 交握OFF 完成
        private void WriteFpDownLoadOFF()
        {
            try
            {
                // Reset before the write. FpDownLoadOFF_WriteMixedDataComplete sets it to true,
                // which ends the poll below.
                isDownLoadOFF = false;
                // Both devices are found by title in the Interaction group and written as 0 in a
                // single mixed write, so one confirmation covers both. A missing group or title
                // throws a null reference that the catch logs, and no retry is scheduled.
                Device devStatus = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                Device devComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                (FpDownLoadOFF as DeviceService.FatekProtocolYH).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                    DeviceService.CommandCode.WriteMixedData, new string[,] { { devStatus.IO_Address, "0" }
                    ,{devComplete.IO_Address,"0"}
                });

                // Same 30 × 100 ms poll as in WriteFormulaDetail, here waiting on isDownLoadOFF.
                using (Task task1 = new Task(() => {
                    int dp = 0;
                    while (dp * 100 < 3000)
                    {
                        if (isDownLoadOFF)
                            return;
                        System.Threading.Thread.Sleep(100);
                        dp++;
                    }
                }))
                {
                    task1.Start();
                    task1.Wait();
                }
                // With no confirmation, the OFF write is sent again on a new BackgroundWorker, and
                // this repeats until a confirmation arrives.
                if (isDownLoadOFF == false)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            WriteFpDownLoadOFF();
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }
        #endregion



        //配方下载  OFF返回值
        /// <summary>
        /// FpDownLoadOFF_WriteMixedDataComplete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpDownLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set before anything else, so the poll in WriteFpDownLoadOFF ends even if
                // converting or logging the returned values throws.
                isDownLoadOFF = true;
                arrLog = new ArrayList();
                foreach (string titlename in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + titlename + " OFF 返回值 " + global::Common.Function.GetIns().Convert16To10(pointValue[titlename]));
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
                // Added to the list that already holds the returned values, so the FreshData entry
                // includes them as well.
                arrLog.Add("配方下载确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FreshData);
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }
        #endregion

        #region 获取状态
        //PLC 上传资料完成
        private void RMMUploadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PLC上传资料有改变");
                foreach (string titlename in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + titlename + " " + DeviceValue[titlename]);
                }

                // Keeps only entries whose value is exactly "1". The upload starts only when every
                // entry qualifies, so any other value blocks it, while an empty dictionary passes
                // because 0 equals 0.
                var hsSucceed = DeviceValue.Where(pair => DeviceValue[pair.Key] == "1");

                if (hsSucceed.Count() == DeviceValue.Count)
                {
                    // In manual mode the handler returns here, which also skips the
                    // FatekProtocolYHData log at the end.
                    if (runningType == RunningType.Manual)
                        return;
                    arrLog.Add("上传信号 ON ");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FreshData);

                    // This call blocks the handler for up to about three seconds while it waits
                    // for its own confirmation.
                    WriteFpUpLoadON();
                }

                // Reached whenever the handler did not return early for manual mode, whether or
                // not the upload was started.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }

        #region WriteFpUpLoadON
        // 数据上传 PLC 交握ON 
        // 数据上传 PLC 交握ON 完成
        private void WriteFpUpLoadON()
        {
            try
            {
                // Reset before the write. FpUpLoadON_WriteMixedDataComplete sets it to true and
                // ends the poll below.
                isFpUpLoadON = false;
                // Mirrors WriteFpDownLoadOFF, using INUpLoad and UpLoadComplete and writing 1 to
                // both in a single mixed write. A missing group or title throws, and the catch
                // logs it with no retry.
                Device devStatus = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                Device devComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                (FpUpLoadON as DeviceService.FatekProtocolYH).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                    DeviceService.CommandCode.WriteMixedData, new string[,] { { devStatus.IO_Address, "1" }
                    ,{devComplete.IO_Address,"1"}
                });

                using (Task task1 = new Task(() => {
                    int dp = 0;
                    while (dp * 100 < 3000)
                    {
                        if (isFpUpLoadON)
                            return;
                        System.Threading.Thread.Sleep(100);
                        dp++;
                    }
                }))
                {
                    task1.Start();
                    task1.Wait();
                }
                // An unconfirmed ON write is resent on a new BackgroundWorker, and this repeats
                // until the callback sets the flag.
                if (isFpUpLoadON == false)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            WriteFpUpLoadON();
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }
        #endregion

        //数据上传  ON返回值
        /// <summary>
        /// FpUpLoadON_WriteMixedDataComplete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpUpLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set first so the poll in WriteFpUpLoadON can end. GetWeighingData
                // then runs before the returned values are logged, so an exception from it skips
                // that logging.
                isFpUpLoadON = true;
                GetWeighingData();
                arrLog = new ArrayList();
                foreach (string titlename in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + titlename + "  ON 返回值   " + global::Common.Function.GetIns().Convert16To10(pointValue[titlename]));
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FatekProtocolYHData);
                arrLog.Add("开始获取上传资料");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FreshData);
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }

        /// <summary>
        /// Upload counterpart of DownloadDeviceRun. A null RNUploadDevice skips both the action and
        /// its log line.
        /// </summary>
        private void UploadDeviceRun()
        {
            try
            {
                if (RNUploadDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("数据上传PLC 交握OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FreshData);
                    RNUploadDevice.DeviceAction();
                }
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }

        /// <summary>
        /// Continues the upload sequence by calling WriteFpUpLoadOFF. The event argument is not
        /// read.
        /// </summary>
        private void RNUploadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("数据上传 PLC 交握OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FreshData);
                WriteFpUpLoadOFF();
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.FatekProtocolYHException);
            }
        }
        #endregion
    }
}
