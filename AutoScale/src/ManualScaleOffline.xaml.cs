/*
 * Runs a manual weighing station screen: the constructor picks one of four scale controllers from
 * the MSBucket flag and MSScaleType, and binds the work-order panels and the bucket area to live
 * data. On load a clock ticks every second, the work-order schedule is read on a background
 * thread, and in bucket mode a two-column grid of bucket controls is built before part numbers and
 * stock quantities are filled in. Database reads run on worker threads and hand their results to
 * the UI thread through the Dispatcher. Button and menu handlers forward start, confirm, give-up
 * and switch actions to the controller or the work-order layer, then reload the schedule. Closing
 * is refused while metering is running.
 */
using AutoScale.BLL;
using Common;
using AutoScale.BLL.AWS;
using B_WorkOrder = AutoScale.BLL.AWS.B_WorkOrder;
using AutoScale.BLL.Forms;
using AutoScale.BLL.Forms.Manual;
using AutoScale.Business.StationUI.Manual;
using AutoScale.Forms;
using AutoScale.Model;
using AutoScale.Model.ManualPC;
using AutoScale.UserControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using UserAuthority.BLL;
using UserAuthority.Model;

namespace AutoScale
{
    /// <summary>
    /// ManualScaleOffline.xaml 的互動邏輯
    /// </summary>
    public partial class ManualScaleOffline : BaseWindow
    {
        /// <summary>
        /// Log lines handed to the readme log. It is created in Window_Loaded, so the confirm and
        /// give-up handlers can call Clear on it; the closing handler replaces it with a new list
        /// instead.
        /// </summary>
        ArrayList arrLog = null;
        /// <summary>
        /// Supplies the per-bucket stock table read by GetBucketQty.
        /// </summary>
        B_MaterialAndBucket bmb = new B_MaterialAndBucket();
        /// <summary>
        /// The scale controller chosen in the constructor. It stays null when MSScaleType is
        /// neither 0 nor 1; the closing, run, confirm and give-up handlers test it for null before
        /// using it.
        /// </summary>
        private Business.StationUI.Manual.ManualScalePC ms = null;
        /// <summary>
        /// Entry-lock scan control. It is created only in bucket mode with MSEntryLock set, so the
        /// closing handler checks it for null before closing the entry cover.
        /// </summary>
        private ucBarcodeScanMS bs = null;


        /// <summary>
        /// Station name passed to whichever controller variant is built, and later used as the
        /// log's station name through ms.StationName.
        /// </summary>
        private string StationName = "PCManualScale";

        /// <summary>
        /// Authority API used in WindowRendered for the delegates, menu lookups and login, and by
        /// deleg1.
        /// </summary>
        B_Api bu = new B_Api();

