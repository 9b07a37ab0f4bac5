/*
 * Handles the reset, auto/manual and recipe-download handshakes between this weighing station and
 * its PLC, and turns recipe values into PLC write values. Each PLC write follows one pattern:
 * clear a shared flag, send the write, poll the flag every 100 ms for about 3 s, and rerun the
 * same write on a BackgroundWorker if no completion handler has set the flag. A PC reset first
 * logs the queued work orders, then zeroes the SystemReset points. Its completion reloads devices,
 * rebuilds the queue and requests a device restart, whose completion returns the state machine to
 * IDLE. A download starts only when every handshake point reads "1" outside manual mode.
 */
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using UserAuthority.Common;
using System.ComponentModel;
using DeviceService;
using AutoScale.Business.Common.Device;
using UserAuthority;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// Interaction logic for MicroScale_2412.xaml
    /// </summary>
    public partial class MicroScale_2412 : UserControl
    {
        /// <summary>
        /// PC Reset
        /// </summary>
        public void PCRest()
        {
            // While the state machine is in Error the reset is refused outright, so nothing is
            // logged and no PLC write is made.
            if (RunningState == StateMachine.Error) return;//报警中无法操作复归

            arrLog = new ArrayList();
            arrLog.Add("PC 点击 复归信号");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);

            // The work orders are logged before the reset is sent: its confirmation rebuilds the
            // queue.
            try
            {
                // Logging happens only when the last queued entry has a work order. On an empty
                // queue ElementAt throws, the catch below logs it, and the reset still runs.
                if (!string.IsNullOrEmpty(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count-1).WorkOrderNo))
                {
                    List<OperationLog> operationLogs = new List<OperationLog>();
                    OperationLog operationLogNew;
                    // One header record is shared by every detail entry and written once with
                    // them. Its OperatingObject is overwritten for each new work order, so it ends
                    // up holding the last new order seen.
                    OperationLog operationlogRD = new OperationLog()
                    {
                        Operator = global::UserAuthority.Common.Mtd.UserName,
                        OperatingForm = "W1192",
                        OperatingType = "W1076",
                        OperatingTime = DateTime.Now
                    };
                    foreach (ScaleSchedulingNotify ssn in qScaleSchedulingModels)
                    {
                        // Entries whose work order is "0" or empty are skipped, so idle queue
                        // slots add no log lines.
                        if (ssn.WorkOrderNo != "0" && ssn.WorkOrderNo != "")
                        {
                            // A repeat is detected through the W0084 entry, whose NewValue holds
                            // the work order. The update below selects by OperatingObject, which
                            // only the W0101 batch entry carries, so only the batch entry is
                            // adjusted.
                            if (operationLogs.Count > 0 && operationLogs.Exists(e => e.NewValue == ssn.WorkOrderNo))
                            {
                                operationLogs.Where(w => w.OperatingObject == ssn.WorkOrderNo).ToList().ForEach(f =>
                            {
                                // OldValve takes the smaller and NewValue the larger of the stored
                                // value and this entry's CurrentBatch. For example, stored "5" and
                                // CurrentBatch 3 give OldValve "3" and NewValue "5". Equal values
                                // put the same number in both.
                                f.OldValve = int.Parse(f.NewValue) < ssn.CurrentBatch ? f.NewValue : ssn.CurrentBatch.ToString();
                                f.NewValue = int.Parse(f.NewValue) > ssn.CurrentBatch ? f.NewValue : ssn.CurrentBatch.ToString();
                            });
                            }
                            else
                            {
                                // The first time an order appears, two detail entries are added:
                                // one holding the order number and one keyed by the order holding
                                // its Batch. The first sighting records Batch, not CurrentBatch.
                                operationlogRD.OperatingObject = ssn.WorkOrderNo;
                                operationLogNew = new OperationLog();
                                operationLogNew.Field = "W0084";
                                operationLogNew.NewValue = ssn.WorkOrderNo;
                                operationLogs.Add(operationLogNew);
                                operationLogNew = new OperationLog();
                                operationLogNew.OperatingObject = ssn.WorkOrderNo;
                                operationLogNew.Field = "W0101";
                                operationLogNew.NewValue = ssn.Batch.ToString();
                                operationLogs.Add(operationLogNew);
                            }
                        }
                    }
                    // All detail entries and the shared header are saved in a single call.
                    new B_OperationLog().AddOperationLogs(operationLogs, operationlogRD);
                }
            }
            catch (Exception ex)
            {
                // A logging failure is only recorded; control still falls through to the reset
                // below.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
            // The reset write is sent whether or not the work-order logging succeeded or was
            // skipped.
            SystemReset();
        }

        /// <summary>
        /// 系统清零动作
        /// </summary>
        private void SystemReset()
        {
            try
            {
                // The flag is cleared before writing, so only a completion that arrives after this
                // write can end the wait below.
                isSystemReset = false;
                // If no group is named "SystemReset", group is null and the next line throws into
                // the catch, so no write is made and no retry is scheduled.
                var group = deviceService.listGroups.Where(g => g.Name == "SystemReset").FirstOrDefault();
                // Each device in the group gets one row of {IO_Address, "0"}, so every point in
                // the group is zeroed in one mixed write.
                string[,] strWriteCommand = new string[group.listDevices.Count, 2];
                for (int i = 0; i < group.listDevices.Count; i++)
                {
                    strWriteCommand[i, 0] = group.listDevices[i].IO_Address;
                    strWriteCommand[i, 1] = "0";
                }

                FpSystemReset.WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.MixedWrite, strWriteCommand);
                // waitMS counts 100 ms ticks. The loop ends when 30 ticks have passed (30 × 100 =
                // 3000) or as soon as the completion handler sets isSystemReset.
                Task t = new Task(() =>
                {
                    int waitMS = 0;//记数器
                    while (waitMS * 100 < 3000)
                    {
                        if (isSystemReset)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        waitMS++;
                    }
                });
                t.Start();
                // Wait blocks the calling thread for up to about 3 s, so callers on the UI thread
                // freeze for that long when no confirmation comes.
                t.Wait();
                // Without confirmation, the whole method reruns on a worker thread. There is no
                // retry count, so it repeats every ~3 s until a completion sets the flag.
                if (isSystemReset == false)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            SystemReset();
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                }
                else
                    return;//写入成功之后退出
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }

        }
        //系统清零
        private void FpSystemReset_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {

            try
            {
                // Setting this flag is what ends the polling loop in SystemReset and stops further
                // retries.
                isSystemReset = true;
                //填入重载数据
                LoadDeviceXml.InitDevice();
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;
                // Unlike RestFunction, this path also clears the current work order shown in the
                // real-time values.
                RealTimeValue_2412.CurrentWorkOrderNo = "";
                UpdateQueue();
                // The restart is requested last, so the device restarts only after local state has
                // been reset.
                ResetRun();
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        /// <summary>
        /// 设备重新启动
        /// </summary>
        private void ResetRun()
        {
            try
            {
                // When MNReset is null no restart is requested, and this path does not return
                // MState to IDLE.
                if (MNReset != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("设备重启讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);

                    MNReset.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        private void MNReset_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("设备重启Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);
                // MState is changed through btnStart's dispatcher so it runs on the UI thread.
                // Invoke blocks this handler until the change is done.
                btnStart.Dispatcher.Invoke(new Action(delegate
                {
                    MState = StateMachine.IDLE;
                }));
               

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        private void RMPLCAuto_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                // Only a rising "1" acts. A "0" is ignored, so leaving auto does not change the
                // mode here; mode flips only when the manual signal turns on.
                if (PointValue == "1")
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PLC 自动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);
                    showButton(1);
                    runningType = RunningType.AUTO;
                    // The mode is kept in two places, runningType and the auto/manual notify
                    // model, and both handlers set both.
                    RealTimeValue_2412.AutoManualNotify.AutoModel = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        private void RMPLCManual_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                if (PointValue == "1")
                {
                    // Manual mode makes RMMDownloadSignal_Handshake_DeviceChange ignore download
                    // requests.
                    runningType = RunningType.Manual;
                    RealTimeValue_2412.AutoManualNotify.AutoModel = false;
                    showButton(2);
                    arrLog = new ArrayList();
                    arrLog.Add("PLC 手动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        private void AutoManualWrite(string[] strValue)
        {
            try
            {
                // Same flag-poll-retry pattern as SystemReset, here confirmed through
                // FpAutoManual_WriteSeriesDataComplete.
                isAutoManual = false;
                var group = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault();
                var device = group.listDevices.Where(d => d.Title == "Auto").FirstOrDefault();
                // strValue is written as a series starting at the address of the "Auto" device in
                // the "Interaction" group. A missing group or device throws into the outer catch,
                // and no retry follows.
                FpAutoManual.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, device.IO_Address, strValue);
                Task t = new Task(() =>
                {
                    int waitMS = 0;//记数器
                    while (waitMS * 100 < 3000)
                    {
                        if (isAutoManual)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        waitMS++;
                    }
                });
                t.Start();
                t.Wait();
                // A retry passes the same strValue again, so the values sent stay unchanged across
                // attempts.
                if (isAutoManual == false)
                {
                    try
                    {
                        using (BackgroundWorker bgw = new BackgroundWorker())
                        {
                            bgw.DoWork += (send, args) =>
                            {
                                AutoManualWrite(strValue);
                            };
                            bgw.RunWorkerCompleted += (send, args) =>
                            {
                                bgw.Dispose();
                            };
                            bgw.RunWorkerAsync();
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
                    }
                }
                else
                    return;//写入成功之后退出
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }

        }

        private void FpAutoManual_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The only job of this handler is to end AutoManualWrite's wait loop and stop its
            // retries.
            isAutoManual = true;
        }

        #region 复位 
        private void RMPLCRest_DeviceChange(string PointAddress, string PointValue)
        {
        }

        private void PLCRestFunction()//PLC复归
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PLC 启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);
                // The three OFF writes start as separate tasks that are not awaited. They run
                // alongside the local reload below, and their order relative to it is not fixed.
                Task t1 = new Task(() => { WriteFpDownLoadOFF(); });
                t1.Start();
                Task t2 = new Task(() => { WriteFpUpLoadOFF(); });
                t2.Start();
                Task t3 = new Task(() => { WriteSysteReady("0"); });
                t3.Start();
                LoadDeviceXml.InitDevice();
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;
                UpdateQueue();
                btnStart.Dispatcher.Invoke(new Action(delegate
                {
                    // This PLC-started path sets IDLE right after the reload, without waiting for
                    // the three writes to finish.
                    MState = StateMachine.IDLE;
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        /// <summary>
        /// Same reload as PLCRestFunction but without the IDLE change. On the PC path, IDLE is set
        /// only once the PCRest OFF write is confirmed.
        /// </summary>
        private void RestFunction()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC  启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);

                Task t1 = new Task(() => { WriteFpDownLoadOFF(); });
                t1.Start();
                Task t2 = new Task(() => { WriteFpUpLoadOFF(); });
                t2.Start();
                Task t3 = new Task(() => { WriteSysteReady("0"); });
                t3.Start();
                LoadDeviceXml.InitDevice();
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;
                UpdateQueue();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }        

        /// <summary>
        /// PC 写入 复归信号 ON
        /// </summary>
        private void FpPCRestON()
        {
            try
            {
                // RestON is cleared before writing "1" to the PCRest point of the "Interaction"
                // group, then polled the same way as the other writes.
                RestON = false;
                // 设置成 ON
                var group = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault();
                var device = group.listDevices.Where(t => t.Title == "PCRest").FirstOrDefault();
                FpPCRest.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, device.IO_Address, new string[] { "1" });
                Task t1 = new Task(() =>
                {
                    int waitMS = 0;//记数器
                    while (waitMS * 100 < 3000)
                    {
                        if (RestON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        waitMS++;
                    }
                });
                t1.Start();
                t1.Wait();
                // Unconfirmed ON writes are retried on a worker thread until the completion
                // handler sets RestON.
                if (RestON == false)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            FpPCRestON();
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                }
                else
                    return;//写入成功后退出
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        private void FpPCRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // RestON is set first so FpPCRestON's wait loop exits within one 100 ms tick.
                RestON = true;
                arrLog = new ArrayList();
                arrLog.Add("PC 复归信号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);
                // The reload, a 2 s pause and the OFF write run on a worker thread, so this
                // callback returns at once. PCRest stays ON for at least about 2 s after the
                // reload before it is cleared.
                using (BackgroundWorker bgw = new BackgroundWorker())
                {
                    bgw.DoWork += (send, args) =>
                    {
                        RestFunction();
                        Thread.Sleep(2000);
                        PCUnRest();
                    };
                    bgw.RunWorkerCompleted += (send, args) =>
                    {
                        bgw.Dispose();
                    };
                    bgw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        /// <summary>
        /// PC 写入 复归信号 OFF
        /// </summary>
        private void PCUnRest()
        {
            try
            {
                // RestOFF is cleared before writing "0" to the same PCRest address used by
                // FpPCRestON.
                RestOFF = false;
                // 设置成 OFF
                var group = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault();
                var device = group.listDevices.Where(t => t.Title == "PCRest").FirstOrDefault();
                FpPCUnRest.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, device.IO_Address, new string[] { "0" });
                Task t1 = new Task(() =>
                {
                    int waitMS = 0;//记数器
                    while (waitMS * 100 < 3000)
                    {
                        if (RestOFF)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        waitMS++;
                    }
                });
                t1.Start();
                t1.Wait();
                // Unconfirmed OFF writes are retried until the completion handler sets RestOFF.
                if (RestOFF == false)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            PCUnRest();
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                }
                else
                    return;//写入成功后退出
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        private void FpPCUnRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 复归信号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);
                // RestOFF is set after logging, so PCUnRest's loop notices it on its next 100 ms
                // check.
                RestOFF = true;
                // This is where the PC reset sequence ends: the state returns to IDLE only after
                // PCRest reads OFF.
                btnStart.Dispatcher.Invoke(new Action(delegate
                {
                    MState = StateMachine.IDLE;
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }
        #endregion 复归

        #region 下载配方
        private void RMMDownloadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                arrLog = new System.Collections.ArrayList();
                // Every reported handshake point is logged raw with the station name before any
                // decision is made.
                foreach (string s in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + s + " " + DeviceValue[s]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.原始数据日志);
                // Counts the points whose value is "1". For {A:"1", B:"0"} the count 1 differs
                // from 2 and nothing starts. An empty dictionary gives 0 == 0 and passes.
                var i = DeviceValue.Where(pair => DeviceValue[pair.Key] == "1");
                if (i.Count() == DeviceValue.Count)
                {
                    // In manual mode the request is logged above but no download starts.
                    if (runningType == RunningType.Manual) return;
                    arrLog = new ArrayList();
                    arrLog.Add("开始下载配方");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);
                    // WriteFpDownLoadON waits up to ~3 s, so RUNNING is set only after its first
                    // attempt is confirmed or its retry is scheduled.
                    WriteFpDownLoadON();
                    btnStart.Dispatcher.Invoke(new Action(delegate
                    {
                        MState = StateMachine.RUNNING;
                    }));
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        private void WriteFpDownLoadON()
        {
            try
            {
                // isDownLoadON is cleared so only this write's completion ends the wait below.
                isDownLoadON = false;
                var group = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault();
                var downLoadDevice = group.listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                var downLoadCompleteDevice = group.listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                // INDownLoad and DownLoadComplete are both set to "1" in one mixed write. If
                // either device is missing, building the array throws into the catch.
                FpDownLoadON.WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.MixedWrite, new string[,] { { downLoadDevice.IO_Address, "1" }, { downLoadCompleteDevice.IO_Address, "1" } });

                Task t1 = new Task(() =>
                {
                    int waitMS = 0;//记数器
                    while (waitMS * 100 < 3000)
                    {
                        if (isDownLoadON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        waitMS++;
                    }
                });
                t1.Start();
                t1.Wait();
                // Unconfirmed writes rerun the whole method on a worker thread until the
                // completion handler sets isDownLoadON.
                if (isDownLoadON == false)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            WriteFpDownLoadON();
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                }
                else
                    return;//写入成功后退出
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }

        private void FpDownLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set before the recipe is written, so the poll in WriteFpDownLoadON
                // stops even if WriteFormulaDetail is slow or throws.
                isDownLoadON = true;
                // The recipe detail is written only after the PLC confirms the download-ON points,
                // and before the returned values are logged.
                WriteFormulaDetail();
                arrLog = new System.Collections.ArrayList();
                foreach (string s in pointValue.Keys)
                {
                    // Returned point values are logged after conversion through Convert16To10.
                    arrLog.Add(StationName + "  " + s + "  ON 返回值   " + Function.GetIns().Convert16To10(pointValue[s]));
                }

                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.原始数据日志);

                // arrLog is not renewed here, so the second log entry repeats the point lines
                // followed by this message.
                arrLog.Add("开始下载配方信号 ON ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.数值工号回路动作);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.错误日志);
            }
        }
        #endregion 下载配方

        /// <summary>
        /// 将InList配方内容组装为PLC指令
        /// </summary>
        private string GetSetValue(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            // Scale factor: MeterDigits 3 gives 1000, any other value gives 10000. For example,
            // SetValue 1.2345 × 1000 = 1234.5, floored to 1234.
            int i = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;

            // A null list yields "1", while a list with no matching channel yields "0". The other
            // getters return "0" in both cases.
            if (pListFormulaMdl == null) return "1";
            string strWriteCmdVal = "1";
            foreach (FormulaModel formulamodel in pListFormulaMdl)
            {
                // A formula matches when ChannelNo_Sort equals pChannelNo as text, or when
                // ChannelNo equals "NO." plus a two-digit number. Channel "3" matches "NO.03".
                // int.Parse runs only if the first test fails, and then throws on non-numeric
                // input.
                if (formulamodel.ChannelNo_Sort.ToString() == pChannelNo || formulamodel.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {
                    // Flooring drops digits beyond the scale. The floored number is parsed back to
                    // int and passed to Convert10To16 with 8, whose string result is returned.
                    string strWriteCmdVal2 = Math.Floor(formulamodel.SetValue * i).ToString();
                    strWriteCmdVal = Function.GetIns().Convert10To16(int.Parse(strWriteCmdVal2), 8).ToString();

                    // Only the first matching formula counts; later entries for the same channel
                    // are ignored.
                    return strWriteCmdVal;
                }
            }

            return "0";
        }

        /// <summary>
        /// 将InList配方内容组装为PLC指令
        /// </summary>
        private string GetSpeed2(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            int i = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;

            // Same matching and scaling as GetSetValue, applied to Speed2, but a null list gives
            // "0".
            if (pListFormulaMdl == null) return "0";

            string strWriteCmdVal = "0";
            foreach (FormulaModel formulamodel in pListFormulaMdl)
            {

                if (formulamodel.ChannelNo_Sort.ToString() == pChannelNo || formulamodel.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {

                    // With MeterDigits other than 3, Speed2 0.5 becomes Floor(0.5 × 10000) = 5000
                    // before conversion.
                    string strWriteCmdVal2 = Math.Floor(formulamodel.Speed2 * i).ToString();

                    strWriteCmdVal = Function.GetIns().Convert10To16(int.Parse(strWriteCmdVal2), 8).ToString();
                    return strWriteCmdVal;
                }
            }

            return "0";
        }

        /// <summary>
        /// 将InList配方内容组装为PLC指令
        /// </summary>
        private string GetSpeed3(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            // Same flow for Speed3: scale, floor, convert, and return the first match, or "0".
            int i = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;

            if (pListFormulaMdl == null) return "0";

            string strWriteCmdVal = "0";
            foreach (FormulaModel formulamodel in pListFormulaMdl)
            {
                if (formulamodel.ChannelNo_Sort.ToString() == pChannelNo || formulamodel.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {
                    // The int.Parse of the floored text fails for results outside the int range,
                    // and the exception propagates to the caller.
                    string strWriteCmdVal2 = Math.Floor(formulamodel.Speed3 * i).ToString();

                    strWriteCmdVal = Function.GetIns().Convert10To16(int.Parse(strWriteCmdVal2), 8).ToString();
                    return strWriteCmdVal;

                }
            }

            return "0";
        }

        /// <summary>
        /// 将InList配方内容组装为PLC指令
        /// </summary>
        private string GetInch(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            // Same flow applied to Inch. A channel with no formula entry yields "0".
            int i = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;

            if (pListFormulaMdl == null) return "0";
            string strWriteCmdVal = "0";
            foreach (FormulaModel formulamodel in pListFormulaMdl)
            {
                if (formulamodel.ChannelNo_Sort.ToString() == pChannelNo || formulamodel.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {
                    // For example, Inch 0.01 with MeterDigits 3 gives Floor(10.0) = 10 before
                    // conversion.
                    string strWriteCmdVal2 = Math.Floor(formulamodel.Inch * i).ToString();

                    strWriteCmdVal = Function.GetIns().Convert10To16(int.Parse(strWriteCmdVal2), 8).ToString();
                    return strWriteCmdVal;
                }
            }

            return "0";
        }

        /// <summary>
        /// 将InList配方内容组装为PLC指令
        /// </summary>
        private string GetDrop(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            // Same flow applied to Drop, the last of the per-channel values built from the recipe
            // list.
            int i = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;

            if (pListFormulaMdl == null) return "0";

            string strWriteCmdVal = "0";
            foreach (FormulaModel formulamodel in pListFormulaMdl)
            {

                // The channel test is the same as in the other getters, so a channel listed under
                // either number form is found.
                if (formulamodel.ChannelNo_Sort.ToString() == pChannelNo || formulamodel.ChannelNo == "NO."+int.Parse(pChannelNo).ToString("00"))
                {
                    // Drop is scaled and floored the same way. For example, Drop 0.0025 with
                    // MeterDigits 3 gives Floor(2.5) = 2.
                    string strWriteCmdVal2 = Math.Floor(formulamodel.Drop * i).ToString();

                    strWriteCmdVal = Function.GetIns().Convert10To16(int.Parse(strWriteCmdVal2), 8).ToString();
                    return strWriteCmdVal;
                }
            }

            return "0";
        }

    }
}
