/*
 * Turns per-position alarm bits into shared alarm state. There are two kinds of bit: an over-limit
 * check weight and a motor overload. The state lives under SystemClass.RealTimeValue_2412: keyed
 * text entries go into MachineAlarm.ImportantAlarm, Alarm_NO_n flags into RealTimeWeighing, and
 * AlarmMassage calls carry the scale entry taken from MicroScale_2412.ScaleIndex. Every setter
 * runs the same sequence and ignores writes that do not change the stored value. On a rise it adds
 * an entry whose text comes from an application resource and calls AlarmMassage if ScaleIndex is
 * long enough; on a fall it removes that entry. Either way it then clears ImportantMassage and
 * writes the Alarm_NO_n flag, then the backing field, and raises PropertyChanged last. Positions 2
 * to 6 each have an overproof and a motor-overload property, and both write the same Alarm_NO_n
 * flag.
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
    public partial class AlarmNotify_2412 : INotifyPropertyChanged
    {
        /// <summary>
        /// Over-limit check weight alarm for position 2. The getter only returns the backing field,
        /// so reading it never touches ImportantAlarm, ImportantMassage or the Alarm_NO_2 flag.
        /// </summary>
        public bool WeightCheckingOverproof_NO_2
        {
            get
            {
                return _WeightCheckingOverproof_NO_2;
            }
            // The steps below run in a fixed order: alarm entry, ImportantMassage, shared flag,
            // backing field, change event. Listeners of the event therefore see every other piece
            // of state already updated.
            set
            {
                // Only a real change runs the body. Writing true twice adds nothing, makes no
                // second AlarmMassage call and raises no second event.
                if (_WeightCheckingOverproof_NO_2 != value)
                {

 
                        // True means this alarm has just risen and false that it has just cleared.
                        // Both branches work on the same key, the property's own name.
                        if (value)
                        {
                            // The key is the property name and the text comes from the AD002
                            // application resource. The ContainsKey check stops an existing key
                            // from being added again. FindResource throws if the resource is not
                            // defined; the setter then stops here and the backing field keeps its
                            // old value.
                            if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_2"))
                                SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_2", Application.Current.FindResource("AD002").ToString());
                            // ImportantMassage is reset to an empty string on every rise and every
                            // fall. Whatever text it held is dropped each time this position's
                            // alarm changes state.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                            // ScaleIndex counts from zero while positions count from one, so
                            // position 2 reads element 1 and needs at least two entries. With one
                            // entry the call is skipped, but the ImportantAlarm entry, the flag
                            // and the event still happen. The arguments are the alarm kind cast to
                            // int, the same resource key, the scale entry, the padded label NO.02
                            // and the plain number 2.
                            if (MicroScale_2412.ScaleIndex.Count() > 1) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD002", MicroScale_2412.ScaleIndex[1], "NO.02", 2);

                        }
                        else
                        {
                            // Only this property's own key is removed. A MotorOverload_NO_2 entry
                            // is stored under its own key and stays in ImportantAlarm.
                            if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_2"))
                                SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_2");
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        }
                        // Alarm_NO_2 is also written by MotorOverload_NO_2, so it holds the value
                        // last written by either of the two properties.
                        SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_2 = value;
                    
                    // The backing field is stored after the shared state, so the getter agrees
                    // with ImportantAlarm and Alarm_NO_2 by the time the event fires.
                    _WeightCheckingOverproof_NO_2 = value;
                    // The string is the property's own name. It is a plain literal the compiler
                    // does not check, so it must be changed along with any rename of the property.
                    OnPropertyChanged("WeightCheckingOverproof_NO_2");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 3. It follows the same sequence as position
        /// 2, with resource AD003 and element 2 of ScaleIndex.
        /// </summary>
        public bool WeightCheckingOverproof_NO_3
        {
            get
            {
                return _WeightCheckingOverproof_NO_3;
            }
            set
            {
                // Unchanged writes are ignored, so ImportantMassage is only cleared when this
                // alarm actually flips.
                if (_WeightCheckingOverproof_NO_3 != value)
                {
                    if (value)
                    {
                        // If the key is already present its existing text is kept, and the rest of
                        // the rise still runs.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_3"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_3", Application.Current.FindResource("AD003").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The guard Count() > 2 makes sure ScaleIndex[2] exists. With three
                        // entries the call runs; with two it is skipped.
                        if (MicroScale_2412.ScaleIndex.Count() > 2) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD003", MicroScale_2412.ScaleIndex[2], "NO.03", 3);
                    }
                    else
                    {
                        // If the key is already gone, the removal is skipped and the rest of the
                        // fall still runs.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_3"))
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_3");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_3 is shared with MotorOverload_NO_3, which writes the same flag.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_3 = value;
                    _WeightCheckingOverproof_NO_3 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_3");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 4, using resource AD004 and label NO.04.
        /// </summary>
        public bool WeightCheckingOverproof_NO_4
        {
            get
            {
                return _WeightCheckingOverproof_NO_4;
            }
            set
            {
                // A false written while the field is already false does nothing, so clearing an
                // alarm that never rose leaves ImportantMassage untouched.
                if (_WeightCheckingOverproof_NO_4 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_4"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_4", Application.Current.FindResource("AD004").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 3, so ScaleIndex needs four entries. The guard is
                        // only checked when the alarm rises. If the list was too short at that
                        // moment, AlarmMassage is not called for that rise even if the list grows
                        // later. Only the next false-to-true change tries again.
                        if (MicroScale_2412.ScaleIndex.Count() > 3) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD004", MicroScale_2412.ScaleIndex[3], "NO.04", 4);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_4"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_4");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_4 is shared with MotorOverload_NO_4.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_4 = value;
                    _WeightCheckingOverproof_NO_4 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_4");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 5, using resource AD005.
        /// </summary>
        public bool WeightCheckingOverproof_NO_5
        {
            get
            {
                return _WeightCheckingOverproof_NO_5;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_5 != value)
                {
                    if (value)
                    {
                        // The text stored in ImportantAlarm is the resource value converted with
                        // ToString at the moment of the rise. A later change to the resource does
                        // not update an entry that is already stored.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_5"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_5", Application.Current.FindResource("AD005").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 4 and needs at least five entries. The label passed
                        // is NO.05 with a leading zero, while the last argument is the unpadded
                        // number 5.
                        if (MicroScale_2412.ScaleIndex.Count() > 4) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD005", MicroScale_2412.ScaleIndex[4], "NO.05", 5);
                    }
                    else
                    {
                        // On a fall the stored text is removed with its key, so ImportantAlarm
                        // keeps no record of this alarm once it clears.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_5"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_5");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_5 is shared with MotorOverload_NO_5.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_5 = value;
                    _WeightCheckingOverproof_NO_5 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_5");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 6, using resource AD006 and element 5 of
        /// ScaleIndex.
        /// </summary>
        public bool WeightCheckingOverproof_NO_6
        {
            get
            {
                return _WeightCheckingOverproof_NO_6;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_6 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_6"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_6", Application.Current.FindResource("AD006").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs six entries. For example, with five entries the
                        // dictionary entry is added but AlarmMassage is not called.
                        if (MicroScale_2412.ScaleIndex.Count() > 5) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD006", MicroScale_2412.ScaleIndex[5], "NO.06", 6);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_6"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_6");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_6 is shared with MotorOverload_NO_6.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_6 = value;
                    _WeightCheckingOverproof_NO_6 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_6");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 7, using resource AD007 and label NO.07.
        /// </summary>
        public bool WeightCheckingOverproof_NO_7
        {
            get
            {
                return _WeightCheckingOverproof_NO_7;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_7 != value)
                {
                    if (value)
                    {
                        // The key string and the property name must stay identical. The fall
                        // branch removes the entry by the same literal, and a mismatch would leave
                        // the entry in place after the alarm clears.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_7"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_7", Application.Current.FindResource("AD007").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 6, so ScaleIndex needs at least seven entries.
                        if (MicroScale_2412.ScaleIndex.Count() > 6) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD007", MicroScale_2412.ScaleIndex[6], "NO.07", 7);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_7"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_7");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // The position flag is written on both rise and fall, after ImportantAlarm has
                    // been updated.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_7 = value;
                    _WeightCheckingOverproof_NO_7 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_7");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 8, using resource AD008.
        /// </summary>
        public bool WeightCheckingOverproof_NO_8
        {
            get
            {
                return _WeightCheckingOverproof_NO_8;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_8 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_8"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_8", Application.Current.FindResource("AD008").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 7, so ScaleIndex needs eight entries. The alarm kind
                        // passed is MotorAlarm.CheckOverWeight cast to int, the same value every
                        // check-weight property passes.
                        if (MicroScale_2412.ScaleIndex.Count() > 7) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD008", MicroScale_2412.ScaleIndex[7], "NO.08", 8);
                    }
                    else
                    {
                        // The ContainsKey check makes the fall tolerate a missing key.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_8"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_8");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_8 follows this property's value.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_8 = value;
                    _WeightCheckingOverproof_NO_8 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_8");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 9, using resource AD009.
        /// </summary>
        public bool WeightCheckingOverproof_NO_9
        {
            get
            {
                return _WeightCheckingOverproof_NO_9;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_9 != value)
                {
                    if (value)
                    {
                        // AD009 serves twice: it is the resource looked up for the entry text
                        // here, and the key handed to AlarmMassage two lines below.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_9"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_9", Application.Current.FindResource("AD009").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 8, so ScaleIndex needs nine entries.
                        if (MicroScale_2412.ScaleIndex.Count() > 8) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD009", MicroScale_2412.ScaleIndex[8], "NO.09", 9);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_9"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_9");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_9 is written after the dictionary update, on both rise and fall.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_9 = value;
                    _WeightCheckingOverproof_NO_9 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_9");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 10.
        /// </summary>
        public bool WeightCheckingOverproof_NO_10
        {
            get
            {
                return _WeightCheckingOverproof_NO_10;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_10 != value)
                {
                    if (value)
                    {
                        // Two-digit positions need no extra zero: the resource is AD010 and the
                        // label below is NO.10, the same width as NO.01 to NO.09.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_10"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_10", Application.Current.FindResource("AD010").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 9, so ScaleIndex needs ten entries.
                        if (MicroScale_2412.ScaleIndex.Count() > 9) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD010", MicroScale_2412.ScaleIndex[9], "NO.10", 10);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_10"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_10");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_10 mirrors the new value before the backing field is stored.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_10 = value;
                    _WeightCheckingOverproof_NO_10 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_10");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 11, using resource AD011 and label NO.11.
        /// </summary>
        public bool WeightCheckingOverproof_NO_11
        {
            get
            {
                return _WeightCheckingOverproof_NO_11;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_11 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_11"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_11", Application.Current.FindResource("AD011").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 10, so ScaleIndex needs eleven entries.
                        if (MicroScale_2412.ScaleIndex.Count() > 10) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD011", MicroScale_2412.ScaleIndex[10], "NO.11", 11);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_11"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_11");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_11 follows this property's value.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_11 = value;
                    _WeightCheckingOverproof_NO_11 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_11");
                }
            }
        }

        /// <summary>
        /// Over-limit check weight alarm for position 12, the highest position number here.
        /// </summary>
        public bool WeightCheckingOverproof_NO_12
        {
            get
            {
                return _WeightCheckingOverproof_NO_12;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_12 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_12"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_12", Application.Current.FindResource("AD012").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 11, so ScaleIndex needs twelve entries. A shorter
                        // list still gets the ImportantAlarm entry, the Alarm_NO_12 flag and the
                        // change event, just without the AlarmMassage call.
                        if (MicroScale_2412.ScaleIndex.Count() > 11) AlarmMassage((int)MotorAlarm.CheckOverWeight, "AD012", MicroScale_2412.ScaleIndex[11], "NO.12", 12);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_12"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_12");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_12 follows this property's value.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_12 = value;
                    _WeightCheckingOverproof_NO_12 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_12");
                }
            }
        }

        /// <summary>
        /// Motor overload alarm for position 1. It runs the same sequence as the check-weight
        /// properties but passes MotorAlarm.MotorOverLoad and resource AC001 and uses its own key.
        /// An overload and an overproof on one position are therefore two separate ImportantAlarm
        /// entries.
        /// </summary>
        public bool MotorOverload_NO_1
        {
            get
            {
                return _MotorOverload_NO_1;
            }
            set
            {
                // Only a real change runs the body, so a held overload produces one AlarmMassage
                // call, not one per write.
                if (_MotorOverload_NO_1 != value)
                {
                    if (value)
                    {
                        // The key MotorOverload_NO_1 differs from every check-weight key, so both
                        // kinds can be present in ImportantAlarm at the same time.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_1"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_1", Application.Current.FindResource("AC001").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Count() > 0 only rules out an empty ScaleIndex. This is the loosest
                        // guard here: any single entry is enough for element 0.
                        if (MicroScale_2412.ScaleIndex.Count() > 0) AlarmMassage((int)MotorAlarm.MotorOverLoad, "AC001", MicroScale_2412.ScaleIndex[0], "NO.01", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_1"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_1");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_1 is set even when AlarmMassage was skipped because ScaleIndex was
                    // empty.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_1 = value;
                    _MotorOverload_NO_1 = value;
                    // The string is the property's own name and must change along with any rename.
                    OnPropertyChanged("MotorOverload_NO_1");
                }
            }
        }

        /// <summary>
        /// Motor overload alarm for position 2, using resource AC002 and element 1 of ScaleIndex.
        /// </summary>
        public bool MotorOverload_NO_2
        {
            get
            {
                return _MotorOverload_NO_2;
            }
            set
            {
                if (_MotorOverload_NO_2 != value)
                {
                    if (value)
                    {
                        // The entry is stored under MotorOverload_NO_2, separate from the
                        // WeightCheckingOverproof_NO_2 entry that position 2 may hold at the same
                        // time.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_2"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_2", Application.Current.FindResource("AC002").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs two entries. This is the same element the position 2
                        // check-weight alarm reads, but the alarm kind differs.
                        if (MicroScale_2412.ScaleIndex.Count() > 1) AlarmMassage((int)MotorAlarm.MotorOverLoad, "AC002", MicroScale_2412.ScaleIndex[1], "NO.02", 2);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_2"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_2");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // This writes the same Alarm_NO_2 flag as WeightCheckingOverproof_NO_2; the
                    // flag holds whichever value was written last.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_2 = value;
                    _MotorOverload_NO_2 = value;
                    OnPropertyChanged("MotorOverload_NO_2");
                }
            }
        }

        /// <summary>
        /// Motor overload alarm for position 3, using resource AC003 and label NO.03.
        /// </summary>
        public bool MotorOverload_NO_3
        {
            get
            {
                return _MotorOverload_NO_3;
            }
            set
            {
                if (_MotorOverload_NO_3 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_3"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_3", Application.Current.FindResource("AC003").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 2, so ScaleIndex needs three entries.
                        if (MicroScale_2412.ScaleIndex.Count() > 2) AlarmMassage((int)MotorAlarm.MotorOverLoad, "AC003", MicroScale_2412.ScaleIndex[2], "NO.03", 3);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_3"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_3");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_3 is shared with WeightCheckingOverproof_NO_3.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_3 = value;
                    _MotorOverload_NO_3 = value;
                    OnPropertyChanged("MotorOverload_NO_3");
                }
            }
        }

        /// <summary>
        /// Motor overload alarm for position 4, using resource AC004.
        /// </summary>
        public bool MotorOverload_NO_4
        {
            get
            {
                return _MotorOverload_NO_4;
            }
            set
            {
                if (_MotorOverload_NO_4 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_4"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_4", Application.Current.FindResource("AC004").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 3, so ScaleIndex needs four entries. As with every
                        // guard here, a skipped call is not made up for later.
                        if (MicroScale_2412.ScaleIndex.Count() > 3) AlarmMassage((int)MotorAlarm.MotorOverLoad, "AC004", MicroScale_2412.ScaleIndex[3], "NO.04", 4);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_4"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_4");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_4 is shared with WeightCheckingOverproof_NO_4.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_4 = value;
                    _MotorOverload_NO_4 = value;
                    OnPropertyChanged("MotorOverload_NO_4");
                }
            }
        }

        /// <summary>
        /// Motor overload alarm for position 5, using resource AC005.
        /// </summary>
        public bool MotorOverload_NO_5
        {
            get
            {
                return _MotorOverload_NO_5;
            }
            set
            {
                if (_MotorOverload_NO_5 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_5"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_5", Application.Current.FindResource("AC005").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 4, so ScaleIndex needs five entries.
                        if (MicroScale_2412.ScaleIndex.Count() > 4) AlarmMassage((int)MotorAlarm.MotorOverLoad, "AC005", MicroScale_2412.ScaleIndex[4], "NO.05", 5);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_5"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_5");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_5 is shared with WeightCheckingOverproof_NO_5.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_5 = value;
                    _MotorOverload_NO_5 = value;
                    OnPropertyChanged("MotorOverload_NO_5");
                }
            }
        }

        /// <summary>
        /// Motor overload alarm for position 6, using resource AC006 and label NO.06.
        /// </summary>
        public bool MotorOverload_NO_6
        {
            get
            {
                return _MotorOverload_NO_6;
            }
            set
            {
                if (_MotorOverload_NO_6 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_6"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_6", Application.Current.FindResource("AC006").ToString());
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This reads element 5, so ScaleIndex needs six entries.
                        if (MicroScale_2412.ScaleIndex.Count() > 5) AlarmMassage((int)MotorAlarm.MotorOverLoad, "AC006", MicroScale_2412.ScaleIndex[5], "NO.06", 6);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_6"))
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_6");
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_6 is shared with WeightCheckingOverproof_NO_6; the flag holds the
                    // value last written by either property.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_6 = value;
                    _MotorOverload_NO_6 = value;
                    OnPropertyChanged("MotorOverload_NO_6");
                }
            }
        }

    }
}
