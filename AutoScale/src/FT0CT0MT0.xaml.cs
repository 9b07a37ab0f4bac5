/*
 * Runs the main station window of a multi-bucket weighing machine. Window_Loaded builds the
 * bucket, scale, queue and schedule strips from Mtd.MachineType, creates the scale controller ms,
 * subscribes to refresh events and starts background loops for the clock, MES polling and MQTT
 * publishing. Controls show shared static state by binding to property names on
 * RealTimeValue.RealTimeWeighing and by reading MicroScale.qScaleSchedulingModels from its end.
 * Database reads run off the UI thread and send control updates through a Dispatcher, so the
 * strips must exist before they run and ms must exist before SendMQTT starts.
 */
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
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using CustomControl;
using UserAuthority.BLL;
using UserAuthority.DAL;
using UserAuthority.Model;
using AutoScale.Business.StationUI;
using AutoScale.Business.StationUI.HMI;
using AutoScale.UserControls;
using static AutoScale.UserControls.uc;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using AutoScale.BLL;
using System.Configuration;
using Common;
using System.Collections;
using AutoScale.Forms;
using AutoScale.Model;
using AutoScale.Business;
using ICMQTT;
using Newtonsoft.Json;
using AutoScale.Business.PropertyUI;

namespace AutoScale
{
    /// <summary>
    /// FT0CT0MT0.xaml 的交互逻辑
    /// </summary>
    public partial class FT0CT0MT0 : BaseWindow
    {
        /// <summary>
        /// GetBucketQty reads the stock data set through this instance on every refresh. The stock
        /// refreshes run one after another on background workers, and all of them share this one
        /// object.
        /// </summary>
        private B_MaterialAndBucket bmb = new B_MaterialAndBucket();
        /// <summary>
        /// The scale controller, created in Window_Loaded as either MicroScale or MicroScaleHMI.
        /// Until then it is null, so the button, queue-save, run-state and closing handlers all
        /// check it first. SendRunButton reads it without a check, because the MQTT loop only
        /// starts after ms is assigned.
        /// </summary>
        private MicroScale ms;
        private bool FlowShow = false;
        /// <summary>
        /// The barcode scanner control exists only when the FoolProofing app setting is "Y". The F8
        /// command and the per-bucket lock display depend on that mode, and stay inactive while
        /// this is null.
        /// </summary>
        private ucBarcodeScan bs = null;
        /// <summary>
        /// The permission client is created in WindowRendered. deleg1 calls it, so the permission
        /// callbacks registered there rely on this being set before they first fire.
        /// </summary>
        private B_Api bu = null;
        /// <summary>
        /// A flag shared between the alarm-list refresh task and mal_Closing. The task polls it
        /// every half second and stops once the closing handler clears it.
        /// </summary>
        private bool Isopen = false;
        /// <summary>
        /// The MQTT client, created by MQTTLink only when SysteSetting.IsSendMQTT is on. Every Send
        /// method returns at once while it is null, and SendMQTT starts its loop only if this was
        /// created.
        /// </summary>
        private ICClient icmqttRealTime;

        private AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();

        public FT0CT0MT0()
        {
            InitializeComponent();

            // The ucRealTimeWeighing columns added to RealTimeGrid in Window_Loaded inherit this
            // DataContext. Their path-only bindings, such as NO_1 and Alarm_NO_1, therefore
            // resolve against RealTimeValue.RealTimeWeighing.
            RealTimeGrid.DataContext = RealTimeValue.RealTimeWeighing;
            ErrorMsg.DataContext = RealTimeValue.MachineAlarm;
            Barcode.DataContext = RealTimeValue.RealTimeWeighing;
            GBucketsArea.DataContext = RealTimeValue.RealTimeWeighing;
            // The dongle state display binds to its own notification object, separate from the
            // weighing and alarm models above.
            SoftDogState.DataContext = RealTimeSoftDogValue.RealTimeSoftDogNotify;

        }

