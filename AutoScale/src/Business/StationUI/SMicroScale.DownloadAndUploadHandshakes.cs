/*
 * Downloads the current recipe (formula) values to the PLC and runs the download and upload
 * handshakes with it. WriteFormulaDetail takes the newest ScaleSchedulingNotify from
 * qScaleSchedulingModels, writes each recipe field to the address configured in the "Formula"
 * device group, and records each address in listFormulas. The write-complete handler ticks those
 * entries off and, once none are left, sets isFormula, updates the work order and advances the
 * queue. WriteFpDownLoadOFF and WriteFpUpLoadON write handshake bits to devices in the
 * "Interaction" group. Each writer clears a shared bool flag, and the matching completion handler
 * sets it. The writer polls that flag for about 3 s and, if it stays false, repeats the whole
 * write on a BackgroundWorker.
 */
using AutoScale.Business.PropertyUI;
using AutoScale.Business.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DeviceService;
using DeviceService.Handshake;
using Common;
using AutoScale.Business.Common.SystemClass;
using AutoScale.BLL.Forms;
using Newtonsoft.Json;
using AutoScale.Business.Common.Device;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// SMicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class SMicroScale : UserControl
    {
        #region 参数交握

        #region 配方下载

        /// <summary>
        /// 写入配方下载值
        /// </summary>
        private void WriteFormulaDetail()
        {
            try
            {
                // Fixed-point multiplier for the PLC registers. With MeterDigits 3, a SetValue of
                // 12.3456 becomes Math.Floor(12345.6) = 12345. With any other digit count it
                // becomes Math.Floor(123456) = 123456.
                var nScale = Mtd.MeterDigits == 3 ? 1000 : 10000;
                // Cleared before any write, so a true left over from an earlier download cannot
                // end the wait below at once; only a fresh full confirmation in
                // FpDownLoad_WriteSeriesDataComplete sets it again.
                isFormula = false;
                ScaleSchedulingNotify notify;
                // ElementAt(Count - 1) reads the most recently enqueued notify without removing
                // it; removal is left to UpdateQueue after the download is confirmed.
                if (qScaleSchedulingModels.Count > 0)
                {
                    notify = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
                }
                else
                {
                    // With nothing queued, an empty notify is enqueued so the code below still
                    // runs. Every Select then yields an empty array, and each device still gets a
                    // write with no values.
                    notify = new ScaleSchedulingNotify
                    {
                        listFormulaModels = new List<FormulaModel>(),
                        listOutsideFormulaModels = new List<FormulaModel>()
                    };
                    qScaleSchedulingModels.Enqueue(notify);
                }
                // The completion handler takes the same lock. A confirmation arriving on another
                // thread therefore waits until every address has been written and registered, so
                // it cannot judge "all confirmed" from a partial list.
                lock (listFormulas)
                {
                // Each call, including each retry, starts a fresh confirmation list, so entries
                // confirmed by an earlier attempt do not count towards this one.
                listFormulas.Clear();
                // If no group is named "Formula", group is null and the foreach throws. The outer
                // catch only logs it, and no retry is scheduled.
                var group = deviceService.listGroups.Where(n => n.Name == "Formula").FirstOrDefault();
                foreach (Device device in group.listDevices)
                {
                    switch (device.Title)
                    {
                        case "SetValue":
                            // One value per recipe line, in listFormulaModels order, written as a
                            // series starting at device.IO_Address. int.Parse of the floored
                            // string throws for results outside the int range, which ends the
                            // method through the catch. Each value is passed to Convert10To16 with
                            // width 8 before the write.
                            string[] values = notify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.SetValue * nScale).ToString()).ToArray();
                            ((FatekProtocolYH)FpDownLoadSetValue).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.BWR, device.IO_Address,
                              values.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
                            // Marks this address as awaiting confirmation;
                            // FpDownLoad_WriteSeriesDataComplete flips ISWeighing to true when a
                            // completion with this address as its first key arrives.
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        // The remaining cases repeat the SetValue pattern for another recipe
                        // field, each with its own protocol instance, scaled by nScale and
                        // floored. Device titles that match no case are skipped and add nothing to
                        // listFormulas.
                        case "Speed2":
                            values = notify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed2 * nScale).ToString()).ToArray();
                            ((FatekProtocolYH)FpDownLoadSpeed2).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.BWR, device.IO_Address,
                              values.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Speed3":
                            values = notify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed3 * nScale).ToString()).ToArray();
                            ((FatekProtocolYH)FpDownLoadSpeed3).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.BWR, device.IO_Address,
                              values.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Inch":
                            values = notify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Inch * nScale).ToString()).ToArray();
                            ((FatekProtocolYH)FpDownLoadInch).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.BWR, device.IO_Address,
                              values.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Drop":
                            values = notify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Drop * nScale).ToString()).ToArray();
                            ((FatekProtocolYH)FpDownLoadDrop).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.BWR, device.IO_Address,
                              values.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Overproof":
                            values = notify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Overproof * nScale).ToString()).ToArray();
                            ((FatekProtocolYH)FpDownLoadOverproof).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.BWR, device.IO_Address,
                              values.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
                            listFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                    }
                }
                }
                //等待配方下载 
                using (Task w = new Task(() =>
                {
                    // Polls isFormula every 100 ms. count * 100 < 3000 allows counts 0 through 29,
                    // so at most 30 sleeps, about 3 s, before giving up. It returns as soon as the
                    // flag is set.
                    int count = 0;
                    while (count * 100 < 3000)
                    {
                        if (isFormula)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        count++;
                    }
                })) 
                {
                    // Start then Wait blocks the calling thread for the whole poll, up to about 3
                    // s.
                    w.Start();
                    w.Wait();
                }
                // With no full confirmation inside the window, the same method runs again on a
                // background thread. It rewrites every field and waits again, and this repeats
                // every ~3 s until isFormula is set. The current call then ends.
                if (!isFormula)
                {
                    #region 判断下载确认信号有没有反馈
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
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
                    #endregion
                }
                else return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Receives the addresses and values reported back after a recipe write. It completes the
        /// download only when every address registered by WriteFormulaDetail has been confirmed.
        /// </summary>
        private void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Each returned point is logged as "station  address value" before any matching.
                arrLog = new ArrayList();
                foreach (var key in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + " " + pointValue[key]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
                bool allConfirmed;
                lock (listFormulas)
                {
                    // Only the first key of pointValue is matched. A completion whose first key
                    // matches no registered address changes nothing, but the all-confirmed check
                    // below still runs.
                    WeighingModel wm = listFormulas.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                    if (wm != null)
                    {
                        wm.ISWeighing = true;
                    }
                    // True when no entry is still false. With listFormulas empty (no matching
                    // devices, or a retry that has just cleared it), any completion counts as full
                    // confirmation.
                    allConfirmed = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }
                // Example: three fields written at addresses A, B, C. The completions for A and B
                // leave C false, and only C's completion makes allConfirmed true.
                if (allConfirmed)
                {
                    // Releases the polling loop in WriteFormulaDetail, which then returns without
                    // scheduling a retry.
                    isFormula = true;
                    #region 修改工单情况
                    // Work-order errors are caught here, separately, so the handshake OFF request
                    // and UpdateQueue below still run when the work-order calls fail.
                    try
                    {
                        if (qScaleSchedulingModels.Count > 0)
                        {
                            ScaleSchedulingNotify notify = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
                            // The work order is updated only when the newest notify carries a
                            // non-empty WorkOrderNo; an empty string skips both calls.
                            if (notify.WorkOrderNo != "")
                            {
                                #region 调用工单修改接口
                                b_WorkOrder.UpdateWorkOrderState(notify.WorkOrderNo, (int)Model.WorkOrderState.生产);
                                // BucketStockWorkOrder(…, 0) is called only for batch 1, so later
                                // batches of the same work order only get the state update.
                                if (notify.CurrentBatch == 1)
                                {
                                    b_WorkOrder.BucketStockWorkOrder(notify.WorkOrderNo, 0);
                                }
                                #endregion
                            }
                        }
                    }
                    catch (Exception wex)
                    {
                        Log.GetIns().WriteErrorLog(wex, Log.LogType.Error);
                    }
                    #endregion
                    // Appended to the list that already holds the returned points, so the Operate
                    // log repeats those entries before this message.
                    arrLog.Add("配方下载完成 ");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Operate);
                    if (H_DownLoad != null)
                    {
                        //写入下载完成信号off
                        H_DownLoad.GetRequestOFF();
                    }
                    // Runs only after full confirmation, so the queue advances once per confirmed
                    // recipe download.
                    UpdateQueue();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 配方下载 PLC 交握On
        /// </summary>
        private void DownloadDeviceRun()
        {
            try
            {
                // Does nothing when RNDownloadDevice is null. Its completion handler,
                // RNDownloadDevice_DeviceActionComplete, continues by resetting the download
                // handshake bits.
                if (RNDownloadDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("配方下载PLC 交握OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Operate);
                    RNDownloadDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Continues the download handshake once RNDownloadDevice's action completes. The
        /// ActionEventArgs string is not read.
        /// </summary>
        private void RNDownloadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("配方下载 PLC 交握OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Operate);
                // Blocks this handler for up to about 3 s while WriteFpDownLoadOFF waits for its
                // own confirmation.
                WriteFpDownLoadOFF();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }

        }
        /// <summary>
        /// 写入配方下载确认信号(或复归)
        /// </summary>
        private void WriteFpDownLoadOFF()
        {
            try
            {
                // Cleared before the write so only the completion of this write, through
                // FpDownLoadOFF_WriteMixedDataComplete, ends the wait.
                isDownLoadOFF = false;
                // Takes the first group named "Interaction" and, from it, the first device titled
                // "INDownLoad". A missing group or device makes a null reference, and the
                // exception is logged by the catch with no retry.
                Device OFF = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList()
                        .Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                Device Complete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList()
                    .Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpDownLoadOFF).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.BWOT,
                    new string[,] { {OFF.IO_Address,"0" }, {Complete.IO_Address,"0" } });
                using (Task w = new Task(() =>
                {
                    // Same poll as in WriteFormulaDetail: up to 30 checks 100 ms apart, about 3 s,
                    // returning early once isDownLoadOFF is set.
                    int count = 0;
                    while (count * 100 < 3000)
                    {
                        if (isDownLoadOFF)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        count++;
                    }
                })) //等待配方下载 OFF
                {
                    w.Start();
                    w.Wait();
                }
                // Without confirmation, the same two-bit "0" write is repeated on a background
                // thread, every ~3 s, until isDownLoadOFF becomes true.
                if (!isDownLoadOFF)
                {
                    #region 判断 PLC 交握 有没有反馈
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += (send, args) =>
                        {
                            WriteFpDownLoadOFF();
                        };
                        bw.RunWorkerCompleted += (send, args) =>
                        {
                            bw.Dispose();
                        };
                        bw.RunWorkerAsync();
                    }
                    #endregion
                }
                else return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Confirms the download handshake reset. The flag is set first, so the wait in
        /// WriteFpDownLoadOFF ends even if the logging below throws.
        /// </summary>
        private void FpDownLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Any completion counts; the returned values are not checked before the flag is
                // set.
                isDownLoadOFF = true;
                arrLog = new ArrayList();
                foreach (var key in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + " OFF 返回值 " + Function.GetIns().Convert16To10(pointValue[key]));
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);

                // Appended after the device entries, so the Operate log also carries the returned
                // values.
                arrLog.Add("配方下载确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Operate);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #endregion

        #region 数据上传

        /// <summary>
        /// Completion of the upload handshake's device action starts its receive-ON step. Nothing
        /// happens when H_UpLoad is null.
        /// </summary>
        private void H_UpLoad_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                if (H_UpLoad != null)
                {
                    H_UpLoad.ReceiveONAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void H_UpLoad_ReceiveActionStart(object ActionEventArgs)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Completion of the request step starts the receive-OFF step. Unlike the other handlers,
        /// this one has no try/catch, so an exception from ReceiveOFFAction reaches the caller.
        /// </summary>
        private void H_UpLoad_RequestActionComplete(object ActionEventArgs)
        {
            if (H_UpLoad != null)
            {
                H_UpLoad.ReceiveOFFAction();
            }
        }

        private void H_UpLoad_ReceiveActionComplete(object ActionEventArgs)
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Reacts to a change in the upload signal points. The upload handshake starts only when
        /// every reported point reads exactly "1".
        /// </summary>
        private void RMMUploadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PLC上传资料有改变");
                foreach (var key in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + " " + DeviceValue[key]);
                }
                // Keeps the pairs whose value is the string "1"; other strings such as "01" or
                // "ON" do not count.
                var deviceVal = from pair in DeviceValue
                                where DeviceValue[pair.Key] == "1"
                                select pair;
                // Example: {X: "1", Y: "0"} gives 1 ≠ 2, so only the device log is written. An
                // empty dictionary gives 0 = 0 and starts the upload handshake.
                if (deviceVal.Count() == DeviceValue.Count)
                {
                    // In manual mode the method returns here, before either log write, so an
                    // all-ON change is not logged at all.
                    if (runningType == RunningType.Manual) return;
                    arrLog.Add("上传信号 ON ");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Operate);
                    WriteFpUpLoadON();
                }
                // Written in both branches. After an all-ON change, the list also holds the "上传信号
                // ON" line and is written a second time, now to the Device log.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 写入上传交握信号 ON
        /// </summary>
        private void WriteFpUpLoadON()
        {
            try
            {
                // Cleared before the write; FpUpLoadON_WriteMixedDataComplete sets it when the PLC
                // answers.
                isFpUpLoadON = false;

                // Looks up the INUpLoad and UpLoadComplete devices in the first "Interaction"
                // group; both are written as "1" in one mixed BWOT write. A missing device throws,
                // and the catch only logs it.
                Device ON = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList()
                     .Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                Device Complete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList()
                    .Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpUpLoadON).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.BWOT,
                    new string[,] { { ON.IO_Address, "1" }, { Complete.IO_Address, "1" } });
                using (Task w = new Task(() =>
                {
                    int count = 0;
                    // Up to 30 polls 100 ms apart, about 3 s, ending early once isFpUpLoadON is
                    // set.
                    while (count * 100 < 3000)
                    {
                        if (isFpUpLoadON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        count++;
                    }
                }))//等待数据上传 交握 ON
                {
                    w.Start();
                    w.Wait();
                }
                // Without confirmation, the ON write is repeated on a background thread every ~3 s
                // until isFpUpLoadON is set.
                if (!isFpUpLoadON)
                {
                    #region 判断 PLC 交握有没有反馈
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += (send, args) =>
                        {
                            WriteFpUpLoadON();
                        };
                        bw.RunWorkerCompleted += (send, args) =>
                        {
                            bw.Dispose();
                        };
                        bw.RunWorkerAsync();
                    }
                    #endregion
                }
                else return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Confirms the upload handshake ON and starts reading the upload data.
        /// </summary>
        private void FpUpLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set before GetWeighingData, so the wait in WriteFpUpLoadON ends even if reading
                // the data throws.
                isFpUpLoadON = true;
                // Called before the logging, so an exception here skips the log lines for the
                // returned values.
                GetWeighingData();
                arrLog = new ArrayList();
                foreach (var key in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + "  ON 返回值   " + Function.GetIns().Convert16To10(pointValue[key]));
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device);
                // Appended after the device entries, so the Operate log repeats them.
                arrLog.Add("开始获取上传资料");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Operate);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
       
        /// <summary>
        /// 上传数据 PLC 交握 ON
        /// </summary>
        private void UploadDeviceRun()
        {
            try
            {
                // Does nothing when RNUploadDevice is null. When its action completes,
                // RNUploadDevice_DeviceActionComplete continues with WriteFpUpLoadOFF.
                if (RNUploadDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("数据上传PLC 交握OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Operate);
                    RNUploadDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Continues the upload handshake after RNUploadDevice's action; ActionEventArgs is not
        /// read.
        /// </summary>
        private void RNUploadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("数据上传 PLC 交握OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Operate);
                // Runs in this handler's thread, so any wait inside WriteFpUpLoadOFF blocks here
                // as well.
                WriteFpUpLoadOFF();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion

        #endregion
    }
}
