/*
 * Coordinates the hand-weighed ("outside") materials of an automatic batching order with a
 * separate manual scale, using queues and lists shared across the partial class. An order enters
 * qMSScaleSchedulingModels in one of two places: AddMSScaleSchedulingModelsIn when a bucket goes
 * in (batch-start mode), or AddMSScaleSchedulingModelsOut at bucket out (batch-complete mode).
 * MSScaleMetering then sends the queue head to the manual scale through events and leaves it
 * queued, and ManualScaleBatchChange, given a zero or negative value, dequeues that head, updates
 * the order state and starts the next one. AutoSacleBatchComplete handles bucket out when outside
 * weighing records are already waiting in listMSWorkOrderCompletionBarcodeModels, and otherwise
 * falls back to AddMSScaleSchedulingModelsOut. GetWeighingValue stores per-channel automatic
 * weights that MSScaleMetering later forwards.
 */
using AutoScale.BarcodePrint;
using AutoScale.Business.Common;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using AutoScale.Model.ManualPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using static AutoScale.Business.StationUI.OnLineManual.ManualScalePCMS;
using static Common.Log;
using WorkOrderModel = AutoScale.Model.ManualPC.WorkOrderModel;
using OnLineManualScaleType = CustomScale.Business.Common.SystemManage.SystemEnum.OnLineManualScaleTypeEnum;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScalePCMS.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScalePCMS : UserControl
    {
        /// <summary>
        /// Stores one channel's automatic weight on the scheduling entry at position indexScale of
        /// qScaleSchedulingModels. An index past the end is ignored without any log. A channel
        /// already present is overwritten in place. A new channel gets a FormulaModel with only
        /// ChannelNo, ChannelNo_Sort and WeighingValue set, so this method never sets its SetValue.
        /// </summary>
        private void GetWeighingValue(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            try
            {
                if (qScaleSchedulingModels.Count > indexScale)
                {
                    // The list is created on demand so the lookup and Add below never run on null.
                    if (qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels == null)
                    {
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new List<FormulaModel>();
                    }

                    var loadFirst = qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();

                    if (loadFirst != null)
                    {
                        // ForEach rather than updating loadFirst alone, so if the same ChannelNo
                        // appears more than once, every such row receives the new value.
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv =>
                        {
                            if (wv.ChannelNo == strChannelNo)
                                wv.WeighingValue = WeighingValue;
                        });

                    }
                    else
                    {
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add(new FormulaModel()
                        {
                            ChannelNo = strChannelNo,
                            ChannelNo_Sort = ChannelNo_Sort,
                            WeighingValue = WeighingValue
                        });
                    }
                }


            }
            catch (Exception ex)
            {
                // Errors are logged under LogType.ERP and not rethrown, so the caller cannot tell
                // whether the value was stored.
                global::Common.Log.GetIns().WriteErrorLog(ex, LogType.ERP);
            }
        }

        public void IsOutsideWeighing(ScaleSchedulingNotify scaleStart)
        {
            // Sets isOutsideWeighing from the configured OnLineManualScaleType and from whether
            // the order has outside materials. A setting up to VirtualManualScale, or an order
            // without outside materials, gives false. A setting from BatchCompleteMetering upwards
            // with outside materials gives true. A setting strictly between those two enum values
            // matches neither branch and leaves the field at its previous value. So does a setting
            // that Convert.ToInt32 cannot convert: the exception is only logged.
            try
            {
                if ((OnLineManualScaleType)Convert.ToInt32(Business.Common.SystemClass.SysteSetting.OnLineManualScaleType) <= OnLineManualScaleType.VirtualManualScale
                    || scaleStart.listOutsideFormulaModels == null || scaleStart.listOutsideFormulaModels.Count() == 0)
                {
                    isOutsideWeighing = false;
                }
                else if ((OnLineManualScaleType)Convert.ToInt32(Business.Common.SystemClass.SysteSetting.OnLineManualScaleType) >= OnLineManualScaleType.BatchCompleteMetering)
                {
                    if (scaleStart.listOutsideFormulaModels != null && scaleStart.listOutsideFormulaModels.Count() > 0)
                    {
                        isOutsideWeighing = true;
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, LogType.ERP);
            }
        }
        /// <summary>
        /// 自動模式手工料小磅處理
        /// </summary>
        /// <param name="scaleStart"></param>
        /// <param name="workOrderCompletionBarcodeModel"></param>
        public void AutoSacleBatchComplete(ScaleSchedulingNotify scaleStart, WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // Handles bucket out when the order has manual materials. If the order has an entry in
            // listMSWorkOrderCompletionBarcodeModels, the method merges that entry's positive
            // outside weights onto this batch, prints the barcode, writes the outside records,
            // updates the state and queue, and removes both that entry and the on-screen notify
            // entry. If no such entry exists, the batch is handed to AddMSScaleSchedulingModelsOut
            // to wait for the manual scale.
            try
            {
                //寫入連續投入記錄
                AddWeighingRecordMS(workOrderCompletionBarcodeModel, false);
                // Reset before either branch runs, so both the merge path and the fallback see
                // false; MSScaleMetering copies this flag into the WorkOrderModel it sends.
                scaleStart.IsManualFormula = false;

                if (listMSWorkOrderCompletionBarcodeModels != null && listMSWorkOrderCompletionBarcodeModels.Count > 0)
                {
                    // Matches on WorkOrderNo only and takes the lowest Batch. When several batches
                    // of one order are pending, the oldest is paired with this bucket, whatever
                    // this bucket's own Batch is.
                    var getWorkOrderCompletionBarcodeModel = listMSWorkOrderCompletionBarcodeModels.Where(w => w.WorkOrderNo == workOrderCompletionBarcodeModel.WorkOrderNo).OrderBy(o => o.Batch).FirstOrDefault();

                    if (getWorkOrderCompletionBarcodeModel != null)
                    {
                        // Replaced with a fresh list on every call, so outside records from an
                        // earlier call on the same model are dropped, not appended to.
                        workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();

                        foreach (var item in getWorkOrderCompletionBarcodeModel.listOutsideWeighingRecordModels)
                        {
                            // Only positive weights are carried over; zero or negative readings
                            // produce no record. Each copy takes this bucket's Batch, not the
                            // source entry's, and is marked IsError 0.
                            if (item.WeighingValue > 0)
                            {
                                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                                weighingRecordModel = new WeighingRecordModel();
                                weighingRecordModel.Batch = workOrderCompletionBarcodeModel.Batch;
                                weighingRecordModel.MaterialNo = item.MaterialNo;
                                weighingRecordModel.MaterialName = item.MaterialName;
                                weighingRecordModel.ChannelNo = item.ChannelNo;
                                weighingRecordModel.SetValue = item.SetValue;
                                weighingRecordModel.WeighingValue = item.WeighingValue;
                                weighingRecordModel.IsError = 0;
                                weighingRecordModel.ChannelNo_Sort = item.ChannelNo_Sort;
                                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(weighingRecordModel);
                            }

                        }

                        double weighingValue = 0;

                        // Label weight: the automatic and outside weights are each summed and
                        // multiplied by 1000. A null automatic list or an empty outside list
                        // counts as 0. Example: automatic 1.2 and 0.3 plus outside 0.05 gives 1200
                        // + 300 + 50 = 1550.
                        weighingValue = (double)(workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000) + (double)(workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.WeighingValue) * 1000 : 0);

                        // With no printer no label is produced, but the records, state and lists
                        // below are still processed.
                        if (barcodePrinter != null)
                        {
                            // AlarmType 0 prints only the normal barcode. Any other value prints
                            // the normal barcode and then an error barcode. In both cases the
                            // batch printed is scaleStart.CurrentBatch.
                            if (workOrderCompletionBarcodeModel.AlarmType == 0)
                            {
                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleStart.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, weighingValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                            }
                            else
                            {
                                //條碼列印
                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleStart.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, weighingValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                ///錯誤列印
                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                            }
                        }

                        arrLog.Clear();
                        arrLog.Add($"工单【{workOrderCompletionBarcodeModel.WorkOrderNo} - {workOrderCompletionBarcodeModel.Batch}】出桶，有手工料，微磅计量完成后，条码列印完成");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);

                        //重置投入記錄
                        if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null) workOrderCompletionBarcodeModel.listWeighingRecordModels.Clear();
                        workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                        AddWeighingRecordMS(workOrderCompletionBarcodeModel, true);

                        arrLog.Clear();
                        arrLog.Add($"工单【{workOrderCompletionBarcodeModel.WorkOrderNo} - {workOrderCompletionBarcodeModel.Batch}】出桶，有手工料，微磅计量完成后，插入桶外料称量记录");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);

                        // Only on the order's last batch (CurrentBatch equals Batch) is the state
                        // set: 3 when isComplete, otherwise 1. The returned value is not checked.
                        if (scaleStart.Batch == scaleStart.CurrentBatch)
                        {
                            //更新工單狀態
                            var ret = b_WorkOrder.UpdateWorkOrderState(scaleStart.WorkOrderNo, scaleStart.isComplete ? 3 : 1);
                        }

                        arrLog.Clear();
                        arrLog.Add($"工单【{workOrderCompletionBarcodeModel.WorkOrderNo} - {workOrderCompletionBarcodeModel.Batch}】出桶，有手工料，微磅计量完成后，更新工单状态");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);

                        if (scaleStart.Batch == scaleStart.CurrentBatch)
                        {
                            //更新工單排程
                            b_WorkOrder.UpdateWorkOrderState(scaleStart.WorkOrderNo, scaleStart.isComplete ? 3 : 1);
                        }
                        arrLog.Clear();
                        arrLog.Add($"工单【{workOrderCompletionBarcodeModel.WorkOrderNo} - {workOrderCompletionBarcodeModel.Batch}】出桶，有手工料，微磅计量完成后，更新工单排程");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);

                        UpdateQueue();

                        //移除工單完工列表
                        listMSWorkOrderCompletionBarcodeModels.Remove(getWorkOrderCompletionBarcodeModel);

                        // The notify entry is matched on order number and scaleStart.CurrentBatch,
                        // so it must have been registered with that same batch value to be
                        // removed.
                        var wo = AutoScale.Business.Common.SystemClass.RealTimeValueMS.listMSWorkOrderNotifys.Where(w => w.WorkOrderNo == scaleStart.WorkOrderNo && w.Batch == scaleStart.CurrentBatch).FirstOrDefault();

                        AutoScale.Business.Common.SystemClass.RealTimeValueMS.listMSWorkOrderNotifys.Remove(wo);

                        arrLog.Clear();
                        arrLog.Add($"工单【{workOrderCompletionBarcodeModel.WorkOrderNo} - {workOrderCompletionBarcodeModel.Batch}】出桶，有手工料，微磅计量完成后，移除前台界面列表");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);
                    }
                    else
                        AddMSScaleSchedulingModelsOut(workOrderCompletionBarcodeModel, scaleStart);
                }
                else
                    AddMSScaleSchedulingModelsOut(workOrderCompletionBarcodeModel, scaleStart);
            }
            catch (Exception ex)
            {
                // An exception is logged and swallowed, so a failure part way through leaves the
                // later steps (state update, list removals) undone.
                global::Common.Log.GetIns().WriteErrorLog(ex, LogType.ERP);
            }
        }
        /// <summary>
        /// 进桶时开始新增手工磅称重队列
        /// </summary>
        public void AddMSScaleSchedulingModelsIn()
        {
            // Acts only in BatchStartMetering mode. The last entry of qScaleSchedulingModels is
            // queued for the manual scale if it has outside materials. If qScaleSchedulingModels
            // is empty, ElementAt(-1) throws ArgumentOutOfRangeException, which is caught and
            // logged.
            try
            {
                if ((OnLineManualScaleType)Convert.ToInt32(Business.Common.SystemClass.SysteSetting.OnLineManualScaleType) == OnLineManualScaleType.BatchStartMetering)
                {
                    ScaleSchedulingNotify msScaleStart = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count() - 1);

                    if (msScaleStart.listOutsideFormulaModels != null && msScaleStart.listOutsideFormulaModels.Count > 0)
                    {
                        arrLog.Clear();
                        arrLog.Add(string.Format("工单【{0}】进桶，开始添加手工磅计量队列", msScaleStart.WorkOrderNo));
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);
                        qMSScaleSchedulingModels.Enqueue(msScaleStart);
                        // Calling MSScaleMetering after every enqueue does not disturb an order
                        // already on the manual scale: it reads only the queue head and skips a
                        // head whose materials are already Metering.
                        MSScaleMetering();
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, LogType.ERP);
            }
        }
        /// <summary>
        /// 小磅出桶时当前工单有手工磅
        /// </summary>
        /// <param name="workOrderCompletionBarcodeModel"></param>
        /// <param name="scaleStart"></param>
        public void AddMSScaleSchedulingModelsOut(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel, ScaleSchedulingNotify scaleStart)
        {
            // Stores the bucket-out completion data in listWorkOrderCompletionBarcodeModels and
            // adds an MSWorkOrderNotify for it to RealTimeValueMS.listWorkOrderNotifys.
            // ManualScaleBatchChange later removes the order's earliest-batch completion entry
            // from that list.
            try
            {
                listWorkOrderCompletionBarcodeModels.Add(workOrderCompletionBarcodeModel);
                AutoScale.Business.Common.SystemClass.RealTimeValueMS.listWorkOrderNotifys.Add(new AutoScale.Business.PropertyUI.MSWorkOrderNotify()
                {
                    WorkOrderNo = workOrderCompletionBarcodeModel.WorkOrderNo,
                    Batch = workOrderCompletionBarcodeModel.Batch

                });

                arrLog.Clear();
                arrLog.Add($"工单【{workOrderCompletionBarcodeModel.WorkOrderNo}】出桶，有手工料，微磅计量完成后，当前工单无对应手工磅完工列表");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);

                //判斷是否為批次完成計量扣重
                if ((OnLineManualScaleType)Convert.ToInt32(Business.Common.SystemClass.SysteSetting.OnLineManualScaleType) == OnLineManualScaleType.BatchCompleteMetering)
                {
                    // In BatchCompleteMetering mode the order is queued only when its scheduling
                    // entry has isWeighing set and has outside materials. In other modes,
                    // including BatchStartMetering, where queuing happens at bucket in, nothing is
                    // enqueued here. The final log line is written in every case.
                    if (scaleStart.isWeighing)
                    {
                        if (scaleStart.listOutsideFormulaModels != null && scaleStart.listOutsideFormulaModels.Count > 0)
                        {
                            arrLog.Clear();
                            arrLog.Add(string.Format("工单【{0}】出桶，开始添加手工磅计量队列", scaleStart.WorkOrderNo));
                            global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);
                            qMSScaleSchedulingModels.Enqueue(scaleStart);
                            MSScaleMetering();
                        }
                    }
                }
                arrLog.Clear();
                arrLog.Add($"工单【{workOrderCompletionBarcodeModel.WorkOrderNo}】出桶，有手工料，微磅计量完成后，手工磅计量队列添加数据");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, LogType.ERP);
            }
        }
        /// <summary>
        /// 手工磅称重
        /// </summary>
        private void MSScaleMetering()
        {
            // Sends the head of qMSScaleSchedulingModels to the manual scale without dequeuing it;
            // ManualScaleBatchChange dequeues it later. It proceeds only if three things hold: the
            // head has outside materials, none of them is already Metering, and
            // ManualScalePCMS.CurrentWorkOrder.CurrentState.SystemMetering is false. Otherwise it
            // only logs.
            try
            {
                // A null or empty queue does nothing and writes no log.
                if (qMSScaleSchedulingModels != null && qMSScaleSchedulingModels.Count > 0)
                {
                    //取出队列第一条工单的操作
                    ScaleSchedulingNotify scaleStart = qMSScaleSchedulingModels.ElementAt(0);

                    //寻找队列中是否有工单正在计量
                    if (scaleStart.listOutsideFormulaModels != null &&
                        scaleStart.listOutsideFormulaModels.Count > 0 &&
                        scaleStart.listOutsideFormulaModels.OrderBy(ob => ob.MaterialNo).Where(w => w.MaterialMeteringState == MaterialMeteringStateEnum.Metering).Count() == 0 &&
                        !ManualScalePCMS.CurrentWorkOrder.CurrentState.SystemMetering)
                    {
                        //把料状态改成正在计量
                        scaleStart.listOutsideFormulaModels.ForEach(w =>
                        {
                            // Marking every outside material Metering is what stops a later call
                            // from resending this same head while the manual scale works on it.
                            w.MaterialMeteringState = MaterialMeteringStateEnum.Metering;

                        });
                        arrLog.Clear();
                        arrLog.Add($"通知手工磅开始计量");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);


                        // Builds the model sent to the manual scale: the order header plus two
                        // detail lists. listFormulaDetails holds the hand-weighed materials
                        // (IsAutoMeasuring false, no weight set). AutolistFormulaDetails holds the
                        // automatic channels with a positive SetValue, together with their
                        // recorded WeighingValue (IsAutoMeasuring true).
                        WorkOrderModel workOrderModel = new WorkOrderModel();
                        workOrderModel.WorkOrderNo = scaleStart.WorkOrderNo;
                        workOrderModel.FormulaNo = scaleStart.FormulaNo;
                        workOrderModel.FormulaName = scaleStart.FormulaName;
                        workOrderModel.Batch = scaleStart.Batch;
                        workOrderModel.CurrentBatch = scaleStart.CurrentBatch;
                        workOrderModel.IsManualFormula = scaleStart.IsManualFormula;
                        workOrderModel.listFormulaDetails.Clear();

                        foreach (var item in scaleStart.listOutsideFormulaModels)
                        {
                            FormulaDetail formulaDetail = new FormulaDetail();

                            formulaDetail.WorkOrderNo = scaleStart.WorkOrderNo;
                            // Each detail takes FormulaNo from scaleStart.ProductNo, while the
                            // header above takes it from scaleStart.FormulaNo.
                            formulaDetail.FormulaNo = scaleStart.ProductNo;
                            formulaDetail.FormulaName = scaleStart.FormulaName;
                            formulaDetail.Batch = scaleStart.Batch;
                            formulaDetail.CurrentBatch = scaleStart.CurrentBatch;
                            formulaDetail.MaterialNO = item.MaterialNo;
                            formulaDetail.MaterialName = item.MaterialName;
                            formulaDetail.BucketNO = item.ChannelNo;
                            formulaDetail.SetValue = item.SetValue;
                            formulaDetail.OverproofUp = item.OverproofUp;
                            formulaDetail.OverproofDown = item.OverproofDown;
                            // StartBatch comes from the material's own CurrentBatch, not from the
                            // order's.
                            formulaDetail.StartBatch = item.CurrentBatch;
                            formulaDetail.Tolerance = item.Tolerance;
                            formulaDetail.IsAutoMeasuring = false;
                            workOrderModel.listFormulaDetails.Add(formulaDetail);
                        }

                        // listFormulaModels is only created on demand in GetWeighingValue, so an
                        // order that never had a channel value recorded adds no automatic lines.
                        foreach (var item in scaleStart.listFormulaModels ?? new List<FormulaModel>())
                        {
                            // Channels with SetValue 0 or less are left out of the automatic list.
                            if (item.SetValue > 0)
                            {
                                FormulaDetail formulaDetail = new FormulaDetail();

                                formulaDetail.WorkOrderNo = scaleStart.WorkOrderNo;
                                formulaDetail.FormulaNo = scaleStart.ProductNo;
                                formulaDetail.FormulaName = scaleStart.FormulaName;
                                formulaDetail.Batch = scaleStart.Batch;
                                formulaDetail.CurrentBatch = scaleStart.CurrentBatch;
                                formulaDetail.MaterialNO = item.MaterialNo;
                                formulaDetail.MaterialName = item.MaterialName;
                                formulaDetail.BucketNO = item.ChannelNo;
                                formulaDetail.SetValue = item.SetValue;
                                formulaDetail.WeighingValue = item.WeighingValue;
                                formulaDetail.OverproofUp = item.OverproofUp;
                                formulaDetail.OverproofDown = item.OverproofDown;
                                formulaDetail.StartBatch = item.CurrentBatch;
                                formulaDetail.Tolerance = item.Tolerance;
                                formulaDetail.IsAutoMeasuring = true;
                                workOrderModel.AutolistFormulaDetails.Add(formulaDetail);
                            }
                        }

                        // Raised synchronously on the calling thread, so its handlers finish with
                        // the model before the start event below is raised.
                        MSGetWorkOrderDetailEvent?.Invoke(workOrderModel);

                        // MSStartWeighingEvent is raised on a BackgroundWorker thread-pool thread.
                        // The caller is not blocked, and the event's handlers run off the UI
                        // thread, so they must marshal any access to WPF controls themselves.
                        using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                        {
                            bw.DoWork += (send, args) =>
                            {
                                MSStartWeighingEvent?.Invoke();

                                arrLog.Clear();
                                arrLog.Add($"通知手工磅计量执行开始");
                                global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);
                            };

                            bw.RunWorkerCompleted += (send, args) => {
                                bw.Dispose();
                            };

                            bw.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        arrLog.Clear();
                        arrLog.Add($"磅秤称量项为空或手工磅正在称量料");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, LogType.ERP);
            }
        }

        /// <summary>
        /// Positive values are ignored. A zero or negative value finishes the manual-scale job at
        /// the queue head. The order's earliest-batch completion entry is dropped from
        /// listWorkOrderCompletionBarcodeModels, the order is set to state 3 if this was its last
        /// batch, and the next queued order is sent to the manual scale. Unlike the other methods
        /// here, exceptions are rethrown to the caller.
        /// </summary>
        public void ManualScaleBatchChange(int Value)
        {
            try
            {


                if (Value > 0)
                {
                }
                else if (qMSScaleSchedulingModels != null && qMSScaleSchedulingModels.Count > 0)
                {
                    // A zero or negative value with an empty queue does nothing. The
                    // item taken off is the one MSScaleMetering last sent, because metering always
                    // reads the head of the queue.
                    var msScaleStart = qMSScaleSchedulingModels.Dequeue();
                    // A blank WorkOrderNo skips the list and state updates, but the entry is still
                    // consumed and the next order still starts.
                    if (!string.IsNullOrWhiteSpace(msScaleStart.WorkOrderNo))
                    {
                        //移除工單完工列表
                        if (listWorkOrderCompletionBarcodeModels != null && listWorkOrderCompletionBarcodeModels.Count > 0)
                        {
                            var getWorkOrderCompletionBarcodeModel = listWorkOrderCompletionBarcodeModels.Where(w => w.WorkOrderNo == msScaleStart.WorkOrderNo).OrderBy(o => o.Batch).FirstOrDefault();

                            if (getWorkOrderCompletionBarcodeModel != null)
                            {
                                listWorkOrderCompletionBarcodeModels.Remove(getWorkOrderCompletionBarcodeModel);
                            }
                        }


                        arrLog.Clear();
                        arrLog.Add($"工单【{msScaleStart.WorkOrderNo}】手工磅计量完成，更新工单状态");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);

                        // Here the state is always 3 on the last batch, without checking
                        // isComplete as the bucket-out path does.
                        if (msScaleStart.CurrentBatch == msScaleStart.Batch)
                            //更新工單狀態
                            b_WorkOrder.UpdateWorkOrderState(msScaleStart.WorkOrderNo, 3);

                    }
                    else
                    {
                        arrLog.Clear();
                        arrLog.Add($"手工磅批次计量结束后,计量项工单号=null");
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, LogType.Station, MSStationName);
                    }

                    // The dequeue above makes the next order the head, so this call sends it, as
                    // long as the automatic system is not metering at that moment.
                    if (qMSScaleSchedulingModels != null && qMSScaleSchedulingModels.Count > 0)
                    {
                        //開始新增手工磅計量
                        MSScaleMetering();
                    }

                    // UpdateQueue runs whether or not another order was started.
                    UpdateQueue();

                }
            }
            catch (Exception)
            {

                // The exception reaches the caller unchanged; nothing is logged here, unlike the
                // other methods.
                throw;
            }
        }
    }
}
