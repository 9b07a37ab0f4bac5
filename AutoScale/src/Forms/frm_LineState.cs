using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.Forms.frmTemplates;
using CustomScale.Business.Common.SystemManage.SystemClass;
using DriverServiceEx;
using DriverServiceEx.Device;

namespace AutoScale.Forms
{
    /// <summary>
    /// 产线点位的状态 (自动线的 IOState 与手动画面 Manual, 经 HostDialogs 打开): 产线通道中所列分组 (不列时为全部分组)
    /// 的点位 (Station 不空时只取 Name 为该工位桶号的点位), 经驱动服务端 (SubsystemSetting.ISubServer) 读出的值
    /// (数值除以 10^DecimalDigit); 载入时逐组读一次, 刷新时重读
    /// </summary>
    public partial class frm_LineState : FrmTemp1
    {
        readonly List<ISubGroup> groups = new List<ISubGroup>();
        readonly string station;
        DataTable dtItems = new DataTable();

        public frm_LineState(string Title, Channel<Group<Item>> Line, string Station, params string[] GroupNames)
        {
            InitializeComponent();
            Text = Title;
            station = Station;
            foreach (string column in new[] { "Group", "Name", "Type", "ClientHandle", "Value" })
                dtItems.Columns.Add(column);
            foreach (Group<Item> group in (Line?.ListItems ?? new List<Group<Item>>()).Where(g => GroupNames.Length == 0 || GroupNames.Contains(g.Name)))
            {
                ISubGroup subGroup = SubsystemSetting.ISubServer.CreateGroup(group);
                int next = groups.Count + 1;
                subGroup.AsyncReadComplete += (ItemValues, requestHandle) =>
                {
                    ValuesRead(group.Name, ItemValues);
                    ReadValues(next);
                };
                groups.Add(subGroup);
                foreach (Item item in Items(group))
                    dtItems.Rows.Add(group.Name, item.Name, item.Type, item.ClientHandle, "");
            }
        }

        private IEnumerable<Item> Items(Group<Item> group)
        {
            return group.ListItems.Where(i => station == null || i.Name == station);
        }

        private void frm_LineState_Load(object sender, EventArgs e)
        {
            fromInitialize();
            dgvItems.DataSource = dtItems;
            dgvItems.Columns["ClientHandle"].Visible = false;
            ReadValues();
        }

        /// <summary>
        /// 从第 Index 个分组起逐组读取: 一组读完 (AsyncReadComplete) 再读下一组, 驱动服务端每次只扫一组的点位
        /// </summary>
        private void ReadValues(int Index = 0)
        {
            if (Index >= groups.Count || IsDisposed) return;
            try
            {
                groups[Index].AsyncRead(Items(groups[Index].DeviceGroup).ToArray(), groups[Index].DeviceGroup.TransactionID);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Communication);
                ReadValues(Index + 1);
            }
        }

        /// <summary>读取完成 (驱动服务端的线程): 交给画面的线程显示; 画面已关闭时略过</summary>
        private void ValuesRead(string GroupName, Item[] ItemValues)
        {
            try
            {
                BeginInvoke(new Action(() => ShowValues(GroupName, ItemValues)));
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ObjectDisposedException)
            {
            }
        }

        private void ShowValues(string GroupName, Item[] ItemValues)
        {
            foreach (Item value in ItemValues ?? new Item[0])
                foreach (DataRow row in dtItems.Rows)
                    if (row["Group"].ToString() == GroupName && row["ClientHandle"].ToString() == value.ClientHandle.ToString())
                        row["Value"] = !value.ResultID ? "" : value.DecimalDigit > 0 ? (value.DecimalValue / Math.Pow(10, value.DecimalDigit)).ToString() : Convert.ToString(value.Value);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            ReadValues();
        }

        #region 设计器
        private FlowLayoutPanel pnlTop;
        private Button btnRefresh;
        private DataGridView dgvItems;

        private void InitializeComponent()
        {
            this.pnlTop = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Name = "pnlTop" };
            this.btnRefresh = new Button { Name = "btnRefresh", Text = "刷新" };
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            this.pnlTop.Controls.Add(this.btnRefresh);
            this.dgvItems = new DataGridView { Name = "dgvItems", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            this.Controls.Add(this.dgvItems);
            this.Controls.Add(this.pnlTop);
            this.ClientSize = new System.Drawing.Size(700, 500);
            this.Name = "frm_LineState";
            this.Load += new EventHandler(this.frm_LineState_Load);
        }
        #endregion
    }
}
