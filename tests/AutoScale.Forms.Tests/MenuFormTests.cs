using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.Forms;
using Common;
using Xunit;

namespace AutoScale.Forms.Tests
{
    // Each job through the form its menu code opens (BaseWindow.OnMenuClickEvent), against the SQL
    // Server stand-in; every test works on rows with its own codes.
    public class MenuFormTests
    {
        public MenuFormTests()
        {
            Mtd.MachineID = new Random().Next(100000, 900000).ToString();
            Mtd.IsUseAB = false;
        }

        static DataRow[] Rows(DataGridView dgv, string column, string value) =>
            ((DataTable)dgv.DataSource).Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r[column].ToString() == value).ToArray();

        [Fact]
        public void M046_materials_listed_and_one_added()
        {
            string tag = Ui.Tag(), old = "OLD" + tag, added = "NEW" + tag;
            Ui.Exec("INSERT INTO t_BAS_Material (PartNo, PartName, ValidFlag) VALUES (@p0, 'old one', 1)", old);
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_Material());
                var dgv = Ui.Find<DataGridView>(frm, "dgvPN");
                Assert.Single(Rows(dgv, "PartNo", old));
                var opened = Ui.Click(frm, "btnAdd", dlg =>
                {
                    Assert.IsType<frm_MaterialAndBucket_Add>(dlg);
                    Ui.Find<TextBox>(dlg, "txtPartNo").Text = added;
                    Ui.Find<TextBox>(dlg, "txtPartName").Text = "new one";
                    Ui.Find<TextBox>(dlg, "txtUnitBagWeight").Text = "25";
                    Assert.Empty(Ui.Click(dlg, "btnSave"));
                });
                Assert.Single(opened);
                Assert.Equal("new one", Rows(dgv, "PartNo", added).Single()["PartName"]);
                frm.Close();
            });
            Assert.Equal(25m, Convert.ToDecimal(Ui.Scalar("SELECT UnitBagWeight FROM t_BAS_Material WHERE PartNo = @p0", added)));
        }

        [Fact]
        public void M046_material_without_name_is_refused()
        {
            string partNo = "NONAME" + Ui.Tag();
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_Material());
                Ui.Click(frm, "btnAdd", dlg =>
                {
                    Ui.Find<TextBox>(dlg, "txtPartNo").Text = partNo;
                    // the message box is the only form the click opens; the dialog stays open
                    Assert.Single(Ui.Click(dlg, "btnSave"));
                    Assert.True(dlg.Visible);
                    Ui.Dismiss(dlg);
                });
                frm.Close();
            });
            Assert.Equal(0, Convert.ToInt32(Ui.Scalar("SELECT COUNT(*) FROM t_BAS_Material WHERE PartNo = @p0", partNo)));
        }

        [Fact]
        public void M075_formula_saved_with_its_details()
        {
            string code = "F" + Ui.Tag(), part = "P" + Ui.Tag();
            Ui.Exec("INSERT INTO t_BAS_Material (PartNo, PartName, ValidFlag) VALUES (@p0, 'pigment', 1)", part);
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_Formula());
                Ui.Find<TextBox>(frm, "txtFormulaCode").Text = code;
                Ui.Find<TextBox>(frm, "txtFormulaName").Text = "red";
                Ui.Find<TextBox>(frm, "txtFormulaGroupNo").Text = "G" + code;
                Assert.Empty(Ui.Click(frm, "btnAdd"));
                // two details typed into the grid's blank last row; a detail without a weight is refused, nothing is written
                var dgv = Ui.Find<DataGridView>(frm, "dgvEntry");
                Ui.Type(dgv, 0, "MaterialNo", part);
                Ui.Type(dgv, 0, "MaterialWeight", "120.5");
                Ui.Type(dgv, 1, "MaterialNo", part);
                Assert.Single(Ui.Click(frm, "btnSave"));
                Assert.Equal(0, Convert.ToInt32(Ui.Scalar("SELECT COUNT(*) FROM t_BAS_FormulaEntry e JOIN t_BAS_Formula f ON f.GUID = e.GUID WHERE f.FormulaCode = @p0", code)));
                Ui.Type(dgv, 1, "MaterialWeight", "30");
                Assert.Empty(Ui.Click(frm, "btnSave"));
                Assert.Equal(150.5m, Convert.ToDecimal(Rows(Ui.Find<DataGridView>(frm, "dgvFormula"), "FormulaCode", code).Single()["MaterialTotalWeight"]));
                frm.Close();
            });
            Assert.Equal(150.5m, Convert.ToDecimal(Ui.Scalar("SELECT SUM(e.MaterialWeight) FROM t_BAS_FormulaEntry e JOIN t_BAS_Formula f ON f.GUID = e.GUID WHERE f.FormulaCode = @p0 AND f.FormulaName = 'red'", code)));
        }

        [Fact]
        public void M010_work_order_added_and_its_state_changed()
        {
            string code = "W" + Ui.Tag(), guid = Guid.NewGuid().ToString(), product = "PR" + Ui.Tag();
            Ui.Exec("INSERT INTO t_BAS_Formula (GUID, FormulaCode, FormulaName, FormulaGroupNo, FormulaVersion, Authority, IsVerify) VALUES (@p0, @p1, 'wo formula', 'WG', '1', 'B', 1)", guid, code);
            Ui.Exec("INSERT INTO t_BAS_FormulaEntry (GUID, ChannelNo, BucketNo, MaterialNo, MaterialWeight) VALUES (@p0, 1, 'NO.01', 'M1', 500)", guid);
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_WorkOrder());
                Ui.Find<ComboBox>(frm, "cmbFormula").SelectedValue = guid;
                Ui.Find<TextBox>(frm, "txtProductNo").Text = product;
                Ui.Find<TextBox>(frm, "txtBatch").Text = "x";
                Assert.Single(Ui.Click(frm, "btnAdd"));
                Ui.Find<TextBox>(frm, "txtBatch").Text = "4";
                Assert.Empty(Ui.Click(frm, "btnAdd"));
                string wo = Convert.ToString(Ui.Scalar("SELECT WorkOrderNo FROM t_MFG_WorkOrder WHERE ProductNo = @p0", product));
                var dgv = Ui.Find<DataGridView>(frm, "dgvWo");
                var row = dgv.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["WorkOrderNo"].Value.ToString() == wo);
                Assert.Equal(4, Convert.ToInt32(row.Cells["BatchNum"].Value));
                dgv.CurrentCell = row.Cells["WorkOrderNo"];
                Assert.Empty(Ui.Click(frm, "btnStart"));
                Assert.Equal(2, Convert.ToInt32(Ui.Scalar("SELECT OrderState FROM t_MFG_WorkOrder WHERE WorkOrderNo = @p0", wo)));
                dgv.CurrentCell = dgv.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["WorkOrderNo"].Value.ToString() == wo).Cells["WorkOrderNo"];
                Assert.Empty(Ui.Click(frm, "btnFinish"));
                Assert.DoesNotContain(dgv.Rows.Cast<DataGridViewRow>(), r => r.Cells["WorkOrderNo"].Value.ToString() == wo);
                frm.Close();
            });
            Assert.Equal(2.0m, Convert.ToDecimal(Ui.Scalar("SELECT OrderWeight FROM t_MFG_WorkOrder WHERE ProductNo = @p0 AND OrderState = 3 AND EndTime IS NOT NULL", product)));
        }

        [Fact]
        public void M010_orders_are_the_ones_the_PC_manual_scale_takes_weighs_and_ends()
        {
            string code = "W" + Ui.Tag(), guid = Guid.NewGuid().ToString(), first = "PR" + Ui.Tag(), second = "PR" + Ui.Tag();
            Ui.Exec("INSERT INTO t_BAS_Formula (GUID, FormulaCode, FormulaName, FormulaGroupNo, FormulaVersion, Authority, IsVerify) VALUES (@p0, @p1, 'pc formula', 'WG', '1', 'B', 1)", guid, code);
            Ui.Exec("INSERT INTO t_BAS_FormulaEntry (GUID, ChannelNo, BucketNo, MaterialNo, MaterialWeight, Tolerance) VALUES (@p0, 1, 'NO.01', 'M1', 2.5, 0.1)", guid);
            // Orders other tests left unfinished would come first on the station's list.
            Ui.Exec("UPDATE t_MFG_WorkOrder SET OrderState = 3 WHERE OrderState IN (1, 2)");
            int functionType = Mtd.FunctionType, machineType = Mtd.MachineType;
            Mtd.FunctionType = 3;
            Mtd.MachineType = 99;
            try
            {
                Ui.Run(() =>
                {
                    var frm = Ui.Open(new frm_WorkOrder());
                    Ui.Find<ComboBox>(frm, "cmbFormula").SelectedValue = guid;
                    foreach (string product in new[] { first, second })
                    {
                        Ui.Find<TextBox>(frm, "txtProductNo").Text = product;
                        Ui.Find<TextBox>(frm, "txtBatch").Text = "2";
                        Assert.Empty(Ui.Click(frm, "btnAdd"));
                    }
                    frm.Close();
                });
                string wo1 = Convert.ToString(Ui.Scalar("SELECT WorkOrderNo FROM t_MFG_WorkOrder WHERE ProductNo = @p0", first));
                string wo2 = Convert.ToString(Ui.Scalar("SELECT WorkOrderNo FROM t_MFG_WorkOrder WHERE ProductNo = @p0", second));
                // ManualScalePC takes "the first producible order" with GetWorkOrder("0"): the first on its list.
                var orders = new AutoScale.BLL.ManualPC.B_WorkOrder();
                DataRow taken = orders.GetWorkOrder("0").Tables[0].Rows[0];
                Assert.Equal(wo1, taken["WorkOrderNo"]);
                Assert.Equal(wo1, new AutoScale.BLL.Forms.Manual.B_ManualScalePC().GetWOSchedule().Rows[0]["WorkOrderNo"]);
                Assert.Equal(2.5m, Convert.ToDecimal(taken["SetValue"]));

                // Each batch as MeterJudge stores it: the last one ends the order, and the next order is taken.
                for (int batch = 1; batch <= 2; batch++)
                    new AutoScale.BLL.ManualPC.B_WeighingRecord().AddWeighingRecord(new AutoScale.Model.ManualPC.WorkOrderModel
                    {
                        WorkOrderNo = wo1, ProductNo = first, CurrentBatch = batch, State = batch >= 2 ? 3 : 2, Barcode = wo1 + batch.ToString("0000"),
                        listFormulaDetails = { new AutoScale.Model.ManualPC.FormulaDetail { BucketNO = "NO.01", MaterialNO = "M1", SetValue = 2.5m, WeighingValue = 2.48m } }
                    });
                Assert.Equal(2, Convert.ToInt32(Ui.Scalar("SELECT COUNT(*) FROM t_MFG_WeighingRecordBarcode WHERE WorkOrderNo = @p0", wo1)));
                Assert.Equal(2, Convert.ToInt32(Ui.Scalar("SELECT FinishBatchNum FROM t_MFG_WorkOrder WHERE WorkOrderNo = @p0 AND OrderState = 3", wo1)));
                Assert.Equal(wo2, orders.GetWorkOrder("0").Tables[0].Rows[0]["WorkOrderNo"]);
            }
            finally
            {
                Mtd.FunctionType = functionType;
                Mtd.MachineType = machineType;
            }
        }

        [Fact]
        public void M011_finished_order_listed()
        {
            string wo = "FIN" + Ui.Tag();
            DateTime today = DateTime.Today;
            Ui.Exec("INSERT INTO t_MFG_WorkOrder (WorkOrderNo, ProductNo, TargetBatchNum, FinishBatchNum, OrderWeight, OrderState, EndTime) VALUES (@p0, 'done', 3, 3, 12.5, 3, @p1)", wo, today.AddHours(12));
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_FinishWorkOrder());
                Assert.NotEqual("frm_FinishWorkOrder", frm.Text);
                Ui.Find<DateTimePicker>(frm, "dtpFrom").Value = today;
                Ui.Find<DateTimePicker>(frm, "dtpTo").Value = today.AddDays(1).AddSeconds(-1);
                Assert.Empty(Ui.Click(frm, "btnQuery"));
                var row = Rows(Ui.Find<DataGridView>(frm, "dgvWo"), "WorkOrderNo", wo).Single();
                Assert.Equal(12.5m, Convert.ToDecimal(row["OrderWeight"]));
                frm.Close();
            });
        }

        [Fact]
        public void M072_operation_log_query_shown_in_its_viewer()
        {
            string who = "op" + Ui.Tag();
            Ui.Exec("INSERT INTO t_SYS_OperationLog (Operator, OperatingForm, OperatingType, OperatingObject, Field, OldValve, NewValue, OperatingTime) VALUES (@p0, 'frm_Material', 'Update', 'M1', 'PartName', 'a', 'b', @p1)", who, DateTime.Now);
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_Rpt_OperationLog());
                DataGridView shown = null;
                var opened = Ui.Click(frm, "btnReport", viewer =>
                {
                    Assert.IsType<AutoScale.Forms.ReportsForms.frm_Rpt_RdlcOperationLog>(viewer);
                    shown = viewer.Controls.Find("reportViewer1", true).Single().Controls.Cast<Control>()
                        .SelectMany(p => p.Controls.OfType<DataGridView>()).Single();
                    Ui.Dismiss(viewer);
                });
                Assert.Single(opened);
                Assert.Contains(((DataTable)shown.DataSource).Rows.Cast<DataRow>(), r => r["Operator"].ToString() == who && r["Field"].ToString().Contains("a -> b"));
                frm.Close();
            });
        }
    
        [Fact]
        public void M015_alarm_log_query_by_work_order_shown_in_its_viewer()
        {
            string wo = "AL" + Ui.Tag();
            Ui.Exec("INSERT INTO t_SYS_AlarmLog (AlarmCode, AlarmMsg, AlarmGroup, WorkOrderNo, Batch, AlarmTime) VALUES ('A7', 'overweight', 'Scale', @p0, 2, @p1)", wo, DateTime.Now);
            Ui.Exec("INSERT INTO t_SYS_AlarmLog (AlarmCode, AlarmMsg, AlarmGroup, WorkOrderNo, Batch, AlarmTime) VALUES ('A8', 'other order', 'Scale', @p0, 2, @p1)", wo + "X", DateTime.Now);
            Ui.Run(() =>
            {
                var frm = Ui.Open(new frm_Rpt_ErrorLog());
                Ui.Find<TextBox>(frm, "txtWorkOrderNo").Text = wo;
                DataTable shown = null;
                Assert.Single(Ui.Click(frm, "btnReport", viewer =>
                {
                    Assert.IsType<AutoScale.Forms.ReportsForms.frm_Rpt_RdlcErrorLogExport>(viewer);
                    shown = (DataTable)viewer.Controls.Find("reportViewer1", true).Single().Controls.Cast<Control>()
                        .SelectMany(p => p.Controls.OfType<DataGridView>()).Single().DataSource;
                    Ui.Dismiss(viewer);
                }));
                Assert.Equal("A7", shown.Rows.Cast<DataRow>().Single()["AlarmCode"]);
                frm.Close();
            });
        }
    }
}
