using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DBDataClear;

namespace DataBackupRestore
{
    /// <summary>
    /// 数据备份还原 (menu M045): back up the checked databases to a folder, restore the selected
    /// database from a .BAK file.
    /// </summary>
    public partial class PCDataBackRestore : FrmTemp
    {
        private B_DataBackupRestore bm = new B_DataBackupRestore();
        DataRow[] dr;
        string msg = string.Empty;

        public PCDataBackRestore()
        {
            InitializeComponent();
        }

        public PCDataBackRestore(string language)
        {
            InitializeComponent();
            this.Language = language;
        }

        private void PCDataBackRestore_Load(object sender, EventArgs e)
        {
            try
            {
                txtDBIP.Text = System.Configuration.ConfigurationManager.AppSettings["DBIP"];
                txtBackupPath.Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataBackup");
                dgvDataBaseBind();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtDBIP_Leave(object sender, EventArgs e)
        {
            try
            {
                dgvDataBaseBind();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvDataBaseBind()
        {
            if (string.IsNullOrWhiteSpace(txtDBIP.Text)) return;
            DB.DBIP = txtDBIP.Text.Trim();
            dgvDataBase.AutoGenerateColumns = false;
            dgvDataBase.DataSource = bm.GetSysDataBase();
        }

        private string LangText(string code, string text)
        {
            dr = dtLang.Select("ControlName='" + code + "'");
            return dr.Length > 0 ? dr[0]["ControlText"].ToString() : text;
        }

        private void btnBackup_Click(object sender, EventArgs e)
        {
            try
            {
                ArrayList list = new ArrayList();
                foreach (DataGridViewRow row in dgvDataBase.Rows)
                    if (row.Cells["chkChoose"].Value != null && (bool)row.Cells["chkChoose"].Value)
                        list.Add(row.Cells["DBName"].Value.ToString());
                if (list.Count == 0)
                {
                    MessageBox.Show(LangText("W0897", "请选择待备份数据库"));
                    return;
                }
                string path = txtBackupPath.Text.Trim();
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                if (path[path.Length - 1] != Path.DirectorySeparatorChar) path += Path.DirectorySeparatorChar;
                MessageBox.Show(bm.DBBackup(list, path) ? LangText("M025", "执行成功") : LangText("W0172", "执行失败"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnBrowseBackup_Click(object sender, EventArgs e)
        {
            using (var fbd = new FolderBrowserDialog { SelectedPath = txtBackupPath.Text })
                if (fbd.ShowDialog() == DialogResult.OK) txtBackupPath.Text = fbd.SelectedPath;
        }

        private void btnBrowseRestore_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog { Filter = "BAK|*.BAK;*.bak|*.*|*.*", InitialDirectory = txtBackupPath.Text })
                if (ofd.ShowDialog() == DialogResult.OK) txtRestoreFile.Text = ofd.FileName;
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvDataBase.CurrentRow == null || string.IsNullOrWhiteSpace(txtRestoreFile.Text))
                {
                    MessageBox.Show(LangText("W0898", "请选择待还原数据库和备份文件"));
                    return;
                }
                string dbName = dgvDataBase.CurrentRow.Cells["DBName"].Value.ToString();
                msg = string.Format(LangText("W0899", "数据库 {0} 将被备份文件覆盖，是否确定还原?"), dbName);
                if (MessageBox.Show(msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                MessageBox.Show(bm.DBRestore(dbName, txtRestoreFile.Text.Trim()) ? LangText("M025", "执行成功") : LangText("W0172", "执行失败"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
