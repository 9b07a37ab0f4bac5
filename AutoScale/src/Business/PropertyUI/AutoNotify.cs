/*
 * Holds the flag that chooses automatic (true) or manual (false) weighing, and reports every
 * assignment through INotifyPropertyChanged so a bound view can follow it.
 */
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 自动称量相关
    /// </summary>
    public class AutoNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 自动称重模式(true:自动模式;false:手动模式)
        /// </summary>
        bool _AutoModel = true;
        /// <summary>
        /// 自动称重模式(true:自动模式;false:手动模式)
        /// </summary>
        public bool AutoModel
        {
            get { return _AutoModel; }
            set
            {
                _AutoModel = value;
                this.OnPropertyChanged("AutoModel");
            }
        }
    }
}
