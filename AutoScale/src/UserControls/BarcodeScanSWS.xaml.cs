/*
 * Connects a serial barcode reader to an electronic scale reached as device service "SWS1". Each
 * reading has any "R/" prefix stripped and is checked by B_MainForm.IsValidBarcodeOnlyPartNo. The
 * result code and a scan-complete flag then go to the scale's "BucketsAndBarcode" registers in one
 * batch write. Codes 91 to 94 also raise a modal alarm and an alarm log entry. When the scale
 * acknowledges the write, both registers are reset after up to four seconds, unless a newer scan
 * arrives first; ScanSeq and WaitingScan are the state that the write path and the reset share.
 */
using AutoScale.Business.Common.SystemClass;
using Common;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AutoScale.UserControls
{
    public class BarcodeScanSWS
    {
        private DeviceService.FatekProtocol fpBarcodeWrite11;
        private DeviceService.FatekProtocol fpBarcodeWrite12;
        private DeviceService.NetRs232 nrs;
        private Group gg1;
        /// <summary>
        /// The first device service named "SWS1" from the loaded device XML; every register write
        /// below goes to its IP, port and station number.
        /// </summary>
        private AutoScale.Business.Common.SystemClass.DeviceService ds1 = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SWS1").FirstOrDefault();
        private int OpenedBucketQty = 0;    //已开筐的个数
        private int OpenedBucketNo = 0;     //已开筐的筐号
        private bool WaitingScan = true; //等待电子秤完成扫描
        /// <summary>
        /// Lets a pending reset tell that a newer scan has replaced the one it was waiting on.
        /// </summary>
        private int ScanSeq = 0; //每次写入扫码结果时递增
        /// <summary>
        /// 构造方法
        /// </summary>
        public BarcodeScanSWS()
        {
            // Order matters: the group lookup needs ds1, and the reader is opened last so no
            // reading can reach WriteScanData before gg1 is set. Any failure here is shown in a
            // message box and skips opening the reader.
            try
            {
                fpBarcodeWrite11 = new DeviceService.FatekProtocol();
                // Only this instance reports completion; fpBarcodeWrite12 carries the reset write
                // so that the reset does not re-enter the completion handler.
                fpBarcodeWrite11.WriteMixedDataComplete += fpBarcodeWrite11_WriteMixedDataComplete;
                fpBarcodeWrite12 = new DeviceService.FatekProtocol();
                gg1 = ds1.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
                scan();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 打开读码枪
        /// </summary>
        private void scan()
        {
            try
            {
                // The setting is a comma-separated list; parts 3 and 5 are cast from integers to
                // the Parity and StopBits enums, so "0" gives Parity.None and "1" gives
                // StopBits.One. With fewer than five parts the reader is silently left closed.
                string[] s = SysteSetting.ScanBarcodeCOM.Split(',');
                if (s.Count() < 5) return;
                nrs = new DeviceService.NetRs232(s[0],
                                                 int.Parse(s[1]),
                                                 (System.IO.Ports.Parity)int.Parse(s[2]),
                                                 int.Parse(s[3]),
                                                 (System.IO.Ports.StopBits)int.Parse(s[4])
                                                 );
                nrs.DataReceived += nrs_DataReceived;
                bool isOpen = nrs.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.设备连线错误);
            }
        }

        private void nrs_DataReceived(object sender, string data)
        {
            try
            {
                // "R/12345" becomes "12345"; a bare "R/" has length 2 and is passed on unchanged.
                if (data.Length > 2 && data.Substring(0, 2) == "R/")
                {
                    data = data.Substring(2);
                }
                QueryBarcode(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.设备连线错误);
            }
        }

        /// <summary>
        /// 查询是否有效条码
        /// </summary>
        /// <param name="data"></param>
        private void QueryBarcode(string data)
        {
            // The alarm starts with the barcode as its note and group "E3"; only the 91–94
            // branches fill in a code, and that code decides whether it is logged.
            Model.AlarmModel alarm = new Model.AlarmModel();
            alarm.AlarmNote = data;
            alarm.AlarmGroup = "E3";
            try
            {
                BLL.B_MainForm bll = new BLL.B_MainForm();
                int n = bll.IsValidBarcodeOnlyPartNo(data);
                // Every branch, including the default for any other value, writes the code to the
                // scale before any dialog appears, so the scale is answered before the operator
                // reacts. Dispatcher.Invoke blocks the calling thread until the dialog is closed.
                switch (n)
                {
                    case 91:    //产品在黑名单中
                        WriteScanData(n);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox wb = new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true);
                            wb.ShowDialog();
                        }));
                        alarm.AlarmCode = "91";
                        alarm.AlarmMsg = "A0011";
                        break;
                    case 92:        //产品不在白名单中
                        WriteScanData(n);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox wb = new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true);
                            wb.ShowDialog();
                        }));
                        alarm.AlarmCode = "92";
                        alarm.AlarmMsg = "A0012";
                        break;
                    case 93:        //来料条码质量不在筐中允许的质量范围范围内
                        WriteScanData(n);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox wb = new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true);
                            wb.ShowDialog();
                        }));
                        alarm.AlarmCode = "93";
                        alarm.AlarmMsg = "A0013";
                        break;
                    case 94:    //来料条码质量不在捡料筐中允许的质量梯度内
                        WriteScanData(n);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox wb = new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true);
                            wb.ShowDialog();
                        }));
                        alarm.AlarmCode = "94";
                        alarm.AlarmMsg = "A0014";
                        break;
                    default:    //OK, 写入
                        WriteScanData(n);
                        break;
                }
                if (!string.IsNullOrEmpty(alarm.AlarmCode))
                    bll.AddAlarmLog(alarm);
            }
            catch
            {
                // Exceptions go back to nrs_DataReceived, which shows and logs them.
                throw;
            }
        }

        /// <summary>
        /// 将读码信息写入电子秤
        /// </summary>
        /// <param name="i"></param>
        private void WriteScanData(int i)
        {
            try
            {
                // Both devices are looked up by title in gg1 on every call; a missing title makes
                // the array setup throw, and that exception is only logged.
                Device deviceScanComplete = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                Device deviceOpenNo = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                var dataToWrite = new string[,] 
                { 
                    { deviceScanComplete.IO_Address, "1" }, 
                    { deviceOpenNo.IO_Address, new Common.Function().Convert10To16(i, 4) } 
                };
                // Incremented before the write so any reset already waiting in the completion
                // handler sees a changed sequence and is dropped.
                System.Threading.Interlocked.Increment(ref ScanSeq);
                fpBarcodeWrite11.WriteMixedData(ds1.IP,
                                               int.Parse(ds1.Port),
                                               ds1.StationNo,
                                               DeviceService.CommandCode.批量寄存器写入,
                                               dataToWrite);
                // Cleared after the write is issued; the reset loop also stops early when it sees
                // this false.
                WaitingScan = false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.设备连线错误);
            }
        }

        /// <summary>
        /// 向电子秤发送scan结果OK, ScanComplete=0, 同时OpenNo=0, 复位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void fpBarcodeWrite11_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Only the first entry of the returned values is checked; "0" starts the delayed
            // reset, and anything else leaves the registers as written.
            if (pointValue[pointValue.Keys.First()] == "0")  //如果返回OK, 等一会儿开始复位
            {
                WaitingScan = true;
                int seq = ScanSeq;
                // Polls once per second for at most four rounds and ends early if a new scan
                // changes ScanSeq or clears WaitingScan; Wait makes the handler itself block for
                // up to about four seconds.
                using (var task = new System.Threading.Tasks.Task(() =>
                {
                    int i = 0;
                    while ((i < 4) && WaitingScan && seq == ScanSeq)
                    {
                        System.Threading.Thread.Sleep(1000);
                        i++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }
                // Resets only when the same scan is still the latest. For example, if seq 5 was
                // captured and a scan during the wait makes ScanSeq 6, the reset is skipped and
                // the new code stays in place.
                if (WaitingScan && seq == ScanSeq)
                {
                    Device deviceScanComplete = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    Device deviceOpenNo = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                    var dataToWrite = new string[,] 
                    { 
                        { deviceScanComplete.IO_Address, "0" }, 
                        { deviceOpenNo.IO_Address, new Common.Function().Convert10To16(0, 4) } 
                    };
                    // Writes ScanComplete "0" and the bucket number converted from 0, through the
                    // unsubscribed second instance.
                    fpBarcodeWrite12.WriteMixedData(ds1.IP,
                                                   int.Parse(ds1.Port),
                                                   ds1.StationNo,
                                                   DeviceService.CommandCode.批量寄存器写入,
                                                   dataToWrite);
                }
            }
        }
    }
}
