/*
 * Handles one reply to the scale's upload read. Up to 24 channel readings are scaled and passed to
 * GetWeighingValue, and the oldest entry of qScaleSchedulingModels is closed as a finished batch.
 * For a weighed batch with a work order, it builds a completion record with a barcode, per-channel
 * weights and alarm marks, prints labels when a printer is set, and passes the record to
 * AddWeighingRecord. It then enqueues an empty placeholder, chooses meteringControl for the next
 * cycle from listWorkCommandModels and the current state, writes its log lines and calls
 * UploadDeviceRun. Shared fields such as isWeighingData, arrLog, ScaleModel and the live values in
 * SystemClass.RealTimeValue_2412 are read and changed along the way.
 */
using AutoScale.BarcodePrint;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AutoScale.Model;
using AutoScale.Business.Common;
using Common;
using System.Threading;
using System.Windows.Threading;
using AutoScale.Business.PropertyUI;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// Interaction logic for MicroScale_2412.xaml
    /// </summary>
    public partial class MicroScale_2412 : UserControl
    {
        /// <summary>
        /// Receives the point values from the device, keyed by address text. Three phases must stay
        /// in this order: feed the channel readings to GetWeighingValue, close the batch at the
        /// head of qScaleSchedulingModels, then enqueue a fresh entry and pick meteringControl for
        /// the next cycle. Everything runs inside one try. An exception at any step, such as a bad
        /// value or an empty queue, logs a communication error and skips every later phase,
        /// including UploadDeviceRun.
        /// </summary>
        private void FpUpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                #region 获取参数
                // Divisor for raw readings. It is 1 when Mtd.MeterDigits is 3 and 10 for any other
                // digit count, so a raw count of 1234 becomes 1234 or 123.4.
                int WeighingFullGRAM = Mtd.MeterDigits == 3 ? 1 : 10;//获取参数
                #endregion
                // A failed read (no values) does not end the wait in GetWeighingData, so the read
                // is retried. Once one reply has been handled, a late reply to the same upload (the
                // wait timed out and read again) is dropped, so the batch is not closed twice.
                if (isWeighingData || pointValue.Count == 0) return;
                // Set before any work, so the guard above holds for the rest of this call and for
                // any later reply. Nothing in this method clears it again.
                isWeighingData = true;
                // arrLog is a shared field. Starting a new list here means only this reply's lines
                // reach the Monitor log written near the end.
                arrLog = new ArrayList();
                #region 称量数据
                decimal value = 0m;
                // Keys are matched by exact text, so any address without a case below is ignored.
                // The order of keys in the dictionary does not matter, because each case names its
                // own channel number and label.
                foreach (string i in pointValue.Keys)
                {
                    value = 0m;
                    // The 24 addresses run from DD02300 to DD02346 in steps of two. Each pair of
                    // consecutive channels shares one ScaleIndex entry: channel n uses
                    // ScaleIndex[(n - 1) / 2], so channels 1 and 2 use entry 0 and channels 23 and
                    // 24 use entry 11. Each case first checks that its entry exists. With only
                    // three entries, for example, readings for channels 7 to 24 are dropped
                    // without error.
                    switch (i)
                    {
                        case "DD02300":
                            if (ScaleIndex.Count() > 0)
                            {
                                // Convert16To10 returns an int, which is passed through decimal so
                                // the division is exact. Example with MeterDigits not 3: a result
                                // of 2505 gives 250.5, which GetWeighingValue receives with
                                // channel 1 and label NO.01.
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(1, ScaleIndex[0], "NO.01", value);
                            }
                            break;
                        case "DD02302":
                            if (ScaleIndex.Count() > 0)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                // Channel 2 uses the same ScaleIndex entry as channel 1; only the
                                // channel number and label differ.
                                GetWeighingValue(2, ScaleIndex[0], "NO.02", value);
                            }
                            break;
                        case "DD02304":
                            // From here on, each further pair needs one more ScaleIndex entry. The
                            // Count() test keeps the index in range, so a short list never throws.
                            if (ScaleIndex.Count() > 1)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(3, ScaleIndex[1], "NO.03", value);
                            }
                            break;
                        case "DD02306":
                            if (ScaleIndex.Count() > 1)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(4, ScaleIndex[1], "NO.04", value);
                            }
                            break;
                        case "DD02308":
                            if (ScaleIndex.Count() > 2)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(5, ScaleIndex[2], "NO.05", value);
                            }
                            break;
                        case "DD02310":
                            if (ScaleIndex.Count() > 2)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(6, ScaleIndex[2], "NO.06", value);
                            }
                            break;
                        case "DD02312":
                            if (ScaleIndex.Count() > 3)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(7, ScaleIndex[3], "NO.07", value);
                            }
                            break;
                        case "DD02314":
                            if (ScaleIndex.Count() > 3)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(8, ScaleIndex[3], "NO.08", value);
                            }
                            break;
                        case "DD02316":
                            if (ScaleIndex.Count() > 4)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(9, ScaleIndex[4], "NO.09", value);
                            }
                            break;
                        case "DD02318":
                            if (ScaleIndex.Count() > 4)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(10, ScaleIndex[4], "NO.10", value);
                            }
                            break;
                        case "DD02320":
                            if (ScaleIndex.Count() > 5)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(11, ScaleIndex[5], "NO.11", value);
                            }
                            break;
                        case "DD02322":
                            if (ScaleIndex.Count() > 5)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(12, ScaleIndex[5], "NO.12", value);
                            }
                            break;
                        case "DD02324":
                            if (ScaleIndex.Count() > 6)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(13, ScaleIndex[6], "NO.13", value);
                            }
                            break;
                        case "DD02326":
                            if (ScaleIndex.Count() > 6)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(14, ScaleIndex[6], "NO.14", value);
                            }
                            break;
                        case "DD02328":
                            if (ScaleIndex.Count() > 7)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(15, ScaleIndex[7], "NO.15", value);
                            }
                            break;
                        case "DD02330":
                            if (ScaleIndex.Count() > 7)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(16, ScaleIndex[7], "NO.16", value);
                            }
                            break;
                        case "DD02332":
                            if (ScaleIndex.Count() > 8)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(17, ScaleIndex[8], "NO.17", value);
                            }
                            break;
                        case "DD02334":
                            if (ScaleIndex.Count() > 8)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(18, ScaleIndex[8], "NO.18", value);
                            }
                            break;
                        case "DD02336":
                            if (ScaleIndex.Count() > 9)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(19, ScaleIndex[9], "NO.19", value);
                            }
                            break;
                        case "DD02338":
                            if (ScaleIndex.Count() > 9)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(20, ScaleIndex[9], "NO.20", value);
                            }
                            break;
                        case "DD02340":
                            if (ScaleIndex.Count() > 10)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(21, ScaleIndex[10], "NO.21", value);
                            }
                            break;
                        case "DD02342":
                            if (ScaleIndex.Count() > 10)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(22, ScaleIndex[10], "NO.22", value);
                            }
                            break;
                        case "DD02344":
                            if (ScaleIndex.Count() > 11)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(23, ScaleIndex[11], "NO.23", value);
                            }
                            break;
                        case "DD02346":
                            if (ScaleIndex.Count() > 11)
                            {
                                int result1 = Function.GetIns().Convert16To10(pointValue[i]);
                                value = decimal.Parse(result1.ToString()) / WeighingFullGRAM;
                                GetWeighingValue(24, ScaleIndex[11], "NO.24", value);
                            }
                            // Channel 24, the last case, needs at least twelve ScaleIndex entries.
                            break;
                    }

                }
                #endregion
                // The queue size is logged before the dequeue below, so it still counts the entry
                // about to be closed.
                arrLog.Add(StationName + "队列总数：" + qScaleSchedulingModels.Count);
                arrLog.Add(StationName + "*************************** ");
                #region 称量完毕创建条码
                // The oldest queued entry is taken as the batch this reply belongs to.
                // Queue.Dequeue throws InvalidOperationException on an empty queue; the outer
                // catch then logs it, the placeholder is not enqueued, and isWeighingData stays
                // set.
                ScaleSchedulingNotify scaleSchedulingNotify = qScaleSchedulingModels.Dequeue();
                // Entries with isWeighing false produce no record and no label. The else branch at
                // the end of this block only clears the error notifications.
                if (scaleSchedulingNotify.isWeighing)
                {
                    // Logs the batch identity and each channel's WeighingValue as held in the
                    // queue entry, before the division by 1000 applied to stored records.
                    arrLog.Add("WorkCommandID     " + scaleSchedulingNotify.WorkOrderNo);
                    arrLog.Add("Batch     " + scaleSchedulingNotify.CurrentBatch);
                    if (scaleSchedulingNotify.listFormulaModels != null)
                    {
                        foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                        {
                            arrLog.Add(formulaModel.ChannelNo + "   " + formulaModel.WeighingValue);
                        }


                    }

                    // An empty work order number skips the record, the labels and
                    // AddWeighingRecord. The queue refill and the choice of the next state below
                    // still run.
                    if (scaleSchedulingNotify.WorkOrderNo != "")
                    {
                        try
                        {
                            // Both record lists are created up front. Later code can then call Add
                            // and read Count on them without null checks.
                            WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                            workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                            workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                            workOrderCompletionBarcodeModel.ProductNo = scaleSchedulingNotify.ProductNo;
                            workOrderCompletionBarcodeModel.WorkOrderNo = scaleSchedulingNotify.WorkOrderNo;
                            workOrderCompletionBarcodeModel.Batch = scaleSchedulingNotify.CurrentBatch;
                            workOrderCompletionBarcodeModel.FinishBatch = scaleSchedulingNotify.Batch;
                            // MESExist decides where the barcode comes from: the b_WeighingRecord
                            // service when true, otherwise the printer or a composed value,
                            // depending on CreateBarcode.
                            if (AutoScale.Business.Common.SystemClass.SysteSetting.MESExist)
                            {
                                // Composed barcode: work order number, machine ID and the current
                                // batch padded to four digits. Example: work order W100, machine 3
                                // and batch 7 give W10030007. It is assigned before the service
                                // call, so it remains if that call throws.
                                workOrderCompletionBarcodeModel.Barcode = scaleSchedulingNotify.WorkOrderNo + SystemClass.SysteSetting.MachineID.ToString() + scaleSchedulingNotify.CurrentBatch.ToString("0000");
                                try
                                {
                                    // Asks b_WeighingRecord for a barcode, passing BU_Code plus
                                    // the machine ID and the text AWS_ plus the machine ID. On
                                    // success the result replaces the composed value. An exception
                                    // is logged as a machine exception and processing continues.
                                    workOrderCompletionBarcodeModel.Barcode = b_WeighingRecord.GetBarcode(SystemClass.SysteSetting.BU_Code + SystemClass.SysteSetting.MachineID.ToString(), "AWS_" + SystemClass.SysteSetting.MachineID.ToString());


                                }
                                catch (Exception ex2)
                                {
                                    Log.GetIns().WriteErrorLog(ex2, Log.LogType.MachineException);
                                }

                            }
                            else
                            {

                                // Without MES, CreateBarcode chooses between a printer-generated
                                // barcode and the same composed form used above.
                                if (AutoScale.Business.Common.SystemClass.SysteSetting.CreateBarcode)
                                {
                                    try
                                    {
                                        // With no printer, or when GetBarcode throws, the barcode
                                        // becomes the fixed text Test0000001, so the batch still
                                        // gets a record and a label.
                                        if (barcodePrinter != null)
                                        {
                                            workOrderCompletionBarcodeModel.Barcode = barcodePrinter.GetBarcode(AutoScale.Business.Common.SystemClass.SysteSetting.BU_Code, workOrderCompletionBarcodeModel);
                                        }
                                        else
                                            workOrderCompletionBarcodeModel.Barcode = "Test0000001";
                                    }
                                    catch (Exception ex1)
                                    {
                                        workOrderCompletionBarcodeModel.Barcode = "Test0000001";


                                    }


                                }
                                else
                                {


                                    // Same composed form as the MES path: work order, machine ID,
                                    // then the four-digit batch.
                                    workOrderCompletionBarcodeModel.Barcode = scaleSchedulingNotify.WorkOrderNo + SystemClass.SysteSetting.MachineID.ToString() + scaleSchedulingNotify.CurrentBatch.ToString("0000");


                                }
                            }
                            // TrueValue is the total passed to the label printer. Record weights
                            // are stored divided by 1000, so they are multiplied by 1000 again for
                            // the label, and outside materials are added from their set values,
                            // scaled by 1000 as well.
                            double TrueValue = 0;
                            // Outside materials are recorded whenever their list exists, whether
                            // or not there are alarms. No weight is read for them in this method,
                            // so each record takes its SetValue as its WeighingValue and always
                            // has IsError 0.
                            if (scaleSchedulingNotify.listOutsideFormulaModels != null)
                            {
                                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                                foreach (FormulaModel outsideModel in scaleSchedulingNotify.listOutsideFormulaModels)
                                {
                                    weighingRecordModel = new WeighingRecordModel();
                                    weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                    weighingRecordModel.MaterialNo = outsideModel.MaterialNo;
                                    weighingRecordModel.MaterialName = outsideModel.MaterialName;
                                    weighingRecordModel.ChannelNo = outsideModel.ChannelNo;
                                    weighingRecordModel.SetValue = outsideModel.SetValue;
                                    weighingRecordModel.WeighingValue = outsideModel.SetValue;
                                    weighingRecordModel.IsError = 0;
                                    weighingRecordModel.ChannelNo_Sort = outsideModel.ChannelNo_Sort;
                                    workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(weighingRecordModel);
                                }

                            }
                            // Channel records are built only when listFormulaModels exists.
                            // Without it, the model still reaches AddWeighingRecord with only
                            // outside records, nothing is printed, and CorrectBarcode is not
                            // touched.
                            if (scaleSchedulingNotify.listFormulaModels != null)
                            {
                                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                                //条码创建开始

                                if (scaleSchedulingNotify.listAlarmInformationModels == null || scaleSchedulingNotify.listAlarmInformationModels.Count == 0)
                                {
                                    // With no alarms, AlarmType is 0 and only channels with a
                                    // positive measured value are kept. A channel weighed at zero
                                    // is left off the record and off the label total.
                                    workOrderCompletionBarcodeModel.AlarmType = 0;
                                    foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                                    {
                                        if (formulaModel.WeighingValue > 0)
                                        {
                                            weighingRecordModel = new WeighingRecordModel();

                                            weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                            weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                            weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                            weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                            weighingRecordModel.SetValue = formulaModel.SetValue;
                                            weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                            weighingRecordModel.IsError = 0;
                                            weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                            workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                        }
                                    }
                                    // CorrectBarcode is published only on paths without a matching
                                    // alarm. Every alarm path below sets it back to empty.
                                    SystemClass.RealTimeValue_2412.RealTimeWeighing.CorrectBarcode = workOrderCompletionBarcodeModel.Barcode;
                                    // Like the other totals, this one adds the outside
                                    // materials. The listWeighingRecordModels list was created
                                    // above, so the null test never applies here.
                                    TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000)
                                        + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                    // Printing is skipped when no printer is set, but the record
                                    // is still passed to AddWeighingRecord after this block.
                                    if (barcodePrinter != null)
                                    {
                                        barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                    }
                                }
                                else
                                {
                                    // Only alarm types 2, 3 and 5 change the record. When several
                                    // are present, type 2 is handled before 3 and 3 before 5, and
                                    // only the first alarm of the chosen type sets errorIndex.
                                    // Alarms of other types alone fall through to the normal path
                                    // at the end.
                                    if (scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 2 || at.AlarmType == 3 || at.AlarmType == 5).Count() > 0)
                                    {
                                        // errorIndex holds a ChannelNo_Sort position. Each branch
                                        // below compares every channel's position with it, or with
                                        // a value derived from it, to pick each record's weight
                                        // and mark.
                                        int errorIndex = 0;
                                        if (scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 2).Count() > 0)
                                        {
                                            //进桶前报警

                                            workOrderCompletionBarcodeModel.AlarmType = 1;
                                            // Type 2 gives AlarmType 1. errorIndex is the
                                            // ChannelNo_Sort of the first type 2 alarm in list
                                            // order.
                                            errorIndex = scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 2).FirstOrDefault().ChannelNo_Sort;
                                            //所有低于的打印正常值，大于的打印设定值
                                            foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                                            {
                                                // In the alarm paths a channel is kept when its set
                                                // value is positive, not its weight. Channels placed
                                                // after the alarm, which may never have been
                                                // weighed, therefore still appear on the record.
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingRecordModel = new WeighingRecordModel();
                                                    weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                                    weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                                    weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingRecordModel.SetValue = formulaModel.SetValue;
                                                    // Example with errorIndex 5: position 3 keeps its
                                                    // weight with mark 0, position 5 keeps its weight
                                                    // with mark 1, and position 6 or higher gets its set
                                                    // value with mark 2. IsError and PrintError always
                                                    // receive the same value.
                                                    if (formulaModel.ChannelNo_Sort > errorIndex)
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.SetValue;
                                                        weighingRecordModel.IsError = 2;
                                                        weighingRecordModel.PrintError = 2;
                                                    }
                                                    else if (formulaModel.ChannelNo_Sort == errorIndex)
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingRecordModel.IsError = 1;
                                                        weighingRecordModel.PrintError = 1;
                                                    }
                                                    else
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingRecordModel.IsError = 0;
                                                        weighingRecordModel.PrintError = 0;
                                                    }
                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                                }
                                            }
                                            //触发报警
                                            if (SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                // listWeighingErrorNotifys is shared through
                                                // SystemClass.RealTimeValue_2412. Once it holds
                                                // three entries, each new alarm here removes the
                                                // oldest first, so the count stays at three.
                                                SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            // Each notification carries this batch's barcode, so
                                            // the barcode has to be settled above before this
                                            // point.
                                            SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.Add(new WeighingErrorNotify { ErrorBarcode = workOrderCompletionBarcodeModel.Barcode });
                                            // In the alarm paths, the label total is built from
                                            // set values rather than measured weights. For
                                            // example, set values 1.2 and 0.8 plus an outside 0.05
                                            // give 1.2*1000 + 0.8*1000 + 0.05*1000 = 2050.
                                            TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000)
                                                + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                            // For type 2 the alarm station is the single position;
                                            // errorIndex 5 gives [5].
                                            workOrderCompletionBarcodeModel.AlarmStation = string.Format("[{0}]", errorIndex);
                                            if (barcodePrinter != null)
                                            {
                                                // The normal label is printed first, with the
                                                // set-value total. A separate error label follows,
                                                // printed from the same model with its marks and
                                                // AlarmStation.
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                            }

                                        }
                                        else if (scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 3).Count() > 0)
                                        {
                                            //溢出
                                            workOrderCompletionBarcodeModel.AlarmType = 2;
                                            // Type 3 gives AlarmType 2. Positions are compared
                                            // with errorIndex * 2 - 2 and errorIndex * 2 - 4, not
                                            // with errorIndex itself.
                                            errorIndex = scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 3).FirstOrDefault().ChannelNo_Sort;
                                            // Channels are visited from the highest ChannelNo_Sort
                                            // down. The order matters: position errorIndex*2-2 is
                                            // handled before errorIndex*2-3, so the mark 1 check
                                            // further down can see it. It also leaves this alarm
                                            // type's record list in descending order.
                                            foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels.OrderByDescending(cns => cns.ChannelNo_Sort))
                                            {
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingRecordModel = new WeighingRecordModel();
                                                    weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                                    weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                                    weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingRecordModel.SetValue = formulaModel.SetValue;
                                                    //错误桶及下俩桶都打印设定值
                                                    if (formulaModel.ChannelNo_Sort > (errorIndex * 2 - 2))
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.SetValue;
                                                        weighingRecordModel.IsError = 2;
                                                        weighingRecordModel.PrintError = 2;

                                                    }
                                                    else
                                                    {
                                                        //上一桶小于设定值的打正常值
                                                        if (formulaModel.ChannelNo_Sort <= (errorIndex *2 - 4))
                                                        {
                                                            weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                            weighingRecordModel.IsError = 0;
                                                            weighingRecordModel.PrintError = 0;

                                                        }
                                                        else if (formulaModel.ChannelNo_Sort == (errorIndex * 2 - 2))
                                                        {
                                                            weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                            weighingRecordModel.IsError = 1;
                                                            weighingRecordModel.PrintError = 1;
                                                            // Appends the position below and the position itself
                                                            // to AlarmStation; position 6 appends [5][6].
                                                            workOrderCompletionBarcodeModel.AlarmStation += string.Format("[{0}][{1}]", formulaModel.ChannelNo_Sort - 1, formulaModel.ChannelNo_Sort);
                                                        }
                                                        else
                                                        {
                                                            //报警桶下一桶
                                                            if (workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(pe => pe.PrintError == 1).Count() > 0)
                                                            {
                                                                //小于的下俩桶非报警桶打正常值
                                                                weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                                weighingRecordModel.IsError = 0;
                                                                weighingRecordModel.PrintError = 0;
                                                            }
                                                            else
                                                            {
                                                                // Reached only for position errorIndex*2-3 (5 in the
                                                                // example) when no mark 1 record exists yet. That
                                                                // happens when position errorIndex*2-2 had no
                                                                // positive set value and was skipped. This position
                                                                // then takes mark 1 and appends itself and the next
                                                                // position, for example [5][6]. If a mark 1 record
                                                                // already exists, the branch above keeps it at mark
                                                                // 0.
                                                                weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                                weighingRecordModel.IsError = 1;
                                                                weighingRecordModel.PrintError = 1;
                                                                workOrderCompletionBarcodeModel.AlarmStation += string.Format("[{0}][{1}]", formulaModel.ChannelNo_Sort, formulaModel.ChannelNo_Sort + 1);
                                                            }
                                                        }
                                                    }
                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                                }
                                            }
                                            //触发报警
                                            if (SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.Add(new WeighingErrorNotify { ErrorBarcode = workOrderCompletionBarcodeModel.Barcode });

                                            // As in the type 2 path, the label total uses set
                                            // values for both the channel records and the outside
                                            // materials.
                                            TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000)
                                        + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                            }
                                        }
                                        else
                                        {
                                            //真空
                                            workOrderCompletionBarcodeModel.AlarmType = 0;
                                            // Type 5 keeps AlarmType 0, as in the normal path, but
                                            // still sets error marks, error notifications and the
                                            // error label. errorIndex is the first type 5 alarm's
                                            // position.
                                            errorIndex = scaleSchedulingNotify.listAlarmInformationModels.Where(at => at.AlarmType == 5).FirstOrDefault().ChannelNo_Sort;
                                            //低于真空的打印正常值，大于的打印设定值
                                            foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                                            {
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingRecordModel = new WeighingRecordModel();
                                                    weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                                    weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                                    weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingRecordModel.SetValue = formulaModel.SetValue;
                                                    // Example with errorIndex 3, so the limit is 5:
                                                    // positions 5 and up get their set value with mark
                                                    // 2, and positions 4 and below keep their weight
                                                    // with mark 0. This path never uses mark 1 and never
                                                    // sets AlarmStation.
                                                    if (formulaModel.ChannelNo_Sort >= (errorIndex * 2 - 1))
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.SetValue;
                                                        weighingRecordModel.IsError = 2;
                                                        weighingRecordModel.PrintError = 2;
                                                    }
                                                    else
                                                    {
                                                        weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingRecordModel.IsError = 0;
                                                        weighingRecordModel.PrintError = 0;
                                                    }

                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                                }
                                            }

                                            //触发报警
                                            if (SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.Add(new WeighingErrorNotify { ErrorBarcode = workOrderCompletionBarcodeModel.Barcode });
                                            TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000)
                                                + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                            }
                                        }
                                        // After any of the three alarm types, the live
                                        // CorrectBarcode is cleared, so a batch with an alarm
                                        // never leaves its barcode there.
                                        SystemClass.RealTimeValue_2412.RealTimeWeighing.CorrectBarcode = "";
                                    }
                                    else
                                    {
                                        //正常没错误
                                        workOrderCompletionBarcodeModel.AlarmType = 0;
                                        foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
                                        {
                                            if (formulaModel.WeighingValue > 0)
                                            {
                                                weighingRecordModel = new WeighingRecordModel();
                                                weighingRecordModel.Batch = scaleSchedulingNotify.CurrentBatch;
                                                weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                                                weighingRecordModel.MaterialName = formulaModel.MaterialName;
                                                weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                                                weighingRecordModel.SetValue = formulaModel.SetValue;
                                                weighingRecordModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                weighingRecordModel.IsError = 0;
                                                weighingRecordModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(weighingRecordModel);
                                            }

                                        }

                                        SystemClass.RealTimeValue_2412.RealTimeWeighing.CorrectBarcode = workOrderCompletionBarcodeModel.Barcode;
                                        TrueValue = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000)
                                            + (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0));
                                        if (barcodePrinter != null)
                                        {
                                            barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, TrueValue, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                        }
                                    }

                                }


                            }
                            // isComplete is copied from the queue entry before AddWeighingRecord
                            // receives the finished model with its barcode, marks and both record
                            // lists.
                            workOrderCompletionBarcodeModel.isComplete = scaleSchedulingNotify.isComplete;
                            AddWeighingRecord(workOrderCompletionBarcodeModel);
                        }
                        catch (Exception ex2)
                        {
                            // Failures while building, printing or storing are logged as machine
                            // exceptions. They do not stop the queue refill and the choice of the
                            // next state below.
                            Log.GetIns().WriteErrorLog(ex2, Log.LogType.MachineException);
                        }

                    }
                    else
                    {
                        //未称量所有报警触发
                        SystemClass.RealTimeValue_2412.listWeighingErrorNotifys.Clear();
                    }

                }
                #endregion
                arrLog.Add(StationName + "*************************** ");
                arrLog.Add(StationName + "刷新");
                // UpdateQueue runs twice: here, after the batch is closed, and again after the
                // next state is chosen.
                UpdateQueue();
                // A new placeholder goes to the back of the queue, so each handled reply removes
                // one entry and adds one. It starts with isWeighing false and empty formula lists;
                // the state choice below may mark ScaleModel as an empty barrel.
                ScaleModel = new ScaleSchedulingNotify();
                ScaleModel.isWeighing = false;
                ScaleModel.listFormulaModels = new List<FormulaModel>();
                ScaleModel.listOutsideFormulaModels = new List<FormulaModel>();
                qScaleSchedulingModels.Enqueue(ScaleModel);
                UpdateEndEmptyQueue();

                // With no pending work commands, the next state depends on the current
                // meteringControl. With some, it depends on the first command's batch counters.
                if (listWorkCommandModels == null || listWorkCommandModels.Count == 0)
                {
                    //开启计量
                    if (meteringControl == MeteringControl.EmptyBarrel || meteringControl == MeteringControl.SameMeasurement)
                    {
                        //进空桶
                        bool isNext = false;
                        // GetFormulaDetail is called only when ContinuousProduction is on.
                        // Otherwise isNext stays false and the no-formula branch below is used.
                        if (SystemClass.SysteSetting.ContinuousProduction)
                        {
                            isNext = GetFormulaDetail();
                        }

                        // A true result is followed by reads of listWorkCommandModels[0], so the
                        // list must hold at least one command by then.
                        if (isNext)
                        {
                            //之前是空桶进桶状态 真空重新取料与此次配方判断进桶状态

                            //又批量配方
                            if (listWorkCommandModels[0].IsJump)
                            {
                                //跳批次区分批量配方，启用差量配方
                                if (qScaleSchedulingModels.Where(won => won.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo).Count() > 0)
                                {
                                    //前一次工单是批量配方进入缓冲区不需要拼包
                                    listWorkCommandModels.Clear();
                                    // IsJump is set and some queued entry already has this work
                                    // order, so the new command list is cleared and the state
                                    // becomes SameMeasurement.
                                    meteringControl = MeteringControl.SameMeasurement;
                                }

                                else
                                {
                                    // Otherwise the batch just closed is compared. The same work
                                    // order also clears the list and chooses SameMeasurement; a
                                    // different one calls UpdateEndQueue and moves to
                                    // DifferentMeasurementInBarrel.
                                    if (scaleSchedulingNotify.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo)
                                    {
                                        //如果是批量中一个工单进行
                                        listWorkCommandModels.Clear();
                                        meteringControl = MeteringControl.SameMeasurement;
                                    }
                                    else
                                    {
                                        //缓冲区进行是其他工单
                                        UpdateEndQueue();
                                        meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                                    }
                                }

                            }
                            else
                            {
                                //如果无批量配方进入完整桶计量和空桶计量
                                UpdateEndQueue();
                                // Without IsJump, a newly found formula always leads to
                                // UpdateEndQueue and DifferentMeasurementInBarrel.
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            }
                        }
                        else
                        {

                            //如果无配方且清了配方进桶状态
                            if (qScaleSchedulingModels.Where(w => w.isWeighing || w.isEmptyBarrel).Count() == 0)
                            {
                                //初次计量开启首先工单不成立计量，计量完毕情况与进桶前情况一致

                                //计量结束后必应有回复地址
                                WriteSysteReady("0");
                                // Metering ends only when no queued entry is weighing or marked as
                                // an empty barrel. WriteSysteReady receives "0" first.
                                // Dispatcher.Invoke then runs the MState change on btnStart's UI
                                // thread and waits for it, and the state becomes MeasurementEnd.
                                btnStart.Dispatcher.Invoke(new Action(() =>
                                {
                                    MState = StateMachine.IDLE;

                                }));
                                meteringControl = MeteringControl.MeasurementEnd;
                            }
                            else
                            {
                                //如果未说清理配方范围，认定为未更新数据

                                meteringControl = MeteringControl.SameMeasurement;
                            }


                        }

                    }
                    else
                    {

                        //待机状态下且无配方不成立为进空桶
                        meteringControl = MeteringControl.EmptyBarrel;
                        // Any state other than EmptyBarrel or SameMeasurement, with no commands,
                        // moves to EmptyBarrel and marks ScaleModel, the new placeholder, as an
                        // empty barrel.
                        ScaleModel.isEmptyBarrel = true;


                    }

                }
                else
                {
                    // Example: CurrentBatch 2 with Batch 5 advances to 3 and picks a barrel state
                    // below. CurrentBatch 5 with Batch 5 takes the EmptyBarrel branch and clears
                    // the commands.
                    if (listWorkCommandModels[0].CurrentBatch < listWorkCommandModels[0].Batch)
                    {
                        listWorkCommandModels[0].CurrentBatch++;
                        // With UpdateFormula set, the formula is reloaded on each batch through
                        // UpdateFormulaDetail. A true result leads to UpdateEndQueue and
                        // DifferentMeasurementInBarrel; false leads to an empty barrel on the
                        // placeholder.
                        if (listWorkCommandModels[0].UpdateFormula)
                        {
                            //生产一次修改一次调价记录
                            bool isprofession = UpdateFormulaDetail(listWorkCommandModels[0].WorkOrderNo);

                            if (isprofession)
                            {
                                UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            }
                            else
                            {
                                meteringControl = MeteringControl.EmptyBarrel;
                                ScaleModel.isEmptyBarrel = true;
                            }


                        }
                        else
                        {
                            //如果是进桶失败工单没有发生变化则需要重新进桶
                            if (listWorkCommandModels[0].ISFailureBarrel && meteringControl == MeteringControl.DifferentMeasurementInBarrel)
                            {
                                // A failed barrel entry is retried only when the state is already
                                // DifferentMeasurementInBarrel; the state stays as it is and the
                                // retry is logged. Any other case uses SameMeasurementInBarrel.
                                // UpdateEndQueue runs on both paths.
                                arrLog.Add("进桶失败重新进桶");
                                UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            }
                            else
                            {

                                UpdateEndQueue();
                                meteringControl = MeteringControl.SameMeasurementInBarrel;
                            }
                        }
                        // ISFailureBarrel is reset after each batch advance, whichever branch ran,
                        // so a failure flag affects one decision only.
                        listWorkCommandModels[0].ISFailureBarrel = false;
                    }
                    else if (listWorkCommandModels[0].CurrentBatch >= listWorkCommandModels[0].Batch)
                    {
                        //进空桶
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                        // The last batch is done, so the commands are cleared. The next reply
                        // therefore takes the no-commands path above, starting from EmptyBarrel.
                        listWorkCommandModels.Clear();
                    }
                    else
                    {
                        //进空桶
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                        listWorkCommandModels.Clear();
                    }


                }
                // tips records the chosen next state in the Monitor log. A value without a case
                // here leaves only the prefix.
                string tips = "下次称量状态:";
                switch (meteringControl)
                {
                    case MeteringControl.MeteringDefault:
                        tips += "初始状态";
                        break;
                    case MeteringControl.SameMeasurementInBarrel:
                        tips += "相同配方进桶";
                        break;
                    case MeteringControl.DifferentMeasurementInBarrel:
                        tips += "不同配方进桶";
                        break;
                    case MeteringControl.EmptyBarrel:
                        tips += "进空桶";
                        break;
                    case MeteringControl.SameMeasurement:
                        tips += "相同配方不进桶";
                        break;
                    case MeteringControl.MeasurementEnd:
                        tips += "计量结束";
                        break;
                }

                arrLog.Add(tips);
                // Logs how many commands remain after the decision; the count is zero after the
                // last batch or after a clear.
                arrLog.Add("配方个数" + listWorkCommandModels.Count);
                arrLog.Add(StationName + "刷新");
                UpdateQueue();
                // The batch and state lines go to the Monitor log in one write. arrLog is then
                // replaced, so the completion line is written on its own to the Opc log.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Monitor);
                arrLog = new ArrayList();
                arrLog.Add("获取上传资料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Opc);
                // UploadDeviceRun is called last, once the queue and the next state are settled.
                // Any exception earlier in the method skips it.
                UploadDeviceRun();
            }
            catch (Exception ex)
            {
                // Errors from conversion, the dequeue or the state logic are all logged as
                // communication exceptions. isWeighingData stays set, and nothing is retried here.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CommuncationException);

            }


        }
    }
}
