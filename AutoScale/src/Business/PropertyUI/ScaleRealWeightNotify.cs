/*
 * Holds one scale's number, its live weight text and an error flag for a data-bound view. Each
 * setter stores the new value and then raises PropertyChanged with that property's name. Bound
 * controls are therefore told to refresh on every assignment, even when the same value is assigned
 * again.
 */
using AutoScale.Model;
using AutoScale.BLL;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 用于存储界面实时显示的重量值变量的类
    /// </summary>
    public class ScaleRealWeightNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so the null check skips the raise instead of
            // throwing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        string _ScaleNO;
        public string ScaleNO
        {
            get { return _ScaleNO; }
            set
            {
                _ScaleNO = value;
                this.OnPropertyChanged("ScaleNO");
            }
        }

        string _RealWeight;
        /// <summary>
        /// The weight is kept as text, so any number formatting happens before it is assigned.
        /// </summary>
        public string RealWeight
        {
            get { return _RealWeight; }
            set
            {
                _RealWeight = value;
                this.OnPropertyChanged("RealWeight");
            }
        }

        bool _IsError;
        public bool IsError
        {
            get { return _IsError; }
            set
            {
                _IsError = value;
                this.OnPropertyChanged("IsError");
            }
        }
    }
}
