using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 操作日志查询 (菜单 M072): 期间内的操作记录, 报表按钮以 frm_Rpt_RdlcOperationLog 显示
    /// </summary>
    public partial class frm_Rpt_OperationLog : FrmTemp1
    {
        DataTable dtLog = new DataTable();

        public frm_Rpt_OperationLog()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_Rpt_OperationLog_Load(object sender, EventArgs e)
        {
            fromInitialize();
            dtpFrom.Value = DateTime.Today;
            dtpTo.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            DoQuery();
        }

        private bool DoQuery()
        {
            try
            {
                if (dtpFrom.Value > dtpTo.Value)
                {
                    MessageBox.Show("开始时间不能晚于结束时间");
                    return false;
                }
                dtLog = new B_OperationLog().GetOperationLog(dtpFrom.Value, dtpTo.Value);
                dgvLog.DataSource = dtLog;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            if (!DoQuery()) return;
            ReportsForms.frm_Rpt_RdlcOperationLog frm = new ReportsForms.frm_Rpt_RdlcOperationLog(dtLog, dtLang);
            frm.ShowDialog();
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private DateTimePicker dtpFrom, dtpTo;
        private Button btnQuery, btnReport;
        private DataGridView dgvLog;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 160 };
            this.dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 160 };
            this.btnQuery = new Button { Name = "btnQuery", Text = "查询" };
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            this.btnReport = new Button { Name = "btnReport", Text = "报表" };
            this.btnReport.Click += new EventHandler(this.btnReport_Click);
            this.pnlTop.Controls.AddRange(new Control[] { new Label { Name = "lblFrom", Text = "时间", AutoSize = true }, this.dtpFrom,
                new Label { Name = "lblTo", Text = "至", AutoSize = true }, this.dtpTo, this.btnQuery, this.btnReport });
            this.dgvLog = new DataGridView { Name = "dgvLog", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvLog);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Name = "frm_Rpt_OperationLog";
            this.Text = "操作日志查询";
            this.Load += new EventHandler(this.frm_Rpt_OperationLog_Load);
        }
        #endregion
    }
}
