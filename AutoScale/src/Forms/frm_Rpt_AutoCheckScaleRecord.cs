using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 自动校秤记录查询 (菜单 M058): B_Rpt_Reports.GetAutoCheckScaleRecord, 报表 frm_Rpt_RdlcAutoCheckScaleRecord
    /// </summary>
    public class frm_Rpt_AutoCheckScaleRecord : FrmRptQuery
    {
        public frm_Rpt_AutoCheckScaleRecord()
        {
            this.Name = "frm_Rpt_AutoCheckScaleRecord";
            this.Text = "自动校秤记录查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetAutoCheckScaleRecord(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcAutoCheckScaleRecord(dtResult);
        }
    }
}
