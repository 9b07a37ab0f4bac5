using AutoScale.BLL;
using AutoScale.BLL.Forms;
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
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using static Common.Log;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.StationUI
{
    public partial class MicroScale : UserControl
    {
        public static event QueueChangeEventArgs QueueChange;



        public void PauseON()
        {
            try
            {
                // This follows the same handshake as PCReady. The flag is cleared first, then the
                // write waits up to 3 seconds and is retried in the background until
                // FpPauseON_WriteSeriesDataComplete confirms it.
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
        private void FpPauseON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseON = true;
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    // The UI moves to Pause only after the PLC confirms the write, not when the
                    // request is sent.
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
        public void PauseOFF()
        {
            try
            {
                // This follows the same 3-second wait and background retry as PauseON, but writes
                // 0 to the same "PCPaused" address.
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
        private void FpPauseOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isPauseOFF = true;
                btnStart.Dispatcher.Invoke(new Action(() =>
                {
                    // Confirmation of the pause-off write puts the UI back in RUNNING.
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

        public static void UpdateQueue()
        {
            try
            {
                Task task = new Task(() =>
                {
                    // The event is raised on a thread-pool task, so handlers run off the UI thread
                    // and must marshal their own UI updates. The caller does not wait for them.
                    if (QueueChange != null) QueueChange();
                });
                task.Start();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, LogType.MicroScale);
            }
        }

        public static event BatchCompleteEventArgs BatchComplete;

        private void GetRealTimeAlarm()
        {
            try
            {
                // The alarm device is looked up once. Later changes to the device list are not
                // seen by the polling loop.
                Device RealTimeAlarm = deviceService.listGroups.Where(g => g.Name == "PLCAlarm").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "TotalAlarm").FirstOrDefault();
                Task task = new Task(() =>
                {
                    // The alarm flag is polled about once per second for the lifetime of the
                    // control. Results arrive through FpAlarm's read callback.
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
        private volatile bool isPCAlarmRequestedOn;
        /// <summary>
        /// PC 进入警报状态
        /// </summary>
        public void PCAlarmON()
        {
            try
            {
                //PC进入警报状态
                this.isPCAlarmRequestedOn = true;
                this.isPCAlarmON = false;
                // FirstOrDefault on the group list returns null when no "Interaction" group
                // exists. The exception that follows is caught and logged, and no retry happens.
                Device Device = this.deviceService.listGroups
                .Where(g => g.Name == "Interaction").ToList()
                .FirstOrDefault().listDevices
                .Where(t => t.Title == "PCAlarm").FirstOrDefault();

                if (Device != null)
                {
                    // Every bit in the PCAlarm range is written as "1", one value per address
                    // covered by Device.Length.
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
                    // With no "PCAlarm" device configured, the flag counts as confirmed at once,
                    // so no wait or retry happens.
                    this.isPCAlarmON = true;
                }

                // Polls every 100 ms for up to 5000 ms (50 checks) until the write-complete
                // handler sets isPCAlarmON. task.Wait blocks the calling thread for the whole
                // wait.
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
                    using (BackgroundWorker bgw = new BackgroundWorker())
                    {
                        bgw.DoWork += (send, args) =>
                        {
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }

        }

        private void FpPCAlarmON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Sets the shared machine-alarm state only after the PLC confirms the write, never
            // when the write is merely sent.
            AutoScale.Business.Common.SystemClass.RealTimeValue.MachineAlarm.PCAlarm = true;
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
            try
            {
                this.isPCAlarmRequestedOn = false;
                this.isPCAlarmOFF = false;

                Device Device = this.deviceService.listGroups
                .Where(g => g.Name == "Interaction").ToList()
                .FirstOrDefault().listDevices
                .Where(t => t.Title == "PCAlarm").FirstOrDefault();

                if (Device != null)
                {
                    // Every bit in the PCAlarm range is cleared to "0".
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
                    this.isPCAlarmOFF = true;
                }

                // Same 5000 ms wait as PCAlarmON, here waiting for isPCAlarmOFF.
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

                // Without confirmation, the method retries itself on a background worker until the
                // PLC confirms.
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

        private void FpPCAlarmOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Clears the shared alarm state only after the PLC confirms the write.
            AutoScale.Business.Common.SystemClass.RealTimeValue.MachineAlarm.PCAlarm = false;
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
            try
            {
                this.b_WorkOrder.UpdateWorkOrderState("", 1);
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
            try
            {
                this.isFoolProofing = false;
                // Unlike the alarm methods, a missing "FoolProofing" device is not checked.
                // Device.IO_Address then throws, the exception is logged, and no retry happens.
                Device Device = this.deviceService.listGroups.Where(g => g.Name == "Interaction").ToList()
                .FirstOrDefault().listDevices.Where(t => t.Title == "FoolProofing").FirstOrDefault();

                ((FatekProtocolYH)this.FpFoolProofing).WriteSeriesData(
                    this.deviceService.IP,
                    int.Parse(this.deviceService.Port),
                    this.deviceService.StationNo,
                    CommandCode.WriteBit,
                    Device.IO_Address,
                    new string[] { strValue});

                // Waits up to 3000 ms (30 checks of 100 ms) for
                // FpFoolProofing_WriteSeriesDataComplete to confirm the write.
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

                if(!this.isFoolProofing)
                {
                    try
                    {
                        using (BackgroundWorker bgw = new BackgroundWorker())
                        {
                            bgw.DoWork += (send, args) =>
                            {
                                // Retries with the same value until the PLC confirms the write.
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

        private void FpFoolProofing_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                this.isFoolProofing = true;

                this.arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    // Logs each written point with its returned hex value converted to decimal.
                    this.arrLog.Add(this.StationName + " 防呆 " + key + " " + Function.GetIns().Convert16To10(pointValue[key]));
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// showButton
        /// </summary>
        /// <param name="isShowButton"> 0 right  1 left 2 middle</param>
        private void showButton(int isShowButton)
        {
            try
            {
                // 0 shows only column 2, 1 only column 0, and 2 only column 1, each given the full
                // star width. Any other value leaves the layout as it is.
                switch (isShowButton)
                {
                    case 0:
                        // Dispatcher.Invoke lets this be called from the background retry threads,
                        // because the grid belongs to the UI thread.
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
        /// 更新配方（供外部调用）: as MicroScale_2412's, on this station's own queue and writers.
        /// </summary>
        public void UpdateScaleFormula(string WorkOrderNo, FormulaEntryParamModel fepm)
        {
            try
            {
                this.isFormulaUpt = false;
                lock (this.listUptFormulas)
                {
                this.listUptFormulas.Clear();
                this.uptWorkOrderNo = WorkOrderNo;
                this.uptFepm = fepm;
                int multiple = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;
                foreach (var scaleScheduling in qScaleSchedulingModels.Where(w => w.WorkOrderNo == WorkOrderNo && w.isUpdate))
                {
                    scaleScheduling.listFormulaModels.ForEach(fe =>
                    {
                        if (fe.ChannelNo_Sort == fepm.ChannelNo)
                        {
                            fe.Speed2 = fepm.Speed2; fe.Speed3 = fepm.Speed3; fe.Inch = fepm.Inching; fe.Drop = fepm.DropDiff; fe.Overproof = fepm.Tolerance;
                        }
                    });
                }
                var scaleScheduling_ = qScaleSchedulingModels.Where(w => w.WorkOrderNo == WorkOrderNo && w.isUpdate).FirstOrDefault();
                var group = this.deviceService.listGroups.Where(n => n.Name == "FormulaNew").FirstOrDefault();
                foreach (var device in group.listDevices)
                {
                    FatekProtocol fp = null;
                    string[] s_value = null;
                    switch (device.Title)
                    {
                        case "Speed2": fp = FpFormulaUptSpeed2; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Speed2 * multiple).ToString()).ToArray(); break;
                        case "Speed3": fp = FpFormulaUptSpeed3; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Speed3 * multiple).ToString()).ToArray(); break;
                        case "Inch": fp = FpFormulaUptInch; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Inch * multiple).ToString()).ToArray(); break;
                        case "Drop": fp = FpFormulaUptDrop; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Drop * multiple).ToString()).ToArray(); break;
                        case "Overproof": fp = FpFormulaUptOverproof; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Overproof * multiple).ToString()).ToArray(); break;
                        case "Flag":
                            fp = FpFormulaScaleFlag;
                            s_value = new string[device.Length];
                            // Queue entry i goes to slot Length-(i+1); slots past the queue stay "0".
                            for (int i = device.Length - 1; i >= 0; i--)
                            {
                                s_value[device.Length - (i + 1)] = qScaleSchedulingModels.Count >= (i + 1) && qScaleSchedulingModels.ElementAt(i).WorkOrderNo == WorkOrderNo && qScaleSchedulingModels.ElementAt(i).isUpdate ? "1" : "0";
                            }
                            break;
                        default: continue;
                    }
                    fp.WriteSeriesData(this.deviceService.IP, int.Parse(this.deviceService.Port), this.deviceService.StationNo, CommandCode.WriteDWord, device.IO_Address,
                        s_value.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), device.Title == "Flag" ? 4 : 8)).ToArray());
                    this.arrLog = new ArrayList();
                    this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + s_value.Length + "  值" + string.Join(",", s_value) + "   Send");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);
                    listUptFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                }
                }
                // Waits up to 3000 ms for every write to be confirmed, else the whole update is resent.
                for (int i = 0; i * 100 < 3000 && !this.isFormulaUpt; i++)
                {
                    Thread.Sleep(100);
                }
                if (!this.isFormulaUpt)
                {
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.DoWork += (send, args) => this.UpdateScaleFormula(this.uptWorkOrderNo, this.uptFepm);
                    bgw.RunWorkerCompleted += (send, args) => bgw.Dispose();
                    bgw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion

        private void FpFormulaUpt_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                this.arrLog = new ArrayList();
                foreach (string k in pointValue.Keys)
                {
                    this.arrLog.Add(this.StationName + "  " + k + " " + pointValue[k]);
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.WriteBack);

                // The completed write is matched to its pending entry by checking whether the
                // first returned key contains the entry's IO_Address. If no entry matches, none is
                // marked, and the handshake waits for a later completion.
                bool allConfirmed;
                lock (this.listUptFormulas)
                {
                    WeighingModel iawm = this.listUptFormulas.Where(ia => pointValue.Keys.First().Contains(ia.IO_Address)).FirstOrDefault();
                    if (iawm != null)
                    {
                        iawm.ISWeighing = true;
                    }
                    allConfirmed = this.listUptFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }

                // The handshake starts only once every pending write in listUptFormulas has been
                // confirmed. Any write that is never confirmed keeps isFormulaUpt false, so the
                // caller's wait times out and retries.
                if (allConfirmed)
                {
                    this.isFormulaUpt = true;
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

        private void FormulaUptRun()
        {
            try
            {
                // If MNFormulaUpt is null, no handshake starts and isUpdate flags stay set.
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
                // Clearing isUpdate on every queued entry after the handshake means the next
                // UpdateScaleFormula call touches only entries marked for update again afterwards.
                qScaleSchedulingModels.ToList().ForEach(f => f.isUpdate = false);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Maps one batch of controller bit readings, keyed by address, onto the shared
        /// MachineAlarm flags of RealTimeValue. Each recognised address drives exactly one
        /// boolean property. No address is written twice per batch, because dictionary keys are
        /// unique.
        /// </summary>
        private void FpAlarm_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The handler never lets an exception escape to the caller that raised the
            // read-complete event. Failures are only logged under the Alarm log type.
            try
            {
                // Only addresses present in this batch are written; any alarm whose address is
                // absent keeps its previous value, so a batch that omits an address never clears
                // that alarm. An empty dictionary changes nothing.
                foreach (var key in pointValue.Keys)
                {
                    // String switch matching is ordinal and exact, so keys must have the
                    // zero-padded four-digit form with an upper-case M. "M801" or "m0801" falls
                    // through and is ignored, as is any address with no case here. Case order has
                    // no effect on matching.
                    switch (key)
                    {
                        // MeteringTimeout positions 1 to 20 are contiguous: position n is at
                        // M0800+n, so M0801 is position 1 and M0820 is position 20.
                        case "M0801":
                            // A flag is set only when the value is exactly the string "1"
                            // (ordinal, case-sensitive). "0", "", " 1", "1.0" and "True" all clear
                            // it, so the reader must deliver bit values in that exact form.
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0802":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0803":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0804":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0805":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0806":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0807":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0808":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0809":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0810":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0811":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0812":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0813":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0814":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0815":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0816":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0817":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0818":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0819":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0820":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringTimeout_NO_20 = pointValue[key].ToString() == "1";
                            break;
                        // Positions 21 to 24 do not continue after M0820; they sit at M0897 to
                        // M0900. Position n maps to M0800+n for n 1 to 20 and to M0876+n for n 21
                        // to 24, so position 21 is M0897.

                        // MeteringOverproof positions 1 to 20 follow the timeouts directly, from
                        // M0821 to M0840.
                        case "M0821":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0822":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0823":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0824":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0825":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0826":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0827":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0828":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0829":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0830":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0831":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0832":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0833":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0834":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0835":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0836":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0837":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0838":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0839":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0840":
                            SystemClass.RealTimeValue.MachineAlarm.MeteringOverproof_NO_20 = pointValue[key].ToString() == "1";
                            break;
                        // Overproof positions 21 to 24 also jump. Position n is M0820+n for n 1 to
                        // 20 (M0821 to M0840) and M0880+n for n 21 to 24, so position 21 is M0901.

                        // WeightCheckingOverproof has 12 positions, against 24 for metering.
                        // Positions 1 to 10 are contiguous from M0841 to M0850.
                        case "M0841":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0842":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0843":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0844":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0845":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0846":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0847":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0848":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0849":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0850":
                            SystemClass.RealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // WeightCheckingOverproof 11 and 12 skip M0905. Position n is M0840+n for
                        // n 1 to 10 and M0895+n for n 11 and 12, so position 11 is M0906 and
                        // position 12 is M0907.

                        // MotorOverload has 12 positions. Positions 1 to 10 run from M0851 to
                        // M0860, right after the weight-check block.
                        case "M0851":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0852":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0853":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0854":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0855":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0856":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0857":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0858":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0859":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0860":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // MotorOverload 11 and 12 follow the overproof 21 to 24 block and the
                        // weight-check 11 and 12 block. Position n is M0850+n for n 1 to 10 and
                        // M0897+n for n 11 and 12, so position 11 is M0908.
                        // M0861 to M0870 are single station-wide alarms, one address each, with no
                        // position index. MotorOverload at M0865 is a separate flag from the
                        // per-position MotorOverload_NO_n flags.
                        case "M0861":
                            SystemClass.RealTimeValue.MachineAlarm.EmergencyStop = pointValue[key].ToString() == "1";
                            break;
                        case "M0862":
                            SystemClass.RealTimeValue.MachineAlarm.AbnormalLifting = pointValue[key].ToString() == "1";
                            break;
                        case "M0863":
                            SystemClass.RealTimeValue.MachineAlarm.TotalWeightOverproof = pointValue[key].ToString() == "1";
                            break;
                        case "M0864":
                            SystemClass.RealTimeValue.MachineAlarm.PLC_Communication_PLC = pointValue[key].ToString() == "1";
                            break;
                        case "M0865":
                            SystemClass.RealTimeValue.MachineAlarm.MotorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0866":
                            SystemClass.RealTimeValue.MachineAlarm.BarrelInsufficient = pointValue[key].ToString() == "1";
                            break;
                        case "M0867":
                            SystemClass.RealTimeValue.MachineAlarm.BarrelDischarge = pointValue[key].ToString() == "1";
                            break;
                        case "M0868":
                            SystemClass.RealTimeValue.MachineAlarm.DeliveryLocation = pointValue[key].ToString() == "1";
                            break;
                        case "M0869":
                            SystemClass.RealTimeValue.MachineAlarm.ManualIllegal = pointValue[key].ToString() == "1";
                            break;
                        case "M0870":
                            SystemClass.RealTimeValue.MachineAlarm.FailureBarrel = pointValue[key].ToString() == "1";
                            break;
                        // Abnormal positions 1 to 10 run contiguously from M0871 to M0880.
                        case "M0871":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0872":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0873":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0874":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0875":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0876":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0877":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0878":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0879":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0880":
                            SystemClass.RealTimeValue.MachineAlarm.Abnormal_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // Abnormal 11 and 12 come right after MotorOverload 12. Position n is
                        // M0870+n for n 1 to 10 and M0899+n for n 11 and 12, so position 11 is
                        // M0910.
                        // M0881 to M0884 are single alarms for the conveyors and the push rod
                        // cylinder.
                        case "M0881":
                            SystemClass.RealTimeValue.MachineAlarm.ConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0882":
                            SystemClass.RealTimeValue.MachineAlarm.RollerConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0883":
                            SystemClass.RealTimeValue.MachineAlarm.AbnormalRollerConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0884":
                            SystemClass.RealTimeValue.MachineAlarm.TroubleshootingPushRodCylinder = pointValue[key].ToString() == "1";
                            break;
                        // StableTimeOut has 12 contiguous positions with no gap. Position n is
                        // M0884+n, so M0885 is 1 and M0896 is 12. This block ends right where the
                        // metering timeout addresses for positions 21 to 24 begin.
                        case "M0885":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0886":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0887":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0888":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0889":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0890":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0891":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0892":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0893":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0894":
                            SystemClass.RealTimeValue.MachineAlarm.StableTimeOut_10 = pointValue[key].ToString() == "1";
                            break;
                        // M0945 is listed here but is numbered after the low-level block (M0921 to
                        // M0944). Moving the case does not change which address it handles.
                        case "M0945":
                            SystemClass.RealTimeValue.MachineAlarm.StackingTimeout = pointValue[key].ToString() == "1";
                            break;
                        // BelowLowLevel covers all 24 positions contiguously. Position n is
                        // M0920+n, so M0921 is 1 and M0944 is 24.
                        case "M0921":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0922":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0923":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0924":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0925":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0926":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0927":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0928":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0929":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0930":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0931":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0932":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0933":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0934":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0935":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0936":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0937":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0938":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0939":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0940":
                            SystemClass.RealTimeValue.MachineAlarm.BelowLowLevelNO_20 = pointValue[key].ToString() == "1";
                            break;
                        // M0946 to M0953 are single alarms. M0950 and M0951 have no case, so
                        // readings at those addresses change nothing.
                        case "M0946":
                            SystemClass.RealTimeValue.MachineAlarm.StackingOutBarrels = pointValue[key].ToString() == "1";
                            break;
                        case "M0947":
                            SystemClass.RealTimeValue.MachineAlarm.LiquidStressShortage = pointValue[key].ToString() == "1";
                            break;
                        case "M0948":
                            SystemClass.RealTimeValue.MachineAlarm.PushExtendTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0949":
                            SystemClass.RealTimeValue.MachineAlarm.PushRetractTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0952":
                            SystemClass.RealTimeValue.MachineAlarm.ChainRunningTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0953":
                            SystemClass.RealTimeValue.MachineAlarm.IntoBucketTimeOut = pointValue[key].ToString() == "1";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the loop lands here, including a null dictionary or a null
                // value, where ToString throws. The remaining keys of the batch are then skipped,
                // while keys handled earlier keep their new values, so one batch can be applied
                // only in part.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Alarm);
            }
        }

        /// <summary>
        /// Raised once a batch's weighing record is stored, so the host reloads the bucket stock.
        /// </summary>
        public event ManualRefresh manualRefresh;

        /// <summary>
        /// Switches the line between automatic and manual mode, whichever it is not in now. The
        /// PLC answers on its Auto/Manual signals, which set runningType.
        /// </summary>
        public void AutoManualMode()
        {
            AMChange(runningType != RunningType.AUTO);
        }

        /// <summary>
        /// Asks the PLC for automatic (true) or manual (false) mode through the Auto and Manual
        /// bits of the "Interaction" group.
        /// </summary>
        public void AMChange(bool isAuto)
        {
            AutoManualWrite(isAuto ? new string[] { "1", "0" } : new string[] { "0", "1" });
            arrLog = new ArrayList();
            arrLog.Add(StationName + (isAuto ? " 切换自动" : " 切换手动"));
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
        }

        /// <summary>
        /// Called by the host before it exits: tells the PLC the PC is no longer ready.
        /// </summary>
        public void UserControlUnloaded()
        {
            WriteSysteReady("0");
        }

        /// <summary>
        /// Saves a finished batch with its weighing records on a worker, then reports the batch to
        /// BatchComplete and manualRefresh and refreshes the queue.
        /// </summary>
        protected void AddWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                BackgroundWorker back = new BackgroundWorker();
                back.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                {
                    try
                    {
                        b_WeighingRecord.AddWeighingRecordMS(workOrderCompletionBarcodeModel, false);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                    }
                });
                back.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args) =>
                {
                    if (BatchComplete != null)
                        BatchComplete(workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch);
                    if (manualRefresh != null)
                        manualRefresh(workOrderCompletionBarcodeModel);
                    UpdateQueue();
                    back.Dispose();
                });
                back.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Sends the newest queued formula to the PLC, one series write per title of the
        /// "Formula" group; FpDownLoad_WriteSeriesDataComplete ticks each address off listFormulas.
        /// MicroScaleHMI overrides it to add its own scale parameters.
        /// </summary>
        protected virtual void On_DownLoadFormula()
        {
            try
            {
                int multiple = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;
                ScaleSchedulingNotify scaleEnd;
                if (qScaleSchedulingModels.Count > 0)
                {
                    scaleEnd = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
                }
                else
                {
                    scaleEnd = new ScaleSchedulingNotify();
                    scaleEnd.listFormulaModels = new List<FormulaModel>();
                    scaleEnd.listOutsideFormulaModels = new List<FormulaModel>();
                }
                listFormulas.Clear();
                Common.SystemClass.Group group = deviceService.listGroups.Where(n => n.Name == "Formula").FirstOrDefault();
                Dictionary<string, FatekProtocol> writers = new Dictionary<string, FatekProtocol>
                {
                    { "SetValue", FpDownLoadSetValue }, { "Speed2", FpDownLoadSpeed2 }, { "Speed3", FpDownLoadSpeed3 },
                    { "Inch", FpDownLoadInch }, { "Drop", FpDownLoadDrop }, { "Overproof", FpDownLoadOverproof }
                };
                foreach (Common.SystemClass.Device item in group.listDevices)
                {
                    if (writers.ContainsKey(item.Title) || item.Title == "Flag")
                    {
                        listFormulas.Add(new WeighingModel() { IO_Address = item.IO_Address, ISWeighing = false });
                    }
                }
                foreach (Common.SystemClass.Device item in group.listDevices)
                {
                    string[] values;
                    if (writers.ContainsKey(item.Title))
                    {
                        values = scaleEnd.listFormulaModels.Select(fm => Function.GetIns().Convert10To16(int.Parse(Math.Floor(GetFormulaValue(fm, item.Title) * multiple).ToString()), 8)).ToArray();
                        writers[item.Title].WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, values);
                    }
                    else if (item.Title == "Flag")
                    {
                        // 3 auto and manual materials, 2 auto only, 1 manual only, 0 neither.
                        int Flag = (scaleEnd.listFormulaModels.Where(s => s.SetValue > 0).Count() > 0 ? 2 : 0) + (scaleEnd.listOutsideFormulaModels.Count > 0 ? 1 : 0);
                        values = new string[] { Function.GetIns().Convert10To16(Flag, 4) };
                        FpDownLoadFlag.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, values);
                    }
                    else
                    {
                        continue;
                    }
                    arrLog = new ArrayList();
                    arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + values.Length.ToString() + "  值" + string.Join(",", values) + "   Send");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        private static decimal GetFormulaValue(FormulaModel fm, string title)
        {
            switch (title)
            {
                case "SetValue": return fm.SetValue;
                case "Speed2": return fm.Speed2;
                case "Speed3": return fm.Speed3;
                case "Inch": return fm.Inch;
                case "Drop": return fm.Drop;
                default: return fm.Overproof;
            }
        }

        /// <summary>
        /// Runs after a batch's weights are read: records the oldest queued batch (barcode, label,
        /// weighing record), queues a fresh entry and decides the next metering step.
        /// MicroScaleHMI overrides it.
        /// </summary>
        protected virtual void On_AutoUpLoad()
        {
            try
            {
                arrLog.Add(StationName + "队列总数：" + qScaleSchedulingModels.Count);
                arrLog.Add(StationName + "*************************** ");
                // This throws if the queue is empty. The outer catch then logs the error, and no
                // placeholder is enqueued for this cycle. Every cycle removes exactly one entry
                // here and adds exactly one below, which keeps the queue length constant.
                ScaleSchedulingNotify scaleSchedulingNotify = qScaleSchedulingModels.Dequeue();
                // Entries that were not weighed produce no record. Instead, the error
                // notifications shown for earlier barcodes are cleared in the else branch.
                if (scaleSchedulingNotify.isWeighing)
                {
                    arrLog.Add("WorkCommandID     " + scaleSchedulingNotify.WorkOrderNo);
                    arrLog.Add("Batch     " + scaleSchedulingNotify.CurrentBatch);
                    if (scaleSchedulingNotify.listFormulaModels != null)
                    {
                        foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                        {
                            arrLog.Add(formulaModel.ChannelNo + "   " + formulaModel.WeighingValue);
                        }


                    }

                    // Without a work order number, no barcode or record is created, but the queue
                    // and metering state below are still advanced.
                    if (scaleSchedulingNotify.WorkOrderNo != "")
                    {
                        try
                        {
                            WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                            workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                            workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                            workOrderCompletionBarcodeModel.ProductNo = scaleSchedulingNotify.ProductNo;
                            workOrderCompletionBarcodeModel.WorkOrderNo = scaleSchedulingNotify.WorkOrderNo;
                            workOrderCompletionBarcodeModel.Batch = scaleSchedulingNotify.CurrentBatch;
                            workOrderCompletionBarcodeModel.FinishBatch = scaleSchedulingNotify.Batch;
                            // With MES, a barcode is first composed from the work order, the
                            // machine ID and the batch padded to 4 digits. For example, "WO1",
                            // machine 2 and batch 7 give "WO120007". The MES barcode then replaces
                            // it, and if that call throws, the composed barcode is kept.
                            if (AutoScale.Business.Common.SystemClass.SysteSetting.MESExist)
                            {
                                workOrderCompletionBarcodeModel.Barcode = scaleSchedulingNotify.WorkOrderNo + SystemClass.SysteSetting.MachineID.ToString() + scaleSchedulingNotify.CurrentBatch.ToString("0000");
                                try
                                {
                                    workOrderCompletionBarcodeModel.Barcode = b_WeighingRecord.GetBarcode(SystemClass.SysteSetting.BU_Code + SystemClass.SysteSetting.MachineID.ToString(), "AWS_" + SystemClass.SysteSetting.MachineID.ToString());


                                }
                                catch (Exception ex2)
                                {
                                    Log.GetIns().WriteErrorLog(ex2, Log.LogType.MachineException);
                                }

                            }
                            else
                            {

                                // A printer-generated barcode is used only when barcode creation
                                // is enabled. When there is no printer, or its call throws, a
                                // fixed test barcode is used, so each such batch gets the same
                                // barcode.
                                if (AutoScale.Business.Common.SystemClass.SysteSetting.CreateBarcode)
                                {
                                    try
                                    {
                                        if (barcodePrinter != null)
                                        {
                                            workOrderCompletionBarcodeModel.Barcode = barcodePrinter.GetBarcode(AutoScale.Business.Common.SystemClass.SysteSetting.BU_Code, workOrderCompletionBarcodeModel);
                                        }
                                        else
                                            workOrderCompletionBarcodeModel.Barcode = "Test0000001";
                                    }
                                    catch (Exception ex1)
                                    {
                                        workOrderCompletionBarcodeModel.Barcode = "Test0000001";


                                    }


                                }
                                else
                                {


                                    workOrderCompletionBarcodeModel.Barcode = scaleSchedulingNotify.WorkOrderNo + SystemClass.SysteSetting.MachineID.ToString() + scaleSchedulingNotify.CurrentBatch.ToString("0000");


                                }
                            }
                            // TrueValue is the total passed to the label printer. Record weights
                            // are stored divided by 1000, so they are multiplied by 1000 again for
                            // the label, and outside materials are added from their set values,
                            // scaled by 1000 as well.
                            double TrueValue = 0;
                            // Outside materials are not weighed on this station, so their record
                            // weight is always taken from the set value, and they are never
                            // flagged as errors.
                            if (scaleSchedulingNotify.listOutsideFormulaModels != null)
                            {
                                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                                foreach (FormulaModel outsideModel in scaleSchedulingNotify.listOutsideFormulaModels)
                                {
                                    weighingRecordModel = new WeighingRecordModel();
                                    weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                    weighingRecordModel.MaterialNo = outsideModel.MaterialNo;
                                    weighingRecordModel.MaterialName = outsideModel.MaterialName;
                                    weighingRecordModel.ChannelNo = outsideModel.ChannelNo;
                                    weighingRecordModel.SetValue = outsideModel.SetValue;
                                    weighingRecordModel.WeighingValue = outsideModel.SetValue;
                                    weighingRecordModel.IsError = 0;
                                    weighingRecordModel.ChannelNo_Sort = outsideModel.ChannelNo_Sort;
                                    workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(weighingRecordModel);
                                }

                            }
                            if (scaleSchedulingNotify.listFormulaModels != null)
                            {
                                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                                //条码创建开始

                                if (scaleSchedulingNotify.listAlarmInformationModels == null || scaleSchedulingNotify.listAlarmInformationModels.Count == 0)
                                {
                                    workOrderCompletionBarcodeModel.AlarmType = 0;
                                    foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                                    {
                                        if (formulaModel.WeighingValue > 0)
                                        {
                                            weighingRecordModel = new WeighingRecordModel();

                                            weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                            weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                            weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                            weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                            weighingRecordModel.SetValue = formulaModel.SetValue;
                                            // The reading is divided by 1000 for the record, so
                                            // 2500 becomes 2.5. TrueValue multiplies the sum back
                                            // up.
                                            weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                            weighingRecordModel.IsError = 0;
                                            weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                            workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                        }
                                    }
                                    SystemClass.RealTimeValue.RealTimeWeighing.CorrectBarcode = workOrderCompletionBarcodeModel.Barcode;
                                    // Like the other totals, this one adds the outside
                                    // materials. The listWeighingRecordModels list was created
                                    // above, so the null test never applies here.
                                    TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000)
                                        + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                    if (barcodePrinter != null)
                                    {
                                        barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                    }
                                }
                                else
                                {
                                    // Only alarm types 2, 3 and 5 change the printed values. Other
                                    // alarm types fall through to the normal path further down.
                                    // When more than one of these types is present, type 2 is
                                    // checked first, then 3, then 5.
                                    if (scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 2 || at.AlarmType == 3 || at.AlarmType == 5).Count() > 0)
                                    {
                                        int errorIndex = 0;
                                        // Before-bucket alarm. Channels that come before the first
                                        // type-2 alarm position keep their measured weight. The
                                        // alarm position itself is marked IsError 1. Later
                                        // positions are printed with their set value and marked
                                        // IsError 2, because they were not dosed.
                                        if (scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 2).Count() > 0)
                                        {
                                            //进桶前报警

                                            workOrderCompletionBarcodeModel.AlarmType = 1;
                                            // FirstOrDefault cannot return null here, because the
                                            // Count check above guarantees at least one match.
                                            errorIndex = scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 2).FirstOrDefault().ChannelNo_Sort;
                                            //所有低于的打印正常值，大于的打印设定值
                                            foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                                            {
                                                // In the alarm paths, records are filtered on set
                                                // value rather than weighing value. This keeps
                                                // undosed channels on the label with their set
                                                // value.
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingRecordModel = new WeighingRecordModel();
                                                    weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                                    weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                                    weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingRecordModel.SetValue = formulaModel.SetValue;
                                                    if (formulaModel.ChannelNo_Sort > errorIndex)
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.SetValue;
                                                        weighingRecordModel.IsError = 2;
                                                        weighingRecordModel.PrintError = 2;
                                                    }
                                                    else if (formulaModel.ChannelNo_Sort == errorIndex)
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingRecordModel.IsError = 1;
                                                        weighingRecordModel.PrintError = 1;
                                                    }
                                                    else
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingRecordModel.IsError = 0;
                                                        weighingRecordModel.PrintError = 0;
                                                    }
                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                                }
                                            }
                                            //触发报警
                                            if (SystemClass.RealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.RealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.RealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify { ErrorBarcode = workOrderCompletionBarcodeModel.Barcode });
                                            // In the alarm paths, the label total is built from
                                            // set values rather than measured weights. For
                                            // example, set values 1.2 and 0.8 plus an outside 0.05
                                            // give 1.2*1000 + 0.8*1000 + 0.05*1000 = 2050.
                                            TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000)
                                                + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                            // AlarmStation lists the alarm position in brackets,
                                            // for example "[3]".
                                            workOrderCompletionBarcodeModel.AlarmStation = string.Format("[{0}]", errorIndex);
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                // In alarm cases the normal label is printed first,
                                                // and the error label follows it.
                                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                            }

                                        }
                                        else if (scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 3).Count() > 0)
                                        {
                                            //溢出
                                            workOrderCompletionBarcodeModel.AlarmType = 2;
                                            // Overflow alarm. Positions are compared against
                                            // errorIndex*2-2. For errorIndex 3 the threshold is 4:
                                            // positions 5 and above get their set value with
                                            // IsError 2, position 4 is flagged with IsError 1, and
                                            // positions 2 and below are normal. Position 3 lies
                                            // between these two and is handled in the branch
                                            // below.
                                            errorIndex = scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 3).FirstOrDefault().ChannelNo_Sort;
                                            // The descending order matters. The position at
                                            // errorIndex*2-2 is handled before the one just below
                                            // it, so the PrintError 1 check further down can see
                                            // whether it was already flagged.
                                            foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels.OrderByDescending(cns => cns.ChannelNo_Sort))
                                            {
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingRecordModel = new WeighingRecordModel();
                                                    weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                                    weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                                    weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingRecordModel.SetValue = formulaModel.SetValue;
                                                    //错误桶及下俩桶都打印设定值
                                                    if (formulaModel.ChannelNo_Sort > (errorIndex * 2 - 2))
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.SetValue;
                                                        weighingRecordModel.IsError = 2;
                                                        weighingRecordModel.PrintError = 2;

                                                    }
                                                    else
                                                    {
                                                        //上一桶小于设定值的打正常值
                                                        if (formulaModel.ChannelNo_Sort <= (errorIndex *2 - 4))
                                                        {
                                                            weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                            weighingRecordModel.IsError = 0;
                                                            weighingRecordModel.PrintError = 0;

                                                        }
                                                        else if (formulaModel.ChannelNo_Sort == (errorIndex * 2 - 2))
                                                        {
                                                            weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                            weighingRecordModel.IsError = 1;
                                                            weighingRecordModel.PrintError = 1;
                                                            // This appends the flagged pair, for example
                                                            // "[3][4]" for position 4, after the "[errorIndex]"
                                                            // prefix is set below. Here += runs before that
                                                            // assignment, so this text is overwritten.
                                                            workOrderCompletionBarcodeModel.AlarmStation += string.Format("[{0}][{1}]", formulaModel.ChannelNo_Sort - 1, formulaModel.ChannelNo_Sort);
                                                        }
                                                        else
                                                        {
                                                            //报警桶下一桶
                                                            if (workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(pe => pe.PrintError == 1).Count() > 0)
                                                            {
                                                                //小于的下俩桶非报警桶打正常值
                                                                weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                                weighingRecordModel.IsError = 0;
                                                                weighingRecordModel.PrintError = 0;
                                                            }
                                                            else
                                                            {
                                                                weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                                weighingRecordModel.IsError = 1;
                                                                weighingRecordModel.PrintError = 1;
                                                                workOrderCompletionBarcodeModel.AlarmStation += string.Format("[{0}][{1}]", formulaModel.ChannelNo_Sort, formulaModel.ChannelNo_Sort + 1);
                                                            }
                                                        }
                                                    }
                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                                }
                                            }
                                            //触发报警
                                            if (SystemClass.RealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.RealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.RealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify { ErrorBarcode = workOrderCompletionBarcodeModel.Barcode });

                                            TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000)
                                        + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                            }
                                        }
                                        else
                                        {
                                            //真空
                                            workOrderCompletionBarcodeModel.AlarmType = 0;
                                            // Vacuum alarm. Positions from errorIndex*2-1 upward
                                            // get their set value with IsError 2. For errorIndex
                                            // 3, that means positions 5 and above, and 1 to 4 keep
                                            // their measured weight. AlarmType stays 0 even though
                                            // an error label is printed.
                                            errorIndex = scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 5).FirstOrDefault().ChannelNo_Sort;
                                            //低于真空的打印正常值，大于的打印设定值
                                            foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                                            {
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingRecordModel = new WeighingRecordModel();
                                                    weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                                    weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                                    weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingRecordModel.SetValue = formulaModel.SetValue;
                                                    if (formulaModel.ChannelNo_Sort >= (errorIndex * 2 - 1))
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.SetValue;
                                                        weighingRecordModel.IsError = 2;
                                                        weighingRecordModel.PrintError = 2;
                                                    }
                                                    else
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingRecordModel.IsError = 0;
                                                        weighingRecordModel.PrintError = 0;
                                                    }

                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                                }
                                            }

                                            //触发报警
                                            if (SystemClass.RealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.RealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.RealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify { ErrorBarcode = workOrderCompletionBarcodeModel.Barcode });
                                            TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000)
                                                + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                            }
                                        }
                                        // After any alarm label, no barcode is published as
                                        // correct.
                                        SystemClass.RealTimeValue.RealTimeWeighing.CorrectBarcode = "";
                                    }
                                    else
                                    {
                                        //正常没错误
                                        workOrderCompletionBarcodeModel.AlarmType = 0;
                                        // Alarms of other types are treated exactly like the
                                        // no-alarm path, except that outside set values are added
                                        // to the total here.
                                        foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                                        {
                                            if (formulaModel.WeighingValue > 0)
                                            {
                                                weighingRecordModel = new WeighingRecordModel();
                                                weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                                weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                                weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                                weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                                weighingRecordModel.SetValue = formulaModel.SetValue;
                                                weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                weighingRecordModel.IsError = 0;
                                                weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                            }

                                        }

                                        SystemClass.RealTimeValue.RealTimeWeighing.CorrectBarcode = workOrderCompletionBarcodeModel.Barcode;
                                        TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000)
                                            + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                        if (barcodePrinter != null)
                                        {
                                            barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                        }
                                    }

                                }


                            }
                            // The record is saved even if printing produced no label, because the
                            // printer is optional.
                            workOrderCompletionBarcodeModel.isComplete = scaleSchedulingNotify.isComplete;
                            AddWeighingRecord(workOrderCompletionBarcodeModel);
                        }
                        catch (Exception ex2)
                        {
                            Log.GetIns().WriteErrorLog(ex2, Log.LogType.MachineException);
                        }

                    }
                    else
                    {
                        //未称量所有报警触发
                        SystemClass.RealTimeValue.listWeighingErrorNotifys.Clear();
                    }

                }
                arrLog.Add(StationName + "*************************** ");
                arrLog.Add(StationName + "刷新");
                // The queue display is refreshed both before and after the metering decision, so
                // it shows the dequeue and then any changes made by UpdateEndQueue.
                UpdateQueue();
                // A fresh placeholder replaces the batch that was removed above. It starts as not
                // weighing with empty lists, and the code below may mark it as an empty barrel.
                ScaleModel = new ScaleSchedulingNotify();
                ScaleModel.isWeighing = false;
                ScaleModel.listFormulaModels = new List<FormulaModel>();
                ScaleModel.listOutsideFormulaModels = new List<FormulaModel>();
                qScaleSchedulingModels.Enqueue(ScaleModel);
                UpdateEndEmptyQueue();

                // With no pending work command, the next state depends on the current state. From
                // EmptyBarrel or SameMeasurement it may load a new formula when continuous
                // production is on; from any other state it goes to an empty barrel.
                if (listWorkCommandModels == null || listWorkCommandModels.Count == 0)
                {
                    //开启计量
                    if (meteringControl == MeteringControl.EmptyBarrel || meteringControl == MeteringControl.SameMeasurement)
                    {
                        //进空桶
                        bool isNext = false;
                        if (SystemClass.SysteSetting.ContinuousProduction)
                        {
                            isNext = GetFormulaDetail();
                        }

                        if (isNext)
                        {
                            //之前是空桶进桶状态 真空重新取料与此次配方判断进桶状态

                            //又批量配方
                            if (listWorkCommandModels[0].IsJump)
                            {
                                //跳批次区分批量配方，启用差量配方
                                if (qScaleSchedulingModels.Where(won => won.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo).Count() > 0)
                                {
                                    //前一次工单是批量配方进入缓冲区不需要拼包
                                    listWorkCommandModels.Clear();
                                    meteringControl = MeteringControl.SameMeasurement;
                                }

                                else
                                {
                                    if (scaleSchedulingNotify.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo)
                                    {
                                        //如果是批量中一个工单进行
                                        listWorkCommandModels.Clear();
                                        meteringControl = MeteringControl.SameMeasurement;
                                    }
                                    else
                                    {
                                        //缓冲区进行是其他工单
                                        UpdateEndQueue();
                                        meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                                    }
                                }

                            }
                            else
                            {
                                //如果无批量配方进入完整桶计量和空桶计量
                                UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            }
                        }
                        else
                        {

                            //如果无配方且清了配方进桶状态
                            if (qScaleSchedulingModels.Where(w => w.isWeighing || w.isEmptyBarrel).Count() == 0)
                            {
                                //初次计量开启首先工单不成立计量，计量完毕情况与进桶前情况一致

                                //计量结束后必应有回复地址
                                WriteSysteReady("0");
                                btnStart.Dispatcher.Invoke(new Action(() =>
                                {
                                    MState = StateMachine.IDLE;

                                }));
                                meteringControl = MeteringControl.MeasurementEnd;
                            }
                            else
                            {
                                //如果未说清理配方范围，认定为未更新数据

                                meteringControl = MeteringControl.SameMeasurement;
                            }


                        }

                    }
                    else
                    {

                        //待机状态下且无配方不成立为进空桶
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;


                    }

                }
                else
                {
                    // While batches remain, CurrentBatch advances by one, so a count of 3 yields
                    // batches 1, 2 and 3. Once CurrentBatch reaches Batch, the command is dropped
                    // and an empty barrel follows.
                    if (listWorkCommandModels[0].CurrentBatch < listWorkCommandModels[0].Batch)
                    {
                        listWorkCommandModels[0].CurrentBatch++;
                        // A formula that is updated per batch re-reads its details each cycle.
                        // When none are returned, the next step is an empty barrel.
                        if (listWorkCommandModels[0].UpdateFormula)
                        {
                            //生产一次修改一次调价记录
                            bool isprofession = UpdateFormulaDetail(listWorkCommandModels[0].WorkOrderNo);

                            if (isprofession)
                            {
                                UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            }
                            else
                            {
                                meteringControl = MeteringControl.EmptyBarrel;
                                ScaleModel.isEmptyBarrel = true;
                            }


                        }
                        else
                        {
                            //如果是进桶失败工单没有发生变化则需要重新进桶
                            if (listWorkCommandModels[0].ISFailureBarrel && meteringControl == MeteringControl.DifferentMeasurementInBarrel)
                            {
                                arrLog.Add("进桶失败重新进桶");
                                UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            }
                            else
                            {

                                UpdateEndQueue();
                                meteringControl = MeteringControl.SameMeasurementInBarrel;
                            }
                        }
                        listWorkCommandModels[0].ISFailureBarrel = false;
                    }
                    else if (listWorkCommandModels[0].CurrentBatch >= listWorkCommandModels[0].Batch)
                    {
                        //进空桶
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                        listWorkCommandModels.Clear();
                    }
                    else
                    {
                        //进空桶
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                        listWorkCommandModels.Clear();
                    }


                }
                // The state name is logged for each cycle. Values not listed in this switch add no
                // text after the prefix.
                string tips = "下次称量状态:";
                switch (meteringControl)
                {
                    case MeteringControl.MeteringDefault:
                        tips += "初始状态";
                        break;
                    case MeteringControl.SameMeasurementInBarrel:
                        tips += "相同配方进桶";
                        break;
                    case MeteringControl.DifferentMeasurementInBarrel:
                        tips += "不同配方进桶";
                        break;
                    case MeteringControl.EmptyBarrel:
                        tips += "进空桶";
                        break;
                    case MeteringControl.SameMeasurement:
                        tips += "相同配方不进桶";
                        break;
                    case MeteringControl.MeasurementEnd:
                        tips += "计量结束";
                        break;
                }

                arrLog.Add(tips);
                arrLog.Add("配方个数" + listWorkCommandModels.Count);
                arrLog.Add(StationName + "刷新");
                UpdateQueue();
                // The monitor log is written before arrLog is replaced. Replacing it first would
                // lose this cycle's entries.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Monitor);
                arrLog = new ArrayList();
                arrLog.Add("获取上传资料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Opc);
                // Device status is reported last, after the next state has been decided.
                UploadDeviceRun();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CommuncationException);
            }
        }
    }
}
