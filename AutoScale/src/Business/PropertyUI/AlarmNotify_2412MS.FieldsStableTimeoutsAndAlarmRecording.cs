/*
 * Raises and clears the StableTimeOut_9 to _12 alarms and turns them into entries of a shared
 * important-alarm dictionary and into reported alarm records. A setter acts only when its value
 * really changes. Raising adds a keyed text and calls AlarmMassage, clearing removes the key, and
 * both reset ImportantMassage before the field is stored and PropertyChanged fires. AlarmMassage
 * keeps one record per channel and type in a scheduling entry's alarm list. It reports to B_Alarm
 * when that record is missing or the alarm code is new for that list object.
 * FristBarrelWeightCheckingOverproof separately rolls back the newest scheduling entry's batch
 * state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common;
using AutoScale.Business.StationUI;
using AutoScale.Business.StationUI.OnLineManual;
using Common;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 报警通知类
    /// </summary>
    public partial class AlarmNotify_2412MS : INotifyPropertyChanged
    {

        #region 全局变量

        /// <summary>
        /// 词条操作类
        /// </summary>
        private B_WordBank bwb = new B_WordBank();
        /// <summary>
        /// 重要报警
        /// </summary>
        public Dictionary<string, string> ImportantAlarm = new Dictionary<string, string>();

        /// <summary>
        /// 弹出提示消息
        /// </summary>
        private string _ShowErrorMassage = "";

        /// <summary>
        /// 共用的报警消息
        /// </summary>
        private string _ErrorMassage = "";

        /// <summary>
        /// 重要报警
        /// </summary>
        private string _ImportantMassage = "";

        /// <summary>
        /// 称量超时报警01#
        /// </summary>
        private bool _MeteringTimeout_NO_1 = false;

        /// <summary>
        /// 称量超时报警02#
        /// </summary>
        private bool _MeteringTimeout_NO_2 = false;

        /// <summary>
        /// 称量超时报警03#
        /// </summary>
        private bool _MeteringTimeout_NO_3 = false;

        /// <summary>
        /// 称量超时报警04#
        /// </summary>
        private bool _MeteringTimeout_NO_4 = false;

        /// <summary>
        /// 称量超时报警05#
        /// </summary>
        private bool _MeteringTimeout_NO_5 = false;

        /// <summary>
        /// 称量超时报警06#
        /// </summary>
        private bool _MeteringTimeout_NO_6 = false;

        /// <summary>
        /// 称量超时报警07#
        /// </summary>
        private bool _MeteringTimeout_NO_7 = false;

        /// <summary>
        /// 称量超时报警08#
        /// </summary>
        private bool _MeteringTimeout_NO_8 = false;

        /// <summary>
        /// 称量超时报警09#
        /// </summary>
        private bool _MeteringTimeout_NO_9 = false;

        /// <summary>
        /// 称量超时报警10#
        /// </summary>
        private bool _MeteringTimeout_NO_10 = false;

        /// <summary>
        /// 称量超时报警11#
        /// </summary>
        private bool _MeteringTimeout_NO_11 = false;

        /// <summary>
        /// 称量超时报警12#
        /// </summary>
        private bool _MeteringTimeout_NO_12 = false;

        /// <summary>
        /// 称量超时报警13#
        /// </summary>
        private bool _MeteringTimeout_NO_13 = false;

        /// <summary>
        /// 称量超时报警14#
        /// </summary>
        private bool _MeteringTimeout_NO_14 = false;

        /// <summary>
        /// 称量超时报警15#
        /// </summary>
        private bool _MeteringTimeout_NO_15 = false;

        /// <summary>
        /// 称量超时报警16#
        /// </summary>
        private bool _MeteringTimeout_NO_16 = false;

        /// <summary>
        /// 称量超时报警17#
        /// </summary>
        private bool _MeteringTimeout_NO_17 = false;

        /// <summary>
        /// 称量超时报警18#
        /// </summary>
        private bool _MeteringTimeout_NO_18 = false;

        /// <summary>
        /// 称量超时报警19#
        /// </summary>
        private bool _MeteringTimeout_NO_19 = false;

        /// <summary>
        /// 称量超时报警20#
        /// </summary>
        private bool _MeteringTimeout_NO_20 = false;

        /// <summary>
        /// 称量超时报警21#
        /// </summary>
        private bool _MeteringTimeout_NO_21 = false;

        /// <summary>
        /// 称量超时报警22#
        /// </summary>
        private bool _MeteringTimeout_NO_22 = false;

        /// <summary>
        /// 称量超时报警23#
        /// </summary>
        private bool _MeteringTimeout_NO_23 = false;

        /// <summary>
        /// 称量超时报警24#
        /// </summary>
        private bool _MeteringTimeout_NO_24 = false;

        /// <summary>
        /// 称量超差01#
        /// </summary>
        private bool _MeteringOverproof_NO_1 = false;

        /// <summary>
        /// 称量超差02#
        /// </summary>
        private bool _MeteringOverproof_NO_2 = false;

        /// <summary>
        /// 称量超差03#
        /// </summary>
        private bool _MeteringOverproof_NO_3 = false;

        /// <summary>
        /// 称量超差04#
        /// </summary>
        private bool _MeteringOverproof_NO_4 = false;

        /// <summary>
        /// 称量超差05#
        /// </summary>
        private bool _MeteringOverproof_NO_5 = false;

        /// <summary>
        /// 称量超差06#
        /// </summary>
        private bool _MeteringOverproof_NO_6 = false;

        /// <summary>
        /// 称量超差07#
        /// </summary>
        private bool _MeteringOverproof_NO_7 = false;

        /// <summary>
        /// 称量超差08#
        /// </summary>
        private bool _MeteringOverproof_NO_8 = false;

        /// <summary>
        /// 称量超差09#
        /// </summary>
        private bool _MeteringOverproof_NO_9 = false;

        /// <summary>
        /// 称量超差10#
        /// </summary>
        private bool _MeteringOverproof_NO_10 = false;

        /// <summary>
        /// 称量超差11#
        /// </summary>
        private bool _MeteringOverproof_NO_11 = false;

        /// <summary>
        /// 称量超差12#
        /// </summary>
        private bool _MeteringOverproof_NO_12 = false;

        /// <summary>
        /// 称量超差13#
        /// </summary>
        private bool _MeteringOverproof_NO_13 = false;

        /// <summary>
        /// 称量超差14#
        /// </summary>
        private bool _MeteringOverproof_NO_14 = false;

        /// <summary>
        /// 称量超差15#
        /// </summary>
        private bool _MeteringOverproof_NO_15 = false;

        /// <summary>
        /// 称量超差16#
        /// </summary>
        private bool _MeteringOverproof_NO_16 = false;

        /// <summary>
        /// 称量超差17#
        /// </summary>
        private bool _MeteringOverproof_NO_17 = false;

        /// <summary>
        /// 称量超差18#
        /// </summary>
        private bool _MeteringOverproof_NO_18 = false;

        /// <summary>
        /// 称量超差19#
        /// </summary>
        private bool _MeteringOverproof_NO_19 = false;

        /// <summary>
        /// 称量超差20#
        /// </summary>
        private bool _MeteringOverproof_NO_20 = false;

        /// <summary>
        /// 称量超差21#
        /// </summary>
        private bool _MeteringOverproof_NO_21 = false;

        /// <summary>
        /// 称量超差22#
        /// </summary>
        private bool _MeteringOverproof_NO_22 = false;

        /// <summary>
        /// 称量超差23#
        /// </summary>
        private bool _MeteringOverproof_NO_23 = false;

        /// <summary>
        /// 称量超差24#
        /// </summary>
        private bool _MeteringOverproof_NO_24 = false;

        /// <summary>
        /// 桶料不足
        /// </summary>
        private bool _FailureBarrel = false;

        /// <summary>
        /// 复称超差01#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_1 = false;

        /// <summary>
        /// 复称超差02#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_2 = false;

        /// <summary>
        /// 复称超差03#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_3 = false;

        /// <summary>
        /// 复称超差04#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_4 = false;

        /// <summary>
        /// 复称超差05#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_5 = false;

        /// <summary>
        /// 复称超差06#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_6 = false;

        /// <summary>
        /// 复称超差07#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_7 = false;

        /// <summary>
        /// 复称超差08#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_8 = false;

        /// <summary>
        /// 复称超差09#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_9 = false;

        /// <summary>
        /// 复称超差10#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_10 = false;

        /// <summary>
        /// 复称超差11#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_11 = false;

        /// <summary>
        /// 复称超差12#
        /// </summary>
        private bool _WeightCheckingOverproof_NO_12 = false;


        /// <summary>
        /// 电机过载01#
        /// </summary>
        private bool _MotorOverload_NO_1 = false;

        /// <summary>
        /// 电机过载02#
        /// </summary>
        private bool _MotorOverload_NO_2 = false;

        /// <summary>
        /// 电机过载03#
        /// </summary>
        private bool _MotorOverload_NO_3 = false;

        /// <summary>
        /// 电机过载04#
        /// </summary>
        private bool _MotorOverload_NO_4 = false;

        /// <summary>
        /// 电机过载05#
        /// </summary>
        private bool _MotorOverload_NO_5 = false;

        /// <summary>
        /// 电机过载06#
        /// </summary>
        private bool _MotorOverload_NO_6 = false;

        /// <summary>
        /// 电机过载07#
        /// </summary>
        private bool _MotorOverload_NO_7 = false;

        /// <summary>
        /// 电机过载08#
        /// </summary>
        private bool _MotorOverload_NO_8 = false;

        /// <summary>
        /// 电机过载09#
        /// </summary>
        private bool _MotorOverload_NO_9 = false;

        /// <summary>
        /// 电机过载10#
        /// </summary>
        private bool _MotorOverload_NO_10 = false;

        /// <summary>
        /// 电机过载11#
        /// </summary>
        private bool _MotorOverload_NO_11 = false;

        /// <summary>
        /// 电机过载12#
        /// </summary>
        private bool _MotorOverload_NO_12 = false;


        /// <summary>
        /// 秤异常01#
        /// </summary>
        private bool _Abnormal_NO_1 = false;

        /// <summary>
        /// 秤异常02#
        /// </summary>
        private bool _Abnormal_NO_2 = false;

        /// <summary>
        /// 秤异常03#
        /// </summary>
        private bool _Abnormal_NO_3 = false;

        /// <summary>
        /// 秤异常04#
        /// </summary>
        private bool _Abnormal_NO_4 = false;

        /// <summary>
        /// 秤异常05#
        /// </summary>
        private bool _Abnormal_NO_5 = false;

        /// <summary>
        /// 秤异常06#
        /// </summary>
        private bool _Abnormal_NO_6 = false;

        /// <summary>
        /// 秤异常07#
        /// </summary>
        private bool _Abnormal_NO_7 = false;

        /// <summary>
        /// 秤异常08#
        /// </summary>
        private bool _Abnormal_NO_8 = false;

        /// <summary>
        /// 秤异常09#
        /// </summary>
        private bool _Abnormal_NO_9 = false;

        /// <summary>
        /// 秤异常10#
        /// </summary>
        private bool _Abnormal_NO_10 = false;

        /// <summary>
        /// 秤异常11#
        /// </summary>
        private bool _Abnormal_NO_11 = false;

        /// <summary>
        /// 秤异常12#
        /// </summary>
        private bool _Abnormal_NO_12 = false;

        /// <summary>
        /// 低于最低控制值01#
        /// </summary>
        private bool _BelowLowLevelNO_1 = false;

        /// <summary>
        /// 低于最低控制值02#
        /// </summary>
        private bool _BelowLowLevelNO_2 = false;

        /// <summary>
        /// 低于最低控制值03#
        /// </summary>
        private bool _BelowLowLevelNO_3 = false;

        /// <summary>
        /// 低于最低控制值04#
        /// </summary>
        private bool _BelowLowLevelNO_4 = false;

        /// <summary>
        /// 低于最低控制值05#
        /// </summary>
        private bool _BelowLowLevelNO_5 = false;

        /// <summary>
        /// 低于最低控制值06#
        /// </summary>
        private bool _BelowLowLevelNO_6 = false;

        /// <summary>
        /// 低于最低控制值07#
        /// </summary>
        private bool _BelowLowLevelNO_7 = false;

        /// <summary>
        /// 低于最低控制值08#
        /// </summary>
        private bool _BelowLowLevelNO_8 = false;

        /// <summary>
        /// 低于最低控制值09#
        /// </summary>
        private bool _BelowLowLevelNO_9 = false;

        /// <summary>
        /// 低于最低控制值10#
        /// </summary>
        private bool _BelowLowLevelNO_10 = false;

        /// <summary>
        /// 低于最低控制值11#
        /// </summary>
        private bool _BelowLowLevelNO_11 = false;

        /// <summary>
        /// 低于最低控制值12#
        /// </summary>
        private bool _BelowLowLevelNO_12 = false;

        /// <summary>
        /// 低于最低控制值13#
        /// </summary>
        private bool _BelowLowLevelNO_13 = false;

        /// <summary>
        /// 低于最低控制值14#
        /// </summary>
        private bool _BelowLowLevelNO_14 = false;

        /// <summary>
        /// 低于最低控制值15#
        /// </summary>
        private bool _BelowLowLevelNO_15 = false;

        /// <summary>
        /// 低于最低控制值16#
        /// </summary>
        private bool _BelowLowLevelNO_16 = false;

        /// <summary>
        /// 低于最低控制值17#
        /// </summary>
        private bool _BelowLowLevelNO_17 = false;

        /// <summary>
        /// 低于最低控制值18#
        /// </summary>
        private bool _BelowLowLevelNO_18 = false;

        /// <summary>
        /// 低于最低控制值19#
        /// </summary>
        private bool _BelowLowLevelNO_19 = false;

        /// <summary>
        /// 低于最低控制值20#
        /// </summary>
        private bool _BelowLowLevelNO_20 = false;

        /// <summary>
        /// 低于最低控制值21#
        /// </summary>
        private bool _BelowLowLevelNO_21 = false;

        /// <summary>
        /// 低于最低控制值22#
        /// </summary>
        private bool _BelowLowLevelNO_22 = false;

        /// <summary>
        /// 低于最低控制值23#
        /// </summary>
        private bool _BelowLowLevelNO_23 = false;

        /// <summary>
        /// 低于最低控制值24#
        /// </summary>
        private bool _BelowLowLevelNO_24 = false;

        /// <summary>
        /// 急停
        /// </summary>
        private bool _EmergencyStop = false;

        private bool _AbnormalLifting = false;

        /// <summary>
        /// PLC通讯
        /// </summary>
        private bool _PLC_Communication_PLC = false;

        /// <summary>
        /// 电机过载
        /// </summary>
        private bool _MotorOverload = false;

        private bool _BarrelInsufficient = false;

        private bool _BarrelDischarge = false;

        private bool _DeliveryLocation = false;

        private bool _ManualIllegal = false;

        private bool _ConveyorOverload = false;

        private bool _RollerConveyorOverload = false;

        private bool _AbnormalRollerConveyorOverload = false;

        private bool _TotalWeightOverproof = false;

        private bool _PCAlarm = false;

        private bool _StackingTimeout = false;

        private bool _StackingOutBarrels = false;

        private bool _LiquidStressShortage = false;

        /// <summary>
        /// 推杆伸出超时
        /// </summary>
        private bool _PushExtendTimeOut = false;

        /// <summary>
        /// 推杆缩回超时
        /// </summary>
        private bool _PushRetractTimeOut = false;

        /// <summary>
        /// 链条运转超时
        /// </summary>
        private bool _ChainRunningTimeOut = false;

        /// <summary>
        /// 进桶超时
        /// </summary>
        private bool _IntoBucketTimeOut = false;

        /// <summary>
        /// 故障排查液压推杆缸
        /// </summary>
        private bool _TroubleshootingPushRodCylinder = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警01#
        /// </summary>
        private bool _StableTimeOut_1 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警02#
        /// </summary>
        private bool _StableTimeOut_2 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警03#
        /// </summary>
        private bool _StableTimeOut_3 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警04#
        /// </summary>
        private bool _StableTimeOut_4 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警05#
        /// </summary>
        private bool _StableTimeOut_5 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警06#
        /// </summary>
        private bool _StableTimeOut_6 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警07#
        /// </summary>
        private bool _StableTimeOut_7 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警08#
        /// </summary>
        private bool _StableTimeOut_8 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警09#
        /// </summary>
        private bool _StableTimeOut_9 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警10#
        /// </summary>
        private bool _StableTimeOut_10 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警11#
        /// </summary>
        private bool _StableTimeOut_11 = false;

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警12#
        /// </summary>
        private bool _StableTimeOut_12 = false;

        #endregion

        #region 电子秤重量超时忽略逻辑报警

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警09#
        /// </summary>
        public bool StableTimeOut_9
        {
            get
            {
                return _StableTimeOut_9;
            }
            set
            {
                // Writing the current value again does nothing, so repeated writes of true add,
                // report and notify only once, on the change from false to true, and repeated
                // writes of false remove nothing twice.
                if (_StableTimeOut_9 != value)
                {
                    // Raising registers the alarm text under the property's own name, then records
                    // the alarm against scheduling entry 0.
                    if (value)
                    {
                        // ImportantAlarm is edited on
                        // SystemClass.RealTimeValue_2412MS.MachineAlarm, not necessarily on this
                        // instance. The ContainsKey guard keeps Dictionary.Add from throwing
                        // ArgumentException when the key is already present.
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_9"))
                        {
                            // The value is the display text of application resource AF009.
                            // FindResource throws when the key is not defined, and that exception
                            // leaves this setter before _StableTimeOut_9 is stored, so the flag
                            // stays false and no change event is raised.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_9", Application.Current.FindResource("AF009").ToString());
                        }
                        // ImportantMassage is reset right after the dictionary changes, and the
                        // clear branch below does the same, so any real change of this flag
                        // empties it.
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // The arguments are type 0, scheduling index 0, an empty channel and sort
                        // 1. All four StableTimeOut setters share the channel-and-type pair ("",
                        // 0), so AlarmMassage keeps one list record for all of them and tells them
                        // apart only by the codes AF009 to AF012.
                        AlarmMassage(0, "AF009", 0, "", 1);


                    }
                    else
                    {
                        // Clearing only removes the dictionary entry. The list record and the code
                        // remembered by AlarmMassage stay, so raising this flag again later does
                        // not report AF009 a second time for the same alarm list.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_9"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_9");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is stored only after the dictionary and alarm work, so a
                    // PropertyChanged handler already sees the updated ImportantAlarm. An
                    // exception earlier in the setter leaves the old value in place.
                    _StableTimeOut_9 = value;
                    // The name string must match the property name exactly for WPF bindings to
                    // refresh, and the event is raised only on an actual change.
                    this.OnPropertyChanged("StableTimeOut_9");
                }
            }
        }

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警10#
        /// </summary>
        public bool StableTimeOut_10
        {
            get
            {
                return _StableTimeOut_10;
            }
            set
            {
                // Same raise and clear handling as StableTimeOut_9, using the dictionary key
                // "StableTimeOut_10" and the resource and alarm code AF010.
                if (_StableTimeOut_10 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_10"))
                        {
                            // If AF010 is not a defined resource, FindResource throws here and the
                            // flag is not stored.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_10", Application.Current.FindResource("AF010").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";


                        // This call shares the record ("", 0) with the other StableTimeOut
                        // setters. If StableTimeOut_9 was raised first, this call adds no new
                        // record but still reports AF010, because that code is new for the list.
                        AlarmMassage(0, "AF010", 0, "", 1);

                    }
                    else
                    {
                        // Removing the key does not undo the list record or the reported code.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_10"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_10");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is stored after the dictionary update, so bindings see the new
                    // state only once the dictionary already matches it.
                    _StableTimeOut_10 = value;
                    this.OnPropertyChanged("StableTimeOut_10");
                }
            }
        }

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警11#
        /// </summary>
        public bool StableTimeOut_11
        {
            get
            {
                return _StableTimeOut_11;
            }
            set
            {
                // Same pattern, with the key "StableTimeOut_11" and the code AF011.
                if (_StableTimeOut_11 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_11"))
                        {
                            // The key added here must equal the key removed in the clear branch.
                            // Otherwise the entry would remain in ImportantAlarm after the flag
                            // goes false.
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_11", Application.Current.FindResource("AF011").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        // AF011 is reported at most once for a given alarm list object while that
                        // list stays on the entry. Clearing and raising again does not report it
                        // twice.
                        AlarmMassage(0, "AF011", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_11"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_11");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    _StableTimeOut_11 = value;
                    this.OnPropertyChanged("StableTimeOut_11");
                }
            }
        }

        /// <summary>
        /// 电子秤重量超时忽略逻辑报警12#
        /// </summary>
        public bool StableTimeOut_12
        {
            get
            {
                return _StableTimeOut_12;
            }
            set
            {
                // Same pattern, with the key "StableTimeOut_12" and the code AF012.
                if (_StableTimeOut_12 != value)
                {
                    if (value)
                    {
                        if (!SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Add("StableTimeOut_12", Application.Current.FindResource("AF012").ToString());
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";

                        AlarmMassage(0, "AF012", 0, "", 1);

                    }
                    else
                    {
                        // The guard mirrors the raise branch, so clearing a key that was never
                        // added is harmless.
                        if (SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_12"))
                        {
                            SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_12");
                        }
                        SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantMassage = "";
                    }
                    // The field is stored after the dictionary update, as in the other setters.
                    _StableTimeOut_12 = value;
                    this.OnPropertyChanged("StableTimeOut_12");
                }
            }
        }


        #endregion

        #region 方法

        // Alarm codes already written for each scheduling entry's alarm list.
        private readonly ConditionalWeakTable<object, HashSet<string>> alarmCodesByList = new ConditionalWeakTable<object, HashSet<string>>();

        /// <summary>
        ///  扔桶记录不正常信号
        /// </summary>
        /// <param name="AlarmType">报警类型</param>
        /// <param name="AlarmCode">报警代码</param>
        /// <param name="indexScale">下标序号</param>
        /// <param name="strChannelNo">通道号</param>
        private void AlarmMassage(int AlarmType, string AlarmCode, int indexScale, string strChannelNo, int ChannelNoSort)
        {
            // Errors from the lookup and list work are logged and swallowed here, so the calling
            // setter still goes on to store its flag and raise PropertyChanged.
            try
            {
                // With an index past the end (for example index 0 on an empty collection), nothing
                // is recorded or reported and the code is not remembered. That code can therefore
                // still be reported once an entry exists.
                if (MicroScale_2412PCMS.qScaleSchedulingModels.Count > indexScale)
                {
                    // The list is created lazily. A new list object starts with an empty code set
                    // in alarmCodesByList.
                    if (MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels == null)
                    {
                        MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels = new List<Business.StationUI.AlarmInformationModel>();
                    }
                    // Dedup key is channel plus type; a second call with the same pair while the
                    // record remains reports nothing, unless its alarm code is new for the entry.
                    AlarmInformationModel AlarmModel = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels.Where<AlarmInformationModel>(w => w.ChannelNo == strChannelNo && w.AlarmType == AlarmType).FirstOrDefault();
                    // alarmCodesByList maps each alarm list object, by reference, to the codes
                    // already seen for it, and HashSet.Add returns false for a repeat. The table
                    // holds its keys weakly, so assigning a new list to listAlarmInformationModels
                    // starts with an empty set. The code is marked as seen before the check,
                    // whether or not a record is added.
                    bool isNewCode = alarmCodesByList.GetOrCreateValue(MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels).Add(AlarmCode);
                    // Reports when no record for this channel and type exists yet, or when the
                    // code is new. Example: AF009 first finds no record and a new code, so a
                    // record is added and reported. AF010 then finds the record but a new code, so
                    // it is only reported. AF009 again finds both already present and is skipped.
                    if (AlarmModel == null || isNewCode)
                    {
                        // No list record is added when one already matches, or for type 3 on
                        // channel "NO.01". Those cases are still reported below.
                        if ((AlarmType == 3 && strChannelNo == "NO.01") || AlarmModel != null)
                        {
                        }
                        else
                        {
                            // ChannelNo_Sort is stored only with the first record of a channel and
                            // type. Later calls with a different sort value do not change it.
                            MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels.Add(new AlarmInformationModel { AlarmType = AlarmType, ChannelNo = strChannelNo, ChannelNo_Sort = ChannelNoSort });
                        }

                        //上报工单报警记录
                        try
                        {
                            // The reported AlarmCode holds the numeric alarm type as text, and
                            // AlarmMsg holds the caller's code string. Both are tied to the
                            // entry's WorkOrderNo and CurrentBatch at the moment of the call.
                            new B_Alarm().AddAlarm(new Model.AlarmModel
                            {
                                AlarmCode = AlarmType.ToString(),
                                AlarmMsg = AlarmCode,
                                AlarmNote = "",
                                WorkOrderNo = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo,
                                Batch = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch
                            });
                        }
                        catch (Exception ex)
                        {
                            // A reporting failure goes to the system log only. The list record and
                            // the remembered code stay, so this code is not sent again for the
                            // same list.
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.系统日志);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors before reporting, such as in the list lookup, go to the default log, and
                // the caller continues normally.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 桶料不足
        /// </summary>
        private void FristBarrelWeightCheckingOverproof()
        {
            // Works only on the last element of qScaleSchedulingModels. Any exception is logged,
            // and the remaining steps are skipped.
            try
            {
                // With an empty collection there is nothing to roll back, and Count - 1 below
                // would be -1.
                if (MicroScale_2412PCMS.qScaleSchedulingModels.Count > 0)
                {
                    // The entry's batch counter and weighing flag are reset before the work
                    // command is touched, so they are cleared even when no command exists.
                    MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.qScaleSchedulingModels.Count - 1).CurrentBatch = 0;
                    MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.qScaleSchedulingModels.Count - 1).isWeighing = false;
                    // Only the first work command, listWorkCommandModels[0], is adjusted.
                    if (MicroScale_2412PCMS.listWorkCommandModels.Count > 0)
                    {
                        // isEmptyBarrel prevents counting twice. A first call with a command at
                        // CurrentBatch 5 leaves 4 and sets ISFailureBarrel. A second call finds
                        // isEmptyBarrel already true and leaves 4.
                        if (MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.qScaleSchedulingModels.Count - 1).isEmptyBarrel == false)
                        {
                            MicroScale_2412PCMS.listWorkCommandModels[0].CurrentBatch--;
                            MicroScale_2412PCMS.listWorkCommandModels[0].ISFailureBarrel = true;
                        }
                    }
                    // The flag is set after the check whether or not a command was adjusted, so
                    // later calls skip the decrement for this entry.
                    MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.qScaleSchedulingModels.Count - 1).isEmptyBarrel = true;
                    // UpdateQueue runs only after the entry and the command have both been
                    // changed.
                    MicroScale_2412PCMS.UpdateQueue();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }


        #endregion
    }
}
