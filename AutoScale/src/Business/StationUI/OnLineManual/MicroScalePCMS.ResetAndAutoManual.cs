/*
 * Runs the station's reset, auto/manual and recipe-download handshakes with the PLC through
 * FatekProtocolYH writers, and moves MState in response. Each write method here follows the same
 * pattern: clear a shared flag, send the write, poll the flag every 100 ms for up to 3 s, and on
 * timeout start the same method again on a BackgroundWorker; the matching write-complete handler
 * sets the flag and carries out the next step. A PC reset runs PCRest, SystemReset,
 * FpSystemReset_WriteMixedDataComplete (rebuild devices, work orders and queue), ResetRun, then
 * MNReset_DeviceActionComplete, which returns MState to IDLE. The PCRest pulse (FpPCRestON,
 * RestFunction, PCUnRest) and the download path (handshake, WriteFpDownLoadON, WriteFormulaDetail)
 * chain the same way. Device addresses are found by group name and device title in
 * deviceService.listGroups.
 */
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using Common;
using DataBackupRestore;
using DBDataClear;
using DeviceService;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using UserAuthority;
using static Common.Log;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScalePCMS.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScalePCMS : UserControl
    {
        /// <summary>
        /// 启动成功信号
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void MNStartup_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("设备启动Complete");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);

                // Dispatcher.Invoke runs the assignment synchronously on the thread that owns
                // btnStart, so MState changes on the UI thread even though this handler is a
                // device callback.
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.RUNNING;
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }

        #region PC复归 Start

        /// <summary>
        /// PC 复归
        /// </summary>
        public void PCRest()
        {
            // A PC reset is ignored while RunningState is Error; in every other state the work
            // orders are logged and the reset is sent.
            if (RunningState != StateMachine.Error)
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 点击 复归信号");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);

                // The work orders are logged before the reset is sent: its confirmation clears the
                // current work order and rebuilds the queue.
                #region 记录日志
                try
                {
                    // Without a current work order, nothing goes to the operation log; the reset is
                    // still sent.
                    if (!string.IsNullOrEmpty(RealTimeValue.CurrentWorkOrderNo))
                    {
                        List<OperationLog> listOperationLogs = new List<OperationLog>();
                        OperationLog operationLog;

                        // baseoperation carries the operator, form, type and time shared by every
                        // entry. Its OperatingObject is overwritten for each newly seen work
                        // order, so it holds the last distinct one when it is passed to
                        // AddOperationLogs.
                        OperationLog baseoperation = new OperationLog()
                        {
                            Operator = UserAuthority.Common.Mtd.UserName,
                            OperatingForm = "W1192",
                            OperatingType = "W1076",
                            OperatingTime = DateTime.Now
                        };
                        // Entries whose work order is "0" or empty are skipped. The first entry
                        // for a work order adds two logs: one whose NewValue is the work order
                        // number, and one for the batch with OperatingObject set to that order.
                        foreach (ScaleSchedulingNotify sm in qScaleSchedulingModels)
                        {
                            if (sm.WorkOrderNo != "0" && sm.WorkOrderNo != "")
                            {
                                ////当newValue存在时，即存在正在投料的same WorkOrderNo时，以上次投的记录为参考，（进行）对该WorkOrderNo 中的BatchNO进行oldValue和NewValue修改
                                if (listOperationLogs.Count > 0 && listOperationLogs.Exists(w => w.NewValue == (sm.WorkOrderNo)))
                                {
                                    // Only the batch entry has OperatingObject set to the work
                                    // order, so only it is updated here. Its OldValve becomes the
                                    // smaller and its NewValue the larger of the stored value and
                                    // CurrentBatch: stored "5" with CurrentBatch 3 gives OldValve
                                    // "3", NewValue "5"; stored "5" with CurrentBatch 8 gives
                                    // OldValve "5", NewValue "8".
                                    listOperationLogs.Where(w => w.OperatingObject == sm.WorkOrderNo).ToList()
                                        .ForEach(s =>
                                        {
                                            s.OldValve = (int.Parse(s.NewValue) < sm.CurrentBatch) ? s.NewValue : (sm.CurrentBatch).ToString();
                                            s.NewValue = (int.Parse(s.NewValue) > sm.CurrentBatch) ? s.NewValue : (sm.CurrentBatch).ToString();
                                        });
                                }
                                ////否则，生成新的operationLogModel，并添加到List<operationLogModel>
                                else
                                {

                                    baseoperation.OperatingObject = sm.WorkOrderNo;

                                    operationLog = new OperationLog()
                                    {
                                        Field = "W0084",
                                        NewValue = (sm.WorkOrderNo)
                                    };
                                    listOperationLogs.Add(operationLog);

                                    // The batch entry starts from sm.Batch, while later entries
                                    // for the same order are compared using sm.CurrentBatch
                                    // instead.
                                    operationLog = new OperationLog()
                                    {
                                        OperatingObject = sm.WorkOrderNo,
                                        Field = "W0101",
                                        NewValue = (sm.Batch).ToString()
                                    };
                                    listOperationLogs.Add(operationLog);
                                }
                            }
                        }
                        // All entries are saved in one call together with baseoperation. If this
                        // throws, the error is logged and SystemReset below still runs.
                        new B_OperationLog().AddOperationLogs(listOperationLogs, baseoperation);
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
                }
                #endregion

                // SystemReset blocks until the controller confirms, or for 3 s before it hands off
                // a retry.
                SystemReset();
            }
        }
        /// <summary>
        /// 系统复归
        /// </summary>
        private void SystemReset()
        {
            try
            {
                // The flag is cleared before the write, so a confirmation left over from an
                // earlier reset cannot end this wait early. FpSystemReset_WriteMixedDataComplete
                // sets it.
                isSystemReset = false;
                // If no group is named "SystemReset", group is null and the next line throws; the
                // exception is logged and no retry is started.
                Group group = deviceService.listGroups.Where(g => g.Name == "SystemReset").FirstOrDefault();
                int totalCount = group.listDevices.Count;
                string[,] arrDeviceAddress = new string[totalCount, 2];
                // Every device in the group gets "0" in a single multi-port write. Row i holds the
                // address in column 0 and the value in column 1.
                for (int i = 0; i < totalCount; i++)
                {
                    arrDeviceAddress[i, 0] = group.listDevices[i].IO_Address;
                    arrDeviceAddress[i, 1] = "0";
                }
                ((FatekProtocolYH)FpSystemReset).WriteMixedData(deviceService.IP,
                                                                Int32.Parse(deviceService.Port), 
                                                                deviceService.StationNo, 
                                                                CommandCode.RandomWrite_MultiPort, arrDeviceAddress);

                // The loop runs i = 0 to 29, checking the flag and then sleeping 100 ms, so the
                // wait ends after about 3 s (30 × 100 ms) or as soon as the flag is set. task.Wait
                // blocks the calling thread for that whole time.
                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isSystemReset)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                // On timeout the whole method, write included, runs again on a BackgroundWorker.
                // That call times out and retries in turn, so the write repeats about every 3 s
                // until it is confirmed. This call returns without waiting for the retry.
                if (!isSystemReset)
                {
                    using (BackgroundWorker bg = new BackgroundWorker())
                    {
                        bg.DoWork += (send, args) =>
                        {
                            SystemReset();
                        };
                        bg.RunWorkerCompleted += (send, args) =>
                        {
                            bg.Dispose();
                        };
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
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpSystemReset_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set first, so the waiting loop in SystemReset ends even if a later
                // step throws.
                isSystemReset = true;

                // After the controller confirms, device data, the reset work orders and the scale
                // queue are rebuilt, listWorkCommandModels is emptied, metering control returns to
                // its default and the current work order is cleared. ResetRun is called last, once
                // this local state has been reset.
                LoadDeviceXml.InitDevice();
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();

                listWorkCommandModels.Clear();

                meteringControl = MeteringControl.MeteringDefault;

                RealTimeValueMS.CurrentWorkOrderNo = "";

                MSReset();
                UpdateQueue();
                

                ResetRun();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// 启动设备重启信号
        /// </summary>
        private void ResetRun()
        {
            try
            {
                // Without an MNReset device action nothing is sent and MState stays as it was,
                // because only MNReset_DeviceActionComplete sets it to IDLE on this path.
                if (MNReset != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("设备重启讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);
                    MNReset.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void MNReset_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                // Runs when the restart action reports completion. It ends the PC reset path by
                // logging and setting MState to IDLE on the UI thread.
                arrLog = new ArrayList();
                arrLog.Add("设备重启Complete");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);

                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.IDLE;
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        #endregion PC复归 End

        #region 自动、手动 Start

        private void RMPLCAuto_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                // Only "1" is acted on; any other value leaves the mode as it is. The PLC auto
                // signal shows button set 1, sets runningType to AUTO and sets AutoModel on the
                // shared notify object.
                if (PointValue == "1")
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PLC 自动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);

                    showButton(1);
                    runningType = RunningType.AUTO;

                    RealTimeValueMS.AutoManualNotify.AutoModel = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }

        }
        private void RMPLCManual_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                // Mirrors the auto handler: on "1" the mode becomes Manual, AutoModel is cleared
                // and button set 2 is shown. Manual mode makes
                // RMMDownloadSignal_Handshake_DeviceChange ignore a download request.
                if (PointValue == "1")
                {
                    runningType = RunningType.Manual;
                    RealTimeValueMS.AutoManualNotify.AutoModel = false;

                    showButton(2);

                    arrLog = new ArrayList();
                    arrLog.Add("PLC 手动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// 自动手动驱动 
        /// </summary>
        /// <param name="strValue"></param>
        private void AutoManualWrite(string[] strValue)
        {
            try
            {
                // Cleared before the write, so only the confirmation for this write, set by
                // FpAutoManual_WriteSeriesDataComplete, ends the 3 s wait below.
                isAutoManual = false;
                // Throws if the "Interaction" group is missing. dAuto is null if there is no "Auto"
                // device, and then the write call throws. Either exception is caught and logged
                // without a retry.
                var dAuto = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Auto").FirstOrDefault();
                ((FatekProtocolYH)FpAutoManual).WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), 
                    deviceService.StationNo, CommandCode.RandomWrite_SinglePort, dAuto.IO_Address, strValue);

                // Uses the same 30 × 100 ms wait as SystemReset. On timeout the same strValue is
                // written again from a BackgroundWorker, and this repeats until the write is
                // confirmed.
                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isAutoManual)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (!isAutoManual)
                {
                    try
                    {
                        using (BackgroundWorker bg = new BackgroundWorker())
                        {
                            bg.DoWork += (send, args) =>
                            {
                                AutoManualWrite(strValue);
                            };
                            bg.RunWorkerCompleted += (send, args) =>
                            {
                                bg.Dispose();
                            };
                            bg.RunWorkerAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }

        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpAutoManual_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Only sets the flag. AutoManualWrite polls it to stop waiting and to skip the retry.
            isAutoManual = true;
        }
        #endregion 自动、手动 End

        /// <summary>
        /// 复位信号
        /// </summary>
        /// <param name="PointAddress"></param>
        /// <param name="PointValue"></param>
        private void RMPLCRest_DeviceChange(string PointAddress, string PointValue)
        {
        }
        /// <summary>
        /// 
        /// </summary>
        private void PLCRestFunction()
        {
            // Performs the same reset steps as RestFunction with a different log text, then sets
            // MState to IDLE on the UI thread.
            try
            {

                arrLog = new ArrayList();
                arrLog.Add("PLC 启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);

                #region
                // The download-OFF, upload-OFF and system-ready "0" writes start on three tasks
                // that are not awaited. The rebuild below therefore runs alongside them and does
                // not wait for their confirmation.
                Task task = new Task(() => WriteFpDownLoadOFF());
                task.Start();
                Task task2 = new Task(() => WriteFpUpLoadOFF());
                task2.Start();

                Task task4 = new Task(() => WriteSysteReady("0"));
                task4.Start();
                #endregion

                LoadDeviceXml.InitDevice();
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();

                listWorkCommandModels.Clear();

                meteringControl = MeteringControl.MeteringDefault;

            
                UpdateQueue();

                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.IDLE;
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void RestFunction()
        {
            // Called from FpPCRest_WriteSeriesDataComplete while the PCRest output is still "1".
            // Unlike PLCRestFunction it does not touch MState, which goes to IDLE only once
            // PCUnRest is confirmed.
            try
            {

                arrLog = new ArrayList();
                arrLog.Add("PC  启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);

                #region
                Task task = new Task(() => WriteFpDownLoadOFF());
                task.Start();
                Task task2 = new Task(() => WriteFpUpLoadOFF());
                task2.Start();

                Task task4 = new Task(() => WriteSysteReady("0"));
                task4.Start();
                #endregion

                // Rebuilds the same state as FpSystemReset_WriteMixedDataComplete, except that the
                // current work order is not cleared here and neither MSReset nor ResetRun is
                // called.
                LoadDeviceXml.InitDevice();
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();

                listWorkCommandModels.Clear();

                meteringControl = MeteringControl.MeteringDefault;

              
                UpdateQueue();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private void FpPCRestON()
        {
            try
            {
                // Starts the PCRest pulse by writing "1" to the Interaction device titled PCRest.
                // It waits up to 3 s for RestON and retries from a BackgroundWorker on timeout. If
                // the group or device is missing, the lookup or write throws and the error is
                // logged, with no retry.
                RestON = false;
                var dPCRest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCRest").FirstOrDefault();
                ((FatekProtocolYH)FpPCRest).WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RandomWrite_SinglePort, dPCRest.IO_Address, new string[] { "1" });

                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (RestON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (!RestON)
                {
                    using (BackgroundWorker bg = new BackgroundWorker())
                    {
                        bg.DoWork += (send, args) =>
                        {
                            FpPCRestON();
                        };
                        bg.RunWorkerCompleted += (send, args) =>
                        {
                            bg.Dispose();
                        };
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
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpPCRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {

                // Setting RestON ends the wait in FpPCRestON.
                RestON = true;
                arrLog = new ArrayList();
                arrLog.Add("PC 复归信号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);

                // The rest of the pulse runs on a BackgroundWorker so this callback returns at
                // once. RestFunction runs, the output stays at "1" for a further 2 s, and then
                // PCUnRest writes "0".
                using (BackgroundWorker bg = new BackgroundWorker())
                {
                    bg.DoWork += (send, args) =>
                    {
                       
                        RestFunction();

                        Thread.Sleep(2000);

                        PCUnRest();
                    };
                    bg.RunWorkerCompleted += (send, args) =>
                    {
                        bg.Dispose();
                    };
                    bg.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private void PCUnRest()
        {
            try
            {
                // Writes "0" to the same address as FpPCRestON, through the separate FpPCUnRest
                // writer. That writer's completion handler sets RestOFF and returns MState to
                // IDLE.
                RestOFF = false;
                var dPCRest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCRest").FirstOrDefault();
                ((FatekProtocolYH)FpPCUnRest).WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), 
                    deviceService.StationNo, CommandCode.RandomWrite_SinglePort, dPCRest.IO_Address, new string[] { "0" });

                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (RestOFF)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (!RestOFF)
                {
                    using (BackgroundWorker bg = new BackgroundWorker())
                    {
                        bg.DoWork += (send, args) =>
                        {
                            PCUnRest();
                        };
                        bg.RunWorkerCompleted += (send, args) =>
                        {
                            bg.Dispose();
                        };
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
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpPCUnRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 复归信号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);
                // RestOFF ends the wait in PCUnRest. MState then goes to IDLE on the UI thread,
                // which closes the PCRest pulse.
                RestOFF = true;
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.IDLE;
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="DeviceValue"></param>
        private void RMMDownloadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                // Every point in the handshake is logged before any check, even in manual mode.
                arrLog = new ArrayList();
                foreach (string key in DeviceValue.Keys)
                {
                    arrLog.Add((StationName + "  " + key + " " + DeviceValue[key]));
                }
                Log.GetIns().WriteReadmeLog(arrLog, LogType.DEVICEACTION);
                // The download starts only when every point reads "1". All returns true for an
                // empty dictionary, so an empty change also passes. In manual mode the method
                // returns here without writing and without changing MState.
                if (DeviceValue.Keys.All(pair => DeviceValue[pair] == "1"))
                {
                    // 当前是 手动模式
                    if (runningType == RunningType.Manual) return;

                    arrLog = new ArrayList();
                    arrLog.Add("开始下载配方");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);
                    // WriteFpDownLoadON blocks for up to 3 s waiting for confirmation before
                    // MState is set to RUNNING. A timeout still leads to RUNNING while the retry
                    // continues in the background.
                    WriteFpDownLoadON();

                    btnStart.Dispatcher.Invoke(new Action(() =>
                    {
                        MState = StateMachine.RUNNING;
                    }));
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private void WriteFpDownLoadON()
        {
            try
            {
                // Sets both INDownLoad and DownLoadComplete to "1" in one multi-port write.
                // isDownLoadON is cleared first so only this write's confirmation ends the wait.
                isDownLoadON = false;
                var dINDownLoad = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                var dDownLoadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();

                string[,] arrValue = new string[,] { { dINDownLoad.IO_Address, "1" }, { dDownLoadComplete.IO_Address, "1" } };
                ((FatekProtocolYH)FpDownLoadON).WriteMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RandomWrite_MultiPort, arrValue);

                // Uses the same 30 × 100 ms wait. On timeout a retry runs from a BackgroundWorker
                // and repeats until FpDownLoadON_WriteMixedDataComplete sets the flag.
                using (Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isDownLoadON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (!isDownLoadON)
                {
                    using (BackgroundWorker bg = new BackgroundWorker())
                    {
                        bg.DoWork += (send, args) =>
                        {
                            WriteFpDownLoadON();
                        };
                        bg.RunWorkerCompleted += (send, args) =>
                        {
                            bg.Dispose();
                        };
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
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpDownLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set before WriteFormulaDetail, so the waiting loop ends even if
                // writing the formula detail throws. In that case the returned point values are
                // not logged.
                isDownLoadON = true;
                WriteFormulaDetail();

                arrLog = new ArrayList();
                // Each returned value is passed through Convert16To10 before it is logged with the
                // station name and point key.
                foreach (string key in pointValue.Keys)
                {
                    arrLog.Add((StationName + "  " + key + "  ON 返回值   " + Function.GetIns().Convert16To10(pointValue[key])));
                }
                Log.GetIns().WriteReadmeLog(arrLog, LogType.DEVICEACTION);

				// The message is appended to the same list, so the second log write also repeats
				// the point lines written just above.
				arrLog.Add("开始下载配方信号 ON ");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.NoticeSCADA_RunOrStop);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.EXCEPTION);
            }
        }
    }
}
