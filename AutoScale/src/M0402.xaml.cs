/*
 * Runs the main window of an automatic weighing station. On load it styles the bucket, scale,
 * work-order and error-barcode controls and binds them to the shared RealTimeValue models. It then
 * starts background tasks that tick the clock and read the work-order schedule and bucket
 * information from the database. A MicroScale control is created and placed in PLCStateGrid; its
 * static QueueChange event repaints the queue and error-barcode grids and re-reads bucket
 * quantities. BatchComplete forwarding and a 15-second schedule poll run only when MESExist is
 * set. Worker threads reach the UI only through Dispatcher.Invoke, and closing is refused while
 * the scale is not IDLE.
 */
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business;
using AutoScale.Business.StationUI;
using AutoScale.Business.Common;
using Common;
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using AutoScale.Business.Common.SystemClass;

namespace AutoScale
{
    /// <summary>
    /// M0402.xaml 的交互逻辑
    /// </summary>
    public partial class M0402 : Window
    {
        //設備資料
        MicroScale ms;
        UserControls.ucBarcodeScan bs;
        /// <summary>
        /// Created only when the FoolProofing setting is "Y"; the F8 command checks it for null
        /// before use.
        /// </summary>
        UserControls.ucBarcodeScanNoPLC bs2;
        /// <summary>
        /// One instance per window, reused by every GetBucketQty call to read bucket quantities.
        /// </summary>
        B_MaterialAndBucket bmb = new B_MaterialAndBucket();
        /// <summary>
        /// Looks up the loaded device entry named "MMicroScale01" at construction; FirstOrDefault
        /// leaves it null when no entry has that name. The local DataSet named ds in GetBucketQty
        /// hides this field inside that method.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds = AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();

        /// <summary>
        /// Binds the display areas to the static shared models before the window shows, so values
        /// pushed into RealTimeValue appear without extra code here.
        /// </summary>
        public M0402()
        {
            InitializeComponent();

            //指定使用者控制項的 DataContext
            RealTimeGrid.DataContext = RealTimeValue.RealTimeWeighing;
            // MachineAlarm also carries the PCAlarm flag that GetBucketQty reads to decide whether
            // to switch the scale alarm on or off.
            ErrorMsg.DataContext = RealTimeValue.MachineAlarm;
            Barcode.DataContext = RealTimeValue.RealTimeWeighing;
            GBucketsArea.DataContext = RealTimeValue.RealTimeWeighing;
            FunBtn.DataContext = RealTimeValue.AutoManualNotify;
        }

        /// <summary>
        /// Everything runs inside one try: an exception logs a warning and skips every later step.
        /// For example, if the FoolProofing setting is absent, ToString throws and ms is never
        /// created; the handlers below check ms for null for that case.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            { 

                //指定使用者控制項風格
                BucketHead1.TbStyle = UserControls.uc.UserControlStyles.LeftSide;
                // These Bucket_No values are the keys used later: BindBucketsInfo filters on
                // BucketNo='1', while GetBucketQty pads them to 'NO.01'.
                Bucket1.Bucket_No = "1";
                Bucket1.TbStyle = UserControls.uc.UserControlStyles.BothSide;
                // Initial image value only; BindBucketsInfo replaces it with the IOValue column
                // when a matching database row exists.
                Bucket1.Bucket_Img = "1";
                Bucket2.Bucket_No = "2";
                Bucket2.TbStyle = UserControls.uc.UserControlStyles.BothSide;
                Bucket2.Bucket_Img = "1";
                Bucket3.Bucket_No = "3";
                Bucket3.TbStyle = UserControls.uc.UserControlStyles.BothSide;
                Bucket3.Bucket_Img = "1";
                Bucket4.Bucket_No = "4";
                Bucket4.TbStyle = UserControls.uc.UserControlStyles.RightBothCorner;
                Bucket4.Bucket_Img = "1";

                Scale01.TbStyle = UserControls.uc.UserControlStyles.NoCorner;
                Scale02.TbStyle = UserControls.uc.UserControlStyles.RightSide;

                // Styles are assigned before ucLoad so the controls load with their final look.
                Scale01.ucLoad();
                Scale02.ucLoad();

