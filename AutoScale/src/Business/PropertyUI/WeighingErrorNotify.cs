/*
 * Pairs an error barcode with a batch number for binding. Both setters raise PropertyChanged only
 * when the value really changes.
 */
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    public class WeighingErrorNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _ErrorBarcode = "";
        public string ErrorBarcode
        {
            get { return _ErrorBarcode; }
            set
            {
                if (_ErrorBarcode != value)
                {
                    _ErrorBarcode = value;
                    OnPropertyChanged("ErrorBarcode");
                }
            }
        }

        /// <summary>
        /// Without an initializer Batch starts at 0, so assigning 0 to a new instance raises
        /// nothing.
        /// </summary>
        private int _Batch;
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
    }
}
