namespace AutoScale.Model.ManualPC
{
    /// <summary>
    /// 原料称量状态
    /// </summary>
    public enum MaterialMeteringStateEnum
    {
        正常,
        Normal,
        ReadyMetering,
        Wait,
        Waitting,
        等待ReCall参数,
        Metering,
        Macking,
        MackingExp,
        Finish
    }
}
