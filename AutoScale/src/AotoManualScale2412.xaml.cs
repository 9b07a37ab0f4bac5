/*
 * Runs the main screen of a weighing station. On load it builds columns of bucket, real-time
 * weighing and queue controls, sized from the machine type and bound by property name to shared
 * static real-time value objects. It wires a micro-scale panel to one of four manual-scale
 * handlers chosen from configuration, then starts background work: a clock loop, an initial load
 * of the work-order schedule and bucket info, an optional 15-second schedule poll, and bucket
 * stock reads. Stock reads colour low buckets and switch a PC alarm on the panel. Events from the
 * panel and the manual scale flow back into the queue grids, schedule and stock. Function buttons
 * handle auto/manual, reset, queue jump and ending an order, enabled by the authority checks set
 * after rendering. Closing ends the process only when the scale state machine is idle and the user
 * confirms.
 */
using Common;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business;
using AutoScale.Business.StationUI.OnLineManual;
using AutoScale.Business.PropertyUI;
using AutoScale.Model.ManualPC;
using AutoScale.Model;
using AutoScale.UserControls;
using static AutoScale.UserControls.uc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Configuration;
using System.Data;
using UserAuthority;

namespace AutoScale
{
    /// <summary>
    /// AotoManualScale2412.xaml 的交互逻辑
    /// </summary>
    public partial class AotoManualScale2412 : BaseWindow
    {
        /// <summary>
        /// Barcode scan control. It is created only when the FoolProofing app setting is "Y" and
        /// stays null otherwise, which is why the F8 command handler checks it before use.
        /// </summary>
        private ucBarcodeScan_2412 bs;
        /// <summary>
        /// Scale panel created partway through the load handler. It is null before that point and
        /// for the rest of the window's life if loading fails earlier, so the stock check and the
        /// function buttons test it for null before calling it.
        /// </summary>
        private MicroScale_2412PCMS microScalePCMS;
        /// <summary>
        /// One of four manual-scale handlers, picked in the load handler from MSBucket and
        /// MSScaleType. Its events and the panel's events are cross-wired so requests and
        /// completions pass between the two objects.
        /// </summary>
        private ManualScalePCMS manualScalePCMS;

        /// <summary>
        /// Data access object that GetBucketQty uses to read the stock quantity of each bucket.
        /// </summary>
        B_MaterialAndBucket bmb = new B_MaterialAndBucket();

        /// <summary>
        /// Device entry named "MMicroScale2412", looked up in the static device list when the field
        /// is initialised. FirstOrDefault yields null when no entry has that name.
        /// </summary>
        Business.Common.SystemClass.DeviceService ds = Business.Common.SystemClass.LoadDeviceXml.listDeviceServices
                                                       .Where(g => g.Name == "MMicroScale2412")
                                                       .FirstOrDefault();
        /// <summary>
        /// Authority API used by WindowRendered for login, menu lookup and delegate registration,
        /// and by deleg1 to read the permissions attached to a menu.
        /// </summary>
        private UserAuthority.BLL.B_Api bu = new UserAuthority.BLL.B_Api();

        /// <summary>
        /// Sets DataContexts before the window loads, so that XAML bindings and the path-only
        /// bindings created later in the load handler resolve against the shared static real-time
        /// objects.
        /// </summary>
        public AotoManualScale2412()
        {
            InitializeComponent();

            // RealTimeGrid, Barcode and GBucketsArea share one RealTimeWeighing instance, so
            // values written to it from any thread show up in all three areas.
            RealTimeGrid.DataContext = Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing;
            ErrorMsg.DataContext = Business.Common.SystemClass.RealTimeValue_2412MS.MachineAlarm;
            Barcode.DataContext = Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing;
            GBucketsArea.DataContext = Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing;
            FunBtn.DataContext = Business.Common.SystemClass.RealTimeValue_2412MS.AutoManualNotify;

            // Assigned here and again in the load handler once the manual-scale object exists.
            ManualScaleInfo.DataContext = ManualScalePCMS.CurrentWorkOrder.CurrentState;
            SoftDogState.DataContext = Business.Common.SystemClass.RealTimeSoftDogValue.RealTimeSoftDogNotify;
        }

        /// <summary>
        /// Builds the dynamic layout, then starts background work and wires the scale objects.
        /// Everything sits in one try, so an exception at any step shows a message, logs it and
        /// skips every later step of loading.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Adds one star column to each of the four grids until Buckets1 reaches
                // MachineType / 2. Integer division applies, so MachineType 24 gives 12 columns
                // and 25 also gives 12. Only Buckets1's count is tested, so the other grids each
                // get the same number of columns added.
                for (; Buckets1.ColumnDefinitions.Count < (Common.Mtd.MachineType / 2);)
                {
                    ColumnDefinition cd = new ColumnDefinition();
                    // 1.0d / 1 equals one star, so every column takes an equal share of the width.
                    cd.Width = new GridLength(1.0d / 1, GridUnitType.Star);
                    Buckets1.ColumnDefinitions.Add(cd);
                    cd = new ColumnDefinition();
                    cd.Width = new GridLength(1.0d / 1, GridUnitType.Star);
                    Buckets2.ColumnDefinitions.Add(cd);
                    cd = new ColumnDefinition();
                    cd.Width = new GridLength(1.0d / 1, GridUnitType.Star);
                    RealTimeGrid.ColumnDefinitions.Add(cd);
                    cd = new ColumnDefinition();
                    cd.Width = new GridLength(1.0d / 1, GridUnitType.Star);
                    QueueGrid.ColumnDefinitions.Add(cd);
                }

