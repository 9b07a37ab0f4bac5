using System;
using System.Data;
using System.Windows.Forms;
using UserAuthority.BLL;

namespace UserAuthority.FormsStyle2
{
    /// <summary>
    /// 用户群组适配: 选中的用户归入所选群组 (空白为取消适配, 登录后用 DEFAULT 群组)
    /// </summary>
    public partial class frm_UserGroupMapping : Form
    {
        B_User bu = new B_User();

        public frm_UserGroupMapping()
        {
            InitializeComponent();
        }

        private void frm_UserGroupMapping_Load(object sender, EventArgs e)
        {
            try
            {
                DataTable dt = bu.GetGroups();
                DataRow dr = dt.NewRow();
                dr["GroupNo"] = "";
                dr["GroupName"] = "";
                dt.Rows.InsertAt(dr, 0);
                cboGroup.DisplayMember = "GroupName";
                cboGroup.ValueMember = "GroupNo";
                cboGroup.DataSource = dt;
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

        private void dgv1_SelectionChanged(object sender, EventArgs e)
        {
            if (dgv1.SelectedRows.Count == 0 || cboGroup.DataSource == null) return;
            cboGroup.SelectedValue = dgv1.SelectedRows[0].Cells["GroupNo"].Value.ToString();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgv1.SelectedRows.Count == 0) return;
                bu.SetUserGroup(dgv1.SelectedRows[0].Cells["UserName"].Value.ToString(), (cboGroup.SelectedValue ?? "").ToString());
                BindUsers();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
