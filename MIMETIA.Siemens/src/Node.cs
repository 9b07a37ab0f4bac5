using System;

namespace MIMETIA.Siemens
{
    /// <summary>
    /// ServerSub可读取节点 (西门子S7地址: 区域 + DB号 + 字节.位)
    /// </summary>
    public class Node : MIMETIA.Interface.ISubNode
    {
        public string Address { get; set; }
        /// <summary>
        /// 区域: 129 I, 130 Q, 131 M, 132 DB (S7.Net.DataType)
        /// </summary>
        public ushort NodeType { get; set; }
        public ushort DBNumber { get; set; }
        public ushort ByteAddress { get; set; }
        public ushort BitAddress { get; set; }
        public TypeCode DataType { get; set; }
        public uint NodeId { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// 写值成功后作为实际值返回
        /// </summary>
        public object WriteValue { get; set; }
        public bool Read { get; set; }
        public bool Write { get; set; }
        /// <summary>
        /// 本轮读/写已处理标记 (与 RFlag/WFlag 比较)
        /// </summary>
        public bool OperationFlag { get; set; }
        public int OperationLength { get; set; }
        public long ReadTimeline { get; set; }
        public long ReadTimeSpan { get; set; }
        public long WriteTimeSpan { get; set; }
        public long Timestamp { get; set; }
        public long WritePriority { get; set; }
        public long ReadInterval { get; set; }
        public byte StationNo { get; set; }
    }
}
