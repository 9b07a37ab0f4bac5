namespace AutoScale.Model
{
    /// <summary>
    /// 批次报表 (rdlc) 的参数
    /// </summary>
    public class RdlcParametersBatchModel
    {
    }
}
