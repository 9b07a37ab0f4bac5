/*
 * Builds blocks of timestamped text and writes them through FilesOperation into log files under
 * the application's base directory. Files are grouped by a category folder, then a month folder,
 * then one file per day. The constructor fixes the root folder once. Each public WriteErrorLog or
 * WriteReadmeLog call formats a block and passes it to the matching private WriteLog overload,
 * which picks the folder and file name; the overloads that take LogFileName prefix the daily file
 * name and may add a subfolder. Every method catches and drops exceptions, so a failed write is
 * lost silently and never reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using MIMETIA.Interface.Log;

namespace LogEx
{
    /// <summary>
    /// 文件操作记录
    /// </summary>
    public class Log
    {
        /// <summary>
        /// 文件保存类型
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// 系统文件
            /// </summary>
            System,
            /// <summary>
            /// 错误通知文件
            /// </summary>
            Error = 10,
            /// <summary>
            /// 数据变更文件
            /// </summary>
            DataChange = 20,
            /// <summary>
            /// 握手指令文件
            /// </summary>
            Handshake = 30,
            /// <summary>
            /// 驱动日志（Slave_Tcp 等），无分类目录
            /// </summary>
            Custom, Common, Info, Exception,
        }

        /// <summary>
        /// 文件保存地址
        /// </summary>
        private string LogPath { get; set; }

        /// <summary>
        /// 基类构造
        /// </summary>
        public Log()
        {
            // The root ends with a backslash, which WriteLog relies on when it appends the month
            // folder directly for categories that get no folder of their own.
            LogPath = System.AppDomain.CurrentDomain.BaseDirectory + "MIMETIA\\Log\\";
        }
        /// <summary>
        /// 目录构造
        /// </summary>
        public Log(string LogPath)
        {
            // The argument becomes a subfolder under MIMETIA\Log as given. A null argument formats
            // as empty, and backslashes in it nest deeper.
            this.LogPath = System.AppDomain.CurrentDomain.BaseDirectory + string.Format("MIMETIA\\Log\\{0}\\", LogPath);
        }

        /// <summary>
        /// 日志处理方法
        /// </summary>
        /// <param name="LogStr">日志内容</param>
        /// <param name="logType">文档类型</param>
        private void WriteLog(string LogStr, LogType logType)
        {
            // Any exception from building the path or saving is caught and dropped below, so
            // callers get no signal that the entry was not written.
            try
            {
                string path = LogPath;
                // Only System, Error, DataChange and Handshake get a category folder. Custom,
                // Common, Info and Exception fall to default and write straight into the month
                // folder under the root.
                switch (logType)
                {
                    case LogType.System:
                        //路径分类
                        path = path + @"\System\";
                        break;  //默认
                    case LogType.Error:
                        path = path + @"\Error\";
                        break;
                    case LogType.DataChange:
                        path = path + @"\DataChange\";
                        break;
                    case LogType.Handshake:
                        path = path + @"\Handshake\";
                        break;
                    default:
                        break;
                }

                //日志路径（年月分类）
                path = path + DateTime.Now.ToString("yyyyMM") + @"\";
                // 日志文件
                string filename = DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                // The month folder and daily file name make every entry of one category and day go
                // to a single file, as in root, System, yyyyMM, yyyy-MM-dd.log. The encoding is
                // passed by name, and how text is added to an existing file is left to SaveFile.
                new FilesOperation().SaveFile(path, filename, LogStr, "UTF-8");
            }
            catch
            {
            }
        }
        /// <summary>
        /// 日志处理方法
        /// </summary>
        /// <param name="LogStr">日志内容</param>
        /// <param name="logType">文档类型</param>
        /// <param name="LogFileName">自定义文件名格式</param>
        /// <param name="LogFilePath">自定义文件存储目录</param>
        private void WriteLog(string LogStr, LogType logType, string LogFileName, string LogFilePath = null)
        {
            try
            {
                string path = LogPath;
                // LogFilePath adds a subfolder only for System and Error; DataChange, Handshake
                // and the default categories ignore it, and null means no subfolder.
                switch (logType)
                {
                    case LogType.System:
                        //路径分类
                        path = path + @"\System\" + (LogFilePath == null ? "" : LogFilePath + @"\");
                        break;  //默认
                    case LogType.Error:
                        path = path + @"\Error\" + (LogFilePath == null ? "" : LogFilePath + @"\");
                        break;
                    case LogType.DataChange:
                        path = path + @"\DataChange\";
                        break;
                    case LogType.Handshake:
                        path = path + @"\Handshake\";
                        break;
                    default:
                        break;
                }
                //日志路径（年月分类）
                path = path + DateTime.Now.ToString("yyyyMM") + @"\";
                // 日志文件
                string filename = LogFileName + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                // The file name is LogFileName, an underscore and the day, so LogFileName "Tcp"
                // gives Tcp_yyyy-MM-dd.log. A null LogFileName concatenates as empty and leaves
                // _yyyy-MM-dd.log.
                new FilesOperation().SaveFile(path, filename, LogStr, "UTF-8");
            }
            catch
            {
            }
        }

        /// <summary>
        /// 错误信息记录
        /// </summary>
        /// <param name="ex">错误信息</param>
        /// <param name="logType">保存文档类型</param>
        public void WriteErrorLog(Exception ex, LogType logType)
        {
            try
            {
                DateTime timeNow = DateTime.Now;
                // Milliseconds are appended without padding, so 7 ms shows as ":7" and 70 ms as
                // ":70". Every line of one record shares this head.
                string head = "[" + timeNow.ToString("yyyy-MM-dd HH:mm:ss:") + timeNow.Millisecond.ToString() + "] ";
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("----------------------------------");
                // GetBaseException returns the innermost exception. When there is no
                // InnerException it is ex itself, so these two lines repeat the outer message and
                // stack written further down.
                builder.AppendFormat("{0} Error Msg：{1}", head, ex.GetBaseException().Message);
                builder.AppendLine();
                builder.AppendFormat("{0} Stack：{1}", head, ex.GetBaseException().StackTrace);
                builder.AppendLine();
                // logType prints as its enum name, for example Error or Handshake.
                builder.AppendFormat("{0} Ect：{1}", head, logType);
                builder.AppendLine();
                builder.AppendFormat("{0} {1}", head, ex.Message.ToString());
                builder.AppendLine();
                builder.AppendFormat("{0} {1}", head, ex.Source);
                builder.AppendLine();
                builder.AppendFormat("{0} {1}", head, ex.StackTrace);
                builder.AppendLine();
                builder.AppendLine("----------------------------------");

                // A null ex throws at its first use above and the catch swallows it, so nothing is
                // written for that call.
                WriteLog(builder.ToString(), logType);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 错误信息记录
        /// </summary>
        /// <param name="ex">错误信息</param>
        /// <param name="logType">保存文档类型</param>
        /// <param name="LogFileName">自定义文件名格式</param>
        /// <param name="LogFilePath">自定义文件存储目录</param>
        public void WriteErrorLog(Exception ex, LogType logType, string LogFileName, string LogFilePath = null)
        {
            try
            {
                DateTime timeNow = DateTime.Now;
                string head = "[" + timeNow.ToString("yyyy-MM-dd HH:mm:ss:") + timeNow.Millisecond.ToString() + "] ";
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("----------------------------------");
                builder.AppendFormat("{0} Error Msg：{1}", head, ex.GetBaseException().Message);
                builder.AppendLine();
                builder.AppendFormat("{0} Stack：{1}", head, ex.GetBaseException().StackTrace);
                builder.AppendLine();
                builder.AppendFormat("{0} Ect：{1}", head, logType);
                builder.AppendLine();
                builder.AppendFormat("{0} {1}", head, ex.Message.ToString());
                builder.AppendLine();
                builder.AppendFormat("{0} {1}", head, ex.Source);
                builder.AppendLine();
                builder.AppendFormat("{0} {1}", head, ex.StackTrace);
                builder.AppendLine();
                builder.AppendLine("----------------------------------");

                // Same block as the two-argument WriteErrorLog, routed to the WriteLog overload
                // that applies LogFileName and LogFilePath.
                WriteLog(builder.ToString(), logType, LogFileName, LogFilePath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 错误信息记录
        /// </summary>
        /// <param name="arrMsg">错误信息集合</param>
        /// <param name="logType">保存文档类型</param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType)
        {
            try
            {
                DateTime timeNow = DateTime.Now;
                string head = "[" + timeNow.ToString("yyyy-MM-dd HH:mm:ss:") + timeNow.Millisecond.ToString() + "] ";
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("----------------------------------");
                // Each item goes on its own line behind the shared head. A null item formats as
                // empty text, and an empty list still writes the two separator lines.
                foreach (var item in arrMsg)
                {
                    builder.AppendFormat("{0} {1}", head, item);
                    builder.AppendLine();
                }
                builder.AppendLine("----------------------------------");

                // A null arrMsg throws in the foreach and is swallowed, so nothing reaches the
                // file.
                WriteLog(builder.ToString(), logType);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 错误信息记录
        /// </summary>
        /// <param name="arrMsg">错误信息集合</param>
        /// <param name="logType">保存文档类型</param>
        /// <param name="LogFileName">自定义文件名格式</param>
        /// <param name="LogFilePath">自定义文件存储目录</param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType, string LogFileName, string LogFilePath = null)
        {
            try
            {
                DateTime timeNow = DateTime.Now;
                string head = "[" + timeNow.ToString("yyyy-MM-dd HH:mm:ss:") + timeNow.Millisecond.ToString() + "] ";
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("----------------------------------");
                foreach (var item in arrMsg)
                {
                    builder.AppendFormat("{0} {1}", head, item);
                    builder.AppendLine();
                }
                builder.AppendLine("----------------------------------");

                // Formatting matches the two-argument WriteReadmeLog; the file name prefix and the
                // optional subfolder follow the rules of the custom WriteLog overload.
                WriteLog(builder.ToString(), logType, LogFileName, LogFilePath);
            }
            catch (Exception)
            {
            }
        }
    }
}
