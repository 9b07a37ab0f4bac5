using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using AutoScale.Model.ManualPC;
using Common;
using Xunit;
using WorkOrderModel = AutoScale.Model.WorkOrderModel;

namespace AutoScale.Tests
{
    public class WorkOrderTests
    {
        static string AddOrder(string formulaGuid, string productNo, int batches, int machineId, int machineCode)
        {
            var model = new WorkOrderModel
            {
                FormDate2 = DateTime.Today, ProductNo = productNo, FormulaGUID = formulaGuid, OrderBatchNum = batches,
                MachineID = machineId, MachineCode = machineCode, Authority = "B", FormulaGUIDA = ""
            };
            new B_WorkOrder().AddWorkOrder(model);
            return model.WorkOrderNo;
        }

        static DataRow[] Queue(params string[] orders) =>
            new B_MainForm().GetWorkOrderList().Rows.Cast<DataRow>().Where(r => orders.Contains(r["WorkOrderNo"].ToString())).ToArray();

        [Fact]
        public void OrdersQueueUpRunEndAndJumpTheQueue()
        {
            int m = Seed.Machine();
            string t = Seed.Tag();
            string guid = Seed.Formula("F" + t, "B", "G" + t, ("NO.01", "P1" + t, 250m, m), ("NO.02", "P2" + t, 100m, m));
            string wo1 = AddOrder(guid, "F" + t, 3, m, m), wo2 = AddOrder(guid, "F" + t, 2, m, m);
            var bll = new B_WorkOrder();

            Assert.Equal(new[] { wo1, wo2 }, Queue(wo1, wo2).Select(r => r["WorkOrderNo"].ToString()));
            Assert.All(Queue(wo1, wo2), r => Assert.Equal("1", r["OrderState"].ToString()));
            Assert.Equal("F" + t, Queue(wo1)[0]["FormulaCode"]);
            Assert.Equal(3, Convert.ToInt32(Queue(wo1)[0]["BatchNum"]));

            // The next order's entries, one per bucket, in kg.
            DataTable next = bll.GetWorkOrder().Tables[0];
            Assert.Equal(new[] { wo1, wo1 }, next.Rows.Cast<DataRow>().Select(r => r["WorkOrderNo"].ToString()));
            Assert.Equal(new[] { "NO.01", "NO.02" }, next.Rows.Cast<DataRow>().Select(r => r["ChannelNo"].ToString()));
            Assert.Equal(new[] { 0.25m, 0.1m }, next.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["SetValue"])));
            Assert.Equal(1, Convert.ToInt32(next.Rows[0]["CurrentBatch"]));

            // Running first; a restart puts running orders back to waiting.
            Assert.True(bll.UpdateWorkOrderState(wo2, 2));
            Assert.Equal(new[] { wo2, wo1 }, Queue(wo1, wo2).Select(r => r["WorkOrderNo"].ToString()));
            Assert.Equal(wo2, bll.GetWorkOrder().Tables[0].Rows[0]["WorkOrderNo"]);
            Assert.True(bll.UpdateWorkOrderState("", 1));
            Assert.Equal("1", Queue(wo2)[0]["OrderState"].ToString());
            Assert.False(bll.UpdateWorkOrderState("NONE" + t, 2));

            // A switched order goes back to waiting, marked to jump ahead of the queue.
            Assert.True(new B_MainForm().CanJumpOrderQueue());
            new B_MainForm().UpdateJumpState(wo2);
            Assert.Equal(wo2, bll.GetWorkOrder().Tables[0].Rows[0]["WorkOrderNo"]);

