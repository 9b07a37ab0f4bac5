/*
 * Links a serial barcode scanner with bucket states polled from the controller described by ds, so
 * each scanned barcode is checked and a result code is written back. On load the control finds the
 * BucketsAndBarcode group, opens the scanner port and starts a one-second poll whose replies set
 * the lock flags and the open-bucket count and number. Each received line goes through
 * QueryBarcode, which checks it against that open-bucket state and calls WriteScanData. The
 * write's completion handler waits up to eight seconds, then clears the written points unless a
 * newer write came in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AutoScale.Business.Common.SystemClass;
using AutoScale.BLL;
using UserAuthority.Common;
using DeviceService.NetWork.ReceiveEvent;
using System.Data;
using System.Threading;
using System.Windows.Threading;
using System.ComponentModel;
using AutoScale.Model;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.IO.Ports;
using System.Threading.Tasks;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucBarcodeScan.xaml 的交互逻辑
    /// </summary>
    public partial class ucBarcodeScan : UserControl
    {
        /// <summary>
        /// Set in UserControl_Loaded to the group named BucketsAndBarcode of ds. Every device
        /// lookup by Title below (IsBucketOpen, BarcodeScanComplete, BucketOpenNo) searches its
        /// listDevices, so it must be set before scan or any write runs.
        /// </summary>
        private Group gg;
        /// <summary>
        /// Static, so the flag is shared by every instance. scan reads it through isBarcodeScan to
        /// decide whether to open the scanner port; the bucket poll starts either way.
        /// </summary>
        public static bool _isBarcodeScan = true;

        /// <summary>
        /// Resolved once per instance when the control is constructed, and null when no service has
        /// that name. Every read and write below takes IP, Port, StationNo and listGroups from it.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();
        public delegate void FeedinTanks();
        /// <summary>
        /// Raised after a barcode has been bound to a bucket through AddBarcodeToBucket, on the
        /// thread that delivered the scan. Handlers run before the confirmation dialog opens.
        /// </summary>
        public event FeedinTanks AfterFeedinTanks;

        public static bool isBarcodeScan
        {
            get { return ucBarcodeScan._isBarcodeScan; }
            set { ucBarcodeScan._isBarcodeScan = value; }
        }
        /// <summary>
        /// Polls the bucket-open points; its ReadSeriesDataComplete handler recomputes
        /// OpenedBucketQty and OpenedBucketNo from each reply.
        /// </summary>
        DeviceService.FatekProtocol fpBarcodeRead;
        /// <summary>
        /// Sends each scan result. Its WriteMixedDataComplete handler drives the timed reset of the
        /// two written points.
        /// </summary>
        DeviceService.FatekProtocol fpBarcodeWrite1;
        /// <summary>
        /// Used only for the reset write and has no completion handler subscribed.
        /// </summary>
        DeviceService.FatekProtocol fpBarcodeWrite2;
        /// <summary>
        /// Scanner serial connection. It stays null when isBarcodeScan is false or the COM setting
        /// has fewer than five fields.
        /// </summary>
        DeviceService.NetRs232 nrs;
        /// <summary>
        /// Cleared by WriteScanData after each write and set again when the completion handler
        /// starts its wait. A write during the wait clears it and cancels the pending reset.
        /// </summary>
        bool WaitingScan = true;
        /// <summary>
        /// The completion handler copies this value before waiting and resets only if it is
        /// unchanged, so a scan arriving during the eight-second window keeps its newer result.
        /// </summary>
        int ScanSeq = 0; //每次写入扫码结果时递增
        /// <summary>
        /// Bucket number from the last poll, 0 when none is open. With several open buckets it
        /// holds the last one in key order.
        /// </summary>
        int OpenedBucketNo = 0;
        /// <summary>
        /// Count of points reading "1" in the last poll. QueryBarcode answers 96 when it is above
        /// one, checks the bucket number when it is exactly one, and only writes the code when it
        /// is zero.
        /// </summary>
        int OpenedBucketQty = 0;
        /// <summary>
        /// Loop condition of the poll worker: true from Loaded, false from Unloaded.
        /// </summary>
        bool ReadBucketState = false;
        public ucBarcodeScan()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the three protocol instances and subscribes their handlers before scan, because
        /// scan starts reads right away and their replies arrive at
        /// fpBarcodeRead_ReadSeriesDataComplete.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Must be true before the worker starts; after an earlier Unloaded it is false, and
            // the while loop would exit at once.
            ReadBucketState = true;
            //开启条码扫描端口
            this.gg = ds.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
            fpBarcodeRead = new DeviceService.FatekProtocol();
            fpBarcodeRead.ReadSeriesDataComplete += fpBarcodeRead_ReadSeriesDataComplete;

            fpBarcodeWrite1 = new DeviceService.FatekProtocol();
            fpBarcodeWrite1.WriteMixedDataComplete += fpBarcodeWrite1_WriteMixedDataComplete;

            fpBarcodeWrite2 = new DeviceService.FatekProtocol();

            scan();
        }

        /// <summary>
        /// Sets up the scanner connection first, only when isBarcodeScan is true, and then the
        /// bucket poll. The catch covers only this setup and logs any failure, such as a
        /// non-numeric COM field.
        /// </summary>
        private void scan()
        {
            try
            {
                List<string> lst = new List<string>();
                if (isBarcodeScan)
                {
                    // Fields in order are the port name, an integer, a Parity value, an integer
                    // and a StopBits value. For example, "COM3,9600,0,8,1" gives Parity.None and
                    // StopBits.One through the casts.
                    string[] st = SysteSetting.ScanBarcodeCOM.Split(',');
                    // Returning here also skips starting the bucket poll below, so a short setting
                    // leaves bucket state unread and OpenedBucketQty at 0.
                    if (st.Count() < 5) return;

                    nrs = new DeviceService.NetRs232(st[0], int.Parse(st[1]), (Parity)int.Parse(st[2]), int.Parse(st[3]),
                      (StopBits)int.Parse(st[4]));

                    nrs.DataReceived += nrs_DataReceived;
                    // The result of Open is logged but not checked, so the poll starts even if the
                    // port failed to open.
                    bool ss = nrs.Open();
                    lst.Add("条码扫描RS232端口开启结果:" + ss.ToString().ToUpper());
                    Common.Log.GetIns().WriteReadmeLog(lst, Common.Log.LogType.DB);
                }

                // Looked up once and captured by the worker. Its IO_Address and Length choose the
                // range of points read each second.
                Device dc = gg.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();

                //每1s监控桶是否打开
                BackgroundWorker bw = new BackgroundWorker();
                // Runs on a thread-pool thread, and each ReadSeriesData reply is handled by
                // fpBarcodeRead_ReadSeriesDataComplete. An exception thrown here is not caught by
                // the surrounding catch; it ends the worker and is passed to RunWorkerCompleted.
                bw.DoWork += (send, args) =>
                {
                    while (ReadBucketState)
                    {
                        fpBarcodeRead.ReadSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.STL, dc.IO_Address, dc.Length);
                        // The pause sets the poll rate. The bucket state QueryBarcode sees can be
                        // up to about a second old, and Unloaded takes effect only after the
                        // current sleep.
                        Thread.Sleep(1000);
                    }
                };
                bw.RunWorkerCompleted += (send, args) =>
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DB);
            }
        }

        /// <summary>
        /// 接受条码100ms约扫描2个
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        private void nrs_DataReceived(object sender, string data)
        {

            // Each line is logged raw, then validated. QueryBarcode rethrows its failures, and
            // this catch shows and logs them so they do not propagate back into nrs.
            try
            {
                List<string> lst = new List<string>();
                lst.Add(data);
                Common.Log.GetIns().WriteReadmeLog(lst, Common.Log.LogType.DB);
                QueryBarcode(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DB);
            }

        }

        /// <summary>
        /// 读取桶状态,每次只能打开一个桶
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void fpBarcodeRead_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                List<string> lst = new List<string>();
                // Reset before the loop, so the count reflects only this reply. A parse failure
                // below leaves it at 0 while OpenedBucketNo keeps its old value.
                OpenedBucketQty = 0;
                Device dc = gg.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();
                //开始桶位地址的最后两位
                int firstBucketNoAddress = int.Parse(dc.IO_Address.Substring(3, 2)) - 1;

                foreach (string bucketAddresss in pointValue.Keys)
                {
                    // Uses the same two characters of each key; in that example a key whose
                    // characters 3–4 are "15" gives bucket 4.
                    int bno = int.Parse(bucketAddresss.Substring(3, 2)) - firstBucketNoAddress;
                    // Buckets 1 to 20 have lock flags, and any other number sets no flag but can
                    // still be counted as open below. RealTimeValue and RealTimeValueMS both
                    // receive true when the point reads "0".
                    switch (bno)
                    {
                        case 1:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO1 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO1 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 2:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO2 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO2 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 3:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO3 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO3 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 4:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO4 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO4 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 5:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO5 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO5 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 6:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO6 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO6 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 7:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO7 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO7 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 8:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO8 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO8 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 9:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO9 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO9 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 10:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO10 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO10 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 11:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO11 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO11 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 12:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO12 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO12 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 13:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO13 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO13 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 14:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO14 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO14 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 15:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO15 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO15 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 16:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO16 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO16 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 17:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO17 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO17 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 18:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO18 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO18 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 19:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO19 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO19 = (pointValue[bucketAddresss] == "0");
                            break;
                        case 20:
                            RealTimeValue.RealTimeWeighing.BucketLocking_NO20 = (pointValue[bucketAddresss] == "0");
                            RealTimeValueMS.RealTimeWeighing.BucketLocking_NO20 = (pointValue[bucketAddresss] == "0");
                            break;
                    }

                    // Only "1" counts as open, and any value other than "0" or "1" leaves a bucket
                    // neither locked nor counted. With two points at "1", the count becomes 2 and
                    // the number is the later key's bucket.
                    if (pointValue[bucketAddresss] == "1")
                    {
                        OpenedBucketQty++;
                        OpenedBucketNo = bno;
                    }
                }

                // Clears the number when nothing is open, so an old bucket number cannot match a
                // barcode.
                if (OpenedBucketQty == 0) OpenedBucketNo = 0;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DB);
            }
        }

        /// <summary>
        /// Takes the whole string as the barcode and writes whatever code IsValidBarcode returns,
        /// then binds the barcode, raises AfterFeedinTanks and shows the confirmation. Unlike
        /// QueryBarcode, the binding depends neither on that code nor on OpenedBucketNo.
        /// </summary>
        public void QueryBarcodeYSZ(string data)
        {
            AlarmModel alarmModel = new AlarmModel();
            alarmModel.AlarmNote = data;
            alarmModel.AlarmGroup = "E3";
            try
            {
                B_MainForm bMainMrm = new B_MainForm();
                int i = bMainMrm.IsValidBarcode(data);
                WriteScanData(i);
                MaterialBarcodeModel materialBarcode = new MaterialBarcodeModel()
                {
                    Barcode = data,
                    op1 = Mtd.UserName,
                };
                bMainMrm.AddBarcodeToBucket(materialBarcode);
                AfterFeedinTanks?.Invoke();
                // Dispatcher.Invoke is synchronous, so this thread waits until the operator closes
                // the modal dialog.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    WMsgBox sl = new WMsgBox(Application.Current.FindResource("A0047").ToString(), data);
                    sl.ShowDialog();
                }));
                if (!string.IsNullOrEmpty(alarmModel.AlarmCode))
                    bMainMrm.AddAlarmLog(alarmModel);
            }
            catch
            {
                throw;
            }
        }

        public void QueryBarcode(string data)
        {
            try
            {
                string barcode = string.Empty;
                // Only the first non-empty comma-separated field is used, so "ABC123,xx" gives
                // "ABC123". An input made only of commas leaves the barcode empty, and that empty
                // string is still validated.
                string[] arr = data.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Count() > 0)
                {
                    barcode = arr[0];
                }

                AlarmModel alarmModel = new AlarmModel();
                alarmModel.AlarmNote = barcode;
                alarmModel.AlarmGroup = "E3";

                B_MainForm bMainMrm = new B_MainForm();
                // Results 91 to 94 are handled as errors. Any other value is treated as a bucket
                // number and compared with the latest polled open bucket.
                int i = bMainMrm.IsValidBarcode(barcode);
                switch (i)
                {
                    // Each error branch writes the code first, then blocks on a modal alarm
                    // through the synchronous Dispatcher.Invoke. It then records the code and its
                    // resource key for the alarm log below.
                    case 91:
                        WriteScanData(i);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox sl = new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true);
                            sl.ShowDialog();
                        }));
                        alarmModel.AlarmCode = "91";
                        alarmModel.AlarmMsg = "A0011";
                        break;
                    case 92:
                        WriteScanData(i);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox sl = new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true);
                            sl.ShowDialog();
                        }));
                        alarmModel.AlarmCode = "92";
                        alarmModel.AlarmMsg = "A0012";
                        break;
                    case 93:
                        WriteScanData(i);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox sl = new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true);
                            sl.ShowDialog();
                        }));
                        alarmModel.AlarmCode = "93";
                        alarmModel.AlarmMsg = "A0013";
                        break;
                    case 94:
                        WriteScanData(i);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox sl = new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true);
                            sl.ShowDialog();
                        }));
                        alarmModel.AlarmCode = "94";
                        alarmModel.AlarmMsg = "A0014";
                        break;
                    default:
                        // With several buckets open, 96 is written and shown, but no AlarmCode is
                        // set, so no alarm log is added.
                        if (OpenedBucketQty > 1)
                        {
                            WriteScanData(96);
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                WMsgBox sl = new WMsgBox("ALARM", "96:" + Application.Current.FindResource("A0016").ToString(), true);
                                sl.ShowDialog();
                            }));
                        }
                        else if (OpenedBucketQty == 1)
                        {
                            // With exactly one bucket open, a result other than its number answers
                            // 95 and is logged. A match writes the number, binds the barcode to
                            // that bucket and raises AfterFeedinTanks before the confirmation
                            // dialog.
                            if (i != OpenedBucketNo)
                            {
                                WriteScanData(95);
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    WMsgBox sl = new WMsgBox("ALARM", "95: " + Application.Current.FindResource("A0015").ToString(), true);
                                    sl.ShowDialog();
                                }));
                                alarmModel.AlarmCode = "95";
                                alarmModel.AlarmMsg = "A0015";
                            }
                            else
                            {
                                WriteScanData(i);
                                //绑定现场桶和烟丝条码
                                MaterialBarcodeModel materialBarcode = new MaterialBarcodeModel()
                                {
                                    Barcode = barcode,
                                    op1 = Mtd.UserName,
                                };
                                bMainMrm.AddBarcodeToBucket(materialBarcode);
                                AfterFeedinTanks?.Invoke();
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    WMsgBox sl = new WMsgBox(Application.Current.FindResource("A0047").ToString(), barcode);
                                    sl.ShowDialog();
                                }));
                            }
                        }
                        else
                        {
                            // With no bucket open, the result is written but nothing is bound or
                            // shown.
                            WriteScanData(i);
                        }
                        break;
                }
                // Only the branches that set AlarmCode (91 to 95) reach the alarm log.
                if (!string.IsNullOrEmpty(alarmModel.AlarmCode))
                    bMainMrm.AddAlarmLog(alarmModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes two points in one WDD command: BarcodeScanComplete set to "1", and BucketOpenNo
        /// set to i as formatted by Convert10To16 at width 4. Exceptions are logged and rethrown to
        /// QueryBarcode.
        /// </summary>
        private void WriteScanData(int i)
        {
            try
            {
                Device d1 = gg.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                Device d2 = gg.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                string[,] sss ={ {d1.IO_Address,"1"},
                                 {d2.IO_Address,new Common.Function().Convert10To16(i,4)} };

                // Incremented before sending, so a reset wait already running for an earlier write
                // fails its sequence check and skips its reset.
                Interlocked.Increment(ref ScanSeq);
                fpBarcodeWrite1.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WDD, sss);
                // Also stops any reset wait in progress on its next check.
                WaitingScan = false;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DB);
                throw;
            }
        }


        /// <summary>
        /// 接受条码之后，微秤写入数据
        /// 等PLC写入标志写0后，写上扫描确认位
        /// 等条码扫描位写0后第一次采集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        void fpBarcodeWrite1_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // The reset is armed only when the first value reported by the write completion is
                // "0"; other replies are ignored.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    WaitingScan = true;
                    int seq = ScanSeq;
                    // The task is started and then waited on, so the thread raising this event
                    // blocks for up to eight seconds (8 checks × 1000 ms). It returns early when
                    // WaitingScan is cleared or ScanSeq moves on.
                    using (Task tk = new Task(() =>
                    {
                        int num = 0;

                        while (num < 8 && WaitingScan && seq == ScanSeq)
                        {
                            Thread.Sleep(1000);
                            num++;
                        }

                    }))
                    {
                        tk.Start();
                        tk.Wait();
                    }

                    // Reached only when no newer write happened during the wait. Both points are
                    // set back, with BucketOpenNo as a converted 0, through fpBarcodeWrite2, which
                    // has no handler, so this method is not re-entered.
                    if (WaitingScan && seq == ScanSeq)
                    {
                        Device d1 = gg.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                        Device d2 = gg.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                        string[,] sss ={ {d1.IO_Address,"0"},
                                         {d2.IO_Address,new Common.Function().Convert10To16(0,4)} };
                        fpBarcodeWrite2.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.WDD, sss);
                    }
                }


            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DB);
            }
        }
        /// <summary>
        /// Stops the polling loop and closes the serial port so that a later load can open it again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The poll loop checks this after its current sleep, so the worker ends within about a
            // second.
            ReadBucketState = false;
            if (nrs != null)
            {
                // Detached before Close so data arriving during the close no longer reaches
                // QueryBarcode.
                nrs.DataReceived -= nrs_DataReceived;
                nrs.Close();
                nrs = null;
            }
        }
    }
}
