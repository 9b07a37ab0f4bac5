/*
 * Keeps the machine's alarm text and its per-channel alarm flags in step with sixteen numbered
 * metering timeout states. Each MeteringTimeout_NO_n setter acts only when the value changes.
 * Raising a timeout adds a keyed entry to the shared ImportantAlarm collection and, when enough
 * scales are listed, calls AlarmMassage; clearing it removes the entry. In both cases the setter
 * assigns "" to the shared ImportantMassage, whose setter rebuilds the text from ImportantAlarm
 * and writes ShowErrorMassage as that text followed by ErrorMassage. Numbers 2k-1 and 2k share
 * ScaleIndex[k-1] and the flag Alarm_NO_k, which stays set while either of the two is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AutoScale.Business.Common;
using Newtonsoft.Json.Linq;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
   public partial class AlarmNotify_2412 : INotifyPropertyChanged
    {

        /// <summary>
        /// Raised with the property's name after each setter below has stored its new value, so a
        /// handler that reads the property back sees the updated state.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter in this file passes its name explicitly, so the CallerMemberName default
        /// applies only to a call made without an argument. With no subscribers the event is null
        /// and nothing is raised.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Combined text for display. The ErrorMassage and ImportantMassage setters write it on the
        /// shared MachineAlarm object rather than composing it here. This setter raises a change on
        /// every assignment, even when the text is unchanged.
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
        /// Ordinary error text, which is placed after the important text in ShowErrorMassage.
        /// </summary>
        public string ErrorMassage
        {
            get { return _ErrorMassage; }
            set
            {
                _ErrorMassage = value;
                // The combined text takes this object's important text but reads ErrorMassage back
                // from the shared MachineAlarm. The value just stored therefore appears in it only
                // when this object is that shared instance. Example: important text "X" and error
                // text "Y" give "XY", with no separator.
                SystemClass.RealTimeValue_2412.MachineAlarm.ShowErrorMassage = _ImportantMassage + SystemClass.RealTimeValue_2412.MachineAlarm.ErrorMassage;
                OnPropertyChanged("ErrorMassage");
            }
        }
         
        /// <summary>
        /// Text of all raised important alarms, joined in the order in which the ImportantAlarm
        /// values enumerate.
        /// </summary>
        public string ImportantMassage
        {
            get { return _ImportantMassage; }
            set
            {
                // The assigned value is not used; the text is rebuilt from ImportantAlarm, so
                // assigning "" is how the timeout setters ask for a refresh. With entries "A" and
                // "B" the result is "AB"; with no entries it is the empty string.
                _ImportantMassage = string.Join("", ImportantAlarm.Values);
                // ShowErrorMassage is recomputed here so that it follows each add or remove made
                // on ImportantAlarm, with the important text placed before the error text.
                SystemClass.RealTimeValue_2412.MachineAlarm.ShowErrorMassage = _ImportantMassage + SystemClass.RealTimeValue_2412.MachineAlarm.ErrorMassage;
                OnPropertyChanged("ImportantMassage");
              
            }
        }

        /// <summary>
        /// This is the metering timeout for head 1. Raising it adds an important alarm entry,
        /// records it through AlarmMassage when a scale is listed, and sets the shared channel
        /// flag. Clearing it removes the entry and clears the flag unless head 2 is still in
        /// timeout.
        /// </summary>
        public bool MeteringTimeout_NO_1
        {
            get { return _MeteringTimeout_NO_1; }
            set
            {
                // Because of this guard, writing the same state again adds no entry, makes no
                // AlarmMassage call, writes no flag and raises no PropertyChanged.
                if (_MeteringTimeout_NO_1 != value)
                {
                   
                    if (value == true)
                    {
                        
                        // Checking the key first means that an entry left from an earlier raise is
                        // kept as it is and not added a second time.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_1"))
                        {
                            // The entry is keyed by the property name and holds the text of
                            // application resource AA001. Application.FindResource throws when the
                            // key is not defined; the setter then stops before the flag and the
                            // backing field are written.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_1", Application.Current.FindResource("AA001").ToString());
                        }
                        // Assigning "" only triggers the rebuild of ImportantMassage and
                        // ShowErrorMassage from ImportantAlarm; the empty string itself is
                        // discarded.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Heads 1 and 2 both report against ScaleIndex[0], so this call needs at
                        // least one listed scale. With none listed, the alarm still reaches the
                        // important text and the flag, but AlarmMassage is skipped.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // The arguments pair resource code AA001 with label "NO.01" and number
                            // 1. Heads 2 to 16 pass their own code, label and number in the same
                            // positions, and each passes 1 as the first argument.
                            AlarmMassage(1, "AA001", StationUI.MicroScale_2412.ScaleIndex[0], "NO.01", 1);
                        }

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_1"))
                        {
                            // Removing the key drops this head's text from the important alarm
                            // text once ImportantMassage is refreshed below. If the key is already
                            // absent, nothing is removed and the refresh still runs.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_1");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // The channel flag follows the head's new state. Heads 1 and 2 share
                    // Alarm_NO_1, which stays set while either head is still in timeout.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_1 = value || _MeteringTimeout_NO_2;
                    // The field is stored after the flag is written. The flag expression reads
                    // value directly and reads only the partner's field, so this order does not
                    // change its result.
                    _MeteringTimeout_NO_1 = value;
                    OnPropertyChanged("MeteringTimeout_NO_1");
                }
            }
        }
        /// <summary>
        /// Timeout for head 2, the partner of head 1. It uses resource AA002, reports against
        /// ScaleIndex[0] and shares Alarm_NO_1 with head 1.
        /// </summary>
        public bool MeteringTimeout_NO_2
        {
            get { return _MeteringTimeout_NO_2; }
            set
            {
                // Same change-only guard as head 1. A repeated true keeps one entry and makes one
                // AlarmMassage call per rising edge.
                if (_MeteringTimeout_NO_2 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_2"))
                        {
                            // AA002 supplies the entry text stored under this head's key; a
                            // missing resource throws before any state of this head changes.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_2", Application.Current.FindResource("AA002").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Same bound as head 1, because both heads map to the first listed scale;
                        // the test keeps the index read within the count.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(1, "AA002", StationUI.MicroScale_2412.ScaleIndex[0], "NO.02", 2);
                        }

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_2"))
                        {
                            // Clearing removes only this head's key, so head 1's entry, if
                            // present, stays in the important text.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_2");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }

                    // Here the field is stored before the flag, the reverse of head 1; either
                    // order gives the same flag value.
                    _MeteringTimeout_NO_2 = value;
                    // Example: head 1 true and head 2 false give Alarm_NO_1 true. Clearing head 1
                    // while head 2 is true keeps it true, and it clears only when both are false.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_1 = value || _MeteringTimeout_NO_1;

                    OnPropertyChanged("MeteringTimeout_NO_2");
                }
            }
        }

        /// <summary>
        /// Timeout for head 3, which starts the second pair: resource AA003, ScaleIndex[1] and flag
        /// Alarm_NO_2.
        /// </summary>
        public bool MeteringTimeout_NO_3
        {
            get { return _MeteringTimeout_NO_3; }
            set
            {
                if (_MeteringTimeout_NO_3 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_3", Application.Current.FindResource("AA003").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        
                        // Head n uses ScaleIndex[(n - 1) / 2] and needs Count() greater than that
                        // index. For head 3, (3 - 1) / 2 = 1, so at least two scales must be
                        // listed.
                        if ( StationUI.MicroScale_2412.ScaleIndex.Count()>1)
                        {
                            AlarmMassage(1, "AA003", StationUI.MicroScale_2412.ScaleIndex[1], "NO.03", 3);
                        }

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_3");

                        }

                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_2 belongs to heads 3 and 4. The flag is written whether or not
                    // AlarmMassage was called, so it does not depend on how many scales are
                    // listed.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_2 = value || _MeteringTimeout_NO_4;
                    _MeteringTimeout_NO_3 = value;
                    OnPropertyChanged("MeteringTimeout_NO_3");
                }
            }
        }
        /// <summary>
        /// Timeout for head 4, the partner of head 3 on ScaleIndex[1] and Alarm_NO_2.
        /// </summary>
        public bool MeteringTimeout_NO_4
        {
            get { return _MeteringTimeout_NO_4; }
            set
            {
                if (_MeteringTimeout_NO_4 != value)
                {

                    if (value == true)
                    {

                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_4", Application.Current.FindResource("AA004").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Same bound as head 3. With only one scale listed, a head 4 timeout
                        // reaches the important text and Alarm_NO_2 but not AlarmMassage.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(1, "AA004", StationUI.MicroScale_2412.ScaleIndex[1], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_4");

                        }

                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Clearing head 4 while head 3 is still raised leaves Alarm_NO_2 set, because
                    // false || true is true.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_2 = value || _MeteringTimeout_NO_3;
                    _MeteringTimeout_NO_4 = value;
                    OnPropertyChanged("MeteringTimeout_NO_4");
                }
            }
        }
        /// <summary>
        /// Timeout for head 5, which starts the third pair: resource AA005, ScaleIndex[2] and flag
        /// Alarm_NO_3.
        /// </summary>
        public bool MeteringTimeout_NO_5
        {
            get { return _MeteringTimeout_NO_5; }
            set
            {
                if (_MeteringTimeout_NO_5 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_5", Application.Current.FindResource("AA005").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // (5 - 1) / 2 = 2, so three listed scales are required before AlarmMassage
                        // is called.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() >2)
                        {
                            AlarmMassage(1, "AA005", StationUI.MicroScale_2412.ScaleIndex[2], "NO.05", 5);
                        }

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_5");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_3 follows heads 5 and 6 together and is set while either is raised.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_3 = value || _MeteringTimeout_NO_6;
                    _MeteringTimeout_NO_5 = value;
                    OnPropertyChanged("MeteringTimeout_NO_5");
                }
            }
        }
        /// <summary>
        /// Timeout for head 6, the partner of head 5.
        /// </summary>
        public bool MeteringTimeout_NO_6
        {
            get { return _MeteringTimeout_NO_6; }
            set
            {
                if (_MeteringTimeout_NO_6 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_6"))
                        {
                            // Resource keys follow the head number in three digits: head 6 uses
                            // AA006 and head 16 uses AA016.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_6", Application.Current.FindResource("AA006").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // (6 - 1) / 2 = 2, the same scale as head 5.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(1, "AA006", StationUI.MicroScale_2412.ScaleIndex[2], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_6");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Clearing head 6 clears Alarm_NO_3 only if head 5 is already false.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_3 = value || _MeteringTimeout_NO_5;
                    _MeteringTimeout_NO_6 = value;
                    OnPropertyChanged("MeteringTimeout_NO_6");
                }
            }
        }
        /// <summary>
        /// Timeout for head 7, which starts the fourth pair: resource AA007, ScaleIndex[3] and flag
        /// Alarm_NO_4.
        /// </summary>
        public bool MeteringTimeout_NO_7
        {
            get { return _MeteringTimeout_NO_7; }
            set
            {
                if (_MeteringTimeout_NO_7 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_7", Application.Current.FindResource("AA007").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // (7 - 1) / 2 = 3, so four listed scales are required.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(1, "AA007", StationUI.MicroScale_2412.ScaleIndex[3], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_7");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_4 combines heads 7 and 8.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_4 = value || _MeteringTimeout_NO_8;
                    _MeteringTimeout_NO_7= value;
                    OnPropertyChanged("MeteringTimeout_NO_7");
                }
            }
        }
        /// <summary>
        /// Timeout for head 8, the partner of head 7.
        /// </summary>
        public bool MeteringTimeout_NO_8
        {
            get { return _MeteringTimeout_NO_8; }
            set
            {
                if (_MeteringTimeout_NO_8 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_8", Application.Current.FindResource("AA008").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Same fourth scale as head 7; with three scales listed, only the text and
                        // the flag change.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() >3)
                        {
                            AlarmMassage(1, "AA008", StationUI.MicroScale_2412.ScaleIndex[3], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_8");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Raising head 8 sets Alarm_NO_4 whatever head 7's state is.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_4 = value || _MeteringTimeout_NO_7;
                    _MeteringTimeout_NO_8 = value;
                    OnPropertyChanged("MeteringTimeout_NO_8");
                }
            }
        }

        /// <summary>
        /// Timeout for head 9, which starts the fifth pair: resource AA009, ScaleIndex[4] and flag
        /// Alarm_NO_5.
        /// </summary>
        public bool MeteringTimeout_NO_9
        {
            get { return _MeteringTimeout_NO_9; }
            set
            {
                if (_MeteringTimeout_NO_9 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_9", Application.Current.FindResource("AA009").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // (9 - 1) / 2 = 4, so five listed scales are required.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(1, "AA009", StationUI.MicroScale_2412.ScaleIndex[4], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_9");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_5 combines heads 9 and 10.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_5 = value || _MeteringTimeout_NO_10;
                    _MeteringTimeout_NO_9 = value;
                    OnPropertyChanged("MeteringTimeout_NO_9");
                }
            }
        }
        /// <summary>
        /// Timeout for head 10, the partner of head 9.
        /// </summary>
        public bool MeteringTimeout_NO_10
        {
            get { return _MeteringTimeout_NO_10; }
            set
            {
                if (_MeteringTimeout_NO_10 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_10", Application.Current.FindResource("AA010").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 4)
                        {
                            // Labels are zero-padded to two digits, from "NO.01" to "NO.16", while
                            // the last argument is the plain head number.
                            AlarmMassage(1, "AA010", StationUI.MicroScale_2412.ScaleIndex[4], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_10");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Clearing head 10 clears Alarm_NO_5 only when head 9 is false.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_5 = value || _MeteringTimeout_NO_9;
                    _MeteringTimeout_NO_10 = value;
                    OnPropertyChanged("MeteringTimeout_NO_10");
                }
            }
        }
        /// <summary>
        /// Timeout for head 11, which starts the sixth pair: resource AA011, ScaleIndex[5] and flag
        /// Alarm_NO_6.
        /// </summary>
        public bool MeteringTimeout_NO_11
        {
            get { return _MeteringTimeout_NO_11; }
            set
            {
                if (_MeteringTimeout_NO_11 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_11", Application.Current.FindResource("AA011").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // (11 - 1) / 2 = 5, so six listed scales are required.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(1, "AA011", StationUI.MicroScale_2412.ScaleIndex[5], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_11");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_6 combines heads 11 and 12.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_6 = value || _MeteringTimeout_NO_12;
                    _MeteringTimeout_NO_11 = value;
                    OnPropertyChanged("MeteringTimeout_NO_11");
                }
            }
        }
        /// <summary>
        /// Timeout for head 12, the partner of head 11.
        /// </summary>
        public bool MeteringTimeout_NO_12
        {
            get { return _MeteringTimeout_NO_12; }
            set
            {
                if (_MeteringTimeout_NO_12 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_12", Application.Current.FindResource("AA012").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Same sixth scale as head 11.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(1, "AA012", StationUI.MicroScale_2412.ScaleIndex[5], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_12");

                        }

                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Raising head 12 sets Alarm_NO_6 whatever head 11's state is.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_6 = value || _MeteringTimeout_NO_11;
                    _MeteringTimeout_NO_12 = value;
                    OnPropertyChanged("MeteringTimeout_NO_12");
                }
            }
        }
        /// <summary>
        /// Timeout for head 13, which starts the seventh pair: resource AA013, ScaleIndex[6] and
        /// flag Alarm_NO_7.
        /// </summary>
        public bool MeteringTimeout_NO_13
        {
            get { return _MeteringTimeout_NO_13; }
            set
            {
                if (_MeteringTimeout_NO_13 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_13"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_13", Application.Current.FindResource("AA013").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // (13 - 1) / 2 = 6, so seven listed scales are required.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(1, "AA013", StationUI.MicroScale_2412.ScaleIndex[6], "NO.13", 13);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_13"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_13");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_7 combines heads 13 and 14.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_7 = value || _MeteringTimeout_NO_14;
                    _MeteringTimeout_NO_13 = value;
                    OnPropertyChanged("MeteringTimeout_NO_13");
                }
            }
        }
        /// <summary>
        /// Timeout for head 14, the partner of head 13.
        /// </summary>
        public bool MeteringTimeout_NO_14
        {
            get { return _MeteringTimeout_NO_14; }
            set
            {
                if (_MeteringTimeout_NO_14 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_14"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_14", Application.Current.FindResource("AA014").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Same seventh scale as head 13.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(1, "AA014", StationUI.MicroScale_2412.ScaleIndex[6], "NO.14", 14);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_14"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_14");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Clearing head 14 clears Alarm_NO_7 only when head 13 is false.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_7 = value || _MeteringTimeout_NO_13;
                    _MeteringTimeout_NO_14 = value;
                    OnPropertyChanged("MeteringTimeout_NO_14");
                }
            }
        }
        /// <summary>
        /// Timeout for head 15, which starts the eighth and last pair: resource AA015,
        /// ScaleIndex[7] and flag Alarm_NO_8.
        /// </summary>
        public bool MeteringTimeout_NO_15
        {
            get { return _MeteringTimeout_NO_15; }
            set
            {
                if (_MeteringTimeout_NO_15 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_15"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_15", Application.Current.FindResource("AA015").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // (15 - 1) / 2 = 7, the highest scale index used here, so eight listed
                        // scales are required.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(1, "AA015", StationUI.MicroScale_2412.ScaleIndex[7], "NO.15", 15);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_15"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_15");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_8 combines heads 15 and 16, the last of the eight shared flags.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_8 = value || _MeteringTimeout_NO_16;
                    _MeteringTimeout_NO_15 = value;
                    OnPropertyChanged("MeteringTimeout_NO_15");
                }
            }
        }
        /// <summary>
        /// Timeout for head 16, the partner of head 15.
        /// </summary>
        public bool MeteringTimeout_NO_16
        {
            get { return _MeteringTimeout_NO_16; }
            set
            {
                if (_MeteringTimeout_NO_16 != value)
                {

                    if (value == true)
                    {
                        
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_16"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_16", Application.Current.FindResource("AA016").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Same eighth scale as head 15; with fewer than eight listed, AlarmMassage
                        // is skipped.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(1, "AA016", StationUI.MicroScale_2412.ScaleIndex[7], "NO.16", 16);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_16"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_16");

                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Raising head 16 sets Alarm_NO_8 whatever head 15's state is; clearing it
                    // keeps the flag set while head 15 is raised.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_8 = value || _MeteringTimeout_NO_15;

                    _MeteringTimeout_NO_16 = value;
                    // Raised last, after the entry, the text, the flag and the field have all been
                    // updated.
                    OnPropertyChanged("MeteringTimeout_NO_16");
                }
            }
        }
    }
}
