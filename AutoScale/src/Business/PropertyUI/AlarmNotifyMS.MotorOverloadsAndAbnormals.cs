using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AutoScale.Business.StationUI.OnLineManual;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotifyMS : INotifyPropertyChanged
    {
        #region 重要警報

        #region 馬達過載(10)

        #region MotorOverload_NO_1
        /// <summary>
        /// Setting true on a false value adds the alarm to the important list, logs it once for
        /// scale 0, raises the view flag and notifies. Setting false removes it. Setting the value
        /// it already has does nothing.
        /// </summary>
        public bool MotorOverload_NO_1
        {
            get
            {
                return _MotorOverload_NO_1;
            }
            set
            {
                // Only a change of value gets through. A device that keeps reporting the same
                // state does not log the alarm again or raise extra PropertyChanged events.
                if (_MotorOverload_NO_1 != value)
                {
                    if (value)
                    {
                        // Checking the key first keeps a repeated Add from failing when the entry
                        // is already listed.
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_1"))
                        {
                            // FindResource throws if "AC001" is not in the application resources.
                            // The alarm text is read in the current language at the moment the
                            // alarm rises, and it is not refreshed later.
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_1", System.Windows.Application.Current.FindResource("AC001").ToString());
                        }
                        // The important-alarm message is reset on every change, whether the alarm
                        // is raised or cleared.
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // The alarm is logged only when the scale list has an entry at index 0.
                        // With an empty list it is still listed and shown, but it is not logged.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 0)
                        {
                            // The scale label "NO.01" and the number 1 must stay in step with
                            // index 0 and the "AC001" resource key.
                            AlarmMassage(4, "AC001", MicroScalePCMS.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        // Clearing an alarm that was never listed is allowed. The key check skips
                        // the removal.
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_1"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_1");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }

                    // Abnormal_NO_1 writes this same view flag. Clearing that alarm keeps the flag
                    // set while this one is active; otherwise the flag shows whichever of the two
                    // alarms changed last.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_1 = value;

                    // The backing field is stored before the change notice, so handlers that read
                    // MotorOverload_NO_1 see the new value.
                    _MotorOverload_NO_1 = value;
                    OnPropertyChanged("MotorOverload_NO_1");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_2
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 1, with key "AC002" and
        /// label "NO.02".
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
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_2"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_2", System.Windows.Application.Current.FindResource("AC002").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 2 entries in the scale list, because index 1 is
                        // read below.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 1)
                        {
                            AlarmMassage(4, "AC002", MicroScalePCMS.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_2"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_2");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    // Abnormal_NO_2 writes this same view flag.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_2 = value;

                    _MotorOverload_NO_2 = value;
                    OnPropertyChanged("MotorOverload_NO_2");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_3
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 2, with key "AC003" and
        /// label "NO.03".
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
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_3"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_3", System.Windows.Application.Current.FindResource("AC003").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 3 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 2)
                        {
                            AlarmMassage(4, "AC003", MicroScalePCMS.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_3"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_3");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_3 = value;

                    _MotorOverload_NO_3 = value;
                    OnPropertyChanged("MotorOverload_NO_3");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_4
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 3, with key "AC004" and
        /// label "NO.04".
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
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_4"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_4", System.Windows.Application.Current.FindResource("AC004").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 4 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 3)
                        {
                            AlarmMassage(4, "AC004", MicroScalePCMS.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_4"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_4");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";

                    }                    
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_4 = value;

                    _MotorOverload_NO_4 = value;
                    OnPropertyChanged("MotorOverload_NO_4");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_5
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 4, with key "AC005" and
        /// label "NO.05".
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
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_5"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_5", System.Windows.Application.Current.FindResource("AC005").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 5 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 4)
                        {
                            AlarmMassage(4, "AC005", MicroScalePCMS.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_5"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_5");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_5 = value;

                    _MotorOverload_NO_5 = value;
                    OnPropertyChanged("MotorOverload_NO_5");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_6
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 5, with key "AC006" and
        /// label "NO.06".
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
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_6"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_6", System.Windows.Application.Current.FindResource("AC006").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 6 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 5)
                        {
                            AlarmMassage(4, "AC006", MicroScalePCMS.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_6"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_6");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_6 = value;

                    _MotorOverload_NO_6 = value;
                    OnPropertyChanged("MotorOverload_NO_6");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_7
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 6, with key "AC007" and
        /// label "NO.07".
        /// </summary>
        public bool MotorOverload_NO_7
        {
            get
            {
                return _MotorOverload_NO_7;
            }
            set
            {
                if (_MotorOverload_NO_7 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_7"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_7", System.Windows.Application.Current.FindResource("AC007").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 7 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 6)
                        {
                            AlarmMassage(4, "AC007", MicroScalePCMS.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_7"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_7");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_7 = value;

                    _MotorOverload_NO_7 = value;
                    OnPropertyChanged("MotorOverload_NO_7");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_8
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 7, with key "AC008" and
        /// label "NO.08".
        /// </summary>
        public bool MotorOverload_NO_8
        {
            get
            {
                return _MotorOverload_NO_8;
            }
            set
            {
                if (_MotorOverload_NO_8 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_8"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_8", System.Windows.Application.Current.FindResource("AC008").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 8 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 7)
                        {
                            AlarmMassage(4, "AC008", MicroScalePCMS.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_8"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_8");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    // Abnormal_NO_8 writes this same view flag.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_8 = value;

                    _MotorOverload_NO_8 = value;
                    OnPropertyChanged("MotorOverload_NO_8");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_9
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 8, with key "AC009" and
        /// label "NO.09". No fault alarm shares its view flag.
        /// </summary>
        public bool MotorOverload_NO_9
        {
            get
            {
                return _MotorOverload_NO_9;
            }
            set
            {
                if (_MotorOverload_NO_9 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_9"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_9", System.Windows.Application.Current.FindResource("AC009").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 9 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 8)
                        {
                            AlarmMassage(4, "AC009", MicroScalePCMS.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_9"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_9");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_9 = value;

                    _MotorOverload_NO_9 = value;
                    OnPropertyChanged("MotorOverload_NO_9");
                }

            }
        }
        #endregion

        #region MotorOverload_NO_10
        /// <summary>
        /// This follows the MotorOverload_NO_1 pattern for scale index 9, with key "AC010" and
        /// label "NO.10". It is the last motor-overload alarm, and no fault alarm shares its view
        /// flag.
        /// </summary>
        public bool MotorOverload_NO_10
        {
            get
            {
                return _MotorOverload_NO_10;
            }
            set
            {
                if (_MotorOverload_NO_10 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_10"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_10", System.Windows.Application.Current.FindResource("AC010").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 10 entries in the scale list, because index 9 is
                        // read below.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 9)
                        {
                            AlarmMassage(4, "AC010", MicroScalePCMS.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_10"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_10");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_10 = value;

                    _MotorOverload_NO_10 = value;
                    OnPropertyChanged("MotorOverload_NO_10");
                }

            }
        }
        #endregion
        #endregion

        #region 異常(8)

        #region Abnormal_NO_1
        /// <summary>
        /// The fault alarm for scale index 0 follows the motor-overload pattern, but it logs with
        /// first argument 5 instead of 4 and uses resource key "AE001".
        /// </summary>
        public bool Abnormal_NO_1
        {
            get
            {
                return _Abnormal_NO_1;
            }
            set
            {
                if (_Abnormal_NO_1 != value)
                {
                    if (value)
                    {
                        // The fault alarm uses its own key, so it can be listed at the same time
                        // as MotorOverload_NO_1 for the same scale.
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_1"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_1", System.Windows.Application.Current.FindResource("AE001").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 0)
                        {
                            // The label "NO.01" and the number 1 match the motor-overload alarm
                            // for the same scale. Only the first argument and the resource key
                            // tell the two logged alarms apart.
                            AlarmMassage(5, "AE001", MicroScalePCMS.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_1"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_1");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // This shares Alarm_NO_1 with MotorOverload_NO_1. Clearing this alarm leaves
                    // the flag set while MotorOverload_NO_1 is still active.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_1 = value || _MotorOverload_NO_1;

                    // The field is stored before the notice, so handlers see the new value.
                    _Abnormal_NO_1 = value;
                    OnPropertyChanged("Abnormal_NO_1");
                }
            }
        }
        #endregion

        #region Abnormal_NO_2
        /// <summary>
        /// This is the fault alarm for scale index 1, with key "AE002" and label "NO.02".
        /// </summary>
        public bool Abnormal_NO_2
        {
            get
            {
                return _Abnormal_NO_2;
            }
            set
            {
                if (_Abnormal_NO_2 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_2"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_2", System.Windows.Application.Current.FindResource("AE002").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 2 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 1)
                        {
                            AlarmMassage(5, "AE002", MicroScalePCMS.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_2"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_2");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // This shares Alarm_NO_2 with MotorOverload_NO_2.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_2 = value;

                    _Abnormal_NO_2 = value;
                    OnPropertyChanged("Abnormal_NO_2");
                }

            }
        }
        #endregion

        #region Abnormal_NO_3
        /// <summary>
        /// This is the fault alarm for scale index 2, with key "AE003" and label "NO.03".
        /// </summary>
        public bool Abnormal_NO_3
        {
            get
            {
                return _Abnormal_NO_3;
            }
            set
            {
                if (_Abnormal_NO_3 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_3"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_3", System.Windows.Application.Current.FindResource("AE003").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 3 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 2)
                        {
                            AlarmMassage(5, "AE003", MicroScalePCMS.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_3"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_3");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // This shares Alarm_NO_3 with MotorOverload_NO_3.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_3 = value;

                    _Abnormal_NO_3 = value;
                    OnPropertyChanged("Abnormal_NO_3");
                }

            }
        }
        #endregion

        #region Abnormal_NO_4
        /// <summary>
        /// This is the fault alarm for scale index 3, with key "AE004" and label "NO.04".
        /// </summary>
        public bool Abnormal_NO_4
        {
            get
            {
                return _Abnormal_NO_4;
            }
            set
            {
                if (_Abnormal_NO_4 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_4"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_4", System.Windows.Application.Current.FindResource("AE004").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 4 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 3)
                        {
                            AlarmMassage(5, "AE004", MicroScalePCMS.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_4"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_4");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // This shares Alarm_NO_4 with MotorOverload_NO_4.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_4 = value;

                    _Abnormal_NO_4 = value;
                    OnPropertyChanged("Abnormal_NO_4");
                }

            }
        }
        #endregion

        #region Abnormal_NO_5
        /// <summary>
        /// This is the fault alarm for scale index 4, with key "AE005" and label "NO.05".
        /// </summary>
        public bool Abnormal_NO_5
        {
            get
            {
                return _Abnormal_NO_5;
            }
            set
            {
                if (_Abnormal_NO_5 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_5"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_5", System.Windows.Application.Current.FindResource("AE005").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 5 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 4)
                        {
                            AlarmMassage(5, "AE005", MicroScalePCMS.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_5"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_5");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    // This shares Alarm_NO_5 with MotorOverload_NO_5.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_5 = value;

                    _Abnormal_NO_5 = value;
                    OnPropertyChanged("Abnormal_NO_5");
                }

            }
        }
        #endregion

        #region Abnormal_NO_6
        /// <summary>
        /// This is the fault alarm for scale index 5, with key "AE006" and label "NO.06".
        /// </summary>
        public bool Abnormal_NO_6
        {
            get
            {
                return _Abnormal_NO_6;
            }
            set
            {
                if (_Abnormal_NO_6 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_6"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_6", System.Windows.Application.Current.FindResource("AE006").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 6 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 5)
                        {
                            AlarmMassage(5, "AE006", MicroScalePCMS.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_6"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_6");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    // This shares Alarm_NO_6 with MotorOverload_NO_6.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_6 = value;

                    _Abnormal_NO_6 = value;
                    OnPropertyChanged("Abnormal_NO_6");
                }

            }
        }
        #endregion

        #region Abnormal_NO_7
        /// <summary>
        /// This is the fault alarm for scale index 6, with key "AE007" and label "NO.07".
        /// </summary>
        public bool Abnormal_NO_7
        {
            get
            {
                return _Abnormal_NO_7;
            }
            set
            {
                if (_Abnormal_NO_7 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_7"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_7", System.Windows.Application.Current.FindResource("AE007").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 7 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 6)
                        {
                            AlarmMassage(5, "AE007", MicroScalePCMS.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_7"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_7");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    // This shares Alarm_NO_7 with MotorOverload_NO_7.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_7 = value;

                    _Abnormal_NO_7 = value;
                    OnPropertyChanged("Abnormal_NO_7");
                }

            }
        }
        #endregion

        #region Abnormal_NO_8
        /// <summary>
        /// This is the fault alarm for scale index 7, with key "AE008" and label "NO.08". There are
        /// only 8 fault alarms, against 10 motor-overload alarms.
        /// </summary>
        public bool Abnormal_NO_8
        {
            get
            {
                return _Abnormal_NO_8;
            }
            set
            {
                if (_Abnormal_NO_8 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_8"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_8", System.Windows.Application.Current.FindResource("AE008").ToString());
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Logging needs at least 8 entries in the scale list.
                        if (System.Linq.Enumerable.Count(MicroScalePCMS.ScaleIndex) > 7)
                        {
                            AlarmMassage(5, "AE008", MicroScalePCMS.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_8"))
                        {
                            RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_8");
                        }
                        RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }                    
                    // This shares Alarm_NO_8 with MotorOverload_NO_8.
                    RealTimeValueMS.RealTimeWeighing.Alarm_NO_8 = value;

                    _Abnormal_NO_8 = value;
                    OnPropertyChanged("Abnormal_NO_8");
                }

            }
        }
        #endregion
        #endregion
        #endregion


    }
}
