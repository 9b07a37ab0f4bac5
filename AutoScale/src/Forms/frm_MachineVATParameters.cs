/*
 * Lists the stored parameter rows, one per channel, in a read-only grid and edits them through a
 * right-click menu. Add and Modify open child dialogs, and the models those dialogs save are
 * raised again through this form's own SaveParams event. Delete removes a row by ChannelNo and
 * then raises SaveParams itself. The grid is reloaded from B_MachineVATParameters after each
 * action, so it shows stored data rather than local edits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using Common;

namespace AutoScale.Forms
{
    /// <summary>  
    /// 料桶默认参数  
    /// </summary>  
    public partial class frm_MachineVATParameters : Form
    {
        /// <summary>  
        /// 实例化B层  
        /// </summary>  
        B_MachineVATParameters bm = new B_MachineVATParameters();
        /// <summary>  
        /// 新建一个委托事件  
        /// </summary>  
        /// <param name="MachineVATParameter"></param>  
        public delegate void SaveParamsEventArgs(MachineVATParametersModel MachineVATParameter);
        /// <summary>  
        /// 将信息传送至其他窗口  
        /// </summary>  
        public event SaveParamsEventArgs SaveParams;
        /// <summary>
        /// Only builds the controls; the grid is filled later by the Load handler.
        /// </summary>
        public frm_MachineVATParameters()
        {
            InitializeComponent();
        }
        /// <summary>  
        /// 加载料桶参数信息  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void frm_MachineVATParameters_Load(object sender, EventArgs e)
        {
            try
            {
                // If the query fails, BindMachineVATParameters catches the error itself and the
                // grid stays empty.
                BindMachineVATParameters();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>  
        /// 右击添加料桶参数  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void tsmAdd_Click(object sender, EventArgs e)
        {
            try
            {
                frm_MachineVATParameterAdd frm_add = new frm_MachineVATParameterAdd();
                // Forwarding the add dialog's saved model through maTP_SaveParams lets subscribers
                // of this form receive it without knowing about the child dialog.
                frm_add.SaveParams += new frm_MachineVATParameterAdd.SaveParamsEventArgs(maTP_SaveParams);
                // Reloads the grid when the add dialog signals the end of an add, which can happen
                // while the dialog is still open.
                frm_add.EndAdd += () =>
                {
                    BindMachineVATParameters();
                };
                // Blocks until the add dialog closes.
                frm_add.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>  
        /// 右击修改料桶参数  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void tsmModify_Click(object sender, EventArgs e)
        {
            try
            {
                MachineVATParametersModel MachineVATParameter = new MachineVATParametersModel();
                // Reads the first selected row by the column Names set in the designer; with no
                // selected row, SelectedRows[0] throws and the catch below shows the message. The
                // hidden inertia columns and BigMotorAngle are not copied into the model.
                MachineVATParameter.ChannelNo = dgv1.SelectedRows[0].Cells["ChannelNo"].Value.ToString();
                MachineVATParameter.BigMotorRPM = Convert.ToInt32(dgv1.SelectedRows[0].Cells["BigMotorRPM"].Value);
                MachineVATParameter.BigMotorHighFreouency = Convert.ToInt32(dgv1.SelectedRows[0].Cells["BigMotorHighFreouency"].Value);
                MachineVATParameter.BigMotorLowFreouency = Convert.ToInt32(dgv1.SelectedRows[0].Cells["BigMotorLowFreouency"].Value);
                MachineVATParameter.BigMotorReductionRatio = Convert.ToInt32(dgv1.SelectedRows[0].Cells["BigMotorReductionRatio"].Value);
                MachineVATParameter.SmallMotorRPM = Convert.ToInt32(dgv1.SelectedRows[0].Cells["SmallMotorRPM"].Value);
                MachineVATParameter.SmallMotorFreouency = Convert.ToInt32(dgv1.SelectedRows[0].Cells["SmallMotorFreouency"].Value);
                MachineVATParameter.SmallMotorReductionRatio = Convert.ToInt32(dgv1.SelectedRows[0].Cells["SmallMotorReductionRatio"].Value);
                MachineVATParameter.FirstSpeed = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["FirstSpeed"].Value);
                MachineVATParameter.SecondSpeed = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["SecondSpeed"].Value);
                MachineVATParameter.ThirdSpeed = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["ThirdSpeed"].Value);
                MachineVATParameter.InchingSpeed = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["InchingSpeed"].Value);
                MachineVATParameter.FirstAngle = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["FirstAngle"].Value);
                MachineVATParameter.SecondAngle = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["SecondAngle"].Value);
                MachineVATParameter.ThirdAngle = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["ThirdAngle"].Value);
                MachineVATParameter.SecondTime = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["SecondTime"].Value);
                MachineVATParameter.ThirdTime = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["ThirdTime"].Value);
                MachineVATParameter.InchingTime = Convert.ToDecimal(dgv1.SelectedRows[0].Cells["InchingTime"].Value);

                // The edit dialog starts from the model built above, and its SaveParams is relayed
                // outward by frm_edit_SaveParams.
                frm_MachineVATParametersEdit frm_edit = new frm_MachineVATParametersEdit(MachineVATParameter);
                frm_edit.SaveParams += new frm_MachineVATParametersEdit.SaveParamsEventArgs(frm_edit_SaveParams);

                frm_edit.ShowDialog();


                // Runs after the dialog closes, whether or not anything was saved, so the grid
                // shows the stored values again.
                BindMachineVATParameters();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>  
        /// 修改料桶参数  
        /// </summary>  
        /// <param name="MachineVATParameter"></param>  
        private void frm_edit_SaveParams(MachineVATParametersModel MachineVATParameter)
        {
            try
            {
                // With no subscriber, nothing is raised.
                if (SaveParams != null)
                {
                    SaveParams(MachineVATParameter);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>  
        /// 右击删除料桶  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void tsmDelete_Click(object sender, EventArgs e)
        {
            List<MachineVATParametersModel> list = new List<MachineVATParametersModel>();
            // Confirmation comes first; answering No leaves the data and the listeners untouched.
            if (MessageBox.Show("确定删除？", "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            try
            {
                MachineVATParametersModel MachineVATParameter = new MachineVATParametersModel();
                // Deletes by ChannelNo alone, and only when a row is selected.
                if (dgv1.SelectedRows.Count > 0)
                {
                    MachineVATParameter.ChannelNo = dgv1.SelectedRows[0].Cells["ChannelNo"].Value.ToString();
                    bm.DeleteMachineVATParameters(MachineVATParameter);
                    BindMachineVATParameters();
                }
                // These fields are filled even when no row was selected, so listeners are notified
                // in both cases; without a selection, ChannelNo stays at its default value.
                MachineVATParameter.Corp = Mtd.BU_Code;
                // Mtd.MachineID fills both MachineID and MachineCode; a value Convert.ToInt32
                // cannot convert throws, and the catch below shows the error.
                MachineVATParameter.MachineID = Convert.ToInt32(Mtd.MachineID);
                MachineVATParameter.MachineCode = Convert.ToInt32(Mtd.MachineID);
                if (SaveParams != null)
                {
                    SaveParams(MachineVATParameter);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>  
        /// 右击事件  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void dgv1_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu. Control.MousePosition gives screen
            // coordinates, which ContextMenuStrip.Show(int, int) expects. A right-click does not
            // change the selected row, so Modify and Delete act on the row that was already
            // selected.
            if (e.Button == MouseButtons.Right)
            {
                cms.Show(Control.MousePosition.X, Control.MousePosition.Y);
            }
        }
        /// <summary>  
        /// 绑定料桶数据  
        /// </summary>  
        public void BindMachineVATParameters()
        {
            try
            {
                DataTable dt = bm.GetMachineVATParameters();
                // Turning off auto-generation keeps only the designer's columns, which are filled
                // through their DataPropertyName from matching DataTable column names; other table
                // columns are not shown.
                dgv1.AutoGenerateColumns = false;
                dgv1.DataSource = dt;
            }
            catch
            { }
        }
        /// <summary>  
        /// 向投料口窗口传送料桶信息  
        /// </summary>  
        /// <param name="MachineVATParameter"></param>  
        private void maTP_SaveParams(MachineVATParametersModel MachineVATParameter)
        {
            try
            {
                // Relays a model saved in the add dialog to whoever subscribed to this form's
                // SaveParams.
                if (SaveParams != null)
                {
                    SaveParams(MachineVATParameter);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
