/*
 * One row of an error list: a sequence number and an error message, both strings that start empty
 * and report every assignment through PropertyChanged.
 */
using System;
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 错误列表
    /// </summary>
    public class ErrorListNotify : INotifyPropertyChanged,IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 顺序号
        /// </summary>
        string _NO = "";
        /// <summary>
        ///  顺序号
        /// </summary>
        public string NO
        {
            get { return _NO; }
            // Notifies even when the new value equals the old one, because the setter has no
            // equality check.
            set
            {
                _NO = value;
                this.OnPropertyChanged("NO");
            }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        string _ErrorInfo = "";
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo
        {
            get { return _ErrorInfo; }
            set
            {
                _ErrorInfo = value;
                this.OnPropertyChanged("ErrorInfo");
            }
        }

        /// <summary>
        /// Clears both fields back to empty strings through the setters, so attached handlers
        /// receive one NO change and one ErrorInfo change; the handlers stay subscribed.
        /// </summary>
        public void Dispose()
        {
            NO = "";
            ErrorInfo = "";
        }
    }
}
