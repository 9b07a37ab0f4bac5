/*
 * Builds and runs a batching screen with two scale rows. On load it starts a clock and fills a
 * six-row work-order schedule from the database. It then creates a CustomTemplate control chosen
 * by SysteSetting.FunctionType and lays out tank and batch-queue grids whose binding paths point
 * into that control's notify objects. The ct field is the shared hub: the grids bind to it through
 * DataContexts set in Window_Loaded, and the menu, function-button, tank-click and close handlers
 * all forward their commands to it. LoadBucket and LoadWorkOrderBatch must run after those
 * DataContexts are set, and both use the same cha padding so the two scale rows end in the same
 * column. Static B_MainForm events and a background task reach WorkOrderSechdule_Refresh, which
 * hands its collection edits to the dispatcher.
 */
using AutoScale.BLL;
using Common;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.CustomModel;
using AutoScale.Forms;
using AutoScale.UserControls;
using CustomControl;
using CustomScale;
using CustomScale.Business.Common.SystemManage.SystemClass;
using CustomScale.Business.Common.SystemManage.SystemEnum;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UserAuthority.BLL;
using UserAuthority.DAL;
using UserAuthority.FormsStyle2;
using UserAuthority.Model;

namespace AutoScale
{
    /// <summary>
    /// AutoDoubleMachine.xaml 的交互逻辑
    /// </summary>
    public partial class AutoDoubleMachine : Window
    {
        /// <summary>
        /// The machine control chosen in Window_Loaded. It stays null when FunctionType is neither
        /// 0 nor 1, or when loading throws before it is assigned, so several handlers test it
        /// before use. Its notify objects supply every DataContext that the tank and queue grids
        /// bind to.
        /// </summary>
        CustomTemplate ct = null;

        /// <summary>
        /// Built once in Window_Loaded from the global SysteSetting values. The same instance goes
        /// to the machine control and to both layout methods, and Window_Closing reads its
        /// CommType.
        /// </summary>
        SystemSetting systemSetting = null;

        // 界面展示WorkOrder单号
        ObservableCollection<WorkOrderModel> ocWorkOrderModel = new ObservableCollection<WorkOrderModel>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public AutoDoubleMachine()
        {
            // Only the XAML-defined elements exist after this call. The settings-driven layout,
            // the bindings and the machine control are all created in Window_Loaded.
            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // One try block covers the whole load. An exception at any step skips every later
            // step, so the tank and queue grids can be left partly built or missing.
            try
            {
                // Alarm text is drawn in red. Its content comes from ct.Alarm, which becomes the
                // DataContext further down.
                ErrorMsg.FontColor = UserControls.uc.CellFontColor.Red;
                // Shows the machine number with a leading '#', so MachineID 2 is shown as "#2".
                LineNo.Text = "#" + Mtd.MachineID;
                // 窗体加载显示
                Task taskShowTime = new Task(() =>
                {
                    // This loop never exits, so the task never completes. It refreshes the two
                    // clock fields once per second for as long as the process runs.
                    while (true)
                    {
                        // Dispatcher.Invoke blocks this background thread until the UI thread has
                        // written both text blocks, so clock updates cannot pile up in the
                        // dispatcher queue.
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            //设置窗口显示时间
                            DateTime dtimeNow = DateTime.Now;
                            // Date and time go to separate text blocks. The format strings give a
                            // four-digit year with two-digit month and day, and a 24-hour clock
                            // with seconds.
                            EquipDate.Text = dtimeNow.ToString("yyyy/MM/dd");
                            EquipTime.Text = dtimeNow.ToString("HH:mm:ss");
                        }));

                        // The sleep is outside the Invoke, so the UI thread is never held while
                        // the loop waits.
                        Thread.Sleep(1000);
                    }
                });
                // Start schedules the task on the thread pool, and Window_Loaded goes on at once
                // without waiting for it.
                taskShowTime.Start();

                // The schedule always shows six rows. Blank models fill the list before the first
                // database load and after a short result.
                while (ocWorkOrderModel.Count < 6)
                {
                    ocWorkOrderModel.Add(new WorkOrderModel());
                }
                // ItemsSource holds this same collection instance. The Clear and Add calls in
                // WorkOrderSechdule_Refresh therefore show up in the UI without any rebinding.
                dddd.ItemsSource = ocWorkOrderModel;

                // These are static events, so the handlers stay attached for the life of the
                // process.
                B_MainForm.RefreshWorkOrder += new B_MainForm.ParamEventArgs(() =>
                {
                    // Reloads the whole schedule from the database. The event may be raised on any
                    // thread, because the refresh marshals its own collection edits and dialogs.
                    WorkOrderSechdule_Refresh();
                });

                B_MainForm.UpdateWorkOrderBatch += new B_MainForm.UpdateWorkOrderBatchEventArgs((string WorkOderNo, int Batch) =>
                {
                    // Passes the order number and batch straight on to ct. While ct is still null
                    // the call does nothing.
                    WorkOrderSechdule_Refresh(WorkOderNo, Batch);
                });