                WorkOrder01.TbStyle = UserControls.uc.UserControlStyles.NoCorner;
                WorkOrder02.TbStyle = UserControls.uc.UserControlStyles.RightSide;

                ErrorMsg.FontColor = UserControls.uc.CellFontColor.Red;

                // Starting colors only; WorkOrderSechdule_Refresh overwrites the color of each row
                // it fills, based on OrderState.
                WoSchedule1.TbColor = UserControls.uc.WoScheduleColor.Finished;
                WoSchedule2.TbColor = UserControls.uc.WoScheduleColor.Finished;
                WoSchedule3.TbColor = UserControls.uc.WoScheduleColor.Running;
                WoSchedule4.TbColor = UserControls.uc.WoScheduleColor.Waiting;
                WoSchedule5.TbColor = UserControls.uc.WoScheduleColor.Waiting;
                WoSchedule6.TbColor = UserControls.uc.WoScheduleColor.Waiting;
                WoSchedule6.TbStyle = UserControls.uc.UserControlStyles.DownSide;

                ErrorBarcode1.TbStyle = UserControls.uc.UserControlStyles.UpSide;
                ErrorBarcode2.TbStyle = UserControls.uc.UserControlStyles.NoCornerCenter;
                ErrorBarcode3.TbStyle = UserControls.uc.UserControlStyles.DownSide;

                // SetButtonStatus runs again whenever the menu reports a UserLogin click.
                Menu1.MenuLoad();
                FunBtn.SetButtonStatus();
                
                // 更新產線別
                LineNo.Text = "#" + Common.Mtd.MachineID;

