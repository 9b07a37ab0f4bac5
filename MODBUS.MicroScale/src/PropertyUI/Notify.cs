using System;
using System.ComponentModel;

namespace MODBUS.MicroScale.Business.PropertyUI.DProperty
{
    public abstract class Notify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// 一个料桶: 秤的实时重量、锁、桶型、物料与下料机的参数
    /// </summary>
    public class TankNotify : Notify
    {
        private decimal _ScaleRealValue;
        public decimal ScaleRealValue { get { return _ScaleRealValue; } set { _ScaleRealValue = value; OnPropertyChanged("ScaleRealValue"); } }
        private bool _BucketNoLock;
        public bool BucketNoLock { get { return _BucketNoLock; } set { _BucketNoLock = value; OnPropertyChanged("BucketNoLock"); } }
        private bool _BucketType;
        public bool BucketType { get { return _BucketType; } set { _BucketType = value; OnPropertyChanged("BucketType"); } }
        private string _MaterialNo;
        public string MaterialNo { get { return _MaterialNo; } set { _MaterialNo = value; OnPropertyChanged("MaterialNo"); } }
        private decimal _BigMotorAngle;
        public decimal BigMotorAngle { get { return _BigMotorAngle; } set { _BigMotorAngle = value; OnPropertyChanged("BigMotorAngle"); } }
        private int _BigMotorHighFreouency;
        public int BigMotorHighFreouency { get { return _BigMotorHighFreouency; } set { _BigMotorHighFreouency = value; OnPropertyChanged("BigMotorHighFreouency"); } }
        private int _BigMotorLowFreouency;
        public int BigMotorLowFreouency { get { return _BigMotorLowFreouency; } set { _BigMotorLowFreouency = value; OnPropertyChanged("BigMotorLowFreouency"); } }
        private int _BigMotorReductionRatio;
        public int BigMotorReductionRatio { get { return _BigMotorReductionRatio; } set { _BigMotorReductionRatio = value; OnPropertyChanged("BigMotorReductionRatio"); } }
        private int _BigMotorRPM;
        public int BigMotorRPM { get { return _BigMotorRPM; } set { _BigMotorRPM = value; OnPropertyChanged("BigMotorRPM"); } }
        private int _SmallMotorFreouency;
        public int SmallMotorFreouency { get { return _SmallMotorFreouency; } set { _SmallMotorFreouency = value; OnPropertyChanged("SmallMotorFreouency"); } }
        private int _SmallMotorReductionRatio;
        public int SmallMotorReductionRatio { get { return _SmallMotorReductionRatio; } set { _SmallMotorReductionRatio = value; OnPropertyChanged("SmallMotorReductionRatio"); } }
        private int _SmallMotorRPM;
        public int SmallMotorRPM { get { return _SmallMotorRPM; } set { _SmallMotorRPM = value; OnPropertyChanged("SmallMotorRPM"); } }
        private decimal _FirstSpeed;
        public decimal FirstSpeed { get { return _FirstSpeed; } set { _FirstSpeed = value; OnPropertyChanged("FirstSpeed"); } }
        private decimal _SecondSpeed;
        public decimal SecondSpeed { get { return _SecondSpeed; } set { _SecondSpeed = value; OnPropertyChanged("SecondSpeed"); } }
        private decimal _ThirdSpeed;
        public decimal ThirdSpeed { get { return _ThirdSpeed; } set { _ThirdSpeed = value; OnPropertyChanged("ThirdSpeed"); } }
        private decimal _InchingSpeed;
        public decimal InchingSpeed { get { return _InchingSpeed; } set { _InchingSpeed = value; OnPropertyChanged("InchingSpeed"); } }
        private decimal _SecondTime;
        public decimal SecondTime { get { return _SecondTime; } set { _SecondTime = value; OnPropertyChanged("SecondTime"); } }
        private decimal _ThirdTime;
        public decimal ThirdTime { get { return _ThirdTime; } set { _ThirdTime = value; OnPropertyChanged("ThirdTime"); } }
        private decimal _InchingTime;
        public decimal InchingTime { get { return _InchingTime; } set { _InchingTime = value; OnPropertyChanged("InchingTime"); } }
        private decimal _FirstAngle;
        public decimal FirstAngle { get { return _FirstAngle; } set { _FirstAngle = value; OnPropertyChanged("FirstAngle"); } }
        private decimal _SecondAngle;
        public decimal SecondAngle { get { return _SecondAngle; } set { _SecondAngle = value; OnPropertyChanged("SecondAngle"); } }
        private decimal _ThirdAngle;
        public decimal ThirdAngle { get { return _ThirdAngle; } set { _ThirdAngle = value; OnPropertyChanged("ThirdAngle"); } }
    }

