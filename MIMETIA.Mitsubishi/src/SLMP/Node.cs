/*
 * One configured point of a device. GetDevice creates one for each child element of the matching
 * Device entry, setting NodeId, Address and DataType, and deriving QAddress, QAddressNumber and
 * SoftElement from Address.
 */
using System;
using MIMETIA.Interface;

namespace MIMETIA.Mitsubishi.SLMP
{
    /// <summary>
    /// ServerSub可读取节点
    /// </summary>
    public class Node : MIMETIA.Interface.ISubNode
    {
       
        public string Address { get; set; }

     
        /// <summary>
        /// The device prefix plus QAddressNumber padded to five digits, e.g. Address "D100" becomes
        /// "D00100".
        /// </summary>
        public string QAddress { get; set; }

        /// <summary>
        /// Decimal value of the address digits, after any hexadecimal or octal conversion that
        /// GetDevice applies.
        /// </summary>
        public int QAddressNumber { get; set; }

        public TypeCode DataType { get; set; }
        public uint NodeId { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// 写值成功后在回写区域写入值作为实际值返回，使得第三方端获取的数据与实际数据一致
        /// </summary>
        public object WriteValue { get; set; }
        public bool Read { get; set; }
        public bool Write { get; set; }
        public bool OperationFlag { get; set; }
        public int OperationLength { get; set; }
        public long ReadTimeline { get; set; }
        public long ReadTimeSpan { get; set; }
        public long WriteTimeSpan { get; set; }
        /// <summary>
        /// 本地时间戳
        /// </summary>
        public long Timestamp { get; set; }
        /// <summary>
        /// 写入优先级（时间戳）
        /// </summary>
        public long WritePriority { get; set; }
        /// <summary>
        /// 读取间隔时间
        /// </summary>
        public long ReadInterval { get; set; }
        public byte StationNo { get; set; }

        /// <summary>
        /// 软元件（类型）
        /// </summary>
        internal Soft_3E_Enum SoftElement { get; set; }
    }
}
