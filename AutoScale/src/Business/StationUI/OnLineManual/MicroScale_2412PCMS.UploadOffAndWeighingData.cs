/*
 * Drives two PLC exchanges for this station control: a mixed write that sets NextMeasurementFlag
 * from meteringControl and zeroes INUpLoad and UpLoadComplete, and a read of the weighing points
 * titled 01 to 24. Each exchange clears a flag, sends one request through a FatekProtocolYH
 * instance, then blocks for about 3 seconds while polling that flag every 100 ms.
 * FpUpLoadOFF_WriteMixedDataComplete sets isFpUpLoadOFF and logs the returned points, and
 * isWeighingData plays the same role for the read. When the flag stays false, the method restarts
 * itself on a BackgroundWorker, so it repeats each time the wait runs out without a reply.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// Microscale_2412PCMS.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale_2412PCMS : UserControl
    {
        private void WriteFpUpLoadOFF()
        {
            try
            {
                // Cleared before the write so that a confirmation left over from an earlier round
                // does not end the wait below at once.
                isFpUpLoadOFF = false;

                // A missing group or device leaves null here, and the dereference throws; the
                // catch only logs it, and because the retry code is never reached, no further
                // attempt is made.
                Device device_WriteNMF = deviceService.listGroups.Where(g => g.Name == "OtherParametersSetting").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "NextMeasurementFlag").FirstOrDefault();
                Device device_WriteUpLoad = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "INUpLoad").FirstOrDefault();
                Device device_WriteUpLoadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                ((FatekProtocolYH)FpUpLoadOFF).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.X1, new string[,] { { device_WriteNMF.IO_Address, Function.GetIns().Convert10To16(Convert.ToInt32(meteringControl), 4 ), }, { device_WriteUpLoad.IO_Address, "0" }, { device_WriteUpLoadComplete.IO_Address, "0" } });//计量完成确认 OFF

                using (Task task = new Task(() =>
                {
                    int count = 0;
                    // count runs from 0 to 29, so the task sleeps at most 30 × 100 ms, about 3 s;
                    // Wait blocks the calling thread for that whole time unless the flag turns
                    // true earlier.
                    while (count * 100 < 3000)
                    {
                        if (isFpUpLoadOFF)
                            return;
                        Thread.Sleep(100);
                        count++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }
                // On timeout the whole method, including the write, runs again on a
                // BackgroundWorker thread, and the current call returns right after starting it,
                // so retries chain without limit while no confirmation comes.
                if (!isFpUpLoadOFF)
                {
                    using (BackgroundWorker bgworker = new BackgroundWorker())
                    {
                        bgworker.DoWork += (send, args) => { WriteFpUpLoadOFF(); };
                        bgworker.RunWorkerCompleted += (send, args) => { bgworker.Dispose(); };
                        bgworker.RunWorkerAsync();
                    }
                }
                else
                    return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        private void FpUpLoadOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set before any logging, so a failure while formatting the values below still
                // releases the wait in WriteFpUpLoadOFF.
                isFpUpLoadOFF = true;

                arrLog = new ArrayList();
                foreach (string key in pointValue.Keys)
                {
                    string value = pointValue[key];
                    arrLog.Add(StationName + "  " + key + "  OFF 返回值   " + Function.GetIns().Convert16To10(value).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                // Appended after the PLC log write, so the TEST log gets the same per-point lines
                // plus this closing line; arrLog is a field replaced on every call.
                arrLog.Add("获取上传资料确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.TEST);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);                
            }
        }
        #region 获取称重数据
        private void GetWeighingData()
        {
            try
            {
                isWeighingData = false;
                // A missing group gives null and the foreach throws; the error is logged and no
                // retry follows.
                Group group = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();
                string readAddress = "";

                foreach (Device device in group.listDevices)
                {
                    switch (device.Title)
                    {
                        case "01": case "02": case "03": case "04": case "05": case "06":
                        case "07": case "08": case "09": case "10": case "11": case "12":
                        case "13": case "14": case "15": case "16": case "17": case "18":
                        case "19": case "20": case "21": case "22": case "23": case "24":
                            // Joins matching addresses in the group's device order, e.g. devices
                            // 01 and 02 at A and B give "A,B", which Split turns back into the
                            // address array; other titles are skipped.
                            readAddress = readAddress == "" ? device.IO_Address : (readAddress + ',' + device.IO_Address);
                            break;
                        
                    }
                }
                ((FatekProtocolYH)FpUpLoad).ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.X0, readAddress.Split(','));

                #region 若一直未读到portResult ,重新读取
                using (Task task = new Task(() =>
                {
                    int count = 0;
                    while (count * 100 < 3000)
                    {
                        if (isWeighingData)
                            return;
                        Thread.Sleep(100);
                        count++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }
                // Same timeout-and-restart scheme as WriteFpUpLoadOFF, so the group lookup and the
                // read are both repeated.
                if (!isWeighingData)
                {
                    using (BackgroundWorker bgworker = new BackgroundWorker())
                    {
                        bgworker.DoWork += (send, args) => { GetWeighingData(); };
                        bgworker.RunWorkerCompleted += (send, args) => { bgworker.Dispose(); };
                        bgworker.RunWorkerAsync();
                    }
                }
                else
                    return;
                #endregion
            }
            catch (Exception ex)
            {
                // An exception ends this attempt; only a timeout, not an error, leads to another
                // read.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        #endregion
    }
}
