using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    /// <summary>
    /// 料桶参数 (菜单 M070): 本机台的料桶 (桶号, 原料, 分组, 秤号 MachineCode, 类型 IOValue), 新增, 修改, 删除后存档; 桶号必填
    /// </summary>
    public partial class frm_BucketParamSetting : FrmTemp1
    {
        B_MaterialAndBucket bll = new B_MaterialAndBucket();
        DataTable dtBucket = new DataTable();

        public frm_BucketParamSetting()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_BucketParamSetting_Load(object sender, EventArgs e)
        {
            fromInitialize();
            BindBucket();
        }

        private void BindBucket()
        {
            try
            {
                dtBucket = bll.GetBucketParams();
                dgvBucket.DataSource = dtBucket;
                if (dgvBucket.Columns.Contains("id")) dgvBucket.Columns["id"].Visible = false;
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
                dgvBucket.EndEdit();
                foreach (DataRow row in dtBucket.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && Convert.ToString(row["BucketNo"]).Trim() == "")
                    {
                        MessageBox.Show("桶号不能为空");
                        return;
                    }
                }
                bll.SaveBucketParams(dtBucket);
                BindBucket();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private Button btnSave;
        private DataGridView dgvBucket;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.btnSave = new Button { Name = "btnSave", Text = "保存" };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.pnlTop.Controls.Add(this.btnSave);
            this.dgvBucket = new DataGridView { Name = "dgvBucket", Dock = DockStyle.Fill, AllowUserToAddRows = true, AllowUserToDeleteRows = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvBucket);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(700, 500);
            this.Name = "frm_BucketParamSetting";
            this.Text = "料桶参数";
            this.Load += new EventHandler(this.frm_BucketParamSetting_Load);
        }
        #endregion
    }
}
