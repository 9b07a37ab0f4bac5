using System.Collections.Generic;
using CustomScale.Business.Common.SystemManage.SystemEnum;

namespace CustomScale.Business.PropertyUI
{
    /// <summary>
    /// 报警显示: 编号标签与语言资源代码
    /// </summary>
    public class AlarmValue
    {
        public string FixedText { get; set; }
        public string LanguageCode { get; set; }
    }

    /// <summary>
    /// 一台设备 (桶/秤) 的报警位: 某类报警的位改变时以 (报警类型, 编号, 报警/解除) 通知
    /// </summary>
    public class AlarmBits
    {
        public delegate void AlarmChangeEventArgs(AlarmEnum AlarmType, int No, bool AlarmFlag);
        public event AlarmChangeEventArgs AlarmChange;
        private readonly HashSet<AlarmEnum> alarms = new HashSet<AlarmEnum>();
        public int No { get; }

        public AlarmBits(int No) { this.No = No; }

        public bool this[AlarmEnum AlarmType]
        {
            get { lock (alarms) return alarms.Contains(AlarmType); }
            set
            {
                bool changed;
                lock (alarms) changed = value ? alarms.Add(AlarmType) : alarms.Remove(AlarmType);
                if (changed) AlarmChange?.Invoke(AlarmType, No, value);
            }
        }
    }

    /// <summary>计量桶报警 (TimeOut, MeasuringSurplus, LowLevel)</summary>
    public class BucketAlarm : AlarmBits
    {
        public BucketAlarm(int BucketNo) : base(BucketNo) { }
    }

    /// <summary>秤报警 (ScaleWeightChecking, MotorOverload, Abnormal, StableTimeOut)</summary>
    public class ScaleAlarm : AlarmBits
    {
        public ScaleAlarm(int ScaleNo) : base(ScaleNo) { }
    }

    /// <summary>
    /// 机台报警位: 改变时以 (OtherAlarm, 机台报警类型, 机台号, 报警/解除) 通知
    /// </summary>
    public class MachineAlarm
    {
        public delegate void AlarmChangeEventArgs(AlarmEnum AlarmType, MachineAlarmEnum MachineAlarmType, int MachineNo, bool AlarmFlag);
        public event AlarmChangeEventArgs AlarmChange;
        private readonly HashSet<MachineAlarmEnum> alarms = new HashSet<MachineAlarmEnum>();
        public int MachineNo { get; }

        public MachineAlarm(int MachineNo) { this.MachineNo = MachineNo; }

        public bool this[MachineAlarmEnum MachineAlarmType]
        {
            get { lock (alarms) return alarms.Contains(MachineAlarmType); }
            set
            {
                bool changed;
                lock (alarms) changed = value ? alarms.Add(MachineAlarmType) : alarms.Remove(MachineAlarmType);
                if (changed) AlarmChange?.Invoke(AlarmEnum.OtherAlarm, MachineAlarmType, MachineNo, value);
            }
        }
    }
}
