/*
 * Reads up to twenty channel weights from the controller reached through deviceService, files them
 * into the scale scheduling models, prints package and error labels, and polls real-time weights.
 * GetWeighingData sends one mixed read and blocks for up to three seconds on the shared
 * isWeighingData flag. FpUpLoad_ReadMixedDataComplete sets that flag, scales each reply by the
 * Mtd.MeterDigits divisor, files it through GetWeighingValue and calls On_AutoUpLoad. If the flag
 * is still clear after the wait, the read is started again on a worker. A separate endless loop
 * feeds FpRealTimeWeighing_ReadSeriesDataComplete, which updates RealTimeValue.RealTimeWeighing.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using Common;
using DataBackupRestore;
using DeviceService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static AutoScale.Business.Common.SystemClass.PrintBarcode;



namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale : UserControl
    {

        /// <summary>
        /// Sends one batch read for all weighing channels, then waits for
        /// FpUpLoad_ReadMixedDataComplete to report a reply. If no reply with values comes within
        /// about three seconds, it starts itself again on a BackgroundWorker, so reading repeats
        /// until a reply arrives.
        /// </summary>
        private void GetWeighingData()
        {
            try
            {
                // Cleared before the read is sent, so only a reply that arrives after this point
                // can end the wait below.
                isWeighingData = false;

                // With no group named "GetWeighing", groups is null and the foreach below throws.
                // The catch logs it, and no read and no retry take place.
                Group groups = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();

                string address = "";

                // Only devices titled "01" to "20" add an address, in the order the group lists
                // them. For example, two such devices with addresses A and B give "A,B". Devices
                // with other titles are skipped.
                foreach (Device device in groups.listDevices)//收集起始地址
                {
                    switch (device.Title)
                    {
                        case "01":
                        case "02":
                        case "03":
                        case "04":
                        case "05":
                        case "06":
                        case "07":
                        case "08":
                        case "09":
                        case "10":
                        case "11":
                        case "12":
                        case "13":
                        case "14":
                        case "15":
                        case "16":
                        case "17":
                        case "18":
                        case "19":
                        case "20":
                            // The comma goes only between entries, so the first address has no
                            // leading comma and Split(',') below gets back exactly the listed
                            // addresses.
                            address += (address == "" ? "" : ",") + device.IO_Address;
                            break;
                    }
                }

                ((FatekProtocolYH)FpUpLoad).ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.AB_ReadMixedData, address.Split(','));

                //延时3秒结束，判断 isWeighingData

                using (Task task = new Task(() =>
                {
                    // The loop runs for i = 0..29, so there are at most 30 sleeps of 100 ms, about
                    // 3000 ms in all. It breaks at the first check that finds the flag set.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isWeighingData)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                }))
                {
                    // The poll runs on its own task, but Wait below blocks the thread that called
                    // GetWeighingData until the poll ends.
                    task.Start();

                    // The method goes on only after a reply has set the flag or the roughly three
                    // seconds have passed.
                    task.Wait();
                }

                // Still false means no reply with values came in time. This includes an empty
                // reply, which the handler ignores. There is no retry limit here.
                if (!isWeighingData)
                {
                    // The retry runs on a worker thread. This call starts it and returns, instead
                    // of recursing on the same stack.
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += ((object send, DoWorkEventArgs args) =>
                        {
                            GetWeighingData();
                        });

                        backgroundWorker.RunWorkerCompleted += ((object send, RunWorkerCompletedEventArgs args) =>
                        {
                            // Also runs once the retried GetWeighingData returns, including that
                            // call's own three-second wait.
                            backgroundWorker.Dispose();//释放
                        });

                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }//取包装数据(改为批量读取到的数据)
            catch (Exception ex)
            {
                // An exception anywhere above ends this attempt before the retry block, so it is
                // logged and the read is not started again from here.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
            }
        }

        /// <summary>
        /// Handles the reply to the batch read. Each known address maps to one channel number, 1 to
        /// 20. The value is scaled and stored through GetWeighingValue, and then On_AutoUpLoad runs
        /// once for the whole batch.
        /// </summary>
        private void FpUpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)//取包装数据后逻辑
        {
            try
            {
                // Divisor for the raw readings. It is 1 when MeterDigits is 3 and 10 otherwise.
                // For example, a converted reading of 2505 becomes 2505 in the first case and
                // 250.5 in the second.
                int PointValue = Mtd.MeterDigits == 3 ? 1 : 10;//暂时使用3位小数

                // A failed read (no values) does not end the wait in GetWeighingData, so the read
                // is retried. Once one reply has been handled, a late reply to the same upload (the
                // wait timed out and read again) is dropped, so the batch is not closed twice.
                if (isWeighingData || pointValue.Count == 0) return;
                // Setting the flag ends the poll loop in GetWeighingData on its next 100 ms check,
                // and no retry is started.
                isWeighingData = true;//读取到数据

                // A fresh arrLog is started for each batch that gets this far.
                arrLog = new System.Collections.ArrayList();

                // Keys that match no case below are ignored. A reply that only holds such keys
                // still sets the flag and still reaches On_AutoUpLoad.
                foreach (var IO_Address in pointValue.Keys)
                {
                    decimal WeighingValue = 0;

                    // The addresses run in steps of 2 from DD02300 (channel 1) to DD02338 (channel
                    // 20). Each pair of channels shares one scale. Channels 1 and 2 use
                    // ScaleIndex[0], 3 and 4 use ScaleIndex[1], and so on up to 19 and 20, which
                    // use ScaleIndex[9].
                    switch (IO_Address)//取通道结果
                    {
                        case "DD02300"://1号
                            // The Count guard keeps ScaleIndex[0] in range. When ScaleIndex is
                            // empty, the channel's value is not stored at all.
                            if (ScaleIndex.Count() > 0)
                            {//更新缓存数据
                                // The value from Convert16To10 is turned back to text, parsed as
                                // decimal and divided by the divisor. If parsing fails, the
                                // exception leaves the loop for the catch.
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(1, ScaleIndex[0], "NO.01", WeighingValue);
                            }
                            break;
                        case "DD02302"://2号
                            if (ScaleIndex.Count() > 0)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(2, ScaleIndex[0], "NO.02", WeighingValue);
                            }
                            break;
                        case "DD02304"://3号
                            // Channels 3 and 4 need a second scale entry, so this case needs Count
                            // > 1. Each later pair needs one more entry, up to Count > 9 for
                            // channels 19 and 20.
                            if (ScaleIndex.Count() > 1)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(3, ScaleIndex[1], "NO.03", WeighingValue);
                            }
                            break;
                        case "DD02306"://4号
                            if (ScaleIndex.Count() > 1)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(4, ScaleIndex[1], "NO.04", WeighingValue);
                            }
                            break;
                        case "DD02308"://5号
                            if (ScaleIndex.Count() > 2)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(5, ScaleIndex[2], "NO.05", WeighingValue);
                            }
                            break;
                        case "DD02310"://6号
                            if (ScaleIndex.Count() > 2)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(6, ScaleIndex[2], "NO.06", WeighingValue);
                            }
                            break;
                        case "DD02312"://7号
                            if (ScaleIndex.Count() > 3)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(7, ScaleIndex[3], "NO.07", WeighingValue);
                            }
                            break;
                        case "DD02314"://8号
                            if (ScaleIndex.Count() > 3)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(8, ScaleIndex[3], "NO.08", WeighingValue);
                            }
                            break;
                        case "DD02316"://9号
                            if (ScaleIndex.Count() > 4)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(9, ScaleIndex[4], "NO.09", WeighingValue);
                            }
                            break;
                        case "DD02318"://10号
                            if (ScaleIndex.Count() > 4)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(10, ScaleIndex[4], "NO.10", WeighingValue);
                            }
                            break;
                        case "DD02320"://11号
                            if (ScaleIndex.Count() > 5)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(11, ScaleIndex[5], "NO.11", WeighingValue);
                            }
                            break;
                        case "DD02322"://12号
                            if (ScaleIndex.Count() > 5)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(12, ScaleIndex[5], "NO.12", WeighingValue);
                            }
                            break;
                        case "DD02324"://13号
                            if (ScaleIndex.Count() > 6)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(13, ScaleIndex[6], "NO.13", WeighingValue);
                            }
                            break;
                        case "DD02326"://14号
                            if (ScaleIndex.Count() > 6)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(14, ScaleIndex[6], "NO.14", WeighingValue);
                            }
                            break;
                        case "DD02328"://15号
                            if (ScaleIndex.Count() > 7)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(15, ScaleIndex[7], "NO.15", WeighingValue);
                            }
                            break;
                        case "DD02330"://16号
                            if (ScaleIndex.Count() > 7)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(16, ScaleIndex[7], "NO.16", WeighingValue);
                            }
                            break;
                        case "DD02332"://17号
                            if (ScaleIndex.Count() > 8)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(17, ScaleIndex[8], "NO.17", WeighingValue);
                            }
                            break;
                        case "DD02334"://18号
                            if (ScaleIndex.Count() > 8)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(18, ScaleIndex[8], "NO.18", WeighingValue);
                            }
                            break;
                        case "DD02336"://19号
                            if (ScaleIndex.Count() > 9)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                GetWeighingValue(19, ScaleIndex[9], "NO.19", WeighingValue);
                            }
                            break;
                        case "DD02338"://20号
                            if (ScaleIndex.Count() > 9)
                            {//更新缓存数据
                                WeighingValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString()) / (decimal)PointValue;//累计重量
                                // Channel 20 gets the display number "NO.20" and sort number 20.
                                // Each case passes the same channel number in both forms.
                                GetWeighingValue(20, ScaleIndex[9], "NO.20", WeighingValue);
                            }
                            break;
                    }

                }

                // Runs after every key has been handled, even when the ScaleIndex guards skipped
                // some channels.
                On_AutoUpLoad();
            }//本地解析包装数据
            catch (Exception ex)
            {
                // If an exception occurs partway, the channels stored before it stay updated.
                // isWeighingData is already true, so On_AutoUpLoad is skipped for this batch and
                // GetWeighingData does not retry.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
            }
        }

        /// <summary>
        /// Stores one channel's weight in the formula list of the scheduling model at indexScale.
        /// If the list already has entries with that ChannelNo, their values are overwritten.
        /// Otherwise a new entry is appended.
        /// </summary>
        private void GetWeighingValue(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            try
            {
                // An indexScale outside qScaleSchedulingModels is ignored without any error, and
                // the weight is dropped.
                if (qScaleSchedulingModels.Count > indexScale)
                {
                    // A missing list is created here, so the first weight for a model still gets
                    // stored instead of throwing.
                    if (qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels == null)
                    {
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new System.Collections.Generic.List<FormulaModel>();
                    }

                    // This lookup only decides between update and append. The update below changes
                    // every entry with this ChannelNo, not only the first one found.
                    FormulaModel formulaModelMany = qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();

                    if (formulaModelMany != null)
                    {
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv =>
                        {
                            if (wv.ChannelNo == strChannelNo)
                                wv.WeighingValue = WeighingValue;
                        });
                    }
                    else
                    {
                        // ChannelNo_Sort keeps the numeric channel beside the "NO.xx" text. For
                        // example, channel 7 gets ChannelNo "NO.07" and ChannelNo_Sort 7.
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add(new FormulaModel()
                        {
                            ChannelNo = strChannelNo,
                            ChannelNo_Sort = ChannelNo_Sort,
                            WeighingValue = WeighingValue
                        });
                    }
                }
            }//解析重量
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
            }
        }

        /// <summary>
        /// 打印条码
        /// </summary>
        /// <param name="strWorkOrderNO">工单号</param>
        /// <param name="Batch">批次</param>
        /// <param name="FormulaName">配方名称</param>
        /// <param name="WeighingWeight">总包重</param>
        /// <param name="barcode">条码</param>
        private void PrintBarcode(string strWorkOrderNO, string Batch, string FormulaName, double WeighingWeight, string barcode, WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // Fills the label words of printService from the work order values and the first
            // weighing record that has a set value, puts the barcode in every barcode field, and
            // prints one label.
            try
            {
                // Printing needs both SysteSetting.PrintBarcode and SysteSetting.IsPrint. If
                // either is off, nothing is changed or printed.
                if (!SysteSetting.PrintBarcode || !SysteSetting.IsPrint)
                    return;

                // With no printService, the method does nothing.
                if (printService != null)
                {
                    if (printService.printWords != null)//修改打印页内容
                    {
                        WeighingRecordModel weighingRecordModel = null;

                        if (workOrderCompletionBarcodeModel != null)
                        {
                            if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null
                                && workOrderCompletionBarcodeModel.listWeighingRecordModels.Count > 0)
                            {
                                // The first record with SetValue > 0 supplies the material number
                                // and name. It stays null when the model is null, the list is null
                                // or empty, or no record has a positive set value.
                                weighingRecordModel = workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(m => m.SetValue > 0).FirstOrDefault();
                            }
                        }

                        foreach (PrintWord printWord in printService.printWords)
                        {
                            string printKey = printWord.Text;

                            // The word's Text is looked up as an application resource key and used
                            // as the label prefix. When no resource has that key, the Text itself
                            // is printed as the prefix.
                            string msg = System.Windows.Application.Current.TryFindResource(printKey) == null ? printKey : System.Windows.Application.Current.TryFindResource(printKey).ToString();
                            //打印在标签的原文
                            string conversionString = msg;

                            // Keys not listed below keep whatever Content they already hold.
                            switch (printWord.Key)
                            {
                                case "WorkCommand":
                                    printWord.Content = conversionString + strWorkOrderNO;
                                    break;
                                case "Batch":
                                    printWord.Content = conversionString + Batch;
                                    break;
                                case "FormulaName":
                                    printWord.Content = conversionString + FormulaName;
                                    break;
                                case "MaterialPackageWeight":
                                    // Label, number and unit are joined as they are. For example,
                                    // a prefix "Weight:" and 250.5 give "Weight:250.5 g".
                                    printWord.Content = conversionString + WeighingWeight + " g";
                                    break;
                                case "MachineName":
                                    printWord.Content = conversionString + SysteSetting.MachineID;
                                    break;
                                case "WeighingTime":
                                    // DateTime.Now is turned to text with the current culture's
                                    // default format.
                                    printWord.Content = conversionString + DateTime.Now;
                                    break;
                                case "EffectiveTime"://有效时间
                                    // The date on the label is the print time plus 7 days.
                                    printWord.Content = conversionString + DateTime.Now.AddDays(7);
                                    break;
                                case "MaterialNo":
                                    // With no weighing record, MaterialNo and MaterialName keep
                                    // their earlier Content.
                                    if (weighingRecordModel != null)
                                    {
                                        printWord.Content = conversionString + weighingRecordModel.MaterialNo;
                                    }

                                    break;
                                case "MaterialName":
                                    if (weighingRecordModel != null)
                                    {
                                        printWord.Content = conversionString + weighingRecordModel.MaterialName;
                                    }
                                    break;
                            }
                        }
                    }

                    if (printService.printCodes != null)//修改条码
                    {
                        // Every barcode field on the label gets the same barcode string.
                        printService.printCodes.ForEach(b => b.Code = barcode);
                    }

                    // Sends the filled label to the printer through the print library.
                    printService.TSCBarcodePrint();//打印库
                }
            }//打印条码
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
            }
        }

        /// <summary>
        /// 打印错误条码
        /// </summary>
        /// <param name="workOrderCompletionBarcodeModel">错误包信息</param>
        private void PrintErrorBarcode(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // Prints an error label. It shows the work order, the batch, one alarm line for the
            // record marked PrintError 1, and up to 20 records marked PrintError 2 in a 5 by 4
            // grid. The model passed in must not be null.
            try
            {
                // The same two settings as PrintBarcode must both be on.
                if (!SysteSetting.PrintBarcode || !SysteSetting.IsPrint)
                    return;

                if (printErrorService != null)
                {
                    if (printErrorService.printWords != null)//修改打印页内容
                    {
                        // Every word is blanked first, so fields from the previous error label do
                        // not carry over. Fields with no data print empty.
                        printErrorService.printWords.ForEach(c => c.Content = "");

                        // With no record list, all the words stay blank, but the label is still
                        // printed below.
                        if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null)
                        {
                            PrintWord printWord = printErrorService.printWords.Where(name => name.Key == "WorkCommand").FirstOrDefault();

                            if (printWord != null)
                            {
                                // Unlike PrintBarcode, the Text is used as the prefix directly,
                                // without a resource lookup.
                                string value = printWord.Text;
                                printWord.Content = value + workOrderCompletionBarcodeModel.WorkOrderNo;
                            }

                            printWord = printErrorService.printWords.Where(name => name.Key == "Batch").FirstOrDefault();

                            if (printWord != null)
                            {
                                string value = printWord.Text;
                                printWord.Content = value + workOrderCompletionBarcodeModel.Batch;
                            }

                            printWord = printErrorService.printWords.Where(name => name.Key == "RowError").FirstOrDefault();

                            if (printWord != null)
                            {
                                // Only the first record with PrintError 1 is shown. Its weight is
                                // multiplied by 1000 and printed in grams after AlarmStation. For
                                // example, a WeighingValue of 0.0125 gives "12.5 g".
                                WeighingRecordModel weighingRecordModel = workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(pe => pe.PrintError == 1).FirstOrDefault();

                                if (weighingRecordModel != null)
                                {
                                    printWord.Content = workOrderCompletionBarcodeModel.AlarmStation + (double)(weighingRecordModel.WeighingValue * (decimal)1000) + " g";
                                }
                            }

                            // row and column give the next free grid cell. Cells fill left to
                            // right across columns 1 to 4, and then move on to the next row.
                            int row = 1, column = 1;

                            // Records are placed in ascending ChannelNo_Sort order, so lower
                            // channels take the earlier cells.
                            foreach (WeighingRecordModel item in workOrderCompletionBarcodeModel.listWeighingRecordModels.OrderBy(cns => cns.ChannelNo_Sort))
                            {
                                if (item.PrintError == 2)
                                {
                                    // Only rows 1 to 5 have a case. Once row reaches 6, later
                                    // PrintError 2 records are skipped, so at most 20 are printed.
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
                                                    // The cell key is built as "Row{row}_{column}". For
                                                    // example, the sixth error record goes to "Row2_2".
                                                    printWord = printErrorService.printWords.Where(name => name.Key == "Row" + row.ToString() + "_" + column.ToString()).FirstOrDefault();

                                                    if (printWord != null)
                                                    {
                                                        printWord.Content = "[" + item.ChannelNo_Sort + "]" + (double)(item.WeighingValue * (decimal)1000) + " g";
                                                    }

                                                    // The column moves on even when the cell key is
                                                    // missing from printWords, so that record is left
                                                    // off and the grid positions stay fixed.
                                                    column++;

                                                    break;
                                                case 4:
                                                    printWord = printErrorService.printWords.Where(name => name.Key == "Row" + row.ToString() + "_" + column.ToString()).FirstOrDefault();

                                                    if (printWord != null)
                                                    {
                                                        printWord.Content = "[" + item.ChannelNo_Sort + "]" + (double)(item.WeighingValue * (decimal)1000) + " g";
                                                    }

                                                    // After column 4, the next record starts at column 1
                                                    // of the next row.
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

                    // Prints the label even when only blanked words were set.
                    printErrorService.TSCBarcodePrint();//打印库
                }
            }//打印条码
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
            }
        }

        #region 砝码故障专用

        /// <summary>
        /// Starts a background loop that asks for the "ScaleValue_New" block of the
        /// "RealTimeWeighing" group every 1.5 seconds. The replies are handled in
        /// FpRealTimeWeighing_ReadSeriesDataComplete.
        /// </summary>
        private void GetRealTimeWeighing()
        {
            try
            {
                // If there is no "RealTimeWeighing" group, FirstOrDefault returns null and
                // listDevices throws. The outer catch logs it, and no loop is started.
                Device RealTimeWeighing = deviceService.listGroups
                    .Where(g => g.Name == "RealTimeWeighing")
                    .ToList()
                    .FirstOrDefault()
                    .listDevices
                    .Where(t => t.Title == "ScaleValue_New")
                    .FirstOrDefault();

                // The task is started but never awaited, so the method returns as soon as the loop
                // is running.
                Task task = new Task(() =>
                {
                    // There is no stop condition; an exception in one read is logged and the loop
                    // goes on with the next read.
                    while (true)
                    {
                        try
                        {
                            ((FatekProtocolYH)FpRealTimeWeighing).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.AB_ReadData, RealTimeWeighing.IO_Address, RealTimeWeighing.Length);
                        }
                        catch (Exception ex)
                        {
                            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
                        }

                        // Waits 1.5 seconds between reads, whether the read succeeded or threw.
                        Thread.Sleep(1500);
                    }
                });

                // Each call to GetRealTimeWeighing starts one more independent polling loop.
                task.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
            }
        }

        /// <summary>
        /// 用于实时重量的一些方法接口
        /// </summary>
        /// <param name="IO_Address"></param>
        /// <param name="IOValue"></param>
        protected virtual void RealTimeWeighing(string IO_Address, string IOValue) { }

        /// <summary>
        /// Handles each real-time reply. Ten addresses, DD02400 to DD02418 in steps of 2, are
        /// scaled and stored as NO_1 to NO_10 on RealTimeValue.RealTimeWeighing. Five other
        /// addresses go unconverted to the RealTimeWeighing hook, and all other keys are ignored.
        /// </summary>
        private void FpRealTimeWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)//实时重量
        {
            try
            {
                // The same divisor as the batch reply: 1 when MeterDigits is 3 and 10 otherwise.
                int PointValue = Mtd.MeterDigits == 3 ? 1 : 10;//暂时使用3位小数

                foreach (string key in pointValue.Keys)
                {
                    switch (key)
                    {
                        case "DD02388":
                        case "DD02390":
                        case "DD02424":
                        case "DD02426":
                        case "DD02428":
                            // These values are passed as raw strings, without conversion or
                            // scaling. The base RealTimeWeighing method does nothing with them.
                            RealTimeWeighing(key, pointValue[key]);
                            break;
                        case "DD02400":
                            // For example, a converted reading of 1234 with MeterDigits not 3
                            // stores 123.4 in NO_1.
                            RealTimeValue.RealTimeWeighing.NO_1 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02402":
                            RealTimeValue.RealTimeWeighing.NO_2 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02404":
                            RealTimeValue.RealTimeWeighing.NO_3 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02406":
                            RealTimeValue.RealTimeWeighing.NO_4 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02408":
                            RealTimeValue.RealTimeWeighing.NO_5 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02410":
                            RealTimeValue.RealTimeWeighing.NO_6 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02412":
                            RealTimeValue.RealTimeWeighing.NO_7 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02414":
                            RealTimeValue.RealTimeWeighing.NO_8 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02416":
                            RealTimeValue.RealTimeWeighing.NO_9 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                        case "DD02418":
                            RealTimeValue.RealTimeWeighing.NO_10 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / (decimal)PointValue;
                            break;
                    }
                }
            }//实时解析重量
            catch (Exception ex)
            {
                // If a value fails to parse, the keys after it in this reply are not handled. The
                // next reply, about 1.5 seconds later, updates them again.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
            }
        }

        #endregion

    }
}
