/*
 * Holds one work-order row for WPF binding: order and formula identity, machine, batch counters,
 * channel and material, weights, flags and display styling. Most scalar setters store the value
 * and raise PropertyChanged only when it differs from the stored one, so writing the same value
 * again causes no refresh. The border, brush and plain auto-properties raise nothing, so a bound
 * view sees only their value at the time it reads them. Dispose releases nothing; it resets some
 * fields through their setters, so bound views are told about each field it actually changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace AutoScale.Business.CustomModel
{
    /// <summary>
    /// 工单模型
    /// </summary>
    public class WorkOrderModel : INotifyPropertyChanged,IDisposable
    {
        /// <summary>
        /// 属性改变通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性改变发生
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // Each setter passes its name as a literal string, which must match the property name
            // exactly or a bound target will not refresh for that property.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// 界面显示的序号
        /// </summary>
        public int SerialNo { get; set; }
        /// <summary>
        /// 工单号
        /// </summary>
        private string _WorkOrderNo= "";
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set
            {
                // String inequality compares contents, so assigning an equal string from another
                // source raises nothing. Null and "" count as different, so going from "" to null
                // does raise a notification.
                if (_WorkOrderNo != value)
                {
                    _WorkOrderNo = value;
                    OnPropertyChanged("WorkOrderNo");

                }
            }
        }
        /// <summary>
        /// 配方号
        /// </summary>
        private string _FormulaNo="";
        /// <summary>
        /// 配方号
        /// </summary>
        public string FormulaNo
        {
            get { return _FormulaNo; }
            set
            {
                if (_FormulaNo != value)
                {
                    _FormulaNo = value;
                    OnPropertyChanged("FormulaNo");
                }
            }
        }
        /// <summary>
        /// 机器ID
        /// </summary>
        private int _MachineID=0;
        /// <summary>
        /// 机器ID
        /// </summary>
        public int MachineID
        {
            get { return _MachineID; }
            set
            {
                // Zero is both the initial value and the value Dispose writes back, so assigning 0
                // to a fresh or disposed model raises nothing.
                if (_MachineID != value)
                {
                    _MachineID = value;
                    OnPropertyChanged("MachineID");
                }
            }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        private int _Batch=0;
        /// <summary>
        /// 生产批次
        /// </summary>
        public int Batch
        {
            get { return _Batch; }
            set
            {
                if (_Batch != value)
                {
                    _Batch = value;
                    OnPropertyChanged("Batch");
                }
            }
        }

        /// <summary>
        /// Unlike Batch and CurrentBatch, StartBatch is not reset by Dispose, so a disposed model
        /// keeps its previous start batch until a caller overwrites it.
        /// </summary>
        private int _StartBatch = 0;
        /// <summary>
        /// 起始批次
        /// </summary>
        public int StartBatch
        {
            get { return _StartBatch; }
            set
            {
                if (_StartBatch != value)
                {
                    _StartBatch = value;
                    OnPropertyChanged("StartBatch");
                }
            }
        }


        /// <summary>
        /// 当前批次
        /// </summary>
        private int _CurrentBatch=0;
        /// <summary>
        /// 当前批次
        /// </summary>
        public int CurrentBatch
        {
            get { return _CurrentBatch; }
            set
            {
                // The check-then-notify pattern means a counter stepped from 3 to 4 raises one
                // notification, while setting it to 4 again raises none.
                if (_CurrentBatch != value)
                {
                    _CurrentBatch = value;
                    OnPropertyChanged("CurrentBatch");
                }
            }
        }
        /// <summary>
        /// 工单状态
        /// </summary>
        private int _OrderState=0;
        /// <summary>
        /// 工单状态
        /// </summary>
        public int OrderState
        {
            get { return _OrderState; }
            set
            {
                if (_OrderState != value)
                {
                    _OrderState = value;
                    OnPropertyChanged("OrderState");
                }
            }
        }
        /// <summary>
        /// 通道号排序
        /// </summary>
        private int _ChannelNoSort = 0;
        /// <summary>
        /// 通道号排序
        /// </summary>
        public int ChannelNoSort
        {
            get { return _ChannelNoSort; }
            set
            {
                // Nothing in this class keeps this sort key in step with the string ChannelNo; a
                // caller that changes one must set the other. Dispose leaves both untouched.
                if (_ChannelNoSort != value)
                {
                    _ChannelNoSort = value;
                    OnPropertyChanged("ChannelNoSort");
                }
            }
        }

        /// <summary>
        /// 通道号
        /// </summary>
        private string _ChannelNo = "";
        /// <summary>
        /// 通道号
        /// </summary>
        public string ChannelNo
        {
            get { return _ChannelNo; }
            set
            {
                if ( _ChannelNo!= value)
                {
                    _ChannelNo = value;
                    OnPropertyChanged("ChannelNo");
                }
            }
        }
        /// <summary>
        /// 料号
        /// </summary>
        private string _MaterialNo = "";
        /// <summary>
        /// 料号
        /// </summary>
        public string MaterialNo
        {
            get { return _MaterialNo; }
            set
            {
                if (_MaterialNo != value)
                {
                    _MaterialNo = value;
                    OnPropertyChanged("MaterialNo");
                }
            }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        private string _MaterialName = "";
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _MaterialName; }
            set
            {
                if (_MaterialName != value)
                {
                    _MaterialName = value;
                    OnPropertyChanged("MaterialName");
                }
            }
        }
        /// <summary>
        /// 料仓库存
        /// </summary>
        private decimal _MaterialStock = 0;
        /// <summary>
        /// 料仓库存
        /// </summary>
        public decimal MaterialStock
        {
            get { return _MaterialStock; }
            set
            {
                // The stock value survives Dispose, so it still shows the last material's stock
                // after the order fields are cleared.
                if (_MaterialStock != value)
                {
                    _MaterialStock = value;
                    OnPropertyChanged("MaterialStock");
                }
            }
        }
        /// <summary>
        /// 设定值
        /// </summary>
        private decimal _SetValue = 0;
        /// <summary>
        /// 设定值
        /// </summary>
        public decimal SetValue
        {
            get { return _SetValue; }
            set
            {
                // Decimal equality ignores trailing zeros: changing 5.0m to 5.00m counts as no
                // change, so nothing is raised, even though a bound text showing the raw value
                // would format it differently.
                if (_SetValue != value)
                {
                    _SetValue = value;
                    OnPropertyChanged("SetValue");
                }
            }
        }
        /// <summary>
        /// 公差
        /// </summary>
        private decimal _Tolerance = 0;
        /// <summary>
        /// 公差
        /// </summary>
        public decimal Tolerance
        {
            get { return _Tolerance; }
            set
            {
                // Tolerance, WeighingValue and RealScaleValue are stored independently; this class
                // never derives one from another or checks a weight against SetValue plus or minus
                // Tolerance.
                if (_Tolerance != value)
                {
                    _Tolerance = value;
                    OnPropertyChanged("Tolerance");
                }
            }
        }
        /// <summary>
        /// 称量值
        /// </summary>
        private decimal _WeighingValue=0;
        /// <summary>
        /// 称量值
        /// </summary>
        public decimal WeighingValue
        {
            get { return _WeighingValue; }
            set
            {
                if (_WeighingValue != value)
                {
                    _WeighingValue = value;
                    OnPropertyChanged("WeighingValue");
                }
            }
        }
        /// <summary>
        /// 实际称量值
        /// </summary>
        private decimal _RealScaleValue=0;
        /// <summary>
        /// Kept separate from WeighingValue with the same change-only notification; Dispose resets
        /// neither of them.
        /// </summary>
        public decimal RealScaleValue
        {
            get { return _RealScaleValue; }
            set
            {
                if (_RealScaleValue != value)
                {
                    _RealScaleValue = value;
                   OnPropertyChanged("RealScaleValue");
                }
            }
        }
        /// <summary>
        /// 是否加料
        /// </summary>
        private bool _Metering=false;
        /// <summary>
        ///是否加料
        /// </summary>
        public bool Metering
        {
            get { return _Metering; }
            set
            {
                // Metering and BucketLocking are independent flags; no code here stops both from
                // being true at once, and Dispose leaves both as they are.
                if (_Metering != value)
                {
                    _Metering = value;
                    OnPropertyChanged("Metering");
                }
            }
        }
        /// <summary>
        /// 锁仓状态
        /// </summary>
        private bool _BucketLocking=false;
        /// <summary>
        /// 是否锁仓
        /// </summary>
        public bool BucketLocking
        {
            get { return _BucketLocking; }
            set
            {
                if (_BucketLocking != value)
                {
                    _BucketLocking = value;
                    OnPropertyChanged("BucketLocking");
                }
            }
        }

        /// <summary>
        /// 边框大小
        /// </summary>
        private Thickness _BorderThickness = new Thickness(0, 1, 0, 0);
        /// <summary>
        /// 边框大小
        /// </summary>
        public Thickness BorderThickness
        {
            // The setter raises no PropertyChanged, so after a view has bound to it a new
            // assignment stays invisible until the view rereads it. The default Thickness(0, 1, 0,
            // 0) draws only a top edge one unit wide.
            set { _BorderThickness = value; }
            get { return _BorderThickness; }
        }
        
        /// <summary>
        /// 边框颜色
        /// </summary>
        private Brush _BorderColor = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 边框颜色
        /// </summary>
        public Brush BorderColor
        {
            // Each instance creates its own white SolidColorBrush by default, so changing one
            // model's brush object does not affect other rows. Replacing it raises no
            // notification.
            set { _BorderColor = value; }
            get { return _BorderColor; }
        }
        /// <summary>
        /// 前景颜色
        /// </summary>
        private Brush _ForegroundColor = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 前景颜色
        /// </summary>
        public Brush ForegroundColor
        {
            // Same default and same lack of notification as BorderColor; a new brush assigned
            // after binding is not pushed to the view.
            get { return _ForegroundColor; }
            set { _ForegroundColor = value; }
        }

        /// <summary>
        /// 清空工单
        /// </summary>
        public bool workOrderEnd { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool isComplete { get; set; }

        /// <summary>
        /// 清空
        /// </summary>
        public void Dispose()
        {
            // The resets go through the setters, so every field that actually changes raises
            // PropertyChanged, and fields already at their defaults stay silent. SerialNo,
            // StartBatch, ChannelNoSort, ChannelNo, MaterialStock, Tolerance, WeighingValue,
            // RealScaleValue, Metering, BucketLocking, the border and brush properties,
            // workOrderEnd and isComplete keep their values. Subscribers stay attached and the
            // object can still be used afterwards.
            Batch = 0;
            CurrentBatch = 0;
            MachineID = 0;
            MaterialNo = "";
            MaterialName = "";
            OrderState = 0;
            FormulaNo = "";
            SetValue = 0;
            WorkOrderNo = "";
        }
    }
}
