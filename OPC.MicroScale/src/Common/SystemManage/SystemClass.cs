using System;
using DeviceServiceEx;
using DeviceServiceEx.Device;
using CustomScale.Business.Common.SystemManage.SystemClass;

namespace OPC.MicroScale.Business.Common.SystemManage.SystemClass
{
    /// <summary>
    /// 机台的系统设置: CustomScale.Business 的 SystemSetting 加上自动线画面给出的设置
    /// </summary>
    public class SystemSetting : global::CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting
    {
        /// <summary>标签打印的工站名 (全程序共用)</summary>
        public static string PrintStationName { get; set; }
        public int MachineNum { get; set; }
        public string MachineType { get; set; }
        public string FactoryCode { get; set; }
        public bool MSBucket { get; set; }
        public bool ShowPartName { get; set; }
        public int EmptyScaleNum { get; set; }
        public bool IsUseAB { get; set; }
        public bool MeterOver { get; set; }
        public bool TotalRepeat { get; set; }
        public int CompletedBarcodeExDateAddDays { get; set; }
    }

    /// <summary>
    /// OPC 连接 (DeviceServiceEx) 与各工站的标签打印; 驱动服务端连接见 CustomScale.Business 的 SubsystemSetting
    /// </summary>
    public static class OPCSystemSetting
    {
        public static IOPCServer IOPCServer { get; set; }
        public static DeviceService<Channel<Group<Item>>> IDeviceService { get; set; }
        /// <summary>完成标签 (由主程序按工站给出)</summary>
        public static object printBarcode { get; set; }
        /// <summary>异常标签</summary>
        public static object printErrorBarcode { get; set; }

        /// <summary>
        /// 断开 OPC 与驱动服务端的连接
        /// </summary>
        public static void DisConnectServer()
        {
            (IOPCServer as IDisposable)?.Dispose();
            (SubsystemSetting.ISubServer as IDisposable)?.Dispose();
            IOPCServer = null;
            SubsystemSetting.ISubServer = null;
        }
    }
}
