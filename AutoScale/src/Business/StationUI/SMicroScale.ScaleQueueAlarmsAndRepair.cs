using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using AutoScale.Business.Common.Device;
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
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using static Common.Log;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// The members SMicroScale's slices use and MicroScale holds, in MicroScale's form.
    /// </summary>
    public partial class SMicroScale : UserControl
    {
        /// <summary>
        /// Mirror of KeepON. It writes "0" to the same "Start" address to release the hold, with
        /// the same 3 s wait and retry.
        /// </summary>
        public void KeepOFF()
        {
            try
            {
                //判断是否关闭
                isKeepOFF = false;
                Device dev = deviceService.listGroups.Where(g => g.Name == "RepairReceive").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Start").FirstOrDefault();
                ((FatekProtocolYH)FpKeepOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Write_multiple_M, dev.IO_Address, new string[] { "0" });

                using (Task task = new Task(new Action(() => {
                    int i = 0;
                    while (i * 100 < 3000)
                    {
                        if (isKeepOFF)
                        {
                            break;
                        }
                        Thread.Sleep(100);
                        i++;
                    }
                })))
                {
                    //检查开始
                    task.Start();
                    task.Wait();
                }

                if (!isKeepOFF)
                {
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        //后台执行
                        bw.DoWork += new DoWorkEventHandler(
                            delegate (object send, DoWorkEventArgs args)
                            {
                                KeepOFF();
                            });

                        //后台更新
                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                            delegate (object send, RunWorkerCompletedEventArgs args)
                            {
                                bw.Dispose();
                            });
                        //异步调用
                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }
        /// <summary>
        /// 请求异常修复
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void H_Abnormal_DeviceActionComplete(object ActionEventArgs)
        {
            // Order matters: the pause and the PLC hold come first. KeepON may block for up to 3 s
            // before ReceiveONAction is sent.
            try
            {
                PauseON();
                KeepON();
                if (H_Abnormal != null)
                {
                    H_Abnormal.ReceiveONAction();
                }

            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }
        /// <summary>
        /// 接收异常修复
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void H_Abnormal_ReceiveActionStart(object ActionEventArgs)
        {
            try
            {
                if (H_Abnormal != null)
                {
                    H_Abnormal.GetRequestOFF();
                }

            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }
        /// <summary>
        /// 关闭数据
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void H_Abnormal_RequestActionComplete(object ActionEventArgs)
        {
            if (H_Abnormal != null)
            {
                H_Abnormal.ReceiveOFFAction();
            }
        }
        /// <summary>
        /// 修复完成
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void H_Abnormal_ReceiveActionComplete(object ActionEventArgs)
        {
            try
            {
                // RepairState goes true while the save-side layout is shown (false selects the
                // save pane).
                SysteSetting.RepairState = true;
                SysteSetting_RepairStateChange(false);
                // The button stays disabled until ard_SaveComplete re-enables it, so the operator
                // cannot finish before the data is read.
                Application.Current.Dispatcher.Invoke(new Action(() =>
             {
                 if (WinAr != null) WinAr.btnSaveComplete.IsEnabled = false;
             }));
                // A give-up leaves cancel set to true, so it is cleared before each new read.
                ard.cancel = false;
                ard.Read(1);
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }
        /// <summary>
        /// 修复资料读取完成
        /// </summary>
        /// <param name="obj"></param>
        private void ard_SaveComplete(string obj)
        {
            try
            {
                // This may run off the UI thread, so the button is touched through the dispatcher.
                Application.Current.Dispatcher.Invoke(new Action(() =>
             {
                 if (WinAr != null) WinAr.btnSaveComplete.IsEnabled = true;
             }));

                EntityHelper entityHelper = new EntityHelper();
                // Queue, work orders and metering mode are all written before the flag, so B = "1"
                // never points at a partial save. If any step throws, the flag is left as it was.
                entityHelper.SaveEntity(qScaleSchedulingModels, AppDomain.CurrentDomain.BaseDirectory + "qScaleScheduling.dat");
                entityHelper.SaveEntity(listWorkCommandModels, AppDomain.CurrentDomain.BaseDirectory + "WorkCommand.dat");

                INIHelper.Write("AR", "M", ((int)meteringControl).ToString(), AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");

                INIHelper.Write("AR", "B", "1", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }
        /// <summary>
        /// 写入修复完成
        /// </summary>
        /// <param name="obj"></param>
        private void ard_RepairComplete(string obj)
        {
            try
            {
                // The PLC hold is released first, which may block for up to 3 s. The pending flag
                // is cleared after that.
                KeepOFF();
                INIHelper.Write("AR", "B", "0", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
                SysteSetting.RepairState = false;
                // These sizes reverse what SysteSetting_RepairStateChange(true) sets, collapsing
                // RepairH and restoring RepairC.
                RealTimeValue.AbnormalRepairNotify.RepairH = new GridLength(0, GridUnitType.Star);
                RealTimeValue.AbnormalRepairNotify.RepairC = new GridLength(1, GridUnitType.Star);
                UpdateQueue();
                if (WinAr != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => WinAr.Close()));
                }

            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }

        /// <summary>
        /// 开关请求返回
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void H_Repair_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {

            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }

        private bool winArClosed = false;

        /// <summary>
        /// 异常修复状态改变
        /// </summary>
        public void SysteSetting_RepairStateChange(bool State)
        {
            // Exactly one of the repair and save panes gets 1*; the other gets 0.
            RealTimeValue.AbnormalRepairNotify.RepairLength = State ? new GridLength(1, GridUnitType.Star) : new GridLength(0, GridUnitType.Star); ;
            RealTimeValue.AbnormalRepairNotify.SaveLength = !State ? new GridLength(1, GridUnitType.Star) : new GridLength(0, GridUnitType.Star); ;

            if (State)
            {
                RealTimeValue.AbnormalRepairNotify.RepairH = new GridLength(1, GridUnitType.Star);
                RealTimeValue.AbnormalRepairNotify.RepairC = new GridLength(0, GridUnitType.Star);
            }

            bool res = false;
            try
            {
                // res is true only when this call creates the named mutex, which is system-wide,
                // so the window is built once. If construction throws, res stays false.
                myMutex = new Mutex(true, "AbnormalRepairPA", out res);
            }
            catch
            {
            }

            if (res || winArClosed)
            {
                // The window must be created on the UI thread. Callers such as device callbacks
                // may not be on it.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        WinAr = new AbnormalRepairPA();
                        WinAr.RepairData += WinAr_RepairData;
                        WinAr.GiveUpData += WinAr_GiveUpData;
                        WinAr.ActionTest += WinAr_ActionTest;
                        WinAr.GiveUpSave += WinAr_GiveUpSave;
                        WinAr.SaveComplete += WinAr_SaveComplete;
                        WinAr.Closed += (s, ev) => winArClosed = true;
                        winArClosed = false;
                        WinAr.Show();
                    }
                    catch (Exception e)
                    {
                        Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
                    }
                }));
            }
            else
            {
                // If the mutex already existed, the existing window is shown again. If WinAr is
                // still null, nothing is shown.
                if (WinAr != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            WinAr.Show();
                        }
                        catch (Exception e)
                        {
                            Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
                        }
                    }));
                }
            }
        }
        public delegate void QueueChangeEventArgs();
        /// <summary>
        /// These are static, so every MicroScale instance shares one queue, one work-order list and
        /// one mode. They are what gets saved to and restored from the .dat and .ini files.
        /// </summary>
        public static Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify> qScaleSchedulingModels = new Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify>();
        public static List<WorkCommandModel> listWorkCommandModels = new List<WorkCommandModel>();
        public static MeteringControl meteringControl = MeteringControl.MeteringDefault;
        public static RunningType runningType = RunningType.AUTO;
        public delegate void ManualRefresh(object obj);

        public delegate void BatchCompleteEventArgs(string WorkOrderNo, int Batch);

        /// <summary>
        /// Starts one batch read of the twenty channel weights and waits for
        /// FpUpLoad_ReadMixedDataComplete to set isWeighingData; if no reply arrives in the wait
        /// window, it starts the whole read again on a background worker, so it keeps retrying
        /// until a reply comes.
        /// </summary>
        private void GetWeighingData()
        {
            try
            {
                // Cleared before the request is sent so that only a reply to this request can end
                // the wait below; clearing it after the send could wipe out a reply that arrived
                // quickly.
                isWeighingData = false;

                // FirstOrDefault returns null when there is no group named "GetWeighing"; the loop
                // below then throws and the exception only goes to the error log, with no retry.
                Group groups = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();

                string address = "";

                // Only devices titled "01" to "20" are collected, in list order, into one
                // comma-separated address string; devices with any other title are left out of the
                // batch read.
                foreach (Device device in groups.listDevices)//收集起始地址
                {
                    switch (device.Title)
                    {
                        case "01":
                        case "02":
                        case "03":
                        case "04":
                        case "05":
                        case "06":
                        case "07":
                        case "08":
                        case "09":
                        case "10":
                        case "11":
                        case "12":
                        case "13":
                        case "14":
                        case "15":
                        case "16":
                        case "17":
                        case "18":
                        case "19":
                        case "20":
                            // The first address gets no leading comma, so for addresses A, B, C
                            // the string is "A,B,C" and Split(',') gives exactly three entries.
                            address += (address == "" ? "" : ",") + device.IO_Address;
                            break;
                    }
                }

                ((FatekProtocolYH)FpUpLoad).ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.AB_ReadMixedData, address.Split(','));

                //延时3秒结束，判断 isWeighingData

                using (Task task = new Task(() =>
                {
                    // This polls every 100 ms for at most 30 rounds (0 to 29), about 3 seconds in
                    // all, and stops early once the completion handler sets isWeighingData.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isWeighingData)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                }))
                {
                    task.Start();

                    // This blocks the calling thread until the poll ends, so the retry decision
                    // below always sees the final state of the flag.
                    task.Wait();
                }

                // With no reply, the method calls itself again on a worker thread, and that call
                // clears the flag and sends a new request; each failed attempt starts the next
                // one, so the reads continue until one succeeds.
                if (!isWeighingData)
                {
                    // The using block can end before the worker runs; Dispose does not stop
                    // RunWorkerAsync, and the completed handler disposes the worker again once it
                    // finishes.
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += ((object send, DoWorkEventArgs args) =>
                        {
                            GetWeighingData();
                        });

                        backgroundWorker.RunWorkerCompleted += ((object send, RunWorkerCompletedEventArgs args) =>
                        {
                            backgroundWorker.Dispose();//释放
                        });

                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }//取包装数据(改为批量读取到的数据)
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
            }
        }

        /// <summary>
        /// 上传复归
        /// </summary>
        private void WriteFpUpLoadOFF()
        {
            try
            {
                //重置信号
                isFpUpLoadOFF = false;

                // The upload reset also rewrites NextMeasurementFlag from meteringControl, so the
                // PLC receives the next-run flag in the same write that clears INUpLoad and
                // UpLoadComplete.
                Device nextFlag = deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "NextMeasurementFlag").FirstOrDefault();
                Device uploadFlag = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                Device uploadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpUpLoadOFF).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,]{
                    {nextFlag.IO_Address, Function.GetIns().Convert10To16(Convert.ToInt32(meteringControl), 4)},
                    {uploadFlag.IO_Address, "0"},//开启上传信号为OFF
                    {uploadComplete.IO_Address, "0"},//开启上传完成为OFF
                });

                // 开启线程 判断复归没有返回时 继续发送
                using (Task t = new Task(new Action(() =>
                {
                    // Waits up to about 3 seconds for FpUpLoadOFF_WriteMixedDataComplete to set
                    // isFpUpLoadOFF. Each retry writes the current meteringControl value again
                    // together with the two OFF bits.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        //判断返回信号
                        if (isFpUpLoadOFF)
                        {
                            return;
                        }

                        Thread.Sleep(100);
                    }
                })))
                {
                    t.Start();
                    t.Wait();
                }

                if (!isFpUpLoadOFF)
                {
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            WriteFpUpLoadOFF();
                        });

                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                        {
                            bw.Dispose();
                        });

                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }
        /// <summary>
        /// 批量写数据完成
        /// 上传信号 OFF 完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpUpLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                //重置信号
                isFpUpLoadOFF = true;

                arrLog = new ArrayList();
                foreach (var item in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + item + "  OFF 返回值   " + Function.GetIns().Convert16To10(pointValue[item]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleReadme);
                arrLog.Add("获取上传资料确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MicroScaleStep);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MicroScaleError);
            }
        }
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
            AutoScale.Business.Common.SystemClass.SRealTimeValue.MachineAlarm.PCAlarm = true;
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
            AutoScale.Business.Common.SystemClass.SRealTimeValue.MachineAlarm.PCAlarm = false;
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
        /// MachineAlarm flags of SRealTimeValue. Each recognised address drives exactly one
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
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0802":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0803":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0804":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0805":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0806":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0807":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0808":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0809":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0810":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0811":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0812":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringTimeout_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        // Positions 21 to 24 do not continue after M0820; they sit at M0897 to
                        // M0900. Position n maps to M0800+n for n 1 to 20 and to M0876+n for n 21
                        // to 24, so position 21 is M0897.

                        // MeteringOverproof positions 1 to 20 follow the timeouts directly, from
                        // M0821 to M0840.
                        case "M0821":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0822":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0823":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0824":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0825":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0826":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0827":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0828":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0829":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0830":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0831":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0832":
                            SystemClass.SRealTimeValue.MachineAlarm.MeteringOverproof_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        // Overproof positions 21 to 24 also jump. Position n is M0820+n for n 1 to
                        // 20 (M0821 to M0840) and M0880+n for n 21 to 24, so position 21 is M0901.

                        // WeightCheckingOverproof has 12 positions, against 24 for metering.
                        // Positions 1 to 10 are contiguous from M0841 to M0850.
                        case "M0841":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0842":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0843":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0844":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0845":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0846":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0847":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0848":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0849":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0850":
                            SystemClass.SRealTimeValue.MachineAlarm.WeightCheckingOverproof_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // WeightCheckingOverproof 11 and 12 skip M0905. Position n is M0840+n for
                        // n 1 to 10 and M0895+n for n 11 and 12, so position 11 is M0906 and
                        // position 12 is M0907.

                        // MotorOverload has 12 positions. Positions 1 to 10 run from M0851 to
                        // M0860, right after the weight-check block.
                        case "M0851":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0852":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0853":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0854":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0855":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0856":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0857":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0858":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0859":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0860":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // MotorOverload 11 and 12 follow the overproof 21 to 24 block and the
                        // weight-check 11 and 12 block. Position n is M0850+n for n 1 to 10 and
                        // M0897+n for n 11 and 12, so position 11 is M0908.
                        // M0861 to M0870 are single station-wide alarms, one address each, with no
                        // position index. MotorOverload at M0865 is a separate flag from the
                        // per-position MotorOverload_NO_n flags.
                        case "M0861":
                            SystemClass.SRealTimeValue.MachineAlarm.EmergencyStop = pointValue[key].ToString() == "1";
                            break;
                        case "M0862":
                            SystemClass.SRealTimeValue.MachineAlarm.AbnormalLifting = pointValue[key].ToString() == "1";
                            break;
                        case "M0863":
                            SystemClass.SRealTimeValue.MachineAlarm.TotalWeightOverproof = pointValue[key].ToString() == "1";
                            break;
                        case "M0864":
                            SystemClass.SRealTimeValue.MachineAlarm.PLC_Communication_PLC = pointValue[key].ToString() == "1";
                            break;
                        case "M0865":
                            SystemClass.SRealTimeValue.MachineAlarm.MotorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0866":
                            SystemClass.SRealTimeValue.MachineAlarm.BarrelInsufficient = pointValue[key].ToString() == "1";
                            break;
                        case "M0867":
                            SystemClass.SRealTimeValue.MachineAlarm.BarrelDischarge = pointValue[key].ToString() == "1";
                            break;
                        case "M0868":
                            SystemClass.SRealTimeValue.MachineAlarm.DeliveryLocation = pointValue[key].ToString() == "1";
                            break;
                        case "M0869":
                            SystemClass.SRealTimeValue.MachineAlarm.ManualIllegal = pointValue[key].ToString() == "1";
                            break;
                        case "M0870":
                            SystemClass.SRealTimeValue.MachineAlarm.FailureBarrel = pointValue[key].ToString() == "1";
                            break;
                        // Abnormal positions 1 to 10 run contiguously from M0871 to M0880.
                        case "M0871":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0872":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0873":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0874":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0875":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0876":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0877":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0878":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0879":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0880":
                            SystemClass.SRealTimeValue.MachineAlarm.Abnormal_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // Abnormal 11 and 12 come right after MotorOverload 12. Position n is
                        // M0870+n for n 1 to 10 and M0899+n for n 11 and 12, so position 11 is
                        // M0910.
                        // M0881 to M0884 are single alarms for the conveyors and the push rod
                        // cylinder.
                        case "M0881":
                            SystemClass.SRealTimeValue.MachineAlarm.ConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0882":
                            SystemClass.SRealTimeValue.MachineAlarm.RollerConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0883":
                            SystemClass.SRealTimeValue.MachineAlarm.AbnormalRollerConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0884":
                            SystemClass.SRealTimeValue.MachineAlarm.TroubleshootingPushRodCylinder = pointValue[key].ToString() == "1";
                            break;
                        // StableTimeOut has 12 contiguous positions with no gap. Position n is
                        // M0884+n, so M0885 is 1 and M0896 is 12. This block ends right where the
                        // metering timeout addresses for positions 21 to 24 begin.
                        case "M0885":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0886":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0887":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0888":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0889":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0890":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0891":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0892":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0893":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0894":
                            SystemClass.SRealTimeValue.MachineAlarm.StableTimeOut_10 = pointValue[key].ToString() == "1";
                            break;
                        // M0945 is listed here but is numbered after the low-level block (M0921 to
                        // M0944). Moving the case does not change which address it handles.
                        case "M0945":
                            SystemClass.SRealTimeValue.MachineAlarm.StackingTimeout = pointValue[key].ToString() == "1";
                            break;
                        // BelowLowLevel covers all 24 positions contiguously. Position n is
                        // M0920+n, so M0921 is 1 and M0944 is 24.
                        // M0946 to M0953 are single alarms. M0950 and M0951 have no case, so
                        // readings at those addresses change nothing.
                        case "M0946":
                            SystemClass.SRealTimeValue.MachineAlarm.StackingOutBarrels = pointValue[key].ToString() == "1";
                            break;
                        case "M0947":
                            SystemClass.SRealTimeValue.MachineAlarm.LiquidStressShortage = pointValue[key].ToString() == "1";
                            break;
                        case "M0948":
                            SystemClass.SRealTimeValue.MachineAlarm.PushExtendTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0949":
                            SystemClass.SRealTimeValue.MachineAlarm.PushRetractTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0952":
                            SystemClass.SRealTimeValue.MachineAlarm.ChainRunningTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0953":
                            SystemClass.SRealTimeValue.MachineAlarm.IntoBucketTimeOut = pointValue[key].ToString() == "1";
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
        /// 获取配方详情
        /// </summary>
        protected bool GetFormulaDetail()
        {
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrder();
                // listWorkCommandModels is emptied first. When no table or no rows come back, the
                // result below is false.
                listWorkCommandModels.Clear();
                if (ds != null && ds.Tables.Count > 0)
                {
                    List<FormulaModel> listAllFormulaModels = chFormulaModel.ConvertToList(ds.Tables[0]);
                    //根据组合重新把（工位）工单作业详情做分组
                    List<IGrouping<(string WorkOrderNo, int WorkOrderid, string ProductNo, int Batch, short OrderState, bool IsJump, long Sort, long DenseRank, int CurrentBatch), FormulaModel>> lastValue = listAllFormulaModels
                        .GroupBy(w => (w.WorkOrderNo, w.WorkOrderid, w.ProductNo, w.Batch, w.OrderState, w.IsJump, w.Sort, w.DenseRank, w.CurrentBatch)).ToList();
                    foreach (var a in lastValue)
                    {
                        // The list is cleared at the start of every group. After the loop it
                        // therefore holds only the last group produced by GroupBy, and callers
                        // that read listWorkCommandModels[0] see that group.
                        listWorkCommandModels.Clear();
                        WorkCommandModel WorkCommandModel = new WorkCommandModel();
                        WorkCommandModel.listFormulaModels = new List<FormulaModel>();

                        //外端物料
                        WorkCommandModel.listOutsideFormulaModels = new List<FormulaModel>();
                        WorkCommandModel.WorkOrderid = a.Key.WorkOrderid;
                        WorkCommandModel.WorkOrderNo = a.Key.WorkOrderNo;
                        WorkCommandModel.Batch = a.Key.Batch;
                        WorkCommandModel.ProductNo = a.Key.ProductNo;
                        WorkCommandModel.OrderState = a.Key.OrderState;
                        WorkCommandModel.IsJump = a.Key.IsJump;
                        WorkCommandModel.DenseRank = a.Key.DenseRank;
                        WorkCommandModel.isComplete = true;
                        WorkCommandModel.CurrentBatch = a.Key.CurrentBatch;
                        WorkCommandModel.UpdateFormula = false;//根据是否修改配方，默认否  

                        List<FormulaModel> listFormula = a.ToList();
                        // Every channel in strChannelNo gets a slot, even when the order uses no
                        // material on it. The channel list therefore always has BarrelNum entries,
                        // and UpdateFormulaDetail relies on that count. An unused channel keeps
                        // only its ChannelNo and sort position.
                        for (int i = 0; i < strChannelNo.Length; i++)
                        {
                            FormulaModel FormulaModel = new FormulaModel();
                            FormulaModel.ChannelNo = strChannelNo[i];
                            //为页面排序
                            FormulaModel.ChannelNo_Sort = (i + 1);

                            // If several rows share a channel, the first one wins because of the
                            // break. Later rows for that channel are ignored.
                            foreach (var s in listFormula)
                            {
                                if (strChannelNo[i] == s.ChannelNo)
                                {
                                    FormulaModel.WorkOrderNo = s.WorkOrderNo;
                                    FormulaModel.Materialid = s.Materialid;
                                    FormulaModel.Batch = s.Batch;
                                    FormulaModel.ChannelNo = s.ChannelNo;
                                    FormulaModel.MaterialNo = s.MaterialNo;
                                    FormulaModel.MaterialName = s.MaterialName;
                                    FormulaModel.DenseRank = s.DenseRank;
                                    FormulaModel.Drop = s.Drop;
                                    FormulaModel.Flag = s.Flag;

                                    FormulaModel.Inch = s.Inch;
                                    FormulaModel.OrderState = s.OrderState;
                                    FormulaModel.Overproof = s.Overproof;
                                    FormulaModel.Tolerance = s.Tolerance;
                                    FormulaModel.ProductNo = s.ProductNo;
                                    FormulaModel.SetValue = s.SetValue;
                                    FormulaModel.Sort = s.Sort;
                                    FormulaModel.Speed2 = s.Speed2;
                                    FormulaModel.Speed3 = s.Speed3;
                                    break;
                                }
                            }
                            WorkCommandModel.listFormulaModels.Add(FormulaModel);
                        }

                        // Rows with a null or empty ChannelNo are the outside materials. They are
                        // never matched to a channel above, so each goes only into this list.
                        foreach (var s in listFormula.Where(cn => cn.ChannelNo == "" || cn.ChannelNo == null))
                        {
                            FormulaModel FormulaModel = new FormulaModel();
                            FormulaModel.Materialid = s.Materialid;
                            FormulaModel.WorkOrderNo = s.WorkOrderNo;
                            FormulaModel.Batch = s.Batch;
                            FormulaModel.ChannelNo = s.ChannelNo;
                            FormulaModel.MaterialNo = s.MaterialNo;
                            FormulaModel.MaterialName = s.MaterialName;
                            FormulaModel.DenseRank = s.DenseRank;
                            FormulaModel.Drop = s.Drop;
                            FormulaModel.Flag = s.Flag;
                            FormulaModel.Inch = s.Inch;
                            FormulaModel.OrderState = s.OrderState;
                            FormulaModel.Overproof = s.Overproof;
                            FormulaModel.Tolerance = s.Tolerance;
                            FormulaModel.ProductNo = s.ProductNo;
                            FormulaModel.SetValue = s.SetValue;
                            FormulaModel.Sort = s.Sort;
                            FormulaModel.Speed2 = s.Speed2;
                            FormulaModel.Speed3 = s.Speed3;
                            WorkCommandModel.listOutsideFormulaModels.Add(FormulaModel);
                        }

                        listWorkCommandModels.Add(WorkCommandModel);
                    }
                }
                // Success here means that at least one work command is held.
                if (listWorkCommandModels.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Reloads Drop, Inch, Overproof, Speed2 and Speed3 per channel for the given work order.
        /// The values are written into the first held work command in place. If the list is empty,
        /// the [0] access throws and the method returns false.
        /// </summary>
        protected bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrderUpdateParameter(strWorkOrderNO);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Parameters are applied only when the first command has exactly BarrelNum
                    // channel slots, matching the layout built in GetFormulaDetail. Otherwise
                    // nothing is changed, but the method can still return true.
                    if (listWorkCommandModels[0].listFormulaModels.Count == BarrelNum)
                    {
                        foreach (var item in listWorkCommandModels[0].listFormulaModels)
                        {
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                if (item.ChannelNo == dr["ChannelNo"].ToString())
                                {
                                    // decimal.Parse throws on an empty or DBNull value. The catch
                                    // then returns false, and any channels already updated keep
                                    // their new values.
                                    item.Drop = decimal.Parse(dr["Drop"].ToString());
                                    item.Inch = decimal.Parse(dr["Inch"].ToString());
                                    item.Overproof = decimal.Parse(dr["Overproof"].ToString());
                                    item.Speed2 = decimal.Parse(dr["Speed2"].ToString());
                                    item.Speed3 = decimal.Parse(dr["Speed3"].ToString());
                                }
                            }
                        }
                    }
                }
                if (listWorkCommandModels.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Fills the newest queue entry, the last one enqueued, from the first held work command.
        /// It returns false when the queue or the command list is empty, or when the command has no
        /// channel list.
        /// </summary>
        protected bool UpdateEndQueue()
        {
            try
            {
                if (qScaleSchedulingModels.Count > 0)
                {
                    // The tail's lists are replaced before filling, so they never hold rows from
                    // an earlier order. If the method returns false after this point, the tail is
                    // left with empty lists.
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels = new List<FormulaModel>();
                    if (listWorkCommandModels.Count > 0)
                    {
                        SRealTimeValue.CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        SRealTimeValue.CurrentWorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).ProductNo = listWorkCommandModels[0].ProductNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).Batch = listWorkCommandModels[0].Batch;
                        // The tail is marked as weighing only when a work command was available.
                        // The empty-queue reset sets it back to false.
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isWeighing = true;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isComplete = listWorkCommandModels[0].isComplete;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderid = listWorkCommandModels[0].WorkOrderid;

                        if (listWorkCommandModels[0].listOutsideFormulaModels != null)
                        {
                            foreach (var item in listWorkCommandModels[0].listOutsideFormulaModels)
                            {
                                // Rows are copied into new FormulaModel objects rather than
                                // shared. Later edits to listWorkCommandModels, such as those in
                                // UpdateFormulaDetail, do not reach entries already queued.
                                FormulaModel rowFormulaModel = new FormulaModel();
                                rowFormulaModel.Materialid = item.Materialid;
                                rowFormulaModel.WorkOrderNo = item.WorkOrderNo;
                                rowFormulaModel.SetValue = item.SetValue;
                                rowFormulaModel.Speed2 = item.Speed2;
                                rowFormulaModel.Speed3 = item.Speed3;
                                rowFormulaModel.ChannelNo = item.ChannelNo;
                                rowFormulaModel.MaterialNo = item.MaterialNo;
                                rowFormulaModel.MaterialName = item.MaterialName;
                                rowFormulaModel.ChannelNo_Sort = item.ChannelNo_Sort;
                                rowFormulaModel.Inch = item.Inch;
                                rowFormulaModel.Overproof = item.Overproof;
                                rowFormulaModel.Tolerance = item.Tolerance;
                                rowFormulaModel.Drop = item.Drop;
                                qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels.Add(rowFormulaModel);
                            }
                        }

                        if (listWorkCommandModels[0].listFormulaModels != null)
                        {
                            foreach (var item in listWorkCommandModels[0].listFormulaModels)
                            {
                                FormulaModel rowFormulaModel = new FormulaModel();
                                rowFormulaModel.WorkOrderNo = item.WorkOrderNo;
                                rowFormulaModel.Materialid = item.Materialid;
                                rowFormulaModel.Tolerance = item.Tolerance;
                                rowFormulaModel.SetValue = item.SetValue;
                                rowFormulaModel.Speed2 = item.Speed2;
                                rowFormulaModel.Speed3 = item.Speed3;
                                rowFormulaModel.ChannelNo = item.ChannelNo;
                                rowFormulaModel.MaterialNo = item.MaterialNo;
                                rowFormulaModel.MaterialName = item.MaterialName;
                                rowFormulaModel.ChannelNo_Sort = item.ChannelNo_Sort;
                                rowFormulaModel.Inch = item.Inch;
                                rowFormulaModel.Overproof = item.Overproof;
                                rowFormulaModel.Drop = item.Drop;
                                qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(rowFormulaModel);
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
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// 更新队列尾部队列数据（重置）
        /// </summary>
        protected bool UpdateEndEmptyQueue()
        {
            try
            {
                if (qScaleSchedulingModels.Count > 0)
                {
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo = "";
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).Batch = 0;
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch = 0;
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isWeighing = false;
                    if (strChannelNo != null)
                    {
                        foreach (var item in strChannelNo)
                        {
                            FormulaModel FormulaModel = new FormulaModel();
                            // Each placeholder row carries the channel name, for example "NO.01",
                            // in WorkOrderNo. No other field is set.
                            FormulaModel.WorkOrderNo = item;
                            qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(FormulaModel);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// 系统启动
        /// </summary>
        public virtual int SystemRun()
        {
            try
            {
                // Returns 0 when the station becomes ready. It returns 1 when no work command is
                // held, when queue setup fails, or when an exception is caught.
                if (GetFormulaDetail())
                {
                    //初始化队列
                    bool scale_ChannelNo = InitScaleQueue_ChannelNO();
                    // This runs after the queue is rebuilt, so it fills the tail of the fresh
                    // queue rather than an entry from a previous run. Its result does not affect
                    // the return value.
                    UpdateEndQueue();
                    if (scale_ChannelNo)
                    {
                        //指示PC已启动运行
                        StartupRun();
                        // The barcode, the error list and the machine flags are reset only after
                        // the ready handshake has been started. A failed start leaves them
                        // untouched.
                        SRealTimeValue.RealTimeWeighing.CorrectBarcode = "";
                        SRealTimeValue.listWeighingErrorNotifys.Clear();
                        MachineRealTime.Ready = true;
                        // MState is set through the dispatcher because SystemRun can be called off
                        // the UI thread.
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
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return 1;
            }
        }

        /// <summary>
        /// Entry point for the PC-ready handshake. strValue is written as a single value to the
        /// PCReady point, and confirmation is retried as PCReady describes.
        /// </summary>
        protected void WriteSysteReady(string strValue)
        {
            PCReady(strValue);
        }

        private void FpSystemReady_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Any completed write counts as confirmation, whatever values come back. The wait
                // loop in PCReady is released by this flag alone.
                isReady = true;
                arrLog = new ArrayList();
                foreach (var IO_Address in pointValue.Keys)
                {
                    // Each written value is logged as converted from hexadecimal to decimal by
                    // Convert16To10.
                    arrLog.Add(StationName + " 系统启动 " + IO_Address + " " + Function.GetIns().Convert16To10(pointValue[IO_Address]));
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Run);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 初始化配方工位下标
        /// </summary>
        protected bool InitScaleQueue_ChannelNO()
        {
            try
            {
                // Integer division gives one scale slot per pair of barrels. For BarrelNum 8 there
                // are 4 slots; an odd BarrelNum drops the remainder, so 9 also gives 4.
                ScaleIndex = new int[BarrelNum / 2];
                int j = 0;
                // ScaleIndex holds the slot indices in descending order. For 4 slots it is {3, 2,
                // 1, 0}.
                for (int i = ScaleIndex.Length - 1; i >= 0; i--)
                {
                    ScaleIndex[j] = i;
                    j++;
                }

                strChannelNo = new string[BarrelNum];
                for (int i = 0; i < strChannelNo.Length; i++)
                {
                    // Channel names are 1-based and zero-padded to two digits: "NO.01" to "NO.08"
                    // for 8 barrels. Rows are matched against these strings exactly in
                    // GetFormulaDetail and UpdateFormulaDetail.
                    strChannelNo[i] = "NO." + (i + 1).ToString("00");
                }

                //初始化队列
                qScaleSchedulingModels.Clear();
                // The queue is rebuilt from empty with one idle entry per scale slot. Entries left
                // from a previous run are discarded.
                for (int i = 0; i < BarrelNum / 2; i++)
                {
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// 心跳接口
        /// </summary>
        private void TestPLCState()
        {
            try
            {
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        System.Threading.Thread.Sleep(sleepTime);
                        // isState is cleared before each loopback so that only a reply to this
                        // cycle's request can satisfy the wait below.
                        isState = false;
                        // A full garbage collection is forced on every heartbeat cycle, before the
                        // loopback is sent.
                        GC.Collect();
                        FpConnectionStatus.LoopBack(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.LOOPBACK, "ABC");

                        // The first pass sleeps for whatever sleepTime held on entry. Every later
                        // cycle waits 10000 ms between loopbacks.
                        sleepTime = 10000;
                        int timrCount = 0;
                        // The loopback reply gets up to 20000 ms, polled every 100 ms, which is
                        // 200 checks. Without a reply in that time, the link is reported as down.
                        // The report is repeated on every failed cycle, not only the first.
                        while (timrCount * 100 < 20000)
                        {
                            if (isState)
                            {
                                break;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(100);
                                timrCount++;
                            }
                        }
                        if (!isState)
                        {
                            isPLCStateChange(false);
                        }
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void FpConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue.Count > 0)
                {
                    // Only a non-empty reply counts as a live link. An empty dictionary leaves
                    // isState false, so the heartbeat times out as if no reply had come.
                    isState = true;
                    isPLCStateChange(true);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// Tells the PLC to hold production by writing "1" to the M address of the "Start" device
        /// in the "RepairReceive" group. It waits up to 3 s for the write-complete callback. If no
        /// callback arrives, it tries again on a background worker, and keeps doing so until one
        /// attempt is acknowledged.
        /// </summary>
        public void KeepON()
        {
            try
            {

                //判断是否保持打开
                isKeepON = false;
                // If the group or device is missing, this throws. The exception is logged below
                // and no retry follows.
                Device dev = deviceService.listGroups.Where(g => g.Name == "RepairReceive").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Start").FirstOrDefault();
                ((FatekProtocolYH)FpKeepON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Write_multiple_M, dev.IO_Address, new string[] { "1" });

                //设置超时，3秒内没有保持打开则再次下发开启
                using (Task task = new Task(new Action(() => {
                    int i = 0;
                    // With i running from 0 to 29 and 100 ms per pass, this is 30 polls, about 3
                    // s.
                    while (i * 100 < 3000)
                    {
                        if (isKeepON)
                        {
                            break;
                        }
                        Thread.Sleep(100);
                        i++;
                    }
                })))
                {
                    //检查开始
                    task.Start();
                    // This blocks the calling thread for up to 3 s.
                    task.Wait();
                }

                // isKeepON was cleared before the write, so only a completion for this attempt can
                // end the loop early.
                if (!isKeepON)
                {
                    // The retry runs on a worker, so this call returns while later attempts
                    // continue, each blocking its own thread for up to 3 s.
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        //后台执行
                        bw.DoWork += new DoWorkEventHandler(
                            delegate (object send, DoWorkEventArgs args)
                            {
                                KeepON();
                            });

                        //后台更新
                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                            delegate (object send, RunWorkerCompletedEventArgs args)
                            {
                                bw.Dispose();
                            });
                        //异步调用
                        bw.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }

        private void PCReady(string strValue)
        {
            try
            {
                // isReady is cleared before the write so that a confirmation left over from an
                // earlier call is not taken as the answer to this one.
                // FpSystemReady_WriteSeriesDataComplete is the only place shown that sets it back
                // to true.
                isReady = false;
                var SystemReady = deviceService.listGroups
                   .Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices
                   .Where(t => t.Title == "PCReady").FirstOrDefault();
                FpSystemReady.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port),
                        deviceService.StationNo, DeviceService.CommandCode.SingleWiring, SystemReady.IO_Address, new string[] { strValue });

                using (Task task = new Task(() =>
                {
                    int timrCount = 0;
                    // The PC-ready confirmation is awaited for at most 3000 ms, checked every 100
                    // ms. That is 30 checks before the wait gives up. Exiting early on isReady
                    // keeps a fast confirmation from costing the full 3 seconds.
                    while (timrCount * 100 < 3000)
                    {
                        if (isReady)
                        {
                            return;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                            timrCount++;
                        }
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                // With no confirmation, PCReady is run again on a BackgroundWorker. It rewrites
                // the value and waits another 3 seconds. Each unconfirmed round schedules the
                // next, so retries continue until the PLC write completes. They are bounded by
                // nothing else. The caller returns without waiting for the retry.
                if (!isReady)
                {
                    try
                    {
                        //如果没有3秒反馈，则隔一段时间再写一次
                        using (var worker = new BackgroundWorker())
                        {
                            worker.DoWork += (send, args) =>
                            {
                                PCReady(strValue);
                            };
                            worker.RunWorkerCompleted += (send, args) =>
                            {
                                worker.Dispose();
                            };
                            worker.RunWorkerAsync();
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
        /// 监听PLC状态改变
        /// </summary>
        /// <param name="isConnection"></param>
        private void isPLCStateChange(bool isConnection)
        {
            try
            {
                // PLCError always mirrors the latest heartbeat result, even when the state machine
                // is not changed below.
                MachineRealTime.PLCError = !isConnection;
                isCurrentConnection = isConnection;
                if (isConnection)
                {
                    // Recovery is acted on only if the station was in Error. Successful heartbeats
                    // during normal running just refresh the flags above.
                    if (RunningState == StateMachine.Error)
                    {
                        // MState is reassigned on the dispatcher thread because this handler runs
                        // on the heartbeat or device callback thread, not the UI thread.
                        btnStart.Dispatcher.Invoke(new Action(() =>
                        {
                            MState = MState;
                        }));
                        // The button layout is restored to match the mode the station was running
                        // in. The codes are 1 for auto and 2 for manual. Code 0, used when the
                        // link drops, is the error layout.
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
                    // The error state is entered only once per outage. While RunningState is
                    // already Error, repeated failed heartbeats change nothing beyond the PLCError
                    // flag.
                    if (RunningState != StateMachine.Error)
                    {
                        // The shared RealTimeValue state and the local RunningState are both set
                        // to Error, so both views agree while the link is down.
                        SRealTimeValue.runningState = StateMachine.Error;
                        RunningState = StateMachine.Error;
                        showButton(0);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        /// <summary>
        /// 保存后完成
        /// </summary>
        private void WinAr_SaveComplete()
        {
            // Resets the PC side before closing the window.
            PCRest();
            if (WinAr != null)
            {
                WinAr.Close();
            }
        }
        /// <summary>
        /// 放弃保存
        /// </summary>
        private void WinAr_GiveUpSave()
        {

            if (ard != null)
            {
                // Stops any ard read or write in progress and drops the pending mark. The PLC hold
                // is released last, after the state is cleared.
                ard.cancel = true;
                SysteSetting.RepairState = false;
                INIHelper.Write("AR", "B", "0", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
            }
            if (WinAr != null)
            {
                WinAr.Close();
            }

            KeepOFF();
        }
        /// <summary>
        /// true stores the current metering mode in M. false restores it from M, using the same
        /// blank-to-0 rule as RepairData.
        /// </summary>
        private void WinAr_ActionTest(bool obj)
        {
            if (obj)
            {
                INIHelper.Write("AR", "M", ((int)meteringControl).ToString(), AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
            }
            else
            {
                string schulingType = INIHelper.Read("AR", "M", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
                meteringControl = (MeteringControl)(int.Parse(string.IsNullOrWhiteSpace(schulingType) ? "0" : schulingType));
            }
        }
        /// <summary>
        /// 放弃数据
        /// </summary>
        private void WinAr_GiveUpData()
        {
            // The flag is cleared and ard cancelled before the PLC hold is released and the PC
            // reset, so nothing treats the discarded data as pending.
            SysteSetting.RepairState = false;
            INIHelper.Write("AR", "B", "0", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
            if (ard != null)
            {
                ard.cancel = true;

            }
            KeepOFF();
            PCRest();
            if (WinAr != null)
            {
                WinAr.Close();
            }
        }
        /// <summary>
        /// 开始修复
        /// </summary>
        private void WinAr_RepairData()
        {
            RepairData();
        }
        /// <summary>
        /// 还原异常时的队列状态
        /// </summary>
        public void RepairData()
        {
            try
            {
                EntityHelper entityHelper = new EntityHelper();
                // If a file holds another type, "as" leaves the static field null instead of
                // throwing.
                qScaleSchedulingModels = entityHelper.GetEntity(AppDomain.CurrentDomain.BaseDirectory + "qScaleScheduling.dat") as Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify>;
                listWorkCommandModels = entityHelper.GetEntity(AppDomain.CurrentDomain.BaseDirectory + "WorkCommand.dat") as List<WorkCommandModel>;

                //还原称量方式
                string schulingType = INIHelper.Read("AR", "M", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
                // A missing or blank M falls back to mode 0. A non-numeric value throws, which
                // skips ard.Write, but the queue fields have already been replaced.
                meteringControl = (MeteringControl)(int.Parse(string.IsNullOrWhiteSpace(schulingType) ? "0" : schulingType));

                //还原异常完成时的正常模式下队列
                ard.cancel = false;
                // Writes the restored data back. Completion continues in ard_RepairComplete.
                ard.Write(1);
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }
    }
}
