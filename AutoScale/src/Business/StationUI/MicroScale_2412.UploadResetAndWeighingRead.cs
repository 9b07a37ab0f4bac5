/*
 * Drives two exchanges with the station's controller over FatekProtocolYH: a mixed write that
 * clears the upload flags and sets the next-measurement value, and a mixed read of up to
 * twenty-four weighing addresses. Each request method clears its own success flag, sends the
 * request, then blocks its caller for about three seconds while polling that flag every 100 ms.
 * The write's completion handler sets isFpUpLoadOFF and logs the returned values. If the flag is
 * still false after the wait, the method queues itself again on a BackgroundWorker, so retries go
 * on until a reply arrives or an exception is caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Threading;
using AutoScale.Business.Common.SystemClass;
using Common;
using DeviceService;
using System.ComponentModel;
using System.Threading.Tasks;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// 1.1太空包粉料包装输送线
    /// </summary>
    public partial class MicroScale_2412 : UserControl
    {
        /// <summary>
        /// 写入切换称重信号  OFF  
        /// </summary>
        private void WriteFpUpLoadOFF()
        {
            try
            {
                // Cleared before sending so that only a completion arriving for this write can end
                // the wait below.
                isFpUpLoadOFF = false;
                // A missing group or device makes FirstOrDefault return null; the resulting
                // exception is caught and logged, with no retry.
                Device controlPoint = deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting")
                                                    .FirstOrDefault().listDevices.Where(t => t.Title == "NextMeasurementFlag").FirstOrDefault();
                Device uploadFlag = deviceService.listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                // One WR request writes meteringControl, passed through Convert10To16 at width 4,
                // to the next-measurement address, and zero to both the INUpLoad and
                // UpLoadComplete addresses.
                Device uploadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpUpLoadOFF).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WR, new string[,] 
                {
                   {controlPoint.IO_Address,Function.GetIns().Convert10To16(Convert.ToInt32(meteringControl), 4)},
                   {uploadFlag.IO_Address,"0"},
                   {uploadComplete.IO_Address,"0"}
                });

                //验证是否写入成功
                using (Task task = new Task(() =>
                {
                    // i runs from 0 to 29, so the flag is checked 30 times at 100 ms intervals,
                    // about three seconds in all; the break ends the wait once the handler has set
                    // it.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isFpUpLoadOFF)
                        {
                            break;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    // Wait blocks the calling thread for the whole polling period, so the caller
                    // does not return until success or timeout.
                    task.Wait();
                }
                if (isFpUpLoadOFF == false)
                {
                    // On timeout the whole write is repeated on a background thread, which clears
                    // the flag and waits again; there is no retry limit.
                    using (BackgroundWorker Worker = new BackgroundWorker())
                    {
                        Worker.DoWork += (send, args) =>
                        {
                            WriteFpUpLoadOFF();
                        };
                        Worker.RunWorkerCompleted += (send, args) =>
                        {
                            Worker.Dispose();
                        };
                        Worker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
            }
        }

        /// <summary>
        /// 写入切换称重信号  OFF
        /// </summary>
        private void FpUpLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Setting this flag is what releases the polling loop in WriteFpUpLoadOFF.
                isFpUpLoadOFF = true;
                arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    // Each returned value is logged after Convert16To10, one entry per point key.
                    arrLog.Add(StationName + "  " + key + "  OFF 返回值   " + Function.GetIns().Convert16To10(pointValue[key]));
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Communication);
                // The message is appended to the same list, so the Info log repeats the
                // communication entries followed by this line.
                arrLog.Add("获取上传资料确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Info);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
            }
        }

        private void GetWeighingData()
        {
            try
            {
                // Cleared before the read so the wait below ends only for a reply after this
                // request.
                isWeighingData = false;
                // If the GetWeighing group is missing, grouping is null and the foreach throws;
                // the exception is caught and logged without retry.
                Group grouping = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();

                string address = "";
                foreach (Device device in grouping.listDevices)
                {
                    switch (device.Title)
                    {
                        // Only devices titled 01 through 24 contribute addresses; any other device
                        // in the group is skipped.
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
                        case "21":
                        case "22":
                        case "23":
                        case "24":
                            // Addresses are joined with commas in list order, e.g. A then B gives
                            // "A,B", which is split back into an array for the RR read.
                            address = address == "" ? device.IO_Address : address + "," + device.IO_Address;
                            break;
                    }
                }
                ((FatekProtocolYH)FpUpLoad).ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RR, address.Split(','));

                //验证是否读取成功
                using (Task task = new Task(() =>
                {
                    // The same 30-step, roughly three-second poll as the write, waiting on
                    // isWeighingData.
                    for (int i = 0; i * 100 < 3000; i++)
                    {
                        if (isWeighingData)
                        {
                            break;
                        }
                        Thread.Sleep(100);
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }
                if (isWeighingData == false)
                {
                    // A timeout re-runs the full address build and read on a background thread.
                    using (BackgroundWorker Worker = new BackgroundWorker())
                    {
                        Worker.DoWork += (send, args) =>
                        {
                            GetWeighingData();
                        };
                        Worker.RunWorkerCompleted += (send, args) =>
                        {
                            Worker.Dispose();
                        };
                        Worker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
            }
        }
    }
}
