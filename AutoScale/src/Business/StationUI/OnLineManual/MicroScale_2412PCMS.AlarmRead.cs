/*
 * Turns one batch of point readings, keyed by address strings such as "M0801", into boolean alarm
 * flags on the shared MachineAlarm object reached through SystemClass.RealTimeValue_2412MS. The
 * handler walks every key in the batch and uses a string switch to find the one property bound to
 * that address. It sets that property to true only when the reading is exactly "1". Keys the
 * switch does not list are skipped, and flags whose addresses are missing from a batch keep
 * whatever value an earlier batch left. Any exception ends the walk and is written to the alarm
 * log instead of reaching the caller.
 */
using AutoScale.Business.Common;
using AutoScale.Model;
using Common;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using SystemClass = AutoScale.Business.Common.SystemClass;



namespace AutoScale.Business.StationUI.OnLineManual
{
    public partial class MicroScale_2412PCMS : UserControl
    {
        /// <summary>
        /// The method has an event-handler shape: a sender plus a dictionary of address-to-value
        /// strings. It returns nothing and reports its result only by changing MachineAlarm. Each
        /// call is a partial refresh. A batch that carries only "M0861" changes EmergencyStop and
        /// leaves every other flag as it was, so callers that want a full picture must supply every
        /// address in the batch.
        /// </summary>
        private void FpAlarm_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The try covers the whole loop, so one failing entry stops processing of every later
            // key in the same batch. Flags assigned before the failure stay assigned, which leaves
            // MachineAlarm partly updated until a later batch rewrites the remaining flags.
            try
            {
                // Dictionary keys are unique, so each property is written at most once per call,
                // and the dictionary's enumeration order cannot change the final values. An empty
                // dictionary leaves every flag untouched. A null pointValue throws here, before
                // any flag is touched, and control goes straight to the catch.
                foreach (var key in pointValue.Keys)
                {
                    // The switch compares keys by exact, case-sensitive ordinal equality, so
                    // "m0801", "M801" or "M0801 " match no case and are silently ignored. C#
                    // rejects duplicate case labels, so each listed address binds to exactly one
                    // property. The order of the cases only groups them and can be rearranged
                    // without changing behaviour.
                    switch (key)
                    {
                        // MeteringTimeout numbering, first block: NO_n sits at address 800+n for n
                        // from 1 to 20. For example, "M0805" gives 805 − 800 = 5 and so sets NO_5,
                        // and "M0820" sets NO_20. Numbers 21 to 24 do not continue this run; they
                        // come from a separate block further down.
                        case "M0801":
                            // Every assignment in this switch uses the same test: the value is
                            // turned into a string with ToString() and compared by ordinal
                            // equality with "1". A reading of "1" gives true. A reading of "0",
                            // "", " 1", "01" or "true" gives false, and that actively clears a
                            // flag set by an earlier batch. A null value makes ToString() throw,
                            // which ends the loop through the catch.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_1 = pointValue[key].ToString() == "1";
                            // Each case ends in break because C# does not allow control to fall
                            // through from one non-empty case into the next. Without it the code
                            // would not compile, and one key must set exactly one flag.
                            break;
                        case "M0802":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0803":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0804":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0805":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0806":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0807":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0808":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0809":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0810":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0811":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0812":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0813":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0814":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0815":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0816":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0817":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0818":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0819":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0820":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_20 = pointValue[key].ToString() == "1";
                            break;
                        // MeteringTimeout NO_21 to NO_24 come from a second block at address
                        // 876+n. "M0897" is 876 + 21, so it sets NO_21, and "M0900" is 876 + 24,
                        // so it sets NO_24. Adding or moving a member means checking both blocks,
                        // not just extending the 800+n run.
                        case "M0897":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_21 = pointValue[key].ToString() == "1";
                            break;
                        case "M0898":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_22 = pointValue[key].ToString() == "1";
                            break;
                        case "M0899":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_23 = pointValue[key].ToString() == "1";
                            break;
                        case "M0900":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringTimeout_NO_24 = pointValue[key].ToString() == "1";
                            break;

                        // MeteringOverproof uses the same split as MeteringTimeout, a run of 20
                        // and then a block of 4. For n from 1 to 20, NO_n is at 820+n, so "M0821"
                        // sets NO_1 and "M0840" sets NO_20.
                        case "M0821":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0822":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0823":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0824":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0825":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0826":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0827":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0828":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0829":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0830":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0831":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0832":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0833":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0834":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0835":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0836":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0837":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0838":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0839":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0840":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_20 = pointValue[key].ToString() == "1";
                            break;
                        // The last four MeteringOverproof flags follow 880+n. "M0901" is 880 + 21,
                        // which sets NO_21, and "M0904" sets NO_24. These addresses come right
                        // after the MeteringTimeout second block ("M0897" to "M0900"), so the two
                        // second blocks interleave with the first runs of other groups.
                        case "M0901":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_21 = pointValue[key].ToString() == "1";
                            break;
                        case "M0902":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_22 = pointValue[key].ToString() == "1";
                            break;
                        case "M0903":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_23 = pointValue[key].ToString() == "1";
                            break;
                        case "M0904":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MeteringOverproof_NO_24 = pointValue[key].ToString() == "1";
                            break;

                        // WeightCheckingOverproof has twelve numbered flags. For n from 1 to 10,
                        // NO_n is at 840+n, so "M0845" sets NO_5 and "M0850" sets NO_10.
                        case "M0841":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0842":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0843":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0844":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0845":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0846":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0847":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0848":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0849":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0850":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // WeightCheckingOverproof NO_11 and NO_12 sit at 895+n: "M0906" is 895 +
                        // 11 and "M0907" is 895 + 12.
                        case "M0906":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0907":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.WeightCheckingOverproof_NO_12 = pointValue[key].ToString() == "1";
                            break;

                        // MotorOverload also has twelve numbered flags. For n from 1 to 10, NO_n
                        // is at 850+n, so "M0851" sets NO_1 and "M0860" sets NO_10.
                        case "M0851":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0852":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0853":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0854":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0855":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0856":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0857":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0858":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0859":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0860":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // MotorOverload NO_11 and NO_12 sit at 897+n: "M0908" is 897 + 11 and
                        // "M0909" is 897 + 12.
                        case "M0908":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0909":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        // From "M0861" to "M0870", each address drives one unnumbered flag, and
                        // none of them is derived from another in this method. Worked trace: the
                        // batch {"M0861":"1", "M0862":"0"} sets EmergencyStop to true and
                        // AbnormalLifting to false, and changes nothing else.
                        case "M0861":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.EmergencyStop = pointValue[key].ToString() == "1";
                            break;
                        case "M0862":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.AbnormalLifting = pointValue[key].ToString() == "1";
                            break;
                        case "M0863":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.TotalWeightOverproof = pointValue[key].ToString() == "1";
                            break;
                        case "M0864":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.PLC_Communication_PLC = pointValue[key].ToString() == "1";
                            break;
                        // The unnumbered MotorOverload flag set from "M0865" is a separate
                        // property from the numbered MotorOverload_NO_n flags above. This method
                        // never combines them, so the flag from "M0865" can be false while some
                        // MotorOverload_NO_n is true, or the other way round.
                        case "M0865":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.MotorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0866":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BarrelInsufficient = pointValue[key].ToString() == "1";
                            break;
                        case "M0867":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BarrelDischarge = pointValue[key].ToString() == "1";
                            break;
                        case "M0868":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.DeliveryLocation = pointValue[key].ToString() == "1";
                            break;
                        case "M0869":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ManualIllegal = pointValue[key].ToString() == "1";
                            break;
                        case "M0870":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.FailureBarrel = pointValue[key].ToString() == "1";
                            break;
                        // Abnormal follows the same twelve-flag layout as MotorOverload. For n
                        // from 1 to 10, Abnormal_NO_n is at 870+n, so "M0871" sets NO_1 and
                        // "M0880" sets NO_10.
                        case "M0871":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0872":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0873":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0874":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0875":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0876":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0877":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0878":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0879":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0880":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_10 = pointValue[key].ToString() == "1";
                            break;
                        // Abnormal NO_11 and NO_12 sit at 899+n: "M0910" is 899 + 11 and "M0911"
                        // is 899 + 12. They come right after MotorOverload's "M0908" and "M0909".
                        case "M0910":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0911":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.Abnormal_NO_12 = pointValue[key].ToString() == "1";
                            break;
                        // "M0881" to "M0884" drive four unnumbered flags, placed between the
                        // Abnormal run and the StableTimeOut run. Each flag is set independently
                        // by its own key.
                        case "M0881":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0882":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.RollerConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0883":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.AbnormalRollerConveyorOverload = pointValue[key].ToString() == "1";
                            break;
                        case "M0884":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.TroubleshootingPushRodCylinder = pointValue[key].ToString() == "1";
                            break;
                        // StableTimeOut is one contiguous run with no second block.
                        // StableTimeOut_n is at 884+n for n from 1 to 12, so "M0885" sets
                        // StableTimeOut_1 and "M0896" sets StableTimeOut_12.
                        case "M0885":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0886":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0887":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0888":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0889":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0890":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0891":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0892":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0893":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0894":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0895":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0896":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StableTimeOut_12 = pointValue[key].ToString() == "1";
                            break;
                        // "M0945" is listed here, before the BelowLowLevel run, even though its
                        // address comes after "M0944". Matching is by exact string, so its
                        // position in the switch has no effect on which flag it sets.
                        case "M0945":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StackingTimeout = pointValue[key].ToString() == "1";
                            break;
                        // BelowLowLevelNO_n is one contiguous run at 920+n for n from 1 to 24.
                        // Worked trace: a batch containing "M0933":"1" sets BelowLowLevelNO_13 to
                        // true, and "M0944":"0" clears BelowLowLevelNO_24. These property names
                        // have no underscore before NO, unlike the other numbered groups.
                        case "M0921":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_1 = pointValue[key].ToString() == "1";
                            break;
                        case "M0922":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_2 = pointValue[key].ToString() == "1";
                            break;
                        case "M0923":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_3 = pointValue[key].ToString() == "1";
                            break;
                        case "M0924":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_4 = pointValue[key].ToString() == "1";
                            break;
                        case "M0925":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_5 = pointValue[key].ToString() == "1";
                            break;
                        case "M0926":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_6 = pointValue[key].ToString() == "1";
                            break;
                        case "M0927":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_7 = pointValue[key].ToString() == "1";
                            break;
                        case "M0928":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_8 = pointValue[key].ToString() == "1";
                            break;
                        case "M0929":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_9 = pointValue[key].ToString() == "1";
                            break;
                        case "M0930":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_10 = pointValue[key].ToString() == "1";
                            break;
                        case "M0931":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_11 = pointValue[key].ToString() == "1";
                            break;
                        case "M0932":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_12 = pointValue[key].ToString() == "1";
                            break;
                        case "M0933":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_13 = pointValue[key].ToString() == "1";
                            break;
                        case "M0934":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_14 = pointValue[key].ToString() == "1";
                            break;
                        case "M0935":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_15 = pointValue[key].ToString() == "1";
                            break;
                        case "M0936":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_16 = pointValue[key].ToString() == "1";
                            break;
                        case "M0937":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_17 = pointValue[key].ToString() == "1";
                            break;
                        case "M0938":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_18 = pointValue[key].ToString() == "1";
                            break;
                        case "M0939":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_19 = pointValue[key].ToString() == "1";
                            break;
                        case "M0940":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_20 = pointValue[key].ToString() == "1";
                            break;
                        case "M0941":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_21 = pointValue[key].ToString() == "1";
                            break;
                        case "M0942":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_22 = pointValue[key].ToString() == "1";
                            break;
                        case "M0943":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_23 = pointValue[key].ToString() == "1";
                            break;
                        case "M0944":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.BelowLowLevelNO_24 = pointValue[key].ToString() == "1";
                            break;
                        // "M0946" to "M0949", followed by "M0952" and "M0953", close the list of
                        // handled addresses. Any other key that reaches the switch matches no case
                        // and leaves every flag unchanged.
                        case "M0946":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.StackingOutBarrels = pointValue[key].ToString() == "1";
                            break;
                        case "M0947":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.LiquidStressShortage = pointValue[key].ToString() == "1";
                            break;
                        case "M0948":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.PushExtendTimeOut = pointValue[key].ToString() == "1";
                            break;
                        case "M0949":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.PushRetractTimeOut = pointValue[key].ToString() == "1";
                            break;
                        // Like every single flag here, ChainRunningTimeOut is overwritten on each
                        // batch that carries "M0952". Repeated readings of "1" keep it true, and
                        // the first reading other than "1" clears it.
                        case "M0952":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ChainRunningTimeOut = pointValue[key].ToString() == "1";
                            break;
                        // After this last case, the loop moves on to the next key. The method does
                        // not itself update any control; code that reads MachineAlarm afterwards
                        // sees whatever values this batch left.
                        case "M0953":
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.IntoBucketTimeOut = pointValue[key].ToString() == "1";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with Log.LogType.Alarm and then swallowed, so the
                // handler returns normally and the caller gets no sign of the failure. Flags
                // written before the exception keep their new values, and keys after the failing
                // one stay as the previous batch left them.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Alarm);
            }
        }
    }
}
