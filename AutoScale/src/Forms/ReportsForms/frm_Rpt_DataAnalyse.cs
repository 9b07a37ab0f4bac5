using System;
using System.Data;
using System.Linq;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms.ReportsForms
{
    /// <summary>
    /// 数据分析 (菜单 M047): 期间内 (及工单) 每天每原料的称量次数, 设定合计, 实际合计, 差异及超差次数; 无报表
    /// </summary>
    public class frm_Rpt_DataAnalyse : FrmRptQuery
    {
        public frm_Rpt_DataAnalyse()
        {
            this.Name = "frm_Rpt_DataAnalyse";
            this.Text = "数据分析";
        }

        protected override bool HasReport
        {
            get { return false; }
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            DataTable flat = bllRpt.GetBatchWeighingForAnalyse(From, To, WorkOrderNo);
            DataTable dt = new DataTable();
            dt.Columns.Add("Day");
            dt.Columns.Add("MaterialNo");
            dt.Columns.Add("Times", typeof(int));
            dt.Columns.Add("SetValue", typeof(decimal));
            dt.Columns.Add("WeighingValue", typeof(decimal));
            dt.Columns.Add("Difference", typeof(decimal));
            dt.Columns.Add("ErrorTimes", typeof(int));
            foreach (var g in flat.AsEnumerable().GroupBy(r => new { day = Convert.ToDateTime(r["WeighTime"]).ToString("yyyy-MM-dd"), m = Convert.ToString(r["MaterialNo"]) }).OrderBy(g => g.Key.day).ThenBy(g => g.Key.m))
            {
                decimal set = g.Sum(r => Convert.ToDecimal(r["SetValue"])), real = g.Sum(r => Convert.ToDecimal(r["WeighingValue"]));
                dt.Rows.Add(g.Key.day, g.Key.m, g.Count(), set, real, real - set, g.Count(r => Convert.ToInt32(r["IsError"]) != 0));
            }
            return dt;
        }
    }
}
