/*
 * Holds shared static state (weighing data, alarms, error pop-ups, auto/manual state, current
 * batch, work order and running state) and updates the batch and formula flags on
 * MicroScale_2412's command and scheduling lists. The update rules match those used for the other
 * machine lists, and barrel lookups accept numbers up to 24 rather than 20. Every method logs its
 * exceptions rather than throwing them.
 */
using AutoScale.Business.CustomModel;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.StationUI;
using AutoScale.DAL;
using AutoScale.Model;
using Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace AutoScale.Business.Common.SystemClass
{
    public class RealTimeValue_2412
    {
        /// <summary>
        /// 大静变件件称重数据
        /// </summary>
        public static RealTimeWeighingNotify_2412 RealTimeWeighing = new RealTimeWeighingNotify_2412();

        /// <summary>
        /// 大静变件件报错信息
        /// </summary>
        public static AlarmNotify_2412 MachineAlarm = new AlarmNotify_2412();

        /// <summary>
        /// 大静变件件称出错信息弹框
        /// </summary>
        public static ObservableCollection<WeighingErrorNotify> listWeighingErrorNotifys = new ObservableCollection<WeighingErrorNotify>();

        /// <summary>
        /// 大静变件件  AutoManualNotify
        /// </summary>
        public static AutoNotify AutoManualNotify = new AutoNotify();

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
        /// 更新生产工单批次
        /// </summary>
        public static void UpdateWorkOrderBatch(string WorkOrderNo, int Batch, bool isComplete)
        {
            // Acts only on the first command in MicroScale_2412.listWorkCommandModels, and only
            // when its work order matches; it returns nothing either way.
            try
            {
                if (MicroScale_2412.listWorkCommandModels.Count > 0)
                {
                    if (WorkOrderNo == MicroScale_2412.listWorkCommandModels[0].WorkOrderNo)
                    {
                        // Batches below the command's CurrentBatch are ignored outright and change
                        // no state.
                        if (MicroScale_2412.listWorkCommandModels[0].CurrentBatch > Batch)
                        {
                            return;
                        }
                        else
                        {
                            // The decision uses the stored Batch before it is replaced: stored 12
                            // with incoming 11 keeps the passed flag, while incoming 12 marks the
                            // command complete.
                            if (MicroScale_2412.listWorkCommandModels[0].Batch > Batch)
                            {
                                MicroScale_2412.listWorkCommandModels[0].isComplete = isComplete;
                            }
                            else
                            {
                                MicroScale_2412.listWorkCommandModels[0].isComplete = true;
                            }
                        }
                        MicroScale_2412.listWorkCommandModels[0].Batch = Batch;

                        // Mirrors the command's new batch and resulting completion onto every
                        // scheduling entry with the same work order number.
                        for (int i = 0; i < MicroScale_2412.qScaleSchedulingModels.Count; i++)
                        {
                            if (MicroScale_2412.qScaleSchedulingModels.ElementAt(i).WorkOrderNo == WorkOrderNo)
                            {
                                MicroScale_2412.qScaleSchedulingModels.ElementAt(i).Batch = Batch;
                                MicroScale_2412.qScaleSchedulingModels.ElementAt(i).isComplete = MicroScale_2412.listWorkCommandModels[0].isComplete;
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

        /// <summary>
        /// 获取生产工单
        /// </summary>
        public static string GetWorkOrderNo(int BarrelNo)
        {
            try
            {
                // The upper limit here is 24 barrels, giving up to 12 slots; barrel 24 gives slot
                // 12 and reads ScaleIndex[11].
                if (BarrelNo > 24)
                {
                    return "";
                }
                if (BarrelNo > 0)
                {
                    // Pairs of barrels share a slot, rounded up: barrel 23 gives Ceiling(11.5) =
                    // 12.
                    int realValueCount = (int)Math.Ceiling(BarrelNo * 1.0 / 2);
                    if (MicroScale_2412.qScaleSchedulingModels.Count < realValueCount)
                    {
                        return "";
                    }

                    // ScaleIndex must reach the slot, and its stored value, not the slot itself,
                    // selects the scheduling entry.
                    if (MicroScale_2412.ScaleIndex.Count() > realValueCount - 1)
                    {
                        return MicroScale_2412.qScaleSchedulingModels.ElementAt(MicroScale_2412.ScaleIndex[realValueCount - 1]).WorkOrderNo;
                    }
                    return "";
                }
                return "";
            }
            catch (Exception ex)
            {
                // Any exception, including an out-of-range ScaleIndex position passed to
                // ElementAt, is logged and ends as an empty string.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.microScaleLog);
                return "";
            }
        }

        /// <summary>
        /// Only a matching first command gets UpdateFormula set; other work orders are ignored.
        /// </summary>
        public static void UpdateWorkOrderParameter(string WorkOrderNo)
        {
            try
            {
                if (MicroScale_2412.listWorkCommandModels.Count > 0)
                {
                    if (WorkOrderNo == MicroScale_2412.listWorkCommandModels[0].WorkOrderNo)
                    {
                        MicroScale_2412.listWorkCommandModels[0].UpdateFormula = true;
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
                // A zero or negative BucketNo rounds to zero or below, so the loop starts at or
                // past the end and does nothing.
                int realValueCount = (int)Math.Ceiling(BucketNo * 1.0 / 2);
                if (MicroScale_2412.qScaleSchedulingModels.Count >= realValueCount)
                {
                    if (MicroScale_2412.ScaleIndex.Count() > realValueCount - 1)
                    {
                        ScaleSchedulingNotify scaleSchedulingNotify = new ScaleSchedulingNotify();
                        // Starts realValueCount entries before the end, so only the last entries
                        // are checked: with 5 entries, BucketNo 4 gives j = 3, 4.
                        for (int j = MicroScale_2412.qScaleSchedulingModels.Count() - realValueCount; j < MicroScale_2412.qScaleSchedulingModels.Count(); j++)
                        {
                            scaleSchedulingNotify = MicroScale_2412.qScaleSchedulingModels.ElementAt(j);
                            if (scaleSchedulingNotify != null)
                            {
                                // Entries not marked isWeighing are skipped even when their work
                                // order matches.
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
