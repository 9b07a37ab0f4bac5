/*
 * Tracks boolean alarm states for metering heads 10 through 24, a failure-barrel alarm and the
 * first weight-checking alarm, and mirrors each change into shared static state under
 * SystemClass.RealTimeValue_2412. Every setter acts only when the value actually changes. Raising
 * adds a keyed, resource-localized entry to MachineAlarm.ImportantAlarm and, when
 * MicroScale_2412.ScaleIndex is long enough, reports through AlarmMassage; clearing removes that
 * entry, and both paths reset MachineAlarm.ImportantMassage. Metering heads are paired onto one
 * RealTimeWeighing.Alarm_NO_ indicator, written as the OR of the new value and the partner's
 * backing field before this backing field is updated and PropertyChanged is raised.
 */
using AutoScale.Business.Common;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.StationUI;
using OPC.MicroScale;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Timers;
using System.Security.AccessControl;
using System.Collections.Concurrent;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412 : System.ComponentModel.INotifyPropertyChanged
    {
        #region 计量超差
        /// <summary>
        /// Head 10 follows the mapping used by every metering head in this region: head n uses
        /// resource key "AB0" followed by n, reports against ScaleIndex[(n-1)/2] with label "NO.n",
        /// and drives Alarm_NO_((n+1)/2), using integer division. For head 10 that gives (10-1)/2 =
        /// 4 and (10+1)/2 = 5, so it reads ScaleIndex[4] and drives Alarm_NO_5.
        /// </summary>
        public bool MeteringOverproof_NO_10
        {
            get { return _MeteringOverproof_NO_10; }
            set
            {


                // A write that repeats the current value falls through without touching the alarm
                // dictionary, the message, the indicator or listeners, so only a real
                // false-to-true or true-to-false transition does any work.
                if (_MeteringOverproof_NO_10 != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        // Add runs only when the key is absent, so a key that is already present
                        // keeps its existing text instead of being inserted a second time.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_10"))
                        {
                            // The stored text comes from the WPF application resources by key.
                            // FindResource throws when the key cannot be found, which would leave
                            // the backing field, the indicator and PropertyChanged unchanged for
                            // this write.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_10", Application.Current.FindResource("AB010").ToString());
                        }
                        // The message is emptied on this branch and again when clearing, so both
                        // transitions leave ImportantMassage blank before any AlarmMassage call
                        // below.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Count() > 4 holds only when ScaleIndex has at least five entries, which
                        // reading position 4 requires. With four or fewer entries the dictionary
                        // entry is still added, but AlarmMassage is not called.
                        if (MicroScale_2412.ScaleIndex.Count() > 4)
                        {
                            // Every metering head passes 2 as the first argument, followed by its
                            // resource key, the scale entry at its paired position, its "NO.n"
                            // label and its own number n.
                            AlarmMassage(2, "AB010", MicroScale_2412.ScaleIndex[4], "NO.10", 10);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        // Clearing removes only this head's own key, so entries for other heads,
                        // including its indicator partner, stay in ImportantAlarm. AlarmMassage is
                        // not called on this path.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_10");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // The indicator is written before the backing field and before
                    // PropertyChanged, so a listener reacting to the notification already sees it.
                    // Head 9 shares this slot, and the indicator stays set while either of the two
                    // is raised.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_5 = value || _MeteringOverproof_NO_9;
                    _MeteringOverproof_NO_10 = value;
                    OnPropertyChanged("MeteringOverproof_NO_10");
                }


            }
        }
        /// <summary>
        /// Head 11 uses key "AB011", reads ScaleIndex[5] because (11-1)/2 = 5, and drives
        /// Alarm_NO_6 because (11+1)/2 = 6, which it shares with head 12.
        /// </summary>
        public bool MeteringOverproof_NO_11
        {
            get { return _MeteringOverproof_NO_11; }
            set
            {
                #region }}}预留点
                if (_MeteringOverproof_NO_11 != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_11"))
                        {
                            // The dictionary key is the property name itself, the same string
                            // passed to OnPropertyChanged below, so ImportantAlarm entries and
                            // change notifications use matching names.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_11", Application.Current.FindResource("AB011").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Six entries are needed to read index 5. For example, with exactly six
                        // entries heads 11 and 12 call AlarmMassage, while head 13 checks Count()
                        // > 6, gets false and skips its call.
                        if (MicroScale_2412.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(2, "AB011", MicroScale_2412.ScaleIndex[5], "NO.11", 11);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_11");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // Heads 11 and 12 both write Alarm_NO_6, which stays set while either is
                    // raised.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_6 = value || _MeteringOverproof_NO_12;
                    _MeteringOverproof_NO_11 = value;
                    OnPropertyChanged("MeteringOverproof_NO_11");
                }
                #endregion
            }
        }
        /// <summary>
        /// Head 12 reads the same ScaleIndex[5] entry as head 11, because (12-1)/2 also gives 5 by
        /// integer division. It keeps its own dictionary key, resource key "AB012", label and
        /// number, so the two heads can be raised and cleared independently.
        /// </summary>
        public bool MeteringOverproof_NO_12
        {
            get { return _MeteringOverproof_NO_12; }
            set
            {
                #region }}}预留点
                if (_MeteringOverproof_NO_12 != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_12", Application.Current.FindResource("AB012").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This is the same bound as head 11, since both heads read position 5.
                        if (MicroScale_2412.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(2, "AB012", MicroScale_2412.ScaleIndex[5], "NO.12", 12);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_12");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // This shares indicator 6 with head 11. Clearing this head keeps it set while
                    // head 11 is still raised.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_6 = value || _MeteringOverproof_NO_11;
                    _MeteringOverproof_NO_12 = value;
                    OnPropertyChanged("MeteringOverproof_NO_12");
                }
                #endregion
            }
        }
        /// <summary>
        /// Head 13 uses key "AB013", reads ScaleIndex[6] and drives Alarm_NO_7, which it shares
        /// with head 14.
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
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_13"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_13", Application.Current.FindResource("AB013").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex must hold at least seven entries before position 6 is read.
                        if (MicroScale_2412.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(2, "AB013", MicroScale_2412.ScaleIndex[6], "NO.13", 13);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_13"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_13");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // The partner is read through its backing field rather than its property, so
                    // no other setter's logic runs here. For example, with heads 13 and 14 both
                    // raised, clearing 13 gives false || true, and Alarm_NO_7 stays true until 14
                    // is also cleared.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_7 = value || _MeteringOverproof_NO_14;
                    _MeteringOverproof_NO_13 = value;
                    OnPropertyChanged("MeteringOverproof_NO_13");
                }

            }
        }
        /// <summary>
        /// Head 14 mirrors head 13: (14-1)/2 = 6 selects ScaleIndex[6] and (14+1)/2 = 7 selects
        /// Alarm_NO_7. Its dictionary key is "MeteringOverproof_NO_14" and its resource key is
        /// "AB014".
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
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_14"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_14", Application.Current.FindResource("AB014").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // If head 14 is raised while ScaleIndex has fewer than seven entries, the
                        // dictionary entry is still recorded and Alarm_NO_7 is still set, because
                        // only the AlarmMassage call sits behind this bound.
                        if (MicroScale_2412.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(2, "AB014", MicroScale_2412.ScaleIndex[6], "NO.14", 14);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_14"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_14");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // Alarm_NO_7 stays true while head 13 or 14 is active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_7 = value || _MeteringOverproof_NO_13;
                    _MeteringOverproof_NO_14 = value;
                    OnPropertyChanged("MeteringOverproof_NO_14");
                }

            }
        }
        /// <summary>
        /// Head 15 uses key "AB015", reads ScaleIndex[7] and drives Alarm_NO_8, which it shares
        /// with head 16.
        /// </summary>
        public bool MeteringOverproof_NO_15
        {
            get { return _MeteringOverproof_NO_15; }
            set
            {

                if (_MeteringOverproof_NO_15 != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_15"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_15", Application.Current.FindResource("AB015").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Count() > 7 means at least eight entries, which covers index 7 for both
                        // head 15 and head 16.
                        if (MicroScale_2412.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(2, "AB015", MicroScale_2412.ScaleIndex[7], "NO.15", 15);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_15"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_15");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // When this head is raised the OR is true whatever head 16 holds, so the
                    // partner term only decides the result when this head is cleared. For example,
                    // head 15 false with head 16 true gives Alarm_NO_8 = true.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_8 = value || _MeteringOverproof_NO_16;
                    _MeteringOverproof_NO_15 = value;
                    OnPropertyChanged("MeteringOverproof_NO_15");
                }

            }
        }
        /// <summary>
        /// Head 16 completes the pair on Alarm_NO_8 with head 15 and shares ScaleIndex[7], because
        /// (16-1)/2 = 7.
        /// </summary>
        public bool MeteringOverproof_NO_16
        {
            get { return _MeteringOverproof_NO_16; }
            set
            {

                if (_MeteringOverproof_NO_16 != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_16"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_16", Application.Current.FindResource("AB016").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(2, "AB016", MicroScale_2412.ScaleIndex[7], "NO.16", 16);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_16"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_16");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // The left side of the OR uses the incoming value, not
                    // _MeteringOverproof_NO_16, because the backing field still holds the old
                    // state until the next line.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_8 = value || _MeteringOverproof_NO_15;
                    _MeteringOverproof_NO_16 = value;
                    OnPropertyChanged("MeteringOverproof_NO_16");
                }

            }
        }
        /// <summary>
        /// Head 17 uses key "AB017", reads ScaleIndex[8] and drives Alarm_NO_9, which it shares
        /// with head 18.
        /// </summary>
        public bool MeteringOverproof_NO_17
        {
            get { return _MeteringOverproof_NO_17; }
            set
            {
                if (_MeteringOverproof_NO_17 != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_17"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_17", Application.Current.FindResource("AB017").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Nine entries are needed before index 8 is read.
                        if (MicroScale_2412.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(2, "AB017", MicroScale_2412.ScaleIndex[8], "NO.17", 17);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_17"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_17");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // Raising head 17 sets Alarm_NO_9 to true at once. Clearing it sets Alarm_NO_9
                    // to whatever _MeteringOverproof_NO_18 holds at that moment.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_9 = value || _MeteringOverproof_NO_18;
                    _MeteringOverproof_NO_17 = value;
                    OnPropertyChanged("MeteringOverproof_NO_17");
                }

            }
        }
        /// <summary>
        /// Head 18 reads ScaleIndex[8] like head 17, since (18-1)/2 = 8, and drives Alarm_NO_9,
        /// since (18+1)/2 = 9.
        /// </summary>
        public bool MeteringOverproof_NO_18
        {
            get { return _MeteringOverproof_NO_18; }
            set
            {

                if (_MeteringOverproof_NO_18 != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_18"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_18", Application.Current.FindResource("AB018").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412.ScaleIndex.Count() > 8)
                        {
                            // The label "NO.18" and the number 18 are passed separately, one as
                            // text and one as an integer.
                            AlarmMassage(2, "AB018", MicroScale_2412.ScaleIndex[8], "NO.18", 18);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_18"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_18");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_9 = value || _MeteringOverproof_NO_17;
                    _MeteringOverproof_NO_18 = value;
                    OnPropertyChanged("MeteringOverproof_NO_18");
                }

            }
        }
        /// <summary>
        /// Head 19 uses key "AB019", reads ScaleIndex[9] and drives Alarm_NO_10, which it shares
        /// with head 20.
        /// </summary>
        public bool MeteringOverproof_NO_19
        {
            get { return _MeteringOverproof_NO_19; }
            set
            {

                if (_MeteringOverproof_NO_19 != value)
                {
                    if (value)
                    {

                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_19"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_19", Application.Current.FindResource("AB019").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // At least ten entries are needed before index 9 is read. A shorter list
                        // skips only the report, not the dictionary entry.
                        if (MicroScale_2412.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(2, "AB019", MicroScale_2412.ScaleIndex[9], "NO.19", 19);
                        }
                        #endregion
                    }
                    else
                    {

                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_19"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_19");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // For example, with heads 19 and 20 both false, raising 19 makes Alarm_NO_10
                    // true. Raising 20 afterwards leaves it true, and it returns to false only
                    // after both heads are cleared.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_10 = value || _MeteringOverproof_NO_20;
                    _MeteringOverproof_NO_19 = value;
                    OnPropertyChanged("MeteringOverproof_NO_19");
                }


            }

        }
        /// <summary>
        /// Head 20 shares ScaleIndex[9] and Alarm_NO_10 with head 19, from (20-1)/2 = 9 and
        /// (20+1)/2 = 10.
        /// </summary>
        public bool MeteringOverproof_NO_20
        {
            get { return _MeteringOverproof_NO_20; }
            set
            {

                if (_MeteringOverproof_NO_20 != value)
                {
                    if (value)
                    {

                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_20"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_20", Application.Current.FindResource("AB020").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(2, "AB020", MicroScale_2412.ScaleIndex[9], "NO.20", 20);
                        }
                        #endregion
                    }
                    else
                    {

                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_20"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_20");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_10 = value || _MeteringOverproof_NO_19;
                    _MeteringOverproof_NO_20 = value;
                    OnPropertyChanged("MeteringOverproof_NO_20");
                }

            }
        }
        /// <summary>
        /// Head 21 uses key "AB021", reads ScaleIndex[10] and drives Alarm_NO_11, which it shares
        /// with head 22.
        /// </summary>
        public bool MeteringOverproof_NO_21
        {
            get { return _MeteringOverproof_NO_21; }
            set
            {

                if (_MeteringOverproof_NO_21 != value)
                {
                    if (value)
                    {

                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_21"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_21", Application.Current.FindResource("AB021").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Eleven entries are needed before index 10 is read.
                        if (MicroScale_2412.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(2, "AB021", MicroScale_2412.ScaleIndex[10], "NO.21", 21);
                        }
                        #endregion
                    }
                    else
                    {

                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_21"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_21");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // The partner term reads _MeteringOverproof_NO_22 as it stands now, so the
                    // indicator reflects the last completed write to head 22.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_11 = value || _MeteringOverproof_NO_22;
                    _MeteringOverproof_NO_21 = value;
                    OnPropertyChanged("MeteringOverproof_NO_21");
                }

            }
        }
        /// <summary>
        /// Head 22 completes the pair on Alarm_NO_11 and reads ScaleIndex[10], since (22-1)/2 = 10
        /// by integer division.
        /// </summary>
        public bool MeteringOverproof_NO_22
        {
            get { return _MeteringOverproof_NO_22; }
            set
            {
                if (_MeteringOverproof_NO_22 != value)
                {
                    if (value)
                    {

                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_22"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_22", Application.Current.FindResource("AB022").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(2, "AB022", MicroScale_2412.ScaleIndex[10], "NO.22", 22);
                        }
                        #endregion
                    }
                    else
                    {

                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_22"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_22");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_11 = value || _MeteringOverproof_NO_21;
                    _MeteringOverproof_NO_22 = value;
                    OnPropertyChanged("MeteringOverproof_NO_22");
                }
            }
        }
        /// <summary>
        /// Head 23 uses key "AB023", reads ScaleIndex[11] and drives Alarm_NO_12, and the OR in
        /// this setter includes only head 24 as a partner.
        /// </summary>
        public bool MeteringOverproof_NO_23
        {
            get { return _MeteringOverproof_NO_23; }
            set
            {

                if (_MeteringOverproof_NO_23 != value)
                {
                    if (value)
                    {

                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_23"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_23", Application.Current.FindResource("AB023").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Twelve entries are needed before index 11 is read, the highest position
                        // used in this region.
                        if (MicroScale_2412.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(2, "AB023", MicroScale_2412.ScaleIndex[11], "NO.23", 23);
                        }
                        #endregion
                    }
                    else
                    {

                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_23"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_23");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // For example, with head 24 false, clearing head 23 makes Alarm_NO_12 false ||
                    // false = false.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_12 = value || _MeteringOverproof_NO_24;
                    _MeteringOverproof_NO_23 = value;
                    OnPropertyChanged("MeteringOverproof_NO_23");
                }

            }
        }
        /// <summary>
        /// Head 24 is the last metering head here: (24-1)/2 = 11 selects ScaleIndex[11] and
        /// (24+1)/2 = 12 selects Alarm_NO_12.
        /// </summary>
        public bool MeteringOverproof_NO_24
        {
            get { return _MeteringOverproof_NO_24; }
            set
            {

                if (_MeteringOverproof_NO_24 != value)
                {
                    if (value)
                    {

                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_24"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_24", Application.Current.FindResource("AB024").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(2, "AB024", MicroScale_2412.ScaleIndex[11], "NO.24", 24);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_24"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_24");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // This OR has three terms, so Alarm_NO_12 stays set while this head, head 23
                    // or _WeightCheckingOverproof_NO_12 is true. For example, clearing head 24
                    // with only the weight-checking flag raised gives false || true || false =
                    // true.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_12 = value || _WeightCheckingOverproof_NO_12 || _MeteringOverproof_NO_23;
                    _MeteringOverproof_NO_24 = value;
                    OnPropertyChanged("MeteringOverproof_NO_24");
                }

            }
        }
        /// <summary>
        /// The failure-barrel alarm uses resource key "AG101" and dictionary key "FailureBarrel",
        /// and shows on the shared indicator Alarm_NO_1.
        /// </summary>
        public bool FailureBarrel
        {
            get { return _FailureBarrel; }
            set
            {
                if (_FailureBarrel != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("FailureBarrel"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("FailureBarrel", Application.Current.FindResource("AG101").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This bound only requires ScaleIndex to be non-empty, because the call
                        // below passes literal values and reads no ScaleIndex element.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // The call passes 0 as both the first argument and the scale argument,
                            // an empty label and 1 as the number, unlike the "NO.n" form used by
                            // the metering heads.
                            AlarmMassage(0, "AG101", 0, "", 1);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("FailureBarrel"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("FailureBarrel");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // Alarm_NO_1 is also written by WeightCheckingOverproof_NO_1 and
                    // MotorOverload_NO_1. Clearing this alarm keeps the flag set while either of the
                    // other two is still active.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_1 = value || _WeightCheckingOverproof_NO_1 || _MotorOverload_NO_1;
                    _FailureBarrel = value;
                    OnPropertyChanged("FailureBarrel");
                }


            }
        }
        /// <summary>
        /// The first weight-checking alarm uses resource key "AD001" and dictionary key
        /// "WeightCheckingOverproof_NO_1", reports against ScaleIndex[0] and shows on Alarm_NO_1.
        /// </summary>
        public bool WeightCheckingOverproof_NO_1
        {
            get { return _WeightCheckingOverproof_NO_1; }
            set
            {
                if (_WeightCheckingOverproof_NO_1 != value)
                {
                    if (value)
                    {
                        #region 报警存储使用
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("WeightCheckingOverproof_NO_1", Application.Current.FindResource("AD001").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                        // Count() > 0 guards the read of ScaleIndex[0]. With an empty list the
                        // dictionary entry is still added, but no report is made.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                        {
                            // This alarm passes 3 as the first argument where the metering heads
                            // pass 2, and it uses the zero-padded label "NO.01".
                            AlarmMassage(3, "AD001", MicroScale_2412.ScaleIndex[0], "NO.01", 1);

                        }
                        #endregion
                    }
                    else
                    {
                        #region 去除报警存储
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("WeightCheckingOverproof_NO_1"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("WeightCheckingOverproof_NO_1");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        #endregion
                    }
                    // This setter writes Alarm_NO_1 from its own value only. The OR with the other
                    // alarms on this indicator is done in FailureBarrel's setter, which reads this
                    // backing field.
                    SystemClass.RealTimeValue_2412.RealTimeWeighing.Alarm_NO_1 = value;
                    _WeightCheckingOverproof_NO_1 = value;
                    // The notified name matches both the property and its ImportantAlarm key.
                    OnPropertyChanged("WeightCheckingOverproof_NO_1");
                }

            }
        }
        #endregion
    }
}
