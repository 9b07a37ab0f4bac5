using System.Data;
using AutoScale.DAL;

namespace AutoScale.BLL.Forms.Manual
{
    /// <summary>
    /// 离线电脑手动秤的工单进度
    /// </summary>
    public class B_ManualScalePC
    {
        /// <summary>
        /// 未完成的工单: WorkOrderNo, FormulaNo, FormulaName, Batch, OrderState; 生产中的在前, 其余按队列顺序
        /// </summary>
        public DataTable GetWOSchedule()
        {
            return DbHelperSQL.Query("SELECT w.WorkOrderNo, w.FormulaCode AS FormulaNo, f.FormulaName, w.TargetBatchNum AS Batch, w.OrderState FROM t_MFG_WorkOrder w " +
                "LEFT JOIN t_BAS_Formula f ON f.GUID = w.FormulaGUID WHERE w.OrderState IN (1, 2) ORDER BY w.OrderState DESC, w.SortID, w.id").Tables[0];
        }
    }
}
