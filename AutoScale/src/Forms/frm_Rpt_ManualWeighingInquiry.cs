using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 手动称量查询 (菜单 M020): B_Rpt_Reports.GetManualWeighing, 报表 frm_Rpt_RdlcManualWeighingInquiry
    /// </summary>
    public class frm_Rpt_ManualWeighingInquiry : FrmRptQuery
    {
        public frm_Rpt_ManualWeighingInquiry()
        {
            this.Name = "frm_Rpt_ManualWeighingInquiry";
            this.Text = "手动称量查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetManualWeighing(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcManualWeighingInquiry(dtResult, dtLang);
        }
    }
}
