/*
 * Runs the main operator window of an automatic weighing machine. On load it reads the system
 * settings and, in PLC mode (CommType 1), builds a one-bucket or two-bucket scale control, hosts
 * it, points the bucket, batch, alarm, barcode and button panels at its notify objects, and
 * subscribes to its events. Bucket and scale tiles are then generated and bound by indexed path
 * strings. A work order list of at most six rows is reloaded from the database on control events,
 * MES messages, a 15-second poll and Modbus calls. The static current order and batch are written
 * on batch change, cleared on reset and read by the list refresh.
 */
using DeviceServiceEx;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TcpTxRx;
using UserAuthority;
using UserAuthority.BLL;
using UserAuthority.Common;
using UserAuthority.Model;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Forms;
using AutoScale.UserControls;
using static AutoScale.UserControls.uc;
using System.ComponentModel;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using OPC.MicroScale.Business;
using OPC.MicroScale.Business.CustomMachine;
using OPC.MicroScale.Business.SystemConfig;
using frm_SystemConfig = OPC.MicroScale.Business.SystemConfig.frm_SystemConfig;
using frm_FactoryConfig = OPC.MicroScale.Business.SystemConfig.frm_FactoryConfig;
using OPC.MicroScale.Business.CustomModel;
using System.Collections.Generic;
using System.Windows.Input;
using OPC.MicroScale.Business.Common.SystemManage;

