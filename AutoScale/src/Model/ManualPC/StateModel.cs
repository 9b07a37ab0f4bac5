using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AutoScale.Model.ManualPC
{
    /// <summary>
    /// 手动秤画面的当前称量状态 (绑定到画面): 当前原料, 实时重量, 上下限, 秤/PLC/串口状态
    /// </summary>
    public class StateModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private string _WorkOrderNo = "", _FormulaNo = "", _MaterialNo = "", _MaterialName = "", _BucketNo = "", _CurrentBatch = "", _SetValue = "", _OverproofUpDown = "", _BarcodePrintWorkOrderNo = "";
        private decimal _RealWeight, _RealWeightValue, _WeightUpperLimit, _WeightLowerLimit, _OverproofUp, _OverproofDown;
        private bool _ScaleState, _PLCState, _RSState, _SystemMetering, _MaterialMetering, _BarcodeScaned;

        public string WorkOrderNo { get { return _WorkOrderNo; } set { Set(ref _WorkOrderNo, value); } }
        public string FormulaNo { get { return _FormulaNo; } set { Set(ref _FormulaNo, value); } }
        public string MaterialNo { get { return _MaterialNo; } set { Set(ref _MaterialNo, value); } }
        public string MaterialName { get { return _MaterialName; } set { Set(ref _MaterialName, value); } }
        public string BucketNo { get { return _BucketNo; } set { Set(ref _BucketNo, value); } }
        /// <summary>显示的批次, 如 "3 / 10"</summary>
        public string CurrentBatch { get { return _CurrentBatch; } set { Set(ref _CurrentBatch, value); } }
        public string SetValue { get { return _SetValue; } set { Set(ref _SetValue, value); } }
        public string OverproofUpDown { get { return _OverproofUpDown; } set { Set(ref _OverproofUpDown, value); } }
        public string BarcodePrintWorkOrderNo { get { return _BarcodePrintWorkOrderNo; } set { Set(ref _BarcodePrintWorkOrderNo, value); } }
        /// <summary>秤上的总重</summary>
        public decimal RealWeight { get { return _RealWeight; } set { Set(ref _RealWeight, value); } }
        /// <summary>当前原料的净重 (总重减去之前原料)</summary>
        public decimal RealWeightValue { get { return _RealWeightValue; } set { Set(ref _RealWeightValue, value); } }
        public decimal WeightUpperLimit { get { return _WeightUpperLimit; } set { Set(ref _WeightUpperLimit, value); } }
        public decimal WeightLowerLimit { get { return _WeightLowerLimit; } set { Set(ref _WeightLowerLimit, value); } }
        public decimal OverproofUp { get { return _OverproofUp; } set { Set(ref _OverproofUp, value); } }
        public decimal OverproofDown { get { return _OverproofDown; } set { Set(ref _OverproofDown, value); } }
        public bool ScaleState { get { return _ScaleState; } set { Set(ref _ScaleState, value); } }
        public bool PLCState { get { return _PLCState; } set { Set(ref _PLCState, value); } }
        public bool RSState { get { return _RSState; } set { Set(ref _RSState, value); } }
        /// <summary>系统在称量</summary>
        public bool SystemMetering { get { return _SystemMetering; } set { Set(ref _SystemMetering, value); } }
        /// <summary>当前原料在称量</summary>
        public bool MaterialMetering { get { return _MaterialMetering; } set { Set(ref _MaterialMetering, value); } }
        public bool BarcodeScaned { get { return _BarcodeScaned; } set { Set(ref _BarcodeScaned, value); } }

        /// <summary>
        /// 换下一个原料前: 清空当前原料及其重量, 上下限
        /// </summary>
        public void MaterialMeteringInLoad()
        {
            MaterialNo = "";
            MaterialName = "";
            BucketNo = "";
            SetValue = "";
            OverproofUpDown = "";
            RealWeightValue = 0;
            WeightUpperLimit = 0;
            WeightLowerLimit = 0;
            OverproofUp = 0;
            OverproofDown = 0;
            MaterialMetering = false;
            BarcodeScaned = false;
        }

        /// <summary>
        /// 工单结束: 清空全部称量状态 (秤/PLC/串口的连接状态保留)
        /// </summary>
        public void Dispose()
        {
            MaterialMeteringInLoad();
            WorkOrderNo = "";
            FormulaNo = "";
            CurrentBatch = "";
            RealWeight = 0;
            SystemMetering = false;
        }
    }
}
