/*
 * Runs the main window of a micro-scale weighing station. It lays out tiles for buckets, scales,
 * work orders and error barcodes, binds them to the shared RealTimeValue models, and keeps them
 * current. Work-order schedules, bucket part numbers and bucket stock are read through B_MainForm
 * and B_MaterialAndBucket on background tasks, and controls are changed only through their
 * Dispatcher. Events from the MicroScale control redraw the task queue, error barcodes and bucket
 * stock, and a low bucket can switch the PC alarm. Barcode fool-proofing and MES messaging are
 * wired at load time from configuration flags, and closing is refused while the scale is not idle.
 */
using System;
using System.Linq;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using System.Threading.Tasks;
using Common;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.UserControls;
using static AutoScale.UserControls.uc;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI;
using AutoScale.Forms;
using AutoScale.Business.PropertyUI;
using TcpTxRx;

namespace AutoScale
{
    /// <summary>
    /// M1206.xaml 的交互逻辑
    /// </summary>
    public partial class M1206 : Window
    {
        /// <summary>
        /// 原料與桶號
        /// </summary>
        B_MaterialAndBucket bmb = new B_MaterialAndBucket();
        /// <summary>
        /// 微量秤
        /// </summary>
        MicroScale ms;
        /// <summary>
        /// Barcode-scan control. It is created only in Window_Loaded when the FoolProofing setting
        /// is "Y", so it stays null otherwise; the F8 command handler checks for that before using
        /// it.
        /// </summary>
        ucBarcodeScan bs;
        /// <summary>
        /// Created only when Mtd.MESExist is true. Its GetMessage handler reloads the work-order
        /// schedule when an Update message arrives.
        /// </summary>
        DR dr;
        /// <summary>
        /// 设备信息
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds = (AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices).Where(g => g.Name == "MMicroScale01").FirstOrDefault();

        /// <summary>
        /// The panels' DataContexts point at static RealTimeValue objects, so each panel shows
        /// whatever those shared objects hold, including values written later by background code.
        /// </summary>
        public M1206()
        {
            InitializeComponent();

            // RealTimeGrid, Barcode and GBucketsArea share one RealTimeWeighing object, the same
            // object GetBucketQty writes its NO_BucketQty_n quantity strings to.
            RealTimeGrid.DataContext = RealTimeValue.RealTimeWeighing;
            ErrorMsg.DataContext = RealTimeValue.MachineAlarm;
            Barcode.DataContext = RealTimeValue.RealTimeWeighing;
            GBucketsArea.DataContext = RealTimeValue.RealTimeWeighing;
            FunBtn.DataContext = RealTimeValue.AutoManualNotify;
        }

