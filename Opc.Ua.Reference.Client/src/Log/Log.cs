namespace Opc.Ua.Reference.Client.Log
{
    /// <summary>
    /// 日志: MIMETIA.Interface 的日志写入类
    /// </summary>
    public class Log : MIMETIA.Interface.Log.Log
    {
    }
}
