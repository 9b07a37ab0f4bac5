using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 空桶校秤记录查询 (菜单 M054): B_Rpt_Reports.GetEmptyBucketCheckScaleRecord, 报表 frm_Rpt_RdlcEmptyBucketCheckScaleRecord
    /// </summary>
    public class frm_Rpt_EmptyBucketCheckScaleRecord : FrmRptQuery
    {
        public frm_Rpt_EmptyBucketCheckScaleRecord()
        {
            this.Name = "frm_Rpt_EmptyBucketCheckScaleRecord";
            this.Text = "空桶校秤记录查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetEmptyBucketCheckScaleRecord(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcEmptyBucketCheckScaleRecord(dtResult);
        }
    }
}
