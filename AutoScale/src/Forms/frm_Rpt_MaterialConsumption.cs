using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 原料耗用查询 (菜单 M019): B_Rpt_Reports.GetMaterialConsumption, 报表 frm_Rpt_RdlcMaterialConsumptionExport
    /// </summary>
    public class frm_Rpt_MaterialConsumption : FrmRptQuery
    {
        public frm_Rpt_MaterialConsumption()
        {
            this.Name = "frm_Rpt_MaterialConsumption";
            this.Text = "原料耗用查询";
        }

        protected override DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return bllRpt.GetMaterialConsumption(From, To, WorkOrderNo);
        }

        protected override Form Report()
        {
            return new ReportsForms.frm_Rpt_RdlcMaterialConsumptionExport(dtResult.Copy(), dtLang);
        }
    }
}
