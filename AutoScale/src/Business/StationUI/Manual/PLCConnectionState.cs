/*
 * Holds one PLC connection flag and raises PropertyChanged each time it flips, so bound views can
 * track it.
 */
using System;
using System.ComponentModel;

namespace AutoScale.Business.StationUI.Manual
{
    public class PLCConnectionState : INotifyPropertyChanged, IDisposable
    {
        #region INotifyPropertyChanged 成员
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // With no handler attached the event is null and nothing is raised.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private bool _PLCState=false;

        public bool PLCState
        {
            get { return this._PLCState; }
            set
            {
                // Setting the same value again raises nothing.
                if (this._PLCState != value)
                {
                    this._PLCState = value;
                    this.OnPropertyChanged("PLCState");
                }
            }
        }

        /// <summary>
        /// Callable only through an IDisposable reference; releases nothing.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }
}
