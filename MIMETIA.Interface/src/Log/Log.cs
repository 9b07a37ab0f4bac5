/*
 * A single shared logger formats exception details or lists of message lines under a timestamp
 * header and writes them to per-day log files. The public methods only build text. They hand it to
 * one of two private WriteLog overloads, which derive a folder from the log type, a month
 * subfolder and a dated file name. The write itself goes through FilesOperation under a lock. Any
 * exception in formatting or writing is swallowed, so a log call never throws to its caller.
 */
using System;
using System.Collections;
using System.Text;

namespace MIMETIA.Interface.Log
{
    /// <summary>
    /// 日志写入类
    /// </summary>
    public class Log
    {
        #region Member
        /// <summary>
        /// Shared by every caller of the single instance, so file writes from different threads
        /// reach SaveFile one at a time.
        /// </summary>
        private object lockHelper = new object();
        /// <summary>
        /// Every log path starts from the application's base directory.
        /// </summary>
        private string LogPath = AppDomain.CurrentDomain.BaseDirectory + "MIMETIA\\Driver\\";
        #endregion

        /// <summary>
        /// 使用单例模式写入日志类型
        /// </summary>
        public static Log GetIns()
        {
            // Returns the instance created once by the static initializer of _instance, with no
            // lazy creation here.
            return _instance;
        }

