/*
 * Runs the main window for a station that pairs a micro scale with a manual scale. On load it
 * sizes the bucket, real-time weighing and queue grids from Mtd.MachineType and generates a
 * control for every column. Those controls bind by property name to static shared objects on
 * RealTimeValueMS, so scale classes that update those objects also update the screen.
 * Window_Loaded also creates the barcode-check controls chosen by configuration flags, builds
 * MicroScalePCMS and one ManualScalePCMS subclass, and wires the two scales' events to each other.
 * It starts background loops for the clock and, when MES is present, for the work-order schedule.
 * Database reads go through B_MainForm and B_MaterialAndBucket, and every grid update is
 * marshalled onto the UI thread through a dispatcher. Most other handlers depend on fields that
 * Window_Loaded assigns, so they only work once loading has run.
 */
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI;
using AutoScale.Business.StationUI.OnLineManual;
using AutoScale.Business.PropertyUI;
using System;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections;
using System.Collections.Generic;
using AutoScale.UserControls;
using static AutoScale.UserControls.uc;
using UserAuthority.BLL;
using UserAuthority.Common;
using UserAuthority.Model;
using AutoScale.Forms;
using AutoScale.Model;
using AutoScale.Model.ManualPC;
using DeviceService;
using AutoScale.Business;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Configuration;
using System.IO.Ports;
using Log = Common.Log;
using Mtd = Common.Mtd;

namespace AutoScale
{
    public partial class AotoManualScale : BaseWindow
    {
        /// <summary>
        /// General feed-in barcode check control. It is created in Window_Loaded only when
        /// Mtd.FoolProofing is set and stays null otherwise. For that reason the scan handler and
        /// the F8 command test it for null before use.
        /// </summary>
        AutoScale.UserControls.ucBarcodeScan bs;
        /// <summary>
        /// Ton-bag barcode check control. It is created only when Mtd.MSEntryLock is set, so it
        /// exists whenever the MSBucket and MSEntryLock branch of netBarcode_DataReceived uses it.
        /// </summary>
        AutoScale.UserControls.ucBarcodeScanMS bsms;
        /// <summary>
        /// Micro scale controller. It is built in Window_Loaded and added to PLCStateGrid. It is
        /// null until then, which is why GetBucketQty, the function buttons and Window_Closing all
        /// test it.
        /// </summary>
        AutoScale.Business.StationUI.OnLineManual.MicroScalePCMS microScalePCMS;
        /// <summary>
        /// Declared as the ManualScalePCMS base type. Window_Loaded picks the concrete subclass
        /// from MSType, MSBucket and MSScaleType, and every later call goes through the base
        /// members.
        /// </summary>
        AutoScale.Business.StationUI.OnLineManual.ManualScalePCMS manualScalePCMS;
        /// <summary>
        /// Serial barcode reader opened by BarcodeScan. It stays null when the ScanBarcodeCOM
        /// setting does not split into five fields.
        /// </summary>
        NetRs232 netBarcode;
        /// <summary>
        /// Source of the per-bucket stock quantities that GetBucketQty reads on a background
        /// worker.
        /// </summary>
        B_MaterialAndBucket bmb = new B_MaterialAndBucket();
        /// <summary>
        /// Looked up when the window object is constructed, by matching the name "MMicroScale01" in
        /// LoadDeviceXml.listDeviceServices. FirstOrDefault gives null when no entry has that name.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService deviceService = AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();
        /// <summary>
        /// Shared between the UI thread and the alarm-list refresh task. It is set true before the
        /// alarm dialog opens and set false by mal_Closing.
        /// </summary>
        bool Isopen = false;

        #region 【構造】
        /// <summary>
        /// The DataContexts are set here, before Window_Loaded runs. Bindings created later with
        /// bare property paths resolve against the DataContext each element inherits, and these
        /// contexts are what they find.
        /// </summary>
        public AotoManualScale()
        {
            // Named elements such as RealTimeGrid are null until InitializeComponent has built the
            // XAML tree, so it has to run before the assignments below.
            InitializeComponent();

            // Real-time weighing, barcode, bucket area and function buttons read from static
            // notify objects on RealTimeValueMS. Any code that sets those objects' properties
            // updates these areas.
            this.RealTimeGrid.DataContext = RealTimeValueMS.RealTimeWeighing;
            this.ErrorMsg.DataContext = RealTimeValueMS.MachineAlarm;
            this.Barcode.DataContext = RealTimeValueMS.RealTimeWeighing;
            this.GBucketsArea.DataContext = RealTimeValueMS.RealTimeWeighing;
            this.FunBtn.DataContext = RealTimeValueMS.AutoManualNotify;
            // The soft dog indicator gets its state from a different static source,
            // RealTimeSoftDogValue.
            this.SoftDogState.DataContext = RealTimeSoftDogValue.RealTimeSoftDogNotify;
        }

        /// <summary>
        /// Authority API instance. WindowRendered registers deleg1 on it and logs in, and deleg1
        /// and MenuClickEvent read menu authorities through it.
        /// </summary>
        private UserAuthority.BLL.B_Api bu = new B_Api();
        #endregion

