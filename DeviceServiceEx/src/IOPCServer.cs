using DeviceServiceEx.Device;
using DeviceServiceEx.NetWork.ReceiveEvent;

namespace DeviceServiceEx
{
    /// <summary>
    /// OPC 服务端连接 (实例由上层的 OPC 配置提供)
    /// </summary>
    public interface IOPCServer
    {
        /// <summary>
        /// 以通道中名为 GroupName 的分组建立读写组; DataChange 不为空时订阅其数据变化
        /// </summary>
        IOPCGroup CreateGroup(Channel<Group<Item>> DeviceChannel, string GroupName, DataChangeEventHandler DataChange = null);
    }

    /// <summary>
    /// OPC 读写组
    /// </summary>
    public interface IOPCGroup
    {
        Group<Item> DeviceGroup { get; }
        event AsyncWriteCompleteEventHandler AsyncWriteComplete;
        /// <summary>
        /// 写入各 Item.Value; 完成后以 requestHandle 触发 AsyncWriteComplete
        /// </summary>
        void AsyncWrite(Item[] ItemValues, object requestHandle);
    }
}
