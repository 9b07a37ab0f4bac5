/*
 * Keeps shared static state for the packaging machine (manual and automatic weighing data, alarms,
 * error pop-ups, selectable and selected work orders, metering info, the barcode work order,
 * current batch and running state). It applies batch and formula updates to MicroScalePCMS's
 * command and scheduling lists. Updates consider only the first entry of
 * MicroScalePCMS.listWorkCommandModels and then mirror its batch and completion onto matching
 * scheduling entries. Barrel or bucket numbers are halved and rounded up into slots, and
 * ScaleIndex maps a slot to a position in qScaleSchedulingModels. Each method logs and swallows
 * its own exceptions.
 */
using AutoScale.Business.CustomModel;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.StationUI;
using AutoScale.Business.StationUI.OnLineManual;
using AutoScale.DAL;
using AutoScale.Model;
using Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// All members are static, so every caller reads and writes one shared copy.
    /// </summary>
    public class RealTimeValueMS
    {/// <summary>
     /// 微量程包装机 称重数据
     /// </summary>
        public static ManualWeightingParameter manualWeightingParameter = new ManualWeightingParameter();

        /// <summary>
        /// 微量程包装机 自动称重数据
        /// </summary>
        public static MSRealTimeWeighingNotify RealTimeWeighing = new MSRealTimeWeighingNotify();

        /// <summary>
        /// 微量程包装机 报错信息
        /// </summary>
        public static AlarmNotifyMS MachineAlarm = new AlarmNotifyMS();

        /// <summary>
        /// 微量程包装机 称出错信息弹框
        /// </summary>
        public static ObservableCollection<WeighingErrorNotify> listWeighingErrorNotifys = new ObservableCollection<WeighingErrorNotify>();

        /// <summary>
        /// 微量程包装机  AutoManualNotify
        /// </summary>
        public static AutoNotify AutoManualNotify = new AutoNotify();

        /// <summary>
        /// 微量程包装机 批次-生产工单计量信息
        /// </summary>
        public static MSWorkOrderMeteringNotify msWorkOrderMeteringNotify = new MSWorkOrderMeteringNotify();

        /// <summary>
        /// 微量程包装机 可选择工单列表
        /// </summary>
        public static ObservableCollection<MSWorkOrderNotify> listWorkOrderNotifys = new ObservableCollection<MSWorkOrderNotify>();

        /// <summary>
        /// 微量程包装机 已选择工单列表
        /// </summary>
        public static ObservableCollection<MSWorkOrderNotify> listMSWorkOrderNotifys = new ObservableCollection<MSWorkOrderNotify>();

        /// <summary>
        /// 当前批次
        /// </summary>
        public static int CurrentBatch = 0;

        /// <summary>
        /// 当前工单
        /// </summary>
        public static string CurrentWorkOrderNo = "";

        /// <summary>
        /// 微量程包装机 打印条码所需生产工单
        /// </summary>
        public static string PrintBarcodeWorkOrderNo = "";

        /// <summary>
        /// 称运行状态
        /// </summary>
        public static AutoScale.Business.StationUI.StateMachine runningState = AutoScale.Business.StationUI.StateMachine.Error;

        /// <summary>
        /// 更新生产工单批次
        /// </summary>
        public static void UpdateWorkOrderBatch(string WorkOrderNo, int Batch, bool isComplete)
        {
            // Returns nothing, so callers cannot tell whether the update took effect; an empty
            // list, another work order or a stale batch leave everything unchanged without notice.
            try
            {
                if (MicroScalePCMS.listWorkCommandModels.Count > 0)
                {
                    if (WorkOrderNo == MicroScalePCMS.listWorkCommandModels[0].WorkOrderNo)
                    {
                        // A Batch smaller than the command's CurrentBatch exits with no change,
                        // for example CurrentBatch 4 with Batch 2.
                        if (MicroScalePCMS.listWorkCommandModels[0].CurrentBatch > Batch)
                        {
                            return;
                        }
                        else
                        {
                            // This choice compares against the previous Batch, which is only
                            // replaced afterwards. Stored Batch 6 with incoming 5 keeps the
                            // caller's flag, while incoming 6 or 7 forces isComplete to true.
                            if (MicroScalePCMS.listWorkCommandModels[0].Batch > Batch)
                            {
                                MicroScalePCMS.listWorkCommandModels[0].isComplete = isComplete;
                            }
                            else
                            {
                                MicroScalePCMS.listWorkCommandModels[0].isComplete = true;
                            }
                        }
                        MicroScalePCMS.listWorkCommandModels[0].Batch = Batch;

                        // Each scheduling entry that shares the work order receives the new Batch
                        // and the command's resulting completion flag, not necessarily the
                        // isComplete argument.
                        for (int i = 0; i < MicroScalePCMS.qScaleSchedulingModels.Count; i++)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.ElementAt(i).WorkOrderNo == WorkOrderNo)
                            {
                                MicroScalePCMS.qScaleSchedulingModels.ElementAt(i).Batch = Batch;
                                MicroScalePCMS.qScaleSchedulingModels.ElementAt(i).isComplete = MicroScalePCMS.listWorkCommandModels[0].isComplete;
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
                // Barrel numbers above 20, and zero or below further down, give an empty string.
                if (BarrelNo > 20)
                {
                    return "";
                }
                if (BarrelNo > 0)
                {
                    // Barrels pair up per slot: barrel 4 gives Ceiling(2.0) = 2, and barrel 5
                    // gives 3.
                    int realValueCount = (int)Math.Ceiling(BarrelNo * 1.0 / 2);
                    if (MicroScalePCMS.qScaleSchedulingModels.Count < realValueCount)
                    {
                        return "";
                    }

                    // The slot is translated through ScaleIndex rather than used as a position
                    // directly, so barrel 5 reads ScaleIndex[2] to find its entry.
                    if (MicroScalePCMS.ScaleIndex.Count() > realValueCount - 1)
                    {
                        return MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex[realValueCount - 1]).WorkOrderNo;
                    }
                    return "";
                }
                return "";
            }
            catch (Exception ex)
            {
                // Errors, such as a ScaleIndex value past the end of qScaleSchedulingModels, are
                // logged and turned into an empty string.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.microScaleLog);
                return "";
            }
        }

        /// <summary>
        /// Marks the first command's formula for update only when its work order matches; nothing
        /// else changes.
        /// </summary>
        public static void UpdateWorkOrderParameter(string WorkOrderNo)
        {
            try
            {
                if (MicroScalePCMS.listWorkCommandModels.Count > 0)
                {
                    if (WorkOrderNo == MicroScalePCMS.listWorkCommandModels[0].WorkOrderNo)
                    {
                        MicroScalePCMS.listWorkCommandModels[0].UpdateFormula = true;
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
                // Bucket numbers map to slots the same way as barrels; BucketNo 0 gives 0, and the
                // loop then runs no times.
                int realValueCount = (int)Math.Ceiling(BucketNo * 1.0 / 2);
                if (MicroScalePCMS.qScaleSchedulingModels.Count >= realValueCount)
                {
                    if (MicroScalePCMS.ScaleIndex.Count() > realValueCount - 1)
                    {
                        ScaleSchedulingNotify scaleSchedulingNotify = new ScaleSchedulingNotify();
                        // Covers only the last realValueCount entries: 8 entries with BucketNo 3
                        // give realValueCount 2, so j runs 6, 7.
                        for (int j = MicroScalePCMS.qScaleSchedulingModels.Count() - realValueCount; j < MicroScalePCMS.qScaleSchedulingModels.Count(); j++)
                        {
                            scaleSchedulingNotify = MicroScalePCMS.qScaleSchedulingModels.ElementAt(j);
                            if (scaleSchedulingNotify != null)
                            {
                                // isUpdate is set only on entries that are still weighing and
                                // belong to the same work order.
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
