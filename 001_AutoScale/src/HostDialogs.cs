using System;
using System.Linq;
using System.Windows.Forms;
using AutoScale.Business.CustomModel;

namespace AutoScale
{
    /// <summary>
    /// What the scale-line libraries (OPC.MicroScale, MODBUS.MicroScale) ask of the program and can't
    /// reference: its dialogs, by name, and the manual weighing parameters. App hands them over at start.
    /// </summary>
    static class HostDialogs
    {
        internal static void Join()
        {
            OPC.MicroScale.Business.SystemConfig.HostDialog.Show = Show;
            MODBUS.MicroScale.Business.SystemConfig.HostDialog.Show = Show;
            MODBUS.MicroScale.Business.Common.SystemClass.WeightingParams.Load = p =>
            {
                ManualWeightingParameter mwp = new ManualWeightingParameter();
                mwp.GetMSWeightParams();
                p.ZeroStableTimes = mwp.ZeroStableTimes;
                p.WeightStableTimes = mwp.WeightStableTimes;
            };
        }

        /// <summary>
        /// Opens the dialog the library names; the Action among its arguments runs after a save.
        /// A name the program has no dialog for opens nothing.
        /// </summary>
        static DialogResult Show(string Name, object[] Args)
        {
            Action saved = Args.OfType<Action>().FirstOrDefault();
            switch (Name)
            {
                case "SystemConfig":
                    Forms.frm_SystemConfig systemConfig = new Forms.frm_SystemConfig();
                    systemConfig.ModifySystemConfig += () => saved?.Invoke();
                    return systemConfig.ShowDialog();
                case "FactoryConfig":
                    Forms.frm_FactoryConfig factoryConfig = new Forms.frm_FactoryConfig();
                    factoryConfig.ModifyFactoryConfig += () => saved?.Invoke();
                    return factoryConfig.ShowDialog();
                case "BucketParamConfig":
                    return new Forms.frm_BucketParamSetting().ShowDialog();
                default:
                    return DialogResult.None;
            }
        }
    }
}
