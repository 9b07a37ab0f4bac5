using MIMETIA.Interface;
using System;
namespace MIMETIA.FreePortComm
{   /// <summary>
    /// 节点类
    /// </summary>
    public class Node : ISubNode
    {
        #region 值属性
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 地址编号
        /// </summary>
        public int AddressNumber { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public System.TypeCode DataType { get; set; }
        /// <summary>
        /// 数据节点(ItemId|NodeId|UniqueId)
        /// </summary>
        public uint NodeId { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// 写值
        /// </summary>
        public object WriteValue { get; set; }
        /// <summary>
        /// 是否读取节点
        /// </summary>
        public bool Read { get; set; }
        /// <summary>
        /// 是否写入节点
        /// </summary>
        public bool Write { get; set; }
        /// <summary>
        /// 读操作标识
        /// </summary>
        public bool ReadFlag { get; set; }
        /// <summary>
        /// 网络写标识
        /// </summary>
        public bool WriteFlag { get; set; }
        /// <summary>
        /// 使用状态
        /// </summary>
        public bool OperationFlag { get; set; } = false;
        /// <summary>
        /// 线圈状态变化对应的内存中的数值长度
        /// </summary>
        public int OperationLength { get; set; }
        /// <summary>
        /// 上一次读取的时间标记
        /// </summary>
        public long ReadTimeline { get; set; } = 0;
        /// <summary>
        /// 上一次读取的时间长度
        /// </summary>
        public long ReadTimeSpan { get; set; } = 0;
        /// <summary>
        /// 上一次写入的时间长度
        /// </summary>
        public long WriteTimeSpan { get; set; } = 0;
        /// <summary>
        /// 获取或设置是否已更新
        /// </summary>
        public long Timestamp { get; set; } = 0;
        /// <summary>
        /// 写入优先级
        /// </summary>
        public long WritePriority { get; set; } = 0;
        /// <summary>
        /// 读取时间间隔
        /// </summary>
        public long ReadInterval { get; set; } = 0;
        /// <summary>
        /// 软元件
        /// </summary>
        internal SoftElementEnum SoftElement { get; set; }
        /// <summary>
        /// 站点
        /// </summary>
        public byte StationNo { get; set; }

        #endregion
    }
}
