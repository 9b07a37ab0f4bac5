using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 班组 (菜单 M051): 词库 (t_SYS_WordBank) 中 WordType 为 Groups 的词条 (当前语言), 新增, 修改, 删除后存档;
    /// 代码及名称必填. frm_Shifts (M052) 同样维护班次 (Shifts)
    /// </summary>
    public partial class frm_Groups : FrmTemp1
    {
        protected string WordType = "Groups";
        B_WordBank bll = new B_WordBank();
        DataTable dtWords = new DataTable();

        public frm_Groups()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_Groups_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindWords();
        }

        private void BindWords()
        {
            try
            {
                dtWords = bll.GetWordList(WordType);
                dgvWords.DataSource = dtWords;
                if (dgvWords.Columns.Contains("id")) dgvWords.Columns["id"].Visible = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                dgvWords.EndEdit();
                foreach (DataRow row in dtWords.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    if (Convert.ToString(row["WordCode"]).Trim() == "" || Convert.ToString(row["WordName"]).Trim() == "")
                    {
                        MessageBox.Show("代码及名称不能为空");
                        return;
                    }
                }
                bll.SaveWordList(WordType, dtWords);
                BindWords();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private Button btnSave;
        private DataGridView dgvWords;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.btnSave = new Button { Name = "btnSave", Text = "保存" };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.pnlTop.Controls.Add(this.btnSave);
            this.dgvWords = new DataGridView { Name = "dgvWords", Dock = DockStyle.Fill, AllowUserToAddRows = true, AllowUserToDeleteRows = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvWords);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Name = "frm_Groups";
            this.Text = "班组";
            this.Load += new EventHandler(this.frm_Groups_Load);
        }
        #endregion
    }
}
