namespace MQTTJsonFormat
{
    /// <summary>
    /// monitor/json/A/{MachineID}/Alarm
    /// </summary>
    public class Alarm
    {
        public string ErrorMassage { get; set; }
    }

    /// <summary>
    /// monitor/json/A/{MachineID}/RunButton: the machine's run state lamps.
    /// </summary>
    public class RealTimeSystem
    {
        public bool Auto { get; set; }
        public bool Manual { get; set; }
        public bool Measurement { get; set; }
        public bool Pause { get; set; }
        public bool PCError { get; set; }
        public bool PLCError { get; set; }
        public bool Ready { get; set; }
    }

    /// <summary>
    /// monitor/json/A/{MachineID}/WoSchedule: one row of the work-order queue.
    /// </summary>
    public class WoSchedule
    {
        public string SerialNo { get; set; }
        public string WorkOrderNo { get; set; }
        public string Batch { get; set; }
        public string FormulaName { get; set; }
        public string FormulaNo { get; set; }
        public int OrderState { get; set; }
    }
}

namespace MQTTJsonFormat.AWS
{
    /// <summary>
    /// monitor/json/A/{MachineID}/Tank: one bucket.
    /// </summary>
    public class TankRealTime
    {
        public string TankNo { get; set; }
        /// <summary>
        /// 料桶类型 (true 投料桶, false 落料桶)
        /// </summary>
        public bool BucketType { get; set; }
        public bool BucketUnLock { get; set; }
        public bool LowLevel { get; set; }
        public string MaterialNo { get; set; }
        public string MaterialStock { get; set; }
        public bool Measurement { get; set; }
    }

    /// <summary>
    /// monitor/json/A/{MachineID}/WoBatch: one scale.
    /// </summary>
    public class WoBatchRealTime
    {
        public int ScaleNo { get; set; }
        public string WorkOrderNo { get; set; }
        public string Batch { get; set; }
        public string SettingValue { get; set; }
        public string ScaleRealValue { get; set; }
        public bool BatchAlarm { get; set; }
        public string SetTotalValue { get; set; }
        public string ActualTotalValue { get; set; }
    }
}
