/*
 * Runs a four-point PLC handshake for one device group over the Fatek protocol and reports the end
 * of it through DeviceActionComplete. DeviceAction writes the Start point on, and each step's
 * write acknowledgement or read result starts the next step: Request on, poll Receive until it
 * reads 1, Request off, poll Complete until it reads 0, then Start off, after which the event
 * fires with "0". Each step has its own FatekProtocol instance and its own bool flag. The step
 * that hands over clears the next flag and the callback sets it again, so a true flag means that
 * step is done or idle. Writes that get no acknowledgement within about 3 seconds are resent on a
 * new background worker, while the two reads are polled every 200 ms until the expected value
 * arrives.
 */
using AutoScale.Business.Common.SystemClass;
using Common;
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Common.Log;

namespace AutoScale.Business.Common.Device
{
    /// <summary>
    /// An instance handles one group at a time. The step flags and the log list are instance fields
    /// shared by the caller thread, the worker threads and the protocol callback threads.
    /// </summary>
    public class MasterNotify
    {
        /// <summary>
        /// Handlers receive "0" when the Start point has been switched off at the end of a full
        /// run, and "1" when DeviceAction finds the group missing or holding fewer than four
        /// devices.
        /// </summary>
        public delegate void DeviceActionEventArgs(string ActionEventArgs);

        /// <summary>
        /// Invoked directly, with "1" on the caller's thread inside DeviceAction and with "0" on
        /// the thread that raises the final Start OFF acknowledgement.
        /// </summary>
        public event DeviceActionEventArgs DeviceActionComplete = null;

        /// <summary>
        /// One protocol object per step, each wired in the constructor to a single completion
        /// handler, so the object that raises an acknowledgement tells which step it belongs to.
        /// </summary>
        private FatekProtocol FpStartON;
        private FatekProtocol FpStartOFF;
        private FatekProtocol FpRequestON;
        private FatekProtocol FpRequestOFF;
        private FatekProtocol FpReceive;
        private FatekProtocol FpComplete;

        /// <summary>
        /// The group whose listDevices supplies the Start, Request, Receive and Complete points,
        /// looked up by Title at each step.
        /// </summary>
        Group NotifyGroup = null;
        string IP = "";
        string Port = "";
        string StationNo = "";

        /// <summary>
        /// Replaced by a new list before each log write, so each WriteReadmeLog call gets only its
        /// own lines.
        /// </summary>
        ArrayList arrLog = new ArrayList();

        /// <summary>
        /// A false flag means its step is waiting for an acknowledgement or an expected read value.
        /// All flags start true, so a stray callback does nothing before a run begins.
        /// </summary>
        bool isStartON = true;
        bool isStartOFF = true;
        bool isRequestON = true;
        bool isRequestOFF = true;
        bool isReceive = true;
        bool isComplete = true;

        /// <summary>
        /// The constructor only stores IP, Port and StationNo. Port is parsed with int.Parse at
        /// every write and read, so a non-numeric port shows up as a logged exception in the first
        /// step, not here.
        /// </summary>
        public MasterNotify(Group NotifyGroup, string IP, string Port, string StationNo)
        {
            this.NotifyGroup = NotifyGroup;
            this.IP = IP;
            this.Port = Port;
            this.StationNo = StationNo;

            // The cast to FatekProtocolYH exposes the completion events. The four write steps
            // subscribe to WriteSeriesDataComplete and the two polling steps to
            // ReadSeriesDataComplete.
            FpStartON = new FatekProtocol();
            ((FatekProtocolYH)FpStartON).WriteSeriesDataComplete += FpStartON_WriteSeriesDataComplete;

            FpStartOFF = new FatekProtocol();
            ((FatekProtocolYH)FpStartOFF).WriteSeriesDataComplete += FpStartOFF_WriteSeriesDataComplete;

            FpRequestON = new FatekProtocol();
            ((FatekProtocolYH)FpRequestON).WriteSeriesDataComplete += FpRequestON_WriteSeriesDataComplete;

            FpRequestOFF = new FatekProtocol();
            ((FatekProtocolYH)FpRequestOFF).WriteSeriesDataComplete += FpRequestOFF_WriteSeriesDataComplete;

            FpReceive = new FatekProtocol();
            ((FatekProtocolYH)FpReceive).ReadSeriesDataComplete += FpReceive_ReadSeriesDataComplete;

            FpComplete = new FatekProtocol();
            ((FatekProtocolYH)FpComplete).ReadSeriesDataComplete += FpComplete_ReadSeriesDataComplete;
        }

