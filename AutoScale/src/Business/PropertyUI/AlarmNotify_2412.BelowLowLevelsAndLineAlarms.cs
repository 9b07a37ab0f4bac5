/*
 * Keeps a set of boolean machine alarm flags in step with the shared alarm list at
 * SystemClass.RealTimeValue_2412.MachineAlarm. When a setter gets a value that differs from its
 * backing field, raising the flag adds an entry to ImportantAlarm and passes an alarm code to
 * AlarmMassage. The entry is keyed by the property's own name and holds text looked up from
 * application resources by that code. Lowering the flag removes the entry. In both directions
 * ImportantMassage is reset to an empty string, then the new value is stored and PropertyChanged
 * is raised last. Every setter here follows this path except PCAlarm, which only stores and
 * notifies.
 */
using System.Linq;
using AutoScale.Business.Common;
using AutoScale.Business.StationUI;
using System.Windows;
using System.Collections.Generic;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412 : System.ComponentModel.INotifyPropertyChanged
    {
        // 一缸空桶状态 AH018
        public bool BelowLowLevelNO_18
        {
            // Returns only the backing field, the last value the setter accepted. It never looks
            // at ImportantAlarm, so the flag and the shared list agree only while nothing outside
            // these setters edits that entry.
            get { return _BelowLowLevelNO_18; }
            set
            {
                // The setter acts only on a change. Starting from false, the inputs false, true,
                // true, false, true give two raises, one clear, two AlarmMassage calls and three
                // PropertyChanged events. Repeated reports of the same value therefore never log
                // the same alarm twice in a row.
                if (_BelowLowLevelNO_18 != value)
                {
                    // A true value raises the alarm: it adds the entry if missing, resets the
                    // message and logs. A false value goes to the else branch, which removes the
                    // entry and resets the message but logs nothing.
                    if (value)
                    {
                        // The check keeps the same key from being added twice. If the key is
                        // already present, its earlier text is kept and is not replaced by a fresh
                        // lookup.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_18"))
                        {
                            // The stored value is the string form of resource AH018 as it stands
                            // when the alarm rises, so later changes to the application resources
                            // do not alter an entry already in the list. If no resource has that
                            // key, WPF's FindResource throws. The exception then skips the rest of
                            // the setter, so the backing field stays unchanged and no notification
                            // is raised.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_18", Application.Current.FindResource("AH018").ToString());
                        }
                        // ImportantMassage is emptied when this alarm rises and again when it
                        // falls, so any change of this flag leaves it empty whatever it held
                        // before. No setter in this file writes a non-empty value to it.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex is indexed at [0] on the next line, so the call runs only
                        // when ScaleIndex has at least one element. With an empty ScaleIndex the
                        // alarm still enters ImportantAlarm, and the flag still changes and
                        // notifies, but AlarmMassage is skipped. It is not retried later, because
                        // the next set with the same true value is stopped by the change guard.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH018", MicroScale_2412.ScaleIndex[0], "NO.18", 18);   //保存报警信息
                    }
                    else
                    {
                        // Clearing removes the key only if it is present, so lowering a flag whose
                        // entry is already gone leaves the list untouched. No log call is made on
                        // this path.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_18"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_18");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // The backing field is written only after the list and log work. If
                    // FindResource or AlarmMassage throws, the field keeps its old value, and the
                    // next set with the same value runs the whole raise again instead of being
                    // ignored by the change guard.
                    this._BelowLowLevelNO_18 = value;
                    // Notification comes last, after both the list and the field are updated, so a
                    // handler that reads this property or ImportantAlarm sees the new state. The
                    // string must match the property name exactly for bound views to refresh.
                    this.OnPropertyChanged("BelowLowLevelNO_18");
                }
            }
        }
        // 二缸空桶状态 AH019
        public bool BelowLowLevelNO_19
        {
            get { return _BelowLowLevelNO_19; }
            set
            {
                // This follows the same change rule and steps as the flag above. Only the key, the
                // resource code, the label and the trailing number differ.
                if (_BelowLowLevelNO_19 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_19"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_19", Application.Current.FindResource("AH019").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // ScaleIndex[0] is passed for every cylinder flag, so AH019 is logged
                        // against the first entry of ScaleIndex and not against an entry chosen by
                        // the number 19.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH019", MicroScale_2412.ScaleIndex[0], "NO.19", 19);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_19"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_19");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_19 = value;
                    // The name given here matches the ContainsKey, Add and Remove keys above. That
                    // match lets one literal identify this alarm both in the shared list and in
                    // change notifications.
                    this.OnPropertyChanged("BelowLowLevelNO_19");
                }
            }
        }
        // 三缸空桶状态 AH020
        public bool BelowLowLevelNO_20
        {
            get { return _BelowLowLevelNO_20; }
            set
            {
                if (_BelowLowLevelNO_20 != value)
                {
                    if (value)
                    {
                        // The key string is written four times in this setter and matches the
                        // property name used in OnPropertyChanged. Renaming the property means
                        // changing all five literals together; otherwise a rise and a later clear
                        // would touch different entries, and the stale key would stay in the list.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_20"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_20", Application.Current.FindResource("AH020").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The label "NO.20" and the last argument 20 both follow the property
                        // suffix, as does the code AH020. The first argument is 6 for these seven
                        // level flags and 0 for the machine alarms further down.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH020", MicroScale_2412.ScaleIndex[0], "NO.20", 20);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_20"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_20");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_20 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_20");
                }
            }
        }
        // 四缸空桶状态 AH021
        public bool BelowLowLevelNO_21
        {
            get { return _BelowLowLevelNO_21; }
            set
            {
                // The seven level flags use distinct keys, BelowLowLevelNO_18 through
                // BelowLowLevelNO_24. Several of them can therefore sit in ImportantAlarm at once,
                // and each is removed only when its own flag goes false.
                if (_BelowLowLevelNO_21 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_21"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_21", Application.Current.FindResource("AH021").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This guard is checked only on the rising set. If ScaleIndex is empty
                        // when this flag rises and fills before the flag falls, this occurrence is
                        // never logged.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH021", MicroScale_2412.ScaleIndex[0], "NO.21", 21);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_21"))
                        {
                            // Only this key is removed. Entries for the other level flags and for
                            // the machine alarms stay in the shared list.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_21");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_21 = value;
                    this.OnPropertyChanged("BelowLowLevelNO_21");
                }
            }
        }
        // 五缸空桶状态 AH022
        public bool BelowLowLevelNO_22
        {
            get { return _BelowLowLevelNO_22; }
            set
            {
                if (_BelowLowLevelNO_22 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_22"))
                        {
                            // The resource lookup uses the code AH022 while the list key is the
                            // property name. The displayed text therefore comes from resources,
                            // and the key is what the falling set looks for.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_22", Application.Current.FindResource("AH022").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH022", MicroScale_2412.ScaleIndex[0], "NO.22", 22);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_22"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_22");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_22 = value;
                    // Other setters in this file raise their own notifications independently. A
                    // handler for this name fires only when this particular flag changes, not when
                    // another alarm in the shared list does.
                    this.OnPropertyChanged("BelowLowLevelNO_22");
                }
            }
        }
        // 六缸空桶状态 AH023
        public bool BelowLowLevelNO_23
        {
            get { return _BelowLowLevelNO_23; }
            set
            {
                if (_BelowLowLevelNO_23 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_23"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_23", Application.Current.FindResource("AH023").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // Like the other six level flags, this one logs only when ScaleIndex is
                        // non-empty. The first argument 6 and the label "NO.23" stay fixed for
                        // this flag whichever scale entry is first.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH023", MicroScale_2412.ScaleIndex[0], "NO.23", 23);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_23"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_23");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_23 = value;
                    // The field update and notification run in both branches, so bindings learn of
                    // a clear as well as a rise, even though only the rise writes a log call.
                    this.OnPropertyChanged("BelowLowLevelNO_23");
                }
            }
        }
        // 七缸空桶状态 AH024
        public bool BelowLowLevelNO_24
        {
            get { return _BelowLowLevelNO_24; }
            set
            {
                if (_BelowLowLevelNO_24 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_24"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_24", Application.Current.FindResource("AH024").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // This is the last of the level flags that consult ScaleIndex before
                        // logging. The machine alarm setters below call AlarmMassage without that
                        // check.
                        if (MicroScale_2412.ScaleIndex.Count() > 0)
                            AlarmMassage(6, "AH024", MicroScale_2412.ScaleIndex[0], "NO.24", 24);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_24"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_24");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._BelowLowLevelNO_24 = value;
                    // After this notification, the flag, the ImportantAlarm entry and the emptied
                    // ImportantMassage all reflect the new value. The order of the three
                    // assignments in this setter is what guarantees that.
                    this.OnPropertyChanged("BelowLowLevelNO_24");
                }
            }
        }

        // 急停信号 
        public bool EmergencyStop
        {
            get { return _EmergencyStop; }
            set
            {
                if (_EmergencyStop != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("EmergencyStop"))
                        {
                            // Here the key is the property name EmergencyStop while the resource
                            // and log code is AG102, so neither name can be derived from the
                            // other. Adding a new machine alarm means choosing both and keeping
                            // them paired in the Add and AlarmMassage calls.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("EmergencyStop", Application.Current.FindResource("AG102").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // There is no ScaleIndex guard, so this call always runs on the rising
                        // edge. It passes 0 as the first and third arguments, an empty label and 1
                        // as the last. Every machine alarm below passes the same fixed arguments,
                        // with only the code changing.
                        AlarmMassage(0, "AG102", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("EmergencyStop"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("EmergencyStop");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // When several machine alarms rise together, each setter runs on its own, adds
                    // its own entry and makes its own log call. None of them clears the list as a
                    // whole.
                    this._EmergencyStop = value;
                    this.OnPropertyChanged("EmergencyStop");
                }
            }
        }

        // 取桶异常 
        public bool AbnormalLifting
        {
            get { return _AbnormalLifting; }
            set
            {
                if (_AbnormalLifting != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalLifting"))
                        {
                            // Resource AG103 is read each time this flag rises rather than once,
                            // so a new entry uses the resource text loaded at that moment.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("AbnormalLifting", Application.Current.FindResource("AG103").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG103", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalLifting"))
                        {
                            // The falling edge makes no AlarmMassage call, so only the rise of
                            // this alarm reaches AlarmMassage.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("AbnormalLifting");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._AbnormalLifting = value;
                    this.OnPropertyChanged("AbnormalLifting");
                }
            }
        }

        // PLC通讯异常 
        public bool PLC_Communication_PLC
        {
            get { return _PLC_Communication_PLC; }
            set
            {
                // A value read as true, false, true in quick succession produces two add/remove
                // cycles and two log calls, one for each rising edge.
                if (_PLC_Communication_PLC != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("PLC_Communication_PLC"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("PLC_Communication_PLC", Application.Current.FindResource("AG104").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The code AG104 here must stay the same as the one used in FindResource
                        // above so that the logged code and the displayed text refer to the same
                        // resource.
                        AlarmMassage(0, "AG104", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("PLC_Communication_PLC"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("PLC_Communication_PLC");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._PLC_Communication_PLC = value;
                    // The doubled suffix in PLC_Communication_PLC is part of the name. The key and
                    // the notification name use it exactly as written, and the property name used
                    // in bindings must be written the same way.
                    this.OnPropertyChanged("PLC_Communication_PLC");
                }
            }
        }

        // 电机过载 
        public bool MotorOverload
        {
            get { return _MotorOverload; }
            set
            {
                if (_MotorOverload != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload"))
                        {
                            // The ContainsKey check above makes this Add the only place the entry
                            // for MotorOverload is created. Its text is fixed at the first rise
                            // after the entry was last removed.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("MotorOverload", Application.Current.FindResource("AG105").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG105", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("MotorOverload");
                        }
                        // Emptying ImportantMassage on a clear happens even when the key was not
                        // in the list, because this line is outside the ContainsKey check.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._MotorOverload = value;
                    this.OnPropertyChanged("MotorOverload");
                }
            }
        }

        // 桶库存不足 
        public bool BarrelInsufficient
        {
            get { return _BarrelInsufficient; }
            set
            {
                if (_BarrelInsufficient != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BarrelInsufficient"))
                        {
                            // The code AG106 appears both here and in the log call two lines
                            // below. Changing the code for this alarm means editing both so that
                            // the list text and the log refer to the same code.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BarrelInsufficient", Application.Current.FindResource("AG106").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG106", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BarrelInsufficient"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BarrelInsufficient");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._BarrelInsufficient = value;
                    this.OnPropertyChanged("BarrelInsufficient");
                }
            }
        }

        // 出桶满状态 
        public bool BarrelDischarge
        {
            get { return _BarrelDischarge; }
            set
            {
                if (_BarrelDischarge != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BarrelDischarge"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("BarrelDischarge", Application.Current.FindResource("AG107").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // As with the other machine alarms, the log call comes after the list
                        // entry is added. If AlarmMassage throws, the entry is already in
                        // ImportantAlarm while the backing field is still false.
                        AlarmMassage(0, "AG107", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("BarrelDischarge"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("BarrelDischarge");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._BarrelDischarge = value;
                    this.OnPropertyChanged("BarrelDischarge");
                }
            }
        }

        // 送出桶库满 
        public bool DeliveryLocation
        {
            get { return _DeliveryLocation; }
            set
            {
                if (_DeliveryLocation != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("DeliveryLocation"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("DeliveryLocation", Application.Current.FindResource("AG108").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG108", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("DeliveryLocation"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("DeliveryLocation");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is stored after the side effects, so the equality check at the top
                    // always compares against the value that last finished a full raise or clear.
                    this._DeliveryLocation = value;
                    this.OnPropertyChanged("DeliveryLocation");
                }
            }
        }

        // 手动正反转违规 
        public bool ManualIllegal
        {
            get { return _ManualIllegal; }
            set
            {
                if (_ManualIllegal != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("ManualIllegal"))
                        {
                            // The key ManualIllegal is removed by the matching Remove below. The
                            // two literals must stay identical, or the falling edge would leave
                            // this entry in the list.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("ManualIllegal", Application.Current.FindResource("AG109").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG109", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("ManualIllegal"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("ManualIllegal");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._ManualIllegal = value;
                    this.OnPropertyChanged("ManualIllegal");
                }
            }
        }

        // 输送机过载 
        public bool ConveyorOverload
        {
            get { return _ConveyorOverload; }
            set
            {
                if (_ConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("ConveyorOverload"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("ConveyorOverload", Application.Current.FindResource("AG110").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The logged code AG110 pairs with the resource looked up above. Nothing
                        // links it to the key ConveyorOverload except this setter.
                        AlarmMassage(0, "AG110", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("ConveyorOverload"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("ConveyorOverload");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._ConveyorOverload = value;
                    this.OnPropertyChanged("ConveyorOverload");
                }
            }
        }

        // 辊筒输送过载 
        public bool RollerConveyorOverload
        {
            get { return _RollerConveyorOverload; }
            set
            {
                // RollerConveyorOverload and AbnormalRollerConveyorOverload are separate flags
                // with separate keys, so a change in one never touches the other's entry.
                if (_RollerConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("RollerConveyorOverload"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("RollerConveyorOverload", Application.Current.FindResource("AG111").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG111", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("RollerConveyorOverload"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("RollerConveyorOverload");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._RollerConveyorOverload = value;
                    this.OnPropertyChanged("RollerConveyorOverload");
                }
            }
        }

        // 辊筒输送异常 
        public bool AbnormalRollerConveyorOverload
        {
            get { return _AbnormalRollerConveyorOverload; }
            set
            {
                if (_AbnormalRollerConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalRollerConveyorOverload"))
                        {
                            // The key is the full property name AbnormalRollerConveyorOverload,
                            // which differs from RollerConveyorOverload. Both conveyor entries can
                            // therefore be in the list together, and each clears on its own.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("AbnormalRollerConveyorOverload", Application.Current.FindResource("AG112").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG112", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalRollerConveyorOverload"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("AbnormalRollerConveyorOverload");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._AbnormalRollerConveyorOverload = value;
                    this.OnPropertyChanged("AbnormalRollerConveyorOverload");
                }
            }
        }

        // 总重超限 
        public bool TotalWeightOverproof
        {
            get { return _TotalWeightOverproof; }
            set
            {
                if (_TotalWeightOverproof != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("TotalWeightOverproof"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("TotalWeightOverproof", Application.Current.FindResource("AG113").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The fixed arguments 0, 0, "" and 1 are the same as for the other machine
                        // alarms, so entries logged from here differ only by the code AG113.
                        AlarmMassage(0, "AG113", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("TotalWeightOverproof"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("TotalWeightOverproof");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._TotalWeightOverproof = value;
                    this.OnPropertyChanged("TotalWeightOverproof");
                }
            }
        }

        // 上位机报警 
        public bool PCAlarm
        {
            get { return _PCAlarm; }
            set
            {
                // The change guard still applies, so setting the same value twice raises only one
                // notification.
                if (_PCAlarm != value)
                {
                    // This setter touches neither ImportantAlarm nor ImportantMassage and calls no
                    // AlarmMassage. Changing it only updates the field and notifies bindings, so
                    // it never adds an entry to the shared list the other flags maintain.
                    this._PCAlarm = value;
                    this.OnPropertyChanged("PCAlarm");
                }
            }
        }

        // 码垛超时 
        public bool StackingTimeout
        {
            get { return _StackingTimeout; }
            set
            {
                if (_StackingTimeout != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StackingTimeout"))
                        {
                            // The text comes from resource AG117, and the same code goes to
                            // AlarmMassage below. The key StackingTimeout is what the else branch
                            // removes.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StackingTimeout", Application.Current.FindResource("AG117").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG117", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StackingTimeout"))
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StackingTimeout");
                        }
                        // Falling clears only this key and empties the message, leaving any other
                        // raised alarms in ImportantAlarm.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    this._StackingTimeout = value;
                    this.OnPropertyChanged("StackingTimeout");
                }
            }
        }

        // 取料过多 
        public bool StackingOutBarrels
        {
            get { return _StackingOutBarrels; }
            set
            {
                // This setter acts only on a change of value, so repeated true values write a
                // single log entry until the flag has gone false and risen again.
                if (_StackingOutBarrels != value)
                {
                    if (value)
                    {
                        // Like every other setter in this file, this one reads and writes
                        // SystemClass.RealTimeValue_2412.MachineAlarm. Its entry goes into that
                        // object's ImportantAlarm and ImportantMassage.
                        if (!SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StackingOutBarrels"))
                        {
                            // The text stored is resource AG118 as it reads at this rise. An entry
                            // already present under StackingOutBarrels is kept unchanged because
                            // of the check above.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StackingOutBarrels", Application.Current.FindResource("AG118").ToString());
                        }
                        // This clears ImportantMassage on the _2412 instance.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                        // The log call is the same as for the other machine alarms.
                        AlarmMassage(0, "AG118", 0, "", 1);   //保存报警信息
                    }
                    else
                    {
                        // Clearing checks and removes the key in the _2412 list.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StackingOutBarrels"))
                        {
                            // If the key is absent, for example because it was never added, the
                            // ContainsKey check skips the removal and the setter still continues
                            // to update the field and notify.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StackingOutBarrels");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    }
                    // Stored after the list and message updates, so a failure in FindResource or
                    // AlarmMassage leaves the old value in place and lets the same set be retried.
                    this._StackingOutBarrels = value;
                    // This is the final step of the setter. Handlers for StackingOutBarrels run
                    // with ImportantAlarm already holding or lacking this key to match the new
                    // value.
                    this.OnPropertyChanged("StackingOutBarrels");
                }
            }
        }
    }
}
