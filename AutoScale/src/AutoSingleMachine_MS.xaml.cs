/*
 * Runs the single-machine weighing station window that has an online manual scale attached.
 * Window_Loaded builds a CustomTemplate for one or two buckets per scale, chosen by
 * SysteSetting.FunctionType. It gives that template a SystemSetting built from SysteSetting, then
 * cross-wires the template's events with a ManualScalePCMS instance and with the window's refresh
 * handlers. The bucket and batch grids are then built in code, and each cell is bound by a
 * numbered property path to the template's notify objects. The work-order list is read from
 * B_MainForm.GetWorkOrderList and copied into ocWorkOrderModel on the UI thread. Menu actions,
 * function buttons and window closing mostly forward to ct, so Window_Loaded must run before any
 * of them can do their work.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using Common;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using UserAuthority.BLL;
using AutoScale.Forms;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using CustomScale;
using AutoScale.Model;
using static AutoScale.UserControls.uc;
using System.Xml.Linq;
using System.Windows.Controls;
using System.ComponentModel;
using AutoScale.Business.StationUI.OnLineManual;
using AutoScale.UserControls;
using System.Windows.Media;
using AutoScale.Business.CustomModel;
using CustomScale.Business.Common.SystemManage.SystemClass;
using System.Threading.Tasks;
using SystemEnum = CustomScale.Business.Common.SystemManage.SystemEnum;
using System.Windows.Media.Animation;
using System.Threading;
using AutoScale.Email;
using System.Windows.Input;

namespace AutoScale
{
    /// <summary>
    /// AutoSingleMachine_MS.xaml 的交互逻辑
    /// </summary>
    public partial class AutoSingleMachine_MS : BaseWindow
    {
        /// <summary>
        /// Scale template created in Window_Loaded from SysteSetting.FunctionType; it stays null
        /// until then, which is why most handlers test it before use.
        /// </summary>
        private CustomTemplate ct;
        /// <summary>
        /// Settings object built once in Window_Loaded and passed to the template's constructor;
        /// deleg1 and OnChangePrintSetting later write OperatorID and IsPrint into this same
        /// instance.
        /// </summary>
        private CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting systemSetting;
        /// <summary>
        /// Online manual-scale controller, created in Window_Loaded only for the
        /// MSBucket/MSScaleType combinations handled there.
        /// </summary>
        private ManualScalePCMS manualScalePCMS;
        /// <summary>
        /// Rows shown in the work-order list control dddd; it is cleared and refilled on the UI
        /// thread by WorkOrderSechdule_Refresh.
        /// </summary>
        private ObservableCollection<AutoScale.Business.CustomModel.WorkOrderModel> ocWorkOrderModel = new ObservableCollection<AutoScale.Business.CustomModel.WorkOrderModel>(); 

        public AutoSingleMachine_MS()
        {
            InitializeComponent();
            // The soft-dog status indicator binds to the shared RealTimeSoftDogNotify object, so
            // it shows license state from the moment the window exists, before Window_Loaded runs.
            SoftDogState.DataContext = RealTimeSoftDogValue.RealTimeSoftDogNotify;
        }
        #region 布局初始化事件及方法
        /// <summary>
        /// Builds the whole station UI: clock, work-order list, scale template, manual-scale
        /// wiring, bucket and batch grids, and then the Modbus hook; an exception outside the inner
        /// try blocks stops the remaining steps and is only logged.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ErrorMsg.FontColor = uc.CellFontColor.Red;
                // The machine number is shown with a leading '#', for example MachineID 3 is shown
                // as "#3".
                LineNo.Text = "#" + Mtd.MachineID;//线号

                //实时显示时间
                Task TimerT = new Task(new Action(delegate
                {
                    // Endless loop on a background task; it never exits, so the clock keeps
                    // ticking for the life of the process.
                    while (true)
                    {
                        // Dispatcher.Invoke blocks this background loop until the UI thread has
                        // written the date and time, so each tick is shown before the one-second
                        // sleep starts.
                        GridTime.Dispatcher.Invoke(new Action(delegate
                        {
                            DateTime dtime = DateTime.Now;
                            EquipDate.Text = dtime.ToString("yyyy/MM/dd");
                            EquipTime.Text = dtime.ToString("HH:mm:ss");
                        }));
                        Thread.Sleep(1000);
                    }
                }));
                TimerT.Start();

                #region [工单列表初始化]
                //初始化6个工单
                while (ocWorkOrderModel.Count < 6) ocWorkOrderModel.Add(new AutoScale.Business.CustomModel.WorkOrderModel());
                // Six blank rows are bound before any data arrives, so the list shows an empty
                // grid at once; the first refresh clears them and pads to four rows instead.
                dddd.ItemsSource = ocWorkOrderModel;
                // These are static events on B_MainForm, so any part of the program raising them
                // refreshes this window; a parameterless raise rebuilds the list, and a raise with
                // order number and batch is passed to the template.
                B_MainForm.RefreshWorkOrder += new B_MainForm.ParamEventArgs(delegate ()
                    {
                        WorkOrderSechdule_Refresh();
                    });
                B_MainForm.UpdateWorkOrderBatch += new B_MainForm.UpdateWorkOrderBatchEventArgs(delegate (string WorkOderNo, int Batch)
                    {
                        WorkOrderSechdule_Refresh(WorkOderNo, Batch);
                    });
                // The first database read runs off the UI thread so loading does not wait on it;
                // when the connection flag is false, an error box is shown on the UI thread and no
                // list is loaded.
                Task TaskWorkOrder = new Task(new Action(delegate ()
                {
                    if (Mtd.DatabaseConnectionOK == false)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate()
                        {
                            WMsgBox w = new WMsgBox("ERROR", "Database connection failure");
                            w.ShowDialog();
                        }));
                    }
                    else
                        WorkOrderSechdule_Refresh();
                }));
                TaskWorkOrder.Start();
                #endregion

                #region 初始化界面及查询数据与实时读取
                // EachScaleBucketNum is 1 only when FunctionType is 1 and 2 for every other value;
                // LoadBucket uses it to decide the row layout and the bucket count (ScaleNum times
                // this value).
                systemSetting = new CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting()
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
                    CommType = SysteSetting.CommType,
                    LastScaleNoCheck = SysteSetting.LastScaleNoCheck,
                    isAutoCheckScale = SysteSetting.isAutoCheckScale,
                    AutoCheckScaleTolerance = SysteSetting.AutoCheckScaleTolerance,
                    OnLineManualScaleType = Mtd.OnLineManualScaleType,
                    Language = SysteSetting.Language
                };

                // Barcode print settings for the normal and error labels are looked up by station
                // name; FirstOrDefault yields null when the device XML lists no such station, and
                // that null is passed on to the template.
                Business.Common.SystemClass.PrintBarcode pb = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == "MMicroScale01").FirstOrDefault();
                Business.Common.SystemClass.PrintBarcode pbError = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == "MMicroScale01Error").FirstOrDefault();
                    // FunctionType 1 selects the one-bucket template and 0 the two-bucket
                    // template; ct is created only for these two values.
                    if (SysteSetting.FunctionType == 1)
                {
                    ct = new CustomScale.AScaleForABarrels(pb, pbError, systemSetting);
                }
                else if (SysteSetting.FunctionType == 0)
                {
                    ct = new CustomScale.AScaleForTwoBarrels(pb, pbError, systemSetting);
                }

                ct.Margin = new Thickness(0, 10, 10, 10);
                // The handlers are attached right after construction and before the template is
                // placed in the visual tree, so every event the template raises afterwards reaches
                // this window.
                ct.MaterialStockChange += new CustomTemplate.MaterialStockChangeEventArgs(Machine_MaterialStockChange);
                ct.WorkOrderStateChange += new CustomTemplate.WorkOrderStateChangeEventArgs(Machine_WorkOrderStateChange);
                ct.FormualToChoose += new CustomTemplate.ButtonActionEventArgs(Machine_FormualToChoose);
                ct.WorkOrderBatchChange += new CustomTemplate.WorkOrderBatchChangeEventArgs(Machine_WorkOrderBatchChange);
                ct.LicenseEvent += ct_LicenseEvent;

                // These DataContexts are the roots that the numbered binding paths in LoadBucket
                // and LoadWorkOrderBatch resolve against, because the generated cells are children
                // of ScaleTanks and ScaleBatchQueue.
                ErrorMsg.DataContext = ct.Alarm;
                FunBtn.DataContext = ct.MachineParametersNotify;
                ScaleTanks.DataContext = ct.bucketRealValueNotify;
                ScaleBatchQueue.DataContext = ct.MeasuringRealValue;
                Barcode.DataContext = ct.BarcodeNotify;

                //初始化在线手动秤相关
                try
                {
                    // Only a station without an MS bucket builds a manual-scale controller: type 0
                    // uses the small model and type 1 the large one, both under station name
                    // "MMicroScale01".
                    if(Mtd.MSBucket==false&& Mtd.MSScaleType == 0)
                        manualScalePCMS = new ManualScalePCMS_Little("MMicroScale01");
                    else if(Mtd.MSBucket == false && Mtd.MSScaleType == 1)
                        manualScalePCMS = new ManualScalePCMS_Big("MMicroScale01");

                    // Requests from the template (weigh parameters, order detail, start, barcode
                    // print) are served by the manual-scale controller, while batch changes and
                    // resets come back to this window.
                    ct.MSWeightParamsEvent += manualScalePCMS.GetMSWeightParams;
                    // The template passes its order as an untyped object, and the lambda casts it
                    // to the manual-PC work-order model; an object of another type throws
                    // InvalidCastException here.
                    ct.MSGetWorkOrderDetailEvent += wom => manualScalePCMS.GetWorkOrderDetail((AutoScale.Model.ManualPC.WorkOrderModel)wom);
                    ct.MSStartWeighingEvent += manualScalePCMS.MeteringStart;
                    ct.MSWorkOrderBatchChangeEvent += new CustomTemplate.MSWorkOrderBatchChangeEventArgs(MSWorkOrderBatchChange);
                    ct.MSResetEvent += new CustomTemplate.MSResetEventArgs(MSReset);
                    ct.WorkOrderBarcodePrintEvent += manualScalePCMS.BarcodePrintInfo;

                    // The opposite direction: batch completion and completed-barcode printing on
                    // the manual scale are reported back into the template.
                    manualScalePCMS.BatchComppleteEvent += ct.MSScaleBatchComplete;
                    manualScalePCMS.PrintCompleteBarcodeEvent += new ManualScalePCMS.PrintCompleteBarcodeEventArgs(ct.PrintCompleteBarcode);
                    // QueueChange is static, so a queue change on any ManualScalePCMS instance
                    // refreshes this window's work-order list.
                    ManualScalePCMS.QueueChange += WorkOrderSechdule_Refresh;

                    // The info panel binds to the static current-state object of the manual scale;
                    // with part names enabled, its material field is bound to MaterialName instead
                    // of its default.
                    ManualScaleInfo.DataContext = ManualScalePCMS.CurrentWorkOrder.CurrentState;
                    if (Mtd.ShowPartName)
                    {
                        ManualScaleInfo.SetBinding(ucManualScaleInfo.MaterialNoProperty, new System.Windows.Data.Binding("MaterialName"));
                        ManualScaleInfo.showPartName = Visibility.Visible;
                        ManualScaleInfo.NotshowPartName = Visibility.Collapsed;
                    }
                    else
                    {
                        ManualScaleInfo.showPartName = Visibility.Collapsed;
                        ManualScaleInfo.NotshowPartName = Visibility.Visible;
                    }
                }
                catch(Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
                }
              

                // The template goes into the visual tree only after all of its wiring is done; any
                // exception from the manual-scale block above is logged, and loading continues
                // here.
                PLCStateGrid.Children.Add(ct);

                // The grids are built only after their DataContexts were set, so the path bindings
                // created inside resolve as soon as the cells are added.
                LoadBucket(systemSetting);
                LoadWorkOrderBatch(systemSetting);
                #endregion

                try
                {
                    // With the Modbus interface enabled, a custom function code from the Modbus
                    // server also triggers a work-order list refresh.
                    if (Mtd.UseModbusInterface == true)  //获取工单列表
                    {
                        Business.ModbusServer.CustomFunCodeRefreshWOEvent += WorkOrderSechdule_Refresh;
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
         
            }
            catch (Exception ex)
            {
                // Failures here are only written to the function log; the window stays open with
                // whatever parts were built before the exception.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }

        /// <summary>
        /// license事件
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool ct_LicenseEvent(object obj)
        {
            try
            {
                // Runs a fresh dongle check on every call from the template and returns its state.
                EncryptDogMtd encryptDog = new EncryptDogMtd();
                //加密狗检查
                encryptDog.WORunEncryptDogCheck();
                return encryptDog.EncryptDogState;
            }
            catch
            {
                // Any exception during the check is reported as an invalid license instead of
                // being passed to the template.
                return false;
            }
        }


        /// <summary>
        /// 加载水桶相关信息
        /// </summary>
        /// <param name="systemSetting"></param>
        private void LoadBucket(CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting systemSetting)
        {
            try
            {
                // LoadBucket builds the ScaleTanks grid: one title column (column 0), then one
                // column per scale for two buckets or one column per bucket for one. In two-bucket
                // mode, two rows hold odd buckets on top and even buckets below.
                if (systemSetting.EachScaleBucketNum == 2)//两个水桶循环添加
                {
                    this.ScaleTanks.RowDefinitions.Add(new RowDefinition());
                    this.ScaleTanks.RowDefinitions.Add(new RowDefinition());
                }
                else
                {
                    // With one bucket per scale, the outer grid gives the bucket area less height
                    // (4.5 of 11 star units) and the work-order area more (6.5).
                    this.BucketWorkOrderGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
                    this.BucketWorkOrderGrid.RowDefinitions[1].Height = new GridLength(6.5, GridUnitType.Star);
                }
                // Title cells hide the bucket graphic and show the caption side; they do not
                // subscribe to ccClick, so clicking them opens nothing.
                for (int i = 0; i < systemSetting.EachScaleBucketNum; i++)
                {
                    ccBucket ccb = new ccBucket();
                    ccb.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ccb.OutsideThickness = new Thickness(2, 2, 0, 2);
                    ccb.InsideCornerRadius = new CornerRadius(1.5);
                    ccb.InsideThickness = new Thickness(2, 2, 1, 2);
                    ccb.showBucket = System.Windows.Visibility.Hidden;
                    ccb.NotshowBucket = System.Windows.Visibility.Visible;

                    if (Mtd.ShowPartName)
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

                    // In two-bucket mode, title cell 0 goes to the lower row and cell 1 to the
                    // upper row. Only the upper cell adds a column, so both share column 0.
                    if (i % 2 == 0 && systemSetting.EachScaleBucketNum == 2)
                    {
                        ccb.OutsideThickness = new Thickness(2, 1, 0, 2);
                        Grid.SetRow(ccb, 1);
                    }
                    else
                    {
                        if (systemSetting.EachScaleBucketNum == 2)
                        {
                            ccb.OutsideThickness = new Thickness(2, 2, 0, 1);
                        }
                        else
                        {
                            ccb.OutsideThickness = new Thickness(2, 2, 0, 2);
                        }

                        ScaleTanks.ColumnDefinitions.Add(new ColumnDefinition());
                        Grid.SetRow(ccb, 0);
                    }
                }
                // One cell per physical bucket, numbered from 1. For example, ScaleNum 3 with two
                // buckets gives i = 1..6 in columns 1,1,2,2,3,3, with odd i in row 0 and even i in
                // row 1.
                for (int i = 1; i <= systemSetting.ScaleNum * systemSetting.EachScaleBucketNum; i++)
                {
                    ccBucket ccb = new ccBucket();
                    // Only these bucket cells react to clicks; ccbTitle_ccClick receives the
                    // BucketNO set below together with the bound work-order number.
                    ccb.ccClick += new ccBucket.OnClickEventArgs(ccbTitle_ccClick);
                    ccb.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ccb.OutsideThickness = new Thickness(2, 2, 0, 2);
                    ccb.InsideCornerRadius = new CornerRadius(1.5);
                    ccb.InsideThickness = new Thickness(2, 2, 1, 2);
                    ccb.showBucket = System.Windows.Visibility.Visible;
                    ccb.NotshowBucket = System.Windows.Visibility.Hidden;
                    ccb.showPartName = Visibility.Collapsed;
                    ccb.NotshowPartName = Visibility.Collapsed;

                    // In two-bucket mode i is rounded up to the even number that ends its column
                    // (i=5 gives 6) before comparing with the total bucket count; in one-bucket
                    // mode i is compared directly.
                    if ((systemSetting.EachScaleBucketNum == 2 ? ((int)Math.Ceiling((double)i / 2) * 2) : i) <= systemSetting.ScaleNum * systemSetting.EachScaleBucketNum)
                    {
                        ccb.showBucket = System.Windows.Visibility.Visible;
                        // Paths are zero-padded to two digits against ScaleTanks' DataContext,
                        // e.g. bucket 7 binds "BucketRealTimeValueNotify_NO_07.LowLevel" and
                        // bucket 12 binds "…_NO_12.LowLevel".
                        ccb.SetBinding(ccBucket.xLowLevel, String.Format("BucketRealTimeValueNotify_NO_{0:00}.LowLevel", i));
                        if (Mtd.ShowPartName)
                            ccb.SetBinding(ccBucket.xMaterialNO, String.Format("BucketRealTimeValueNotify_NO_{0:00}.MaterialName", i));
                        else
                            ccb.SetBinding(ccBucket.xMaterialNO, String.Format("BucketRealTimeValueNotify_NO_{0:00}.MaterialNo", i));
                        ccb.SetBinding(ccBucket.xMeasurement, String.Format("BucketRealTimeValueNotify_NO_{0:00}.MeasuringFlag", i));
                        ccb.SetBinding(ccBucket.xshowBucketLock, String.Format("BucketRealTimeValueNotify_NO_{0:00}.showBucketLock", i));
                        ccb.SetBinding(ccBucket.xBucketLock, String.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketNoLock", i));
                        ccb.SetBinding(ccBucket.xMaterialStock, String.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketNoStock", i));
                        ccb.SetBinding(ccBucket.xBucketType, String.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketType", i));
                        ccb.SetBinding(ccBucket.xWorkOrderNO, String.Format("BucketRealTimeValueNotify_NO_{0:00}.WorkOrderNO", i));
                        // The bucket number as text is what ccbTitle_ccClick parses back to an
                        // int.
                        ccb.BucketNO = i.ToString();
                    }
                    ScaleTanks.Children.Add(ccb);

                    // Two-bucket mode puts each pair of buckets in one column, ceil(i/2): buckets
                    // 1 and 2 in column 1, buckets 3 and 4 in column 2, and so on.
                    Grid.SetColumn(ccb, (systemSetting.EachScaleBucketNum == 2 ? (int)Math.Ceiling((double)i / 2) : i));
                    // Thickness is (left, top, right, bottom). Cells drop their left border
                    // because the neighbour to the left already draws one, and stacked cells use 1
                    // on the shared edge so the two halves add up to 2.
                    if (i % 2 == 0 && systemSetting.EachScaleBucketNum == 2)
                    {
                        if ((systemSetting.EachScaleBucketNum == 2 ? ((int)Math.Ceiling((double)i / 2) * 2) : i) == systemSetting.ScaleNum * systemSetting.EachScaleBucketNum)
                        {
                            // Only the bottom cell of the last column draws a right border,
                            // closing the grid.
                            ccb.OutsideThickness = new Thickness(0, 1, 2, 2);
                        }
                        else
                        {
                            ccb.OutsideThickness = new Thickness(0, 1, 0, 2);
                        }
                        Grid.SetRow(ccb, 1);
                    }
                    else
                    {
                        // Top-row cell, or the only row in one-bucket mode; the last column again
                        // gets the right border, and the bottom edge is 1 only when a second row
                        // sits below.
                        if ((systemSetting.EachScaleBucketNum == 2 ? ((int)Math.Ceiling((double)i / 2) * 2) : i) == systemSetting.ScaleNum * systemSetting.EachScaleBucketNum)
                        {
                            if (systemSetting.EachScaleBucketNum == 2)
                            {
                                ccb.OutsideThickness = new Thickness(0, 2, 2, 1);
                            }
                            else
                            {
                                ccb.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                        else
                        {
                            if (systemSetting.EachScaleBucketNum == 2)
                            {
                                ccb.OutsideThickness = new Thickness(0, 2, 0, 1);
                            }
                            else
                            {
                                ccb.OutsideThickness = new Thickness(0, 2, 0, 2);
                            }
                        }

                        // A new column is added only for top-row cells, so each scale adds exactly
                        // one column no matter how many buckets it has.
                        ScaleTanks.ColumnDefinitions.Add(new ColumnDefinition());
                        Grid.SetRow(ccb, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }

        /// <summary>
        /// 加载工单批次相关信息
        /// </summary>
        /// <param name="systemSetting"></param>
        private void LoadWorkOrderBatch(CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting systemSetting)
        {
            try
            {
                // LoadWorkOrderBatch builds the ScaleBatchQueue grid: one title cell at column 0,
                // then one cell per scale in columns 1..ScaleNum, each bound to that scale's
                // measuring values.
                ccWorkOrderBatch woBatch = new ccWorkOrderBatch();
                woBatch.InsideTopCornerRadius = new CornerRadius(3);
                woBatch.OutsideTopThickness = new Thickness(2, 2, 0, 2);
                woBatch.InsideTopCornerRadius = new CornerRadius(1.5);
                woBatch.InsideTopThickness = new Thickness(2, 2, 1, 2);
                woBatch.OutsideBottomCornerRadius = new CornerRadius(3);
                woBatch.OutsideBottomThickness = new Thickness(2, 2, 0, 2);
                woBatch.InsideBottomCornerRadius = new CornerRadius(1.5);
                woBatch.InsideBottomThickness = new Thickness(2, 2, 1, 2);
                woBatch.showScale = System.Windows.Visibility.Hidden;
                woBatch.NotshowScale = System.Windows.Visibility.Visible;
                this.ScaleBatchQueue.ColumnDefinitions.Add(new ColumnDefinition());
                this.ScaleBatchQueue.Children.Add(woBatch);
                Grid.SetRow(woBatch, 0);
                Grid.SetColumn(woBatch, 0);
                // Cell i (1..ScaleNum) sits in column i; its column is added before the cell so
                // the index exists when Grid.SetColumn runs.
                for (int i = 1; i <= systemSetting.ScaleNum; i++)
                {
                    woBatch = new ccWorkOrderBatch();
                    this.ScaleBatchQueue.ColumnDefinitions.Add(new ColumnDefinition());
                    this.ScaleBatchQueue.Children.Add(woBatch);
                    woBatch.OutsideTopCornerRadius = new CornerRadius(3);
                    woBatch.InsideTopCornerRadius = new CornerRadius(1.5);
                    woBatch.InsideTopThickness = new Thickness(1, 2, 1, 2);
                    woBatch.OutsideBottomCornerRadius = new CornerRadius(3);
                    woBatch.InsideBottomCornerRadius = new CornerRadius(1.5);
                    woBatch.InsideBottomThickness = new Thickness(1.2);
                    woBatch.showScale = System.Windows.Visibility.Visible;
                    woBatch.NotshowScale = System.Windows.Visibility.Hidden;
                    if (i <= systemSetting.ScaleNum)
                    {
                        // Only the last scale draws a right border; the others leave it for the
                        // next cell's edge, matching the bucket grid.
                        if (i == systemSetting.ScaleNum)
                        {
                            woBatch.OutsideBottomThickness = new Thickness(0, 2, 2, 2);
                            woBatch.OutsideTopThickness = new Thickness(0, 2, 2, 2);
                        }
                        else
                        {
                            woBatch.OutsideTopThickness = new Thickness(0, 2, 0, 2);
                            woBatch.OutsideBottomThickness = new Thickness(0, 2, 0, 2);
                        }
                        // Paths resolve against ct.MeasuringRealValue, e.g. scale 2 binds
                        // "MeasuringScaleRealValue_NO_02.WorkOrderNo" and the other fields of that
                        // entry.
                        woBatch.SetBinding(ccWorkOrderBatch.xWorkOrderNo, String.Format("MeasuringScaleRealValue_NO_{0:00}.WorkOrderNo", i));
                        woBatch.SetBinding(ccWorkOrderBatch.xBatch, String.Format("MeasuringScaleRealValue_NO_{0:00}.Batch", i));
                        woBatch.SetBinding(ccWorkOrderBatch.xSetTotalValue, String.Format("MeasuringScaleRealValue_NO_{0:00}.SetTotalValue", i));
                        woBatch.SetBinding(ccWorkOrderBatch.xActualTotalValue, String.Format("MeasuringScaleRealValue_NO_{0:00}.ActualTotalValue", i));
                        woBatch.SetBinding(ccWorkOrderBatch.xScaleRealValue, String.Format("MeasuringScaleRealValue_NO_{0:00}.ScaleRealValue", i));
                        woBatch.SetBinding(ccWorkOrderBatch.xSetWeightingValue, String.Format("MeasuringScaleRealValue_NO_{0:00}.SetValue", i));
                        woBatch.SetBinding(ccWorkOrderBatch.xScaleAlarm, String.Format("MeasuringScaleRealValue_NO_{0:00}.ScaleAlarm", i));
                        woBatch.SetBinding(ccWorkOrderBatch.xBatchAlarm, String.Format("MeasuringScaleRealValue_NO_{0:00}.BatchAlarm", i));
                    }
                    Grid.SetRow(woBatch, 0);
                    Grid.SetColumn(woBatch, i);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }

        /// <summary>
        /// 根据XML去刷新工单，水桶及设定配方画面，外层事件调用
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="Batch"></param>
        private void WorkOrderSechdule_Refresh(string WorkOrderNo, int Batch)
        {
            // Forwards an order/batch update to the template with the last argument true; a raise
            // that arrives while ct is still null is ignored.
            if (ct != null)
            {
                ct.UpdateWorkOrderBatch(WorkOrderNo, Batch, true);
            }
        }

        /// <summary>
        /// 根据XML去刷新工单，水桶及设定配方画面
        /// </summary>
        private void WorkOrderSechdule_Refresh()
        {
            // Passing null makes the refresh skip the step that writes the running order back to
            // the template; only a caller passing a value that converts to true gets that step.
            WorkOrderSechdule_Refresh(null);
        }

        /// <summary>
        /// 根据XML去刷新工单，水桶及设定配方画面
        /// </summary>
        private void WorkOrderSechdule_Refresh(object objs = null)
        {
            try
            {
                // Without a database connection, an error box is shown modally on the UI thread
                // and the list is left unchanged.
                if (Mtd.DatabaseConnectionOK == false)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate()
                    {
                        WMsgBox w = new WMsgBox("ERROR", "Database connection failure");
                        w.ShowDialog();
                    }));

                    return;
                }
                B_MainForm bMainForm = new B_MainForm();
                // The query runs on the caller's thread, which may be a background task, and only
                // the list update below is moved to the UI thread.
                DataTable dt = bMainForm.GetWorkOrderList();

                try
                {
                    // UIAction rebuilds ocWorkOrderModel from the first four rows of the table; it
                    // runs on the UI thread because the collection is bound to a control.
                    Action UIAction = delegate
                    {
                        // The list always ends with at least four rows: for example, two database
                        // rows give two filled rows plus two blank ones, and seven rows give only
                        // the first four.
                        ocWorkOrderModel.Clear();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i < 4)
                            {
                                // FormulaNo shows FormulaCode, or FormulaName (empty when null in
                                // the database) if ShowFormulaName is set. The text colour is
                                // white for OrderState "3", RGB(18,250,177) for "2", and
                                // RGB(230,146,4) for any other state. A BatchNum that int.Parse
                                // cannot read throws inside this delegate.
                                ocWorkOrderModel.Add(new AutoScale.Business.CustomModel.WorkOrderModel()
                                {
                                    SerialNo = i + 1,
                                    WorkOrderNo = dt.Rows[i]["WorkOrderNo"].ToString(),
                                    FormulaNo = !Mtd.ShowFormulaName ? (dt.Rows[i]["FormulaCode"].ToString()) : (dt.Rows[i]["FormulaName"] != DBNull.Value ? dt.Rows[i]["FormulaName"].ToString() : string.Empty),
                                    Batch = int.Parse(dt.Rows[i]["BatchNum"].ToString()),
                                    ForegroundColor =
                                    dt.Rows[i]["OrderState"].ToString() == "3" ? new SolidColorBrush(Colors.White) :
                                     dt.Rows[i]["OrderState"].ToString() == "2" ? new SolidColorBrush(Color.FromRgb(18, 250, 177)) : new SolidColorBrush(Color.FromRgb(230, 146, 4))
                                });
                                //将正在生产中的工单到刷新到config
                                try
                                {
                                    // When the row is the order in production and the caller
                                    // passed true, its batch count is pushed into the template. A
                                    // Convert.ToBoolean failure on objs is caught and logged here,
                                    // and the loop continues.
                                    if (dt.Rows[i]["WorkOrderNo"].ToString() == RealTimeValue.CurrentWorkOrderNo && objs != null && Convert.ToBoolean(objs) == true)
                                    {
                                        if (ct != null)
                                        {
                                            ct.UpdateWorkOrderBatch(dt.Rows[i]["WorkOrderNo"].ToString(), Convert.ToInt32(dt.Rows[i]["BatchNum"].ToString()), true);
                                        }
                                    }
                                }
                                catch(Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
                                }
                            }
                        }
                        //不够4行空行补充
                        while (ocWorkOrderModel.Count < 4)
                        {
                            ocWorkOrderModel.Add(new AutoScale.Business.CustomModel.WorkOrderModel());
                        }
                    };

                    // BeginInvoke queues UIAction and returns at once; the list changes later on
                    // the UI thread, and the catch below only covers the queuing.
                    this.Dispatcher.BeginInvoke(UIAction);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.ModuleLog);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ModuleLog);
            }
        }

        /// <summary>
        /// 工单批次完成
        /// </summary>
        /// <param name="workOrderNo"></param>
        /// <param name="Batch"></param>
        private void Machine_WorkOrderBatchChange(string workOrderNo, int Batch)
        {
            try
            {
                // With MES present, the finished batch is first reported through
                // MicroScale_BatchComplete before the shared current-order values change.
                if (Mtd.MESExist == true)
                {
                    AutoScale.Forms.Class1 c = new AutoScale.Forms.Class1();
                    c.MicroScale_BatchComplete(workOrderNo, Batch);
                }

                // The shared RealTimeValue current order and batch are always updated; the
                // manual-scale copies below are updated only when OnLineManualScaleType is 2 or
                // more.
                Business.Common.SystemClass.RealTimeValue.CurrentWorkOrderNo = workOrderNo;
                Business.Common.SystemClass.RealTimeValue.CurrentBatch = Batch;
                // Machine type 24 writes to the RealTimeValue_2412MS copy; every other machine
                // type with the same scale type writes to RealTimeValueMS.
                if (Mtd.OnLineManualScaleType >= 2 && Mtd.MachineType == 24)
                {
                    Business.Common.SystemClass.RealTimeValue_2412MS.CurrentWorkOrderNo = workOrderNo;
                    Business.Common.SystemClass.RealTimeValue_2412MS.CurrentBatch = Batch;
                }
                else if (Mtd.OnLineManualScaleType >= 2)
                {
                    Business.Common.SystemClass.RealTimeValueMS.CurrentWorkOrderNo = workOrderNo;
                    Business.Common.SystemClass.RealTimeValueMS.CurrentBatch = Batch;
                }
                // Refreshes the list and both manual-scale order grids after the shared values
                // have been set.
                MSWorkOrderBatchChange();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }

        private void Machine_FormualToChoose(object obj)
        {
            try
            {
                // The chosen formula line is written to the template only from the dialog's
                // FormulaChoosed callback; closing the dialog without a choice writes nothing.
                AutoScale.Forms.frm_ManualChooseFormula frmDLL = new AutoScale.Forms.frm_ManualChooseFormula();
                frmDLL.FormulaChoosed += new Forms.frm_ManualChooseFormula.PopEventArgs(
                    delegate(FormulaEntryParamModel fe)
                    {
                        CustomScale.Business.CustomModel.FormulaDetailModel f = new CustomScale.Business.CustomModel.FormulaDetailModel();
                        f.ID = fe.ParamID;
                        f.FormulaNo = fe.FormulaCode;
                        f.BucketNo = fe.BucketNo;
                        // The bucket number is used for both BucketNo and ConduitNo.
                        f.ConduitNo = fe.BucketNo;
                        f.MaterialNo = fe.MaterialNo;
                        f.SetValue = fe.MaterialWeight;
                        f.Speed1 = fe.Speed1;
                        f.Speed2 = fe.Speed2;
                        f.Speed3 = fe.Speed3;
                        f.Inch = fe.Inching;
                        f.Drop = fe.DropDiff;
                        f.Tolerance = fe.Tolerance;
                        // ConduitSerialNo comes from the last two characters of BucketNo. For
                        // example, "xx12" gives 12, and an empty BucketNo gives 0. A BucketNo of
                        // one character is read whole; a non-numeric suffix throws.
                        f.ConduitSerialNo = int.Parse(string.IsNullOrEmpty(f.BucketNo) ? "0" : Math.Ceiling(decimal.Parse(f.BucketNo.Substring(Math.Max(0, f.BucketNo.Length - 2)))).ToString());
                        // The write is skipped when the template does not exist.
                        if (ct != null)
                        {
                            ct.ON_CM_FormulaWrite(f);
                        }
                    });
                // ShowDialog blocks until the dialog closes, so the callback above runs while this
                // method is still waiting.
                frmDLL.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }


        private void Machine_WorkOrderStateChange(object obj)
        {
            // A work-order state change only rebuilds the list and does not push batch data back
            // to the template.
            WorkOrderSechdule_Refresh();
        }

        private void Machine_MaterialStockChange(object obj)
        {
        }

        void ccbTitle_ccClick(string BucketNO, string WorkOrderNo, object obj)
        {
            try
            {
                // Empty bucket numbers are ignored; a non-numeric one throws in Int32.Parse below
                // and is logged.
                if (string.IsNullOrWhiteSpace(BucketNO)) return;
                int _BucketNO = Int32.Parse(BucketNO);

                if (string.IsNullOrWhiteSpace(WorkOrderNo)) return;

                if (this.ct == null) return;
                // Cells with no bound work order open nothing, so the parameter editor always
                // receives an order number and a numeric bucket.
                frm_ModifyParameter frmDLL = new frm_ModifyParameter(WorkOrderNo, _BucketNO);

                // When the editor reports success, the template reloads that order's parameters so
                // the new values apply to the running order.
                frmDLL.FinishUpdate += delegate (object obj1)               
                {
                    ct.UpdateWorkOrderParameter(WorkOrderNo);
                };

                frmDLL.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }

        /// <summary>
        /// 菜单初始化
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                // In the designer, authority and menu setup are skipped.
                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    // The fingerprint settings are copied into the authority module before the
                    // login below uses them.
                    UserAuthority.Common.Mtd.IsUseFinger = Common.Mtd.IsUseFinger;
                    UserAuthority.Common.Mtd.IsFingerLogin = Common.Mtd.IsFingerLogin;

                    UserAuthority.BLL.B_Api userAuthority = new UserAuthority.BLL.B_Api();
                    // deleg1 is registered for both the auth-check and the auth-init callbacks,
                    // and both are registered before Login runs.
                    userAuthority.SetFormAuthCheckDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(this.deleg1));
                    userAuthority.SetFormAuthInitDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(this.deleg1));
                    // The menu is loaded before login, and OnMenuInitLoad runs after it.
                    Menu1.MenuLoad();
                    userAuthority.Login();
                    OnMenuInitLoad();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        ///// <summary>
        ///// 登录更新权限
        ///// </summary>
        private void deleg1(string[] p)
        {
            try
            {
                ////2019-2-12 判断权限
                B_Api b_api = new B_Api();
                // Records the logged-in user as the operator in the shared settings object, then
                // reads the permissions of menu "M037".
                systemSetting.OperatorID = UserAuthority.Common.Mtd.UserName;

                //获取菜单下的所有权限
                List<UserAuthority.Model.AuthModel> authList = b_api.GetAuthByMenuNo("M037");

                bool bReset = false;
                foreach (UserAuthority.Model.AuthModel a in authList)
                {
                    if (a.AuthNo.Trim() == "Reset")
                    {
                        bReset = true;                      
                        break;
                    }
                }
                bReset = false; //修改，所有人不受限制都能使用按钮

                bool bSwitch = false;
                foreach (UserAuthority.Model.AuthModel a in authList)
                {
                    if (a.AuthNo.Trim() == "Switch")
                    {
                        bSwitch = true;                     
                        break;
                    }
                }
                bSwitch = false; //修改，所有人不受限制都能使用按钮

                bool bFinish = false;
                foreach (UserAuthority.Model.AuthModel a in authList)
                {
                    if (a.AuthNo.Trim() == "Finish")
                    {
                        bFinish = true;                      
                        break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards menu clicks unchanged to the base window's handler.
        /// </summary>
        private void MenuClickEvent(string pMenuNo, List<UserAuthority.Model.AuthModel> pListAuth)
        {
            //点击菜单执行父类方法
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }

        protected override void OnChangeLanguage(string LanguageCode)
        {
            // Language changes are forwarded only to the menu control.
            Menu1._changeLanguage(LanguageCode);
        }

        /// <summary>
        /// 重写菜单点击后刷新事件
        /// </summary>
        /// <param name="MenuCode"></param>
        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // The base window calls this after a menu click; the menu code is handled in
            // Menu1_AfterMenuClick.
            Menu1_AfterMenuClick(MenuCode);
        }

        protected override void OnChangePrintSetting(bool IsPrint)
        {
            // Updates IsPrint on the settings object that was given to the template's constructor.
            systemSetting.IsPrint = IsPrint;
        }

        private void Menu1_AfterMenuClick(string MenuCode)
        {
            // Maps menu codes to template actions; most cases do nothing when the template does
            // not exist.
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    //物料水桶基础资料维护            
                    if (ct != null)
                    {
                        ct.GetMaterialBucket();
                    }
                    break;

                case "FactoryParaConf":
                    //工厂参数维护                   
                    if (ct != null)
                    {
                        ct.OnShowFactoryConfig(UserAuthority.Common.Mtd.Language);
                    }

                    break;
                case "BucketStock":
                    //水桶进料维护
                    if (ct != null)
                    {
                        ct.ON_CM_GetMaterialStock(false);
                    }
                    break;
                    
                case "UserLogin":
                    // After a login through the menu, the function buttons update their status.
                    FunBtn.SetButtonStatus();
                    break;
                    
                case "SystemConfig":
                    if (ct != null)
                    {
                        ct.OnShowSystemConfig(UserAuthority.Common.Mtd.Language);
                    }
                    break;
                // Codes not listed here are ignored.
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading this window shuts down the whole application.
            System.Windows.Application.Current.Shutdown();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // With no template, the window closes without any prompt.
                if (this.ct != null)
                {
                    // Closing is refused unless the machine is in WAIT or PAUSE; message A0050 is
                    // shown and the close is cancelled.
                    if (this.ct.MState != SystemEnum.RunningState.WAIT && this.ct.MState != SystemEnum.RunningState.PAUSE)
                    {
                        MessageBox.Show(System.Windows.Application.Current.FindResource("A0050").ToString());
                        e.Cancel = true;
                        return;
                    }
                    
                    // The user must confirm with Yes; any other answer cancels the close.
                    MessageBoxResult mr = MessageBox.Show(System.Windows.Application.Current.FindResource("A0051").ToString() + "?", System.Windows.Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (mr != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (systemSetting != null)
                    {
                        // With communication type 1, the template is told to disconnect from its
                        // server before the window closes.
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
                // An exception here is logged, and the close is not cancelled.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }
       
        /// <summary>
        /// 维护系统重置、人为切换工单、人为结单
        /// </summary>
        private void FunBtn_ClickReset()
        {
            try
            {
                // The reset runs only after the user confirms with Yes.
                if (MessageBox.Show(System.Windows.Application.Current.FindResource("A0048").ToString() + "?", System.Windows.Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
                // A reset is skipped while the machine is in SCALING state; after a reset, an
                // operation-log entry is added through the template.
                if (ct != null && ct.runningState != SystemEnum.RunningState.SCALING)
                {
                    if (ct != null)
                    {
                        ct.ON_VO_SystemReset();
                        //2020-12-10 用户操作系统重置记录日志
                        ct.AddOperationLogs();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }

        /// <summary>
        /// 投入超差补偿 
        /// </summary>
        private void FunBtn_AutoManualMode()
        {         
            // Switching the auto/manual mode is skipped while the machine is in SCALING state.
            if (ct != null && ct.runningState != SystemEnum.RunningState.SCALING)
            {
                ct.AutoManualMode();
            }
        }

        private void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {
                string WorkOrderNo = string.Empty;
                int Batch = 0;
                B_MainForm b_main = null;
                // Only "WO_Switch" and "WO_Ending" are acted on; any other button value returns
                // with no effect.
                switch (obj.ToString())
                {
                    case "WO_Switch":
                        //人工对基准工单进行转换
                        b_main = new B_MainForm();
                        // b_main is created here and used again after the switch for
                        // UpdateJumpState. If the queue does not allow a jump, alarm A0044 is
                        // shown and nothing changes.
                        if (b_main.CanJumpOrderQueue() == false)
                        {
                            new WMsgBox("ALARM", System.Windows.Application.Current.FindResource("A0044").ToString()).ShowDialog();
                            return;
                        }                        
                        break;
                    case "WO_Ending":
                        // Ending needs an order in production; without one, A0045 is shown and
                        // nothing changes.
                        WorkOrderNo = ct.CurrentWorkOrder.WorkOrderNo;
                        Batch = ct.CurrentWorkOrder.CurrentBatch;
                        if (!string.IsNullOrEmpty(WorkOrderNo))
                        {                            
                            break;
                        }
                        else
                        {
                            //弹窗没有正在生产的工单
                            new WMsgBox("ALARM", System.Windows.Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                    default:
                        return;
                }
                if (obj.ToString() == "WO_Switch")
                {                    
                    // The switch path reads the current order after the queue check; with no order
                    // in production, A0045 is shown.
                    WorkOrderNo = ct.CurrentWorkOrder.WorkOrderNo;
                    Batch = ct.CurrentWorkOrder.CurrentBatch;
                    if (string.IsNullOrEmpty(WorkOrderNo))
                    {
                        //弹窗没有正在生产的工单
                        new WMsgBox("ALARM", System.Windows.Application.Current.FindResource("A0045").ToString()).ShowDialog();
                        return;
                    }

                    // Answering No stops here. On Yes, the order's batch is applied with false as
                    // the last argument, the jump state is written, and a log entry is stored.
                    if (MessageBox.Show(System.Windows.Application.Current.FindResource("A0046").ToString() + "?", "",
                         MessageBoxButton.YesNo, MessageBoxImage.Question)== MessageBoxResult.No) return;

                    //更新工单
                    this.ct.UpdateWorkOrderBatch(WorkOrderNo, Batch, false);                    

                    //2019-2-12 更新基准工单表状态
                    b_main.UpdateJumpState(WorkOrderNo);

                    //2020-12-10 人为修改工单日志
                    try
                    {
                        // Log entry of type W1077 on form W1192 with two fields: W0084 holds the
                        // order number and W0101 the batch. Logging errors are caught here, so the
                        // switch itself still counts as done.
                        List<OperationLog> Collog = new List<OperationLog>();
                        OperationLog item;
                        OperationLog op = new OperationLog();
                        op.Operator = UserAuthority.Common.Mtd.UserNickName;
                        op.OperatingForm = "W1192";
                        op.OperatingType = "W1077";
                        op.OperatingTime = DateTime.Now;

                        item = new OperationLog();
                        item.Field = "W0084";
                        item.NewValue = WorkOrderNo;
                        Collog.Add(item);
                        item = new OperationLog();
                        item.Field = "W0101";
                        item.NewValue = Batch.ToString();
                        Collog.Add(item);
                        B_OperationLog bllOperLog = new B_OperationLog();
                        bllOperLog.AddOperationLogs(Collog, op);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
                    }

                    // A0047 is shown once the switch has been applied, even if the log write
                    // failed.
                    new WMsgBox("Message", System.Windows.Application.Current.FindResource("A0047").ToString()).ShowDialog();
                }
                else
                {
                    //人为强制完成的工单 
                    if (MessageBox.Show(System.Windows.Application.Current.FindResource("A0046").ToString() + "?", "",
                          MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

                    // Forced ending sets the order's target batch count to the current batch. For
                    // example, an order at batch 3 gets a target of 3, so it counts as complete at
                    // that batch.
                    AutoScale.Model.WorkOrderModel w = new Model.WorkOrderModel();
                    w.WorkOrderNo = WorkOrderNo;
                    w.TargetBatchNum = Batch;
                    AutoScale.BLL.Forms.B_WorkOrder b_workorder = new BLL.Forms.B_WorkOrder();
                    b_workorder.UpdateWorkOrder(w);

                    //更新内存中订单及数据库中生产值
                    this.ct.UpdateWorkOrderBatch(WorkOrderNo, Batch, true);

                    //2020-12-10 人为强制按钮日志
                    try
                    {
                        // Log entry of type W1078; the W0101 field records the shared
                        // RealTimeValue batch as the old value and the current batch as the new
                        // one.
                        List<OperationLog> Collog = new List<OperationLog>();
                        OperationLog item;
                        OperationLog op = new OperationLog();
                        op = new OperationLog();
                        op.Operator = UserAuthority.Common.Mtd.UserNickName;
                        op.OperatingForm = "W1192";
                        op.OperatingType = "W1078";
                        op.OperatingTime = DateTime.Now;

                        item = new OperationLog();
                        item.Field = "W0084";
                        item.NewValue = WorkOrderNo;
                        Collog.Add(item);
                        item = new OperationLog();
                        item.Field = "W0101";
                        item.OldValve = RealTimeValue.CurrentBatch.ToString();
                        item.NewValue = Batch.ToString();
                        Collog.Add(item);
                        B_OperationLog bllOperLog = new B_OperationLog();
                        bllOperLog.AddOperationLogs(Collog, op);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
                    }

                    //2020-12-11 如果完成为当前工单，需要触发完成的标记，出发写入到PLC
                    B_MainForm.RefreshWorkOrderList();
                    // RefreshWorkOrderList is raised before this confirmation box, so the list and
                    // the batch data are refreshed before the user sees A0047.
                    new WMsgBox("Message", System.Windows.Application.Current.FindResource("A0047").ToString()).ShowDialog();
                }
            }
            catch (Exception ex)
            {
                 Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }
        private void AlarmListBtn_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Isopen is true while the alarm list is open; mal_Closing resets it.
                Isopen = true;
                // The alarm window is placed at the origin of ScaleBatchQueue, translated into the
                // coordinates of Grid.
                Point point = ScaleBatchQueue.TranslatePoint(new Point(0, 0), Grid);
                MachineAlarmList mal = new MachineAlarmList(ct);
                mal.Closing += mal_Closing;
                mal.WindowStartupLocation = WindowStartupLocation.Manual;
                mal.Left = point.X;
                mal.Top = point.Y;
                // The window takes the batch panel's size; Convert.ToInt64 rounds to the nearest
                // integer, with halves going to the even neighbour (300.5 gives 300, 301.5 gives
                // 302).
                mal.Height = Convert.ToInt64(ScaleBatchQueue.ActualHeight);
                mal.Width = Convert.ToInt64(ScaleBatchQueue.ActualWidth);
                mal.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Open flag for the alarm list window.
        /// </summary>
        private bool Isopen;
        private void mal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cleared whenever the alarm list window closes.
            Isopen = false;
        }

        #region 在线手动称相关的一些事件

        /// <summary>
        /// 工单批次发生转变时
        /// </summary>
        private void MSWorkOrderBatchChange()
        {
            try
            {
                // The order list is rebuilt first, then both order grids are filled on the UI
                // thread.
                WorkOrderSechdule_Refresh();
                //控制在线手动称水桶显示内容
                WorkOrderScaleGrid.Dispatcher.Invoke(new Action(delegate ()
                {
                    try
                    {
                        // Each child is blanked first, then filled from the notify entry with the
                        // same index. For example, three children and one entry give one filled
                        // child and two blank ones; a child that is not a ucWorkOrderBatch throws
                        // and stops the loop.
                        for (int i = 0; i < WorkOrderScaleGrid.Children.Count; i++)
                        {
                            ucWorkOrderBatch uc = (ucWorkOrderBatch)WorkOrderScaleGrid.Children[i];
                            uc.WorkOrderNo = "";
                            uc.Batch = "";
                            if (ct.listWorkOrderNotifys.Count > i)
                            {
                                uc.WorkOrderNo = ct.listWorkOrderNotifys[i].WorkOrderNo;
                                uc.Batch = ct.listWorkOrderNotifys[i].Batch.ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
                    }
                }));

                // The manual-scale grid follows the same index rule, using listMSWorkOrderNotifys
                // instead.
                MSWorkOrderScaleGrid.Dispatcher.Invoke(new Action(delegate ()
                {
                    try
                    {
                        for (int i = 0; i < MSWorkOrderScaleGrid.Children.Count; i++)
                        {
                            ucWorkOrderBatch uc = (ucWorkOrderBatch)MSWorkOrderScaleGrid.Children[i];
                            uc.WorkOrderNo = "";
                            uc.Batch = "";
                            if (ct.listMSWorkOrderNotifys.Count > i)
                            {
                                uc.WorkOrderNo = ct.listMSWorkOrderNotifys[i].WorkOrderNo;
                                uc.Batch = ct.listMSWorkOrderNotifys[i].Batch.ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
                    }
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }

        /// <summary>
        /// 系统重置后，针对界面状态重置
        /// </summary>
        /// <param name="obj"></param>
        private void MSReset(object obj)
        {
            try
            {
                // All of the template's order and barcode lists, and the MS batch queue, are
                // emptied before the grids are redrawn, so the redraw below blanks every cell.
                ct.listWorkOrderCompletionBarcodeModels.Clear();
                ct.listMSWorkOrderCompletionBarcodeModels.Clear();
                ct.QueueMSWorkBatchs.Clear();
                ct.listMSWorkOrderNotifys.Clear();
                ct.listWorkOrderNotifys.Clear();
                // Disposes the shared current-state object that the manual-scale info panel is
                // bound to.
                ManualScalePCMS.CurrentWorkOrder.CurrentState.Dispose();
                // Redraws with the now empty lists, which blanks both order grids.
                MSWorkOrderBatchChange();
                // The manual-scale controller's own reset runs last, after the UI has been
                // cleared.
                manualScalePCMS.msReset();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FunctionLog);
            }
        }

       
        #endregion
    }
}
