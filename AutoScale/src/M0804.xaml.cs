/*
 * Runs the main station window of a weighing system. It lays out the bucket, scale, work-order and
 * queue tiles, binds them to the shared RealTimeValue objects and keeps them current.
 * Window_Loaded starts everything: a clock loop, a background load of the work-order schedule and
 * bucket materials, a bucket stock query, the optional barcode scan control, and the MicroScale
 * control with its static events. Refreshes arrive from timer loops, MicroScale events, TCP
 * messages and menu clicks on different threads, so the refreshers write the controls inside
 * Dispatcher.Invoke. The function buttons and the close handler pass operator actions to the
 * MicroScale instance after a confirmation.
 */
using Common;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.StationUI;
using AutoScale.Forms;
using AutoScale.UserControls;
using static AutoScale.UserControls.uc;
using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Data;

namespace AutoScale
{
    /// <summary>
    /// M0804.xaml 的交互逻辑
    /// </summary>
    public partial class M0804 : Window
    {
        /// <summary>
        /// MicroScale control, created near the end of Window_Loaded. It stays null until then, and
        /// also if an earlier step there throws, so every use below checks it for null first.
        /// </summary>
        private MicroScale ms;
        /// <summary>
        /// Barcode scan control, created only when the FoolProofing setting is "Y". The F8 command
        /// relies on it being null otherwise.
        /// </summary>
        private ucBarcodeScan bs;
        /// <summary>
        /// Business object that GetBucketQty uses on BackgroundWorker threads to read the stock
        /// quantity of each bucket.
        /// </summary>
        B_MaterialAndBucket bmb = new B_MaterialAndBucket();
        /// <summary>
        /// First entry in LoadDeviceXml.listDeviceServices whose Name is "MMicroScale01", or null
        /// if there is none.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();

        /// <summary>
        /// TCP通訊模式
        /// </summary>
        private TcpTxRx.DR dr;

        /// <summary>
        /// Binds the panels to the shared static RealTimeValue objects before the window loads, so
        /// values already set there show as soon as the window appears.
        /// </summary>
        public M0804()
        {
            InitializeComponent();

            // RealTimeGrid, Barcode and GBucketsArea share the RealTimeWeighing object, which
            // holds the per-bucket quantity strings that GetBucketQty fills.
            RealTimeGrid.DataContext = RealTimeValue.RealTimeWeighing;
            ErrorMsg.DataContext = RealTimeValue.MachineAlarm;
            Barcode.DataContext = RealTimeValue.RealTimeWeighing;

            GBucketsArea.DataContext = RealTimeValue.RealTimeWeighing;

            FunBtn.DataContext = RealTimeValue.AutoManualNotify;
        }

