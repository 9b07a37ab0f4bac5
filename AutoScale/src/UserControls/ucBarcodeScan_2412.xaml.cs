/*
 * Connects a serial barcode scanner to a Fatek PLC for bucket feeding. On load, the control opens
 * the RS232 port configured in SysteSetting.ScanBarcodeCOM and starts a background loop that reads
 * the bucket-open contacts once a second. Each reply updates the locking flags in
 * RealTimeValue_2412 and RealTimeValue_2412MS and the count and number of open buckets. A scanned
 * barcode is checked by B_MainForm.IsValidBarcode and, against that open-bucket state, becomes a
 * code written to the PLC and a dialog; on a match the barcode is also stored and AfterFeedinTanks
 * is raised. An acknowledged write is reset after about eight seconds unless a newer scan arrives
 * first.
 */
using AutoScale.BLL;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model;
using Common;
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using LogType = Common.Log.LogType;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucBarcodeScan_2412.xaml 的互動邏輯
    /// </summary>
    public partial class ucBarcodeScan_2412 : UserControl
    {
        /// <summary>
        /// 投料委託
        /// </summary>
        public delegate void FeedinTanks();
        /// <summary>
        /// 投料事件
        /// </summary>
        public event FeedinTanks AfterFeedinTanks;

        /// <summary>
        /// gg is the "BucketsAndBarcode" group whose BarcodeScanComplete and BucketOpenNo devices
        /// receive scan results, and grpIsBucketOpen supplies the contact addresses polled for open
        /// buckets. Both are looked up on each load, and they stay null before that or if the group
        /// name is missing.
        /// </summary>
        Group gg, grpIsBucketOpen;

        /// <summary>
        /// Resolved once, when the control is constructed, from the device list already loaded by
        /// LoadDeviceXml. It is null if no service is named "MMicroScale2412", and every later
        /// group lookup and PLC call uses its IP, Port and StationNo.
        /// </summary>
        private AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale2412").FirstOrDefault();
        /// <summary>
        /// Three separate protocol objects, so each carries only its own completion handler. Read
        /// replies go to fpBarcodeRead_ReadMixedDataComplete and scan-result writes go to
        /// fpBarcodeWrite1_WriteMixedDataComplete. fpBarcodeWrite2 is used for the reset write and
        /// has no handler, so the reset does not start another wait cycle.
        /// </summary>
        FatekProtocol fpBarcodeRead, fpBarcodeWrite1, fpBarcodeWrite2;
        NetRs232 nrs;
        /// <summary>
        /// WriteScanData sets this false, and an acknowledgement of "0" sets it true. The reset
        /// wait in fpBarcodeWrite1_WriteMixedDataComplete ends early as soon as it turns false
        /// again.
        /// </summary>
        bool WaitingScan = true; //接收來自RS232條碼且向PLC請求開桶編號回覆
        /// <summary>
        /// The reset wait compares this against a captured copy to tell whether a newer scan result
        /// was written while it was waiting. It is incremented atomically because the wait reads it
        /// from inside a Task.
        /// </summary>
        int ScanSeq = 0; //每次寫入掃碼回傳時遞增
        bool nrsOpened = false; //RS232端口已開啟
        /// <summary>
        /// Only the poll reply handler writes this and OpenedBucketQty, and QueryBarcode reads
        /// them, so a scan is always judged against the most recent completed poll reply.
        /// </summary>
        int OpenedBucketNo = 0; //當前開啟桶號
        int OpenedBucketQty = 0; //當前開啟桶數量
        bool ReadBucketState = false; //繼續讀取開啟桶狀態

        public ucBarcodeScan_2412()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Requires ds to be non-null, because ds.listGroups is read without a check.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set before scan() starts the worker, which exits as soon as it sees this false.
            // Loading again after an unload creates new protocol objects and a new worker each
            // time, and reuses the port once it has opened.
            ReadBucketState = true; //繼續讀取開啟桶狀態
            // FirstOrDefault leaves gg null if the group is absent. That only shows up later, when
            // WriteScanData dereferences gg.
            gg = ds.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
            // If this group is missing, scan() throws after the port is opened and its handler
            // attached, so the poll loop never starts; the exception is logged there.
            grpIsBucketOpen = ds.listGroups.Where(d => d.Name == "BucketsAndBarcodeIsBucketOpen").FirstOrDefault();
            fpBarcodeRead = new DeviceService.FatekProtocol();
            // The handler is attached before scan() starts polling, so no read reply can arrive
            // without a subscriber.
            fpBarcodeRead.ReadMixedDataComplete += new PLCRespondHandler(fpBarcodeRead_ReadMixedDataComplete);
            fpBarcodeWrite1 = new DeviceService.FatekProtocol();
            fpBarcodeWrite1.WriteMixedDataComplete += new PLCRespondHandler(fpBarcodeWrite1_WriteMixedDataComplete);
            fpBarcodeWrite2 = new DeviceService.FatekProtocol();
            // Must come last, because the worker it starts uses fpBarcodeRead and grpIsBucketOpen,
            // which are set above.
            scan();
        }
        /// <summary>
        /// // 啟動RS232
        /// </summary>
        void scan()
        {
            try
            {
                List<string> listLog = new List<string>();
                // The setting is comma separated, in the order passed to NetRs232 below: port
                // name, baud rate, parity as an integer, data bits, and stop bits as an integer.
                // For example, "COM3,9600,0,8,1" gives Parity.None and StopBits.One.
                string[] strScanConfig = SysteSetting.ScanBarcodeCOM.Split(',');
                // With fewer than five fields, the method returns before the port, the handler or
                // the poll loop are set up, so the control then neither reads scans nor polls
                // buckets. Extra fields are ignored.
                if (strScanConfig.Count() < 5) return;

                // A port that opened on an earlier load is kept. A failed open leaves nrsOpened
                // false, so the next load builds a new NetRs232 and tries again.
                if (!nrsOpened)
                {
                    // int.Parse throws on a non-numeric field. The catch below logs it, and
                    // nothing after this point runs.
                    nrs = new NetRs232(strScanConfig[0], int.Parse(strScanConfig[1]), (Parity)int.Parse(strScanConfig[2]), int.Parse(strScanConfig[3]), (StopBits)int.Parse(strScanConfig[4]));
                    bool res = nrs.Open();
                    nrsOpened = res;
                    listLog.Add("条码扫描RS232端口开启结果:" + res.ToString().ToUpper());
                    // The open result is written to the SCAN log whether or not the port opened.
                    Log.GetIns().WriteReadmeLog(listLog, LogType.SCAN);
                }
                // The handler is attached even when Open returned false.
                nrs.DataReceived += new StringDataReceivedHandler(nrs_DataReceived);
                #region 啟動讀取開啟桶狀態
                // Addresses are copied in the group's device order. The reply handler acts only on
                // the keys M1111 to M1130 and M1146 to M1149, so any other address is read but
                // ignored.
                string[] _strIOAddressIsBucketOpen = new string[grpIsBucketOpen.listDevices.Count];
                var n = 0;
                foreach (var iClear in grpIsBucketOpen.listDevices)
                {
                    _strIOAddressIsBucketOpen[n] = iClear.IO_Address;
                    n++;
                }
                // The worker captures the address array built above, so changes to the group after
                // this call are not seen by it.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += (object send, DoWorkEventArgs args) =>
                {
                    // ReadBucketState is checked once per pass, so after Unloaded clears it the
                    // loop ends within one request and one sleep.
                    while (ReadBucketState)
                    {
                        // Each pass sends a READ_MULTIPLE_CONTACT request. The values arrive
                        // through the ReadMixedDataComplete event, not as a return value.
                        fpBarcodeRead.ReadMixedData(this.ds.IP, int.Parse(this.ds.Port), this.ds.StationNo, CommandCode.READ_MULTIPLE_CONTACT, _strIOAddressIsBucketOpen);
                        // The poll interval is one second plus however long the request call
                        // takes.
                        Thread.Sleep(1000);
                    }
                };
                worker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                {
                    // Runs once DoWork returns, that is, after ReadBucketState turns false or the
                    // loop throws.
                    worker.Dispose();
                };
                worker.RunWorkerAsync();
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are only logged. The control stays loaded with whatever was set up before
                // the failure.
                Log.GetIns().WriteErrorLog(ex, LogType.SCAN);
            }
        }
        /// <summary>
        /// // RS232收到條碼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        private void nrs_DataReceived(object sender, string data)
        {
            try
            {
                List<string> listLog = new List<string>();
                listLog.Add(data);
                // The raw string is logged before parsing, so every received scan appears in the
                // SCAN log even if validation then fails.
                Log.GetIns().WriteReadmeLog(listLog, LogType.SCAN);
                // QueryBarcode rethrows its exceptions, including those from WriteScanData, so
                // they end up in the message box and error log below.
                QueryBarcode(data);
            }
            catch (Exception ex)
            {
                // MessageBox.Show blocks the thread that raised DataReceived, and the error is
                // logged only after the box is closed.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, LogType.SCAN);
            }
        }
        /// <summary>
        /// 讀取開啟桶回傳
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void fpBarcodeRead_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                List<string> listLog = new List<string>();
                // Reset for each reply so the count reflects only this poll. OpenedBucketNo is not
                // reset here; it keeps its old value until an open bucket overwrites it or the
                // check after the loop clears it.
                OpenedBucketQty = 0;
                // Keys that no case matches are ignored. Buckets whose key is missing from the
                // reply keep their previous locking flags.
                foreach (var item in pointValue)
                {
                    // Every case handles one bucket the same way. A value of "1" marks the bucket
                    // open: it clears the locking flag in both RealTimeValue_2412 and
                    // RealTimeValue_2412MS, counts the bucket and makes it OpenedBucketNo. Any
                    // other value, including "0", sets both flags back to locked.
                    switch (item.Key)
                    {
                        // M1111 to M1130 map in order to buckets 1 to 20.
                        case "M1111":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO1 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO1 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 1;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO1 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO1 = true;
                            }
                            break;
                        case "M1112":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO2 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO2 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 2;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO2 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO2 = true;
                            }
                            break;
                        case "M1113":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO3 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO3 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 3;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO3 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO3 = true;
                            }
                            break;
                        case "M1114":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO4 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO4 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 4;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO4 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO4 = true;
                            }
                            break;
                        case "M1115":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO5 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO5 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 5;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO5 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO5 = true;
                            }
                            break;

                        case "M1116":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO6 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO6 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 6;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO6 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO6 = true;
                            }
                            break;
                        case "M1117":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO7 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO7 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 7;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO7 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO7 = true;
                            }
                            break;
                        case "M1118":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO8 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO8 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 8;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO8 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO8 = true;
                            }
                            break;
                        case "M1119":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO9 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO9 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 9;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO9 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO9 = true;
                            }
                            break;
                        case "M1120":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO10 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO10 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 10;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO10 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO10 = true;
                            }
                            break;
                        case "M1121":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO11 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO11 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 11;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO11 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO11 = true;
                            }
                            break;
                        case "M1122":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO12 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO12 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 12;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO12 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO12 = true;
                            }
                            break;
                        case "M1123":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO13 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO13 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 13;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO13 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO13 = true;
                            }
                            break;
                        case "M1124":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO14 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO14 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 14;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO14 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO14 = true;
                            }
                            break;
                        case "M1125":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO15 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO15 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 15;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO15 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO15 = true;
                            }
                            break;
                        case "M1126":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO16 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO16 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 16;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO16 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO16 = true;
                            }
                            break;
                        case "M1127":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO17 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO17 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 17;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO17 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO17 = true;
                            }
                            break;
                        case "M1128":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO18 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO18 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 18;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO18 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO18 = true;
                            }
                            break;
                        case "M1129":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO19 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO19 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 19;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO19 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO19 = true;
                            }
                            break;
                        case "M1130":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO20 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO20 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 20;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO20 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO20 = true;
                            }
                            break;
                        // Buckets 21 to 24 continue at M1146 to M1149, not at M1131.
                        case "M1146":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO21 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO21 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 21;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO21 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO21 = true;
                            }
                            break;
                        case "M1147":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO22 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO22 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 22;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO22 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO22 = true;
                            }
                            break;
                        case "M1148":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO23 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO23 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 23;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO23 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO23 = true;
                            }
                            break;
                        case "M1149":
                            if (item.Value == "1")
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO24 = false;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO24 = false;
                                OpenedBucketQty++;
                                OpenedBucketNo = 24;
                            }
                            else
                            {
                                RealTimeValue_2412.RealTimeWeighing.BucketLocking_NO24 = true;
                                RealTimeValue_2412MS.RealTimeWeighing.BucketLocking_NO24 = true;
                            }
                            break;

                    }
                }
                // With exactly one open bucket, OpenedBucketNo is that bucket; with several, it
                // holds the last open key met while enumerating the reply. Example: M1113 "1" and
                // M1115 "1", all others "0", gives a count of 2 and, in that order, number 5. With
                // no key at "1", both end at 0.
                if (OpenedBucketQty == 0) OpenedBucketNo = 0;
            }
            catch (Exception ex)
            {
                // A failure partway through a reply is only logged, leaving the flags and count
                // partly updated until the next poll.
                Log.GetIns().WriteErrorLog(ex, LogType.SCAN);
            }
        }
        /// <summary>
        /// 條碼掃描
        /// </summary>
        /// <param name="data">
        /// A,提單號碼,製程代碼,桶號
        /// B,批號
        /// 如果是單一桶號，無需填寫
        /// 不足桶數，需填1-24
        /// 有多個桶號時需填寫桶號
        /// </param>
        public void QueryBarcodeRALRIVEX(string data)
        {
            // Unlike QueryBarcode, this path assigns no AlarmCode and does not consult
            // OpenedBucketQty or OpenedBucketNo.
            var _alarmModel = new AlarmModel();
            _alarmModel.AlarmNote = data;
            _alarmModel.AlarmGroup = "E3";
            try
            {
                B_MainForm _bllMainForm = new B_MainForm();

                // The whole scanned string is validated, and whatever value comes back is written
                // to the PLC as the bucket number before anything is stored.
                int bucketNo = _bllMainForm.IsValidBarcode(data);

                WriteScanData(bucketNo);

                // 寫入物料條碼表
                MaterialBarcodeModel _materialBarcodeModel = new MaterialBarcodeModel();
                _materialBarcodeModel.Barcode = data;
                _materialBarcodeModel.op1 = UserAuthority.Common.Mtd.UserName;
                // The barcode is stored and AfterFeedinTanks raised for every scan that reaches
                // this point. The write above must succeed first, since WriteScanData rethrows on
                // failure.
                _bllMainForm.AddBarcodeToBucket(_materialBarcodeModel);
                if (AfterFeedinTanks != null)
                    AfterFeedinTanks();

                // Dispatcher.Invoke runs the dialog on the UI thread and blocks this thread until
                // the operator closes it.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    WMsgBox wmsgbox = new WMsgBox(Application.Current.FindResource("A0047").ToString(), data);
                    wmsgbox.ShowDialog();
                }));

                // 記錄異常
                if (!string.IsNullOrEmpty(_alarmModel.AlarmCode))
                    _bllMainForm.AddAlarmLog(_alarmModel);
            }

            catch
            {
                // Rethrows the exception unchanged, keeping its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// 條碼掃描
        /// </summary>
        /// <param name="data">
        ///  A,提單號碼,製程代碼,桶號
        /// B,批號,桶號
        /// 如果是單一桶號，無需填寫
        /// 不足桶數，需填1-24
        /// 有多個桶號時需填寫桶號
        /// </param>
        public void QueryBarcode(string data)
        {
            try
            {
                // Stays empty when data has no non-empty field, and the empty string is then
                // passed to IsValidBarcode.
                string barcode = string.Empty;
                // Empty fields are dropped, so "P1,,3" yields ["P1","3"] and barcode becomes "P1".
                // Only the first remaining field is validated and stored; the later fields are not
                // read here.
                string[] barcodeArray = data.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                //條碼組成：A,批號
                if (barcodeArray.Count() > 0)
                {
                    barcode = barcodeArray[0];
                }

                // The alarm model records the full raw string, not just the first field. Only the
                // branches for 91 to 95 fill AlarmCode, and only then is an alarm logged at the
                // end.
                var _alarmModel = new AlarmModel();
                _alarmModel.AlarmNote = data;
                _alarmModel.AlarmGroup = "E3";

                B_MainForm _bllMainForm = new B_MainForm();

                // The result is either one of the codes 91 to 94, each answered with its own
                // alarm, or is treated as the number of the bucket the barcode belongs to.
                int bucketNo = _bllMainForm.IsValidBarcode(barcode);

                // For codes 91 to 94, the code itself is written to the PLC before the dialog
                // opens, so the PLC gets the result before the operator acknowledges it. Each
                // dialog shows the resource string A0011 to A0014 that matches its code.
                switch (bucketNo)
                {
                    //91不合法
                    case 91:
                        WriteScanData(bucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox wmsgbox = new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true);
                            wmsgbox.ShowDialog();
                        }));
                        // The code and resource key are stored as strings for AddAlarmLog. Cases
                        // 92 to 94 repeat this pattern with their own values.
                        _alarmModel.AlarmCode = "91";
                        _alarmModel.AlarmMsg = "A0011";
                        break;
                    //92
                    case 92:
                        WriteScanData(bucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox wmsgbox = new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true);
                            wmsgbox.ShowDialog();
                        }));
                        _alarmModel.AlarmCode = "92";
                        _alarmModel.AlarmMsg = "A0012";
                        break;
                    //93
                    case 93:
                        WriteScanData(bucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox wmsgbox = new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true);
                            wmsgbox.ShowDialog();
                        }));
                        _alarmModel.AlarmCode = "93";
                        _alarmModel.AlarmMsg = "A0013";
                        break;
                    //94
                    case 94:
                        WriteScanData(bucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox wmsgbox = new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true);
                            wmsgbox.ShowDialog();
                        }));
                        _alarmModel.AlarmCode = "94";
                        _alarmModel.AlarmMsg = "A0014";
                        break;
                    // Any other value is compared with the most recent poll. Several open buckets
                    // give 96. Exactly one open bucket gives either 95 or a successful feed,
                    // depending on whether the numbers match. No open bucket writes the value
                    // through unchanged.
                    default:
                        if (OpenedBucketQty > 1)
                        {
                            // 96 is written in place of the bucket number. No AlarmCode is set, so
                            // this case shows a dialog but adds no alarm log entry.
                            WriteScanData(96);
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    WMsgBox wmsgbox = new WMsgBox("ALARM", "96:" + Application.Current.FindResource("A0016").ToString(), true);
                                    wmsgbox.ShowDialog();
                                }));
                        }
                        else if (OpenedBucketQty == 1)
                        {
                            // Example: the poll shows only bucket 7 open. A barcode for bucket 7
                            // is accepted, while one for bucket 3 writes 95 and logs alarm 95.
                            if(bucketNo != OpenedBucketNo)
                            {
                                WriteScanData(95);
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    WMsgBox wmsgbox = new WMsgBox("ALARM", "95: " + Application.Current.FindResource("A0015").ToString(), true);
                                    wmsgbox.ShowDialog();
                                }));
                                _alarmModel.AlarmCode = "95";
                                _alarmModel.AlarmMsg = "A0015";
                            }
                            else
                            {
                                // On a match, the bucket number is written first; if that write
                                // throws, the barcode is not stored and the event is not raised.
                                WriteScanData(bucketNo);

                                // 寫入物料條碼表
                                MaterialBarcodeModel _materialBarcodeModel = new MaterialBarcodeModel();
                                _materialBarcodeModel.Barcode = barcode;
                                _materialBarcodeModel.op1 = UserAuthority.Common.Mtd.UserName;
                                // Stores only the first field of the scan, with the current user
                                // name as op1.
                                _bllMainForm.AddBarcodeToBucket(_materialBarcodeModel);

                                // Subscribers run synchronously on this thread before the
                                // confirmation dialog appears.
                                if (AfterFeedinTanks != null)
                                    AfterFeedinTanks();

                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    WMsgBox wmsgbox = new WMsgBox(Application.Current.FindResource("A0047").ToString(), barcode);
                                    wmsgbox.ShowDialog();
                                }));
                            }
                        }
                        else
                        {
                            // With no bucket open, the result is written without storing the
                            // barcode, raising the event or showing a dialog.
                            WriteScanData(bucketNo);
                        }
                        break;
                }

                // 記錄異常
                if (!string.IsNullOrEmpty(_alarmModel.AlarmCode))
                    _bllMainForm.AddAlarmLog(_alarmModel);
            }
            catch
            {
                // Rethrows to nrs_DataReceived, which shows and logs the error.
                throw;
            }
        }

        /// <summary>
        /// 寫入掃碼回傳data
        /// </summary>
        /// <param name="i"></param>
        private void WriteScanData(int i)
        {
            try
            {
                // Both devices must exist in the "BucketsAndBarcode" group. If either is missing,
                // the FirstOrDefault null makes the array build throw, the error is logged and
                // passed on, and nothing is written.
                Device _deviceWritten = gg.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                Device _deviceNo = gg.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                // Two address and value pairs go out in one request: BarcodeScanComplete set to
                // "1", and BucketOpenNo set to i as formatted by Function.Convert10To16 with 4 as
                // its second argument.
                string[,] Scan = new string[,] 
                                {
                            { _deviceWritten.IO_Address , "1" },
                            { _deviceNo.IO_Address , new Function().Convert10To16(i, 4) }
                        };
                // Incremented before the write, so the acknowledgement for this write and the
                // reset wait it starts see the new sequence. Any earlier reset still pending then
                // finds the value changed and skips its reset write.
                Interlocked.Increment(ref ScanSeq);
                fpBarcodeWrite1.WriteMixedData(this.ds.IP, int.Parse(this.ds.Port), this.ds.StationNo, CommandCode.FORCE_MULTIPLE_HOLDING_REGISTER, Scan);
                // Cleared after the request is issued, which also ends any reset wait still
                // running from a previous scan.
                WaitingScan = false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SCAN);
                // Logged here and rethrown, so QueryBarcode's caller also reports the error.
                throw;
            }
        }

        /// <summary>
        /// Handles the acknowledgement of a scan-result write. When the first value of the reply is
        /// "0", it waits up to eight one-second steps, then writes BarcodeScanComplete "0" and
        /// BucketOpenNo 0 through fpBarcodeWrite2, unless a newer scan was written in the meantime.
        /// </summary>
        private void fpBarcodeWrite1_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Keys.First throws on an empty reply, and the catch only logs it. Any value other
                // than "0", including a missing one, leaves the PLC outputs as they are.
                pointValue.TryGetValue(pointValue.Keys.First(), out string value);
                if(value == "0")
                {
                    WaitingScan = true;
                    // Captures the sequence of the write being acknowledged. A later WriteScanData
                    // changes ScanSeq and makes both checks below fail.
                    int seq = ScanSeq;
                    // 啟動一個線程等8秒再清零
                    using (Task oTask = new Task(() =>
                    {
                        int i = 0;
                        // Example: acknowledged at t=0 with no new scan, the loop ends after 8
                        // sleeps and the reset follows. If a new scan is written at t=3, ScanSeq
                        // changes, the loop exits on its next check, and no reset is sent for the
                        // old scan.
                        while (i < 8 && WaitingScan && seq == ScanSeq)
                        {
                            Thread.Sleep(1000);
                            i++;
                        }
                    }))
                    {
                        oTask.Start();
                        // Wait blocks the thread running this handler for the whole delay, so the
                        // reset is sent from here after the Task finishes. Disposing the Task
                        // afterwards is valid because it has completed.
                        oTask.Wait();
                    }

                    // Both conditions are checked again because the loop also ends after eight
                    // passes with them still true, and that is the only case that resets.
                    if (WaitingScan && seq == ScanSeq)
                    {
                        Device _deviceWritten = gg.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                        Device _deviceNo     = gg.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                        string[,] Scan       = new string[,]
                                    {
                                { _deviceWritten.IO_Address , "0" },
                                { _deviceNo.IO_Address , new Function().Convert10To16(0, 4) }
                            };
                        // fpBarcodeWrite2 has no completion handler, so this reset write is not
                        // followed by another wait.
                        fpBarcodeWrite2.WriteMixedData(this.ds.IP, int.Parse(this.ds.Port), this.ds.StationNo, CommandCode.FORCE_MULTIPLE_HOLDING_REGISTER, Scan);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, including a missing group device, are only logged here. The PLC values
                // from the last scan then stay in place.
                Log.GetIns().WriteErrorLog(ex, LogType.SCAN);
            }
        }
        /// <summary>
        /// 視窗卸載時停止狀態讀取
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the poll loop after its current pass.
            ReadBucketState = false;
            // Removing a new delegate instance for the same method detaches one earlier
            // subscription. The port itself stays open and nrsOpened stays true.
            if (nrs != null)
                nrs.DataReceived -= new StringDataReceivedHandler(nrs_DataReceived);
        }
    }
}
