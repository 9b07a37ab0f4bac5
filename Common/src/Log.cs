using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// 日志写入类: 程序目录下 Log\{日志类型}\yyyyMM\[文件名_]yyyy-MM-dd.log
    /// </summary>
    public class Log
    {
        #region Member
        private static Log _instance = new Log();
        // One writer for every caller, so its lock keeps entries from different threads apart.
        private FilesOperation fOperate = new FilesOperation();
        /// <summary>
        /// 日志根目录
        /// </summary>
        public static string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
        #endregion

        /// <summary>
        /// 使用单例模式写入日志类型
        /// </summary>
        public static Log GetIns()
        {
            return _instance;
        }

        /// <summary>
        /// 写入日志: 类型一个目录, 每月一个目录, 每天一个文件; LogFileName[0] 为文件名前缀, LogFileName[1] 为子目录
        /// </summary>
        private void WriteLog(string LogStr, LogType logType, string[] LogFileName)
        {
            // Logging never throws into the caller.
            try
            {
                string path = Path.Combine(LogPath, logType.ToString());
                if (LogFileName != null && LogFileName.Length > 1 && !string.IsNullOrWhiteSpace(LogFileName[1]))
                    path = Path.Combine(path, LogFileName[1]);
                path = Path.Combine(path, DateTime.Now.ToString("yyyyMM")) + Path.DirectorySeparatorChar;
                string fileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                if (LogFileName != null && LogFileName.Length > 0 && !string.IsNullOrWhiteSpace(LogFileName[0]))
                    fileName = LogFileName[0] + "_" + fileName;
                fOperate.SaveFile(path, fileName, LogStr, "UTF-8");
            }
            catch
            {
            }
        }

        private static string Head()
        {
            DateTime DateTimeNow = DateTime.Now;
            return "[" + DateTimeNow.ToString("yyyy-MM-dd HH:mm:ss:") + DateTimeNow.Millisecond.ToString() + "] ";
        }

        /// <summary>
        /// 记录异常日志
        /// </summary>
        /// <param name="ex">捕获到的异常</param>
        /// <param name="logType">日志类型</param>
        /// <param name="LogFileName">[0] 日志文件名, [1] 日志文件路径分类</param>
        public void WriteErrorLog(Exception ex, LogType logType = LogType.Error, params string[] LogFileName)
        {
            try
            {
                string HeadStr = Head();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("----------------------------------");
                sb.AppendFormat("{0} Error Msg：{1}", HeadStr, ex.GetBaseException().Message);
                sb.AppendLine();
                sb.AppendFormat("{0} Stack：{1}", HeadStr, ex.GetBaseException().StackTrace);
                sb.AppendLine();
                sb.AppendFormat("{0} Ect：{1}", HeadStr, logType);
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.Message);
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.Source);
                sb.AppendLine();
                sb.AppendFormat("{0} {1}", HeadStr, ex.StackTrace);
                sb.AppendLine();
                sb.AppendLine("----------------------------------");
                WriteLog(sb.ToString(), logType, LogFileName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 记录普通日志: 每项一行
        /// </summary>
        /// <param name="arrMsg">输出信息</param>
        /// <param name="logType">日志类型</param>
        /// <param name="LogFileName">[0] 日志文件名, [1] 日志文件路径分类</param>
        public void WriteReadmeLog(IEnumerable arrMsg, LogType logType = LogType.System, params string[] LogFileName)
        {
            try
            {
                string HeadStr = Head();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("----------------------------------");
                foreach (var item in arrMsg)
                {
                    sb.AppendFormat("{0} {1}", HeadStr, item);
                    sb.AppendLine();
                }
                sb.AppendLine("----------------------------------");
                WriteLog(sb.ToString(), logType, LogFileName);
            }
            catch
            {
            }
        }

        #region 枚举
        /// <summary>
        /// 日志类型, 名称即日志目录名
        /// </summary>
        public enum LogType
        {
            System, Error, AccessDB, Action, Alarm, AlarmError, Alert, API, Application,
            AutomaticFormualUpdate, AutoScaleLog, Barcode, BarcodeScan, BUSINESS, Busy, CAL, Common,
            CommuncationException, Communication, CONFIGURATION, ControlBusiness, DATABASE, DataBase, Database,
            database, DataError, DB, DBError, DBug, DEBUG, Debug, Debug_PLC, Debug_UIOpt, DevHis, DEVICE,
            Device, DEVICEACTION, DeviceConnection, DeviceService, ERP, ERROR, Error_System, Error_UIOpt,
            ErrorLog, EventLog, EXCEPTION, Exception, exception, FATAL, Fatal, FatekProtocolYHData,
            FatekProtocolYHException, FILE, FORM, Format, FreshData, FromSystem, FunctionLog, GlobalPrinciple,
            GUI, IECHANGE, ImportantError, Info, InitPara, INPUT, Level, Login, MachineException, MAIN_MENU,
            MainForm, Manual, MasterNorify, MESInterface, MicroScale, MicroScaleError, microScaleLog,
            MicroScaleReadme, MicroScaleStep, Middle, ModuleLog, Monitor, MS, Normal, NormalWarning, Note,
            NoticeSCADA_RunOrStop, OPC, Opc, Operate, Operation, OperationProcess, Operator, Other, OtherInfo,
            OutConsole, OUTPUT, OutService, palletException, PLC, PLCCommand, PlcCommLog, PLCError, PLCLogic,
            ProcessLog, PROCSTATUS, ProdEx, Program, ProLong, READ, ReadmeLog, REALTIME, Receive, Record,
            REFLASH_KG, repintTable, RUN, Run, Scale, SCAN, ScanBarcode, Scanner, ScheduleError, SDK, Send,
            Serious, SERIOUSLOG, SETTINGPARAMETERS, Short, Station, Store, SuperError, SYS, Sys, SYSTEM,
            SystemLog, SystemRuning, SYSTEMSTATUS, Task, TEST, Trace, TransferCSharp, TryCatchError, UI, UILog,
            UIMessage, Upload, User, USER_ACTION, WARN, Way, WebService, WMSException, WPF_UI, WPF_UI_50,
            WriteAndSend, WriteBack, WriteDB, WriteErrorLog, WriteFile, WriteOnly, MODBUS手工模式_SWS, PC称量通讯异常,
            下料机, 交握FLAG状态, 公告栏提示, 原始数据日志, 实时, 情况1, 情况2, 手动模式磅, 打印条码, 扫码枪, 指定主画面, 操作信息, 改造函数加载异常, 数值工号回路动作,
            未知类型日志, 条码扫描, 条码补印, 物料料桶绑定失败, 系统日志, 自動化生產作業, 计量上传日志, 设备连线错误, 诊断日志, 运行日志, 配方上下发消息, 重要事件日志, 错误日志,
            防呆装置
        }
        #endregion
    }
}
