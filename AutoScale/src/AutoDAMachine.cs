/*
 * Drives one weighing line from a single window. On load it copies the global settings into an OPC
 * SystemSetting, picks one SwitchScale subclass into ss from MachineNum, OnLineManualScaleType and
 * TotalRepeat, then builds the tank and batch panels in code and binds them by property path to
 * the notify objects ss exposes. Background tasks tick the clock and reload the six-row work-order
 * queue. Buttons, menus, keys and tank clicks call into ss, and ss events come back to refresh the
 * queue, record the current order, open the repair window and write operation logs. The order of
 * steps matters: ss must exist before the panels are built, and deleg1 reads ss and
 * opcSystemSetting, which only Window_Loaded sets.
 */
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Forms;
using AutoScale.UserControls;
using CustomControl;
using OPC.MicroScale.Business.Common.SystemManage.SystemClass;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using System.Threading;
using Microsoft.SqlServer.Server;
using UserAuthority;
using UserAuthority.Model;
using UserAuthority.BLL;
using TcpTxRx;
using LogType = Common.Log.LogType;
using OPC.MicroScale.Business.CustomMachine;

namespace AutoScale
{
    public partial class AutoDAMachine : BaseWindow
    {
        /// <summary>
        /// Holds the named mutex that ss_RepairStateChange creates with initial ownership. Each
        /// call to that handler overwrites the reference with a new Mutex object, whether or not
        /// that call got ownership.
        /// </summary>
        Mutex myMutex = null;
        /// <summary>
        /// Built once in Window_Loaded from the SysteSetting values and passed to the SwitchScale
        /// constructor. Later code reads EachScaleBucketNum and MachineNum from it to lay out the
        /// panels, deleg1 rewrites OperatorID on every rights callback, and OnChangePrintSetting
        /// changes IsPrint. It stays null if Window_Loaded throws before the object is built.
        /// </summary>
        OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting opcSystemSetting;
        /// <summary>
        /// Assigned once in Window_Loaded to an HMI, HMICheckWeight, CheckWeight, ASFABEx or DSFAB
        /// instance. Most handlers test it for null, because an exception earlier in Window_Loaded
        /// leaves it unassigned and the window still opens.
        /// </summary>
        OPC.MicroScale.Business.CustomMachine.SwitchScale ss;
        /// <summary>
        /// Created at the start of Window_Loaded. Only the Ready branch of ccSRun_ccClick uses it,
        /// to check the SQL server time before a run starts.
        /// </summary>
        BLL.Forms.B_AppConfig b_AppConfig;