        /// <summary>
        /// 写入日志类
        /// </summary>
        /// <param name="LogStr">内容</param>
        /// <param name="logType">日志类型</param>
        private void WriteLog(string LogStr, LogType logType)
        {
            // Any failure, including a null path piece or a failing save, is dropped, and nothing
            // is written.
            try
            {
                // The local copy shadows the field, so appending folders here never changes the
                // base path for later calls.
                string LogPath = this.LogPath;
                switch (logType)
                {
                    case LogType.System:
                        LogPath += @"\Log\System\";
                        break;
                    case LogType.Error:
                        LogPath += @"\Log\Error\";
                        break;
                    case LogType.DataChange:
                        LogPath += @"\Log\DataChange\";
                        break;
                    case LogType.Handshake:
                        LogPath += @"\Log\Handshake\";
                        break;
                    // Types other than the first four add no type folder, so their month folder
                    // sits directly under the base path.
                    default:
                        break;
                }
                // Example for Error: base + "\Log\Error\" + yyyyMM folder + "yyyy-MM-dd.log". Each
                // month gets a new folder and each day a new file.
                LogPath = LogPath + System.DateTime.Now.ToString("yyyyMM") + "\\";
                string LogFileName = System.DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                //写数据
                lock (lockHelper)
                {
                    FilesOperation fOperate = new FilesOperation();
                    fOperate.SaveFile(LogPath, LogFileName, LogStr, "UTF-8");
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 写入日志类
        /// </summary>
        /// <param name="LogStr">日志内容</param>
        /// <param name="logType">日志类型</param>
        /// <param name="LogFileName">日志文件名</param>
        /// <param name="LogFilePath">日志文件路径分类</param>
        private void WriteLog(string LogStr, LogType logType, string LogFileName, string LogFilePath = null)
        {
            try
            {
                string LogPath = LogPath = this.LogPath;
                switch (logType)
                {
                    case LogType.System:
                        // LogFilePath adds a subfolder only for System and Error. DataChange and
                        // Handshake ignore it. For example, Error with "Port1" gives
                        // "\Log\Error\Port1\yyyyMM\".
                        LogPath += @"\Log\System\" + (LogFilePath == null ? "" : LogFilePath + @"\");
                        break;
                    case LogType.Error:
                        LogPath += @"\Log\Error\" + (LogFilePath == null ? "" : LogFilePath + @"\");
                        break;
                    case LogType.DataChange:
                        LogPath += @"\Log\DataChange\";
                        break;
                    case LogType.Handshake:
                        LogPath += @"\Log\Handshake\";
                        break;
                    default:
                        break;
                }
                LogPath = LogPath + System.DateTime.Now.ToString("yyyyMM") + "\\";
                // The caller's name becomes a prefix. For example, "Port1" gives
                // "Port1_yyyy-MM-dd.log".
                LogFileName = LogFileName + "_" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                //写数据
                lock (lockHelper)
                {
                    FilesOperation fOperate = new FilesOperation();
                    fOperate.SaveFile(LogPath, LogFileName, LogStr, "UTF-8");
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 记录日志 (Error 类型)
        /// </summary>
        public void WriteErrorLog(Exception ex)
        {
            // Defaults the type to Error, so the entry lands in the Error folder.
            WriteErrorLog(ex, LogType.Error);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="ex">捕获到的异常</param>
        /// <param name="logType">日志类型</param>
        public void WriteErrorLog(Exception ex, LogType logType)
        {
            // A null ex throws inside the try and is swallowed, so nothing is logged.
            try
            {
                DateTime DateTimeNow = DateTime.Now;
                // Milliseconds are appended unpadded, so 7 ms prints as ":7" rather than ":007".
                string HeadStr = "[" + DateTimeNow.ToString("yyyy-MM-dd HH:mm:ss:") + DateTimeNow.Millisecond.ToString() + "] ";
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("----------------------------------");
                // GetBaseException returns the innermost exception, or ex itself when there is
                // none. In that case the message and stack appear twice in the block.
                sb.AppendFormat("{0} Error Msg：{1}", HeadStr, ex.GetBaseException().Message);
                sb.AppendLine();
                sb.AppendFormat("{0} Stack：{1}", HeadStr, ex.GetBaseException().StackTrace);
                sb.AppendLine();
                // Records the log type by its enum name.
                sb.AppendFormat("{0} Ect：{1}", HeadStr, logType);
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.Message.ToString());
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.Source);
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.StackTrace);
                sb.AppendLine();
                sb.AppendLine("----------------------------------");
                WriteLog(sb.ToString(), logType);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        ///  记录日志
        /// </summary>
        /// <param name="ex">捕获到的异常</param>
        /// <param name="logType">日志类型</param>
        /// <param name="LogFileName">日志文件名</param>
        /// <param name="LogFilePath">日志文件路径分类</param>
        public void WriteErrorLog(Exception ex, LogType logType, string LogFileName, string LogFilePath = null)
        {
            // Builds the same block as the two-argument overload but routes it to the named file
            // and optional subfolder.
            try
            {
                DateTime DateTimeNow = DateTime.Now;
                string HeadStr = "[" + DateTimeNow.ToString("yyyy-MM-dd HH:mm:ss:") + DateTimeNow.Millisecond.ToString() + "] ";
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("----------------------------------");
                sb.AppendFormat("{0} Error Msg：{1}", HeadStr, ex.GetBaseException().Message);
                sb.AppendLine();
                sb.AppendFormat("{0} Stack：{1}", HeadStr, ex.GetBaseException().StackTrace);
                sb.AppendLine();
                sb.AppendFormat("{0} Ect：{1}", HeadStr, logType);
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.Message.ToString());
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.Source);
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.StackTrace);
                sb.AppendLine();
                sb.AppendLine("----------------------------------");
                WriteLog(sb.ToString(), logType, LogFileName, LogFilePath);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 记录普通日志
        /// </summary>
        /// <param name="arrMsg">输出信息</param>
        /// <param name="logType">日志类型</param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType)
        {
            try
            {
                DateTime DateTimeNow = DateTime.Now;
                string HeadStr = "[" + DateTimeNow.ToString("yyyy-MM-dd HH:mm:ss:") + DateTimeNow.Millisecond.ToString() + "] ";
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("----------------------------------");
                // Each item is written on its own line through its ToString. A null item prints as
                // empty text, and an empty list leaves only the two separator lines.
                foreach (var item in arrMsg)
                {
                    sb.AppendFormat("{0} {1}", HeadStr, item);
                    sb.AppendLine();
                }
                sb.AppendLine("----------------------------------");
                WriteLog(sb.ToString(), logType);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        ///  记录普通日志
        /// </summary>
        /// <param name="arrMsg">输出信息</param>
        /// <param name="logType">日志类型</param>
        /// <param name="LogFileName">日志文件名</param>
        /// <param name="LogFilePath">日志文件路径分类</param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType, string LogFileName, string LogFilePath = null)
        {
            try
            {
                DateTime DateTimeNow = DateTime.Now;
                string HeadStr = "[" + DateTimeNow.ToString("yyyy-MM-dd HH:mm:ss:") + DateTimeNow.Millisecond.ToString() + "] ";
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("----------------------------------");
                foreach (var item in arrMsg)
                {
                    sb.AppendFormat("{0} {1}", HeadStr, item);
                    sb.AppendLine();
                }
                sb.AppendLine("----------------------------------");
                // Same text block, written to the caller-named file and optional subfolder.
                WriteLog(sb.ToString(), logType, LogFileName, LogFilePath);
            }
            catch (Exception e)
            {
            }
        }
        #region 枚举&&变量
        public enum LogType
        {
            /// <summary>
            /// Values after Handshake are numbered implicitly from 31 upward, so inserting a name
            /// shifts the numbers of every name after it. Only these four named values select a
            /// type folder.
            /// </summary>
            System, Error = 10, DataChange = 20, Handshake = 30,
            // The driver parts log under these names; WriteLog gives them no type folder.
            normal, Trace, 操作通信, 通信异常, E_Fatal, E_IMPORTANT, Input, Modbus, CommnunicationLog, ExceptionLog,
            Commun, Dispose, TxRx, ComConnectionLog, SystemRunningLog, 日常, 重要, IndDevice, IndDeviceError,
            COMM, INFO, WARN, INFOR, Device, Run, Debug, ERROR, DEBUG, Hide, Custom
        }
        /// <summary>
        /// Created when the class is initialized. GetIns always returns this one object.
        /// </summary>
        private static Log _instance = new Log();
        #endregion
    }
}
