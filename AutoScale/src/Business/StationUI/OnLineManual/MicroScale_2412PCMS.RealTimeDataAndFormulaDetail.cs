/*
 * Polls a device service on one-second background loops for twelve live scale weights and
 * twenty-four metering flags, writes the reported point values into RealTimeValue_2412MS, and
 * builds work commands from the work order formula table. GetFormulaDetail fills
 * listWorkCommandModels. UpdateFormulaDetail then refreshes per-channel settings on its first
 * entry. UpdateEndQueue copies that first entry into the last element of qScaleSchedulingModels,
 * while UpdateEndEmptyQueue fills the same element with a blank entry instead. Completed
 * manual-scale batches are collected in listMSWorkOrderCompletionBarcodeModels with matching
 * notices in RealTimeValueMS, and MSReset empties these lists and the micro-scale queue.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using AutoScale.Model.ManualPC;
using Common;
using DeviceService;
using DeviceServiceEx;
using DataBackupRestore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// 微磅PCMS均层上料Control
    /// </summary>
    public partial class MicroScale_2412PCMS : UserControl
    {
        #region 手工磅完工条码
        /// <summary>
        /// Records one finished manual-scale batch. It first copies each WeighingValue from
        /// wom.listFormulaDetails onto every outside formula model of msScaleStart that has the
        /// same material number, so the records built below carry the weighed amounts. A model with
        /// no matching detail keeps its previous value, and when several details share a material
        /// number the last one wins. Each call then appends exactly one completion model.
        /// </summary>
        private void AddMSWorkOrderCompletionBarcodeModels(AutoScale.Model.ManualPC.WorkOrderModel wom, ScaleSchedulingNotify msScaleStart)
        {
            try
            {
                foreach (AutoScale.Model.ManualPC.FormulaDetail detail in wom.listFormulaDetails)
                {
                    foreach (FormulaModel model in msScaleStart.listOutsideFormulaModels)
                    {
                        if (detail.MaterialNO == model.MaterialNo)
                        {
                            model.WeighingValue = detail.WeighingValue;
                        }
                    }
                }


                // Only the outside list receives records below; listWeighingRecordModels stays
                // empty.
                WorkOrderCompletionBarcodeModel model_w = new WorkOrderCompletionBarcodeModel();
                model_w.listWeighingRecordModels = new List<WeighingRecordModel>();
                model_w.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();

                model_w.ProductNo = msScaleStart.ProductNo;
                model_w.WorkOrderNo = msScaleStart.WorkOrderNo;
                model_w.Batch = msScaleStart.CurrentBatch;

                // With no outside list the completion model is still added, just without weighing
                // records.
                if (msScaleStart.listOutsideFormulaModels != null)
                {
                    WeighingRecordModel model_wrm = new WeighingRecordModel();
                    foreach (FormulaModel model in msScaleStart.listOutsideFormulaModels)
                    {
                        // A new record object for each formula, so every list entry is a separate
                        // object tied to one material.
                        model_wrm = new WeighingRecordModel();
                        model_wrm.Batch = msScaleStart.CurrentBatch;
                        model_wrm.MaterialNo = model.MaterialNo;
                        model_wrm.MaterialName = model.MaterialName;
                        model_wrm.ChannelNo = model.ChannelNo;
                        model_wrm.SetValue = model.SetValue;
                        model_wrm.WeighingValue = model.WeighingValue;
                        // IsError is set to 0 on every record, whatever the weighed value.
                        model_wrm.IsError = 0;
                        model_wrm.ChannelNo_Sort = model.ChannelNo_Sort;
                        model_w.listOutsideWeighingRecordModels.Add(model_wrm);
                    }
                }

                // The completion model and a notice with the same work order number and batch are
                // added one after the other, so both lists gain one entry per finished batch.
                listMSWorkOrderCompletionBarcodeModels.Add(model_w);

                RealTimeValueMS.listMSWorkOrderNotifys.Add(new MSWorkOrderNotify() { WorkOrderNo = msScaleStart.WorkOrderNo, Batch = msScaleStart.CurrentBatch });
                // arrLog is shared, so it is cleared before each message and only this one line is
                // written.
                arrLog.Clear();
                arrLog.Add("手工磅批次计量结束后,微磅完工列表无数据");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OperationProcess, MSStationName);//写日志
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
            }
        }
        #endregion 手工磅完工条码

        #region 微磅复位
        //工位复位事件
        public delegate void MSResetArgs();
        /// <summary>
        /// Raised at the end of MSReset, after all lists are cleared, so handlers see the emptied
        /// state.
        /// </summary>
        public event MSResetArgs MSResetEvent;
        /// <summary>
        /// 微磅复位
        /// </summary>
        void MSReset()
        {
            // Empties both completion lists, the micro-scale scheduling queue and the two notice
            // lists in RealTimeValueMS, disposes the current work order state of ManualScalePCMS,
            // refreshes the queue and then notifies subscribers.
            try
            {
                listWorkOrderCompletionBarcodeModels.Clear();//清空微磅完工条码
                listMSWorkOrderCompletionBarcodeModels.Clear();//清空手工磅微磅条码
                qMSScaleSchedulingModels.Clear();
                RealTimeValueMS.listMSWorkOrderNotifys.Clear();//清空微磅完工条码通知
                RealTimeValueMS.listWorkOrderNotifys.Clear();//清空脱机条码通知
                // An exception from this call skips UpdateQueue and the event, because both come
                // after it inside the same try.
                ManualScalePCMS.CurrentWorkOrder.CurrentState.Dispose();
                // Runs after the clears, so it works on the emptied queue.
                UpdateQueue();

                // Subscribers are told only when every step above completed without an exception.
                if (this.MSResetEvent != null) this.MSResetEvent();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
            }
        }
        #endregion

        #region 读取当前重量
        /// <summary>
        /// Starts a background loop that sends an RD read for the ScaleValue device's address and
        /// length to the device service once a second. Each call starts another loop, and nothing
        /// inside the loop ends it.
        /// </summary>
        private void GetRealTimeWeighing()
        {
            try
            {
                // FirstOrDefault gives null when the RealTimeWeighing group or the ScaleValue
                // device is absent. The next member access then throws into the catch below, so no
                // loop is started.
                Device RealTimeWeighing = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").FirstOrDefault().listDevices.Where(t => t.Title == "ScaleValue").FirstOrDefault();
                Task task = new Task(() => {
                    while (true)
                    {
                        // The port is parsed on every pass. An exception in one read is logged and
                        // the loop goes on with the next read.
                        try
                        {
                            FpRealTimeWeighing.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, RealTimeWeighing.IO_Address, RealTimeWeighing.Length);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                        }

                        // The one-second pause also follows a failed read, so a device that keeps
                        // failing is retried and logged once a second instead of in a tight loop.
                        Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
            }
        }

        /// <summary>
        /// Turns reported point values into the twelve live weights NO_1 to NO_12. The keys go up
        /// by two per scale, from DD02400 for NO_1 to DD02422 for NO_12, and any other key is
        /// ignored. Each value passes through Convert16To10, is parsed as a decimal and is divided
        /// by the digit factor.
        /// </summary>
        private void FpRealTimeWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The factor is 1 when Mtd.MeterDigits is 3 and 10 otherwise. If Convert16To10
                // gives 1234, the weight is 1234 in the first case and 123.4 in the second.
                int digit = Mtd.MeterDigits == 3 ? 1 : 10;
                // The try wraps the whole loop, so one value that fails to convert or parse stops
                // the rest of this batch. Scales handled before it keep their new weights and the
                // rest keep their previous ones.
                foreach (string key in pointValue.Keys)
                {
                    switch (key)
                    {
                        case "DD02400":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_1 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02402":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_2 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02404":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_3 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02406":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_4 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02408":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_5 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02410":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_6 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02412":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_7 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02414":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_8 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02416":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_9 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02418":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_10 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02420":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_11 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                        case "DD02422":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_12 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / digit;

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
            }
        }
        #endregion

        #region 读取是否投计量动作
        /// <summary>
        /// Collects the IO addresses of all devices in the RealTimeWeighing_Mesurement group, in
        /// list order. It then starts a background loop that reads all of them in one MRD request
        /// every second.
        /// </summary>
        private void GetRealTimeMeasurement()
        {
            try
            {
                // A missing group gives null here and the next line throws into the catch, so no
                // loop starts.
                Group iGroup = deviceService.listGroups.Where(n => n.Name == "RealTimeWeighing_Mesurement").FirstOrDefault();
                int count = iGroup.listDevices.Count;
                string[] strIO_Address = new string[count];
                int count_address = 0;
                foreach (Device item in iGroup.listDevices)
                {
                    // Always true, since the array has one slot per device and the index grows by
                    // one per device.
                    if (count_address < count)
                    {
                        strIO_Address[count_address] = item.IO_Address;
                        count_address++;
                    }
                }
                Task task = new Task(() => {
                    while (true)
                    {
                        // There is no try inside this loop. An exception from the read or from
                        // parsing the port ends the task and polling stops, because the outer
                        // catch only covers the setup before Start.
                        FpRealTimeMeasurement.ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.MRD, strIO_Address);

                        Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
            }
        }

        /// <summary>
        /// Maps reported keys to the twenty-four metering flags. M0981 to M1000 set NO_Metering_1
        /// to NO_Metering_20, and M1021 to M1024 set NO_Metering_21 to NO_Metering_24; the keys in
        /// between and any others are ignored.
        /// </summary>
        private void FpRealTimeMeasurement_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // A flag is true only when the value's text is exactly 1, so 0, empty or any other
                // text gives false. A null value throws at ToString, is logged, and the keys after
                // it are skipped.
                foreach (string key in pointValue.Keys)
                {
                    switch (key)
                    {
                        case "M0981":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_1 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0982":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_2 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0983":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_3 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0984":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_4 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0985":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_5 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0986":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_6 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0987":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_7 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0988":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_8 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0989":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_9 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0990":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_10 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0991":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_11 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0992":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_12 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0993":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_13 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0994":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_14 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0995":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_15 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0996":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_16 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0997":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_17 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0998":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_18 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M0999":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_19 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M1000":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_20 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M1021":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_21 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M1022":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_22 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M1023":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_23 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                        case "M1024":
                            RealTimeValue_2412MS.RealTimeWeighing.NO_Metering_24 = pointValue[key].ToString() == "1" ? true : false;

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
            }
        }
        #endregion

        #region 获取工单配方表
        /// <summary>
        /// 获取工单配方表
        /// </summary>
        /// <returns></returns>
        private bool GetFormulaDetail()
        {
            // Builds work commands from the first table returned by GetWorkOrder. Rows are grouped
            // by work order, product, formula, batch, state, jump flag, sort, dense rank and
            // current batch. Returns true when listWorkCommandModels ends up non-empty; a missing
            // or empty table, or any exception, gives false.
            try
            {

                DataSet ds = b_WorkOrder.GetWorkOrder();
                // Emptied first, so an empty result leaves no stale work command behind.
                listWorkCommandModels.Clear();
                if (ds != null && ds.Tables.Count > 0)
                {
                    List<FormulaModel> listFormulaModel = chFormulaModel.ConvertToList(ds.Tables[0]);
                    // Sort and IsJump are part of the key, so rows of one work order that differ
                    // in either of them form separate groups.
                    var result = listFormulaModel.GroupBy(w => new { w.WorkOrderNo, w.ProductNo, w.FormulaName, w.Batch, w.OrderState, w.IsJump, w.Sort, w.DenseRank, w.CurrentBatch }).ToList();//转分组排序内存表
                    foreach (var iGroup in result)
                    {
                        // The list is cleared at the start of every group. After the loop it
                        // therefore holds only the command built from the last group, and earlier
                        // groups are discarded.
                        listWorkCommandModels.Clear();
                        WorkCommandModel listWorkCommandModel = new WorkCommandModel();
                        listWorkCommandModel.listFormulaModels = new List<FormulaModel>();
                        listWorkCommandModel.listOutsideFormulaModels = new List<FormulaModel>();
                        listWorkCommandModel.WorkOrderNo = iGroup.Key.WorkOrderNo;
                        listWorkCommandModel.Batch = iGroup.Key.Batch;
                        listWorkCommandModel.ProductNo = iGroup.Key.ProductNo;
                        listWorkCommandModel.FormulaName = iGroup.Key.FormulaName;
                        listWorkCommandModel.OrderState = iGroup.Key.OrderState;
                        listWorkCommandModel.IsJump = iGroup.Key.IsJump;
                        listWorkCommandModel.DenseRank = iGroup.Key.DenseRank;
                        listWorkCommandModel.isComplete = true;
                        listWorkCommandModel.CurrentBatch = iGroup.Key.CurrentBatch;
                        listWorkCommandModel.UpdateFormula = false;
                        List<FormulaModel> listFormulaModel_z = iGroup.ToList();
                        // Creates one entry per configured channel, in strChannelNo order, with
                        // ChannelNo_Sort counting from 1. A channel with no row keeps only its
                        // channel number and sort. For a channel with several rows, the break
                        // means the first row is used. Rows whose channel is not in strChannelNo
                        // do not appear in this list.
                        for (int i = 0; i < strChannelNo.Length; i++)
                        {
                            FormulaModel iFormula = new FormulaModel();
                            iFormula.ChannelNo = strChannelNo[i];
                            iFormula.ChannelNo_Sort = i + 1;
                            foreach (FormulaModel iModel in listFormulaModel_z)
                            {
                                if (strChannelNo[i] == iModel.ChannelNo)
                                {
                                    iFormula.WorkOrderNo = iModel.WorkOrderNo;
                                    iFormula.Batch = iModel.Batch;
                                    iFormula.ChannelNo = iModel.ChannelNo;
                                    iFormula.MaterialNo = iModel.MaterialNo;
                                    iFormula.MaterialName = iModel.MaterialName;
                                    iFormula.DenseRank = iModel.DenseRank;
                                    iFormula.Drop = iModel.Drop;
                                    iFormula.Flag = iModel.Flag;
                                    iFormula.Inch = iModel.Inch;
                                    iFormula.OrderState = iModel.OrderState;
                                    iFormula.Overproof = iModel.Overproof;
                                    iFormula.ProductNo = iModel.ProductNo;
                                    iFormula.SetValue = iModel.SetValue;
                                    iFormula.Sort = iModel.Sort;
                                    iFormula.Speed2 = iModel.Speed2;
                                    iFormula.Speed3 = iModel.Speed3;

                                    break;
                                }
                            }
                            listWorkCommandModel.listFormulaModels.Add(iFormula);//增加当天物料
                        }

                        // Rows with an empty or null channel go to the outside list instead, one
                        // entry each in row order, and get no ChannelNo_Sort.
                        foreach (FormulaModel iModel in listFormulaModel_z.Where(cn => cn.ChannelNo == "" || cn.ChannelNo == null))
                        {
                            FormulaModel iFormula = new FormulaModel();
                            iFormula.WorkOrderNo = iModel.WorkOrderNo;
                            iFormula.Batch = iModel.Batch;
                            iFormula.ChannelNo = iModel.ChannelNo;
                            iFormula.MaterialNo = iModel.MaterialNo;
                            iFormula.MaterialName = iModel.MaterialName;
                            iFormula.DenseRank = iModel.DenseRank;
                            iFormula.Drop = iModel.Drop;
                            iFormula.Flag = iModel.Flag;
                            iFormula.Inch = iModel.Inch;
                            iFormula.OrderState = iModel.OrderState;
                            iFormula.Overproof = iModel.Overproof;
                            iFormula.ProductNo = iModel.ProductNo;
                            iFormula.SetValue = iModel.SetValue;
                            iFormula.Sort = iModel.Sort;
                            iFormula.Speed2 = iModel.Speed2;
                            iFormula.Speed3 = iModel.Speed3;
                            iFormula.OverproofUp = iModel.Overproof;
                            // Overproof is the upper limit, and the lower limit mirrors it around
                            // SetValue. For example, SetValue 100 and Overproof 102 give
                            // OverproofUp 102 and OverproofDown 98.
                            iFormula.OverproofDown = iModel.SetValue - (iModel.Overproof - iModel.SetValue);
                            iFormula.MaterialMeteringState = MaterialMeteringStateEnum.Normal;
                            listWorkCommandModel.listOutsideFormulaModels.Add(iFormula);
                        }
                        listWorkCommandModels.Add(listWorkCommandModel);
                    }
                }

                if (listWorkCommandModels.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
                return false;
            }
        }
        #endregion

        #region 获取工单配方表--加点
        /// <summary>
        /// 获取工单配方表--加点
        /// </summary>
        /// <returns></returns>
        private bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            // Refreshes Drop, Inch, Overproof, Speed2 and Speed3 on the channel formulas of the
            // first work command. The values come from the update table for strWorkOrderNO and are
            // matched by ChannelNo. Outside formulas and any other commands are left untouched.
            // When several rows share a channel the last one wins. Returns true whenever
            // listWorkCommandModels is non-empty, even if no row matched.
            try
            {

                DataSet ds = b_WorkOrder.GetWorkOrderUpdateParameter(strWorkOrderNO);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Needs a first command with at least one channel formula; otherwise the
                    // fetched table is ignored.
                    if (listWorkCommandModels.Count > 0 && listWorkCommandModels[0].listFormulaModels.Count > 0)
                    {
                        foreach (FormulaModel model in listWorkCommandModels[0].listFormulaModels)
                        {
                            foreach (System.Data.DataRow drTemp in ds.Tables[0].Rows)
                            {
                                if (model.ChannelNo == drTemp["ChannelNo"].ToString())
                                {
                                    // A value that is empty or not a number throws here. The error
                                    // is logged and false is returned, and the models handled
                                    // before it stay changed.
                                    model.Drop = decimal.Parse(drTemp["Drop"].ToString());
                                    model.Inch = decimal.Parse(drTemp["Inch"].ToString());
                                    model.Overproof = decimal.Parse(drTemp["Overproof"].ToString());
                                    model.Speed2 = decimal.Parse(drTemp["Speed2"].ToString());
                                    model.Speed3 = decimal.Parse(drTemp["Speed3"].ToString());
                                }
                            }
                        }
                    }
                }

                if (listWorkCommandModels.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
                return false;
            }
        }
        #endregion

        #region 本地模式-获取当前工作队列
        /// <summary>
        /// Loads the first work command into the last element of qScaleSchedulingModels. That
        /// element's two formula lists are replaced with new empty lists first, so it is left
        /// without formulas even when there is no command and false is returned. When there is a
        /// command, its header fields go to both the element and RealTimeValue_2412MS, isWeighing
        /// is set, and each formula is copied into a new FormulaModel. Later changes to
        /// listWorkCommandModels, such as those from UpdateFormulaDetail, therefore do not reach
        /// the queued element.
        /// </summary>
        private bool UpdateEndQueue()
        {
            try
            {
                if (qScaleSchedulingModels.Count > 0)
                {
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels = new List<FormulaModel>();
                    if (listWorkCommandModels.Count > 0)
                    {
                        RealTimeValue_2412MS.CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        RealTimeValue_2412MS.CurrentWorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).ProductNo = listWorkCommandModels[0].ProductNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).Batch = listWorkCommandModels[0].Batch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isWeighing = true;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isComplete = listWorkCommandModels[0].isComplete;

                        if (listWorkCommandModels[0].listOutsideFormulaModels != null)
                        {
                            FormulaModel model_fm = new FormulaModel();
                            foreach (FormulaModel model in listWorkCommandModels[0].listOutsideFormulaModels)
                            {
                                model_fm = new FormulaModel();
                                model_fm.WorkOrderNo = model.WorkOrderNo;
                                model_fm.SetValue = model.SetValue;
                                model_fm.Speed2 = model.Speed2;
                                model_fm.Speed3 = model.Speed3;
                                model_fm.ChannelNo = model.ChannelNo;
                                model_fm.MaterialNo = model.MaterialNo;
                                model_fm.MaterialName = model.MaterialName;
                                model_fm.ChannelNo_Sort = model.ChannelNo_Sort;
                                model_fm.Inch = model.Inch;
                                model_fm.Overproof = model.Overproof;
                                model_fm.OverproofUp = model_fm.Overproof;
                                // The copy recomputes its limits from its own SetValue and
                                // Overproof. For example, 50 and 51 give 51 up and 49 down.
                                model_fm.OverproofDown = model_fm.SetValue - (model_fm.Overproof - model_fm.SetValue);
                                model_fm.Drop = model.Drop;
                                qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels.Add(model_fm);
                            }
                        }

                        if (listWorkCommandModels[0].listFormulaModels != null)
                        {
                            FormulaModel model_fm = new FormulaModel();
                            foreach (FormulaModel model in listWorkCommandModels[0].listFormulaModels)
                            {
                                // Channel copies get no OverproofUp or OverproofDown, unlike the
                                // outside copies above.
                                model_fm = new FormulaModel();
                                model_fm.WorkOrderNo = model.WorkOrderNo;
                                model_fm.SetValue = model.SetValue;
                                model_fm.Speed2 = model.Speed2;
                                model_fm.Speed3 = model.Speed3;
                                model_fm.ChannelNo = model.ChannelNo;
                                model_fm.MaterialNo = model.MaterialNo;
                                model_fm.MaterialName = model.MaterialName;
                                model_fm.ChannelNo_Sort = model.ChannelNo_Sort;
                                model_fm.Inch = model.Inch;
                                model_fm.Overproof = model.Overproof;
                                model_fm.Drop = model.Drop;
                                qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(model_fm);
                            }
                            // This is the only place that returns true. A null channel list gives
                            // false even though the header and outside formulas were already
                            // written.
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
                return false;
            }
        }
        #endregion

        #region 本地模式-获取当前工作队列--最后一笔空单
        /// <summary>
        /// Turns the last element of qScaleSchedulingModels into a blank entry. Both formula lists
        /// are replaced, WorkOrderNo and Batch are cleared and isWeighing is set false, while
        /// ProductNo and CurrentBatch keep their previous values. Returns true also when the queue
        /// is empty and nothing changed; only an exception gives false.
        /// </summary>
        private bool UpdateEndEmptyQueue()
        {
            try
            {
                if (qScaleSchedulingModels.Count > 0)
                {
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo = "";
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).Batch = 0;
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isWeighing = false;

                    if (strChannelNo != null)
                    {
                        FormulaModel fm = new FormulaModel();
                        // Adds one placeholder per configured channel, as GetFormulaDetail builds
                        // one entry per channel. The channel text is stored in WorkOrderNo and
                        // ChannelNo stays unset.
                        foreach (string str in strChannelNo)
                        {
                            fm = new FormulaModel();
                            fm.WorkOrderNo = str;
                            qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(fm);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);//写日志
                return false;
            }
        }
        #endregion
    }
}