        #region public method

        /// <summary>
        /// Starts a run and returns at once, and the handshake continues on a background worker and
        /// on protocol callback threads. Flags left false by an interrupted run still let their
        /// callbacks act, and InitLoad resets them.
        /// </summary>
        public void DeviceAction()
        {
            try
            {
                // Four is the number of point titles a run looks up. Only the count is checked
                // here. A title that is absent gives a null device and a logged exception in the
                // step that needs it.
                if (this.NotifyGroup != null &&
                    this.NotifyGroup.listDevices != null &&
                    this.NotifyGroup.listDevices.Count >= 4)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(NotifyGroup.Name + "=>Start ON");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                    using (var backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) => { isStartON = false; StartONAction(); };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                    DeviceActionComplete("1");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Returns every flag to its idle value. A polling loop then ends on its next pass and a
        /// wait loop ends without a retry. Late acknowledgements are ignored, because the callbacks
        /// act only on a false flag.
        /// </summary>
        public void InitLoad()
        {
            isComplete = true;
            isReceive = true;
            isRequestOFF = true;
            isRequestON = true;
            isStartOFF = true;
            isStartON = true;
        }

        #endregion

        #region 動作動令(啟動點 ON)

        /// <summary>
        /// Writes 1 to the Start point, then holds its own thread until the acknowledgement sets
        /// isStartON or the wait runs out. It is entered on a worker from DeviceAction and from its
        /// own retries.
        /// </summary>
        private void StartONAction()
        {
            try
            {
                // The flag is cleared by DeviceAction before the first write is sent, because the
                // completion callback may fire before the wait loop starts. A retry leaves it
                // cleared, so only one acknowledgement of any attempt starts the next step.

                SystemClass.Device DeviceOperate = NotifyGroup.listDevices.Where(t => t.Title == "Start").FirstOrDefault();

                ((FatekProtocolYH)FpStartON).WriteSeriesData(IP, int.Parse(Port), StationNo, CommandCode.Force_ON, DeviceOperate.IO_Address, new string[] { "1" });

                // The inner task is started and waited on at once, so the calling thread stays
                // blocked for the whole wait.
                using (Task ChkOperateTask = new Task(() =>
                {
                    int WaitTime = 0;
                    // Sleeps 100 ms per pass while WaitTime * 100 < 3000, so WaitTime runs from 0
                    // to 29. That gives at most 30 passes, about 3 seconds, for this attempt.
                    while (WaitTime * 100 < 3000)
                    {
                        if (isStartON)
                            break;
                        Thread.Sleep(100);
                        WaitTime++;
                    }
                }))
                {
                    ChkOperateTask.Start();
                    ChkOperateTask.Wait();
                }

                // A flag still false after the wait means no acknowledgement came. The whole write
                // is then sent again on a fresh worker with no cap on attempts, and this call
                // returns.
                if (!isStartON) //定時委派若沒有回應就表示動作失敗,需重新進行動作命令流程
                {
                    using (var backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) => { StartONAction(); };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Runs on the thread that raises the protocol event and calls RequestONAction there, so
        /// the request write and its wait also hold that thread.
        /// </summary>
        private void FpStartON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The guard makes the acknowledgement count only once per run. A late callback
            // from an earlier write that arrives after a retry has already succeeded is ignored
            // instead of starting the request step a second time.
            if(!isStartON)
            {
                isStartON = true;

                arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>Start ON Complete");
                arrLog.Add("Request ON");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                // Cleared before the write is sent, so an acknowledgement that arrives at once is
                // still counted by its guard.
                isRequestON = false;
                RequestONAction();
            }
        }
        
        #endregion
        #region 動作動令(啟動點 OFF)

        /// <summary>
        /// Uses the same write, wait and retry scheme as StartONAction but writes 0 to the Start
        /// point. isStartOFF is cleared beforehand by the Complete read callback, and only this
        /// step's acknowledgement ends the run.
        /// </summary>
        private void StartOFFAction()
        {
            try
            {
                SystemClass.Device DeviceOperate = NotifyGroup.listDevices.Where(t => t.Title == "Start").FirstOrDefault();

                ((FatekProtocolYH)FpStartOFF).WriteSeriesData(IP, int.Parse(Port), StationNo, CommandCode.Force_ON, DeviceOperate.IO_Address, new string[] { "0" });

                using (Task ChkOperateTask = new Task(() =>
                {
                    int WaitTime = 0;
                    while (WaitTime * 100 < 3000)
                    {
                        if (isStartOFF)
                            break;
                        Thread.Sleep(100);
                        WaitTime++;
                    }
                }))
                {
                    ChkOperateTask.Start();
                    ChkOperateTask.Wait();
                }

                if (!isStartOFF) //定時委派若沒有回應就表示動作失敗,需重新進行動作命令流程
                {
                    using (var backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) => { StartOFFAction(); };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Final step of the run. The guarded acknowledgement raises DeviceActionComplete with "0",
        /// and an exception thrown by a handler is caught and logged here.
        /// </summary>
        private void FpStartOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (!isStartOFF)
                {
                    isStartOFF = true;

                    arrLog = new ArrayList();
                    arrLog.Add(NotifyGroup.Name + "=>Start OFF Compete");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                    DeviceActionComplete("0");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }
        
        #endregion
        #region 有效下令(請求點 ON)

        /// <summary>
        /// Writes 1 to the Request point with the same 30 × 100 ms wait and retry as StartONAction.
        /// The Start ON callback clears isRequestON before the first call.
        /// </summary>
        private void RequestONAction()
        {
            try
            {
                SystemClass.Device DeviceOperate = NotifyGroup.listDevices.Where(t => t.Title == "Request").FirstOrDefault();

                ((FatekProtocolYH)FpRequestON).WriteSeriesData(IP, int.Parse(Port), StationNo, CommandCode.Force_ON, DeviceOperate.IO_Address, new string[] { "1" });

                using (Task ChkOperateTask = new Task(() =>
                {
                    int WaitTime = 0;
                    while (WaitTime * 100 < 3000)
                    {
                        if (isRequestON)
                            break;
                        Thread.Sleep(100);
                        WaitTime++;
                    }
                }))
                {
                    ChkOperateTask.Start();
                    ChkOperateTask.Wait();
                }

                if (!isRequestON) //定時委派若沒有回應就表示動作失敗,需重新進行動作命令流程
                {
                    using (var backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) => { RequestONAction(); };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Once the Request write is acknowledged, GetReceiveON runs on this callback thread and
        /// blocks it for as long as it polls.
        /// </summary>
        private void FpRequestON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if(!isRequestON)
                {
                    isRequestON = true;

                    arrLog = new ArrayList();
                    arrLog.Add(NotifyGroup.Name + "=>Request ON Complete");
                    arrLog.Add(NotifyGroup.Name + "=>GetReceiveON");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                    GetReceiveON();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }
        
        #endregion
        #region 有效下令(請求點 OFF)

        /// <summary>
        /// Writes 0 to the Request point with the same wait and retry. This step is reached only
        /// after the Receive point has read 1.
        /// </summary>
        private void RequestOFFAction()
        {
            try
            {
                SystemClass.Device DeviceOperate = NotifyGroup.listDevices.Where(t => t.Title == "Request").FirstOrDefault();

                ((FatekProtocolYH)FpRequestOFF).WriteSeriesData(IP, int.Parse(Port), StationNo, CommandCode.Force_ON, DeviceOperate.IO_Address, new string[] { "0" });

                using (Task ChkOperateTask = new Task(() =>
                {
                    int WaitTime = 0;
                    while (WaitTime * 100 < 3000)
                    {
                        if (isRequestOFF)
                            break;
                        Thread.Sleep(100);
                        WaitTime++;
                    }
                }))
                {
                    ChkOperateTask.Start();
                    ChkOperateTask.Wait();
                }

                if (!isRequestOFF) //定時委派若沒有回應就表示動作失敗,需重新進行動作命令流程
                {
                    using (var backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) => { RequestOFFAction(); };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Hands over to GetCompleteOFF, which polls until the Complete point reads 0.
        /// </summary>
        private void FpRequestOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (!isRequestOFF)
                {
                    isRequestOFF = true;

                    arrLog = new ArrayList();
                    arrLog.Add(NotifyGroup.Name + "=>Request OFF Complete");
                    arrLog.Add(NotifyGroup.Name + "=>GetCompleteOFF");
                    Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                    GetCompleteOFF();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }
        
        #endregion
        #region 完成判定(有效下令讀取ON)

        /// <summary>
        /// Polls the Receive point until FpReceive_ReadSeriesDataComplete sees 1 and sets
        /// isReceive. There is no timeout, so a point that never reads 1 keeps this loop and its
        /// calling thread busy until InitLoad sets the flag.
        /// </summary>
        private void GetReceiveON()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>GetReceiveON Start");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                using (Task ReadTask = new Task(() =>
                {
                    // Cleared inside the task before the first read is sent, so even the first
                    // reply can end the loop.
                    isReceive = false;

                    SystemClass.Device ReadDevice = NotifyGroup.listDevices.Where(t => t.Title == "Receive").FirstOrDefault();

                    while (true)
                    {
                        if (isReceive)
                            break;

                        ((FatekProtocolYH)FpReceive).ReadSeriesData(IP, int.Parse(Port), StationNo, CommandCode.Read_01_Series, ReadDevice.IO_Address, 1);

                        // Reads one point every 200 ms. A reply that sets the flag between reads
                        // ends the loop at the next check.
                        Thread.Sleep(200);
                    }
                }))
                {
                    ReadTask.Start();
                    ReadTask.Wait();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Each read asks for one point, so the first dictionary entry is that point's value. An
        /// empty reply is ignored, and the next poll tries again.
        /// </summary>
        private void FpReceive_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue.Count > 0)
            {
                // Any value other than "1" leaves isReceive false, so polling goes on.
                if (pointValue[pointValue.Keys.First()] == "1")
                {
                    // Only the first "1" counts. Replies to reads already in flight are ignored
                    // after that, so Request OFF is written once per run.
                    if (!isReceive)
                    {
                        isReceive = true;

                        arrLog = new ArrayList();
                        arrLog.Add(NotifyGroup.Name + "=>GetReceiveON Complete");
                        arrLog.Add(NotifyGroup.Name + "=>Request OFF");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                        isRequestOFF = false;
                        RequestOFFAction();
                    }
                }
            }
        }
        
        #endregion
        #region 完成判定(有效下令讀取OFF)

        /// <summary>
        /// Mirrors GetReceiveON for the Complete point, except that the wanted value is 0. It
        /// starts only after the Request point has been written off.
        /// </summary>
        private void GetCompleteOFF()
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>GetCompleteOFF Start");
                Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                using (Task ReadTask = new Task(() =>
                {
                    isComplete = false;

                    SystemClass.Device ReadDevice = NotifyGroup.listDevices.Where(t => t.Title == "Complete").FirstOrDefault();

                    while (true)
                    {
                        if (isComplete)
                            break;

                        ((FatekProtocolYH)FpComplete).ReadSeriesData(IP, int.Parse(Port), StationNo, CommandCode.Read_01_Series, ReadDevice.IO_Address, 1);

                        Thread.Sleep(200);
                    }
                }))
                {
                    ReadTask.Start();
                    ReadTask.Wait();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Here "0" is the wanted reading, and "1" keeps the polling going. A guarded success
        /// clears isStartOFF and writes the Start point off, the last step of the run.
        /// </summary>
        private void FpComplete_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue.Count > 0)
            {
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    if (!isComplete)
                    {
                        isComplete = true;

                        arrLog = new ArrayList();
                        arrLog.Add(NotifyGroup.Name + "=>GetCompleteOFF Complete");
                        arrLog.Add(NotifyGroup.Name + "=>Start OFF");
                        Log.GetIns().WriteReadmeLog(arrLog, LogType.MasterNorify);

                        isStartOFF = false;
                        StartOFFAction();
                    }
                }
            }
        }
        
        #endregion

    }
}
