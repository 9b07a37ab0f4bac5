/*
 * Runs the PC side of two PLC handshakes over FatekProtocolYH mixed writes: the recipe download
 * and the weighing-data upload. For the download, each series-write completion marks one formula
 * as sent; once none is left unmarked, the current work order is updated, the download request is
 * turned off and UpdateQueue runs, while a separate reset path writes INDownLoad and
 * DownLoadComplete back to 0. For the upload, a change event in which every PLC signal reads "1"
 * writes INUpLoad and UpLoadComplete to 1, the completion fetches weighing data, and the reset
 * path writes them to 0 together with NextMeasurementFlag. Each write method clears an is*
 * confirmation flag, writes, blocks for up to about 3 s polling that flag, and reruns itself on a
 * BackgroundWorker when no confirmation came; the matching WriteMixedDataComplete handler sets the
 * flag. The handlers share these flags and the arrLog field, which each one replaces with a new
 * list before logging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using DeviceService;
using Common;
using AutoScale.BLL.Forms;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// 微量称站使用
    /// 包含流程图 单斗称量、参数设定
    /// </summary>
    public partial class MicroScale : UserControl
    {
        /// <summary>
        /// 下载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        protected virtual void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Each received point is logged as station name, address and value; arrLog is a
                // shared field, so a fresh list is started here instead of appending to entries
                // left by another handler.
                arrLog = new ArrayList();
                foreach (var item in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + item + " " + pointValue[item]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleReadme);

                // Only the first key of pointValue is matched against the formulas' IO_Address; a
                // completion whose first address matches no formula leaves every formula
                // unchanged, and an empty pointValue makes First() throw, which the outer catch
                // logs.
                var obj = listFormulas.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                if (obj != null)
                {
                    obj.ISWeighing = true;
                }

                // The download counts as finished only when no formula still has ISWeighing false;
                // e.g. with three formulas, the first two completions only mark entries and the
                // third triggers the steps below. An empty listFormulas also passes this test.
                if (listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0)
                {
                    //发送生产指令，改变任务单状态为已开始
                    isFormula = true;

                    // Work-order failures are caught here on their own so that the download step
                    // log, the request reset and UpdateQueue below still run.
                    try
                    {
                        // The last element of qScaleSchedulingModels is taken as the current
                        // schedule; an empty queue skips the work-order calls, and an empty
                        // WorkOrderNo skips both the state update and the stock release.
                        if (qScaleSchedulingModels.Count > 0)
                        {
                            if (qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo != "")
                            {
                                //改变任务单状态为是开始
                                b_WorkOrder.UpdateWorkOrderState(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo, (int)WorkOrderState.生产);

                                // Stock occupation is released only on the first batch
                                // (CurrentBatch == 1), so later batches of the same work order
                                // update the state without touching stock.
                                if (qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch == 1)
                                {
                                    //解除库存占用
                                    b_WorkOrder.BucketStockWorkOrder(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo, (int)WorkOrderBucketStockType.解除库存);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
                    }

                    // arrLog still holds the per-point lines from above, so this step log entry
                    // repeats them followed by the completion message.
                    arrLog.Add("配方下载完成 ");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);

                    //把10010 复归
                    if (H_DownLoad != null)
                    {
                        // When H_DownLoad is not set the request reset is skipped, but UpdateQueue
                        // below still runs.
                        H_DownLoad.GetRequestOFF();
                    }

                    //删除队列
                    UpdateQueue();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 配方有改变开始执行
        /// </summary>
        private void DownloadDeviceRun()
        {
            try
            {
                // Nothing happens when RNDownloadDevice is not set; the step is logged before
                // DeviceAction so the log shows the attempt even if the action throws.
                if (RNDownloadDevice != null)
                {
                    //开始执行任务
                    arrLog = new ArrayList();
                    arrLog.Add("配方下载PLC 交握OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);
                    RNDownloadDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 下载OFF处理
        /// </summary>
        private void RNDownloadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                // Logs the step before the reset write; WriteFpDownLoadOFF can hold this thread
                // for about 3 s while it waits for confirmation.
                arrLog = new ArrayList();
                arrLog.Add("配方下载 PLC 交握OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);

                //把信号复归发给PLC
                WriteFpDownLoadOFF();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 下载复归
        /// </summary>
        private void WriteFpDownLoadOFF()
        {
            // The reset only counts as confirmed once FpDownLoadOFF_WriteMixedDataComplete sets
            // isDownLoadOFF to true; it is cleared first so a confirmation from an earlier attempt
            // cannot end this wait at once.
            try
            {
                //重置信号
                isDownLoadOFF = false;

                // Both addresses come from the "Interaction" device group by Title; if the group
                // or a device is absent, the chained lookups throw, the catch logs it and no write
                // or retry is made.
                Device downLoadDevice = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                Device DownLoadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpDownLoadOFF).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,]{
                    {downLoadDevice.IO_Address, "0"},//把10010 复归
                    {DownLoadComplete.IO_Address, "0"},//下载复归
                });

                // 开启线程 判断复归没有返回时 继续发送
                using (Task t = new Task(new Action(() =>
                {
                    // Polls the confirmation flag every 100 ms: i runs 0 to 29 (29 × 100 = 2900 <
                    // 3000, 30 × 100 is not), so at most 30 checks and about 3 s of waiting.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //判断返回信号
                        if (isDownLoadOFF)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                    }
                })))
                {
                    t.Start();
                    // Wait blocks the calling thread until the poll returns, so this method does
                    // not go on before confirmation or the 3 s limit.
                    t.Wait();
                }

                // When unconfirmed, the whole method runs again on a BackgroundWorker thread,
                // which clears the flag, rewrites both addresses and waits again; this repeats
                // with no attempt limit until a confirmation is seen or an exception is logged.
                if (!isDownLoadOFF)
                {
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            WriteFpDownLoadOFF();
                        });

                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                        {
                            bw.Dispose();
                        });

                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }
        /// <summary>
        /// 下载复归事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpDownLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Setting isDownLoadOFF ends the polling loop in WriteFpDownLoadOFF and stops further
            // retries; it is set before logging, so a logging failure still leaves it set.
            try
            {
                //重置信号
                isDownLoadOFF = true;

                // Each returned value is passed through Convert16To10 before it is logged with the
                // station name and address.
                arrLog = new ArrayList();
                foreach (var item in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + item + " OFF 返回值 " + Function.GetIns().Convert16To10(pointValue[item]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleReadme);
                // The step entry reuses arrLog, so it contains the per-point lines already written
                // to the readme log as well as this message.
                arrLog.Add("配方下载确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 下次运行信号
        /// </summary>
        protected void WriteNextFlag(int Batch = 0)
        {
            try
            {
                // Cleared before writing so that only the confirmation of this write, through
                // FpNextFlag_WriteMixedDataComplete, can end the wait below.
                isNextFlag = false;

                // Three addresses from the "OtherParametersSetting" group: the flag receives
                // meteringControl as an integer and both Batch and TargetBatch receive the same
                // Batch argument, each converted by Convert10To16 with width 4; Batch is 0 when
                // the caller omits it.
                Device setFlag = deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "NextMeasurementFlag").FirstOrDefault();
                Device setBatch = deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Batch").FirstOrDefault();
                Device setTargetBatch = deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "TargetBatch").FirstOrDefault();

                ((FatekProtocolYH)FpNextFlag).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,]{
                    {setFlag.IO_Address, Function.GetIns().Convert10To16(Convert.ToInt32(meteringControl), 4)},
                    {setBatch.IO_Address, Function.GetIns().Convert10To16(Batch, 4)},
                    {setTargetBatch.IO_Address, Function.GetIns().Convert10To16(Batch, 4)}
                });

                // 开启线程 判断复归没有返回时 继续发送
                using (Task t = new Task(new Action(() =>
                {
                    // Same wait as the other handshake writes: up to 30 checks 100 ms apart, about
                    // 3 s, before falling through to the retry.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //判断返回信号
                        if (isNextFlag)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                    }
                })))
                {
                    t.Start();
                    t.Wait();
                }

                // A retry resends with the same Batch, so an unconfirmed first attempt writes the
                // caller's value to both Batch and TargetBatch again.
                if (!isNextFlag)
                {
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            WriteNextFlag(Batch);
                        });

                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                        {
                            bw.Dispose();
                        });

                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        private void FpNextFlag_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Confirms the next-flag write and then, when H_UpLoad is set, asks it to turn its
            // request off, so that reset follows the next-measurement write.
            try
            {
                //重置信号
                isNextFlag = true;

                arrLog = new ArrayList();
                arrLog.Add("获取上传资料确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);
                //把信号复归发给PLC
                if (H_UpLoad != null)
                {
                    H_UpLoad.GetRequestOFF();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// Series-write completions for FpNextFlag are ignored; only the mixed-write handler above
        /// sets isNextFlag.
        /// </summary>
        private void FpNextFlag_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {

        }

        /// <summary>
        /// 上传回应, 开启上传信号, PLC获取所有数据
        /// </summary>
        private void H_UpLoad_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                // Moves H_UpLoad to its receive-ON step; nothing happens while H_UpLoad is unset.
                if (H_UpLoad != null)
                {
                    H_UpLoad.ReceiveONAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }
        /// <summary>
        /// 数值获取完成 -> 发送请求数据完成
        /// </summary>
        private void H_UpLoad_ReceiveActionStart(object ActionEventArgs)
        {
            // Weighing data is read here when H_UpLoad starts its receive step;
            // FpUpLoadON_WriteMixedDataComplete also calls GetWeighingData on its own path.
            try
            {
                //获取称量信息
                GetWeighingData();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// Unlike the other handlers this one has no try/catch, so an exception from
        /// ReceiveOFFAction reaches whatever raised the event.
        /// </summary>
        private void H_UpLoad_RequestActionComplete(object ActionEventArgs)
        {
            //1.发送请求数据完成
            if (H_UpLoad != null)
            {
                H_UpLoad.ReceiveOFFAction();
            }
        }

        //复归信号处理结束
        private void H_UpLoad_ReceiveActionComplete(object ActionEventArgs)
        {
            // The receive completion takes no further action; the body is empty inside the usual
            // logging catch.
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 上传PLC信息数据改变
        /// </summary>
        private void RMMUploadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                // Every changed PLC upload signal is added to the log list before any decision is
                // made.
                arrLog = new ArrayList();
                arrLog.Add("PLC上传资料有改变");
                foreach (var item in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + item + " " + DeviceValue[item]);
                }
                // Counts pairs whose value is exactly the string "1"; the upload starts only when
                // that count equals the dictionary size, e.g. {"1","1"} passes but {"1","0"} does
                // not. An empty dictionary also passes, since 0 equals 0.
                var result = DeviceValue.Where(pair => DeviceValue[pair.Key] == "1");
                if (result.Count() == DeviceValue.Count)//当PLC所有确认上传信号变为ON时,插入总仓数据到上位机缓存
                {
                    // In manual running mode the method returns here, so neither the upload signal
                    // nor the readme log below is written.
                    if(runningType == RunningType.Manual)
                        return;
                    arrLog.Add("上传信号 ON ");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);

                    //开启上传信号为ON
                    WriteFpUpLoadON();
                }
                // Written for every change not cut off by manual mode; when the upload started,
                // the same list already went to the step log.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleReadme);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 上传信号 ON  
        /// </summary>
        private void WriteFpUpLoadON()
        {
            // Same confirm-and-retry pattern as WriteFpDownLoadOFF, but INUpLoad and
            // UpLoadComplete are set to "1"; isFpUpLoadON is cleared here and raised only by
            // FpUpLoadON_WriteMixedDataComplete.
            try
            {
                //重置信号
                isFpUpLoadON = false;

                Device uploadFlag = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                Device uploadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();

                ((FatekProtocolYH)FpUpLoadON).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,]{
                    {uploadFlag.IO_Address, "1"},//开启上传信号为ON
                    {uploadComplete.IO_Address, "1"},//开启上传完成为ON
                });

                // 开启线程 判断复归没有返回时 继续发送
                using (Task t = new Task(new Action(() =>
                {
                    // Up to 30 checks 100 ms apart, about 3 s, before the method reruns itself on
                    // a BackgroundWorker.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //判断返回信号
                        if (isFpUpLoadON)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                    }
                })))
                {
                    t.Start();
                    t.Wait();
                }

                if (!isFpUpLoadON)
                {
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            WriteFpUpLoadON();
                        });

                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                        {
                            bw.Dispose();
                        });

                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 批量写数据完成
        /// 上传信号 ON完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpUpLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The flag is set first so the waiting WriteFpUpLoadON stops, then GetWeighingData
            // runs before logging; an exception from GetWeighingData skips the logging but leaves
            // the flag set.
            try
            {
                //重置信号
                isFpUpLoadON = true;

                //已经获取数据
                GetWeighingData();

                arrLog = new ArrayList();
                foreach (var item in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + item + "  ON 返回值   " + Function.GetIns().Convert16To10(pointValue[item]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleReadme);
                // As in the download handlers, the step entry also carries the returned values
                // already in arrLog.
                arrLog.Add("开始获取上传资料");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 数据上传开始执行
        /// </summary>
        private void UploadDeviceRun()
        {
            try
            {
                // Only runs when RNUploadDevice is set; the step is logged before DeviceAction so
                // the log shows the attempt even if the action throws.
                if (RNUploadDevice != null)
                {
                    //开始执行任务
                    arrLog = new ArrayList();
                    arrLog.Add("数据上传PLC 交握OFF");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);

                    RNUploadDevice.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 上传OFF处理
        /// </summary>
        private void RNUploadDevice_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                // Logs the step, then makes the upload reset write, which can block this thread
                // for about 3 s per attempt.
                arrLog = new ArrayList();
                arrLog.Add("数据上传 PLC 交握OFF Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);

                //把信号复归发给PLC
                WriteFpUpLoadOFF();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

        /// <summary>
        /// 上传复归
        /// </summary>
        private void WriteFpUpLoadOFF()
        {
            // Cleared first so that a confirmation from an earlier attempt cannot end this wait at
            // once.
            try
            {
                //重置信号
                isFpUpLoadOFF = false;

                // The reset also rewrites NextMeasurementFlag with the current meteringControl, so
                // three addresses go in one mixed write; the lookups span two groups and throw
                // into the catch, with no retry, if either group or device is missing.
                Device nextFlag = deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "NextMeasurementFlag").FirstOrDefault();
                Device uploadFlag = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                Device uploadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpUpLoadOFF).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,]{
                    {nextFlag.IO_Address, Function.GetIns().Convert10To16(Convert.ToInt32(meteringControl), 4)},
                    {uploadFlag.IO_Address, "0"},//开启上传信号为OFF
                    {uploadComplete.IO_Address, "0"},//开启上传完成为OFF
                });

                // 开启线程 判断复归没有返回时 继续发送
                using (Task t = new Task(new Action(() =>
                {
                    // Same 3 s poll; on timeout the retry below repeats all three writes,
                    // including the flag value read again from meteringControl.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //判断返回信号
                        if (isFpUpLoadOFF)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                    }
                })))
                {
                    t.Start();
                    t.Wait();
                }

                if (!isFpUpLoadOFF)
                {
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            WriteFpUpLoadOFF();
                        });

                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                        {
                            bw.Dispose();
                        });

                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }
        /// <summary>
        /// 批量写数据完成
        /// 上传信号 OFF 完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpUpLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Ends the WriteFpUpLoadOFF wait and its retries; the returned values are then logged
            // after Convert16To10.
            try
            {
                //重置信号
                isFpUpLoadOFF = true;

                arrLog = new ArrayList();
                foreach (var item in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + item + "  OFF 返回值   " + Function.GetIns().Convert16To10(pointValue[item]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleReadme);
                arrLog.Add("获取上传资料确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }

    }
}
