using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;
using AutoScale.Model.ManualPC;

namespace AutoScale.BLL.ManualPC
{
    /// <summary>
    /// 电脑手动秤的工单
    /// </summary>
    public class B_WorkOrder
    {
        /// <summary>
        /// 秤位 (MachineCode, "0" 为不分秤位) 第一张可生产的工单的明细, FormulaDetail 的列: WorkOrderNo, FormulaNo, FormulaName, ProductNo, Batch, CurrentBatch,
        /// OrderState, IsJump, Sort, DenseRank, MaterialNO, MaterialName, BucketNO, SetValue (kg), Tolerance
        /// </summary>
        public DataSet GetWorkOrder(string MachineCode)
        {
            return DbHelperSQL.Query("SELECT w.WorkOrderNo, w.FormulaCode AS FormulaNo, f.FormulaName, w.ProductNo, w.TargetBatchNum AS Batch, w.FinishBatchNum + 1 AS CurrentBatch, " +
                "w.OrderState, w.IsJump, DENSE_RANK() OVER (ORDER BY w.SortID, w.id) AS Sort, DENSE_RANK() OVER (ORDER BY w.id) AS DenseRank, " +
                "wf.MaterialNo AS MaterialNO, wf.MaterialName, wf.ChannelNo AS BucketNO, wf.SetValue, wf.Tolerance " +
                "FROM t_MFG_WorkOrder w JOIN t_MFG_WorkOrderFormula wf ON wf.WorkOrderNo = w.WorkOrderNo AND wf.Authority = 'B' LEFT JOIN t_BAS_Formula f ON f.GUID = w.FormulaGUID " +
                "WHERE w.id = (SELECT TOP 1 id FROM t_MFG_WorkOrder WHERE OrderState IN (1, 2) AND (@MachineCode = 0 OR MachineCode = @MachineCode) ORDER BY OrderState DESC, IsJump DESC, SortID, id) ORDER BY wf.ChannelNo_Sort",
                new SqlParameter("@MachineCode", int.Parse(MachineCode)));
        }

        /// <summary>
        /// 开机: 生产中的工单回到等待
        /// </summary>
        public void UpdateWorkOrderState()
        {
            new BLL.Forms.B_WorkOrder().UpdateWorkOrderState("", 1);
        }

        /// <summary>
        /// 工单状态改为 model.State (2 生产, 3 完成)
        /// </summary>
        public void UpdateWorkOrderState(WorkOrderModel model)
        {
            new BLL.Forms.B_WorkOrder().UpdateWorkOrderState(model.WorkOrderNo, model.State);
        }
    }
}
