using System;
using System.Windows.Forms;

namespace OPC.MicroScale.Business.SystemConfig
{
    /// <summary>
    /// 机台画面要打开的对话框属于主程序 (系统参数 frm_SystemConfig, 工厂参数 frm_FactoryConfig, 料仓参数, 上传报警, IO 状态,
    /// 手动画面, 料仓与库存), 批次标签也由主程序打印: 主程序在启动时给出 Show (对话框名, 参数) → 打开它并返回结果; 没有给出时不打开
    /// </summary>
    public static class HostDialog
    {
        public static Func<string, object[], DialogResult> Show;

        internal static DialogResult Open(string Name, params object[] Args)
        {
            return Show == null ? DialogResult.None : Show(Name, Args);
        }
    }

    /// <summary>
    /// 系统参数设置 (主程序的 frm_SystemConfig, 经 HostDialog 打开, 名称 "SystemConfig", 参数: 设置, 修改后的回调)
    /// </summary>
    public class frm_SystemConfig
    {
        private readonly global::CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting systemSetting;
        public event Action ModifySystemConfig;

        public frm_SystemConfig(global::CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting systemSetting)
        {
            this.systemSetting = systemSetting;
        }

        public DialogResult ShowDialog()
        {
            return HostDialog.Open("SystemConfig", systemSetting, new Action(() => ModifySystemConfig?.Invoke()));
        }
    }

    /// <summary>
    /// 工厂参数设置 (主程序的 frm_FactoryConfig, 经 HostDialog 打开, 名称 "FactoryConfig", 参数: 设置, 修改后的回调)
    /// </summary>
    public class frm_FactoryConfig
    {
        private readonly global::CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting systemSetting;
        public event Action ModifyFactoryConfig;

        public frm_FactoryConfig(global::CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting systemSetting)
        {
            this.systemSetting = systemSetting;
        }

        public DialogResult ShowDialog()
        {
            return HostDialog.Open("FactoryConfig", systemSetting, new Action(() => ModifyFactoryConfig?.Invoke()));
        }
    }
}
