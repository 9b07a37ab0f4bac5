/*
 * Keeps the per-channel weighing state of the MicroScale_2412 station up to date and turns it into
 * labels and work commands. Channel weights go into the formula lists of qScaleSchedulingModels.
 * Ordinary labels are filled on printService and error labels on printErrorService before each is
 * sent with TSCBarcodePrint. Two background loops poll the device about once a second through
 * FatekProtocolYH readers, and the two Complete handlers write the results into
 * RealTimeValue_2412.RealTimeWeighing. GetFormulaDetail rebuilds listWorkCommandModels from the
 * work-order query, with one formula entry per configured channel in strChannelNo.
 */
using Common;
using DeviceService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AutoScale.Business.Common.SystemClass;
using static AutoScale.Business.Common.SystemClass.PrintBarcode;
using AutoScale.Model;
using AutoScale.BLL.Forms;
using AutoScale.Business.PropertyUI;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale_2412 : System.Windows.Controls.UserControl
    {
        #region 称重值
        /// <summary>
        /// 获取称重值
        /// </summary>
        /// <param name="ChannelNo_Sort">通道排序</param>
        /// <param name="strChannelNo">通道编码</param>
        /// <param name="WeighingValue">称重值</param>
        private void GetWeighingValue(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            // Nothing happens when indexScale is past the end of qScaleSchedulingModels, so a
            // reading for a scale with no scheduling entry is dropped silently. Any exception is
            // logged and swallowed.
            try
            {
                if (qScaleSchedulingModels.Count > indexScale)
                {
                    // The formula list is created on first use, so the lookup and the add below
                    // never run against a null list.
                    if (qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(indexScale).listFormulaModels == null)
                    {
                        qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(indexScale).listFormulaModels = new List<FormulaModel>();
                    }

                    // This lookup only decides between updating and adding. The update below goes
                    // through the whole list on its own.
                    FormulaModel formulaModel = qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();
                    if (formulaModel != null)
                    {
                        // Every entry with this ChannelNo gets the new value, so duplicate channel
                        // entries stay in step with each other. ChannelNo_Sort is not touched on
                        // update.
                        qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(indexScale).listFormulaModels.ForEach(wv => { if (wv.ChannelNo == strChannelNo) wv.WeighingValue = WeighingValue; });
                    }
                    else
                    {
                        // A channel seen for the first time is appended with its sort number and
                        // weight. Other formula fields keep their defaults until something else
                        // fills them.
                        qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(indexScale).listFormulaModels.Add(new FormulaModel() { ChannelNo = strChannelNo, ChannelNo_Sort = ChannelNo_Sort, WeighingValue = WeighingValue });
                    }                        
                }
            }
            catch(Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
            }
        }
        #endregion

        #region 标签打印
        /// <summary>
        /// Fills the text fields of the printService layout from the arguments, then sets every
        /// barcode field to the same barcode and prints. WeighingWeight is written as given, with a
        /// " g" suffix. Failures are logged and nothing is rethrown.
        /// </summary>
        private void PrintBarcode(string strWorkOrderNO, string Batch, string FormulaName, double WeighingWeight, string barcode, WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                // Both switches must be on. If either is off, the method returns before any layout
                // field is changed.
                if (!SysteSetting.PrintBarcode) return;
                if (!SysteSetting.IsPrint) return;
                #region 1124标签打印
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        WeighingRecordModel weighingRecordModel = null;
                        if (workOrderCompletionBarcodeModel != null)
                        {
                            if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null && workOrderCompletionBarcodeModel.listWeighingRecordModels.Count > 0)
                            {
                                // The first weighing record with a positive SetValue supplies the
                                // material number and name. When there is none,
                                // weighingRecordModel stays null.
                                weighingRecordModel = workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(m => m.SetValue > 0).FirstOrDefault();
                            }
                        }

                        #region 1124标签打印


                        foreach (PrintWord key in printService.printWords)
                        {
                            string name = key.Text;
                            // Each field's Text is used as a resource key. When the application
                            // has no resource under that key, the Text itself becomes the caption,
                            // so untranslated layouts still print their raw labels.
                            string newname = System.Windows.Application.Current.TryFindResource(name) == null ? name : System.Windows.Application.Current.TryFindResource(name).ToString();

                            System.Text.UTF8Encoding utf = new System.Text.UTF8Encoding();
                            byte[] bytencoding = utf.GetBytes(newname);
                            string strencoding = utf.GetString(bytencoding);

                            //编码转换
                            Encoding defaultCoding = Encoding.GetEncoding("gb2312");
                            byte[] bytDefaultCoding = Encoding.Convert(utf, defaultCoding, bytencoding);
                            string strDefaultCoding = defaultCoding.GetString(bytDefaultCoding);
                            string oldname = newname;
                            // Content is always caption plus value. Keys not listed here keep
                            // whatever Content they already had.
                            switch (key.Key)
                            {
                                case "WorkCommand":
                                    key.Content = oldname + strWorkOrderNO;
                                    break;
                                case "Batch":
                                    key.Content = oldname + Batch;
                                    break;
                                case "FormulaName":
                                    key.Content = oldname + FormulaName;
                                    break;
                                case "MaterialPackageWeight":
                                    // For example, a WeighingWeight of 12.5 prints as the caption
                                    // followed by "12.5 g".
                                    key.Content = oldname + WeighingWeight.ToString() + " g";
                                    break;
                                case "MachineName":
                                    key.Content = oldname + SysteSetting.MachineID.ToString();
                                    break;
                                case "WeighingTime":
                                    // Both timestamps use DateTime.ToString() with the current
                                    // culture, so their format depends on the machine's regional
                                    // settings.
                                    key.Content = oldname + DateTime.Now.ToString();
                                    break;
                                case "EffectiveTime":
                                    // The effective time is always seven days after the moment the
                                    // label is built, not after the weighing itself.
                                    key.Content = oldname + DateTime.Now.AddDays(7).ToString();
                                    break;
                                case "MaterialNo":
                                    // With no qualifying weighing record, MaterialNo and
                                    // MaterialName are not assigned and keep their previous
                                    // Content.
                                    if (weighingRecordModel != null)
                                    {
                                        key.Content = oldname + weighingRecordModel.MaterialNo;
                                    }
                                    break;
                                case "MaterialName":
                                    if (weighingRecordModel != null)
                                    {
                                        key.Content = oldname + weighingRecordModel.MaterialName;
                                    }
                                    break;
                            }
                        }
                        #endregion
                    }
                    if (printService.printCodes != null)
                    {
                        // All barcode fields on the layout receive the same barcode string.
                        printService.printCodes.ForEach(b => b.Code = barcode);
                    }
                    // The print is sent whenever printService exists, even if printWords or
                    // printCodes is null.
                    printService.TSCBarcodePrint();
                }
                #endregion
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
            }
        }
        /// <summary>
        /// 打印些错误标签
        /// </summary>
        /// <param name="workOrderCompletionBarcodeModel"></param>
        private void PrintErrorBarcode(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // Builds the error label. The work order and batch go in the header, the alarmed
            // record goes in RowError, and up to 20 other flagged channels go into a grid of
            // fields named Row{row}_{column}.
            try
            {
                // Same gate as PrintBarcode. The error label is only printed when both switches
                // are on.
                if (!SysteSetting.PrintBarcode) return;
                if (!SysteSetting.IsPrint) return;
                #region 1126错误标签方式
                if (printErrorService != null)
                {
                    if (printErrorService.printWords != null)
                    {
                        // Every field is blanked first, so values from an earlier error label
                        // never carry over into unfilled slots.
                        printErrorService.printWords.ForEach(c => c.Content = "");
                        // Without weighing records, only the blanked layout is printed.
                        if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null)
                        {
                            PrintWord printWord = printErrorService.printWords.Where(name => name.Key == "WorkCommand").FirstOrDefault();
                            if (printWord != null)
                            {
                                string name = printWord.Text;
                                printWord.Content = name + workOrderCompletionBarcodeModel.WorkOrderNo;
                            }
                            // 批次
                            printWord = printErrorService.printWords.Where(name => name.Key == "Batch").FirstOrDefault();
                            if (printWord != null)
                            {
                                string name = printWord.Text;
                                printWord.Content = name + workOrderCompletionBarcodeModel.Batch.ToString();
                            }
                            // 报警
                            printWord = printErrorService.printWords.Where(name => name.Key == "RowError").FirstOrDefault();
                            if (printWord != null)
                            {
                                // Only the first record with PrintError 1 is shown. If there is
                                // none, RowError stays blank.
                                WeighingRecordModel errorRecord = workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(pe => pe.PrintError == 1).FirstOrDefault();
                                if (errorRecord != null)
                                {
                                    // WeighingValue is multiplied by 1000 for display in grams.
                                    // For example, 0.0125 prints after the AlarmStation text as
                                    // "12.5 g".
                                    printWord.Content = workOrderCompletionBarcodeModel.AlarmStation + ((double)(errorRecord.WeighingValue * 1000)).ToString() + " g";
                                }
                            }

                            // Grid cursor. It starts at Row1_1, fills four columns per row and
                            // covers rows 1 to 5.
                            int row = 1; // 行
                            int column = 1; // 列

                            // Records are placed in ChannelNo_Sort order, so channel [3] always
                            // lands before channel [7] in the grid.
                            foreach (WeighingRecordModel weighingRecordModel in workOrderCompletionBarcodeModel.listWeighingRecordModels.OrderBy(cns => cns.ChannelNo_Sort))
                            {
                                // Only records flagged with PrintError 2 take a grid slot. Other
                                // values are skipped.
                                if (weighingRecordModel.PrintError == 2)
                                {
                                    // Once row passes 5, no case matches, so flagged records
                                    // beyond the twentieth are left off the label.
                                    switch (row)
                                    {
                                        case 1:
                                        case 2:
                                        case 3:
                                        case 4:
                                        case 5:
                                            switch (column)
                                            {
                                                case 1:
                                                case 2:
                                                case 3:
                                                    // Field keys are built from the cursor. For example,
                                                    // row 2 and column 3 look up "Row2_3".
                                                    printWord = printErrorService.printWords.Where(name => name.Key == "Row" + row.ToString() + "_" + column.ToString()).FirstOrDefault();
                                                    if (printWord != null)
                                                    {
                                                        printWord.Content = "[" + weighingRecordModel.ChannelNo_Sort + "]" + ((double)(weighingRecordModel.WeighingValue * 1000)).ToString() + " g";
                                                    }
                                                    // The cursor advances even when the layout has no
                                                    // field for this slot, so the slot positions stay
                                                    // fixed.
                                                    column++;
                                                    break;
                                                case 4:
                                                    printWord = printErrorService.printWords.Where(name => name.Key == "Row" + row.ToString() + "_" + column.ToString()).FirstOrDefault();
                                                    if (printWord != null)
                                                    {
                                                        printWord.Content = "[" + weighingRecordModel.ChannelNo_Sort + "]" + ((double)(weighingRecordModel.WeighingValue * 1000)).ToString() + " g";
                                                    }
                                                    // After column 4 the cursor wraps to the next row.
                                                    // Tracing it: records one to four fill Row1_1 to
                                                    // Row1_4, the fifth goes to Row2_1 and the sixth to
                                                    // Row2_2.
                                                    column = 1;
                                                    row++;
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    // Sent whenever printErrorService exists, even if no field was filled.
                    printErrorService.TSCBarcodePrint();
                }
                #endregion
            }
            catch(Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
            }
        }
        #endregion

        #region 获取实时称重值

        /// <summary>
        /// 获取实时称重值
        /// </summary>
        private void GetRealTimeWeighing()
        {
            // The group and device lookups chain FirstOrDefault results. A missing
            // "RealTimeWeighing" group or "ScaleValue" device throws here, the outer catch logs
            // it, and no polling task is started.
            try
            {
                //数据设备
                Device RealTimeWeighing = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "ScaleValue").FirstOrDefault();

                // This is an endless background poll with roughly one second between reads. The
                // values are handled in ReadSeriesDataComplete. An exception in one read is logged
                // and the loop goes on with the next read.
                Task taskRealTimeWeighing = new Task(() =>
                {
                    while (true)
                    {
                        try
                        {
                            ((FatekProtocolYH)FpRealTimeWeighing).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadRegister, RealTimeWeighing.IO_Address, RealTimeWeighing.Length);
                        }
                        catch (Exception ex)
                        {
                            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
                        }
                        Thread.Sleep(1000);
                    }
                });
                // Every call starts another endless task. The method itself returns right after
                // the start.
                taskRealTimeWeighing.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
            }
        }

        /// <summary>
        /// Turns each read register value into a channel weight. The value goes through
        /// Convert16To10, is parsed as a decimal and is divided by the resolution.
        /// </summary>
        private void FpRealTimeWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // A MeterDigits of 3 keeps the converted value as is. Any other setting divides it
                // by 10, so a converted 500 becomes 50.
                int weightResolution = Mtd.MeterDigits == 3 ? 1 : 10;

                // The try wraps the whole loop, so one value that fails to convert or parse stops
                // the remaining keys of this batch. Their channels keep their previous values
                // until the next read.
                foreach (var key in pointValue.Keys)
                {
                    switch (key)
                    {
                        // Channel addresses step by two, from DD02400 for NO_1 to DD02422 for
                        // NO_12. Keys that are not listed are ignored.
                        case "DD02400":
                            RealTimeValue_2412.RealTimeWeighing.NO_1 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02402":
                            RealTimeValue_2412.RealTimeWeighing.NO_2 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02404":
                            RealTimeValue_2412.RealTimeWeighing.NO_3 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02406":
                            RealTimeValue_2412.RealTimeWeighing.NO_4 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02408":
                            RealTimeValue_2412.RealTimeWeighing.NO_5 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02410":
                            RealTimeValue_2412.RealTimeWeighing.NO_6 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02412":
                            RealTimeValue_2412.RealTimeWeighing.NO_7 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02414":
                            RealTimeValue_2412.RealTimeWeighing.NO_8 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02416":
                            RealTimeValue_2412.RealTimeWeighing.NO_9 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02418":
                            RealTimeValue_2412.RealTimeWeighing.NO_10 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02420":
                            RealTimeValue_2412.RealTimeWeighing.NO_11 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                        case "DD02422":
                            RealTimeValue_2412.RealTimeWeighing.NO_12 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / weightResolution;
                            break;
                    }
                }
            }
            catch(Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
            }
        }

        /// <summary>
        /// 获取实时计量模值
        /// </summary>
        private void GetRealTimeMeasurement()
        {
            // The bit addresses to poll come from every device in the
            // "RealTimeWeighing_Mesurement" group. If that group is missing, the access to
            // listDevices throws and no task starts.
            try
            {
                //数据设备
                var RealTimeWeighing = deviceService.listGroups.Where(n => n.Name == "RealTimeWeighing_Mesurement").FirstOrDefault();
                int length = RealTimeWeighing.listDevices.Count;
                string[] strKeys = new string[length];
                int i = 0;
                foreach (Device model in RealTimeWeighing.listDevices)
                {
                    // The index can never pass length, because the array is sized from the same
                    // device list that is being walked.
                    if (i < length)
                    {
                        strKeys[i] = model.IO_Address;
                        i++;
                    }
                }

                Task taskRealTimeMeasurement = new Task(() =>
                {
                    // This loop has no try of its own. An exception from ReadMixedData ends the
                    // task, and polling of the metering bits stops until this method runs again.
                    while (true)
                    {
                        ((FatekProtocolYH)FpRealTimeMeasurement).ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadBit, strKeys);
                        Thread.Sleep(1000);
                    }
                });
                taskRealTimeMeasurement.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
            }
        }

        /// <summary>
        /// Maps each read bit to a channel's metering flag. Only the exact string "1" counts as
        /// true. Any other value, including an empty one, sets the flag to false.
        /// </summary>
        private void FpRealTimeMeasurement_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                foreach (var key in pointValue.Keys)
                {
                    switch (key)
                    {
                        // M0981 to M1000 map in order to NO_Metering_1 through NO_Metering_20.
                        case "M0981":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_1 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0982":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_2 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0983":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_3 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0984":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_4 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0985":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_5 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0986":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_6 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0987":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_7 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0988":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_8 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0989":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_9 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0990":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_10 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0991":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_11 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0992":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_12 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0993":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_13 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0994":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_14 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0995":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_15 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0996":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_16 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0997":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_17 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0998":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_18 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M0999":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_19 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M1000":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_20 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        // The numbering jumps here. M1021 to M1024 feed NO_Metering_21 through
                        // NO_Metering_24, and addresses M1001 to M1020 are not handled.
                        case "M1021":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_21 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M1022":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_22 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M1023":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_23 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                        case "M1024":
                            RealTimeValue_2412.RealTimeWeighing.NO_Metering_24 = pointValue[key].ToString() == "1" ? true : false;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
            }
        }
        #endregion

        #region 工单
        /// <summary>
        /// 获取工单数据及配方详细数据
        /// </summary>
        /// <returns></returns>
        private bool GetFormulaDetail()
        {
            // Returns true only when listWorkCommandModels ends up non-empty. A null or table-less
            // query result, or any exception, yields false.
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrder();
                // Emptied first, so an empty result leaves no stale work command behind.
                listWorkCommandModels.Clear();
                if (ds != null && ds.Tables.Count > 0)
                {
                    List<FormulaModel> listFormulaModels = chFormulaModel.ConvertToList(ds.Tables[0]);
                    // Rows are grouped on the full work-order key. Two rows for the same order
                    // number but a different Batch, Sort or state fall into separate groups.
                    var WorkOrderNos = listFormulaModels.GroupBy(w => new { w.WorkOrderNo, w.ProductNo, w.Batch, w.OrderState, w.IsJump, w.Sort, w.DenseRank, w.CurrentBatch }).ToList();
                    foreach (var key in WorkOrderNos)
                    {
                        listWorkCommandModels.Clear();

                        // Each new model starts as complete with no formula update pending. Its
                        // two formula lists are created empty, so later code can add to them
                        // without null checks.
                        WorkCommandModel workCommandModel = new WorkCommandModel();
                        workCommandModel.listFormulaModels = new List<FormulaModel>();
                        workCommandModel.listOutsideFormulaModels = new List<FormulaModel>();
                        workCommandModel.WorkOrderNo = key.Key.WorkOrderNo;
                        workCommandModel.Batch = key.Key.Batch;
                        workCommandModel.ProductNo = key.Key.ProductNo;
                        workCommandModel.OrderState = key.Key.OrderState;
                        workCommandModel.IsJump = key.Key.IsJump;
                        workCommandModel.DenseRank = key.Key.DenseRank;
                        workCommandModel.isComplete = true;
                        workCommandModel.CurrentBatch = key.Key.CurrentBatch;
                        workCommandModel.UpdateFormula = false;

                        List<FormulaModel> list = key.ToList();

                        // One formula entry is built for every configured channel, with
                        // ChannelNo_Sort equal to its position plus one, so the list always has
                        // one entry per channel in strChannelNo order.
                        for (int i = 0; i < strChannelNo.Length; i++)
                        {
                            FormulaModel newFormulaModel = new FormulaModel();
                            newFormulaModel.ChannelNo = strChannelNo[i];
                            newFormulaModel.ChannelNo_Sort = i + 1;
                            foreach (FormulaModel model in list)
                            {
                                // The first row whose ChannelNo matches supplies the copied
                                // fields. Any later row for the same channel in this group is not
                                // used.
                                if (strChannelNo[i] == model.ChannelNo)
                                {
                                    newFormulaModel.WorkOrderNo = model.WorkOrderNo;
                                    newFormulaModel.Batch = model.Batch;
                                    newFormulaModel.ChannelNo = model.ChannelNo;
                                    newFormulaModel.MaterialNo = model.MaterialNo;
                                    newFormulaModel.MaterialName = model.MaterialName;
                                    newFormulaModel.DenseRank = model.DenseRank;
                                    newFormulaModel.Drop = model.Drop;
                                    newFormulaModel.Flag = model.Flag;
                                    newFormulaModel.Inch = model.Inch;
                                    newFormulaModel.OrderState = model.OrderState;
                                    newFormulaModel.Overproof = model.Overproof;
                                    newFormulaModel.ProductNo = model.ProductNo;
                                    newFormulaModel.SetValue = model.SetValue;
                                    newFormulaModel.Sort = model.Sort;
                                    newFormulaModel.Speed2 = model.Speed2;
                                    newFormulaModel.Speed3 = model.Speed3;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            // Channels with no matching row are still added, carrying only
                            // ChannelNo and ChannelNo_Sort. For example, with twelve configured
                            // channels and rows for three, the list holds twelve entries, nine of
                            // them without material or set value.
                            workCommandModel.listFormulaModels.Add(newFormulaModel);
                        }

                        // Rows with an empty or null ChannelNo have no channel slot, so they go to
                        // listOutsideFormulaModels. Their ChannelNo_Sort is not set.
                        foreach (FormulaModel model in list.Where(cn => cn.ChannelNo == "" || cn.ChannelNo == null))
                        {
                            FormulaModel newFormulaModel = new FormulaModel();
                            newFormulaModel.WorkOrderNo = model.WorkOrderNo;
                            newFormulaModel.Batch = model.Batch;
                            newFormulaModel.ChannelNo = model.ChannelNo;
                            newFormulaModel.MaterialNo = model.MaterialNo;
                            newFormulaModel.MaterialName = model.MaterialName;
                            newFormulaModel.DenseRank = model.DenseRank;
                            newFormulaModel.Drop = model.Drop;
                            newFormulaModel.Flag = model.Flag;
                            newFormulaModel.Inch = model.Inch;
                            newFormulaModel.OrderState = model.OrderState;
                            newFormulaModel.Overproof = model.Overproof;
                            newFormulaModel.ProductNo = model.ProductNo;
                            newFormulaModel.SetValue = model.SetValue;
                            newFormulaModel.Sort = model.Sort;
                            newFormulaModel.Speed2 = model.Speed2;
                            newFormulaModel.Speed3 = model.Speed3;
                            workCommandModel.listOutsideFormulaModels.Add(newFormulaModel);
                        }

                        listWorkCommandModels.Add(workCommandModel);
                    }
                }

                // The result reflects what remains in listWorkCommandModels after the loop, not
                // how many groups the query returned.
                if (listWorkCommandModels.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.UILog);
                // The exception is logged and reported to the caller only through the false return
                // value.
                return false;
            }
        }
        #endregion
    }
}
