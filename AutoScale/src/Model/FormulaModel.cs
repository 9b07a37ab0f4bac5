namespace AutoScale.Forms
{
    /// <summary>
    /// 配方 (新增及 A 配方关联); 在 AutoScale.Forms 中, 与工位的 StationUI.FormulaModel 分开
    /// </summary>
    public class FormulaModel
    {
        public string FormulaCode { get; set; }
        public string FormulaCodeA { get; set; }
        public string FormulaName { get; set; }
        public string FormulaGroupNo { get; set; }
        public string MachineCode { get; set; }
        public string Authority { get; set; }
    }
}
