/*
 * Keeps the on/off weighing state of eight material channels, plus one overall weighing flag and a
 * download-complete flag, and announces each change. Every setter stores the new value, raises
 * PropertyChanged for data binding and then fires a typed event. MeterChange is shared by all
 * eight channel properties and carries a label saying which channel changed; MeteringChange and
 * DownloadCompleteChange carry only the new value. Setting a property to the value it already
 * holds does nothing. Dispose turns the eight channel flags back off through their setters, so
 * listeners hear about each one that was on.
 */
using System.ComponentModel;
namespace AutoScale.Business.StationUI.Manual
{
    public class MeterFlag : INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// 定义事件，对外可见
        /// </summary>
        /// <param name="propertyName">映射的属性名称</param>
        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed in is a literal string that must match the property name exactly, or
        /// bound controls will not refresh. With no subscriber attached, nothing happens.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// The eight channel flags and the overall flag start false, so the first notification a
        /// listener can receive from any of them is a change to true.
        /// </summary>
        private bool _Metering_NO_01 = false;
        private bool _Metering_NO_02 = false;
        private bool _Metering_NO_03 = false;
        private bool _Metering_NO_04 = false;
        private bool _Metering_NO_05 = false;
        private bool _Metering_NO_06 = false;
        private bool _Metering_NO_07 = false;
        private bool _Metering_NO_08 = false;
        /// <summary>
        /// Stands apart from the eight channel flags: no setter here derives it from them, so
        /// turning a channel on leaves this value unchanged unless a caller sets it too.
        /// </summary>
        private bool _Metering = false;
        /// <summary>
        /// Starts true, unlike the other flags, so setting it to true on a new instance raises
        /// nothing and the first event a subscriber can see reports false.
        /// </summary>
        private bool _DownloadComplete = true;
        /// <summary>
        /// 称量中委托
        /// </summary>
        /// <param name="isMetering">是否称量中</param>
        public delegate void MeterChangeEventArgs(bool isMetering, string strChannelNO);
        /// <summary>
        /// 称量中委托
        /// </summary>
        /// <param name="isMetering">是否称量中</param>
        public delegate void MeteringChangeEventArgs(bool isMetering);

        /// <summary>
        /// 下载中委托
        /// </summary>
        /// <param name="isDownloadComplete">是否下载完成</param>
        public delegate void DownloadCompleteChangeEventArgs(bool isDownloadComplete);


        /// <summary>
        /// 称量中事件
        /// </summary>
        public event MeterChangeEventArgs MeterChange;
        /// <summary>
        /// Unlike MeterChange, these two events carry only the new value, because each belongs to a
        /// single property.
        /// </summary>
        public event MeteringChangeEventArgs MeteringChange;
        public event DownloadCompleteChangeEventArgs DownloadCompleteChange;

