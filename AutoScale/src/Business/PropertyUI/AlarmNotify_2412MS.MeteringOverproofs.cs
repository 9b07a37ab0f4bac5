/*
 * Sixteen metering over-tolerance channels, numbered 8 through 23, appear here as bindable bool
 * properties whose setters keep the shared alarm state in SystemClass.RealTimeValue_2412MS in
 * step. A setter acts only when the value really changes. When it rises, it adds a localized text
 * to MachineAlarm.ImportantAlarm under the property's own name and, if
 * MicroScale_2412PCMS.ScaleIndex is long enough, hands the channel to AlarmMassage. When it falls,
 * it removes that entry. Both branches clear MachineAlarm.ImportantMassage, and channels are
 * paired onto one RealTimeWeighing flag per scale slot set to the OR of the pair, before
 * OnPropertyChanged is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using AutoScale.Business.Common;
using AutoScale.Business.StationUI.OnLineManual;
using Common;
using System.Net.Mail;
using System.Windows.Threading;
using AutoScale.Business.PropertyUI;
using System.Timers;
using OPC.MicroScale;
using System.Collections.Concurrent;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {
        #region —— 计量上超差——
        /// <summary>
        /// Channel 8 uses scale slot 3 and shares Alarm_NO_4 with the field
        /// _MeteringOverproof_NO_7. For the channels set here, the slot is (n - 1) / 2 in integer
        /// division and the flag number is that slot plus one, so (8 - 1) / 2 = 3 gives
        /// ScaleIndex[3] and Alarm_NO_4.
        /// </summary>
        public bool MeteringOverproof_NO_8
        {
            get { return _MeteringOverproof_NO_8; }
            set
            {
                // Writing the value the property already holds returns at once, with no table
                // edit, no AlarmMassage call, no flag write and no PropertyChanged event. So only
                // real transitions have any effect, and a steady true never reports twice.
                if (_MeteringOverproof_NO_8 != value)
                {
                    if (value == true)
                    {
                        // The key is the property name itself. This check keeps Add from being
                        // called for a key already in ImportantAlarm, so a rise after the entry
                        // was left in place does not add it a second time.
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_8"))
                        {
                            // FindResource looks up the text under key AB008 in the WPF
                            // application resources and throws if the key is missing. That
                            // exception would leave the setter before the flag, the backing field
                            // or the notification are updated.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_8", Application.Current.FindResource("AB008").ToString());
                        }
                        // ImportantMassage is set to empty on both the rise and the fall, so any
                        // transition of this channel resets it, whatever other channels wrote
                        // there.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // This guards the ScaleIndex[3] read below. With three or fewer entries, a
                        // rise is still recorded in ImportantAlarm and in Alarm_NO_4, but
                        // AlarmMassage is not called and no index error can occur.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            // AlarmMassage receives the resource key, the entry for slot 3, the
                            // display label NO.08 and the channel number 8. The same key is used
                            // for the table text, so both places name the same message.
                            AlarmMassage(2, "AB008", MicroScale_2412PCMS.ScaleIndex[3], "NO.08", 8);
                        }
                    }
                    else
                    {
                        // Clearing touches only this channel's own key, so entries for other
                        // channels stay in ImportantAlarm while they are active.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_8"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_8");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The flag is computed from the incoming value, not from
                    // _MeteringOverproof_NO_8, which is stored only on the next line. Example:
                    // with _MeteringOverproof_NO_7 true, setting channel 8 to false still leaves
                    // Alarm_NO_4 true.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_4 = value || _MeteringOverproof_NO_7;
                    _MeteringOverproof_NO_8 = value;
                    // Raised only after the field holds the new value, so a listener that reads
                    // MeteringOverproof_NO_8 in its handler sees the change.
                    OnPropertyChanged("MeteringOverproof_NO_8");
                }
            }
        }
        /// <summary>
        /// Channel 9 opens the 9/10 pair: (9 - 1) / 2 = 4, so it reads ScaleIndex[4] and shares
        /// Alarm_NO_5 with channel 10.
        /// </summary>
        public bool MeteringOverproof_NO_9
        {
            get
            {

                return _MeteringOverproof_NO_9;
            }
            set
            {
                if (_MeteringOverproof_NO_9 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_9", Application.Current.FindResource("AB009").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 4 is the fifth entry, so ScaleIndex needs at least five items.
                        // Channel 10 uses the same test and the same index.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            AlarmMassage(2, "AB009", MicroScale_2412PCMS.ScaleIndex[4], "NO.09", 9);
                        }
                    }
                    else
                    {
                        // Remove runs only when the key is present, so clearing a channel that
                        // never entered the table leaves the table unchanged.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_9"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_9");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Channel 10 writes to this same flag as well, so the flag stays set while
                    // either of the two channels is in alarm.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_5 = value || _MeteringOverproof_NO_10;
                    // Channel 10's setter reads this field for its OR. The pair stays consistent
                    // because each side stores its own field on every transition, right after
                    // writing the shared flag.
                    _MeteringOverproof_NO_9 = value;
                    OnPropertyChanged("MeteringOverproof_NO_9");
                }
            }
        }
        /// <summary>
        /// Channel 10 also lands on slot 4, since (10 - 1) / 2 = 4. Trace: 9 true, then 10 true,
        /// gives Alarm_NO_5 true. Then 9 false keeps it true through _MeteringOverproof_NO_10, and
        /// 10 false finally drops it to false.
        /// </summary>
        public bool MeteringOverproof_NO_10
        {
            get { return _MeteringOverproof_NO_10; }
            set
            {
                if (_MeteringOverproof_NO_10 != value)
                {
                    // Channel 10 raises its own entry and message, even while channel 9 is active,
                    // because the keys and resource codes differ per channel and only the slot is
                    // shared.
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_10", Application.Current.FindResource("AB010").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            // This passes the same ScaleIndex[4] entry as channel 9, with key
                            // AB010 and label NO.10. A rise of either channel in the pair reports
                            // against the same slot but under its own number.
                            AlarmMassage(2, "AB010", MicroScale_2412PCMS.ScaleIndex[4], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_10"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_10");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The partner here is _MeteringOverproof_NO_9. Because both setters write
                    // Alarm_NO_5, whichever changes last recomputes the flag from its new value
                    // and the other's stored field.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_5 = value || _MeteringOverproof_NO_9;
                    _MeteringOverproof_NO_10 = value;
                    OnPropertyChanged("MeteringOverproof_NO_10");
                }
            }
        }
        /// <summary>
        /// Channel 11 opens the 11/12 pair: (11 - 1) / 2 = 5, so it uses ScaleIndex[5] and shares
        /// Alarm_NO_6 with channel 12.
        /// </summary>
        public bool MeteringOverproof_NO_11
        {
            get
            {
                return _MeteringOverproof_NO_11;
            }
            set
            {
                if (_MeteringOverproof_NO_11 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_11", Application.Current.FindResource("AB011").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs six entries for index 5. With fewer, a rise still
                        // updates ImportantAlarm and Alarm_NO_6 but sends nothing through
                        // AlarmMassage.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(2, "AB011", MicroScale_2412PCMS.ScaleIndex[5], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_11"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_11");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Example: 11 true and 12 false gives Alarm_NO_6 true. If 11 then falls while
                    // _MeteringOverproof_NO_12 is still false, the flag goes false.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_6 = value || _MeteringOverproof_NO_12;
                    _MeteringOverproof_NO_11 = value;
                    OnPropertyChanged("MeteringOverproof_NO_11");
                }
            }
        }
        /// <summary>
        /// Channel 12 mirrors channel 11, since (12 - 1) / 2 = 5, which gives ScaleIndex[5] and
        /// Alarm_NO_6.
        /// </summary>
        public bool MeteringOverproof_NO_12
        {
            get { return _MeteringOverproof_NO_12; }
            set
            {
                if (_MeteringOverproof_NO_12 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_12", Application.Current.FindResource("AB012").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            AlarmMassage(2, "AB012", MicroScale_2412PCMS.ScaleIndex[5], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_12");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // This reads _MeteringOverproof_NO_11, so a fall of channel 12 keeps
                    // Alarm_NO_6 raised while channel 11 is still set.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_6 = value || _MeteringOverproof_NO_11;
                    _MeteringOverproof_NO_12 = value;
                    OnPropertyChanged("MeteringOverproof_NO_12");
                }
            }
        }
        /// <summary>
        /// Channel 13 opens the 13/14 pair: (13 - 1) / 2 = 6, so it uses ScaleIndex[6] and
        /// Alarm_NO_7.
        /// </summary>
        public bool MeteringOverproof_NO_13
        {
            get { return _MeteringOverproof_NO_13; }
            set
            {
                if (_MeteringOverproof_NO_13 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_13"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_13", Application.Current.FindResource("AB013").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 6 requires at least seven entries in ScaleIndex, and channel 14
                        // applies the same bound.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(2, "AB013", MicroScale_2412PCMS.ScaleIndex[6], "NO.13", 13);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_13"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_13");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The OR with _MeteringOverproof_NO_14 keeps Alarm_NO_7 set until both
                    // channels of the pair are false.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_7 = value || _MeteringOverproof_NO_14;
                    _MeteringOverproof_NO_13 = value;
                    OnPropertyChanged("MeteringOverproof_NO_13");
                }
            }
        }
        /// <summary>
        /// Channel 14 shares slot 6 with channel 13, since (14 - 1) / 2 = 6. Key AB014 and label
        /// NO.14 tell its report apart.
        /// </summary>
        public bool MeteringOverproof_NO_14
        {
            get { return _MeteringOverproof_NO_14; }
            set
            {
                if (_MeteringOverproof_NO_14 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_14"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_14", Application.Current.FindResource("AB014").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            AlarmMassage(2, "AB014", MicroScale_2412PCMS.ScaleIndex[6], "NO.14", 14);
                        }
                    }
                    else
                    {
                        // Only this channel's entry is removed, so channel 13's text stays in
                        // ImportantAlarm while it is active.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_14"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_14");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_7 = value || _MeteringOverproof_NO_13;
                    _MeteringOverproof_NO_14 = value;
                    OnPropertyChanged("MeteringOverproof_NO_14");
                }
            }
        }
        /// <summary>
        /// Channel 15 opens the 15/16 pair: (15 - 1) / 2 = 7, so it uses ScaleIndex[7] and
        /// Alarm_NO_8.
        /// </summary>
        public bool MeteringOverproof_NO_15
        {
            get
            {

                return _MeteringOverproof_NO_15;
            }
            set
            {
                if (_MeteringOverproof_NO_15 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_15"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_15", Application.Current.FindResource("AB015").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex needs at least eight entries for index 7. A shorter list only
                        // skips the AlarmMassage call.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(2, "AB015", MicroScale_2412PCMS.ScaleIndex[7], "NO.15", 15);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_15"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_15");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_8 is recomputed here from value and _MeteringOverproof_NO_16, so it
                    // follows the pair and not just this channel.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_8 = value || _MeteringOverproof_NO_16;
                    _MeteringOverproof_NO_15 = value;
                    OnPropertyChanged("MeteringOverproof_NO_15");
                }
            }
        }
        /// <summary>
        /// Channel 16 shares slot 7 with channel 15, since (16 - 1) / 2 = 7. The partner field read
        /// below is _MeteringOverproof_NO_15.
        /// </summary>
        public bool MeteringOverproof_NO_16
        {
            get { return _MeteringOverproof_NO_16; }
            set
            {
                if (_MeteringOverproof_NO_16 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_16"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_16", Application.Current.FindResource("AB016").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // The same bound as channel 15 applies, because both channels index
                        // ScaleIndex[7].
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            AlarmMassage(2, "AB016", MicroScale_2412PCMS.ScaleIndex[7], "NO.16", 16);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_16"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_16");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_8 = value || _MeteringOverproof_NO_15;
                    _MeteringOverproof_NO_16 = value;
                    OnPropertyChanged("MeteringOverproof_NO_16");
                }
            }
        }
        /// <summary>
        /// Channel 17 opens the 17/18 pair: (17 - 1) / 2 = 8, so it uses ScaleIndex[8] and
        /// Alarm_NO_9.
        /// </summary>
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
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_17"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_17", Application.Current.FindResource("AB017").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 8 needs nine entries, and channel 18 applies the same bound.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(2, "AB017", MicroScale_2412PCMS.ScaleIndex[8], "NO.17", 17);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_17"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_17");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Example: 18 true, then 17 true, leaves Alarm_NO_9 true. When 17 later falls,
                    // _MeteringOverproof_NO_18 still holds it true.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_9 = value || _MeteringOverproof_NO_18;
                    _MeteringOverproof_NO_17 = value;
                    OnPropertyChanged("MeteringOverproof_NO_17");
                }
            }
        }
        /// <summary>
        /// Channel 18 shares slot 8 with channel 17, since (18 - 1) / 2 = 8, and is reported with
        /// key AB018 and label NO.18.
        /// </summary>
        public bool MeteringOverproof_NO_18
        {
            get { return _MeteringOverproof_NO_18; }
            set
            {
                if (_MeteringOverproof_NO_18 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_18"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_18", Application.Current.FindResource("AB018").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            AlarmMassage(2, "AB018", MicroScale_2412PCMS.ScaleIndex[8], "NO.18", 18);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_18"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_18");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The partner field is _MeteringOverproof_NO_17, so both setters together
                    // decide Alarm_NO_9.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_9 = value || _MeteringOverproof_NO_17;
                    _MeteringOverproof_NO_18 = value;
                    OnPropertyChanged("MeteringOverproof_NO_18");
                }
            }
        }
        /// <summary>
        /// Channel 19 opens the 19/20 pair: (19 - 1) / 2 = 9, so it uses ScaleIndex[9] and
        /// Alarm_NO_10.
        /// </summary>
        public bool MeteringOverproof_NO_19
        {
            get { return _MeteringOverproof_NO_19; }
            set
            {
                if (_MeteringOverproof_NO_19 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_19"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_19", Application.Current.FindResource("AB019").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 9 requires ten entries in ScaleIndex before AlarmMassage is
                        // reached.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(2, "AB019", MicroScale_2412PCMS.ScaleIndex[9], "NO.19", 19);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_19"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_19");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_10 stays true while either _MeteringOverproof_NO_20 or the incoming
                    // value is true.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_10 = value || _MeteringOverproof_NO_20;
                    _MeteringOverproof_NO_19 = value;
                    OnPropertyChanged("MeteringOverproof_NO_19");
                }
            }
        }
        /// <summary>
        /// Channel 20 shares slot 9 with channel 19, since (20 - 1) / 2 = 9. Its setter reads
        /// _MeteringOverproof_NO_19 for the shared flag.
        /// </summary>
        public bool MeteringOverproof_NO_20
        {
            get { return _MeteringOverproof_NO_20; }
            set
            {
                if (_MeteringOverproof_NO_20 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_20"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_20", Application.Current.FindResource("AB020").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(2, "AB020", MicroScale_2412PCMS.ScaleIndex[9], "NO.20", 20);
                        }
                    }
                    else
                    {
                        // Once this entry is removed, channel 20 no longer contributes text to
                        // ImportantAlarm, even if Alarm_NO_10 stays raised through channel 19.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_20"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_20");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_10 = value || _MeteringOverproof_NO_19;
                    _MeteringOverproof_NO_20 = value;
                    OnPropertyChanged("MeteringOverproof_NO_20");
                }
            }
        }
        /// <summary>
        /// Channel 21 opens the 21/22 pair: (21 - 1) / 2 = 10, so it uses ScaleIndex[10] and
        /// Alarm_NO_11.
        /// </summary>
        public bool MeteringOverproof_NO_21
        {
            get
            {
                return _MeteringOverproof_NO_21;
            }
            set
            {
                if (_MeteringOverproof_NO_21 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_21"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_21", Application.Current.FindResource("AB021").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 10 needs eleven entries, and channel 22 applies the same bound.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(2, "AB021", MicroScale_2412PCMS.ScaleIndex[10], "NO.21", 21);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_21"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_21");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The OR with _MeteringOverproof_NO_22 means clearing channel 21 alone does
                    // not clear Alarm_NO_11 while 22 is set.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_11 = value || _MeteringOverproof_NO_22;
                    _MeteringOverproof_NO_21 = value;
                    OnPropertyChanged("MeteringOverproof_NO_21");
                }
            }
        }
        /// <summary>
        /// Channel 22 shares slot 10 with channel 21, since (22 - 1) / 2 = 10, and is reported with
        /// key AB022 and label NO.22.
        /// </summary>
        public bool MeteringOverproof_NO_22
        {
            get { return _MeteringOverproof_NO_22; }
            set
            {
                if (_MeteringOverproof_NO_22 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_22"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_22", Application.Current.FindResource("AB022").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            AlarmMassage(2, "AB022", MicroScale_2412PCMS.ScaleIndex[10], "NO.22", 22);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_22"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_22");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The partner is _MeteringOverproof_NO_21. The flag is written before this
                    // channel's field is stored, using value directly.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_11 = value || _MeteringOverproof_NO_21;
                    _MeteringOverproof_NO_22 = value;
                    OnPropertyChanged("MeteringOverproof_NO_22");
                }
            }
        }
        /// <summary>
        /// Channel 23 opens the 23/24 pair: (23 - 1) / 2 = 11, so it uses ScaleIndex[11] and
        /// Alarm_NO_12. Its partner state is read from the field _MeteringOverproof_NO_24.
        /// </summary>
        public bool MeteringOverproof_NO_23
        {
            get { return _MeteringOverproof_NO_23; }
            set
            {
                if (_MeteringOverproof_NO_23 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_23"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MeteringOverproof_NO_23", Application.Current.FindResource("AB023").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Index 11 is the twelfth entry, so ScaleIndex needs at least twelve
                        // items. With fewer, the rise is recorded only in ImportantAlarm and
                        // Alarm_NO_12.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            AlarmMassage(2, "AB023", MicroScale_2412PCMS.ScaleIndex[11], "NO.23", 23);
                        }
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MeteringOverproof_NO_23"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MeteringOverproof_NO_23");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Alarm_NO_12 is the OR of the incoming value and _MeteringOverproof_NO_24.
                    // Example: with channel 24's field false, raising 23 sets the flag and
                    // clearing 23 resets it.
                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.Alarm_NO_12 = value || _MeteringOverproof_NO_24;
                    _MeteringOverproof_NO_23 = value;
                    // This notification is the last step, after the table, ImportantMassage,
                    // Alarm_NO_12 and the backing field are all updated.
                    OnPropertyChanged("MeteringOverproof_NO_23");
                }
            }
        }
        #endregion
    }
}
