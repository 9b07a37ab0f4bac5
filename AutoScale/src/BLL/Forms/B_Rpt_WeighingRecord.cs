using System;
using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 称重报表
    /// </summary>
    public class B_Rpt_WeighingRecord
    {
        /// <summary>
        /// 完成条码 (补印): WorkOrderNo, Batch, FormulaNo, FormulaName, BatchWeight, WeighingTime, Barcode, ProductNo;
        /// 工单号, 配方代码为空及时间为 null 时不作条件
        /// </summary>
        public DataTable GetPrintBarcode(string WorkOrderNo, DateTime? From, DateTime? To, string FormulaCode)
        {
            return DbHelperSQL.Query("SELECT c.WorkOrderNo, c.Batch, w.FormulaCode AS FormulaNo, f.FormulaName, c.BatchWeight, c.CreateTime AS WeighingTime, c.Barcode, c.ProductNo " +
                "FROM t_MFG_WorkOrderCompletionBarcode c JOIN t_MFG_WorkOrder w ON w.WorkOrderNo = c.WorkOrderNo LEFT JOIN t_BAS_Formula f ON f.GUID = w.FormulaGUID " +
                "WHERE (@WorkOrderNo = '' OR c.WorkOrderNo = @WorkOrderNo) AND (@FormulaCode = '' OR w.FormulaCode = @FormulaCode) " +
                "AND (@From IS NULL OR c.CreateTime >= @From) AND (@To IS NULL OR c.CreateTime <= @To) ORDER BY c.CreateTime, c.id",
                new SqlParameter("@WorkOrderNo", WorkOrderNo ?? ""), new SqlParameter("@FormulaCode", FormulaCode ?? ""),
                new SqlParameter("@From", SqlDbType.DateTime) { Value = (object)From ?? DBNull.Value }, new SqlParameter("@To", SqlDbType.DateTime) { Value = (object)To ?? DBNull.Value }).Tables[0];
        }
    }
}
