using System;
using System.Windows.Forms;
using MODBUS.MicroScale.Business.Common.SystemClass;
using MODBUS.MicroScale.Business.Common.SystemManage;
using MODBUS.MicroScale.Business.PropertyUI.DProperty;
using MODBUS.MicroScale.Business.SystemConfig;

namespace MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS
{
    /// <summary>
    /// 一个工位的计量, 由 PC 按本桶的实时重量判定 (模版持有它, 如 TankRealTime). 工单与记录在主程序的数据库里, 经 HostDialog 交主程序:
    /// "WorkOrder" 把工单的 MachineCode 为本桶号的队列最前工单载入 CurrentWorkOrder 并标为生产中, "WeighingRecord" 存一批的称重记录
    /// 并打印标签, "WorkOrderState" 改工单状态. 每批: 重量归零 (不大于 0) 稳定 ZeroStableTimes 秒后, 在设定值 ± 允差内稳定
    /// WeightStableTimes 秒即为该批的重量 (允差外的不存); 存后批次加一, 库存有变化; 到最后一批或结单 (workOrderEnd) 时工单结束, 取下一张
    /// </summary>
    public class Metering
    {
        public int BucketNo { get; }
        public object PrintBarcode { get; }
        public WorkOrderNotify CurrentWorkOrder { get; } = new WorkOrderNotify();
        public SystemEnum.RunningState MState { get; set; } = SystemEnum.RunningState.未连接;
        /// <summary>主程序载入的工单明细 (称重记录的料桶与原料)</summary>
        public object Order { get; set; }
        /// <summary>计量前的授权检查</summary>
        public event Func<object, bool> License;
        public event Action<object> WorkOrderStateChange;
        public event Action<object> MaterialStockChange;
        private readonly object sync = new object();
        private bool zeroed;
        private DateTime? stableSince;

        public Metering(TankRealTime TankRealTime, object PrintBarcode)
        {
            BucketNo = TankRealTime.BucketNo;
            this.PrintBarcode = PrintBarcode;
            TankNotify tank = TankRealTime.TanksRealTime[BucketNo];
            tank.PropertyChanged += (sender, e) => { if (e.PropertyName == "ScaleRealValue") Weigh(tank.ScaleRealValue); };
        }

        /// <summary>连线状态: 连上时计量当前工单, 没有时取下一张</summary>
        public void PLCStateChange(bool isState)
        {
            if (!isState)
            {
                MState = SystemEnum.RunningState.未连接;
                CurrentWorkOrder.Metering = false;
            }
            else if (MState == SystemEnum.RunningState.未连接)
            {
                MState = SystemEnum.RunningState.运行;
                CurrentWorkOrder.Metering = !string.IsNullOrEmpty(CurrentWorkOrder.WorkOrderNo);
                NextMeteringJudge();
            }
        }

        /// <summary>
        /// 没有当前工单时: 连着 PLC 且授权通过则取下一张工单计量, 并请画面刷新排产
        /// </summary>
        public void NextMeteringJudge()
        {
            lock (sync)
            {
                if (MState == SystemEnum.RunningState.未连接 || !string.IsNullOrEmpty(CurrentWorkOrder.WorkOrderNo) || (License != null && !License(this)))
                    return;
                if (HostDialog.Open("WorkOrder", this) != DialogResult.OK)
                    return;
                zeroed = false;
                stableSince = null;
                CurrentWorkOrder.Metering = true;
                WorkOrderStateChange?.Invoke(this);
            }
        }

        /// <summary>每次读到本桶的实时重量</summary>
        private void Weigh(decimal weight)
        {
            lock (sync)
            {
                WorkOrderNotify wo = CurrentWorkOrder;
                if (!wo.Metering)
                    return;
                if (wo.workOrderEnd || wo.CurrentBatch >= wo.Batch)
                {
                    End();
                    return;
                }
                if (zeroed ? Math.Abs(weight - wo.SettingValue) > wo.Tolerance : weight > 0)
                {
                    stableSince = null;
                    return;
                }
                stableSince = stableSince ?? DateTime.Now;
                if ((decimal)(DateTime.Now - stableSince.Value).TotalSeconds < (zeroed ? RealTimeValue.WeightingParams.WeightStableTimes : RealTimeValue.WeightingParams.ZeroStableTimes))
                    return;
                stableSince = null;
                if (!zeroed)
                    zeroed = true;
                else if (HostDialog.Open("WeighingRecord", this, weight) == DialogResult.OK)
                {
                    zeroed = false;
                    wo.CurrentBatch++;
                    MaterialStockChange?.Invoke(this);
                    if (wo.CurrentBatch >= wo.Batch)
                        End();
                }
            }
        }

        /// <summary>工单结束: 完成 (插单时回到等待), 取下一张</summary>
        private void End()
        {
            HostDialog.Open("WorkOrderState", CurrentWorkOrder.WorkOrderNo, CurrentWorkOrder.workOrderEnd && !CurrentWorkOrder.isComplete ? 1 : 3);
            CurrentWorkOrder.Dispose();
            WorkOrderStateChange?.Invoke(this);
            NextMeteringJudge();
        }
    }
}
