/*
 * Carries one weighing record of the simulated hopper for display: work order, batch, material,
 * target weight, tolerance values and actual weight, all held as strings. Every setter compares
 * with the stored value and raises PropertyChanged only on a real change, so assigning the same
 * text twice notifies once. No field is initialised, so each property reads null until it is set,
 * and no value is parsed or checked against another here.
 */
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 显示 模拟料斗工单称量数据
    /// </summary>
    public class MSWorkOrderMeteringNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Invokes PropertyChanged only when a handler is attached; the name passed matches the
        /// property name so bindings can find it.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _WorkOrderNo;
        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set
            {
                // String != compares content, not reference, so a newly built string equal to the
                // current one raises no event.
                if (_WorkOrderNo != value)
                {
                    _WorkOrderNo = value;
                    this.OnPropertyChanged("WorkOrderNo");
                }
            }
        }



        /// <summary>
        /// Batch is text here, while MSWorkOrderNotify keeps its batch as an int.
        /// </summary>
        private string _Batch;
        public string Batch
        {
            get { return _Batch; }
            set
            {
                if (_Batch != value)
                {
                    _Batch = value;
                    this.OnPropertyChanged("Batch");
                }
            }
        }

        private string _MaterialNo;
        public string MaterialNo
        {
            get { return _MaterialNo; }
            set
            {
                if (_MaterialNo != value)
                {
                    _MaterialNo = value;
                    this.OnPropertyChanged("MaterialNo");
                }
            }
        }

        private string _MaterialWeight;
        public string MaterialWeight
        {
            get { return _MaterialWeight; }
            set
            {
                if (_MaterialWeight != value)
                {
                    _MaterialWeight = value;
                    this.OnPropertyChanged("MaterialWeight");
                }
            }
        }

        /// <summary>
        /// Overproof, OverproofUp and OverproofDown are stored as given; nothing here keeps the
        /// down value below the up value or compares ActualWeight with them.
        /// </summary>
        private string _Overproof;
        public string Overproof
        {
            get { return _Overproof; }
            set
            {
                if (_Overproof != value)
                {
                    _Overproof = value;
                    this.OnPropertyChanged("Overproof");
                }
            }
        }

        private string _OverproofUp;
        public string OverproofUp
        {
            get { return _OverproofUp; }
            set
            {
                if (_OverproofUp != value)
                {
                    _OverproofUp = value;
                    this.OnPropertyChanged("OverproofUp");
                }
            }
        }

        private string _OverproofDown;
        public string OverproofDown
        {
            get { return _OverproofDown; }
            set
            {
                if (_OverproofDown != value)
                {
                    _OverproofDown = value;
                    this.OnPropertyChanged("OverproofDown");
                }
            }
        }


        private string _ActualWeight;
        public string ActualWeight
        {
            get { return _ActualWeight; }
            set
            {
                if (_ActualWeight != value)
                {
                    _ActualWeight = value;
                    this.OnPropertyChanged("ActualWeight");
                }
            }
        }

       
    }
}
