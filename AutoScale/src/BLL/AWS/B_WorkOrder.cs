using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 手动秤 (每个料桶 MachineCode 1..8 一条工单队列) 的结单与插单
    /// </summary>
    public class B_WorkOrder
    {
        /// <summary>
        /// 强制结束料桶 (MachineCode) 上生产中的工单, 以已完成的批数结束; 0 结束所有料桶的. 结束后通知该料桶的工单批数及列表
        /// </summary>
        public void EndWorkOrderForManualScale(int MachineCode)
        {
            DataTable dt = DbHelperSQL.Query("SELECT WorkOrderNo, FinishBatchNum, MachineCode FROM t_MFG_WorkOrder WHERE OrderState = 2 AND (@MachineCode = 0 OR MachineCode = @MachineCode)",
                new SqlParameter("@MachineCode", MachineCode)).Tables[0];
            DbHelperSQL.ExecuteSql("UPDATE t_MFG_WorkOrder SET TargetBatchNum = FinishBatchNum, OrderState = 3, EndTime = GETDATE() WHERE OrderState = 2 AND (@MachineCode = 0 OR MachineCode = @MachineCode)",
                new SqlParameter("@MachineCode", MachineCode));
            foreach (DataRow row in dt.Rows)
            {
                int code = (int)row["MachineCode"];
                B_MainForm.OnUpdateWorkOrderBatchSWS(code, row["WorkOrderNo"].ToString(), (int)row["FinishBatchNum"], true);
                B_MainForm.OnRefreshSWSWorkOrder(code);
            }
        }

        /// <summary>
        /// 料桶 (MachineCode) 下一张可插到前面的等待工单: id, SortID (无则无行)
        /// </summary>
        public DataTable GetSwitchWorkOrder(int MachineCode)
        {
            return DbHelperSQL.Query("SELECT TOP 1 id, SortID FROM t_MFG_WorkOrder WHERE OrderState = 1 AND MachineCode = @MachineCode ORDER BY IsJump DESC, SortID, id",
                new SqlParameter("@MachineCode", MachineCode)).Tables[0];
        }

        /// <summary>
        /// 插单: 工单 id 与当前工单 WorkOrderNo 交换队列位置 (SortID) 并标记为插单; 当前工单回到等待 (当前工单不存在时不变)
        /// </summary>
        public void SwitchWorkOrder(string WorkOrderNo, int id, int SortID)
        {
            object current = DbHelperSQL.GetSingle("SELECT SortID FROM t_MFG_WorkOrder WHERE WorkOrderNo = @WorkOrderNo", new SqlParameter("@WorkOrderNo", WorkOrderNo));
            if (current == null) return;
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_MFG_WorkOrder SET SortID = @CurrentSortID, IsJump = 1 WHERE id = @id",
                new[] { new SqlParameter("@CurrentSortID", current), new SqlParameter("@id", id) }));
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_MFG_WorkOrder SET SortID = @SortID, IsJump = 0, OrderState = 1 WHERE WorkOrderNo = @WorkOrderNo",
                new[] { new SqlParameter("@SortID", SortID), new SqlParameter("@WorkOrderNo", WorkOrderNo) }));
            DbHelperSQL.ExecuteSqlTran(cmds);
        }
    }
}