        /// <summary>
        /// 称量中标志-【道料01】
        /// </summary>
        public bool Metering_NO_01
        {
            get { return _Metering_NO_01; }
            set
            {
                // For example, with the flag false, setting true stores it, raises
                // PropertyChanged("Metering_NO_01") and then MeterChange(true, "MS.01"); setting
                // true again raises neither. The field is written before either notification, so
                // handlers that read the getter see the new value.
                if (_Metering_NO_01 != value)
                {
                    this._Metering_NO_01 = value;
                    OnPropertyChanged("Metering_NO_01");
                    if (MeterChange != null)
                    {
                        // The label is the only way a shared MeterChange handler can tell which of
                        // the eight flags changed; each setter passes its own fixed label.
                        MeterChange(value, "MS.01");
                    }
                }
            }
        }
        /// <summary>
        /// 称量中标志-【道料02】
        /// </summary>
        public bool Metering_NO_02
        {
            get { return _Metering_NO_02; }
            set
            {
                if (_Metering_NO_02 != value)
                {
                    this._Metering_NO_02 = value;
                    OnPropertyChanged("Metering_NO_02");
                    if (MeterChange != null)
                    {
                        MeterChange(value, "MS.02");
                    }
                }
            }
        }
        /// <summary>
        /// 称量中标志-【道料03】
        /// </summary>
        public bool Metering_NO_03
        {
            get { return _Metering_NO_03; }
            set
            {
                if (_Metering_NO_03 != value)
                {
                    this._Metering_NO_03 = value;
                    OnPropertyChanged("Metering_NO_03");
                    if (MeterChange != null)
                    {
                        MeterChange(value, "MS.03");
                    }
                }
            }
        }
        /// <summary>
        /// 称量中标志-【道料04】
        /// </summary>
        public bool Metering_NO_04
        {
            get { return _Metering_NO_04; }
            set
            {
                if (_Metering_NO_04 != value)
                {
                    this._Metering_NO_04 = value;
                    OnPropertyChanged("Metering_NO_04");
                    if (MeterChange != null)
                    {
                        MeterChange(value, "MS.04");
                    }
                }
            }
        }
        /// <summary>
        /// 称量中标志-【道料05】
        /// </summary>
        public bool Metering_NO_05
        {
            get { return _Metering_NO_05; }
            set
            {
                if (_Metering_NO_05 != value)
                {
                    this._Metering_NO_05 = value;
                    OnPropertyChanged("Metering_NO_05");
                    if (MeterChange != null)
                    {
                        MeterChange(value, "MS.05");
                    }
                }
            }
        }
        /// <summary>
        /// 称量中标志-【道料06】
        /// </summary>
        public bool Metering_NO_06
        {
            get { return _Metering_NO_06; }
            set
            {
                if (_Metering_NO_06 != value)
                {
                    this._Metering_NO_06 = value;
                    OnPropertyChanged("Metering_NO_06");
                    if (MeterChange != null)
                    {
                        MeterChange(value, "MS.06");
                    }
                }
            }
        }
        /// <summary>
        /// 称量中标志-【道料07】
        /// </summary>
        public bool Metering_NO_07
        {
            get { return _Metering_NO_07; }
            set
            {
                if (_Metering_NO_07 != value)
                {
                    this._Metering_NO_07 = value;
                    OnPropertyChanged("Metering_NO_07");
                    if (MeterChange != null)
                    {
                        MeterChange(value, "MS.07");
                    }
                }
            }
        }
        /// <summary>
        /// 称量中标志-【道料08】
        /// </summary>
        public bool Metering_NO_08
        {
            get { return _Metering_NO_08; }
            set
            {
                if (_Metering_NO_08 != value)
                {
                    this._Metering_NO_08 = value;
                    OnPropertyChanged("Metering_NO_08");
                    if (MeterChange != null)
                    {
                        MeterChange(value,"MS.08");
                    }
                }
            }
        }
        /// <summary>
        /// 称量中标志
        /// </summary>
        public bool Metering
        {
            get { return _Metering; }
            set
            {
                // Same pattern as the channel flags: field first, then PropertyChanged, then the
                // typed event, and only on a real change.
                if (_Metering != value)
                {
                    this._Metering = value;
                    OnPropertyChanged("Metering");
                    if (MeteringChange != null)
                    {
                        MeteringChange(value);
                    }
                }
            }
        }
        /// <summary>
        /// 下载完成标志
        /// </summary>
        public bool DownloadComplete
        {
            get { return _DownloadComplete; }
            set
            {
                // Because of this check, a handler that sets DownloadComplete back to the value it
                // was just given raises no further events, which stops loops between handlers.
                if (_DownloadComplete != value)
                {
                    this._DownloadComplete = value;
                    OnPropertyChanged("DownloadComplete");
                    if (DownloadCompleteChange != null)
                    {
                        DownloadCompleteChange(value);
                    }
                }
            }
        }

        /// <summary>
        /// Only the eight channel flags are reset; Metering and DownloadComplete keep their values.
        /// Since each reset goes through its setter, if flags 02 and 05 are on, listeners get
        /// PropertyChanged and MeterChange(false, …) for 02 and then for 05, and nothing for the
        /// six flags that are already off. The instance stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
            Metering_NO_01 = false;
            Metering_NO_02 = false;
            Metering_NO_03 = false;
            Metering_NO_04 = false;
            Metering_NO_05 = false;
            Metering_NO_06 = false;
            Metering_NO_07 = false;
            Metering_NO_08 = false;
        }
    }
}
