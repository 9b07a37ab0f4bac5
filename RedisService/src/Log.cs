/*
 * Appends formatted log text to daily files grouped by log type and month. Callers take the shared
 * instance from GetIns(), or a fresh instance with its own root folder from GetIns(string). The
 * public WriteErrorLog and WriteReadmeLog overloads build a block of time-stamped lines framed by
 * dashed rules and pass it to a private WriteLog. WriteLog builds the folder and file name from
 * the current time and hands them to FilesOperation.SaveFile. Every method swallows its own
 * exceptions, so logging never throws to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RedisService
{
    /// <summary>
    /// LogHelper类
    /// </summary>
    internal class Log
    {
        /// <summary>
        /// Per-instance lock: writes through the shared instance are serialized, while each
        /// instance from GetIns(string) has a lock of its own.
        /// </summary>
        private object lockHelper = new object();

        #region 参数
        /// <summary>
        /// The numbers only label the types; WriteLog picks the subfolder with a switch, and a
        /// value outside these three members adds no type folder.
        /// </summary>
        public enum LogType
        {
            System = 0,
            Error = 10,
            SqlError = 20,
        }

        /// <summary>
        /// Shared instance, created when the type is initialized and returned by GetIns() with the
        /// default root.
        /// </summary>
        private static Log _instance = new Log();

        #region 

        /// <summary>
        /// Default root under the application base directory; WriteLog appends the type and month
        /// folders after it.
        /// </summary>
        private string LogPath = AppDomain.CurrentDomain.BaseDirectory + "DeviceService\\Driver\\";

        #endregion

        #endregion

        #region 构造函数
        public static Log GetIns()
        {
            return _instance;
        }
        /// <summary>
        /// Builds a new instance on every call, so nothing is cached per path.
        /// </summary>
        public static Log GetIns(string strLogPath)
        {
            return new Log(strLogPath);
        }
        public Log()
        {
        }

        public Log(string strLogPath)
        {
            LogPath = strLogPath;
        }
        #endregion
        #region 私有方法

        #region 写入日志文件
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="LogStr">日志内容</param>
        /// <param name="logType">日志类型</param>
        private void WriteLog(string LogStr, LogType logType)
        {
            try
            {
                // Example: for LogType.Error the folder is the root, then Log\Error\, then a
                // folder named by the yyyyMM format, and the file is named by yyyy-MM-dd plus
                // .log, so one file collects a whole day and a new folder starts each month.
                string strPath = LogPath;
                switch (logType)
                {
                    case LogType.System:
                        strPath += "\\Log\\System\\";
                        break;
                    case LogType.Error:
                        strPath += "\\Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        strPath += "\\Log\\SqlError\\";
                        break;
                }
                strPath += DateTime.Now.ToString("yyyyMM") + "\\";
                string strFileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                lock (lockHelper)
                {
                    // SaveFile creates the folder when needed and appends, so each entry is added
                    // to the end of that day's file; its result is discarded.
                    new FilesOperation().SaveFile(strPath, strFileName, LogStr);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 写时时日志文件
        /// </summary>
        /// <param name="LogStr"></param>
        /// <param name="logType"></param>
        /// <param name="LogFileName"></param>
        /// <param name="LogFilePath"></param>
        private void WriteLog(string LogStr, LogType logType, string LogFileName, string LogFilePath = null)
        {
            try
            {
                string strPath = LogPath;
                switch (logType)
                {
                    case LogType.System:
                        // When LogFilePath is given it adds one more subfolder under the type
                        // folder, before the month folder; null leaves it out.
                        strPath += "\\Log\\System\\" + (LogFilePath == null ? "" : LogFilePath + "\\");
                            break;
                    case LogType.Error:
                        strPath += "\\Log\\Error\\" + (LogFilePath == null ? "" : LogFilePath + "\\");
                        break;
                    case LogType.SqlError:
                        strPath += "\\Log\\SqlError\\" + (LogFilePath == null ? "" : LogFilePath + "\\");
                        break;
                }
                strPath += DateTime.Now.ToString("yyyyMM") + "\\";
                // Example: a LogFileName of Pump gives a file named Pump_ followed by the
                // yyyy-MM-dd day and .log, so several sources can share one day folder without
                // mixing their lines.
                string strFileName = LogFileName + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                lock (lockHelper)
                {
                    new FilesOperation().SaveFile(strPath, strFileName, LogStr);
                }
            }
            catch
            {
            }
        }

        #endregion

        #endregion



        #region 公共方法
        #region 记录错误日志

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="ex"></param>
        public void WriteErrorLog(Exception ex, LogType logType)
        {
            try
            {
                DateTime Time = DateTime.Now;
                // Milliseconds follow the seconds after a colon without padding, so 7 ms appears
                // as :7 and 70 ms as :70.
                string strDT = "[" + Time.ToString("yyyy-MM-dd") + " " + Time.ToString("HH:mm:ss:") + Time.Millisecond.ToString() + "] ";
                StringBuilder sbLog = new StringBuilder();
                sbLog.AppendLine("----------------------------------");
                // GetBaseException gives the innermost cause, so the block records that cause
                // first and the outer exception's own message, source and stack trace further
                // down; a null ex throws here, is swallowed, and nothing is written.
                sbLog.AppendFormat("{0} Error Msg：{1}", strDT, ex.GetBaseException().Message);
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} Stack：{1}", strDT, ex.GetBaseException().StackTrace);
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} Ect：{1}", strDT, logType.ToString());
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} {1}", strDT, ex.Message.ToString());
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} {1}", strDT, ex.Source);
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} {1}", strDT, ex.StackTrace);
                sbLog.AppendLine();
                sbLog.AppendLine("----------------------------------");
                WriteLog(sbLog.ToString(), logType);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="ex"></param>
        public void WriteErrorLog(Exception ex, LogType logType, string LogFileName, string LogFilePath = null)
        {
            try
            {
                DateTime Time = DateTime.Now;
                string strDT = "[" + Time.ToString("yyyy-MM-dd") + " " + Time.ToString("HH:mm:ss:") + Time.Millisecond.ToString() + "] ";
                StringBuilder sbLog = new StringBuilder();
                sbLog.AppendLine("----------------------------------");
                sbLog.AppendFormat("{0} Error Msg：{1}", strDT, ex.GetBaseException().Message);
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} Stack：{1}", strDT, ex.GetBaseException().StackTrace);
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} Ect：{1}", strDT, logType.ToString());
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} {1}", strDT, ex.Message.ToString());
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} {1}", strDT, ex.Source);
                sbLog.AppendLine();
                sbLog.AppendFormat("{0} {1}", strDT, ex.StackTrace);
                sbLog.AppendLine();
                sbLog.AppendLine("----------------------------------");
                // Same block as the two-argument overload, sent to the variant of WriteLog that
                // uses a named file.
                WriteLog(sbLog.ToString(), logType, LogFileName, LogFilePath);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region 记录运行日志
        /// <summary>
        /// 记录运行日志
        /// </summary>
        /// <param name="arrMsg">日志信息</param>
        public void WriteReadmeLog(System.Collections.ArrayList arrMsg, LogType logType)
        {
            try
            {
                DateTime Time = DateTime.Now;
                string strDT = "[" + Time.ToString("yyyy-MM-dd") + " " + Time.ToString("HH:mm:ss:") + Time.Millisecond.ToString() + "] ";

                StringBuilder sbLog = new StringBuilder();
                sbLog.AppendLine("----------------------------------");
                // Each element becomes one line through AppendFormat, which uses its ToString; an
                // empty list still writes the two dashed rules, and a null list throws, is
                // swallowed, and writes nothing.
                foreach (object element in arrMsg)
                {
                    sbLog.AppendFormat("{0} {1}", strDT, element);
                    sbLog.AppendLine();
                }
                sbLog.AppendLine("----------------------------------");
                WriteLog(sbLog.ToString(), logType);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 记录运行日志
        /// </summary>
        /// <param name="arrMsg">日志信息</param>
        public void WriteReadmeLog(System.Collections.ArrayList arrMsg, LogType logType, string LogFileName, string LogFilePath = null)
        {
            try
            {
                DateTime Time = DateTime.Now;
                string strDT = "[" + Time.ToString("yyyy-MM-dd") + " " + Time.ToString("HH:mm:ss:") + Time.Millisecond.ToString() + "] ";

                StringBuilder sbLog = new StringBuilder();
                sbLog.AppendLine("----------------------------------");
                foreach (object element in arrMsg)
                {
                    sbLog.AppendFormat("{0} {1}", strDT, element);
                    sbLog.AppendLine();
                }
                sbLog.AppendLine("----------------------------------");
                // Same layout as the overload above, sent to the named file and the optional
                // subfolder.
                WriteLog(sbLog.ToString(), logType, LogFileName, LogFilePath);
            }
            catch (Exception)
            {
            }
        }
        #endregion



        #endregion
    }
}
