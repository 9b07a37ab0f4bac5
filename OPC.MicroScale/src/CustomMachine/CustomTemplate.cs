using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Forms;
using Common;
using CustomScale.Business.PropertyUI;
using OPC.MicroScale.Business.Common.SystemManage;
using OPC.MicroScale.Business.MicroScale;
using OPC.MicroScale.Business.SystemConfig;
using BaseSetting = CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting;
using BaseFormula = CustomScale.Business.CustomModel.FormulaDetailModel;
using UserControl = System.Windows.Controls.UserControl;

namespace OPC.MicroScale.Business.CustomMachine
{
    /// <summary>
    /// 机台画面里的秤模版 (WPF UserControl): 画面绑定它的状态, 它转给机台 (SwitchScale 的一种) 做事.
    /// 写配方前问 LicenseEvent (授权), 不通过不写
    /// </summary>
    public class CustomTemplate : UserControl
    {
        public delegate void MaterialStockChangeEventArgs(object obj);
        public delegate void WorkOrderStateChangeEventArgs(object obj);
        public delegate void ButtonActionEventArgs(object obj);
        public delegate void WorkOrderBatchChangeEventArgs(string WorkOrderNo, int Batch);
        public delegate bool CustomActionEventArgs(object obj);
        public delegate void SystemResetEventArgs(object obj);
        public delegate void MSWorkOrderBatchChangeEventArgs();
        public delegate void MSResetEventArgs(object obj);

        /// <summary>料桶库存已修改</summary>
        public event MaterialStockChangeEventArgs MaterialStockChange;
        /// <summary>工单有变化, 画面刷新排产</summary>
        public event WorkOrderStateChangeEventArgs WorkOrderStateChange;
        /// <summary>PLC 要配方: 请画面选择</summary>
        public event ButtonActionEventArgs FormualToChoose;
        public event WorkOrderBatchChangeEventArgs WorkOrderBatchChange;
        /// <summary>授权检查</summary>
        public event CustomActionEventArgs LicenseEvent;
        /// <summary>PC 复位已送出</summary>
        public event SystemResetEventArgs SystemResetEvent;
        /// <summary>线上手工秤: 本批手工称量的工单明细 (主程序的工单模型, 本库看不到其类型), 在开始称量之前</summary>
        public event Action<object> MSGetWorkOrderDetailEvent;
        /// <summary>线上手工秤: 开始称量 (机台的手动计量信号写入 ON 后)</summary>
        public event Action MSStartWeighingEvent;
        /// <summary>线上手工秤: 批次完成, 画面刷新手工秤工单</summary>
        public event MSWorkOrderBatchChangeEventArgs MSWorkOrderBatchChangeEvent;
        /// <summary>线上手工秤: 复位</summary>
        public event MSResetEventArgs MSResetEvent;
        /// <summary>线上手工秤: 打印工单的完成标签</summary>
        public event Action<string> WorkOrderBarcodePrintEvent;

        public SwitchScale Scale { get; }
        public object PrintBarcode { get; }
        public object PrintErrorBarcode { get; }
        public AlarmNotify Alarm { get { return Scale.Alarm; } }
        public WorkOrderNotify CurrentWorkOrder { get { return Scale.CurrentWorkOrder; } }
        public BarcodeNotify BarcodeNotify { get { return Scale.BarcodeNotify; } }
        public MachineNotify MachineParametersNotify { get { return Scale.MachineRealTime; } }
        public TanksNotify bucketRealValueNotify { get { return Scale.TanksRealTime; } }
        public WoBatchsNotify MeasuringRealValue { get { return Scale.WoBatchsRealTime; } }
        /// <summary>自动线与线上手工秤的排产 (工单, 批次)</summary>
        public List<WoBatchNotify> listWorkOrderNotifys { get; } = new List<WoBatchNotify>();
        public List<WoBatchNotify> listMSWorkOrderNotifys { get; } = new List<WoBatchNotify>();
        /// <summary>待打印的完成标签</summary>
        public List<object> listWorkOrderCompletionBarcodeModels { get; } = new List<object>();
        public List<object> listMSWorkOrderCompletionBarcodeModels { get; } = new List<object>();
        /// <summary>线上手工秤待称的批次</summary>
        public Queue<object> QueueMSWorkBatchs { get; } = new Queue<object>();

