using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI;
using AutoScale.Model;
using System.ComponentModel;
using System.Linq;
using AutoScale.Business.StationUI.OnLineManual;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotifyMS : INotifyPropertyChanged
    {
        /// <summary>
        /// Raising this records the metering over-limit alarm for scale 15, sends a message with
        /// ScaleIndex entry 7 and sets Alarm_NO_8. Clearing it removes the entry and clears that
        /// flag.
        /// </summary>
        public bool MeteringOverproof_NO_15
        {
            get
            {
                return _MeteringOverproof_NO_15;
            }
            set
            {
                // The equality guard means a repeated write of the same value adds nothing, sends
                // no second alarm message and raises no change notification, so a level-held input
                // only acts on its edges.
                if (_MeteringOverproof_NO_15 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_15"))
                        {
                            // The ContainsKey check keeps Add from throwing on a duplicate key
                            // when the dictionary already holds this alarm. The text comes from
                            // the application resources under key AB015, so FindResource throws if
                            // that key is absent.
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_15", System.Windows.Application.Current.FindResource("AB015").ToString());
                        }
                        // The shared important message is reset whenever any alarm is raised or
                        // cleared.
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Metering scales map in pairs onto ScaleIndex: 15 and 16 use entry 7, 17
                        // and 18 use entry 8, and 19 and 20 use entry 9. The count check keeps the
                        // lookup in range. With fewer than eight entries, the alarm is still
                        // recorded and flagged, but no message is sent.
                        if (MicroScalePCMS.ScaleIndex.Count() > 7)
                        {
                            //发送报警消息
                            AlarmMassage(2, "AB015", MicroScalePCMS.ScaleIndex[7], "NO.15", 15);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_15"))
                        {
                            // The key is removed only if present, so clearing an alarm that was
                            // never recorded does nothing to the dictionary.
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_15");
                        }
                        // The shared message is reset on clearing as well as on raising.
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // Scales 15 and 16 both write Alarm_NO_8, which WeightCheckingOverproof_NO_8
                    // also writes. The flag stays set while either of the pair is raised;
                    // otherwise it holds whatever the most recent of these setters stored.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_8 = value || _MeteringOverproof_NO_16;
                    // The backing field is stored after the dictionary, message and flag updates.
                    // An exception in those steps therefore leaves the old value in place.
                    this._MeteringOverproof_NO_15 = value;
                    // The view is notified last, so bound controls read the alarm only after the
                    // dictionary and live flag already reflect it.
                    OnPropertyChanged("MeteringOverproof_NO_15");
                }
            }
        }

        public bool MeteringOverproof_NO_16
        {
            get
            {
                return _MeteringOverproof_NO_16;
            }
            set
            {
                if (_MeteringOverproof_NO_16 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_16"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_16", System.Windows.Application.Current.FindResource("AB016").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 16 reads the same ScaleIndex entry as scale 15 (index 7), so both
                        // need at least eight entries before a message goes out.
                        if (MicroScalePCMS.ScaleIndex.Count() > 7)
                        {
                            //发送报警消息
                            AlarmMassage(2, "AB016", MicroScalePCMS.ScaleIndex[7], "NO.16", 16);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_16"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_16");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // Shares Alarm_NO_8 with MeteringOverproof_NO_15 and
                    // WeightCheckingOverproof_NO_8; the flag stays set while either of the pair
                    // is raised, otherwise the last setter to run decides it.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_8 = value || _MeteringOverproof_NO_15;
                    this._MeteringOverproof_NO_16 = value;
                    OnPropertyChanged("MeteringOverproof_NO_16");
                }
            }
        }

        public bool MeteringOverproof_NO_17
        {
            get
            {
                return _MeteringOverproof_NO_17;
            }
            set
            {
                if (_MeteringOverproof_NO_17 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_17"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_17", System.Windows.Application.Current.FindResource("AB017").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scales 17 and 18 read ScaleIndex entry 8, so a message needs at least
                        // nine entries.
                        if (MicroScalePCMS.ScaleIndex.Count() > 8)
                        {
                            //发送报警消息
                            AlarmMassage(2, "AB017", MicroScalePCMS.ScaleIndex[8], "NO.17", 17);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_17"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_17");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // Scales 17 and 18 both write Alarm_NO_9, as does
                    // WeightCheckingOverproof_NO_9. The flag stays set while either of the pair
                    // is raised; otherwise it follows the most recent of the three writes.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_9 = value || _MeteringOverproof_NO_18;
                    this._MeteringOverproof_NO_17 = value;
                    OnPropertyChanged("MeteringOverproof_NO_17");
                }
            }
        }

        public bool MeteringOverproof_NO_18
        {
            get
            {
                return _MeteringOverproof_NO_18;
            }
            set
            {
                if (_MeteringOverproof_NO_18 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_18"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_18", System.Windows.Application.Current.FindResource("AB018").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (MicroScalePCMS.ScaleIndex.Count() > 8)
                        {
                            //发送报警消息
                            AlarmMassage(2, "AB018", MicroScalePCMS.ScaleIndex[8], "NO.18", 18);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_18"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_18");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // Shares Alarm_NO_9 with MeteringOverproof_NO_17 and
                    // WeightCheckingOverproof_NO_9; the flag stays set while either of the pair
                    // is raised, otherwise the last setter to run decides it.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_9 = value || _MeteringOverproof_NO_17;
                    this._MeteringOverproof_NO_18 = value;
                    OnPropertyChanged("MeteringOverproof_NO_18");
                }
            }
        }

        public bool MeteringOverproof_NO_19
        {
            get
            {
                return _MeteringOverproof_NO_19;
            }
            set
            {
                if (_MeteringOverproof_NO_19 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_19"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_19", System.Windows.Application.Current.FindResource("AB019").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scales 19 and 20 read ScaleIndex entry 9, so a message needs at least
                        // ten entries.
                        if (MicroScalePCMS.ScaleIndex.Count() > 9)
                        {
                            //发送报警消息
                            AlarmMassage(2, "AB019", MicroScalePCMS.ScaleIndex[9], "NO.19", 19);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_19"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_19");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // Scales 19 and 20 both write Alarm_NO_10, as does
                    // WeightCheckingOverproof_NO_10. The flag stays set while either of the pair
                    // is raised; otherwise it follows the most recent of the three writes.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_10 = value || _MeteringOverproof_NO_20;
                    this._MeteringOverproof_NO_19 = value;
                    OnPropertyChanged("MeteringOverproof_NO_19");
                }
            }
        }

        public bool MeteringOverproof_NO_20
        {
            get
            {
                return _MeteringOverproof_NO_20;
            }
            set
            {
                if (_MeteringOverproof_NO_20 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_20"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_20", System.Windows.Application.Current.FindResource("AB020").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (MicroScalePCMS.ScaleIndex.Count() > 9)
                        {
                            //发送报警消息
                            AlarmMassage(2, "AB020", MicroScalePCMS.ScaleIndex[9], "NO.20", 20);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_20"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_20");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // Shares Alarm_NO_10 with MeteringOverproof_NO_19 and
                    // WeightCheckingOverproof_NO_10; the flag stays set while either of the pair
                    // is raised, otherwise the last setter to run decides it.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_10 = value || _MeteringOverproof_NO_19;
                    this._MeteringOverproof_NO_20 = value;
                    OnPropertyChanged("MeteringOverproof_NO_20");
                }
            }
        }

        /// <summary>
        /// Raising this records the failed-barrel alarm. Unlike the scale alarms, it sends a
        /// message of kind 0 with no scale index or label, and it drives Alarm_NO_1.
        /// </summary>
        public bool FailureBarrel
        {
            get
            {
                return _FailureBarrel;
            }
            set
            {
                if (_FailureBarrel != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("FailureBarrel"))
                        {
                            // The text is looked up under resource key AG101. A missing key makes
                            // FindResource throw before any flag or backing field is updated.
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("FailureBarrel", System.Windows.Application.Current.FindResource("AG101").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // The count check only requires the scale list to be non-empty; the
                        // message itself passes a literal 0 and an empty label instead of a
                        // ScaleIndex entry.
                        if (MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            //发送报警消息
                            AlarmMassage(0, "AG101", 0, "", 1);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("FailureBarrel"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("FailureBarrel");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // FailureBarrel writes Alarm_NO_1, which WeightCheckingOverproof_NO_1 and
                    // MotorOverload_NO_1 also write. Clearing this alarm keeps the flag set while
                    // either of the other two is still active.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_1 = value || _WeightCheckingOverproof_NO_1 || _MotorOverload_NO_1;
                    this._FailureBarrel = value;
                    OnPropertyChanged("FailureBarrel");
                }
            }
        }

        /// <summary>
        /// Check-weighing scale N (1 to 10) sends a message of kind 3 with ScaleIndex entry N-1 and
        /// drives Alarm_NO_N. The metering alarms use kind 2 instead.
        /// </summary>
        public bool WeightCheckingOverproof_NO_1
        {
            get
            {
                return _WeightCheckingOverproof_NO_1;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_1 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_1"))
                        {
                            // The text is looked up under resource key AD001. A missing key throws
                            // here, which leaves the backing field unchanged, so the next write
                            // retries.
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_1", System.Windows.Application.Current.FindResource("AD001").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Check-weighing scale N reads ScaleIndex entry N-1, so scale 1 needs at
                        // least one entry. With an empty list, the alarm is still recorded but no
                        // message is sent.
                        if (MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD001", MicroScalePCMS.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_1"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_1");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // Shares Alarm_NO_1 with FailureBarrel, so the last setter to run decides the
                    // flag, except that clearing FailureBarrel keeps it set while this alarm is
                    // active.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_1 = value;
                    this._WeightCheckingOverproof_NO_1 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_1");
                }
            }
        }

        public bool WeightCheckingOverproof_NO_2
        {
            get
            {
                return _WeightCheckingOverproof_NO_2;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_2 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_2"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_2", System.Windows.Application.Current.FindResource("AD002").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 2 uses ScaleIndex entry 1, so a message needs at least two
                        // entries.
                        if (MicroScalePCMS.ScaleIndex.Count() > 1)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD002", MicroScalePCMS.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_2"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_2");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_2 = value;
                    this._WeightCheckingOverproof_NO_2 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_2");
                }
            }
        }

        public bool WeightCheckingOverproof_NO_3
        {
            get
            {
                return _WeightCheckingOverproof_NO_3;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_3 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_3"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_3", System.Windows.Application.Current.FindResource("AD003").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 3 uses ScaleIndex entry 2, so a message needs at least three
                        // entries.
                        if (MicroScalePCMS.ScaleIndex.Count() > 2)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD003", MicroScalePCMS.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_3"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_3");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_3 = value;
                    this._WeightCheckingOverproof_NO_3 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_3");
                }
            }
        }

        public bool WeightCheckingOverproof_NO_4
        {
            get
            {
                return _WeightCheckingOverproof_NO_4;
            }
            set
            {
                if (_WeightCheckingOverproof_NO_4 != value)
                {
                    if (value)
                    {
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_4"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_4", System.Windows.Application.Current.FindResource("AD004").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 4 uses ScaleIndex entry 3, so a message needs at least four
                        // entries.
                        if (MicroScalePCMS.ScaleIndex.Count() > 3)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD004", MicroScalePCMS.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_4"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_4");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_4 = value;
                    this._WeightCheckingOverproof_NO_4 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_4");
                }
            }
        }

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
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_5"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_5", System.Windows.Application.Current.FindResource("AD005").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 5 uses ScaleIndex entry 4, so a message needs at least five
                        // entries.
                        if (MicroScalePCMS.ScaleIndex.Count() > 4)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD005", MicroScalePCMS.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_5"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_5");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_5 = value;
                    this._WeightCheckingOverproof_NO_5 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_5");
                }
            }
        }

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
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_6"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_6", System.Windows.Application.Current.FindResource("AD006").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 6 uses ScaleIndex entry 5, so a message needs at least six
                        // entries.
                        if (MicroScalePCMS.ScaleIndex.Count() > 5)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD006", MicroScalePCMS.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_6"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_6");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_6 = value;
                    this._WeightCheckingOverproof_NO_6 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_6");
                }
            }
        }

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
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_7"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_7", System.Windows.Application.Current.FindResource("AD007").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 7 uses ScaleIndex entry 6, so a message needs at least seven
                        // entries.
                        if (MicroScalePCMS.ScaleIndex.Count() > 6)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD007", MicroScalePCMS.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_7"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_7");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_7 = value;
                    this._WeightCheckingOverproof_NO_7 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_7");
                }
            }
        }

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
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_8"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_8", System.Windows.Application.Current.FindResource("AD008").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 8 uses ScaleIndex entry 7, the same entry metering scales 15 and
                        // 16 use.
                        if (MicroScalePCMS.ScaleIndex.Count() > 7)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD008", MicroScalePCMS.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_8"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_8");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_8 = value;
                    this._WeightCheckingOverproof_NO_8 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_8");
                }
            }
        }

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
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_9"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_9", System.Windows.Application.Current.FindResource("AD009").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 9 uses ScaleIndex entry 8, the same entry metering scales 17 and
                        // 18 use.
                        if (MicroScalePCMS.ScaleIndex.Count() > 8)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD009", MicroScalePCMS.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_9"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_9");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_9 = value;
                    this._WeightCheckingOverproof_NO_9 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_9");
                }
            }
        }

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
                        //添加重要报警
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_10"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_10", System.Windows.Application.Current.FindResource("AD010").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Scale 10 uses ScaleIndex entry 9, the same entry metering scales 19 and
                        // 20 use.
                        if (MicroScalePCMS.ScaleIndex.Count() > 9)
                        {
                            //发送报警消息
                            AlarmMassage(3, "AD010", MicroScalePCMS.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        //解除重要报警
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_10"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_10");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_10 = value;
                    this._WeightCheckingOverproof_NO_10 = value;
                    OnPropertyChanged("WeightCheckingOverproof_NO_10");
                }
            }
        }
    }
}
