/*
 * Keeps a set of boolean machine alarm flags in step with the shared RealTimeValue.MachineAlarm
 * state and notifies bound views when a flag changes. Every setter acts only when the new value
 * differs from the stored one. In all of them except PCAlarm, raising a flag adds an entry keyed
 * by the property's own name, whose text is looked up from application resources, to
 * ImportantAlarm, clears ImportantMassage and calls AlarmMassage with that resource key. Lowering
 * a flag removes the entry and clears the message. The backing field is written and
 * PropertyChanged is raised only after that shared state is updated.
 */
using AutoScale.Business.Common.SystemClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Low-level flag for position 18, stored under the key "BelowLowLevelNO_18" with text from
        /// resource AH018. Unlike the AG-coded flags further down, it calls AlarmMassage with 6 as
        /// the first argument, the first ScaleIndex element, the label "NO.18" and the number 18.
        /// That call happens only when a scale index exists.
        /// </summary>
        public bool BelowLowLevelNO_18
        {
            get { return _BelowLowLevelNO_18; }
            set
            {
                // The equality guard makes repeated writes cheap and silent. Writing true twice
                // runs the raise branch once and raises PropertyChanged once. Writing false to a
                // flag that is already false does nothing, not even clearing ImportantMassage.
                if (this._BelowLowLevelNO_18 != value)
                {
                    if (value)
                    {
                        // The dictionary key equals the property name. Checking before Add keeps a
                        // second Add for a key that is already present from happening. An entry
                        // placed earlier by any other path keeps its existing text rather than
                        // being replaced.
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_18"))
                        {
                            // Application.FindResource throws when no resource named AH018 can be
                            // found. This line therefore needs a running WPF application with its
                            // resource dictionaries loaded. The found resource is turned into text
                            // with ToString before it is stored.
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_18", Application.Current.FindResource("AH018").ToString());
                        }
                        // ImportantMassage is emptied before AlarmMassage runs, so that call
                        // always starts from an empty message.
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // Indexing ScaleIndex[0] on an empty list would throw, so the count check
                        // skips AlarmMassage when there is no scale index. The ImportantAlarm
                        // entry above is still added in that case. Example: if the first element
                        // is 3, the call becomes AlarmMassage(6, "AH018", 3, "NO.18", 18).
                        if (StationUI.MicroScale.ScaleIndex.Count() > 0)
                        {
                            AlarmMassage(6, "AH018", StationUI.MicroScale.ScaleIndex[0], "NO.18", 18);
                        }
                    }
                    else
                    {
                        // Lowering the flag removes its entry only if it is present. Clearing a
                        // flag whose entry was never added, or was already removed elsewhere,
                        // therefore goes through without error. ImportantMassage is cleared in
                        // this branch just as in the raise branch.
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_18")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_18");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is written only after ImportantAlarm and ImportantMassage are
                    // updated. A PropertyChanged handler that reads RealTimeValue.MachineAlarm
                    // therefore already sees the new state.
                    _BelowLowLevelNO_18 = value;
                    // The string passed here must match the property name exactly, or WPF bindings
                    // on this flag will not refresh.
                    OnPropertyChanged("BelowLowLevelNO_18");
                }
            }
        }
        /// <summary>
        /// Position 19 version of the low-level flag: key "BelowLowLevelNO_19", resource AH019,
        /// label "NO.19" and number 19. It still takes the first ScaleIndex element, not one chosen
        /// per position.
        /// </summary>
        public bool BelowLowLevelNO_19
        {
            get { return _BelowLowLevelNO_19; }
            set
            {
                if (this._BelowLowLevelNO_19 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_19"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_19", Application.Current.FindResource("AH019").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // With an empty ScaleIndex the alarm is still recorded in ImportantAlarm,
                        // but AlarmMassage is not called for it.
                        if (StationUI.MicroScale.ScaleIndex.Count() > 0)
                        {
                            // The last argument follows the position number (19), while the third
                            // always comes from the head of the scale list.
                            AlarmMassage(6, "AH019", StationUI.MicroScale.ScaleIndex[0], "NO.19", 19);
                        }
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_19")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_19");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_19 = value;
                    OnPropertyChanged("BelowLowLevelNO_19");
                }
            }
        }
        /// <summary>
        /// Position 20 version: key "BelowLowLevelNO_20", resource AH020, label "NO.20" and number
        /// 20. It behaves otherwise like positions 18 and 19.
        /// </summary>
        public bool BelowLowLevelNO_20
        {
            get { return _BelowLowLevelNO_20; }
            set
            {
                if (this._BelowLowLevelNO_20 != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_20"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("BelowLowLevelNO_20", Application.Current.FindResource("AH020").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        if (StationUI.MicroScale.ScaleIndex.Count() > 0)
                        {
                            // Example: with a first ScaleIndex element of 0, this becomes
                            // AlarmMassage(6, "AH020", 0, "NO.20", 20).
                            AlarmMassage(6, "AH020", StationUI.MicroScale.ScaleIndex[0], "NO.20", 20);
                        }
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BelowLowLevelNO_20")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("BelowLowLevelNO_20");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _BelowLowLevelNO_20 = value;
                    OnPropertyChanged("BelowLowLevelNO_20");
                }
            }
        }
        /// <summary>
        /// EmergencyStop begins the AG-coded flags. They have no ScaleIndex dependency and call
        /// AlarmMassage on every raise with fixed arguments: 0, the resource key, 0, an empty label
        /// and 1. Here the key is "EmergencyStop" and the resource is AG102.
        /// </summary>
        public bool EmergencyStop
        {
            get { return _EmergencyStop; }
            set
            {
                if (this._EmergencyStop != value)
                {
                    if (value) 
                    {
                        // If another path already added the "EmergencyStop" key, the stored text
                        // is left as it is, but AlarmMassage below still runs.
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("EmergencyStop"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("EmergencyStop", Application.Current.FindResource("AG102").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // This runs on each false-to-true transition, whether or not the
                        // dictionary entry existed before.
                        AlarmMassage(0, "AG102", 0, "", 1);
                    }
                    else
                    {
                        // Each flag removes only its own key. Example: raise EmergencyStop, raise
                        // MotorOverload, then lower EmergencyStop. ImportantAlarm then holds only
                        // the "MotorOverload" entry, and ImportantMassage is empty.
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("EmergencyStop")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("EmergencyStop");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _EmergencyStop = value;
                    OnPropertyChanged("EmergencyStop");
                }
            }
        }
        /// <summary>
        /// 挂钩上升异常到位报警
        /// </summary>
        public bool AbnormalLifting
        {
            get { return _AbnormalLifting; }
            set
            {
                // The hook-lift flag uses the key "AbnormalLifting" and resource AG103, with the
                // same raise and clear sequence as the other AG flags.
                if (this._AbnormalLifting != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalLifting"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("AbnormalLifting", Application.Current.FindResource("AG103").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // The resource key is passed as the second argument, the same string that
                        // was just used to look up the stored text.
                        AlarmMassage(0, "AG103", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalLifting")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("AbnormalLifting");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _AbnormalLifting = value;
                    OnPropertyChanged("AbnormalLifting");
                }
            }
        }
        /// <summary>
        /// Key "PLC_Communication_PLC", resource AG104. AlarmMassage runs only on a change of
        /// value, so a fault that stays true calls it once. It is called again only after the flag
        /// is written false and then true.
        /// </summary>
        public bool PLC_Communication_PLC
        {
            get { return _PLC_Communication_PLC; }
            set
            {
                if (this._PLC_Communication_PLC != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("PLC_Communication_PLC"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("PLC_Communication_PLC", Application.Current.FindResource("AG104").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG104", 0, "", 1);
                    }
                    else
                    {
                        // Lowering this flag after a communication fault clears ImportantMassage
                        // even if other alarm entries remain in ImportantAlarm.
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("PLC_Communication_PLC")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("PLC_Communication_PLC");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _PLC_Communication_PLC = value;
                    OnPropertyChanged("PLC_Communication_PLC");
                }
            }
        }
        /// <summary>
        /// Key "MotorOverload", resource AG105. The getter only returns the field, so reading this
        /// or any flag here has no side effects.
        /// </summary>
        public bool MotorOverload
        {
            get { return _MotorOverload; }
            set
            {
                if (this._MotorOverload != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("MotorOverload", Application.Current.FindResource("AG105").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG105", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MotorOverload")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MotorOverload");
                        // ImportantMassage is set to empty here and is not rebuilt from the
                        // entries that are still in ImportantAlarm.
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _MotorOverload = value;
                    OnPropertyChanged("MotorOverload");
                }
            }
        }

        /// <summary>
        /// Key "BarrelInsufficient", resource AG106.
        /// </summary>
        public bool BarrelInsufficient
        {
            get { return _BarrelInsufficient; }
            set
            {
                if (this._BarrelInsufficient != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BarrelInsufficient"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("BarrelInsufficient", Application.Current.FindResource("AG106").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        // The fixed arguments 0 and 1 are the same for every AG-coded flag; only
                        // the resource key changes from flag to flag.
                        AlarmMassage(0, "AG106", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BarrelInsufficient")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("BarrelInsufficient");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _BarrelInsufficient = value;
                    OnPropertyChanged("BarrelInsufficient");
                }
            }
        }

        /// <summary>
        /// Key "BarrelDischarge", resource AG107. It is independent of BarrelInsufficient, so both
        /// entries can sit in ImportantAlarm at once.
        /// </summary>
        public bool BarrelDischarge
        {
            get { return _BarrelDischarge; }
            set
            {
                if (this._BarrelDischarge != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BarrelDischarge"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("BarrelDischarge", Application.Current.FindResource("AG107").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG107", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("BarrelDischarge")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("BarrelDischarge");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _BarrelDischarge = value;
                    OnPropertyChanged("BarrelDischarge");
                }
            }
        }

        /// <summary>
        /// Key "DeliveryLocation", resource AG108.
        /// </summary>
        public bool DeliveryLocation
        {
            get { return _DeliveryLocation; }
            set
            {
                if (this._DeliveryLocation != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("DeliveryLocation"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("DeliveryLocation", Application.Current.FindResource("AG108").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG108", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("DeliveryLocation")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("DeliveryLocation");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _DeliveryLocation = value;
                    OnPropertyChanged("DeliveryLocation");
                }
            }
        }

        /// <summary>
        /// Key "ManualIllegal", resource AG109.
        /// </summary>
        public bool ManualIllegal
        {
            get { return _ManualIllegal; }
            set
            {
                if (this._ManualIllegal != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("ManualIllegal"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("ManualIllegal", Application.Current.FindResource("AG109").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG109", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("ManualIllegal")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("ManualIllegal");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _ManualIllegal = value;
                    OnPropertyChanged("ManualIllegal");
                }
            }
        }


        /// <summary>
        /// Key "ConveyorOverload", resource AG110.
        /// </summary>
        public bool ConveyorOverload
        {
            get { return _ConveyorOverload; }
            set
            {
                if (this._ConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("ConveyorOverload"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("ConveyorOverload", Application.Current.FindResource("AG110").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG110", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("ConveyorOverload")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("ConveyorOverload");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _ConveyorOverload = value;
                    OnPropertyChanged("ConveyorOverload");
                }
            }
        }

        /// <summary>
        /// Key "RollerConveyorOverload", resource AG111. It is a different key from
        /// "AbnormalRollerConveyorOverload" and "MiddleNo1RollerConveyorMotorIsOverloaded", so
        /// raising one of these does not affect the others.
        /// </summary>
        public bool RollerConveyorOverload
        {
            get { return _RollerConveyorOverload; }
            set
            {
                if (this._RollerConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("RollerConveyorOverload"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("RollerConveyorOverload", Application.Current.FindResource("AG111").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG111", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("RollerConveyorOverload")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("RollerConveyorOverload");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _RollerConveyorOverload = value;
                    OnPropertyChanged("RollerConveyorOverload");
                }
            }
        }


        /// <summary>
        /// Key "AbnormalRollerConveyorOverload", resource AG112.
        /// </summary>
        public bool AbnormalRollerConveyorOverload
        {
            get { return _AbnormalRollerConveyorOverload; }
            set
            {
                if (this._AbnormalRollerConveyorOverload != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalRollerConveyorOverload"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("AbnormalRollerConveyorOverload", Application.Current.FindResource("AG112").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG112", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalRollerConveyorOverload")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("AbnormalRollerConveyorOverload");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _AbnormalRollerConveyorOverload = value;
                    OnPropertyChanged("AbnormalRollerConveyorOverload");
                }
            }
        }
          /// <summary>
          /// Key "TotalWeightOverproof", resource AG113.
          /// </summary>
          public bool TotalWeightOverproof
        {
            get { return _TotalWeightOverproof; }
            set
            {
                if (this._TotalWeightOverproof != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("TotalWeightOverproof"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("TotalWeightOverproof", Application.Current.FindResource("AG113").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG113", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("TotalWeightOverproof")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("TotalWeightOverproof");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _TotalWeightOverproof = value;
                    OnPropertyChanged("TotalWeightOverproof");
                }
            }
        }
        /// <summary>
        /// Unlike every other flag here, PCAlarm only stores the value and raises PropertyChanged.
        /// It adds nothing to ImportantAlarm, leaves ImportantMassage unchanged, never calls
        /// AlarmMassage and does not touch Application.Current.
        /// </summary>
        public bool PCAlarm
        {
            get { return _PCAlarm; }
            set
            {
                if (this._PCAlarm != value)
                {
                    _PCAlarm = value;
                    OnPropertyChanged("PCAlarm");
                }
            }
        }



        /// <summary>
        /// Key "StackingTimeout", resource AG117.
        /// </summary>
        public bool StackingTimeout
        {
            get { return _StackingTimeout; }
            set
            {
                if (this._StackingTimeout != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StackingTimeout"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("StackingTimeout", Application.Current.FindResource("AG117").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG117", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StackingTimeout")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StackingTimeout");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StackingTimeout = value;
                    OnPropertyChanged("StackingTimeout");
                }
            }
        }
        /// <summary>
        /// Key "StackingOutBarrels", resource AG118.
        /// </summary>
        public bool StackingOutBarrels
        {
            get { return _StackingOutBarrels; }
            set
            {
                if (this._StackingOutBarrels != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StackingOutBarrels"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("StackingOutBarrels", Application.Current.FindResource("AG118").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG118", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StackingOutBarrels")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StackingOutBarrels");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StackingOutBarrels = value;
                    OnPropertyChanged("StackingOutBarrels");
                }
            }
        }
        /// <summary>
        /// Key "LiquidStressShortage", resource AG120.
        /// </summary>
        public bool LiquidStressShortage
        {
            get { return _LiquidStressShortage; }
            set
            {
                if (this._LiquidStressShortage != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("LiquidStressShortage"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("LiquidStressShortage", Application.Current.FindResource("AG120").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG120", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("LiquidStressShortage")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("LiquidStressShortage");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _LiquidStressShortage = value;
                    OnPropertyChanged("LiquidStressShortage");
                }
            }
        }

        /// <summary>
        /// Key "PushExtendTimeOut", resource AG133. It is tracked apart from PushRetractTimeOut, so
        /// both timeouts can be raised at the same time.
        /// </summary>
        public bool PushExtendTimeOut
        {
            get { return _PushExtendTimeOut; }
            set
            {
                if (this._PushExtendTimeOut != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("PushExtendTimeOut"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("PushExtendTimeOut", Application.Current.FindResource("AG133").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG133", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("PushExtendTimeOut")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("PushExtendTimeOut");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _PushExtendTimeOut = value;
                    OnPropertyChanged("PushExtendTimeOut");
                }
            }
        }
       
        /// <summary>
        /// Key "PushRetractTimeOut", resource AG134.
        /// </summary>
        public bool PushRetractTimeOut
        {
            get { return _PushRetractTimeOut; }
            set
            {
                if (this._PushRetractTimeOut != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("PushRetractTimeOut"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("PushRetractTimeOut", Application.Current.FindResource("AG134").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG134", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("PushRetractTimeOut")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("PushRetractTimeOut");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _PushRetractTimeOut = value;
                    OnPropertyChanged("PushRetractTimeOut");
                }
            }
        }
        /// <summary>
        /// Key "ChainRunningTimeOut", resource AG135.
        /// </summary>
        public bool ChainRunningTimeOut
        {
            get { return _ChainRunningTimeOut; }
            set
            {
                if (this._ChainRunningTimeOut != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("ChainRunningTimeOut"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("ChainRunningTimeOut", Application.Current.FindResource("AG135").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG135", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("ChainRunningTimeOut")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("ChainRunningTimeOut");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _ChainRunningTimeOut = value;
                    OnPropertyChanged("ChainRunningTimeOut");
                }
            }
        }
      
        /// <summary>
        /// Key "IntoBucketTimeOut", resource AG136.
        /// </summary>
        public bool IntoBucketTimeOut
        {
            get { return _IntoBucketTimeOut; }
            set
            {
                if (this._IntoBucketTimeOut != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("IntoBucketTimeOut"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("IntoBucketTimeOut", Application.Current.FindResource("AG136").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG136", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("IntoBucketTimeOut")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("IntoBucketTimeOut");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _IntoBucketTimeOut = value;
                    OnPropertyChanged("IntoBucketTimeOut");
                }
            }
        }
        /// <summary>
        /// Key "MiddleNo1RollerConveyorMotorIsOverloaded", resource AG137. As with every
        /// dictionary-backed flag, the dictionary key, the OnPropertyChanged name and the property
        /// name are the same string, so a rename has to change all three together.
        /// </summary>
        public bool MiddleNo1RollerConveyorMotorIsOverloaded
        {
            get { return _MiddleNo1RollerConveyorMotorIsOverloaded; }
            set
            {
                if (this._MiddleNo1RollerConveyorMotorIsOverloaded != value)
                {
                    if (value)
                    {
                        if (!RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MiddleNo1RollerConveyorMotorIsOverloaded"))
                        {
                            RealTimeValue.MachineAlarm.ImportantAlarm.Add("MiddleNo1RollerConveyorMotorIsOverloaded", Application.Current.FindResource("AG137").ToString());
                        }
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                        AlarmMassage(0, "AG137", 0, "", 1);
                    }
                    else
                    {
                        if (RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MiddleNo1RollerConveyorMotorIsOverloaded")) RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MiddleNo1RollerConveyorMotorIsOverloaded");
                        RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _MiddleNo1RollerConveyorMotorIsOverloaded = value;
                    // This notification comes last, after the dictionary entry, the cleared
                    // message and any AlarmMassage call, matching the order used by the other
                    // flags.
                    OnPropertyChanged("MiddleNo1RollerConveyorMotorIsOverloaded");
                }
            }
        }
    }
}
