namespace AutoScale.Email
{
    partial class frmEmailConfig
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblHost = new System.Windows.Forms.Label();
            this.txtHost = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblFrom = new System.Windows.Forms.Label();
            this.txtFrom = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblTo = new System.Windows.Forms.Label();
            this.txtTo = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.chkSsl = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblHost.AutoSize = true;
            this.lblHost.Location = new System.Drawing.Point(12, 18);
            this.lblHost.Name = "lblHost";
            this.lblHost.Text = "SMTP 服务器";
            this.txtHost.Location = new System.Drawing.Point(110, 15);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new System.Drawing.Size(260, 21);
            this.Controls.Add(this.lblHost);
            this.Controls.Add(this.txtHost);
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(12, 48);
            this.lblPort.Name = "lblPort";
            this.lblPort.Text = "端口";
            this.txtPort.Location = new System.Drawing.Point(110, 45);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(260, 21);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.txtPort);
            this.lblFrom.AutoSize = true;
            this.lblFrom.Location = new System.Drawing.Point(12, 78);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Text = "发件人";
            this.txtFrom.Location = new System.Drawing.Point(110, 75);
            this.txtFrom.Name = "txtFrom";
            this.txtFrom.Size = new System.Drawing.Size(260, 21);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.txtFrom);
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 108);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "密码";
            this.txtPassword.Location = new System.Drawing.Point(110, 105);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(260, 21);
            this.txtPassword.UseSystemPasswordChar = true;
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(12, 138);
            this.lblTo.Name = "lblTo";
            this.lblTo.Text = "收件人 (;)";
            this.txtTo.Location = new System.Drawing.Point(110, 135);
            this.txtTo.Name = "txtTo";
            this.txtTo.Size = new System.Drawing.Size(260, 21);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.txtTo);
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(12, 168);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Text = "主题";
            this.txtSubject.Location = new System.Drawing.Point(110, 165);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(260, 21);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.txtSubject);
            this.chkSsl.AutoSize = true;
            this.chkSsl.Location = new System.Drawing.Point(110, 195);
            this.chkSsl.Name = "chkSsl";
            this.chkSsl.Text = "SSL";
            this.Controls.Add(this.chkSsl);
            this.btnSave.Location = new System.Drawing.Point(214, 230);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.Controls.Add(this.btnSave);
            this.btnCancel.Location = new System.Drawing.Point(295, 230);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(390, 270);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmEmailConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "邮件通知功能配置";
            this.Load += new System.EventHandler(this.frmEmailConfig_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblHost;
        private System.Windows.Forms.TextBox txtHost;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.TextBox txtFrom;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.TextBox txtTo;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.CheckBox chkSsl;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}
