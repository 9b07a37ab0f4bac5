/*
 * Drives the PLC handshakes for this station screen: switching the PC alarm bits on and off,
 * writing one FoolProofing bit, and pushing edited formula parameters. Each write path clears a
 * confirmation flag, sends a write through a FatekProtocolYH object, then polls that flag every
 * 100 ms for a bounded time. The flag is set by the matching WriteSeriesDataComplete handler. If
 * the flag is still false when time runs out, the method reruns itself on a BackgroundWorker. Once
 * every formula address is confirmed, the MNFormulaUpt handshake starts, and its completion clears
 * isUpdate on all scheduling entries.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.Common.Device;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// 定量称重 页面
    /// </summary>
    public partial class MicroScale_2412 : UserControl
    {
        #region 系统信号
        /// <summary>
        /// Set true by PCAlarmON and false by PCAlarmOFF. It is volatile because the retry workers
        /// read it on other threads, so an OFF request can stop a pending ON retry chain.
        /// </summary>
        private volatile bool isPCAlarmRequestedOn;
        /// <summary>
        /// PC 进入警报状态
        /// </summary>
        public void PCAlarmON()
        {
            // Any exception in the body is logged and ends the attempt without scheduling a retry.
            // For example, if no group is named Interaction, FirstOrDefault yields null and
            // reading listDevices throws.
            try
            {
                //PC进入警报状态
                this.isPCAlarmRequestedOn = true;
                // The confirmation flag is cleared before the write, so only this write's
                // completion handler, or the missing-device branch, can end the wait below.
                this.isPCAlarmON = false;
                // Looks up the PCAlarm point inside the Interaction group. A missing point gives
                // null, which is handled below instead of throwing.
                Device Device = this.deviceService.listGroups
                .Where(g => g.Name == "Interaction").ToList()
                .FirstOrDefault().listDevices
                .Where(t => t.Title == "PCAlarm").FirstOrDefault();

                if (Device != null)
                {
                    // One "1" is written for each bit of the point's Length, as consecutive bits
                    // starting at IO_Address. For example, Length 3 gives {"1","1","1"}.
                    string[] s_value = new string[Device.Length];

                    for (int i = 0; i < s_value.Length; i++)
                    {
                        s_value[i] = "1";
                    }
                    ((FatekProtocolYH)this.FpPCAlarmON).WriteSeriesData(
                        this.deviceService.IP,
                        int.Parse(this.deviceService.Port),
                        this.deviceService.StationNo,
                        CommandCode.WriteBit,
                        Device.IO_Address,
                        s_value);
                }
                else
                {
                    // With no PCAlarm point configured, the request counts as confirmed, so the
                    // wait exits at once and no retry follows.
                    this.isPCAlarmON = true;
                }

                // Polls at most 50 times (i*100 < 5000), about 5 seconds. Start followed by Wait
                // blocks the calling thread until confirmation or timeout.
                Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 5000; i++)
                    {
                        if (this.isPCAlarmON)
                            break;

                        Thread.Sleep(100);
                    }
                });
                task.Start();
                task.Wait();
                task.Dispose();

                // If there is still no confirmation after the wait, the whole method runs again on
                // a background worker, so it keeps retrying until the PLC confirms, while the alarm
                // is still requested on.
                if (!this.isPCAlarmON)
                {
                    // The retry runs on a worker thread and this call returns straight away, so
                    // the caller is not held beyond the first 5-second wait.
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            // Rechecking the request flag inside the worker means a PCAlarmOFF
                            // issued in between stops the ON retry chain.
                            if (this.isPCAlarmRequestedOn)
                            {
                                this.PCAlarmON();
                            }
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged here, and no retry is scheduled from this path.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }

        }

        /// <summary>
        /// Marks the ON write as done. It sets the shared real-time PCAlarm state, which ends the
        /// polling in PCAlarmON, and records a Send log entry. arrLog is a shared field that is
        /// replaced with a new list each time rather than cleared.
        /// </summary>
        private void FpPCAlarmON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            AutoScale.Business.Common.SystemClass.RealTimeValue_2412.MachineAlarm.PCAlarm = true;
            this.isPCAlarmON = true;
            this.arrLog = new ArrayList();
            this.arrLog.Add("PCAlarm ON");
            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.Send);
        }

        /// <summary>
        /// PC 解除警报状态
        /// </summary>
        public void PCAlarmOFF()
        {
            // Mirrors PCAlarmON but writes zeros and clears the alarm state. Exceptions are
            // logged, and no retry is scheduled after one.
            try
            {
                // Clearing the request flag makes any pending PCAlarmON retry worker skip its
                // call.
                this.isPCAlarmRequestedOn = false;
                this.isPCAlarmOFF = false;

                Device Device = this.deviceService.listGroups
                .Where(g => g.Name == "Interaction").ToList()
                .FirstOrDefault().listDevices
                .Where(t => t.Title == "PCAlarm").FirstOrDefault();

                if (Device != null)
                {
                    // One "0" is written per bit of the point's Length, starting at IO_Address.
                    string[] s_value = new string[Device.Length];

                    for (int i = 0; i < s_value.Length; i++)
                    {
                        s_value[i] = "0";
                    }
                    ((FatekProtocolYH)this.FpPCAlarmOFF).WriteSeriesData(
                        this.deviceService.IP,
                        int.Parse(this.deviceService.Port),
                        this.deviceService.StationNo,
                        CommandCode.WriteBit,
                        Device.IO_Address,
                        s_value);
                }
                else
                {
                    // With no PCAlarm point configured, the OFF request counts as confirmed
                    // immediately.
                    this.isPCAlarmOFF = true;
                }

                // Same bound as the ON path: at most 50 polls of 100 ms, about 5 seconds, blocking
                // the caller.
                Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 5000; i++)
                    {
                        if (this.isPCAlarmOFF)
                            break;

                        Thread.Sleep(100);
                    }
                });
                task.Start();
                task.Wait();
                task.Dispose();

                // This retry does not check isPCAlarmRequestedOn. It repeats until isPCAlarmOFF is
                // confirmed.
                if (!this.isPCAlarmOFF)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            this.PCAlarmOFF();
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Completion for the OFF write. It clears the shared PCAlarm state, sets the flag that
        /// ends PCAlarmOFF's polling, and logs "PCAlarm OFF".
        /// </summary>
        private void FpPCAlarmOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            AutoScale.Business.Common.SystemClass.RealTimeValue_2412.MachineAlarm.PCAlarm = false;
            this.isPCAlarmOFF = true;
            this.arrLog = new ArrayList();
            this.arrLog.Add("PCAlarm OFF");
            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.Send);
        }

        /// <summary>
        /// 更新剩余工单
        /// </summary>
        private void UpdateRestWorkOrderNo()
        {
            // Passes an empty work order number and state 1 to UpdateWorkOrderState. Any exception
            // is logged and swallowed.
            try
            {
                bool blUpt = this.b_WorkOrder.UpdateWorkOrderState("", 1);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 防呆
        /// </summary>
        /// <param name="strValue"></param>
        private void FoolProofing(string strValue)
        {
            // Writes strValue as a single bit at the FoolProofing point, then waits up to 3
            // seconds for the completion handler. Without confirmation it retries with the same
            // value.
            try
            {
                // Cleared before the write so that only this write's completion can end the wait.
                this.isFoolProofing = false;
                // The Device result is not null-checked here. A missing FoolProofing point throws
                // when IO_Address is read, and the outer catch logs it without a retry.
                Device Device = this.deviceService.listGroups.Where(g => g.Name == "Interaction").ToList()
                .FirstOrDefault().listDevices.Where(t => t.Title == "FoolProofing").FirstOrDefault();

                ((FatekProtocolYH)this.FpFoolProofing).WriteSeriesData(
                    this.deviceService.IP,
                    int.Parse(this.deviceService.Port),
                    this.deviceService.StationNo,
                    CommandCode.WriteBit,
                    Device.IO_Address,
                    new string[] { strValue});

                // At most 30 polls of 100 ms, about 3 seconds, blocking the caller.
                Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (this.isFoolProofing)
                            break;

                        Thread.Sleep(100);
                    }
                });
                task.Start();
                task.Wait();

                // Unconfirmed writes are retried on a worker with the same strValue. No flag stops
                // this chain, so it continues until a completion arrives.
                if(!this.isFoolProofing)
                {
                    try
                    {
                        using (BackgroundWorker bgw = new BackgroundWorker())
                        {
                            bgw.DoWork += (send, args) =>
                            {
                                this.FoolProofing(strValue);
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
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Sets the flag before logging, so a failure while formatting the log still confirms the
        /// write to FoolProofing. Each written point is logged with its value passed through
        /// Convert16To10.
        /// </summary>
        private void FpFoolProofing_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                this.isFoolProofing = true;

                this.arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    this.arrLog.Add(this.StationName + " 防呆 " + key + " " + Function.GetIns().Convert16To10(pointValue[key]));
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion

        /// <summary>
        /// showButton
        /// </summary>
        /// <param name="isShowButton"> 0 right  1 left 2 middle</param>
        private void showButton(int isShowButton)
        {
            try
            {
                // Each case shows one of three Star-sized columns and collapses the other two. 0
                // shows column 2, 1 shows column 0, and 2 shows column 1; any other value changes
                // nothing. Dispatcher.Invoke runs the change synchronously on the UI thread, so
                // worker threads can call this.
                switch (isShowButton)
                {
                    case 0:
                        this.LayoutBody.Dispatcher.Invoke(new System.Action(() =>
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(0F, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(0F, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                        }));
                        break;
                    case 1:
                        this.LayoutBody.Dispatcher.Invoke(new System.Action(() =>
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(0F, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(0F, GridUnitType.Star);
                        }));
                        break;
                    case 2:
                        this.LayoutBody.Dispatcher.Invoke(new System.Action(() =>
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(0F, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(0F, GridUnitType.Star);
                        }));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #region 配方更新
        /// <summary>
        /// 更新配方（供外部调用）
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="fepm"></param>
        public void UpdateScaleFormula(string WorkOrderNo, FormulaEntryParamModel fepm)
        {
            try
            {
                // Cleared before any write so that only completions for this round can set it.
                this.isFormulaUpt = false;
                // The same lock is taken by FpFormulaUpt_WriteSeriesDataComplete, so a completion
                // cannot mark entries while the pending list is being rebuilt.
                lock (this.listUptFormulas)
                {
                // The arguments are kept in fields because the retry worker below reruns with
                // these saved values. A newer call made in between replaces them.
                this.listUptFormulas.Clear();
                this.uptWorkOrderNo = WorkOrderNo;
                this.uptFepm = fepm;

                // Scale factor for turning decimal parameters into integers. With MeterDigits 3 a
                // Speed2 of 1.2345 becomes Floor(1234.5) = 1234; any other digit count uses 10000.
                int multiple = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;

                // Copies fepm into every formula entry whose ChannelNo_Sort equals fepm.ChannelNo,
                // across all scheduling entries with this work order and isUpdate set. Inching
                // maps to Inch, DropDiff to Drop, and Tolerance to Overproof.
                foreach (var scaleScheduling in qScaleSchedulingModels.Where(w => w.WorkOrderNo == WorkOrderNo && w.isUpdate))
                {
                    scaleScheduling.listFormulaModels.ForEach(fe =>
                    {
                        if (fe.ChannelNo_Sort == fepm.ChannelNo)
                        {
                            fe.Speed2 = fepm.Speed2;
                            fe.Speed3 = fepm.Speed3;
                            fe.Inch = fepm.Inching;
                            fe.Drop = fepm.DropDiff;
                            fe.Overproof = fepm.Tolerance;
                        }
                    });
                }

                // Only the first matching scheduling entry supplies the values that are written.
                // If none matches, the first value case throws, and the error is logged without a
                // retry.
                ScaleSchedulingNotify scaleScheduling_ = qScaleSchedulingModels.Where(w => w.WorkOrderNo == WorkOrderNo && w.isUpdate).FirstOrDefault();

                // If no FormulaNew group exists, the foreach below throws, and the outer catch
                // logs it.
                Group group = this.deviceService.listGroups.Where(n => n.Name == "FormulaNew").FirstOrDefault();

                // Each recognised device title writes one value per formula entry to its address
                // and registers that address as pending. Titles not listed are skipped and never
                // waited on.
                foreach (Device device in group.listDevices)
                {
                    string[] s_value;
                    switch (device.Title)
                    {
                        case "Speed2":
                            // Each value is scaled and floored, round-tripped through int.Parse,
                            // and converted by Convert10To16 with width 8 for the DWord write.
                            s_value = scaleScheduling_.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed2 * multiple).ToString()).ToArray();
                            ((FatekProtocolYH)this.FpFormulaUptSpeed2).WriteSeriesData(
                            this.deviceService.IP,
                            int.Parse(this.deviceService.Port),
                            this.deviceService.StationNo,
                            CommandCode.WriteDWord,
                            device.IO_Address,
                            s_value.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());

                            // Logs the decimal values before conversion, together with the
                            // configured Length and the number of values sent.
                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + s_value.Length + "  值" + string.Join(",", s_value) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
                            // Registers this address as unconfirmed. The completion handler sets
                            // ISWeighing, and the round finishes only when no entry is still
                            // false.
                            listUptFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "Speed3":
                            // Same scaling, conversion and pending registration as Speed2, applied
                            // to Speed3.
                            s_value = scaleScheduling_.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed3 * multiple).ToString()).ToArray();
                            ((FatekProtocolYH)this.FpFormulaUptSpeed3).WriteSeriesData(
                            this.deviceService.IP,
                            int.Parse(this.deviceService.Port),
                            this.deviceService.StationNo,
                            CommandCode.WriteDWord,
                            device.IO_Address,
                            s_value.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());

                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + s_value.Length + "  值" + string.Join(",", s_value) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
                            listUptFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "Inch":
                            // Same scaling, conversion and pending registration as Speed2, applied
                            // to Inch.
                            s_value = scaleScheduling_.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Inch * multiple).ToString()).ToArray();
                            ((FatekProtocolYH)this.FpFormulaUptInch).WriteSeriesData(
                            this.deviceService.IP,
                            int.Parse(this.deviceService.Port),
                            this.deviceService.StationNo,
                            CommandCode.WriteDWord,
                            device.IO_Address,
                            s_value.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());

                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + s_value.Length + "  值" + string.Join(",", s_value) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
                            listUptFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "Drop":
                            // Same scaling, conversion and pending registration as Speed2, applied
                            // to Drop.
                            s_value = scaleScheduling_.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Drop * multiple).ToString()).ToArray();
                            ((FatekProtocolYH)this.FpFormulaUptDrop).WriteSeriesData(
                            this.deviceService.IP,
                            int.Parse(this.deviceService.Port),
                            this.deviceService.StationNo,
                            CommandCode.WriteDWord,
                            device.IO_Address,
                            s_value.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());

                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + s_value.Length + "  值" + string.Join(",", s_value) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
                            listUptFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "Overproof":
                            // Same scaling, conversion and pending registration as Speed2, applied
                            // to Overproof.
                            s_value = scaleScheduling_.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Overproof * multiple).ToString()).ToArray();
                            ((FatekProtocolYH)this.FpFormulaUptOverproof).WriteSeriesData(
                            this.deviceService.IP,
                            int.Parse(this.deviceService.Port),
                            this.deviceService.StationNo,
                            CommandCode.WriteDWord,
                            device.IO_Address,
                            s_value.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());

                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + s_value.Length + "  值" + string.Join(",", s_value) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
                            listUptFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        case "Flag":
                            // Builds one flag per slot in reverse queue order: queue position i
                            // goes to slot Length-(i+1). Take Length 4 with three entries, where
                            // positions 0 and 2 match: this gives {"0","1","0","1"}.
                            s_value = new string[device.Length];

                            for (int i = device.Length - 1; i >= 0; i--)
                            {
                                s_value[device.Length - (i + 1)] = "0";
                                // Guards ElementAt when the queue holds fewer entries than there
                                // are flag slots. Slots without an entry stay "0".
                                if (qScaleSchedulingModels.Count >= (i + 1))
                                {
                                    ScaleSchedulingNotify scalingScheduling = qScaleSchedulingModels.ElementAt(i);
                                    if (scalingScheduling.WorkOrderNo == WorkOrderNo && scalingScheduling.isUpdate)
                                    {
                                        s_value[device.Length - (i + 1)] = "1";
                                    }
                                }
                            }

                            ((FatekProtocolYH)this.FpFormulaScaleFlag).WriteSeriesData(
                            this.deviceService.IP,
                            int.Parse(this.deviceService.Port),
                            this.deviceService.StationNo,
                            CommandCode.WriteDWord,
                            device.IO_Address,
                            s_value.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 4)).ToArray());

                            // Flags are converted with width 4, unlike the width 8 used for the
                            // parameter values.
                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + s_value.Length + "  值" + string.Join(",", s_value) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
                            // The flag write is tracked as pending like the parameter writes, so
                            // it must also be confirmed before the handshake starts.
                            listUptFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                            break;
                        default:
                            break;
                    }
                }
                }

                // The wait runs after the lock is released, which lets completion handlers mark
                // entries meanwhile. It allows at most 30 polls of 100 ms, about 3 seconds.
                Task task = new Task(() =>
                {
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (this.isFormulaUpt)
                            break;

                        Thread.Sleep(100);
                    }
                });
                task.Start();
                task.Wait();

                // On timeout the whole round repeats on a worker from the saved fields. This
                // clears and rebuilds the pending list and rewrites every address.
                if (!this.isFormulaUpt)
                {
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
                            this.UpdateScaleFormula(this.uptWorkOrderNo, this.uptFepm);
                        };
                        bgw.RunWorkerCompleted += (send, args) =>
                        {
                            bgw.Dispose();
                        };
                        bgw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void FpFormulaUpt_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Logs every returned point under the station name before matching it to a pending
                // entry.
                this.arrLog = new ArrayList();
                foreach (string k in pointValue.Keys)
                {
                    this.arrLog.Add(this.StationName + "  " + k + " " + pointValue[k]);
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);

                bool allConfirmed;
                lock (this.listUptFormulas)
                {
                    // Only the first key is matched, and the test is Contains, so the key only
                    // needs to include the stored address text. An empty dictionary throws here,
                    // and the catch logs it.
                    WeighingModel iawm = this.listUptFormulas.Where(ia => pointValue.Keys.First().Contains(ia.IO_Address)).FirstOrDefault();
                    if (iawm != null)
                    {
                        iawm.ISWeighing = true;
                    }
                    // The all-confirmed test is taken under the lock, while the follow-up work
                    // runs outside it, so FormulaUptRun never runs while the lock is held.
                    allConfirmed = this.listUptFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }

                if (allConfirmed)
                {
                    this.isFormulaUpt = true;
                    // Appends to the arrLog already holding this call's point lines, so this Send
                    // entry repeats them along with the completion message.
                    this.arrLog.Add("配方更新点位写入完成 ");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.Send);
                    this.FormulaUptRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion

        #region 配方修改交握
        private void FormulaUptRun()
        {
            try
            {
                // The handshake starts only when MNFormulaUpt exists. DeviceAction begins it, and
                // MNFormulaUpt_DeviceActionComplete handles the end.
                if (this.MNFormulaUpt != null)
                {
                    this.arrLog = new ArrayList();
                    this.arrLog.Add("配方修改交握发起");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.Send);
                    this.MNFormulaUpt.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void MNFormulaUpt_DeviceActionComplete(string _args)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("配方修改交握完成");
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.Send);
                // Clears isUpdate on every scheduling entry, not only the updated work order.
                // Until some entry is set true again, a later UpdateScaleFormula finds no match.
                // ToList takes a snapshot of the collection before the loop.
                qScaleSchedulingModels.ToList().ForEach(f => f.isUpdate = false);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion
    }
}