        #region 【事件】
        #region AutoManualScale_Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception in the steps below jumps to the outer catch, which shows the message
            // and logs it, and every later step is skipped. For example, a failure before
            // microScalePCMS is assigned leaves that field null for the lifetime of the window.
            try
            {

                //设置投料桶区域的行和列数
                while (this.Buckets1.ColumnDefinitions.Count < Mtd.MachineType / 2)
                {
                    // Each pass adds one column to each of the four grids. The loop stops once
                    // Buckets1 reaches MachineType / 2 columns. With an empty Buckets1 and
                    // MachineType 20 that is 10 passes, and because of integer division
                    // MachineType 21 also gives 10.
                    ColumnDefinition column = new ColumnDefinition();
                    // A star width of 1.0 gives every added column an equal share of the grid's
                    // width.
                    column.Width = new GridLength(1.0, GridUnitType.Star);
                    this.Buckets1.ColumnDefinitions.Add(column);

                    column = new ColumnDefinition();
                    column.Width = new GridLength(1.0, GridUnitType.Star);
                    this.Buckets2.ColumnDefinitions.Add(column);

                    //设置实时称重区域的列数
                    column = new ColumnDefinition();
                    column.Width = new GridLength(1.0, GridUnitType.Star);
                    this.RealTimeGrid.ColumnDefinitions.Add(column);
                    //设置投料顺序区域的列数
                    column = new ColumnDefinition();
                    column.Width = new GridLength(1.0, GridUnitType.Star);
                    this.QueueGrid.ColumnDefinitions.Add(column);
                }

                //创建桶信息库行、包括一个显示物料代号的行
                for (int i = 0; i < Buckets1.ColumnDefinitions.Count; i++)
                {
                    // One bucket tile is created per Buckets1 column and placed in column i, so
                    // tile order matches column order.
                    var ub = new ucBucket2();
                    // Column i of the top row is bucket 2i+1, so the buckets are 1, 3, 5 and so
                    // on. The bottom row below uses 2i+2. Binding paths are built from these
                    // numbers and have to match the property names on RealTimeWeighing.
                    var j = (i + 1) * 2 - 1;
                    // Bucket_No is kept as text. BindBucketsInfo filters on it as is, while
                    // GetBucketQty pads it to the "NO.03" form.
                    ub.Bucket_No = j.ToString();
                    // The top-row bucket whose even partner is the last bucket gets the right
                    // corner style.
                    ub.TbStyle = j + 1 == Mtd.MachineType ? UserControlStyles.RightUpCorner : UserControlStyles.UpSide;
                    // The lock-status path has no underscore before the number, while the other
                    // three do. For bucket 3 the paths are "BucketLocking_NO3", "NO_Metering_3",
                    // "NO_BucketQty_3" and "NO_SetTargetValue_3".
                    ub.SetBinding(ucBucket2.xBucketLockStatus, new Binding(string.Format("BucketLocking_NO{0}", j)));
                    ub.SetBinding(ucBucket2.xMeteringValue, new Binding(string.Format("NO_Metering_{0}", j)));
                    ub.SetBinding(ucBucket2.xBucketQtyValue, new Binding(string.Format("NO_BucketQty_{0}", j)));
                    ub.SetBinding(ucBucket2.xSetTargetValue, new Binding(string.Format("NO_SetTargetValue_{0}", j)));
                    // Both rows share one double-click handler, which receives the bucket number
                    // as an int.
                    ub.BucketDoubleClick += new ucBucket2.ParamEventArgs(ub_BucketDoubleClick);
                    Buckets1.Children.Add(ub);
                    // The column is set after the child is added. The tile's position depends only
                    // on this attached value, not on the order children were added.
                    Grid.SetColumn(ub, i);
                    
                }

                for (int i = 0; i < Buckets2.ColumnDefinitions.Count; i++)
                {
                    var ub = new ucBucket2();
                    // The bottom row holds the even buckets: i = 0 gives bucket 2 and i = 4 gives
                    // bucket 10.
                    var j = (i + 1) * 2;
                    ub.Bucket_No = j.ToString();
                    // Only the bottom tile whose number equals MachineType gets the corner style.
                    // Every other bottom tile gets the plain bottom-side style.
                    ub.TbStyle = j == Mtd.MachineType ? UserControlStyles.LeftDownCorner : UserControlStyles.DownSide;
                    ub.SetBinding(ucBucket2.xBucketLockStatus, new Binding(string.Format("BucketLocking_NO{0}", j)));
                    ub.SetBinding(ucBucket2.xMeteringValue, new Binding(string.Format("NO_Metering_{0}", j)));
                    ub.SetBinding(ucBucket2.xBucketQtyValue, new Binding(string.Format("NO_BucketQty_{0}", j)));
                    ub.SetBinding(ucBucket2.xSetTargetValue, new Binding(string.Format("NO_SetTargetValue_{0}", j)));
                    // Double-clicks on bottom-row tiles go to the same parameter-editing path as
                    // top-row tiles.
                    ub.BucketDoubleClick += new ucBucket2.ParamEventArgs(ub_BucketDoubleClick);
                    Buckets2.Children.Add(ub);
                    Grid.SetColumn(ub, i);
                }

                // The two row-header controls switch to style variants that leave room for a
                // part-name row when part names are shown.
                if (Mtd.ShowPartName)
                {
                    BucketHead1.TbStyle = UserControlStyles.LeftUpCornerShowPartName;
                    BucketHead2.TbStyle = UserControlStyles.LeftDownCornerShowPartName;
                }
                else
                {
                    BucketHead1.TbStyle = UserControlStyles.LeftUpCorner;
                    BucketHead2.TbStyle = UserControlStyles.LeftDownCorner;
                }
                 
                if (Mtd.MSType) 
                {
                    // With MSType set, the manual-scale info row collapses to height 0 and all six
                    // schedule rows are shown. Otherwise schedule rows 5 and 6 are collapsed.
                    // WorkOrderSechdule_Refresh caps the rows it fills at the same 6 and 4.
                    GridMScale.RowDefinitions[0].Height = new System.Windows.GridLength(10, GridUnitType.Star);
                    // The star heights are relative weights. With MSType the total is 10+1+1+0+3 =
                    // 15, so row 0 takes two thirds of the height.
                    GridMScale.RowDefinitions[1].Height = new System.Windows.GridLength(1, GridUnitType.Star);
                    GridMScale.RowDefinitions[2].Height = new System.Windows.GridLength(1, GridUnitType.Star);
                    GridMScale.RowDefinitions[3].Height = new System.Windows.GridLength(0, GridUnitType.Star);
                    GridMScale.RowDefinitions[4].Height = new System.Windows.GridLength(3, GridUnitType.Star);
                    GWoSchedule.RowDefinitions[4].Height = new System.Windows.GridLength(1, GridUnitType.Star);
                    GWoSchedule.RowDefinitions[5].Height = new System.Windows.GridLength(1, GridUnitType.Star);
                    // Column 1 of G5 shrinks to zero width under MSType and gets one star share
                    // otherwise.
                    this.G5.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                    // Only one of the two batch header views is visible at a time, and MSType
                    // decides which.
                    this.GridWorkOrderBatchHead.Visibility = Visibility.Collapsed;
                    this.ViewWorkOrderBatchHead.Visibility = Visibility.Visible;
                }
                else
                {
                    // Without MSType the weights are 5, 0.4, 0.6, 4 and 2, so the manual-scale
                    // info row (row 3) gets 4 of the 12 shares.
                    GridMScale.RowDefinitions[0].Height = new System.Windows.GridLength(5, GridUnitType.Star);
                    GridMScale.RowDefinitions[1].Height = new System.Windows.GridLength(0.4, GridUnitType.Star);
                    GridMScale.RowDefinitions[2].Height = new System.Windows.GridLength(0.6, GridUnitType.Star);
                    GridMScale.RowDefinitions[3].Height = new System.Windows.GridLength(4, GridUnitType.Star);
                    GridMScale.RowDefinitions[4].Height = new System.Windows.GridLength(2, GridUnitType.Star);
                    // Schedule rows 4 and 5 get zero height, which leaves four visible rows.
                    GWoSchedule.RowDefinitions[4].Height = new System.Windows.GridLength(0, GridUnitType.Star);
                    GWoSchedule.RowDefinitions[5].Height = new System.Windows.GridLength(0, GridUnitType.Star);
                    this.G5.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    this.GridWorkOrderBatchHead.Visibility = Visibility.Visible;
                    this.ViewWorkOrderBatchHead.Visibility = Visibility.Collapsed;
                }
                //创建实时称重区域的数据列、最后一列采用全透明的列样式
                for (int i = 0; i < RealTimeGrid.ColumnDefinitions.Count; i++)
                {
                    // One real-time weighing tile per column. Its bindings resolve against
                    // RealTimeGrid's DataContext, the RealTimeWeighing object set in the
                    // constructor.
                    var ucRTW = new ucRealTimeWeighing();
                    int j = i + 1; //桶号的起值为1
                    // The last column takes the right edge, as in M1010.
                    ucRTW.TbStyle = j == RealTimeGrid.ColumnDefinitions.Count ? UserControlStyles.RightSide : UserControlStyles.NoCorner;
                    // For column index 4, j is 5 and the tile binds NO_5, NO_SetWeight_5 and
                    // Alarm_NO_5.
                    ucRTW.SetBinding(ucRealTimeWeighing.xRealTimeValue, new Binding(string.Format("NO_{0}", j)));
                    ucRTW.SetBinding(ucRealTimeWeighing.xTargetValue, new Binding(string.Format("NO_SetWeight_{0}", j)));

                    ucRTW.SetBinding(ucRealTimeWeighing.xAlarmValue, new Binding(string.Format("Alarm_NO_{0}", j)));
                    RealTimeGrid.Children.Add(ucRTW);
                    Grid.SetColumn(ucRTW, i);
                }
                //创建排队投料区域的数据列,最后一列采用全透明的列样式
                for (int i = 0; i < QueueGrid.ColumnDefinitions.Count; i++)
                {
                    // Queue tiles get no bindings. MicroScale_QueueChange writes their text
                    // directly, matching them to children by index.
                    var uc = new ucWorkingOrder();
                    int j = i + 1; //桶号的起值为1
                    // The last queue column gets the right-side style, the same rule as for the
                    // real-time columns.
                    uc.TbStyle = j == QueueGrid.ColumnDefinitions.Count ? UserControlStyles.RightSide : UserControlStyles.NoCorner;
                    QueueGrid.Children.Add(uc);
                    Grid.SetColumn(uc, i);
                }

                // The error message control is set to show its text in red.
                this.ErrorMsg.FontColor = CellFontColor.Red;
                //微量称显示“#号机”
                LineNo.Text = "#" + Mtd.MachineID;
         
                // This loop has no exit. It updates the clock once a second through the dispatcher
                // for as long as the process lives.
                Task t = new Task(() => 
                {
                    while(true)
                    {
                        // Dispatcher.Invoke is synchronous, so each loop pass waits for the UI
                        // update before sleeping. The task touches the date and time text only
                        // through the dispatcher.
                        GridTime.Dispatcher.Invoke(new Action(() => 
                        {
                            DateTime d = DateTime.Now;                                         
                            EquipDate.Text = d.ToString("yyyy/MM/dd");                                                                                      
                            EquipTime.Text = d.ToString("HH:mm:ss");                            
                        }));
                        Thread.Sleep(1000);
                    }
                });
                // The task is started without being stored or awaited, and nothing stops it.
                t.Start();
                
                //工单日程上次数据库数据刷新
                AutoScale.BLL.B_MainForm.RefreshWorkOrder += new BLL.B_MainForm.ParamEventArgs(() => 
                {
                    // B_MainForm.RefreshWorkOrder is a static event, so any code that raises it
                    // redraws this window's schedule. The call passes no argument, so objs is
                    // null.
                    WorkOrderSechdule_Refresh();
                });
                //初始化运行中的工单数据
                Task t2 = new Task(new Action(() => 
                {
                    // The check runs inside the task, so the error dialog has to be marshalled to
                    // the application dispatcher. The refresh only happens when the database flag
                    // reports a connection.
                    if (!Mtd.DatabaseConnectionOK)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => 
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                        return;
                    }
                    else
                    WorkOrderSechdule_Refresh();
                }));
                // The first schedule load runs off the UI thread. WorkOrderSechdule_Refresh does
                // its own dispatcher invoke for the grid writes.
                t2.Start();
                //获取最新的物料投料桶对应表信息
                BindBucketsInfo();

