using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AutoScale.Model.ManualPC
{
    /// <summary>
    /// 手动称量的当前工单: 工单行 (B_WorkOrder.GetWorkOrder 的列), 原料明细及称量状态
    /// </summary>
    public class WorkOrderModel
    {
        public string WorkOrderNo { get; set; }
        public string FormulaNo { get; set; }
        public string FormulaName { get; set; }
        public string ProductNo { get; set; }
        public string ProductName { get; set; }
        public string Barcode { get; set; }
        public string ChannelNo { get; set; }
        public string MaterialNo { get; set; }
        public int Batch { get; set; }
        public int CurrentBatch { get; set; }
        public int TargetBatchNum { get; set; }
        /// <summary>写入的工单状态: 2 生产, 3 完成</summary>
        public int State { get; set; }
        public decimal WeighingValue { get; set; }
        public bool IsManualFormula { get; set; }
        public short OrderState { get; set; }
        public bool IsJump { get; set; }
        public long Sort { get; set; }
        public long DenseRank { get; set; }
        public StateModel CurrentState { get; set; } = new StateModel();
        /// <summary>手工称量的原料</summary>
        public ObservableCollection<FormulaDetail> listFormulaDetails { get; set; } = new ObservableCollection<FormulaDetail>();
        /// <summary>机台自动称量的原料</summary>
        public List<FormulaDetail> AutolistFormulaDetails { get; set; } = new List<FormulaDetail>();

        /// <summary>
        /// 新一批开始: 各原料回到等待称量, 称重值清零, 批次取工单当前批次
        /// </summary>
        public void FormulaDetailInLoad()
        {
            if (listFormulaDetails == null) return;
            foreach (FormulaDetail fd in listFormulaDetails)
            {
                fd.MaterialMeteringState = MaterialMeteringStateEnum.Wait;
                fd.WeighingValue = 0;
                fd.ActualValue = 0;
                fd.CurrentBatch = CurrentBatch;
            }
        }
    }
}
