/*
 * Tracks lost-communication timeouts for up to nine scale positions and builds the error text
 * shown to the user, raising PropertyChanged so WPF bindings refresh. Each MeteringTimeout_NO_n
 * setter acts only on a real change of value. When a timeout is raised, the setter adds a
 * localized message under its own key to the shared MachineAlarm.ImportantAlarm map; when it
 * clears, the setter removes that key; either way it then assigns ImportantMassage to rebuild the
 * text. That rebuild joins the alarm messages and writes them, followed by the ErrorMassage text,
 * into ShowErrorMassage, and setting ErrorMassage recomposes the same way. Timeouts 2k-1 and 2k
 * form a pair that shares ScaleIndex[k-1] and the RealTimeWeighing flag Alarm_NO_k, and that flag
 * stays true while either timeout of the pair is raised.
 */
using AutoScale.Business.Common;
using AutoScale.Business.StationUI;
using AutoScale.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through OnPropertyChanged. ShowErrorMassage, ErrorMassage and ImportantMassage
        /// raise it on every assignment, while the timeout flags raise it only when their value
        /// actually changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes PropertyChanged with the given name so bound views reread that property, and the
        /// null check makes it do nothing when there are no subscribers. Callers pass the name as a
        /// string literal, so renaming a property requires changing the matching string as well.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Holds the combined display text: the important alarm text followed by the machine error
        /// text. The ErrorMassage and ImportantMassage setters write it on the shared MachineAlarm
        /// instance; the getter does not compute it.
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
                // Notifies even when the new text equals the old one, so every recomposition
                // refreshes the bound display.
                OnPropertyChanged("ShowErrorMassage");
            }
        }

        /// <summary>
        /// 机台错误提示
        /// </summary>
        public string ErrorMassage
        {
            set
            {
                _ErrorMassage = value;
                // Recomposes the shared ShowErrorMassage from this instance's important text and
                // the shared instance's ErrorMassage. When this object is that shared instance,
                // the value just stored is the one appended. For example, important text A and
                // error text B give AB, with no separator inserted.
                SystemClass.RealTimeValue.MachineAlarm.ShowErrorMassage = _ImportantMassage + SystemClass.RealTimeValue.MachineAlarm.ErrorMassage;
                OnPropertyChanged("ErrorMassage");
            }
            get { return _ErrorMassage; }
        }       

        /// <summary>
        /// 与秤没有通信提示
        /// </summary>
        public string ImportantMassage
        {
            // The assigned value is ignored. Callers assign an empty string only to trigger a
            // rebuild from ImportantAlarm, as each timeout setter does after it adds or removes
            // its key.
            set
            {
                // string.Join with an empty separator concatenates every alarm message back to
                // back. With no entries the result is empty, and ShowErrorMassage then holds only
                // the error text.
                _ImportantMassage = string.Join("", ImportantAlarm.Values);
                // Writes to the shared MachineAlarm, so the display updates even when this setter
                // runs on a different instance. The important text always comes before the error
                // text.
                SystemClass.RealTimeValue.MachineAlarm.ShowErrorMassage = _ImportantMassage + SystemClass.RealTimeValue.MachineAlarm.ErrorMassage;
                OnPropertyChanged("ImportantMassage");
            }
            get { return _ImportantMassage; }
        }

        #region 与秤通讯超时
        /// <summary>
        /// Timeout flag for the first scale position. Timeout n uses ScaleIndex[(n-1)/2], resource
        /// AA0nn, label NO.nn and RealTimeWeighing.Alarm_NO_((n+1)/2). For n = 1 that gives
        /// ScaleIndex[0] and Alarm_NO_1.
        /// </summary>
        public bool MeteringTimeout_NO_1
        {
            get { return _MeteringTimeout_NO_1; }
            set
            {
                // Only a real change does any work. A caller that writes the same value repeatedly
                // therefore adds no duplicate entry, calls AlarmMassage once per raise and raises
                // no extra notifications.
                if (_MeteringTimeout_NO_1 != value)
                {
                    if (value)
                    {
                        // The key check keeps one entry per timeout in the shared map, even if
                        // this key is already present when the flag goes true.
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_1"))
                        {
                            // FindResource throws when the key is missing from the application
                            // resources, so AA001 must be defined and Application.Current must be
                            // available. The map stores the resource's ToString() text.
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_1", Application.Current.FindResource("AA001").ToString());
                        }
                        // Rebuilds the joined alarm text and ShowErrorMassage. This must come
                        // after the Add, or the new message would not appear until some later
                        // rebuild.
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Skips AlarmMassage when ScaleIndex is empty instead of indexing out of
                        // range. The message text is still added and shown in that case.
                        if (MicroScale.ScaleIndex.Count() > 0)
                        {
                            // Passes the resource key, the scale entry for this pair, the display
                            // label NO.01 and the timeout number 1. The leading argument is 1 for
                            // every timeout.
                            AlarmMassage(1, "AA001", MicroScale.ScaleIndex[0], "NO.01",1);
                        }
                    }
                    else
                    {
                        // Removes only this timeout's key, so messages of other timeouts that are
                        // still raised stay in the text.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_1"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_1");
                        }
                        // Rebuilds after the removal so ShowErrorMassage no longer contains this
                        // message.
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Each RealTimeWeighing flag is shared by a pair of timeouts, here 1 and 2.
                    // Clearing timeout 1 keeps the flag set while timeout 2 is still raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_1 = value || _MeteringTimeout_NO_2;
                    // The field is stored after the shared flag is computed. That computation
                    // reads the partner's field and never this one, so the order does not change
                    // the result.
                    _MeteringTimeout_NO_1 = value;
                    OnPropertyChanged("MeteringTimeout_NO_1");
                }
            }
        }

        /// <summary>
        /// Second timeout of the first pair. It uses the same ScaleIndex[0] entry as timeout 1,
        /// with resource AA002 and label NO.02: (2-1)/2 = 0 and (2+1)/2 = 1.
        /// </summary>
        public bool MeteringTimeout_NO_2
        {
            get { return _MeteringTimeout_NO_2; }
            set
            {
                // Unchanged writes are ignored, so the alarm entry and the AlarmMassage call
                // happen once per rising edge.
                if (_MeteringTimeout_NO_2 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_2"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_2", Application.Current.FindResource("AA002").ToString());
                        }
                        // Rebuilds the display text after the new AA002 message is added.
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        if (MicroScale.ScaleIndex.Count() > 0)
                        {
                            // Reports against the same scale entry as timeout 1; only the resource
                            // key, label and number differ.
                            AlarmMassage(1, "AA002", MicroScale.ScaleIndex[0], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_2"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_2");
                        }
                        // Rebuilds so the AA002 text disappears while any other raised messages
                        // remain.
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // This flag is shared with timeout 1 and stays set while either timeout is
                    // raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_1 = value || _MeteringTimeout_NO_1;
                    _MeteringTimeout_NO_2 = value;
                    OnPropertyChanged("MeteringTimeout_NO_2");
                }
            }
        }

        /// <summary>
        /// (3-1)/2 = 1 and (3+1)/2 = 2, so this timeout uses ScaleIndex[1] and shares Alarm_NO_2
        /// with timeout 4. Its resource is AA003 and its label is NO.03.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_3"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_3", Application.Current.FindResource("AA003").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Count() > 1 guarantees that index 1 exists. With a single ScaleIndex
                        // entry the AlarmMassage call is skipped, but the message is still
                        // displayed.
                        if (MicroScale.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(1, "AA003", MicroScale.ScaleIndex[1], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_3"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_3");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_2 is true while timeout 3 or timeout 4 is raised. Raising 3, then
                    // raising 4, then clearing 3 leaves it true, because _MeteringTimeout_NO_4 is
                    // still true.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_2 = value || _MeteringTimeout_NO_4;
                    _MeteringTimeout_NO_3 = value;
                    OnPropertyChanged("MeteringTimeout_NO_3");
                }
            }
        }

        /// <summary>
        /// Partner of timeout 3. It uses ScaleIndex[1], resource AA004 and label NO.04, and shares
        /// Alarm_NO_2.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_4"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_4", Application.Current.FindResource("AA004").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Uses the same guard as timeout 3, because both timeouts index entry 1.
                        if (MicroScale.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(1, "AA004", MicroScale.ScaleIndex[1], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_4"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_4");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Clearing timeout 4 while timeout 3 is raised keeps Alarm_NO_2 true. The flag
                    // turns false only when the last raised timeout of the pair clears.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_2 = value || _MeteringTimeout_NO_3;
                    _MeteringTimeout_NO_4 = value;
                    OnPropertyChanged("MeteringTimeout_NO_4");
                }
            }
        }

        /// <summary>
        /// Third pair: (5-1)/2 = 2 and (5+1)/2 = 3. This timeout uses ScaleIndex[2], resource AA005
        /// and label NO.05, and shares Alarm_NO_3 with timeout 6.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_5"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_5", Application.Current.FindResource("AA005").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // AlarmMassage needs at least three ScaleIndex entries here; with fewer,
                        // only the display text changes.
                        if (MicroScale.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(1, "AA005", MicroScale.ScaleIndex[2], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_5"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_5");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // True while timeout 5 or timeout 6 is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_3 = value || _MeteringTimeout_NO_6;
                    _MeteringTimeout_NO_5 = value;
                    OnPropertyChanged("MeteringTimeout_NO_5");
                }
            }
        }

        /// <summary>
        /// Partner of timeout 5. It uses ScaleIndex[2], resource AA006 and label NO.06.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_6"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_6", Application.Current.FindResource("AA006").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        if (MicroScale.ScaleIndex.Count() > 2)
                        {
                            // Sends the same scale entry as timeout 5, with number 6.
                            AlarmMassage(1, "AA006", MicroScale.ScaleIndex[2], "NO.06",6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_6"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_6");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Reads timeout 5's field so clearing this timeout does not drop a flag that
                    // timeout 5 still holds.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_3 = value || _MeteringTimeout_NO_5;
                    _MeteringTimeout_NO_6 = value;
                    OnPropertyChanged("MeteringTimeout_NO_6");
                }
            }
        }

        /// <summary>
        /// Fourth pair: (7-1)/2 = 3 and (7+1)/2 = 4. This timeout uses ScaleIndex[3], resource
        /// AA007 and label NO.07, and shares Alarm_NO_4 with timeout 8.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_7"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_7", Application.Current.FindResource("AA007").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Requires four ScaleIndex entries before index 3 is read.
                        if (MicroScale.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(1, "AA007", MicroScale.ScaleIndex[3], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_7"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_7");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_4 is the OR of timeouts 7 and 8.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_4 = value || _MeteringTimeout_NO_8;
                    _MeteringTimeout_NO_7 = value;
                    OnPropertyChanged("MeteringTimeout_NO_7");
                }
            }
        }

        /// <summary>
        /// Partner of timeout 7. It uses ScaleIndex[3], resource AA008 and label NO.08.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_8"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_8", Application.Current.FindResource("AA008").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        if (MicroScale.ScaleIndex.Count() > 3)
                        {
                            // Same scale entry as timeout 7, reported with number 8.
                            AlarmMassage(1, "AA008", MicroScale.ScaleIndex[3], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_8"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_8");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Stays true while timeout 7 remains raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_4 = value || _MeteringTimeout_NO_7;
                    _MeteringTimeout_NO_8 = value;
                    OnPropertyChanged("MeteringTimeout_NO_8");
                }
            }
        }

        /// <summary>
        /// Fifth pair: (9-1)/2 = 4 and (9+1)/2 = 5. This timeout uses ScaleIndex[4], resource AA009
        /// and label NO.09, and shares Alarm_NO_5 with timeout 10.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_9"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_9", Application.Current.FindResource("AA009").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Requires five ScaleIndex entries before index 4 is read.
                        if (MicroScale.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(1, "AA009", MicroScale.ScaleIndex[4], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_9"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_9");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_5 is the OR of timeouts 9 and 10.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_5 = value || _MeteringTimeout_NO_10;
                    _MeteringTimeout_NO_9 = value;
                    OnPropertyChanged("MeteringTimeout_NO_9");
                }
            }
        }

        /// <summary>
        /// Partner of timeout 9. It uses ScaleIndex[4], resource AA010 and the two-digit label
        /// NO.10.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_10"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_10", Application.Current.FindResource("AA010").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        if (MicroScale.ScaleIndex.Count() > 4)
                        {
                            // Same scale entry as timeout 9, reported with number 10.
                            AlarmMassage(1, "AA010", MicroScale.ScaleIndex[4], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_10"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_10");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Stays true while timeout 9 remains raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_5 = value || _MeteringTimeout_NO_9;
                    _MeteringTimeout_NO_10 = value;
                    OnPropertyChanged("MeteringTimeout_NO_10");
                }
            }
        }

        /// <summary>
        /// Sixth pair: (11-1)/2 = 5 and (11+1)/2 = 6. This timeout uses ScaleIndex[5], resource
        /// AA011 and label NO.11, and shares Alarm_NO_6 with timeout 12.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_11"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_11", Application.Current.FindResource("AA011").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Requires six ScaleIndex entries before index 5 is read.
                        if (MicroScale.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(1, "AA011", MicroScale.ScaleIndex[5], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_11"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_11");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_6 is the OR of timeouts 11 and 12.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_6 = value || _MeteringTimeout_NO_12;
                    _MeteringTimeout_NO_11 = value;
                    OnPropertyChanged("MeteringTimeout_NO_11");
                }
            }
        }

        /// <summary>
        /// Partner of timeout 11. It uses ScaleIndex[5], resource AA012 and label NO.12.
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_12"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_12", Application.Current.FindResource("AA012").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        if (MicroScale.ScaleIndex.Count() > 5)
                        {
                            // Same scale entry as timeout 11, reported with number 12.
                            AlarmMassage(1, "AA012", MicroScale.ScaleIndex[5], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_12"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_12");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Stays true while timeout 11 remains raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_6 = value || _MeteringTimeout_NO_11;
                    _MeteringTimeout_NO_12 = value;
                    OnPropertyChanged("MeteringTimeout_NO_12");
                }
            }
        }

        /// <summary>
        /// Seventh pair: (13-1)/2 = 6 and (13+1)/2 = 7. This timeout uses ScaleIndex[6], resource
        /// AA013 and label NO.13, and shares Alarm_NO_7 with timeout 14.
        /// </summary>
        public bool MeteringTimeout_NO_13
        {
            get { return _MeteringTimeout_NO_13; }
            set
            {
                if (_MeteringTimeout_NO_13 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_13"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_13", Application.Current.FindResource("AA013").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Requires seven ScaleIndex entries before index 6 is read.
                        if (MicroScale.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(1, "AA013", MicroScale.ScaleIndex[6], "NO.13", 13);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_13"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_13");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_7 is the OR of timeouts 13 and 14.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_7 = value || _MeteringTimeout_NO_14;
                    _MeteringTimeout_NO_13 = value;
                    OnPropertyChanged("MeteringTimeout_NO_13");
                }
            }
        }

        /// <summary>
        /// Partner of timeout 13. It uses ScaleIndex[6], resource AA014 and label NO.14.
        /// </summary>
        public bool MeteringTimeout_NO_14
        {
            get { return _MeteringTimeout_NO_14; }
            set
            {
                if (_MeteringTimeout_NO_14 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_14"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_14", Application.Current.FindResource("AA014").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        if (MicroScale.ScaleIndex.Count() > 6)
                        {
                            // Same scale entry as timeout 13, reported with number 14.
                            AlarmMassage(1, "AA014", MicroScale.ScaleIndex[6], "NO.14", 14);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_14"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_14");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Stays true while timeout 13 remains raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_7 = value || _MeteringTimeout_NO_13;
                    _MeteringTimeout_NO_14 = value;
                    OnPropertyChanged("MeteringTimeout_NO_14");
                }
            }
        }

        /// <summary>
        /// Eighth pair: (15-1)/2 = 7 and (15+1)/2 = 8. This timeout uses ScaleIndex[7], resource
        /// AA015 and label NO.15, and shares Alarm_NO_8 with timeout 16.
        /// </summary>
        public bool MeteringTimeout_NO_15
        {
            get { return _MeteringTimeout_NO_15; }
            set
            {
                if (_MeteringTimeout_NO_15 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_15"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_15", Application.Current.FindResource("AA015").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Requires eight ScaleIndex entries before index 7 is read.
                        if (MicroScale.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(1, "AA015", MicroScale.ScaleIndex[7], "NO.15", 15);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_15"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_15");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_8 is the OR of timeouts 15 and 16.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_8 = value || _MeteringTimeout_NO_16;
                    _MeteringTimeout_NO_15 = value;
                    OnPropertyChanged("MeteringTimeout_NO_15");
                }
            }
        }

        /// <summary>
        /// Partner of timeout 15. It uses ScaleIndex[7], resource AA016 and label NO.16.
        /// </summary>
        public bool MeteringTimeout_NO_16
        {
            get { return _MeteringTimeout_NO_16; }
            set
            {
                if (_MeteringTimeout_NO_16 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_16"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_16", Application.Current.FindResource("AA016").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        if (MicroScale.ScaleIndex.Count() > 7)
                        {
                            // Same scale entry as timeout 15, reported with number 16.
                            AlarmMassage(1, "AA016", MicroScale.ScaleIndex[7], "NO.16", 16);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_16"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_16");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Stays true while timeout 15 remains raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_8 = value || _MeteringTimeout_NO_15;
                    _MeteringTimeout_NO_16 = value;
                    OnPropertyChanged("MeteringTimeout_NO_16");
                }
            }
        }

        /// <summary>
        /// This follows the same pattern. It uses entry 8 of ScaleIndex and resource AA017, and
        /// shares Alarm_NO_9 with timeout 18.
        /// </summary>
        public bool MeteringTimeout_NO_17
        {
            get { return _MeteringTimeout_NO_17; }
            set
            {
                // As with the other flags, a repeated write of the same value changes nothing and
                // sends no notification.
                if (_MeteringTimeout_NO_17 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_17"))
                        {
                            // The AA017 resource must exist, or FindResource throws before the
                            // flag is stored.
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_17", Application.Current.FindResource("AA017").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Requires nine ScaleIndex entries before index 8 is read; with fewer,
                        // only the display text changes.
                        if (MicroScale.ScaleIndex.Count() > 8)
                        {
                            // Reports label NO.17 and number 17 against entry 8, using the same
                            // leading argument 1 as every other timeout.
                            AlarmMassage(1, "AA017", MicroScale.ScaleIndex[8], "NO.17", 17);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_17"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_17");
                        }
                        // Rebuilds the joined text so the AA017 message disappears from
                        // ShowErrorMassage.
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with timeout 18; the flag stays set while either is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_9 = value || _MeteringTimeout_NO_18;
                    // Stored only after the shared flag and the alarm map are updated, so a getter
                    // read from a PropertyChanged handler sees the new value.
                    _MeteringTimeout_NO_17 = value;
                    // Bound views refresh only on an actual change, which the check at the top of
                    // the setter guarantees.
                    OnPropertyChanged("MeteringTimeout_NO_17");
                }
            }
        }

        #endregion
    }
}