                /*** 抽出来二次判断：是否要防呆、又或者是否要桶锁 ***/
                if (Mtd.FoolProofing && !Mtd.MSEntryLock)
                {
                    #region   1一般上料检验。
                    // After tanks are fed through this control, bucket quantities and low-stock
                    // colours are recalculated.
                    bs = new ucBarcodeScan();
                    bs.AfterFeedinTanks += new ucBarcodeScan.FeedinTanks(() => {
                        GetBucketQty();
                    });
                    // The control is placed in PLCStateGrid but collapsed. Scans reach it through
                    // netBarcode_DataReceived and the F8 manual entry.
                    PLCStateGrid.Children.Add(bs);
                    bs.Visibility = Visibility.Collapsed;
                    //锁定与否
                    for (int bucket = 0; bucket < Buckets1.Children.Count; bucket++)
                    {
                        (Buckets1.Children[bucket] as ucBucket2).ShowBucketLock = true;
                    }
                    for (int bucket = 0; bucket < Buckets2.Children.Count; bucket++)
                    {
                        (Buckets2.Children[bucket] as ucBucket2).ShowBucketLock = true;
                    }
                    #endregion
                }
                else if (!Mtd.FoolProofing && Mtd.MSEntryLock)
                {
                    #region   2领取吨袋预约上料检验。
                    // The ton-bag check control is constructed with "OnlineManualScale", the same
                    // name the bucket-type manual scale classes receive below.
                    bsms = new ucBarcodeScanMS("OnlineManualScale");                 
                    PLCStateGrid.Children.Add(bsms);
                    bsms.Visibility = Visibility.Collapsed;
                    #endregion
                }
                else if (Mtd.FoolProofing && Mtd.MSEntryLock)
                {
                    #region   1一般上料检验。
                    // When both checks are enabled, the static scan flags are cleared before the
                    // two controls are created.
                    ucBarcodeScan.isBarcodeScan = false;
                    bs = new ucBarcodeScan();
                    bs.AfterFeedinTanks += new ucBarcodeScan.FeedinTanks(() => {
                        GetBucketQty();
                    });
                    PLCStateGrid.Children.Add(bs);
                    bs.Visibility = Visibility.Collapsed;
                    //锁定与否
                    for (int bucket = 0; bucket < Buckets1.Children.Count; bucket++)
                    {
                        (Buckets1.Children[bucket] as ucBucket2).ShowBucketLock = true;
                    }
                    for (int bucket = 0; bucket < Buckets2.Children.Count; bucket++)
                    {
                        (Buckets2.Children[bucket] as ucBucket2).ShowBucketLock = true;
                    }
                    #endregion
                    #region   2领取吨袋预约上料检验。
                    ucBarcodeScanMS.isBarcodeScan = false;
                    bsms = new ucBarcodeScanMS("OnlineManualScale");                                      
                    PLCStateGrid.Children.Add(bsms);
                    bsms.Visibility = Visibility.Collapsed;
                    #endregion
                }


                // If neither FoolProofing nor MSEntryLock is set, both bs and bsms remain null and
                // the bucket lock icons stay hidden.
                microScalePCMS = new MicroScalePCMS();
                microScalePCMS.Margin = new Thickness(10);
                // manualRefresh is an instance event and leads to a bucket quantity recount.
                // QueueChange is static on the class.
                microScalePCMS.manualRefresh += new MicroScalePCMS.ManualRefresh(ms_manualRefresh);
                MicroScalePCMS.QueueChange += new MicroScalePCMS.QueueChangeEventArgs(MicroScale_QueueChange);
                // The manual-scale class is picked from MSType, MSBucket and MSScaleType. A
                // combination not listed leaves manualScalePCMS null, and the event wiring right
                // below then throws.
                if (Mtd.MSType) manualScalePCMS = new ManualScalePCMSNew("MMicroScale01");
                else if (!Mtd.MSBucket && Mtd.MSScaleType == 0) manualScalePCMS = new ManualScalePCMS_Little("MMicroScale01");
                else if (!Mtd.MSBucket && Mtd.MSScaleType == 1) manualScalePCMS = new ManualScalePCMS_Big("MMicroScale01");
                else if (Mtd.MSBucket && Mtd.MSScaleType == 0) manualScalePCMS = new ManualScalePCMSBucket_Little("OnlineManualScale");
                else if (Mtd.MSBucket && Mtd.MSScaleType == 1) manualScalePCMS = new ManualScalePCMSBucket_Big("OnlineManualScale"); 
                                
                // These handlers connect the two scales. The micro scale pushes work-order, start,
                // print and reset requests to the manual scale, and the manual scale reports batch
                // completion, batch changes and printed barcodes back.
                microScalePCMS.MSGetWorkOrderDetailEvent += new Action<AutoScale.Model.ManualPC.WorkOrderModel>(manualScalePCMS.GetWorkOrderDetail);
                // A start request from the micro scale begins metering on the manual scale.
                microScalePCMS.MSStartWeighingEvent += new Action(manualScalePCMS.MeteringStart);
                microScalePCMS.WorkOrderBarcodePrintEvent += new MicroScalePCMS.WorkOrderBarcodePrintArgs(manualScalePCMS.BarcodePrintInfo);
                microScalePCMS.MSResetEvent += new MicroScalePCMS.MSResetArgs(manualScalePCMS.msReset);
                // Batch completion on the manual scale is reported back to the micro scale as a
                // WorkOrderModel.
                manualScalePCMS.BatchComppleteEvent += new Action<AutoScale.Model.ManualPC.WorkOrderModel>(microScalePCMS.MSScaleBatchComplete);
                manualScalePCMS.ManualScaleBatchChange += new ManualScalePCMS.IntValueChangeEventArgs(microScalePCMS.ManualScaleBatchChange);
                manualScalePCMS.PrintCompleteBarcodeEvent += new ManualScalePCMS.PrintCompleteBarcodeEventArgs(microScalePCMS.PrintCompleteBarcode);
                // The manual scale's static QueueChange uses the same handler as the micro
                // scale's, so a change from either one redraws the queue area.
                ManualScalePCMS.QueueChange += new ManualScalePCMS.QueueChangeEventArgs(MicroScale_QueueChange);
                // CurrentWorkOrder is reached through the ManualScalePCMS type, not the instance.
                // The info panel therefore binds to the same state object whichever subclass was
                // chosen.
                ManualScaleInfo.DataContext = ManualScalePCMS.CurrentWorkOrder.CurrentState;
                if (Mtd.ShowPartName)
                {
                    // When part names are shown, the material field binds to MaterialName on that
                    // state object. In the other branch no binding is set for it here.
                    ManualScaleInfo.SetBinding(ucManualScaleInfo.MaterialNoProperty, new Binding("MaterialName"));
                    ManualScaleInfo.showPartName = Visibility.Visible;
                    ManualScaleInfo.NotshowPartName = Visibility.Collapsed;
                }
                else
                {
                    ManualScaleInfo.showPartName = Visibility.Collapsed;
                    ManualScaleInfo.NotshowPartName = Visibility.Visible;
                }
                // The micro scale control is added to PLCStateGrid after any barcode controls, so
                // it comes later in the children order.
                PLCStateGrid.Children.Add(microScalePCMS);
                // Initial bucket quantity and low-stock pass. It only queues background work and
                // returns at once.
                GetBucketQty();
                if (Mtd.MESExist)
                {
                    // With MES present, each micro scale batch completion creates a new Class1 and
                    // passes it the work order number and batch.
                    MicroScalePCMS.BatchComplete += new MicroScalePCMS.BatchCompleteEventArgs((string WorkOrderNo, int Batch) => {
                        
                        new AutoScale.Forms.Class1().MicroScale_BatchComplete(WorkOrderNo, Batch);
                    });
                    // With MES present, the schedule is re-read every 15 seconds by a loop that
                    // never ends.
                    Task t3 = new Task(() => { 
                            while (true) {
                                Thread.Sleep(15000);
                                WorkOrderSechdule_Refresh();
                            }
                        });

                    // Like the clock task, this loop is started and never stopped.
                    t3.Start();
                }
                // The scanner is opened only after bs and bsms exist, so any data that arrives can
                // be routed to them.
                BarcodeScan();         

