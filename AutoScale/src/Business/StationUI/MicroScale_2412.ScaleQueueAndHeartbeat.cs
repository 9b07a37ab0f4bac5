/*
 * Runs the automatic cycle of this scale station: it loads work order formula data, builds a queue
 * of scheduling slots sized from BarrelNum, and copies the current work command into the last slot
 * of that queue. PC-to-PLC signals (system ready, pause on, pause off) all use the same handshake:
 * clear a flag, send a write, poll for up to 3 seconds for the matching completion handler to set
 * the flag, and retry on a BackgroundWorker if it never does. Two endless background loops watch
 * the PLC. One sends a loopback heartbeat and switches the station to Error when no reply comes;
 * the other reads the total alarm block once per second. SystemRun orders the start-up:
 * GetFormulaDetail, then InitScaleQueue_ChannelNO, then UpdateEndQueue, then StartupRun, then the
 * Ready state.
 */
using AutoScale.BLL.Forms;
using AutoScale.Model;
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
using System.Timers;
using System.Windows.Controls;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using static Common.Log;
using AutoScale.BLL;
using System.Windows.Documents;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale_2412.xaml 的互動邏輯
    /// </summary>
    public partial class MicroScale_2412 : UserControl
    {
        /// <summary>
        /// Static, so one subscriber list is shared by every MicroScale_2412 instance; UpdateQueue
        /// raises it on a separate task.
        /// </summary>
        public static event QueueChangeEventArgs QueueChange;

        /// <summary>
        /// Refreshes Drop, Inch, Overproof, Speed2 and Speed3 on the first work command's formulas
        /// from the first table of the work order's update parameters. The result depends only on
        /// whether listWorkCommandModels has an entry, so a null DataSet or no matching channel
        /// still returns true.
        /// </summary>
        bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {
                DataSet dsDetail = b_WorkOrder.GetWorkOrderUpdateParameter(strWorkOrderNO);
                if (dsDetail != null && dsDetail.Tables.Count > 0)
                {
                    if (listWorkCommandModels.Count > 0 && listWorkCommandModels[0].listFormulaModels.Count > 0)
                    {
                        foreach (FormulaModel f in listWorkCommandModels[0].listFormulaModels)
                        {
                            // Every formula is checked against every row, so if two rows share a
                            // ChannelNo the later row's values are the ones kept.
                            foreach (DataRow item in dsDetail.Tables[0].Rows)
                            {
                                if (f.ChannelNo == item["ChannelNo"].ToString())
                                {
                                    // DBNull turns into an empty string here, and decimal.Parse
                                    // rejects it. The exception goes to the catch and returns
                                    // false, but formulas updated before the bad row stay updated.
                                    f.Drop = decimal.Parse(item["Drop"].ToString());
                                    f.Inch = decimal.Parse(item["Inch"].ToString());
                                    f.Overproof = decimal.Parse(item["Overproof"].ToString());
                                    f.Speed2 = decimal.Parse(item["Speed2"].ToString());
                                    f.Speed3 = decimal.Parse(item["Speed3"].ToString());
                                }
                            }
                        }
                    }
                }
                if (listWorkCommandModels.Count > 0) return true; else return false;
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
                return false;
            }
        }
        /// <summary>
        /// Overwrites the tail slot of qScaleSchedulingModels with a copy of
        /// listWorkCommandModels[0] and marks it as weighing. It returns true only when the queue
        /// has slots, a work command exists and its listFormulaModels is not null.
        /// </summary>
        bool UpdateEndQueue()
        {
            try
            {
                if (qScaleSchedulingModels.Count > 0)
                {
                    // ElementAt(Count - 1) reaches the most recently enqueued slot; with 4 slots
                    // that is index 3. Both lists are emptied before the work command checks, so
                    // even a false return leaves the tail slot with empty formula lists.
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels = new List<FormulaModel>();
                    if (listWorkCommandModels.Count > 0)
                    {
                        // Also publishes the batch and work order number to the static
                        // RealTimeValue_2412 values, which are shared beyond this instance.
                        RealTimeValue_2412.CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        RealTimeValue_2412.CurrentWorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).ProductNo = listWorkCommandModels[0].ProductNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).Batch = listWorkCommandModels[0].Batch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isWeighing = true;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isComplete = listWorkCommandModels[0].isComplete;
                        if (listWorkCommandModels[0].listOutsideFormulaModels != null)
                        {
                            foreach (FormulaModel item in listWorkCommandModels[0].listOutsideFormulaModels)
                            {
                                // Each formula is rebuilt field by field, so later edits to the
                                // work command's formulas (for example by UpdateFormulaDetail) do
                                // not reach the queued slot. Only these eleven fields are copied;
                                // any other FormulaModel member keeps its default.
                                FormulaModel model = new FormulaModel();
                                model.WorkOrderNo = item.WorkOrderNo;
                                model.SetValue = item.SetValue;
                                model.Speed2 = item.Speed2;
                                model.Speed3 = item.Speed3;
                                model.ChannelNo = item.ChannelNo;
                                model.MaterialNo = item.MaterialNo;
                                model.MaterialName = item.MaterialName;
                                model.ChannelNo_Sort = item.ChannelNo_Sort;
                                model.Inch = item.Inch;
                                model.Overproof = item.Overproof;
                                model.Drop = item.Drop;
                                qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels.Add(model);
                            }
                        }
                        // The outside formulas above are already copied when this check fails, so
                        // a false return can leave a slot with outside formulas but no main
                        // formulas.
                        if (listWorkCommandModels[0].listFormulaModels != null)
                        {
                            foreach (FormulaModel item in listWorkCommandModels[0].listFormulaModels)
                            {
                                FormulaModel model = new FormulaModel();
                                model.WorkOrderNo = item.WorkOrderNo;
                                model.SetValue = item.SetValue;
                                model.Speed2 = item.Speed2;
                                model.Speed3 = item.Speed3;
                                model.ChannelNo = item.ChannelNo;
                                model.MaterialNo = item.MaterialNo;
                                model.MaterialName = item.MaterialName;
                                model.ChannelNo_Sort = item.ChannelNo_Sort;
                                model.Inch = item.Inch;
                                model.Overproof = item.Overproof;
                                model.Drop = item.Drop;
                                qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(model);
                            }
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
                return false;
            }
        }
        /// <summary>
        /// Resets the tail slot to an idle state: no work order, batch 0, not weighing. It then
        /// adds one placeholder formula per channel label, with the label stored in WorkOrderNo.
        /// CurrentBatch, ProductNo and isComplete keep their old values, and the method returns
        /// true even when the queue is empty.
        /// </summary>
        bool UpdateEndEmptyQueue()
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
                    // strChannelNo is null until InitScaleQueue_ChannelNO has run; in that case
                    // the slot gets no placeholders.
                    if (strChannelNo != null)
                    {
                        foreach (string item in strChannelNo)
                        {
                            FormulaModel model = new FormulaModel();
                            model.WorkOrderNo = item;
                            qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(model);
                        }
                    }
                }
                return true;
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
                return false;
            }
        }
        /// <summary>
        /// Returns 0 for success or manual mode, where nothing is started, and 1 for any failure.
        /// UpdateEndQueue's result is ignored, so start-up continues even if the tail slot could
        /// not be filled.
        /// </summary>
        public int SystemRun()
        {
            try
            {
                if (runningType == RunningType.Manual) return 0;
                bool isSuccess = GetFormulaDetail();
                if (isSuccess)
                {
                    // InitScaleQueue_ChannelNO must come before UpdateEndQueue: it clears and
                    // refills the queue, so calling it afterwards would wipe the copied work
                    // command.
                    bool ScaleQueue = InitScaleQueue_ChannelNO();
                    UpdateEndQueue();
                    if (ScaleQueue)
                    {
                        StartupRun();
                        RealTimeValue_2412.RealTimeWeighing.CorrectBarcode = "";
                        RealTimeValue_2412.listWeighingErrorNotifys.Clear();
                        // Dispatcher.Invoke runs the state change synchronously on btnStart's
                        // thread, so SystemRun can be called from a background thread.
                        btnStart.Dispatcher.Invoke(new Action(() =>
                        {
                            MState = StateMachine.Ready;
                        }));
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
                return 1;
            }
        }
        void WriteSysteReady(string strValue)
        {
            PCReady(strValue);
        }

        /// <summary>
        /// Handshake: isReady is cleared, the value is written to the PCReady address of the
        /// Interaction group, and FpSystemReady_WriteSeriesDataComplete sets isReady when the write
        /// is acknowledged. The caller is blocked for up to about 3 seconds. Without an
        /// acknowledgement, PCReady calls itself again on a BackgroundWorker, so retries continue
        /// with no count limit until one succeeds.
        /// </summary>
        void PCReady(string strValue)
        {
            try
            {
                isReady = false;
                // If the Interaction group or the PCReady device is absent, this throws a
                // NullReferenceException. The outer catch logs it, and no retry is scheduled in
                // that case.
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCReady").FirstOrDefault();
                ((FatekProtocolYH)FpSystemReady).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.IsOn, device.IO_Address, new string[] { strValue });
                using (Task task = new Task(() =>
                {
                    // j runs from 0 to 29, giving 30 checks 100 ms apart, about 3000 ms in total.
                    for (int j = 0; j * 100 < 3000; j++)
                    {
                        if (isReady) break;
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (!isReady)
                {
                    try
                    {
                        using (BackgroundWorker o = new BackgroundWorker())
                        {
                            o.DoWork += (send, args) =>
                            {
                                PCReady(strValue);
                            };
                            o.RunWorkerCompleted += (send, args) =>
                            {
                                o.Dispose();
                            };
                            o.RunWorkerAsync();
                        }
                    }
                    catch (Exception exp)
                    {
                        Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }
        /// <summary>
        /// Completion handler for the ready write. Setting isReady is what lets the polling loop in
        /// PCReady stop early. Each returned point is logged with its value passed through
        /// Convert16To10.
        /// </summary>
        private void FpSystemReady_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isReady = true;
                arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    arrLog.Add(StationName + " 系统启动 " + key + " " + Function.GetIns().Convert16To10(pointValue[key]));
                }
                Log.GetIns().WriteReadmeLog(arrLog, LogType.ReadmeLog);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }
        /// <summary>
        /// Rebuilds the scheduling state from BarrelNum and always returns true unless something
        /// throws. For example, BarrelNum = 8 gives ScaleIndex = [3,2,1,0], labels NO.01 to NO.08
        /// and 4 empty slots. An odd value such as 7 gives 3 slots but 7 labels, because of integer
        /// division.
        /// </summary>
        bool InitScaleQueue_ChannelNO()
        {
            try
            {
                ScaleIndex = new int[BarrelNum / 2];
                // i counts down while j counts up, so ScaleIndex holds the slot indexes in reverse
                // order.
                for (int i = ScaleIndex.Length - 1, j = 0; i >= 0; i--, j++) ScaleIndex[j] = i;
                strChannelNo = new string[BarrelNum];
                // The format "00" pads to two digits, so 1 becomes NO.01 and 12 becomes NO.12.
                for (int i = 0; i < strChannelNo.Length; i++) strChannelNo[i] = "NO." + (i + 1).ToString("00");
                // Clear drops any slots and work data from a previous run before the fresh empty
                // slots are added.
                qScaleSchedulingModels.Clear();
                for (int i = 0; i < BarrelNum / 2; i++)
                {
                    // ScaleModel is reassigned each pass, so after the loop it refers to the last
                    // enqueued slot, the same one UpdateEndQueue writes to.
                    ScaleModel = new ScaleSchedulingNotify();
                    ScaleModel.listFormulaModels = new List<FormulaModel>();
                    ScaleModel.listOutsideFormulaModels = new List<FormulaModel>();
                    ScaleModel.isWeighing = false;
                    qScaleSchedulingModels.Enqueue(ScaleModel);
                }
                return true;
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
                return false;
            }
        }

        #region PLC联机讯号控制 
        /// <summary>
        /// Starts a never-ending heartbeat task. Each cycle clears isState, sends a loopback, then
        /// waits up to 5 seconds (50 checks of 100 ms) for FpConnectionStatus_LoopBackComplete to
        /// set isState. On timeout the connection is reported as lost. Calling this twice would
        /// start two loops sharing isState.
        /// </summary>
        private void TestPLCState()
        {
            try
            {
                var task = new Task(() => 
                {
                    while (true)
                    {
                        Thread.Sleep(sleepTime);
                        isState = false;
                        GC.Collect();
                        ((FatekProtocolYH)FpConnectionStatus).LoopBack(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Check, "ABC");
                        // The first wait uses whatever sleepTime held on entry; after that, each
                        // cycle pauses 5000 ms before the next loopback, so a cycle lasts 5 to 10
                        // seconds.
                        sleepTime = 5000;
                        for (int i = 0; i * 100 < 5000; i++)
                        {
                            if (isState) break;
                            Thread.Sleep(100);
                        }

                        if (isState) continue;
                        else
                            isPLCStateChange(false);
                    }
                });
                task.Start();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }


        /// <summary>
        /// Any non-empty reply counts as the PLC being alive. An empty dictionary leaves isState
        /// false, so the heartbeat times out and reports the connection as lost.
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
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }

        /// <summary>
        /// Records the connection state. A reconnection only changes anything when RunningState is
        /// Error: the buttons come back as 1 for AUTO and 2 for Manual, and other modes leave them
        /// unchanged. RunningState itself is not reset here.
        /// </summary>
        private void isPLCStateChange(bool isConnection)
        {
            try
            {
                isCurrentConnection = isConnection;
                if (isConnection)
                {
                    if ((RunningState == StateMachine.Error))
                    {
                        btnStart.Dispatcher.Invoke(new Action(() =>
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
                else
                {
                    // The guard makes repeated heartbeat failures set Error and hide the buttons
                    // (showButton 0) only once, until a reconnection intervenes.
                    if ((RunningState != StateMachine.Error))
                    {
                        RealTimeValue_2412.runningState = StateMachine.Error;
                        RunningState = StateMachine.Error;
                        showButton(0);
                    }
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }
        #endregion


        #region 启动暫停

        /// <summary>
        /// Uses the same handshake as PCReady, writing "1" to the PCPaused address. The station
        /// only enters Pause in FpPauseON_WriteSeriesDataComplete, after the PLC acknowledges, and
        /// unacknowledged writes are retried without limit on a BackgroundWorker.
        /// </summary>
        private void PauseON()
        {
            try
            {
                isPauseON = false;
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCPaused").FirstOrDefault();
                ((FatekProtocolYH)FpPauseON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.IsOn, device.IO_Address, new string[] { "1" });
                using (Task task = new Task(() =>
                {
                    for (int j = 0; j * 100 < 3000; j++)
                    {
                        if (isPauseON) break;
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (!isPauseON)
                {
                    using (BackgroundWorker o = new BackgroundWorker())
                    {
                        o.DoWork += (send, args) =>
                        {
                            PauseON();
                        };
                        o.RunWorkerCompleted += (send, args) =>
                        {
                            o.Dispose();
                        };
                        o.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }
        /// <summary>
        /// Sets isPauseON to end PauseON's wait, moves the state machine to Pause on the UI thread,
        /// and logs the event to the process log.
        /// </summary>
        private void FpPauseON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseON = true;
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.Pause;
                }));
                arrLog = new ArrayList();
                arrLog.Add("PC 暂停 讯号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.ProcessLog);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }
        /// <summary>
        /// Writes "0" to the same PCPaused address as PauseON. It uses its own flag and protocol
        /// object (FpPauseOFF), so an acknowledgement from a pause-on write cannot satisfy this
        /// wait.
        /// </summary>
        private void PauseOFF()
        {
            try
            {
                isPauseOFF = false;
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCPaused").FirstOrDefault();
                ((FatekProtocolYH)FpPauseOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.IsOn, device.IO_Address, new string[] { "0" });
                using (Task task = new Task(() =>
                {
                    for (int j = 0; j * 100 < 3000; j++)
                    {
                        if (isPauseOFF) break;
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (!isPauseOFF)
                {
                    using (BackgroundWorker o = new BackgroundWorker())
                    {
                        o.DoWork += (send, args) =>
                        {
                            PauseOFF();
                        };
                        o.RunWorkerCompleted += (send, args) =>
                        {
                            o.Dispose();
                        };
                        o.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }
        /// <summary>
        /// Sets isPauseOFF to end PauseOFF's wait and puts the state machine back to RUNNING on the
        /// UI thread.
        /// </summary>
        private void FpPauseOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseOFF = true;
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    MState = StateMachine.RUNNING;
                }));
                arrLog = new ArrayList();
                arrLog.Add("PC 暂停 讯号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.ProcessLog);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }
        #endregion

        #region 配方队列
        /// <summary>
        /// Raises QueueChange on a new task, so subscribers run off the caller's thread and this
        /// method returns before they finish. Subscribers that touch UI controls must marshal
        /// through a Dispatcher. The null check skips raising when nobody has subscribed.
        /// </summary>
        public static void UpdateQueue()
        {
            try
            {
                Task task = new Task(() =>
                {
                    if (QueueChange != null) QueueChange();
                });
                task.Start();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }

        /// <summary>
        /// Static like QueueChange, so its subscriber list is shared by every station instance.
        /// </summary>
        public static event BatchCompleteEventArgs BatchComplete;
        #endregion

        #region PLC异常讯号
        /// <summary>
        /// The TotalAlarm device in the PLCAlarm group is looked up once, before the loop starts; a
        /// missing group throws here and no polling starts. After that, the task requests the alarm
        /// block every second forever, and the values come back through FpAlarm's completion event
        /// rather than from this method.
        /// </summary>
        private void GetRealTimeAlarm()
        {
            try
            {
                Device RealTimeAlarm = deviceService.listGroups.Where(g => g.Name == "PLCAlarm").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "TotalAlarm").FirstOrDefault();
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        ((FatekProtocolYH)FpAlarm).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Read, RealTimeAlarm.IO_Address, RealTimeAlarm.Length);
                        Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }
        #endregion
    }
}
