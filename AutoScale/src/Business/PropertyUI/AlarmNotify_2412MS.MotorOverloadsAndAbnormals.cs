/*
 * Turns motor-overload and scale-body fault bits into shared alarm state for the 2412MS machine.
 * Each bool property's setter acts only when its value changes. On a rise it lists a localized
 * message under the property's own name in ImportantAlarm, empties ImportantMassage, and calls
 * AlarmMassage with the alarm code and the matching ScaleIndex entry if ScaleIndex is long enough.
 * On a fall it removes that entry and empties ImportantMassage. Either way it then copies the
 * value into RealTimeWeighing's Alarm_NO_x flag, stores the backing field and raises
 * PropertyChanged, all through the objects reached from Common.SystemClass.RealTimeValue_2412MS.
 */
using System.ComponentModel;
using System.Linq;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {
        /// <summary>
        /// 1#机组电机1过载
        /// </summary>
        public bool MotorOverload_NO_3
        {
            // Returns only the value the setter last stored, and reading it changes no shared
            // alarm state; ImportantAlarm and Alarm_NO_3 are written only by the setter.
            get { return _MotorOverload_NO_3; }
            set
            {
                // Only a real change does any work, so writing the same bit every cycle does not
                // re-list the alarm, call AlarmMassage again or raise PropertyChanged. For
                // example, the writes true, true, false run the rise branch once and the fall
                // branch once.
                if (_MotorOverload_NO_3 != value)
                {
                    // Rise branch. It lists the alarm and reports it through AlarmMassage. The
                    // fall branch below removes only the listing, since AlarmMassage is called on
                    // rises alone.
                    if (value)
                    {
                        // The entry is keyed by this property's name, so each source has one slot.
                        // Add is reached only when no entry with that key exists, so an entry
                        // already present keeps its existing text.
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_3"))
                        {
                            // The stored text is application resource AC003 converted with
                            // ToString. WPF's FindResource throws when no resource has the key, so
                            // every code used in this file must be defined in the application's
                            // resources.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_3", System.Windows.Application.Current.FindResource("AC003").ToString());
                        }

                        // ImportantMassage is emptied on the rise and on the fall, in both cases
                        // after ImportantAlarm has been updated.
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex position 2 is read, so the guard needs Count() of at least 3.
                        // With fewer entries the alarm is still listed and copied to Alarm_NO_3,
                        // but AlarmMassage is skipped.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            // The arguments are 4, which every motor-overload setter passes;
                            // AC003, the same resource key as the listing; the third ScaleIndex
                            // entry; the label NO.03; and the number 3, which matches the property
                            // suffix.
                            AlarmMassage(4, "AC003", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[2], "NO.03",3);
                        }
                    }
                    else
                    {
                        // Fall branch. The entry is removed only if present, so clearing a bit
                        // that was never listed leaves ImportantAlarm unchanged.
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_3"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_3");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Abnormal_NO_3 writes this same Alarm_NO_3 flag, so whichever of the two
                    // setters ran last decides its value.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_3 = value;
                    // The field is stored after the shared state is written, so the change check
                    // compares against the value from the previous completed set.
                    _MotorOverload_NO_3 = value;
                    // Raised last, so a binding that rereads the getter also finds ImportantAlarm
                    // and Alarm_NO_3 already updated.
                    OnPropertyChanged("MotorOverload_NO_3");
                }
            }
        }

        /// <summary>
        /// 1#机组电机2过载
        /// </summary>
        public bool MotorOverload_NO_4
        {
            get { return _MotorOverload_NO_4; }
            set
            {
                // Same change-only pattern as MotorOverload_NO_3, with key MotorOverload_NO_4,
                // resource AC004 and ScaleIndex position 3.
                if (_MotorOverload_NO_4 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_4"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_4", System.Windows.Application.Current.FindResource("AC004").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Position 3 is read, so four entries are needed. With Count() of 3 the
                        // alarm is listed and copied to Alarm_NO_4, but AlarmMassage is not
                        // called.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            // The label and trailing number follow the property suffix: NO.04 and
                            // 4. The first argument stays 4, the value shared by all
                            // motor-overload setters here.
                            AlarmMassage(4, "AC004", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[3], "NO.04",4);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_4"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_4");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Abnormal_NO_4 also writes Alarm_NO_4, so a later change of either property
                    // overwrites the other's value.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_4 = value;
                    _MotorOverload_NO_4 = value;
                    // Raised only after the field holds the new value; nothing is raised when the
                    // bit did not change.
                    OnPropertyChanged("MotorOverload_NO_4");
                }
            }
        }

        /// <summary>
        /// 1#机组电机3过载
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
                        // Key MotorOverload_NO_5 is listed at most once per rise. Removal on the
                        // fall frees the slot, so the next rise lists it again.
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_5"))
                        {
                            // Resource AC005 supplies the listed text, and the same code is passed
                            // to AlarmMassage below.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_5", System.Windows.Application.Current.FindResource("AC005").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Worked case: with Count() of 5, the check 5 > 4 passes and ScaleIndex[4]
                        // is sent with label NO.05 and number 5. With Count() of 4 nothing is
                        // sent.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(4, "AC005", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[4], "NO.05",5);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_5"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_5");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Shared with Abnormal_NO_5, whose setter writes Alarm_NO_5 as well.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_5 = value;
                    _MotorOverload_NO_5 = value;
                    OnPropertyChanged("MotorOverload_NO_5");
                }
            }
        }

        /// <summary>
        /// 2#机组电机1过载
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_6"))
                        {
                            // Resource AC006 is looked up on each rise, so the listed text follows
                            // whatever that resource holds at that moment.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_6", System.Windows.Application.Current.FindResource("AC006").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Needs six ScaleIndex entries, because position 5 is read.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            // Motor overload 6 passes ScaleIndex[5], the same entry that
                            // Abnormal_NO_6 passes with its own code AE006 and first argument 5.
                            AlarmMassage(4, "AC006", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[5], "NO.06",6);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_6"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_6");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Abnormal_NO_6 writes this same Alarm_NO_6 flag; the value from the most
                    // recent change of either property is the one kept.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_6 = value;
                    _MotorOverload_NO_6 = value;
                    OnPropertyChanged("MotorOverload_NO_6");
                }
            }
        }

        /// <summary>
        /// 2#机组电机2过载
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_7"))
                        {
                            // Listed under MotorOverload_NO_7 with the text of resource AC007.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_7", System.Windows.Application.Current.FindResource("AC007").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 6 is read, so seven entries are needed. Count() is re-evaluated
                        // on every rise, so a ScaleIndex that grows later lets a later rise reach
                        // AlarmMassage.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(4, "AC007", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[6], "NO.07",7);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_7"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_7");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Among the setters in this file, only this one writes Alarm_NO_7.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_7 = value;
                    _MotorOverload_NO_7 = value;
                    OnPropertyChanged("MotorOverload_NO_7");
                }
            }
        }

        /// <summary>
        /// 2#机组电机3过载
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_8"))
                        {
                            // Listed under MotorOverload_NO_8 with resource AC008; a missing
                            // resource key throws before the listing happens.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_8", System.Windows.Application.Current.FindResource("AC008").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 7 is read, so eight entries are needed. With exactly seven
                        // entries, the check 7 > 7 fails and the call is skipped.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(4, "AC008", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[7], "NO.08",8);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_8"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_8");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Among the setters in this file, only this one writes Alarm_NO_8, so it
                    // follows this property exactly.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_8 = value;
                    _MotorOverload_NO_8 = value;
                    OnPropertyChanged("MotorOverload_NO_8");
                }
            }
        }

        /// <summary>
        /// 3#机组电机1过载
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_9"))
                        {
                            // Listed under MotorOverload_NO_9 with resource AC009.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_9", System.Windows.Application.Current.FindResource("AC009").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 8 is read, so nine entries are needed.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            // Sends AC009, ScaleIndex[8], label NO.09 and number 9; the label
                            // keeps a leading zero for single digits.
                            AlarmMassage(4, "AC009", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[8], "NO.09",9);
                        }


                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_9"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_9");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Among the setters in this file, only this one writes Alarm_NO_9.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_9 = value;
                    _MotorOverload_NO_9 = value;
                    OnPropertyChanged("MotorOverload_NO_9");
                }
            }
        }

        /// <summary>
        /// 3#机组电机2过载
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_10"))
                        {
                            // The resource code is zero-padded to three digits (AC010), while the
                            // key and label use the plain number 10.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_10", System.Windows.Application.Current.FindResource("AC010").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 9 is read, so ten entries are needed; for example, Count() of
                        // 10 passes the check 10 > 9.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(4, "AC010", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[9], "NO.10",10);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_10"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_10");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Among the setters in this file, only this one writes Alarm_NO_10.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_10 = value;
                    _MotorOverload_NO_10 = value;
                    OnPropertyChanged("MotorOverload_NO_10");
                }
            }
        }

        /// <summary>
        /// 3#机组电机3过载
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_11"))
                        {
                            // Listed under MotorOverload_NO_11 with resource AC011.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_11", System.Windows.Application.Current.FindResource("AC011").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 10 is read, so eleven entries are needed.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(4, "AC011", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[10], "NO.11",11);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_11"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_11");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Among the setters in this file, only this one writes Alarm_NO_11.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_11 = value;
                    _MotorOverload_NO_11 = value;
                    OnPropertyChanged("MotorOverload_NO_11");
                }
            }
        }

        /// <summary>
        /// 4#机组电机1过载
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_12"))
                        {
                            // Listed under MotorOverload_NO_12 with resource AC012, the highest
                            // motor code in this file.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_12", System.Windows.Application.Current.FindResource("AC012").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 11 is read, so twelve entries are needed; this is the longest
                        // ScaleIndex any setter here requires.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(4, "AC012", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[11], "NO.12",12);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_12"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_12");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Among the setters in this file, only this one writes Alarm_NO_12.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_12 = value;
                    _MotorOverload_NO_12 = value;
                    OnPropertyChanged("MotorOverload_NO_12");
                }
            }
        }


        /// <summary>
        /// 1#秤体异常
        /// </summary>
        public bool Abnormal_NO_1
        {
            get { return _Abnormal_NO_1; }
            set
            {
                // Scale-body faults follow the motor-overload pattern, but they use AE resource
                // codes and pass 5 as the first AlarmMassage argument.
                if (_Abnormal_NO_1 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_1"))
                        {
                            // Listed under Abnormal_NO_1 with the text of resource AE001.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_1", System.Windows.Application.Current.FindResource("AE001").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 0 is read, so any non-empty ScaleIndex is enough. With an empty
                        // ScaleIndex the fault is listed but not sent to AlarmMassage.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Sends 5, AE001, the first ScaleIndex entry, label NO.01 and number
                            // 1.
                            AlarmMassage(5, "AE001", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.01",1);
                        }
                    }
                    else
                    {
                        // The entry is removed only if present, and ImportantMassage is emptied
                        // after removal just as on a rise.
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_1"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_1");
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // MotorOverload_NO_1 also writes Alarm_NO_1. Clearing this fault leaves the flag
                    // set while MotorOverload_NO_1 is still active.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_1 = value || _MotorOverload_NO_1;
                    // The field is stored after the combined write. A later change of
                    // MotorOverload_NO_1 therefore sees this value, while this write used the
                    // overload field as it stood at the time.
                    _Abnormal_NO_1 = value;
                    OnPropertyChanged("Abnormal_NO_1");
                }
            }
        }

        /// <summary>
        /// 2#秤体异常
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_2"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_2", System.Windows.Application.Current.FindResource("AE002").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 1 is read, so at least two ScaleIndex entries are needed.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            // Sends AE002 with the second ScaleIndex entry, label NO.02 and number
                            // 2.
                            AlarmMassage(5, "AE002", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[1], "NO.02",2);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_2"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_2");
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Copied directly, without the OR used for Abnormal_NO_1.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_2 = value;
                    _Abnormal_NO_2 = value;
                    OnPropertyChanged("Abnormal_NO_2");
                }
            }
        }

        /// <summary>
        /// 3#秤体异常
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_3"))
                        {
                            // Listed under Abnormal_NO_3 with resource AE003. This key is separate
                            // from MotorOverload_NO_3, so both entries can be listed at once.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_3", System.Windows.Application.Current.FindResource("AE003").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // This is the same guard and the same ScaleIndex[2] entry as
                        // MotorOverload_NO_3, but the code passed is AE003 and the first argument
                        // is 5.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(5, "AE003", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[2], "NO.03",3);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_3"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_3");
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Direct copy. For example, with MotorOverload_NO_3 set true, setting this
                    // property true and then false leaves Alarm_NO_3 false.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_3 = value;
                    _Abnormal_NO_3 = value;
                    OnPropertyChanged("Abnormal_NO_3");
                }
            }
        }

        /// <summary>
        /// 4#秤体异常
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
                        // Listed under Abnormal_NO_4 with resource AE004.
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_4"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_4", System.Windows.Application.Current.FindResource("AE004").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 3 is read, so four ScaleIndex entries are needed.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(5, "AE004", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[3], "NO.04",4);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_4"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_4");
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Shares Alarm_NO_4 with MotorOverload_NO_4; the later change of either
                    // property decides the flag.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_4 = value;
                    _Abnormal_NO_4 = value;
                    OnPropertyChanged("Abnormal_NO_4");
                }
            }
        }

        /// <summary>
        /// 5#秤体异常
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
                        // Listed under Abnormal_NO_5 with resource AE005.
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_5"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_5", System.Windows.Application.Current.FindResource("AE005").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Position 4 is read, so five entries are needed; ScaleIndex[4] is also
                        // the entry MotorOverload_NO_5 sends.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(5, "AE005", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[4], "NO.05",5);
                        }
                    }
                    else
                    {
                        // Of the setters in this file, only this fall branch also touches
                        // ErrorMassage.
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_5"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_5");
                        }

                        // When this flag clears, ErrorMassage turns null into an empty string
                        // and ImportantMassage is emptied as for every other flag.
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ErrorMassage = Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ErrorMassage ?? "";
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";


                    }

                    // Shares Alarm_NO_5 with MotorOverload_NO_5 and is copied directly.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_5 = value;
                    _Abnormal_NO_5 = value;
                    OnPropertyChanged("Abnormal_NO_5");
                }
            }
        }

        /// <summary>
        /// 6#秤体异常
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_6"))
                        {
                            // Listed under Abnormal_NO_6 with resource AE006, the highest
                            // scale-body fault code here.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_6", System.Windows.Application.Current.FindResource("AE006").ToString());
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Position 5 is read, so six ScaleIndex entries are needed.
                        if (Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(5, "AE006", Business.StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[5], "NO.06",6);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_6"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_6");
                        }

                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }

                    // Shares Alarm_NO_6 with MotorOverload_NO_6; the value from the most recent
                    // change of either property is kept.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_6 = value;
                    _Abnormal_NO_6 = value;
                    // Like every setter here, it raises PropertyChanged with the property's own
                    // name as a string literal, which must match the property name for bindings to
                    // refresh.
                    OnPropertyChanged("Abnormal_NO_6");
                }
            }
        }
    }
}
