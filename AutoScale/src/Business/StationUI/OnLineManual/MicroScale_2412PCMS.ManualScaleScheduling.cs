/*
 * Drives the manual (outside-bucket) scale of this station alongside the automatic bucket
 * weighing. Depending on the configured OnLineManualScaleType, bucket entry or bucket exit puts a
 * ScaleSchedulingNotify on qMSScaleSchedulingModels. MSScaleMetering then starts manual weighing
 * for the head of that queue, and MSScaleBatchComplete dequeues it when the scale reports its
 * results. A batch with outside material is finished by whichever side arrives second: bucket exit
 * looks for a stored manual result, and manual completion looks for a parked bucket-exit
 * completion in listWorkOrderCompletionBarcodeModels. The side that finds its partner combines the
 * weights, prints the barcode, rewrites the weighing records, updates the work order state on the
 * final batch and removes the paired entry. All methods share the arrLog buffer, the queues and
 * lists and the RealTimeValueMS display data, and each one catches and logs its own exceptions
 * instead of throwing.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using AutoScale.Model.ManualPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Common;
using AutoScale.BarcodePrint;
using WorkOrderModel = AutoScale.Model.ManualPC.WorkOrderModel;
using OnLineManualScaleType = CustomScale.Business.Common.SystemManage.SystemEnum.OnLineManualScaleTypeEnum;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScale2412.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale_2412PCMS : UserControl
    {
        #region 获取重量值
        /// <summary>
        /// 获取重量值
        /// </summary>
        /// <param name="ChannelNo_Sort">桶序</param>
        /// <param name="indexScale">工单索引下标</param>
        /// <param name="strChannelNo">料通道号</param>
        /// <param name="WeighingValue">实际称量重量</param>
        private void GetWeighingValue(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            // Stores one channel's measured weight in the formula list of the scheduling entry at
            // position indexScale. An index at or past the entry count is ignored without logging,
            // and exceptions are only written to the error log, so callers get no signal of
            // failure.
            try
            {
                if (qScaleSchedulingModels.Count > indexScale)
                {
                    if (qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels == null)
                    {
                        // A missing list is created on the shared entry itself so that the lookup
                        // and the Add below can run.
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new List<FormulaModel>();
                    }

                    // This lookup only chooses between update and append. The ForEach then
                    // overwrites every entry with that channel, so if a channel appears twice,
                    // both rows receive the same value.
                    var schedulingModels = qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();
                    if (schedulingModels != null)
                    {
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv =>
                        {
                            if (wv.ChannelNo == strChannelNo)
                                wv.WeighingValue = WeighingValue;
                        });
                    }
                    else
                    {
                        // The first reading for a channel appends a row carrying only channel,
                        // sort order and weight, with all other fields left at their defaults. For
                        // example, channel "A3" with no row yet gets a new row whose WeighingValue
                        // is the value passed in.
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add(new FormulaModel()
                        {
                            ChannelNo = strChannelNo,
                            ChannelNo_Sort = ChannelNo_Sort,
                            WeighingValue = WeighingValue,
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Send);
            }
        }
        #endregion

        #region 操作前，判断是否有桶外料准备称量
        /// <summary>
        /// 操作前，判断是否有桶外料准备称量
        /// </summary>
        /// <param name="scaleStart"></param>
        public void IsOutsideWeighing(ScaleSchedulingNotify scaleStart)
        {
            // Sets the shared isOutsideWeighing flag from the configured manual scale type and
            // from whether the notify carries outside-bucket materials.
            try
            {
                if (Convert.ToInt32(SysteSetting.OnLineManualScaleType) <= (int)OnLineManualScaleType.VirtualManualScale || scaleStart.listOutsideFormulaModels == null || scaleStart.listOutsideFormulaModels.Count == 0)
                {
                    isOutsideWeighing = false;
                }
                else if (Convert.ToInt32(SysteSetting.OnLineManualScaleType) >= (int)OnLineManualScaleType.BatchCompleteMetering && scaleStart.listOutsideFormulaModels != null && scaleStart.listOutsideFormulaModels.Count > 0)
                {
                    // The flag becomes true only at or above BatchCompleteMetering with at least
                    // one outside item. A type strictly between VirtualManualScale and
                    // BatchCompleteMetering, with a non-empty list, matches neither branch, so the
                    // flag keeps its previous value.
                    isOutsideWeighing = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Send);
            }
        }
        #endregion

        #region 触发批次完成
        /// <summary>
        /// 触发批次完成
        /// </summary>
        /// <param name="scaleStart"></param>
        public void AutoSacleBatchComplete(ScaleSchedulingNotify scaleStart, WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // Runs at bucket exit. It writes the in-bucket records, then checks whether manual
            // weighing has already left a result for this work order. If it has, the batch is
            // merged and finished here; otherwise the completion is handed to
            // AddMSScaleSchedulingModelsOut to wait for MSScaleBatchComplete.
            try
            {
                #region 插入称量记录

                // With flag false this insertion runs before the match is known, so in-bucket
                // records are stored on both branches.
                AddWeighingRecordMS(workOrderCompletionBarcodeModel, false);

                #region 判断是否有桶外料称重对应的批次完工数据
                if (listMSWorkOrderCompletionBarcodeModels != null && listMSWorkOrderCompletionBarcodeModels.Count > 0)
                {
                    // Takes the lowest-batch pending manual result of the same work order, so
                    // pending batches are consumed oldest first; the batch is not compared with
                    // the current one.
                    var model = listMSWorkOrderCompletionBarcodeModels.Where(w => w.WorkOrderNo == workOrderCompletionBarcodeModel.WorkOrderNo).OrderBy(o => o.Batch).FirstOrDefault();
                    if (model != null)
                    {
                        #region 添加桶外料称量记录
                        // Replaces any outside list on the completion model. Only items weighing
                        // above zero are copied, and each is relabelled with the completion
                        // model's Batch, not the batch stored in the manual result.
                        workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                        foreach (var wr in model.listOutsideWeighingRecordModels)
                        {
                            if (wr.WeighingValue > 0)
                            {
                                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                                weighingRecordModel = new WeighingRecordModel()
                                {
                                    Batch = workOrderCompletionBarcodeModel.Batch,
                                    MaterialNo = wr.MaterialNo,
                                    MaterialName = wr.MaterialName,
                                    ChannelNo = wr.ChannelNo,
                                    SetValue = wr.SetValue,
                                    WeighingValue = wr.WeighingValue,
                                    IsError = 0,
                                    ChannelNo_Sort = wr.ChannelNo_Sort
                                };
                                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(weighingRecordModel);

                            }
                        }
                        #endregion

                        #region 打印条码
                        double myWeighValue = 0;
                        // Sums the in-bucket and outside weights and multiplies each by 1000
                        // before converting to double. For example, in-bucket 1.2 and outside 0.35
                        // give 1200 + 350 = 1550; a null in-bucket list counts as 0.
                        myWeighValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue)) * 1000) + (double)((workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.WeighingValue) : 0) * 1000);
                        // With no printer set, printing is skipped, but the log line and all later
                        // completion steps still run.
                        if (barcodePrinter != null)
                        {
                            if (workOrderCompletionBarcodeModel.AlarmType == 0)
                            {
                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleStart.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, myWeighValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                            }
                            else
                            {
                                // A nonzero AlarmType prints the normal barcode and then an extra
                                // error barcode. Both paths print scaleStart.CurrentBatch as the
                                // batch.
                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleStart.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, myWeighValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                            }

                        }
                        // arrLog is one shared buffer, so it is cleared before each message;
                        // without the Clear, earlier lines would be written again with the next
                        // message.
                        arrLog.Clear();
                        arrLog.Add(string.Format("工单【{0} - {1}】出桶，有手工料，微磅计量完成后，条码列印完成", workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                        #endregion

                        #region 插入微磅称量记录
                        if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null) workOrderCompletionBarcodeModel.listWeighingRecordModels.Clear();
                        // The in-bucket records were already stored by the first call. The list is
                        // therefore emptied and replaced, so the second call, with flag true,
                        // receives the model with only the outside list filled.
                        workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                        AddWeighingRecordMS(workOrderCompletionBarcodeModel, true);
                        arrLog.Clear();
                        arrLog.Add(string.Format("工单【{0} - {1}】出桶，有手工料，微磅计量完成后，插入桶外料称量记录", workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);

                        // State is changed only on the final batch, when Batch equals
                        // CurrentBatch: 3 when isComplete is true, otherwise 1. For example, Batch
                        // 5 with CurrentBatch 5 and isComplete true sets 3, while CurrentBatch 4
                        // leaves the state alone. The returned value is not used.
                        if (scaleStart.Batch == scaleStart.CurrentBatch)
                        {
                            var state = b_WorkOrder.UpdateWorkOrderState(scaleStart.WorkOrderNo, scaleStart.isComplete == true ? 3 : 1);
                        }
                        arrLog.Clear();
                        arrLog.Add(string.Format("工单【{0} - {1}】出桶，有手工料，微磅计量完成后，更新工单状态", workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);

                        #region 更新工单状态
                        if (scaleStart.Batch == scaleStart.CurrentBatch)
                        {
                            // Same condition and call as above, issued again before the
                            // schedule-update log line.
                            b_WorkOrder.UpdateWorkOrderState(scaleStart.WorkOrderNo, scaleStart.isComplete == true ? 3 : 1);
                        }
                        arrLog.Clear();
                        arrLog.Add(string.Format("工单【{0} - {1}】出桶，有手工料，微磅计量完成后，更新工单排程", workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                        #endregion

                        #region 移除工单排程队列数据
                        // UpdateQueue runs before the matched manual result is removed from the
                        // list.
                        UpdateQueue();
                        // Removal by reference drops exactly the entry found above; other batches
                        // of the same work order stay pending.
                        listMSWorkOrderCompletionBarcodeModels.Remove(model);
                        //移除当前批次已计量开始的数据
                        var curWorkOrderNotify = RealTimeValueMS.listMSWorkOrderNotifys.Where(w => w.WorkOrderNo == scaleStart.WorkOrderNo && w.Batch == scaleStart.CurrentBatch).FirstOrDefault();
                        // The notify is matched on work order and CurrentBatch; when none matches,
                        // null is passed to Remove.
                        RealTimeValueMS.listMSWorkOrderNotifys.Remove(curWorkOrderNotify);
                        arrLog.Clear();
                        arrLog.Add(string.Format("工单【{0} - {1}】出桶，有手工料，微磅计量完成后，移除前台界面列表", workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                        #endregion
                        #endregion
                    }
                    else
                    {
                        // A matching manual result was not found, so the completion is parked to
                        // wait for manual weighing.
                        AddMSScaleSchedulingModelsOut(workOrderCompletionBarcodeModel, scaleStart);
                    }
                }
                else
                {
                    // The pending manual list is null or empty, so the completion takes the same
                    // waiting path.
                    AddMSScaleSchedulingModelsOut(workOrderCompletionBarcodeModel, scaleStart);
                }
                #endregion
                #endregion

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Send);
            }
        }
        #endregion

        #region 桶外料称量的工单排程队列---进桶---开始称量
        /// <summary>
        /// 桶外料称量的工单排程队列---进桶---开始称量
        /// </summary>
        public void AddMSScaleSchedulingModelsIn()
        {
            // Entry-time hook that acts only in BatchStartMetering mode. When the newest
            // scheduling entry has outside-bucket materials, it is put on the manual queue and
            // metering is attempted at once.
            try
            {
                //判断进桶时，添加手工磅模式的工单排程队列，//根据当前工单的桶外料列表中的材料通道号对应bucketNO,进桶时将配方模式的工单排序的信息拷贝至队列最后一笔里
                if (Convert.ToInt32(SysteSetting.OnLineManualScaleType) == (int)OnLineManualScaleType.BatchStartMetering)
                {
                    // Assumes the entry for the bucket just entered is the last element. An empty
                    // collection makes ElementAt throw, and the catch logs it.
                    var msScaleStart = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
                    if (msScaleStart.listOutsideFormulaModels != null && msScaleStart.listOutsideFormulaModels.Count > 0)
                    {
                        arrLog.Clear();
                        arrLog.Add(string.Format("工单【{0}】进桶，开始添加手工磅计量队列", msScaleStart.WorkOrderNo));
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);

                        // The same object now sits in both collections, so state set later by
                        // MSScaleMetering is also visible through qScaleSchedulingModels.
                        qMSScaleSchedulingModels.Enqueue(msScaleStart);
                        // MSScaleMetering starts only the head and only when idle, so an item
                        // enqueued behind a running one simply waits.
                        MSScaleMetering();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Send);
            }
        }
        #endregion

        #region 手工磅工单排程队列---出桶
        /// <summary>
        /// 手工磅工单排程队列---出桶---添加数据
        /// </summary>
        public void AddMSScaleSchedulingModelsOut(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel, ScaleSchedulingNotify scaleStart)
        {
            // Parks a bucket-exit completion in listWorkOrderCompletionBarcodeModels, which
            // MSScaleBatchComplete searches when manual weighing ends, and adds a display notify
            // for it. In BatchCompleteMetering mode, this is also where weighing of outside
            // materials is started.
            try
            {
                #region 将完工的工单对应批次号插入微磅等待计量列表
                // Appending lets several batches of one work order wait; MSScaleBatchComplete
                // pairs the lowest batch first.
                listWorkOrderCompletionBarcodeModels.Add(workOrderCompletionBarcodeModel);//添加数据
                RealTimeValueMS.listWorkOrderNotifys.Add(new MSWorkOrderNotify()
                {
                    WorkOrderNo = workOrderCompletionBarcodeModel.WorkOrderNo,
                    Batch = workOrderCompletionBarcodeModel.Batch
                });
                #endregion

                #region 判断桶外料是否进行了称量
                arrLog.Clear();
                arrLog.Add(string.Format("工单【{0}】出桶，有手工料，微磅计量完成后，当前工单无对应手工磅完工列表", workOrderCompletionBarcodeModel.WorkOrderNo));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);

                //当为批次完成计量时，出桶后判断有桶外料时，直接开始进行计量
                if (Convert.ToInt32(SysteSetting.OnLineManualScaleType) == (int)OnLineManualScaleType.BatchCompleteMetering)
                {
                    // Besides a non-empty outside list, the notify must have isWeighing set;
                    // otherwise this method parks the completion without queuing any manual
                    // weighing for it.
                    if (scaleStart.isWeighing)
                    {
                        if (scaleStart.listOutsideFormulaModels != null && scaleStart.listOutsideFormulaModels.Count > 0)
                        {
                            arrLog.Clear();
                            arrLog.Add(string.Format("工单【{0}】出桶，开始添加手工磅计量队列", scaleStart.WorkOrderNo));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);

                            qMSScaleSchedulingModels.Enqueue(scaleStart);
                            MSScaleMetering();
                        }
                    }
                }
                #endregion
                // This line is logged on every call, whether or not anything was queued.
                arrLog.Clear();
                arrLog.Add(string.Format("工单【{0}】出桶，有手工料，微磅计量完成后，手工磅计量队列添加数据", workOrderCompletionBarcodeModel.WorkOrderNo));
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Send);
            }
        }
        #endregion

        #region 队列控制 开始手工磅正式称重
        /// <summary>
        /// 开始手工磅正式称重
        /// </summary>
        private void MSScaleMetering()
        {
            // Starts manual weighing for the head of qMSScaleSchedulingModels without dequeuing
            // it. The head stays until MSScaleBatchComplete dequeues it, so items are weighed one
            // at a time in queue order.
            try
            {
                if (qMSScaleSchedulingModels != null && qMSScaleSchedulingModels.Count > 0)
                {
                    ScaleSchedulingNotify msScaleStart = qMSScaleSchedulingModels.ElementAt(0);

                    // Starts only if the head has outside materials, none of them is already in
                    // the 等待ReCall参数 state, and ManualScalePCMS reports no system metering
                    // running. The ordering by MaterialNo does not change the count.
                    if (msScaleStart.listOutsideFormulaModels != null && msScaleStart.listOutsideFormulaModels.Count > 0 && msScaleStart.listOutsideFormulaModels.OrderBy(ob => ob.MaterialNo).Where(w => w.MaterialMeteringState == MaterialMeteringStateEnum.等待ReCall参数).Count() == 0 && !ManualScalePCMS.CurrentWorkOrder.CurrentState.SystemMetering)
                    {
                        // Marking every item makes the check above fail for this head on later
                        // calls, so repeated calls cannot start the same entry twice.
                        msScaleStart.listOutsideFormulaModels.ForEach(w => w.MaterialMeteringState = MaterialMeteringStateEnum.等待ReCall参数);
                        arrLog.Clear();
                        arrLog.Add("通知手工磅开始计量");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);

                        // Builds the request for the manual scale: a header from the notify and
                        // one FormulaDetail per outside item.
                        WorkOrderModel wom = new WorkOrderModel();
                        wom.WorkOrderNo = msScaleStart.WorkOrderNo;
                        wom.FormulaNo = msScaleStart.FormulaNo;
                        wom.FormulaName = msScaleStart.FormulaName;
                        wom.Batch = msScaleStart.Batch;
                        wom.CurrentBatch = msScaleStart.CurrentBatch;
                        wom.listFormulaDetails.Clear();
                        foreach (var item in msScaleStart.listOutsideFormulaModels)
                        {
                            FormulaDetail fd = new FormulaDetail();
                            fd.WorkOrderNo = msScaleStart.WorkOrderNo;
                            // The detail's FormulaNo takes ProductNo, while the header's FormulaNo
                            // takes FormulaNo.
                            fd.FormulaNo = msScaleStart.ProductNo;
                            fd.FormulaName = msScaleStart.FormulaName;
                            fd.Batch = msScaleStart.Batch;
                            fd.CurrentBatch = msScaleStart.CurrentBatch;

                            fd.MaterialNO = item.MaterialNo;
                            fd.MaterialName = item.MaterialName;
                            // The material's channel becomes BucketNO, Overproof becomes
                            // Tolerance, and the item's own CurrentBatch becomes StartBatch.
                            fd.BucketNO = item.ChannelNo;
                            fd.SetValue = item.SetValue;
                            fd.OverproofUp = item.OverproofUp;
                            fd.OverproofDown = item.OverproofDown;
                            fd.StartBatch = item.CurrentBatch;
                            fd.Tolerance = item.Overproof;

                            wom.listFormulaDetails.Add(fd);

                        }
                        // The detail event is raised synchronously before the start event, so
                        // subscribers hold the work order before weighing begins.
                        if (MSGetWorkOrderDetailEvent != null) MSGetWorkOrderDetailEvent(wom);

                        using (BackgroundWorker backGround = new BackgroundWorker())
                        {
                            // DoWork runs on a thread-pool thread, so start-event handlers run off
                            // the caller's thread and this method returns without waiting for
                            // them.
                            backGround.DoWork += (send, args) =>
                            {
                                if (MSStartWeighingEvent != null) MSStartWeighingEvent();
                                arrLog.Clear();
                                arrLog.Add("通知手工磅计量执行开始");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                            };
                            backGround.RunWorkerCompleted += (send, args) =>
                            {
                                backGround.Dispose();
                            };
                            backGround.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        // The head was not started and stays queued; it is tried again on the next
                        // call, such as the one made from MSScaleBatchComplete.
                        arrLog.Clear();
                        arrLog.Add("磅秤称量项为空或手工磅正在称量料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Send);
            }
        }
        #endregion

        #region 微磅工单批次计量完成
        /// <summary>
        /// 通知完工批次工单条码列印
        /// </summary> 
        public void MSScaleBatchComplete(WorkOrderModel wom)
        {
            // Called when the manual scale finishes a batch, with wom holding the measured
            // details. It dequeues the head of the manual queue and pairs it with a parked
            // bucket-exit completion of the same work order, finishing the batch here; with no
            // partner, the result goes to AddMSWorkOrderCompletionBarcodeModels instead.
            // Afterwards it starts the next queued item or, if none remains, clears the live
            // display.
            try
            {
                arrLog.Clear();
                arrLog.Add("******手工磅批次计量结束后，执行开始******");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                // Dequeue comes before any check, so the head is consumed even when its work order
                // number is blank. An empty queue throws, and the catch logs it and skips the
                // rest.
                var msScaleStart = qMSScaleSchedulingModels.Dequeue();
                if (!string.IsNullOrWhiteSpace(msScaleStart.WorkOrderNo))
                {
                    #region 判断当前工单是否存在对应的计量完工批次
                    if (listWorkOrderCompletionBarcodeModels != null && listWorkOrderCompletionBarcodeModels.Count > 0)
                    {
                        // For the matching work order, the lowest parked batch is paired first.
                        var model = listWorkOrderCompletionBarcodeModels.Where(w => w.WorkOrderNo == msScaleStart.WorkOrderNo).OrderBy(o => o.Batch).FirstOrDefault();
                        if (model != null)
                        {
                            #region 添加桶外料称量记录
                            // Outside records come from the measured wom details, not from the
                            // queued notify. Weights of zero or less are dropped, ChannelNo is set
                            // empty and ChannelNo_Sort is left unset.
                            model.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                            WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                            foreach (var wr in wom.listFormulaDetails)
                            {
                                if (wr.WeighingValue > 0)
                                {
                                    weighingRecordModel = new WeighingRecordModel()
                                    {
                                        Batch = model.Batch,
                                        MaterialNo = wr.MaterialNO,
                                        MaterialName = wr.MaterialName,
                                        ChannelNo = "",
                                        SetValue = wr.SetValue,
                                        WeighingValue = wr.WeighingValue,
                                        IsError = 0
                                    };
                                    model.listOutsideWeighingRecordModels.Add(weighingRecordModel);
                                }
                            }
                            #endregion

                            #region 打印条码
                            double myWeighValue = 0;
                            // Same total as on the bucket-exit path. For example, 2.0 in the
                            // bucket and 0.15 outside give 2000 + 150 = 2150.
                            myWeighValue = (double)((model.listWeighingRecordModels == null ? 0 : model.listWeighingRecordModels.Sum(w => w.WeighingValue)) * 1000) + (double)((model.listOutsideWeighingRecordModels.Count > 0 ? model.listOutsideWeighingRecordModels.Sum(w => w.WeighingValue) : 0) * 1000);
                            if (barcodePrinter != null)
                            {
                                if (model.AlarmType == 0)
                                {
                                    // The batch printed here is the parked model's Batch.
                                    barcodePrinter.PrintBarcode(model.WorkOrderNo, model.Batch.ToString(), model.ProductNo, myWeighValue, model.Barcode, model);
                                }
                                else
                                {
                                    barcodePrinter.PrintBarcode(model.WorkOrderNo, model.Batch.ToString(), model.ProductNo, myWeighValue, model.Barcode, model);
                                    barcodePrinter.PrintErrorBarcode(model);
                                }

                            }
                            #endregion

                            #region 插入微磅称量记录
                            //由于桶内料 加上手工料插入WeightRecord时 桶内料Channelsort 出现1 2 2 3的情况，所以为了优雅的插入记录，将手工料数据重新插入WeightRecord
                            if (model.listWeighingRecordModels != null) model.listWeighingRecordModels.Clear();
                            // Replacing the list after Clear means any other holder of the old
                            // list reference also sees it empty.
                            model.listWeighingRecordModels = new List<WeighingRecordModel>();
                            AddWeighingRecordMS(model, true);
                            arrLog.Clear();
                            arrLog.Add(string.Format("工单【{0}】,批次【{1}】手工磅计量完成，插入称量记录", model.WorkOrderNo, model.Batch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
#endregion

#region 更新工单状态
                            // Same final-batch rule, read from the dequeued notify: 3 when
                            // isComplete is true, otherwise 1.
                            if (msScaleStart.Batch == msScaleStart.CurrentBatch)
                            {
                                b_WorkOrder.UpdateWorkOrderState(msScaleStart.WorkOrderNo, msScaleStart.isComplete == true ? 3 : 1);
                            }
                            arrLog.Clear();
                            arrLog.Add(string.Format("工单【{0}】,批次【{1}】手工磅计量完成，更新工单状态", model.WorkOrderNo, model.Batch));
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
#endregion

#region 移除工单排程队列数据
                            UpdateQueue();
                            // Only the paired entry is removed; other parked batches wait for
                            // later manual completions.
                            listWorkOrderCompletionBarcodeModels.Remove(model);
                            //移除当前批次已计量开始的数据
                            var curWorkOrderNotify = RealTimeValueMS.listWorkOrderNotifys.Where(w => w.WorkOrderNo == msScaleStart.WorkOrderNo && w.Batch == msScaleStart.CurrentBatch).FirstOrDefault();
                            // The notify is matched on the dequeued item's CurrentBatch.
                            RealTimeValueMS.listWorkOrderNotifys.Remove(curWorkOrderNotify);
                            arrLog.Clear();
                            arrLog.Add("手工磅批次计量结束后,当前工单对应的微量完工列表不为空，执行条码列印和称量记录插入");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
#endregion

                        }
                        else
                        {
                            // No parked bucket-exit completion for this work order, so the
                            // measured result and its notify are handed to
                            // AddMSWorkOrderCompletionBarcodeModels.
                            AddMSWorkOrderCompletionBarcodeModels(wom, msScaleStart);
                        }
                    }
                    else
                    {
                        // The parked list is null or empty, so the result takes the same hand-off.
                        AddMSWorkOrderCompletionBarcodeModels(wom, msScaleStart);
                    }
                    #endregion
                }
                else
                {
                    arrLog.Clear();
                    arrLog.Add("手工磅批次计量结束后,计量项工单号=null");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                }


                #region 命令完工计量批次结束，计量下一批次
                // This runs even when the dequeued item had no work order number, so one such item
                // does not stall the queue.
                if (qMSScaleSchedulingModels != null && qMSScaleSchedulingModels.Count > 0)
                {

                    MSScaleMetering();

                }
                else
                {
                    #region 清空前台界面显示的实时计量值
                    // The queue is drained, so the live display fields are reset to empty strings
                    // and the whole notify list is cleared.
                    RealTimeValueMS.msWorkOrderMeteringNotify.WorkOrderNo = "";
                    RealTimeValueMS.msWorkOrderMeteringNotify.Batch = "";
                    RealTimeValueMS.msWorkOrderMeteringNotify.MaterialNo = "";
                    RealTimeValueMS.msWorkOrderMeteringNotify.MaterialWeight = "";
                    RealTimeValueMS.msWorkOrderMeteringNotify.Overproof = "";
                    RealTimeValueMS.listWorkOrderNotifys.Clear();
                    #endregion
                }
                #endregion
                // UpdateQueue runs after every completion, in addition to the earlier call on the
                // paired path.
                UpdateQueue();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Send);
            }
        }

        /// <summary>
        /// 打印完整条码
        /// </summary> 
        public bool PrintCompleteBarcode(WorkOrderModel wom)
        {
            // Prints a barcode from values already held in wom, then writes the weight and barcode
            // back for that work order and CurrentBatch through B_WeighingRecord. WeighingValue is
            // printed as given, without the ×1000 scaling used above. Returns false only when an
            // exception is caught; a null wom is only logged and still returns true.
            bool result = true;
            try
            {
                if (wom != null)
                {
                    barcodePrinter.PrintBarcode(wom.WorkOrderNo, wom.CurrentBatch.ToString(), wom.ProductNo, (double)wom.WeighingValue, wom.Barcode, null);
                    arrLog.Clear();
                    arrLog.Add("列印正确条码完成");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                    // The update runs after printing, so if it throws, the label is already
                    // printed and the method returns false.
                    BLL.Forms.B_WeighingRecord bll = new BLL.Forms.B_WeighingRecord();
                    //修改工单值
                    bll.UpdateCompletionBarcode(wom.WorkOrderNo, wom.CurrentBatch, wom.WeighingValue, wom.Barcode);
                    arrLog.Clear();
                    arrLog.Add("更新完工批次重量和打印状态完成");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);
                }
                else
                {
                    arrLog.Clear();
                    arrLog.Add("WorkOrderModel 为空");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.手动模式磅, MSStationName);

                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Send);
                return false;
            }
            return result;
        }
        #endregion
    }
}
