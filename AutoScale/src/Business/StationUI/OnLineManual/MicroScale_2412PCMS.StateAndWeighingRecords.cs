using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using static Common.Log;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// The state, queue and delegates of MicroScale and the members this station's slices and
    /// its host (AotoManualScale2412) use, in the form of MicroScale and MicroScaleHMI.
    /// </summary>
    public partial class MicroScale_2412PCMS : UserControl
    {
        /// <summary>
        /// Batches waiting for the manual scale, and the completion barcodes of the automatic and
        /// the manual part of each batch; MSReset clears them.
        /// </summary>
        public Queue<ScaleSchedulingNotify> qMSScaleSchedulingModels = new Queue<ScaleSchedulingNotify>();
        public List<WorkOrderCompletionBarcodeModel> listWorkOrderCompletionBarcodeModels = new List<WorkOrderCompletionBarcodeModel>();
        public List<WorkOrderCompletionBarcodeModel> listMSWorkOrderCompletionBarcodeModels = new List<WorkOrderCompletionBarcodeModel>();

        public delegate void WorkOrderBarcodePrintArgs(string workOrderNo);
        /// <summary>
        /// Raised with the work order whose manual-scale record was stored, so the host shows its
        /// barcode print state.
        /// </summary>
        public event WorkOrderBarcodePrintArgs WorkOrderBarcodePrintEvent;

        /// <summary>
        /// Registered under the name "MState"; the change callback copies the new value into the
        /// MState property, so both always hold the same value.
        /// </summary>
        public static readonly DependencyProperty xStateMachine =
            DependencyProperty.Register("MState", typeof(StateMachine), typeof(MicroScale_2412PCMS), new PropertyMetadata(StateMachine.IDLE, (p, args) =>
            {
                MicroScale_2412PCMS c = (MicroScale_2412PCMS)p;
                c.MState = (StateMachine)args.NewValue;
            }));
        public delegate void QueueChangeEventArgs();
        /// <summary>
        /// These are static, so every MicroScale instance shares one queue, one work-order list and
        /// one mode. They are what gets saved to and restored from the .dat and .ini files.
        /// </summary>
        public static Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify> qScaleSchedulingModels = new Queue<AutoScale.Business.PropertyUI.ScaleSchedulingNotify>();
        public static List<WorkCommandModel> listWorkCommandModels = new List<WorkCommandModel>();
        public static MeteringControl meteringControl = MeteringControl.MeteringDefault;
        public static RunningType runningType = RunningType.AUTO;
        public delegate void ManualRefresh(object obj);

        public delegate void BatchCompleteEventArgs(string WorkOrderNo, int Batch);

        /// <summary>
        /// Raised once a batch's weighing record is stored, so the host reloads the bucket stock.
        /// </summary>
        public event ManualRefresh manualRefresh;

        /// <summary>
        /// Switches the line between automatic and manual mode, whichever it is not in now. The
        /// PLC answers on its Auto/Manual signals, which set runningType.
        /// </summary>
        public void AutoManualMode()
        {
            AMChange(runningType != RunningType.AUTO);
        }

        /// <summary>
        /// Asks the PLC for automatic (true) or manual (false) mode through the Auto and Manual
        /// bits of the "Interaction" group.
        /// </summary>
        public void AMChange(bool isAuto)
        {
            AutoManualWrite(isAuto ? new string[] { "1", "0" } : new string[] { "0", "1" });
            arrLog = new ArrayList();
            arrLog.Add(StationName + (isAuto ? " 切换自动" : " 切换手动"));
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Action);
        }

        /// <summary>
        /// Called by the host before it exits: tells the PLC the PC is no longer ready.
        /// </summary>
        public void UserControlUnloaded()
        {
            WriteSysteReady("0");
        }

        /// <summary>
        /// Saves a finished batch with its weighing records on a worker, then reports the batch to
        /// BatchComplete and manualRefresh and refreshes the queue.
        /// </summary>
        protected void AddWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                BackgroundWorker back = new BackgroundWorker();
                back.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                {
                    try
                    {
                        bool addRecord = b_WeighingRecord.AddWeighingRecordMS(workOrderCompletionBarcodeModel, false);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                    }
                });
                back.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args) =>
                {
                    if (BatchComplete != null)
                        BatchComplete(workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.Batch);
                    if (manualRefresh != null)
                        manualRefresh(workOrderCompletionBarcodeModel);
                    UpdateQueue();
                    back.Dispose();
                });
                back.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        private void AddWeighingRecordMS(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel, bool ExistAuto)
        {
            try
            {
                BackgroundWorker back = new BackgroundWorker();
                back.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                {
                    try
                    {
                        b_WeighingRecord.AddWeighingRecordMS(workOrderCompletionBarcodeModel, ExistAuto);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                    }
                });
                back.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args) =>
                {
                    // A mixed batch, with auto materials, leaves the work-order state alone; only
                    // a manual-only batch updates it. State 3 is used when the order is complete,
                    // otherwise 1.
                    if (!ExistAuto && workOrderCompletionBarcodeModel.FinishBatch <= workOrderCompletionBarcodeModel.Batch)
                    {
                        b_WorkOrder.UpdateWorkOrderState(workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.isComplete ? 3 : 1);
                        UpdateQueue();
                    }
                    // The manual scale shows which work order's barcodes are printed.
                    if (WorkOrderBarcodePrintEvent != null)
                        WorkOrderBarcodePrintEvent(workOrderCompletionBarcodeModel.WorkOrderNo);
                    back.Dispose();
                });
                back.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
    }
}
