using System;
using System.Collections.Generic;
using static Opc.Ua.Reference.Client.Event.ReceiveEvent;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// 客户端配置: OpcuaConfig (OPC UA) 或 ZJConfig (ZJ 协议驱动)
    /// </summary>
    public interface IOpcuaConfig
    {
    }

    /// <summary>
    /// 会话: OpcuaSession 或 ZJSession
    /// </summary>
    public interface IOpcuaSession
    {
        IOpcuaGroup CreateGroup(List<Device.Item> Items, string GroupName);
        IOpcuaGroup CreateGroup(Device.Group group);
    }

    /// <summary>
    /// 读写组: OpcuaGroup 或 ZJGroup
    /// </summary>
    public interface IOpcuaGroup : IDisposable
    {
        List<Device.Item> Items { get; }
        string GroupName { get; }
        event AsyncReadCompleteEventHandler AsyncReadComplete;
        event AsyncWriteCompleteEventHandler AsyncWriteComplete;
        void AsyncRead(Device.Item[] ItemValues, object requestHandle);
        void AsyncWrite(Device.Item[] ItemValues, object requestHandle);
        Device.Item[] SyncRead(Device.Item[] ItemValues);
        Device.Item[] SyncWrite(Device.Item[] ItemValues);
    }

    /// <summary>
    /// 订阅组
    /// </summary>
    public interface IOpcuaSubscription
    {
        List<Device.Item> Items { get; }
        string GroupName { get; }
        event DataChangeEventHandler DataChange;
    }
}
