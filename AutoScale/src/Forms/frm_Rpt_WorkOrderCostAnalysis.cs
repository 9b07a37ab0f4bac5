using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 工单成本分析 (菜单 M017): B_Rpt_Reports.GetWorkOrderCostAnalysis, 报表 frm_Rpt_RdlcWorkOrderCostAnalysis
    /// </summary>
    public class frm_Rpt_WorkOrderCostAnalysis : FrmRptQuery
    {
        public frm_Rpt_WorkOrderCostAnalysis()
        {
            this.Name = "frm_Rpt_WorkOrderCostAnalysis";
            this.Text = "工单成本分析";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetWorkOrderCostAnalysis(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcWorkOrderCostAnalysis(dtResult.Copy(), dtLang);
        }
    }
}
