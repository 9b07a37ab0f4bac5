namespace AutoScale.Model
{
    /// <summary>
    /// 工单报表 (rdlc) 的参数
    /// </summary>
    public class RdlcParametersWOModel
    {
    }
}
