namespace Opc.Ua.Reference.Client.Config.RealTimeConfig
{
    /// <summary>
    /// 实时数据设备 (DeviceType 10, MIMETIA.RealTime) 的节点
    /// </summary>
    public class RealTimeDevice : MIMETIA.RealTime.RealTimeConfig.RealTimeDevice
    {
    }
}
