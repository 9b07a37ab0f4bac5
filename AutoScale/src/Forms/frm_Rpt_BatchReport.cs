using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;
using AutoScale.Model;

namespace AutoScale.Forms
{
    /// <summary>
    /// 批次报表 (菜单 M040): 期间内 (及工单) 各批的称量, 报警及原料追溯. 报表: 给了工单时 frm_Rpt_RdlcReportBatchExport
    /// (称量, 报警, 追溯及工单配方四页), 否则 frm_Rpt_RdlcBatchs (期间内各工单各批)
    /// </summary>
    public class frm_Rpt_BatchReport : FrmRptQuery
    {
        public frm_Rpt_BatchReport()
        {
            this.Name = "frm_Rpt_BatchReport";
            this.Text = "批次报表";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetBatchWeighing(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            DateTime from = dtpFrom.Value, to = dtpTo.Value;
            string wo = txtWorkOrderNo.Text.Trim();
            if (wo != "")
                return new ReportsForms.frm_Rpt_RdlcReportBatchExport(dtResult, bllRpt.GetBatchAlarm(from, to, wo), bllRpt.GetBatchTrace(from, to, wo),
                    new BLL.Forms.B_WorkOrder().GetWorkOrderFormula(wo, null), dtLang, new List<string> { "tpWeighing", "tpAlarm", "tpTrace", "tpFormula" });
            return new ReportsForms.frm_Rpt_RdlcBatchs(dtResult, bllRpt.GetBatchAlarm(from, to, wo), bllRpt.GetBatchTrace(from, to, wo), new RdlcParametersWOModel(), dtLang);
        }
    }
}
