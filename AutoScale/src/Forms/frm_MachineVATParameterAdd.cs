/*
 * Lets the user pick a material bucket and double-click a template parameter row to add those
 * parameters for that bucket on the current machine. On load, the combo box is filled with buckets
 * and the grid with template rows, both through the shared bm instance. The double-click handler
 * copies the selected row's cells into a MachineVATParametersModel, tags it with the chosen bucket
 * and the machine values from Mtd, and asks bm whether that bucket is already present. If it is
 * not, the model may be saved, and subscribers are notified through EndAdd and SaveParams.
 */
using AutoScale.BLL.Forms;
using AutoScale.Model;
using Common;
using System;
using System.Data;
using System.Windows.Forms;

namespace AutoScale.Forms
{
    public partial class frm_MachineVATParameterAdd : Form
    {
        public delegate void PopEventArgs();
        public delegate void SaveParamsEventArgs(MachineVATParametersModel MachineVATParameter);

        /// <summary>
        /// Raised only after a row of type 螺旋 or 皮带 has been saved.
        /// </summary>
        public event PopEventArgs EndAdd;
        /// <summary>
        /// Raised with the filled model whenever the GetChanneNo check returns false, even when the
        /// type matched neither saving branch.
        /// </summary>
        public event SaveParamsEventArgs SaveParams;
        B_MachineVATParameters bm = new B_MachineVATParameters();
        public frm_MachineVATParameterAdd()
        {
            InitializeComponent();
        }

        private void frm_MachineVATParameterAdd_Load(object sender, EventArgs e)
        {
            // Bucket loading runs first and reports its own errors; an exception from BindDGV is
            // not caught here.
            BindTM();
            BindDGV();
        }

        private void BindTM()
        {
            try
            {
                DataTable dt = bm.GetMaterialBuckets();
                this.cbTankNo.DisplayMember = "BucketNo";
                this.cbTankNo.ValueMember = "BucketNo";
                // BucketNo is both the display and value member, so cbTankNo.Text later yields the
                // bucket number stored as ChannelNo.
                this.cbTankNo.DataSource = dt;

            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }

        }

        private void BindDGV()
        {
            DataTable dt = bm.GetMachineVATTemplateParameters();
            // Only the designer's columns are shown, matched by DataPropertyName; hidden ones such
            // as the inertia columns still hold values that the double-click handler reads.
            this.dgvMaTPadd.AutoGenerateColumns = false;
            // Whole-row selection means a double-clicked cell leaves its row in SelectedRows,
            // which the save handler depends on.
            this.dgvMaTPadd.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvMaTPadd.DataSource = dt;
        }

        private void cbTankNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void dgvMaTPadd_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                string type = string.Empty;
                MachineVATParametersModel model = new MachineVATParametersModel();
                // MultiSelect is off, so at most one row is read. With nothing selected, the
                // handler returns without saving or raising events.
                if (dgvMaTPadd.SelectedRows.Count > 0)
                {
                    // A DBNull or non-numeric cell makes Convert throw; the catch below shows the
                    // message, and nothing is saved.
                    model.BigMotorRPM = Convert.ToInt32(dgvMaTPadd.SelectedRows[0].Cells["BigMotorRPM"].Value);
                    model.BigMotorHighFreouency = Convert.ToInt32(dgvMaTPadd.SelectedRows[0].Cells["BigMotorHighFreouency"].Value);
                    model.BigMotorLowFreouency = Convert.ToInt32(dgvMaTPadd.SelectedRows[0].Cells["BigMotorLowFreouency"].Value);
                    model.BigMotorReductionRatio = Convert.ToInt32(dgvMaTPadd.SelectedRows[0].Cells["BigMotorReductionRatio"].Value);
                    model.SmallMotorRPM = Convert.ToInt32(dgvMaTPadd.SelectedRows[0].Cells["SmallMotorRPM"].Value);
                    model.SmallMotorFreouency = Convert.ToInt32(dgvMaTPadd.SelectedRows[0].Cells["SmallMotorFreouency"].Value);
                    model.SmallMotorReductionRatio = Convert.ToInt32(dgvMaTPadd.SelectedRows[0].Cells["SmallMotorReductionRatio"].Value);
                    model.FirstSpeed = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["FirstSpeed"].Value);
                    model.SecondSpeed = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["SecondSpeed"].Value);
                    model.ThirdSpeed = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["ThirdSpeed"].Value);
                    model.InchingSpeed = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["InchingSpeed"].Value);
                    model.SecondTime = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["SecondTime"].Value);
                    model.ThirdTime = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["ThirdTime"].Value);
                    model.InchingTime = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["InchingTime"].Value);
                    model.FirstAngle= Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["FirstAngle"].Value);
                    model.SecondAngle= Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["SecondAngle"].Value);
                    model.ThirdAngle= Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["ThirdAngle"].Value);

                    model.FirstInertia = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["FirstInertia"].Value);
                    model.SecondInertia = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["SecondInertia"].Value);
                    model.ThirdInertia = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["ThirdInertia"].Value);
                    model.InchingInertia = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["InchingInertia"].Value);
                    model.BigMotorAngle = Convert.ToDecimal(dgvMaTPadd.SelectedRows[0].Cells["BigMotorAngle"].Value);
                    // If no bucket is selected, this is an empty string.
                    model.ChannelNo = this.cbTankNo.Text;
                    type = Convert.ToString(dgvMaTPadd.SelectedRows[0].Cells["SpiralType"].Value);

                    model.Corp = Mtd.BU_Code;
                    // MachineID and MachineCode both come from Mtd.MachineID and must parse as an
                    // integer.
                    model.MachineID = Convert.ToInt32(Mtd.MachineID);
                    model.MachineCode = Convert.ToInt32(Mtd.MachineID);
                }
                else
                {
                    return;
                }

                // A true result shows an "already added" message, and nothing is saved or raised.
                if (bm.GetChanneNo(model))
                {
                    MessageBox.Show("该桶已添加");
                }
                else
                {
                    // Both known types save and raise EndAdd the same way. For any other type, the
                    // save and EndAdd are skipped, but SaveParams still fires.
                    if (type == "螺旋")
                    {
                        bm.AddMachineVATTemplateParameter(model);
                        if (EndAdd != null) EndAdd();
                    }
                    else if (type == "皮带")
                    {
                        bm.AddMachineVATTemplateParameter(model);
                        if (EndAdd != null) EndAdd();
                    }

                    if (SaveParams != null)
                    {
                        SaveParams(model);//调用存储事件
                    }
                }
            }
            catch (Exception x)
            {
                // Conversion errors and failures from bm calls all end here as a message box.
                MessageBox.Show(x.Message);
            }

        }
    }
}
