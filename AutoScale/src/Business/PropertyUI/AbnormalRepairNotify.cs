using System.ComponentModel;
using System.Windows;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 异常修复 (AbnormalRepairPA): the layout of its repair/save panels, its message and the
    /// progress of saving or restoring the PLC data.
    /// </summary>
    public class AbnormalRepairNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        string _ARMassage = "";
        /// <summary>
        /// 修复提示信息
        /// </summary>
        public string ARMassage
        {
            get { return _ARMassage; }
            set { _ARMassage = value; this.OnPropertyChanged("ARMassage"); }
        }

        int _MinProgressNum = 0;
        /// <summary>
        /// 进度最小值
        /// </summary>
        public int MinProgressNum
        {
            get { return _MinProgressNum; }
            set { _MinProgressNum = value; this.OnPropertyChanged("MinProgressNum"); }
        }

        int _MaxProgressNum = 0;
        /// <summary>
        /// 进度最大值 (the number of devices saved or restored)
        /// </summary>
        public int MaxProgressNum
        {
            get { return _MaxProgressNum; }
            set { _MaxProgressNum = value; this.OnPropertyChanged("MaxProgressNum"); }
        }

        int _ProgressValue = 0;
        /// <summary>
        /// 当前进度
        /// </summary>
        public int ProgressValue
        {
            get { return _ProgressValue; }
            set { _ProgressValue = value; this.OnPropertyChanged("ProgressValue"); }
        }

        GridLength _RepairH = new GridLength(1, GridUnitType.Star);
        /// <summary>
        /// 修复按钮区宽度
        /// </summary>
        public GridLength RepairH
        {
            get { return _RepairH; }
            set { _RepairH = value; this.OnPropertyChanged("RepairH"); }
        }

        GridLength _RepairC = new GridLength(0, GridUnitType.Star);
        /// <summary>
        /// 修复完成区宽度
        /// </summary>
        public GridLength RepairC
        {
            get { return _RepairC; }
            set { _RepairC = value; this.OnPropertyChanged("RepairC"); }
        }

        GridLength _RepairLength = new GridLength(0, GridUnitType.Star);
        /// <summary>
        /// 修复区宽度 (shown while a repair is pending)
        /// </summary>
        public GridLength RepairLength
        {
            get { return _RepairLength; }
            set { _RepairLength = value; this.OnPropertyChanged("RepairLength"); }
        }

        GridLength _SaveLength = new GridLength(1, GridUnitType.Star);
        /// <summary>
        /// 保存区宽度 (shown while no repair is pending)
        /// </summary>
        public GridLength SaveLength
        {
            get { return _SaveLength; }
            set { _SaveLength = value; this.OnPropertyChanged("SaveLength"); }
        }
    }
}
