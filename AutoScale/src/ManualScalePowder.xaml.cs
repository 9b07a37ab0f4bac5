/*
 * Runs a powder weighing station window with eight bucket scales and one main silo scale. It shows
 * their work order schedule and checks scanned barcodes before material goes into a bucket. The
 * constructor builds the scale objects and binds the silo display to the silo's formula and meter
 * flag. Window_Loaded then starts a clock, loads bucket materials and the schedule, and, with
 * fool-proofing on, opens the scanner and starts polling two controllers for lid states. The
 * polled open-lid counts decide whether QueryBarcode accepts a scan, and WriteScanData with the
 * two write-completion handlers signals each result to the controllers and later resets it.
 */
using AutoScale.Business.StationUI.Manual;
using AutoScale.Business.Common.SystemClass;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.BLL.AWS;
using B_WorkOrder = AutoScale.BLL.AWS.B_WorkOrder;
using AutoScale.Model;
using AutoScale.Forms;
using AutoScale.UserControls;
using Common;
using DeviceService;
using UserAuthority.BLL;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AutoScale
{
    /// <summary>
    /// ManualScalePowder.xaml 的交互逻辑
    /// </summary>
    public partial class ManualScalePowder : Window
    {
        /// <summary>
        /// Each of the eight bucket objects is created with its bucket number as text. The handlers
        /// below map bucket numbers "1" to "8" onto a1 to a8 in that order, for ending orders,
        /// switching orders, starting metering and re-reading stock.
        /// </summary>
        AutoScale.Business.StationUI.Manual.AutoScale a1;//桶子自动称
        AutoScale.Business.StationUI.Manual.AutoScale a2;
        AutoScale.Business.StationUI.Manual.AutoScale a3;
        AutoScale.Business.StationUI.Manual.AutoScale a4;
        AutoScale.Business.StationUI.Manual.AutoScale a5;
        AutoScale.Business.StationUI.Manual.AutoScale a6;
        AutoScale.Business.StationUI.Manual.AutoScale a7;
        AutoScale.Business.StationUI.Manual.AutoScale a8;
        /// <summary>
        /// Created with "0" and handled as machine 0. That is the same ID the schedule filter, the
        /// end-order call and the order-switch check use for the main silo.
        /// </summary>
        AutoScale.Business.StationUI.Manual.ManualScale M1;//主料仓

        /// <summary>
        /// Only their plcConnectionState is read in this window. cs03's state is the data context
        /// of M3State, and each PLCState gates the matching MachineRun handler. cs01 and cs02 use
        /// the same names as the device entries ds1 and ds2.
        /// </summary>
        AutoScale.Business.StationUI.Manual.ConnectionState cs01;
        AutoScale.Business.StationUI.Manual.ConnectionState cs02;
        AutoScale.Business.StationUI.Manual.ConnectionState cs03;

        /// <summary>
        /// Field initializers run when the window object is built, before the constructor body, so
        /// LoadDeviceXml.listDeviceServices must already be filled by then. A name with no entry
        /// leaves the field null. ds1 and ds2 supply the IP, port and station number for every lid
        /// read and scan write below.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService ds1 = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SWS1").FirstOrDefault();
        AutoScale.Business.Common.SystemClass.DeviceService ds2 = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SWS2").FirstOrDefault();
        //分区扫码组
        Group gg1, gg2;
        /// <summary>
        /// Read1 polls zone 1 through ds1 and Read2 polls zone 2 through ds2. Each reply comes back
        /// through its own completion handler, which rebuilds that zone's open-lid count and lock
        /// states.
        /// </summary>
        FatekProtocol fpBarcodeRead1;//读桶盖
        FatekProtocol fpBarcodeRead2;//读桶盖

        /// <summary>
        /// The first digit names the zone: 11 and 12 talk to ds1, 21 and 22 to ds2. The writers
        /// ending in 1 carry scan results and have completion handlers. The writers ending in 2
        /// carry only the later resets.
        /// </summary>
        FatekProtocol fpBarcodeWrite11;
        FatekProtocol fpBarcodeWrite12;
        FatekProtocol fpBarcodeWrite21;
        FatekProtocol fpBarcodeWrite22;


        /// <summary>
        /// Lid state shared between the two read handlers, which write it, and QueryBarcode, which
        /// reads it on the scanner's thread. The Qty fields count open lids in the latest reply,
        /// and the No fields hold an open bucket number, or 0 when none is open.
        /// </summary>
        int OpenedBucketQty1 = 0;
        int OpenedBucketQty2 = 0;
        int OpenedBucketNo1 = 0;
        int OpenedBucketNo2 = 0;

        /// <summary>
        /// Both flags start true. The polling loop checks them on every pass before issuing its
        /// reads.
        /// </summary>
        bool SWS1OnLine = true;
        bool SWS2OnLine = true;
        private TcpTxRx.DR dr;
        /// <summary>
        /// Serial scanner connection built in scan() from the ScanBarcodeCOM setting. Every string
        /// it receives is passed to QueryBarcode through nrs_DataReceived.
        /// </summary>
        private NetRs232 nrs;
        /// <summary>
        /// A write-completion handler sets this true when it starts waiting, and WriteScanData sets
        /// it false after each scan write. A handler resets the controller flags only if this is
        /// still true and ScanSeq is unchanged when its wait ends.
        /// </summary>
        bool WaitingScan = true;
        int ScanSeq = 0; //每次写入扫码结果时递增
        /// <summary>
        /// Used for the authority delegates, menu lookups, login and logout in WindowRendered and
        /// MenuClickEvent.
        /// </summary>
        private B_Api bu = new B_Api();

        /// <summary>
        /// InitializeComponent must run first so that MWS1 and M3State exist before any data
        /// context or binding is set on them.
        /// </summary>
        public ManualScalePowder()
        {
            InitializeComponent();
            // The buckets are built before the silo. Each gets its number as text, which is the
            // same text the end-order, switch and run handlers switch on.
            a1 = new AutoScale.Business.StationUI.Manual.AutoScale("1");
            a2 = new AutoScale.Business.StationUI.Manual.AutoScale("2");
            a3 = new AutoScale.Business.StationUI.Manual.AutoScale("3");
            a4 = new AutoScale.Business.StationUI.Manual.AutoScale("4");
            a5 = new AutoScale.Business.StationUI.Manual.AutoScale("5");
            a6 = new AutoScale.Business.StationUI.Manual.AutoScale("6");
            a7 = new AutoScale.Business.StationUI.Manual.AutoScale("7");
            a8 = new AutoScale.Business.StationUI.Manual.AutoScale("8");
            M1 = new AutoScale.Business.StationUI.Manual.ManualScale("0");

            cs01 = new AutoScale.Business.StationUI.Manual.ConnectionState("SWS1");
            cs02 = new AutoScale.Business.StationUI.Manual.ConnectionState("SWS2");
            cs03 = new AutoScale.Business.StationUI.Manual.ConnectionState("0");

            // Setting the data context lets bindings inside M3State resolve against cs03's
            // connection state object.
            M3State.DataContext = cs03.plcConnectionState;
            // Each binding names its Source explicitly, so MWS1 follows M1.workOrderFormula for
            // batch, product, set value and real value. It follows M1.meterFlag for the overall
            // metering state and the eight numbered states, whatever MWS1's own data context is.
            MWS1.SetBinding(ucMWS.xCurrentBatch, new Binding("CurrentBatch") { Source = M1.workOrderFormula });
            MWS1.SetBinding(ucMWS.xBatch, new Binding("Batch") { Source = M1.workOrderFormula });
            MWS1.SetBinding(ucMWS.xFormulaNo, new Binding("ProductNo") { Source = M1.workOrderFormula });
            MWS1.SetBinding(ucMWS.xSetValue, new Binding("SetValue") { Source = M1.workOrderFormula });
            MWS1.SetBinding(ucMWS.xRealScaleValue, new Binding("RealScaleValue") { Source = M1.workOrderFormula });
            MWS1.SetBinding(ucMWS.xScaleState, new Binding("Metering") { Source = M1.meterFlag });
            MWS1.SetBinding(ucMWS.xScaleState1, new Binding("Metering_NO_01") { Source = M1.meterFlag });
            MWS1.SetBinding(ucMWS.xScaleState2, new Binding("Metering_NO_02") { Source = M1.meterFlag });
            MWS1.SetBinding(ucMWS.xScaleState3, new Binding("Metering_NO_03") { Source = M1.meterFlag });
            MWS1.SetBinding(ucMWS.xScaleState4, new Binding("Metering_NO_04") { Source = M1.meterFlag });
            MWS1.SetBinding(ucMWS.xScaleState5, new Binding("Metering_NO_05") { Source = M1.meterFlag });
            MWS1.SetBinding(ucMWS.xScaleState6, new Binding("Metering_NO_06") { Source = M1.meterFlag });
            MWS1.SetBinding(ucMWS.xScaleState7, new Binding("Metering_NO_07") { Source = M1.meterFlag });
            MWS1.SetBinding(ucMWS.xScaleState8, new Binding("Metering_NO_08") { Source = M1.meterFlag });



        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // One try covers the whole load, so an exception in any step shows its message and
            // skips every step after it, including the scanner setup and the MES hookups.
            try
            {
                //启动系统时间刷新线程
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        // Invoke waits for the UI thread to write the date and time, because
                        // EquipDate and EquipTime can only be changed there. The loop then sleeps
                        // one second, so the display changes about once a second.
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime d = DateTime.Now;
                            EquipDate.Text = d.ToString("yyyy/MM/dd");
                            EquipTime.Text = d.ToString("HH:mm:ss");
                        }));
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                // The task is started but not awaited, so Window_Loaded carries on at once while
                // the clock keeps running in the background.
                task.Start();
                //监听工单列表刷新事件
                B_MainForm.RefreshWorkOrder += new B_MainForm.ParamEventArgs(() => bindWOSchedule());
                //绑定桶子物料
                BindBucketsInfo();
                // BindBucketsInfo runs to completion on the UI thread. bindWOSchedule only queues
                // its query on a worker and returns, so the schedule slots fill in a little later
                // than the material numbers.
                bindWOSchedule();

                // The scanner and lid check are only set up when FoolProofing is "Y". If the key
                // is absent, ToString on null throws and the catch shows the message, which also
                // skips the MES hookups below.
                if (ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    // Each protocol object is cast to FatekProtocolYH to reach its events, so the
                    // instances must be of that derived type at run time.
                    fpBarcodeRead1 = new FatekProtocol();
                    ((FatekProtocolYH)fpBarcodeRead1).ReadSeriesDataComplete += fpBarcodeRead1_ReadSeriesDataComplete;
                    fpBarcodeRead2 = new FatekProtocol();
                    ((FatekProtocolYH)fpBarcodeRead2).ReadSeriesDataComplete += fpBarcodeRead2_ReadSeriesDataComplete;
                    fpBarcodeWrite11 = new FatekProtocol();
                    ((FatekProtocolYH)fpBarcodeWrite11).WriteMixedDataComplete += fpBarcodeWrite11_WriteMixedDataComplete;
                    // Writers 12 and 22 get no completion handler on purpose: they carry the reset
                    // writes, which must not start another wait cycle.
                    fpBarcodeWrite12 = new FatekProtocol();
                    fpBarcodeWrite21 = new FatekProtocol();
                    ((FatekProtocolYH)fpBarcodeWrite21).WriteMixedDataComplete += fpBarcodeWrite21_WriteMixedDataComplete;
                    fpBarcodeWrite22 = new FatekProtocol();

                    // The "BucketsAndBarcode" group must exist on both SWS1 and SWS2. ds1 and ds2
                    // come from the device list by name and are null if either entry is absent.
                    gg1 = ds1.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
                    // scan() reads devices from both groups, so gg1 and gg2 must be set before it
                    // is called. A zone without a group of that name leaves its field null.
                    gg2 = ds2.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
                    // Called after the protocol objects and groups are ready, because the polling
                    // it starts uses fpBarcodeRead1, fpBarcodeRead2, ds1, ds2, gg1 and gg2.
                    scan();
                }


                // With an MES present, each bucket's and the main silo's batch completion is
                // reported through Class1, and the schedule is also re-read every 15 seconds, with
                // the first refresh 15 seconds after load.
                if (Common.Mtd.MESExist)
                {
                    // Every bucket handler does the same thing: it creates a new Class1 for each
                    // event and passes it the work order number and batch that the event supplies.
                    // The handlers are added once, during load.
                    a1.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    a2.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    a3.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    a4.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    a5.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    a6.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    a7.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    a8.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    // The silo reports its batches through the same call as the buckets.
                    M1.BatchComplete += (WorkOrderNo, Batch) =>
                    {
                        Forms.Class1 c = new Forms.Class1();
                        c.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    //定时刷新主料仓和桶子工单列表
                    Task task1 = new Task(() =>
                    {
                        while (true)
                        {
                            // The sleep comes before the refresh because the schedule was already
                            // bound during load. Each refresh starts its own background worker, so
                            // a slow query can overlap the next one.
                            System.Threading.Thread.Sleep(15000);
                            bindWOSchedule();
                        }
                    });
                    // Without an MES this loop never starts. The schedule is then re-read on load,
                    // on RefreshWorkOrder, and after the end-order and switch actions.
                    task1.Start();
                }
               

            }
            catch (Exception ex)
            {
                // Loaded is raised on the UI thread, so the message box can be shown directly.
                MessageBox.Show(ex.Message);
            }


        }

        /*绑定桶子物料*/
        private void BindBucketsInfo()
        {
            try
            {

                // The bucket table is read on the calling thread. A caller on another thread must
                // go through the dispatcher, as Menu1_AfterMenuClick does.
                B_ManualScale bll = new B_ManualScale();
                DataTable dt = bll.GetBucketsInfo();
                // One DataView is reused for all eight lookups. Setting RowFilter replaces the
                // previous filter, so each lookup sees only its own bucket's rows.
                DataView dv = new DataView(dt);
                // Buckets 1 to 8 are read only for MachineID 0; a bucket with no row shows an
                // empty material number. If several rows match, the first one in view order is
                // used.
                dv.RowFilter = "BucketNo='1' and MachineID=0";
                // For example, if bucket 1's row has PartNo "P-100", MaterialNo1 becomes "P-100".
                // A database null shows as an empty string, because DBNull's ToString returns
                // empty.
                MWS1.MaterialNo1 = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='2' and MachineID=0";
                MWS1.MaterialNo2 = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='3' and MachineID=0";
                MWS1.MaterialNo3 = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='4' and MachineID=0";
                MWS1.MaterialNo4 = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='5' and MachineID=0";
                MWS1.MaterialNo5 = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='6' and MachineID=0";
                MWS1.MaterialNo6 = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='7' and MachineID=0";
                MWS1.MaterialNo7 = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='8' and MachineID=0";
                MWS1.MaterialNo8 = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
            }
            catch (Exception e)
            {
                // A failure part way through, such as a missing column, shows its message and
                // leaves the material numbers assigned before it in place.
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// The query runs on a background worker, then the UI is updated through the dispatcher.
        /// The three slots are cleared first, so an empty schedule leaves them blank.
        /// </summary>
        private void bindWOSchedule()
        {
            // This try covers only creating and starting the worker. Exceptions raised inside
            // DoWork are captured by the BackgroundWorker rather than by this catch, and no
            // RunWorkerCompleted handler is attached.
            try
            {

                // A new worker is made on every call. Calls from the timer, the refresh event and
                // the buttons can therefore run at the same time, and the last dispatcher update
                // to finish decides what is shown.
                BackgroundWorker bw = new BackgroundWorker();
                // define the event handlers
                bw.DoWork += new DoWorkEventHandler(
                    (object send, DoWorkEventArgs args) =>
                    {
                        // The database query runs on the worker thread. Only the assignments to
                        // MWS1 are sent to the UI thread through GridMWS.Dispatcher.
                        B_ManualScale bll = new B_ManualScale();
                        DataTable dt = bll.GetWOSchedule();
                        DataView dv = new DataView(dt);

                        // Invoke blocks the worker until the UI thread has cleared and refilled
                        // the three slots.
                        GridMWS.Dispatcher.Invoke(new Action(() =>
                        {
                            //清空工单列表
                            MWS1.WO1_Value = "";
                            MWS1.WO1_Batch = "";
                            MWS1.WO2_Value = "";
                            MWS1.WO2_Batch = "";
                            MWS1.WO3_Value = "";
                            MWS1.WO3_Batch = "";

                            // Only rows for machine 0, the main silo, are listed; rows for other
                            // machines are filtered out before sorting.
                            dv.RowFilter = "MachineID=0";
                            // OrderState is sorted descending, so finished (3) orders come before
                            // running (2) and waiting (1) ones. Only the first three rows are
                            // shown.
                            dv.Sort = "OrderState desc";
                            //循环赋值
                            for (int i = 0; i < dv.Count; i++)
                            {
                                // The first three sorted rows go to slots 1 to 3, and rows from
                                // the fourth onward match no case and are ignored. For example,
                                // states 1, 3, 2, 2 sort to 3, 2, 2, 1, and the waiting order is
                                // not shown.
                                switch (i)
                                {
                                    case 0:
                                        // The order number and batch are shown as text, so a
                                        // database null in either column shows as empty.
                                        MWS1.WO1_Value = dv[i]["WorkOrderNo"].ToString();
                                        MWS1.WO1_Batch = dv[i]["BatchNum"].ToString();
                                        // A state other than 1, 2 or 3 leaves that slot's previous
                                        // colour unchanged.
                                        switch (dv[i]["OrderState"].ToString())
                                        {
                                            case "3":
                                                MWS1.WO1_Color = AutoScale.UserControls.uc.WoScheduleColor.Finished;
                                                break;
                                            case "2":
                                                MWS1.WO1_Color = AutoScale.UserControls.uc.WoScheduleColor.Running;
                                                break;
                                            case "1":
                                                MWS1.WO1_Color = AutoScale.UserControls.uc.WoScheduleColor.Waiting;
                                                break;
                                        }
                                        break;
                                    // Slot 2 takes the second sorted row and uses the same colour
                                    // rules as slot 1.
                                    case 1:
                                        MWS1.WO2_Value = dv[i]["WorkOrderNo"].ToString();
                                        MWS1.WO2_Batch = dv[i]["BatchNum"].ToString();
                                        switch (dv[i]["OrderState"].ToString())
                                        {
                                            case "3":
                                                MWS1.WO2_Color = AutoScale.UserControls.uc.WoScheduleColor.Finished;
                                                break;
                                            case "2":
                                                MWS1.WO2_Color = AutoScale.UserControls.uc.WoScheduleColor.Running;
                                                break;
                                            case "1":
                                                MWS1.WO2_Color = AutoScale.UserControls.uc.WoScheduleColor.Waiting;
                                                break;
                                        }
                                        break;
                                    // Slot 3 takes the third sorted row; any later rows never
                                    // reach the display.
                                    case 2:
                                        MWS1.WO3_Value = dv[i]["WorkOrderNo"].ToString();
                                        MWS1.WO3_Batch = dv[i]["BatchNum"].ToString();
                                        switch (dv[i]["OrderState"].ToString())
                                        {
                                            case "3":
                                                MWS1.WO3_Color = AutoScale.UserControls.uc.WoScheduleColor.Finished;
                                                break;
                                            case "2":
                                                MWS1.WO3_Color = AutoScale.UserControls.uc.WoScheduleColor.Running;
                                                break;
                                            case "1":
                                                MWS1.WO3_Color = AutoScale.UserControls.uc.WoScheduleColor.Waiting;
                                                break;
                                        }
                                        break;
                                }

                            }

                        }));

                    });
                // RunWorkerAsync returns at once, so callers such as the end-order and switch
                // handlers finish before the schedule has been re-read.
                bw.RunWorkerAsync();

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Called from the forms' completion delegates and from the system and factory config menu
        /// cases. A code with no matching case does nothing.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    // Dispatcher.Invoke runs the rebind on the UI thread. When the delegate is
                    // already raised there, it runs synchronously.
                    GridMWS.Dispatcher.Invoke(new System.Action(() =>
                    {
                        BindBucketsInfo();
                    }));
                    break;
                case "BucketStock":
                    // Each bucket object re-reads its own stock, one after another on the calling
                    // thread.
                    a1.GetMaterialStock();
                    a2.GetMaterialStock();
                    a3.GetMaterialStock();
                    a4.GetMaterialStock();
                    a5.GetMaterialStock();
                    a6.GetMaterialStock();
                    a7.GetMaterialStock();
                    a8.GetMaterialStock();
                    break;
            }
        }

        private void Menu1_ChangeLang(string MenuCode)
        {
        }

        /*强行结束工单*/
        private void ForceEndingWorkOrder(string BucketNo)
        {
            try
            {
                // Ending an order closes it in the database before metering stops. A bucket number
                // outside "1" to "8" does neither, but still refreshes the schedule.
                if (MessageBox.Show("确定结束正在生产的工单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
                // One B_WorkOrder is created per call. Each case passes the bucket number as an
                // int that matches its text case.
                B_WorkOrder bll = new B_WorkOrder();
                switch (BucketNo)
                {
                    case "1":
                        // For example, bucket "1" closes order 1 in the database first.
                        // a1.MeteringStop runs only if that call returns normally, because an
                        // exception jumps straight to the catch.
                        bll.EndWorkOrderForManualScale(1);
                        a1.MeteringStop();
                        break;
                    case "2":
                        bll.EndWorkOrderForManualScale(2);
                        a2.MeteringStop();
                        break;
                    case "3":
                        bll.EndWorkOrderForManualScale(3);
                        a3.MeteringStop();
                        break;
                    case "4":
                        bll.EndWorkOrderForManualScale(4);
                        a4.MeteringStop();
                        break;
                    case "5":
                        bll.EndWorkOrderForManualScale(5);
                        a5.MeteringStop();
                        break;
                    case "6":
                        bll.EndWorkOrderForManualScale(6);
                        a6.MeteringStop();
                        break;
                    case "7":
                        bll.EndWorkOrderForManualScale(7);
                        a7.MeteringStop();
                        break;
                    case "8":
                        bll.EndWorkOrderForManualScale(8);
                        a8.MeteringStop();
                        break;
                }
                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /*插单*/
        private void SwitchWorkOrder(string BucketNo)
        {
            try
            {
                // Answering No returns before anything else, so neither the switch nor the
                // schedule refresh happens.
                if (MessageBox.Show("确定插单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
                // For example, "3" passes a3's current order number and bucket 3 to CheckSwitchWO.
                // Text outside "1" to "8" skips the switch and goes straight to the refresh.
                switch (BucketNo)
                {
                    case "1":
                        // Metering stops only after the switch has been recorded. If the check
                        // reports no current order or no queued order, the bucket keeps running.
                        if (CheckSwitchWO(a1.workOrderFormula.WorkOrderNo, 1))
                            a1.MeteringStop();
                        break;
                    case "2":
                        if (CheckSwitchWO(a2.workOrderFormula.WorkOrderNo, 2))
                            a2.MeteringStop();
                        break;
                    case "3":
                        if (CheckSwitchWO(a3.workOrderFormula.WorkOrderNo, 3))
                            a3.MeteringStop();
                        break;
                    case "4":
                        if (CheckSwitchWO(a4.workOrderFormula.WorkOrderNo, 4))
                            a4.MeteringStop();
                        break;
                    case "5":
                        if (CheckSwitchWO(a5.workOrderFormula.WorkOrderNo, 5))
                            a5.MeteringStop();
                        break;
                    case "6":
                        if (CheckSwitchWO(a6.workOrderFormula.WorkOrderNo, 6))
                            a6.MeteringStop();
                        break;
                    case "7":
                        if (CheckSwitchWO(a7.workOrderFormula.WorkOrderNo, 7))
                            a7.MeteringStop();
                        break;
                    case "8":
                        if (CheckSwitchWO(a8.workOrderFormula.WorkOrderNo, 8))
                            a8.MeteringStop();
                        break;
                }
                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /*检查插单是否可行*/
        private bool CheckSwitchWO(string WO, int BucketNo)
        {
            // Returns true only after SwitchWorkOrder has been called with the current order and
            // the first queued row. Each false path shows its own message and calls nothing
            // further.
            try
            {
                B_WorkOrder bll = new B_WorkOrder();
                // A null or empty current order number ends the check before the queue is queried.
                if (string.IsNullOrEmpty(WO))
                {
                    MessageBox.Show("当前无工单在生产");
                    return false;
                }
                // The bucket number selects which queue is read. 0 selects the main silo, as
                // MWS_SwitchWorkOrder passes.
                DataTable dt = bll.GetSwitchWorkOrder(BucketNo);
                int id = 0; int SortId = 0;
                if (dt.Rows.Count <= 0)
                {
                    MessageBox.Show("无新工单需要插单");
                    return false;
                }
                else
                {
                    // The first returned row is used for the switch; its id and SortID must be
                    // integer text, otherwise Parse throws to the caller's message box.
                    id = int.Parse(dt.Rows[0]["id"].ToString());
                    SortId = int.Parse(dt.Rows[0]["SortID"].ToString());
                }

                // The current order number, the new order's id and its SortID are passed together.
                // For example, a first row with id 57 and SortID 4 leads to SwitchWorkOrder(WO,
                // 57, 4).
                bll.SwitchWorkOrder(WO, id, SortId);
                return true;
            }
            catch
            {
                // Exceptions are rethrown unchanged, so the calling handler's catch shows the
                // message and MeteringStop is not reached.
                throw;
            }
        }
        /*主料仓工单插单*/
        private void MWS_SwitchWorkOrder()
        {
            try
            {
                if (MessageBox.Show("确定插单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                // Passing 0 makes the check read the main silo's queue, with M1's current order
                // number as the order being replaced.
                if (CheckSwitchWO(M1.workOrderFormula.WorkOrderNo, 0))
                    M1.MeteringStop();
                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /*主料仓强行结束工单*/
        private void MWS_ForceEndingWorkOrder()
        {
            try
            {
                if (MessageBox.Show("确定结束正在生产的工单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
                // The silo's end-order action asks the same confirmation question as the bucket
                // version, and answering No leaves the order and metering untouched.
                B_WorkOrder bll = new B_WorkOrder();
                // Machine 0 is the main silo, matching the MachineID=0 filter used for the
                // displays.
                bll.EndWorkOrderForManualScale(0);
                M1.MeteringStop();

                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void scan()
        {
            // Any exception during setup, such as a non-numeric baud rate or a missing group, is
            // shown and logged under the scanner log type, and polling is not started.
            try
            {
                //扫码枪串口参数
                string nrsSetting = SysteSetting.ScanBarcodeCOM;
                // A null setting throws at Split and is reported by the catch. More than five
                // fields are accepted, and the extra fields are ignored.
                string[] nrsSettings = nrsSetting.Split(',');
                // The scanner setting needs five comma-separated fields: port, baud, parity as an
                // int, data bits, and stop bits as an int, for example "COM3,9600,0,8,1". With
                // fewer fields scanning is skipped entirely, and no lid polling starts either.
                if (nrsSettings.Count() < 5) return;
                // Parity and stop bits are cast from their integer values to the System.IO.Ports
                // enums. For example, 0 gives Parity.None and 1 gives StopBits.One.
                nrs = new NetRs232(nrsSettings[0], int.Parse(nrsSettings[1]), (System.IO.Ports.Parity)(int.Parse(nrsSettings[2])), int.Parse(nrsSettings[3]), (System.IO.Ports.StopBits)(int.Parse(nrsSettings[4])));
                // The handler is attached before the port is opened, so data received right after
                // opening reaches QueryBarcode.
                nrs.DataReceived += nrs_DataReceived;
                bool b = nrs.Open();

                // Both zones must define an "IsBucketOpen" device. If one is missing, the first
                // poll dereferences null inside the worker.
                Device dd1 = gg1.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();
                Device dd2 = gg2.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();
                // The polling worker loops for as long as the process runs. Each pass sends one
                // read to each zone and then sleeps one second, so lid states lag by about a
                // second plus the read time.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(
                    (object send, DoWorkEventArgs args) =>
                    {
                        while (true)
                        {
                            // If a zone is marked offline its open-lid count is forced to 0, so
                            // stale lid states from that zone cannot block or approve scans.
                            if (!SWS1OnLine) OpenedBucketQty1 = 0;
                            if (!SWS2OnLine) OpenedBucketQty2 = 0;

                            ((FatekProtocolYH)fpBarcodeRead1).ReadSeriesData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.D00
                                    , dd1.IO_Address, dd1.Length);
                            ((FatekProtocolYH)fpBarcodeRead2).ReadSeriesData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, CommandCode.D00
                                    , dd2.IO_Address, dd2.Length);
                            System.Threading.Thread.Sleep(1000);
                        }
                    });
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.扫码枪);
            }
        }

        /*接收扫码枪数据*/
        private void nrs_DataReceived(object sender, string data)
        {
            // A failure in QueryBarcode, including one rethrown from WriteScanData, is shown and
            // logged here instead of propagating to the scanner's event source.
            try
            {
                QueryBarcode(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.扫码枪);
            }
        }

        /*接收分区读桶盖状态*/
        private void fpBarcodeRead1_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The open-lid count is rebuilt from zero on every read, so it reflects only the
            // latest poll; OpenedBucketNo1 keeps the last open bucket seen in this pass.
            OpenedBucketQty1 = 0;
            foreach (string k in pointValue.Keys)
            {
                // Keys are sliced at offset 3 for two digits, minus 10, so a key whose fourth and
                // fifth characters are "11" maps to bucket 1 and "14" to bucket 4; a key too short
                // or not numeric there throws out of this handler.
                int BucketNo = int.Parse(k.Substring(3, 2)) - 10;
                // Decoded numbers outside 1 to 4 get no lock update here. They are still counted
                // below when their value is "1".
                switch (BucketNo)
                {
                    case 1:
                        // A point value of "0" marks the bucket as locked, "1" counts it as an
                        // open lid below; any other value leaves the bucket unlocked without
                        // counting it as open.
                        a1.workOrderFormula.BucketLocking = (pointValue[k] == "0");
                        break;
                    case 2:
                        a2.workOrderFormula.BucketLocking = (pointValue[k] == "0");
                        break;
                    case 3:
                        a3.workOrderFormula.BucketLocking = (pointValue[k] == "0");
                        break;
                    case 4:
                        a4.workOrderFormula.BucketLocking = (pointValue[k] == "0");
                        break;
                }
                //桶盖打开
                if (pointValue[k] == "1")
                {
                    // For example, if bucket 2 reads "1" and the other three read "0", the count
                    // ends at 1 and the number at 2. QueryBarcode then compares that number with
                    // the scanned bucket.
                    OpenedBucketQty1++;
                    OpenedBucketNo1 = BucketNo;
                }
            }
            //没有桶盖打开，则对桶盖打开的号码赋0
            if (OpenedBucketQty1 == 0)
                OpenedBucketNo1 = 0;
        }
        /*接收分区读桶盖状态*/
        private void fpBarcodeRead2_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Reset before the loop so the count reflects only this reply. The two zones are
            // counted separately, and QueryBarcode adds the two counts together.
            OpenedBucketQty2 = 0;
            foreach (string k in pointValue.Keys)
            {
                // Same key decoding as the first zone: the two digits at offset 3 minus 10, so
                // "15" to "18" give buckets 5 to 8; only those four get a lock state here.
                int BucketNo = int.Parse(k.Substring(3, 2)) - 10;
                switch (BucketNo)
                {
                    case 5:
                        a5.workOrderFormula.BucketLocking = (pointValue[k] == "0");
                        break;
                    case 6:
                        a6.workOrderFormula.BucketLocking = (pointValue[k] == "0");
                        break;
                    case 7:
                        a7.workOrderFormula.BucketLocking = (pointValue[k] == "0");
                        break;
                    case 8:
                        a8.workOrderFormula.BucketLocking = (pointValue[k] == "0");
                        break;
                }
                //桶盖打开
                if (pointValue[k] == "1")
                {
                    // If two lids in this zone read "1", the count becomes 2 and the number holds
                    // whichever key came last. QueryBarcode rejects that case before it uses the
                    // number.
                    OpenedBucketQty2++;
                    OpenedBucketNo2 = BucketNo;
                }
            }
            //没有桶盖打开，则对桶盖打开的号码赋0
            if (OpenedBucketQty2 == 0)
                OpenedBucketNo2 = 0;
        }
        /*查询条码*/
        private void QueryBarcode(string data)
        {
            // The alarm record carries the raw scan text and group E3 into whichever branch below
            // fills in a code.
            AlarmModel am = new AlarmModel();
            am.AlarmNote = data;
            am.AlarmGroup = "E3";
            try
            {
                B_MainForm bll = new B_MainForm();
                // The lookup runs once per scan, and every branch below writes exactly one code to
                // the controllers.
                int BucketNo = bll.IsValidBarcode(data);
                // Return values 91 to 94 mark barcodes of other kinds; each is echoed to the
                // controllers as that code and raised as an alarm. Any other value is taken as a
                // bucket number.
                switch (BucketNo)
                {
                    //订单条码
                    case 91:
                        // The code is written before the dialog opens, so the controllers get it
                        // without waiting for the operator to close the dialog.
                        WriteScanData(BucketNo);
                        // Scans arrive on the serial port's thread, so dialogs are shown through
                        // the application dispatcher. ShowDialog blocks the scan handler until the
                        // operator closes it.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true).ShowDialog();
                        }));
                        // AlarmMsg holds the resource key, not the translated text shown in the
                        // dialog.
                        am.AlarmCode = "91";
                        am.AlarmMsg = "A0011";
                        break;
                    //运输条码
                    case 92:
                        WriteScanData(BucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "92";
                        am.AlarmMsg = "A0012";
                        break;
                    //桶子条码
                    case 93:
                        WriteScanData(BucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "93";
                        am.AlarmMsg = "A0013";
                        break;
                    //成品条码
                    case 94:
                        WriteScanData(BucketNo);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "94";
                        am.AlarmMsg = "A0014";
                        break;
                    //桶子物料条码
                    default:
                        // More than one open lid across both zones rejects the scan with code 96,
                        // because the material could not be tied to a single bucket. This branch
                        // sets no alarm code, so nothing is written to the alarm log for it.
                        if (OpenedBucketQty1 + OpenedBucketQty2 > 1)
                        {
                            WriteScanData(96);
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                new WMsgBox("ALARM", "96:多个桶盖被打开", true).ShowDialog();
                            }));
                        }
                        else if (OpenedBucketQty1 + OpenedBucketQty2 == 1)
                        {
                            // With exactly one open lid, one of the two No fields holds it and the
                            // other is 0, so checking both covers the single open bucket. For
                            // example, with lid 6 open, a scan for bucket 6 is accepted and a scan
                            // for bucket 3 gets code 95.
                            if ((BucketNo != OpenedBucketNo1) && (BucketNo != OpenedBucketNo2))
                            {
                                WriteScanData(95);
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new WMsgBox("ALARM", "95: " + Application.Current.FindResource("A0015").ToString(), true).ShowDialog();
                                }));
                                am.AlarmCode = "95";
                                am.AlarmMsg = "A0015";
                            }
                            else
                            {
                                // The accepted bucket is signalled to the controllers before the
                                // barcode is stored, then every bucket's stock is re-read so the
                                // displayed quantities include the new material.
                                WriteScanData(BucketNo);
                                bll.AddBarcodeToBucketForManualScale(data);
                                
                                a1.GetMaterialStock();
                                a2.GetMaterialStock();
                                a3.GetMaterialStock();
                                a4.GetMaterialStock();
                                a5.GetMaterialStock();
                                a6.GetMaterialStock();
                                a7.GetMaterialStock();
                                a8.GetMaterialStock();

                                // The confirmation dialog shows the scanned text under the A0047
                                // title, using the two-argument WMsgBox form instead of the alarm
                                // form.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new WMsgBox(Application.Current.FindResource("A0047").ToString(), data).ShowDialog();
                                }));
                            }
                        }
                        else
                        {
                            // With no lid open the bucket number is still signalled, but nothing
                            // is stored and no alarm is logged.
                            WriteScanData(BucketNo);
                        }
                        break;
                }
                // Only the alarm branches fill AlarmCode, so a normal acceptance never writes an
                // alarm log entry.
                if (!string.IsNullOrEmpty(am.AlarmCode))
                    bll.AddAlarmLog(am);
            }
            catch
            {
                // Rethrown to nrs_DataReceived, which shows and logs it. An exception from the
                // lookup skips both the controller write and the alarm log.
                throw;
            }
        }
        /*写扫码完成*/
        private void WriteScanData(int i)
        {
            try
            {
                // The devices are looked up by title on every call. A missing title gives null, so
                // reading its address throws into the catch, which logs and rethrows.
                Device d1 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                Device d2 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                Device d3 = gg2.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                Device d4 = gg2.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                // The same two points are written to both zones: the scan-complete flag as "1" and
                // the code as four hex digits, so 95 is written as its hex form padded to four
                // places.
                string[,] PCWriteForShow1 = { { d1.IO_Address, "1" }
                                                    , { d2.IO_Address, new Function().Convert10To16(i, 4) } };
                string[,] PCWriteForShow2 = { { d3.IO_Address, "1" }
                                                    , { d4.IO_Address, new Function().Convert10To16(i, 4) } };
                // Incrementing before the writes means any reset wait already running sees a
                // changed ScanSeq at its next check and stops.
                System.Threading.Interlocked.Increment(ref ScanSeq);
                // Zone 1 only receives codes up to 4, which are its own buckets. Zone 2 is written
                // for every code, including the 9x result codes and buckets 1 to 4.
                if (i <= 4)
                {
                    ((FatekProtocolYH)fpBarcodeWrite11).WriteMixedData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.MD
                        , PCWriteForShow1);
                }
                ((FatekProtocolYH)fpBarcodeWrite21).WriteMixedData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, CommandCode.MD
                   , PCWriteForShow2);
                // Clearing WaitingScan ends any four-second wait started by an earlier write
                // acknowledgement, so a new scan keeps the controller's scan-complete flag from
                // being reset.
                WaitingScan = false;
            }
            catch (Exception ex)
            {
                // The error is logged here and rethrown, so nrs_DataReceived logs it a second time
                // and also shows it.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.扫码枪);
                throw;
            }
        }
        /*接收分区写入是否完成*/
        private void fpBarcodeWrite11_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // A first point value of "0" is taken as an acknowledged write. The handler then waits
            // up to four one-second steps; if no new scan arrives in that time, it writes the flag
            // and bucket number back to 0 on zone 1.
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                // WaitingScan is raised and ScanSeq is captured together. If either changes during
                // the wait, a newer scan has been written and the reset must not run.
                WaitingScan = true;
                int seq = ScanSeq;
                // Both conditions are checked before each one-second sleep, so a new scan ends the
                // wait within about a second. With no scan, the wait stops after four sleeps.
                using (Task task = new Task(() =>
                {
                    int ms = 0;
                    while (ms < 4 && WaitingScan && seq == ScanSeq)
                    {
                        System.Threading.Thread.Sleep(1000);
                        ms++;
                    }
                }))
                {
                    task.Start();
                    // Waiting on the task blocks this completion callback for up to about four
                    // seconds.
                    task.Wait();
                }
                // Both conditions are checked again after the wait, because a scan can arrive
                // during the last sleep.
                if (WaitingScan && seq == ScanSeq)
                {
                    // The reset goes through fpBarcodeWrite12, which has no completion handler, so
                    // the reset does not start another wait.
                    Device d1 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    Device d2 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                    // The reset writes "0" to the scan-complete flag and bucket number 0,
                    // formatted to four hex digits, to the bucket-number point.
                    string[,] PCWriteForShow1 = { { d1.IO_Address, "0" }
                                                    , { d2.IO_Address, new Function().Convert10To16(0, 4) } };
                    ((FatekProtocolYH)fpBarcodeWrite12).WriteMixedData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.MD
                        , PCWriteForShow1);
                }
            }
        }

        private void fpBarcodeWrite21_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Zone 2 follows the same acknowledge-then-reset cycle, sharing one WaitingScan flag
            // with zone 1. A scan during either wait cancels both resets.
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                WaitingScan = true;
                int seq = ScanSeq;
                // Same loop as zone 1: up to four one-second checks, cut short when a new scan
                // changes WaitingScan or ScanSeq.
                using (Task task = new Task(() =>
                {
                    int ms = 0;
                    while (ms < 4 && WaitingScan && seq == ScanSeq)
                    {
                        System.Threading.Thread.Sleep(1000);
                        ms++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }
                if (WaitingScan && seq == ScanSeq)
                {
                    // The reset goes to zone 2's devices through fpBarcodeWrite22, which has no
                    // completion handler, so the reset does not start another wait.
                    Device d1 = gg2.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    Device d2 = gg2.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                    string[,] PCWriteForShow1 = { { d1.IO_Address, "0" }
                                                    , { d2.IO_Address, new Function().Convert10To16(0, 4) } };
                    ((FatekProtocolYH)fpBarcodeWrite22).WriteMixedData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, CommandCode.MD
                        , PCWriteForShow1);
                }
            }
        }

        private void SWS1_MachineRun(string s)
        {
        }
        /*开始秤配*/
        private void SWS_MachineRun1(string s)
        {
            // Nothing starts unless cs01 exists and its controller reports connected. Only the
            // texts "1" to "4" match a case, and anything else is ignored.
            try
            {
                if (cs01 == null)
                    return;
                //判断对应的PLC是否已经连接
                if (!cs01.plcConnectionState.PLCState)
                    return;
                // Metering starts only when that zone's controller is connected and the bucket is
                // not already metering, so a repeated run signal is ignored. Only buckets 1 to 4
                // belong to this zone.
                switch (s)
                {
                    case "1":
                        if (a1 != null)
                            if (!a1.workOrderFormula.Metering)
                            {
                                a1.RunMetering();
                            }
                        break;
                    case "2":
                        if (a2 != null)
                            if (!a2.workOrderFormula.Metering)
                            {
                                a2.RunMetering();
                            }
                        break;
                    case "3":
                        if (a3 != null)
                            if (!a3.workOrderFormula.Metering)
                            {
                                a3.RunMetering();
                            }
                        break;
                    case "4":
                        if (a4 != null)
                            if (!a4.workOrderFormula.Metering)
                            {
                                a4.RunMetering();
                            }
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void SWS_MachineRun2(string s)
        {
            try
            {
                // Any text other than "5" to "8" matches no case, so a run signal for a zone 1
                // bucket does nothing here.
                if (cs02 == null)
                    return;
                //判断对应的PLC是否已经连接
                if (!cs02.plcConnectionState.PLCState)
                    return;
                // This zone handles only buckets 5 to 8, gated on the SWS2 connection state.
                switch (s)
                {
                    case "5":
                        if (a5 != null)
                            if (!a5.workOrderFormula.Metering)
                            {
                                a5.RunMetering();
                            }
                        break;
                    case "6":
                        if (a6 != null)
                            if (!a6.workOrderFormula.Metering)
                            {
                                a6.RunMetering();
                            }
                        break;
                    case "7":
                        if (a7 != null)
                            if (!a7.workOrderFormula.Metering)
                            {
                                a7.RunMetering();
                            }
                        break;
                    case "8":
                        if (a8 != null)
                            if (!a8.workOrderFormula.Metering)
                            {
                                a8.RunMetering();
                            }
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void MWS1_MachineRun()
        {
            try
            {
                // Gated on cs03, the same state object that M3State displays, so the silo starts
                // only while that connection reports up.
                if (cs03 == null)
                    return;
                //判断对应的PLC是否已经连接
                if (!cs03.plcConnectionState.PLCState)
                    return;
                // The main silo checks its meter flag rather than workOrderFormula.Metering, which
                // is what the buckets check.
                if (M1 != null)
                    if (!M1.meterFlag.Metering)
                    {
                        M1.RunMetering();
                    }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {

                // The delegates are set before the menu loads and the user logs in, so authority
                // checks are in place for the first menu build.
                bu.SetFormAuthCheckDelegentEvent(deleg1);
                bu.SetFormAuthInitDelegentEvent(deleg1);
                Menu1.MenuLoad();
                bu.Login();

                // Each lookup is null-checked, so a menu without that code keeps the visibility it
                // was loaded with.
                MenuItem MI1 = bu.GetMenu("M007");
                if (MI1 != null)
                {
                    // M007 and M041 are exclusive: M007 is shown only with fool-proofing on, M041
                    // only with it off.
                    MI1.Visibility = Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                }
                MenuItem MI2 = bu.GetMenu("M041");
                if (MI2 != null)
                {
                    MI2.Visibility = Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                }

                MenuItem MI3 = bu.GetMenu("M073");
                if (MI3 != null)
                {
                    // M073 follows Mtd.PrintBarcode alone, independently of the fool-proofing
                    // pair.
                    MI3.Visibility = Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // ex.ToString shows the full exception and its stack trace, unlike the
                // message-only boxes elsewhere in the window.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Serves as both the check delegate and the init delegate. It looks up the authorities for
        /// menu M037 and rethrows any error to whoever raised the delegate.
        /// </summary>
        private void deleg1(string[] p)
        {
            try
            {
                List<UserAuthority.Model.AuthModel> l = bu.GetAuthByMenuNo("M037");
            }
            catch
            {
                throw;

            }

        }

        /// <summary>
        /// Dispatches a menu code to its form or action, and codes with an empty case or no case do
        /// nothing. Most branches open a form modally, so this handler returns only after that form
        /// closes.
        /// </summary>
        private void MenuClickEvent(string pMenuNo, List<UserAuthority.Model.AuthModel> pListAuth)
        {
            try
            {
                switch (pMenuNo)
                {
                    case "M001":
                        break;
                    case "M003":
                        frm_MaterialAndBucket frm1 = new AutoScale.Forms.frm_MaterialAndBucket();
                        frm1.listAuthModel = pListAuth;
                        // When the materials form raises doDelegCommon, the bucket material
                        // numbers are rebound through Menu1_AfterMenuClick.
                        frm1.doDelegCommon += delegate (string[] p) { Menu1_AfterMenuClick("MaterialAndBucket"); };
                        frm1.ShowDialog();
                        break;
                    case "M004":
                        frm_Formula frm_Formula = new AutoScale.Forms.frm_Formula();
                        frm_Formula.ShowDialog();
                        break;
                    case "M005":
                        // This closes the application main window, not necessarily this one.
                        Application.Current.MainWindow.Close();
                        break;
                    case "M006":
                        break;
                    case "M007":
                        frm_MaterialBarcode frm2 = new AutoScale.Forms.frm_MaterialBarcode();
                        frm2.ShowDialog();
                        break;
                    case "M008":
                        frm_BucketStockAdjust frmBucketStockAdjust = new AutoScale.Forms.frm_BucketStockAdjust();
                        // The stock-adjust form's callback makes all eight buckets re-read their
                        // stock.
                        frmBucketStockAdjust.doDelegCommon += delegate (string[] p) { Menu1_AfterMenuClick("BucketStock"); };
                        frmBucketStockAdjust.ShowDialog();
                        break;
                    case "M009":
                        break;
                    case "M010":
                        frm_WorkOrder frm10 = new AutoScale.Forms.frm_WorkOrder();
                        frm10.ShowDialog();
                        break;
                    case "M011":
                        frm_FinishWorkOrder frm_MPF2 = new AutoScale.Forms.frm_FinishWorkOrder();
                        frm_MPF2.ShowDialog();
                        break;
                    case "M012":
                        break;
                    case "M013":
                        frm_Rpt_WeighingRecord frmRpt_WeighingRecord = new AutoScale.Forms.frm_Rpt_WeighingRecord();
                        frmRpt_WeighingRecord.ShowDialog();
                        break;
                    case "M014":
                        frm_WeighingBarcode frm_WeighingBarcode = new AutoScale.Forms.frm_WeighingBarcode();
                        frm_WeighingBarcode.ShowDialog();
                        break;
                    case "M015":
                        frm_Rpt_ErrorLog frmRpt_ErrorLog = new Forms.frm_Rpt_ErrorLog();
                        frmRpt_ErrorLog.ShowDialog();
                        break;
                    case "M016":
                        frm_Rpt_BucketStockAdjust frmRpt_BucketStockAdjust = new AutoScale.Forms.frm_Rpt_BucketStockAdjust();
                        frmRpt_BucketStockAdjust.ShowDialog();
                        break;
                    case "M017":
                        frm_Rpt_WorkOrderCostAnalysis frmRpt_WorkOrderCostAnalysis = new Forms.frm_Rpt_WorkOrderCostAnalysis();
                        frmRpt_WorkOrderCostAnalysis.ShowDialog();
                        break;
                    case "M018":
                        frm_Rpt_BucketStockInRecord frm5 = new Forms.frm_Rpt_BucketStockInRecord();
                        frm5.ShowDialog();
                        break;
                    case "M019":
                        break;
                    case "M020":
                        frm_Rpt_ManualWeighingInquiry frmRpt_ManualWeighingInquiry = new Forms.frm_Rpt_ManualWeighingInquiry();
                        frmRpt_ManualWeighingInquiry.ShowDialog();
                        break;
                    case "M021":
                        break;
                    case "M022":
                        UserAuthority.FormsStyle2.frm_UserChangePassword FChangePassword = new UserAuthority.FormsStyle2.frm_UserChangePassword();
                        FChangePassword.ShowDialog();
                        break;
                    case "M023":
                        break;
                    case "M024":
                        // The language code is stored in UserAuthority.Common.Mtd and then applied
                        // to the menu. M025 to M028 do the same with their own culture codes.
                        UserAuthority.Common.Mtd.Language = "zh-CN";
                        Menu1._changeLanguage("zh-CN");
                        break;
                    case "M025":
                        UserAuthority.Common.Mtd.Language = "zh-TW";
                        Menu1._changeLanguage("zh-TW");
                        break;
                    case "M026":
                        UserAuthority.Common.Mtd.Language = "en-US";
                        Menu1._changeLanguage("en-US");
                        break;
                    case "M027":
                        UserAuthority.Common.Mtd.Language = "id-ID";
                        Menu1._changeLanguage("id-ID");
                        break;
                    case "M028":
                        UserAuthority.Common.Mtd.Language = "vi-VN";
                        Menu1._changeLanguage("vi-VN");
                        break;
                    case "M029":
                        // CommType 1 routes "SystemConfig" and "FactoryParaConf" to
                        // Menu1_AfterMenuClick, which has no case for either code, so those
                        // selections do nothing there.
                        if (Mtd.CommType == 0)
                        {
                            frm_SystemConfig frmSystemConfig = new frm_SystemConfig();
                            frmSystemConfig.ShowDialog();
                        }
                        else if (Mtd.CommType == 1)
                        {
                            Menu1_AfterMenuClick("SystemConfig");
                        }
                        break;
                    case "M030":
                        if (Mtd.CommType == 0)
                        {
                            frm_FactoryConfig frmFactoryConfig = new frm_FactoryConfig();
                            // When the form raises ModifyFactoryConfig, the same FactoryParaConf
                            // code is passed on as in the CommType 1 path.
                            frmFactoryConfig.ModifyFactoryConfig += delegate
                            {
                                Menu1_AfterMenuClick("FactoryParaConf");
                            };
                            frmFactoryConfig.ShowDialog();
                        }
                        else if (Mtd.CommType == 1)
                        {
                            Menu1_AfterMenuClick("FactoryParaConf");
                        }
                        break;
                    case "M031":
                        // Logout and login both go through bu. The menu visibility set in
                        // WindowRendered is not applied again by these cases.
                        bu.Logout();
                        break;
                    case "M032":
                        bu.Login();
                        break;
                    case "M033":
                        break;
                    case "M034":
                        UserAuthority.FormsStyle2.frm_UserGroup FauthGroup = new UserAuthority.FormsStyle2.frm_UserGroup();
                        FauthGroup.ShowDialog();
                        break;
                    case "M035":
                        UserAuthority.FormsStyle2.frm_GroupAuthUserWinform F = new UserAuthority.FormsStyle2.frm_GroupAuthUserWinform();
                        F.ShowDialog();
                        break;
                    case "M036":
                        break;
                    case "M037":
                        break;
                    case "M038":
                        UserAuthority.FormsStyle2.frm_User FUser = new UserAuthority.FormsStyle2.frm_User();
                        FUser.ShowDialog();
                        break;
                    case "M039":
                        UserAuthority.FormsStyle2.frm_UserGroupMapping FMap = new UserAuthority.FormsStyle2.frm_UserGroupMapping();
                        FMap.ShowDialog();
                        break;
                    case "M040":
                        frm_Rpt_BatchReport frm_BatchReport = new Forms.frm_Rpt_BatchReport();
                        frm_BatchReport.ShowDialog();
                        break;
                    case "M041":
                        frm_TankStorageAdd frm_TankStorageAdd = new Forms.frm_TankStorageAdd();
                        // Uses the same stock refresh callback as the stock-adjust form, run
                        // whenever this form raises doDelegCommon.
                        frm_TankStorageAdd.doDelegCommon += delegate (string[] p) { Menu1_AfterMenuClick("BucketStock"); };
                        frm_TankStorageAdd.ShowDialog();
                        break;
                    case "M042":
                        UserAuthority.FormsStyle2.frm_Init frmForm = new UserAuthority.FormsStyle2.frm_Init();
                        frmForm.ShowDialog();
                        break;
                    case "M043":
                        frm_FormulaGroup frm_FormulaGroup = new Forms.frm_FormulaGroup();
                        frm_FormulaGroup.ShowDialog();
                        break;
                    case "M044":
                        frm_MFG_InterfaceLog frm_MFG_InterfaceLog = new Forms.frm_MFG_InterfaceLog();
                        frm_MFG_InterfaceLog.ShowDialog();
                        break;
                    case "M045":
                        // The backup form receives Common.Mtd.Language, which is a different
                        // setting from the UserAuthority.Common.Mtd.Language that the language
                        // cases change.
                        DataBackupRestore.PCDataBackRestore frm_BackupRestore = new DataBackupRestore.PCDataBackRestore(Common.Mtd.Language);
                        frm_BackupRestore.ShowDialog();
                        break;
                    case "M046":
                        frm_Material frm_Material = new Forms.frm_Material();
                        frm_Material.ShowDialog();
                        break;
                    case "M047":
                        AutoScale.Forms.ReportsForms.frm_Rpt_DataAnalyse frm_Rpt_DataAnalyse = new Forms.ReportsForms.frm_Rpt_DataAnalyse();
                        frm_Rpt_DataAnalyse.ShowDialog();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors while building or showing any form are caught here and shown as the full
                // exception text.
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
