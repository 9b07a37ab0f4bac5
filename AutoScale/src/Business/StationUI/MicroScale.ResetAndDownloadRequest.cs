/*
 * Drives the reset, auto/manual and formula-download handshakes between this scale station and its
 * PLC. Most writes follow one pattern: clear a bool flag, send the write through a protocol
 * client, then block while polling the flag every 100 ms. The write's completion handler sets that
 * flag. On timeout the whole method runs again on a BackgroundWorker, with no limit on retries.
 * The PC-click reset runs SystemReset, then the confirmation handler rebuilds the local state,
 * then ResetRun, then the device-action callback either keeps running or exits the application.
 * The PC pulse reset runs FpPCRestON, then RestFunction, waits 2 s, then PCUnRest. The download
 * handshake runs WriteFpDownLoadON, then WriteFormulaDetail; arrLog is one shared field that every
 * handler replaces.
 */
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using DeviceService;
using DeviceService.Handshake;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using Log = Common.Log;
using Newtonsoft.Json;
using Common;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale : UserControl
    {
        /// <summary>
        /// Logs the click and the work orders in hand, then resets. The confirmation clears the
        /// current work order and rebuilds the queue, so the operation log is built before the reset
        /// is sent; it is written whether or not the PLC confirms the reset.
        /// </summary>
        public void PCRest()
        {
            // The click is written to the action log before anything else, so it is recorded even
            // when building the operation log below throws.
            arrLog = new ArrayList();
            arrLog.Add("PC 点击 复归信号");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
            try
            {
                // With no current work order no operation log is saved at all, but the reset at
                // the end still runs.
                if (!string.IsNullOrEmpty(Common.SystemClass.RealTimeValue.CurrentWorkOrderNo))
                {
                    List<OperationLog> listAddLog = new List<OperationLog>();
                    OperationLog modelAddLog;
                    // strAccount is the single header saved with the whole list. Its
                    // OperatingObject is overwritten at each new work order, so it ends up naming
                    // the last new work order met in the queue.
                    OperationLog strAccount = new OperationLog()
                    {
                        Operator = UserAuthority.Common.Mtd.UserName,
                        OperatingForm = "W1192",//设备动作
                        OperatingType = "W1076",
                        OperatingTime = DateTime.Now
                    };
                    // Each queue entry with a real work order either adds two rows or updates the
                    // rows already added for it. Entries whose work order is "0" or empty are
                    // skipped.
                    foreach (var scaleing in qScaleSchedulingModels)
                    {
                        if (scaleing.WorkOrderNo != "0" && scaleing.WorkOrderNo != "")
                        {
                            // The W0084 row stores the work order number in NewValue, so a match
                            // here means an earlier queue entry already added this work order.
                            if (listAddLog.Count > 0 && listAddLog.Exists(e => e.NewValue == scaleing.WorkOrderNo))
                            {
                                // Only the W0101 batch row has OperatingObject set, so this
                                // selects that work order's batch row, whose NewValue starts as
                                // the first entry's Batch.
                                listAddLog.Where(w => w.OperatingObject == scaleing.WorkOrderNo).ToList().ForEach(f =>
                                {
                                    // Both lines read the stored NewValue before it changes, so
                                    // OldValve gets the smaller and NewValue the larger of it and
                                    // CurrentBatch. Stored "3" with CurrentBatch 5 gives OldValve
                                    // "3" and NewValue "5". A later CurrentBatch 4 then gives
                                    // OldValve "4" and NewValue "5". A non-numeric stored value
                                    // makes int.Parse throw, the catch logs it, and nothing is
                                    // saved.
                                    f.OldValve = int.Parse(f.NewValue) < scaleing.CurrentBatch ? f.NewValue : scaleing.CurrentBatch.ToString();
                                    f.NewValue = int.Parse(f.NewValue) > scaleing.CurrentBatch ? f.NewValue : scaleing.CurrentBatch.ToString();
                                });
                            }
                            else
                            {
                                // This assignment is reached only on the first occurrence of a
                                // work order; later duplicates leave the header unchanged.
                                strAccount.OperatingObject = scaleing.WorkOrderNo;//操作对象（工单）
                                modelAddLog = new OperationLog();
                                // This row gets no OperatingObject, so the duplicate-update lookup
                                // above never selects it and its number stays as written.
                                modelAddLog.Field = "W0084";
                                modelAddLog.NewValue = scaleing.WorkOrderNo;
                                listAddLog.Add(modelAddLog);//添加工单

                                modelAddLog = new OperationLog();
                                modelAddLog.OperatingObject = scaleing.WorkOrderNo;//操作对象（工单）
                                modelAddLog.Field = "W0101";
                                // The first occurrence records Batch, not CurrentBatch;
                                // CurrentBatch values only enter through later duplicates.
                                modelAddLog.NewValue = scaleing.Batch.ToString();
                                listAddLog.Add(modelAddLog);//添加批号
                            }
                        }
                    }
                    // All rows are saved in one call after the loop, so duplicates are already
                    // merged by then.
                    new BLL.Forms.B_OperationLog().AddOperationLogs(listAddLog, strAccount);
                }
            }
            catch (Exception err)
            {
                // A failure while building or saving the operation log is only logged; the reset
                // below still runs.
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
            // SystemReset blocks for up to 15 s waiting for confirmation.
            SystemReset();//执行复归
        }
        /// <summary>
        /// 初始化过程
        /// </summary>
        public void SystemReset()//执行复归
        {
            try
            {
                // The flag is cleared before the write, so the wait below ends only when a
                // completion arrives after this point.
                isSystemReset = false;
                // If no group is named "SystemReset", FirstOrDefault yields null and the next line
                // throws. The catch then logs it, and no write or retry happens.
                Group SystemResetDevice = (from g in deviceService.listGroups
                                           where g.Name == "SystemReset"
                                           select g).FirstOrDefault();
                // There is one row per device in the group, holding its IO address and the value
                // "0". All reset points are cleared in a single mixed write; for example, three
                // devices give a 3×2 array.
                string[,] ResetValueW = new string[SystemResetDevice.listDevices.Count, 2];
                for (int i = 0; i < SystemResetDevice.listDevices.Count; i++)
                {
                    ResetValueW[i, 0] = SystemResetDevice.listDevices[i].IO_Address;
                    ResetValueW[i, 1] = "0";
                }
                ((FatekProtocolYH)FpSystemReset).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Mixed_Write_Code, ResetValueW);
                using (Task syncTask = new Task(() =>
                {
                    // The condition ckstate*100 < 15000 allows 150 checks 100 ms apart, so the
                    // caller blocks in Wait for at most about 15 s.
                    // FpSystemReset_WriteMixedDataComplete sets the flag.
                    for (int ckstate = 0; ckstate * 100 < 15000; ckstate++)
                    {
                        if (isSystemReset)
                        {
                            return;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }))
                {
                    syncTask.Start();
                    syncTask.Wait();
                }
                // On timeout the full method, including the write, is run again on a worker thread
                // and this call returns. Retries keep going until a confirmation lands inside one
                // wait.
                if (!isSystemReset)//判断是否写入成功，未成功则循环写入命令信号
                {
                    using (BackgroundWorker bwUpdate = new BackgroundWorker())
                    {
                        bwUpdate.DoWork += (send, args) =>
                        {
                            SystemReset();
                        };
                        bwUpdate.RunWorkerCompleted += (send, args) =>
                        {
                            bwUpdate.Dispose();
                        };
                        bwUpdate.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception errEx)
            {
                Log.GetIns().WriteErrorLog(errEx, Log.LogType.GUI);
            }
        }
        private void FpSystemReset_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set first, so the SystemReset wait ends even if one of the
                // reinitialisation steps below throws.
                isSystemReset = true;
                MachineRealTime.Ready = false;//先终端计控制
                Common.SystemClass.LoadDeviceXml.InitDevice();//初始化设备信息
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();//重新初始化称量型号及通道号
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;
                // The current work order is cleared after the queue model is rebuilt and before
                // UpdateQueue runs.
                Common.SystemClass.RealTimeValue.CurrentWorkOrderNo = "";//清空软件当前工单
                UpdateQueue();//设备请求复归 

                // ResetRun is reached only if every step above succeeded; any exception skips the
                // device restart, and the catch logs it.
                ResetRun();//开始复归
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        /// <summary>
        ///设备重启过程
        /// </summary>
        private void ResetRun()
        {
            try
            {
                // With MNReset null nothing is logged or sent, and MState is not set to IDLE on
                // this path, since only MNReset_DeviceActionComplete does that.
                if (MNReset != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("设备重启讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);

                    MNReset.DeviceAction();

                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void MNReset_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("设备重启Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
                // Invoke blocks until the UI thread has applied IDLE, so MState is already IDLE
                // when KeepOFF or AppShutdown runs.
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.IDLE;
                }));
                // RepairState picks the ending. False keeps the application running through
                // KeepOFF; true exits the process through AppShutdown.
                if (!Common.SystemClass.SysteSetting.RepairState)
                {
                    KeepOFF();
                }
                else
                {
                    AppShutdown();
                }            
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        /// <summary>
        /// app关闭
        /// </summary>
        private void AppShutdown()
        {
            // The 500 ms sleep runs on a worker thread, so the caller returns at once.
            // Environment.Exit(0) runs later in RunWorkerCompleted, which posts to the
            // synchronization context captured by RunWorkerAsync. Any exception from Exit is
            // ignored.
            using (BackgroundWorker bwUpdate = new BackgroundWorker())
            {
                bwUpdate.DoWork += (send, args) =>
                {
                    Thread.Sleep(500);
                };
                bwUpdate.RunWorkerCompleted += (send, args) =>
                {
                    try
                    {
                        Environment.Exit(0);
                    }
                    catch
                    {
                        //忽略错误
                    }
                };
                bwUpdate.RunWorkerAsync();
            }
        }
        private void RMPLCAuto_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                // Only the value "1" acts; any other value is ignored. runningType set here is
                // what lets RMMDownloadSignal_Handshake_DeviceChange start downloads.
                if (PointValue == "1")
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PLC 自动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
                    showButton(1);

                    runningType = RunningType.AUTO;
                    Common.SystemClass.RealTimeValue.AutoManualNotify.AutoModel = true;


                }
                else
                {
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void RMPLCManual_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                // Manual mode makes RMMDownloadSignal_Handshake_DeviceChange return before any
                // download is started.
                if (PointValue == "1")
                {
                    runningType = RunningType.Manual;
                    Common.SystemClass.RealTimeValue.AutoManualNotify.AutoModel = false;
                    showButton(2);
                    arrLog = new ArrayList();
                    arrLog.Add("PLC 手动信号 ON");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);

                }
                else
                {
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void AutoManualWrite(string[] strValue)
        {
            try
            {
                // The flag is cleared before the write, and only
                // FpAutoManual_WriteSeriesDataComplete sets it back.
                isAutoManual = false;
                // The series write starts at the IO address of the "Auto" device in the first
                // "Interaction" group. A missing group or device throws here, the catch logs it,
                // and no retry is made.
                Device AutoManualDevice = (from t in deviceService.listGroups.ToList().Where(g => g.Name == "Interaction").FirstOrDefault().listDevices
                                           where t.Title == "Auto"
                                           select t).FirstOrDefault();
                ((FatekProtocolYH)FpAutoManual).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Control_Code_ON, AutoManualDevice.IO_Address, strValue);
                using (Task syncTask = new Task(() =>
                {
                    // There are 30 checks 100 ms apart, so the caller blocks for at most about 3 s
                    // before a retry is scheduled.
                    for (int ckstate = 0; ckstate * 100 < 3000; ckstate++)
                    {
                        if (isAutoManual)
                        {
                            return;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }))
                {
                    syncTask.Start();
                    syncTask.Wait();
                }
                if (!isAutoManual)//判断是否写入成功，未成功则循环写入命令信号
                {
                    // This inner try covers only starting the worker. Errors in the retried call
                    // are logged by that call's own outer catch.
                    try
                    {
                        using (BackgroundWorker bwUpdate = new BackgroundWorker())
                        {
                            bwUpdate.DoWork += (send, args) =>
                            {
                                AutoManualWrite(strValue);
                            };
                            bwUpdate.RunWorkerCompleted += (send, args) =>
                            {
                                bwUpdate.Dispose();
                            };
                            bwUpdate.RunWorkerAsync();
                        }
                    }
                    catch (Exception err)
                    {
                        Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void FpAutoManual_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            isAutoManual = true;
        }
        private void RMPLCRest_DeviceChange(string PointAddress, string PointValue)
        {
        }
        /// <summary>
        /// PLC重启复归
        /// </summary>
        private void PLCRestFunction()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PLC 启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);

                // The three PLC writes start as separate tasks that are never awaited. They run in
                // parallel with each other and with the reinitialisation below, and their outcome
                // is not checked here.
                Task RestTask = new Task(new Action(() =>
                {
                    WriteFpDownLoadOFF();//关闭下载
                }));
                RestTask.Start();
                Task RestTask1 = new Task(new Action(() =>
                {
                    WriteFpUpLoadOFF();//关闭上载
                }));
                RestTask1.Start();
                Task RestTask2 = new Task(new Action(() =>
                {
                    WriteSysteReady("0");//更改设备状态，不可用
                }));
                RestTask2.Start();

                // This is the same rebuild as the SystemReset confirmation, except that
                // CurrentWorkOrderNo is not cleared on this path.
                Common.SystemClass.LoadDeviceXml.InitDevice();//初始化设备信息
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();//重新初始化称量型号及通道号
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;

                UpdateQueue();//设备请求复归
                // Unlike RestFunction, this path sets Ready to false and MState to IDLE itself,
                // without waiting on any PLC confirmation.
                MachineRealTime.Ready = false;//先终端计控制
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.IDLE;
                }));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void RestFunction()
        {
            try
            {
                // This is the same rebuild as PLCRestFunction without Ready and IDLE. On the PC
                // pulse path those are applied by FpPCUnRest_WriteSeriesDataComplete once the
                // PCRest bit is confirmed back at 0.
                arrLog = new ArrayList();
                arrLog.Add("PC  启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
                Task RestTask = new Task(new Action(() =>
                {
                    WriteFpDownLoadOFF();//关闭下载
                }));
                RestTask.Start();
                Task RestTask1 = new Task(new Action(() =>
                {
                    WriteFpUpLoadOFF();//关闭上载
                }));
                RestTask1.Start();
                Task RestTask2 = new Task(new Action(() =>
                {
                    WriteSysteReady("0");//更改设备状态，不可用
                }));
                RestTask2.Start();

                Common.SystemClass.LoadDeviceXml.InitDevice();//初始化设备信息
                UpdateRestWorkOrderNo();
                InitScaleQueue_ChannelNO();//重新初始化称量型号及通道号
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;

                UpdateQueue();//设备请求复归
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void FpPCRestON()
        {
            try
            {
                RestON = false;
                // A missing "Interaction" group or "PCRest" device throws here, and the catch logs
                // it with no retry.
                Device PCRestDevice = (from t in deviceService.listGroups.ToList().Where(g => g.Name == "Interaction").FirstOrDefault().listDevices
                                       where t.Title == "PCRest"
                                       select t).FirstOrDefault();
                ((FatekProtocolYH)FpPCRest).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Control_Code_ON, PCRestDevice.IO_Address, new string[] { "1" });
                using (Task syncTask = new Task(() =>
                {
                    // The caller blocks for at most about 3 s (30 checks); the flag is set by
                    // FpPCRest_WriteSeriesDataComplete.
                    for (int ckstate = 0; ckstate * 100 < 3000; ckstate++)
                    {
                        if (RestON)
                        {
                            return;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }))
                {
                    syncTask.Start();
                    syncTask.Wait();
                }
                if (!RestON)//判断是否写入成功，未成功则循环写入命令信号
                {
                    using (BackgroundWorker bwUpdate = new BackgroundWorker())
                    {
                        bwUpdate.DoWork += (send, args) =>
                        {
                            FpPCRestON();
                        };
                        bwUpdate.RunWorkerCompleted += (send, args) =>
                        {
                            bwUpdate.Dispose();
                        };
                        bwUpdate.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }

        }
        private void FpPCRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Setting RestON first ends the FpPCRestON wait. The rest of the sequence runs on
                // a worker, so this handler returns without waiting out the 2 s pause or the
                // PCUnRest wait.
                RestON = true;
                arrLog = new ArrayList();
                arrLog.Add("PC 复归信号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
                using (BackgroundWorker bwUpdate = new BackgroundWorker())
                {
                    bwUpdate.DoWork += (send, args) =>
                    {
                        RestFunction();
                        // The PCRest bit stays at "1" for the time RestFunction takes plus 2 s
                        // before PCUnRest writes "0".
                        System.Threading.Thread.Sleep(2000);
                        PCUnRest();
                    };
                    bwUpdate.RunWorkerCompleted += (send, args) =>
                    {
                        bwUpdate.Dispose();
                    };
                    bwUpdate.RunWorkerAsync();
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void PCUnRest()
        {
            try
            {
                RestOFF = false;
                Device PCUnRestDevice = (from t in deviceService.listGroups.ToList().Where(g => g.Name == "Interaction").FirstOrDefault().listDevices
                                         where t.Title == "PCRest"
                                         select t).FirstOrDefault();
                ((FatekProtocolYH)FpPCUnRest).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Control_Code_ON, PCUnRestDevice.IO_Address, new string[] { "0" });
                using (Task syncTask = new Task(() =>
                {
                    // The caller blocks for at most about 3 s (30 checks); the flag is set by
                    // FpPCUnRest_WriteSeriesDataComplete.
                    for (int ckstate = 0; ckstate * 100 < 3000; ckstate++)
                    {
                        if (RestOFF)
                        {
                            return;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }))
                {
                    syncTask.Start();
                    syncTask.Wait();
                }
                if (!RestOFF)//判断是否写入成功，未成功则循环写入命令信号
                {
                    using (BackgroundWorker bwUpdate = new BackgroundWorker())
                    {
                        bwUpdate.DoWork += (send, args) =>
                        {
                            PCUnRest();
                        };
                        bwUpdate.RunWorkerCompleted += (send, args) =>
                        {
                            bwUpdate.Dispose();
                        };
                        bwUpdate.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void FpPCUnRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 复归信号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
                // The flag is set after the log write, so a throw while logging leaves PCUnRest to
                // time out and retry.
                RestOFF = true;

                // Ready and IDLE are applied only once the PCRest bit is confirmed back at 0,
                // which completes the PC pulse reset.
                MachineRealTime.Ready = false;//先终端计控制
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.IDLE;
                }));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void H_DownLoad_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                if (H_DownLoad != null)
                {
                    // Once the handshake action completes, the receive-ON step is started.
                    H_DownLoad.ReceiveONAction();
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }

        }
        private void H_DownLoad_ReceiveActionStart(object ActionEventArgs)
        {
            try
            {
                // The formula write starts when the handshake reports its receive step;
                // WriteFormulaDetail blocks this callback for up to 3 s per attempt.
                WriteFormulaDetail();
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }

        }
        private void H_DownLoad_RequestActionComplete(object ActionEventArgs)
        {
            if (H_DownLoad != null)
            {
                // Once the request step completes, the receive-OFF step is started.
                H_DownLoad.ReceiveOFFAction();
            }

        }
        private void H_DownLoad_ReceiveActionComplete(object ActionEventArgs)
        {
            try
            {



            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }

        }
        private void RMMDownloadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                arrLog = new ArrayList();
                // Every point with its value is logged as received, including calls that start no
                // download.
                foreach (var s in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + s + " " + DeviceValue[s]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Receive);

                // This keeps the points whose value is "1". If that count equals the dictionary
                // size, every point is on; an empty dictionary also passes, since 0 equals 0.
                var allOn = DeviceValue.Where(pair => DeviceValue[pair.Key] == "1");
                if (allOn.Count() == DeviceValue.Count)
                {
                    // In Manual mode the signal is logged but no download starts and MState is
                    // unchanged.
                    if (runningType == RunningType.Manual) return;
                    arrLog = new ArrayList();
                    arrLog.Add("开始下载配方");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
                    // WriteFpDownLoadON blocks for up to 3 s, so RUNNING is set after confirmation
                    // or after a timeout; after a timeout, retries continue in the background.
                    WriteFpDownLoadON();

                    btnStart.Dispatcher.Invoke(new Action(() =>
                    {
                        MState = StateMachine.RUNNING;
                    }));
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void WriteFpDownLoadON()
        {
            try
            {
                isDownLoadON = false;
                // Both lookups use the first "Interaction" group. If either device is missing,
                // reading its IO_Address below throws, and the catch logs it with no retry.
                Device downLoadDevice = (from t in deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices
                                         where t.Title == "INDownLoad"
                                         select t).FirstOrDefault();
                Device DownLoadCompleteDevice = (from t in deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices
                                                 where t.Title == "DownLoadComplete"
                                                 select t).FirstOrDefault();
                // Two rows set INDownLoad and DownLoadComplete to "1" in a single mixed write, so
                // both points change in one request.
                string[,] tempValue = new string[2, 2];
                tempValue[0, 0] = downLoadDevice.IO_Address;
                tempValue[0, 1] = "1";
                tempValue[1, 0] = DownLoadCompleteDevice.IO_Address;
                tempValue[1, 1] = "1";
                ((FatekProtocolYH)FpDownLoadON).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Mixed_Write_Code, tempValue);
                using (Task syncTask = new Task(() =>
                    {
                        // The caller blocks for at most about 3 s (30 checks); the flag is set by
                        // FpDownLoadON_WriteMixedDataComplete.
                        for (int ckstate = 0; ckstate * 100 < 3000; ckstate++)
                        {
                            if (isDownLoadON)
                            {
                                return;
                            }
                            System.Threading.Thread.Sleep(100);
                        }
                    }))
                {
                    syncTask.Start();
                    syncTask.Wait();
                }
                if (!isDownLoadON)//判断是否写入成功，未成功则循环写入命令信号
                {
                    using (BackgroundWorker bwUpdate = new BackgroundWorker())
                    {
                        bwUpdate.DoWork += (send, args) =>
                        {
                            WriteFpDownLoadON();
                        };
                        bwUpdate.RunWorkerCompleted += (send, args) =>
                        {
                            bwUpdate.Dispose();
                        };
                        bwUpdate.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void FpDownLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set first, so the WriteFpDownLoadON wait ends before
                // WriteFormulaDetail blocks this handler for up to 3 s.
                isDownLoadON = true;
                WriteFormulaDetail();
                arrLog = new ArrayList();
                foreach (var key in pointValue.Keys)
                {
                    // Each returned point value is passed through Convert16To10 before logging,
                    // for example to show a register's value in decimal.
                    arrLog.Add(StationName + "  " + key + "  ON 返回值   " + Function.GetIns().Convert16To10(pointValue[key]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Receive);


                // This appends to the list just written, so the action entry repeats the returned
                // point lines before the message.
                arrLog.Add("开始下载配方信号 ON ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
        private void WriteFormulaDetail()
        {
            try
            {
                // This method is called both from FpDownLoadON_WriteMixedDataComplete and from
                // H_DownLoad_ReceiveActionStart. Each call clears the same isFormula flag, so
                // overlapping calls share one confirmation.
                isFormula = false;
                On_DownLoadFormula();
                using (Task syncTask = new Task(() =>
                {
                    // On_DownLoadFormula starts the formula write, then isFormula is polled up to
                    // 30 times 100 ms apart, about 3 s in total.
                    for (int ckstate = 0; ckstate * 100 < 3000; ckstate++)
                    {
                        if (isFormula)
                        {
                            return;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }))
                {
                    syncTask.Start();
                    syncTask.Wait();
                }
                // If isFormula is still false after the wait, the formula write is started again
                // on a worker thread and this call returns.
                if (!isFormula)//判断是否写入成功，未成功则循环写入命令信号
                {
                    using (BackgroundWorker bwUpdate = new BackgroundWorker())
                    {
                        bwUpdate.DoWork += (send, args) =>
                        {
                            WriteFormulaDetail();
                        };
                        bwUpdate.RunWorkerCompleted += (send, args) =>
                        {
                            bwUpdate.Dispose();
                        };
                        bwUpdate.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.GUI);
            }
        }
    }
}
