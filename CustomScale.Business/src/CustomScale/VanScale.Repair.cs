/*
 * Drives the abnormal-repair exchange between the PC and the PLC for this scale line, through the
 * driver service. Two initialisers run on background workers. One creates a "Repair" write group
 * with a 90-count timeout, and the other creates an "Abnormal" request handshake; each hooks its
 * completion events to handlers here. A DeviceActionComplete event writes the repair signal and
 * answers the handshake ON. The ON completion requests OFF, the RequestOFF completion answers OFF,
 * and the StartOFF completion reads the "M" repair detail and reports state changes. The signal
 * writer, its completion handler and the timeout share the isRepairSignal gate, and the public run
 * and give-up methods reuse the same signal write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows;
using System.ComponentModel;
using CustomScale.Business.Common.SystemManage.SystemClass;
using DriverServiceEx.ReceiveEvent;
using DriverServiceEx.Device;
using System.Threading.Tasks;
using CustomScale.Business.Common.SystemManage.SystemEnum;
using DriverServiceEx.Handshake;
using Common;
using System.Data;
using DriverServiceEx;

namespace CustomScale.Business.CustomScale
{
    /// <summary>
    /// 秤斗线
    /// </summary>
    public partial class VanScale
    {
        #region 【初始化修复子组/列/表】
        /// <summary>
        /// Creates the "Repair" write group and its timeout inside DoWork, so both exist only after
        /// the worker has run. A RepairSignal call that reaches the write before then fails inside
        /// its task and is only logged.
        /// </summary>
        private void InitLoadRepair()
        {
            try
            {
                using (BackgroundWorker backGroundInitLoad = new BackgroundWorker())
                {
                    backGroundInitLoad.DoWork += (send, args) =>
                    {
                        try
                        {
                            ISubGroupRepair = ISubServer.CreateGroup(IDeviceChannel, "Repair");
                            // The completion handler is attached before any write can be issued,
                            // so every completion stops the timer and reopens the gate.
                            ISubGroupRepair.AsyncWriteComplete += new DriverServiceEx.ReceiveEvent.AsyncWriteCompleteEventHandler(ISubGroupRepair_AsyncWriteComplete);
                            //恢复信号 超时监控
                            DountdownRepair = new Dountdown(90);
                            // Reopens isRepairSignal when no completion arrives within the
                            // Dountdown(90) period.
                            DountdownRepair.TimeElapsedComplete += new DriverServiceEx.ReceiveEvent.DountdownEventArgs(DountdownRepair_TimeElapsedComplete);
                        }
                        catch (Exception ex)
                        {
                            // A failure here leaves the group or the timer unset. It is only
                            // logged as a warning and is not retried.
                            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
                        }
                    };

                    backGroundInitLoad.RunWorkerCompleted += (send, args) =>
                    {
                        backGroundInitLoad.Dispose();
                    };
                    backGroundInitLoad.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【初始化修复子组/列/表】

        #region 【异常修复】
        #region 【写入恢复信号】
        /// <summary>
        /// 写入恢复信号
        /// </summary>
        /// <param name="value"></param>
        public void RepairSignal(bool value)
        {
            // isRepairSignal acts as a gate. It is cleared when a write is issued and set again by
            // the write-complete event, its 90 s timeout or a failed write. A call made while a write is in
            // flight is only logged and never queued, so that value is lost.
            try
            {
                #region 【开启线程，写入数据】
                if (!isRepairSignal)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("写入恢复信号值过程中........");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
                else
                {
                    // The write runs on its own task, so callers such as the handshake handlers
                    // return at once.
                    Task task = new Task(() =>
                    {
                        try
                        {
                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("PC 开始写入恢复信号值{0}", value));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);
                            isRepairSignal = false;
                            //开启超时
                            DountdownRepair.Start(new object[0]);
                            // Every item in the group gets the same text: "1" for true and "0" for
                            // false.
                            ISubGroupRepair.DeviceGroup.ListItems.ForEach(v => v.Value = (value ? "1" : "0"));

                            // The request handle encodes the value: TransactionID for true and
                            // TransactionID + 1 for false. With TransactionID 7,
                            // RepairSignal(true) sends 7 and RepairSignal(false) sends 8, and the
                            // completion handler compares the returned handle with 7 to tell which
                            // value was written.
                            ISubGroupRepair.AsyncWrite(ISubGroupRepair.DeviceGroup.ListItems.ToArray(), value ? ISubGroupRepair.DeviceGroup.TransactionID : ISubGroupRepair.DeviceGroup.TransactionID + 1);

                            arrLog = new ArrayList();
                            arrLog.Add(string.Format("PC 写入暂停值{0}结束", value));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);
                        }
                        catch (Exception ex)
                        {
                            // A failed write reopens the gate at once. If the timer was already
                            // started above, it keeps running and later reopens the gate again and
                            // logs a timeout.
                            isRepairSignal = true;
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
                        }
                    });
                    task.Start();
                }
                #endregion 【开启线程，写入数据】
            }
            catch (Exception ex)
            {
                // Only failures outside the task, such as creating or starting it, land here. They
                // set isPause and leave isRepairSignal as it was.
                isPause = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }
        }
        #endregion 【写入恢复信号】


        #region 【ISubGroupRepair 异步写事件】
        /// <summary>
        /// ISubGroupRepair 异步写事件 
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void ISubGroupRepair_AsyncWriteComplete(Item[] ItemValues, Object requestHandle)
        {
            try
            {
                // The timer is stopped and the gate reopened before anything that can throw. Even
                // a null handle or a failed item therefore still lets the next RepairSignal
                // through.
                DountdownRepair.Stop();
                isRepairSignal = true;
                int aNumber = 0;
                // If the handle's text is not an integer, aNumber stays 0 and the branch below
                // logs the False message.
                int.TryParse(requestHandle.ToString(), out aNumber);
                // Success is logged only when every item reports ResultID true. A null array or
                // any failed item ends the handler silently, with the gate already open and
                // nothing retried.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    // Matches the handle chosen in RepairSignal. A handle equal to TransactionID
                    // means the true write; anything else, normally TransactionID + 1, is read as
                    // the false write. This holds only if TransactionID is unchanged between the
                    // write and its completion.
                    if (aNumber == ISubGroupRepair.DeviceGroup.TransactionID)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("PC 恢复信号 True 成功");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("PC 恢复信号 False 成功");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【ISubGroupRepair 异步写事件】

        /// <summary>
        /// 写入恢复信号 超时: no completion came, so the gate is reopened for the next call. The
        /// value is not written again.
        /// </summary>
        private void DountdownRepair_TimeElapsedComplete(object[] ActionEventArgs)
        {
            try
            {
                isRepairSignal = true;
                arrLog = new ArrayList();
                arrLog.Add("PC 写入恢复信号值 失败,超时");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【异常修复】

        #region 【修复维护处理】
        #region 【初始化子组/列/表】
        /// <summary>
        /// Same background pattern as InitLoadRepair, applied to the "Abnormal" PLC request
        /// handshake. Any failure leaves IPLCRepuestHandshakeAbnormal unset or only partly wired,
        /// and is only logged.
        /// </summary>
        private void InitLoadSuAbnormal()
        {
            try
            {
                using (BackgroundWorker backGroundInitLoad = new BackgroundWorker())
                {
                    backGroundInitLoad.DoWork += (send, args) =>
                    {
                        try
                        {
                            IPLCRepuestHandshakeAbnormal = ISubServer.CreatePLCRepuestHandshake(IDeviceChannel, "Abnormal");
                            // These handlers chain into one exchange. DeviceActionComplete answers
                            // ON, ReceiveONComplete calls GetRequestOFF, RequestOFFComplete
                            // answers OFF, ReceiveOFFComplete only logs, and StartOFFComplete
                            // reads the repair detail.
                            IPLCRepuestHandshakeAbnormal.DeviceActionComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAbnormal_DeviceActionComplete);
                            IPLCRepuestHandshakeAbnormal.ReceiveOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAbnormal_ReceiveOFFComplete);
                            IPLCRepuestHandshakeAbnormal.ReceiveONComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAbnormal_ReceiveONComplete);
                            IPLCRepuestHandshakeAbnormal.RequestOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAbnormal_RequestOFFComplete);
                            IPLCRepuestHandshakeAbnormal.StartOFFComplete += new DriverServiceEx.ReceiveEvent.DeviceActionEventArgs(IPLCRepuestHandshakeAbnormal_StartOFFComplete);
                        }
                        catch (Exception ex)
                        {
                            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
                        }
                    };

                    backGroundInitLoad.RunWorkerCompleted += (send, args) =>
                    {
                        backGroundInitLoad.Dispose();
                    };
                    backGroundInitLoad.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【初始化子组/列/表】




        #region 【异常处理】

        #region 【PLC 同时ON】
        /// <summary>
        ///  异常处理 PLC 同时ON  异常处理请求信号+维护请求信号
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPLCRepuestHandshakeAbnormal_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PLC 数据上传点位同时ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);

                arrLog = new ArrayList();
                arrLog.Add("开始写入PC 数据上传 TRUE");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);

                // Both calls only start tasks, so the signal write and the ON answer proceed
                // independently. RepairSignal(true) is dropped with a log line if an earlier
                // signal write is still pending.
                RepairSignal(true);
                AbnormalPCHandShake(true);

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【PLC 同时ON】

        #region 【PC交握】
        /// <summary>
        /// PC交握异步写
        /// </summary>
        /// <param name="value"></param>  
        public void AbnormalPCHandShake(bool value)
        {
            try
            {
                #region 【开启线程，写入交握信号】
                // ReceiveON and ReceiveOFF run on a task so the driver event handlers that call
                // this return immediately. A failure inside the task is logged and never reaches
                // the caller.
                Task task = new Task(() =>
                {
                    try
                    {
                        if (value)
                        {
                            IPLCRepuestHandshakeAbnormal.ReceiveON();
                        }
                        else
                        {
                            IPLCRepuestHandshakeAbnormal.ReceiveOFF();
                        }
                    }
                    catch (Exception ex)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
                    }
                });
                task.Start();
                #endregion 【开启线程，写入交握信号】
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【PC交握】

        #region 【ReceiveONComplete PLC交握ON】
        /// <summary>
        /// PLC交握ON
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPLCRepuestHandshakeAbnormal_ReceiveONComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 数据上传信号开始写入 True 成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);

                //PC 触发读取请求信号 
                GetAbnormalRepuest();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【ReceiveONComplete PLC交握ON】

        #region 【ReceiveOFFComplete PLC交握OFF】
        /// <summary>
        /// PLC交握OFF
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void IPLCRepuestHandshakeAbnormal_ReceiveOFFComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("PC 数据上传信号开始写入 False 成功");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【ReceiveOFFComplete PLC交握OFF】

        #region 【触发读取请求信号】
        /// <summary>
        /// 异常触发读取请求信号
        /// </summary>
        public void GetAbnormalRepuest()
        {
            try
            {
                // The RequestOFFComplete handler below answers this request with
                // AbnormalPCHandShake(false).
                IPLCRepuestHandshakeAbnormal.GetRequestOFF();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【触发读取请求信号】
        #region 【RequestOFFComplete】

        /// <summary>
        /// Answers OFF through AbnormalPCHandShake(false). Its ReceiveOFFComplete handler only
        /// logs, so this is the last active step of the ON/OFF exchange.
        /// </summary>
        private void IPLCRepuestHandshakeAbnormal_RequestOFFComplete(object ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("获取PLC 数据上传 Requst OFF Complete,开始写入PC 配方交握OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.READ, IDeviceChannel.Name + IDeviceChannel.LineNo);
                //PC 返回数据上传交握 FALSE
                AbnormalPCHandShake(false);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【RequestOFFComplete】

        /// <summary>
        /// 读取异常状态
        /// </summary>
        private void IPLCRepuestHandshakeAbnormal_StartOFFComplete(object ActionEventArgs)
        {
            //读取异常数据上传完成，读取维护状态
            Repaircancel = false;
            // 读取异常明细
            ReadAbnormalRepair("M");

            // This handler has no try/catch, so an exception from ReadAbnormalRepair or from a
            // subscriber escapes to whatever raised StartOFFComplete. Repaircancel is cleared
            // before the "M" detail is read.
            if (RepairStateChange != null)
            {
                RepairStateChange(false);
            }

            // Subscribers first get RepairStateChange(false), then RepairStateProcessChange(true,
            // 0). OnRepairRun passes (false, 0) instead.
            RepairStateProcessChange(true, 0);
        }
        #endregion 【异常处理】
        #endregion 【修复维护处理】

        #region 【断电维护】

        /// <summary>
        /// Clears Repaircancel, writes the "M" repair data and reports progress (false, 0). It
        /// touches neither the repair signal nor the handshake.
        /// </summary>
        public void OnRepairRun()
        {
            try
            {
                Repaircancel = false;
                WriteAbnormalRepair("M");

                RepairStateProcessChange(false, 0);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }

        public void OnSaveGiveUp()
        {
            try
            {
                systemSetting.RepairState = false;

                // Stores the cleared state as "0" in AbnormalRepairState.ini under the application
                // base directory, alongside the in-memory RepairState = false.
                INIHelper.Write("AR", "B", "0", System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");

                Repaircancel = true;
                // If a signal write is still pending, this false is only logged and dropped, even
                // though RepairState and the file already read as cleared.
                RepairSignal(false);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }

        /// <summary>
        /// Same steps as OnSaveGiveUp, followed by SystemReset. Because RepairSignal only starts a
        /// task, SystemReset can run before the false signal is written.
        /// </summary>
        public void OnRepairGiveUp()
        {
            try
            {
                systemSetting.RepairState = false;
                INIHelper.Write("AR", "B", "0", System.AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");

                Repaircancel = true;
                RepairSignal(false);

                SystemReset();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.WARN);
            }
        }
        #endregion 【断电维护】


        #region 【异常明细执行事件】

        public delegate void ManualMeasuringSignalWriteCompleteEventArgs(bool value, ManualMeasuringSignal ManualMeasuringSignal);
        public delegate void GetDoubleValueEventArgs(SystemSettingTypeEnum systemSettingType, Dictionary<int, double> dicValue);
        public delegate void ConnectionEventArgs(bool Value);
        public delegate void DataUpLoadEventArgs(Dictionary<int, double> dicValue);


        // 修复子组/列/表
        public delegate void RepairStateChangeEventArgs(bool State);
        /// <summary>
        /// Calls in this file pass RepairStateProcessChange only (true, 0) or (false, 0).
        /// </summary>
        public delegate void RepairStateProcessChangeEventArgs(bool SR, int Process);


        //断点复位
        public delegate void ShowBtnSaveState();



        // 初始化数据
        public delegate void DeviceActionEventArgs();

        /// <summary>
        /// 称重信息
        /// </summary>
        /// <param name="ScaleNo"></param>
        /// <param name="Weight"></param>
        public delegate void CheckScaleEventArg(int ScaleNo, double Weight);
        public delegate void GetBoolenValueEventArgs(SystemSettingTypeEnum systemSettingType, Dictionary<int, bool> dicValue);
        public delegate void RealTimeValueEventArgs(string RealTimeTag, Dictionary<int, bool> dicValue);

        public delegate void SaveParameterActionEventArgs(SystemSettingTypeEnum systemSettingType);

        public delegate void CheckScaleEventArgs();
        #endregion
    }
}
