using DriverServiceEx.Device;
using DriverServiceEx.Handshake;
using DriverServiceEx.ReceiveEvent;

namespace DriverServiceEx
{
    /// <summary>
    /// 驱动服务端连接: 按通道中的分组建立读写组与交握
    /// </summary>
    public interface ISubServer
    {
        /// <summary>以通道中名为 GroupName 的分组建立读写组</summary>
        ISubGroup CreateGroup(Channel<Group<Item>> DeviceChannel, string GroupName);
        ISubGroup CreateGroup(Group<Item> DeviceGroup);
        /// <summary>PLC 请求交握 (分组内 Type "Request" 为 PLC 请求点, "Receive" 为 PC 应答点)</summary>
        IPLCRepuestHandshake CreatePLCRepuestHandshake(Channel<Group<Item>> DeviceChannel, string GroupName);
        /// <summary>PC 请求交握 (分组内 Type "Request" 为 PC 请求点, "Receive" 为 PLC 应答点)</summary>
        IPCRequestHandshake CreatePCRequestHandshake(Channel<Group<Item>> DeviceChannel, string GroupName);
    }

    /// <summary>
    /// 读写组
    /// </summary>
    public interface ISubGroup
    {
        Group<Item> DeviceGroup { get; }
        /// <summary>分组各点位的值变化 (首次读到也算变化)</summary>
        event DataChangedEventHandler DataChanged;
        event AsyncReadCompleteEventHandler AsyncReadComplete;
        event AsyncWriteCompleteEventHandler AsyncWriteComplete;
        /// <summary>按 ClientHandle 读取; ItemValues 为 null 时读整组</summary>
        void AsyncRead(Item[] ItemValues, object requestHandle);
        /// <summary>按 ClientHandle 写入各 Value; ItemValues 为 null 时写整组</summary>
        void AsyncWrite(Item[] ItemValues, object requestHandle);
        /// <summary>分组各点位的值复位为 0</summary>
        void ResetDeviceGroupValue();
    }
}
