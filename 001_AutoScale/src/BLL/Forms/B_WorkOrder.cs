using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 工单
    /// </summary>
    public class B_WorkOrder
    {
        /// <summary>
        /// 工单的配方代码及目标批数: FormulaCode, TargetBatchNum
        /// </summary>
        public DataTable GetWorkOrderInfoForModbus(string WorkOrderNo)
        {
            return DbHelperSQL.Query("SELECT FormulaCode, TargetBatchNum FROM t_MFG_WorkOrder WHERE WorkOrderNo=@WorkOrderNo",
                new SqlParameter("@WorkOrderNo", WorkOrderNo)).Tables[0];
        }
    }
}
