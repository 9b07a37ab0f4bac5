/*
 * Mirrors a set of machine alarm flags as bindable boolean properties and keeps a shared table of
 * active important alarms in step with them. Every setter except PCAlarm works the same way. A
 * write equal to the current value returns at once. A change to true adds an entry to
 * SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm, keyed by the property's own name
 * and holding text looked up in the application resources, then clears ImportantMassage and
 * reports through AlarmMassage. A change to false removes that entry and clears ImportantMassage.
 * Only after that is the backing field stored and PropertyChanged raised, and because the table is
 * reached through a static path, every instance shares it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using AutoScale.Business.Common;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises or clears the alarm stored under "DeliveryLocation" with the text of resource
        /// AG108. Starting from false, setting true adds the entry, clears ImportantMassage, calls
        /// AlarmMassage once, then stores true and notifies. Setting true again stops at the
        /// equality check, with no second message. Setting false removes the entry, clears
        /// ImportantMassage, stores false and notifies.
        /// </summary>
        public bool DeliveryLocation
        {
            get
            {
                return _DeliveryLocation;
            }
            set
            {
                // Only real transitions act. A caller that keeps writing the same value causes no
                // repeated AlarmMassage call, no table work and no PropertyChanged event.
                if (_DeliveryLocation == value)
                    return;

                if (value == true)
                {
                    // Because of this presence check, an entry already under this key keeps its
                    // stored text, and Add is never attempted twice for the same key.
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("DeliveryLocation"))
                    {
                        // The stored value is the text FindResource resolves at this moment, not
                        // the resource key. WPF's FindResource throws when the key is absent, and
                        // a later change to the resources does not update text already stored.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("DeliveryLocation", Application.Current.FindResource(StringResources.ResourceKeyManager.AG108.ToString()).ToString());
                    }
                    // ImportantMassage is one shared value, so clearing it here resets whatever
                    // any alarm left there. This happens on the raising edge as well as on the
                    // clearing edge below.
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    // Unlike the table, AlarmMassage receives the resource key name rather than
                    // the resolved text, together with the 警告消息 code, 0, an empty string and the
                    // On type. It runs after the entry is added, so anything it reads from
                    // ImportantAlarm already includes this alarm.
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG108.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    // The false branch removes the entry only if it is present, so clearing a flag
                    // whose entry is absent leaves the table as it was. No AlarmMassage call is
                    // made when an alarm clears.
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("DeliveryLocation"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("DeliveryLocation");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                // The field changes only after the shared table is updated, so while AlarmMassage
                // runs, this getter still returns the old value.
                _DeliveryLocation = value;
                // The event comes last, so handlers find the table and the field already in
                // agreement. The literal must stay equal to the property name, or bindings will
                // not refresh.
                this.OnPropertyChanged("DeliveryLocation");
            }
        }

        /// <summary>
        /// Follows the same transition rules under key "ManualIllegal" with resource AG109. Because
        /// the table is shared, several flags can be active together. With DeliveryLocation and
        /// ManualIllegal both true, the table holds two entries, and clearing ManualIllegal removes
        /// only its own key.
        /// </summary>
        public bool ManualIllegal
        {
            get
            {
                return _ManualIllegal;
            }
            set
            {
                if (_ManualIllegal == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("ManualIllegal"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("ManualIllegal", Application.Current.FindResource(StringResources.ResourceKeyManager.AG109.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    // AG109 reaches AlarmMassage only as a key name; the resolved text lives in
                    // the table entry added just above.
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG109.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("ManualIllegal"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("ManualIllegal");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _ManualIllegal = value;
                this.OnPropertyChanged("ManualIllegal");
            }
        }

        /// <summary>
        /// Raises or clears the "ConveyorOverload" entry with AG110 text. The key literal appears
        /// in both presence checks, the Add and the Remove, and all four must stay identical.
        /// Otherwise a clear would look up a different key and leave the raised entry in the table.
        /// </summary>
        public bool ConveyorOverload
        {
            get
            {
                return _ConveyorOverload;
            }
            set
            {
                if (_ConveyorOverload == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("ConveyorOverload"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("ConveyorOverload", Application.Current.FindResource(StringResources.ResourceKeyManager.AG110.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG110.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("ConveyorOverload"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("ConveyorOverload");
                    }
                    // ImportantMassage is cleared on the falling edge whether or not an entry was
                    // actually removed.
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _ConveyorOverload = value;
                this.OnPropertyChanged("ConveyorOverload");
            }
        }

        /// <summary>
        /// Handles key "RollerConveyorOverload" with resource AG111. Writes of true after the first
        /// raise do nothing, so this alarm is reported once per false-to-true change.
        /// </summary>
        public bool RollerConveyorOverload
        {
            get
            {
                return _RollerConveyorOverload;
            }
            set
            {
                if (_RollerConveyorOverload == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("RollerConveyorOverload"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("RollerConveyorOverload", Application.Current.FindResource(StringResources.ResourceKeyManager.AG111.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG111.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("RollerConveyorOverload"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("RollerConveyorOverload");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _RollerConveyorOverload = value;
                this.OnPropertyChanged("RollerConveyorOverload");
            }
        }

        /// <summary>
        /// Uses key "AbnormalRollerConveyorOverload" and resource AG112. Keys are compared as whole
        /// strings, so this entry and the "RollerConveyorOverload" entry coexist and clear
        /// independently, even though one name contains the other.
        /// </summary>
        public bool AbnormalRollerConveyorOverload
        {
            get
            {
                return _AbnormalRollerConveyorOverload;
            }
            set
            {
                if (_AbnormalRollerConveyorOverload == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalRollerConveyorOverload"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("AbnormalRollerConveyorOverload", Application.Current.FindResource(StringResources.ResourceKeyManager.AG112.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG112.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("AbnormalRollerConveyorOverload"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("AbnormalRollerConveyorOverload");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _AbnormalRollerConveyorOverload = value;
                this.OnPropertyChanged("AbnormalRollerConveyorOverload");
            }
        }

        /// <summary>
        /// Handles key "TotalWeightOverproof" with resource AG113. Each flag owns its table key, so
        /// two flags sharing a resource key would still give two separate entries with the same
        /// text.
        /// </summary>
        public bool TotalWeightOverproof
        {
            get
            {
                return _TotalWeightOverproof;
            }
            set
            {
                if (_TotalWeightOverproof == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("TotalWeightOverproof"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("TotalWeightOverproof", Application.Current.FindResource(StringResources.ResourceKeyManager.AG113.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG113.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("TotalWeightOverproof"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("TotalWeightOverproof");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _TotalWeightOverproof = value;
                this.OnPropertyChanged("TotalWeightOverproof");
            }
        }

        /// <summary>
        /// Only stores the value and notifies. PCAlarm never adds a table entry, never touches
        /// ImportantMassage and never reaches AlarmMassage. The equality check still suppresses
        /// events for unchanged writes.
        /// </summary>
        public bool PCAlarm
        {
            get
            {
                return _PCAlarm;
            }
            set
            {
                if (_PCAlarm == value)
                    return;

                _PCAlarm = value;
                this.OnPropertyChanged("PCAlarm");
            }
        }

        /// <summary>
        /// Handles key "StackingTimeout" with resource AG117. If the table already holds this key
        /// when the flag rises, the Add is skipped, yet ImportantMassage is still cleared and
        /// AlarmMassage still runs.
        /// </summary>
        public bool StackingTimeout
        {
            get
            {
                return _StackingTimeout;
            }
            set
            {
                if (_StackingTimeout == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StackingTimeout"))
                    {
                        // The resource lookup sits inside the presence check, so FindResource is
                        // called only when a new entry is actually added.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StackingTimeout", Application.Current.FindResource(StringResources.ResourceKeyManager.AG117.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG117.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StackingTimeout"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StackingTimeout");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StackingTimeout = value;
                this.OnPropertyChanged("StackingTimeout");
            }
        }

        /// <summary>
        /// Handles key "StackingOutBarrels" with resource AG118. The table update, resource lookup
        /// and AlarmMassage call all finish inside the setter before PropertyChanged fires.
        /// </summary>
        public bool StackingOutBarrels
        {
            get
            {
                return _StackingOutBarrels;
            }
            set
            {
                if (_StackingOutBarrels == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StackingOutBarrels"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StackingOutBarrels", Application.Current.FindResource(StringResources.ResourceKeyManager.AG118.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG118.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StackingOutBarrels"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StackingOutBarrels");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StackingOutBarrels = value;
                this.OnPropertyChanged("StackingOutBarrels");
            }
        }

        /// <summary>
        /// Handles key "LiquidStressShortage" with resource AG120. Raising it gives one table entry
        /// and one AlarmMassage call. Lowering it gives one removal and no call, so the clear shows
        /// up only in the table and the event.
        /// </summary>
        public bool LiquidStressShortage
        {
            get
            {
                return _LiquidStressShortage;
            }
            set
            {
                if (_LiquidStressShortage == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("LiquidStressShortage"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("LiquidStressShortage", Application.Current.FindResource(StringResources.ResourceKeyManager.AG120.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG120.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("LiquidStressShortage"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("LiquidStressShortage");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _LiquidStressShortage = value;
                this.OnPropertyChanged("LiquidStressShortage");
            }
        }

        /// <summary>
        /// Handles key "PushExtendTimeOut" with resource AG133, following the same raise and clear
        /// steps as the flags above.
        /// </summary>
        public bool PushExtendTimeOut
        {
            get
            {
                return _PushExtendTimeOut;
            }
            set
            {
                if (_PushExtendTimeOut == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("PushExtendTimeOut"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("PushExtendTimeOut", Application.Current.FindResource(StringResources.ResourceKeyManager.AG133.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    // The resource key passed here must match the one used in the Add above, so
                    // the reported alarm and the table text refer to the same resource.
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG133.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("PushExtendTimeOut"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("PushExtendTimeOut");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _PushExtendTimeOut = value;
                this.OnPropertyChanged("PushExtendTimeOut");
            }
        }

        /// <summary>
        /// Handles key "PushRetractTimeOut" with resource AG134. This key is separate from
        /// "PushExtendTimeOut", so both timeouts can be listed at once, and each setter clears only
        /// its own key.
        /// </summary>
        public bool PushRetractTimeOut
        {
            get
            {
                return _PushRetractTimeOut;
            }
            set
            {
                if (_PushRetractTimeOut == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("PushRetractTimeOut"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("PushRetractTimeOut", Application.Current.FindResource(StringResources.ResourceKeyManager.AG134.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG134.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("PushRetractTimeOut"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("PushRetractTimeOut");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _PushRetractTimeOut = value;
                this.OnPropertyChanged("PushRetractTimeOut");
            }
        }

        /// <summary>
        /// Handles key "ChainRunningTimeOut" with resource AG135. Setting false while already false
        /// returns at the equality check, so no Remove or ImportantMassage reset happens.
        /// </summary>
        public bool ChainRunningTimeOut
        {
            get
            {
                return _ChainRunningTimeOut;
            }
            set
            {
                if (_ChainRunningTimeOut == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("ChainRunningTimeOut"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("ChainRunningTimeOut", Application.Current.FindResource(StringResources.ResourceKeyManager.AG135.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG135.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("ChainRunningTimeOut"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("ChainRunningTimeOut");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _ChainRunningTimeOut = value;
                this.OnPropertyChanged("ChainRunningTimeOut");
            }
        }

        /// <summary>
        /// Handles key "IntoBucketTimeOut" with resource AG136. The entry added on raising stays in
        /// the shared table until this setter receives false.
        /// </summary>
        public bool IntoBucketTimeOut
        {
            get
            {
                return _IntoBucketTimeOut;
            }
            set
            {
                if (_IntoBucketTimeOut == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("IntoBucketTimeOut"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("IntoBucketTimeOut", Application.Current.FindResource(StringResources.ResourceKeyManager.AG136.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG136.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("IntoBucketTimeOut"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("IntoBucketTimeOut");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _IntoBucketTimeOut = value;
                this.OnPropertyChanged("IntoBucketTimeOut");
            }
        }

        /// <summary>
        /// Handles key "TroubleshootingPushRodCylinder" with resource AG114. The text comes from
        /// the resource key named in the Add, not from the property's place in this list, so
        /// reordering properties changes no text.
        /// </summary>
        public bool TroubleshootingPushRodCylinder
        {
            get
            {
                return _TroubleshootingPushRodCylinder;
            }
            set
            {
                if (_TroubleshootingPushRodCylinder == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("TroubleshootingPushRodCylinder"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("TroubleshootingPushRodCylinder", Application.Current.FindResource(StringResources.ResourceKeyManager.AG114.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AG114.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("TroubleshootingPushRodCylinder"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("TroubleshootingPushRodCylinder");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _TroubleshootingPushRodCylinder = value;
                this.OnPropertyChanged("TroubleshootingPushRodCylinder");
            }
        }

        /// <summary>
        /// Starts eight numbered properties in which StableTimeOut_n uses key "StableTimeOut_n" and
        /// resource AF00n, for n from 1 to 8. For example, StableTimeOut_3 pairs with AF003. Adding
        /// another must keep the suffix, key literal, resource key and event name in step.
        /// </summary>
        public bool StableTimeOut_1
        {
            get
            {
                return _StableTimeOut_1;
            }
            set
            {
                if (_StableTimeOut_1 == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_1"))
                    {
                        // The AF001 text is resolved once when the entry is created and then stays
                        // fixed while the flag remains true.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_1", Application.Current.FindResource(StringResources.ResourceKeyManager.AF001.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    // AlarmMassage is called with AF001, the same resource key used for the table
                    // entry above.
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AF001.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_1"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_1");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StableTimeOut_1 = value;
                this.OnPropertyChanged("StableTimeOut_1");
            }
        }

        /// <summary>
        /// Key "StableTimeOut_2", resource AF002. It is independent of StableTimeOut_1, so both can
        /// be raised at once, giving two entries in the shared table.
        /// </summary>
        public bool StableTimeOut_2
        {
            get
            {
                return _StableTimeOut_2;
            }
            set
            {
                if (_StableTimeOut_2 == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_2"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_2", Application.Current.FindResource(StringResources.ResourceKeyManager.AF002.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AF002.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_2"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_2");
                    }
                    // Clearing ImportantMassage here also resets any value another flag's raise
                    // left there, because all these setters write the same field.
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StableTimeOut_2 = value;
                this.OnPropertyChanged("StableTimeOut_2");
            }
        }

        /// <summary>
        /// Key "StableTimeOut_3", resource AF003. A false-true-false sequence leaves the table
        /// exactly as it was before the raise, apart from the ImportantMassage reset.
        /// </summary>
        public bool StableTimeOut_3
        {
            get
            {
                return _StableTimeOut_3;
            }
            set
            {
                if (_StableTimeOut_3 == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_3"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_3", Application.Current.FindResource(StringResources.ResourceKeyManager.AF003.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AF003.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_3"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_3");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StableTimeOut_3 = value;
                this.OnPropertyChanged("StableTimeOut_3");
            }
        }

        /// <summary>
        /// Key "StableTimeOut_4", resource AF004. Any value the getter returns has already been
        /// reflected in the table, since the field is written after the table update.
        /// </summary>
        public bool StableTimeOut_4
        {
            get
            {
                return _StableTimeOut_4;
            }
            set
            {
                if (_StableTimeOut_4 == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_4"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_4", Application.Current.FindResource(StringResources.ResourceKeyManager.AF004.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AF004.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_4"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_4");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StableTimeOut_4 = value;
                this.OnPropertyChanged("StableTimeOut_4");
            }
        }

        /// <summary>
        /// Key "StableTimeOut_5", resource AF005. If FindResource throws during a raise, the setter
        /// stops before the field is stored, so the flag keeps its old value and no event is
        /// raised.
        /// </summary>
        public bool StableTimeOut_5
        {
            get
            {
                return _StableTimeOut_5;
            }
            set
            {
                if (_StableTimeOut_5 == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_5"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_5", Application.Current.FindResource(StringResources.ResourceKeyManager.AF005.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AF005.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_5"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_5");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StableTimeOut_5 = value;
                this.OnPropertyChanged("StableTimeOut_5");
            }
        }

        /// <summary>
        /// Key "StableTimeOut_6", resource AF006. A raise performs the lookup, the ImportantMassage
        /// reset and the AlarmMassage call in that order before notifying.
        /// </summary>
        public bool StableTimeOut_6
        {
            get
            {
                return _StableTimeOut_6;
            }
            set
            {
                if (_StableTimeOut_6 == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_6"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_6", Application.Current.FindResource(StringResources.ResourceKeyManager.AF006.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AF006.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_6"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_6");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StableTimeOut_6 = value;
                this.OnPropertyChanged("StableTimeOut_6");
            }
        }

        /// <summary>
        /// Key "StableTimeOut_7", resource AF007. Only a change of value reaches the table, so
        /// unchanged writes leave it alone.
        /// </summary>
        public bool StableTimeOut_7
        {
            get
            {
                return _StableTimeOut_7;
            }
            set
            {
                if (_StableTimeOut_7 == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_7"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_7", Application.Current.FindResource(StringResources.ResourceKeyManager.AF007.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AF007.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_7"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_7");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StableTimeOut_7 = value;
                this.OnPropertyChanged("StableTimeOut_7");
            }
        }

        /// <summary>
        /// Key "StableTimeOut_8", resource AF008, the last of the numbered series. Its entry is
        /// removed only through the false branch below.
        /// </summary>
        public bool StableTimeOut_8
        {
            get
            {
                return _StableTimeOut_8;
            }
            set
            {
                if (_StableTimeOut_8 == value)
                    return;

                if (value == true)
                {
                    if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_8"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_8", Application.Current.FindResource(StringResources.ResourceKeyManager.AF008.ToString()).ToString());
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    AlarmMassage((int)HMIEnum.AlarmCode.警告消息, StringResources.ResourceKeyManager.AF008.ToString(), 0, "", (int)HMIEnum.AlarmType.On);
                }
                else
                {
                    if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_8"))
                    {
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_8");
                    }
                    SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                }
                _StableTimeOut_8 = value;
                // The event name matches the property name, so a binding to StableTimeOut_8
                // refreshes after each real change.
                this.OnPropertyChanged("StableTimeOut_8");
            }
        }
    }
}