        /// <summary>
        /// 建構函數
        /// </summary>
        public ManualScaleOffline()
        {
            // Must run first so that the named elements used below (GridMWS, gState, GBucketsArea)
            // exist before their DataContext is set.
            InitializeComponent();

            // Selection by the two flags: no bucket with type 0 gives ManualScalePCLittle; no
            // bucket with type 1 gives ManualScalePCBig; bucket with type 0 gives
            // ManualScalePCBucket_Little; bucket with type 1 gives ManualScalePCBucket_Big.
            if (!Mtd.MSBucket && Mtd.MSScaleType == 0)
                ms = new ManualScalePCLittle(StationName);
            else if (!Mtd.MSBucket && Mtd.MSScaleType == 1)
                ms = new ManualScalePCBig(StationName);
            else if (Mtd.MSBucket && Mtd.MSScaleType == 0)
                ms = new ManualScalePCBucket_Little(StationName);
            else if (Mtd.MSBucket && Mtd.MSScaleType == 1)
                ms = new ManualScalePCBucket_Big(StationName);

            // Both work-order areas share the controller's CurrentWorkOrder, so state changes on
            // it show in both. The bucket area gets the shared real-time weighing object; the
            // bucket bindings added in Window_Loaded use relative paths and resolve against the
            // DataContext they inherit.
            GridMWS.DataContext = ms.CurrentWorkOrder;
            gState.DataContext = ms.CurrentWorkOrder;
            GBucketsArea.DataContext = Business.Common.SystemClass.RealTimeValueMS.RealTimeWeighing;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // Creating the list here is what later arrLog.Clear calls depend on.
                arrLog = new ArrayList();

                LineNo.Text = "#" + Common.Mtd.MachineID;

                // Clock loop for the life of the process: each pass reads the time once, so date
                // and time come from the same instant, then writes both through Dispatcher.Invoke
                // because the text blocks belong to the UI thread, then sleeps one second.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime dt = DateTime.Now;
                            EquipDate.Text = dt.ToString("yyyy/MM/dd");
                            EquipTime.Text = dt.ToString("HH:mm:ss");
                        }));

                        Thread.Sleep(1000);
                    }
                });

                task.Start();

                // The static RefreshWorkOrder event lets other code make this window reload its
                // schedule.
                B_MainForm.RefreshWorkOrder += WorkOrderSechdule_Refresh;
                // The first schedule load runs off the UI thread. If the database flag says the
                // connection failed, an error box is shown on the UI thread and the load is
                // skipped.
                Task task2 = new Task(() =>
                {
                    if (!Mtd.DatabaseConnectionOK)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                        return;
                    }

                    WorkOrderSechdule_Refresh();
                });
                task2.Start();

                // The controller can request a schedule reload, and the static QueueChange event
                // triggers a bucket quantity refresh, which MicroScale_QueueChange does only in
                // bucket mode.
                ms.WorkOrderSechduleRefresh += WorkOrderSechdule_Refresh;
                Business.StationUI.Manual.ManualScalePC.QueueChange += MicroScale_QueueChange;

                // Bucket mode adds a 4-star column for the bucket area and builds one control per
                // bucket.
                if (Mtd.MSBucket)
                {
                    PLCState.Visibility = Visibility.Visible;
                    ColumnDefinition cd = new ColumnDefinition();
                    cd.Width = new GridLength(4, GridUnitType.Star);
                    GScaleMain.ColumnDefinitions.Add(cd);
                    GBucketsArea.Visibility = Visibility.Visible;
                    // Rows per column are MSBucketNum divided by two, rounded up. Example: 7
                    // buckets gives i = 1, j = 3, then j = 4; 8 buckets gives j = 4.
                    int i = Mtd.MSBucketNum % 2;
                    int j = Mtd.MSBucketNum / 2;
                    if (i > 0)
                        j++;
                    // Each pass adds one star-height row to each of the two grids; the loop stops
                    // once Buckets1 has j rows.
                    while (Buckets1.RowDefinitions.Count < j)
                    {
                        RowDefinition rd = new RowDefinition();
                        rd.Height = new GridLength(1, GridUnitType.Star);
                        Buckets1.RowDefinitions.Add(rd);
                        rd = new RowDefinition();
                        rd.Height = new GridLength(1, GridUnitType.Star);
                        Buckets2.RowDefinitions.Add(rd);
                    }

                    // The left grid holds the odd buckets: row k gets number 2k + 1, so rows 0, 1,
                    // 2 show buckets 1, 3, 5.
                    for (int k = 0; k < Buckets1.RowDefinitions.Count; k++)
                    {
                        ucBucketMS uc = new ucBucketMS();
                        int bucketNo = (k + 1) * 2 - 1;
                        uc.Bucket_No = bucketNo.ToString();
                        if (k == 0)
                        {
                            uc.TbStyle = UserControls.uc.UserControlStyles.LeftUpCorner;
                        }
                        else
                        {
                            // The last left row is the one where bucketNo + 1 equals 2j. With j =
                            // 4, row 3 holds bucket 7 and 7 + 1 = 8, so it gets the bottom-left
                            // corner style; middle rows get the plain side style.
                            uc.TbStyle = (bucketNo + 1 == j * 2) ? UserControls.uc.UserControlStyles.LeftDownCorner : UserControls.uc.UserControlStyles.LeftSide;
                        }

                        // Binding paths are built from the bucket number: bucket 3 binds to
                        // BucketLocking_NO3, DischargeBucketLocking_NO3, NO_Metering_3 and
                        // NO_BucketQty_3.
                        uc.SetBinding(ucBucketMS.xBucketLockStatus, new Binding("BucketLocking_NO" + bucketNo));
                        uc.SetBinding(ucBucketMS.xDischargeBucketLockStatus, new Binding("DischargeBucketLocking_NO" + bucketNo));
                        uc.SetBinding(ucBucketMS.xMeteringValue, new Binding("NO_Metering_" + bucketNo));
                        uc.SetBinding(ucBucketMS.xBucketQtyValue, new Binding("NO_BucketQty_" + bucketNo));

                        Buckets1.Children.Add(uc);
                        Grid.SetRow(uc, k);
                    }
                    // The right grid holds the even buckets: row k gets number 2k + 2. It has as
                    // many rows as the left, so with 7 buckets it still creates controls 2, 4, 6
                    // and 8.
                    for (int k = 0; k < Buckets2.RowDefinitions.Count; k++)
                    {
                        ucBucketMS uc = new ucBucketMS();
                        int bucketNo = (k + 1) * 2;
                        uc.Bucket_No = bucketNo.ToString();
                        if (k == 0)
                        {
                            uc.TbStyle = UserControls.uc.UserControlStyles.RightUpCorner;
                        }
                        else
                        {
                            // The bottom-right corner goes to the bucket numbered 2j, the last
                            // even number.
                            uc.TbStyle = (bucketNo == j * 2) ? UserControls.uc.UserControlStyles.RightDownCorner : UserControls.uc.UserControlStyles.RightSide;
                        }
                        uc.SetBinding(ucBucketMS.xBucketLockStatus, new Binding("BucketLocking_NO" + bucketNo));
                        uc.SetBinding(ucBucketMS.xDischargeBucketLockStatus, new Binding("DischargeBucketLocking_NO" + bucketNo));
                        uc.SetBinding(ucBucketMS.xMeteringValue, new Binding("NO_Metering_" + bucketNo));
                        uc.SetBinding(ucBucketMS.xBucketQtyValue, new Binding("NO_BucketQty_" + bucketNo));

                        Buckets2.Children.Add(uc);
                        Grid.SetRow(uc, k);
                    }

                    // Both the part-number load and the quantity load walk the children of
                    // Buckets1 and Buckets2, so they are called only after all the controls exist.
                    BindBucketsInfo();
                    if (Mtd.MSEntryLock)
                    {
                        // With entry lock on, the scan control sits hidden in gState, and after it
                        // feeds tanks the bucket quantities are re-read.
                        bs = new ucBarcodeScanMS("OfflineManualScale");
                        bs.AfterFeedinTanks += () =>
                        {
                            GetBucketQty();
                        };
                        gState.Children.Add(bs);
                        bs.Visibility = Visibility.Collapsed;
                    }

                    // The discharge-lock and entry-lock flags each turn on their indicator on
                    // every bucket control in both grids.
                    if (Mtd.MSDischargeLock)
                    {
                        for (int i1 = 0; i1 < Buckets1.Children.Count; i1++)
                        {
                            ucBucketMS uc = (ucBucketMS)Buckets1.Children[i1];
                            uc.ShowDischargeBucketLock = true;
                        }
                        for (int i2 = 0; i2 < Buckets2.Children.Count; i2++)
                        {
                            ucBucketMS uc = (ucBucketMS)Buckets2.Children[i2];
                            uc.ShowDischargeBucketLock = true;
                        }
                    }
                    if (Mtd.MSEntryLock)
                    {
                        for (int i1 = 0; i1 < Buckets1.Children.Count; i1++)
                        {
                            ucBucketMS uc = (ucBucketMS)Buckets1.Children[i1];
                            uc.ShowBucketLock = true;
                        }
                        for (int i2 = 0; i2 < Buckets2.Children.Count; i2++)
                        {
                            ucBucketMS uc = (ucBucketMS)Buckets2.Children[i2];
                            uc.ShowBucketLock = true;
                        }
                    }


                    GetBucketQty();
                }
            }
            catch (Exception ese)
            {
                // Any exception during loading is shown in a message box, and the setup steps
                // after the failing one are skipped.
                MessageBox.Show(ese.Message);
            }
        }

   
        /// <summary>
        /// If no controller exists, the window closes without a prompt. Otherwise closing is
        /// refused while SystemMetering is set; if it is not set, the user must answer Yes. After
        /// that the lights are turned off, the discharge cover is closed (and the entry cover when
        /// the scan control exists), and the exit is logged.
        /// </summary>
        private void BaseWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ms != null)
            {
                if (ms.CurrentWorkOrder.CurrentState.SystemMetering)
                {
                    MessageBox.Show(System.Windows.Application.Current.FindResource("A0050").ToString());
                    e.Cancel = true;
                }
                else
                {
                    if (MessageBox.Show(System.Windows.Application.Current.FindResource("A0051").ToString() + "?", System.Windows.Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }
                    ms.WriteRedGreenLightOff();
                    ms.WriteDischargeCoverClose();
                    if (bs != null)
                        bs.WriteEntryCoverClose();

                    arrLog = new ArrayList();
                    arrLog.Add("程序退出");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, ms.StationName);
                }
            }
        }

        /// <summary>
        /// 绑定料仓信息
        /// </summary>
        private void BindBucketsInfo()
        {

            // Reads the bucket table on a worker thread, then assigns part numbers on the UI
            // thread. The filter matches BucketNo against the control's plain number as text, e.g.
            // '3'; a bucket with no matching row keeps its old part number and BindData is not
            // called for it.
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate (object send, DoWorkEventArgs args)
            {
                try
                {
                    B_MainForm bf = new B_MainForm();

                    DataTable dtBuckets = bf.GetBucketsInfo();
                    DataView dv = new DataView(dtBuckets);
                    GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        for (int i1 = 0; i1 < Buckets1.Children.Count; i1++)
                        {
                            ucBucketMS uc = (ucBucketMS)Buckets1.Children[i1];
                            dv.RowFilter = "BucketNo='" + uc.Bucket_No + "'";
                            if (dv.Count > 0)
                            {
                                uc.Bucket_PN = dv[0]["PartNo"].ToString();
                                uc.BindData();
                            }
                        }
                        for (int i2 = 0; i2 < Buckets2.Children.Count; i2++)
                        {
                            ucBucketMS uc = (ucBucketMS)Buckets2.Children[i2];
                            dv.RowFilter = "BucketNo='" + uc.Bucket_No + "'";
                            if (dv.Count > 0)
                            {
                                uc.Bucket_PN = dv[0]["PartNo"].ToString();
                                uc.BindData();
                            }
                        }
                    }));
                }
                catch (Exception ex)
                {
                    // Errors from the query or the UI update are shown and written to the SYS
                    // error log.
                    MessageBox.Show(ex.Message);
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.SYS);
                }
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Quantities are refreshed only in bucket mode, and errors go to the WMSException log
        /// instead of a message box.
        /// </summary>
        private void MicroScale_QueueChange()
        {
            try
            {
                if (Mtd.MSBucket)
                {
                    GetBucketQty();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WMSException);
            }
        }

        /// <summary>
        /// The try covers only creating and starting the worker; the query and the list rebuild run
        /// later on the worker thread. Each reload assigns a new collection to ListScheduleDetails
        /// instead of clearing the old one.
        /// </summary>
        private void WorkOrderSechdule_Refresh()
        {
            try
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    B_ManualScalePC bll = new B_ManualScalePC();
                    DataTable dtWO = bll.GetWOSchedule();

                    GridMWS.Dispatcher.Invoke(new Action(() =>
                    {
                        MWS1.ListScheduleDetails = new System.Collections.ObjectModel.ObservableCollection<ScheduleDetail>();
                        foreach (DataRow dr in dtWO.Rows)
                        {
                            ScheduleDetail sd = new ScheduleDetail();
                            sd.WorkOrderNo = dr["WorkOrderNo"].ToString();
                            sd.FormulaNo = dr["FormulaNo"].ToString();
                            sd.FormulaName = dr["FormulaName"].ToString();
                            sd.Batch = dr["Batch"].ToString();
                            // OrderState must hold an integer value, since it is parsed with
                            // int.Parse.
                            sd.MaterialMeteringState = int.Parse(dr["OrderState"].ToString());
                            MWS1.ListScheduleDetails.Add(sd);
                        }
                    }));
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 获取各料仓重量信息
        /// </summary>
        private void GetBucketQty()
        {
            // Reads stock per bucket on a worker thread and colours each control on the UI thread.
            // Nothing changes when the dataset is null, has no tables, or BucketLowGaugeValue is
            // zero or less.
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate (object send, DoWorkEventArgs args)
            {
                try
                {
                    DataSet ds = bmb.GetBucketsQty();

                    if (ds == null)
                    {
                        return;
                    }

                    if (ds.Tables.Count <= 0)
                    {
                        return;
                    }

                    if (Mtd.BucketLowGaugeValue <= 0)
                    {
                        return;
                    }
                    DataView dv = new DataView(ds.Tables[0]);
                    GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        bool IsShowTips = false;
                        for (int i1 = 0; i1 < Buckets1.Children.Count; i1++)
                        {
                            ucBucketMS uc = (ucBucketMS)Buckets1.Children[i1];
                            // This table uses keys of the form MT. plus the bucket number padded
                            // to two digits: bucket 3 looks up 'MT.03' and bucket 12 looks up
                            // 'MT.12'.
                            dv.RowFilter = "BucketNo='MT." + uc.Bucket_No.PadLeft(2, '0') + "'";
                            if (dv.Count > 0)
                            {
                                // A quantity at or below the threshold turns the bucket red: with
                                // a threshold of 50, a quantity of 50 is red and 51 is default.
                                // The value is then shown with no decimals and group separators,
                                // e.g. 1234.6 becomes 1,235.
                                if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                {
                                    uc.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                    IsShowTips = true;
                                }
                                else
                                    uc.BucketStatusColor = UserControls.uc.BucketsColor.Default;
                                uc.BucketQtyValue = string.Format("{0:N0}", double.Parse(dv[0]["Qty"].ToString()));
                            }
                            else
                            {
                                // A bucket with no stock row is also marked red, and its shown
                                // quantity is left unchanged.
                                uc.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                IsShowTips = true;
                            }
                        }
                        for (int i2 = 0; i2 < Buckets2.Children.Count; i2++)
                        {
                            ucBucketMS uc = (ucBucketMS)Buckets2.Children[i2];
                            dv.RowFilter = "BucketNo='MT." + uc.Bucket_No.PadLeft(2, '0') + "'";
                            if (dv.Count > 0)
                            {
                                if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                {
                                    uc.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                    IsShowTips = true;
                                }
                                else
                                    uc.BucketStatusColor = UserControls.uc.BucketsColor.Default;
                                uc.BucketQtyValue = string.Format("{0:N0}", double.Parse(dv[0]["Qty"].ToString()));
                            }
                            else
                            {
                                uc.BucketStatusColor = UserControls.uc.BucketsColor.Red;
                                IsShowTips = true;
                            }
                        }

                    }));
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WMSException);
                }
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Only three menu codes are handled here; any other code is ignored. The SystemConfig case
        /// reloads the weighing parameters, as the config dialog does.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    GridMWS.Dispatcher.Invoke(new Action(() =>
                    {
                        BindBucketsInfo();
                    }));
                    break;
                case "BucketStock":
                    GetBucketQty();
                    break;
                case "SystemConfig":
                    Business.Common.SystemClass.RealTimeValueMS.manualWeightingParameter.GetMSWeightParams();
                    break;
            }
        }


        /// <summary>
        /// Language changes reach the menu through OnChangeLanguage; this handler does nothing.
        /// </summary>
        private void Menu1_ChangeLang(string MenuCode)
        {
        }

        /// <summary>
        /// Returns false after a message when WO is empty or when no candidate order is found for
        /// BucketNo. Otherwise it takes the first row's id and SortID and switches to that order.
        /// The catch rethrows unchanged, so database errors reach the caller.
        /// </summary>
        private bool CheckSwitchWO(string WO, int BucketNo)
        {
            try
            {
                B_WorkOrder bll = new B_WorkOrder();
                if (string.IsNullOrEmpty(WO))
                {
                    object objMsg = this.TryFindResource("A0021");
                    string strMsg = objMsg == null ? "当前无工单在生产！" : objMsg.ToString();
                    MessageBox.Show(strMsg);
                    return false;
                }
                DataTable dtWO = bll.GetSwitchWorkOrder(BucketNo);
                int OrderID = 0, SortID = 0;
                if (dtWO.Rows.Count > 0)
                {
                    OrderID = int.Parse(dtWO.Rows[0]["id"].ToString());
                    SortID = int.Parse(dtWO.Rows[0]["SortID"].ToString());
                }
                else
                {
                    object objMsg = this.TryFindResource("A0022");
                    string strMsg = objMsg == null ? "无新工单需要插单！" : objMsg.ToString();
                    MessageBox.Show(strMsg);
                    return false;
                }
                bll.SwitchWorkOrder(WO, OrderID, SortID);
                return true;
            }
            catch
            {
                throw;
            }
        }

        private void MWS_SwitchWorkOrder()
        {
            try
            {
                object objMsg = this.TryFindResource("A0023");
                string strMsg = objMsg == null ? "确定插单?" : objMsg.ToString();
                // Only an explicit No cancels. The running order is switched, then the list is
                // reloaded.
                if (MessageBox.Show(strMsg, "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                // Bucket number 0 is passed, and the schedule is reloaded whether or not a switch
                // took place.
                CheckSwitchWO(ms.CurrentWorkOrder.CurrentState.WorkOrderNo, 0);
                WorkOrderSechdule_Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After confirmation, ends the running order for bucket 0 through the work-order layer and
        /// reloads the schedule, without going through the scale controller.
        /// </summary>
        private void MWS_ForceEndingWorkOrder()
        {
            try
            {
                object objMsg = this.TryFindResource("A0024");
                string strMsg = objMsg == null ? "确定结束正在生产的工单?" : objMsg.ToString();
                if (MessageBox.Show(strMsg, "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
                B_WorkOrder bll = new B_WorkOrder();
                bll.EndWorkOrderForManualScale(0);

                WorkOrderSechdule_Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// Does nothing while the scale is offline. Metering starts only when it is not already
        /// running, so pressing the button again during a run does not restart it.
        /// </summary>
        private void MWS1_MachineRun()
        {

            try
            {
                if (!ScaleState.OnLine)
                    return;

                if (ms != null)
                {
                    if (!ms.CurrentWorkOrder.CurrentState.SystemMetering)
                    {
                        ms.MeteringStart();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Acts only while the scale is online and metering is running: the press is logged, then
        /// the weight is confirmed.
        /// </summary>
        private void MWS1_WeighingOk()
        {
            try
            {
                if (!ScaleState.OnLine)
                    return;

                if (ms != null)
                {
                    if (ms.CurrentWorkOrder.CurrentState.SystemMetering)
                    {
                        arrLog.Clear();

                        arrLog.Add("按下工单结束按钮");

                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, ms.StationName);
                        ms.WeightConform();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The confirmation is asked even when nothing is metering. The order is ended through
        /// WorkCommandEnd only while metering, and it writes the same log text as the confirm
        /// button.
        /// </summary>
        private void MWS1_WorkOrderGiveUp()
        {
            try
            {
                object objMsg = this.TryFindResource("A0024");
                string strMsg = objMsg == null ? "确定结束正在生产的工单?" : objMsg.ToString();
                if (MessageBox.Show(strMsg, "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
                if (ms != null)
                {
                    if (ms.CurrentWorkOrder.CurrentState.SystemMetering)
                    {
                        arrLog.Clear();

                        arrLog.Add("按下工单结束按钮");

                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.MS, ms.StationName);
                        ms.WorkCommandEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the configuration dialog modally; if the dialog raises ModifySystemConfig, the
        /// weighing parameters are reloaded from it.
        /// </summary>
        private void MWS1_ParamSetting()
        {

            try
            {
                frm_SystemConfig frm = new frm_SystemConfig();
                frm.ModifySystemConfig += delegate ()
                {
                    Business.Common.SystemClass.RealTimeValueMS.manualWeightingParameter.GetMSWeightParams();
                };
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 权限管理
        /// <summary>
        /// The finger-login flags are copied into the UserAuthority settings, deleg1 is registered
        /// for both the check and the init delegate, and the menu is loaded before any menu lookup.
        /// Each menu's visibility is then set, skipping menus that are not found, and finally the
        /// login screen is shown.
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                //账号处理
                #region 账号处理
                UserAuthority.Common.Mtd.IsUseFinger = Common.Mtd.IsUseFinger;
                UserAuthority.Common.Mtd.IsFingerLogin = Common.Mtd.IsFingerLogin;
                bu.SetFormAuthCheckDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                bu.SetFormAuthInitDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                #endregion
                //菜单初始化
                Menu1.MenuLoad();
                // M006, M014, M016 and M018 follow MSBucket; M007 follows MSEntryLock and M041 its
                // opposite; M046, M015, M017, M020 and M054 are always hidden; M073 follows
                // PrintBarcode.
                MenuItem mu = bu.GetMenu("M006");
                if (mu != null)
                    mu.Visibility = Common.Mtd.MSBucket ? Visibility.Visible : Visibility.Collapsed;
                mu = bu.GetMenu("M007");
                if (mu != null)
                    mu.Visibility = Common.Mtd.MSEntryLock ? Visibility.Visible : Visibility.Collapsed;
                mu = bu.GetMenu("M041");
                if (mu != null)
                    mu.Visibility = Common.Mtd.MSEntryLock ? Visibility.Collapsed : Visibility.Visible;
                mu = bu.GetMenu("M014");
                if (mu != null)
                    mu.Visibility = Common.Mtd.MSBucket ? Visibility.Visible : Visibility.Collapsed;
                mu = bu.GetMenu("M016");
                if (mu != null)
                    mu.Visibility = Common.Mtd.MSBucket ? Visibility.Visible : Visibility.Collapsed;
                mu = bu.GetMenu("M018");
                if (mu != null)
                    mu.Visibility = Common.Mtd.MSBucket ? Visibility.Visible : Visibility.Collapsed;
                mu = bu.GetMenu("M046");
                if (mu != null)
                    mu.Visibility = System.Windows.Visibility.Collapsed;
                mu = bu.GetMenu("M015");
                if (mu != null)
                    mu.Visibility = System.Windows.Visibility.Collapsed;
                mu = bu.GetMenu("M017");
                if (mu != null)
                    mu.Visibility = System.Windows.Visibility.Collapsed;
                mu = bu.GetMenu("M020");
                if (mu != null)
                    mu.Visibility = System.Windows.Visibility.Collapsed;
                mu = bu.GetMenu("M054");
                if (mu != null)
                    mu.Visibility = System.Windows.Visibility.Collapsed;
                mu = bu.GetMenu("M073");
                if (mu != null)
                    mu.Visibility = Common.Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                //显示登陆界面
                bu.Login();
            }
            catch (Exception ex)
            {
                // The full exception text, not just its message, is shown for failures during
                // authority and menu setup.
                MessageBox.Show(ex.ToString());
            }
        }


        /// <summary>
        /// Both authorization delegates point here. It looks up the authorizations for menu M037
        /// and lets any exception propagate to its caller.
        /// </summary>
        private void deleg1(string[] p)
        {
            try
            {
                //测试用，可以删除
                List<AuthModel> auth = bu.GetAuthByMenuNo("M037");
            }
            catch
            {
                throw;
            }

        }

        private void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth)
        {
            // Passes the menu number and its authorization list on to the base window.
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }
        #endregion
        #region 重写菜单事件
        /// <summary>
        /// 切换语言
        /// </summary>
        protected override void OnChangeLanguage(string LanguageCode)
        {
            // The new language code is passed on to the menu control so that it can switch its
            // texts.
            Menu1._changeLanguage(LanguageCode);
        }

        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // Menu clicks routed through the base window are handled by the same switch as the
            // menu's own event.
            Menu1_AfterMenuClick(MenuCode);
        }

        #endregion

    }
}
