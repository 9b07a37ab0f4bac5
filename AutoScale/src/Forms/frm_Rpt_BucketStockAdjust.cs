using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 料桶库存调整查询 (菜单 M016): B_Rpt_Reports.GetBucketStockAdjust, 报表 frm_Rpt_RdlcBucketStockAdjust
    /// </summary>
    public class frm_Rpt_BucketStockAdjust : FrmRptQuery
    {
        public frm_Rpt_BucketStockAdjust()
        {
            this.Name = "frm_Rpt_BucketStockAdjust";
            this.Text = "料桶库存调整查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetBucketStockAdjust(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcBucketStockAdjust(dtResult, dtLang);
        }
    }
}
