using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Common;
using DeviceServiceEx;
using DeviceServiceEx.Device;
using CustomScale.Business.Common.SystemManage.SystemClass;
using Opc.Ua.Reference.Client;
using BaseSetting = CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting;
using SubDeviceService = DriverServiceEx.Device.DeviceService<DriverServiceEx.Device.Channel<DriverServiceEx.Device.Group<DriverServiceEx.Device.Item>>>;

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
    /// OPC 连接 (DeviceServiceEx) 与各工站的标签打印; 驱动服务端连接 (CustomScale.Business 的 SubsystemSetting) 由 ConnectServer 建立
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
        /// 连接驱动服务端 (已连接时略过), 画面建立机台 (SwitchScale) 时 VanScale 读 SubsystemSetting 之前执行:
        /// ZJ 主机按程序目录的 SubView.xml 启动 1 号设备 (产线的 PLC), 各产线通道读自 XML\SubDeviceService.xml
        /// (DriverServiceEx 设备类型的 XmlSerializer 形式, 点位为 ZJ 主机的 Item). 失败只记日志
        /// </summary>
        /// <returns>systemSetting (供建构式传给 VanScale)</returns>
        public static BaseSetting ConnectServer(BaseSetting systemSetting)
        {
            try
            {
                if (SubsystemSetting.ISubServer == null)
                {
                    using (XmlReader reader = XmlReader.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "SubDeviceService.xml")))
                        SubsystemSetting.IDeviceService = (SubDeviceService)new XmlSerializer(typeof(SubDeviceService), new[] { typeof(Opc.Ua.Reference.Client.Device.Item) }).Deserialize(reader);
                    var server = new Opc.Ua.Reference.Client.Device.Server { DeviceNo = 1 };
                    SubsystemSetting.ISubServer = new ZJSession(new ZJConfig(server), server);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
            return systemSetting;
        }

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
