using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using static Common.Log;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// The state, queue and delegates of MicroScale and the members this station's slices and
    /// its host (AotoManualScale) use, in the form of MicroScale, MicroScale_2412PCMS and
    /// MicroScaleHMI.
    /// </summary>
    public partial class MicroScalePCMS : UserControl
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
        /// 是否直投配方: the newest queued batch holds materials for the manual scale. The flag
        /// goes to the batch (IsManualFormula) and on to the manual scale's work order;
        /// AutoSacleBatchComplete clears it once the automatic part is done.
        /// </summary>
        private bool IsManualFormula()
        {
            if (qScaleSchedulingModels.Count == 0)
                return false;
            ScaleSchedulingNotify scaleEnd = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
            scaleEnd.IsManualFormula = scaleEnd.listOutsideFormulaModels != null && scaleEnd.listOutsideFormulaModels.Count > 0;
            return scaleEnd.IsManualFormula;
        }

        /// <summary>
        /// Registered under the name "MState"; the change callback copies the new value into the
        /// MState property, so both always hold the same value.
        /// </summary>
        public static readonly DependencyProperty xStateMachine =
            DependencyProperty.Register("MState", typeof(StateMachine), typeof(MicroScalePCMS), new PropertyMetadata(StateMachine.IDLE, (p, args) =>
            {
                MicroScalePCMS c = (MicroScalePCMS)p;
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
        /// Maps one batch of controller bit readings, keyed by address, onto the shared
        /// MachineAlarm flags of RealTimeValueMS. Each recognised address drives exactly one
        /// boolean property. No address is written twice per batch, because dictionary keys are
        /// unique.
        /// </summary>
        private void FpAlarm_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The handler never lets an exception escape to the caller that raised the
            // read-complete event. Failures are only logged under the Alarm log type.
            try
            {
                // Only addresses present in this batch are written; any alarm whose address is
                // absent keeps its previous value, so a batch that omits an address never clears
                // that alarm. An empty dictionary changes nothing.
                foreach (var key in pointValue.Keys)
                {
                    // String switch matching is ordinal and exact, so keys must have the
                    // zero-padded four-digit form with an upper-case M. "M801" or "m0801" falls
                    // through and is ignored, as is any address with no case here. Case order has
                    // no effect on matching.
                    switch (key)
                    {
                        // MeteringTimeout positions 1 to 20 are contiguous: position n is at
                        // M0800+n, so M0801 is position 1 and M0820 is position 20.
                        case "M0801":
                            // A flag is set only when the value is exactly the string "1"
                            // (ordinal, case-sensitive). "0", "", " 1", "1.0" and "True" all clear
                            // it, so the reader must deliver bit values in that exact form.
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0802":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0803":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0804":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0805":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0806":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0807":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0808":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0809":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0810":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0811":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0812":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0813":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0814":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0815":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0816":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0817":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0818":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0819":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0820":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringTimeout_NO_20 = pointValue[key].ToString() == "1";
                            break;
                        // Positions 21 to 24 do not continue after M0820; they sit at M0897 to
                        // M0900. Position n maps to M0800+n for n 1 to 20 and to M0876+n for n 21
                        // to 24, so position 21 is M0897.

                        // MeteringOverproof positions 1 to 20 follow the timeouts directly, from
                        // M0821 to M0840.
                        case "M0821":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0822":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0823":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0824":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0825":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0826":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0827":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0828":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0829":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0830":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0831":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0832":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0833":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0834":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0835":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0836":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0837":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0838":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0839":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0840":
                            SystemClass.RealTimeValueMS.MachineAlarm.MeteringOverproof_NO_20 = pointValue[key].ToString() == "1";
                            break;
                        // Overproof positions 21 to 24 also jump. Position n is M0820+n for n 1 to
                        // 20 (M0821 to M0840) and M0880+n for n 21 to 24, so position 21 is M0901.

                        // WeightCheckingOverproof has 12 positions, against 24 for metering.
                        // Positions 1 to 10 are contiguous from M0841 to M0850.
                        case "M0841":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0842":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0843":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0844":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0845":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0846":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0847":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0848":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0849":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0850":
                            SystemClass.RealTimeValueMS.MachineAlarm.WeightCheckingOverproof_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // WeightCheckingOverproof 11 and 12 skip M0905. Position n is M0840+n for
                        // n 1 to 10 and M0895+n for n 11 and 12, so position 11 is M0906 and
                        // position 12 is M0907.

                        // MotorOverload has 12 positions. Positions 1 to 10 run from M0851 to
                        // M0860, right after the weight-check block.
                        case "M0851":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0852":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0853":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0854":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0855":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0856":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0857":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0858":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0859":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0860":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // MotorOverload 11 and 12 follow the overproof 21 to 24 block and the
                        // weight-check 11 and 12 block. Position n is M0850+n for n 1 to 10 and
                        // M0897+n for n 11 and 12, so position 11 is M0908.
                        // M0861 to M0870 are single station-wide alarms, one address each, with no
                        // position index. MotorOverload at M0865 is a separate flag from the
                        // per-position MotorOverload_NO_n flags.
                        case "M0861":
                            SystemClass.RealTimeValueMS.MachineAlarm.EmergencyStop = pointValue[key].ToString() == "1";
                            break;
                        case "M0862":
                            SystemClass.RealTimeValueMS.MachineAlarm.AbnormalLifting = pointValue[key].ToString() == "1";
                            break;
                        case "M0863":
                            SystemClass.RealTimeValueMS.MachineAlarm.TotalWeightOverproof = pointValue[key].ToString() == "1";
                            break;
                        case "M0864":
                            SystemClass.RealTimeValueMS.MachineAlarm.PLC_Communication_PLC = pointValue[key].ToString() == "1";
                            break;
                        case "M0865":
                            SystemClass.RealTimeValueMS.MachineAlarm.MotorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0866":
                            SystemClass.RealTimeValueMS.MachineAlarm.BarrelInsufficient = pointValue[key].ToString() == "1";
                            break;
                        case "M0867":
                            SystemClass.RealTimeValueMS.MachineAlarm.BarrelDischarge = pointValue[key].ToString() == "1";
                            break;
                        case "M0868":
                            SystemClass.RealTimeValueMS.MachineAlarm.DeliveryLocation = pointValue[key].ToString() == "1";
                            break;
                        case "M0869":
                            SystemClass.RealTimeValueMS.MachineAlarm.ManualIllegal = pointValue[key].ToString() == "1";
                            break;
                        case "M0870":
                            SystemClass.RealTimeValueMS.MachineAlarm.FailureBarrel = pointValue[key].ToString() == "1";
                            break;
                        // Abnormal positions 1 to 10 run contiguously from M0871 to M0880.
                        case "M0871":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0872":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0873":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0874":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0875":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0876":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0877":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0878":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0879":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0880":
                            SystemClass.RealTimeValueMS.MachineAlarm.Abnormal_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // Abnormal 11 and 12 come right after MotorOverload 12. Position n is
                        // M0870+n for n 1 to 10 and M0899+n for n 11 and 12, so position 11 is
                        // M0910.
                        // M0881 to M0884 are single alarms for the conveyors and the push rod
                        // cylinder.
                        case "M0881":
                            SystemClass.RealTimeValueMS.MachineAlarm.ConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0882":
                            SystemClass.RealTimeValueMS.MachineAlarm.RollerConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0883":
                            SystemClass.RealTimeValueMS.MachineAlarm.AbnormalRollerConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0884":
                            SystemClass.RealTimeValueMS.MachineAlarm.TroubleshootingPushRodCylinder = pointValue[key].ToString() == "1";
                            break;
                        // StableTimeOut has 12 contiguous positions with no gap. Position n is
                        // M0884+n, so M0885 is 1 and M0896 is 12. This block ends right where the
                        // metering timeout addresses for positions 21 to 24 begin.
                        case "M0885":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0886":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0887":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0888":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0889":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0890":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0891":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0892":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0893":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0894":
                            SystemClass.RealTimeValueMS.MachineAlarm.StableTimeOut_10 = pointValue[key].ToString() == "1";
                            break;
                        // M0945 is listed here but is numbered after the low-level block (M0921 to
                        // M0944). Moving the case does not change which address it handles.
                        case "M0945":
                            SystemClass.RealTimeValueMS.MachineAlarm.StackingTimeout = pointValue[key].ToString() == "1";
                            break;
                        // BelowLowLevel covers all 24 positions contiguously. Position n is
                        // M0920+n, so M0921 is 1 and M0944 is 24.
                        case "M0921":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0922":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0923":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0924":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0925":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0926":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0927":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0928":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0929":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0930":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0931":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0932":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0933":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0934":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0935":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0936":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0937":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0938":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0939":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0940":
                            SystemClass.RealTimeValueMS.MachineAlarm.BelowLowLevelNO_20 = pointValue[key].ToString() == "1";
                            break;
                        // M0946 to M0953 are single alarms. M0950 and M0951 have no case, so
                        // readings at those addresses change nothing.
                        case "M0946":
                            SystemClass.RealTimeValueMS.MachineAlarm.StackingOutBarrels = pointValue[key].ToString() == "1";
                            break;
                        case "M0947":
                            SystemClass.RealTimeValueMS.MachineAlarm.LiquidStressShortage = pointValue[key].ToString() == "1";
                            break;
                        case "M0948":
                            SystemClass.RealTimeValueMS.MachineAlarm.PushExtendTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0949":
                            SystemClass.RealTimeValueMS.MachineAlarm.PushRetractTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0952":
                            SystemClass.RealTimeValueMS.MachineAlarm.ChainRunningTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0953":
                            SystemClass.RealTimeValueMS.MachineAlarm.IntoBucketTimeOut = pointValue[key].ToString() == "1";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the loop lands here, including a null dictionary or a null
                // value, where ToString throws. The remaining keys of the batch are then skipped,
                // while keys handled earlier keep their new values, so one batch can be applied
                // only in part.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Alarm);
            }
        }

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
                        b_WeighingRecord.AddWeighingRecordMS(workOrderCompletionBarcodeModel, false);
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
        private volatile bool isPCAlarmRequestedOn;
        public void PCAlarmON()
        {
            try
            {
                // The flag is cleared before writing, so only a confirmation for this write can
                // end the wait below.
                this.isPCAlarmRequestedOn = true;
                this.isPCAlarmON = false;
                // This throws if there is no "Interaction" group. The catch below logs the error,
                // and no retry is made.
                var device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCAlarm").FirstOrDefault();
                if (device != null)
                {
                    string[] value = new string[device.Length];
                    for (int j = 0; j < value.Length; j++)
                    {
                        value[j] = "1";
                    }
                    this.FpPCAlarmON.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.NW, device.IO_Address, value);
                }
                else
                {
                    // With no "PCAlarm" device configured, the flag is set at once. The wait then
                    // returns immediately and no retry is scheduled.
                    this.isPCAlarmON = true;
                }
                // This blocks the caller for up to 5 s (50 polls of 100 ms) until the
                // write-complete handler sets isPCAlarmON.
                using (Task task = new Task(() =>
                {
                    int B = 0;
                    while (B * 100 < 5000)
                    {
                        if (this.isPCAlarmON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        B++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                    task.Dispose();
                }
                // An unconfirmed write is retried on a background thread by calling this method
                // again while the alarm is still requested on. There is no retry limit, and each
                // retry again blocks for up to 5 s.
                if (!this.isPCAlarmON)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            if (this.isPCAlarmRequestedOn)
                            {
                                this.PCAlarmON();
                            }
                        };
                        backgroundWorker.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            backgroundWorker.Dispose();
                        };
                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// This completion handler is the only place that sets isPCAlarmON after a real write.
        /// Without it, PCAlarmON retries indefinitely.
        /// </summary>
        private void FpPCAlarmON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The in-memory alarm state changes only once the controller confirms the write, not
            // when it is sent.
            RealTimeValueMS.MachineAlarm.PCAlarm = true;
            this.isPCAlarmON = true;
            this.arrLog = new ArrayList();
            this.arrLog.Add("PCAlarm ON");
            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE, new string[0]);
        }
        public void PCAlarmOFF()
        {
            try
            {
                // This is the same confirm-and-retry pattern as PCAlarmON, writing "0" to every
                // point of the PCAlarm device.
                this.isPCAlarmRequestedOn = false;
                this.isPCAlarmOFF = false;
                var device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "PCAlarm").FirstOrDefault();
                if (device != null)
                {
                    string[] value = new string[device.Length];
                    for (int j = 0; j < value.Length; j++)
                    {
                        value[j] = "0";
                    }
                    this.FpPCAlarmOFF.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.NW, device.IO_Address, value);
                }
                else
                {
                    this.isPCAlarmOFF = true;
                }
                using (Task task = new Task(() =>
                {
                    int B = 0;
                    while (B * 100 < 5000)
                    {
                        if (this.isPCAlarmOFF)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        B++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                    task.Dispose();
                }
                if (!this.isPCAlarmOFF)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            this.PCAlarmOFF();
                        };
                        backgroundWorker.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            backgroundWorker.Dispose();
                        };
                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void FpPCAlarmOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The alarm is shown as cleared only after the controller confirms the write.
            RealTimeValueMS.MachineAlarm.PCAlarm = false;
            this.isPCAlarmOFF = true;
            this.arrLog = new ArrayList();
            this.arrLog.Add("PCAlarm OFF");
            Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE, new string[0]);
        }
        private void UpdateRestWorkOrderNo()
        {
            try
            {
                // This passes an empty work order number with state 1. Its result is not used, and
                // any failure is only logged.
                this.b_WorkOrder.UpdateWorkOrderState("", 1);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void FoolProofing(string strValue)
        {
            try
            {
                // Unlike the alarm methods, a missing "FoolProofing" device is not handled here.
                // The write throws, the catch logs it, and no retry is made.
                this.isFoolProofing = false;
                var device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "FoolProofing").FirstOrDefault();
                this.FpFoolProofing.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.NW, device.IO_Address, new string[]
                {
                    strValue
                });
                // This waits up to 3 s for confirmation before retrying with the same value.
                using (Task task = new Task(() =>
                {
                    int B = 0;
                    while (B * 100 < 3000)
                    {
                        if (this.isFoolProofing)
                        {
                            return;
                        }
                        System.Threading.Thread.Sleep(100);
                        B++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                // The retry runs on a background worker with no limit. Its own try/catch logs a
                // failure to start the worker as fatal.
                if (!this.isFoolProofing)
                {
                    try
                    {
                        using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                        {
                            backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                            {
                                this.FoolProofing(strValue);
                            };
                            backgroundWorker.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                            {
                                backgroundWorker.Dispose();
                            };
                            backgroundWorker.RunWorkerAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.FATAL, new string[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void FpFoolProofing_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The flag is set before logging, so a logging failure cannot cause a needless
                // resend.
                this.isFoolProofing = true;
                this.arrLog = new ArrayList();
                foreach (string item in pointValue.Keys)
                {
                    // Each returned value is logged after Convert16To10, so the log shows decimal
                    // rather than hex.
                    this.arrLog.Add(this.StationName + " 防呆 " + item + " " + global::Common.Function.GetIns().Convert16To10(pointValue[item]));
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC, new string[0]);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Exactly one of the three columns is shown: 0 shows column 2, 1 shows column 0, and 2
        /// shows column 1. Any other value leaves the layout unchanged. Dispatcher.Invoke lets this
        /// be called from worker threads.
        /// </summary>
        private void showButton(int isShowButton)
        {
            try
            {
                switch (isShowButton)
                {
                    case 0:
                        this.LayoutBody.Dispatcher.Invoke(delegate ()
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(0.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(0.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(1.0, GridUnitType.Star);
                        });
                        break;
                    case 1:
                        this.LayoutBody.Dispatcher.Invoke(delegate ()
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(0.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(0.0, GridUnitType.Star);
                        });
                        break;
                    case 2:
                        this.LayoutBody.Dispatcher.Invoke(delegate ()
                        {
                            this.LayoutBody.ColumnDefinitions[0].Width = new GridLength(0.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[1].Width = new GridLength(1.0, GridUnitType.Star);
                            this.LayoutBody.ColumnDefinitions[2].Width = new GridLength(0.0, GridUnitType.Star);
                        });
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #region 配方更新
        /// <summary>
        /// 更新配方（供外部调用）: as MicroScale_2412's, on this station's own queue and writers.
        /// </summary>
        public void UpdateScaleFormula(string WorkOrderNo, FormulaEntryParamModel fepm)
        {
            try
            {
                this.isFormulaUpt = false;
                lock (this.listUptFormulas)
                {
                this.listUptFormulas.Clear();
                this.uptWorkOrderNo = WorkOrderNo;
                this.uptFepm = fepm;
                int multiple = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;
                foreach (var scaleScheduling in qScaleSchedulingModels.Where(w => w.WorkOrderNo == WorkOrderNo && w.isUpdate))
                {
                    scaleScheduling.listFormulaModels.ForEach(fe =>
                    {
                        if (fe.ChannelNo_Sort == fepm.ChannelNo)
                        {
                            fe.Speed2 = fepm.Speed2; fe.Speed3 = fepm.Speed3; fe.Inch = fepm.Inching; fe.Drop = fepm.DropDiff; fe.Overproof = fepm.Tolerance;
                        }
                    });
                }
                var scaleScheduling_ = qScaleSchedulingModels.Where(w => w.WorkOrderNo == WorkOrderNo && w.isUpdate).FirstOrDefault();
                var group = this.deviceService.listGroups.Where(n => n.Name == "FormulaNew").FirstOrDefault();
                foreach (var device in group.listDevices)
                {
                    FatekProtocol fp = null;
                    string[] s_value = null;
                    switch (device.Title)
                    {
                        case "Speed2": fp = FpFormulaUptSpeed2; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Speed2 * multiple).ToString()).ToArray(); break;
                        case "Speed3": fp = FpFormulaUptSpeed3; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Speed3 * multiple).ToString()).ToArray(); break;
                        case "Inch": fp = FpFormulaUptInch; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Inch * multiple).ToString()).ToArray(); break;
                        case "Drop": fp = FpFormulaUptDrop; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Drop * multiple).ToString()).ToArray(); break;
                        case "Overproof": fp = FpFormulaUptOverproof; s_value = scaleScheduling_.listFormulaModels.Select(fm => Math.Floor(fm.Overproof * multiple).ToString()).ToArray(); break;
                        case "Flag":
                            fp = FpFormulaScaleFlag;
                            s_value = new string[device.Length];
                            // Queue entry i goes to slot Length-(i+1); slots past the queue stay "0".
                            for (int i = device.Length - 1; i >= 0; i--)
                            {
                                s_value[device.Length - (i + 1)] = qScaleSchedulingModels.Count >= (i + 1) && qScaleSchedulingModels.ElementAt(i).WorkOrderNo == WorkOrderNo && qScaleSchedulingModels.ElementAt(i).isUpdate ? "1" : "0";
                            }
                            break;
                        default: continue;
                    }
                    fp.WriteSeriesData(this.deviceService.IP, int.Parse(this.deviceService.Port), this.deviceService.StationNo, CommandCode.RW, device.IO_Address,
                        s_value.Select(v => global::Common.Function.GetIns().Convert10To16(int.Parse(v), device.Title == "Flag" ? 4 : 8)).ToArray());
                    this.arrLog = new ArrayList();
                    this.arrLog.Add(this.StationName + "  " + device.IO_Address + " 长度" + device.Length + "    " + s_value.Length + "  值" + string.Join(",", s_value) + "   Send");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC, new string[0]);
                    listUptFormulas.Add(new WeighingModel() { IO_Address = device.IO_Address, ISWeighing = false });
                }
                }
                // Waits up to 3000 ms for every write to be confirmed, else the whole update is resent.
                for (int i = 0; i * 100 < 3000 && !this.isFormulaUpt; i++)
                {
                    Thread.Sleep(100);
                }
                if (!this.isFormulaUpt)
                {
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.DoWork += (send, args) => this.UpdateScaleFormula(this.uptWorkOrderNo, this.uptFepm);
                    bgw.RunWorkerCompleted += (send, args) => bgw.Dispose();
                    bgw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        private void FpFormulaUpt_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                this.arrLog = new ArrayList();
                foreach (string item in pointValue.Keys)
                {
                    this.arrLog.Add(this.StationName + "  " + item + " " + pointValue[item]);
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PLC, new string[0]);
                // The completed write is matched to its pending entry by checking whether the
                // first returned key contains the entry's IO_Address. If one address is a
                // substring of another, the wrong entry can be marked. If nothing matches, no
                // entry is marked and the handshake waits.
                bool allConfirmed;
                lock (this.listUptFormulas)
                {
                    var weighings = this.listUptFormulas.Where(ia => pointValue.Keys.First().Contains(ia.IO_Address)).FirstOrDefault();
                    if (weighings != null)
                    {
                        weighings.ISWeighing = true;
                    }
                    allConfirmed = this.listUptFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
                }
                // The handshake starts only after every point queued in this pass has confirmed. A
                // point that never confirms leaves isFormulaUpt false, and the whole update is
                // resent after the wait.
                if (allConfirmed)
                {
                    this.isFormulaUpt = true;
                    this.arrLog.Add("配方更新点位写入完成 ");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE, new string[0]);
                    // The handshake is started from the write-complete callback, so it runs on
                    // whatever thread raised that event.
                    this.FormulaUptRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void FormulaUptRun()
        {
            try
            {
                // With no handshake device configured, the written values are left without a
                // handshake, and the isUpdate flags are never reset.
                if (this.MNFormulaUpt != null)
                {
                    this.arrLog = new ArrayList();
                    this.arrLog.Add("配方修改交握发起");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE, new string[0]);
                    this.MNFormulaUpt.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void MNFormulaUpt_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                this.arrLog = new ArrayList();
                this.arrLog.Add("配方修改交握完成");
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.IECHANGE, new string[0]);
                // Pending flags are cleared on every schedule entry, not only the work order just
                // updated. ToList copies the entries, so the queue is not iterated while this
                // runs.
                qScaleSchedulingModels.ToList().ForEach(f => f.isUpdate = false);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        //工位复位事件
        public delegate void MSResetArgs();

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
