/*
 * Runs an automatic scale check from a WPF window by driving a PLC with FatekProtocol reads and
 * writes. Start builds one AutoCalibrateScaleModel per scale and sets the AutoCheckRun bit. Each
 * acknowledged command then triggers the next: one selected scale at a time is marked Stop, its
 * number and the bucket weight are written, a one-second poll answers the PLC handshake, and the
 * read-back weight is judged and marked Finish. Every command clears a flag, waits up to 3000 ms
 * for its completion handler to set it, and resends otherwise. Closing clears the SystemReset bits
 * and triggers the DeviceReset group.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DeviceService.NetWork.ReceiveEvent;

namespace AutoScale
{
    /// <summary>
    /// ManualMode_AutoCheck.xaml 的交互逻辑
    /// </summary>
    public partial class ManualMode_AutoCheck : Window
    {
        /// <summary>
        /// Saves the whole list of check entries once a run has finished; see
        /// AddAutoCalibrateRecord.
        /// </summary>
        BLL.Forms.B_WeighingRecord bWeighingRecord = new BLL.Forms.B_WeighingRecord();
        /// <summary>
        /// Scale factor between PLC integers and weights: 1 when Mtd.MeterDigits is 3, otherwise
        /// 10. Weights are multiplied by it before writing and raw readings are divided by it. With
        /// 10, a weight of 12.5 is sent as 125 and a raw 1250 reads back as 125.
        /// </summary>
        int multiple;
        /// <summary>
        /// Prefix for each PLC reply line written to the log; the constructor replaces this default
        /// with its argument.
        /// </summary>
        string StationName = "MMicroScale01";
        /// <summary>
        /// Window_Closing clears this. Every polling loop and every wait-and-resend loop except the
        /// one in SystemReset checks it, so closing ends them and stops further resends.
        /// </summary>
        bool IsWindowOpened = true;
        /// <summary>
        /// Shared log buffer. The AutoCheckRun ON handler and the bucket-weight handler append to
        /// it and write all of it again, so its lines build up until ResetRun or
        /// MNReset_DeviceActionComplete replaces it with a new list.
        /// </summary>
        ArrayList arrLog = new ArrayList();
        string LogName = "AutoCheckScaleLog";
        /// <summary>
        /// True from an accepted start until NextAutoCalibrateJudge finds every selected entry
        /// Finish. It blocks a second start and keeps the handshake poll loop running.
        /// </summary>
        bool IsScaleChecking = false;
        /// <summary>
        /// Supplies the PLC address for every command (IP, Port parsed to int on each call,
        /// StationNo) and the group list searched for the reset groups.
        /// </summary>
        Business.Common.SystemClass.DeviceService ds;
        /// <summary>
        /// Devices here are looked up by Title when a command is built and by IO_Address when a
        /// reply comes back. A Title with no device gives null, and the following IO_Address access
        /// throws.
        /// </summary>
        Group gg;
        Group gRealTimeWeighing;
        /// <summary>
        /// Number of scales. It sets which checkboxes are shown, how many entries are built, and
        /// how many ScaleNos children are disabled and re-enabled.
        /// </summary>
        int ScaleNum = 10;
        /// <summary>
        /// Scale number last read from the AutoCheckScaleNo register. It selects the entry to
        /// finish and labels the result row.
        /// </summary>
        int CurrentScaleNum = 0;
        /// <summary>
        /// Set by AutoCalibrateScaleModelInLoad and again just before the run starts. It is copied
        /// into each entry as CalibrateStartTime.
        /// </summary>
        DateTime ScaleCheckStartTime = DateTime.Now;
        DateTime ScaleCheckEndTime = DateTime.Now;
        /// <summary>
        /// Set weight parsed from tbBucketWeight, tolerance from Mtd.AutoCheckScaleTolerance, and
        /// the last read-back weight. A reading passes when it lies within set ± tolerance, ends
        /// included: set 10 with tolerance 0.2 accepts 9.8 through 10.2.
        /// </summary>
        decimal dBucketSetWeight = 0;
        decimal dBucketTolerance = 0;
        decimal dBucketRealWeight = 0;
        /// <summary>
        /// Static, so every instance of this window shares one list. It holds one entry per scale,
        /// plus entry 100 for the total check. CalibrateState drives the sequence: NoStart is not
        /// selected, Start is waiting, Stop is in progress, and Finish is done. Only
        /// NextAutoCalibrateJudge sets Stop, and only when no entry is in Stop, so at most one
        /// entry is in Stop at a time.
        /// </summary>
        public static ObservableCollection<AutoCalibrateScaleModel> listAutoCalibrateScaleModel = new ObservableCollection<AutoCalibrateScaleModel>();

        /// <summary>
        /// Addresses for the handshake poll, appended by ScaleCheckRealTimeValue in the order
        /// Start, Request, Receive, Complete.
        /// </summary>
        List<string> ltScaleCheckRealTimeRead = new List<string>();

        /// <summary>
        /// DeviceReset group, found by name in the constructor and handed to MNReset. ResetRun
        /// triggers it once the SystemReset bits have been cleared on close.
        /// </summary>
        Group ResetGroup;
        Business.Common.Device.MasterNotify MNReset;
        FatekProtocol FpSystemReset;

        /// <summary>
        /// Each FatekProtocol instance carries only one kind of command, so its completion event
        /// tells which step the PLC acknowledged.
        /// </summary>
        FatekProtocol FpScaleCheckON;
        FatekProtocol fpBucketWeightWrite;
        FatekProtocol FpScaleCheckOFF;
        FatekProtocol FpScaleCheckHandshakeONWrite;
        FatekProtocol FpScaleCheckHandshakeOFFWrite;
        FatekProtocol FpReadScaleNo;
        FatekProtocol FpReadScaleWeight;
        /// <summary>
        /// Resolved again on every ReadScaleNo call.
        /// </summary>
        Device dScaleNo;

        #region 进站交接变量
        /// <summary>
        /// Reads the four handshake registers once a second while a check runs.
        /// </summary>
        FatekProtocol FpScaleCheckRealTimeValue;
        Device dHandshakeStart;
        Device dHandshakeRequest;
        Device dHandshakeReceive;
        Device dHandshakeComplete;
        /// <summary>
        /// Last handshake values seen by the poll. The property setters below act only when a value
        /// changes.
        /// </summary>
        bool _BucketWeightUploadStartSignal = false;
        bool _BucketWeightUploadRequestSignal = false;
        bool _BucketWeightUploadReceiveSignal = false;
        bool _BucketWeightUploadCompleteSignal = false;

        /// <summary>
        /// Set when the scale just read is in Stop while other entries still wait in Start. The
        /// bucket-weight acknowledgement then also clears the handshake bits, and the handshake OFF
        /// acknowledgement resets this flag.
        /// </summary>
        bool isNextCheck = false;
        #endregion
        /// <summary>
        /// Result rows, one per weight read back, each with its scale, weight and IsError. The
        /// default collection given to PropertyMetadata is one instance shared by every window of
        /// this type that does not set its own value; Window_Loaded and the start button clear it.
        /// </summary>
        public static readonly DependencyProperty ListScaleRealWeightNotifyProperty =
            DependencyProperty.Register("ListScaleRealWeightNotify", typeof(ObservableCollection<ScaleRealWeightNotify>), typeof(ManualMode_AutoCheck), new PropertyMetadata(new ObservableCollection<ScaleRealWeightNotify>()));

        public ObservableCollection<ScaleRealWeightNotify> ListScaleRealWeightNotify
        {
            get { return (ObservableCollection<ScaleRealWeightNotify>)GetValue(ListScaleRealWeightNotifyProperty); }
            set { SetValue(ListScaleRealWeightNotifyProperty, value); }
        }

        public ManualMode_AutoCheck(string StationName, int ScaleNum, Business.Common.SystemClass.DeviceService ds, Group gg, Group gRealTimeWeighing)
        {
            InitializeComponent();

            multiple = Mtd.MeterDigits == 3 ? 1 : 10;
            this.StationName = StationName;
            this.ScaleNum = ScaleNum;
            this.ds = ds;
            this.gg = gg;
            this.gRealTimeWeighing = gRealTimeWeighing;

            //自动校称开关
            FpScaleCheckON = new FatekProtocol();
            // Each completion handler is the only place that sets its command's acknowledgement
            // flag, which ends that command's wait loop.
            FpScaleCheckON.WriteMixedDataComplete += new PLCRespondHandler(FpScaleCheckON_WriteMixedDataComplete);
            FpScaleCheckOFF = new FatekProtocol();
            FpScaleCheckOFF.WriteMixedDataComplete += new PLCRespondHandler(FpScaleCheckOFF_WriteMixedDataComplete);
            FpScaleCheckRealTimeValue = new FatekProtocol();
            FpScaleCheckRealTimeValue.ReadMixedDataComplete += new PLCRespondHandler(FpScaleCheckRealTimeValue_ReadMixedDataComplete);
            FpScaleCheckHandshakeONWrite = new FatekProtocol();
            FpScaleCheckHandshakeONWrite.WriteMixedDataComplete += new PLCRespondHandler(FpScaleCheckHandshakeONWrite_WriteMixedDataComplete);
            FpScaleCheckHandshakeOFFWrite = new FatekProtocol();
            FpScaleCheckHandshakeOFFWrite.WriteMixedDataComplete += new PLCRespondHandler(FpScaleCheckHandshakeOFFWrite_WriteMixedDataComplete);
            FpReadScaleNo = new FatekProtocol();
            FpReadScaleNo.ReadMixedDataComplete += new PLCRespondHandler(FpReadScaleNo_ReadMixedDataComplete);
            FpReadScaleWeight = new FatekProtocol();
            FpReadScaleWeight.ReadMixedDataComplete += new PLCRespondHandler(FpReadScaleWeight_ReadMixedDataComplete);
            fpBucketWeightWrite = new FatekProtocol();
            fpBucketWeightWrite.WriteMixedDataComplete += new PLCRespondHandler(fpBucketWeightWrite_WriteMixedDataComplete);

            // FirstOrDefault gives null when no group named DeviceReset exists; MNReset is still
            // built with that value.
            ResetGroup = ds.listGroups.Where(g => g.Name == "DeviceReset").FirstOrDefault();
            MNReset = new Business.Common.Device.MasterNotify(ResetGroup, ds.IP, ds.Port, ds.StationNo);
            // The completion of the reset action only writes a log line.
            MNReset.DeviceActionComplete += MNReset_DeviceActionComplete;
            FpSystemReset = new FatekProtocol();
            FpSystemReset.WriteMixedDataComplete += new PLCRespondHandler(FpSystemReset_WriteMixedDataComplete);
        }

        #region 1 启动复秤 ON/OFF
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows or hides the scale checkboxes before any run so that only existing scales
                // can be selected.
                for (int i = 0; i < ScaleNos.ColumnDefinitions.Count * ScaleNos.RowDefinitions.Count - 1; i++)
                {
                    foreach (UIElement uie in ScaleNos.Children)
                    {
                        if (uie is CheckBox)
                        {
                            CheckBox ce = (CheckBox)uie;
                            int row = Grid.GetRow(uie);
                            int col = Grid.GetColumn(uie);
                            if (col == 13)//总重复校时
                            {
                                ce.Visibility = SysteSetting.TotalRepeat ? Visibility.Visible : Visibility.Collapsed;
                            }
                            else
                            {
                                // Checkboxes sit 12 to a row starting at column 1, so this index
                                // is zero-based. A box at row 1, column 3 is index 12 + 2 = 14 and
                                // shows only when 14 < ScaleNum. Column 13 holds the total-check
                                // box, shown only when SysteSetting.TotalRepeat is set.
                                int ScaleNo = row * 12 + (col - 1);
                                ce.Visibility = ScaleNo < ScaleNum ? Visibility.Visible : Visibility.Collapsed;
                            }
                        }
                    }
                }

                // Drops result rows left from an earlier window or run.
                ListScaleRealWeightNotify.Clear();

                tbCheckResult.Text = "";
                // IsScaleChecking is still false here, so the polling task's loop ends without a
                // read. The call only resolves the four handshake devices and queues their
                // addresses.
                ScaleCheckRealTimeValue();
                // Forces AutoCheckRun to 0 on a task. WriteFpScaleCheckOFF blocks its thread for
                // up to 3000 ms per attempt, and running it here would hold up the window's
                // loading.
                Task t = new Task(() =>
                {
                    WriteFpScaleCheckOFF();
                });
                t.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Clearing this first ends the poll and every pending resend. SystemReset does not
                // check the flag, so it keeps resending until the PLC acknowledges.
                IsWindowOpened = false;
                SystemReset();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }

        /// <summary>
        /// 读取校称自动状态
        /// </summary>
        private void ScaleCheckRealTimeValue()
        {
            try
            {
                // Each of the four Titles must exist in gg. A missing one makes the IO_Address
                // access below throw; the exception is logged and no poll task starts.
                dHandshakeStart = gg.listDevices.Where(d => d.Title == "AutoCheckUploadStart").FirstOrDefault();
                dHandshakeRequest = gg.listDevices.Where(d => d.Title == "AutoCheckUploadRequest").FirstOrDefault();
                dHandshakeReceive = gg.listDevices.Where(d => d.Title == "AutoCheckUploadReceive").FirstOrDefault();
                dHandshakeComplete = gg.listDevices.Where(d => d.Title == "AutoCheckUploadComplete").FirstOrDefault();

                // The addresses are appended on every call, once from Window_Loaded and once per
                // start.
                ltScaleCheckRealTimeRead.Add(dHandshakeStart.IO_Address);
                ltScaleCheckRealTimeRead.Add(dHandshakeRequest.IO_Address);
                ltScaleCheckRealTimeRead.Add(dHandshakeReceive.IO_Address);
                ltScaleCheckRealTimeRead.Add(dHandshakeComplete.IO_Address);

                // Sends the read every 1000 ms while the window is open and a check runs. Replies
                // arrive in FpScaleCheckRealTimeValue_ReadMixedDataComplete, so the loop never
                // waits for them.
                Task t = new Task(() =>
                {
                    while (IsWindowOpened && IsScaleChecking)
                    {
                        FpScaleCheckRealTimeValue.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ReadRegister, ltScaleCheckRealTimeRead.ToArray());
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                t.Start();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        /// <summary>
        /// Maps each replied address back to its device and stores the value under that device's
        /// Title. Only the string "1" counts as on; any other value is off. Addresses not found in
        /// gg are skipped.
        /// </summary>
        private void FpScaleCheckRealTimeValue_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                foreach (string IO_Address in pointValue.Keys)
                {
                    Device d1 = gg.listDevices.Where(d => d.IO_Address == IO_Address).FirstOrDefault();
                    if (d1 != null)
                    {
                        switch (d1.Title)
                        {
                            //1.交接信号 与称重记录相关唯一
                            case "AutoCheckUploadStart":
                                BucketWeightUploadStartSignal = pointValue[IO_Address].ToString() == "1" ? true : false;
                                break;
                            case "AutoCheckUploadRequest":
                                BucketWeightUploadRequestSignal = pointValue[IO_Address].ToString() == "1" ? true : false;
                                break;
                            case "AutoCheckUploadReceive":
                                BucketWeightUploadReceiveSignal = pointValue[IO_Address].ToString() == "1" ? true : false;
                                break;
                            case "AutoCheckUploadComplete":
                                BucketWeightUploadCompleteSignal = pointValue[IO_Address].ToString() == "1" ? true : false;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        /// <summary>
        /// The handshake answer is sent on the rising edge of Start or Request, when the other is
        /// already on. Example: Start goes to 1 while Request is 0, and nothing happens; on a later
        /// poll Request goes to 1, and ScaleCheckHandshakeONWrite runs. While both stay at 1, later
        /// polls change nothing, so the answer goes out once per pair of edges.
        /// </summary>
        public bool BucketWeightUploadStartSignal
        {
            get { return _BucketWeightUploadStartSignal; }
            set
            {
                if (_BucketWeightUploadStartSignal != value)
                {
                    _BucketWeightUploadStartSignal = value;
                    if (value)
                    {
                        if (BucketWeightUploadRequestSignal) ScaleCheckHandshakeONWrite();
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of the Start setter: a rising Request with Start already on sends the handshake
        /// answer. The setter runs inside the poll's reply handler, so the answer's 3000 ms wait
        /// blocks that handler.
        /// </summary>
        public bool BucketWeightUploadRequestSignal
        {
            get { return _BucketWeightUploadRequestSignal; }
            set
            {
                if (_BucketWeightUploadRequestSignal != value)
                {
                    _BucketWeightUploadRequestSignal = value;
                    if (value)
                    {
                        if (BucketWeightUploadStartSignal) ScaleCheckHandshakeONWrite();
                    }
                }
            }
        }
        /// <summary>
        /// Receive and Complete are only stored; nothing in this window acts on their values.
        /// </summary>
        public bool BucketWeightUploadReceiveSignal
        {
            get { return _BucketWeightUploadReceiveSignal; }
            set
            {
                if (_BucketWeightUploadReceiveSignal != value)
                {
                    _BucketWeightUploadReceiveSignal = value;
                }
            }
        }
        public bool BucketWeightUploadCompleteSignal
        {
            get { return _BucketWeightUploadCompleteSignal; }
            set
            {
                if (_BucketWeightUploadCompleteSignal != value)
                {
                    _BucketWeightUploadCompleteSignal = value;
                }
            }
        }

        /// <summary>
        /// 启动复秤
        /// </summary>
        private void btnScaleCheckStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rebuilds the shared list from the checkboxes before any other check. If no box
                // is ticked, the click ends here without starting anything.
                listAutoCalibrateScaleModel.Clear();

                bool IsScaleCalibrate = AutoCalibrateScaleModelInLoad();
                if (!IsScaleCalibrate) return;

                // With FunctionType 1, or with FunctionType 0 on MachineType 24, any alarm on the
                // machine blocks the start, whatever scales are selected. Below MachineType 24
                // each entry takes its own alarm and only a selected scale in alarm blocks it.
                // Scales above 10 and entry 100 keep Abnormal false.
                if (Common.Mtd.FunctionType == 1)
                {
                    if (SRealTimeValue.MachineAlarm.Abnormal_NO_1 || SRealTimeValue.MachineAlarm.Abnormal_NO_2
                        || SRealTimeValue.MachineAlarm.Abnormal_NO_3 || SRealTimeValue.MachineAlarm.Abnormal_NO_4
                        || SRealTimeValue.MachineAlarm.Abnormal_NO_5 || SRealTimeValue.MachineAlarm.Abnormal_NO_6
                        || SRealTimeValue.MachineAlarm.Abnormal_NO_7 || SRealTimeValue.MachineAlarm.Abnormal_NO_8
                        || SRealTimeValue.MachineAlarm.Abnormal_NO_9 || SRealTimeValue.MachineAlarm.Abnormal_NO_10) return;
                }
                else if (Common.Mtd.FunctionType == 0 && Common.Mtd.MachineType == 24)
                {
                    if (RealTimeValue_2412.MachineAlarm.Abnormal_NO_1 || RealTimeValue_2412.MachineAlarm.Abnormal_NO_2
                        || RealTimeValue_2412.MachineAlarm.Abnormal_NO_3 || RealTimeValue_2412.MachineAlarm.Abnormal_NO_4
                        || RealTimeValue_2412.MachineAlarm.Abnormal_NO_5 || RealTimeValue_2412.MachineAlarm.Abnormal_NO_6
                        || RealTimeValue_2412.MachineAlarm.Abnormal_NO_7 || RealTimeValue_2412.MachineAlarm.Abnormal_NO_8
                        || RealTimeValue_2412.MachineAlarm.Abnormal_NO_9 || RealTimeValue_2412.MachineAlarm.Abnormal_NO_10
                        || RealTimeValue_2412.MachineAlarm.Abnormal_NO_11 || RealTimeValue_2412.MachineAlarm.Abnormal_NO_12) return;
                }
                else if (Common.Mtd.FunctionType == 0 && Common.Mtd.MachineType < 24)
                {
                    foreach (AutoCalibrateScaleModel a in listAutoCalibrateScaleModel)
                    {
                        switch (a.ScaleNo)
                        {
                            case 1:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_1;
                                break;
                            case 2:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_2;
                                break;
                            case 3:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_3;
                                break;
                            case 4:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_4;
                                break;
                            case 5:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_5;
                                break;
                            case 6:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_6;
                                break;
                            case 7:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_7;
                                break;
                            case 8:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_8;
                                break;
                            case 9:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_9;
                                break;
                            case 10:
                                a.Abnormal = RealTimeValue.MachineAlarm.Abnormal_NO_10;
                                break;
                        }
                    }
                    if (listAutoCalibrateScaleModel.Count(s => s.IsCalibrate && s.Abnormal) > 0) return;
                }

                string message = Application.Current.FindResource("A0027").ToString();//请输入\"{0}\"，且为整数!
                // The bucket weight must parse as a decimal. Otherwise the A0027 message is shown
                // with the label's text, and the box is focused and selected for retyping.
                if (!decimal.TryParse(tbBucketWeight.Text, out dBucketSetWeight))
                {
                    MessageBox.Show(string.Format(message, lblBucketWG.Content.ToString()));
                    tbBucketWeight.Focus(); tbBucketWeight.SelectAll();
                    return;
                }
                // Writes the final set weight and tolerance into each entry. This replaces the
                // earlier values that AutoCalibrateScaleModelInLoad copied in before parsing.
                dBucketTolerance = Mtd.AutoCheckScaleTolerance;
                foreach (AutoCalibrateScaleModel m in listAutoCalibrateScaleModel)
                {
                    m.SetValue = dBucketSetWeight;
                    m.Tolerance = dBucketTolerance;
                }

                if (IsScaleChecking) return;

                // From here the run is active. The button and the scale checkboxes stay disabled
                // until NextAutoCalibrateJudge sees no entry left in Start or Stop.
                IsWindowOpened = true;
                IsScaleChecking = true;
                btnScaleCheckStart.IsEnabled = false;
                for (int i = 0; i < ScaleNum; i++)
                {
                    // The first ScaleNum children of ScaleNos are taken to be the scale
                    // checkboxes, in scale order.
                    ScaleNos.Children[i].IsEnabled = false;//桶称号
                }

                ListScaleRealWeightNotify.Clear();
                ScaleCheckStartTime = DateTime.Now;//启动复 开始时间
                tbCheckResult.Text = "";

                // Starts the handshake poll now that IsScaleChecking is true.
                ScaleCheckRealTimeValue();
                isNextCheck = false;
                // Blocks this click for up to 3000 ms per attempt. Its acknowledgement calls
                // NextAutoCalibrateJudge, which starts the first selected scale.
                WriteFpScaleCheckON();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private bool AutoCalibrateScaleModelInLoad()
        {
            // Builds entries 1..ScaleNum from the first ScaleNum children, each cast to CheckBox;
            // ticked boxes become Start with IsCalibrate set, the rest NoStart. Returns true only
            // if at least one box is ticked. Example: ScaleNum 3 with boxes 1 and 3 ticked gives
            // Start, NoStart, Start and true. An exception is logged, and the method returns
            // whatever it found up to then.
            bool r = false;
            try
            {
                ScaleCheckStartTime = DateTime.Now;//监控 校称记录 开始时间
                AutoCalibrateScaleModel sm = new AutoCalibrateScaleModel();
                for (int i = 0; i < ScaleNum; i++)
                {
                    sm = new AutoCalibrateScaleModel();
                    sm.SetValue = dBucketSetWeight;
                    sm.Tolerance = dBucketTolerance;
                    sm.CalibrateStartTime = ScaleCheckStartTime;
                    sm.Abnormal = false;
                    CheckBox cb = (CheckBox)ScaleNos.Children[i];
                    if (cb.IsChecked != null && (bool)cb.IsChecked)
                    {
                        sm.ScaleNo = i + 1;
                        sm.CalibrateState = CalibrateStateEnum.Start;
                        sm.IsCalibrate = true;
                        r = true;
                    }
                    else
                    {
                        sm.ScaleNo = i + 1;
                        sm.CalibrateState = CalibrateStateEnum.NoStart;
                        sm.IsCalibrate = false;
                    }
                    listAutoCalibrateScaleModel.Add(sm);
                }
                if (SysteSetting.TotalRepeat)
                {
                    sm = new AutoCalibrateScaleModel();
                    sm.SetValue = dBucketSetWeight;
                    sm.Tolerance = dBucketTolerance;
                    sm.CalibrateStartTime = ScaleCheckStartTime;
                    // Child 24 is read as the total-check box; its entry always uses scale number
                    // 100.
                    CheckBox cb = (CheckBox)ScaleNos.Children[24];
                    if (cb.IsChecked != null && (bool)cb.IsChecked)
                    {
                        sm.ScaleNo = 100;
                        sm.CalibrateState = CalibrateStateEnum.Start;
                        sm.IsCalibrate = true;
                        r = true;
                    }
                    else
                    {
                        sm.ScaleNo = 100;
                        sm.CalibrateState = CalibrateStateEnum.NoStart;
                        sm.IsCalibrate = false;
                    }
                    listAutoCalibrateScaleModel.Add(sm);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
            return r;
        }
        /// <summary>
        /// Chooses the next step after each acknowledged step. With no entry in Stop and at least
        /// one in Start, it moves the first Start entry to Stop and writes the bucket weight for
        /// it. Otherwise it clears the handshake bits, and if nothing is left in Start or Stop it
        /// ends the run. Example: entries Start, NoStart, Start. The first call marks scale 1 Stop;
        /// once 1 is Finish, scale 3 is marked Stop; once 3 is Finish, the run ends.
        /// </summary>
        private void NextAutoCalibrateJudge()
        {
            try
            {
                if (listAutoCalibrateScaleModel != null)
                {
                    if (listAutoCalibrateScaleModel.Where(w => w.CalibrateState == CalibrateStateEnum.Stop).Count() == 0 && listAutoCalibrateScaleModel.Where(w => w.CalibrateState == CalibrateStateEnum.Start).Count() > 0)
                    {
                        AutoCalibrateScaleModel asm = listAutoCalibrateScaleModel.Where(w => w.CalibrateState == CalibrateStateEnum.Start).FirstOrDefault();
                        asm.CalibrateState = CalibrateStateEnum.Stop;

                        BucketWeightWrite();
                    }
                    else
                    {
                        ScaleCheckHandshakeOFFWrite();

                        // The run counts as complete, with the UI re-enabled and the record saved,
                        // only when every selected entry is Finish. Entries still in Start or Stop
                        // keep it open; unselected NoStart entries are ignored.
                        if (listAutoCalibrateScaleModel.Where(w => w.CalibrateState != CalibrateStateEnum.Finish && w.CalibrateState != CalibrateStateEnum.NoStart).Count() == 0)
                        {
                            // Run through Dispatcher.Invoke so the control and bound-collection
                            // changes happen on the window's thread. The callers are PLC
                            // completion handlers.
                            Dispatcher.Invoke(new Action(() =>
                            {
                                IsScaleChecking = false;
                                btnScaleCheckStart.IsEnabled = true;
                                for (int i = 0; i < ScaleNum; i++)
                                {
                                    ScaleNos.Children[i].IsEnabled = true;//桶称号
                                }
                                // Stamps an end time only on finished entries; NoStart entries
                                // keep their default.
                                listAutoCalibrateScaleModel.Where(w => w.CalibrateState == CalibrateStateEnum.Finish).ToList().ForEach(f => f.CalibrateEndTime = DateTime.Now);
                                // The save runs on a worker, so the window does not wait for it.
                                AddAutoCalibrateRecord();
                                if (ListScaleRealWeightNotify.Count(s => s.IsError) == 0)
                                {
                                    // If any row has IsError, the red NG text set by RecordData
                                    // stays in place.
                                    tbCheckResult.Text = Application.Current.FindResource("ScaleCheckOK").ToString();
                                    tbCheckResult.Foreground = new SolidColorBrush(Colors.Blue);
                                }

                            }));
                        }
                    }
                }
                else
                {
                    btnScaleCheckStart.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }

        /// <summary>
        /// Acknowledgement flag for the ON write. It is false only while a write waits for its
        /// reply.
        /// </summary>
        bool isScaleCheckON = true;
        /// <summary>
        /// Forces AutoCheckRun to 1 and then waits. The inner task checks the flag every 100 ms, up
        /// to 30 times, so about 3000 ms. If no acknowledgement has set isScaleCheckON and the
        /// window is still open, the method calls itself on a BackgroundWorker. This repeats until
        /// the PLC replies or the window closes.
        /// </summary>
        private void WriteFpScaleCheckON()
        {
            try
            {
                isScaleCheckON = false;
                Device d1 = gg.listDevices.Where(t => t.Title == "AutoCheckRun").FirstOrDefault();
                FpScaleCheckON.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ForceSingleBit, new string[,] { { d1.IO_Address, "1" } });

                // tsk.Wait blocks the calling thread for the whole wait, so a caller on the UI
                // thread freezes for up to 3000 ms per attempt.
                using (System.Threading.Tasks.Task tsk = new System.Threading.Tasks.Task(() =>
                {
                    int sum = 0;//等待时间为3000ms
                    while (sum * 100 < 3000)
                    {
                        if (isScaleCheckON || !IsWindowOpened) return;//收到成功返回信号或者关闭窗口则结束
                        System.Threading.Thread.Sleep(100);//每次等待100ms
                        sum += 1;
                    }
                }))
                {
                    tsk.Start();
                    tsk.Wait();
                }
                if (!isScaleCheckON && IsWindowOpened)
                {
                    // The resend runs on the worker's thread, so this call returns; the worker's
                    // own wait then blocks that thread instead.
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) =>
                        {
                            WriteFpScaleCheckON();
                        };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        private void FpScaleCheckON_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Ends the ON wait. The reply values are logged after conversion with
                // Convert16To10.
                isScaleCheckON = true;
                foreach (string IO_Address in pointValue.Keys)
                {
                    arrLog.Add(StationName + "  " + IO_Address + " ON 返回值 " + Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TransferCSharp, LogName);
                arrLog.Add("复秤启动信号 ON ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.GlobalPrinciple, LogName);
                // Re-arms the OFF write so that the bucket-weight acknowledgement forces
                // AutoCheckRun back to 0 for this run.
                isScaleCheckOFF = false;
                // Moves the first selected scale into Stop and sends its bucket weight.
                NextAutoCalibrateJudge();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }

        /// <summary>
        /// Acknowledgement flag for the bucket-weight write.
        /// </summary>
        bool isBucketWeight = true;
        /// <summary>
        /// Sends the set weight and the number of the entry in Stop in one command. The weight is
        /// multiplied by multiple and cast to int, which truncates: 12.55 with multiple 10 gives
        /// 125. The two values go through Convert10To16 with widths 8 and 4. It waits and resends
        /// like the ON write. It has no try block, so an exception reaches its caller's handler.
        /// </summary>
        private void BucketWeightWrite()
        {
            // Picks the entry that NextAutoCalibrateJudge has just moved to Stop.
            AutoCalibrateScaleModel asm = listAutoCalibrateScaleModel.Where(w => w.CalibrateState == CalibrateStateEnum.Stop).FirstOrDefault();
            isBucketWeight = false;
            Device d1 = gg.listDevices.Where(t => t.Title == "NextCheckNo").FirstOrDefault();
            Device d2 = gg.listDevices.Where(t => t.Title == "AutoCheckBucketValue").FirstOrDefault();
            fpBucketWeightWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ForceSingleBit,
                new string[,] { { d2.IO_Address, new Function().Convert10To16((int)(dBucketSetWeight * multiple), 8) }, { d1.IO_Address, new Function().Convert10To16(asm.ScaleNo, 4) } });


            using (System.Threading.Tasks.Task tsk = new System.Threading.Tasks.Task(() =>
            {
                int sum = 0;//等待时间为3000ms
                while (sum * 100 < 3000)
                {
                    if (isBucketWeight || !IsWindowOpened) return;//收到成功返回信号或者关闭窗口则结束
                    System.Threading.Thread.Sleep(100);//每次等待100ms
                    sum += 1;
                }
            }))
            {
                tsk.Start();
                tsk.Wait();
            }
            if (!isBucketWeight && IsWindowOpened)
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        BucketWeightWrite();//桶重
                    };
                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        backgroundWorker.Dispose();
                    };

                    backgroundWorker.RunWorkerAsync();
                }
            }
        }
        private void fpBucketWeightWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Only a first reply value of "0" counts as success. Any other value leaves
                // isBucketWeight false, so the wait times out and the write is sent again.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    isBucketWeight = true;
                    arrLog.Add("校称桶重量参数写入成功");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.GlobalPrinciple, LogName);

                    // Holds this handler for 2000 ms before the follow-up writes. AutoCheckRun is
                    // forced OFF only if no OFF acknowledgement has arrived since the ON one. The
                    // handshake bits are cleared only when a further scale is pending.
                    System.Threading.Thread.Sleep(2000);
                    if (!isScaleCheckOFF) WriteFpScaleCheckOFF();
                    if (isNextCheck) ScaleCheckHandshakeOFFWrite();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Starts false. The OFF acknowledgement sets it and the ON acknowledgement resets it, so
        /// AutoCheckRun is forced OFF once per ON.
        /// </summary>
        bool isScaleCheckOFF = false;//串行发送，上一条返回后才发下一条
        /// <summary>
        /// Forces AutoCheckRun to 0, with the same 3000 ms wait and resend on a BackgroundWorker as
        /// WriteFpScaleCheckON.
        /// </summary>
        private void WriteFpScaleCheckOFF()
        {
            try
            {
                isScaleCheckOFF = false;
                Device d1 = gg.listDevices.Where(t => t.Title == "AutoCheckRun").FirstOrDefault();
                FpScaleCheckOFF.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ForceSingleBit, new string[,] { { d1.IO_Address, "0" } });

                using (System.Threading.Tasks.Task tsk = new System.Threading.Tasks.Task(() =>
                {
                    int sum = 0;//等待时间为3000ms
                    while (sum * 100 < 3000)
                    {
                        if (isScaleCheckOFF || !IsWindowOpened) return;//收到成功返回信号或者关闭窗口则结束
                        System.Threading.Thread.Sleep(100);//每次等待100ms
                        sum += 1;
                    }
                }))
                {
                    tsk.Start();
                    tsk.Wait();
                }
                if (!isScaleCheckOFF && IsWindowOpened)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) =>
                        {
                            WriteFpScaleCheckOFF();
                        };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        private void FpScaleCheckOFF_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                isScaleCheckOFF = true;
                // Collects into a local list, so the shared arrLog does not grow here.
                ArrayList arrLogOFF = new ArrayList();
                foreach (string IO_Address in pointValue.Keys)
                {
                    arrLogOFF.Add(StationName + "  " + IO_Address + " OFF 返回值 " + Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLogOFF, Common.Log.LogType.TransferCSharp, LogName);
                arrLogOFF.Add("校秤启动信号 OFF ");
                Log.GetIns().WriteReadmeLog(arrLogOFF, Log.LogType.GlobalPrinciple, LogName);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        #endregion
        #region 2 交握信号发送
        /// <summary>
        /// Acknowledgement flag for the handshake answer.
        /// </summary>
        bool isScaleCheckHandshakeON = false;

        /// <summary>
        /// PC回应交握信号 ON，写入成功后读取秤位
        /// </summary>
        private void ScaleCheckHandshakeONWrite()
        {
            try
            {
                // Sets Receive and Complete to 1 in one command, answering the PLC's Start and
                // Request pair. It waits and resends like the other writes.
                isScaleCheckHandshakeON = false;
                FpScaleCheckHandshakeONWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ForceSingleBit, new string[,] {
                { dHandshakeReceive.IO_Address, "1" },
                { dHandshakeComplete.IO_Address, "1" }});

                using (System.Threading.Tasks.Task tsk = new System.Threading.Tasks.Task(() =>
                {
                    int sum = 0;//等待时间为3000ms
                    while (sum * 100 < 3000)
                    {
                        if (isScaleCheckHandshakeON || !IsWindowOpened) return;//收到成功返回信号或者关闭窗口则结束
                        System.Threading.Thread.Sleep(100);//每次等待100ms
                        sum += 1;
                    }
                }))
                {
                    tsk.Start();
                    tsk.Wait();
                }
                if (!isScaleCheckHandshakeON && IsWindowOpened)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) =>
                        {
                            ScaleCheckHandshakeONWrite();
                        };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        private void FpScaleCheckHandshakeONWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Ends the handshake wait and logs the reply values.
                isScaleCheckHandshakeON = true;
                ArrayList arrLogHandshake = new ArrayList();
                foreach (string IO_Address in pointValue.Keys)
                {
                    arrLogHandshake.Add(StationName + "  " + IO_Address + " ON 返回值 " + Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLogHandshake, Common.Log.LogType.TransferCSharp, LogName);
                arrLogHandshake.Add("复秤 PC回应交握信号 ON ");
                Log.GetIns().WriteReadmeLog(arrLogHandshake, Log.LogType.GlobalPrinciple, LogName);

                // Reads the scale number only after the PLC has acknowledged the handshake answer.
                ReadScaleNo();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }

        /// <summary>
        /// Acknowledgement flag for clearing the handshake bits.
        /// </summary>
        bool isScaleCheckHandshakeOFF = true;

        /// <summary>
        /// 交握关闭
        /// </summary>
        private void ScaleCheckHandshakeOFFWrite()
        {
            try
            {
                // Sets Receive and Complete back to 0. It is called from NextAutoCalibrateJudge
                // when it does not start a scale, and after a bucket-weight acknowledgement while
                // isNextCheck is set.
                isScaleCheckHandshakeOFF = false;

                FpScaleCheckHandshakeOFFWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ForceSingleBit, new string[,] {
                { dHandshakeReceive.IO_Address, "0" },
                { dHandshakeComplete.IO_Address, "0" } });
                using (System.Threading.Tasks.Task tsk = new System.Threading.Tasks.Task(() =>
                {
                    int sum = 0;//等待时间为3000ms
                    while (sum * 100 < 3000)
                    {
                        if (isScaleCheckHandshakeOFF || !IsWindowOpened) return;//收到成功返回信号或者关闭窗口则结束
                        System.Threading.Thread.Sleep(100);//每次等待100ms
                        sum += 1;
                    }
                }))
                {
                    tsk.Start();
                    tsk.Wait();
                }
                if (!isScaleCheckHandshakeOFF && IsWindowOpened)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) =>
                        {
                            ScaleCheckHandshakeOFFWrite();
                        };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        private void FpScaleCheckHandshakeOFFWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Clearing isNextCheck keeps the next bucket-weight acknowledgement from sending
                // this OFF write again unless ReadScaleNo sets it once more.
                isNextCheck = false;
                isScaleCheckHandshakeOFF = true;
                ArrayList arrLogHandshake = new ArrayList();
                foreach (string IO_Address in pointValue.Keys)
                {
                    arrLogHandshake.Add(StationName + "  " + IO_Address + " OFF 返回值 " + Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLogHandshake, Common.Log.LogType.TransferCSharp, LogName);
                arrLogHandshake.Add("复秤 PC回应交握信号 OFF ");
                Log.GetIns().WriteReadmeLog(arrLogHandshake, Log.LogType.GlobalPrinciple, LogName);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        #endregion
        #region 3 读取获得秤位号，以及称重数据
        /// <summary>
        /// Acknowledgement flag for the scale-number read.
        /// </summary>
        bool isReadScaleNo = true;

        /// <summary>
        /// 读取秤位号
        /// </summary>
        private void ReadScaleNo()
        {
            try
            {
                // Reads the AutoCheckScaleNo register, with the same 3000 ms wait and resend as
                // the writes.
                isReadScaleNo = false;
                dScaleNo = gg.listDevices.Where(d => d.Title == "AutoCheckScaleNo").FirstOrDefault();
                FpReadScaleNo.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ReadRegister, new string[1] { dScaleNo.IO_Address });

                using (System.Threading.Tasks.Task tsk = new System.Threading.Tasks.Task(() =>
                {
                    int sum = 0;//等待时间为3000ms
                    while (sum * 100 < 3000)
                    {
                        if (isReadScaleNo || !IsWindowOpened) return;//收到成功返回信号或者关闭窗口则结束
                        System.Threading.Thread.Sleep(100);//每次等待100ms
                        sum += 1;
                    }
                }))
                {
                    tsk.Start();
                    tsk.Wait();
                }
                if (!isReadScaleNo && IsWindowOpened)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) =>
                        {
                            ReadScaleNo();
                        };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        private void FpReadScaleNo_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Ends the read wait. Logging happens before the value is used, so a reply that
                // later fails to parse is still logged.
                isReadScaleNo = true;
                ArrayList arrLogNo = new ArrayList();
                foreach (string IO_Address in pointValue.Keys)
                {
                    arrLogNo.Add(StationName + "  " + IO_Address + " ON 返回值 " + Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLogNo, Log.LogType.TransferCSharp, LogName);
                arrLogNo.Add("读取秤位成功");
                Log.GetIns().WriteReadmeLog(arrLogNo, Log.LogType.GlobalPrinciple, LogName);

                foreach (string IO_Address in pointValue.Keys)
                {
                    Device d1 = gg.listDevices.Where(d => d.IO_Address == IO_Address).FirstOrDefault();
                    if (d1 != null)
                    {
                        switch (d1.Title)
                        {
                            case "AutoCheckScaleNo":
                                // The register value goes through Convert16To10 and int.Parse. A
                                // value that fails to parse throws, and the exception is logged
                                // below.
                                CurrentScaleNum = int.Parse(Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString());
                                break;
                        }
                    }
                }
                // Finds the entry whose ScaleNo equals the number read. With no such entry asm is
                // null; the exception is caught and logged, and neither branch below runs.
                AutoCalibrateScaleModel asm = listAutoCalibrateScaleModel.Where(w => w.ScaleNo == CurrentScaleNum).FirstOrDefault();
                // If the PLC names the scale now in Stop, its weight is read next. Any other scale
                // is marked Finish with no reading, and the sequence moves on. Example: scale 3 is
                // in Stop. A reply of 3 reads the weight; a reply of 5 (in Start) finishes entry 5
                // with no value.
                if (asm.CalibrateState == CalibrateStateEnum.Stop)
                {
                    // Remembers that more scales wait, so the bucket-weight step for the next one
                    // also clears the handshake bits.
                    if (listAutoCalibrateScaleModel.ToList().Where(w => w.CalibrateState == CalibrateStateEnum.Start).Count() > 0) isNextCheck = true;
                    ReadScaleWeight();
                }
                else
                {
                    asm.CalibrateState = CalibrateStateEnum.Finish;
                    NextAutoCalibrateJudge();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }

        bool isReadScaleWeight = true;
        /// <summary>
        /// Kept in a field so the reply handler can pick this address's value out of the reply.
        /// </summary>
        string ScaleWeightAddress = "";
        private void ReadScaleWeight()
        {
            try
            {
                isReadScaleWeight = false;
                // FirstOrDefault returns null when no AutoCheckWeightValue device exists; the
                // IO_Address access then throws and is logged.
                ScaleWeightAddress = gg.listDevices.Where(d => d.Title == "AutoCheckWeightValue").FirstOrDefault().IO_Address;
                FpReadScaleWeight.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo,
                    CommandCode.ReadRegister,
                    new string[1] { ScaleWeightAddress });

                using (System.Threading.Tasks.Task tsk = new System.Threading.Tasks.Task(() =>
                {
                    int sum = 0;//等待时间为3000ms
                    while (sum * 100 < 3000)
                    {
                        if (isReadScaleWeight || !IsWindowOpened) return;//收到成功返回信号或者关闭窗口则结束
                        System.Threading.Thread.Sleep(100);//每次等待100ms
                        sum += 1;
                    }
                }))
                {
                    tsk.Start();
                    tsk.Wait();
                }
                if (!isReadScaleWeight && IsWindowOpened)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) =>
                        {
                            ReadScaleWeight();
                        };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        private void FpReadScaleWeight_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Ends the weight-read wait and logs the raw reply.
                isReadScaleWeight = true;
                ArrayList arrLogWeight = new ArrayList();
                foreach (string IO_Address in pointValue.Keys)
                {
                    arrLogWeight.Add(StationName + "  " + IO_Address + " ON 返回值 " + Function.GetIns().Convert16To10(pointValue[IO_Address]).ToString());
                }
                Log.GetIns().WriteReadmeLog(arrLogWeight, Log.LogType.TransferCSharp, LogName);
                arrLogWeight.Add("读取桶重成功");
                Log.GetIns().WriteReadmeLog(arrLogWeight, Log.LogType.GlobalPrinciple, LogName);

                // Only a positive raw value is used, divided by multiple. A missing key, zero or a
                // negative value gives 0, as does a failed parse. Example: a raw 1250 with
                // multiple 10 gives 125.
                if (pointValue.Keys.Contains(ScaleWeightAddress) && Function.GetIns().Convert16To10(pointValue[ScaleWeightAddress]) > 0)
                {
                    if (!decimal.TryParse((decimal.Parse(Function.GetIns().Convert16To10(pointValue[ScaleWeightAddress]).ToString()) / multiple).ToString(), out dBucketRealWeight))
                    {
                        dBucketRealWeight = 0;
                    }
                }
                else
                {
                    dBucketRealWeight = 0;
                }
                if (listAutoCalibrateScaleModel != null)
                {
                    AutoCalibrateScaleModel asm = listAutoCalibrateScaleModel.Where(w => w.CalibrateState == CalibrateStateEnum.Stop).FirstOrDefault();
                    if (asm != null)
                    {
                        asm.CalibrateRealValue = dBucketRealWeight;
                        asm.IsError = false;
                        // Bounds are inclusive. With set 125 and tolerance 2, readings of 123 and
                        // 127 pass, while 127.1 or 122.9 set IsError.
                        if (asm.CalibrateRealValue > asm.SetValue + asm.Tolerance || asm.CalibrateRealValue < asm.SetValue - asm.Tolerance) asm.IsError = true;
                        // Finish lets NextAutoCalibrateJudge start the next Start entry or end the
                        // run.
                        asm.CalibrateState = CalibrateStateEnum.Finish;
                    }
                    // Adds a result row even when no entry is in Stop, using CurrentScaleNum and
                    // the weight just read.
                    RecordData();
                }
                NextAutoCalibrateJudge();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        /// <summary>
        /// Adds a result row on the window's thread from the shared fields rather than the entry.
        /// Its IsError therefore uses dBucketSetWeight and dBucketTolerance, with the same
        /// inclusive range as the entry check.
        /// </summary>
        private void RecordData()
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    bool IsError = false;
                    // An out-of-range weight also turns the result text to red NG. Nothing later
                    // in the run resets it; only the next start clears the text.
                    if (dBucketRealWeight < dBucketSetWeight - dBucketTolerance || dBucketRealWeight > dBucketSetWeight + dBucketTolerance)
                    {
                        IsError = true;
                        tbCheckResult.Text = Application.Current.FindResource("ScaleCheckNG").ToString();//"【校称结果】：NG";
                        tbCheckResult.Foreground = new SolidColorBrush(Colors.Red);
                    }

                    ScaleCheckEndTime = DateTime.Now;

                    ScaleCheckModel sModel = new ScaleCheckModel()
                    {
                        ScaleNo = CurrentScaleNum.ToString(),
                        Tolerance = dBucketTolerance.ToString(),
                        StandardValue = dBucketSetWeight.ToString(),
                        RealValue = dBucketRealWeight.ToString(),
                        StartTime = ScaleCheckStartTime,
                        EndTime = ScaleCheckEndTime
                    };
                    // ListScaleRealWeightNotify is a dependency property, so this must run on the
                    // window's thread, which the Dispatcher.Invoke above provides.
                    ListScaleRealWeightNotify.Add(new ScaleRealWeightNotify
                    {
                        ScaleNO = CurrentScaleNum.ToString(),
                        RealWeight = dBucketRealWeight.ToString(),
                        IsError = IsError

                    });
                }));
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Saves on a BackgroundWorker. Inside the worker the shared list is copied with ToList,
        /// and the copy goes to SaveAutoCheckScaleRecord; the copy holds the same entry objects the
        /// window uses. Exceptions raised inside DoWork are not caught by this try block.
        /// </summary>
        private void AddAutoCalibrateRecord()
        {
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (send, args) =>
                    {
                        List<AutoCalibrateScaleModel> listAutoCalibrateScaleModel1 = listAutoCalibrateScaleModel.ToList();
                        bWeighingRecord.SaveAutoCheckScaleRecord(listAutoCalibrateScaleModel1);
                    };
                    backgroundWorker.RunWorkerCompleted += (send, args) =>
                    {
                        backgroundWorker.Dispose();
                    };

                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
                MessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region 4 重启
        /// <summary>
        /// Acknowledgement flag for the reset write.
        /// </summary>
        bool isSystemReset = true;
        /// <summary>
        /// 系统重启
        /// </summary>
        private void SystemReset()
        {
            try
            {
                // Forces every device in the SystemReset group to 0 in one command. If the group
                // is missing, the exception is logged and nothing is sent.
                isSystemReset = false;
                Group gGresetFlag = ds.listGroups.Where(g => g.Name == "SystemReset").FirstOrDefault();
                string[,] IO_Codes = new string[gGresetFlag.listDevices.Count, 2];
                for (int i = 0; i < gGresetFlag.listDevices.Count; i++)
                {
                    IO_Codes[i, 0] = gGresetFlag.listDevices[i].IO_Address;
                    IO_Codes[i, 1] = "0";
                }
                FpSystemReset.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.ForceSingleBit, IO_Codes);

                using (System.Threading.Tasks.Task tsk = new System.Threading.Tasks.Task(() =>
                {
                    int sum = 0;//等待时间为3000ms
                    while (sum * 100 < 3000)
                    {
                        // This runs after IsWindowOpened is cleared, so the loop ignores that flag
                        // and the method keeps resending until the acknowledgement arrives.
                        if (isSystemReset) return;//收到成功返回信号则结束
                        System.Threading.Thread.Sleep(100);//每次等待100ms
                        sum += 1;
                    }
                }))
                {
                    tsk.Start();
                    tsk.Wait();
                }
                if (!isSystemReset)
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (send, args) =>
                        {
                            SystemReset();
                        };
                        backgroundWorker.RunWorkerCompleted += (send, args) =>
                        {
                            backgroundWorker.Dispose();
                        };

                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        private void FpSystemReset_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Ends the reset wait; the acknowledgement then triggers the DeviceReset action.
                isSystemReset = true;

                ResetRun();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        
        /// <summary>
        /// Replaces arrLog with a new list before logging, then asks MNReset to act on the
        /// DeviceReset group. Nothing happens if MNReset is null.
        /// </summary>
        private void ResetRun()
        {
            try
            {
                if (MNReset != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("设备重启讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.GlobalPrinciple);
                    MNReset.DeviceAction();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        /// <summary>
        /// Runs when MNReset reports its action done; it starts a fresh log list and writes a
        /// completion line.
        /// </summary>
        private void MNReset_DeviceActionComplete(string ActionEventArgs)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("设备重启Complete");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.GlobalPrinciple);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Other);
            }
        }
        #endregion
    }
}
