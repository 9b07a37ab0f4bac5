namespace AutoScale.Model
{
    /// <summary>
    /// 报警记录: 报警代码, 信息 (资源键), 备注, 报警组
    /// </summary>
    public class AlarmModel
    {
        public string AlarmCode { get; set; }
        public string AlarmMsg { get; set; }
        public string AlarmNote { get; set; }
        public string AlarmGroup { get; set; }
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
    }
}
