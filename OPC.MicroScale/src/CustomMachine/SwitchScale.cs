using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using CustomScale.Business.Common.SystemManage.SystemClass;
using CustomScale.Business.Common.SystemManage.SystemEnum;
using CustomScale.Business.CustomScale;
using CustomScale.Business.PropertyUI;
using DriverServiceEx.Device;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using OPC.MicroScale.Business.CustomModel;
using OPC.MicroScale.Business.MicroScale;
using OPC.MicroScale.Business.SystemConfig;
using BaseSetting = CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting;
using BaseFormula = CustomScale.Business.CustomModel.FormulaDetailModel;

namespace OPC.MicroScale.Business.CustomMachine
{
    /// <summary>
    /// 自动线的机台: CustomScale.Business 的 VanScale (驱动服务端 SubsystemSetting 上的交握与读写组), 加上画面绑定的
    /// 机台、料桶、工单批次状态. PLC 要配方时以 FormualToChoose 请画面选配方, 画面以 ONS_ManualFormulaWrite 给出后写入;
    /// PLC 上传称量时读出各桶重量, 记入料桶与批次, 批次加一 (打印开着时打印其标签). 建立时先连接驱动服务端 (OPCSystemSetting.ConnectServer);
    /// "Alarm" 分组的报警位设入 Alarm
    /// </summary>
    public class SwitchScale : VanScale
    {
        public delegate void WorkOrderChangeEventArgs(string WorkOrderNo);
        public delegate void ActionEventArgs(object obj);
        public delegate void WorkOrderBatchChangeEventArgs(string WorkOrderNo, int Batch);
        public delegate void AddLogEventArgs(string OperatingForm, string OperatingType, string BucketNo, bool Result);

        /// <summary>工单有变化 (切单、结单), 画面刷新排产</summary>
        public event WorkOrderChangeEventArgs WorkOrderChange;
        /// <summary>PLC 要配方而没有待写的配方: 请画面选择 (参数为当前工单)</summary>
        public event ActionEventArgs FormualToChoose;
        public event WorkOrderBatchChangeEventArgs WorkOrderBatchChange;
        /// <summary>操作记录: 画面, 操作, 桶号, 成功与否</summary>
        public event AddLogEventArgs AddLog;

        public AlarmNotify Alarm { get; } = new AlarmNotify();
        public MachineNotify MachineRealTime { get; } = new MachineNotify();
        public MachineNotify MachineRealTime_02 { get; } = new MachineNotify();
        public TanksNotify TanksRealTime { get; } = new TanksNotify();
        public WoBatchsNotify WoBatchsRealTime { get; } = new WoBatchsNotify();
        public WoBatchNotify TotalWorkBatch { get; } = new WoBatchNotify();
        public BarcodeNotify BarcodeNotify { get; } = new BarcodeNotify();
        public WorkOrderNotify CurrentWorkOrder { get; } = new WorkOrderNotify();
        /// <summary>操作者的权限组 (A / B / null)</summary>
        public string Authority { get; set; }

        protected readonly BaseSetting opcSystemSetting;
        public BaseSetting SystemSetting { get { return opcSystemSetting; } }
        private readonly object formulaLock = new object();
        private BaseFormula pendingFormula;
        private BaseFormula writingFormula;
        private bool formulaRequested;

        public SwitchScale(BaseSetting systemSetting) : base(OPCSystemSetting.ConnectServer(systemSetting))
        {
            opcSystemSetting = systemSetting;
            RealTimeValue += SwitchScale_RealTimeValue;
            ConnectionComplete += Value => MachineRealTime.Connected = Value;
            FormulaReceiveONComplete += SwitchScale_FormulaReceiveONComplete;
            FormulaAutoWriteComplete += SwitchScale_FormulaWriteComplete;
            FormulaRequestComplete += () => FormulaPCHandShake(false);
            DataUpLoadReceiveONComplete += () => BucketWeighingRead();
            DataUpLoadBucketComplete += SwitchScale_DataUpLoadBucketComplete;
            DataUpLoadRequestComplete += () => DataUploadPCHandShake(false);
            SystemRunComplete += () => MachineRealTime.Measurement = true;
            SystemResetComplete += SwitchScale_SystemResetComplete;
            SystemRestartComplete += SwitchScale_SystemResetComplete;
        }

