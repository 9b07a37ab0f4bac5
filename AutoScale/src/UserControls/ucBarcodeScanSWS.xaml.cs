/*
 * Hosts a WPF control that reads barcodes from a serial scanner and passes each scan's result code
 * to the SWS1 device's PLC. On load it opens the serial port named in the settings and routes
 * every received string through QueryBarcode. QueryBarcode classifies the barcode, raises an alarm
 * for codes 91 to 94, and writes the scan-complete flag and the code through WriteScanData. After
 * that write completes, the completion handler waits up to about four seconds. If no new scan
 * arrives in that time, it writes both PLC points back to zero. ScanSeq and WaitingScan are the
 * state these two paths share.
 */
using AutoScale.BLL;
using AutoScale.Model;
using Common;
using DeviceService;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AutoScale.Business.Common.SystemClass;
using System.Threading;
using System.Threading.Tasks;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucBarcodeScanSWS.xaml 的交互逻辑
    /// </summary>
    public partial class ucBarcodeScanSWS : UserControl
    {
        /// <summary>
        /// The "BucketsAndBarcode" group of ds1, set in UserControl_Loaded. Its devices supply the
        /// PLC addresses of both written points.
        /// </summary>
        Group gg1;
        /// <summary>
        /// Writer 11 sends scan results and raises the completion event that schedules the reset.
        /// Writer 12 sends only the reset and has no handler, so a reset write never starts another
        /// wait.
        /// </summary>
        FatekProtocol fpBarcodeWrite11, fpBarcodeWrite12;
        /// <summary>
        /// The first configured device service named "SWS1", or null if none exists. Its IP, Port
        /// and StationNo address every PLC write.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds1 = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SWS1").FirstOrDefault();
        NetRs232 nrs;
        int OpenedBucketQty = 0;
        int OpenedBucketNo = 0;
        /// <summary>
        /// True only while a completed write is waiting out its reset window. WriteScanData sets it
        /// false, which ends that wait early.
        /// </summary>
        bool WaitingScan = true;
        int ScanSeq = 0; //每次写入扫码结果时递增

        public ucBarcodeScanSWS()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                fpBarcodeWrite11 = new FatekProtocol();
                ((FatekProtocolYH)fpBarcodeWrite11).WriteMixedDataComplete += fpBarcodeWrite11_WriteMixedDataComplete;
                fpBarcodeWrite12 = new FatekProtocol();
                // The group must be resolved before scan(), because scanned data can arrive as
                // soon as the port opens, and WriteScanData reads gg1.
                gg1 = ds1.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
                scan();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void scan()
        {
            try
            {
                // The setting is comma-separated in the order the comment below lists, for example
                // "COM3,9600,0,8,1". Parity and StopBits are given as the numeric values of their
                // enums.
                string[] sas = SysteSetting.ScanBarcodeCOM.Split(',');
                // With fewer than five fields, no port is opened and no scan is ever handled.
                // Extra fields are ignored.
                if (sas.Count() < 5)//这里限制数必须为5个，即输入的参数只有5个：串名，波特率，校验，数据位，停止位                   
                    return;
                nrs = new NetRs232(sas[0], Int32.Parse(sas[1]), (Parity)Int32.Parse(sas[2]), Int32.Parse(sas[3]), (StopBits)Int32.Parse(sas[4]));
                nrs.DataReceived += nrs_DataReceived;
                bool result = nrs.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Barcode);
            }
        }



        void nrs_DataReceived(object sender, string data)
        {
            try
            {
                // QueryBarcode rethrows its exceptions, so every failure while handling a scan
                // ends up in this catch.
                QueryBarcode(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Barcode);
            }
        }



        private void QueryBarcode(string data)
        {
            AlarmModel alarm = new AlarmModel();
            alarm.AlarmNote = data;
            alarm.AlarmGroup = "E3";

            try
            {
                B_MainForm form = new B_MainForm();
                // The returned type code picks the branch below. Every branch writes the code to
                // the PLC, and only 91 to 94 also raise an alarm.
                int BarCodeType = form.IsValidBarcodeOnlyPartNo(data);

                switch (BarCodeType)
                {
                    case 91:
                        WriteScanData(BarCodeType);
                        // Invoke blocks this serial-event thread until the modal alarm box is
                        // closed, so the alarm code below is set only after the operator dismisses
                        // it.
                        Application.Current.Dispatcher.Invoke((Action)delegate//这里因为本线程不是执行这段代码的线程，应该说时在主线程里执行，所以要用delegate，动态申明的方式
                        {
                            new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true).ShowDialog();
                        });

                        alarm.AlarmCode = "91";
                        alarm.AlarmMsg = "A0011";
                        break;
                    case 92:
                        WriteScanData(BarCodeType);
                        Application.Current.Dispatcher.Invoke((Action)delegate//这里因为本线程不是执行这段代码的线程，应该说时在主线程里执行，所以要用delegate，动态申明的方式
                        {
                            new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true).ShowDialog();
                        });
                        alarm.AlarmCode = "92";
                        alarm.AlarmMsg = "A0012";
                        break;
                    case 93:
                        WriteScanData(BarCodeType);
                        Application.Current.Dispatcher.Invoke((Action)delegate//这里因为本线程不是执行这段代码的线程，应该说时在主线程里执行，所以要用delegate，动态申明的方式
                        {
                            new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true).ShowDialog();
                        });
                        alarm.AlarmCode = "93";
                        alarm.AlarmMsg = "A0013";
                        break;
                    case 94:
                        WriteScanData(BarCodeType);
                        Application.Current.Dispatcher.Invoke((Action)delegate//这里因为本线程不是执行这段代码的线程，应该说时在主线程里执行，所以要用delegate，动态申明的方式
                        {
                            new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true).ShowDialog();
                        });
                        alarm.AlarmCode = "94";
                        alarm.AlarmMsg = "A0014";
                        break;
                    default://41，42，43时1，0 
                        WriteScanData(BarCodeType); break;
                }
                // AlarmCode stays empty for codes outside 91 to 94, so only the alarm branches
                // write a log entry.
                if (!String.IsNullOrEmpty(alarm.AlarmCode)) //写异常报警
                    form.AddAlarmLog(alarm);
            }
            catch
            {
                throw;
            }

        }


        private void WriteScanData(int i)
        {
            try
            {
                Device d1 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                Device d2 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                // The first pair sets the scan-complete flag to 1. The second writes the type code
                // to the bucket-number point, converted by Convert10To16 with width 4.
                string[,] cc = new string[,] { { d1.IO_Address ,"1"}, { d2.IO_Address, new Function().Convert10To16(i, 4) } };
                // The counter is bumped before the write so that any reset wait already running
                // sees a new scan and does not clear this result.
                Interlocked.Increment(ref ScanSeq);
                ((FatekProtocolYH)fpBarcodeWrite11).WriteMixedData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.通讯对象存储器字数据, cc);
                WaitingScan = false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Barcode);
            }
        }

        private void fpBarcodeWrite11_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The reset path runs only when the first value reported by the completed write is
            // "0".
            if (pointValue.First().Value == "0")//写结束信号为0时这个一个制程完成
            {
                WaitingScan = true;
                // The snapshot lets the wait tell whether WriteScanData ran again while it slept.
                int seq = ScanSeq;
                // The loop polls once a second, at most four times, and stops early on a new scan.
                // Wait() blocks the thread that raised the event for up to about four seconds.
                using (Task t1 = new Task(() => { int i = 0; while (i < 4 && WaitingScan && seq == ScanSeq) { Thread.Sleep(1000); i++; } })) { t1.Start(); t1.Wait(); }
                // The reset happens only if no scan arrived during the wait. It clears the flag to
                // "0" and the bucket number to 0.
                if (WaitingScan && seq == ScanSeq)
                {
                    Device d1 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    Device d2 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                    string[,] cc = new string[,] { { d1.IO_Address, "0" }, { d2.IO_Address, new Function().Convert10To16(0, 4) } };
                    ((FatekProtocolYH)fpBarcodeWrite12).WriteMixedData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.通讯对象存储器字数据, cc);
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing before Close stops any late data from reaching QueryBarcode. Setting
            // nrs to null keeps a repeated unload from closing the port twice.
            if (nrs != null)
            {
                nrs.DataReceived -= nrs_DataReceived;
                nrs.Close();
                nrs = null;
            }
        }


    }
}
