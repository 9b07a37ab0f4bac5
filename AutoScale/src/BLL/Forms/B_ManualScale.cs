using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 手动秤 (每个料桶一台秤, MachineCode 为料桶位置) 的料桶与工单进度
    /// </summary>
    public class B_ManualScale
    {
        /// <summary>
        /// 全部料桶: BucketNo (桶号数字), PartNo, BucketGroup, MachineID, MachineCode
        /// </summary>
        public DataTable GetBucketsInfo()
        {
            DataTable dt = DbHelperSQL.Query("SELECT BucketNo, PartNo, BucketGroup, MachineID, MachineCode FROM t_BAS_Bucket ORDER BY MachineID, BucketNo").Tables[0];
            foreach (DataRow row in dt.Rows)
                row["BucketNo"] = B_MainForm.BucketNumber(row["BucketNo"].ToString()).ToString();
            return dt;
        }

        /// <summary>
        /// 各料桶位置未完成的工单: WorkOrderNo, BatchNum, OrderState, MachineID (料桶位置 MachineCode); 生产中的在前, 其余按队列顺序
        /// </summary>
        public DataTable GetWOSchedule()
        {
            return DbHelperSQL.Query("SELECT WorkOrderNo, TargetBatchNum AS BatchNum, OrderState, MachineCode AS MachineID FROM t_MFG_WorkOrder WHERE OrderState IN (1, 2) ORDER BY MachineCode, OrderState DESC, SortID, id").Tables[0];
        }

        /// <summary>
        /// 一个料桶位置未完成的工单: WorkOrderNo, BatchNum, OrderState; 生产中的在前, 其余按队列顺序
        /// </summary>
        public DataSet GetWorkOrderSchedule(string MachineCode)
        {
            return DbHelperSQL.Query("SELECT WorkOrderNo, TargetBatchNum AS BatchNum, OrderState FROM t_MFG_WorkOrder WHERE OrderState IN (1, 2) AND MachineCode = @MachineCode ORDER BY OrderState DESC, SortID, id",
                new SqlParameter("@MachineCode", int.Parse(MachineCode)));
        }
    }
}
