using System;
using System.Linq;
using System.Threading;
using DriverServiceEx;
using DriverServiceEx.ReceiveEvent;
using MIMETIA.Interface;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// ZJGroup 作为 DriverServiceEx 的读写组 (ISubGroup): 组内点位以 ClientHandle 对应 DeviceGroup 中的点位,
    /// 写入值转为节点的数据类型; DataChanged 以设备扫描周期取整组的值 (点位订阅于设备的轮询, 不逐次请求读取), 值有变化时通知
    /// </summary>
    public partial class ZJGroup : ISubGroup
    {
        private DataChangedEventHandler dataChanged;
        private DriverServiceEx.ReceiveEvent.AsyncReadCompleteEventHandler subReadComplete;
        private DriverServiceEx.ReceiveEvent.AsyncWriteCompleteEventHandler subWriteComplete;
        private Thread threadDataChanged;

        public DriverServiceEx.Device.Group<DriverServiceEx.Device.Item> DeviceGroup { get; }

        /// <param name="DeviceGroup">点位为 Device.Item (含 NodeId) 的分组</param>
        public ZJGroup(ZJSession ZJsession, DriverServiceEx.Device.Group<DriverServiceEx.Device.Item> DeviceGroup)
            : this(ZJsession, DeviceGroup.ListItems.OfType<Device.Item>().ToList(), DeviceGroup.Name)
        {
            this.DeviceGroup = DeviceGroup;
            AsyncReadComplete += (ItemValues, requestHandle) => subReadComplete?.Invoke(ItemValues, requestHandle);
            AsyncWriteComplete += (ItemValues, requestHandle) => subWriteComplete?.Invoke(ItemValues, requestHandle);
        }

        event DriverServiceEx.ReceiveEvent.AsyncReadCompleteEventHandler ISubGroup.AsyncReadComplete { add { subReadComplete += value; } remove { subReadComplete -= value; } }
        event DriverServiceEx.ReceiveEvent.AsyncWriteCompleteEventHandler ISubGroup.AsyncWriteComplete { add { subWriteComplete += value; } remove { subWriteComplete -= value; } }
        event DataChangedEventHandler ISubGroup.DataChanged
        {
            add
            {
                lock (Items)
                {
                    dataChanged += value;
                    if (threadDataChanged == null)
                    {
                        threadDataChanged = new Thread(ReadDataChanged) { IsBackground = true };
                        threadDataChanged.Start();
                    }
                }
            }
            remove { dataChanged -= value; }
        }

        void ISubGroup.AsyncRead(DriverServiceEx.Device.Item[] ItemValues, object requestHandle)
        {
            AsyncRead(Nodes(ItemValues, false), requestHandle);
        }

        void ISubGroup.AsyncWrite(DriverServiceEx.Device.Item[] ItemValues, object requestHandle)
        {
            AsyncWrite(Nodes(ItemValues, true), requestHandle);
        }

        public void ResetDeviceGroupValue()
        {
            DeviceGroup.ListItems.ForEach(v => v.Value = 0);
        }

        /// <summary>
        /// 请求的点位 (null 为整组, 空位略过) 按 ClientHandle 取组内点位的 NodeId; 写入时 Value 转为节点的数据类型
        /// ("1"/"0"/True 之类转为 Boolean), 并以写入优先 (WritePriority 1) 交给驱动: 各组轮询不停读取时, 写入也在下一轮即送出
        /// </summary>
        private Device.Item[] Nodes(DriverServiceEx.Device.Item[] ItemValues, bool write)
        {
            return (ItemValues ?? DeviceGroup.ListItems.ToArray()).Where(v => v != null).Select(v =>
            {
                Device.Item item = Items.First(i => i.ClientHandle == v.ClientHandle);
                ISubNode node = ZJDecice?.SubItems?.FirstOrDefault(n => n.NodeId.ToString() == item.NodeId);
                return new Device.Item
                {
                    NodeId = item.NodeId, ClientHandle = item.ClientHandle, Name = item.Name, Type = item.Type, DecimalDigit = item.DecimalDigit, StationNo = item.StationNo, WritePriority = write ? 1 : 0,
                    Value = !write || node == null ? v.Value : node.DataType == TypeCode.Boolean ? v.BooleanValue : Convert.ChangeType(v.Value, node.DataType)
                };
            }).ToArray();
        }

        /// <summary>
        /// 订阅 DataChanged 后运行, 至设备停止 (ZJConfig.Dispose). 点位只订阅 (ReadTimeline), 由设备每轮读取: 各组每个扫描周期都请求读取 (Read)
        /// 时, 设备总有请求中的位点位, 其轮询只读首个请求点位所在的区块, 其它区块 (如 D200 的称重值) 的读取便等过时限
        /// </summary>
        private void ReadDataChanged()
        {
            object[] last = null;
            while (ZJDecice != null && ZJDecice.OperationFlag[0])
            {
                try
                {
                    Device.Item[] results = SyncRead(Nodes(null, false), false);
                    object[] values = results?.Select(v => v.Value).ToArray();
                    if (values != null && (last == null || !values.SequenceEqual(last)))
                    {
                        last = values;
                        dataChanged?.Invoke(results, DeviceGroup.TransactionID);
                    }
                }
                catch (Exception exp)
                {
                    Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
                }
                Thread.Sleep(Math.Max(ZJDecice.ScanRate, 20));
            }
        }
    }
}