    /// <summary>
    /// 所有料桶, 属性名 TankNotify_NO_01.. 供画面绑定
    /// </summary>
    public class TanksNotify
    {
        public TankNotify TankNotify_NO_01 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_02 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_03 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_04 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_05 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_06 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_07 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_08 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_09 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_10 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_11 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_12 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_13 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_14 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_15 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_16 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_17 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_18 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_19 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_20 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_21 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_22 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_23 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_24 { get; } = new TankNotify();

        /// <summary>第 No 号料桶 (1 起), 没有时为 null</summary>
        public TankNotify this[int No] { get { return (TankNotify)GetType().GetProperty(string.Format("TankNotify_NO_{0:00}", No))?.GetValue(this); } }
    }

    /// <summary>
    /// 工位当前的工单: 批次 (CurrentBatch 为已称的批数), 配方, 设定值与允差 (kg), 计量中与结单
    /// </summary>
    public class WorkOrderNotify : Notify, IDisposable
    {
        private string _WorkOrderNo;
        public string WorkOrderNo { get { return _WorkOrderNo; } set { _WorkOrderNo = value; OnPropertyChanged("WorkOrderNo"); } }
        private string _FormulaNo;
        public string FormulaNo { get { return _FormulaNo; } set { _FormulaNo = value; OnPropertyChanged("FormulaNo"); } }
        private int _CurrentBatch;
        public int CurrentBatch { get { return _CurrentBatch; } set { _CurrentBatch = value; OnPropertyChanged("CurrentBatch"); } }
        private int _Batch;
        public int Batch { get { return _Batch; } set { _Batch = value; OnPropertyChanged("Batch"); } }
        private decimal _SettingValue;
        public decimal SettingValue { get { return _SettingValue; } set { _SettingValue = value; OnPropertyChanged("SettingValue"); } }
        private decimal _Tolerance;
        public decimal Tolerance { get { return _Tolerance; } set { _Tolerance = value; OnPropertyChanged("Tolerance"); } }
        private bool _Metering;
        public bool Metering { get { return _Metering; } set { _Metering = value; OnPropertyChanged("Metering"); } }
        private bool _isComplete;
        public bool isComplete { get { return _isComplete; } set { _isComplete = value; OnPropertyChanged("isComplete"); } }
        private bool _workOrderEnd;
        public bool workOrderEnd { get { return _workOrderEnd; } set { _workOrderEnd = value; OnPropertyChanged("workOrderEnd"); } }

        /// <summary>清空 (工单完成或跳单)</summary>
        public void Dispose()
        {
            WorkOrderNo = null;
            FormulaNo = null;
            CurrentBatch = 0;
            Batch = 0;
            SettingValue = 0;
            Tolerance = 0;
            Metering = false;
            isComplete = false;
            workOrderEnd = false;
        }
    }

    /// <summary>
    /// 与 PLC 的连线
    /// </summary>
    public class PLCConnectionState : Notify
    {
        private bool _PLCState;
        public bool PLCState { get { return _PLCState; } set { _PLCState = value; OnPropertyChanged("PLCState"); } }
    }
}
