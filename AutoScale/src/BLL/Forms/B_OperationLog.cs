using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using AutoScale.DAL;
using AutoScale.Model;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 操作记录
    /// </summary>
    public class B_OperationLog
    {
        /// <summary>
        /// 一次操作的各字段变化: 操作人, 画面, 类型, 时间取 Header; 对象取明细的, 没有时取 Header 的 (一个事务)
        /// </summary>
        public void AddOperationLogs(List<OperationLog> Details, OperationLog Header)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (OperationLog d in Details)
            {
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_SYS_OperationLog (Operator, OperatingForm, OperatingType, OperatingObject, Field, OldValve, NewValue, OperatingTime) " +
                    "VALUES (@Operator, @OperatingForm, @OperatingType, @OperatingObject, @Field, @OldValve, @NewValue, @OperatingTime)",
                    new[] { new SqlParameter("@Operator", (object)Header.Operator ?? DBNull.Value), new SqlParameter("@OperatingForm", (object)Header.OperatingForm ?? DBNull.Value),
                        new SqlParameter("@OperatingType", (object)Header.OperatingType ?? DBNull.Value), new SqlParameter("@OperatingObject", (object)d.OperatingObject ?? (object)Header.OperatingObject ?? DBNull.Value),
                        new SqlParameter("@Field", (object)d.Field ?? DBNull.Value), new SqlParameter("@OldValve", (object)d.OldValve ?? DBNull.Value),
                        new SqlParameter("@NewValue", (object)d.NewValue ?? DBNull.Value), new SqlParameter("@OperatingTime", Header.OperatingTime == DateTime.MinValue ? DateTime.Now : Header.OperatingTime) }));
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
        }
    
        /// <summary>
        /// 期间内的操作记录 (报表 OperationLog): OperatingForm, OperatingType, Field, Operator, OperatingTime (文字)
        /// </summary>
        public System.Data.DataTable GetOperationLog(DateTime From, DateTime To)
        {
            System.Data.DataTable dt = DbHelperSQL.Query("SELECT OperatingForm, OperatingType, ISNULL(OperatingObject, '') + ' ' + ISNULL(Field, '') + ': ' + ISNULL(OldValve, '') + ' -> ' + ISNULL(NewValue, '') AS Field, Operator, OperatingTime " +
                "FROM t_SYS_OperationLog WHERE OperatingTime >= @From AND OperatingTime <= @To ORDER BY OperatingTime",
                new SqlParameter("@From", From), new SqlParameter("@To", To)).Tables[0];
            System.Data.DataTable rpt = dt.Clone();
            rpt.Columns["OperatingTime"].DataType = typeof(string);
            foreach (System.Data.DataRow r in dt.Rows)
                rpt.Rows.Add(r["OperatingForm"], r["OperatingType"], r["Field"], r["Operator"], Convert.ToDateTime(r["OperatingTime"]).ToString("yyyy-MM-dd HH:mm:ss"));
            return rpt;
        }

        /// <summary>
        /// 期间内的 MES 接口记录 (接口记录画面): id, InterfaceName, WorkOrderNo, Batch, Barcode, MaterialNo, WeighingValue, LogText, CreateTime
        /// </summary>
        public System.Data.DataTable GetInterfaceLog(DateTime From, DateTime To)
        {
            return DbHelperSQL.Query("SELECT id, InterfaceName, WorkOrderNo, Batch, Barcode, MaterialNo, WeighingValue, LogText, CreateTime FROM t_SYS_InterfaceLog WHERE CreateTime >= @From AND CreateTime <= @To ORDER BY CreateTime DESC, id DESC",
                new SqlParameter("@From", From), new SqlParameter("@To", To)).Tables[0];
        }
    }
}
