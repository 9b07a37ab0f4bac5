using System;
using System.Linq;
using System.Threading;
using Common;
using SubsystemSetting = CustomScale.Business.Common.SystemManage.SystemClass.SubsystemSetting;
using DriverServiceEx;
using DriverServiceEx.Device;
using MODBUS.MicroScale.Business.Common.SystemManage.SystemClass;
using MODBUS.MicroScale.Business.PropertyUI.DProperty;

namespace MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS
{
    /// <summary>
    /// 一个工位的料桶实时值: 每 500 毫秒经驱动服务端 (SubsystemSetting.ISubServer, 如 ZJ 主机上的 Modbus 秤, DeviceType 1)
    /// 读产线通道 (LineNo 为 MachineID) 的 "TankRealTime" 分组中 Name 为本桶号的点位, 按点位 Type (TankNotify 的属性名)
    /// 写入 TankNotify (数值除以 10^DecimalDigit, 开关为 1/true). 读到与读不到之间变化时以 PLCStateChange 通知
    /// </summary>
    public class TankRealTime : IDisposable
    {
        public int BucketNo { get; }
        public TanksNotify TanksRealTime { get; } = new TanksNotify();
        public event Action<bool> PLCStateChange;
        private readonly ISubGroup group;
        private readonly Timer timer;
        private bool? plcState;

        public TankRealTime(SystemSetting systemSetting, int BucketNo)
        {
            this.BucketNo = BucketNo;
            Channel<Group<Item>> channel = SubsystemSetting.IDeviceService.ListItems.First(c => c.LineNo == systemSetting.MachineID.ToString());
            group = SubsystemSetting.ISubServer.CreateGroup(channel, "TankRealTime");
            group.AsyncReadComplete += Group_AsyncReadComplete;
            timer = new Timer(state => Read(), null, 0, 500);
        }

        private void Read()
        {
            try
            {
                group.AsyncRead(group.DeviceGroup.ListItems.Where(i => i.Name == BucketNo.ToString()).ToArray(), group.DeviceGroup.TransactionID);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Communication);
            }
        }

        private void Group_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            bool good = ItemValues != null && ItemValues.Length > 0 && ItemValues.All(v => v.ResultID);
            if (good)
            {
                TankNotify tank = TanksRealTime[BucketNo];
                foreach (Item item in ItemValues)
                {
                    var property = typeof(TankNotify).GetProperty(item.Type ?? "");
                    if (tank == null || property == null) continue;
                    if (property.PropertyType == typeof(bool))
                        property.SetValue(tank, item.BooleanValue);
                    else if (property.PropertyType == typeof(string))
                        property.SetValue(tank, item.Value?.ToString());
                    else
                        property.SetValue(tank, Convert.ChangeType(item.DecimalValue / (decimal)Math.Pow(10, item.DecimalDigit), property.PropertyType));
                }
            }
            if (plcState != good)
            {
                plcState = good;
                ModbusConnectionState.plcConnectionState.PLCState = good;
                PLCStateChange?.Invoke(good);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
