/*
 * Raises and clears machine alarms for the 2412MS weighing line: each boolean property acts only
 * when its value changes. When raised, a property adds an entry keyed by its own name, with text
 * from the application resources, to the shared ImportantAlarm collection and sends a record to
 * AlarmMassage; when cleared, it removes that entry. After either path it blanks ImportantMassage,
 * copies the state into a numbered RealTimeWeighing alarm flag, stores its backing field and
 * raises PropertyChanged. The shared state is reached through SystemClass.RealTimeValue_2412MS,
 * and scale values come from MicroScale_2412PCMS.ScaleIndex. Some flags have more than one writer:
 * Alarm_NO_1 has three, and Alarm_NO_2 and Alarm_NO_12 have two each.
 */
using AutoScale.Business.Common;
using AutoScale.Business.StationUI.OnLineManual;
using AutoScale.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {
        #region 报警属性

        /// <summary>
        /// Metering overproof alarm for NO.24, keyed by its own name with resource AB024. It reads
        /// the twelfth scale slot, ScaleIndex[11], and drives Alarm_NO_12 rather than a flag
        /// numbered 24. The record it sends to AlarmMassage carries the label "NO.24" and the
        /// number 24.
        /// </summary>
        public bool MeteringOverproof_NO_24
        {
            // The getter only returns the backing field; all side effects are in the setter, so
            // reading this property never touches the shared alarm state.
            get { return _MeteringOverproof_NO_24; }
            set
            {
                // Because the setter acts only on a real change, writing the same value again adds
                // no entry, sends no second AlarmMassage record and raises no PropertyChanged. For
                // example, writing true twice calls AlarmMassage once.
                if (_MeteringOverproof_NO_24 != value)
                {
                    if (value)
                    {
                        // The key is the property name, the same key the clear branch removes. The
                        // ContainsKey check keeps it from being added a second time if the
                        // collection already holds it.
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_24"))
                        {
                            // The alarm text is looked up when the alarm is raised. WPF's
                            // FindResource throws if the key is not in a loaded resource
                            // dictionary, so AB024 must be defined there before this alarm can be
                            // raised.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_24", Application.Current.FindResource("AB024").ToString());
                        }
                        // ImportantMassage is blanked on both raise and clear, so a message built
                        // for the previous set of important alarms never outlives a change to
                        // ImportantAlarm.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 11 makes sure index 11 exists. With fewer than twelve scale
                        // entries, the alarm entry and Alarm_NO_12 are still updated, but no
                        // AlarmMassage record is sent.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            // The first argument is a kind code: this alarm passes 2, the
                            // weight-check alarms pass 3, the motor overloads pass 4 and the
                            // failure barrel passes 0.
                            AlarmMassage(2,"AB024",MicroScale_2412PCMS.ScaleIndex[11],"NO.24",24);
                        }
                    }
                    else
                    {
                        // Clearing removes only the entry keyed by this property's name; entries
                        // added by other alarms stay in ImportantAlarm.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_24"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_24");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_12 is also written by WeightCheckingOverproof_NO_12 and
                    // MeteringOverproof_NO_23. Clearing this alarm keeps Alarm_NO_12 set while
                    // either is still raised.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_12 = value || _WeightCheckingOverproof_NO_12 || _MeteringOverproof_NO_23;
                    _MeteringOverproof_NO_24 = value;
                    // PropertyChanged is raised last, after the shared flag and the backing field
                    // are set, so a handler that reads this property or the shared alarm state
                    // sees the new values.
                    OnPropertyChanged("MeteringOverproof_NO_24");
                }
            }
        }

        //故障筒倉筒
        public bool FailureBarrel
        {
            // Failure barrel alarm, keyed "FailureBarrel" with resource AG101. Unlike the scale
            // alarms, it sends AlarmMassage a literal scale value of 0, an empty label and the
            // number 1, and it writes Alarm_NO_1 together with the scale NO.1 alarms.
            get { return _FailureBarrel; }
            set
            {
                // Same change guard as the other alarms. Setting FailureBarrel to false while it
                // is already false leaves Alarm_NO_1 untouched, even if the other two writers have
                // changed it since.
                if (_FailureBarrel != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("FailureBarrel"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("FailureBarrel", Application.Current.FindResource("AG101").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // The check needs at least one ScaleIndex entry before AlarmMassage is
                        // called, even though the scale argument passed below is the constant 0
                        // and not a value read from ScaleIndex.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(0, "AG101", 0, "",1);
                        }
                    }
                    else
                    {
                        // On clear, only the "FailureBarrel" entry is removed. The entries of
                        // WeightCheckingOverproof_NO_1 and MotorOverload_NO_1 stay even though
                        // they share the Alarm_NO_1 flag.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("FailureBarrel"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("FailureBarrel");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_1 is written here, by WeightCheckingOverproof_NO_1 and by
                    // MotorOverload_NO_1. Clearing this alarm keeps the flag set while either of
                    // the other two is still active.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_1 = value || _WeightCheckingOverproof_NO_1 || _MotorOverload_NO_1;
                    // The OR above reads only the other two fields, so the order relative to this
                    // assignment does not change the result. Trace: with _MotorOverload_NO_1 true,
                    // clearing FailureBarrel gives Alarm_NO_1 = false || false || true = true.
                    _FailureBarrel = value;
                    OnPropertyChanged("FailureBarrel");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_1
        {
            // Weight-check overproof alarm for sub-scale NO.1. The twelve weight-check properties
            // follow one pattern: property n uses resource AD0nn, ScaleIndex[n-1], label "NO.nn",
            // number n, kind 3 and flag Alarm_NO_n. For n = 1, that is AD001, ScaleIndex[0] and
            // "NO.01".
            get { return _WeightCheckingOverproof_NO_1; }
            set
            {
                if (_WeightCheckingOverproof_NO_1 != value)
                {
                    // The raise branch runs only on a false-to-true change, so AlarmMassage is
                    // called once per rising edge and not on each repeated write of true.
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_1", Application.Current.FindResource("AD001").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Reading ScaleIndex[0] needs at least one entry. With an empty
                        // ScaleIndex, the alarm is still listed and flagged, but no record is
                        // sent.
                        if (MicroScale_2412PCMS.ScaleIndex.Count()>0)
                        {
                            AlarmMassage(3,"AD001", MicroScale_2412PCMS.ScaleIndex[0],"NO.01",1);
                        }
                    }
                    else
                    {
                        // Clearing removes only this property's own entry. Alarm_NO_1 is then set
                        // to false below, even if FailureBarrel or MotorOverload_NO_1 is still
                        // raised.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_1");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // This writes the same Alarm_NO_1 flag as FailureBarrel and
                    // MotorOverload_NO_1, so the last change among those three decides its value,
                    // except that clearing FailureBarrel keeps it set while another is active.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_1 = value;
                    _WeightCheckingOverproof_NO_1 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_1");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_2
        {
            // Weight-check overproof alarm for sub-scale NO.2: resource AD002, ScaleIndex[1],
            // label "NO.02", number 2. It shares Alarm_NO_2 with MotorOverload_NO_2.
            get { return _WeightCheckingOverproof_NO_2; }
            set
            {
                if (_WeightCheckingOverproof_NO_2 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_2", Application.Current.FindResource("AD002").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 1 makes sure index 1 exists. With only one scale entry, this
                        // alarm is listed and flagged but sends no AlarmMassage record.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(3,"AD002", MicroScale_2412PCMS.ScaleIndex[1],"NO.02",2);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_2");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // MotorOverload_NO_2 writes the same Alarm_NO_2 flag, and neither writer ORs
                    // in the other. Trace: this alarm is raised, then motor overload 2 goes true
                    // and back to false, which leaves Alarm_NO_2 false while this property still
                    // reads true.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_2 = value;
                    _WeightCheckingOverproof_NO_2 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_2");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_3
        {
            // Weight-check overproof alarm for sub-scale NO.3: resource AD003, ScaleIndex[2],
            // label "NO.03", number 3 and flag Alarm_NO_3.
            get { return _WeightCheckingOverproof_NO_3; }
            set
            {
                if (_WeightCheckingOverproof_NO_3 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_3", Application.Current.FindResource("AD003").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Trace: if ScaleIndex holds exactly three entries (indexes 0 to 2), this
                        // is the highest-numbered weight check that still sends a record. NO_4
                        // onward only update the alarm list and their flags.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            AlarmMassage(3,"AD003", MicroScale_2412PCMS.ScaleIndex[2],"NO.03",3);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_3");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Unlike Alarm_NO_1, Alarm_NO_2 and Alarm_NO_12, none of the other setters in
                    // this class write Alarm_NO_3, so it follows this property's latest change.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_3 = value;
                    _WeightCheckingOverproof_NO_3 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_3");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_4
        {
            // Weight-check overproof alarm for sub-scale NO.4: resource AD004, ScaleIndex[3],
            // label "NO.04", number 4 and flag Alarm_NO_4.
            get { return _WeightCheckingOverproof_NO_4; }
            set
            {
                if (_WeightCheckingOverproof_NO_4 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_4", Application.Current.FindResource("AD004").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // The index read below is one less than the alarm number, so Count() > 3
                        // is exactly the condition for ScaleIndex[3] to exist.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            AlarmMassage(3,"AD004", MicroScale_2412PCMS.ScaleIndex[3],"NO.04",4);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_4");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_4 = value;
                    _WeightCheckingOverproof_NO_4 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_4");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_5
        {
            // Weight-check overproof alarm for sub-scale NO.5: resource AD005, ScaleIndex[4],
            // label "NO.05", number 5 and flag Alarm_NO_5.
            get { return _WeightCheckingOverproof_NO_5; }
            set
            {
                if (_WeightCheckingOverproof_NO_5 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_5", Application.Current.FindResource("AD005").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Trace: with five scale entries, Count() is 5 and 5 > 4 holds, so
                        // ScaleIndex[4] is read. With four entries, the call is skipped.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(3,"AD005", MicroScale_2412PCMS.ScaleIndex[4],"NO.05",5);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_5");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_5 = value;
                    _WeightCheckingOverproof_NO_5 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_5");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_6
        {
            // Weight-check overproof alarm for sub-scale NO.6: resource AD006, ScaleIndex[5],
            // label "NO.06", number 6 and flag Alarm_NO_6.
            get { return _WeightCheckingOverproof_NO_6; }
            set
            {
                if (_WeightCheckingOverproof_NO_6 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_6", Application.Current.FindResource("AD006").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 5 makes sure ScaleIndex[5] exists before it is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(3,"AD006", MicroScale_2412PCMS.ScaleIndex[5],"NO.06",6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_6");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_6 = value;
                    _WeightCheckingOverproof_NO_6 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_6");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_7
        {
            // Weight-check overproof alarm for sub-scale NO.7: resource AD007, ScaleIndex[6],
            // label "NO.07", number 7 and flag Alarm_NO_7.
            get { return _WeightCheckingOverproof_NO_7; }
            set
            {
                if (_WeightCheckingOverproof_NO_7 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_7", Application.Current.FindResource("AD007").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 6 makes sure ScaleIndex[6] exists before it is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(3,"AD007", MicroScale_2412PCMS.ScaleIndex[6],"NO.07",7);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_7");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_7 = value;
                    _WeightCheckingOverproof_NO_7 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_7");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_8
        {
            // Weight-check overproof alarm for sub-scale NO.8: resource AD008, ScaleIndex[7],
            // label "NO.08", number 8 and flag Alarm_NO_8.
            get { return _WeightCheckingOverproof_NO_8; }
            set
            {
                if (_WeightCheckingOverproof_NO_8 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_8", Application.Current.FindResource("AD008").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 7 makes sure ScaleIndex[7] exists before it is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(3,"AD008", MicroScale_2412PCMS.ScaleIndex[7],"NO.08",8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_8");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_8 = value;
                    _WeightCheckingOverproof_NO_8 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_8");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_9
        {
            // Weight-check overproof alarm for sub-scale NO.9: resource AD009, ScaleIndex[8],
            // label "NO.09", number 9 and flag Alarm_NO_9.
            get { return _WeightCheckingOverproof_NO_9; }
            set
            {
                if (_WeightCheckingOverproof_NO_9 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_9", Application.Current.FindResource("AD009").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 8 makes sure ScaleIndex[8] exists before it is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(3,"AD009", MicroScale_2412PCMS.ScaleIndex[8],"NO.09",9);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_9");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_9 = value;
                    _WeightCheckingOverproof_NO_9 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_9");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_10
        {
            // Weight-check overproof alarm for sub-scale NO.10: resource AD010, ScaleIndex[9],
            // label "NO.10", number 10 and flag Alarm_NO_10.
            get { return _WeightCheckingOverproof_NO_10; }
            set
            {
                if (_WeightCheckingOverproof_NO_10 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_10", Application.Current.FindResource("AD010").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 9 makes sure ScaleIndex[9] exists before it is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(3,"AD010", MicroScale_2412PCMS.ScaleIndex[9],"NO.10",10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_10");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_10 = value;
                    _WeightCheckingOverproof_NO_10 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_10");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_11
        {
            // Weight-check overproof alarm for sub-scale NO.11: resource AD011, ScaleIndex[10],
            // label "NO.11", number 11 and flag Alarm_NO_11.
            get { return _WeightCheckingOverproof_NO_11; }
            set
            {
                if (_WeightCheckingOverproof_NO_11 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_11", Application.Current.FindResource("AD011").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 10 makes sure ScaleIndex[10] exists before it is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(3,"AD011", MicroScale_2412PCMS.ScaleIndex[10],"NO.11",11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_11");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_11 = value;
                    _WeightCheckingOverproof_NO_11 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_11");
                }
            }
        }

        //子料秤 NO.1~12 正確檢量計量移動
        public bool WeightCheckingOverproof_NO_12
        {
            // Weight-check overproof alarm for sub-scale NO.12: resource AD012, ScaleIndex[11],
            // label "NO.12", number 12. It reads the same scale slot and writes the same
            // Alarm_NO_12 flag as MeteringOverproof_NO_24.
            get { return _WeightCheckingOverproof_NO_12; }
            set
            {
                if (_WeightCheckingOverproof_NO_12 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_12", Application.Current.FindResource("AD012").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // This is the same Count() > 11 test that MeteringOverproof_NO_24 uses, so
                        // both alarms either send their records or skip them for a given
                        // ScaleIndex length.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(3,"AD012", MicroScale_2412PCMS.ScaleIndex[11],"NO.12",12);
                        }
                    }
                    else
                    {
                        // Clearing sets Alarm_NO_12 to false below, with no OR, even if
                        // MeteringOverproof_NO_24 is still raised.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_12");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // This writes the same Alarm_NO_12 flag as MeteringOverproof_NO_24, so the
                    // last change of either decides its value, except that clearing
                    // MeteringOverproof_NO_24 keeps it set while this alarm is active.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_12 = value;
                    _WeightCheckingOverproof_NO_12 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_12");
                }
            }
        }

        //馬達 1~2 過載
        public bool MotorOverload_NO_1
        {
            // Motor overload alarm for motor 1: resource AC001, kind 4, ScaleIndex[0], label
            // "NO.01", number 1. AlarmMassage gets the same scale value and number as
            // WeightCheckingOverproof_NO_1, with a different kind and resource key.
            get { return _MotorOverload_NO_1; }
            set
            {
                if (_MotorOverload_NO_1 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_1", Application.Current.FindResource("AC001").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 0 makes sure ScaleIndex[0] exists. With an empty ScaleIndex,
                        // the overload is still listed and flagged but sends no record.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(4,"AC001", MicroScale_2412PCMS.ScaleIndex[0],"NO.01",1);
                        }
                    }
                    else
                    {
                        // Only this alarm's own entry is removed. Entries for FailureBarrel or
                        // WeightCheckingOverproof_NO_1 stay, even though all three share
                        // Alarm_NO_1.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_1");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // This writes the same Alarm_NO_1 flag as FailureBarrel and
                    // WeightCheckingOverproof_NO_1, so the last change among those three decides
                    // its value, except that clearing FailureBarrel keeps it set while another
                    // is active.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_1 = value;
                    _MotorOverload_NO_1 = value;
                    OnPropertyChanged("MotorOverload_NO_1");
                }
            }
        }

        //馬達 1~2 過載
        public bool MotorOverload_NO_2
        {
            // Motor overload alarm for motor 2: resource AC002, kind 4, ScaleIndex[1], label
            // "NO.02", number 2. It shares Alarm_NO_2 with WeightCheckingOverproof_NO_2.
            get { return _MotorOverload_NO_2; }
            set
            {
                if (_MotorOverload_NO_2 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_2", Application.Current.FindResource("AC002").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // Count() > 1 makes sure ScaleIndex[1] exists before it is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            AlarmMassage(4,"AC002", MicroScale_2412PCMS.ScaleIndex[1],"NO.02",2);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_2");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // There is no OR with _WeightCheckingOverproof_NO_2 here. Clearing this
                    // overload sets Alarm_NO_2 to false, and raising it sets true, whatever the
                    // weight-check alarm on scale NO.2 holds.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_2 = value;
                    _MotorOverload_NO_2 = value;
                    // PropertyChanged comes after the backing field is set, matching the other
                    // alarms, so bound views read the updated value.
                    OnPropertyChanged("MotorOverload_NO_2");
                }
            }
        }
        #endregion
    }
}
