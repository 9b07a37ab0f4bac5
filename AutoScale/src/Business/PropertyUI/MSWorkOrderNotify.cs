/*
 * Holds the current work order number and batch of the simulated hopper, and reports each real
 * change through PropertyChanged so the bound view updates.
 */
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 模拟料斗 工单号和批次
    /// </summary>
    public class MSWorkOrderNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 工单号
        /// </summary>
        private string _WorkOrderNo = "";
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set
            {
                // Skips notification when the value is unchanged; the field starts as an empty
                // string rather than null.
                if (_WorkOrderNo != value)
                {
                    _WorkOrderNo = value;
                    this.OnPropertyChanged("WorkOrderNo");
                }
            }
        }

        /// <summary>
        /// 批次
        /// </summary>
        private int _Batch = 0;
        /// <summary>
        ///批次
        /// </summary>
        public int Batch
        {
            get { return _Batch; }
            set
            {
                // Batch is an int that starts at 0, so assigning 0 before any other value raises
                // no event.
                if (_Batch != value)
                {
                    _Batch = value;
                    this.OnPropertyChanged("Batch");
                }
            }
        }


    }
}
