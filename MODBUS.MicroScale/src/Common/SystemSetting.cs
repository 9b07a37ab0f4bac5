using System;
using MODBUS.MicroScale.Business.PropertyUI.DProperty;

namespace MODBUS.MicroScale.Business.Common.SystemManage
{
    public static class SystemEnum
    {
        /// <summary>
        /// 手工秤工位的运行状态
        /// </summary>
        public enum RunningState
        {
            未连接,
            运行,
            暂停
        }
    }
}

namespace MODBUS.MicroScale.Business.Common.SystemManage.SystemClass
{
    /// <summary>
    /// 工位的系统设置: CustomScale.Business 的 SystemSetting 加上手工秤画面给出的设置
    /// </summary>
    public class SystemSetting : global::CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting
    {
        public string FactoryCode { get; set; }
        public int CompletedBarcodeExDateAddDays { get; set; }
        public string MachineType { get; set; }
        public int FunctionType { get; set; }
    }

    /// <summary>
    /// 标签打印; 驱动服务端连接与点位通道见 CustomScale.Business 的 SubsystemSetting
    /// </summary>
    public static class ModbusSystemSetting
    {
        /// <summary>标签打印的工站名 (全程序共用)</summary>
        public static string PrintStationName { get; set; }
        /// <summary>完成标签 (由主程序按工站给出)</summary>
        public static object printBarcode { get; set; }
        /// <summary>异常标签</summary>
        public static object printErrorBarcode { get; set; }
    }

    /// <summary>
    /// 与 PLC (Modbus 秤) 的连线状态, 各工位共用
    /// </summary>
    public static class ModbusConnectionState
    {
        public static PLCConnectionState plcConnectionState { get; } = new PLCConnectionState();
    }
}

namespace MODBUS.MicroScale.Business.Common.SystemClass
{
    /// <summary>
    /// 称重参数 (零点与重量的稳定时间, 秒); 数据在主程序的数据库里: 主程序给出 Load, GetWeightParams 以它重新载入
    /// </summary>
    public class WeightingParams
    {
        public static Action<WeightingParams> Load;
        public decimal ZeroStableTimes { get; set; }
        public decimal WeightStableTimes { get; set; }

        public void GetWeightParams()
        {
            Load?.Invoke(this);
        }
    }

    public static class RealTimeValue
    {
        public static WeightingParams WeightingParams { get; } = new WeightingParams();
    }
}
