using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Forms;
using AutoScale.Model;
using Xunit;

namespace AutoScale.Tests
{
    public class DataTests
    {
        static IEnumerable<DataRow> Rows(DataTable dt) => dt.Rows.Cast<DataRow>();

        static string Order(int m, string t)
        {
            string guid = Seed.Formula("F" + t, "B", "G" + t, ("NO.01", "P1" + t, 250m, m));
            var model = new WorkOrderModel { FormDate2 = DateTime.Today, ProductNo = "F" + t, FormulaGUID = guid, OrderBatchNum = 2, MachineID = m, MachineCode = m, Authority = "B" };
            new B_WorkOrder().AddWorkOrder(model);
            return model.WorkOrderNo;
        }

        [Fact]
        public void AFormulaLinkedToAnAFormulaTakesItsEntries()
        {
            Seed.Machine();
            string t = Seed.Tag();
            Seed.Formula("A" + t, "A", "GA" + t, ("NO.01", "P1" + t, 250m, 1), ("NO.02", "P2" + t, 100m, 1));
            var bf = new B_Formula();
            var fm = new FormulaModel { FormulaCode = "B" + t, FormulaName = "Formula B" + t, FormulaGroupNo = "G" + t, FormulaCodeA = "A" + t, Authority = "B" };

            Assert.False(bf.isFormulaExisting(fm));
            bf.AddFormula(fm);
            Assert.True(bf.isFormulaExisting(fm));

            DataTable groups = bf.GetFormulaGroup(true, "B");
            Assert.Equal("", groups.Rows[0]["GroupNo"]);
            Assert.Contains("G" + t, Rows(groups).Select(r => r["GroupNo"].ToString()));
            DataRow f = bf.GetFormula("G" + t, "B").Rows.Cast<DataRow>().Single();
            Assert.Equal("A" + t, f["FormulaCodeA"]);
            Assert.Equal(350m, Convert.ToDecimal(f["MaterialTotalWeight"]));
            Assert.Empty(Rows(bf.GetFormula2("G" + t, "B")));
            Assert.Contains("A" + t, Rows(bf.GetFormulaCodeA()).Select(r => r["FormulaCode"].ToString()));

            DataTable entries = bf.GetFormulaEntryParams("B" + t);
            Assert.Equal(new[] { "P1" + t, "P2" + t }, Rows(entries).Select(r => r["MaterialNo"].ToString()));
            Assert.Equal(new[] { "NO.01", "NO.02" }, Rows(entries).Select(r => r["BucketNo"].ToString()));

            // Manual mode saves new parameters for one entry.
            int paramId = Convert.ToInt32(entries.Rows[1]["ParamID"]);
            bf.SaveFormulaParameterForManualMode(new FormulaEntryParamModel { ParamID = paramId, Speed2 = 0.5m, Speed3 = 0.25m, Inching = 0.02m, DropDiff = 0.01m, Tolerance = 0.004m });
            DataRow changed = Rows(bf.GetFormulaEntryParams("B" + t)).Single(r => Convert.ToInt32(r["ParamID"]) == paramId);
            Assert.Equal(0.5m, Convert.ToDecimal(changed["Speed2"]));
            Assert.Equal(0.004m, Convert.ToDecimal(changed["Tolerance"]));
            Assert.Equal(0.2m, Convert.ToDecimal(Rows(bf.GetFormulaEntryParams("A" + t)).Last()["Speed2"]));
        }

