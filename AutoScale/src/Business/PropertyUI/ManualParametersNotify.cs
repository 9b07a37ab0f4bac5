/*
 * Holds the parameters of manual weighing: PC and PLC readiness, a communication fault flag, the
 * live scale reading, the weighing state and the scale number. Unlike the other notifiers, its
 * setters do not compare values, so the announced properties notify on every assignment, even an
 * unchanged one.
 */
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 手动称量 相关参数
    /// </summary>
    public class ManualParametersNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 准备称重
        /// </summary>
        bool _PCReady = false;
        /// <summary>
        /// Only stores the value; no PropertyChanged is raised, so listeners see a change only when
        /// they read the property again.
        /// </summary>
        public bool PCReady
        {
            get { return _PCReady; }
            set
            {
                _PCReady = value;
            }
        }

        /// <summary>
        /// 就绪状态
        /// </summary>
        bool _PLCReady = false;
        /// <summary>
        /// Same as PCReady: the value is stored without any notification.
        /// </summary>
        public bool PLCReady
        {
            get { return _PLCReady; }
            set
            {
                _PLCReady = value;
            }
        }

        /// <summary>
        /// 通讯异常
        /// </summary>
        bool _CommunicationAbnormal = true;
        /// <summary>
        /// 通讯异常
        /// </summary>
        public bool CommunicationAbnormal
        {
            // Starts true, so communication is reported as faulted until a caller sets it to
            // false.
            get { return _CommunicationAbnormal; }
            set
            {
                _CommunicationAbnormal = value;
                this.OnPropertyChanged("CommunicationAbnormal");
            }
        }

        /// <summary>
        /// 当前称计量数值
        /// </summary>
        decimal _ScaleRealValue = 0;
        /// <summary>
        /// 当前称计量数值
        /// </summary>
        public decimal ScaleRealValue
        {
            // Decimal reading with no range or sign check; assigning the same reading again still
            // raises ScaleRealValue.
            get { return _ScaleRealValue; }
            set
            {
                _ScaleRealValue = value;
                this.OnPropertyChanged("ScaleRealValue");
            }
        }
        
        /// <summary>
        /// 称量状态
        /// </summary>
        bool _PLCState = false;
        /// <summary>
        /// 称计量状态
        /// </summary>
        public bool PLCState
        {
            get { return _PLCState; }
            set
            {
                _PLCState = value;
                this.OnPropertyChanged("PLCState");
            }
        }

        /// <summary>
        /// 称号
        /// </summary>
        string _MachineNO = "";
        /// <summary>
        /// 称号
        /// </summary>
        public string MachineNO
        {
            // Scale number kept as a string that starts empty.
            get { return _MachineNO; }
            set
            {
                _MachineNO = value;
                this.OnPropertyChanged("MachineNO");
            }
        }
    }

}
