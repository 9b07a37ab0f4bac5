using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;

namespace AutoScale.Forms.frmTemplates
{
    /// <summary>
    /// 报表查询画面的模板 (菜单 M013-M020, M040, M047, M054, M058): 期间 (默认今天) 及工单号 (可空), 查询结果显示在表格,
    /// 报表按钮以查询结果开启该报表的 ReportsForms 画面. 各画面只给 Query 及 Report
    /// </summary>
    public class FrmRptQuery : FrmTemp1
    {
        protected B_Rpt_Reports bllRpt = new B_Rpt_Reports();
        protected DataTable dtResult = new DataTable();

        public FrmRptQuery()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 期间内 (及工单) 的数据
        /// </summary>
        protected virtual DataTable Query(DateTime From, DateTime To, string WorkOrderNo)
        {
            return new DataTable();
        }

        /// <summary>
        /// 显示 dtResult 的报表画面; 没有报表时为 null
        /// </summary>
        protected virtual Form Report()
        {
            return null;
        }

        /// <summary>
        /// 有报表画面 (显示报表按钮)
        /// </summary>
        protected virtual bool HasReport
        {
            get { return true; }
        }

        private void FrmRptQuery_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
            fromInitialize();
            dtpFrom.Value = DateTime.Today;
            dtpTo.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
            btnReport.Visible = HasReport;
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
                dtResult = Query(dtpFrom.Value, dtpTo.Value, txtWorkOrderNo.Text.Trim());
                dgvResult.DataSource = dtResult;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            DoQuery();
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            if (!DoQuery()) return;
            try
            {
                Form frm = Report();
                if (frm != null) frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        protected FlowLayoutPanel pnlTop;
        protected DateTimePicker dtpFrom, dtpTo;
        protected TextBox txtWorkOrderNo;
        protected Button btnQuery, btnReport;
        protected DataGridView dgvResult;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 160 };
            this.dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 160 };
            this.txtWorkOrderNo = new TextBox { Name = "txtWorkOrderNo", Width = 120 };
            this.btnQuery = new Button { Name = "btnQuery", Text = "查询" };
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            this.btnReport = new Button { Name = "btnReport", Text = "报表" };
            this.btnReport.Click += new EventHandler(this.btnReport_Click);
            this.pnlTop.Controls.AddRange(new Control[] { new Label { Name = "lblFrom", Text = "时间", AutoSize = true }, this.dtpFrom,
                new Label { Name = "lblTo", Text = "至", AutoSize = true }, this.dtpTo,
                new Label { Name = "lblWorkOrderNo", Text = "工单编号", AutoSize = true }, this.txtWorkOrderNo, this.btnQuery, this.btnReport });
            this.dgvResult = new DataGridView { Name = "dgvResult", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvResult);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Load += new EventHandler(this.FrmRptQuery_Load);
        }
        #endregion
    }
}
