using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using Common;

namespace AutoScale.Forms
{
    /// <summary>
    /// 修改料桶参数 (料桶默认参数画面 M060 的右键修改): 画面选中行的各参数
    /// </summary>
    public partial class frm_MachineVATParametersEdit : Form
    {
        public delegate void SaveParamsEventArgs(MachineVATParametersModel MachineVATParameter);
        /// <summary>
        /// 存档后把参数传给开启的画面
        /// </summary>
        public event SaveParamsEventArgs SaveParams;
        B_MachineVATParameters bm = new B_MachineVATParameters();
        MachineVATParametersModel model;
        /// <summary>
        /// 可改的参数 (同料桶默认参数画面的栏位)
        /// </summary>
        static readonly string[] Fields = { "BigMotorRPM", "BigMotorHighFreouency", "BigMotorLowFreouency", "BigMotorReductionRatio", "SmallMotorRPM", "SmallMotorFreouency", "SmallMotorReductionRatio",
            "FirstSpeed", "SecondSpeed", "ThirdSpeed", "InchingSpeed", "FirstAngle", "SecondAngle", "ThirdAngle", "SecondTime", "ThirdTime", "InchingTime" };
        Dictionary<string, TextBox> boxes = new Dictionary<string, TextBox>();

        public frm_MachineVATParametersEdit(MachineVATParametersModel MachineVATParameter)
        {
            model = MachineVATParameter;
            InitializeComponent();
            lblChannelNo.Text = model.ChannelNo;
            foreach (string f in Fields)
                boxes[f].Text = Convert.ToString(typeof(MachineVATParametersModel).GetProperty(f).GetValue(model, null));
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (string f in Fields)
                {
                    var p = typeof(MachineVATParametersModel).GetProperty(f);
                    decimal d;
                    if (!decimal.TryParse(boxes[f].Text, out d))
                    {
                        MessageBox.Show(f + " 须为数字");
                        boxes[f].Focus();
                        return;
                    }
                    p.SetValue(model, p.PropertyType == typeof(int) ? (object)Convert.ToInt32(d) : d, null);
                }
                model.Corp = Mtd.BU_Code;
                model.MachineID = Convert.ToInt32(Mtd.MachineID);
                model.MachineCode = Convert.ToInt32(Mtd.MachineID);
                bm.UpdateMachineVATParameters(model);
                if (SaveParams != null) SaveParams(model);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 设计器
        private TableLayoutPanel tlp;
        private Label lblChannelNo;
        private Button btnSave;

        private void InitializeComponent()
        {
            this.tlp = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Name = "tlp" };
            this.tlp.Controls.Add(new Label { Name = "lblChannel", Text = "料桶", AutoSize = true });
            this.lblChannelNo = new Label { Name = "lblChannelNo", AutoSize = true };
            this.tlp.Controls.Add(this.lblChannelNo);
            foreach (string f in Fields)
            {
                this.tlp.Controls.Add(new Label { Name = "lbl" + f, Text = f, AutoSize = true, Anchor = AnchorStyles.Left });
                boxes[f] = new TextBox { Name = "txt" + f, Dock = DockStyle.Fill };
                this.tlp.Controls.Add(boxes[f]);
            }
            this.btnSave = new Button { Name = "btnSave", Text = "保存" };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.tlp.Controls.Add(this.btnSave);
            this.Controls.Add(this.tlp);
            this.ClientSize = new System.Drawing.Size(380, 560);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "frm_MachineVATParametersEdit";
            this.Text = "修改料桶参数";
        }
        #endregion
    }
}
