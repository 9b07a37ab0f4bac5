using System;
using System.Windows.Forms;

namespace AutoScale.Email
{
    /// <summary>
    /// 邮件通知功能配置: the SMTP server, sender and recipients SendMail uses (Email.ini).
    /// </summary>
    public partial class frmEmailConfig : Form
    {
        public frmEmailConfig()
        {
            InitializeComponent();
        }

        private void frmEmailConfig_Load(object sender, EventArgs e)
        {
            EmailConfig config = EmailConfig.Read();
            txtHost.Text = config.Host;
            txtPort.Text = config.Port.ToString();
            chkSsl.Checked = config.EnableSsl;
            txtFrom.Text = config.From;
            txtPassword.Text = config.Password;
            txtTo.Text = config.To;
            txtSubject.Text = config.Subject;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            int port;
            if (!int.TryParse(txtPort.Text, out port))
            {
                txtPort.SelectAll();
                return;
            }
            new EmailConfig
            {
                Host = txtHost.Text.Trim(),
                Port = port,
                EnableSsl = chkSsl.Checked,
                From = txtFrom.Text.Trim(),
                Password = txtPassword.Text,
                To = txtTo.Text.Trim(),
                Subject = txtSubject.Text,
            }.Save();
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
