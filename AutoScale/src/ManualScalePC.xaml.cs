/*
 * Runs the operator window for eight small hoppers (a1 to a8) and one large hopper (M1). It shows
 * their work orders, materials and metering state, and it reacts to menu, button and controller
 * events. Work-order and bucket data come from BLL objects and are pushed into the MWS1 panel on
 * the UI thread, and a background loop rereads the schedule every 15 seconds when MES is present.
 * With fool-proofing on, a serial barcode scanner feeds QueryBarcode while a once-a-second loop
 * polls both SWS controllers for open bucket lids; each scan is checked against those lids, a
 * result code is written back, and after a quiet period the controller flags are reset. The
 * open-lid fields, WaitingScan and ScanSeq are shared by the polling callbacks, the scanner thread
 * and the write callbacks.
 */
using AutoScale.Business.StationUI.Manual;
using AutoScale.Forms;
using AutoScale.Model;
using Common;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using both=AutoScale.Business.Common.SystemClass;

namespace AutoScale
{
    /// <summary>
    /// Interaction logic for ManualScalePC.xaml
    /// </summary>
    public partial class ManualScalePC : Window
    {
        //小料斗1
        private AutoScale.Business.StationUI.Manual.AutoScale a1;
        //小料斗2
        private AutoScale.Business.StationUI.Manual.AutoScale a2;
        //小料斗3
        private AutoScale.Business.StationUI.Manual.AutoScale a3;
        //小料斗4
        private AutoScale.Business.StationUI.Manual.AutoScale a4;
        //小料斗5
        private AutoScale.Business.StationUI.Manual.AutoScale a5;
        //小料斗6
        private AutoScale.Business.StationUI.Manual.AutoScale a6;
        //小料斗7
        private AutoScale.Business.StationUI.Manual.AutoScale a7;
        //小料斗8
        private AutoScale.Business.StationUI.Manual.AutoScale a8;
        //大料斗
        private AutoScale.Business.StationUI.Manual.ManualScale M1;


        /// <summary>
        /// Connection-state holders keyed "SWS1", "SWS2" and "0". The MachineRun handlers below
        /// refuse to start metering unless the matching one exists and reports PLCState true.
        /// </summary>
        AutoScale.Business.StationUI.Manual.ConnectionState cs01;
        AutoScale.Business.StationUI.Manual.ConnectionState cs02;
        AutoScale.Business.StationUI.Manual.ConnectionState cs03;

        /// <summary>
        /// The "BucketsAndBarcode" device groups of each controller, assigned in Window_Loaded only
        /// when fool-proofing is on. scan, WriteScanData and the write callbacks look up device
        /// addresses in them, so these must be non-null before any of those run.
        /// </summary>
        both.Group gg1;
        both.Group gg2;
        /// <summary>
        /// Resolved once at field initialisation from the loaded device list. FirstOrDefault leaves
        /// null if no service has that name, and every later use dereferences it for IP, Port and
        /// StationNo.
        /// </summary>
        both.DeviceService ds1 = both.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SWS1").FirstOrDefault();
        both.DeviceService ds2 = both.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SWS2").FirstOrDefault();
        /// <summary>
        /// One protocol object per purpose, so each completion event reaches its own handler. The
        /// two readers report lid states, and Write11/Write21 carry scan results and trigger the
        /// reset logic. Write12/Write22 send the reset and get no completion handler, so a reset
        /// write never re-enters that logic.
        /// </summary>
        DeviceService.FatekProtocol fpBarcodeRead1;
        DeviceService.FatekProtocol fpBarcodeRead2;
        DeviceService.FatekProtocol fpBarcodeWrite11;
        DeviceService.FatekProtocol fpBarcodeWrite12;
        DeviceService.FatekProtocol fpBarcodeWrite21;
        DeviceService.FatekProtocol fpBarcodeWrite22;

        /// <summary>
        /// Open-lid count and last open bucket number per controller, rebuilt by each read
        /// callback. QueryBarcode sums the counts and compares the numbers with the scan result; a
        /// number of 0 means no lid is open on that side.
        /// </summary>
        int OpenedBucketQty1 = 0;
        int OpenedBucketQty2 = 0;
        int OpenedBucketNo1 = 0;
        int OpenedBucketNo2 = 0;

        TcpTxRx.DR dr;
        DeviceService.NetRs232 nrs;

