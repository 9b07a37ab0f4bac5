/*
 * Handles two PLC exchanges for the station. WriteFpUpLoadOFF writes the next-measurement value
 * and resets the upload and upload-complete points through FpUpLoadOFF. GetWeighingData reads the
 * weight points of the GetWeighing group through FpUpLoad. Each method clears its flag, sends the
 * request, then blocks for about three seconds at most while polling that flag, which a completion
 * handler such as FpUpLoadOFF_WriteMixedDataComplete sets. If the flag is still false, the method
 * starts itself again on a BackgroundWorker, so it keeps retrying until an answer arrives.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.Data;

using DeviceService;
using Common;
using SystemClass = AutoScale.Business.Common.SystemClass;
namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// MicroScalePCMS.xaml 的互動邏輯
    /// </summary>
    public partial class MicroScalePCMS : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 安规调整取消上传确认信号(或复归) OFF
        /// </summary>
        //PC断到上传点通讯会卡死 改成异步执行
        private void WriteFpUpLoadOFF()
        {
            try
            {
                // Cleared before the write so that only a completion arriving after this request
                // can end the wait below.
                this.isFpUpLoadOFF = false;

                // Looks up the three target points by group name and device title. If a group or
                // device is missing, the null dereference throws and the catch logs it, so nothing
                // is written.
                SystemClass.Device dNextMeasurementFlag = this.deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "NextMeasurementFlag").FirstOrDefault();
                SystemClass.Device dINUpLoad = this.deviceService.listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                SystemClass.Device dUpLoadComplete = this.deviceService.listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();

                ((FatekProtocolYH)this.FpUpLoadOFF).WriteMixedData(this.deviceService.IP, int.Parse(this.deviceService.Port), this.deviceService.StationNo, CommandCode.W_MIX_DATA, new string[,]
                        {
                            { dNextMeasurementFlag.IO_Address, Function.GetIns().Convert10To16(Convert.ToInt32(meteringControl),4) },
                            { dINUpLoad.IO_Address, "0" },
                            { dUpLoadComplete.IO_Address, "0" }
                        });

                using (Task task = new Task(() =>
                {
                    int counter = 0;
                    int timeoutinms = 3000;
                    // Polls every 100 ms while counter*100 is below 3000, giving at most 30
                    // checks, roughly three seconds. Returning early ends the wait as soon as the
                    // flag is set.
                    while (counter * 100 < timeoutinms)
                    {
                        if (this.isFpUpLoadOFF) return;

                        Thread.Sleep(100);
                        counter++;
                    }
                }))
                {
                    task.Start();
                    // Wait blocks the calling thread until the poll finishes, so the rest of the
                    // method runs only after the acknowledgement or the timeout.
                    task.Wait();
                }

                if (this.isFpUpLoadOFF)
                {
                    return;
                }
                else
                {
                    // With no acknowledgement in time, the whole write runs again on a worker
                    // thread, which repeats this cycle until a completion sets the flag.
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            WriteFpUpLoadOFF();
                        });

                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args) =>
                        {
                            bw.Dispose();
                        });

                        bw.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void FpUpLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Setting the flag here lets the polling loop in WriteFpUpLoadOFF return early and
                // stops its retries.
                this.isFpUpLoadOFF = true;

                this.arrLog = new ArrayList();
                foreach (string keyPointValue in pointValue.Keys)
                {
                    // Adds one line per returned point: station name, point key, and the value
                    // passed through Convert16To10.
                    this.arrLog.Add(this.StationName + "  " + keyPointValue + "  OFF 返回值   " + Function.GetIns().Convert16To10(pointValue[keyPointValue]));
                }
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.SDK);
                // This line is appended after the SDK log is written, so the PROCSTATUS log
                // receives the point lines plus this status line.
                this.arrLog.Add("获取上传资料确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.PROCSTATUS);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void GetWeighingData()
        {
            try
            {
                this.isWeighingData = false;

                SystemClass.Group GetWeightGroup = this.deviceService.listGroups.Where(n => n.Name == "GetWeighing") .ToList().FirstOrDefault();
                string MicrWeightAddress = "";
                // Collects, in list order, the addresses of devices titled "01" to "20" and skips
                // devices with other titles. If none match, the string stays empty and Split
                // yields a single empty entry.
                foreach (SystemClass.Device item_Device in GetWeightGroup.listDevices)
                {
                    switch (item_Device.Title)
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
                            {
                                // Adds a comma only once the string already holds an address, so
                                // titles 01 and 02 with addresses A and B give "A,B" with no
                                // leading comma.
                                MicrWeightAddress = (MicrWeightAddress == "" ? "" : MicrWeightAddress + ",") + item_Device.IO_Address;
                                break;
                            }
                    }
                }
                ((FatekProtocolYH)this.FpUpLoad).ReadMixedData(this.deviceService.IP, int.Parse(this.deviceService.Port), this.deviceService.StationNo, CommandCode.R_MIX_DATA, MicrWeightAddress.Split(','));

                // Uses the same three-second poll as WriteFpUpLoadOFF, here ending when
                // isWeighingData becomes true.
                using (Task task = new Task(() =>
                {
                    int counter = 0;
                    int timeoutinms = 3000;
                    while (counter * 100 < timeoutinms)
                    {
                        if (this.isWeighingData) return;

                        Thread.Sleep(100);
                        counter++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (this.isWeighingData)
                {
                    return;
                }
                else
                {
                    // On timeout, the read is reissued on a worker thread, repeating until
                    // isWeighingData is set.
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            GetWeighingData();
                        });

                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args) =>
                        {
                            bw.Dispose();
                        });

                        bw.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
    }
}
