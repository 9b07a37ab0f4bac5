using System;
using System.Windows.Forms;
using UserAuthority.BLL;

namespace UserAuthority.FormsStyle2
{
    /// <summary>
    /// 菜单初始化: 所选群组得到全部菜单及权限 (如升级后新增的菜单), 之前的授权被覆盖
    /// </summary>
    public partial class frm_Init : Form
    {
        B_User bu = new B_User();

        public frm_Init()
        {
            InitializeComponent();
        }

        private void frm_Init_Load(object sender, EventArgs e)
        {
            try
            {
                cboGroup.DisplayMember = "GroupName";
                cboGroup.ValueMember = "GroupNo";
                cboGroup.DataSource = bu.GetGroups();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnInit_Click(object sender, EventArgs e)
        {
            if (!(cboGroup.SelectedValue is string groupNo)) return;
            if (MessageBox.Show("群组 " + groupNo + " 将得到全部菜单及权限, 确定？", "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            try
            {
                bu.GrantAll(groupNo);
                new B_Api().SetAuthorityWPFMenu();
                MessageBox.Show("菜单初始化完成");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