            // Ending early keeps the batches done as the target.
            bll.UpdateWorkOrder(new WorkOrderModel { WorkOrderNo = wo2, TargetBatchNum = 1 });
            Assert.Empty(Queue(wo2));
            DataRow done = bll.GetFinishedWorkOrder(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1)).Rows.Cast<DataRow>().Single(r => r["WorkOrderNo"].ToString() == wo2);
            Assert.Equal(1, Convert.ToInt32(done["TargetBatchNum"]));
            Assert.Equal(wo1, bll.GetWorkOrder().Tables[0].Rows[0]["WorkOrderNo"]);
        }

        [Fact]
        public void TheManualScaleRowsConvertToFormulaDetails()
        {
            int m = Seed.Machine();
            int code = Seed.Id();
            string t = Seed.Tag();
            string guid = Seed.Formula("F" + t, "B", "G" + t, ("NO.01", "P1" + t, 500m, code), ("NO.02", "P2" + t, 40m, code));
            string wo = AddOrder(guid, "F" + t, 4, m, code);
            new AutoScale.BLL.ManualPC.B_WorkOrder().UpdateWorkOrderState(new AutoScale.Model.ManualPC.WorkOrderModel { WorkOrderNo = wo, State = 2 });

            // As ManualScalePC reads them: ConvertHelper copies values without converting.
            List<FormulaDetail> details = new ConvertHelper<FormulaDetail>().ConvertToList(new AutoScale.BLL.ManualPC.B_WorkOrder().GetWorkOrder(code.ToString()).Tables[0]);

            Assert.Equal(2, details.Count);
            Assert.All(details, d => Assert.Equal(wo, d.WorkOrderNo));
            Assert.All(details, d => Assert.Equal((short)2, d.OrderState));
            Assert.All(details, d => Assert.Equal(4, d.Batch));
            Assert.Equal(new[] { "NO.01", "NO.02" }, details.Select(d => d.BucketNO));
            Assert.Equal(new[] { 1L, 1L }, details.Select(d => d.Sort));
            Assert.Equal(0.04m, details[1].SetValue);
            Assert.False(details[0].IsJump);
        }

        [Fact]
        public void ManualScaleOrdersSwitchAndEndPerScale()
        {
            int m = Seed.Machine(functionType: 2);
            int code = Seed.Id();
            string t = Seed.Tag();
            string guid = Seed.Formula("F" + t, "B", "G" + t, ("NO.01", "P1" + t, 300m, code), ("NO.02", "P2" + t, 300m, Seed.Id()));
            var refreshed = new List<object>();
            var batches = new List<string>();
            B_MainForm.AddWorkOrderEventArgs onRefresh = o => refreshed.Add(o);
            B_MainForm.UpdateWorkOrderBatchSWSEventArgs onBatch = (mc, wo, b, done) => batches.Add(mc + "/" + wo + "/" + b + "/" + done);
            B_MainForm.RefreshSWSWorkOrder += onRefresh;
            B_MainForm.UpdateWorkOrderBatchSWS += onBatch;
            try
            {
                // One order per bucket on this line: only that bucket's entry is copied.
                string wo1 = AddOrder(guid, "F" + t, 2, m, code), wo2 = AddOrder(guid, "F" + t, 2, m, code);
                Assert.Equal(new object[] { code.ToString(), code.ToString() }, refreshed);
                Assert.Equal(new[] { "NO.01" }, new B_WorkOrder().GetWorkOrderFormula(wo1, "B").Rows.Cast<DataRow>().Select(r => r["ChannelNo"].ToString()));

                var aws = new AutoScale.BLL.AWS.B_WorkOrder();
                new B_WorkOrder().UpdateWorkOrderState(wo1, 2);
                DataRow sw = aws.GetSwitchWorkOrder(code).Rows[0];
                aws.SwitchWorkOrder(wo1, Convert.ToInt32(sw["id"]), Convert.ToInt32(sw["SortID"]));
                Assert.Equal(new[] { wo2, wo1 }, new B_ManualScale().GetWorkOrderSchedule(code.ToString()).Tables[0].Rows.Cast<DataRow>().Select(r => r["WorkOrderNo"].ToString()));
                Assert.All(new B_ManualScale().GetWorkOrderSchedule(code.ToString()).Tables[0].Rows.Cast<DataRow>(), r => Assert.Equal("1", r["OrderState"].ToString()));

                new B_WorkOrder().UpdateWorkOrderState(wo2, 2);
                refreshed.Clear();
                aws.EndWorkOrderForManualScale(code);
                Assert.Equal(new[] { code + "/" + wo2 + "/0/True" }, batches);
                Assert.Equal(new object[] { code.ToString() }, refreshed);
                Assert.Equal(new[] { wo1 }, new B_ManualScale().GetWorkOrderSchedule(code.ToString()).Tables[0].Rows.Cast<DataRow>().Select(r => r["WorkOrderNo"].ToString()));
            }
            finally
            {
                B_MainForm.RefreshSWSWorkOrder -= onRefresh;
                B_MainForm.UpdateWorkOrderBatchSWS -= onBatch;
                Mtd.FunctionType = 0;
            }
        }
    }
}