        /// <summary>
        /// "Alarm" 分组的点位 (以 ClientHandle 对应) 设定其 Name 所指的 Alarm 报警源 (BucketAlarm_NO_xx, ScaleAlarm_NO_xx 为 AlarmEnum,
        /// MachineAlarm_NO_xx 为 MachineAlarmEnum) 中其 Type 所指的报警
        /// </summary>
        private void SwitchScale_RealTimeValue(string RealTimeTag, Dictionary<int, bool> dicValue)
        {
            if (RealTimeTag != "Alarm") return;
            Group<Item> group = SubsystemSetting.IDeviceService.ListItems.First(c => c.LineNo == opcSystemSetting.MachineID.ToString()).ListItems.First(g => g.Name == "Alarm");
            foreach (Item item in group.ListItems.Where(i => dicValue.ContainsKey(i.ClientHandle)))
            {
                object source = typeof(AlarmNotify).GetProperty(item.Name ?? "")?.GetValue(Alarm);
                if (source is AlarmBits bits && Enum.TryParse(item.Type, out AlarmEnum alarm))
                    bits[alarm] = dicValue[item.ClientHandle];
                else if (source is MachineAlarm machine && Enum.TryParse(item.Type, out MachineAlarmEnum machineAlarm))
                    machine[machineAlarm] = dicValue[item.ClientHandle];
            }
        }

        #region 配方下载
        private void SwitchScale_FormulaReceiveONComplete()
        {
            BaseFormula formula;
            lock (formulaLock)
            {
                formula = pendingFormula;
                formulaRequested = formula == null;
            }
            if (formula != null)
                WriteFormula(formula);
            else
                FormualToChoose?.Invoke(CurrentWorkOrder);
        }

        /// <summary>
        /// 画面选定的配方: PLC 正等配方时立即写入, 否则在 PLC 下次要配方时写入
        /// </summary>
        public void ONS_ManualFormulaWrite(BaseFormula formulaDetail)
        {
            bool write;
            lock (formulaLock)
            {
                pendingFormula = formulaDetail;
                write = formulaRequested;
                formulaRequested = false;
            }
            if (write)
                WriteFormula(formulaDetail);
        }

        private void WriteFormula(BaseFormula formula)
        {
            writingFormula = formula;
            FormulaWrite(new List<BaseFormula> { formula }, formula.ConduitSerialNo);
        }

        private void SwitchScale_FormulaWriteComplete()
        {
            BaseFormula formula = writingFormula;
            lock (formulaLock)
            {
                if (pendingFormula == formula) pendingFormula = null;
            }
            if (formula != null && formula.ConduitSerialNo >= 1 && formula.ConduitSerialNo <= 48)
            {
                TankNotify tank = TanksRealTime[formula.ConduitSerialNo];
                tank.MaterialNo = formula.MaterialNo;
                tank.WorkOrderNO = formula.WorkOrderNo;
                tank.MeasuringFlag = true;
            }
            AddLog?.Invoke("SwitchScale", "FormulaDownLoad", formula?.BucketNo, true);
            GetFormulaPLCRepuest();
        }

        /// <summary>
        /// 工单的参数已修改: 尚未写入的配方作废, PLC 下次要配方时重新选择
        /// </summary>
        public void UpdateWorkOrderParameter(string WorkOrderNo)
        {
            lock (formulaLock)
            {
                if (pendingFormula != null && (pendingFormula.WorkOrderNo == WorkOrderNo || string.IsNullOrEmpty(pendingFormula.WorkOrderNo)))
                    pendingFormula = null;
            }
        }
        #endregion

