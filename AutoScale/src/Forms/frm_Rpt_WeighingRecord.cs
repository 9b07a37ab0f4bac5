using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 称量记录查询 (菜单 M013): 每工单每批一行, 各原料的称量值各一栏及合计 (frm_Rpt_RdlcWeighingRecordExport 的格式:
    /// WorkOrderNo, FormulaCode, Batch, WeighTime, EPN, 各原料, Total; 原料栏的清单另给)
    /// </summary>
    public class frm_Rpt_WeighingRecord : FrmRptQuery
    {
        public frm_Rpt_WeighingRecord()
        {
            this.Name = "frm_Rpt_WeighingRecord";
            this.Text = "称量记录查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            DataTable flat = bllRpt.GetWeighingRecord(From, To, WorkOrderNo);
            DataTable dt = new DataTable("WeighingRecord");
            foreach (string c in new[] { "WorkOrderNo", "FormulaCode", "Batch", "WeighTime", "EPN" })
                dt.Columns.Add(c, c == "WeighTime" ? typeof(string) : typeof(string));
            string[] materials = flat.AsEnumerable().Select(r => Convert.ToString(r["MaterialNo"])).Where(m => m != "").Distinct().OrderBy(m => m).ToArray();
            foreach (string m in materials)
                dt.Columns.Add(m, typeof(decimal));
            dt.Columns.Add("Total", typeof(decimal));
            foreach (var g in flat.AsEnumerable().GroupBy(r => new { wo = Convert.ToString(r["WorkOrderNo"]), batch = Convert.ToInt32(r["Batch"]) }))
            {
                DataRow row = dt.NewRow();
                row["WorkOrderNo"] = g.Key.wo;
                row["FormulaCode"] = g.First()["FormulaCode"];
                row["Batch"] = g.Key.batch;
                row["WeighTime"] = g.Max(r => r["WeighTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(r["WeighTime"])).ToString("yyyy-MM-dd HH:mm:ss");
                row["EPN"] = "";
                decimal total = 0;
                foreach (var r in g.Where(r => Convert.ToString(r["MaterialNo"]) != ""))
                {
                    decimal v = Convert.ToDecimal(r["WeighingValue"]);
                    row[Convert.ToString(r["MaterialNo"])] = (row[Convert.ToString(r["MaterialNo"])] == DBNull.Value ? 0 : (decimal)row[Convert.ToString(r["MaterialNo"])]) + v;
                    total += v;
                }
                row["Total"] = total;
                dt.Rows.Add(row);
            }
            return dt;
        }

        protected override Form Report()
        {
            DataTable dtColumn = new DataTable();
            dtColumn.Columns.Add("MaterialNo");
            foreach (DataColumn c in dtResult.Columns)
                if (c.Ordinal >= 5 && c.ColumnName != "Total") dtColumn.Rows.Add(c.ColumnName);
            return new ReportsForms.frm_Rpt_RdlcWeighingRecordExport(dtResult.Copy(), dtLang, dtColumn);
        }
    }
}