        [Fact]
        public void AFinishedBatchKeepsItsBarcodeRecordsAndWeight()
        {
            int m = Seed.Machine();
            string t = Seed.Tag();
            string wo = Order(m, t);
            var wr = new B_WeighingRecord();
            var raised = new List<string>();
            B_MainForm.UpdateWorkOrderBatchEventArgs onBatch = (w, b) => raised.Add(w + "/" + b);
            B_MainForm.UpdateWorkOrderBatch += onBatch;
            try
            {
                var batch = new WorkOrderCompletionBarcodeModel
                {
                    WorkOrderNo = wo, ProductNo = "F" + t, Barcode = "BC" + t, Batch = 1,
                    listWeighingRecordModels = new List<WeighingRecordModel> { new WeighingRecordModel { ChannelNo = "NO.01", MaterialNo = "P1" + t, SetValue = 0.25m, WeighingValue = 0.251m } },
                    listOutsideWeighingRecordModels = new List<WeighingRecordModel> { new WeighingRecordModel { ChannelNo = "", MaterialNo = "X" + t, SetValue = 0.05m, WeighingValue = 0.049m } }
                };
                Assert.True(wr.AddWeighingRecordMS(batch, false));
                Assert.Equal(new[] { wo + "/1" }, raised);

                DataRow auto = wr.GetWorkOrderAutoBarcode(batch).Tables[0].Rows[0];
                Assert.Equal("BC" + t, auto["Barcode"]);
                Assert.Equal(0.3m, Convert.ToDecimal(auto["WeighingValue"]));

                // The manual part of a mixed batch is added to the stored one.
                batch.listOutsideWeighingRecordModels = new List<WeighingRecordModel> { new WeighingRecordModel { MaterialNo = "Y" + t, SetValue = 0.02m, WeighingValue = 0.02m } };
                Assert.True(wr.AddWeighingRecordMS(batch, true));
                DataRow print = wr.GetPrintBarcodeWO(wo).Rows[0];
                Assert.Equal(0.32m, Convert.ToDecimal(print["BatchWeight"]));
                Assert.Equal(1, Convert.ToInt32(print["PrintBatch"]));
                Assert.Equal(new[] { "X" + t, "Y" + t }, Rows(new B_WorkOrder().GetWorkOrderForExportToMainScale(wo)).Select(r => r["MaterialNo"].ToString()));
                Assert.Equal(new[] { "P1" + t }, Rows(new B_WorkOrder().GetWorkOrderForExport(wo)).Select(r => r["MaterialNo"].ToString()));

                // The next batch is the second; a later barcode change for the batch sticks.
                Assert.Equal(2, Convert.ToInt32(new B_WorkOrder().GetWorkOrder().Tables[0].Rows[0]["CurrentBatch"]));
                wr.UpdateCompletionBarcode(wo, 1, 0.5m, "BD" + t);
                Assert.Equal("BD" + t, wr.GetPrintBarcodeWO(wo).Rows[0]["Barcode"]);

                string b1 = wr.GetBarcode("AWS" + t, "S" + t), b2 = wr.GetBarcode("AWS" + t, "S" + t);
                Assert.Equal("AWS" + t + DateTime.Today.ToString("yyMMdd") + "0001", b1);
                Assert.EndsWith("0002", b2);
            }
            finally
            {
                B_MainForm.UpdateWorkOrderBatch -= onBatch;
            }
        }

        [Fact]
        public void TheBarcodeReportFiltersByOrderAndTime()
        {
            int m = Seed.Machine();
            string t = Seed.Tag();
            string wo = Order(m, t);
            new B_WeighingRecord().AddWeighingRecordMS(new WorkOrderCompletionBarcodeModel { WorkOrderNo = wo, ProductNo = "F" + t, Barcode = "BC" + t, Batch = 1 }, false);
            var rpt = new B_Rpt_WeighingRecord();

            DataRow row = rpt.GetPrintBarcode(wo, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), "").Rows.Cast<DataRow>().Single();
            Assert.Equal("BC" + t, row["Barcode"]);
            Assert.Equal("F" + t, row["FormulaNo"]);
            Assert.Equal("Formula F" + t, row["FormulaName"]);
            Assert.Single(Rows(rpt.GetPrintBarcode("", null, null, "F" + t)));
            Assert.Empty(Rows(rpt.GetPrintBarcode(wo, DateTime.Now.AddHours(1), null, "")));
        }