                // The first work-order load runs off the UI thread. WorkOrderSechdule_Refresh
                // queues its changes to the collection back onto the dispatcher.
                Task taskShowWorkOrder = new Task(() =>
                {
                    // The connection flag is checked before any query. When it is false, an error
                    // dialog is shown instead, and the schedule keeps the six blank rows added
                    // above.
                    if (Mtd.DatabaseConnectionOK == false)
                    {
                        // The dialog must be created on the UI thread, so it goes through the
                        // application dispatcher. Invoke keeps this task blocked until the user
                        // closes the dialog.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                    }
                    else
                    {
                        WorkOrderSechdule_Refresh();
                    }
                });
                // The task is not awaited, so the machine control and the grids below are built
                // while the first query may still be running.
                taskShowWorkOrder.Start();

                // FunctionType 1 means one tank per scale and any other value means two. The tank
                // and queue layout below branches only on EachScaleBucketNum == 2.
                systemSetting = new SystemSetting()
                {
                    ScaleNum = SysteSetting.ScaleNum,
                    EachScaleBucketNum = SysteSetting.FunctionType == 1 ? 1 : 2,
                    BU_Code = SysteSetting.BU_Code,
                    BucketLowGaugeValue = SysteSetting.BucketLowGaugeValue,
                    ContinuousProduction = SysteSetting.ContinuousProduction,
                    CreateBarcode = SysteSetting.CreateBarcode,
                    FoolProofing = SysteSetting.FoolProofing,
                    MachineID = SysteSetting.MachineID,
                    MESExist = SysteSetting.MESExist,
                    PrintBarcode = SysteSetting.PrintBarcode,
                    IsPrint = SysteSetting.IsPrint,
                    ScanBarcodeCOM = SysteSetting.ScanBarcodeCOM,
                    Scale2Num = SysteSetting.Scale2Num,
                    CommType = 0
                };


                // FirstOrDefault yields null when no printer entry has this StationName. Whatever
                // it returns is passed unchanged as the control's first constructor argument.
                Business.Common.SystemClass.PrintBarcode barcodePrint = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == "MMicroScale01").FirstOrDefault();
                // A second entry, matched by a different StationName, becomes the control's second
                // constructor argument. It is also null when no entry matches.
                Business.Common.SystemClass.PrintBarcode barcodeErrorPrint = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == "MMicroScale01Error").FirstOrDefault();

                // ct is created only for FunctionType 0 or 1. Any other value leaves ct null, the
                // next line throws, and the catch logs the error, so the rest of the screen is
                // never built.
                if (SysteSetting.FunctionType == 1)
                {
                    // FunctionType 1 goes with EachScaleBucketNum 1 in systemSetting, so this
                    // control and the one-tank layout built by LoadBucket agree.
                    ct = new DoubleAScaleForABarrels(barcodePrint, barcodeErrorPrint, systemSetting);
                }
                else if (SysteSetting.FunctionType == 0)
                {
                    // FunctionType 0 gives EachScaleBucketNum 2 above, so this control is paired
                    // with the two-row tank layout.
                    ct = new DoubleAScaleForTwoBarrels(barcodePrint, barcodeErrorPrint, systemSetting);
                }
                ct.Margin = new Thickness(0, 10, 10, 10);
                ct.MaterialStockChange += Machine_MaterialStockChange;
                ct.WorkOrderStateChange += Machine_WorkOrderStateChange;
                ct.FormualToChoose += Machine_FormualToChoose;
                ct.WorkOrderBatchChange += Machine_WorkOrderBatchChange;
                // From here on, each panel's DataContext is one of ct's notify objects. The
                // binding paths created later by LoadBucket and LoadWorkOrderBatch are resolved
                // against these objects, so the paths must match their property names.
                ErrorMsg.DataContext = ct.Alarm;
                FunBtn.DataContext = ct.MachineParametersNotify;
                // Both tank grids share one notify object. The two scales are told apart only by
                // the tank number in each binding path, and scale 2 continues the numbering after
                // scale 1.
                Scale_01_Tanks.DataContext = ct.bucketRealValueNotify;
                Scale_02_Tanks.DataContext = ct.bucketRealValueNotify;
                // Both queue grids likewise share one measuring object and are separated only by
                // slot number.
                Scale_01_BatchQueue.DataContext = ct.MeasuringRealValue;
                Scale_02_BatchQueue.DataContext = ct.MeasuringRealValue;
                // The barcode display and the error-barcode grid read the same barcode notify
                // object.
                Barcode.DataContext = ct.BarcodeNotify;
                ErrorBarcodeGrid.DataContext = ct.BarcodeNotify;
                // The control is placed in the visual tree here. It is the same object whose
                // notify properties the grids bind to.
                PLCStateGrid.Children.Add(ct);
                // Both layout methods run only after every DataContext is set and read the same
                // systemSetting. Each computes the same cha padding, so tank columns and queue
                // columns line up.
                LoadBucket(systemSetting);
                LoadWorkOrderBatch(systemSetting);
            }
            catch (Exception ex)
            {
                // Failures in the steps above are logged here and not shown to the user. The two
                // layout methods log their own errors and do not reach this catch.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.改造函数加载异常);
            }
        }

        /// <summary>
        /// 加载料仓
        /// </summary>
        /// <param name="systemSetting"></param>
        private void LoadBucket(SystemSetting systemSetting)
        {
            // Only layout happens here. A failure is logged, and the grids keep whatever cells
            // were added before it.
            try
            {
                if (systemSetting.EachScaleBucketNum == 2)
                {
                    // 每行都有两个槽
                    Scale_01_Tanks.RowDefinitions.Add(new RowDefinition());
                    Scale_01_Tanks.RowDefinitions.Add(new RowDefinition());
                    Scale_02_Tanks.RowDefinitions.Add(new RowDefinition());
                    Scale_02_Tanks.RowDefinitions.Add(new RowDefinition());
                }
                else
                {
                    // With one tank per scale the tank rows shrink to the same 3* height as the
                    // queue rows, because each needs only a single row.
                    BucketWorkOrderGrid.RowDefinitions[0].Height = new GridLength(3, GridUnitType.Star);
                    BucketWorkOrderGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
                }
                // 上层，从左到右，从1开始
                ccTank ccTank = null;
                #region 1号缺料斗
                // The leading supply tank of each scale always sits in column 0. In two-tank mode
                // it fills both rows, the same as in the numbered loop.
                for (int i = 0; i < systemSetting.EachScaleBucketNum; i++)
                {
                    ccTank = new ccTank();
                    // SetResourceReference takes the header labels from resources named TankNo,
                    // MaterialCode and MaterialStorage. The labels update whenever those resources
                    // are replaced.
                    ccTank.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                    ccTank.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                    ccTank.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                    ccTank.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ccTank.OutsideThickness = new Thickness(2, 2, 0, 2);
                    ccTank.InsideCornerRadius = new CornerRadius(1.5);
                    ccTank.InsideThickness = new Thickness(2, 2, 1, 2);
                    // The header cell shows neither the bucket image nor the lock icon.
                    ccTank.showBucketImage = Visibility.Collapsed;
                    ccTank.showBucketLock = Visibility.Collapsed;
                    Scale_01_Tanks.Children.Add(ccTank);
                    Grid.SetColumn(ccTank, 0);
                    // 上槽，下槽
                    if (i % 2 == 0 && systemSetting.EachScaleBucketNum == 2)
                    {
                        // In two-tank mode, i = 0 becomes the lower cell of column 0. Its thinner
                        // top edge meets the upper cell.
                        ccTank.OutsideThickness = new Thickness(2, 1, 0, 2);
                        Grid.SetRow(ccTank, 1);
                    }
                    else
                    {
                        if (systemSetting.EachScaleBucketNum == 2)
                        {
                            // In two-tank mode, i = 1 becomes the upper cell, and its thinner
                            // bottom edge completes the join with the lower cell.
                            ccTank.OutsideThickness = new Thickness(2, 2, 0, 1);
                        }
                        else
                        {
                            ccTank.OutsideThickness = new Thickness(2, 2, 0, 2);
                        }
                        // Only this branch adds a column, so column 0 is defined exactly once in
                        // both modes: at i = 1 with two tanks and at i = 0 with one tank.
                        Scale_01_Tanks.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                        Grid.SetRow(ccTank, 0);
                    }

                }
                #endregion
                #region 2号缺料斗
                // This loop builds the header column for scale 2. It differs from scale 1 only in
                // its yellow outer and blue inner brushes and in 4-unit outer borders instead of
                // 2.
                for (int i = 0; i < systemSetting.EachScaleBucketNum; i++)
                {
                    ccTank = new ccTank();
                    ccTank.SetResourceReference(ccTank.TankNoProperty, "TankNo");

                    ccTank.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                    ccTank.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                    ccTank.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ccTank.OutsideThickness = new Thickness(4, 4, 0, 4);
                    ccTank.InsideCornerRadius = new CornerRadius(1.5);
                    ccTank.InsideThickness = new Thickness(2, 2, 1, 2);
                    ccTank.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    ccTank.InsideBrush = new SolidColorBrush(Colors.Blue);
                    ccTank.showBucketImage = Visibility.Collapsed;
                    ccTank.showBucketLock = Visibility.Collapsed;
                    Scale_02_Tanks.Children.Add(ccTank);
                    Grid.SetColumn(ccTank, 0);
                    // 上槽，下槽
                    if (i % 2 == 0 && systemSetting.EachScaleBucketNum == 2)
                    {
                        // The lower scale-2 header cell narrows its top edge to 2 and the upper
                        // one narrows its bottom edge to 2, so the pair joins as on scale 1.
                        ccTank.OutsideThickness = new Thickness(4, 2, 0, 4);
                        Grid.SetRow(ccTank, 1);
                    }
                    else
                    {
                        if (systemSetting.EachScaleBucketNum == 2)
                        {
                            ccTank.OutsideThickness = new Thickness(4, 4, 0, 2);
                        }
                        else
                        {
                            ccTank.OutsideThickness = new Thickness(4, 4, 0, 4);
                        }
                        // As for scale 1, column 0 is added once per mode, either by the upper
                        // cell or by the single cell.
                        Scale_02_Tanks.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                        Grid.SetRow(ccTank, 0);
                    }
                }
                #endregion
                #region 1号套槽
                // cha compares the scale-1 row width (ScaleNum tank pairs plus the leading supply
                // tank) with Scale2Num. When it is negative, scale 1 is padded with -cha blank
                // slots; when positive, scale 2 is padded with cha blank slots. Both rows then end
                // at the same column. Example: ScaleNum 3, Scale2Num 5 gives cha -1, so scale 1
                // gets one blank slot.
                int cha = systemSetting.ScaleNum + 1 - systemSetting.Scale2Num;
                // Example with padding on the other side: ScaleNum 4 and Scale2Num 3 give cha 2.
                // Then num1 is 0 here, and num2 becomes 2 for scale 2.
                int num1 = cha > 0 ? 0 : Math.Abs(cha);
                // This loop runs (ScaleNum + 1 + num1) * EachScaleBucketNum times. So tank
                // positions past ScaleNum * EachScaleBucketNum are drawn as empty frames with no
                // bindings. They only keep the two scale rows aligned.
                for (int i = 1; i <= (systemSetting.ScaleNum + 1 + num1) * systemSetting.EachScaleBucketNum; i++)
                {
                    // Every cell starts with the padding look, without image or lock. Only cells
                    // inside the range test below get bindings and a visible image.
                    ccTank = new ccTank();
                    // 1号槽的外边框、颜色，
                    ccTank.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ccTank.OutsideThickness = new Thickness(2, 2, 0, 2);
                    // 圆角，粗细，
                    ccTank.InsideCornerRadius = new CornerRadius(1.5);
                    ccTank.InsideThickness = new Thickness(2, 2, 1, 2);
                    // 图标，锁标，单位，
                    ccTank.showBucketImage = Visibility.Collapsed;
                    ccTank.showBucketLock = Visibility.Collapsed;
                    // ccTitle_ccClick handles clicks on every cell, including padding cells.
                    ccTank.ccClick += ccTitle_ccClick;
                    // 号令物料号料位显示正常，计量状态显示图标
                    if (!((systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) * 2 : i) > systemSetting.ScaleNum * systemSetting.EachScaleBucketNum))
                    {
                        // In two-tank mode the range test rounds i up to the even end of its pair,
                        // so both cells of a pair are either bound or padding. Example: ScaleNum 3
                        // with two tanks has limit 6. Tanks 5 and 6 both give 6 and are bound,
                        // while tank 7 gives 8 and is padding.
                        ccTank.showBucketImage = Visibility.Visible;
                        // The binding path uses the two-digit tank number, for example NO_01. It
                        // must match the property names on ct.bucketRealValueNotify, the
                        // DataContext set in Window_Loaded. A tank above 99 would produce a
                        // three-digit name.
                        ccTank.SetBinding(ccTank.LowLevelProperty, $"BucketRealTimeValueNotify_NO_{i.ToString("00")}.LowLevel");
                        ccTank.SetBinding(ccTank.MaterialNoProperty, $"BucketRealTimeValueNotify_NO_{i.ToString("00")}.MaterialNo");
                        ccTank.SetBinding(ccTank.MeasurementProperty, $"BucketRealTimeValueNotify_NO_{i.ToString("00")}.MeasuringFlag");
                        ccTank.SetBinding(ccTank.showBucketLockProperty, $"BucketRealTimeValueNotify_NO_{i.ToString("00")}.showBucketLock");
                        ccTank.SetBinding(ccTank.BucketUnLockProperty, $"BucketRealTimeValueNotify_NO_{i.ToString("00")}.BucketNoLock");
                        ccTank.SetBinding(ccTank.MaterialStockProperty, $"BucketRealTimeValueNotify_NO_{i.ToString("00")}.BucketNoStock");
                        ccTank.SetBinding(ccTank.BucketTypeProperty, $"BucketRealTimeValueNotify_NO_{i.ToString("00")}.BucketType");
                        ccTank.SetBinding(ccTank.WorkOrderNOProperty, $"BucketRealTimeValueNotify_NO_{i.ToString("00")}.WorkOrderNO");
                        // TankNo holds the plain number, such as "7", while the binding path uses
                        // "07". ccTitle_ccClick parses this value back with int.Parse.
                        ccTank.TankNo = i.ToString();
                    }
                    Scale_01_Tanks.Children.Add(ccTank);
                    // In two-tank mode tanks i and i+1 share column ceil(i/2). Column 0 holds the
                    // leading supply tank, so numbered tanks start at column 1.
                    Grid.SetColumn(ccTank, systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) : i);
                    // Even-numbered tanks go to the lower row and odd ones to the upper row. A
                    // column definition is added only in the odd branch, so each pair adds exactly
                    // one column.
                    if (i % 2 == 0 && systemSetting.EachScaleBucketNum == 2)
                    {
                        // This test detects the last column of the row, which gets a closing right
                        // border. The odd/even split picks which edge of the pair stays thin, so
                        // the two cells join.
                        if ((systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) * 2 : i) == (systemSetting.ScaleNum + 1 + num1) * systemSetting.EachScaleBucketNum)
                        {
                            // This is the lower cell of the last column. Its right border of 2
                            // closes the row, and its top of 1 meets the upper cell. Example:
                            // ScaleNum 3 with num1 1 and two tanks ends the loop at tank 10, the
                            // lower cell of column 5.
                            ccTank.OutsideThickness = new Thickness(0, 1, 2, 2);
                        }
                        else
                        {
                            ccTank.OutsideThickness = new Thickness(0, 1, 0, 2);
                        }
                        Grid.SetRow(ccTank, 1);
                    }
                    else
                    {
                        if ((systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) * 2 : i) == (systemSetting.ScaleNum + 1 + num1) * systemSetting.EachScaleBucketNum)
                        {
                            if (systemSetting.EachScaleBucketNum == 2)
                            {
                                // This is the upper cell of the last column in two-tank mode. The
                                // right border closes the row, and the bottom of 1 meets the lower
                                // cell.
                                ccTank.OutsideThickness = new Thickness(0, 2, 2, 1);
                            }
                            else
                            {
                                // In one-tank mode the last cell has full top and bottom borders
                                // plus the closing right border.
                                ccTank.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                        else
                        {
                            if (systemSetting.EachScaleBucketNum == 2)
                            {
                                // Inner cells draw no left or right outer border. Only the cell
                                // that ends the row adds a right edge.
                                ccTank.OutsideThickness = new Thickness(0, 2, 0, 1);
                            }
                            else
                            {
                                ccTank.OutsideThickness = new Thickness(0, 2, 0, 2);
                            }
                        }
                        // The column is added for odd tanks only, or for every tank in one-tank
                        // mode. Moving this line would change the grid's column count.
                        Scale_01_Tanks.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                        Grid.SetRow(ccTank, 0);
                    }
                }
                #endregion
                // num2 is the padding for scale 2 and is the mirror of num1. At most one of the
                // two is non-zero.
                int num2 = cha < 0 ? 0 : Math.Abs(cha);
                #region 2号套槽
                // Scale-2 tanks continue the numbering after scale 1. Example: ScaleNum 3 with two
                // tanks each means scale-2 tank i binds to NO_(i + 6).
                for (int i = 1; i <= (systemSetting.Scale2Num + num2) * systemSetting.EachScaleBucketNum; i++)
                {
                    // Scale-2 cells use the same yellow and blue brushes and 4-unit borders as the
                    // scale-2 header column.
                    ccTank = new ccTank();
                    ccTank.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ccTank.OutsideThickness = new Thickness(4, 4, 0, 4);
                    ccTank.InsideCornerRadius = new CornerRadius(1.5);
                    ccTank.InsideThickness = new Thickness(2, 2, 1, 2);
                    ccTank.showBucketImage = Visibility.Collapsed;
                    ccTank.showBucketLock = Visibility.Collapsed;
                    ccTank.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    ccTank.InsideBrush = new SolidColorBrush(Colors.Blue);
                    ccTank.ccClick += ccTitle_ccClick;
                    // This range test uses Scale2Num alone, without the scale-1 offset, and rounds
                    // to the pair end as on scale 1. Example: Scale2Num 2 with two tanks has limit
                    // 4, so cells 1 to 4 are bound and cells 5 onward are padding.
                    if (!((systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) * 2 : i) > systemSetting.Scale2Num * systemSetting.EachScaleBucketNum))
                    {
                        // TankNo is set only for bound tanks. Padding tanks keep an empty TankNo,
                        // so ccTitle_ccClick returns early when one is clicked.
                        ccTank.TankNo = (i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString();
                        ccTank.showBucketImage = Visibility.Visible;
                        ccTank.SetBinding(ccTank.LowLevelProperty, $"BucketRealTimeValueNotify_NO_{(i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString("00")}.LowLevel");
                        ccTank.SetBinding(ccTank.MaterialNoProperty, $"BucketRealTimeValueNotify_NO_{(i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString("00")}.MaterialNo");
                        ccTank.SetBinding(ccTank.MeasurementProperty, $"BucketRealTimeValueNotify_NO_{(i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString("00")}.MeasuringFlag");
                        ccTank.SetBinding(ccTank.showBucketLockProperty, $"BucketRealTimeValueNotify_NO_{(i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString("00")}.showBucketLock");
                        ccTank.SetBinding(ccTank.BucketUnLockProperty, $"BucketRealTimeValueNotify_NO_{(i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString("00")}.BucketNoLock");
                        ccTank.SetBinding(ccTank.MaterialStockProperty, $"BucketRealTimeValueNotify_NO_{(i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString("00")}.BucketNoStock");
                        ccTank.SetBinding(ccTank.BucketTypeProperty, $"BucketRealTimeValueNotify_NO_{(i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString("00")}.BucketType");
                        ccTank.SetBinding(ccTank.WorkOrderNOProperty, $"BucketRealTimeValueNotify_NO_{(i + systemSetting.ScaleNum * systemSetting.EachScaleBucketNum).ToString("00")}.WorkOrderNO");

                    }
                    Scale_02_Tanks.Children.Add(ccTank);
                    // Column numbering restarts at 1 in this grid, so scale-2 column n sits under
                    // scale-1 column n.
                    Grid.SetColumn(ccTank, systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) : i);
                    if (i % 2 == 0 && systemSetting.EachScaleBucketNum == 2)
                    {
                        // The last-cell test uses the padded length Scale2Num + num2, so the
                        // closing border lands on the last cell actually drawn, even when that
                        // cell is padding.
                        if ((systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) * 2 : i) == (systemSetting.Scale2Num + num2) * systemSetting.EachScaleBucketNum)
                        {
                            ccTank.OutsideThickness = new Thickness(0, 2, 4, 4);
                        }
                        else
                        {
                            ccTank.OutsideThickness = new Thickness(0, 2, 0, 4);
                        }
                        Grid.SetRow(ccTank, 1);
                    }
                    else
                    {
                        if ((systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) * 2 : i) == (systemSetting.Scale2Num + num2) * systemSetting.EachScaleBucketNum)
                        {
                            if (systemSetting.EachScaleBucketNum == 2)
                            {
                                ccTank.OutsideThickness = new Thickness(0, 4, 4, 2);
                            }
                            else
                            {
                                ccTank.OutsideThickness = new Thickness(0, 4, 4, 4);
                            }
                        }
                        else
                        {
                            if (systemSetting.EachScaleBucketNum == 2)
                            {
                                ccTank.OutsideThickness = new Thickness(0, 4, 0, 2);
                            }
                            else
                            {
                                ccTank.OutsideThickness = new Thickness(0, 4, 0, 4);
                            }
                        }
                        // Scale 2 ends with 1 + Scale2Num + num2 columns, equal to the 1 +
                        // ScaleNum + 1 + num1 columns of scale 1. Example: ScaleNum 3 and
                        // Scale2Num 5 give 6 columns in each grid.
                        Scale_02_Tanks.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
                        Grid.SetRow(ccTank, 0);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.改造函数加载异常);
            }
        }

        /// <summary>
        /// 加载订单排程
        /// </summary>
        private void LoadWorkOrderBatch(SystemSetting systemSetting)
        {
            try
            {
                // The leading scale-1 queue cell sits in column 0, like the header tank column.
                // Its values are caption texts, not bindings.
                ccBatchQueue ccBatchQueue = new ccBatchQueue();
                ccBatchQueue.TopOutsideCornerRadius = new CornerRadius(3);
                ccBatchQueue.TopOutsideThickness = new Thickness(2, 2, 0, 2);
                ccBatchQueue.TopInsideCornerRadius = new CornerRadius(1.5);
                ccBatchQueue.TopInsideThickness = new Thickness(2, 2, 1, 2);
                ccBatchQueue.BottomOutsideCornerRadius = new CornerRadius(3);
                ccBatchQueue.BottomOutsideThickness = new Thickness(2, 2, 0, 2);
                ccBatchQueue.BottomInsideCornerRadius = new CornerRadius(1.5);
                ccBatchQueue.BottomInsideThickness = new Thickness(2, 2, 1, 2);
                // These resource references give the leading cell its caption texts, which update
                // whenever the named resources are replaced.
                ccBatchQueue.SetResourceReference(ccBatchQueue.SettingValueProperty, "SettingValue");
                ccBatchQueue.SetResourceReference(ccBatchQueue.ScaleRealValueProperty, "RealTimeValue");
                ccBatchQueue.SetResourceReference(ccBatchQueue.WorkOrderNoProperty, "WorkOrder");
                ccBatchQueue.SetResourceReference(ccBatchQueue.BatchProperty, "ExecutingBatch");
                ccBatchQueue.SetResourceReference(ccBatchQueue.SetTotalValueProperty, "SettingTotalValue");
                ccBatchQueue.SetResourceReference(ccBatchQueue.ActualTotalValueProperty, "ActualTotalValue");
                // All six row foregrounds of the caption cell are set to white.
                ccBatchQueue.ForegroundRow = new SolidColorBrush(Colors.White);
                ccBatchQueue.ForegroundRow2 = new SolidColorBrush(Colors.White);
                ccBatchQueue.ForegroundRow3 = new SolidColorBrush(Colors.White);
                ccBatchQueue.ForegroundRow4 = new SolidColorBrush(Colors.White);
                ccBatchQueue.ForegroundRow5 = new SolidColorBrush(Colors.White);
                ccBatchQueue.ForegroundRow6 = new SolidColorBrush(Colors.White);
                // Column 0 is defined before the loop, and the loop adds one column per cell. The
                // grid therefore ends with ScaleNum + 2 + num1 columns.
                Scale_01_BatchQueue.ColumnDefinitions.Add(new ColumnDefinition());
                Scale_01_BatchQueue.Children.Add(ccBatchQueue);
                Grid.SetRow(ccBatchQueue, 0);
                Grid.SetColumn(ccBatchQueue, 0);

                // This uses the same cha/num1 padding as LoadBucket, so the batch-queue columns
                // line up with the tank columns above them.
                int cha = systemSetting.ScaleNum + 1 - systemSetting.Scale2Num;
                int num1 = cha > 0 ? 0 : Math.Abs(cha);
                // Cell i goes into column i, matching the tank pair columns above. Example:
                // ScaleNum 3 and Scale2Num 5 give cha -1 and num1 1. Cells 1 to 4 are bound, and
                // cell 5 is padding that closes the row.
                for (int i = 1; i <= systemSetting.ScaleNum + 1 + num1; i++)
                {
                    ccBatchQueue = new ccBatchQueue();
                    Scale_01_BatchQueue.ColumnDefinitions.Add(new ColumnDefinition());
                    Scale_01_BatchQueue.Children.Add(ccBatchQueue);
                    ccBatchQueue.TopOutsideCornerRadius = new CornerRadius(3);
                    ccBatchQueue.TopInsideCornerRadius = new CornerRadius(1.5);
                    ccBatchQueue.TopInsideThickness = new Thickness(1, 2, 1, 2);
                    ccBatchQueue.BottomOutsideCornerRadius = new CornerRadius(3);
                    ccBatchQueue.BottomInsideCornerRadius = new CornerRadius(1.5);
                    ccBatchQueue.BottomInsideThickness = new Thickness(1.2);
                    // Real queue cells are numbered 1..ScaleNum+1 and bind to
                    // MeasuringScaleRealValue_NO_01 onward. Cells past that are empty frames used
                    // as padding.
                    if (!(i > systemSetting.ScaleNum + 1))
                    {
                        // The right border closes the row here only when scale 1 has no padding.
                        // Otherwise the last padding cell closes it.
                        if (num1 == 0 && i == systemSetting.ScaleNum + 1)
                        {
                            ccBatchQueue.BottomOutsideThickness = new Thickness(0, 2, 2, 2);
                            ccBatchQueue.TopOutsideThickness = new Thickness(0, 2, 2, 2);
                        }
                        else
                        {
                            ccBatchQueue.TopOutsideThickness = new Thickness(0, 2, 0, 2);
                            ccBatchQueue.BottomOutsideThickness = new Thickness(0, 2, 0, 2);
                        }
                        // Slot numbers use two digits like the tank paths, so cell 4 binds to
                        // MeasuringScaleRealValue_NO_04.
                        ccBatchQueue.SetBinding(ccBatchQueue.WorkOrderNoProperty, $"MeasuringScaleRealValue_NO_{i.ToString("00")}.WorkOrderNo");
                        ccBatchQueue.SetBinding(ccBatchQueue.BatchProperty, $"MeasuringScaleRealValue_NO_{i.ToString("00")}.Batch");
                        ccBatchQueue.SetBinding(ccBatchQueue.SetTotalValueProperty, $"MeasuringScaleRealValue_NO_{i.ToString("00")}.SetTotalValue");
                        ccBatchQueue.SetBinding(ccBatchQueue.ActualTotalValueProperty, $"MeasuringScaleRealValue_NO_{i.ToString("00")}.ActualTotalValue");
                        ccBatchQueue.SetBinding(ccBatchQueue.ScaleRealValueProperty, $"MeasuringScaleRealValue_NO_{i.ToString("00")}.ScaleRealValue");
                        ccBatchQueue.SetBinding(ccBatchQueue.SettingValueProperty, $"MeasuringScaleRealValue_NO_{i.ToString("00")}.SetValue");
                    }
                    else
                    {
                        // The last padding cell closes the row with a right border. This branch is
                        // reached only when num1 is non-zero.
                        if (i == systemSetting.ScaleNum + 1 + num1)
                        {
                            ccBatchQueue.BottomOutsideThickness = new Thickness(0, 2, 2, 2);
                            ccBatchQueue.TopOutsideThickness = new Thickness(0, 2, 2, 2);

                        }
                        else
                        {
                            ccBatchQueue.TopOutsideThickness = new Thickness(0, 2, 0, 2);
                            ccBatchQueue.BottomOutsideThickness = new Thickness(0, 2, 0, 2);
                        }
                    }
                    Grid.SetRow(ccBatchQueue, 0);
                    Grid.SetColumn(ccBatchQueue, i);
                }
                // Unlike the caption-only scale-1 leading cell, the scale-2 leading cell is bound
                // to a measuring slot.
                ccBatchQueue = new ccBatchQueue();
                Scale_02_BatchQueue.ColumnDefinitions.Add(new ColumnDefinition());
                Scale_02_BatchQueue.Children.Add(ccBatchQueue);
                ccBatchQueue.TopOutsideCornerRadius = new CornerRadius(3);
                ccBatchQueue.TopOutsideThickness = new Thickness(4, 4, 0, 4);
                ccBatchQueue.TopInsideCornerRadius = new CornerRadius(1.5);
                ccBatchQueue.TopInsideThickness = new Thickness(2, 2, 1, 2);
                ccBatchQueue.BottomOutsideCornerRadius = new CornerRadius(3);
                ccBatchQueue.BottomOutsideThickness = new Thickness(4, 4, 0, 4);
                ccBatchQueue.BottomInsideCornerRadius = new CornerRadius(1.5);
                ccBatchQueue.BottomInsideThickness = new Thickness(2, 2, 1, 2);
                ccBatchQueue.TopOutsideBrush = new SolidColorBrush(Colors.Yellow);
                ccBatchQueue.TopInsideBrush = new SolidColorBrush(Colors.Blue);
                ccBatchQueue.BottomOutsideBrush = new SolidColorBrush(Colors.Yellow);
                ccBatchQueue.BottomInsideBrush = new SolidColorBrush(Colors.Blue);

                // The leading cell of scale 2 takes measuring slot ScaleNum + 2, right after the
                // ScaleNum + 1 slots of scale 1. Example: ScaleNum 3 gives slot 05 here and slots
                // 06 onward in the loop.
                ccBatchQueue.SetBinding(ccBatchQueue.WorkOrderNoProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2).ToString("00")}.WorkOrderNo");
                ccBatchQueue.SetBinding(ccBatchQueue.BatchProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2).ToString("00")}.Batch");
                ccBatchQueue.SetBinding(ccBatchQueue.SetTotalValueProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2).ToString("00")}.SetTotalValue");
                ccBatchQueue.SetBinding(ccBatchQueue.ActualTotalValueProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2).ToString("00")}.ActualTotalValue");
                ccBatchQueue.SetBinding(ccBatchQueue.ScaleRealValueProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2).ToString("00")}.ScaleRealValue");
                ccBatchQueue.SetBinding(ccBatchQueue.SettingValueProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2).ToString("00")}.SetValue");
                Grid.SetRow(ccBatchQueue, 0);
                Grid.SetColumn(ccBatchQueue, 0);
                int num2 = cha < 0 ? 0 : Math.Abs(cha);
                // This loop mirrors the scale-1 loop, using the padded length Scale2Num + num2,
                // yellow and blue brushes and 4-unit borders. Example: ScaleNum 4 and Scale2Num 3
                // give cha 2 and num2 2. Cells 1 to 3 bind slots 07 to 09, and cells 4 and 5 are
                // padding.
                for (int i = 1; i <= systemSetting.Scale2Num + num2; i++)
                {
                    ccBatchQueue = new ccBatchQueue();
                    Scale_02_BatchQueue.ColumnDefinitions.Add(new ColumnDefinition());
                    Scale_02_BatchQueue.Children.Add(ccBatchQueue);
                    ccBatchQueue.TopOutsideCornerRadius = new CornerRadius(3);
                    ccBatchQueue.TopInsideCornerRadius = new CornerRadius(1.5);
                    ccBatchQueue.TopInsideThickness = new Thickness(1, 2, 1, 2);
                    ccBatchQueue.BottomOutsideCornerRadius = new CornerRadius(3);
                    ccBatchQueue.BottomInsideCornerRadius = new CornerRadius(1.5);
                    ccBatchQueue.BottomInsideThickness = new Thickness(1.2);
                    ccBatchQueue.TopOutsideBrush = new SolidColorBrush(Colors.Yellow);
                    ccBatchQueue.TopInsideBrush = new SolidColorBrush(Colors.Blue);
                    ccBatchQueue.BottomOutsideBrush = new SolidColorBrush(Colors.Yellow);
                    ccBatchQueue.BottomInsideBrush = new SolidColorBrush(Colors.Blue);
                    if (!(i > systemSetting.Scale2Num))
                    {
                        // The last bound cell closes the row only when there is no padding.
                        // Otherwise the final padding cell below does it.
                        if (num2 == 0 && i == systemSetting.Scale2Num)
                        {
                            ccBatchQueue.BottomOutsideThickness = new Thickness(0, 4, 4, 4);
                            ccBatchQueue.TopOutsideThickness = new Thickness(0, 4, 4, 4);
                        }
                        else
                        {
                            ccBatchQueue.TopOutsideThickness = new Thickness(0, 4, 0, 4);
                            ccBatchQueue.BottomOutsideThickness = new Thickness(0, 4, 0, 4);
                        }
                        // Scale-2 cell i binds to slot ScaleNum + 2 + i. This continues after the
                        // leading cell, so slot numbers never collide with scale 1.
                        ccBatchQueue.SetBinding(ccBatchQueue.WorkOrderNoProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2 + i).ToString("00")}.WorkOrderNo");
                        ccBatchQueue.SetBinding(ccBatchQueue.BatchProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2 + i).ToString("00")}.Batch");
                        ccBatchQueue.SetBinding(ccBatchQueue.SetTotalValueProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2 + i).ToString("00")}.SetTotalValue");
                        ccBatchQueue.SetBinding(ccBatchQueue.ActualTotalValueProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2 + i).ToString("00")}.ActualTotalValue");
                        ccBatchQueue.SetBinding(ccBatchQueue.ScaleRealValueProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2 + i).ToString("00")}.ScaleRealValue");
                        ccBatchQueue.SetBinding(ccBatchQueue.SettingValueProperty, $"MeasuringScaleRealValue_NO_{(systemSetting.ScaleNum + 2 + i).ToString("00")}.SetValue");
                    }
                    else
                    {
                        if (i == systemSetting.Scale2Num + num2)
                        {
                            ccBatchQueue.BottomOutsideThickness = new Thickness(0, 4, 4, 4);
                            ccBatchQueue.TopOutsideThickness = new Thickness(0, 4, 4, 4);
                        }
                        else
                        {
                            ccBatchQueue.TopOutsideThickness = new Thickness(0, 4, 0, 4);
                            ccBatchQueue.BottomOutsideThickness = new Thickness(0, 4, 0, 4);
                        }

                    }
                    Grid.SetRow(ccBatchQueue, 0);
                    Grid.SetColumn(ccBatchQueue, i);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.改造函数加载异常);
            }
        }

        /// <summary>
        /// 产量信息
        /// </summary>
        void WorkOrderSechdule_Refresh(string WorkOrderNo, int Batch)
        {
            // This overload is the handler for B_MainForm.UpdateWorkOrderBatch. It forwards to ct
            // with true, the same value the WO_Ending path uses.
            if (ct != null)
            {
                ct.UpdateWorkOrderBatch(WorkOrderNo, Batch, true);
            }
        }

        /// <summary>
        /// 更新订单排程表
        /// </summary>
        void WorkOrderSechdule_Refresh()
        {
            // Errors from the query, from queuing the action and from building rows are all logged
            // under the same log type. None of them is shown to the user.
            try
            {
                // Each call checks the connection flag itself. On a failed connection it shows a
                // blocking dialog and leaves the current rows unchanged.
                if (Mtd.DatabaseConnectionOK == false)
                {
                    // Dispatcher.Invoke also works when this runs on the UI thread, where the
                    // dialog is simply shown directly.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }
                B_MainForm bll = new B_MainForm();

                // The database query runs on the calling thread. Only the collection edit is
                // marshalled, because the ObservableCollection is bound to UI elements.
                DataTable dt = bll.GetWorkOrderList();
                try
                {
                    // The action captures dt, so the UI thread later copies exactly the table that
                    // was read here.
                    Action action = () =>
                    {
                        try
                        {
                        // Clear runs first, so a refresh replaces rows instead of adding to them.
                        // If building a row throws, the rows added so far stay and the padding
                        // loop fills the rest. For example, a bad third row leaves rows 1 and 2
                        // plus four blank rows.
                        ocWorkOrderModel.Clear();
                        // Only the first six rows are shown. int.Parse throws on a non-numeric
                        // BatchNum, and the catch below logs that error.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // The loop still walks every returned row but adds only the first six.
                            // SerialNo counts from 1.
                            if (i < 6)
                            {
                                // Text colour is picked from the OrderState text: "3" gives white,
                                // "2" gives one fixed RGB colour, and any other value gives a
                                // second RGB colour.
                                ocWorkOrderModel.Add(new WorkOrderModel()
                                {
                                    SerialNo = i + 1,
                                    WorkOrderNo = dt.Rows[i]["WorkOrderNo"].ToString(),
                                    FormulaNo = dt.Rows[i]["FormulaCode"].ToString(),
                                    Batch = int.Parse(dt.Rows[i]["BatchNum"].ToString()),
                                    ForegroundColor = dt.Rows[i]["OrderState"].ToString() == "3" ? new SolidColorBrush(Colors.White) : dt.Rows[i]["OrderState"].ToString() == "2" ? new SolidColorBrush(Color.FromRgb(18, 250, 177)) : new SolidColorBrush(Color.FromRgb(230, 146, 4))
                                });
                            }
                        }
                        }
                        catch (Exception exAction)
                        {
                            Log.GetIns().WriteErrorLog(exAction, Log.LogType.指定主画面);
                        }
                        // Blank rows pad the list back to six when fewer than six orders are
                        // returned.
                        while (ocWorkOrderModel.Count < 6)
                        {
                            ocWorkOrderModel.Add(new WorkOrderModel());
                        }
                    };
                    // BeginInvoke only queues the action and returns, so this method can finish
                    // before the rows change. Errors inside the action reach its own catch, not
                    // the surrounding ones.
                    this.Dispatcher.BeginInvoke(action);

                }
                catch (Exception ex)
                {
                    //保存错误日志                    
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.指定主画面);
                }
            }
            catch (Exception ex2)
            {
                // 保存错误日志                
                Log.GetIns().WriteErrorLog(ex2, Log.LogType.指定主画面);
            }
        }

        #region 按钮点击

        /// <summary>
        /// 更改配方的改变值
        /// </summary>
        private void Machine_WorkOrderBatchChange(string workOrderNo, int Batch)
        {
        }

        /// <summary>
        /// 选择配方
        /// </summary>
        private void Machine_FormualToChoose(object obj)
        {
        }

        /// <summary>
        /// 更改订单的更改信息
        /// </summary>
        private void Machine_WorkOrderStateChange(object obj)
        {
        }

        /// <summary>
        /// 改变料槽物料信息
        /// </summary>
        private void Machine_MaterialStockChange(object obj)
        {
        }

        /// <summary>
        /// 窗口呈现完成刷新显示按钮状态
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                //设计器模式不执行menu加载
                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    //设置代理
                    B_Api bll = new B_Api();
                    // The delegates are registered before Menu1.MenuLoad and Login, so the
                    // permission callbacks are in place when those two run.
                    bll.SetFormAuthCheckDelegentEvent(deleg1);
                    // The same deleg1 method is registered as both the check callback and the init
                    // callback.
                    bll.SetFormAuthInitDelegentEvent(deleg1);
                    //加载menu
                    Menu1.MenuLoad();
                    //登入
                    bll.Login();

                    //显示和隐藏菜单
                    var menuItem = bll.GetMenu("M007");
                    // M007 and M041 are mutually exclusive: which of the two menus shows depends
                    // on FoolProofing. M073 follows PrintBarcode.
                    if (menuItem != null)
                    {
                        menuItem.Visibility = Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                    }

                    var itemDog = bll.GetMenu("M041");
                    if (itemDog != null)
                    {
                        itemDog.Visibility = Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                    }

                    // Each menu lookup is null-checked, so a menu code that GetMenu cannot find is
                    // skipped without error.
                    var menuItem1 = bll.GetMenu("M073");
                    if (menuItem1 != null)
                    {
                        menuItem1.Visibility = Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors during menu setup are shown to the user as full exception text, unlike
                // the logged errors elsewhere in this window.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 检查功能按钮权限
        /// </summary>
        void deleg1(string[] p)
        {
            try
            {
                //根据当前菜单代码，找对应权限
                B_Api bll = new B_Api();
                // Fetches the authorisations granted under menu code M037. AuthNo values are
                // trimmed before comparison, so codes padded with spaces still match.
                List<AuthModel> listTemp = bll.GetAuthByMenuNo("M037");
                if (listTemp.Where(sn => sn.AuthNo.Trim() == "Reset").Count() > 0)
                {

                }
                if (listTemp.Where(sn => sn.AuthNo.Trim() == "Switch").Count() > 0)
                {

                }
                if (listTemp.Where(sn => sn.AuthNo.Trim() == "Finish").Count() > 0)
                {

                }
            }
            catch
            {
                // The bare throw passes the exception on unchanged to whatever invoked this
                // callback.
                throw;
            }
        }

        /// <summary>
        /// 触发菜单事件
        /// </summary>
        /// <param name="pMenuNo"></param>
        /// <param name="pListAuth">授权列表</param>
        private void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth)
        {
            // Each menu code maps to one action. Many open a modal dialog, some change the
            // language or login state, and several do nothing. An exception from any of them is
            // caught below.
            try
            {
                B_Api bll = new B_Api();
                switch (pMenuNo)
                {
                    case "M001":
                        break;
                    case "M003":
                        //原料仓设定
                        frm_MaterialAndBucket frm03 = new frm_MaterialAndBucket();
                        // The dialog receives the caller's authorisation list. When it signals
                        // through doDelegCommon, ct reloads its material bucket data.
                        frm03.listAuthModel = pListAuth;
                        frm03.doDelegCommon += p =>
                        {
                            if (ct != null)
                            {
                                ct.GetMaterialBucket();
                            }
                        };
                        frm03.ShowDialog();
                        break;
                    case "M004":
                        //配方设定
                        frm_Formula frm04 = new frm_Formula();
                        frm04.ShowDialog();
                        break;
                    case "M005":
                        //结束程序
                        Application.Current.MainWindow.Close();
                        break;
                    case "M006":
                        //手动称量
                        break;
                    case "M007":
                        //打印条码
                        frm_MaterialBarcode frm07 = new frm_MaterialBarcode();
                        frm07.ShowDialog();
                        break;
                    case "M008":
                        //原料桶调整
                        frm_BucketStockAdjust frm08 = new frm_BucketStockAdjust();
                        // When the stock-adjustment dialog signals, ct reloads material stock with
                        // false, the same argument the M041 case passes.
                        frm08.doDelegCommon += p =>
                        {
                            if (ct != null)
                            {
                                ct.ON_CM_GetMaterialStock(false);
                            }
                        };
                        frm08.ShowDialog();
                        break;
                    case "M009":
                        //作业配备查询
                        break;
                    case "M010":
                        //订单排程
                        frm_WorkOrder frm10 = new frm_WorkOrder();
                        frm10.ShowDialog();
                        break;
                    case "M011":
                        //当前订单
                        frm_FinishWorkOrder frm11 = new frm_FinishWorkOrder();
                        frm11.ShowDialog();
                        break;
                    case "M012":
                        //下载BarCode
                        break;
                    case "M013":
                        //称量纪录查询
                        frm_Rpt_WeighingRecord frm13 = new frm_Rpt_WeighingRecord();
                        frm13.ShowDialog();
                        break;
                    case "M014":
                        //条码称量
                        frm_WeighingBarcode frm14 = new frm_WeighingBarcode();
                        frm14.ShowDialog();
                        break;
                    case "M015":
                        //错误履历查询
                        frm_Rpt_ErrorLog frm15 = new frm_Rpt_ErrorLog();
                        frm15.ShowDialog();
                        break;
                    case "M016":
                        //原料桶调整纪录查询
                        frm_Rpt_BucketStockAdjust frm16 = new frm_Rpt_BucketStockAdjust();
                        frm16.ShowDialog();
                        break;
                    case "M017":
                        //作业配备分析
                        frm_Rpt_WorkOrderCostAnalysis frm17 = new frm_Rpt_WorkOrderCostAnalysis();
                        frm17.ShowDialog();
                        break;
                    case "M018":
                        //原料桶进库纪录回传查询
                        frm_Rpt_BucketStockInRecord frm18 = new frm_Rpt_BucketStockInRecord();
                        frm18.ShowDialog();
                        break;
                    case "M019":
                        //原料供料仓数值查询
                        break;
                    case "M020":
                        //手动称量查询
                        frm_Rpt_ManualWeighingInquiry frm20 = new frm_Rpt_ManualWeighingInquiry();
                        frm20.ShowDialog();
                        break;
                    case "M021":
                        //手动称量纪录回传查询
                        break;
                    case "M022":
                        //UserAuthority 密码修改
                        frm_UserChangePassword frm22 = new frm_UserChangePassword();
                        frm22.ShowDialog();
                        break;
                    case "M023":
                        break;
                    case "M024":
                        //语言初始
                        UserAuthority.Common.Mtd.Language = "zh-CN";
                        Menu1._changeLanguage(UserAuthority.Common.Mtd.Language);
                        if (ct != null)
                        {
                            ct.ChangeLanguage(UserAuthority.Common.Mtd.Language);
                        }
                        break;
                    case "M025":
                        UserAuthority.Common.Mtd.Language = "zh-TW";
                        Menu1._changeLanguage(UserAuthority.Common.Mtd.Language);
                        if (ct != null)
                        {
                            ct.ChangeLanguage(UserAuthority.Common.Mtd.Language);
                        }
                        break;
                    case "M026":
                        UserAuthority.Common.Mtd.Language = "en-US";
                        Menu1._changeLanguage(UserAuthority.Common.Mtd.Language);
                        if (ct != null)
                        {
                            ct.ChangeLanguage(UserAuthority.Common.Mtd.Language);
                        }
                        break;
                    case "M027":
                        UserAuthority.Common.Mtd.Language = "id-ID";
                        Menu1._changeLanguage(UserAuthority.Common.Mtd.Language);
                        if (ct != null)
                        {
                            ct.ChangeLanguage(UserAuthority.Common.Mtd.Language);
                        }
                        break;
                    case "M028":
                        UserAuthority.Common.Mtd.Language = "vi-VN";
                        Menu1._changeLanguage(UserAuthority.Common.Mtd.Language);
                        if (ct != null)
                        {
                            ct.ChangeLanguage(UserAuthority.Common.Mtd.Language);
                        }
                        break;
                    case "M053":
                        UserAuthority.Common.Mtd.Language = "th-TH";
                        Menu1._changeLanguage(UserAuthority.Common.Mtd.Language);
                        if (ct != null)
                        {
                            ct.ChangeLanguage(UserAuthority.Common.Mtd.Language);
                        }
                        break;
                    case "M029":
                        //系统参数设定    
                        if (ct != null)
                        {
                            // ct opens the system and device settings dialogs itself and receives
                            // the current language. Nothing happens while ct is null.
                            ct.OnShowSystemConfig(UserAuthority.Common.Mtd.Language);
                        }
                        break;
                    case "M030":
                        //设备参数设定
                        if (ct != null)
                        {
                            ct.OnShowFactoryConfig(UserAuthority.Common.Mtd.Language);
                        }
                        break;
                    case "M031":
                        //Logout
                        bll.Logout();
                        break;
                    case "M032":
                        //Login
                        bll.Login();
                        break;
                    case "M033":
                        break;
                    case "M034":
                        //用户群组维护
                        frm_UserGroup frm34 = new frm_UserGroup();
                        frm34.ShowDialog();
                        break;
                    case "M035":
                        //用户群组授权
                        frm_GroupAuthUserWinform frm35 = new frm_GroupAuthUserWinform();
                        frm35.ShowDialog();
                        break;
                    case "M036":
                        //群组授权备份
                        break;
                    case "M037":
                        break;
                    case "M038":
                        // 用户维护
                        frm_User frm38 = new frm_User();
                        frm38.ShowDialog();
                        break;
                    case "M039":
                        // 用户群组适配
                        frm_UserGroupMapping frm039 = new frm_UserGroupMapping();
                        frm039.ShowDialog();
                        break;
                    case "M040":
                        //批次报工
                        Forms.frm_Rpt_BatchReport frm40 = new Forms.frm_Rpt_BatchReport();
                        frm40.ShowDialog();
                        break;
                    case "M041":
                        //成套加料仓备料
                        frm_TankStorageAdd formTankStorageAdd = new frm_TankStorageAdd();
                        // This case uses the same stock-reload callback as M008.
                        formTankStorageAdd.doDelegCommon += p =>
                        {
                            if (ct != null)
                            {
                                ct.ON_CM_GetMaterialStock(false);
                            }
                        };
                        formTankStorageAdd.ShowDialog();
                        break;
                    case "M042":
                        //菜单初始化
                        frm_Init frm42 = new frm_Init();
                        frm42.ShowDialog();
                        break;
                    case "M043":
                        //撒药操作
                        frm_FormulaGroup frm43 = new frm_FormulaGroup();
                        frm43.ShowDialog();
                        break;
                    case "M044":
                        //接口操作日志
                        frm_MFG_InterfaceLog frm44 = new frm_MFG_InterfaceLog();
                        frm44.ShowDialog();
                        break;
                    case "M045":
                        //pc备份还原
                        DataBackupRestore.PCDataBackRestore frm45 = new DataBackupRestore.PCDataBackRestore(Common.Mtd.Language);
                        frm45.ShowDialog();
                        break;
                    case "M046":
                        //物料维护
                        frm_Material frm46 = new frm_Material();
                        frm46.ShowDialog();
                        break;
                    case "M047":
                        Forms.ReportsForms.frm_Rpt_DataAnalyse frm47 = new Forms.ReportsForms.frm_Rpt_DataAnalyse();
                        frm47.ShowDialog();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from any menu action are shown as full exception text in a message box.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 产量点击
        /// </summary>
        void ccTitle_ccClick(string bucketNO, string WorkOrderNo, object obj)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(bucketNO))
                    return;
                // int.Parse throws on a non-numeric tank number, and the catch below logs it.
                // Empty numbers (padding tanks) and empty work orders return before this point.
                int bucketno = int.Parse(bucketNO);
                if (string.IsNullOrWhiteSpace(WorkOrderNo))
                    return;
                // The checks run in this order: tank number, then work order, then ct. The dialog
                // opens only when all three are present.
                if (ct == null)
                    return;
                // The dialog gets the work order and the parsed tank number. When it raises
                // FinishUpdate, ct reloads that work order's parameters.
                frm_ModifyParameter froObj = new frm_ModifyParameter(WorkOrderNo, bucketno);
                froObj.FinishUpdate += obj1 =>
                {
                    ct.UpdateWorkOrderParameter(WorkOrderNo);
                };
                froObj.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.改造函数加载异常);
            }
        }

        #endregion

        /// <summary>
        /// 窗体退出
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading the main window shuts down the whole application. That also ends the clock
            // task's endless loop.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 窗体关闭提示
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // While ct is null there is no state check and no confirmation, and the close goes
                // ahead.
                if (ct != null)
                {
                    // Closing is allowed only in the IDLE or SERVER_CRASH state. Any other running
                    // state blocks the close with a message.
                    if (ct.MState != RunningState.IDLE)
                    {
                        if (ct.MState != RunningState.SERVER_CRASH)
                        {

                            // FindResource throws when the key is missing. The catch then logs the
                            // error, and because e.Cancel was not yet set, the close is not
                            // blocked.
                            MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                            e.Cancel = true;

                            return;
                        }

                    }
                    // Even in the IDLE or SERVER_CRASH state the user must answer Yes. Any other
                    // answer cancels the close.
                    var dialogResult = MessageBox.Show(Application.Current.FindResource("A0051").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (dialogResult != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                    }
                    // This check runs even when the user answered No. CommType is set to 0 in
                    // Window_Loaded, so DisConnectServer is never reached from here.
                    if (systemSetting != null)
                    {
                        if (systemSetting.CommType == 1)
                        {
                            if (ct != null)
                            {
                                ct.DisConnectServer();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.改造函数加载异常);
            }
        }

        #region 功能按钮
        /// <summary>
        /// 窗口清空事件
        /// </summary>
        private void FunBtn_ClickReset()
        {
            try
            {
                // The confirmation comes before the state check. In CHECKING the user can answer
                // Yes and still nothing happens.
                var dialogResult = MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (dialogResult == MessageBoxResult.Yes)
                {
                    if (ct != null)
                    {
                        // Reset and mode switching are both ignored while the machine is in the
                        // CHECKING state.
                        if (ct.runningState != RunningState.CHECKING)
                        {
                            if (ct != null)
                            {
                                // ON_VO_SystemReset is the only action taken. The handler itself
                                // changes no window state.
                                ct.ON_VO_SystemReset();
                            }
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.改造函数加载异常);
            }
        }

        /// <summary>
        /// 窗口模式切换
        /// </summary>
        private void FunBtn_AutoManualMode()
        {
            // Does nothing, without any message, while ct is null or the machine is in the
            // CHECKING state.
            if (ct != null)
            {
                if (ct.runningState != RunningState.CHECKING)
                {
                    ct.AutoManualMode();
                }
            }
        }

        /// <summary>
        /// 订单跳转或者结束
        /// </summary>
        /// <param name="obj"></param>
        private void FunBtn_FuntionButtonClick(Object obj)
        {
            try
            {
                // Whichever switch handles the command fills orderNo and batchNum from
                // ct.CurrentWorkOrder.
                string orderNo = string.Empty;
                int batchNum = 0;

                // Only WO_Ending uses this model. It carries the order number and batch into
                // B_WorkOrder.UpdateWorkOrder.
                Model.WorkOrderModel mWorkOrderModel = new Model.WorkOrderModel();
                B_MainForm logic = null;
                // The first switch only checks preconditions. For WO_Switch it checks that jumping
                // is allowed, and for WO_Ending that a current order exists. The second switch
                // confirms with the user and then acts.
                switch (obj.ToString())
                {
                    case "WO_Switch":
                        logic = new B_MainForm();
                        // The jump permission is asked before anything is read from ct. A refusal
                        // shows an alarm and ends the handler.
                        if (logic.CanJumpOrderQueue() == false)
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();

                            return;
                        }
                        break;
                    case "WO_Ending":
                        // ct is used here without a null check. If it is null the exception is
                        // caught and logged, and no message is shown to the user.
                        orderNo = ct.CurrentWorkOrder.WorkOrderNo;
                        // The batch is read together with the order number, so the end request
                        // uses the batch that was current when the button was pressed.
                        batchNum = ct.CurrentWorkOrder.CurrentBatch;
                        if (string.IsNullOrEmpty(orderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        break;
                    default:
                        break;
                }

                switch (obj.ToString())
                {
                    case "WO_Switch":
                        // WO_Switch reads the current order again here, after the jump check, and
                        // stops if no order is active.
                        orderNo = ct.CurrentWorkOrder.WorkOrderNo;
                        batchNum = ct.CurrentWorkOrder.CurrentBatch;
                        if (string.IsNullOrEmpty(orderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        var dialogBtn = MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (dialogBtn == MessageBoxResult.No)
                        {
                            return;
                        }
                        // The jump calls UpdateWorkOrderBatch with false, while a forced end calls
                        // it with true. The database jump state is updated only after ct has been
                        // told.
                        ct.UpdateWorkOrderBatch(orderNo, batchNum, false);
                        //更新订单的跳转信息
                        logic.UpdateJumpState(orderNo);
                        // Both commands use the same confirmation key and the same
                        // completion-message key.
                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
                        break;
                    case "WO_Ending":
                        {
                            //订单强制结束
                            var dialogResult1 = MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (dialogResult1 == MessageBoxResult.No)
                            {
                                return;
                            }
                            else
                            {

                                mWorkOrderModel.WorkOrderNo = orderNo;
                                // A forced end stores the current batch as the target batch count.
                                // The list is then refreshed through the static event so every
                                // subscriber reloads.
                                mWorkOrderModel.TargetBatchNum = batchNum;
                                // B_WorkOrder stores the new target batch count. The schedule row
                                // changes only after the refresh event below.
                                var bll = new BLL.Forms.B_WorkOrder();
                                bll.UpdateWorkOrder(mWorkOrderModel);
                                ct.UpdateWorkOrderBatch(orderNo, batchNum, true);
                                B_MainForm.RefreshWorkOrderList();
                                new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.改造函数加载异常);
            }
        }
        #endregion
    }
}
