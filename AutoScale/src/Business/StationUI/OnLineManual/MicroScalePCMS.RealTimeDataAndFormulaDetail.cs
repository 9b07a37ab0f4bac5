/*
 * Handles the end of a manual-scale batch and keeps the control's shared weighing state current.
 * MSScaleBatchComplete takes the next scheduling entry from qMSScaleSchedulingModels and looks for
 * a pending completion entry for the same work order. If one exists, it builds weighing records
 * from the entered formula details, prints barcodes, stores the records and updates the order
 * state. If none exists, it files the batch in the micro-scale completion list. It then starts the
 * next queued batch or clears the shared metering baseline. Two background loops poll device
 * registers about once a second, and their completion handlers copy the values into
 * RealTimeValueMS.RealTimeWeighing; GetFormulaDetail rebuilds listWorkCommandModels from the
 * work-order query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using AutoScale.Business.Common;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using AutoScale.Model.ManualPC;
using Common;
using DeviceService;
using WorkOrderModel = AutoScale.Model.ManualPC.WorkOrderModel;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScalePCMS.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScalePCMS : UserControl
    {
        /// <summary>
        /// 手工磅批次计量结束处理
        /// </summary>
        /// <param name="wom"></param>
        public void MSScaleBatchComplete(WorkOrderModel wom)
        {
            // Every step runs inside this single try, so an exception at any point is logged and
            // the rest of the method is skipped, including the start of the next batch.
            try
            {
                // arrLog is a shared list that is cleared and refilled before each log write, so
                // each write contains only the lines added just before it.
                arrLog.Clear();
                arrLog.Add("******手工磅批次计量结束后，执行开始******");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);

                // The head entry is taken off the scheduling queue before anything else. Whatever
                // follows, this batch is gone from the queue, and the Count check further down
                // sees only the entries that remain.
                ScaleSchedulingNotify msScaleStart = qMSScaleSchedulingModels.Dequeue();

                    // A blank work order number skips all completion handling and only logs, but
                    // the next-batch logic below still runs.
                    if (!string.IsNullOrWhiteSpace(msScaleStart.WorkOrderNo))
                    {
                        //如果工单完止批次列表不为空
                        if (listWorkOrderCompletionBarcodeModels != null && listWorkOrderCompletionBarcodeModels.Count > 0)
                        {
                            // Among the pending completion entries for this work order, the one
                            // with the lowest Batch is chosen. For example, with batches 3 and 5
                            // pending, batch 3 is completed.
                            WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = listWorkOrderCompletionBarcodeModels.Where(w => w.WorkOrderNo == msScaleStart.WorkOrderNo).OrderBy(o => o.Batch).FirstOrDefault();
                            // When no pending entry matches, the else branch files the batch
                            // through AddMSWorkOrderCompletionBarcodeModels instead.
                            if (workOrderCompletionBarcodeModel != null)
                            {
                                //外部称量记录
                                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                                //称量记录
                                WeighingRecordModel weighingRecordModel = null;
                                // Only details with a positive WeighingValue become outside
                                // weighing records. A zero or negative value leaves no record and
                                // adds nothing to the printed weight.
                                foreach (FormulaDetail weighingRecord in wom.listFormulaDetails)
                                {
                                    if (weighingRecord.WeighingValue > 0)
                                    {
                                        // Each record takes its batch from the completion entry
                                        // rather than from the scheduling entry, and its channel
                                        // is set to an empty string.
                                        weighingRecordModel = new WeighingRecordModel();
                                        weighingRecordModel.Batch = workOrderCompletionBarcodeModel.Batch;
                                        weighingRecordModel.MaterialNo = weighingRecord.MaterialNO;
                                        weighingRecordModel.MaterialName = weighingRecord.MaterialName;
                                        weighingRecordModel.ChannelNo = "";
                                        weighingRecordModel.SetValue = weighingRecord.SetValue;
                                        weighingRecordModel.WeighingValue = weighingRecord.WeighingValue;
                                        weighingRecordModel.IsError = 0;

                                        workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(weighingRecordModel);
                                    }
                                }

                                // The weight is the sum of both record lists, each multiplied by
                                // 1000. For example, listWeighingRecordModels summing to 1.2 and
                                // outside records summing to 0.35 give 1200 + 350 = 1550. A null
                                // inner list or an empty outside list contributes 0.
                                double weight = 0;

                                weight = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue)) * 1000) + (double)(workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(w => w.WeighingValue) * 1000 : 0);

                                //动态打印条码
                                if (barcodePrinter != null)
                                {
                                    // Both branches print the normal barcode with the same
                                    // arguments. A non-zero AlarmType also prints the error
                                    // barcode after it. Nothing is printed when barcodePrinter is
                                    // null, but the records are still stored below.
                                    if (workOrderCompletionBarcodeModel.AlarmType == 0)
                                    {
                                        barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch.ToString(), workOrderCompletionBarcodeModel.ProductNo, weight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                    }
                                    else
                                    {
                                        barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch.ToString(), workOrderCompletionBarcodeModel.ProductNo, weight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);

                                        barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                    }
                                }
                                //清空 插入磅数据
                                if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null) workOrderCompletionBarcodeModel.listWeighingRecordModels.Clear();
                                // The old list is cleared in place before a fresh list replaces
                                // it, so any other holder of the old list reference sees it
                                // emptied. By the time AddWeighingRecordMS runs, the entry carries
                                // only its outside records.
                                workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();

                                // This runs after printing, so the printed weight already includes
                                // the inner records that were just cleared.
                                AddWeighingRecordMS(workOrderCompletionBarcodeModel, true);

                                arrLog.Clear();
                                arrLog.Add(string.Format("工单【{0}】,批次【{1}】手工磅计量完成，插入称量记录", workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch));
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);

                                //更新工单状态
                                if (msScaleStart.Batch == msScaleStart.CurrentBatch)
                                {
                                    this.b_WorkOrder.UpdateWorkOrderState(msScaleStart.WorkOrderNo, msScaleStart.isComplete ? 3 : 1);
                                    if (msScaleStart.isComplete)
                                    {
                                    }
                                }

                                // This log line is written whether or not the order state was
                                // actually updated.
                                arrLog.Clear();
                                arrLog.Add(string.Format("工单【{0}】,批次【{1}】手工磅计量完成，更新工单状态", workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch));
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);
                                //删除当前已完工批次数据
                                UpdateQueue();
                                listWorkOrderCompletionBarcodeModels.Remove(workOrderCompletionBarcodeModel);
                                //删除基准表当前工单数据
                                MSWorkOrderNotify msWorkOrderNotify = RealTimeValueMS.listWorkOrderNotifys.Where(w => w.WorkOrderNo == msScaleStart.WorkOrderNo && w.Batch == msScaleStart.CurrentBatch).FirstOrDefault();
                                RealTimeValueMS.listWorkOrderNotifys.Remove(msWorkOrderNotify);

                                arrLog.Clear();
                                arrLog.Add("手工磅批次计量结束后,当前工单对应的微量完工列表不为空，执行条码列印和称量记录插入");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);
                            }
                            else
                            {
                                // A pending list exists but has no entry for this work order, so
                                // this batch is handled the same way as an empty list.
                                this.AddMSWorkOrderCompletionBarcodeModels(wom, msScaleStart);
                            }
                        }
                        else
                        {
                            this.AddMSWorkOrderCompletionBarcodeModels(wom, msScaleStart);
                        }
                    }
                    else
                    {
                        arrLog.Clear();
                        arrLog.Add("手工磅批次计量结束后,计量项工单号=null");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);
                    }

                    #region 开启新批次计量

                    // Only a non-empty remaining queue triggers MSScaleMetering. Otherwise the
                    // shared metering baseline is reset to empty strings and every tolerance
                    // baseline is dropped, leaving no stale target for the next order.
                    if (qMSScaleSchedulingModels != null && qMSScaleSchedulingModels.Count > 0)
                    {
                        MSScaleMetering();
                    }
                    else
                    {
                        //清除当前称量工单基准
                        RealTimeValueMS.msWorkOrderMeteringNotify.WorkOrderNo = "";
                        RealTimeValueMS.msWorkOrderMeteringNotify.Batch = "";
                        RealTimeValueMS.msWorkOrderMeteringNotify.MaterialNo = "";
                        RealTimeValueMS.msWorkOrderMeteringNotify.MaterialWeight = "";
                        RealTimeValueMS.msWorkOrderMeteringNotify.Overproof = "";
                        //清除超差基准
                        RealTimeValueMS.listWorkOrderNotifys.Clear();
                    }
                    // The queue display is refreshed in both branches, after the next batch has
                    // been started or the baseline cleared.
                    UpdateQueue();
                    #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 打印合格条码
        /// </summary>
        /// <param name="wom"></param>
        /// <returns></returns>
        public bool PrintCompleteBarcode(WorkOrderModel wom)
        {
            // The method returns true both after printing and when wom is null; it returns false
            // only when an exception is caught.
            try
            {
                if (wom != null)
                {
                    // The last argument is null here, whereas the batch-completion path passes its
                    // completion entry. The weight passed is the model's own WeighingValue, with
                    // no ×1000 scaling.
                    barcodePrinter.PrintBarcode(wom.WorkOrderNo, wom.CurrentBatch.ToString(), wom.ProductNo, (double)wom.WeighingValue, wom.Barcode, null);

                    arrLog.Clear();
                    arrLog.Add("列印正确条码完成");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);

                    //修改工单表打印次数和实测重量
                    B_WeighingRecord B_WeighingRecord = new B_WeighingRecord();

                    // The database update runs only after printing returns without an exception,
                    // so a failed print leaves the stored weight and print status unchanged.
                    B_WeighingRecord.UpdateCompletionBarcode(wom.WorkOrderNo, wom.CurrentBatch, wom.WeighingValue, wom.Barcode);

                    arrLog.Clear();
                    arrLog.Add("更新完工批次重量和打印状态完成");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);
                }
                else
                {
                    arrLog.Clear();
                    arrLog.Add("WorkOrderModel 为空");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
            return false;
        }

        /// <summary>
        /// 添加微磅完工批次
        /// </summary>
        /// <param name="wom"></param>
        private void AddMSWorkOrderCompletionBarcodeModels(WorkOrderModel wom, ScaleSchedulingNotify msScaleStart)
        {
            // This is reached when no pending completion entry exists for the dequeued work order.
            // The batch is recorded in the micro-scale list and a micro-scale baseline entry is
            // added.
            try
            {
                // Weighed values are copied onto the scheduling entry's outside formula models,
                // matched by material number. If a material appears more than once in the details,
                // the last matching detail's value wins.
                foreach (FormulaDetail fd in wom.listFormulaDetails)
                {
                    foreach (var m in msScaleStart.listOutsideFormulaModels)
                    {
                        if (fd.MaterialNO == m.MaterialNo)
                        {
                            m.WeighingValue = fd.WeighingValue;
                        }
                    }
                }

                // The new entry takes its work order and product from the scheduling entry, and
                // its Batch is CurrentBatch. It starts with two empty record lists, so later code
                // can add to them without a null check.
                WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                workOrderCompletionBarcodeModel.ProductNo = msScaleStart.ProductNo;
                workOrderCompletionBarcodeModel.WorkOrderNo = msScaleStart.WorkOrderNo;
                workOrderCompletionBarcodeModel.Batch = msScaleStart.CurrentBatch;

                #region 称量磅斗通道-名称-设值

                // One outside record is made per outside formula model, including zero weights.
                // This differs from MSScaleBatchComplete, which keeps only positive values.
                // ChannelNo and ChannelNo_Sort are carried across.
                if (msScaleStart.listOutsideFormulaModels != null)
                {
                    WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                    foreach (FormulaModel fm in msScaleStart.listOutsideFormulaModels)
                    {
                        weighingRecordModel = new WeighingRecordModel();
                        weighingRecordModel.Batch = msScaleStart.CurrentBatch;
                        weighingRecordModel.MaterialNo = fm.MaterialNo;
                        weighingRecordModel.MaterialName = fm.MaterialName;
                        weighingRecordModel.ChannelNo = fm.ChannelNo;
                        weighingRecordModel.SetValue = fm.SetValue;
                        weighingRecordModel.WeighingValue = fm.WeighingValue;
                        weighingRecordModel.IsError = 0;
                        weighingRecordModel.ChannelNo_Sort = fm.ChannelNo_Sort;
                        workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(weighingRecordModel);
                    }
                }

                #endregion              

                //添加至当前微磅列表中
                listMSWorkOrderCompletionBarcodeModels.Add(workOrderCompletionBarcodeModel);

                #region  微磅当前工单重量

                // The baseline entry records only the work order number and current batch.
                RealTimeValueMS.listMSWorkOrderNotifys.Add(new MSWorkOrderNotify()
                {
                    WorkOrderNo = msScaleStart.WorkOrderNo,
                    Batch = msScaleStart.CurrentBatch
                });

                #endregion              

                arrLog.Clear();
                arrLog.Add("手工磅批次计量结束后,微磅完工列表无数据");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG, this.MSStationName);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 计量项Reset通知事件
        /// </summary>
        public event MSResetArgs MSResetEvent;

        /// <summary>
        /// 计量Reset
        /// </summary>
        private void MSReset()
        {
            // The pending lists, the queue and both shared baseline lists are all cleared before
            // the current state is disposed. If any step throws, the later steps and the reset
            // event are skipped.
            try
            {
                listWorkOrderCompletionBarcodeModels.Clear();
                listMSWorkOrderCompletionBarcodeModels.Clear();
                qMSScaleSchedulingModels.Clear();
                RealTimeValueMS.listMSWorkOrderNotifys.Clear();
                RealTimeValueMS.listWorkOrderNotifys.Clear();

                // The chain is dereferenced without a null check, so a missing current work order
                // or state ends in the catch, and subscribers are not notified.
                ManualScalePCMS.CurrentWorkOrder.CurrentState.Dispose();

                // The display is refreshed after the clearing, so it shows the empty queue before
                // subscribers react to the event.
                UpdateQueue();

                if (MSResetEvent != null)
                    MSResetEvent();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        #region 读取实时称量数据

        /// <summary>
        /// 获取实时称量数据
        /// </summary>
        private void GetRealTimeWeighing()
        {
            // An exception here, such as a missing "RealTimeWeighing" group, is caught by the
            // outer handler, and no polling task is started.
            try
            {
                // The group is found by name and the device by the title "ScaleValue". The group
                // lookup's FirstOrDefault is dereferenced directly, so a missing group throws,
                // while a missing device leaves the variable null and fails inside each read.
                Device RealTimeWeighing = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "ScaleValue").FirstOrDefault();

                // The loop never ends, so the task runs for the life of the process and reads
                // about once a second. An exception in one read is logged and the loop goes on
                // with the next read.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        try
                        {
                            ((FatekProtocolYH)FpRealTimeWeighing).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.DRD, RealTimeWeighing.IO_Address, RealTimeWeighing.Length);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 显示实时称量数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpRealTimeWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // An exception on one key exits the whole loop, because the catch is outside it. Slots
            // not reached yet keep their previous values until the next callback.
            try
            {
                //分度数
                int i_weighUnit = Mtd.MeterDigits == 3 ? 1 : 10;

                // Keys are matched by exact string, and any key outside the ten listed cases is
                // ignored.
                foreach (string key in pointValue.Keys)
                {
                    switch (key)
                    {
                        case "DD02400":
                            // Each raw value goes through Convert16To10, is turned into a string,
                            // parsed as a decimal and divided by the divisor. For example, a
                            // converted value of 12345 with a divisor of 10 stores 1234.5 in slot
                            // NO_1.
                            RealTimeValueMS.RealTimeWeighing.NO_1 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02402":
                            RealTimeValueMS.RealTimeWeighing.NO_2 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02404":
                            RealTimeValueMS.RealTimeWeighing.NO_3 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02406":
                            RealTimeValueMS.RealTimeWeighing.NO_4 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02408":
                            RealTimeValueMS.RealTimeWeighing.NO_5 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02410":
                            RealTimeValueMS.RealTimeWeighing.NO_6 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02412":
                            RealTimeValueMS.RealTimeWeighing.NO_7 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02414":
                            RealTimeValueMS.RealTimeWeighing.NO_8 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02416":
                            RealTimeValueMS.RealTimeWeighing.NO_9 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        case "DD02418":
                            RealTimeValueMS.RealTimeWeighing.NO_10 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i_weighUnit); break;
                        default: break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        #endregion

        #region 读取计量项

        /// <summary>
        /// 获取实时计量数据
        /// </summary>
        private void GetRealTimeMeasurement()
        {
            // The same "RealTimeWeighing" group is searched, this time for the device titled
            // "Measurement", and the read uses CommandCode.DRB instead of DRD.
            try
            {
                Device RealTimeMeasurement = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Measurement").FirstOrDefault();

                // Unlike the weighing loop, this loop has no try/catch inside it. A read that
                // throws ends the loop and leaves the task faulted, and nothing in this method
                // observes that.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        ((FatekProtocolYH)FpRealTimeMeasurement).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.DRB, RealTimeMeasurement.IO_Address, RealTimeMeasurement.Length);
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 显示实时计量数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpRealTimeMeasurement_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Keys are matched exactly, and unknown keys are skipped. The catch sits outside
                // the loop, so a failure on one key leaves the remaining flags unchanged for this
                // callback.
                foreach (string key in pointValue.Keys)
                {
                    switch (key)
                    {
                        case "M0981":
                            // A flag is true only when the value's text is exactly "1". Any other
                            // text, including "01" or " 1", sets it to false.
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_1 = (pointValue[key].ToString() == "1"); break;
                        case "M0982":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_2 = (pointValue[key].ToString() == "1"); break;
                        case "M0983":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_3 = (pointValue[key].ToString() == "1"); break;
                        case "M0984":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_4 = (pointValue[key].ToString() == "1"); break;
                        case "M0985":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_5 = (pointValue[key].ToString() == "1"); break;
                        case "M0986":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_6 = (pointValue[key].ToString() == "1"); break;
                        case "M0987":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_7 = (pointValue[key].ToString() == "1"); break;
                        case "M0988":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_8 = (pointValue[key].ToString() == "1"); break;
                        case "M0989":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_9 = (pointValue[key].ToString() == "1"); break;
                        case "M0990":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_10 = (pointValue[key].ToString() == "1"); break;
                        case "M0991":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_11 = (pointValue[key].ToString() == "1"); break;
                        case "M0992":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_12 = (pointValue[key].ToString() == "1"); break;
                        case "M0993":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_13 = (pointValue[key].ToString() == "1"); break;
                        case "M0994":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_14 = (pointValue[key].ToString() == "1"); break;
                        case "M0995":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_15 = (pointValue[key].ToString() == "1"); break;
                        case "M0996":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_16 = (pointValue[key].ToString() == "1"); break;
                        case "M0997":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_17 = (pointValue[key].ToString() == "1"); break;
                        case "M0998":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_18 = (pointValue[key].ToString() == "1"); break;
                        case "M0999":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_19 = (pointValue[key].ToString() == "1"); break;
                        case "M1000":
                            RealTimeValueMS.RealTimeWeighing.NO_Metering_20 = (pointValue[key].ToString() == "1"); break;
                        default: break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        #endregion

        /// <summary>
        /// 手工磅查询配方
        /// </summary>
        /// <returns></returns>
        private bool GetFormulaDetail()
        {
            try
            {
                #region 数据分组

                // This is re-run each time recipes are loaded. It rebuilds the command list from
                // the first table of the result; the list is emptied first, so an empty result
                // leaves no stale command behind.
                var queryFormulaData = b_WorkOrder.GetWorkOrder();
                listWorkCommandModels.Clear();

                if (queryFormulaData != null && queryFormulaData.Tables.Count > 0)
                {
                    // Only the first table of the query result is converted. A result with no
                    // tables skips the grouping and returns false.
                    List<FormulaModel> queryFormulaModels = chFormulaModel.ConvertToList(queryFormulaData.Tables[0]);
                    //按工单批次分组
                    var queryFormulaGroups = queryFormulaModels.GroupBy(w => new { w.WorkOrderNo, w.ProductNo, w.FormulaName, w.Batch, w.OrderState, w.IsJump, w.Sort, w.DenseRank, w.CurrentBatch }).ToList();

                    foreach (var items in queryFormulaGroups)
                    {
                        //清除原有数据
                        listWorkCommandModels.Clear();

                        WorkCommandModel workCommandModel = new WorkCommandModel();
                        workCommandModel.listFormulaModels = new List<FormulaModel>();
                        workCommandModel.listOutsideFormulaModels = new List<FormulaModel>();

                        //添加数据
                        workCommandModel.WorkOrderNo = items.Key.WorkOrderNo;
                        workCommandModel.Batch = items.Key.Batch;
                        workCommandModel.ProductNo = items.Key.ProductNo;
                        workCommandModel.FormulaName = items.Key.FormulaName;
                        workCommandModel.OrderState = items.Key.OrderState;
                        workCommandModel.IsJump = items.Key.IsJump;
                        workCommandModel.DenseRank = items.Key.DenseRank;

                        // isComplete and UpdateFormula are fixed to true and false for every
                        // command. Sort is part of the grouping key but is not copied onto the
                        // command.
                        workCommandModel.isComplete = true;
                        workCommandModel.CurrentBatch = items.Key.CurrentBatch;
                        workCommandModel.UpdateFormula = false;

                        List<FormulaModel> tempFormula = items.ToList();

                        //组装该工单批次下所有微量通道(编号+空)配方
                        for (int i = 0; i < strChannelNo.Length; i++)
                        {
                            FormulaModel model = new FormulaModel();
                            model.ChannelNo = strChannelNo[i];
                            model.ChannelNo_Sort = i + 1;
                            foreach (FormulaModel model2 in tempFormula)
                            {
                                // The first row whose ChannelNo equals the channel fills the
                                // placeholder, and the break ignores any later rows for the same
                                // channel. Tolerance and the overproof bounds are not copied here,
                                // only on the outside models below.
                                if (strChannelNo[i] == model2.ChannelNo)
                                {
                                    model.WorkOrderNo = model2.WorkOrderNo;
                                    model.Batch = model2.Batch;
                                    model.ChannelNo = model2.ChannelNo;
                                    model.MaterialNo = model2.MaterialNo;
                                    model.MaterialName = model2.MaterialName;
                                    model.DenseRank = model2.DenseRank;
                                    model.Drop = model2.Drop;
                                    model.Flag = model2.Flag;
                                    model.Inch = model2.Inch;
                                    model.OrderState = model2.OrderState;
                                    model.Overproof = model2.Overproof;
                                    model.ProductNo = model2.ProductNo;
                                    model.SetValue = model2.SetValue;
                                    model.Sort = model2.Sort;
                                    model.Speed2 = model2.Speed2;
                                    model.Speed3 = model2.Speed3;
                                    break;
                                }
                            }
                            workCommandModel.listFormulaModels.Add(model);
                        }

                        //外部称量斗数据
                        List<FormulaModel> outsideFormulaModels = new List<FormulaModel>();

                       // Outside rows are chosen by Mtd.MSBucket. When it is set, rows whose
                       // ChannelNo starts with "MT." are used. Otherwise, rows with a null or
                       // empty ChannelNo are used.
                       if (Mtd.MSBucket)
                        {
                            outsideFormulaModels = tempFormula.Where(cn => !string.IsNullOrEmpty(cn.ChannelNo) && cn.ChannelNo.StartsWith("MT.")).ToList();
                        }
                        else
                        {
                            //外部称量斗
                            outsideFormulaModels = tempFormula.Where(cn => string.IsNullOrEmpty(cn.ChannelNo)).ToList();
                        }

                        foreach (FormulaModel model2 in outsideFormulaModels)
                        {
                            FormulaModel model = new FormulaModel();
                            model.WorkOrderNo = model2.WorkOrderNo;
                            model.Batch = model2.Batch;
                            model.ChannelNo = model2.ChannelNo;
                            model.MaterialNo = model2.MaterialNo;
                            model.MaterialName = model2.MaterialName;
                            model.DenseRank = model2.DenseRank;
                            model.Drop = model2.Drop;
                            model.Flag = model2.Flag;
                            model.Inch = model2.Inch;
                            model.OrderState = model2.OrderState;
                            model.Overproof = model2.Overproof;
                            model.ProductNo = model2.ProductNo;
                            model.SetValue = model2.SetValue;
                            model.Sort = model2.Sort;
                            model.Speed2 = model2.Speed2;
                            model.Speed3 = model2.Speed3;
                            model.OverproofUp = model2.Overproof;
                            // The lower bound mirrors the upper one around SetValue, so it equals
                            // 2×SetValue − Overproof. For example, SetValue 100 and Overproof 103
                            // give OverproofUp 103 and OverproofDown 97.
                            model.OverproofDown = model2.SetValue - (model2.Overproof - model2.SetValue);
                            model.Tolerance = model2.Tolerance;
                            // Every outside model starts in the ReadyMetering state.
                            model.MaterialMeteringState = MaterialMeteringStateEnum.ReadyMetering;

                            workCommandModel.listOutsideFormulaModels.Add(model);
                        }

                        listWorkCommandModels.Add(workCommandModel);
                    }
                }
                #endregion

                // The result is true only when at least one command was built. On an exception,
                // the list may be left emptied or holding a partial command, and false is
                // returned.
                if (listWorkCommandModels.Count > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return false;
            }
        }
    }
}
