using System;
using CustomScale.Business.Common.SystemManage.SystemClass;
using CustomScale.Business.Common.SystemManage.SystemEnum;
using CustomScale.Business.CustomModel;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using OPC.MicroScale.Business.CustomMachine;
using OPC.MicroScale.Business.MicroScale;
using OPC.MicroScale.Business.SystemConfig;
using SystemSetting = CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting;

namespace CustomScale
{
    /// <summary>
    /// 单机/双机画面的秤模版: OPC.MicroScale 的模版 (同一机台 SwitchScale, 即 CustomScale.Business 的 VanScale),
    /// 运行状态用 CustomScale.Business 的 RunningState, 加上画面的 ON_CM / ON_VO / OnShow 入口
    /// </summary>
    public class CustomTemplate : OPC.MicroScale.Business.CustomMachine.CustomTemplate
    {
        /// <summary>系统参数已修改: 线上手工秤重新载入称重参数</summary>
        public event Action MSWeightParamsEvent;

        public CustomTemplate(SwitchScale Scale, object PrintBarcode, object PrintErrorBarcode)
            : base(Scale, PrintBarcode, PrintErrorBarcode)
        {
        }

        /// <summary>
        /// 运行状态: 未连 PLC 为 Initial, 暂停 PAUSE, 手动 ManualScale, 计量中 SCALING, 就绪 WAIT, 其余 IDLE
        /// </summary>
        public new RunningState runningState
        {
            get
            {
                MachineNotify m = Scale.MachineRealTime;
                if (!m.Connected) return RunningState.Initial;
                if (m.Pause) return RunningState.PAUSE;
                if (!m.Auto) return RunningState.ManualScale;
                if (m.Measurement) return RunningState.SCALING;
                if (m.Ready) return RunningState.WAIT;
                return RunningState.IDLE;
            }
        }

        public new RunningState MState { get { return runningState; } }

        public void ON_CM_FormulaWrite(FormulaDetailModel formulaDetail) { ONFormulaWrite(formulaDetail); }
        public void ON_CM_GetMaterialStock(bool value) { GetMaterialStock(value); }
        public void ON_VO_SystemReset() { PCControlReset(); }

        public void OnShowFactoryConfig(string Language) { new frm_FactoryConfig(Scale.SystemSetting).ShowDialog(); }

        public void OnShowSystemConfig(string Language)
        {
            var frm = new frm_SystemConfig(Scale.SystemSetting);
            frm.ModifySystemConfig += () => MSWeightParamsEvent?.Invoke();
            frm.ShowDialog();
        }

        public void DisConnectServer() { OPCSystemSetting.DisConnectServer(); }

        /// <summary>有工单进度权限时显示批次的控制值</summary>
        public void ControlIsShow(bool IsShow)
        {
            for (int i = 1; i <= 36; i++)
                Scale.WoBatchsRealTime[i].ControlLevelShow = IsShow;
        }
    }

    /// <summary>单机, 一台秤一个料桶</summary>
    public class AScaleForABarrels : CustomTemplate
    {
        public AScaleForABarrels(object PrintBarcode, object PrintErrorBarcode, SystemSetting systemSetting)
            : base(new ASFAB(systemSetting), PrintBarcode, PrintErrorBarcode) { }
    }

    /// <summary>单机, 一台秤两个料桶</summary>
    public class AScaleForTwoBarrels : CustomTemplate
    {
        public AScaleForTwoBarrels(object PrintBarcode, object PrintErrorBarcode, SystemSetting systemSetting)
            : base(new ASFABEx(systemSetting), PrintBarcode, PrintErrorBarcode) { }
    }

    /// <summary>双机, 一台秤一个料桶</summary>
    public class DoubleAScaleForABarrels : CustomTemplate
    {
        public DoubleAScaleForABarrels(object PrintBarcode, object PrintErrorBarcode, SystemSetting systemSetting)
            : base(new DSFAB(systemSetting), PrintBarcode, PrintErrorBarcode) { }
    }

    /// <summary>双机, 一台秤两个料桶</summary>
    public class DoubleAScaleForTwoBarrels : CustomTemplate
    {
        public DoubleAScaleForTwoBarrels(object PrintBarcode, object PrintErrorBarcode, SystemSetting systemSetting)
            : base(new DSFAB(systemSetting), PrintBarcode, PrintErrorBarcode) { }
    }
}
