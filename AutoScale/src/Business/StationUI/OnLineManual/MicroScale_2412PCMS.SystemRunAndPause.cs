/*
 * Handles startup, PLC link monitoring, pause and resume, and alarm polling for the scale station
 * control. SystemRun loads the formula, builds the scale-head queue and channel labels, starts the
 * run and moves the state machine to Ready. Each PLC write (PCReady, PCPaused on or off) follows
 * one handshake: clear a flag, send a discrete write, check the flag every 100 ms for up to 3 s,
 * and retry on a BackgroundWorker if the matching WriteSeriesDataComplete handler has not set it.
 * A background loop sends a loopback every 5 s and moves the station into or out of Error
 * depending on whether the reply handler sets isState. UI state changes go through the btnStart
 * dispatcher.
 */
using AutoScale.Business.PropertyUI;
using Common;
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using AutoScale.Business.Common.SystemClass;
using FatekProtocolYH = DeviceService.FatekProtocolYH;
using CommandCode = DeviceService.CommandCode;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScale_2412PCMS.xaml 的互動邏輯
    /// </summary>
    public partial class MicroScale_2412PCMS : UserControl
    {
        /// <summary>
        /// 一开始构造函数执行的时候启动SystemRun
        /// </summary>
        /// <returns></returns>
        public int SystemRun()
        {
            try
            {
                // In Manual mode all setup is skipped and 0 (success) is returned; the method
                // returns 1 for every failure path.
                if (runningType == RunningType.Manual)
                {
                    return 0;
                }
                //調取物料模板數據
                bool flag = GetFormulaDetail();
                // If the formula data cannot be loaded, the method returns 1 without touching the
                // queues or the state machine.
                if (flag)
                {
                    //初始化秤頭佇列與通道號
                    bool isInitScale_CN = InitScaleQueue_ChannelNO();
                    //更新結束佇列
                    bool isUpdateEndQ = UpdateEndQueue();
                    // The end-queue result only decides whether AddMSScaleSchedulingModelsIn runs;
                    // it has no effect on the return value.
                    if (isUpdateEndQ)
                    {
                        ScaleSchedulingNotify ms = new ScaleSchedulingNotify();
                        ms.isWeighing = false;
                        AddMSScaleSchedulingModelsIn();
                    }
                    // Only the scale-queue initialisation decides success, so a failed end-queue
                    // update still leads to StartupRun and Ready.
                    if (isInitScale_CN)
                    {
                        StartupRun();
                        // The barcode and the error notification list are reset before the state
                        // changes, so the new run starts with neither.
                        RealTimeValue_2412MS.RealTimeWeighing.CorrectBarcode = "";
                        RealTimeValue_2412MS.listWeighingErrorNotifys.Clear();
                        // Invoke blocks until the UI thread has set MState, so the state is
                        // already Ready when 0 is returned.
                        btnStart.Dispatcher.Invoke(new Action(delegate ()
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
            catch (Exception e)
            {
                // Any exception during setup is logged and reported as 1, the same code as a
                // failed step.
                Log.GetIns().WriteErrorLog(e, Log.LogType.OutConsole);
                return 1;
            }
        }
        /// <summary>
        /// 系統啟動信號
        /// </summary>
        /// <param name="strValue"></param>
        private void WriteSysteReady(string strValue)
        {
            PCReady(strValue);
        }

        private void PCReady(string strValue)
        {
            try
            {
                
                // The flag is cleared before the write, so only a completion arriving after this
                // write can end the wait; FpSystemReady_WriteSeriesDataComplete sets it back to
                // true.
                this.isReady = false;
                // The IO address comes from the "PCReady" point in the "Interaction" group of the
                // device configuration.
                Device d_systemReady = deviceService.listGroups
                    .Where(g => g.Name == "Interaction").FirstOrDefault().listDevices
                    .Where(t => t.Title == "PCReady").FirstOrDefault();
                ((FatekProtocolYH)this.FpSystemReady).WriteSeriesData(this.deviceService.IP
                    , int.Parse(this.deviceService.Port)
                    , this.deviceService.StationNo
                    , CommandCode.WriteSeriesDiscrete
                    , d_systemReady.IO_Address
                    , new string[] { strValue });
                // The loop runs while looptime*100 < 3000, so it checks at most 30 times, 100 ms
                // apart, and stops early once isReady is true. Wait blocks the calling thread for
                // up to about 3 s.
                using (Task cycleTask = new Task(() =>
                {
                    int looptime = 0;
                    while ((looptime * 100) < 3000)
                    {
                        if (isReady)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        looptime++;
                    }
                }
         ))
                {
                    cycleTask.Start();
                    cycleTask.Wait();
                }

                // Without an acknowledgement, the whole write-and-wait runs again on a
                // BackgroundWorker thread. Each attempt that times out starts another, so retries
                // go on until a completion arrives, and the current caller is not blocked by them.
                if (!isReady)
                {
                    using (var w = new System.ComponentModel.BackgroundWorker())
                    {
                        w.DoWork += (send, args) =>
                            PCReady(strValue);

                        w.RunWorkerCompleted += (send, args) =>
                        {
                            w.Dispose();
                        };
                        w.RunWorkerAsync();
                    }

                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        /// <summary>
        /// Completion handler for the PCReady write. It sets isReady, which ends the polling in
        /// PCReady, then logs each written point with its value converted from hexadecimal to
        /// decimal by Convert16To10.
        /// </summary>
        private void FpSystemReady_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            
            try
            {
                
                this.isReady = true;
                arrLog = new ArrayList();
                foreach (string tempPointNo in pointValue.Keys)
                {
                    arrLog.Add(StationName + " 系统启动 " + tempPointNo + " " + Function.GetIns().Convert16To10(pointValue[tempPointNo]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OutService);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        /// <summary>
        /// 根據秤斗數量初始化ScaleIndex 秤頭狀態queue
        /// </summary>
        /// <returns></returns>
        private bool InitScaleQueue_ChannelNO()
        {
            try
            {
                // There is one scale head per two barrels, and the index is filled in descending
                // order. For example, BarrelNum 8 gives length 4 holding 3,2,1,0. Integer division
                // drops an odd barrel, so BarrelNum 7 gives 3 heads.
                ScaleIndex = new int[BarrelNum / 2];
                int tempNum = 0;
                for (int i = ScaleIndex.Length - 1; i >= 0; i--)
                {
                    ScaleIndex[tempNum] = i;
                    tempNum++;
                }
                // One label per barrel, 1-based and two digits: 8 barrels yield "NO.01" through
                // "NO.08".
                strChannelNo = new string[BarrelNum];
                for (int i = 0; i < strChannelNo.Length; i++)
                {
                    strChannelNo[i] = "NO." + (i + 1).ToString("00");
                }
                // The queue is cleared before refilling, so repeated calls do not stack entries.
                // It ends with one idle model per scale head, each with empty formula lists.
                qScaleSchedulingModels.Clear();
                for (int i = 0; i < BarrelNum / 2; i++)
                {
                    // ScaleModel is a field reassigned on each pass, so after the loop it refers
                    // to the last model enqueued.
                    ScaleModel = new ScaleSchedulingNotify();
                    ScaleModel.listFormulaModels = new List<FormulaModel>();
                    ScaleModel.listOutsideFormulaModels = new List<FormulaModel>();
                    ScaleModel.isWeighing = false;
                    qScaleSchedulingModels.Enqueue(ScaleModel);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
                return false;
            }
        }


        #region 通訊狀態檢查
        /// <summary>
        /// 通訊狀態檢查(只做一次)
        /// </summary>
        private void TestPLCState()
        {
            try
            {
                // This task never exits, so it runs for the lifetime of the control. Each cycle
                // sleeps sleepTime, clears isState and sends loopback data "ABC". It then waits up
                // to 5000 ms (50 checks of 100 ms) for FpConnectionStatus_LoopBackComplete to set
                // isState.
                Task TestPLCState = new Task(() =>
                 {
                     while (true)
                     {
                         Thread.Sleep(sleepTime);
                         isState = false;
                         GC.Collect();
                         ((FatekProtocolYH)this.FpConnectionStatus).LoopBack(this.deviceService.IP
                             , int.Parse(this.deviceService.Port)
                             , this.deviceService.StationNo
                             , CommandCode.LoopBack
                             , "ABC");
                         // From the second cycle on, the interval is fixed at 5000 ms, so the
                         // initial value of sleepTime only delays the first probe.
                         sleepTime = 5000;
                         int looptime = 0;
                         while ((looptime * 100) < 5000)
                         {
                             if (isState)
                             {
                                 break;
                             }
                             Thread.Sleep(100);
                             looptime++;
                         }

                         // On a reply, the handler has already reported the connection as
                         // restored, so only a timeout needs handling here: it reports the link as
                         // lost.
                         if (isState)
                         {
                             continue;
                         }
                         else
                         {
                             isPLCStateChange(false);
                         }

                     }
                 });
                TestPLCState.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        /// <summary>
        /// Any non-empty reply counts as a live link; an empty dictionary leaves isState false, so
        /// the probe times out.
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        /// <summary>
        /// Stores the link flag and changes state only on a transition. Reconnecting acts only
        /// while RunningState is Error, and disconnecting acts only while it is not, so repeated
        /// calls with the same value do nothing more.
        /// </summary>
        private void isPLCStateChange(bool isConnection)
        {
            try
            {
                this.isCurrentConnection = isConnection;
                if (isConnection)
                {
                    if (this.RunningState == StateMachine.Error)
                    {
                        btnStart.Dispatcher.Invoke(new Action(delegate ()
                        {
                            MState = MState;
                        }));
                        // On recovery the buttons are restored by mode: code 1 for AUTO, 2 for
                        // Manual. Any other running type leaves them as they are.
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
                    if (this.RunningState != StateMachine.Error)
                    {
                        // Both the shared RealTimeValue_2412MS state and this control's
                        // RunningState become Error, and showButton(0) applies the error button
                        // layout.
                        RealTimeValue_2412MS.runningState = StateMachine.Error;
                        this.RunningState = StateMachine.Error;
                        showButton(0);
                        
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        #endregion


        #region 暫停
        /// <summary>
        /// 暫停開關ON
        /// </summary>
        private void PauseON()
        {
            try
            {
                // Same handshake as PCReady, writing "1" to the "PCPaused" point. Only
                // FpPauseON_WriteSeriesDataComplete sets isPauseON, and that handler also moves
                // MState to Pause, so the UI shows Pause only after the PLC write completes.
                this.isPauseON = false;
                Device d_systemReady = deviceService.listGroups
                    .Where(g => g.Name == "Interaction").FirstOrDefault().listDevices
                    .Where(t => t.Title == "PCPaused").FirstOrDefault();
                ((FatekProtocolYH)this.FpPauseON).WriteSeriesData(this.deviceService.IP
                    , int.Parse(this.deviceService.Port)
                    , this.deviceService.StationNo
                    , CommandCode.WriteSeriesDiscrete
                    , d_systemReady.IO_Address
                    , new string[] { "1" });
                using (Task cycleTask = new Task(() =>
                {
                    int looptime = 0;
                    while ((looptime * 100) < 3000)
                    {
                        if (isPauseON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        looptime++;
                    }
                }
         ))
                {
                    cycleTask.Start();
                    cycleTask.Wait();
                }

                // An unacknowledged pause write is retried on a BackgroundWorker, repeating until
                // a completion arrives.
                if (!isPauseON)
                {
                    using (var w = new System.ComponentModel.BackgroundWorker())
                    {
                        w.DoWork += (send, args) =>
                            PauseON();

                        w.RunWorkerCompleted += (send, args) =>
                        {
                            w.Dispose();
                        };
                        w.RunWorkerAsync();
                    }

                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        /// <summary>
        /// The flag is set first so the polling loop in PauseON can finish; the UI state change and
        /// the log note follow.
        /// </summary>
        private void FpPauseON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                this.isPauseON = true;
                this.btnStart.Dispatcher.Invoke(new Action(delegate ()
                {
                    MState = StateMachine.Pause;
                }));
                arrLog = new ArrayList();
                arrLog.Add("PC 暂停 讯号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Note);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        private void PauseOFF()
        {
            try
            {
                // Mirror of PauseON: it writes "0" to the same "PCPaused" point through
                // FpPauseOFF, and its completion handler returns MState to RUNNING. Each direction
                // has its own flag and protocol object, so each waits only for its own
                // acknowledgement.
                this.isPauseOFF = false;
                Device d_systemReady = deviceService.listGroups
                    .Where(g => g.Name == "Interaction").FirstOrDefault().listDevices
                    .Where(t => t.Title == "PCPaused").FirstOrDefault();
                ((FatekProtocolYH)this.FpPauseOFF).WriteSeriesData(this.deviceService.IP
                    , int.Parse(this.deviceService.Port)
                    , this.deviceService.StationNo
                    , CommandCode.WriteSeriesDiscrete
                    , d_systemReady.IO_Address
                    , new string[] { "0" });
                using (Task cycleTask = new Task(() =>
                {
                    int looptime = 0;
                    while ((looptime * 100) < 3000)
                    {
                        if (isPauseOFF)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        looptime++;
                    }
                }
         ))
                {
                    cycleTask.Start();
                    cycleTask.Wait();
                }

                // An unacknowledged resume write is retried the same way, on a new
                // BackgroundWorker each time.
                if (!isPauseOFF)
                {
                    using (var w = new System.ComponentModel.BackgroundWorker())
                    {
                        w.DoWork += (send, args) =>
                            PauseOFF();

                        w.RunWorkerCompleted += (send, args) =>
                        {
                            w.Dispose();
                        };
                        w.RunWorkerAsync();
                    }

                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        /// <summary>
        /// Ends the wait in PauseOFF, sets MState to RUNNING on the UI thread and logs a note that
        /// the pause signal is off.
        /// </summary>
        private void FpPauseOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseOFF = true;
                btnStart.Dispatcher.Invoke(new Action(delegate ()
                {
                    MState = StateMachine.RUNNING;
                }));
                arrLog = new ArrayList();
                arrLog.Add("PC 暂停 讯号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Note);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        #endregion

        #region 追踪Queue變化 / 批次完成更新訊息
        /// <summary>
        /// 修改
        /// </summary>
        public static event QueueChangeEventArgs QueueChange;

        /// <summary>
        /// 更新
        /// </summary>
        public static void UpdateQueue()
        {
            try
            {
                // The event is raised on a new task, so UpdateQueue returns at once and
                // subscribers run off the caller's thread. The null check skips raising when there
                // are no subscribers. A subscriber's exception is thrown inside the task, not into
                // this try block.
                Task TaskUpdateQueue = new Task(() =>
                {
                    if (QueueChange != null)
                        QueueChange();
                });
                TaskUpdateQueue.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }

        public static event BatchCompleteEventArgs BatchComplete;

        #endregion

        #region RealTimeAlarm
        private void GetRealTimeAlarm()
        {
            try
            {
                // The "TotalAlarm" point of the "PLCAlarm" group is looked up once, before the
                // loop, and its address and length are reused on every read.
                Device d_RealTimeAlarm = deviceService.listGroups
                    .Where(g => g.Name == "PLCAlarm").FirstOrDefault().listDevices
                    .Where(t => t.Title == "TotalAlarm").FirstOrDefault();
                // Endless task that issues a discrete read of the alarm bits about once per
                // second. The loop only sends the request and does nothing else with the read.
                Task TaskGetRealTimeAlarm = new Task(() =>
                {
                    while (true)
                    {
                        ((FatekProtocolYH)FpAlarm).ReadSeriesData(this.deviceService.IP
                            , int.Parse(this.deviceService.Port)
                            , this.deviceService.StationNo
                            , CommandCode.ReadSeriesDiscrete
                            , d_RealTimeAlarm.IO_Address
                            , d_RealTimeAlarm.Length);
                        Thread.Sleep(1000);
                    }
                });
                TaskGetRealTimeAlarm.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OutConsole);
            }
        }
        #endregion
    }
}
