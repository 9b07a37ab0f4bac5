using System.Collections.Concurrent;
using System.Collections.Generic;

namespace MIMETIA.Interface
{
    /// <summary>
    /// 通讯 => 子设备接口类
    /// </summary>
    public interface ISubDevice
    {
        string Name { get; set; }//子设备名
        int DeviceType { get; set; }//外部驱动类型号
        /// <summary>
        /// Being a byte limits the station number to 0–255.
        /// </summary>
        byte DeviceNo { get; set; }//子设备站号(或关联ID)
        int ScanRate { get; set; }//子设备通讯扫描速率
        int RequestTimeout { get; set; }//子设备通讯请求超时          
        int Timeout { get; set; }//子设备通讯单项超时
        bool[] OperationFlag { get; set; }//操作标记位：0读/1写
        long Timestamp { get; set; }//操作时间戳
        object lockAOperation { get; set; }//线程同步句柄
        /// <summary>
        /// ConcurrentBag keeps no order and cannot remove a chosen item, so code using SubItems and
        /// SystemItems must not rely on order. Items is a plain List.
        /// </summary>
        ConcurrentBag<ISubNode> SubItems { get; set; }//子设备节点 运行线程动态移动
        List<ISubNode> Items { get; set; }//Excel配置中解析得到子设备节点
        ConcurrentBag<ISubNode> SystemItems { get; set; } // Modbus 专用系统保留地址
    }

    public interface ISubNode
    {
        string Address { get; set; }//设备地址
        System.TypeCode DataType { get; set; }//数据类型
        /// <summary>
        /// </summary>
        uint NodeId { get; set; }//设备节点Id
        object Value { get; set; }//设备值
        object WriteValue { get; set; }//写入的值
        bool Read { get; set; }//成功读取标记
        bool Write { get; set; }//成功写入标记
        long ReadTimeline { get; set; }//读取时间起点
        long ReadTimeSpan { get; set; }//读取时间间隔
        long WriteTimeSpan { get; set; }//当前配置的写入时间间隔
        long WritePriority { get; set; }//写入优先权
        /// <summary>
        /// For example, a ScanRate of 1000 over 4 data items gives 250.
        /// </summary>
        long ReadInterval { get; set; }//记录读取冷却=ScanRate/数据长度
        long Timestamp { get; set; }//操作时间戳
        byte StationNo { get; set; }//站号(子设备节点用)
    }
}