                // A failure here only shows its message and is not logged. The outer catch is not
                // reached.
                try
                {
                    //自定义输入工单
                    if (Mtd.UseModbusInterface)
                    {                     
                        // Modbus can trigger a schedule refresh directly. Whatever argument the
                        // Modbus event supplies arrives as objs, so a true value there can rewrite
                        // the running order's batch.
                        ModbusServer.CustomFunCodeRefreshWOEvent += new ModbusServer.CustomFunCodeRefreshWOArgs(WorkOrderSechdule_Refresh);

                    }
                }catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Load failures are logged under the DataBase log type whatever step failed.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        //扫描枪
        public void BarcodeScan()
        {
            // Every exception is logged and nothing is shown to the user. This includes the
            // NullReferenceException when ScanBarcodeCOM is absent (AppSettings returns null for a
            // missing key) and a FormatException from a non-numeric field.
            try
            {
                // The setting must have exactly five comma-separated fields: port, baud, parity,
                // data bits, stop bits. Parity and stop bits are given as integer enum values. Any
                // other field count leaves the scanner unopened and shows no message.
                string[] ss = ConfigurationManager.AppSettings["ScanBarcodeCOM"].ToString().Split(',');
                if (ss.Count() == 5)
                {
                    // For example "COM3,9600,0,8,1" opens COM3 at 9600 baud with Parity value 0
                    // (None), 8 data bits and StopBits value 1 (One).
                    netBarcode = new NetRs232(ss[0], int.Parse(ss[1]), (Parity)int.Parse(ss[2]), int.Parse(ss[3]), (StopBits)int.Parse(ss[4]));
                    // The handler is attached before Open, so no data that arrives right after
                    // opening is missed.
                    netBarcode.DataReceived += new DeviceService.NetWork.ReceiveEvent.StringDataReceivedHandler(netBarcode_DataReceived);
                    netBarcode.Open();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        /// <summary>
        /// Called by NetRs232 with the decoded scan text. The raw text is written to the
        /// BarcodeScan log before any routing.
        /// </summary>
        private void netBarcode_DataReceived(object sender, string data)
        {
     
            try
            {

                ArrayList pstd = new ArrayList();
                pstd.Add("扫描条码内容：" + data);
                Log.GetIns().WriteReadmeLog(pstd, Log.LogType.BarcodeScan, "ScanBarcode");

                //手动有扫描吨袋的情况、则判断是否是取料：是：则填入数据、有反馈；否：填入数据、不反馈。

                if (Mtd.MSBucket && Mtd.MSEntryLock)
                {
                    // The scanned barcode is resolved to a bucket number string, and the check
                    // below inspects that string.
                    B_MainForm bm = new B_MainForm();
                    string bucketNo = bm.GetBarcodeBucketNo(data);

                    pstd = new ArrayList();
                    pstd.Add("bucketNo：" + bucketNo);
                    Log.GetIns().WriteReadmeLog(pstd, Log.LogType.BarcodeScan, "ScanBarcode");

                    // When MSBucket and MSEntryLock are both set, a bucket number containing "MT."
                    // goes to the ton-bag check and anything else goes to the general check. In
                    // every other mode, every scan goes to the general check.
                    if (bucketNo.Contains("MT."))
                    {

                        pstd = new ArrayList();
                        pstd.Add("bucketNo：" + bucketNo);
                        Log.GetIns().WriteReadmeLog(pstd, Log.LogType.BarcodeScan, "ScanBarcode");
                        // bsms is set here, because this branch needs MSEntryLock, and both load
                        // branches with MSEntryLock create it.
                        bsms.QueryBarcode(data);
                    }
                    else
                    {
                        pstd = new ArrayList();
                        pstd.Add("bucketNo：" + bucketNo);
                        Log.GetIns().WriteReadmeLog(pstd, Log.LogType.BarcodeScan, "ScanBarcode");
                        // A general scan in this mode is dropped without notice when the general
                        // check control was not created.
                        if (bs != null) bs.QueryBarcode(data);
                    }


                }
                else
                {
                    // Outside the MSBucket and MSEntryLock mode, scans only go to the general
                    // check, and only if it exists.
                    if (bs != null) bs.QueryBarcode(data);
                }


            }
            catch (Exception ex)
            {
                // Errors from routing are shown to the user and also logged.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }

        }
        #endregion

        #region BucketOperation
        /// <summary>
        /// 投料桶需要人为选择物料对应的桶号时候，投料桶双击
        /// </summary>
        /// <param name="BucketNo"></param>
        private void ub_BucketDoubleClick(int BucketNo)
        {
            try
            {
                // GetWorkOrderNo returns the order assigned to the bucket. A blank result means no
                // order, and no dialog opens.
                string Wo = RealTimeValueMS.GetWorkOrderNo(BucketNo);
                if (string.IsNullOrWhiteSpace(Wo)) return;
                // The dialog edits the parameters of this order for this bucket, and FinishUpdate
                // passes the edited values back as an object.
                frm_ModifyParameter m = new frm_ModifyParameter(Wo, BucketNo);
                m.FinishUpdate += new frm_ModifyParameter.ParamEventArgs((object obj) =>
                {
                    // The updated parameters are reloaded into RealTimeValueMS first. The scale
                    // push happens afterwards on a background worker.
                    RealTimeValueMS.UpdateWorkOrderParameter(Wo);
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            try
                            {
                                // The bucket's order is read again inside the worker and compared
                                // with the one captured when the dialog opened.
                                string cWorkOrderNo = RealTimeValueMS.GetWorkOrderNo(BucketNo);
                                // The parameters are pushed only if the bucket still holds the
                                // same work order when the background work runs. The order may
                                // have changed while the dialog was open.
                                if (Wo == cWorkOrderNo)
                                {
                                    // This runs before the isUpdate check. The check then looks at
                                    // the isUpdate flag of every queued model, not only this
                                    // order's.
                                    RealTimeValueMS.IsUpdateScaleFormula(cWorkOrderNo, BucketNo);
                                    //标识为正在称量或者是排队状态中进行参数修改的工单
                                    if (MicroScalePCMS.qScaleSchedulingModels.Where(w => w.isUpdate).Count() > 0)
                                    {
                                        ArrayList pstd = new ArrayList();
                                        pstd.Add(string.Format("工单号-{0}，桶号-{1}，参数更新判断true，准备更新参数", Wo, BucketNo));
                                        Log.GetIns().WriteReadmeLog(pstd, Log.LogType.API);
                                        // obj is cast to FormulaEntryParamModel. Any other type
                                        // throws InvalidCastException, which the catch below shows
                                        // and logs.
                                        FormulaEntryParamModel feparam = (FormulaEntryParamModel)obj;
                                        FormulaEntryParamModel tempParam = new FormulaEntryParamModel();
                                        // Channel and target weight are passed unchanged. Only the
                                        // offsets are converted.
                                        tempParam.ChannelNo = feparam.ChannelNo;
                                        tempParam.MaterialWeight = feparam.MaterialWeight;
                                        // Speed and drop thresholds are sent as absolute cutoff
                                        // weights: the target minus the offset, clamped at 0.
                                        // Tolerance is the target plus the offset. For example,
                                        // with target 500, Speed2 offset 50 and tolerance 5,
                                        // Speed2 is 450 and Tolerance is 505. An offset of 600
                                        // gives 0.
                                        tempParam.Speed2 = feparam.MaterialWeight - feparam.Speed2 > 0 ? feparam.MaterialWeight - feparam.Speed2 : 0;
                                        tempParam.Speed3 = feparam.MaterialWeight - feparam.Speed3 > 0 ? feparam.MaterialWeight - feparam.Speed3 : 0;
                                        tempParam.Inching = feparam.MaterialWeight - feparam.Inching > 0 ? feparam.MaterialWeight - feparam.Inching : 0;
                                        tempParam.DropDiff = feparam.MaterialWeight - feparam.DropDiff > 0 ? feparam.MaterialWeight - feparam.DropDiff : 0;
                                        tempParam.Tolerance = feparam.MaterialWeight + feparam.Tolerance;
                                        pstd = new ArrayList();
                                        // The converted values are logged before being sent, so
                                        // the log shows what the scale received.
                                        pstd.Add(string.Format("设定值-{0}，二段速-{1}，三段速-{2}，寸动-{3}，落差-{4}，超差-{5}", tempParam.MaterialWeight, tempParam.Speed2, tempParam.Speed3, tempParam.Inching, tempParam.DropDiff, tempParam.Tolerance));
                                        Log.GetIns().WriteReadmeLog(pstd, Log.LogType.API);
                                        // The converted parameters go to the micro scale under the
                                        // order number that was read again.
                                        microScalePCMS.UpdateScaleFormula(cWorkOrderNo, tempParam);
                                    }
                                    else
                                    {
                                        ArrayList pstd = new ArrayList();
                                        pstd.Add(string.Format("工单号-{0}，桶号-{1}，参数更新判断false", Wo, BucketNo));
                                        // Nothing is sent when no queued model is flagged for
                                        // update. The decision is only logged.
                                        Log.GetIns().WriteReadmeLog(pstd, Log.LogType.API);
                                    }
                                }
                                else
                                {
                                    ArrayList pstd = new ArrayList();
                                    pstd.Add(string.Format("桶号-{0}，原工单号-{1}，当前工单号-{2}，工单号不一致", BucketNo, Wo, cWorkOrderNo));
                                    // The mismatch is logged and no parameters are sent.
                                    Log.GetIns().WriteReadmeLog(pstd, Log.LogType.API);
                                }

                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                            }
                        });
                        // The worker disposes itself once it finishes.
                        backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) => { backgroundWorker.Dispose(); });
                        backgroundWorker.RunWorkerAsync();
                    }
                });
                // ShowDialog blocks until the dialog closes, and FinishUpdate can fire while it is
                // open.
                m.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }
        #endregion

