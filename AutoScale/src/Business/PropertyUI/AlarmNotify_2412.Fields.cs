using AutoScale.BLL;
using AutoScale.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 报警通知
    /// </summary>
    public partial class AlarmNotify_2412 : INotifyPropertyChanged
    {
        /// <summary>
        /// Field initialisers run before any constructor body, so this B_WordBank already exists as
        /// soon as an AlarmNotify_2412 is built, and each AlarmNotify_2412 gets its own instance
        /// rather than sharing one.
        /// </summary>
        B_WordBank bwb = new B_WordBank();

        /// <summary>
        /// 五大重要告警
        /// </summary>
        public Dictionary<string, string> ImportantAlarm = new Dictionary<string, string>();

        /// <summary>
        /// 通知报警内容
        /// </summary>
        private String _ShowErrorMassage = "";

        /// <summary>
        /// 所有报警信息的标识，用于存储所有报警
        /// </summary>
        private String _ErrorMassage = "";

        /// <summary>
        /// 重要量报警
        /// </summary>
        private String _ImportantMassage = "";

        #region Mqtt消息标识位

        #region 计量超时

        /// <summary>
        /// 1#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_1 = false;

        /// <summary>
        /// 2#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_2 = false;

        /// <summary>
        /// 3#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_3 = false;

        /// <summary>
        /// 4#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_4 = false;

        /// <summary>
        /// 5#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_5 = false;

        /// <summary>
        /// 6#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_6 = false;

        /// <summary>
        /// 7#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_7 = false;

        /// <summary>
        /// 8#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_8 = false;

        /// <summary>
        /// 9#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_9 = false;

        /// <summary>
        /// 10#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_10 = false;

        /// <summary>
        /// 11#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_11 = false;

        /// <summary>
        /// 12#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_12 = false;

        /// <summary>
        /// 13#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_13 = false;

        /// <summary>
        /// 14#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_14 = false;

        /// <summary>
        /// 15#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_15 = false;

        /// <summary>
        /// 16#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_16 = false;

        /// <summary>
        /// 17#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_17 = false;

        /// <summary>
        /// 18#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_18 = false;

        /// <summary>
        /// 19#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_19 = false;

        /// <summary>
        /// 20#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_20 = false;

        /// <summary>
        /// 21#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_21 = false;

        /// <summary>
        /// 22#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_22 = false;

        /// <summary>
        /// 23#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_23 = false;

        /// <summary>
        /// 24#计量秤超时
        /// </summary>
        private bool _MeteringTimeout_NO_24 = false;

        #endregion 计量超时

        #region 计量超重

        /// <summary>
        /// 1#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_1 = false;

        /// <summary>
        /// 2#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_2 = false;

        /// <summary>
        /// 3#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_3 = false;

        /// <summary>
        /// 4#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_4 = false;

        /// <summary>
        /// 5#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_5 = false;

        /// <summary>
        /// 6#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_6 = false;

        /// <summary>
        /// 7#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_7 = false;

        /// <summary>
        /// 8#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_8 = false;

        /// <summary>
        /// 9#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_9 = false;

        /// <summary>
        /// 10#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_10 = false;

        /// <summary>
        /// 11#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_11 = false;

        /// <summary>
        /// 12#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_12 = false;

        /// <summary>
        /// 13#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_13 = false;

        /// <summary>
        /// 14#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_14 = false;

        /// <summary>
        /// 15#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_15 = false;

        /// <summary>
        /// 16#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_16 = false;

        /// <summary>
        /// 17#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_17 = false;

        /// <summary>
        /// 18#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_18 = false;

        /// <summary>
        /// 19#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_19 = false;

        /// <summary>
        /// 20#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_20 = false;

        /// <summary>
        /// 21#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_21 = false;

        /// <summary>
        /// 22#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_22 = false;

        /// <summary>
        /// 23#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_23 = false;

        /// <summary>
        /// 24#计量秤超重
        /// </summary>
        private bool _MeteringOverproof_NO_24 = false;

        #endregion 计量超重

        #region 其他故障

        /// <summary>
        /// 下桶站故障信息
        /// </summary>
        private bool _FailureBarrel = false;

        #endregion 其他故障

        #region 复秤超重

        /// <summary>
        /// 1#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_1 = false;

        /// <summary>
        /// 2#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_2 = false;

        /// <summary>
        /// 3#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_3 = false;

        /// <summary>
        /// 4#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_4 = false;

        /// <summary>
        /// 5#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_5 = false;

        /// <summary>
        /// 6#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_6 = false;

        /// <summary>
        /// 7#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_7 = false;

        /// <summary>
        /// 8#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_8 = false;

        /// <summary>
        /// 9#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_9 = false;

        /// <summary>
        /// 10#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_10 = false;

        /// <summary>
        /// 11#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_11 = false;

        /// <summary>
        /// 12#复秤站超重
        /// </summary>
        private bool _WeightCheckingOverproof_NO_12 = false;

        #endregion 复秤超重

        #region 铭佳电机过流

        /// <summary>
        /// 1#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_1 = false;

        /// <summary>
        /// 2#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_2 = false;

        /// <summary>
        /// 3#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_3 = false;

        /// <summary>
        /// 4#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_4 = false;

        /// <summary>
        /// 5#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_5 = false;

        /// <summary>
        /// 6#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_6 = false;

        /// <summary>
        /// 7#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_7 = false;

        /// <summary>
        /// 8#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_8 = false;

        /// <summary>
        /// 9#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_9 = false;

        /// <summary>
        /// 10#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_10 = false;

        /// <summary>
        /// 11#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_11 = false;

        /// <summary>
        /// 12#铭佳电机电流过大
        /// </summary>
        private bool _MotorOverload_NO_12 = false;

        #endregion 铭佳电机过流

        #region 铭佳异常

        /// <summary>
        /// 1#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_1 = false;

        /// <summary>
        /// 2#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_2 = false;

        /// <summary>
        /// 3#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_3 = false;

        /// <summary>
        /// 4#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_4 = false;

        /// <summary>
        /// 5#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_5 = false;

        /// <summary>
        /// 6#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_6 = false;

        /// <summary>
        /// 7#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_7 = false;

        /// <summary>
        /// 8#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_8 = false;

        /// <summary>
        /// 9#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_9 = false;

        /// <summary>
        /// 10#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_10 = false;

        /// <summary>
        /// 11#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_11 = false;

        /// <summary>
        /// 12#铭佳异常
        /// </summary>
        private bool _Abnormal_NO_12 = false;

        #endregion 铭佳异常

        #region 液压站低液位

        /// <summary>
        /// 1#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_1 = false;

        /// <summary>
        /// 2#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_2 = false;

        /// <summary>
        /// 3#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_3 = false;

        /// <summary>
        /// 4#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_4 = false;

        /// <summary>
        /// 5#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_5 = false;

        /// <summary>
        /// 6#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_6 = false;

        /// <summary>
        /// 7#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_7 = false;

        /// <summary>
        /// 8#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_8 = false;

        /// <summary>
        /// 9#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_9 = false;

        /// <summary>
        /// 10#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_10 = false;

        /// <summary>
        /// 11#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_11 = false;

        /// <summary>
        /// 12#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_12 = false;

        /// <summary>
        /// 13#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_13 = false;

        /// <summary>
        /// 14#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_14 = false;

        /// <summary>
        /// 15#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_15 = false;

        /// <summary>
        /// 16#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_16 = false;

        /// <summary>
        /// 17#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_17 = false;

        /// <summary>
        /// 18#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_18 = false;

        /// <summary>
        /// 19#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_19 = false;

        /// <summary>
        /// 20#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_20 = false;

        /// <summary>
        /// 21#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_21 = false;

        /// <summary>
        /// 22#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_22 = false;

        /// <summary>
        /// 23#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_23 = false;

        /// <summary>
        /// 24#液压站低液位
        /// </summary>
        private bool _BelowLowLevelNO_24 = false;

        #endregion 液压站低液位

        #region 码单退秤未归零

        /// <summary>
        /// 急停
        /// </summary>
        private bool _EmergencyStop = false;

        #endregion 码单退秤未归零

        #region 提升机防坠落故障

        /// <summary>
        /// 提升机防坠落故障
        /// </summary>
        private bool _AbnormalLifting = false;

        #endregion 提升机防坠落故障

        #region PLC通讯异常

        /// <summary>
        /// PLC通讯异常
        /// </summary>
        private bool _PLC_Communication_PLC = false;

        #endregion PLC通讯异常

        #region 铭佳电机过载异常

        /// <summary>
        /// 铭佳电机过载异常
        /// </summary>
        private bool _MotorOverload = false;

        #endregion 铭佳电机过载异常

        #region 提升机下桶物料不足

        /// <summary>
        /// 提升机下桶物料不足
        /// </summary>
        private bool _BarrelInsufficient = false;

        #endregion 提升机下桶物料不足

        #region 下桶计数盒下桶定位异常

        /// <summary>
        /// 下桶计数盒
        /// </summary>
        private bool _BarrelDischarge = false;

        #endregion 下桶计数盒下桶定位异常

        #region 下桶计数盒下桶定位异常

        /// <summary>
        /// 下桶计数盒
        /// </summary>
        private bool _DeliveryLocation = false;

        #endregion 下桶计数盒下桶定位异常

        #region 秤内人工取料非法

        /// <summary>
        /// 秤内人工取料非法
        /// </summary>
        private bool _ManualIllegal = false;

        #endregion 秤内人工取料非法

        #region 主传送带电机过载异常

        /// <summary>
        /// 主传送带电机过载异常
        /// </summary>
        private bool _ConveyorOverload = false;

        #endregion 主传送带电机过载异常

        #region 滚筒传送带电机过载异常

        /// <summary>
        /// 滚筒传送带电机过载异常
        /// </summary>
        private bool _RollerConveyorOverload = false;

        #endregion 滚筒传送带电机过载异常

        #region 单桶重量偏小

        /// <summary>
        /// 单桶重量过轻
        /// </summary>
        private bool _AbnormalRollerConveyorOverload = false;

        #endregion 单桶重量偏小

        #region 总重量超重

        /// <summary>
        /// 总重量超重
        /// </summary>
        private bool _TotalWeightOverproof = false;

        #endregion 总重量超重

        #region 上位显示器故障

        /// <summary>
        /// 上位显示器故障
        /// </summary>
        private bool _PCAlarm = false;

        #endregion 上位显示器故障

        #region 码包间超时

        /// <summary>
        /// 码包间超时
        /// </summary>
        private bool _StackingTimeout = false;

        #endregion 码包间超时

        #region 码包间码垛机器人码桶异常

        /// <summary>
        /// 码垛机器人码桶异常
        /// </summary>
        private bool _StackingOutBarrels = false;

        #endregion 码包间码垛机器人码桶异常

        #region 液压站压力不足

        /// <summary>
        /// 液压站压力不足
        /// </summary>
        private bool _LiquidStressShortage = false;

        #endregion 液压站压力不足

        #region 推杆伸出超时报警

        /// <summary>
        /// 推杆伸出超时报警
        /// </summary>
        private bool _PushExtendTimeOut = false;

        #endregion 推杆伸出超时报警

        #region 推杆缩回超时报警

        /// <summary>
        /// 推杆缩回超时报警
        /// </summary>
        private bool _PushRetractTimeOut = false;

        #endregion 推杆缩回超时报警

        #region 链条运转超时报警

        /// <summary>
        /// 链条运转超时报警
        /// </summary>
        private bool _ChainRunningTimeOut = false;

        #endregion 链条运转超时报警

        #region 物料进桶超时报警

        /// <summary>
        /// 物料进桶超时报警
        /// </summary>
        private bool _IntoBucketTimeOut = false;

        #endregion 物料进桶超时报警

        #region 除尘系统故障

        /// <summary>
        /// 除尘系统故障
        /// </summary>
        private bool _TroubleshootingPushRodCylinder = false;

        #endregion 除尘系统故障

        #region 料斗稳定超时

        /// <summary>
        /// 1#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_1 = false;

        /// <summary>
        /// 2#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_2 = false;

        /// <summary>
        /// 3#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_3 = false;

        /// <summary>
        /// 4#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_4 = false;

        /// <summary>
        /// 5#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_5 = false;

        /// <summary>
        /// 6#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_6 = false;

        /// <summary>
        /// 7#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_7 = false;

        /// <summary>
        /// 8#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_8 = false;

        /// <summary>
        /// 9#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_9 = false;

        /// <summary>
        /// 10#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_10 = false;

        /// <summary>
        /// 11#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_11 = false;

        /// <summary>
        /// 12#料斗稳定超时
        /// </summary>
        private bool _StableTimeOut_12 = false;

        #endregion 料斗稳定超时

        #endregion Mqtt消息标识位
    }
}
