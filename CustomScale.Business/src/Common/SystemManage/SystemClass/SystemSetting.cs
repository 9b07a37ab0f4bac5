using DriverServiceEx;
using DriverServiceEx.Device;

namespace CustomScale.Business.Common.SystemManage.SystemClass
{
    /// <summary>
    /// 机台的系统设置 (由画面载入时给出)
    /// </summary>
    public class SystemSetting
    {
        public int ScaleNum { get; set; }
        public int Scale2Num { get; set; }
        public int EachScaleBucketNum { get; set; }
        public string BU_Code { get; set; }
        public int BucketLowGaugeValue { get; set; }
        public bool ContinuousProduction { get; set; }
        public bool CreateBarcode { get; set; }
        public bool FoolProofing { get; set; }
        public int MachineID { get; set; }
        public bool MESExist { get; set; }
        public bool PrintBarcode { get; set; }
        public bool IsPrint { get; set; }
        public string ScanBarcodeCOM { get; set; }
        public int CommType { get; set; }
        public bool LastScaleNoCheck { get; set; }
        public bool isAutoCheckScale { get; set; }
        public decimal AutoCheckScaleTolerance { get; set; }
        public int OnLineManualScaleType { get; set; }
        public string Language { get; set; }
        public string OperatorID { get; set; }
        /// <summary>异常维修状态</summary>
        public bool RepairState { get; set; }
    }

    /// <summary>
    /// 子系统: 驱动服务端连接与各产线的点位通道 (VanScale 建立前由主程序给出)
    /// </summary>
    public static class SubsystemSetting
    {
        public static ISubServer ISubServer { get; set; }
        public static DeviceService<Channel<Group<Item>>> IDeviceService { get; set; }
    }
}
