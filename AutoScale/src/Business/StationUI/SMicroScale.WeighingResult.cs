/*
 * Handles the reply to an upload read of mixed point values. Each of up to twelve scale readings
 * is scaled and passed to GetWeighingValue. The head entry of qScaleSchedulingModels is then
 * dequeued and, if it was a weighed batch with a work order, turned into a
 * WorkOrderCompletionBarcodeModel that gets a barcode, is printed and is stored through
 * AddWeighingRecord. A blank entry is then enqueued at the tail, so each handled reply removes one
 * queue entry and adds one, after which the pending listWorkCommandModels and the previous
 * meteringControl decide the next meteringControl and whether that new tail entry is marked as an
 * empty barrel. The isWeighingData flag, the queue, the command list, meteringControl, ScaleModel
 * and arrLog are shared with the rest of the class, and UploadDeviceRun is called last, once all
 * of this state is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Common;
using System.Windows.Threading;
using UserAuthority;
using System.Data;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using AutoScale.BLL.Forms;
using System.Collections;
using TcpTxRx;
using RedisService;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using PCManualScale;
using DriverServiceEx;
using AutoScale.BarcodePrint;
using AutoScale.Business.StationUI;
using AutoScale.Business.Common;
using MessageBox = System.Windows.MessageBox;
using Newtonsoft.Json;
using System.Security.Policy;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.Business.StationUI
{
    public partial class SMicroScale : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Handler for a completed read. It relies on isWeighingData to keep a second reply for the
        /// same upload from being handled, and any exception not caught inside is logged as
        /// Error_System and ends the handler before UploadDeviceRun is reached.
        /// </summary>
        private void FpUpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {

                // The raw reading is divided by this value. With MeterDigits equal to 3 it is used
                // as is; otherwise one decimal place is taken off, so a raw 1234 becomes 123.4.
                int weightResolution = global::Common.Mtd.MeterDigits == 3 ? 1 : 10;

                // A failed read (no values) does not end the wait in GetWeighingData, so the read
                // is retried. Once one reply has been handled, a late reply to the same upload (the
                // wait timed out and read again) is dropped, so the batch is not closed twice.
                if (isWeighingData || pointValue.Count == 0) return;
                // Set before any parsing, so even if a later step throws, a second reply for this
                // upload still returns at the check above.
                isWeighingData = true;
                // Collects this cycle's debug lines; they are written to the Debug_PLC log near
                // the end, and the list is then replaced.
                arrLog = new ArrayList();
                string MeteringStatus;

                // Every key is looked at, and a key that matches no case is ignored. The
                // dictionary's enumeration order sets the order in which GetWeighingValue is
                // called.
                foreach (string s in pointValue.Keys)
                {
                    decimal weighingValue = 0;
                    switch (s)
                    {
                        // The twelve keys are spaced two apart and map, in order, to scale numbers
                        // 1 to 12, ScaleIndex positions 0 to 11 and labels NO.01 to NO.12. Each
                        // case first checks that ScaleIndex has an entry at that position, so with
                        // four configured entries the keys from DD02308 on are skipped.
                        case "DD02300":
                            if (ScaleIndex.Count() > 0)
                            {
                                // The point text goes through Convert16To10, and the int result is
                                // made a decimal before dividing, so the fraction survives: 1234
                                // with a resolution of 10 gives 123.4 rather than 123.
                                int b1 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b1.ToString()) / weightResolution;
                                // Receives the scale number, the ScaleIndex entry at the matching
                                // position, the label and the scaled value.
                                GetWeighingValue(1, ScaleIndex[0], "NO.01", weighingValue);
                            }
                            break;
                        case "DD02302":
                            if (ScaleIndex.Count() > 1)
                            {
                                int b2 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b2.ToString()) / weightResolution;
                                GetWeighingValue(2, ScaleIndex[1], "NO.02", weighingValue);
                            }
                            break;
                        case "DD02304":
                            if (ScaleIndex.Count() > 2)
                            {
                                int b3 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b3.ToString()) / weightResolution;
                                GetWeighingValue(3, ScaleIndex[2], "NO.03", weighingValue);
                            }
                            break;
                        case "DD02306":
                            if (ScaleIndex.Count() > 3)
                            {
                                int b4 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b4.ToString()) / weightResolution;
                                GetWeighingValue(4, ScaleIndex[3], "NO.04", weighingValue);
                            }
                            break;
                        case "DD02308":
                            if (ScaleIndex.Count() > 4)
                            {
                                int b5 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b5.ToString()) / weightResolution;
                                GetWeighingValue(5, ScaleIndex[4], "NO.05", weighingValue);
                            }
                            break;
                        case "DD02310":
                            if (ScaleIndex.Count() > 5)
                            {
                                int b6 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b6.ToString()) / weightResolution;
                                GetWeighingValue(6, ScaleIndex[5], "NO.06", weighingValue);
                            }
                            break;
                        case "DD02312":
                            if (ScaleIndex.Count() > 6)
                            {
                                int b7 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b7.ToString()) / weightResolution;
                                GetWeighingValue(7, ScaleIndex[6], "NO.07", weighingValue);
                            }
                            break;
                        case "DD02314":
                            if (ScaleIndex.Count() > 7)
                            {
                                int b8 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b8.ToString()) / weightResolution;
                                GetWeighingValue(8, ScaleIndex[7], "NO.08", weighingValue);
                            }
                            break;
                        case "DD02316":
                            if (ScaleIndex.Count() > 8)
                            {
                                int b9 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b9.ToString()) / weightResolution;
                                GetWeighingValue(9, ScaleIndex[8], "NO.09", weighingValue);
                            }
                            break;
                        case "DD02318":
                            if (ScaleIndex.Count() > 9)
                            {
                                int b10 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b10.ToString()) / weightResolution;
                                GetWeighingValue(10, ScaleIndex[9], "NO.10", weighingValue);
                            }
                            break;
                        case "DD02320":
                            if (ScaleIndex.Count() > 10)
                            {
                                int b11 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b11.ToString()) / weightResolution;
                                GetWeighingValue(11, ScaleIndex[10], "NO.11", weighingValue);
                            }
                            break;
                        // DD02322 is the last key with a case, so a reading under any further key
                        // is ignored even if ScaleIndex holds more entries.
                        case "DD02322":
                            if (ScaleIndex.Count() > 11)
                            {
                                int b12 = global::Common.Function.GetIns().Convert16To10(pointValue[s]);
                                weighingValue = decimal.Parse(b12.ToString()) / weightResolution;
                                GetWeighingValue(12, ScaleIndex[11], "NO.12", weighingValue);
                            }
                            break;

                    }
                }

                // The count is logged before the dequeue below, so it includes the entry that is
                // about to be handled.
                arrLog.Add(StationName + "队列总数：" + qScaleSchedulingModels.Count);
                arrLog.Add(StationName + "*************************** ");
                // The head of the queue is taken as the batch this reply belongs to. Dequeue
                // throws on an empty queue; the outer catch then logs the exception and the rest
                // of the handler, UploadDeviceRun included, is skipped.
                var scaleSchedulingModel = qScaleSchedulingModels.Dequeue();

                // Entries with isWeighing false, which is how this handler enqueues its blank
                // entries, produce no record; for them only the queue rotation and the planning
                // below run.
                if (scaleSchedulingModel.isWeighing)
                {
                    arrLog.Add("WorkCommandID     " + scaleSchedulingModel.WorkOrderNo);
                    arrLog.Add("Batch     " + scaleSchedulingModel.CurrentBatch);
                    // Logs each formula's channel and WeighingValue before any scaling, so the log
                    // shows the value before the division by 1000 applied to the records.
                    if (scaleSchedulingModel.listFormulaModels != null)
                    {
                        foreach (FormulaModel model in scaleSchedulingModel.listFormulaModels)
                        {
                            arrLog.Add(model.ChannelNo + "   " + model.WeighingValue);
                        }
                    }
                    // A weighed entry with an empty WorkOrderNo skips record building and instead
                    // clears listWeighingErrorNotifys.
                    if (scaleSchedulingModel.WorkOrderNo != "")
                    {
                        // Failures while building, printing or saving the record are logged as
                        // Error_UIOpt here and do not stop the queue rotation and planning that
                        // follow this block.
                        try
                        {
                            // Both record lists start empty and non-null, so the later Sum and
                            // Count calls work on real lists even when nothing is added.
                            var weighingBarcode = new WorkOrderCompletionBarcodeModel();
                            weighingBarcode.listWeighingRecordModels = new List<WeighingRecordModel>();
                            weighingBarcode.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                            weighingBarcode.ProductNo = scaleSchedulingModel.ProductNo;
                            weighingBarcode.WorkOrderNo = scaleSchedulingModel.WorkOrderNo;
                            weighingBarcode.Batch = scaleSchedulingModel.CurrentBatch;
                            // The operator recorded is the user name held in
                            // UserAuthority.Common.Mtd at the moment the reply is handled.
                            weighingBarcode.OperatorID = UserAuthority.Common.Mtd.UserName;

                            if (SystemClass.SysteSetting.MESExist)
                            {
                                // The composed barcode is the work order number, the machine ID
                                // and the batch padded to four digits, so order W1 on machine 5 at
                                // batch 7 gives W150007. This value stays in place if the
                                // GetBarcode call below throws.
                                weighingBarcode.Barcode = scaleSchedulingModel.WorkOrderNo + SystemClass.SysteSetting.MachineID.ToString() + scaleSchedulingModel.CurrentBatch.ToString("0000");

                                try
                                {
                                    // On success this replaces the composed value with one from
                                    // b_WeighingRecord.GetBarcode, keyed by BU_Code followed by
                                    // the machine ID and by the AWS_ prefix followed by the
                                    // machine ID.
                                    weighingBarcode.Barcode = b_WeighingRecord.GetBarcode(SystemClass.SysteSetting.BU_Code + SystemClass.SysteSetting.MachineID.ToString(), "AWS_" + SystemClass.SysteSetting.MachineID.ToString());

                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.Error_UIOpt);
                                }
                            }
                            else
                            {
                                // Without MES, CreateBarcode chooses between asking barcodePrinter
                                // for a barcode and composing one the same way as the MES
                                // fallback.
                                if (SystemClass.SysteSetting.CreateBarcode)
                                {
                                    try
                                    {
                                        // With no printer, or if the printer throws, a fixed
                                        // literal barcode is used, so every record built on this
                                        // branch still gets a barcode value.
                                        if (barcodePrinter != null)
                                        {
                                            weighingBarcode.Barcode = barcodePrinter.GetBarcode(SystemClass.SysteSetting.BU_Code, weighingBarcode);

                                        }
                                        else
                                        {
                                            weighingBarcode.Barcode = "Test0000001";
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        weighingBarcode.Barcode = "Test0000001";
                                    }
                                }
                                else
                                {
                                    // Same pattern as the MES fallback: work order, machine ID,
                                    // then the batch as four digits.
                                    weighingBarcode.Barcode = scaleSchedulingModel.WorkOrderNo + SystemClass.SysteSetting.MachineID.ToString() + scaleSchedulingModel.CurrentBatch.ToString("0000");
                                }
                            }

                            // Label weight passed to PrintBarcode; it stays 0 when
                            // listFormulaModels is null, and no print happens in that case.
                            double weight = 0;
                            // Outside formulas are recorded with their set value as the weighed
                            // value and IsError 0, with no check on the amount, so a zero set
                            // value still gives a record. This happens before, and regardless of,
                            // any alarm handling.
                            if (scaleSchedulingModel.listOutsideFormulaModels != null)
                            {
                                WeighingRecordModel weighingModeloutside = new WeighingRecordModel();
                                foreach (FormulaModel formulaModel in scaleSchedulingModel.listOutsideFormulaModels)
                                {
                                    weighingModeloutside = new WeighingRecordModel();
                                    weighingModeloutside.Batch = scaleSchedulingModel.CurrentBatch;
                                    weighingModeloutside.MaterialNo = formulaModel.MaterialNo;
                                    weighingModeloutside.MaterialName = formulaModel.MaterialName;
                                    weighingModeloutside.ChannelNo = formulaModel.ChannelNo;
                                    weighingModeloutside.SetValue = formulaModel.SetValue;
                                    weighingModeloutside.WeighingValue = formulaModel.SetValue;
                                    weighingModeloutside.IsError = 0;
                                    weighingModeloutside.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                    weighingBarcode.listOutsideWeighingRecordModels.Add(weighingModeloutside);
                                }
                            }
                            // When listFormulaModels is null no inside records are built and
                            // nothing is printed, but the record is still stored through
                            // AddWeighingRecord below.
                            if (scaleSchedulingModel.listFormulaModels != null)
                            {
                                // This first instance is replaced on every loop pass, so each
                                // added record is a fresh object.
                                WeighingRecordModel weighingModel = new WeighingRecordModel();

                                // With no alarms, AlarmType is 0 and the label weight uses weighed
                                // values. Only formulas with a positive WeighingValue are
                                // recorded, so a channel that weighed nothing is left out.
                                if (scaleSchedulingModel.listAlarmInformationModels == null || scaleSchedulingModel.listAlarmInformationModels.Count == 0)
                                {
                                    weighingBarcode.AlarmType = 0;
                                    foreach (FormulaModel formulaModel in scaleSchedulingModel.listFormulaModels)
                                    {
                                        if (formulaModel.WeighingValue > 0)
                                        {
                                            weighingModel = new WeighingRecordModel();
                                            weighingModel.Batch = scaleSchedulingModel.CurrentBatch;
                                            weighingModel.MaterialNo = formulaModel.MaterialNo;
                                            weighingModel.MaterialName = formulaModel.MaterialName;
                                            weighingModel.ChannelNo = formulaModel.ChannelNo;
                                            weighingModel.SetValue = formulaModel.SetValue;
                                            // The stored weighed value is divided by 1000, so 1500
                                            // becomes 1.5; the label weight below multiplies the
                                            // sum back by 1000.
                                            weighingModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                            weighingModel.IsError = 0;
                                            weighingModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                            weighingBarcode.listWeighingRecordModels.Add(weighingModel);
                                        }
                                    }
                                    // CorrectBarcode is set on the paths without a handled alarm
                                    // type; the alarm branches clear it to an empty string
                                    // instead.
                                    SystemClass.SRealTimeValue.RealTimeWeighing.CorrectBarcode = weighingBarcode.Barcode;
                                    // In the alarm-free path, outside set values are added, scaled
                                    // by 1000 as well, to the weighed inside total.
                                    weight = (double)(weighingBarcode.listWeighingRecordModels == null ? 0 : weighingBarcode.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000) + (double)(weighingBarcode.listOutsideWeighingRecordModels.Count > 0 ? weighingBarcode.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                    // Printing is skipped without a printer, but the record is
                                    // still stored further down.
                                    if (barcodePrinter != null)
                                    {
                                        barcodePrinter.PrintBarcode(weighingBarcode.WorkOrderNo, scaleSchedulingModel.CurrentBatch.ToString(), weighingBarcode.ProductNo, weight, weighingBarcode.Barcode, weighingBarcode);
                                    }
                                }
                                else
                                {
                                    // Alarm types are tested in a fixed order, UseErrorClose
                                    // first, then UseErrorOpen, then ExchangeBarrelClose, so an
                                    // entry carrying several is handled by the earliest type in
                                    // that order. Alarms of any other type fall through to the
                                    // else branch, which treats the batch like an alarm-free one.
                                    if (scaleSchedulingModel.listAlarmInformationModels.Where(at => at.AlarmType == (int)AlarmControl.UseErrorClose || at.AlarmType == (int)AlarmControl.UseErrorOpen || at.AlarmType == (int)AlarmControl.ExchangeBarrelClose).Count() > 0)
                                    {
                                        // Holds the ChannelNo_Sort of the first alarm of the
                                        // chosen type; each channel is then classed by comparing
                                        // its own ChannelNo_Sort with it.
                                        int alarm_station = 0;
                                        if (scaleSchedulingModel.listAlarmInformationModels.Where(at => at.AlarmType == (int)AlarmControl.UseErrorClose).Count() > 0)
                                        {
                                            weighingBarcode.AlarmType = 1;
                                            alarm_station = scaleSchedulingModel.listAlarmInformationModels.Where(at => at.AlarmType == (int)AlarmControl.UseErrorClose).FirstOrDefault().ChannelNo_Sort;
                                            foreach (FormulaModel formulaModel in scaleSchedulingModel.listFormulaModels)
                                            {
                                                // In the alarm branches records are built for
                                                // formulas with a positive SetValue rather than a
                                                // positive WeighingValue, so channels that weighed
                                                // nothing are still listed.
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingModel = new WeighingRecordModel();
                                                    weighingModel.Batch = scaleSchedulingModel.CurrentBatch;
                                                    weighingModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingModel.MaterialName = formulaModel.MaterialName;
                                                    weighingModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingModel.SetValue = formulaModel.SetValue;
                                                    // With alarm_station 3, channels 1 and 2 keep their
                                                    // weighed value and mark 0, channel 3 keeps its
                                                    // weighed value and is marked 1, and channels 4 and
                                                    // up take their set value and are marked 2.
                                                    if (formulaModel.ChannelNo_Sort > alarm_station)
                                                    {
                                                        // Here WeighingValue takes the set value as it is,
                                                        // without the division by 1000 applied to weighed
                                                        // values.
                                                        weighingModel.WeighingValue = formulaModel.SetValue;
                                                        weighingModel.IsError = 2;
                                                        weighingModel.PrintError = 2;
                                                    }
                                                    else if (formulaModel.ChannelNo_Sort == alarm_station)
                                                    {
                                                        weighingModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingModel.IsError = 1;
                                                        weighingModel.PrintError = 1;
                                                    }
                                                    else
                                                    {
                                                        weighingModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingModel.IsError = 0;
                                                        weighingModel.PrintError = 0;
                                                    }
                                                    weighingBarcode.listWeighingRecordModels.Add(weighingModel);
                                                }
                                            }
                                            // Drops the oldest notification when three or more are
                                            // held, so a list holding three stays at three after
                                            // the add.
                                            if (SystemClass.SRealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.SRealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.SRealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify() { ErrorBarcode = weighingBarcode.Barcode, });
                                            // The label weight for an alarm batch is built from
                                            // set values, not weighed ones. Inside set values are
                                            // summed and multiplied by 1000, and so are outside set
                                            // values. For example, inside 1.2 and 0.8 plus outside
                                            // 0.3 gives 2300.
                                            weight = (double)(weighingBarcode.listWeighingRecordModels == null ? 0 : weighingBarcode.listWeighingRecordModels.Sum(w => w.SetValue) * 1000) + (double)(weighingBarcode.listOutsideWeighingRecordModels.Count > 0 ? weighingBarcode.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                            // Only the first UseErrorClose alarm's station is
                                            // written, in brackets, for example [3].
                                            weighingBarcode.AlarmStation = string.Format("[{0}]", alarm_station);
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(weighingBarcode.WorkOrderNo, scaleSchedulingModel.CurrentBatch.ToString(), weighingBarcode.ProductNo, weight, weighingBarcode.Barcode, weighingBarcode);
                                                // Alarm batches print both the normal label and the
                                                // error label.
                                                barcodePrinter.PrintErrorBarcode(weighingBarcode);
                                            }
                                        }
                                        else if (scaleSchedulingModel.listAlarmInformationModels.Where(at => at.AlarmType == (int)AlarmControl.UseErrorOpen).Count() > 0)
                                        {
                                            weighingBarcode.AlarmType = 2;
                                            alarm_station = scaleSchedulingModel.listAlarmInformationModels.Where(at => at.AlarmType == (int)AlarmControl.UseErrorOpen).FirstOrDefault().ChannelNo_Sort;
                                            // Formulas are visited from the highest ChannelNo_Sort
                                            // down, so records are added in descending channel
                                            // order.
                                            foreach (FormulaModel formulaModel in scaleSchedulingModel.listFormulaModels.OrderByDescending(cns=>cns.ChannelNo_Sort))
                                            {
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingModel = new WeighingRecordModel();
                                                    weighingModel.Batch = scaleSchedulingModel.CurrentBatch;
                                                    weighingModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingModel.MaterialName = formulaModel.MaterialName;
                                                    weighingModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingModel.SetValue = formulaModel.SetValue;
                                                    // The split sits one channel earlier than in the
                                                    // UseErrorClose branch. With alarm_station 4,
                                                    // channels 4 and up take their set value with mark
                                                    // 2, channel 3 keeps its weighed value with mark 1,
                                                    // and channels 1 and 2 keep weighed values with mark
                                                    // 0.
                                                    if (formulaModel.ChannelNo_Sort > alarm_station - 1)
                                                    {
                                                        weighingModel.WeighingValue = formulaModel.SetValue;
                                                        weighingModel.IsError = 2;
                                                        weighingModel.PrintError = 2;
                                                    }
                                                    else if (formulaModel.ChannelNo_Sort <= alarm_station - 2)
                                                    {
                                                        weighingModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingModel.IsError = 0;
                                                        weighingModel.PrintError = 0;
                                                    }
                                                    else if (formulaModel.ChannelNo_Sort == alarm_station - 1)
                                                    {
                                                        weighingModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingModel.IsError = 1;
                                                        weighingModel.PrintError = 1;
                                                        // The channel just before the alarm station is also
                                                        // appended to AlarmStation in brackets, so with
                                                        // alarm_station 4, [3] is added.
                                                        weighingBarcode.AlarmStation += string.Format("[{0}]", formulaModel.ChannelNo_Sort);
                                                    }
                                                    weighingBarcode.listWeighingRecordModels.Add(weighingModel);
                                                }
                                            }
                                            if (SystemClass.SRealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.SRealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.SRealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify() { ErrorBarcode = weighingBarcode.Barcode, });
                                            // Same set-value weight as the UseErrorClose branch;
                                            // weighed values take no part in the label weight
                                            // here.
                                            weight = (double)(weighingBarcode.listWeighingRecordModels == null ? 0 : weighingBarcode.listWeighingRecordModels.Sum(w => w.SetValue) * 1000) + (double)(weighingBarcode.listOutsideWeighingRecordModels.Count > 0 ? weighingBarcode.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(weighingBarcode.WorkOrderNo, scaleSchedulingModel.CurrentBatch.ToString(), weighingBarcode.ProductNo, weight, weighingBarcode.Barcode, weighingBarcode);
                                                barcodePrinter.PrintErrorBarcode(weighingBarcode);
                                            }
                                        }
                                        else
                                        {
                                            // The ExchangeBarrelClose branch keeps AlarmType 0 but
                                            // still marks channels, adds a notification and prints
                                            // the error label.
                                            weighingBarcode.AlarmType = 0;
                                            alarm_station = scaleSchedulingModel.listAlarmInformationModels.Where(at => at.AlarmType == (int)AlarmControl.ExchangeBarrelClose).FirstOrDefault().ChannelNo_Sort;
                                            foreach (FormulaModel formulaModel in scaleSchedulingModel.listFormulaModels)
                                            {
                                                if (formulaModel.SetValue > 0)
                                                {
                                                    weighingModel = new WeighingRecordModel();
                                                    weighingModel.Batch = scaleSchedulingModel.CurrentBatch;
                                                    weighingModel.MaterialNo = formulaModel.MaterialNo;
                                                    weighingModel.MaterialName = formulaModel.MaterialName;
                                                    weighingModel.ChannelNo = formulaModel.ChannelNo;
                                                    weighingModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                    weighingModel.SetValue = formulaModel.SetValue;
                                                    // With alarm_station 3, channels 1 and 2 keep
                                                    // weighed values with mark 0, while channel 3 and up
                                                    // take set values with mark 2; no channel gets mark
                                                    // 1 in this branch.
                                                    if (formulaModel.ChannelNo_Sort < alarm_station)
                                                    {
                                                        weighingModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                        weighingModel.IsError = 0;
                                                        weighingModel.PrintError = 0;
                                                    }
                                                    else
                                                    {
                                                        weighingModel.WeighingValue = formulaModel.SetValue;
                                                        weighingModel.IsError = 2;
                                                        weighingModel.PrintError = 2;
                                                    }
                                                    weighingBarcode.listWeighingRecordModels.Add(weighingModel);
                                                }
                                            }
                                            if (SystemClass.SRealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                SystemClass.SRealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            SystemClass.SRealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify() { ErrorBarcode = weighingBarcode.Barcode, });
                                            weight = (double)(weighingBarcode.listWeighingRecordModels == null ? 0 : weighingBarcode.listWeighingRecordModels.Sum(w => w.SetValue) * 1000) + (double)(weighingBarcode.listOutsideWeighingRecordModels.Count > 0 ? weighingBarcode.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(weighingBarcode.WorkOrderNo, scaleSchedulingModel.CurrentBatch.ToString(), weighingBarcode.ProductNo, weight, weighingBarcode.Barcode, weighingBarcode);
                                                barcodePrinter.PrintErrorBarcode(weighingBarcode);
                                            }
                                        }
                                        // Cleared after any of the three alarm branches, once they
                                        // have used the barcode for labels and notifications.
                                        SystemClass.SRealTimeValue.RealTimeWeighing.CorrectBarcode = "";
                                    }
                                    else
                                    {
                                        // Alarms are present but none is of the three handled
                                        // types, so the batch is recorded and printed the same way
                                        // as an alarm-free one.
                                        weighingBarcode.AlarmType = 0;
                                        foreach (FormulaModel formulaModel in scaleSchedulingModel.listFormulaModels)
                                        {
                                            if (formulaModel.WeighingValue > 0)
                                            {
                                                weighingModel = new WeighingRecordModel();
                                                weighingModel.Batch = scaleSchedulingModel.CurrentBatch;
                                                weighingModel.MaterialNo = formulaModel.MaterialNo;
                                                weighingModel.MaterialName = formulaModel.MaterialName;
                                                weighingModel.ChannelNo = formulaModel.ChannelNo;
                                                weighingModel.SetValue = formulaModel.SetValue;
                                                weighingModel.WeighingValue = formulaModel.WeighingValue / 1000;
                                                weighingModel.IsError = 0;
                                                weighingModel.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
                                                weighingBarcode.listWeighingRecordModels.Add(weighingModel);
                                            }
                                        }
                                        SystemClass.SRealTimeValue.RealTimeWeighing.CorrectBarcode = weighingBarcode.Barcode;
                                        // In this path, outside set values are added, scaled by
                                        // 1000 as well, to the weighed inside total.
                                        weight = (double)(weighingBarcode.listWeighingRecordModels == null ? 0 : weighingBarcode.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000) + (double)(weighingBarcode.listOutsideWeighingRecordModels.Count > 0 ? weighingBarcode.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                        if (barcodePrinter != null)
                                        {
                                            barcodePrinter.PrintBarcode(weighingBarcode.WorkOrderNo, scaleSchedulingModel.CurrentBatch.ToString(), weighingBarcode.ProductNo, weight, weighingBarcode.Barcode, weighingBarcode);
                                        }
                                    }
                                }
                            }
                            // Runs for every weighed entry with a work order, whether or not
                            // inside records were built or a label was printed.
                            AddWeighingRecord(weighingBarcode);

                            // The work order state is updated only when the batch just handled is
                            // the entry's last one, CurrentBatch equal to Batch; isComplete picks
                            // 3 or 1 as the state passed.
                            if (scaleSchedulingModel.Batch == scaleSchedulingModel.CurrentBatch)
                            {
                                b_WorkOrder.UpdateWorkOrderState(scaleSchedulingModel.WorkOrderNo, scaleSchedulingModel.isComplete ? 3 : 1);
                                if (scaleSchedulingModel.isComplete)
                                {
                                    // Called only when isComplete is set on that final batch.
                                    b_WorkOrder.BucketStockWorkOrder(scaleSchedulingModel.WorkOrderNo, (int)WorkOrderBucketStockType.解除库存);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error_UIOpt);
                        }
                    }
                    else
                    {
                        SystemClass.SRealTimeValue.listWeighingErrorNotifys.Clear();
                    }
                }

                arrLog.Add(StationName + "*************************** ");
                arrLog.Add(StationName + "刷新");
                // UpdateQueue runs here after the dequeue and before the new tail is added, and
                // again at the end after planning.
                UpdateQueue();


                // The new tail entry starts with isWeighing false and empty formula lists; later
                // branches set isEmptyBarrel on it through ScaleModel after it has been enqueued.
                ScaleModel = new ScaleSchedulingNotify();
                ScaleModel.isWeighing = false;
                ScaleModel.listFormulaModels = new List<FormulaModel>();
                ScaleModel.listOutsideFormulaModels = new List<FormulaModel>();
                // One entry removed above and one added here per handled reply, so the queue
                // length is the same as before the reply.
                qScaleSchedulingModels.Enqueue(ScaleModel);
                UpdateEndEmptyQueue();

                // Planning for the next cycle. With no pending work command, the previous
                // meteringControl decides whether to look for a new formula; otherwise the first
                // command's batch counters decide.
                if (listWorkCommandModels == null || listWorkCommandModels.Count == 0)
                {
                    // Only EmptyBarrel and SameMeasurement look for new work; any other previous
                    // state switches to EmptyBarrel and marks the new tail entry as an empty
                    // barrel.
                    if (meteringControl == MeteringControl.EmptyBarrel || meteringControl == MeteringControl.SameMeasurement)
                    {
                        bool result = false;
                        // Without ContinuousProduction no new formula is fetched and result stays
                        // false.
                        if (SystemClass.SysteSetting.ContinuousProduction)
                        {
                            result = GetFormulaDetail();
                        }
                        // The code below reads listWorkCommandModels[0], so a true result from
                        // GetFormulaDetail is taken to mean the list now holds at least one
                        // command.
                        if (result)
                        {
                            // For an IsJump command whose work order is already queued, or was the
                            // one just dequeued, the command is dropped and the state becomes
                            // SameMeasurement. A different work order goes through UpdateEndQueue
                            // with DifferentMeasurementInBarrel.
                            if (listWorkCommandModels[0].IsJump)
                            {
                                if (qScaleSchedulingModels.Where(won => won.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo).Count() > 0)
                                {
                                    listWorkCommandModels.Clear();
                                    meteringControl = MeteringControl.SameMeasurement;
                                }
                                else
                                {
                                    if (scaleSchedulingModel.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo)
                                    {
                                        listWorkCommandModels.Clear();
                                        meteringControl = MeteringControl.SameMeasurement;
                                    }
                                    else
                                    {
                                        UpdateEndQueue();
                                        meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                                    }
                                }
                            }
                            else
                            {
                                UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            }
                        }
                        else
                        {
                            // Nothing new and no queued entry still weighing or marked as an empty
                            // barrel: the system-ready value 0 is written, Ready is cleared and
                            // the state becomes MeasurementEnd. If such entries remain,
                            // SameMeasurement is kept, so the next reply checks again.
                            if (qScaleSchedulingModels.Where(w => w.isWeighing || w.isEmptyBarrel).Count() == 0)
                            {
                                WriteSysteReady("0");
                                MachineRealTime.Ready = false;
                                // MState is set through btnStart's Dispatcher, which runs the
                                // assignment on that control's thread and waits for it to finish.
                                btnStart.Dispatcher.Invoke(new Action(() => { MState = StateMachine.IDLE; }));
                                meteringControl = MeteringControl.MeasurementEnd;
                            }
                            else
                            {
                                meteringControl = MeteringControl.SameMeasurement;
                            }
                        }
                    }
                    //无计量需求
                    else
                    {
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                    }
                }
                else
                {
                    // A batch is still left when CurrentBatch is below Batch. With Batch 5 and
                    // CurrentBatch 3 the counter moves to 4 and the next state is chosen; at 5 of
                    // 5 the command is dropped and an empty barrel follows.
                    if (listWorkCommandModels[0].CurrentBatch < listWorkCommandModels[0].Batch)
                    {
                        listWorkCommandModels[0].CurrentBatch = listWorkCommandModels[0].CurrentBatch + 1;
                        //获取工单明细数据
                        if (listWorkCommandModels[0].UpdateFormula)
                        {
                            // A changed formula is reloaded. On success the flag is cleared so the
                            // reload happens once, and the next batch enters as a different
                            // formula; on failure an empty barrel is queued and UpdateFormula
                            // stays set, so the next reply with batches left tries again.
                            bool bresult = UpdateFormulaDetail(listWorkCommandModels[0].WorkOrderNo);
                            if (bresult)
                            {
                                listWorkCommandModels[0].UpdateFormula = false;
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
                            // meteringControl is read here before it is reassigned, so it holds
                            // the state chosen by the previous reply. A failed barrel entry after
                            // a different-formula entry repeats DifferentMeasurementInBarrel;
                            // otherwise the batch continues as SameMeasurementInBarrel.
                            if (listWorkCommandModels[0].ISFailureBarrel && meteringControl == MeteringControl.DifferentMeasurementInBarrel)
                            {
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
                        // Cleared after each batch step, so the failure flag affects at most the
                        // one decision above.
                        listWorkCommandModels[0].ISFailureBarrel = false;

                    }
                    else if (listWorkCommandModels[0].CurrentBatch >= listWorkCommandModels[0].Batch)
                    {
                        // The last batch has already been issued, so the command is dropped and
                        // the new tail entry becomes an empty barrel.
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
                MeteringStatus = "下次称量状态:";
                // Turns the chosen state into a log label; a value with no case leaves just the
                // prefix.
                switch (meteringControl)
                {
                    case MeteringControl.MeteringDefault:
                        MeteringStatus = MeteringStatus + "初始状态";
                        break;
                    case MeteringControl.SameMeasurementInBarrel:
                        MeteringStatus = MeteringStatus + "相同配方进桶";
                        break;
                    case MeteringControl.DifferentMeasurementInBarrel:
                        MeteringStatus = MeteringStatus + "不同配方进桶";
                        break;
                    case MeteringControl.EmptyBarrel:
                        MeteringStatus = MeteringStatus + "进空桶";
                        break;
                    case MeteringControl.SameMeasurement:
                        MeteringStatus = MeteringStatus + "相同配方不进桶";
                        break;
                    case MeteringControl.MeasurementEnd:
                        MeteringStatus = MeteringStatus + "计量结束";
                        break;
                }
                arrLog.Add(MeteringStatus);
                // Logs how many commands remain after planning, which is 0 whenever the list was
                // cleared above.
                arrLog.Add("配方个数" + listWorkCommandModels.Count);
                arrLog.Add(StationName + "刷新");
                UpdateQueue();
                // This cycle's lines go to the Debug_PLC log. arrLog is then replaced by a fresh
                // list carrying the completion message for Debug_UIOpt.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug_PLC);
                arrLog = new ArrayList();
                arrLog.Add("获取上传资料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Debug_UIOpt);
                // Called last, once the queue, the tail entry and the next metering state have all
                // been set.
                UploadDeviceRun();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error_System);
            }
        }
    }
}
