using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// 系统配置-程序配置文件: 显示并修改程序配置文件的 appSettings
    /// </summary>
    public class AppConfig : Form
    {
        private Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        private DataGridView dgvConfig = new DataGridView();
        private Button btnSave = new Button();

        public AppConfig()
        {
            Text = "程序配置文件";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(600, 480);
            dgvConfig.Dock = DockStyle.Fill;
            dgvConfig.AllowUserToAddRows = false;
            dgvConfig.AllowUserToDeleteRows = false;
            dgvConfig.RowHeadersVisible = false;
            dgvConfig.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvConfig.Columns.Add("Key", "Key");
            dgvConfig.Columns.Add("Value", "Value");
            dgvConfig.Columns["Key"].ReadOnly = true;
            btnSave.Text = "保存(&S)";
            btnSave.Dock = DockStyle.Bottom;
            btnSave.Click += btnSave_Click;
            Controls.Add(dgvConfig);
            Controls.Add(btnSave);
            foreach (KeyValueConfigurationElement item in config.AppSettings.Settings)
            {
                dgvConfig.Rows.Add(item.Key, item.Value);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dgvConfig.Rows)
                {
                    config.AppSettings.Settings[row.Cells["Key"].Value.ToString()].Value = Convert.ToString(row.Cells["Value"].Value);
                }
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
                MessageBox.Show("保存成功");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }
        }
    }
}
