/*
 * Named integer codes for alarm messages, grouped into numeric bands. There are per-number alarms
 * for metering timeout (1–24), metering overweight (101–124), weight-check overweight (201–212),
 * motor overload (301–312), abnormal interruption (401–412), stable-time timeout (501–512) and
 * below low level (601–624), followed by machine-wide alarms from 1001. Within a band a member's
 * value is the band's hundred plus its number, e.g. Abnormal_NO_5 = 400 + 5 = 405, so 405 - 400
 * gives back 5. The seven bands come in the same order as the AlarmEnum categories 10 to 70, from
 * TimeOut to LowLevel.
 */
namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// Values between or past the bands, such as 25, 213 or 1018, have no named member; casting
    /// such an int to this enum still succeeds in C#, but Enum.IsDefined returns false and ToString
    /// gives the bare number. The machine-wide codes share names with MachineAlarmEnum but have no
    /// fixed offset from it: EmergencyStop is 2 there and 1001 here, and ConveyorOverload is 10
    /// there and 1011 here, so mapping between the two has to go by name.
    /// </summary>
    public enum AlarmMessageEnum : int
    {
        #region 计量超时 ---- 1-24

        /// <summary>
        /// First band, value 0 + n, so MeteringTimeout_NO_24 = 24; values such as 10, 20 and 30
        /// equal AlarmEnum members (TimeOut, MeasuringSurplus, ScaleWeightChecking), so raw ints
        /// from the two enums must not be mixed.
        /// </summary>
        MeteringTimeout_NO_1 = 1,

        MeteringTimeout_NO_2 = 2,

        MeteringTimeout_NO_3 = 3,

        MeteringTimeout_NO_4 = 4,

        MeteringTimeout_NO_5 = 5,

        MeteringTimeout_NO_6 = 6,

        MeteringTimeout_NO_7 = 7,

        MeteringTimeout_NO_8 = 8,

        MeteringTimeout_NO_9 = 9,

        MeteringTimeout_NO_10 = 10,

        MeteringTimeout_NO_11 = 11,

        MeteringTimeout_NO_12 = 12,

        MeteringTimeout_NO_13 = 13,

        MeteringTimeout_NO_14 = 14,

        MeteringTimeout_NO_15 = 15,

        MeteringTimeout_NO_16 = 16,

        MeteringTimeout_NO_17 = 17,

        MeteringTimeout_NO_18 = 18,

        MeteringTimeout_NO_19 = 19,

        MeteringTimeout_NO_20 = 20,

        MeteringTimeout_NO_21 = 21,

        MeteringTimeout_NO_22 = 22,

        MeteringTimeout_NO_23 = 23,

        MeteringTimeout_NO_24 = 24,
        #endregion

        #region 计量超重---- 101-124

        /// <summary>
        /// Value 100 + n for numbers 1 to 24, e.g. MeteringOverproof_NO_13 = 113.
        /// </summary>
        MeteringOverproof_NO_1 = 101,

        MeteringOverproof_NO_2 = 102,

        MeteringOverproof_NO_3 = 103,

        MeteringOverproof_NO_4 = 104,

        MeteringOverproof_NO_5 = 105,

        MeteringOverproof_NO_6 = 106,

        MeteringOverproof_NO_7 = 107,

        MeteringOverproof_NO_8 = 108,

        MeteringOverproof_NO_9 = 109,

        MeteringOverproof_NO_10 = 110,

        MeteringOverproof_NO_11 = 111,

        MeteringOverproof_NO_12 = 112,

        MeteringOverproof_NO_13 = 113,

        MeteringOverproof_NO_14 = 114,

        MeteringOverproof_NO_15 = 115,

        MeteringOverproof_NO_16 = 116,

        MeteringOverproof_NO_17 = 117,

        MeteringOverproof_NO_18 = 118,

        MeteringOverproof_NO_19 = 119,

        MeteringOverproof_NO_20 = 120,

        MeteringOverproof_NO_21 = 121,

        MeteringOverproof_NO_22 = 122,

        MeteringOverproof_NO_23 = 123,

        MeteringOverproof_NO_24 = 124,
        #endregion

        #region 复称超重 ---- 201-212

        /// <summary>
        /// Value 200 + n, and this band only goes to 12, so 213 and above have no member.
        /// </summary>
        WeightCheckingOverproof_NO_1 = 201,

        WeightCheckingOverproof_NO_2 = 202,

        WeightCheckingOverproof_NO_3 = 203,

        WeightCheckingOverproof_NO_4 = 204,

        WeightCheckingOverproof_NO_5 = 205,

        WeightCheckingOverproof_NO_6 = 206,

        WeightCheckingOverproof_NO_7 = 207,

        WeightCheckingOverproof_NO_8 = 208,

        WeightCheckingOverproof_NO_9 = 209,

        WeightCheckingOverproof_NO_10 = 210,

        WeightCheckingOverproof_NO_11 = 211,

        WeightCheckingOverproof_NO_12 = 212,
        #endregion

        #region 马达过载---- 301-312

        /// <summary>
        /// Value 300 + n for 1 to 12; the machine-wide MotorOverload at 1005 is a separate member
        /// with its own code.
        /// </summary>
        MotorOverload_NO_1 = 301,

        MotorOverload_NO_2 = 302,

        MotorOverload_NO_3 = 303,

        MotorOverload_NO_4 = 304,

        MotorOverload_NO_5 = 305,

        MotorOverload_NO_6 = 306,

        MotorOverload_NO_7 = 307,

        MotorOverload_NO_8 = 308,

        MotorOverload_NO_9 = 309,

        MotorOverload_NO_10 = 310,

        MotorOverload_NO_11 = 311,

        MotorOverload_NO_12 = 312,
        #endregion

        #region 异常中断 ---- 401-412

        /// <summary>
        /// Value 400 + n for 1 to 12, e.g. Abnormal_NO_12 = 412.
        /// </summary>
        Abnormal_NO_1 = 401,

        Abnormal_NO_2 = 402,

        Abnormal_NO_3 = 403,

        Abnormal_NO_4 = 404,

        Abnormal_NO_5 = 405,

        Abnormal_NO_6 = 406,

        Abnormal_NO_7 = 407,

        Abnormal_NO_8 = 408,

        Abnormal_NO_9 = 409,

        Abnormal_NO_10 = 410,

        Abnormal_NO_11 = 411,

        Abnormal_NO_12 = 412,
        #endregion

        #region 稳定时间超时 ---- 501-512

        /// <summary>
        /// Value 500 + n for 1 to 12; unlike every other band these members are named
        /// StableTimeOut_n with no NO_, so any lookup by name pattern must treat this band on its
        /// own.
        /// </summary>
        StableTimeOut_1 = 501,

        StableTimeOut_2 = 502,

        StableTimeOut_3 = 503,

        StableTimeOut_4 = 504,

        StableTimeOut_5 = 505,

        StableTimeOut_6 = 506,

        StableTimeOut_7 = 507,

        StableTimeOut_8 = 508,

        StableTimeOut_9 = 509,

        StableTimeOut_10 = 510,

        StableTimeOut_11 = 511,

        StableTimeOut_12 = 512,
        #endregion

        #region 低于液位 ---- 601-624

        /// <summary>
        /// Value 600 + n for 1 to 24, e.g. BelowLowLevel_NO_24 = 624.
        /// </summary>
        BelowLowLevel_NO_1 = 601,

        BelowLowLevel_NO_2 = 602,

        BelowLowLevel_NO_3 = 603,

        BelowLowLevel_NO_4 = 604,

        BelowLowLevel_NO_5 = 605,

        BelowLowLevel_NO_6 = 606,

        BelowLowLevel_NO_7 = 607,

        BelowLowLevel_NO_8 = 608,

        BelowLowLevel_NO_9 = 609,

        BelowLowLevel_NO_10 = 610,

        BelowLowLevel_NO_11 = 611,

        BelowLowLevel_NO_12 = 612,

        BelowLowLevel_NO_13 = 613,

        BelowLowLevel_NO_14 = 614,

        BelowLowLevel_NO_15 = 615,

        BelowLowLevel_NO_16 = 616,

        BelowLowLevel_NO_17 = 617,

        BelowLowLevel_NO_18 = 618,

        BelowLowLevel_NO_19 = 619,

        BelowLowLevel_NO_20 = 620,

        BelowLowLevel_NO_21 = 621,

        BelowLowLevel_NO_22 = 622,

        BelowLowLevel_NO_23 = 623,

        BelowLowLevel_NO_24 = 624,
        #endregion

        #region 机器全局报警---1001开始

        /// <summary>
        /// 急停信号
        /// </summary>
        EmergencyStop = 1001,

        /// <summary>
        /// 底盘上下开关异常
        /// </summary>
        AbnormalLifting = 1002,

        /// <summary>
        /// 码垛超重报警
        /// </summary>
        TotalWeightOverproof = 1003,

        /// <summary>
        /// L2-PLC通讯异常
        /// </summary>
        PLC_Communication_PLC = 1004,

        /// <summary>
        /// 马达过载
        /// </summary>
        MotorOverload = 1005,

        /// <summary>
        /// 桶不足
        /// </summary>
        BarrelInsufficient = 1006,

        /// <summary>
        /// BARREL_DISCHARGE,121,"出桶异常";
        /// </summary>
        BarrelDischarge = 1007,

        /// <summary>
        /// 输送带位置到位信号取消
        /// </summary>
        DeliveryLocation = 1008,

        /// <summary>
        /// 手动状态已发起动作
        /// </summary>
        ManualIllegal = 1009,
        
        /// <summary>
        /// 机器上料异常
        /// </summary>
        FailureBarrel = 1010,

        /// <summary>
        /// 输送链过载
        /// </summary>
        ConveyorOverload = 1011,

        /// <summary>
        /// 滚轮输送链超载
        /// </summary>
        RollerConveyorOverload = 1012,
        
        /// <summary>
        /// 滚轮输送链超载异常
        /// </summary>
        AbnormalRollerConveyorOverload = 1013,

        /// <summary>
        /// 故障推杆气缸
        /// </summary>
        TroubleshootingPushRodCylinder = 1014,

        /// <summary>
        /// 码垛超时
        /// </summary>
        StackingTimeout = 1015,

        /// <summary>
        /// 桶挤出
        /// </summary>
        Bucketout = 1016,

        /// <summary>
        /// 液位应力不足
        /// </summary>
        LiquidStressShortage = 1017,

        /// <summary>
        /// 连接不上PLC
        /// </summary>
        PPCA_0 = 1401,

        /// <summary>
        /// MIXD_SCALE_WRONG_COMPLETE,1500,"计量顺序错误";
        /// </summary>
        PCA_01 = 1500,

        /// <summary>
        /// MIXD_SCALE_WRONG_COMPLETE,1502,"混合秤混合失败，请添加定时任务或WAIT命令";
        /// </summary>
        PCA_02 = 1502,

        #endregion
    }
}
