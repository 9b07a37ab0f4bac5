/*
 * Links a weighing station control to a PLC through the device service and to the work order
 * database. Two endless background tasks run. One reads the RealTimeWeighing/Measurement block
 * every 1.2 s, and a read-complete handler turns each returned point into a boolean on
 * RealTimeValue, H_DownLoad, H_UpLoad, H_Abnormal or MachineRealTime. The other sends loopbacks
 * and raises the PLC error state after 20 s of silence. SystemRun loads the current order into
 * listWorkCommandModels, rebuilds qScaleSchedulingModels with BarrelNum/2 idle slots and copies
 * the order into the tail slot. PCReady writes a value and then waits on isReady, which its
 * completion handler sets.
 */
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using Common;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using System.Threading.Tasks;
using DeviceService.Handshake;
using System.Windows.Markup;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale : UserControl
    {
        /// <summary>
        /// 订阅设备服务体系
        /// </summary>
        private void GetRealTimeMeasurement()
        {
            // The try covers the device lookup and the task start; once started, the loop runs on
            // its own task after this method has returned. If the RealTimeWeighing group is
            // missing, FirstOrDefault yields null and the dereference of listDevices throws here.
            // The error is logged and no polling starts.
            try
            {
                var RealTimeMeasurement = deviceService.listGroups
                   .Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices
                   .Where(t => t.Title == "Measurement").FirstOrDefault();
                // The loop has no exit condition, so polling lasts as long as the process. Each
                // pass issues one series read of RealTimeMeasurement.Length points starting at its
                // IO_Address. No result is used here; the returned points are handled in
                // FpRealTimeMeasurement_ReadSeriesDataComplete.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        FpRealTimeMeasurement.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port),
                                deviceService.StationNo, DeviceService.CommandCode.SeriesRead, RealTimeMeasurement.IO_Address, RealTimeMeasurement.Length);
                        // The 1200 ms pause sets the poll rate: about one read every 1.2 s, plus
                        // however long ReadSeriesData takes to return.
                        System.Threading.Thread.Sleep(1200);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Hook with an empty body, called from the read handler for M1031, M1185 and M1186 with
        /// the address and its decoded flag. A subclass overrides it to react to those three
        /// points; without an override their values are dropped.
        /// </summary>
        protected virtual void RealTimeMeasurement(string IO_Address, bool IOValue)
        {

        }

        /// <summary>
        /// Translates one batch of read results into flags. Each key is matched against a fixed
        /// address list. A value of exactly "1" becomes true, and any other string, including "0"
        /// or "", becomes false. Keys not listed are ignored, and an address absent from the batch
        /// leaves its flag unchanged. Example: {"M0983":"1","M1155":"0"} sets
        /// RealTimeWeighing.NO_Metering_3 to true and MachineRealTime.Auto to false.
        /// </summary>
        private void FpRealTimeMeasurement_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                foreach (var IO_Address in pointValue.Keys)
                {
                    switch (IO_Address)
                    {
                        // M0981 to M1000 map in order onto NO_Metering_1 to NO_Metering_20, so the
                        // flag number is the address minus 980; for example M0990 sets
                        // NO_Metering_10.
                        case "M0981":
                            RealTimeValue.RealTimeWeighing.NO_Metering_1 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0982":
                            RealTimeValue.RealTimeWeighing.NO_Metering_2 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0983":
                            RealTimeValue.RealTimeWeighing.NO_Metering_3 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0984":
                            RealTimeValue.RealTimeWeighing.NO_Metering_4 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0985":
                            RealTimeValue.RealTimeWeighing.NO_Metering_5 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0986":
                            RealTimeValue.RealTimeWeighing.NO_Metering_6 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0987":
                            RealTimeValue.RealTimeWeighing.NO_Metering_7 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0988":
                            RealTimeValue.RealTimeWeighing.NO_Metering_8 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0989":
                            RealTimeValue.RealTimeWeighing.NO_Metering_9 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0990":
                            RealTimeValue.RealTimeWeighing.NO_Metering_10 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0991":
                            RealTimeValue.RealTimeWeighing.NO_Metering_11 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0992":
                            RealTimeValue.RealTimeWeighing.NO_Metering_12 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0993":
                            RealTimeValue.RealTimeWeighing.NO_Metering_13 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0994":
                            RealTimeValue.RealTimeWeighing.NO_Metering_14 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0995":
                            RealTimeValue.RealTimeWeighing.NO_Metering_15 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0996":
                            RealTimeValue.RealTimeWeighing.NO_Metering_16 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0997":
                            RealTimeValue.RealTimeWeighing.NO_Metering_17 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0998":
                            RealTimeValue.RealTimeWeighing.NO_Metering_18 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M0999":
                            RealTimeValue.RealTimeWeighing.NO_Metering_19 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M1000":
                            RealTimeValue.RealTimeWeighing.NO_Metering_20 = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        // These four addresses feed the Start/Request pairs of H_DownLoad (M1101,
                        // M1102) and H_UpLoad (M1106, M1107). M1195 and M1196 below do the same
                        // for H_Abnormal.
                        case "M1101":
                            H_DownLoad.Start = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M1102":
                            H_DownLoad.Request = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M1106":
                            H_UpLoad.Start = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M1107":
                            H_UpLoad.Request = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        // These three addresses are not stored here but passed to the
                        // RealTimeMeasurement hook, so their effect depends entirely on an
                        // override.
                        case "M1031"://称粉机
                        case "M1185"://自动运行
                        case "M1186"://手动运行
                            RealTimeMeasurement(IO_Address, (pointValue[IO_Address].ToString() == "1" ? true : false));
                            break;
                        case "M1195":
                            H_Abnormal.Start = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M1196":
                            H_Abnormal.Request = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        // These are the MachineRealTime mode flags: M1151 Pause, M1154
                        // Measurement, M1156 Manual, M1155 Auto. Each is written independently, so
                        // Manual and Auto can both be true if the PLC reports both.
                        case "M1151"://暂停
                            MachineRealTime.Pause = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M1154"://测量
                            MachineRealTime.Measurement = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M1156"://手动
                            MachineRealTime.Manual = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                        case "M1155"://自动
                            MachineRealTime.Auto = pointValue[IO_Address].ToString() == "1" ? true : false;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while setting one flag is logged and ends the batch. Keys not yet
                // handled keep their previous values until the next poll.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 获取配方详情
        /// </summary>
        protected bool GetFormulaDetail()
        {
            // Builds the work command from the work order rows. Rows are grouped by a nine-field
            // key: order number, id, product, batch, state, jump flag, sort, dense rank and
            // current batch. Each group becomes one WorkCommandModel holding one FormulaModel per
            // strChannelNo entry, plus a separate list of rows that have no channel. Returns true
            // when listWorkCommandModels ends non-empty. The channel slots follow whatever
            // strChannelNo holds at call time; in SystemRun this method runs before
            // InitScaleQueue_ChannelNO rebuilds that array.
            try
            {
                #region 根据订单编号工位作业组合信息
                DataSet ds = b_WorkOrder.GetWorkOrder();
                // listWorkCommandModels is emptied first. When no table or no rows come back, the
                // result below is false.
                listWorkCommandModels.Clear();
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Only the first table of the DataSet is read; ConvertToList turns its rows
                    // into FormulaModel objects.
                    List<FormulaModel> listAllFormulaModels = chFormulaModel.ConvertToList(ds.Tables[0]);
                    //根据组合重新把（工位）工单作业详情做分组
                    List<IGrouping<(string WorkOrderNo, int WorkOrderid, string ProductNo, int Batch, short OrderState, bool IsJump, long Sort, long DenseRank, int CurrentBatch), FormulaModel>> lastValue = listAllFormulaModels
                        .GroupBy(w => (w.WorkOrderNo, w.WorkOrderid, w.ProductNo, w.Batch, w.OrderState, w.IsJump, w.Sort, w.DenseRank, w.CurrentBatch)).ToList();
                    // Every row in a group shares the key values, so the key alone supplies the
                    // command's header fields; the rows differ only in their per-material fields.
                    foreach (var a in lastValue)
                    {
                        // The list is cleared at the start of every group, so after the loop it
                        // holds at most one command, built from the last group. GroupBy yields
                        // groups in order of first appearance. With rows keyed K1, K2, K1, the
                        // groups are K1 then K2, and only K2's command remains.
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
                        // A freshly loaded command starts with isComplete true and UpdateFormula
                        // false; UpdateEndQueue later copies isComplete into the queue tail.
                        WorkCommandModel.isComplete = true;
                        WorkCommandModel.CurrentBatch = a.Key.CurrentBatch;
                        WorkCommandModel.UpdateFormula = false;//根据是否修改配方，默认否  

                        List<FormulaModel> listFormula = a.ToList();
                        #region 通道物料
                        // One FormulaModel is created per configured channel, in strChannelNo
                        // order, so listFormulaModels always has strChannelNo.Length entries even
                        // when the order uses fewer channels. A channel without a matching row
                        // stays a placeholder holding only ChannelNo and ChannelNo_Sort. Example:
                        // with channels NO.01 and NO.02 and one row for NO.02, entry 1 is an empty
                        // NO.01 with sort 1, and entry 2 is the NO.02 row with sort 2.
                        for (int i = 0; i < strChannelNo.Length; i++)
                        {
                            FormulaModel FormulaModel = new FormulaModel();
                            FormulaModel.ChannelNo = strChannelNo[i];
                            //为页面排序
                            FormulaModel.ChannelNo_Sort = (i + 1);

                            // Only the first row with this channel is copied, because of the break
                            // below; further rows for the same channel in the group are dropped.
                            // Rows whose non-empty channel is not in strChannelNo reach neither
                            // list.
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
                        #endregion

                        #region 外端物料
                        // Rows with an empty or null ChannelNo are the outside materials. All of
                        // them are kept in group order, with no channel slot and no
                        // ChannelNo_Sort.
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
                        #endregion

                        listWorkCommandModels.Add(WorkCommandModel);
                    }
                }
                // This is also false when the table had no rows, since the group loop never ran
                // and the list stays cleared.
                if (listWorkCommandModels.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // If GetWorkOrder throws, listWorkCommandModels keeps its previous content. Any
                // later exception happens after a Clear, so the list is left empty alongside the
                // false result.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Refreshes the tuning values of the loaded command for one work order, using
        /// GetWorkOrderUpdateParameter. Only Drop, Inch, Overproof, Speed2 and Speed3 are
        /// overwritten, and only on listWorkCommandModels[0]; set values, tolerances and materials
        /// stay as loaded. The result reports whether listWorkCommandModels is non-empty, not
        /// whether any row matched.
        /// </summary>
        protected bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrderUpdateParameter(strWorkOrderNO);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // The refresh runs only when the command has exactly BarrelNum channel
                    // entries, meaning strChannelNo was built with the current BarrelNum.
                    // Otherwise nothing changes and true can still be returned. An empty
                    // listWorkCommandModels makes the [0] index throw, which is logged and returns
                    // false.
                    if (listWorkCommandModels[0].listFormulaModels.Count == BarrelNum)
                    {
                        foreach (var item in listWorkCommandModels[0].listFormulaModels)
                        {
                            // Every row whose ChannelNo matches the entry is applied in turn, so
                            // with duplicate rows for one channel the last one wins. decimal.Parse
                            // follows the current culture and throws on an empty or non-numeric
                            // cell. That exception stops the loop, and entries updated before it
                            // keep their new values.
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                if (item.ChannelNo == dr["ChannelNo"].ToString())
                                {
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
        /// Loads listWorkCommandModels[0] into the last element of qScaleSchedulingModels, the slot
        /// most recently enqueued. Both formula lists of that slot are replaced first, so their
        /// earlier contents are discarded even when false is returned later. Returns false when the
        /// queue is empty, when there is no command, or when the command's channel list is null.
        /// Returns true once the channel list has been copied.
        /// </summary>
        protected bool UpdateEndQueue()
        {
            try
            {
                if (qScaleSchedulingModels.Count > 0)
                {
                    // ElementAt(Count - 1) walks the queue from its front on every call. Each
                    // assignment in this method targets the same tail object.
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels = new List<FormulaModel>();
                    qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listOutsideFormulaModels = new List<FormulaModel>();
                    if (listWorkCommandModels.Count > 0)
                    {
                        // The RealTimeValue current batch and work order number are set before the
                        // tail slot, so they change even if a later step throws.
                        RealTimeValue.CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        RealTimeValue.CurrentWorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderNo = listWorkCommandModels[0].WorkOrderNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).CurrentBatch = listWorkCommandModels[0].CurrentBatch;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).ProductNo = listWorkCommandModels[0].ProductNo;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).Batch = listWorkCommandModels[0].Batch;
                        // isWeighing marks the slot as holding a live order; UpdateEndEmptyQueue
                        // sets it back to false.
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isWeighing = true;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).isComplete = listWorkCommandModels[0].isComplete;
                        qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).WorkOrderid = listWorkCommandModels[0].WorkOrderid;

                        #region 外端物料
                        if (listWorkCommandModels[0].listOutsideFormulaModels != null)
                        {
                            // Each outside material is copied into a new FormulaModel, so later
                            // edits to listWorkCommandModels, such as those made by
                            // UpdateFormulaDetail, do not reach the queue. Only the listed fields
                            // are copied. Batch, DenseRank, Flag, OrderState, ProductNo and Sort
                            // keep FormulaModel's defaults.
                            foreach (var item in listWorkCommandModels[0].listOutsideFormulaModels)
                            {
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
                        #endregion

                        #region 通道物
                        if (listWorkCommandModels[0].listFormulaModels != null)
                        {
                            // Channel entries, including placeholders for unused channels, are
                            // copied with the same field set. The tail therefore gets as many
                            // channel rows as strChannelNo had when GetFormulaDetail ran.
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
                        #endregion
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
            // Resets the queue tail to an idle slot: an empty outside list, a blank work order,
            // batch and current batch set to 0, and isWeighing false. ProductNo, WorkOrderid and
            // isComplete are not touched and keep the last order's values. Returns true even when
            // the queue is empty and nothing was reset; returns false only after a logged
            // exception.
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
                    #region 通道物料
                    // One placeholder FormulaModel is added per strChannelNo entry, so the idle
                    // slot keeps the same channel count as a loaded one. When strChannelNo is
                    // null, the channel list stays empty.
                    if (strChannelNo != null)
                    {
                        foreach (var item in strChannelNo)
                        {
                            FormulaModel FormulaModel = new FormulaModel();
                            FormulaModel.WorkOrderNo = item;
                            qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1).listFormulaModels.Add(FormulaModel);
                        }
                    }
                    #endregion
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return false;
            }
        }
        #region 称粉机连接(start)

        /// <summary>
        /// 系统启动
        /// </summary>
        public virtual int SystemRun()
        {
            // Starts a run and returns 0 on success or 1 on any failure. The order matters.
            // GetFormulaDetail fills listWorkCommandModels, then InitScaleQueue_ChannelNO clears
            // and rebuilds the queue and strChannelNo, then UpdateEndQueue writes the command into
            // the new tail. Calling UpdateEndQueue before the rebuild would load a slot that the
            // Clear discards. UpdateEndQueue's result is not checked, so a run with an empty tail
            // still counts as success.
            try
            {
                #region 业务
                if (GetFormulaDetail())
                {
                    //初始化队列
                    bool scale_ChannelNo = InitScaleQueue_ChannelNO();
                    UpdateEndQueue();
                    if (scale_ChannelNo)
                    {
                        #region PC运行
                        //指示PC已启动运行
                        StartupRun();
                        // Before signalling readiness, the correct barcode and the weighing error
                        // notifications left from a previous run are cleared, and
                        // MachineRealTime.Ready is raised.
                        RealTimeValue.RealTimeWeighing.CorrectBarcode = "";
                        RealTimeValue.listWeighingErrorNotifys.Clear();
                        MachineRealTime.Ready = true;
                        // Dispatcher.Invoke runs the assignment on the thread that owns btnStart
                        // and blocks until it finishes. So 0 is returned only after MState has
                        // become Ready.
                        btnStart.Dispatcher.Invoke(new Action(() => 
                        {
                            MState = StateMachine.Ready;
                        }));
                        return 0;
                        #endregion 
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
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return 1;
            }
        }

        /// <summary>
        /// Gives derived classes access to the private PCReady. The caller is blocked for up to
        /// about 3 s while the first write is awaited.
        /// </summary>
        protected void WriteSysteReady(string strValue)
        {
            PCReady(strValue);
        }

        /// <summary>
        /// Writes strValue to the Interaction/PCReady device and waits for confirmation through
        /// isReady, which FpSystemReady_WriteSeriesDataComplete sets. Because isReady is cleared
        /// before the write, only a completion arriving after this point ends the wait.
        /// </summary>
        private void PCReady(string strValue)
        {
            try
            {
                isReady = false;
                var SystemReady = deviceService.listGroups
                   .Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices
                   .Where(t => t.Title == "PCReady").FirstOrDefault();
                FpSystemReady.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port),
                        deviceService.StationNo, DeviceService.CommandCode.SingleWiring, SystemReady.IO_Address, new string[] { strValue });

                #region 工作线程，主线程等待工作线程，主线程下面运行，如果没有3秒反馈，则再写一次
                // The calling thread waits here while the task polls isReady every 100 ms. The
                // condition timrCount * 100 < 3000 allows timrCount 0 to 29, which is 30 sleeps
                // and at most about 3 s. The task returns as soon as isReady is true.
                using (Task task = new Task(() =>
                {
                    int timrCount = 0;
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

                // Without confirmation, PCReady is called again on a BackgroundWorker thread,
                // which releases the current caller. Each retry clears isReady, rewrites the value
                // and waits another 3 s on its worker thread. Retries continue, with no limit,
                // until a completion sets isReady.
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
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Write-completion handler for the ready signal. isReady is set before anything else, so
        /// any completion ends PCReady's wait whatever values come back. Each reported point is
        /// logged with the station name, its address and its value passed through
        /// Function.GetIns().Convert16To10. arrLog is replaced on every call.
        /// </summary>
        private void FpSystemReady_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isReady = true;
                arrLog = new ArrayList();
                foreach (var IO_Address in pointValue.Keys)
                {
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
            // Builds the station layout from BarrelNum. ScaleIndex gets BarrelNum/2 entries
            // counting down, strChannelNo gets BarrelNum labels, and the queue is emptied and
            // refilled with BarrelNum/2 idle slots. With BarrelNum 8, ScaleIndex is {3,2,1,0}, the
            // labels run NO.01 to NO.08, and there are four slots. An odd BarrelNum rounds the
            // half down, so 9 gives four slots and nine labels.
            try
            {
                // j counts up while i counts down, so ScaleIndex[k] equals Length - 1 - k.
                ScaleIndex = new int[BarrelNum / 2];
                int j = 0;
                for (int i = ScaleIndex.Length - 1; i >= 0; i--)
                {
                    ScaleIndex[j] = i;
                    j++;
                }

                strChannelNo = new string[BarrelNum];
                for (int i = 0; i < strChannelNo.Length; i++)
                {
                    // The "00" format pads to two digits, so 1 gives NO.01 and 12 gives NO.12;
                    // from 100 on, the label grows to three digits, as in NO.100.
                    strChannelNo[i] = "NO." + (i + 1).ToString("00");
                }

                //初始化队列
                qScaleSchedulingModels.Clear();
                // The preceding Clear discards every queued slot, including one already loaded by
                // UpdateEndQueue, so this method must run before that call. When it returns,
                // ScaleModel refers to the last slot enqueued, which is the tail that
                // UpdateEndQueue and UpdateEndEmptyQueue address.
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
        #endregion

        #region 心跳
        /// <summary>
        /// 心跳接口
        /// </summary>
        private void TestPLCState()
        {
            // Starts the heartbeat, an endless task that pings the PLC with a loopback and treats
            // silence as a lost connection. isState is the flag it shares with
            // FpConnectionStatus_LoopBackComplete.
            try
            {
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        // The first pass sleeps for whatever sleepTime held when the task started;
                        // every later pass uses 10000 ms. A cycle is therefore a 10 s pause, one
                        // loopback, and a wait of up to 20 s.
                        System.Threading.Thread.Sleep(sleepTime);
                        // isState is cleared before sending, so only a reply arriving after this
                        // point ends the wait.
                        isState = false;
                        GC.Collect();
                        FpConnectionStatus.LoopBack(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.LOOPBACK, "ABC");

                        sleepTime = 10000;
                        int timrCount = 0;
                        // The condition timrCount * 100 < 20000 allows 200 polls of 100 ms, about
                        // 20 s. A reply breaks out early. A timeout calls isPLCStateChange(false),
                        // and this repeats after every further cycle that times out.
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

        /// <summary>
        /// Any non-empty loopback reply counts as proof of connection, whatever its content. An
        /// empty reply is ignored, so the heartbeat loop times out and reports the PLC as lost.
        /// Each good reply calls isPLCStateChange(true).
        /// </summary>
        private void FpConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue.Count > 0)
                {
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
        /// 监听PLC状态改变
        /// </summary>
        /// <param name="isConnection"></param>
        private void isPLCStateChange(bool isConnection)
        {
            // Applies one heartbeat result. MachineRealTime.PLCError and isCurrentConnection are
            // written on every call, whether the state changed or not.
            try
            {
                MachineRealTime.PLCError = !isConnection;
                isCurrentConnection = isConnection;
                if (isConnection)
                {
                    // On a good reply while RunningState is Error, MState is reassigned to its own
                    // value on the UI thread, which runs the MState setter again. RunningState is
                    // not changed here, so this block repeats on every good heartbeat until other
                    // code moves the state out of Error.
                    if (RunningState == StateMachine.Error)
                    {
                        #region 状态机轮询
                        btnStart.Dispatcher.Invoke(new Action(() =>
                        {
                            MState = MState;
                        }));
                        // Button set 1 is shown for AUTO and set 2 for Manual; any other
                        // runningType shows no button set.
                        switch (runningType)
                        {
                            case RunningType.AUTO:
                                showButton(1);
                                break;
                            case RunningType.Manual:
                                showButton(2);
                                break;
                        }
                        #endregion
                    }
                }
                else
                {
                    // Only the first failure acts: it sets both RunningState and
                    // RealTimeValue.runningState to Error and shows button set 0. Later failures
                    // find Error already set and change nothing more.
                    if (RunningState != StateMachine.Error)
                    {
                        RealTimeValue.runningState = StateMachine.Error;
                        RunningState = StateMachine.Error;
                        #region 状态机轮询
                        showButton(0);
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion 心跳
    }
}
