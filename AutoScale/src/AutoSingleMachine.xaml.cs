/*
 * Runs the main window for a single weighing machine. On load it starts a once-a-second clock and
 * copies the global settings into a SystemSetting. It then creates one scale control, `ct`, whose
 * type depends on FunctionType, binds the screen panels to that control's notify objects, and
 * builds the bucket and per-scale batch panels from the scale and bucket counts. A six-row
 * work-order list is reloaded from the database on a background task, on BLL and control events
 * and, when enabled, on Modbus requests; the reload posts its changes to the UI thread. Menu,
 * login and function-button handlers mostly forward to `ct`, so they need Window_Loaded to have
 * created it first. Closing is allowed only while `ct` is in its Initial or Error state.
 */
using AutoScale.Business.CustomModel;
using AutoScale.Model;
using AutoScale.UserControls;
using Common;
using CustomScale;
using SystemEnum = CustomScale.Business.Common.SystemManage.SystemEnum;
using CustomScale.Business.Common.SystemManage.SystemClass;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UserAuthority.BLL;
using UserAuthority.Model;

namespace AutoScale
{
    /// <summary>
    /// AutoSingleMachine.xaml 的交互逻辑
    /// </summary>
    public partial class AutoSingleMachine : BaseWindow
    {
        /// <summary>
        /// Scale control created in Window_Loaded; it stays null if FunctionType is neither 0 nor
        /// 1, which is why most handlers test it before use.
        /// </summary>
        private CustomTemplate ct;
        /// <summary>
        /// Set true when the alarm list window opens and false when it starts closing; the alarm
        /// polling task keeps running only while it is true.
        /// </summary>
        private bool Isopen = false;//开启报警消息框
        /// <summary>
        /// Snapshot of the global settings taken in Window_Loaded; later only OperatorID (set on
        /// login) and IsPrint (set from the print-setting override) are changed on this instance.
        /// </summary>
        CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting systemSetting;

        /// <summary>
        /// Rows shown in the work-order list; both the load and each refresh pad it to exactly six
        /// entries, adding empty models when the database returns fewer.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Business.CustomModel.WorkOrderModel> ocWorkOrderModel = new System.Collections.ObjectModel.ObservableCollection<Business.CustomModel.WorkOrderModel>();

