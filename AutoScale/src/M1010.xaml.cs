/*
 * Code-behind for the main window of a batching scale that drives between 4 and 12 material
 * buckets. Window_Loaded sizes the bucket, real-time and queue grids to Mtd.MachineType columns
 * and starts a clock task. It starts background loads of the work-order schedule and bucket data,
 * creates the SMicroScale instance ms, and subscribes to its static queue and batch events. Shared
 * static state in SRealTimeValue, SMicroScale.qScaleSchedulingModels and the Mtd flags feeds every
 * display. Worker threads read the database and the machine, then push their UI writes through
 * Dispatcher.Invoke. Menu, permission, run-button and close handlers all forward to ms, which
 * stays null until Window_Loaded creates it.
 */
#region using

using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Business.StationUI;
using AutoScale.Forms;
using AutoScale.Model;
using AutoScale.UserControls;
using static AutoScale.UserControls.uc;
using Common;
using CustomControl;
using EncryptDogCancel;
using Microsoft.Win32;
using ModbusInterface;
using OPC.MicroScale;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TcpTxRx;
using UserAuthority.DAL;

#endregion using

namespace AutoScale
{
    /// <summary>
    /// M1010.xaml 的交互逻辑
    /// </summary>
    public partial class M1010 : BaseWindow
    {
        /// <summary>
        /// Used only by GetBucketQty, whose worker calls GetBucketsQty on it to read the current
        /// stock of every bucket.
        /// </summary>
        private BLL.Forms.B_MaterialAndBucket bmb = new BLL.Forms.B_MaterialAndBucket();
        /// <summary>
        /// Assigned partway through Window_Loaded. If an earlier step there throws, it stays null,
        /// which is why every handler below checks it before use.
        /// </summary>
        private SMicroScale ms;
        /// <summary>
        /// Created only when the FoolProofing app setting is "Y". Otherwise it stays null, and the
        /// F8 command in SomeCommandAction does nothing.
        /// </summary>
        private UserControls.ucSBarcodeScan bs;

        /// <summary>
        /// The field initialiser runs once when the window is constructed and takes the first
        /// device service named "SMicroScale01", or null when no entry has that name.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SMicroScale01").FirstOrDefault();

        /// <summary>
        /// Permission API. WindowRendered registers deleg1 with it and loads menus through it, and
        /// deleg1 reads menu permissions from it.
        /// </summary>
        private UserAuthority.BLL.B_Api bu = new UserAuthority.BLL.B_Api();

        /// <summary>
        /// The constructor only wires bindings and one event. All live data arrives later through
        /// the shared static objects assigned here.
        /// </summary>
        public M1010()
        {
            InitializeComponent();

            // RealTimeGrid, Barcode and GBucketsArea share the same RealTimeWeighing object.
            // GetBucketQty writes the NO_BucketQty_n strings into that object.
            RealTimeGrid.DataContext = SRealTimeValue.RealTimeWeighing;
            ErrorMsg.DataContext = SRealTimeValue.MachineAlarm;
            Pop_Error.DataContext = SRealTimeValue.MachineAlarm.ErrorList;
            Barcode.DataContext = SRealTimeValue.RealTimeWeighing;
            GBucketsArea.DataContext = SRealTimeValue.RealTimeWeighing;
            FunBtn.DataContext = SRealTimeValue.AutoManualNotify;

            // Static event subscription. RefreshError marshals to the UI thread itself, so the
            // event can be raised from any thread.
            SRealTimeValue.MachineAlarm.RefreshError += RefreshError;

            SoftDogState.DataContext = RealTimeSoftDogValue.RealTimeSoftDogNotify;
        }