                // Top row holds the odd bucket numbers, num = 2i + 1, giving 1, 3, 5 and so on.
                // With MachineType 24 the last top control is i = 11, num 23. Because 23 + 1 == 24
                // it gets the right-up corner style.
                for (int i = 0; i < Buckets1.ColumnDefinitions.Count; i++)
                {
                    ucBucket2 ucb = new ucBucket2();
                    int num = (i + 1) * 2 - 1;
                    ucb.Bucket_No = num.ToString();
                    ucb.TbStyle = num + 1 == Common.Mtd.MachineType ? UserControlStyles.RightUpCorner : UserControlStyles.UpSide;
                    // Path-only bindings such as BucketLocking_NO3, NO_Metering_3 and
                    // NO_BucketQty_3 resolve against whatever DataContext the control inherits.
                    // The property names must therefore match members of that object exactly.
                    ucb.SetBinding(ucBucket2.xBucketLockStatus, new Binding(string.Format("BucketLocking_NO{0}", num)));
                    ucb.SetBinding(ucBucket2.xMeteringValue, new Binding(string.Format("NO_Metering_{0}", num)));
                    ucb.SetBinding(ucBucket2.xBucketQtyValue, new Binding(string.Format("NO_BucketQty_{0}", num)));
                    // A double-click opens the parameter editor for the work order currently
                    // assigned to that bucket.
                    ucb.BucketDoubleClick += ub_BucketDoubleClick;
                    Buckets1.Children.Add(ucb);
                    Grid.SetColumn(ucb, i);
                }
                // Bottom row holds the even bucket numbers, num = 2(j + 1), giving 2, 4, 6 and so
                // on. The control whose number equals MachineType gets the right-down corner
                // style, for example bucket 24 when MachineType is 24.
                for (int j = 0; j < Buckets2.ColumnDefinitions.Count; j++)
                {
                    ucBucket2 ucb = new ucBucket2();
                    int num = (j + 1) * 2;
                    ucb.Bucket_No = num.ToString();
                    ucb.TbStyle = num == Common.Mtd.MachineType ? UserControlStyles.RightDownCorner : UserControlStyles.DownSide;
                    ucb.SetBinding(ucBucket2.xBucketLockStatus, new Binding(string.Format("BucketLocking_NO{0}", num)));
                    ucb.SetBinding(ucBucket2.xMeteringValue, new Binding(string.Format("NO_Metering_{0}", num)));
                    ucb.SetBinding(ucBucket2.xBucketQtyValue, new Binding(string.Format("NO_BucketQty_{0}", num)));
                    ucb.BucketDoubleClick += ub_BucketDoubleClick;
                    Buckets2.Children.Add(ucb);
                    Grid.SetColumn(ucb, j);
                }

                // The header corner style depends on whether part names are shown, matching the
                // text BindBucketsInfo later puts into each bucket.
                if (Common.Mtd.ShowPartName)
                {
                    BucketHead1.TbStyle = UserControlStyles.LeftUpCornerShowPartName;
                    BucketHead2.TbStyle = UserControlStyles.LeftDownCornerShowPartName;
                }
                else
                {
                    BucketHead1.TbStyle = UserControlStyles.LeftUpCorner;
                    BucketHead2.TbStyle = UserControlStyles.LeftDownCorner;
                }
                // Real-time columns are numbered 1 to the column count and bound to NO_n,
                // NO_SetWeight_n and Alarm_NO_n. Only the last column gets the right-side border
                // style.
                for (int k = 0; k < RealTimeGrid.ColumnDefinitions.Count; k++)
                {
                    ucRealTimeWeighing ucrtw = new ucRealTimeWeighing();
                    int num = k + 1;
                    ucrtw.TbStyle = num == RealTimeGrid.ColumnDefinitions.Count ? UserControlStyles.RightSide : UserControlStyles.NoCorner;
                    ucrtw.SetBinding(ucRealTimeWeighing.xRealTimeValue, new Binding(string.Format("NO_{0}", num)));
                    ucrtw.SetBinding(ucRealTimeWeighing.xTargetValue, new Binding(string.Format("NO_SetWeight_{0}", num)));
                    ucrtw.SetBinding(ucRealTimeWeighing.xAlarmValue, new Binding(string.Format("Alarm_NO_{0}", num)));
                    RealTimeGrid.Children.Add(ucrtw);
                    Grid.SetColumn(ucrtw, k);
                }
                // Queue cells are created empty. MicroScale_QueueChange fills them later, mapping
                // child i to queue element Count - 1 - i.
                for (int l = 0; l < QueueGrid.ColumnDefinitions.Count; l++)
                {
                    ucWorkingOrder ucwo = new ucWorkingOrder();
                    int num = l + 1;
                    ucwo.TbStyle = num == QueueGrid.ColumnDefinitions.Count ? UserControlStyles.RightSide : UserControlStyles.NoCorner;
                    QueueGrid.Children.Add(ucwo);
                    Grid.SetColumn(ucwo, l);
                }

                ErrorMsg.FontColor = CellFontColor.Red;
                // Shows the configured machine ID with a leading "#".
                LineNo.Text = "#" + Common.Mtd.MachineID;

                // Clock loop with no exit condition. It runs on a thread-pool thread for the life
                // of the process and marshals each update through the dispatcher once per second.
                Task taskGridTime = new Task(() =>
                {
                    while (true)
                    {
                        //获取系统时间
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime d = DateTime.Now;
                            EquipDate.Text = d.ToString("yyyy/MM/dd");
                            EquipTime.Text = d.ToString("HH:mm:ss");
                        }));
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                taskGridTime.Start();