        /// <summary>
        /// Runs the whole start-up sequence inside one try block. Any exception is logged as a UI
        /// error and every step after it is skipped, including adding the MicroScale control to
        /// PLCStateGrid at the very end.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region 初始化
                // Bucket tiles form two rows: odd numbers 1 to 11 take the upper-edge style and
                // even numbers 2 to 12 the lower-edge style, with 11 and 12 closing the right-hand
                // corners. The Bucket_No set here is the key later matched against database rows
                // in BindBucketsInfo and GetBucketQty, so it must stay the plain number text.
                BucketHead1.TbStyle = AutoScale.UserControls.uc.UserControlStyles.LeftUpCorner;
                BucketHead2.TbStyle = AutoScale.UserControls.uc.UserControlStyles.LeftDownCorner;
                Bucket1.Bucket_No = "1"; Bucket1.TbStyle = AutoScale.UserControls.uc.UserControlStyles.UpSide; Bucket1.Bucket_Img = "1";
                Bucket3.Bucket_No = "3"; Bucket3.TbStyle = AutoScale.UserControls.uc.UserControlStyles.UpSide; Bucket3.Bucket_Img = "1";
                Bucket5.Bucket_No = "5"; Bucket5.TbStyle = AutoScale.UserControls.uc.UserControlStyles.UpSide; Bucket5.Bucket_Img = "1";
                Bucket7.Bucket_No = "7"; Bucket7.TbStyle = AutoScale.UserControls.uc.UserControlStyles.UpSide; Bucket7.Bucket_Img = "1";
                Bucket9.Bucket_No = "9"; Bucket9.TbStyle = AutoScale.UserControls.uc.UserControlStyles.UpSide; Bucket9.Bucket_Img = "1";
                Bucket11.Bucket_No = "11"; Bucket11.TbStyle = AutoScale.UserControls.uc.UserControlStyles.RightUpCorner; Bucket11.Bucket_Img = "1";
                Bucket2.Bucket_No = "2"; Bucket2.TbStyle = AutoScale.UserControls.uc.UserControlStyles.DownSide; Bucket2.Bucket_Img = "1";
                Bucket4.Bucket_No = "4"; Bucket4.TbStyle = AutoScale.UserControls.uc.UserControlStyles.DownSide; Bucket4.Bucket_Img = "1";
                Bucket6.Bucket_No = "6"; Bucket6.TbStyle = AutoScale.UserControls.uc.UserControlStyles.DownSide; Bucket6.Bucket_Img = "1";
                Bucket8.Bucket_No = "8"; Bucket8.TbStyle = AutoScale.UserControls.uc.UserControlStyles.DownSide; Bucket8.Bucket_Img = "1";
                Bucket10.Bucket_No = "10"; Bucket10.TbStyle = AutoScale.UserControls.uc.UserControlStyles.DownSide; Bucket10.Bucket_Img = "0";
                Bucket12.Bucket_No = "12"; Bucket12.TbStyle = AutoScale.UserControls.uc.UserControlStyles.RightDownCorner; Bucket12.Bucket_Img = "1";
                // In the scale and work-order rows every cell uses no corner except the sixth,
                // which takes the right-side style to close the row.
                Scale01.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                Scale02.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                Scale03.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                Scale04.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                Scale05.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                Scale06.TbStyle = AutoScale.UserControls.uc.UserControlStyles.RightSide;
                WorkOrder01.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                WorkOrder02.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                WorkOrder03.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                WorkOrder04.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                WorkOrder05.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCorner;
                WorkOrder06.TbStyle = AutoScale.UserControls.uc.UserControlStyles.RightSide;
                ErrorMsg.FontColor = AutoScale.UserControls.uc.CellFontColor.Red;
                // These schedule colors are only initial values. WorkOrderSechdule_Refresh
                // overwrites them from each row's OrderState once the schedule loads.
                WoSchedule1.TbColor = AutoScale.UserControls.uc.WoScheduleColor.Finished;
                WoSchedule2.TbColor = AutoScale.UserControls.uc.WoScheduleColor.Finished;
                WoSchedule3.TbColor = AutoScale.UserControls.uc.WoScheduleColor.Running;
                WoSchedule4.TbColor = AutoScale.UserControls.uc.WoScheduleColor.Waiting;
                WoSchedule5.TbColor = AutoScale.UserControls.uc.WoScheduleColor.Waiting;
                WoSchedule6.TbColor = AutoScale.UserControls.uc.WoScheduleColor.Waiting;
                WoSchedule6.TbStyle = AutoScale.UserControls.uc.UserControlStyles.DownSide;
                ErrorBarcode1.TbStyle = AutoScale.UserControls.uc.UserControlStyles.UpSide;
                ErrorBarcode2.TbStyle = AutoScale.UserControls.uc.UserControlStyles.NoCornerCenter;
                ErrorBarcode3.TbStyle = AutoScale.UserControls.uc.UserControlStyles.DownSide;
                LineNo.Text = "#" + Mtd.MachineID;
                Menu1.MenuLoad();
                // The same SetButtonStatus call is repeated from Menu1_AfterMenuClick when the
                // UserLogin menu code arrives.
                FunBtn.SetButtonStatus();
                #endregion