namespace AutoScale
{
    /// <summary>
    /// AutoMachine.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMachine : BaseWindow
    {
        /// <summary>
        /// Scale control hosted in PLCStateGrid. It is created only when CommType is 1, so in every
        /// other mode it stays null, and most handlers that use it check for null first.
        /// </summary>
        private CustomTemplate ct;
        /// <summary>
        /// These hold the last opened configuration dialogs; each menu click replaces the field
        /// with a new instance built from opcSystemSetting.
        /// </summary>
        private frm_SystemConfig frm_SystemConfig;
        private frm_FactoryConfig frm_FactoryConfig;
        /// <summary>
        /// Settings handed to the scale control and the configuration dialogs. They are built only
        /// in PLC mode, and deleg1 refreshes their OperatorID after each login.
        /// </summary>
        private SystemSetting opcSystemSetting;

        #region 与MES交互用TcpTxRx

        /// <summary>
        /// MES message receiver. It is created only when Common.Mtd.MESExist is true and is held in
        /// this field, which keeps the instance referenced by the window.
        /// </summary>
        TcpTxRx.DR dr;
        #endregion

        /// <summary>
        /// Shared between the UI thread and the alarm polling task started in
        /// AlarmListBtn_MouseLeftButtonUp. It is set true before the alarm dialog opens, and
        /// mal_Closing clears it, which ends the polling loop.
        /// </summary>
        private bool Isopen;

        public AutoMachine()
        {
            InitializeComponent();

            // Binds the licence dongle status display to the shared notify object, so it follows
            // RealTimeSoftDogValue without further code here.
            SoftDogState.DataContext = AutoScale.Business.Common.SystemClass.RealTimeSoftDogValue.RealTimeSoftDogNotify;
        }

        /// <summary>
        /// Builds the whole operating screen. The steps run in order inside one try, so an
        /// exception, such as a non-numeric MachineType in int.Parse, skips every later step (scale
        /// control, tiles, MES and Modbus hookups) and is only written to the error log.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region 顯示數值顏色
           
                ErrorMsg.FontColor = CellFontColor.Red;

                #endregion


                #region 工單列表

                //刷新工單狀態相關色彩
                WoSchedule1.TbColor = WoScheduleColor.Finished;
                // These are the initial colors for the six list rows: two finished, one running,
                // three waiting. WorkOrderSechdule_Refresh overwrites them for the rows it fills
                // whose OrderState is 1, 2 or 3.
                WoSchedule2.TbColor = WoScheduleColor.Finished;
                WoSchedule3.TbColor = WoScheduleColor.Running;
                WoSchedule4.TbColor = WoScheduleColor.Waiting;
                WoSchedule5.TbColor = WoScheduleColor.Waiting;
                WoSchedule6.TbColor = WoScheduleColor.Waiting;

                // The last row gets the DownSide style once here; the refresh never changes
                // TbStyle.
                WoSchedule6.TbStyle = UserControlStyles.DownSide;
                #endregion


                // Shows the machine ID with a leading '#', for example "#3" for machine ID 3.
                LineNo.Text = "#" + Common.Mtd.MachineID;



                // Clock task: it loops for the life of the process and marshals each update onto
                // GridTime's dispatcher, because the task runs off the UI thread. It sleeps one
                // second between updates.
                Task tlinetime = new Task(() =>
               {
                   while (true)
                   {
                       GridTime.Dispatcher.Invoke(new Action(() =>
                      {
                          DateTime d = DateTime.Now;

                          EquipDate.Text = d.ToString("yyyy/MM/dd");
                          EquipTime.Text = d.ToString("HH:mm:ss");
                      }));

                       Thread.Sleep(1000);
                   }
               });

                tlinetime.Start();


                //刷新工單列表
                B_MainForm.RefreshWorkOrder += () => { WorkOrderSechdule_Refresh(); };

                //刷新工單包數
                B_MainForm.UpdateWorkOrderBatch += (WorkOderNo, Batch) => { WorkOrderSechdule_Refresh(WorkOderNo, Batch); };

                #region 系统启动

                // The startup check runs on a worker task, so Loaded continues while the database
                // test and the first list load proceed. The error box is created through the
                // application dispatcher because it is a window and needs the UI thread.
                Task t = new Task(() =>
                {
                    if (!Common.Mtd.DatabaseConnectionOK)
                    {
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
                t.Start();


                // MachineType is parsed as the bucket count passed to LoadBucket. ScaleNum below
                // uses one scale per bucket when FunctionType is 1, and otherwise two buckets per
                // scale rounded up: MachineType "5" with FunctionType 2 gives Ceiling(2.5) = 3
                // scales.
                int iMachineNum = int.Parse(SysteSetting.MachineType);
                // Only CommType 1 builds the scale control and opcSystemSetting. For 10 or any
                // other value both stay null, and the panels below keep no DataContext from it.
                if (SysteSetting.CommType == 10)
                {
                    #region 溫控器模式下

                    #endregion

                }
                else if (SysteSetting.CommType == 1)
                {
                    #region 为机台配置参数 PLC模式下
                    // Copies the current settings into the object the scale control receives.
                    // OperatorID is the user logged in at this moment; deleg1 updates it after
                    // later logins.
                    opcSystemSetting = new SystemSetting
                    {
                        ScaleNum = SysteSetting.FunctionType == 1 ? iMachineNum : (int)Math.Ceiling(iMachineNum / 2.0),
                        EachScaleBucketNum = SysteSetting.FunctionType == 1 ? 1 : 2,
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
                        OperatorID = UserAuthority.Common.Mtd.UserName,
                        RepairState = SysteSetting.RepairState,
                        LastScaleNoCheck = SysteSetting.LastScaleNoCheck,
                        isAutoCheckScale = SysteSetting.isAutoCheckScale,
                        ShowPartName = SysteSetting.ShowPartName,
                        AutoCheckScaleTolerance = SysteSetting.AutoCheckScaleTolerance
                    };

                    // The 2D-barcode station name is chosen only when barcodes are created and the
                    // upper-cased factory code equals Common.Mtd.FactoryCode2DBarcode; every other
                    // combination uses the plain name. The value is set on the SystemSetting type
                    // itself, not on opcSystemSetting.
                    if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == Common.Mtd.FactoryCode2DBarcode)
                        SystemSetting.PrintStationName = "Scale012DBarcode";
                    else
                        SystemSetting.PrintStationName = "Scale01";

                    //2桶称
                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        // EachScaleBucketNum is 2 exactly when FunctionType is not 1, so that case
                        // selects the two-barrel control and FunctionType 1 selects the one-barrel
                        // control.
                        ct = new AScaleForTwoBarrels(
                            OPCSystemSetting.printBarcode,
                            OPCSystemSetting.printErrorBarcode,
                            opcSystemSetting);
                    }
                    //1桶称
                    else
                    {
                        ct = new AScaleForABarrels(
                            OPCSystemSetting.printBarcode,
                            OPCSystemSetting.printErrorBarcode,
                            opcSystemSetting);
                    }

                    ct.Margin = new Thickness(10);//原为0  改為10
                    // Control events feed back into this window. A stock change updates the Modbus
                    // quantities, a state change reloads the list, a formula request opens the
                    // picker, a batch change records the current batch and notifies MES, and the
                    // licence and reset events run the dongle check and clear the current values.
                    ct.MaterialStockChange += new CustomTemplate.MaterialStockChangeEventArgs(Machine_MaterialStockChange);
                    ct.WorkOrderStateChange += new CustomTemplate.WorkOrderStateChangeEventArgs(Machine_WorkOrderStateChange);
                    ct.FormualToChoose += new CustomTemplate.ButtonActionEventArgs(Machine_FormualToChoose);
                    ct.WorkOrderBatchChange += new CustomTemplate.WorkOrderBatchChangeEventArgs(Machine_WorkOrderBatchChange);
                    ct.LicenseEvent += ct_LicenseEvent;
                    ct.SystemResetEvent += ct_SystemResetEvent;

                    // The panels resolve their path bindings against these notify objects. These
                    // DataContexts are set only here, so outside PLC mode the panels have none.
                    workOrderBatchGrid.DataContext = ct.MeasuringRealValue;
                    ErrorMsg.DataContext = ct.Alarm;
                    FunBtn.DataContext = ct.MachineParametersNotify;
                    GBucketsArea.DataContext = ct.bucketRealValueNotify;
                    Barcode.DataContext = ct.BarcodeNotify;
                    ErrorBarcodeGrid.DataContext = ct.BarcodeNotify;

                    // The control joins the visual tree only after its events and bindings are
                    // attached.
                    PLCStateGrid.Children.Add(ct);

                    #endregion

                }

                #endregion

                // The tiles are built for every CommType. isDouble is true when FunctionType is 2,
                // and the scale count uses the same formula as ScaleNum above.
                LoadBucket(SysteSetting.FunctionType == 2, iMachineNum, SysteSetting.CommType);
                LoadWorkOrderBatch(SysteSetting.FunctionType == 1 ? iMachineNum : (int)Math.Ceiling(iMachineNum / 2.0));


                #region MES通讯
                // MES hookup: the receiver reloads the list when an Outsourcing_Change message
                // arrives. A separate task reloads it every 15 seconds for the life of the
                // process; the first reload comes 15 seconds after load.
                if (Common.Mtd.MESExist)
                {
                    dr = new TcpTxRx.DR();
                    dr.GetMessage += (TcpTxRx.Function.MessageType mt) =>
                    {
                        if (mt == TcpTxRx.Function.MessageType.Outsourcing_Change)
                        {
                            WorkOrderSechdule_Refresh();
                        }
                    };

                    Task tMes = new Task(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(15000);
                            WorkOrderSechdule_Refresh();
                        }

                    });
                    tMes.Start();

                }

                #endregion

                #region 給modbus Server註冊事件

                // The Modbus registration has its own try, so a failure here shows a message box
                // and the outer log-only handler is not reached.
                try
                {
                    if (Common.Mtd.UseModbusInterface)
                    {
                        Business.ModbusServer.CustomFunCodeRefreshWOEvent += WorkOrderSechdule_Refresh;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure above is only logged. The window stays open with whatever parts were
                // built before the exception.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
            }

        }

