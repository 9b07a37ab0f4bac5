/*
 * Shows menu permission-level records in an editable grid and saves them back through
 * B_SystemConfig. On load, LoadMenuLevels fetches a fresh table and binds it to the grid. The Save
 * menu item commits pending edits, hands the bound table and the grid to SaveMenuLevels, reloads,
 * and then raises FinishModified so a listener can refresh. Load and save failures are shown in a
 * message box instead of being thrown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;
using AutoScale.BLL.Forms;

namespace AutoScale.Forms
{
    public partial class frm_FactoryConfigSub : FrmTemp1
    {
        public frm_FactoryConfigSub()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Each load replaces this table, and the grid is bound to it, so the user's edits land
        /// here and this is the table that gets saved.
        /// </summary>
        System.Data.DataTable dtMenuLevels = new System.Data.DataTable();

        public delegate void ParamEventArgs();
        public event ParamEventArgs FinishModified;

        private void tsmiSave2_Click(object sender, EventArgs e)
        {
            try
            {
                this.Validate();
                B_SystemConfig bll = new AutoScale.BLL.Forms.B_SystemConfig();
                bll.SaveMenuLevels(dtMenuLevels, dgvMenuLevel);
                LoadMenuLevels();
                // Raised only after both the save and the reload succeed; an exception skips the
                // notification.
                if (FinishModified != null)
                    FinishModified();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvMenuLevel_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        private void frm_FactoryConfigSub_Load(object sender, EventArgs e)
        {
            LoadMenuLevels();
        }

        private void LoadMenuLevels()
        {
            try
            {
                AutoScale.BLL.Forms.B_SystemConfig bll = new AutoScale.BLL.Forms.B_SystemConfig();
                dtMenuLevels = bll.GetMenuLevels(true);
                dgvMenuLevel.AutoGenerateColumns = false;
                dgvMenuLevel.DataSource = dtMenuLevels;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
