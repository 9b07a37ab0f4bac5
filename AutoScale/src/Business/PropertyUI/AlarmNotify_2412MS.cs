/*
 * Turns per-station metering-timeout flags into alarm state that a WPF view can bind to through
 * INotifyPropertyChanged. When a station's flag changes, its setter adds or removes a keyed entry
 * in the shared SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm collection, using
 * text looked up from application resources. It then assigns ImportantMassage on that shared
 * object, which rebuilds the joined important text and ShowErrorMassage. Raising a timeout also
 * calls AlarmMassage with the station's resource code and its scale entry, but only when
 * MicroScale_2412PCMS.ScaleIndex is long enough. Stations are paired (1 with 2, 3 with 4, and so
 * on), and each pair drives one Alarm_NO_n flag on RealTimeWeighing.
 */
using AutoScale.Business.Common;
using AutoScale.Business.StationUI.OnLineManual;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so a change with no subscribers
        /// is silent.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Combined text for the screen: the important alarms first, then the ordinary error text.
        /// </summary>
        /// <summary>
        /// Written by the ErrorMassage and ImportantMassage setters on the shared
        /// SystemClass.RealTimeValue_2412MS.MachineAlarm instance, not on this one.
        /// </summary>
        public string ShowErrorMassage
        {
            get
            {
                return _ShowErrorMassage;
            }
            set
            {
                _ShowErrorMassage = value;
                // Notifies on every assignment, even when the text is unchanged, so bound views
                // refresh each time ErrorMassage or ImportantMassage is set on the shared
                // instance.
                OnPropertyChanged("ShowErrorMassage");
            }
        }

        public string ErrorMassage
        {
            get
            {
                return _ErrorMassage;
            }
            set
            {
                _ErrorMassage = value;
                // Rebuilds the shared ShowErrorMassage as this object's important text followed by
                // the shared instance's ErrorMassage. When this object is that shared instance,
                // the getter returns the value just stored. For example, important text "A" and
                // error text "B" give "AB", with no separator.
                SystemClass.RealTimeValue_2412MS.MachineAlarm.ShowErrorMassage = _ImportantMassage + SystemClass.RealTimeValue_2412MS.MachineAlarm.ErrorMassage;
                OnPropertyChanged("ErrorMassage");
            }
        }

        public string ImportantMassage
        {
            get
            {
                return _ImportantMassage;
            }
            set
            {
                // The assigned value is ignored, and the text is always rebuilt by joining every
                // value in ImportantAlarm with no separator. Callers therefore assign an empty
                // string just to trigger a refresh. Entries "X" and "Y" give "XY" in the order
                // ImportantAlarm enumerates them, and an empty collection gives an empty string.
                _ImportantMassage = string.Join("", this.ImportantAlarm.Values);
                // Runs after the join above so that ShowErrorMassage picks up the new important
                // text, then the change is announced.
                SystemClass.RealTimeValue_2412MS.MachineAlarm.ShowErrorMassage = _ImportantMassage + SystemClass.RealTimeValue_2412MS.MachineAlarm.ErrorMassage;
                OnPropertyChanged("ImportantMassage");
            }
        }
        /// <summary>
        /// Timeout state of station 1. The setter keeps the ImportantAlarm entry, the joined
        /// ImportantMassage and the Alarm_NO_1 pair flag in step with it.
        /// </summary>
        public bool MeteringTimeout_NO_1
        {
            get
            {
                return _MeteringTimeout_NO_1;
            }
            set
            {
                // Only a real change does any work. Repeating the same value adds no alarm, makes
                // no second AlarmMassage call and raises no notification. A bool field starts
                // false, so a first assignment of false does nothing.
                if (_MeteringTimeout_NO_1 != value)
                {
                    if (value)
                    {
                        // The key check keeps at most one entry per station key, however often the
                        // flag is raised.
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_1"))
                        {
                            // FindResource looks the text up in the WPF resources by key, so
                            // Application.Current must exist and the key must be defined,
                            // otherwise the call throws.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_1", Application.Current.FindResource("AA001").ToString());
                        }
                        // Assigning any string makes the shared object rebuild its important text
                        // from the collection, which now includes this station's entry, and
                        // refresh ShowErrorMassage.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Stations 1 and 2 report through ScaleIndex[0]. The count check skips
                        // AlarmMassage when no scale is listed, while the alarm entry and the
                        // weighing flag are still updated.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Passes this station's resource code, its scale entry, its display
                            // label and its number.
                            AlarmMassage(1,"AA001", MicroScale_2412PCMS.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        // Clearing removes only this station's entry, so other active alarms stay
                        // in the joined text.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_1");
                        }
                        // The rebuild after removal drops this station's text from
                        // ImportantMassage and ShowErrorMassage.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Station 2 writes the same flag, so the flag stays set while either
                    // station of the pair is in timeout.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_1 = value || _MeteringTimeout_NO_2;
                    // The field is stored after the pair flag is computed. The flag uses value for
                    // this station, so storing earlier would not change the result.
                    _MeteringTimeout_NO_1 = value;
                    // Raised after the shared state and field are updated, so handlers reading
                    // MeteringTimeout_NO_1 see the new value.
                    OnPropertyChanged("MeteringTimeout_NO_1");
                }
            }
        }
        /// <summary>
        /// Timeout state of station 2. It mirrors station 1 with its own key and resource code and
        /// shares ScaleIndex[0] and Alarm_NO_1 with it.
        /// </summary>
        public bool MeteringTimeout_NO_2
        {
            get
            {
                return _MeteringTimeout_NO_2;
            }
            set
            {
                // Same change guard as station 1, so repeated equal values leave the shared alarm
                // state untouched.
                if (_MeteringTimeout_NO_2 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_2", Application.Current.FindResource("AA002").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // The label "NO.02" and number 2 identify this station, while the
                            // scale entry is the same one station 1 uses.
                            AlarmMassage(1,"AA002", MicroScale_2412PCMS.ScaleIndex[0], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_2");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Example: station 1 in timeout and station 2 cleared gives true || false, so
                    // Alarm_NO_1 stays true. It drops only when both stations are false.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_1 = value || _MeteringTimeout_NO_1;
                    _MeteringTimeout_NO_2 = value;
                    OnPropertyChanged("MeteringTimeout_NO_2");
                }
            }
        }

        /// <summary>
        /// Timeout state of station 3. Stations 3 and 4 share ScaleIndex[1] and the Alarm_NO_2
        /// flag.
        /// </summary>
        public bool MeteringTimeout_NO_3
        {
            get
            {
                return _MeteringTimeout_NO_3;
            }
            set
            {
                if (_MeteringTimeout_NO_3 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_3", Application.Current.FindResource("AA003").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 1 is read here, so at least two scales must be listed. With only
                        // one scale, AlarmMassage is skipped but the alarm text still appears.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(1,"AA003", MicroScale_2412PCMS.ScaleIndex[1], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_3");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Combines with station 4's stored state, so Alarm_NO_2 is true while either
                    // station 3 or station 4 is in timeout.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_2 = value || _MeteringTimeout_NO_4;
                    _MeteringTimeout_NO_3 = value;
                    OnPropertyChanged("MeteringTimeout_NO_3");
                }
            }
        }
        /// <summary>
        /// Timeout state of station 4, the partner of station 3 on ScaleIndex[1] and Alarm_NO_2.
        /// </summary>
        public bool MeteringTimeout_NO_4
        {
            get
            {
                return _MeteringTimeout_NO_4;
            }
            set
            {
                if (_MeteringTimeout_NO_4 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_4", Application.Current.FindResource("AA004").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Uses the same count check as station 3 because both read ScaleIndex[1].
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(1,"AA004", MicroScale_2412PCMS.ScaleIndex[1], "NO.04", 4);
                        }
                    }
                    else
                    {
                        // Removing the key here leaves station 3's entry, if any, in the
                        // collection.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_4");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Example: station 3 false and station 4 set true gives Alarm_NO_2 = true ||
                    // false = true.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_2 = value || _MeteringTimeout_NO_3;
                    _MeteringTimeout_NO_4 = value;
                    OnPropertyChanged("MeteringTimeout_NO_4");
                }
            }
        }

        /// <summary>
        /// Timeout state of station 5. Stations 5 and 6 share ScaleIndex[2] and Alarm_NO_3.
        /// </summary>
        public bool MeteringTimeout_NO_5
        {
            get
            {
                return _MeteringTimeout_NO_5;
            }
            set
            {
                if (_MeteringTimeout_NO_5 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_5", Application.Current.FindResource("AA005").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Requires three listed scales because index 2 is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(1,"AA005", MicroScale_2412PCMS.ScaleIndex[2], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_5");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Station 6's stored state keeps Alarm_NO_3 set after station 5 clears, if
                    // station 6 is still in timeout.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_3 = value || _MeteringTimeout_NO_6;
                    _MeteringTimeout_NO_5 = value;
                    OnPropertyChanged("MeteringTimeout_NO_5");
                }
            }
        }
        /// <summary>
        /// Timeout state of station 6, the partner of station 5.
        /// </summary>
        public bool MeteringTimeout_NO_6
        {
            get
            {
                return _MeteringTimeout_NO_6;
            }
            set
            {
                if (_MeteringTimeout_NO_6 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_6", Application.Current.FindResource("AA006").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Same three-scale requirement as station 5, since both use ScaleIndex[2].
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(1, "AA006", MicroScale_2412PCMS.ScaleIndex[2], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_6");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_3 becomes false only when this value and station 5's stored state
                    // are both false.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_3 = value || _MeteringTimeout_NO_5;
                    _MeteringTimeout_NO_6 = value;
                    OnPropertyChanged("MeteringTimeout_NO_6");
                }
            }
        }

        /// <summary>
        /// Timeout state of station 7. Stations 7 and 8 share ScaleIndex[3] and Alarm_NO_4.
        /// </summary>
        public bool MeteringTimeout_NO_7
        {
            get
            {
                return _MeteringTimeout_NO_7;
            }
            set
            {
                if (_MeteringTimeout_NO_7 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_7", Application.Current.FindResource("AA007").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // The scale index follows (station - 1) / 2 in integer division, so
                        // station 7 gives (7 - 1) / 2 = 3 and needs four listed scales.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(1, "AA007", MicroScale_2412PCMS.ScaleIndex[3], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_7");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Pairs with station 8's stored state to drive Alarm_NO_4.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_4 = value || _MeteringTimeout_NO_8;
                    _MeteringTimeout_NO_7 = value;
                    OnPropertyChanged("MeteringTimeout_NO_7");
                }
            }
        }
        /// <summary>
        /// Timeout state of station 8, the partner of station 7.
        /// </summary>
        public bool MeteringTimeout_NO_8
        {
            get
            {
                return _MeteringTimeout_NO_8;
            }
            set
            {
                if (_MeteringTimeout_NO_8 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_8", Application.Current.FindResource("AA008").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Station 8 gives (8 - 1) / 2 = 3 in integer division, the same scale
                        // entry as station 7.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(1, "AA008", MicroScale_2412PCMS.ScaleIndex[3], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_8");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_4 is true while either station 7 or station 8 is in timeout.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_4 = value || _MeteringTimeout_NO_7;
                    _MeteringTimeout_NO_8 = value;
                    OnPropertyChanged("MeteringTimeout_NO_8");
                }
            }
        }

        /// <summary>
        /// Timeout state of station 9. Stations 9 and 10 share ScaleIndex[4] and Alarm_NO_5.
        /// </summary>
        public bool MeteringTimeout_NO_9
        {
            get
            {
                return _MeteringTimeout_NO_9;
            }
            set
            {
                if (_MeteringTimeout_NO_9 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_9", Application.Current.FindResource("AA009").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Station 9 gives (9 - 1) / 2 = 4, so five scales must be listed before
                        // AlarmMassage is called.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(1, "AA009",MicroScale_2412PCMS.ScaleIndex[4], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_9");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Pairs with station 10's stored state to drive Alarm_NO_5.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_5 = value || _MeteringTimeout_NO_10;
                    _MeteringTimeout_NO_9 = value;
                    OnPropertyChanged("MeteringTimeout_NO_9");
                }
            }
        }
        /// <summary>
        /// Timeout state of station 10, the partner of station 9.
        /// </summary>
        public bool MeteringTimeout_NO_10
        {
            get
            {
                return _MeteringTimeout_NO_10;
            }
            set
            {
                if (_MeteringTimeout_NO_10 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_10", Application.Current.FindResource("AA010").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Station 10 also reads index 4, so the same five-scale requirement
                        // applies.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(1, "AA010", MicroScale_2412PCMS.ScaleIndex[4], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_10");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_5 stays true until both station 9 and station 10 are cleared.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_5 = value || _MeteringTimeout_NO_9;
                    _MeteringTimeout_NO_10 = value;
                    OnPropertyChanged("MeteringTimeout_NO_10");
                }
            }
        }
        /// <summary>
        /// Timeout state of station 11. Stations 11 and 12 share ScaleIndex[5] and Alarm_NO_6.
        /// </summary>
        public bool MeteringTimeout_NO_11
        {
            get
            {
                return _MeteringTimeout_NO_11;
            }
            set
            {
                if (_MeteringTimeout_NO_11 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_11", Application.Current.FindResource("AA011").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 5 needs six listed scales. With fewer, only the alarm text and the
                        // weighing flag change.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(1, "AA011", MicroScale_2412PCMS.ScaleIndex[5], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_11");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Pairs with station 12's stored state to drive Alarm_NO_6.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_6 = value || _MeteringTimeout_NO_12;
                    _MeteringTimeout_NO_11 = value;
                    OnPropertyChanged("MeteringTimeout_NO_11");
                }
            }
        }

        /// <summary>
        /// Timeout state of station 12, the partner of station 11.
        /// </summary>
        public bool MeteringTimeout_NO_12
        {
            get
            {
                return _MeteringTimeout_NO_12;
            }
            set
            {
                if (_MeteringTimeout_NO_12 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_12", Application.Current.FindResource("AA012").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Same six-scale requirement as station 11, since both read ScaleIndex[5].
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(1, "AA012", MicroScale_2412PCMS.ScaleIndex[5], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_12");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_6 is true while either station 11 or station 12 is in timeout.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_6 = value || _MeteringTimeout_NO_11;
                    _MeteringTimeout_NO_12 = value;
                    OnPropertyChanged("MeteringTimeout_NO_12");
                }
            }
        }
        /// <summary>
        /// Timeout state of station 13. Stations 13 and 14 share ScaleIndex[6] and Alarm_NO_7.
        /// </summary>
        public bool MeteringTimeout_NO_13
        {
            get
            {
                return _MeteringTimeout_NO_13;
            }
            set
            {
                if (_MeteringTimeout_NO_13 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_13"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_13", Application.Current.FindResource("AA013").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 6 needs seven listed scales before AlarmMassage is called.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(1, "AA013", MicroScale_2412PCMS.ScaleIndex[6], "NO.13", 13);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_13"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_13");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Pairs with station 14's stored state to drive Alarm_NO_7.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_7 = value || _MeteringTimeout_NO_14;
                    _MeteringTimeout_NO_13 = value;
                    OnPropertyChanged("MeteringTimeout_NO_13");
                }
            }
        }

        /// <summary>
        /// Timeout state of station 14, the partner of station 13.
        /// </summary>
        public bool MeteringTimeout_NO_14
        {
            get
            {
                return _MeteringTimeout_NO_14;
            }
            set
            {
                if (_MeteringTimeout_NO_14 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_14"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_14", Application.Current.FindResource("AA014").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Station 14 gives (14 - 1) / 2 = 6 in integer division, the same scale
                        // entry as station 13.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(1, "AA014", MicroScale_2412PCMS.ScaleIndex[6], "NO.14", 14);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_14"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_14");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_7 drops only when both station 13 and station 14 are false.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_7 = value || _MeteringTimeout_NO_13;
                    _MeteringTimeout_NO_14 = value;
                    OnPropertyChanged("MeteringTimeout_NO_14");
                }
            }
        }
        /// <summary>
        /// Timeout state of station 15, which reports through ScaleIndex[7] and Alarm_NO_8.
        /// </summary>
        public bool MeteringTimeout_NO_15
        {
            get
            {
                return _MeteringTimeout_NO_15;
            }
            set
            {
                if (_MeteringTimeout_NO_15 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_15"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_15", Application.Current.FindResource("AA015").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Station 15 gives (15 - 1) / 2 = 7, so eight scales must be listed for
                        // AlarmMassage to run.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(1, "AA015", MicroScale_2412PCMS.ScaleIndex[7], "NO.15", 15);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_15"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_15");
                        }
                        // After the rebuild, the joined text holds only the entries still in
                        // ImportantAlarm.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Station 16 shares Alarm_NO_8, so the flag stays set while either is in timeout.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_8 = value || _MeteringTimeout_NO_16;
                    _MeteringTimeout_NO_15 = value;
                    // Raised last, after the shared alarm collection, the joined text and the pair
                    // flag reflect the new value.
                    OnPropertyChanged("MeteringTimeout_NO_15");
                }
            }
        }
    }
}
