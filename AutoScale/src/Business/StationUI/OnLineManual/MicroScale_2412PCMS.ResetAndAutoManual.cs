/*
 * Handles station reset and the auto/manual hand-off between the PC and a PLC that is written
 * through FatekProtocolYH objects, and builds the per-channel values for a formula download. The
 * PC reset button logs the open work orders and clears every SystemReset point. Its write-complete
 * event then reloads the device configuration, rebuilds the scale queue and restarts the device,
 * and the device's completion sets the state machine to IDLE. A second path turns the PCRest point
 * on, runs the reset steps, waits 2 s, turns the point off and reaches IDLE when that write is
 * confirmed. Each PLC write clears a shared flag and waits up to 3 s for its completion handler to
 * set it; if the flag is still clear, the write retries itself on a BackgroundWorker until it is
 * confirmed.
 */
using AutoScale.BarcodePrint;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common;
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using Common;
using DeviceService;
using DriverServiceEx;
using ICMQTT;
using Newtonsoft.Json;
using PCManualScale;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using static DeviceService.FatekProtocolYH;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScale_2412PCMS.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale_2412PCMS : UserControl
    {
        /// <summary>
        /// 復歸按鈕觸發復歸功能
        /// </summary>
        public void PCRest()
        {
            // A station in the Error state ignores the reset button completely: nothing is logged
            // and no reset is written.
            if (RunningState == StateMachine.Error) return;
            arrLog = new ArrayList();
            arrLog.Add($"PC 点击 复归信号");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 

            // The work orders are logged before the reset is sent: its confirmation rebuilds the
            // queue.
            try
            {
                // Only the last queued entry decides whether any work-order rows are written. An
                // empty queue makes ElementAt throw; the catch below logs it and the reset still
                // goes out.
                if (!string.IsNullOrEmpty(qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo))
                {
                    #region --工单操作日志记录

                    List<OperationLog> lstOrdLogM = new List<OperationLog>();
                    OperationLog operationLog;
                    // OperatorInfo is the single header passed with the whole batch of rows to
                    // AddOperationLogs, and its OperatingObject is overwritten for each new work
                    // order met in the loop.
                    OperationLog OperatorInfo = new OperationLog();
                    OperatorInfo.Operator = UserAuthority.Common.Mtd.UserName;
                    OperatorInfo.OperatingForm = "W1192";
                    OperatorInfo.OperatingType = "W1076";
                    OperatorInfo.OperatingTime = DateTime.Now;
                    foreach (ScaleSchedulingNotify ssn in qScaleSchedulingModels)
                    {
                        // Work orders "0" and empty are skipped, so placeholder queue entries
                        // produce no rows.
                        if (ssn.WorkOrderNo != "0" && ssn.WorkOrderNo != "")
                        {
                            // A work order seen before is found through its W0084 row, whose
                            // NewValue holds the order number itself.
                            if (lstOrdLogM.Count > 0 && lstOrdLogM.Exists(e => e.NewValue == ssn.WorkOrderNo))
                            {
                                // Only W0101 rows have OperatingObject set, so only the batch row
                                // of the repeated order is updated here.
                                lstOrdLogM.Where(w => w.OperatingObject == ssn.WorkOrderNo).ToList().ForEach(f =>
                                {
                                    // OldValve must be computed before the next line overwrites
                                    // NewValue. Together they store the smaller and larger of the
                                    // stored batch and this entry's CurrentBatch: stored "5" with
                                    // CurrentBatch 3 gives "3" and "5", and a later CurrentBatch 7
                                    // then gives "5" and "7". A non-numeric NewValue makes
                                    // int.Parse throw and ends the logging through the catch.
                                    f.OldValve = int.Parse(f.NewValue) < ssn.CurrentBatch ? f.NewValue : ssn.CurrentBatch.ToString();
                                    f.NewValue = int.Parse(f.NewValue) > ssn.CurrentBatch ? f.NewValue : ssn.CurrentBatch.ToString();
                                });
                            }
                            else
                            {
                                // The first entry for an order adds two rows: a W0084 row holding
                                // the order number and a W0101 row holding the batch.
                                OperatorInfo.OperatingObject = ssn.WorkOrderNo;
                                operationLog = new OperationLog();
                                operationLog.Field = "W0084";
                                operationLog.NewValue = ssn.WorkOrderNo;
                                lstOrdLogM.Add(operationLog);


                                operationLog = new OperationLog();
                                operationLog.OperatingObject = ssn.WorkOrderNo;
                                operationLog.Field = "W0101";
                                // The first row records Batch rather than CurrentBatch; any later
                                // entries for the same order are compared against this value.
                                operationLog.NewValue = ssn.Batch.ToString();
                                lstOrdLogM.Add(operationLog);
                            }
                        }
                    }

                    // All rows are written in one call, after the whole queue has been scanned.
                    new B_OperationLog().AddOperationLogs(lstOrdLogM, OperatorInfo);

                    #endregion
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            // This call sits outside the try, so the reset write is sent even when the logging
            // above fails.
            SystemReset();
        }

        private void SystemReset()
        {
            try
            {
                // The flag is cleared before the write, so only this write's completion event can
                // end the wait below.
                isSystemReset = false;
                // FirstOrDefault gives null when no SystemReset group exists. The next line then
                // throws, the catch logs it, and no retry is scheduled.
                Group GP = deviceService.listGroups.Where(g => g.Name == "SystemReset").FirstOrDefault();
                // Each row pairs a device IO address with "0", so every point of the group is
                // written low in one WriteMixedData call.
                string[,] strValues = new string[GP.listDevices.Count, 2];
                for (int i = 0; i < GP.listDevices.Count; i++)
                {
                    strValues[i, 0] = GP.listDevices[i].IO_Address;
                    strValues[i, 1] = "0";
                }
                ((FatekProtocolYH)FpSystemReset).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.OutIn, strValues);

                #region -- 异常机制

                // The loop polls the flag every 100 ms for at most 3000 / 100 = 30 rounds, so the
                // caller blocks for up to about 3 s waiting for
                // FpSystemReset_WriteMixedDataComplete.
                Task T1 = new Task(() =>
                {
                    for (int i = 0; i < 3000 / 100; i++)
                    {
                        if (isSystemReset) break;
                        Thread.Sleep(100);
                    }
                });
                T1.Start();
                T1.Wait();
                // Without a confirmation, the whole method runs again on a BackgroundWorker and
                // clears the flag and rewrites. This repeats about every 3 s until a completion
                // arrives.
                if (!isSystemReset)
                {
                    using (var bW = new System.ComponentModel.BackgroundWorker())
                    {
                        bW.DoWork += (send, args) =>
                        {
                            SystemReset();
                        };
                        bW.RunWorkerCompleted += (send, args) =>
                        {
                            bW.Dispose();
                        };
                        bW.RunWorkerAsync();
                    }
                }
                else return;

                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void FpSystemReset_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {

            try
            {
                // The flag is set first, so the wait loop in SystemReset stops even if a later
                // step here throws.
                isSystemReset = true;
                //重新加载设备配置文件
                LoadDeviceXml.InitDevice();
                // After the configuration reload, the work orders, the channel queue, the pending
                // work commands and the metering state are reset, then MSReset and UpdateQueue
                // run. ResetRun, whose completion sets IDLE, runs last.
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;
                MSReset();
                UpdateQueue();
                ResetRun();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void ResetRun()
        {
            try
            {
                // When no MNReset device exists, the reset ends here and this path never sets
                // MState to IDLE.
                if (MNReset != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add($"设备重启讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 
                    // The result comes back through MNReset_DeviceActionComplete.
                    MNReset.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void MNReset_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"设备重启Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 
                // The event may arrive off the UI thread. Invoke runs the MState change on
                // btnStart's dispatcher and blocks until it is done.
                btnStart.Dispatcher.Invoke(
                     new Action(() =>
                     {
                         MState = StateMachine.IDLE;
                     })
                    );
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
     
        private void RMPLCAuto_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                // Only a value of "1" acts; any other value is neither logged nor changes the
                // mode.
                if (PointValue == "1")
                {
                    arrLog = new ArrayList();
                    arrLog.Add($"PLC 自动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 

                    showButton(1);
                    runningType = RunningType.AUTO;
                    // The AutoModel flag on RealTimeValue_2412MS is kept in step with runningType.
                    RealTimeValue_2412MS.AutoManualNotify.AutoModel = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void RMPLCManual_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                if (PointValue == "1")
                {
                    // While runningType is Manual, the download handshake returns early, so no
                    // formula download starts.
                    runningType = RunningType.Manual;
                    RealTimeValue_2412MS.AutoManualNotify.AutoModel = false;
                    showButton(2);
                    arrLog = new ArrayList();
                    arrLog.Add($"PLC 手动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void AutoManualWrite(string[] strValue)
        {
            try
            {
                // The flag is cleared before the write, so only
                // FpAutoManual_WriteSeriesDataComplete can end the wait.
                isAutoManual = false;
                // The write starts at the IO address of the Auto point in the Interaction group. A
                // missing group or point throws, and the outer catch logs it without retrying.
                Device dAuto = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Auto").FirstOrDefault();
                ((FatekProtocolYH)FpAutoManual).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RdM, dAuto.IO_Address, strValue);

                #region -- 异常机制

                // The same 30 × 100 ms wait, blocking the caller for up to about 3 s.
                Task T1 = new Task(() =>
                {
                    for (int i = 0; i < 3000 / 100; i++)
                    {
                        if (isAutoManual) break;
                        Thread.Sleep(100);
                    }
                });
                T1.Start();
                T1.Wait();
                // The retry passes the same strValue, so every repeat writes the values first
                // requested.
                if (!isAutoManual)
                {
                    try
                    {
                        using (var bW = new System.ComponentModel.BackgroundWorker())
                        {
                            bW.DoWork += (send, args) =>
                            {
                                AutoManualWrite(strValue);
                            };
                            bW.RunWorkerCompleted += (send, args) =>
                            {
                                bW.Dispose();
                            };
                            bW.RunWorkerAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                    }
                }
                else return;

                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// This handler's only job is to end the wait in AutoManualWrite.
        /// </summary>
        private void FpAutoManual_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        { isAutoManual = true; }

        private void RMPLCRest_DeviceChange(string PointAddress, string PointValue)
        {
        }


        #region -- PLC 手动自动复归
        /// <summary>
        /// Reset started from the PLC side: it clears the handshake outputs and rebuilds the queue,
        /// but calls neither MSReset nor MNReset, and it sets IDLE itself.
        /// </summary>
        private void PLCRestFunction()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PLC 启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 
                //下载完成关闭
                Task T1 = new Task(() =>
                {
                    WriteFpDownLoadOFF();
                });
                // The three writes run as tasks that are never awaited, so they proceed in
                // parallel with the reload below, and their order relative to it is not fixed.
                T1.Start();
                Task T2 = new Task(() =>
                {
                    WriteFpUpLoadOFF();
                });
                T2.Start();
                Task T3 = new Task(() =>
                {
                    WriteSysteReady("0");
                });
                T3.Start();

                LoadDeviceXml.InitDevice(); //重新加载设备配置文件
                // The configuration is reloaded before the work orders and the channel queue are
                // rebuilt from it.
                UpdateRestWorkOrderNo();

                InitScaleQueue_ChannelNO();
                listWorkCommandModels.Clear();

                meteringControl = MeteringControl.MeteringDefault; //复归后变为已下秤   
                UpdateQueue();

                // IDLE is set only after the queue has been rebuilt and UpdateQueue has run.
                btnStart.Dispatcher.Invoke(
                     new Action(() =>
                     {
                         MState = StateMachine.IDLE;
                     })
                    );
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion

        #region --复归
        /// <summary>
        /// These are the same steps as PLCRestFunction except the final IDLE. In the PCRest
        /// sequence, IDLE comes later from FpPCUnRest_WriteSeriesDataComplete.
        /// </summary>
        private void RestFunction()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PC  启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 


                //下载完成关闭
                Task t1 = new Task(() =>
                {
                    WriteFpDownLoadOFF();
                });
                t1.Start();

                //EQ_ANS_online关闭
                Task t2 = new Task(() =>
                {
                    WriteFpUpLoadOFF();
                });
                t2.Start();

                //控制点ON(转换的复归)
                Task t3 = new Task(() =>
                {
                    WriteSysteReady("0");
                });
                t3.Start();
             

                // The reload runs while the three output writes above may still be in progress.
                LoadDeviceXml.InitDevice(); //重新加载设备配置文件
                UpdateRestWorkOrderNo();

                InitScaleQueue_ChannelNO();
                listWorkCommandModels.Clear();

                meteringControl = MeteringControl.MeteringDefault; //复归后变为已下秤   
                UpdateQueue();


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion

        /// <summary>
        /// Sets the PCRest point to "1" with the same clear-flag, wait-up-to-3-s, retry pattern;
        /// confirmation arrives in FpPCRest_WriteSeriesDataComplete.
        /// </summary>
        private void FpPCRestON()
        {
            try
            {
                RestON = false;
                // A missing Interaction group or PCRest point throws here; the catch logs it and
                // no retry follows.
                Device dPCRest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCRest").FirstOrDefault();
                ((FatekProtocolYH)FpPCRest).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RdM, dPCRest.IO_Address, new string[] { "1" });

                #region -- 异常机制

                Task T1 = new Task(() =>
                {
                    for (int i = 0; i < 3000 / 100; i++)
                    {
                        if (RestON) break;
                        Thread.Sleep(100);
                    }
                });
                T1.Start();
                T1.Wait();
                if (!RestON)
                {
                    using (var bW = new System.ComponentModel.BackgroundWorker())
                    {
                        bW.DoWork += (send, args) =>
                        {
                            FpPCRestON();
                        };
                        bW.RunWorkerCompleted += (send, args) =>
                        {
                            bW.Dispose();
                        };
                        bW.RunWorkerAsync();
                    }
                }
                else return;

                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        private void FpPCRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                RestON = true;
                arrLog = new ArrayList();
                arrLog.Add($"PC 复归信号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 

               
                // The reset and the release run on a worker, so this handler returns at once.
                // RestFunction runs first, then a 2 s pause, then PCUnRest, so the point stays on
                // for roughly RestFunction's run time plus 2 s.
                using (var bW = new System.ComponentModel.BackgroundWorker())
                {
                    bW.DoWork += (send, args) =>
                    {
                        //初始化工单、复归设备

                        RestFunction();

                        Thread.Sleep(2000);
                        PCUnRest();
                    };
                    bW.RunWorkerCompleted += (send, args) =>
                    {
                        bW.Dispose();
                    };
                    bW.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void PCUnRest()
        {
            try
            {
                // The flag is cleared before the "0" write, so only
                // FpPCUnRest_WriteSeriesDataComplete can end the wait.
                RestOFF = false;
                Device dPCRest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCRest").FirstOrDefault();
                ((FatekProtocolYH)FpPCUnRest).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RdM, dPCRest.IO_Address, new string[] { "0" });

                #region -- 异常机制

                Task T1 = new Task(() =>
                {
                    for (int i = 0; i < 3000 / 100; i++)
                    {
                        if (RestOFF) break;
                        Thread.Sleep(100);
                    }
                });
                T1.Start();
                T1.Wait();
                // Retries the release write about every 3 s until it is confirmed.
                if (!RestOFF)
                {
                    using (var bW = new System.ComponentModel.BackgroundWorker())
                    {
                        bW.DoWork += (send, args) =>
                        {
                            PCUnRest();
                        };
                        bW.RunWorkerCompleted += (send, args) =>
                        {
                            bW.Dispose();
                        };
                        bW.RunWorkerAsync();
                    }
                }
                else return;

                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        private void FpPCUnRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add($"PC 复归信号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 

                // Setting RestOFF ends PCUnRest's wait, and the IDLE state that follows closes the
                // PCRest sequence.
                RestOFF = true;
                btnStart.Dispatcher.Invoke(
                     new Action(() =>
                     {
                         MState = StateMachine.IDLE;
                     })
                    );
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void RMMDownloadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                arrLog = new ArrayList();
                
                // Every point is logged to DevHis with its value before the all-on check, whatever
                // that value is.
                foreach (string j in DeviceValue.Keys)
                { arrLog.Add($"{StationName}  {j} {DeviceValue[j]}"); }

                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DevHis);  //记录LOG 


                // Counts the points whose value is exactly "1"; the download starts only when that
                // count equals the number of points. {A:"1", B:"0"} gives 1 of 2 and nothing
                // happens, while an empty dictionary gives 0 of 0 and passes.
                var linqData = from pair in DeviceValue where DeviceValue[pair.Key] =="1" select pair;
                if (linqData.Count() == DeviceValue.Count)
                {
                    // In Manual mode, a complete handshake is only logged to DevHis.
                    if (runningType == RunningType.Manual) return;
                    arrLog = new ArrayList();
                    arrLog.Add($"开始下载配方");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 

                    //更新计量状态为开始称量
                    WriteFpDownLoadON();

                    // WriteFpDownLoadON blocks for up to about 3 s, so RUNNING is set once the
                    // write is confirmed or once that wait ends and a retry has been queued.
                    btnStart.Dispatcher.Invoke(
                              new Action(() =>
                              {
                                  MState = StateMachine.RUNNING;
                              })
                         );


                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void WriteFpDownLoadON()
        {
            try
            {
                // The flag is cleared before the write, so only
                // FpDownLoadON_WriteMixedDataComplete can end the wait.
                isDownLoadON = false;
                Device dINDownLoad = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                // INDownLoad and DownLoadComplete are both set to "1" in one mixed write. A
                // missing group or title throws, and the catch logs it without retrying.
                Device dDownLoadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpDownLoadON).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.OutIn, new string[,] { { dINDownLoad.IO_Address, "1" }, { dDownLoadComplete.IO_Address, "1" } });


                #region -- 异常机制

                // The same 30 × 100 ms wait, for up to about 3 s.
                Task T1 = new Task(() =>
                {
                    for (int i = 0; i < 3000 / 100; i++)
                    {
                        if (isDownLoadON) break;
                        Thread.Sleep(100);
                    }
                });
                T1.Start();
                T1.Wait();
                // Repeats the two-point write on a worker until a completion sets isDownLoadON.
                if (!isDownLoadON)
                {
                    using (var bW = new System.ComponentModel.BackgroundWorker())
                    {
                        bW.DoWork += (send, args) =>
                        {
                            WriteFpDownLoadON();
                        };
                        bW.RunWorkerCompleted += (send, args) =>
                        {
                            bW.Dispose();
                        };
                        bW.RunWorkerAsync();
                    }
                }
                else return;

                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        private void FpDownLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set before WriteFormulaDetail runs, so the wait in WriteFpDownLoadON
                // ends even if that call throws.
                isDownLoadON = true;
                WriteFormulaDetail();

                arrLog = new ArrayList();
                foreach (string j in pointValue.Keys)
                {
                    // Each returned point value goes through Convert16To10 before it is logged.
                    arrLog.Add($"{StationName}  {j}  ON 返回值   {Function.GetIns().Convert16To10(pointValue[j])}");
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DevHis);  //记录LOG 
                // arrLog is not renewed, so the Manual entry also repeats the per-point lines
                // written to DevHis just above.
                arrLog.Add($"开始下载配方信号 ON ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Manual);  //记录LOG 
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #region -- 写汝X01配方信息

        /// <summary>
        /// Finds the formula row for a channel and returns its SetValue scaled by the meter
        /// precision and passed to Convert10To16 with 8 as its second argument.
        /// </summary>
        private string GetSetValue(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            // MeterDigits 3 scales by 1000; any other value scales by 10000.
            int iAccuracyInforFactor = Mtd.MeterDigits == 3 ? 1000 : 10000;

            // A null list gives "1" here, while the sibling getters give "0".
            if (pListFormulaMdl == null)
                return "1";

            foreach (var vFormulaMdl in pListFormulaMdl)
            {
                // A row matches either by ChannelNo_Sort or by ChannelNo, so "3" matches
                // ChannelNo_Sort 3 or "NO.03". int.Parse runs only when the first test fails, and
                // throws on a non-numeric pChannelNo.
                if (vFormulaMdl.ChannelNo_Sort.ToString() == pChannelNo || vFormulaMdl.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {
                    // Example: SetValue 1.2345 with MeterDigits 3 gives 1234.5, floored to 1234.
                    // The int.Parse below throws when the scaled value falls outside the Int32
                    // range.
                    string value = Math.Floor(vFormulaMdl.SetValue * iAccuracyInforFactor).ToString();
                    return Function.GetIns().Convert10To16(int.Parse(value), 8).ToString();
                }
            }

            // The first matching row wins; when no row matches, the result is "0".
            return "0";
        }

        /// <summary>
        /// Same lookup and scaling as GetSetValue, applied to Speed2; a null list gives "0".
        /// </summary>
        private string GetSpeed2(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            int iAccuracyInforFactor = Mtd.MeterDigits == 3 ? 1000 : 10000;
            if (pListFormulaMdl == null)
                return "0";

            foreach (var vFormulaMdl in pListFormulaMdl)
            {
                if (vFormulaMdl.ChannelNo_Sort.ToString() == pChannelNo || vFormulaMdl.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {
                    string value = Math.Floor(vFormulaMdl.Speed2 * iAccuracyInforFactor).ToString();
                    return Function.GetIns().Convert10To16(int.Parse(value), 8).ToString();
                }
            }
            return "0";
        }

        /// <summary>
        /// Same lookup and scaling as GetSetValue, applied to Speed3; a null list gives "0".
        /// </summary>
        private string GetSpeed3(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            int iAccuracyInforFactor = Mtd.MeterDigits == 3 ? 1000 : 10000;
            if (pListFormulaMdl == null)
                return "0";

            foreach (var vFormulaMdl in pListFormulaMdl)
            {
                if (vFormulaMdl.ChannelNo_Sort.ToString() == pChannelNo || vFormulaMdl.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {
                    string value = Math.Floor(vFormulaMdl.Speed3 * iAccuracyInforFactor).ToString();
                    return Function.GetIns().Convert10To16(int.Parse(value), 8).ToString();
                }
            }
            return "0";
        }

        /// <summary>
        /// Same lookup and scaling as GetSetValue, applied to Inch; a null list gives "0".
        /// </summary>
        private string GetInch(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            int iAccuracyInforFactor = Mtd.MeterDigits == 3 ? 1000 : 10000;
            if (pListFormulaMdl == null)
                return "0";

            foreach (var vFormulaMdl in pListFormulaMdl)
            {
                if (vFormulaMdl.ChannelNo_Sort.ToString() == pChannelNo || vFormulaMdl.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {
                    string value = Math.Floor(vFormulaMdl.Inch * iAccuracyInforFactor).ToString();
                    return Function.GetIns().Convert10To16(int.Parse(value), 8).ToString();
                }
            }
            return "0";
        }


        /// <summary>
        /// Same lookup and scaling as GetSetValue, applied to Drop; a null list or an unmatched
        /// channel gives "0".
        /// </summary>
        private string GetDrop(List<FormulaModel> pListFormulaMdl, string pChannelNo)
        {
            int iAccuracyInforFactor = Mtd.MeterDigits == 3 ? 1000 : 10000;
            if (pListFormulaMdl == null)
                return "0";

            foreach (var vFormulaMdl in pListFormulaMdl)
            {
                if (vFormulaMdl.ChannelNo_Sort.ToString() == pChannelNo || vFormulaMdl.ChannelNo == "NO." + int.Parse(pChannelNo).ToString("00"))
                {
                    string value = Math.Floor(vFormulaMdl.Drop * iAccuracyInforFactor).ToString();
                    return Function.GetIns().Convert10To16(int.Parse(value), 8).ToString();
                }
            }
            return "0";
        }

        #endregion
    }
}
