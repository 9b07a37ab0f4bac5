/*
 * Handles the abnormal-repair flow of the scale station. It saves the static scheduling queue, the
 * work orders and the metering mode to files in the application base directory, and sets an INI
 * flag "B" once they are written. It drives the "Start" M bit of the "RepairReceive" group on and
 * off through FatekProtocolYH writes, each confirmed by a completion callback. The H_Abnormal
 * handshake runs in this order: DeviceActionComplete, ReceiveActionStart, RequestActionComplete,
 * ReceiveActionComplete. After that, ard_SaveComplete, RepairData and ard_RepairComplete restore
 * the saved state and shut the repair down. The serializable WorkCommandModel and FormulaModel
 * types are what those files hold.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model.ManualPC;
using Common;
using DBDataClear;
using DeviceService;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale : UserControl
    {
        #region 一般
        /// <summary>
        /// WPF identifies this property by its registered name "MState", not by the field name. Its
        /// default is StateMachine.IDLE. The change callback copies each new value into the
        /// instance member MState, so code reading that member sees the same value as bindings do.
        /// </summary>
        public static readonly DependencyProperty xStateMachine =
            DependencyProperty.Register("MState", typeof(StateMachine), typeof(MicroScale), new PropertyMetadata(StateMachine.IDLE, (p, args) =>
            {
                MicroScale c = (MicroScale)p;
                c.MState = (StateMachine)args.NewValue;
            }));
        #endregion
        #region 队列保存
        /// <summary>
        /// 队列正常保存
        /// </summary>
        public void SaveQueue()
        {
            // Unlike the other methods here, a failure is shown to the user in a message box
            // rather than logged.
            try
            {
                //正常保存队列
                EntityHelper entityHelper = new EntityHelper();
                // The scheduling queue, work orders and metering mode are all written here before
                // the flag.
                entityHelper.SaveEntity(qScaleSchedulingModels, AppDomain.CurrentDomain.BaseDirectory + "qScaleScheduling.dat");
                entityHelper.SaveEntity(listWorkCommandModels, AppDomain.CurrentDomain.BaseDirectory + "WorkCommand.dat");
                // The metering mode is stored as its integer value under section AR, key M.
                // RepairData and WinAr_ActionTest parse it back and treat an empty value as 0.
                INIHelper.Write("AR", "M", ((int)meteringControl).ToString(), AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
                Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify> queue = entityHelper.GetEntity(AppDomain.CurrentDomain.BaseDirectory + "qScaleScheduling.dat") as Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify>;
                List<WorkCommandModel> WorkCommand = entityHelper.GetEntity(AppDomain.CurrentDomain.BaseDirectory + "WorkCommand.dat") as List<WorkCommandModel>;

                // The flag is written last. If any save above throws, "B" stays at its old value
                // and does not claim a saved state that was never written. It is reset to "0" by
                // ard_RepairComplete, WinAr_GiveUpSave and WinAr_GiveUpData.
                INIHelper.Write("AR", "B", "1", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        #endregion
        #region 保持运行中
        /// <summary>
        /// Writes "1" to the Start bit, then blocks the calling thread for up to 3 seconds while
        /// polling isKeepON, which FpKeepON_WriteSeriesDataComplete sets. If no confirmation
        /// arrives, the method calls itself again on a BackgroundWorker thread, so the write
        /// repeats until it is confirmed or an exception ends the chain.
        /// </summary>
        public void KeepON()
        {
            try
            {

                //判断是否保持打开
                isKeepON = false;
                // If the group or the device is absent, FirstOrDefault returns null and the member
                // access throws. The catch below logs that, and no write or retry happens.
                Device dev = deviceService.listGroups.Where(g => g.Name == "RepairReceive").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Start").FirstOrDefault();
                ((FatekProtocolYH)FpKeepON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Write_multiple_M, dev.IO_Address, new string[] { "1" });

                //设置超时，3秒内没有保持打开则再次下发开启
                using (Task task = new Task(new Action(() => {
                    int i = 0;
                    // i runs from 0 to 29 with a 100 ms sleep each time, which gives at most 30
                    // checks, about 3000 ms.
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
                    // Wait makes the wait synchronous, so callers such as
                    // H_Abnormal_DeviceActionComplete are held here for up to 3 seconds.
                    task.Wait();
                }

                if (!isKeepON)
                {
                    // The retry runs on a worker thread, so the current call returns after the
                    // first 3-second timeout. Each retry waits its own 3 seconds.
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
                // Exceptions are logged as ImportantError and swallowed, so the caller cannot tell
                // that the write failed.
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }
        /// <summary>
        /// Runs when the device reports the write as done. The flag it sets is read by the polling
        /// loop on another thread.
        /// </summary>
        private void FpKeepON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            isKeepON = true;
        }
        #endregion
        #region 一键关闭
        /// <summary>
        /// Mirrors KeepON. It writes "0" to the same Start address and waits on isKeepOFF, which
        /// FpKeepOFF_WriteSeriesDataComplete sets, using the same 3-second wait and background
        /// retry.
        /// </summary>
        public void KeepOFF()
        {
            try
            {
                //判断是否关闭
                isKeepOFF = false;
                // This is the same device lookup as KeepON, so the ON and OFF methods toggle one
                // bit.
                Device dev = deviceService.listGroups.Where(g => g.Name == "RepairReceive").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Start").FirstOrDefault();
                ((FatekProtocolYH)FpKeepOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Write_multiple_M, dev.IO_Address, new string[] { "0" });

                using (Task task = new Task(new Action(() => {
                    int i = 0;
                    // This is the same budget as KeepON: 30 checks of 100 ms.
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

                // No confirmation within 3 seconds, so "0" is sent again from a worker thread.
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
        /// Sets the flag that ends KeepOFF's polling loop.
        /// </summary>
        private void FpKeepOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            isKeepOFF = true;
        }
        #endregion
        #region 异常修复
        /// <summary>
        /// 请求异常修复
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void H_Abnormal_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                // PauseON runs before KeepON. KeepON can block for up to 3 seconds, so
                // ReceiveONAction is only sent after that wait ends.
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
            // Third step: after the request has been dropped, the receive signal is turned off.
            // This handler has no try/catch, unlike the others.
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
                SysteSetting.RepairState = true;
                // The argument false selects the save layout (SaveLength shown, RepairLength
                // collapsed) even though RepairState is now true. The same call opens or re-shows
                // WinAr.
                SysteSetting_RepairStateChange(false);
                Application.Current.Dispatcher.Invoke(new Action(() =>
             {
                 // The save-complete button stays disabled until ard_SaveComplete enables it
                 // again. This runs through the dispatcher because the handler may run off the UI
                 // thread.
                 if (WinAr != null) WinAr.btnSaveComplete.IsEnabled = false;
             }));
                // cancel is cleared here because WinAr_GiveUpSave and WinAr_GiveUpData may have
                // set it to true earlier.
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
                Application.Current.Dispatcher.Invoke(new Action(() =>
             {
                 if (WinAr != null) WinAr.btnSaveComplete.IsEnabled = true;
             }));

                EntityHelper entityHelper = new EntityHelper();
                entityHelper.SaveEntity(qScaleSchedulingModels, AppDomain.CurrentDomain.BaseDirectory + "qScaleScheduling.dat");
                entityHelper.SaveEntity(listWorkCommandModels, AppDomain.CurrentDomain.BaseDirectory + "WorkCommand.dat");

                INIHelper.Write("AR", "M", ((int)meteringControl).ToString(), AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");

                // As in SaveQueue, the flag is set only after all three writes succeed.
                INIHelper.Write("AR", "B", "1", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.ImportantError);
            }
        }
        /// <summary>
        /// 还原异常时的队列状态
        /// </summary>
        public void RepairData()
        {
            try
            {
                EntityHelper entityHelper = new EntityHelper();
                qScaleSchedulingModels = entityHelper.GetEntity(AppDomain.CurrentDomain.BaseDirectory + "qScaleScheduling.dat") as Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify>;
                listWorkCommandModels = entityHelper.GetEntity(AppDomain.CurrentDomain.BaseDirectory + "WorkCommand.dat") as List<WorkCommandModel>;

                //还原称量方式
                string schulingType = INIHelper.Read("AR", "M", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
                // For example, an INI value of "2" gives (MeteringControl)2, and an empty value
                // gives 0. A non-numeric value throws, which is logged, and then ard.Write below
                // is skipped.
                meteringControl = (MeteringControl)(int.Parse(string.IsNullOrWhiteSpace(schulingType) ? "0" : schulingType));

                //还原异常完成时的正常模式下队列
                ard.cancel = false;
                // cancel is cleared for the same reason as before ard.Read in
                // H_Abnormal_ReceiveActionComplete.
                ard.Write(1);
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
                // KeepOFF can block for up to 3 seconds, so the flag and the UI changes below wait
                // for it.
                KeepOFF();
                INIHelper.Write("AR", "B", "0", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
                SysteSetting.RepairState = false;
                // This is the reverse of the State == true branch in
                // SysteSetting_RepairStateChange: RepairH is collapsed and RepairC takes the full
                // star share.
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

        /// <summary>
        /// Set to true by the window's Closed handler. It lets SysteSetting_RepairStateChange build
        /// a new window when the named mutex already exists.
        /// </summary>
        private bool winArClosed = false;

        /// <summary>
        /// 异常修复状态改变
        /// </summary>
        public void SysteSetting_RepairStateChange(bool State)
        {
            // State true shows the repair area (1*) and hides the save area (0*). State false does
            // the opposite.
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
                // A named Mutex is shared across processes. res is true only when this call
                // creates it, and false when it already exists. Any exception is swallowed, which
                // leaves res false, so then only an existing window can be shown. myMutex is
                // replaced on every call.
                myMutex = new Mutex(true, "AbnormalRepairPA", out res);
            }
            catch
            {
            }

            // First call: res is true, so a window is built. A later call with the window still
            // open: res is false and winArClosed is false, so the same window is shown again. A
            // call after the window has been closed: winArClosed is true, so a new window is
            // built.
            if (res || winArClosed)
            {
                // The window is created through Application.Current.Dispatcher because this method
                // is reached from device-callback handlers as well as from UI code.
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
                        // Closing the window sets the flag for the next call. The reset below
                        // clears it for the window just created.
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
                // The mutex already exists and the window was not closed, so the existing WinAr,
                // if any, is shown again instead of being recreated.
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
        /// <summary>
        /// 保存后完成
        /// </summary>
        private void WinAr_SaveComplete()
        {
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
                ard.cancel = true;
                SysteSetting.RepairState = false;
                INIHelper.Write("AR", "B", "0", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
            }
            if (WinAr != null)
            {
                WinAr.Close();
            }

            // KeepOFF runs after the window has closed, so it can still block this handler for up
            // to 3 seconds.
            KeepOFF();
        }
        /// <summary>
        /// true stores the current metering mode in the INI file. false restores it using the same
        /// parsing as RepairData, where an empty value becomes mode 0.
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
            // Starts the restore. Completion is reported back through ard_RepairComplete.
            RepairData();
        }
        #endregion
        #region   动态值
        public delegate void QueueChangeEventArgs();
        /// <summary>
        /// This is static, so every MicroScale instance shares the one queue that SaveQueue,
        /// ard_SaveComplete and RepairData write and replace.
        /// </summary>
        public static Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify> qScaleSchedulingModels = new Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify>();
        /// <summary>
        /// This is static and shared in the same way. RepairData can set it to null through its
        /// "as" cast.
        /// </summary>
        public static List<WorkCommandModel> listWorkCommandModels = new List<WorkCommandModel>();
        /// <summary>
        /// The current metering mode. It is persisted as an integer under AR/M in
        /// AbnormalRepairState.ini.
        /// </summary>
        public static MeteringControl meteringControl = MeteringControl.MeteringDefault;
        public static RunningType runningType = RunningType.AUTO;
        public delegate void ManualRefresh(object obj);

        public delegate void BatchCompleteEventArgs(string WorkOrderNo, int Batch);
        #endregion
    }
    /// <summary>
    /// Instances are saved into WorkCommand.dat as part of listWorkCommandModels, together with
    /// their FormulaModel lists. Those lists' element type is also marked Serializable.
    /// </summary>
    [Serializable]
    public class WorkCommandModel
    {
        /// <summary>
        /// 生产工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 生产工单ID
        /// </summary>
        public int WorkOrderid { get; set; }
        /// <summary>
        /// 计划生产批次
        /// </summary>
        public int Batch { get; set; }
        /// <summary>
        /// 已生产批次
        /// </summary>
        public int CurrentBatch { get; set; }
        /// <summary>
        /// 配方号
        /// </summary>
        public string FormulaNo { get; set; }
        /// <summary>
        /// 配方名称
        /// </summary>
        public string FormulaName { get; set; }
        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProductNo { get; set; }
        /// <summary>
        /// 物料代码
        /// </summary>
        public string MaterialNo { get; set; }
        /// <summary>
        /// 状态
        /// 0  初始
        /// 1  执行中
        /// 2  暂停中
        /// 3  完成
        /// 4  叫停
        /// 5  强制配送
        /// 6  手动称量
        /// 7  增加批次
        /// 8  减少批次
        /// 9  叫停，作废加料
        /// </summary>
        public short OrderState { get; set; }
        /// <summary>
        ///  是否跳仓
        /// </summary>
        public bool IsJump { get; set; }
        /// <summary>
        /// 称量顺序
        /// </summary>
        public long Sort { get; set; }
        /// <summary>
        /// 称量顺序编号
        /// </summary>
        public long DenseRank { get; set; }
        /// <summary>
        /// 是否完成一轮
        /// </summary>
        public bool Flag { get; set; }
        public bool UpdateFormula { get; set; }
        /// <summary>
        /// 暂放桶生产完成
        /// </summary>
        public bool isComplete { get; set; }
        /// <summary>
        /// These are public fields rather than properties, and each starts as an empty list, so a
        /// new model never holds null here.
        /// </summary>
        public List<FormulaModel> listFormulaModels = new List<FormulaModel>();
        public List<FormulaModel> listOutsideFormulaModels = new List<FormulaModel>();
        public bool ISFailureBarrel { get; set; }
    }
    /// <summary>
    /// Each formula line that a work command carries in listFormulaModels or
    /// listOutsideFormulaModels, saved along with it.
    /// </summary>
    [Serializable]
    public class FormulaModel
    {
        /// <summary>
        /// 生产工单ID
        /// </summary>
        public int WorkOrderid { get; set; }
        /// <summary>
        /// 配方id
        /// </summary>
        public int Materialid { get; set; }
        /// <summary>
        /// 生产工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 配方号
        /// </summary>
        public string FormulaNo { get; set; }
        /// <summary>
        /// 配方名称
        /// </summary>
        public string FormulaName { get; set; }
        /// <summary>
        /// 计划生产批次
        /// </summary>
        public int Batch { get; set; }
        /// <summary>
        /// 已生产批次
        /// </summary>
        public int CurrentBatch { get; set; }
        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProductNo { get; set; }
        /// <summary>
        /// 状态
        /// 0  初始
        /// 1  执行中
        /// 2  暂停中
        /// 3  完成
        /// 4  叫停
        /// 5  强制配送
        /// 6  手动称量
        /// 7  增加批次
        /// 8  减少批次
        /// 9  叫停，作废加料
        /// </summary>
        public short OrderState { get; set; }
        /// <summary>
        ///  是否跳仓
        /// </summary>
        public bool IsJump { get; set; }
        /// <summary>
        /// 称量顺序
        /// </summary>
        public long Sort { get; set; }
        /// <summary>
        /// 称量顺序编号
        /// </summary>
        public long DenseRank { get; set; }
        /// <summary>
        /// 是否完成一轮
        /// </summary>
        public bool Flag { get; set; }
        /// <summary>
        /// 称量仓号
        /// </summary>
        public string ChannelNo { get; set; }
        /// <summary>
        /// 物料号
        /// </summary>
        public string MaterialNo { get; set; }
        /// <summary>
        /// 物料名
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 称量仓序号
        /// </summary>
        public int ChannelNo_Sort { get; set; }
        /// <summary>
        /// 称量值
        /// </summary>
        public decimal SetValue { get; set; }
        /// <summary>
        /// 二级速度
        /// </summary>
        public decimal Speed2 { get; set; }
        /// <summary>
        /// 三级速度
        /// </summary>
        public decimal Speed3 { get; set; }
        /// <summary>
        /// 进料提前量
        /// </summary>
        public decimal Inch { get; set; }
        /// <summary>
        /// 落差
        /// </summary>
        public decimal Drop { get; set; }
        /// <summary>
        /// 公差
        /// </summary>
        public decimal Tolerance { get; set; }
        /// <summary>
        /// 超差
        /// </summary>
        public decimal Overproof { get; set; }


        /// <summary>
        /// 称量值
        /// </summary>
        public decimal WeighingValue { get; set; }


        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 称量状态
        /// </summary>
        private MaterialMeteringStateEnum _MaterialMeteringState = MaterialMeteringStateEnum.正常;
        /// <summary>
        /// The backing field starts at MaterialMeteringStateEnum.正常, so a new instance reads that
        /// state until it is set.
        /// </summary>
        public MaterialMeteringStateEnum MaterialMeteringState
        {
            get { return _MaterialMeteringState; }
            set { _MaterialMeteringState = value; }
        }
        /// <summary>
        /// 超差上限
        /// </summary>
        private decimal _OverproofUp = 0;
        /// <summary>
        /// The backing field starts at 0 until it is assigned.
        /// </summary>
        public decimal OverproofUp
        {
            get { return _OverproofUp; }
            set { _OverproofUp = value; }
        }
        /// <summary>
        /// 超差下限
        /// </summary>
        private decimal _OverproofDown = 0;
        /// <summary>
        /// The backing field starts at 0 until it is assigned.
        /// </summary>
        public decimal OverproofDown
        {
            get { return _OverproofDown; }
            set { _OverproofDown = value; }
        }
    }

    /// <summary>
    /// 报警推送管理
    /// </summary>
    [Serializable]
    public class AlarmInformationModel
    {
        /// <summary>
        /// 报警位置
        /// 0 上
        /// 1 下
        /// </summary>
        public int AlarmType { get; set; }
        /// <summary>
        /// 称量仓号
        /// </summary>
        public string ChannelNo { get; set; }
        /// <summary>
        /// 称量仓序号
        /// </summary>
        public int ChannelNo_Sort { get; set; }
    }

}
