/*
 * Links a serial barcode scanner to PLC outputs that unlock and lock the entry covers of numbered
 * material buckets. After load, it polls the cover inputs every second on a background worker;
 * each result refreshes the open-cover count, and an input changing to "0" closes all covers.
 * B_MainForm validates each scan: codes 91–94, several open covers or a mismatched bucket raise an
 * alarm, while a match unlocks that bucket, records the barcode and raises AfterFeedinTanks. Open
 * and close writes wait about three seconds for their completion flag and retry if it never comes.
 * A confirmed unlock starts an auto-close timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PCManualScale;
using AutoScale.Business.Common.SystemClass;
using System.ComponentModel;
using DeviceService;
using AutoScale.BLL;
using AutoScale.Model;
using Common;
using UserAuthority.Common;
using System.Threading.Tasks;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucBarcodeScanMS.xaml 的交互逻辑
    /// </summary>
    public partial class ucBarcodeScanMS : UserControl
    {

        /// <summary>
        /// Static, so one value governs every instance; UserControl_Loaded opens the scanner port
        /// only while it is true, and changing it later has no effect on a control that is already
        /// loaded.
        /// </summary>
        public static bool _isBarcodeScan = true;
        public static bool isBarcodeScan
        {
            get { return _isBarcodeScan; }
            set { _isBarcodeScan = value; }
        }
        /// <summary>
        /// 站点名称
        /// </summary>
        public string StationName = "PCManualScaleBarcode";
        /// <summary>
        /// Shared buffer of lines passed whole to WriteReadmeLog; the cover and scan-state handlers
        /// clear it before adding, while the scanner handler only appends to it.
        /// </summary>
        ArrayList arrLog;
        /// <summary>
        /// Auto-close timer: started when an unlock is confirmed, stopped when a close is
        /// confirmed, and its completion handler closes all covers when the flag it passes is true.
        /// </summary>
        StableTimesClass stSignalTimes;

        NetRs232 netBarcode;
        /// <summary>
        /// Station configuration that supplies the PLC IP, port, station number and device groups;
        /// only the stationName constructor assigns it, and UserControl_Loaded dereferences it, so
        /// a control built with the parameterless constructor fails during load and only logs the
        /// error.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds;
        Group gEntryCoverInput;
        Group gEntryCoverOutput;
        Group gBarcodeScanState;
        /// <summary>
        /// Result of the last barcode validation: a bucket number, or 91–94 for the alarm cases.
        /// WriteEntryCoverOpen uses it to pick the output, and the completion handlers print it in
        /// their log lines; unloading resets it to 0.
        /// </summary>
        int BucketNo = 0;

        #region MyRegion
        //读取锁状态
        int OpenedBucketNo = 0;
        /// <summary>
        /// Written only by the poll handler: the number of cover inputs that read "1" and, in
        /// OpenedBucketNo above, the bucket of the last such input, or 0 when none reads "1".
        /// QueryBarcode and WriteEntryCoverOpen read both.
        /// </summary>
        int OpenedBucketQty = 0;
        /// <summary>
        /// Keeps the polling loop in BucketStateScan running; it is set true just before the loop
        /// starts and false on unload, which ends the loop after its current one-second sleep.
        /// </summary>
        bool ReadBucketState = false;
        /// <summary>
        /// Backing fields for the change-detecting properties below; each holds whether that
        /// bucket's input last read "0". Buckets 9 and 10 have properties, but the poll handler
        /// maps only titles 1 to 8.
        /// </summary>
        bool _BucketOpenConnectorState_NO1 = false;
        bool _BucketOpenConnectorState_NO2 = false;
        bool _BucketOpenConnectorState_NO3 = false;
        bool _BucketOpenConnectorState_NO4 = false;
        bool _BucketOpenConnectorState_NO5 = false;
        bool _BucketOpenConnectorState_NO6 = false;
        bool _BucketOpenConnectorState_NO7 = false;
        bool _BucketOpenConnectorState_NO8 = false;
        bool _BucketOpenConnectorState_NO9 = false;
        bool _BucketOpenConnectorState_NO10 = false;


        /// <summary>
        /// 读取入料盖状态
        /// </summary>
        FatekProtocol fpEntryCoverInput;
        /// <summary>
        /// 入料盖关
        /// </summary>
        FatekProtocol fpEntryCoverClose;
        /// <summary>
        /// 入料盖开
        /// </summary>
        FatekProtocol fpEntryCoverOpen;
        /// <summary>
        /// 条码扫描状态
        /// </summary>
        FatekProtocol fpBarcodeScanState;
        #endregion

        //锁开成功
        private bool isWriteEntryCoverOpen = true;

        //锁关成功
        public bool isWriteEntryCoverClose = true;

        public ucBarcodeScanMS()
        {
            InitializeComponent();
        }
        public ucBarcodeScanMS(string stationName)
        {
            InitializeComponent();

            WriteEntryCoverClose();

            // Picks the first configured DeviceService whose Name equals stationName; if none
            // matches, ds stays null and UserControl_Loaded fails and logs the error.
            ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == stationName).FirstOrDefault();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                arrLog = new ArrayList();

                stSignalTimes = new StableTimesClass();
                stSignalTimes.stableTimesModel = new StableTimesModel();
                // The auto-close delay is the configured BucketAutoCloseTime truncated to an int
                // and multiplied by 1000; for example, 30 becomes 30000.
                stSignalTimes.stableTimesModel.StableTimes = (int)RealTimeValueMS.manualWeightingParameter.BucketAutoCloseTime * 1000;
                stSignalTimes.StableTimesReadCompleted += stSignalTimes_StableTimesCompleted;

                // Groups are looked up by fixed names. A missing group leaves its field null: the
                // poll and close-all code skip it, but the scan-state and open writes turn it into
                // a logged exception.
                gEntryCoverInput = ds.listGroups.Where(d => d.Name.Equals("EntryCoverInput")).FirstOrDefault();
                gEntryCoverOutput = ds.listGroups.Where(d => d.Name.Equals("EntryCoverOutput")).FirstOrDefault();
                gBarcodeScanState = ds.listGroups.Where(d => d.Name.Equals("BarcodeScanState")).FirstOrDefault();

                // Each PLC operation has its own FatekProtocol instance, so its completion event
                // reaches only the matching handler; these must exist before any read or write
                // below is issued.
                fpEntryCoverInput = new FatekProtocol();
                fpEntryCoverInput.ReadMixedDataComplete += fpEntryCoverInput_ReadMixedDataComplete;

                fpEntryCoverClose = new FatekProtocol();
                fpEntryCoverClose.WriteMixedDataComplete += fpEntryCoverClose_WriteMixedDataComplete;

                fpEntryCoverOpen = new FatekProtocol();
                fpEntryCoverOpen.WriteMixedDataComplete += fpEntryCoverOpen_WriteMixedDataComplete;

                fpBarcodeScanState = new FatekProtocol();
                fpBarcodeScanState.WriteMixedDataComplete += fpBarcodeScanState_WriteMixedDataComplete;

                // ReadBucketState must be true before BucketStateScan starts, because the worker's
                // loop exits as soon as it sees false.
                if (isBarcodeScan)
                {
                    BarcodeScan();
                }
                ReadBucketState = true;
                BucketStateScan();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 启动条码扫描
        /// </summary>
        public void BarcodeScan()
        {
            try
            {
                // ScanBarcodeCOM must hold five comma-separated fields: port name, baud rate,
                // parity as an enum number, data bits, and stop bits as an enum number. For
                // example, "COM3,9600,0,8,1" gives Parity.None and StopBits.One. Any other field
                // count skips opening without a log line, and a missing key throws and is logged.
                string[] comData = ConfigurationManager.AppSettings["ScanBarcodeCOM"].ToString().Split(',');
                if (comData.Count() == 5)
                {
                    netBarcode = new NetRs232(comData[0], int.Parse(comData[1]), (System.IO.Ports.Parity)int.Parse(comData[2]), int.Parse(comData[3]), (System.IO.Ports.StopBits)int.Parse(comData[4]));
                    netBarcode.DataReceived += netBarcode_DataReceived;
                    // The open result is only logged; nothing retries a failed open.
                    bool openResult = netBarcode.Open();
                    arrLog .Clear();
                    arrLog.Add("条码扫描RS232端口开启结果:" + openResult.ToString().ToUpper());
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ControlBusiness, StationName);

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// NetRs232 raises this for each received string; any exception from QueryBarcode,
        /// including a rethrown one, ends here and is both shown in a message box and logged.
        /// </summary>
        private void netBarcode_DataReceived(object sender, string data)
        {
            try
            {
                arrLog.Add("扫描条码内容：" + data);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ControlBusiness, StationName);
                QueryBarcode(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex);
            }
        }


        private void BucketStateScan()
        {
            try
            {
                // Polling runs on a background worker so the one-second sleeps do not block the
                // caller. The IO addresses are collected once, so devices added to the group later
                // are not polled. If the input group is missing or empty, the worker ends at once.
                BackgroundWorker backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += new DoWorkEventHandler(
                  (object send, DoWorkEventArgs args) =>
                  {
                      if (gEntryCoverInput != null && gEntryCoverInput.listDevices.Count > 0)
                      {
                          List<string> intAddrs = new List<string>();
                          foreach (var device in gEntryCoverInput.listDevices)
                          {
                              intAddrs.Add(device.IO_Address);
                          }

                          while (ReadBucketState)
                          {
                              // Results arrive through fpEntryCoverInput_ReadMixedDataComplete
                              // rather than as a return value.
                              fpEntryCoverInput.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.R_C_STATUS, intAddrs.ToArray());
                              System.Threading.Thread.Sleep(1000);
                          }
                      }

                  });
                backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                  (object send, RunWorkerCompletedEventArgs args) =>
                  {
                      backgroundWorker1.Dispose();
                  });
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void fpEntryCoverInput_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {

                List<string> lstMachFailure = new List<string>();
                // The count is rebuilt from zero on every read, so it reflects only this poll. A
                // bucket counts as opened when its value is "1" and as locked when it is "0"; any
                // other value counts as neither.
                OpenedBucketQty = 0;
                foreach (string StrKey in pointValue.Keys)
                {
                    foreach (var device in gEntryCoverInput.listDevices)
                    {
                        // Keys are matched to devices by IO address, and the device title decides
                        // the bucket number; an input whose title is not listed keeps bucket
                        // number 0 but still counts toward OpenedBucketQty when it reads "1".
                        if (StrKey == device.IO_Address)
                        {
                            int intBucketNo = 0;
                            switch (device.Title)
                            {
                                case "EntryCoverInput1":
                                    intBucketNo = 1;
                                    // Assigning through the property rather than the field is what
                                    // triggers the cover action on a change; the same "0" test
                                    // also feeds the shared real-time locking flag.
                                    BucketOpenConnectorState_NO1 = pointValue[StrKey] == "0";
                                    RealTimeValueMS.RealTimeWeighing.BucketLocking_NO1 = pointValue[StrKey] == "0";
                                    break;
                                case "EntryCoverInput2":
                                    intBucketNo = 2;
                                    BucketOpenConnectorState_NO2 = pointValue[StrKey] == "0";
                                    RealTimeValueMS.RealTimeWeighing.BucketLocking_NO2 = pointValue[StrKey] == "0";
                                    break;
                                case "EntryCoverInput3":
                                    intBucketNo = 3;
                                    BucketOpenConnectorState_NO3 = pointValue[StrKey] == "0";
                                    RealTimeValueMS.RealTimeWeighing.BucketLocking_NO3 = pointValue[StrKey] == "0";
                                    break;
                                case "EntryCoverInput4":
                                    intBucketNo = 4;
                                    BucketOpenConnectorState_NO4 = pointValue[StrKey] == "0";
                                    RealTimeValueMS.RealTimeWeighing.BucketLocking_NO4 = pointValue[StrKey] == "0";
                                    break;
                                case "EntryCoverInput5":
                                    intBucketNo = 5;
                                    BucketOpenConnectorState_NO5 = pointValue[StrKey] == "0";
                                    RealTimeValueMS.RealTimeWeighing.BucketLocking_NO5 = pointValue[StrKey] == "0";
                                    break;
                                case "EntryCoverInput6":
                                    intBucketNo = 6;
                                    BucketOpenConnectorState_NO6 = pointValue[StrKey] == "0";
                                    RealTimeValueMS.RealTimeWeighing.BucketLocking_NO6 = pointValue[StrKey] == "0";
                                    break;
                                case "EntryCoverInput7":
                                    intBucketNo = 7;
                                    BucketOpenConnectorState_NO7 = pointValue[StrKey] == "0";
                                    RealTimeValueMS.RealTimeWeighing.BucketLocking_NO7 = pointValue[StrKey] == "0";
                                    break;
                                case "EntryCoverInput8":
                                    intBucketNo = 8;
                                    BucketOpenConnectorState_NO8 = pointValue[StrKey] == "0";
                                    RealTimeValueMS.RealTimeWeighing.BucketLocking_NO8 = pointValue[StrKey] == "0";
                                    break;
                            }
                            //是否有料桶打开
                            if (pointValue[StrKey] == "1")
                            {
                                OpenedBucketQty++;
                                OpenedBucketNo = intBucketNo;
                            }
                        }
                    }
                }
                // Clears a bucket number left over from an earlier poll when no input reads "1"
                // now.
                if (OpenedBucketQty == 0) OpenedBucketNo = 0;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// 开关桶门处理
        /// </summary>
        public bool BucketOpenConnectorState_NO1
        {
            get
            {
                return _BucketOpenConnectorState_NO1;
            }

            set
            {
                // Acts only on a change, so a bucket that stays at "0" across polls triggers one
                // close, not one per second. A change to true (input "0") closes all covers; a
                // change to false cancels the pending auto-close.
                if (_BucketOpenConnectorState_NO1 != value)
                {
                    _BucketOpenConnectorState_NO1 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }
        public bool BucketOpenConnectorState_NO2
        {
            get
            {
                return _BucketOpenConnectorState_NO2;
            }

            set
            {
                if (_BucketOpenConnectorState_NO2 != value)
                {
                    _BucketOpenConnectorState_NO2 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }
        public bool BucketOpenConnectorState_NO3
        {
            get
            {
                return _BucketOpenConnectorState_NO3;
            }

            set
            {
                if (_BucketOpenConnectorState_NO3 != value)
                {
                    _BucketOpenConnectorState_NO3 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }
        public bool BucketOpenConnectorState_NO4
        {
            get
            {
                return _BucketOpenConnectorState_NO4;
            }

            set
            {
                if (_BucketOpenConnectorState_NO4 != value)
                {
                    _BucketOpenConnectorState_NO4 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }

        public bool BucketOpenConnectorState_NO5
        {
            get
            {
                return _BucketOpenConnectorState_NO5;
            }

            set
            {
                if (_BucketOpenConnectorState_NO5 != value)
                {
                    _BucketOpenConnectorState_NO5 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }

        public bool BucketOpenConnectorState_NO6
        {
            get
            {
                return _BucketOpenConnectorState_NO6;
            }

            set
            {
                if (_BucketOpenConnectorState_NO6 != value)
                {
                    _BucketOpenConnectorState_NO6 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }

        public bool BucketOpenConnectorState_NO7
        {
            get
            {
                return _BucketOpenConnectorState_NO7;
            }

            set
            {
                if (_BucketOpenConnectorState_NO7 != value)
                {
                    _BucketOpenConnectorState_NO7 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }

        public bool BucketOpenConnectorState_NO8
        {
            get
            {
                return _BucketOpenConnectorState_NO8;
            }

            set
            {
                if (_BucketOpenConnectorState_NO8 != value)
                {
                    _BucketOpenConnectorState_NO8 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }

        public bool BucketOpenConnectorState_NO9
        {
            get
            {
                return _BucketOpenConnectorState_NO9;
            }

            set
            {
                if (_BucketOpenConnectorState_NO9 != value)
                {
                    _BucketOpenConnectorState_NO9 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }

        public bool BucketOpenConnectorState_NO10
        {
            get
            {
                return _BucketOpenConnectorState_NO10;
            }

            set
            {
                if (_BucketOpenConnectorState_NO10 != value)
                {
                    _BucketOpenConnectorState_NO10 = value;
                    ConnectorBucketEntryCoverOpenClose(value);
                }
            }
        }

        /// <summary>
        /// Despite the parameter name, true means the input read "0". The no-argument call binds to
        /// the parameterless overload, because C# prefers the overload that needs no default value
        /// filled in; that overload writes "0" to every output in the group, not just this
        /// bucket's. Clearing StableTimesFlag makes a later timer completion skip its close.
        /// </summary>
        private void ConnectorBucketEntryCoverOpenClose(bool isClose)
        {
            if (isClose)
                WriteEntryCoverClose();
            else
                stSignalTimes.stableTimesModel.StableTimesFlag = false;
        }
        /// <summary>
        /// 校验扫描的原料条码并处理投料
        /// </summary>
        public void QueryBarcode(string data)
        {
            try
            {
                // The scan-state output is cleared first, and each alarm branch sets it to 1
                // again, so it reflects only the outcome of this scan.
                WriteBarcodeScanState(0);
                string barcode = string.Empty;
                // Only the first comma-separated field is the barcode: "ABC,12" yields "ABC".
                // Input made only of commas leaves it empty, and the empty string is still passed
                // to validation.
                string[] d = data.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (d.Count() > 0)
                {
                    barcode = d[0];
                }

                B_MainForm b_MainForm = new B_MainForm();
                // IsValidBarcode returns either the target bucket number or one of the alarm codes
                // 91 to 94 handled below; any other value goes to the default branch and is
                // compared with the opened bucket.
                BucketNo = b_MainForm.IsValidBarcode(barcode);

                switch (BucketNo)
                {
                    case 91:
                        WriteBarcodeScanState(1);
                        // Dialogs are shown through the application dispatcher with Invoke, so the
                        // calling thread waits until the operator closes the dialog.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            WMsgBox msbox = new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true);
                            msbox.ShowDialog();
                        });
                        break;
                    case 92:
                        WriteBarcodeScanState(1);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            WMsgBox msbox = new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true);
                            msbox.ShowDialog();
                        });
                        break;
                    case 93:
                        WriteBarcodeScanState(1);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            WMsgBox msbox = new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true);
                            msbox.ShowDialog();
                        });
                        break;
                    case 94:
                        WriteBarcodeScanState(1);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            WMsgBox msbox = new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true);
                            msbox.ShowDialog();
                        });
                        break;

                    default:
                        // The cover checks use the count from the most recent poll, which can be
                        // up to about one second old.
                        if (OpenedBucketQty > 1)
                        {
                            WriteBarcodeScanState(1);
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                WMsgBox msbox = new WMsgBox("ALARM", "93:多个桶盖被打开", true);
                                msbox.ShowDialog();
                            });
                            return;
                        }
                        if (OpenedBucketQty == 1)
                        {
                            // Example: a barcode validated for bucket 3 while only input 5 reads
                            // "1" gives OpenedBucketNo 5, so the scan is refused and nothing is
                            // written or recorded.
                            if (BucketNo != OpenedBucketNo)
                            {
                                WriteBarcodeScanState(1);
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    WMsgBox msbox = new WMsgBox("ALARM", "94: 原料与打开的桶号不匹配", true);
                                    msbox.ShowDialog();
                                });
                                return;
                            }

                            //原料添加至料桶
                            WriteEntryCoverOpen();
                            MaterialBarcodeModel materialBarcodeModel = new MaterialBarcodeModel();
                            materialBarcodeModel.Barcode = barcode;
                            // The record carries the barcode and the current user name from
                            // UserAuthority.
                            materialBarcodeModel.op1 = UserAuthority.Common.Mtd.UserName;
                            b_MainForm.AddBarcodeToBucket(materialBarcodeModel);

                            //自动切换为投料模式
                            if (AfterFeedinTanks != null)
                                AfterFeedinTanks();

                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                WMsgBox msbox = new WMsgBox(Application.Current.FindResource("A0047").ToString(), barcode + "-" + BucketNo.ToString());
                                msbox.ShowDialog();
                            });
                        }
                        else
                        {
                            // With no cover reported open, the cover is unlocked but no barcode is
                            // recorded and no event is raised; WriteEntryCoverOpen does nothing
                            // when BucketNo is 0 or less.
                            WriteEntryCoverOpen();
                        }
                        break;
                }
            }
            catch
            {
                // Rethrowing keeps the stack trace, and netBarcode_DataReceived catches the
                // exception.
                throw;
            }
        }

        /// <summary>
        /// 写入条码扫描状态
        /// </summary>
        /// <param name="state">0:无异常、1:异常</param>
        private void WriteBarcodeScanState(int state)
        {
            try
            {
                // The device titled BarcodeScanState carries the output; if that device is missing
                // nothing is written, and a missing group throws and is logged.
                var d = gBarcodeScanState.listDevices.Where(p => p.Title == "BarcodeScanState").FirstOrDefault();
                if (d != null)
                {
                    string[,] intAddrs = new string[,] { { d.IO_Address, state.ToString() } };
                    fpBarcodeScanState.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.W_CONT_STATUS, intAddrs);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void fpBarcodeScanState_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Only the first value of the reply is checked, and "0" is treated as completion;
                // other replies are not logged.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    arrLog.Clear();
                    arrLog.Add("条码扫描结果正确，错误指示");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ControlBusiness, StationName);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 写入料桶开盖
        /// </summary>
        private void WriteEntryCoverOpen()
        {
            try
            {
                // Cleared before the write, so the wait below ends only when this write's
                // completion handler sets it again.
                isWriteEntryCoverOpen = false;
                if (BucketNo > 0)
                {
                    // When the poll sees no open cover, all covers are closed first; that call can
                    // also wait up to about three seconds.
                    if (OpenedBucketQty == 0)
                    {
                        WriteEntryCoverClose();
                    }

                    // The output title is built from the bucket number, so bucket 4 uses
                    // EntryCoverOutput4; an unknown bucket finds no device and nothing is written.
                    var d = gEntryCoverOutput.listDevices.Where(p => p.Title == "EntryCoverOutput" + BucketNo.ToString()).FirstOrDefault();
                    var s = gBarcodeScanState.listDevices.Where(p => p.Title == "BarcodeScanState").FirstOrDefault();

                    if (d != null)
                    {
                        // One command sets the bucket's output to 1 and clears the scan-state
                        // output; if the BarcodeScanState device is missing, s is null and the
                        // resulting exception is logged.
                        string[,] intAddrs = new string[,] { { d.IO_Address, "1" }, { s.IO_Address, "0" } };
                        fpEntryCoverOpen.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.W_CONT_STATUS, intAddrs);

                        using (Task t2 = new Task(() =>
                        {
                            int intNumber = 0;
                            // Checks the flag every 100 ms for at most 30 passes (intNumber 0 to
                            // 29), roughly three seconds; Wait blocks the calling thread for that
                            // whole time.
                            while (intNumber * 100 < 3000)
                            {
                                if (isWriteEntryCoverOpen)
                                {
                                    break;
                                }
                                System.Threading.Thread.Sleep(100);
                                intNumber++;
                            }
                        }))
                        {
                            t2.Start();
                            t2.Wait();
                            t2.Dispose();
                        }
                        // Without confirmation, the whole method reruns on a background worker,
                        // which writes and waits again; this repeats with no retry limit until a
                        // completion arrives.
                        if (!isWriteEntryCoverOpen)
                        {
                            using (BackgroundWorker backgroundWorker1 = new BackgroundWorker())
                            {
                                backgroundWorker1.DoWork += new DoWorkEventHandler(
                                  (object send, DoWorkEventArgs args) =>
                                  {
                                      WriteEntryCoverOpen();
                                  });
                                backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                                  (object send, RunWorkerCompletedEventArgs args) =>
                                  {
                                      backgroundWorker1.Dispose();
                                  });
                                backgroundWorker1.RunWorkerAsync();
                            }
                        }
                        else
                        {
                            return;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }

        private void fpEntryCoverOpen_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    // Releases the wait in WriteEntryCoverOpen, then arms and starts the
                    // auto-close timer, so the covers close after the configured delay unless a
                    // cover input changes away from "0" first.
                    isWriteEntryCoverOpen = true;
                    stSignalTimes.stableTimesModel.StableTimesFlag = true;
                    stSignalTimes.Start();
                    arrLog.Clear();
                    arrLog.Add(string.Format("料桶{0}，入料盖开锁完成", BucketNo));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ControlBusiness, StationName);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// 写入料桶关盖
        /// </summary>
        public void WriteEntryCoverClose()
        {
            try
            {
                // Cleared before writing, so only fpEntryCoverClose_WriteMixedDataComplete can
                // release the wait below.
                isWriteEntryCoverClose = false;

                if (gEntryCoverOutput != null && gEntryCoverOutput.listDevices.Count > 0)
                {
                    // Every output in the group gets "0" in one command; for eight outputs, the
                    // first eight rows are filled.
                    var devicesCount = gEntryCoverOutput.listDevices.Count;
                    string[,] intAddrs = new string[devicesCount + 1, 2];

                    int i = 0;
                    for (i = 0; i < devicesCount; i++)
                    {
                        intAddrs[i, 0] = gEntryCoverOutput.listDevices[i].IO_Address;
                        intAddrs[i, 1] = "0";
                    }



                    fpEntryCoverClose.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.W_CONT_STATUS, intAddrs);
                    using (Task t2 = new Task(() =>
                    {
                        int intNumber = 0;
                        // Same wait as the open path: up to 30 checks 100 ms apart, blocking the
                        // caller for about three seconds at most.
                        while (intNumber * 100 < 3000)
                        {
                            if (isWriteEntryCoverClose)
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(100);
                            intNumber++;
                        }
                    }))
                    {
                        t2.Start();
                        t2.Wait();
                        t2.Dispose();
                    }
                    // An unconfirmed close is retried on a background worker, with no limit, until
                    // a completion sets the flag.
                    if (!isWriteEntryCoverClose)
                    {
                        using (BackgroundWorker backgroundWorker1 = new BackgroundWorker())
                        {
                            backgroundWorker1.DoWork += new DoWorkEventHandler(
                              (object send, DoWorkEventArgs args) =>
                              {
                                  WriteEntryCoverClose();
                              });
                            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                              (object send, RunWorkerCompletedEventArgs args) =>
                              {
                                  backgroundWorker1.Dispose();
                              });
                            backgroundWorker1.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        return;
                    }

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Closes a single bucket's output, such as EntryCoverOutput2 for 2, without waiting or
        /// retrying; a value of 0 or less, including the default, writes nothing. Its reply still
        /// goes through the shared close handler, which sets isWriteEntryCoverClose and stops the
        /// timer.
        /// </summary>
        public void WriteEntryCoverClose(int BucketNO = 0)
        {
            try
            {
                if (BucketNO > 0)
                {
                    var d = gEntryCoverOutput.listDevices.Where(p => p.Title == "EntryCoverOutput" + BucketNO.ToString()).FirstOrDefault();

                    if (d != null)
                        fpEntryCoverClose.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.W_CONT_STATUS, new string[,] { { d.IO_Address, "0" } });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void fpEntryCoverClose_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // A confirmed close also stops the auto-close timer, so a close from any path
                // cancels a pending automatic one. The log line shows the current BucketNo, which
                // may be 0.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    isWriteEntryCoverClose = true;
                    stSignalTimes.Stop();
                    arrLog.Clear();
                    arrLog.Add(string.Format("料桶{0}，入料盖关锁完成", BucketNo));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ControlBusiness, StationName);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Closes all covers when the timer reports a true flag; a cover input that changes away
        /// from "0" beforehand clears that flag, and expiry then does nothing.
        /// </summary>
        private void stSignalTimes_StableTimesCompleted(object StableTimesFlag)
        {
            try
            {
                if ((bool)StableTimesFlag)
                {
                    WriteEntryCoverClose();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Listeners are notified after a barcode has been added to a bucket; the event field is
        /// checked for null before it is raised.
        /// </summary>
        public delegate void FeedinTanks();
        public event FeedinTanks AfterFeedinTanks;

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Forgets the last validated bucket, and clearing ReadBucketState stops the polling
            // loop after its current sleep.
            BucketNo = 0;
            ReadBucketState = false;
        }
    }
}
