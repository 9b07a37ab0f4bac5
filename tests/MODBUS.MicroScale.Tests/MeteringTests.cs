using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using AutoScale.DAL;
using FatekPlcStandIn;
using MODBUS.MicroScale.Business.Common.SystemClass;
using MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using Opc.Ua.Reference.Client;
using Xunit;
using ModbusSetting = MODBUS.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MODBUS.MicroScale.Tests
{
    /// <summary>
    /// A ManualScaleSWS_OPC position's metering (the template is a WPF UserControl, so its TankRealTime and Metering are
    /// joined as it joins them): the line connected as the window connects it, over 001's shipped SubView.xml (its port
    /// pointed at the Fatek stand-in) and XML/SubDeviceService.xml (D600: bucket 1's live weight, 0.01 kg), the program's
    /// HostDialogs joined as App joins them, the orders and records in the SQL Server stand-in.
    /// </summary>
    public class MeteringTests
    {
        // orders of bucket 1 left by other runs are ended
        public MeteringTests() { DbHelperSQL.ExecuteSql("UPDATE t_MFG_WorkOrder SET OrderState = 3 WHERE MachineCode = 1"); }

        static DataTable Query(string sql, string wo) => DbHelperSQL.Query(sql, new SqlParameter("@wo", wo)).Tables.Cast<DataTable>().FirstOrDefault();

        static bool Until(Func<bool> done, int ms = 10000)
        {
            for (int t = 0; t < ms && !done(); t += 50) Thread.Sleep(50);
            return done();
        }

        /// <summary>An order for bucket 1 (2 batches of 2.5 +- 0.05 kg of M1 from SS.01), queued after those left</summary>
        static string Order(int sort)
        {
            string wo = "SWS" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Query("INSERT INTO t_MFG_WorkOrder (WorkOrderNo, ProductNo, TargetBatchNum, OrderState, SortID, MachineID, MachineCode) VALUES (@wo, 'F1', 2, 1, " + sort + ", 1, 1)", wo);
            Query("INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ChannelNo, MaterialNo, MaterialName, SetValue, Tolerance, MachineCode) VALUES (@wo, 'SS.01', 'M1', 'red', 2.5, 0.05, 1)", wo);
            return wo;
        }

        static int State(string wo) => Convert.ToInt32(Query("SELECT OrderState FROM t_MFG_WorkOrder WHERE WorkOrderNo = @wo", wo).Rows[0][0]);

        /// <summary>Bucket 1's position on the connected line</summary>
        static void Position(Action<FatekPlc, Metering> run)
        {
            typeof(DbHelperSQL).Assembly.GetType("AutoScale.HostDialogs").GetMethod("Join", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            RealTimeValue.WeightingParams.ZeroStableTimes = 0;
            RealTimeValue.WeightingParams.WeightStableTimes = 1;
            string dir = Path.GetDirectoryName(new Uri(typeof(ZJConfig).Assembly.CodeBase).LocalPath);
            File.WriteAllText(Path.Combine(dir, "SubView.xml"), File.ReadAllText(Path.Combine(dir, "Shipped", "SubView.xml")).Replace("RemotePort=\"500\"", "RemotePort=\"15230\""));
            using (var plc = new FatekPlc(15230))
            {
                plc.Start();
                OPCSystemSetting.DisConnectServer();
                try
                {
                    using (var tank = new TankRealTime((ModbusSetting)OPCSystemSetting.ConnectServer(new ModbusSetting { MachineID = 1 }), 1))
                    {
                        var metering = new Metering(tank, null);
                        metering.License += position => true;   // the test's own, behind the dongle check
                        tank.PLCStateChange += metering.PLCStateChange;
                        run(plc, metering);
                    }
                }
                finally { OPCSystemSetting.DisConnectServer(); }
            }
        }

        [Fact]
        public void ABucketTakesItsOrderAndWeighsItsBatchesOnTheLiveWeight()
        {
            string wo = Order(1);
            Position((plc, metering) =>
            {
                int stockChanges = 0;
                metering.MaterialStockChange += position => stockChanges++;
                var order = metering.CurrentWorkOrder;
                Assert.True(Until(() => order.WorkOrderNo == wo && order.Metering));
                Assert.Equal(new object[] { 2, 0, 2.5m, "F1", 2 }, new object[] { order.Batch, order.CurrentBatch, order.SettingValue, order.FormulaNo, State(wo) });

                Thread.Sleep(1000);            // the scale at zero
                plc.Words["D"][600] = 300;   // 3 kg: outside 2.5 +- 0.05
                Thread.Sleep(2500);
                plc.Words["D"][600] = 252;
                Assert.True(Until(() => order.CurrentBatch == 1));
                Assert.Equal(1, stockChanges);
                plc.Words["D"][600] = 0;
                Thread.Sleep(1500);
                plc.Words["D"][600] = 249;
                Assert.True(Until(() => order.WorkOrderNo == null));

                Assert.Equal(new[] { "1 SS.01 M1 2.52", "2 SS.01 M1 2.49" }, Query("SELECT Batch, ChannelNo, MaterialNo, WeighingValue FROM t_MFG_WeighingRecord WHERE WorkOrderNo = @wo ORDER BY Batch", wo)
                    .Rows.Cast<DataRow>().Select(r => $"{r[0]} {r[1]} {r[2]} {Convert.ToDecimal(r[3]):0.00}"));
                DataRow done = Query("SELECT OrderState, FinishBatchNum, (SELECT COUNT(*) FROM t_MFG_WorkOrderCompletionBarcode c WHERE c.WorkOrderNo = w.WorkOrderNo) FROM t_MFG_WorkOrder w WHERE WorkOrderNo = @wo", wo).Rows[0];
                Assert.Equal(new[] { 3, 2, 2 }, done.ItemArray.Select(Convert.ToInt32));
            });
        }

        [Fact]
        public void StopWhileMeteringEndsTheOrderAndTheNextIsTaken()
        {
            string first = Order(1), next = Order(2);
            Position((plc, metering) =>
            {
                var order = metering.CurrentWorkOrder;
                Assert.True(Until(() => order.WorkOrderNo == first && order.Metering));
                // the tile's Stop while metering
                order.workOrderEnd = true;
                order.isComplete = true;
                order.Batch = order.CurrentBatch;
                Assert.True(Until(() => order.WorkOrderNo == next));
                Assert.Equal(new[] { 3, 2 }, new[] { State(first), State(next) });
            });
        }
    }
}
