using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;
using AutoScale.Model;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 改工单一个料桶 (ChannelNo_Sort) 的称量参数
    /// </summary>
    public class B_ModifyParameter
    {
        /// <summary>
        /// WorkOrderNo, ChannelNo, MaterialWeight, Speed2, Speed3, Inching, DropDiff, Tolerance
        /// </summary>
        public DataTable GetWorkOrderParameters(string WorkOrderNo, int ChannelNo)
        {
            return DbHelperSQL.Query("SELECT WorkOrderNo, ChannelNo, MaterialWeight, Speed2, Speed3, Inching, DropDiff, Tolerance FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = @WorkOrderNo AND ChannelNo_Sort = @ChannelNo AND Authority = 'B'",
                new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@ChannelNo", ChannelNo)).Tables[0];
        }

        public void UpdateParameters(string WorkOrderNo, int ChannelNo, FormulaEntryParamModel model)
        {
            DbHelperSQL.ExecuteSql("UPDATE t_MFG_WorkOrderFormula SET Speed2 = @Speed2, Speed3 = @Speed3, Inching = @Inching, DropDiff = @DropDiff, Tolerance = @Tolerance WHERE WorkOrderNo = @WorkOrderNo AND ChannelNo_Sort = @ChannelNo AND Authority = 'B'",
                new SqlParameter("@Speed2", model.Speed2), new SqlParameter("@Speed3", model.Speed3), new SqlParameter("@Inching", model.Inching), new SqlParameter("@DropDiff", model.DropDiff),
                new SqlParameter("@Tolerance", model.Tolerance), new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@ChannelNo", ChannelNo));
        }
    }
}
