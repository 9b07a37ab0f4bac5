/*
 * Runs the main machine window. It builds the tank and batch grids from the scale counts in
 * SysteSetting and binds each cell by path to the live-data objects that ss exposes. Buttons, menu
 * codes and tank clicks are forwarded to ss. Window_Loaded does the setup in a fixed order: it
 * copies the settings into opcSystemSetting, creates ss as ASFAB or DSFAB, fills the grids through
 * the Init methods, then attaches the ss events and DataContexts. WorkOrderSechdule_Refresh
 * reloads the four-row schedule from the database; it is called from background tasks, MES
 * messages, the Modbus event and ss, and it sends its control updates to the UI thread. Shared
 * state lives in ss, opcSystemSetting and the static RealTimeValue, and a named mutex decides
 * whether a repair event creates the repair window or shows the existing one again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using OPC.MicroScale.Business.CustomMachine;
using OPC.MicroScale.Business.MicroScale;
using CustomControl;
using OPC.MicroScale.Business.CustomModel;
using AutoScale.Business.Common.SystemClass;
using Common;
using UserAuthority.BLL;
using UserAuthority.Model;
using AutoScale.BLL;
using UserAuthority.DAL;
using System.Data;
using AutoScale.Model;
using TcpTxRx;
using System.Threading;
using AutoScale.Forms;

// 矿粉配料机台界面
namespace AutoScale
{
    /// <summary>
    /// AutoDAMachine_MS.xaml 的交互逻辑
    /// </summary>
    public partial class AutoDAMachine_MS : BaseWindow
    {
        /// <summary>
        /// Held only so the named system mutex in ss_RepairStateChange stays owned for the life of
        /// this window. While it is held, later calls find the name taken and reuse WinAr instead
        /// of opening a second repair window.
        /// </summary>
        Mutex myMutex = null;

        /// <summary>
        /// Built once in Window_Loaded from SysteSetting. OperatorID is refreshed on every rights
        /// callback and IsPrint on print-setting changes, so those two fields can differ from
        /// SysteSetting later.
        /// </summary>
        private SystemSetting opcSystemSetting;
        /// <summary>
        /// Chosen in Window_Loaded: ASFAB for a single machine, DSFAB otherwise. It is null until
        /// then and stays null if setup throws first, which is why almost every handler checks it.
        /// </summary>
        SwitchScale ss;

        /// <summary>
        /// Created in Window_Loaded only when Mtd.MESExist is true, so it stays null on machines
        /// without MES. Because it is kept in a field, the object and the GetMessage handler
        /// attached to it stay referenced for as long as this window lives.
        /// </summary>
        DR dr;

        /// <summary>
        /// Repair window used by the repair handlers at the end of the class. It is assigned only
        /// by the ss_RepairStateChange call that creates the named mutex, and later calls show that
        /// same object again. The handlers that use it afterwards check it for null first.
        /// </summary>
        AbnormalRepairPA WinAr;

        /// <summary>
        /// Builds only the XAML tree and the dongle binding. ss, opcSystemSetting, the grids and
        /// every subscription are set up later in Window_Loaded. Anything that runs between
        /// construction and Window_Loaded therefore sees ss and opcSystemSetting as null.
        /// </summary>
        public AutoDAMachine_MS()
        {
            // Creates the named XAML elements. SoftDogState, used just below, is one of them, so
            // this call has to come first.
            InitializeComponent();

            // Bound in the constructor, not in Window_Loaded, so the dongle state shows even if
            // the rest of the setup throws.
            SoftDogState.DataContext
                = RealTimeSoftDogValue.RealTimeSoftDogNotify;

        }


        /// <summary>
        /// 初始化工作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception here is only logged, and every step after the failing one is skipped.
            // For example, a bad MachineType leaves ss null, so the buttons and tanks do nothing.
            try
            {
                // Alarm text is drawn in red. ErrorMsg is bound to ss.Alarm at the very end of
                // this setup, so the colour is in place before any alarm can show.
                ErrorMsg.FontColor = UserControls.uc.CellFontColor.Red;
                // Starting colours for the four schedule rows before the first refresh fills them.
                // WorkOrderSechdule_Refresh changes a row's colour only when OrderState is 1, 2 or
                // 3.
                WoSchedule1.TbColor = UserControls.uc.WoScheduleColor.Finished;
                WoSchedule2.TbColor = UserControls.uc.WoScheduleColor.Finished;
                WoSchedule3.TbColor = UserControls.uc.WoScheduleColor.Running;
                WoSchedule4.TbColor = UserControls.uc.WoScheduleColor.Waiting;

                // Only the fourth and last schedule row gets the DownSide style. The other three
                // rows keep the style declared in XAML.
                WoSchedule4.TbStyle = UserControls.uc.UserControlStyles.DownSide;
                // The machine number is shown with a leading '#', so a MachineID of 3 reads as #3.
                LineNo.Text = "#" + Mtd.MachineID;

                //打开对时线程
                Task task_time = new Task(() =>
                {
                    // Runs for the life of the process and is never stopped. Dispatcher.Invoke is
                    // synchronous, so each tick waits for the UI thread before sleeping one
                    // second.
                    for (; ; )
                    {
                        // Controls belong to the UI thread, and a worker thread can change them
                        // only through a dispatcher. Setting EquipDate directly from this task
                        // would throw a cross-thread InvalidOperationException.
                        this.GridTime.Dispatcher.Invoke(new Action(() =>
                       {
                           // A single DateTime is read and used for both fields, so the date text
                           // and the time text always come from the same instant, including at
                           // midnight.
                           DateTime dt = System.DateTime.Now;
                           // The '/' in this format is the culture's date separator, so on a
                           // culture that uses '-' or '.' the display shows that character instead
                           // of a slash.
                           EquipDate.Text = dt.ToString("yyyy/MM/dd");
                           // HH gives a two-digit 24-hour clock, so afternoon hours read 13 to 23
                           // rather than 1 to 11.
                           EquipTime.Text = dt.ToString("HH:mm:ss");
                       }));
                        // The one-second wait starts only after the UI update has returned, so
                        // each tick takes a little longer than a second and the display can now
                        // and then jump two seconds at once.
                        Thread.Sleep(1000);
                    }
                });
                // Task.Start queues the loop on the thread pool. Because the loop has no exit, it
                // keeps one pool thread busy for the life of the process.
                task_time.Start();

                //刷新机台加工工排
                B_MainForm.RefreshWorkOrder += () => WorkOrderSechdule_Refresh();
                // Both handlers are static events on B_MainForm and are never removed, so they
                // keep this window referenced.
                B_MainForm.UpdateWorkOrderBatch += (string WorkOderNo, int Batch) => WorkOrderSechdule_Refresh(WorkOderNo, Batch);
                // The first schedule load runs off the UI thread. WorkOrderSechdule_Refresh
                // marshals its UI work back through the dispatcher.
                Task task = new Task(() =>
                {
                    // On a failed connection the error box is shown here and the first load is
                    // skipped. WorkOrderSechdule_Refresh makes the same check on every later call.
                    if (Mtd.DatabaseConnectionOK == false)
                    {
                        // ShowDialog has to run on the UI thread. Invoke is synchronous, so this
                        // task waits until the operator closes the box and then ends without
                        // loading anything.
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                    }
                    else
                    {
                        WorkOrderSechdule_Refresh();
                    }
                });
                // This starts before ss is created further down, so the first refresh can run
                // while ss is still null. WorkOrderSechdule_Refresh checks ss before it uses it,
                // and this call passes no flag, so nothing is pushed to ss either way.
                task.Start();

                // With MES present the schedule refreshes on every WorkOrder message and also
                // every 15 seconds, as a fallback for missed messages.
                if (Mtd.MESExist)
                {
                    dr = new DR();
                    // Message types other than WorkOrder are ignored. The handler may be raised
                    // from a non-UI thread; WorkOrderSechdule_Refresh allows that because it
                    // routes all its control updates through the dispatcher.
                    dr.GetMessage += (mt) =>
                    {
                        if (mt == TcpTxRx.Function.MessageType.WorkOrder)
                        {
                            WorkOrderSechdule_Refresh();
                        }
                    };

                    // A second endless loop on the thread pool, next to the clock task. It is
                    // started only on MES machines, so without MES the schedule changes only
                    // through events and ss.
                    Task task1 = new Task(() =>
                    {
                        for (; ; )
                        {
                            // Sleeps before the first refresh, so the first poll comes 15 seconds
                            // after load. That does not matter here because the load task above
                            // already refreshed once.
                            Thread.Sleep(15000);
                            // Called with no argument, so objs is null. The refresh redraws the
                            // schedule but never pushes a batch back to ss from this loop.
                            WorkOrderSechdule_Refresh();
                        }
                    });
                    task1.Start();
                }

                try
                {
                    // Subscribing is wrapped separately so a failure shows a message box and the
                    // rest of the setup still runs.
                    if (Mtd.UseModbusInterface)
                    {
                        // A method group that has an optional parameter can convert only to a
                        // delegate that supplies that parameter, so this event passes a value into
                        // objs. Of the callers shown in this window, it is the only one that can
                        // make the refresh push the current batch with true.
                        AutoScale.Business.ModbusServer.CustomFunCodeRefreshWOEvent += WorkOrderSechdule_Refresh;
                    }
                }
                catch (Exception ex)
                {
                    // Only the message text is shown, not the stack trace, and nothing is logged.
                    // The setup then goes on to parse MachineType.
                    MessageBox.Show(ex.Message);
                }

                // int.Parse throws on an empty or non-numeric MachineType. The outer catch then
                // logs it and aborts the whole setup, including the creation of ss.
                int scaleType = int.Parse(SysteSetting.MachineType);   //A槽B槽   1       尾槽 2 

                // EachScaleBucketNum is 1 when FunctionType is 1 and 2 for any other value. The
                // Init methods use it to choose between one and two tank rows and to number
                // buckets. For example, the scale in column 4 shows bucket 4 in the one-row
                // layout, or buckets 7 and 8 in the two-row layout.
                opcSystemSetting = new SystemSetting()
                {
                    ScaleNum = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum,
                    Scale2Num = AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num,
                    MachineNum = AutoScale.Business.Common.SystemClass.SysteSetting.MachineNum,
                    EachScaleBucketNum = AutoScale.Business.Common.SystemClass.SysteSetting.FunctionType == 1 ? 1 : 2, // 每料斗对应的桶数，默认为2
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
                    OperatorID = UserAuthority.Common.Mtd.UserName,
                    RepairState = AutoScale.Business.Common.SystemClass.SysteSetting.RepairState,
                    LastScaleNoCheck = AutoScale.Business.Common.SystemClass.SysteSetting.LastScaleNoCheck,
                    isAutoCheckScale = AutoScale.Business.Common.SystemClass.SysteSetting.isAutoCheckScale,
                    ShowPartName = AutoScale.Business.Common.SystemClass.SysteSetting.ShowPartName,
                    AutoCheckScaleTolerance = AutoScale.Business.Common.SystemClass.SysteSetting.AutoCheckScaleTolerance,
                };

                // A single machine has no tail section. Rows 1, 2, 5 and 6 of GridTWBody collapse
                // to zero stars, so only the main tanks, the batch row and the alarm strip take
                // space.
                if (SysteSetting.MachineNum == 1)
                {
                    // Indexes 1, 2, 5 and 6 assume that GridTWBody is declared in XAML with at
                    // least seven rows. A shorter row list throws here, and the outer catch then
                    // ends the rest of the setup.
                    this.GridTWBody.RowDefinitions[1].Height =new GridLength(0,GridUnitType.Star) ;
                    this.GridTWBody.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Star);

                    this.GridTWBody.RowDefinitions[5].Height = new GridLength(0, GridUnitType.Star);
                    this.GridTWBody.RowDefinitions[6].Height = new GridLength(0, GridUnitType.Star);

                    // The grids are filled only after ss exists. The Init methods bind tank cells
                    // only when ss is not null, so this order must stay.
                    ss = new ASFAB(opcSystemSetting);

                    // The tank grid is built first and the batch row second. Both read
                    // opcSystemSetting.EachScaleBucketNum and MachineNum, which were built just
                    // above.
                    InitLoadABucket();
                    InitLoadWoABatch();
                }
                else
                {

                    // Every MachineNum other than exactly 1, including 0, takes this branch,
                    // because only the value 1 selects ASFAB.
                    ss = new DSFAB(opcSystemSetting);
                    // The D variants build both the main section and the tail section without
                    // checking MachineNum. The A variants check MachineNum before adding any tail
                    // cells.
                    InitLoadDBucket();
                    InitLoadDWoBatch();
                }

                // Handlers are attached after the grids are built. A work-order event raised
                // during construction of ss would not reach this window.
                ss.WorkOrderChange += ss_WorkOrderChange;
                // ss asks for a manual formula through this event. ss_FormualToChoose opens the
                // picker and writes the choice back into ss.
                ss.FormualToChoose += ss_FormualToChoose;

                ss.RepairStateChange += ss_RepairStateChange;    //补料放料    页面切换
                ss.RepairStateProcessChange += ss_RepairStateProcessChange;   //补料放料
                // Keeps RealTimeValue.CurrentWorkOrderNo in step with ss, so the schedule refresh
                // can find the row of the current order.
                ss.WorkOrderBatchChange += ss_WorkOrderBatchChange;

                // Both bucket grids share one DataContext, and so do both batch grids. Their cells
                // bind by path, such as TankNotify_NO_05 or WoBatchNotify_NO_12, to locate their
                // own slot.
                btnRun.DataContext = ss.MachineRealTime;
                // The second run button follows MachineRealTime_02. That is a separate live-state
                // object from the one behind btnRun and FunBtn.
                btnRun_2.DataContext = ss.MachineRealTime_02;

                // The barcode text follows ss.BarcodeNotify from here on.
                Barcode.DataContext = ss.BarcodeNotify;

                //料斗 stock
                GridABucketBody.DataContext = ss.TanksRealTime;
                GridTBucketBody.DataContext = ss.TanksRealTime;

                //加工工单加工批次数据
                GridAWoBatchBody.DataContext = ss.WoBatchsRealTime;
                GridTWoBatchBody.DataContext = ss.WoBatchsRealTime;

                //手自动模式及手动功能按钮
                FunBtn.DataContext = ss.MachineRealTime;

                //报警信息
                ErrorMsg.DataContext = ss.Alarm;

            }
            catch (Exception ex)
            {
                // Logged as a configuration error. The window stays open with whatever part of the
                // setup finished before the exception.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }
        }

        /// <summary>
        /// 当前料斗的加工工单和批次发生变化
        /// </summary>
        /// <param name="workOrderNo"></param>
        /// <param name="Batch"></param>
        private void ss_WorkOrderBatchChange(string workOrderNo, int Batch)
        {
            try
            {
                // Stores the current order and batch in shared RealTimeValue.
                // WorkOrderSechdule_Refresh compares schedule rows against CurrentWorkOrderNo to
                // decide whether to push the batch back to ss.
                RealTimeValue.CurrentWorkOrderNo = workOrderNo;
                // CurrentBatch is stored together with the order, but the schedule refresh in this
                // window reads only CurrentWorkOrderNo.
                RealTimeValue.CurrentBatch = Batch;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }


        }

        /// <summary>
        /// 选择手动配方
        /// </summary>
        /// <param name="obj"></param>
        private void ss_FormualToChoose(object obj)
        {
            try
            {
                // Maps the chosen formula parameter onto the model that ss writes. ConduitNo
                // reuses BucketNo as given.
                AutoScale.Forms.frm_ManualChooseFormula frm = new AutoScale.Forms.frm_ManualChooseFormula();
                // Each time the dialog raises FormulaChoosed, a new FormulaDetailModel is built
                // and written to ss at once. This window keeps no copy of the choice.
                frm.FormulaChoosed += (FormulaEntryParamModel fe) =>
                {
                    FormulaDetailModel fm = new FormulaDetailModel();
                    // The parameter record's ParamID becomes the model ID, and its FormulaCode
                    // becomes FormulaNo.
                    fm.ID = fe.ParamID;
                    fm.FormulaNo = fe.FormulaCode;
                    fm.BucketNo = fe.BucketNo;
                    fm.ConduitNo = fm.BucketNo;
                    fm.MaterialNo = fe.MaterialNo;

                    // Field names differ between the two models: MaterialWeight becomes SetValue,
                    // Inching becomes Inch and DropDiff becomes Drop. Speed1 to Speed3 and
                    // Tolerance copy across under the same names.
                    fm.SetValue = fe.MaterialWeight;
                    fm.Speed1 = fe.Speed1;
                    fm.Speed2 = fe.Speed2;
                    fm.Speed3 = fe.Speed3;
                    fm.Inch = fe.Inching;
                    fm.Drop = fe.DropDiff;
                    fm.Tolerance = fe.Tolerance;
                    // ConduitSerialNo is the last two characters of BucketNo read as a number. For
                    // example, "B07" gives 7 and "12" gives 12. An empty BucketNo gives 0. A
                    // BucketNo of one character is read whole.
                    fm.ConduitSerialNo = int.Parse(string.IsNullOrEmpty(fm.BucketNo) ? "0" : Math.Ceiling(decimal.Parse(fm.BucketNo.Substring(Math.Max(0, fm.BucketNo.Length - 2)))).ToString());

                    // The handler fires while the dialog is open. ss is checked again here because
                    // this runs inside a callback.
                    if (ss != null)
                    {
                        // If ss was never created, the choice is dropped without any message to
                        // the operator.
                        ss.ONS_ManualFormulaWrite(fm);
                    }
                };

                // Modal, so an exception thrown by the FormulaChoosed handler during the dialog
                // reaches the catch below.
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }


        }

        /// <summary>
        /// 工单切换
        /// </summary>
        /// <param name="workOrderNo"></param>
        void ss_WorkOrderChange(string workOrderNo)
        {
            // The workOrderNo argument is not used. The whole schedule is reloaded from the
            // database, and because no flag is passed, no batch is pushed back to ss.
            WorkOrderSechdule_Refresh();
        }

        /// <summary>
        /// 启用
        /// </summary>
        private bool ct_LicenseEvent()
        {
            try
            {
                // Any exception from the dongle check counts as no licence, so Run is refused
                // rather than crashing.
                EncryptDogMtd dog = new EncryptDogMtd();
                // The check runs first, and its result is then read from EncryptDogState, so these
                // two calls must stay in this order.
                dog.WORunEncryptDogCheck();
                return dog.EncryptDogState;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 暂停、复位
        /// </summary>
        /// <param name="sRun"></param>
        private void ccSRun_ccClick(SRunEnum sRun)
        {
            try
            {
                switch (sRun)
                {
                    // Run starts the machine only when the latch is armed and the dongle check
                    // passes. Both conditions are checked before ss is asked to run.
                    case SRunEnum.Run: // 启用
                        if (ss != null)
                        {
                            // ResetComplete acts as a one-shot latch. It is cleared before the
                            // dongle check, so a second Run click in the meantime does nothing.
                            if (ss.MachineRealTime.ResetComplete)
                            {
                                ss.MachineRealTime.ResetComplete = false;
                                // If the dongle check fails, ResetComplete stays false. Further
                                // Run clicks then do nothing until a run-state change rearms the
                                // latch through btnRun_ccRunStateChange.
                                if (ct_LicenseEvent())
                                {
                                    bool ret = ss.ONSystemRun();
                                    if (!ret)
                                    {
                                        // A refused start rearms the latch at once, so the
                                        // operator can press Run again without waiting for a state
                                        // change.
                                        ss.MachineRealTime.ResetComplete = true;
                                    }
                                }
                            }
                        }
                        break;
                    case SRunEnum.Obstruct: // 手动
                        if (ss != null)
                        {
                            //手动界面
                            ss.ONShowManual();
                        }
                        break;
                    // The restart is sent immediately. FunBtn_ClickReset sends the same call, but
                    // only after a Yes/No prompt.
                    case SRunEnum.Reset: // 复位
                        if (ss != null)
                        {
                            ss.OnS_SystemRestart();
                        }
                        break;
                    // Pause and Continued share ONS_Pause: true pauses and false resumes.
                    case SRunEnum.Pause: // 暂停
                        if (ss != null)
                        {
                            ss.ONS_Pause(true);
                        }
                        break;
                    case SRunEnum.Continued: // 继续
                        if (ss != null)
                        {
                            ss.ONS_Pause(false);
                        }
                        break;
                    // Halt is accepted and ignored.
                    case SRunEnum.Halt: // 停止
                        break;
                }

            }
            catch (Exception ex)
            {
                // Unlike most handlers here, failures are shown to the operator instead of being
                // logged.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 工单加工排程数据刷新
        /// </summary>
        private void WorkOrderSechdule_Refresh(string WorkOrderNo, int Batch)
        {
            // Passes false. Only the parameterless overload, when called with true, pushes a batch
            // with true.
            if (ss != null)
                ss.UpdateWorkOrderBatch(WorkOrderNo, Batch, false);
        }


        /// <summary>
        /// 工单加工排程数据刷新
        /// </summary>
        /// <param name="objs"></param>
        private void WorkOrderSechdule_Refresh(object objs = null)
        {

            // Can be called from background tasks, MES callbacks and the Modbus event. The
            // database read runs on the calling thread, and all control updates go through
            // GWoSchedule's dispatcher.
            try
            {

                // Each failed call shows a modal box on the UI thread. With the 15-second poll
                // active, a lost connection raises the box again on every tick.
                if (Mtd.DatabaseConnectionOK == false)
                {
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }
                B_MainForm b_mainform = new B_MainForm();
                // GetWorkOrderList returns the schedule as a DataTable. The code below reads the
                // WorkOrderNo, BatchNum, FormulaName or FormulaCode, and OrderState columns by
                // name, so a result without them throws inside the dispatched block and is logged
                // there.
                DataTable dt = b_mainform.GetWorkOrderList();

                // Rows are capped at 6. Each index is used as a child position in GWoSchedule,
                // which declares four ucWoSchedule rows.
                int showNum = dt.Rows.Count > 6 ? 6 : dt.Rows.Count;

                // Invoke is synchronous, so the calling thread waits for the redraw to finish. The
                // DataTable and showNum, computed on the calling thread, are captured by the
                // lambda.
                GWoSchedule.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        // Every row is blanked first, so rows beyond the new result count do not
                        // keep old work orders.
                        for (int i = 0; i < this.GWoSchedule.Children.Count; i++)
                        {
                            // The cast assumes every child of GWoSchedule is a ucWoSchedule. Any
                            // other child throws here, and the inner catch logs it before the fill
                            // loop runs.
                            UserControls.ucWoSchedule am
                                = (UserControls.ucWoSchedule)this.GWoSchedule.Children[i];
                            am.C0Text = string.Empty;
                            am.C1Text = string.Empty;
                            am.C2Text = string.Empty;
                            am.C3Text = string.Empty;
                            // BindData is called after the four texts change, both here and in the
                            // fill loop below. Each row is therefore rebound once in the blanking
                            // pass and once more if it gets data.
                            am.BindData();
                        }

                        int len;

                        // Rows are filled in query order: the first DataTable row goes into the
                        // first child and gets 1 in C0Text, the second gets 2, and so on.
                        for (int i = 0; i < showNum; i++)
                        {
                            UserControls.ucWoSchedule am
                               = (UserControls.ucWoSchedule)this.GWoSchedule.Children[i];

                            am.C0Text = (i + 1).ToString();
                            am.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                            // BatchNum is shown exactly as it comes from the database. The same
                            // column is parsed as an integer further down, and only for the row of
                            // the current order.
                            am.C2Text = dt.Rows[i]["BatchNum"].ToString();
                            // Mtd.ShowFormulaName decides the fourth column. It shows the formula
                            // name, or blank when the database has none, or otherwise the formula
                            // code.
                            if (Mtd.ShowFormulaName)
                            {
                                am.C3Text = dt.Rows[i]["FormulaName"] != DBNull.Value ?
                                    dt.Rows[i]["FormulaName"].ToString() : string.Empty;
                            }
                            else
                            {
                                // DBNull.Value.ToString() returns an empty string, so a null
                                // FormulaCode also shows as blank, even without the explicit check
                                // used for FormulaName.
                                am.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                            }



                            // The order number and the formula text are padded to the same length
                            // so the two columns line up. For example, "WO12" and "F1234567" both
                            // become 8 characters.
                            len = am.C1Text.Length > am.C3Text.Length ? am.C1Text.Length : am.C3Text.Length;
                            am.C1Text = am.C1Text.PadRight(len, ' ');
                            am.C3Text = am.C3Text.PadRight(len, ' ');

                            // Any OrderState other than 1, 2 or 3 keeps whatever colour the
                            // control already has.
                            switch (dt.Rows[i]["OrderState"].ToString())
                            {
                                case "3":
                                    am.TbColor = UserControls.uc.WoScheduleColor.Finished;
                                    break;
                                case "2":
                                    am.TbColor = UserControls.uc.WoScheduleColor.Running;
                                    break;
                                case "1":
                                    am.TbColor = UserControls.uc.WoScheduleColor.Waiting;
                                    break;
                            }

                            am.BindData();


                            // Has its own try so one bad BatchNum on the current row does not stop
                            // the remaining rows from drawing.
                            try
                            {
                                // Pushes a batch to ss only for the row matching the current
                                // order, and only when the caller passed true.
                                if (dt.Rows[i]["WorkOrderNo"].ToString() ==
                                    AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentWorkOrderNo)
                                    if (objs != null && Convert.ToBoolean(objs))
                                        if (ss != null)
                                            ss.UpdateWorkOrderBatch(dt.Rows[i]["WorkOrderNo"].ToString(),
                                                Convert.ToInt32(dt.Rows[i]["BatchNum"].ToString()), true);
                            }
                            catch (Exception ex)
                            {
                                // Logged as CONFIGURATION, while the surrounding failures are
                                // logged as ERROR. The loop then carries on with the next row.
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        // Catches failures inside the dispatched block, such as a bad cast or a
                        // missing column, and logs them on the UI thread before Invoke returns.
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                    }
                }));
            }
            catch (Exception ex)
            {
                // Catches failures outside the dispatched block, mainly from the database query.
                // Because of this, the endless MES poll loop that calls this method keeps running
                // after an error.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }


        }

        /// <summary>
        /// Menu codes arrive from OnMenuAfterMenuClick. Unknown codes are ignored.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            // Each case calls into ss only when it exists. Before Window_Loaded creates ss, these
            // menu items do nothing.
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    if (ss != null)
                    {
                        // The whole action is handed to ss.GetMaterialTank; this window adds
                        // nothing before or after it.
                        ss.GetMaterialTank();
                    }
                    break;
                case "FactoryParaConf":  // 工厂参数设置
                    if (ss != null)
                    {
                        // The factory, system and bucket-parameter config calls all pass the
                        // current UserAuthority language and the word-code groups loaded by
                        // LoadDeviceXml. Both values are read at the moment of the click.
                        ss.ONS_ShowFactoryConfig(UserAuthority.Common.Mtd.Language, LoadDeviceXml.listWordCodeGroupModels);
                    }

                    break;
                case "BucketStock": //进料罐存罐调整
                    if (ss != null)
                    {
                        // Called with false. There is no other call to ONS_GetMaterialStock in
                        // this window.
                        ss.ONS_GetMaterialStock(false);
                    }
                    break;
                case "UserLogin":  //用户登录
                    // After a login only the function-button states are refreshed. The rights
                    // themselves come through deleg1.
                    FunBtn.SetButtonStatus();
                    break;
                case "SystemConfig":  //系统参数设置
                    if (ss != null)
                    {
                        ss.ONS_ShowSystemConfig(UserAuthority.Common.Mtd.Language, LoadDeviceXml.listWordCodeGroupModels);
                    }

                    break;
                case "BucketParamConf":   //料斗参数设置
                    if (ss != null)
                    {
                        ss.ONS_ShowBucketParamConfig(UserAuthority.Common.Mtd.Language, LoadDeviceXml.listWordCodeGroupModels);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Left empty; language changes are handled in OnChangeLanguage.
        /// </summary>
        private void Menu1_ChangeLang(string MenuCode)
        {
        }

        /// <summary>
        /// 复位
        /// </summary>
        private void FunBtn_ClickReset()
        {
            try
            {
                // Prompt texts come from application resources by key, so a missing key throws and
                // is logged.
                if (MessageBox.Show(Application.Current.FindResource("A0048").ToString()//"确定要执行复位"
                    + "?", Application.Current.FindResource("A0049").ToString()//"询问"
                    , MessageBoxButton.YesNo, MessageBoxImage.Question)
                    == MessageBoxResult.Yes)
                {
                    // The prompt appears even when ss is null. Answering Yes then does nothing.
                    if (ss != null)
                    {


                        // A reset is sent in every run state except Halt.
                        switch (btnRun.RunState)
                        {
                            case SRunEnum.Run:
                            case SRunEnum.Obstruct:
                            case SRunEnum.Reset:
                            case SRunEnum.Pause:
                            case SRunEnum.Continued:
                                // The same restart that the Reset case of ccSRun_ccClick sends,
                                // but here only after the Yes answer above.
                                ss.OnS_SystemRestart();
                                break;
                            case SRunEnum.Halt:
                                break;

                        }
                    }

                }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 系统切换
        /// </summary>
        private void FunBtn_AutoManualMode()
        {
            // Nothing happens before ss exists. The toggle reads btnRun.RunState rather than any
            // state inside ss, so the state the button shows decides the direction.
            if (ss != null)
            {
                // Toggles the mode based on the button's current state. In Reset, Pause, Continued
                // or Halt nothing happens.
                switch (btnRun.RunState)
                {
                    // The argument is the opposite of the state shown: Run sends false and
                    // Obstruct sends true.
                    case SRunEnum.Run: // 手动状态
                        ss.ONS_SystemAM(false); //自动化状态
                        break;
                    case SRunEnum.Obstruct: // 自动状态
                        ss.ONS_SystemAM(true); // 手动状态
                        break;
                    case SRunEnum.Reset: //复位状态
                        break;
                    case SRunEnum.Pause: //暂停状态
                        break;
                    case SRunEnum.Continued://继续状态
                        break;
                    case SRunEnum.Halt://停止状态
                        break;
                }
            }

        }

        /// <summary>
        /// 机台功能按钮（工单切换   工单结束）
        /// </summary>
        /// <param name="obj"></param>
        private void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {
                string wo_no = string.Empty;  //当前工单
                int batch = 0;          //当前加工批次

                // The command string comes from the function buttons. Unknown values do nothing.
                switch (obj.ToString())
                {
                    // Both cases read the running order from ss.CurrentWorkOrder and stop with an
                    // alarm box when the order number is empty. Only this case first asks
                    // B_MainForm whether the queue may be jumped.
                    case "WO_Switch":   //工单切换
                        B_MainForm b_mainform = new B_MainForm();
                        // Switching is refused while CanJumpOrderQueue is false, before any state
                        // is read from ss.
                        if (!b_mainform.CanJumpOrderQueue())   //机器运行不允许切换工单
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();
                            return;
                        }

                        // The order and batch are read from ss.CurrentWorkOrder, not from
                        // RealTimeValue, and only after the queue check has passed.
                        wo_no = ss.CurrentWorkOrder.WorkOrderNo;
                        batch = ss.CurrentWorkOrder.CurrentBatch;

                        // An empty order number means nothing is running, so there is nothing to
                        // switch or end.
                        if (string.IsNullOrEmpty(wo_no))     //无工单加工 无需结束
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }

                        // Only an explicit No stops here. A Yes/No box offers no other result.
                        if (MessageBox.Show(Application.Current.FindResource("A0046").ToString()//"确定要执行强制结束"
                            + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;

                        // A switch passes false, then marks the order as jumped in the database,
                        // so the order stays in the schedule.
                        ss.UpdateWorkOrderBatch(wo_no, batch, false);
                        // Runs after ss has been updated. If this database call throws, the catch
                        // below logs the error and the success box is not shown.
                        b_mainform.UpdateJumpState(wo_no);

                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()//"强制结束成功"
                            ).ShowDialog();
                        break;
                    case "WO_Ending":     //工单结束

                        // WO_Ending does not make the CanJumpOrderQueue check that guards a
                        // switch, so an order can be ended while a switch would be refused.
                        wo_no = ss.CurrentWorkOrder.WorkOrderNo;
                        batch = ss.CurrentWorkOrder.CurrentBatch;

                        if (string.IsNullOrEmpty(wo_no))     //无工单加工 无需结束
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();
                            return;
                        }

                        if (MessageBox.Show(Application.Current.FindResource("A0046").ToString()//"确定要执行强制结束"
                            + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;

                        // Ending sets the target batch count to the batch now running, which
                        // closes the order at its current batch. For example, an order stopped in
                        // batch 3 of 10 gets a target of 3.
                        WorkOrderModel model_cur = new WorkOrderModel()
                        {
                            WorkOrderNo = wo_no,
                            TargetBatchNum = batch,
                        };

                        // Only WorkOrderNo and TargetBatchNum are set on the model. Every other
                        // property keeps its default when the model is passed to UpdateWorkOrder.
                        AutoScale.BLL.Forms.B_WorkOrder sys_workorder = new AutoScale.BLL.Forms.B_WorkOrder();
                        sys_workorder.UpdateWorkOrder(model_cur);

                        // Passes true, unlike a switch, then refreshes the shared order list.
                        ss.UpdateWorkOrderBatch(wo_no, batch, true);

                        B_MainForm.RefreshWorkOrderList();

                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()//"强制结束成功"
                            ).ShowDialog();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }
        }


        /// <summary>
        /// Calling Shutdown explicitly ends the application, whatever ShutdownMode is set to.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Closing this window ends the whole application.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Decides whether the program may exit. It refuses while the machine is busy, asks for
        /// confirmation, then disconnects the server and ends the process itself.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            try
            {
                // If ss was never created, the window closes without any prompt or server
                // disconnect.
                if (ss != null)
                {
                    // Exit is blocked while the machine is ready, measuring or paused.
                    if ((ss.MachineRealTime.Ready || ss.MachineRealTime.Measurement)
                        || ss.MachineRealTime.Pause)
                    {
                        MessageBox.Show(Application.Current.FindResource("A0050").ToString()//"当前状态无法退出程序"
                            );
                        // Setting Cancel keeps both the window and the process running.
                        e.Cancel = true;
                        return;
                    }

                    MessageBoxResult msg_result = MessageBox.Show(Application.Current.FindResource("A0051").ToString()//"确定要执行退出系统"
                    + "?",
                  Application.Current.FindResource("A0049").ToString()//"询问"
                  , MessageBoxButton.YesNo, MessageBoxImage.Question);

                    // Any answer other than Yes keeps the window open.
                    if (msg_result != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // The server is disconnected before Environment.Exit, because Exit ends the
                    // process without running later handlers.
                    OPC.MicroScale.Business.Common.SystemManage.SystemClass.OPCSystemSetting.DisConnectServer();
                    // Exit code 0. The process stops here instead of letting the window finish its
                    // normal close.
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from DisConnectServer, is only logged. Because
                // e.Cancel was not set on that path, the window then closes normally.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }
        }

        /// <summary>
        /// 料斗点击，配方参数修改
        /// </summary>
        /// <param name="BucketNO"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="obj"></param>
        void ccTank_ccClick(string BucketNO, string WorkOrderNo, object obj)
        {
            try
            {
                // Empty bucket or order numbers, as on placeholder or unbound cells, open nothing.
                // A non-numeric bucket number throws in int.Parse and is only logged.
                if (string.IsNullOrWhiteSpace(BucketNO))
                    return;
                // Parsing happens before the work-order check, so a non-numeric bucket number
                // throws even when the order number is empty.
                int nBucketNO = int.Parse(BucketNO);

                if (string.IsNullOrWhiteSpace(WorkOrderNo))
                    return;

                if (ss == null)
                    return;

                // Opens the parameter editor for this order and bucket only. The editor is modal,
                // so this handler waits until it closes.
                frm_ModifyParameter frm_mp = new frm_ModifyParameter(WorkOrderNo, nBucketNO);
                // After parameters are saved, ss reloads them for that order.
                frm_mp.FinishUpdate += (object obj1) =>
                {
                    // Reloads the parameters of the whole order, not just those of the clicked
                    // bucket.
                    ss.UpdateWorkOrderParameter(WorkOrderNo);
                };
                frm_mp.ShowDialog();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }
        }


        /// <summary>
        /// 后台加载菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                // Skipped in the designer because logging in and loading menus need a running
                // system.
                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    B_Api b_api = new B_Api();
                    // deleg1 serves both as the auth-check and the auth-init callback, so the
                    // button rights are reapplied on both.
                    b_api.SetFormAuthCheckDelegentEvent(new D_Api.DelegEvent(deleg1));
                    b_api.SetFormAuthInitDelegentEvent(new D_Api.DelegEvent(deleg1));
                    // GetMenu is called only after MenuLoad and Login have run. When it returns
                    // null for a code, that item's visibility is left unchanged.
                    Menu1.MenuLoad();
                    b_api.Login();

                    MenuItem menu_formulaconf = b_api.GetMenu("M007");

                    if (menu_formulaconf != null)
                    {
                        // M007 is shown only with foolproofing on; M041 is shown only with it off.
                        menu_formulaconf.Visibility = !Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;

                    }

                    MenuItem menu_otheropmaterial = b_api.GetMenu("M041");
                    if (menu_otheropmaterial != null)
                    {
                        menu_otheropmaterial.Visibility = Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                    }

                    MenuItem menu_barcodePrint = b_api.GetMenu("M073");
                    if (menu_barcodePrint != null)
                    {
                        // M073 follows the barcode-printing setting.
                        menu_barcodePrint.Visibility = Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }

            catch (Exception ex)
            {
                // Shows the full exception text, including the stack trace, instead of logging it.
                MessageBox.Show(ex.ToString());
            }
        }

        //权限传过来的值
        void deleg1(string[] p)
        {
            try
            {
                // The empty catch at the end swallows any failure. Buttons already set keep their
                // new state, and the rest keep their old one.
                B_Api b_api = new B_Api();
                // The button rights come from the auth entries under menu M037: Reset, Switch and
                // Finish each enable one button. A missing entry disables that button.
                List<AuthModel> list = b_api.GetAuthByMenuNo("M037");

                // deleg1 can run before Window_Loaded has built opcSystemSetting. In that case
                // only the operator update is skipped, and the buttons are still set.
                if (opcSystemSetting != null)
                {
                    opcSystemSetting.OperatorID = UserAuthority.Common.Mtd.UserName;
                }

                bool isAu = false;

                // Three separate passes go over the same list, one per button, and each stops at
                // its first match.
                foreach (AuthModel item in list)
                {
                    // AuthNo is trimmed before the comparison, so padded values still match. The
                    // comparison is case-sensitive, so "reset" would not match "Reset".
                    if (item.AuthNo.Trim() == "Reset")
                    {
                        isAu = true;
                        break;
                    }
                }
                this.FunBtn.ImgReset.IsEnabled = isAu;

                // The flag is cleared before each search, so a match for one button cannot carry
                // over and enable the next one.
                isAu = false;
                foreach (AuthModel item in list)
                {
                    if (item.AuthNo.Trim() == "Switch")
                    {
                        isAu = true;
                        break;
                    }
                }
                this.FunBtn.ImgChaDan.IsEnabled = isAu;

                isAu = false;
                foreach (AuthModel item in list)
                {
                    if (item.AuthNo.Trim() == "Finish")
                    {
                        isAu = true;
                        break;
                    }
                }
                this. FunBtn.ImgEnd.IsEnabled = isAu;

            }
            catch
            {
            }
        }

        //后台加载菜单
        void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth)
        {
            // Passed straight to the base window's handling; nothing in this class depends on the
            // menu code here.
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }

        //语言切换
        protected override void OnChangeLanguage(string LanguageCode)
        {
            // The menu is relabelled first. ss is asked to change its language only if it exists.
            Menu1._changeLanguage(LanguageCode);
            if (ss != null)
            {
                ss.ONL_ChangeLanguage();
            }
        }

        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // Menu clicks coming from the base window land in Menu1_AfterMenuClick, which
            // dispatches them by code.
            Menu1_AfterMenuClick(MenuCode);
        }

        protected override void OnChangePrintSetting(bool IsPrint)
        {
            // Throws if print settings change before opcSystemSetting is built in Window_Loaded.
            opcSystemSetting.IsPrint = IsPrint;
        }


        //绑定F8事件
        void SomeCommandAction(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The command's Text tells the commands apart. Only F8 is bound, and it opens manual
            // barcode entry.
            switch (((RoutedUICommand)(e.Command)).Text)
            {
                // The command is matched by its Text "F8", so changing that Text would stop this
                // case from ever running.
                case "F8":
                    ManualBarcode frm = new ManualBarcode();
                    // Whatever the dialog reports through manualBarcodeComplete goes straight to
                    // ss.ManualQueryBarcode. This window never sees the value.
                    frm.manualBarcodeComplete += new ManualBarcode.ManualBarcodeComplete(ss.ManualQueryBarcode);
                    // Modal, so this handler returns only after the dialog has closed.
                    frm.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        #region 界面初始化

        /// <summary>
        /// Builds the tank grids for the multi-machine DSFAB layout. Column 0 of each grid is a
        /// header cell, and scale columns start at 1. With two buckets per scale each grid has two
        /// rows.
        /// </summary>
        void InitLoadDBucket()
        {
            // Failures are logged and leave the grid partly built. Window_Loaded still goes on to
            // attach events and DataContexts afterwards.
            try
            {
                #region 初始化料斗界面

                // Column 0 holds a caption cell for each row. Its texts come from resources, not
                // from ss.
                ccTank bucket1 = new ccTank();

                // SetResourceReference works like a DynamicResource, so the header captions follow
                // resource changes such as a language switch without rebuilding the grid.
                bucket1.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                // Mtd.ShowPartName picks the material-name caption or the material-code caption,
                // matching the MaterialName or MaterialNo bindings chosen for the scale cells
                // below.
                if (Mtd.ShowPartName)
                    bucket1.SetResourceReference(ccTank.MaterialNoProperty, "MaterialName");
                else
                    bucket1.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                bucket1.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");

                // CornerRadius runs top-left, top-right, bottom-right, bottom-left, and Thickness
                // runs left, top, right, bottom. The header has no right outer border and the
                // scale cells have no left one, so neighbours do not draw a doubled line; only the
                // header's left edge and the last column's right edge get 2.
                bucket1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                bucket1.OutsideThickness = new Thickness(2, 2, 0, 2);
                bucket1.InsideCornerRadius = new CornerRadius(1.5);
                bucket1.InsideThickness = new Thickness(2, 2, 1, 2);

                Grid.SetColumn(bucket1, 0);
                Grid.SetRow(bucket1, 0);
                this.GridABucketBody.Children.Add(bucket1);
                // Row and column definitions are added alongside the cells. Each cell is placed by
                // explicit index, so the definitions must exist for it to land in the right place.
                this.GridABucketBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                this.GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                // With two buckets per scale, each grid gets a second row. With one bucket per
                // scale, the grids keep a single row.
                if (opcSystemSetting.EachScaleBucketNum == 2)
                {
                    // In the two-bucket layout the upper cell's bottom border and the lower cell's
                    // top border are each 1, so together they match the other edges' 2.
                    bucket1.OutsideThickness = new Thickness(2, 2, 0, 1);

                    // Caption cell for the lower bucket row. It uses the same resource captions as
                    // the one above.
                    ccTank bucket2 = new ccTank();

                    bucket2.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                    if (Mtd.ShowPartName)
                        bucket2.SetResourceReference(ccTank.MaterialNoProperty, "MaterialName");
                    else
                        bucket2.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                    bucket2.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");

                    bucket2.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    bucket2.OutsideThickness = new Thickness(2, 1, 0, 2);
                    bucket2.InsideCornerRadius = new CornerRadius(1.5);
                    bucket2.InsideThickness = new Thickness(2, 2, 1, 2);

                    Grid.SetColumn(bucket2, 0);
                    Grid.SetRow(bucket2, 1);
                    this.GridABucketBody.Children.Add(bucket2);
                    // The second row definition is added only here, so the Grid.SetRow(..., 1)
                    // calls in the scale loop below have a row to go into.
                    this.GridABucketBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                    // The two-row tank area gets 6 stars instead of 4 so each row keeps its
                    // height.
                    this.GridTWBody.RowDefinitions[0].Height = new GridLength(6, GridUnitType.Star);
                }

                ccTank bucket3 = new ccTank();

                bucket3.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                if (Mtd.ShowPartName)
                    bucket3.SetResourceReference(ccTank.MaterialNoProperty, "MaterialName");
                else
                    bucket3.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                bucket3.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");

                bucket3.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                bucket3.OutsideThickness = new Thickness(2, 2, 0, 2);
                bucket3.InsideCornerRadius = new CornerRadius(1.5);
                bucket3.InsideThickness = new Thickness(2, 2, 1, 2);
                // Yellow outside and blue inside mark every tail cell, header and scale cells
                // alike, so the tail section stands apart from the main section.
                bucket3.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                bucket3.InsideBrush = new SolidColorBrush(Colors.Blue);

                Grid.SetColumn(bucket3, 0);
                Grid.SetRow(bucket3, 0);
                this.GridTBucketBody.Children.Add(bucket3);
                this.GridTBucketBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                this.GridTBucketBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                if (opcSystemSetting.EachScaleBucketNum == 2)
                {
                    // The tail header pair uses the same split as the main pair: 2 on the outer
                    // edges and 1 on each side of the shared edge.
                    bucket3.OutsideThickness = new Thickness(2, 2, 0, 1);

                    ccTank bucket4 = new ccTank();

                    bucket4.SetResourceReference(ccTank.TankNoProperty, "TankNo");
                    if (Mtd.ShowPartName)
                        bucket4.SetResourceReference(ccTank.MaterialNoProperty, "MaterialName");
                    else
                        bucket4.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                    bucket4.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");

                    bucket4.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    bucket4.OutsideThickness = new Thickness(2, 1, 0, 2);
                    bucket4.InsideCornerRadius = new CornerRadius(1.5);
                    bucket4.InsideThickness = new Thickness(2, 2, 1, 2);
                    bucket4.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    bucket4.InsideBrush = new SolidColorBrush(Colors.Blue);

                    Grid.SetColumn(bucket4, 0);
                    Grid.SetRow(bucket4, 1);
                    this.GridTBucketBody.Children.Add(bucket4);
                    this.GridTBucketBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                    // The tail tank area is row 2 of GridTWBody. It gets the same 6 stars as row 0
                    // when it has two rows.
                    this.GridTWBody.RowDefinitions[2].Height = new GridLength(6, GridUnitType.Star);
                }

                #region 再利用料斗
                // Pads the shorter of the two rows so main and tail columns line up. For example,
                // ScaleNum 8 and Scale2Num 10 give minus -2, so the main row gets 2 unbound
                // placeholder columns (8 + 2 = 10).
                int minus = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum
                    - AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num;

                int plus = 0;

                // plus is the padding for the main row. It is 0 whenever the main row already has
                // at least as many scales as the tail row.
                plus = minus >= 0 ? 0 : Math.Abs(minus);
                // Columns 1 to ScaleNum + plus follow the header column. One ColumnDefinition is
                // added per pass, so the grid always has one more column than it has scale
                // columns.
                for (int i = 1; i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus; i++)
                {
                    this.GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    ccTank bucket = new ccTank();
                    // Scale cells start with top and bottom borders only. The last column gets its
                    // right border in the branches below.
                    bucket.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    bucket.OutsideThickness = new Thickness(0, 2, 0, 2);
                    bucket.InsideCornerRadius = new CornerRadius(1.5);
                    bucket.InsideThickness = new Thickness(1, 2, 1, 2);

                    // For example, with 2 buckets per scale, column 3 shows buckets 5 and 6; with
                    // 1 per scale it shows bucket 3.
                    int BucketNo = (i - 1) * opcSystemSetting.EachScaleBucketNum + 1;

                    // No padding on this side, so every column from 1 to ScaleNum is a real scale
                    // cell.
                    if (!(minus < 0))
                    {
                        // The last real column gets a right border of 2 to close the frame. When
                        // the row is padded, the last placeholder gets it instead.
                        if (i == AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                        {
                            bucket.InsideThickness = new Thickness(1, 2, 2, 2);
                            bucket.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }

                        // The lock icon shows only when foolproofing is on. The same rule is
                        // applied to every real tank cell in the grids.
                        bucket.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                        // Set directly rather than bound, so the bucket number still shows on
                        // cells past the binding limit below.
                        bucket.TankNo = BucketNo.ToString();

                        // Window_Loaded creates ss before it calls this method, so on that path
                        // this check passes and the bindings are made.
                        if (ss != null)
                        {
                            // Bindings are made only for the first 24 columns. Cells beyond that
                            // show the number but no live data.
                            if (i <= 24)
                            {
                                // Paths are zero-padded to two digits, so bucket 5 binds to
                                // TankNotify_NO_05.
                                bucket.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo));
                                // Binds to MaterialName or MaterialNo to match the header caption
                                // chosen at the top of this method.
                                if (Mtd.ShowPartName)
                                    bucket.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo));
                                else
                                    bucket.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo));
                                // The remaining bindings use the same TankNotify_NO_xx path, one
                                // member for each ccTank property.
                                bucket.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo));
                                bucket.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo));
                                bucket.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo));
                                bucket.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo));
                                bucket.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo));
                            }
                        }

                        // Only real cells are clickable. Placeholders have no handler and no
                        // bucket number.
                        bucket.ccClick += new ccTank.OnClickEventArgs(ccTank_ccClick);
                    }
                    else
                    {

                        // Padded case. Columns up to ScaleNum are real and get the same setup as
                        // in the branch above; the rest are placeholders.
                        if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                        {
                            bucket.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                            bucket.TankNo = BucketNo.ToString();

                            if (ss != null)
                            {
                                if (i <= 24)
                                {
                                    bucket.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo));
                                    if (Mtd.ShowPartName)
                                        bucket.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo));
                                    else
                                        bucket.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo));
                                    bucket.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo));
                                    bucket.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo));
                                    bucket.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo));
                                    bucket.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo));
                                    bucket.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo));
                                }
                            }

                            bucket.ccClick += new ccTank.OnClickEventArgs(ccTank_ccClick);
                        }
                        else
                        {
                            // Only the last placeholder gets the closing right border, so the
                            // frame ends at the true right edge of the padded row.
                            if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus))
                            {
                                bucket.InsideThickness = new Thickness(1, 2, 2, 2);
                                bucket.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                    }

                    // Column i is used because column 0 holds the header. Row 0 holds the first
                    // bucket of each scale.
                    Grid.SetColumn(bucket, i);
                    Grid.SetRow(bucket, 0);
                    this.GridABucketBody.Children.Add(bucket);

                    // The lower cell of each scale column, built only in the two-bucket layout.
                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        ccTank bucket2 = new ccTank();
                        bucket2.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                        bucket2.OutsideThickness = new Thickness(0, 1, 0, 2);
                        // Adding a second row shrinks the first cell's bottom border to 1 so the
                        // shared edge is not doubled.
                        bucket.OutsideThickness = new Thickness(0, 2, 0, 1);
                        bucket2.InsideCornerRadius = new CornerRadius(1.5);
                        bucket2.InsideThickness = new Thickness(1, 2, 1, 2);

                        // In this branch it is always the even number of the pair. For example,
                        // column 3 holds bucket 5 above and bucket 6 below.
                        int BucketNo_ = (i - 1) * opcSystemSetting.EachScaleBucketNum + 2;

                        if (!(minus < 0))
                        {
                            if (i == AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                            {
                                bucket2.InsideThickness = new Thickness(1, 2, 2, 2);
                                // The last real column closes the frame on both of its cells,
                                // while the shared edge between them stays at 1.
                                bucket.OutsideThickness = new Thickness(0, 2, 2, 1);
                                bucket2.OutsideThickness = new Thickness(0, 1, 2, 2);
                            }

                            bucket2.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                            // The lower cell shows its own number, so a column reads, for example,
                            // 5 over 6.
                            bucket2.TankNo = BucketNo_.ToString();

                            if (ss != null)
                            {
                                if (i <= 24)
                                {
                                    bucket2.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo_));
                                    if (Mtd.ShowPartName)
                                        bucket2.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo_));
                                    else
                                        bucket2.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo_));
                                    bucket2.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo_));
                                    bucket2.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo_));
                                    bucket2.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo_));
                                    bucket2.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo_));
                                    bucket2.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo_));
                                }
                            }

                            // Both cells of a real column open the same parameter editor, each
                            // passing its own bucket number.
                            bucket2.ccClick += new ccTank.OnClickEventArgs(ccTank_ccClick);
                        }
                        else
                        {
                            // Padded main row: lower cells up to ScaleNum are real; the later ones
                            // stay as unnumbered, unbound placeholders.
                            if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                            {
                                bucket2.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                                bucket2.TankNo = BucketNo_.ToString();

                                if (ss != null)
                                {
                                    if (i <= 24)
                                    {
                                        bucket2.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo_));
                                        if (Mtd.ShowPartName)
                                            bucket2.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo_));
                                        else
                                            bucket2.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo_));
                                        bucket2.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo_));
                                        bucket2.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo_));
                                        bucket2.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo_));
                                        bucket2.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo_));
                                        bucket2.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo_));
                                    }
                                }

                                bucket2.ccClick += new ccTank.OnClickEventArgs(ccTank_ccClick);
                            }
                            else
                            {
                                // On the last placeholder, both cells get the closing right
                                // border.
                                if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus))
                                {
                                    bucket2.InsideThickness = new Thickness(1, 2, 2, 2);
                                    bucket.OutsideThickness = new Thickness(0, 2, 2, 1);
                                    bucket2.OutsideThickness = new Thickness(0, 1, 2, 2);
                                }
                            }
                        }
                        Grid.SetColumn(bucket2, i);
                        Grid.SetRow(bucket2, 1);
                        this.GridABucketBody.Children.Add(bucket2);

                    }
                }
                #endregion

                #region 尾料斗

                int minus2 = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum
                    - AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num;

                // The reverse padding: when the main row has more scales, the tail row gets the
                // difference as placeholders. For example, ScaleNum 10 and Scale2Num 7 give 3
                // extra tail columns.
                int plus2 = minus2 < 0 ? 0 : Math.Abs(minus2);

                // Tail columns run to Scale2Num + plus2, so both rows end with the same number of
                // scale columns: the larger of ScaleNum and Scale2Num. For example, 8 and 10 give
                // 10 columns in each row.
                for (int i = 1; i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2; i++)
                {
                    this.GridTBucketBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    // Tail cells start from the same borders as main cells and add the tail
                    // colours.
                    ccTank bucket = new ccTank();
                    bucket.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    bucket.OutsideThickness = new Thickness(0, 2, 0, 2);
                    bucket.InsideCornerRadius = new CornerRadius(1.5);
                    bucket.InsideThickness = new Thickness(1, 2, 1, 2);
                    bucket.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    bucket.InsideBrush = new SolidColorBrush(Colors.Blue);

                    // Tail buckets are numbered after all main buckets. For example, with ScaleNum
                    // 10 and 2 per scale, tail column 1 shows buckets 21 and 22.
                    int BucketNo = (i - 1) * opcSystemSetting.EachScaleBucketNum + 1 + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum * opcSystemSetting.EachScaleBucketNum;

                    // The tail row is not padded when it has at least as many scales as the main
                    // row. In that case every column is real.
                    if (!(minus2 > 0))
                    {
                        // The last real tail column closes the frame when the tail row is not
                        // padded.
                        if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num))
                        {
                            bucket.InsideThickness = new Thickness(1, 2, 2, 2);
                            bucket.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }

                        bucket.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                        bucket.TankNo = BucketNo.ToString();

                        if (ss != null)
                        {
                            // The limit counts main scales as well, so tail column i is bound only
                            // while i + ScaleNum is at most 24.
                            if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum <= 24)
                            {

                                // For example, with ScaleNum 10, tail columns 1 to 14 are bound,
                                // and column 15 onward shows only its number.
                                bucket.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo));
                                if (Mtd.ShowPartName)
                                    bucket.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo));
                                else
                                    bucket.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo));
                                bucket.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo));
                                bucket.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo));
                                bucket.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo));
                                bucket.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo));
                                bucket.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo));
                            }
                        }

                        bucket.ccClick += new ccTank.OnClickEventArgs(ccTank_ccClick);
                    }
                    else
                    {
                        if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num)
                        {
                            bucket.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                            bucket.TankNo = BucketNo.ToString();

                            if (ss != null)
                            {
                                if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum <= 24)
                                {

                                    bucket.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo));
                                    if (Mtd.ShowPartName)
                                        bucket.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo));
                                    else
                                        bucket.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo));
                                    bucket.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo));
                                    bucket.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo));
                                    bucket.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo));
                                    bucket.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo));
                                    bucket.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo));
                                }
                            }

                            bucket.ccClick += new ccTank.OnClickEventArgs(ccTank_ccClick);
                        }
                        else
                        {

                            if (i == AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2)
                            {
                                bucket.InsideThickness = new Thickness(1, 2, 2, 2);
                                bucket.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }

                        }
                    }

                    Grid.SetColumn(bucket, i);
                    Grid.SetRow(bucket, 0);
                    this.GridTBucketBody.Children.Add(bucket);

                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        ccTank bucket2 = new ccTank();
                        bucket2.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);

                        bucket.OutsideThickness = new Thickness(0, 2, 0, 1);
                        bucket2.OutsideThickness = new Thickness(0, 1, 0, 2);

                        bucket2.InsideCornerRadius = new CornerRadius(1.5);
                        bucket2.InsideThickness = new Thickness(1, 2, 1, 2);
                        bucket2.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                        bucket2.InsideBrush = new SolidColorBrush(Colors.Blue);

                        // For example, with ScaleNum 10 and two buckets per scale, tail column 3
                        // holds bucket 25 above and bucket 26 below.
                        int BucketNo_ = (i - 1) * opcSystemSetting.EachScaleBucketNum + 2 + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum * opcSystemSetting.EachScaleBucketNum;

                        if (!(minus2 > 0))
                        {
                            // As in the main row, the last real column closes the frame while the
                            // shared edge stays at 1 on each side.
                            if (i == AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num)
                            {
                                bucket2.InsideThickness = new Thickness(1, 2, 2, 2);
                                bucket.OutsideThickness = new Thickness(0, 2, 2, 1);
                                bucket2.OutsideThickness = new Thickness(0, 1, 2, 2);
                            }

                            bucket2.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                            bucket2.TankNo = BucketNo_.ToString();

                            if (ss != null)
                            {
                                if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum <= 24)
                                {
                                    bucket2.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo_));
                                    if (Mtd.ShowPartName)
                                        bucket2.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo_));
                                    else
                                        bucket2.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo_));
                                    bucket2.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo_));
                                    bucket2.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo_));
                                    bucket2.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo_));
                                    bucket2.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo_));
                                    bucket2.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo_));
                                }
                            }

                            bucket2.ccClick += new ccTank.OnClickEventArgs(ccTank_ccClick);
                        }
                        else
                        {
                            if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num)
                            {
                                bucket2.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                                bucket2.TankNo = BucketNo_.ToString();

                                if (ss != null)
                                {
                                    if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum <= 24)
                                    {
                                        bucket2.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo_));
                                        if (Mtd.ShowPartName)
                                            bucket2.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo_));
                                        else
                                            bucket2.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo_));
                                        bucket2.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo_));
                                        bucket2.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo_));
                                        bucket2.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo_));
                                        bucket2.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo_));
                                        bucket2.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo_));
                                    }
                                }

                                bucket2.ccClick += new ccTank.OnClickEventArgs(ccTank_ccClick);
                            }
                            else
                            {

                                if (i == AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2)
                                {
                                    bucket2.InsideThickness = new Thickness(1, 2, 2, 2);
                                    bucket.OutsideThickness = new Thickness(0, 2, 2, 1);
                                    bucket2.OutsideThickness = new Thickness(0, 1, 2, 2);
                                }

                            }
                        }
                        Grid.SetColumn(bucket2, i);
                        Grid.SetRow(bucket2, 1);
                        this.GridTBucketBody.Children.Add(bucket2);

                    }
                }
                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                // Logged as CONFIGURATION. Cells added before the failure stay in the grid.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }
        }

        /// <summary>
        /// Builds the DSFAB batch rows. Slots 1 to ScaleNum go in the main row, a tail summary cell
        /// uses ScaleNum+1 and ScaleNum+2, and tail scale slots start at ScaleNum+3. Unlike the
        /// tank grids, a batch row has one cell per scale whatever EachScaleBucketNum is.
        /// </summary>
        void InitLoadDWoBatch()
        {
            try
            {
                //条码号，批次
                ccWoBatch wo1 = new ccWoBatch();  //条码号批次

                // The header's six captions come from resources by key, so they follow a language
                // switch the same way the tank headers do.
                wo1.SetResourceReference(ccWoBatch.SettingValueProperty, "SettingValue");
                wo1.SetResourceReference(ccWoBatch.ScaleRealValueProperty, "RealTimeValue");
                wo1.SetResourceReference(ccWoBatch.WorkOrderNoProperty, "WorkOrder");
                wo1.SetResourceReference(ccWoBatch.BatchProperty, "ExecutingBatch");
                wo1.SetResourceReference(ccWoBatch.SetTotalValueProperty, "SettingTotalValue");
                wo1.SetResourceReference(ccWoBatch.ActualTotalValueProperty, "ActualTotalValue");

                wo1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                wo1.OutsideThickness = new Thickness(2, 2, 0, 2);
                wo1.InsideCornerRadius = new CornerRadius(1.5);
                wo1.InsideThickness = new Thickness(2, 2, 1, 2);

                // The main caption sits in column 0, so the scale slots start at column 1 and line
                // up with the tank columns above.
                Grid.SetColumn(wo1, 0);
                Grid.SetRow(wo1, 0);
                this.GridAWoBatchBody.Children.Add(wo1);
                // No RowDefinitions are added. A Grid without them has one implicit row, which is
                // all a batch row needs.
                this.GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                ccWoBatch wob1 = new ccWoBatch();
                wob1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                wob1.OutsideThickness = new Thickness(2, 2, 0, 2);
                wob1.InsideCornerRadius = new CornerRadius(1.5);
                wob1.InsideThickness = new Thickness(2, 2, 1, 2);
                wob1.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                wob1.InsideBrush = new SolidColorBrush(Colors.Blue);
                // The tail summary cell has no live scale value; it shows totals for two slots.
                wob1.EmptyScale = true; //尾斗没有实时量

                // The tail summary uses slots ScaleNum+1 and ScaleNum+2. For example, with
                // ScaleNum 10 it uses 11 and 12, which is why tail scales begin after that.
                wob1.SetBinding(ccWoBatch.WorkOrderNo2Property, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));
                // The first summary slot fills the plain properties (WorkOrderNo2, Batch,
                // SetTotalValue, ActualTotalValue and BatchAlarm). The second slot below fills the
                // ones ending in 2 or 3.
                wob1.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));
                wob1.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));
                wob1.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));
                wob1.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));

                wob1.SetBinding(ccWoBatch.WorkOrderNo3Property, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));
                wob1.SetBinding(ccWoBatch.Batch2Property, string.Format("WoBatchNotify_NO_{0:00}.Batch", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));
                wob1.SetBinding(ccWoBatch.SetTotalValue2Property, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));
                wob1.SetBinding(ccWoBatch.ActualTotalValue2Property, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));
                wob1.SetBinding(ccWoBatch.BatchAlarm2Property, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));

                // The tail summary takes column 0 of the tail batch grid, the same place the main
                // row uses for its caption.
                Grid.SetColumn(wob1, 0);
                Grid.SetRow(wob1, 0);
                this.GridTWoBatchBody.Children.Add(wob1);
                this.GridTWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                #region 条码批次

                // The padding is worked out the same way as in InitLoadDBucket, so the batch
                // columns sit under the tank columns.
                int minus = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum
                    - AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num;

                int plus = 0;

                plus = minus >= 0 ? 0 : Math.Abs(minus);

                // Same column-count rule as the tank grid: the larger of ScaleNum and Scale2Num.
                for (int i = 1; i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus; i++)
                {
                    this.GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    ccWoBatch wo = new ccWoBatch();
                    wo.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    wo.OutsideThickness = new Thickness(0, 2, 0, 2);
                    wo.InsideCornerRadius = new CornerRadius(1.5);
                    wo.InsideThickness = new Thickness(1, 2, 1, 2);

                    // Main batch row not padded, so every column binds its own slot.
                    if (minus >= 0)
                    {
                        if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum))
                        {
                            wo.InsideThickness = new Thickness(1, 2, 2, 2);
                            wo.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }

                        // Main slots have no 24 or 36 limit, unlike the tank cells and the tail
                        // slots. For example, scale 7 binds WoBatchNotify_NO_07.
                        wo.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i));
                        wo.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i));
                        wo.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i));
                        wo.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i));
                        wo.SetBinding(ccWoBatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i));
                        wo.SetBinding(ccWoBatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i));
                        wo.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i));
                    }
                    else
                    {
                        if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                        {
                            wo.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i));
                            wo.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i));
                            wo.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i));
                            wo.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i));
                            wo.SetBinding(ccWoBatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i));
                            wo.SetBinding(ccWoBatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i));
                            wo.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i));
                        }
                        else
                        {
                            if (i == AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus)
                            {
                                wo.InsideThickness = new Thickness(1, 2, 2, 2);
                                wo.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                    }

                    Grid.SetColumn(wo, i);
                    Grid.SetRow(wo, 0);
                    this.GridAWoBatchBody.Children.Add(wo);
                }


                int minus2 = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum
                    - AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num;

                int plus2 = 0;

                // Tail padding mirrors the main row: the tail gets extra columns when the main row
                // has more scales.
                plus2 = minus2 < 0 ? 0 : Math.Abs(minus2);

                // Skips the two summary slots. For example, with ScaleNum 10, tail column 1 binds
                // WoBatchNotify_NO_13.
                int Scale2BucketNum = 2; //2号秤2个料斗
                // Tail batch columns match the tail tank columns in number, the larger of ScaleNum
                // and Scale2Num.
                for (int i = 1; i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2; i++)
                {
                    this.GridTWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    ccWoBatch wo = new ccWoBatch();
                    wo.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    wo.OutsideThickness = new Thickness(0, 2, 0, 2);
                    wo.InsideCornerRadius = new CornerRadius(1.5);
                    wo.InsideThickness = new Thickness(1, 2, 1, 2);
                    wo.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    wo.InsideBrush = new SolidColorBrush(Colors.Blue);

                    if (!(minus2 > 0))
                    {
                        // The last real tail column closes the frame when the tail row is not
                        // padded.
                        if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num))
                        {
                            wo.InsideThickness = new Thickness(1, 2, 2, 2);
                            wo.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }

                        // Slots above 36 are not bound.
                        if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum <= 36)
                        {
                            // For example, with ScaleNum 10, tail column 24 binds slot 36, while
                            // column 25 would need slot 37 and so stays unbound.
                            wo.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                            wo.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                            wo.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                            wo.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                            wo.SetBinding(ccWoBatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                            wo.SetBinding(ccWoBatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                            wo.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                        }

                    }
                    else
                    {
                        if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num)
                        {
                            if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum <= 36)
                            {
                                wo.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                                wo.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                                wo.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                                wo.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                                wo.SetBinding(ccWoBatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                                wo.SetBinding(ccWoBatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                                wo.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + Scale2BucketNum));
                            }

                        }
                        else
                        {
                            if (i == AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2)
                            {
                                wo.InsideThickness = new Thickness(1, 2, 2, 2);
                                wo.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                    }

                    Grid.SetColumn(wo, i);
                    Grid.SetRow(wo, 0);
                    this.GridTWoBatchBody.Children.Add(wo);
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }
        }

        /// <summary>
        /// Single-machine (ASFAB) variant of InitLoadDBucket using ccATank. The tail section is
        /// built only when MachineNum is greater than 1.
        /// </summary>
        void InitLoadABucket()
        {
            try
            {
                #region 初始化料斗界面

                // Same header layout as InitLoadDBucket, but built with ccATank, which also
                // carries a conveyor caption and a title flag.
                ccATank bucket1 = new ccATank();

                bucket1.SetResourceReference(ccATank.TankNoProperty, "TankNo");
                if (Mtd.ShowPartName)
                    bucket1.SetResourceReference(ccATank.MaterialNoProperty, "MaterialName");
                else
                    bucket1.SetResourceReference(ccATank.MaterialNoProperty, "MaterialCode");
                bucket1.SetResourceReference(ccATank.MaterialStockProperty, "MaterialStorage");
                // Only the main header cells get the Conveyor caption; the tail header cells below
                // do not.
                bucket1.SetResourceReference(ccATank.BarrelTypeProperty, "Conveyor");

                // BucketTitle is true on the header cells and false on the scale cells of the main
                // row.
                bucket1.BucketTitle = true;
                bucket1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                bucket1.OutsideThickness = new Thickness(2, 2, 0, 2);
                bucket1.InsideCornerRadius = new CornerRadius(1.5);
                bucket1.InsideThickness = new Thickness(2, 2, 1, 2);
                // RowLineWidth3 and RowContentWidth4 are set to the same values on every main-row
                // cell, header included.
                bucket1.RowLineWidth3 = 1;
                bucket1.RowContentWidth4 = 2;

                Grid.SetColumn(bucket1, 0);
                Grid.SetRow(bucket1, 0);
                this.GridABucketBody.Children.Add(bucket1);
                // The first row definition is added together with the header, as in the D layout.
                this.GridABucketBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                this.GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                if (opcSystemSetting.EachScaleBucketNum == 2)
                {
                    bucket1.OutsideThickness = new Thickness(2, 2, 0, 1);

                    ccATank bucket2 = new ccATank();

                    bucket2.SetResourceReference(ccATank.TankNoProperty, "TankNo");
                    if (Mtd.ShowPartName)
                        bucket2.SetResourceReference(ccATank.MaterialNoProperty, "MaterialName");
                    else
                        bucket2.SetResourceReference(ccATank.MaterialNoProperty, "MaterialCode");
                    bucket2.SetResourceReference(ccATank.MaterialStockProperty, "MaterialStorage");
                    bucket2.SetResourceReference(ccATank.BarrelTypeProperty, "Conveyor");

                    bucket2.BucketTitle = true;
                    bucket2.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    bucket2.OutsideThickness = new Thickness(2, 1, 0, 2);
                    bucket2.InsideCornerRadius = new CornerRadius(1.5);
                    bucket2.InsideThickness = new Thickness(2, 2, 1, 2);
                    bucket2.RowLineWidth3 = 1;
                    bucket2.RowContentWidth4 = 2;

                    Grid.SetColumn(bucket2, 0);
                    Grid.SetRow(bucket2, 1);
                    this.GridABucketBody.Children.Add(bucket2);
                    this.GridABucketBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                    // With two bucket rows on a single machine, the main tank area takes 10 stars
                    // because the tail rows are collapsed.
                    this.GridTWBody.RowDefinitions[0].Height = new GridLength(10, GridUnitType.Star);
                }



                //只有一台机器是没有尾料斗的
                if (opcSystemSetting.MachineNum > 1)
                {
                    ccATank bucket3 = new ccATank();

                    bucket3.SetResourceReference(ccATank.TankNoProperty, "TankNo");
                    if (Mtd.ShowPartName)
                        bucket3.SetResourceReference(ccATank.MaterialNoProperty, "MaterialName");
                    else
                        bucket3.SetResourceReference(ccATank.MaterialNoProperty, "MaterialCode");
                    bucket3.SetResourceReference(ccATank.MaterialStockProperty, "MaterialStorage");

                    bucket3.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    bucket3.OutsideThickness = new Thickness(2, 2, 0, 2);
                    bucket3.InsideCornerRadius = new CornerRadius(1.5);
                    bucket3.InsideThickness = new Thickness(2, 2, 1, 2);
                    bucket3.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    bucket3.InsideBrush = new SolidColorBrush(Colors.Blue);

                    // Tail header cells, built as in InitLoadDBucket, but with ccATank and without
                    // the conveyor caption.
                    Grid.SetColumn(bucket3, 0);
                    Grid.SetRow(bucket3, 0);
                    this.GridTBucketBody.Children.Add(bucket3);
                    this.GridTBucketBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    this.GridTBucketBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        bucket3.OutsideThickness = new Thickness(2, 2, 0, 1);

                        ccATank bucket4 = new ccATank();

                        bucket4.SetResourceReference(ccATank.TankNoProperty, "TankNo");
                        if (Mtd.ShowPartName)
                            bucket4.SetResourceReference(ccATank.MaterialNoProperty, "MaterialName");
                        else
                            bucket4.SetResourceReference(ccATank.MaterialNoProperty, "MaterialCode");
                        bucket4.SetResourceReference(ccATank.MaterialStockProperty, "MaterialStorage");

                        bucket4.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                        bucket4.OutsideThickness = new Thickness(2, 1, 0, 2);
                        bucket4.InsideCornerRadius = new CornerRadius(1.5);
                        bucket4.InsideThickness = new Thickness(2, 2, 1, 2);
                        bucket4.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                        bucket4.InsideBrush = new SolidColorBrush(Colors.Blue);

                        Grid.SetColumn(bucket4, 0);
                        Grid.SetRow(bucket4, 1);
                        this.GridTBucketBody.Children.Add(bucket4);
                        this.GridTBucketBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                        this.GridTWBody.RowDefinitions[2].Height = new GridLength(6, GridUnitType.Star);
                    }

                }

                #region 再利用料斗
                int minus = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum
                    - AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num;

                // A single machine has no tail row to line up with, so there is no padding.
                int plus = opcSystemSetting.MachineNum > 1 ? (minus >= 0 ? 0 : Math.Abs(minus)) : 0;

                // With one machine plus is 0, so the main row has exactly ScaleNum columns after
                // the header.
                for (int i = 1; i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus; i++)
                {
                    this.GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    ccATank bucket = new ccATank();
                    bucket.BucketTitle = false;
                    bucket.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    bucket.OutsideThickness = new Thickness(0, 2, 0, 2);
                    bucket.InsideCornerRadius = new CornerRadius(1.5);
                    bucket.InsideThickness = new Thickness(1, 2, 1, 2);
                    bucket.RowLineWidth3 = 1;
                    bucket.RowContentWidth4 = 2;

                    // Numbering matches InitLoadDBucket, so a given bucket number binds the same
                    // TankNotify path in either layout.
                    int BucketNo = (i - 1) * opcSystemSetting.EachScaleBucketNum + 1;
                    // Main row not padded, so every column is real and numbered.
                    if (!(minus < 0))
                    {
                        if (i == AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                        {
                            bucket.InsideThickness = new Thickness(1, 2, 2, 2);
                            bucket.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }

                        bucket.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                        bucket.TankNo = BucketNo.ToString();

                        if (ss != null)
                        {
                            if (i <= 24)
                            {
                                bucket.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo));
                                if (Mtd.ShowPartName)
                                    bucket.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo));
                                else
                                    bucket.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo));
                                bucket.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo));
                                bucket.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo));
                                bucket.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo));
                                bucket.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo));
                                bucket.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo));
                            }
                        }

                        // ccATank has its own delegate type with the same parameters, so it shares
                        // ccTank_ccClick with the D layout.
                        bucket.ccClick += new ccATank.OnClickEventArgs(ccTank_ccClick);
                    }
                    else
                    {
                        if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                        {
                            bucket.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                            bucket.TankNo = BucketNo.ToString();

                            if (ss != null)
                            {
                                if (i <= 24)
                                {
                                    bucket.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo));
                                    if (Mtd.ShowPartName)
                                        bucket.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo));
                                    else
                                        bucket.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo));
                                    bucket.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo));
                                    bucket.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo));
                                    bucket.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo));
                                    bucket.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo));
                                    bucket.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo));
                                }
                            }

                            bucket.ccClick += new ccATank.OnClickEventArgs(ccTank_ccClick);
                        }
                        else
                        {
                            if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus))
                            {
                                bucket.InsideThickness = new Thickness(1, 2, 2, 2);
                                bucket.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                    }

                    Grid.SetColumn(bucket, i);
                    Grid.SetRow(bucket, 0);
                    this.GridABucketBody.Children.Add(bucket);

                    // Second row of the A layout. It follows the same border split and numbering
                    // as the D layout.
                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        ccATank bucket2 = new ccATank();
                        bucket2.BucketTitle = false;
                        bucket2.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                        bucket2.OutsideThickness = new Thickness(0, 1, 0, 2);
                        bucket.OutsideThickness = new Thickness(0, 2, 0, 1);
                        bucket2.InsideCornerRadius = new CornerRadius(1.5);
                        bucket2.InsideThickness = new Thickness(1, 2, 1, 2);
                        bucket2.RowLineWidth3 = 1;
                        bucket2.RowContentWidth4 = 2;

                        int BucketNo_ = (i - 1) * opcSystemSetting.EachScaleBucketNum + 2;

                        if (!(minus < 0))
                        {
                            if (i == AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                            {
                                bucket2.InsideThickness = new Thickness(1, 2, 2, 2);
                                bucket.OutsideThickness = new Thickness(0, 2, 2, 1);
                                bucket2.OutsideThickness = new Thickness(0, 1, 2, 2);
                            }

                            bucket2.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                            bucket2.TankNo = BucketNo_.ToString();

                            if (ss != null)
                            {
                                if (i <= 24)
                                {
                                    bucket2.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo_));
                                    if (Mtd.ShowPartName)
                                        bucket2.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo_));
                                    else
                                        bucket2.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo_));
                                    bucket2.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo_));
                                    bucket2.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo_));
                                    bucket2.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo_));
                                    bucket2.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo_));
                                    bucket2.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo_));
                                }
                            }

                            bucket2.ccClick += new ccATank.OnClickEventArgs(ccTank_ccClick);
                        }
                        else
                        {
                            if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                            {
                                bucket2.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                                bucket2.TankNo = BucketNo_.ToString();

                                if (ss != null)
                                {
                                    if (i <= 24)
                                    {
                                        bucket2.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo_));
                                        if (Mtd.ShowPartName)
                                            bucket2.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo_));
                                        else
                                            bucket2.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo_));
                                        bucket2.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo_));
                                        bucket2.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo_));
                                        bucket2.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo_));
                                        bucket2.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo_));
                                        bucket2.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo_));
                                    }
                                }

                                bucket2.ccClick += new ccATank.OnClickEventArgs(ccTank_ccClick);
                            }
                            else
                            {
                                if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus))
                                {
                                    bucket2.InsideThickness = new Thickness(1, 2, 2, 2);
                                    bucket.OutsideThickness = new Thickness(0, 2, 2, 1);
                                    bucket2.OutsideThickness = new Thickness(0, 1, 2, 2);
                                }
                            }
                        }
                        Grid.SetColumn(bucket2, i);
                        Grid.SetRow(bucket2, 1);
                        this.GridABucketBody.Children.Add(bucket2);

                    }
                }
                #endregion

                #region 尾料斗

                if (opcSystemSetting.MachineNum > 1)
                {
                    int minus2 = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum
                        - AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num;

                    int plus2 = minus2 < 0 ? 0 : Math.Abs(minus2);

                    // Tail column count rule as in InitLoadDBucket: the larger of ScaleNum and
                    // Scale2Num.
                    for (int i = 1; i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2; i++)
                    {
                        this.GridTBucketBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                        ccATank bucket = new ccATank();
                        bucket.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                        bucket.OutsideThickness = new Thickness(0, 2, 0, 2);
                        bucket.InsideCornerRadius = new CornerRadius(1.5);
                        bucket.InsideThickness = new Thickness(1, 2, 1, 2);
                        bucket.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                        bucket.InsideBrush = new SolidColorBrush(Colors.Blue);

                        // Tail numbering starts after all main buckets, as in InitLoadDBucket.
                        int BucketNo = (i - 1) * opcSystemSetting.EachScaleBucketNum + 1 + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum * opcSystemSetting.EachScaleBucketNum;

                        if (!(minus2 > 0))
                        {
                            if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num))
                            {
                                bucket.InsideThickness = new Thickness(1, 2, 2, 2);
                                bucket.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }

                            bucket.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                            bucket.TankNo = BucketNo.ToString();

                            if (ss != null)
                            {
                                // Same limit as the D layout: tail column i is bound only while i
                                // + ScaleNum is at most 24.
                                if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum <= 24)
                                {

                                    bucket.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo));
                                    if (Mtd.ShowPartName)
                                        bucket.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo));
                                    else
                                        bucket.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo));
                                    bucket.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo));
                                    bucket.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo));
                                    bucket.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo));
                                    bucket.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo));
                                    bucket.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo));
                                }
                            }

                            bucket.ccClick += new ccATank.OnClickEventArgs(ccTank_ccClick);
                        }
                        else
                        {
                            if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num)
                            {
                                bucket.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                                bucket.TankNo = BucketNo.ToString();

                                if (ss != null)
                                {
                                    if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum <= 24)
                                    {

                                        bucket.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo));
                                        if (Mtd.ShowPartName)
                                            bucket.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo));
                                        else
                                            bucket.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo));
                                        bucket.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo));
                                        bucket.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo));
                                        bucket.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo));
                                        bucket.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo));
                                        bucket.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo));
                                    }
                                }

                                bucket.ccClick += new ccATank.OnClickEventArgs(ccTank_ccClick);
                            }
                            else
                            {

                                if (i == AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2)
                                {
                                    bucket.InsideThickness = new Thickness(1, 2, 2, 2);
                                    bucket.OutsideThickness = new Thickness(0, 2, 2, 2);
                                }

                            }
                        }

                        Grid.SetColumn(bucket, i);
                        Grid.SetRow(bucket, 0);
                        this.GridTBucketBody.Children.Add(bucket);

                        if (opcSystemSetting.EachScaleBucketNum == 2)
                        {
                            ccATank bucket2 = new ccATank();
                            bucket2.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);

                            bucket.OutsideThickness = new Thickness(0, 2, 0, 1);
                            bucket2.OutsideThickness = new Thickness(0, 1, 0, 2);

                            bucket2.InsideCornerRadius = new CornerRadius(1.5);
                            bucket2.InsideThickness = new Thickness(1, 2, 1, 2);
                            bucket2.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                            bucket2.InsideBrush = new SolidColorBrush(Colors.Blue);

                            // The lower tail bucket is the even number of its pair, directly after
                            // BucketNo.
                            int BucketNo_ = (i - 1) * opcSystemSetting.EachScaleBucketNum + 2 + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum * opcSystemSetting.EachScaleBucketNum;

                            if (!(minus2 > 0))
                            {
                                if (i == AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num)
                                {
                                    bucket2.InsideThickness = new Thickness(1, 2, 2, 2);
                                    bucket.OutsideThickness = new Thickness(0, 2, 2, 1);
                                    bucket2.OutsideThickness = new Thickness(0, 1, 2, 2);
                                }

                                bucket2.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                                bucket2.TankNo = BucketNo_.ToString();

                                if (ss != null)
                                {
                                    if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum <= 24)
                                    {
                                        bucket2.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo_));
                                        if (Mtd.ShowPartName)
                                            bucket2.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo_));
                                        else
                                            bucket2.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo_));
                                        bucket2.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo_));
                                        bucket2.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo_));
                                        bucket2.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo_));
                                        bucket2.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo_));
                                        bucket2.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo_));
                                    }
                                }

                                bucket2.ccClick += new ccATank.OnClickEventArgs(ccTank_ccClick);
                            }
                            else
                            {
                                if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num)
                                {
                                    bucket2.ShowBucketLock = AutoScale.Business.Common.SystemClass.SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;

                                    bucket2.TankNo = BucketNo_.ToString();

                                    if (ss != null)
                                    {
                                        if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum <= 24)
                                        {
                                            bucket2.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", BucketNo_));
                                            if (Mtd.ShowPartName)
                                                bucket2.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", BucketNo_));
                                            else
                                                bucket2.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", BucketNo_));
                                            bucket2.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", BucketNo_));
                                            bucket2.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", BucketNo_));
                                            bucket2.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", BucketNo_));
                                            bucket2.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", BucketNo_));
                                            bucket2.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", BucketNo_));
                                        }
                                    }

                                    bucket2.ccClick += new ccATank.OnClickEventArgs(ccTank_ccClick);
                                }
                                else
                                {

                                    if (i == AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2)
                                    {
                                        bucket2.InsideThickness = new Thickness(1, 2, 2, 2);
                                        bucket.OutsideThickness = new Thickness(0, 2, 2, 1);
                                        bucket2.OutsideThickness = new Thickness(0, 1, 2, 2);
                                    }

                                }
                            }
                            Grid.SetColumn(bucket2, i);
                            Grid.SetRow(bucket2, 1);
                            this.GridTBucketBody.Children.Add(bucket2);

                        }
                    }
                }
                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }
        }

        /// <summary>
        /// Batch-row counterpart of InitLoadABucket. Tail cells are added only for more than one
        /// machine and use ccWoBatch, not ccWoABatch.
        /// </summary>
        void InitLoadWoABatch()
        {
            try
            {
                #region 加工工单加工批次
                // Header cell for the A layout. It uses ccWoABatch with the same resource keys as
                // InitLoadDWoBatch.
                ccWoABatch wo1 = new ccWoABatch();

                wo1.SetResourceReference(ccWoABatch.SettingValueProperty, "SettingValue");
                wo1.SetResourceReference(ccWoABatch.ScaleRealValueProperty, "RealTimeValue");
                wo1.SetResourceReference(ccWoABatch.WorkOrderNoProperty, "WorkOrder");
                wo1.SetResourceReference(ccWoABatch.BatchProperty, "ExecutingBatch");
                wo1.SetResourceReference(ccWoABatch.SetTotalValueProperty, "SettingTotalValue");
                wo1.SetResourceReference(ccWoABatch.ActualTotalValueProperty, "ActualTotalValue");

                wo1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                wo1.OutsideThickness = new Thickness(2, 2, 0, 2);
                wo1.InsideCornerRadius = new CornerRadius(1.5);
                wo1.InsideThickness = new Thickness(2, 2, 1, 2);
                wo1.RowContentWidth2 = 2;
                // The header cell hides the scale image; the per-scale cells below show it.
                wo1.ScaleImageVisibility = false;
                // Only the header sets ScaleDefaultBrush, and it sets it to white.
                wo1.ScaleDefaultBrush = new SolidColorBrush(Colors.White);

                Grid.SetColumn(wo1, 0);
                Grid.SetRow(wo1, 0);
                this.GridAWoBatchBody.Children.Add(wo1);
                this.GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                if (opcSystemSetting.MachineNum > 1)
                {
                    ccWoABatch wob1 = new ccWoABatch();
                    wob1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    wob1.OutsideThickness = new Thickness(2, 2, 0, 2);
                    wob1.InsideCornerRadius = new CornerRadius(1.5);
                    wob1.InsideThickness = new Thickness(2, 2, 1, 2);
                    wob1.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    wob1.InsideBrush = new SolidColorBrush(Colors.Blue);
                    wob1.EmptyScale = true; //尾斗没有实时量

                    // Same two summary slots, ScaleNum+1 and ScaleNum+2, as in the D layout.
                    wob1.SetBinding(ccWoABatch.WorkOrderNo2Property, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));
                    wob1.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));
                    wob1.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));
                    wob1.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));
                    wob1.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 1));

                    wob1.SetBinding(ccWoABatch.WorkOrderNo3Property, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));
                    wob1.SetBinding(ccWoABatch.Batch2Property, string.Format("WoBatchNotify_NO_{0:00}.Batch", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));
                    wob1.SetBinding(ccWoABatch.SetTotalValue2Property, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));
                    wob1.SetBinding(ccWoABatch.ActualTotalValue2Property, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));
                    wob1.SetBinding(ccWoABatch.BatchAlarm2Property, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + 2));

                    Grid.SetColumn(wob1, 0);
                    Grid.SetRow(wob1, 0);
                    this.GridTWoBatchBody.Children.Add(wob1);
                    this.GridTWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                }

                #region 条码批次

                int minus = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum
                    - AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num;

                // No padding with one machine; otherwise the same larger-of-both-counts rule as
                // the other grids.
                int plus = opcSystemSetting.MachineNum > 1 ? (minus >= 0 ? 0 : Math.Abs(minus)) : 0;

                for (int i = 1; i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus; i++)
                {
                    this.GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    ccWoABatch wo = new ccWoABatch();
                    wo.ScaleImageVisibility = true;
                    wo.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    wo.OutsideThickness = new Thickness(0, 2, 0, 2);
                    wo.InsideCornerRadius = new CornerRadius(1.5);
                    wo.InsideThickness = new Thickness(1, 2, 1, 2);
                    wo.RowContentWidth2 = 2;

                    // Main row not padded, so every column binds slot i.
                    if (minus >= 0)
                    {
                        if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum))
                        {
                            wo.InsideThickness = new Thickness(1, 2, 2, 2);
                            wo.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }

                        // Slot i for scale i, with no upper limit, as in InitLoadDWoBatch.
                        wo.SetBinding(ccWoABatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i));
                        wo.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i));
                        wo.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i));
                        wo.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i));
                        wo.SetBinding(ccWoABatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i));
                        wo.SetBinding(ccWoABatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i));
                        wo.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i));
                    }
                    else
                    {
                        // Padded main row: columns up to ScaleNum bind their slot, and the rest
                        // stay empty.
                        if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum)
                        {
                            wo.SetBinding(ccWoABatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i));
                            wo.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i));
                            wo.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i));
                            wo.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i));
                            wo.SetBinding(ccWoABatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i));
                            wo.SetBinding(ccWoABatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i));
                            wo.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i));
                        }
                        else
                        {
                            if (i == AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + plus)
                            {
                                wo.InsideThickness = new Thickness(1, 2, 2, 2);
                                wo.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                    }

                    Grid.SetColumn(wo, i);
                    Grid.SetRow(wo, 0);
                    this.GridAWoBatchBody.Children.Add(wo);
                }


                if (opcSystemSetting.MachineNum > 1)
                {
                    int minus2 = AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum
                        - AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num;

                    int plus2 = minus2 < 0 ? 0 : Math.Abs(minus2);

                    // Same two-slot skip as in InitLoadDWoBatch, for the tail summary cell.
                    int bucketOffset = 2;
                    // Tail batch columns count the same way as the tail tank columns.
                    for (int i = 1; i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2; i++)
                    {
                        this.GridTWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                        ccWoBatch wo = new ccWoBatch();
                        wo.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                        wo.OutsideThickness = new Thickness(0, 2, 0, 2);
                        wo.InsideCornerRadius = new CornerRadius(1.5);
                        wo.InsideThickness = new Thickness(1, 2, 1, 2);
                        wo.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                        wo.InsideBrush = new SolidColorBrush(Colors.Blue);

                        if (!(minus2 > 0))
                        {
                            if (i == (AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num))
                            {
                                wo.InsideThickness = new Thickness(1, 2, 2, 2);
                                wo.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }

                            // Same limit of 36 slots as the D layout.
                            if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset <= 36)
                            {
                                wo.SetBinding(ccWoABatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                wo.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                wo.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                wo.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                wo.SetBinding(ccWoABatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                wo.SetBinding(ccWoABatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                wo.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                            }

                        }
                        else
                        {
                            if (i <= AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num)
                            {
                                // Padded tail row: only columns up to Scale2Num can bind, and
                                // still within the 36-slot limit.
                                if (i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset <= 36)
                                {
                                    wo.SetBinding(ccWoABatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                    wo.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                    wo.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                    wo.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                    wo.SetBinding(ccWoABatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                    wo.SetBinding(ccWoABatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                    wo.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i + AutoScale.Business.Common.SystemClass.SysteSetting.ScaleNum + bucketOffset));
                                }

                            }
                            else
                            {
                                if (i == AutoScale.Business.Common.SystemClass.SysteSetting.Scale2Num + plus2)
                                {
                                    wo.InsideThickness = new Thickness(1, 2, 2, 2);
                                    wo.OutsideThickness = new Thickness(0, 2, 2, 2);
                                }
                            }
                        }

                        Grid.SetColumn(wo, i);
                        Grid.SetRow(wo, 0);
                        this.GridTWoBatchBody.Children.Add(wo);
                    }
                }
                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }

        }

        #endregion

        #region 报警列表
        /// <summary>
        /// Set when the alarm list opens and cleared by its Closing event. The polling task checks
        /// it to stop.
        /// </summary>
        bool Isopen = false;

        /// <summary>
        /// Opens the alarm list over part of the window and keeps it refreshed from a worker task
        /// until the list closes.
        /// </summary>
        private void AlarmListBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Set before the polling task starts, so the loop condition is already true when
                // the task first checks it.
                Isopen = true;
                MachineAlarmList mal = new MachineAlarmList(ss);
                // With a manual start location, WPF uses the Left and Top values set below.
                mal.WindowStartupLocation = WindowStartupLocation.Manual;
                mal.Closing += mal_Closing;
                if (opcSystemSetting.MachineNum == 1)
                {
                    // A single machine shows the list over the lower 4/7 of the batch grid. For
                    // example, a height of 700 gives a top offset of 300 and a height of 400,
                    // using integer division.
                    Point p1 = this.GridAWoBatchBody.TranslatePoint(new Point(0, 0), this.Grid);
                    mal.Left = p1.X;
                    mal.Top = p1.Y + Convert.ToInt64(this.GridAWoBatchBody.ActualHeight) / 7 * 3;
                    mal.Height = Convert.ToInt64(this.GridAWoBatchBody.ActualHeight) - Convert.ToInt64(this.GridAWoBatchBody.ActualHeight) / 7 * 3;
                    // Convert.ToInt64 rounds the double ActualWidth to the nearest whole number,
                    // with halves going to the even value.
                    mal.Width = Convert.ToInt64(this.GridAWoBatchBody.ActualWidth);

                }
                else
                {
                    // Multiple machines cover the whole tail batch grid.
                    Point p1 = this.GridTWoBatchBody.TranslatePoint(new Point(0, 0), this.Grid);
                    mal.Left = p1.X;
                    mal.Top = p1.Y;
                    mal.Height = Convert.ToInt64(this.GridTWoBatchBody.ActualHeight);
                    mal.Width = Convert.ToInt64(this.GridTWoBatchBody.ActualWidth);
                }
                // Refreshes the list every 500 ms on a worker thread until the window closes. An
                // error is logged and the loop continues.
                Task task = new Task(() =>
                {
                    while (Isopen)
                    {
                        try
                        {
                            mal.OpcBindAlarmList();
                            // If OpcBindAlarmList throws, this Sleep is skipped and the loop tries
                            // again at once.
                            Thread.Sleep(500);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
                        }
                    }
                });
                // Started before ShowDialog, because ShowDialog does not return until the list has
                // closed.
                task.Start();
                // Modal. The polling task started just before keeps running while the dialog is
                // open.
                mal.ShowDialog();
            }
            catch (Exception ex)
            {
                // Shows only the message text, for failures while building, positioning or opening
                // the list.
                MessageBox.Show(ex.Message);
            }
        }

        private void mal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The loop checks this flag only between passes, so a refresh already running
            // finishes, and the loop stops within about 500 ms.
            Isopen = false;
        }

        #endregion

        #region 异常调料

        /// <summary>
        /// ss raises this when the repair state changes. True shows the repair panel and false
        /// shows the save panel; either way the repair window is then opened or shown again.
        /// </summary>
        void ss_RepairStateChange(bool State)       //在补料页时出现 11/01更改为在手动页时出现
        {
            // The repair and save panels are exclusive: one gets 1 star and the other 0.
            RealTimeValue.AbnormalRepairNotify.RepairLength = State ? new GridLength(1, GridUnitType.Star) : new GridLength(0, GridUnitType.Star);
            RealTimeValue.AbnormalRepairNotify.SaveLength = !State ? new GridLength(1, GridUnitType.Star) : new GridLength(0, GridUnitType.Star);

            if (State)
            {
                // RepairH and RepairC are set only when State is true. A false call leaves them as
                // they were.
                RealTimeValue.AbnormalRepairNotify.RepairH = new GridLength(1, GridUnitType.Star);
                RealTimeValue.AbnormalRepairNotify.RepairC = new GridLength(0, GridUnitType.Star);

            }


            bool isCreateMutex = false;

            try
            {
                // The named mutex is system-wide. isCreateMutex is true only if no holder exists,
                // so the first call opens the window and later calls only show it again while this
                // process holds the mutex. A failure leaves the flag false.
                myMutex = new Mutex(true, "AbnormalRepairPA", out isCreateMutex);
            }
            catch
            {
            }

            // A second process holding the same mutex name also leads to the else branch, where
            // WinAr is null, so no window opens.
            if (isCreateMutex)
            {
                // Raised by ss possibly off the UI thread, so the window is created through the
                // dispatcher.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        // Built inside Invoke on the UI thread, because a WPF window belongs to
                        // the thread that creates it.
                        WinAr = new AbnormalRepairPA();
                        WinAr.RepairData += WinAr_RepairData;
                        WinAr.GiveUpData += WinAr_GiveUpData;
                        WinAr.ActionTest += WinAr_ActionTest;
                        WinAr.GiveUpSave += WinAr_GiveUpSave;
                        WinAr.SaveComplete += WinAr_SaveComplete;
                        // Show rather than ShowDialog, so Invoke returns at once and the repair
                        // window stays open next to this one.
                        WinAr.Show();
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
                    }

                }));
            }
            else
            {
                if (WinAr != null)
                {
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                      {
                          try
                          {
                              // Shows the same window object again on later repair events.
                              WinAr.Show();
                          }
                          catch (Exception ex)
                          {
                              Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
                          }
                      }));
                }
            }


        }

        void ss_RepairStateProcessChange(bool SR, int Process)
        {
            try
            {
                // ProgressValue is updated for every Process value, before the SR check.
                RealTimeValue.AbnormalRepairNotify.ProgressValue = Process;
                // SR true means the save path and false the restore path. Only progress 0 has
                // steps; other values only update ProgressValue.
                if (SR)
                {
                    switch (Process)
                    {
                        case 0:
                            // The button changes go through the dispatcher, while the ARMassage
                            // texts are set directly on the shared notify object.
                            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                // The save button is disabled while the message is updated, then
                                // enabled again. The final message on this path is "保存完成".
                                if (WinAr != null) WinAr.btnSaveComplete.IsEnabled = false;
                            }));
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "保存数据";
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "正在保存数据......";

                            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                if (WinAr != null) WinAr.btnSaveComplete.IsEnabled = true;
                            }));
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "保存完成";
                            break;
                    }
                }
                else
                {
                    switch (Process)
                    {
                        case 0:
                            // Restore path. Three messages are set one after another with no wait
                            // between them, so a bound view ends on the last of the three.
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "恢复数据";
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "正在恢复数据......";
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "恢复成功";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }


        }

        /// <summary>
        /// Completing, giving up the save or giving up the repair each notify ss first, then close
        /// the window.
        /// </summary>
        void WinAr_SaveComplete()
        {
            try
            {
                if (ss != null)
                {
                    // ss is told first, so it gets the result even if closing the window then
                    // fails and is logged.
                    ss.OnRepairComplete();
                }
                if (WinAr != null)
                {
                    WinAr.Close();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }



        }

        void WinAr_GiveUpSave()
        {
            try
            {
                if (ss != null)
                {
                    // Giving up the save calls OnSaveGiveUp. That is a different call from
                    // OnRepairGiveUp, which is used when the repair itself is given up.
                    ss.OnSaveGiveUp();
                }
                if (WinAr != null)
                {
                    WinAr.Close();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }

        }

        /// <summary>
        /// Test actions from the repair window are accepted and ignored.
        /// </summary>
        void WinAr_ActionTest(bool obj)
        {
        }

        void WinAr_GiveUpData()
        {
            try
            {
                if (ss != null)
                {
                    ss.OnRepairGiveUp();
                }
                if (WinAr != null)
                {
                    WinAr.Close();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }

        }

        void WinAr_RepairData()
        {
            try
            {
                if (ss != null)
                {
                    // Running the repair leaves the window open, unlike the three handlers that
                    // close it.
                    ss.OnRepairRun();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.CONFIGURATION);
            }

        }

        #endregion


        /// <summary>
        /// Any run-state change rearms the Run latch that ccSRun_ccClick clears.
        /// </summary>
        private void btnRun_ccRunStateChange(SRunEnum sRun)
        {
            // The new state is not checked, so a change to Halt or Pause rearms the latch just as
            // a change to Run does.
            if (ss != null)
            {
                ss.MachineRealTime.ResetComplete = true;
            }
        }

    }
}
