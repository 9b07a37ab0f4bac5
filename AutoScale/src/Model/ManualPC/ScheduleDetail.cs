namespace AutoScale.Model.ManualPC
{
    /// <summary>
    /// 手动秤的工单进度一行
    /// </summary>
    public class ScheduleDetail
    {
        public string WorkOrderNo { get; set; }
        public string FormulaNo { get; set; }
        public string FormulaName { get; set; }
        public string Batch { get; set; }
        public int MaterialMeteringState { get; set; }
    }
}
