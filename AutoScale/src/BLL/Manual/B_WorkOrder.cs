using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;

namespace AutoScale.BLL.Manual
{
    /// <summary>
    /// 手动秤 (一个料桶一台秤, 秤位 = 工单的 MachineCode) 的工单
    /// </summary>
    public class B_WorkOrder
    {
        /// <summary>
        /// 秤位 (MachineID 即 MachineCode) 当前的工单 (生产中的, 否则队列最前的等待工单) 的明细, WorkOrderFormula 的列:
        /// WorkOrderNo, ProductNo, MachineID, Batch, StartBatch, CurrentBatch, OrderState, ChannelNoSort, ChannelNo, MaterialNo, MaterialName, SetValue (kg), Tolerance
        /// </summary>
        public DataSet GetWorkOrder(string MachineID)
        {
            return DbHelperSQL.Query("SELECT w.WorkOrderNo, w.ProductNo, w.MachineCode AS MachineID, w.TargetBatchNum AS Batch, w.FinishBatchNum + 1 AS StartBatch, w.FinishBatchNum + 1 AS CurrentBatch, " +
                "CAST(w.OrderState AS int) AS OrderState, wf.ChannelNo_Sort AS ChannelNoSort, wf.ChannelNo, wf.MaterialNo, wf.MaterialName, wf.SetValue, wf.Tolerance " +
                "FROM t_MFG_WorkOrder w JOIN t_MFG_WorkOrderFormula wf ON wf.WorkOrderNo = w.WorkOrderNo AND wf.Authority = 'B' " +
                "WHERE w.id = (SELECT TOP 1 id FROM t_MFG_WorkOrder WHERE OrderState IN (1, 2) AND MachineCode = @MachineCode ORDER BY OrderState DESC, IsJump DESC, SortID, id) ORDER BY wf.ChannelNo_Sort",
                new SqlParameter("@MachineCode", int.Parse(MachineID)));
        }

        /// <summary>
        /// 改工单状态 (1 等待, 2 生产, 3 完成)
        /// </summary>
        public bool UpdateWorkOrderState(string WorkOrderNo, int OrderState)
        {
            return new BLL.Forms.B_WorkOrder().UpdateWorkOrderState(WorkOrderNo, OrderState);
        }
    }
}
