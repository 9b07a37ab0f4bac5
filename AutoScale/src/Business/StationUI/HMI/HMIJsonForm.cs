/*
 * Data-transfer classes for messages made of a "type" string and a "payload" object, with every
 * payload value held as a string. ManualHMIHW carries the full RealMQTT payload. ManualHMIHWValue
 * carries RealMQTTValue, which holds only the five reading fields that RealMQTT also starts with.
 * No logic runs here: callers fill properties, and any property left unset keeps its initializer.
 */
namespace AutoScale.Business.StationUI.HMI
{
    /// <summary>
    /// Envelope for the full payload. Type is preset to "set_var", so callers only assign payload,
    /// which stays null until they do.
    /// </summary>
    public class ManualHMIHW
    {
        public string type { get; set; } = "set_var";
        public RealMQTT payload { get; set; }
    }
    /// <summary>
    /// Same envelope and preset type as ManualHMIHW, but with the smaller payload, so a message
    /// built from it carries only the five reading fields.
    /// </summary>
    public class ManualHMIHWValue
    {
        public string type { get; set; } = "set_var";
        public RealMQTTValue payload { get; set; }
    }
    /// <summary>
    /// Matches the first five RealMQTT properties by name and default, so both payloads give these
    /// fields the same names.
    /// </summary>
    public class RealMQTTValue
    {
        public string ScaleValue { get; set; } = "0";
        public string TargetValue { get; set; } = "0";
        public string UpperLimit { get; set; } = "0";
        public string LowerLimit { get; set; } = "0";
        public string Measurement { get; set; } = "0";
    }
    public class RealMQTT
    {
        /// <summary>
        /// Every value is a string rather than a number. Numeric-looking fields start at "0" and
        /// text fields at "", so an unset field still carries a value instead of null.
        /// </summary>
        public string ScaleValue { get; set; } = "0";
        public string TargetValue { get; set; } = "0";
        public string UpperLimit { get; set; } = "0";
        public string LowerLimit { get; set; } = "0";
        public string Measurement { get; set; } = "0";
        public string CurrentMaterial_Id { get; set; } = "0";
        /// <summary>
        /// Material groups run from suffix 1 to 5 and have no sixth property, so data for more than
        /// five slots cannot be carried.
        /// </summary>
        public string Material_id_1 { get; set; } = "0";
        public string Material_id_2 { get; set; } = "0";
        public string Material_id_3 { get; set; } = "0";
        public string Material_id_4 { get; set; } = "0";
        public string Material_id_5 { get; set; } = "0";
        public string Material_NO_1 { get; set; } = "";
        public string Material_NO_2 { get; set; } = "";
        public string Material_NO_3 { get; set; } = "";
        public string Material_NO_4 { get; set; } = "";
        public string Material_NO_5 { get; set; } = "";
        /// <summary>
        /// Unlike Weigh_n and Tolerance_n, which start at "0", SetValue_n starts empty, so a
        /// receiver sees "" rather than "0" for an unset slot.
        /// </summary>
        public string SetValue_1 { get; set; } = "";
        public string SetValue_2 { get; set; } = "";
        public string SetValue_3 { get; set; } = "";
        public string SetValue_4 { get; set; } = "";
        public string SetValue_5 { get; set; } = "";
        public string Weigh_1 { get; set; } = "0";
        public string Weigh_2 { get; set; } = "0";
        public string Weigh_3 { get; set; } = "0";
        public string Weigh_4 { get; set; } = "0";
        public string Weigh_5 { get; set; } = "0";
        public string Tolerance_1 { get; set; } = "0";
        public string Tolerance_2 { get; set; } = "0";
        public string Tolerance_3 { get; set; } = "0";
        public string Tolerance_4 { get; set; } = "0";
        public string Tolerance_5 { get; set; } = "0";
        /// <summary>
        /// Work-order groups run from suffix 1 to 10, twice the five material slots, each with its
        /// own id, number, formula, batch and target property.
        /// </summary>
        public string WorkOrder_id_1 { get; set; } = "0";
        public string WorkOrder_id_2 { get; set; } = "0";
        public string WorkOrder_id_3 { get; set; } = "0";
        public string WorkOrder_id_4 { get; set; } = "0";
        public string WorkOrder_id_5 { get; set; } = "0";
        public string WorkOrder_id_6 { get; set; } = "0";
        public string WorkOrder_id_7 { get; set; } = "0";
        public string WorkOrder_id_8 { get; set; } = "0";
        public string WorkOrder_id_9 { get; set; } = "0";
        public string WorkOrder_id_10 { get; set; } = "0";
        public string WorkOrderNo_1 { get; set; } = "";
        public string WorkOrderNo_2 { get; set; } = "";
        public string WorkOrderNo_3 { get; set; } = "";
        public string WorkOrderNo_4 { get; set; } = "";
        public string WorkOrderNo_5 { get; set; } = "";
        public string WorkOrderNo_6 { get; set; } = "";
        public string WorkOrderNo_7 { get; set; } = "";
        public string WorkOrderNo_8 { get; set; } = "";
        public string WorkOrderNo_9 { get; set; } = "";
        public string WorkOrderNo_10 { get; set; } = "";
        public string FormulaNo_1 { get; set; } = "";
        public string FormulaNo_2 { get; set; } = "";
        public string FormulaNo_3 { get; set; } = "";
        public string FormulaNo_4 { get; set; } = "";
        public string FormulaNo_5 { get; set; } = "";
        public string FormulaNo_6 { get; set; } = "";
        public string FormulaNo_7 { get; set; } = "";
        public string FormulaNo_8 { get; set; } = "";
        public string FormulaNo_9 { get; set; } = "";
        public string FormulaNo_10 { get; set; } = "";
        public string Batch_1 { get; set; } = "";
        public string Batch_2 { get; set; } = "";
        public string Batch_3 { get; set; } = "";
        public string Batch_4 { get; set; } = "";
        public string Batch_5 { get; set; } = "";
        public string Batch_6 { get; set; } = "";
        public string Batch_7 { get; set; } = "";
        public string Batch_8 { get; set; } = "";
        public string Batch_9 { get; set; } = "";
        public string Batch_10 { get; set; } = "";
        /// <summary>
        /// Target_n starts at "" while the top-level TargetValue starts at "0", so the two kinds of
        /// target have different unset values.
        /// </summary>
        public string Target_1 { get; set; } = "";
        public string Target_2 { get; set; } = "";
        public string Target_3 { get; set; } = "";
        public string Target_4 { get; set; } = "";
        public string Target_5 { get; set; } = "";
        public string Target_6 { get; set; } = "";
        public string Target_7 { get; set; } = "";
        public string Target_8 { get; set; } = "";
        public string Target_9 { get; set; } = "";
        public string Target_10 { get; set; } = "";
    }
}