                //更新日期時間 thread
                Task t = new Task(() =>
                {
                    // The loop never exits, so this task lives as long as the process. Each pass
                    // hands the update to the UI thread, because the task runs on a pool thread.
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime dt = DateTime.Now;
                            EquipDate.Text = dt.ToString("yyyy/MM/dd");
                            EquipTime.Text = dt.ToString("HH:mm:ss");
                        }));
                        // Invoke is synchronous, so the one-second sleep starts after the update,
                        // and each tick takes slightly more than a second.
                        Thread.Sleep(1000);
                    }
                });
                t.Start();

                // The static RefreshWorkOrder event runs the schedule refresh on whatever thread
                // raises it; the method marshals its own UI work.
                B_MainForm.RefreshWorkOrder += () =>
                {
                    WorkOrderSechdule_Refresh();
                };

                //查詢工單排程、斗倉資訊 THREAD
                Task t2 = new Task(() =>
                {
                    // Both methods called below repeat this connection check on their own, because
                    // they are also called from other places.
                    if (!Common.Mtd.DatabaseConnectionOK)
                    {
                        // The task is off the UI thread, so the error box is shown through the
                        // application dispatcher; Invoke blocks this task until the box is closed.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            WMsgBox msgb = new WMsgBox("ERROR", "Database connection failure");
                            msgb.ShowDialog();
                        }));
                    }
                    else
                    {
                        // Runs on the worker thread: the schedule first, then the buckets. Each
                        // method queries the database here and only marshals the control updates.
                        WorkOrderSechdule_Refresh();
                        BindBucketsInfo();
                    }
                });
                t2.Start();

                // Runs alongside t2 on its own BackgroundWorker, so quantities can arrive before
                // or after the bucket part numbers.
                GetBucketQty();


                // Exact, case-sensitive comparison with "Y"; any other value skips the no-PLC
                // barcode control.
                if (ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    bs2 = new UserControls.ucBarcodeScanNoPLC();
                    // After tanks are fed through this control, bucket quantities are read again.
                    bs2.AfterFeedinTanks += () =>
                    {
                        GetBucketQty();
                    };
                    PLCStateGrid.Children.Add(bs2);
                    // Added hidden; the F8 command is the path that drives it through a separate
                    // manual barcode window.
                    bs2.Visibility = Visibility.Hidden;
                }
                ms = new MicroScale();
                ms.Margin = new Thickness(10);
                // manualRefresh is per instance, but QueueChange and BatchComplete are static
                // events on the MicroScale class.
                ms.manualRefresh += ms_manualRefresh;
                MicroScale.QueueChange += MicroScale_QueueChange;
                // Batch forwarding and periodic schedule polling exist only when MESExist is set.
                if (Common.Mtd.MESExist)
                {
                    // Each completed batch builds a new Class1 and passes it the work order number
                    // and batch number.
                    MicroScale.BatchComplete += (string WorkOrderNo, int Batch) => {
                        new AutoScale.Forms.Class1().MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    Task t1 = new Task(() =>
                    {
                        while (true)
                        {
                            // The sleep comes first, so the first poll is 15 seconds after load;
                            // t2 has already done the initial refresh.
                            Thread.Sleep(15000);
                            WorkOrderSechdule_Refresh();
                        }
                    });
                    t1.Start();
                }
                // Added to the grid after all its events are wired.
                PLCStateGrid.Children.Add(ms);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WARN);
            }
        }
    

    /// <summary>
    /// Ignores obj and only re-reads bucket quantities. GetBucketQty returns as soon as its worker
    /// starts, so this try catches only errors raised while starting it.
    /// </summary>
    private void ms_manualRefresh(object obj)
    {
        try
        {
            GetBucketQty();
        }
        catch (Exception ex)
        {
            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WARN);
        }
    }

    /// <summary>
    /// Works in three independent phases, each with its own try, so a failure in one still lets the
    /// others run. The queue grid and the error-barcode grid are updated synchronously on the UI
    /// thread. Bucket quantities and the work-order list are then refreshed on the thread that
    /// raised QueueChange.
    /// </summary>
    private void MicroScale_QueueChange()
    {
        //工單 排程
        QueueGrid.Dispatcher.Invoke(new System.Action(() =>
        {
            try
            {
                int i = 0;
                // Every QueueGrid child is cast to ucWorkingOrder; a child of another type makes
                // the cast throw, and the catch logs it and skips the remaining slots.
                for (; i < QueueGrid.Children.Count; i++)
                {
                    // Queue slots are filled from the tail of the scheduling list: slot 0 shows
                    // the last model, slot 1 the one before it. With 1 queued job, slot 0 gets
                    // index 0 and slot 1 (index -1) is cleared.
                    int listIndex =
                        MicroScale.qScaleSchedulingModels.Count - 1 - i;
                    if (listIndex < 0)
                    {
                        // A slot with no queued job gets empty text, and bindData repaints it so
                        // no earlier job stays visible.
                        UserControls.ucWorkingOrder emptyItem =
                            (UserControls.ucWorkingOrder)QueueGrid.Children[i];
                        emptyItem.R0Text = string.Empty;
                        emptyItem.R1Text = string.Empty;
                        emptyItem.R2Text = string.Empty;
                        emptyItem.R3Text = string.Empty;
                        emptyItem.bindData();
                        continue;
                    }
                    UserControls.ucWorkingOrder uiItem =
                        (UserControls.ucWorkingOrder)QueueGrid.Children[i];


                    // ElementAt is evaluated again for each field, so every value is read from the
                    // same position of the current scheduling collection.
                    uiItem.R0Text = MicroScale.qScaleSchedulingModels.ElementAt(listIndex).WorkOrderNo;
                    uiItem.R1Text = MicroScale.qScaleSchedulingModels.ElementAt(listIndex).CurrentBatch.ToString();
                    if (MicroScale.qScaleSchedulingModels.ElementAt(listIndex).listAlarmInformationModels != null)
                    {
                        // Any alarm with AlarmType 2 or 3 turns the batch text red; other alarm
                        // types, an empty list or a null list keep the normal color.
                        if (MicroScale.qScaleSchedulingModels.ElementAt(listIndex).listAlarmInformationModels.Where(at => at.AlarmType == 2 || at.AlarmType == 3).Count() > 0)
                        {
                            uiItem.R1Foreground=Colors.Red;
                        }
                        else
                        {
                            // The same fixed color is used in both non-alarm branches.
                            uiItem.R1Foreground = Color.FromRgb(18, 250, 177);
                        }
                        
                    }
                    else
                    {
                        uiItem.R1Foreground = Color.FromRgb(18, 250, 177);
                    }

                    // Target and actual totals are computed only while the job is weighing;
                    // otherwise both show "0".
                    if (MicroScale.qScaleSchedulingModels.ElementAt(listIndex).isWeighing)
                    {
                        // Sums SetValue×1000 over channels whose ChannelNo_Sort is at most 2i+2,
                        // so slot 0 covers channels up to 2 and slot 1 channels up to 4. Example:
                        // slot 1 with SetValue 0.5 on channel 1 and 0.25 on channel 3 gives 500 +
                        // 250 = "750". The product is turned into a double through its string
                        // form.
                        uiItem.R2Text = MicroScale.qScaleSchedulingModels.ElementAt(listIndex).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= 2 * i + 2).Sum(st => double.Parse((st.SetValue * 1000).ToString())).ToString();
                        // Sums the actual WeighingValue over the same channel range as the target;
                        // a null formula list shows "0".
                        uiItem.R3Text = MicroScale.qScaleSchedulingModels.ElementAt(listIndex).listFormulaModels == null ? "0" : MicroScale.qScaleSchedulingModels.ElementAt(listIndex).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= 2 * i + 2).Sum(wt => wt.WeighingValue).ToString();
                    }
                    else
                    {
                        uiItem.R2Text = "0";
                        uiItem.R3Text = "0";
                    }
                    uiItem.bindData();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WARN);
            }
        }));
        //可修改任務選擇
        ErrorBarcodeGrid.Dispatcher.Invoke(new System.Action(() =>
        {
            try
            {
                // Each control is cleared first, then filled in list order with a 1-based number.
                // For example, with two error notifications and three controls, the third stays
                // blank.
                for (int i = 0; i < ErrorBarcodeGrid.Children.Count; i++)
                {
                    UserControls.ucErrorBarcode ViewErrorBarcode = (UserControls.ucErrorBarcode)ErrorBarcodeGrid.Children[i];
                    ViewErrorBarcode.ErrorBarcodeNo = "";
                    ViewErrorBarcode.ErrorBarcode = "";
                    if (RealTimeValue.listWeighingErrorNotifys.Count > i)
                    {
                        ViewErrorBarcode.ErrorBarcodeNo = (i + 1).ToString();
                        ViewErrorBarcode.ErrorBarcode = RealTimeValue.listWeighingErrorNotifys[i].ErrorBarcode;
                    }
                    ViewErrorBarcode.BindData();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WARN);
            }
        }));
        // Runs outside the dispatcher on the raising thread; GetBucketQty starts its own worker.
        try
        {
            GetBucketQty();
            B_MainForm.RefreshWorkOrderList();
        }
        catch (Exception ex)
        {
            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WARN);
        }
    }

    /// <summary>
    /// 綁定斗倉資訊
    /// </summary>
    private void BindBucketsInfo()
    {
        // Called from the load task on a worker thread and from menu clicks through the window's
        // dispatcher. In the second case the database query also runs on the UI thread, and the
        // inner Invoke runs directly.
        try
        {
            if (!Common.Mtd.DatabaseConnectionOK)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    WMsgBox msgb = new WMsgBox("ERROR", "Database connection failure");
                    msgb.ShowDialog();
                }));
                return;
            }

            B_MainForm bmf = new B_MainForm();
            // One DataView is reused, changing its RowFilter for each bucket control.
            System.Data.DataTable dtBuckets = bmf.GetBucketsInfo();
            System.Data.DataView dv = new System.Data.DataView(dtBuckets);

            GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        for (int i = 0; i < Buckets1.Children.Count; i++)
                        {
                            UserControls.ucBucket uiItem = (UserControls.ucBucket)Buckets1.Children[i];
                            // Matches the control's Bucket_No as is, for example '1', unlike
                            // GetBucketQty, which uses the 'NO.01' form.
                            dv.RowFilter = "BucketNo='" + uiItem.Bucket_No + "'";
                            // A control with no matching row keeps its current part number and
                            // image.
                            if (dv.Count > 0)
                            {
                                // Only the first matching row is used.
                                uiItem.Bucket_PN = dv[0]["PartNo"].ToString();
                                uiItem.Bucket_Img = dv[0]["IOValue"].ToString();
                                uiItem.BindData();
                            }

                        }
                    }));
        }
        catch (Exception ex)
        {
            // Errors are shown to the user in a message box and also logged under the PLC log
            // type.
            System.Windows.MessageBox.Show(ex.Message);
            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
        }
    }

    /// <summary>
    /// Called from the load task, the 15-second MES poll and the RefreshWorkOrder event. It queries
    /// on the calling thread and marshals only the control updates.
    /// </summary>
    private void WorkOrderSechdule_Refresh()
    {
        try
        {
            if (!Common.Mtd.DatabaseConnectionOK)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    WMsgBox msgb = new WMsgBox("ERROR", "Database connection failure");
                    msgb.ShowDialog();
                }));
                return;
            }

            B_MainForm bmf = new B_MainForm();
            System.Data.DataTable dt = bmf.GetWorkOrderList(null);

            // Capped at six rows to match the six schedule controls; a longer list shows only its
            // first six rows.
            int rows = dt.Rows.Count > 6 ? 6 : dt.Rows.Count;

            GWoSchedule.Dispatcher.Invoke(new Action(() =>
            {
                // All controls are cleared first, so rows from a longer earlier list disappear
                // when the list shrinks.
                for (int i = 0; i < GWoSchedule.Children.Count; i++)
                {
                    UserControls.ucWoSchedule uiItem = (UserControls.ucWoSchedule)GWoSchedule.Children[i];
                    uiItem.C0Text = string.Empty;
                    uiItem.C1Text = string.Empty;
                    uiItem.C2Text = string.Empty;
                    uiItem.C3Text = string.Empty;
                    uiItem.BindData();
                }

                int maxLen = 0;

                for (int i = 0; i < rows; i++)
                {
                    UserControls.ucWoSchedule uiItem = (UserControls.ucWoSchedule)GWoSchedule.Children[i];
                    uiItem.C0Text = (i + 1).ToString();
                    uiItem.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                    uiItem.C2Text = dt.Rows[i]["BatchNum"].ToString();
                    uiItem.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                    // maxLen is recomputed for each row as the longer of the two texts, and both
                    // are padded to it. For example, "WO123" and "F1" both become five characters
                    // wide.
                    maxLen = uiItem.C1Text.Length > uiItem.C3Text.Length ? uiItem.C1Text.Length : uiItem.C3Text.Length;
                    uiItem.C1Text = uiItem.C1Text.PadRight(maxLen,' ');
                    uiItem.C3Text = uiItem.C3Text.PadRight(maxLen, ' ');
                    // Only OrderState "3", "2" and "1" set a color. Any other value keeps the
                    // color from the previous refresh or from Window_Loaded.
                    switch (dt.Rows[i]["OrderState"].ToString())
                    {
                        case "3":
                            uiItem.TbColor = UserControls.uc.WoScheduleColor.Finished;
                            break;
                        case "2":
                            uiItem.TbColor = UserControls.uc.WoScheduleColor.Running;
                            break;
                        case "1":
                            uiItem.TbColor = UserControls.uc.WoScheduleColor.Waiting;
                            break;
                    }

                    uiItem.BindData();
                }
            }));
        }
        catch (Exception ex)
        {
            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
        }
    }

    /// <summary>
    /// Two menu codes rebind the bucket info, BucketStock re-reads quantities and UserLogin
    /// refreshes the function buttons; any other code is ignored.
    /// </summary>
    private void Menu1_AfterMenuClick(string MenuCode)
    {
        switch (MenuCode)
        {
            case "MaterialAndBucket":
                // Runs BindBucketsInfo through the bucket area's dispatcher, so its database query
                // happens on the UI thread.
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
    /// After a language change, only these three headers reload their resource text.
    /// </summary>
    private void Menu1_ChangeLang(string MenuCode)
    {
        BucketHead1.BindResource();
        RealTimeWeighingHead.BindResource();
        WorkingOrderHead.BindResource();
    }

    /// <summary>
    /// Each call creates a new BackgroundWorker with no completion handler, so calls can overlap
    /// and the method returns before any data arrives. Low-stock coloring and the alarm run on the
    /// UI thread. The quantity text properties are set from the worker thread.
    /// </summary>
    private void GetBucketQty()
    {
        BackgroundWorker bw = new BackgroundWorker();
        bw.DoWork += (object send, DoWorkEventArgs args) =>
        {
            try
            {
                DataSet ds = bmb.GetBucketsQty();
                // A null DataSet or one with no tables leaves every color, alarm and quantity
                // unchanged.
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        // A threshold of zero or less turns off coloring and alarm switching;
                        // quantity text is still updated below.
                        if (Common.Mtd.BucketLowGaugeValue > 0)
                        {
                            System.Data.DataView dv = new System.Data.DataView(ds.Tables[0]);
                            GBucketsArea.Dispatcher.Invoke(new Action(() =>
                            {
                                bool isAlert = false;
                                for (int i = 0; i < Buckets1.Children.Count; i++)
                                {
                                    UserControls.ucBucket uiItem = (UserControls.ucBucket)Buckets1.Children[i];
                                    // Bucket_No "3" becomes the filter 'NO.03', and "12" becomes
                                    // 'NO.12'.
                                    dv.RowFilter = "BucketNo='NO." + uiItem.Bucket_No.PadLeft(2, '0') + "'";
                                    if (dv.Count > 0)
                                    {
                                        // A quantity equal to the threshold counts as low: with a
                                        // threshold of 50 and Qty 50 the bucket turns red.
                                        if (decimal.Parse(dv[0]["Qty"].ToString()) <= Common.Mtd.BucketLowGaugeValue)
                                        {
                                            uiItem.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                            isAlert = true;
                                        }
                                        else
                                        {
                                            uiItem.BucketStatusColor = UserControls.uc.BucketsColor.Default;
                                        }
                                    }
                                    else
                                    {
                                        // A bucket with no row in the result is also treated as
                                        // low and raises the alert.
                                        uiItem.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                        isAlert = true;
                                    }
                                }

                                //斗倉不足報警
                                if (isAlert)
                                {
                                    // The alarm is switched only when its state changes: ON only
                                    // when PCAlarm is off, OFF only when it is on. Nothing happens
                                    // when the scale was never created.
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
                            }));
                        }

                        // Only BucketNo values "NO.01" to "NO.20" update a property; other rows
                        // are ignored.
                        foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                        {
                            switch (dr["BucketNo"].ToString())
                            {
                                case "NO.01":
                                    // N0 rounds to a whole number with culture group separators;
                                    // for example, 1234.6 shows as "1,235" under en-US.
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
                // A parse failure stops the loop and logs a warning; properties set before the
                // failure keep their new values.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WARN);
            }
        };
        bw.RunWorkerAsync();
    }

    /// <summary>
    /// Asks for confirmation with localized text; only Yes resets the scale, and nothing happens
    /// when the scale was never created.
    /// </summary>
    private void FunBtn_ClickReset()
    {
        try
        {
            if (MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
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
        catch (Exception ex)
        {
            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
        }
    }

    /// <summary>
    /// Passes the mode toggle to the scale; does nothing if the scale was never created.
    /// </summary>
    private void FunBtn_AutoManualMode()
    {
        if (ms != null)
        {
            ms.AutoManualMode();
        }
    }

    /// <summary>
    /// Unloading this window shuts down the whole application.
    /// </summary>
    private void Window_Unloaded(object sender, RoutedEventArgs e)
    {
        Application.Current.Shutdown();
    }

    /// <summary>
    /// While the scale is not IDLE, a message is shown and closing is cancelled. When it is IDLE,
    /// Yes tells the scale control it is unloading and ends the process; No cancels the close.
    /// Without a scale, the window closes with no prompt.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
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
                MessageBoxResult result = MessageBox.Show(Application.Current.FindResource("A0051").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    ms.UserControlUnloaded();
                    // Environment.Exit ends the process at once, including the endless clock and
                    // poll tasks, instead of completing the normal window close.
                    System.Environment.Exit(0);
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }
        else
        {
        }
    }

    
    /// <summary>
    /// 一維條碼
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void SomeCommandAction(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        // The command is identified by its Text. A command that is not a RoutedUICommand makes the
        // cast null, and reading Text then throws.
        switch ((e.Command as System.Windows.Input.RoutedUICommand).Text)
        {
            // F8 opens the manual barcode window only when bs2 is set; the typed barcode is
            // passed to bs2.QueryBarcode.
            case "F8":
                //掃碼視窗
                if (bs2 != null)
                {
                    // The dialog is modal; barcodes it reports go to this bs2 instance through the
                    // event wired just before it is shown.
                    ManualBarcode ubs = new ManualBarcode();
                    ubs.manualBarcodeComplete += bs2.QueryBarcode;
                    ubs.ShowDialog();
                }
                break;
        }
    }
}
}