                #region 显示动态时间
                // The clock loop runs on a task that never exits. On each pass it moves onto
                // GridTime's dispatcher, because EquipDate and EquipTime belong to the UI thread,
                // and then sleeps 1000 ms, so the date and time update about once a second.
                Task dStatus = new Task(() =>
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime dtn = DateTime.Now;
                            EquipDate.Text = dtn.ToString("yyyy/MM/dd");
                            EquipTime.Text = dtn.ToString("HH:mm:ss");
                        }));
                        Thread.Sleep(1000);
                    }
                });
                dStatus.Start();
                #endregion

                #region 刷新最新生产指令
                // Each time B_MainForm.RefreshWorkOrder is raised, the handler reloads the visible
                // work-order schedule.
                B_MainForm.RefreshWorkOrder += new B_MainForm.ParamEventArgs(delegate
                {
                    WorkOrderSechdule_Refresh();
                });
                #endregion

                #region 加载指令排程
                // The first schedule and bucket bindings load on a background task so the database
                // queries do not block the window. If the connection flag is false, an error box
                // is shown through the application dispatcher and neither list is loaded.
                Task ts = new Task(() =>
                {
                    if (!Mtd.DatabaseConnectionOK)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                        return;
                    }

                    // WorkOrderSechdule_Refresh and BindBucketsInfo each check the connection
                    // again and send their own control updates through a dispatcher, which makes
                    // calling them from this task thread valid.
                    WorkOrderSechdule_Refresh();
                    BindBucketsInfo();
                });
                ts.Start();
                #endregion

                //获取桶位存储数量
                GetBucketQty();

                #region 扫码防呆
                // Fool-proofing is on only when the FoolProofing app setting is exactly "Y". Any
                // other value leaves bs null and the bucket lock indicators hidden.
                if (ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    bs = new UserControls.ucBarcodeScan();
                    // After the scan control reports feeding into tanks, bucket stock is read
                    // again so the quantities and low-stock colors reflect the feed.
                    bs.AfterFeedinTanks += new UserControls.ucBarcodeScan.FeedinTanks(delegate
                    {
                        GetBucketQty();
                    });
                    // The scan control sits in PLCStateGrid but starts collapsed, so it takes no
                    // space there.
                    PLCStateGrid.Children.Add(bs); bs.Visibility = Visibility.Collapsed;
                    // Every child of Buckets1 and Buckets2 is cast to ucBucket, so these panels
                    // must hold only bucket tiles or the cast throws. Each tile here gets its lock
                    // indicator shown.
                    for (int i = 0; i < Buckets1.Children.Count; i++)
                    {
                        UserControls.ucBucket ub = (UserControls.ucBucket)Buckets1.Children[i];
                        ub.ShowBucketLock = true;
                    }
                    for (int i = 0; i < Buckets2.Children.Count; i++)
                    {
                        UserControls.ucBucket ub = (UserControls.ucBucket)Buckets2.Children[i];
                        ub.ShowBucketLock = true;
                    }
                }
                #endregion

                #region 微量秤
                // The MicroScale control is created here but added to PLCStateGrid only at the end
                // of this method. Its manualRefresh event is routed to ms_manualRefresh, which
                // reads bucket stock again.
                ms = new MicroScale();
                ms.Margin = new Thickness(10);
                ms.manualRefresh += new MicroScale.ManualRefresh(ms_manualRefresh);
                #endregion

                #region QueueGrid显示微量加料任务队列
                // QueueChange is subscribed through the MicroScale type, not the instance. Its
                // handler redraws the queue and error-barcode grids and then reloads stock.
                MicroScale.QueueChange += new MicroScale.QueueChangeEventArgs(MicroScale_QueueChange);
                #endregion

                #region MES
                // MES wiring happens only when Mtd.MESExist is true. Batch completions go to
                // Class1.MicroScale_BatchComplete, update messages from the DR instance reload the
                // schedule, and a polling task reloads it every 15 seconds.
                if (Mtd.MESExist)
                {
                    #region 配料完成功能
                    AutoScale.Business.StationUI.MicroScale.BatchComplete += new MicroScale.BatchCompleteEventArgs(delegate(string WorkOrderNo, int Batch)
                    {
                        // A new Class1 is created for each completed batch and receives that
                        // batch's work-order number and batch number.
                        Class1 c = new Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    });
                    #endregion

                    dr = new DR();
                    // Only MessageType.Update triggers a schedule reload; this handler ignores
                    // every other message type.
                    dr.GetMessage += new DR.GetMessageArgs(delegate(TcpTxRx.Function.MessageType mt)
                    {
                        //生產指令更新時通知客戶端更新生產工單
                        if (mt == TcpTxRx.Function.MessageType.Update) { WorkOrderSechdule_Refresh(); }
                    });

                    #region 超时刷新
                    // The polling task waits 15000 ms before its first refresh and then loops
                    // without end. It calls WorkOrderSechdule_Refresh from the task thread, which
                    // is why that method sends its UI work through GWoSchedule's dispatcher.
                    Task wotask = new Task(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(15000);
                            WorkOrderSechdule_Refresh();
                        }
                    });
                    wotask.Start();
                    #endregion
                }
                #endregion

                // Adding the MicroScale control is the last step, so it appears only if no earlier
                // step in this try block threw.
                PLCStateGrid.Children.Add(ms);
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.UI); }
        }

        /// <summary>
        /// 刷新PLC信息
        /// </summary>
        /// <param name="obj"></param>
        private void ms_manualRefresh(object obj)
        {
            try
            {
                // GetBucketQty only starts a BackgroundWorker and returns at once. Errors raised
                // inside the worker are logged there, not by this catch.
                GetBucketQty();
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.UI); }
        }

        /// <summary>
        /// 显示任务队列
        /// </summary>
        private void MicroScale_QueueChange()
        {
            // This handler may be raised off the UI thread, so both grids are redrawn inside
            // Dispatcher.Invoke calls, which wait until the UI thread has run them. The stock
            // reload and work-order list refresh that follow run on the thread that raised the
            // event.
            QueueGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    for (int i = 0; i < QueueGrid.Children.Count; i++)
                    {
                        // Queue slots are filled newest-first. Slot i shows element Count-1-i, so
                        // with 4 queued items slot 0 shows index 3 and slot 3 shows index 0. When
                        // vi is negative the slot is blanked, so slots beyond the queue length
                        // do not keep text they showed before.
                        int vi = MicroScale.qScaleSchedulingModels.Count - 1 - i;
                        if (vi < 0)
                        {
                            // Clearing all four texts and calling bindData makes an unused slot
                            // appear empty.
                            UserControls.ucWorkingOrder eg = (UserControls.ucWorkingOrder)QueueGrid.Children[i];
                            eg.R0Text = String.Empty;
                            eg.R1Text = String.Empty;
                            eg.R2Text = String.Empty;
                            eg.R3Text = String.Empty;
                            eg.bindData();
                            continue;
                        }
                        UserControls.ucWorkingOrder subg = (UserControls.ucWorkingOrder)QueueGrid.Children[i];
                        // R0 shows the queued item's work-order number and R1 its current batch.
                        subg.R0Text = MicroScale.qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(vi).WorkOrderNo;
                        subg.R1Text = MicroScale.qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(vi).CurrentBatch.ToString();
                        //报警
                        if (MicroScale.qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(vi).listAlarmInformationModels != null)
                        {
                            // R1 turns red when the item has any alarm with AlarmType 2 or 3. With
                            // no alarm list, or only alarms of other types, R1 uses the
                            // RGB(18,250,177) color.
                            if (MicroScale.qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(vi).listAlarmInformationModels.Where(at => at.AlarmType == 2 || at.AlarmType == 3).Count() > 0)
                            {
                                subg.R1Foreground = System.Windows.Media.Color.FromRgb(255, 0, 0);
                            }
                            else
                            {
                                subg.R1Foreground = System.Windows.Media.Color.FromRgb(18, 250, 177);
                            }
                        }
                        else
                        {
                            subg.R1Foreground = System.Windows.Media.Color.FromRgb(18, 250, 177);
                        }
                        //称量总重量
                        if (MicroScale.qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(vi).isWeighing)
                        {
                            // The totals include only formula lines whose ChannelNo_Sort is at
                            // most 2*i+2, where i is the slot index, not the queue index. Slot 0
                            // sums channels up to 2, slot 1 up to 4, and slot 2 up to 6. R2 adds
                            // SetValue times 1000, so set values of 0.5 and 0.25 on channels 1 and
                            // 2 show as 750 in slot 0.
                            subg.R2Text = MicroScale.qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(vi).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= (2 * i) + 2).Sum(st => double.Parse((st.SetValue * 1000).ToString())).ToString();
                            // R3 sums WeighingValue over the same channel range without scaling,
                            // and shows "0" when the formula list is null.
                            subg.R3Text = MicroScale.qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(vi).listFormulaModels == null ? "0" : MicroScale.qScaleSchedulingModels.ElementAt<ScaleSchedulingNotify>(vi).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= (2 * i) + 2).Sum(wt => wt.WeighingValue).ToString();
                        }
                        else
                        {
                            // An item that is not currently weighing shows zero for both totals.
                            subg.R2Text = "0";
                            subg.R3Text = "0";
                        }
                        // bindData pushes the new R0 to R3 values and the R1 color into the slot's
                        // display.
                        subg.bindData();
                    }
                }
                catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.UI); }
            }));

            ErrorBarcodeGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Each error-barcode slot is cleared first and filled only if
                    // RealTimeValue.listWeighingErrorNotifys has an entry at that index. With 2
                    // errors and 3 slots, the first two slots show numbers "1" and "2" with their
                    // barcodes, and the third stays blank.
                    for (int i = 0; i < ErrorBarcodeGrid.Children.Count; i++)
                    {
                        UserControls.ucErrorBarcode ue = (UserControls.ucErrorBarcode)ErrorBarcodeGrid.Children[i];

                        ue.ErrorBarcodeNo = "";
                        ue.ErrorBarcode = "";
                        if (RealTimeValue.listWeighingErrorNotifys.Count > i)
                        {
                            ue.ErrorBarcodeNo = (i + 1).ToString();
                            ue.ErrorBarcode = RealTimeValue.listWeighingErrorNotifys[i].ErrorBarcode;
                        }

                        // BindData runs for every slot, filled or not, so cleared slots also
                        // refresh on screen.
                        ue.BindData();
                    }
                }
                catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.UI); }
            }));

            //获取桶位存储数量
            try
            {
                // After the redraw, stock is read again in the background and
                // B_MainForm.RefreshWorkOrderList is called. An exception thrown directly by
                // either call is logged as a UI error.
                GetBucketQty();
                B_MainForm.RefreshWorkOrderList();
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.UI); }
        }

        /// <summary>
        /// 获取桶位设定数据
        /// </summary>
        /// <returns></returns>
        private void BindBucketsInfo()
        {
            // Reads the bucket settings once into a DataTable and then matches each tile against
            // it. The method checks the connection itself because it is called both from the load
            // task and from menu clicks.
            try
            {
                if (!Mtd.DatabaseConnectionOK)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }
                else
                {
                    B_MainForm bmf = new B_MainForm();
                    DataTable dt = bmf.GetBucketsInfo();
                    // One DataView is reused for every tile. Resetting RowFilter each time selects
                    // rows whose BucketNo equals the tile's Bucket_No text, for example
                    // "BucketNo='3'" for bucket 3.
                    DataView dv = new DataView(dt);

                    // The tile updates run on GBucketsArea's dispatcher, while the query above
                    // runs on the calling thread.
                    GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        for (int i = 0; i < Buckets1.Children.Count; i++)
                        {
                            UserControls.ucBucket ub = (UserControls.ucBucket)Buckets1.Children[i];
                            dv.RowFilter = "BucketNo='" + ub.Bucket_No + "'";
                            // Only the first matching row is used. A tile with no matching row
                            // keeps its current part number and image value and is not rebound.
                            if (dv.Count > 0)
                            {
                                ub.Bucket_PN = dv[0]["PartNo"].ToString();
                                ub.Bucket_Img = dv[0]["IOValue"].ToString();
                                ub.BindData();
                            }
                        }
                        for (int i = 0; i < Buckets2.Children.Count; i++)
                        {
                            UserControls.ucBucket ub = (UserControls.ucBucket)Buckets2.Children[i];
                            dv.RowFilter = "BucketNo='" + ub.Bucket_No + "'";
                            if (dv.Count > 0)
                            {
                                ub.Bucket_PN = dv[0]["PartNo"].ToString();
                                ub.Bucket_Img = dv[0]["IOValue"].ToString();
                                ub.BindData();
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user in a message box and also logged under the DB log
                // type.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DB);
            }
        }

        /// <summary>
        /// 生产工单排程SechdulingNotify
        /// </summary>
        private void WorkOrderSechdule_Refresh()
        {
            try
            {
                // Called from the RefreshWorkOrder event, the load task, the 15-second polling
                // task and MES update messages. It reads the data on the calling thread and
                // changes GWoSchedule only inside its dispatcher.
                if (!Mtd.DatabaseConnectionOK)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }
                else
                {
                    B_MainForm bmf = new B_MainForm();
                    DataTable dt = bmf.GetWorkOrderList(null);
                    // At most six rows are shown. With 9 rows, six slots are filled; with 4 rows,
                    // only the first four are filled.
                    int RowsCount = (dt.Rows.Count > 6 ? 6 : dt.Rows.Count);
                    GWoSchedule.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            // Every slot is blanked before filling, so slots beyond RowsCount do
                            // not keep work orders from an earlier refresh. The cast requires
                            // every GWoSchedule child to be a ucWoSchedule.
                            for (int i = 0; i < GWoSchedule.Children.Count; i++)
                            {
                                UserControls.ucWoSchedule uws = (UserControls.ucWoSchedule)GWoSchedule.Children[i];
                                uws.C0Text = String.Empty;
                                uws.C1Text = String.Empty;
                                uws.C2Text = String.Empty;
                                uws.C3Text = String.Empty;
                                uws.BindData();
                            }
                            int vlen = 0;
                            for (int i = 0; i < RowsCount; i++)
                            {
                                UserControls.ucWoSchedule uws = (UserControls.ucWoSchedule)GWoSchedule.Children[i];
                                // C0 holds the row's 1-based position in the list.
                                uws.C0Text = (i + 1).ToString();
                                uws.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                                uws.C2Text = dt.Rows[i]["BatchNum"].ToString();
                                uws.C3Text = dt.Rows[i]["FormulaCode"].ToString();

                                // The order number and formula code are right-padded with spaces
                                // to the longer of the two. For example, "WO2001" (6 characters)
                                // and "F12" (3) turn the code into "F12" plus three spaces, so
                                // both fields have equal length.
                                vlen = uws.C1Text.Length > uws.C3Text.Length ? uws.C1Text.Length : uws.C3Text.Length;
                                uws.C1Text = uws.C1Text.PadRight(vlen, ' ');
                                uws.C3Text = uws.C3Text.PadRight(vlen, ' ');

                                // OrderState "3", "2" and "1" map to the Finished, Running and
                                // Waiting colors. Any other value leaves TbColor as it was from
                                // the previous refresh or from Window_Loaded.
                                switch (dt.Rows[i]["OrderState"].ToString())
                                {
                                    case "3"://完成
                                        uws.TbColor = UserControls.uc.WoScheduleColor.Finished;
                                        break;
                                    case "2"://生产
                                        uws.TbColor = UserControls.uc.WoScheduleColor.Running;
                                        break;
                                    case "1"://待生产
                                        uws.TbColor = UserControls.uc.WoScheduleColor.Waiting;
                                        break;
                                }

                                uws.BindData();
                            }
                        }
                        catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.DB); }
                    }));
                }
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.DB); }
        }

        #region 点击菜单事件
        /// <summary>
        /// 点击菜单事件
        /// </summary>
        /// <param name="MenuCode"></param>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            // MaterialAndBucket and FactoryParaConf both reload bucket part numbers and images.
            // BucketStock reads stock quantities again in the background, and UserLogin resets the
            // function buttons. Any other menu code does nothing.
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    // When this handler runs on the UI thread, Dispatcher.Invoke runs
                    // BindBucketsInfo right away, so its database read happens on the UI thread
                    // for these menu codes.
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
        #endregion

        #region Menu1_ChangeLang(string MenuCode)
        /// <summary>
        /// 更改语言
        /// </summary>
        /// <param name="MenuCode"></param>
        private void Menu1_ChangeLang(string MenuCode)
        {
            // After a language change, only these four header controls are rebound to their
            // resources here.
            BucketHead1.BindResource();
            BucketHead2.BindResource();
            RealTimeWeighingHead.BindResource();
            WorkingOrderHead.BindResource();
        }
        #endregion

        #region GetBucketQty
        /// <summary>
        /// Each call starts a new BackgroundWorker, so overlapping calls can run at the same time.
        /// The database read and quantity parsing run on the worker thread, while tile colors and
        /// the PC alarm are set inside GBucketsArea's dispatcher.
        /// </summary>
        private void GetBucketQty()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
            {
                try
                {
                    // A null DataSet, or one with no tables, ends the work without any change.
                    // Only the first table is used.
                    DataSet ds = bmb.GetBucketsQty();
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            // Low-stock coloring and the alarm run only when
                            // Mtd.BucketLowGaugeValue is above zero. At zero or below, only the
                            // quantity texts further down are updated.
                            if (Mtd.BucketLowGaugeValue > 0)
                            {
                                DataView dv = new DataView(ds.Tables[0]);
                                GBucketsArea.Dispatcher.Invoke(new Action(() =>
                                {
                                    bool bucketLow = false;
                                    for (int i = 0; i < Buckets1.Children.Count; i++)
                                    {
                                        UserControls.ucBucket ub = (UserControls.ucBucket)Buckets1.Children[i];
                                        // The stock table names buckets as "NO." followed by a
                                        // two-digit number, so Bucket_No "3" is looked up as
                                        // "NO.03" and "11" as "NO.11".
                                        dv.RowFilter = "BucketNo='NO." + ub.Bucket_No.PadLeft(2, '0') + "'";
                                        if (dv.Count > 0)
                                        {
                                            // A bucket counts as low when its Qty is at or below
                                            // the gauge. With a gauge of 50, a Qty of 50 turns red
                                            // and 50.1 stays default.
                                            if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                            {
                                                ub.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                                bucketLow = true;
                                            }
                                            else
                                            {
                                                ub.BucketStatusColor = UserControls.uc.BucketsColor.Default;
                                            }
                                        }
                                        else
                                        {
                                            // A bucket with no stock row is also marked red and
                                            // counted as low.
                                            ub.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                            bucketLow = true;
                                        }
                                    }
                                    for (int i = 0; i < Buckets2.Children.Count; i++)
                                    {
                                        UserControls.ucBucket ub = (UserControls.ucBucket)Buckets2.Children[i];
                                        dv.RowFilter = "BucketNo='NO." + ub.Bucket_No.PadLeft(2, '0') + "'";
                                        if (dv.Count > 0)
                                        {
                                            if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                            {
                                                ub.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                                bucketLow = true;
                                            }
                                            else
                                            {
                                                ub.BucketStatusColor = UserControls.uc.BucketsColor.Default;
                                            }
                                        }
                                        else
                                        {
                                            ub.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                            bucketLow = true;
                                        }
                                    }
                                    // The PC alarm is switched only when its state changes: on
                                    // when some bucket is low and the alarm is not set, and off
                                    // when no bucket is low and the alarm is set. The MicroScale
                                    // may still be null, because Window_Loaded starts this worker
                                    // before creating it.
                                    if (bucketLow)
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
                                        if (RealTimeValue.MachineAlarm.PCAlarm) {
                                            if (ms != null)
                                            {
                                                ms.PCAlarmOFF();
                                            }
                                        }
                                    }
                                }));
                            }

                            #region 桶位数量
                            // Quantities are written for rows NO.01 to NO.20 even when low-stock
                            // checking is off; other BucketNo values are ignored. The "N0" format
                            // rounds to a whole number with the current culture's group
                            // separators, so 1234.6 becomes "1,235" under an English culture.
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                switch (dr["BucketNo"].ToString())
                                {
                                    case "NO.01":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_1 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.02":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_2 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.03":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_3 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.04":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_4 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.05":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_5 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.06":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_6 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.07":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_7 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.08":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_8 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.09":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_9 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.10":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_10 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.11":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_11 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.12":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_12 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.13":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_13 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.14":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_14 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.15":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_15 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.16":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_16 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.17":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_17 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.18":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_18 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.19":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_19 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.20":
                                        RealTimeValue.RealTimeWeighing.NO_BucketQty_20 = String.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                }
                            }
                            #endregion
                        }
                    }
                }
                catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.UI); }
            });

            // RunWorkerAsync returns immediately, so callers of GetBucketQty never wait for the
            // stock data.
            bw.RunWorkerAsync();
        }
        #endregion

        #region Manual
        private void FunBtn_ClickReset()
        {
            try
            {
                // The question text and title come from application resources A0048 and A0049. A
                // "?" is added to the question.
                string val = System.Windows.Application.Current.FindResource("A0048").ToString();
                string head = System.Windows.Application.Current.FindResource("A0049").ToString();
                if (MessageBox.Show(val + "?", head, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // PCRest is sent only after a Yes answer, and only once the MicroScale exists.
                    if (ms != null)
                    {
                        ms.PCRest();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.DB); }
        }
        /// <summary>
        /// Switching between auto and manual mode is passed to the MicroScale; before it exists,
        /// the click does nothing.
        /// </summary>
        private void FunBtn_AutoManualMode()
        {
            if (ms != null)
            {
                ms.AutoManualMode();
            }
        }
        #endregion

        #region 关闭窗体
        /// <summary>
        /// UI卸載時回收UI占用資源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading this window shuts down the whole application.
            System.Windows.Application.Current.Shutdown();
        }
        /// <summary>
        /// With no MicroScale, the window closes without asking. A scale that is not IDLE blocks
        /// closing with a message from resource A0050. Otherwise the user is asked to confirm; on
        /// Yes, UserControlUnloaded runs and Environment.Exit(0) ends the process at once, before
        /// normal window teardown.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ms != null)
            {
                if (ms.MState != StateMachine.IDLE)
                {
                    MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                    e.Cancel = true;
                }
                else
                {
                    string val = Application.Current.FindResource("A0051").ToString();
                    string head = Application.Current.FindResource("A0049").ToString();
                    MessageBoxResult d = MessageBox.Show(val + "?", head, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (d == MessageBoxResult.Yes)
                    {
                        ms.UserControlUnloaded();
                        Environment.Exit(0);
                    }
                    else
                    {
                        // Answering No cancels the close, so the window stays open.
                        e.Cancel = true;
                    }
                }
            }
        }
        #endregion

        #region Manual Input
        /// <summary>
        /// 手动输入扫码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SomeCommandAction(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Routed commands are told apart by their RoutedUICommand Text, and only "F8" is
            // handled; the cast requires e.Command to be a RoutedUICommand. F8 opens a modal
            // ManualBarcode dialog whose completion event passes the entered code to
            // bs.QueryBarcode. It does nothing when fool-proofing is off and bs is null.
            switch (((System.Windows.Input.RoutedUICommand)e.Command).Text)
            {
                case "F8":
                    if (bs != null)
                    {
                        ManualBarcode m = new ManualBarcode();
                        m.manualBarcodeComplete += new ManualBarcode.ManualBarcodeComplete(bs.QueryBarcode);
                        m.ShowDialog();
                    }
                    break;
            }
        }
        #endregion
    }
}