        /// <summary>
        /// Each step below runs in order inside one try block. An exception in any step is logged
        /// and skips every later step, including creation of ms.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Odd-numbered buckets take the top edge style and even-numbered buckets the
                // bottom edge style. Each starts with image "1" until BindBucketsInfo loads the
                // stored IOValue.
                BucketHead1.TbStyle = UserControlStyles.LeftUpCorner;
                BucketHead2.TbStyle = UserControlStyles.LeftDownCorner;
                Bucket1.Bucket_No = "1";
                Bucket1.TbStyle = UserControlStyles.UpSide;
                Bucket1.Bucket_Img = "1";
                Bucket3.Bucket_No = "3";
                Bucket3.TbStyle = UserControlStyles.UpSide;
                Bucket3.Bucket_Img = "1";
                Bucket5.Bucket_No = "5";
                Bucket5.TbStyle = UserControlStyles.UpSide;
                Bucket5.Bucket_Img = "1";
                Bucket7.Bucket_No = "7";
                Bucket7.TbStyle = UserControlStyles.UpSide;
                Bucket7.Bucket_Img = "1";
                Bucket2.Bucket_No = "2";
                Bucket2.TbStyle = UserControlStyles.DownSide;
                Bucket2.Bucket_Img = "1";
                Bucket4.Bucket_No = "4";
                Bucket4.TbStyle = UserControlStyles.DownSide;
                Bucket4.Bucket_Img = "1";
                Bucket6.Bucket_No = "6";
                Bucket6.TbStyle = UserControlStyles.DownSide;
                Bucket6.Bucket_Img = "1";
                Bucket8.Bucket_No = "8";
                Bucket8.TbStyle = UserControlStyles.DownSide;
                Bucket8.Bucket_Img = "1";
                Scale01.TbStyle = UserControlStyles.NoCorner;
                Scale02.TbStyle = UserControlStyles.NoCorner;
                Scale03.TbStyle = UserControlStyles.NoCorner;
                Scale04.TbStyle = UserControlStyles.NoCorner;
                WorkOrder01.TbStyle = UserControlStyles.NoCorner;
                WorkOrder02.TbStyle = UserControlStyles.NoCorner;
                WorkOrder03.TbStyle = UserControlStyles.NoCorner;
                WorkOrder04.TbStyle = UserControlStyles.NoCorner;
                ErrorMsg.FontColor = CellFontColor.Red;
                // Placeholder schedule colors. WorkOrderSechdule_Refresh replaces them once the
                // database rows arrive.
                WoSchedule1.TbColor = WoScheduleColor.Finished;
                WoSchedule2.TbColor = WoScheduleColor.Finished;
                WoSchedule3.TbColor = WoScheduleColor.Running;
                WoSchedule4.TbColor = WoScheduleColor.Waiting;
                WoSchedule5.TbColor = WoScheduleColor.Waiting;
                WoSchedule6.TbColor = WoScheduleColor.Waiting;
                WoSchedule6.TbStyle = UserControlStyles.DownSide;
                ErrorBarcode1.TbStyle = UserControlStyles.UpSide;
                ErrorBarcode2.TbStyle = UserControlStyles.NoCornerCenter;
                ErrorBarcode3.TbStyle = UserControlStyles.DownSide;

                // Shows the machine id with a "#" prefix; an id of 3 shows as "#3".
                LineNo.Text = "#" + Mtd.MachineID;
                
                Menu1.MenuLoad();
                FunBtn.SetButtonStatus();