        /// <summary>
        /// The scale control calls this licence check through LicenseEvent. It runs the dongle
        /// check and returns its state; if the check throws, it returns false, so a failing check
        /// counts as no licence.
        /// </summary>
        private bool ct_LicenseEvent(object obj)
        {
            try
            {
                EncryptDogMtd dog = new EncryptDogMtd();
                dog.WORunEncryptDogCheck();
                return dog.EncryptDogState;
            }
            catch
            {
                return false;
            }
        }

        #region 料桶 ccBucket

        /// <summary>
        /// 根据料槽数量加载样式  
        /// </summary>
        /// <param name="isDouble">是否为双排料槽排列</param>
        /// <param name="BucketNum"></param>
        private void LoadBucket(bool isDouble, int BucketNum, int CommType)
        {
            // Builds the bucket title column and one tile per bucket. In the double layout, odd
            // buckets take row 0 and even buckets take row 1 of the same column; the single layout
            // gives each bucket its own column. Only CommType 0 and 1 get data bindings, so for
            // other values the tiles are laid out without them.
            try
            {
                // The double layout adds two rows to both grids. The single layout instead resizes
                // rows 0 and 2 of BucketWorkOrderGrid to 4.5 and 6.5 star, which requires that
                // grid to already have at least three rows.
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

                ccBucket cc;
                // One title tile is made per bucket row. Title tiles hide the bucket view and show
                // the header view, choosing the part-name or part-number header by ShowPartName.
                for (int i = 0; i < (isDouble ? 2 : 1); i++)
                {
                    cc = new ccBucket();
                    cc.showBucket = Visibility.Hidden;
                    cc.NotshowBucket = Visibility.Visible;
                    if (Common.Mtd.ShowPartName)
                    {
                        cc.showPartName = Visibility.Visible;
                        cc.NotshowPartName = Visibility.Collapsed;
                    }
                    else
                    {
                        cc.showPartName = Visibility.Collapsed;
                        cc.NotshowPartName = Visibility.Visible;
                    }

                    // Title tiles get left, top and bottom borders only, with the matching corners
                    // rounded.
                    cc.OutsideThickness = new Thickness(2, 2, 0, 2);
                    cc.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    cc.InsideThickness = new Thickness(2, 2, 1, 2);
                    cc.InsideCornerRadius = new CornerRadius(1.5);

                    BucketTitleGrid.Children.Add(cc);
                    Grid.SetRow(cc, i);
                    Grid.SetColumn(cc, 0);
                }

                ccBucket bk;
                // Bucket numbers start at 1 because they become the two-digit suffix of the
                // binding paths.
                for (int i = 1; i <= BucketNum; i++)
                {
                    bk = new ccBucket();
                    BucketGrid.Children.Add(bk);
                    // The column index is Ceiling(i / 2) - 1 in the double layout and i - 1
                    // otherwise. With 5 buckets doubled, buckets 1 and 2 go to column 0, buckets 3
                    // and 4 to column 1, and bucket 5 to column 2.
                    Grid.SetColumn(bk, (int)Math.Ceiling(i / (isDouble ? 2.0 : 1.0)) - 1);
                    // A column is added only for buckets placed in row 0, so each column is
                    // created once: by the odd bucket in the double layout, by every bucket in the
                    // single layout. Five doubled buckets therefore add 3 columns.
                    if (i % 2 == 0 & isDouble)
                    {
                        Grid.SetRow(bk, 1);
                    }
                    else
                    {
                        BucketGrid.ColumnDefinitions.Add(new ColumnDefinition());
                        Grid.SetRow(bk, 0);
                    }

                    bk.showBucket = Visibility.Visible;
                    bk.NotshowBucket = Visibility.Hidden;

                    // Bucket tiles hide both part-name header variants; the part name or number
                    // reaches them through the xMaterialNO binding instead.
                    bk.NotshowPartName = Visibility.Collapsed;
                    bk.showPartName = Visibility.Collapsed;

                    bk.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    bk.InsideThickness = new Thickness(1, 2, 1, 2);
                    bk.InsideCornerRadius = new CornerRadius(1.5);
                    // A right border is drawn when Ceiling(i / 2) * 2 equals BucketNum. With 6
                    // buckets in the double layout, that is buckets 5 and 6, the last column; the
                    // other tiles get top and bottom borders only.
                    if (Math.Ceiling(i / 2.0) * 2 != BucketNum)
                    {
                        bk.OutsideThickness = new Thickness(0, 2, 0, 2);
                    }
                    else
                    {
                        bk.OutsideThickness = new Thickness(0, 2, 2, 2);
                    }

                    // The number is stored as text. ccBucket_ccClick parses the bucket number it
                    // receives with int.Parse, so this text must stay numeric.
                    bk.BucketNO = i.ToString();

                    // Temperature-controller mode binds to one notify object per bucket; bucket 7
                    // gives "BucketRealTimeValueNotify_NO_07.LowLevel". The {0:00} format pads to
                    // at least two digits, so bucket 100 yields "_NO_100".
                    if (CommType == 0)//温控表
                    {
                        bk.SetBinding(ccBucket.xLowLevel, string.Format("BucketRealTimeValueNotify_NO_{0:00}.LowLevel", i));//低料位
                        if (Common.Mtd.ShowPartName)
                        {
                            bk.SetBinding(ccBucket.xMaterialNO, string.Format("BucketRealTimeValueNotify_NO_{0:00}.MaterialName", i));//料号
                        }
                        else
                        {
                            bk.SetBinding(ccBucket.xMaterialNO, string.Format("BucketRealTimeValueNotify_NO_{0:00}.MaterialNo", i));//料号
                        }

                        bk.SetBinding(ccBucket.xMeasurement, string.Format("BucketRealTimeValueNotify_NO_{0:00}.MeasuringFlag", i));//称重
                        bk.SetBinding(ccBucket.xshowBucketLock, string.Format("BucketRealTimeValueNotify_NO_{0:00}.showBucketLock", i));
                        bk.SetBinding(ccBucket.xBucketLock, string.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketNoLock", i));//锁桶
                        bk.SetBinding(ccBucket.xMaterialStock, string.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketNoStock", i));//余料
                        bk.SetBinding(ccBucket.xBucketType, string.Format("BucketRealTimeValueNotify_NO_{0:00}.BucketType", i));//桶身
                        bk.SetBinding(ccBucket.xWorkOrderNO, string.Format("BucketRealTimeValueNotify_NO_{0:00}.WorkOrderNO", i));//工单
                    }
                    else if (CommType == 1)//PLC
                    {
                        // PLC mode binds to shared notify objects, with the bucket number as a
                        // property suffix, such as "BucketParameterNotify.LowLevel_NO_07". The
                        // measuring flag and the work order come from MeasuringFlagStateNotify,
                        // and the lock comes from BucketNoLockNotify.
                        bk.SetBinding(ccBucket.xLowLevel, string.Format("BucketParameterNotify.LowLevel_NO_{0:00}", i));//低料位
                        if (Common.Mtd.ShowPartName)
                            bk.SetBinding(ccBucket.xMaterialNO, string.Format("BucketParameterNotify.MaterialName_NO_{0:00}", i));//料号
                        else
                            bk.SetBinding(ccBucket.xMaterialNO, string.Format("BucketParameterNotify.MaterialNo_NO_{0:00}", i));//料号
                        bk.SetBinding(ccBucket.xMeasurement, string.Format("MeasuringFlagStateNotify.MeasuringFlag_NO_{0:00}", i));//称重
                        bk.SetBinding(ccBucket.xshowBucketLock, string.Format("BucketParameterNotify.showBucketLock_NO_{0:00}", i));
                        bk.SetBinding(ccBucket.xBucketLock, string.Format("BucketNoLockNotify.BucketNoLock_NO_{0:00}", i));//锁桶
                        bk.SetBinding(ccBucket.xMaterialStock, string.Format("BucketParameterNotify.BucketNoStock_NO_{0:00}", i));//余料
                        bk.SetBinding(ccBucket.xBucketType, string.Format("BucketParameterNotify.BucketType_NO_{0:00}", i));//桶身
                        bk.SetBinding(ccBucket.xWorkOrderNO, string.Format("MeasuringFlagStateNotify.WorkOrderNO_NO_{0:00}", i));//工单
                    }

                    // Every bucket tile opens the parameter editor on click, including tiles with
                    // no work order; the handler returns early for those.
                    bk.ccClick += ccBucket_ccClick;

                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
            }
        }

        #endregion

        #region 秤

        /// <summary>
        /// 根据秤数量加载样式  
        /// </summary>
        /// <param name="ScaleNum"></param>
        private void LoadWorkOrderBatch(int ScaleNum)
        {
            // Builds one batch tile per scale, each in its own new column of ScaleGrid at row 0.
            // Only the last tile gets a right border; with 3 scales, tile 3 gets
            // Thickness(0,2,2,2). A ScaleNum of 0 or less adds nothing.
            try
            {
                ccWorkOrderBatch cc;
                for (int i = 1; i <= ScaleNum; i++)
                {
                    cc = new ccWorkOrderBatch();
                    ScaleGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    ScaleGrid.Children.Add(cc);

                    cc.showScale = Visibility.Visible;
                    cc.NotshowScale = Visibility.Hidden;

                    cc.OutsideTopCornerRadius = new CornerRadius(3);
                    cc.InsideTopThickness = new Thickness(1, 2, 1, 2);
                    cc.InsideTopCornerRadius = new CornerRadius(1.5);

                    cc.OutsideBottomCornerRadius = new CornerRadius(3);
                    cc.InsideBottomThickness = new Thickness(1.2);
                    cc.InsideBottomCornerRadius = new CornerRadius(1.5);

                    if (i != ScaleNum)
                    {
                        cc.OutsideTopThickness = new Thickness(0, 2, 0, 2);
                        cc.OutsideBottomThickness = new Thickness(0, 2, 0, 2);
                    }
                    else
                    {
                        cc.OutsideBottomThickness = new Thickness(0, 2, 2, 2);
                        cc.OutsideTopThickness = new Thickness(0, 2, 2, 2);
                    }

                    // Paths use the scale index with two-digit padding, so scale 2 binds
                    // "MeasuringScaleRealValue_NO_02.Batch". They resolve against the DataContext
                    // the tile inherits.
                    cc.SetBinding(ccWorkOrderBatch.xWorkOrderNo, string.Format("MeasuringScaleRealValue_NO_{0:00}.WorkOrderNo", i));
                    cc.SetBinding(ccWorkOrderBatch.xBatch, string.Format("MeasuringScaleRealValue_NO_{0:00}.Batch", i));
                    cc.SetBinding(ccWorkOrderBatch.xSetTotalValue, string.Format("MeasuringScaleRealValue_NO_{0:00}.SetTotalValue", i));
                    cc.SetBinding(ccWorkOrderBatch.xActualTotalValue, string.Format("MeasuringScaleRealValue_NO_{0:00}.ActualTotalValue", i));
                    cc.SetBinding(ccWorkOrderBatch.xScaleRealValue, string.Format("MeasuringScaleRealValue_NO_{0:00}.ScaleRealValue", i));
                    cc.SetBinding(ccWorkOrderBatch.xSetWeightingValue, string.Format("MeasuringScaleRealValue_NO_{0:00}.SetValue", i));
                    cc.SetBinding(ccWorkOrderBatch.xScaleAlarm, string.Format("MeasuringScaleRealValue_NO_{0:00}.ScaleAlarm", i));
                    cc.SetBinding(ccWorkOrderBatch.xBatchAlarm, string.Format("MeasuringScaleRealValue_NO_{0:00}.BatchAlarm", i));


                    Grid.SetRow(cc, 0);
                    Grid.SetColumn(cc, i - 1);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
            }
        }

        #endregion

        #region 回调事件

        /// <summary>
        /// 包切换事件
        /// 注意：包切换时该事件有可能无法执行更新工单包数会修改正确，比如料配置不全，这时候需要外面手动刷新工单列表
        /// </summary>
        /// <param name="workOrderNo"></param>
        /// <param name="Batch"></param>
        private void Machine_WorkOrderBatchChange(string workOrderNo, int Batch)
        {

            // With MES present, MicroScale_BatchComplete on Class1 gets the order and batch before
            // the current values are recorded; if that call throws, the values below are not
            // updated and the error is only logged.
            try
            {
                //com
                if (Common.Mtd.MESExist)
                {
                    Class1 bf = new Class1();
                    bf.MicroScale_BatchComplete(workOrderNo, Batch);
                }

                //stat
                AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentWorkOrderNo = workOrderNo;
                // WorkOrderSechdule_Refresh compares each row against CurrentWorkOrderNo, and the
                // finish action logs CurrentBatch as the old batch. ct_SystemResetEvent clears
                // both.
                AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentBatch = Batch;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
            }
        }

        /// <summary>
        /// 重置操作
        /// </summary>
        /// <param name="obj"></param>
        private void ct_SystemResetEvent(object obj)
        {
            // Clears the shared current order and batch after a control reset. The manual-scale
            // stores are cleared only when OnLineManualScaleType is 2 or more: the 2412MS store
            // for machine type 24 and the MS store for any other type. The type-24 test comes
            // first, so such a machine never clears the MS store.
            try
            {
                AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentWorkOrderNo = "";
                AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentBatch = 0;

                if (Common.Mtd.OnLineManualScaleType >= 2 && Common.Mtd.MachineType == 24) // 在線人工秤24台
                {
                    AutoScale.Business.Common.SystemClass.RealTimeValue_2412MS.CurrentWorkOrderNo = "";
                    AutoScale.Business.Common.SystemClass.RealTimeValue_2412MS.CurrentBatch = 0;
                }
                else if (Common.Mtd.OnLineManualScaleType >= 2) // 在線人工秤
                {
                    AutoScale.Business.Common.SystemClass.RealTimeValueMS.CurrentWorkOrderNo = "";
                    AutoScale.Business.Common.SystemClass.RealTimeValueMS.CurrentBatch = 0;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
            }
        }

        /// <summary>
        /// 选择工单
        /// </summary>
        /// <param name="obj"></param>
        private void Machine_FormualToChoose(object obj)
        {
            // Opens the formula picker. When a formula is chosen, the handler copies its fields
            // into a FormulaDetailModel, with ConduitNo taking the bucket number, and writes it to
            // the scale control. Any exception from opening or showing the dialog is swallowed
            // without a log.
            try
            {
                frm_ManualChooseFormula fmcf = new frm_ManualChooseFormula();
                fmcf.FormulaChoosed += (FormulaEntryParamModel fe) =>
                {
                    FormulaDetailModel fd = new FormulaDetailModel();
                    fd.ID = fe.ParamID;
                    fd.FormulaNo = fe.FormulaCode;
                    fd.BucketNo = fe.BucketNo;
                    fd.ConduitNo = fe.BucketNo;
                    fd.MaterialNo = fe.MaterialNo;
                    fd.SetValue = fe.MaterialWeight;
                    fd.Speed1 = fe.Speed1;
                    fd.Speed2 = fe.Speed2;
                    fd.Speed3 = fe.Speed3;
                    fd.Inch = fe.Inching;
                    fd.Drop = fe.DropDiff;
                    fd.Tolerance = fe.Tolerance;
                    // The conduit serial number is taken from the last two characters of the
                    // bucket number. For example, "B07" gives 7. An empty bucket number gives 0. A
                    // bucket number of one character is read whole; one not ending in digits
                    // makes Parse throw.
                    fd.ConduitSerialNo = int.Parse(string.IsNullOrEmpty(fd.BucketNo) ? "0" : Math.Ceiling(decimal.Parse(fd.BucketNo.Substring(Math.Max(0, fd.BucketNo.Length - 2)))).ToString());

                    // The write needs a scale control; outside PLC mode the chosen formula is
                    // dropped.
                    if (ct != null)
                    {

                        if (ct != null)
                        {
                            ct.ONFormulaWrite(fd);
                        }
                    }
                };

                fmcf.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 自动称切换事件
        /// </summary>
        /// <param name="obj"></param>
        private void Machine_WorkOrderStateChange(object obj)
        {
            // Control state changes reload the list without an argument, so objs is null and the
            // batch push-back inside the refresh is skipped.
            WorkOrderSechdule_Refresh();
        }

        /// <summary>
        /// 料桶切换事件
        /// </summary>
        /// <param name="obj"></param>
        private void Machine_MaterialStockChange(object obj)
        {

            // With the Modbus interface enabled, a stock change triggers the Modbus server's
            // bucket quantity update; otherwise nothing happens.
            if (Common.Mtd.UseModbusInterface)
                Business.ModbusServer.GetBucketQty();
        }

        #endregion

        #region 刷新工单列表


        /// <summary>
        /// The B_MainForm.UpdateWorkOrderBatch subscription calls this overload. It passes the
        /// batch straight to the control with true as the third argument, the same value the
        /// refresh uses when it corrects the current order's batch.
        /// </summary>
        private void WorkOrderSechdule_Refresh(string WorkOrderNo, int Batch)
        {
            if (ct != null)
            {
                ct.UpdateWorkOrderBatch(WorkOrderNo, Batch, true);
            }
        }

        /// <summary>
        /// 刷新工单列表
        /// </summary>
        /// <param name="objs"></param>
        private void WorkOrderSechdule_Refresh(object objs = null)
        {
            // Reloads the work order list on whatever thread calls it, whether a worker task, the
            // MES poll or an event. Data is fetched on that thread, and only the control updates
            // are marshalled onto GWoSchedule's dispatcher. Without a database connection it shows
            // an error box and returns, so the 15-second MES poll shows one box per pass.
            try
            {
                if (!Common.Mtd.DatabaseConnectionOK)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }

                B_MainForm b = new B_MainForm();
                DataTable dt = b.GetWorkOrderList();
                int rowNum;
                // At most six rows are shown. GWoSchedule must contain at least rowNum children,
                // and every child must be a ucWoSchedule, because rows are addressed by child
                // index and cast.
                if (dt.Rows.Count > 6)
                {
                    rowNum = 6;
                }
                else
                {
                    rowNum = dt.Rows.Count;
                }

                GWoSchedule.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {

                        //清空原有数据
                        for (int i = 0; i < GWoSchedule.Children.Count; i++)
                        {
                            // Every row is blanked first, so rows beyond the new count show empty
                            // text instead of old orders; their TbColor keeps its previous value.
                            ucWoSchedule cc = (ucWoSchedule)GWoSchedule.Children[i];
                            cc.C0Text = string.Empty;
                            cc.C1Text = string.Empty;
                            cc.C2Text = string.Empty;
                            cc.C3Text = string.Empty;

                            cc.BindData();
                        }

                        int MaxStrLength = 0;
                        for (int i = 0; i < rowNum; i++)
                        {
                            ucWoSchedule cc = (ucWoSchedule)GWoSchedule.Children[i];

                            cc.C0Text = (i + 1).ToString();
                            cc.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                            cc.C2Text = dt.Rows[i]["BatchNum"].ToString();
                            if (Common.Mtd.ShowFormulaName)
                            {
                                cc.C3Text = dt.Rows[i]["FormulaName"] != DBNull.Value ? dt.Rows[i]["FormulaName"].ToString() : string.Empty;
                            }
                            else
                            {
                                cc.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                            }

                            // The order number and formula text are padded to the longer of the
                            // two: "WO12345" (7 characters) and "F01" (3) both become 7
                            // characters. The length is recomputed for each row.
                            MaxStrLength = cc.C1Text.Length > cc.C3Text.Length ? cc.C1Text.Length : cc.C3Text.Length;
                            cc.C1Text = cc.C1Text.PadRight(MaxStrLength, ' ');
                            cc.C3Text = cc.C3Text.PadRight(MaxStrLength, ' ');

                            // OrderState 3, 2 and 1 map to finished, running and waiting; any
                            // other value keeps the row's current color.
                            switch (dt.Rows[i]["OrderState"].ToString())
                            {
                                case "3":
                                    cc.TbColor = WoScheduleColor.Finished;
                                    break;
                                case "2":
                                    cc.TbColor = WoScheduleColor.Running;
                                    break;
                                case "1":
                                    cc.TbColor = WoScheduleColor.Waiting;
                                    break;
                            }

                            cc.BindData();


                            // The correction applies only to the row whose order equals
                            // RealTimeValue.CurrentWorkOrderNo, and only when objs converts to
                            // true. If Convert.ToBoolean cannot convert objs, it throws here and
                            // the error is logged; the loop still fills the remaining rows.
                            try
                            {
                                //后台触发事件时并不触发该事件，防止MES模式下不自动流转包，因为包切换事件在此处会被修正
                                if (dt.Rows[i]["WorkOrderNo"].ToString() == AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentWorkOrderNo &&
                                objs != null && Convert.ToBoolean(objs))
                                {
                                    if (ct != null)
                                    {
                                        // BatchNum from the database replaces the control's batch
                                        // for the current order. A non-numeric BatchNum makes
                                        // Convert.ToInt32 throw into the catch below.
                                        ct.UpdateWorkOrderBatch(dt.Rows[i]["WorkOrderNo"].ToString(), Convert.ToInt32(dt.Rows[i]["BatchNum"].ToString()), true);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.USER_ACTION);
                    }
                }));
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.USER_ACTION);
            }

        }

        #endregion

        #region FuncButton

        private void Menu1_AfterMenuClick(string MenuCode)
        {
            // OnMenuAfterMenuClick dispatches menu codes here. The two configuration dialogs are
            // modal and receive opcSystemSetting; the material and stock views go through the
            // scale control and do nothing without it. Unknown codes are ignored.
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    if (ct != null)
                    {
                        ct.GetMaterialBucket();
                    }
                    break;
                case "FactoryParaConf":
                    frm_FactoryConfig = new frm_FactoryConfig(opcSystemSetting);
                    frm_FactoryConfig.ShowDialog();
                    break;
                case "BucketStock":  //料桶库存
                    if (ct != null)
                    {
                        ct.GetMaterialStock(false);
                    }
                    break;
                case "UserLogin":
                    // UserLogin only refreshes the enabled state of the function buttons.
                    FunBtn.SetButtonStatus();
                    break;
                case "SystemConfig":
                    frm_SystemConfig = new frm_SystemConfig(opcSystemSetting);
                    frm_SystemConfig.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        private void Menu1_ChangeLang(string MenuCode)
        {
            // The language change is forwarded to the scale control only; OnChangeLanguage
            // switches the menu itself.
            if (ct != null)
            {
                ct.ChangeLanguage(MenuCode);
            }
        }
        /// <summary>
        /// Reset asks for confirmation with resource text. Only when the control exists and is
        /// connected does it reset the control from the PC and then record the operation; a No
        /// answer, no control or a not-connected state does nothing.
        /// </summary>
        private void FunBtn_ClickReset()
        {
            try
            {
                if (MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?",
                    Application.Current.FindResource("A0049").ToString(),
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    if (ct != null)
                    {
                        if (ct.runningState != SystemEnum.RunningState.NotConnect)
                        {
                            ct.PCControlReset();
                            ct.AddOperationLogs();
                        }
                        else
                        {

                        }
                    }
                }
                else
                {

                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.USER_ACTION);
            }
        }

        private void FunBtn_AutoManualMode()
        {
            if (ct != null)
            {
                // The auto/manual mode request reaches the control only when it exists and is
                // connected; otherwise the click has no effect.
                if (ct.runningState != SystemEnum.RunningState.NotConnect)
                {
                    ct.AutoManualMode();
                }
                else
                {

                }
            }
        }

        /// <summary>
        /// 工单跳单，完成
        /// </summary>
        /// <param name="obj"></param>
        private void FunBtn_FuntionButtonClick(object obj)
        {
            // Handles the switch (WO_Switch) and finish (WO_Ending) buttons. Both read the current
            // order and batch from ct.CurrentWorkOrder, so without a scale control that access
            // throws and is only logged. An empty order number or a No answer stops before any
            // change.
            try
            {
                string workOrderNo = string.Empty;
                int workOrderBatch = 0;
                switch (obj.ToString())
                {
                    //工单跳单
                    case "WO_Switch":
                        // Switching first asks B_MainForm whether the queue allows a jump. If not,
                        // an alarm box is shown and nothing changes.
                        B_MainForm bt = new B_MainForm();
                        if (!bt.CanJumpOrderQueue())
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();
                            return;
                        }

                        workOrderNo = ct.CurrentWorkOrder.WorkOrderNo;
                        workOrderBatch = ct.CurrentWorkOrder.CurrentBatch;

                        if (string.IsNullOrEmpty(workOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }

                        if (MessageBox.Show(Application.Current.FindResource("A0046") + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

                        // Order of steps: the control's batch is updated with false as the third
                        // argument, then the database marks the order as jumped, then the
                        // operation is logged. A logging failure goes to the error log and does
                        // not stop the success message.
                        ct.UpdateWorkOrderBatch(workOrderNo, workOrderBatch, false);

                        bt.UpdateJumpState(workOrderNo);

                        try
                        {
                            List<OperationLog> logs = new List<OperationLog>();

                            // The log is one header entry (operator, form, operation type, time)
                            // plus one entry per changed field. Here the fields are the order
                            // number and the batch, with new values only.
                            OperationLog log = new OperationLog();
                            log.Operator = UserAuthority.Common.Mtd.UserNickName;
                            log.OperatingForm = "W1192";
                            log.OperatingType = "W1077";
                            log.OperatingTime = DateTime.Now;

                            OperationLog entity = new OperationLog();
                            entity.Field = "W0084";
                            entity.NewValue = workOrderNo;
                            logs.Add(entity);
                            entity = new OperationLog();
                            entity.Field = "W0101";
                            entity.NewValue = workOrderBatch.ToString();
                            logs.Add(entity);
                            new B_OperationLog().AddOperationLogs(logs, log);
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
                        }

                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
                        break;
                    case "WO_Ending":
                        workOrderNo = ct.CurrentWorkOrder.WorkOrderNo;
                        workOrderBatch = ct.CurrentWorkOrder.CurrentBatch;

                        if (string.IsNullOrEmpty(workOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }

                        if (MessageBox.Show(Application.Current.FindResource("A0046") + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

                        // Finishing sets the order's target batch count to the batch now running,
                        // so an order at batch 4 gets TargetBatchNum 4. The same batch is then
                        // pushed to the control with true.
                        WorkOrderModel wom = new WorkOrderModel();
                        wom.WorkOrderNo = workOrderNo;
                        wom.TargetBatchNum = workOrderBatch;
                        B_WorkOrder bf = new B_WorkOrder();
                        bf.UpdateWorkOrder(wom);

                        ct.UpdateWorkOrderBatch(workOrderNo, workOrderBatch, true);

                        try
                        {
                            List<OperationLog> logs = new List<OperationLog>();
                            OperationLog log = new OperationLog();
                            log = new OperationLog();
                            log.Operator = UserAuthority.Common.Mtd.UserNickName;
                            log.OperatingForm = "W1192";
                            log.OperatingType = "W1078";
                            log.OperatingTime = DateTime.Now;

                            OperationLog entity = new OperationLog();
                            entity.Field = "W0084";
                            entity.NewValue = workOrderNo;
                            logs.Add(entity);

                            entity = new OperationLog();
                            entity.Field = "W0101";
                            // The old batch comes from RealTimeValue.CurrentBatch, which
                            // Machine_WorkOrderBatchChange sets, while the new value comes from
                            // ct.CurrentWorkOrder.
                            entity.OldValve = AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentBatch.ToString();
                            entity.NewValue = workOrderBatch.ToString();
                            logs.Add(entity);
                            new B_OperationLog().AddOperationLogs(logs, log);
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
                        }

                        // The list is reloaded through B_MainForm after the update and the log,
                        // before the success message.
                        B_MainForm.RefreshWorkOrderList();

                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();

                        break;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU); ;
            }
        }

        #endregion

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading this window shuts the whole application down.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Closing is allowed only while the control's MState is Stop or Maintainance; otherwise a
        /// message is shown and the close is cancelled. After a Yes, the OPC server connection is
        /// closed and Environment.Exit(0) ends the process at once. Without a scale control none of
        /// this runs, the window closes normally, and Window_Unloaded then shuts the application
        /// down.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ct != null)
                {



                    if ((ct.MState != SystemEnum.RunningState.Stop) && (ct.MState != SystemEnum.RunningState.Maintainance))
                    {
                        MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                        e.Cancel = true;
                        return;
                    }

                    MessageBoxResult result = MessageBox.Show(Application.Current.FindResource("A0051").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }

                    OPCSystemSetting.DisConnectServer();
                    Environment.Exit(0);

                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
            }
        }

        #region AutoScale 事件

        /// <summary>
        /// Opens the parameter editor for a clicked bucket. A blank bucket number or work order, or
        /// no scale control, returns without a dialog; a bucket number that is not an integer
        /// throws in int.Parse and is logged. When the editor raises FinishUpdate, the control
        /// reloads that work order's parameters.
        /// </summary>
        private void ccBucket_ccClick(string BucketNO, string WorkOrderNO, object obj)
        {
            try
            {

                if (string.IsNullOrWhiteSpace(BucketNO)) return;

                int BucketNo = int.Parse(BucketNO);

                if (string.IsNullOrWhiteSpace(WorkOrderNO)) return;

                if (ct == null) return;

                frm_ModifyParameter fmp = new frm_ModifyParameter(WorkOrderNO, BucketNo);
                fmp.FinishUpdate += (object obj1) =>
                {
                    ct.UpdateWorkOrderParameter(WorkOrderNO);
                };

                fmp.ShowDialog();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
            }
        }

        /// <summary>
        /// Runs the login sequence once the window is rendered, and is skipped in the designer.
        /// Fingerprint options are copied into the authority library, and deleg1 is registered as
        /// both the check and the init callback before Login is called. The menu permissions are
        /// applied afterwards, and any exception is shown in full in a message box.
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    UserAuthority.Common.Mtd.IsUseFinger = Common.Mtd.IsUseFinger;
                    UserAuthority.Common.Mtd.IsFingerLogin = Common.Mtd.IsFingerLogin;
                    B_Api b = new B_Api();
                    b.SetFormAuthCheckDelegentEvent(deleg1);
                    b.SetFormAuthInitDelegentEvent(deleg1);

                    Menu1.MenuLoad();
                    b.Login();

                    OnMenuInitLoad(); //開啟操作畫面的權限判定
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Login callback: updates the operator stored in opcSystemSetting, then enables the reset,
        /// switch and finish images only when the authorities for menu M037 contain "Reset",
        /// "Switch" or "Finish" after trimming. Matching is case-sensitive. If a step throws, the
        /// buttons not yet set keep their previous state.
        /// </summary>
        private void deleg1(params string[] p) //登入判斷
        {
            try
            {
                B_Api b = new B_Api();

                if (opcSystemSetting != null)
                {
                    opcSystemSetting.OperatorID = UserAuthority.Common.Mtd.UserName;
                }

                List<AuthModel> listAuth = b.GetAuthByMenuNo("M037"); //01_Factory 切換至人員
                bool AuthCheck = false;
                foreach (AuthModel a in listAuth)
                {
                    if (a.AuthNo.Trim() == "Reset")
                    {
                        AuthCheck = true;
                        break;
                    }
                }

                FunBtn.ImgReset.IsEnabled = AuthCheck;

                AuthCheck = false;
                foreach (AuthModel a in listAuth)
                {
                    if (a.AuthNo.Trim() == "Switch")
                    {
                        AuthCheck = true;
                        break;
                    }
                }

                FunBtn.ImgChaDan.IsEnabled = AuthCheck;

                AuthCheck = false;
                foreach (AuthModel a in listAuth)
                {
                    if (a.AuthNo.Trim() == "Finish")
                    {
                        AuthCheck = true;
                        break;
                    }
                }

                FunBtn.ImgEnd.IsEnabled = AuthCheck;
            }
            catch
            {
            }
        }

        private void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth) //切換人員 登入判斷的方法
        {
            // Passes the menu number and its authorities on to the base window's handler.
            OnMenuClickEvent(pMenuNo, pListAuth);
        }

        protected override void OnChangeLanguage(string LanguageCode)
        {
            // The base window's language change is applied to the menu; Menu1_ChangeLang switches
            // the scale control separately.
            Menu1._changeLanguage(LanguageCode);
        }

        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // Base-window menu clicks go through the same dispatch as Menu1's own clicks.
            Menu1_AfterMenuClick(MenuCode);
        }

        protected override void OnChangePrintSetting(bool IsPrint)
        {
            // The setting is stored only when the PLC settings exist. In other modes opcSystemSetting is null.
            if (opcSystemSetting != null)
                opcSystemSetting.IsPrint = IsPrint;
        }

        #endregion

        #region 快捷键

        //全局快捷键
        private void SomeCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            // Commands are told apart by their RoutedUICommand text. F8 opens the manual barcode
            // dialog and routes its completion to the control's ManualQueryBarcode; with no scale
            // control, F8 does nothing.
            switch ((e.Command as RoutedUICommand).Text)
            {
                case "F8":
                    if (ct != null)
                    {
                        ManualBarcode ms = new ManualBarcode();
                        ms.manualBarcodeComplete += new ManualBarcode.ManualBarcodeComplete(ct.ManualQueryBarcode);
                        ms.ShowDialog();
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region 鱼骨图的按钮

        /// <summary>
        /// Opens the alarm list over the batch area. The dialog is placed at workOrderBatchGrid's
        /// top-left point relative to the element named Grid and takes the grid's rendered size.
        /// While the modal dialog is open, a worker task calls OpcBindAlarmLists every 500 ms until
        /// mal_Closing clears Isopen.
        /// </summary>
        private void AlarmListBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Isopen = true;
                var workOrderBatchGridPoint = workOrderBatchGrid.TranslatePoint(new Point(0, 0), Grid);
                MachineAlarmList mal = new MachineAlarmList(ct);
                mal.Closing += mal_Closing;

                mal.WindowStartupLocation = WindowStartupLocation.Manual;
                mal.Left = workOrderBatchGridPoint.X;
                mal.Top = workOrderBatchGridPoint.Y;
                // Convert.ToInt64 rounds the rendered size to whole units, so 312.6 becomes 313.
                mal.Height = Convert.ToInt64(workOrderBatchGrid.ActualHeight);
                mal.Width = Convert.ToInt64(workOrderBatchGrid.ActualWidth);

                Task t = new Task(() =>
                {
                    while (Isopen)
                    {
                        // An exception in one refresh is logged and the loop continues. Sleep sits
                        // after the call inside the try, so a call that keeps throwing is retried
                        // at once, without the 500 ms pause.
                        try
                        {
                            mal.OpcBindAlarmLists();
                            Thread.Sleep(500);
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.MAIN_MENU);
                        }
                    }
                });
                t.Start();
                mal.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        void mal_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the shared flag ends the polling task after its current pass. The close
            // itself is not cancelled.
            Isopen = false;

        }
        #endregion
    }
}
