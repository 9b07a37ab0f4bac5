/*
 * Runs a weighing station's start, pause and connection handling against a PLC through
 * FatekProtocolYH clients. SystemRun loads the formula, rebuilds the scheduling queue as
 * BarrelNum/2 blank slots, fills the last slot from the first work command, and for a manual
 * formula switches MState to Ready. PCReady, PauseON and PauseOFF share one handshake: clear a
 * flag, write a PLC point, poll up to 3 s for the matching completion handler to set the flag, and
 * retry on a BackgroundWorker if it stays false. Background loops send a loopback ping to decide
 * whether the PLC is connected, and read the TotalAlarm point once a second.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using Common;
using DeviceService;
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

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScalePCMS.xaml 的互動邏輯
    /// </summary>
    public partial class MicroScalePCMS : UserControl
    {

        #region 欄位、屬性

        /// <summary>
        /// UpdateQueue raises this on a thread-pool task, so handlers do not run on the UI thread.
        /// </summary>
        public static event QueueChangeEventArgs QueueChange;//排程Queue更新

        public static event BatchCompleteEventArgs BatchComplete;//完成一批稱量   

        #endregion

        #region 方法

        #region 資料庫

        /// <summary>
        /// Copies Drop, Inch, Overproof, Speed2 and Speed3 from the first table of the work order's
        /// DataSet into the first work command's formula models, matching on ChannelNo text. The
        /// result only reports whether a work command exists, not whether any row matched. If a
        /// table is returned but listWorkCommandModels is empty, the [0] index throws and the catch
        /// returns false.
        /// </summary>
        private bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrderUpdateParameter(strWorkOrderNO);
                if (ds != null)
                    if (ds.Tables.Count > 0)
                        if (!(listWorkCommandModels[0].listFormulaModels.Count > BarrelNum))
                        {
                            // Every formula is checked against every row, so if two rows share a
                            // ChannelNo, the later row's values win.
                            foreach (FormulaModel formulaModel in listWorkCommandModels[0].listFormulaModels)
                                foreach (DataRow row in ds.Tables[0].Rows)
                                    if (formulaModel.ChannelNo == row["ChannelNo"].ToString())
                                    {
                                        // A non-numeric cell, including DBNull (which gives an
                                        // empty string), throws here. Models updated before the
                                        // failure keep their new values and the method returns
                                        // false.
                                        formulaModel.Drop = decimal.Parse(row["Drop"].ToString());
                                        formulaModel.Inch = decimal.Parse(row["Inch"].ToString());
                                        formulaModel.Overproof = decimal.Parse(row["Overproof"].ToString());
                                        formulaModel.Speed2 = decimal.Parse(row["Speed2"].ToString());
                                        formulaModel.Speed3 = decimal.Parse(row["Speed3"].ToString());
                                    }
                        }
                // This is true even when the DataSet was null or empty and nothing was updated.
                if (listWorkCommandModels.Count > 0)
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }

        #endregion End 資料庫

        #region Queue

        /// <summary>
        /// Writes the first work command into the tail slot of qScaleSchedulingModels, the slot
        /// most recently enqueued. ElementAt(Count - 1) walks the queue each time it is used. It
        /// returns true only if the queue has a slot, a work command exists and its formula list is
        /// non-null.
        /// </summary>
        private bool UpdateEndQueue()
        {
            try
            {
                if (qScaleSchedulingModels.Count > 0)
                {
                    // Both lists are replaced before the copy, so calling this again rebuilds the
                    // slot instead of appending to it.
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels = new List<FormulaModel>();
                    if (listWorkCommandModels.Count > 0)
                    {
                        // The current work order and batch are also published to the shared
                        // RealTimeValueMS state.
                        RealTimeValueMS.CurrentWorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        RealTimeValueMS.CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).ProductNo = listWorkCommandModels[0].ProductNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).FormulaNo = listWorkCommandModels[0].ProductNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).FormulaName = listWorkCommandModels[0].FormulaName;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).Batch = listWorkCommandModels[0].Batch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isWeighing = true;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isComplete = listWorkCommandModels[0].isComplete;
                        FormulaModel ScaleModel2;
                        if (listWorkCommandModels[0].listOutsideFormulaModels != null)
                        {
                            foreach (FormulaModel Data in listWorkCommandModels[0].listOutsideFormulaModels)
                            {
                                // Outside formulas get a tolerance band mirrored around SetValue.
                                // For example, SetValue 100 and Overproof 102 give OverproofUp 102
                                // and OverproofDown 100 - (102 - 100) = 98.
                                ScaleModel2 = new FormulaModel()
                                {
                                    WorkOrderNo = Data.WorkOrderNo,
                                    SetValue = Data.SetValue,
                                    Speed2 = Data.Speed2,
                                    Speed3 = Data.Speed3,
                                    ChannelNo = Data.ChannelNo,
                                    MaterialNo = Data.MaterialNo,
                                    MaterialName = Data.MaterialName,
                                    ChannelNo_Sort = Data.ChannelNo_Sort,
                                    Inch = Data.Inch,
                                    Tolerance = Data.Tolerance,
                                    Overproof = Data.Overproof,
                                    OverproofUp = Data.Overproof,
                                    OverproofDown = Data.SetValue - (Data.Overproof - Data.SetValue),
                                    Drop = Data.Drop
                                };
                                qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels.Add(ScaleModel2);
                            }
                        }
                        // A null outside list is allowed, but a null formula list makes the call
                        // fail after any outside entries have already been copied into the slot.
                        if (listWorkCommandModels[0].listFormulaModels != null)
                        {
                            foreach (FormulaModel Data in listWorkCommandModels[0].listFormulaModels)
                            {
                                // These copies leave OverproofUp and OverproofDown at their
                                // defaults, unlike the outside entries above.
                                ScaleModel2 = new FormulaModel()
                                {
                                    WorkOrderNo = Data.WorkOrderNo,
                                    SetValue = Data.SetValue,
                                    Speed2 = Data.Speed2,
                                    Speed3 = Data.Speed3,
                                    ChannelNo = Data.ChannelNo,
                                    MaterialNo = Data.MaterialNo,
                                    MaterialName = Data.MaterialName,
                                    ChannelNo_Sort = Data.ChannelNo_Sort,
                                    Inch = Data.Inch,
                                    Tolerance = Data.Tolerance,
                                    Overproof = Data.Overproof,
                                    Drop = Data.Drop
                                };
                                qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(ScaleModel2);
                            }
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Resets the tail slot to an idle placeholder. It clears the order fields and adds one
        /// FormulaModel per channel label from strChannelNo, with the label stored in WorkOrderNo.
        /// It also returns true when the queue is empty and nothing was changed.
        /// </summary>
        private bool UpdateEndEmptyQueue()
        {
            try
            {
                if (qScaleSchedulingModels.Count > 0)
                {
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo = "";
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).Batch = 0;
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isWeighing = false;
                    // strChannelNo stays null until InitScaleQueue_ChannelNO has run, so before
                    // that the slot gets no placeholder entries.
                    if (strChannelNo != null)
                    {
                        FormulaModel ScaleModel2;
                        foreach (string ChannelNo in strChannelNo)
                        {
                            ScaleModel2 = new FormulaModel()
                            {
                                WorkOrderNo = ChannelNo
                            };
                            qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(ScaleModel2);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }

        #endregion End Queue


        #region 運轉動作

        /// <summary>
        /// Returns 0 for success and 1 for failure. Manual running type returns success at once
        /// without touching the queue. The queue must be initialised before UpdateEndQueue, because
        /// initialisation clears the queue and enqueues the blank slots that UpdateEndQueue fills.
        /// </summary>
        public int SystemRun()
        {//1代表錯誤，0代表成功
            try
            {
                if (runningType == RunningType.Manual)
                    return 0;
                bool IsSuccess = GetFormulaDetail();
                if (IsSuccess)
                {
                    bool isCreateQueue = InitScaleQueue_ChannelNO();//初始化Queue
                    bool isScheduling = UpdateEndQueue();//排程
                    // If scheduling fails, the schedule is not added, but the method goes on and
                    // can still return 0.
                    if (isScheduling)
                    {
                        AddMSScaleSchedulingModelsIn();
                    }

                    // Success needs both a created queue and IsManualFormula returning true. Any
                    // other formula returns 1 even though the queue was already rebuilt.
                    if (isCreateQueue)
                        if (IsManualFormula())//如果為直投配方
                        {
                            // StartupRun runs, then the barcode and error notifications are
                            // cleared. Only after that does MState become Ready, on the button's
                            // UI dispatcher.
                            StartupRun();
                            RealTimeValueMS.RealTimeWeighing.CorrectBarcode = "";
                            RealTimeValueMS.listWeighingErrorNotifys.Clear();
                            btnStart.Dispatcher.Invoke((Action)(() =>
                            {
                                MState = StateMachine.Ready;
                            }));
                            return 0;
                        }
                        else
                            return 1;

                    else
                        return 1;

                }
                // Reached when GetFormulaDetail reports failure.
                return 1;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return 1;
            }
        }
        #region 系統準備好
        /// <summary>
        /// Passes the value on to PCReady unchanged.
        /// </summary>
        private void WriteSysteReady(string strValue)
        {
            PCReady(strValue);
        }

        /// <summary>
        /// Writes strValue to the PCReady point in the Interaction group and blocks the caller for
        /// up to about 3 s. It waits for FpSystemReady_WriteSeriesDataComplete to set isReady.
        /// Without that acknowledgement it starts itself again on a BackgroundWorker, so the
        /// retries repeat about every 3 s in the background until a write is acknowledged.
        /// </summary>
        private void PCReady(string strValue)
        {
            try
            {
                // The flag is cleared before writing so that an acknowledgement from an earlier
                // write is not taken as the answer to this one.
                isReady = false;

                // If the group is missing, FirstOrDefault returns null and the chained call
                // throws. If only the device is missing, device.IO_Address throws. In both cases
                // the catch logs the error and nothing is written or retried.
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCReady").FirstOrDefault();
                ((FatekProtocolYH)FpSystemReady).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RealTimeWrite, device.IO_Address, new string[] { strValue });
                using (Task t = new Task(() =>
                {
                    int times = 0;
                    // The check runs at most 30 times with 100 ms sleeps, so the wait is about 3
                    // s.
                    while (times * 100 < 3000)
                    {
                        if (isReady)
                            return;
                        Thread.Sleep(100);
                        times++;
                    }
                }))
                {
                    t.Start();
                    // Wait makes the calling thread block until the flag is seen or the 3 s pass.
                    t.Wait();
                }
                if (!isReady)
                {
                    try
                    {
                        // The retry runs asynchronously, so this call returns while the next
                        // attempt is still in progress.
                        using (BackgroundWorker bgWorker = new BackgroundWorker())
                        {
                            bgWorker.DoWork += (send, args) =>
                            {
                                PCReady(strValue);
                            };
                            bgWorker.RunWorkerCompleted += (send, args) =>
                            {
                                bgWorker.Dispose();
                            };
                            bgWorker.RunWorkerAsync();
                        }

                    }
                    catch (Exception exx)
                    {
                        Log.GetIns().WriteErrorLog(exx, Log.LogType.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// Acknowledgement for the PCReady write. It sets isReady, which ends PCReady's polling
        /// loop, and logs each returned point with its value passed through Convert16To10. arrLog
        /// is a shared field that is replaced on each call.
        /// </summary>
        private void FpSystemReady_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isReady = true;

                arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    arrLog.Add(StationName + " 系统启动 " + key + " " + Function.GetIns().Convert16To10(pointValue[key]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SYSTEMSTATUS);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        #endregion End 系統準備好
        /// <summary>
        /// Builds the queue state from BarrelNum. With BarrelNum 12, ScaleIndex becomes
        /// [5,4,3,2,1,0], strChannelNo becomes "NO.01" to "NO.12", and the queue is cleared and
        /// refilled with 6 blank slots. An odd BarrelNum such as 7 gives 3 slots and 7 labels. A
        /// negative BarrelNum throws in the array allocation, and the catch returns false.
        /// </summary>
        private bool InitScaleQueue_ChannelNO()
        {
            try
            {
                ScaleIndex = new int[BarrelNum / 2];
                int count = 0;
                // index counts down while count counts up, so ScaleIndex holds the slot numbers in
                // reverse order.
                for (int index = ScaleIndex.Length - 1; index >= 0; index--)
                {
                    ScaleIndex[count] = index;
                    count++;
                }
                strChannelNo = new string[BarrelNum];
                for (int index = 0; index < strChannelNo.Length; index++)
                {
                    // The "00" format pads to two digits, so channel 100 and higher get three
                    // digits.
                    strChannelNo[index] = "NO." + (index + 1).ToString("00");
                }
                qScaleSchedulingModels.Clear();
                for (int index = 0; index < BarrelNum / 2; index++)
                {
                    // The ScaleModel field is overwritten on each pass and ends up referring to
                    // the last slot enqueued.
                    ScaleModel = new ScaleSchedulingNotify()
                    {
                        listFormulaModels = new List<FormulaModel>(),
                        listOutsideFormulaModels = new List<FormulaModel>(),
                        isWeighing = false
                    };
                    qScaleSchedulingModels.Enqueue(ScaleModel);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }
        #endregion End 運轉動作

        #region PLC通訊狀態判斷
        /// <summary>
        /// Starts an endless background loop. The first wait uses the current sleepTime and later
        /// waits use 5000 ms. Each cycle clears isState, sends a loopback of "ABC" and polls for up
        /// to 5 s (50 × 100 ms). If FpConnectionStatus_LoopBackComplete has not set isState by
        /// then, the PLC is reported as disconnected. Each call starts one more loop, and none of
        /// them stops.
        /// </summary>
        private void TestPLCState()
        {
            try
            {
                Task t = new Task(() =>
                {
                    while (true)
                    {
                        Thread.Sleep(sleepTime);
                        isState = false;
                        GC.Collect();
                        ((FatekProtocolYH)FpConnectionStatus).LoopBack(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.LoopBack, "ABC");
                        sleepTime = 5000;
                        int times = 0;
                        while (times * 100 < 5000)
                        {
                            if (isState)
                                break;
                            Thread.Sleep(100);
                            times++;
                        }
                        // A reply needs no action here because the loopback completion handler
                        // already reported the connection as restored.
                        if (isState)
                        { }
                        else
                        {
                            isPLCStateChange(false);
                        }
                    }
                });
                t.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 界面是否連線
        /// </summary>
        /// <param name="isConnection"></param>
        private void isPLCStateChange(bool isConnection)
        {
            try
            {
                // isCurrentConnection is updated on every report, including repeated ones.
                isCurrentConnection = isConnection;
                if (!isConnection)
                {
                    // The switch to Error happens only once per outage, so repeated failed pings
                    // do not call showButton(0) again.
                    if (RunningState != StateMachine.Error)
                    {
                        RealTimeValueMS.runningState = StateMachine.Error;
                        RunningState = StateMachine.Error;
                        showButton(0);
                    }
                }
                else
                {
                    // Recovery acts only when the state is still Error. MState is assigned its own
                    // value on the UI thread, which runs its setter again without changing the
                    // value. The buttons are then restored for AUTO or Manual, and other running
                    // types get no showButton call.
                    if (RunningState == StateMachine.Error)
                    {
                        btnStart.Dispatcher.Invoke((Action)(() =>
                        {
                            MState = MState;
                        }));

                        switch (runningType)
                        {
                            case RunningType.AUTO:
                                showButton(1);
                                break;
                            case RunningType.Manual:
                                showButton(2);
                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// An empty reply is ignored. Any non-empty reply sets isState for TestPLCState's polling
        /// loop and reports the connection as up, which changes nothing unless the state is Error.
        /// </summary>
        private void FpConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue.Count > 0)
                {
                    isState = true;
                    isPLCStateChange(true);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        #endregion

        /// <summary>
        /// Raises QueueChange on a new task so the caller is not blocked. The null check runs
        /// inside the task, and an exception thrown by a handler ends up in that task, not in this
        /// catch.
        /// </summary>
        public static void UpdateQueue()
        {
            try
            {
                Task t = new Task(() =>
                {
                    if (QueueChange != null)
                        QueueChange();
                });
                t.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        #region 強制暫停
        /// <summary>
        /// Follows the same handshake as PCReady: it writes "1" to the Interaction group's PCPaused
        /// point and waits up to 3 s for isPauseON. If the flag stays false, it retries on a
        /// BackgroundWorker until the write is acknowledged.
        /// </summary>
        private void PauseON()
        {
            try
            {
                isPauseON = false;

                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCPaused").FirstOrDefault();
                ((FatekProtocolYH)FpPauseON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RealTimeWrite, device.IO_Address, new string[] { "1" });
                using (Task t = new Task(() =>
                {
                    int times = 0;
                    while (times * 100 < 3000)
                    {
                        if (isPauseON)
                            return;
                        Thread.Sleep(100);
                        times++;
                    }
                }))
                {
                    t.Start();
                    t.Wait();
                }
                if (!isPauseON)
                {
                    using (BackgroundWorker bgWorker = new BackgroundWorker())
                    {
                        bgWorker.DoWork += (send, args) =>
                        {
                            PauseON();
                        };
                        bgWorker.RunWorkerCompleted += (send, args) =>
                        {
                            bgWorker.Dispose();
                        };
                        bgWorker.RunWorkerAsync();
                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        /// <summary>
        /// Acknowledgement for PauseON. It sets the flag that ends the polling, switches MState to
        /// Pause on the UI dispatcher, and logs the change.
        /// </summary>
        private void FpPauseON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseON = true;

                btnStart.Dispatcher.Invoke((Action)(() =>
                {
                    MState = StateMachine.Pause;
                }));

                arrLog = new ArrayList();
                arrLog.Add("PC 暂停 讯号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SETTINGPARAMETERS);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        /// <summary>
        /// Same handshake as PauseON, but it writes "0" to the same PCPaused point and waits for
        /// isPauseOFF.
        /// </summary>
        private void PauseOFF()
        {
            try
            {
                isPauseOFF = false;

                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCPaused").FirstOrDefault();
                ((FatekProtocolYH)FpPauseOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RealTimeWrite, device.IO_Address, new string[] { "0" });
                using (Task t = new Task(() =>
                {
                    int times = 0;
                    while (times * 100 < 3000)
                    {
                        if (isPauseOFF)
                            return;
                        Thread.Sleep(100);
                        times++;
                    }
                }))
                {
                    t.Start();
                    t.Wait();
                }
                if (!isPauseOFF)
                {
                    using (BackgroundWorker bgWorker = new BackgroundWorker())
                    {
                        bgWorker.DoWork += (send, args) =>
                        {
                            PauseOFF();
                        };
                        bgWorker.RunWorkerCompleted += (send, args) =>
                        {
                            bgWorker.Dispose();
                        };
                        bgWorker.RunWorkerAsync();
                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        /// <summary>
        /// Acknowledgement for PauseOFF. It sets the flag, switches MState to RUNNING on the UI
        /// dispatcher, and logs the change.
        /// </summary>
        private void FpPauseOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseOFF = true;
                btnStart.Dispatcher.Invoke((Action)(() =>
                {
                    MState = StateMachine.RUNNING;
                }));

                arrLog = new ArrayList();
                arrLog.Add("PC 暂停 讯号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.SETTINGPARAMETERS);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        #endregion   End 強制暫停

        /// <summary>
        /// Looks up the TotalAlarm point in the PLCAlarm group once, then reads it every second
        /// forever on a background task. The return value of ReadSeriesData is not used here. If
        /// the group is missing, the lookup throws before the task starts and the catch logs it. If
        /// only the device is missing, RealTimeAlarm is null and the first read inside the task
        /// throws, which ends the loop.
        /// </summary>
        private void GetRealTimeAlarm()//整合警報
        {
            try
            {
                Device RealTimeAlarm = deviceService.listGroups.Where(g => g.Name == "PLCAlarm").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "TotalAlarm").FirstOrDefault();
                Task t = new Task(() =>
                {
                    while (true)
                    {
                        ((FatekProtocolYH)FpAlarm).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RealTimeRead, RealTimeAlarm.IO_Address, RealTimeAlarm.Length);
                        Thread.Sleep(1000);
                    }
                });
                t.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        #endregion
    }
}
