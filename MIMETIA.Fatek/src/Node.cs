using System;
using MIMETIA.Interface;

namespace MIMETIA.Fatek
{
    /// <summary>
    /// A single PLC data point. Address keeps the user-facing form such as D10 or X10.0, and
    /// FatekAddress holds the converted form. Read and Write are the point's own read and write
    /// settings, while ReadFlag and WriteFlag are separate per-cycle markers. The timing values are
    /// plain long fields and nothing here fixes their unit. StationNo is used only when building
    /// frames.
    /// </summary>
    public class Node: ISubNode
    {
        #region ISubNode, 接口属性
        /// <summary>
        /// 地址, 格式与PRM预约字元一致
        /// a.eg. D10
        /// b.eg. X10.0
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Fatek格式的地址
        /// b.eg. X10.0 =>X010
        /// </summary>
        public string FatekAddress { get; set; }
        /// <summary>
        /// 地址编号,
        /// 以便后续压缩
        /// </summary>
        public int AddressNumber { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public TypeCode DataType { get; set; }
        /// <summary>
        /// 数据区类型
        /// </summary>
        internal SoftElementEnum SoftElement { get; set; }


        /// <summary>
        /// 系统赋予的节点ID
        /// </summary>
        public uint NodeId { get; set; }
        /// <summary>
        /// 数据值
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// 数据写入值
        /// </summary>
        public object WriteValue { get; set; }
        /// <summary>
        /// 数据是否读的标记
        /// </summary>
        public bool Read { get; set; }
        /// <summary>
        /// 数据是否写的标记
        /// </summary>
        public bool Write { get; set; }
        /// <summary>
        /// 数据读取标记位
        /// </summary>
        public bool ReadFlag { get; set; }
        /// <summary>
        /// 数据写入标记位
        /// </summary>
        public bool WriteFlag { get; set; }
        /// <summary>
        /// 数据操作标识, 所有因增加或者减少节点时，需要和实际节点同步数据
        /// </summary>
        public bool OperationFlag { get; set; }
        /// <summary>
        /// 操作长度
        /// </summary>
        public int OperationLength { get; set; }
        /// <summary>
        /// 数据读取时间戳
        /// </summary>
        public long ReadTimeline { get; set; }
        /// <summary>
        /// 数据读取时间间隔
        /// </summary>
        public long ReadTimeSpan { get; set; }
        /// <summary>
        /// 数据写入时间间隔
        /// </summary>
        public long WriteTimeSpan { get; set; }
        /// <summary>
        ///从中心节点得到数据的时间戳
        /// </summary>
        public long Timestamp { get; set; }
        /// <summary>
        /// 数据写入优先级
        /// </summary>
        public long WritePriority { get; set; }
        /// <summary>
        /// 数据同步时间
        /// </summary>
        public long ReadInterval { get; set; }
        /// <summary>
        /// 数据站号，合成报文使用，非公用属性
        /// </summary>
        public byte StationNo { get; set; }
        #endregion
    }
}