        #region 微量称PC与PLC交互发送刷新信号时间(一键刷、一键重置、上一批
        /// <summary>
        /// Raised by the micro scale for its refresh actions. Only the bucket quantities are
        /// recalculated, and errors are logged without a message.
        /// </summary>
        private void ms_manualRefresh(object obj)
        {
            try
            {
                GetBucketQty();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }

        }
        #endregion

        #region 微量称工单队列改变时工单日程需要刷新
        /// <summary>
        /// 微量称工单队列刷新时样式删除后重增工单日程工单数据
        /// </summary>
        private void MicroScale_QueueChange()
        {
            // The queue redraw is run synchronously on the queue grid's dispatcher, because this
            // handler can be raised by the scale classes from outside the UI thread.
            QueueGrid.Dispatcher.Invoke(new Action(() => {
                try
                {
                    for (int i = 0; i < QueueGrid.Children.Count; i++)
                    {
                        // The queue is shown in reverse: column 0 gets the last queued model,
                        // column 1 the one before it. With 3 queued models and 10 columns, columns
                        // 3 to 9 have j < 0 and are cleared.
                        int j = MicroScalePCMS.qScaleSchedulingModels.Count - 1 - i;
                        if (j < 0)
                        {
                            // Empty columns have all four texts cleared and are rebound, so stale
                            // orders from a longer earlier queue disappear.
                            ucWorkingOrder ucEmpty = QueueGrid.Children[i] as ucWorkingOrder;
                            ucEmpty.R0Text = string.Empty;
                            ucEmpty.R1Text = string.Empty;
                            ucEmpty.R2Text = string.Empty;
                            ucEmpty.R3Text = string.Empty;
                            ucEmpty.bindData();
                            continue;
                        }
                        ucWorkingOrder ucWD = QueueGrid.Children[i] as ucWorkingOrder;
                        // R0 shows the order number and R1 its current batch.
                        ucWD.R0Text = MicroScalePCMS.qScaleSchedulingModels.ElementAt(j).WorkOrderNo;
                        ucWD.R1Text = MicroScalePCMS.qScaleSchedulingModels.ElementAt(j).CurrentBatch.ToString();
                        if (MicroScalePCMS.qScaleSchedulingModels.ElementAt(j).listAlarmInformationModels != null)
                        {
                            // Alarm types 2 and 3 turn the batch text red. Any other type, or no
                            // alarm list at all, gives the normal green.
                            if (MicroScalePCMS.qScaleSchedulingModels.ElementAt(j).listAlarmInformationModels.Where(a => (a.AlarmType == 2 || a.AlarmType == 3)).Count() > 0)
                            {
                                ucWD.R1Foreground = Colors.Red;
                            }
                            else
                            {
                                ucWD.R1Foreground = Color.FromRgb(18, 250, 177);
                            }
                        }
                        else
                        {
                            ucWD.R1Foreground = Color.FromRgb(18, 250, 177);
                        }
                        // Orders not currently weighing show 0 for both set and weighed totals.
                        if (MicroScalePCMS.qScaleSchedulingModels.ElementAt(j).isWeighing)
                        {
                            // Only formula lines with ChannelNo_Sort up to 2*i+2 are summed.
                            // Column 0 covers channels 1-2 and column 1 covers channels 1-4, so
                            // each column shows a running total. SetValue is multiplied by 1000
                            // before summing, while WeighingValue is summed as it is.
                            ucWD.R2Text = MicroScalePCMS.qScaleSchedulingModels.ElementAt(j).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= (2 * i + 2)).Sum(st => double.Parse((st.SetValue * 1000).ToString())).ToString();
                            // WeighingValue is summed as stored. For example, weighed values 480.5
                            // and 251 on channels 1 and 2 give column 0 a total of 731.5.
                            ucWD.R3Text = MicroScalePCMS.qScaleSchedulingModels.ElementAt(j).listFormulaModels == null ? "0" : MicroScalePCMS.qScaleSchedulingModels.ElementAt(j).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= (2 * i + 2)).Sum(wt => wt.WeighingValue).ToString();
                        }
                        else
                        {
                            // Both totals are shown as the literal "0" when the order is not
                            // weighing.
                            ucWD.R2Text = "0";
                            ucWD.R3Text = "0";
                        }
                        // bindData pushes the R texts and colour into the tile. Without it the
                        // property changes are not shown.
                        ucWD.bindData();
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                }
            }));

