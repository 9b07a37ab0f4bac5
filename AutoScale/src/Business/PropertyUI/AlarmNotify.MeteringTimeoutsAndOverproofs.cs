/*
 * Keeps metering-timeout alarms 18 to 20 and metering-overproof alarms 1 to 14 as boolean
 * properties, and mirrors each change into shared machine state. A setter acts only when its value
 * changes. It then adds or removes its own key in
 * SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm and resets ImportantMassage. On a raise it
 * also calls AlarmMassage with a resource code, a ScaleIndex entry and a "NO.xx" label. Alarms are
 * paired onto one RealTimeWeighing flag, which is the OR of the new value and the partner's
 * backing field. The backing field is stored last, just before OnPropertyChanged.
 */
using AutoScale.Business.Common;
using AutoScale.Business.StationUI;
using AutoScale.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify : INotifyPropertyChanged
    {

        #region 报警

        /// <summary>
        /// 计量超时18报警
        /// </summary>
        public bool MeteringTimeout_NO_18
        {
            // Returns the backing field only; reading has no effect on ImportantAlarm,
            // ImportantMassage or the RealTimeWeighing flags.
            get { return _MeteringTimeout_NO_18; }
            set
            {
                // Work happens only on a real change. Writing true twice adds no second entry,
                // calls AlarmMassage once and raises PropertyChanged once, and writing false to a
                // clear alarm does nothing at all.
                if (_MeteringTimeout_NO_18 != value)
                {
                    if (value)
                    {
                        // The key check keeps Add from inserting a key that is already present,
                        // for example one left in ImportantAlarm by other code.
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_18"))
                        {
                            // The stored text is looked up under resource key AA018 at raise time.
                            // WPF's FindResource throws when the key is absent from the
                            // application resources, which would end the setter before the backing
                            // field is written.
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_18", App.Current.FindResource("AA018").ToString());
                        }
                        // ImportantMassage is reset on every raise and every clear of this alarm,
                        // and here before AlarmMassage runs.
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Timeout alarm n reads ScaleIndex[(n-1)/2] with integer division, so
                        // alarm 18 reads entry 8 and needs at least nine entries. With fewer, the
                        // ImportantAlarm entry is still added but AlarmMassage is skipped.
                        if (MicroScale.ScaleIndex.Count() > 8)
                        {
                            // Timeout setters pass 1 as the first argument and overproof setters
                            // pass 2. The other arguments are the resource code, the chosen
                            // ScaleIndex entry, the "NO.xx" label and the alarm number.
                            AlarmMassage(1, "AA018", MicroScale.ScaleIndex[8], "NO.18", 18);
                        }
                    }
                    else
                    {
                        // Clearing mirrors raising: the key is removed only if present, so
                        // clearing leaves the dictionary unchanged when no entry exists.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_18"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_18");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_9 is the OR of this new value and the backing field of timeout
                    // alarm 17, so it stays true while either is raised. The flag number is
                    // (n+1)/2 with integer division: (18+1)/2 = 9. It uses value because this
                    // alarm's own field is only stored on the next line.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_9 = value || _MeteringTimeout_NO_17;
                    // The field is written after the side effects and before OnPropertyChanged, so
                    // handlers read the new value. If anything above throws, the field keeps its
                    // old value and the next write of the same value runs the branch again.
                    _MeteringTimeout_NO_18 = value; OnPropertyChanged("MeteringTimeout_NO_18");
                }
            }
        }

        /// <summary>
        /// 计量超时19报警
        /// </summary>
        public bool MeteringTimeout_NO_19
        {
            // Plain read of the backing field, which the MeteringTimeout_NO_20 setter also reads
            // when it recomputes Alarm_NO_10.
            get { return _MeteringTimeout_NO_19; }
            set
            {
                // Assigning the current value again is a no-op, so a caller may write the same
                // state repeatedly without repeating the AlarmMassage call or the notification.
                if (_MeteringTimeout_NO_19 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_19"))
                        {
                            // The dictionary key is the property name as a literal string, and its
                            // text comes from resource AA019. The clear branch must use the
                            // identical literal for Remove to find the entry.
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_19", App.Current.FindResource("AA019").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 19 reads entry (19-1)/2 = 9, so ScaleIndex needs at least ten
                        // entries for AlarmMassage to be called.
                        if (MicroScale.ScaleIndex.Count() > 9)
                        {
                            // Passes code AA019, label "NO.19" and number 19; the scale entry is
                            // the same one alarm 20 passes.
                            AlarmMassage(1, "AA019", MicroScale.ScaleIndex[9], "NO.19", 19);
                        }
                    }
                    else
                    {
                        // Remove runs only when the key exists, so a clear after the entry has
                        // already gone leaves the dictionary as it is.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_19"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_19");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_10 is also written by MeteringTimeout_NO_20, so the flag stays set
                    // while either of the two is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_10 = value || _MeteringTimeout_NO_20;
                    // Storing the field here lets alarm 20's setter see alarm 19 as raised when it
                    // recomputes the shared Alarm_NO_10.
                    _MeteringTimeout_NO_19 = value; OnPropertyChanged("MeteringTimeout_NO_19");
                }
            }
        }

        /// <summary>
        /// 计量超时20报警
        /// </summary>
        public bool MeteringTimeout_NO_20
        {
            get { return _MeteringTimeout_NO_20; }
            set
            {
                // As with the other alarms, nothing happens unless the value differs from the
                // backing field.
                if (_MeteringTimeout_NO_20 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_20"))
                        {
                            // Resource AA020 supplies the stored text. As with every key here, the
                            // text is fixed at raise time and is not looked up again while the
                            // alarm stays raised.
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_20", App.Current.FindResource("AA020").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 20 reads entry (20-1)/2 = 9 with integer division, the same entry
                        // and Count guard as alarm 19. With nine or fewer entries, neither alarm
                        // calls AlarmMassage.
                        if (MicroScale.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(1, "AA020", MicroScale.ScaleIndex[9], "NO.20", 20);
                        }
                    }
                    else
                    {
                        // Only this alarm's own key is removed; alarm 19's entry, if present,
                        // stays in ImportantAlarm.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_20"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_20");
                        }
                        // ImportantMassage ends empty after every change of this alarm, whichever
                        // direction it went.
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with MeteringTimeout_NO_19. Clearing this alarm keeps Alarm_NO_10
                    // set while alarm 19 is still raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_10 = value || _MeteringTimeout_NO_19;
                    // This stored field is what alarm 19's setter ORs into Alarm_NO_10, so the
                    // pair clears the flag only once both fields are false.
                    _MeteringTimeout_NO_20 = value; OnPropertyChanged("MeteringTimeout_NO_20");
                }
            }
        }

        /// <summary>
        /// 计量超限01报警
        /// </summary>
        public bool MeteringOverproof_NO_1
        {
            // Returns the backing field, which the MeteringOverproof_NO_2 setter also reads when
            // it recomputes Alarm_NO_1.
            get { return _MeteringOverproof_NO_1; }
            set
            {
                // The change guard means a raised overproof alarm is reported through AlarmMassage
                // once per raise, not once per write.
                if (_MeteringOverproof_NO_1 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_1"))
                        {
                            // Overproof alarms use AB resource codes where timeout alarms use AA
                            // codes. AB001 serves both the dictionary text here and the
                            // AlarmMassage call below.
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_1", App.Current.FindResource("AB001").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Overproof alarm n reads ScaleIndex[(n-1)/2], so alarms 1 and 2 both read
                        // entry 0 and need only a non-empty ScaleIndex. When it is empty, the
                        // ImportantAlarm entry is still added but no AlarmMassage call is made.
                        if (MicroScale.ScaleIndex.Count() > 0)
                        {
                            // The first argument is 2 on every overproof setter, against 1 on the
                            // timeout setters.
                            AlarmMassage(2, "AB001", MicroScale.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        // Removal uses the same literal key as the Add above; if the two strings
                        // differed, the entry would never be removed.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_1"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_1");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_1 is shared with MeteringOverproof_NO_2 and stays set while either
                    // of the pair is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_1 = value || _MeteringOverproof_NO_2;
                    // Storing before OnPropertyChanged lets bound listeners read the new value
                    // inside their handler.
                    _MeteringOverproof_NO_1 = value; OnPropertyChanged("MeteringOverproof_NO_1");
                }
            }
        }

        /// <summary>
        /// 计量超限02报警
        /// </summary>
        public bool MeteringOverproof_NO_2
        {
            get { return _MeteringOverproof_NO_2; }
            set
            {
                // Unchanged writes skip everything, including the recomputation of Alarm_NO_1.
                if (_MeteringOverproof_NO_2 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_2"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_2", App.Current.FindResource("AB002").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Same entry 0 and the same guard as alarm 1, so both alarms of the pair
                        // are reported against the same scale entry.
                        if (MicroScale.ScaleIndex.Count() > 0)
                        {
                            // Differs from alarm 1's call only in code AB002, label "NO.02" and
                            // number 2.
                            AlarmMassage(2, "AB002", MicroScale.ScaleIndex[0], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_2"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_2");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with alarm 1; the flag clears only when both alarms are clear.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_1 = value || _MeteringOverproof_NO_1;
                    // Worked case for the pair: raising 1 sets Alarm_NO_1 to true, and raising 2
                    // keeps it true. Clearing 1 gives false || true = true, and clearing 2 then
                    // gives false || false = false.
                    _MeteringOverproof_NO_2 = value; OnPropertyChanged("MeteringOverproof_NO_2");
                }
            }
        }

        /// <summary>
        /// 计量超限03报警
        /// </summary>
        public bool MeteringOverproof_NO_3
        {
            get { return _MeteringOverproof_NO_3; }
            set
            {
                // No side effects run when the incoming value equals the stored one.
                if (_MeteringOverproof_NO_3 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_3"))
                        {
                            // Text for this entry comes from resource AB003.
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_3", App.Current.FindResource("AB003").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 3 reads entry (3-1)/2 = 1, so ScaleIndex needs at least two
                        // entries.
                        if (MicroScale.ScaleIndex.Count() > 1)
                        {
                            // Reports code AB003 with label "NO.03" against the second ScaleIndex
                            // entry.
                            AlarmMassage(2, "AB003", MicroScale.ScaleIndex[1], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_3"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_3");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with alarm 4; the flag stays set while either of the pair is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_2 = value || _MeteringOverproof_NO_4;
                    // Alarm 4's setter reads this field to keep Alarm_NO_2 correct when it
                    // changes.
                    _MeteringOverproof_NO_3 = value; OnPropertyChanged("MeteringOverproof_NO_3");
                }
            }
        }

        /// <summary>
        /// 计量超限04报警
        /// </summary>
        public bool MeteringOverproof_NO_4
        {
            get { return _MeteringOverproof_NO_4; }
            set
            {
                // Repeated writes of the same value leave ImportantAlarm, ImportantMassage and
                // Alarm_NO_2 untouched.
                if (_MeteringOverproof_NO_4 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_4"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_4", App.Current.FindResource("AB004").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 4 reads entry (4-1)/2 = 1 with integer division, the same entry as
                        // alarm 3.
                        if (MicroScale.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(2, "AB004", MicroScale.ScaleIndex[1], "NO.04", 4);
                        }
                    }
                    else
                    {
                        // Only alarm 4's key is removed; alarm 3's entry is unaffected.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_4"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_4");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_2 stays true while alarm 3's field is true: with alarm 3 raised,
                    // clearing 4 gives false || true = true.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_2 = value || _MeteringOverproof_NO_3;
                    // The new value is stored before notifying, so alarm 3's next recomputation of
                    // Alarm_NO_2 sees it.
                    _MeteringOverproof_NO_4 = value; OnPropertyChanged("MeteringOverproof_NO_4");
                }
            }
        }

        /// <summary>
        /// 计量超限05报警
        /// </summary>
        public bool MeteringOverproof_NO_5
        {
            get { return _MeteringOverproof_NO_5; }
            set
            {
                // Only a changed value adds or removes the entry and recomputes Alarm_NO_3.
                if (_MeteringOverproof_NO_5 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_5"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_5", App.Current.FindResource("AB005").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 5 reads entry (5-1)/2 = 2, so at least three ScaleIndex entries
                        // are needed.
                        if (MicroScale.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(2, "AB005", MicroScale.ScaleIndex[2], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_5"))
                        {
                            // Clearing removes just this alarm's key; alarm 6's entry, if raised,
                            // remains.
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_5");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with alarm 6; the flag stays set while either of the pair is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_3 = value || _MeteringOverproof_NO_6;
                    // Alarm 6's setter reads this field when it recomputes Alarm_NO_3.
                    _MeteringOverproof_NO_5 = value; OnPropertyChanged("MeteringOverproof_NO_5");
                }
            }
        }

        /// <summary>
        /// 计量超限06报警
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_6"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_6", App.Current.FindResource("AB006").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 6 reads entry (6-1)/2 = 2, the same entry as alarm 5.
                        if (MicroScale.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(2, "AB006", MicroScale.ScaleIndex[2], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_6"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_6");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // The flag number is (6+1)/2 = 3. With alarm 5 still raised, clearing 6 gives
                    // false || true = true.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_3 = value || _MeteringOverproof_NO_5;
                    _MeteringOverproof_NO_6 = value; OnPropertyChanged("MeteringOverproof_NO_6");
                }
            }
        }

        /// <summary>
        /// 计量超限07报警
        /// </summary>
        public bool MeteringOverproof_NO_7
        {
            get { return _MeteringOverproof_NO_7; }
            set
            {
                // Unchanged writes do nothing here either.
                if (_MeteringOverproof_NO_7 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_7"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_7", App.Current.FindResource("AB007").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 7 reads entry (7-1)/2 = 3, so at least four ScaleIndex entries are
                        // needed.
                        if (MicroScale.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(2, "AB007", MicroScale.ScaleIndex[3], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_7"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_7");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with alarm 8; the flag stays set while either of the pair is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_4 = value || _MeteringOverproof_NO_8;
                    // Alarm 8's setter ORs this field into Alarm_NO_4.
                    _MeteringOverproof_NO_7 = value; OnPropertyChanged("MeteringOverproof_NO_7");
                }
            }
        }

        /// <summary>
        /// 计量超限08报警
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_8"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_8", App.Current.FindResource("AB008").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 8 reads entry (8-1)/2 = 3 with integer division, matching alarm 7.
                        if (MicroScale.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(2, "AB008", MicroScale.ScaleIndex[3], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_8"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_8");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Flag (8+1)/2 = 4 clears only when alarm 7's field is also false.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_4 = value || _MeteringOverproof_NO_7;
                    _MeteringOverproof_NO_8 = value; OnPropertyChanged("MeteringOverproof_NO_8");
                }
            }
        }

        /// <summary>
        /// 计量超限09报警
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_9"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_9", App.Current.FindResource("AB009").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 9 reads entry (9-1)/2 = 4, so at least five ScaleIndex entries are
                        // needed.
                        if (MicroScale.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(2, "AB009", MicroScale.ScaleIndex[4], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_9"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_9");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with alarm 10; the flag stays set while either of the pair is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_5 = value || _MeteringOverproof_NO_10;
                    // Alarm 10's setter reads this field when it recomputes Alarm_NO_5.
                    _MeteringOverproof_NO_9 = value; OnPropertyChanged("MeteringOverproof_NO_9");
                }
            }
        }

        /// <summary>
        /// 计量超限10报警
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_10"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_10", App.Current.FindResource("AB010").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 10 reads entry (10-1)/2 = 4, the same entry as alarm 9.
                        if (MicroScale.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(2, "AB010", MicroScale.ScaleIndex[4], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_10"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_10");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Flag (10+1)/2 = 5 stays true while alarm 9 is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_5 = value || _MeteringOverproof_NO_9;
                    _MeteringOverproof_NO_10 = value; OnPropertyChanged("MeteringOverproof_NO_10");
                }
            }
        }

        /// <summary>
        /// 计量超限11报警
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_11"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_11", App.Current.FindResource("AB011").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 11 reads entry (11-1)/2 = 5, so at least six ScaleIndex entries
                        // are needed.
                        if (MicroScale.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(2, "AB011", MicroScale.ScaleIndex[5], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_11"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_11");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with alarm 12; the flag stays set while either of the pair is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_6 = value || _MeteringOverproof_NO_12;
                    // Alarm 12's setter reads this field when it recomputes Alarm_NO_6.
                    _MeteringOverproof_NO_11 = value; OnPropertyChanged("MeteringOverproof_NO_11");
                }
            }
        }

        /// <summary>
        /// 计量超限12报警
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
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_12"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_12", App.Current.FindResource("AB012").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 12 reads entry (12-1)/2 = 5, matching alarm 11.
                        if (MicroScale.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(2, "AB012", MicroScale.ScaleIndex[5], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_12"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_12");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Flag (12+1)/2 = 6 clears only when alarm 11's field is also false.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_6 = value || _MeteringOverproof_NO_11;
                    _MeteringOverproof_NO_12 = value; OnPropertyChanged("MeteringOverproof_NO_12");
                }
            }
        }

        /// <summary>
        /// 计量超限13报警
        /// </summary>
        public bool MeteringOverproof_NO_13
        {
            get { return _MeteringOverproof_NO_13; }
            set
            {
                if (_MeteringOverproof_NO_13 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_13"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_13", App.Current.FindResource("AB013").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 13 reads entry (13-1)/2 = 6, so at least seven ScaleIndex entries
                        // are needed.
                        if (MicroScale.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(2, "AB013", MicroScale.ScaleIndex[6], "NO.13", 13);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_13"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_13");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Shared with alarm 14; the flag stays set while either of the pair is raised.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_7 = value || _MeteringOverproof_NO_14;
                    // Alarm 14's setter reads this field when it recomputes Alarm_NO_7.
                    _MeteringOverproof_NO_13 = value; OnPropertyChanged("MeteringOverproof_NO_13");
                }
            }
        }

        /// <summary>
        /// 计量超限14报警
        /// </summary>
        public bool MeteringOverproof_NO_14
        {
            get { return _MeteringOverproof_NO_14; }
            set
            {
                if (_MeteringOverproof_NO_14 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_14"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_14", App.Current.FindResource("AB014").ToString());
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Alarm 14 reads entry (14-1)/2 = 6, the same entry as alarm 13 and the
                        // highest overproof index used here.
                        if (MicroScale.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(2, "AB014", MicroScale.ScaleIndex[6], "NO.14", 14);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_14"))
                        {
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_14");
                        }
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // Flag (14+1)/2 = 7, the last overproof pair: raise 13 and 14, clear 14 gives
                    // true, then clear 13 gives false.
                    SystemClass.RealTimeValue.RealTimeWeighing.Alarm_NO_7 = value || _MeteringOverproof_NO_13;
                    // As in every setter, the field is stored last and PropertyChanged carries the
                    // property name as a literal string.
                    _MeteringOverproof_NO_14 = value; OnPropertyChanged("MeteringOverproof_NO_14");
                }
            }
        }

        #endregion

    }
}