                // Clock loop that never ends. Each pass blocks on the UI dispatcher to write the
                // date and time, then sleeps one second, so each tick comes about one second plus
                // the UI wait after the last.
                Task machineTime = new Task(() =>
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime now = DateTime.Now;
                            EquipDate.Text = now.ToString("yyyy/MM/dd");
                            EquipTime.Text = now.ToString("HH:mm:ss");
                        }));
                        Thread.Sleep(1000);
                    }
                });
                machineTime.Start();

                // Other screens raise this static event to make this window reload its schedule.
                // The handler is added each time Window_Loaded runs.
                B_MainForm.RefreshWorkOrder += () =>
                {
                    WorkOrderSechdule_Refresh();
                };

                // Checks the database and loads the data on a worker thread. The error box is sent
                // to the application dispatcher because a window can only be shown from the UI
                // thread.
                Task bindGetWOList = new Task(() =>
                {
                    if (!Mtd.DatabaseConnectionOK)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                    }
                    else
                    {
                        WorkOrderSechdule_Refresh();
                        BindBucketsInfo();
                    }
                });
                bindGetWOList.Start();

                // Runs whatever the database check found; GetBucketQty logs its own failures.
                GetBucketQty();

                // The "FoolProofing" key must exist. A missing key makes ToString throw, which
                // reaches the catch below and skips the rest of the setup.
                if (ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    bs = new ucBarcodeScan();
                    // After material is fed into the tanks, the scan control triggers a reload of
                    // the bucket quantities.
                    bs.AfterFeedinTanks += () =>
                        {
                            GetBucketQty();
                        };
                    PLCStateGrid.Children.Add(bs);
                    bs.Visibility = Visibility.Hidden;
                    // Every child of Buckets1 and Buckets2 must be a ucBucket; the cast throws
                    // otherwise.
                    for (int i = 0; i < Buckets1.Children.Count; i++)
                    {
                        ucBucket bucket = (ucBucket)Buckets1.Children[i];
                        bucket.ShowBucketLock = true;
                    }
                    for (int i = 0; i < Buckets2.Children.Count; i++)
                    {
                        ucBucket bucket = (ucBucket)Buckets2.Children[i];
                        bucket.ShowBucketLock = true;
                    }
                }

                ms = new MicroScale();
                ms.Margin = new Thickness(10);
                // A manual refresh from the scale control reloads bucket quantities through
                // ms_manualRefresh.
                ms.manualRefresh += ms_manualRefresh;

                // Static event: each change to MicroScale's scheduling queue redraws the queue and
                // error barcode panels.
                MicroScale.QueueChange += MicroScale_QueueChange;
                // With MES present, three extra links are set up: batch completions go to Class1,
                // TCP DataRefresh1 messages reload the schedule, and a loop reloads it every 15
                // seconds.
                if (Mtd.MESExist)
                {
                    MicroScale.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    dr = new TcpTxRx.DR();
                    dr.GetMessage += (mt) =>
                    {
                        // Only DataRefresh1 messages trigger a reload; all other message types are
                        // ignored here.
                        if (mt == TcpTxRx.Function.MessageType.DataRefresh1)
                            WorkOrderSechdule_Refresh();
                    };

                    // Polling loop that never ends. It sleeps first, so the first poll comes 15
                    // seconds after load, and WorkOrderSechdule_Refresh handles its own
                    // dispatching.
                    Task Changer = new Task(() =>
                        {
                            while (true)
                            {
                                Thread.Sleep(15000);
                                WorkOrderSechdule_Refresh();
                            }
                        });
                    Changer.Start();
                }

                // Added last, after all of its event handlers are attached.
                PLCStateGrid.Children.Add(ms);
            }
            catch(Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FORM);
            }
        }

        /// <summary>
        /// Handler for the scale control's manualRefresh event. Its argument is ignored, and any
        /// failure is logged.
        /// </summary>
        void ms_manualRefresh(object obj)
        {
            try
            {
                GetBucketQty();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FORM);
            }
        }

        /// <summary>
        /// Called from MicroScale's QueueChange event, possibly on a non-UI thread. Each
        /// Dispatcher.Invoke blocks until the UI has finished, so the queue panel, then the error
        /// barcode panel, then the quantity reload and the list refresh run in that order.
        /// </summary>
        void MicroScale_QueueChange()
        {
            QueueGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Row i shows the queue entry counted from the end: i=0 is the last model. If
                    // the queue has 2 entries, rows 0 and 1 show entries 1 and 0, and rows 2 and 3
                    // are cleared.
                    for (int i = 0; i < QueueGrid.Children.Count; i++)
                    {
                        int index = MicroScale.qScaleSchedulingModels.Count - 1 - i;
                        if (index < 0)
                        {
                            ucWorkingOrder empty = (ucWorkingOrder)QueueGrid.Children[i];
                            empty.R0Text = string.Empty;
                            empty.R1Text = string.Empty;
                            empty.R2Text = string.Empty;
                            empty.R3Text = string.Empty;
                            empty.bindData();
                            continue;
                        }
                        // The cast requires every QueueGrid child to be a ucWorkingOrder. An
                        // exception ends the loop, so the rows after the failing one keep their
                        // old text.
                        ucWorkingOrder wo = (ucWorkingOrder)QueueGrid.Children[i];
                        wo.R0Text = MicroScale.qScaleSchedulingModels.ElementAt(index).WorkOrderNo;
                        wo.R1Text = MicroScale.qScaleSchedulingModels.ElementAt(index).CurrentBatch.ToString();

                        // The batch text turns red when any alarm of type 2 or 3 is listed.
                        // Otherwise, and also when the alarm list is null, it uses the fixed RGB
                        // color below.
                        if(MicroScale.qScaleSchedulingModels.ElementAt(index).listAlarmInformationModels != null)
                        {
                            if(MicroScale.qScaleSchedulingModels.ElementAt(index).listAlarmInformationModels.Where(at => at.AlarmType == 2 || at.AlarmType == 3).Count() > 0)
                            {
                                wo.R1Foreground = Colors.Red;
                            }
                            else
                            {
                                wo.R1Foreground = Color.FromRgb(18, 250, 177);
                            }
                        }
                        else
                        {
                            wo.R1Foreground = Color.FromRgb(18, 250, 177);
                        }

                        // A model that is not weighing shows "0" for both the set total and the
                        // weighed total.
                        if (MicroScale.qScaleSchedulingModels.ElementAt(index).isWeighing)
                        {
                            // R2 sums SetValue × 1000 over formula lines with ChannelNo_Sort ≤
                            // 2i+2, where i is the row index rather than the queue index. For row
                            // 1, channels up to 4 count, so set values 0.25 and 0.5 give 250 + 500
                            // = "750". R3 sums the same lines' WeighingValue without scaling.
                            wo.R2Text = (MicroScale.qScaleSchedulingModels.ElementAt(index).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= (i * 2) + 2).Sum(st => double.Parse((st.SetValue * 1000).ToString()))).ToString();
                            wo.R3Text = MicroScale.qScaleSchedulingModels.ElementAt(index).listFormulaModels == null ? "0" :
                                        MicroScale.qScaleSchedulingModels.ElementAt(index).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= (i * 2) + 2).Sum(wt => wt.WeighingValue).ToString();
                        }
                        else
                        {
                            wo.R2Text = "0";
                            wo.R3Text = "0";
                        }

                        // Pushes the four texts and the color into the tile; setting the
                        // properties alone does not redraw it.
                        wo.bindData();
                    }
                }
                catch(Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.FORM);
                }
            }));
            // Every row is cleared first, so rows beyond the list stay blank. With 2 error
            // notifications and 3 rows, the rows show "1" and "2" with their barcodes, and the
            // third is empty.
            ErrorBarcodeGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    for (int i = 0; i < ErrorBarcodeGrid.Children.Count; i++)
                    {
                        // The cast requires every ErrorBarcodeGrid child to be a ucErrorBarcode.
                        ucErrorBarcode e = (ucErrorBarcode)ErrorBarcodeGrid.Children[i];
                        e.ErrorBarcodeNo = "";
                        e.ErrorBarcode = "";
                        if (RealTimeValue.listWeighingErrorNotifys.Count > i)
                        {
                            e.ErrorBarcodeNo = (i + 1).ToString();
                            e.ErrorBarcode = RealTimeValue.listWeighingErrorNotifys[i].ErrorBarcode;
                        }
                        e.BindData();
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.FORM);
                }
            }));
            // Runs on the thread that raised QueueChange, after both UI updates have finished.
            try
            {
                GetBucketQty();
                // Asks B_MainForm to refresh its work order list after each queue change.
                B_MainForm.RefreshWorkOrderList();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FORM);
            }
        }

        /// <summary>
        /// Loads the material part number and image state of each bucket. The query runs on the
        /// calling thread, and the controls are written through the bucket area's dispatcher.
        /// </summary>
        private void BindBucketsInfo()
        {
            try
            {
                if (!Mtd.DatabaseConnectionOK)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }

                // Reads the bucket table on the calling thread, before anything is dispatched to
                // the UI.
                B_MainForm B_Main = new B_MainForm();
                DataTable dt = B_Main.GetBucketsInfo();
                DataView dv = new DataView(dt);

                this.GBucketsArea.Dispatcher.Invoke(new Action(() =>
                {
                    for (int i = 0; i < Buckets1.Children.Count; i++)
                    {
                        ucBucket bucket = (ucBucket)Buckets1.Children[i];
                        // Matches on the plain bucket number, for example BucketNo='3', and uses
                        // the first matching row. A bucket with no row keeps its earlier part
                        // number and image.
                        dv.RowFilter = "BucketNo='" + bucket.Bucket_No + "'";
                        if (dv.Count > 0)
                        {
                            bucket.Bucket_PN = dv[0]["PartNo"].ToString();
                            bucket.Bucket_Img = dv[0]["IOValue"].ToString();
                            bucket.BindData();
                        }

                    }
                    for (int i = 0; i < Buckets2.Children.Count; i++)
                    {
                        ucBucket bucket = (ucBucket)Buckets2.Children[i];
                        dv.RowFilter = "BucketNo='" + bucket.Bucket_No + "'";
                        if (dv.Count > 0)
                        {
                            bucket.Bucket_PN = dv[0]["PartNo"].ToString();
                            bucket.Bucket_Img = dv[0]["IOValue"].ToString();
                            bucket.BindData();
                        }
                    }
                }
                 ));
            }
            catch (Exception ex)
            {
                // Unlike the other refreshers, a failure here is shown to the operator as well as
                // logged.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BUSINESS);
            }
        }

        /// <summary>
        /// Rebuilds the six-row work order schedule from the database. It is called from the load
        /// task, the 15-second loop, TCP messages, the RefreshWorkOrder event and the function
        /// buttons, so the database read runs on the caller's thread and only the control writes
        /// are dispatched.
        /// </summary>
        private void WorkOrderSechdule_Refresh()
        {
            try
            {
                if (!Mtd.DatabaseConnectionOK)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }

                B_MainForm B_Main = new B_MainForm();
                // Calls GetWorkOrderList with a null argument; the rows are shown in the order the
                // query returns them.
                DataTable dt = B_Main.GetWorkOrderList(null);
                // Caps the row count at 6: 9 returned rows give 6, and 4 give 4. GWoSchedule needs
                // at least that many children, or the indexer throws and the error is logged.
                int iRow = dt.Rows.Count > 6 ? 6 : dt.Rows.Count;

                GWoSchedule.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // Blanks every row first, so rows past the returned count end up empty
                        // rather than showing stale orders.
                        for (int i = 0; i < GWoSchedule.Children.Count; i++)
                        {
                            ucWoSchedule wo = (ucWoSchedule)GWoSchedule.Children[i];
                            wo.C0Text = string.Empty;
                            wo.C1Text = string.Empty;
                            wo.C2Text = string.Empty;
                            wo.C3Text = string.Empty;
                            wo.BindData();
                        }

                        int length = 0;
                        for (int i = 0; i < iRow; i++)
                        {
                            ucWoSchedule wo = (ucWoSchedule)GWoSchedule.Children[i];
                            wo.C0Text = (i + 1).ToString();
                            wo.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                            wo.C2Text = dt.Rows[i]["BatchNum"].ToString();
                            wo.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                            // Pads the order number and formula code to the same width. For
                            // "WO123" and "F1", the width is 5 and the formula code becomes "F1"
                            // followed by three spaces.
                            length = wo.C1Text.Length > wo.C3Text.Length ? wo.C1Text.Length : wo.C3Text.Length;
                            wo.C1Text = wo.C1Text.PadRight(length, ' ');
                            wo.C3Text = wo.C3Text.PadRight(length, ' ');

                            // Order state "3" maps to Finished, "2" to Running and "1" to Waiting.
                            // Any other value leaves the tile's previous color.
                            switch (dt.Rows[i]["OrderState"].ToString())
                            {
                                case "3":
                                    wo.TbColor = WoScheduleColor.Finished;
                                    break;
                                case "2":
                                    wo.TbColor = WoScheduleColor.Running;
                                    break;
                                case "1":
                                    wo.TbColor = WoScheduleColor.Waiting;
                                    break;
                            }
                            wo.BindData();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BUSINESS);
                    }
                }));

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BUSINESS);
            }
        }

        /// <summary>
        /// Menu actions that change bucket materials reload the bucket info, a stock action reloads
        /// quantities, and a login refreshes which function buttons are enabled.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    // Called on the UI thread here, so BindBucketsInfo's database query also runs
                    // on the UI thread, and its own Dispatcher.Invoke executes directly.
                    GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        BindBucketsInfo();
                    }));
                    break;
                case "FactoryParaConf":
                    GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        BindBucketsInfo();
                    }));
                    break;
                case "BucketStock":
                    GetBucketQty();
                    break;
                case "UserLogin":
                    FunBtn.SetButtonStatus();
                    break;
            }
        }

        /// <summary>
        /// Rebinds the header controls to their resources after a language change; the menu code
        /// argument is not used.
        /// </summary>
        private void Menu1_ChangeLang(string MenuCode)
        {
            BucketHead1.BindResource();
            BucketHead2.BindResource();
            RealTimeWeighingHead.BindResource();
            WorkingOrderHead.BindResource();
        }

        /// <summary>
        /// Reloads each bucket's stock on a new BackgroundWorker for every call, so overlapping
        /// calls can run at once. Low-stock colors and the PC alarm are set on the UI thread, and
        /// the quantity strings are written from the worker.
        /// </summary>
        void GetBucketQty()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (send, args) =>
            {
                try
                {
                    DataSet ds = bmb.GetBucketsQty();
                    // A null DataSet or one with no tables leaves every color and quantity
                    // unchanged.
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            // Low-stock coloring and the alarm toggle run only when a positive
                            // threshold is configured. With 0, the buckets keep their current
                            // color.
                            if (Mtd.BucketLowGaugeValue > 0)
                            {
                                DataView dv = new DataView(ds.Tables[0]);
                                this.GBucketsArea.Dispatcher.Invoke(new Action(() =>
                                {
                                    bool show = false;
                                    for (int i = 0; i < Buckets1.Children.Count; i++)
                                    {
                                        ucBucket bucket = (ucBucket)Buckets1.Children[i];
                                        // The stock table stores numbers as "NO." plus two digits,
                                        // so bucket "3" is looked up as BucketNo='NO.03'.
                                        dv.RowFilter = "BucketNo='NO." + bucket.Bucket_No.PadLeft(2, '0') + "'";
                                        if (dv.Count > 0)
                                        {
                                            // A bucket at or below the threshold counts as low.
                                            // With a threshold of 5, a quantity of 5 turns red and
                                            // 5.1 does not. The Qty text must parse as a decimal.
                                            if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                            {
                                                bucket.BucketStatusColor = BucketsColor.Red;
                                                show = true;
                                            }
                                            else
                                            {
                                                bucket.BucketStatusColor = BucketsColor.Default;
                                            }
                                        }
                                        else
                                        {
                                            // A bucket with no stock row is also treated as low.
                                            bucket.BucketStatusColor = BucketsColor.Red;
                                            show = true;
                                        }
                                    }
                                    for (int i = 0; i < Buckets2.Children.Count; i++)
                                    {
                                        ucBucket bucket = (ucBucket)Buckets2.Children[i];
                                        dv.RowFilter = "BucketNo='NO." + bucket.Bucket_No.PadLeft(2, '0') + "'";
                                        if (dv.Count > 0)
                                        {
                                            if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                            {
                                                bucket.BucketStatusColor = BucketsColor.Red;
                                                show = true;
                                            }
                                            else
                                            {
                                                bucket.BucketStatusColor = BucketsColor.Default;
                                            }
                                        }
                                        else
                                        {
                                            bucket.BucketStatusColor = BucketsColor.Red;
                                            show = true;
                                        }
                                    }

                                    // The alarm is switched only on a change: on when some bucket
                                    // is low and the alarm is off, and off when none is low and it
                                    // is on.
                                    if (show)
                                    {
                                        if (!RealTimeValue.MachineAlarm.PCAlarm)
                                        {
                                            if (ms != null)
                                            {
                                                ms.PCAlarmON();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (RealTimeValue.MachineAlarm.PCAlarm)
                                        {
                                            if (ms != null)
                                            {
                                                ms.PCAlarmOFF();
                                            }
                                        }
                                    }
                                }
                                    ));
                            }

                            // Runs on the worker thread after the Invoke above returns. Only NO.01
                            // to NO.20 are mapped; other rows are ignored, and buckets without a
                            // row keep their previous text.
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                switch (dr["BucketNo"].ToString())
                                {
                                    case "NO.01":
                                        // N0 rounds to whole units with group separators, so
                                        // 1234.6 shows as "1,235" under a culture that groups with
                                        // commas.
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_1 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.02":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_2 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.03":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_3 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.04":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_4 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.05":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_5 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.06":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_6 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.07":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_7 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.08":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_8 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.09":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_9 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.10":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_10 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.11":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_11 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.12":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_12 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.13":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_13 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.14":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_14 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.15":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_15 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.16":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_16 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.17":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_17 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.18":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_18 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.19":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_19 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.20":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_20 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.FORM);
                }
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Sends a reset to the scale control after the operator answers Yes. Nothing happens when
        /// ms is null.
        /// </summary>
        void FunBtn_ClickReset()
        {
            try
            {
                if (System.Windows.MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?",
                        Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    if (ms!=null)
                    {
                        ms.PCRest();
                    }
                } 
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BUSINESS);
            }

        }
         /// <summary>
         /// Passes the auto/manual mode toggle to the scale control when it exists.
         /// </summary>
         void FunBtn_AutoManualMode()
        {   
                if (ms != null)
                {
                    ms.AutoManualMode();
                }
            
        }

        /// <summary>
        /// 切单与结单: the station's current order (RealTimeValue) is switched (jump-marked) or
        /// ended at its current batch, after the operator confirms.
        /// </summary>
        private void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {
                // Reads the current order and batch once, before any dialog, so the update uses
                // the values from when the button was pressed.
                string workOrderNo = RealTimeValue.CurrentWorkOrderNo;
                int batch = RealTimeValue.CurrentBatch;
                B_MainForm bm = new B_MainForm();
                // Only "WO_Switch" is gated by CanJumpOrderQueue. Any value other than "WO_Ending"
                // takes the jump path below without this check.
                if (obj.ToString() == "WO_Switch" && !bm.CanJumpOrderQueue())
                {
                    new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();
                    return;
                }
                // Without a current order, there is nothing to switch or end.
                if (string.IsNullOrEmpty(workOrderNo))
                {
                    new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                    return;
                }
                if (MessageBox.Show(Application.Current.FindResource("A0046") + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
                bool end = obj.ToString() == "WO_Ending";
                // When UpdateWorkOrderBatch reports failure, the method stops without a message,
                // and neither database update below runs.
                if (!RealTimeValue.UpdateWorkOrderBatch(workOrderNo, batch, end))
                    return;
                // Ending sets the order's TargetBatchNum to the current batch. Switching marks the
                // order's jump state instead.
                if (end)
                    new AutoScale.BLL.Forms.B_WorkOrder().UpdateWorkOrder(new AutoScale.Model.WorkOrderModel { WorkOrderNo = workOrderNo, TargetBatchNum = batch });
                else
                    bm.UpdateJumpState(workOrderNo);
                // Reloads the schedule on the UI thread before the confirmation box, so the change
                // is already visible when the message appears.
                WorkOrderSechdule_Refresh();
                new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BUSINESS);
            }
        }

        /// <summary>
        /// Unloading this window shuts down the whole application.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Closing is refused while the scale is in any state other than IDLE. In IDLE it asks
        /// first, then calls UserControlUnloaded and ends the process at once. If ms is null,
        /// nothing here blocks the close.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (ms != null)
            {
                if (ms.MState != StateMachine.IDLE)
                {
                    System.Windows.MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                    e.Cancel = true;
                }
                else
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show(Application.Current.FindResource("A0051").ToString() + "?", 
                        Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Must run before Environment.Exit, since nothing after Exit runs.
                        ms.UserControlUnloaded();
                        Environment.Exit(0);
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the window's routed commands by their text. F8 opens manual barcode entry, but
        /// only when the scan control exists, which means FoolProofing is "Y".
        /// </summary>
        private void SomeCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            switch (((RoutedUICommand)e.Command).Text)
            {
                case "F8":
                    if (bs !=null)
                    {
                        ManualBarcode manualBc = new ManualBarcode();
                        // A completed manual entry goes into the same QueryBarcode path as a
                        // scanned barcode. A new dialog and subscription are made on each press.
                        manualBc.manualBarcodeComplete += bs.QueryBarcode;
                        manualBc.ShowDialog();
                    }
                    break;
            }

        }
    }
}
