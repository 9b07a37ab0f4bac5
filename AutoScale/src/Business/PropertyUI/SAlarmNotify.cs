using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using AutoScale.Business.Common;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI;
using AutoScale.Model;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using Common;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 报警提示模型
    /// </summary>
    public class SAlarmNotify : INotifyPropertyChanged
    {
        /// <summary>
        /// 重新收集报错信息，并刷新显示
        /// </summary>
        /// <param name="ShowErrorMassage"></param>
        public delegate void RefreshErrorMassage(string ShowErrorMassage);
        /// <summary>
        /// Callback that receives the combined alarm text at the end of every refresh. It is a
        /// public delegate field rather than an event, so it starts out null and the refresh skips
        /// it until something assigns it. A plain assignment replaces any handler set before, while
        /// += adds another one. It runs synchronously inside whichever alarm setter triggered the
        /// refresh, before that setter stores its new value.
        /// </summary>
        public RefreshErrorMassage RefreshError;
        /// <summary>
        /// 属性改变
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性改变通知
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(String propertyName)
        {
            // PropertyChanged is raised only when at least one handler is subscribed. Every setter
            // passes its own name as a string literal, so a renamed property also needs its string
            // changed, or bindings to it stop updating.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        AutoScale.BLL.B_WordBank bwb = new AutoScale.BLL.B_WordBank();
        /// <summary>
        /// 重量重要异常信息
        /// </summary>
        public ObservableCollection<string> ImportantMassageList = new ObservableCollection<string>();
        /// <summary>
        /// 重量异常信息
        /// </summary>
        public ObservableCollection<string> ErrorMassageList = new ObservableCollection<string>();
        /// <summary>
        /// 报警信息集合
        /// </summary>
        public ObservableCollection<string> ErrorList = new ObservableCollection<string>();


        /// <summary>
        /// Filled only by Refresh_ShowErrorMassage, so it stays empty until the first alarm change.
        /// It holds the two message collections themselves, not copies, so after a refresh index 0
        /// reflects the current important texts and index 1 the ordinary ones, even as those
        /// collections change later.
        /// </summary>
        public List<ObservableCollection<string>> ListObservableCollection = new List<ObservableCollection<string>>();

        /// <summary>
        /// 显示的报错信息
        /// </summary>
        private string _ShowErrorMassage = "";
        /// <summary>
        /// Recomputed from both lists on every refresh, so a value set from outside lasts only
        /// until the next alarm change. The setter notifies even when the text is unchanged, so
        /// each refresh produces one change notification for this property.
        /// </summary>
        public string ShowErrorMassage
        {
            get { return _ShowErrorMassage; }
            set
            {
                _ShowErrorMassage = value;
                OnPropertyChanged("ShowErrorMassage");
            }
        }

        /// <summary>
        /// 重新收集报错信息，并刷新显示
        /// </summary>
        private void Refresh_ShowErrorMassage()
        {
            // Important texts come first, then the ordinary ones, joined by spaces; with no
            // ordinary alarms a single trailing space is still added, e.g. ["E1"] and [] give "E1
            // ".
            ShowErrorMassage = string.Join(" ", ImportantMassageList) + (ErrorMassageList.Count > 0 ? " " + string.Join(" ", ErrorMassageList) : " ");
            // Rebuilt on every refresh so that it always holds exactly the two lists, important
            // first, in that order.
            ListObservableCollection.Clear();
            ListObservableCollection.Add(ImportantMassageList);
            ListObservableCollection.Add(ErrorMassageList);
            // The callback gets the same combined text that was just set on ShowErrorMassage.
            if (RefreshError != null)
            {
                RefreshError(ShowErrorMassage);
            }
        }

        /// <summary>
        /// 计量超时  称号：No.1  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_1 = false;
        /// <summary>
        /// Timeout alarm of scale No.1. It is shown as ordinary text under resource key AA001 and
        /// logged as type 1 on channel NO.01 with sort 1. Raising and clearing act symmetrically on
        /// the display and on Alarm_NO_1, but only a raise can write to the database.
        /// </summary>
        public bool MeteringTimeout_NO_1
        {
            get { return _MeteringTimeout_NO_1; }
            set
            {
                // Setting the value the property already holds returns at once, with nothing
                // added, logged, refreshed or notified. A poller can therefore write true on every
                // cycle and the alarm is still handled only once.
                if (_MeteringTimeout_NO_1 != value)
                {
                    if (value)
                    {
                        // The resource text is the key in the list, so a second raise with the
                        // same text is not added twice and clearing removes it by the same text.
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA001").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA001").ToString());
                        // The shared per-scale flag is set before the database write and the
                        // refresh, so it is already true when the RefreshError callback runs.
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_1 = true;
                        // The log entry needs this scale's slot in ScaleIndex; when fewer scales
                        // are configured the alarm is shown but not recorded.
                        if (SMicroScale.ScaleIndex.Count() > 0)
                        {
                            // The value stored at ScaleIndex[0] is passed on as a position in the
                            // scheduling queue, not the number 0 itself. With ScaleIndex starting
                            // [3, ...], the record goes to queue entry 3, and only if the queue
                            // has at least four entries.
                            AlarmMassage(1, "AA001", SMicroScale.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        // Clearing writes nothing to the database and leaves the stored type 1
                        // record for NO.01 in the queue entry, so raising again on the same entry
                        // adds no new row. If the AA001 resource text changes while the alarm is
                        // raised, the old text is not found here and stays on screen.
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA001").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA001").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_1 = false;
                    }
                    // The display is rebuilt before the backing field changes, so a RefreshError
                    // handler still reads the old value of this property.
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_1 = value;
                    OnPropertyChanged("MeteringTimeout_NO_1");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.2  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_2 = false;
        /// <summary>
        /// Timeout alarm of scale No.2, under key AA002 with type 1 and channel NO.02. The database
        /// write needs ScaleIndex to hold at least two entries and reads ScaleIndex[1]. With only
        /// one scale configured, raising this still shows the text and sets Alarm_NO_2 but records
        /// nothing.
        /// </summary>
        public bool MeteringTimeout_NO_2
        {
            get { return _MeteringTimeout_NO_2; }
            set
            {
                if (_MeteringTimeout_NO_2 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA002").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA002").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_2 = true;
                        // Count() > 1 guarantees that indexes 0 and 1 exist, so ScaleIndex[1]
                        // below cannot go out of range. The same pattern, Count() > n-1 before
                        // ScaleIndex[n-1], guards every per-scale setter.
                        if (SMicroScale.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(1, "AA002", SMicroScale.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA002").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA002").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_2 = false;
                    }
                    // The timeout setters for No.2 to No.12 keep the same order as No.1: list and
                    // flag first, then the refresh, then the field and the notification.
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_2 = value;
                    OnPropertyChanged("MeteringTimeout_NO_2");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.3  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_3 = false;
        /// <summary>
        /// Timeout alarm of scale No.3 (AA003, type 1, NO.03, sort 3). For example, ScaleIndex =
        /// [0, 1, 4] with a queue of five entries gives a record on queue entry 4. With a queue of
        /// only four entries, AlarmMassage's range check skips the write entirely.
        /// </summary>
        public bool MeteringTimeout_NO_3
        {
            get { return _MeteringTimeout_NO_3; }
            set
            {
                if (_MeteringTimeout_NO_3 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA003").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA003").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_3 = true;
                        if (SMicroScale.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(1, "AA003", SMicroScale.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA003").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA003").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_3 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_3 = value;
                    OnPropertyChanged("MeteringTimeout_NO_3");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.4  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_4 = false;
        /// <summary>
        /// Timeout alarm of scale No.4 (AA004, type 1, NO.04). Its text keeps its place in the
        /// ordinary list in order of arrival, so if scale No.7 timed out earlier, AA007's text
        /// comes first in ShowErrorMassage.
        /// </summary>
        public bool MeteringTimeout_NO_4
        {
            get { return _MeteringTimeout_NO_4; }
            set
            {
                if (_MeteringTimeout_NO_4 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA004").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA004").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_4 = true;
                        if (SMicroScale.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(1, "AA004", SMicroScale.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA004").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA004").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_4 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_4 = value;
                    OnPropertyChanged("MeteringTimeout_NO_4");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.5  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_5 = false;
        /// <summary>
        /// Timeout alarm of scale No.5 (AA005, type 1, NO.05), logged only when ScaleIndex has five
        /// or more entries. If FindResource cannot find AA005 it throws before the field is set.
        /// The property then keeps its old value, and the next set tries again.
        /// </summary>
        public bool MeteringTimeout_NO_5
        {
            get { return _MeteringTimeout_NO_5; }
            set
            {
                if (_MeteringTimeout_NO_5 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA005").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA005").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_5 = true;
                        if (SMicroScale.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(1, "AA005", SMicroScale.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA005").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA005").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_5 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_5 = value;
                    OnPropertyChanged("MeteringTimeout_NO_5");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.6  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_6 = false;
        /// <summary>
        /// Timeout alarm of scale No.6 (AA006, type 1, NO.06, sort 6). A second raise on the same
        /// queue entry finds the stored type 1 record for NO.06 and the code already seen, so no
        /// further row is written while that entry keeps the same alarm list.
        /// </summary>
        public bool MeteringTimeout_NO_6
        {
            get { return _MeteringTimeout_NO_6; }
            set
            {
                if (_MeteringTimeout_NO_6 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA006").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA006").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_6 = true;
                        if (SMicroScale.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(1, "AA006", SMicroScale.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA006").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA006").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_6 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_6 = value;
                    OnPropertyChanged("MeteringTimeout_NO_6");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.7  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_7 = false;
        /// <summary>
        /// Timeout alarm of scale No.7 (AA007, type 1, NO.07). Alarm_NO_7 follows this setter
        /// directly, true on raise and false on clear, whatever the overweight, recheck, motor or
        /// abnormal alarms of scale No.7 are doing.
        /// </summary>
        public bool MeteringTimeout_NO_7
        {
            get { return _MeteringTimeout_NO_7; }
            set
            {
                if (_MeteringTimeout_NO_7 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA007").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA007").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_7 = true;
                        if (SMicroScale.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(1, "AA007", SMicroScale.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA007").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA007").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_7 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_7 = value;
                    OnPropertyChanged("MeteringTimeout_NO_7");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.8  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_8 = false;
        /// <summary>
        /// Timeout alarm of scale No.8 (AA008, type 1, NO.08), logged from ScaleIndex[7] when at
        /// least eight indexes exist. The refresh it triggers rebuilds the whole display text, so
        /// every other active alarm also appears in the string passed to RefreshError.
        /// </summary>
        public bool MeteringTimeout_NO_8
        {
            get { return _MeteringTimeout_NO_8; }
            set
            {
                if (_MeteringTimeout_NO_8 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA008").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA008").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_8 = true;
                        if (SMicroScale.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(1, "AA008", SMicroScale.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA008").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA008").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_8 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_8 = value;
                    OnPropertyChanged("MeteringTimeout_NO_8");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.9  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_9 = false;
        /// <summary>
        /// Timeout alarm of scale No.9 (AA009, type 1). Channel text and sort number travel
        /// together into AlarmMassage, so a stored record for this scale reads ChannelNo NO.09 and
        /// ChannelNo_Sort 9.
        /// </summary>
        public bool MeteringTimeout_NO_9
        {
            get { return _MeteringTimeout_NO_9; }
            set
            {
                if (_MeteringTimeout_NO_9 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA009").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA009").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_9 = true;
                        if (SMicroScale.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(1, "AA009", SMicroScale.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA009").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA009").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_9 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_9 = value;
                    OnPropertyChanged("MeteringTimeout_NO_9");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.10  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_10 = false;
        /// <summary>
        /// Timeout alarm of scale No.10 (AA010, type 1). The channel string has two digits here,
        /// NO.10, and the log needs ScaleIndex.Count() above 9, that is, ten or more scale indexes.
        /// </summary>
        public bool MeteringTimeout_NO_10
        {
            get { return _MeteringTimeout_NO_10; }
            set
            {
                if (_MeteringTimeout_NO_10 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA010").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA010").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_10 = true;
                        if (SMicroScale.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(1, "AA010", SMicroScale.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA010").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA010").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_10 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_10 = value;
                    OnPropertyChanged("MeteringTimeout_NO_10");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.11  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_11 = false;
        /// <summary>
        /// Timeout alarm of scale No.11 (AA011, type 1, NO.11), logged from ScaleIndex[10]. If
        /// ScaleIndex holds eleven entries but the value at [10] lies beyond the scheduling queue,
        /// AlarmMassage writes nothing and reports no error.
        /// </summary>
        public bool MeteringTimeout_NO_11
        {
            get { return _MeteringTimeout_NO_11; }
            set
            {
                if (_MeteringTimeout_NO_11 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA011").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA011").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_11 = true;
                        if (SMicroScale.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(1, "AA011", SMicroScale.ScaleIndex[10], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA011").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA011").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_11 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_11 = value;
                    OnPropertyChanged("MeteringTimeout_NO_11");
                }
            }
        }

        /// <summary>
        /// 计量超时  称号：No.12  重要报警
        /// </summary>
        private bool _MeteringTimeout_NO_12 = false;
        /// <summary>
        /// Timeout alarm of scale No.12 (AA012, type 1, NO.12, sort 12), the last of the timeout
        /// series. Its log needs all twelve scale indexes, Count() &gt; 11.
        /// </summary>
        public bool MeteringTimeout_NO_12
        {
            get { return _MeteringTimeout_NO_12; }
            set
            {
                if (_MeteringTimeout_NO_12 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AA012").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AA012").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_12 = true;
                        if (SMicroScale.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(1, "AA012", SMicroScale.ScaleIndex[11], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AA012").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AA012").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_12 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringTimeout_NO_12 = value;
                    OnPropertyChanged("MeteringTimeout_NO_12");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.1  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_1 = false;
        /// <summary>
        /// Overweight alarm of scale No.1, shown as ordinary text AB001 and logged as type 2 on
        /// channel NO.01. Because its type differs from the timeout's type 1, the first overweight
        /// on a queue entry writes a row and stores its own record even when a NO.01 timeout record
        /// already exists there.
        /// </summary>
        public bool MeteringOverproof_NO_1
        {
            get { return _MeteringOverproof_NO_1; }
            set
            {
                if (_MeteringOverproof_NO_1 != value)
                {
                    // Unlike the other per-scale setters, the field is set first and Alarm_NO_1 is
                    // copied from it after the refresh.
                    _MeteringOverproof_NO_1 = value;
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB001").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB001").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 0)
                        {
                            // Alarm_NO_1 is not touched in this branch. It is copied from the
                            // field only after the refresh below, so during the refresh and the
                            // RefreshError callback the flag still holds its previous value.
                            AlarmMassage(2, "AB001", SMicroScale.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        // Clearing likewise leaves Alarm_NO_1 unchanged until after the refresh,
                        // when it is copied from the field that is already false.
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB001").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB001").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    // Alarm_NO_1 is shared with the timeout, recheck, motor, abnormal and
                    // failure-barrel alarms, so clearing any one of them clears it even while
                    // another is still raised.
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_1 = _MeteringOverproof_NO_1;
                    OnPropertyChanged("MeteringOverproof_NO_1");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.2  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_2 = false;
        /// <summary>
        /// Overweight alarm of scale No.2 (AB002, type 2, NO.02). Unlike No.1, this setter writes
        /// Alarm_NO_2 inside the branch before the refresh and stores its field afterwards, in the
        /// same order as the timeout setters.
        /// </summary>
        public bool MeteringOverproof_NO_2
        {
            get { return _MeteringOverproof_NO_2; }
            set
            {
                if (_MeteringOverproof_NO_2 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB002").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB002").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_2 = true;
                        if (SMicroScale.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(2, "AB002", SMicroScale.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB002").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB002").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_2 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_2 = value;
                    OnPropertyChanged("MeteringOverproof_NO_2");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.3  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_3 = false;
        /// <summary>
        /// Overweight alarm of scale No.3 (AB003, type 2, NO.03). For example, with both the
        /// timeout and the overweight of scale No.3 raised, clearing the overweight sets Alarm_NO_3
        /// to false while the AA003 text is still listed.
        /// </summary>
        public bool MeteringOverproof_NO_3
        {
            get { return _MeteringOverproof_NO_3; }
            set
            {
                if (_MeteringOverproof_NO_3 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB003").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB003").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_3 = true;
                        if (SMicroScale.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(2, "AB003", SMicroScale.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB003").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB003").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_3 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_3 = value;
                    OnPropertyChanged("MeteringOverproof_NO_3");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.4  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_4 = false;
        /// <summary>
        /// Overweight alarm of scale No.4 (AB004, type 2, NO.04), logged from ScaleIndex[3] once at
        /// least four indexes exist. Clearing removes only the AB004 text and leaves AA004 or any
        /// other text of this scale in place.
        /// </summary>
        public bool MeteringOverproof_NO_4
        {
            get { return _MeteringOverproof_NO_4; }
            set
            {
                if (_MeteringOverproof_NO_4 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB004").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB004").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_4 = true;
                        if (SMicroScale.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(2, "AB004", SMicroScale.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB004").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB004").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_4 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_4 = value;
                    OnPropertyChanged("MeteringOverproof_NO_4");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.5  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_5 = false;
        /// <summary>
        /// Overweight alarm of scale No.5 (AB005, type 2, NO.05). A repeat raise on the same queue
        /// entry writes nothing, because that entry's list already holds both the type 2 record for
        /// NO.05 and the AB005 code.
        /// </summary>
        public bool MeteringOverproof_NO_5
        {
            get { return _MeteringOverproof_NO_5; }
            set
            {
                if (_MeteringOverproof_NO_5 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB005").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB005").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_5 = true;
                        if (SMicroScale.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(2, "AB005", SMicroScale.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB005").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB005").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_5 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_5 = value;
                    OnPropertyChanged("MeteringOverproof_NO_5");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.6  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_6 = false;
        /// <summary>
        /// Overweight alarm of scale No.6 (AB006, type 2, NO.06). The row's AlarmNote reads the
        /// work order and batch of the queue entry at position ScaleIndex[5] at the moment of the
        /// raise, not when the alarm clears.
        /// </summary>
        public bool MeteringOverproof_NO_6
        {
            get { return _MeteringOverproof_NO_6; }
            set
            {
                if (_MeteringOverproof_NO_6 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB006").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB006").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_6 = true;
                        if (SMicroScale.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(2, "AB006", SMicroScale.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB006").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB006").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_6 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_6 = value;
                    OnPropertyChanged("MeteringOverproof_NO_6");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.7  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_7 = false;
        /// <summary>
        /// Overweight alarm of scale No.7 (AB007, type 2, NO.07, sort 7). The displayed text comes
        /// from the application resources, while the database row stores the key AB007 itself as
        /// its message.
        /// </summary>
        public bool MeteringOverproof_NO_7
        {
            get { return _MeteringOverproof_NO_7; }
            set
            {
                if (_MeteringOverproof_NO_7 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB007").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB007").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_7 = true;
                        if (SMicroScale.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(2, "AB007", SMicroScale.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB007").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB007").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_7 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_7 = value;
                    OnPropertyChanged("MeteringOverproof_NO_7");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.8  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_8 = false;
        /// <summary>
        /// Overweight alarm of scale No.8 (AB008, type 2, NO.08). Because of the guard, a value
        /// that goes true, false, true causes three refreshes of the display but at most one row
        /// for the same queue entry.
        /// </summary>
        public bool MeteringOverproof_NO_8
        {
            get { return _MeteringOverproof_NO_8; }
            set
            {
                if (_MeteringOverproof_NO_8 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB008").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB008").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_8 = true;
                        if (SMicroScale.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(2, "AB008", SMicroScale.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB008").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB008").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_8 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_8 = value;
                    OnPropertyChanged("MeteringOverproof_NO_8");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.9  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_9 = false;
        /// <summary>
        /// Overweight alarm of scale No.9 (AB009, type 2, NO.09). It is logged when ScaleIndex has
        /// nine or more entries, from ScaleIndex[8], and in every case it sets Alarm_NO_9 before
        /// the refresh.
        /// </summary>
        public bool MeteringOverproof_NO_9
        {
            get { return _MeteringOverproof_NO_9; }
            set
            {
                if (_MeteringOverproof_NO_9 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB009").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB009").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_9 = true;
                        if (SMicroScale.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(2, "AB009", SMicroScale.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB009").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB009").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_9 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_9 = value;
                    OnPropertyChanged("MeteringOverproof_NO_9");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.10  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_10 = false;
        /// <summary>
        /// Overweight alarm of scale No.10 (AB010, type 2, NO.10). With exactly ten scale indexes
        /// configured, this is the last overweight alarm that can be logged; No.11 and No.12 still
        /// display their text but record nothing.
        /// </summary>
        public bool MeteringOverproof_NO_10
        {
            get { return _MeteringOverproof_NO_10; }
            set
            {
                if (_MeteringOverproof_NO_10 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB010").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB010").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_10 = true;
                        if (SMicroScale.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(2, "AB010", SMicroScale.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB010").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB010").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_10 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_10 = value;
                    OnPropertyChanged("MeteringOverproof_NO_10");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.11  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_11 = false;
        /// <summary>
        /// Overweight alarm of scale No.11 (AB011, type 2, NO.11). Any exception while writing the
        /// row is caught inside AlarmMassage, so the refresh, the field update and the notification
        /// still follow.
        /// </summary>
        public bool MeteringOverproof_NO_11
        {
            get { return _MeteringOverproof_NO_11; }
            set
            {
                if (_MeteringOverproof_NO_11 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB011").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB011").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_11 = true;
                        if (SMicroScale.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(2, "AB011", SMicroScale.ScaleIndex[10], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB011").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB011").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_11 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_11 = value;
                    OnPropertyChanged("MeteringOverproof_NO_11");
                }
            }
        }

        /// <summary>
        /// 计量超重  称号：No.12  重要报警
        /// </summary>
        private bool _MeteringOverproof_NO_12 = false;
        /// <summary>
        /// Overweight alarm of scale No.12 (AB012, type 2, NO.12, sort 12). Its log entry needs all
        /// twelve scale indexes.
        /// </summary>
        public bool MeteringOverproof_NO_12
        {
            get { return _MeteringOverproof_NO_12; }
            set
            {
                if (_MeteringOverproof_NO_12 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AB012").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AB012").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_12 = true;
                        if (SMicroScale.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(2, "AB012", SMicroScale.ScaleIndex[11], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AB012").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AB012").ToString());
                        SRealTimeValue.RealTimeWeighing.Alarm_NO_12 = false;
                    }
                    Refresh_ShowErrorMassage();
                    _MeteringOverproof_NO_12 = value;
                    OnPropertyChanged("MeteringOverproof_NO_12");
                }
            }
        }

        /// <summary>
        /// FailureBarrel  重要报警
        /// </summary>
        private bool _FailureBarrel = false;
        /// <summary>
        /// Failed-barrel alarm, shown as ordinary text AG101. It is the only type 0 alarm gated on
        /// ScaleIndex, and the only setter that changes batching state, by running
        /// FristBarrelWeightCheckingOverproof on a raise. The reset acts on the last queue entry
        /// while the log reads queue entry 0, so the two are the same entry only when the queue
        /// holds one entry.
        /// </summary>
        public bool FailureBarrel
        {
            get { return _FailureBarrel; }
            set
            {
                if (_FailureBarrel != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AG101").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AG101").ToString());
                        // The rollback and the log entry run only when at least one scale is
                        // configured; the message is shown regardless.
                        if (SMicroScale.ScaleIndex.Count() > 0)
                        {
                            // The barrel is turned into an empty one and its batch rolled back
                            // before the alarm is logged, so the log records the batch after the
                            // reset.
                            FristBarrelWeightCheckingOverproof();
                            // Logged against scale slot 0 with no channel, under type 0.
                            AlarmMassage(0, "AG101", 0, "", 1);
                        }
                    }
                    else
                    {
                        // Clearing only removes the text. It neither restores the batch count nor
                        // undoes the empty-barrel marking made on the raise.
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AG101").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AG101").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    // Drives the same flag as scale No.1's own alarms, and keeps it set while the
                    // check-weight alarm or the motor overload of scale No.1 is still active.
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_1 = value || _WeightCheckingOverproof_NO_1 || _MotorOverload_NO_1;
                    _FailureBarrel = value;
                    OnPropertyChanged("FailureBarrel");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.1  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_1 = false;
        /// <summary>
        /// Recheck overweight of scale No.1, shown as ordinary text AD001 and logged as type 3 on
        /// channel NO.01. Alarm_NO_1 is written only after the refresh, straight from the new
        /// value, without the OR used by the FailureBarrel and Abnormal_NO_1 setters.
        /// </summary>
        public bool WeightCheckingOverproof_NO_1
        {
            get { return _WeightCheckingOverproof_NO_1; }
            set
            {
                if (_WeightCheckingOverproof_NO_1 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD001").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD001").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 0)
                        {
                            // Type 3 on channel NO.01 is never kept in the scale's list, so each
                            // raise of this alarm writes a new database row.
                            AlarmMassage(3, "AD001", SMicroScale.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD001").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD001").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_1 = value;
                    _WeightCheckingOverproof_NO_1 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_1");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.2  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_2 = false;
        /// <summary>
        /// Recheck overweight of scale No.2 (AD002, type 3, NO.02). Here the type 3 record is
        /// stored, because only channel NO.01 is excluded from storage. After the first raise on a
        /// queue entry, later raises of AD002 write nothing.
        /// </summary>
        public bool WeightCheckingOverproof_NO_2
        {
            get { return _WeightCheckingOverproof_NO_2; }
            set
            {
                if (_WeightCheckingOverproof_NO_2 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD002").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD002").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(3, "AD002", SMicroScale.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD002").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD002").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    // Set after the refresh, so RefreshError sees Alarm_NO_2 at its old value. All
                    // recheck, motor and abnormal setters use this same order.
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_2 = value;
                    _WeightCheckingOverproof_NO_2 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_2");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.3  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_3 = false;
        /// <summary>
        /// Recheck overweight of scale No.3 (AD003, type 3, NO.03), logged from ScaleIndex[2] when
        /// three or more indexes exist. Clearing sets Alarm_NO_3 to false regardless of the scale's
        /// other alarms.
        /// </summary>
        public bool WeightCheckingOverproof_NO_3
        {
            get { return _WeightCheckingOverproof_NO_3; }
            set
            {
                if (_WeightCheckingOverproof_NO_3 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD003").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD003").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(3, "AD003", SMicroScale.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD003").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD003").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_3 = value;
                    _WeightCheckingOverproof_NO_3 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_3");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.4  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_4 = false;
        /// <summary>
        /// Recheck overweight of scale No.4 (AD004, type 3, NO.04). Its type 3 record sits beside
        /// any type 1 or type 2 record for NO.04 on the same entry, because records are matched on
        /// both channel and type.
        /// </summary>
        public bool WeightCheckingOverproof_NO_4
        {
            get { return _WeightCheckingOverproof_NO_4; }
            set
            {
                if (_WeightCheckingOverproof_NO_4 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD004").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD004").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(3, "AD004", SMicroScale.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD004").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD004").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_4 = value;
                    _WeightCheckingOverproof_NO_4 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_4");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.5  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_5 = false;
        /// <summary>
        /// Recheck overweight of scale No.5 (AD005, type 3, NO.05, sort 5). The row's AlarmCode
        /// column gets "3" and its AlarmMsg column gets "AD005".
        /// </summary>
        public bool WeightCheckingOverproof_NO_5
        {
            get { return _WeightCheckingOverproof_NO_5; }
            set
            {
                if (_WeightCheckingOverproof_NO_5 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD005").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD005").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(3, "AD005", SMicroScale.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD005").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD005").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_5 = value;
                    _WeightCheckingOverproof_NO_5 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_5");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.6  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_6 = false;
        /// <summary>
        /// Recheck overweight of scale No.6 (AD006, type 3, NO.06). With fewer than six scale
        /// indexes, the text still shows and Alarm_NO_6 still follows the value, but no row is
        /// written.
        /// </summary>
        public bool WeightCheckingOverproof_NO_6
        {
            get { return _WeightCheckingOverproof_NO_6; }
            set
            {
                if (_WeightCheckingOverproof_NO_6 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD006").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD006").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(3, "AD006", SMicroScale.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD006").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD006").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_6 = value;
                    _WeightCheckingOverproof_NO_6 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_6");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.7  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_7 = false;
        /// <summary>
        /// Recheck overweight of scale No.7 (AD007, type 3, NO.07), logged from ScaleIndex[6]. The
        /// text is added before the log, so it is already in the ordinary list if the database
        /// write fails.
        /// </summary>
        public bool WeightCheckingOverproof_NO_7
        {
            get { return _WeightCheckingOverproof_NO_7; }
            set
            {
                if (_WeightCheckingOverproof_NO_7 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD007").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD007").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(3, "AD007", SMicroScale.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD007").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD007").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_7 = value;
                    _WeightCheckingOverproof_NO_7 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_7");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.8  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_8 = false;
        /// <summary>
        /// Recheck overweight of scale No.8 (AD008, type 3, NO.08). A raise on a queue entry whose
        /// alarm list was null creates that list inside AlarmMassage before the record is stored.
        /// </summary>
        public bool WeightCheckingOverproof_NO_8
        {
            get { return _WeightCheckingOverproof_NO_8; }
            set
            {
                if (_WeightCheckingOverproof_NO_8 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD008").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD008").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(3, "AD008", SMicroScale.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD008").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD008").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_8 = value;
                    _WeightCheckingOverproof_NO_8 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_8");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.9  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_9 = false;
        /// <summary>
        /// Recheck overweight of scale No.9 (AD009, type 3, NO.09), needing nine scale indexes for
        /// its log entry.
        /// </summary>
        public bool WeightCheckingOverproof_NO_9
        {
            get { return _WeightCheckingOverproof_NO_9; }
            set
            {
                if (_WeightCheckingOverproof_NO_9 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD009").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD009").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(3, "AD009", SMicroScale.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD009").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD009").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_9 = value;
                    _WeightCheckingOverproof_NO_9 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_9");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.10  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_10 = false;
        /// <summary>
        /// Recheck overweight of scale No.10 (AD010, type 3, NO.10, sort 10). It is logged from
        /// ScaleIndex[9] once Count() exceeds 9.
        /// </summary>
        public bool WeightCheckingOverproof_NO_10
        {
            get { return _WeightCheckingOverproof_NO_10; }
            set
            {
                if (_WeightCheckingOverproof_NO_10 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD010").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD010").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(3, "AD010", SMicroScale.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD010").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD010").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_10 = value;
                    _WeightCheckingOverproof_NO_10 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_10");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.11  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_11 = false;
        /// <summary>
        /// Recheck overweight of scale No.11 (AD011, type 3, NO.11). Like every per-scale setter,
        /// it passes the scale number both as the channel text and as the sort value, here NO.11
        /// and 11.
        /// </summary>
        public bool WeightCheckingOverproof_NO_11
        {
            get { return _WeightCheckingOverproof_NO_11; }
            set
            {
                if (_WeightCheckingOverproof_NO_11 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD011").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD011").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(3, "AD011", SMicroScale.ScaleIndex[10], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD011").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD011").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_11 = value;
                    _WeightCheckingOverproof_NO_11 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_11");
                }
            }
        }

        /// <summary>
        /// 重量复检超重  称号：No.12  重要报警
        /// </summary>
        private bool _WeightCheckingOverproof_NO_12 = false;
        /// <summary>
        /// Recheck overweight of scale No.12 (AD012, type 3, NO.12). It is the last of the recheck
        /// series and needs all twelve scale indexes for its log entry.
        /// </summary>
        public bool WeightCheckingOverproof_NO_12
        {
            get { return _WeightCheckingOverproof_NO_12; }
            set
            {
                if (_WeightCheckingOverproof_NO_12 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AD012").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AD012").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(3, "AD012", SMicroScale.ScaleIndex[11], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AD012").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AD012").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_12 = value;
                    _WeightCheckingOverproof_NO_12 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_12");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.1  重要报警
        /// </summary>
        private bool _MotorOverload_NO_1 = false;
        /// <summary>
        /// Motor overload of scale No.1, shown as ordinary text AC001 and logged as type 4 on
        /// channel NO.01. Its field is also read by the FailureBarrel and Abnormal_NO_1 setters, so
        /// while this stays true, clearing either of those leaves Alarm_NO_1 set.
        /// </summary>
        public bool MotorOverload_NO_1
        {
            get { return _MotorOverload_NO_1; }
            set
            {
                if (_MotorOverload_NO_1 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC001").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC001").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(4, "AC001", SMicroScale.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC001").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC001").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_1 = value;
                    _MotorOverload_NO_1 = value;
                    OnPropertyChanged("MotorOverload_NO_1");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.2  重要报警
        /// </summary>
        private bool _MotorOverload_NO_2 = false;
        /// <summary>
        /// Motor overload of scale No.2 (AC002, type 4, NO.02), logged from ScaleIndex[1]. Unlike
        /// No.1, no other setter reads this field, so Alarm_NO_2 takes only the value written last
        /// by any scale No.2 alarm.
        /// </summary>
        public bool MotorOverload_NO_2
        {
            get { return _MotorOverload_NO_2; }
            set
            {
                if (_MotorOverload_NO_2 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC002").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC002").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(4, "AC002", SMicroScale.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC002").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC002").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_2 = value;
                    _MotorOverload_NO_2 = value;
                    OnPropertyChanged("MotorOverload_NO_2");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.3  重要报警
        /// </summary>
        private bool _MotorOverload_NO_3 = false;
        /// <summary>
        /// Motor overload of scale No.3 (AC003, type 4, NO.03). The first raise on a queue entry
        /// stores a type 4 record for NO.03, and later raises on that entry are dropped by
        /// AlarmMassage.
        /// </summary>
        public bool MotorOverload_NO_3
        {
            get { return _MotorOverload_NO_3; }
            set
            {
                if (_MotorOverload_NO_3 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC003").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC003").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(4, "AC003", SMicroScale.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC003").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC003").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_3 = value;
                    _MotorOverload_NO_3 = value;
                    OnPropertyChanged("MotorOverload_NO_3");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.4  重要报警
        /// </summary>
        private bool _MotorOverload_NO_4 = false;
        /// <summary>
        /// Motor overload of scale No.4 (AC004, type 4, NO.04), needing four scale indexes for its
        /// log entry. Clearing removes the AC004 text and sets Alarm_NO_4 to false.
        /// </summary>
        public bool MotorOverload_NO_4
        {
            get { return _MotorOverload_NO_4; }
            set
            {
                if (_MotorOverload_NO_4 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC004").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC004").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(4, "AC004", SMicroScale.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC004").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC004").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_4 = value;
                    _MotorOverload_NO_4 = value;
                    OnPropertyChanged("MotorOverload_NO_4");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.5  重要报警
        /// </summary>
        private bool _MotorOverload_NO_5 = false;
        /// <summary>
        /// Motor overload of scale No.5 (AC005, type 4, NO.05, sort 5). The ordinary text joins the
        /// display after every important text, whatever order the alarms were raised in.
        /// </summary>
        public bool MotorOverload_NO_5
        {
            get { return _MotorOverload_NO_5; }
            set
            {
                if (_MotorOverload_NO_5 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC005").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC005").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(4, "AC005", SMicroScale.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC005").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC005").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_5 = value;
                    _MotorOverload_NO_5 = value;
                    OnPropertyChanged("MotorOverload_NO_5");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.6  重要报警
        /// </summary>
        private bool _MotorOverload_NO_6 = false;
        /// <summary>
        /// Motor overload of scale No.6 (AC006, type 4, NO.06), logged from ScaleIndex[5]. The
        /// field changes only after the refresh, so a handler reading MotorOverload_NO_6 inside
        /// RefreshError still gets the old value.
        /// </summary>
        public bool MotorOverload_NO_6
        {
            get { return _MotorOverload_NO_6; }
            set
            {
                if (_MotorOverload_NO_6 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC006").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC006").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(4, "AC006", SMicroScale.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC006").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC006").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_6 = value;
                    _MotorOverload_NO_6 = value;
                    OnPropertyChanged("MotorOverload_NO_6");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.7  重要报警
        /// </summary>
        private bool _MotorOverload_NO_7 = false;
        /// <summary>
        /// Motor overload of scale No.7 (AC007, type 4, NO.07). With ScaleIndex = [0..6] and a
        /// queue of three entries, the value 6 fails AlarmMassage's range check and nothing is
        /// recorded.
        /// </summary>
        public bool MotorOverload_NO_7
        {
            get { return _MotorOverload_NO_7; }
            set
            {
                if (_MotorOverload_NO_7 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC007").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC007").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(4, "AC007", SMicroScale.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC007").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC007").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_7 = value;
                    _MotorOverload_NO_7 = value;
                    OnPropertyChanged("MotorOverload_NO_7");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.8  重要报警
        /// </summary>
        private bool _MotorOverload_NO_8 = false;
        /// <summary>
        /// Motor overload of scale No.8 (AC008, type 4, NO.08), logged from ScaleIndex[7] once at
        /// least eight indexes exist.
        /// </summary>
        public bool MotorOverload_NO_8
        {
            get { return _MotorOverload_NO_8; }
            set
            {
                if (_MotorOverload_NO_8 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC008").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC008").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(4, "AC008", SMicroScale.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC008").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC008").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_8 = value;
                    _MotorOverload_NO_8 = value;
                    OnPropertyChanged("MotorOverload_NO_8");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.9  重要报警
        /// </summary>
        private bool _MotorOverload_NO_9 = false;
        /// <summary>
        /// Motor overload of scale No.9 (AC009, type 4, NO.09, sort 9). It is logged only when
        /// ScaleIndex has nine or more entries.
        /// </summary>
        public bool MotorOverload_NO_9
        {
            get { return _MotorOverload_NO_9; }
            set
            {
                if (_MotorOverload_NO_9 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC009").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC009").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(4, "AC009", SMicroScale.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC009").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC009").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_9 = value;
                    _MotorOverload_NO_9 = value;
                    OnPropertyChanged("MotorOverload_NO_9");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.10  重要报警
        /// </summary>
        private bool _MotorOverload_NO_10 = false;
        /// <summary>
        /// Motor overload of scale No.10 (AC010, type 4, NO.10), logged from ScaleIndex[9]. A
        /// second raise before the queue entry's list is replaced writes no new row.
        /// </summary>
        public bool MotorOverload_NO_10
        {
            get { return _MotorOverload_NO_10; }
            set
            {
                if (_MotorOverload_NO_10 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC010").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC010").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(4, "AC010", SMicroScale.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC010").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC010").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_10 = value;
                    _MotorOverload_NO_10 = value;
                    OnPropertyChanged("MotorOverload_NO_10");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.11  重要报警
        /// </summary>
        private bool _MotorOverload_NO_11 = false;
        /// <summary>
        /// Motor overload of scale No.11 (AC011, type 4, NO.11). It needs eleven scale indexes for
        /// its log entry.
        /// </summary>
        public bool MotorOverload_NO_11
        {
            get { return _MotorOverload_NO_11; }
            set
            {
                if (_MotorOverload_NO_11 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC011").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC011").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(4, "AC011", SMicroScale.ScaleIndex[10], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC011").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC011").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_11 = value;
                    _MotorOverload_NO_11 = value;
                    OnPropertyChanged("MotorOverload_NO_11");
                }
            }
        }

        /// <summary>
        /// 电机过载  称号：No.12  重要报警
        /// </summary>
        private bool _MotorOverload_NO_12 = false;
        /// <summary>
        /// Motor overload of scale No.12 (AC012, type 4, NO.12, sort 12), the last of the motor
        /// series.
        /// </summary>
        public bool MotorOverload_NO_12
        {
            get { return _MotorOverload_NO_12; }
            set
            {
                if (_MotorOverload_NO_12 != value)
                {
                    if (value)
                    {
                        if (!ErrorMassageList.Contains(Application.Current.FindResource("AC012").ToString()))
                            ErrorMassageList.Add(Application.Current.FindResource("AC012").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(4, "AC012", SMicroScale.ScaleIndex[11], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (ErrorMassageList.Contains(Application.Current.FindResource("AC012").ToString())) ErrorMassageList.Remove(Application.Current.FindResource("AC012").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_12 = value;
                    _MotorOverload_NO_12 = value;
                    OnPropertyChanged("MotorOverload_NO_12");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.1  重要报警
        /// </summary>
        private bool _Abnormal_NO_1 = false;
        /// <summary>
        /// Abnormal alarm of scale No.1, shown as important text AE001 and logged as type 5 on
        /// channel NO.01. It is the only per-scale series that uses the important list.
        /// </summary>
        public bool Abnormal_NO_1
        {
            get { return _Abnormal_NO_1; }
            set
            {
                if (_Abnormal_NO_1 != value)
                {
                    if (value)
                    {
                        // Abnormal alarms go to the important list and so show ahead of the
                        // ordinary messages.
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE001").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE001").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(5, "AE001", SMicroScale.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE001").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE001").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    // Keeps Alarm_NO_1 raised while the motor overload of scale No.1 is active.
                    // Clearing this alarm with MotorOverload_NO_1 true gives true, and with it
                    // false gives false. The recheck and failure-barrel states are not consulted
                    // here.
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_1 = value || _MotorOverload_NO_1;
                    _Abnormal_NO_1 = value;
                    OnPropertyChanged("Abnormal_NO_1");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.2  重要报警
        /// </summary>
        private bool _Abnormal_NO_2 = false;
        /// <summary>
        /// Abnormal alarm of scale No.2 (AE002, type 5, NO.02). Its text goes to the important
        /// list, so it appears ahead of every ordinary text, such as a timeout of scale No.1.
        /// </summary>
        public bool Abnormal_NO_2
        {
            get { return _Abnormal_NO_2; }
            set
            {
                if (_Abnormal_NO_2 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE002").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE002").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(5, "AE002", SMicroScale.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE002").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE002").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    // Unlike scale No.1, the flag takes the plain value, so clearing this alarm
                    // sets Alarm_NO_2 to false even while MotorOverload_NO_2 is true.
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_2 = value;
                    _Abnormal_NO_2 = value;
                    OnPropertyChanged("Abnormal_NO_2");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.3  重要报警
        /// </summary>
        private bool _Abnormal_NO_3 = false;
        /// <summary>
        /// Abnormal alarm of scale No.3 (AE003, type 5, NO.03), logged from ScaleIndex[2] when
        /// three or more indexes exist.
        /// </summary>
        public bool Abnormal_NO_3
        {
            get { return _Abnormal_NO_3; }
            set
            {
                if (_Abnormal_NO_3 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE003").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE003").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(5, "AE003", SMicroScale.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE003").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE003").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_3 = value;
                    _Abnormal_NO_3 = value;
                    OnPropertyChanged("Abnormal_NO_3");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.4  重要报警
        /// </summary>
        private bool _Abnormal_NO_4 = false;
        /// <summary>
        /// Abnormal alarm of scale No.4 (AE004, type 5, NO.04, sort 4). Removal is by text from the
        /// important list, so clearing leaves any ordinary text of scale No.4 untouched.
        /// </summary>
        public bool Abnormal_NO_4
        {
            get { return _Abnormal_NO_4; }
            set
            {
                if (_Abnormal_NO_4 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE004").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE004").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(5, "AE004", SMicroScale.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE004").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE004").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_4 = value;
                    _Abnormal_NO_4 = value;
                    OnPropertyChanged("Abnormal_NO_4");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.5  重要报警
        /// </summary>
        private bool _Abnormal_NO_5 = false;
        /// <summary>
        /// Abnormal alarm of scale No.5 (AE005, type 5, NO.05). A raise that finds the type 5
        /// record for NO.05 already on the entry, and AE005 already seen, writes nothing.
        /// </summary>
        public bool Abnormal_NO_5
        {
            get { return _Abnormal_NO_5; }
            set
            {
                if (_Abnormal_NO_5 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE005").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE005").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(5, "AE005", SMicroScale.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE005").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE005").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_5 = value;
                    _Abnormal_NO_5 = value;
                    OnPropertyChanged("Abnormal_NO_5");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.6  重要报警
        /// </summary>
        private bool _Abnormal_NO_6 = false;
        /// <summary>
        /// Abnormal alarm of scale No.6 (AE006, type 5, NO.06), needing six scale indexes for its
        /// log entry.
        /// </summary>
        public bool Abnormal_NO_6
        {
            get { return _Abnormal_NO_6; }
            set
            {
                if (_Abnormal_NO_6 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE006").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE006").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(5, "AE006", SMicroScale.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE006").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE006").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_6 = value;
                    _Abnormal_NO_6 = value;
                    OnPropertyChanged("Abnormal_NO_6");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.7  重要报警
        /// </summary>
        private bool _Abnormal_NO_7 = false;
        /// <summary>
        /// Abnormal alarm of scale No.7 (AE007, type 5, NO.07). It is logged from ScaleIndex[6],
        /// and the position read there must also be inside the scheduling queue.
        /// </summary>
        public bool Abnormal_NO_7
        {
            get { return _Abnormal_NO_7; }
            set
            {
                if (_Abnormal_NO_7 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE007").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE007").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(5, "AE007", SMicroScale.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE007").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE007").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_7 = value;
                    _Abnormal_NO_7 = value;
                    OnPropertyChanged("Abnormal_NO_7");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.8  重要报警
        /// </summary>
        private bool _Abnormal_NO_8 = false;
        /// <summary>
        /// Abnormal alarm of scale No.8 (AE008, type 5, NO.08, sort 8). The important list keeps
        /// arrival order, so this text follows any important text raised before it.
        /// </summary>
        public bool Abnormal_NO_8
        {
            get { return _Abnormal_NO_8; }
            set
            {
                if (_Abnormal_NO_8 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE008").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE008").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(5, "AE008", SMicroScale.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE008").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE008").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_8 = value;
                    _Abnormal_NO_8 = value;
                    OnPropertyChanged("Abnormal_NO_8");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.9  重要报警
        /// </summary>
        private bool _Abnormal_NO_9 = false;
        /// <summary>
        /// Abnormal alarm of scale No.9 (AE009, type 5, NO.09), logged when nine or more scale
        /// indexes exist.
        /// </summary>
        public bool Abnormal_NO_9
        {
            get { return _Abnormal_NO_9; }
            set
            {
                if (_Abnormal_NO_9 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE009").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE009").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(5, "AE009", SMicroScale.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE009").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE009").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_9 = value;
                    _Abnormal_NO_9 = value;
                    OnPropertyChanged("Abnormal_NO_9");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.10  重要报警
        /// </summary>
        private bool _Abnormal_NO_10 = false;
        /// <summary>
        /// Abnormal alarm of scale No.10 (AE010, type 5, NO.10), logged from ScaleIndex[9].
        /// </summary>
        public bool Abnormal_NO_10
        {
            get { return _Abnormal_NO_10; }
            set
            {
                if (_Abnormal_NO_10 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE010").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE010").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(5, "AE010", SMicroScale.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE010").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE010").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_10 = value;
                    _Abnormal_NO_10 = value;
                    OnPropertyChanged("Abnormal_NO_10");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.11  重要报警
        /// </summary>
        private bool _Abnormal_NO_11 = false;
        /// <summary>
        /// Abnormal alarm of scale No.11 (AE011, type 5, NO.11), needing eleven scale indexes for
        /// its log entry.
        /// </summary>
        public bool Abnormal_NO_11
        {
            get { return _Abnormal_NO_11; }
            set
            {
                if (_Abnormal_NO_11 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE011").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE011").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(5, "AE011", SMicroScale.ScaleIndex[10], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE011").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE011").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_11 = value;
                    _Abnormal_NO_11 = value;
                    OnPropertyChanged("Abnormal_NO_11");
                }
            }
        }

        /// <summary>
        /// 异常 称号：No.12  重要报警
        /// </summary>
        private bool _Abnormal_NO_12 = false;
        /// <summary>
        /// Abnormal alarm of scale No.12 (AE012, type 5, NO.12, sort 12), the last per-scale alarm.
        /// From here on, the setters log against queue slot 0 with type 0 and do not touch the
        /// per-scale flags.
        /// </summary>
        public bool Abnormal_NO_12
        {
            get { return _Abnormal_NO_12; }
            set
            {
                if (_Abnormal_NO_12 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AE012").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AE012").ToString());
                        if (SMicroScale.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(5, "AE012", SMicroScale.ScaleIndex[11], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AE012").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AE012").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    SRealTimeValue.RealTimeWeighing.Alarm_NO_12 = value;
                    _Abnormal_NO_12 = value;
                    OnPropertyChanged("Abnormal_NO_12");
                }
            }
        }

        /// <summary>
        /// 急停  重要报警
        /// </summary>
        private bool _EmergencyStop = false;
        /// <summary>
        /// Emergency stop, shown as important text AG102. It is logged as type 0 on queue entry 0
        /// with an empty channel, and nothing is written when the queue is empty. All type 0 alarms
        /// share one stored record on entry 0. The first one stores it, a new code such as AG103
        /// still writes once, and a repeat of AG102 on the same list writes nothing.
        /// </summary>
        public bool EmergencyStop
        {
            get { return _EmergencyStop; }
            set
            {
                if (_EmergencyStop != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG102").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG102").ToString());
                        // Machine-wide alarms have no scale; they are logged against slot 0 with
                        // an empty channel.
                        AlarmMassage(0, "AG102", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG102").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG102").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _EmergencyStop = value;
                    OnPropertyChanged("EmergencyStop");
                }
            }
        }

        /// <summary>
        /// 升降异常 重要报警
        /// </summary>
        private bool _AbnormalLifting = false;
        /// <summary>
        /// Lifting fault, shown as important text AG103 and logged as type 0 on queue entry 0. It
        /// does not check ScaleIndex, so it is recorded whenever the scheduling queue has at least
        /// one entry.
        /// </summary>
        public bool AbnormalLifting
        {
            get { return _AbnormalLifting; }
            set
            {
                if (_AbnormalLifting != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG103").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG103").ToString());
                        AlarmMassage(0, "AG103", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG103").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG103").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _AbnormalLifting = value;
                    OnPropertyChanged("AbnormalLifting");
                }
            }
        }

        /// <summary>
        /// PLC通讯异常 重要报警
        /// </summary>
        private bool _PLC_Communication_PLC = false;
        /// <summary>
        /// Communication fault, shown as important text AG104 and logged as type 0. If another type
        /// 0 alarm raised earlier already stored the entry-0 record, AG104 is still written once,
        /// because the code is new for that list.
        /// </summary>
        public bool PLC_Communication_PLC
        {
            get { return _PLC_Communication_PLC; }
            set
            {
                if (_PLC_Communication_PLC != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG104").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG104").ToString());
                        AlarmMassage(0, "AG104", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG104").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG104").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _PLC_Communication_PLC = value;
                    OnPropertyChanged("PLC_Communication_PLC");
                }
            }
        }

        /// <summary>
        /// 电机过载 重要报警
        /// </summary>
        private bool _MotorOverload = false;
        /// <summary>
        /// Machine-wide motor overload, shown as important text AG105. It is separate from
        /// MotorOverload_NO_1..12 and sets none of the Alarm_NO flags.
        /// </summary>
        public bool MotorOverload
        {
            get { return _MotorOverload; }
            set
            {
                if (_MotorOverload != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG105").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG105").ToString());
                        AlarmMassage(0, "AG105", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG105").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG105").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _MotorOverload = value;
                    OnPropertyChanged("MotorOverload");
                }
            }
        }

        /// <summary>
        /// 料桶不足 重要报警
        /// </summary>
        private bool _BarrelInsufficient = false;
        /// <summary>
        /// Barrel shortage, shown as important text AG106 and logged as type 0 against queue entry
        /// 0, whose work order and batch fill the row's note.
        /// </summary>
        public bool BarrelInsufficient
        {
            get { return _BarrelInsufficient; }
            set
            {
                if (_BarrelInsufficient != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG106").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG106").ToString());
                        AlarmMassage(0, "AG106", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG106").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG106").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BarrelInsufficient = value;
                    OnPropertyChanged("BarrelInsufficient");
                }
            }
        }

        /// <summary>
        /// 料桶下料 重要报警
        /// </summary>
        private bool _BarrelDischarge = false;
        /// <summary>
        /// Barrel discharge alarm, shown as important text AG107. Clearing only removes the text,
        /// and the stored type 0 record stays on queue entry 0.
        /// </summary>
        public bool BarrelDischarge
        {
            get { return _BarrelDischarge; }
            set
            {
                if (_BarrelDischarge != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG107").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG107").ToString());
                        AlarmMassage(0, "AG107", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG107").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG107").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BarrelDischarge = value;
                    OnPropertyChanged("BarrelDischarge");
                }
            }
        }

        /// <summary>
        /// 料桶送料位置错误，无料桶 重要报警
        /// </summary>
        private bool _DeliveryLocation = false;
        /// <summary>
        /// Delivery position fault, shown as important text AG108 and logged as type 0 on queue
        /// entry 0 with an empty channel and sort 1.
        /// </summary>
        public bool DeliveryLocation
        {
            get { return _DeliveryLocation; }
            set
            {
                if (_DeliveryLocation != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG108").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG108").ToString());
                        AlarmMassage(0, "AG108", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG108").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG108").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _DeliveryLocation = value;
                    OnPropertyChanged("DeliveryLocation");
                }
            }
        }

        /// <summary>
        /// 人工配料非法干预 重要报警
        /// </summary>
        private bool _ManualIllegal = false;
        /// <summary>
        /// Manual intervention alarm, shown as important text AG109. It follows the same
        /// single-write rule per code on queue entry 0's list as the other type 0 alarms.
        /// </summary>
        public bool ManualIllegal
        {
            get { return _ManualIllegal; }
            set
            {
                if (_ManualIllegal != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG109").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG109").ToString());
                        AlarmMassage(0, "AG109", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG109").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG109").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _ManualIllegal = value;
                    OnPropertyChanged("ManualIllegal");
                }
            }
        }

        /// <summary>
        /// 皮带过载
        /// </summary>
        private bool _ConveyorOverload = false;
        /// <summary>
        /// Conveyor overload, shown as important text AG110 and logged as type 0. The important
        /// list puts it ahead of any ordinary per-scale text in ShowErrorMassage.
        /// </summary>
        public bool ConveyorOverload
        {
            get { return _ConveyorOverload; }
            set
            {
                if (_ConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG110").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG110").ToString());
                        AlarmMassage(0, "AG110", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG110").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG110").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _ConveyorOverload = value;
                    OnPropertyChanged("ConveyorOverload");
                }
            }
        }

        /// <summary>
        /// 滚筒输送线过载
        /// </summary>
        private bool _RollerConveyorOverload = false;
        /// <summary>
        /// Roller conveyor overload, shown as important text AG111, logged as type 0 against queue
        /// entry 0.
        /// </summary>
        public bool RollerConveyorOverload
        {
            get { return _RollerConveyorOverload; }
            set
            {
                if (_RollerConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG111").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG111").ToString());
                        AlarmMassage(0, "AG111", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG111").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG111").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _RollerConveyorOverload = value;
                    OnPropertyChanged("RollerConveyorOverload");
                }
            }
        }

        /// <summary>
        /// 异常滚筒输送线过载
        /// </summary>
        private bool _AbnormalRollerConveyorOverload = false;
        /// <summary>
        /// Abnormal roller conveyor overload, shown as important text AG112. It is independent of
        /// RollerConveyorOverload, since each has its own field and its own code.
        /// </summary>
        public bool AbnormalRollerConveyorOverload
        {
            get { return _AbnormalRollerConveyorOverload; }
            set
            {
                if (_AbnormalRollerConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG112").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG112").ToString());
                        AlarmMassage(0, "AG112", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG112").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG112").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _AbnormalRollerConveyorOverload = value;
                    OnPropertyChanged("AbnormalRollerConveyorOverload");
                }
            }
        }

        /// <summary>
        /// 工单总重超重
        /// </summary>
        private bool _TotalWeightOverproof = false;
        /// <summary>
        /// Work order total overweight, shown as important text AG113. The row it writes carries
        /// queue entry 0's work order, not that of any particular scale.
        /// </summary>
        public bool TotalWeightOverproof
        {
            get { return _TotalWeightOverproof; }
            set
            {
                if (_TotalWeightOverproof != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG113").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG113").ToString());
                        AlarmMassage(0, "AG113", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG113").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG113").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _TotalWeightOverproof = value;
                    OnPropertyChanged("TotalWeightOverproof");
                }
            }
        }

        /// <summary>
        /// Only stores the flag and notifies; it adds no message and writes no log.
        /// </summary>
        private bool _PCAlarm = false;
        public bool PCAlarm
        {
            get { return _PCAlarm; }
            set
            {
                // Because neither list changes here, ShowErrorMassage and the RefreshError
                // callback are not updated when this flag changes, and only bindings on PCAlarm
                // see it.
                if (_PCAlarm != value)
                {
                    _PCAlarm = value;
                    OnPropertyChanged("PCAlarm");
                }
            }
        }

        /// <summary>
        /// (新)整形一键启动/上料推动伸出超时
        /// </summary>
        private bool _StackingTimeout = false;
        /// <summary>
        /// Stacking timeout, shown as important text AG117 and logged as type 0 on queue entry 0.
        /// </summary>
        public bool StackingTimeout
        {
            get { return _StackingTimeout; }
            set
            {
                if (_StackingTimeout != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG117").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG117").ToString());
                        AlarmMassage(0, "AG117", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG117").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG117").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StackingTimeout = value;
                    OnPropertyChanged("StackingTimeout");
                }
            }
        }

        /// <summary>
        /// (新)整形出桶堆叠
        /// </summary>
        private bool _StackingOutBarrels = false;
        /// <summary>
        /// Barrel stacking alarm, shown as important text AG118, following the same type 0 logging
        /// against queue entry 0.
        /// </summary>
        public bool StackingOutBarrels
        {
            get { return _StackingOutBarrels; }
            set
            {
                if (_StackingOutBarrels != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG118").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG118").ToString());
                        AlarmMassage(0, "AG118", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG118").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG118").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StackingOutBarrels = value;
                    OnPropertyChanged("StackingOutBarrels");
                }
            }
        }

        /// <summary>
        /// (新)液压站油量不足报警
        /// </summary>
        private bool _LiquidStressShortage = false;
        /// <summary>
        /// Hydraulic oil shortage, shown as important text AG120 and logged as type 0. A repeat
        /// raise on the same list writes nothing once AG120 has been seen there.
        /// </summary>
        public bool LiquidStressShortage
        {
            get { return _LiquidStressShortage; }
            set
            {
                if (_LiquidStressShortage != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG120").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG120").ToString());
                        AlarmMassage(0, "AG120", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG120").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG120").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _LiquidStressShortage = value;
                    OnPropertyChanged("LiquidStressShortage");
                }
            }
        }

        /// <summary>
        /// (新)平台伸出超时
        /// </summary>
        private bool _PushExtendTimeOut = false;
        /// <summary>
        /// Platform extend timeout, shown as important text AG133, logged as type 0 on queue entry
        /// 0.
        /// </summary>
        public bool PushExtendTimeOut
        {
            get { return _PushExtendTimeOut; }
            set
            {
                if (_PushExtendTimeOut != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG133").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG133").ToString());
                        AlarmMassage(0, "AG133", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG133").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG133").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _PushExtendTimeOut = value;
                    OnPropertyChanged("PushExtendTimeOut");
                }
            }
        }

        /// <summary>
        /// (新)平台退回超时
        /// </summary>
        private bool _PushRetractTimeOut = false;
        /// <summary>
        /// Platform retract timeout, shown as important text AG134. Its state is independent of
        /// PushExtendTimeOut.
        /// </summary>
        public bool PushRetractTimeOut
        {
            get { return _PushRetractTimeOut; }
            set
            {
                if (_PushRetractTimeOut != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG134").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG134").ToString());
                        AlarmMassage(0, "AG134", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG134").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG134").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _PushRetractTimeOut = value;
                    OnPropertyChanged("PushRetractTimeOut");
                }
            }
        }

        /// <summary>
        /// (新)链条放料运行异常
        /// </summary>
        private bool _ChainRunningTimeOut = false;
        /// <summary>
        /// Chain run fault, shown as important text AG135 and logged as type 0 with an empty
        /// channel.
        /// </summary>
        public bool ChainRunningTimeOut
        {
            get { return _ChainRunningTimeOut; }
            set
            {
                if (_ChainRunningTimeOut != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG135").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG135").ToString());
                        AlarmMassage(0, "AG135", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG135").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG135").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _ChainRunningTimeOut = value;
                    OnPropertyChanged("ChainRunningTimeOut");
                }
            }
        }

        /// <summary>
        /// (新)料桶送料超时
        /// </summary>
        private bool _IntoBucketTimeOut = false;
        /// <summary>
        /// Barrel feed timeout, shown as important text AG136, logged as type 0 against queue entry
        /// 0.
        /// </summary>
        public bool IntoBucketTimeOut
        {
            get { return _IntoBucketTimeOut; }
            set
            {
                if (_IntoBucketTimeOut != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG136").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG136").ToString());
                        AlarmMassage(0, "AG136", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG136").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG136").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _IntoBucketTimeOut = value;
                    OnPropertyChanged("IntoBucketTimeOut");
                }
            }
        }

        /// <summary>
        /// 中间一号辊道电机过载
        /// </summary>
        private bool _MiddleNo1RollerConveyorMotorIsOverloaded = false;
        /// <summary>
        /// Middle roller No.1 motor overload, shown as important text AG137 and logged as type 0.
        /// It does not touch the per-scale Alarm_NO flags despite the number in its name.
        /// </summary>
        public bool MiddleNo1RollerConveyorMotorIsOverloaded
        {
            get { return _MiddleNo1RollerConveyorMotorIsOverloaded; }
            set
            {
                if (_MiddleNo1RollerConveyorMotorIsOverloaded != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG137").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG137").ToString());
                        AlarmMassage(0, "AG137", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG137").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG137").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _MiddleNo1RollerConveyorMotorIsOverloaded = value;
                    OnPropertyChanged("MiddleNo1RollerConveyorMotorIsOverloaded");
                }
            }
        }

        /// <summary>
        /// 中间二号辊道电机过载
        /// </summary>
        private bool _MiddleNo2RollerConveyorMotorIsOverloaded = false;
        /// <summary>
        /// Middle roller No.2 motor overload, shown as important text AG138, logged as type 0 on
        /// queue entry 0.
        /// </summary>
        public bool MiddleNo2RollerConveyorMotorIsOverloaded
        {
            get { return _MiddleNo2RollerConveyorMotorIsOverloaded; }
            set
            {
                if (_MiddleNo2RollerConveyorMotorIsOverloaded != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG138").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG138").ToString());
                        AlarmMassage(0, "AG138", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG138").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG138").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _MiddleNo2RollerConveyorMotorIsOverloaded = value;
                    OnPropertyChanged("MiddleNo2RollerConveyorMotorIsOverloaded");
                }
            }
        }

        /// <summary>
        /// 故障排查推杆气缸
        /// </summary>
        private bool _TroubleshootingPushRodCylinder = false;
        /// <summary>
        /// Push rod cylinder alarm, shown as important text AG114 and logged as type 0 against
        /// queue entry 0.
        /// </summary>
        public bool TroubleshootingPushRodCylinder
        {
            get { return _TroubleshootingPushRodCylinder; }
            set
            {
                if (_TroubleshootingPushRodCylinder != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AG114").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AG114").ToString());
                        AlarmMassage(0, "AG114", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AG114").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AG114").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _TroubleshootingPushRodCylinder = value;
                    OnPropertyChanged("TroubleshootingPushRodCylinder");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.1  重要报警
        /// </summary>
        private bool _StableTimeOut_1 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.1, shown as important text AF001. It does not check
        /// ScaleIndex, and it sets no Alarm_NO flag, unlike the per-scale series above.
        /// </summary>
        public bool StableTimeOut_1
        {
            get { return _StableTimeOut_1; }
            set
            {
                if (_StableTimeOut_1 != value)
                {
                    if (value)
                    {
                        // Raised per scale, but logged like the machine-wide alarms against slot 0
                        // with an empty channel.
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF001").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF001").ToString());
                        AlarmMassage(0, "AF001", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF001").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF001").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_1 = value;
                    OnPropertyChanged("StableTimeOut_1");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.2  重要报警
        /// </summary>
        private bool _StableTimeOut_2 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.2 (AF002), logged like the machine-wide alarms. If
        /// StableTimeOut_1 was raised first on the same list, this one still writes a row, because
        /// AF002 is a new code.
        /// </summary>
        public bool StableTimeOut_2
        {
            get { return _StableTimeOut_2; }
            set
            {
                if (_StableTimeOut_2 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF002").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF002").ToString());
                        AlarmMassage(0, "AF002", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF002").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF002").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_2 = value;
                    OnPropertyChanged("StableTimeOut_2");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.3  重要报警
        /// </summary>
        private bool _StableTimeOut_3 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.3 (AF003), shown in the important list and logged as
        /// type 0 on queue entry 0.
        /// </summary>
        public bool StableTimeOut_3
        {
            get { return _StableTimeOut_3; }
            set
            {
                if (_StableTimeOut_3 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF003").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF003").ToString());
                        AlarmMassage(0, "AF003", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF003").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF003").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_3 = value;
                    OnPropertyChanged("StableTimeOut_3");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.4  重要报警
        /// </summary>
        private bool _StableTimeOut_4 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.4 (AF004). It is logged whenever the scheduling queue
        /// is non-empty, even with fewer than four scales configured.
        /// </summary>
        public bool StableTimeOut_4
        {
            get { return _StableTimeOut_4; }
            set
            {
                if (_StableTimeOut_4 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF004").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF004").ToString());
                        AlarmMassage(0, "AF004", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF004").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF004").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_4 = value;
                    OnPropertyChanged("StableTimeOut_4");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.5  重要报警
        /// </summary>
        private bool _StableTimeOut_5 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.5 (AF005), using type 0, queue entry 0 and an empty
        /// channel.
        /// </summary>
        public bool StableTimeOut_5
        {
            get { return _StableTimeOut_5; }
            set
            {
                if (_StableTimeOut_5 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF005").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF005").ToString());
                        AlarmMassage(0, "AF005", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF005").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF005").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_5 = value;
                    OnPropertyChanged("StableTimeOut_5");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.6  重要报警
        /// </summary>
        private bool _StableTimeOut_6 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.6 (AF006). A repeat raise on the same list writes
        /// nothing once AF006 has been seen there.
        /// </summary>
        public bool StableTimeOut_6
        {
            get { return _StableTimeOut_6; }
            set
            {
                if (_StableTimeOut_6 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF006").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF006").ToString());
                        AlarmMassage(0, "AF006", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF006").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF006").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_6 = value;
                    OnPropertyChanged("StableTimeOut_6");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.7  重要报警
        /// </summary>
        private bool _StableTimeOut_7 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.7 (AF007), shown as important text and logged against
        /// queue entry 0.
        /// </summary>
        public bool StableTimeOut_7
        {
            get { return _StableTimeOut_7; }
            set
            {
                if (_StableTimeOut_7 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF007").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF007").ToString());
                        AlarmMassage(0, "AF007", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF007").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF007").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_7 = value;
                    OnPropertyChanged("StableTimeOut_7");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.8  重要报警
        /// </summary>
        private bool _StableTimeOut_8 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.8 (AF008), following the type 0 logging of the
        /// machine-wide alarms.
        /// </summary>
        public bool StableTimeOut_8
        {
            get { return _StableTimeOut_8; }
            set
            {
                if (_StableTimeOut_8 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF008").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF008").ToString());
                        AlarmMassage(0, "AF008", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF008").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF008").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_8 = value;
                    OnPropertyChanged("StableTimeOut_8");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.9  重要报警
        /// </summary>
        private bool _StableTimeOut_9 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.9 (AF009), shown in the important list and logged as
        /// type 0.
        /// </summary>
        public bool StableTimeOut_9
        {
            get { return _StableTimeOut_9; }
            set
            {
                if (_StableTimeOut_9 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF009").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF009").ToString());
                        AlarmMassage(0, "AF009", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF009").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF009").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_9 = value;
                    OnPropertyChanged("StableTimeOut_9");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.10  重要报警
        /// </summary>
        private bool _StableTimeOut_10 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.10 (AF010), logged against queue entry 0 with an empty
        /// channel.
        /// </summary>
        public bool StableTimeOut_10
        {
            get { return _StableTimeOut_10; }
            set
            {
                if (_StableTimeOut_10 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF010").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF010").ToString());
                        AlarmMassage(0, "AF010", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF010").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF010").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_10 = value;
                    OnPropertyChanged("StableTimeOut_10");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.11  重要报警
        /// </summary>
        private bool _StableTimeOut_11 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.11 (AF011), shown as important text and logged as type
        /// 0.
        /// </summary>
        public bool StableTimeOut_11
        {
            get { return _StableTimeOut_11; }
            set
            {
                if (_StableTimeOut_11 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF011").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF011").ToString());
                        AlarmMassage(0, "AF011", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF011").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF011").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_11 = value;
                    OnPropertyChanged("StableTimeOut_11");
                }
            }
        }

        /// <summary>
        /// 稳定超时  称号：No.12  重要报警
        /// </summary>
        private bool _StableTimeOut_12 = false;
        /// <summary>
        /// Stable-weight timeout of scale No.12 (AF012), the last of the stable series, logged
        /// against queue entry 0.
        /// </summary>
        public bool StableTimeOut_12
        {
            get { return _StableTimeOut_12; }
            set
            {
                if (_StableTimeOut_12 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AF012").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AF012").ToString());
                        AlarmMassage(0, "AF012", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AF012").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AF012").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _StableTimeOut_12 = value;
                    OnPropertyChanged("StableTimeOut_12");
                }
            }
        }



        /// <summary>
        /// 低于下限  称号：No.1  重要报警
        /// </summary>
        private bool _BelowLowLevel_1 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.1, shown as important text AH001. Like the stable
        /// timeouts, it sets no Alarm_NO flag and does not check ScaleIndex.
        /// </summary>
        public bool BelowLowLevel_1
        {
            get { return _BelowLowLevel_1; }
            set
            {
                if (_BelowLowLevel_1 != value)
                {
                    if (value)
                    {
                        // Logged against slot 0 with an empty channel, whichever scale raised it.
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH001").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH001").ToString());
                        AlarmMassage(0, "AH001", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH001").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH001").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_1 = value;
                    OnPropertyChanged("BelowLowLevel_1");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.2  重要报警
        /// </summary>
        private bool _BelowLowLevel_2 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.2 (AH002). Once any type 0 record exists on queue
        /// entry 0, this still writes once, because AH002 is a new code for that list.
        /// </summary>
        public bool BelowLowLevel_2
        {
            get { return _BelowLowLevel_2; }
            set
            {
                if (_BelowLowLevel_2 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH002").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH002").ToString());
                        AlarmMassage(0, "AH002", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH002").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH002").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_2 = value;
                    OnPropertyChanged("BelowLowLevel_2");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.3  重要报警
        /// </summary>
        private bool _BelowLowLevel_3 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.3 (AH003), logged as type 0 on queue entry 0.
        /// </summary>
        public bool BelowLowLevel_3
        {
            get { return _BelowLowLevel_3; }
            set
            {
                if (_BelowLowLevel_3 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH003").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH003").ToString());
                        AlarmMassage(0, "AH003", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH003").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH003").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_3 = value;
                    OnPropertyChanged("BelowLowLevel_3");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.4  重要报警
        /// </summary>
        private bool _BelowLowLevel_4 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.4 (AH004), shown in the important list ahead of the
        /// ordinary texts.
        /// </summary>
        public bool BelowLowLevel_4
        {
            get { return _BelowLowLevel_4; }
            set
            {
                if (_BelowLowLevel_4 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH004").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH004").ToString());
                        AlarmMassage(0, "AH004", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH004").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH004").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_4 = value;
                    OnPropertyChanged("BelowLowLevel_4");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.5  重要报警
        /// </summary>
        private bool _BelowLowLevel_5 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.5 (AH005), logged whenever the scheduling queue has
        /// an entry.
        /// </summary>
        public bool BelowLowLevel_5
        {
            get { return _BelowLowLevel_5; }
            set
            {
                if (_BelowLowLevel_5 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH005").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH005").ToString());
                        AlarmMassage(0, "AH005", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH005").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH005").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_5 = value;
                    OnPropertyChanged("BelowLowLevel_5");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.6  重要报警
        /// </summary>
        private bool _BelowLowLevel_6 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.6 (AH006). A repeat raise on the same list writes no
        /// further row.
        /// </summary>
        public bool BelowLowLevel_6
        {
            get { return _BelowLowLevel_6; }
            set
            {
                if (_BelowLowLevel_6 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH006").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH006").ToString());
                        AlarmMassage(0, "AH006", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH006").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH006").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_6 = value;
                    OnPropertyChanged("BelowLowLevel_6");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.7  重要报警
        /// </summary>
        private bool _BelowLowLevel_7 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.7 (AH007), logged as type 0 with an empty channel.
        /// </summary>
        public bool BelowLowLevel_7
        {
            get { return _BelowLowLevel_7; }
            set
            {
                if (_BelowLowLevel_7 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH007").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH007").ToString());
                        AlarmMassage(0, "AH007", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH007").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH007").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_7 = value;
                    OnPropertyChanged("BelowLowLevel_7");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.8  重要报警
        /// </summary>
        private bool _BelowLowLevel_8 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.8 (AH008), shown as important text and logged
        /// against queue entry 0.
        /// </summary>
        public bool BelowLowLevel_8
        {
            get { return _BelowLowLevel_8; }
            set
            {
                if (_BelowLowLevel_8 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH008").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH008").ToString());
                        AlarmMassage(0, "AH008", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH008").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH008").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_8 = value;
                    OnPropertyChanged("BelowLowLevel_8");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.9  重要报警
        /// </summary>
        private bool _BelowLowLevel_9 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.9 (AH009), following the type 0 logging rules.
        /// </summary>
        public bool BelowLowLevel_9
        {
            get { return _BelowLowLevel_9; }
            set
            {
                if (_BelowLowLevel_9 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH009").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH009").ToString());
                        AlarmMassage(0, "AH009", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH009").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH009").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_9 = value;
                    OnPropertyChanged("BelowLowLevel_9");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.10  重要报警
        /// </summary>
        private bool _BelowLowLevel_10 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.10 (AH010), logged against queue entry 0.
        /// </summary>
        public bool BelowLowLevel_10
        {
            get { return _BelowLowLevel_10; }
            set
            {
                if (_BelowLowLevel_10 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH010").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH010").ToString());
                        AlarmMassage(0, "AH010", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH010").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH010").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_10 = value;
                    OnPropertyChanged("BelowLowLevel_10");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.11  重要报警
        /// </summary>
        private bool _BelowLowLevel_11 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.11 (AH011), shown in the important list and logged
        /// as type 0.
        /// </summary>
        public bool BelowLowLevel_11
        {
            get { return _BelowLowLevel_11; }
            set
            {
                if (_BelowLowLevel_11 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH011").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH011").ToString());
                        AlarmMassage(0, "AH011", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH011").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH011").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_11 = value;
                    OnPropertyChanged("BelowLowLevel_11");
                }
            }
        }

        /// <summary>
        /// 低于下限  称号：No.12  重要报警
        /// </summary>
        private bool _BelowLowLevel_12 = false;
        /// <summary>
        /// Below-lower-limit alarm of scale No.12 (AH012), the last alarm property of the class.
        /// </summary>
        public bool BelowLowLevel_12
        {
            get { return _BelowLowLevel_12; }
            set
            {
                if (_BelowLowLevel_12 != value)
                {
                    if (value)
                    {
                        if (!ImportantMassageList.Contains(Application.Current.FindResource("AH012").ToString()))
                            ImportantMassageList.Add(Application.Current.FindResource("AH012").ToString());
                        AlarmMassage(0, "AH012", 0, "", 1);
                    }
                    else
                    {
                        if (ImportantMassageList.Contains(Application.Current.FindResource("AH012").ToString())) ImportantMassageList.Remove(Application.Current.FindResource("AH012").ToString());
                    }
                    Refresh_ShowErrorMassage();
                    _BelowLowLevel_12 = value;
                    OnPropertyChanged("BelowLowLevel_12");
                }
            }
        }

        // Alarm codes already written for each scheduling entry's alarm list.
        private readonly ConditionalWeakTable<object, HashSet<string>> alarmCodesByList = new ConditionalWeakTable<object, HashSet<string>>();

        /// <summary>
        /// 写入普通报警到数据库
        /// </summary>
        /// <param name="indexScale">电子秤称号</param>
        private void AlarmMassage(int AlarmType, string AlarmCode, int indexScale, string strChannelNo, int ChannelNoSort)
        {
            // AlarmType is written as the row's code, AlarmCode as its message, and indexScale
            // picks the queue entry. The pair strChannelNo and AlarmType identifies the stored
            // record, while ChannelNoSort is only copied into it. A negative indexScale passes the
            // count check, and ElementAt then throws, which the outer catch logs.
            try
            {
                // Logs only when the scale index is inside the scheduling queue; an index past the
                // end writes nothing, neither to the scale's alarm list nor to the database.
                if (SMicroScale.qScaleSchedulingModels.Count > indexScale)
                {
                    // A queue entry may arrive with no alarm list. Creating one here gives the
                    // record lookup and the weak-table key a real object, and later calls on the
                    // same entry reuse it.
                    if (SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels == null)
                    {
                        // Once set here, this list object is the weak-table key for the entry. If
                        // other code replaces it, the new list starts with no codes seen and no
                        // records.
                        SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels = new List<AlarmInformationModel>();
                    }
                    // At most one entry per channel and alarm type is kept per scale, so a
                    // repeated alarm of the same kind is not stored or written to the database
                    // again while that entry stays; a new alarm code is still written once.
                    AlarmInformationModel model = SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels.Where(w => w.ChannelNo == strChannelNo && w.AlarmType == AlarmType).FirstOrDefault();
                    // GetOrCreateValue makes an empty set the first time a list is seen, and Add
                    // returns false for a code already in it. The code counts as seen before the
                    // write is tried, so a failed write is not retried by a later raise of a
                    // channel and type that already has a record. For example, AA001 returns true
                    // on its first raise and false on every raise after.
                    bool isNewCode = alarmCodesByList.GetOrCreateValue(SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels).Add(AlarmCode);

                    // A new database row is written only for the first alarm of a given channel
                    // and type, or of a new alarm code; later raises of the same pair are dropped
                    // here.
                    if (model == null || isNewCode)
                    {
                        //添加排除滤桶超重重复记录
                        if ((AlarmType == 3 && strChannelNo == "NO.01") || model != null)
                        {

                        }
                        else
                        {
                            // The stored record holds the channel, type and sort, but not the
                            // alarm code; the codes are tracked only in the weak table.
                            SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels.Add(new AlarmInformationModel()
                                {
                                    AlarmType = AlarmType,
                                    ChannelNo = strChannelNo,
                                    ChannelNo_Sort = ChannelNoSort
                                });
                        }
                        // A failed database write is logged under the alarm log type and does not
                        // stop the outer handler or the caller's property update.
                        try
                        {
                            // The row's code column gets the type as text, for example "1", and
                            // its message gets the resource key, not the displayed text. The note
                            // is the work order followed by the batch padded to four digits, so
                            // work order WO12 with batch 7 gives WO120007, while a batch of 12345
                            // keeps all five digits.
                            bool Addresult = new B_Alarm().AddAlarm(new AlarmModel()
                            {
                                AlarmCode = AlarmType.ToString(),
                                AlarmMsg = AlarmCode,
                                AlarmNote = SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo
                                    + SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch.ToString("0000"),
                                WorkOrderNo = SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo,
                                Batch = SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch
                            });
                        }
                        catch (Exception exi)
                        {
                            Log.GetIns().WriteErrorLog(exi, Log.LogType.AlarmError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure while reading the queue is logged under the schedule log type
                // and swallowed, so a setter that calls this still finishes.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScheduleError);
            }
        }

        /// <summary>
        /// 料桶称重超重失败 当成空桶处理
        /// </summary>
        private void FristBarrelWeightCheckingOverproof()
        {
            // Called only from the FailureBarrel setter, and only on a raise while ScaleIndex has
            // at least one entry.
            try
            {
                #region 故障桶按空桶处理
                // Works on the last entry of the scheduling queue; with an empty queue nothing is
                // reset or rolled back.
                if (SMicroScale.qScaleSchedulingModels.Count > 0)//配料调度队列
                {
                    // The batch count is cleared and weighing is stopped so the failed barrel is
                    // handled like an empty one.
                    SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.qScaleSchedulingModels.Count - 1).CurrentBatch = 0;//配料次数清0
                    SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.qScaleSchedulingModels.Count - 1).isWeighing = false;
                    //故障桶，则回退配料工单批次
                    if (SMicroScale.listWorkCommandModels.Count > 0)//工单模块
                    {
                        // The work order batch is stepped back only once per barrel: isEmptyBarrel
                        // is set right after, so a second call on the same entry skips the
                        // decrement.
                        if (!SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.qScaleSchedulingModels.Count - 1).isEmptyBarrel)
                        {
                            // Only the first work order in the list is rolled back, and its batch
                            // may drop below zero if it is already zero.
                            SMicroScale.listWorkCommandModels[0].CurrentBatch--;
                            // The failure flag is set on the same work order as the decrement, and
                            // both are skipped when the entry is already marked empty. For
                            // example, a batch of 5 becomes 4 with ISFailureBarrel true.
                            SMicroScale.listWorkCommandModels[0].ISFailureBarrel = true;
                        }
                    }
                    // The entry is marked empty even when there is no work order. A later call on
                    // the same entry then skips the decrement, even if work orders exist by that
                    // time.
                    SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.qScaleSchedulingModels.Count - 1).isEmptyBarrel = true;
                    // The queue is refreshed after the entry is marked empty so its new state is
                    // picked up.
                    SMicroScale.UpdateQueue();
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so the failure-barrel setter still shows and
                // records the alarm.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScheduleError);
            }
        }
    }
}
