using System;
using System.Linq;
using System.Windows.Controls;
using Common;
using DriverServiceEx;
using DriverServiceEx.Device;
using MODBUS.MicroScale.Business.SystemConfig;
using SubsystemSetting = CustomScale.Business.Common.SystemManage.SystemClass.SubsystemSetting;
using MODBUS.MicroScale.Business.Common.SystemManage;
using MODBUS.MicroScale.Business.Common.SystemManage.SystemClass;
using MODBUS.MicroScale.Business.PropertyUI.DProperty;

namespace MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS
{
    /// <summary>
    /// 手工秤 (Modbus) 一个工位的模版, 放在工位画面的 PLCStateGrid 里: 料桶实时值 (TankRealTime), 计量 (Metering: 当前工单, 运行状态)
    /// </summary>
    public class CustomTemplate : UserControl
    {
        public delegate void ActionEventArgs(object obj);
        public delegate void WorkOrderBatchChangeEventArgs(string WorkOrderNo, int Batch, int MachineCode);
        public delegate bool LicenseEventArgs(object obj);
        public delegate void PLCStateChangeEventArgs(bool isState);

        /// <summary>料桶库存有变化</summary>
        public event ActionEventArgs EMaterialStockChange;
        /// <summary>工单状态有变化 (完成、跳单), 画面刷新排产</summary>
        public event ActionEventArgs EWorkOrderStateChange;
        /// <summary>当前工单的批次有变化: 工单, 批次, 工位 (桶号)</summary>
        public event WorkOrderBatchChangeEventArgs EWorkOrderBatchChange;
        /// <summary>计量前的授权检查</summary>
        public event LicenseEventArgs ELicense;
        /// <summary>与 PLC 的连线有变化</summary>
        public event PLCStateChangeEventArgs EPLCStateChange;

        public int BucketNo { get; }
        public object PrintBarcode { get; }
        public object PrintErrorBarcode { get; }
        public SystemSetting SystemSetting { get; }
        public WorkOrderNotify CurrentWorkOrder { get { return metering.CurrentWorkOrder; } }
        public PLCConnectionState MachineRealTime { get; } = new PLCConnectionState();
        public SystemEnum.RunningState MState { get { return metering.MState; } set { metering.MState = value; } }
        private readonly TankRealTime tankRealTime;
        private readonly Metering metering;
        public TanksNotify TanksRealTime { get { return tankRealTime.TanksRealTime; } }

        public CustomTemplate(object PrintBarcode, object PrintErrorBarcode, SystemSetting SystemSetting, int BucketNo)
        {
            this.PrintBarcode = PrintBarcode;
            this.PrintErrorBarcode = PrintErrorBarcode;
            this.SystemSetting = SystemSetting;
            this.BucketNo = BucketNo;
            tankRealTime = new TankRealTime(SystemSetting, BucketNo);
            tankRealTime.PLCStateChange += state => EPLCStateChange?.Invoke(state);
            metering = new Metering(tankRealTime, PrintBarcode);
            metering.License += obj => ELicense == null || ELicense(this);
            metering.WorkOrderStateChange += obj => EWorkOrderStateChange?.Invoke(this);
            metering.MaterialStockChange += obj => EMaterialStockChange?.Invoke(this);
            CurrentWorkOrder.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "CurrentBatch" && !string.IsNullOrEmpty(CurrentWorkOrder.WorkOrderNo))
                    EWorkOrderBatchChange?.Invoke(CurrentWorkOrder.WorkOrderNo, CurrentWorkOrder.CurrentBatch, BucketNo);
            };
            Unloaded += (sender, e) => tankRealTime.Dispose();
        }

        /// <summary>画面转来的连线状态 (所有工位共用一台 PLC)</summary>
        public void PLCStateChange(bool isState)
        {
            MachineRealTime.PLCState = isState;
            metering.PLCStateChange(isState);
        }

        public TankNotify OnS_GetTankRealTime(int BucketNo)
        {
            return TanksRealTime[BucketNo];
        }

        /// <summary>
        /// 工单结束后: 连着 PLC 且授权通过时取下一张工单计量
        /// </summary>
        public void NextMeteringJudge() { metering.NextMeteringJudge(); }

        /// <summary>手动画面 (主程序的对话框 "Manual", 经 HostDialog 打开)</summary>
        public void ONShowManual() { HostDialog.Open("Manual", this); }

        /// <summary>
        /// 震动喂料机参数写入 PLC: 产线通道 (LineNo 为 MachineID) 的 "MachineVATParameters" 分组中 Name 为本桶号的点位,
        /// 按点位 Type (参数的属性名) 取值, 乘以 10^DecimalDigit 后写入 (与 TankRealTime 的读法相对)
        /// </summary>
        public void UpdateMachineVATParameters(object MachineVATParameter)
        {
            try
            {
                Channel<Group<Item>> channel = SubsystemSetting.IDeviceService.ListItems.First(c => c.LineNo == SystemSetting.MachineID.ToString());
                ISubGroup group = SubsystemSetting.ISubServer.CreateGroup(channel, "MachineVATParameters");
                Item[] items = group.DeviceGroup.ListItems.Where(i => i.Name == BucketNo.ToString() && MachineVATParameter.GetType().GetProperty(i.Type) != null).ToArray();
                foreach (Item item in items)
                    item.Value = (int)Math.Round(Convert.ToDecimal(MachineVATParameter.GetType().GetProperty(item.Type).GetValue(MachineVATParameter)) * (decimal)Math.Pow(10, item.DecimalDigit));
                if (items.Length > 0)
                    group.AsyncWrite(items, group.DeviceGroup.TransactionID);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Communication);
            }
        }
    }
}
