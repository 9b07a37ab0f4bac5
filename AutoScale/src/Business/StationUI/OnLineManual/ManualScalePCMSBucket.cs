/*
 * Adds bucket discharge covers to the PCMS manual scale station. Each cover has a lock output in
 * the DischargeCoverOutput device group and an input read back with the real-time values. Changes
 * on the eight cover inputs drive the inherited DischargeCoverIsOpen flag. A weight can only be
 * confirmed while that flag is true. Starting or judging the next metering waits for the flag to
 * turn false when the next material differs from the current one. Choosing a material unlocks its
 * bucket's output, and locking writes "0" to every output. Each write clears a handshake flag that
 * its completion handler sets on a "0" reply; the writer blocks about 3 s for it, then retries on
 * a BackgroundWorker.
 */
using AutoScale.Business.Common.SystemClass;
using Common;
using DeviceService;
using DeviceService.NetWork;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.ComponentModel;
using ModbusInterface;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// The discharge-cover logic reads and writes the inherited DischargeCoverIsOpen flag both from
    /// handlers and from polling loops on BackgroundWorker threads, so all the waits below depend
    /// on other code changing it.
    /// </summary>
    public class ManualScalePCMSBucket : ManualScalePCMS
    {
        /// <summary>
        /// Leaves gDischargeCoverOutput and both writers null, so on an instance built this way
        /// WriteDischargeCoverClose() writes nothing and the per-bucket methods throw into their
        /// catch-and-log blocks.
        /// </summary>
        public ManualScalePCMSBucket() : base()
        {

        }

        public ManualScalePCMSBucket(string stationName) : base(stationName)
        {
            try
            {
                // Takes the first group with this name, or null if there is none. Its devices are
                // the per-bucket lock outputs, looked up by a Title of DischargeCoverOutput plus
                // the bucket number.
                this.gDischargeCoverOutput = ds.listGroups.Where(d => d.Name == "DischargeCoverOutput").FirstOrDefault();

                // Close and open writes use separate writer instances, so each completion handler
                // knows which kind of write it is acknowledging. Both handlers are attached before
                // any write can be issued.
                fpDischargeCoverClose = new FatekProtocol();
                fpDischargeCoverClose.WriteMixedDataComplete += fpDischargeCoverClose_WriteMixedDataComplete;

                fpDischargeCoverOpen = new FatekProtocol();
                fpDischargeCoverOpen.WriteMixedDataComplete += fpDischargeCoverOpen_WriteMixedDataComplete;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }

        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object, on the finalizer thread, so
        /// real-time reading is not switched off at a predictable moment.
        /// </summary>
        ~ManualScalePCMSBucket()
        {
            IsReadRealTime = false;
        }


        /// <summary>
        /// 重量稳定后倒计时完成事件
        /// </summary>
        /// <param name="StableTimesFlag"></param>
        public override void stWeighingTimes_StableTimesCompleted(object StableTimesFlag)
        {
            try
            {
                // Only a true flag leads to confirmation, and only while a material metering is in
                // progress; otherwise the countdown result is ignored.
                if ((bool)StableTimesFlag)
                {
                    if (CurrentWorkOrder.CurrentState.MaterialMetering)
                    {
                        arrLog.Clear();
                        arrLog.Add(string.Format("重量稳定{0}秒后自动确认", RealTimeValueMS.manualWeightingParameter.WeightStableTimes));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);

                        // Unlike WeightConform, automatic confirmation does not give up when no
                        // cover is open: it waits on a worker thread for the operator to open one.
                        if (!this.DischargeCoverIsOpen) //料桶出料盖未打开
                        {
                            arrLog.Clear();
                            arrLog.Add(string.Format("出料桶未打开，无法称重确认"));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);
                            //等待料桶出料盖打开，再称重确认
                            using (BackgroundWorker backgroundWorkert = new BackgroundWorker())
                            {
                                backgroundWorkert.DoWork += new DoWorkEventHandler((send, args) =>
                                {
                                    try
                                    {
                                        // Polls every 300 ms with no timeout. Apart from an
                                        // exception, the only exit is a cover input setting
                                        // DischargeCoverIsOpen to true.
                                        while (!this.DischargeCoverIsOpen) //直到料桶出料盖打开
                                        {
                                            Thread.Sleep(300);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Info);
                                    }
                                });

                                // DoWork catches its own exceptions, so this handler also runs
                                // after a failed wait, and WeightConformFinish is called in that
                                // case too.
                                backgroundWorkert.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                                {
                                    WeightConformFinish();
                                    backgroundWorkert.Dispose();
                                });

                                backgroundWorkert.RunWorkerAsync();
                            }
                            
                        }
                        else //料桶出料盖打开
                        {
                            // The cover is already open, so confirmation happens at once on the
                            // calling thread.
                            WeightConformFinish();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                // Besides being logged, the error is shown to the operator in a message box.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 实时数据返回事件
        /// </summary>
        protected override void fpRealTimeValue_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Each returned address is compared with every real-time device, so an address
                // shared by several devices updates each of them. Unknown addresses and unknown
                // titles are ignored, and any value other than "1", including a malformed one,
                // counts as false.
                foreach (string sKey in pointValue.Keys)
                {
                    foreach (Device eq in gRealTimeValue.listDevices)
                    {
                        if (sKey == eq.IO_Address)
                        {
                            switch (eq.Title)
                            {
                                case "WeightConfirm":
                                    this.WeightConformValue = pointValue[sKey] == "1";
                                    break;
                                case "BarcodePrint":
                                    this.BarcodePrintValue = pointValue[sKey] == "1";
                                    break;
                                // The cover input setters only act on a change, so an assignment
                                // here can call BucketDischargeCoverOpenClose. That can in turn
                                // make a close write that blocks up to about 3 s, from inside this
                                // loop. Each value is also copied to the matching
                                // DischargeBucketLocking flag.
                                case "DischargeCoverInput1":
                                    this.DischargeCoverInput1 = pointValue[sKey] == "1";
                                    RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO1 = pointValue[sKey] == "1";
                                    break;
                                case "DischargeCoverInput2":
                                    this.DischargeCoverInput2 = pointValue[sKey] == "1";
                                    RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO2 = pointValue[sKey] == "1";
                                    break;
                                case "DischargeCoverInput3":
                                    this.DischargeCoverInput3 = pointValue[sKey] == "1";
                                    RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO3 = pointValue[sKey] == "1";
                                    break;
                                case "DischargeCoverInput4":
                                    this.DischargeCoverInput4 = pointValue[sKey] == "1";
                                    RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO4 = pointValue[sKey] == "1";
                                    break;
                                case "DischargeCoverInput5":
                                    this.DischargeCoverInput5 = pointValue[sKey] == "1";
                                    RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO5 = pointValue[sKey] == "1";
                                    break;
                                case "DischargeCoverInput6":
                                    this.DischargeCoverInput6 = pointValue[sKey] == "1";
                                    RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO6 = pointValue[sKey] == "1";
                                    break;
                                case "DischargeCoverInput7":
                                    this.DischargeCoverInput7 = pointValue[sKey] == "1";
                                    RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO7 = pointValue[sKey] == "1";
                                    break;
                                case "DischargeCoverInput8":
                                    this.DischargeCoverInput8 = pointValue[sKey] == "1";
                                    RealTimeValueMS.RealTimeWeighing.DischargeBucketLocking_NO8 = pointValue[sKey] == "1";
                                    break;
                                default: break;
                            }
                        }
                    }
                }

                // Runs once, on the first reply. By this point the setters above have set
                // DischargeCoverIsOpen to true if any input read "1". The backing fields start
                // false, so an input reading "0" fires no setter.
                if (!isRealTimeValueFinish)
                {
                    isRealTimeValueFinish = true;
                    if (!this.DischargeCoverIsOpen) //料桶出料盖关上
                    {
                        // At startup with no cover open, every lock output is written closed, and
                        // this handler blocks until that write is acknowledged or about 3 s pass.
                        WriteDischargeCoverClose();
                    }
                }
            }

            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }

        /// <summary>
        /// 重量确认
        /// </summary>
        public override void WeightConform()
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("重量手动确认");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);

                // Manual confirmation is refused outright when no cover is open. Nothing waits
                // here, so the operator must open a cover and confirm again.
                if (!this.DischargeCoverIsOpen) //料桶出料盖未打开
                {
                    arrLog.Clear();
                    arrLog.Add(string.Format("出料桶未打开，无法称重确认"));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);
                    return;
                }
                else //料桶出料盖打开
                {
                    WeightConformFinish();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                MessageBox.Show(ex.Message);
            }
        }

        #region 料桶出料盖锁

        /// <summary>
        /// Null when the station has no DischargeCoverOutput group. WriteDischargeCoverClose()
        /// checks for null; the per-bucket methods do not, and they throw into their catch blocks.
        /// </summary>
        private Group gDischargeCoverOutput = null;
        private FatekProtocol fpDischargeCoverClose;
        private FatekProtocol fpDischargeCoverOpen;

        /// <summary>
        /// Starts false, so the first reply only fires the setter when the input reads "1".
        /// </summary>
        private bool _DischargeCoverInput1 = false;
        /// <summary>
        /// 是否打开料桶出料盖或已将料桶取走
        /// </summary>
        public bool DischargeCoverInput1
        {
            get { return _DischargeCoverInput1; }
            set
            {
                if (_DischargeCoverInput1 != value)
                {
                    _DischargeCoverInput1 = value;
                    // Called only when the value actually changes, so the same value repeated on
                    // every poll triggers nothing. The other seven inputs behave the same way.
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }

        private bool _DischargeCoverInput2 = false;
        /// <summary>
        /// 是否打开料桶出料盖或已将料桶取走
        /// </summary>
        public bool DischargeCoverInput2
        {
            get { return _DischargeCoverInput2; }
            set
            {
                if (_DischargeCoverInput2 != value)
                {
                    _DischargeCoverInput2 = value;
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }

        private bool _DischargeCoverInput3 = false;
        /// <summary>
        /// 是否打开料桶出料盖或已将料桶取走
        /// </summary>
        public bool DischargeCoverInput3
        {
            get { return _DischargeCoverInput3; }
            set
            {
                if (_DischargeCoverInput3 != value)
                {
                    _DischargeCoverInput3 = value;
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }

        private bool _DischargeCoverInput4 = false;
        /// <summary>
        /// 是否打开料桶出料盖或已将料桶取走
        /// </summary>
        public bool DischargeCoverInput4
        {
            get { return _DischargeCoverInput4; }
            set
            {
                if (_DischargeCoverInput4 != value)
                {
                    _DischargeCoverInput4 = value;
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }

        private bool _DischargeCoverInput5 = false;
        /// <summary>
        /// 是否打开料桶出料盖或已将料桶取走
        /// </summary>
        public bool DischargeCoverInput5
        {
            get { return _DischargeCoverInput5; }
            set
            {
                if (_DischargeCoverInput5 != value)
                {
                    _DischargeCoverInput5 = value;
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }

        private bool _DischargeCoverInput6 = false;
        /// <summary>
        /// 是否打开料桶出料盖或已将料桶取走
        /// </summary>
        public bool DischargeCoverInput6
        {
            get { return _DischargeCoverInput6; }
            set
            {
                if (_DischargeCoverInput6 != value)
                {
                    _DischargeCoverInput6 = value;
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }

        private bool _DischargeCoverInput7 = false;
        /// <summary>
        /// 是否打开料桶出料盖或已将料桶取走
        /// </summary>
        public bool DischargeCoverInput7
        {
            get { return _DischargeCoverInput7; }
            set
            {
                if (_DischargeCoverInput7 != value)
                {
                    _DischargeCoverInput7 = value;
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }

        private bool _DischargeCoverInput8 = false;
        /// <summary>
        /// 是否打开料桶出料盖或已将料桶取走
        /// </summary>
        public bool DischargeCoverInput8
        {
            get { return _DischargeCoverInput8; }
            set
            {
                if (_DischargeCoverInput8 != value)
                {
                    _DischargeCoverInput8 = value;
                    BucketDischargeCoverOpenClose(value);
                }
            }
        }



        /// <summary>
        /// 小车桶出料盖是否打开或者已经将料桶取走
        /// </summary>
        /// <param name="isOpen"></param>
        private void BucketDischargeCoverOpenClose(bool isOpen)
        {
            // Any single input turning true marks the shared flag open; the eight inputs are not
            // tracked separately.
            if (isOpen) //是否打开料桶出料盖或已将料桶取走
            {
                DischargeCoverIsOpen = true;
            }
            else
            {
                // A falling input only acts while the flag is open, so a second input closing
                // after the first does nothing. Because the flag is shared, one input closing
                // clears it even if another input still reads "1".
                if (this.DischargeCoverIsOpen)
                {
                    arrLog.Clear();
                    arrLog.Add("出料盖锁关闭，准备上锁");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);

                    //质检开始计量不需要马上上锁，等完成确认时上锁
                    if (!CurrentWorkOrder.CurrentState.MaterialMetering)
                    {
                        //料桶计量由称重确认按钮上锁
                        WriteDischargeCoverClose();
                    }
                    // Cleared whether or not the lock was written. During a material metering,
                    // closing a cover therefore makes WeightConform refuse and makes the
                    // stable-time path wait until a cover reopens.
                    DischargeCoverIsOpen = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// 手工磅计量开始
        /// </summary>
        public override void MeteringStart()
        {
            try
            {
                // A metering is already running, so this request is refused.
                if (CurrentWorkOrder.CurrentState.SystemMetering)
                {

                    arrLog.Clear();
                    arrLog.Add(string.Format("手工磅正在计量，无法启动计量"));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);
                    return;
                }

                // The wait runs on a worker thread and base.MeteringStart() is called from
                // RunWorkerCompleted. This method therefore returns before metering has actually
                // started.
                using (BackgroundWorker backgroundWorkert = new BackgroundWorker())
                {
                    backgroundWorkert.DoWork += new DoWorkEventHandler((send, args) =>
                    {
                        try
                        {
                            // Example: if the next judged material is "M1" and the current one is
                            // "M1", the wait is skipped. "M2" against "M1", or an empty result,
                            // shows the alarm and waits until DischargeCoverIsOpen is false.
                            string strOldMaterialNo = GetMeterJudgeMaterialNo();
                            //自动生成条码使用下一次计量的工单物料，但上一次计量还未关闭料桶，等下一次的出料盖关闭后才能进行计量

                            //下一次计量判断的工单物料与本次计量工单物料不同
                            //含下一次计量判断工单为空，以及工单完成状态为空代表要超时完成或工序完成
                            if (string.IsNullOrWhiteSpace(strOldMaterialNo) || strOldMaterialNo != CurMeteringMaterialNo)
                            {
                                RealTimeValueMS.MachineAlarm.ShowErrorMassage = "手工磅有打开的出料盖，请关闭所有出料盖";

                                arrLog.Clear();
                                arrLog.Add(string.Format("批次计量开始，当前待计量原料与上一次计量原料不同，需先关闭料桶"));
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);
                                // Polls every 300 ms with no timeout. The flag goes false when a
                                // cover input falls or when a close write is acknowledged.
                                while (this.DischargeCoverIsOpen) //料桶出料盖是否打开或者已经将料桶取走
                                {
                                    Thread.Sleep(300);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Info);
                        }
                    });

                    backgroundWorkert.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                    {
                        // Clears the alarm text in every case, including when it was never set or
                        // when DoWork ended through a caught exception.
                        RealTimeValueMS.MachineAlarm.ShowErrorMassage = "";

                        base.MeteringStart();

                        backgroundWorkert.Dispose();
                    });

                    backgroundWorkert.RunWorkerAsync();
                }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                // Clears SystemMetering so that the guard at the top does not refuse the next
                // start. This only catches errors raised while the worker is being set up.
                CurrentWorkOrder.CurrentState.SystemMetering = false;
            }


        }

        /// <summary>
        /// 计量进行判断前操作
        /// </summary>
        protected override void MeterJudgePre()
        {
            try
            {
                // Follows the same wait-then-continue pattern as MeteringStart, but polls every
                // 500 ms and raises no alarm. MeterJudge runs after the covers close, or at once
                // when the next material matches.
                using (BackgroundWorker backgroundWorkert = new BackgroundWorker())
                {

                    backgroundWorkert.DoWork += new DoWorkEventHandler((send, args) =>
                    {
                        try
                        {
                            string strOldMaterialNo = GetMeterJudgeMaterialNo();
                            //自动生成条码使用下一次计量的物料，但上一次计量还未关闭料桶，等下一次的料桶关闭后才能进行计量
                            //下一次计量判断的工单物料与本次计量工单物料不同
                            if (string.IsNullOrWhiteSpace(strOldMaterialNo) || strOldMaterialNo != CurMeteringMaterialNo)
                            {

                                arrLog.Clear();
                                arrLog.Add(string.Format("称重上报完成，下一次计量原料与当前计量原料不同或者工单结束，需等待出料盖关闭"));
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);
                                while (this.DischargeCoverIsOpen) //料桶出料盖是否打开或者已经将料桶取走
                                {
                                    Thread.Sleep(500);
                                }
                            }
                            else//出料盖未关上，而下一次计量生成的自动条码（含工序完成、工单完成、超时完成）所对应的计量原料号不是全为空，且与当前计量原料相同
                            {
                                arrLog.Clear();
                                arrLog.Add(string.Format("称重上报完成，判断下一次计量原料与当前计量原料相同，不需要等待出料盖关闭"));
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);

                                // Returning only ends DoWork; RunWorkerCompleted still runs and
                                // calls MeterJudge.
                                return;
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Info);
                        }
                    });

                    backgroundWorkert.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                    {
                        arrLog.Clear();
                        arrLog.Add(string.Format("开始判断下一次的计量"));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);
                        // Reached in every case, including after a caught exception in DoWork, so
                        // the next judgement is never skipped.
                        MeterJudge();
                        backgroundWorkert.Dispose();
                    });

                    backgroundWorkert.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }


        /// <summary>
        /// 刷新当前的原材料信息
        /// </summary>
        protected override void UpdateWeighingMaterial()
        {
            try
            {
                base.UpdateWeighingMaterial();
                // Example: a BucketNo of "MT.3" becomes "3", which unlocks the output titled
                // DischargeCoverOutput3. If the remainder is not an integer, an exception is
                // thrown and logged, and no cover is unlocked.
                arrLog.Clear();
                arrLog.Add(string.Format("料桶 {0} 对应的料桶出料盖开锁", CurrentWorkOrder.CurrentState.BucketNo.Replace("MT.", "").Trim()));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);

                //料桶出料盖开锁
                WriteDischargeCoverOpen(Convert.ToInt32(CurrentWorkOrder.CurrentState.BucketNo.Replace("MT.", "").Trim()));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }


        /// <summary>
        /// Handshake flag. WriteDischargeCoverOpen clears it before writing, and
        /// fpDischargeCoverOpen_WriteMixedDataComplete sets it on a "0" reply. It starts true, and
        /// stays false after a lookup that finds no device.
        /// </summary>
        private bool isWriteDischargeCoverOpen = true;
        /// <summary>
        /// 料桶出料盖开锁
        /// </summary>
        /// <param name="BucketNO"></param>
        private void WriteDischargeCoverOpen(int BucketNO)
        {
            try
            {
                // Cleared before the write, so the wait below can only end after this point.
                isWriteDischargeCoverOpen = false;

                // The output device Title is "DischargeCoverOutput" plus the bucket number. If no
                // device matches, nothing is written and nothing is retried.
                Device device = this.gDischargeCoverOutput.listDevices.Where(p => p.Title == ("DischargeCoverOutput" + BucketNO.ToString())).FirstOrDefault();

                if (device == null)
                    return;
                // Writes "1" to this bucket's single output with command M1_8. The reply arrives
                // through fpDischargeCoverOpen_WriteMixedDataComplete.
                fpDischargeCoverOpen.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo,
                    DeviceService.CommandCode.M1_8, new string[,] { { device.IO_Address, "1" } });

                Task task = new Task(() =>
                {
                    // Makes up to 30 checks 100 ms apart (i = 0 to 29), about 3 s in total, and
                    // stops early once the acknowledgement sets the flag.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (this.isWriteDischargeCoverOpen)
                        {
                            break;
                        }
                        Thread.Sleep(100);
                    }
                });
                task.Start();
                // Wait() blocks the calling thread for the whole polling time, so each attempt
                // holds its thread for up to about 3 s.
                task.Wait();
                task.Dispose();

                // If no acknowledgement arrived in time, the write is retried on a worker thread.
                // That attempt repeats the same wait and may retry again, with no limit on
                // attempts, until a "0" reply comes.
                if (!this.isWriteDischargeCoverOpen)
                {
                    using (BackgroundWorker backgroundWorkert = new BackgroundWorker())
                    {
                        backgroundWorkert.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            //重复开锁
                            WriteDischargeCoverOpen(BucketNO);
                        });

                        backgroundWorkert.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                        {
                            backgroundWorkert.Dispose();
                        });

                        backgroundWorkert.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }

        /// <summary>
        /// 料桶出料盖开锁结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void fpDischargeCoverOpen_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Only the first entry of the reply is checked, and "0" counts as success. Any
                // other value leaves the flag false, so the writer's wait times out and retries.
                // An empty reply throws inside First() and is logged.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    this.isWriteDischargeCoverOpen = true;
                    arrLog.Clear();
                    arrLog.Add(string.Format("料桶出料盖开锁完成", ""));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }

        /// <summary>
        /// Same handshake as isWriteDischargeCoverOpen, but for close writes. Both
        /// WriteDischargeCoverClose overloads share fpDischargeCoverClose, so a reply to either one
        /// sets this flag.
        /// </summary>
        bool isWriteDischargeCoverClose = true;
        /// <summary>
        /// 写料桶出料盖关锁
        /// </summary>
        public override void WriteDischargeCoverClose()
        {
            try
            {
                // Cleared even when the group is missing or empty; in that case nothing is written
                // and the flag stays false.
                isWriteDischargeCoverClose = false;
                if (this.gDischargeCoverOutput != null && this.gDischargeCoverOutput.listDevices.Count > 0)
                {
                    var count = this.gDischargeCoverOutput.listDevices.Count;
                    // One row per output device, holding its address and "0", so every bucket's
                    // cover is locked in one write. Example: three devices give a 3 by 2 array.
                    string[,] write = new string[count, 2];
                    for (int i = 0; i < count; i++)
                    {
                        write[i, 0] = this.gDischargeCoverOutput.listDevices[i].IO_Address;
                        write[i, 1] = "0";
                    }

                    //单次写入不成功的时候多次重复写入
                    fpDischargeCoverClose.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo,
                        DeviceService.CommandCode.M1_8, write);

                    Task task = new Task(() =>
                    {
                        for (int i = 0; i * 100 < 3000; i++)
                        {
                            if (this.isWriteDischargeCoverClose)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                        }
                    });
                    task.Start();
                    task.Wait();
                    task.Dispose();

                    // Retries as WriteDischargeCoverOpen does: each attempt rewrites every output
                    // and blocks its worker for up to about 3 s.
                    if (!this.isWriteDischargeCoverClose)
                    {
                        using (BackgroundWorker backgroundWorkert = new BackgroundWorker())
                        {
                            backgroundWorkert.DoWork += new DoWorkEventHandler((send, args) =>
                            {
                                //重复关锁
                                WriteDischargeCoverClose();
                            });

                            backgroundWorkert.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                            {
                                backgroundWorkert.Dispose();
                            });

                            backgroundWorkert.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }

        /// <summary>
        /// 指定料桶出料盖关锁
        /// </summary>
        public void WriteDischargeCoverClose(string BucketNO)
        {
            try
            {
                // Locks one bucket's output with a single write and no wait or retry. A null group
                // throws and is logged; a missing device means nothing is written.
                Device device = this.gDischargeCoverOutput.listDevices.Where(p => p.Title == ("DischargeCoverOutput" + BucketNO.ToString())).FirstOrDefault();

                if (device != null)
                {
                    // The reply still goes to fpDischargeCoverClose_WriteMixedDataComplete. On "0"
                    // that handler also marks DischargeCoverIsOpen false, even though only this
                    // one cover was locked.
                    fpDischargeCoverClose.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo,
                        DeviceService.CommandCode.M1_8, new string[,] { { device.IO_Address, "0" } });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }

        /// <summary>
        /// 料桶出料盖关锁结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void fpDischargeCoverClose_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // A "0" reply ends the close wait and also clears DischargeCoverIsOpen. The waits
                // in MeteringStart and MeterJudgePre can therefore end on a lock acknowledgement
                // even when no cover input has changed.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    this.isWriteDischargeCoverClose = true;
                    DischargeCoverIsOpen = false;
                    arrLog.Clear();
                    arrLog.Add(string.Format("料桶出料盖关锁完成", ""));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug, StationName);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
            }
        }

        /// <summary>
        /// 重量稳定后倒计时完成事件
        /// </summary>
        /// <param name="StableTimesFlag"></param>
        private void stSignalTimes_StableTimesCompleted(object StableTimesFlag)
        {
            try
            {
                // On a true flag every cover output is locked, and WriteDischargeCoverClose blocks
                // this thread for up to about 3 s waiting for the reply.
                if ((bool)StableTimesFlag)
                {

                    WriteDischargeCoverClose();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// False until the first real-time reply has been processed. That reply triggers the
        /// one-time lock check in fpRealTimeValue_ReadMixedDataComplete.
        /// </summary>
        public bool isRealTimeValueFinish = false;
    }
}
