namespace AutoScale.Business
{
    /// <summary>
    /// 客户端发送配方拟定的指令类
    /// </summary>
    public class FormulaWorkCommand
    {
        /// <summary>
        /// 滚筒号
        /// </summary>
        public string ConduitNo { get; set; }
        /// <summary>
        /// 物料号
        /// </summary>
        public string MaterialNo { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// 公差
        /// </summary>
        public decimal Tolerance { get; set; }
    }
}
