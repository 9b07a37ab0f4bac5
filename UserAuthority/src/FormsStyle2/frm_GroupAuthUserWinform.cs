using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using UserAuthority.BLL;
using UserAuthority.Model;

namespace UserAuthority.FormsStyle2
{
    /// <summary>
    /// 用户群组授权: 勾选群组可用的菜单及菜单下的权限 (按钮), 保存后重写该群组的授权
    /// </summary>
    public partial class frm_GroupAuthUserWinform : Form
    {
        B_User bu = new B_User();

        public frm_GroupAuthUserWinform()
        {
            InitializeComponent();
        }

        private void frm_GroupAuthUserWinform_Load(object sender, EventArgs e)
        {
            try
            {
                BindTree();
                cboGroup.DisplayMember = "GroupName";
                cboGroup.ValueMember = "GroupNo";
                cboGroup.DataSource = bu.GetGroups();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 菜单树: 菜单节点 Tag 为菜单编号, 其下权限节点 Tag 为 AuthModel
        /// </summary>
        private void BindTree()
        {
            tvAuth.Nodes.Clear();
            Dictionary<string, TreeNode> nodes = new Dictionary<string, TreeNode>();
            DataTable dtMenu = bu.GetAllMenus();
            foreach (DataRow dr in dtMenu.Rows)
            {
                nodes[dr["MenuNo"].ToString()] = new TreeNode(dr["MenuText"] + " (" + dr["MenuNo"] + ")") { Tag = dr["MenuNo"].ToString() };
            }
            foreach (DataRow dr in dtMenu.Rows)
            {
                TreeNode parent;
                if (nodes.TryGetValue(dr["ParentNo"].ToString(), out parent))
                    parent.Nodes.Add(nodes[dr["MenuNo"].ToString()]);
                else
                    tvAuth.Nodes.Add(nodes[dr["MenuNo"].ToString()]);
            }
            foreach (DataRow dr in bu.GetMenuAuths().Rows)
            {
                TreeNode menu;
                if (!nodes.TryGetValue(dr["MenuNo"].ToString(), out menu)) continue;
                AuthModel auth = new AuthModel { MenuNo = dr["MenuNo"].ToString(), AuthNo = dr["AuthNo"].ToString(), AuthName = dr["AuthName"].ToString() };
                menu.Nodes.Add(new TreeNode(auth.AuthName + " [" + auth.AuthNo + "]") { Tag = auth });
            }
            tvAuth.ExpandAll();
        }

        private IEnumerable<TreeNode> AllNodes(TreeNodeCollection pNodes)
        {
            foreach (TreeNode n in pNodes)
            {
                yield return n;
                foreach (TreeNode c in AllNodes(n.Nodes))
                    yield return c;
            }
        }

        private void cboGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!(cboGroup.SelectedValue is string groupNo)) return;
                HashSet<string> menus = new HashSet<string>(bu.GetGroupMenus(groupNo).AsEnumerable().Select(r => r["MenuNo"].ToString()));
                HashSet<string> auths = new HashSet<string>(bu.GetGroupAuths(groupNo).AsEnumerable().Select(r => r["MenuNo"] + "|" + r["AuthNo"]));
                foreach (TreeNode n in AllNodes(tvAuth.Nodes))
                {
                    AuthModel auth = n.Tag as AuthModel;
                    n.Checked = auth != null ? auths.Contains(auth.MenuNo + "|" + auth.AuthNo) : menus.Contains(n.Tag.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(cboGroup.SelectedValue is string groupNo)) return;
                List<TreeNode> checkedNodes = AllNodes(tvAuth.Nodes).Where(n => n.Checked).ToList();
                bu.SaveGroupAuth(groupNo,
                    checkedNodes.Where(n => n.Tag is string).Select(n => (string)n.Tag).ToList(),
                    checkedNodes.Select(n => n.Tag).OfType<AuthModel>().ToList());
                MessageBox.Show("已保存");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