        /// <summary>
        /// Created only when Mtd.MESExist is set. Keeping it in a field holds a reference to the
        /// instance whose GetMessage event the load handler subscribes to.
        /// </summary>
        TcpTxRx.DR dr;
        /// <summary>
        /// Binds the soft-dog status control to the shared RealTimeSoftDogNotify object right after
        /// the XAML is built. This binding does not depend on Window_Loaded, so the status shows
        /// even when machine setup later fails.
        /// </summary>
        public AutoDAMachine()
        {
            InitializeComponent();
            SoftDogState.DataContext = RealTimeSoftDogValue.RealTimeSoftDogNotify;
        }
        /// <summary>
        /// 载入事件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // One try covers the whole setup. A throw at any step, such as the MachineType parse,
            // the machine constructor or the panel binding, skips every later step. The error is
            // only logged, and the window stays open without a working machine.
            try
            {
                // Created before any step that can throw, so the SQL time check in ccSRun_ccClick
                // has an object whenever loading got this far.
                b_AppConfig = new B_AppConfig();
                //初始化错误信息栏
                ErrorMsg.FontColor = uc.CellFontColor.Red;
                // The six queue rows start with fixed colors: two finished, one running and three
                // waiting. WorkOrderSechdule_Refresh later recolors each row that holds an order
                // whose OrderState is 1, 2 or 3. Rows with no order keep the color they had
                // before.
                WoSchedule1.TbColor = uc.WoScheduleColor.Finished;
                WoSchedule2.TbColor = uc.WoScheduleColor.Finished;
                WoSchedule3.TbColor = uc.WoScheduleColor.Running;
                WoSchedule4.TbColor = uc.WoScheduleColor.Waiting;
                WoSchedule5.TbColor = uc.WoScheduleColor.Waiting;
                WoSchedule6.TbColor = uc.WoScheduleColor.Waiting;
                // Only the sixth row gets the DownSide style. It is set here once and never
                // changed by the refresh.
                WoSchedule6.TbStyle = uc.UserControlStyles.DownSide;
                
                // The line label is the machine ID with a '#' in front, so a MachineID of 3 shows
                // as "#3".
                LineNo.Text = "#" + Mtd.MachineID;
                //机器实时时钟
                Task taskRefreshTime = new Task(() =>
                {
                    // The clock loop has no exit condition. It runs until the process ends, which
                    // Window_Closing forces with Environment.Exit once the user confirms.
                    while(true)
                    {
                        // Invoke blocks until the UI thread runs the update, so a busy UI thread
                        // delays the next tick past one second.
                        GridTime.Dispatcher.Invoke(
                                new Action(() =>
                                {
                                    // Any exception while setting the texts is swallowed inside
                                    // the dispatched action. A single failed tick therefore cannot
                                    // end the loop.
                                    try
                                    {
                                        // DateTime.Now is read once, so the date and time blocks
                                        // always show the same instant. The formats give
                                        // year/month/day and a 24-hour clock with seconds.
                                        DateTime time = DateTime.Now;
                                        EquipDate.Text = time.ToString("yyyy/MM/dd");
                                        EquipTime.Text = time.ToString("HH:mm:ss");
                                    }
                                    catch { }
                                }
                                )
                            );

                        Thread.Sleep(1000);
                    }
                });

                // A Task built with its constructor and then started runs on the thread pool under
                // the default scheduler. Because of its endless Sleep loop, it holds one pool
                // thread for the life of the process.
                taskRefreshTime.Start();



                // These static events keep the lambdas, and so this window, alive for the life of
                // the process.
                B_MainForm.RefreshWorkOrder += new B_MainForm.ParamEventArgs(() =>
                {
                    // Runs on whatever thread raises RefreshWorkOrder. The refresh queries the
                    // database on that thread and marshals only the control updates through
                    // GWoSchedule.Dispatcher, so callers do not need to be on the UI thread.
                    WorkOrderSechdule_Refresh();
                });

                B_MainForm.UpdateWorkOrderBatch += new B_MainForm.UpdateWorkOrderBatchEventArgs((string WorkOderNo, int Batch) =>
                {
                    // Goes to the two-argument overload, which skips the database and the queue
                    // display. It only passes the order and batch to ss.UpdateWorkOrderBatch with
                    // true, and does nothing while ss is null.
                    WorkOrderSechdule_Refresh(WorkOderNo, Batch);
                });


                // The first load of the work-order list runs off the UI thread. The refresh method
                // marshals its own UI updates.
                Task taskRefreshWO = new Task(() =>
                {
                    // The connection flag is read once, when the task starts. If it is false, an
                    // error box opens and no queue load is tried. Later refreshes from events or
                    // the MES poll check the flag again on their own.
                    if (!Mtd.DatabaseConnectionOK)
                    {
                        // The task runs off the UI thread, and WMsgBox is a window, so it must be
                        // created and shown on the application dispatcher. Invoke keeps the task
                        // waiting until the box is closed.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                        }));
                    }
                    else
                        WorkOrderSechdule_Refresh();
                });

                taskRefreshWO.Start();


                // The push handler and the polling loop exist only with a MES. Without one, the
                // queue changes only at startup, on B_MainForm's RefreshWorkOrder event, on ss's
                // WorkOrderChange event and, when enabled, on the Modbus refresh event.
                if (Mtd.MESExist)
                {
                    dr = new DR();
                    // The handler runs on whatever thread raises GetMessage. Every message type
                    // other than NoticeRefreshWO is ignored, and a match triggers a queue reload
                    // without a batch reload.
                    dr.GetMessage += (mt) =>
                    {
                        if (mt == TcpTxRx.Function.MessageType.NoticeRefreshWO)
                            WorkOrderSechdule_Refresh();
                    };

                    // When a MES is present, the queue is polled every 15 s in addition to the
                    // push notice from DR. The loop never ends.
                    Task taskRefreshWO1 = new Task(() =>
                    {
                        while (true)
                        {
                            // The sleep comes first, so the first poll happens 15 seconds after
                            // load rather than at once. taskRefreshWO already covers the startup
                            // load.
                            Thread.Sleep(15000);
                            WorkOrderSechdule_Refresh();
                        }
                    });

                    taskRefreshWO1.Start();

                }

                // This inner try keeps a failed Modbus subscription from stopping the rest of the
                // setup. Unlike the outer catch, it shows the message to the user instead of
                // logging it.
                try
                {
                    if (Mtd.UseModbusInterface)
                    {
                        // The subscription is made only when the Modbus interface is enabled. The
                        // handler is bound directly to the refresh method, so the refresh runs on
                        // the thread that raises the Modbus event.
                        Business.ModbusServer.CustomFunCodeRefreshWOEvent += new Business.ModbusServer.CustomFunCodeRefreshWOArgs(WorkOrderSechdule_Refresh);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
                // Throws if MachineType is not a number. The catch below then logs the error and
                // skips the rest of the setup, leaving ss null.
                int ot = int.Parse(SysteSetting.MachineType); //OnLine Machine Type


                //OPTSetting
                opcSystemSetting = new SystemSetting
                {
                    ScaleNum = SysteSetting.ScaleNum,
                    Scale2Num = SysteSetting.Scale2Num,
                    MachineNum = SysteSetting.MachineNum,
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
                    LastScaleNoCheck = SysteSetting.LastScaleNoCheck,
                    isAutoCheckScale = SysteSetting.isAutoCheckScale,
                    AutoCheckScaleTolerance = SysteSetting.AutoCheckScaleTolerance,
                    ShowPartName = SysteSetting.ShowPartName,
                    CommType = SysteSetting.CommType,
                    EmptyScaleNum = SysteSetting.EmptyScaleNum,
                    IsUseAB = SysteSetting.IsUseAB,
                    MeterOver = SysteSetting.MeterOver,
                    TotalRepeat = SysteSetting.TotalRepeat                
                };

              

                // The print station name is a static value. Setting it here affects every user of
                // SystemSetting in the process.
                if (SysteSetting.FactoryCode.ToUpper() == Mtd.FactoryCode2DBarcode)
                    OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting.PrintStationName = "Scale012DBarcode";
                else
                    OPC.MicroScale.Business.Common.SystemManage.SystemClass.SystemSetting.PrintStationName = "Scale01";


                // A single machine hides the second-group rows (separator, tank row, spacer and
                // batch row) by setting them to zero star height. Only rows 0, 3 and 4 keep space.
                if (SysteSetting.MachineNum == 1)
                {
                    GridTWBody.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
                    GridTWBody.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Star);
                    GridTWBody.RowDefinitions[5].Height = new GridLength(0, GridUnitType.Star);
                    GridTWBody.RowDefinitions[6].Height = new GridLength(0, GridUnitType.Star); 
                    // The machine class is chosen from two flags. A manual scale type above 1
                    // selects an HMI variant, otherwise ASFABEx. TotalRepeat selects the
                    // check-weight variant of either. Two-machine lines always use DSFAB.
                    if(Convert.ToInt32(SysteSetting.OnLineManualScaleType) > 1)
                    {
                        if(SysteSetting.TotalRepeat)
                        {
                            ss = new OPC.MicroScale.Business.CustomMachine.HMICheckWeight(opcSystemSetting);
                        }
                        else
                        {
                            ss = new OPC.MicroScale.Business.CustomMachine.HMI(opcSystemSetting);
                        }                        
                    }
                    else
                    {
                        if (SysteSetting.TotalRepeat)
                        {
                            ss = new OPC.MicroScale.Business.CustomMachine.CheckWeight(opcSystemSetting);
                        }
                        else
                        {
                            ss = new OPC.MicroScale.Business.CustomMachine.ASFABEx(opcSystemSetting);
                        }
                    }
                    // The panels must be built after ss is assigned, because they bind only when
                    // ss is not null. Their data contexts are set further below.
                    InitLoadABucket();
                    // This must follow InitLoadABucket: both read EachScaleBucketNum and
                    // MachineNum from opcSystemSetting. When ShowTotalScale is set,
                    // InitLoadWoABatch also reads ss.TotalWorkBatch, so it needs ss assigned.
                    InitLoadWoABatch();
                }
                else
                {                    
                    // Every MachineNum other than 1 takes this path, including 0 or a negative
                    // value. It always builds the blue-area layout with both groups of scales.
                    ss = new OPC.MicroScale.Business.CustomMachine.DSFAB(opcSystemSetting);
                    // Unlike InitLoadABucket, InitLoadDBucket and InitLoadDWoBatch build the
                    // second group unconditionally. They size it from Scale2Num without checking
                    // MachineNum.
                    InitLoadDBucket();
                    InitLoadDWoBatch();
                }

                // Handlers are attached only once. Window_Loaded runs again if the window is
                // reloaded, and each run would add another subscription.
                ss.WorkOrderChange += new OPC.MicroScale.Business.CustomMachine.SwitchScale.WorkOrderChangeEventArgs(ss_WorkOrderChange);

                //for choose formula
                ss.FormualToChoose += new OPC.MicroScale.Business.CustomMachine.SwitchScale.ActionEventArgs(ss_FormualToChoose);
                // These two events drive the AbnormalRepairPA window and the shared
                // AbnormalRepairNotify values. The handlers may run off the UI thread, so the
                // window work goes through the application dispatcher.
                ss.RepairStateChange += new OPC.MicroScale.Business.CustomMachine.SwitchScale.RepairStateChangeEventArgs(ss_RepairStateChange);
                ss.RepairStateProcessChange += new OPC.MicroScale.Business.CustomMachine.SwitchScale.RepairStateProcessChangeEventArgs(ss_RepairStateProcessChange);
                // Until this event first fires, RealTimeValue keeps whatever order and batch it
                // held before. AddLog and the refresh's batch-reload check read those values.
                ss.WorkOrderBatchChange += new OPC.MicroScale.Business.CustomMachine.SwitchScale.WorkOrderBatchChangeEventArgs(ss_WorkOrderBatchChange);
                // AddLog is public and also serves as ss's logging handler. Each raise writes one
                // operation-log batch stamped with the current order and batch from RealTimeValue.
                ss.AddLog += new OPC.MicroScale.Business.CustomMachine.SwitchScale.AddLogEventArgs(AddLog);



                // These contexts feed the paths "TankNotify_NO_xx" and "WoBatchNotify_NO_xx" that
                // the init methods bound. The tank grids and batch grids each share one source
                // object.
                btnRun.DataContext = ss.MachineRealTime;
                // The second machine's run state is bound even on a single-machine line. The value
                // is whatever ss.MachineRealTime_02 holds for the chosen subclass.
                btnRun_2.DataContext = ss.MachineRealTime_02;
                Barcode.DataContext = ss.BarcodeNotify; //条码值
                // The barcode value and the error-barcode area share one notify object. Its
                // properties drive both the text and the area's visibility through their bindings.
                ErrorBarcodeGrid.DataContext = ss.BarcodeNotify; //条码格栏Visible
                GridABucketBody.DataContext = ss.TanksRealTime;
                GridTBucketBody.DataContext = ss.TanksRealTime;
                GridAWoBatchBody.DataContext = ss.WoBatchsRealTime;
                GridTWoBatchBody.DataContext = ss.WoBatchsRealTime;
                // FunBtn and btnRun share the same MachineRealTime object, so both react to the
                // same run-state changes.
                FunBtn.DataContext = ss.MachineRealTime;
                ErrorMsg.DataContext = ss.Alarm;


                // With ShowQRCode set, the QR control binds to the same Alarm object as the error
                // bar. Otherwise it is collapsed and gets no data context.
                if(Mtd.ShowQRCode)
                {
                    QRCode.DataContext = ss.Alarm;
                    QRCode.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    QRCode.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Setup errors are only logged, and no message box is shown. A failed load is
                // visible only in the log and in handlers that do nothing while ss is null.
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }




        /// <summary>
        /// Stores the order and batch that AddLog later writes to every log entry.
        /// </summary>
        void ss_WorkOrderBatchChange(string workOrderNo, int Batch)
        {
            try
            {
                // CurrentWorkOrderNo is also what WorkOrderSechdule_Refresh compares each queue
                // row against when deciding whether to reload that order's batch.
                RealTimeValue.CurrentWorkOrderNo = workOrderNo;
                RealTimeValue.CurrentBatch = Batch;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        /// <summary>
        /// Opens the manual formula dialog modally. Each time the dialog raises FormulaChoosed, the
        /// chosen parameter set is copied into a FormulaDetailModel and written to the machine
        /// through ss.
        /// </summary>
        void ss_FormualToChoose(object obj)
        {
            try
            {
                //选择称量参数
                frm_ManualChooseFormula wn = new frm_ManualChooseFormula();

                // The lambda runs once per FormulaChoosed raise. It may never run if the dialog
                // closes without a choice, and each run writes one formula row.
                wn.FormulaChoosed += new frm_ManualChooseFormula.PopEventArgs((AutoScale.Model.FormulaEntryParamModel fe) =>
                {
                    OPC.MicroScale.Business.CustomModel.FormulaDetailModel fdm = new OPC.MicroScale.Business.CustomModel.FormulaDetailModel();
                    // Most fields copy straight across, but some change name: ParamID becomes ID,
                    // FormulaCode becomes FormulaNo, MaterialWeight becomes SetValue, Inching
                    // becomes Inch and DropDiff becomes Drop.
                    fdm.ID = fe.ParamID;
                    fdm.FormulaNo = fe.FormulaCode;
                    fdm.BucketNo = fe.BucketNo;
                    // ConduitNo intentionally takes the same bucket number.
                    fdm.ConduitNo = fe.BucketNo;
                    fdm.MaterialNo = fe.MaterialNo;
                    fdm.SetValue = fe.MaterialWeight;
                    fdm.Speed1 = fe.Speed1;
                    fdm.Speed2 = fe.Speed2;
                    fdm.Speed3 = fe.Speed3;
                    fdm.Inch = fe.Inching;

                    fdm.Drop = fe.DropDiff;
                    fdm.Tolerance = fe.Tolerance;

                    // The conduit serial is taken from the last two characters of the bucket
                    // number, for example "A05" gives 5. A bucket number of one character is
                    // read whole.
                    fdm.ConduitSerialNo = Int32.Parse(string.IsNullOrEmpty(fdm.BucketNo) ? "0" : Math.Ceiling(decimal.Parse(fdm.BucketNo.Substring(Math.Max(0, fdm.BucketNo.Length - 2)))).ToString());//值为木桶序号。
                    // The last two characters of BucketNo go through decimal.Parse, so a tail such
                    // as "B12" gives 12 and "7" gives 7. A non-numeric tail like "AB" throws
                    // FormatException before anything is written. Without ss, a parsed row is
                    // simply dropped.
                    if (ss != null)
                    {
                        ss.ONS_ManualFormulaWrite(fdm);
                    }
                });
                // ShowDialog does not return until the dialog closes. The raise of FormualToChoose
                // that called this handler waits for it.
                wn.ShowDialog();              
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }   
        }

        void ss_WorkOrderChange(string workOrderNo)
        {
            // Any order change reloads the whole queue. objs stays null here, so no batch reload
            // follows from this path.
            WorkOrderSechdule_Refresh();
        }

       
        #region 事件
        /// <summary>
        /// Returns false on any exception, so a failing dog check blocks the run the same way an
        /// invalid licence does.
        /// </summary>
        private bool ct_LicenseEvent()
        {

            try
            {
                // A new EncryptDogMtd is created for each check. EncryptDogState is read from the
                // same instance straight after WORunEncryptDogCheck, so the check must run first.
                EncryptDogMtd edm = new EncryptDogMtd();
                edm.WORunEncryptDogCheck();

                return edm.EncryptDogState;

            }
            catch
            {
                return false;
            }
        }


        private string GetDogDate()
        {
            try
            {
                // The returned expiry text goes to the factory config dialog. It is empty when the
                // dog call throws.
                EncryptDogMtd edm = new EncryptDogMtd();
                return edm.GetExpiryDate();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 开始、暂停、关闭按钮事件
        /// </summary>
        void ccSRun_ccClick(SRunEnum sRun)
        {
            try
            {
                // Each run-button value maps to one ss call, and each call is skipped while ss is
                // null. Stop does nothing here, and a value not listed falls out of the switch.
                switch (sRun)
                {
                    case SRunEnum.Ready:
                        if(ss != null)
                        {
                            // Checks the SQL server time before starting. The run is refused while
                            // the database cannot answer.
                            if(!b_AppConfig.SqlTime())
                            {
                                MessageBox.Show(Application.Current.FindResource("A0074") == null ? 
                                                "SQL服务异常，请重启电脑!" : Application.Current.FindResource("A0074").ToString());
                                return;
                            }
                            // Ready is set before the licence check. If the check fails, the
                            // machine stays marked Ready without ONSystemRun being called.
                            if (!ss.MachineRealTime.Ready)
                            {
                                ss.MachineRealTime.Ready = true;

                                // ONSystemRun is reached only when Ready was false before this
                                // click and the dog check returns true. A click while Ready is
                                // already true does nothing.
                                if (ct_LicenseEvent())
                                {
                                    // Groups LEVEL-1A, 2A and 3A run as "A". Every other group,
                                    // including an empty or DEFAULT group, runs as "B".
                                    ss.ONSystemRun((UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-1A" || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-2A" || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-3A") ? "A" : "B");//系统运行。
                                    
                                }
                            }
                        }
                        
                        break;
                    case SRunEnum.Manual:
                        if (ss != null)
                        {
                            ss.ONShowManual();
                        }
                        break;
                    case SRunEnum.Reset:
                        if (ss != null)
                        {
                            ss.OnS_SystemRestart();  //系统复位。
                        }
                        break;
                    case SRunEnum.Pause:
                        if (ss != null)
                        {
                            // Pause and ReStart call the same ss method and differ only in the
                            // flag: true for Pause, false for ReStart.
                            ss.ONS_Pause(true);
                        }
                        break;
                    case SRunEnum.ReStart:
                        if (ss != null)
                        {
                            ss.ONS_Pause(false);
                        }
                        break;
                    case SRunEnum.Stop:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Unlike most handlers here, this one shows the full exception text to the
                // operator and does not write it to the log.
                MessageBox.Show(ex.ToString());
            }

        }
        #endregion

        /// <summary>
        /// 刷新排产单界面
        /// </summary>
        void WorkOrderSechdule_Refresh( string WorkOrderNo, int Batch)
        {

            // Called by B_MainForm.UpdateWorkOrderBatch. It does no database check and no queue
            // redraw, only the batch reload, with true as the third argument.
            if (ss != null) ss.UpdateWorkOrderBatch(WorkOrderNo, Batch, true);
        }


        /// <summary>
        /// 刷新排产单界面
        /// </summary>
        void WorkOrderSechdule_Refresh(object objs=null)
        {
            try
            {
                // The flag is checked on every call, so while the database is down each 15-second
                // MES poll opens another modal error box. Invoke makes the polling thread wait
                // until that box is closed.
                if (!Mtd.DatabaseConnectionOK)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        new WMsgBox("ERROR", "Database connection failure").ShowDialog();
                    }));
                    return;
                }

                // Authority follows the same group rule as the run button, except that DEFAULT or
                // a blank group gives null. The list query then receives null.
                string Authority = null;

                // A null UserGroupNo throws at ToUpper before the IsNullOrWhiteSpace check is
                // reached. The outer catch logs it as a database error.
                if (UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-1A" || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-2A" || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-3A")                   
                {
                    Authority = "A";
                }
                else if (UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "DEFAULT" || string.IsNullOrWhiteSpace(UserAuthority.Common.Mtd.UserGroupNo))
                {
                    Authority = null;
                }
                else
                {
                    Authority = "B";
                }
                // ss.Authority is set before the list query, so the machine and the queue always
                // work from the same group level.
                if (ss != null) ss.Authority = Authority;

                B_MainForm bmf = new B_MainForm();
                // The query runs on the calling thread, often a pool thread, and only the control
                // updates go through the dispatcher. A failure here skips the redraw and is logged
                // as a database error.
                var dt = bmf.GetWorkOrderList(Authority);

                // There are only six queue rows in XAML, so at most the first six orders are
                // shown.
                var count = dt.Rows.Count > 6 ?
                            6 : dt.Rows.Count;

                // Invoke waits for the redraw to finish. Redraws from the poller, MES, Modbus and
                // event threads therefore run one at a time on the UI thread and never interleave.
                GWoSchedule.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        try
                        {
                            // Every row is cleared first, so rows beyond the current count do not
                            // keep text from a longer earlier list.
                            for (int i = 0; i < GWoSchedule.Children.Count; i++)
                            {
                                // The cast expects every child of GWoSchedule to be a
                                // ucWoSchedule. Any other child throws InvalidCastException, which
                                // the catch below logs as a database error.
                                var ucWo = (ucWoSchedule)GWoSchedule.Children[i];
                                ucWo.C0Text = string.Empty;
                                ucWo.C1Text = string.Empty;
                                ucWo.C2Text = string.Empty;
                                ucWo.C3Text = string.Empty;
                                // Each row is rebound after its texts are emptied. Rows past the
                                // new count therefore show empty cells, not stale ones.
                                ucWo.BindData();
                            }

                            var size = 0;

                            // count is at most 6. GWoSchedule must hold at least count rows, or
                            // indexing Children throws and the rows not yet drawn stay empty.
                            for (int i = 0; i < count; i++)
                            {
                                var ucWo = (ucWoSchedule)GWoSchedule.Children[i];
                                // C0Text is the 1-based queue position, so the third order shows
                                // "3".
                                ucWo.C0Text = (i + 1).ToString();
                                ucWo.C1Text = dt.Rows[i]["WorkOrderNo"].ToString();
                                ucWo.C2Text = dt.Rows[i]["BatchNum"].ToString();

                                if (Mtd.ShowFormulaName)
                                {
                                    // Only FormulaName is tested for DBNull. DBNull.ToString
                                    // returns an empty string, so a DBNull FormulaCode or
                                    // WorkOrderNo also shows as empty.
                                    ucWo.C3Text = dt.Rows[i]["FormulaName"] != DBNull.Value ?
                                        dt.Rows[i]["FormulaName"].ToString() : string.Empty;
                                }
                                else
                                {
                                    ucWo.C3Text = dt.Rows[i]["FormulaCode"].ToString();
                                }

                                // The order number and formula text are padded to the same length
                                // so the two columns line up on the row.
                                size = ucWo.C1Text.Length > ucWo.C3Text.Length ?
                                        ucWo.C1Text.Length : ucWo.C3Text.Length;

                                // For example, "WO123" and "F1" give a size of 5, and C3Text
                                // becomes "F1" followed by three spaces. PadRight only adds spaces
                                // and never cuts text.
                                ucWo.C1Text = ucWo.C1Text.PadRight(size, ' ');
                                ucWo.C3Text = ucWo.C3Text.PadRight(size, ' ');

                                // OrderState 3 means finished, 2 running and 1 waiting. Any other
                                // value leaves the row's previous color.
                                switch (dt.Rows[i]["OrderState"].ToString())
                                {
                                    case "3":
                                        ucWo.TbColor = uc.WoScheduleColor.Finished;
                                        break;
                                    case "2":
                                        ucWo.TbColor = uc.WoScheduleColor.Running;
                                        break;
                                    case "1":
                                        ucWo.TbColor = uc.WoScheduleColor.Waiting;
                                        break;
                                }

                                ucWo.BindData();

                                #region 刷新后，自动刷新制单内容
                                try
                                {
                                    // Only a call that passes true reloads the batch of the
                                    // current order. The timer, MES and startup calls pass
                                    // nothing, so they redraw the queue only.
                                    if (dt.Rows[i]["WorkOrderNo"].ToString() == RealTimeValue.CurrentWorkOrderNo && objs != null && Convert.ToBoolean(objs))
                                    {
                                        if (ss != null)
                                        {
                                            // A BatchNum that is not an integer throws in
                                            // Convert.ToInt32. The inner catch logs it, and the
                                            // loop goes on drawing the remaining rows.
                                            ss.UpdateWorkOrderBatch(
                                                dt.Rows[i]["WorkOrderNo"].ToString(),
                                                Convert.ToInt32(dt.Rows[i]["BatchNum"].ToString()),
                                                true);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, LogType.exception);
                                }
                                #endregion
                            }
                        }
                        catch (Exception ex)
                        {
                            // Drawing errors are logged under the database log type, the same as
                            // failures of the query itself.
                            Log.GetIns().WriteErrorLog(ex, LogType.database);
                        }
                    }
                    )
                );
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.database);
            }

        }

        /// <summary>
        /// 菜单点击事件
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            // Menu codes not listed here do nothing. Every listed code except UserLogin needs ss
            // and is ignored while ss is null.
            switch (MenuCode)
            {
                case "MaterialAndBucket": //原料及罐桶配置
                    if (ss != null)
                    {
                        ss.GetMaterialTank();
                    }
                    break;
                case "FactoryParaConf": //厂家配置
                    // The factory dialog gets the current language,
                    // LoadDeviceXml.listWordCodeGroupModels and the dog expiry text. The expiry
                    // text is empty when the dog call throws.
                    if (ss != null)
                        ss.ONS_ShowFactoryConfig(UserAuthority.Common.Mtd.Language, LoadDeviceXml.listWordCodeGroupModels,GetDogDate());
                    break;
                case "BucketStock": //罐桶料盘库存
                    if (ss != null)
                        ss.ONS_GetMaterialStock(false);
                    break;


                case "UserLogin":
                    // UserLogin is the only menu action that does not need a machine. It just asks
                    // FunBtn to refresh its button state.
                    FunBtn.SetButtonStatus();
                    break;
                case "SystemConfig": //系统参数设置
                    if (ss != null)
                        ss.ONS_ShowSystemConfig(UserAuthority.Common.Mtd.Language, LoadDeviceXml.listWordCodeGroupModels);                    
                    break;
                case "BucketParamConf": //罐桶参数设置
                    if (ss != null)
                        ss.ONS_ShowBucketParamConfig(UserAuthority.Common.Mtd.Language, LoadDeviceXml.listWordCodeGroupModels);
                    break;
                case "UploadAlarm":
                    if (ss != null)
                        ss.ONS_ShowUploadAlarm(UserAuthority.Common.Mtd.Language, LoadDeviceXml.listWordCodeGroupModels);
                    break;
                case "IOState":
                    if (ss != null)
                        ss.ONS_ShowIOState();
                    break;
            }
        }

        /// <summary>
        /// 语言切换事件
        /// </summary>
        private void Menu1_ChangeLang(string MenuCode)
        {

        }

        /// <summary>
        /// 重置事件
        /// </summary>
        void FunBtn_ClickReset()
        {
            try
            {

                // Application.FindResource throws when a key is missing. That case lands in the
                // catch, is logged, and no reset is sent.
                MessageBoxResult mbr = System.Windows.MessageBox.Show(Application.Current.FindResource("A0048").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (mbr == MessageBoxResult.Yes)
                {
                    if (ss != null)
                    {
                        // The reset is chosen from btnRun's displayed RunState, not from ss's own
                        // flags. It is sent for every listed state except Stop.
                        switch (btnRun.RunState)
                        {
                            case SRunEnum.Ready:
                            case SRunEnum.Manual:
                            case SRunEnum.Reset:
                            case SRunEnum.Pause:
                            case SRunEnum.ReStart:
                                ss.OnS_SystemRestart();//系统复位。
                                break;
                            case SRunEnum.Stop:
                                break;
                        }
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.database);
            }
        }


        /// <summary>
        /// 自动手动按钮
        /// </summary>
        void FunBtn_AutoManualMode()
        {
            // The button toggles on the current state: Ready switches to manual with false, and
            // Manual switches back to automatic with true. Every other state leaves the mode
            // unchanged.
            if (ss != null)
            {
                switch (btnRun.RunState)
                {
                    case SRunEnum.Ready:
                        ss.ONS_SystemAM(false);//手动模式。
                        break;
                    case SRunEnum.Manual:
                        ss.ONS_SystemAM(true);//自动模式。
                        break;

                    case SRunEnum.Reset:
                        break;
                    case SRunEnum.Pause:
                        break;
                    case SRunEnum.ReStart:
                        break;
                    case SRunEnum.Stop:
                        break;
                }
            }
        }

        /// <summary>
        /// 切单与结单事件
        /// </summary>
        void FunBtn_FuntionButtonClick(object obj)
        {
            try
            {
                // Both values are filled by whichever branch runs. Button text that is neither
                // case leaves them at their defaults, and both switches fall through with no
                // action.
                string workOrderNo = string.Empty;
                int batch = 0;
                // obj.ToString() throws on a null argument, and the catch logs it.
                switch (obj.ToString())
                {
                    case "WO_Switch": //切单
                        B_MainForm m_fm = new B_MainForm();
                        // Switching is checked against the queue before anything else. Ending
                        // needs the current order. Both then share one confirmation flow below.
                        if (!m_fm.CanJumpOrderQueue())
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0044").ToString()).ShowDialog();

                            return;
                        }
                        break;
                    case "WO_Ending": //结单

                        // ss is used without a null check here. If the machine failed to start,
                        // this throws and the catch logs it.
                        workOrderNo = ss.CurrentWorkOrder.WorkOrderNo;
                        batch = ss.CurrentWorkOrder.CurrentBatch;
                        if (string.IsNullOrEmpty(workOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();

                            return;
                        }
                        break;
                }
                switch (obj.ToString())
                {
                    case "WO_Switch": //切单
                        // For a switch, the current order is read only after the queue check has
                        // passed. An empty order stops here with the same alarm used by ending.
                        workOrderNo = ss.CurrentWorkOrder.WorkOrderNo;
                        batch = ss.CurrentWorkOrder.CurrentBatch;
                        if (string.IsNullOrEmpty(workOrderNo))
                        {
                            new WMsgBox("ALARM", Application.Current.FindResource("A0045").ToString()).ShowDialog();

                            return;
                        }

                        if (System.Windows.MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            return;

                        // The batch is updated with false on a switch but with true on ending.
                        ss.UpdateWorkOrderBatch(workOrderNo, batch, false);
                        B_MainForm m_f = new B_MainForm();

                        // Unlike the ending branch, a switch does not call
                        // B_MainForm.RefreshWorkOrderList. The queue shows the jump only on a
                        // later refresh.
                        m_f.UpdateJumpState(workOrderNo);

                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();

                        break;
                    case "WO_Ending": //结单

                        if (System.Windows.MessageBox.Show(Application.Current.FindResource("A0046").ToString() + "?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

                        // The ending record sets TargetBatchNum to the batch now running. Ending
                        // at batch 4 of a 10-batch order stores 4 as the target.
                        AutoScale.Model.WorkOrderModel m = new Model.WorkOrderModel();
                        m.WorkOrderNo = workOrderNo;
                        m.TargetBatchNum = batch;


                        AutoScale.BLL.Forms.B_WorkOrder B_WorkOrder = new BLL.Forms.B_WorkOrder();

                        // The database update comes first. If UpdateWorkOrder throws, ss is not
                        // updated, the list refresh is skipped, and the error is logged.
                        B_WorkOrder.UpdateWorkOrder(m);
                        ss.UpdateWorkOrderBatch(workOrderNo, batch, true);
                        BLL.B_MainForm.RefreshWorkOrderList();

                        new WMsgBox("Message", Application.Current.FindResource("A0047").ToString()).ShowDialog();

                        break;
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        /// <summary>
        /// 窗口Unload事件
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading the main window shuts the whole application down.
            Application.Current.Shutdown();
            
        }

        /// <summary>
        /// 窗口Cloing事件
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // With ss null, for example after a failed load, nothing here runs. The window closes
            // with no prompt and no OPC disconnect.
            try
            {
                if (ss != null)
                {
                    // Closing is refused while the machine is ready, measuring or paused, so a
                    // running batch cannot be left mid-way.
                    if(ss.MachineRealTime.Ready || ss.MachineRealTime.Measurement || ss.MachineRealTime.Pause)
                    {
                        // Only the first machine's MachineRealTime flags are checked. Setting
                        // e.Cancel keeps the window open, and the return skips the confirmation.
                        MessageBox.Show(Application.Current.FindResource("A0050").ToString());
                        e.Cancel = true;
                        return;
                    }

                    MessageBoxResult mbr = System.Windows.MessageBox.Show(Application.Current.FindResource("A0051").ToString() + "?", Application.Current.FindResource("A0049").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (mbr != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // This runs only after the user confirms. If the disconnect throws, the catch
                    // logs it, e.Cancel stays false and the window closes normally without
                    // reaching Environment.Exit.
                    OPCSystemSetting.DisConnectServer();
                   
                    // Exits the process at once after disconnecting OPC. Nothing after this point
                    // runs.
                    Environment.Exit(0);
                                                       
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
           
        }

        /// <summary>
        /// 水槽点击
        /// </summary>
        void ccTank_ccClick(string BucketNO, string WorkOrderNo, object obj)
        {
            try
            {
                // Tanks without a number or a work order ignore clicks. A non-numeric tank number
                // throws in int.Parse and is logged.
                if (string.IsNullOrWhiteSpace(BucketNO)) return;

                var bn = int.Parse(BucketNO);

                if (string.IsNullOrWhiteSpace(WorkOrderNo)) return;

                if (ss == null) return;


                // The dialog receives the tank number as an int, so "07" becomes 7, along with the
                // work order bound to that tank.
                frm_ModifyParameter fmp = new frm_ModifyParameter(WorkOrderNo, bn);

                // After the dialog finishes an update, the lambda reloads that order's parameters
                // through ss. It uses the WorkOrderNo captured from this click.
                fmp.FinishUpdate += new frm_ModifyParameter.ParamEventArgs((object obj1) =>
                {
                    ss.UpdateWorkOrderParameter(WorkOrderNo);
                });

                fmp.ShowDialog();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }



        #region"绑定控件FindResource RenderedEvent"
        private void WindowRendered(object sender, EventArgs e)
        {
            
            try
            {
                // In the designer this is skipped, so the authority API, the menu load and the
                // login do not run there.
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    //初始化基础属性
                    UserAuthority.BLL.B_Api api = new UserAuthority.BLL.B_Api();
                    // The same handler serves both the rights check and the rights init, so every
                    // login reapplies all button rights.
                    api.SetFormAuthCheckDelegentEvent(deleg1);
                    api.SetFormAuthInitDelegentEvent(deleg1);
                    // The menus are loaded before Login and before the GetMenu lookups below. Each
                    // lookup checks for null, so a missing menu code just leaves its item alone.
                    Menu1.MenuLoad();                 
                    // The delegates must be registered before Login so that the first login
                    // already applies the rights.
                    api.Login();
                    B_MainForm.RefreshWorkOrderList(); 
                    MenuItem menu = api.GetMenu("M007");
                    if (menu != null)
                    {
                        if (Mtd.FoolProofing)//展示防呆功能 
                        {
                            menu.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            menu.Visibility = Visibility.Collapsed;
                        }
                    }
                    // M041 is shown exactly when M007 is hidden, so only one of the two menus is
                    // visible at a time.
                    menu = api.GetMenu("M041");
                    if (menu != null)
                    {
                        if (Mtd.FoolProofing)//标准线没有防呆功能 
                        {
                            menu.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            menu.Visibility = Visibility.Visible;
                        }
                    }
                    // M073 follows PrintBarcode: it is shown when barcode printing is on and
                    // collapsed when it is off.
                    menu = api.GetMenu("M073");
                    if (menu != null)
                    {
                        if (Mtd.PrintBarcode)//监控菜单，没有条码打印，移除 
                        {
                            menu.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            menu.Visibility = Visibility.Collapsed;
                        }
                    }
                    
                    // M004 is changed only when A/B mode is on. Otherwise it keeps the visibility
                    // it had after login.
                    if (Mtd.IsUseAB)
                    {
                        menu = api.GetMenu("M004");
                        if (menu != null)
                        {
                            // With A/B mode on, M004 is hidden from A-level, blank and DEFAULT
                            // groups.
                            if (UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-1A" || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-2A" || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-3A" 
                                || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "" || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "DEFAULT")
                            {
                                // Only an exactly empty group counts as blank here. A group of
                                // spaces, which the queue refresh treats like DEFAULT, leaves M004
                                // visible.
                                menu.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                menu.Visibility = Visibility.Visible;
                            }
                        }
                    }
                    
                }
                
            }
            catch (Exception ise)
            {
                // Failures in this setup are shown with full exception text and are not written to
                // the log.
                MessageBox.Show(ise.ToString());               
            }
          
        }


        /// <summary>
        /// 权限初始化与检测
        /// </summary>
        /// <param name="p"></param>
        void deleg1(string[] p)
        {
            try
            {
                //公用的Power功能，用于权限检查
                UserAuthority.BLL.B_Api api = new UserAuthority.BLL.B_Api();
                // Rights are read fresh from the API on each call. M037 decides the reset, switch,
                // finish, tank-monitor and MeterOver rights, and M100's numbers go to
                // ss.ControlIsShow.
                List<AuthModel> listAuth = api.GetAuthByMenuNo("M037");//控制各种手动与自动相关控制
                List<AuthModel> listAuth1 = api.GetAuthByMenuNo("M100");//控制是否显示工单序列

                // opcSystemSetting is null until Window_Loaded builds it, so a callback before
                // then skips this step. The object given to the SwitchScale constructor is updated
                // in place.
                if(opcSystemSetting != null)
                {
                    opcSystemSetting.OperatorID = UserAuthority.Common.Mtd.UserName;
                }
                
                bool iscontrol = false;
                #region listAuth
                // Each right starts false and turns true only when its AuthNo is listed, so a
                // missing right disables its button.
                foreach (AuthModel authModelItem in listAuth)
                {
                    // AuthNo is trimmed and compared case-sensitively, so " Reset " matches but
                    // "reset" does not. The loop stops at the first match.
                    if (authModelItem.AuthNo.Trim() == "Reset")//控制复位按钮
                    {
                        iscontrol = true;
                        break;
                    }
                }
                FunBtn.ImgReset.IsEnabled = iscontrol;

                iscontrol = false;
                foreach (AuthModel authModelItem in listAuth)
                {
                    if (authModelItem.AuthNo.Trim() == "Switch")//控制切单按钮
                    {
                        iscontrol = true;
                        break;
                    }
                }
                FunBtn.ImgChaDan.IsEnabled = iscontrol;

                iscontrol = false;
                foreach (AuthModel authModelItem in listAuth)
                {
                    if (authModelItem.AuthNo.Trim() == "Finish")//控制结单按钮
                    {
                        iscontrol = true;
                        break;
                    }
                }
                FunBtn.ImgEnd.IsEnabled = iscontrol;
                #endregion
                #region listAuth1

                List<string> listNo = new List<string> { };//控制工单进度刷新时控件的显示与隐藏。
                foreach (AuthModel authModelItem in listAuth1)
                {
                    // M100 numbers are passed on untrimmed, unlike the M037 checks, which trim
                    // before comparing.
                    listNo.Add(authModelItem.AuthNo);
                }
                // ss is used here without a null check. If it is null, the empty catch below skips
                // every later right, leaving both tank grids enabled and the MeterOver setting
                // unapplied.
                ss.ControlIsShow(listNo);
                #endregion
              
   
                iscontrol = false;
                foreach (AuthModel authModelItem in listAuth)
                {
                    if (authModelItem.AuthNo.Trim() == "FMonit")
                    {
                        iscontrol = true;
                        break;
                    }
                }

               
                // Both tank grids share the FMonit right. A disabled grid passes no input to its
                // tanks, so their clicks cannot open the parameter dialog.
                GridABucketBody.IsEnabled = iscontrol;
                GridTBucketBody.IsEnabled = iscontrol;
                

                iscontrol = false;
                foreach (AuthModel authModelItem in listAuth)
                {
                    if (authModelItem.AuthNo.Trim() == "MeterOver")
                    {
                        iscontrol = true;
                        break;
                    }
                }

                // The flag is true only when MeterOver is listed under M037. Without that right,
                // SetTankValue gets false.
                if (ss != null)
                    ss.SetTankValue(iscontrol);//实时高亮，仅改iscontrol在画面生效。
            }
            catch
            {
            }
        }
        #endregion

        #region 框架扩展函数与菜单连接

        void MenuClickEvent(string pMenuNo, List<AuthModel> pListAuth)
        {
            // Passes the menu code and its rights list unchanged to the inherited
            // OnMenuClickEvent.
            OnMenuClickEvent(pMenuNo, pListAuth);
        }

        protected override void OnChangeLanguage(string LanguageCode)
        {
            // The menu is relabelled first, then ss is asked to relabel. The ss step is skipped
            // when setup failed.
            Menu1._changeLanguage(LanguageCode);
            if (ss != null)
                ss.ONL_ChangeLanguage();
        }

        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // The base window's menu hook goes into the same switch that handles direct menu
            // clicks.
            Menu1_AfterMenuClick(MenuCode);
        }

        protected override void OnChangePrintSetting(bool IsPrint)
        {
            // Throws if Window_Loaded failed before opcSystemSetting was created.
            opcSystemSetting.IsPrint = IsPrint;
        }
        #endregion
     
        private void SomeCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            // Dispatch is by the command's Text, so only a RoutedUICommand whose Text is exactly
            // "F8" acts. Any other command type throws InvalidCastException in the cast.
            switch (((RoutedUICommand)e.Command).Text)
            {
                case "F8":
                    ManualBarcode manualBarcode = new ManualBarcode();
                    // F8 binds the manual barcode dialog straight to ss. If the machine failed to
                    // load, ss is null and the key press throws.
                    manualBarcode.manualBarcodeComplete = new ManualBarcode.ManualBarcodeComplete(ss.ManualQueryBarcode);
                    manualBarcode.ShowDialog();
                    break;
            }
        }
        /// <summary>
        /// 动态载入蓝色区域水槽控件
        /// </summary>
        private void InitLoadDBucket()
        {
            // Builds both tank grids of the two-machine layout. Column 0 holds resource-captioned
            // headers, and columns 1 onward hold one tank per scale, with a second tank row when
            // EachScaleBucketNum is 2. Numbering continues from the first grid into the second,
            // and live values bind by path into ss.TanksRealTime, which Window_Loaded sets as both
            // grids' DataContext.
            try
            {
                //从A01开始，载入第一个水槽

                ccTank ct = new ccTank();
                // SetResourceReference makes the header captions track resource changes. A
                // language switch therefore relabels them without rebuilding the grid.
                ct.SetResourceReference(ccTank.TankNoProperty, "TankNo");                
                if (Mtd.ShowPartName)
                    ct.SetResourceReference(ccTank.MaterialNoProperty, "MaterialName");
                else
                    ct.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                ct.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                ct.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                ct.OutsideThickness = new Thickness(2, 2, 0, 2);
                ct.InsideCornerRadius = new CornerRadius(1.5);
                ct.InsideThickness = new Thickness(2, 2, 1, 2);
                Grid.SetColumn(ct, 0);
                Grid.SetRow(ct, 0);
                GridABucketBody.Children.Add(ct);
                // The header adds the first row and column. Each scale iteration below adds one
                // more column, so scale i sits in column i.
                GridABucketBody.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // EachScaleBucketNum is set in Window_Loaded to 1 when FunctionType is 1,
                // otherwise 2. Every tank layout branch depends on it being exactly 1 or 2.
                if (opcSystemSetting.EachScaleBucketNum == 2)
                {
                    // With two buckets, the header's bottom border drops to 1. Together with the
                    // lower header's top border of 1, the pair shows one 2-pixel line.
                    ct.OutsideThickness = new Thickness(2, 2, 0, 1);
                    ccTank ct1 = new ccTank();
                    ct1.SetResourceReference(ccTank.TankNoProperty, "TankNo");                    
                    if (Mtd.ShowPartName)
                        ct1.SetResourceReference(ccTank.MaterialNoProperty, "MaterialName");
                    else
                        ct1.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                    ct1.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                    ct1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ct1.OutsideThickness = new Thickness(2, 1, 0, 2);
                    ct1.InsideCornerRadius = new CornerRadius(1.5);
                    ct1.InsideThickness = new Thickness(2, 2, 1, 2);
                    Grid.SetColumn(ct1, 0);
                    Grid.SetRow(ct1, 1);
                    GridABucketBody.Children.Add(ct1);
                    GridABucketBody.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                    // The two-row tank panel needs the top row's share of GridTWBody; this
                    // restores the 6* set in XAML.
                    GridTWBody.RowDefinitions[0].Height = new GridLength(6, GridUnitType.Star);
                }

                ccTank ct2 = new ccTank();
                ct2.SetResourceReference(ccTank.TankNoProperty, "TankNo");              
                if (Mtd.ShowPartName)
                    ct2.SetResourceReference(ccTank.MaterialNoProperty, "MaterialName");
                else
                    ct2.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                ct2.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                ct2.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                ct2.OutsideThickness = new Thickness(2, 2, 0, 2);
                ct2.InsideCornerRadius = new CornerRadius(1.5);
                ct2.InsideThickness = new Thickness(2, 2, 1, 2);
                // The second group's header gets a yellow outer and blue inner brush, the same
                // colors every second-group tank receives below.
                ct2.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                ct2.InsideBrush = new SolidColorBrush(Colors.Blue);
                Grid.SetColumn(ct2, 0);
                Grid.SetRow(ct2, 0);
                GridTBucketBody.Children.Add(ct2);
                GridTBucketBody.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                GridTBucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                if (opcSystemSetting.EachScaleBucketNum == 2)
                {
                    ct2.OutsideThickness = new Thickness(2, 2, 0, 1);
                    ccTank ct3 = new ccTank();
                    ct3.SetResourceReference(ccTank.TankNoProperty, "TankNo");                    
                    if (Mtd.ShowPartName)
                        ct3.SetResourceReference(ccTank.MaterialNoProperty, "MaterialName");
                    else
                        ct3.SetResourceReference(ccTank.MaterialNoProperty, "MaterialCode");
                    ct3.SetResourceReference(ccTank.MaterialStockProperty, "MaterialStorage");
                    ct3.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ct3.OutsideThickness = new Thickness(2, 1, 0, 2);
                    ct3.InsideCornerRadius = new CornerRadius(1.5);
                    ct3.InsideThickness = new Thickness(2, 2, 1, 2);
                    ct3.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    ct3.InsideBrush = new SolidColorBrush(Colors.Blue);
                    Grid.SetColumn(ct3, 0);
                    Grid.SetRow(ct3, 1);
                    GridTBucketBody.Children.Add(ct3);
                    GridTBucketBody.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    // The second group's tank row gets the same 6* restore as the first group's
                    // row 0.
                    GridTWBody.RowDefinitions[2].Height = new GridLength(6, GridUnitType.Star);
                }

                // Both bucket grids get the same column count so their columns line up. If
                // ScaleNum is 6 and Scale2Num is 8, diffNum is -2 and the first grid gets 2 filler
                // columns. If ScaleNum is 8 and Scale2Num is 6, diffNum is 2 and the second grid
                // gets them.
                var diffNum = SysteSetting.ScaleNum - SysteSetting.Scale2Num;
                var addNum1 = 0;
                addNum1 = diffNum >= 0 ? 0 : Math.Abs(diffNum);

                // With ScaleNum 6 and Scale2Num 8, this loop runs 8 times. i from 1 to 6 builds
                // real tanks, and i of 7 and 8 builds unnumbered fillers.
                for (int i = 1; i <= SysteSetting.ScaleNum + addNum1; i++)
                {
                    GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ccTank ct4 = new ccTank();

                    ct4.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ct4.OutsideThickness = new Thickness(0, 2, 0, 2);
                    ct4.InsideCornerRadius = new CornerRadius(1.5);
                    ct4.InsideThickness = new Thickness(1, 2, 1, 2);
                    //绑定号码
                    int cno = (i - 1) * opcSystemSetting.EachScaleBucketNum + 1;
                    // Upper-tank numbers are (i-1)*EachScaleBucketNum+1. With two buckets, column
                    // 3 holds tanks 5 and 6. With one bucket, column 3 holds tank 3.
                    if (diffNum >= 0)
                    {
                        // When diffNum is 0 or more, this grid has no fillers. The last real scale
                        // therefore takes the closing right border of 2.
                        if (i == SysteSetting.ScaleNum)
                        {
                            ct4.InsideThickness = new Thickness(1, 2, 2, 2);
                            ct4.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }
                        // The lock indicator shows only when FoolProofing is on.
                        ct4.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                        ct4.TankNo = cno.ToString();
                        if (ss != null)
                        {
                            // Property paths go up to TankNotify_NO_24 only. Columns past 24 are
                            // laid out but stay unbound, so they show no live data.
                            if (i <= 24)
                            {
                                // Paths pad the number to two digits while TankNo shows it plain.
                                // Tank 5 binds TankNotify_NO_05.LowLevel and displays "5".
                                ct4.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno));
                                if (Mtd.ShowPartName)
                                    ct4.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno));
                                else
                                    ct4.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno));
                                ct4.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno));
                                ct4.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno));
                                ct4.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno));
                                ct4.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno));

                                ct4.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno));
                            }
                        }

                        // Every real tank gets the click handler. The handler ignores clicks while
                        // the tank number or the bound work order is empty.
                        ct4.ccClick += ccTank_ccClick;
                    }
                    else
                    {
                        // When this grid needs fillers, only the first ScaleNum columns get
                        // numbers, bindings and clicks.
                        if (i <= SysteSetting.ScaleNum)
                        {
                            ct4.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                            ct4.TankNo = cno.ToString();
                            
                            if (ss != null)
                            {
                                if (i <= 24)
                                {
                                    ct4.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno));
                                    if (Mtd.ShowPartName)
                                        ct4.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno));
                                    else
                                        ct4.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno));
                                    ct4.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno));
                                    ct4.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno));
                                    ct4.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno));
                                    ct4.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno));

                                    ct4.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno));
                                }
                            }
                            ct4.ccClick += ccTank_ccClick;
                        }
                        else
                        {
                            // Filler columns have no tank number, binding or click handler. Only
                            // the last one gets the closing right border.
                            if (i == SysteSetting.ScaleNum + addNum1)
                            {
                                ct4.InsideThickness = new Thickness(1, 2, 2, 2);
                                ct4.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }

                    }
                    // Scale columns start at 1 because column 0 belongs to the header.
                    Grid.SetColumn(ct4, i);
                    Grid.SetRow(ct4, 0);
                    GridABucketBody.Children.Add(ct4);


                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        ccTank ct5 = new ccTank();
                        ct5.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                        // In the two-bucket layout the upper tank's bottom border is thinned to 1
                        // so that, with the lower tank's top border of 1, the pair shows one
                        // 2-pixel line.
                        ct4.OutsideThickness = new Thickness(0, 2, 0, 1);
                        ct5.OutsideThickness = new Thickness(0, 1, 0, 2);
                        ct5.InsideCornerRadius = new CornerRadius(1.5);
                        ct5.InsideThickness = new Thickness(1, 2, 1, 2);
                        // The lower tank takes the next number, so column 2 holds tanks 3 and 4.
                        int cno5 = (i - 1) * opcSystemSetting.EachScaleBucketNum + 2;
                        //绑定
                        if (diffNum >= 0)
                        {
                            if (i == SysteSetting.ScaleNum)
                            {
                                ct5.InsideThickness = new Thickness(1, 2, 2, 2);
                                // On the last real column the right edge of 2 is added to both
                                // tanks. The upper tank keeps its bottom border of 1, so the
                                // shared line stays 2 pixels.
                                ct4.OutsideThickness = new Thickness(0, 2, 2, 1);
                                ct5.OutsideThickness = new Thickness(0, 1, 2, 2);
                            }
                            ct5.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                            ct5.TankNo = cno5.ToString();
                            if (ss != null)
                            {
                                if (i <= 24)
                                {
                                    ct5.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno5));
                                    if (Mtd.ShowPartName)
                                        ct5.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno5));
                                    else
                                        ct5.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno5));
                                    ct5.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno5));
                                    ct5.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno5));
                                    ct5.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno5));
                                    ct5.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno5));

                                    ct5.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno5));
                                }
                            }

                            ct5.ccClick += ccTank_ccClick;
                        }
                        else
                        {
                            if (i <= SysteSetting.ScaleNum)
                            {
                                ct5.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                                ct5.TankNo = cno5.ToString();
                                if (ss != null)
                                {
                                    if (i <= 24)
                                    {
                                        ct5.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno5));
                                        if (Mtd.ShowPartName)
                                            ct5.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno5));
                                        else
                                            ct5.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno5));
                                        ct5.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno5));
                                        ct5.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno5));
                                        ct5.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno5));
                                        ct5.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno5));

                                        ct5.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno5));
                                    }
                                }
                                ct5.ccClick += ccTank_ccClick;
                            }
                            else
                            {
                                if (i == SysteSetting.ScaleNum + addNum1)
                                {
                                    ct5.InsideThickness = new Thickness(1, 2, 2, 2);
                                    ct4.OutsideThickness = new Thickness(0, 2, 2, 1);
                                    ct5.OutsideThickness = new Thickness(0, 1, 2, 2);
                                }
                            }

                        }




                        Grid.SetColumn(ct5, i);
                        // Row 1 exists only because the header added a second row definition when
                        // EachScaleBucketNum is 2.
                        Grid.SetRow(ct5, 1);
                        GridABucketBody.Children.Add(ct5);
                    }


                }


                var addNum2 = 0;
                // This mirrors addNum1: fillers go to the second grid only when it has fewer
                // scales. ScaleNum 8 and Scale2Num 6 give 2 fillers.
                addNum2 = diffNum < 0 ? 0 : Math.Abs(diffNum);
                for (int i = 1; i <= SysteSetting.Scale2Num + addNum2; i++)
                {
                    GridTBucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ccTank ct4 = new ccTank();

                    ct4.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ct4.OutsideThickness = new Thickness(0, 2, 0, 2);
                    ct4.InsideCornerRadius = new CornerRadius(1.5);
                    ct4.InsideThickness = new Thickness(1, 2, 1, 2);
                    ct4.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    ct4.InsideBrush = new SolidColorBrush(Colors.Blue);
                    //绑定号码
                    int cno = (i - 1) * opcSystemSetting.EachScaleBucketNum + 1 + SysteSetting.ScaleNum * opcSystemSetting.EachScaleBucketNum;
                    // Second-group numbers continue after the first group's
                    // ScaleNum*EachScaleBucketNum tanks. With ScaleNum 6 and two buckets, column 1
                    // here holds tanks 13 and 14. When diffNum is 0 or less, this grid has no
                    // fillers.
                    if (diffNum <= 0)
                    {
                        if (i == SysteSetting.Scale2Num)
                        {
                            ct4.InsideThickness = new Thickness(1, 2, 2, 2);
                            ct4.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }
                        ct4.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                        ct4.TankNo = cno.ToString();

                        if (ss != null)
                        {
                            // The limit counts first-group columns too. Second-group column i is
                            // bound only while ScaleNum + i stays within 24.
                            if (i + SysteSetting.ScaleNum <= 24)
                            {
                                ct4.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno));
                                if (Mtd.ShowPartName)
                                    ct4.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno));
                                else
                                    ct4.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno));
                                ct4.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno));
                                ct4.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno));
                                ct4.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno));
                                ct4.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno));

                                ct4.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno));
                            }
                        }

                        ct4.ccClick += ccTank_ccClick;
                    }
                    else
                    {
                        if (i <= SysteSetting.Scale2Num)
                        {
                            ct4.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                            ct4.TankNo = cno.ToString();

                            if (ss != null)
                            {
                                if (i + SysteSetting.ScaleNum <= 24)
                                {
                                    ct4.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno));
                                    if (Mtd.ShowPartName)
                                        ct4.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno));
                                    else
                                        ct4.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno));
                                    ct4.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno));
                                    ct4.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno));
                                    ct4.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno));
                                    ct4.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno));

                                    ct4.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno));
                                }
                            }
                            ct4.ccClick += ccTank_ccClick;
                        }
                        else
                        {
                            if (i == SysteSetting.Scale2Num + addNum2)
                            {
                                ct4.InsideThickness = new Thickness(1, 2, 2, 2);
                                ct4.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }

                    }
                    Grid.SetColumn(ct4, i);
                    Grid.SetRow(ct4, 0);
                    GridTBucketBody.Children.Add(ct4);


                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        ccTank ct5 = new ccTank();
                        ct5.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);

                        ct4.OutsideThickness = new Thickness(0, 2, 0, 1);
                        ct5.OutsideThickness = new Thickness(0, 1, 0, 2);

                        ct5.InsideCornerRadius = new CornerRadius(1.5);
                        ct5.InsideThickness = new Thickness(1, 2, 1, 2);
                        ct5.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                        ct5.InsideBrush = new SolidColorBrush(Colors.Blue);
                        // For the same example, the lower tank is 0*2+2+12, which gives 14.
                        int cno5 = (i - 1) * opcSystemSetting.EachScaleBucketNum + 2 + SysteSetting.ScaleNum * opcSystemSetting.EachScaleBucketNum;
                        //绑定
                        if (diffNum <= 0)
                        {
                            if (i == SysteSetting.Scale2Num)
                            {
                                ct5.InsideThickness = new Thickness(1, 2, 2, 2);
                                ct4.OutsideThickness = new Thickness(0, 2, 2, 1);
                                ct5.OutsideThickness = new Thickness(0, 1, 2, 2);
                            }
                            ct5.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                            ct5.TankNo = cno5.ToString();
                            if (ss != null)
                            {
                                if (i + SysteSetting.ScaleNum <= 24)
                                {
                                    ct5.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno5));
                                    if (Mtd.ShowPartName)
                                        ct5.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno5));
                                    else
                                        ct5.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno5));
                                    ct5.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno5));
                                    ct5.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno5));
                                    ct5.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno5));
                                    ct5.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno5));

                                    ct5.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno5));
                                }
                            }

                            ct5.ccClick += ccTank_ccClick;
                        }
                        else
                        {
                            if (i <= SysteSetting.Scale2Num)
                            {
                                ct5.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                                ct5.TankNo = cno5.ToString();
                                if (ss != null)
                                {
                                    if (i + SysteSetting.ScaleNum <= 24)
                                    {
                                        ct5.SetBinding(ccTank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno5));
                                        if (Mtd.ShowPartName)
                                            ct5.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno5));
                                        else
                                            ct5.SetBinding(ccTank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno5));
                                        ct5.SetBinding(ccTank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno5));
                                        ct5.SetBinding(ccTank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno5));
                                        ct5.SetBinding(ccTank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno5));
                                        ct5.SetBinding(ccTank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno5));

                                        ct5.SetBinding(ccTank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno5));
                                    }
                                }
                                ct5.ccClick += ccTank_ccClick;
                            }
                            else
                            {
                                if (i == SysteSetting.Scale2Num + addNum2)
                                {
                                    ct5.InsideThickness = new Thickness(1, 2, 2, 2);
                                    ct4.OutsideThickness = new Thickness(0, 2, 2, 1);
                                    ct5.OutsideThickness = new Thickness(0, 1, 2, 2);
                                }
                            }
                        }

                        Grid.SetColumn(ct5, i);
                        Grid.SetRow(ct5, 1);
                        GridTBucketBody.Children.Add(ct5);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }


        /// <summary>
        /// 动态载入蓝色区域生产参数控件
        /// </summary>
        private void InitLoadDWoBatch()
        {
            // Builds the batch panels of the two-machine layout. Each grid gets a header in column
            // 0, then one ccWoBatch per scale bound by path into ss.WoBatchsRealTime. Slots 1 to
            // ScaleNum feed the first group, and the second grid's header binds two summary slots.
            // Columns follow the same filler scheme as the tank grids, so each batch grid has as
            // many columns as the tank grid above it.
            try
            {
                ccWoBatch wb = new ccWoBatch();
                // The first header's captions come from resources, so they follow language changes
                // without rebuilding.
                wb.SetResourceReference(ccWoBatch.SettingValueProperty, "SettingValue");
                wb.SetResourceReference(ccWoBatch.ScaleRealValueProperty, "RealTimeValue");
                wb.SetResourceReference(ccWoBatch.WorkOrderNoProperty, "WorkOrder");
                wb.SetResourceReference(ccWoBatch.BatchProperty, "ExecutingBatch");
                wb.SetResourceReference(ccWoBatch.SetTotalValueProperty, "SettingTotalValue");
                wb.SetResourceReference(ccWoBatch.ActualTotalValueProperty, "ActualTotalValue");



                wb.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                wb.OutsideThickness = new Thickness(2, 2, 0, 2);
                wb.InsideCornerRadius = new CornerRadius(1.5);
                wb.InsideThickness = new Thickness(2, 2, 1, 2);

                Grid.SetColumn(wb, 0);
                Grid.SetRow(wb, 0);
                GridAWoBatchBody.Children.Add(wb);
                GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                ccWoBatch wb1 = new ccWoBatch();
                wb1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                wb1.OutsideThickness = new Thickness(2, 2, 0, 2);
                wb1.InsideCornerRadius = new CornerRadius(1.5);
                wb1.InsideThickness = new Thickness(2, 2, 1, 2);
                wb1.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                wb1.InsideBrush = new SolidColorBrush(Colors.Blue);
                // The second grid's header shows no captions. It binds two summary slots,
                // ScaleNum+1 and ScaleNum+2, so a ScaleNum of 6 binds slots 07 and 08.
                wb1.EmptyScale = true;

                //绑定工单
                wb1.SetBinding(ccWoBatch.WorkOrderNo2Property, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", SysteSetting.ScaleNum + 1));
                wb1.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", SysteSetting.ScaleNum + 1));
                wb1.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", SysteSetting.ScaleNum + 1));
                wb1.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", SysteSetting.ScaleNum + 1));
                wb1.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", SysteSetting.ScaleNum + 1));

                // The second summary slot goes to the ...3 and ...2 variants of the properties, so
                // both slots show side by side in one control.
                wb1.SetBinding(ccWoBatch.WorkOrderNo3Property, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", SysteSetting.ScaleNum + 2));
                wb1.SetBinding(ccWoBatch.Batch2Property, string.Format("WoBatchNotify_NO_{0:00}.Batch", SysteSetting.ScaleNum + 2));
                wb1.SetBinding(ccWoBatch.SetTotalValue2Property, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", SysteSetting.ScaleNum + 2));
                wb1.SetBinding(ccWoBatch.ActualTotalValue2Property, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", SysteSetting.ScaleNum + 2));
                wb1.SetBinding(ccWoBatch.BatchAlarm2Property, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", SysteSetting.ScaleNum + 2));

                Grid.SetColumn(wb1, 0);
                Grid.SetRow(wb1, 0);
                GridTWoBatchBody.Children.Add(wb1);
                GridTWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var diffNum = SysteSetting.ScaleNum - SysteSetting.Scale2Num;
                var addNum1 = 0;
                addNum1 = diffNum >= 0 ? 0 : Math.Abs(diffNum);

                for (int i = 1; i <= SysteSetting.ScaleNum + addNum1; i++)
                {
                    GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ccWoBatch wb3 = new ccWoBatch();
                    wb3.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    wb3.OutsideThickness = new Thickness(0, 2, 0, 2);
                    wb3.InsideCornerRadius = new CornerRadius(1.5);
                    wb3.InsideThickness = new Thickness(1, 2, 1, 2);

                    //绑定
                    if (diffNum >= 0)
                    {
                        if (i == SysteSetting.ScaleNum)
                        {
                            wb3.InsideThickness = new Thickness(1, 2, 2, 2);
                            wb3.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }
                        wb3.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i));
                        wb3.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i));
                        wb3.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i));
                        wb3.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i));
                        wb3.SetBinding(ccWoBatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i));
                        wb3.SetBinding(ccWoBatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i));
                        wb3.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i));
                        // ControlLevelShow is bound only on first-group panels. The second-group
                        // panels below do not bind it.
                        wb3.SetBinding(ccWoBatch.ControlLevelShowProperty, string.Format("WoBatchNotify_NO_{0:00}.ControlLevelShow", i));
                    }
                    else
                    {
                        if (i <= SysteSetting.ScaleNum)
                        {
                            wb3.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i));
                            wb3.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i));
                            wb3.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i));
                            wb3.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i));
                            wb3.SetBinding(ccWoBatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i));
                            wb3.SetBinding(ccWoBatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i));
                            wb3.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i));
                            wb3.SetBinding(ccWoBatch.ControlLevelShowProperty, string.Format("WoBatchNotify_NO_{0:00}.ControlLevelShow", i));
                        }
                        else
                        {
                            if (i == SysteSetting.ScaleNum + addNum1)
                            {
                                wb3.InsideThickness = new Thickness(1, 2, 2, 2);
                                wb3.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                    }
                    Grid.SetColumn(wb3, i);
                    Grid.SetRow(wb3, 0);
                    GridAWoBatchBody.Children.Add(wb3);
                }

                var addNum2 = 0;
                addNum2 = diffNum < 0 ? 0 : Math.Abs(diffNum);
                // The second group's batch slots start two past ScaleNum. ScaleNum+1 and
                // ScaleNum+2 are the two summary slots bound to the head control wb1, so
                // second-group scale i reads slot i + ScaleNum + 2.
                var addNum3 = 2;
                for (int i = 1; i <= SysteSetting.Scale2Num + addNum2; i++)
                {
                    GridTWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ccWoBatch wb3 = new ccWoBatch();
                    wb3.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    wb3.OutsideThickness = new Thickness(0, 2, 0, 2);
                    wb3.InsideCornerRadius = new CornerRadius(1.5);
                    wb3.InsideThickness = new Thickness(1, 2, 1, 2);
                    wb3.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    wb3.InsideBrush = new SolidColorBrush(Colors.Blue);
                    //绑定
                    if (diffNum <= 0)
                    {
                        if (i == SysteSetting.Scale2Num)
                        {
                            wb3.InsideThickness = new Thickness(1, 2, 2, 2);
                            wb3.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }
                        // WoBatchNotify properties go up to 36. A column whose slot would pass 36
                        // is laid out but left unbound.
                        if (i + SysteSetting.ScaleNum + addNum3 <= 36)
                        {
                            // With ScaleNum 6, second-group scale 1 reads slot 9. With ScaleNum 12
                            // and Scale2Num 24, scales after 22 stay unbound, because 23+12+2
                            // passes 36.
                            wb3.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i + SysteSetting.ScaleNum + addNum3));
                            wb3.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i + SysteSetting.ScaleNum + addNum3));
                            wb3.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i + SysteSetting.ScaleNum + addNum3));
                            wb3.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i + SysteSetting.ScaleNum + addNum3));
                            wb3.SetBinding(ccWoBatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i + SysteSetting.ScaleNum + addNum3));
                            wb3.SetBinding(ccWoBatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i + SysteSetting.ScaleNum + addNum3));
                            wb3.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i + SysteSetting.ScaleNum + addNum3));
                        }

                    }
                    else
                    {
                        if (i <= SysteSetting.Scale2Num)
                        {

                            if (i + SysteSetting.ScaleNum + addNum3 <= 36)
                            {
                                wb3.SetBinding(ccWoBatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoBatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoBatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoBatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoBatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoBatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoBatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i + SysteSetting.ScaleNum + addNum3));
                            }
                        }
                        else
                        {
                            if (i == SysteSetting.Scale2Num + addNum2)
                            {
                                wb3.InsideThickness = new Thickness(1, 2, 2, 2);
                                wb3.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                    }

                    Grid.SetColumn(wb3, i);
                    Grid.SetRow(wb3, 0);
                    GridTWoBatchBody.Children.Add(wb3);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        /// <summary>
        /// 动态载入绿色区域水槽控件
        /// </summary>
        private void InitLoadABucket()
        {
            // Builds the ccATank panels of the single-machine layout on the same pattern as
            // InitLoadDBucket. Each tank also binds stock visibility, MeterOver, rights, alarm,
            // auto state and two error commands from its TankNotify slot. The second grid, header
            // included, is built only when opcSystemSetting.MachineNum is above 1.
            try
            {
                //从A01开始，载入第一个水槽

                ccATank ct = new ccATank();
                ct.SetResourceReference(ccATank.TankNoProperty, "TankNo");
                if (Mtd.ShowPartName)
                    ct.SetResourceReference(ccATank.MaterialNoProperty, "MaterialName");
                else
                    ct.SetResourceReference(ccATank.MaterialNoProperty, "MaterialCode");
                ct.SetResourceReference(ccATank.MaterialStockProperty, "MaterialStorage");
                ct.SetResourceReference(ccATank.BarrelTypeProperty, "Conveyor");
                // BucketTitle is true only on header tanks. Scale tanks set it to false.
                ct.BucketTitle = true;
                ct.IsShowMaterialStock = true;
                ct.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                ct.OutsideThickness = new Thickness(2, 2, 0, 2);
                ct.InsideCornerRadius = new CornerRadius(1.5);
                ct.InsideThickness = new Thickness(2, 2, 1, 2);
                ct.RowLineWidth3 = 1;
                ct.RowContentWidth4 = 2;
                Grid.SetColumn(ct, 0);
                Grid.SetRow(ct, 0);
                GridABucketBody.Children.Add(ct);
                GridABucketBody.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                if (opcSystemSetting.EachScaleBucketNum == 2)
                {
                    ct.OutsideThickness = new Thickness(2, 2, 0, 1);
                    ccATank ct1 = new ccATank();
                    ct1.SetResourceReference(ccATank.TankNoProperty, "TankNo");

                    if (Mtd.ShowPartName)
                        ct1.SetResourceReference(ccATank.MaterialNoProperty, "MaterialName");
                    else
                        ct1.SetResourceReference(ccATank.MaterialNoProperty, "MaterialCode");
                    ct1.SetResourceReference(ccATank.MaterialStockProperty, "MaterialStorage");
                    ct1.SetResourceReference(ccATank.BarrelTypeProperty, "Conveyor");
                    ct1.BucketTitle = true;
                    ct1.IsShowMaterialStock = true;
                    ct1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ct1.OutsideThickness = new Thickness(2, 1, 0, 2);
                    ct1.InsideCornerRadius = new CornerRadius(1.5);
                    ct1.InsideThickness = new Thickness(2, 2, 1, 2);
                    ct1.RowLineWidth3 = 1;
                    ct1.RowContentWidth4 = 2;
                    Grid.SetColumn(ct1, 0);
                    Grid.SetRow(ct1, 1);
                    GridABucketBody.Children.Add(ct1);
                    GridABucketBody.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });


                    // A single-machine two-bucket layout takes a larger share of height (10*),
                    // because rows 1, 2, 5 and 6 have already been set to zero.
                    GridTWBody.RowDefinitions[0].Height = new GridLength(10, GridUnitType.Star);
                }
                // The second header and its grid are built only for more than one machine. On one
                // machine the second tank grid stays empty.
                if (opcSystemSetting.MachineNum > 1)
                {
                    ccATank ct2 = new ccATank();
                    ct2.SetResourceReference(ccATank.TankNoProperty, "TankNo");

                    if (Mtd.ShowPartName)
                        ct2.SetResourceReference(ccATank.MaterialNoProperty, "MaterialName");
                    else
                        ct2.SetResourceReference(ccATank.MaterialNoProperty, "MaterialCode");
                    ct2.SetResourceReference(ccATank.MaterialStockProperty, "MaterialStorage");
                    ct2.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    ct2.OutsideThickness = new Thickness(2, 2, 0, 2);
                    ct2.InsideCornerRadius = new CornerRadius(1.5);
                    ct2.InsideThickness = new Thickness(2, 2, 1, 2);
                    ct2.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    ct2.InsideBrush = new SolidColorBrush(Colors.Blue);
                    ct2.IsShowMaterialStock = true;
                    Grid.SetColumn(ct2, 0);
                    Grid.SetRow(ct2, 0);
                    GridTBucketBody.Children.Add(ct2);
                    GridTBucketBody.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    GridTBucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        ct2.OutsideThickness = new Thickness(2, 2, 0, 1);
                        ccATank ct3 = new ccATank();
                        ct3.SetResourceReference(ccATank.TankNoProperty, "TankNo");
                        if (Mtd.ShowPartName)
                            ct3.SetResourceReference(ccATank.MaterialNoProperty, "MaterialName");
                        else
                            ct3.SetResourceReference(ccATank.MaterialNoProperty, "MaterialCode");
                        ct3.SetResourceReference(ccATank.MaterialStockProperty, "MaterialStorage");
                        ct3.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                        ct3.OutsideThickness = new Thickness(2, 1, 0, 2);
                        ct3.InsideCornerRadius = new CornerRadius(1.5);
                        ct3.InsideThickness = new Thickness(2, 2, 1, 2);
                        ct3.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                        ct3.InsideBrush = new SolidColorBrush(Colors.Blue);
                        ct3.IsShowMaterialStock = true;
                        Grid.SetColumn(ct3, 0);
                        Grid.SetRow(ct3, 1);
                        GridTBucketBody.Children.Add(ct3);
                        GridTBucketBody.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                        GridTWBody.RowDefinitions[2].Height = new GridLength(6, GridUnitType.Star);
                    }

                }


                var diffNum = SysteSetting.ScaleNum - SysteSetting.Scale2Num;
                var addNum1 = 0;

                // With one machine there is no second grid to line up with, so the first grid gets
                // no filler columns.
                if (opcSystemSetting.MachineNum > 1)
                    addNum1 = diffNum >= 0 ? 0 : Math.Abs(diffNum);

                for (int i = 1; i <= SysteSetting.ScaleNum + addNum1; i++)
                {
                    GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ccATank ct4 = new ccATank();
                    ct4.BucketTitle = false;
                    ct4.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    ct4.OutsideThickness = new Thickness(0, 2, 0, 2);
                    ct4.InsideCornerRadius = new CornerRadius(1.5);
                    ct4.InsideThickness = new Thickness(1, 2, 1, 2);
                    ct4.RowLineWidth3 = 1;
                    ct4.RowContentWidth4 = 2;
                    //绑定号码
                    int cno = (i - 1) * opcSystemSetting.EachScaleBucketNum + 1;
                    // Numbering matches InitLoadDBucket. With one bucket per scale, column i holds
                    // tank i, and with two, column i holds 2i-1 and 2i.
                    if (diffNum >= 0)
                    {
                        if (i == SysteSetting.ScaleNum)
                        {
                            ct4.InsideThickness = new Thickness(1, 2, 2, 2);
                            ct4.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }
                        ct4.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                        ct4.TankNo = cno.ToString();
                        if (ss != null)
                        {
                            if (i <= 24)
                            {
                                ct4.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno));
                                if (Mtd.ShowPartName)
                                    ct4.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno));
                                else
                                    ct4.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno));
                                ct4.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno));
                                ct4.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno));
                                ct4.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno));
                                ct4.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno));

                                ct4.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno));
                                // These bindings go beyond the blue layout. Stock visibility,
                                // MeterOver and the rights, alarm and auto flags all come from the
                                // same numbered TankNotify slot as the tank's other values.
                                ct4.SetBinding(ccATank.IsShowMaterialStockProperty, string.Format("TankNotify_NO_{0:00}.IsShowBucketNoStock", cno));
                                ct4.SetBinding(ccATank.MeterOverProperty, string.Format("TankNotify_NO_{0:00}.MeterOver", cno));

                                ct4.SetBinding(ccATank.AuthPassProperty, string.Format("TankNotify_NO_{0:00}.AuthPass", cno));
                                ct4.SetBinding(ccATank.IsAlarmProperty, string.Format("TankNotify_NO_{0:00}.IsAlarm", cno));
                                ct4.SetBinding(ccATank.IsAutoProperty, string.Format("TankNotify_NO_{0:00}.IsAuto", cno));
                                // The error commands also bind by path, so tank 4 reads
                                // TankNotify_NO_04.ClickErrorContinue. The actions come from that
                                // tank's own notify object.
                                ct4.SetBinding(ccATank.CommandErrorContinueProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorContinue", cno));
                                ct4.SetBinding(ccATank.CommandErrorDischargeProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorDischarge", cno));

                            }
                        }

                        ct4.ccClick += ccTank_ccClick;
                    }
                    else
                    {
                        if (i <= SysteSetting.ScaleNum)
                        {
                            ct4.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                            ct4.TankNo = cno.ToString();
                            if (ss != null)
                            {
                                if (i <= 24)
                                {
                                    ct4.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno));
                                    if (Mtd.ShowPartName)
                                        ct4.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno));
                                    else
                                        ct4.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno));
                                    ct4.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno));
                                    ct4.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno));
                                    ct4.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno));
                                    ct4.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno));

                                    ct4.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno));
                                    ct4.SetBinding(ccATank.IsShowMaterialStockProperty, string.Format("TankNotify_NO_{0:00}.IsShowBucketNoStock", cno));
                                    ct4.SetBinding(ccATank.MeterOverProperty, string.Format("TankNotify_NO_{0:00}.MeterOver", cno));

                                    ct4.SetBinding(ccATank.AuthPassProperty, string.Format("TankNotify_NO_{0:00}.AuthPass", cno));
                                    ct4.SetBinding(ccATank.IsAlarmProperty, string.Format("TankNotify_NO_{0:00}.IsAlarm", cno));
                                    ct4.SetBinding(ccATank.IsAutoProperty, string.Format("TankNotify_NO_{0:00}.IsAuto", cno));
                                    ct4.SetBinding(ccATank.CommandErrorContinueProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorContinue", cno));
                                    ct4.SetBinding(ccATank.CommandErrorDischargeProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorDischarge", cno));

                                }
                            }
                            ct4.ccClick += ccTank_ccClick;
                        }
                        else
                        {
                            if (i == SysteSetting.ScaleNum + addNum1)
                            {
                                ct4.InsideThickness = new Thickness(1, 2, 2, 2);
                                ct4.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }

                    }
                    Grid.SetColumn(ct4, i);
                    Grid.SetRow(ct4, 0);
                    GridABucketBody.Children.Add(ct4);


                    if (opcSystemSetting.EachScaleBucketNum == 2)
                    {
                        ccATank ct5 = new ccATank();
                        ct5.BucketTitle = false;
                        ct5.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                        ct4.OutsideThickness = new Thickness(0, 2, 0, 1);
                        ct5.OutsideThickness = new Thickness(0, 1, 0, 2);
                        ct5.InsideCornerRadius = new CornerRadius(1.5);
                        ct5.InsideThickness = new Thickness(1, 2, 1, 2);
                        ct5.RowLineWidth3 = 1;
                        ct5.RowContentWidth4 = 2;
                        int cno5 = (i - 1) * opcSystemSetting.EachScaleBucketNum + 2;
                        //绑定
                        if (diffNum >= 0)
                        {
                            if (i == SysteSetting.ScaleNum)
                            {
                                ct5.InsideThickness = new Thickness(1, 2, 2, 2);
                                ct4.OutsideThickness = new Thickness(0, 2, 2, 1);
                                ct5.OutsideThickness = new Thickness(0, 1, 2, 2);
                            }
                            ct5.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                            ct5.TankNo = cno5.ToString();
                            if (ss != null)
                            {
                                if (i <= 24)
                                {
                                    ct5.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno5));
                                    if (Mtd.ShowPartName)
                                        ct5.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno5));
                                    else
                                        ct5.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno5));
                                    ct5.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno5));
                                    ct5.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno5));
                                    ct5.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno5));
                                    ct5.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno5));

                                    ct5.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno5));
                                    ct5.SetBinding(ccATank.IsShowMaterialStockProperty, string.Format("TankNotify_NO_{0:00}.IsShowBucketNoStock", cno5));
                                    ct5.SetBinding(ccATank.MeterOverProperty, string.Format("TankNotify_NO_{0:00}.MeterOver", cno5));

                                    ct5.SetBinding(ccATank.AuthPassProperty, string.Format("TankNotify_NO_{0:00}.AuthPass", cno5));
                                    ct5.SetBinding(ccATank.IsAlarmProperty, string.Format("TankNotify_NO_{0:00}.IsAlarm", cno5));
                                    ct5.SetBinding(ccATank.IsAutoProperty, string.Format("TankNotify_NO_{0:00}.IsAuto", cno5));
                                    ct5.SetBinding(ccATank.CommandErrorContinueProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorContinue", cno5));
                                    ct5.SetBinding(ccATank.CommandErrorDischargeProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorDischarge", cno5));

                                }
                            }

                            ct5.ccClick += ccTank_ccClick;
                        }
                        else
                        {
                            if (i <= SysteSetting.ScaleNum)
                            {
                                ct5.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                                ct5.TankNo = cno5.ToString();
                                if (ss != null)
                                {
                                    if (i <= 24)
                                    {
                                        ct5.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno5));
                                        if (Mtd.ShowPartName)
                                            ct5.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno5));
                                        else
                                            ct5.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno5));
                                        ct5.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno5));
                                        ct5.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno5));
                                        ct5.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno5));
                                        ct5.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno5));

                                        ct5.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno5));
                                        ct5.SetBinding(ccATank.IsShowMaterialStockProperty, string.Format("TankNotify_NO_{0:00}.IsShowBucketNoStock", cno5));
                                        ct5.SetBinding(ccATank.MeterOverProperty, string.Format("TankNotify_NO_{0:00}.MeterOver", cno5));

                                        ct5.SetBinding(ccATank.AuthPassProperty, string.Format("TankNotify_NO_{0:00}.AuthPass", cno5));
                                        ct5.SetBinding(ccATank.IsAlarmProperty, string.Format("TankNotify_NO_{0:00}.IsAlarm", cno5));
                                        ct5.SetBinding(ccATank.IsAutoProperty, string.Format("TankNotify_NO_{0:00}.IsAuto", cno5));
                                        ct5.SetBinding(ccATank.CommandErrorContinueProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorContinue", cno5));
                                        ct5.SetBinding(ccATank.CommandErrorDischargeProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorDischarge", cno5));

                                    }
                                }
                                ct5.ccClick += ccTank_ccClick;
                            }
                            else
                            {
                                if (i == SysteSetting.ScaleNum + addNum1)
                                {
                                    ct5.InsideThickness = new Thickness(1, 2, 2, 2);
                                    ct4.OutsideThickness = new Thickness(0, 2, 2, 1);
                                    ct5.OutsideThickness = new Thickness(0, 1, 2, 2);
                                }
                            }

                        }




                        Grid.SetColumn(ct5, i);
                        Grid.SetRow(ct5, 1);
                        GridABucketBody.Children.Add(ct5);
                    }


                }

                // The extra column is reserved for the total-scale panel, which is added in
                // InitLoadWoABatch at column ScaleNum+1.
                if (SysteSetting.ShowTotalScale)
                {
                    GridABucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }


                if (opcSystemSetting.MachineNum > 1)
                {
                    var addNum2 = 0;

                    addNum2 = diffNum < 0 ? 0 : Math.Abs(diffNum);

                    for (int i = 1; i <= SysteSetting.Scale2Num + addNum2; i++)
                    {
                        GridTBucketBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        ccATank ct5 = new ccATank();

                        ct5.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                        ct5.OutsideThickness = new Thickness(0, 2, 0, 2);
                        ct5.InsideCornerRadius = new CornerRadius(1.5);
                        ct5.InsideThickness = new Thickness(1, 2, 1, 2);
                        ct5.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                        ct5.InsideBrush = new SolidColorBrush(Colors.Blue);
                        //绑定号码
                        int cno = (i - 1) * opcSystemSetting.EachScaleBucketNum + 1 + SysteSetting.ScaleNum * opcSystemSetting.EachScaleBucketNum;
                        if (diffNum <= 0)
                        {
                            if (i == SysteSetting.Scale2Num)
                            {
                                ct5.InsideThickness = new Thickness(1, 2, 2, 2);
                                ct5.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                            ct5.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                            ct5.TankNo = cno.ToString();

                            if (ss != null)
                            {
                                if (i + SysteSetting.ScaleNum <= 24)
                                {
                                    ct5.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno));
                                    if (Mtd.ShowPartName)
                                        ct5.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno));
                                    else
                                        ct5.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno));
                                    ct5.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno));
                                    ct5.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno));
                                    ct5.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno));
                                    ct5.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno));

                                    ct5.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno));
                                    // Second-group tanks bind the same set as first-group tanks
                                    // except IsShowBucketNoStock.
                                    ct5.SetBinding(ccATank.MeterOverProperty, string.Format("TankNotify_NO_{0:00}.MeterOver", cno));

                                    ct5.SetBinding(ccATank.AuthPassProperty, string.Format("TankNotify_NO_{0:00}.AuthPass", cno));
                                    ct5.SetBinding(ccATank.IsAlarmProperty, string.Format("TankNotify_NO_{0:00}.IsAlarm", cno));
                                    ct5.SetBinding(ccATank.IsAutoProperty, string.Format("TankNotify_NO_{0:00}.IsAuto", cno));
                                    ct5.SetBinding(ccATank.CommandErrorContinueProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorContinue", cno));
                                    ct5.SetBinding(ccATank.CommandErrorDischargeProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorDischarge", cno));

                                }
                            }

                            ct5.ccClick += ccTank_ccClick;
                        }
                        else
                        {
                            if (i <= SysteSetting.Scale2Num)
                            {
                                ct5.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                                ct5.TankNo = cno.ToString();

                                if (ss != null)
                                {
                                    if (i + SysteSetting.ScaleNum <= 24)
                                    {
                                        ct5.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno));
                                        if (Mtd.ShowPartName)
                                            ct5.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno));
                                        else
                                            ct5.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno));
                                        ct5.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno));
                                        ct5.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno));
                                        ct5.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno));
                                        ct5.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno));

                                        ct5.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno));
                                        ct5.SetBinding(ccATank.MeterOverProperty, string.Format("TankNotify_NO_{0:00}.MeterOver", cno));

                                        ct5.SetBinding(ccATank.AuthPassProperty, string.Format("TankNotify_NO_{0:00}.AuthPass", cno));
                                        ct5.SetBinding(ccATank.IsAlarmProperty, string.Format("TankNotify_NO_{0:00}.IsAlarm", cno));
                                        ct5.SetBinding(ccATank.IsAutoProperty, string.Format("TankNotify_NO_{0:00}.IsAuto", cno));
                                        ct5.SetBinding(ccATank.CommandErrorContinueProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorContinue", cno));
                                        ct5.SetBinding(ccATank.CommandErrorDischargeProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorDischarge", cno));

                                    }
                                }
                                ct5.ccClick += ccTank_ccClick;
                            }
                            else
                            {
                                if (i == SysteSetting.Scale2Num + addNum2)
                                {
                                    ct5.InsideThickness = new Thickness(1, 2, 2, 2);
                                    ct5.OutsideThickness = new Thickness(0, 2, 2, 2);
                                }
                            }

                        }
                        Grid.SetColumn(ct5, i);
                        Grid.SetRow(ct5, 0);
                        GridTBucketBody.Children.Add(ct5);
                        if (opcSystemSetting.EachScaleBucketNum == 2)
                        {
                            ccATank ct6 = new ccATank();
                            ct6.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);

                            ct5.OutsideThickness = new Thickness(0, 2, 0, 1);
                            ct6.OutsideThickness = new Thickness(0, 1, 0, 2);

                            ct6.InsideCornerRadius = new CornerRadius(1.5);
                            ct6.InsideThickness = new Thickness(1, 2, 1, 2);
                            ct6.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                            ct6.InsideBrush = new SolidColorBrush(Colors.Blue);
                            // For ScaleNum 4 with two buckets, second-group column 2 holds tanks
                            // 11 and 12 (1*2+1+8 and 1*2+2+8).
                            int cno6 = (i - 1) * opcSystemSetting.EachScaleBucketNum + 2 + SysteSetting.ScaleNum * opcSystemSetting.EachScaleBucketNum;
                            //绑定
                            if (diffNum <= 0)
                            {
                                if (i == SysteSetting.Scale2Num)
                                {
                                    ct6.InsideThickness = new Thickness(1, 2, 2, 2);
                                    ct5.OutsideThickness = new Thickness(0, 2, 2, 1);
                                    ct6.OutsideThickness = new Thickness(0, 1, 2, 2);
                                }
                                ct6.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                                ct6.TankNo = cno6.ToString();
                                if (ss != null)
                                {
                                    if (i + SysteSetting.ScaleNum <= 24)
                                    {
                                        ct6.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno6));
                                        if (Mtd.ShowPartName)
                                            ct6.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno6));
                                        else
                                            ct6.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno6));
                                        ct6.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno6));
                                        ct6.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno6));
                                        ct6.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno6));
                                        ct6.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno6));

                                        ct6.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno6));
                                        ct6.SetBinding(ccATank.MeterOverProperty, string.Format("TankNotify_NO_{0:00}.MeterOver", cno6));

                                        ct6.SetBinding(ccATank.AuthPassProperty, string.Format("TankNotify_NO_{0:00}.AuthPass", cno6));
                                        ct6.SetBinding(ccATank.IsAlarmProperty, string.Format("TankNotify_NO_{0:00}.IsAlarm", cno6));
                                        ct6.SetBinding(ccATank.IsAutoProperty, string.Format("TankNotify_NO_{0:00}.IsAuto", cno6));
                                        ct6.SetBinding(ccATank.CommandErrorContinueProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorContinue", cno6));
                                        ct6.SetBinding(ccATank.CommandErrorDischargeProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorDischarge", cno6));

                                    }
                                }

                                ct6.ccClick += ccTank_ccClick;
                            }
                            else
                            {
                                if (i <= SysteSetting.Scale2Num)
                                {
                                    ct6.ShowBucketLock = SysteSetting.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                                    ct6.TankNo = cno6.ToString();
                                    if (ss != null)
                                    {
                                        if (i + SysteSetting.ScaleNum <= 24)
                                        {
                                            ct6.SetBinding(ccATank.LowLevelProperty, string.Format("TankNotify_NO_{0:00}.LowLevel", cno6));
                                            if (Mtd.ShowPartName)
                                                ct6.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialName", cno6));
                                            else
                                                ct6.SetBinding(ccATank.MaterialNoProperty, string.Format("TankNotify_NO_{0:00}.MaterialNo", cno6));
                                            ct6.SetBinding(ccATank.MeasurementProperty, string.Format("TankNotify_NO_{0:00}.MeasuringFlag", cno6));
                                            ct6.SetBinding(ccATank.BucketUnLockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoLock", cno6));
                                            ct6.SetBinding(ccATank.MaterialStockProperty, string.Format("TankNotify_NO_{0:00}.BucketNoStock", cno6));
                                            ct6.SetBinding(ccATank.BucketTypeProperty, string.Format("TankNotify_NO_{0:00}.BucketType", cno6));

                                            ct6.SetBinding(ccATank.WorkOrderNOProperty, string.Format("TankNotify_NO_{0:00}.WorkOrderNO", cno6));
                                            ct6.SetBinding(ccATank.MeterOverProperty, string.Format("TankNotify_NO_{0:00}.MeterOver", cno6));

                                            ct6.SetBinding(ccATank.AuthPassProperty, string.Format("TankNotify_NO_{0:00}.AuthPass", cno6));
                                            ct6.SetBinding(ccATank.IsAlarmProperty, string.Format("TankNotify_NO_{0:00}.IsAlarm", cno6));
                                            ct6.SetBinding(ccATank.IsAutoProperty, string.Format("TankNotify_NO_{0:00}.IsAuto", cno6));
                                            ct6.SetBinding(ccATank.CommandErrorContinueProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorContinue", cno6));
                                            ct6.SetBinding(ccATank.CommandErrorDischargeProperty, string.Format("TankNotify_NO_{0:00}.ClickErrorDischarge", cno6));

                                        }
                                    }
                                    ct6.ccClick += ccTank_ccClick;
                                }
                                else
                                {
                                    if (i == SysteSetting.Scale2Num + addNum2)
                                    {
                                        ct6.InsideThickness = new Thickness(1, 2, 2, 2);
                                        ct5.OutsideThickness = new Thickness(0, 2, 2, 1);
                                        ct6.OutsideThickness = new Thickness(0, 1, 2, 2);
                                    }
                                }
                            }
                            Grid.SetColumn(ct6, i);
                            Grid.SetRow(ct6, 1);
                            GridTBucketBody.Children.Add(ct6);
                        }
                    }
                }



            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        /// <summary>
        /// 动态载入绿色区域生产参数控件
        /// </summary>
        private void InitLoadWoABatch()
        {
            try
            {
                // Builds the ccWoABatch panels of the single-machine layout. The first group binds
                // WoBatchNotify slots 1 to ScaleNum, an optional total panel binds its own object,
                // and the second grid follows only when MachineNum is above 1.
                ccWoABatch wb = new ccWoABatch();
                wb.SetResourceReference(ccWoABatch.SettingValueProperty, "SettingValue");
                wb.SetResourceReference(ccWoABatch.ScaleRealValueProperty, "RealTimeValue");
                wb.SetResourceReference(ccWoABatch.WorkOrderNoProperty, "WorkOrder");
                wb.SetResourceReference(ccWoABatch.BatchProperty, "ExecutingBatch");
                wb.SetResourceReference(ccWoABatch.SetTotalValueProperty, "SettingTotalValue");
                wb.SetResourceReference(ccWoABatch.ActualTotalValueProperty, "ActualTotalValue");


                wb.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                wb.OutsideThickness = new Thickness(2, 2, 0, 2);
                wb.InsideCornerRadius = new CornerRadius(1.5);
                wb.InsideThickness = new Thickness(2, 2, 1, 2);
                wb.RowContentWidth2 = 2;
                // The header hides the scale image and turns on all four value rows. Every scale
                // panel shows the image, and its value rows are driven by the bound IsShow flags.
                wb.ScaleImageVisibility = false;
                wb.IsShowActualTotalValue = true;
                wb.IsShowScaleRealValue = true;
                wb.IsShowSettingValue = true;
                wb.IsShowSetTotalValue = true;
                wb.ScaleDefaultBrush = new SolidColorBrush(Colors.White);
                Grid.SetColumn(wb, 0);
                Grid.SetRow(wb, 0);
                GridAWoBatchBody.Children.Add(wb);
                GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                if (opcSystemSetting.MachineNum > 1)
                {
                    ccWoABatch wb1 = new ccWoABatch();
                    wb1.OutsideCornerRadius = new CornerRadius(3, 3, 0, 3);
                    wb1.OutsideThickness = new Thickness(2, 2, 0, 2);
                    wb1.InsideCornerRadius = new CornerRadius(1.5);
                    wb1.InsideThickness = new Thickness(2, 2, 1, 2);
                    wb1.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                    wb1.InsideBrush = new SolidColorBrush(Colors.Blue);
                    wb1.EmptyScale = true;
                    wb1.IsShowActualTotalValue = true;
                    wb1.IsShowScaleRealValue = true;
                    wb1.IsShowSettingValue = true;
                    wb1.IsShowSetTotalValue = true;
                    //绑定工单
                    wb1.SetBinding(ccWoABatch.WorkOrderNo2Property, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", SysteSetting.ScaleNum + 1));
                    wb1.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", SysteSetting.ScaleNum + 1));
                    wb1.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", SysteSetting.ScaleNum + 1));
                    wb1.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", SysteSetting.ScaleNum + 1));
                    wb1.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", SysteSetting.ScaleNum + 1));

                    wb1.SetBinding(ccWoABatch.WorkOrderNo3Property, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", SysteSetting.ScaleNum + 2));
                    wb1.SetBinding(ccWoABatch.Batch2Property, string.Format("WoBatchNotify_NO_{0:00}.Batch", SysteSetting.ScaleNum + 2));
                    wb1.SetBinding(ccWoABatch.SetTotalValue2Property, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", SysteSetting.ScaleNum + 2));
                    wb1.SetBinding(ccWoABatch.ActualTotalValue2Property, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", SysteSetting.ScaleNum + 2));
                    wb1.SetBinding(ccWoABatch.BatchAlarm2Property, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", SysteSetting.ScaleNum + 2));

                    Grid.SetColumn(wb1, 0);
                    Grid.SetRow(wb1, 0);
                    GridTWoBatchBody.Children.Add(wb1);
                    GridTWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }

                var diffNum = SysteSetting.ScaleNum - SysteSetting.Scale2Num;
                var addNum1 = 0;

                if (opcSystemSetting.MachineNum > 1)
                    addNum1 = diffNum >= 0 ? 0 : Math.Abs(diffNum);

                for (int i = 1; i <= SysteSetting.ScaleNum + addNum1; i++)
                {
                    GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ccWoABatch wb3 = new ccWoABatch();
                    wb3.ScaleImageVisibility = true;
                    wb3.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    wb3.OutsideThickness = new Thickness(0, 2, 0, 2);
                    wb3.InsideCornerRadius = new CornerRadius(1.5);
                    wb3.InsideThickness = new Thickness(1, 2, 1, 2);
                    wb3.RowContentWidth2 = 2;
                    //绑定
                    if (diffNum >= 0)
                    {
                        if (i == SysteSetting.ScaleNum)
                        {
                            wb3.InsideThickness = new Thickness(1, 2, 2, 2);
                            wb3.OutsideThickness = new Thickness(0, 2, 2, 2);
                        }
                        wb3.SetBinding(ccWoABatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i));
                        wb3.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i));
                        wb3.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i));
                        wb3.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i));
                        wb3.SetBinding(ccWoABatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i));
                        wb3.SetBinding(ccWoABatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i));
                        wb3.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i));
                        wb3.SetBinding(ccWoABatch.ControlLevelShowProperty, string.Format("WoBatchNotify_NO_{0:00}.ControlLevelShow", i));
                        // The four IsShow flags are bound per slot, so each scale's notify object
                        // decides which of its values appear.
                        wb3.SetBinding(ccWoABatch.IsShowSettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.IsShowSetValue", i));
                        wb3.SetBinding(ccWoABatch.IsShowSetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.IsShowSetTotalValue", i));
                        wb3.SetBinding(ccWoABatch.IsShowScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.IsShowScaleRealValue", i));
                        wb3.SetBinding(ccWoABatch.IsShowActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.IsShowActualTotalValue", i));
                    }
                    else
                    {
                        if (i <= SysteSetting.ScaleNum)
                        {
                            wb3.SetBinding(ccWoABatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i));
                            wb3.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i));
                            wb3.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i));
                            wb3.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i));
                            wb3.SetBinding(ccWoABatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i));
                            wb3.SetBinding(ccWoABatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i));
                            wb3.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i));
                            wb3.SetBinding(ccWoABatch.IsShowSettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.IsShowSetValue", i));
                            wb3.SetBinding(ccWoABatch.IsShowSetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.IsShowSetTotalValue", i));
                            wb3.SetBinding(ccWoABatch.IsShowScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.IsShowScaleRealValue", i));
                            wb3.SetBinding(ccWoABatch.IsShowActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.IsShowActualTotalValue", i));
                        }
                        else
                        {
                            if (i == SysteSetting.ScaleNum + addNum1)
                            {
                                wb3.InsideThickness = new Thickness(1, 2, 2, 2);
                                wb3.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                        }
                    }
                    Grid.SetColumn(wb3, i);
                    Grid.SetRow(wb3, 0);
                    GridAWoBatchBody.Children.Add(wb3);
                }

                // The total panel's column is added here and in InitLoadABucket under the same
                // ShowTotalScale test. This keeps the batch grid and the tank grid at the same
                // column count.
                if (SysteSetting.ShowTotalScale)
                {
                    GridAWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ccWoABatch wb4 = new ccWoABatch();
                    wb4.ScaleImageVisibility = true;
                    wb4.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                    wb4.OutsideThickness = new Thickness(0, 2, 0, 2);
                    wb4.InsideCornerRadius = new CornerRadius(1.5);
                    wb4.InsideThickness = new Thickness(1, 2, 1, 2);
                    wb4.RowContentWidth2 = 2;

                    // These paths carry no slot prefix, because the DataContext set below is the
                    // total object itself.
                    wb4.SetBinding(ccWoABatch.WorkOrderNoProperty, "WorkOrderNo");
                    wb4.SetBinding(ccWoABatch.BatchProperty, "Batch");
                    wb4.SetBinding(ccWoABatch.SetTotalValueProperty, "SetTotalValue");
                    wb4.SetBinding(ccWoABatch.ActualTotalValueProperty, "ActualTotalValue");
                    wb4.SetBinding(ccWoABatch.ScaleRealValueProperty, "ScaleRealValue");
                    wb4.SetBinding(ccWoABatch.SettingValueProperty, "SetValue");
                    wb4.SetBinding(ccWoABatch.BatchAlarmProperty, "BatchAlarm");
                    wb4.SetBinding(ccWoABatch.ControlLevelShowProperty, "ControlLevelShow");
                    wb4.SetBinding(ccWoABatch.IsShowSettingValueProperty, "IsShowSetValue");
                    wb4.SetBinding(ccWoABatch.IsShowSetTotalValueProperty, "IsShowSetTotalValue");
                    wb4.SetBinding(ccWoABatch.IsShowScaleRealValueProperty, "IsShowScaleRealValue");
                    wb4.SetBinding(ccWoABatch.IsShowActualTotalValueProperty, "IsShowActualTotalValue");

                    // The total panel is placed right after the last real scale. It binds by plain
                    // property names against ss.TotalWorkBatch, not the WoBatchsRealTime context
                    // the other panels use.
                    Grid.SetColumn(wb4, SysteSetting.ScaleNum + 1);
                    Grid.SetRow(wb4, 0);
                    GridAWoBatchBody.Children.Add(wb4);
                    // This setting overrides the inherited DataContext, so it must be assigned to
                    // this control only, not to the whole grid.
                    wb4.DataContext = ss.TotalWorkBatch;
                }

                if (opcSystemSetting.MachineNum > 1)
                {
                    var addNum2 = 0;

                    addNum2 = diffNum < 0 ? 0 : Math.Abs(diffNum);

                    var addNum3 = 2;
                    for (int i = 1; i <= SysteSetting.Scale2Num + addNum2; i++)
                    {
                        GridTWoBatchBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        // The second group is built with ccWoBatch, while the first group here
                        // uses ccWoABatch. The bindings below therefore use ccWoABatch property
                        // keys on a ccWoBatch instance.
                        ccWoBatch wb3 = new ccWoBatch();
                        wb3.OutsideCornerRadius = new CornerRadius(3, 3, 3, 3);
                        wb3.OutsideThickness = new Thickness(0, 2, 0, 2);
                        wb3.InsideCornerRadius = new CornerRadius(1.5);
                        wb3.InsideThickness = new Thickness(1, 2, 1, 2);
                        wb3.OutsideBrush = new SolidColorBrush(Colors.Yellow);
                        wb3.InsideBrush = new SolidColorBrush(Colors.Blue);
                        //绑定
                        if (diffNum <= 0)
                        {
                            if (i == SysteSetting.Scale2Num)
                            {
                                wb3.InsideThickness = new Thickness(1, 2, 2, 2);
                                wb3.OutsideThickness = new Thickness(0, 2, 2, 2);
                            }
                            // Slots follow the same rule as in InitLoadDWoBatch: second-group
                            // scale i reads slot i+ScaleNum+2 and is bound only up to slot 36.
                            if (i + SysteSetting.ScaleNum + addNum3 <= 36)
                            {
                                wb3.SetBinding(ccWoABatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoABatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoABatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i + SysteSetting.ScaleNum + addNum3));
                                wb3.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i + SysteSetting.ScaleNum + addNum3));
                            }

                        }
                        else
                        {
                            if (i <= SysteSetting.Scale2Num)
                            {

                                if (i + SysteSetting.ScaleNum + addNum3 <= 36)
                                {
                                    wb3.SetBinding(ccWoABatch.WorkOrderNoProperty, string.Format("WoBatchNotify_NO_{0:00}.WorkOrderNo", i + SysteSetting.ScaleNum + addNum3));
                                    wb3.SetBinding(ccWoABatch.BatchProperty, string.Format("WoBatchNotify_NO_{0:00}.Batch", i + SysteSetting.ScaleNum + addNum3));
                                    wb3.SetBinding(ccWoABatch.SetTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetTotalValue", i + SysteSetting.ScaleNum + addNum3));
                                    wb3.SetBinding(ccWoABatch.ActualTotalValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ActualTotalValue", i + SysteSetting.ScaleNum + addNum3));
                                    wb3.SetBinding(ccWoABatch.ScaleRealValueProperty, string.Format("WoBatchNotify_NO_{0:00}.ScaleRealValue", i + SysteSetting.ScaleNum + addNum3));
                                    wb3.SetBinding(ccWoABatch.SettingValueProperty, string.Format("WoBatchNotify_NO_{0:00}.SetValue", i + SysteSetting.ScaleNum + addNum3));
                                    wb3.SetBinding(ccWoABatch.BatchAlarmProperty, string.Format("WoBatchNotify_NO_{0:00}.BatchAlarm", i + SysteSetting.ScaleNum + addNum3));
                                }
                            }
                            else
                            {
                                if (i == SysteSetting.Scale2Num + addNum2)
                                {
                                    wb3.InsideThickness = new Thickness(1, 2, 2, 2);
                                    wb3.OutsideThickness = new Thickness(0, 2, 2, 2);
                                }
                            }
                        }

                        Grid.SetColumn(wb3, i);
                        Grid.SetRow(wb3, 0);
                        GridTWoBatchBody.Children.Add(wb3);
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }
        /// <summary>
        /// This flag stops the alarm polling task once the alarm window starts closing.
        /// </summary>
        bool Isopen;

        /// <summary>
        /// Opens the alarm list modally over the batch area. A background task refreshes the list
        /// until the window's Closing event clears Isopen.
        /// </summary>
        private void AlarmListBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Isopen is set before the task starts. Setting it later could let the loop read
                // false and end before its first pass.
                Isopen = true;
                var mal = new MachineAlarmList(ss);
                mal.WindowStartupLocation = WindowStartupLocation.Manual;
                mal.Closing += mal_Closing;
                // Placement depends on the machine count. One machine covers the lower part of the
                // first batch grid, and more than one covers the whole second batch grid.
                if (opcSystemSetting.MachineNum == 1)
                {
                    // The grid's top-left corner, taken relative to the element named Grid,
                    // becomes the dialog's Left and Top.
                    Point p = GridAWoBatchBody.TranslatePoint(new Point(0, 0), Grid);

                    mal.Left = p.X;
                    // With one machine, the alarm window covers the lower 4/7 of the batch area,
                    // leaving the top 3/7 visible. For a height of 700 it starts 300 down and is
                    // 400 high. The division is integer division.
                    mal.Top = p.Y + (Convert.ToInt64(GridAWoBatchBody.ActualHeight) / 7) * 3;
                    mal.Height = Convert.ToInt64(GridAWoBatchBody.ActualHeight) - (Convert.ToInt64(GridAWoBatchBody.ActualHeight) / 7) * 3;
                    mal.Width = Convert.ToInt64(GridAWoBatchBody.ActualWidth);
                }
                else
                {
                    Point p = GridTWoBatchBody.TranslatePoint(new Point(0, 0), Grid);

                    // For more than one machine, the dialog matches the second batch grid's
                    // position and size exactly, with sizes rounded by Convert.ToInt64.
                    mal.Left = p.X;
                    mal.Top = p.Y;
                    mal.Height = Convert.ToInt64(GridTWoBatchBody.ActualHeight);
                    mal.Width = Convert.ToInt64(GridTWoBatchBody.ActualWidth);
                }

                // Polls the alarm list every 500 ms while the dialog is open. ShowDialog blocks
                // the UI thread, so this runs on a pool thread.
                Task t = new Task(() =>
                {
                    while (Isopen)
                    {
                        try
                        {
                            // Each pass refreshes the list from the pool thread and then waits 500
                            // ms.
                            mal.OpcBindAlarmList();
                            Thread.Sleep(500);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, LogType.exception);
                        }
                    }
                });
                t.Start();
                // ShowDialog returns only after the alarm window closes. mal_Closing has already
                // cleared Isopen by then.
                mal.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        void mal_Closing(object sender, CancelEventArgs e)
        {
            // The poller sees the cleared flag only at the top of its next pass. A pass already
            // under way still finishes.
            Isopen = false;
        }
        /// <summary>
        /// Set inside the dispatcher call in ss_RepairStateChange. The repair handlers test it for
        /// null before closing or re-showing it.
        /// </summary>
        AbnormalRepairPA WinAr = null;





        /// <summary>
        /// Switches the repair panel between repair and save layouts by star heights. State true
        /// gives RepairLength 1* and SaveLength 0*, and false gives the reverse. RepairH and
        /// RepairC are changed only when State is true.
        /// </summary>
        void ss_RepairStateChange(bool State)
        {
            RealTimeValue.AbnormalRepairNotify.RepairLength = (State == true) ? new GridLength(1, GridUnitType.Star) : new GridLength(0, GridUnitType.Star);
            RealTimeValue.AbnormalRepairNotify.SaveLength = (State == false) ? new GridLength(1, GridUnitType.Star) : new GridLength(0, GridUnitType.Star);

            if (State)
            {
                RealTimeValue.AbnormalRepairNotify.RepairH = new GridLength(1, GridUnitType.Star);
                RealTimeValue.AbnormalRepairNotify.RepairC = new GridLength(0, GridUnitType.Star);
            }

            // r1 receives whether this call was granted initial ownership of the named mutex.
            bool r1 = false;

            try
            {
                // The named mutex, held from creation, makes sure only one repair window is ever
                // created. Later state changes just show the existing window again.
                myMutex = new Mutex(true, "AbnormalRepairPA", out r1);
            } catch { }

            // If the mutex is already owned, including from an earlier call in this process, r1 is
            // false and the existing window is shown instead.
            if (r1)
            {
                // The window is created through the application dispatcher, so this works even
                // when RepairStateChange is raised off the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        WinAr = new AbnormalRepairPA();
                        WinAr.RepairData += new Action(WinAr_RepairData);
                        WinAr.GiveUpData += new Action(WinAr_GiveUpData);
                        WinAr.ActionTest += new Action<bool>(WinAr_ActionTest);
                        WinAr.GiveUpSave += new Action(WinAr_GiveUpSave);
                        WinAr.SaveComplete += new Action(WinAr_SaveComplete);
                        // Show is modeless, so the handler returns while the repair window stays
                        // open.
                        WinAr.Show();
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.exception);
                    }
                }));
            }
            else
            {
                if(WinAr != null)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            WinAr.Show();
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, LogType.exception);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// SR chooses the save path when true and the restore path when false. Process is the step
        /// number, and it is always stored as ProgressValue before the switch.
        /// </summary>
        void ss_RepairStateProcessChange(bool SR, int Process)
        {
            try
            {

                // Progress is stored for every call, but only step 0 changes the buttons and
                // messages.
                RealTimeValue.AbnormalRepairNotify.ProgressValue = Process;

                if (SR)
                {
                    switch (Process)
                    {
                        case 0:
                            // Invoke waits until the button is disabled, so it is off before the
                            // first message is written.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                // The save-complete button is disabled and then enabled again
                                // within the same call.
                                if(WinAr != null)
                                    WinAr.btnSaveComplete.IsEnabled = false;
                            }));                            
                            // The messages are overwritten in sequence. Only the last one stays
                            // visible once the call returns.
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "保存数据";                           
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "正在保存数据......";                           
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                if(WinAr != null)
                                    WinAr.btnSaveComplete.IsEnabled = true;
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
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "恢复数据";                           
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "正在恢复数据......";
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "恢复成功";
                            break;
                    }    
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        /// <summary>
        /// ss is notified before the window closes. If that call throws, the window stays open and
        /// the error is logged.
        /// </summary>
        void WinAr_SaveComplete()
        {
            try
            {
                if (ss != null)
                {
                    ss.OnRepairComplete();
                }
                if (WinAr != null)
                {
                    WinAr.Close();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        /// <summary>
        /// Follows the same order as WinAr_SaveComplete, but tells ss that the save was given up.
        /// </summary>
        void WinAr_GiveUpSave()
        {
            try
            {
                if (ss != null)
                {
                    ss.OnSaveGiveUp();
                }
                if (WinAr != null)
                {
                    WinAr.Close();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        void WinAr_ActionTest(bool obj)
        {

        }

        /// <summary>
        /// Follows the same order again, telling ss that the repair itself was given up before the
        /// window closes.
        /// </summary>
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
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        /// <summary>
        /// Starts the repair through ss and leaves the window open, so the save or give-up buttons
        /// can follow.
        /// </summary>
        void WinAr_RepairData()
        {
            try
            {
                if (ss != null)
                {
                    ss.OnRepairRun();
                }

            }
            catch(Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }

        private void btnRun_ccRunStateChange(SRunEnum sRun)
        {

        }

        /// <summary>
        /// Writes one operation-log batch with three or four field rows under one header. BucketNo
        /// "05" with Result true gives four rows: order, batch, bucket and the success key. An
        /// empty BucketNo with false gives three.
        /// </summary>
        public void AddLog(string OperatingForm, string OperatingType, string BucketNo, bool Result)
        {
            try
            {
                List<AutoScale.Model.OperationLog> operationLogs = new List<AutoScale.Model.OperationLog>();

                // The log always records the current order and batch taken from RealTimeValue. The
                // bucket row is added only when a bucket number is given. A result row is added as
                // either the success key or the failure key.
                AutoScale.Model.OperationLog operationLog = new AutoScale.Model.OperationLog() { Field = "W0084", NewValue = AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentWorkOrderNo };
                operationLogs.Add(operationLog);
                operationLog = new AutoScale.Model.OperationLog() { Field = "W0101", NewValue = AutoScale.Business.Common.SystemClass.RealTimeValue.CurrentBatch.ToString() };
                operationLogs.Add(operationLog);
                if (!string.IsNullOrEmpty(BucketNo))
                {
                    operationLog = new AutoScale.Model.OperationLog() { Field = "W0013", NewValue = BucketNo };
                    operationLogs.Add(operationLog);
                }
                if (Result)
                {
                    operationLog = new AutoScale.Model.OperationLog() { Field = "A0047", NewValue = string.Empty };
                    operationLogs.Add(operationLog);
                }
                else
                {
                    operationLog = new AutoScale.Model.OperationLog() { Field = "W0172", NewValue = string.Empty };
                    operationLogs.Add(operationLog);
                }


                // The operator is recorded by nickname, not by login name. OperatingTime is local
                // time from DateTime.Now.
                AutoScale.Model.OperationLog OLT = new AutoScale.Model.OperationLog()
                {
                    Operator = UserAuthority.Common.Mtd.UserNickName,
                    OperatingForm = OperatingForm,
                    OperatingType = OperatingType,
                    OperatingTime = DateTime.Now
                };

                // All rows share one header carrying the operator, form, type and time.
                new AutoScale.BLL.Forms.B_OperationLog().AddOperationLogs(operationLogs, OLT);

            }
            catch (Exception ex)
            {
                // A logging failure is itself only logged. The ss event that raised this handler
                // is not affected.
                Log.GetIns().WriteErrorLog(ex, LogType.exception);
            }
        }
    }
}
