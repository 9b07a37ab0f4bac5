using System;
using System.Windows.Forms;
using UserAuthority.BLL;

namespace UserAuthority.FormsStyle2
{
    /// <summary>
    /// 指纹管理: 记下用户在指纹机上登记的指纹编号, 或清除
    /// </summary>
    public partial class frm_UserFingerManage : Form
    {
        B_User bu = new B_User();

        public frm_UserFingerManage()
        {
            InitializeComponent();
        }

        private void frm_UserFingerManage_Load(object sender, EventArgs e)
        {
            try
            {
                BindUsers();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BindUsers()
        {
            dgv1.AutoGenerateColumns = false;
            dgv1.DataSource = bu.GetUsers();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SetFinger((int)numFingerID.Value);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            SetFinger(null);
        }

        private void SetFinger(int? pFingerID)
        {
            try
            {
                if (dgv1.SelectedRows.Count == 0) return;
                bu.SetFingerID(dgv1.SelectedRows[0].Cells["UserName"].Value.ToString(), pFingerID);
                BindUsers();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
