/*
 * Holds process-wide state for the SMicroScale station, along with the same work-order helpers as
 * RealTimeValue_2412MS, here acting on SMicroScale's command models, scheduling entries and
 * ScaleIndex. Element 0 of listWorkCommandModels is treated as the order in production.
 * GetWorkOrderNo differs from the 2412 helper: barrels 1 to 12 each map straight to their own slot
 * instead of two barrels sharing one. Each helper logs its own exceptions and returns without
 * rethrowing.
 */
using AutoScale.Business.PropertyUI;
using AutoScale.Business.StationUI;
using Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// 2.0 微配
    /// </summary>
    public class SRealTimeValue
    {
        /// <summary>
        /// 实时称重信息
        /// </summary>
        public static SRealTimeWeighingNotify RealTimeWeighing = new SRealTimeWeighingNotify();

        /// <summary>
        /// 机器报警
        /// </summary>
        public static SAlarmNotify MachineAlarm = new SAlarmNotify();

        /// <summary>
        /// 称重错误信息
        /// </summary>
        public static ObservableCollection<WeighingErrorNotify> listWeighingErrorNotifys = new ObservableCollection<WeighingErrorNotify>();

        /// <summary>
        /// 手动自动
        /// </summary>
        public static AutoNotify AutoManualNotify = new AutoNotify();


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
        public static void UpdateWorkOrderBatch(string WorkOrderNo, int Batch, bool isComplete)
        {
            // Acts only when WorkOrderNo is the first command model and Batch is not below its
            // CurrentBatch; a different order number falls through and nothing changes.
            try
            {

                if (SMicroScale.listWorkCommandModels.Count > 0)
                {
                    //获取当前正在生产的工单
                    if (WorkOrderNo == SMicroScale.listWorkCommandModels[0].WorkOrderNo)
                    {
                        //工单批次
                        if (SMicroScale.listWorkCommandModels[0].CurrentBatch <= Batch)
                        {
                            //如果工单批次没有超过 则修改是否完成
                            if (SMicroScale.listWorkCommandModels[0].Batch > Batch)
                            {
                                // An incoming Batch still below the stored Batch keeps the
                                // caller's isComplete, while an equal or higher one forces true.
                                // Example: with stored 6, an incoming 4 takes the caller's flag
                                // and an incoming 6 marks the order complete.
                                SMicroScale.listWorkCommandModels[0].isComplete = isComplete;
                            }
                            else
                            {
                                SMicroScale.listWorkCommandModels[0].isComplete = true;
                            }
                            // The stored Batch now holds the incoming value, so later calls
                            // compare against it.
                            SMicroScale.listWorkCommandModels[0].Batch = Batch;
                            //修改调度表中的工单 对应的批次
                            for (int I = 0; I < SMicroScale.qScaleSchedulingModels.Count; I++)
                            {
                                // Copies the new batch and completion flag to every scheduling
                                // entry for this order.
                                if (SMicroScale.qScaleSchedulingModels.ElementAt(I).WorkOrderNo == WorkOrderNo)
                                {
                                    SMicroScale.qScaleSchedulingModels.ElementAt(I).Batch = Batch;
                                    SMicroScale.qScaleSchedulingModels.ElementAt(I).isComplete = SMicroScale.listWorkCommandModels[0].isComplete;
                                }

                            }
                        }
                        else //已完成工单
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs to the system log and swallows the error; updates made before the failure
                // remain.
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
                // Only barrel numbers 1 to 12 are accepted here.
                if (BarrelNo > 12 || BarrelNo <= 0)
                {
                    return "";
                }
                // There is no halving here: barrel 7 maps to slot 7 and reads ScaleIndex[6].
                int j = BarrelNo;
                if (SMicroScale.qScaleSchedulingModels.Count >= j)
                {
                    if (SMicroScale.ScaleIndex.Count() <= (j - 1))
                    {
                        return "";
                    }
                    // If ScaleIndex gives a position past the end, ElementAt throws and the catch
                    // returns an empty string.
                    return SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex[j - 1]).WorkOrderNo;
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
        /// Sets UpdateFormula only on the order in production; a mismatched order or an empty
        /// command list leaves everything unchanged.
        /// </summary>
        public static void UpdateWorkOrderParameter(string WorkOrderNo)
        {
            try
            {
                if (SMicroScale.listWorkCommandModels.Count > 0)
                {
                    if (WorkOrderNo == SMicroScale.listWorkCommandModels[0].WorkOrderNo)
                    {
                        SMicroScale.listWorkCommandModels[0].UpdateFormula = true;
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
                // Halves BucketNo like the 2412 helper, even though GetWorkOrderNo in this class
                // does not, so bucket 7 gives j = 4.
                int j = (int)Math.Ceiling((double)BucketNo / 2);
                if (SMicroScale.qScaleSchedulingModels.Count >= j)
                {
                    if (SMicroScale.ScaleIndex.Count() > (j - 1))
                    {
                        ScaleSchedulingNotify model = new ScaleSchedulingNotify();
                        // Checks the last j scheduling entries; with 12 entries and j = 4, these
                        // are positions 8 to 11.
                        for (int I = SMicroScale.qScaleSchedulingModels.Count() - j; I < SMicroScale.qScaleSchedulingModels.Count(); I++)
                        {
                            model = SMicroScale.qScaleSchedulingModels.ElementAt(I);
                            // Only non-null entries that are still weighing and match the order
                            // get isUpdate set.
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
