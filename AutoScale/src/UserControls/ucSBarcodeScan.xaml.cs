/*
 * Links a serial barcode scanner to a PLC that handles a set of buckets. On load, the control
 * opens the serial port from a comma-separated setting and starts a background loop that reads the
 * buckets' open state once per second. The read callback updates the lock indicators and records
 * how many buckets are open and which one. Each scanned string is checked, and the result (a
 * bucket number or an error code) is written to PLC points together with a scan-complete flag. A
 * matching scan with exactly one open bucket also stores the barcode and notifies listeners. After
 * a write, the control waits up to eight seconds and then clears the flag and number unless
 * another scan arrived, which ScanSeq and WaitingScan track.
 */
using AutoScale.BLL;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model;
using Common;
using DeviceService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucSBarcodeScan.xaml 的交互逻辑
    /// </summary>
    public partial class ucSBarcodeScan : UserControl
    {
        /// <summary>
        /// The "BucketsAndBarcode" group; every PLC address used here is looked up in it by device
        /// title, so Loaded must set it before scan runs.
        /// </summary>
        Group gg;
        /// <summary>
        /// Reads complete into the bucket-state handler, writes through fpBarcodeWrite1 complete
        /// into the reset wait, and fpBarcodeWrite2 has no completion handler.
        /// </summary>
        FatekProtocol fpBarcodeRead;
        FatekProtocol fpBarcodeWrite1;
        FatekProtocol fpBarcodeWrite2;
        NetRs232 nrs;
        /// <summary>
        /// Cleared by each PLC write and set again when a completed write starts the reset wait;
        /// the wait stops early once it turns false.
        /// </summary>
        bool WaitingScan = true;
        /// <summary>
        /// The reset wait remembers this value and only clears the PLC points if no later scan has
        /// changed it.
        /// </summary>
        int ScanSeq = 0; //每次写入扫码结果时递增
        /// <summary>
        /// Bucket number of the last open point in the latest read, starting at 1, or 0 when none
        /// is open.
        /// </summary>
        int OpenedBucketNo = 0;
        /// <summary>
        /// Count of points reading "1" in the latest poll; QueryBarcode stores a barcode only when
        /// this is exactly 1.
        /// </summary>
        int OpenedBucketQty = 0;
        /// <summary>
        /// Keeps the polling loop in scan running; Loaded sets it and Unloaded clears it.
        /// </summary>
        bool ReadBucketState = false;

        /// <summary>
        /// Resolved once at construction; supplies IP, port and station number for every PLC call,
        /// and holds the groups with the addresses.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SMicroScale01").FirstOrDefault();
        public ucSBarcodeScan()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set before scan starts the polling worker, whose loop would otherwise end at once,
            // for example after an earlier unload.
            ReadBucketState = true;
            gg = ds.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
            fpBarcodeRead = new FatekProtocol();
            fpBarcodeRead.ReadSeriesDataComplete += fpBarcodeRead_ReadSeriesDataComplete;
            fpBarcodeWrite1 = new FatekProtocol();
            fpBarcodeWrite1.WriteMixedDataComplete += fpBarcodeWrite1_WriteMixedDataComplete;
            fpBarcodeWrite2 = new FatekProtocol();
            scan();
        }
        void scan()
        {
            try
            {
                List<string> listLog = new List<string>();
                // Fields are port name, baud rate, parity, data bits and stop bits; e.g.
                // "COM3,9600,0,8,1" gives COM3 at 9600 baud, Parity.None, 8 data bits,
                // StopBits.One.
                string[] sp = SysteSetting.ScanBarcodeCOM.Split(',');
                // With fewer than five fields neither the port nor the bucket polling starts, so
                // no scans arrive.
                if (sp.Count() < 5) return;
                //rs232设置
                nrs = new NetRs232(portName: sp[0],
                                    baudRate: int.Parse(sp[1]),
                                    parity: (Parity)int.Parse(sp[2]),
                                    dataBits: int.Parse(sp[3]),
                                    stopBits: (StopBits)int.Parse(sp[4]));
                //接收到数据进行处理
                nrs.DataReceived += nrs_DataReceived;
                // The result is only logged; a false return still lets the polling loop start.
                bool aa = nrs.Open();
                listLog.Add("条码扫描RS232端口开启结果:" + aa.ToString().ToUpper());

                Log.GetIns().WriteReadmeLog(listLog, Log.LogType.ScanBarcode);


                //读柜子状态
                Device mm = gg.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();

                // The worker reads the IsBucketOpen points for their configured length; each reply
                // arrives in fpBarcodeRead_ReadSeriesDataComplete.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += (send, args) =>
                {
                    while (ReadBucketState)
                    {
                        fpBarcodeRead.ReadSeriesData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ReadSeriesPointCommand, mm.IO_Address, mm.Length);
                        // Reads are spaced one second apart, so a scan is checked against the
                        // state from the latest completed read.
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
                //异常记录
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScanBarcode);
            }
        }
        private void nrs_DataReceived(object sender, string data)
        {
            try
            {
                // QueryBarcode rethrows its errors, so they end here as a message box and a log
                // entry.
                QueryBarcode(data);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
                //异常记录
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScanBarcode);
            }
        }

        void fpBarcodeRead_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                List<string> listLog = new List<string>();
                // Reset before counting, since each reply describes the whole bucket range anew.
                OpenedBucketQty = 0;
                Device mm = gg.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();
                // Characters 3-4 of the address are taken as the point number; the extra minus one
                // maps the first point to bucket 1. E.g. base digits 05 give startNo 4, so key
                // digits 07 become bucket 3.
                int startNo = int.Parse(mm.IO_Address.Substring(3, 2)) - 1;
                foreach (var item in pointValue.Keys)
                {
                    int i = int.Parse(item.Substring(3, 2)) - startNo;
                    switch (i)
                    {
                        case 1:
                            // A "0" point lights that bucket's lock indicator; only buckets 1 to
                            // 10 have indicators, but every point counts toward the open total
                            // below.
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO1 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 2:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO2 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 3:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO3 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 4:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO4 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 5:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO5 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 6:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO6 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 7:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO7 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 8:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO8 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 9:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO9 = pointValue[item] == "0";//指示灯用的
                            break;
                        case 10:
                            SRealTimeValue.RealTimeWeighing.BucketLocking_NO10 = pointValue[item] == "0";//指示灯用的
                            break;
                    }
                    // With several open points, OpenedBucketNo ends on the last one in key order;
                    // QueryBarcode rejects such scans with 96 anyway.
                    if (pointValue[item] == "1")
                    {
                        OpenedBucketQty++;
                        OpenedBucketNo = i;
                    }
                }
                if (OpenedBucketQty == 0) OpenedBucketNo = 0;
            }
            catch (Exception ex)
            {
                //异常记录
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScanBarcode);
            }
        }


        /// <summary>
        /// Raised after a barcode has been stored for a bucket; handlers run synchronously on the
        /// thread that handled the scan.
        /// </summary>
        public delegate void FeedinTanks();
        public event FeedinTanks AfterFeedinTanks;

        /// <summary>
        /// Variant without the open-bucket checks: writes whatever IsValidBarcode returns to the
        /// PLC, then stores the barcode and shows the confirmation.
        /// </summary>
        public void QueryBarcodeYSZ(string data)
        {
            AlarmModel am = new AlarmModel();
            am.AlarmNote = data;
            am.AlarmGroup = "E3";

            try
            {
                B_MainForm bll = new B_MainForm();
                int bucketNo = bll.IsValidBarcode(data);
                WriteScanData(bucketNo);
                MaterialBarcodeModel barcodeModel = new MaterialBarcodeModel();
                barcodeModel.Barcode = data;//设定物料对应条码
                barcodeModel.op1 = UserAuthority.Common.Mtd.UserName;
                bll.AddBarcodeToBucket(barcodeModel);

                //刷新显示
                if (AfterFeedinTanks != null)
                    AfterFeedinTanks();

                // Dispatcher.Invoke runs the dialog on the UI thread and waits, so this method
                // does not return until the dialog is closed.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    new WMsgBox(Application.Current.FindResource("A0047").ToString(), data).ShowDialog();
                }));


                if (!String.IsNullOrEmpty(am.AlarmCode)) bll.AddAlarmLog(am);
            }
            catch
            {
                throw;
            }
        }

        public void QueryBarcode(string data)
        {
            AlarmModel am = new AlarmModel();
            am.AlarmNote = data;
            am.AlarmGroup = "E3";
            try
            {
                B_MainForm bll = new B_MainForm();
                // Returns either a bucket number or one of the codes 91 to 94; each code is
                // written to the PLC, shown as an alarm and logged with its A00xx message key.
                int bucketNo = bll.IsValidBarcode(data);
                switch (bucketNo)
                {
                    case 91:
                        WriteScanData(bucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true).ShowDialog();

                        }));
                        am.AlarmCode = "91";
                        am.AlarmMsg = "A0011";
                        break;
                    case 92:
                        WriteScanData(bucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "92";
                        am.AlarmMsg = "A0012";
                        break;
                    case 93:
                        WriteScanData(bucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "93";
                        am.AlarmMsg = "A0013";
                        break;
                    case 94:
                        WriteScanData(bucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "94";
                        am.AlarmMsg = "A0014";
                        break;
                    default:
                        // Bucket numbers are checked against the last poll: more than one open
                        // bucket gives 96, one open bucket that differs gives 95, and no open
                        // bucket only passes the number to the PLC.
                        if (OpenedBucketQty > 1)
                        {
                            // Unlike the other codes, 96 sets no AlarmCode, so it is shown but not
                            // added to the alarm log.
                            WriteScanData(96);
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                new WMsgBox("ALARM", "96:" + Application.Current.FindResource("A0016").ToString(), true).ShowDialog();
                            }));
                        }
                        else if (OpenedBucketQty == 1)
                        {
                            if (bucketNo != OpenedBucketNo)
                            {
                                WriteScanData(95);
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new WMsgBox("ALARM", "95: " + Application.Current.FindResource("A0015").ToString(), true).ShowDialog();
                                }));
                                am.AlarmCode = "95";
                                am.AlarmMsg = "A0015";

                            }
                            else
                            {
                                // Only path that stores the barcode: exactly one bucket is open
                                // and it matches, e.g. bucket 3 open and IsValidBarcode returns 3.
                                WriteScanData(bucketNo);
                                MaterialBarcodeModel barcodeModel = new MaterialBarcodeModel();
                                barcodeModel.Barcode = data;//设定物料对应条码
                                barcodeModel.op1 = UserAuthority.Common.Mtd.UserName;
                                bll.AddBarcodeToBucket(barcodeModel);

                                //刷新显示
                                if (AfterFeedinTanks != null)
                                    AfterFeedinTanks();

                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new WMsgBox(Application.Current.FindResource("A0047").ToString(), data).ShowDialog();
                                }));
                            }
                        }
                        else
                        {
                            WriteScanData(bucketNo);
                        }
                        break;
                }
                // Runs after the PLC write and the dialog, and only for codes that set AlarmCode.
                if (!String.IsNullOrEmpty(am.AlarmCode)) bll.AddAlarmLog(am);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the code and the scan-complete flag in one mixed write so the PLC receives both
        /// together.
        /// </summary>
        void WriteScanData(int i)
        {
            //写开仓仓柜号，16进制
            try
            {
                //读完成信号
                Device mm = gg.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                //读开仓柜号
                Device nn = gg.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                // BarcodeScanComplete gets "1" and BucketOpenNo gets i converted by Convert10To16
                // with width 4.
                string[,] c = { { mm.IO_Address, "1" }, { nn.IO_Address, new Function().Convert10To16(i, 4) } };
                // Bumped before the write so a reset wait started by an earlier scan sees a new
                // sequence and does not clear this result.
                Interlocked.Increment(ref ScanSeq);
                fpBarcodeWrite1.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.WriteMixedPointCommand, c);
                // Also ends any running reset wait at its next one-second check.
                WaitingScan = false;
            }
            catch (Exception ex)
            {
                //异常记录
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScanBarcode);
                // Rethrown so QueryBarcode stops before storing a barcode or logging an alarm when
                // the write fails.
                throw;
            }
        }
        void fpBarcodeWrite1_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Only a reply whose first value is "0" starts the reset wait.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    WaitingScan = true;
                    // Snapshot of the sequence; a scan during the wait changes ScanSeq and cancels
                    // this reset.
                    int seq = ScanSeq;
                    // Waits up to eight one-second steps and blocks this handler meanwhile. E.g.
                    // seq is 5 at the start and a new scan at about 3 s raises ScanSeq to 6, so
                    // the loop stops and no reset is sent.
                    using (Task t = new Task(() =>
                    {
                        int i = 0;
                        while (i < 8 && WaitingScan && seq == ScanSeq)
                        {
                            Thread.Sleep(1000);
                            i++;
                        }
                    })){
                        t.Start();
                        t.Wait();
                    }
                    // Rechecked after the wait, so a reset follows only eight seconds without a
                    // new scan.
                    if (WaitingScan && seq == ScanSeq)
                    {
                        Device mm = gg.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                        Device nn = gg.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                        string[,] c = { { mm.IO_Address, "0" }, { nn.IO_Address, new Function().Convert10To16(0, 4) } };
                        // Uses fpBarcodeWrite2, which has no completion handler, so the reset
                        // write does not start another wait.
                        fpBarcodeWrite2.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.WriteMixedPointCommand, c);
                    }
                }
            }
            catch (Exception ex)
            {
                //异常记录
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScanBarcode);
            }
        }

        /// <summary>
        /// Stops the polling loop after its current one-second sleep and closes the serial port so
        /// that a later load can open it again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ReadBucketState = false;
            if (nrs != null)
            {
                nrs.DataReceived -= nrs_DataReceived;
                nrs.Close();
                nrs = null;
            }
        }
    }
}
