/*
 * Keeps a shared dictionary of active important alarms in step with eighteen boolean flags:
 * Abnormal_NO_12 and BelowLowLevelNO_1 to BelowLowLevelNO_17. Each setter acts only when the value
 * actually changes. A rise adds a keyed alarm text to
 * SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm and, when MicroScale_2412.ScaleIndex
 * is long enough, hands the alarm to AlarmMassage; a fall removes that key. Both directions empty
 * MachineAlarm.ImportantMassage, and the backing field is written and OnPropertyChanged called
 * only after the shared state has been updated. Abnormal_NO_12 differs from the rest: it takes its
 * text from bwb instead of WPF resources, reads ScaleIndex[11] instead of ScaleIndex[0], and also
 * copies its value to RealTimeWeighing.Alarm_NO_12.
 */
using AutoScale.BLL;
using AutoScale.Business.Common;
using AutoScale.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412 : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises alarm code AE012 for position NO.12. Unlike the below-low-level flags, it also
        /// drives RealTimeWeighing.Alarm_NO_12, so the weighing state and the alarm dictionary
        /// change together.
        /// </summary>
        public bool Abnormal_NO_12
        {
            get { return _Abnormal_NO_12; }
            set
            {
                // Repeated writes of the same value do nothing, so polling code can assign the
                // flag every cycle and AlarmMassage still fires once per false-to-true edge: the
                // sequence true, true, false, true calls it twice.
                if (_Abnormal_NO_12 != value)
                {
                    if (value)
                    {
                        // Dictionary.Add throws on an existing key, so this check keeps a rise
                        // from failing if the entry is already present, for example because other
                        // code added the same key; an existing entry keeps its earlier text.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_12"))
                        {
                            // The text from bwb.GetLanguageTextByWordCode is captured once, when
                            // the entry is added, and is not refreshed while the entry stays in
                            // the dictionary.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_12", bwb.GetLanguageTextByWordCode("AE012"));
                        }
                        // The message is emptied on every transition, rise or fall, before
                        // AlarmMassage runs, so any text it holds afterwards was set by that call
                        // or by other code.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Index 11 exists only when ScaleIndex has at least twelve entries. With
                        // twelve entries, Count() is 12 > 11 and ScaleIndex[11] is passed. With
                        // eleven, AlarmMassage is skipped, but the dictionary entry and
                        // Alarm_NO_12 are still set.
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 11)
                        {
                            // The same code AE012 is used here and for the dictionary text, so
                            // both outputs name the same alarm; the label NO.12 and number 12
                            // identify the position.
                            AlarmMassage(5, "AE012", Business.StationUI.MicroScale_2412.ScaleIndex[11], "NO.12", 12);
                        }
                    }
                    else
                    {
                        // On a fall the key is dropped, so ImportantAlarm holds this key only
                        // while the flag is true, unless other code writes the same key.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_12");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_12 is written on both edges and before the backing field, so
                    // weighing code sees the same value the property is about to report.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_12 = value;
                    _Abnormal_NO_12 = value;
                    // OnPropertyChanged runs last, after the dictionary, the message and the
                    // backing field are updated, so a handler that reads the property or
                    // ImportantAlarm sees them agree.
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Flags position NO.01 below its low level, using resource key AH001 and position number
        /// 1. It has no RealTimeWeighing counterpart.
        /// </summary>
        public bool BelowLowLevelNO_1
        {
            get { return _BelowLowLevelNO_1; }
            set
            {
                // Only a change of value has any effect. Setting false while the flag is already
                // false leaves ImportantAlarm untouched, even if the key is present.
                if (_BelowLowLevelNO_1 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_1"))
                        {
                            // Application.Current.FindResource throws when AH001 is not in the
                            // application's resources, and it needs Application.Current to be set.
                            // This setter therefore relies on a running WPF application with that
                            // resource loaded.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_1", Application.Current.FindResource("AH001").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Only index 0 is read, so the guard needs ScaleIndex to be non-empty
                        // rather than to hold twelve entries. With an empty ScaleIndex the
                        // dictionary entry is still added, but AlarmMassage is not called.
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // The first argument is 6 for every below-low-level flag and 5 for the
                            // abnormal flag. AH001, NO.01 and 1 tie the call to this position.
                            AlarmMassage(6, "AH001", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        // Removing the entry on a fall keeps the dictionary's key set equal to the
                        // set of flags currently true, as far as this class is concerned.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_1"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_1");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // No RealTimeWeighing field is written here. The outputs are the dictionary,
                    // the emptied message, the AlarmMassage call and the change notification.
                    _BelowLowLevelNO_1 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.02, resource AH002, number 2. Like every below-low-level flag, it reports
        /// ScaleIndex[0]: with three entries in ScaleIndex, the first is passed, not the second.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_2"))
                        {
                            // The dictionary key is the property's own name, so this entry cannot
                            // collide with the one for BelowLowLevelNO_1 or any other flag.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_2", Application.Current.FindResource("AH002").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH002", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.02", 2);
                        }
                    }
                    else
                    {
                        // A fall without a matching entry, for example after other code removed
                        // the key, is handled by this check and still empties the message.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_2"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_2");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is written after the shared state, so a throw from FindResource on
                    // a rise leaves the field false and the next true assignment tries again.
                    _BelowLowLevelNO_2 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.03, resource AH003, number 3; same rise and fall handling as the other
        /// below-low-level flags.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_3"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_3", Application.Current.FindResource("AH003").ToString());
                        }
                        // Emptying the message happens before the ScaleIndex check, so it takes
                        // effect even when AlarmMassage is skipped.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // Only this call depends on ScaleIndex; the dictionary update above
                            // does not, so an alarm can be listed without AlarmMassage having run.
                            AlarmMassage(6, "AH003", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_3"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_3");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_3 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.04, resource AH004, number 4.
        /// </summary>
        public bool BelowLowLevelNO_4
        {
            get { return _BelowLowLevelNO_4; }
            set
            {
                if (_BelowLowLevelNO_4 != value)
                {
                    // A rise from false to true is the only path that can add the entry or call
                    // AlarmMassage.
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_4"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_4", Application.Current.FindResource("AH004").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH004", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.04", 4);
                        }
                    }
                    else
                    {
                        // A fall from true to false is the only path that removes the entry; the
                        // key and text added on the rise are dropped together.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_4"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_4");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_4 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.05, resource AH005, number 5.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_5"))
                        {
                            // Clearing the message on the rise runs even when the entry already
                            // existed and Add was skipped.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_5", Application.Current.FindResource("AH005").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // As traced for BelowLowLevelNO_1, an empty ScaleIndex skips this call
                            // but still leaves the flag raised in the dictionary.
                            AlarmMassage(6, "AH005", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_5"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_5");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_5 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.06, resource AH006, number 6.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_6"))
                        {
                            // ToString turns the resource object into the stored text. A string
                            // resource yields its own value; another resource type yields whatever
                            // its ToString returns.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_6", Application.Current.FindResource("AH006").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH006", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_6"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_6");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Written only inside the change check, so the field never gets the same value
                    // twice and OnPropertyChanged is not raised for a no-op write.
                    _BelowLowLevelNO_6 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.07, resource AH007, number 7. Tracing a rise: key BelowLowLevelNO_7 is added
        /// with the AH007 text, the message is emptied, and with a non-empty ScaleIndex
        /// AlarmMassage(6, "AH007", ScaleIndex[0], "NO.07", 7) runs.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_7", Application.Current.FindResource("AH007").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH007", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_7");
                        }
                        // The message is also emptied on a fall, so lowering any single flag
                        // resets it, even if other flags in ImportantAlarm are still raised.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_7 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.08, resource AH008, number 8.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_8", Application.Current.FindResource("AH008").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // The label NO.08 is zero-padded to two digits, while the last
                            // argument is the plain integer 8.
                            AlarmMassage(6, "AH008", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_8");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_8 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.09, resource AH009, number 9.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_9", Application.Current.FindResource("AH009").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // NO.09 is the last single-digit label written with a leading zero;
                            // from BelowLowLevelNO_10 on, labels are two digits without padding.
                            AlarmMassage(6, "AH009", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_9");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_9 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.10, resource AH010, number 10.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_10"))
                        {
                            // Resource keys follow the position with three digits, so position 10
                            // uses AH010, matching the code passed to AlarmMassage below.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_10", Application.Current.FindResource("AH010").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH010", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_10"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_10");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_10 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.11, resource AH011, number 11.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_11"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_11", Application.Current.FindResource("AH011").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Like every below-low-level flag, this checks for more than zero entries,
                        // not more than ten, because the index read is 0 regardless of the
                        // position number.
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH011", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_11"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_11");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_11 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.12, resource AH012, number 12. It shares position 12 with Abnormal_NO_12 but
        /// uses a different dictionary key, so both alarms can be listed at once.
        /// </summary>
        public bool BelowLowLevelNO_12
        {
            get { return _BelowLowLevelNO_12; }
            set
            {
                if (_BelowLowLevelNO_12 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_12", Application.Current.FindResource("AH012").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // Compared with Abnormal_NO_12, this call for the same position passes
                            // 6 instead of 5 and ScaleIndex[0] instead of ScaleIndex[11].
                            AlarmMassage(6, "AH012", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_12");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_12 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.13, resource AH013, number 13.
        /// </summary>
        public bool BelowLowLevelNO_13
        {
            get { return _BelowLowLevelNO_13; }
            set
            {
                if (_BelowLowLevelNO_13 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_13"))
                        {
                            // If the resource text is looked up while another flag's setter is
                            // running, both lookups go through the same Application.Current
                            // resources, so all flags draw from one resource set.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_13", Application.Current.FindResource("AH013").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH013", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.13", 13);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_13"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_13");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_13 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.14, resource AH014, number 14.
        /// </summary>
        public bool BelowLowLevelNO_14
        {
            get { return _BelowLowLevelNO_14; }
            set
            {
                if (_BelowLowLevelNO_14 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_14"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_14", Application.Current.FindResource("AH014").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH014", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.14", 14);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_14"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_14");
                        }
                        // The message is emptied whether or not the key was present, so a fall
                        // always resets it.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_14 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.15, resource AH015, number 15.
        /// </summary>
        public bool BelowLowLevelNO_15
        {
            get { return _BelowLowLevelNO_15; }
            set
            {
                if (_BelowLowLevelNO_15 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_15"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_15", Application.Current.FindResource("AH015").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH015", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.15", 15);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_15"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_15");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // With the field and dictionary both updated before notification, a binding
                    // that reacts to this flag can read ImportantAlarm and find the
                    // BelowLowLevelNO_15 entry present exactly when the flag is true.
                    _BelowLowLevelNO_15 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.16, resource AH016, number 16.
        /// </summary>
        public bool BelowLowLevelNO_16
        {
            get { return _BelowLowLevelNO_16; }
            set
            {
                if (_BelowLowLevelNO_16 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_16"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_16", Application.Current.FindResource("AH016").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH016", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.16", 16);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_16"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_16");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Assigned in both branches, after the rise or fall handling, so the field
                    // always ends equal to the value passed in.
                    _BelowLowLevelNO_16 = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Position NO.17, resource AH017, number 17. This is the highest below-low-level position
        /// handled here; each of positions 1 to 17 has its own flag, key and resource code.
        /// </summary>
        public bool BelowLowLevelNO_17
        {
            get { return _BelowLowLevelNO_17; }
            set
            {
                if (_BelowLowLevelNO_17 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_17"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_17", Application.Current.FindResource("AH017").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // Like the other sixteen below-low-level flags, this passes
                            // ScaleIndex[0] with first argument 6; only the code, label and number
                            // change with the position.
                            AlarmMassage(6, "AH017", Business.StationUI.MicroScale_2412.ScaleIndex[0], "NO.17", 17);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_17"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_17");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is set after AlarmMassage, so if that call throws, the field stays
                    // false and a later true assignment repeats the whole rise.
                    _BelowLowLevelNO_17 = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
