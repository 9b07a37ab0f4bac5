/*
 * Handles this station's PLC traffic for recipe stepping, live scale readings and label printing.
 * WriteNextFlag writes a register, then blocks for up to about three seconds waiting for
 * FpNextFlag_WriteSeriesDataComplete to set isNextFlag; if the flag is not set, it starts another
 * attempt in the background. GetRealTimeWeighing and GetRealTimeMeasurement each start an endless
 * read loop that runs once a second. Their values come back through the two ReadSeriesDataComplete
 * handlers, which copy them into SRealTimeValue.RealTimeWeighing, the handshake objects and
 * MachineRealTime. GetWeighingValue stores per-channel weights in the queued scheduling models,
 * and the two print methods fill a print service's text fields before sending a label. The methods
 * catch exceptions at their outer level and write them to the error log.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.BLL;
using Common;
using DeviceService;
using DeviceService.Handshake;
using OPC.MicroScale;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Mime;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static AutoScale.Business.Common.SystemClass.PrintBarcode;
using System.Windows.Shell;

namespace AutoScale.Business.StationUI
{
    public partial class SMicroScale : UserControl
    {
        #region 方法
        #region 下一条配方请求
        /// <summary>
        /// 下一条配方请求拍照
        /// 配方下载完成之后开始拍照(PLC监控)
        /// </summary>
        private void WriteNextFlag()
        {
            // If the group "OtherParametersSetting" or the device "NextMeasurementFlag" is not
            // found, the dereference below throws. The exception is only logged, and no retry is
            // started in that case.
            try
            {
                // Cleared before the write, so that only a completion event arriving after this
                // write can end the wait below.
                isNextFlag = false;
                // Looks up the register to write, then fills it with meteringControl, converted by
                // Convert10To16 with a width of 4.
                Device NextFlag = deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "NextMeasurementFlag").FirstOrDefault();
                ((FatekProtocolYH)FpNextFlag).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FILLREGISTERS, NextFlag.IO_Address, new string[] {
                    Function.GetIns().Convert10To16(Convert.ToInt32(meteringControl),4)
                });
                //利用线程来计时
                using (Task task = new Task(() =>
                {
                    // Polls the flag every 100 ms while i*100 < 3000, which allows at most 30
                    // checks (i = 0..29), about 3 seconds in total. The loop breaks as soon as the
                    // completion handler sets isNextFlag.
                    int i = 0;
                    while (i * 100 < 3000)
                    {
                        if (isNextFlag)
                            break;
                        Thread.Sleep(100);
                        i++;
                    }
                })) {
                    // Wait blocks the calling thread until the polling loop ends, so WriteNextFlag
                    // itself takes up to about 3 seconds to return.
                    task.Start();
                    task.Wait();
                }
                //重新发送一次
                if (!isNextFlag)
                {
                    // No completion arrived in time, so the whole write-and-wait sequence runs
                    // again on a worker thread. Each failed attempt starts another one, so retries
                    // continue roughly every 3 seconds until isNextFlag is seen as true.
                    using (BackgroundWorker wkNextFlag = new BackgroundWorker())
                    {
                        // The recursive call resets isNextFlag and rewrites the register before
                        // waiting again.
                        wkNextFlag.DoWork += delegate (object send, DoWorkEventArgs args)
                        {
                            WriteNextFlag();
                        };
                        // Disposes the worker from its own completion event after the retry has
                        // finished running.
                        wkNextFlag.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                        {
                            wkNextFlag.Dispose();
                        };
                        // Starts the retry without waiting for it, so this call returns right
                        // after the 3-second window.
                        wkNextFlag.RunWorkerAsync();
                    }
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        #region FpNextFlag_WriteSeriesDataComplete 下一条配方请求PLC写事件
        /// <summary>
        /// Raised by FpNextFlag when the register write completes. Setting isNextFlag here is what
        /// ends the polling loop in WriteNextFlag and stops further retries.
        /// </summary>
        private void FpNextFlag_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                //配方下载成功
                isNextFlag = true;

                // A new list is made for each entry, so the log call receives only this message.
                arrLog = new ArrayList();
                arrLog.Add("获取上传资料确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.下料机);

                // The upload handshake object may not exist, so it is checked before its request
                // signal is cleared.
                if (H_UpLoad!=null)
                    H_UpLoad.GetRequestOFF();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        #region GetWeighingValue 获取称重值
        /// <summary>
        /// 获取称重值
        /// </summary>
        private void GetWeighingValue(int ChannelNo_Sort,int indexScale,string strChannelNo, decimal WeighingValue)
        {
            // Stores one channel's weight on the scheduling model at position indexScale. Calls
            // with an index beyond the queue's count, or with a sort number above BarrelNum, are
            // ignored without logging.
            try
            {
                if (qScaleSchedulingModels.Count > indexScale)
                {
                    if (ChannelNo_Sort > BarrelNum) return;
                    // The formula list is created on first use, so the lookup and Add below never
                    // run on null.
                    if (qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels==null)
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new List<FormulaModel>();
                    // Matches on the channel string, not on ChannelNo_Sort. If the channel is
                    // already present, every entry with that ChannelNo gets the new weight.
                    // Otherwise one new entry is appended. For example, a second reading for
                    // channel "3" overwrites the first one instead of adding a duplicate.
                    FormulaModel formulaModel = qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();
                    if (formulaModel != null)
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv => { if(wv.ChannelNo==strChannelNo) wv.WeighingValue = WeighingValue; });
                    else
                        qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add(new FormulaModel() { ChannelNo = strChannelNo, ChannelNo_Sort=ChannelNo_Sort, WeighingValue = WeighingValue });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        #region PrintBarcode 打印条码
        /// <summary>
        /// Fills the regular label's fields and barcode, then prints it. Nothing happens unless
        /// both SysteSetting.PrintBarcode and SysteSetting.IsPrint are true and printService
        /// exists.
        /// </summary>
        private void PrintBarcode(string strWorkOrderNO, string Batch, string FormulaName, double WeighingWeight, string barcode, Model.WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                if (!SysteSetting.PrintBarcode||!SysteSetting.IsPrint) return;
                if (printService != null)
                {
                    if (printService.printWords != null)
                    {
                        // Material number and name come from the first weighing record whose
                        // SetValue is above 0. If the model is null or no record qualifies,
                        // weighingRecordModel stays null.
                        Model.WeighingRecordModel weighingRecordModel = null;
                        if (workOrderCompletionBarcodeModel != null) {
                            if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null && workOrderCompletionBarcodeModel.listWeighingRecordModels.Count > 0)
                            {
                                weighingRecordModel = workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(m => m.SetValue > 0).FirstOrDefault();
                            }
                        }
                        // Each field's label is looked up as an application resource keyed by its
                        // Text. When no resource exists, the Text itself is used as the label.
                        foreach (PrintWord printWord in printService.printWords)
                        {
                            string key = printWord.Text;
                            string TitleValue = Application.Current.TryFindResource(key) == null ? key : Application.Current.TryFindResource(key).ToString();

                            //转码 开始
                            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
                            byte[] unicodeBytes = utf8.GetBytes(TitleValue);
                            string utus = utf8.GetString(unicodeBytes);
                            System.Text.Encoding gb2312 = System.Text.Encoding.GetEncoding("gb2312");
                            //把unicode字符byte[]转换为 gb2312的byte[]
                            byte[] gbBytes = System.Text.Encoding.Convert(utf8, gb2312, unicodeBytes);
                            //显示一下我们转换后的byte  GB2312
                            string gbbb = gb2312.GetString(gbBytes);
                            //转码 结束
                            switch (printWord.Key)
                            {
                                // Each case sets Content to the label followed by the value.
                                // Fields whose Key is not listed keep their existing Content.
                                case "WorkCommand":
                                    printWord.Content = TitleValue + strWorkOrderNO;
                                    break;
                                case "Batch":
                                    printWord.Content = TitleValue + Batch;
                                    break;
                                case "FormulaName":
                                    printWord.Content = TitleValue + FormulaName;
                                    break;
                                // The weight is printed exactly as double.ToString() renders it,
                                // with " g" appended, so 12.5 becomes "12.5 g".
                                case "MaterialPackageWeight":
                                    printWord.Content = TitleValue + WeighingWeight.ToString() + " g";
                                    break;
                                case "MachineName":
                                    printWord.Content = TitleValue + SysteSetting.MachineID.ToString(); ;
                                    break;
                                case "WeighingTime":
                                    printWord.Content = TitleValue + DateTime.Now.ToString();
                                    break;
                                // Sets the effective time to seven days after the moment of
                                // printing; WeighingTime above uses the same clock reading without
                                // the offset.
                                case "EffectiveTime":
                                    printWord.Content = TitleValue + DateTime.Now.AddDays(7).ToString();
                                    break;
                                // When weighingRecordModel is null, the material fields are not
                                // assigned and keep whatever Content they held from the previous
                                // label.
                                case "MaterialNo":
                                    if (weighingRecordModel != null)
                                    {
                                        printWord.Content = TitleValue + weighingRecordModel.MaterialNo;
                                    }
                                    break;
                                case "MaterialName":
                                    if (weighingRecordModel != null)
                                    {
                                        printWord.Content = TitleValue + weighingRecordModel.MaterialName;
                                    }
                                    break;
                            }
                        }
                    }
                    // Every barcode element on the label receives the same barcode string.
                    if (printService.printCodes != null)
                    {
                        printService.printCodes.ForEach(b => b.Code = barcode);
                    }
                    // Prints even when printWords is null, in which case the label fields are not
                    // updated.
                    printService.TSCBarcodePrint();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 调度异常条码打印
        /// </summary>
        private void PrintErrorBarcode(Model.WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // Builds the scheduling-error label. It uses the same two settings gates as
            // PrintBarcode but a separate print service, printErrorService.
            try
            {
                // A null workOrderCompletionBarcodeModel throws once the record list is accessed,
                // and the exception is logged.
                if (!SysteSetting.PrintBarcode || !SysteSetting.IsPrint) return;
                if (printErrorService != null)
                {
                    if (printErrorService.printWords != null)
                    {
                        // All fields are blanked first, so values from an earlier error label
                        // never carry over. If the record list is null, the label prints with only
                        // blank fields.
                        printErrorService.printWords.ForEach(c => c.Content = "");
                        if (workOrderCompletionBarcodeModel.listWeighingRecordModels != null) {
                            //工单号
                            PrintWord printWord = printErrorService.printWords.Where(name => name.Key == "WorkCommand").FirstOrDefault();
                            // Unlike PrintBarcode, the raw Text is used as the label here, with no
                            // resource lookup.
                            if (printWord != null) {
                                string key = printWord.Text;
                                printWord.Content = key + workOrderCompletionBarcodeModel.WorkOrderNo;
                            }
                            //小批量
                            printWord = printErrorService.printWords.Where(name => name.Key == "Batch").FirstOrDefault();
                            if (printWord != null)
                            {
                                string key = printWord.Text;
                                printWord.Content = key + workOrderCompletionBarcodeModel.Batch;
                            }
                            //异常行
                            printWord = printErrorService.printWords.Where(name => name.Key == "RowError").FirstOrDefault();
                            if (printWord != null)
                            {
                                // The alarm line uses the first record flagged PrintError == 1.
                                // Weights are multiplied by 1000 before printing, so a
                                // WeighingValue of 0.125 is printed as AlarmStation followed by
                                // "125 g".
                                Model.WeighingRecordModel weighingRecordModel = workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(pe => pe.PrintError == 1).FirstOrDefault();
                                if (weighingRecordModel != null)
                                {
                                    printWord.Content = workOrderCompletionBarcodeModel.AlarmStation + ((double)(weighingRecordModel.WeighingValue * 1000)).ToString() + " g";
                                }
                            }

                            // Row and Column place records flagged PrintError == 2, taken in
                            // ChannelNo_Sort order, into fields keyed "Row{r}_{c}". The grid has 5
                            // rows of 4 columns, so at most 20 records appear and any later ones
                            // are skipped.
                            int Row = 1;
                            int Column = 1;
                            //调度异常记录循环
                            foreach (Model.WeighingRecordModel PWRM in workOrderCompletionBarcodeModel.listWeighingRecordModels.OrderBy(cns=>cns.ChannelNo_Sort)) {
                                //获取调度异常记录
                                if (PWRM.PrintError == 2)
                                {
                                    // Once Row passes 5, the outer switch falls to default and
                                    // further flagged records are not placed.
                                    switch (Row) {
                                        case 1:
                                        case 2:
                                        case 3:
                                        case 4:
                                        case 5:
                                            // Columns 1–3 and column 4 write the same text and
                                            // differ only in how they advance. Tracing six
                                            // records: the 1st to 4th fill Row1_1 through Row1_4,
                                            // the 5th goes to Row2_1, and the 6th to Row2_2.
                                            switch (Column) {
                                                case 1:
                                                case 2:
                                                case 3://第1列, 第2列, 第3列
                                                    // A missing field key is skipped, but the slot is
                                                    // still consumed, so the next record moves on to the
                                                    // following position.
                                                    printWord = printErrorService.printWords.Where(name => name.Key == "Row"+Row.ToString()+"_" + Column.ToString()).FirstOrDefault();
                                                    if (printWord != null) {
                                                        // Shown as the sort number in brackets followed by
                                                        // the weight in grams, for example "[7]250 g" for a
                                                        // WeighingValue of 0.25.
                                                        printWord.Content = "[" + PWRM.ChannelNo_Sort + "]" + ((double)(PWRM.WeighingValue * 1000)).ToString() + " g";
                                                    }
                                                    Column++;
                                                    break;
                                                case 4://第4列(4进1)
                                                    printWord = printErrorService.printWords.Where(name => name.Key == "Row" + Row.ToString() + "_" + Column.ToString()).FirstOrDefault();
                                                    if (printWord != null)
                                                    {
                                                        printWord.Content = "[" + PWRM.ChannelNo_Sort + "]" + ((double)(PWRM.WeighingValue * 1000)).ToString() + " g";
                                                    }
                                                    // After the fourth column, the position wraps to the
                                                    // first column of the next row.
                                                    Column = 1;
                                                    Row++;
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    // Printed even when printWords is null.
                    printErrorService.TSCBarcodePrint();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        #region 获取实时称重数据
        /// <summary>
        /// 实时称重数据
        /// </summary>
        private void GetRealTimeWeighing()
        {
            // Starts the background poll of the scale registers; the method returns as soon as the
            // task has been started.
            try
            {
                // If this lookup fails, the exception happens before the task exists, so polling
                // never starts and only the outer catch logs the error.
                Device RealTimeWeighing = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "ScaleValue").FirstOrDefault();
                // Endless poll, one register read per second. Values are not returned here; they
                // arrive through FpRealTimeWeighing_ReadSeriesDataComplete. An exception in one read
                // is logged and the loop goes on with the next read.
                Task task = new Task(() => 
                {
                    while (true)
                    {
                        try
                        {
                            ((FatekProtocolYH)FpRealTimeWeighing).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.READREGISTERS, RealTimeWeighing.IO_Address, RealTimeWeighing.Length);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex);
                        }
                        // The one-second sleep follows every read, whether it succeeded or failed.
                        // The loop has no exit condition.
                        Thread.Sleep(1000);
                    }                
                });
                task.Start();
            }
            catch (Exception ex)
            {
                //设备状态
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// 实时称重数据 事件响应
        /// </summary>
        private void FpRealTimeWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Sets the divisor for raw readings: it is 1 when Mtd.MeterDigits is 3 and 10
                // otherwise. For example, a converted value of 1500 becomes 1500 with MeterDigits
                // 3 and 150.0 with any other value.
                int dlMtdDigits = Mtd.MeterDigits == 3 ? 1 : 10;
                //称重值 仓重
                foreach (string key in pointValue.Keys)
                {
                    // Twelve register keys, two apart from DD02400 to DD02422, map to scales NO_1
                    // through NO_12. Keys not listed are ignored. Because the catch lies outside
                    // the loop, a value that fails to parse stops the update of every key after it
                    // in this read.
                    switch (key)
                    {
                        case "DD02400":
                            SRealTimeValue.RealTimeWeighing.NO_1 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString())/ dlMtdDigits;
                            break;
                        case "DD02402":
                            SRealTimeValue.RealTimeWeighing.NO_2 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02404":
                            SRealTimeValue.RealTimeWeighing.NO_3 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02406":
                            SRealTimeValue.RealTimeWeighing.NO_4 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02408":
                            SRealTimeValue.RealTimeWeighing.NO_5 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02410":
                            SRealTimeValue.RealTimeWeighing.NO_6 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02412":
                            SRealTimeValue.RealTimeWeighing.NO_7 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02414":
                            SRealTimeValue.RealTimeWeighing.NO_8 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02416":
                            SRealTimeValue.RealTimeWeighing.NO_9 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02418":
                            SRealTimeValue.RealTimeWeighing.NO_10 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02420":
                            SRealTimeValue.RealTimeWeighing.NO_11 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                        case "DD02422":
                            SRealTimeValue.RealTimeWeighing.NO_12 = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / dlMtdDigits;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        #region 获取实时计量点数据
        /// <summary>
        /// 获取实时计量数据
        /// </summary>
        private void GetRealTimeMeasurement()
        {
            // Polls the bit points once a second, the same way the weighing loop does; results
            // come back through FpRealTimeMeasurement_ReadSeriesDataComplete.
            try
            {
                // Uses the same "RealTimeWeighing" group as the weighing poll but the
                // "Measurement" device, and reads it with READBIT instead of READREGISTERS.
                Device RealTimeMeasurement = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Measurement").FirstOrDefault();
                Task task = new Task(() => 
                {
                    while (true)
                    {
                        ((FatekProtocolYH)FpRealTimeMeasurement).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.READBIT, RealTimeMeasurement.IO_Address, RealTimeMeasurement.Length);
                        // Sets the poll interval. This loop also runs with no exit condition once
                        // started.
                        Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                //设备状态
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 实时计量点数据
        /// </summary>
        private void FpRealTimeMeasurement_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Maps each bit key to a boolean. Only the string "1" gives true, and any other value,
            // such as "0" or an empty string, gives false.
            try
            {
                // The catch lies outside this loop, so an exception on one key leaves the later
                // keys of the same read unapplied until the next one-second read.
                foreach (string key in pointValue.Keys)
                {
                    switch (key)
                    {
                        //计量点
                        case "M0981":
                            // Keys M0981 to M0992 set metering flags 1 to 12 in order, with one
                            // key per flag.
                            SRealTimeValue.RealTimeWeighing.NO_Metering_1 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0982":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_2 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0983":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_3 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0984":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_4 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0985":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_5 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0986":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_6 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0987":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_7 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0988":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_8 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0989":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_9 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0990":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_10 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0991":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_11 = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M0992":
                            SRealTimeValue.RealTimeWeighing.NO_Metering_12 = (pointValue[key].ToString() == "1" ? true : false);
                            break;

                        //配方下载
                        case "M1101":
                            // M1101 and M1102 drive the Start and Request signals of the
                            // recipe-download handshake.
                            H_DownLoad.Start = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M1102":
                            H_DownLoad.Request = (pointValue[key].ToString() == "1" ? true : false);
                            break;

                        //上传工单
                        case "M1106":
                            // M1106 and M1107 feed the upload handshake, and only when H_UpLoad
                            // exists; otherwise the bits are dropped.
                            if (H_UpLoad!=null)
                                H_UpLoad.Start = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M1107":
                            if (H_UpLoad != null)
                                H_UpLoad.Request = (pointValue[key].ToString() == "1" ? true : false);
                            break;

                        //调度异常回应
                        case "M1195":
                            // M1195 and M1196 set the Start and Request signals of the
                            // scheduling-error handshake.
                            H_Abnormal.Start = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M1196":
                            H_Abnormal.Request = (pointValue[key].ToString() == "1" ? true : false);
                            break;

                        // The four machine-mode bits are not in numeric order in this switch:
                        // pause is M1151, measurement M1154, auto M1155 and manual M1156.
                        case "M1151"://暂停
                            MachineRealTime.Pause = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M1154"://计量
                            MachineRealTime.Measurement = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M1156"://手动
                            MachineRealTime.Manual = (pointValue[key].ToString() == "1" ? true : false);
                            break;
                        case "M1155"://自动
                            MachineRealTime.Auto = (pointValue[key].ToString() == "1" ? true : false);
                            break;

                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion
        #endregion
    }
}
