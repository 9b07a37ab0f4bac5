/*
 * Holds one schedule row for display: serial number, work order, formula number and name, batch,
 * and order state. Each setter raises PropertyChanged only when its value changes.
 */
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    public class WoScheduleNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// SerialNo and Batch are strings here, not ints as in the other models, so the view shows
        /// exactly the text supplied. Comparisons are textual: changing "01" to "1" counts as a
        /// change and notifies.
        /// </summary>
        private string _SerialNo = "";
        public string SerialNo
        {
            get { return _SerialNo; }
            set
            {
                if (_SerialNo != value)
                {
                    _SerialNo = value;
                    OnPropertyChanged("SerialNo");
                }
            }
        }

        private string _WorkOrderNo = "";
        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set
            {
                if (_WorkOrderNo != value)
                {
                    _WorkOrderNo = value;
                    OnPropertyChanged("WorkOrderNo");
                }
            }
        }

        private string _FormulaNo = "";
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

        private string _FormulaName = "";
        public string FormulaName
        {
            get { return _FormulaName; }
            set
            {
                if (_FormulaName != value)
                {
                    _FormulaName = value;
                    OnPropertyChanged("FormulaName");
                }
            }
        }

        private string _Batch = "";
        public string Batch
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
        /// OrderState has no initializer and starts at 0, so assigning 0 to a new row raises
        /// nothing, while any other state notifies once per actual change.
        /// </summary>
        private int _OrderState;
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
    }
}