        /// <summary>
        /// This sets both the number of schedule rows built in Window_Loaded and the arguments
        /// passed to GetWorkOrderList. Changing it changes the grid and the query together.
        /// SendWoSchedule pads to its own fixed count of 6 rows.
        /// </summary>
        private int WO_ListCount = 6;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Everything in this block runs in order on the UI thread. An exception at any step
            // skips every later step, including event subscriptions and the MQTT start, and is
            // shown in a message box and logged. The Modbus subscription has its own inner catch
            // so that it cannot stop the MQTT start.
            try
            {
                // Each pass adds one star column to each of the four strips, so they all end with
                // MachineType / 2 columns. For example, a MachineType of 12 gives 6 columns per
                // strip. Columns already present count toward that total.
                while (Buckets1.ColumnDefinitions.Count < Mtd.MachineType / 2)
                {
                    // A new ColumnDefinition is made for each grid because a WPF definition can
                    // belong to only one Grid, and adding the same instance to a second grid
                    // throws.
                    var dc = new ColumnDefinition();
                    dc.Width = new GridLength(1, GridUnitType.Star);
                    Buckets1.ColumnDefinitions.Add(dc);

                    dc = new ColumnDefinition();
                    dc.Width = new GridLength(1, GridUnitType.Star);
                    Buckets2.ColumnDefinitions.Add(dc);

                    dc = new ColumnDefinition();
                    dc.Width = new GridLength(1, GridUnitType.Star);
                    RealTimeGrid.ColumnDefinitions.Add(dc);

                    dc = new ColumnDefinition();
                    dc.Width = new GridLength(1, GridUnitType.Star);
                    QueueGrid.ColumnDefinitions.Add(dc);
                }
                // The top strip holds the odd buckets. Column i shows bucket 2i+1, so with 6
                // columns it shows 1, 3, 5, 7, 9 and 11.
                for (int i = 0; i < Buckets1.ColumnDefinitions.Count; i++)
                {
                    var ub = new ucBucket2();
                    ub.Bucket_No = ((i + 1) * 2 - 1).ToString();
                    // The top-right corner style goes on the odd bucket just before the last
                    // bucket number. With MachineType 12 that is bucket 11, because 11 + 1 equals
                    // 12.
                    ub.TbStyle = ((i + 1) * 2 - 1 + 1) == Mtd.MachineType ? UserControlStyles.RightUpCorner : UserControlStyles.UpSide;
                    // The binding paths are built from the bucket number, so each bucket number
                    // must have matching BucketLocking_NO, NO_Metering_, NO_BucketQty_ and
                    // NO_SetTargetValue_ properties on RealTimeWeighing.
                    ub.SetBinding(ucBucket2.xBucketLockStatus, new Binding(string.Format("BucketLocking_NO{0}", (i + 1) * 2 - 1)));
                    ub.SetBinding(ucBucket2.xMeteringValue, new Binding(string.Format("NO_Metering_{0}", (i + 1) * 2 - 1)));
                    ub.SetBinding(ucBucket2.xBucketQtyValue, new Binding(string.Format("NO_BucketQty_{0}", (i + 1) * 2 - 1)));
                    ub.SetBinding(ucBucket2.xSetTargetValue, new Binding(string.Format("NO_SetTargetValue_{0}", (i + 1) * 2 - 1)));
                    // The handler receives the bucket number and looks up the work order on that
                    // bucket, so double-clicking any bucket in either strip goes through
                    // ub_BucketDoubleClick.
                    ub.BucketDoubleClick += new ucBucket2.ParamEventArgs(ub_BucketDoubleClick);
                    Buckets1.Children.Add(ub);
                    Grid.SetColumn(ub, i);
                }
                // The bottom strip holds the even buckets. Column i shows bucket 2i+2, so with 6
                // columns it shows 2 through 12.
                for (int i = 0; i < Buckets2.ColumnDefinitions.Count; i++)
                {
                    var ub = new ucBucket2();
                    ub.Bucket_No = ((i + 1) * 2).ToString();
                    // Only the bucket whose number equals MachineType gets the bottom-right corner
                    // style.
                    ub.TbStyle = (i + 1) * 2 == Mtd.MachineType ? UserControlStyles.RightDownCorner : UserControlStyles.DownSide;
                    ub.SetBinding(ucBucket2.xBucketLockStatus, new Binding(string.Format("BucketLocking_NO{0}", (i + 1) * 2)));
                    ub.SetBinding(ucBucket2.xMeteringValue, new Binding(string.Format("NO_Metering_{0}", (i + 1) * 2)));
                    ub.SetBinding(ucBucket2.xBucketQtyValue, new Binding(string.Format("NO_BucketQty_{0}", (i + 1) * 2)));
                    ub.SetBinding(ucBucket2.xSetTargetValue, new Binding(string.Format("NO_SetTargetValue_{0}", (i + 1) * 2)));
                    ub.BucketDoubleClick += new ucBucket2.ParamEventArgs(ub_BucketDoubleClick);
                    Buckets2.Children.Add(ub);
                    Grid.SetColumn(ub, i);
                }
                // ShowPartName also decides, in BindBucketsInfo, whether each bucket shows
                // PartName or PartNo. The head corner styles follow the same switch so the header
                // layout matches.
                if (Mtd.ShowPartName == true)
                {
                    BucketHead1.TbStyle = UserControlStyles.LeftUpCornerShowPartName;
                    BucketHead2.TbStyle = UserControlStyles.LeftDownCornerShowPartName;
                }
                else
                {
                    BucketHead1.TbStyle = UserControlStyles.LeftUpCorner;
                    BucketHead2.TbStyle = UserControlStyles.LeftDownCorner;
                }
                // Scale column i binds to the NO_{i+1} properties. The last column takes the
                // right-corner style.
                for (int i = 0; i < RealTimeGrid.ColumnDefinitions.Count; i++)
                {
                    var ur = new ucRealTimeWeighing();
                    ur.TbStyle = ((i + 1) == RealTimeGrid.ColumnDefinitions.Count ? UserControlStyles.RightCorner : UserControlStyles.Normal);
                    ur.SetBinding(ucRealTimeWeighing.xRealTimeValue, new Binding(string.Format("NO_{0}", i + 1)));
                    ur.SetBinding(ucRealTimeWeighing.xTargetValue, new Binding(string.Format("NO_SetWeight_{0}", i + 1)));
                    ur.SetBinding(ucRealTimeWeighing.xAlarmValue, new Binding(string.Format("Alarm_NO_{0}", i + 1)));
                    // Every scale column binds the same FlowShow path. Toggling
                    // RealTimeWeighing.FlowShow in deleg1 therefore shows or hides flow values on
                    // all columns together.
                    ur.SetBinding(ucRealTimeWeighing.xFlowShow, new Binding(string.Format("FlowShow")));
                    RealTimeGrid.Children.Add(ur);
                    Grid.SetColumn(ur, i);
                }
                // The queue controls are only created here and left empty. MicroScale_QueueChange
                // fills them later, with column i showing the i-th schedule counted from the end
                // of the queue.
                for (int i = 0; i < QueueGrid.ColumnDefinitions.Count; i++)
                {
                    var uw = new ucWorkingOrder();
                    uw.TbStyle = ((i + 1) == QueueGrid.ColumnDefinitions.Count ? UserControlStyles.RightCorner : UserControlStyles.Normal);
                    QueueGrid.Children.Add(uw);
                    Grid.SetColumn(uw, i);
                }
                // Machine alarm text in ErrorMsg is always drawn in red, whatever alarm it holds.
                ErrorMsg.FontColor = CellFontColor.Red;

                #region 建立工单条
                // The schedule always has WO_ListCount rows, even when fewer work orders come
                // back. Empty rows are cleared in WorkOrderSechdule_Refresh.
                while (GWoSchedule.RowDefinitions.Count < WO_ListCount)
                {
                    RowDefinition rd = new RowDefinition();
                    rd.Height = new GridLength(1, GridUnitType.Star);
                    GWoSchedule.RowDefinitions.Add(rd);
                }
                for (int i = 0; i < GWoSchedule.RowDefinitions.Count; i++)
                {
                    // Only the last schedule row gets the DownSide style. The others keep the
                    // control's default style, so the strip closes with a border at the bottom row
                    // only.
                    var uc = new ucWoSchedule();
                    if (i + 1 == WO_ListCount) uc.TbStyle = UserControlStyles.DownSide;
                    GWoSchedule.Children.Add(uc);
                    Grid.SetRow(uc, i);
                }
                #endregion

                // These three boxes are filled by MicroScale_QueueChange, which walks the children
                // of ErrorBarcodeGrid and shows at most one weighing error per box.
                ErrorBarcode1.TbStyle = UserControlStyles.UpSide;
                ErrorBarcode2.TbStyle = UserControlStyles.NoCornerCenter;
                ErrorBarcode3.TbStyle = UserControlStyles.DownSide;

                // The line label shows the machine ID with a leading "#". For example, MachineID 3
                // is shown as "#3".
                LineNo.Text = "#" + Mtd.MachineID;
                // This clock loop runs for the life of the process with no exit condition. It
                // marshals each update onto the UI thread once a second.
                var tSecond = new Task(() =>
                {
                    while (true)
                    {
                        // Dispatcher.Invoke is synchronous, so this task waits until the UI thread
                        // has written the date and time before it sleeps. The clock therefore
                        // advances about once a second plus the UI delay.
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime dtNow = DateTime.Now;
                            EquipDate.Text = dtNow.ToString("yyyy/MM/dd");
                            EquipTime.Text = dtNow.ToString("HH:mm:ss");
                        }));
                        Thread.Sleep(1000);
                    }
                });
                tSecond.Start();

                #region 工单排程 绑定数据

                //订阅刷新工单排程
                B_MainForm.RefreshWorkOrder += () =>
                {
                    // The RefreshWorkOrder event calls the refresh with no argument. objs stays
                    // null, so this path reloads the schedule but never triggers a batch update.
                    WorkOrderSechdule_Refresh();
                };
                //Window加载更新初始排程
                Task t = new Task(() =>
                {
                    // The first schedule load runs on a task so the database query does not hold
                    // up the window. WorkOrderSechdule_Refresh sends its own control updates
                    // through GWoSchedule.Dispatcher, so calling it from this thread is supported.
                    // With the connection down, this dialog and the one in BindBucketsInfo can
                    // both appear.
                    if (Mtd.DatabaseConnectionOK == false)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                    }
                    else
                        WorkOrderSechdule_Refresh();
                });
                t.Start();
                #endregion

                //绑定缓存桶信息
                BindBucketsInfo();
                //如果为扫码称呢，则执行扫码相关程序
                if (ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    //设置ucBarcode
                    bs = new ucBarcodeScan();
                    // After the scanner reports material fed into the tanks, the stock quantities
                    // and low-level colors are read again.
                    bs.AfterFeedinTanks += delegate ()
                    {
                        GetBucketQty();
                    };
                    // The scanner control is added to the visual tree but collapsed, so it takes
                    // no layout space while still living in the window.
                    PLCStateGrid.Children.Add(bs);
                    bs.Visibility = Visibility.Collapsed;

                    //标记上料中
                    for (int i = 0; i < Buckets1.Children.Count; i++)
                    {
                        ((ucBucket2)Buckets1.Children[i]).ShowBucketLock = true;
                    }
                    // In barcode mode the lock indicator is switched on for every bucket in both
                    // strips. Without barcode mode, ShowBucketLock is never set here.
                    for (int i = 0; i < Buckets2.Children.Count; i++)
                    {
                        ((ucBucket2)Buckets2.Children[i]).ShowBucketLock = true;
                    }

                }
                //机台类建立配置
                if (Mtd.OnLineManualScaleType <= 1)
                {
                    // A scale type of 1 or less selects the plain MicroScale, and 2 or more
                    // selects MicroScaleHMI. The global IsHMIScale flag is set to match, so other
                    // code can tell which kind of scale is running.
                    SysteSetting.IsHMIScale = false;
                    ms = new MicroScale();
                }
                else
                {
                    SysteSetting.IsHMIScale = true;
                    ms = new MicroScaleHMI();
                }
                // The margin is the only layout value set on the controller here. The controller
                // is not added to any panel in this method.
                ms.Margin = new Thickness(10);

                // A manual refresh from the scale controller re-reads bucket stock through
                // ms_manualRefresh, which logs instead of showing errors.
                ms.manualRefresh += ms_manualRefresh;
                // QueueChange is static, so this subscription is made on the class rather than on
                // the instance ms.
                MicroScale.QueueChange += MicroScale_QueueChange;

                // The run button and the function buttons bind to the controller's live state.
                // These lines must follow the creation of ms, or the DataContext would be null.
                btnRun.DataContext = ms.MachineRealTime;
                FunBtn.DataContext = ms.MachineRealTime;

                //订阅批次完成事件
                if (Mtd.MESExist)
                {
                    // BatchComplete is a static event. Each completed batch creates a new
                    // Forms.Class1 and passes it the order number and batch number.
                    MicroScale.BatchComplete += delegate (string WorkOrderNo, int Batch)
                    {
                        new Forms.Class1().MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };

                    // When a MES is present, the schedule is also reloaded every 15 seconds on top
                    // of the event-driven refreshes.
                    Task tMES = new Task(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(15000);
                            // The periodic MES reload calls the refresh without an argument, so
                            // like the event-driven path it never updates batches.
                            WorkOrderSechdule_Refresh();
                        }
                    });
                    tMES.Start();
                }

                // This first stock read runs on its own worker, separate from the BindBucketsInfo
                // worker started above. The two can finish in either order, and each sends its
                // control updates to the UI thread.
                GetBucketQty();

                try
                {
                    if (Mtd.UseModbusInterface)
                    {
                        // The method group converts to the event's delegate, so the event's single
                        // argument becomes objs. A Modbus call that passes true can therefore
                        // trigger the batch update for the current order.
                        ModbusServer.CustomFunCodeRefreshWOEvent += WorkOrderSechdule_Refresh;
                    }
                }
                catch (Exception ex)
                {
                    // A failed Modbus subscription only shows its message here. Execution then
                    // continues to SendMQTT instead of jumping to the outer catch.
                    MessageBox.Show(ex.Message);
                }

                // MQTT starts last, so it only runs if every step above succeeded.
                SendMQTT();
            }
            catch (Exception ex)
            {
                // Any earlier failure in the load sequence ends up here. The window stays open
                // with whatever controls and subscriptions were set up before the failure.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
            }

        }
        #region 热添加桶信息
        /// <summary>
        /// Double-clicking a bucket opens parameter editing for the work order currently on that
        /// bucket. If the bucket has no work order, nothing opens.
        /// </summary>
        private void ub_BucketDoubleClick(int BucketNo)
        {
            try
            {
                //取得当前工单信息
                string Wo = RealTimeValue.GetWorkOrderNo(BucketNo);
                // A blank, whitespace or null order number means the bucket has no active work
                // order. The double-click is then ignored with no message.
                if (string.IsNullOrWhiteSpace(Wo) == true)
                {
                    return;
                }

                // Wo and BucketNo are captured by the FinishUpdate handler below. The edit is
                // later checked against the same bucket's order again on the worker thread.
                frm_ModifyParameter frm = new frm_ModifyParameter(Wo, BucketNo);
                frm.FinishUpdate += ((object obj) =>
                {
                    // The stored parameters are updated on the UI thread first. Pushing them to
                    // the scale happens afterwards on the worker, and only under the checks below.
                    RealTimeValue.UpdateWorkOrderParameter(Wo);

                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += ((object send, DoWorkEventArgs args) =>
                        {
                            try
                            {

                                // The work order is read again on the worker thread. The new
                                // parameters go to the scale only if that bucket still runs the
                                // order that was edited. Otherwise the change is only logged.
                                string newWo = RealTimeValue.GetWorkOrderNo(BucketNo);

                                if (Wo == newWo)
                                {

                                    RealTimeValue.IsUpdateScaleFormula(newWo, BucketNo);

                                    // This checks whether any queued schedule, not just this
                                    // order, is flagged for update after IsUpdateScaleFormula.
                                    if ((from w in MicroScale.qScaleSchedulingModels where w.isUpdate == true select w).Count() > 0)
                                    {
                                        ArrayList al = new ArrayList();
                                        al.Add(string.Format("工单号-{0}，桶号-{1}，参数更新判断true，准备更新参数", Wo, BucketNo));
                                        Log.GetIns().WriteReadmeLog(al, Log.LogType.公告栏提示);



                                        // obj must be a FormulaEntryParamModel raised by
                                        // frm_ModifyParameter. Any other type throws here and is
                                        // reported by the catch below.
                                        FormulaEntryParamModel m = (FormulaEntryParamModel)obj;

                                        // A new model is built so the values sent to the scale are
                                        // derived values. The edited model m keeps the raw offsets
                                        // the operator entered. Only ChannelNo and MaterialWeight
                                        // are copied unchanged.
                                        FormulaEntryParamModel fepm = new FormulaEntryParamModel();
                                        fepm.ChannelNo = m.ChannelNo;

                                        fepm.MaterialWeight = m.MaterialWeight;

                                        // The speed, inching and drop values are sent as switch
                                        // points measured down from the target weight, clamped at
                                        // zero. Example: a weight of 100 with Speed2 20 gives 80,
                                        // while Speed2 150 gives 0.
                                        fepm.Speed2 = (m.MaterialWeight - m.Speed2) > decimal.Zero ? m.MaterialWeight - m.Speed2 : decimal.Zero;
                                        fepm.Speed3 = (m.MaterialWeight - m.Speed3) > decimal.Zero ? m.MaterialWeight - m.Speed3 : decimal.Zero;
                                        fepm.Inching = (m.MaterialWeight - m.Inching) > decimal.Zero ? m.MaterialWeight - m.Inching : decimal.Zero;
                                        fepm.DropDiff = (m.MaterialWeight - m.DropDiff) > decimal.Zero ? m.MaterialWeight - m.DropDiff : decimal.Zero;
                                        // Tolerance becomes an upper limit above the target. For
                                        // example, a weight of 100 with a tolerance of 2 sends
                                        // 102.
                                        fepm.Tolerance = m.MaterialWeight + m.Tolerance;

                                        al = new ArrayList();
                                        al.Add(string.Format("设定值-{0}，二段速-{1}，三段速-{2}，寸动-{3}，落差-{4}，超差-{5}", fepm.MaterialWeight, fepm.Speed2, fepm.Speed3, fepm.Inching, fepm.DropDiff, fepm.Tolerance));
                                        Log.GetIns().WriteReadmeLog(al, Log.LogType.公告栏提示);

                                        // newWo equals Wo in this branch, so the scale receives
                                        // the formula for the same order that was edited.
                                        ms.UpdateScaleFormula(newWo, fepm);
                                    }
                                    else
                                    {
                                        ArrayList al = new ArrayList();
                                        al.Add(string.Format("工单号-{0}，桶号-{1}，参数更新判断false", Wo, BucketNo));
                                        Log.GetIns().WriteReadmeLog(al, Log.LogType.公告栏提示);
                                    }

                                }
                                else
                                {

                                    ArrayList al = new ArrayList();
                                    al.Add(string.Format("桶号-{0}，原工单号-{1}，当前工单号-{2}，工单号不一致", BucketNo, Wo, newWo));
                                    Log.GetIns().WriteReadmeLog(al, Log.LogType.公告栏提示);

                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                            }
                        });

                        // The worker disposes itself when it completes. The using block may
                        // dispose it earlier, while the work is still running.
                        bw.RunWorkerCompleted += ((object send, RunWorkerCompletedEventArgs args) => { bw.Dispose(); });

                        bw.RunWorkerAsync();
                    }
                });

                frm.ShowDialog();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
            }
        }

        #endregion

        /// <summary>
        /// Errors raised while starting the stock worker are logged here. Errors inside the worker
        /// are caught and logged by GetBucketQty itself, so a manual refresh never shows a message
        /// box.
        /// </summary>
        private void ms_manualRefresh(object obj)
        {
            try
            {
                GetBucketQty();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
            }
        }

        /// <summary>
        /// This is raised from MicroScale, possibly off the UI thread, so every control update goes
        /// through a Dispatcher.
        /// </summary>
        private void MicroScale_QueueChange()
        {
            // Invoke is synchronous, so the queue strip is fully updated before the error boxes
            // are handled, and both happen before the stock and work order refreshes at the end.
            QueueGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    for (int i = 0; i < QueueGrid.Children.Count; i++)
                    {
                        // Queue column i shows the i-th schedule counted from the end of the
                        // queue. Columns beyond the queue length are cleared.
                        int ii = MicroScale.qScaleSchedulingModels.Count - 1 - i;
                        if (ii < 0)
                        {
                            var uEmpty = (ucWorkingOrder)QueueGrid.Children[i];
                            uEmpty.R0Text = string.Empty;
                            uEmpty.R1Text = string.Empty;
                            uEmpty.R2Text = string.Empty;
                            uEmpty.R3Text = string.Empty;
                            uEmpty.bindData();
                            continue;
                        }
                        var ud = (ucWorkingOrder)QueueGrid.Children[i];
                        // Example: with 3 schedules in the queue and 6 columns, column 0 shows
                        // index 2, column 1 shows index 1 and column 2 shows index 0. Columns 3 to
                        // 5 are cleared above.
                        ud.R0Text = MicroScale.qScaleSchedulingModels.ElementAt(ii).WorkOrderNo;
                        ud.R1Text = MicroScale.qScaleSchedulingModels.ElementAt(ii).CurrentBatch.ToString();

                        if (MicroScale.qScaleSchedulingModels.ElementAt(ii).listAlarmInformationModels != null)
                        {
                            // Alarm types 2 and 3 turn the batch number red. Any other type, or no
                            // alarm list, uses the normal color.
                            if ((from at in MicroScale.qScaleSchedulingModels.ElementAt(ii).listAlarmInformationModels where at.AlarmType == 2 || at.AlarmType == 3 select at).Count() > 0)
                            {
                                ud.R1Foreground = Colors.Red;
                            }
                            else
                            {
                                ud.R1Foreground = Color.FromRgb(18, 250, 177);
                            }
                        }
                        else
                        {
                            ud.R1Foreground = Color.FromRgb(18, 250, 177);
                        }
                        if (MicroScale.qScaleSchedulingModels.ElementAt(ii).isWeighing)
                        {
                            // Column i sums the formula channels whose sort number is at most
                            // 2i+2. Column 0 covers channels 1 and 2, and column 1 covers channels
                            // 1 through 4. Set values are scaled by 1000 before summing.
                            ud.R2Text = (from cs in MicroScale.qScaleSchedulingModels.ElementAt(ii).listFormulaModels
                                         where cs.ChannelNo_Sort <= 2 * i + 2
                                         select (double.Parse((cs.SetValue * 1000).ToString()))).Sum().ToString();
                            // Unlike the set total, the weighed total sums WeighingValue without
                            // scaling, over the same channels with ChannelNo_Sort at most 2i+2. A
                            // null formula list gives "0".
                            ud.R3Text = (MicroScale.qScaleSchedulingModels.ElementAt(ii).listFormulaModels == null) ?
                                "0" : (from cs in MicroScale.qScaleSchedulingModels.ElementAt(ii).listFormulaModels
                                       where cs.ChannelNo_Sort <= 2 * i + 2
                                       select cs.WeighingValue).Sum().ToString();
                        }
                        else
                        {
                            ud.R2Text = "0";
                            ud.R3Text = "0";
                        }
                        ud.bindData();
                    }
                }
                catch (Exception ex)
                {
                    Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                }
            }));

            ErrorBarcodeGrid.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Only the first three weighing errors are shown, one per ucErrorBarcode.
                    // Boxes with no matching error are blanked.
                    for (int i = 0; i < ErrorBarcodeGrid.Children.Count; i++)
                    {
                        var ue = (ucErrorBarcode)ErrorBarcodeGrid.Children[i];
                        ue.ErrorBarcodeNo = "";
                        ue.ErrorBarcode = "";
                        if (RealTimeValue.listWeighingErrorNotifys.Count > i)
                        {
                            ue.ErrorBarcodeNo = (i + 1).ToString();
                            ue.ErrorBarcode = RealTimeValue.listWeighingErrorNotifys[i].ErrorBarcode;
                        }
                        ue.BindData();
                    }
                }
                catch (Exception ex)
                {
                    Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                }
            }));

            try
            {
                // These run outside the Dispatcher calls on the raising thread. A failure here is
                // only logged.
                GetBucketQty();
                // Each queue change also reloads bucket stock and asks B_MainForm to refresh its
                // work order list. Both run on the thread that raised QueueChange, after the two
                // synchronous Dispatcher updates.
                B_MainForm.RefreshWorkOrderList();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
            }
        }

        /// <summary>
        /// This loads the material for each bucket from the database on a background worker, then
        /// fills the controls on the UI thread. If the connection is down, it shows a dialog
        /// instead.
        /// </summary>
        private void BindBucketsInfo()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate (object send, DoWorkEventArgs args)
            {
                try
                {
                    // With no database connection, no bucket data is loaded and the buckets keep
                    // their previous part numbers and images.
                    if (Mtd.DatabaseConnectionOK == false)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                    }
                    else
                    {
                        B_MainForm bmf = new B_MainForm();
                        // The query runs on the worker thread. One DataView over the whole table
                        // is reused, and its RowFilter is changed for each bucket.
                        DataTable dt = bmf.GetBucketsInfo();
                        DataView dv = new DataView(dt);

                        // The DataView is built on the worker but filtered on the UI thread. It is
                        // only touched inside this invoke once created.
                        GBucketsArea.Dispatcher.Invoke(new Action(() =>
                        {
                            Type bucketsType = RealTimeValue.RealTimeWeighing.GetType();

                            for (int i = 0; i < Buckets1.Children.Count; i++)
                            {
                                var ub = (ucBucket2)Buckets1.Children[i];
                                // The filter compares BucketNo to the bare bucket number, for
                                // example '3'. GetBucketQty filters on the 'NO.03' form.
                                dv.RowFilter = "BucketNo='" + ub.Bucket_No + "'";
                                if (dv.Count > 0)
                                {
                                    // With ShowPartName set, a null PartName shows as empty.
                                    // Otherwise PartNo is shown.
                                    ub.Bucket_PN = Mtd.ShowPartName == true ? ((dv[0]["PartName"] != DBNull.Value) ? dv[0]["PartName"].ToString() : "") : dv[0]["PartNo"].ToString();
                                    // The IOValue column is stored as text on the bucket. Below,
                                    // only the exact text "1" sets the bucket type to true.
                                    ub.Bucket_Img = dv[0]["IOValue"].ToString();
                                    ub.BindData();
                                    // The material and bucket-type values are written to
                                    // RealTimeWeighing by reflection, by property name. A bucket
                                    // number with no matching property is skipped silently.
                                    PropertyInfo Model = bucketsType.GetProperties().Where(w => w.Name == string.Format("MaterialNo_{0}", ub.Bucket_No)).FirstOrDefault();
                                    if (Model != null) Model.SetValue(RealTimeValue.RealTimeWeighing, ub.Bucket_PN);
                                    PropertyInfo Model1 = bucketsType.GetProperties().Where(w => w.Name == string.Format("BucketType_{0}", ub.Bucket_No)).FirstOrDefault();
                                    // An IOValue of "1" marks the bucket type as true. That flag
                                    // is later published over MQTT as BucketType.
                                    if (Model1 != null) Model1.SetValue(RealTimeValue.RealTimeWeighing, ub.Bucket_Img == "1");
                                }
                            }
                            // The bottom strip follows the same rules as the top strip, using the
                            // even bucket numbers.
                            for (int i = 0; i < Buckets2.Children.Count; i++)
                            {
                                var ub = (ucBucket2)Buckets2.Children[i];
                                dv.RowFilter = "BucketNo='" + ub.Bucket_No + "'";
                                if (dv.Count > 0)
                                {
                                    ub.Bucket_PN = Mtd.ShowPartName == true ? ((dv[0]["PartName"] != DBNull.Value) ? dv[0]["PartName"].ToString() : "") : dv[0]["PartNo"].ToString();
                                    ub.Bucket_Img = dv[0]["IOValue"].ToString();
                                    ub.BindData();
                                    PropertyInfo Model = bucketsType.GetProperties().Where(w => w.Name == string.Format("MaterialNo_{0}", ub.Bucket_No)).FirstOrDefault();
                                    if (Model != null) Model.SetValue(RealTimeValue.RealTimeWeighing, ub.Bucket_PN);
                                    PropertyInfo Model1 = bucketsType.GetProperties().Where(w => w.Name == string.Format("BucketType_{0}", ub.Bucket_No)).FirstOrDefault();
                                    if (Model1 != null) Model1.SetValue(RealTimeValue.RealTimeWeighing, ub.Bucket_Img == "1");
                                }
                            }

                        }));
                    }


                }
                catch (Exception ex)
                {
                    // The error is shown and logged under the material-bucket binding log type.
                    // Buckets handled before the failure keep their new values.
                    MessageBox.Show(ex.Message);
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.物料料桶绑定失败);
                }
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// 初始正式工单列表
        /// </summary>
        /// <param name="objs">是否自动更新应用工单</param>
        private void WorkOrderSechdule_Refresh(object objs = null)
        {
            // Callers include the RefreshWorkOrder event, the load task, the MES loop, the Modbus
            // event and the switch and finish buttons. They can run on different threads, but
            // every control change goes through GWoSchedule.Dispatcher.Invoke, so the grid updates
            // one call at a time.
            try
            {
                if (Mtd.DatabaseConnectionOK == false)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                }
                else
                {
                    // The query itself runs on the calling thread. Only the grid update and the
                    // rebuild of WoScheduleList are sent to the UI thread.
                    B_MainForm bmf = new B_MainForm();
                    // This asks for WO_ListCount / 2 - 1 and WO_ListCount, which is (2, 6) with
                    // the default of 6. At most WO_ListCount rows are shown.
                    DataTable dt = bmf.GetWorkOrderList(WO_ListCount / 2 - 1, WO_ListCount);
                    // r caps the number of rows shown. For example, 9 returned rows show 6, and 4
                    // returned rows fill rows 1 to 4 while rows 5 and 6 stay cleared.
                    int r = dt.Rows.Count > WO_ListCount ? WO_ListCount : dt.Rows.Count;
                    GWoSchedule.Dispatcher.Invoke(new Action(() =>
                    {
                        // The list is replaced, not cleared, so a reader holding the old list,
                        // such as SendWoSchedule, still sees a complete snapshot.
                        RealTimeValue.WoScheduleList = new List<WoScheduleNotify>();

                        //清空数据
                        for (int i = 0; i < GWoSchedule.Children.Count; i++)
                        {
                            // Every row is cleared before any is filled. Rows past r stay empty
                            // instead of keeping an order from an earlier refresh.
                            var uc = (ucWoSchedule)GWoSchedule.Children[i];
                            uc.C0Text = string.Empty;
                            uc.C1Text = string.Empty;
                            uc.C2Text = string.Empty;
                            uc.C3Text = string.Empty;
                            uc.BindData();
                        }
                        //添加数据
                        int len = 0;
                        for (int i = 0; i < r; i++)
                        {
                            var uc = (ucWoSchedule)GWoSchedule.Children[i];
                            uc.C0Text = (i + 1).ToString();
                            uc.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                            uc.C2Text = dt.Rows[i]["BatchNum"].ToString();

                            // ShowFormulaName only picks what the grid shows, with a null
                            // FormulaName shown as empty. WoScheduleNotify below always stores
                            // both the code and the name.
                            if (Mtd.ShowFormulaName == true)
                            {
                                uc.C3Text = dt.Rows[i]["FormulaName"] != DBNull.Value ? dt.Rows[i]["FormulaName"].ToString() : string.Empty;
                            }
                            else
                            {
                                uc.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                            }

                            // The order number and the formula text are padded to the same length
                            // so the two cells line up. For example, "WO1" and "F12345" both
                            // become 6 characters.
                            len = uc.C1Text.Length > uc.C3Text.Length ? uc.C1Text.Length : uc.C3Text.Length;
                            uc.C1Text = uc.C1Text.PadRight(len, ' ');
                            uc.C3Text = uc.C3Text.PadRight(len, ' ');

                            // Order states 3, 2 and 1 map to Finished, Running and Waiting. Any
                            // other value keeps the row's previous color.
                            switch (dt.Rows[i]["OrderState"].ToString())
                            {
                                case "3":
                                    uc.TbColor = WoScheduleColor.Finished;
                                    break;
                                case "2":
                                    uc.TbColor = WoScheduleColor.Running;
                                    break;
                                case "1":
                                    uc.TbColor = WoScheduleColor.Waiting;
                                    break;
                            }
                            uc.BindData();

                            var wn = new WoScheduleNotify();
                            wn.SerialNo = (i + 1).ToString();
                            wn.WorkOrderNo = dt.Rows[i]["WorkOrderNo"].ToString();
                            wn.Batch = dt.Rows[i]["BatchNum"].ToString();
                            wn.FormulaNo = dt.Rows[i]["FormulaCode"].ToString();
                            wn.FormulaName = dt.Rows[i]["FormulaName"].ToString();
                            // An OrderState that cannot be converted to a short throws here,
                            // outside the inner try. The outer catch logs it, and later rows stay
                            // cleared.
                            wn.OrderState = Convert.ToInt16(dt.Rows[i]["OrderState"]);
                            RealTimeValue.WoScheduleList.Add(wn);

                            try
                            {
                                // When objs is true, the batch update runs again for the current
                                // order only. Refreshes without an argument never touch batches.
                                if (wn.WorkOrderNo == RealTimeValue.CurrentWorkOrderNo && objs != null)
                                {
                                    if (Convert.ToBoolean(objs))
                                        RealTimeValue.UpdateWorkOrderBatch(wn.WorkOrderNo, Convert.ToInt32(wn.Batch), true);
                                }
                            }
                            catch (Exception ex)
                            {
                                Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                // Failures of the query or of the invoked grid update are only logged. The grid
                // keeps whatever state it reached.
                Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.物料料桶绑定失败);
            }
        }
        /// <summary>
        /// Menu codes that are not listed are ignored.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            // This is reached through OnMenuAfterMenuClick after a menu form finishes, so screens
            // that change buckets or stock can refresh the bucket strips.
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    {
                        // BindBucketsInfo and GetBucketQty each start their own background worker.
                        // The invoke only makes sure they are started from the UI thread, and the
                        // data is loaded later.
                        GBucketsArea.Dispatcher.Invoke(new Action(() =>
                        {
                            BindBucketsInfo();
                            GetBucketQty();
                        }));
                        break;
                    }
                case "FactoryParaConf":
                    {
                        GBucketsArea.Dispatcher.Invoke(new Action(() =>
                        {
                            BindBucketsInfo();
                        }));
                        break;
                    }
                case "BucketStock":
                    {
                        // A stock change only needs quantities and low-level colors, not the part
                        // numbers and images.
                        GetBucketQty();
                        break;
                    }
                case "UserLogin":
                    {
                        // After a login the function buttons recompute their enabled state for the
                        // new user.
                        FunBtn.SetButtonStatus();
                        break;
                    }

            }
        }

        private void Menu1_ChangeLang(string MenuCode)
        {
            // A language change rebinds the text resources of the four header controls. The bucket
            // and scale controls created in Window_Loaded are not called here.
            BucketHead1.BindResource();
            BucketHead2.BindResource();
            RealTimeWeighingHead.BindResource();
            WorkingOrderHead.BindResource();
        }
        /// <summary>
        /// This reads bucket stock on a background worker. It updates the low-level colors and the
        /// PC alarm, and publishes quantities to RealTimeWeighing and, if enabled, Modbus.
        /// </summary>
        private void GetBucketQty()
        {
            // Each call starts a new worker, so several stock reads can run at once when refreshes
            // come quickly. The worker disposes itself on completion.
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (delegate (object send, DoWorkEventArgs args)
            {
                try
                {
                    // Only the first table of the returned data set is read. Its rows are matched
                    // by BucketNo in the padded form, for example "NO.07", with Qty as the stock.
                    DataSet ds = bmb.GetBucketsQty();
                    // The dictionary maps bucket number to whole-unit stock and is filled only by
                    // the switch below. Buckets whose key is not listed there never appear in it.
                    Dictionary<int, int> datadic = new Dictionary<int, int>();
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            // The low-stock check runs only when a positive gauge value is
                            // configured. A zero disables coloring and alarming but still updates
                            // the quantities.
                            if (Mtd.BucketLowGaugeValue > decimal.Zero)
                            {
                                // The view is built here but filtered only inside the invoke below
                                // on the UI thread, one bucket at a time.
                                DataView dv = new DataView(ds.Tables[0]);
                                GBucketsArea.Dispatcher.Invoke(new Action(() =>
                                {
                                    //设置桶是否超限会更新到y料桶警示
                                    bool isLowLevel = false;
                                    // buckets is MachineType / 2 when FunctionType is 0 and
                                    // MachineType otherwise. cbk is the last column index that is
                                    // checked, one lower again when LastScaleNoCheck is set.
                                    // Example: MachineType 12 with FunctionType 0 gives 6 and cbk
                                    // 5, or 4 with LastScaleNoCheck. Columns past cbk are always
                                    // drawn in the default color.
                                    int buckets = (Mtd.MachineType / (Mtd.FunctionType == 0 ? 2 : 1));
                                    int cbk = Mtd.LastScaleNoCheck == true ? buckets - 2 : buckets - 1;
                                    Type bucketsType = RealTimeValue.RealTimeWeighing.GetType();

                                    for (int i = 0; i < Buckets1.Children.Count; i++)
                                    {
                                        var ub = (ucBucket2)Buckets1.Children[i];
                                        // Stock rows use the padded key, for example bucket 3 is
                                        // "NO.03". A bucket with no row counts as low stock.
                                        dv.RowFilter = "BucketNo='NO." + ub.Bucket_No.PadLeft(2, '0') + "'";
                                        if (i > cbk)
                                        {
                                            ub.BucketStatusColor = BucketsColor.Default;
                                        }
                                        else
                                        {
                                            if (dv.Count > 0)
                                            {
                                                // A quantity equal to the gauge value already counts
                                                // as low.
                                                if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                                {
                                                    ub.BucketStatusColor = BucketsColor.Red;
                                                    isLowLevel = true;
                                                }
                                                else
                                                    ub.BucketStatusColor = BucketsColor.Default;
                                            }
                                            else
                                            {
                                                ub.BucketStatusColor = BucketsColor.Red;
                                                isLowLevel = true;
                                            }
                                        }

                                        // isLowLevel is shared by both loops and is never reset
                                        // inside them. Each LowLevel_ property follows the color
                                        // of its own bucket.
                                        PropertyInfo Model = bucketsType.GetProperties().Where(w => w.Name == string.Format("LowLevel_{0}", ub.Bucket_No)).FirstOrDefault();
                                        if (Model != null) Model.SetValue(RealTimeValue.RealTimeWeighing, ub.BucketStatusColor == BucketsColor.Red);


                                    }

                                    for (int i = 0; i < Buckets2.Children.Count; i++)
                                    {
                                        var ub = (ucBucket2)Buckets2.Children[i];
                                        dv.RowFilter = "BucketNo='NO." + ub.Bucket_No.PadLeft(2, '0') + "'";
                                        if (i > cbk)
                                        {
                                            ub.BucketStatusColor = BucketsColor.Default;
                                        }
                                        else
                                        {
                                            if (dv.Count > 0)
                                            {
                                                if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                                {
                                                    ub.BucketStatusColor = BucketsColor.Red;
                                                    isLowLevel = true;
                                                }
                                                else
                                                    ub.BucketStatusColor = BucketsColor.Default;
                                            }
                                            else
                                            {
                                                ub.BucketStatusColor = BucketsColor.Red;
                                                isLowLevel = true;
                                            }
                                        }

                                        PropertyInfo Model = bucketsType.GetProperties().Where(w => w.Name == string.Format("LowLevel_{0}", ub.Bucket_No)).FirstOrDefault();
                                        if (Model != null) Model.SetValue(RealTimeValue.RealTimeWeighing, ub.BucketStatusColor == BucketsColor.Red);
                                    }

                                    // The PLC alarm is switched only on a change of state, on and
                                    // off, and on its own worker so the UI thread is not blocked.
                                    if (isLowLevel)
                                    {
                                        // The alarm is switched on only if it is not already on,
                                        // so repeated low readings do not repeat the command.
                                        if (RealTimeValue.MachineAlarm.PCAlarm == false)
                                        {
                                            if (ms != null)
                                            {
                                                BackgroundWorker bw1 = new BackgroundWorker();
                                                // The controller call runs on a new worker, so the
                                                // UI thread is not held while the PLC is contacted.
                                                bw1.DoWork += (send1, args1) => { ms.PCAlarmON(); };
                                                bw1.RunWorkerAsync();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When no checked bucket is low and the alarm is on, it is
                                        // switched off the same way on a separate worker.
                                        if (RealTimeValue.MachineAlarm.PCAlarm == true)
                                        {
                                            if (ms != null)
                                            {
                                                BackgroundWorker bw1 = new BackgroundWorker();
                                                bw1.DoWork += (send1, args1) => { ms.PCAlarmOFF(); };
                                                bw1.RunWorkerAsync();
                                            }
                                        }
                                    }

                                }));
                            }
                            // Each known bucket key from NO.01 to NO.20 sets its display text,
                            // rounded with no decimals, and its dictionary entry truncated to an
                            // int. A duplicate key makes Add throw, which skips the Modbus update
                            // through the catch.
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                switch (dr["BucketNo"].ToString())
                                {
                                    case "NO.01":
                                        {
                                            // Example: a Qty of 1234.6 is shown as "1,235" in an
                                            // en-US culture, because N0 rounds and groups digits,
                                            // while the dictionary receives 1234 from the int
                                            // cast. A Qty that does not parse throws and ends the
                                            // loop through the catch.
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_1 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(1, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.02":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_2 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(2, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.03":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_3 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(3, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.04":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_4 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(4, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.05":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_5 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(5, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.06":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_6 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(6, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.07":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_7 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(7, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.08":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_8 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(8, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.09":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_9 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(9, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.10":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_10 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(10, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.11":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_11 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(11, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.12":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_12 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(12, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.13":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_13 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(13, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.14":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_14 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(14, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.15":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_15 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(15, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.16":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_16 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(16, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.17":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_17 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(17, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.18":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_18 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(18, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.19":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_19 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(19, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                    case "NO.20":
                                        {
                                            RealTimeValue.RealTimeWeighing.NO_BucketQty_20 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                            datadic.Add(20, (int)double.Parse(dr["Qty"].ToString()));
                                            break;
                                        }
                                }
                            }
                        }
                    }
                    // Modbus receives whatever was collected. With no data set, this is an empty
                    // dictionary.
                    if (Mtd.UseModbusInterface)
                        ModbusServer.SetBucketQty(datadic);
                }
                catch (Exception ex)
                {
                    // Any failure in reading, coloring or switching quantities is only logged.
                    // Controls and properties already changed keep their new values.
                    Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                }
            }
            );
            // Disposing in RunWorkerCompleted releases the worker only after its work has
            // finished.
            bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
            {
                bw.Dispose();
            };
            bw.RunWorkerAsync();
        }

        private void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {

                // obj must be a ucFuncButton2.FunctionType. Another type throws here and is
                // reported by the catch at the end.
                switch ((ucFuncButton2.FunctionType)obj)
                {
                    case ucFuncButton2.FunctionType.AM:
                        if (ms != null && btnRun != null)
                        {
                            // The auto/manual switch acts only in the start and reset run states.
                            // All other states ignore it.
                            switch (btnRun.RunState)
                            {
                                case SRunEnum.启动:
                                    ms.AMChange(true);
                                    break;
                                case SRunEnum.重置:
                                    ms.AMChange(false);
                                    break;
                                case SRunEnum.重启:
                                    break;
                                case SRunEnum.下料:
                                    break;
                                case SRunEnum.待机:
                                    break;
                                case SRunEnum.暂停:
                                    break;
                            }
                        }
                        break;
                    case ucFuncButton2.FunctionType.RESET:
                        // Choosing No returns at once without a reset. Yes asks the controller to
                        // reset only if it exists.
                        if (MessageBox.Show(Application.Current.FindResource("A0048") + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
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
                        break;
                    case ucFuncButton2.FunctionType.SWITCH:
                        // Order skipping has to be allowed by B_MainForm and needs a current work
                        // order. The operator must also confirm.
                        B_MainForm bm = new B_MainForm();
                        // When skipping is not allowed, a message is shown and the switch stops
                        // before the current order is even read.
                        if (bm.CanJumpOrderQueue() == false)
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();
                            break;
                        }
                        // The order and batch are read before the confirmation dialog. The skip
                        // then acts on the values from the moment of the click, even if the
                        // current order changes while the dialog is open.
                        string strCurrentWorkOrder = RealTimeValue.CurrentWorkOrderNo;
                        int strCurrentBatch = RealTimeValue.CurrentBatch;

                        if (string.IsNullOrEmpty(strCurrentWorkOrder))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            break;
                        }
                        if (MessageBox.Show(Application.Current.FindResource("A0046") + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;

                        // Passing false here records the skip, not a finish. The jump state and
                        // the operation log are written only if the batch update succeeds.
                        bool b = RealTimeValue.UpdateWorkOrderBatch(strCurrentWorkOrder, strCurrentBatch, false);
                        if (b)
                        {
                            // The jump state is saved first, then the schedule is reloaded without
                            // an argument, so the grid shows the new state and no batch update is
                            // repeated.
                            bm.UpdateJumpState(strCurrentWorkOrder);

                            WorkOrderSechdule_Refresh();

                            try
                            {
                                // The operation log is one header record plus one record per
                                // field. A failure while writing it is only logged, and the
                                // success message below is still shown.
                                List<OperationLog> oll = new List<OperationLog>();

                                OperationLog ol;

                                OperationLog olm = new OperationLog();
                                olm.Operator = UserAuthority.Common.Mtd.UserNickName;
                                olm.OperatingForm = "W1192";
                                olm.OperatingType = "W1077";
                                olm.OperatingTime = DateTime.Now;

                                ol = new OperationLog();
                                ol.Field = "W0084";
                                ol.NewValue = strCurrentWorkOrder;
                                oll.Add(ol);

                                ol = new OperationLog();
                                ol.Field = "W0101";
                                ol.NewValue = strCurrentBatch.ToString();
                                oll.Add(ol);

                                B_OperationLog bol = new B_OperationLog();
                                bol.AddOperationLogs(oll, olm);
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                            }

                            new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
                        }
                        break;
                    case ucFuncButton2.FunctionType.END:
                        // The finish path uses the same current-order read and confirmation as the
                        // skip path, but it does not check CanJumpOrderQueue.
                        string strCurrentWorkOrder2 = RealTimeValue.CurrentWorkOrderNo;
                        int strCurrentBatch2 = RealTimeValue.CurrentBatch;

                        if (string.IsNullOrEmpty(strCurrentWorkOrder2))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            break;
                        }
                        if (MessageBox.Show(Application.Current.FindResource("A0046") + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;

                        // Finishing sets the order's target batch count to the current batch, so
                        // the order closes at the batch reached so far.
                        bool b1 = RealTimeValue.UpdateWorkOrderBatch(strCurrentWorkOrder2, strCurrentBatch2, true);
                        if (b1)
                        {
                            var t = new WorkOrderModel();
                            t.WorkOrderNo = strCurrentWorkOrder2;
                            t.TargetBatchNum = strCurrentBatch2;
                            // The order record is updated with the new target batch count before
                            // the schedule is reloaded, so the reload already shows the closed
                            // order.
                            B_WorkOrder b_Work = new B_WorkOrder();
                            b_Work.UpdateWorkOrder(t);
                            WorkOrderSechdule_Refresh();

                            try
                            {
                                List<OperationLog> oll = new List<OperationLog>();

                                OperationLog ol;

                                OperationLog olm = new OperationLog();
                                olm = new OperationLog();
                                olm.Operator = UserAuthority.Common.Mtd.UserNickName;
                                olm.OperatingForm = "W1192";
                                olm.OperatingType = "W1078";
                                olm.OperatingTime = DateTime.Now;

                                ol = new OperationLog();
                                ol.Field = "W0084";
                                ol.NewValue = strCurrentWorkOrder2;
                                oll.Add(ol);

                                ol = new OperationLog();
                                ol.Field = "W0101";
                                // The current batch is read again here after the update, so the
                                // old value may already reflect the finish.
                                ol.OldValve = RealTimeValue.CurrentBatch.ToString();
                                ol.NewValue = strCurrentBatch2.ToString();
                                oll.Add(ol);

                                B_OperationLog bol = new B_OperationLog();
                                bol.AddOperationLogs(oll, olm);
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                            }
                            // The confirmation message appears only when the batch update
                            // succeeded. A failed update ends the branch with no message.
                            new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
            }
        }

        /// <summary>
        /// The window can close only while the machine is stopped and the user confirms. Confirming
        /// stops the scale control and exits the process at once. With no scale created, closing is
        /// not intercepted.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ms != null)
            {
                //当机台状态是停止的时候才可以关闭软件
                if (ms.MState == StateMachine.IDLE)
                {
                    // Confirming here ends the process through Environment.Exit, so the endless
                    // clock, MES and MQTT tasks stop with it.
                    MessageBoxResult b = MessageBox.Show(Application.Current.FindResource("A0051") + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (b == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        ms.UserControlUnloaded();
                        Environment.Exit(0);
                    }
                }
                else
                {
                    // In any state other than IDLE the user is told why, and the close is always
                    // cancelled.
                    MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                    e.Cancel = true;
                }
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading the main window shuts down the whole application.
            Application.Current.Shutdown();
        }

        private void SomeCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            // F8 opens manual barcode entry only in barcode mode, where bs exists. The entered
            // code goes to bs.QueryBarcode.
            switch ((e.Command as RoutedUICommand).Text)
            {
                case "F8":

                    if (bs != null)
                    {
                        // The manual entry dialog hands its result to the same QueryBarcode method
                        // the scanner uses, so typed and scanned codes follow one path.
                        var ub = new ManualBarcode();
                        ub.manualBarcodeComplete += bs.QueryBarcode;
                        ub.ShowDialog(); 
                    }
                    break;
            }
        }

        /// <summary>
        /// Permission callbacks are registered before MenuLoad and Login, so they are in place when
        /// login first applies permissions.
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                //初始权限配置
                bu = new B_Api();
                // The same deleg1 handles both the permission check and the initial permission
                // setup, so the function buttons are set the same way in both cases.
                bu.SetFormAuthCheckDelegentEvent(new D_Api.DelegEvent(this.deleg1));
                bu.SetFormAuthInitDelegentEvent(new D_Api.DelegEvent(this.deleg1));

                Menu1.MenuLoad();
                bu.Login();

                // GetMenu returns null for a menu code that is not loaded. Each visibility change
                // is guarded, so a missing menu is skipped.
                var tMenu = bu.GetMenu("M007");
                if (tMenu != null)
                {
                    // M007 and M041 are shown as a mutually exclusive pair depending on barcode
                    // mode.
                    tMenu.Visibility = Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                }
                var tMenu1 = bu.GetMenu("M041");
                if (tMenu1 != null)
                {
                    tMenu1.Visibility = Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                }

                // The M073 menu is shown only when barcode printing is enabled.
                var tMenu2 = bu.GetMenu("M073");
                if (tMenu2 != null)
                {
                    tMenu2.Visibility = Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Setup failures here are shown but not logged. Menus and login steps reached
                // before the failure stay in effect.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Buttons are enabled only for authority codes found under menu M037, matched after
        /// trimming. Reset, Switch and Finish map to the three function buttons, and FMonit toggles
        /// flow display.
        /// </summary>
        private void deleg1(string[] p)
        {
            try
            {
                // The permission list comes from menu M037 through bu, so this callback needs
                // WindowRendered to have set bu first.
                List<AuthModel> listAuth = bu.GetAuthByMenuNo("M037");

                // Each flag starts false, so a user with no matching authority code gets that
                // button disabled.
                bool bReset = false;
                foreach (AuthModel am in listAuth)
                {
                    if (am.AuthNo.Trim() == "Reset")
                    {
                        bReset = true;
                        break;
                    }
                }
                FunBtn.ImgReset.IsEnabled = bReset;


                //跳单
                bool bJumpOrder = false;
                foreach (AuthModel am in listAuth)
                {
                    if (am.AuthNo.Trim() == "Switch")
                    {
                        bJumpOrder = true;
                        break;
                    }
                }
                FunBtn.ImgChaDan.IsEnabled = bJumpOrder;

                //完成
                bool bFinish = false;
                foreach (AuthModel am in listAuth)
                {
                    if (am.AuthNo.Trim() == "Finish")
                    {
                        bFinish = true;
                        break;
                    }
                }
                FunBtn.ImgEnd.IsEnabled = bFinish;

                bool bWMonitor = false;
                foreach (AuthModel am in listAuth)
                {
                    if (am.AuthNo.Trim() == "WMonit")
                    {
                        bWMonitor = true;
                        break;
                    }
                }

                //流量计监控
                bool bFlowMonit = false;
                foreach (AuthModel am in listAuth)
                {
                    if (am.AuthNo.Trim() == "FMonit")
                    {
                        bFlowMonit = true;
                        break;
                    }
                }

                // Flow display follows the FMonit permission. It is written to the shared model,
                // so every scale column bound to FlowShow changes at once.
                RealTimeValue.RealTimeWeighing.FlowShow = bFlowMonit;
            }
            catch
            {
                throw;
            }
        }

        private void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth)
        {
            // Menu clicks are passed straight to the base window's handling with the menu number
            // and its authority list.
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }

        protected override void OnChangeLanguage(string LanguageCode)
        {
            // Language changes are forwarded to the menu control, which applies the new language
            // code.
            Menu1._changeLanguage(LanguageCode);
        }

        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // The base window's after-click hook is routed to Menu1_AfterMenuClick, which
            // refreshes buckets, stock or buttons by menu code.
            Menu1_AfterMenuClick(MenuCode);
        }

        private void Barcode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void apt_SaveQueue(String obj)
        {
            // Before the controller exists, saving the queue does nothing.
            if (ms != null)
            {
                ms.SaveQueue();
            }
        }

        #region 加密相关
        /// <summary>
        /// Any exception from the dongle check counts as an invalid license.
        /// </summary>
        private bool ct_LicenseEvent()
        {
            try
            {
                // A new EncryptDogMtd is made for each check, so every start reads the dongle
                // state afresh.
                EncryptDogMtd edm = new EncryptDogMtd();

                edm.WORunEncryptDogCheck();
                return edm.EncryptDogState;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        private void ccSRun_ccClick(SRunEnum sRun)
        {
            // Before ms exists every run-state command is ignored. The pause case and any unlisted
            // state also do nothing.
            if (ms != null)
            {
                switch (sRun)
                {
                    case SRunEnum.启动:
                        {
                            // The system starts only after a passing dongle check. A failure does
                            // nothing, with no message.
                            if (ct_LicenseEvent())
                            {
                                ms.SystemRun();
                            }
                            break;
                        }
                    case SRunEnum.暂停:
                        break;
                    case SRunEnum.重置:
                        {
                            // The manual mode dialog refreshes bucket stock through
                            // ms_manualRefresh whenever it reports a manual change, and errors are
                            // only logged.
                            ManualMode mm = new ManualMode();
                            mm.manualRefresh += delegate (object obj)
                            {
                                try
                                {
                                    ms_manualRefresh(null);
                                }
                                catch (Exception ex)
                                {
                                    Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                                }
                            };
                            mm.ShowDialog();
                            break;
                        }
                    case SRunEnum.重启:
                        ms.SystemReset();
                        break;
                    case SRunEnum.下料:
                        ms.PauseON();
                        break;
                    case SRunEnum.待机:
                        ms.PauseOFF();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The alarm list window is placed over the scale and queue strips and sized to cover both,
        /// plus 10 pixels.
        /// </summary>
        private void AlarmListBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The flag is set before the refresh task starts, so the loop's first check sees
                // it as true.
                Isopen = true;

                // The position of Grid1 relative to Grid is used directly as the window's Left and
                // Top.
                Point l = Grid1.TranslatePoint(new Point(0, 0), Grid);
                MachineAlarmList mal = new MachineAlarmList();
                mal.Closing += new System.ComponentModel.CancelEventHandler(mal_Closing);
                mal.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                mal.Left = l.X;
                mal.Top = l.Y;
                // Example: ActualHeight values of 300.4 and 200.6 round to 300 and 201, so the
                // height is 511. The width is Grid1's rounded width.
                mal.Height = Convert.ToInt32(Grid1.ActualHeight) + Convert.ToInt32(Grid2.ActualHeight) + 10;
                mal.Width = Convert.ToInt32(Grid1.ActualWidth);
                Task t = new Task(() =>
                {

                    // While the alarm window is open, the important alarms are pushed to it every
                    // 500 ms. Closing it clears Isopen, which ends this loop.
                    while (Isopen)
                    {
                        try
                        {
                            mal.BindAlarmList(RealTimeValue.MachineAlarm.ImportantAlarm);
                            Thread.Sleep(500);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
                        }
                    }
                });
                t.Start();
                // ShowDialog blocks until the alarm window closes. Its Closing event clears
                // Isopen, which ends the refresh task started above.
                mal.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void mal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the flag stops the refresh loop after its current sleep, so at most one
            // more update reaches the closing window.
            Isopen = false;
        }

        #region[发送MQTT]

        private void MQTTLink()
        {
            try
            {
                // With MQTT disabled, icmqttRealTime stays null and SendMQTT returns without
                // starting a loop.
                if (SysteSetting.IsSendMQTT)
                {
                    // A new GUID is used as the client ID each time, so every start connects with
                    // an ID of its own.
                    icmqttRealTime = new ICClient(new ClientOptions()
                    {
                        clientId = Guid.NewGuid().ToString(),
                        IP = MQTTSetting.IP,
                        port = MQTTSetting.port,
                        pwd = MQTTSetting.pwd,
                        uid = MQTTSetting.uid,
                    });
                    // The connection events only write log entries. Nothing here retries or
                    // changes the publishing loop.
                    icmqttRealTime.Disconnected += icmqttSystem_Disconnected;
                    icmqttRealTime.Connected += icmqttSystem_Connected;

                }
            }
            catch (Exception ex)
            {
                // A failure while creating the client is logged, and icmqttRealTime stays null, so
                // SendMQTT returns without publishing.
                Common.Log.GetIns().WriteReadmeLog(new ArrayList() { ("MQTT连接出错:" + ex.Message) }, Log.LogType.未知类型日志);
            }
        }

        private void icmqttSystem_Connected()
        {
            Common.Log.GetIns().WriteReadmeLog(new ArrayList() { ("MQTT连接成功") }, Log.LogType.未知类型日志);
        }

        private void icmqttSystem_Disconnected()
        {
            Common.Log.GetIns().WriteReadmeLog(new ArrayList() { ("MQTT连接失败") }, Log.LogType.未知类型日志);
        }

        private void SendMQTT()
        {
            try
            {
                MQTTLink();

                // No client means MQTT is off or failed to start, and no publishing task is
                // created.
                if (icmqttRealTime == null)
                    return;

                // All five topics are published in turn, in a loop that never ends and has no wait
                // between rounds.
                Task ts = new Task(() =>
                {
                    while (true)
                    {
                        SendAlarm();
                        SendRunButton();
                        SendTanks();
                        SendScale();
                        SendWoSchedule();
                    }
                });
                ts.Start();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.未知类型日志);
            }
        }

        private void SendAlarm()
        {
            try
            {
                if (icmqttRealTime == null)
                    return;

                // Every topic has the form monitor/json/A/{MachineID}/{kind}.
                string topic = string.Format("monitor/json/A/{0}/Alarm", SysteSetting.MachineID);

                // The alarm payload carries only the current error text shown by the machine alarm
                // model.
                MQTTJsonFormat.Alarm alarm = new MQTTJsonFormat.Alarm();
                alarm.ErrorMassage = RealTimeValue.MachineAlarm.ShowErrorMassage;
                string s = JsonConvert.SerializeObject(alarm);
                icmqttRealTime.Publish(topic, s);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteReadmeLog(new ArrayList() { ("机台报警信息发送失败:" + ex.Message) }, Log.LogType.未知类型日志);
            }
        }

        private void SendRunButton()
        {
            try
            {
                if (icmqttRealTime == null)
                    return;

                // Example: with MachineID "5" this topic is "monitor/json/A/5/RunButton".
                string topic = string.Format("monitor/json/A/{0}/RunButton", SysteSetting.MachineID);

                MQTTJsonFormat.RealTimeSystem realTimeSystem = new MQTTJsonFormat.RealTimeSystem();
                // ms is set before SendMQTT runs, and this state is read from a background thread.
                realTimeSystem.Auto = ms.MachineRealTime.Auto;
                realTimeSystem.Manual = ms.MachineRealTime.Manual;
                realTimeSystem.Measurement = ms.MachineRealTime.Measurement;
                realTimeSystem.Pause = ms.MachineRealTime.Pause;
                realTimeSystem.PCError = ms.MachineRealTime.PCError;
                realTimeSystem.PLCError = ms.MachineRealTime.PLCError;
                realTimeSystem.Ready = ms.MachineRealTime.Ready;
                string s = JsonConvert.SerializeObject(realTimeSystem);
                icmqttRealTime.Publish(topic, s);

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteReadmeLog(new ArrayList() { ("启动按钮信息发送失败:" + ex.Message) }, Log.LogType.未知类型日志);
            }
        }

        private void SendTanks()
        {
            try
            {
                if (icmqttRealTime == null)
                    return;

                string topic = string.Format("monitor/json/A/{0}/Tank", SysteSetting.MachineID);

                List<MQTTJsonFormat.AWS.TankRealTime> list = new List<MQTTJsonFormat.AWS.TankRealTime>();

                // The tank count is the full MachineType. For example, MachineType 12 gives 12
                // tanks, while SendScale sends MachineType / 2 scales.
                int count = Mtd.MachineType;

                Type bucketsType = RealTimeValue.RealTimeWeighing.GetType();

                // One tank entry is made per bucket, from 1 to MachineType. Properties that do not
                // exist leave the entry's defaults.
                for (int i = 0; i < count; i++)
                {
                    MQTTJsonFormat.AWS.TankRealTime tankRealTime = new MQTTJsonFormat.AWS.TankRealTime();

                    //料桶类型1 投料桶  2. 落料桶
                    object Value1 = GetPropertyValue(bucketsType, string.Format("BucketType_{0}", (i + 1)));
                    // The value is cast to bool, so the BucketType_ property must be boolean. A
                    // property of another type throws, and this round's whole tank message is
                    // skipped and logged.
                    if (Value1 != null)
                        tankRealTime.BucketType = (bool)Value1;

                    //料桶上料锁
                    object Value2 = GetPropertyValue(bucketsType, string.Format("BucketLocking_NO{0}", (i + 1)));
                    if (Value2 != null)
                        tankRealTime.BucketUnLock = (bool)Value2;

                    //料桶低料位
                    object Value3 = GetPropertyValue(bucketsType, string.Format("LowLevel_{0}", (i + 1)));
                    if (Value3 != null)
                        tankRealTime.LowLevel = (bool)Value3;

                    //料桶物料名称
                    object Value4 = GetPropertyValue(bucketsType, string.Format("MaterialNo_{0}", (i + 1)));
                    if (Value4 != null)
                        tankRealTime.MaterialNo = (string)Value4;

                    //料桶物料库存
                    object Value5 = GetPropertyValue(bucketsType, string.Format("NO_BucketQty_{0}", (i + 1)));
                    if (Value5 != null)
                        tankRealTime.MaterialStock = (string)Value5;

                    //料桶计量
                    object Value6 = GetPropertyValue(bucketsType, string.Format("NO_Metering_{0}", (i + 1)));
                    if (Value6 != null)
                        tankRealTime.Measurement = (bool)Value6;

                    // Tank numbers are 1-based text, matching the bucket numbers on screen.
                    tankRealTime.TankNo = (i + 1).ToString();

                    list.Add(tankRealTime);
                }

                // The full list for all tanks is serialized and published as one JSON array.
                string s = JsonConvert.SerializeObject(list);
                icmqttRealTime.Publish(topic, s);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteReadmeLog(new ArrayList() { ("桶的信息发送失败:" + ex.Message) }, Log.LogType.未知类型日志);
            }
        }

        private void SendScale()
        {
            try
            {
                if (icmqttRealTime == null)
                    return;

                // Scale data goes to the WoBatch topic, one array entry per scale.
                string topic = string.Format("monitor/json/A/{0}/WoBatch", SysteSetting.MachineID);

                List<MQTTJsonFormat.AWS.WoBatchRealTime> list = new List<MQTTJsonFormat.AWS.WoBatchRealTime>();

                // One entry is made per scale, from 1 to MachineType / 2. It uses the same
                // end-of-queue mapping and channel sums as the queue display.
                for (int i = 0; i < Mtd.MachineType/2; i++)
                {
                    MQTTJsonFormat.AWS.WoBatchRealTime woBatcher = new MQTTJsonFormat.AWS.WoBatchRealTime();

                    Type bucketsType = RealTimeValue.RealTimeWeighing.GetType();

                    object Value1 = GetPropertyValue(bucketsType, string.Format("NO_SetWeight_{0}", (i + 1)));
                    if (Value1 != null)
                        woBatcher.SettingValue = Value1.ToString();

                    object Value2 = GetPropertyValue(bucketsType, string.Format("NO_{0}", (i + 1)));
                    if (Value2 != null)
                        woBatcher.ScaleRealValue = Value2.ToString();

                    object Value3 = GetPropertyValue(bucketsType, string.Format("Alarm_NO_{0}", (i + 1)));
                    // The alarm value is converted with Convert.ToBoolean, so any convertible type
                    // is accepted here, unlike the bool casts in SendTanks.
                    if (Value3 != null)
                        woBatcher.BatchAlarm = Convert.ToBoolean(Value3);

                    // Example: with 2 schedules queued, scale 1 reads index 1, scale 2 reads index
                    // 0, and scale 3 onward gets no work order.
                    int ii = MicroScale.qScaleSchedulingModels.Count - 1 - i;
                    if (ii >= 0)
                    {
                        woBatcher.WorkOrderNo = MicroScale.qScaleSchedulingModels.ElementAt(ii).WorkOrderNo;
                        // A current batch of 0 leaves Batch unset.
                        if (MicroScale.qScaleSchedulingModels.ElementAt(ii).CurrentBatch != 0)
                            woBatcher.Batch = MicroScale.qScaleSchedulingModels.ElementAt(ii).CurrentBatch.ToString();

                        // Totals are sent only when the formula list exists and is not empty.
                        // Otherwise both totals stay at their defaults.
                        if (MicroScale.qScaleSchedulingModels.ElementAt(ii).listFormulaModels != null && MicroScale.qScaleSchedulingModels.ElementAt(ii).listFormulaModels.Count > 0)
                        {
                            woBatcher.SetTotalValue = (from cs in MicroScale.qScaleSchedulingModels.ElementAt(ii).listFormulaModels
                                                       where cs.ChannelNo_Sort <= 2 * i + 2
                                                       select (double.Parse((cs.SetValue * 1000).ToString()))).Sum().ToString();
                            woBatcher.ActualTotalValue = (from cs in MicroScale.qScaleSchedulingModels.ElementAt(ii).listFormulaModels
                                                          where cs.ChannelNo_Sort <= 2 * i + 2
                                                          select cs.WeighingValue).Sum().ToString();
                        }
                    }
                    // Scale numbers are 1-based, so entry i carries ScaleNo i + 1.
                    woBatcher.ScaleNo = i + 1;
                    list.Add(woBatcher);
                }

                string s = JsonConvert.SerializeObject(list);
                icmqttRealTime.Publish(topic, s);

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteReadmeLog(new ArrayList() { ("秤的信息发送失败:" + ex.Message) }, Log.LogType.未知类型日志);
            }
        }

        private void SendWoSchedule()
        {
            try
            {
                if (icmqttRealTime == null)
                    return;

                List<MQTTJsonFormat.WoSchedule> list = new List<MQTTJsonFormat.WoSchedule>();

               // The list reference is read once, so a refresh that replaces
               // RealTimeValue.WoScheduleList during this loop does not change the list being
               // read.
               List<WoScheduleNotify> woScheduleNotifies = RealTimeValue.WoScheduleList;

                for (int i = 0; i < woScheduleNotifies.Count(); i++)
                {
                    MQTTJsonFormat.WoSchedule woSchedule = new MQTTJsonFormat.WoSchedule();
                    woSchedule.SerialNo = woScheduleNotifies[i].SerialNo;
                    woSchedule.WorkOrderNo = woScheduleNotifies[i].WorkOrderNo;
                    woSchedule.Batch = woScheduleNotifies[i].Batch;
                    woSchedule.FormulaName = woScheduleNotifies[i].FormulaName;
                    woSchedule.FormulaNo = woScheduleNotifies[i].FormulaNo;
                    woSchedule.OrderState = woScheduleNotifies[i].OrderState;
                    list.Add(woSchedule);
                }

                // The schedule is always padded to 6 rows. Empty rows use OrderState 2.
                for (int i = list.Count(); i < 6; i++)
                {
                    MQTTJsonFormat.WoSchedule woSchedule = new MQTTJsonFormat.WoSchedule();
                    // Example: with 4 real rows, two padding rows with SerialNo "5" and "6" are
                    // added.
                    woSchedule.SerialNo = (i + 1).ToString();
                    woSchedule.WorkOrderNo = string.Empty;
                    woSchedule.Batch =  string.Empty;
                    woSchedule.FormulaName = string.Empty;
                    woSchedule.FormulaNo =   string.Empty;
                    woSchedule.OrderState = 2;
                    list.Add(woSchedule);
                }

                // The schedule array goes to the WoSchedule topic, always with at least six
                // entries.
                string topic = string.Format("monitor/json/A/{0}/WoSchedule", SysteSetting.MachineID);

                string s = JsonConvert.SerializeObject(list);
                icmqttRealTime.Publish(topic, s);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteReadmeLog(new ArrayList() { ("工单排程信息发送失败:" + ex.Message) }, Log.LogType.未知类型日志);
            }
        }

        /// <summary>
        /// This returns null when RealTimeWeighing has no property with that name. Otherwise it
        /// returns the boxed value.
        /// </summary>
        private object GetPropertyValue(Type bucketsType, string pName)
        {
            // Every call lists all public properties again and takes the first exact,
            // case-sensitive name match. A per-tank loop makes several such lookups for each
            // bucket.
            PropertyInfo proValue = bucketsType.GetProperties().Where(w => w.Name == pName).FirstOrDefault();

            if (proValue != null)
                return proValue.GetValue(RealTimeValue.RealTimeWeighing, null);
            else
                return null;
        }
        #endregion
    }
}
