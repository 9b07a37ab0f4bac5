using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.BLL;
using AutoScale.Forms.frmTemplates;
using CustomScale.Business.PropertyUI;

namespace AutoScale.Forms
{
    /// <summary>
    /// 自动线的报警 (菜单 M076, 经 HostDialogs 打开, 名称 "UploadAlarm"): 机台报警 (AlarmNotify.ImportantAlarm) 的各项,
    /// 编号标签, 语言代码, 及该代码在所给语言的词库文字 (t_SYS_WordBank; 没有时为代码本身)
    /// </summary>
    public partial class frm_UploadAlarm : FrmTemp1
    {
        readonly AlarmNotify alarm;
        readonly string language;
        B_WordBank bll = new B_WordBank();

        public frm_UploadAlarm(AlarmNotify Alarm, string Language)
        {
            InitializeComponent();
            alarm = Alarm;
            language = Language;
        }

        private void frm_UploadAlarm_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindAlarm();
        }

        private void BindAlarm()
        {
            try
            {
                DataTable dtAlarm = new DataTable();
                foreach (string column in new[] { "No", "AlarmCode", "AlarmMsg" })
                    dtAlarm.Columns.Add(column);
                foreach (AlarmValue value in alarm.ImportantAlarm.Values.ToList())
                    dtAlarm.Rows.Add(value.FixedText, value.LanguageCode, value.LanguageCode == null ? "" : bll.GetLanguageTextByWordCode(value.LanguageCode, language));
                dgvAlarm.DataSource = dtAlarm;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            BindAlarm();
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private Button btnRefresh;
        private DataGridView dgvAlarm;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.btnRefresh = new Button { Name = "btnRefresh", Text = "刷新" };
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            this.pnlTop.Controls.Add(this.btnRefresh);
            this.dgvAlarm = new DataGridView { Name = "dgvAlarm", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvAlarm);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(700, 500);
            this.Name = "frm_UploadAlarm";
            this.Text = "报警";
            this.Load += new EventHandler(this.frm_UploadAlarm_Load);
        }
        #endregion
    }
}
