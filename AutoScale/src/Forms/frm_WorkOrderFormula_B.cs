/*
 * Shows the formula lines of one work order in two read-only grids on separate tabs. The first tab
 * is filled by GetWorkOrderFormula with "B" and the second with "A", both for the work order
 * number given to the constructor. On Load, SetLanguage runs first. Then, for one FunctionType and
 * MachineType combination, the first grid hides its channel, speed, inching and drop columns and
 * shows weight and tolerance with four decimals and a kg header. Any error while loading is shown
 * in a message box and sets the dialog result to Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using Common;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    public class frm_WorkOrderFormula_B : FrmTemp1
    {
        private TabControl tabControl1;
        private TabPage tabPage1;
        private DataGridView dgvWoFormula;
        private TabPage tabPage2;
        private DataGridView dgvWoFormulaA;
        private DataGridViewTextBoxColumn ChannelNo;
        private DataGridViewTextBoxColumn MaterialNo;
        private DataGridViewTextBoxColumn MaterialWeight;
        private DataGridViewTextBoxColumn Speed2;
        private DataGridViewTextBoxColumn Speed3;
        private DataGridViewTextBoxColumn Inching;
        private DataGridViewTextBoxColumn DropDiff;
        private DataGridViewTextBoxColumn Tolerance;
        /// <summary>
        /// The second grid's columns use the same DataPropertyName values as the first grid's, so
        /// both result tables need the same column names.
        /// </summary>
        private DataGridViewTextBoxColumn ChannelNoA;
        private DataGridViewTextBoxColumn MaterialNoA;
        private DataGridViewTextBoxColumn MaterialWeightA;
        private DataGridViewTextBoxColumn Speed2A;
        private DataGridViewTextBoxColumn Speed3A;
        private DataGridViewTextBoxColumn InchingA;
        private DataGridViewTextBoxColumn DropDiffA;
        private DataGridViewTextBoxColumn ToleranceA;
        /// <summary>
        /// This is set by the constructor before InitializeComponent and is read only in Load.
        /// </summary>
        private string WorkOrderNo = string.Empty;
        public frm_WorkOrderFormula_B(string _WorkOrderNo)
        {
            WorkOrderNo = _WorkOrderNo;
            InitializeComponent();
        }

        private void frm_WorkOrderFormula_Load(object sender, EventArgs e)
        {
            try
            {
                SetLanguage();

                // Only the first grid is changed here. The second grid keeps all its columns and
                // the N1 format.
                if (Mtd.FunctionType == 3 && Mtd.MachineType == 99)
                {
                    ChannelNo.Visible = false;
                    Speed2.Visible = false;
                    Speed3.Visible = false;
                    Inching.Visible = false;
                    DropDiff.Visible = false;

                    // SetLanguage runs before this, so the header may already be translated. The
                    // unit is swapped only where the current header contains (g); headers without
                    // it are left as they are.
                    if (MaterialWeight.HeaderText.Contains("(g)"))
                        MaterialWeight.HeaderText = MaterialWeight.HeaderText.Replace("(g)", "(kg)");
                    if (Tolerance.HeaderText.Contains("(g)"))
                        Tolerance.HeaderText = Tolerance.HeaderText.Replace("(g)", "(kg)");
                    
                    // This replaces the N1 format set in InitializeComponent, so a weight of 1.5
                    // shows as 1.5000 instead of 1.5.
                    MaterialWeight.DefaultCellStyle.Format = "0.0000";
                    Tolerance.DefaultCellStyle.Format = "0.0000";
                }

                B_WorkOrder bWo = new B_WorkOrder();
                // Auto-generation is turned off before binding so that only the designer columns
                // appear, each matched to the data by its DataPropertyName.
                dgvWoFormula.AutoGenerateColumns = false;
                dgvWoFormula.DataSource = bWo.GetWorkOrderFormula(WorkOrderNo, "B");
                dgvWoFormulaA.AutoGenerateColumns = false;
                dgvWoFormulaA.DataSource = bWo.GetWorkOrderFormula(WorkOrderNo, "A");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // On a form shown with ShowDialog, setting DialogResult closes it and returns
                // Cancel to the caller.
                DialogResult = DialogResult.Cancel;
            }
        }
        #region 组件声明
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
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.dgvWoFormula = new System.Windows.Forms.DataGridView();
            this.ChannelNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Inching = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiff = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tolerance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dgvWoFormulaA = new System.Windows.Forms.DataGridView();
            this.ChannelNoA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialNoA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialWeightA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed2A = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3A = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InchingA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DropDiffA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ToleranceA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWoFormula)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWoFormulaA)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 25);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(676, 449);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.dgvWoFormula);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(668, 423);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "生产配方";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // dgvWoFormula
            // 
            this.dgvWoFormula.AllowUserToAddRows = false;
            this.dgvWoFormula.AllowUserToDeleteRows = false;
            this.dgvWoFormula.AllowUserToResizeRows = false;
            this.dgvWoFormula.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvWoFormula.BackgroundColor = System.Drawing.Color.White;
            this.dgvWoFormula.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWoFormula.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChannelNo,
            this.MaterialNo,
            this.MaterialWeight,
            this.Speed2,
            this.Speed3,
            this.Inching,
            this.DropDiff,
            this.Tolerance});
            this.dgvWoFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvWoFormula.Location = new System.Drawing.Point(3, 3);
            this.dgvWoFormula.Name = "dgvWoFormula";
            this.dgvWoFormula.ReadOnly = true;
            this.dgvWoFormula.RowHeadersVisible = false;
            this.dgvWoFormula.RowTemplate.Height = 23;
            this.dgvWoFormula.Size = new System.Drawing.Size(662, 417);
            this.dgvWoFormula.TabIndex = 0;
            // 
            // ChannelNo
            // 
            this.ChannelNo.DataPropertyName = "ChannelNo";
            this.ChannelNo.HeaderText = "料桶编号";
            this.ChannelNo.Name = "ChannelNo";
            this.ChannelNo.ReadOnly = true;
            // 
            // MaterialNo
            // 
            this.MaterialNo.DataPropertyName = "MaterialNo";
            this.MaterialNo.HeaderText = "原料编号";
            this.MaterialNo.Name = "MaterialNo";
            this.MaterialNo.ReadOnly = true;
            // 
            // MaterialWeight
            // 
            this.MaterialWeight.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle1.Format = "N1";
            this.MaterialWeight.DefaultCellStyle = dataGridViewCellStyle1;
            this.MaterialWeight.HeaderText = "原料重量";
            this.MaterialWeight.Name = "MaterialWeight";
            this.MaterialWeight.ReadOnly = true;
            // 
            // Speed2
            // 
            this.Speed2.DataPropertyName = "Speed2";
            dataGridViewCellStyle2.Format = "N1";
            this.Speed2.DefaultCellStyle = dataGridViewCellStyle2;
            this.Speed2.HeaderText = "二段速";
            this.Speed2.Name = "Speed2";
            this.Speed2.ReadOnly = true;
            // 
            // Speed3
            // 
            this.Speed3.DataPropertyName = "Speed3";
            dataGridViewCellStyle3.Format = "N1";
            this.Speed3.DefaultCellStyle = dataGridViewCellStyle3;
            this.Speed3.HeaderText = "三段速";
            this.Speed3.Name = "Speed3";
            this.Speed3.ReadOnly = true;
            // 
            // Inching
            // 
            this.Inching.DataPropertyName = "Inching";
            dataGridViewCellStyle4.Format = "N1";
            this.Inching.DefaultCellStyle = dataGridViewCellStyle4;
            this.Inching.HeaderText = "寸动";
            this.Inching.Name = "Inching";
            this.Inching.ReadOnly = true;
            // 
            // DropDiff
            // 
            this.DropDiff.DataPropertyName = "DropDiff";
            dataGridViewCellStyle5.Format = "N1";
            this.DropDiff.DefaultCellStyle = dataGridViewCellStyle5;
            this.DropDiff.HeaderText = "落差";
            this.DropDiff.Name = "DropDiff";
            this.DropDiff.ReadOnly = true;
            // 
            // Tolerance
            // 
            this.Tolerance.DataPropertyName = "Tolerance";
            dataGridViewCellStyle6.Format = "N1";
            this.Tolerance.DefaultCellStyle = dataGridViewCellStyle6;
            this.Tolerance.HeaderText = "超差";
            this.Tolerance.Name = "Tolerance";
            this.Tolerance.ReadOnly = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.dgvWoFormulaA);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(668, 423);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "关联配方";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // dgvWoFormulaA
            // 
            this.dgvWoFormulaA.AllowUserToAddRows = false;
            this.dgvWoFormulaA.AllowUserToDeleteRows = false;
            this.dgvWoFormulaA.AllowUserToResizeRows = false;
            this.dgvWoFormulaA.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvWoFormulaA.BackgroundColor = System.Drawing.Color.White;
            this.dgvWoFormulaA.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWoFormulaA.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChannelNoA,
            this.MaterialNoA,
            this.MaterialWeightA,
            this.Speed2A,
            this.Speed3A,
            this.InchingA,
            this.DropDiffA,
            this.ToleranceA});
            this.dgvWoFormulaA.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvWoFormulaA.Location = new System.Drawing.Point(3, 3);
            this.dgvWoFormulaA.Name = "dgvWoFormulaA";
            this.dgvWoFormulaA.ReadOnly = true;
            this.dgvWoFormulaA.RowHeadersVisible = false;
            this.dgvWoFormulaA.RowTemplate.Height = 23;
            this.dgvWoFormulaA.Size = new System.Drawing.Size(662, 417);
            this.dgvWoFormulaA.TabIndex = 1;
            // 
            // ChannelNoA
            // 
            this.ChannelNoA.DataPropertyName = "ChannelNo";
            this.ChannelNoA.HeaderText = "料桶编号";
            this.ChannelNoA.Name = "ChannelNoA";
            this.ChannelNoA.ReadOnly = true;
            // 
            // MaterialNoA
            // 
            this.MaterialNoA.DataPropertyName = "MaterialNo";
            this.MaterialNoA.HeaderText = "原料编号";
            this.MaterialNoA.Name = "MaterialNoA";
            this.MaterialNoA.ReadOnly = true;
            // 
            // MaterialWeightA
            // 
            this.MaterialWeightA.DataPropertyName = "MaterialWeight";
            dataGridViewCellStyle7.Format = "N1";
            this.MaterialWeightA.DefaultCellStyle = dataGridViewCellStyle7;
            this.MaterialWeightA.HeaderText = "原料重量";
            this.MaterialWeightA.Name = "MaterialWeightA";
            this.MaterialWeightA.ReadOnly = true;
            // 
            // Speed2A
            // 
            this.Speed2A.DataPropertyName = "Speed2";
            dataGridViewCellStyle8.Format = "N1";
            this.Speed2A.DefaultCellStyle = dataGridViewCellStyle8;
            this.Speed2A.HeaderText = "二段速";
            this.Speed2A.Name = "Speed2A";
            this.Speed2A.ReadOnly = true;
            // 
            // Speed3A
            // 
            this.Speed3A.DataPropertyName = "Speed3";
            dataGridViewCellStyle9.Format = "N1";
            this.Speed3A.DefaultCellStyle = dataGridViewCellStyle9;
            this.Speed3A.HeaderText = "三段速";
            this.Speed3A.Name = "Speed3A";
            this.Speed3A.ReadOnly = true;
            // 
            // InchingA
            // 
            this.InchingA.DataPropertyName = "Inching";
            dataGridViewCellStyle10.Format = "N1";
            this.InchingA.DefaultCellStyle = dataGridViewCellStyle10;
            this.InchingA.HeaderText = "寸动";
            this.InchingA.Name = "InchingA";
            this.InchingA.ReadOnly = true;
            // 
            // DropDiffA
            // 
            this.DropDiffA.DataPropertyName = "DropDiff";
            dataGridViewCellStyle11.Format = "N1";
            this.DropDiffA.DefaultCellStyle = dataGridViewCellStyle11;
            this.DropDiffA.HeaderText = "落差";
            this.DropDiffA.Name = "DropDiffA";
            this.DropDiffA.ReadOnly = true;
            // 
            // ToleranceA
            // 
            this.ToleranceA.DataPropertyName = "Tolerance";
            dataGridViewCellStyle12.Format = "N1";
            this.ToleranceA.DefaultCellStyle = dataGridViewCellStyle12;
            this.ToleranceA.HeaderText = "超差";
            this.ToleranceA.Name = "ToleranceA";
            this.ToleranceA.ReadOnly = true;
            // 
            // frm_WorkOrderFormula_B
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(676, 474);
            this.Controls.Add(this.tabControl1);
            this.Name = "frm_WorkOrderFormula_B";
            this.Text = "工单配方及参数";
            this.Load += new System.EventHandler(this.frm_WorkOrderFormula_Load);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtLang)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvWoFormula)).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvWoFormulaA)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
