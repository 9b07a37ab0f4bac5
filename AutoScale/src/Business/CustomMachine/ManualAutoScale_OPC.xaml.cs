/*
 * Drives one machine's tile on the manual scale screen. It shows the bucket's stock and lock
 * state, lists up to three scheduled work orders, and lets the operator reset, stop, insert or
 * open manual and tank views. These actions go through the CustomTemplate placed as the first
 * child of PLCStateGrid. The constructor hooks three B_MainForm events and starts a background
 * load of the order list, and the order handlers ignore calls whose machine code differs from this
 * tile's. Order data goes from B_ManualScale into manualAutoScaleAttribute, which is the
 * DataContext of the lock image, stock text and order grid, so the XAML follows its changes.
 * Button handlers change the template's CurrentWorkOrder and write order states through
 * UpdateWorkOrderState, which reloads the list once its background write ends.
 */
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business.CustomModel;
using static AutoScale.UserControls.uc;
using Common;
using MODBUS.MicroScale.Business.Common.SystemManage;
using MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoScale.Business.CustomMachine
{
    /// <summary>
    /// Interaction logic for ManualAutoScale_OPC.xaml
    /// </summary>
    public partial class ManualAutoScale_OPC : UserControl
    {
        #region 字段
        /// <summary>
        /// Backs the BucketNo wrapper below; it has no change callback, so setting it only stores
        /// the value for bindings.
        /// </summary>
        public static readonly DependencyProperty xBucketNo = DependencyProperty.Register("BucketNo", typeof(int), typeof(ManualAutoScale_OPC));
        public static readonly DependencyProperty xMaterialNo = DependencyProperty.Register("MaterialNo", typeof(string), typeof(ManualAutoScale_OPC));
        /// <summary>
        /// Attached property named "Grade1" with default false; it is the storage the
        /// BucketLockStatus wrapper reads and writes, separate from xBucketLockStatus.
        /// </summary>
        public static readonly DependencyProperty gpBucketLockStatus = DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ManualAutoScale_OPC), new UIPropertyMetadata(false));
        /// <summary>
        /// When "BucketLockStatus" is set through the property system (for example by a binding),
        /// the callback passes the new value to the CLR setter. That setter stores it in
        /// gpBucketLockStatus and swaps the lock image.
        /// </summary>
        public static readonly DependencyProperty xBucketLockStatus = DependencyProperty.Register("BucketLockStatus"
            , typeof(bool), typeof(ManualAutoScale_OPC)
            , new PropertyMetadata(
                  //默认值
                  false,
                 //手动写回调函数
                 new PropertyChangedCallback(
            (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ManualAutoScale_OPC dp = (ManualAutoScale_OPC)p;
                dp.BucketLockStatus = (bool)args.NewValue;
            })));//依赖属性的回调函数，当依赖属性改变的时候调用
        public static readonly DependencyProperty xRealTimeValue = DependencyProperty.Register("RealTimeValue", typeof(string), typeof(ManualAutoScale_OPC));
        /// <summary>
        /// Identifies which machine this tile shows; it is compared against the codes carried by
        /// the B_MainForm events and is used in the stock row filter.
        /// </summary>
        private int MachineCode = 0;
        private ArrayList arrLog = new ArrayList();
        public B_WorkOrder b_WorkOrder = new B_WorkOrder();
        private B_ManualScale b_ManualScale = new B_ManualScale();
        private AutoScale.BLL.Forms.B_MaterialAndBucket bmb = new B_MaterialAndBucket();
        /// <summary>
        /// Brushes for order states 1, 2 and any other value, in that order; state 1 uses the same
        /// orange as the default bucket number background.
        /// </summary>
        SolidColorBrush OrderState1 = new SolidColorBrush(Color.FromRgb((byte)230, (byte)146, (byte)4));
        SolidColorBrush OrderState2 = new SolidColorBrush(Color.FromRgb((byte)102, (byte)204, (byte)0));
        SolidColorBrush OrderState3 = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// Shared view model for the three order slots, the stock text and the lock image; the
        /// constructor makes it their DataContext.
        /// </summary>
        public ManualAutoScaleAttribute manualAutoScaleAttribute = new ManualAutoScaleAttribute();
        #endregion
        #region 属性
        public int BucketNo
        {
            get { return (int)GetValue(xBucketNo); }
            set { SetValue(xBucketNo, value); }
        }
        public string MaterialNo
        {
            get { return (string)GetValue(xMaterialNo); }
            set { SetValue(xMaterialNo, value); }
        }
        /// <summary>
        /// Write-only: true shows the lock image, false collapses it so it takes no layout space.
        /// </summary>
        public bool ShowBucketLock
        {
            set
            {
                BucketLock.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Assigning a path also calls bindData so the picture reloads at once.
        /// </summary>
        public string Bucket_Img { set { BucketPic.Img = value; BucketPic.bindData(); } }

        private BucketsColor _bColor = BucketsColor.Default;
        /// <summary>
        /// Setting this repaints the bucket number badge right away, so GetMaterialStock only has
        /// to assign a colour.
        /// </summary>
        public BucketsColor BucketStatusColor
        {
            get
            {
                return _bColor;
            }
            set
            {
                _bColor = value;
                ChangeBucketColor(value);
            }
        }
        /// <summary>
        /// Only Red has its own look; Default and any other value fall to the orange badge, and the
        /// text stays white in both cases.
        /// </summary>
        private void ChangeBucketColor(BucketsColor bc)
        {
            switch (bc)
            {
                case BucketsColor.Red:
                    bdBucketNo.Background = new SolidColorBrush(Color.FromRgb(254, 0, 0));
                    tbBucketNo.Foreground = new SolidColorBrush(Colors.White);
                    break;
                default:
                    bdBucketNo.Background = new SolidColorBrush(Color.FromRgb((byte)230, (byte)146, (byte)4));
                    tbBucketNo.Foreground = new SolidColorBrush(Colors.White);
                    break;
            }
        }

        BitmapImage LockBucketImageSource = new BitmapImage(new Uri(@"/AutoScale;component/Images/Lock2.png", UriKind.Relative));
        BitmapImage UnLockBucketImageSource = new BitmapImage(new Uri(@"/AutoScale;component/Images/UnLock2.png", UriKind.Relative));

        /// <summary>
        /// Setting true shows the UnLock2 image and false shows Lock2; any error raised while
        /// assigning the image is swallowed so the stored value still stands.
        /// </summary>
        public bool BucketLockStatus
        {
            get
            {
                return (bool)GetValue(gpBucketLockStatus);
            }
            set
            {
                SetValue(gpBucketLockStatus, value);
                try
                {
                    BucketLock.Source = value ? UnLockBucketImageSource : LockBucketImageSource;
                }
                catch (Exception)
                {

                }
            }
        }
        public string RealTimeValue
        {
            set { SetValue(xRealTimeValue, value); }
            get { return (string)GetValue(xRealTimeValue); }
        }
        #endregion

        #region 构造
        /// <summary>
        /// MachineCode is captured by the RefreshWorkOrder lambda, so that event always refreshes
        /// this tile. RefreshSWSWorkOrder and UpdateWorkOrderBatchSWS pass their own codes, which
        /// the handlers filter.
        /// </summary>
        public ManualAutoScale_OPC(int MachineCode)
        {
            InitializeComponent();
            this.MachineCode = MachineCode;
            BucketLock.DataContext = manualAutoScaleAttribute;
            tbMaterialStock.DataContext = manualAutoScaleAttribute;
            workorderGrid.DataContext = manualAutoScaleAttribute;
            B_MainForm.RefreshWorkOrder += new B_MainForm.ParamEventArgs(() => { WorkOrderSechdule_Refresh(MachineCode); });//界面上工单列表的刷新
            B_MainForm.RefreshSWSWorkOrder += new B_MainForm.AddWorkOrderEventArgs(WorkOrderSechdule_Refresh);//界面上工单列表的刷新
            B_MainForm.UpdateWorkOrderBatchSWS += new B_MainForm.UpdateWorkOrderBatchSWSEventArgs(UpdateWorkOrderBatch);
            // The first load runs on a background task, so the constructor returns before the
            // order slots are filled.
            Task t = new Task(() => { WorkOrderSechdule_Refresh(MachineCode); });
            t.Start();
        }

        /// <summary>
        /// 获取物料存量
        /// </summary>
        public void GetMaterialStock()
        {
            BackgroundWorker work = new BackgroundWorker(); //创建work
            work.DoWork += (send, args) =>
            {
                try
                {
                    DataSet ds = bmb.GetBucketsQty();
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            if (global::Common.Mtd.BucketLowGaugeValue > 0)
                            {
                                DataView dv = new DataView(ds.Tables[0]);
                                // Dispatcher.Invoke blocks the worker until the UI thread has run
                                // this block, because it changes the badge brushes and the bound
                                // stock text.
                                this.Dispatcher.Invoke(() =>
                                {
                                    // The code is zero-padded to two digits, so machine 7 matches
                                    // BucketNo 'SS.07' and machine 12 matches 'SS.12'.
                                    dv.RowFilter = string.Format("BucketNo='SS.{0:00}'", MachineCode);
                                    if (dv.Count > 0)
                                    {
                                        // Example: with a threshold of 5, a Qty of 5 or 3.2 turns
                                        // the badge red and 5.1 keeps the default colour.
                                        if (decimal.Parse(dv[0]["Qty"].ToString()) <= global::Common.Mtd.BucketLowGaugeValue)
                                        {
                                            BucketStatusColor = BucketsColor.Red;
                                        }
                                        else
                                            BucketStatusColor = BucketsColor.Default;
                                        // The round trip through double drops trailing zeros, so
                                        // "12.50" is shown as "12.5".
                                        manualAutoScaleAttribute.MaterialStock = Convert.ToDouble(dv[0]["Qty"].ToString()).ToString();
                                    }
                                    else
                                    {
                                        // A machine with no stock row is shown as low, but the
                                        // stock text keeps its last value.
                                        BucketStatusColor = BucketsColor.Red;
                                    }
                                });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
                }
            };
            work.RunWorkerCompleted += (send, args) =>
            {
                work.Dispose();
            };
            work.RunWorkerAsync();
        }

        /// <summary>
        /// Applies a batch report for this machine's current order: reports older than the batch
        /// already reached are dropped. Otherwise the target batch becomes the reported one and the
        /// list is reloaded.
        /// </summary>
        public void UpdateWorkOrderBatch(string MachineCode, string WorkOrderNo, int Batch, bool isComplete)
        {
            try
            {
                if (MachineCode != this.MachineCode.ToString())
                    return;
                // Throws if PLCStateGrid is empty or its first child is not a CustomTemplate; the
                // catch below logs it.
                CustomTemplate tm = (CustomTemplate)PLCStateGrid.Children[0];
                if (tm.CurrentWorkOrder != null)
                {
                    if (WorkOrderNo == tm.CurrentWorkOrder.WorkOrderNo)
                    {
                        // Example: with CurrentBatch 3, a report for batch 2 is ignored and a
                        // report for batch 3 or higher is applied.
                        if (tm.CurrentWorkOrder.CurrentBatch > Batch)
                        {
                            return;
                        }
                        else
                        {
                            // Example: with Batch 5, a report for 4 keeps the caller's isComplete;
                            // a report for 5 or more forces completion, since the target has been
                            // reached.
                            if (tm.CurrentWorkOrder.Batch > Batch)
                            {
                                tm.CurrentWorkOrder.isComplete = isComplete;
                            }
                            else
                            {
                                tm.CurrentWorkOrder.isComplete = true;
                            }
                            tm.CurrentWorkOrder.Batch = Batch;
                        }
                        // MachineCode here is the string parameter, which the refresh converts
                        // back to a number before comparing.
                        WorkOrderSechdule_Refresh(MachineCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
            }
        }

        /// <summary>
        /// Takes an object so it can serve as the handler for both int and string machine codes.
        /// Convert.ToInt32 turns "7" or 7 into 7, and calls for other machines return at once.
        /// </summary>
        public void WorkOrderSechdule_Refresh(object obj)
        {
            try
            {
                if (Convert.ToInt32(obj) != MachineCode)
                    return;
                //工单列表
                DataSet ds = b_ManualScale.GetWorkOrderSchedule(MachineCode.ToString());
                // Only the number, batch and state of each slot are blanked first, so a schedule
                // with fewer than three rows leaves the unused slots empty.
                manualAutoScaleAttribute.WorkOrderNo_01 = "";
                manualAutoScaleAttribute.WorkBatch_01 = "";
                manualAutoScaleAttribute.WorkOrderState_01 = 0;
                manualAutoScaleAttribute.WorkOrderNo_02 = "";
                manualAutoScaleAttribute.WorkBatch_02 = "";
                manualAutoScaleAttribute.WorkOrderState_02 = 0;
                manualAutoScaleAttribute.WorkOrderNo_03 = "";
                manualAutoScaleAttribute.WorkBatch_03 = "";
                manualAutoScaleAttribute.WorkOrderState_03 = 0;
                if (ds.Tables.Count > 0)
                {
                    // Only the first three rows fill slots; rows beyond the third are read by the
                    // loop but ignored by the default branch.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                manualAutoScaleAttribute.WorkOrderNo_01 = ds.Tables[0].Rows[i]["WorkOrderNo"].ToString();
                                manualAutoScaleAttribute.WorkBatch_01 = ds.Tables[0].Rows[i]["BatchNum"].ToString();
                                // Only "1" and "2" get their own states; any other value,
                                // including empty, maps to state 3 with the black brush.
                                if (ds.Tables[0].Rows[i]["OrderState"].ToString() == "1")
                                {
                                    manualAutoScaleAttribute.WorkOrderState_01 = 1;
                                    manualAutoScaleAttribute.WorkColor_01 = OrderState1;
                                }
                                else if (ds.Tables[0].Rows[i]["OrderState"].ToString() == "2")
                                {
                                    manualAutoScaleAttribute.WorkOrderState_01 = 2;
                                    manualAutoScaleAttribute.WorkColor_01 = OrderState2;
                                }
                                else
                                {
                                    manualAutoScaleAttribute.WorkOrderState_01 = 3;
                                    manualAutoScaleAttribute.WorkColor_01 = OrderState3;
                                }
                                break;
                            case 1:
                                manualAutoScaleAttribute.WorkOrderNo_02 = ds.Tables[0].Rows[i]["WorkOrderNo"].ToString();
                                manualAutoScaleAttribute.WorkBatch_02 = ds.Tables[0].Rows[i]["BatchNum"].ToString();

                                if (ds.Tables[0].Rows[i]["OrderState"].ToString() == "1")
                                {
                                    manualAutoScaleAttribute.WorkOrderState_02 = 1;
                                    manualAutoScaleAttribute.WorkColor_02 = OrderState1;
                                }
                                else if (ds.Tables[0].Rows[i]["OrderState"].ToString() == "2")
                                {
                                    manualAutoScaleAttribute.WorkOrderState_02 = 2;
                                    manualAutoScaleAttribute.WorkColor_02 = OrderState2;
                                }
                                else
                                {
                                    manualAutoScaleAttribute.WorkOrderState_02 = 3;
                                    manualAutoScaleAttribute.WorkColor_02 = OrderState3;
                                }
                                break;
                            case 2:
                                manualAutoScaleAttribute.WorkOrderNo_03 = ds.Tables[0].Rows[i]["WorkOrderNo"].ToString();
                                manualAutoScaleAttribute.WorkBatch_03 = ds.Tables[0].Rows[i]["BatchNum"].ToString();

                                if (ds.Tables[0].Rows[i]["OrderState"].ToString() == "1")
                                {
                                    manualAutoScaleAttribute.WorkOrderState_03 = 1;
                                    manualAutoScaleAttribute.WorkColor_03 = OrderState1;
                                }
                                else if (ds.Tables[0].Rows[i]["OrderState"].ToString() == "2")
                                {
                                    manualAutoScaleAttribute.WorkOrderState_03 = 2;
                                    manualAutoScaleAttribute.WorkColor_03 = OrderState2;
                                }
                                else
                                {
                                    manualAutoScaleAttribute.WorkOrderState_03 = 3;
                                    manualAutoScaleAttribute.WorkColor_03 = OrderState3;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // An idle position takes the first queued order (the template, a UI element, is added after the tile is built)
                    if (ds.Tables[0].Rows.Count > 0)
                        Dispatcher.BeginInvoke(new Action(() => (PLCStateGrid.Children.Count > 0 ? PLCStateGrid.Children[0] as CustomTemplate : null)?.NextMeteringJudge()));
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.诊断日志);
            }
        }
        #endregion

        #region 控件事件
        /// <summary>
        /// Asks for confirmation, then works on the template's current order directly.
        /// </summary>
        private void Reset_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Once confirmed, the template is paused, metering is stopped, the current order
                // is written back with state 1 and then disposed, and the list is refreshed. With
                // no current order nothing is written: an empty number stands for every producing
                // order.
                if (MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Indexing throws when the grid has no children, and the cast throws for a
                    // non-template child; the null check only covers a null first child. Both
                    // errors are logged below.
                    CustomTemplate tm = (CustomTemplate)PLCStateGrid.Children[0];
                    if (tm != null)
                    {
                        tm.MState = SystemEnum.RunningState.暂停;
                        tm.CurrentWorkOrder.Metering = false;
                        if (tm.CurrentWorkOrder.WorkOrderNo != null) UpdateWorkOrderState(tm.CurrentWorkOrder.WorkOrderNo, 1);
                        // The order number was already passed by value to UpdateWorkOrderState, so
                        // disposing here does not change what the background write sends.
                        tm.CurrentWorkOrder.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
            }
        }
        /// <summary>
        /// Ends the current order. If a batch is metering, the order is flagged to stop at the
        /// current batch and its slot's batch text is changed; otherwise it is written with state 3
        /// and the next order is started.
        /// </summary>
        private void Stop_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                CustomTemplate tm = (CustomTemplate)PLCStateGrid.Children[0];
                if (tm != null)
                {
                    // Without a current order number an alarm is shown and nothing is asked or
                    // changed.
                    if (string.IsNullOrEmpty(tm.CurrentWorkOrder.WorkOrderNo))
                    {
                        new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                        return;
                    }
                    if (MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        if (!string.IsNullOrWhiteSpace(tm.CurrentWorkOrder.WorkOrderNo))
                        {
                            if (tm.CurrentWorkOrder.Metering)
                            {
                                tm.CurrentWorkOrder.workOrderEnd = true;
                                tm.CurrentWorkOrder.isComplete = true;
                                // Lowering the target to the batch in progress makes the run end
                                // after it, and the slot text is changed to match below.
                                tm.CurrentWorkOrder.Batch = tm.CurrentWorkOrder.CurrentBatch;
                                //强制完结更新BatchNum
                                var properties = this.manualAutoScaleAttribute.GetType().GetProperties();

                                string tempString = string.Empty;
                                string tempWorkOrderNo = string.Empty;
                                string tempBatch = string.Empty;

                                //获取批次的列值
                                foreach (var item in properties)
                                {
                                    try
                                    {
                                        tempString = item.Name;

                                        if (tempString.Contains("WorkOrderNo_"))
                                        {
                                            tempWorkOrderNo = Convert.ToString(item.GetValue(manualAutoScaleAttribute, null));

                                            if (tempWorkOrderNo == tm.CurrentWorkOrder.WorkOrderNo)
                                            {
                                                tempBatch = "WorkBatch_" + tempString.Substring(12, 2);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Rethrowing sends any reflection error to the outer
                                        // catch, which logs it and abandons the rest of the
                                        // handler.
                                        throw ex;
                                    }
                                }

                                // If no slot held the order, tempBatch stays empty, no property
                                // name equals it, and nothing is written.
                                foreach (var item in properties)
                                {
                                    try
                                    {
                                        tempString = item.Name;

                                        if (tempString.ToString() == tempBatch)
                                        {
                                            if (!item.CanWrite)
                                            {
                                                continue;
                                            }

                                            item.SetValue(manualAutoScaleAttribute, tm.CurrentWorkOrder.CurrentBatch.ToString(), null);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        throw ex;
                                    }
                                }
                            }
                            else
                            {
                                // Not metering: the order is closed with state 3 at once,
                                // released, and NextMeteringJudge moves the machine on to the next
                                // order.
                                UpdateWorkOrderState(tm.CurrentWorkOrder.WorkOrderNo, 3);
                                tm.CurrentWorkOrder.Dispose();
                                tm.NextMeteringJudge();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
            }
        }
        /// <summary>
        /// Moves another order ahead of the current one: B_WorkOrder picks the order to jump in and
        /// SWSJumpWorkOrder reorders the schedule. Then the current order is stopped in the same
        /// way as Stop, except that it is not marked complete.
        /// </summary>
        private void Insert_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                CustomTemplate tm = (CustomTemplate)PLCStateGrid.Children[0];
                if (tm != null)
                {
                    if (string.IsNullOrEmpty(tm.CurrentWorkOrder.WorkOrderNo))
                    {
                        new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                        return;
                    }
                    if (MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        //获取下一个需要插单的工单
                        DataTable dt = b_WorkOrder.GetSWSJumpWorkOrder(MachineCode);
                        int id = 0;
                        int SortID = 0;
                        // Only the first row returned is used; with no candidate an alarm is shown
                        // and the schedule is left unchanged.
                        if (dt.Rows.Count > 0)
                        {
                            id = int.Parse(dt.Rows[0]["id"].ToString());
                            SortID = int.Parse(dt.Rows[0]["SortID"].ToString());
                        }
                        else
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();
                            return;
                        }
                        b_WorkOrder.SWSJumpWorkOrder(tm.CurrentWorkOrder.WorkOrderNo, id, SortID);
                        // While metering, the current order ends after this batch with isComplete
                        // false. When idle, it is written back with state 1, released, and the
                        // next order is started at once.
                        if (tm.CurrentWorkOrder.Metering)
                        {
                            tm.CurrentWorkOrder.workOrderEnd = true;
                            tm.CurrentWorkOrder.isComplete = false;
                        }
                        else
                        {
                            if (tm.CurrentWorkOrder.WorkOrderNo != null) UpdateWorkOrderState(tm.CurrentWorkOrder.WorkOrderNo, 1);
                            tm.CurrentWorkOrder.Dispose();
                            tm.NextMeteringJudge();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
            }
        }
        /// <summary>
        /// Passes the request to the template; the null-conditional call does nothing for a null
        /// first child.
        /// </summary>
        private void Manual_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                CustomTemplate tm = (CustomTemplate)PLCStateGrid.Children[0];
                tm?.ONShowManual();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
            }
        }
        
        /// <summary>
        /// Opens a separate, non-modal TankFlow window on each click, bound to the template's live
        /// tank and machine data for this machine.
        /// </summary>
        private void BucketPic_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                CustomTemplate tm = (CustomTemplate)PLCStateGrid.Children[0];
                if (tm != null)
                {
                    TankFlow tf = new TankFlow();
                    tf.TankRealTime.DataContext = tm.TanksRealTime;
                    tf.TankRealTimeTitle.DataContext = tm.TanksRealTime;
                    tf.MachinePowerGrid.DataContext = tm.MachineRealTime;
                    tf.SetBind(MachineCode);
                    tf.Show();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
            }
        }
        /// <summary>
        /// Writes the order state on a BackgroundWorker so the click handler is not blocked; a
        /// failed write is logged inside DoWork.
        /// </summary>
        private void UpdateWorkOrderState(string WorkOrderNo, int state)
        {
            try
            {
                using (BackgroundWorker work = new BackgroundWorker())
                {
                    work.DoWork += (send, args) =>
                    {
                        try
                        {
                            b_WorkOrder.UpdateWorkOrderState(WorkOrderNo, state);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.诊断日志);
                        }
                    };
                    // This handler runs even when the write failed, because DoWork catches its own
                    // errors, so the order list is reloaded in every case.
                    work.RunWorkerCompleted += (send, args) =>
                    {
                        WorkOrderSechdule_Refresh(MachineCode);
                        work.Dispose();
                    };
                    work.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
            }
        }
        #endregion
    }
}