        public AutoSingleMachine()
        {
            InitializeComponent();
            // Bound in the constructor, before Loaded, so the dongle state display follows the
            // shared notify object from the start.
            SoftDogState.DataContext = Business.Common.SystemClass.RealTimeSoftDogValue.RealTimeSoftDogNotify;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Everything below runs inside one try block, so a failure at any step is only
                // logged and the remaining setup steps are skipped.
                ErrorMsg.FontColor = UserControls.uc.CellFontColor.Red;
                LineNo.Text = "#" + Common.Mtd.MachineID;
                // The clock runs on a background task in an endless loop. Each tick marshals the
                // text update to the UI thread with a synchronous Invoke and then sleeps for one
                // second.
                Task t = new Task(delegate
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(
                            delegate
                            {
                                DateTime now = DateTime.Now;
                                EquipDate.Text = now.ToString("yyyy/MM/dd");
                                EquipTime.Text = now.ToString("HH:mm:ss");
                            }
                        ));
                        Thread.Sleep(1000);
                    }
                });
                t.Start();

                // Pads the list to six placeholder rows so the grid shows a full table before the
                // first database query returns.
                while (ocWorkOrderModel.Count < 6)
                {
                    ocWorkOrderModel.Add(new Business.CustomModel.WorkOrderModel());
                }
                dddd.ItemsSource = this.ocWorkOrderModel;
                // Static BLL events: a refresh request reloads the list with no argument, so the
                // current-order batch push inside the reload is skipped; a batch update goes
                // straight to `ct`. Until `ct` is assigned further down, the batch-update path
                // does nothing.
                BLL.B_MainForm.RefreshWorkOrder += delegate () { WorkOrderSechdule_Refresh(); };
                BLL.B_MainForm.UpdateWorkOrderBatch += delegate (string WorkOderNo, int Batch) { WorkOrderSechdule_Refresh(WorkOderNo, Batch); };

                // The first list load runs off the UI thread. On a failed connection the error box
                // is shown through the application dispatcher, because a window cannot be opened
                // from a worker thread.
                Task task = new Task(delegate
                {
                    if (!Common.Mtd.DatabaseConnectionOK)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(delegate { new WMsgBox("ERROR", "Database connection failure").ShowDialog(); }));
                        return;
                    }
                    else
                        WorkOrderSechdule_Refresh();
                });
                task.Start();

                // EachScaleBucketNum is 1 only when FunctionType is 1, and 2 for any other value.
                // The bucket and batch panels use it together with ScaleNum to decide how many
                // cells to build.
                systemSetting = new SystemSetting
                {
                    ScaleNum = Business.Common.SystemClass.SysteSetting.ScaleNum,
                    EachScaleBucketNum = Business.Common.SystemClass.SysteSetting.FunctionType == 1 ? 1 : 2,
                    BU_Code = Business.Common.SystemClass.SysteSetting.BU_Code,
                    BucketLowGaugeValue = Business.Common.SystemClass.SysteSetting.BucketLowGaugeValue,
                    ContinuousProduction = Business.Common.SystemClass.SysteSetting.ContinuousProduction,//是否连续生产模式
                    CreateBarcode = Business.Common.SystemClass.SysteSetting.CreateBarcode,
                    FoolProofing = Business.Common.SystemClass.SysteSetting.FoolProofing,
                    MachineID = Business.Common.SystemClass.SysteSetting.MachineID,
                    MESExist = Business.Common.SystemClass.SysteSetting.MESExist,
                    PrintBarcode = Business.Common.SystemClass.SysteSetting.PrintBarcode,
                    IsPrint = Business.Common.SystemClass.SysteSetting.IsPrint,
                    ScanBarcodeCOM = Business.Common.SystemClass.SysteSetting.ScanBarcodeCOM,
                    Scale2Num = Business.Common.SystemClass.SysteSetting.Scale2Num,
                    CommType = Business.Common.SystemClass.SysteSetting.CommType,
                    LastScaleNoCheck = Business.Common.SystemClass.SysteSetting.LastScaleNoCheck,
                    isAutoCheckScale = Business.Common.SystemClass.SysteSetting.isAutoCheckScale,
                    AutoCheckScaleTolerance = Business.Common.SystemClass.SysteSetting.AutoCheckScaleTolerance,
                    Language = Business.Common.SystemClass.SysteSetting.Language
                };

                // Printer entries are looked up by exact station name; FirstOrDefault yields null
                // when no entry matches, and that null is passed on to the control.
                Business.Common.SystemClass.PrintBarcode printBarcode = Business.Common.SystemClass.LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == "MMicroScale01").FirstOrDefault();
                Business.Common.SystemClass.PrintBarcode printBarcodeErr = Business.Common.SystemClass.LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == "MMicroScale01Error").FirstOrDefault();
                // Only FunctionType 1 (one bucket per scale) and 0 (two buckets per scale) create
                // a control; the member accesses that follow require `ct` to be set.
                if (Business.Common.SystemClass.SysteSetting.FunctionType == 1)
                {
                    ct = new AScaleForABarrels(printBarcode, printBarcodeErr, systemSetting);
                }
                else if (Business.Common.SystemClass.SysteSetting.FunctionType == 0)
                {
                    ct = new AScaleForTwoBarrels(printBarcode, printBarcodeErr, systemSetting);
                }

                ct.Margin = new Thickness(0, 10, 10, 10);

                // Hooks the control's callbacks back into this window: state changes reload the
                // list, batch changes record the current order, and a formula request opens the
                // chooser.
                ct.MaterialStockChange += Machine_MaterialStockChange;
                ct.WorkOrderStateChange += Machine_WorkOrderStateChange;
                ct.FormualToChoose += Machine_FormualToChoose;
                ct.WorkOrderBatchChange += Machine_WorkOrderBatchChange;

                // The control asks this window for the license result through this delegate, and
                // ct_LicenseEvent returns the answer as a bool.
                ct.LicenseEvent += ct_LicenseEvent;

                // These DataContexts are what the string binding paths in LoadBucket and
                // LoadWorkOrderBatch resolve against. Child controls added to ScaleTanks and
                // ScaleBatchQueue inherit them.
                this.ErrorMsg.DataContext = ct.Alarm;
                this.FunBtn.DataContext = ct.MachineParametersNotify;
                this.ScaleTanks.DataContext = ct.bucketRealValueNotify;
                this.ScaleBatchQueue.DataContext = ct.MeasuringRealValue;
                this.Barcode.DataContext = ct.BarcodeNotify;
                this.ErrorBarcodeGrid.DataContext = ct.BarcodeNotify;
                // Places the scale control itself into the PLC state grid.
                this.PLCStateGrid.Children.Add(ct);

                // Both builders read the bucket and scale counts from the settings snapshot and
                // add their cells to grids whose DataContext is already set above.
                LoadBucket(systemSetting);
                LoadWorkOrderBatch(systemSetting);

                #region custom funcode
                try
                {
                    // When the Modbus interface is used, a custom function-code event reloads the
                    // list and passes its argument as `objs`. With a true argument, the reload
                    // also pushes the current order's batch to `ct`.
                    if (Common.Mtd.UseModbusInterface)
                    {
                        Business.ModbusServer.CustomFunCodeRefreshWOEvent += new Business.ModbusServer.CustomFunCodeRefreshWOArgs(WorkOrderSechdule_Refresh);
                    }
                }
                catch (Exception ex)
                {
                    // A failure here is shown to the user rather than logged and does not stop the
                    // outer load.
                    MessageBox.Show(ex.Message);
                }
                #endregion
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }
        }

        /// <summary>
        /// Builds an EncryptDogMtd, runs WORunEncryptDogCheck and returns its EncryptDogState; any
        /// exception during the check gives false.
        /// </summary>
        private bool ct_LicenseEvent(object obj)
        {
            try
            {
                EncryptDogMtd ed = new EncryptDogMtd();
                ed.WORunEncryptDogCheck();
                return ed.EncryptDogState;
            }
            catch { return false; }
        }


        /// <summary>
        /// Builds the bucket panel: a header column at column 0, then one cell per bucket across
        /// all scales. With two buckets per scale, each scale's pair is stacked in rows 0 and 1 of
        /// one column.
        /// </summary>
        private void LoadBucket(SystemSetting systemSetting)
        {
            try
            {
                // Two buckets need two rows in ScaleTanks. One bucket keeps a single row but
                // reshapes the outer grid's first two rows to a 4.5 : 6.5 star ratio.
                if (systemSetting.EachScaleBucketNum == 2)
                {
                    ScaleTanks.RowDefinitions.Add(new RowDefinition());
                    ScaleTanks.RowDefinitions.Add(new RowDefinition());
                }
                else
                {
                    BucketWorkOrderGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
                    BucketWorkOrderGrid.RowDefinitions[1].Height = new GridLength(6.5, GridUnitType.Star);
                }
                ccBucket ccb;
                #region 左侧实时值控件
                // Header cells show the part-name or part-number caption and hide the bucket body.
                // With two buckets, the first header (i = 0) goes to row 1 and the second to row
                // 0. Only the row-0 branch adds a column, so this loop always adds exactly one
                // column.
                for (int i = 0; i < systemSetting.EachScaleBucketNum; i++)
                {
                    ccb = new ccBucket();
                    ccb.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ccb.OutsideThickness = new Thickness(2, 2, 0, 2);
                    ccb.InsideCornerRadius = new CornerRadius(1.5);
                    ccb.InsideThickness = new Thickness(2, 2, 1, 2);
                    ccb.showBucket = Visibility.Hidden;
                    ccb.NotshowBucket = Visibility.Visible;
                    if (Common.Mtd.ShowPartName)
                    {
                        ccb.showPartName = Visibility.Visible;
                        ccb.NotshowPartName = Visibility.Collapsed;
                    }
                    else
                    {
                        ccb.showPartName = Visibility.Collapsed;
                        ccb.NotshowPartName = Visibility.Visible;
                    }
                    ScaleTanks.Children.Add(ccb);
                    Grid.SetColumn(ccb, 0);
                    // Adjoining edges of the two stacked cells use width 1 instead of 2: the lower
                    // cell has top width 1 and the upper cell bottom width 1, so the shared seam
                    // matches the width-2 outer edges.
                    if (i % 2 == 0 && systemSetting.EachScaleBucketNum == 2)
                    {
                        ccb.OutsideThickness = new Thickness(2, 1, 0, 2);
                        Grid.SetRow(ccb, 1);
                    }
                    else
                    {
                        if (systemSetting.EachScaleBucketNum == 2)
                        {
                            ccb.OutsideThickness = new Thickness(2, 2, 0, 1);//method控件 第一行  左  上  右  下
                        }
                        else
                        {
                            ccb.OutsideThickness = new Thickness(2, 2, 0, 2);
                        }
                        ScaleTanks.ColumnDefinitions.Add(new ColumnDefinition());
                        Grid.SetRow(ccb, 0);
                    }
                }
                #endregion

                #region 右侧实时值控件
                // Bucket cells are numbered from 1 to ScaleNum × EachScaleBucketNum; for example,
                // 3 scales with 2 buckets each give buckets 1 to 6. Each cell raises
                // ccbTitle_ccClick with its number.
                for (int i = 1; i <= systemSetting.ScaleNum * systemSetting.EachScaleBucketNum; i++)
                {
                    ccb = new ccBucket();
                    ccb.ccClick += new ccBucket.OnClickEventArgs(ccbTitle_ccClick);

                    ccb.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ccb.OutsideThickness = new Thickness(2, 2, 0, 2);
                    ccb.InsideCornerRadius = new CornerRadius(1.5);
                    ccb.InsideThickness = new Thickness(2, 2, 1, 2);
                    ccb.showBucket = Visibility.Visible;
                    ccb.NotshowBucket = Visibility.Hidden;
                    ccb.showPartName = Visibility.Collapsed;
                    ccb.NotshowPartName = Visibility.Collapsed;

                    
                    // With two buckets per scale, bucket i belongs to the scale whose last bucket
                    // is ceil(i/2)×2. For example, i = 5 gives ceil(2.5)×2 = 6, which is compared
                    // with the total of 6.
                    if ((systemSetting.EachScaleBucketNum == 2 ? (int)(Math.Ceiling(i / 2.0)) * 2 : i) <= systemSetting.ScaleNum * systemSetting.EachScaleBucketNum)  //（秤数量 x 每台秤料桶数）  控件实例化没料桶 则不绑定事件
                    {
                        ccb.showBucket = Visibility.Visible;
                        // The binding paths are relative to ScaleTanks' DataContext and use a
                        // two-digit bucket number; for example, i = 7 binds to
                        // BucketRealTimeValueNotify_NO_07.LowLevel.
                        ccb.SetBinding(ccBucket.xLowLevel, $"BucketRealTimeValueNotify_NO_{i:00}.LowLevel");
                        // ShowPartName selects whether the material caption binds to MaterialName
                        // or to MaterialNo, matching the header caption chosen above.
                        if (Common.Mtd.ShowPartName)
                            ccb.SetBinding(ccBucket.xMaterialNO, $"BucketRealTimeValueNotify_NO_{i:00}.MaterialName");
                        else
                            ccb.SetBinding(ccBucket.xMaterialNO, $"BucketRealTimeValueNotify_NO_{i:00}.MaterialNo");
                        ccb.SetBinding(ccBucket.xMeasurement, $"BucketRealTimeValueNotify_NO_{i:00}.MeasuringFlag");
                        ccb.SetBinding(ccBucket.xshowBucketLock, $"BucketRealTimeValueNotify_NO_{i:00}.showBucketLock");
                        ccb.SetBinding(ccBucket.xBucketLock, $"BucketRealTimeValueNotify_NO_{i:00}.BucketNoLock");
                        ccb.SetBinding(ccBucket.xMaterialStock, $"BucketRealTimeValueNotify_NO_{i:00}.BucketNoStock");
                        ccb.SetBinding(ccBucket.xBucketType, $"BucketRealTimeValueNotify_NO_{i:00}.BucketType");
                        ccb.SetBinding(ccBucket.xWorkOrderNO, $"BucketRealTimeValueNotify_NO_{i:00}.WorkOrderNO");
                        // This is the number passed back through the click handler, which parses
                        // it as an int.
                        ccb.BucketNO = i.ToString();
                    }
                    ScaleTanks.Children.Add(ccb);
                    // Column 0 holds the headers. With two buckets, buckets 1 and 2 share column
                    // 1, buckets 3 and 4 column 2, and so on. With one bucket, bucket i sits in
                    // column i.
                    Grid.SetColumn(ccb, systemSetting.EachScaleBucketNum == 2 ? (int)(Math.Ceiling(i / 2.0)) : i);

                    // Even-numbered buckets go to the lower row. Odd-numbered buckets go to row 0
                    // and are the only ones that add a column, so one column is added per scale.
                    if (i % 2 == 0 && systemSetting.EachScaleBucketNum == 2)//（钢瓶数  % 每台称重料桶数  == 0）
                    {
                        // The last scale's cells get a right border of 2, and all others get 0;
                        // neighbours supply the left edge, so borders are not drawn twice.
                        if ((systemSetting.EachScaleBucketNum == 2 ? (int)(Math.Ceiling(i / 2.0)) * 2 : i) == systemSetting.ScaleNum * systemSetting.EachScaleBucketNum)
                        {
                            ccb.OutsideThickness = new Thickness(0, 1, 2, 2);//method控件 第二行  左  上  右  下
                        }
                        else
                        {
                            ccb.OutsideThickness = new Thickness(0, 1, 0, 2);//method控件 第二行  左  上  右  下
                        }
                        Grid.SetRow(ccb, 1);
                    }
                    else
                    {
                        // Same last-column test for the upper-row (or only-row) cell. Its bottom
                        // border is 1 when a lower cell sits beneath it, otherwise 2.
                        if ((systemSetting.EachScaleBucketNum == 2 ? (int)(Math.Ceiling(i / 2.0)) * 2 : i) == systemSetting.ScaleNum * systemSetting.EachScaleBucketNum)
                        {
                            if (systemSetting.EachScaleBucketNum == 2)
                            {
                                ccb.OutsideThickness = new Thickness(0, 2, 2, 1);//method控件 第一行  左  上  右  下
                            }
                            else
                            {
                                ccb.OutsideThickness = new Thickness(0, 2, 2, 2);//method控件 第一行  左  上  右  下
                            }
                        }
                        else
                        {
                            if (systemSetting.EachScaleBucketNum == 2)
                            {
                                ccb.OutsideThickness = new Thickness(0, 2, 0, 1);//method控件 第一行  左  上  右  下
                            }
                            else
                            {
                                ccb.OutsideThickness = new Thickness(0, 2, 0, 2);
                            }
                        }
                        ScaleTanks.ColumnDefinitions.Add(new ColumnDefinition());
                        Grid.SetRow(ccb, 0);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }
        }

        /// <summary>
        /// Builds the batch queue: one header cell at column 0, then one cell per scale in columns
        /// 1 to ScaleNum. Each scale cell is bound to its MeasuringScaleRealValue entry.
        /// </summary>
        private void LoadWorkOrderBatch(SystemSetting systemSetting)
        {
            try
            {
                // The header cell hides the scale section and is not bound to any scale value.
                ccWorkOrderBatch ccMB = new ccWorkOrderBatch();
                ccMB.OutsideTopCornerRadius = new CornerRadius(3);
                ccMB.OutsideTopThickness = new Thickness(2, 2, 0, 2);
                ccMB.InsideTopCornerRadius = new CornerRadius(1.5);
                ccMB.InsideTopThickness = new Thickness(2, 2, 1, 2);
                ccMB.OutsideBottomCornerRadius = new CornerRadius(3);
                ccMB.OutsideBottomThickness = new Thickness(2, 2, 0, 2);
                ccMB.InsideBottomCornerRadius = new CornerRadius(1.5);
                ccMB.InsideBottomThickness = new Thickness(2, 2, 1, 2);
                ccMB.showScale = Visibility.Hidden;
                ccMB.NotshowScale = Visibility.Visible;
                ScaleBatchQueue.ColumnDefinitions.Add(new ColumnDefinition());
                ScaleBatchQueue.Children.Add(ccMB);
                Grid.SetRow(ccMB, 0);
                Grid.SetColumn(ccMB, 0);
                // Each iteration adds a column before the cell is placed in it, so column i exists
                // when Grid.SetColumn(ccMB, i) runs.
                for (int i = 1; i <= systemSetting.ScaleNum; i++)
                {
                    ccMB = new ccWorkOrderBatch();
                    ScaleBatchQueue.ColumnDefinitions.Add(new ColumnDefinition());
                    ScaleBatchQueue.Children.Add(ccMB);
                    ccMB.OutsideTopCornerRadius = new CornerRadius(3);
                    ccMB.InsideTopCornerRadius = new CornerRadius(1.5);
                    ccMB.InsideTopThickness = new Thickness(1, 2, 1, 2);
                    ccMB.OutsideBottomCornerRadius = new CornerRadius(3);
                    ccMB.InsideBottomCornerRadius = new CornerRadius(1.5);
                    ccMB.InsideBottomThickness = new Thickness(1.2);
                    ccMB.showScale = Visibility.Visible;
                    ccMB.NotshowScale = Visibility.Hidden;

                    if (i <= systemSetting.ScaleNum)
                    {
                        // Only the last scale's cell draws a right border. The others leave it to
                        // their right-hand neighbour's left side of 0 and the shared inner edges.
                        if (i == systemSetting.ScaleNum)
                        {
                            ccMB.OutsideBottomThickness = new Thickness(0, 2, 2, 2);//method控件 第一行  左  上  右  下
                            ccMB.OutsideTopThickness = new Thickness(0, 2, 2, 2);//method控件 第一行  左  上  右  下
                        }
                        else
                        {
                            ccMB.OutsideTopThickness = new Thickness(0, 2, 0, 2);//method控件 第一行  左  上  右  下
                            ccMB.OutsideBottomThickness = new Thickness(0, 2, 0, 2);//method控件 第一行  左  上  右  下
                        }
                        // The paths resolve against ScaleBatchQueue's DataContext (the control's
                        // MeasuringRealValue); for example, scale 2 binds to
                        // MeasuringScaleRealValue_NO_02.Batch.
                        ccMB.SetBinding(ccWorkOrderBatch.xWorkOrderNo, $"MeasuringScaleRealValue_NO_{i:00}.WorkOrderNo");
                        ccMB.SetBinding(ccWorkOrderBatch.xBatch, $"MeasuringScaleRealValue_NO_{i:00}.Batch");
                        ccMB.SetBinding(ccWorkOrderBatch.xSetTotalValue, $"MeasuringScaleRealValue_NO_{i:00}.SetTotalValue");
                        ccMB.SetBinding(ccWorkOrderBatch.xActualTotalValue, $"MeasuringScaleRealValue_NO_{i:00}.ActualTotalValue");
                        ccMB.SetBinding(ccWorkOrderBatch.xScaleRealValue, $"MeasuringScaleRealValue_NO_{i:00}.ScaleRealValue");
                        ccMB.SetBinding(ccWorkOrderBatch.xSetWeightingValue, $"MeasuringScaleRealValue_NO_{i:00}.SetValue");
                        ccMB.SetBinding(ccWorkOrderBatch.xScaleAlarm, $"MeasuringScaleRealValue_NO_{i:00}.ScaleAlarm");
                        ccMB.SetBinding(ccWorkOrderBatch.xBatchAlarm, $"MeasuringScaleRealValue_NO_{i:00}.BatchAlarm");
                        ccMB.SetBinding(ccWorkOrderBatch.ControlLevelShowProperty, $"MeasuringScaleRealValue_NO_{i:00}.ControlLevelShow");
                    }
                    Grid.SetRow(ccMB, 0);
                    Grid.SetColumn(ccMB, i);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }
        }

        /// <summary>
        /// 刷新工单显示
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="Batch"></param>
        private void WorkOrderSechdule_Refresh(string WorkOrderNo, int Batch)
        {
            // Does nothing if the control has not been created yet, for example when a BLL event
            // arrives before Window_Loaded reaches the control setup.
            if (ct != null)
            {
                ct.UpdateWorkOrderBatch(WorkOrderNo, Batch, true);
            }
        }

        /// <summary>
        /// Can be called from the UI thread or from worker tasks. The database query runs on the
        /// calling thread, and only the collection changes are posted to the UI thread, because the
        /// collection is bound to a control.
        /// </summary>
        private void WorkOrderSechdule_Refresh(object objs = null)
        {

            try
            {
                //判断数据库是否连接，获取工单列表
                if (!Common.Mtd.DatabaseConnectionOK)
                {
                    // Shows the error on the application dispatcher, so it works from a worker
                    // thread as well.
                    Application.Current.Dispatcher.Invoke(new Action(delegate { new WMsgBox("ERROR", "Database connection failure").ShowDialog(); }));
                    return;
                }
                BLL.B_MainForm bll = new BLL.B_MainForm();
                // The DataTable is captured by the delegate below and read later on the UI thread.
                DataTable dt = bll.GetWorkOrderList();
                // This try only covers building and posting the delegate. The delegate body runs
                // later on the UI thread, where only the inner try around the batch push guards
                // the code.
                try
                {
                    Action action = delegate ()
                    {
                        // Clears and rebuilds the list in one dispatcher call. Only the first six
                        // rows are shown; any further rows are skipped, and SerialNo counts from
                        // 1.
                        ocWorkOrderModel.Clear();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i < 6)
                            {
                                // FormulaNo shows FormulaName (empty when DBNull) or FormulaCode,
                                // depending on ShowFormulaName. BatchNum must parse as an int. The
                                // foreground brush has one value for OrderState "3", another for
                                // "2", and a third for any other text.
                                ocWorkOrderModel.Add(new Business.CustomModel.WorkOrderModel
                                {
                                    SerialNo = i + 1,
                                    WorkOrderNo = dt.Rows[i]["WorkOrderNo"].ToString(),
                                    FormulaNo = Common.Mtd.ShowFormulaName ? (dt.Rows[i]["FormulaName"] != DBNull.Value ? dt.Rows[i]["FormulaName"].ToString() : string.Empty) : dt.Rows[i]["FormulaCode"].ToString(),
                                    Batch = int.Parse(dt.Rows[i]["BatchNum"].ToString()),
                                    ForegroundColor = dt.Rows[i]["OrderState"].ToString() == "3" ? new SolidColorBrush(Colors.White) : (dt.Rows[i]["OrderState"].ToString() == "2" ? new SolidColorBrush(Color.FromRgb(18, 250, 177)) : new SolidColorBrush(Color.FromRgb(230, 146, 4)))
                                });
                                #region 刷新工单信息
                                try
                                {
                                    // Pushes the row's batch to the control only when the row is
                                    // the current work order and the caller passed an argument
                                    // that converts to true. Calls with no argument never reach
                                    // this step.
                                    if (dt.Rows[i]["WorkOrderNo"].ToString() == Business.Common.SystemClass.RealTimeValue.CurrentWorkOrderNo && objs != null && Convert.ToBoolean(objs))
                                    {
                                        // 刷新工单信息
                                        if (ct != null)
                                        {
                                            ct.UpdateWorkOrderBatch(dt.Rows[i]["WorkOrderNo"].ToString(), Convert.ToInt32(dt.Rows[i]["BatchNum"].ToString()), true);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
                                }
                                #endregion
                            }
                        }
                        // Tops the list up with empty rows so the grid always has six lines.
                        while (ocWorkOrderModel.Count < 6)
                        {
                            ocWorkOrderModel.Add(new Business.CustomModel.WorkOrderModel());
                        }
                    };
                    // BeginInvoke returns without waiting, so this method can return before the
                    // list is rebuilt.
                    this.Dispatcher.BeginInvoke(action);
                }
                catch (Exception ex)
                {
                    Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Database);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Database);
            }
        }

        #region 料桶控件参数设定 -> 工单料桶批次配置初始化

        /// <summary>
        /// Raised by the control when a batch changes. With MES present the completion is reported
        /// first. Then the order and batch are stored in RealTimeValue, which the list refresh
        /// compares against and the Ending log reads as its old value.
        /// </summary>
        private void Machine_WorkOrderBatchChange(string workOrderNo, int Batch)
        {
            try
            {
                #region MES批次完成
                // If the MES call throws, the catch below runs and RealTimeValue keeps its
                // previous order and batch.
                if (Common.Mtd.MESExist)
                {
                   Forms.Class1 MESAPICLASS = new Forms.Class1();
                    MESAPICLASS.MicroScale_BatchComplete(workOrderNo, Batch);
                }
                #endregion
                Business.Common.SystemClass.RealTimeValue.CurrentWorkOrderNo = workOrderNo;
                Business.Common.SystemClass.RealTimeValue.CurrentBatch = Batch;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }
        }

        /// <summary>
        /// Opens the manual formula chooser as a modal dialog. The handler is attached before
        /// ShowDialog, which blocks until the dialog closes.
        /// </summary>
        private void Machine_FormualToChoose(object obj)
        {
            try
            {
                Forms.frm_ManualChooseFormula frm = new Forms.frm_ManualChooseFormula();
                frm.FormulaChoosed += delegate (FormulaEntryParamModel fe)
            {
                // Copies the chosen formula entry into the detail model the control expects; both
                // BucketNo and ConduitNo take the entry's BucketNo.
                CustomScale.Business.CustomModel.FormulaDetailModel fdl = new CustomScale.Business.CustomModel.FormulaDetailModel();
                fdl.ID = fe.ParamID;
                fdl.FormulaNo = fe.FormulaCode;
                fdl.BucketNo = fe.BucketNo;
                fdl.ConduitNo = fe.BucketNo;
                fdl.MaterialNo = fe.MaterialNo;
                fdl.SetValue = fe.MaterialWeight;
                fdl.Speed1 = fe.Speed1;
                fdl.Speed2 = fe.Speed2;
                fdl.Speed3 = fe.Speed3;
                fdl.Inch = fe.Inching;
                fdl.Drop = fe.DropDiff;
                fdl.Tolerance = fe.Tolerance;
                // ConduitSerialNo comes from the last two characters of BucketNo, for example
                // "B07" gives 7. An empty BucketNo gives 0, and a BucketNo of one character is
                // read whole. ConduitNo is copied from BucketNo.
                fdl.ConduitSerialNo = int.Parse(string.IsNullOrEmpty(fdl.BucketNo) ? "0" : Math.Ceiling(decimal.Parse(fdl.BucketNo.Substring(Math.Max(0, fdl.BucketNo.Length - 2)))).ToString());
                // The formula goes to the control only if it exists.
                if (ct != null) //选择的配方信息发送至控件
                    ct.ON_CM_FormulaWrite(fdl);
            };
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }
        }

        /// <summary>
        /// A work-order state change from the control reloads the list without an argument, so no
        /// batch is pushed back to the control.
        /// </summary>
        private void Machine_WorkOrderStateChange(object obj)
        {
            WorkOrderSechdule_Refresh();
        }

        private void Machine_MaterialStockChange(object obj)
        {
        }
        #endregion

        /// <summary>
        /// Opens the parameter editor for a clicked bucket. It needs a non-blank bucket number, a
        /// non-blank work order and an existing control. The bucket number is parsed before the
        /// work order is checked, so a non-numeric number is only logged.
        /// </summary>
        private void ccbTitle_ccClick(string BucketNO, string WorkOrderNo, object obj)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(BucketNO)) return;
                int bucketNo = int.Parse(BucketNO);
                if (string.IsNullOrWhiteSpace(WorkOrderNo)) return;
                if (ct == null) return;
                Forms.frm_ModifyParameter fmpmt = new Forms.frm_ModifyParameter(WorkOrderNo, bucketNo);
                // When the editor reports a finished update, the control reloads the parameters of
                // that work order.
                fmpmt.FinishUpdate += delegate (object obj1)
                {
                    //update work order parameter
                    ct.UpdateWorkOrderParameter(WorkOrderNo);
                };
                fmpmt.ShowDialog();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }
        }

        /// <summary>
        /// Skipped in the designer. The fingerprint flags are copied into UserAuthority before
        /// Login so that the login uses them. deleg1 is registered for both the check and the init
        /// callbacks, so the same permission logic runs in both cases.
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    UserAuthority.Common.Mtd.IsUseFinger = Common.Mtd.IsUseFinger;
                    UserAuthority.Common.Mtd.IsFingerLogin = Common.Mtd.IsFingerLogin;
                    B_Api bapi = new B_Api();
                    bapi.SetFormAuthCheckDelegentEvent(deleg1);
                    bapi.SetFormAuthInitDelegentEvent(deleg1);
                    Menu1.MenuLoad();
                    bapi.Login();
                    // Base-class step run after login.
                    OnMenuInitLoad();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.ToString());
            }
        }

        /// <summary>
        /// 用户权限控件显示
        /// </summary>
        /// <param name="p"></param>
        private void deleg1(string[] p)
        {
            try
            {
                B_Api Api = new B_Api();
                // The operator name is stored on the same SystemSetting instance that was passed
                // to the control's constructor.
                systemSetting.OperatorID = UserAuthority.Common.Mtd.UserName;
                List<AuthModel> ListAuth2 = Api.GetAuthByMenuNo("M037");

                bool HasWMonit = false;
                foreach (AuthModel am in ListAuth2)
                {
                    if (am.AuthNo.Trim() == "WMonit")
                    {
                        HasWMonit = true;
                        break;
                    }
                }
                // The "WMonit" right decides what ControlIsShow receives. It is false when the
                // user's list lacks the right, including an empty list.
                ct.ControlIsShow(HasWMonit);

                bool HasFMonit = false;
                foreach (AuthModel am in ListAuth2)
                {
                    if (am.AuthNo.Trim() == "FMonit")
                    {
                        HasFMonit = true;
                        break;
                    }
                }
                // The "FMonit" right enables or disables the whole bucket panel, and with it the
                // bucket click that opens the parameter editor.
                ScaleTanks.IsEnabled = HasFMonit;
            }
            catch
            {
                // Rethrows unchanged, so the caller of the permission callback sees the original
                // exception.
                throw;
            }
        }

        /// <summary>
        /// 登录后初始化权限
        /// </summary>
        /// <param name="pMenuNo"></param>
        /// <param name="pListAuth"></param>
        private void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth)
        {
            // Forwards to the base-class handler unchanged.
            OnMenuClickEvent(pMenuNo, pListAuth);
        }

        protected override void OnChangeLanguage(string LanguageCode)
        {
            // Passes the language code to the menu control.
            Menu1._changeLanguage(LanguageCode);
        }

        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            Menu1_AfterMenuClick(MenuCode);
        }

        /// <summary>
        /// Updates IsPrint on the settings instance that was handed to the control.
        /// </summary>
        protected override void OnChangePrintSetting(bool IsPrint)
        {
            this.systemSetting.IsPrint = IsPrint;
        }


        /// <summary>
        /// Maps menu codes to actions. Unknown codes are ignored, and "UserLogin" only refreshes
        /// the function buttons, without using the control.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    if (ct != null)
                        ct.GetMaterialBucket();
                    break;
                case "FactoryParaConf":
                    if (ct != null)
                        ct.OnShowFactoryConfig(UserAuthority.Common.Mtd.Language);
                    break;
                case "BucketStock":
                    if (ct != null)
                        ct.ON_CM_GetMaterialStock(false);
                    break;
                case "UserLogin":
                    this.FunBtn.SetButtonStatus();
                    break;
                case "SystemConfig":
                    if (ct != null)
                        ct.OnShowSystemConfig(UserAuthority.Common.Mtd.Language);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unloading this window shuts down the whole application.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            //强制退出进程
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Closing is cancelled while the control is in any state other than Initial or Error, and
        /// otherwise needs a Yes confirmation. When CommType is 1 the control's server connection
        /// is closed before the window goes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Without a control there is no prompt and closing goes ahead.
                if (ct != null)
                {
                    if (ct.MState != CustomScale.Business.Common.SystemManage.SystemEnum.RunningState.Initial && ct.MState != CustomScale.Business.Common.SystemManage.SystemEnum.RunningState.Error)
                    {
                        MessageBox.Show(System.Windows.Application.Current.FindResource("A0050").ToString());
                        e.Cancel = true;
                        return;
                    }
                    MessageBoxResult result = MessageBox.Show(System.Windows.Application.Current.FindResource("A0051").ToString() + "?", System.Windows.Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (systemSetting != null)
                    {
                        if (systemSetting.CommType == 1)
                        {
                            if (ct != null)
                                ct.DisConnectServer();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here is only logged; e.Cancel stays unset, so the window still
                // closes.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }

        }

        /// <summary>
        /// After confirmation, resets the system and writes the operation log. Nothing happens when
        /// there is no control or it is in ManualScale.
        /// </summary>
        private void FunBtn_ClickReset()
        {
            try
            {
                MessageBoxResult result = MessageBox.Show(System.Windows.Application.Current.FindResource("A0048").ToString() + "?", System.Windows.Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    if (ct != null && ct.runningState != SystemEnum.RunningState.ManualScale)
                    {
                        if (ct != null)
                        {
                            ct.ON_VO_SystemReset();
                            ct.AddOperationLogs();
                        }
                    }                   
                    else
                        return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }
        }


        /// <summary>
        /// Forwards the auto/manual request to the control unless it is missing or in ManualScale.
        /// </summary>
        private void FunBtn_AutoManualMode()
        {
            if (ct != null && ct.runningState != SystemEnum.RunningState.ManualScale)
            {
                ct.AutoManualMode();
            }
        }


        //面板上的Switch 和Finish按钮
        private void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {
                // The button code arrives as `obj`'s text. Both work-order actions take the order
                // number and batch from the control's current work order, and stop with an alarm
                // when the number is empty.
                string WONO = string.Empty;
                int Batch = 0;
                switch (obj.ToString())
                {
                    case "WO_Switch":
                        // Switching is refused when BLL reports that the order queue cannot be
                        // jumped.
                        if (!new BLL.B_MainForm().CanJumpOrderQueue())
                        {
                            new WMsgBox("ALARM", System.Windows.Application.Current.FindResource("A0044").ToString()).ShowDialog();
                            return;
                        }
                        WONO = ct.CurrentWorkOrder.WorkOrderNo;
                        Batch = ct.CurrentWorkOrder.CurrentBatch;
                        if (string.IsNullOrEmpty(WONO))
                        {
                            new WMsgBox("ALARM", System.Windows.Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        if (MessageBox.Show(System.Windows.Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;

                        // Passes false as the third argument, where the other callers pass true,
                        // and then marks the order's jump state in the database.
                        ct.UpdateWorkOrderBatch(WONO, Batch, false);
                        new BLL.B_MainForm().UpdateJumpState(WONO);
                        // The log is one header entry plus one field entry each for the order
                        // number and the batch. A logging failure is only logged and does not stop
                        // the success message.
                        try
                        {
                            List<OperationLog> listOperationLog = new List<OperationLog>();
                            OperationLog OperationLog = new OperationLog();
                            OperationLog.Operator = UserAuthority.Common.Mtd.UserNickName;
                            OperationLog.OperatingForm = "W1192";
                            OperationLog.OperatingType = "W1077";
                            OperationLog.OperatingTime = DateTime.Now;
                            OperationLog temp = new OperationLog();
                            temp.Field = "W0084";
                            temp.NewValue = WONO;
                            listOperationLog.Add(temp);
                            temp = new OperationLog();
                            temp.Field = "W0101";
                            temp.NewValue = Batch.ToString();
                            listOperationLog.Add(temp);
                            new BLL.Forms.B_OperationLog().AddOperationLogs(listOperationLog, OperationLog);
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
                        }
                        new WMsgBox("Message", System.Windows.Application.Current.FindResource("A0047").ToString()).ShowDialog();
                        break;
                    case "WO_Ending":
                        WONO = ct.CurrentWorkOrder.WorkOrderNo;
                        Batch = ct.CurrentWorkOrder.CurrentBatch;
                        if (string.IsNullOrEmpty(WONO))
                        {
                            new WMsgBox("ALARM", System.Windows.Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        if (MessageBox.Show(System.Windows.Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;
                        //更新工单
                        Model.WorkOrderModel WOM = new Model.WorkOrderModel();
                        WOM.WorkOrderNo = WONO;
                        WOM.TargetBatchNum = Batch;
                        BLL.Forms.B_WorkOrder b_Workorder = new BLL.Forms.B_WorkOrder();
                        b_Workorder.UpdateWorkOrder(WOM);
                        ct.UpdateWorkOrderBatch(WONO, Batch, true);
                        try
                        {
                            List<OperationLog> listOperationLog1 = new List<OperationLog>();
                            OperationLog OperationLog1 = new OperationLog();
                            OperationLog1 = new OperationLog();
                            OperationLog1.Operator = UserAuthority.Common.Mtd.UserNickName;
                            OperationLog1.OperatingForm = "W1192";
                            OperationLog1.OperatingType = "W1078";
                            OperationLog1.OperatingTime = DateTime.Now;
                            OperationLog temp1 = new OperationLog();
                            temp1.Field = "W0084";
                            temp1.NewValue = WONO;
                            listOperationLog1.Add(temp1);
                            temp1 = new OperationLog();
                            temp1.Field = "W0101";
                            // The old batch comes from RealTimeValue, which
                            // Machine_WorkOrderBatchChange last set, while the new batch comes
                            // from the control.
                            temp1.OldValve = Business.Common.SystemClass.RealTimeValue.CurrentBatch.ToString();
                            temp1.NewValue = Batch.ToString();
                            listOperationLog1.Add(temp1);
                            new BLL.Forms.B_OperationLog().AddOperationLogs(listOperationLog1, OperationLog1);
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
                        }
                        // The static refresh request lets subscribers, including this window,
                        // reload the work-order list.
                        BLL.B_MainForm.RefreshWorkOrderList();
                        new WMsgBox("Message", System.Windows.Application.Current.FindResource("A0047").ToString()).ShowDialog();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
            }
        }


        /// <summary>
        /// Opens the alarm list over the batch queue area. It uses the queue's offset within Grid
        /// as Left and Top and copies its actual size, rounded to whole units.
        /// </summary>
        private void AlarmListBtn_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Isopen = true;
            Point p = this.ScaleBatchQueue.TranslatePoint(new Point(0, 0), this.Grid);
            MachineAlarmList mal = new MachineAlarmList(ct);
            mal.Closing += new CancelEventHandler(this.mal_Closing);
            mal.WindowStartupLocation = WindowStartupLocation.Manual;
            mal.Left = p.X;
            mal.Top = p.Y;
            mal.Height = Convert.ToInt64(this.ScaleBatchQueue.ActualHeight);
            mal.Width = Convert.ToInt64(this.ScaleBatchQueue.ActualWidth);

            // While Isopen stays true, a background task rebinds the alarm list every 500 ms and
            // logs any exception that occurs while binding.
            Task t = new Task(delegate
            {
                while (Isopen)
                {
                    try
                    {
                        mal.OpcBindAlarmLists();
                        Thread.Sleep(500);
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.User);
                    }
                }
            });
            t.Start();

            // ShowDialog blocks here until the alarm list closes; its Closing handler clears
            // Isopen, and the polling task then stops.
            mal.ShowDialog();
        }

        private void mal_Closing(object sender, CancelEventArgs e)
        {
            this.Isopen = false;
        }
    }
}
