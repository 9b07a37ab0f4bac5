/*
 * Raises and clears over-tolerance alarms for details 1 to 7 and metering timeout alarms for
 * details 16 to 24 through bool properties on the alarm class. A setter does work only when the
 * value actually changes. On true it adds a text, taken from the application resources, to the
 * shared ImportantAlarm collection under the property's own name, and when enough scale entries
 * exist it calls AlarmMassage with a group code, the resource key, a scale entry, a label and the
 * detail number. On false it removes that key. Both branches clear ImportantMassage, then the
 * setter recomputes a RealTimeWeighing flag shared by an odd and even pair of details, stores the
 * value and raises PropertyChanged. All of this state is reached through
 * SystemClass.RealTimeValue_2412MS rather than held in the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AutoScale.Business.Common;
using AutoScale.Business.StationUI;
using AutoScale.Business.StationUI.OnLineManual;
using System.Windows;
using AutoScale.Model;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    #region 机器报警类  

    /// <summary>
    /// 机器报警类
    /// </summary>
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {


        #region 超符点报警参数

        /// <summary>
        /// 计量超偏差 细码1
        /// </summary>
        public bool MeteringOverproof_NO_1
        {
            // Returns only the stored state. The shared collections and flags are changed only by
            // the setter below.
            get { return _MeteringOverproof_NO_1; }
            set
            {
                // Equality guard: writing the value the property already holds does nothing, so
                // AlarmMassage runs once per change to true and PropertyChanged fires once per
                // real change.
                if (_MeteringOverproof_NO_1 != value)
                {
                    if (value)
                    {
                        // The key is checked first, so an entry already present under this name is
                        // kept rather than added a second time. The same name is the key the false
                        // branch removes.
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_1"))
                        {
                            // The stored text comes from resource AB001. FindResource throws if
                            // the key is missing, and because the field and notification come
                            // later, the property would then keep its old value.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_1", Application.Current.FindResource("AB001").ToString());
                        }
                        // Reset to an empty string on both branches, so after any change to the
                        // alarm set it holds no text until something else assigns it.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Details 1 and 2 report against ScaleIndex[0]. With no scale entries the
                        // call is skipped, but the ImportantAlarm entry added above stays in
                        // place.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // Arguments in order: group code 2, which every over-tolerance setter
                            // passes, then the resource key, the scale entry, the label NO.01 and
                            // the detail number 1.
                            AlarmMassage(2, "AB001", MicroScale_2412PCMS.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        // Clearing removes only this detail's key. Other entries in
                        // ImportantAlarm, including detail 2 if it is on, stay listed.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_1");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Worked example: detail 2 is already on and detail 1 turns off, so Alarm_NO_1
                    // = false || true = true. The flag drops only when both are off. The sibling's
                    // field is read here rather than this one, so it does not matter that this
                    // field is assigned on the next line.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_1 = value || _MeteringOverproof_NO_2;
                    // The field is stored only after all side effects have run. If anything above
                    // throws, the old value remains and a later write of the same value is not
                    // skipped by the equality guard.
                    _MeteringOverproof_NO_1 = value;
                    // Raised last, so a handler reading ImportantAlarm or Alarm_NO_1 already sees
                    // the state that matches the new value.
                    OnPropertyChanged("MeteringOverproof_NO_1");
                }
            }
        }

        /// <summary>
        /// 计量超偏差 细码2
        /// </summary>
        public bool MeteringOverproof_NO_2
        {
            // Plain read of the stored state for detail 2.
            get { return _MeteringOverproof_NO_2; }
            set
            {
                // Same change guard as detail 1. A repeated true causes no second AlarmMassage
                // call.
                if (_MeteringOverproof_NO_2 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_2"))
                        {
                            // Detail 2's text comes from resource AB002 and is keyed by the
                            // property name, matching the Remove in the false branch.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_2", Application.Current.FindResource("AB002").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Detail 2 uses the same scale entry as detail 1. With integer division (2
                        // - 1) / 2 = 0, so a count above 0 is enough.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // AB002 is the same key whose text was stored in ImportantAlarm above,
                            // and NO.02 with number 2 identify this detail.
                            AlarmMassage(2, "AB002", MicroScale_2412PCMS.ScaleIndex[0], "NO.02", 2);
                        }
                    }
                    else
                    {
                        // Only this detail's key is removed. Detail 1's entry is left alone even
                        // though both share a flag.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_2");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Details 1 and 2 share the Alarm_NO_1 display flag in this pattern. The flag
                    // stays set while either of the pair is on.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_1 = value || _MeteringOverproof_NO_1;
                    _MeteringOverproof_NO_2 = value;
                    OnPropertyChanged("MeteringOverproof_NO_2");
                }
            }
        }

        /// <summary>
        /// 计量超偏差 细码3
        /// </summary>
        public bool MeteringOverproof_NO_3
        {
            // Plain read of the stored state for detail 3.
            get { return _MeteringOverproof_NO_3; }
            set
            {
                if (_MeteringOverproof_NO_3 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_3", Application.Current.FindResource("AB003").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // The scale entry moves up by one for each pair: detail 3 gives (3 - 1) /
                        // 2 = 1, so at least two entries are needed. With only one entry, detail 3
                        // still appears in ImportantAlarm, but no AlarmMassage call is made.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            // Same call shape as details 1 and 2 with group code 2. Only the key,
                            // scale entry, label and number change.
                            AlarmMassage(2, "AB003", MicroScale_2412PCMS.ScaleIndex[1], "NO.03", 3);
                        }
                    }
                    else
                    {
                        // The false branch removes the key and clears the message, but makes no
                        // AlarmMassage call.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_3");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Details 3 and 4 share Alarm_NO_2. The flag stays set while either of the pair
                    // is on.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_2 = value || _MeteringOverproof_NO_4;
                    // Stored after the flag is recomputed from detail 4's field, so the order of
                    // these two lines does not change the flag's result.
                    _MeteringOverproof_NO_3 = value;
                    OnPropertyChanged("MeteringOverproof_NO_3");
                }
            }
        }

        /// <summary>
        /// 计量超偏差 细码4
        /// </summary>
        public bool MeteringOverproof_NO_4
        {
            get { return _MeteringOverproof_NO_4; }
            set
            {
                // Change guard for detail 4. Equal writes leave ImportantAlarm, the flag and
                // listeners untouched.
                if (_MeteringOverproof_NO_4 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_4", Application.Current.FindResource("AB004").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Detail 4 shares ScaleIndex[1] with detail 3: (4 - 1) / 2 = 1 with
                        // integer division.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(2, "AB004", MicroScale_2412PCMS.ScaleIndex[1], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_4");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_2 is recomputed from detail 3's field. If detail 3 is off and
                    // detail 4 turns on, Alarm_NO_2 = true || false = true. If detail 4 then turns
                    // off while detail 3 is still off, it becomes false.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_2 = value || _MeteringOverproof_NO_3;
                    _MeteringOverproof_NO_4 = value;
                    OnPropertyChanged("MeteringOverproof_NO_4");
                }
            }
        }

        /// <summary>
        /// 计量超偏差 细码5
        /// </summary>
        public bool MeteringOverproof_NO_5
        {
            get { return _MeteringOverproof_NO_5; }
            set
            {
                // Change guard for detail 5. Only a real transition touches the shared alarm
                // state.
                if (_MeteringOverproof_NO_5 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_5"))
                        {
                            // Text for detail 5 comes from resource AB005. A missing resource
                            // throws before the field is stored.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_5", Application.Current.FindResource("AB005").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Details 5 and 6 map to ScaleIndex[2], since (5 - 1) / 2 = 2, so three
                        // entries are required.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(2, "AB005", MicroScale_2412PCMS.ScaleIndex[2], "NO.05", 5);
                        }
                    }
                    else
                    {
                        // Removal is guarded by ContainsKey, so clearing a detail whose key is
                        // already gone still goes on to update the flag and the field.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_5");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_3 follows the pair 5 and 6. The flag number for detail n here is (n
                    // + 1) / 2, for example (5 + 1) / 2 = 3 and (6 + 1) / 2 = 3.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_3 = value || _MeteringOverproof_NO_6;
                    _MeteringOverproof_NO_5 = value;
                    OnPropertyChanged("MeteringOverproof_NO_5");
                }
            }
        }

        /// <summary>
        /// 计量超偏差 细码6
        /// </summary>
        public bool MeteringOverproof_NO_6
        {
            get { return _MeteringOverproof_NO_6; }
            set
            {
                // Change guard for detail 6.
                if (_MeteringOverproof_NO_6 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_6", Application.Current.FindResource("AB006").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Same scale entry as detail 5, ScaleIndex[2], guarded by a count above 2.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            // Group code 2 with key AB006, label NO.06 and number 6.
                            AlarmMassage(2, "AB006", MicroScale_2412PCMS.ScaleIndex[2], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_6");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Recomputed from detail 5's field. With detail 5 on, detail 6 turning off
                    // leaves Alarm_NO_3 true.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_3 = value || _MeteringOverproof_NO_5;
                    _MeteringOverproof_NO_6 = value;
                    OnPropertyChanged("MeteringOverproof_NO_6");
                }
            }
        }

        /// <summary>
        /// 计量超偏差 细码7
        /// </summary>
        public bool MeteringOverproof_NO_7
        {
            get { return _MeteringOverproof_NO_7; }
            set
            {
                // Change guard for detail 7, the last over-tolerance detail in this group.
                if (_MeteringOverproof_NO_7 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_7", Application.Current.FindResource("AB007").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Detail 7 maps to ScaleIndex[3], since (7 - 1) / 2 = 3, so four entries
                        // are needed before AlarmMassage is called.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            // Group code 2 with key AB007, label NO.07 and number 7.
                            AlarmMassage(2, "AB007", MicroScale_2412PCMS.ScaleIndex[3], "NO.07", 7);
                        }
                    }
                    else
                    {
                        // Clearing detail 7 removes only its own key. Alarm_NO_4 then depends on
                        // detail 8's field as well.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_7");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Detail 8 shares Alarm_NO_4, so the flag stays set while either is on.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_4 = value || _MeteringOverproof_NO_8;
                    _MeteringOverproof_NO_7 = value;
                    OnPropertyChanged("MeteringOverproof_NO_7");
                }
            }
        }
        #endregion

        #region 计量超时报警参数

        /// <summary>
        /// Timeout details map to scale entries with a different offset from the over-tolerance
        /// group: ScaleIndex[(n - 2) / 2]. For example, detail 16 gives (16 - 2) / 2 = 7.
        /// </summary>
        /// <summary>
        /// 计量超时 细码16
        /// </summary>
        public bool MeteringTimeout_NO_16
        {
            // Plain read of the stored state for detail 16.
            get { return _MeteringTimeout_NO_16; }
            set
            {
                // Change guard for detail 16. The timeout setters follow the same order of steps
                // as the over-tolerance ones.
                if (_MeteringTimeout_NO_16 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_16"))
                        {
                            // Timeout texts come from the AA resources, keyed by the property
                            // name, for example AA016 stored under MeteringTimeout_NO_16.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_16", Application.Current.FindResource("AA016").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Detail 16 reads ScaleIndex[7] and needs at least eight entries. The same
                        // (n - 1) / 2 integer mapping holds for the timeout details that follow:
                        // 17 and 18 use index 8, 19 and 20 use 9, 21 and 22 use 10, and 23 and 24
                        // use 11.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            // Group code 1 marks every timeout setter, against 2 in the
                            // over-tolerance ones. The remaining arguments keep the same order of
                            // key, scale entry, label and number.
                            AlarmMassage(1, "AA016", MicroScale_2412PCMS.ScaleIndex[7], "NO.16", 16);
                        }
                    }
                    else
                    {
                        // Clearing removes only the MeteringTimeout_NO_16 key and leaves other
                        // timeout and over-tolerance entries listed.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_16"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_16");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Detail 15 shares Alarm_NO_8, so the flag stays set while either is on.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_8 = value || _MeteringTimeout_NO_15;
                    _MeteringTimeout_NO_16 = value;
                    OnPropertyChanged("MeteringTimeout_NO_16");
                }
            }
        }

        /// <summary>
        /// 计量超时 细码17
        /// </summary>
        public bool MeteringTimeout_NO_17
        {
            get { return _MeteringTimeout_NO_17; }
            set
            {
                // Change guard for detail 17.
                if (_MeteringTimeout_NO_17 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_17"))
                        {
                            // Text for detail 17 comes from resource AA017.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_17", Application.Current.FindResource("AA017").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Detail 17 starts a new pair on ScaleIndex[8], since (17 - 1) / 2 = 8, so
                        // nine entries are required.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            // Group code 1 with key AA017, label NO.17 and number 17.
                            AlarmMassage(1, "AA017", MicroScale_2412PCMS.ScaleIndex[8], "NO.17", 17);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_17"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_17");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Details 17 and 18 share Alarm_NO_9. The flag stays set while either of the
                    // pair is on.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_9 = value || _MeteringTimeout_NO_18;
                    _MeteringTimeout_NO_17 = value;
                    OnPropertyChanged("MeteringTimeout_NO_17");
                }
            }
        }

        /// <summary>
        /// 计量超时 细码18
        /// </summary>
        public bool MeteringTimeout_NO_18
        {
            get { return _MeteringTimeout_NO_18; }
            set
            {
                // Change guard for detail 18.
                if (_MeteringTimeout_NO_18 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_18"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_18", Application.Current.FindResource("AA018").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Shares ScaleIndex[8] with detail 17: (18 - 1) / 2 = 8 with integer
                        // division.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(1, "AA018", MicroScale_2412PCMS.ScaleIndex[8], "NO.18", 18);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_18"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_18");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_9 covers 17 and 18, since (17 + 1) / 2 = (18 + 1) / 2 = 9. With 17
                    // on, clearing 18 gives false || true = true.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_9 = value || _MeteringTimeout_NO_17;
                    _MeteringTimeout_NO_18 = value;
                    OnPropertyChanged("MeteringTimeout_NO_18");
                }
            }
        }

        /// <summary>
        /// 计量超时 细码19
        /// </summary>
        public bool MeteringTimeout_NO_19
        {
            get { return _MeteringTimeout_NO_19; }
            set
            {
                // Change guard for detail 19.
                if (_MeteringTimeout_NO_19 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_19"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_19", Application.Current.FindResource("AA019").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Details 19 and 20 use ScaleIndex[9], since (19 - 1) / 2 = 9, which needs
                        // ten entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(1, "AA019", MicroScale_2412PCMS.ScaleIndex[9], "NO.19", 19);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_19"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_19");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_10 stays set while detail 20 is on, whatever value detail 19 takes.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_10 = value || _MeteringTimeout_NO_20;
                    _MeteringTimeout_NO_19 = value;
                    OnPropertyChanged("MeteringTimeout_NO_19");
                }
            }
        }

        /// <summary>
        /// 计量超时 细码20
        /// </summary>
        public bool MeteringTimeout_NO_20
        {
            get { return _MeteringTimeout_NO_20; }
            set
            {
                // Change guard for detail 20.
                if (_MeteringTimeout_NO_20 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_20"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_20", Application.Current.FindResource("AA020").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Same scale entry as detail 19, guarded by a count above 9.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(1, "AA020", MicroScale_2412PCMS.ScaleIndex[9], "NO.20", 20);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_20"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_20");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Recomputed from detail 19's field, so both setters of the pair keep
                    // Alarm_NO_10 equal to 19 OR 20.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_10 = value || _MeteringTimeout_NO_19;
                    _MeteringTimeout_NO_20 = value;
                    OnPropertyChanged("MeteringTimeout_NO_20");
                }
            }
        }

        /// <summary>
        /// 计量超时 细码21
        /// </summary>
        public bool MeteringTimeout_NO_21
        {
            get { return _MeteringTimeout_NO_21; }
            set
            {
                // Change guard for detail 21.
                if (_MeteringTimeout_NO_21 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_21"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_21", Application.Current.FindResource("AA021").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Details 21 and 22 use ScaleIndex[10], since (21 - 1) / 2 = 10, which
                        // needs eleven entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(1, "AA021", MicroScale_2412PCMS.ScaleIndex[10], "NO.21", 21);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_21"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_21");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_11 covers 21 and 22. If both are on and 21 clears, the flag stays
                    // true through detail 22's field.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_11 = value || _MeteringTimeout_NO_22;
                    _MeteringTimeout_NO_21 = value;
                    OnPropertyChanged("MeteringTimeout_NO_21");
                }
            }
        }

        /// <summary>
        /// 计量超时 细码22
        /// </summary>
        public bool MeteringTimeout_NO_22
        {
            get { return _MeteringTimeout_NO_22; }
            set
            {
                // Change guard for detail 22.
                if (_MeteringTimeout_NO_22 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_22"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_22", Application.Current.FindResource("AA022").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Same scale entry as detail 21, ScaleIndex[10].
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(1, "AA022", MicroScale_2412PCMS.ScaleIndex[10], "NO.22", 22);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_22"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_22");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Recomputed from detail 21's field, matching the partner setter.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_11 = value || _MeteringTimeout_NO_21;
                    _MeteringTimeout_NO_22 = value;
                    OnPropertyChanged("MeteringTimeout_NO_22");
                }
            }
        }

        /// <summary>
        /// 计量超时 细码23
        /// </summary>
        public bool MeteringTimeout_NO_23
        {
            get { return _MeteringTimeout_NO_23; }
            set
            {
                // Change guard for detail 23.
                if (_MeteringTimeout_NO_23 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_23"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_23", Application.Current.FindResource("AA023").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Details 23 and 24 use ScaleIndex[11], since (23 - 1) / 2 = 11, so twelve
                        // entries are required.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(1, "AA023", MicroScale_2412PCMS.ScaleIndex[11], "NO.23", 23);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_23"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_23");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_12 covers 23 and 24, since (23 + 1) / 2 = 12.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_12 = value || _MeteringTimeout_NO_24;
                    _MeteringTimeout_NO_23 = value;
                    OnPropertyChanged("MeteringTimeout_NO_23");
                }
            }
        }

        /// <summary>
        /// 计量超时 细码24
        /// </summary>
        public bool MeteringTimeout_NO_24
        {
            get { return _MeteringTimeout_NO_24; }
            set
            {
                // Change guard for detail 24, the last timeout detail in this group.
                if (_MeteringTimeout_NO_24 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_24"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringTimeout_NO_24", Application.Current.FindResource("AA024").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Same scale entry as detail 23, guarded by a count above 11. With fewer
                        // entries only the ImportantAlarm entry is added.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            // Group code 1 with key AA024, label NO.24 and number 24.
                            AlarmMassage(1, "AA024", MicroScale_2412PCMS.ScaleIndex[11], "NO.24", 24);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringTimeout_NO_24"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringTimeout_NO_24");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Recomputed from detail 23's field. Both off gives false || false = false,
                    // which clears Alarm_NO_12.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_12 = value || _MeteringTimeout_NO_23;
                    _MeteringTimeout_NO_24 = value;
                    // Raised after the shared collection and flag are updated, as in every setter
                    // here.
                    OnPropertyChanged("MeteringTimeout_NO_24");
                }
            }
        }
        #endregion
    }
    #endregion
}
