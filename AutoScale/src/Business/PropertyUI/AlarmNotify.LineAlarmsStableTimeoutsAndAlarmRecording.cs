/*
 * Maps boolean alarm flags (MiddleNo2 and MiddleNo3 roller conveyor motor overload, compound scale
 * communication, total batch weight tolerance, lifting total weight, push rod cylinder, and
 * StableTimeOut_1 to StableTimeOut_10) to alarm records. Each setter acts only when the value
 * changes. On true it adds a localized text under the property's name to the shared
 * SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm collection and passes the resource key to
 * AlarmMassage. On false it removes that entry. Either way it clears ImportantMassage, stores the
 * value and raises PropertyChanged. AlarmMassage attaches an entry to the first MicroScale
 * scheduling model and writes a database row through B_Alarm. FristBarrelWeightCheckingOverproof
 * resets the last scheduling model and steps the first work command's batch back.
 */
using AutoScale.Business.Common;
using AutoScale.Business.StationUI;
using AutoScale.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.ComponentModel;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 报警消息通知类
    /// </summary>
    public partial class AlarmNotify : INotifyPropertyChanged
    {
        //2电机过载
        public bool MiddleNo2RollerConveyorMotorIsOverloaded
        {
            // Returns only the stored flag. The live alarm text is kept in ImportantAlarm, not
            // here, so reading the property never touches the shared collection.
            get { return _MiddleNo2RollerConveyorMotorIsOverloaded; }
            set
            {
                // Writing the same value again does nothing at all: no collection change, no
                // database row and no change notification. A caller that writes true on every poll
                // cycle therefore raises the alarm only on the false-to-true edge.
                if (_MiddleNo2RollerConveyorMotorIsOverloaded != value)
                {
                    // The true branch records the alarm. The false branch only clears the live
                    // entry; it leaves the scheduling list and the database alone, so a cleared
                    // alarm stays in the history.
                    if (value)
                    {
                        // The key is the property's own name and the text comes from the WPF
                        // resource AG138. FindResource throws when the key is missing, and that
                        // happens before the backing field is stored. The ContainsKey guard keeps
                        // a key that some other path already added from being added a second time.
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MiddleNo2RollerConveyorMotorIsOverloaded"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MiddleNo2RollerConveyorMotorIsOverloaded", Application.Current.FindResource("AG138").ToString());
                        // ImportantMassage is reset to an empty string on both edges, each time
                        // the flag actually changes.
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        // Arguments are alarm type 0, the same resource key, scale index 0, an
                        // empty channel and sort value 1. So whichever line alarm fires, it is
                        // attached to the first scheduling model in
                        // MicroScale.qScaleSchedulingModels.
                        AlarmMassage(0, "AG138", 0, "", 1);
                    }
                    else
                    {
                        // Removal is guarded in the same way as the add. Clearing a flag whose key
                        // was never added, or was already removed elsewhere, leaves the collection
                        // unchanged.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MiddleNo2RollerConveyorMotorIsOverloaded"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MiddleNo2RollerConveyorMotorIsOverloaded");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is written only after the collection update and the AlarmMassage
                    // call. AlarmMassage catches its own exceptions, so a failed database write
                    // does not stop the value from being stored.
                    _MiddleNo2RollerConveyorMotorIsOverloaded = value;
                    // The name passed must match the property name exactly, or bound views will
                    // not refresh. The event fires after ImportantAlarm is updated, so a handler
                    // that reads the collection sees the new state.
                    OnPropertyChanged("MiddleNo2RollerConveyorMotorIsOverloaded");
                }
            }
        }

        //3复合秤通讯异常
        public bool CompoundScaleCommunicationIsAbnormal
        {
            get
            {
                return _CompoundScaleCommunicationIsAbnormal;
            }
            set
            {
                // Same edge-triggered pattern. The collection key is
                // CompoundScaleCommunicationIsAbnormal and the resource and alarm code are both
                // AG139.
                if (_CompoundScaleCommunicationIsAbnormal != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("CompoundScaleCommunicationIsAbnormal"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("CompoundScaleCommunicationIsAbnormal", Application.Current.FindResource("AG139").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        // The resource key here must stay the same string as the one used for the
                        // lookup above. One is shown live and the other is stored as the database
                        // message, so changing only one makes them disagree.
                        AlarmMassage(0, "AG139", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("CompoundScaleCommunicationIsAbnormal"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("CompoundScaleCommunicationIsAbnormal");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _CompoundScaleCommunicationIsAbnormal = value;
                    OnPropertyChanged("CompoundScaleCommunicationIsAbnormal");
                }
            }
        }

        //4电机过载
        public bool MiddleNo3RollerConveyorMotorIsOverloaded
        {
            get
            {
                return _MiddleNo3RollerConveyorMotorIsOverloaded;
            }
            set
            {
                // This flag uses resource AG142, while the next two use AG140 and AG141. The codes
                // do not follow the order of the numbered comments, so always take the code from
                // the setter itself.
                if (_MiddleNo3RollerConveyorMotorIsOverloaded != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MiddleNo3RollerConveyorMotorIsOverloaded"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("MiddleNo3RollerConveyorMotorIsOverloaded", Application.Current.FindResource("AG142").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AG142", 0, "", 1);
                    }
                    else
                    {
                        // Clearing this flag removes only its own key. Other overload or
                        // communication alarms that are still raised stay in ImportantAlarm.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("MiddleNo3RollerConveyorMotorIsOverloaded"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("MiddleNo3RollerConveyorMotorIsOverloaded");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _MiddleNo3RollerConveyorMotorIsOverloaded = value;
                    OnPropertyChanged("MiddleNo3RollerConveyorMotorIsOverloaded");
                }
            }
        }

        //5、批重超偏差
        public bool TotalBatchWeightIsOutOfTolerance
        {
            get
            {
                return _TotalBatchWeightIsOutOfTolerance;
            }
            set
            {
                // Same pattern with key TotalBatchWeightIsOutOfTolerance and code AG140. Like
                // every setter here, it records the alarm only against scheduling index 0.
                if (_TotalBatchWeightIsOutOfTolerance != value)
                {
                    if (value)
                    {
                        if(!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("TotalBatchWeightIsOutOfTolerance"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("TotalBatchWeightIsOutOfTolerance", Application.Current.FindResource("AG140").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        // If this fires after another line alarm has already attached its type-0
                        // entry to the first scheduling model, only a database row is added here
                        // and no second list entry.
                        AlarmMassage(0, "AG140", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("TotalBatchWeightIsOutOfTolerance"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("TotalBatchWeightIsOutOfTolerance");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _TotalBatchWeightIsOutOfTolerance = value;
                    OnPropertyChanged("TotalBatchWeightIsOutOfTolerance");
                }
            }
        }

        //6、提升总重异常
        public bool AbnormaliftingTotalWeight
        {
            get
            {
                return _AbnormaliftingTotalWeight;
            }
            set
            {
                // Same pattern with key AbnormaliftingTotalWeight, spelled as it stands, and code
                // AG141. The spelling matters because the string is both the collection key and
                // the PropertyChanged name.
                if (_AbnormaliftingTotalWeight != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("AbnormaliftingTotalWeight"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("AbnormaliftingTotalWeight", Application.Current.FindResource("AG141").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AG141", 0, "", 1);
                    }
                    else
                    {
                        // A false write removes the key only if it is present, so it is harmless
                        // when the alarm was never raised.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("AbnormaliftingTotalWeight"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("AbnormaliftingTotalWeight");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _AbnormaliftingTotalWeight = value;
                    OnPropertyChanged("AbnormaliftingTotalWeight");
                }
            }
        }

        //7、推杆气缸故障
        public bool TroubleshootingPushRodCylinder
        {
            get
            {
                return _TroubleshootingPushRodCylinder;
            }
            set
            {
                // Same pattern with key TroubleshootingPushRodCylinder. This flag uses AG114,
                // outside the AG138 to AG142 range used by the setters above it.
                if (_TroubleshootingPushRodCylinder != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("TroubleshootingPushRodCylinder"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("TroubleshootingPushRodCylinder", Application.Current.FindResource("AG114").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        // Raising this after the same code was already recorded for the current
                        // list object writes nothing new. See the code-set check in AlarmMassage.
                        AlarmMassage(0, "AG114", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("TroubleshootingPushRodCylinder"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("TroubleshootingPushRodCylinder");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _TroubleshootingPushRodCylinder = value;
                    OnPropertyChanged("TroubleshootingPushRodCylinder");
                }
            }
        }

        //8、秤1称量稳定超时
        public bool StableTimeOut_1
        {
            get
            {
                return _StableTimeOut_1;
            }
            set
            {
                // The ten StableTimeOut setters follow one rule. StableTimeOut_n uses collection
                // key StableTimeOut_n and resource and alarm code AF00n, except that n = 10 uses
                // AF010. For example, StableTimeOut_3 maps to AF003.
                if (_StableTimeOut_1 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_1"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_1", Application.Current.FindResource("AF001").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        // The scale number lives only in the alarm code. The scale index argument
                        // stays 0, so a timeout on scale 1 and one on scale 9 are both attached to
                        // the first scheduling model.
                        AlarmMassage(0, "AF001", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_1"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_1");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_1 = value;
                    OnPropertyChanged("StableTimeOut_1");
                }
            }
        }

        //9、秤2称量稳定超时
        public bool StableTimeOut_2
        {
            get
            {
                return _StableTimeOut_2;
            }
            set
            {
                // Same pattern for scale 2 with code AF002.
                if (_StableTimeOut_2 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_2"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_2", Application.Current.FindResource("AF002").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF002", 0, "", 1);
                    }
                    else
                    {
                        // Each scale's timeout has its own key, so clearing scale 2 leaves a
                        // still-raised timeout on any other scale in ImportantAlarm.
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_2"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_2");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_2 = value;
                    OnPropertyChanged("StableTimeOut_2");
                }
            }
        }

        //10、秤3称量稳定超时
        public bool StableTimeOut_3
        {
            get
            {
                return _StableTimeOut_3;
            }
            set
            {
                // Same pattern for scale 3 with code AF003.
                if (_StableTimeOut_3 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_3"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_3", Application.Current.FindResource("AF003").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF003", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_3"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_3");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_3 = value;
                    OnPropertyChanged("StableTimeOut_3");
                }
            }
        }

        //11、秤4称量稳定超时
        public bool StableTimeOut_4
        {
            get
            {
                return _StableTimeOut_4;
            }
            set
            {
                // Same pattern for scale 4 with code AF004.
                if (_StableTimeOut_4 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_4"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_4", Application.Current.FindResource("AF004").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF004", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_4"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_4");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_4 = value;
                    OnPropertyChanged("StableTimeOut_4");
                }
            }
        }

        //12、秤5称量稳定超时
        public bool StableTimeOut_5
        {
            get
            {
                return _StableTimeOut_5;
            }
            set
            {
                // Same pattern for scale 5 with code AF005.
                if (_StableTimeOut_5 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_5"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_5", Application.Current.FindResource("AF005").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF005", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_5"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_5");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_5 = value;
                    OnPropertyChanged("StableTimeOut_5");
                }
            }
        }

        //13、秤6称量稳定超时
        public bool StableTimeOut_6
        {
            get
            {
                return _StableTimeOut_6;
            }
            set
            {
                // Same pattern for scale 6 with code AF006.
                if (_StableTimeOut_6 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_6"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_6", Application.Current.FindResource("AF006").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF006", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_6"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_6");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_6 = value;
                    OnPropertyChanged("StableTimeOut_6");
                }
            }
        }

        //14、秤7称量稳定超时
        public bool StableTimeOut_7
        {
            get
            {
                return _StableTimeOut_7;
            }
            set
            {
                // Same pattern for scale 7 with code AF007.
                if (_StableTimeOut_7 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_7"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_7", Application.Current.FindResource("AF007").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF007", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_7"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_7");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_7 = value;
                    OnPropertyChanged("StableTimeOut_7");
                }
            }
        }

        //15、秤8称量稳定超时
        public bool StableTimeOut_8
        {
            get
            {
                return _StableTimeOut_8;
            }
            set
            {
                // Same pattern for scale 8 with code AF008.
                if (_StableTimeOut_8 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_8"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_8", Application.Current.FindResource("AF008").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF008", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_8"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_8");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_8 = value;
                    OnPropertyChanged("StableTimeOut_8");
                }
            }
        }

        //16、秤9称量稳定超时
        public bool StableTimeOut_9
        {
            get
            {
                return _StableTimeOut_9;
            }
            set
            {
                // Same pattern for scale 9 with code AF009.
                if (_StableTimeOut_9 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_9"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_9", Application.Current.FindResource("AF009").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF009", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_9"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_9");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_9 = value;
                    OnPropertyChanged("StableTimeOut_9");
                }
            }
        }

        //17、秤10称量稳定超时
        public bool StableTimeOut_10
        {
            get
            {
                return _StableTimeOut_10;
            }
            set
            {
                // Same pattern for scale 10. The code is AF010, still three digits after AF, so it
                // sorts after AF009 as text.
                if (_StableTimeOut_10 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_10"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Add("StableTimeOut_10", Application.Current.FindResource("AF010").ToString());
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";

                        // Raising several timeouts in turn adds one list entry at most, for the
                        // first of them, but one database row for each distinct code.
                        AlarmMassage(0, "AF010", 0, "", 1);
                    }
                    else
                    {
                        if (SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_10"))
                            SystemClass.RealTimeValue.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_10");
                        SystemClass.RealTimeValue.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_10 = value;
                    OnPropertyChanged("StableTimeOut_10");
                }
            }
        }


        // Alarm codes already written for each scheduling entry's alarm list.
        private readonly ConditionalWeakTable<object, HashSet<string>> alarmCodesByList = new ConditionalWeakTable<object, HashSet<string>>();

        /// <summary>
        /// 临时用
        /// </summary>
        /// <param name="AlarmType"></param>
        /// <param name="AlarmCode"></param>
        /// <param name="indexScale"></param>
        private void AlarmMassage(int AlarmType, string AlarmCode, int indexScale, string strChannelNo, int ChannelNoSort)
        {
            // Any exception in the lookup or the list handling is logged with LogType.Scale and
            // swallowed. The calling setter then goes on to store its value and raise
            // PropertyChanged.
            try
            {
                // With no scheduling models (Count 0) and index 0, nothing is recorded: no list
                // entry and no database row. The setter has still updated ImportantAlarm by then.
                if (StationUI.MicroScale.qScaleSchedulingModels.Count > indexScale)
                {
                    // The list is created on first use. A newly created or replaced list object
                    // starts with an empty code set in alarmCodesByList, because that table is
                    // keyed by list reference.
                    if (StationUI.MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels == null)
                        StationUI.MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels = new List<StationUI.AlarmInformationModel>();

                    // An alarm counts as already present when the same channel and alarm type are
                    // already attached. The setters above always pass type 0 and channel "". So
                    // only the first of them to fire adds an entry; each distinct alarm code still
                    // gets one database row for the entry.
                    AlarmInformationModel alarmInformation = StationUI.MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels.Where(w => w.ChannelNo == strChannelNo && w.AlarmType == AlarmType).FirstOrDefault();
                    // The code is added to the set on every call, before the check below. Trace:
                    // raising AF001 on an empty list adds the entry and a row. AF002 next finds
                    // the entry, but the code is new, so a row only. Clearing and raising AF001
                    // again finds both and records nothing. Nothing in this method removes a code
                    // from the set.
                    bool isNewCode = alarmCodesByList.GetOrCreateValue(StationUI.MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels).Add(AlarmCode);
                    // Only a new type-and-channel pair or a new alarm code is recorded. This keeps
                    // a repeated raise from stacking list entries or database rows.
                    if (alarmInformation == null || isNewCode)
                    {
                        //秤0（G编号的机械结构）为空料斗超时锁料 不产生空斗报警
                        if ((AlarmType == (int)GenMethod.EmErrorMessageCode.DisruptionOfEmptyTankTimeoutLock && strChannelNo == "NO.01") || alarmInformation != null)
                        {

                        }
                        else
                        {
                            // Reached only when no entry with this type and channel exists and the
                            // pair is not the excluded type on channel NO.01. That excluded case,
                            // and the case where only the code is new, still fall through to the
                            // database write below. ChannelNo_Sort stores the caller's sort value,
                            // which is 1 from the setters.
                            StationUI.MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels.Add(new StationUI.AlarmInformationModel
                            {
                                AlarmType = AlarmType,
                                ChannelNo = strChannelNo,
                                ChannelNo_Sort = ChannelNoSort
                            });
                        }

                        // The database write has its own try. A failure is logged as ERROR and
                        // does not undo the list entry added just above. Keep it inside the check
                        // above, so one alarm gives at most one row per new pair or code.
                        try
                        {
                            // AlarmModel.AlarmCode receives the numeric type as text ("0" from the
                            // setters), and AlarmMsg receives the resource key such as "AF003".
                            // Work order and batch are read from the same scheduling model at the
                            // moment of the raise.
                            new BLL.Forms.B_Alarm().AddAlarm(new AlarmModel()
                            {
                                AlarmCode = AlarmType.ToString(),
                                AlarmMsg = AlarmCode,
                                AlarmNote = "",
                                WorkOrderNo = StationUI.MicroScale.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo,
                                Batch = StationUI.MicroScale.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch
                            });
                        }
                        catch (Exception exs)
                        {
                            // This inner catch logs with LogType.ERROR, unlike the outer catch.
                            // That keeps database failures apart in the log from failures in the
                            // scheduling list.
                            global::Common.Log.GetIns().WriteErrorLog(exs, global::Common.Log.LogType.ERROR);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures before or outside the database write, such as the list
                // lookup. The code may already have been added to the set by then, so a later
                // raise of the same code can be skipped.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Scale);
            }
        }

        /// <summary>
        /// 此方法将废置 2021年3月22日
        /// 第一大料斗称时超偏差
        /// </summary>
        private void FristBarrelWeightCheckingOverproof()
        {
            try
            {
                // With an empty scheduling collection the method does nothing, including not
                // touching the work commands.
                if (StationUI.MicroScale.qScaleSchedulingModels.Count > 0)
                {
                    // ElementAt(Count - 1) selects the last scheduling model. Its CurrentBatch is
                    // set to 0, which is separate from the work command's CurrentBatch that is
                    // adjusted below.
                    StationUI.MicroScale.qScaleSchedulingModels.ElementAt(StationUI.MicroScale.qScaleSchedulingModels.Count - 1).CurrentBatch = 0;
                    // Weighing is stopped on the same last model before its barrel state is
                    // changed.
                    StationUI.MicroScale.qScaleSchedulingModels.ElementAt(StationUI.MicroScale.qScaleSchedulingModels.Count - 1).isWeighing = false;

                    // Only the first work command is adjusted. If there are none, the model is
                    // still reset and marked empty below.
                    if (StationUI.MicroScale.listWorkCommandModels.Count > 0)
                    {
                        // The work command's batch is stepped back and flagged as failed only when
                        // the barrel is not already marked empty. The code below then marks it empty, so
                        // a second call cannot step the batch back twice.
                        if (StationUI.MicroScale.qScaleSchedulingModels.ElementAt(StationUI.MicroScale.qScaleSchedulingModels.Count - 1).isEmptyBarrel == false)
                        {
                            // Example: a work command at batch 5 drops to batch 4, so that batch
                            // number is counted again.
                            StationUI.MicroScale.listWorkCommandModels[0].CurrentBatch = StationUI.MicroScale.listWorkCommandModels[0].CurrentBatch - 1;
                            StationUI.MicroScale.listWorkCommandModels[0].ISFailureBarrel = true;//批废标记
                        }
                    }
                    // This is set whether or not a work command exists. It is also what the
                    // isEmptyBarrel check above reads on a later call.
                    StationUI.MicroScale.qScaleSchedulingModels.ElementAt(StationUI.MicroScale.qScaleSchedulingModels.Count - 1).isEmptyBarrel = true;
                    // UpdateQueue runs only after all flags on the model and the work command are
                    // set, so it sees the final state.
                    StationUI.MicroScale.UpdateQueue();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with LogType.Scale and swallowed. Any assignments made before
                // the failure stay in place and are not undone.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Scale);
            }
        }
    }
}
