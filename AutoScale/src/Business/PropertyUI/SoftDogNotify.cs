/*
 * Holds display flags for a status view: picture visibility, message visibility and initial load.
 * Their setters raise PropertyChanged only when the stored value actually changes. Dispose
 * releases nothing; it resets the two visibility flags through their setters, so bound views are
 * notified only if those flags were true.
 */
using AutoScale.BLL;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;

namespace AutoScale.Business.PropertyUI
{
    public class SoftDogNotify : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _isSoftDogPicShow = false;
        public bool isSoftDogPicShow
        {
            get { return _isSoftDogPicShow; }
            set {
                // For example, setting true while already true returns without raising the event,
                // which avoids redundant refreshes.
                if (_isSoftDogPicShow != value)
                {
                    _isSoftDogPicShow = value;
                    this.OnPropertyChanged("isSoftDogPicShow");
                }
            }
        }
        private bool _isMsgShow = false;
        public bool isMsgShow
        {
            get { return _isMsgShow; }
            set
            {
                if (_isMsgShow != value)
                {
                    _isMsgShow = value;
                    this.OnPropertyChanged("isMsgShow");
                }
            }
        }
        private bool _isInitLoad = false;
        public bool isInitLoad
        {
            get { return _isInitLoad; }
            set
            {
                if (_isInitLoad != value)
                {
                    _isInitLoad = value;
                    this.OnPropertyChanged("isInitLoad");
                }
            }
        }
        private bool _DogLoginFail = false;
        /// <summary>
        /// This auto-property raises no notification, so bound controls do not update when it
        /// changes.
        /// </summary>
        public bool DogLoginFail { get; set; }

        /// <summary>
        /// Going through the setters rather than the fields makes bound controls hide the picture
        /// and message.
        /// </summary>
        public void Dispose()
        {
            isSoftDogPicShow = false;
            isMsgShow = false;
        }
    }
}
