using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.Forms;
using Common;
using Xunit;

namespace AutoScale.Forms.Tests
{
    // Faults seen when the menu forms were run as a user runs them (each through the form its menu code opens).
    public class FormFaultTests
    {
        public FormFaultTests()
        {
            Mtd.MachineID = new Random().Next(100000, 900000).ToString();
            Mtd.IsUseAB = false;
        }

        static DataGridViewRow Row(DataGridView dgv, string column, string value) =>
            dgv.Rows.Cast<DataGridViewRow>().SingleOrDefault(r => Convert.ToString(r.Cells[column].Value) == value);

        [Fact]
        public void M010_lists_only_this_machines_orders_below_the_toolbar()
        {
            string mine = "WM" + Ui.Tag(), other = "WO" + Ui.Tag();
            foreach (var wo in new[] { Tuple.Create(mine, Mtd.MachineID), Tuple.Create(other, Mtd.MachineID + "1") })
                Ui.Exec("INSERT INTO t_MFG_WorkOrder (WorkOrderNo, TargetBatchNum, OrderState, SortID, MachineID, MachineCode) VALUES (@p0, 2, 1, 1, @p1, @p1)", wo.Item1, int.Parse(wo.Item2));
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_WorkOrder());
                var dgv = Ui.Find<DataGridView>(frm, "dgvWo");
                Assert.NotNull(Row(dgv, "WorkOrderNo", mine));
                Assert.Null(Row(dgv, "WorkOrderNo", other));
                Assert.True(dgv.Top >= frm.Controls.Find("toolStrip1", false).Single().Bottom);
                frm.Close();
            });
        }

        [Fact]
        public void M072_report_with_from_after_to_is_refused_and_opens_no_viewer()
        {
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_Rpt_OperationLog());
                Ui.Find<DateTimePicker>(frm, "dtpFrom").Value = DateTime.Today.AddDays(1);
                Ui.Find<DateTimePicker>(frm, "dtpTo").Value = DateTime.Today;
                var opened = Ui.Click(frm, "btnReport");
                Assert.Contains("开始时间不能晚于结束时间", Ui.Describe(opened.Single()));
                frm.Close();
            });
        }

        [Fact]
        public void M046_deleted_material_is_gone_after_save()
        {
            string part = "DEL" + Ui.Tag();
            Ui.Exec("INSERT INTO t_BAS_Material (PartNo, PartName, ValidFlag) VALUES (@p0, 'to delete', 1)", part);
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_Material());
                var dgv = Ui.Find<DataGridView>(frm, "dgvPN");
                dgv.ClearSelection();
                Row(dgv, "PartNo", part).Selected = true;
                Assert.Empty(Ui.Click(frm, "btnDelete"));
                Assert.Empty(Ui.Click(frm, "btnSave"));
                Assert.Null(Row(dgv, "PartNo", part));
                frm.Close();
            });
            Assert.Equal(0, Convert.ToInt32(Ui.Scalar("SELECT COUNT(*) FROM t_BAS_Material WHERE PartNo = @p0", part)));
        }

        [Fact]
        public void M003_bucket_material_picked_in_its_combo_cell_is_saved_as_its_part_no()
        {
            string part = "CB" + Ui.Tag(), bucket = "B" + Ui.Tag();
            Ui.Exec("INSERT INTO t_BAS_Material (PartNo, PartName, ValidFlag) VALUES (@p0, 'picked', 1)", part);
            Ui.Exec("INSERT INTO t_BAS_Bucket (BucketNo, MachineID, MachineCode) VALUES (@p0, @p1, @p1)", bucket, int.Parse(Mtd.MachineID));
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_MaterialAndBucket());
                var dgv = Ui.Find<DataGridView>(frm, "dgvBucket");
                dgv.CurrentCell = dgv.Rows[0].Cells["cbPartNo"];
                Assert.True(dgv.BeginEdit(false));
                var combo = (ComboBox)dgv.EditingControl;
                combo.SelectedIndex = combo.Items.Cast<DataRowView>().ToList().FindIndex(r => r["PartNo"].ToString() == part);
                dgv.EndEdit();
                var save = (ToolStripMenuItem)typeof(frm_MaterialAndBucket).GetField("tsmSaveBucket", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(frm);
                Assert.Empty(Ui.Watch(save.PerformClick));
                frm.Close();
            });
            Assert.Equal(part, Ui.Scalar("SELECT PartNo FROM t_BAS_Bucket WHERE BucketNo = @p0", bucket));
        }

        [Fact]
        public void M004_A_group_user_adds_an_A_formula()
        {
            string code = "FA" + Ui.Tag();
            string group = UserAuthority.Common.Mtd.UserGroupNo;
            UserAuthority.Common.Mtd.UserGroupNo = "LEVEL-1A";
            try
            {
                Ui.Run(() =>
                {
                    var frm = Ui.Open(new frm_FormulaB());
                    Ui.Find<TextBox>(frm, "txtFormulaCode").Text = code;
                    Assert.Empty(Ui.Click(frm, "btnAdd"));
                    frm.Close();
                });
            }
            finally { UserAuthority.Common.Mtd.UserGroupNo = group; }
            Assert.Equal("A", Ui.Scalar("SELECT Authority FROM t_BAS_Formula WHERE FormulaCode = @p0", code));
        }

        [Fact]
        public void M004_A_formula_listed_first_shows_its_entries_when_a_B_formula_is_added_or_relinked()
        {
            // "0A" sorts before the other A formulas, so the first one listed (selected on open) has one entry.
            string code = "0A" + Ui.Tag(), guid = Guid.NewGuid().ToString();
            Ui.Exec("INSERT INTO t_BAS_Formula (GUID, FormulaCode, FormulaName, FormulaGroupNo, FormulaVersion, Authority, IsVerify) VALUES (@p0, @p1, @p1, 'G', '1', 'A', 1)", guid, code);
            Ui.Exec("INSERT INTO t_BAS_FormulaEntry (GUID, ChannelNo, BucketNo, MaterialNo, MaterialWeight, MachineCode, Speed2, Speed3, Inching, DropDiff, Tolerance) " +
                "VALUES (@p0, 1, 'NO.01', @p1, 100, 1, 0.2, 0.1, 0.01, 0.005, 0.002)", guid, "P" + code);
            Ui.Run(() =>
            {
                foreach (var pair in new[] { Tuple.Create<Form, string>(new frm_FormulaAChange(new FormulaModel { FormulaCode = "B" + code }), "cmbNFormulaCodeA"), Tuple.Create<Form, string>(new frm_FormulaAdd_B(""), "cbFormulaA") })
                {
                    var frm = Ui.Open(pair.Item1);
                    string first = Convert.ToString(Ui.Find<ComboBox>(frm, pair.Item2).SelectedValue);
                    Assert.StartsWith("0A", first);
                    Assert.Equal(new[] { "P" + first }, Ui.Find<DataGridView>(frm, "dgvFormulaEntry").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => Convert.ToString(r.Cells["MaterialNo"].Value)));
                    frm.Close();
                }
            });
        }

        [Fact]
        public void M008_quantity_typed_then_saved_is_booked_and_a_negative_one_refused()
        {
            string bucket = "B" + Ui.Tag();
            Ui.Exec("INSERT INTO t_BAS_BucketStock (BucketNo, MaterialNo, Qty, Validflag, CreateTime) VALUES (@p0, 'M1', 10, 1, GETDATE())", bucket);
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_BucketStockAdjust());
                var dgv = Ui.Find<DataGridView>(frm, "dgvStock");
                Ui.Type(dgv, Row(dgv, "BucketNo", bucket).Index, "Qty", "-1");
                Assert.Contains("库存数不能为空或负数", Ui.Describe(Ui.Click(frm, "btnSave").Single()));
                Ui.Type(dgv, Row(dgv, "BucketNo", bucket).Index, "Qty", "25");
                Assert.Empty(Ui.Click(frm, "btnSave"));
                frm.Close();
            });
            Assert.Equal(25m, Convert.ToDecimal(Ui.Scalar("SELECT SUM(Qty) FROM t_BAS_BucketStock WHERE BucketNo = @p0", bucket)));
        }

        [Fact]
        public void M055_column_hidden_is_hidden_in_M056()
        {
            string xml = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML/ReportColumnDisplay.xml"), shipped = System.IO.File.ReadAllText(xml);
            Mtd.Language = "en-US";
            try
            {
                Ui.Run(() =>
                {
                    var m055 = Ui.Open(new frm_ReportView());
                    Ui.Find<ComboBox>(m055, "cmbReportNames").SelectedValue = "frm_PrintBarcodedgvWeighing";
                    var dgv = Ui.Find<DataGridView>(m055, "dgvReportColumnVisible");
                    typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(dgv, new object[] { new DataGridViewCellEventArgs(dgv.Columns["ColumnVisible"].Index, Row(dgv, "ColumnName", "Barcode").Index) });
                    m055.Close();
                    var m056 = Ui.Open(new frm_PrintBarcode());
                    Assert.False(Ui.Find<DataGridView>(m056, "dgvWeighing").Columns["Barcode"].Visible);
                    Assert.True(Ui.Find<DataGridView>(m056, "dgvWeighing").Columns["Batch"].Visible);
                    m056.Close();
                });
            }
            finally { System.IO.File.WriteAllText(xml, shipped); Mtd.Language = null; }
        }
    }
}
