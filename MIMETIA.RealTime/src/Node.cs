using System;

namespace MIMETIA.RealTime
{
    /// <summary>
    /// 对象数据节点
    /// </summary>
    public class Node : MIMETIA.Interface.ISubNode
    {
        public string Address { get; set; }
        public TypeCode DataType { get; set; }
        public uint NodeId { get; set; }
        public object Value { get; set; }
        public object WriteValue { get; set; }
        public bool Read { get; set; }
        public bool Write { get; set; }
        public long ReadTimeline { get; set; }
        public long ReadTimeSpan { get; set; }
        public long WriteTimeSpan { get; set; }
        public long WritePriority { get; set; }
        public long ReadInterval { get; set; }
        public long Timestamp { get; set; }
        public byte StationNo { get; set; }
    }
}
