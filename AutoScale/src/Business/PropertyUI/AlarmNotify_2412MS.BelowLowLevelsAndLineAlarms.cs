/*
 * Keeps a group of boolean alarm flags in step with the shared table
 * SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm. Each setter acts only on a real
 * change of value: it adds or removes a table entry keyed by its own property name, resets
 * ImportantMassage to an empty string, and then stores the value and raises PropertyChanged.
 * Raising a flag also calls AlarmMassage. The thirteen numbered low-level flags (12 to 24) pass
 * code 6, their AH resource key, the first ScaleIndex element and their number. The six machine
 * flags pass code 0 with fixed arguments.
 */
using AutoScale.Business.Common;
using AutoScale.Business.StationUI.OnLineManual;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {
        #region Item

        /// <summary>
        /// Raising this flag stores the text of resource AH012 under the key "BelowLowLevelNO_12"
        /// in ImportantAlarm and reports it through AlarmMassage, and lowering it removes the key.
        /// Example: with ScaleIndex holding one element s, going from false to true adds the entry,
        /// empties ImportantMassage and calls AlarmMassage(6, "AH012", s, "NO.12", 12). Setting
        /// true a second time does nothing, and a later false removes the entry and raises
        /// PropertyChanged again.
        /// </summary>
        public bool BelowLowLevelNO_12
        {
            get { return _BelowLowLevelNO_12; }
            set
            {
                // Only a real change does any work. Writing the same value twice in a row neither
                // repeats the AlarmMassage call nor raises a second PropertyChanged.
                if (_BelowLowLevelNO_12 != value)
                {
                    if (value == true)
                    {
                        // The key can already be in the shared table while this flag's field is
                        // false. Checking first keeps Add from receiving a duplicate key, and in
                        // that case the text already stored is left as it was.
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_12"))
                        {
                            // The value stored is the resource text, looked up at the moment of
                            // raising. FindResource throws when no resource AH012 is found, which
                            // ends the setter before the field is written or PropertyChanged is
                            // raised.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_12", Application.Current.FindResource("AH012").ToString());
                        }
                        // ImportantMassage is reset to an empty string on both raising and
                        // clearing, so every transition of any flag in this file leaves it empty.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex[0] is read only when the sequence has at least one element,
                        // so an empty ScaleIndex causes no index error. The table entry above is
                        // still added, but AlarmMassage is skipped for that raise.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH012", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.12", 12);
                    }
                    else
                    {
                        // The key is removed only if present, so lowering a flag whose key is
                        // already gone leaves the table unchanged. No AlarmMassage call is made on
                        // this branch.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_12");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is written after the table update. A PropertyChanged handler that
                    // reads ImportantAlarm therefore already sees the entry added or removed. If
                    // the lookup above threw, the field keeps its old value, so the next write of
                    // true runs the whole raise again.
                    _BelowLowLevelNO_12 = value;
                    // The event carries the literal property name, so this string has to match the
                    // property name exactly for listeners filtering by name to see the change.
                    OnPropertyChanged("BelowLowLevelNO_12");
                }
            }
        }
        /// <summary>
        /// Follows the same steps with key "BelowLowLevelNO_13" and resource AH013. With ScaleIndex
        /// = [s], a change to true calls AlarmMassage(6, "AH013", s, "NO.13", 13).
        /// </summary>
        public bool BelowLowLevelNO_13
        {
            get { return _BelowLowLevelNO_13; }
            set
            {
                if (_BelowLowLevelNO_13 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_13"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_13", Application.Current.FindResource("AH013").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // The fourth and fifth arguments both carry the flag number, once as the
                        // string "NO.13" and once as the integer 13. Editing one without the other
                        // puts them out of step.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH013", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.13", 13);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_13"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_13");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_13 = value;
                    OnPropertyChanged("BelowLowLevelNO_13");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_14" and resource AH014. A change from false to true with
        /// ScaleIndex = [s] ends in AlarmMassage(6, "AH014", s, "NO.14", 14).
        /// </summary>
        public bool BelowLowLevelNO_14
        {
            get { return _BelowLowLevelNO_14; }
            set
            {
                if (_BelowLowLevelNO_14 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_14"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_14", Application.Current.FindResource("AH014").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // As with every numbered flag here, the third argument is the first
                        // ScaleIndex element, not an element picked by the flag number 14.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH014", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.14", 14);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_14"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_14");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_14 = value;
                    OnPropertyChanged("BelowLowLevelNO_14");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_15" and resource AH015. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH015", s, "NO.15", 15).
        /// </summary>
        public bool BelowLowLevelNO_15
        {
            get { return _BelowLowLevelNO_15; }
            set
            {
                if (_BelowLowLevelNO_15 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_15"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_15", Application.Current.FindResource("AH015").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH015", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.15", 15);
                    }
                    else
                    {
                        // Lowering BelowLowLevelNO_15 drops only its own key. Entries for other
                        // flags stay in ImportantAlarm until their own setters clear them.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_15"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_15");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_15 = value;
                    OnPropertyChanged("BelowLowLevelNO_15");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_16" and resource AH016. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH016", s, "NO.16", 16).
        /// </summary>
        public bool BelowLowLevelNO_16
        {
            get { return _BelowLowLevelNO_16; }
            set
            {
                if (_BelowLowLevelNO_16 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_16"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_16", Application.Current.FindResource("AH016").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // With ScaleIndex empty, raising this flag still adds its entry and
                        // empties ImportantMassage but makes no AlarmMassage call.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH016", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.16", 16);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_16"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_16");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_16 = value;
                    OnPropertyChanged("BelowLowLevelNO_16");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_17" and resource AH017. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH017", s, "NO.17", 17).
        /// </summary>
        public bool BelowLowLevelNO_17
        {
            get { return _BelowLowLevelNO_17; }
            set
            {
                if (_BelowLowLevelNO_17 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_17"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_17", Application.Current.FindResource("AH017").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH017", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.17", 17);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_17"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_17");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is written on both branches only after the table work, so the
                    // getter never reports true before the "BelowLowLevelNO_17" entry exists.
                    _BelowLowLevelNO_17 = value;
                    OnPropertyChanged("BelowLowLevelNO_17");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_18" and resource AH018. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH018", s, "NO.18", 18).
        /// </summary>
        public bool BelowLowLevelNO_18
        {
            get { return _BelowLowLevelNO_18; }
            set
            {
                if (_BelowLowLevelNO_18 != value)
                {
                    if (value == true)
                    {
                        // The table key is the property name, not the resource key AH018. Code
                        // that looks this alarm up in ImportantAlarm must use
                        // "BelowLowLevelNO_18".
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_18"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_18", Application.Current.FindResource("AH018").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH018", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.18", 18);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_18"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_18");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_18 = value;
                    OnPropertyChanged("BelowLowLevelNO_18");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_19" and resource AH019. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH019", s, "NO.19", 19).
        /// </summary>
        public bool BelowLowLevelNO_19
        {
            get { return _BelowLowLevelNO_19; }
            set
            {
                if (_BelowLowLevelNO_19 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_19"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_19", Application.Current.FindResource("AH019").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH019", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.19", 19);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_19"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_19");
                        }
                        // Clearing also resets ImportantMassage, even when the key was not in the
                        // table.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_19 = value;
                    OnPropertyChanged("BelowLowLevelNO_19");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_20" and resource AH020. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH020", s, "NO.20", 20).
        /// </summary>
        public bool BelowLowLevelNO_20
        {
            get { return _BelowLowLevelNO_20; }
            set
            {
                // A toggle true, false, true runs the full raise twice, so AlarmMassage is called
                // once for each rising edge.
                if (_BelowLowLevelNO_20 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_20"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_20", Application.Current.FindResource("AH020").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH020", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.20", 20);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_20"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_20");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_20 = value;
                    OnPropertyChanged("BelowLowLevelNO_20");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_21" and resource AH021. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH021", s, "NO.21", 21).
        /// </summary>
        public bool BelowLowLevelNO_21
        {
            get { return _BelowLowLevelNO_21; }
            set
            {
                if (_BelowLowLevelNO_21 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_21"))
                        {
                            // The resource text is read once, when the entry is added. It is not
                            // refreshed while the flag stays true.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_21", Application.Current.FindResource("AH021").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH021", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.21", 21);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_21"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_21");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_21 = value;
                    OnPropertyChanged("BelowLowLevelNO_21");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_22" and resource AH022. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH022", s, "NO.22", 22).
        /// </summary>
        public bool BelowLowLevelNO_22
        {
            get { return _BelowLowLevelNO_22; }
            set
            {
                if (_BelowLowLevelNO_22 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_22"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_22", Application.Current.FindResource("AH022").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Count() and the indexer are both evaluated at raise time, so the scale
                        // argument is whatever ScaleIndex holds first at that moment.
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH022", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.22", 22);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_22"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_22");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_22 = value;
                    OnPropertyChanged("BelowLowLevelNO_22");
                }
            }
        }
        /// <summary>
        /// Uses key "BelowLowLevelNO_23" and resource AH023. Raising it with ScaleIndex = [s] calls
        /// AlarmMassage(6, "AH023", s, "NO.23", 23).
        /// </summary>
        public bool BelowLowLevelNO_23
        {
            get { return _BelowLowLevelNO_23; }
            set
            {
                if (_BelowLowLevelNO_23 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_23"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_23", Application.Current.FindResource("AH023").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH023", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.23", 23);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_23"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_23");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_23 = value;
                    // PropertyChanged is raised once per real change, after both the table and the
                    // field are updated.
                    OnPropertyChanged("BelowLowLevelNO_23");
                }
            }
        }
        /// <summary>
        /// The last numbered flag, with key "BelowLowLevelNO_24" and resource AH024. Raising it
        /// with ScaleIndex = [s] calls AlarmMassage(6, "AH024", s, "NO.24", 24).
        /// </summary>
        public bool BelowLowLevelNO_24
        {
            get { return _BelowLowLevelNO_24; }
            set
            {
                if (_BelowLowLevelNO_24 != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_24"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_24", Application.Current.FindResource("AH024").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        if (StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH024", StationUI.OnLineManual.MicroScale_2412PCMS.ScaleIndex[0], "NO.24", 24);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_24"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_24");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_24 = value;
                    OnPropertyChanged("BelowLowLevelNO_24");
                }
            }
        }
        /// <summary>
        /// The machine flags follow the same add, reset, store and notify order, but their
        /// AlarmMassage call does not depend on ScaleIndex. It uses code 0, 0 as the third
        /// argument, an empty string as the fourth and 1 as the fifth. EmergencyStop stores
        /// resource AG102 under the key "EmergencyStop".
        /// </summary>
        public bool EmergencyStop
        {
            get { return _EmergencyStop; }
            set
            {
                if (_EmergencyStop != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("EmergencyStop"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("EmergencyStop", Application.Current.FindResource("AG102").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Example: EmergencyStop going from false to true while ScaleIndex is
                        // empty still adds the "EmergencyStop" entry and calls AlarmMassage(0,
                        // "AG102", 0, "", 1).
                        AlarmMassage(0, "AG102", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("EmergencyStop"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("EmergencyStop");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _EmergencyStop = value;
                    OnPropertyChanged("EmergencyStop");
                }
            }
        }
        /// <summary>
        /// Stores resource AG103 under the key "AbnormalLifting". A rising edge calls
        /// AlarmMassage(0, "AG103", 0, "", 1).
        /// </summary>
        public bool AbnormalLifting
        {
            get { return _AbnormalLifting; }
            set
            {
                if (_AbnormalLifting != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalLifting"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("AbnormalLifting", Application.Current.FindResource("AG103").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        // Unlike the numbered flags, this call is unconditional. Every change to
                        // true reaches AlarmMassage unless the resource lookup above has thrown.
                        AlarmMassage(0, "AG103", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalLifting"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("AbnormalLifting");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _AbnormalLifting = value;
                    OnPropertyChanged("AbnormalLifting");
                }
            }
        }
        /// <summary>
        /// Stores resource AG104 under the key "PLC_Communication_PLC". A rising edge calls
        /// AlarmMassage(0, "AG104", 0, "", 1).
        /// </summary>
        public bool PLC_Communication_PLC
        {
            get { return _PLC_Communication_PLC; }
            set
            {
                if (_PLC_Communication_PLC != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("PLC_Communication_PLC"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("PLC_Communication_PLC", Application.Current.FindResource("AG104").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG104", 0, "", 1);
                    }
                    else
                    {
                        // A change to false removes only the "PLC_Communication_PLC" entry and
                        // empties ImportantMassage, with no AlarmMassage call.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("PLC_Communication_PLC"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("PLC_Communication_PLC");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _PLC_Communication_PLC = value;
                    OnPropertyChanged("PLC_Communication_PLC");
                }
            }
        }
        /// <summary>
        /// Stores resource AG105 under the key "MotorOverload". A rising edge calls AlarmMassage(0,
        /// "AG105", 0, "", 1).
        /// </summary>
        public bool MotorOverload
        {
            get { return _MotorOverload; }
            set
            {
                if (_MotorOverload != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("MotorOverload", Application.Current.FindResource("AG105").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG105", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("MotorOverload");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // Writing the field last means a thrown lookup leaves MotorOverload false, so
                    // the next write of true runs the whole raise again.
                    _MotorOverload = value;
                    OnPropertyChanged("MotorOverload");
                }
            }
        }
        /// <summary>
        /// Stores resource AG106 under the key "BarrelInsufficient". A rising edge calls
        /// AlarmMassage(0, "AG106", 0, "", 1).
        /// </summary>
        public bool BarrelInsufficient
        {
            get { return _BarrelInsufficient; }
            set
            {
                if (_BarrelInsufficient != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BarrelInsufficient"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BarrelInsufficient", Application.Current.FindResource("AG106").ToString());
                        }
                        // ImportantMassage is emptied here just as on the numbered flags, so
                        // raising a machine flag also discards any text it held.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG106", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BarrelInsufficient"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BarrelInsufficient");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BarrelInsufficient = value;
                    OnPropertyChanged("BarrelInsufficient");
                }
            }
        }
        /// <summary>
        /// Stores resource AG107 under the key "BarrelDischarge". A rising edge calls
        /// AlarmMassage(0, "AG107", 0, "", 1), and a falling edge only removes the entry.
        /// </summary>
        public bool BarrelDischarge
        {
            get { return _BarrelDischarge; }
            set
            {
                if (_BarrelDischarge != value)
                {
                    if (value == true)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BarrelDischarge"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("BarrelDischarge", Application.Current.FindResource("AG107").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG107", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("BarrelDischarge"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("BarrelDischarge");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _BarrelDischarge = value;
                    // As in every setter here, notification comes after the table and field
                    // updates. A listener therefore sees "BarrelDischarge" present exactly when
                    // the getter returns true, provided no other code edits the table.
                    OnPropertyChanged("BarrelDischarge");
                }
            }
        }
        #endregion
    }
}
