/*
 * Holds shared static state (weighing data, alarms, error pop-ups, schedules, current batch, work
 * order and running state) and keeps work-order batch progress in step with MicroScale's command
 * and scheduling lists. Batch updates look only at the first entry of
 * MicroScale.listWorkCommandModels, then copy the new batch and completion flag onto every
 * scheduling entry with the same work order number. Barrel or bucket numbers map two to one onto
 * scheduling slots, and ScaleIndex turns a slot into a position in qScaleSchedulingModels. Each
 * method catches and logs its own exceptions instead of throwing them.
 */
using AutoScale.Business.CustomModel;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.StationUI;
using AutoScale.DAL;
using AutoScale.Model;
using Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace AutoScale.Business.Common.SystemClass
{
    public class RealTimeValue
    {
        /// <summary>
        /// 大静变件件称重数据
        /// </summary>
        public static RealTimeWeighingNotify RealTimeWeighing = new RealTimeWeighingNotify();

        /// <summary>
        /// 大静变件件报错信息
        /// </summary>
        public static AlarmNotify MachineAlarm = new AlarmNotify();

        /// <summary>
        /// 大静变件件称出错信息弹框
        /// </summary>
        public static ObservableCollection<WeighingErrorNotify> listWeighingErrorNotifys = new ObservableCollection<WeighingErrorNotify>();

        /// <summary>
        /// 大静变件件  AutoManualNotify
        /// </summary>
        public static AutoNotify AutoManualNotify = new AutoNotify();

        /// <summary>
        /// 大静变件件工单排程
        /// </summary>
        public static List<WoScheduleNotify> WoScheduleList = new List<WoScheduleNotify>();

        /// <summary>
        /// 大静变异常补单
        /// </summary>
        public static AbnormalRepairNotify AbnormalRepairNotify = new AbnormalRepairNotify();

        /// <summary>
        /// 大静变异常信息
        /// </summary>
        public static ObservableCollection<ErrorListNotify> AlarmLists = new ObservableCollection<ErrorListNotify>();

        /// <summary>
        /// 当前批次
        /// </summary>
        public static int CurrentBatch = 0;

        /// <summary>
        /// 当前工单
        /// </summary>
        public static string CurrentWorkOrderNo = "";

        /// <summary>
        /// 称运行状态
        /// </summary>
        public static AutoScale.Business.StationUI.StateMachine runningState = AutoScale.Business.StationUI.StateMachine.Error;


        /// <summary>
        /// Numbered batch counters, each starting at 0 and separate from CurrentBatch; the methods
        /// below neither read nor change them.
        /// </summary>
        public static int CurrentBatch_1 = 0;
        public static int CurrentBatch_2 = 0;
        public static int CurrentBatch_3 = 0;
        public static int CurrentBatch_4 = 0;
        public static int CurrentBatch_5 = 0;
        public static int CurrentBatch_6 = 0;
        public static int CurrentBatch_7 = 0;
        public static int CurrentBatch_8 = 0;


        public static string CurrentWorkOrderNo_1 = "";
        public static string CurrentWorkOrderNo_2 = "";
        public static string CurrentWorkOrderNo_3 = "";
        public static string CurrentWorkOrderNo_4 = "";
        public static string CurrentWorkOrderNo_5 = "";
        public static string CurrentWorkOrderNo_6 = "";
        public static string CurrentWorkOrderNo_7 = "";
        public static string CurrentWorkOrderNo_8 = "";

        public delegate void UpdateWorkOrderBatchSWSEventArgs(string MachineID, string WorkOrderNo, int Batch, bool isComplete);

        /// <summary>
        /// This is a plain public delegate field, not an event, so assigning it with = replaces any
        /// handler already attached, and it stays null until some code assigns it.
        /// </summary>
        public static UpdateWorkOrderBatchSWSEventArgs UpdateWorkOrderBatchSWS;

        /// <summary>
        /// 更新生产工单批次
        /// </summary>
        public static bool UpdateWorkOrderBatch(string WorkOrderNo, int Batch, bool isComplete)
        {
            // Becomes true only once the first command matches and the update is applied; an empty
            // command list, another work order, a stale batch or a logged exception all give
            // false.
            bool isBatchComplete = false;

            try
            {
                if (MicroScale.listWorkCommandModels.Count > 0)
                {
                    if (WorkOrderNo == MicroScale.listWorkCommandModels[0].WorkOrderNo)
                    {
                        // A batch behind the command's CurrentBatch is stale and is rejected
                        // before anything changes: CurrentBatch 5 with Batch 3 returns false.
                        if (MicroScale.listWorkCommandModels[0].CurrentBatch > Batch)
                        {
                            return false;
                        }
                        else
                        {
                            // The check uses the stored Batch before it is overwritten below.
                            // Stored Batch 10 with incoming 8 keeps the caller's isComplete, while
                            // incoming 10 or more forces isComplete to true.
                            if (MicroScale.listWorkCommandModels[0].Batch > Batch)
                            {
                                MicroScale.listWorkCommandModels[0].isComplete = isComplete;
                            }
                            else
                            {
                                MicroScale.listWorkCommandModels[0].isComplete = true;
                            }
                        }
                        MicroScale.listWorkCommandModels[0].Batch = Batch;

                        // Each scheduling entry with this work order gets the command's batch and
                        // its final completion flag, which can differ from the isComplete that was
                        // passed in.
                        for (int i = 0; i < MicroScale.qScaleSchedulingModels.Count; i++)
                        {
                            if (MicroScale.qScaleSchedulingModels.ElementAt(i).WorkOrderNo == WorkOrderNo)
                            {
                                MicroScale.qScaleSchedulingModels.ElementAt(i).Batch = Batch;
                                MicroScale.qScaleSchedulingModels.ElementAt(i).isComplete = MicroScale.listWorkCommandModels[0].isComplete;
                            }
                        }

                        // This is set even when no scheduling entry matched, because the command
                        // update alone counts as success.
                        isBatchComplete = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.microScaleLog);
            }

            return isBatchComplete;
        }

        /// <summary>
        /// Forwards to UpdateWorkOrderBatchSWS when a handler is set; with none assigned the call
        /// does nothing, and it reports no result.
        /// </summary>
        public static void UpdateWorkOrderBatch_SWS(string MachineID, string WorkOrderNo, int Batch, bool isComplete)
        {
            if (UpdateWorkOrderBatchSWS != null)
                UpdateWorkOrderBatchSWS(MachineID, WorkOrderNo, Batch, isComplete);
        }

        /// <summary>
        /// 获取生产工单
        /// </summary>
        public static string GetWorkOrderNo(int BarrelNo)
        {
            try
            {
                // Only barrels 1 to 20 can resolve; above 20 here, and zero or negative below, the
                // result is an empty string, not an error.
                if (BarrelNo > 20)
                {
                    return "";
                }
                if (BarrelNo > 0)
                {
                    // Two barrels share one slot: barrels 1 and 2 give slot 1, and barrel 7 gives
                    // Ceiling(3.5) = 4.
                    int realValueCount = (int)Math.Ceiling(BarrelNo * 1.0 / 2);
                    if (MicroScale.qScaleSchedulingModels.Count < realValueCount)
                    {
                        return "";
                    }

                    // ScaleIndex needs an entry for the slot, and that entry's value is the
                    // position in qScaleSchedulingModels. For barrel 7, ScaleIndex[3] picks the
                    // entry whose work order number is returned.
                    if (MicroScale.ScaleIndex.Count() > realValueCount - 1)
                    {
                        return MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex[realValueCount - 1]).WorkOrderNo;
                    }
                    return "";
                }
                return "";
            }
            catch (Exception ex)
            {
                // A ScaleIndex value outside qScaleSchedulingModels makes ElementAt throw, and
                // that case also ends here with an empty string.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.microScaleLog);
                return "";
            }
        }

        /// <summary>
        /// Flags the first command for a formula update only when its work order matches; other
        /// work orders and an empty list change nothing.
        /// </summary>
        public static void UpdateWorkOrderParameter(string WorkOrderNo)
        {
            try
            {
                if (MicroScale.listWorkCommandModels.Count > 0)
                {
                    if (WorkOrderNo == MicroScale.listWorkCommandModels[0].WorkOrderNo)
                    {
                        MicroScale.listWorkCommandModels[0].UpdateFormula = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.microScaleLog);
            }
        }

        public static void IsUpdateScaleFormula(string WorkOrderNo, int BucketNo)
        {
            try
            {
                // Uses the same two-per-slot mapping as GetWorkOrderNo; BucketNo 0 gives 0, so the
                // loop below runs no times.
                int realValueCount = (int)Math.Ceiling(BucketNo * 1.0 / 2);
                if (MicroScale.qScaleSchedulingModels.Count >= realValueCount)
                {
                    if (MicroScale.ScaleIndex.Count() > realValueCount - 1)
                    {
                        ScaleSchedulingNotify scaleSchedulingNotify = new ScaleSchedulingNotify();
                        // Walks only the last realValueCount entries: with 6 entries and BucketNo
                        // 5, realValueCount is 3 and j runs 3, 4, 5; the values in ScaleIndex are
                        // not used to choose entries.
                        for (int j = MicroScale.qScaleSchedulingModels.Count() - realValueCount; j < MicroScale.qScaleSchedulingModels.Count(); j++)
                        {
                            scaleSchedulingNotify = MicroScale.qScaleSchedulingModels.ElementAt(j);
                            if (scaleSchedulingNotify != null)
                            {
                                // Only entries still marked isWeighing that also carry this work
                                // order get isUpdate; all others are left as they are.
                                if (scaleSchedulingNotify.isWeighing)
                                {
                                    //上料完成
                                    if (scaleSchedulingNotify.WorkOrderNo == WorkOrderNo)
                                    {
                                        scaleSchedulingNotify.isUpdate = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.microScaleLog);
            }
        }
    }
}
