using System.ComponentModel;
using System.Windows.Forms;

namespace AutoScale.Forms
{
    partial class frm_FactoryConfigSub
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dgvMenuLevel = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MenuName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MenuHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LevelID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms3 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave2 = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMenuLevel)).BeginInit();
            this.cms3.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvMenuLevel
            // 
            this.dgvMenuLevel.AllowUserToResizeRows = false;
            this.dgvMenuLevel.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvMenuLevel.BackgroundColor = System.Drawing.Color.White;
            this.dgvMenuLevel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMenuLevel.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.MenuName,
            this.MenuHeader,
            this.LevelID});
            this.dgvMenuLevel.ContextMenuStrip = this.cms3;
            this.dgvMenuLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvMenuLevel.Location = new System.Drawing.Point(0, 25);
            this.dgvMenuLevel.Name = "dgvMenuLevel";
            this.dgvMenuLevel.RowTemplate.Height = 23;
            this.dgvMenuLevel.Size = new System.Drawing.Size(506, 326);
            this.dgvMenuLevel.TabIndex = 2;
            this.dgvMenuLevel.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvMenuLevel_DataError);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            // 
            // MenuName
            // 
            this.MenuName.DataPropertyName = "MenuName";
            this.MenuName.HeaderText = "菜单名称";
            this.MenuName.Name = "MenuName";
            // 
            // MenuHeader
            // 
            this.MenuHeader.DataPropertyName = "MenuHeader";
            this.MenuHeader.HeaderText = "菜单";
            this.MenuHeader.Name = "MenuHeader";
            // 
            // LevelID
            // 
            this.LevelID.DataPropertyName = "LevelID";
            this.LevelID.HeaderText = "权限等级";
            this.LevelID.Name = "LevelID";
            // 
            // cms3
            // 
            this.cms3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave2});
            this.cms3.Name = "cms2";
            this.cms3.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave2
            // 
            this.tsmiSave2.Name = "tsmiSave2";
            this.tsmiSave2.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave2.Text = "存档(&S)";
            this.tsmiSave2.Click += new System.EventHandler(this.tsmiSave2_Click);
            // 
            // frm_FactoryConfigSub
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 351);
            this.Controls.Add(this.dgvMenuLevel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "frm_FactoryConfigSub";
            this.ShowIcon = false;
            this.Text = "操作权限高级维护[非系统开发人员勿擅自修改]";
            this.Load += new System.EventHandler(this.frm_FactoryConfigSub_Load);
            this.Controls.SetChildIndex(this.dgvMenuLevel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMenuLevel)).EndInit();
            this.cms3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DataGridView dgvMenuLevel;
        private DataGridViewTextBoxColumn id;
        private DataGridViewTextBoxColumn MenuName;
        private DataGridViewTextBoxColumn MenuHeader;
        private DataGridViewTextBoxColumn LevelID;
        private ContextMenuStrip cms3;
        private ToolStripMenuItem tsmiSave2;

    }
}
