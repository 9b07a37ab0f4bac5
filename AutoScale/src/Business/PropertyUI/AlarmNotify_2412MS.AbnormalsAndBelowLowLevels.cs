/*
 * Mirrors per-station alarm flags into shared machine alarm state and raises property-change
 * notifications for bound views. Each setter does work only when the value actually changes. On
 * true it adds a keyed entry with localized text to ImportantAlarm, blanks ImportantMassage and,
 * when ScaleIndex is long enough, calls AlarmMassage. On false it removes that entry and blanks
 * the message. The Abnormal_NO_7 to Abnormal_NO_12 setters also copy the flag into
 * RealTimeWeighing, while the BelowLowLevelNO_1 to BelowLowLevelNO_11 setters do not. All of them
 * write to the same collection reached through Common.SystemClass.RealTimeValue_2412MS.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {
        /// <summary>
        /// Abnormal flag for station 7. The dictionary key is the property name itself, so the
        /// raise path and the clear path must use the identical string, or the entry added on true
        /// is never removed on false.
        /// </summary>
        public bool Abnormal_NO_7
        {
            get { return _Abnormal_NO_7; }
            // Setting the current value again does nothing: no dictionary work, no AlarmMassage
            // call and no PropertyChanged. The backing field is written last, so an exception in
            // any earlier step leaves the old value in place, and the next set with the same value
            // runs the whole path again.
            set
            {
                if (_Abnormal_NO_7 != value)
                {
                    if (value)
                    {
                        // The ContainsKey check means Add is never attempted for a key that is
                        // already present, for example one added elsewhere while this flag was
                        // still false.
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_7"))
                        {
                            // The text is looked up in the WPF application resources by the code
                            // AE007. FindResource throws when no resource has that key, which
                            // aborts the setter before the flag or the RealTimeWeighing copy
                            // changes.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_7", System.Windows.Application.Current.FindResource("AE007").ToString());
                        }
                        // The shared message is blanked on both the raise and the clear path. Any
                        // change to this flag therefore empties ImportantMassage, even while other
                        // entries remain in ImportantAlarm.
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Station 7 maps to position 6 of ScaleIndex, its number minus one. The
                        // count guard keeps the indexer in range: with six entries, Count() is 6,
                        // 6 > 6 is false, and AlarmMassage is skipped, while the dictionary entry
                        // and the RealTimeWeighing copy are still written.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            // The first argument 5 is shared by every Abnormal setter here and
                            // differs from the 6 used by the BelowLowLevel setters. The code, the
                            // padded label NO.07 and the plain number 7 identify the station.
                            AlarmMassage(5, "AE007", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        // Clearing removes only this flag's own key. Entries raised by other
                        // stations or other flag kinds stay in ImportantAlarm.
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_7"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_7");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The copy is written on both true and false, so after a successful set
                    // RealTimeWeighing.Alarm_NO_7 matches this property.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_7 = value;
                    _Abnormal_NO_7 = value;
                    // Raised after the backing field is written, so a handler that reads
                    // Abnormal_NO_7 sees the new value.
                    OnPropertyChanged("Abnormal_NO_7");
                }
            }
        }

        /// <summary>
        /// Same steps as station 7, shifted by one: key Abnormal_NO_8, code AE008, ScaleIndex
        /// position 7, label NO.08 and number 8.
        /// </summary>
        public bool Abnormal_NO_8
        {
            get { return _Abnormal_NO_8; }
            set
            {
                // An unchanged value skips everything below, including the RealTimeWeighing copy.
                if (_Abnormal_NO_8 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_8"))
                        {
                            // A missing AE008 resource throws here, before any shared state for
                            // this station has changed.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_8", System.Windows.Application.Current.FindResource("AE008").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // AlarmMassage needs at least eight entries: Count() 8 > 7 passes and
                        // ScaleIndex[7] is read. With seven entries only the dictionary entry and
                        // the weighing copy are written.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(5, "AE008", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_8"))
                        {
                            // Only the Abnormal_NO_8 key is removed.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_8");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Written before the backing field. If an earlier step throws, this copy and
                    // the property both keep their old values.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_8 = value;
                    _Abnormal_NO_8 = value;
                    OnPropertyChanged("Abnormal_NO_8");
                }
            }
        }

        /// <summary>
        /// Abnormal flag for station 9: key Abnormal_NO_9, code AE009, ScaleIndex position 8.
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_9"))
                        {
                            // The text comes from the resource keyed AE009, the same code that is
                            // passed to AlarmMassage below.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_9", System.Windows.Application.Current.FindResource("AE009").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // With nine stations, Count() is 9 and 9 > 8 holds, so AlarmMassage
                        // receives ScaleIndex[8], the label NO.09 and the number 9. With eight
                        // stations the call is skipped.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(5, "AE009", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_9"))
                        {
                            // Clearing happens only on a real true-to-false change, because of the
                            // equality guard above.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_9");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Keeps RealTimeWeighing.Alarm_NO_9 in step with this property for both true
                    // and false.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_9 = value;
                    _Abnormal_NO_9 = value;
                    OnPropertyChanged("Abnormal_NO_9");
                }
            }
        }

        /// <summary>
        /// Abnormal flag for station 10. The label NO.10 needs no zero padding because the number
        /// already has two digits.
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_10"))
                        {
                            // The text is looked up by AE010 in the WPF application resources.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_10", System.Windows.Application.Current.FindResource("AE010").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Ten entries are required: Count() 10 > 9 lets ScaleIndex[9] be read.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(5, "AE010", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_10"))
                        {
                            // Removing the key leaves any other raised entries untouched.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_10");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Mirrors the flag into Alarm_NO_10 before the property itself changes.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_10 = value;
                    _Abnormal_NO_10 = value;
                    OnPropertyChanged("Abnormal_NO_10");
                }
            }
        }

        /// <summary>
        /// Abnormal flag for station 11. Unlike stations 7 to 10, its alarm text comes from
        /// bwb.GetLanguageTextByWordCode instead of FindResource.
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_11"))
                        {
                            // The same code AE011 is used for the dictionary text and for the
                            // AlarmMassage call below, so both refer to one code.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_11", bwb.GetLanguageTextByWordCode("AE011"));
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Eleven entries are required: Count() 11 > 10 lets ScaleIndex[10] be
                        // read. With fewer entries AlarmMassage is skipped.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(5, "AE011", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[10], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_11"))
                        {
                            // Only the Abnormal_NO_11 key is removed on clear.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_11");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The copy goes to Alarm_NO_11, matching this property's number.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_11 = value;
                    _Abnormal_NO_11 = value;
                    OnPropertyChanged("Abnormal_NO_11");
                }
            }
        }

        /// <summary>
        /// Abnormal flag for station 12, the highest Abnormal number in this part. Its text also
        /// comes from bwb.GetLanguageTextByWordCode.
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
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_12"))
                        {
                            // The dictionary text uses code AE012, the same code passed to
                            // AlarmMassage.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_12", bwb.GetLanguageTextByWordCode("AE012"));
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Twelve entries are required: Count() 12 > 11 lets ScaleIndex[11] be
                        // read.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(5, "AE012", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[11], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_12"))
                        {
                            // Clearing removes only the Abnormal_NO_12 entry.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_12");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Last RealTimeWeighing copy in this part. No BelowLowLevel setter below
                    // writes one.
                    Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_12 = value;
                    _Abnormal_NO_12 = value;
                    OnPropertyChanged("Abnormal_NO_12");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 1. It follows the Abnormal steps, with three differences: it
        /// passes 6 as the first AlarmMassage argument, it always reads ScaleIndex[0], and it
        /// writes no RealTimeWeighing copy.
        /// </summary>
        public bool BelowLowLevelNO_1
        {
            get { return _BelowLowLevelNO_1; }
            set
            {
                if (_BelowLowLevelNO_1 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_1"))
                        {
                            // The text comes from the resource keyed AH001. A missing resource
                            // throws before the flag changes.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_1", System.Windows.Application.Current.FindResource("AH001").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Only checks that ScaleIndex is not empty, because index 0 is the only
                        // position read.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // For station 1 the position and the number line up: ScaleIndex[0],
                            // label NO.01, number 1.
                            AlarmMassage(6, "AH001", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_1"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_1");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // With no weighing copy, the backing field is updated right after the shared
                    // message is blanked.
                    _BelowLowLevelNO_1 = value;
                    OnPropertyChanged("BelowLowLevelNO_1");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 2, keyed BelowLowLevelNO_2, with code AH002.
        /// </summary>
        public bool BelowLowLevelNO_2
        {
            get { return _BelowLowLevelNO_2; }
            set
            {
                if (_BelowLowLevelNO_2 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_2"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_2", System.Windows.Application.Current.FindResource("AH002").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Station 2 still reads ScaleIndex[0], not ScaleIndex[1]. For example,
                        // with three entries, Count() 3 > 0 passes and ScaleIndex[0] is passed,
                        // and only AH002, NO.02 and 2 tell this call apart from station 1's.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH002", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_2"))
                        {
                            // Only this station's low-level key is removed.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_2");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The property and ImportantAlarm are the only places this flag is recorded
                    // here.
                    _BelowLowLevelNO_2 = value;
                    OnPropertyChanged("BelowLowLevelNO_2");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 3, keyed BelowLowLevelNO_3, with code AH003.
        /// </summary>
        public bool BelowLowLevelNO_3
        {
            get { return _BelowLowLevelNO_3; }
            set
            {
                if (_BelowLowLevelNO_3 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_3"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_3", System.Windows.Application.Current.FindResource("AH003").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // A single ScaleIndex entry is enough to reach AlarmMassage, whatever the
                        // station number.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Passes ScaleIndex[0] with label NO.03 and number 3.
                            AlarmMassage(6, "AH003", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_3"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_3");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Written after the shared-state steps, so a failed resource lookup leaves
                    // this flag unchanged.
                    _BelowLowLevelNO_3 = value;
                    OnPropertyChanged("BelowLowLevelNO_3");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 4, keyed BelowLowLevelNO_4, with code AH004.
        /// </summary>
        public bool BelowLowLevelNO_4
        {
            get { return _BelowLowLevelNO_4; }
            set
            {
                if (_BelowLowLevelNO_4 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_4"))
                        {
                            // The text is looked up by AH004. The ContainsKey check above prevents
                            // a second Add for this key.
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_4", System.Windows.Application.Current.FindResource("AH004").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // With one entry, Count() 1 > 0 passes, and AlarmMassage gets
                            // ScaleIndex[0], NO.04 and 4.
                            AlarmMassage(6, "AH004", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.04", 4);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_4"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_4");
                        }
                        // The message is blanked on clear as well, just as it is on raise.
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_4 = value;
                    OnPropertyChanged("BelowLowLevelNO_4");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 5, keyed BelowLowLevelNO_5, with code AH005.
        /// </summary>
        public bool BelowLowLevelNO_5
        {
            get { return _BelowLowLevelNO_5; }
            set
            {
                if (_BelowLowLevelNO_5 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_5"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_5", System.Windows.Application.Current.FindResource("AH005").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Passes whenever ScaleIndex has any entry. An empty ScaleIndex skips
                        // AlarmMassage but still records the ImportantAlarm entry.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH005", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_5"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_5");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The notification below names BelowLowLevelNO_5, matching this property.
                    _BelowLowLevelNO_5 = value;
                    OnPropertyChanged("BelowLowLevelNO_5");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 6, keyed BelowLowLevelNO_6, with code AH006.
        /// </summary>
        public bool BelowLowLevelNO_6
        {
            get { return _BelowLowLevelNO_6; }
            set
            {
                if (_BelowLowLevelNO_6 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_6"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_6", System.Windows.Application.Current.FindResource("AH006").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Passes ScaleIndex[0] with label NO.06 and number 6, with the first
                            // argument 6 that every low-level setter uses.
                            AlarmMassage(6, "AH006", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.06", 6);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_6"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_6");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Unchanged values never reach this line, so PropertyChanged fires only on
                    // real changes.
                    _BelowLowLevelNO_6 = value;
                    OnPropertyChanged("BelowLowLevelNO_6");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 7. It shares the number 7 and the label NO.07 with
        /// Abnormal_NO_7 but uses its own key, code AH007 and first argument 6, so both alarms can
        /// be active at once.
        /// </summary>
        public bool BelowLowLevelNO_7
        {
            get { return _BelowLowLevelNO_7; }
            set
            {
                if (_BelowLowLevelNO_7 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_7"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_7", System.Windows.Application.Current.FindResource("AH007").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Reads ScaleIndex[0], whereas Abnormal_NO_7 reads ScaleIndex[6].
                            AlarmMassage(6, "AH007", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.07", 7);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_7"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_7");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Unlike Abnormal_NO_7, this flag is not copied into RealTimeWeighing.
                    _BelowLowLevelNO_7 = value;
                    OnPropertyChanged("BelowLowLevelNO_7");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 8, keyed BelowLowLevelNO_8, with code AH008.
        /// </summary>
        public bool BelowLowLevelNO_8
        {
            get { return _BelowLowLevelNO_8; }
            set
            {
                if (_BelowLowLevelNO_8 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_8"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_8", System.Windows.Application.Current.FindResource("AH008").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Passes ScaleIndex[0], NO.08 and 8. Only the non-empty check guards
                            // the index.
                            AlarmMassage(6, "AH008", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.08", 8);
                        }

                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_8"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_8");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Updated last, after the ImportantAlarm entry and the message.
                    _BelowLowLevelNO_8 = value;
                    OnPropertyChanged("BelowLowLevelNO_8");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 9, keyed BelowLowLevelNO_9, with code AH009.
        /// </summary>
        public bool BelowLowLevelNO_9
        {
            get { return _BelowLowLevelNO_9; }
            set
            {
                if (_BelowLowLevelNO_9 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_9"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_9", System.Windows.Application.Current.FindResource("AH009").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Passes ScaleIndex[0], label NO.09 and number 9.
                            AlarmMassage(6, "AH009", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_9"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_9");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // No weighing copy. Readers of this state use the property or the
                    // ImportantAlarm key.
                    _BelowLowLevelNO_9 = value;
                    OnPropertyChanged("BelowLowLevelNO_9");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 10, keyed BelowLowLevelNO_10, with code AH010.
        /// </summary>
        public bool BelowLowLevelNO_10
        {
            get { return _BelowLowLevelNO_10; }
            set
            {
                if (_BelowLowLevelNO_10 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_10"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_10", System.Windows.Application.Current.FindResource("AH010").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // The label NO.10 is unpadded, and the number 10 is passed alongside
                            // ScaleIndex[0].
                            AlarmMassage(6, "AH010", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_10"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_10");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Set after the shared-state steps, as in every setter here.
                    _BelowLowLevelNO_10 = value;
                    OnPropertyChanged("BelowLowLevelNO_10");
                }
            }
        }

        /// <summary>
        /// Low-level flag for station 11, the last in this part, keyed BelowLowLevelNO_11, with
        /// code AH011.
        /// </summary>
        public bool BelowLowLevelNO_11
        {
            get { return _BelowLowLevelNO_11; }
            set
            {
                if (_BelowLowLevelNO_11 != value)
                {
                    if (value)
                    {
                        if (!Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_11"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_11", System.Windows.Application.Current.FindResource("AH011").ToString());
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Passes ScaleIndex[0], NO.11 and 11. Even with eleven stations, index
                            // 0 is the only one read.
                            AlarmMassage(6, "AH011", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_11"))
                        {
                            Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_11");
                        }
                        Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_11 = value;
                    // Notifies bound views only after the shared alarm state for station 11 has
                    // been updated.
                    OnPropertyChanged("BelowLowLevelNO_11");
                }
            }
        }
    }
}
