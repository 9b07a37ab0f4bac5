using System;
using System.Windows.Forms;
using MODBUS.MicroScale.Business.Common.SystemManage.SystemClass;

namespace MODBUS.MicroScale.Business.SystemConfig
{
    /// <summary>
    /// 系统参数与工厂参数的对话框属于主程序 (frm_SystemConfig, frm_FactoryConfig): 主程序在启动时给出
    /// Show (对话框名, 参数) → 打开它并返回结果; 没有给出时不打开
    /// </summary>
    public static class HostDialog
    {
        public static Func<string, object[], DialogResult> Show;

        internal static DialogResult Open(string Name, params object[] Args)
        {
            return Show == null ? DialogResult.None : Show(Name, Args);
        }
    }

    /// <summary>系统参数设置 ("SystemConfig", 参数: 修改后的回调)</summary>
    public class frm_SystemConfig
    {
        public event Action ModifySystemConfig;

        public DialogResult ShowDialog()
        {
            return HostDialog.Open("SystemConfig", new Action(() => ModifySystemConfig?.Invoke()));
        }
    }

    /// <summary>工厂参数设置 ("FactoryConfig", 参数: 设置, 修改后的回调)</summary>
    public class frm_FactoryConfig
    {
        private readonly SystemSetting systemSetting;
        public event Action ModifyFactoryConfig;

        public frm_FactoryConfig(SystemSetting systemSetting)
        {
            this.systemSetting = systemSetting;
        }

        public DialogResult ShowDialog()
        {
            return HostDialog.Open("FactoryConfig", systemSetting, new Action(() => ModifyFactoryConfig?.Invoke()));
        }
    }
}
