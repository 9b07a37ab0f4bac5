using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

namespace Common
{
    /// <summary>
    /// 程序共用的设置 (App 启动时由配置文件读入) 及共用方法
    /// </summary>
    public class Mtd
    {
        #region 配置
        public static string BU_Code { get; set; }
        public static string MachineID { get; set; }
        public static decimal BucketLowGaugeValue { get; set; }
        public static int MachineType { get; set; }
        public static int FunctionType { get; set; }
        public static string Language { get; set; }
        public static string BarcodeCheckingType { get; set; }
        public static bool MESExist { get; set; }
        public static bool FormulaNeedVerify { get; set; }
        public static string AllowDeleteFormula { get; set; }
        public static bool FoolProofing { get; set; }
        public static bool CompletionBarcodeUpload { get; set; }
        public static int CommType { get; set; }
        public static int OnLineManualScaleType { get; set; }
        public static bool ISOpenCHM { get; set; }
        public static string ImportPath { get; set; }
        public static bool IntegratedDbMode { get; set; }
        public static string EmptyBucketCheckScaleMode { get; set; }
        public static bool UseModbusInterface { get; set; }
        public static bool PrintBarcode { get; set; }
        public static bool ShowFormulaName { get; set; }
        public static bool ShowPartName { get; set; }
        public static int MeterDigits { get; set; }
        public static bool LastScaleNoCheck { get; set; }
        public static bool IsUseAB { get; set; }
        public static bool ShowQRCode { get; set; }
        public static bool ExistLotNo { get; set; }
        public static bool MeterOver { get; set; }
        public static bool isAutoCheckScale { get; set; }
        public static decimal AutoCheckScaleTolerance { get; set; }
        public static bool IsUseFinger { get; set; }
        public static bool IsFingerLogin { get; set; }
        /// <summary>
        /// 手动秤配置 "MSBucket-MSBucketNum-MSDischargeLock-MSEntryLock-MSScaleType-MSCommunicationType-isMeteringLamp-MSType"
        /// </summary>
        public static string ManualScaleConfig { get; set; }
        public static bool MSBucket { get; set; }
        public static int MSBucketNum { get; set; }
        public static bool MSDischargeLock { get; set; }
        public static bool MSEntryLock { get; set; }
        public static int MSScaleType { get; set; }
        public static int MSCommunicationType { get; set; }
        public static bool isMeteringLamp { get; set; }
        public static bool MSType { get; set; }
        /// <summary>
        /// 打印二维码标签的工厂代码 (大写)
        /// </summary>
        public static string FactoryCode2DBarcode { get; set; }
        #endregion

        #region 运行状态
        public static bool DatabaseConnectionOK { get; set; }
        public static string UserName { get; set; }
        public static int UserLevel { get; set; }
        /// <summary>
        /// 多语言词库 (首次使用时由 filePathWordBank 读入)
        /// </summary>
        public static DataTable dtMultiLanguageWordBank;
        public static string filePathWordBank = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MultiLanguageXML", "MultiLanguageWordBank.xml");
        #endregion

        /// <summary>
        /// 日志保留月数
        /// </summary>
        private const int LogKeepMonths = 3;

        /// <summary>
        /// 清理文件: 删除日志目录下 LogKeepMonths 个月前的日志文件及空目录
        /// </summary>
        public void ClearLogs()
        {
            try
            {
                if (!Directory.Exists(Log.LogPath)) return;
                DateTime minDate = DateTime.Now.AddMonths(-LogKeepMonths);
                foreach (string file in Directory.GetFiles(Log.LogPath, "*.log", SearchOption.AllDirectories))
                {
                    if (File.GetLastWriteTime(file) < minDate) File.Delete(file);
                }
                string[] dirs = Directory.GetDirectories(Log.LogPath, "*", SearchOption.AllDirectories);
                // Deepest first, so a month folder emptied above also frees its type folder.
                Array.Reverse(dirs);
                foreach (string dir in dirs)
                {
                    if (Directory.GetFileSystemEntries(dir).Length == 0) Directory.Delete(dir);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FILE);
            }
        }

        /// <summary>
        /// 是否为数字 (可带负号及小数), 如 "12", "-0.5"
        /// </summary>
        public bool isFloat(string str)
        {
            return str != null && Regex.IsMatch(str, @"^-?[0-9]+(\.[0-9]+)?$");
        }

        /// <summary>
        /// 是否为正整数, 如 "3", "012"; "0" 不是
        /// </summary>
        public bool isPosNum(string str)
        {
            return str != null && Regex.IsMatch(str, @"^[0-9]*[1-9][0-9]*$");
        }

        /// <summary>
        /// 只含字母、数字、中线和下划线且以字母或数字开头
        /// </summary>
        public bool isRegularWords(string str)
        {
            return str != null && Regex.IsMatch(str, @"^[A-Za-z0-9][A-Za-z0-9_-]*$");
        }
    }
}
