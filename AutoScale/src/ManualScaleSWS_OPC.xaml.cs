/*
 * Runs a screen of manual weighing panels, one per bucket, and each panel holds a CustomTemplate
 * that owns the label printers, the current work order and the tank real-time values.
 * Window_Loaded builds the settings when CommType is 1 and connects to the server. It then lays
 * the panels out in two rows and loads bucket info, material-tank parameters and weighing
 * parameters. Template events and menu clicks call window-wide refresh methods that start a
 * BackgroundWorker and marshal the panel work onto the UI thread. Panels are found by position in
 * GSWSArea.Children, where index equals bucket number minus one.
 */
using Common;
using AutoScale.BLL;
using AutoScale.Business;
using AutoScale.Business.Common;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.CustomMachine;
using AutoScale.Model;
using MODBUS.MicroScale.Business.Common.SystemManage.SystemClass;
using MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS;
using MODBUS.MicroScale.Business.PropertyUI.DProperty;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace AutoScale
{
    /// <summary>
    ///  手工電腦稱 使用OPC建構
    /// </summary>
    public partial class ManualScaleSWS_OPC : BaseWindow
    {
        #region 條碼掃描
        private UserControls.BarcodeScanSWS BarcodeScan;
        #endregion
        /// <summary>
        /// bm supplies the bucket table used by BindBucketsInfo, bmb supplies the material-bucket
        /// DataSet used by GetMaterialTank, and bu handles login, menu lookup and authority.
        /// </summary>
        private AutoScale.BLL.B_MainForm bm = new AutoScale.BLL.B_MainForm();
        private AutoScale.BLL.Forms.B_MaterialAndBucket bmb = new AutoScale.BLL.Forms.B_MaterialAndBucket();
        private UserAuthority.BLL.B_Api bu = new UserAuthority.BLL.B_Api();
        /// <summary>
        /// Assigned only in Window_Loaded when CommType is 1. Otherwise it stays null, but it is
        /// still handed to every CustomTemplate and to the factory config dialog, and
        /// OnChangePrintSetting would throw on it.
        /// </summary>
        private SystemSetting modbusSystemSetting;

        #region
        /// <summary>
        /// Both dialog fields are replaced with a new instance on each menu click, so they only
        /// hold the most recently opened dialog.
        /// </summary>
        private MODBUS.MicroScale.Business.SystemConfig.frm_FactoryConfig frm_FactoryConfig;
        private MODBUS.MicroScale.Business.SystemConfig.frm_SystemConfig frm_SystemConfig;
        #endregion

        /// <summary>
        /// Any failure while binding the connection indicator is logged rather than rethrown, so
        /// the window still opens.
        /// </summary>
        public ManualScaleSWS_OPC()
        {
            InitializeComponent();
            try
            {
                // The indicator binds to the one static plcConnectionState object, so every change
                // to it shows here without further code.
                M1State.DataContext = ModbusConnectionState.plcConnectionState;
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.MODBUS手工模式_SWS); }
        }

        /// <summary>
        /// Any exception shows a message box and abandons the rest of the setup. For example, a
        /// non-numeric MachineType makes int.Parse throw before any panel is built.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LineNo.Text = "#" + Common.Mtd.MachineID;

                //讀取設備時間
                Task t = new Task(delegate
                {
                    // The loop has no exit condition. Each pass marshals to the UI thread, because
                    // WPF controls may only be touched by their owning thread, and then sleeps for
                    // one second.
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime n = DateTime.Now;
                            EquipDate.Text = n.ToString("yyyy/MM/dd");
                            EquipTime.Text = n.ToString("HH:mm:ss");
                        }));
                        Thread.Sleep(1000);
                    }
                });
                t.Start();

                // This value is parsed from the SysteSetting string and used only as ScaleNum. The
                // panel layout below is driven by Common.Mtd.MachineType instead.
                int machineType = int.Parse(AutoScale.Business.Common.SystemClass.SysteSetting.MachineType);


                /**
                 * 讀取VB相同欄位內容
                 */
                if (AutoScale.Business.Common.SystemClass.SysteSetting.CommType == 1)
                {
                    // EachScaleBucketNum is 1 when FunctionType is 1 and 2 for any other value.
                    // OperatorID is taken from the user currently logged in.
                    modbusSystemSetting = new SystemSetting
                    {
                        ScaleNum = machineType,
                        EachScaleBucketNum = AutoScale.Business.Common.SystemClass.SysteSetting.FunctionType == 1 ? 1 : 2,
                        BU_Code = AutoScale.Business.Common.SystemClass.SysteSetting.BU_Code,
                        BucketLowGaugeValue = AutoScale.Business.Common.SystemClass.SysteSetting.BucketLowGaugeValue,
                        ContinuousProduction = AutoScale.Business.Common.SystemClass.SysteSetting.ContinuousProduction,
                        CreateBarcode = AutoScale.Business.Common.SystemClass.SysteSetting.CreateBarcode,
                        FactoryCode = AutoScale.Business.Common.SystemClass.SysteSetting.FactoryCode,
                        FoolProofing = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing,
                        MachineID = AutoScale.Business.Common.SystemClass.SysteSetting.MachineID,
                        MESExist = AutoScale.Business.Common.SystemClass.SysteSetting.MESExist,
                        PrintBarcode = AutoScale.Business.Common.SystemClass.SysteSetting.PrintBarcode,
                        IsPrint = AutoScale.Business.Common.SystemClass.SysteSetting.IsPrint,
                        ScanBarcodeCOM = AutoScale.Business.Common.SystemClass.SysteSetting.ScanBarcodeCOM,
                        CompletedBarcodeExDateAddDays = AutoScale.Business.Common.SystemClass.SysteSetting.CompletedBarcodeExDateAddDays,
                        MachineType = AutoScale.Business.Common.SystemClass.SysteSetting.MachineType,
                        FunctionType = AutoScale.Business.Common.SystemClass.SysteSetting.FunctionType,
                        OperatorID = UserAuthority.Common.Mtd.UserName
                    };
                    // The 2D station is chosen only when CreateBarcode is true and the upper-cased
                    // FactoryCode equals FactoryCode2DBarcode. Because && short-circuits,
                    // FactoryCode is only upper-cased when CreateBarcode is true.
                    if (AutoScale.Business.Common.SystemClass.SysteSetting.CreateBarcode && AutoScale.Business.Common.SystemClass.SysteSetting.FactoryCode.ToUpper() == Common.Mtd.FactoryCode2DBarcode)
                        ModbusSystemSetting.PrintStationName = "Scale012DBarcode";
                    else
                        ModbusSystemSetting.PrintStationName = "Scale01";
                    // The positions' label printer: the label job of that station (none: nothing is printed)
                    ModbusSystemSetting.printBarcode = new BarcodePrint.Printer(ModbusSystemSetting.PrintStationName);
                    // The templates' TankRealTime reads SubsystemSetting: the driver host and the line's channel
                    OPC.MicroScale.Business.Common.SystemManage.SystemClass.OPCSystemSetting.ConnectServer(modbusSystemSetting);
                }
                #region 建構八個子視窗
                // The three rows are top panels, a 10-pixel spacer and bottom panels; the two star
                // rows split the remaining height equally.
                GSWSArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                GSWSArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Pixel) });
                GSWSArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                // The column count is MachineType/2 by integer division, for example 8 gives 4
                // columns. Columns already declared in XAML count toward it.
                while (this.GSWSArea.ColumnDefinitions.Count<Common.Mtd.MachineType/2)
                {
                    ColumnDefinition c = new ColumnDefinition();
                    c.Width = new GridLength(1, GridUnitType.Star);
                    GSWSArea.ColumnDefinitions.Add(c);
                }
                    // Each pass builds the panel for bucket i+1. With MachineType 8, buckets 1 to
                    // 4 go to row 0 in columns 0 to 3, and buckets 5 to 8 go to row 2 in columns 0
                    // to 3.
                    for (int i = 0; i < Common.Mtd.MachineType; i++)
                {
                    // The bucket number goes both to the constructor and to BucketNo. BucketNo is
                    // the value later refreshes use to filter data and number tanks.
                    ManualAutoScale_OPC mp1 = new ManualAutoScale_OPC(i + 1);
                    mp1.BucketNo = i + 1;
                    #region 建立CustomTemplate 自製模版
                    // The template receives the printers stored on ModbusSystemSetting by the
                    // branch above, the settings object and its own 1-based bucket number.
                    CustomTemplate ct = new CustomTemplate(
                        ModbusSystemSetting.printBarcode,
                        ModbusSystemSetting.printErrorBarcode,
                        modbusSystemSetting,
                        i + 1);
                    #endregion
                    #region 其他欄位設值
                    // Each template's events lead to methods that refresh every panel, not just
                    // the one that raised the event.
                    ct.EMaterialStockChange += CustomTemplate_EMaterialStockChange;
                    ct.EWorkOrderStateChange += CustomTemplate_EWorkOrderStateChange;
                    ct.EWorkOrderBatchChange += CustomTemplate_EWorkOrderBatchChange;
                    ct.ELicense += CustomTemplate_ELicense;
                    ct.EPLCStateChange += CustomTemplate_EPLCStateChange;
                    // The template must stay the first child of PLCStateGrid, because every later
                    // lookup reads Children[0] and casts it to CustomTemplate.
                    mp1.PLCStateGrid.Children.Add(ct);
                    // These four text blocks share the template's CurrentWorkOrder object as their
                    // binding source.
                    mp1.tbCurrentBatch.DataContext = ct.CurrentWorkOrder;
                    mp1.tbTotalBatch.DataContext = ct.CurrentWorkOrder;
                    mp1.tbFormulaNo.DataContext = ct.CurrentWorkOrder;
                    mp1.tbSettingValue.DataContext = ct.CurrentWorkOrder;
                    // The path is built as TankNotify_NO_ plus the two-digit bucket number, so
                    // bucket 3 binds to TankNotify_NO_03.ScaleRealValue of the template's tanks,
                    // the panel's DataContext.
                    mp1.DataContext = ct.TanksRealTime;
                    mp1.SetBinding(ManualAutoScale_OPC.xRealTimeValue, new Binding(string.Format("TankNotify_NO_{0:00}.ScaleRealValue", (i + 1))));

                    // Lock status uses the same naming, so bucket 3 binds to
                    // TankNotify_NO_03.BucketNoLock.
                    mp1.SetBinding(ManualAutoScale_OPC.xBucketLockStatus, new Binding(string.Format("TankNotify_NO_{0:00}.BucketNoLock", (i + 1))));
                    #endregion
                    // Children are added in bucket order with nothing in between, so child i holds
                    // bucket i+1. GetMaterialTank and the VAT parameter update rely on this. Any
                    // child of another type would make their casts throw.
                    GSWSArea.Children.Add(mp1);

                    // Panels below half the count go to the top row. The rest go to the bottom
                    // row, shifted left by half the count.
                    if (i < Common.Mtd.MachineType/ 2)
                    {
                        Grid.SetRow(mp1, 0);
                        Grid.SetColumn(mp1, i);
                    }
                    else
                    {
                        Grid.SetRow(mp1, 2);
                        Grid.SetColumn(mp1, i-Common.Mtd.MachineType/ 2);
                    }
                }
                #endregion
                #region 讀取貯桶料號、配方行程站停等時間
                // Both loaders run after every panel exists, because they walk GSWSArea.Children.
                // Each starts a BackgroundWorker and returns before its data arrives.
                BindBucketsInfo();
                #endregion
                #region 讀取物料桶槽資訊
                GetMaterialTank();
                #endregion

                // The same weighing-parameter load runs again whenever the system config dialog
                // reports a change.
                MODBUS.MicroScale.Business.Common.SystemClass.RealTimeValue.WeightingParams.GetWeightParams();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        #region 自定義事件
        /// <summary>
        /// A stock change on any one template refreshes the stock of every panel.
        /// </summary>
        private void CustomTemplate_EMaterialStockChange(object obj)
        {
            try
            {
                GetBucketQty();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MODBUS手工模式_SWS);
            }
        }
        /// <summary>
        /// A work-order state change on any template refreshes the progress of every panel.
        /// </summary>
        private void CustomTemplate_EWorkOrderStateChange(object obj)
        {
            try
            {
                this.WorkOrderSechdule_Refresh();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MODBUS手工模式_SWS);
            }
        }
        /// <summary>
        /// MachineCode selects one of eight static slots. For example, code 3 with batch 5 sets
        /// CurrentWorkOrderNo_3 and CurrentBatch_3 to 5. Codes outside 1 to 8 are ignored.
        /// </summary>
        private void CustomTemplate_EWorkOrderBatchChange(string workOrderNo, int Batch, int MachineCode)
        {
            try
            {
                switch (MachineCode)
                {
                    case 1:
                        RealTimeValue.CurrentWorkOrderNo_1 = workOrderNo;
                        RealTimeValue.CurrentBatch_1 = Batch;
                        break;
                    case 2:
                        RealTimeValue.CurrentWorkOrderNo_2 = workOrderNo;
                        RealTimeValue.CurrentBatch_2 = Batch;
                        break;
                    case 3:
                        RealTimeValue.CurrentWorkOrderNo_3 = workOrderNo;
                        RealTimeValue.CurrentBatch_3 = Batch;
                        break;
                    case 4:
                        RealTimeValue.CurrentWorkOrderNo_4 = workOrderNo;
                        RealTimeValue.CurrentBatch_4 = Batch;
                        break;
                    case 5:
                        RealTimeValue.CurrentWorkOrderNo_5 = workOrderNo;
                        RealTimeValue.CurrentBatch_5 = Batch;
                        break;
                    case 6:
                        RealTimeValue.CurrentWorkOrderNo_6 = workOrderNo;
                        RealTimeValue.CurrentBatch_6 = Batch;
                        break;
                    case 7:
                        RealTimeValue.CurrentWorkOrderNo_7 = workOrderNo;
                        RealTimeValue.CurrentBatch_7 = Batch;
                        break;
                    case 8:
                        RealTimeValue.CurrentWorkOrderNo_8 = workOrderNo;
                        RealTimeValue.CurrentBatch_8 = Batch;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.MODBUS手工模式_SWS); }
        }
        /// <summary>
        /// Runs the check and returns its resulting state. Any exception during the check counts as
        /// unlicensed, so the method returns false.
        /// </summary>
        private bool CustomTemplate_ELicense(Object obj)
        {
            try
            {
                EncryptDogMtd B_STU = new EncryptDogMtd();
                B_STU.WORunEncryptDogCheck();
                return B_STU.EncryptDogState;
            }
            catch { return false; }
        }
        /// <summary>
        /// A PLC state change from one template is passed to every template, the sender included.
        /// Dispatcher.Invoke lets the event be raised from any thread and blocks until all
        /// templates are updated.
        /// </summary>
        public void CustomTemplate_EPLCStateChange(bool isState)
        {
            try
            {
                #region 授權判斷
                GSWSArea.Dispatcher.Invoke(new Action(() =>
                {
                    for (int i = 0; i <GSWSArea.Children.Count; i++)
                    {
                        ManualAutoScale_OPC _mp1 = (ManualAutoScale_OPC)GSWSArea.Children[i];

                        if (_mp1 != null)
                        {
                            // A panel whose PLCStateGrid is empty makes Children[0] throw. The
                            // outer catch logs it and skips the panels after it.
                            CustomTemplate _CustomTemplate = (CustomTemplate)_mp1.PLCStateGrid.Children[0];

                            if (_CustomTemplate != null)
                            {
                                _CustomTemplate.PLCStateChange(isState);
                            }
                        }
                    }
                }));
                #endregion
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.MODBUS手工模式_SWS); }
        }
        #endregion

        #region Menu 各選項按下觸發
        /// <summary>
        /// The switch is reached both from the menu control and from OnMenuAfterMenuClick.
        /// UserLogin and unknown codes do nothing.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                //貯桶配置設定
                case "MaterialAndBucket":
                    // Reloading the bucket configuration refreshes both the bucket-to-part mapping
                    // and the tank motor parameters.
                    BindBucketsInfo();
                    GetMaterialTank();
                    break;
                case "FactoryParaConf":
                    // The dialog gets the same settings object as the templates. When it raises
                    // ModifyFactoryConfig, bucket info and work-order progress are refreshed.
                    // ShowDialog blocks until the dialog closes.
                    frm_FactoryConfig = new MODBUS.MicroScale.Business.SystemConfig.frm_FactoryConfig(modbusSystemSetting);
                    frm_FactoryConfig.ModifyFactoryConfig += () =>
                    {
                        BindBucketsInfo();
                        WorkOrderSechdule_Refresh();
                    };
                    frm_FactoryConfig.ShowDialog();
                    break;
                case "BucketStock":
                    GetBucketQty();
                    break;
                //        重新登入
                case "UserLogin":
                    //登入在api已有
                    break;
                case "SystemConfig":
                    // After a system config change, the weighing parameters are reloaded so later
                    // weighing uses the new values.
                    frm_SystemConfig = new MODBUS.MicroScale.Business.SystemConfig.frm_SystemConfig();
                    frm_SystemConfig.ModifySystemConfig += () =>
                    {
                        MODBUS.MicroScale.Business.Common.SystemClass.RealTimeValue.WeightingParams.GetWeightParams();
                    };
                    frm_SystemConfig.ShowDialog();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 切換語系
        private void Menu1_ChangeLang(string MenuCode)
        {
        }
        #endregion

        #region 讀取貯桶資訊
        /// <summary>
        /// 讀取貯桶資訊
        /// </summary>
        private void BindBucketsInfo()
        {
            // The database query runs on the worker thread, and only the panel updates are
            // marshalled to the UI thread.
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(delegate (object send, DoWorkEventArgs args)
            {
                try
                {
                    DataTable dt = bm.GetBucketsInfo();
                    // One DataView is reused for all panels, and its RowFilter is replaced for
                    // each panel.
                    DataView dv = new DataView(dt);//02 對特定欄位添加篩選條件

                    #region
                    GSWSArea.Dispatcher.Invoke(new Action(() =>
                    {
                        for (int i = 0; i < GSWSArea.Children.Count; i++)
                        {
                            ManualAutoScale_OPC _mp1 = (ManualAutoScale_OPC)GSWSArea.Children[i];

                            if (_mp1 != null)
                            {
                                // The filter compares against the quoted bucket number, for
                                // example bucket 3 gives BucketNo='3'. Only the first matching row
                                // is used, and a panel with no row keeps its previous values.
                                dv.RowFilter = "BucketNo='" + _mp1.BucketNo + "'";
                                if (dv.Count > 0)
                                {
                                    _mp1.MaterialNo = dv[0]["PartNo"].ToString();
                                    _mp1.Bucket_Img = dv[0]["BucketGroup"].ToString();

                                    CustomTemplate _CustomTemplate = (CustomTemplate)_mp1.PLCStateGrid.Children[0];
                                    if (_CustomTemplate != null)
                                    {
                                        // The tank object is looked up by bucket number.
                                        // BucketType becomes true only when BucketGroup is exactly
                                        // "1", and a missing tank is skipped.
                                        TankNotify _TankNotify = _CustomTemplate.OnS_GetTankRealTime(Convert.ToInt32(_mp1.BucketNo));
                                        if (_TankNotify != null) _TankNotify.BucketType = dv[0]["BucketGroup"].ToString() == "1";
                                    }
                                }
                            }
                        }
                    }));
                    #endregion

                }
                catch (Exception e)
                {
                    // Query or update errors are shown to the operator and also logged.
                    MessageBox.Show(e.Message);
                    Log.GetIns().WriteErrorLog(e, Log.LogType.自動化生產作業);
                }
            });
            bw.RunWorkerAsync();
        }
        #endregion

        #region 各桶進度條更新
        /// <summary>
        /// 各桶進度條更新
        /// </summary>
        private void WorkOrderSechdule_Refresh()
        {
            try
            {
                // The worker only marshals the loop back to the UI thread, so each panel's refresh
                // runs on the UI thread. The worker is disposed once it completes.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        #region
                        GSWSArea.Dispatcher.Invoke(new Action(() =>
                        {
                            for (int i = 0; i < GSWSArea.Children.Count; i++)
                            {
                                ManualAutoScale_OPC _mp1 = (ManualAutoScale_OPC)GSWSArea.Children[i];
                                // Each panel refreshes the progress of its own bucket.
                                _mp1.WorkOrderSechdule_Refresh(_mp1.BucketNo);
                            }
                        }));
                        #endregion
                    }
                    catch (Exception e)
                    {
                        Log.GetIns().WriteErrorLog(e, Log.LogType.MODBUS手工模式_SWS);
                    }
                });
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                });
                bw.RunWorkerAsync();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                Log.GetIns().WriteErrorLog(e, Log.LogType.自動化生產作業);
            }
        }
        /// <summary>
        /// 各自桶槽當前庫存量
        /// </summary>
        private void GetBucketQty()
        {
            try
            {
                // Same pattern as the progress refresh: the worker hands the loop to the UI
                // thread, where each panel reloads its own material stock.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        GSWSArea.Dispatcher.Invoke(new Action(() =>
                        {
                            for (int i = 0; i < GSWSArea.Children.Count; i++)
                            {
                                ManualAutoScale_OPC _mp1 = (ManualAutoScale_OPC)GSWSArea.Children[i];
                                _mp1.GetMaterialStock();
                            }
                        }));
                    }
                    catch (Exception e)
                    {
                        Log.GetIns().WriteErrorLog(e, Log.LogType.MODBUS手工模式_SWS);
                    }
                });
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                });
                bw.RunWorkerAsync();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                Log.GetIns().WriteErrorLog(e, Log.LogType.自動化生產作業);
            }
        }
        #endregion

        /// <summary>
        /// Registers the authority callbacks, loads the menu and logs in, then looks up three menu
        /// items by code to set their visibility. A code that GetMenu cannot find returns null and
        /// is skipped.
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                #region
                // The same handler serves both the authority-check and the authority-init
                // callbacks.
                bu.SetFormAuthCheckDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                bu.SetFormAuthInitDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                #endregion
                #region
                Menu1.MenuLoad();

                bu.Login();
                #endregion 

                #region 操作錯誤控制
                System.Windows.Controls.MenuItem item = bu.GetMenu("M007");
                if (item != null)
                {
                    // M007 and M041 use opposite FoolProofing tests, so when both exist exactly
                    // one of them is visible.
                    item.Visibility = Common.Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                }
                #endregion

                #region 操作錯誤控制
                System.Windows.Controls.MenuItem item1 = bu.GetMenu("M041");
                if (item1 != null)
                {
                    item1.Visibility = Common.Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                }
                #endregion

                #region 貼紙選單顯示控制
                System.Windows.Controls.MenuItem item2 = bu.GetMenu("M073");
                if (item2 != null)
                {
                    // The sticker menu item is shown only when PrintBarcode is enabled.
                    item2.Visibility = Common.Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                }
                #endregion

            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is shown rather than just
                // the message.
                MessageBox.Show(ex.ToString());
            }
        }
        private void deleg1(string[] p)
        {
            try
            {
                // Any exception from the lookup is rethrown unchanged to the caller.
                List<UserAuthority.Model.AuthModel> AuthL = bu.GetAuthByMenuNo("M037");//修改權限
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loging成功後
        /// </summary>
        /// <param name="pMenuNo"></param>
        /// <param name="pListAuth"></param>
        private void MenuClickEvent(string pMenuNo, List<UserAuthority.Model.AuthModel> pListAuth)
        {
            // Forwards the menu number and its authority list to the base class handler.
            OnMenuClickEvent(pMenuNo, pListAuth);
        }

        #region 切換語系
        /// <summary>
        /// 切換語系
        /// </summary>
        /// <param name="LanguageCode"></param>
        protected override void OnChangeLanguage(string LanguageCode)
        {
            // Language changes are applied only to the menu control.
            Menu1._changeLanguage(LanguageCode);
        }
        #endregion

        /// <summary>
        /// Menu clicks routed through the base class reach the same switch as the local menu
        /// handler.
        /// </summary>
        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            Menu1_AfterMenuClick(MenuCode);
        }
        protected override void OnChangePrintSetting(bool IsPrint)
        {
            // Updates IsPrint on the settings object built in Window_Loaded, which throws if that
            // object was never built.
            modbusSystemSetting.IsPrint = IsPrint;
        }

        #region 物流進料桶槽圖片動作
        /// <summary>
        /// 物料桶槽資訊修改事件
        /// </summary>
        public void GetMaterialTank()
        {
            try
            {
                // The query and the tank updates both run inside Dispatcher.Invoke, so on the UI
                // thread; the worker only starts that work.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        GSWSArea.Dispatcher.Invoke(new Action(() =>
                        {
                            #region 讀取物料桶槽資訊
                            DataSet ds = bmb.GetSWSMaterialBuckets(Convert.ToInt32(Common.Mtd.MachineID));
                            DataView dv = ds.Tables[0].AsDataView();
                            // Only rows whose MachineCode is -1 or lower are dropped before the
                            // rows are walked.
                            dv.RowFilter = "MachineCode > -1";
                            var dt = dv.ToTable();
                            int BucketNo = 0;
                            foreach (DataRow drMatraialBucket in dt.Rows) //01 資料集DataTabl給定範圍
                            {
                                // The bucket number is the text after the first '.', so "1.03"
                                // gives "03" and then 3. Without a '.', IndexOf returns -1 and the
                                // whole string is parsed, so "5" gives 5.
                                BucketNo = Convert.ToInt32(drMatraialBucket["BucketNo"].ToString().Substring(drMatraialBucket["BucketNo"].ToString().IndexOf('.')+1));
                                // The panel is picked by index bucket minus one. A bucket number
                                // of 0, or one above the panel count, throws; the DoWork catch
                                // logs it and skips the remaining rows.
                                ManualAutoScale_OPC _mp1 = (ManualAutoScale_OPC)GSWSArea.Children[BucketNo-1];

                                if (_mp1 != null)
                                {
                                    CustomTemplate _CustomTemplatee = (CustomTemplate)_mp1.PLCStateGrid.Children[0];
                                    if (_CustomTemplatee != null)
                                    {
                                        Type type2 = _CustomTemplatee.TanksRealTime.GetType();
                                        // The tank property is found by name, so bucket 3 looks
                                        // for TankNotify_NO_03. A bucket with no such property is
                                        // skipped.
                                        PropertyInfo pi = type2.GetProperties().FirstOrDefault(x => x.Name == string.Format("TankNotify_NO_{0:00}", BucketNo));
                                        if (pi != null)
                                        {
                                            object Items = pi.GetValue(_CustomTemplatee.TanksRealTime, null);
                                            TankNotify tank = (TankNotify)Items;
                                            // A database null arrives as DBNull rather than null,
                                            // and DBNull's ToString yields an empty string.
                                            tank.MaterialNo = drMatraialBucket["PartNo"] == null ? "" : drMatraialBucket["PartNo"].ToString();
                                            // Each numeric column is parsed from its text using
                                            // the current culture. An empty or non-numeric cell
                                            // throws, which stops the remaining rows, while tanks
                                            // already updated keep their new values.
                                            tank.BigMotorAngle = decimal.Parse(drMatraialBucket["BigMotorAngle"].ToString());
                                            tank.BigMotorHighFreouency = int.Parse(drMatraialBucket["BigMotorHighFreouency"].ToString());
                                            tank.BigMotorLowFreouency = int.Parse(drMatraialBucket["BigMotorLowFreouency"].ToString());
                                            tank.BigMotorReductionRatio = int.Parse(drMatraialBucket["BigMotorReductionRatio"].ToString());
                                            tank.BigMotorRPM = int.Parse(drMatraialBucket["BigMotorRPM"].ToString());
                                            tank.FirstSpeed = decimal.Parse(drMatraialBucket["FirstSpeed"].ToString());
                                            tank.InchingSpeed = decimal.Parse(drMatraialBucket["InchingSpeed"].ToString());
                                            tank.InchingTime = decimal.Parse(drMatraialBucket["InchingTime"].ToString());
                                            tank.SecondSpeed = decimal.Parse(drMatraialBucket["SecondSpeed"].ToString());
                                            tank.SecondTime = decimal.Parse(drMatraialBucket["SecondTime"].ToString());
                                            tank.SmallMotorFreouency = int.Parse(drMatraialBucket["SmallMotorFreouency"].ToString());
                                            tank.SmallMotorReductionRatio = int.Parse(drMatraialBucket["SmallMotorReductionRatio"].ToString());
                                            tank.SmallMotorRPM = int.Parse(drMatraialBucket["SmallMotorRPM"].ToString());
                                            tank.ThirdSpeed = decimal.Parse(drMatraialBucket["ThirdSpeed"].ToString());
                                            tank.ThirdTime = decimal.Parse(drMatraialBucket["ThirdTime"].ToString());
                                            tank.FirstAngle = decimal.Parse(drMatraialBucket["FirstAngle"].ToString());
                                            tank.SecondAngle = decimal.Parse(drMatraialBucket["SecondAngle"].ToString());
                                            tank.ThirdAngle = decimal.Parse(drMatraialBucket["ThirdAngle"].ToString());
                                        }
                                    }
                                }
                            }
                            #endregion
                        }));
                    }
                    catch (Exception e)
                    {
                        Log.GetIns().WriteErrorLog(e, Log.LogType.MODBUS手工模式_SWS);
                    }
                });
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                });
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MODBUS手工模式_SWS);
            }
        }
        #endregion

        #region 更新震動餵料機參數
        /// <summary>
        /// ChannelNo is reduced to a bucket number the same way as in GetMaterialTank, so "2.04"
        /// gives 4 and selects panel index 3. The update runs only when that panel has a template
        /// whose TanksRealTime is set.
        /// </summary>
        protected override void ffrm_MachineVATParameters_SaveParams(MachineVATParametersModel MachineVATParameter)
        {
            try
            {
                GSWSArea.Dispatcher.Invoke(new Action(() =>
                {
                    int BucketNo = Convert.ToInt32(MachineVATParameter.ChannelNo.ToString().Substring(MachineVATParameter.ChannelNo.ToString().IndexOf('.')+1));
                    ManualAutoScale_OPC _mp1 = (ManualAutoScale_OPC)GSWSArea.Children[BucketNo-1];

                    if (_mp1 != null)
                    {
                        CustomTemplate _CustomTemplatee = (CustomTemplate)_mp1.PLCStateGrid.Children[0];

                        if (_CustomTemplatee != null && _CustomTemplatee.TanksRealTime != null)
                        {
                            _CustomTemplatee.UpdateMachineVATParameters(MachineVATParameter);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // A bad ChannelNo or missing panel is logged, and the saved parameters are not
                // applied to any template.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MODBUS手工模式_SWS);
            }
        }
        #endregion
    }
}
