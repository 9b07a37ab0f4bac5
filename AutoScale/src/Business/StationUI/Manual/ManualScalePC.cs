/*
 * Runs one manual weighing station: it loads the next work order's recipe, leads the operator
 * through each ingredient, confirms each weight (by button, by input ID01 or by a stability
 * timer), and at the end of each batch saves a record and prints a barcode. The scale is reached
 * through a serial ScalePort. When Mtd.MSCommunicationType is 1, a background loop polls the scale
 * and can zero and tare it. The cycle runs MeteringStart, then MeterJudgePre and MeterJudge,
 * UpdateWeighingMaterial and MaterialWeighingRun (a zero check, then LightJudge driving the red
 * and green outputs), then a confirmation, then WeightUpLoad, and back to MeterJudgePre until the
 * order ends in WorkCommandEnd. Range checks compare RealWeight minus PreSumWeight, the sum of
 * ingredients already confirmed in the batch. CurrentWorkOrder, its CurrentState flags, IsZeroing
 * and arrLog are shared by the UI thread, several looping tasks and BackgroundWorkers.
 */
using AutoScale.BarcodePrint;
using AutoScale.BLL.ManualPC;
using AutoScale.Model.ManualPC;
using Common;
using PCManualScale;
using RS4In4Out;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.StationUI.Manual
{
    /// <summary>
    /// Derived stations change behaviour through the virtual members, such as
    /// netGetWeight_DataReceived, WeightConform, MeteringStart, MeterJudgePre,
    /// UpdateWeighingMaterial, the light methods and the empty hooks.
    /// </summary>
    public class ManualScalePC : UserControl
    {
        public string StationName = "PCManualScale";

        /// <summary>
        /// Shared scratch buffer for log lines: each step clears it, adds its messages and passes
        /// it to WriteReadmeLog, so its contents only matter up to that call.
        /// </summary>
        public ArrayList arrLog = new ArrayList();

        public delegate void QueueChangeEventArgs();

        /// <summary>
        /// Static, so one subscription hears every station instance; it is raised after each
        /// real-time record save attempt and by UpdateQueue.
        /// </summary>
        public static event QueueChangeEventArgs QueueChange;

        /// <summary>
        /// Overwritten by GetScaleWeightData whenever a reading has text after its last space, such
        /// as the "kg" in "12.34 kg".
        /// </summary>
        public string ScaleUnit = "kg";

        /// <summary>
        /// TestState adds one each second and marks the scale offline once the value passes 3, so
        /// it has to be set back to 0 elsewhere for the scale to stay counted as online.
        /// </summary>
        public int ScaleOffLineTime = 0;

        /// <summary>
        /// Sum of the ingredient weights already confirmed in the current batch. Checks subtract it
        /// from RealWeight to get the weight of the ingredient now being added. It is reset to 0 at
        /// metering start, at batch end and at order end.
        /// </summary>
        public decimal PreSumWeight = 0;

        /// <summary>
        /// True while MaterialWeighingRun waits for a stable zero; WeightConform refuses to confirm
        /// while it is set.
        /// </summary>
        public bool IsZeroing = false;

        /// <summary>
        /// Turns the DataTable returned for a work order into FormulaDetail rows in
        /// GetWorkOrderDetail.
        /// </summary>
        public ConvertHelper<FormulaDetail> chFormulaDetail = new ConvertHelper<FormulaDetail>();

        public ConvertHelper<ScheduleDetail> chScheduleDetail = new ConvertHelper<ScheduleDetail>();

        public B_WorkOrder bWorkOrder = new B_WorkOrder();

        public B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();

        /// <summary>
        /// The order being weighed: header fields, the ingredient list and the CurrentState flags,
        /// read and written from the UI thread and from background loops.
        /// </summary>
        public WorkOrderModel CurrentWorkOrder = new WorkOrderModel();

        public FormulaDetail WeighingMaterial = new FormulaDetail();

        public RS4In4Out.RSPort rs;

        /// <summary>
        /// Serial scale connection. It stays null unless the ScaleCOM setting has exactly five
        /// fields; while it is null, WriteR, WriteT and WriteZ do nothing.
        /// </summary>
        public ScalePort netGetWeight;

        /// <summary>
        /// Stability timer; when it completes it calls stWeighingTimes_StableTimesCompleted, which
        /// can confirm the weight without the operator.
        /// </summary>
        protected StableTimesClass stWeighingTimes;

        public BarcodePrint.Printer barcodePrinter;

        /// <summary>
        /// Optional callback, run by RefreshWorkOrderSchedule at startup and after each order state
        /// update.
        /// </summary>
        public Action WorkOrderSechduleRefresh;

        /// <summary>
        /// The detail marked as weighed by the latest WeightUpLoad, or null when no detail was in
        /// the Macking state.
        /// </summary>
        protected FormulaDetail SetFormula = new FormulaDetail();

        protected bool isSystemReset = true;

        /// <summary>
        /// Creates no printer, timer or scale port, starts no background work and leaves
        /// CurrentWorkOrder.CurrentState unassigned, so the weighing methods depend on the other
        /// constructor.
        /// </summary>
        public ManualScalePC()
        {
        }

        /// <summary>
        /// Builds the printer, the timer and the scale port, then starts the startup work on a
        /// background task and returns without waiting for it.
        /// </summary>
        public ManualScalePC(string StationName)
        {
            try
            {
                this.StationName = StationName;
                arrLog = new ArrayList();

                // Printer choice: when barcodes are enabled and the upper-cased factory code
                // equals Mtd.FactoryCode2DBarcode, a fixed printer name is used; otherwise the
                // station name selects the printer.
                if (SystemClass.SysteSetting.CreateBarcode && SystemClass.SysteSetting.FactoryCode.ToUpper() == Mtd.FactoryCode2DBarcode)
                {
                    barcodePrinter = new Printer("MMicroScale012DBarcode");
                }
                else
                {
                    barcodePrinter = new Printer(StationName);
                }


                // CurrentState has to exist before the startup task and TestState start writing
                // its flags.
                CurrentWorkOrder.CurrentState = new StateModel();

                stWeighingTimes = new StableTimesClass();
                stWeighingTimes.stableTimesModel = new StableTimesModel();
                // Subscribed before any weighing, so an automatic confirmation can fire as soon as
                // MaterialWeighingRun starts the timer.
                stWeighingTimes.StableTimesReadCompleted += stWeighingTimes_StableTimesCompleted;

                try
                {
                    // ScaleCOM holds five comma-separated values: a port name, an integer, Parity
                    // as its enum number, another integer, and StopBits as its enum number. For
                    // example, "COM3,9600,0,8,1" gives Parity.None and StopBits.One. A missing key
                    // makes ToString throw; the catch below logs that error and shows it.
                    string[] Com = ConfigurationManager.AppSettings["ScaleCOM"].ToString().Split(',');
                    if (Com.Count() == 5)
                    {
                        netGetWeight = new ScalePort(Com[0], Int32.Parse(Com[1]), (Parity)Int32.Parse(Com[2]), Int32.Parse(Com[3]), (StopBits)Int32.Parse(Com[4]));

                        netGetWeight.DataReceived += netGetWeight_DataReceived;
                        netGetWeight.Open();
                    }
                }
                catch (Exception e)
                {
                    Log.GetIns().WriteErrorLog(e, Log.LogType.Level);
                    MessageBox.Show(e.Message);
                }

                // Runs on the thread pool in this order: the offline watchdog starts,
                // InInitializeWorkState runs, the schedule is refreshed, and only when
                // Mtd.MSCommunicationType is 1 the polling loop starts. Exceptions inside this
                // task never reach the surrounding catch; each called method catches its own.
                Task task = new Task(() =>
                {
                    TestState();
                    SystemReset();

                    InInitializeWorkState();

                    RefreshWorkOrderSchedule();

                    if (Mtd.MSCommunicationType == 1)
                        ReadWeightData();

                });
                task.Start();

                SystemClass.RealTimeValueMS.manualWeightingParameter.GetMSWeightParams();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Only a true flag with MaterialMetering still set leads to a confirmation. WeightConform
        /// clears MaterialMetering and stops the timer, so the two paths do not both upload one
        /// weight. This path does not compare the net weight with OverproofDown and OverproofUp
        /// before it uploads.
        /// </summary>
        protected virtual void stWeighingTimes_StableTimesCompleted(object StableTimesFlag)
        {
            try
            {
                if ((bool)StableTimesFlag == true)
                {
                    //稳定时间完成
                    if (CurrentWorkOrder.CurrentState.MaterialMetering)
                    {
                        arrLog.Clear();
                        arrLog.Add(string.Format("重量稳定{0}秒后自动确认", SystemClass.RealTimeValueMS.manualWeightingParameter.WeightStableTimes));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            // Clearing the flag also ends the LightJudge loop, which then turns
                            // both lights off.
                            CurrentWorkOrder.CurrentState.MaterialMetering = false;
                        }));
                        // Uploads the net weight of this ingredient; for example, RealWeight 15.2
                        // with PreSumWeight 10 uploads 5.2.
                        WeightUpLoad(CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight);
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Level);
                MessageBox.Show(e.Message);
            }

        }

        /// <summary>
        /// Walks every changed input in the dictionary and reacts by its StateID.
        /// </summary>
        protected void rs_ChangeDataReceived(object sender, Dictionary<StateID, bool> data)
        {
            foreach (KeyValuePair<StateID, bool> Data in data)
            {
                switch (Data.Key)
                {
                    // Input ID01 turning true acts like the manual confirm button and goes through
                    // the same range and state checks in WeightConform.
                    case StateID.ID01:
                        if (Data.Value)
                        {
                            //料斗一,计量启动
                            WeightConform();
                        }
                        else
                        {


                        }
                        break;
                    case StateID.ID02:
                        if (Data.Value)
                        {
                        }
                        else
                        {

                        }
                        break;
                    case StateID.ID03:
                        if (Data.Value)
                        {
                        }
                        else
                        {

                        }
                        break;
                    case StateID.ID04:
                        if (Data.Value)
                        {
                        }
                        else
                        {

                        }
                        break;
                    case StateID.ID05:
                        if (Data.Value)
                        {
                            //下料口闭合

                            Dispatcher.Invoke(new Action(() =>
                            {
                            }));
                        }
                        else
                        {
                            //下料口打开
                            Dispatcher.Invoke(new Action(() =>
                            {
                            }));
                        }
                        break;
                    case StateID.ID06:
                        if (Data.Value)
                        {
                            //混料罐打开
                            Dispatcher.Invoke(new Action(() =>
                            {
                            }));
                        }
                        else
                        {
                            //混料罐闭合
                            Dispatcher.Invoke(new Action(() =>
                            {
                            }));
                        }
                        break;
                    case StateID.ID07:
                        if (Data.Value)
                        {
                            //输送带就绪
                            Dispatcher.Invoke(new Action(() =>
                            {
                            }));
                        }
                        else
                        {
                            //输送带未出料完成
                            Dispatcher.Invoke(new Action(() =>
                            {
                            }));
                        }
                        break;
                    case StateID.ID08:
                        if (Data.Value)
                        {
                            //卸渣
                            Dispatcher.Invoke(new Action(() =>
                            {
                            }));

                        }
                        else
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                            }));
                        }
                        break;
                    case StateID.KeyMetering:
                        break;
                }
            }
        }

        /// <summary>
        /// Receives each text reading from the scale port; the base version does nothing with the
        /// data.
        /// </summary>
        protected virtual void netGetWeight_DataReceived(object sender, string data)
        {

        }

        /// <summary>
        /// Starts an endless once-a-second watchdog on a background task and returns at once.
        /// </summary>
        protected void TestState()
        {
            try
            {

                Task task = new Task(() =>
                {
                    while (true)
                    {



                        // The state flags are updated through the Dispatcher, on the UI thread.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            // The fourth tick after the counter was last set to 0 takes it to 4
                            // and clears ScaleState, about four seconds later. This loop never
                            // sets ScaleState back to true.
                            if (++ScaleOffLineTime > 3)
                                CurrentWorkOrder.CurrentState.ScaleState = false;

                            // A null rs counts as offline instead of throwing.
                            CurrentWorkOrder.CurrentState.RSState = rs != null ? rs.OnLine : false;

                        }));
                        Thread.Sleep(1000);

                    }
                });
                task.Start();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
                MessageBox.Show(exp.Message);
            }
        }

        protected void SystemReset()
        {
            try
            {
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Called once at startup; it calls bWorkOrder.UpdateWorkOrderState with no arguments, and
        /// a failure is only logged, so startup goes on.
        /// </summary>
        protected void InInitializeWorkState()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("初始化工单状态");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                bWorkOrder.UpdateWorkOrderState();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// 刷新工单排程
        /// </summary>
        protected void RefreshWorkOrderSchedule()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("刷新工单排程");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                // The callback runs on whichever thread calls this method: the startup task, or
                // the completion handler of UpdateWorkOrderState.
                if (WorkOrderSechduleRefresh != null) WorkOrderSechduleRefresh();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// 读取重量数据
        /// </summary>
        private void ReadWeightData()
        {
            // Started only when Mtd.MSCommunicationType is 1. The loop never ends: it sends "R"
            // about every 300 ms, and each round that zeros and tares adds 400 ms more.
            try
            {
                //定时读取重量
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        WriteR();

                        Thread.Sleep(300);

                        // The scale is auto-zeroed and tared only when all of these hold: manual
                        // tare is off, no ingredient has finished weighing in this batch, metering
                        // is running, and the reading has fallen below the lower zero limit. This
                        // keeps drift from being zeroed away once material weights start to count.
                        // The formula list is read on this background thread while the UI thread
                        // may clear it, so a failed read is logged and skips this round.
                        bool noneFinished = false;
                        try
                        {
                            // With no detail in MackingExp, nothing has been confirmed yet in this
                            // batch. For example, three details that are Waitting or Macking give
                            // a count of 0, so noneFinished becomes true.
                            noneFinished = CurrentWorkOrder.listFormulaDetails.Where(ms => ms.MaterialMeteringState == MaterialMeteringStateEnum.MackingExp).Count() < 1;
                        }
                        catch (Exception ee)
                        {
                            Log.GetIns().WriteErrorLog(ee, Log.LogType.Level);
                        }
                        // Example: ZeroLowerlimit -0.05 and RealWeight -0.08, with metering on and
                        // nothing weighed yet, sends Z, waits 200 ms, sends T and waits 200 ms; a
                        // reading of 0.00 does not trigger it. This check uses the raw RealWeight,
                        // not RealWeight minus PreSumWeight.
                        if (!SystemClass.RealTimeValueMS.manualWeightingParameter.IsManualTare && noneFinished &&
                            CurrentWorkOrder.CurrentState.SystemMetering && CurrentWorkOrder.CurrentState.RealWeight <
                            SystemClass.RealTimeValueMS.manualWeightingParameter.ZeroLowerlimit)
                        {
                            WriteZ();
                            Thread.Sleep(200);
                            WriteT();
                            Thread.Sleep(200);
                        }
                    }
                });
                task.Start();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Sends "R" only when a port exists and is open. The lock on netGetWeight stops this send
        /// from interleaving with WriteT and WriteZ calls made on other threads. A send error is
        /// shown in a message box, not logged.
        /// </summary>
        private void WriteR()
        {
            try
            {
                // Checked before the lock, because locking a null reference throws
                // ArgumentNullException.
                if (netGetWeight == null)
                    return;
                lock (netGetWeight)
                {
                    if (netGetWeight != null && netGetWeight.IsOpen)
                        netGetWeight.SendData("R", false);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Same pattern as WriteR but sends "T". It is called after WriteZ in the polling loop, and
        /// before each ingredient by MaterialWeighingRun when the communication type is 1 and
        /// manual tare is off.
        /// </summary>
        private void WriteT()
        {
            try
            {
                if (netGetWeight == null)
                    return;
                lock (netGetWeight)
                {
                    if (netGetWeight != null && netGetWeight.IsOpen)
                        netGetWeight.SendData("T", false);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Same pattern as WriteR but sends "Z"; only the polling loop calls it, and WriteT follows
        /// 200 ms later.
        /// </summary>
        private void WriteZ()
        {
            try
            {
                if (netGetWeight == null)
                    return;
                lock (netGetWeight)
                {
                    if (netGetWeight != null && netGetWeight.IsOpen)
                        netGetWeight.SendData("Z", false);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// 手动按钮称重确认
        /// </summary>
        /// <returns></returns>
        public virtual void WeightConform()
        {
            // Shared confirm path for the on-screen button and input ID01.
            try
            {
                arrLog.Clear();
                arrLog.Add("重量手动确认");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                //称重确认时判断是否超差
                if (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight < CurrentWorkOrder.CurrentState.OverproofDown ||
                    CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight > CurrentWorkOrder.CurrentState.OverproofUp)
                {
                    // A rejection is only logged; no message box or light change follows. Example:
                    // PreSumWeight 10, RealWeight 15.2, OverproofDown 4.9 and OverproofUp 5.1 give
                    // a net 5.2, above the upper limit, so nothing is confirmed.
                    arrLog.Clear();
                    arrLog.Add("重量不在范围内");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                    return;
                }

                // All four conditions must hold; when any one fails, the zeroing message below is
                // logged whatever the failing condition was.
                if (CurrentWorkOrder.CurrentState.ScaleState &&
                    CurrentWorkOrder.CurrentState.SystemMetering &&
                    CurrentWorkOrder.CurrentState.MaterialMetering &&
                    !IsZeroing)
                {
                    arrLog.Clear();
                    arrLog.Add("重量手动确认成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                    //称重确认完成
                    stWeighingTimes.Stop();

                    // The timer was stopped just above, before MaterialMetering is cleared, so the
                    // automatic path cannot upload the same weight again; clearing the flag also
                    // ends LightJudge.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        CurrentWorkOrder.CurrentState.MaterialMetering = false;
                    }));
                    // Uploads the net weight of the ingredient just confirmed.
                    WeightUpLoad(CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight);
                }
                else
                {
                    arrLog.Clear();
                    arrLog.Add("零点确认中");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Level);
                MessageBox.Show(e.Message);
            }

        }

        /// <summary>
        /// 称量结果上报
        /// </summary>
        /// <param name="weight"></param>
        public void WeightUpLoad(decimal weight)
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("原料称重上报");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                // Sets how much of the reading counts as already used. With communication type 0
                // and manual tare off, this weight is added: for example, PreSumWeight 10 plus 5.2
                // gives 15.2, so the next ingredient is measured on top of it. With manual tare
                // on, it goes back to 0. With type 1 it goes to 0, since MaterialWeighingRun tares
                // before each ingredient. This happens even if no Macking detail is found below.
                if (Mtd.MSCommunicationType == 0)
                    PreSumWeight = !SystemClass.RealTimeValueMS.manualWeightingParameter.IsManualTare ? PreSumWeight + weight : 0;
                else if (Mtd.MSCommunicationType == 1)
                {
                    PreSumWeight = 0;
                }

                if (CurrentWorkOrder.listFormulaDetails != null)
                {
                    SetFormula = new FormulaDetail();
                    // UpdateWeighingMaterial marks the current ingredient as Macking, so this
                    // finds it. A null result skips recording, but MeterJudgePre still runs.
                    SetFormula = CurrentWorkOrder.listFormulaDetails.Where(sms => sms.MaterialMeteringState == MaterialMeteringStateEnum.Macking).FirstOrDefault();

                    if (SetFormula != null)
                    {
                        SetFormula.WeighingValue = weight;
                        // MackingExp removes the detail from MeterJudge's Waitting search and
                        // turns off auto-zero in the polling loop for the rest of the batch.
                        SetFormula.MaterialMeteringState = MaterialMeteringStateEnum.MackingExp;

                        // With MSBucket, each ingredient is also saved at once as a real-time
                        // record by bucket. The save runs in a BackgroundWorker, so
                        // WeightUpLoadComplete can run before it finishes.
                        if (Mtd.MSBucket)
                        {
                            WorkOrderModel workOrderModel = new WorkOrderModel();
                            workOrderModel.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                            workOrderModel.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                            workOrderModel.ChannelNo = SetFormula.BucketNO;
                            workOrderModel.MaterialNo = SetFormula.MaterialNO;
                            workOrderModel.WeighingValue = SetFormula.WeighingValue;

                            AddRealTimeWeighingRecord(workOrderModel);
                            WeightUpLoadComplete();
                        }

                        arrLog.Clear();
                        arrLog.Add(string.Format("原料：{0}，称量重量：{1}", SetFormula.MaterialNO, weight));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                    }
                }

                //调用计量判断
                MeterJudgePre();

            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Empty hook, called only on the MSBucket path, right after the real-time save has been
        /// started.
        /// </summary>
        protected virtual void WeightUpLoadComplete()
        {
        }

        /// <summary>
        /// 计量启动按钮点击事件
        /// </summary>
        public virtual void MeteringStart()
        {
            try
            {
                // Zero check on the net reading. Example: ZeroLowerlimit -0.02, ZeroUpperlimit
                // 0.02, RealWeight 0.5 and PreSumWeight 0 give 0.5, so the start is refused and
                // resource A0038 is shown.
                if (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight < SystemClass.RealTimeValueMS.manualWeightingParameter.ZeroLowerlimit || CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight > SystemClass.RealTimeValueMS.manualWeightingParameter.ZeroUpperlimit)
                {
                    arrLog.Clear();
                    arrLog.Add("不在零点范围之内,无法启动");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                    MessageBox.Show(Application.Current.FindResource("A0038").ToString());
                    return;
                }

                arrLog.Clear();
                arrLog.Add("按下计量启动按钮");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                // Set before the order is loaded and cleared below if loading fails or the scale
                // is offline; both the auto-zero loop and WeightConform require it.
                CurrentWorkOrder.CurrentState.SystemMetering = true;
                // Short-circuit order means GetWorkOrderDetail runs first, so the order list is
                // loaded even when ScaleState then makes the start fail.
                if (GetWorkOrderDetail() && CurrentWorkOrder.CurrentState.ScaleState)
                {
                    arrLog.Clear();
                    arrLog.Add("获取工单成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                    PreSumWeight = 0;
                    // State 2 is saved in the background, and MeterJudgePre does not wait for that
                    // save.
                    UpdateWorkOrderState(new WorkOrderModel() { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, CurrentBatch = CurrentWorkOrder.CurrentBatch, State = 2 });

                    MeterJudgePre();
                }
                else
                {
                    arrLog.Clear();
                    arrLog.Add("无可计量工单或磅秤通讯异常");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                    CurrentWorkOrder.CurrentState.SystemMetering = false;
                }
            }
            catch (Exception exp)
            {
                CurrentWorkOrder.CurrentState.SystemMetering = false;
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Overridable entry point for choosing the next step; the base version only runs
        /// MeterJudge and logs any exception.
        /// </summary>
        protected virtual void MeterJudgePre()
        {
            try
            {
                MeterJudge();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// 计量判断
        /// </summary>
        protected void MeterJudge()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("判断下一次的计量");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                if (CurrentWorkOrder.listFormulaDetails != null)
                {
                    // Any Waitting detail means the batch has more ingredients;
                    // UpdateWeighingMaterial takes the first of them in list order.
                    if (CurrentWorkOrder.listFormulaDetails.Where(ms => ms.MaterialMeteringState == MaterialMeteringStateEnum.Waitting).Count() > 0)
                    {
                        arrLog.Clear();
                        arrLog.Add("批次有原料继续称量");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                        //有原料继续称量       

                        UpdateWeighingMaterial();
                        MaterialWeighingRun();


                    }
                    else
                    {
                        // Batch finished: PreSumWeight is cleared so the next batch starts from a
                        // zero net.
                        PreSumWeight = 0;
                        //当前批次全部称量完成，保存称量记录，条码打印,批次加1

                        WorkOrderModel workOrderModel = new WorkOrderModel();
                        workOrderModel.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                        workOrderModel.FormulaNo = CurrentWorkOrder.FormulaNo;
                        workOrderModel.FormulaName = CurrentWorkOrder.FormulaName;
                        workOrderModel.Batch = CurrentWorkOrder.Batch;
                        workOrderModel.ProductName = CurrentWorkOrder.ProductName;
                        workOrderModel.ProductNo = CurrentWorkOrder.ProductNo;
                        workOrderModel.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                        // Example: Batch 5 with CurrentBatch 5 records state 3; CurrentBatch 4
                        // records state 2.
                        workOrderModel.State = CurrentWorkOrder.CurrentBatch >= CurrentWorkOrder.Batch ? 3 : 2;
                        workOrderModel.listFormulaDetails = new ObservableCollection<FormulaDetail>();
                        // The details are copied into new objects, so the saved record keeps this
                        // batch's values after CurrentWorkOrder moves on to the next batch.
                        foreach (FormulaDetail formulaDetail in CurrentWorkOrder.listFormulaDetails)
                        {
                            workOrderModel.listFormulaDetails.Add(new FormulaDetail()
                            {
                                Batch = CurrentWorkOrder.Batch,
                                CurrentBatch = CurrentWorkOrder.CurrentBatch,
                                BucketNO = formulaDetail.BucketNO,
                                FormulaNo = CurrentWorkOrder.FormulaNo,
                                FormulaName = formulaDetail.FormulaName,
                                MaterialNO = formulaDetail.MaterialNO,
                                MaterialName = formulaDetail.MaterialName,
                                SetValue = formulaDetail.SetValue,
                                WeighingValue = formulaDetail.WeighingValue,
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                            });
                        }


                        try
                        {
                            if (SystemClass.SysteSetting.CreateBarcode)
                            {
                                try
                                {
                                    if (barcodePrinter != null)
                                    {

                                        workOrderModel.Barcode = barcodePrinter.GetBarcode(SystemClass.SysteSetting.BU_Code, workOrderModel);

                                    }
                                    else
                                    {
                                        // With barcodes enabled but no printer, or when GetBarcode
                                        // throws, a fixed literal is stored as the barcode, so the
                                        // record is still saved.
                                        workOrderModel.Barcode = "Test0000001";
                                    }

                                }
                                catch (Exception)
                                {
                                    workOrderModel.Barcode = "Test0000001";
                                }
                            }
                            else
                            {
                                // Without barcode creation, the barcode is the order number, then
                                // the machine ID, then the batch padded to four digits; for
                                // example, order "WO12", machine 3 and batch 7 give "WO1230007".
                                workOrderModel.Barcode = workOrderModel.WorkOrderNo + SystemClass.SysteSetting.MachineID.ToString() + workOrderModel.CurrentBatch.ToString("0000");
                            }
                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, Log.LogType.Upload);
                        }

                        //生成条码失败也不影响继续生产
                        AddWeighingRecordandPrintBarcode(workOrderModel);

                        // Incremented after the record model was built, so the saved record
                        // carries the batch just finished.
                        CurrentWorkOrder.CurrentBatch += 1;

                        CurrentWorkOrder.FormulaDetailInLoad();

                        // Example: with Batch 5, finishing batch 5 makes CurrentBatch 6 and ends
                        // the order, while finishing batch 4 makes 5 and goes on. The next batch
                        // only starts weighing if some detail is Waitting after
                        // FormulaDetailInLoad, because UpdateWeighingMaterial searches for that
                        // state.
                        if (CurrentWorkOrder.CurrentBatch <= CurrentWorkOrder.Batch)
                        {
                            arrLog.Clear();
                            arrLog.Add("当前批次完成，继续下一批次");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                            UpdateWeighingMaterial();
                            MaterialWeighingRun();

                        }
                        else
                        {
                            arrLog.Clear();
                            arrLog.Add("工单批次全部完成");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                            WorkCommandEnd();
                        }

                    }

                }
                else
                {
                    // With no ingredient list, the current state is disposed and no further step
                    // is taken.
                    CurrentWorkOrder.CurrentState.Dispose();
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// 更新当前要称量的原料
        /// </summary>
        protected virtual void UpdateWeighingMaterial()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("更新当前称量原料");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                CurrentWorkOrder.CurrentState.MaterialMeteringInLoad();
                if (CurrentWorkOrder.listFormulaDetails != null)
                {

                    // Takes the first Waitting detail in list order, so ingredients are weighed in
                    // the order the list holds them.
                    FormulaDetail msModels = CurrentWorkOrder.listFormulaDetails.Where(sms => sms.MaterialMeteringState == MaterialMeteringStateEnum.Waitting).FirstOrDefault();

                    if (msModels != null)
                    {
                        CurrentWorkOrder.CurrentState.BarcodeScaned = false;
                        CurrentWorkOrder.CurrentState.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                        CurrentWorkOrder.CurrentState.FormulaNo = CurrentWorkOrder.FormulaNo;
                        CurrentWorkOrder.CurrentState.MaterialNo = msModels.MaterialNO;
                        CurrentWorkOrder.CurrentState.MaterialName = msModels.MaterialName;
                        CurrentWorkOrder.CurrentState.BucketNo = msModels.BucketNO;
                        CurrentWorkOrder.CurrentState.SetValue = msModels.SetValue.ToString();
                        // The limits copied into CurrentState are what WeightConform and
                        // LightJudge compare against the net weight.
                        CurrentWorkOrder.CurrentState.OverproofUp = msModels.OverproofUp;
                        CurrentWorkOrder.CurrentState.OverproofDown = msModels.OverproofDown;
                        CurrentWorkOrder.CurrentState.CurrentBatch = CurrentWorkOrder.CurrentBatch.ToString();

                        // Macking is the mark WeightUpLoad searches for when it stores the weight.
                        msModels.MaterialMeteringState = MaterialMeteringStateEnum.Macking;

                        // ToList copies only references, so ForEach updates CurrentBatch on the
                        // original details.
                        CurrentWorkOrder.listFormulaDetails.ToList().ForEach(f => f.CurrentBatch = CurrentWorkOrder.CurrentBatch);

                        arrLog.Clear();
                        arrLog.Add(string.Format("工单号：{0},当前批次：{1},配方号：{2},料号：{3},设定值：{4},上限：{5},下限：{6}", CurrentWorkOrder.WorkOrderNo, CurrentWorkOrder.CurrentBatch, CurrentWorkOrder.FormulaNo, msModels.MaterialNO, msModels.SetValue, msModels.OverproofUp, msModels.OverproofDown));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                    }
                    else
                    {
                        arrLog.Clear();
                        arrLog.Add("没有需要下载的配方");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                    }

                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        protected void MaterialWeighingRun()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("原料计量开始");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                // When the communication type is 1 and manual tare is off, the scale is tared
                // before each ingredient; this is why WeightUpLoad keeps PreSumWeight at 0 in that
                // mode.
                if (Mtd.MSCommunicationType == 1 && !SystemClass.RealTimeValueMS.manualWeightingParameter.IsManualTare)
                    WriteT();

                RedLightOff();
                GreenLightOff();

                // Set before MaterialMetering, so a confirmation that arrives during the zero
                // check is refused.
                IsZeroing = true;

                CurrentWorkOrder.CurrentState.MaterialMetering = true;

                // Leaving the using block does not stop the worker; its handlers still run, and
                // the completion handler disposes it.
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        try
                        {
                            arrLog.Clear();
                            arrLog.Add("零点确认");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                            decimal weightstbl = 0;
                            // The loop ends when the zero is stable, or when IsZeroing is cleared
                            // elsewhere, such as in WorkCommandEnd.
                            while (IsZeroing)
                            {
                                // Counts consecutive 100 ms samples with the net weight inside the
                                // zero range; a single sample outside the range resets the count.
                                if (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight >= SystemClass.RealTimeValueMS.manualWeightingParameter.ZeroLowerlimit &&
                                    CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight <= SystemClass.RealTimeValueMS.manualWeightingParameter.ZeroUpperlimit)
                                {
                                    weightstbl += 1;
                                }
                                else
                                {
                                    weightstbl = 0;
                                }

                                // Decimal division makes the count tenths of a second: with
                                // ZeroStableTimes 2 the loop needs 21 in-range samples in a row,
                                // about 2.1 s.
                                if (weightstbl / 10 > SystemClass.RealTimeValueMS.manualWeightingParameter.ZeroStableTimes)
                                    break;

                                Thread.Sleep(100);
                            }

                            IsZeroing = false;

                            arrLog.Clear();
                            arrLog.Add("零点确认成功");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, Log.LogType.Upload);
                        }
                    };
                    // Runs in the synchronization context captured by RunWorkerAsync; the red
                    // light is switched on first, then LightJudge switches the lights by range.
                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        //判断当前重量是否在范围内
                        RedLightOn();
                        LightJudge();

                        //原料称量等待稳定后自动给完成激活称重确认
                        if (CurrentWorkOrder.CurrentState.MaterialMetering && SystemClass.RealTimeValueMS.manualWeightingParameter.WeightStableTimes > 0)
                        {
                            arrLog.Clear();
                            arrLog.Add("进入重量按时间自动确认判断");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                            // The limits are stored as gross readings: PreSumWeight 10 with
                            // OverproofDown 4.9 and OverproofUp 5.1 gives 14.9 and 15.1.
                            CurrentWorkOrder.CurrentState.WeightLowerLimit = PreSumWeight + CurrentWorkOrder.CurrentState.OverproofDown;
                            CurrentWorkOrder.CurrentState.WeightUpperLimit = PreSumWeight + CurrentWorkOrder.CurrentState.OverproofUp;

                            stWeighingTimes.Stop();
                            // The cast applies before the multiplication, so a fractional setting
                            // such as 2.5 gives 2000 ms; Stop is called before the new duration is
                            // set and Start runs.
                            stWeighingTimes.stableTimesModel.StableTimes = (int)SystemClass.RealTimeValueMS.manualWeightingParameter.WeightStableTimes * 1000;
                            stWeighingTimes.Start();
                        }

                        backgroundWorker.Dispose();


                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Polls every 100 ms while MaterialMetering is set; the light outputs are switched only
        /// through the WeightInRange setter.
        /// </summary>
        protected void LightJudge()
        {
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        try
                        {
                            arrLog.Clear();
                            arrLog.Add("重量是否在范围内判断，触发指示灯");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                            while (CurrentWorkOrder.CurrentState.MaterialMetering)
                            {
                                // Example: OverproofDown 4.9 and OverproofUp 5.1 with a net 4.95
                                // give true; a net 5.2 gives false.
                                WeightInRange = (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight >= CurrentWorkOrder.CurrentState.OverproofDown) &&
                                    (CurrentWorkOrder.CurrentState.RealWeight - PreSumWeight <= CurrentWorkOrder.CurrentState.OverproofUp);

                                Thread.Sleep(100);
                            }

                            // IsZeroing is cleared again once the ingredient is no longer being
                            // metered.
                            IsZeroing = false;

                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, Log.LogType.Upload);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        // When the loop ends, both lights go off whatever the last range result
                        // was.
                        RedLightOff();
                        GreenLightOff();
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }

            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Last range result; it starts false, so the first in-range sample turns the green light
        /// on.
        /// </summary>
        bool _WeightInRange = false;
        public bool WeightInRange
        {
            get
            {
                return _WeightInRange;
            }
            set
            {
                // Only a change switches outputs, so the lights are written once per transition,
                // not on every 100 ms sample. Each light call sleeps 200 ms, so a transition holds
                // the polling thread for at least 400 ms.
                if (value != _WeightInRange)
                {
                    _WeightInRange = value;

                    if (value)
                    {
                        GreenLightOn();
                        RedLightOff();
                    }
                    else
                    {
                        RedLightOn();
                        GreenLightOff();
                    }
                }

            }
        }

        /// <summary>
        /// Ends the order: saves state 3 and turns all four outputs off unless MSBucket is set. It
        /// then ends the zero loop, stops the timer so no late automatic confirmation fires, and
        /// clears the list on the UI thread.
        /// </summary>
        public void WorkCommandEnd()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("工单结束");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                PreSumWeight = 0;
                //修改工单状态为已完成
                UpdateWorkOrderState(new WorkOrderModel() { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, CurrentBatch = CurrentWorkOrder.CurrentBatch, State = 3 });
                if (!Mtd.MSBucket)
                {
                    RedLightOff();
                    GreenLightOff();
                    ThreeLightOff();
                    FourLightOff();
                }
                IsZeroing = false;
                stWeighingTimes.Stop();
                Dispatcher.Invoke(new Action(() =>
                {
                    // After this clear, WeightUpLoad finds no Macking detail to record into.
                    CurrentWorkOrder.listFormulaDetails.Clear();
                    CurrentWorkOrder.CurrentState.Dispose();
                }));

            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Switches output 1 on through rs. Any exception, including one from a null rs, is logged
        /// and not rethrown, and every write is followed by a 200 ms pause.
        /// </summary>
        protected virtual void RedLightOn()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("1号灯,红灯亮");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                rs.WriteData(OutputNo.OutPut01, WriteState.Open);
                Thread.Sleep(200);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        public virtual void WriteRedGreenLightOff()
        {

        }

        /// <summary>
        /// Closes output 1, with the same logging and 200 ms pause as RedLightOn.
        /// </summary>
        protected virtual void RedLightOff()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("1号灯,红灯灭");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                rs.WriteData(OutputNo.OutPut01, WriteState.Close);
                Thread.Sleep(200);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Opens output 2; the WeightInRange setter calls it when the net weight enters the
        /// tolerance window.
        /// </summary>
        protected virtual void GreenLightOn()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("2号灯,绿灯亮");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                rs.WriteData(OutputNo.OutPut02, WriteState.Open);
                Thread.Sleep(200);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Closes output 2; it is called when the weight leaves the window, when an ingredient
        /// starts and when LightJudge ends.
        /// </summary>
        protected virtual void GreenLightOff()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("2号灯,绿灯灭");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                rs.WriteData(OutputNo.OutPut02, WriteState.Close);
                Thread.Sleep(200);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        public virtual void WriteDischargeCoverClose()
        {
        }

        protected void ThreeLightOn()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("3号灯,灯亮");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                rs.WriteData(OutputNo.OutPut03, WriteState.Open);
                Thread.Sleep(200);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Closes output 3; WorkCommandEnd calls it when MSBucket is off.
        /// </summary>
        protected void ThreeLightOff()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("3号灯,灯灭");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                rs.WriteData(OutputNo.OutPut03, WriteState.Close);
                Thread.Sleep(200);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        protected void FourLightOn()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("4号灯,灯亮");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                rs.WriteData(OutputNo.OutPut04, WriteState.Open);
                Thread.Sleep(200);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Closes output 4; WorkCommandEnd calls it when MSBucket is off.
        /// </summary>
        protected void FourLightOff()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("4号灯,灯灭");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                rs.WriteData(OutputNo.OutPut04, WriteState.Close);
                Thread.Sleep(200);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// 获取工单详情
        /// </summary>
        protected bool GetWorkOrderDetail()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("获取第一张可生产的工单");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                // The result is grouped below by order header fields, so each group is one order
                // with its ingredient rows.
                DataSet ds = bWorkOrder.GetWorkOrder("0");

                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        var modelFormulaDetail = chFormulaDetail.ConvertToList(ds.Tables[0]).GroupBy(w => new
                        {
                            w.WorkOrderNo,
                            w.FormulaNo,
                            w.FormulaName,
                            w.Batch,
                            w.OrderState,
                            w.IsJump,
                            w.Sort,
                            w.DenseRank,
                            w.CurrentBatch
                        }).ToList();

                        // Each group overwrites the CurrentWorkOrder fields and clears its list,
                        // so when there are several groups only the last one stays loaded.
                        foreach (var formulaDetails in modelFormulaDetail)
                        {
                            CurrentWorkOrder.WorkOrderNo = formulaDetails.Key.WorkOrderNo;
                            CurrentWorkOrder.FormulaNo = formulaDetails.Key.FormulaNo;
                            CurrentWorkOrder.FormulaName = formulaDetails.Key.FormulaName;
                            CurrentWorkOrder.Batch = formulaDetails.Key.Batch;
                            CurrentWorkOrder.OrderState = formulaDetails.Key.OrderState;
                            CurrentWorkOrder.IsJump = formulaDetails.Key.IsJump;
                            CurrentWorkOrder.Sort = formulaDetails.Key.Sort;
                            CurrentWorkOrder.DenseRank = formulaDetails.Key.DenseRank;
                            CurrentWorkOrder.CurrentBatch = formulaDetails.Key.CurrentBatch;

                            CurrentWorkOrder.listFormulaDetails.Clear();

                            foreach (var formulaDetail in formulaDetails.ToList())
                            {
                                FormulaDetail model = new FormulaDetail();

                                model.WorkOrderNo = formulaDetail.WorkOrderNo;
                                model.FormulaNo = formulaDetail.FormulaNo;
                                model.FormulaName = formulaDetail.FormulaName;
                                model.Batch = formulaDetail.Batch;
                                model.CurrentBatch = formulaDetail.CurrentBatch;
                                // Every detail starts as Waitting, so MeterJudge weighs them all
                                // from the first.
                                model.MaterialMeteringState = MaterialMeteringStateEnum.Waitting;
                                model.MaterialNO = formulaDetail.MaterialNO;
                                model.MaterialName = formulaDetail.MaterialName;
                                model.BucketNO = formulaDetail.BucketNO;
                                model.SetValue = formulaDetail.SetValue;
                                // Tolerance window around SetValue, floored at 0: SetValue 5 with
                                // Tolerance 0.1 gives 5.1 and 4.9, while SetValue 0.05 with
                                // Tolerance 0.1 gives 0.15 and 0.
                                model.OverproofUp = formulaDetail.SetValue + formulaDetail.Tolerance;
                                model.OverproofDown = formulaDetail.SetValue - formulaDetail.Tolerance > 0 ?
                                    formulaDetail.SetValue - formulaDetail.Tolerance : 0;
                                model.StartBatch = formulaDetail.CurrentBatch;
                                model.Tolerance = formulaDetail.Tolerance;

                                CurrentWorkOrder.listFormulaDetails.Add(model);
                            }
                        }

                        // Returns true whenever the first table has rows; a DataSet with no tables
                        // or no rows, or any exception, returns false.
                        return true;
                    }

                    arrLog.Clear();
                    arrLog.Add("无可生产的工单");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                    return false;
                }

                arrLog.Clear();
                arrLog.Add("无可生产的工单");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                return false;
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
                return false;
            }

        }

        /// <summary>
        /// 更新工单状态
        /// </summary>
        protected void UpdateWorkOrderState(WorkOrderModel workOrderModel)
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("更新工单状态");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                // The save runs in the background and the method returns at once. The schedule
                // refresh in the completion handler runs after the save attempt, even when the
                // save failed and was only logged.
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        try
                        {
                            bWorkOrder.UpdateWorkOrderState(workOrderModel);
                            arrLog.Clear();
                            arrLog.Add(string.Format("工单号:{0},状态:{1}", workOrderModel.WorkOrderNo, workOrderModel.State));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, Log.LogType.Upload);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        RefreshWorkOrderSchedule();
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        protected void AddWeighingRecordandPrintBarcode(WorkOrderModel workOrderModel)
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("保存称量记录");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        try
                        {
                            // A failed save is only logged; the record lines are still written to
                            // the log, and the barcode is still printed afterwards.
                            b_WeighingRecord.AddWeighingRecord(workOrderModel);
                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, Log.LogType.Upload);
                        }

                        arrLog.Clear();
                        arrLog.Add(string.Format("工单编号：{0}", workOrderModel.WorkOrderNo));
                        foreach (FormulaDetail formulaDetail in workOrderModel.listFormulaDetails)
                        {
                            arrLog.Add(string.Format("原料编号：{0}", formulaDetail.MaterialNO));
                            arrLog.Add(string.Format("设定重量：{0}", formulaDetail.SetValue));
                            arrLog.Add(string.Format("计量重量：{0}", formulaDetail.WeighingValue));
                        }

                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Record, StationName);
                    };
                    // Printing waits for the save attempt to finish; without a printer the print
                    // is skipped, but the success line is still logged.
                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        try
                        {
                            arrLog.Clear();
                            arrLog.Add(string.Format("打印条码:{0}", workOrderModel.Barcode));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                            if (barcodePrinter != null)
                                barcodePrinter.PrintPCScaleBarcode(workOrderModel);

                            arrLog.Clear();
                            arrLog.Add("打印条码成功");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Normal, StationName);

                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
                        }
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        protected void AddRealTimeWeighingRecord(WorkOrderModel workOrderModel)
        {
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        try
                        {
                            // QueueChange is raised in the completion handler after this save
                            // attempt, whether or not it succeeded.
                            b_WeighingRecord.AddRealTimeWeighingRecord(workOrderModel);
                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, Log.LogType.Upload);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        if (QueueChange != null)
                            QueueChange();
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);

            }
        }

        /// <summary>
        /// Raises QueueChange on a thread-pool task, so its handlers run off the UI thread.
        /// </summary>
        public static void UpdateQueue()
        {
            try
            {
                Task task = new Task(() =>
                {
                    if (QueueChange != null)
                    {
                        QueueChange();
                    }
                });
                task.Start();
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Level);
            }
        }

        /// <summary>
        /// Parses one scale reading. A minus sign makes the value negative, the text up to and
        /// including a sign is dropped, and the last space separates the unit. For example, "-1.5
        /// kg" sets ScaleUnit to "kg" and returns -1.5.
        /// </summary>
        public decimal GetScaleWeightData(string data)
        {

            decimal dResult = 0;

            try
            {
                bool bSymbol = true;
                data = data.Trim();

                // Empty or whitespace input returns 0; null input throws from Trim, and the
                // rethrow below passes that exception to the caller.
                if (string.IsNullOrWhiteSpace(data))
                    return 0;

                // A reading with no sign and no kg or lb unit, such as "12.34", returns 0 without
                // being parsed.
                if (!data.Contains("-") && !data.Contains("+") && !data.Contains("kg") && !data.Contains("lb"))
                    return 0;

                if (data.Contains("-"))
                {
                    bSymbol = false;
                    // Everything up to and including the first minus is dropped.
                    data = data.Substring(data.IndexOf("-") + 1); //取索引后直到结束的字段值
                }

                if (data.Contains("+") && data.IndexOf("+") < data.Length)
                    data = data.Substring(data.IndexOf("+") + 1);

                data.Trim();

                //取单位
                if (data.LastIndexOf(" ") > 0 && data.LastIndexOf(" ") < data.Length - 1)
                    ScaleUnit = data.Substring(data.LastIndexOf(" ") + 1);

                // Example: "+12.34 kg" becomes "12.34 kg". Its last space is at index 5, so the
                // unit above becomes "kg" and this line keeps "12.34". A space at index 0 is
                // ignored by both checks.
                if (data.LastIndexOf(" ") > 0)
                    data = data.Substring(0, data.LastIndexOf(" "));

                // Text that does not parse returns 0, so a zero reading and a failed parse look
                // the same to callers.
                if (!decimal.TryParse(data, out dResult))
                    return 0;

                // Applies the sign recorded when a minus was found.
                dResult = bSymbol ? dResult : 0 - dResult;
            }
            catch
            {
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }

            return dResult;
        }
    }
}
