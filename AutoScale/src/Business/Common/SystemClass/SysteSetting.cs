/*
 * Exposes station configuration as static properties, loaded once by the static constructor, which
 * runs before the first use of any member. Most values come from appSettings in the application
 * configuration; three INI files next to the executable then supply the print switch, the repair
 * state and the AB mode. Flags read from appSettings become true only for "Y" in any case, and
 * numbers go through int.Parse. Keys read without a null check must exist and parse, because a
 * failure in the static constructor makes the type unusable for the rest of the process.
 */
using Common;
using System;
using System.Configuration;
using System.Linq;

namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// All members are static and shared across the process; their setters allow changes at run
    /// time after loading.
    /// </summary>
    public class SysteSetting
    {
        #region 属性

        /// <summary>
        /// 扫码枪COM口
        /// </summary>
        public static string ScanBarcodeCOM { get; set; }
        /// <summary>
        /// 日志存储路径
        /// </summary>
        public static string LogPath { get; set; }
        /// <summary>
        /// 工单完料文件存储路径
        /// </summary>
        public static string WorkOrderCompletionPath { get; set; }

        #region 拉料机专用
        /// <summary>
        /// 机架号
        /// </summary>
        public static string MachineType { get; set; }
        #endregion

        /// <summary>
        /// 是否防呆
        /// </summary>
        public static bool FoolProofing { get; set; }

        /// <summary>
        /// 是否打印标签
        /// </summary>
        public static bool PrintBarcode { get; set; }

        /// <summary>
        /// 是否打印标签（可运行中修改）
        /// </summary>
        public static bool IsPrint { get; set; }
        /// <summary>
        /// 是否行转
        /// </summary>
        public static bool ContinuousProduction { get; set; }

        /// <summary>
        /// 机器台号
        /// </summary>
        public static int MachineID { get; set; }

        /// <summary>
        /// 针对跳到手动称重 还需要去请求原料重量对比
        /// </summary>
        public static bool MESExist { get; set; }

        /// <summary>
        /// Read as raw text from the BU_Code key, with no conversion.
        /// </summary>
        public static string BU_Code { get; set; }

        /// <summary>
        /// 标签打印到重建工单时 是否是重新获取秤点数据
        /// </summary>
        public static bool CreateBarcode { get; set; }

        /// <summary>
        /// 工厂编码
        /// </summary>
        public static string FactoryCode { get; set; }

        /// <summary>
        /// 空桶校验时缺桶时提示
        /// </summary>
        public static string OnLineManualScaleType { get; set; }

        /// <summary>
        /// 空桶重量校验
        /// </summary>
        public static int BucketLowGaugeValue { get; set; }

        /// <summary>
        /// 工艺路线  1首称 2回称 3加料称1
        /// </summary>
        public static int FunctionType { get; set; }

        /// <summary>
        /// 通讯类型（1 数字量 2 PLC打包 3 字节）
        /// </summary>
        public static int CommType { get; set; }

        /// <summary>
        /// 设备秤数
        /// </summary>
        public static int ScaleNum { get; set; }

        /// <summary>
        /// 设备秤数
        /// </summary>
        public static int Scale2Num { get; set; }

        /// <summary>
        /// 桶数
        /// </summary>
        public static int MachineNum { get; set; }

        /// <summary>
        /// 空桶称重检查方式 （空桶检查和总量校验）
        /// </summary>
        public static string EmptyBucketCheckScaleMode { get; set; }

        /// <summary>
        /// Defaults to 3 when the key is missing; a value that is present must parse as an integer.
        /// </summary>
        public static int CompletedBarcodeExDateAddDays { get; set; }

        /// <summary>
        /// 不验证最后一秤秤量重复性
        /// </summary>
        public static bool LastScaleNoCheck { get; set; }

        /// <summary>
        /// 是否启用平板称
        /// </summary>
        public static bool IsHMIScale { get; set; } = false;

        /// <summary>
        /// 空桶检测秤数
        /// </summary>
        public static int EmptyScaleNum { get; set; }

        /// <summary>
        /// 配方可接受误差是否检查最后一次自动校准结果值
        /// </summary>
        public static bool isAutoCheckScale { get; set; }

        /// <summary>
        /// 配方可接受误差
        /// </summary>
        public static decimal AutoCheckScaleTolerance { get; set; }

        /// <summary>
        /// 展示配方名称还是展示配方编码
        /// </summary>
        public static bool ShowPartName { get; set; }

        /// <summary>
        /// 是否发送MQTT消息
        /// </summary>
        public static bool IsSendMQTT { get; set; }

        /// <summary>
        /// 是否驳回
        /// </summary>
        public static bool TotalRepeat { get; set; } = false;

        /// <summary>
        /// 是否展示总秤
        /// </summary>
        public static bool ShowTotalScale { get; set; } = false;

        /// <summary>
        /// 语言
        /// </summary>
        public static string Language { get; set; }

        /// <summary>
        /// 是否使用AB系统模式
        /// </summary>
        public static bool IsUseAB { get; set; }
        /// <summary>
        /// 是否超差
        /// </summary>
        public static bool MeterOver { get; set; }

        public static event Action<bool> RepairStateChange;

        /// <summary>
        /// Public backing field of RepairState; writing it directly has the same effect as the
        /// setter, which only stores the value.
        /// </summary>
        public static bool _RepairState = false;

        /// <summary>
        /// False unless AbnormalRepairState.ini yields "1" at startup.
        /// </summary>
        public static bool RepairState
        {
            get { return _RepairState; }
            set 
            { 
                _RepairState = value; 
            }
        }
        #endregion

        #region 构造
        /// <summary>
        /// Field initializers such as IsHMIScale = false run before this body; where both exist,
        /// the values assigned here replace them, as with TotalRepeat and ShowTotalScale.
        /// </summary>
        static SysteSetting()
        {
            ScanBarcodeCOM = ConfigurationManager.AppSettings["ScanBarcodeCOM"].ToString();
            LogPath = ConfigurationManager.AppSettings["LogPath"].ToString();
            WorkOrderCompletionPath = ConfigurationManager.AppSettings["WorkOrderCompletionPath"].ToString();
            MachineType = ConfigurationManager.AppSettings["MachineType"].ToString();
            // Case-insensitive: "y" or "Y" gives true, any other text gives false, and a missing
            // key throws.
            FoolProofing = ConfigurationManager.AppSettings["FoolProofing"].ToString().ToUpper() == "Y" ? true : false;
            PrintBarcode = ConfigurationManager.AppSettings["PrintBarcode"].ToString().ToUpper() == "Y" ? true : false;
            ContinuousProduction = ConfigurationManager.AppSettings["ContinuousProduction"].ToString().ToUpper() == "Y" ? true : false;
            MESExist = ConfigurationManager.AppSettings["MESExist"].ToString().ToUpper() == "Y" ? true : false;
            // int.Parse throws for empty or non-numeric text, so this key must hold a whole
            // number.
            MachineID = int.Parse(ConfigurationManager.AppSettings["MachineID"].ToString());
            BucketLowGaugeValue = int.Parse(ConfigurationManager.AppSettings["BucketLowGaugeValue"].ToString());
            BU_Code = ConfigurationManager.AppSettings["BU_Code"].ToString();
            CreateBarcode = ConfigurationManager.AppSettings["CreateBarcode"].ToString().ToUpper() == "Y" ? true : false;
            FactoryCode = ConfigurationManager.AppSettings["FactoryCode"].ToString();
            OnLineManualScaleType = ConfigurationManager.AppSettings["OnLineManualScaleType"].ToString();
            FunctionType = int.Parse(ConfigurationManager.AppSettings["FunctionType"].ToString());
            CommType = int.Parse(ConfigurationManager.AppSettings["CommType"].ToString());
            ScaleNum = int.Parse(ConfigurationManager.AppSettings["ScaleNum"].ToString());
            Scale2Num = int.Parse(ConfigurationManager.AppSettings["Scale2Num"].ToString());
            MachineNum = int.Parse(ConfigurationManager.AppSettings["MachineNum"].ToString());
            EmptyScaleNum = int.Parse(ConfigurationManager.AppSettings["EmptyScaleNum"].ToString());
            EmptyBucketCheckScaleMode = ConfigurationManager.AppSettings["EmptyBucketCheckScaleMode"].ToString();
            // Only this key and Language have defaults; the null check avoids the throw that a
            // missing key raises elsewhere.
            CompletedBarcodeExDateAddDays = ConfigurationManager.AppSettings["CompletedBarcodeExDateAddDays"] == null ? 3 : int.Parse(ConfigurationManager.AppSettings["CompletedBarcodeExDateAddDays"].ToString());
            LastScaleNoCheck = ConfigurationManager.AppSettings["LastScaleNoCheck"].ToString().ToUpper() == "Y" ? true : false;
            IsSendMQTT = ConfigurationManager.AppSettings["SendMQTT"].ToString().ToUpper() == "Y" ? true : false;
            TotalRepeat = ConfigurationManager.AppSettings["TotalRepeat"].ToString().ToUpper() == "Y" ? true : false;
            ShowTotalScale = ConfigurationManager.AppSettings["ShowTotalScale"].ToString().ToUpper() == "Y" ? true : false;
            // Falls back to zh-CN when the key is absent.
            Language = ConfigurationManager.AppSettings["Language"] == null ? "zh-CN" : ConfigurationManager.AppSettings["Language"].ToString();
            MeterOver = ConfigurationManager.AppSettings["MeterOver"].ToString().ToUpper() == "Y" ? true : false;
            // Optional key of the form flag-tolerance: for example, "Y-0.5" gives isAutoCheckScale
            // true and a tolerance of 0.5. When the key is absent, both keep false and 0.
            if(ConfigurationManager.AppSettings["AutoCheckScaleParam"] != null)
            {
                var splitStr = ConfigurationManager.AppSettings["AutoCheckScaleParam"].ToString().Split('-').ToList();
                // Unlike the other flags, this comparison is case-sensitive, so "y" gives false.
                isAutoCheckScale = splitStr[0] == "Y";
                // Needs a part after the dash; without one, indexing splitStr[1] throws.
                AutoCheckScaleTolerance = Convert.ToDecimal(splitStr[1]);
            }
            ShowPartName = ConfigurationManager.AppSettings["ShowPartName"].ToString().ToUpper() == "Y" ? true : false;
            // The INI files are read last, and each reader catches its own errors, so a missing or
            // unreadable file leaves the default false instead of stopping the load.
            GetRepairState();
            GetIsPrint();
            GetABState();
        }
        #endregion

        private static void GetIsPrint()
        {
            try
            {
                string readPath = AppDomain.CurrentDomain.BaseDirectory + "user.ini";
                string IsPrint = INIHelper.Read("Print", "IsPrint", readPath);
                // Only an exact uppercase "Y" turns printing on; TSCBarcodePrint checks this
                // value, which is separate from PrintBarcode and can be changed while running.
                SysteSetting.IsPrint = IsPrint == "Y";
            }
            catch(Exception EX)
            {
                // On failure IsPrint keeps its default false, so labels are not printed.
                Log.GetIns().WriteErrorLog(EX, Log.LogType.SystemLog);
            }
        }
        private static void GetRepairState()
        {
            try
            {
                string state = INIHelper.Read("AR", "B", AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepairState.ini");
                if (!string.IsNullOrWhiteSpace(state))
                {
                    // A blank value leaves RepairState at false, and any non-blank value other
                    // than "1" also sets false.
                    RepairState = state == "1";
                }
            }
            catch (Exception ex)
            {
                // Logged to the error log, while the other two readers use the system log.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ErrorLog);
            }
        }

        private static void GetABState()
        {
            try
            {
                string readPath = AppDomain.CurrentDomain.BaseDirectory + "SwitchSystem.ini";
                string IsUseAB = INIHelper.Read("IsUseAB", "IsUseAB", readPath);
                // Only an exact "Y" enables IsUseAB; any other returned value disables it.
                SysteSetting.IsUseAB = IsUseAB == "Y";
            }
            catch (Exception EX)
            {
                Log.GetIns().WriteErrorLog(EX, Log.LogType.SystemLog);
            }
        }
    }
}
