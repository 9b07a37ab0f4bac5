using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using AutoScale.Business.StationUI.OnLineManual;

namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotifyMS : INotifyPropertyChanged
    {
        #region Model

        /// <summary>
        /// Each AlarmNotify creates its own B_WordBank when it is constructed.
        /// </summary>
        private AutoScale.BLL.B_WordBank bwb = new BLL.B_WordBank();

        /// <summary>
        /// Any new alarm must also be added to this dictionary, or it will never show among the
        /// important alarms. Keys and values are both strings, and since it is a Dictionary, adding
        /// the same key twice throws.
        /// </summary>
        public Dictionary<string, string> ImportantAlarm = new Dictionary<string, string>();//增加新的报警时，一定要同步到这个字典中

        #region 错误信息汇总

        /// <summary>
        /// These three strings start empty rather than null, so code that appends to them or shows
        /// them in bindings can rely on them before any alarm has been raised.
        /// </summary>
        private string _ShowErrorMassage = "";
        private string _ErrorMassage = "";
        private string _ImportantMassage = "";

        #endregion


        #region 计量超时报警

        

        /// <summary>
        /// Dosing timeout flags for stations 1 to 20, numbered from 1. Every alarm flag starts
        /// false, so a new instance reports no active alarms.
        /// </summary>
        private bool _MeteringTimeout_NO_1 = false;
        private bool _MeteringTimeout_NO_2 = false;
        private bool _MeteringTimeout_NO_3 = false;
        private bool _MeteringTimeout_NO_4 = false;
        private bool _MeteringTimeout_NO_5 = false;
        private bool _MeteringTimeout_NO_6 = false;
        private bool _MeteringTimeout_NO_7 = false;
        private bool _MeteringTimeout_NO_8 = false;
        private bool _MeteringTimeout_NO_9 = false;
        private bool _MeteringTimeout_NO_10 = false;
        private bool _MeteringTimeout_NO_11 = false;
        private bool _MeteringTimeout_NO_12 = false;
        private bool _MeteringTimeout_NO_13 = false;
        private bool _MeteringTimeout_NO_14 = false;
        private bool _MeteringTimeout_NO_15 = false;
        private bool _MeteringTimeout_NO_16 = false;
        private bool _MeteringTimeout_NO_17 = false;
        private bool _MeteringTimeout_NO_18 = false;
        private bool _MeteringTimeout_NO_19 = false;
        private bool _MeteringTimeout_NO_20 = false;


        #endregion

        #region 计量失重报警
       

        /// <summary>
        /// Weight deviation flags during dosing for stations 1 to 20, numbered the same way as the
        /// timeout flags above.
        /// </summary>
        private bool _MeteringOverproof_NO_1 = false;
        private bool _MeteringOverproof_NO_2 = false;
        private bool _MeteringOverproof_NO_3 = false;
        private bool _MeteringOverproof_NO_4 = false;
        private bool _MeteringOverproof_NO_5 = false;
        private bool _MeteringOverproof_NO_6 = false;
        private bool _MeteringOverproof_NO_7= false;
        private bool _MeteringOverproof_NO_8 = false;
        private bool _MeteringOverproof_NO_9 = false;
        private bool _MeteringOverproof_NO_10 = false;
        private bool _MeteringOverproof_NO_11 = false;
        private bool _MeteringOverproof_NO_12 = false;
        private bool _MeteringOverproof_NO_13 = false;
        private bool _MeteringOverproof_NO_14 = false;
        private bool _MeteringOverproof_NO_15 = false;
        private bool _MeteringOverproof_NO_16 = false;
        private bool _MeteringOverproof_NO_17 = false;
        private bool _MeteringOverproof_NO_18 = false;
        private bool _MeteringOverproof_NO_19 = false;
        private bool _MeteringOverproof_NO_20 = false;

        #endregion

        #region 计量失效报警

        //2016.09.09原料罐失效报警Run：原料罐计量失效
        private bool _FailureBarrel = false;

        #endregion

        #region 复检失重报警

       

        /// <summary>
        /// Recheck weight deviation flags cover only 10 stations, not 20.
        /// </summary>
        private bool _WeightCheckingOverproof_NO_1 = false;
        private bool _WeightCheckingOverproof_NO_2 = false;
        private bool _WeightCheckingOverproof_NO_3 = false;
        private bool _WeightCheckingOverproof_NO_4 = false;
        private bool _WeightCheckingOverproof_NO_5 = false;
        private bool _WeightCheckingOverproof_NO_6 = false;
        private bool _WeightCheckingOverproof_NO_7 = false;
        private bool _WeightCheckingOverproof_NO_8 = false;
        private bool _WeightCheckingOverproof_NO_9 = false;
        private bool _WeightCheckingOverproof_NO_10 = false;

        #endregion

        #region 电机过载

       

        /// <summary>
        /// Motor overload flags for motors 1 to 10. These are separate from the single
        /// _MotorOverload flag further down.
        /// </summary>
        private bool _MotorOverload_NO_1 = false;
        private bool _MotorOverload_NO_2 = false;
        private bool _MotorOverload_NO_3 = false;
        private bool _MotorOverload_NO_4 = false;
        private bool _MotorOverload_NO_5 = false;
        private bool _MotorOverload_NO_6 = false;
        private bool _MotorOverload_NO_7 = false;
        private bool _MotorOverload_NO_8 = false;
        private bool _MotorOverload_NO_9 = false;
        private bool _MotorOverload_NO_10 = false;

        #endregion

        #region 计量异常报警


        /// <summary>
        /// Dosing abnormal flags for stations 1 to 10.
        /// </summary>
        private bool _Abnormal_NO_1 = false;
        private bool _Abnormal_NO_2 = false;
        private bool _Abnormal_NO_3 = false;
        private bool _Abnormal_NO_4 = false;
        private bool _Abnormal_NO_5 = false;
        private bool _Abnormal_NO_6 = false;
        private bool _Abnormal_NO_7 = false;
        private bool _Abnormal_NO_8 = false;
        private bool _Abnormal_NO_9 = false;
        private bool _Abnormal_NO_10 = false;

        #endregion

        #region 原料低料位报警

       
        /// <summary>
        /// Low material level flags for raw materials 1 to 20. The single-line alarms that follow
        /// sit in this same region, although they are not level alarms.
        /// </summary>
        private bool _BelowLowLevelNO_1 = false;
        private bool _BelowLowLevelNO_2 = false;
        private bool _BelowLowLevelNO_3 = false;
        private bool _BelowLowLevelNO_4 = false;
        private bool _BelowLowLevelNO_5 = false;
        private bool _BelowLowLevelNO_6 = false;
        private bool _BelowLowLevelNO_7 = false;
        private bool _BelowLowLevelNO_8 = false;
        private bool _BelowLowLevelNO_9 = false;
        private bool _BelowLowLevelNO_10 = false;
        private bool _BelowLowLevelNO_11 = false;
        private bool _BelowLowLevelNO_12 = false;
        private bool _BelowLowLevelNO_13 = false;
        private bool _BelowLowLevelNO_14 = false;
        private bool _BelowLowLevelNO_15 = false;
        private bool _BelowLowLevelNO_16 = false;
        private bool _BelowLowLevelNO_17 = false;
        private bool _BelowLowLevelNO_18 = false;
        private bool _BelowLowLevelNO_19 = false;
        private bool _BelowLowLevelNO_20 = false;
        /// <summary>
        /// These are line-wide alarms, each one a single flag rather than one per station.
        /// </summary>
        private bool _EmergencyStop = false;
        private bool _AbnormalLifting = false;
        private bool _PLC_Communication_PLC = false;
        private bool _MotorOverload = false;
        private bool _BarrelInsufficient = false;
        private bool _BarrelDischarge = false;
        private bool _DeliveryLocation = false;
        private bool _ManualIllegal = false;
        private bool _ConveyorOverload = false;
        private bool _RollerConveyorOverload = false;

        /// <summary>
        /// Kept apart from _RollerConveyorOverload, so the two overload conditions are raised and
        /// cleared separately.
        /// </summary>
        private bool _AbnormalRollerConveyorOverload = false;
        private bool _TotalWeightOverproof = false;
        private bool _PCAlarm = false; //电脑物理报警

        #endregion

        #region 码垛位工作超时报警

        private bool _StackingTimeout = false;
        private bool _StackingOutBarrels = false;

        #endregion

        #region 液体进料桶压力不足

        private bool _LiquidStressShortage = false;

        #endregion

        #region 推进顶升气缸伸出超时

        private bool _PushExtendTimeOut = false;

        #endregion

        #region 推进顶升气缸缩回超时

        private bool _PushRetractTimeOut = false;

        #endregion

        #region 链条升降伸出时间超时

        private bool _ChainRunningTimeOut = false;

        #endregion

        #region 入袋机气缸伸出超时

        private bool _IntoBucketTimeOut = false;

        #endregion

        #region 2017.11.6增加出料位1#滚筒传送带电机过载报警      增加入袋口滚筒传送带过载报警     出料位2#滚筒传送带电机过载报警

        /// <summary>
        /// Each discharge position has its own roller conveyor overload flag, numbered 1 to 3.
        /// Number 3 is declared further down.
        /// </summary>
        private bool _MiddleNo1RollerConveyorMotorIsOverloaded = false; //2017.11.6增加出料位1#滚筒传送带电机过载报警
        private bool _MiddleNo2RollerConveyorMotorIsOverloaded = false;

        #endregion

        #region 2017.11.6增加复称复检报警

        private bool _CompoundScaleCommunicationIsAbnormal = false; //2017.11.6增加复称复检报警

        #endregion

        #region 2017.11.6增加出料位3#滚筒传送带电机过载报警

        private bool _MiddleNo3RollerConveyorMotorIsOverloaded = false; //2017.11.6增加出料位3#滚筒传送带电机过载报警

        #endregion

        #region 2018.7.30增加总批重超差报警

        private bool _TotalBatchWeightIsOutOfTolerance = false; //2018.7.30增加总批重超差报警

        #endregion

        #region //异常起吊总重报警

        private bool _AbnormaliftingTotalWeight = false;

        #endregion

        #region //推料交通方向故障PushRodCylinder

        private bool _TroubleshootingPushRodCylinder = false;

        #endregion

		
		#region 计量稳定超时报警

        /// <summary>
        /// Stable-weight timeout flags for stations 1 to 10. Unlike the other per-station groups,
        /// the names have no NO_ in them.
        /// </summary>
        private bool _StableTimeOut_1 = false;
        private bool _StableTimeOut_2 = false;
        private bool _StableTimeOut_3 = false;
        private bool _StableTimeOut_4 = false;
        private bool _StableTimeOut_5 = false;
        private bool _StableTimeOut_6 = false;
        private bool _StableTimeOut_7 = false;
        private bool _StableTimeOut_8 = false;
        private bool _StableTimeOut_9 = false;
        private bool _StableTimeOut_10 = false;

        #endregion
        #endregion
    }
}
