/*
 * Turns boolean fault signals into alarm bookkeeping and on-screen notices for six motor-overload
 * flags (numbers 7 to 12) and eleven abnormal flags (numbers 1 to 11). Each setter does work only
 * when the value actually changes. When a flag rises to true, the setter stores a localized text
 * in the shared ImportantAlarm collection under the property's own name, resets ImportantMassage,
 * and calls AlarmMassage when MicroScale_2412.ScaleIndex is long enough; when it falls to false,
 * the setter removes that entry. Every setter then writes RealTimeWeighing.Alarm_NO_n, updates its
 * backing field and raises PropertyChanged last, so listeners see shared state that is already
 * updated.
 */
using AutoScale.BLL;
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
    /// 报警信息通知
    /// </summary>
    public partial class AlarmNotify_2412 : INotifyPropertyChanged
    {
        #region 电机

        /// <summary>
        /// Raising or clearing this flag drives the overload alarm for number 7. Every property
        /// below runs the same sequence and differs only in its key, word code, ScaleIndex
        /// position, label and number. A change to the sequence here usually has to be made in all
        /// of them.
        /// </summary>
        public bool MotorOverload_NO_7
        {
            // The getter only returns the backing field and touches no shared state, so reading it
            // never adds or removes alarms.
            get { return _MotorOverload_NO_7; }
            set
            {
                // The equality test turns the setter into an edge handler. Assigning the value it
                // already holds does nothing: ImportantAlarm is untouched, no second notice
                // appears and no PropertyChanged is raised. Only the false-to-true and
                // true-to-false transitions do work.
                if (_MotorOverload_NO_7 != value)
                {
                    if (value)
                    {
                        // The property name is also the ImportantAlarm key. The ContainsKey check
                        // means Add is only called for a key that is not yet present, so an entry
                        // that already exists is kept as it is instead of being added a second
                        // time.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_7"))
                        {
                            // The text comes from the application resources under word code AC007
                            // and is read at the moment the alarm rises. WPF's FindResource throws
                            // when the key is absent, and Application.Current must exist. Either
                            // failure stops the setter before the backing field changes.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_7", Application.Current.FindResource("AC007").ToString());
                        }
                        // ImportantMassage is reset to empty on every transition, in the rising
                        // branch and the falling branch alike.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 6)
                        {
                            // Index 6 is read only when ScaleIndex holds at least seven entries.
                            // Example: with six entries, Count() is 6, the test 6 > 6 fails and no
                            // notice appears, yet the ImportantAlarm entry and Alarm_NO_7 are
                            // still updated. The first argument, 4, is shared by all
                            // motor-overload setters.
                            AlarmMassage(4, "AC007", MicroScale_2412.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        // Removal is guarded in the same way, so a clear still completes when the
                        // key is not present in ImportantAlarm.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_7");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Abnormal_NO_7 also assigns this Alarm_NO_7 flag from its own value alone.
                    // Whichever of the two setters ran last decides the flag.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_7 = value;
                    // The backing field is written only after the shared updates. If FindResource
                    // or AlarmMassage throws, _MotorOverload_NO_7 keeps its old value, and the
                    // next assignment of true runs the whole sequence again.
                    this._MotorOverload_NO_7 = value;
                    // The event goes out last, so any handler that reads the getter,
                    // ImportantAlarm or Alarm_NO_7 during the event sees the new state. The name
                    // is a string literal: renaming the property means changing this string and
                    // the ImportantAlarm key together.
                    OnPropertyChanged("MotorOverload_NO_7");
                }
            }
        }


        /// <summary>
        /// This setter runs the same sequence for number 8: key MotorOverload_NO_8, word code
        /// AC008, label NO.08.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_8", Application.Current.FindResource("AC008").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 7)
                        {
                            // Number 8 maps to zero-based index 7. Every setter here uses this n −
                            // 1 rule, and the Count() guard always requires n entries.
                            AlarmMassage(4, "AC008", MicroScale_2412.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_8");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_8 is also written by Abnormal_NO_8, in the same way Alarm_NO_7 is
                    // shared.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_8 = value;
                    this._MotorOverload_NO_8 = value;
                    OnPropertyChanged("MotorOverload_NO_8");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 9, with word code AC009.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_9", Application.Current.FindResource("AC009").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 8)
                        {
                            // Example: with nine ScaleIndex entries, Count() is 9 and 9 > 8 holds,
                            // so ScaleIndex[8], the last entry, is passed together with label
                            // NO.09 and number 9.
                            AlarmMassage(4, "AC009", MicroScale_2412.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_9");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_9 = value;
                    this._MotorOverload_NO_9 = value;
                    OnPropertyChanged("MotorOverload_NO_9");
                }
            }
        }

        /// <summary>
        /// Labels always have two digits and word codes three, so number 10 gives NO.10 and AC010.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_10", Application.Current.FindResource("AC010").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 9)
                        {
                            // The notice needs ten ScaleIndex entries and passes ScaleIndex[9].
                            AlarmMassage(4, "AC010", MicroScale_2412.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_10");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_10 = value;
                    this._MotorOverload_NO_10 = value;
                    OnPropertyChanged("MotorOverload_NO_10");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 11, with word code AC011.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_11", Application.Current.FindResource("AC011").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 10)
                        {
                            // The notice needs eleven ScaleIndex entries and passes
                            // ScaleIndex[10].
                            AlarmMassage(4, "AC011", MicroScale_2412.ScaleIndex[10], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_11");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_11 is also assigned by Abnormal_NO_11, the last setter of the
                    // abnormal group.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_11 = value;
                    this._MotorOverload_NO_11 = value;
                    OnPropertyChanged("MotorOverload_NO_11");
                }
            }
        }

        /// <summary>
        /// Number 12 is the highest motor-overload number handled here.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload_NO_12", Application.Current.FindResource("AC012").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 11)
                        {
                            // The notice needs twelve ScaleIndex entries. With fewer, only the
                            // bookkeeping steps run.
                            AlarmMassage(4, "AC012", MicroScale_2412.ScaleIndex[11], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload_NO_12");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_12 = value;
                    this._MotorOverload_NO_12 = value;
                    OnPropertyChanged("MotorOverload_NO_12");
                }
            }
        }
        #endregion

        #region 异常

        /// <summary>
        /// Abnormal flags follow the same transition sequence. They use the key Abnormal_NO_n and
        /// word code AE0nn, and pass 5 instead of 4 as the first AlarmMassage argument.
        /// </summary>
        public bool Abnormal_NO_1
        {
            get { return _Abnormal_NO_1; }
            set
            {
                if (_Abnormal_NO_1 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_1", Application.Current.FindResource("AE001").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // Index 0 only requires ScaleIndex to be non-empty. When ScaleIndex is
                            // empty, no setter shows a notice, but every alarm is still recorded
                            // in ImportantAlarm and RealTimeWeighing.
                            AlarmMassage(5, "AE001", MicroScale_2412.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_1");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_1 is also written by MotorOverload_NO_1. Clearing this fault leaves
                    // the flag set while MotorOverload_NO_1 is still active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_1 = value || _MotorOverload_NO_1;
                    // The backing field stores only this property's value, while Alarm_NO_1 may
                    // stay true. Example: overload active, abnormal set to false gives Alarm_NO_1
                    // = false || true = true, and _Abnormal_NO_1 becomes false.
                    this._Abnormal_NO_1 = value;
                    OnPropertyChanged("Abnormal_NO_1");
                }
            }
        }


        /// <summary>
        /// This setter runs the same sequence for number 2: word code AE002, label NO.02.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_2", Application.Current.FindResource("AE002").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 1)
                        {
                            // The notice needs at least two ScaleIndex entries and passes
                            // ScaleIndex[1].
                            AlarmMassage(5, "AE002", MicroScale_2412.ScaleIndex[1], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_2"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_2");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_2 takes this property's value alone, with no OR against another
                    // flag as in Abnormal_NO_1.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_2 = value;
                    this._Abnormal_NO_2 = value;
                    OnPropertyChanged("Abnormal_NO_2");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 3, with word code AE003.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_3", Application.Current.FindResource("AE003").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 2)
                        {
                            // The notice needs three ScaleIndex entries and passes ScaleIndex[2]
                            // with label NO.03.
                            AlarmMassage(5, "AE003", MicroScale_2412.ScaleIndex[2], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_3"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_3");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_3 = value;
                    this._Abnormal_NO_3 = value;
                    OnPropertyChanged("Abnormal_NO_3");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 4, with word code AE004.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_4", Application.Current.FindResource("AE004").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 3)
                        {
                            // The notice needs four ScaleIndex entries and passes ScaleIndex[3].
                            AlarmMassage(5, "AE004", MicroScale_2412.ScaleIndex[3], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_4"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_4");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_4 = value;
                    this._Abnormal_NO_4 = value;
                    OnPropertyChanged("Abnormal_NO_4");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 5, with word code AE005.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_5", Application.Current.FindResource("AE005").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 4)
                        {
                            // The notice needs five ScaleIndex entries and passes ScaleIndex[4]
                            // with label NO.05.
                            AlarmMassage(5, "AE005", MicroScale_2412.ScaleIndex[4], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_5"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_5");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_5 = value;
                    this._Abnormal_NO_5 = value;
                    OnPropertyChanged("Abnormal_NO_5");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 6, with word code AE006.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_6", Application.Current.FindResource("AE006").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 5)
                        {
                            // The notice needs six ScaleIndex entries and passes ScaleIndex[5].
                            AlarmMassage(5, "AE006", MicroScale_2412.ScaleIndex[5], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_6"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_6");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_6 = value;
                    this._Abnormal_NO_6 = value;
                    OnPropertyChanged("Abnormal_NO_6");
                }
            }
        }

        /// <summary>
        /// Number 7 also has a motor-overload property. The two keep separate ImportantAlarm
        /// entries, because their keys differ.
        /// </summary>
        public bool Abnormal_NO_7
        {
            get { return _Abnormal_NO_7; }
            set
            {
                if (_Abnormal_NO_7 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_7", Application.Current.FindResource("AE007").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 6)
                        {
                            // This call uses the same index 6, label NO.07 and number 7 as
                            // MotorOverload_NO_7. Only the first argument (5) and the word code
                            // AE007 differ, so both notices refer to the same ScaleIndex entry.
                            AlarmMassage(5, "AE007", MicroScale_2412.ScaleIndex[6], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_7"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_7");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // This writes the same flag that MotorOverload_NO_7 assigns, again from this
                    // property's value alone.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_7 = value;
                    this._Abnormal_NO_7 = value;
                    OnPropertyChanged("Abnormal_NO_7");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 8, with word code AE008. It pairs with
        /// MotorOverload_NO_8 on Alarm_NO_8.
        /// </summary>
        public bool Abnormal_NO_8
        {
            get { return _Abnormal_NO_8; }
            set
            {
                if (_Abnormal_NO_8 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_8", Application.Current.FindResource("AE008").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 7)
                        {
                            // The notice needs eight ScaleIndex entries and passes ScaleIndex[7].
                            AlarmMassage(5, "AE008", MicroScale_2412.ScaleIndex[7], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_8");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_8 = value;
                    this._Abnormal_NO_8 = value;
                    OnPropertyChanged("Abnormal_NO_8");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 9, with word code AE009. It shares
        /// Alarm_NO_9 with MotorOverload_NO_9.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_9", Application.Current.FindResource("AE009").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 8)
                        {
                            // The notice needs nine ScaleIndex entries and passes ScaleIndex[8].
                            AlarmMassage(5, "AE009", MicroScale_2412.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_9");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_9 = value;
                    this._Abnormal_NO_9 = value;
                    OnPropertyChanged("Abnormal_NO_9");
                }
            }
        }

        /// <summary>
        /// This setter runs the same sequence for number 10, with word code AE010. It shares
        /// Alarm_NO_10 with MotorOverload_NO_10.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_10", Application.Current.FindResource("AE010").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 9)
                        {
                            // The notice needs ten ScaleIndex entries and passes ScaleIndex[9]
                            // with label NO.10.
                            AlarmMassage(5, "AE010", MicroScale_2412.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_10");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_10 = value;
                    this._Abnormal_NO_10 = value;
                    OnPropertyChanged("Abnormal_NO_10");
                }
            }
        }
        /// <summary>
        /// This setter runs the same sequence for number 11. It shares Alarm_NO_11 with
        /// MotorOverload_NO_11.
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
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_11"))
                        {
                            // Only this setter takes its stored text from
                            // bwb.GetLanguageTextByWordCode with word code AE011 instead of from
                            // Application.Current.FindResource. The AlarmMassage call below still
                            // receives only the word code.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_11", bwb.GetLanguageTextByWordCode("AE011"));
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        //显示提示信息
                        if (MicroScale_2412.ScaleIndex.Count() > 10)
                        {
                            // The guard matches MotorOverload_NO_11: eleven entries are needed,
                            // and ScaleIndex[10] is passed.
                            AlarmMassage(5, "AE011", MicroScale_2412.ScaleIndex[10], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_11");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_11 = value;
                    this._Abnormal_NO_11 = value;
                    // As in every setter here, the backing field and the event come after the
                    // shared updates. A throw from the bwb lookup therefore leaves _Abnormal_NO_11
                    // false, so the next assignment of true tries again.
                    OnPropertyChanged("Abnormal_NO_11");
                }
            }
        }
        #endregion
    }
}
