/*
 * Shows a read-only grid of one work order's formula rows, loaded when the form opens. The
 * constructor stores the order number and applies the inherited styling and sizing. The Load
 * handler sets the language text and hides the channel and speed columns in one machine mode. It
 * then binds the grid and adjusts number formats, and any failure shows the message and sets the
 * dialog result to Cancel.
 */
using AutoScale.BLL.Forms;
using System;
using System.Linq;
using System.Windows.Forms;
using Common;

namespace AutoScale.Forms
{
    public partial class frm_WorkOrderFormula : AutoScale.Forms.frmTemplates.FrmTemp1
    {
        string WorkOrderNo = string.Empty;

        public frm_WorkOrderFormula(string _WorkOrderNo)
        {
            WorkOrderNo = _WorkOrderNo;
            InitializeComponent();
            if (!DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        private void frm_WorkOrderFormula_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
                SetLanguage();

                if (Common.Mtd.FunctionType == 3 && Common.Mtd.MachineType == 99)//传感器
                {
                    ChannelNo.Visible = false;
                    Speed2.Visible = false; Speed3.Visible = false;
                    Inching.Visible = false; DropDiff.Visible = false;
                    // Runs after SetLanguage so it edits whatever header text that call leaves;
                    // headers without "(g)" stay unchanged.
                    if (MaterialWeight.HeaderText.Contains("(g)")) MaterialWeight.HeaderText = MaterialWeight.HeaderText.Replace("(g)", "(kg)");
                    if (Tolerance.HeaderText.Contains("(g)")) Tolerance.HeaderText = Tolerance.HeaderText.Replace("(g)", "(kg)");
                    MaterialWeight.DefaultCellStyle.Format = "0.0000";
                    Tolerance.DefaultCellStyle.Format = "0.0000";
                }

                //绑定配方值
                B_WorkOrder objB_WorkOrder = new B_WorkOrder();
                // Turned off so only the designer's columns, matched by DataPropertyName, appear.
                dgvWoFormula.AutoGenerateColumns = false;
                dgvWoFormula.DataSource = objB_WorkOrder.GetWorkOrderFormula(WorkOrderNo, null);
                //区间控制
                if (Mtd.MeterDigits == 3)
                {
                    // Overrides both the N1 and four-decimal formats, so 12.46 displays as 12.
                    MaterialWeight.DefaultCellStyle.Format = "0";
                    Speed2.DefaultCellStyle.Format = "0"; Speed3.DefaultCellStyle.Format = "0";
                    Inching.DefaultCellStyle.Format = "0"; DropDiff.DefaultCellStyle.Format = "0";
                    Tolerance.DefaultCellStyle.Format = "0";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Setting DialogResult closes the form when it was shown with ShowDialog.
                DialogResult = DialogResult.Cancel;
            }
        }
    }
}
