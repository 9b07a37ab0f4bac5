using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 报警记录查询 (菜单 M015): B_Rpt_Reports.GetErrorLog, 报表 frm_Rpt_RdlcErrorLogExport
    /// </summary>
    public class frm_Rpt_ErrorLog : FrmRptQuery
    {
        public frm_Rpt_ErrorLog()
        {
            this.Name = "frm_Rpt_ErrorLog";
            this.Text = "报警记录查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetErrorLog(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcErrorLogExport(dtResult, dtLang);
        }
    }
}
