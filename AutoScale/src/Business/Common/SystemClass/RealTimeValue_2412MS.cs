/*
 * Holds process-wide state for the 2412 micro scale station, along with helpers that keep its work
 * orders and scheduling entries in step. The static notify objects and observable collections are
 * shared with the UI and other code. The helpers work on MicroScale_2412PCMS: they treat element 0
 * of listWorkCommandModels as the order in production and use ScaleIndex to map a scale slot to a
 * position in qScaleSchedulingModels. Barrel numbers 1 to 24 fold in pairs onto 12 slots. Every
 * helper catches its own exceptions, logs them to the system log and returns quietly;
 * GetWorkOrderNo then returns an empty string.
 */
using AutoScale.Business.PropertyUI;
using AutoScale.Business.StationUI;
using AutoScale.Business.StationUI.OnLineManual;
using Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// All members are static, so one set of values is shared by every caller in the process.
    /// </summary>
    public class RealTimeValue_2412MS
    {
        /// <summary>
        /// 实时称重信息
        /// </summary>
        public static RealTimeWeighingNotify_2412MS RealTimeWeighing = new RealTimeWeighingNotify_2412MS();

        /// <summary>
        /// 机器报警
        /// </summary>
        public static AlarmNotify_2412MS MachineAlarm = new AlarmNotify_2412MS();

        /// <summary>
        /// 称重错误信息
        /// </summary>
        public static ObservableCollection<WeighingErrorNotify> listWeighingErrorNotifys = new ObservableCollection<WeighingErrorNotify>();

        /// <summary>
        /// 手动自动
        /// </summary>
        public static AutoNotify AutoManualNotify = new AutoNotify();

        /// <summary>
        /// 生产称重信息
        /// </summary>
        public static MSWorkOrderMeteringNotify msWorkOrderMeteringNotify = new MSWorkOrderMeteringNotify();

        /// <summary>
        /// 称量工单信息 注：桶成对放列表
        /// </summary>
        public static ObservableCollection<MSWorkOrderNotify> listWorkOrderNotifys = new ObservableCollection<MSWorkOrderNotify>();

        /// <summary>
        /// 称量工单信息 注：首称 缺桶 为空
        /// </summary>
        public static ObservableCollection<MSWorkOrderNotify> listMSWorkOrderNotifys = new ObservableCollection<MSWorkOrderNotify>();

        /// <summary>
        /// 转盘生产批次
        /// </summary>
        public static int CurrentBatch = 0;
        /// <summary>
        /// 当前工单
        /// </summary>
        public static string CurrentWorkOrderNo = "";

        /// <summary>
        /// Starts as Error and keeps that value until other code assigns a state.
        /// </summary>
        public static StateMachine runningState = StateMachine.Error;

        #region 修改工单批次（工单批次完成）
        /// <summary>
        /// 修改工单批次
        /// </summary>
        /// <param name="WorkOrderNo">工单</param>
        /// <param name="Batch">实际转盘批次</param>
        /// <param name="isComplete">工单是否完成</param>
        public static void UpdateWorkOrderBatch(string WorkOrderNo, int Batch, bool isComplete)
        {
            // Changes anything only when WorkOrderNo matches the first command model and Batch is
            // not below its CurrentBatch; otherwise it returns without touching state.
            try
            {

                if (MicroScale_2412PCMS.listWorkCommandModels.Count > 0)
                {
                    //获取当前正在生产的工单
                    if (WorkOrderNo == MicroScale_2412PCMS.listWorkCommandModels[0].WorkOrderNo)
                    {
                        //工单批次
                        if (MicroScale_2412PCMS.listWorkCommandModels[0].CurrentBatch <= Batch)
                        {
                            //如果工单批次没有超过 则修改是否完成
                            if (MicroScale_2412PCMS.listWorkCommandModels[0].Batch > Batch)
                            {
                                // An incoming Batch still below the stored Batch keeps the
                                // caller's isComplete. Example: with stored Batch 5 and
                                // CurrentBatch 2, a call with 3 passes the check and takes
                                // isComplete as given, while a call with 5 or more forces
                                // completion.
                                MicroScale_2412PCMS.listWorkCommandModels[0].isComplete = isComplete;
                            }
                            else
                            {
                                MicroScale_2412PCMS.listWorkCommandModels[0].isComplete = true;
                            }
                            // The stored Batch is overwritten with the incoming value, so the next
                            // call compares against it; in the example above, a second call with 3
                            // finds 3 > 3 false and sets isComplete to true.
                            MicroScale_2412PCMS.listWorkCommandModels[0].Batch = Batch;
                            //修改调度表中的工单 对应的批次
                            for (int I = 0; I < MicroScale_2412PCMS.qScaleSchedulingModels.Count; I++)
                            {
                                // Every scheduling entry with the same order number gets the new
                                // batch and the completion flag just decided, so those entries
                                // agree with the command model.
                                if (MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(I).WorkOrderNo == WorkOrderNo)
                                {
                                    MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(I).Batch = Batch;
                                    MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(I).isComplete = MicroScale_2412PCMS.listWorkCommandModels[0].isComplete;
                                }

                            }
                        }
                        else //已完成工单
                        {
                            return;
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
                // Errors are logged and swallowed, and any changes made before the failure stay in
                // place.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SystemLog);
                return;
            }
        }
        #endregion

        #region 根据桶号获取工单号
        /// <param name="BarrelNo">桶头</param>
        /// <returns>返回当前工单</returns>
        public static string GetWorkOrderNo(int BarrelNo)
        {
            try
            {
                // Outside 1 to 24 there is no slot, so an empty string is returned without
                // touching the lists.
                if (BarrelNo > 24 || BarrelNo <= 0)
                {
                    return "";
                }
                // Two barrels share one slot: BarrelNo 7 gives 3.5, which rounds up to slot 4, the
                // same slot as barrel 8.
                int j = (int)Math.Ceiling((double)BarrelNo / 2);
                if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= j)
                {
                    // Returns empty when ScaleIndex has no entry for the slot; slot 4 needs at
                    // least four entries.
                    if (MicroScale_2412PCMS.ScaleIndex.Count() <= (j - 1))
                    {
                        return "";
                    }
                    // ScaleIndex[j - 1] gives the scheduling position for the slot; if that
                    // position is past the end, ElementAt throws and the catch returns an empty
                    // string.
                    return MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex[j - 1]).WorkOrderNo;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SystemLog);
                return "";
            }
        }
        #endregion

        #region 修改工单的配方信息
        /// <summary>
        /// Flags only the order currently in production; any other order number, or an empty
        /// command list, leaves state unchanged.
        /// </summary>
        public static void UpdateWorkOrderParameter(string WorkOrderNo)
        {
            try
            {
                if (MicroScale_2412PCMS.listWorkCommandModels.Count > 0)
                {
                    if (WorkOrderNo == MicroScale_2412PCMS.listWorkCommandModels[0].WorkOrderNo)
                    {
                        MicroScale_2412PCMS.listWorkCommandModels[0].UpdateFormula = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SystemLog);
                return;
            }
        }
        #endregion

        #region 修改工单称量配方完成更新配方
        public static void IsUpdateScaleFormula(string WorkOrderNo, int BucketNo)
        {
            try
            {
                // Uses the same pairwise fold as GetWorkOrderNo but has no range check; a BucketNo
                // of 0 or below gives j of 0 or less, so the loop starts at or past the end and
                // changes nothing.
                int j = (int)Math.Ceiling((double)BucketNo / 2);
                if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= j)
                {
                    if (MicroScale_2412PCMS.ScaleIndex.Count() > (j - 1))
                    {
                        ScaleSchedulingNotify model = new ScaleSchedulingNotify();
                        // Scans only the last j scheduling entries. Example: 12 entries and
                        // BucketNo 5 give j = 3, so positions 9, 10 and 11 are checked.
                        for (int I = MicroScale_2412PCMS.qScaleSchedulingModels.Count() - j; I < MicroScale_2412PCMS.qScaleSchedulingModels.Count(); I++)
                        {
                            model = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(I);
                            // Only non-null entries that are still weighing and belong to
                            // WorkOrderNo get isUpdate set.
                            if (model != null && model.isWeighing)
                            {
                                if (model.WorkOrderNo == WorkOrderNo)
                                {
                                    model.isUpdate = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SystemLog);
                return;
            }
        }
        #endregion
    }
}