        /// <summary>
        /// When one of these is false, the polling loop zeroes that side's open-lid count before
        /// each read.
        /// </summary>
        bool SWS1OnLine = true;
        bool SWS2OnLine = true;

        /// <summary>
        /// This is set to true when a write completes, and to false by WriteScanData. While it
        /// stays true and no newer scan was written, the pending flag reset on the controller
        /// goes ahead.
        /// </summary>
        bool WaitingScan = true;
        /// <summary>
        /// ScanSeq is bumped atomically by WriteScanData. A write callback snapshots it and sends
        /// its reset only if it is unchanged after the wait, so a newer scan cancels an older
        /// pending reset.
        /// </summary>
        int ScanSeq = 0; //每次写入扫码结果时递增

        /// <summary>
        /// Creates the nine scale objects and three connection states before any binding, because
        /// the bindings below use M1's workOrderFormula and meterFlag as their sources.
        /// </summary>
        public ManualScalePC()
        {
            InitializeComponent();

            // Each small hopper gets its bucket number as text, the same numbers used by
            // ForceEndingWorkOrder, SwitchWorkOrder and the read callbacks. The large hopper gets
            // "0", the number the MWS methods pass to the work-order calls.
            a1 = new Business.StationUI.Manual.AutoScale("1");
            a2 = new Business.StationUI.Manual.AutoScale("2");
            a3 = new Business.StationUI.Manual.AutoScale("3");
            a4 = new Business.StationUI.Manual.AutoScale("4");
            a5 = new Business.StationUI.Manual.AutoScale("5");
            a6 = new Business.StationUI.Manual.AutoScale("6");
            a7 = new Business.StationUI.Manual.AutoScale("7");
            a8 = new Business.StationUI.Manual.AutoScale("8");
            M1 = new Business.StationUI.Manual.ManualScale("0");

            cs01 = new Business.StationUI.Manual.ConnectionState("SWS1");
            cs02 = new Business.StationUI.Manual.ConnectionState("SWS2");
            cs03 = new Business.StationUI.Manual.ConnectionState("0");

            // The M3State indicator shows the third connection state, the one MWS1_MachineRun
            // checks before starting the large hopper.
            M3State.DataContext = cs03.plcConnectionState;

            // Binds the MWS1 control's dependency properties directly to M1's formula object. The
            // large-hopper panel then follows batch, formula, set value and real weight changes
            // without further code here.
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xCurrentBatch, new Binding("CurrentBatch") { Source = M1.workOrderFormula });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xBatch, new Binding("Batch") { Source = M1.workOrderFormula });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xFormulaNo, new Binding("ProductNo") { Source = M1.workOrderFormula });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xSetValue, new Binding("SetValue") { Source = M1.workOrderFormula });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xRealScaleValue, new Binding("RealScaleValue") { Source = M1.workOrderFormula });
            // The state properties come from M1.meterFlag instead: the overall Metering flag plus
            // one flag for each of buckets 01 to 08.
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState, new Binding("Metering") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState1, new Binding("Metering_NO_01") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState2, new Binding("Metering_NO_02") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState3, new Binding("Metering_NO_03") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState4, new Binding("Metering_NO_04") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState5, new Binding("Metering_NO_05") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState6, new Binding("Metering_NO_06") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState7, new Binding("Metering_NO_07") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, AutoScale.UserControls.ucMWS.xScaleState8, new Binding("Metering_NO_08") { Source = M1.meterFlag });
        }

        /// <summary>
        /// Starts the window's background work once it is loaded. Everything runs inside one try,
        /// so an exception at any step shows a message box and skips all the steps after it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Menu1.MenuLoad();

                // Clock loop: a task that never ends, pushing the date and time to the UI once a
                // second through a blocking Dispatcher.Invoke, because the text blocks belong to
                // the UI thread.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime n = DateTime.Now;
                            EquipDate.Text = n.ToString("yyyy/MM/dd");
                            EquipTime.Text = n.ToString("HH:mm:ss");
                        }));
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                task.Start();

                // A work-order refresh raised by the BLL layer rebuilds the schedule display.
                // bindWOSchedule does its own thread switch, so the event may fire from any
                // thread.
                BLL.B_MainForm.RefreshWorkOrder += delegate()
                {
                    bindWOSchedule();
                };

                BindBucketsInfo();

                bindWOSchedule();

                // Only the exact value "Y" enables fool-proofing. A missing key makes ToString
                // throw; that lands in the catch below and also skips the MES hookups.
                if (ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    fpBarcodeRead1 = new DeviceService.FatekProtocol();
                    fpBarcodeRead1.ReadSeriesDataComplete += new PLCRespondHandler(fpBarcodeRead1_ReadSeriesDataComplete);
                    fpBarcodeRead2 = new DeviceService.FatekProtocol();
                    fpBarcodeRead2.ReadSeriesDataComplete += new PLCRespondHandler(fpBarcodeRead2_ReadSeriesDataComplete);
                    fpBarcodeWrite11 = new DeviceService.FatekProtocol();
                    fpBarcodeWrite11.WriteMixedDataComplete += new PLCRespondHandler(fpBarcodeWrite11_WriteMixedDataComplete);
                    fpBarcodeWrite12 = new DeviceService.FatekProtocol();
                    fpBarcodeWrite21 = new DeviceService.FatekProtocol();
                    fpBarcodeWrite21.WriteMixedDataComplete += new PLCRespondHandler(fpBarcodeWrite21_WriteMixedDataComplete);
                    fpBarcodeWrite22 = new DeviceService.FatekProtocol();

                    // The groups are assigned before scan is called because scan reads their
                    // IsBucketOpen entries immediately.
                    gg1 = ds1.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
                    gg2 = ds2.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();

                    scan();
                }

                // With MES present, every scale's batch completion is forwarded with its work
                // order number and batch. A second endless task also rebinds the schedule every 15
                // seconds, in addition to the RefreshWorkOrder event.
                if (Common.Mtd.MESExist)
                {
                    a1.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a2.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a3.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a4.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a5.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a6.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a7.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a8.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    M1.BatchComplete += delegate(string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };

                    Task task2 = new Task(() =>
                    {
                        while (true)
                        {
                            System.Threading.Thread.Sleep(15000);  //15秒刷新一次工单
                            bindWOSchedule();
                        }
                    });
                    task2.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 原料仓/斗绑定数据
        /// <summary>
        /// Fills the material part number of each of the eight buckets on the MWS1 panel from one
        /// bucket table, filtering it per bucket with MachineID 0. A bucket with no row gets an
        /// empty string, and if several rows match only the first is used. It writes UI properties
        /// directly, so callers must be on the UI thread, as the menu handler ensures with
        /// Dispatcher.Invoke.
        /// </summary>
        private void BindBucketsInfo()
        {
            try
            {
                BLL.Forms.B_ManualScale bll = new BLL.Forms.B_ManualScale();
                DataTable dt = bll.GetBucketsInfo();
                DataView dv = new DataView(dt);

                // The same DataView is reused by changing RowFilter, which re-filters the one
                // fetched table for each bucket instead of querying again.
                dv.RowFilter = "BucketNo='1' and MachineID=0";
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
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 绑定工单
        /// <summary>
        /// Shows up to three MachineID-0 work orders on the MWS1 panel. The query runs on a
        /// BackgroundWorker thread, so the caller (the UI thread, the 15-second loop or a BLL
        /// event) does not wait for the database. Only the UI updates are marshalled back through
        /// Dispatcher.Invoke.
        /// </summary>
        private void bindWOSchedule()
        {
            try
            {
                //刷新数据
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.DoWork += delegate(object send, DoWorkEventArgs args)
                {
                    BLL.Forms.B_ManualScale bll = new BLL.Forms.B_ManualScale();
                    DataTable dt = bll.GetWOSchedule();
                    DataView dv = new DataView(dt);

                    GridMWS.Dispatcher.Invoke(new Action(() =>
                    {
                        // The text of all three slots is cleared first so orders that disappeared
                        // since the last refresh do not linger. Colours are not cleared, so an
                        // emptied slot keeps its previous colour.
                        MWS1.WO1_Value = "";
                        MWS1.WO1_Batch = "";
                        MWS1.WO2_Value = "";
                        MWS1.WO2_Batch = "";
                        MWS1.WO3_Value = "";
                        MWS1.WO3_Batch = "";

                        dv.RowFilter = "MachineID=0";
                        // Sorting OrderState descending puts higher states first. For example,
                        // rows with states 1, 3, 2 fill slot 1 with state 3 (Finished), slot 2
                        // with 2 (Running) and slot 3 with 1 (Waiting); rows after the third are
                        // ignored.
                        dv.Sort = "OrderState desc";
                        for (int i = 0; i < dv.Count; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    MWS1.WO1_Value = dv[i]["WorkOrderNo"].ToString();
                                    MWS1.WO1_Batch = dv[i]["BatchNum"].ToString();
                                    // Only the state texts "3", "2" and "1" set a colour; any
                                    // other value leaves the slot's colour as it was.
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
                };
                // The surrounding try covers only creating and starting the worker. The DoWork
                // body runs later on another thread, outside this catch.
                bgw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region MenuClick
        /// <summary>
        /// Reacts to two menu codes. "MaterialAndBucket" re-reads bucket materials on the UI
        /// thread, and "BucketStock" asks each of the eight small hoppers to reload its stock; M1
        /// is not refreshed. Any other code does nothing.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    GridMWS.Dispatcher.Invoke(new Action(() =>
                    {
                        BindBucketsInfo();
                    }));
                    break;
                case "BucketStock":
                    a1.GetMaterialStock();
                    a2.GetMaterialStock();
                    a3.GetMaterialStock();
                    a4.GetMaterialStock();
                    a5.GetMaterialStock();
                    a6.GetMaterialStock();
                    a7.GetMaterialStock();
                    a8.GetMaterialStock();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region ChangeLang
        private void Menu1_ChangeLang(string MenuCode)
        {
        }
        #endregion

        #region 强制结束
        /// <summary>
        /// After a Yes/No confirmation, ends the running work order for bucket 1 to 8 in the data
        /// layer, stops that scale's metering, then refreshes the schedule. The data call comes
        /// first, so if it throws, metering keeps running and the error is shown. An unknown bucket
        /// number skips both steps but still refreshes the schedule.
        /// </summary>
        private void ForceEndingWorkOrder(string BucketNo)
        {
            try
            {
                if (MessageBox.Show("确定结束正在生产的工单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
                BLL.AWS.B_WorkOrder bll = new BLL.AWS.B_WorkOrder();

                switch (BucketNo)
                {
                    case "1":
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
                    default:
                        break;
                }

                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 工单插单
        /// <summary>
        /// After confirmation, inserts the next pending work order ahead of the current one for
        /// bucket 1 to 8. The scale is stopped only when CheckSwitchWO reports that a switch was
        /// recorded, so a refusal leaves metering untouched.
        /// </summary>
        private void SwitchWorkOrder(string BucketNo)
        {
            try
            {
                if (MessageBox.Show("确定插单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

                switch (BucketNo)
                {
                    case "1":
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
                    default:
                        break;
                }

                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks and records a work-order insertion for one bucket. It returns false with a
        /// message if nothing is running (WO null or empty) or if the data layer offers no
        /// candidate. Otherwise it parses the first candidate row's id and SortID, passes them with
        /// the current order to the data layer, and returns true. A non-numeric id or SortID makes
        /// int.Parse throw, and the catch rethrows unchanged so the caller's message box reports
        /// it.
        /// </summary>
        private bool CheckSwitchWO(string WO, int BucketNo)
        {
            try
            {
                BLL.AWS.B_WorkOrder bll = new BLL.AWS.B_WorkOrder();

                if (string.IsNullOrEmpty(WO))
                {
                    MessageBox.Show("当前无工单在生产");
                    return false;
                }

                DataTable dt = bll.GetSwitchWorkOrder(BucketNo);
                int switchID = 0;
                int Order = 0;
                if (dt.Rows.Count <= 0)
                {
                    MessageBox.Show("无新工单需要插单");
                    return false;
                }

                switchID = int.Parse(dt.Rows[0]["id"].ToString());
                Order = int.Parse(dt.Rows[0]["SortID"].ToString());
                bll.SwitchWorkOrder(WO, switchID, Order);
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same insertion flow for the large hopper, using bucket number 0 and M1's current work
        /// order.
        /// </summary>
        private void MWS_SwitchWorkOrder()
        {
            try
            {
                if (MessageBox.Show("确定插单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

                if (CheckSwitchWO(M1.workOrderFormula.WorkOrderNo, 0))
                    M1.MeteringStop();

                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region MWS强制结束
        /// <summary>
        /// Force-end for the large hopper: the data layer is told bucket 0, then M1 stops metering
        /// and the schedule is refreshed.
        /// </summary>
        private void MWS_ForceEndingWorkOrder()
        {
            try
            {
                if (MessageBox.Show("确定结束正在生产的工单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
                BLL.AWS.B_WorkOrder bll = new BLL.AWS.B_WorkOrder();
                bll.EndWorkOrderForManualScale(0);
                M1.MeteringStop();

                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 扫码枪监听
        /// <summary>
        /// Sets up fool-proofing input: opens the scanner port, then starts an endless worker that
        /// asks both controllers for their bucket-lid points once a second. The COM setting needs
        /// at least five comma-separated parts; with fewer, the method returns silently and neither
        /// the scanner nor the polling starts.
        /// </summary>
        private void scan()
        {
            try
            {
                string[] rs232setting = both.SysteSetting.ScanBarcodeCOM.Split(',');
                if (rs232setting.Count() < 5) return;

                // Parts are used in order as text, integer, Parity value, integer, StopBits value.
                // For example, "COM3,9600,0,8,1" gives "COM3", 9600, Parity.None, 8 and
                // StopBits.One.
                nrs = new DeviceService.NetRs232(rs232setting[0],
                                               int.Parse(rs232setting[1]),
                                               (System.IO.Ports.Parity)int.Parse(rs232setting[2]),
                                               int.Parse(rs232setting[3]),
                                               (System.IO.Ports.StopBits)int.Parse(rs232setting[4]));
                nrs.DataReceived += new DeviceService.NetWork.ReceiveEvent.StringDataReceivedHandler(nrs_DataReceived);
                bool f = nrs.Open();

                 // The lid-state read ranges are resolved once, before the loop, so every poll
                 // reuses the same IsBucketOpen address and length for each controller.
                 both.Device dd1 = gg1.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();
                 both.Device dd2 = gg2.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();

                BackgroundWorker bgw = new BackgroundWorker();
                bgw.DoWork += delegate(object send, DoWorkEventArgs args)
                {
                    // Each pass requests both controllers' lid points. The replies update the
                    // open-lid fields through the ReadSeriesDataComplete handlers, and the
                    // one-second sleep sets the polling rate.
                    while (true)
                    {
                        if (!SWS1OnLine) OpenedBucketQty1 = 0;
                        if (!SWS2OnLine) OpenedBucketQty2 = 0;
                        fpBarcodeRead1.ReadSeriesData(ds1.IP,
                                                  int.Parse(ds1.Port),
                                                  ds1.StationNo,
                                                  DeviceService.CommandCode.Read44FUpToPC,
                                                  dd1.IO_Address,
                                                  dd1.Length);
                        fpBarcodeRead2.ReadSeriesData(ds2.IP,
                                                 int.Parse(ds2.Port),
                                                 ds2.StationNo,
                                                 DeviceService.CommandCode.Read44FUpToPC,
                                                 dd2.IO_Address,
                                                 dd2.Length);
                        System.Threading.Thread.Sleep(1000);
                    }
                };
                bgw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Setup failures, such as a non-numeric COM part or a missing group, are shown and
                // logged here. Once the worker has started, its errors fall outside this catch.
                MessageBox.Show(ex.Message);
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.SystemRuning);
            }
        }

        /// <summary>
        /// Every string the scanner delivers is treated as one barcode. Errors from checking or
        /// writing it are shown and logged here, because QueryBarcode and WriteScanData rethrow.
        /// </summary>
        void nrs_DataReceived(object sender, string data)
        {
            try
            {
                QueryBarcode(data);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.SystemRuning);
            }
        }

        /// <summary>
        /// Rebuilds controller SWS1's lid picture from one read reply. Each point key must carry
        /// two digits at characters 3 and 4, and subtracting 10 gives the bucket; for example "13"
        /// becomes bucket 3. A shorter key or non-digits there make Substring or int.Parse throw.
        /// </summary>
        void fpBarcodeRead1_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The count restarts at zero on every reply so it reflects only the current read.
            OpenedBucketQty1 = 0;
            foreach (string key in pointValue.Keys)
            {
                int tmpBucketNo = int.Parse(key.Substring(3, 2)) - 10;
                switch (tmpBucketNo)
                {
                    case 1:
                        // BucketLocking becomes true only for the exact value "0". A decoded
                        // bucket outside 1 to 4 changes no lock, but it still counts if its value
                        // is "1".
                        a1.workOrderFormula.BucketLocking = (pointValue[key] == "0");
                        break;
                    case 2:
                        a2.workOrderFormula.BucketLocking = (pointValue[key] == "0");
                        break;
                    case 3:
                        a3.workOrderFormula.BucketLocking = (pointValue[key] == "0");
                        break;
                    case 4:
                        a4.workOrderFormula.BucketLocking = (pointValue[key] == "0");
                        break;
                    default:
                        break;
                }
                
                if (pointValue[key] == "1")
                {
                    OpenedBucketQty1++;
                    // With several lids open, the number holds the last one in key order;
                    // QueryBarcode rejects that case by the count anyway.
                    OpenedBucketNo1 = tmpBucketNo;
                }
            }

            // With no lid open the number resets to 0, so a bucket from an earlier read cannot
            // pass the match in QueryBarcode.
            if (OpenedBucketQty1 == 0) OpenedBucketNo1 = 0;
        }

        /// <summary>
        /// Same decoding for controller SWS2, setting locks for buckets 5 to 8 and filling the
        /// second pair of open-lid fields.
        /// </summary>
        void fpBarcodeRead2_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            OpenedBucketQty2 = 0;
            foreach (string key in pointValue.Keys)
            {
                int tmpBucketNo = int.Parse(key.Substring(3, 2)) - 10;
                switch (tmpBucketNo)
                {
                    case 5:
                        a5.workOrderFormula.BucketLocking = (pointValue[key] == "0");
                        break;
                    case 6:
                        a6.workOrderFormula.BucketLocking = (pointValue[key] == "0");
                        break;
                    case 7:
                        a7.workOrderFormula.BucketLocking = (pointValue[key] == "0");
                        break;
                    case 8:
                        a8.workOrderFormula.BucketLocking = (pointValue[key] == "0");
                        break;
                    default:
                        break;
                }

                if (pointValue[key] == "1")
                {
                    OpenedBucketQty2++;
                    OpenedBucketNo2 = tmpBucketNo;
                }
            }

            if (OpenedBucketQty2 == 0) OpenedBucketNo2 = 0;
        }

        /// <summary>
        /// Checks one scanned barcode and reports the outcome to the controllers. IsValidBarcode
        /// returns either an error code from 91 to 94 or, otherwise, a bucket number. A bucket
        /// number is then compared with the open lids: more than one open lid gives 96, one open
        /// lid that is not the scanned bucket gives 95, and a match records the barcode into stock.
        /// </summary>
        private void QueryBarcode(string data)
        {
            // The alarm record is prepared up front with the barcode as its note. It is saved at
            // the end only if some branch sets AlarmCode.
            AlarmModel am = new AlarmModel();
            am.AlarmNote = data;
            am.AlarmGroup = "E3";

            try
            {
                BLL.B_MainForm bll = new AutoScale.BLL.B_MainForm();
                //判断Case格式是否正确
                int tmpVal = bll.IsValidBarcode(data);

                switch (tmpVal)
                {
                    // For each error code the result is written to the controllers before the
                    // dialog. Dispatcher.Invoke with ShowDialog blocks this thread until the
                    // operator closes the alarm.
                    case 91:
                        WriteScanData(tmpVal);
                        //报警
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "91";
                        am.AlarmMsg = "A0011";
                        break;
                    case 92:
                        WriteScanData(tmpVal);
                        //报警
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "92";
                        am.AlarmMsg = "A0012";
                        break;
                    case 93:
                        WriteScanData(tmpVal);
                        //报警
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "93";
                        am.AlarmMsg = "A0013";
                        break;
                    case 94:
                        WriteScanData(tmpVal);
                        //报警
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true).ShowDialog();
                        }));
                        am.AlarmCode = "94";
                        am.AlarmMsg = "A0014";
                        break;
                    default:
                        // Open-lid counts from both controllers are summed, so one lid open on
                        // each side also counts as more than one.
                        if (OpenedBucketQty1 + OpenedBucketQty2 > 1)
                        {
                            // This branch sets no AlarmCode, so the 96 alarm is shown and written
                            // to the controllers but not added to the alarm log.
                            WriteScanData(96);
                            //报警
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                new WMsgBox("ALARM", "96:多个桶盖被打开", true).ShowDialog();
                            }));
                        }
                        else if (OpenedBucketQty1 + OpenedBucketQty2 == 1)
                        {
                            // Example: SWS1 reports one open lid, bucket 3, and SWS2 none (number
                            // 0). A scan resolving to 3 passes, while one resolving to 6 matches
                            // neither and gets code 95.
                            if (tmpVal != OpenedBucketNo1 && tmpVal != OpenedBucketNo2)
                            {
                                WriteScanData(95);
                                //报警
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new WMsgBox("ALARM", "95: " + Application.Current.FindResource("A0015").ToString(), true).ShowDialog();
                                }));
                                am.AlarmCode = "95";
                                am.AlarmMsg = "A0015";
                            }
                            else
                            {
                                //写入库存表
                                WriteScanData(tmpVal);
                                // The stock row is added only after the bucket number has been
                                // written to the controllers. All eight small hoppers then reload
                                // their stock rather than just the matched one; M1 is not
                                // refreshed.
                                bll.AddBarcodeToBucketForManualScale(data);
                                //刷新数据
                                a1.GetMaterialStock();
                                a2.GetMaterialStock();
                                a3.GetMaterialStock();
                                a4.GetMaterialStock();
                                a5.GetMaterialStock();
                                a6.GetMaterialStock();
                                a7.GetMaterialStock();
                                a8.GetMaterialStock();

                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new WMsgBox(Application.Current.FindResource("A0047").ToString(), data).ShowDialog();
                                }));
                            }
                        }
                        else
                        {
                            // With no lid open, the bucket number is still written, but no stock
                            // is recorded and no dialog is shown.
                            WriteScanData(tmpVal);
                        }

                        break;
                }

                // Only the 91 to 95 branches set AlarmCode, so only those reach the alarm log.
                if (!string.IsNullOrEmpty(am.AlarmCode)) bll.AddAlarmLog(am);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends a scan outcome i as a pair of points: BarcodeScanComplete set to "1", and
        /// BucketOpenNo set to i passed through Convert10To16 with width 4. Values up to 4 go to
        /// both SWS1 and SWS2; larger ones, meaning buckets 5 to 8 and codes 91 to 96, go only to
        /// SWS2. For example, i = 3 writes to both, while i = 6 or 95 writes only to SWS2. Errors
        /// are logged and rethrown.
        /// </summary>
        private void WriteScanData(int i)
        {
            try
            {
                // Entries are looked up from both gg1 and gg2 on every call, so both groups must
                // be set even when only SWS2 is written.
                both.Device dveice1 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                both.Device dveice2 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                both.Device dveice3 = gg2.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                both.Device dveice4 = gg2.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                string[,] paramValue1 = new string[,] { { dveice1.IO_Address, "1" }, { dveice2.IO_Address, new Function().Convert10To16(i, 4) } };
                string[,] paramValue2 = new string[,] { { dveice3.IO_Address, "1" }, { dveice4.IO_Address, new Function().Convert10To16(i, 4) } };
                
                // ScanSeq is bumped before the writes so that any reset still waiting in a write
                // callback sees the change and gives up.
                System.Threading.Interlocked.Increment(ref ScanSeq);
                if (i <=4)
                {
                    fpBarcodeWrite11.WriteMixedData(ds1.IP,
                                       int.Parse(ds1.Port),
                                       ds1.StationNo,
                                       DeviceService.CommandCode.Write49FDown,
                                       paramValue1);//小料仓
                }

                fpBarcodeWrite21.WriteMixedData(ds2.IP,
                                   int.Parse(ds2.Port),
                                   ds2.StationNo,
                                   DeviceService.CommandCode.Write49FDown,
                                   paramValue2);

                // WaitingScan is cleared after the writes are issued, which also ends a wait loop
                // that started from an earlier write.
                WaitingScan = false;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.SystemRuning);
                throw;
            }
        }

        /// <summary>
        /// Runs when a scan-result write to SWS1 completes. Only if the reply's first value is "0"
        /// does it arm a reset: it snapshots ScanSeq, waits up to four one-second steps, and then
        /// resets the controller if no newer scan was written. Example: with ScanSeq at 5, a new
        /// scan 2 s later raises it to 6, which ends the wait early and sends no reset. With no new
        /// scan, BarcodeScanComplete "0" and BucketOpenNo 0 go out about 4 s after the write.
        /// </summary>
        void fpBarcodeWrite11_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                WaitingScan = true;
                int seq = ScanSeq;
                // task.Wait blocks this callback's thread for the whole wait, so the reset check
                // below runs only after the loop has ended.
                using (Task task = new Task(() =>
                {
                    int i = 0;
                    while (i < 4 && WaitingScan && seq == ScanSeq)
                    {
                        System.Threading.Thread.Sleep(1000);
                        i++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (WaitingScan && seq == ScanSeq)
                {
                    both.Device dveice1 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    both.Device dveice2 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                    string[,] paramValue = new string[,] { { dveice1.IO_Address, "0" }, { dveice2.IO_Address, new Function().Convert10To16(0, 4) } };
                    // The reset goes through fpBarcodeWrite12, which has no completion handler, so
                    // it does not start another wait cycle.
                    fpBarcodeWrite12.WriteMixedData(ds1.IP,
                                       int.Parse(ds1.Port),
                                       ds1.StationNo,
                                       DeviceService.CommandCode.Write49FDown,
                                       paramValue);//小料仓
                }
            }
        }

        /// <summary>
        /// Same reset cycle for SWS2, taking device entries from gg2 and resetting through
        /// fpBarcodeWrite22. WaitingScan is shared with the SWS1 handler, so a completion on either
        /// side sets it true for both waits.
        /// </summary>
        void fpBarcodeWrite21_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                WaitingScan = true;
                int seq = ScanSeq;
                using (Task task = new Task(() =>
                {
                    int i = 0;
                    while (i < 4 && WaitingScan && seq == ScanSeq)
                    {
                        System.Threading.Thread.Sleep(1000);
                        i++;
                    }
                }))
                {
                    task.Start();
                    task.Wait();
                }

                if (WaitingScan && seq == ScanSeq)
                {
                    both.Device dveice1 = gg2.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    both.Device dveice2 = gg2.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                    string[,] paramValue = new string[,] { { dveice1.IO_Address, "0" }, { dveice2.IO_Address, new Function().Convert10To16(0, 4) } };
                    fpBarcodeWrite22.WriteMixedData(ds2.IP,
                                       int.Parse(ds2.Port),
                                       ds2.StationNo,
                                       DeviceService.CommandCode.Write49FDown,
                                       paramValue);
                }
            }
        }
        #endregion

        #region 监听SWS状态
        private void SWS1_MachineRun(string s)
        {
        }

        /// <summary>
        /// Starts metering on small hopper 1 to 4 only if the SWS1 connection state exists and
        /// reports the PLC online, and that hopper is not already metering. Any other value of s is
        /// ignored, and errors are shown.
        /// </summary>
        private void SWS_MachineRun1(string s)
        {
            try
            {
                if (cs01 == null) return;
                if (!cs01.plcConnectionState.PLCState) return;

                switch (s)
                {
                    case "1":
                        if (a1 != null)
                        {
                            if (!a1.workOrderFormula.Metering)
                            {
                                a1.RunMetering();
                            }
                        }
                        break;
                    case "2":
                        if (a2 != null)
                        {
                            if (!a2.workOrderFormula.Metering)
                            {
                                a2.RunMetering();
                            }
                        }
                        break;
                    case "3":
                        if (a3 != null)
                        {
                            if (!a3.workOrderFormula.Metering)
                            {
                                a3.RunMetering();
                            }
                        }
                        break;
                    case "4":
                        if (a4 != null)
                        {
                            if (!a4.workOrderFormula.Metering)
                            {
                                a4.RunMetering();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same start rule for hoppers 5 to 8, gated on the SWS2 connection state.
        /// </summary>
        private void SWS_MachineRun2(string s)
        {
            try
            {
                if (cs02 == null) return;
                if (!cs02.plcConnectionState.PLCState) return;

                switch (s)
                {
                    case "5":
                        if (a5 != null)
                        {
                            if (!a5.workOrderFormula.Metering)
                            {
                                a5.RunMetering();
                            }
                        }
                        break;
                    case "6":
                        if (a6 != null)
                        {
                            if (!a6.workOrderFormula.Metering)
                            {
                                a6.RunMetering();
                            }
                        }
                        break;
                    case "7":
                        if (a7 != null)
                        {
                            if (!a7.workOrderFormula.Metering)
                            {
                                a7.RunMetering();
                            }
                        }
                        break;
                    case "8":
                        if (a8 != null)
                        {
                            if (!a8.workOrderFormula.Metering)
                            {
                                a8.RunMetering();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Start for the large hopper, gated on the third connection state. Unlike the small
        /// hoppers, it checks M1.meterFlag.Metering, the same flag bound to the panel's state
        /// display.
        /// </summary>
        private void MWS1_MachineRun()
        {
            try
            {
                if (cs03 == null) return;
                if (!cs03.plcConnectionState.PLCState) return;

                if (M1 != null)
                {
                    if (!M1.meterFlag.Metering)
                    {
                        M1.RunMetering();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
