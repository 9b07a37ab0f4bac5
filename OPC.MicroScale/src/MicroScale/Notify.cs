using System.ComponentModel;
using System.Windows.Input;

namespace OPC.MicroScale.Business.MicroScale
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
    /// 机台状态 (运行按钮与功能按钮绑定)
    /// </summary>
    public class MachineNotify : Notify
    {
        private bool _Connected;
        public bool Connected { get { return _Connected; } set { _Connected = value; OnPropertyChanged("Connected"); } }
        private bool _Ready;
        public bool Ready { get { return _Ready; } set { _Ready = value; OnPropertyChanged("Ready"); } }
        private bool _Measurement;
        public bool Measurement { get { return _Measurement; } set { _Measurement = value; OnPropertyChanged("Measurement"); } }
        private bool _Pause;
        public bool Pause { get { return _Pause; } set { _Pause = value; OnPropertyChanged("Pause"); } }
        private bool _ResetComplete;
        public bool ResetComplete { get { return _ResetComplete; } set { _ResetComplete = value; OnPropertyChanged("ResetComplete"); } }
        private bool _Auto;
        public bool Auto { get { return _Auto; } set { _Auto = value; OnPropertyChanged("Auto"); } }
    }

    /// <summary>
    /// 一个料桶 (料仓) 的实时状态; RealValue 为上传的称量值
    /// </summary>
    public class TankNotify : Notify
    {
        private bool _LowLevel;
        public bool LowLevel { get { return _LowLevel; } set { _LowLevel = value; OnPropertyChanged("LowLevel"); } }
        private string _MaterialNo;
        public string MaterialNo { get { return _MaterialNo; } set { _MaterialNo = value; OnPropertyChanged("MaterialNo"); } }
        private string _MaterialName;
        public string MaterialName { get { return _MaterialName; } set { _MaterialName = value; OnPropertyChanged("MaterialName"); } }
        private bool _MeasuringFlag;
        public bool MeasuringFlag { get { return _MeasuringFlag; } set { _MeasuringFlag = value; OnPropertyChanged("MeasuringFlag"); } }
        private bool _BucketNoLock;
        public bool BucketNoLock { get { return _BucketNoLock; } set { _BucketNoLock = value; OnPropertyChanged("BucketNoLock"); } }
        private string _BucketNoStock;
        public string BucketNoStock { get { return _BucketNoStock; } set { _BucketNoStock = value; OnPropertyChanged("BucketNoStock"); } }
        private bool _IsShowBucketNoStock;
        public bool IsShowBucketNoStock { get { return _IsShowBucketNoStock; } set { _IsShowBucketNoStock = value; OnPropertyChanged("IsShowBucketNoStock"); } }
        private string _BucketType;
        public string BucketType { get { return _BucketType; } set { _BucketType = value; OnPropertyChanged("BucketType"); } }
        private string _WorkOrderNO;
        public string WorkOrderNO { get { return _WorkOrderNO; } set { _WorkOrderNO = value; OnPropertyChanged("WorkOrderNO"); } }
        private bool _MeterOver;
        public bool MeterOver { get { return _MeterOver; } set { _MeterOver = value; OnPropertyChanged("MeterOver"); } }
        private bool _AuthPass;
        public bool AuthPass { get { return _AuthPass; } set { _AuthPass = value; OnPropertyChanged("AuthPass"); } }
        private bool _IsAlarm;
        public bool IsAlarm { get { return _IsAlarm; } set { _IsAlarm = value; OnPropertyChanged("IsAlarm"); } }
        private bool _IsAuto;
        public bool IsAuto { get { return _IsAuto; } set { _IsAuto = value; OnPropertyChanged("IsAuto"); } }
        private double _RealValue;
        public double RealValue { get { return _RealValue; } set { _RealValue = value; OnPropertyChanged("RealValue"); } }
        /// <summary>异常继续 (画面的料桶按钮)</summary>
        public ICommand ClickErrorContinue { get; set; }
        /// <summary>异常排料</summary>
        public ICommand ClickErrorDischarge { get; set; }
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
        public TankNotify TankNotify_NO_25 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_26 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_27 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_28 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_29 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_30 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_31 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_32 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_33 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_34 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_35 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_36 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_37 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_38 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_39 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_40 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_41 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_42 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_43 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_44 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_45 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_46 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_47 { get; } = new TankNotify();
        public TankNotify TankNotify_NO_48 { get; } = new TankNotify();

        /// <summary>第 No 号料桶 (1 起)</summary>
        public TankNotify this[int No] { get { return (TankNotify)GetType().GetProperty(string.Format("TankNotify_NO_{0:00}", No)).GetValue(this); } }
    }

    /// <summary>
    /// 一台秤的工单批次
    /// </summary>
    public class WoBatchNotify : Notify
    {
        private string _WorkOrderNo;
        public string WorkOrderNo { get { return _WorkOrderNo; } set { _WorkOrderNo = value; OnPropertyChanged("WorkOrderNo"); } }
        private string _Batch;
        public string Batch { get { return _Batch; } set { _Batch = value; OnPropertyChanged("Batch"); } }
        private string _SetTotalValue;
        public string SetTotalValue { get { return _SetTotalValue; } set { _SetTotalValue = value; OnPropertyChanged("SetTotalValue"); } }
        private string _ActualTotalValue;
        public string ActualTotalValue { get { return _ActualTotalValue; } set { _ActualTotalValue = value; OnPropertyChanged("ActualTotalValue"); } }
        private string _SetValue;
        public string SetValue { get { return _SetValue; } set { _SetValue = value; OnPropertyChanged("SetValue"); } }
        private string _ScaleRealValue;
        public string ScaleRealValue { get { return _ScaleRealValue; } set { _ScaleRealValue = value; OnPropertyChanged("ScaleRealValue"); } }
        private bool _BatchAlarm;
        public bool BatchAlarm { get { return _BatchAlarm; } set { _BatchAlarm = value; OnPropertyChanged("BatchAlarm"); } }
        private bool _ControlLevelShow;
        public bool ControlLevelShow { get { return _ControlLevelShow; } set { _ControlLevelShow = value; OnPropertyChanged("ControlLevelShow"); } }
        private bool _IsShowSetTotalValue;
        public bool IsShowSetTotalValue { get { return _IsShowSetTotalValue; } set { _IsShowSetTotalValue = value; OnPropertyChanged("IsShowSetTotalValue"); } }
        private bool _IsShowActualTotalValue;
        public bool IsShowActualTotalValue { get { return _IsShowActualTotalValue; } set { _IsShowActualTotalValue = value; OnPropertyChanged("IsShowActualTotalValue"); } }
        private bool _IsShowSetValue;
        public bool IsShowSetValue { get { return _IsShowSetValue; } set { _IsShowSetValue = value; OnPropertyChanged("IsShowSetValue"); } }
        private bool _IsShowScaleRealValue;
        public bool IsShowScaleRealValue { get { return _IsShowScaleRealValue; } set { _IsShowScaleRealValue = value; OnPropertyChanged("IsShowScaleRealValue"); } }
    }

    /// <summary>
    /// 所有秤的工单批次, 属性名 WoBatchNotify_NO_01.. 供画面绑定
    /// </summary>
    public class WoBatchsNotify
    {
        public WoBatchNotify WoBatchNotify_NO_01 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_02 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_03 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_04 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_05 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_06 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_07 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_08 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_09 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_10 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_11 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_12 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_13 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_14 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_15 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_16 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_17 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_18 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_19 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_20 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_21 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_22 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_23 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_24 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_25 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_26 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_27 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_28 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_29 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_30 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_31 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_32 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_33 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_34 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_35 { get; } = new WoBatchNotify();
        public WoBatchNotify WoBatchNotify_NO_36 { get; } = new WoBatchNotify();

        /// <summary>第 No 号秤 (1 起)</summary>
        public WoBatchNotify this[int No] { get { return (WoBatchNotify)GetType().GetProperty(string.Format("WoBatchNotify_NO_{0:00}", No)).GetValue(this); } }
    }

    /// <summary>
    /// 条码栏
    /// </summary>
    public class BarcodeNotify : Notify
    {
        private string _Barcode;
        public string Barcode { get { return _Barcode; } set { _Barcode = value; OnPropertyChanged("Barcode"); } }
        private string _ErrorBarcode;
        public string ErrorBarcode { get { return _ErrorBarcode; } set { _ErrorBarcode = value; OnPropertyChanged("ErrorBarcode"); } }
        private bool _ErrorBarcodeVisible;
        public bool ErrorBarcodeVisible { get { return _ErrorBarcodeVisible; } set { _ErrorBarcodeVisible = value; OnPropertyChanged("ErrorBarcodeVisible"); } }
    }

    /// <summary>
    /// 当前工单与批次
    /// </summary>
    public class WorkOrderNotify : Notify
    {
        private string _WorkOrderNo;
        public string WorkOrderNo { get { return _WorkOrderNo; } set { _WorkOrderNo = value; OnPropertyChanged("WorkOrderNo"); } }
        private int _CurrentBatch;
        public int CurrentBatch { get { return _CurrentBatch; } set { _CurrentBatch = value; OnPropertyChanged("CurrentBatch"); } }
        private int _BatchNum;
        public int BatchNum { get { return _BatchNum; } set { _BatchNum = value; OnPropertyChanged("BatchNum"); } }
    }
}
