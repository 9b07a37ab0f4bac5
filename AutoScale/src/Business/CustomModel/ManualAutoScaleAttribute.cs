using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoScale.Business.CustomModel
{
    /// <summary>
    /// Every setter raises PropertyChanged unconditionally, so any assignment refreshes the bound
    /// screen even without a change.
    /// </summary>
    public class ManualAutoScaleAttribute : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// 是否PLC控制加料
        /// </summary>
        private bool _PLCMetering = false;
        /// <summary>
        /// 是否PLC控制加料
        /// </summary>
        public bool PLCMetering { get { return _PLCMetering; } set { _PLCMetering = value; OnPropertyChanged("PLCMetering"); } }
        /// <summary>
        /// 料桶号
        /// </summary>
        private string _BucketNo = "";
        /// <summary>
        /// 料桶号
        /// </summary>
        public string BucketNo { get { return _BucketNo; } set { _BucketNo = value; OnPropertyChanged("BucketNo"); } }
        /// <summary>
        /// 放空类别
        /// </summary>
        private string _BlankingCategory = "";
        /// <summary>
        /// 放空类别
        /// </summary>
        public string BlankingCategory { get { return _BlankingCategory; } set { _BlankingCategory = value; OnPropertyChanged("BlankingCategory"); } }
        /// <summary>
        /// 物料编号
        /// </summary>
        private string _MaterialNo = "";
        /// <summary>
        /// 物料编号
        /// </summary>
        public string MaterialNo { get { return _MaterialNo; } set { _MaterialNo = value; OnPropertyChanged("MaterialNo"); } }

        /// <summary>
        /// 物料库存
        /// </summary>
        private string _MaterialStock = "";
        /// <summary>
        /// 物料库存
        /// </summary>
        public string MaterialStock { get { return _MaterialStock; } set { _MaterialStock = value; OnPropertyChanged("MaterialStock"); } }
        /// <summary>
        /// 实际称量值
        /// </summary>
        private string _RealScaleValue = "";
        /// <summary>
        /// 实际称量值
        /// </summary>
        public string RealScaleValue { get { return _RealScaleValue; } set { _RealScaleValue = value; OnPropertyChanged("RealScaleValue"); } }
        /// <summary>
        /// 工单01 号码
        /// </summary>
        private string _WorkOrderNo_01 = "";
        /// <summary>
        /// 工单01 号码
        /// </summary>
        public string WorkOrderNo_01 { get { return _WorkOrderNo_01; } set { _WorkOrderNo_01 = value; OnPropertyChanged("WorkOrderNo_01"); } }
        /// <summary>
        /// 工单01 状态
        /// </summary>
        public int _WorkOrderState_01 = 0;
        /// <summary>
        /// 工单01 状态
        /// </summary>
        public int WorkOrderState_01 { get { return _WorkOrderState_01; } set { _WorkOrderState_01 = value; OnPropertyChanged("WorkOrderState_01"); } }
        /// <summary>
        /// 工单01 批次
        /// </summary>
        private string _WorkBatch_01 = "";
        /// <summary>
        /// 工单01 批次
        /// </summary>
        public string WorkBatch_01 { get { return _WorkBatch_01; } set { _WorkBatch_01 = value; OnPropertyChanged("WorkBatch_01"); } }
        /// <summary>
        /// 工单01 颜色
        /// </summary>
        private Brush _WorkColor_01 = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// 工单01 颜色
        /// </summary>
        public Brush WorkColor_01 { get { return _WorkColor_01; } set { _WorkColor_01 = value; OnPropertyChanged("WorkColor_01"); } }

        /// <summary>
        /// 工单02 号码
        /// </summary>
        private string _WorkOrderNo_02 = "";
        /// <summary>
        /// 工单02 号码
        /// </summary>
        public string WorkOrderNo_02 { get { return _WorkOrderNo_02; } set { _WorkOrderNo_02 = value; OnPropertyChanged("WorkOrderNo_02"); } }
        /// <summary>
        /// 工单02 状态
        /// </summary>
        public int _WorkOrderState_02 = 0;
        /// <summary>
        /// 工单02 状态
        /// </summary>
        public int WorkOrderState_02 { get { return _WorkOrderState_02; } set { _WorkOrderState_02 = value; OnPropertyChanged("WorkOrderState_02"); } }
        /// <summary>
        /// 工单02 批次
        /// </summary>
        private string _WorkBatch_02 = "";
        /// <summary>
        /// 工单02 批次
        /// </summary>
        public string WorkBatch_02 { get { return _WorkBatch_02; } set { _WorkBatch_02 = value; OnPropertyChanged("WorkBatch_02"); } }
        /// <summary>
        /// 工单02 颜色
        /// </summary>
        private Brush _WorkColor_02 = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// 工单02 颜色
        /// </summary>
        public Brush WorkColor_02 { get { return _WorkColor_02; } set { _WorkColor_02 = value; OnPropertyChanged("WorkColor_02"); } }

        /// <summary>
        /// 工单03 号码
        /// </summary>
        private string _WorkOrderNo_03 = "";
        /// <summary>
        /// 工单03 号码
        /// </summary>
        public string WorkOrderNo_03 { get { return _WorkOrderNo_03; } set { _WorkOrderNo_03 = value; OnPropertyChanged("WorkOrderNo_03"); } }
        /// <summary>
        /// 工单03 状态
        /// </summary>
        public int _WorkOrderState_03 = 0;
        /// <summary>
        /// 工单03 状态
        /// </summary>
        public int WorkOrderState_03 { get { return _WorkOrderState_03; } set { _WorkOrderState_03 = value; OnPropertyChanged("WorkOrderState_03"); } }
        /// <summary>
        /// 工单03 批次
        /// </summary>
        private string _WorkBatch_03 = "";
        /// <summary>
        /// 工单03 批次
        /// </summary>
        public string WorkBatch_03 { get { return _WorkBatch_03; } set { _WorkBatch_03 = value; OnPropertyChanged("WorkBatch_03"); } }
        /// <summary>
        /// 工单03 颜色
        /// </summary>
        private Brush _WorkColor_03 = new SolidColorBrush(Colors.Black);

        /// <summary>
        /// 工单03 颜色
        /// </summary>
        public Brush WorkColor_03 { get { return _WorkColor_03; } set { _WorkColor_03 = value; OnPropertyChanged("WorkColor_03"); } }

        /// <summary>
        /// 锁定Button Content
        /// </summary>
        private ImageSource _BucketLock = new BitmapImage(new Uri(@"../../Images/Lock2.png", UriKind.Relative));
        /// <summary>
        /// 锁定Button Content
        /// </summary>
        public ImageSource BucketLock { get { return _BucketLock; } set { _BucketLock = value; OnPropertyChanged("BucketLock"); } }

        /// <summary>
        /// Auto-property with no notification; it is not tied to BucketLock, so swapping the lock
        /// image and setting this flag must be done separately.
        /// </summary>
        public bool BucketIsLock { get; set; }
    }
}
