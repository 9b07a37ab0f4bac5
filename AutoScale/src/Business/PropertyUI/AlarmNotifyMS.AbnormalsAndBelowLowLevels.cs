using AutoScale.Business.Common.SystemClass;
using AutoScale.BLL;
using AutoScale.Email;
using AutoScale.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using AutoScale.Business.StationUI.OnLineManual;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotifyMS : System.ComponentModel.INotifyPropertyChanged
    {
        #region 異常狀態
        /// <summary>
        /// Mirrors the abnormal state of the scale tagged "NO.09". Setting it to true registers an
        /// alarm text under the key "Abnormal_NO_9" and sends an alarm message. Setting it to false
        /// removes that key. Both directions also update the real-time weighing flag and raise
        /// PropertyChanged.
        /// </summary>
        public bool Abnormal_NO_9
        {
            get
            {
                return _Abnormal_NO_9;
            }
            set
            {
                // Only a real change does anything. Assigning the current value again adds no
                // entry, sends no second alarm message, and raises no notification. A caller that
                // sets true on every poll therefore reports the alarm once per rising edge.
                if (_Abnormal_NO_9 != value)
                {
                    if (value == true)
                    {
                        // The key is checked before Add so a stale entry left under the same key
                        // cannot make the add run twice for one alarm. If the entry already
                        // exists, its text is kept as it was and is not refreshed.
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_9"))
                        {
                            // FindResource throws when the key "AE009" is not present in the
                            // application resources. It also needs Application.Current to be set.
                            // Because the throw happens before the backing field changes, the
                            // state stays false and a later set to true retries.
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_9", Application.Current.FindResource("AE009").ToString());
                        }
                        // The shared important message is reset on both rising and falling edges,
                        // so the text shown for it is rebuilt from the current alarm set instead
                        // of being left from the previous state.
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // This guard keeps the ScaleIndex[8] read in range. With eight or fewer
                        // configured scales, the alarm is still registered and the flag still
                        // changes, but no alarm message is sent.
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 8)
                        {
                            // Code 5 is the category used by the abnormal-state alarms. The index,
                            // "NO.09" and 9 all refer to the same ninth position, with 8 being
                            // that position counted from zero.
                            AlarmMassage(5, "AE009", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[8], "NO.09", 9);
                        }
                    }
                    else
                    {
                        // Removal is guarded, so clearing an alarm that was never registered does
                        // nothing to the shared collection.
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_9"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_9");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // The weighing record is updated before the backing field and the
                    // notification. Views reacting to PropertyChanged therefore already see the
                    // matching Alarm_NO_9 value.
                    Business.Common.SystemClass.RealTimeValueMS.RealTimeWeighing.Alarm_NO_9 = value;
                    this._Abnormal_NO_9 = value;
                    // The property name is passed as a literal, so renaming the property also
                    // requires changing this string, or bound views stop updating.
                    this.OnPropertyChanged("Abnormal_NO_9");
                }
            }
        }
        /// <summary>
        /// Same rules as Abnormal_NO_9 for the scale tagged "NO.10", using key "Abnormal_NO_10" and
        /// resource "AE010".
        /// </summary>
        public bool Abnormal_NO_10
        {
            get
            {
                return _Abnormal_NO_10;
            }
            set
            {
                if (this._Abnormal_NO_10 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_10"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("Abnormal_NO_10", Application.Current.FindResource("AE010").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // This guard is needed for ScaleIndex[9]: at least ten entries must exist
                        // before a message is sent. With fewer, only the alarm entry and the flags
                        // change.
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 9)
                        {
                            AlarmMassage(5, "AE010", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[9], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("Abnormal_NO_10"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("Abnormal_NO_10");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    // Kept ahead of the notification for the same reason as Alarm_NO_9.
                    Business.Common.SystemClass.RealTimeValueMS.RealTimeWeighing.Alarm_NO_10 = value;
                    this._Abnormal_NO_10 = value;
                    this.OnPropertyChanged("Abnormal_NO_10");
                }
            }
        }
        #endregion End 異常狀態

        #region 重量低於應用程式中的低水平

        /// <summary>
        /// This flag reports that weight on position 1 is under the configured low level. A rising
        /// edge registers the "AH001" text under "BelowLowLevelNO_1" and sends an alarm with code 5
        /// replaced by 6. A falling edge removes the entry. Unlike the abnormal-state flags, no
        /// field of RealTimeWeighing is written here.
        /// </summary>
        public bool BelowLowLevelNO_1
        {
            get
            {
                return _BelowLowLevelNO_1;
            }
            set
            {
                // As with the abnormal flags, only a change of value registers, sends or notifies.
                if (this._BelowLowLevelNO_1 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_1"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_1", Application.Current.FindResource("AH001").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        // Every low-level alarm, from 1 to 17, reads ScaleIndex[0], so any
                        // non-empty index list is enough to send the message. The position number
                        // passed in the last two arguments is what distinguishes them.
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            // For example, position 1 sends code 6, resource key "AH001", label
                            // "NO.01" and number 1. Position 17 sends "AH017", "NO.17" and 17.
                            AlarmMassage(6, "AH001", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.01", 1);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_1"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_1");
                        }
                        // The reset happens on the falling edge too, matching the rising edge.
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_1 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_1");
                }
            }
        }//End BelowLowLavelNO_1
        /// <summary>
        /// Same rules as BelowLowLevelNO_1, using key "BelowLowLevelNO_2", resource "AH002" and
        /// label "NO.02".
        /// </summary>
        public bool BelowLowLevelNO_2
        {
            get
            {
                return _BelowLowLevelNO_2;
            }
            set
            {
                if (this._BelowLowLevelNO_2 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_2"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_2", Application.Current.FindResource("AH002").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH002", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.02", 2);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_2"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_2");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_2 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_2");
                }              

            }
        }//End BelowLowLavelNO_2
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 3 ("AH003").
        /// </summary>
        public bool BelowLowLevelNO_3
        {
            get
            {
                return _BelowLowLevelNO_3;
            }
            set
            {
                if (this._BelowLowLevelNO_3 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_3"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_3", Application.Current.FindResource("AH003").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH003", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.03", 3);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_3"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_3");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_3 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_3");
                }

            }
        }//End BelowLowLavelNO_3
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 4 ("AH004").
        /// </summary>
        public bool BelowLowLevelNO_4
        {
            get
            {
                return _BelowLowLevelNO_4;
            }
            set
            {
                if (this._BelowLowLevelNO_4 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_4"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_4", Application.Current.FindResource("AH004").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH004", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.04", 4);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_4"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_4");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_4 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_4");
                }

            }
        }//End BelowLowLavelNO_4
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 5 ("AH005").
        /// </summary>
        public bool BelowLowLevelNO_5
        {
            get
            {
                return _BelowLowLevelNO_5;
            }
            set
            {
                if (this._BelowLowLevelNO_5 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_5"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_5", Application.Current.FindResource("AH005").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH005", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.05", 5);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_5"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_5");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_5 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_5");
                }

            }
        }//End BelowLowLavelNO_5
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 6 ("AH006").
        /// </summary>
        public bool BelowLowLevelNO_6
        {
            get
            {
                return _BelowLowLevelNO_6;
            }
            set
            {
                if (this._BelowLowLevelNO_6 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_6"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_6", Application.Current.FindResource("AH006").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH006", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.06", 6);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_6"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_6");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_6 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_6");
                }

            }
        }//End BelowLowLavelNO_6
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 7 ("AH007").
        /// </summary>
        public bool BelowLowLevelNO_7
        {
            get
            {
                return _BelowLowLevelNO_7;
            }
            set
            {
                if (this._BelowLowLevelNO_7 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_7"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_7", Application.Current.FindResource("AH007").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH007", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.07", 7);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_7"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_7");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_7 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_7");
                }

            }
        }//End BelowLowLavelNO_7
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 8 ("AH008").
        /// </summary>
        public bool BelowLowLevelNO_8
        {
            get
            {
                return _BelowLowLevelNO_8;
            }
            set
            {
                if (this._BelowLowLevelNO_8 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_8"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_8", Application.Current.FindResource("AH008").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH008", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.08", 8);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_8"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_8");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_8 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_8");
            }
        }
        }//End BelowLowLavelNO_8
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 9 ("AH009"). The key "BelowLowLevelNO_9" is
        /// distinct from "Abnormal_NO_9", so both alarms for position 9 can be active at once.
        /// </summary>
        public bool BelowLowLevelNO_9
        {
            get
            {
                return _BelowLowLevelNO_9;
            }
            set
            {
                if (this._BelowLowLevelNO_9 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_9"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_9", Application.Current.FindResource("AH009").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH009", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.09", 9);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_9"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_9");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_9 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_9");
                }

            }
        }//End BelowLowLavelNO_9
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 10 ("AH010"). Its key is separate from
        /// "Abnormal_NO_10".
        /// </summary>
        public bool BelowLowLevelNO_10
        {
            get
            {
                return _BelowLowLevelNO_10;
            }
            set
            {
                if (this._BelowLowLevelNO_10 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_10"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_10", Application.Current.FindResource("AH010").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH010", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.10", 10);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_10"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_10");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_10 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_10");
                }

            }
        }//End BelowLowLavelNO_10
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 11 ("AH011").
        /// </summary>
        public bool BelowLowLevelNO_11
        {
            get
            {
                return _BelowLowLevelNO_11;
            }
            set
            {
                if (this._BelowLowLevelNO_11 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_11"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_11", Application.Current.FindResource("AH011").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH011", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.11", 11);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_11"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_11");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_11 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_11");
                }

            }
        }//End BelowLowLavelNO_11
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 12 ("AH012").
        /// </summary>
        public bool BelowLowLevelNO_12
        {
            get
            {
                return _BelowLowLevelNO_12;
            }
            set
            {
                if (this._BelowLowLevelNO_12 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_12"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_12", Application.Current.FindResource("AH012").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH012", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.12", 12);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_12"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_12");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_12 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_12");
                }

            }
        }//End BelowLowLavelNO_12
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 13 ("AH013").
        /// </summary>
        public bool BelowLowLevelNO_13
        {
            get
            {
                return _BelowLowLevelNO_13;
            }
            set
            {
                if (this._BelowLowLevelNO_13 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_13"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_13", Application.Current.FindResource("AH013").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH013", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.13", 13);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_13"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_13");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_13 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_13");
                }

            }
        }//End BelowLowLavelNO_13
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 14 ("AH014").
        /// </summary>
        public bool BelowLowLevelNO_14
        {
            get
            {
                return _BelowLowLevelNO_14;
            }
            set
            {
                if (this._BelowLowLevelNO_14 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_14"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_14", Application.Current.FindResource("AH014").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH014", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.14", 14);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_14"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_14");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_14 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_14");
                }

            }
        }//End BelowLowLavelNO_14
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 15 ("AH015").
        /// </summary>
        public bool BelowLowLevelNO_15
        {
            get
            {
                return _BelowLowLevelNO_15;
            }
            set
            {
                if (this._BelowLowLevelNO_15 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_15"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_15", Application.Current.FindResource("AH015").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH015", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.15", 15);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_15"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_15");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_15 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_15");
                }

            }
        }//End BelowLowLavelNO_15
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 16 ("AH016").
        /// </summary>
        public bool BelowLowLevelNO_16
        {
            get
            {
                return _BelowLowLevelNO_16;
            }
            set
            {
                if (this._BelowLowLevelNO_16 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_16"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_16", Application.Current.FindResource("AH016").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH016", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.16", 16);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_16"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_16");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_16 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_16");
                }

            }
        }//End BelowLowLavelNO_16
        /// <summary>
        /// Same rules as BelowLowLevelNO_1 for position 17 ("AH017"). It is the highest low-level
        /// position defined here.
        /// </summary>
        public bool BelowLowLevelNO_17
        {
            get
            {
                return _BelowLowLevelNO_17;
            }
            set
            {
                if (this._BelowLowLevelNO_17 != value)
                {
                    if (value == true)
                    {
                        if (!Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_17"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_17", Application.Current.FindResource("AH017").ToString());
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                        if (Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH017", Business.StationUI.OnLineManual.MicroScalePCMS.ScaleIndex[0], "NO.17", 17);
                        }
                    }
                    else
                    {
                        if (Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_17"))
                        {
                            Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_17");
                        }
                        Business.Common.SystemClass.RealTimeValueMS.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_17 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_17");
                }

            }
        }//End BelowLowLavelNO_17

        #endregion End 重量低於應用程式中的低水平

      
    }
}
