using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.BLL.Forms;

namespace AutoScale.Forms
{
    /// <summary>
    /// 新增原料 (原料及料桶画面 M003 / 原料画面 M046 的右键新增)
    /// </summary>
    public partial class frm_MaterialAndBucket_Add : Form
    {
        public delegate void PopEventArgs();
        /// <summary>
        /// 新增一笔原料后通知开启的画面重绑原料
        /// </summary>
        public event PopEventArgs EndAddPart;
        B_MaterialAndBucket bll = new B_MaterialAndBucket();

        public frm_MaterialAndBucket_Add()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // 料号, 品名必填
                if (txtPartNo.Text.Trim() == "" || txtPartName.Text.Trim() == "")
                {
                    MessageBox.Show("料号及品名不能为空");
                    return;
                }
                decimal bagWeight = 0;
                int usefulLife = 0;
                if ((txtUnitBagWeight.Text.Trim() != "" && !decimal.TryParse(txtUnitBagWeight.Text, out bagWeight))
                    || (txtUsefulLife.Text.Trim() != "" && !int.TryParse(txtUsefulLife.Text, out usefulLife)))
                {
                    MessageBox.Show("包装重量及有效天数须为数字");
                    return;
                }
                DataTable dt = bll.GetMaterials();
                if (dt.AsEnumerable().Any(r => r["PartNo"].ToString() == txtPartNo.Text.Trim()))
                {
                    MessageBox.Show("料号已存在");
                    return;
                }
                DataRow row = dt.NewRow();
                row["PartNo"] = txtPartNo.Text.Trim();
                row["PartName"] = txtPartName.Text.Trim();
                row["PartClass"] = txtPartClass.Text.Trim();
                row["Units"] = txtUnits.Text.Trim();
                row["UnitBagWeight"] = bagWeight;
                row["UsefulLife"] = usefulLife;
                row["Notes"] = txtNotes.Text.Trim();
                row["ValidFlag"] = true;
                dt.Rows.Add(row);
                bll.SaveParts(dt, null);
                if (EndAddPart != null) EndAddPart();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region 设计器
        private TableLayoutPanel tlp;
        private TextBox txtPartNo, txtPartName, txtPartClass, txtUnits, txtUnitBagWeight, txtUsefulLife, txtNotes;
        private Button btnSave, btnCancel;

        private void InitializeComponent()
        {
            this.tlp = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Name = "tlp" };
            this.txtPartNo = AddRow("lblPartNo", "料号", "txtPartNo");
            this.txtPartName = AddRow("lblPartName", "品名", "txtPartName");
            this.txtPartClass = AddRow("lblPartClass", "类别", "txtPartClass");
            this.txtUnits = AddRow("lblUnits", "单位", "txtUnits");
            this.txtUnitBagWeight = AddRow("lblUnitBagWeight", "包装重量", "txtUnitBagWeight");
            this.txtUsefulLife = AddRow("lblUsefulLife", "有效天数", "txtUsefulLife");
            this.txtNotes = AddRow("lblNotes", "备注", "txtNotes");
            this.btnSave = new Button { Name = "btnSave", Text = "保存" };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnCancel = new Button { Name = "btnCancel", Text = "取消" };
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.tlp.Controls.Add(this.btnSave);
            this.tlp.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tlp);
            this.ClientSize = new System.Drawing.Size(360, 300);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "frm_MaterialAndBucket_Add";
            this.Text = "新增原料";
        }

        private TextBox AddRow(string labelName, string label, string name)
        {
            TextBox txt = new TextBox { Name = name, Dock = DockStyle.Fill };
            this.tlp.Controls.Add(new Label { Name = labelName, Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            this.tlp.Controls.Add(txt);
            return txt;
        }
        #endregion
    }
}
