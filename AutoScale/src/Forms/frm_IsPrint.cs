using System;
using System.Windows.Forms;
using AutoScale.Business.Common.SystemClass;
using Common;

namespace AutoScale.Forms
{
    /// <summary>
    /// 标签打印开关 (菜单 M073): user.ini [Print] IsPrint=Y|N (SysteSetting 启动时读取); 存档后以 OnChangePrintSetting 通知主画面
    /// </summary>
    public partial class frm_IsPrint : Form
    {
        /// <summary>
        /// 开关改变后调用 (BaseWindow 的 OnChangePrintSetting)
        /// </summary>
        public Action<bool> OnChangePrintSetting;
        string iniPath = AppDomain.CurrentDomain.BaseDirectory + "user.ini";

        public frm_IsPrint()
        {
            InitializeComponent();
        }

        private void frm_IsPrint_Load(object sender, EventArgs e)
        {
            chkIsPrint.Checked = INIHelper.Read("Print", "IsPrint", iniPath) == "Y";
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                INIHelper.Write("Print", "IsPrint", chkIsPrint.Checked ? "Y" : "N", iniPath);
                SysteSetting.IsPrint = chkIsPrint.Checked;
                if (OnChangePrintSetting != null) OnChangePrintSetting(chkIsPrint.Checked);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private CheckBox chkIsPrint;
        private Button btnSave;

        private void InitializeComponent()
        {
            this.chkIsPrint = new CheckBox { Name = "chkIsPrint", Text = "打印标签", AutoSize = true, Location = new System.Drawing.Point(20, 20) };
            this.btnSave = new Button { Name = "btnSave", Text = "保存", Location = new System.Drawing.Point(20, 60) };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.Controls.Add(this.chkIsPrint);
            this.Controls.Add(this.btnSave);
            this.ClientSize = new System.Drawing.Size(240, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "frm_IsPrint";
            this.Text = "标签打印";
            this.Load += new EventHandler(this.frm_IsPrint_Load);
        }
        #endregion
    }
}
