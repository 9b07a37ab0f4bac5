/*
 * Holds the data of one work-order formula line, such as the order and formula numbers, machine,
 * batch counters, order state, channel and material, target value, tolerance and live weighing
 * figures, as bindable properties. Each setter compares the new value with the stored one, and
 * only when they differ does it store the value and raise PropertyChanged with the property's
 * name. No property computes its value from another, so callers have to keep related values in
 * step themselves. Dispose puts some of the order and material fields back to their starting
 * values through the setters, so bound views see those resets.
 */
using System.ComponentModel;

namespace AutoScale.Business.StationUI.Manual
{
    public class WorkOrderFormula : INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// 定义事件，对外可见
        /// </summary>
        /// <param name="propertyName">映射的属性名称</param>
        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged under the literal name it is given. If a property is renamed, its
        /// string must change with it, or bindings will stop updating without any error.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        /// <summary>
        /// A public field, not a property, so writing to it raises no PropertyChanged and bound
        /// views are not told of changes to it.
        /// </summary>
        public bool isInit = true;
        /// <summary>
        /// 工单号
        /// </summary>
        private string _WorkOrderNo = "";
        /// <summary>
        /// 配方号
        /// </summary>
        private string _ProductNo = "";
        /// <summary>
        /// 机台号
        /// </summary>
        private int _MachineID = 0;
        /// <summary>
        /// 工单批次
        /// </summary>
        private int _Batch = 0;
        /// <summary>
        /// 开始批次，每次改动工单后，设置
        /// </summary>
        private int _StartBatch = 0;
        /// <summary>
        /// Kept separately from Batch and StartBatch; nothing in this class keeps the three
        /// counters in step or checks that one stays within another.
        /// </summary>
        private int _CurrentBatch = 0;
        /// <summary>
        /// 工单状态（1：投料中，2：已完成）
        /// </summary>
        private int _OrderState = 0;
        /// <summary>
        /// 发送道料顺序
        /// </summary>
        private int _ChannelNoSort = 0;
        /// <summary>
        /// 道料编码
        /// </summary>
        private string _ChannelNo = "";
        /// <summary>
        /// 物料编码
        /// </summary>
        private string _MaterialNo = "";
        /// <summary>
        /// 物料名称
        /// </summary>
        private string _MaterialName = "";
        /// <summary>
        /// 物料数量
        /// </summary>
        private decimal _MaterialStock = 0;
        /// <summary>
        /// 设定值
        /// </summary>
        private decimal _SetValue = 0;
        /// <summary>
        /// 允许极差值
        /// </summary>
        private decimal _Tolerance = 0;
        /// <summary>
        /// 称量值
        /// </summary>
        private decimal _WeighingValue = 0;
        /// <summary>
        /// 当前料斗的实际值
        /// </summary>
        private decimal _RealScaleValue = 0;
        /// <summary>
        /// 称量中
        /// </summary>
        private bool _Metering = false;
        /// <summary>
        /// 倒料中
        /// </summary>
        private bool _BucketLocking = false;

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set
            {
                // The string operator != compares content, so assigning an equal string raises
                // nothing. Null and "" count as different: setting null when the field holds ""
                // stores null and raises a change.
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
        public string ProductNo
        {
            get { return _ProductNo; }
            set
            {
                if (_ProductNo != value)
                {
                    _ProductNo = value;
                    OnPropertyChanged("ProductNo");
                }
            }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        public int MachineID
        {
            get { return _MachineID; }
            set
            {
                if (_MachineID != value)
                {
                    _MachineID = value;
                    OnPropertyChanged("MachineID");
                }
            }
        }
        /// <summary>
        /// 工单批次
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
        /// 开始批次，每次改动工单后，设置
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
        public int CurrentBatch
        {
            get { return _CurrentBatch; }
            set
            {
                if (_CurrentBatch != value)
                {
                    _CurrentBatch = value;
                    OnPropertyChanged("CurrentBatch");
                }
            }
        }
        /// <summary>
        /// 工单状态（1：投料中，2：已完成）
        /// </summary>
        public int OrderState
        {
            get { return _OrderState; }
            set
            {
                // Documented values are 1 and 2, but the field starts at 0 and Dispose puts it
                // back to 0. The setter accepts any int, so code that reads it must deal with 0
                // and with other values.
                if (_OrderState != value)
                {
                    _OrderState = value;
                    OnPropertyChanged("OrderState");
                }
            }
        }
        /// <summary>
        /// 发送道料顺序
        /// </summary>
        public int ChannelNoSort
        {
            get { return _ChannelNoSort; }
            set
            {
                // Holds the order in which channel data is sent; the setter does not check for
                // duplicates or ranges.
                if (_ChannelNoSort != value)
                {
                    _ChannelNoSort = value;
                    OnPropertyChanged("ChannelNoSort");
                }
            }
        }
        /// <summary>
        /// 道料编号
        /// </summary>
        public string ChannelNo
        {
            get { return _ChannelNo; }
            set
            {
                if (_ChannelNo != value)
                {
                    _ChannelNo = value;
                    OnPropertyChanged("ChannelNo");
                }
            }
        }
        /// <summary>
        /// 物料编号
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
        /// 物料数量
        /// </summary>
        public decimal MaterialStock
        {
            get { return _MaterialStock; }
            set
            {
                // Decimal equality ignores scale: with 5.0m stored, assigning 5.00m counts as
                // equal, so no event is raised and the stored value keeps its old scale, 5.0. A
                // view that formats by scale will keep showing the old form.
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
        public decimal SetValue
        {
            get { return _SetValue; }
            set
            {
                // The same rule applies here: 0m and 0.00m are equal, so the reset to 0 in Dispose
                // raises nothing if the value is already a zero of another scale.
                if (_SetValue != value)
                {
                    _SetValue = value;
                    OnPropertyChanged("SetValue");
                }
            }
        }
        /// <summary>
        /// 允许极差
        /// </summary>
        public decimal Tolerance
        {
            get { return _Tolerance; }
            set
            {
                // Stored as given; the setter does no range check and does not compare it against
                // SetValue or WeighingValue.
                if (_Tolerance != value)
                {
                    _Tolerance = value;
                    OnPropertyChanged("Tolerance");
                }
            }
        }
        /// <summary>
        /// 称量数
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
        /// 当前料斗的实际值
        /// </summary>
        public decimal RealScaleValue
        {
            get { return _RealScaleValue; }
            set
            {
                // Can be written often while a reading is live, but equal successive readings
                // raise no event, so views refresh only when the reading really changes.
                if (_RealScaleValue != value)
                {
                    _RealScaleValue = value;
                    OnPropertyChanged("RealScaleValue");
                }
            }
        }

        /// <summary>
        /// 称量中
        /// </summary>
        public bool Metering
        {
            get { return _Metering; }
            set
            {
                // Separate from the Metering flag in MeterFlag; no code in this class links the
                // two, so callers must set both when both matter.
                if (_Metering != value)
                {
                    _Metering = value;
                    OnPropertyChanged("Metering");
                }
            }
        }
        /// <summary>
        /// 倒料中
        /// </summary>
        public bool BucketLocking
        {
            get { return _BucketLocking; }
            set
            {
                // Stored and announced like the other flags; nothing here stops Metering and
                // BucketLocking from both being true.
                if (_BucketLocking != value)
                {
                    _BucketLocking = value;
                    OnPropertyChanged("BucketLocking");
                }
            }
        }

        /// <summary>
        /// Resets only part of the state: StartBatch, ChannelNoSort, ChannelNo, MaterialStock,
        /// Tolerance, WeighingValue, RealScaleValue, Metering, BucketLocking and isInit keep their
        /// values. Because each reset uses its setter, a PropertyChanged event goes out for each
        /// field that was not already at its reset value, in the order listed below. The object
        /// stays usable afterwards.
        /// </summary>
        public void Dispose()
        {            
            // For example, with Batch at 3 and CurrentBatch already 0, this line raises
            // PropertyChanged("Batch") and the next line raises nothing.
            Batch = 0;
            CurrentBatch = 0;
            MachineID = 0;
            MaterialNo = "";
            MaterialName = "";
            OrderState = 0;
            ProductNo = "";
            SetValue = 0;
            WorkOrderNo = "";
        }
    }
}
