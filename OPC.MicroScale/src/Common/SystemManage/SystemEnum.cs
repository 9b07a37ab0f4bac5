namespace OPC.MicroScale.Business.Common.SystemManage
{
    public static class SystemEnum
    {
        /// <summary>
        /// 机台运行状态
        /// </summary>
        public enum RunningState
        {
            Running,
            ManualOperation,
            Locked,
            Stop,
            NotConnect,
            Maintainance
        }
    }
}
