using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 料桶入库记录查询 (菜单 M018): B_Rpt_Reports.GetBucketStockInRecord, 报表 frm_Rpt_RdlcBucketStockInRecord
    /// </summary>
    public class frm_Rpt_BucketStockInRecord : FrmRptQuery
    {
        public frm_Rpt_BucketStockInRecord()
        {
            this.Name = "frm_Rpt_BucketStockInRecord";
            this.Text = "料桶入库记录查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetBucketStockInRecord(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcBucketStockInRecord(dtResult, dtLang);
        }
    }
}