        [Fact]
        public void AFedLotAddsToItsBucketsStockUntilTheBucketChangesMaterial()
        {
            int m = Seed.Machine();
            string t = Seed.Tag();
            int n = Seed.Id();
            string bucket = "NO." + n;
            Seed.Material("P" + t);
            Seed.Material("Q" + t);
            Seed.Bucket(bucket, "P" + t, m);
            Seed.Lot("L" + t, "P" + t, 25m, DateTime.Today.AddDays(30));
            var mf = new B_MainForm();
            var mb = new B_MaterialAndBucket();
            Func<decimal?> qty = () => Rows(mb.GetBucketsQty().Tables[0]).Where(r => r["BucketNo"].ToString() == bucket).Select(r => (decimal?)Convert.ToDecimal(r["Qty"])).SingleOrDefault();

            Assert.Equal(n, mf.IsValidBarcode("L" + t + ",LOT1"));
            Assert.Equal(bucket, mf.GetBarcodeBucketNo("L" + t));
            mf.AddBarcodeToBucket(new MaterialBarcodeModel { Barcode = "L" + t, op1 = "op" });
            Assert.Equal(25m, qty());
            Assert.Contains(Rows(mb.getBucketStocks()), r => r["BucketNo"].ToString() == bucket && r["MaterialNo"].ToString() == "P" + t);
            Assert.Equal(n.ToString(), Rows(mf.GetBucketsInfo()).Single()["BucketNo"]);
            Assert.False(mb.CanBeDelete("P" + t));

            // The bucket now holds Q: P's stock there is cleared.
            DataTable buckets = mb.GetBuckets(m.ToString());
            buckets.Rows[0]["cbPartNo"] = "Q" + t;
            mb.SaveBuckets(buckets, null);
            mb.uptBucketStocks(buckets);
            Assert.Null(qty());
            Assert.Equal("Q" + t, Rows(mf.GetBucketsInfo()).Single()["PartNo"]);
            Assert.True(mb.CanBeDelete("P" + t));
        }

        [Fact]
        public void IsValidBarcodeRejectsWithItsCode()
        {
            int m = Seed.Machine();
            string t = Seed.Tag();
            int n = Seed.Id();
            Seed.Material("P" + t);
            Seed.Material("R" + t);
            Seed.Bucket("NO." + n, "P" + t, m);
            Seed.Lot("FED" + t, "P" + t, 10m, DateTime.Today.AddDays(30));
            Seed.Lot("OLD" + t, "P" + t, 10m, DateTime.Today.AddDays(-1));
            Seed.Lot("OFF" + t, "R" + t, 10m, DateTime.Today.AddDays(30));
            var mf = new B_MainForm();
            mf.AddBarcodeToBucketForManualScale("FED" + t);

            Assert.Equal(91, mf.IsValidBarcode("NONE" + t));
            Assert.Equal(92, mf.IsValidBarcode("FED" + t));
            Assert.Equal(93, mf.IsValidBarcode("OLD" + t));
            Assert.Equal(94, mf.IsValidBarcode("OFF" + t));
            Assert.Equal(91, mf.IsValidBarcodeOnlyPartNo("NONE" + t));
            Assert.Equal(94, mf.IsValidBarcodeOnlyPartNo("R" + t));
            Assert.Equal(n, mf.IsValidBarcodeOnlyPartNo("P" + t));
        }

        [Fact]
        public void ABucketTakesValveParametersFromATemplateOnce()
        {
            int m = Seed.Machine();
            string t = Seed.Tag();
            string bucket = "NO." + Seed.Id();
            Seed.Bucket(bucket, "P" + t, m, 3);
            var vat = new B_MachineVATParameters();
            var model = new MachineVATParametersModel { ChannelNo = bucket, Corp = "BU", MachineID = m, MachineCode = m, BigMotorRPM = 1450, BigMotorHighFreouency = 50, FirstSpeed = 1.5m, ThirdAngle = 12.5m };

            Assert.Equal(new[] { bucket }, Rows(vat.GetMaterialBuckets()).Select(r => r["BucketNo"].ToString()));
            Assert.False(vat.GetChanneNo(model));
            vat.AddMachineVATTemplateParameter(model);
            Assert.True(vat.GetChanneNo(model));

            DataRow p = Rows(vat.GetMachineVATParameters()).Single();
            Assert.Equal(bucket, p["ChannelNo"]);
            Assert.Equal(1450, Convert.ToInt32(p["BigMotorRPM"]));
            Assert.Equal(12.5m, Convert.ToDecimal(p["ThirdAngle"]));
            DataRow sws = new B_MaterialAndBucket().GetSWSMaterialBuckets(m).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("P" + t, sws["PartNo"]);
            Assert.Equal(3, Convert.ToInt32(sws["MachineCode"]));
            Assert.Equal(1.5m, Convert.ToDecimal(sws["FirstSpeed"]));

            vat.DeleteMachineVATParameters(new MachineVATParametersModel { ChannelNo = bucket });
            Assert.False(vat.GetChanneNo(model));
            Assert.Empty(Rows(vat.GetMachineVATParameters()));
        }
    }
}
