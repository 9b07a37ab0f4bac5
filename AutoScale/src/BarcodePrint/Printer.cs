using AutoScale.Business.Common.SystemClass;
using AutoScale.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrderModel = AutoScale.Model.ManualPC.WorkOrderModel;

namespace AutoScale.BarcodePrint
{
    /// <summary>
    /// 标签打印: the label jobs of one station, from LoadDeviceXml.printBarcodes (XML\DeviceService.xml):
    /// the job named as the station, and the error-label job named station + "Error". Each label fills
    /// the job's words by Key (title = the word's Text, then the value) and gives every barcode item the
    /// label's barcode, then prints through TSCLib (PrintBarcode.TSCBarcodePrint).
    /// </summary>
    public class Printer
    {
        private readonly PrintBarcode printService;
        private readonly PrintBarcode printErrorService;

        /// <summary>
        /// A station without a label job gets a printer that prints nothing.
        /// </summary>
        public Printer(string stationName)
        {
            printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == stationName).FirstOrDefault();
            printErrorService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == stationName + "Error").FirstOrDefault();
        }

        /// <summary>
        /// 生成条码 (CreateBarcode without MES): BU, machine, time to the second, batch.
        /// </summary>
        public string GetBarcode(string bu, WorkOrderCompletionBarcodeModel model)
        {
            return NewBarcode(bu, model.Batch);
        }

        public string GetBarcode(string bu, WorkOrderModel model)
        {
            return NewBarcode(bu, model.CurrentBatch);
        }

        private static string NewBarcode(string bu, int batch)
        {
            return string.Format("{0}{1}{2:yyMMddHHmmss}{3:0000}", bu, SysteSetting.MachineID, DateTime.Now, batch);
        }

        /// <summary>
        /// 批次完成标签. weight in g; material number and name from the first record with a set value.
        /// </summary>
        public void PrintBarcode(string workOrderNo, string batch, string productNo, double weight, string barcode, WorkOrderCompletionBarcodeModel model)
        {
            WeighingRecordModel record = model == null || model.listWeighingRecordModels == null ? null
                : model.listWeighingRecordModels.Where(m => m.SetValue > 0).FirstOrDefault();
            Print(printService, barcode, new Dictionary<string, string>
            {
                { "WorkCommand", workOrderNo },
                { "Batch", batch },
                { "ProductNo", productNo },
                { "FormulaName", productNo },
                { "MaterialPackageWeight", weight.ToString() + " g" },
                { "MaterialNo", record == null ? "" : record.MaterialNo },
                { "MaterialName", record == null ? "" : record.MaterialName },
            }, DateTime.Now);
        }

        /// <summary>
        /// 条码补印 (frm_PrintBarcode): a label from a stored weighing row; its batchWeight is kg, printed in g
        /// as the batch label prints it.
        /// </summary>
        public void PrintBarcode(string barcode, string workOrderNo, string batch, string formulaName, string formulaNo, string productNo, string batchWeight, string weightTime)
        {
            DateTime time;
            Print(printService, barcode, new Dictionary<string, string>
            {
                { "WorkCommand", workOrderNo },
                { "Batch", batch },
                { "FormulaName", formulaName },
                { "FormulaNo", formulaNo },
                { "ProductNo", productNo },
                { "MaterialPackageWeight", ((double)(Convert.ToDecimal(batchWeight) * 1000)).ToString() + " g" },
            }, DateTime.TryParse(weightTime, out time) ? time : DateTime.Now);
        }

        /// <summary>
        /// PC 手动秤标签: the formula line shows the batch's formula code (FormulaNo); the batch weight is
        /// the sum of the materials' weighed kg, printed in g.
        /// </summary>
        public void PrintPCScaleBarcode(WorkOrderModel wom)
        {
            PrintBarcode(wom.WorkOrderNo, wom.CurrentBatch.ToString(), wom.FormulaNo, (double)(wom.listFormulaDetails.Sum(f => f.WeighingValue) * 1000), wom.Barcode, null);
        }

        /// <summary>
        /// 调度异常标签: the alarm line (PrintError 1) and up to 5 x 4 cells of the records flagged
        /// PrintError 2, keys Row{row}_{column}.
        /// </summary>
        public void PrintErrorBarcode(WorkOrderCompletionBarcodeModel model)
        {
            List<WeighingRecordModel> records = model.listWeighingRecordModels ?? new List<WeighingRecordModel>();
            WeighingRecordModel alarm = records.Where(pe => pe.PrintError == 1).FirstOrDefault();
            PrintError(model, alarm == null ? null : model.AlarmStation + ((double)(alarm.WeighingValue * 1000)).ToString() + " g",
                records.Where(r => r.PrintError == 2).OrderBy(r => r.ChannelNo_Sort).Select(r => "[" + r.ChannelNo_Sort + "]" + ((double)(r.WeighingValue * 1000)).ToString() + " g"));
        }

        /// <summary>
        /// 手动料异常标签: the manual materials of the batch (listOutsideWeighingRecordModels) with
        /// their set values, on the error label.
        /// </summary>
        public void PrintManualErrorBarcode(WorkOrderCompletionBarcodeModel model)
        {
            List<WeighingRecordModel> records = model.listOutsideWeighingRecordModels ?? new List<WeighingRecordModel>();
            PrintError(model, model.AlarmStation, records.Select(r => "[" + r.MaterialNo + "]" + ((double)(r.SetValue * 1000)).ToString() + " g"));
        }

        private void PrintError(WorkOrderCompletionBarcodeModel model, string rowError, IEnumerable<string> cells)
        {
            if (printErrorService == null) return;
            var values = new Dictionary<string, string>
            {
                { "WorkCommand", model.WorkOrderNo },
                { "Batch", model.Batch.ToString() },
            };
            if (rowError != null) values["RowError"] = rowError;
            int i = 0;
            foreach (string cell in cells.Take(20))
            {
                values[string.Format("Row{0}_{1}", i / 4 + 1, i % 4 + 1)] = cell;
                i++;
            }
            Print(printErrorService, model.Barcode, values, DateTime.Now);
        }

        /// <summary>
        /// Fills the job's words (others are cleared, so nothing of the last label stays) and prints;
        /// nothing is printed with PrintBarcode off (IsPrint is checked by TSCBarcodePrint) or without a job.
        /// </summary>
        private void Print(PrintBarcode job, string barcode, Dictionary<string, string> values, DateTime time)
        {
            if (job == null || !SysteSetting.PrintBarcode) return;
            values["Barcode"] = barcode;
            values["MachineName"] = SysteSetting.MachineID.ToString();
            values["WeighingTime"] = time.ToString();
            values["EffectiveTime"] = time.AddDays(SysteSetting.CompletedBarcodeExDateAddDays).ToString();
            if (job.printWords != null)
            {
                foreach (PrintBarcode.PrintWord word in job.printWords)
                {
                    string value;
                    word.Content = word.Key != null && values.TryGetValue(word.Key, out value) ? word.Text + value : "";
                }
            }
            if (job.printCodes != null)
                job.printCodes.ForEach(b => b.Code = barcode);
            job.TSCBarcodePrint();
        }
    }
}