        #region 称量上传
        private void SwitchScale_DataUpLoadBucketComplete(Dictionary<int, double> dicValue)
        {
            try
            {
                double total = 0;
                foreach (KeyValuePair<int, double> value in dicValue.Where(v => v.Key >= 1 && v.Key <= 48))
                {
                    TanksRealTime[value.Key].RealValue = value.Value;
                    TanksRealTime[value.Key].MeasuringFlag = false;
                    total += value.Value;
                }
                CurrentWorkOrder.CurrentBatch++;
                WoBatchNotify batch = WoBatchsRealTime[1];
                batch.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                batch.Batch = CurrentWorkOrder.CurrentBatch.ToString();
                batch.ScaleRealValue = total.ToString();
                batch.ActualTotalValue = ((double.TryParse(batch.ActualTotalValue, out double sum) ? sum : 0) + total).ToString();
                AddLog?.Invoke("SwitchScale", "DataUpLoad", string.Join(",", dicValue.Keys), true);
                WorkOrderBatchChange?.Invoke(CurrentWorkOrder.WorkOrderNo, CurrentWorkOrder.CurrentBatch);
                // 批次标签: 条码打印 (PrintBarcode) 与标签打印 (IsPrint, M073) 都开时, 由主程序以画面给出的标签工单 (PrintStationName) 打印
                if (opcSystemSetting.PrintBarcode && opcSystemSetting.IsPrint)
                    HostDialog.Open("PrintBarcode", Common.SystemManage.SystemClass.SystemSetting.PrintStationName, batch.WorkOrderNo, batch.Batch, total);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
            GetDataUploadPLCRepuest();
        }
        #endregion

        #region 工单
        /// <summary>
        /// 工单批次: 设定当前工单与其目标批次数 (另一工单时批次从 0 起); IsEnd 为 false (切单) 时以 WorkOrderChange 请画面刷新排产
        /// </summary>
        public void UpdateWorkOrderBatch(string WorkOrderNo, int Batch, bool IsEnd)
        {
            if (CurrentWorkOrder.WorkOrderNo != WorkOrderNo)
            {
                CurrentWorkOrder.WorkOrderNo = WorkOrderNo;
                CurrentWorkOrder.CurrentBatch = 0;
            }
            CurrentWorkOrder.BatchNum = Batch;
            WorkOrderBatchChange?.Invoke(CurrentWorkOrder.WorkOrderNo, CurrentWorkOrder.CurrentBatch);
            if (!IsEnd)
                WorkOrderChange?.Invoke(WorkOrderNo);
        }

        /// <summary>
        /// 画面手输的条码
        /// </summary>
        public void ManualQueryBarcode(string Barcode)
        {
            BarcodeNotify.Barcode = Barcode;
        }
        #endregion

        #region 运行控制
        /// <summary>
        /// 系统运行; 未连上 PLC 时不运行, 返回 false
        /// </summary>
        public bool ONSystemRun(string Authority = null)
        {
            if (Authority != null) this.Authority = Authority;
            if (!MachineRealTime.Connected) return false;
            SystemRun();
            return true;
        }

        public void ONS_Pause(bool value)
        {
            MachineRealTime.Pause = value;
            Pause(value);
        }

        /// <summary>自动 (true) / 手动 切换</summary>
        public void ONS_SystemAM(bool value)
        {
            MachineRealTime.Auto = value;
            Auto_Manual(value);
        }

        public void OnS_SystemRestart()
        {
            SystemRestart();
        }

        private void SwitchScale_SystemResetComplete()
        {
            MachineRealTime.Ready = false;
            MachineRealTime.Measurement = false;
            MachineRealTime.Pause = false;
            MachineRealTime.ResetComplete = true;
        }

        /// <summary>维修完成: 撤下维修信号</summary>
        public void OnRepairComplete()
        {
            RepairSignal(false);
        }
        #endregion

        #region 画面
        /// <summary>有工单进度权限 (listNo 不空) 时显示批次的控制值</summary>
        public void ControlIsShow(List<string> listNo)
        {
            for (int i = 1; i <= 36; i++)
                WoBatchsRealTime[i].ControlLevelShow = listNo != null && listNo.Count > 0;
        }

        /// <summary>有超量权限时料桶可操作</summary>
        public void SetTankValue(bool iscontrol)
        {
            for (int i = 1; i <= 48; i++)
                TanksRealTime[i].AuthPass = iscontrol;
        }

        /// <summary>语言切换后重组报警文字</summary>
        public void ONL_ChangeLanguage()
        {
            Alarm.AlarmChange();
        }

        public void ONShowManual() { HostDialog.Open("Manual", this); }
        public void ONS_ShowIOState() { HostDialog.Open("IOState", this); }
        public void GetMaterialTank() { HostDialog.Open("MaterialTank", this); }
        public void ONS_GetMaterialStock(bool value) { HostDialog.Open("MaterialStock", this, value); }
        public void ONS_ShowSystemConfig(string Language, List<WordCodeGroupModel> WordCodeGroups) { HostDialog.Open("SystemConfig", opcSystemSetting, null, Language, WordCodeGroups); }
        public void ONS_ShowFactoryConfig(string Language, List<WordCodeGroupModel> WordCodeGroups, string DogDate = null) { HostDialog.Open("FactoryConfig", opcSystemSetting, null, Language, WordCodeGroups, DogDate); }
        public void ONS_ShowBucketParamConfig(string Language, List<WordCodeGroupModel> WordCodeGroups) { HostDialog.Open("BucketParamConfig", opcSystemSetting, null, Language, WordCodeGroups); }
        public void ONS_ShowUploadAlarm(string Language, List<WordCodeGroupModel> WordCodeGroups) { HostDialog.Open("UploadAlarm", opcSystemSetting, null, Language, WordCodeGroups, Alarm); }
        #endregion
    }

    /// <summary>单机, 线上手工秤 (HMI), 整批复检</summary>
    public class HMICheckWeight : SwitchScale { public HMICheckWeight(BaseSetting systemSetting) : base(systemSetting) { } }

    /// <summary>单机, 线上手工秤 (HMI)</summary>
    public class HMI : SwitchScale { public HMI(BaseSetting systemSetting) : base(systemSetting) { } }

    /// <summary>单机, 整批复检</summary>
    public class CheckWeight : SwitchScale { public CheckWeight(BaseSetting systemSetting) : base(systemSetting) { } }

    /// <summary>单机 A 桶</summary>
    public class ASFAB : SwitchScale { public ASFAB(BaseSetting systemSetting) : base(systemSetting) { } }

    /// <summary>单机 A 桶 (扩展)</summary>
    public class ASFABEx : SwitchScale { public ASFABEx(BaseSetting systemSetting) : base(systemSetting) { } }

    /// <summary>双机: 第二台的状态在 MachineRealTime_02</summary>
    public class DSFAB : SwitchScale { public DSFAB(BaseSetting systemSetting) : base(systemSetting) { } }
}
