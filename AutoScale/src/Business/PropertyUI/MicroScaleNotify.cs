/*
 * Wraps one display string for binding. Each assignment to Name raises PropertyChanged, even when
 * the value is unchanged.
 */
using AutoScale.Model;
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    public class MicroScaleNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性通知
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The field has no initializer, so Name is null rather than "" until a caller assigns it.
        /// </summary>
        private string _Name;
        /// <summary>
        /// 微量屏的显示
        /// </summary>
        public string Name { get { return _Name; } set { _Name = value; OnPropertyChanged("Name"); } }
    }
}
