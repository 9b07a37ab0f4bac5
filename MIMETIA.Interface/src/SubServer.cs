using System;

namespace MIMETIA.Interface
{
    /// <summary>
    /// 外部驱动服务接口: every driver's SubServer(Device) implements it, so the host that keeps
    /// them in one list reaches each driver's own Dispose.
    /// </summary>
    public interface SubServer : IDisposable
    {
    }
}
