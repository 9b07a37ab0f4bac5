/*
 * Shows the parameters of one work order and channel in an editable grid and saves the edited
 * first row back. The constructor stores the work order and channel keys; the Load handler uses
 * them to fill the DataTable bound to the grid. The context-menu save action reads the grid cells,
 * checks them, divides each by 1000 into a FormulaEntryParamModel and passes it to
 * B_ModifyParameter.UpdateParameters. After a successful save, it raises FinishUpdate with that
 * model and sets DialogResult to OK.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using AutoScale.Forms.frmTemplates;
using Common;

namespace AutoScale.Forms
{
    public partial class frm_ModifyParameter : FrmTemp1
    {
        #region 字段
        private string WorkOrderNo = string.Empty;
        private int ChannelNo = 0;

        //  存储参数
        private DataTable dtPara = new DataTable();
        #endregion

        #region 构造方法
        /// <summary>
        /// The keys are stored before InitializeComponent, so they are already set when the Load
        /// handler queries with them.
        /// </summary>
        public frm_ModifyParameter(string _WorkOrderNo, int _BucketNo)
        {
            WorkOrderNo = _WorkOrderNo;
            ChannelNo = _BucketNo;
            InitializeComponent();
            // DesignMode is checked so that showStyle and SetFormSize run only at run time, not
            // when the form is drawn in the designer.
            if (!this.DesignMode)
            {
                showStyle(this.Controls);
                SetFormSize();
            }
        }
        /// <summary>
        /// FinishUpdate subscribers receive the FormulaEntryParamModel that was just saved, holding
        /// the values already divided by 1000.
        /// </summary>
        public delegate void ParamEventArgs(object obj);
        public event ParamEventArgs FinishUpdate;
        #endregion

        #region 事件

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_ModifyParameter_Load(object sender, EventArgs e)
        {
            // bindDgv must run after fromInitialize and before SetLanguage, the order the Load
            // handler keeps.
            fromInitialize();
            bindDgv();
            SetLanguage();
        }

        /// <summary>
        /// 绑定Dgv
        /// </summary>
        private void bindDgv()
        {
            try
            {
                B_ModifyParameter bll = new B_ModifyParameter();
                // The grid's columns have fixed DataPropertyName values, so the returned table
                // must contain columns with those names for the cells to fill.
                dtPara = bll.GetWorkOrderParameters(WorkOrderNo, ChannelNo);
                // AutoGenerateColumns is set to false so that only the designer-defined columns
                // appear, and not one column per table field.
                dgvPara.AutoGenerateColumns = false;
                dgvPara.DataSource = dtPara;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
                Log.GetIns().WriteErrorLog(exp, Log.LogType.repintTable);
            }
        }

        /// <summary>
        /// 修改配方参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            // With no rows the click does nothing, so an empty result leaves nothing to save.
            if (dgvPara.Rows.Count > 0)
            {
                // Validate commits the value of a cell still being edited, so the save reads what
                // the user typed.
                this.Validate();
                FormulaEntryParamModel feParam = new FormulaEntryParamModel();

                // Only row 0 is read, so only the first row's values are saved.
                string MatWeight = dgvPara.Rows[0].Cells["MaterialWeight"].Value.ToString();
                string Speed2 = dgvPara.Rows[0].Cells["Speed2"].Value.ToString();
                string Speed3 = dgvPara.Rows[0].Cells["Speed3"].Value.ToString();
                string Inching = dgvPara.Rows[0].Cells["Inching"].Value.ToString();
                string DropDiff = dgvPara.Rows[0].Cells["DropDiff"].Value.ToString();
                string Tolerance = dgvPara.Rows[0].Cells["Tolerance"].Value.ToString();
                // Each empty or whitespace field stops the save with a message. The text comes
                // from the dtLang row whose ControlName matches the key; if no such row exists,
                // the built-in Chinese text is shown instead.
                if (string.IsNullOrWhiteSpace(Speed2))
                {
                    DataRow[] drCur = dtLang.Select("ControlName='W0048'");
                    string text = "请输入二段速";
                    if (drCur.Length != 0)
                    {
                        text = drCur[0]["ControlText"].ToString();
                    }
                    MessageBox.Show(text);
                    return;
                }
                if (string.IsNullOrWhiteSpace(Speed3))
                {
                    DataRow[] drCur = dtLang.Select("ControlName='W0049'");
                    string text = "请输入三段速";
                    if (drCur.Length != 0)
                    {
                        text = drCur[0]["ControlText"].ToString();
                    }
                    MessageBox.Show(text);
                    return;
                }
                if (string.IsNullOrWhiteSpace(Inching))
                {
                    DataRow[] drCur = dtLang.Select("ControlName='W0052'");
                    string text = "请输入寸动";
                    if (drCur.Length != 0)
                    {
                        text = drCur[0]["ControlText"].ToString();
                    }
                    MessageBox.Show(text);
                    return;
                }
                if (string.IsNullOrWhiteSpace(DropDiff))
                {
                    DataRow[] drCur = dtLang.Select("ControlName='W0051'");
                    string text = "请输入落差";
                    if (drCur.Length != 0)
                    {
                        text = drCur[0]["ControlText"].ToString();
                    }
                    MessageBox.Show(text);
                    return;
                }
                if (string.IsNullOrWhiteSpace(Tolerance))
                {
                    DataRow[] drCur = dtLang.Select("ControlName='W0050'");
                    string text = "请输入超差";
                    if (drCur.Length != 0)
                    {
                        text = drCur[0]["ControlText"].ToString();
                    }
                    MessageBox.Show(text);
                    return;
                }
                // Grid values are 1000 times the saved values; for example, 250 entered for 二段速 is
                // saved as 0.25.
                feParam.Speed2 = Convert.ToDecimal(Speed2) / 1000;
                feParam.Speed3 = Convert.ToDecimal(Speed3) / 1000;
                feParam.Inching = Convert.ToDecimal(Inching) / 1000;
                feParam.DropDiff = Convert.ToDecimal(DropDiff) / 1000;
                feParam.Tolerance = Convert.ToDecimal(Tolerance) / 1000;
                feParam.ChannelNo = ChannelNo;
                feParam.MaterialWeight = Convert.ToDecimal(MatWeight) / 1000;

                // The comparison uses the scaled values, and dividing both sides by 1000 keeps the
                // order, so Speed3 = 120 with Speed2 = 100 is refused.
                if (feParam.Speed3 > feParam.Speed2)
                {
                    DataRow[] drCur = dtLang.Select("ControlName='W0164'");
                    string text = "三段速不可大于二段速";
                    if (drCur.Length != 0)
                    {
                        text = drCur[0]["ControlText"].ToString();
                    }
                    MessageBox.Show(text);
                    return;
                }
                try
                {
                    B_ModifyParameter bll = new B_ModifyParameter();
                    bll.UpdateParameters(WorkOrderNo, ChannelNo, feParam);
                    // FinishUpdate is raised only after UpdateParameters returns without throwing,
                    // and before DialogResult closes a dialog shown with ShowDialog.
                    if (FinishUpdate != null)
                        FinishUpdate(feParam);
                    this.DialogResult = DialogResult.OK;
                }
                catch (Exception exp)
                {
                    MessageBox.Show(exp.Message);
                    Log.GetIns().WriteErrorLog(exp, Log.LogType.repintTable);
                }
            }
        }

        /// <summary>
        /// The grid raises DataError when a typed value cannot be converted to the bound column's
        /// type; this handler shows the exception message in place of the grid's default error
        /// dialog.
        /// </summary>
        private void dgvPara_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        #endregion
    }
}