                // The static RefreshWorkOrder event passes null, so the batch-sync branch inside
                // WorkOrderSechdule_Refresh is skipped for this trigger.
                B_MainForm.RefreshWorkOrder += () => { WorkOrderSechdule_Refresh(null); };
                // Loads the schedule and then the bucket info off the UI thread. The
                // connection-failure box must go through the application dispatcher because this
                // code runs on a pool thread.
                Task taskWo = new Task(() =>
                {
                    //数据库连接状态提示
                    if (!Common.Mtd.DatabaseConnectionOK)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new AutoScale.WMsgBox("ERROR", "Database connection failure").ShowDialog();

                        }));
                    }
                    else
                    {
                        WorkOrderSechdule_Refresh();
                        BindBucketsInfo();
                    }
                });
                taskWo.Start();
                // Starts a stock read before microScalePCMS is created. The alarm step in
                // GetBucketQty checks for null, so a result that arrives early does not reach the
                // panel.
                GetBucketQty();

                // Reads the raw app setting. A missing key makes the indexer return null, so
                // .ToString() throws and the outer catch ends the load. WindowRendered uses
                // Common.Mtd.FoolProofing for menu visibility, which is a separate value.
                if (System.Configuration.ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    // The scanner control is added collapsed to PLCStateGrid. After tanks are fed
                    // it triggers a stock refresh, and the F8 command sends hand-typed barcodes
                    // into its QueryBarcode.
                    this.bs = new ucBarcodeScan_2412();
                    bs.AfterFeedinTanks += () => { this.GetBucketQty(); };
                    this.PLCStateGrid.Children.Add(bs);
                    bs.Visibility = Visibility.Collapsed;
                    // Lock indicators are shown on every bucket in both rows only in fool-proofing
                    // mode.
                    for (int i = 0; i < Buckets1.Children.Count; i++)
                    {
                        ((ucBucket2)Buckets1.Children[i]).ShowBucketLock = true;
                    }
                    for (int i = 0; i < Buckets2.Children.Count; i++)
                    {
                        ((ucBucket2)Buckets2.Children[i]).ShowBucketLock = true;
                    }
                }

                // The panel's manualRefresh goes to ms_manualRefresh, which re-reads stock, and
                // its static QueueChange goes to MicroScale_QueueChange. Static events keep this
                // handler attached, and each time the window loads another one is added.
                microScalePCMS = new MicroScale_2412PCMS();
                microScalePCMS.Margin = new Thickness(10, 10, 10, 10);
                microScalePCMS.manualRefresh += new MicroScale_2412PCMS.ManualRefresh(this.ms_manualRefresh);
                MicroScale_2412PCMS.QueueChange += new MicroScale_2412PCMS.QueueChangeEventArgs(this.MicroScale_QueueChange);
                //手工称UI
                //手工秤类型      秤类型
                //0：大磅秤     0：料箱秤
                //1：小磅秤     1：地磅秤
                if (!Common.Mtd.MSBucket && Common.Mtd.MSScaleType == 0)
                    manualScalePCMS = new ManualScalePCMS_Little("MMicroScale2412");//二楼
                else if (!Common.Mtd.MSBucket && Common.Mtd.MSScaleType == 1)   //非料箱-地磅秤
                    manualScalePCMS = new ManualScalePCMS_Big("MMicroScale2412");
                else if (Common.Mtd.MSBucket && Common.Mtd.MSScaleType == 0)   //料箱-料箱秤
                    manualScalePCMS = new ManualScalePCMSBucket_Little("OnlineManualScale");
                else if (Common.Mtd.MSBucket && Common.Mtd.MSScaleType == 1)   //料箱-地磅秤
                    manualScalePCMS = new ManualScalePCMSBucket_Big("OnlineManualScale");

                // Cross-wires the two scale objects. Panel requests for order detail, metering
                // start, barcode printing and reset go to the manual scale, and the manual scale's
                // batch-complete and print-complete go back to the panel. If MSScaleType is
                // neither 0 nor 1, none of the branches above assigns manualScalePCMS. The first
                // subscription then throws, and the outer catch reports it.
                microScalePCMS.MSGetWorkOrderDetailEvent += manualScalePCMS.GetWorkOrderDetail;
                microScalePCMS.MSStartWeighingEvent += manualScalePCMS.MeteringStart;
                microScalePCMS.WorkOrderBarcodePrintEvent += new MicroScale_2412PCMS.WorkOrderBarcodePrintArgs(manualScalePCMS.BarcodePrintInfo);
                microScalePCMS.MSResetEvent += manualScalePCMS.msReset;
                manualScalePCMS.BatchComppleteEvent += microScalePCMS.MSScaleBatchComplete;
                manualScalePCMS.PrintCompleteBarcodeEvent += new ManualScalePCMS.PrintCompleteBarcodeEventArgs(microScalePCMS.PrintCompleteBarcode);
                // Both scale classes raise a static QueueChange, and both go to the same grid
                // refresh.
                ManualScalePCMS.QueueChange += new ManualScalePCMS.QueueChangeEventArgs(this.MicroScale_QueueChange);
                // Assigned again after the manual-scale object is built, so the info panel reads
                // CurrentWorkOrder.CurrentState as it stands after that construction.
                ManualScaleInfo.DataContext = ManualScalePCMS.CurrentWorkOrder.CurrentState;
                // With part names shown, the info panel's material field binds to MaterialName and
                // the two alternative layouts swap visibility.
                if (Common.Mtd.ShowPartName)
                {
                    ManualScaleInfo.SetBinding(ucManualScaleInfo.MaterialNoProperty, new Binding("MaterialName"));
                    ManualScaleInfo.showPartName = Visibility.Visible;
                    ManualScaleInfo.NotshowPartName = Visibility.Collapsed;
                }
                else
                {
                    ManualScaleInfo.showPartName = Visibility.Collapsed;
                    ManualScaleInfo.NotshowPartName = Visibility.Visible;
                }
                //MES
                if (Common.Mtd.MESExist)
                {
                    // Each static BatchComplete passes the work order number and batch to
                    // Class1.MicroScale_BatchComplete, using a new instance per call.
                    MicroScale_2412PCMS.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        AutoScale.Forms.Class1 c = new AutoScale.Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };

                    // MES poll with no exit. Every 15 seconds it reloads the schedule from a pool
                    // thread with a null argument, so no batch sync takes place.
                    Task taskMESCheckSoft = new Task(() =>
                    {
                        while (true)
                        {
                            System.Threading.Thread.Sleep(15000);
                            WorkOrderSechdule_Refresh(null);
                        }
                    });
                    taskMESCheckSoft.Start();
                }

                // The panel is added after the scanner control, so it follows it in PLCStateGrid's
                // children.
                PLCStateGrid.Children.Add(microScalePCMS);

                // Separate try, so a failure to hook the Modbus event only shows a message. It is
                // the last step of loading.
                try
                {
                    // The Modbus handler forwards its object argument. If that argument converts
                    // to true, WorkOrderSechdule_Refresh also syncs the current order's batch.
                    if (Common.Mtd.UseModbusInterface)
                        Business.ModbusServer.CustomFunCodeRefreshWOEvent += new Business.ModbusServer.CustomFunCodeRefreshWOArgs(WorkOrderSechdule_Refresh);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Opens the parameter editor for the order on the clicked bucket. When the editor reports
        /// completion, the shared real-time parameters are refreshed and the recalculated values
        /// are pushed to the scale on a background worker. An empty or whitespace work order means
        /// nothing is assigned, so nothing opens.
        /// </summary>
        private void ub_BucketDoubleClick(int BucketNo)
        {
            try
            {
                string Wo = Business.Common.SystemClass.RealTimeValue_2412MS.GetWorkOrderNo(BucketNo);
                if (string.IsNullOrWhiteSpace(Wo))
                {
                    return;
                }

                // The dialog is modal. FinishUpdate runs while it is still open, and it passes the
                // edited FormulaEntryParamModel as obj.
                AutoScale.Forms.frm_ModifyParameter f = new Forms.frm_ModifyParameter(Wo, BucketNo);
                f.FinishUpdate += new AutoScale.Forms.frm_ModifyParameter.ParamEventArgs((object obj) =>
                {
                    //刷新RT实时工作区内参数
                    Business.Common.SystemClass.RealTimeValue_2412MS.UpdateWorkOrderParameter(Wo);

                    // Disposal at the end of the using block does not stop the queued DoWork, so
                    // the push still runs on a pool thread after this lambda returns.
                    using (BackgroundWorker bwUpdatePLC = new BackgroundWorker())
                    {
                        bwUpdatePLC.DoWork += ((object send, System.ComponentModel.DoWorkEventArgs args) =>
                        {
                            try
                            {
                                // The order is read again on the worker. If the bucket has moved
                                // on to another order since the dialog opened, the push is skipped
                                // and the mismatch is logged.
                                string WoNo = Business.Common.SystemClass.RealTimeValue_2412MS.GetWorkOrderNo(BucketNo);
                                if (Wo == WoNo)
                                {
                                    // The check that follows counts any queued scheduling model
                                    // with isUpdate set, not only the one for this order.
                                    Business.Common.SystemClass.RealTimeValue_2412MS.IsUpdateScaleFormula(WoNo, BucketNo);

                                    if (MicroScale_2412PCMS.qScaleSchedulingModels.Where(w => w.isUpdate).Count() > 0)
                                    {
                                        ArrayList al = new ArrayList();
                                        al.Add(string.Format("工单号-{0}，桶号-{1}，参数更新判断true，准备更新参数", Wo, BucketNo));
                                        Log.GetIns().WriteReadmeLog(al, Log.LogType.REFLASH_KG);

                                        // A cast failure here is caught below, shown and logged.
                                        FormulaEntryParamModel obj1 = (FormulaEntryParamModel)obj;
                                        FormulaEntryParamModel fe = new FormulaEntryParamModel();
                                        fe.ChannelNo = obj1.ChannelNo;
                                        fe.MaterialWeight = obj1.MaterialWeight;
                                        // Turns offsets into absolute thresholds: weight minus
                                        // offset, clamped at 0, while tolerance becomes weight
                                        // plus tolerance. Example: weight 10 and Speed2 3 give 7;
                                        // Speed3 12 gives -2, clamped to 0; tolerance 0.5 gives
                                        // 10.5.
                                        fe.Speed2 = obj1.MaterialWeight - obj1.Speed2 <= 0 ? 0 : obj1.MaterialWeight - obj1.Speed2;
                                        fe.Speed3 = obj1.MaterialWeight - obj1.Speed3 <= 0 ? 0 : obj1.MaterialWeight - obj1.Speed3;
                                        fe.Inching = obj1.MaterialWeight - obj1.Inching <= 0 ? 0 : obj1.MaterialWeight - obj1.Inching;
                                        fe.DropDiff = obj1.MaterialWeight - obj1.DropDiff <= 0 ? 0 : obj1.MaterialWeight - obj1.DropDiff;
                                        fe.Tolerance = obj1.MaterialWeight + obj1.Tolerance;

                                        al = new ArrayList();
                                        al.Add(string.Format("设定值-{0}，二段速-{1}，三段速-{2}，寸动-{3}，落差-{4}，超差-{5}",
                                            fe.MaterialWeight, fe.Speed2, fe.Speed3, fe.Inching, fe.DropDiff, fe.Tolerance));
                                        Log.GetIns().WriteReadmeLog(al, Log.LogType.REFLASH_KG);
                                        // The converted values are sent to the panel under the
                                        // re-read order number.
                                        microScalePCMS.UpdateScaleFormula(WoNo, fe);
                                    }
                                    else
                                    {
                                        ArrayList al = new ArrayList();
                                        al.Add(string.Format("工单号-{0}，桶号-{1}，参数更新判断false", Wo, BucketNo));
                                        Log.GetIns().WriteReadmeLog(al, Log.LogType.REFLASH_KG);
                                    }
                                }
                                else
                                {
                                    ArrayList al = new ArrayList();
                                    al.Add(string.Format("桶号-{0}，原工单号-{1}，当前工单号-{2}，工单号不一致", BucketNo, Wo, WoNo));
                                    Log.GetIns().WriteReadmeLog(al, Log.LogType.REFLASH_KG);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                Log.GetIns().WriteErrorLog(ex);
                            }
                        });

                        bwUpdatePLC.RunWorkerCompleted += ((object send, System.ComponentModel.RunWorkerCompletedEventArgs args) =>
                        {
                            bwUpdatePLC.Dispose();
                        });

                        bwUpdatePLC.RunWorkerAsync();
                    }
                });
                f.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #region 人工称射频条码扫描

        /// <summary>
        /// Handler for the panel's manualRefresh. GetBucketQty only starts a worker and logs its
        /// own errors, so this catch covers failures to start it.
        /// </summary>
        private void ms_manualRefresh(object obj)
        {
            try
            {
                GetBucketQty();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion
        #region 更新控件状态
        #region 添加人工秤序管理
        /// <summary>
        /// Raised by both scale classes, possibly off the UI thread. Each grid is updated through a
        /// synchronous Dispatcher.Invoke inside its own try, so a failure in one grid does not stop
        /// the others or the stock refresh at the end.
        /// </summary>
        private void MicroScale_QueueChange()
        {
            QueueGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    for (int i = 0; i < QueueGrid.Children.Count; i++)
                    {
                        // Shows the queue newest first. With 3 queued items and 5 cells, cell 0
                        // shows element 2, cell 1 element 1, cell 2 element 0, and cells 3 and 4
                        // are cleared.
                        int index = MicroScale_2412PCMS.qScaleSchedulingModels.Count - 1 - i;
                        if (index >= 0)
                        {
                            var sss = (ucWorkingOrder)QueueGrid.Children[i];
                            sss.R0Text = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(index).WorkOrderNo;
                            sss.R1Text = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(index).CurrentBatch.ToString();
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(index).listAlarmInformationModels != null)
                            {
                                // The batch text turns red when any alarm has type 2 or 3, and is
                                // RGB 18,250,177 when there are none or the alarm list is null.
                                if (MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(index).listAlarmInformationModels.Where(at => at.AlarmType == 2 || at.AlarmType == 3).Count() > 0) sss.R1Foreground = Colors.Red;
                                else sss.R1Foreground = System.Windows.Media.Color.FromRgb(18, 250, 177);
                            }
                            else sss.R1Foreground = System.Windows.Media.Color.FromRgb(18, 250, 177);

                            if (MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(index).isWeighing)
                            {
                                // Both totals include only formula entries whose ChannelNo_Sort is
                                // at most 2i + 2, so cell 0 covers channels up to 2 and cell 1 up
                                // to 4. R2 sums SetValue × 1000, so set values 0.5 and 1.2 give
                                // 1700. R3 sums WeighingValue.
                                sss.R2Text = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(index).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= 2 * i + 2).Sum(st => double.Parse((st.SetValue * 1000).ToString())).ToString();

                                sss.R3Text = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(index).listFormulaModels == null ? "0" : MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(index).listFormulaModels.Where(cs => cs.ChannelNo_Sort <= 2 * i + 2).Sum(wt => wt.WeighingValue).ToString();
                            }
                            else
                            {
                                // Items that are not weighing show zero totals rather than partial
                                // sums.
                                sss.R2Text = "0";
                                sss.R3Text = "0";
                            }
                            // Pushes the R texts into the cell's display.
                            sss.bindData();
                        }
                        else
                        {
                            var sss = (ucWorkingOrder)QueueGrid.Children[i];
                            sss.R0Text = string.Empty;
                            sss.R1Text = string.Empty;
                            sss.R2Text = string.Empty;
                            sss.R3Text = string.Empty;
                            sss.bindData();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex);
                }
            }));

            // Each cell is blanked first, then filled from the notify list at the same index.
            // Cells beyond the list length stay blank.
            WorkOrderScaleGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    for (int i = 0; i < WorkOrderScaleGrid.Children.Count; i++)
                    {
                        var sss = (ucWorkOrderBatch)WorkOrderScaleGrid.Children[i];
                        sss.WorkOrderNo = "";
                        sss.Batch = "";
                        if (Business.Common.SystemClass.RealTimeValue_2412MS.listWorkOrderNotifys.Count > i)
                        {
                            sss.WorkOrderNo = Business.Common.SystemClass.RealTimeValue_2412MS.listWorkOrderNotifys[i].WorkOrderNo;
                            sss.Batch = Business.Common.SystemClass.RealTimeValue_2412MS.listWorkOrderNotifys[i].Batch.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex);
                }
            }));

            // Same pattern for the manual-scale notify list.
            MSWorkOrderScaleGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    for (int i = 0; i < MSWorkOrderScaleGrid.Children.Count; i++)
                    {
                        var sss = (ucWorkOrderBatch)MSWorkOrderScaleGrid.Children[i];
                        sss.WorkOrderNo = "";
                        sss.Batch = "";
                        if (Business.Common.SystemClass.RealTimeValue_2412MS.listMSWorkOrderNotifys.Count > i)
                        {
                            sss.WorkOrderNo = Business.Common.SystemClass.RealTimeValue_2412MS.listMSWorkOrderNotifys[i].WorkOrderNo;
                            sss.Batch = Business.Common.SystemClass.RealTimeValue_2412MS.listMSWorkOrderNotifys[i].Batch.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex);
                }
            }));

            // Runs on the caller's thread after the three grid updates. It re-reads stock and asks
            // the main form to reload its order list.
            try
            {
                GetBucketQty();
                B_MainForm.RefreshWorkOrderList();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion
        #region  添加料箱物料批次
        /// <summary>
        /// Queries bucket info on the caller's thread and updates the bucket controls through
        /// GBucketsArea's dispatcher. Callers are the load task on a pool thread and the menu
        /// handler, which is already on the UI thread. If the database is flagged as down, only a
        /// message box is shown.
        /// </summary>
        private void BindBucketsInfo()
        {
            try
            {
                if (!Common.Mtd.DatabaseConnectionOK)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new AutoScale.WMsgBox("ERROR", "Database connection failure").ShowDialog();

                    }));
                    return;
                }
                B_MainForm b_mf = new B_MainForm();
                DataTable dt = b_mf.GetBucketsInfo();
                DataView dv = new DataView(dt);

                this.GBucketsArea.Dispatcher.Invoke(new Action(() =>
                {
                    for (int i = 0; i < Buckets1.Children.Count; i++)
                    {
                        ucBucket2 ucBucket = ((ucBucket2)Buckets1.Children[i]);
                        // Filters on the plain bucket number, for example '3'. GetBucketQty uses a
                        // different format, 'NO.03'. When no row matches, the control keeps its
                        // previous text and image.
                        dv.RowFilter = "BucketNo='" + ucBucket.Bucket_No.ToString() + "'";
                        if (dv.Count > 0)
                        {
                            // A DBNull part name becomes an empty string. The part number path
                            // relies on DBNull.ToString(), which also returns an empty string.
                            ucBucket.Bucket_PN = Common.Mtd.ShowPartName ? (dv[0]["PartName"] != DBNull.Value ? dv[0]["PartName"].ToString() : "") : dv[0]["PartNo"].ToString();
                            ucBucket.Bucket_Img = dv[0]["IOValue"].ToString();
                            ucBucket.BindData();
                        }
                    }
                    for (int i = 0; i < Buckets2.Children.Count; i++)
                    {
                        ucBucket2 ucBucket = ((ucBucket2)Buckets2.Children[i]);
                        dv.RowFilter = "BucketNo='" + ucBucket.Bucket_No.ToString() + "'";
                        if (dv.Count > 0)
                        {
                            ucBucket.Bucket_PN = Common.Mtd.ShowPartName ? (dv[0]["PartName"] != DBNull.Value ? dv[0]["PartName"].ToString() : "") : dv[0]["PartNo"].ToString();
                            ucBucket.Bucket_Img = dv[0]["IOValue"].ToString();
                            ucBucket.BindData();
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // The message box can be raised from the load task's pool thread. The error is
                // logged at serious level.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SERIOUSLOG);
            }
        }
        #endregion

        #region 更新工单排程
        /// <summary>
        /// 从机直接读取工单排程信息
        /// </summary>
        private void WorkOrderSechdule_Refresh(object objs = null)
        {
            try
            {
                if (!Common.Mtd.DatabaseConnectionOK)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new AutoScale.WMsgBox("ERROR", "Database connection failure").ShowDialog();

                    }));
                    return;
                }
                B_MainForm b_mf = new B_MainForm();
                DataTable woSechduleTable = b_mf.GetWorkOrderList();

                // Caps at four rows. Seven rows show 4 and two rows show 2, with the remaining
                // cells left blank by the clearing loop below.
                Int32 rowsCount = woSechduleTable.Rows.Count > 4 ? 4 : woSechduleTable.Rows.Count;

                this.GWoSchedule.Dispatcher.Invoke(new Action(() =>
                {
                    // Every cell is cleared first, so rows that disappeared from the list do not
                    // leave stale text behind. TbColor is not reset here.
                    for (int i = 0; i < GWoSchedule.Children.Count; i++)
                    {
                        ucWoSchedule _ucWoSchedule = ((ucWoSchedule)GWoSchedule.Children[i]);
                        _ucWoSchedule.C0Text = string.Empty;
                        _ucWoSchedule.C1Text = string.Empty;
                        _ucWoSchedule.C2Text = string.Empty;
                        _ucWoSchedule.C3Text = string.Empty;
                        _ucWoSchedule.BindData();
                    }

                    Int32 i1 = 0;
                    for (int i = 0; i < rowsCount; i++)
                    {
                        ucWoSchedule _ucWoSchedule = ((ucWoSchedule)GWoSchedule.Children[i]);
                        _ucWoSchedule.C0Text = (i + 1).ToString();
                        _ucWoSchedule.C1Text = woSechduleTable.Rows[i]["WorkOrderNo"].ToString();
                        _ucWoSchedule.C2Text = woSechduleTable.Rows[i]["BatchNum"].ToString();


                        // With ShowFormulaName, a DBNull name gives an empty string. Otherwise the
                        // formula code is shown.
                        if (Common.Mtd.ShowFormulaName)
                        {
                            _ucWoSchedule.C3Text = woSechduleTable.Rows[i]["FormulaName"] != DBNull.Value ? woSechduleTable.Rows[i]["FormulaName"].ToString() : string.Empty;
                        }
                        else
                        {
                            _ucWoSchedule.C3Text = woSechduleTable.Rows[i]["FormulaCode"].ToString();
                        }

                        // Pads the order number and formula text to the same width. For example,
                        // "WO123" and "F1" make "F1" five characters long with trailing spaces.
                        i1 = _ucWoSchedule.C1Text.Length > _ucWoSchedule.C3Text.Length ? _ucWoSchedule.C1Text.Length : _ucWoSchedule.C3Text.Length;

                        _ucWoSchedule.C1Text = _ucWoSchedule.C1Text.PadRight(i1, ' ');
                        _ucWoSchedule.C3Text = _ucWoSchedule.C3Text.PadRight(i1, ' ');

                        // OrderState "3", "2" and "1" map to Finished, Running and Waiting. Any
                        // other value keeps whatever colour the cell had before.
                        switch (woSechduleTable.Rows[i]["OrderState"].ToString())
                        {
                            case "3": _ucWoSchedule.TbColor = WoScheduleColor.Finished; break;
                            case "2": _ucWoSchedule.TbColor = WoScheduleColor.Running; break;
                            case "1": _ucWoSchedule.TbColor = WoScheduleColor.Waiting; break;
                            default:
                                break;
                        }
                        _ucWoSchedule.BindData();


                        // Null objs skips this through short-circuiting. A value Convert.ToBoolean
                        // cannot parse throws, and the error is logged for this row only before
                        // the next row continues.
                        try
                        {
                            if (woSechduleTable.Rows[i]["WorkOrderNo"].ToString() == Business.Common.SystemClass.RealTimeValue_2412MS.CurrentWorkOrderNo
                                && objs != null && Convert.ToBoolean(objs))
                            {
                                Business.Common.SystemClass.RealTimeValue_2412MS.UpdateWorkOrderBatch(woSechduleTable.Rows[i]["WorkOrderNo"].ToString(),
                                    Convert.ToInt32(woSechduleTable.Rows[i]["BatchNum"].ToString()), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SERIOUSLOG);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Passes menu clicks through to the base window unchanged.
        /// </summary>
        private void MenuClickEvent(string pMenuNo, List<UserAuthority.Model.AuthModel> pListAuth)
        {
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }
        /// <summary>
        /// Forwards a language change to the menu control.
        /// </summary>
        protected override void OnChangeLanguage(string LanguageCode)
        {
            Menu1._changeLanguage(LanguageCode);
        }

        /// <summary>
        /// Routes the base window's after-click notification to the local menu-code switch.
        /// </summary>
        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            Menu1_AfterMenuClick(MenuCode);
        }

        /// <summary>
        /// Refreshes the part of the screen that a menu page may have changed. Codes not listed are
        /// ignored.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":   //加载物料料桶页签时操作
                    // Runs BindBucketsInfo on the UI thread, so its database query blocks the UI
                    // for this path. The stock read that follows starts its own worker.
                    this.GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        this.BindBucketsInfo();
                        this.GetBucketQty();

                    }));
                    break;
                case "FactoryParaConf":   //加载物料料桶页签时操作 厂区参数页签
                    // The factory parameter page can change how bucket text is shown, so only
                    // bucket info is rebound.
                    this.GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        this.BindBucketsInfo();

                    }));
                    break;
                case "BucketStock":    //料桶库存查询页签，重新读取料桶库存
                    this.GetBucketQty();
                    break;
                case "UserLogin":
                    // After login, the function buttons recompute their enabled state.
                    FunBtn.SetButtonStatus();
                    break;
                case "SystemConfig":
                    // This reloads manual weighing parameters on RealTimeValueMS, not on the
                    // RealTimeValue_2412MS object used elsewhere in this window.
                    Business.Common.SystemClass.RealTimeValueMS.manualWeightingParameter.GetMSWeightParams();
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Rebinds header resources so the bucket, real-time and queue header texts follow the new
        /// language.
        /// </summary>
        private void Menu1_ChangeLang(string MenuCode)
        {
            BucketHead1.BindResource();
            BucketHead2.BindResource();
            RealTimeWeighingHead.BindResource();
            WorkingOrderHead.BindResource();
        }

        #region 自动称料桶物料库存
        /// <summary>
        /// Reads bucket stock on a background worker and returns at once. When the low-stock
        /// threshold is positive, it recolours buckets and switches the PC alarm on transitions. It
        /// then writes each row's formatted quantity to the matching NO_BucketQty_n property.
        /// Errors are only logged.
        /// </summary>
        private void GetBucketQty()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (object send, DoWorkEventArgs args) =>
            {
                try
                {
                    //料桶库存更新
                    DataSet ds = bmb.GetBucketsQty();

                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            if (Common.Mtd.BucketLowGaugeValue > 0)
                            {
                                DataView dv = new DataView(ds.Tables[0]);
                                this.GBucketsArea.Dispatcher.Invoke(new Action(() =>
                                {
                                    bool LowQty = false;
                                    // MachineTypeCount is MachineType / 2 when FunctionType is 0,
                                    // otherwise MachineType. Example: MachineType 24 with
                                    // FunctionType 0 gives 12, and LastScaleNoCheck makes
                                    // arrayCount 10. Indices 0 to 10 are checked and index 11
                                    // (buckets 23 and 24) stays default. With FunctionType not 0,
                                    // arrayCount is 22 or 23, so all 12 indices are checked.
                                    int MachineTypeCount = Common.Mtd.MachineType / (Common.Mtd.FunctionType == 0 ? 2 : 1); //independent mode Middle Production Start
                                    int arrayCount = Common.Mtd.LastScaleNoCheck ? MachineTypeCount - 2 : MachineTypeCount - 1;
                                    for (int i = 0; i < Buckets1.Children.Count; i++)
                                    {
                                        ucBucket2 ucbucket = ((ucBucket2)Buckets1.Children[i]);
                                        // Builds the stock key from the bucket number padded to
                                        // two digits, so Bucket_No "3" matches 'NO.03'.
                                        dv.RowFilter = "BucketNo='NO." + ucbucket.Bucket_No.PadLeft(2, '0') + "'";
                                        if (i <= arrayCount)
                                        {
                                            if (dv.Count > 0)
                                            {
                                                // A quantity at or below the threshold, or a missing
                                                // stock row, turns the bucket red and marks LowQty.
                                                if ((decimal.Parse(dv[0]["Qty"].ToString())) <= Common.Mtd.BucketLowGaugeValue)
                                                {
                                                    ucbucket.BucketStatusColor = BucketsColor.Red;
                                                    LowQty = true;
                                                }
                                                else
                                                    ucbucket.BucketStatusColor = BucketsColor.Default;
                                            }
                                            else
                                            {
                                                ucbucket.BucketStatusColor = BucketsColor.Red;
                                                LowQty = true;
                                            }
                                        }
                                        else
                                            ucbucket.BucketStatusColor = BucketsColor.Default;
                                    }
                                    for (int i = 0; i < Buckets2.Children.Count; i++)
                                    {
                                        ucBucket2 ucbucket = ((ucBucket2)Buckets2.Children[i]);
                                        dv.RowFilter = "BucketNo='NO." + ucbucket.Bucket_No.PadLeft(2, '0') + "'";
                                        if (i <= arrayCount)
                                        {
                                            if (dv.Count > 0)
                                            {
                                                if (decimal.Parse(dv[0]["Qty"].ToString()) <= Common.Mtd.BucketLowGaugeValue)
                                                {
                                                    ucbucket.BucketStatusColor = BucketsColor.Red;
                                                    LowQty = true;
                                                }
                                                else
                                                    ucbucket.BucketStatusColor = BucketsColor.Default;
                                            }
                                            else
                                            {
                                                ucbucket.BucketStatusColor = BucketsColor.Red;
                                                LowQty = true;
                                            }
                                        }
                                        else
                                            ucbucket.BucketStatusColor = BucketsColor.Default;
                                    }
                                    // Only transitions cause a call. The alarm goes on when stock
                                    // is low and PCAlarm is off, and goes off when nothing is low
                                    // and PCAlarm is on. Each call runs on its own worker so the
                                    // panel call does not block the dispatcher.
                                    if (LowQty)
                                    {
                                        if (!Business.Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.PCAlarm)
                                        {
                                            if (microScalePCMS != null)
                                            {
                                                BackgroundWorker bwPCAlarmON = new BackgroundWorker();
                                                bwPCAlarmON.DoWork += ((object send1, System.ComponentModel.DoWorkEventArgs args1) =>
                                                {
                                                    microScalePCMS.PCAlarmON();
                                                });
                                                bwPCAlarmON.RunWorkerAsync();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (Business.Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.PCAlarm)
                                        {
                                            if (microScalePCMS != null)
                                            {
                                                BackgroundWorker bwPCAlarmOFF = new BackgroundWorker();
                                                bwPCAlarmOFF.DoWork += ((object send1, System.ComponentModel.DoWorkEventArgs args1) =>
                                                {
                                                    microScalePCMS.PCAlarmOFF();
                                                });
                                                bwPCAlarmOFF.RunWorkerAsync();
                                            }
                                        }
                                    }

                                }));
                            }
                        }

                        // Maps "NO.01" through "NO.24" to their properties, and ignores any other
                        // keys. The N0 format rounds to a whole number with group separators, so
                        // 1234.6 becomes "1,235" under a culture that uses commas.
                        foreach (DataRow item in ds.Tables[0].Rows)
                        {
                            switch (item["BucketNo"].ToString())
                            {
                                case "NO.01":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_1 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.02":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_2 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.03":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_3 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.04":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_4 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.05":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_5 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.06":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_6 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.07":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_7 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.08":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_8 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.09":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_9 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.10":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_10 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.11":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_11 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.12":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_12 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.13":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_13 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.14":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_14 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.15":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_15 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.16":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_16 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.17":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_17 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.18":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_18 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.19":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_19 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.20":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_20 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.21":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_21 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.22":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_22 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.23":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_23 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                case "NO.24":
                                    Business.Common.SystemClass.RealTimeValue_2412MS.RealTimeWeighing.NO_BucketQty_24 = string.Format("{0:N0}", double.Parse(item["Qty"].ToString()));
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex);
                }
            };

            // Starts the worker. This method itself never waits for or reports the result.
            bw.RunWorkerAsync();
        }
        #endregion

        #region 工单调度
        /// <summary>
        /// Handles the four function buttons. The argument must be a ucFuncButton2.FunctionType.
        /// Any exception, including from that cast, is shown and logged.
        /// </summary>
        private void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {
                switch ((AutoScale.UserControls.ucFuncButton2.FunctionType)obj)
                {
                    case AutoScale.UserControls.ucFuncButton2.FunctionType.AM:
                        if (microScalePCMS != null)
                        {
                            // Toggles auto/manual mode on the panel. When the panel was never
                            // created, nothing happens.
                            microScalePCMS.AutoManualMode();
                        }
                        break;
                    case AutoScale.UserControls.ucFuncButton2.FunctionType.RESET:
                        // Resets only after the user confirms. Answering No returns without any
                        // action.
                        if (MessageBox.Show(App.Current.FindResource("A0048").ToString() + "?", App.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            if (microScalePCMS != null)
                            {
                                microScalePCMS.PCRest();
                            }
                        }
                        else
                        {
                            return;
                        }
                        break;
                    case AutoScale.UserControls.ucFuncButton2.FunctionType.SWITCH:

                        // The queue jump goes ahead only if the main form allows it and a current
                        // work order exists, and the user confirms.
                        B_MainForm b_mf = new B_MainForm();
                        if (!b_mf.CanJumpOrderQueue())
                        {
                            new AutoScale.WMsgBox("ALARM", App.Current.FindResource("A0044").ToString()).ShowDialog();
                            return;
                        }
                        string WONumber = Business.Common.SystemClass.RealTimeValue_2412MS.CurrentWorkOrderNo;
                        int WOSequence = Business.Common.SystemClass.RealTimeValue_2412MS.CurrentBatch;
                        if (string.IsNullOrEmpty(WONumber))
                        {
                            new AutoScale.WMsgBox("ALARM", App.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        if (MessageBox.Show(App.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;

                        // Writes the real-time batch state with false, then marks the jump in the
                        // database, then redraws the schedule. END uses true for the same call.
                        Business.Common.SystemClass.RealTimeValue_2412MS.UpdateWorkOrderBatch(WONumber, WOSequence, false);
                        b_mf.UpdateJumpState(WONumber);
                        this.WorkOrderSechdule_Refresh();
                        //日志记录
                        try
                        {
                            // log1 carries operator, form, operation type and time. logList
                            // carries one entry for the work order number and one for the batch.
                            // The W codes are passed as they stand.
                            List<OperationLog> logList = new List<OperationLog>();
                            OperationLog log;
                            OperationLog log1 = new OperationLog();
                            log1.Operator = UserAuthority.Common.Mtd.UserNickName;
                            log1.OperatingForm = "W1192";
                            log1.OperatingType = "W1077";
                            log1.OperatingTime = DateTime.Now;

                            log = new OperationLog();
                            log.Field = "W0084";
                            log.NewValue = WONumber;
                            logList.Add(log);

                            log = new OperationLog();
                            log.Field = "W0101";
                            log.NewValue = WOSequence.ToString();
                            logList.Add(log);

                            new B_OperationLog().AddOperationLogs(logList, log1);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex);
                        }

                        // The success message shows even if writing the operation log failed,
                        // because that failure is only logged.
                        new AutoScale.WMsgBox("Message", App.Current.FindResource("A0047").ToString()).ShowDialog();
                        break;
                    case AutoScale.UserControls.ucFuncButton2.FunctionType.END:

                        // Ends the current order by setting its target batch count to the batch
                        // now running. For example, batch 3 of a 10-batch order makes the target
                        // 3. It then updates real-time state with true and redraws the schedule.
                        string WO = Business.Common.SystemClass.RealTimeValue_2412MS.CurrentWorkOrderNo;
                        int Sequence = Business.Common.SystemClass.RealTimeValue_2412MS.CurrentBatch;
                        if (string.IsNullOrEmpty(WO))
                        {
                            new AutoScale.WMsgBox("ALARM", App.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }
                        if (MessageBox.Show(App.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;

                        AutoScale.Model.WorkOrderModel wo = new AutoScale.Model.WorkOrderModel();
                        wo.WorkOrderNo = WO;
                        wo.TargetBatchNum = Sequence;
                        B_WorkOrder b_wo = new B_WorkOrder();
                        b_wo.UpdateWorkOrder(wo);
                        Business.Common.SystemClass.RealTimeValue_2412MS.UpdateWorkOrderBatch(WO, Sequence, true);
                        this.WorkOrderSechdule_Refresh();
                        //日志记录
                        try
                        {
                            List<OperationLog> logList = new List<OperationLog>();
                            OperationLog log;
                            OperationLog log1 = new OperationLog();
                            log1 = new OperationLog();
                            log1.Operator = UserAuthority.Common.Mtd.UserNickName;
                            log1.OperatingForm = "W1192";
                            log1.OperatingType = "W1078";
                            log1.OperatingTime = DateTime.Now;

                            log = new OperationLog();
                            log.Field = "W0084";
                            log.NewValue = WO;
                            logList.Add(log);

                            log = new OperationLog();
                            log.Field = "W0101";
                            // The old batch value is read from RealTimeValue, a different object
                            // from the RealTimeValue_2412MS that supplied Sequence.
                            log.OldValve = Business.Common.SystemClass.RealTimeValue.CurrentBatch.ToString();
                            log.NewValue = Sequence.ToString();
                            logList.Add(log);

                            new B_OperationLog().AddOperationLogs(logList, log1);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex);
                        }

                        new AutoScale.WMsgBox("Message", App.Current.FindResource("A0047").ToString()).ShowDialog();
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        /// <summary>
        /// Blocks closing while the panel's state machine is not IDLE. Otherwise it asks for
        /// confirmation, and on Yes unloads the panel and calls Environment.Exit(0), which also
        /// ends the endless background loops. If the panel was never created, the window closes
        /// without a prompt.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (microScalePCMS != null)
            {
                //自动
                if (microScalePCMS.MState != Business.StationUI.StateMachine.IDLE)
                {
                    MessageBox.Show(App.Current.FindResource("A0050").ToString());
                    e.Cancel = true;
                }
                else
                {
                    MessageBoxResult Result = MessageBox.Show(App.Current.FindResource("A0051").ToString() + "?", App.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (Result != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        // Unloads the panel before exiting, because Environment.Exit ends the
                        // process immediately afterwards.
                        microScalePCMS.UserControlUnloaded();

                        System.Environment.Exit(0);
                    }
                }
            }
            else
            {

            }
        }

        /// <summary>
        /// Shuts down the whole application when the window unloads.
        /// </summary>
        private void Window_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Dispatches routed commands by their text. "F8" opens the manual barcode dialog, whose
        /// completion feeds the scanner's QueryBarcode, and only when the scanner exists.
        /// </summary>
        private void SomeCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            switch (((RoutedUICommand)e.Command).Text)
            {
                case "F8":      //手输条码
                    if (bs != null)
                    {
                        ManualBarcode mb = new ManualBarcode();
                        mb.manualBarcodeComplete += bs.QueryBarcode;
                        mb.ShowDialog();
                    }
                    break;
                default: break;
            }
        }


        #region 权限检查
        /// <summary>
        /// Registers deleg1 for both the check and init authority callbacks before loading the menu
        /// and logging in, then shows or hides three menus from configuration. M007 and M041 have
        /// opposite visibility for the same FoolProofing value.
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                bu.SetFormAuthCheckDelegentEvent(deleg1);
                bu.SetFormAuthInitDelegentEvent(deleg1);

                Menu1.MenuLoad();
                bu.Login();

                System.Windows.Controls.MenuItem mnu = bu.GetMenu("M007");
                if (mnu != null)
                {
                    mnu.Visibility = Common.Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                } mnu = bu.GetMenu("M041");
                if (mnu != null)
                {
                    mnu.Visibility = Common.Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                }
                mnu = bu.GetMenu("M073");
                if (mnu != null)
                {
                    mnu.Visibility = Common.Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Enables Reset, Switch and Finish from the permission list of menu M037. A button is
        /// enabled only if some entry's trimmed AuthNo matches exactly, so "Reset " enables Reset
        /// but "reset" does not. The argument p is not read.
        /// </summary>
        private void deleg1(string[] p)
        {
            try
            {
                List<UserAuthority.Model.AuthModel> aucCurrentAuthorityList = bu.GetAuthByMenuNo("M037");

                bool Flag = false;

                foreach (UserAuthority.Model.AuthModel auth in aucCurrentAuthorityList)
                {
                    if (auth.AuthNo.Trim() == "Reset")
                    {
                        Flag = true;
                        break;
                    }
                }
                this.FunBtn.ImgReset.IsEnabled = Flag;


                Flag = false;

                foreach (UserAuthority.Model.AuthModel auth in aucCurrentAuthorityList)
                {
                    if (auth.AuthNo.Trim() == "Switch")
                    {
                        Flag = true;
                        break;
                    }
                }
                this.FunBtn.ImgChaDan.IsEnabled = Flag;


                Flag = false;

                foreach (UserAuthority.Model.AuthModel auth in aucCurrentAuthorityList)
                {
                    if (auth.AuthNo.Trim() == "Finish")
                    {
                        Flag = true;
                        break;
                    }
                }
                this.FunBtn.ImgEnd.IsEnabled = Flag;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Shared between the alarm list's polling task and mal_Closing. Setting it to false ends
        /// the poll loop.
        /// </summary>
        bool Isopen = false;
        /// <summary>
        /// Opens the alarm list modally, placed at Grid1's position relative to Grid and sized to
        /// cover Grid1 and Grid2 plus 10. A task rebinds the important alarms every 500 ms until
        /// the window closes.
        /// </summary>
        private void AlarmListBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Isopen = true;
                Point point = Grid1.TranslatePoint(new Point(), Grid);
                MachineAlarmList mal = new MachineAlarmList();
                mal.Closing += mal_Closing;
                mal.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                mal.Left = point.X;
                mal.Top = point.Y;
                // Height is the two grids' rounded actual heights plus 10. Width is Grid1's
                // rounded actual width.
                mal.Height = Convert.ToInt32(Grid1.ActualHeight) + Convert.ToInt32(Grid2.ActualHeight) + 10;
                mal.Width = Convert.ToInt32(Grid1.ActualWidth);
                Task taskWo = new Task(() =>
                {
                    while (Isopen)
                    {
                        try
                        {
                            mal.BindAlarmList(Business.Common.SystemClass.RealTimeValue_2412MS.MachineAlarm.ImportantAlarm);
                            System.Threading.Thread.Sleep(500);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex);
                        }
                    }
                });
                taskWo.Start();
                // ShowDialog blocks until the list closes. The polling task started just before
                // keeps running until mal_Closing clears Isopen.
                mal.ShowDialog();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Clears the flag so the polling loop ends after its current pass.
        /// </summary>
        private void mal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Isopen = false;
        }
    }
}
