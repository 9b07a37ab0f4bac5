/*
 * Drives one scale station's PLC writes: it switches the PC alarm on or off, writes a
 * fool-proofing value, and pushes formula parameters for a work order. Each write resets a
 * confirmation flag, sends the values through a series-write helper, then blocks while a Task
 * polls that flag every 100 ms. The matching *_WriteSeriesDataComplete handler sets the flag. If
 * the flag is still unset when the wait ends, the same method is run again on a BackgroundWorker.
 * Once every formula address is confirmed, a device-action handshake starts, and its completion
 * clears isUpdate on the queued scheduling entries. showButton picks which one of three layout
 * columns is shown.
 */
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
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
using System.Windows.Threading;
using Log = global::Common.Log;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary> 
    /// MicroScale_2412PCMS.xaml 的交互逻辑
    /// </summary> 
    public partial class MicroScale_2412PCMS : UserControl
    {
        /// <summary>
        /// Holds the most recent alarm request: PCAlarmON sets it and PCAlarmOFF clears it. It is
        /// volatile because pending ON retries read it on BackgroundWorker threads, which is how a
        /// later OFF request ends the ON retry chain.
        /// </summary>
        private volatile bool isPCAlarmRequestedOn;
        /// <summary>
        /// Writes "1" to every PCAlarm point, waits up to 5 s for
        /// FpPCAlarmON_WriteSeriesDataComplete to confirm, and schedules a retry if no confirmation
        /// arrives. The calling thread stays blocked for the whole wait.
        /// </summary>
        public void PCAlarmON()
        {
            try
            {
                // Set before the write so that any retry queued from this call sees the request as
                // still active.
                this.isPCAlarmRequestedOn = true;
                // Cleared so that the poll below ends only when a completion handler sets it
                // again.
                this.isPCAlarmON = false;
                // If no "Interaction" group exists, FirstOrDefault returns null and reading
                // listDevices throws. The catch logs the exception and no retry is scheduled.
                var device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCAlarm").FirstOrDefault();
                if (device != null)
                {
                    // One value per point in the device's range. For example, Length 3 sends
                    // {"1","1","1"}, and Length 0 sends an empty array.
                    string[] value = new string[device.Length];
                    for (int j = 0; j < value.Length; j++)
                    {
                        value[j] = "1";
                    }
                    this.FpPCAlarmON.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.NW, device.IO_Address, value);
                }
                else
                {
                    // With no PCAlarm device configured, the request counts as confirmed, so the
                    // poll returns at once and no retry follows.
                    this.isPCAlarmON = true;
                }
                using (Task task = new Task(() =>
                {
                    int B = 0;
                    // Loops while B*100 < 5000, which gives at most 50 sleeps of 100 ms, about 5
                    // s. It exits early once the completion handler sets isPCAlarmON.
                    while (B * 100 < 5000)
                    {
                        if (this.isPCAlarmON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        B++;
                    }
                }))
                {
                    task.Start();
                    // Wait blocks the caller for the whole poll, so a call from the UI thread
                    // freezes the UI for up to 5 s.
                    task.Wait();
                    task.Dispose();
                }
                // An unconfirmed write is retried on a background thread by calling this method
                // again while the alarm is still requested on. There is no retry limit, and each
                // retry again blocks for up to 5 s.
                if (!this.isPCAlarmON)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            // The request is checked again when the retry runs, so a PCAlarmOFF
                            // call in between stops this chain.
                            if (this.isPCAlarmRequestedOn)
                            {
                                this.PCAlarmON();
                            }
                        };
                        backgroundWorker.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            backgroundWorker.Dispose();
                        };
                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Completion of the ON write. It records the alarm in the shared RealTimeValue_2412MS
        /// state and sets isPCAlarmON, which ends the poll in PCAlarmON.
        /// </summary>
        private void FpPCAlarmON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            RealTimeValue_2412MS.MachineAlarm.PCAlarm = true;
            this.isPCAlarmON = true;
            // arrLog is a shared field that gets replaced for each log message, not appended
            // across messages.
            this.arrLog = new ArrayList();
            this.arrLog.Add("PCAlarm ON");
            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE);
        }
        /// <summary>
        /// Mirror of PCAlarmON. It writes "0" to every PCAlarm point, waits up to 5 s for
        /// isPCAlarmOFF, and retries when no confirmation arrives.
        /// </summary>
        public void PCAlarmOFF()
        {
            try
            {
                // Clearing the request makes any queued ON retry do nothing when it runs.
                this.isPCAlarmRequestedOn = false;
                this.isPCAlarmOFF = false;
                var device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCAlarm").FirstOrDefault();
                if (device != null)
                {
                    string[] value = new string[device.Length];
                    for (int j = 0; j < value.Length; j++)
                    {
                        value[j] = "0";
                    }
                    this.FpPCAlarmOFF.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.NW, device.IO_Address, value);
                }
                else
                {
                    // A missing device counts as already switched off, so there is no wait and no
                    // retry.
                    this.isPCAlarmOFF = true;
                }
                using (Task task = new Task(() =>
                {
                    int B = 0;
                    // Same 50 × 100 ms poll as the ON path, ended early by
                    // FpPCAlarmOFF_WriteSeriesDataComplete.
                    while (B * 100 < 5000)
                    {
                        if (this.isPCAlarmOFF)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        B++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                    task.Dispose();
                }
                if (!this.isPCAlarmOFF)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            // This retry does not check isPCAlarmRequestedOn. It calls PCAlarmOFF
                            // again every time the wait ends unconfirmed, even if PCAlarmON has
                            // run since.
                            this.PCAlarmOFF();
                        };
                        backgroundWorker.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            backgroundWorker.Dispose();
                        };
                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Completion of the OFF write. It clears the shared PCAlarm state and sets isPCAlarmOFF so
        /// the poll in PCAlarmOFF ends.
        /// </summary>
        private void FpPCAlarmOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            RealTimeValue_2412MS.MachineAlarm.PCAlarm = false;
            this.isPCAlarmOFF = true;
            this.arrLog = new ArrayList();
            this.arrLog.Add("PCAlarm OFF");
            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE);
        }
        /// <summary>
        /// Calls UpdateWorkOrderState with an empty work order and state 1. Exceptions are logged,
        /// not rethrown.
        /// </summary>
        private void UpdateRestWorkOrderNo()
        {
            try
            {
                this.b_WorkOrder.UpdateWorkOrderState("", 1);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Writes the single value strValue to the FoolProofing point, waits up to 3 s for
        /// confirmation, and otherwise retries with the same value on a background thread, with no
        /// retry limit.
        /// </summary>
        private void FoolProofing(string strValue)
        {
            try
            {
                this.isFoolProofing = false;
                // Unlike the alarm methods, there is no null check on device. A missing
                // FoolProofing device makes the write line throw, the outer catch logs it, and no
                // retry is queued.
                var device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "FoolProofing").FirstOrDefault();
                this.FpFoolProofing.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.NW, device.IO_Address, new string[]
                {
                    strValue
                });
                using (Task task = new Task(() =>
                {
                    int B = 0;
                    // B*100 < 3000 gives at most 30 polls of 100 ms, about 3 s, ended early by
                    // FpFoolProofing_WriteSeriesDataComplete.
                    while (B * 100 < 3000)
                    {
                        if (this.isFoolProofing)
                        {
                            return;
                        }
                        System.Threading.Thread.Sleep(100);
                        B++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (!this.isFoolProofing)
                {
                    try
                    {
                        using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                        {
                            backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                            {
                                // The retry reuses the captured strValue, so every attempt sends
                                // the same value.
                                this.FoolProofing(strValue);
                            };
                            backgroundWorker.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                            {
                                backgroundWorker.Dispose();
                            };
                            backgroundWorker.RunWorkerAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure to start the retry worker is logged as FATAL, and no further
                        // attempt is made.
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.FATAL);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Confirms the fool-proofing write and logs each written point, with its value passed
        /// through Convert16To10, to the PLC log.
        /// </summary>
        private void FpFoolProofing_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set before logging, so the waiting poll still ends even if the
                // logging below throws.
                this.isFoolProofing = true;
                this.arrLog = new ArrayList();
                foreach (string item in pointValue.Keys)
                {
                    this.arrLog.Add(this.StationName + " 防呆 " + item + " " + global::Common.Function.GetIns().Convert16To10(pointValue[item]));
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Shows exactly one of the first three LayoutBody columns by giving it star width 1 and
        /// the other two width 0. Value 0 shows column 2, value 1 shows column 0, and value 2 shows
        /// column 1. Any other value leaves the layout as it is.
        /// </summary>
        private void showButton(int isShowButton)
        {
            try
            {
                switch (isShowButton)
                {
                    case 0:
                        // Dispatcher.Invoke runs the change on the UI thread and waits for it, so
                        // the method can be called from worker threads. If there are fewer than
                        // three column definitions, an index exception is thrown and logged.
                        this.LayoutBody.Dispatcher.Invoke(delegate ()
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(0.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(0.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(1.0, GridUnitType.Star);
                        });
                        break;
                    case 1:
                        this.LayoutBody.Dispatcher.Invoke(delegate ()
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(0.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(0.0, GridUnitType.Star);
                        });
                        break;
                    case 2:
                        this.LayoutBody.Dispatcher.Invoke(delegate ()
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(0.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(1.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(0.0, GridUnitType.Star);
                        });
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Applies fepm to the pending scheduling entries of WorkOrderNo, writes each formula field
        /// of the first such entry to its PLC address, and waits up to 3 s for
        /// FpFormulaUpt_WriteSeriesDataComplete to confirm all of them. Otherwise it reruns itself
        /// on a background thread.
        /// </summary>
        public void UpdateScaleFormula(string WorkOrderNo, FormulaEntryParamModel fepm)
        {
            try
            {
                // Reset before any write so that only a confirmation of this round's writes ends
                // the poll below.
                this.isFormulaUpt = false;
                // The completion handler locks the same list. A handler on another thread
                // therefore waits until every address of this round has been added before it
                // checks whether all are confirmed.
                lock (this.listUptFormulas)
                {
                this.listUptFormulas.Clear();
                // The arguments are kept in fields so the background retry can replay them. A
                // retry therefore uses the arguments of the latest call.
                this.uptWorkOrderNo = WorkOrderNo;
                this.uptFepm = fepm;
                // Scale factor that turns decimal settings into integers. For example, with
                // MeterDigits 3, a Speed2 of 12.3456 becomes floor(12345.6) = 12345, and with any
                // other digit count it becomes floor(123456) = 123456.
                int multiple = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;
                // Only entries that belong to this work order and have isUpdate set are changed,
                // and within each one only the formula whose ChannelNo_Sort equals fepm.ChannelNo.
                foreach (ScaleSchedulingNotify ssn in qScaleSchedulingModels.Where(w => w.WorkOrderNo == WorkOrderNo && w.isUpdate == true))
                {
                    ssn.listFormulaModels.ForEach(delegate (FormulaModel fe)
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
                // Only the first matching entry's formulas are written. If none match, scaleEnd is
                // null, reading its formulas throws in the first field case, and the catch logs it
                // without a retry.
                var scaleEnd = qScaleSchedulingModels.Where(w => w.WorkOrderNo == WorkOrderNo && w.isUpdate == true).FirstOrDefault();
                // Each device in the "FormulaNew" group is matched by Title. Devices with other
                // titles are skipped and add no pending entry. A missing group throws in the loop
                // below and is logged.
                var modbus = deviceService.listGroups.Where(n => n.Name == "FormulaNew").FirstOrDefault();
                foreach (var device in modbus.listDevices)
                {
                    string[] values;
                    switch (device.Title)
                    {
                        case "Speed2":
                            // One value per formula in the entry's order. Each is scaled and
                            // floored, then passed to Convert10To16 with width 8 before the write.
                            values = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed2 * multiple).ToString()).ToArray();
                            this.FpFormulaUptSpeed2.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RW, device.IO_Address, values.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC);
                            // Registers this address as unconfirmed. The completion handler marks
                            // it confirmed when this address's write completes.
                            this.listUptFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Speed3":
                            values = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed3 * multiple).ToString()).ToArray();
                            this.FpFormulaUptSpeed3.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RW, device.IO_Address, values.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC);
                            this.listUptFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Inch":
                            values = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Inch * multiple).ToString()).ToArray();
                            this.FpFormulaUptInch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RW, device.IO_Address, values.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC);
                            this.listUptFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Drop":
                            values = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Drop * multiple).ToString()).ToArray();
                            this.FpFormulaUptDrop.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RW, device.IO_Address, values.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC);
                            this.listUptFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Overproof":
                            values = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Overproof * multiple).ToString()).ToArray();
                            this.FpFormulaUptOverproof.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RW, device.IO_Address, values.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC);
                            this.listUptFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        case "Flag":
                            // Builds one flag per point. Queue entry i goes to position
                            // Length-1-i, with "1" if that entry is pending for this work order
                            // and "0" otherwise. For example, with Length 4 and a queue of two
                            // entries where only entry 0 matches, the values are 0,0,0,1. Queue
                            // entries at index Length or higher are not represented.
                            values = new string[device.Length];
                            for (int i = device.Length - 1; i >= 0; i--)
                            {
                                values[device.Length - (i + 1)] = "0";
                                if (qScaleSchedulingModels.Count >= i + 1)
                                {
                                    var scaling = qScaleSchedulingModels.ElementAt(i);
                                    if (scaling.WorkOrderNo == WorkOrderNo && scaling.isUpdate == true)
                                    {
                                        values[device.Length - (i + 1)] = "1";
                                    }
                                }
                            }
                            // Flags use conversion width 4, while the formula fields use width 8.
                            this.FpFormulaScaleFlag.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RW, device.IO_Address, values.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), 4)).ToArray());
                            this.arrLog = new ArrayList();
                            this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + values.Length + "  值" + string.Join(",", values) + "   Send");
                            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC);
                            this.listUptFormulas.Add(new WeighingModel
                            {
                                IO_Address = device.IO_Address,
                                ISWeighing = false
                            });
                            break;
                    }
                }
                }
                using (Task task = new Task(() =>
                {
                    int B = 0;
                    // At most 30 polls of 100 ms, about 3 s, for isFormulaUpt, which is set only
                    // after every registered address is confirmed.
                    while (B * 100 < 3000)
                    {
                        if (this.isFormulaUpt)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        B++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }
                if (!this.isFormulaUpt)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            // The retry reapplies the stored parameters and rewrites every field
                            // and the flag points, not only the addresses that were unconfirmed.
                            this.UpdateScaleFormula(this.uptWorkOrderNo, this.uptFepm);
                        };
                        backgroundWorker.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            backgroundWorker.Dispose();
                        };
                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Runs after each formula write completes. It logs the written points, marks the matching
        /// pending address as confirmed, and starts the handshake once no address is left
        /// unconfirmed.
        /// </summary>
        private void FpFormulaUpt_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                this.arrLog = new ArrayList();
                foreach (string item in pointValue.Keys)
                {
                    this.arrLog.Add(this.StationName + "  " + item + " " + pointValue[item]);
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC);
                bool allConfirmed;
                lock (this.listUptFormulas)
                {
                    // Matching uses only the first key of pointValue, and marks the first pending
                    // entry whose IO_Address is a substring of that key. An empty pointValue
                    // throws here and is logged.
                    var weighings = this.listUptFormulas.Where(ia => pointValue.Keys.First().Contains(ia.IO_Address)).FirstOrDefault();
                    if (weighings != null)
                    {
                        weighings.ISWeighing = true;
                    }
                    // An empty list also counts as fully confirmed.
                    allConfirmed = this.listUptFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }
                if (allConfirmed)
                {
                    this.isFormulaUpt = true;
                    // Appends to the arrLog that already holds the point lines above, so this
                    // second log call writes those lines again together with the completion
                    // message.
                    this.arrLog.Add("配方更新点位写入完成 ");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE);
                    // The handshake starts only after isFormulaUpt is set, which has already
                    // released the poll in UpdateScaleFormula.
                    this.FormulaUptRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Starts the formula-change handshake through MNFormulaUpt.DeviceAction. When MNFormulaUpt
        /// is null, nothing happens and nothing is logged.
        /// </summary>
        private void FormulaUptRun()
        {
            try
            {
                if (this.MNFormulaUpt != null)
                {
                    this.arrLog = new ArrayList();
                    this.arrLog.Add("配方修改交握发起");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE);
                    this.MNFormulaUpt.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Handshake completion. It logs the result and sets isUpdate to false on every entry in a
        /// snapshot of the scheduling queue, so UpdateScaleFormula's isUpdate filter no longer
        /// selects those entries.
        /// </summary>
        private void MNFormulaUpt_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("配方修改交握完成");
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE);
                qScaleSchedulingModels.ToList().ForEach(f => f.isUpdate = false);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
    }
}
