using System;
using System.Collections.Generic;
using System.Linq;
using DriverServiceEx;
using DriverServiceEx.Handshake;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// ZJ协议会话: 一台设备 (server.DeviceNo) 上的读写组; 也是 DriverServiceEx 的驱动服务端连接. Dispose 停止其 ZJConfig 的设备
    /// </summary>
    public class ZJSession : IOpcuaSession, ISubServer, IDisposable
    {
        public ZJConfig ZJConfig { get; }
        public Device.Server server { get; }

        public ZJSession(IOpcuaConfig ZJConfig, Device.Server server)
        {
            this.ZJConfig = (ZJConfig)ZJConfig;
            this.server = server;
        }

        public IOpcuaGroup CreateGroup(List<Device.Item> Items, string GroupName)
        {
            return new ZJGroup(this, Items, GroupName);
        }

        public IOpcuaGroup CreateGroup(Device.Group group)
        {
            return new ZJGroup(this, group.Items, group.Name);
        }

        public ISubGroup CreateGroup(DriverServiceEx.Device.Channel<DriverServiceEx.Device.Group<DriverServiceEx.Device.Item>> DeviceChannel, string GroupName)
        {
            return CreateGroup(DeviceChannel.ListItems.First(g => g.Name == GroupName));
        }

        public ISubGroup CreateGroup(DriverServiceEx.Device.Group<DriverServiceEx.Device.Item> DeviceGroup)
        {
            return new ZJGroup(this, DeviceGroup);
        }

        public IPLCRepuestHandshake CreatePLCRepuestHandshake(DriverServiceEx.Device.Channel<DriverServiceEx.Device.Group<DriverServiceEx.Device.Item>> DeviceChannel, string GroupName)
        {
            return new PLCRepuestHandshake(CreateGroup(DeviceChannel, GroupName));
        }

        public IPCRequestHandshake CreatePCRequestHandshake(DriverServiceEx.Device.Channel<DriverServiceEx.Device.Group<DriverServiceEx.Device.Item>> DeviceChannel, string GroupName)
        {
            return new PCRequestHandshake(CreateGroup(DeviceChannel, GroupName));
        }

        public void Dispose()
        {
            ZJConfig.Dispose();
        }
    }
}
