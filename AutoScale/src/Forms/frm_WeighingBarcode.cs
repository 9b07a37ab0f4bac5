using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 称量条码查询 (菜单 M014): B_Rpt_Reports.GetWeighingBarcode, 报表 frm_Rpt_RdlcWeighingBarcodeExport
    /// </summary>
    public class frm_WeighingBarcode : FrmRptQuery
    {
        public frm_WeighingBarcode()
        {
            this.Name = "frm_WeighingBarcode";
            this.Text = "称量条码查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetWeighingBarcode(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcWeighingBarcodeExport(dtResult, dtLang);
        }
    }
}
