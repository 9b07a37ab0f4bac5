/*
 * Mirrors the machine's status for display as eight independent boolean flags: mode, readiness,
 * pause, weighing, scale and PC error, and whether PLC replies are processed. Each setter raises
 * PropertyChanged only when the value actually changes. Nothing here ties the flags together, so
 * Auto and Manual can both be true or both false, and whoever sets them must keep them consistent.
 * All flags start false except PLCError and rEnable, which start true.
 */
using System;
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    ///  机器状态
    /// </summary>
    public class MachineNotify : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 表示机器处于自动模式
        /// </summary>
        bool _Auto = false;
        /// <summary>
        /// 表示机器处于自动模式
        /// </summary>
        public bool Auto
        {
            get { return _Auto; }
            set
            {
                // Equality guard: setting Auto to its current value raises nothing, so listeners
                // see only transitions.
                if (_Auto != value)
                {
                    _Auto = value;
                    this.OnPropertyChanged("Auto");
                }
            }
        }

        /// <summary>
        /// 表示机器处于手动模式
        /// </summary>
        bool _Manual = false;
        /// <summary>
        /// 表示机器处于手动模式
        /// </summary>
        public bool Manual
        {
            get { return _Manual; }
            set
            {
                if (_Manual != value)
                {
                    _Manual = value;
                    this.OnPropertyChanged("Manual");
                }
            }
        }

        /// <summary>
        /// 表示机器可以作业
        /// （例如：料斗与被秤器随机的、贮器装置电磁阀处于开放位置，且附属机构等未处于启动状态）
        /// </summary>
        bool _Ready = false;
        /// <summary>
        /// 表示机器可以作业
        /// （例如：料斗与被秤器随机的、贮器装置电磁阀处于开放位置，且附属机构等未处于启动状态）
        /// </summary>
        public bool Ready
        {
            // Ready is stored independently of Pause, Measurement and the error flags; no
            // combination is rejected.
            get { return _Ready; }
            set
            {
                if (_Ready != value)
                {
                    _Ready = value;
                    this.OnPropertyChanged("Ready");
                }
            }
        }

        /// <summary>
        /// 表示机器处于等待状态(暂时停止的状态)
        /// </summary>
        bool _Pause = false;
        /// <summary>
        /// 表示机器处于等待状态(暂时停止的状态)
        /// </summary>
        public bool Pause
        {
            get { return _Pause; }
            set
            {
                if (_Pause != value)
                {
                    _Pause = value;
                    this.OnPropertyChanged("Pause");
                }
            }
        }

        /// <summary>
        /// 表示机器处于称重中
        /// </summary>
        bool _Measurement = false;
        /// <summary>
        ///  表示机器处于称重中
        /// </summary>
        public bool Measurement
        {
            // Measurement defaults to false like the mode and readiness flags, so a new instance
            // shows an idle machine that is neither automatic nor manual.
            get { return _Measurement; }
            set
            {
                if (_Measurement != value)
                {
                    _Measurement = value;
                    this.OnPropertyChanged("Measurement");
                }
            }
        }

        /// <summary>
        /// 表示秤有异常
        /// </summary>
        bool _PLCError = true;
        /// <summary>
        /// 表示秤有异常
        /// </summary>
        public bool PLCError
        {
            // Starts true, so the scale is shown as faulted until some caller clears it to false.
            get { return _PLCError; }
            set
            {
                if (_PLCError != value)
                {
                    _PLCError = value;
                    this.OnPropertyChanged("PLCError");
                }
            }
        }

        /// <summary>
        /// 表示PC有异常信息(只有在遇到意外情况时才被设定,而不供作联锁触电Ready状态处理时使用)
        /// </summary>
        bool _PCError = false;
        /// <summary>
        /// 表示PC有异常信息(只有在遇到意外情况时才被设定,而不供作联锁触电Ready状态处理时使用)
        /// </summary>
        public bool PCError
        {
            get { return _PCError; }
            set
            {
                if (_PCError != value)
                {
                    _PCError = value;
                    this.OnPropertyChanged("PCError");
                }
            }
        }


        /// <summary>
        /// 是否处理PLC应答(正常情况下都需要处理,为false时屏蔽PLC应答返回)
        /// </summary>
        bool _rEnable = true;
        /// <summary>
        /// 是否处理PLC应答(正常情况下都需要处理,为false时屏蔽PLC应答返回)
        /// </summary>
        public bool rEnable
        {
            // Starts true. The flag is only stored and announced here; any masking of PLC replies
            // when it is false happens in whatever code reads it.
            get { return _rEnable; }
            set
            {
                if (_rEnable != value)
                {
                    _rEnable = value;
                    this.OnPropertyChanged("rEnable");
                }
            }
        }
       
        /// <summary>
        /// Empty: disposing leaves every flag and every PropertyChanged subscription as it was, so
        /// it has no effect on the instance.
        /// </summary>
        public void Dispose()
        {
          
        }
    }
}