            // The error batch list is redrawn in a second synchronous dispatcher call, after the
            // queue redraw has finished.
            WorkOrderScaleGrid.Dispatcher.Invoke(new Action(() => {
                try
                {
                    for (int i = 0; i < WorkOrderScaleGrid.Children.Count; i++)
                    {
                        // Every child of WorkOrderScaleGrid is cast directly, so each has to be a
                        // ucWorkOrderBatch.
                        ucWorkOrderBatch uwb = (ucWorkOrderBatch)WorkOrderScaleGrid.Children[i];
                        uwb.WorkOrderNo = "";
                        uwb.Batch = "";
                        // Each batch row is cleared first and then filled only when an error
                        // notify exists at that index. Rows beyond the list's count stay blank.
                        if (RealTimeValueMS.listWeighingErrorNotifys.Count > i)
                        {
                            uwb.WorkOrderNo = RealTimeValueMS.listWeighingErrorNotifys[i].ErrorBarcode;
                            uwb.Batch = RealTimeValueMS.listWeighingErrorNotifys[i].Batch.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                }
            }));
            try
            {
                // After the two redraws, bucket quantities are queued for a background recount and
                // the shared work-order list is refreshed through a static call on B_MainForm.
                GetBucketQty();
                B_MainForm.RefreshWorkOrderList();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }
        #endregion

        #region 初始化ComboBox、创建物料投料桶文本框、显示所有物料投料桶对应表"
        private void BindBucketsInfo()
        {
            try
            {
                // Without a database connection an error dialog is shown and the tiles keep
                // whatever they showed before.
                if (!Mtd.DatabaseConnectionOK)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }
                B_MainForm bm = new B_MainForm();
                // The table is read for BucketNo, PartName, PartNo and IOValue. These column names
                // have to exist or the indexers below throw.
                DataTable dt = bm.GetBucketsInfo();
                // A single DataView is reused for every tile, and its RowFilter is replaced before
                // each lookup.
                DataView dv = new DataView(dt);
                // Invoke from the UI thread, where Window_Loaded and the menu handlers call this,
                // runs the delegate directly and synchronously.
                GBucketsArea.Dispatcher.Invoke(new Action(() => {
                    for (int i = 0; i < Buckets1.Children.Count; i++)
                    {
                        ucBucket2 ub = Buckets1.Children[i] as ucBucket2;
                        // The filter uses the bare tile number, so bucket 3 matches BucketNo '3'.
                        // GetBucketQty instead looks up the padded form 'NO.03'.
                        dv.RowFilter = "BucketNo='" + ub.Bucket_No + "'";
                        if (dv.Count > 0)
                        {
                            // With part names on, a DBNull PartName becomes an empty string.
                            // Otherwise PartNo is converted with ToString, which also gives an
                            // empty string for DBNull.
                            ub.Bucket_PN = Mtd.ShowPartName ? (dv[0]["PartName"] != DBNull.Value ? dv[0]["PartName"].ToString() : "") : dv[0]["PartNo"].ToString();
                            // IOValue is passed to the tile as its image value as text.
                            ub.Bucket_Img = dv[0]["IOValue"].ToString();
                            // Tiles with no matching row are not rebound and keep their earlier
                            // text and image.
                            ub.BindData();
                        }
                    }
                    for (int i = 0; i < Buckets2.Children.Count; i++)
                    {
                        ucBucket2 ub = Buckets2.Children[i] as ucBucket2;
                        dv.RowFilter = "BucketNo='" + ub.Bucket_No + "'";
                        if (dv.Count > 0)
                        {
                            ub.Bucket_PN = Mtd.ShowPartName ? (dv[0]["PartName"] != DBNull.Value ? dv[0]["PartName"].ToString() : "") : dv[0]["PartNo"].ToString();
                            ub.Bucket_Img = dv[0]["IOValue"].ToString();
                            ub.BindData();
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // Errors here are shown and logged under the InitPara type.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.InitPara);
            }
        }

        //PC与PLC交互的工单对象
        private void WorkOrderSechdule_Refresh(object objs=null)
        {
            // Callers include the UI thread, the startup task, the MES timer loop, the Modbus
            // event and the switch and end buttons, so the grid work is done inside a dispatcher
            // call.
            try
            {
                if (!Mtd.DatabaseConnectionOK)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }
                B_MainForm bm = new B_MainForm();
                // Rows fill the schedule from the top in the order the query returns them. Only
                // the first four or six are shown, as capped below.
                DataTable dt = bm.GetWorkOrderList();
                int MaxRowCount;
                if (Mtd.MSType)
                {
                    MaxRowCount = dt.Rows.Count > 6 ? 6 : dt.Rows.Count;
                }
                else
                {
                    MaxRowCount = dt.Rows.Count > 4 ? 4 : dt.Rows.Count;
                }              
                GWoSchedule.Dispatcher.Invoke(new Action(() => {
                    // Every schedule row is blanked and rebound first, so rows from a longer
                    // earlier list do not remain.
                    for (int i = 0; i < GWoSchedule.Children.Count; i++)
                    {
                        ucWoSchedule uws = GWoSchedule.Children[i] as ucWoSchedule;
                        uws.C0Text = string.Empty;
                        uws.C1Text = string.Empty;
                        uws.C2Text = string.Empty;
                        uws.C3Text = string.Empty;
                        uws.BindData();
                    }
                    int wo0;
                    // Children are indexed directly by i, which assumes the first MaxRowCount
                    // children of GWoSchedule are ucWoSchedule rows in display order.
                    for (int i = 0; i < MaxRowCount; i++)
                    {
                        ucWoSchedule uws = GWoSchedule.Children[i] as ucWoSchedule;
                        // C0 is the 1-based position in the list, so the first row shows "1".
                        uws.C0Text = (i + 1).ToString();
                        uws.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                        uws.C2Text = dt.Rows[i]["BatchNum"].ToString();
                        if (Mtd.ShowFormulaName)
                        {
                            // With formula names on, a DBNull FormulaName shows as empty.
                            // Otherwise FormulaCode is shown.
                            uws.C3Text = dt.Rows[i]["FormulaName"] != DBNull.Value ? dt.Rows[i]["FormulaName"].ToString() : string.Empty;
                        }
                        else
                        {
                            uws.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                        }
                        // Both columns are padded to the longer of the work-order text and the
                        // formula text. For example, "WO12" against "F-1234567" pads both to 9
                        // characters.
                        wo0 = uws.C1Text.Length > uws.C3Text.Length ? uws.C1Text.Length : uws.C3Text.Length;
                        uws.C1Text = uws.C1Text.PadRight(wo0, ' ');
                        uws.C3Text = uws.C3Text.PadRight(wo0, ' ');
                        // OrderState "1", "2" and "3" map to waiting, running and finished
                        // colours. Any other value leaves TbColor as it was after the previous
                        // refresh.
                        switch (dt.Rows[i]["OrderState"].ToString())
                        {
                            case "3":
                                uws.TbColor = WoScheduleColor.Finished;
                                break;
                            case "2":
                                uws.TbColor = WoScheduleColor.Running;
                                break;
                            case "1":
                                uws.TbColor = WoScheduleColor.Waiting;
                                break;
                        }
                        uws.BindData();

                        //微量称PC刷新完工单日程栏时候、确认需不需要重更工单的批次量完成值
                        try
                        {
                                // The batch is rewritten only for the work order currently
                                // running, and only when the caller passed true. Calls with no
                                // argument, or with null, never change the batch.
                                if ((dt.Rows[i]["WorkOrderNo"].ToString() == RealTimeValueMS.CurrentWorkOrderNo) && (objs != null && Convert.ToBoolean(objs) == true))
                                {
                                    // BatchNum is converted with Convert.ToInt32. A non-numeric
                                    // value throws, the inner catch logs it, and the loop goes on
                                    // to the next row.
                                    RealTimeValueMS.UpdateWorkOrderBatch(dt.Rows[i]["WorkOrderNo"].ToString(), Convert.ToInt32(dt.Rows[i]["BatchNum"].ToString()), true);
                                }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // Failures outside the row loop are logged under InitPara, and no dialog is shown.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.InitPara);
            }
        }
        #endregion

        #region 菜单点击事件
        /// <summary>
        /// Runs after a menu form closes, chosen by menu code. It is also reached through
        /// OnMenuAfterMenuClick. Codes not listed do nothing.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    // The bucket-and-material menu reloads bucket names and images, then
                    // recalculates quantities and colours.
                    GBucketsArea.Dispatcher.Invoke(new Action(() => {
                        BindBucketsInfo();
                        GetBucketQty();
                    }));
                    break;
                case "FactoryParaConf":
                    // The factory parameter menu reloads bucket names and images only. Quantities
                    // are not recalculated.
                    GBucketsArea.Dispatcher.Invoke(new Action(() => {
                        BindBucketsInfo();
                    }));
                    break;
                case "BucketStock":
                    GetBucketQty();
                    break;
                case "UserLogin":
                    // After a login, the function buttons reapply their status for the new user.
                    FunBtn.SetButtonStatus();
                    break;
                case "SystemConfig":
                    // The system configuration menu reloads the manual weighing parameters into
                    // the shared RealTimeValueMS object.
                    RealTimeValueMS.manualWeightingParameter.GetMSWeightParams();
                    break;
            }
        }

        #endregion

        #region 语言转换事件
        private void Menu1_ChangeLang(string MenuCode)
        {
            // The four header controls rebind their resource text after a language change.
            BucketHead1.BindResource();
            BucketHead2.BindResource();
            RealTimeWeighingHead.BindResource();
            WorkingOrderHead.BindResource();
        }
        #endregion

        #region 计算桶初始量
        /// <summary>
        /// 计算桶初始量
        /// </summary>
        private void GetBucketQty()
        {

            // Each call creates its own worker, so calls that arrive close together can run their
            // queries at the same time.
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler((send, args) =>
            {
                try
                {
                    // A null DataSet or one with no tables causes no change to the colours or the
                    // quantity texts.
                    DataSet ds = bmb.GetBucketsQty();
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            // A threshold of 0 or less skips the colouring and the alarm handling,
                            // but the quantity texts below are still updated.
                            if (Mtd.BucketLowGaugeValue > 0)
                            {
                                // The view is built on the worker thread, and all filtering and
                                // tile changes happen inside the UI invoke.
                                DataView dv = new DataView(ds.Tables[0]);
                                GBucketsArea.Dispatcher.Invoke(new Action(() => {
                                    bool bucketLowStock = false;
                                    // When FunctionType is 0, only half of MachineType counts as
                                    // buckets. When LastScaleNoCheck is set, one more bucket is
                                    // left unchecked. For example, MachineType 20 with
                                    // FunctionType 0 gives AllBucketQty 10, and BucketQty becomes
                                    // 8 or 9.
                                    int AllBucketQty = Mtd.MachineType / (Mtd.FunctionType == 0 ? 2 : 1);
                                    int BucketQty = Mtd.LastScaleNoCheck ? AllBucketQty - 2 : AllBucketQty - 1;
                                    for (int i = 0; i < Buckets1.Children.Count; i++)
                                    {
                                        ucBucket2 ub = Buckets1.Children[i] as ucBucket2;
                                        // Bucket numbers are padded to two digits to match stored
                                        // keys. Bucket 3 is looked up as "NO.03".
                                        dv.RowFilter = "BucketNo='NO." + ub.Bucket_No.PadLeft(2, '0') + "'";
                                        // i is compared against BucketQty with <=, so with
                                        // BucketQty 9 indexes 0 to 9 are checked in each row.
                                        // Columns past that index are always shown in the default
                                        // colour.
                                        if (i <= BucketQty)
                                        {
                                            if (dv.Count > 0)
                                            {
                                                // A quantity at or below the threshold turns the
                                                // tile red. With threshold 100, a Qty of 100 is red
                                                // and 100.5 is default.
                                                if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                                {
                                                    ub.BucketStatusColor = BucketsColor.Red;
                                                    bucketLowStock = true;
                                                }
                                                else
                                                    ub.BucketStatusColor = BucketsColor.Default;
                                            }
                                            else
                                            {
                                                // A checked bucket with no stock row at all is
                                                // treated as low stock.
                                                ub.BucketStatusColor = BucketsColor.Red;
                                                bucketLowStock = true;
                                            }
                                        }
                                        else
                                            ub.BucketStatusColor = BucketsColor.Default;
                                    }
                                    // The bottom row uses its own column index i against the same
                                    // BucketQty, so both rows are checked up to the same column
                                    // index.
                                    for (int i = 0; i < Buckets2.Children.Count; i++)
                                    {
                                        ucBucket2 ub = Buckets2.Children[i] as ucBucket2;
                                        dv.RowFilter = "BucketNo='NO." + ub.Bucket_No.PadLeft(2, '0') + "'";
                                        if (i <= BucketQty)
                                        {
                                            if (dv.Count > 0)
                                            {
                                                if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                                {
                                                    ub.BucketStatusColor = BucketsColor.Red;
                                                    bucketLowStock = true;
                                                }
                                                else
                                                    ub.BucketStatusColor = BucketsColor.Default;
                                            }
                                            else
                                            {
                                                ub.BucketStatusColor = BucketsColor.Red;
                                                bucketLowStock = true;
                                            }
                                        }
                                        else
                                            ub.BucketStatusColor = BucketsColor.Default;
                                    }
                                    //桶低库存报警处理
                                    if (bucketLowStock)
                                    {
                                        //只有微量称PC没有报警才发送给PLC
                                        if (RealTimeValueMS.MachineAlarm.PCAlarm == false)
                                        {
                                            // The alarm is switched on only when stock is low and
                                            // the PC alarm is not already active. The call is made
                                            // on another worker, so the UI invoke does not wait
                                            // for the scale.
                                            if (microScalePCMS != null)
                                            {
                                                BackgroundWorker backgroundWorker1 = new BackgroundWorker();
                                                backgroundWorker1.DoWork += new DoWorkEventHandler((send1, args1) =>
                                                {
                                                    microScalePCMS.PCAlarmON();
                                                });
                                                backgroundWorker1.RunWorkerAsync();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The alarm is switched off only when no bucket is low and
                                        // the PC alarm is currently active.
                                        if (RealTimeValueMS.MachineAlarm.PCAlarm == true)
                                        {

                                            if (microScalePCMS != null)
                                            {
                                                BackgroundWorker backgroundWorker2 = new BackgroundWorker();
                                                backgroundWorker2.DoWork += new DoWorkEventHandler((send1, args1) =>
                                                {
                                                    microScalePCMS.PCAlarmOFF();
                                                });
                                                backgroundWorker2.RunWorkerAsync();
                                            }
                                        }
                                    }

                                }));
                            }
                            // Only keys NO.01 to NO.20 are mapped to properties. Rows for any
                            // other bucket number are ignored.
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                // This loop runs on the worker thread after the colouring invoke
                                // has returned. It writes the string properties that the tiles'
                                // NO_BucketQty bindings read.
                                switch (dr["BucketNo"].ToString())
                                {
                                    case "NO.01":
                                        // {0:N0} rounds the quantity to a whole number and adds
                                        // group separators, so 1234.6 is shown as "1,235".
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_1 =  string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.02":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_2 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.03":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_3 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.04":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_4 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.05":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_5 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.06":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_6 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.07":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_7 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.08":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_8 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.09":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_9 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.10":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_10 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.11":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_11 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.12":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_12 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.13":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_13 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.14":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_14 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.15":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_15 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.16":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_16 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.17":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_17 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.18":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_18 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.19":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_19 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                    case "NO.20":
                                        RealTimeValueMS.RealTimeWeighing.NO_BucketQty_20 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                }
                            }



                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the query, in parsing Qty or in the UI pass is logged only.
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                }
            });
            // The method returns before the query runs. Callers cannot rely on updated colours or
            // quantities when it returns.
            backgroundWorker.RunWorkerAsync();
        }

        #endregion

        private void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {
                // obj has to be a ucFuncButton2.FunctionType. Values not listed in the switch do
                // nothing.
                switch ((ucFuncButton2.FunctionType)obj)
                {
                    case ucFuncButton2.FunctionType.AM:
                        if (microScalePCMS != null)
                        {
                            // The auto/manual toggle is passed to the micro scale, if it exists.
                            microScalePCMS.AutoManualMode();
                        }

                        break;
                    case ucFuncButton2.FunctionType.RESET:
                        // Reset needs confirmation. Answering No returns before any reset is sent.
                        if (MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            if (microScalePCMS != null)
                            {
                                microScalePCMS.PCRest();
                            }

                        //自动称量密闭盖判断
                        if (manualScalePCMS.DischargeCoverIsOpen)
                        {
                            // If the manual scale reports its discharge cover open, the handler
                            // returns here and no close command is written.
                            return;
                        }
                        else
                        {
                            // 自动称量密闭盖重置
                            manualScalePCMS.WriteDischargeCoverClose();
                        }
                        }
                        else return;
                        break;
                    case ucFuncButton2.FunctionType.SWITCH:
                        // A fresh B_MainForm provides both the jump permission check and the jump
                        // state update.
                        B_MainForm bm = new B_MainForm();
                        // The skip command is refused when jumping the queue is not allowed or
                        // when no work order is running.
                        if (!bm.CanJumpOrderQueue())
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();
                            return;
                        }
                        // The current order and batch are captured before the dialogs below, and
                        // these captured values are what gets written.
                        string WorkOrderNo = RealTimeValueMS.CurrentWorkOrderNo;
                        int batch = RealTimeValueMS.CurrentBatch;
                        if (string.IsNullOrEmpty(WorkOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        if (MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
                        //取消并跳过队列中此工单（下批不投料）
                        RealTimeValueMS.UpdateWorkOrderBatch(WorkOrderNo, batch, false);
                        // The order's batch is first updated with false, and then its jump state
                        // is recorded in the database.
                        bm.UpdateJumpState(WorkOrderNo);
                        // The refresh passes no argument, so it cannot rewrite the batch again.
                        WorkOrderSechdule_Refresh();
                        //产生一条操作记录报表的记录
                        try
                        {
                            // One header entry describes the operation, and two field entries
                            // record the order number and batch. A failure here is logged without
                            // undoing the jump.
                            List<OperationLog> ols = new List<OperationLog>();
                            OperationLog ol = new OperationLog();
                            ol.Operator = UserAuthority.Common.Mtd.UserNickName;
                            ol.OperatingForm = "W1192";
                            ol.OperatingType = "W1077";
                            ol.OperatingTime = DateTime.Now;
                            ols.Add(new OperationLog() { Field = "W0084", NewValue = WorkOrderNo });
                            ols.Add(new OperationLog() { Field = "W0101", NewValue = batch.ToString() });
                            new B_OperationLog().AddOperationLogs(ols, ol);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                        }
                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
                        break;
                    case ucFuncButton2.FunctionType.END:
                        // WorkOrderNo and batch were declared in the SWITCH section. C# gives them
                        // scope over the whole switch block, but they have to be assigned again
                        // here.
                        WorkOrderNo = RealTimeValueMS.CurrentWorkOrderNo;
                        batch = RealTimeValueMS.CurrentBatch;
                        if (string.IsNullOrEmpty(WorkOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        if (MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
                        AutoScale.Model.WorkOrderModel wom = new AutoScale.Model.WorkOrderModel();
                        wom.WorkOrderNo = WorkOrderNo;
                        // The target batch count is set to the batch now running. For example,
                        // running batch 3 of 10 stores 3 as the target.
                        wom.TargetBatchNum = batch;
                        B_WorkOrder bw = new B_WorkOrder();
                        bw.UpdateWorkOrder(wom);
                        // Unlike the skip path, the batch update here passes true.
                        RealTimeValueMS.UpdateWorkOrderBatch(WorkOrderNo, batch, true);
                        WorkOrderSechdule_Refresh();
                        try
                        {
                            List<OperationLog> ols = new List<OperationLog>();
                            OperationLog ol = new OperationLog();
                            ol = new OperationLog();
                            ol.Operator = UserAuthority.Common.Mtd.UserNickName;
                            ol.OperatingForm = "W1192";
                            ol.OperatingType = "W1078";
                            ol.OperatingTime = DateTime.Now;
                            ols.Add(new OperationLog() { Field = "W0084", NewValue = WorkOrderNo });
                            // This field entry records both an old and a new batch value, unlike
                            // the skip log.
                            ols.Add(new OperationLog() { Field = "W0101", OldValve=RealTimeValue.CurrentBatch.ToString(), NewValue = batch.ToString() });
                            new B_OperationLog().AddOperationLogs(ols, ol);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                        }
                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When microScalePCMS is null the close goes ahead with no prompt.
            if (microScalePCMS != null)
            {
                // Closing is refused while the micro scale is not idle. A confirmed close ends the
                // process with Environment.Exit right after the scale control unloads.
                if (microScalePCMS.MState != StateMachine.IDLE)
                {
                    MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                    e.Cancel = true;
                }
                else
                {
                MessageBoxResult mbRlt = MessageBox.Show(Application.Current.FindResource("A0051").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (mbRlt != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                }
                else
                {
                    // The scale control is unloaded before Environment.Exit, because Exit ends the
                    // process at once.
                    microScalePCMS.UserControlUnloaded();
                    Environment.Exit(0);
                }
                }
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading the window shuts down the WPF application.
            Application.Current.Shutdown();
        }

       
        /// <summary>
        /// Dispatches on the routed command's Text. Only "F8" is handled and any other command is
        /// ignored.
        /// </summary>
        private void SomeCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            switch (((RoutedUICommand)e.Command).Text)
            {
                case "F8":
                    // F8 manual barcode entry works only when the general scan control was
                    // created.
                    if (bs != null)
                    {
                        ManualBarcode mb = new ManualBarcode();
                        // The manual entry dialog passes the typed barcode straight to the general
                        // check, the same path a serial scan takes.
                        mb.manualBarcodeComplete += new ManualBarcode.ManualBarcodeComplete(bs.QueryBarcode);
                        mb.ShowDialog();
                    }
                    break;
            }

        }

        /// <summary>
        /// 窗口完全加载
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                // Both delegates are registered before Menu1.MenuLoad and bu.Login, so deleg1 is
                // in place when the authority API raises them.
                bu.SetFormAuthCheckDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                bu.SetFormAuthInitDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                Menu1.MenuLoad();
                bu.Login();

                MenuItem mi = bu.GetMenu("M007");
                if (mi != null)
                {
                    // Menu M007 is shown only when FoolProofing is on.
                    mi.Visibility = Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                }

                MenuItem mi1 = bu.GetMenu("M041");
                if (mi1 != null)
                {
                    // M041 is hidden only when FoolProofing is on and MSBucket and MSEntryLock are
                    // not both set.
                    if (Mtd.MSBucket && Mtd.MSEntryLock)
                    {
                        mi1.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        mi1.Visibility = Visibility.Collapsed;
                        if (Mtd.FoolProofing == false)
                            mi1.Visibility = Visibility.Visible;
                    }
                }

                MenuItem mi2 = bu.GetMenu("M073");
                if (mi2 != null)
                {
                    // Menu M073 is shown only when PrintBarcode is on.
                    mi2.Visibility = Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Each call reads the M037 authority list once and then makes three separate passes over
        /// it. The p argument is not read.
        /// </summary>
        private void deleg1(string[] p)
        {
            try
            {
                // The Reset, Switch and Finish buttons are each enabled only if menu M037 grants
                // the matching authority number, compared after trimming.
                List<AuthModel> am = bu.GetAuthByMenuNo("M037");
                bool found = false;
                foreach (AuthModel a in am)
                {
                    if (a.AuthNo.Trim() == "Reset")
                    {
                        found = true;
                        break;
                    }
                }
                // A missing authority disables the matching image button. It is not hidden.
                this.FunBtn.ImgReset.IsEnabled = found;

                found = false;
                foreach (AuthModel a in am)
                {
                    if (a.AuthNo.Trim() == "Switch")
                    {
                        found = true;
                        break;
                    }
                }
                this.FunBtn.ImgChaDan.IsEnabled = found;

                found = false;
                foreach (AuthModel a in am)
                {
                    if (a.AuthNo.Trim() == "Finish")
                    {
                        found = true;
                        break;
                    }
                }
                this.FunBtn.ImgEnd.IsEnabled = found;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards menu clicks and their authority list to the BaseWindow handler.
        /// </summary>
        private void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth)
        {
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }


        /// <summary>
        /// Language changes from the base window are passed to the menu control.
        /// </summary>
        protected override void OnChangeLanguage(string LanguageCode)
        {
            Menu1._changeLanguage(LanguageCode);
        }

        /// <summary>
        /// The base window's after-click notification goes to the same switch the menu uses.
        /// </summary>
        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            Menu1_AfterMenuClick(MenuCode);
        }
       
        private void AlarmListBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The alarm list is refreshed every 500 ms while the dialog is open. Closing the
                // dialog clears Isopen, and that ends the loop.
                Isopen = true;
                // The top-left corner of Grid1, translated into Grid's coordinates, becomes the
                // dialog's Left and Top.
                Point point1 = Grid1.TranslatePoint(new Point(0.0d, 0.0d), Grid);
                MachineAlarmList mal = new MachineAlarmList();
                // The Closing handler clears Isopen, which is what ends the refresh task.
                mal.Closing += new System.ComponentModel.CancelEventHandler(mal_Closing);

                mal.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                mal.Left = point1.X;
                mal.Top = point1.Y;
                // The popup sits over the real-time weighing area and covers the queue area too,
                // with 10 extra pixels of height.
                mal.Height = Convert.ToInt32(Grid1.ActualHeight) + Convert.ToInt32(Grid2.ActualHeight)+10;
                mal.Width = Convert.ToInt32(Grid1.ActualWidth);
 
                // The task passes the current ImportantAlarm list to the dialog every 500 ms. An
                // exception is logged and the loop continues while Isopen stays true.
                Task t = new Task(() => 
                {
                    while(Isopen)
                    {
                        try
                        {
                            mal.BindAlarmList(RealTimeValueMS.MachineAlarm.ImportantAlarm);
                            Thread.Sleep(500);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                        }
                    }
                });
                t.Start();
                // ShowDialog blocks this handler until the alarm dialog closes.
                mal.ShowDialog();               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        void mal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the flag lets the refresh loop exit on its next check.
            Isopen = false;            
        }
        #endregion
    }
}
