/*
 * Runs a weighing station's PLC handshakes: it downloads the newest scheduled formula to PLC
 * registers, confirms every write, then clears the download signals, and it starts the data upload
 * when the PLC raises its upload signals. Writers and completion handlers share listFormulas,
 * which tracks pending register writes, and the flags isFormula, isDownLoadOFF and isFpUpLoadON. A
 * writer clears its flag, sends, and polls the flag for about 3 seconds; if the handler has not
 * set it, the writer calls itself again on a BackgroundWorker. The download chain is
 * WriteFormulaDetail, FpDownLoad_WriteSeriesDataComplete, DownloadDeviceRun,
 * RNDownloadDevice_DeviceActionComplete, WriteFpDownLoadOFF and
 * FpDownLoadOFF_WriteMixedDataComplete. The upload chain runs from
 * RMMUploadSignal_Handshake_DeviceChange through WriteFpUpLoadON to GetWeighingData, and
 * RNUploadDevice_DeviceActionComplete leads on to WriteFpUpLoadOFF.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Timers;
using AutoScale.BLL.Forms;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using DeviceService;
using AutoScale.Model;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScalePCMS.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScalePCMS : UserControl
    {
        #region 配方下载服务

        /// <summary>
        /// 下传配方服务
        /// </summary>
        private void WriteFormulaDetail()
        {
            // Any exception in the writes or the wait is only logged, and this path starts no
            // retry, so the handshake stops until something calls this method again.
            try
            {
                // Decimal formula values are scaled to integers for the PLC: 1000 when MeterDigits
                // is 3, otherwise 10000. For example, SetValue 1.23456 becomes Floor(1234.56) =
                // 1234 with three digits, or Floor(12345.6) = 12345 otherwise.
                int multiple = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;
                // Cleared before any write so the polling loop below waits for a confirmation from
                // this pass, not an earlier one.
                isFormula = false;
                ScaleSchedulingNotify sSchedulingNotify;
                // The newest entry, the last one enqueued, is the one downloaded. ElementAt walks
                // the queue to reach it.
                if (qScaleSchedulingModels.Count > 0)
                {
                    sSchedulingNotify = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
                }
                else
                {
                    // With an empty queue, an empty schedule entry is created and enqueued, so
                    // every field write below sends a zero-length value array.
                    sSchedulingNotify = new ScaleSchedulingNotify();
                    sSchedulingNotify.listFormulaModels = new List<FormulaModel>();
                    sSchedulingNotify.listOutsideFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.Enqueue(sSchedulingNotify);
                }

                // FpDownLoad_WriteSeriesDataComplete locks the same list to mark entries, so it
                // never sees the list half rebuilt.
                lock (listFormulas)
                {
                // Only the addresses written in this pass are tracked, so a retry starts its
                // confirmation count from zero.
                listFormulas.Clear();

                // Each device in the "Formula" group names one formula field in its Title and the
                // PLC register in its IO_Address.
                Group gformula = deviceService.listGroups.Where(n => n.Name == "Formula").FirstOrDefault();
                foreach (Device dformula in gformula.listDevices)
                {
                    // The six known titles each scale one field of every formula model, write the
                    // values as one series, log them and add a pending entry. Other titles are
                    // skipped and add no entry, so they never hold up confirmation.
                    switch (dformula.Title)
                    {
                        case "SetValue":
                            // Values go through string and int.Parse before hex conversion, so a
                            // scaled value must fit an int. Each is written as 8 hex digits, one
                            // value per formula model, in list order.
                            string[] strFSetValue = sSchedulingNotify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.SetValue * multiple).ToString()).ToArray();
                            ((DeviceService.FatekProtocolYH)FpDownLoadSetValue).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadAndWrite, dformula.IO_Address, strFSetValue.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            // The log records the device's configured Length next to the count
                            // actually sent, so a difference between the two is visible in the
                            // log.
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + dformula.IO_Address + " 长度" + dformula.Length.ToString() + "    " + strFSetValue.Length.ToString() + "  值" + string.Join(",", strFSetValue) + "   Send");
                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);

                            // The entry stays ISWeighing false until the completion handler finds
                            // a callback whose first address equals this IO_Address.
                            listFormulas.Add(new WeighingModel()
                            {
                                IO_Address = dformula.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Speed2":
                            // Each field writes through its own protocol instance
                            // (FpDownLoadSpeed2 here), while the scaling and encoding are the same
                            // as for SetValue.
                            string[] strFSpeed2 = sSchedulingNotify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed2 * multiple).ToString()).ToArray();
                            ((DeviceService.FatekProtocolYH)FpDownLoadSpeed2).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadAndWrite, dformula.IO_Address, strFSpeed2.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + dformula.IO_Address + " 长度" + dformula.Length.ToString() + "    " + strFSpeed2.Length.ToString() + "  值" + string.Join(",", strFSpeed2) + "   Send");
                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);

                            listFormulas.Add(new WeighingModel()
                            {
                                IO_Address = dformula.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Speed3":
                            string[] strFSpeed3 = sSchedulingNotify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed3 * multiple).ToString()).ToArray();
                            ((DeviceService.FatekProtocolYH)FpDownLoadSpeed3).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadAndWrite, dformula.IO_Address, strFSpeed3.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + dformula.IO_Address + " 长度" + dformula.Length.ToString() + "    " + strFSpeed3.Length.ToString() + "  值" + string.Join(",", strFSpeed3) + "   Send");
                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);

                            listFormulas.Add(new WeighingModel()
                            {
                                IO_Address = dformula.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Inch":
                            string[] strFInch = sSchedulingNotify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Inch * multiple).ToString()).ToArray();
                            ((DeviceService.FatekProtocolYH)FpDownLoadInch).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadAndWrite, dformula.IO_Address, strFInch.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + dformula.IO_Address + " 长度" + dformula.Length.ToString() + "    " + strFInch.Length.ToString() + "  值" + string.Join(",", strFInch) + "   Send");
                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);

                            listFormulas.Add(new WeighingModel()
                            {
                                IO_Address = dformula.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Drop":
                            string[] strFDrop = sSchedulingNotify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Drop * multiple).ToString()).ToArray();
                            ((DeviceService.FatekProtocolYH)FpDownLoadDrop).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadAndWrite, dformula.IO_Address, strFDrop.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());

                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + dformula.IO_Address + " 长度" + dformula.Length.ToString() + "    " + strFDrop.Length.ToString() + "  值" + string.Join(",", strFDrop) + "   Send");
                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);

                            listFormulas.Add(new WeighingModel()
                            {
                                IO_Address = dformula.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Overproof":
                            string[] strFOverProof = sSchedulingNotify.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Overproof * multiple).ToString()).ToArray();
                            ((DeviceService.FatekProtocolYH)FpDownLoadOverproof).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadAndWrite, dformula.IO_Address, strFOverProof.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(StationName + "  " + dformula.IO_Address + " 长度" + dformula.Length.ToString() + "    " + strFOverProof.Length.ToString() + "  值" + string.Join(",", strFOverProof) + "   Send");
                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);

                            listFormulas.Add(new WeighingModel()
                            {
                                IO_Address = dformula.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        default:
                            break;
                    }
                }
                }


                // Polls isFormula every 100 ms. The loop runs for i = 0 to 29, since 30 × 100 =
                // 3000 ends it, so the wait is about 3 s. task.Wait blocks the calling thread for
                // that time.
                using (Task task = new Task(() =>
                {
                    int i = 0;
                    while (i * 100 < 3000)
                    {
                        if (isFormula)
                            return;
                        System.Threading.Thread.Sleep(100);
                        i++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }           
                // Without full confirmation, the whole download is sent again on a worker thread.
                // That call clears listFormulas and rewrites every field, and retries repeat until
                // isFormula is set.
                if (!isFormula)
                {
                    using (BackgroundWorker bgWFormula = new BackgroundWorker())
                    {
                        bgWFormula.DoWork += (send, args) =>
                        {
                            WriteFormulaDetail();
                        };
                        bgWFormula.RunWorkerCompleted += (send, args) =>
                        {
                            bgWFormula.Dispose();
                        };
                        // RunWorkerAsync returns at once, so this call ends while the retry runs
                        // on the worker.
                        bgWFormula.RunWorkerAsync();
                    }
                }
                else
                {
                    // All writes were confirmed in time, and the follow-up handshake has already
                    // started from the completion handler.
                    return;
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 配方下载完成
        /// </summary>
        private void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Called with the points from one completed series write. Each call confirms at most
            // one pending entry.
            try
            {
                // Every returned address and value is logged before matching.
                arrLog = new ArrayList();
                foreach (var pAddress in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + pAddress + " " + pointValue[pAddress]);
                }
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);

                bool allConfirmed;
                lock (listFormulas)
                {
                    // Only the first key is matched, so a series write is confirmed by its
                    // starting address. That address must equal the device IO_Address stored in
                    // listFormulas.
                    WeighingModel wAddress = listFormulas.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                    if (wAddress != null)
                    {
                        wAddress.ISWeighing = true;
                    }
                    // The decision is computed inside the lock so a concurrent rebuild cannot
                    // change it. An empty listFormulas also counts as all confirmed.
                    allConfirmed = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }

                // With all six titles present, this branch runs on the sixth distinct address
                // confirmed.
                if (allConfirmed)
                {
                    // Setting the flag ends the polling loop in WriteFormulaDetail and stops it
                    // from starting a retry.
                    isFormula = true;
                    //更新工单状态为下载完成，并指定库存
                    try
                    {
                        // Reads the same newest queue entry that WriteFormulaDetail downloaded.
                        if (qScaleSchedulingModels.Count > 0)
                        {
                            // An empty work-order number skips both database updates but not the
                            // handshake below.
                            if (qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo != "")
                            {
                                //更新工单状态为下载完成
                                bool result = b_WorkOrder.UpdateWorkOrderState(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo, (int)WorkOrderState.DownloadFinish);

                                // Only batch 1 moves the sub work order's stock to
                                // StockArae.UpCliff; later batches only get the state update.
                                if (qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch == 1)
                                {
                                    //修改子工单所在的库位,斗仓
                                    b_WorkOrder.BucketStockWorkOrder(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo, StockArae.UpCliff);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Database failures are logged here so the PLC handshake below still runs.
                        global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
                    }

                    // arrLog still holds the address lines written above, so the PLCLogic log
                    // repeats them before the completion text.
                    arrLog.Add("配方下载完成 ");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCLogic);
                    // Starts the handshake device first, then UpdateQueue.
                    DownloadDeviceRun();
                    UpdateQueue();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 执行台称配方下载OFF
        /// </summary>
        private void DownloadDeviceRun()
        {
            try
            {
                // With no RNDownloadDevice, no handshake action runs, and this chain never reaches
                // WriteFpDownLoadOFF.
                if (this.RNDownloadDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("配方下载PLC 交握OFF");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCLogic);
                    RNDownloadDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 台称配方下载 PLC交握OFF
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void RNDownloadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("配方下载 PLC 交握OFF Complete");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCLogic);
                // The device action's completion moves on to clearing the download signals.
                WriteFpDownLoadOFF();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 写下载完成及配方确认信息
        /// </summary>
        private void WriteFpDownLoadOFF()
        {
            try
            {
                // Reset before writing so the poll below waits for a new confirmation. The
                // INDownLoad and DownLoadComplete devices are then found in the "Interaction"
                // group, and both addresses are set to "0" in one mixed write.
                isDownLoadOFF = false;
                #region 写入下载完成OFF 下载确认信号(或复归) OFF
                //配方下载确认信号(或复归) OFF 
                Device dINDownLoad = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                //下传完成 下降沿
                Device dDownLoadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                ((DeviceService.FatekProtocolYH)FpDownLoadOFF).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Force_Off, new string[,] { { dINDownLoad.IO_Address, "0" }, { dDownLoadComplete.IO_Address, "0" } });
                #endregion
                // Same wait of about 3 s, checking isDownLoadOFF every 100 ms, as in the formula
                // download.
                using (Task task = new Task(() =>
                {
                    int i = 0;
                    while (i * 100 < 3000)
                    {
                        if (isDownLoadOFF)
                            return;
                        System.Threading.Thread.Sleep(100);
                        i++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }
                // Unconfirmed, the same OFF write is repeated on a worker thread, and retries
                // continue until FpDownLoadOFF_WriteMixedDataComplete sets the flag.
                if (!isDownLoadOFF)
                {
                    using (BackgroundWorker bgWFormula = new BackgroundWorker())
                    {
                        bgWFormula.DoWork += (send, args) =>
                        {
                            WriteFpDownLoadOFF();
                        };
                        bgWFormula.RunWorkerCompleted += (send, args) =>
                        {
                            bgWFormula.Dispose();
                        };
                        bgWFormula.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 写下载完成及配方确认信息
        /// </summary>
        private void FpDownLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set first, so the waiting writer stops even if the logging below
                // throws.
                isDownLoadOFF = true;
                arrLog = new ArrayList();
                foreach (string pAddress in pointValue.Keys)
                {
                    // Each returned hex value is converted to decimal for the log.
                    arrLog.Add(StationName + "  " + pAddress + " OFF 返回值 " + global::Common.Function.GetIns().Convert16To10(pointValue[pAddress]).ToString());
                }
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);
                //配方下载确认信号(或复归) OFF
                arrLog.Add("配方下载确认信号(或复归) OFF ");
                // arrLog still holds the address lines, so the PLCLogic entry contains them plus
                // the OFF text.
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCLogic);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }
        #endregion

        #region 资料上传服务

        /// <summary>
        /// 资料上传信号
        /// </summary>
        private void RMMUploadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            // Called with the current values of the upload signal points. Only an all-"1" state
            // starts the upload.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PLC上传资料有改变");
                foreach (var dAddress in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + dAddress + " " + DeviceValue[dAddress]);
                }
                // Counts points whose value is "1". The upload starts only when every point is
                // "1", and an empty dictionary also passes this test.
                var result = DeviceValue.Where(pair => DeviceValue[pair.Key] == "1");
                if (result.Count() == DeviceValue.Count)
                {
                    // In Manual mode the method returns before writing either log, so the
                    // collected lines are discarded.
                    if(runningType == RunningType.Manual)return;
                    arrLog.Add("上传信号 ON ");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCLogic);
                    // Starts the upload handshake on the calling thread, which blocks for up to
                    // about 3 s while polling.
                    WriteFpUpLoadON();
                }
                // Outside the all-"1" Manual case, the same lines also go to the DeviceConnection
                // log. When the upload started, this log comes after the PLCLogic one.
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 写上传开始 脉冲信号
        /// </summary>
        private void WriteFpUpLoadON()
        {
            try
            {
                // Reset before writing so the poll waits for FpUpLoadON_WriteMixedDataComplete.
                isFpUpLoadON = false;
                // INUpLoad and UpLoadComplete come from the "Interaction" group. Both are written
                // with "1" in one mixed write, using CommandCode.Force_Off as passed.
                Device dINUpLoad = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                Device dUpLoadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();

                ((DeviceService.FatekProtocolYH)FpUpLoadON).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Force_Off, new string[,] { { dINUpLoad.IO_Address, "1" }, { dUpLoadComplete.IO_Address, "1" } });//保证命令发出而未接收到
                // Polls isFpUpLoadON every 100 ms for about 3 s. A missing confirmation leads to a
                // retry on a worker thread below.
                using (Task task = new Task(() =>
                {
                    int i = 0;
                    while (i * 100 < 3000)
                    {
                        if (isFpUpLoadON)
                            return;
                        System.Threading.Thread.Sleep(100);
                        i++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }
                // Each retry sends both points again and starts a new wait.
                if (!isFpUpLoadON)
                {
                    using (BackgroundWorker bgWFormula = new BackgroundWorker())
                    {
                        bgWFormula.DoWork += (send, args) =>
                        {
                            WriteFpUpLoadON();
                        };
                        bgWFormula.RunWorkerCompleted += (send, args) =>
                        {
                            bgWFormula.Dispose();
                        };
                        bgWFormula.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 写上传开始 脉冲信号
        /// </summary>
        private void FpUpLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set before GetWeighingData, so the writer stops waiting even if
                // reading the weighing data throws. In that case the logging below is skipped.
                isFpUpLoadON = true;
                GetWeighingData();
                arrLog = new ArrayList();
                foreach (var pAddress in pointValue.Keys)
                {
                    // Returned hex values are logged in decimal, as in the download OFF handler.
                    arrLog.Add(StationName + "  " + pAddress + "  ON 返回值   " + global::Common.Function.GetIns().Convert16To10(pointValue[pAddress]).ToString());
                }
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.DeviceConnection);

                // arrLog is appended after the first log, so the PLCLogic entry repeats the
                // address lines.
                arrLog.Add("开始获取上传资料");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCLogic);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 执行台称资料上传
        /// </summary>
        private void UploadDeviceRun()
        {
            try
            {
                // With no RNUploadDevice, nothing is done and WriteFpUpLoadOFF is not reached by
                // this path.
                if (this.RNUploadDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("数据上传PLC 交握OFF");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCLogic);
                    RNUploadDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }

        /// <summary>
        /// 台称资料上传完成
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void RNUploadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("数据上传 PLC 交握OFF Complete");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PLCLogic);
                // The upload device's completion moves on to clearing the upload signals.
                WriteFpUpLoadOFF();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Exception);
            }
        }
        #endregion
    }
}
