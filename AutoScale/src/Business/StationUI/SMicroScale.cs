/*
 * Drives the station's PLC handshakes through FatekProtocolYH clients: it reacts to the PLC's auto
 * and manual signals, resets the station from either the PLC or the PC, and signals the start of a
 * recipe download. Register addresses are looked up by title in the Interaction group of
 * deviceService on every write. Each write follows one pattern. It clears a shared flag and sends
 * the data. It then polls that flag every 100 ms for up to 3 s while the matching completion
 * handler sets it, and reruns the whole write on a BackgroundWorker if the flag stays clear. The
 * PC reset is a chain: FpPCRestON, then its completion runs RestFunction, a 2 s pause and
 * PCUnRest, whose completion clears Ready and returns the state machine to IDLE.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using UserAuthority;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// 标准秤画面
    /// </summary>
    public partial class SMicroScale : UserControl
    {
        #region Common...

        #region Reset
        /// <summary>
        /// Runs when the reset action completes. It logs the event and returns the state machine to
        /// IDLE. If SysteSetting.RepairState is false it calls KeepOFF; otherwise it exits the
        /// whole application through AppShutdown.
        /// </summary>
        private void MNReset_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("设备重启Complete");
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.INPUT);
                // MState is assigned through btnStart's Dispatcher so the change runs on the
                // control's UI thread; Invoke blocks this thread until that assignment has run.
                this.btnStart.Dispatcher.Invoke(() =>
                {
                    this.MState = StateMachine.IDLE;
                });

                if (!Common.SystemClass.SysteSetting.RepairState)
                {
                    this.KeepOFF();
                }
                else
                {
                    AppShutdown();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// Ends the process about 500 ms after the call. The delay runs on a background worker, and
        /// Environment.Exit(0) is called from RunWorkerCompleted, with any exception it throws
        /// swallowed.
        /// </summary>
        private void AppShutdown()
        {
            using (System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker())
            {
                backgroundWorker.DoWork += ((send, args) =>
                {
                    System.Threading.Thread.Sleep(500);
                });

                backgroundWorker.RunWorkerCompleted += ((send, args) =>
                {
                    try
                    {
                        Environment.Exit(0);
                    }
                    catch
                    {
                    }
                });

                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Acts only on a point value of exactly "1". It logs the auto signal, shows button set 1,
        /// and marks both runningType and the shared AutoManualNotify.AutoModel as automatic. Any
        /// other value, such as "0" or null, is ignored.
        /// </summary>
        private void RMPLCAuto_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                if (PointValue == "1")
                {
                    this.arrLog = new ArrayList();
                    this.arrLog.Add("PLC 自动信号 ON");

                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.INPUT);

                    showButton(1);
                    runningType = RunningType.AUTO;
                    Common.SystemClass.SRealTimeValue.AutoManualNotify.AutoModel = true;
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// Manual counterpart of the auto handler: only "1" switches runningType to Manual, clears
        /// AutoModel and shows button set 2. Here the mode changes before the log entry is written.
        /// </summary>
        private void RMPLCManual_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                if (PointValue == "1")
                {
                    runningType = RunningType.Manual;
                    Common.SystemClass.SRealTimeValue.AutoManualNotify.AutoModel = false;

                    showButton(2);
                    this.arrLog = new ArrayList();
                    this.arrLog.Add("PLC 手动信号 ON");

                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.INPUT);
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// Writes strValue to the register titled Auto and waits until
        /// FpAutoManual_WriteSeriesDataComplete confirms it or 3 s pass. Without confirmation it
        /// starts itself again on a background worker, so it keeps retrying until a write is
        /// confirmed. A missing group or device, or a Port that is not an integer, throws and is
        /// only logged, which ends the retries.
        /// </summary>
        private void AutoManualWrite(string[] strValue)
        {
            try
            {
                // Cleared before the write so that only a completion arriving after this point
                // ends the wait below.
                this.isAutoManual = false;
                // FirstOrDefault yields null when the group or the Auto title is absent, and the
                // dereference then lands in the outer catch.
                Common.SystemClass.Device tmpDevice = this.deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "Auto").FirstOrDefault();
                ((FatekProtocolYH)this.FpAutoManual).WriteSeriesData(this.deviceService.IP, int.Parse(this.deviceService.Port), this.deviceService.StationNo, CommandCode.NEW_WRITE_SERIES_REGISTER, tmpDevice.IO_Address, strValue);

                using (Task task = new Task(new Action(() =>
                {
                    int oo = 0;

                    // Checks every 100 ms while oo * 100 < 3000, so at most 30 checks or about 3
                    // s; it returns early as soon as the flag is set.
                    while (oo * 100 < (1000 * 3))
                    {
                        if (this.isAutoManual)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                        oo++;
                    }
                })))
                {
                    task.Start();
                    // Wait blocks the calling thread for the whole poll, so a caller on the UI
                    // thread stalls for up to 3 s per attempt.
                    task.Wait();
                }

                if (!this.isAutoManual)
                {
                    try
                    {
                        using (System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker())
                        {
                            backgroundWorker.DoWork += ((send, args) =>
                            {
                                // Retry by recursion: each attempt repeats the write and its own 3
                                // s wait on a fresh background thread.
                                AutoManualWrite(strValue);
                            });

                            backgroundWorker.RunWorkerCompleted += ((send, args) =>
                            {
                                backgroundWorker.Dispose();
                            });

                            backgroundWorker.RunWorkerAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        /// <summary>
        /// Completion callback of FpAutoManual. Setting the flag ends the polling loop in
        /// AutoManualWrite and stops further retries.
        /// </summary>
        private void FpAutoManual_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            this.isAutoManual = true;
        }

        private void RMPLCRest_DeviceChange(string PointAddress, string PointValue)
        {

        }

        /// <summary>
        /// Reset triggered from the PLC. It starts three PLC writes (download OFF, upload OFF,
        /// system ready "0") as separate tasks and does not wait for them. It then reloads the
        /// devices, resets the work order, scale queue and command list, restores the default
        /// metering control, clears Ready and sets IDLE.
        /// </summary>
        private void PLCRestFunction()
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("PLC 启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.INPUT);
                // The three tasks run alongside the steps below, so the reload may finish before
                // or after the PLC writes do.
                Task task1 = new Task(new Action(() =>
                {
                    this.WriteFpDownLoadOFF();
                }));
                task1.Start();
                Task task2 = new Task(new Action(() =>
                {
                    this.WriteFpUpLoadOFF();
                }));
                task2.Start();
                Task task3 = new Task(new Action(() =>
                {
                    this.WriteSysteReady("0");
                }));
                task3.Start();
                Common.SystemClass.LoadDeviceXml.InitDevice();
                UpdateRestWorkOrderNo();
                this.InitScaleQueue_ChannelNO();
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;
                UpdateQueue();
                this.MachineRealTime.Ready = false;
                this.btnStart.Dispatcher.Invoke(() =>
                {
                    this.MState = StateMachine.IDLE;
                });

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// The same reset as PLCRestFunction, but without clearing Ready or setting IDLE. In the PC
        /// reset chain those two steps are done by FpPCUnRest_WriteSeriesDataComplete once the
        /// PCRest signal has been written back to 0.
        /// </summary>
        private void RestFunction()
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("PC  启动复归");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.INPUT);
                Task task1 = new Task(new Action(() =>
                {
                    this.WriteFpDownLoadOFF();
                }));
                task1.Start();
                Task task2 = new Task(new Action(() =>
                {
                    this.WriteFpUpLoadOFF();
                }));
                task2.Start();
                Task task3 = new Task(new Action(() =>
                {
                    this.WriteSysteReady("0");
                }));
                task3.Start();
                Common.SystemClass.LoadDeviceXml.InitDevice();
                UpdateRestWorkOrderNo();
                this.InitScaleQueue_ChannelNO();
                listWorkCommandModels.Clear();
                meteringControl = MeteringControl.MeteringDefault;
                UpdateQueue();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// First step of the PC reset handshake: writes "1" to the PCRest register. It waits up to
        /// 3 s for FpPCRest_WriteSeriesDataComplete to set RestON and retries on a background
        /// worker until it does.
        /// </summary>
        private void FpPCRestON()
        {
            try
            {
                this.RestON = false;
                Common.SystemClass.Device tmpDevice = this.deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "PCRest").FirstOrDefault();
                ((FatekProtocolYH)this.FpPCRest).WriteSeriesData(this.deviceService.IP, int.Parse(this.deviceService.Port), this.deviceService.StationNo, CommandCode.NEW_WRITE_SERIES_REGISTER, tmpDevice.IO_Address, new string[] { "1" });

                using (Task task = new Task(new Action(() =>
                {
                    int oo = 0;

                    while (oo * 100 < (1000 * 3))
                    {
                        if (this.RestON)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                        oo++;
                    }
                })))
                {
                    task.Start();
                    task.Wait();
                }

                if (!this.RestON)
                {
                    using (System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker())
                    {
                        backgroundWorker.DoWork += ((send, args) =>
                        {
                            FpPCRestON();
                        });

                        backgroundWorker.RunWorkerCompleted += ((send, args) =>
                        {
                            backgroundWorker.Dispose();
                        });

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// Confirms PCRest = 1 and continues the chain on a background worker: RestFunction, then a
        /// 2 s pause, then PCUnRest. The PC reset signal therefore stays at 1 for the reset time
        /// plus 2 s before it is written back to 0.
        /// </summary>
        private void FpPCRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set before the logging and the chain so the waiting FpPCRestON stops polling
                // even if a later step throws.
                this.RestON = true;

                this.arrLog = new ArrayList();
                this.arrLog.Add("PC 复归信号 ON");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.INPUT);

                using (System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker())
                {
                    backgroundWorker.DoWork += ((send, args) =>
                    {
                        RestFunction();
                        System.Threading.Thread.Sleep(2000);
                        PCUnRest();
                    });

                    backgroundWorker.RunWorkerCompleted += ((send, args) =>
                    {
                        backgroundWorker.Dispose();
                    });

                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// Writes "0" to the same PCRest address as FpPCRestON. It uses the same clear, write, poll
        /// and retry pattern, keyed on the RestOFF flag.
        /// </summary>
        private void PCUnRest()
        {
            try
            {
                this.RestOFF = false;
                Common.SystemClass.Device tmpDevice = this.deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "PCRest").FirstOrDefault();
                ((FatekProtocolYH)this.FpPCUnRest).WriteSeriesData(this.deviceService.IP, int.Parse(this.deviceService.Port), this.deviceService.StationNo, CommandCode.NEW_WRITE_SERIES_REGISTER, tmpDevice.IO_Address, new string[] { "0" });

                using (Task task = new Task(new Action(() =>
                {
                    int oo = 0;

                    while (oo * 100 < (1000 * 3))
                    {
                        if (this.RestOFF)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                        oo++;
                    }
                })))
                {
                    task.Start();
                    task.Wait();
                }

                if (!this.RestOFF)
                {
                    using (System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker())
                    {
                        backgroundWorker.DoWork += ((send, args) =>
                        {
                            PCUnRest();
                        });

                        backgroundWorker.RunWorkerCompleted += ((send, args) =>
                        {
                            backgroundWorker.Dispose();
                        });

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }


        /// <summary>
        /// Last step of the PC reset: sets RestOFF to end PCUnRest's wait, clears Ready and returns
        /// the state machine to IDLE on the UI thread.
        /// </summary>
        private void FpPCUnRest_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("PC 复归信号 OFF");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.INPUT);

                this.RestOFF = true;
                this.MachineRealTime.Ready = false;
                this.btnStart.Dispatcher.Invoke(() =>
                {
                    this.MState = StateMachine.IDLE;
                });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        #endregion

        #region DownLoad
        /// <summary>
        /// 下载 配方信号 ON 
        /// </summary>
        private void H_DownLoad_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                // A null H_DownLoad makes this handler a no-op; otherwise the completed device
                // action is answered with ReceiveONAction.
                if (this.H_DownLoad != null)
                {
                    this.H_DownLoad.ReceiveONAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void H_DownLoad_ReceiveActionStart(object ActionEventArgs)
        {
            try
            {
                // Writes the recipe details once H_DownLoad reports that its receive action has
                // started.
                WriteFormulaDetail();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void H_DownLoad_RequestActionComplete(object ActionEventArgs)
        {
            // The OFF counterpart of the device-action handler: answers the completed request with
            // ReceiveOFFAction if H_DownLoad is set.
            if (this.H_DownLoad != null)
            {
                this.H_DownLoad.ReceiveOFFAction();
            }
        }

        private void H_DownLoad_ReceiveActionComplete(object ActionEventArgs)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        private void RMMDownloadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
        }
        /// <summary>
        /// 写 下载配方信号 ON
        /// </summary>
        private void WriteFpDownLoadON()
        {
            try
            {
                // Sets both the INDownLoad and DownLoadComplete points to "1" in one mixed coil
                // and register write. It then uses the same 3 s poll and background retry as the
                // other writes, keyed on isDownLoadON, which FpDownLoadON_WriteMixedDataComplete
                // sets.
                this.isDownLoadON = false;
                Common.SystemClass.Device tmpDevice = this.deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "INDownLoad").FirstOrDefault();
                // Both titles must exist in the Interaction group; if either is missing, reading
                // its IO_Address in the write call throws and the attempt is only logged, with no
                // retry.
                Common.SystemClass.Device tmpDevice1 = this.deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)this.FpDownLoadON).WriteMixedData(this.deviceService.IP, int.Parse(this.deviceService.Port), this.deviceService.StationNo, CommandCode.WRITE_MIXED_COIL_AND_DATA_REGISTER, new string[,] { { tmpDevice.IO_Address, "1" }, { tmpDevice1.IO_Address, "1" } });

                using (Task task = new Task(new Action(() =>
                {
                    int oo = 0;

                    while (oo * 100 < (1000 * 3))
                    {
                        if (this.isDownLoadON)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                        oo++;
                    }
                })))
                {
                    task.Start();
                    task.Wait();
                }

                if (!this.isDownLoadON)
                {
                    using (System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker())
                    {
                        backgroundWorker.DoWork += ((send, args) =>
                        {
                            WriteFpDownLoadON();
                        });

                        backgroundWorker.RunWorkerCompleted += ((send, args) =>
                        {
                            backgroundWorker.Dispose();
                        });

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        /// <summary>
        /// 写 下配方信号  ON 返回信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpDownLoadON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set first so the waiting WriteFpDownLoadON stops polling even if the recipe
                // write or the logging below throws.
                this.isDownLoadON = true;
                // The recipe details are written once the ON signal is confirmed, in addition to
                // the write that H_DownLoad_ReceiveActionStart triggers.
                this.WriteFormulaDetail();
                this.arrLog = new ArrayList();

                foreach (string ioAddress in pointValue.Keys)
                {
                    // Each returned point is logged with the station name, its address and its
                    // value passed through Function.Convert16To10.
                    this.arrLog.Add(StationName + "  " + ioAddress + "  ON 返回值   " + Function.GetIns().Convert16To10(pointValue[ioAddress]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OUTPUT);

                // arrLog is not recreated here, so the INPUT entry repeats the returned-point
                // lines and then adds the start message.
                this.arrLog.Add("开始下载配方信号 ON ");

                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.INPUT);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        #endregion
        #endregion
    }
}