        public CustomTemplate(SwitchScale Scale, object PrintBarcode, object PrintErrorBarcode)
        {
            this.Scale = Scale;
            this.PrintBarcode = PrintBarcode;
            this.PrintErrorBarcode = PrintErrorBarcode;
            Scale.FormualToChoose += obj => FormualToChoose?.Invoke(obj);
            Scale.WorkOrderBatchChange += (WorkOrderNo, Batch) => WorkOrderBatchChange?.Invoke(WorkOrderNo, Batch);
            Scale.WorkOrderChange += WorkOrderNo => WorkOrderStateChange?.Invoke(WorkOrderNo);
            Scale.ManualMeasuringSignalWriteComplete += (value, signal) => { if (value) MSStartWeighingEvent?.Invoke(); };
        }

        /// <summary>
        /// 运行状态: 未连 PLC, 维修中, 暂停 (锁定), 手动, 计量中, 其余为停止
        /// </summary>
        public SystemEnum.RunningState runningState
        {
            get
            {
                MachineNotify m = Scale.MachineRealTime;
                if (!m.Connected) return SystemEnum.RunningState.NotConnect;
                if (Scale.SystemSetting.RepairState) return SystemEnum.RunningState.Maintainance;
                if (m.Pause) return SystemEnum.RunningState.Locked;
                if (!m.Auto) return SystemEnum.RunningState.ManualOperation;
                if (m.Measurement) return SystemEnum.RunningState.Running;
                return SystemEnum.RunningState.Stop;
            }
        }

        public SystemEnum.RunningState MState { get { return runningState; } }

        /// <summary>画面选定的配方; 授权不通过时不写</summary>
        public void ONFormulaWrite(BaseFormula formulaDetail)
        {
            if (LicenseEvent != null && !LicenseEvent(this)) return;
            Scale.ONS_ManualFormulaWrite(formulaDetail);
        }

        public void GetMaterialBucket() { Scale.GetMaterialTank(); }

        /// <summary>料桶库存; 对话框确定后 MaterialStockChange</summary>
        public void GetMaterialStock(bool value)
        {
            if (HostDialog.Open("MaterialStock", Scale, value) == DialogResult.OK)
                MaterialStockChange?.Invoke(this);
        }

        public void ChangeLanguage(string Language) { Scale.ONL_ChangeLanguage(); }

        /// <summary>PC 复位</summary>
        public void PCControlReset()
        {
            Scale.OnS_SystemRestart();
            SystemResetEvent?.Invoke(this);
            MSResetEvent?.Invoke(this);
        }

        /// <summary>记下操作者的复位操作</summary>
        public void AddOperationLogs()
        {
            Log.GetIns().WriteReadmeLog(new ArrayList { string.Format("{0} PC 复位, 工单 {1} 批次 {2}", Scale.SystemSetting.OperatorID, CurrentWorkOrder.WorkOrderNo, CurrentWorkOrder.CurrentBatch) }, Log.LogType.UIMessage);
        }

        /// <summary>自动 / 手动互换</summary>
        public void AutoManualMode() { Scale.ONS_SystemAM(!Scale.MachineRealTime.Auto); }

        public void UpdateWorkOrderBatch(string WorkOrderNo, int Batch, bool IsEnd) { Scale.UpdateWorkOrderBatch(WorkOrderNo, Batch, IsEnd); }
        public void UpdateWorkOrderParameter(string WorkOrderNo) { Scale.UpdateWorkOrderParameter(WorkOrderNo); }
        public void ManualQueryBarcode(string Barcode) { Scale.ManualQueryBarcode(Barcode); }

        /// <summary>线上手工秤完成一批: 画面刷新手工秤工单, 打印其完成标签</summary>
        public void MSScaleBatchComplete(object WorkOrder)
        {
            MSWorkOrderBatchChangeEvent?.Invoke();
            WorkOrderBarcodePrintEvent?.Invoke(CurrentWorkOrder.WorkOrderNo);
        }

        /// <summary>线上手工秤的完成标签已打印: 记入待上传的完成标签</summary>
        public bool PrintCompleteBarcode(object WorkOrder)
        {
            listMSWorkOrderCompletionBarcodeModels.Add(WorkOrder);
            return true;
        }
    }

    /// <summary>一台秤一个料桶</summary>
    public class AScaleForABarrels : CustomTemplate
    {
        public AScaleForABarrels(object PrintBarcode, object PrintErrorBarcode, BaseSetting systemSetting)
            : base(new ASFAB(systemSetting), PrintBarcode, PrintErrorBarcode) { }
    }

    /// <summary>一台秤两个料桶</summary>
    public class AScaleForTwoBarrels : CustomTemplate
    {
        public AScaleForTwoBarrels(object PrintBarcode, object PrintErrorBarcode, BaseSetting systemSetting)
            : base(new ASFABEx(systemSetting), PrintBarcode, PrintErrorBarcode) { }
    }
}
