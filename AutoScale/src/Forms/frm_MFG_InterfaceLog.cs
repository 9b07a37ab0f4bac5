using System;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// MES 接口记录 (菜单 M044): 期间内 t_SYS_InterfaceLog 的记录
    /// </summary>
    public partial class frm_MFG_InterfaceLog : FrmTemp1
    {
        public frm_MFG_InterfaceLog()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_MFG_InterfaceLog_Load(object sender, EventArgs e)
        {
            fromInitialize();
            dtpFrom.Value = DateTime.Today;
            dtpTo.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
            btnQuery_Click(null, null);
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                if (dtpFrom.Value > dtpTo.Value)
                {
                    MessageBox.Show("开始时间不能晚于结束时间");
                    return;
                }
                dgvLog.DataSource = new B_OperationLog().GetInterfaceLog(dtpFrom.Value, dtpTo.Value);
                if (dgvLog.Columns.Contains("id")) dgvLog.Columns["id"].Visible = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private DateTimePicker dtpFrom, dtpTo;
        private Button btnQuery;
        private DataGridView dgvLog;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 160 };
            this.dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 160 };
            this.btnQuery = new Button { Name = "btnQuery", Text = "查询" };
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            this.pnlTop.Controls.AddRange(new Control[] { new Label { Name = "lblFrom", Text = "时间", AutoSize = true }, this.dtpFrom,
                new Label { Name = "lblTo", Text = "至", AutoSize = true }, this.dtpTo, this.btnQuery });
            this.dgvLog = new DataGridView { Name = "dgvLog", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvLog);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Name = "frm_MFG_InterfaceLog";
            this.Text = "MES 接口记录";
            this.Load += new EventHandler(this.frm_MFG_InterfaceLog_Load);
        }
        #endregion
    }
}
