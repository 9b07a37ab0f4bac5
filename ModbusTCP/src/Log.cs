using System;

namespace ModbusTCP.DTC
{
    /// <summary>
    /// ModbusTCP 日志: 写入程序的日志 (Common.Log), 类型名为文件名前缀
    /// </summary>
    public class Log
    {
        private static Log _instance = new Log();

        public static Log GetIns()
        {
            return _instance;
        }

        public void WriteErrorLog(Exception ex, LogType logType)
        {
            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error, logType.ToString(), "ModbusTCP");
        }

        public enum LogType
        {
            BusinessLogic
        }
    }
}
