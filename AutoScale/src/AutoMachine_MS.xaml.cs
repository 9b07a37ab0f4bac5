/*
 * Runs the main window of a weighing machine. On load it starts a once-a-second clock and reads
 * the system settings; when CommType is 1 it also builds a machine template with one or two bins
 * per scale, links it both ways with an online manual-scale object and hosts it in PLCStateGrid.
 * It then creates bin tiles and scale tiles whose relative binding paths point at numbered
 * properties of the template's notify objects. A four-row work-order schedule is reloaded from the
 * database on template events, on static refresh events, by an optional 15-second loop and on
 * Modbus requests. Menu, button, click and close handlers work through the shared fields ct,
 * opcSystemSetting and manualScalePCMS; ct and opcSystemSetting stay null unless the CommType 1
 * branch ran, so several handlers check ct before using it. After the window renders, login runs
 * and deleg1 enables the reset, switch and finish buttons from the user's rights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using Microsoft.Reporting.WinForms;
using UserAuthority.Model;
using UserAuthority;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using UserAuthority.BLL;
using UserAuthority.DAL;
using OPC.MicroScale.Business.CustomModel;
using OPC.MicroScale.Business.SystemConfig;
using frm_SystemConfig = OPC.MicroScale.Business.SystemConfig.frm_SystemConfig;
using frm_FactoryConfig = OPC.MicroScale.Business.SystemConfig.frm_FactoryConfig;
using System.Windows.Ink;
using AutoScale.Business.Common.SystemClass;
using CustomControl;
using AutoScale.Forms;

namespace AutoScale
{
    /// <summary>
    /// AutoMachine_MS.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMachine_MS : BaseWindow
    {
        /// <summary>
        /// Machine template created in Window_Loaded only when SysteSetting.CommType is 1, and null
        /// otherwise. Its notify objects are the DataContexts for the bin, scale, alarm and barcode
        /// areas. Its work-order lists feed the queue tiles in MSWorkOrderBatchChange.
        /// </summary>
        private OPC.MicroScale.Business.CustomMachine.CustomTemplate ct = null;
        /// <summary>
        /// Hold the configuration dialog last opened from the menu; each menu click creates a new
        /// instance and replaces the reference.
        /// </summary>
        private OPC.MicroScale.Business.SystemConfig.frm_SystemConfig frm_SystemConfig;
        private OPC.MicroScale.Business.SystemConfig.frm_FactoryConfig frm_FactoryConfig;
        /// <summary>
        /// Settings object filled from SysteSetting in Window_Loaded and passed to the template
        /// constructor and to both configuration dialogs. deleg1 and OnChangePrintSetting later
        /// write OperatorID and IsPrint into it. It stays null when CommType is not 1.
        /// </summary>
        private OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting opcSystemSetting;
        /// <summary>
        /// Created only when Common.Mtd.MSBucket is false and MSScaleType is 0 or 1. Its events and
        /// the template's events are subscribed to each other in Window_Loaded, and MSReset calls
        /// msReset on it as its last step.
        /// </summary>
        AutoScale.Business.StationUI.OnLineManual.ManualScalePCMS manualScalePCMS;
        /// <summary>
        /// Assigned only when MESExist is set; its GetMessage handler reloads the schedule.
        /// </summary>
        private TcpTxRx.DR dr;

        public AutoMachine_MS()
        {
            InitializeComponent();
            // Binds SoftDogState to the static RealTimeSoftDogNotify object in the constructor, so
            // the binding is live before Window_Loaded runs.
            SoftDogState.DataContext = AutoScale.Business.Common.SystemClass.RealTimeSoftDogValue.RealTimeSoftDogNotify;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ErrorMsg.FontColor = UserControls.uc.CellFontColor.Red;

                // Startup colours for the four schedule tiles. WorkOrderSechdule_Refresh changes
                // TbColor only on rows it fills that have an OrderState of 1, 2 or 3, so every
                // other tile keeps the colour set here.
                WoSchedule1.TbColor = UserControls.uc.WoScheduleColor.Finished;
                WoSchedule2.TbColor = UserControls.uc.WoScheduleColor.Finished;
                WoSchedule3.TbColor = UserControls.uc.WoScheduleColor.Running;
                WoSchedule4.TbColor = UserControls.uc.WoScheduleColor.Waiting;
                WoSchedule4.TbStyle = UserControls.uc.UserControlStyles.DownSide;

                // Shows the machine ID with a leading hash, so an ID of 3 reads "#3".
                LineNo.Text = "#" + Common.Mtd.MachineID;

                // Clock loop with no exit condition: once a second it writes the current date and
                // time through the dispatcher. Invoke is synchronous, so each pass waits for the
                // UI thread before it sleeps, and one second is the shortest possible interval
                // between updates.
                Task time = new Task(() =>
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime dtTemp = DateTime.Now;
                            EquipDate.Text = dtTemp.ToString("yyyy/MM/dd");
                            EquipTime.Text = dtTemp.ToString("HH:mm:ss");

                        }));
                        System.Threading.Thread.Sleep(1000);
                    }

                });
                time.Start();

                // Static refresh events. RefreshWorkOrder reloads the schedule through the
                // parameterless overload, which never pushes a batch to the template.
                // UpdateWorkOrderBatch goes to the two-argument overload, which forwards to
                // ct.UpdateWorkOrderBatch with true and does nothing while ct is null.
                AutoScale.BLL.B_MainForm.RefreshWorkOrder += () => { WorkOrderSechdule_Refresh(); };
                AutoScale.BLL.B_MainForm.UpdateWorkOrderBatch += (string WorkOderNo, int Batch) => { WorkOrderSechdule_Refresh(WorkOderNo, Batch); };

                // The first schedule load runs on a worker task, so the database query does not
                // block loading; the refresh marshals its tile writes onto GWoSchedule's
                // dispatcher. When the connection flag is false, only the error box appears, on
                // the application dispatcher, and the tiles stay as set above.
                Task RefreshWorkOrderSchedule = new Task(() =>
                {
                    if (!Common.Mtd.DatabaseConnectionOK)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                    }
                    else
                        WorkOrderSechdule_Refresh();
                });

                RefreshWorkOrderSchedule.Start();

                // MachineType is parsed as the tile count used below. A non-numeric value makes
                // int.Parse throw; the outer catch logs it and skips all setup that follows,
                // including the tiles.
                int ScaleNum = int.Parse(SysteSetting.MachineType);

                // CommType selects the setup. 10 has an empty branch, 1 builds the machine
                // template, and any other value leaves ct and opcSystemSetting null. LoadBucket
                // still runs for every value, but it binds tiles only for CommType 0 or 1.
                if (SysteSetting.CommType == 10)
                {

                }
                else if (SysteSetting.CommType == 1)
                {
                    // FunctionType 1 means one bin per scale, so the scale count equals the parsed
                    // count. Any other value pairs two bins per scale and rounds the scale count
                    // up: 24 gives 12 scales, and 7 gives 4.
                    opcSystemSetting = new OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting
                    {
                        ScaleNum = SysteSetting.FunctionType == 1 ? ScaleNum : (int)Math.Ceiling((double)ScaleNum / 2),  //设备的秤总数量
                        EachScaleBucketNum = SysteSetting.FunctionType == 1 ? 1 : 2,  //每台秤配的料仓数量
                        BU_Code = SysteSetting.BU_Code,
                        BucketLowGaugeValue = SysteSetting.BucketLowGaugeValue,
                        ContinuousProduction = SysteSetting.ContinuousProduction,
                        CreateBarcode = SysteSetting.CreateBarcode,
                        FactoryCode = SysteSetting.FactoryCode,
                        FoolProofing = SysteSetting.FoolProofing,
                        MachineID = SysteSetting.MachineID,
                        MESExist = SysteSetting.MESExist,
                        PrintBarcode = SysteSetting.PrintBarcode,
                        IsPrint = SysteSetting.IsPrint,
                        ScanBarcodeCOM = SysteSetting.ScanBarcodeCOM,
                        CompletedBarcodeExDateAddDays = SysteSetting.CompletedBarcodeExDateAddDays,
                        MachineType = SysteSetting.MachineType,
                        MSBucket = Common.Mtd.MSBucket,
                        OnLineManualScaleType = Common.Mtd.OnLineManualScaleType,
                        OperatorID = UserAuthority.Common.Mtd.UserName,
                        LastScaleNoCheck = SysteSetting.LastScaleNoCheck,
                        isAutoCheckScale = SysteSetting.isAutoCheckScale,
                        ShowPartName=SysteSetting.ShowPartName,
                        AutoCheckScaleTolerance=SysteSetting.AutoCheckScaleTolerance
                    };

                    // PrintStationName is static, so this choice applies to every later print. The
                    // comparison upper-cases FactoryCode only. Because && short-circuits,
                    // FactoryCode is read only when CreateBarcode is true.
                    if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == Common.Mtd.FactoryCode2DBarcode)
                        OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting.PrintStationName = "Scale012DBarcode";
                    else
                        OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting.PrintStationName = "Scale01";
                    // Two bins per scale selects the two-barrel template; otherwise the one-barrel
                    // template is used. Both receive the same print callbacks from
                    // OPCSystemSetting and the settings object built above.
                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        ct = new OPC.MicroScale.Business.CustomMachine.AScaleForTwoBarrels(OPC.MicroScale.Business.Common.SystemManage.SystemClass.OPCSystemSetting.printBarcode, OPC.MicroScale.Business.Common.SystemManage.SystemClass.OPCSystemSetting.printErrorBarcode, opcSystemSetting);
                    }
                    else//一个秤上挂一个料仓
                    {
                        ct = new OPC.MicroScale.Business.CustomMachine.AScaleForABarrels(OPC.MicroScale.Business.Common.SystemManage.SystemClass.OPCSystemSetting.printBarcode, OPC.MicroScale.Business.Common.SystemManage.SystemClass.OPCSystemSetting.printErrorBarcode, opcSystemSetting);
                    }
                    ct.Margin = new Thickness(10);

                    // Template events: a stock change can trigger a Modbus bin-quantity read, a
                    // state change reloads the schedule, a formula request opens the chooser
                    // dialog, and a batch change updates the current order and the queue tiles.
                    // The licence check asks ct_LicenseEvent for a bool, and a system reset clears
                    // the shared current-order values.
                    ct.MaterialStockChange += new OPC.MicroScale.Business.CustomMachine.CustomTemplate.MaterialStockChangeEventArgs(Machine_MaterialStockChange);
                    ct.WorkOrderStateChange += new OPC.MicroScale.Business.CustomMachine.CustomTemplate.WorkOrderStateChangeEventArgs(Machine_WorkOrderStateChange);
                    ct.FormualToChoose += new OPC.MicroScale.Business.CustomMachine.CustomTemplate.ButtonActionEventArgs(Machine_FormualToChoose);
                    ct.WorkOrderBatchChange += new OPC.MicroScale.Business.CustomMachine.CustomTemplate.WorkOrderBatchChangeEventArgs(Machine_WorkOrderBatchChange);
                    ct.LicenseEvent += new OPC.MicroScale.Business.CustomMachine.CustomTemplate.CustomActionEventArgs(ct_LicenseEvent);
                    ct.SystemResetEvent += new OPC.MicroScale.Business.CustomMachine.CustomTemplate.SystemResetEventArgs(ct_SystemResetEvent);


                    // The tiles built later use relative binding paths, so they get values only
                    // through a DataContext inherited from an enclosing element. These lines
                    // attach the template's notify objects to areas of the window.
                    workOrderBatchGrid.DataContext = ct.MeasuringRealValue;
                    ErrorMsg.DataContext = ct.Alarm;
                    FunBtn.DataContext = ct.MachineParametersNotify;
                    GBucketsArea.DataContext = ct.bucketRealValueNotify;
                    Barcode.DataContext = ct.BarcodeNotify;
                    // Separate try, so a failure while creating or wiring the manual scale is
                    // logged and the template is still added to PLCStateGrid afterwards.
                    try
                    {

                        // When MSBucket is true, or MSScaleType is neither 0 nor 1, no
                        // manual-scale object is created here and manualScalePCMS keeps its
                        // current value.
                        if (!Common.Mtd.MSBucket)
                        {
                            if (Common.Mtd.MSScaleType == 0)
                                manualScalePCMS = new Business.StationUI.OnLineManual.ManualScalePCMS_Little("MMicroScale01");
                            else if (Common.Mtd.MSScaleType == 1)
                                manualScalePCMS = new Business.StationUI.OnLineManual.ManualScalePCMS_Big("MMicroScale01");                       
                        }

                        // Two-way link. The template's MSGetWorkOrderDetailEvent,
                        // MSStartWeighingEvent and WorkOrderBarcodePrintEvent go to the manual
                        // scale, and the manual scale's batch-complete and completed-barcode
                        // events come back to the template. The work-order object is cast to the
                        // manual-scale WorkOrderModel, so any other type throws when the event is
                        // raised.
                        ct.MSGetWorkOrderDetailEvent += wom => manualScalePCMS.GetWorkOrderDetail((AutoScale.Model.ManualPC.WorkOrderModel)wom);
                        ct.MSStartWeighingEvent += manualScalePCMS.MeteringStart;
                        ct.MSWorkOrderBatchChangeEvent += MSWorkOrderBatchChange;
                        ct.MSResetEvent += MSReset;
                        ct.WorkOrderBarcodePrintEvent += manualScalePCMS.BarcodePrintInfo;
                        manualScalePCMS.BatchComppleteEvent += ct.MSScaleBatchComplete;
                        manualScalePCMS.PrintCompleteBarcodeEvent += ct.PrintCompleteBarcode;
                        // QueueChange and CurrentWorkOrder are static members of ManualScalePCMS.
                        // The schedule refresh and the info panel therefore follow that shared
                        // state; MSReset later disposes the CurrentState bound here.
                        Business.StationUI.OnLineManual.ManualScalePCMS.QueueChange += this.WorkOrderSechdule_Refresh;
                        ManualScaleInfo.DataContext = Business.StationUI.OnLineManual.ManualScalePCMS.CurrentWorkOrder.CurrentState;

                        // With ShowPartName set, the info panel's MaterialNo property is rebound
                        // to the MaterialName path so it shows the part name. The visibility pair
                        // selects which of the two layouts is visible.
                        if (Common.Mtd.ShowPartName)
                        {
                            ManualScaleInfo.SetBinding(UserControls.ucManualScaleInfo.MaterialNoProperty, new Binding("MaterialName"));
                            ManualScaleInfo.showPartName = Visibility.Visible;
                            ManualScaleInfo.NotshowPartName = Visibility.Collapsed;
                        }
                        else
                        {
                            ManualScaleInfo.showPartName = Visibility.Collapsed;
                            ManualScaleInfo.NotshowPartName = Visibility.Visible;
                        }
                    }
                    catch (Exception e1)
                    {
                        Common.Log.GetIns().WriteErrorLog(e1, Common.Log.LogType.RUN);
                    }
                    // Added only after the wiring above, so the template appears on screen with
                    // its events already connected.
                    PLCStateGrid.Children.Add(ct);
                }

                #region 加载BucketUC 和 WorkOrderBatchUC
                // isDouble is true for any FunctionType other than 1. LoadBucket receives the full
                // parsed count as the bin count, and LoadWorkOrderBatch receives the halved count.
                // For example, 24 gives 24 bins in two rows of 12 columns over 12 scale columns.
                LoadBucket(SysteSetting.FunctionType == 1 ? false : true, ScaleNum, SysteSetting.CommType);
                LoadWorkOrderBatch(SysteSetting.FunctionType == 1 ? ScaleNum : (int)Math.Ceiling((double)ScaleNum / 2));

                #endregion

                // When MES is present, the schedule is reloaded whenever GetMessage reports
                // UploadWorkOrderList, and also by a background loop; other message types are
                // ignored here.
                if (Common.Mtd.MESExist)
                {
                    dr = new TcpTxRx.DR();
                    dr.GetMessage += (TcpTxRx.Function.MessageType mt) =>
                    {
                        if (mt == TcpTxRx.Function.MessageType.UploadWorkOrderList)
                            WorkOrderSechdule_Refresh();
                    };

                    Task tWO = new Task(() =>
                    {
                        while (true)
                        {
                            // The sleep comes first, so the first poll happens 15 seconds after
                            // load. The loop has no exit condition and keeps polling for the life
                            // of the process.
                            System.Threading.Thread.Sleep(15000); //15秒钟

                            WorkOrderSechdule_Refresh();
                        }
                    });

                    tWO.Start();
                }

                try
                {
                    // When the Modbus interface is enabled, a custom function-code request reloads
                    // the schedule. Errors here appear in a message box and are not logged.
                    if (Common.Mtd.UseModbusInterface)
                    {
                        Business.ModbusServer.CustomFunCodeRefreshWOEvent += WorkOrderSechdule_Refresh;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Catches anything thrown during setup. The step that threw and every step after
                // it are skipped, so the window can come up without a template or tiles.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
            }
        }

        /// <summary>
        /// License验证事件,在程序运行过程中一直触发验证
        /// </summary>
        /// <param name="obj"></param>
        private bool ct_LicenseEvent(object obj)
        {
            // Each check builds a new EncryptDogMtd, runs WORunEncryptDogCheck and returns
            // EncryptDogState. Any exception counts as a failed check and returns false.
            try
            {
                EncryptDogMtd encryptDogMtd = new EncryptDogMtd();
                encryptDogMtd.WORunEncryptDogCheck();
                return encryptDogMtd.EncryptDogState;
            }
            catch { return false; }
        }

        /// <summary>
        /// 动态添加BucketUC
        /// </summary>
        /// <param name="BucketNum"></param>
        private void LoadBucket(bool isDouble, int BucketNum, int CommType)
        {
            try
            {
                // Two bins per scale needs two rows in both the bin grid and its title grid. The
                // single-row layout instead sets rows 0 and 2 of BucketWorkOrderGrid to a 4.5 :
                // 6.5 star ratio, which requires at least three row definitions from the XAML;
                // with fewer, it throws and the error is logged below.
                if (isDouble)
                {
                    BucketGrid.RowDefinitions.Add(new RowDefinition());
                    BucketGrid.RowDefinitions.Add(new RowDefinition());
                    BucketTitleGrid.RowDefinitions.Add(new RowDefinition());
                    BucketTitleGrid.RowDefinitions.Add(new RowDefinition());
                }
                else
                {
                    BucketWorkOrderGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
                    BucketWorkOrderGrid.RowDefinitions[2].Height = new GridLength(6.5, GridUnitType.Star);
                }
                UserControls.ccBucket uc1;
                UserControls.ccBucket uc;
                // One title tile per row, in column 0 of BucketTitleGrid. It hides the bin view
                // and shows the label view, and ShowPartName picks the part-name or
                // material-number variant.
                for (int i = 0; i < (isDouble ? 2 : 1); i++)//创建左侧标题
                {
                    uc1 = new UserControls.ccBucket();
                    uc1.showBucket = Visibility.Hidden;
                    uc1.NotshowBucket = Visibility.Visible;
                    if (Common.Mtd.ShowPartName)
                    {
                        uc1.showPartName = Visibility.Visible;
                        uc1.NotshowPartName = Visibility.Collapsed;
                    }
                    else
                    {
                        uc1.showPartName = Visibility.Collapsed;
                        uc1.NotshowPartName = Visibility.Visible;
                    }
                    uc1.OutsideThickness = new Thickness(2, 2, 0, 2);
                    uc1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    uc1.InsideThickness = new Thickness(2, 2, 1, 2);
                    uc1.InsideCornerRadius = new CornerRadius(1.5);
                    BucketTitleGrid.Children.Add(uc1);
                    Grid.SetRow(uc1, i);
                    Grid.SetColumn(uc1, 0);
                }
                //创建料仓实时状态
                for (int i = 1; i <= BucketNum; i++)
                {
                    uc = new UserControls.ccBucket();
                    BucketGrid.Children.Add(uc);
                    // Bins are numbered from 1. In double mode they fill each column top then
                    // bottom: column = ceil(i / 2) - 1, so bins 1 and 2 share column 0 and bins 3
                    // and 4 share column 1. In single mode the column is i - 1.
                    Grid.SetColumn(uc, (int)Math.Ceiling(i / (isDouble ? 2.0 : 1.0)) - 1);
                    // In double mode an even bin goes to row 1 of the column its odd partner
                    // already created. Every other bin adds a new column and sits in row 0. With
                    // an odd count in double mode, the last column has only a top tile.
                    if (i % 2 == 0 & isDouble)
                    {
                        Grid.SetRow(uc, 1);
                    }
                    else
                    {
                        BucketGrid.ColumnDefinitions.Add(new ColumnDefinition());
                        Grid.SetRow(uc, 0);
                    }
                    uc.showBucket = Visibility.Visible;
                    uc.NotshowBucket = Visibility.Hidden;
                    uc.NotshowPartName = Visibility.Collapsed;
                    uc.showPartName = Visibility.Collapsed;
                    uc.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    uc.InsideThickness = new Thickness(1, 2, 1, 2);
                    uc.InsideCornerRadius = new CornerRadius(1.5);

                    // ceil(i / 2) * 2 is always even, so this matches only when BucketNum is even.
                    // With 24 bins in double mode, i = 23 and i = 24 both give 24, so both tiles
                    // in the last column get a right border of 2.
                    if ((int)Math.Ceiling(i / 2.0) * 2 == BucketNum)
                    {
                        uc.OutsideThickness = new Thickness(0, 2, 2, 2);
                    }
                    else
                    {
                        uc.OutsideThickness = new Thickness(0, 2, 0, 2);
                    }
                    // Stored as the 1-based index in text; ccBucket_ccClick parses it back to an
                    // int.
                    uc.BucketNO = (i).ToString();
                    // Binding paths pad the bin number to two digits, so bin 7 binds under the
                    // suffix 07. CommType 0 reads properties of one notify object per bin, such as
                    // BucketRealTimeValueNotify_NO_07. CommType 1 reads numbered properties of
                    // shared objects, such as BucketParameterNotify.LowLevel_NO_07. Any other
                    // CommType leaves the tiles unbound.
                    if (CommType == 0)
                    {
                        uc.SetBinding(UserControls.ccBucket.xLowLevel, string.Format("BucketRealTimeValueNotify_NO_{0:00}.LowLevel", i));
                        uc.SetBinding(UserControls.ccBucket.xMaterialNO, string.Format("BucketRealTimeValueNotify_NO_{0:00}.MaterialNo", i));
                        uc.SetBinding(UserControls.ccBucket.xMeasurement, string.Format("BucketRealTimeValueNotify_NO_{0:00}.MeasuringFlag", i));
                        uc.SetBinding(UserControls.ccBucket.xshowBucketLock, string.Format("BucketRealTimeValueNotify_NO_{0:00}.showBucketLock", i));
                        uc.SetBinding(UserControls.ccBucket.xBucketLock, string.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketNoLock", i));
                        uc.SetBinding(UserControls.ccBucket.xMaterialStock, string.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketNoStock", i));
                        uc.SetBinding(UserControls.ccBucket.xBucketType, string.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketType", i));
                        uc.SetBinding(UserControls.ccBucket.xWorkOrderNO, string.Format("BucketRealTimeValueNotify_NO_{0:00}.WorkOrderNO", i));
                    }
                    else if (CommType == 1)
                    {

                        uc.SetBinding(UserControls.ccBucket.xLowLevel, string.Format("BucketParameterNotify.LowLevel_NO_{0:00}", i));
                        // Under CommType 1 the material field follows ShowPartName and binds the
                        // name instead of the number. The measuring flag, lock and work-order
                        // paths come from separate notify objects.
                        if (Common.Mtd.ShowPartName)
                            uc.SetBinding(UserControls.ccBucket.xMaterialNO, string.Format("BucketParameterNotify.MaterialName_NO_{0:00}", i));
                        else
                            uc.SetBinding(UserControls.ccBucket.xMaterialNO, string.Format("BucketParameterNotify.MaterialNo_NO_{0:00}", i));
                        uc.SetBinding(UserControls.ccBucket.xMeasurement, string.Format("MeasuringFlagStateNotify.MeasuringFlag_NO_{0:00}", i));
                        uc.SetBinding(UserControls.ccBucket.xshowBucketLock, string.Format("BucketParameterNotify.showBucketLock_NO_{0:00}", i));
                        uc.SetBinding(UserControls.ccBucket.xBucketLock, string.Format("BucketNoLockNotify.BucketNoLock_NO_{0:00}", i));
                        uc.SetBinding(UserControls.ccBucket.xMaterialStock, string.Format("BucketParameterNotify.BucketNoStock_NO_{0:00}", i));
                        uc.SetBinding(UserControls.ccBucket.xBucketType, string.Format("BucketParameterNotify.BucketType_NO_{0:00}", i));
                        uc.SetBinding(UserControls.ccBucket.xWorkOrderNO, string.Format("MeasuringFlagStateNotify.WorkOrderNO_NO_{0:00}", i));
                    }
                    // Every bin tile opens the parameter editor through ccBucket_ccClick.
                    uc.ccClick += new UserControls.ccBucket.OnClickEventArgs(ccBucket_ccClick);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
            }
        }

        /// <summary>
        /// 动态添加ccWorkOrderBatchUC
        /// </summary>
        /// <param name="ScaleNum"></param>
        private void LoadWorkOrderBatch(int ScaleNum)
        {
            try
            {
                UserControls.ccWorkOrderBatch uc;
                // One column per scale, numbered from 1; a ScaleNum of 0 creates nothing.
                for (int i = 1; i <= ScaleNum; i++)//创建秤列并在Grid中显示
                {
                    uc = new UserControls.ccWorkOrderBatch();
                    ScaleGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    ScaleGrid.Children.Add(uc);
                    //设置UC是否显示
                    uc.showScale = Visibility.Visible;
                    uc.NotshowScale = Visibility.Hidden;
                    uc.OutsideTopCornerRadius = new CornerRadius(3);
                    uc.InsideTopThickness = new Thickness(1, 2, 1, 2);
                    uc.InsideTopCornerRadius = new CornerRadius(1.5);
                    uc.OutsideBottomCornerRadius = new CornerRadius(3);
                    uc.InsideBottomThickness = new Thickness(1.2);
                    uc.InsideBottomCornerRadius = new CornerRadius(1.5);

                    // Every scale column has a left outer border of 0; only the last column adds a
                    // right border of 2, which closes the row.
                    if (i != ScaleNum)
                    {
                        uc.OutsideTopThickness = new Thickness(0, 2, 0, 2);
                        uc.OutsideBottomThickness = new Thickness(0, 2, 0, 2);
                    }
                    else
                    {
                        uc.OutsideBottomThickness = new Thickness(0, 2, 2, 2);
                        uc.OutsideTopThickness = new Thickness(0, 2, 2, 2);
                    }

                    // Paths resolve against the inherited DataContext, with one
                    // MeasuringScaleRealValue_NO_xx object per scale and the same two-digit
                    // padding as the bin tiles. For example, scale 3 reads
                    // MeasuringScaleRealValue_NO_03.Batch.
                    uc.SetBinding(UserControls.ccWorkOrderBatch.xWorkOrderNo, string.Format("MeasuringScaleRealValue_NO_{0:00}.WorkOrderNo", i));
                    uc.SetBinding(UserControls.ccWorkOrderBatch.xBatch, string.Format("MeasuringScaleRealValue_NO_{0:00}.Batch", i));
                    uc.SetBinding(UserControls.ccWorkOrderBatch.xSetTotalValue, string.Format("MeasuringScaleRealValue_NO_{0:00}.SetTotalValue", i));
                    uc.SetBinding(UserControls.ccWorkOrderBatch.xActualTotalValue, string.Format("MeasuringScaleRealValue_NO_{0:00}.ActualTotalValue", i));
                    uc.SetBinding(UserControls.ccWorkOrderBatch.xScaleRealValue, string.Format("MeasuringScaleRealValue_NO_{0:00}.ScaleRealValue", i));
                    uc.SetBinding(UserControls.ccWorkOrderBatch.xSetWeightingValue, string.Format("MeasuringScaleRealValue_NO_{0:00}.SetValue", i));
                    uc.SetBinding(UserControls.ccWorkOrderBatch.xScaleAlarm, string.Format("MeasuringScaleRealValue_NO_{0:00}.ScaleAlarm", i));
                    uc.SetBinding(UserControls.ccWorkOrderBatch.xBatchAlarm, string.Format("MeasuringScaleRealValue_NO_{0:00}.BatchAlarm", i));
                    Grid.SetRow(uc, 0);
                    Grid.SetColumn(uc, i - 1);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
            }
        }

        /// <summary>
        /// 批次切换完成事件,比如放舱状态变为放舱确认
        /// </summary>
        /// <param name="workOrderNo"></param>
        /// <param name="Batch"></param>
        private void Machine_WorkOrderBatchChange(string workOrderNo, int Batch)
        {
            try
            {
                // When MES is present, the finished batch is reported first through
                // AutoScale.Forms.Class1.MicroScale_BatchComplete, before the shared current order
                // and batch are changed.
                if (Common.Mtd.MESExist)
                {
                    AutoScale.Forms.Class1 cls = new AutoScale.Forms.Class1();
                    cls.MicroScale_BatchComplete(workOrderNo, Batch);
                }
                // WorkOrderSechdule_Refresh compares rows against the static RealTimeValue pair,
                // and the WO_Ending log records its batch as the old value.
                RealTimeValue.CurrentWorkOrderNo = workOrderNo;
                RealTimeValue.CurrentBatch = Batch;

                // OnLineManualScaleType 2 or more also updates a manual-scale copy:
                // RealTimeValue_2412MS when MachineType is 24, and RealTimeValueMS for any other
                // type. Below 2, only RealTimeValue changes.
                if (Common.Mtd.OnLineManualScaleType >= 2 && Common.Mtd.MachineType == 24)
                {
                    RealTimeValue_2412MS.CurrentWorkOrderNo = workOrderNo;
                    RealTimeValue_2412MS.CurrentBatch = Batch;
                }
                else if (Common.Mtd.OnLineManualScaleType >= 2)
                {
                    RealTimeValueMS.CurrentWorkOrderNo = workOrderNo;
                    RealTimeValueMS.CurrentBatch = Batch;
                }

                // Ends by reloading the schedule and refilling the queue tiles from the template's
                // lists.
                MSWorkOrderBatchChange();
            }
            catch (Exception e)
            {
                Common.Log.GetIns().WriteErrorLog(e, Common.Log.LogType.RUN);
            }
        }

        /// <summary>
        /// Reset counterpart of Machine_WorkOrderBatchChange. It clears the same static order and
        /// batch values to an empty string and 0, using the same checks, then runs MSReset to empty
        /// the template's lists and reset the manual scale.
        /// </summary>
        private void ct_SystemResetEvent(object obj)
        {
            try
            {
                RealTimeValue.CurrentWorkOrderNo = "";
                RealTimeValue.CurrentBatch = 0;

                if (Common.Mtd.OnLineManualScaleType >= 2 && Common.Mtd.MachineType == 24)
                {
                    RealTimeValue_2412MS.CurrentWorkOrderNo = "";
                    RealTimeValue_2412MS.CurrentBatch = 0;
                }
                else if (Common.Mtd.OnLineManualScaleType >= 2)
                {
                    RealTimeValueMS.CurrentWorkOrderNo = "";
                    RealTimeValueMS.CurrentBatch = 0;
                }
                MSReset(null);
            }
            catch (Exception e)
            {
                Common.Log.GetIns().WriteErrorLog(e, Common.Log.LogType.RUN);
            }
        }

        private void MSWorkOrderBatchChange()
        {
            try
            {
                // The schedule reload runs on the caller's thread; only the tile updates below go
                // through the dispatchers. Both Invoke calls are synchronous, so this method
                // returns after the tiles are updated.
                WorkOrderSechdule_Refresh();
                WorkOrderScaleGrid.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // Each queue tile is blanked first, then filled from listWorkOrderNotifys
                        // at the same index. Tiles beyond the list's length stay blank: three
                        // tiles and one entry leave tiles 2 and 3 empty. Every child must be a
                        // ucWorkOrderBatch; otherwise the cast throws, the catch logs it, and the
                        // remaining tiles are not visited.
                        for (int i = 0; i < WorkOrderScaleGrid.Children.Count; i++)
                        {
                            UserControls.ucWorkOrderBatch item = (UserControls.ucWorkOrderBatch)WorkOrderScaleGrid.Children[i];
                            item.WorkOrderNo = "";
                            item.Batch = "";

                            if (ct.listWorkOrderNotifys.Count > i)
                            {
                                item.WorkOrderNo = ct.listWorkOrderNotifys[i].WorkOrderNo;
                                item.Batch = ct.listWorkOrderNotifys[i].Batch.ToString();
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
                    }
                }));

                // Same refill for the manual-scale queue tiles, using listMSWorkOrderNotifys.
                MSWorkOrderScaleGrid.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        for (int i = 0; i < MSWorkOrderScaleGrid.Children.Count; i++)
                        {
                            UserControls.ucWorkOrderBatch item = (UserControls.ucWorkOrderBatch)MSWorkOrderScaleGrid.Children[i];
                            item.WorkOrderNo = "";
                            item.Batch = "";

                            if (ct.listMSWorkOrderNotifys.Count > i)
                            {
                                item.WorkOrderNo = ct.listMSWorkOrderNotifys[i].WorkOrderNo;
                                item.Batch = ct.listMSWorkOrderNotifys[i].Batch.ToString();
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
                    }
                }));
            }
            catch (Exception e)
            {
                Common.Log.GetIns().WriteErrorLog(e, Common.Log.LogType.RUN);
            }
        }

        private void MSReset(object obj)
        {
            try
            {
                // Clears the template's barcode, queue and work-order lists before the refresh, so
                // MSWorkOrderBatchChange leaves every queue tile blank. The static CurrentState
                // that ManualScaleInfo is bound to is disposed, and msReset on the manual scale
                // runs last. The argument is not used.
                ct.listWorkOrderCompletionBarcodeModels.Clear();
                ct.listMSWorkOrderCompletionBarcodeModels.Clear();
                ct.QueueMSWorkBatchs.Clear();
                ct.listMSWorkOrderNotifys.Clear();
                ct.listWorkOrderNotifys.Clear();

                Business.StationUI.OnLineManual.ManualScalePCMS.CurrentWorkOrder.CurrentState.Dispose();
                MSWorkOrderBatchChange();
                manualScalePCMS.msReset();
            }
            catch (Exception e)
            {
                Common.Log.GetIns().WriteErrorLog(e, Common.Log.LogType.RUN);
            }
        }

        /// <summary>
        /// 控制台传来的消息,不再需要控制台来选择配方
        /// 改成由手动秤操作单机模糊查询
        /// </summary>
        /// <param name="obj"></param>
        private void Machine_FormualToChoose(object obj)
        {
            try
            {
                // The chooser is modal. Its FormulaChoosed handler maps the chosen entry into a
                // FormulaDetailModel and writes it to the machine. Exceptions that reach the outer
                // catch are dropped without logging.
                frm_ManualChooseFormula manualChooseFormula = new frm_ManualChooseFormula();

                manualChooseFormula.FormulaChoosed += (FormulaEntryParamModel fe) =>
                {
                    FormulaDetailModel fdm = new FormulaDetailModel();
                    // ID takes the entry's ParamID, and ConduitNo repeats BucketNo. Weight,
                    // speeds, inching, drop and tolerance are copied field by field.
                    fdm.ID = fe.ParamID;

                    fdm.FormulaNo = fe.FormulaCode;
                    fdm.BucketNo = fe.BucketNo;
                    fdm.ConduitNo = fe.BucketNo;
                    fdm.MaterialNo = fe.MaterialNo;

                    fdm.SetValue = fe.MaterialWeight;
                    fdm.Speed1 = fe.Speed1;
                    fdm.Speed2 = fe.Speed2;
                    fdm.Speed3 = fe.Speed3;
                    fdm.Inch = fe.Inching;
                    fdm.Drop = fe.DropDiff;
                    fdm.Tolerance = fe.Tolerance;
                    // The serial number comes from the last two characters of the bin number, so
                    // "B12" gives 12. An empty bin number gives 0, and a bin number of one
                    // character is read whole.
                    fdm.ConduitSerialNo = int.Parse(string.IsNullOrEmpty(fdm.BucketNo) ? "0" : Math.Ceiling(decimal.Parse(fdm.BucketNo.Substring(Math.Max(0, fdm.BucketNo.Length - 2)))).ToString());

                    // Without a template, the chosen formula is not written anywhere.
                    if (ct != null)
                    {
                        ct.ONFormulaWrite(fdm);
                    }
                };
                manualChooseFormula.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 工单生产状态变了
        /// </summary>
        /// <param name="obj"></param>
        private void Machine_WorkOrderStateChange(object obj)
        {
            // Reloads through the parameterless overload, so no batch is pushed back to the
            // template.
            WorkOrderSechdule_Refresh();
        }

        /// <summary>
        /// 物料库存变化事件
        /// </summary>
        /// <param name="obj"></param>
        private void Machine_MaterialStockChange(object obj)
        {
            // Stock changes matter here only with the Modbus interface, which then reads bin
            // quantities again.
            if (Common.Mtd.UseModbusInterface) Business.ModbusServer.GetBucketQty();
        }

        /// <summary>
        /// 刷新工单进度
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="Batch"></param>
        private void WorkOrderSechdule_Refresh(string WorkOrderNo, int Batch)
        {
            // Pushes the given order and batch into the template with the flag set to true;
            // nothing happens while ct is null.
            if (ct != null)
            {
                ct.UpdateWorkOrderBatch(WorkOrderNo, Batch, true);
            }
        }

        /// <summary>
        /// 刷新WoSchedule工单进度
        /// </summary>
        private void WorkOrderSechdule_Refresh()
        {
            // A call with no arguments selects this overload over the one with an optional
            // parameter. It passes null, so the object overload reloads the schedule without
            // pushing the current order's batch to the template.
            WorkOrderSechdule_Refresh(null);
        }


        /// <summary>
        /// 刷新WoSchedule工单进度
        /// </summary>
        private void WorkOrderSechdule_Refresh(object objs = null)
        {
            try
            {
                // When the connection flag is false, the error box is shown modally through the
                // application dispatcher and no tile is touched. Invoke waits until the box is
                // closed, so a calling loop pauses here.
                if (!Common.Mtd.DatabaseConnectionOK)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }


                B_MainForm b_Query = new B_MainForm();
                // Only the first four rows are shown: six rows give RowNum 4, and two rows give 2.
                // Row order is whatever GetWorkOrderList returns.
                DataTable dt = b_Query.GetWorkOrderList(null);

                int RowNum = dt.Rows.Count > 4 ? 4 : dt.Rows.Count;
                GWoSchedule.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // All tiles are blanked and rebound first, so tiles beyond RowNum appear
                        // empty; their TbColor is not reset. The fill loop below expects at least
                        // RowNum ucWoSchedule children in GWoSchedule.
                        for (int i = 0; i < GWoSchedule.Children.Count; i++)
                        {
                            UserControls.ucWoSchedule uc = (UserControls.ucWoSchedule)GWoSchedule.Children[i];
                            uc.C0Text = string.Empty;
                            uc.C1Text = string.Empty;
                            uc.C2Text = string.Empty;
                            uc.C3Text = string.Empty;
                            uc.BindData();
                        }

                        for (int i = 0; i < RowNum; i++)
                        {
                            UserControls.ucWoSchedule uc = (UserControls.ucWoSchedule)GWoSchedule.Children[i];
                            // C0 is the 1-based position, C1 the work order number and C2 the
                            // BatchNum column.
                            uc.C0Text = (i + 1).ToString();
                            uc.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                            uc.C2Text = dt.Rows[i]["BatchNum"].ToString();
                            // With ShowFormulaName set, FormulaName is shown and a database null
                            // becomes an empty string; otherwise FormulaCode is shown.
                            if (Common.Mtd.ShowFormulaName)
                            {
                                uc.C3Text = dt.Rows[i]["FormulaName"] != DBNull.Value ? dt.Rows[i]["FormulaName"].ToString() : string.Empty;
                            }
                            else
                            {
                                uc.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                            }

                            // Pads the order number and the formula text to the longer of the two.
                            // For example, "WO123" and "F1" give "F1" padded with three spaces to
                            // length 5.
                            int maxLength = uc.C1Text.Length > uc.C3Text.Length ? uc.C1Text.Length : uc.C3Text.Length;
                            uc.C1Text = uc.C1Text.PadRight(maxLength, ' ');
                            uc.C3Text = uc.C3Text.PadRight(maxLength, ' ');

                            // OrderState 3, 2 and 1 map to Finished, Running and Waiting; any
                            // other value leaves the tile's previous colour.
                            switch (dt.Rows[i]["OrderState"].ToString())
                            {
                                case "3":
                                    uc.TbColor = UserControls.uc.WoScheduleColor.Finished;
                                    break;
                                case "2":
                                    uc.TbColor = UserControls.uc.WoScheduleColor.Running;
                                    break;
                                case "1":
                                    uc.TbColor = UserControls.uc.WoScheduleColor.Waiting;
                                    break;
                            }
                            uc.BindData();

                            try
                            {
                                // Only the row whose number equals
                                // RealTimeValue.CurrentWorkOrderNo can push its BatchNum into the
                                // template, and only when objs is non-null and Convert.ToBoolean
                                // gives true. Parameterless callers pass null and never push. A
                                // BatchNum that is not an integer, or an objs that cannot be
                                // converted, throws and is logged for this row only.
                                if (dt.Rows[i]["WorkOrderNo"].ToString() == RealTimeValue.CurrentWorkOrderNo)
                                {
                                    //以前程序中刷新OpcWorkOrderNotify对象，通知ScaleSelfAdaptionTask更新秤的当前工单批次，
                                    //现在把工单、批次所有信息挪到Scale中,所以需要单独调用函数每秤去独立刷新

                                    if (objs != null && Convert.ToBoolean(objs))
                                    {
                                        if (ct != null)
                                        {
                                            ct.UpdateWorkOrderBatch(dt.Rows[i]["WorkOrderNo"].ToString(), Convert.ToInt32(dt.Rows[i]["BatchNum"].ToString()), true);
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors inside the dispatcher block and outside it are both logged under
                        // the AccessDB log type.
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.AccessDB);
                    }
                }));
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.AccessDB);
            }

        }

        /// <summary>
        /// 菜单栏点击事件,改变服务器设置,各个Form将会检测修改
        /// </summary>
        /// <param name="MenuCode"></param>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            // MenuCode values not listed here are ignored.
            switch (MenuCode)
            {
                case "MaterialAndBucket"://料仓物料属性
                    if (ct != null)
                    {
                        ct.GetMaterialBucket();
                    }
                    break;
                case "FactoryParaConf":
                    // The configuration dialogs receive opcSystemSetting, which is null unless
                    // CommType was 1. Each click creates a new dialog and stores it in the field
                    // of the same name.
                    frm_FactoryConfig = new frm_FactoryConfig(opcSystemSetting);
                    frm_FactoryConfig.ShowDialog();
                    break;
                case "BucketStock"://料仓库存属性
                    if (ct != null)
                    {
                        ct.GetMaterialStock(false);
                    }
                    break;
                case "UserLogin"://用户登陆
                    // After a login, the function buttons recompute their status.
                    FunBtn.SetButtonStatus();
                    break;
                case "SystemConfig"://系统参数设置
                    frm_SystemConfig = new frm_SystemConfig(opcSystemSetting);

                    // After the system settings change, the manual weighing parameters held by
                    // RealTimeValueMS are reloaded.
                    frm_SystemConfig.ModifySystemConfig += () =>
                    {
                        AutoScale.Business.Common.SystemClass.RealTimeValueMS.manualWeightingParameter.GetMSWeightParams();
                    };

                    frm_SystemConfig.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        private void Menu1_ChangeLang(string MenuCode)
        {
            // Language changes reach the template only when one exists.
            if (ct != null) ct.ChangeLanguage(MenuCode);
        }

        private void FunBtn_ClickReset()
        {
            try
            {
                // Asks for confirmation first. The reset then runs only when a template exists and
                // is not in ManualOperation; otherwise a Yes answer has no effect. The reset is
                // followed by writing operation logs.
                if (MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo,
                            MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    if (ct != null && ct.runningState != OPC.MicroScale.Business.Common.SystemManage.SystemEnum.RunningState.ManualOperation)
                    {
                        ct.PCControlReset();
                        ct.AddOperationLogs();
                    }
                }

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.AccessDB);
            }
        }

        private void FunBtn_AutoManualMode()
        {
            // The mode change is sent only when a template exists and its runningState is not
            // ManualOperation.
            if (ct != null && ct.runningState != OPC.MicroScale.Business.Common.SystemManage.SystemEnum.RunningState.ManualOperation)
            {
                ct.AutoManualMode();
            }
        }

        private void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {
                string workOrderNo = string.Empty;
                int batch = 0;
                B_MainForm b = null;
                // The first switch validates. WO_Switch requires CanJumpOrderQueue to allow it,
                // and WO_Ending requires a current work order; any other button text returns here.
                // b is assigned only for WO_Switch, and only the WO_Switch block below uses it.
                switch (obj.ToString())
                {
                    case "WO_Switch":
                        b = new B_MainForm();
                        if (!b.CanJumpOrderQueue())
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();
                            return;
                        }
                        break;
                    case "WO_Ending":
                        workOrderNo = ct.CurrentWorkOrder.WorkOrderNo;
                        batch = ct.CurrentWorkOrder.CurrentBatch;
                        if (string.IsNullOrEmpty(workOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        break;
                    default:
                        return;
                }

                // Reads the template's current order and batch again for both actions; the
                // WO_Ending case had already read the same values.
                workOrderNo = ct.CurrentWorkOrder.WorkOrderNo;
                batch = ct.CurrentWorkOrder.CurrentBatch;

                if (obj.ToString().Equals("WO_Switch"))
                {
                    if (string.IsNullOrEmpty(workOrderNo))
                    {
                        new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                        return;
                    }
                    // Both actions ask for confirmation with the same prompt; No returns without
                    // changing anything.
                    if (MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo,
                                MessageBoxImage.Question) == MessageBoxResult.No) return;

                    // WO_Switch passes false to UpdateWorkOrderBatch, while WO_Ending below passes
                    // true. The jump is then recorded against this order through UpdateJumpState.
                    ct.UpdateWorkOrderBatch(workOrderNo, batch, false);
                    b.UpdateJumpState(workOrderNo);

                    //记录日志
                    try
                    {
                        // The operation log has a header with the operator nickname, form code,
                        // action code and time, plus one entry per field: the work order and the
                        // batch. A logging failure goes to the error log and does not stop the
                        // success message.
                        List<OperationLog> listOperationLog = new List<OperationLog>();
                        OperationLog operationLog;
                        OperationLog operationEntity = new OperationLog()
                        {
                            Operator = UserAuthority.Common.Mtd.UserNickName,
                            OperatingForm = "W1192",
                            OperatingType = "W1077",
                            OperatingTime = DateTime.Now,
                        };

                        operationLog = new OperationLog();
                        operationLog.Field = "W0084";
                        operationLog.NewValue = workOrderNo;
                        listOperationLog.Add(operationLog);

                        operationLog = new OperationLog();
                        operationLog.Field = "W0101";
                        operationLog.NewValue = batch.ToString();
                        listOperationLog.Add(operationLog);

                        new B_OperationLog().AddOperationLogs(listOperationLog, operationEntity);
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
                    }

                    new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();

                }

                if (obj.ToString().Equals("WO_Ending"))
                {
                    if (string.IsNullOrEmpty(workOrderNo))
                    {
                        new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                        return;
                    }
                    if (MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
                    // Saves the current batch as the order's TargetBatchNum, so order WO1 at batch
                    // 5 is saved with target 5. It then pushes the same order and batch into the
                    // template.
                    WorkOrderModel model = new WorkOrderModel()//获取当前工单
                    {
                        WorkOrderNo = workOrderNo,
                        TargetBatchNum = batch,
                    };
                    B_WorkOrder bWorkOrder = new B_WorkOrder();
                    bWorkOrder.UpdateWorkOrder(model);
                    ct.UpdateWorkOrderBatch(workOrderNo, batch, true);

                    try
                    {
                        List<OperationLog> listOperationLog = new List<OperationLog>();
                        OperationLog operationLog;
                        OperationLog operationEntity = new OperationLog()//创建记录类
                        {
                            Operator = UserAuthority.Common.Mtd.UserNickName,
                            OperatingForm = "W1192",
                            OperatingType = "W1078",
                            OperatingTime = DateTime.Now,
                        };

                        operationLog = new OperationLog();
                        operationLog.Field = "W0084";
                        operationLog.NewValue = workOrderNo;
                        listOperationLog.Add(operationLog);

                        operationLog = new OperationLog();
                        operationLog.Field = "W0101";
                        // The old value comes from the static RealTimeValue.CurrentBatch kept by
                        // Machine_WorkOrderBatchChange; the new value is the template's current
                        // batch.
                        operationLog.OldValve = RealTimeValue.CurrentBatch.ToString();
                        operationLog.NewValue = batch.ToString();
                        listOperationLog.Add(operationLog);

                        new B_OperationLog().AddOperationLogs(listOperationLog, operationEntity);
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
                    }
                    B_MainForm.RefreshWorkOrderList();
                    new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
            }

        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading the window shuts down the whole application.
            Application.Current.Shutdown();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Without a template, the window closes without any prompt.
                if (ct != null)
                {
                    // A close is refused unless the template's MState is Running or Locked; in
                    // those states the user must confirm.
                    if (ct.MState != OPC.MicroScale.Business.Common.SystemManage.SystemEnum.RunningState.Running && ct.MState != OPC.MicroScale.Business.Common.SystemManage.SystemEnum.RunningState.Locked)
                    {
                        MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        var result = MessageBox.Show(Application.Current.FindResource("A0051").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo,
                            MessageBoxImage.Question);
                        if (result != MessageBoxResult.Yes)
                        {
                            e.Cancel = true;
                            return;
                        }
                        //close opc connect
                        OPCSystemSetting.DisConnectServer();
                        // Environment.Exit ends the process right after the server disconnect, so
                        // the remaining closing steps do not run.
                        Environment.Exit(0);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
            }
        }

        private void ccBucket_ccClick(string BucketNO, string WorkOrderNO, object obj)
        {
            try
            {
                // Checks run in this order: an empty bin number returns; then the number is
                // parsed, so non-numeric text throws and is logged even when no work order is set;
                // then an empty work order or a missing template returns without opening the
                // editor.
                if (string.IsNullOrWhiteSpace(BucketNO)) return;
                int iBucketNO = int.Parse(BucketNO);
                if (string.IsNullOrWhiteSpace(WorkOrderNO)) return;

                if (ct == null) return;

                frm_ModifyParameter frm_ModifyParameter = new frm_ModifyParameter(WorkOrderNO, iBucketNO);
                // After the editor saves, the template reloads that work order's parameters.
                frm_ModifyParameter.FinishUpdate += (object obj1) =>
                {
                    ct.UpdateWorkOrderParameter(WorkOrderNO);
                };

                frm_ModifyParameter.ShowDialog();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
            }
        }

        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                // Skipped in the designer. The IsUseFinger and IsFingerLogin flags are copied into
                // UserAuthority before login, deleg1 is registered for both the check and init
                // callbacks, and the menu is loaded before Login runs.
                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    UserAuthority.Common.Mtd.IsUseFinger = Common.Mtd.IsUseFinger;
                    UserAuthority.Common.Mtd.IsFingerLogin = Common.Mtd.IsFingerLogin;
                    B_Api bll = new B_Api();
                    //用户登录及权限设置
                    bll.SetFormAuthCheckDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                    bll.SetFormAuthInitDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                    Menu1.MenuLoad();
                    bll.Login();

                    OnMenuInitLoad();

                }
            }
            catch (Exception ex)
            {
                // Errors here are shown in a message box with the full exception text and are not
                // logged.
                MessageBox.Show(ex.ToString());
            }
        }

        private void deleg1(string[] p)
        {
            try
            {
                // Runs after login. The new user name becomes the OperatorID of the settings
                // object when it exists, then the rights under menu number M037 decide which
                // buttons are enabled.
                B_Api bll = new B_Api();
                if (opcSystemSetting != null)
                {
                    opcSystemSetting.OperatorID = UserAuthority.Common.Mtd.UserName;
                }

                List<AuthModel> listAuth = bll.GetAuthByMenuNo("M037");
                bool isVisible = false;

                // Reset, Switch and Finish are matched case-sensitively against AuthNo after
                // trimming. A missing right disables its button, so an empty list disables all
                // three.
                foreach (var item in listAuth)
                {
                    if (item.AuthNo.Trim() == "Reset")
                    {
                        isVisible = true;
                        break;
                    }
                }
                FunBtn.ImgReset.IsEnabled = isVisible;

                isVisible = false;
                foreach (var item in listAuth)
                {
                    if (item.AuthNo.Trim() == "Switch")
                    {
                        isVisible = true;
                        break;
                    }
                }
                FunBtn.ImgChaDan.IsEnabled = isVisible;

                isVisible = false;
                foreach (var item in listAuth)
                {
                    if (item.AuthNo.Trim() == "Finish")
                    {
                        isVisible = true;
                        break;
                    }
                }
                FunBtn.ImgEnd.IsEnabled = isVisible;
            }
            catch
            {
                // Rethrows to the caller of the callback unchanged.
                throw;
            }
        }

        private void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth)
        {
            // Passes menu clicks straight to the base window.
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }

        protected override void OnChangeLanguage(string LanguageCode)
        {
            // Forwards language changes from the base window to Menu1.
            Menu1._changeLanguage(LanguageCode);
        }
        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // Routes the base window's menu-click notification into Menu1_AfterMenuClick.
            Menu1_AfterMenuClick(MenuCode);
        }

        /// <summary>
        /// The object changed here is the one passed to the template and the configuration dialogs
        /// when they were created.
        /// </summary>
        protected override void OnChangePrintSetting(bool IsPrint)
        {
            // The setting is stored only when the PLC settings exist. In other modes opcSystemSetting is null.
            if (opcSystemSetting != null)
                opcSystemSetting.IsPrint = IsPrint;
        }

        private void SomeCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            // Commands are identified by their RoutedUICommand text. Only F8 is handled: it opens
            // the manual barcode dialog, whose result goes to ct.ManualQueryBarcode. Without a
            // template nothing opens.
            switch ((e.Command as System.Windows.Input.RoutedUICommand).Text)
            {
                case "F8":
                    {
                        if (this.ct != null)
                        {
                            ManualBarcode mbc = new ManualBarcode();
                            mbc.manualBarcodeComplete += this.ct.ManualQueryBarcode;
                            mbc.ShowDialog();
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// Shared by the UI thread and the alarm polling task. It is set when the alarm list opens
        /// and cleared by mal_Closing, which ends the loop.
        /// </summary>
        bool Isopen = false;
        private void AlarmListBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Isopen = true;
                // The alarm window is placed at the offset of workOrderBatchGrid inside Grid and
                // sized to its actual size. Convert.ToInt64 rounds, so a width of 300.6 becomes
                // 301.
                System.Windows.Point relativePoint = workOrderBatchGrid.TranslatePoint(new System.Windows.Point(0, 0), Grid);
                MachineAlarmList mal = new MachineAlarmList(ct);
                mal.Closing += mal_Closing;
                mal.WindowStartupLocation = WindowStartupLocation.Manual;
                mal.Left = relativePoint.X;
                mal.Top = relativePoint.Y;
                mal.Height = Convert.ToInt64(workOrderBatchGrid.ActualHeight);
                mal.Width = Convert.ToInt64(workOrderBatchGrid.ActualWidth);

                // While the list is open, a task refreshes its alarms every 500 ms. ShowDialog
                // blocks here until the list closes, and the loop stops at its next check of
                // Isopen.
                Task tWO = new Task(() =>
                {
                    while (Isopen)
                    {
                        try
                        {
                            mal.OpcBindAlarmLists();
                            System.Threading.Thread.Sleep(500);
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.RUN);
                        }
                    }
                });
                tWO.Start();
                mal.ShowDialog();
            }
            catch (Exception)
            {
                throw;
            }
        }

        void mal_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the flag lets the polling loop exit after its current pass.
            Isopen = false;

        }
    }
}
