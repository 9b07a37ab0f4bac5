namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// These values have gaps at 15, 16 and 19. The order is not the same as the machine-wide block
    /// in AlarmMessageEnum: FailureBarrel is first here, while TotalWeightOverproof is 13 here but
    /// 1003 there.
    /// </summary>
    public enum MachineAlarmEnum : int
    {                          
            /// <summary>
            /// 机器上料异常
            /// </summary>
            FailureBarrel = 1,

            /// <summary>
            /// 急停信号
            /// </summary>
            EmergencyStop = 2,

            /// <summary>
            /// 底盘上下开关异常
            /// </summary>
            AbnormalLifting = 3,

            /// <summary>
            /// L2-PLC通讯异常
            /// </summary> 
            PLC_Communication_PLC = 4,

            /// <summary>
            /// 马达过载
            /// </summary>
            MotorOverload = 5,

            /// <summary>
            /// 桶不足
            /// </summary>
            BarrelInsufficient = 6,

            /// <summary>
            /// BARREL_DISCHARGE,121,"出桶异常";
            /// </summary>
            BarrelDischarge = 7,

            /// <summary>
            /// 输送带位置到位信号取消
            /// </summary>
            DeliveryLocation = 8,

            /// <summary>
            /// 手动状态已发起动作
            /// </summary>
            ManualIllegal = 9,    

            /// <summary>
            /// 输送链过载
            /// </summary>
            ConveyorOverload = 10,

            /// <summary>
            /// 滚轮输送链超载
            /// </summary>
            RollerConveyorOverload = 11,        //上引出输送链超载报警

            /// <summary>
            /// 滚轮输送链超载异常
            /// </summary>
            AbnormalRollerConveyorOverload = 12,//上引出输送链超载异常

            /// <summary>
            /// 码垛超重报警
            /// </summary>
            TotalWeightOverproof = 13,

            /// <summary>
            /// 故障推杆气缸
            /// </summary>
            TroubleshootingPushRodCylinder = 14,

            /// <summary>
            /// 码垛超时
            /// </summary>
            StackingTimeout = 17,

            /// <summary>
            /// 桶挤出
            /// </summary>
            Bucketout = 18,

            /// <summary>
            /// 液位应力不足
            /// </summary>
            LiquidStressShortage = 20
    }
}
