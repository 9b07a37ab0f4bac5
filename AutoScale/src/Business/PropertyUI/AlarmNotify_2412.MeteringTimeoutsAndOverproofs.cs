/*
 * Keeps two groups of boolean alarm properties in step with shared machine alarm state: metering
 * timeouts NO.17 to NO.24 and metering overproofs NO.1 to NO.9. Each setter acts only when the
 * value changes. A rise adds an entry keyed by the property name to
 * SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm, with text from application
 * resources, and calls AlarmMassage when MicroScale_2412.ScaleIndex is long enough. A fall removes
 * that entry. Both directions clear ImportantMassage, recompute a RealTimeWeighing flag shared by
 * two neighbouring alarms, and then raise PropertyChanged. Alarms pair up by (n+1)/2 in integer
 * division: 3 and 4 both drive Alarm_NO_2, 17 and 18 both drive Alarm_NO_9, and each pair uses the
 * ScaleIndex entry one below its flag number.
 */
using AutoScale.Business.Common;
using AutoScale.Business.StationUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 所有报警参数结构体
    /// </summary>
    public partial class AlarmNotify_2412 : INotifyPropertyChanged
    {
        /// <summary>
        /// Timeout alarm NO.17 uses resource key AA017 and label NO.17, and shares ScaleIndex[8]
        /// and the Alarm_NO_9 flag with NO.18.
        /// </summary>
        public bool MeteringTimeout_NO_17
        {
            get { return _MeteringTimeout_NO_17; }
            set
            {
                // Writing the value the property already holds does nothing. So AlarmMassage runs
                // only on a false-to-true transition, and PropertyChanged fires only on real
                // changes.
                if (_MeteringTimeout_NO_17 != value)
                {
                    if (value)
                    {
                        // The key is the property name, so each active alarm has one entry in
                        // ImportantAlarm. The ContainsKey check keeps this setter from adding a
                        // key that is already present.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_17"))
                        {
                            // The stored text is looked up in application resources under AA017.
                            // WPF FindResource throws when no resource has that key, which would
                            // end the setter before the backing field or flag changes.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_17", Application.Current.FindResource("AA017").ToString());
                        }
                        // ImportantMassage is reset to an empty string on every transition, here
                        // and again in the clearing branch below.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // NO.17 and NO.18 both read element 8. The Count() > 8 guard therefore
                        // needs at least nine entries; with fewer, AlarmMassage is skipped instead
                        // of indexing past the end, but the ImportantAlarm entry is still added.
                        if (MicroScale_2412.ScaleIndex.Count() > 8)
                        {
                            // This runs before _MeteringTimeout_NO_17 is stored, so anything
                            // AlarmMassage reads through this getter still sees false. Every
                            // timeout setter passes 1 as the first argument, and the overproof
                            // setters pass 2.
                            AlarmMassage(1, "AA017", MicroScale_2412.ScaleIndex[8], "NO.17", 17);
                        }
                    }
                    else
                    {
                        // Clearing removes the entry added on the rise. AlarmMassage is not called
                        // on this path, so only rises produce that call.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_17"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_17");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_9 is shared by NO.17 and NO.18. The flag number is (alarm number -
                    // 16 + 1) / 2 for timeouts, so 17 and 18 give 9, and 23 and 24 give 12. The
                    // flag stays true while either alarm of the pair is still active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_9 = value || _MeteringTimeout_NO_18;
                    // The backing field is written after the shared flag. The flag expression
                    // reads value rather than this field, so the order does not change the flag's
                    // result.
                    _MeteringTimeout_NO_17 = value;
                    // This is raised last, after ImportantAlarm and Alarm_NO_9 have been updated,
                    // so listeners see the dictionary and flag already matching the new value.
                    OnPropertyChanged("MeteringTimeout_NO_17");
                }
            }
        }

        /// <summary>
        /// This is the partner of NO.17: it uses the same ScaleIndex[8] guard and the same
        /// Alarm_NO_9 flag, with resource key AA018 and label NO.18.
        /// </summary>
        public bool MeteringTimeout_NO_18
        {
            get { return _MeteringTimeout_NO_18; }
            set
            {
                if (_MeteringTimeout_NO_18 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_18"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_18", Application.Current.FindResource("AA018").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This guard is the same as for NO.17, because both alarms of a pair read
                        // the same ScaleIndex element.
                        if (MicroScale_2412.ScaleIndex.Count() > 8)
                        {
                            // The alarm number 18 is passed both as the label text NO.18 and as
                            // the plain integer last argument.
                            AlarmMassage(1, "AA018", MicroScale_2412.ScaleIndex[8], "NO.18", 18);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_18"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_18");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_9 stays true while NO.17 or NO.18 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_9 = value || _MeteringTimeout_NO_17;
                    // NO.17's setter reads this field when it recomputes Alarm_NO_9, so this
                    // stored value keeps the shared flag on after NO.17 alone clears.
                    _MeteringTimeout_NO_18 = value;
                    OnPropertyChanged("MeteringTimeout_NO_18");
                }
            }
        }

        /// <summary>
        /// Timeout NO.19 pairs with NO.20: (19+1)/2 = 10 selects Alarm_NO_10, and one less selects
        /// ScaleIndex[9].
        /// </summary>
        public bool MeteringTimeout_NO_19
        {
            get { return _MeteringTimeout_NO_19; }
            set
            {
                if (_MeteringTimeout_NO_19 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_19"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_19", Application.Current.FindResource("AA019").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs at least ten entries for element 9. With ten or fewer
                        // entries... more precisely, with nine or fewer the alarm is still listed
                        // but AlarmMassage is skipped.
                        if (MicroScale_2412.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(1, "AA019", MicroScale_2412.ScaleIndex[9], "NO.19", 19);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_19"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_19");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Worked case: with NO.20 already true and NO.19 now set to false, the
                    // expression is false || true, so Alarm_NO_10 stays true until NO.20 also
                    // clears.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_10 = value || _MeteringTimeout_NO_20;
                    _MeteringTimeout_NO_19 = value;
                    OnPropertyChanged("MeteringTimeout_NO_19");
                }
            }
        }

        /// <summary>
        /// This is the partner of NO.19: it uses resource key AA020 and shares ScaleIndex[9] and
        /// Alarm_NO_10.
        /// </summary>
        public bool MeteringTimeout_NO_20
        {
            get { return _MeteringTimeout_NO_20; }
            set
            {
                if (_MeteringTimeout_NO_20 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_20"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_20", Application.Current.FindResource("AA020").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The same ten-entry requirement applies as for NO.19, since both read
                        // element 9.
                        if (MicroScale_2412.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(1, "AA020", MicroScale_2412.ScaleIndex[9], "NO.20", 20);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_20"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_20");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_10 stays true while NO.19 or NO.20 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_10 = value || _MeteringTimeout_NO_19;
                    // The backing field is stored after the flag, as in most setters here. The
                    // partner setter reads this field the next time it changes.
                    _MeteringTimeout_NO_20 = value;
                    OnPropertyChanged("MeteringTimeout_NO_20");
                }
            }
        }

        /// <summary>
        /// Timeout NO.21 pairs with NO.22: (21+1)/2 = 11 gives Alarm_NO_11, and one less gives
        /// ScaleIndex[10].
        /// </summary>
        public bool MeteringTimeout_NO_21
        {
            get { return _MeteringTimeout_NO_21; }
            set
            {
                if (_MeteringTimeout_NO_21 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_21"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_21", Application.Current.FindResource("AA021").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs at least eleven entries. With ten or fewer, the alarm
                        // is still listed in ImportantAlarm but AlarmMassage is skipped.
                        if (MicroScale_2412.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(1, "AA021", MicroScale_2412.ScaleIndex[10], "NO.21", 21);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_21"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_21");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Unlike most setters above, this one stores the backing field before
                    // recomputing Alarm_NO_11. The result is the same, because the expression
                    // reads value and not _MeteringTimeout_NO_21.
                    _MeteringTimeout_NO_21 = value;
                    // Worked case: if NO.22 is false and NO.21 becomes true, true || false sets
                    // Alarm_NO_11 to true.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_11 = value || _MeteringTimeout_NO_22;
                    OnPropertyChanged("MeteringTimeout_NO_21");
                }
            }
        }

        /// <summary>
        /// This is the partner of NO.21: it uses resource key AA022 and shares ScaleIndex[10] and
        /// Alarm_NO_11.
        /// </summary>
        public bool MeteringTimeout_NO_22
        {
            get { return _MeteringTimeout_NO_22; }
            set
            {
                if (_MeteringTimeout_NO_22 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_22"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_22", Application.Current.FindResource("AA022").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The same eleven-entry requirement applies as for NO.21.
                        if (MicroScale_2412.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(1, "AA022", MicroScale_2412.ScaleIndex[10], "NO.22", 22);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_22"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_22");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // NO.21's setter reads _MeteringTimeout_NO_22 when it recomputes Alarm_NO_11,
                    // so this stored value keeps the shared flag on after NO.21 alone clears.
                    _MeteringTimeout_NO_22 = value;
                    // Alarm_NO_11 stays true while NO.21 or NO.22 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_11 = value || _MeteringTimeout_NO_21;
                    OnPropertyChanged("MeteringTimeout_NO_22");
                }
            }
        }

        /// <summary>
        /// NO.23 and NO.24 form the last timeout pair: (23+1)/2 = 12 gives Alarm_NO_12, and they
        /// read ScaleIndex[11].
        /// </summary>
        public bool MeteringTimeout_NO_23
        {
            get { return _MeteringTimeout_NO_23; }
            set
            {
                if (_MeteringTimeout_NO_23 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_23"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_23", Application.Current.FindResource("AA023").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs at least twelve entries for this pair to reach
                        // AlarmMassage.
                        if (MicroScale_2412.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(1, "AA023", MicroScale_2412.ScaleIndex[11], "NO.23", 23);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_23"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_23");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Worked case: clearing NO.23 while NO.24 is false gives false || false, so
                    // Alarm_NO_12 drops. If NO.24 is true, the flag stays set.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_12 = value || _MeteringTimeout_NO_24;
                    _MeteringTimeout_NO_23 = value;
                    OnPropertyChanged("MeteringTimeout_NO_23");
                }
            }
        }

        /// <summary>
        /// This is the partner of NO.23: it uses resource key AA024 and shares ScaleIndex[11] and
        /// Alarm_NO_12.
        /// </summary>
        public bool MeteringTimeout_NO_24
        {
            get { return _MeteringTimeout_NO_24; }
            set
            {
                if (_MeteringTimeout_NO_24 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_24"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_24", Application.Current.FindResource("AA024").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The same twelve-entry requirement applies as for NO.23.
                        if (MicroScale_2412.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(1, "AA024", MicroScale_2412.ScaleIndex[11], "NO.24", 24);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_24"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_24");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_12 stays true while NO.23 or NO.24 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_12 = value || _MeteringTimeout_NO_23;
                    _MeteringTimeout_NO_24 = value;
                    // The name is passed as a literal string, so it has to be kept equal to the
                    // property name by hand for change notification to match it.
                    OnPropertyChanged("MeteringTimeout_NO_24");
                }
            }
        }

        /// <summary>
        /// Overproof alarms use resource keys starting with AB and pass 2 as the first AlarmMassage
        /// argument. NO.1 pairs with NO.2 on ScaleIndex[0] and Alarm_NO_1.
        /// </summary>
        public bool MeteringOverproof_NO_1
        {
            get { return _MeteringOverproof_NO_1; }
            set
            {
                if (_MeteringOverproof_NO_1 != value)
                {
                    // Unlike the other setters in this group, the backing field is written before
                    // the branches. AlarmMassage below, and anything it reads through this getter,
                    // therefore already sees the new value.
                    _MeteringOverproof_NO_1 = value;
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_1", Application.Current.FindResource("AB001").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Count() > 0 accepts any non-empty ScaleIndex. An empty one skips
                        // AlarmMassage but still lists the alarm.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // Overproof labels are zero-padded to two digits (NO.01), while the
                            // last argument is the plain number 1.
                            AlarmMassage(2, "AB001", MicroScale_2412.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_1");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Worked case: with NO.2 true and NO.1 now false, false || true keeps
                    // Alarm_NO_1 true. The flag drops only once both are false.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_1 = value || _MeteringOverproof_NO_2;
                    OnPropertyChanged("MeteringOverproof_NO_1");
                }
            }
        }

        /// <summary>
        /// This is the partner of NO.1: it uses resource key AB002 and shares ScaleIndex[0] and
        /// Alarm_NO_1.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_2", Application.Current.FindResource("AB002").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // As for NO.1, a single ScaleIndex entry is enough.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(2, "AB002", MicroScale_2412.ScaleIndex[0], "NO.02", 2);
                        }
                    }

                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_2");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_1 stays true while NO.1 or NO.2 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_1 = value || _MeteringOverproof_NO_1;
                    // NO.1's setter reads this field when it recomputes Alarm_NO_1, so the stored
                    // value keeps the flag on after NO.1 alone clears.
                    _MeteringOverproof_NO_2 = value;
                    OnPropertyChanged("MeteringOverproof_NO_2");
                }
            }
        }

        /// <summary>
        /// NO.3 and NO.4 share Alarm_NO_2, since (3+1)/2 and (4+1)/2 both give 2 in integer
        /// division. They also share ScaleIndex[1].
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_3", Application.Current.FindResource("AB003").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs at least two entries to reach element 1.
                        if (MicroScale_2412.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(2, "AB003", MicroScale_2412.ScaleIndex[1], "NO.03", 3);
                        }
                    }

                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_3");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Worked case: setting NO.3 true while NO.4 is false gives true || false,
                    // which sets Alarm_NO_2.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_2 = value || _MeteringOverproof_NO_4;
                    _MeteringOverproof_NO_3 = value;
                    OnPropertyChanged("MeteringOverproof_NO_3");
                }
            }
        }

        /// <summary>
        /// This is the partner of NO.3: it uses resource key AB004 and label NO.04, and shares
        /// ScaleIndex[1] and Alarm_NO_2.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_4", Application.Current.FindResource("AB004").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The same two-entry requirement applies as for NO.3.
                        if (MicroScale_2412.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(2, "AB004", MicroScale_2412.ScaleIndex[1], "NO.04", 4);
                        }
                    }

                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_4");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_2 stays true while NO.3 or NO.4 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_2 = value || _MeteringOverproof_NO_3;
                    _MeteringOverproof_NO_4 = value;
                    OnPropertyChanged("MeteringOverproof_NO_4");
                }
            }
        }

        /// <summary>
        /// NO.5 and NO.6 share Alarm_NO_3, since (5+1)/2 = 3, and they share ScaleIndex[2].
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_5", Application.Current.FindResource("AB005").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs at least three entries to reach element 2.
                        if (MicroScale_2412.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(2, "AB005", MicroScale_2412.ScaleIndex[2], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_5");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Worked case: clearing NO.5 while NO.6 is still true gives false || true, so
                    // Alarm_NO_3 stays true.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_3 = value || _MeteringOverproof_NO_6;
                    _MeteringOverproof_NO_5 = value;
                    OnPropertyChanged("MeteringOverproof_NO_5");
                }
            }
        }

        /// <summary>
        /// This is the partner of NO.5: it uses resource key AB006 and shares ScaleIndex[2] and
        /// Alarm_NO_3.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_6", Application.Current.FindResource("AB006").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The same three-entry requirement applies as for NO.5.
                        if (MicroScale_2412.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(2, "AB006", MicroScale_2412.ScaleIndex[2], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_6");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_3 stays true while NO.5 or NO.6 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_3 = value || _MeteringOverproof_NO_5;
                    _MeteringOverproof_NO_6 = value;
                    OnPropertyChanged("MeteringOverproof_NO_6");
                }
            }
        }

        /// <summary>
        /// NO.7 and NO.8 share Alarm_NO_4, since (7+1)/2 = 4, and they share ScaleIndex[3].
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_7", Application.Current.FindResource("AB007").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs at least four entries to reach element 3.
                        if (MicroScale_2412.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(2, "AB007", MicroScale_2412.ScaleIndex[3], "NO.07", 7);
                        }
                    }

                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_7");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Worked case: NO.7 true with NO.8 false gives true || false, so Alarm_NO_4 is
                    // set.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_4 = value || _MeteringOverproof_NO_8;
                    _MeteringOverproof_NO_7 = value;
                    OnPropertyChanged("MeteringOverproof_NO_7");
                }
            }
        }

        /// <summary>
        /// This is the partner of NO.7: it uses resource key AB008 and shares ScaleIndex[3] and
        /// Alarm_NO_4.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_8", Application.Current.FindResource("AB008").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The same four-entry requirement applies as for NO.7.
                        if (MicroScale_2412.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(2, "AB008", MicroScale_2412.ScaleIndex[3], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_8");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_4 stays true while NO.7 or NO.8 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_4 = value || _MeteringOverproof_NO_7;
                    _MeteringOverproof_NO_8 = value;
                    OnPropertyChanged("MeteringOverproof_NO_8");
                }
            }
        }

        /// <summary>
        /// NO.9 pairs with _MeteringOverproof_NO_10 on Alarm_NO_5, since (9+1)/2 = 5, and on
        /// ScaleIndex[4].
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_9", Application.Current.FindResource("AB009").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs at least five entries to reach element 4.
                        if (MicroScale_2412.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(2, "AB009", MicroScale_2412.ScaleIndex[4], "NO.09", 9);
                        }
                    }

                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_9");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Worked case: clearing NO.9 while _MeteringOverproof_NO_10 is true gives
                    // false || true, so Alarm_NO_5 stays set until that field is also false.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_5 = value || _MeteringOverproof_NO_10;
                    _MeteringOverproof_NO_9 = value;
                    // This is raised after ImportantAlarm and Alarm_NO_5 are updated, so a
                    // listener reacting to it sees both already matching the new value.
                    OnPropertyChanged("MeteringOverproof_NO_9");
                }
            }
        }
    }
}
