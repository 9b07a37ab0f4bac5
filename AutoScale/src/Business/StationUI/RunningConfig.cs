using System;
using AutoScale.BLL;
using AutoScale.Model;
using AutoScale.DAL;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// 运行方式下拉框:自动,手动
    /// </summary>
    public enum RunningType
    {
        /// <summary>
        /// Values are fixed numbers, so the zero value is AUTO.
        /// </summary>
        AUTO = 0,
        Manual = 1,
    }

    /// <summary>
    /// 自动运行的状态机.
    /// </summary>
    public enum StateMachine
    {
        IDLE = 0, //空闲.
        Ready = 1, //准备(联机后暂时没有全部下装或物料未加入到批次中)
        RUNNING = 2, //正在运行.
        Pause = 3, //暂停
        /// <summary>
        /// Error is 10, not 4, so it stays apart from the run states 0 to 3.
        /// </summary>
        Error = 10, //错误
    }

    /// <summary>
    /// 称量步骤控制命令
    /// </summary>
    [Serializable]
    public enum MeteringControl
    {
        MeteringDefault = 0, //称量步骤默认状态

        SameMeasurementInBarrel = 1,    //同物料.              物料没变,但从同物料,不同桶中继续称量.
        DifferentMeasurementInBarrel = 2,  //不同物料 .  物料有变化.
        /// <summary>
        /// An empty barrel is not weighed and carries on as the same material from another barrel.
        /// </summary>
        EmptyBarrel = 3,   //空桶(空罐)不需要称量,即变成同物料,不同桶(同罐)中继续称量.
        SameMeasurement = 4,  //已被添加的重复称量的物料.
        MeasurementEnd = 5,   //称量结束.
        FormulaParameterUpdate = 6, //配方参数调整.
    }
    /// <summary>
    /// 称量报警的处理方式: the AlarmType of a batch alarm entry that decides how its record is split.
    /// </summary>
    public enum AlarmControl
    {
        UseErrorClose = 2, //超检称错重称
        UseErrorOpen = 3,
        ExchangeBarrelClose = 5,
    }
}
