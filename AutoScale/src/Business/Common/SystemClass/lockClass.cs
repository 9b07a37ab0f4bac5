namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// 为了保证 PLC变量读写全局变量 查看加锁对象
    /// </summary>
    public static class lockClass
    {
        /// <summary>
        /// 所有PLC变量读写全局变量 必须加 共用同一把锁
        /// </summary>
        public static object lockres = new object();
    }
}
