namespace RedisService.Redis
{
    /// <summary>
    /// 读写枚举
    /// </summary>
    public enum OperationEnum
    {
        /// <summary>
        /// 默认值
        /// </summary>
        Default = 0,

        /// <summary>
        /// 读写成功
        /// </summary>
        OK = 1,

        /// <summary>
        /// 读写中
        /// </summary>
        Underway = 2,

        /// <summary>
        /// 连接超时
        /// </summary>
        TimeOut = 100

    }
}