        /// <summary>
        /// 刷新程序集合中的报警消息
        /// </summary>
        /// <param name="ShowErrorMassage">事件参数</param>
        private void RefreshError(string ShowErrorMassage)
        {
            // The parameter is not read. The whole error list is rebuilt from the two source lists
            // inside one synchronous Invoke on the window's dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Clearing first and then re-adding means a message that has left both source
                // lists also disappears from the popup.
                SRealTimeValue.MachineAlarm.ErrorList.Clear();
                // Important messages are added before ordinary error messages, so they always sit
                // at the top. ToList takes a snapshot, so each source list is enumerated only once
                // per rebuild.
                SRealTimeValue.MachineAlarm.ImportantMassageList.ToList().ForEach(e => SRealTimeValue.MachineAlarm.ErrorList.Add(e));
                SRealTimeValue.MachineAlarm.ErrorMassageList.ToList().ForEach(e => SRealTimeValue.MachineAlarm.ErrorList.Add(e));
            }));
        }
        #region 初始化

        #region 加载

        /// <summary>
        /// All setup runs in one try block. An exception at any step skips every later step,
        /// including creation of ms and the event subscriptions, and is only logged.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any value outside 4..12 falls back to 12. For example, 3 becomes 12, while 8
                // stays 8.
                if (Mtd.MachineType < 4 || Mtd.MachineType > 12)
                {
                    Mtd.MachineType = 12;
                }

                // The corner style of the bucket header depends on whether part names or part
                // numbers are shown.
                if (Mtd.ShowPartName) BucketHead1.TbStyle = UserControlStyles.LeftUpCornerShowPartName; else BucketHead1.TbStyle = UserControlStyles.LeftUpCorner;

                // This pattern is repeated for three grids. Children[i] must be the control of
                // column i, and every grid must have at least MachineType columns and children.
                for (int i = 0; i < Buckets1.ColumnDefinitions.Count; i++)
                {
                    if (i < Mtd.MachineType)
                    {
                        ((ucSBucket)Buckets1.Children[i]).Bucket_No = (i + 1).ToString();
                        ((ucSBucket)Buckets1.Children[i]).TbStyle = UserControlStyles.UpSide;
                        ((ucSBucket)Buckets1.Children[i]).Bucket_Img = "1";
                        ((ucSBucket)Buckets1.Children[i]).BucketDoubleClick += ub_BucketDoubleClick;
                        // Visible columns share the width equally at 1 star. With MachineType 8,
                        // columns 0–7 get 1* and columns 8 and up get 0*, which hides them while
                        // their controls stay in the tree.
                        Buckets1.ColumnDefinitions[i].Width = new GridLength(1, GridUnitType.Star);

                        // The last visible bucket replaces the UpSide style set just above with
                        // the right-corner style, so the border closes on the right.
                        if (i == Mtd.MachineType - 1)
                            ((ucSBucket)Buckets1.Children[i]).TbStyle = UserControlStyles.RightUpCorner;
                    }
                    else
                    {
                        Buckets1.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Star);
                    }
                }

                // Same sizing rule for the real-time weighing columns. The last visible one gets
                // the RightSide style.
                for (int i = 0; i < RealTimeGrid.ColumnDefinitions.Count; i++)
                {
                    if (i < Mtd.MachineType)
                    {
                        ((ucRealTimeWeighing)RealTimeGrid.Children[i]).TbStyle = UserControlStyles.NoCorner;
                        RealTimeGrid.ColumnDefinitions[i].Width = new GridLength(1, GridUnitType.Star);

                        if (i == Mtd.MachineType - 1)
                            ((ucRealTimeWeighing)RealTimeGrid.Children[i]).TbStyle = UserControlStyles.RightSide;
                    }
                    else
                    {
                        RealTimeGrid.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Star);
                    }
                }

                // Same sizing rule for the queue columns that MicroScale_QueueChange fills later.
                for (int i = 0; i < QueueGrid.ColumnDefinitions.Count; i++)
                {
                    if (i < Mtd.MachineType)
                    {
                        ((ucWorkingOrder)QueueGrid.Children[i]).TbStyle = UserControlStyles.NoCorner;
                        QueueGrid.ColumnDefinitions[i].Width = new GridLength(1, GridUnitType.Star);

                        if (i == Mtd.MachineType - 1)
                            ((ucWorkingOrder)QueueGrid.Children[i]).TbStyle = UserControlStyles.RightSide;
                    }
                    else
                    {
                        QueueGrid.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Star);
                    }
                }

                #region 大计量工单排产

                // 设置控件字体颜色
                ErrorMsg.FontColor = UserControls.uc.CellFontColor.Red;

                // 设置控件工单排产状态颜色
                WoSchedule1.TbColor = WoScheduleColor.Finished;
                // These are only starting colours. WorkOrderSechdule_Refresh recolours rows with
                // OrderState 1–3, and rows it clears keep whatever colour they had.
                WoSchedule2.TbColor = WoScheduleColor.Finished;
                WoSchedule3.TbColor = WoScheduleColor.Running;
                WoSchedule4.TbColor = WoScheduleColor.Waiting;
                WoSchedule5.TbColor = WoScheduleColor.Waiting;
                WoSchedule6.TbColor = WoScheduleColor.Waiting;

                // 设置控件边框样式
                WoSchedule6.TbStyle = UserControlStyles.DownSide;

                #endregion 大计量工单排产

                #region 防呆信息

                // 设置控件边框样式
                ErrorBarcode1.TbStyle = UserControlStyles.UpSide;
                // The three error-barcode rows get top, middle and bottom border styles so they
                // read as one block.
                ErrorBarcode2.TbStyle = UserControlStyles.NoCornerCenter;
                ErrorBarcode3.TbStyle = UserControlStyles.DownSide;

                #endregion 防呆信息

                // Sets the function buttons' initial state. The UserLogin menu case calls this
                // again after a login.
                FunBtn.SetButtonStatus();
                // Shows the configured machine ID prefixed with "#".
                LineNo.Text = "#" + Mtd.MachineID;

                // The clock task loops forever, waking once a second. Each tick does a synchronous
                // Invoke on the grid's dispatcher, so the time text is always written on the UI
                // thread.
                Task t = new Task(() =>
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(() =>
                        {
                            // One DateTime snapshot feeds both fields, so the date and the time
                            // never disagree across midnight.
                            var time = DateTime.Now;
                            EquipDate.Text = time.ToString("yyyy/MM/dd");
                            EquipTime.Text = time.ToString("HH:mm:ss");
                        });
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                t.Start();

                // This static event refreshes the schedule with objs left null, so it never
                // triggers the batch update inside WorkOrderSechdule_Refresh.
                BLL.B_MainForm.RefreshWorkOrder += () =>
                    {
                        WorkOrderSechdule_Refresh();
                    };

                // Loads the schedule and the bucket data off the UI thread. It reads
                // Mtd.DatabaseConnectionOK once, at the moment the task runs.
                Task t3 = new Task(() =>
                {
                    if (!Mtd.DatabaseConnectionOK)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // ShowDialog blocks the application dispatcher until the message box
                            // is dismissed.
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                    }
                    else
                    {
                        WorkOrderSechdule_Refresh();
                        // BindBucketsInfo checks the database flag again and marshals its own UI
                        // writes.
                        BindBucketsInfo();
                    }
                });
                t3.Start();

                // Returns at once. The stock query and the low-stock check run on a
                // BackgroundWorker.
                GetBucketQty();

                #region 喂料检查

                // The key must exist. A missing key makes ToString throw, the outer catch logs it,
                // and everything after this point, including creation of ms, is skipped.
                if (System.Configuration.ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    // The scanner control is added collapsed. After material is fed into tanks it
                    // refreshes the bucket stock.
                    bs = new ucSBarcodeScan();
                    bs.AfterFeedinTanks += () =>
                    {
                        GetBucketQty();
                    };
                    PLCStateGrid.Children.Add(bs);
                    bs.Visibility = Visibility.Collapsed;

                    // Only the visible buckets show the lock indicator.
                    for (int i = 0; i < Mtd.MachineType; i++)
                    {
                        ((ucSBucket)Buckets1.Children[i]).ShowBucketLock = true;
                    }
                }

                #endregion 喂料检查

                #region 配料机事务处理

                //连机
                ms = new SMicroScale();
                // ms is created here, so handlers that run before this line, or after an earlier
                // failure, see null.
                ms.Margin = new Thickness(10);
                // Manual actions on the machine refresh the stock display through
                // ms_manualRefresh.
                ms.manualRefresh += ms_manualRefresh;
                //排产队列信息改变
                SMicroScale.QueueChange += MicroScale_QueueChange;

                // The MES batch hook and the 15-second refresh loop exist only when MES is
                // configured.
                if (Mtd.MESExist)
                {
                    //推送MES的小工单数据
                    SMicroScale.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        // Each completed batch creates a fresh Class1 and passes it the work order
                        // number and the batch.
                        new AutoScale.Forms.Class1().MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    //定时更新工单排布
                    Task t2 = new Task(() =>
                    {
                        // The first refresh comes 15 seconds after load, because the sleep runs
                        // before the refresh. The initial refresh is done by t3.
                        while (true)
                        {
                            System.Threading.Thread.Sleep(15000);
                            WorkOrderSechdule_Refresh();
                        }
                    });
                    t2.Start();
                }

                // rEnable on this object is the gate that ccSRun_ccClick and
                // btnRun_ccRunStateChange toggle.
                btnRun.DataContext = ms.MachineRealTime;

                #endregion 配料机事务处理

                #region ModbusInterface接口

                // The inner try only reports a failed Modbus subscription in a message box. It is
                // the last step, so nothing later is skipped.
                try
                {
                    if (Mtd.UseModbusInterface)
                    {
                        //Modbus接口
                        Business.ModbusServer.CustomFunCodeRefreshWOEvent += WorkOrderSechdule_Refresh;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

                #endregion ModbusInterface接口
            }
            catch (Exception ex)
            {
                // Setup failures are written to the log and also sent, instead of being shown to
                // the user.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
            }
        }

        /// <summary>
        /// 桶子双击事件
        /// </summary>
        /// <param name="BucketNo"></param>
        private void ub_BucketDoubleClick(int BucketNo)
        {
            // A bucket with no current work order does nothing. Otherwise a modal form edits that
            // order's parameters, and its FinishUpdate event pushes the new values to the scale.
            try
            {
                string Wo = SRealTimeValue.GetWorkOrderNo(BucketNo);
                if (string.IsNullOrWhiteSpace(Wo))
                    return;

                // The form receives the work order and the bucket as they were when the
                // double-click happened.
                frm_ModifyParameter frm = new frm_ModifyParameter(Wo, BucketNo);
                // FinishUpdate can fire while the dialog is still open. obj must be a
                // FormulaEntryParamModel, or the cast further down throws into the worker's catch.
                frm.FinishUpdate += (obj =>
                {
                    // The stored parameters are updated on the raising thread before the scale
                    // update starts in the background.
                    SRealTimeValue.UpdateWorkOrderParameter(Wo);
                    using (BackgroundWorker bg2 = new BackgroundWorker())
                    {
                        bg2.DoWork += (send, args) =>
                        {
                            try
                            {
                                // Reads the bucket's work order again on the worker thread. If
                                // another order has taken the bucket since the form opened,
                                // nothing is sent and the mismatch is only logged.
                                string a = SRealTimeValue.GetWorkOrderNo(BucketNo);
                                if (Wo == a)
                                {
                                    // The check that follows tests whether any queued scheduling
                                    // model has isUpdate set, not only the model for this work
                                    // order.
                                    SRealTimeValue.IsUpdateScaleFormula(a, BucketNo);
                                    if ((from w in SMicroScale.qScaleSchedulingModels where w.isUpdate == true select w).Count() > 0)
                                    {
                                        ArrayList alParameter = new ArrayList();
                                        alParameter.Add(string.Format("工单号-{0}，桶号-{1}，参数更新判断true，准备更新参数", Wo, BucketNo));
                                        Log.GetIns().WriteReadmeLog(alParameter, Log.LogType.AutomaticFormualUpdate);
                                        // The form's values are offsets from the set weight. The
                                        // copy built below turns them into absolute switch points
                                        // for the scale.
                                        FormulaEntryParamModel fepm = (FormulaEntryParamModel)obj;
                                        FormulaEntryParamModel efp = new FormulaEntryParamModel();
                                        efp.ChannelNo = fepm.ChannelNo;
                                        efp.MaterialWeight = fepm.MaterialWeight;
                                        // Each speed, inching and drop point is the set weight
                                        // minus its offset, clamped at 0. For example, weight 100
                                        // with Speed2 20 gives 80, and Speed3 120 gives -20, which
                                        // is clamped to 0.
                                        efp.Speed2 = fepm.MaterialWeight - fepm.Speed2 > 0 ? fepm.MaterialWeight - fepm.Speed2 : 0;
                                        efp.Speed3 = fepm.MaterialWeight - fepm.Speed3 > 0 ? fepm.MaterialWeight - fepm.Speed3 : 0;
                                        efp.Inching = fepm.MaterialWeight - fepm.Inching > 0 ? fepm.MaterialWeight - fepm.Inching : 0;
                                        efp.DropDiff = fepm.MaterialWeight - fepm.DropDiff > 0 ? fepm.MaterialWeight - fepm.DropDiff : 0;
                                        // The tolerance is added rather than subtracted. Weight
                                        // 100 with tolerance 2 gives an upper limit of 102.
                                        efp.Tolerance = fepm.MaterialWeight + fepm.Tolerance;
                                        alParameter = new ArrayList();
                                        alParameter.Add(string.Format("设定值-{0}，二段速-{1}，三段速-{2}，寸动-{3}，落差-{4}，超差-{5}", efp.MaterialWeight, efp.Speed2, efp.Speed3, efp.Inching, efp.DropDiff, efp.Tolerance));
                                        Log.GetIns().WriteReadmeLog(alParameter, Log.LogType.AutomaticFormualUpdate);
                                        // The update goes out under the work order a that was just
                                        // re-read, which equals Wo at this point.
                                        ms.UpdateScaleFormula(a, efp);
                                    }
                                    else
                                    {
                                        ArrayList alParameter = new ArrayList();
                                        alParameter.Add(string.Format("工单号-{0}，桶号-{1}，参数更新判断false", Wo, BucketNo));
                                        Log.GetIns().WriteReadmeLog(alParameter, Log.LogType.AutomaticFormualUpdate);
                                    }
                                }
                                else
                                {
                                    ArrayList alParameter = new ArrayList();
                                    alParameter.Add(string.Format("桶号-{0}，原工单号-{1}，当前工单号-{2}，工单号不一致", BucketNo, Wo, a));
                                    Log.GetIns().WriteReadmeLog(alParameter, Log.LogType.AutomaticFormualUpdate);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Worker failures are shown in a message box and logged. They do
                                // not reach the dialog.
                                MessageBox.Show(ex.Message);
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
                            }
                        };

                        bg2.RunWorkerCompleted += (send, args) =>
                        {
                            // The worker disposes itself once its work has completed.
                            bg2.Dispose();
                        };
                        bg2.RunWorkerAsync();
                    }
                });
                // Blocks until the parameter form closes. Any background updates started by
                // FinishUpdate keep running on their own.
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
            }
        }

        /// <summary>
        /// 配料机事件
        /// 手动功能选择
        /// </summary>
        /// <param name="obj"></param>
        private void ms_manualRefresh(object obj)
        {
            // The argument is not read. Every manual-mode change simply re-reads the bucket stock
            // in the background.
            try
            {
                GetBucketQty();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
            }
        }

        /// <summary>
        /// 配料机事件
        /// 工单队列状态发生变化
        /// </summary>
        private void MicroScale_QueueChange()
        {
            //1、刷新配料机队列
            QueueGrid.Dispatcher.Invoke(() =>
            {
                // Each of the three refresh steps has its own try. A failure in the queue columns
                // still lets the barcode list and the stock refresh run.
                try
                {
                    // Only the visible columns are filled, so QueueGrid must have at least
                    // MachineType children.
                    for (int i = 0; i < Mtd.MachineType; i++)
                    {
                        // The queue is shown newest first. Column i shows item Count-1-i. For
                        // example, with 3 items, column 0 shows item 2, column 1 shows item 1 and
                        // column 2 shows item 0. Columns with no matching item are cleared in
                        // this pass.
                        int index = SMicroScale.qScaleSchedulingModels.Count - 1 - i;
                        if (index >= 0)
                        {
                            ucWorkingOrder uo = (ucWorkingOrder)QueueGrid.Children[i];
                            // Every field is read by position through ElementAt on the shared
                            // static queue. The queue can change between these reads if another
                            // thread modifies it.
                            uo.R0Text = SMicroScale.qScaleSchedulingModels.ElementAt(index).WorkOrderNo;
                            uo.R1Text = SMicroScale.qScaleSchedulingModels.ElementAt(index).CurrentBatch.ToString();

                            // A null alarm list and an alarm list with no type 2 or 3 entries both
                            // give the batch text the default colour.
                            if (SMicroScale.qScaleSchedulingModels.ElementAt(index).listAlarmInformationModels != null)
                            {
                                //存在报警，置字体颜色为红色
                                if ((from at in SMicroScale.qScaleSchedulingModels.ElementAt(index).listAlarmInformationModels where at.AlarmType == 2 || at.AlarmType == 3 select at).Count() > 0)
                                {
                                    uo.R1Foreground = Colors.Red;
                                }
                                else
                                {
                                    uo.R1Foreground = Color.FromRgb(0x12, 0xFA, 0xB1);
                                }
                            }
                            else
                            {
                                uo.R1Foreground = Color.FromRgb(0x12, 0xFA, 0xB1);
                            }

                            // Totals are shown only for the order that is currently weighing.
                            // Other queued orders show 0.
                            if (SMicroScale.qScaleSchedulingModels.ElementAt(index).isWeighing)
                            {
                                // Cumulative target: the sum of SetValue × 1000 over formula lines
                                // whose ChannelNo_Sort is at most i+1. In column 1, SetValues 0.5
                                // and 0.25 give 750. A null listFormulaModels throws here, and the
                                // catch leaves the later columns unchanged.
                                uo.R2Text = (from cs in SMicroScale.qScaleSchedulingModels.ElementAt(index).listFormulaModels where cs.ChannelNo_Sort <= (i + 1) select cs.SetValue * 1000).Sum(st => double.Parse(st.ToString())).ToString();
                                // Cumulative actual weight over the same channels, without
                                // scaling. A null formula list shows "0".
                                uo.R3Text = SMicroScale.qScaleSchedulingModels.ElementAt(index).listFormulaModels == null ? "0" : (from cs in SMicroScale.qScaleSchedulingModels.ElementAt(index).listFormulaModels where cs.ChannelNo_Sort <= (i + 1) select cs.WeighingValue).Sum().ToString();
                            }
                            else
                            {
                                uo.R2Text = "0";
                                uo.R3Text = "0";
                            }
                            // Text and colour are only pushed to the display when bindData is
                            // called.
                            uo.bindData();
                        }
                        else
                        {
                            // Columns past the end of the queue are blanked, so a shrinking queue
                            // leaves no stale orders on screen.
                            ucWorkingOrder uo = (ucWorkingOrder)QueueGrid.Children[i];
                            uo.R0Text = string.Empty;
                            uo.R1Text = string.Empty;
                            uo.R2Text = string.Empty;
                            uo.R3Text = string.Empty;
                            uo.bindData();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
                }
            });

            //2、刷新防呆扫码队列
            ErrorBarcodeGrid.Dispatcher.Invoke(() =>
            {
                try
                {
                    // Fills the error-barcode rows from the front of listWeighingErrorNotifys,
                    // numbered from 1. With 2 entries and 3 rows, rows one and two show "1" and
                    // "2", and row three stays blank.
                    for (int i = 0; i < ErrorBarcodeGrid.Children.Count; i++)
                    {
                        UserControls.ucErrorBarcode eb = (UserControls.ucErrorBarcode)ErrorBarcodeGrid.Children[i];
                        eb.ErrorBarcodeNo = "";
                        eb.ErrorBarcode = "";
                        if (SRealTimeValue.listWeighingErrorNotifys.Count > i)
                        {
                            eb.ErrorBarcodeNo = (i + 1).ToString();
                            eb.ErrorBarcode = SRealTimeValue.listWeighingErrorNotifys[i].ErrorBarcode;
                        }
                        eb.BindData();
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
                }
            });

            //3、刷新料仓库存和工单排布
            try
            {
                // Runs on the thread that raised QueueChange. GetBucketQty returns at once, and
                // RefreshWorkOrderList is a static call on B_MainForm.
                GetBucketQty();
                BLL.B_MainForm.RefreshWorkOrderList();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
            }
        }

        #endregion 加载

        #region 加载程序本身的参数和系统状态

        /// <summary>
        /// 绑定料桶信息
        /// </summary>
        private void BindBucketsInfo()
        {
            // Can run on any thread. The database query runs on the caller's thread and the
            // control updates go through Invoke. When called from the UI thread, Invoke runs
            // inline.
            try
            {
                if (!Mtd.DatabaseConnectionOK)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }

                BLL.B_MainForm bll = new BLL.B_MainForm();
                DataTable dt = bll.GetBucketsInfo();
                // One view is reused for every bucket, with its filter switched on each pass.
                DataView dv = new DataView(dt);
                GBucketsArea.Dispatcher.Invoke(() =>
                {
                    for (int i = 0; i < Mtd.MachineType; i++)
                    {
                        var dw = ((ucSBucket)Buckets1.Children[i]);
                        // This table is keyed by the bare bucket number, such as '3'.
                        // GetBucketQty's table uses the padded form 'NO.03'.
                        dv.RowFilter = "BucketNo='" + dw.Bucket_No + "'";
                        if (dv.Count > 0)
                        {
                            // With ShowPartName on, PartName is shown, or an empty string when it
                            // is DBNull. With it off, PartNo is shown. A bucket with no row keeps
                            // its previous text.
                            dw.Bucket_PN = Mtd.ShowPartName ? dv[0]["PartName"] != DBNull.Value ? dv[0]["PartName"].ToString() : "" : dv[0]["PartNo"].ToString();
                            // IOValue drives the bucket image. Window_Loaded starts every visible
                            // bucket at "1".
                            dw.Bucket_Img = dv[0]["IOValue"].ToString();

                            dw.BindData();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Failures are shown to the user and written to the log only, without sending.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteOnly);
            }
        }

        /// <summary>
        /// 刷新工单排布
        /// </summary>
        private void WorkOrderSechdule_Refresh(object objs = null)
        {
            // Fills up to six schedule rows from the work-order list. objs is non-null only when a
            // caller passes an argument, and only then is the current order's batch count re-sent.
            try
            {
                if (!Mtd.DatabaseConnectionOK)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }

                #region 1、刷新配料机大计量工单排产

                BLL.B_MainForm bll = new BLL.B_MainForm();
                DataTable dt = bll.GetWorkOrderList();

                // The row count is capped at 6. For example, 9 rows become 6 and 4 rows stay 4.
                // GWoSchedule must hold at least n children.
                int n = dt.Rows.Count > 6 ? 6 : dt.Rows.Count;
                GWoSchedule.Dispatcher.Invoke(() =>
                {
                    // Every row is blanked first, so rows beyond n end up empty. Their TbColor is
                    // not reset.
                    for (int i = 0; i < GWoSchedule.Children.Count; i++)
                    {
                        ucWoSchedule ws = (ucWoSchedule)GWoSchedule.Children[i];

                        ws.C0Text = string.Empty;
                        ws.C1Text = string.Empty;
                        ws.C2Text = string.Empty;
                        ws.C3Text = string.Empty;

                        ws.BindData();
                    }

                    int iL = 0;
                    for (int i = 0; i < n; i++)
                    {
                        ucWoSchedule ws = (ucWoSchedule)GWoSchedule.Children[i];
                        ws.C0Text = (i + 1).ToString();
                        ws.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                        ws.C2Text = dt.Rows[i]["BatchNum"].ToString();

                        if (Mtd.ShowFormulaName)
                        {
                            ws.C3Text = dt.Rows[i]["FormulaName"] != DBNull.Value ? dt.Rows[i]["FormulaName"].ToString() : string.Empty;
                        }
                        else
                        {
                            ws.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                        }

                        // Pads the shorter of the order number and the formula text to the same
                        // length. "WO123" with "AB" gives iL 5 and C3 "AB   ".
                        iL = ws.C1Text.Length > ws.C3Text.Length ? ws.C1Text.Length : ws.C3Text.Length;
                        ws.C1Text = ws.C1Text.PadRight(iL, ' ');
                        ws.C3Text = ws.C3Text.PadRight(iL, ' ');

                        // OrderState 3, 2 and 1 map to Finished, Running and Waiting. Any other
                        // value keeps the row's previous colour.
                        switch (dt.Rows[i]["OrderState"].ToString())
                        {
                            case "3":
                                ws.TbColor = WoScheduleColor.Finished;
                                break;

                            case "2":
                                ws.TbColor = WoScheduleColor.Running;
                                break;

                            case "1":
                                ws.TbColor = WoScheduleColor.Waiting;
                                break;
                        }
                        ws.BindData();

                        try
                        {
                            // Re-sends the batch count only for the row matching
                            // RealTimeValue.CurrentWorkOrderNo and only when objs converts to
                            // true. Conversion or parse errors are logged, and the loop continues
                            // with the next row.
                            if (dt.Rows[i]["WorkOrderNo"].ToString() == RealTimeValue.CurrentWorkOrderNo && objs != null && Convert.ToBoolean(objs))
                            {
                                SRealTimeValue.UpdateWorkOrderBatch(dt.Rows[i]["WorkOrderNo"].ToString(), Convert.ToInt32(dt.Rows[i]["BatchNum"].ToString()), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
                        }
                    }
                });

                #endregion 刷新配料机大计量工单排产
            }
            catch (Exception ex)
            {
                // Any outer failure, including the database query, is written to the log only.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteOnly);
            }
        }

        #endregion 加载程序本身的参数和系统状态

        #endregion 初始化

        #region 事件

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        #region 菜单

        private void timerMenu_Tick(object sender, EventArgs e)
        {
        }

        private void Menu1_MenuMouseEnter(object obj)
        {
        }

        private void Menu1_MenuMouseLeave(object obj)
        {
        }

        /// <summary>
        /// Reached through OnMenuAfterMenuClick. Menu codes not listed here are ignored.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    //物料与料桶设置加载
                    GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        // Runs BindBucketsInfo inside a synchronous Invoke, so its database query
                        // runs on the bucket area's dispatcher thread.
                        BindBucketsInfo();
                    }));
                    break;

                case "FactoryParaConf"://工厂参数设置
                    GBucketsArea.Dispatcher.Invoke(new Action(() =>
                    {
                        // Factory parameter changes reload bucket data the same way as the
                        // material and bucket settings.
                        BindBucketsInfo();
                    }));
                    break;

                case "BucketStock"://料桶库存管理
                    // Stock management changes only the quantities, so only those are re-read.
                    GetBucketQty();
                    break;

                case "UserLogin":
                    // A new login can change which function buttons apply, so their state is
                    // recalculated.
                    FunBtn.SetButtonStatus();
                    break;
            }
        }

        private void Menu1_ChangeLang(string MenuCode)
        {
            // Changing language rebinds the resources of the three header controls.
            BucketHead1.BindResource();
            RealTimeWeighingHead.BindResource();
            WorkingOrderHead.BindResource();
        }

        #endregion 菜单

        #region 监听数据库连接

        /// <summary>
        /// 监听数据库连接
        /// </summary>
        private void ListeningDatabase()
        {
            // Checks every 5 seconds whether the database host accepts TCP connections on port
            // 1433, and stores the result in Mtd.DatabaseConnectionOK, which the loaders check.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.DoWork += (send, args) =>
            {
                // Keeps only the host part of DBIP. "host\instance" becomes "host".
                string _DBIP = System.Configuration.ConfigurationManager.AppSettings["DBIP"].ToString().Split('\\')[0].ToString();

                while (true)
                {
                    Socket clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult result = clientSocket.BeginConnect(_DBIP, 1433, null, null);
                    // Waits at most 2000 ms. An attempt that has not completed by then counts as a
                    // failure, and Close below drops it.
                    result.AsyncWaitHandle.WaitOne(2000, true);
                    bool connected = false;
                    if (result.IsCompleted)
                    {
                        try
                        {
                            // EndConnect throws when the connection was refused, and connected
                            // stays false.
                            clientSocket.EndConnect(result);
                            connected = true;
                        }
                        catch (SocketException)
                        {
                        }
                    }
                    clientSocket.Close();
                    if (!connected)
                    {
                        Mtd.DatabaseConnectionOK = false;
                        // Every failed probe is logged and sent, so an outage produces one entry
                        // about every 7 seconds at most.
                        Log.GetIns().WriteErrorLog(new Exception("数据库连接失败"), Log.LogType.WriteAndSend);
                    }
                    else
                    {
                        Mtd.DatabaseConnectionOK = true;
                    }
                    System.Threading.Thread.Sleep(5000);
                }
            };
            bgw.RunWorkerAsync();
        }

        #endregion 监听数据库连接

        #region 操作相关事件

        /// <summary>
        /// 查询料仓库存
        /// </summary>
        private void GetBucketQty()
        {
            // Returns immediately. The worker reads stock, optionally colours low buckets and
            // toggles the PC alarm, then writes the quantity text for NO.01 to NO.12.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.DoWork += (send, args) =>
            {
                try
                {
                    //1、获取料桶库存
                    DataSet ds = bmb.GetBucketsQty();

                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0)
                        {
                            // The low-stock check is skipped entirely when the threshold is 0 or
                            // below. The quantity text below is written either way.
                            if (Mtd.BucketLowGaugeValue > 0)
                            {
                                //绑定料桶容量信息
                                DataView dv = new DataView(ds.Tables[0]);
                                GBucketsArea.Dispatcher.Invoke(new Action(() =>
                                {
                                    //4.1异常报警
                                    bool isalarm = false;
                                    for (int i = 0; i < Mtd.MachineType; i++)
                                    {
                                        var dw = ((ucSBucket)Buckets1.Children[i]);
                                        // Pads the bucket number to the table's key format. "3"
                                        // becomes 'NO.03' and "11" becomes 'NO.11'.
                                        dv.RowFilter = "BucketNo='NO." + dw.Bucket_No.PadLeft(2, '0') + "'";

                                        if (dv.Count > 0)
                                        {
                                            // A quantity at or below the threshold turns the
                                            // bucket red. With a threshold of 50, a quantity of 50
                                            // is red and 51 is default. A bucket with no row is
                                            // also red.
                                            if (decimal.Parse(dv[0]["Qty"].ToString()) <= Mtd.BucketLowGaugeValue)
                                            {
                                                dw.BucketStatusColor = BucketsColor.Red;
                                                isalarm = true;
                                            }
                                            else
                                                dw.BucketStatusColor = BucketsColor.Default;
                                        }
                                        else
                                        {
                                            dw.BucketStatusColor = BucketsColor.Red;
                                            isalarm = true;
                                        }
                                    }
                                    //PC阻塞异常
                                    if (isalarm)
                                    {
                                        // The PC alarm is switched only when its state differs
                                        // from isalarm, so repeated refreshes do not resend the
                                        // same command.
                                        if (!SRealTimeValue.MachineAlarm.PCAlarm)
                                        {
                                            if (ms != null)
                                            {
                                                // The machine call runs on its own worker, so it
                                                // does not block the dispatcher thread that is
                                                // running this loop.
                                                BackgroundWorker bgw1 = new BackgroundWorker();
                                                bgw1.DoWork += (send1, args1) =>
                                                {
                                                    ms.PCAlarmON();
                                                };
                                                bgw1.RunWorkerAsync();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (SRealTimeValue.MachineAlarm.PCAlarm)
                                        {
                                            if (ms != null)
                                            {
                                                BackgroundWorker bgw1 = new BackgroundWorker();
                                                bgw1.DoWork += (send1, args1) =>
                                                {
                                                    ms.PCAlarmOFF();
                                                };
                                                bgw1.RunWorkerAsync();
                                            }
                                        }
                                    }
                                }));
                            }

                            // Runs on the worker after the Invoke returns. Rows with other keys
                            // are ignored, and N0 rounds, so 1234.6 shows as "1,235" in an en-US
                            // culture. A non-numeric Qty throws, and the remaining rows are
                            // skipped.
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                switch (dr["BucketNo"].ToString())
                                {
                                    case "NO.01":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_1 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.02":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_2 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.03":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_3 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.04":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_4 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.05":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_5 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.06":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_6 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.07":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_7 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.08":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_8 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.09":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_9 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.10":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_10 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.11":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_11 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;

                                    case "NO.12":
                                        SRealTimeValue.RealTimeWeighing.NO_BucketQty_12 = string.Format("{0:N0}", double.Parse(dr["Qty"].ToString()));
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
                }
            };
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// 复位
        /// </summary>
        private void FunBtn_ClickReset()
        {
            try
            {
                // The prompt and caption come from application resources A0048 and A0049. Only Yes
                // sends the reset to ms.
                if (MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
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
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteOnly);
            }
        }

        /// <summary>
        /// 手动自动模式切换
        /// </summary>
        private void FunBtn_AutoManualMode()
        {
            if (ms != null)
            {
                // The mode switch is left entirely to ms.AutoManualMode.
                ms.AutoManualMode();
            }
        }

        /// <summary>
        /// 窗体关闭前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //关闭前提示是否确认关闭
            if (ms != null)
            {
                // Closing is refused unless the machine is IDLE. When idle, a confirmed close ends
                // the process with Environment.Exit after ms.UserControlUnloaded, so the normal
                // close never finishes.
                if (ms.MState != StateMachine.IDLE)//非停止状态
                {
                    MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                    e.Cancel = true;
                }
                else
                {
                    MessageBoxResult dr = MessageBox.Show(Application.Current.FindResource("A0051").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (dr != MessageBoxResult.Yes)
                    {
                        // Answering No cancels the close and leaves the machine untouched.
                        e.Cancel = true;
                    }
                    else
                    {
                        ms.UserControlUnloaded();
                        Environment.Exit(0);
                    }
                }
            }
            else
            {
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Reached when the window unloads, for example when ms is null and the close goes
            // through without a prompt.
            Application.Current.Shutdown();
        }

        #endregion 操作相关事件

        #region M007补秤扫码

        /// <summary>
        /// 执行条码校验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SomeCommandAction(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Matches on the command's Text. Only "F8" does anything: it opens a manual barcode
            // entry whose result is passed to bs.QueryBarcode.
            switch (((RoutedUICommand)e.Command).Text)
            {
                case "F8":
                    if (bs != null)
                    {
                        ManualBarcode mb = new ManualBarcode();
                        mb.manualBarcodeComplete += bs.QueryBarcode;
                        mb.ShowDialog();
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion M007补秤扫码

        #region 报错弹窗事件

        /// <summary>
        /// 报错弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ErrorMsg_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the popup that is bound to MachineAlarm.ErrorList, which RefreshError keeps
            // filled.
            Pop_Error.IsOpen = true;
        }

        #endregion 报错弹窗事件

        #region 主窗体加载完成后，启用保存好的菜单、权限
        private void WindowRendered(object sender, EventArgs e)
        {
            // The order matters. Both delegates are registered before MenuLoad and Login, so the
            // first login already runs deleg1. The menu visibilities are set only after Login.
            try
            {
                //新建代理事件以后，刚登录的时候会触发FormAuthCheck方法，和changeauth方法
                bu.SetFormAuthCheckDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));

                //只存在触发的changeauth方法，没有FormAuthCheck方法
                bu.SetFormAuthInitDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                Menu1.MenuLoad();//加载菜单
                bu.Login();//触发注册的代理的事件，去除有按钮权限用户登录后的菜单按钮
                System.Windows.Controls.MenuItem MI_007 = bu.GetMenu("M007");

                if (MI_007 != null)
                {
                    // M007 and M041 are mutually exclusive on Mtd.FoolProofing. Window_Loaded
                    // reads the FoolProofing app setting instead.
                    MI_007.Visibility = Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                }

                System.Windows.Controls.MenuItem MI_041 = bu.GetMenu("M041");
                if (MI_041 != null)
                {
                    MI_041.Visibility = Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                }

                System.Windows.Controls.MenuItem MI_073 = bu.GetMenu("M073");
                if (MI_073 != null)
                {
                    // M073 is shown only when barcode printing is enabled.
                    MI_073.Visibility = Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // The full exception text is shown, including the stack trace.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Enables the reset, switch and finish buttons only when the M037 permissions contain
        /// AuthNo "Reset", "Switch" or "Finish" after trimming. The match is exact and
        /// case-sensitive.
        /// </summary>
        private void deleg1(string[] p)
        {
            try
            {
                List<UserAuthority.Model.AuthModel> listAuth = bu.GetAuthByMenuNo("M037");
                bool exist = false;

                foreach (UserAuthority.Model.AuthModel au in listAuth)
                {
                    if (au.AuthNo.Trim() == "Reset")
                    {
                        exist = true; break;
                    }
                }
                FunBtn.ImgReset.IsEnabled = exist;

                exist = false;
                foreach (UserAuthority.Model.AuthModel au in listAuth)
                {
                    if (au.AuthNo.Trim() == "Switch")
                    {
                        exist = true; break;
                    }
                }
                FunBtn.ImgChaDan.IsEnabled = exist;

                exist = false;
                foreach (UserAuthority.Model.AuthModel au in listAuth)
                {
                    if (au.AuthNo.Trim() == "Finish")
                    {
                        exist = true; break;
                    }
                }
                FunBtn.ImgEnd.IsEnabled = exist;
            }
            catch
            {
                // Any failure is rethrown unchanged to whichever code invoked the delegate.
                throw;
            }
        }

        private void MenuClickEvent(string pMenuNo, List<UserAuthority.Model.AuthModel> pListAuth)
        {
            // Forwards menu clicks and their permission list to BaseWindow.
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }

        protected override void OnChangeLanguage(string LanguageCode)
        {
            // Language changes are passed on to the menu control.
            Menu1._changeLanguage(LanguageCode);
        }

        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // Menu click results from BaseWindow reach the local handler here.
            Menu1_AfterMenuClick(MenuCode);
        }
        #endregion

        #endregion

        #region 报警列表
        private static bool isMenuExpand;
        /// <summary>
        /// 报警窗口触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlarmListBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the alarm list sized and placed to match Grid1, using Grid1's offset within
            // Grid, and keeps it refreshed from a polling task while it is open.
            try
            {
                Isopen = true;
                Point p = this.Grid1.TranslatePoint(new Point(0, 0), this.Grid);

                MachineAlarmList mal = new MachineAlarmList();
                mal.Closing += new System.ComponentModel.CancelEventHandler(mal_Closing);
                mal.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                mal.Left = p.X;
                mal.Top = p.Y;
                mal.Height = Convert.ToInt32(Grid1.ActualHeight);
                mal.Width = Convert.ToInt32(Grid1.ActualWidth);
                // Rebinds the alarm list every 500 ms until mal_Closing clears Isopen. If
                // SBindAlarmList throws, the sleep is skipped and the next attempt follows
                // immediately.
                Task t = new Task(() =>
                {
                    while (Isopen)
                    {
                        try
                        {
                            mal.SBindAlarmList(SRealTimeValue.MachineAlarm.ListObservableCollection);
                            System.Threading.Thread.Sleep(500);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
                        }
                    }
                });
                t.Start();
                // Blocks until the alarm window closes. Its Closing event then stops the polling
                // task after its current pass.
                mal.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Shared between the UI thread and the polling task started in
        /// AlarmListBtn_MouseLeftButtonUp.
        /// </summary>
        private bool Isopen;
        private void mal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Isopen = false;
        }
        #endregion

        #region 按钮控件事件

        /// <summary>
        /// Runs the dongle check and returns its state. Any exception counts as no licence.
        /// </summary>
        private bool ct_LicenseEvent()
        {
            try
            {
                EncryptDogMtd mtd = new EncryptDogMtd();
                mtd.WORunEncryptDogCheck();
                return mtd.EncryptDogState;
            }
            catch
            {
                return false;
            }
        }

        private void ccSRun_ccClick(SRunEnum sRun)
        {
            if (ms != null)
            {
                switch (sRun)
                {
                    case SRunEnum.Start:
                        // rEnable gates Start against repeated clicks. It is cleared first and
                        // restored only when SystemRun returns 0. A failed licence check or a
                        // non-zero result leaves it false until btnRun_ccRunStateChange sets it
                        // again.
                        if (ms.MachineRealTime.rEnable)
                        {
                            ms.MachineRealTime.rEnable = false;
                            if (ct_LicenseEvent())
                            {
                                int i = ms.SystemRun();

                                if (i == 0)
                                {
                                    ms.MachineRealTime.rEnable = true;
                                }
                            }
                        }

                        break;

                    case SRunEnum.Manual:

                        // A modal manual-mode window. Its refresh events re-read the bucket stock,
                        // and errors are logged.
                        ManualMode modeSet = new ManualMode();
                        modeSet.manualRefresh += (obj) =>
                            {
                                try
                                {
                                    ms_manualRefresh(null);
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteAndSend);
                                }
                            };
                        modeSet.ShowDialog();

                        break;

                    case SRunEnum.Reset:
                        // Reset, pause and continue go straight to ms without any prompt.
                        ms.SystemReset();
                        break;

                    case SRunEnum.Pause:
                        ms.PauseON();
                        break;

                    case SRunEnum.Continue:
                        ms.PauseOFF();
                        break;

                    case SRunEnum.Alarm:
                        // The Alarm button performs no action here.
                        break;
                }
            }
        }

        private void btnRun_ccRunStateChange(SRunEnum sRun)
        {
            // Any run-state change from the button sets rEnable back to true, whatever sRun is,
            // which reopens the Start gate.
            if (ms != null)
            {
                ms.MachineRealTime.rEnable = true;
            }
        }
        #endregion
    }
}
