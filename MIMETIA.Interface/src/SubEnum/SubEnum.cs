namespace MIMETIA.Interface.SubEnum
{
    /// <summary>
    /// 指令码类型
    /// </summary>
    public enum EComCode
    {
        /// <summary>
        /// 扫描
        /// </summary>
        Scription = 100,
        /// <summary>
        /// 读取
        /// </summary>
        Read = 10,
        /// <summary>
        /// 写入
        /// </summary>
        Write = 20,
    }
    /// <summary>
    /// 返回码类型
    /// </summary>
    public enum RetrunCode
    {
        /// <summary>
        /// 接收
        /// </summary>
        Receive = 100,
        /// <summary>
        /// 接收 (drivers test for a reply under these names)
        /// </summary>
        TRUE = Receive,
        正常返回 = Receive,
        STATUS_SUCCEED = Receive,
        /// <summary>
        /// 超时
        /// </summary>
        TimeOut = 202,
        /// <summary>
        /// Error
        /// </summary>
        Error = 201,
    }

    /// <summary>
    /// 状态码
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// 正常
        /// </summary>
        GOOD = 0,
        /// <summary>
        /// 类型不正确
        /// </summary>
        DataTypeError = 10,
        /// <summary>
        /// 超时
        /// </summary>
        TimeOut = 20,
    }

    /// <summary>
    /// 系统节点号
    /// </summary>
    public enum DevNodeIDEnum : uint
    {
        /// <summary>
        /// 通讯时间戳
        /// </summary>
        Timestamp = 65501,
    }
}
