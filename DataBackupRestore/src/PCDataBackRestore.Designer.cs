namespace DataBackupRestore
{
    partial class PCDataBackRestore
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
            this.lblDBIP = new System.Windows.Forms.Label();
            this.txtDBIP = new System.Windows.Forms.TextBox();
            this.dgvDataBase = new System.Windows.Forms.DataGridView();
            this.lblBackupPath = new System.Windows.Forms.Label();
            this.txtBackupPath = new System.Windows.Forms.TextBox();
            this.btnBrowseBackup = new System.Windows.Forms.Button();
            this.btnBackup = new System.Windows.Forms.Button();
            this.lblRestoreFile = new System.Windows.Forms.Label();
            this.txtRestoreFile = new System.Windows.Forms.TextBox();
            this.btnBrowseRestore = new System.Windows.Forms.Button();
            this.btnRestore = new System.Windows.Forms.Button();
            this.chkChoose = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.DBName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DBFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDataBase)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDBIP
            // 
            this.lblDBIP.Name = "lblDBIP";
            this.lblDBIP.Location = new System.Drawing.Point(12, 15);
            this.lblDBIP.AutoSize = true;
            this.lblDBIP.Text = "数据库服务名";
            this.Controls.Add(this.lblDBIP);
            // 
            // txtDBIP
            // 
            this.txtDBIP.Name = "txtDBIP";
            this.txtDBIP.Location = new System.Drawing.Point(110, 12);
            this.txtDBIP.Size = new System.Drawing.Size(389, 21);
            this.txtDBIP.Leave += new System.EventHandler(this.txtDBIP_Leave);
            this.Controls.Add(this.txtDBIP);
            // 
            // dgvDataBase
            // 
            this.dgvDataBase.Name = "dgvDataBase";
            this.dgvDataBase.Location = new System.Drawing.Point(12, 42);
            this.dgvDataBase.Size = new System.Drawing.Size(487, 150);
            this.dgvDataBase.AllowUserToAddRows = false;
            this.dgvDataBase.AllowUserToDeleteRows = false;
            this.dgvDataBase.RowHeadersVisible = false;
            this.dgvDataBase.MultiSelect = false;
            this.dgvDataBase.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDataBase.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvDataBase.BackgroundColor = System.Drawing.Color.White;
            this.dgvDataBase.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.chkChoose, this.DBName, this.DBFileName });
            this.Controls.Add(this.dgvDataBase);
            // 
            // lblBackupPath
            // 
            this.lblBackupPath.Name = "lblBackupPath";
            this.lblBackupPath.Location = new System.Drawing.Point(12, 207);
            this.lblBackupPath.AutoSize = true;
            this.lblBackupPath.Text = "备份路径";
            this.Controls.Add(this.lblBackupPath);
            // 
            // txtBackupPath
            // 
            this.txtBackupPath.Name = "txtBackupPath";
            this.txtBackupPath.Location = new System.Drawing.Point(110, 204);
            this.txtBackupPath.Size = new System.Drawing.Size(300, 21);
            this.Controls.Add(this.txtBackupPath);
            // 
            // btnBrowseBackup
            // 
            this.btnBrowseBackup.Name = "btnBrowseBackup";
            this.btnBrowseBackup.Location = new System.Drawing.Point(416, 203);
            this.btnBrowseBackup.Size = new System.Drawing.Size(30, 23);
            this.btnBrowseBackup.Text = "...";
            this.btnBrowseBackup.Click += new System.EventHandler(this.btnBrowseBackup_Click);
            this.Controls.Add(this.btnBrowseBackup);
            // 
            // btnBackup
            // 
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Location = new System.Drawing.Point(452, 203);
            this.btnBackup.Size = new System.Drawing.Size(47, 23);
            this.btnBackup.Text = "备份";
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            this.Controls.Add(this.btnBackup);
            // 
            // lblRestoreFile
            // 
            this.lblRestoreFile.Name = "lblRestoreFile";
            this.lblRestoreFile.Location = new System.Drawing.Point(12, 240);
            this.lblRestoreFile.AutoSize = true;
            this.lblRestoreFile.Text = "备份文件";
            this.Controls.Add(this.lblRestoreFile);
            // 
            // txtRestoreFile
            // 
            this.txtRestoreFile.Name = "txtRestoreFile";
            this.txtRestoreFile.Location = new System.Drawing.Point(110, 237);
            this.txtRestoreFile.Size = new System.Drawing.Size(300, 21);
            this.Controls.Add(this.txtRestoreFile);
            // 
            // btnBrowseRestore
            // 
            this.btnBrowseRestore.Name = "btnBrowseRestore";
            this.btnBrowseRestore.Location = new System.Drawing.Point(416, 236);
            this.btnBrowseRestore.Size = new System.Drawing.Size(30, 23);
            this.btnBrowseRestore.Text = "...";
            this.btnBrowseRestore.Click += new System.EventHandler(this.btnBrowseRestore_Click);
            this.Controls.Add(this.btnBrowseRestore);
            // 
            // btnRestore
            // 
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Location = new System.Drawing.Point(452, 236);
            this.btnRestore.Size = new System.Drawing.Size(47, 23);
            this.btnRestore.Text = "还原";
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            this.Controls.Add(this.btnRestore);
            this.chkChoose.Name = "chkChoose";
            this.chkChoose.HeaderText = "";
            this.chkChoose.FillWeight = 15F;
            this.DBName.Name = "DBName";
            this.DBName.DataPropertyName = "DBName";
            this.DBName.HeaderText = "数据库";
            this.DBName.ReadOnly = true;
            this.DBFileName.Name = "DBFileName";
            this.DBFileName.DataPropertyName = "FileName";
            this.DBFileName.HeaderText = "数据库文件";
            this.DBFileName.ReadOnly = true;
            // 
            // PCDataBackRestore
            // 
            this.ClientSize = new System.Drawing.Size(511, 272);
            this.Name = "PCDataBackRestore";
            this.Text = "数据备份还原";
            this.Load += new System.EventHandler(this.PCDataBackRestore_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDataBase)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblDBIP;
        private System.Windows.Forms.TextBox txtDBIP;
        private System.Windows.Forms.DataGridView dgvDataBase;
        private System.Windows.Forms.Label lblBackupPath;
        private System.Windows.Forms.TextBox txtBackupPath;
        private System.Windows.Forms.Button btnBrowseBackup;
        private System.Windows.Forms.Button btnBackup;
        private System.Windows.Forms.Label lblRestoreFile;
        private System.Windows.Forms.TextBox txtRestoreFile;
        private System.Windows.Forms.Button btnBrowseRestore;
        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.DataGridViewCheckBoxColumn chkChoose;
        private System.Windows.Forms.DataGridViewTextBoxColumn DBName;
        private System.Windows.Forms.DataGridViewTextBoxColumn DBFileName;
    }
}
