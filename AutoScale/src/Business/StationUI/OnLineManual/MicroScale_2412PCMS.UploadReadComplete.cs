/*
 * Handles a finished upload read from the weighing device: recognised keys in the reply become
 * hopper readings, the batch at the head of qScaleSchedulingModels is dequeued, and a completion
 * record is built from it with a barcode, one entry per formula channel and, under alarms,
 * per-channel error marks. The record gets a label when a printer exists and is then saved, an
 * empty slot is queued in its place, and the next metering step is chosen from
 * listWorkCommandModels and meteringControl. The isWeighingData flag stops a second reply from
 * repeating this, and arrLog gathers the steps before UploadDeviceRun starts the next upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using AutoScale.BarcodePrint;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common;
using AutoScale.Model;
using AutoScale.Business.PropertyUI;
using System.Runtime.Serialization.Json;
using System.Windows.Media.Animation;
using Common;
using System.Collections;
using AutoScale.BLL;
using AutoScaleEncryptDogMtd;
using SystemClass = AutoScale.Business.Common.SystemClass;
using OnLineManualScaleType = CustomScale.Business.Common.SystemManage.SystemEnum.OnLineManualScaleTypeEnum;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScale_2412PCMS.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale_2412PCMS : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Receives the values read from the device, keyed by address string. Everything sits in
        /// one outer try block, so an exception outside the inner record-building try is logged and
        /// the rest of the method is skipped, including the queue refresh and the restart of the
        /// upload.
        /// </summary>
        private void FpUpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {

                // Raw readings are divided by 1 when the meter reports three digits and by 10
                // otherwise, so a raw value of 12345 stays 12345 with three digits and becomes
                // 1234.5 with any other digit count.
                int meterDivisor = global::Common.Mtd.MeterDigits == 3 ? 1 : 10;
                // A failed read (no values) does not end the wait in GetWeighingData, so the read
                // is retried. Once one reply has been handled, a late reply to the same upload (the
                // wait timed out and read again) is dropped, so the batch is not closed twice.
                if (isWeighingData || pointValue.Count == 0) return;
                // Set before any other work, so a reply that arrives while this one is still being
                // processed is ignored as well; nothing in this method clears it again.
                isWeighingData = true;
                // A fresh list for each call; its lines go to the important-event log near the
                // end, after which it is replaced for the upload log.
                arrLog = new ArrayList();

                // Each key is handled on its own, so the order of keys in the dictionary does not
                // matter; a recognised key always feeds the same hopper number.
                foreach (string key in pointValue.Keys)
                {
                    decimal val = 0;
                    switch (key)
                    {
                        // The 24 recognised keys come in pairs two apart, and each pair belongs to
                        // one entry of ScaleIndex: the first pair to ScaleIndex[0] as hoppers 1
                        // and 2, the next to ScaleIndex[1] as hoppers 3 and 4, and so on up to
                        // ScaleIndex[11] with hoppers 23 and 24.
                        case "DD02300":
                            {
                                // The count check skips a reading whose scale has no entry in
                                // ScaleIndex, so with three entries only the first six keys are
                                // used and the others are dropped without error.
                                if (ScaleIndex.Count() > 0)
                                {
                                    // The converted integer is turned into text and parsed back as
                                    // a decimal, which makes the division below a decimal one that
                                    // keeps its fraction, as in the 1234.5 example.
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    // Hands the hopper number, its scale entry, the display label
                                    // and the scaled value to GetWeighingValue; this loop only
                                    // decodes and routes the readings.
                                    GetWeighingValue(1, ScaleIndex[0], "NO.01", val);
                                }
                                break;
                            }
                        case "DD02302":
                            {
                                if (ScaleIndex.Count() > 0)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(2, ScaleIndex[0], "NO.02", val);
                                }
                                break;
                            }
                        // From here the pattern repeats with the scale index raised by one per
                        // pair and the count check raised with it, so ScaleIndex[1] needs at least
                        // two entries, ScaleIndex[2] three, and so on.
                        case "DD02304":
                            {
                                if (ScaleIndex.Count() > 1)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(3, ScaleIndex[1], "NO.03", val);
                                }
                                break;
                            }
                        case "DD02306":
                            {
                                if (ScaleIndex.Count() > 1)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(4, ScaleIndex[1], "NO.04", val);
                                }
                                break;
                            }
                        case "DD02308":
                            {
                                if (ScaleIndex.Count() > 2)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(5, ScaleIndex[2], "NO.05", val);
                                }
                                break;
                            }
                        case "DD02310":
                            {
                                if (ScaleIndex.Count() > 2)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(6, ScaleIndex[2], "NO.06", val);
                                }
                                break;
                            }
                        case "DD02312":
                            {
                                if (ScaleIndex.Count() > 3)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(7, ScaleIndex[3], "NO.07", val);
                                }
                                break;
                            }
                        case "DD02314":
                            {
                                if (ScaleIndex.Count() > 3)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(8, ScaleIndex[3], "NO.08", val);
                                }
                                break;
                            }
                        case "DD02316":
                            {
                                if (ScaleIndex.Count() > 4)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(9, ScaleIndex[4], "NO.09", val);
                                }
                                break;
                            }
                        case "DD02318":
                            {
                                if (ScaleIndex.Count() > 4)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(10, ScaleIndex[4], "NO.10", val);
                                }
                                break;
                            }
                        case "DD02320":
                            {
                                if (ScaleIndex.Count() > 5)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(11, ScaleIndex[5], "NO.11", val);
                                }
                                break;
                            }
                        case "DD02322":
                            {
                                if (ScaleIndex.Count() > 5)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(12, ScaleIndex[5], "NO.12", val);
                                }
                                break;
                            }
                        case "DD02324":
                            {
                                if (ScaleIndex.Count() > 6)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(13, ScaleIndex[6], "NO.13", val);
                                }
                                break;
                            }
                        case "DD02326":
                            {
                                if (ScaleIndex.Count() > 6)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(14, ScaleIndex[6], "NO.14", val);
                                }
                                break;
                            }
                        case "DD02328":
                            {
                                if (ScaleIndex.Count() > 7)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(15, ScaleIndex[7], "NO.15", val);
                                }
                                break;
                            }
                        case "DD02330":
                            {
                                if (ScaleIndex.Count() > 7)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(16, ScaleIndex[7], "NO.16", val);
                                }
                                break;
                            }
                        case "DD02332":
                            {
                                if (ScaleIndex.Count() > 8)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(17, ScaleIndex[8], "NO.17", val);
                                }
                                break;
                            }
                        case "DD02334":
                            {
                                if (ScaleIndex.Count() > 8)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(18, ScaleIndex[8], "NO.18", val);
                                }
                                break;
                            }
                        case "DD02336":
                            {
                                if (ScaleIndex.Count() > 9)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(19, ScaleIndex[9], "NO.19", val);
                                }
                                break;
                            }
                        case "DD02338":
                            {
                                if (ScaleIndex.Count() > 9)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(20, ScaleIndex[9], "NO.20", val);
                                }
                                break;
                            }
                        case "DD02340":
                            {
                                if (ScaleIndex.Count() > 10)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(21, ScaleIndex[10], "NO.21", val);
                                }
                                break;
                            }
                        case "DD02342":
                            {
                                if (ScaleIndex.Count() > 10)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(22, ScaleIndex[10], "NO.22", val);
                                }
                                break;
                            }
                        case "DD02344":
                            {
                                if (ScaleIndex.Count() > 11)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(23, ScaleIndex[11], "NO.23", val);
                                }
                                break;
                            }
                        case "DD02346":
                            {
                                if (ScaleIndex.Count() > 11)
                                {
                                    int rawValue = Function.GetIns().Convert16To10(pointValue[key]);
                                    val = decimal.Parse(rawValue.ToString()) / meterDivisor;
                                    GetWeighingValue(24, ScaleIndex[11], "NO.24", val);
                                }
                                break;
                            }
                        // Keys outside the recognised set are dropped, so extra values in the
                        // reply have no effect on the batch.
                        default:
                            break;
                    }
                }
                // Logged before the dequeue below, so the count shown still includes the batch
                // being finished.
                arrLog.Add(StationName + "队列总数：" + qScaleSchedulingModels.Count);
                arrLog.Add(StationName + "*************************** ");
                // The head of the queue is the batch this reply completes. Dequeue on an empty
                // queue throws, which the outer catch logs, and the queue refresh and upload
                // restart below then do not run.
                AutoScale.Business.PropertyUI.ScaleSchedulingNotify sm = qScaleSchedulingModels.Dequeue();
                // Entries queued as empty slots have isWeighing false and produce no record, label
                // or error bookkeeping; the method goes straight on to the queue refresh.
                if (sm.isWeighing)
                {
                    arrLog.Add("WorkCommandID     " + sm.WorkOrderNo);
                    arrLog.Add("Batch     " + sm.CurrentBatch);
                    if (sm.listFormulaModels != null)
                    {
                        foreach (FormulaModel dr in sm.listFormulaModels)
                        {
                            // Channel values are logged as held on the formula model, before the
                            // division by 1000 that is applied to the saved records.
                            arrLog.Add(dr.ChannelNo + "   " + dr.WeighingValue);
                        }
                    }
                    // A weighing entry with an empty work order number makes no record; the shared
                    // error-barcode list is cleared instead. A null number is not equal to the
                    // empty string and takes the record path.
                    if (sm.WorkOrderNo != "")
                    {
                        try
                        {
                            // Called first because the isOutsideWeighing checks further down
                            // decide whether labels print and whether the batch is saved by
                            // AddWeighingRecord or by AutoSacleBatchComplete.
                            IsOutsideWeighing(sm);

                            // Both record lists start empty, so the Count and Sum calls further
                            // down work even when no channel qualifies for a record.
                            AutoScale.Model.WorkOrderCompletionBarcodeModel model = new AutoScale.Model.WorkOrderCompletionBarcodeModel();
                            model.listWeighingRecordModels = new List<AutoScale.Model.WeighingRecordModel>();
                            model.listOutsideWeighingRecordModels = new List<AutoScale.Model.WeighingRecordModel>();

                            model.ProductNo = sm.ProductNo;
                            model.WorkOrderNo = sm.WorkOrderNo;
                            model.Batch = sm.CurrentBatch;
                            model.FinishBatch = sm.Batch;



                            //生成条码
                            if (SystemClass.SysteSetting.MESExist)
                            {
                                // A composed barcode is set first so it remains if the service
                                // call below throws: work order, machine ID, then the batch as
                                // four digits, so work order W1, machine M2 and batch 7 give
                                // W1M20007.
                                model.Barcode = sm.WorkOrderNo + SystemClass.SysteSetting.MachineID + sm.CurrentBatch.ToString("0000");

                                try
                                {
                                    // On success the service result replaces the composed code;
                                    // both of its arguments are built from the configured BU code
                                    // and machine ID.
                                    model.Barcode = b_WeighingRecord.GetBarcode(SystemClass.SysteSetting.BU_Code + SystemClass.SysteSetting.MachineID, "AWS_" + SystemClass.SysteSetting.MachineID);
                                }
                                catch (Exception ex1)
                                {
                                    // The failure is logged under the PLC error type and the batch
                                    // carries on with the composed barcode.
                                    Log.GetIns().WriteErrorLog(ex1, Log.LogType.PLCError);
                                }
                            }
                            else
                            {
                                // Without MES the barcode comes from the printer when
                                // CreateBarcode is on; otherwise the same composed format as in
                                // the MES case is used.
                                if (SystemClass.SysteSetting.CreateBarcode)
                                {
                                    try
                                    {
                                        if (barcodePrinter != null)
                                        {
                                            model.Barcode = barcodePrinter.GetBarcode(SystemClass.SysteSetting.BU_Code, model);
                                        }
                                        else
                                        {
                                            // With no printer, or when the printer's GetBarcode
                                            // throws, the fixed test barcode is used, so batches
                                            // made this way all carry that same code.
                                            model.Barcode = "Test0000001";
                                        }

                                    }
                                    catch (Exception)
                                    { model.Barcode = "Test0000001"; }
                                }
                                else
                                {
                                    model.Barcode = sm.WorkOrderNo + SystemClass.SysteSetting.MachineID + sm.CurrentBatch.ToString("0000");
                                }
                            }

                            // Outside formula entries are recorded only for scale types whose enum
                            // value is at most VirtualManualScale; for higher types
                            // listOutsideWeighingRecordModels stays empty and adds nothing to the
                            // label weight.
                            if (Convert.ToInt32(SystemClass.SysteSetting.OnLineManualScaleType) <= (int)OnLineManualScaleType.VirtualManualScale)
                            {
                                //小配方状态添加外部配方
                                if (sm.listOutsideFormulaModels != null)
                                {
                                    AutoScale.Model.WeighingRecordModel foutSrm = new AutoScale.Model.WeighingRecordModel();
                                    foreach (var item in sm.listOutsideFormulaModels)
                                    {
                                        // Each outside entry gets its own record, and it is added
                                        // whatever its set value, including zero.
                                        foutSrm = new AutoScale.Model.WeighingRecordModel();
                                        foutSrm.Batch = sm.CurrentBatch;
                                        foutSrm.MaterialNo = item.MaterialNo;
                                        foutSrm.MaterialName = item.MaterialName;
                                        foutSrm.ChannelNo = item.ChannelNo;
                                        foutSrm.SetValue = item.SetValue;
                                        // Outside entries have no reading in this flow, so the set
                                        // value is recorded as the weighed value unscaled, while
                                        // hopper readings are divided by 1000.
                                        foutSrm.WeighingValue = item.SetValue;
                                        foutSrm.IsError = 0;
                                        foutSrm.ChannelNo_Sort = item.ChannelNo_Sort;
                                        model.listOutsideWeighingRecordModels.Add(foutSrm);
                                    }
                                }
                            }

                            //当前生产的斤量
                            double labelWeight = 0d;

                            // With no formula list the batch is saved with no hopper records, no
                            // alarm type assigned here, no label printed and the shared correct
                            // barcode left unchanged.
                            if (sm.listFormulaModels != null)
                            {
                                AutoScale.Model.WeighingRecordModel srm = new AutoScale.Model.WeighingRecordModel();

                                //报警类型为空就是 （报警类型为0）没有报警
                                if (sm.listAlarmInformationModels == null || sm.listAlarmInformationModels.Count == 0)
                                {
                                    // Without alarms only channels that weighed something are
                                    // recorded; a channel with a set value but a zero reading is
                                    // left out, while the alarm branches keep every channel that
                                    // has a set value.
                                    model.AlarmType = 0;
                                    foreach (FormulaModel item in sm.listFormulaModels)
                                    {
                                        if (item.WeighingValue > 0)
                                        {

                                            srm = new AutoScale.Model.WeighingRecordModel();
                                            srm.Batch = sm.CurrentBatch;
                                            srm.MaterialNo = item.MaterialNo;
                                            srm.MaterialName = item.MaterialName;
                                            srm.ChannelNo = item.ChannelNo;
                                            srm.SetValue = item.SetValue;
                                            // The hopper value is divided by 1000 for storage. The
                                            // label total multiplies it back, so 2500 is stored as
                                            // 2.5 and contributes 2500 to labelWeight.
                                            srm.WeighingValue = item.WeighingValue / 1000M;
                                            srm.IsError = 0;
                                            srm.ChannelNo_Sort = item.ChannelNo_Sort;

                                            model.listWeighingRecordModels.Add(srm);
                                        }
                                    }

                                    // The shared real-time view gets this barcode as the latest
                                    // correct one; the type 2, 3 and 5 alarm branches clear it
                                    // instead.
                                    SystemClass.RealTimeValue_2412MS.RealTimeWeighing.CorrectBarcode = model.Barcode;

                                    //无报警，正常出条码 称量值等于当前接口总称量值+外部配方
                                    labelWeight = (double)((model.listWeighingRecordModels == null ? 0 : model.listWeighingRecordModels.Sum(w => w.WeighingValue)) * 1000) + (double)(model.listOutsideWeighingRecordModels.Count > 0 ? model.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);

                                    // The label weight adds the scaled-back hopper readings and
                                    // the outside set values times 1000: hoppers stored as 1.2 and
                                    // 0.8 plus one outside set value of 0.5 give 1200 + 800 + 500
                                    // = 2500. The label prints only when the batch is not an
                                    // outside weighing and a printer exists; the record is saved
                                    // either way.
                                    if (!isOutsideWeighing)
                                    {
                                        //参数：工单号，批次，产品编码，称量值，当前条码
                                        if (barcodePrinter != null)
                                        {
                                            barcodePrinter.PrintBarcode(model.WorkOrderNo, sm.CurrentBatch.ToString(), model.ProductNo, labelWeight, model.Barcode, model);
                                        }
                                    }


                                }
                                else
                                {
                                    //原料报警序号
                                    int alarmChannelSort = 0;

                                    // Only alarm types 2, 3 and 5 change the record, checked in
                                    // that order, so a batch with both a type 2 and a type 3 alarm
                                    // is treated as type 2. Other alarm types take the final
                                    // branch and are handled like a batch without alarms.
                                    if (sm.listAlarmInformationModels.Where(at => at.AlarmType == 2 || at.AlarmType == 3 || at.AlarmType == 5).Count() > 0)
                                    {
                                        //线偏-- 称量星号不能可以打印 
                                        if (sm.listAlarmInformationModels.Where(at => at.AlarmType == 2).Count() > 0)
                                        {
                                            // Type 2 sets AlarmType 1 on the record. The alarm
                                            // position is the ChannelNo_Sort of the first type 2
                                            // alarm; FirstOrDefault cannot return null here
                                            // because the check above found one.
                                            model.AlarmType = 1;

                                            alarmChannelSort = sm.listAlarmInformationModels.Where(at => at.AlarmType == 2).FirstOrDefault().ChannelNo_Sort;
                                            foreach (FormulaModel item in sm.listFormulaModels)
                                            {
                                                // Every channel with a positive set value is
                                                // recorded here, even one whose reading is zero.
                                                if (item.SetValue > 0)
                                                {
                                                    srm = new AutoScale.Model.WeighingRecordModel();
                                                    srm.Batch = sm.CurrentBatch;
                                                    srm.MaterialNo = item.MaterialNo;
                                                    srm.MaterialName = item.MaterialName;
                                                    srm.ChannelNo = item.ChannelNo;
                                                    srm.ChannelNo_Sort = item.ChannelNo_Sort;
                                                    srm.SetValue = item.SetValue;

                                                    // Channels are marked against the alarm position:
                                                    // after it they get the set value and error 2, at it
                                                    // the reading and error 1, before it the reading and
                                                    // no error. With the alarm at position 3 and
                                                    // channels 1 to 5, channels 1 and 2 are clean, 3 has
                                                    // error 1, and 4 and 5 have error 2.
                                                    if (item.ChannelNo_Sort > alarmChannelSort)
                                                    {
                                                        srm.WeighingValue = item.SetValue;
                                                        srm.IsError = 2;
                                                        srm.PrintError = 2;
                                                    }
                                                    else if (item.ChannelNo_Sort == alarmChannelSort)
                                                    {
                                                        srm.WeighingValue = item.WeighingValue / 1000M;
                                                        srm.IsError = 1;
                                                        srm.PrintError = 1;
                                                    }
                                                    else
                                                    {
                                                        srm.WeighingValue = item.WeighingValue / 1000M;
                                                        srm.IsError = 0;
                                                        srm.PrintError = 0;
                                                    }

                                                    model.listWeighingRecordModels.Add(srm);
                                                }

                                            }

                                            // The shared error list keeps the most recent entries:
                                            // once it holds three, the oldest is removed before
                                            // adding, so [A, B, C] plus D becomes [B, C, D].
                                            if (SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.Add(
                                                new WeighingErrorNotify() { ErrorBarcode = model.Barcode });

                                            // In the alarm branches the label total uses set
                                            // values, not weighed ones. Recorded set values and
                                            // outside set values are both scaled by 1000.
                                            labelWeight = (double)((model.listWeighingRecordModels == null ? 0 : model.listWeighingRecordModels.Sum(w => w.SetValue)) * 1000) + (double)(model.listOutsideWeighingRecordModels.Count > 0 ? model.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);

                                            // Overwrites AlarmStation with the bracketed position,
                                            // so position 3 gives [3]; the type 3 branch appends
                                            // to it instead.
                                            model.AlarmStation = string.Format("[{0}]", alarmChannelSort);
                                            if (!isOutsideWeighing)
                                            {
                                                if (barcodePrinter != null)
                                                {
                                                    barcodePrinter.PrintBarcode(model.WorkOrderNo, sm.CurrentBatch.ToString(), model.ProductNo, labelWeight, model.Barcode, model);
                                                    // The error label is printed after the normal label,
                                                    // under the same printer and outside-weighing
                                                    // conditions.
                                                    barcodePrinter.PrintErrorBarcode(model);
                                                }
                                            }
                                            //单 不为0--1  2--2 1--1
                                            //双 中料斗不为0--1  2--2 1--1 原料不为0--2
                                        }
                                        else if (sm.listAlarmInformationModels.Where(at => at.AlarmType == 3).Count() > 0)//线欠
                                        {
                                            //线欠假欠 线欠提示底称量星号不能可以打印
                                            model.AlarmType = 2;
                                            // Type 3 sets AlarmType 2 and measures channels
                                            // against twice the alarm position minus 2, so with
                                            // position 3 the mark falls on channel 4. As with type
                                            // 2, the earlier check guarantees that a matching
                                            // alarm exists.
                                            alarmChannelSort = sm.listAlarmInformationModels.Where(at => at.AlarmType == 3).FirstOrDefault().ChannelNo_Sort;
                                            // Channels are walked from the highest sort order
                                            // down, so when a channel is reached, the records
                                            // already added are exactly those with a higher sort
                                            // order; the PrintError 1 test below relies on this.
                                            foreach (FormulaModel item in sm.listFormulaModels.OrderByDescending(cns => cns.ChannelNo_Sort))
                                            {
                                                if (item.SetValue > 0)
                                                {
                                                    srm = new AutoScale.Model.WeighingRecordModel();
                                                    srm.Batch = sm.CurrentBatch;
                                                    srm.MaterialNo = item.MaterialNo;
                                                    srm.MaterialName = item.MaterialName;
                                                    srm.ChannelNo = item.ChannelNo;
                                                    srm.ChannelNo_Sort = item.ChannelNo_Sort;
                                                    srm.SetValue = item.SetValue;
                                                    // With mark m = 2 × position − 2: channels above m
                                                    // get the set value and error 2, channels at m − 2
                                                    // or lower are clean, channel m has error 1, and
                                                    // channel m − 1 has error 1 only if no higher
                                                    // channel was already marked 1. Position 3 gives m =
                                                    // 4: 5 and up have error 2, 4 has error 1, and 3 and
                                                    // below are clean.
                                                    if (item.ChannelNo_Sort > alarmChannelSort * 2 - 2)
                                                    {
                                                        srm.WeighingValue = item.SetValue;
                                                        srm.IsError = 2;
                                                        srm.PrintError = 2;
                                                    }
                                                    else if (item.ChannelNo_Sort <= alarmChannelSort * 2 - 4)
                                                    {
                                                        srm.WeighingValue = item.WeighingValue / 1000M;
                                                        srm.IsError = 0;
                                                        srm.PrintError = 0;
                                                    }
                                                    else if (item.ChannelNo_Sort == alarmChannelSort * 2 - 2)
                                                    {
                                                        srm.WeighingValue = item.WeighingValue / 1000M;
                                                        srm.IsError = 1;
                                                        srm.PrintError = 1;
                                                        // The marked pair is written as the channel below
                                                        // and the channel itself, so channel 4 appends
                                                        // [3][4] to whatever AlarmStation already holds.
                                                        model.AlarmStation += string.Format("[{0}][{1}]", item.ChannelNo_Sort - 1, item.ChannelNo_Sort);
                                                    }
                                                    else if (model.listWeighingRecordModels.Count(pe => pe.PrintError == 1) > 0)
                                                    {
                                                        // Reached only for channel m − 1 after an earlier
                                                        // record in this loop was marked error 1; that
                                                        // channel is then recorded clean.
                                                        srm.WeighingValue = item.WeighingValue / 1000M;
                                                        srm.IsError = 0;
                                                        srm.PrintError = 0;
                                                    }
                                                    else
                                                    {
                                                        srm.WeighingValue = item.WeighingValue / 1000M;
                                                        srm.IsError = 1;
                                                        srm.PrintError = 1;
                                                        // Channel m − 1 is marked when channel m is missing
                                                        // or has no set value. The pair is written as the
                                                        // channel and the one above it, so channel 3 also
                                                        // appends [3][4].
                                                        model.AlarmStation += string.Format("[{0}][{1}]", item.ChannelNo_Sort, item.ChannelNo_Sort + 1);
                                                    }
                                                    model.listWeighingRecordModels.Add(srm);
                                                }
                                            }

                                            if (SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.Add(
                                                new WeighingErrorNotify() { ErrorBarcode = model.Barcode });

                                            // This sum uses SetValue for every record, so records
                                            // with error 0 or 1 also count by set value, not by
                                            // reading.
                                            labelWeight = (double)((model.listWeighingRecordModels == null ? 0 : model.listWeighingRecordModels.Sum(w => w.SetValue)) * 1000) + (double)(model.listOutsideWeighingRecordModels.Count > 0 ? model.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);

                                            if (!isOutsideWeighing)
                                            {
                                                if (barcodePrinter != null)
                                                {
                                                    barcodePrinter.PrintBarcode(model.WorkOrderNo, sm.CurrentBatch.ToString(), model.ProductNo, labelWeight, model.Barcode, model);
                                                    barcodePrinter.PrintErrorBarcode(model);
                                                }
                                            }


                                        }
                                        else
                                        {
                                            //其他假欠 其他假欠提示底称量星号不能可以打印
                                            model.AlarmType = 0;
                                            // Reached only when a type 5 alarm exists: the check
                                            // above admits types 2, 3 and 5, and the first two are
                                            // ruled out, so FirstOrDefault finds one. AlarmType
                                            // stays 0 in this case.
                                            alarmChannelSort = sm.listAlarmInformationModels.Where(at => at.AlarmType == 5).FirstOrDefault().ChannelNo_Sort;
                                            foreach (FormulaModel item in sm.listFormulaModels)
                                            {
                                                if (item.SetValue > 0)
                                                {
                                                    srm = new AutoScale.Model.WeighingRecordModel();
                                                    srm.Batch = sm.CurrentBatch;
                                                    srm.MaterialNo = item.MaterialNo;
                                                    srm.MaterialName = item.MaterialName;
                                                    srm.ChannelNo = item.ChannelNo;
                                                    srm.ChannelNo_Sort = item.ChannelNo_Sort;
                                                    srm.SetValue = item.SetValue;
                                                    // Channels from 2 × position − 1 upward take the set
                                                    // value and error 2, and all lower ones are clean;
                                                    // no channel gets error 1 and AlarmStation is not
                                                    // set. Position 3 marks channels 5 and up.
                                                    if (item.ChannelNo_Sort >= alarmChannelSort * 2 - 1)
                                                    {
                                                        srm.WeighingValue = item.SetValue;
                                                        srm.IsError = 2;
                                                        srm.PrintError = 2;
                                                    }
                                                    else
                                                    {
                                                        srm.WeighingValue = item.WeighingValue / 1000M;
                                                        srm.IsError = 0;
                                                        srm.PrintError = 0;
                                                    }
                                                    model.listWeighingRecordModels.Add(srm);
                                                }
                                            }
                                            if (SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.Add(
                                                new WeighingErrorNotify() { ErrorBarcode = model.Barcode });

                                            labelWeight = (double)((model.listWeighingRecordModels == null ? 0 : model.listWeighingRecordModels.Sum(w => w.SetValue)) * 1000) + (double)(model.listOutsideWeighingRecordModels.Count > 0 ? model.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);

                                            if (!isOutsideWeighing)
                                            {
                                                if (barcodePrinter != null)
                                                {
                                                    barcodePrinter.PrintBarcode(model.WorkOrderNo, sm.CurrentBatch.ToString(), model.ProductNo, labelWeight, model.Barcode, model);
                                                    barcodePrinter.PrintErrorBarcode(model);
                                                }
                                            }

                                        }

                                        // After a type 2, 3 or 5 alarm the shared correct barcode
                                        // is cleared, so it does not point at this batch with its
                                        // marked channels.
                                        SystemClass.RealTimeValue_2412MS.RealTimeWeighing.CorrectBarcode = "";
                                    }
                                    else
                                    {
                                        // Alarms of other types leave the batch treated as clean:
                                        // readings only, no error marks, no entry in the error
                                        // list, and the barcode kept as the correct one.
                                        model.AlarmType = 0;
                                        foreach (FormulaModel item in sm.listFormulaModels)
                                        {
                                            if (item.WeighingValue > 0)
                                            {
                                                srm = new AutoScale.Model.WeighingRecordModel();
                                                srm.Batch = sm.CurrentBatch;
                                                srm.MaterialNo = item.MaterialNo;
                                                srm.MaterialName = item.MaterialName;
                                                srm.ChannelNo = item.ChannelNo;
                                                srm.SetValue = item.SetValue;
                                                srm.WeighingValue = item.WeighingValue / 1000M;
                                                srm.IsError = 0;
                                                srm.ChannelNo_Sort = item.ChannelNo_Sort;

                                                model.listWeighingRecordModels.Add(srm);
                                            }
                                        }

                                        SystemClass.RealTimeValue_2412MS.RealTimeWeighing.CorrectBarcode = model.Barcode;

                                        labelWeight = (double)((model.listWeighingRecordModels == null ? 0 : model.listWeighingRecordModels.Sum(w => w.WeighingValue)) * 1000) + (double)(model.listOutsideWeighingRecordModels.Count > 0 ? model.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);

                                        if (!isOutsideWeighing)
                                        {
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(model.WorkOrderNo, sm.CurrentBatch.ToString(), model.ProductNo, labelWeight, model.Barcode, model);
                                            }
                                        }
                                    }
                                }
                            }

                            // isComplete is copied from the queued entry before saving. A normal
                            // batch is saved with AddWeighingRecord; an outside weighing goes
                            // through AutoSacleBatchComplete with both the queued entry and the
                            // record.
                            model.isComplete = sm.isComplete;
            
                            //保存称重数据
                            if (!isOutsideWeighing)
                                AddWeighingRecord(model);
                            else
                                //外部小单独保存称重数据流程并更改状态
                                AutoSacleBatchComplete(sm, model);


                          
                           

                        }
                        catch (Exception ex)
                        {
                            // A failure while building, printing or saving is logged as a PLC
                            // error and does not stop the method: the queue is still refreshed and
                            // the next step is still chosen.
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.PLCError);
                        }
                    }
                    else
                    {
                        // Clearing here drops every stored error barcode, not just the oldest.
                        SystemClass.RealTimeValue_2412MS.listWeighingErrorNotifys.Clear();
                    }

                }

                arrLog.Add(StationName + "*************************** ");
                arrLog.Add(StationName + "刷新");
                // UpdateQueue runs once here, after the finished batch has left the queue, and
                // again at the end after the next step is chosen.
                UpdateQueue();

                //空桶进入队列
                ScaleModel = new AutoScale.Business.PropertyUI.ScaleSchedulingNotify();
                // A new empty entry takes the finished batch's place, not weighing and with empty
                // formula lists, so within this method the queue ends at the length it started
                // with. ScaleModel now refers to it, and the branches below may set isEmptyBarrel
                // on ScaleModel.
                ScaleModel.isWeighing = false;
                ScaleModel.listFormulaModels = new List<FormulaModel>();
                ScaleModel.listOutsideFormulaModels = new List<FormulaModel>();
                qScaleSchedulingModels.Enqueue(ScaleModel);

                UpdateEndEmptyQueue();

                // With no pending work command, the next step depends on meteringControl, which at
                // this point still holds the value left by the previous call.
                if (listWorkCommandModels == null || listWorkCommandModels.Count == 0)
                {
                    // A new formula is looked for only after an empty barrel or same-measurement
                    // step; any other previous state is followed by an empty barrel.
                    if (meteringControl == MeteringControl.EmptyBarrel || meteringControl == MeteringControl.SameMeasurement)
                    {
                        bool isNext = false;

                        // Without continuous production no formula is fetched and isNext stays
                        // false, so the station either goes idle or keeps the same measurement.
                        if (SystemClass.SysteSetting.ContinuousProduction)
                        {
                            isNext = GetFormulaDetail();
                        }

                        if (isNext)
                        {
                            // For a command flagged IsJump, the new order is not started while the
                            // same work order is still queued or was the batch just finished; in
                            // both cases the command list is cleared and the step stays
                            // SameMeasurement.
                            if (listWorkCommandModels[0].IsJump)
                            {
                                //队列中是否有下一工单在称量
                                if (qScaleSchedulingModels.Where(won => won.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo).Count() > 0)
                                {
                                    listWorkCommandModels.Clear();
                                    meteringControl = MeteringControl.SameMeasurement;
                                }
                                else
                                {
                                    if (sm.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo)
                                    {
                                        listWorkCommandModels.Clear();
                                        meteringControl = MeteringControl.SameMeasurement;
                                    }
                                    else
                                    {
                                        // A different work order starts a new formula with a
                                        // barrel; meteringControl is set before
                                        // AddMSScaleSchedulingModelsIn is called, so the new value
                                        // is already in place when that call runs.
                                        UpdateEndQueue();
                                        meteringControl = MeteringControl.DifferentMeasurementInBarrel;

                                        AddMSScaleSchedulingModelsIn();

                                    }

                                }

                            }
                            else
                            {
                                // Without IsJump the fetched command starts at once, even if its
                                // work order is still in the queue.
                                UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                                AddMSScaleSchedulingModelsIn();


                            }
                        }
                        else
                        {
                            //队列中是否有未完成的称量工单
                            if (qScaleSchedulingModels.Where(w => w.isWeighing || w.isEmptyBarrel).Count() == 0)
                            {
                                // Idle only when no queued entry is weighing or marked as an empty
                                // barrel: the ready signal is written as 0, MState goes to IDLE
                                // through btnStart's dispatcher, which runs it on that control's
                                // thread and waits, and metering ends. Otherwise the step stays
                                // SameMeasurement.
                                WriteSysteReady("0");

                                //称量站 处于待机状态
                                this.btnStart.Dispatcher.Invoke(new Action(() => { MState = StateMachine.IDLE; }));

                                meteringControl = MeteringControl.MeasurementEnd;
                            }
                            else
                            {
                                meteringControl = MeteringControl.SameMeasurement;
                            }
                        }
                    }
                    else
                    {
                        // Any other earlier step is followed by an empty barrel, and ScaleModel is
                        // flagged for it.
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                    }
                }
                else
                {
                    // A pending command with batches left moves its counter on by one, so a
                    // command at batch 3 of 5 goes to batch 4.
                    if (listWorkCommandModels[0].CurrentBatch < listWorkCommandModels[0].Batch)
                    {
                        listWorkCommandModels[0].CurrentBatch++;
                        if (listWorkCommandModels[0].UpdateFormula)
                        {
                            // When the command asks for a formula refresh, a new formula starts a
                            // barrel with a different measurement, and an unchanged one gives an
                            // empty barrel instead.
                            bool isNewFormula = UpdateFormulaDetail(listWorkCommandModels[0].WorkOrderNo);
                            if (isNewFormula)
                            {
                                UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                                AddMSScaleSchedulingModelsIn();
                            }
                            else
                            {
                                meteringControl = MeteringControl.EmptyBarrel;
                                ScaleModel.isEmptyBarrel = true;
                            }
                        }
                        else if (listWorkCommandModels[0].ISFailureBarrel && meteringControl == MeteringControl.DifferentMeasurementInBarrel)
                        {
                            // A failed barrel entry is retried only when the previous step, still
                            // held in meteringControl, was already DifferentMeasurementInBarrel;
                            // the same step is then repeated.
                            arrLog.Add("进桶失败重新进桶");
                            UpdateEndQueue();
                            meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            AddMSScaleSchedulingModelsIn();
                        }
                        else
                        {
                            // A normal next batch of the same command enters a barrel with the
                            // same measurement.
                            UpdateEndQueue();
                            meteringControl = MeteringControl.SameMeasurementInBarrel;
                            AddMSScaleSchedulingModelsIn();
                        }
                        // The failure flag is reset after each of the three branches above, so one
                        // setting of it leads to at most one retry.
                        listWorkCommandModels[0].ISFailureBarrel = false;
                    }
                    else if (listWorkCommandModels[0].CurrentBatch >= listWorkCommandModels[0].Batch)
                    {
                        // When all batches are done the command list is emptied and an empty
                        // barrel follows, so the next call takes the empty-list path above.
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                        listWorkCommandModels.Clear();
                    }
                    else
                    {
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                        listWorkCommandModels.Clear();
                    }
                }

                string str = "下次称量状态:";
                // The chosen step is written to the log in words; a value not listed here leaves
                // only the prefix.
                switch (meteringControl)
                {
                    case MeteringControl.MeteringDefault:
                        str += "初始状态";
                        break;
                    case MeteringControl.SameMeasurementInBarrel:
                        str += "相同配方进桶";
                        break;
                    case MeteringControl.DifferentMeasurementInBarrel:
                        str += "不同配方进桶";
                        break;
                    case MeteringControl.EmptyBarrel:
                        str += "进空桶";
                        break;
                    case MeteringControl.SameMeasurement:
                        str += "相同配方不进桶";
                        break;
                    case MeteringControl.MeasurementEnd:
                        str += "计量结束";
                        break;
                }
                arrLog.Add(str);
                // Shows how many work commands remain, which is zero after any branch that cleared
                // the list.
                arrLog.Add("配方个数" + listWorkCommandModels.Count);
                arrLog.Add(StationName + "刷新");
                UpdateQueue();
                // The lines gathered so far go to the 重要事件日志 log, and arrLog is replaced so that
                // the final line goes to the upload log on its own.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.重要事件日志);
                arrLog = new ArrayList();



                arrLog.Add("获取上传资料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.计量上传日志);
                // UploadDeviceRun is the last step and starts the next upload; any exception
                // earlier in the outer try skips it.
                UploadDeviceRun();
            }
            catch (Exception ex)
            {
                // Errors outside the inner record-building try are logged as database errors,
                // whatever their origin.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DBError);
            }
        }
    }
}
