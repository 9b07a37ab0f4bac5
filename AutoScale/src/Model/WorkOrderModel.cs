using System;

namespace AutoScale.Model
{
    /// <summary>
    /// 工单 (新增及结单)
    /// </summary>
    public class WorkOrderModel
    {
        public string WorkOrderNo { get; set; }
        public string ProductNo { get; set; }
        public string FormulaGUID { get; set; }
        public string FormulaGUIDA { get; set; }
        public string Authority { get; set; }
        /// <summary>生产日期</summary>
        public DateTime FormDate2 { get; set; }
        public int TargetBatchNum { get; set; }
        public int? OrderBatchNum { get; set; }
        public decimal? OrderWeight { get; set; }
        public int MachineID { get; set; }
        public int MachineCode { get; set; }
    }
}
