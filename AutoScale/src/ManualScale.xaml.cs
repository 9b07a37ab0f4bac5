/*
 * Runs a WPF control window for eight automatic weighing stations and one manual station. It binds
 * each station object's work-order state to its control, fills bucket-to-material data and each
 * machine's first three scheduled work orders from B_ManualScale queries, and lets the operator
 * end or switch the running order. When FoolProofing is "Y", a serial barcode scanner feeds
 * QueryBarcode while a background loop polls two PLCs each second for open bucket lids; the read
 * handlers store the open-lid count and bucket number in fields that QueryBarcode compares with
 * the scan. WriteScanData writes the resulting code to the PLCs, and the write-complete handlers
 * clear it again after about four seconds unless a newer scan changed ScanSeq. The constructor
 * must run before Window_Loaded, and Window_Loaded must create the protocol objects and device
 * groups before scan starts polling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Data;
using System.ComponentModel;
using System.IO.Ports;

using System.Configuration;

using AutoScale.BLL;
using AutoScale.BLL.AWS;
using B_WorkOrder = AutoScale.BLL.AWS.B_WorkOrder;
using AutoScale.BLL.Forms;
using AutoScale.Business.StationUI.Manual;
using AutoScale.Model;
using DeviceService;
using TcpTxRx;
using Function = Common.Function;

using AutoScale.UserControls;
using static AutoScale.UserControls.uc;
using AutoScale.Business.Common.SystemClass;

using AutoScale.Forms;
using Common;

namespace AutoScale
{
    /// <summary>
    /// ManualScale.xaml 的交互逻辑
    /// </summary>
    public partial class ManualScale : Window
    {
        /// <summary>
        /// Automatic-station objects built with station numbers "1" to "8". Their workOrderFormula
        /// is the DataContext of SWS1..SWS8, and the number-based switches below call MeteringStop,
        /// RunMetering and GetMaterialStock on the matching one.
        /// </summary>
        Business.StationUI.Manual.AutoScale a1, a2, a3, a4, a5, a6, a7, a8;
        /// <summary>
        /// Manual-station object built with "0". Station 0 matches MachineID=0 in the schedule and
        /// bucket queries and the bucket number 0 passed to the end and switch calls.
        /// </summary>
        Business.StationUI.Manual.ManualScale M1;
        
        /// <summary>
        /// Connection-state holders for "SWS1", "SWS2" and "0". cs01 gates starting buckets 1-4,
        /// cs02 gates buckets 5-8 and cs03 gates the manual station, each through
        /// plcConnectionState.PLCState.
        /// </summary>
        Business.StationUI.Manual.ConnectionState cs01, cs02, cs03;
        /// <summary>
        /// The "BucketsAndBarcode" device group of each PLC. These are set only when foolproofing
        /// is enabled, and scan, WriteScanData and the reset handlers look up devices in them by
        /// Title.
        /// </summary>
        Group gg1, gg2;
        /// <summary>
        /// PLC definitions named SWS1 and SWS2 from LoadDeviceXml, resolved when the window object
        /// is created. FirstOrDefault yields null if no entry has that name, and the foolproofing
        /// code would then throw when it reads ds1 or ds2.
        /// </summary>
        Business.Common.SystemClass.DeviceService ds1 = LoadDeviceXml.listDeviceServices
                 .Where(g => g.Name == "SWS1").FirstOrDefault();
        Business.Common.SystemClass.DeviceService ds2 = LoadDeviceXml.listDeviceServices
                 .Where(g => g.Name == "SWS2").FirstOrDefault();
        /// <summary>
        /// Each PLC exchange has its own protocol object. The two readers poll lid state. Write11
        /// and Write21 send scan results, and their completion handlers arm the reset. Write12 and
        /// Write22 send the reset and have no completion handler, so a reset write never re-arms a
        /// reset.
        /// </summary>
        FatekProtocol fpBarcodeRead1, fpBarcodeRead2, fpBarcodeWrite11, fpBarcodeWrite12, fpBarcodeWrite21, fpBarcodeWrite22;
        DR dr;
        /// <summary>
        /// Serial barcode scanner connection, opened by scan. Every string it delivers goes to
        /// nrs_DataReceived.
        /// </summary>
        NetRs232 nrs;

        /// <summary>
        /// Lid state from the latest poll of each PLC, written by the read-complete handlers and
        /// read by QueryBarcode. Qty counts lids reading "1". No holds the bucket number of the
        /// last open lid seen, or 0 when none is open.
        /// </summary>
        int OpenedBucketQty1 = 0;
        int OpenedBucketQty2 = 0;
        int OpenedBucketNo1 = 0;
        int OpenedBucketNo2 = 0;
        /// <summary>
        /// While one of these is false, the poll loop zeroes that PLC's open-lid count before each
        /// read.
        /// </summary>
        bool SWS1OnLine = true;
        bool SWS2OnLine = true;
        /// <summary>
        /// WaitingScan is set true by a write-complete handler when it starts its reset wait and
        /// cleared by WriteScanData once a new result is sent. Clearing it ends a pending wait
        /// early and suppresses that reset.
        /// </summary>
        bool WaitingScan = true;
        /// <summary>
        /// Each write-complete handler keeps a copy of this counter and compares it after its wait.
        /// A different value means a newer scan was written, so the older reset must not clear it.
        /// </summary>
        int ScanSeq = 0; //每次写入扫码结果时递增

        /// <summary>
        /// Creates all station and connection objects and wires the UI to them. Window_Loaded later
        /// attaches events to these same instances, so they must exist first.
        /// </summary>
        public ManualScale()
        {
            InitializeComponent();
           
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

            // Each ucSWS control reads its bound values from its own station's workOrderFormula
            // through its DataContext.
            SWS1.DataContext = a1.workOrderFormula;
            SWS2.DataContext = a2.workOrderFormula;
            SWS3.DataContext = a3.workOrderFormula;
            SWS4.DataContext = a4.workOrderFormula;
            SWS5.DataContext = a5.workOrderFormula;
            SWS6.DataContext = a6.workOrderFormula;
            SWS7.DataContext = a7.workOrderFormula;
            SWS8.DataContext = a8.workOrderFormula;

            // The three status indicators show the PLC connection state of SWS1, SWS2 and the
            // manual station.
            M1State.DataContext = cs01.plcConnectionState;
            M2State.DataContext = cs02.plcConnectionState;
            M3State.DataContext = cs03.plcConnectionState;

            // The manual-station control gets individual bindings instead of a DataContext. Batch,
            // product, set value and actual weight come from M1.workOrderFormula, and the metering
            // flags below come from M1.meterFlag.
            BindingOperations.SetBinding(MWS1, ucMWS.xCurrentBatch, new Binding("CurrentBatch") { Source = M1.workOrderFormula });
            BindingOperations.SetBinding(MWS1, ucMWS.xBatch, new Binding("Batch") { Source = M1.workOrderFormula});
            BindingOperations.SetBinding(MWS1, ucMWS.xFormulaNo, new Binding("ProductNo") { Source = M1.workOrderFormula});
            BindingOperations.SetBinding(MWS1, ucMWS.xSetValue, new Binding("SetValue") { Source = M1.workOrderFormula });
            BindingOperations.SetBinding(MWS1, ucMWS.xRealScaleValue, new Binding("RealScaleValue") { Source = M1.workOrderFormula });

            // One overall metering flag plus one flag for each of the manual station's eight
            // buckets, Metering_NO_01 to Metering_NO_08.
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState, new Binding("Metering") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState1, new Binding("Metering_NO_01") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState2, new Binding("Metering_NO_02") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState3, new Binding("Metering_NO_03") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState4, new Binding("Metering_NO_04") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState5, new Binding("Metering_NO_05") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState6, new Binding("Metering_NO_06") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState7, new Binding("Metering_NO_07") { Source = M1.meterFlag });
            BindingOperations.SetBinding(MWS1, ucMWS.xScaleState8, new Binding("Metering_NO_08") { Source = M1.meterFlag });
        }

        /// <summary>
        /// Start-up sequence: bucket numbers, menu, clock, schedule refresh hook, bucket and
        /// schedule binding, optional foolproofing, then optional MES hooks. All of it shares one
        /// try block, so an exception in any step skips every later step and only shows the
        /// message.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //  机台编号
                SWS1.BucketNo = "1";
                // These numbers, with SWS1 set just above, must be assigned before BindBucketsInfo
                // and bindWOSchedule, because both filter their rows by each control's BucketNo.
                SWS2.BucketNo = "2";
                SWS3.BucketNo = "3";
                SWS4.BucketNo = "4";
                SWS5.BucketNo = "5";
                SWS6.BucketNo = "6";
                SWS7.BucketNo = "7";
                SWS8.BucketNo = "8";

                Menu1.MenuLoad();

                //  时间显示
                Task task = new Task(() =>
                {
                    // The clock loop never ends. Once a second it writes the date (yyyy/MM/dd) and
                    // the time (HH:mm:ss) through the dispatcher, and Invoke blocks this task
                    // until the UI thread has applied them.
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime dt = DateTime.Now;
                            EquipDate.Text = dt.ToString("yyyy/MM/dd");
                            EquipTime.Text = dt.ToString("HH:mm:ss");
                        }));
                        Thread.Sleep(1000);
                    }
                });
                task.Start();

                // bindWOSchedule is called again whenever B_MainForm raises RefreshWorkOrder. It
                // can be called from any thread because it does its own work off the UI thread and
                // dispatches the UI updates.
                B_MainForm.RefreshWorkOrder += delegate { bindWOSchedule(); };

                BindBucketsInfo();
                bindWOSchedule();

                // Foolproofing starts only when the setting is exactly "Y". If the key is missing,
                // AppSettings returns null, ToString throws, and the catch below reports it, so
                // the MES setup is skipped as well.
                if (ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    // Handlers are attached and both device groups are resolved before scan runs,
                    // because the polling loop and WriteScanData use them at once.
                    fpBarcodeRead1 = new FatekProtocol();
                    fpBarcodeRead1.ReadSeriesDataComplete += fpBarcodeRead1_ReadSeriesDataComplete;
                    fpBarcodeRead2 = new FatekProtocol();
                    fpBarcodeRead2.ReadSeriesDataComplete += fpBarcodeRead2_ReadSeriesDataComplete;
                    fpBarcodeWrite11 = new FatekProtocol();
                    fpBarcodeWrite11.WriteMixedDataComplete += fpBarcodeWrite11_WriteMixedDataComplete;
                    fpBarcodeWrite12 = new FatekProtocol();
                    fpBarcodeWrite21 = new FatekProtocol();
                    fpBarcodeWrite21.WriteMixedDataComplete += fpBarcodeWrite21_WriteMixedDataComplete;
                    fpBarcodeWrite22 = new FatekProtocol();
                    gg1 = ds1.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
                    gg2 = ds2.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();

                    // Opens the scanner and starts lid polling. scan returns silently if the COM
                    // setting has fewer than five fields.
                    scan();
                }

                //  启用MES接口
                if (Mtd.MESExist)
                {
                    // With MES enabled, every station, including the manual one, reports a
                    // finished batch by passing the work order number and batch to
                    // MicroScale_BatchComplete on a new Class1 instance each time.
                    a1.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a2.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a3.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a4.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a5.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a6.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a7.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    a8.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    M1.BatchComplete += delegate (string WorkOrderNo, int Batch) { new Class1().MicroScale_BatchComplete(WorkOrderNo, Batch); };
                    

                    // The MES mode also refreshes the schedule every 15 seconds, on top of the
                    // RefreshWorkOrder events. The first refresh comes 15 seconds after load, and
                    // the loop never ends.
                    Task taskSelectMessage = new Task(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(15000);
                            bindWOSchedule();
                        }
                    });
                    taskSelectMessage.Start();
                }
                
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// 桶与物料对应
        /// </summary>
        private void BindBucketsInfo()
        {
            try
            {
                // One GetBucketsInfo table feeds both areas through a single DataView. Rows with
                // MachineID>0 give each automatic station's part number and bucket group, and rows
                // with MachineID=0 give the manual station's eight buckets. A bucket with no
                // matching row gets an empty string, and with several matches the first row in
                // view order wins.
                B_ManualScale model = new B_ManualScale();
                DataTable dt = model.GetBucketsInfo();
                DataView dv = new DataView(dt);
                // Every child of GridSWS is cast to ucSWS. A child of any other type throws
                // InvalidCastException, which the catch below reports, leaving later controls
                // unfilled.
                for (int i = 0; i < GridSWS.Children.Count; i++)
                {
                    ucSWS ucsws = (ucSWS)GridSWS.Children[i];
                    // The bucket number is quoted as text. For BucketNo "3" the filter is
                    // BucketNo='3' and MachineID>0.
                    dv.RowFilter = "BucketNo='" + ucsws.BucketNo + "' and MachineID>0";
                    ucsws.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                    ucsws.ConveyorType = dv.Count > 0 ? dv[0]["BucketGroup"].ToString() : "";
                }
                // The manual station uses bucket numbers 1 to 8 with MachineID=0, mapped in order
                // to MaterialNo1..MaterialNo8.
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
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Loads the schedule on a BackgroundWorker thread so the database call stays off the UI
        /// thread, then applies it to both grids through Dispatcher.Invoke. The try covers only
        /// creating and starting the worker. An exception inside DoWork is captured by
        /// BackgroundWorker and does not reach this catch.
        /// </summary>
        private void bindWOSchedule()
        {
            try
            {
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    B_ManualScale model = new B_ManualScale();
                    // One query serves every station. The same DataView is re-filtered and
                    // re-sorted for each control, and those changes happen inside the UI-thread
                    // callbacks.
                    DataTable dt = model.GetWOSchedule();
                    DataView dv = new DataView(dt);

                    //   绑定机台工单执行顺序
                    GridSWS.Dispatcher.Invoke(new Action(() =>
                    {
                        for (int i = 0; i < GridSWS.Children.Count; i++)
                        {
                            ucSWS ucsws = (ucSWS)GridSWS.Children[i];
                            // The text slots are cleared first so a station with fewer than three
                            // orders shows blanks instead of old values. The colors are not reset
                            // here, so a cleared slot keeps its previous color.
                            ucsws.WO1_Value = "";
                            ucsws.WO1_Batch = "";
                            ucsws.WO2_Value = "";
                            ucsws.WO2_Batch = "";
                            ucsws.WO3_Value = "";
                            ucsws.WO3_Batch = "";
                            //  当前机台
                            dv.RowFilter = "MachineID=" + ucsws.BucketNo;
                            // Descending OrderState puts higher states first. Rows with states 1,
                            // 3 and 2 fill the slots as 3, 2, 1. Only the first three rows are
                            // shown, and any more are ignored.
                            dv.Sort = "OrderState desc";
                            for (int j = 0; j < dv.Count; j++)
                            {
                                switch (j)
                                {
                                    case 0:
                                        ucsws.WO1_Value = dv[j]["WorkOrderNo"].ToString();
                                        ucsws.WO1_Batch = dv[j]["BatchNum"].ToString();
                                        // State "3" shows as Finished, "2" as Running and "1" as
                                        // Waiting. Any other value leaves the slot's color
                                        // unchanged.
                                        switch (dv[j]["OrderState"].ToString())
                                        {
                                            case "3":
                                                ucsws.WO1_Color = WoScheduleColor.Finished;
                                                break;
                                            case "2":
                                                ucsws.WO1_Color = WoScheduleColor.Running;
                                                break;
                                            case "1":
                                                ucsws.WO1_Color = WoScheduleColor.Waiting;
                                                break;
                                        }
                                        break;
                                    case 1:
                                        ucsws.WO2_Value = dv[j]["WorkOrderNo"].ToString();
                                        ucsws.WO2_Batch = dv[j]["BatchNum"].ToString();
                                        switch (dv[j]["OrderState"].ToString())
                                        {
                                            case "3":
                                                ucsws.WO2_Color = WoScheduleColor.Finished;
                                                break;
                                            case "2":
                                                ucsws.WO2_Color = WoScheduleColor.Running;
                                                break;
                                            case "1":
                                                ucsws.WO2_Color = WoScheduleColor.Waiting;
                                                break;
                                        }
                                        break;
                                    case 2:
                                        ucsws.WO3_Value = dv[j]["WorkOrderNo"].ToString();
                                        ucsws.WO3_Batch = dv[j]["BatchNum"].ToString();
                                        switch (dv[j]["OrderState"].ToString())
                                        {
                                            case "3":
                                                ucsws.WO3_Color = WoScheduleColor.Finished;
                                                break;
                                            case "2":
                                                ucsws.WO3_Color = WoScheduleColor.Running;
                                                break;
                                            case "1":
                                                ucsws.WO3_Color = WoScheduleColor.Waiting;
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                    }));
                    //   绑定人工工位工单执行顺序
                    GridMWS.Dispatcher.Invoke(new Action(() =>
                    {
                        // Same layout as the automatic stations, but for the manual control and
                        // the MachineID=0 rows.
                        MWS1.WO1_Value = "";
                        MWS1.WO1_Batch = "";
                        MWS1.WO2_Value = "";
                        MWS1.WO2_Batch = "";
                        MWS1.WO3_Value = "";
                        MWS1.WO3_Batch = "";
                        //  当前机台
                        dv.RowFilter = "MachineID=0";
                        dv.Sort = "OrderState desc";
                        for (int j = 0; j < dv.Count; j++)
                        {
                            switch (j)
                            {
                                case 0:
                                    MWS1.WO1_Value = dv[j]["WorkOrderNo"].ToString();
                                    MWS1.WO1_Batch = dv[j]["BatchNum"].ToString();
                                    switch (dv[j]["OrderState"].ToString())
                                    {
                                        case "3":
                                            MWS1.WO1_Color = WoScheduleColor.Finished;
                                            break;
                                        case "2":
                                            MWS1.WO1_Color = WoScheduleColor.Running;
                                            break;
                                        case "1":
                                            MWS1.WO1_Color = WoScheduleColor.Waiting;
                                            break;
                                    }
                                    break;
                                case 1:
                                    MWS1.WO2_Value = dv[j]["WorkOrderNo"].ToString();
                                    MWS1.WO2_Batch = dv[j]["BatchNum"].ToString();
                                    switch (dv[j]["OrderState"].ToString())
                                    {
                                        case "3":
                                            MWS1.WO2_Color = WoScheduleColor.Finished;
                                            break;
                                        case "2":
                                            MWS1.WO2_Color = WoScheduleColor.Running;
                                            break;
                                        case "1":
                                            MWS1.WO2_Color = WoScheduleColor.Waiting;
                                            break;
                                    }
                                    break;
                                case 2:
                                    MWS1.WO3_Value = dv[j]["WorkOrderNo"].ToString();
                                    MWS1.WO3_Batch = dv[j]["BatchNum"].ToString();
                                    switch (dv[j]["OrderState"].ToString())
                                    {
                                        case "3":
                                            MWS1.WO3_Color = WoScheduleColor.Finished;
                                            break;
                                        case "2":
                                            MWS1.WO3_Color = WoScheduleColor.Running;
                                            break;
                                        case "1":
                                            MWS1.WO3_Color = WoScheduleColor.Waiting;
                                            break;
                                    }
                                    break;
                            }
                        }
                    }));
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// MaterialAndBucket rebinds the bucket materials. BucketStock makes every automatic
        /// station reload its stock, and the manual station is not included. Other codes do
        /// nothing.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    // Dispatcher.Invoke runs the call at once when already on the UI thread and
                    // waits for the UI thread otherwise, so BindBucketsInfo always touches the
                    // controls on the right thread.
                    GridSWS.Dispatcher.Invoke(new Action(() =>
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
            }
        }

        private void Menu1_ChangeLang(string MenuCode)
        {
        }

        /// <summary>
        /// After confirmation, ends the running order for the given bucket in the database first,
        /// then stops metering on the matching station object, then refreshes the schedule. A
        /// BucketNo outside "1" to "8" makes no database call but still triggers the refresh.
        /// </summary>
        private void ForceEndingWorkOrder(string BucketNo)
        {
            try
            {
                // YesNo offers no Cancel, so only Yes goes on.
                if (MessageBox.Show("确定结束正在生产的工单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return; }
                B_WorkOrder BLLWO = new B_WorkOrder();
                switch (BucketNo) {
                    case "1":
                        BLLWO.EndWorkOrderForManualScale(1);
                        a1.MeteringStop();
                        break;
                    case "2":
                        BLLWO.EndWorkOrderForManualScale(2);
                        a2.MeteringStop();
                        break;
                    case "3":
                        BLLWO.EndWorkOrderForManualScale(3);
                        a3.MeteringStop();
                        break;
                    case "4":
                        BLLWO.EndWorkOrderForManualScale(4);
                        a4.MeteringStop();
                        break;
                    case "5":
                        BLLWO.EndWorkOrderForManualScale(5);
                        a5.MeteringStop();
                        break;
                    case "6":
                        BLLWO.EndWorkOrderForManualScale(6);
                        a6.MeteringStop();
                        break;
                    case "7":
                        BLLWO.EndWorkOrderForManualScale(7);
                        a7.MeteringStop();
                        break;
                    case "8":
                        BLLWO.EndWorkOrderForManualScale(8);
                        a8.MeteringStop();
                        break;
                }
                bindWOSchedule();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// After confirmation, CheckSwitchWO performs the switch in the database, and the station's
        /// metering is stopped only if it reports success. The schedule is refreshed in every case
        /// that gets past the prompt.
        /// </summary>
        private void SwitchWorkOrder(string BucketNo)
        {
            try
            {
                if (MessageBox.Show("确定插单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return; }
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
                }
                bindWOSchedule();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Returns false with a message when the station has no current order or the bucket has no
        /// pending order to insert. Otherwise it takes the first row from GetSwitchWorkOrder,
        /// parses its id and SortID, calls SwitchWorkOrder with the current order, and returns
        /// true. Parse or database errors are rethrown to the caller's catch, which shows them.
        /// </summary>
        private bool CheckSwitchWO(string WO, int BucketNo)
        {
            try
            {
                B_WorkOrder BLLWO = new B_WorkOrder();
                if (string.IsNullOrEmpty(WO))
                {
                    MessageBox.Show("当前无工单在生产");
                    return false;
                }
                DataTable dtSwitchWO = BLLWO.GetSwitchWorkOrder(BucketNo);
                int SortID = 0;
                int ID = 0;
                if (dtSwitchWO.Rows.Count > 0)
                {
                    ID = int.Parse(dtSwitchWO.Rows[0]["id"].ToString());
                    SortID = int.Parse(dtSwitchWO.Rows[0]["SortID"].ToString());

                    BLLWO.SwitchWorkOrder(WO, ID, SortID);
                    return true;
                }
                else
                {
                    MessageBox.Show("无新工单需要插单");
                    return false;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Manual-station version of the switch, using bucket number 0 and M1.
        /// </summary>
        private void MWS_SwitchWorkOrder()
        {
            try
            {
                if (MessageBox.Show("确定插单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return; }
                if (CheckSwitchWO(M1.workOrderFormula.WorkOrderNo, 0))
                    M1.MeteringStop();
                bindWOSchedule();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Manual-station version of ending the order. The database end for bucket 0 comes before
        /// stopping M1, then the schedule is refreshed.
        /// </summary>
        private void MWS_ForceEndingWorkOrder()
        {
            try
            {
                if (MessageBox.Show("确定结束正在生产的工单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return; }
                B_WorkOrder BLLWO = new B_WorkOrder();
                BLLWO.EndWorkOrderForManualScale(0);
                M1.MeteringStop();
                bindWOSchedule();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        #region  防呆装置相关

        /// <summary>
        /// 扫码确认
        /// </summary>
        private void scan()
        {
            // The scanner setting is five comma-separated fields: port, baud rate, parity as its
            // enum integer, data bits, and stop bits as their enum integer. For example,
            // "COM3,9600,0,8,1" gives COM3, 9600 baud, Parity.None, 8 data bits and StopBits.One.
            // With fewer than five fields the method returns with no scanner and no polling.
            try
            {
                string[] PortSetting = SysteSetting.ScanBarcodeCOM.Split(',');
                if (PortSetting.Count() < 5) { return; }
                nrs = new NetRs232(PortSetting[0], int.Parse(PortSetting[1]), (Parity)int.Parse(PortSetting[2]), int.Parse(PortSetting[3]), (StopBits)int.Parse(PortSetting[4]));
                nrs.DataReceived += nrs_DataReceived;
                bool ss = nrs.Open();

                // The IsBucketOpen device on each PLC supplies the address and length to poll. A
                // missing device leaves this null, and the loop would throw on its first read.
                Device dd1 = gg1.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();
                Device dd2 = gg2.listDevices.Where(p => p.Title == "IsBucketOpen").FirstOrDefault();

                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    // The polling loop never ends. Every second it asks both PLCs for their lid
                    // bits. The answers arrive later through the ReadSeriesDataComplete handlers,
                    // which rewrite the open-lid fields used by QueryBarcode.
                    while (true)
                    {
                        if (!SWS1OnLine) { OpenedBucketQty1 = 0; }
                        if (!SWS2OnLine) { OpenedBucketQty2 = 0; }
                        fpBarcodeRead1.ReadSeriesData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.ReadContinuousDiscrete, dd1.IO_Address, dd1.Length);
                        fpBarcodeRead2.ReadSeriesData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, CommandCode.ReadContinuousDiscrete, dd2.IO_Address, dd2.Length);
                        Thread.Sleep(1000);
                    }
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
                Log.GetIns().WriteErrorLog(exception, Log.LogType.防呆装置);
            }
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="data"></param>
        private void nrs_DataReceived(object sender, string data)
        {
            // Runs on whatever thread NetRs232 raises its event on. That is why QueryBarcode opens
            // its dialogs through the application dispatcher. Errors are shown and logged under
            // the foolproofing log type.
            try
            {
                QueryBarcode(data);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
                Log.GetIns().WriteErrorLog(exception, Log.LogType.防呆装置);
            }
        }

        /// <summary>
        /// 查询桶开启情况后
        /// 点亮桶的灯
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void fpBarcodeRead1_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Every poll recounts from zero.
            OpenedBucketQty1 = 0;   //  1号PLC开启的桶数量
            foreach (string r in pointValue.Keys)
            {
                // The two characters at index 3 and 4 of the key, minus 10, give the bucket
                // number: "11" gives 1 and "14" gives 4.
                int no = int.Parse(r.Substring(3, 2)) - 10;
                switch (no)
                {
                    case 1:
                        // Buckets 1-4 live on the first PLC. A value of "0" marks the bucket as
                        // locked and "1" as open.
                        a1.workOrderFormula.BucketLocking = pointValue[r] == "0";
                        break;
                    case 2:
                        a2.workOrderFormula.BucketLocking = pointValue[r] == "0";
                        break;
                    case 3:
                        a3.workOrderFormula.BucketLocking = pointValue[r] == "0";
                        break;
                    case 4:
                        a4.workOrderFormula.BucketLocking = pointValue[r] == "0";
                        break;
                }
                // Each open lid raises the count and overwrites the bucket number. With several
                // lids open, the key enumerated last decides OpenedBucketNo1, and QueryBarcode
                // then raises code 96 anyway.
                if (pointValue[r] == "1")
                {
                    OpenedBucketQty1++;
                    OpenedBucketNo1 = no;
                }
            }
            if (OpenedBucketQty1 == 0) { OpenedBucketNo1 = 0; }
        }

        /// <summary>
        /// Mirrors the first PLC's handler for buckets 5-8. Here key characters "15" give 5 and
        /// "18" give 8.
        /// </summary>
        private void fpBarcodeRead2_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            OpenedBucketQty2 = 0;
            foreach (string r in pointValue.Keys)
            {
                int no = int.Parse(r.Substring(3, 2)) - 10;
                switch (no)
                {
                    case 5:
                        a5.workOrderFormula.BucketLocking = pointValue[r] == "0";
                        break;
                    case 6:
                        a6.workOrderFormula.BucketLocking = pointValue[r] == "0";
                        break;
                    case 7:
                        a7.workOrderFormula.BucketLocking = pointValue[r] == "0";
                        break;
                    case 8:
                        a8.workOrderFormula.BucketLocking = pointValue[r] == "0";
                        break;
                }
                if (pointValue[r] == "1")
                {
                    OpenedBucketQty2++;
                    OpenedBucketNo2 = no;
                }
            }
            if (OpenedBucketQty2 == 0) { OpenedBucketNo2 = 0; }
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="data"></param>
        private void QueryBarcode(string data)
        {
            // The alarm record is prepared up front, but it is saved only if one of the cases
            // below sets AlarmCode.
            AlarmModel infoAlarmLog = new AlarmModel();
            infoAlarmLog.AlarmNote = data;
            infoAlarmLog.AlarmGroup = "E3";
            try
            {
                B_MainForm BLLForm = new B_MainForm();
                // Values 91-94 are errors, as the case comments say. Any other value is treated as
                // the bucket number the barcode belongs to.
                int BarCodeStatus = BLLForm.IsValidBarcode(data);  //  桶编号

                // Each error case writes its code to the PLCs first. It then blocks this thread
                // until the modal alarm window is closed, because Dispatcher.Invoke waits for
                // ShowDialog to return.
                switch (BarCodeStatus)
                {
                    //  91-产量已达目标值，工单已完成
                    case 91:
                        WriteScanData(BarCodeStatus);
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            WMsgBox wMsgBox = new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true);
                            wMsgBox.ShowDialog();
                        }));
                        infoAlarmLog.AlarmCode = "91";
                        infoAlarmLog.AlarmMsg = "A0011";
                        break;
                    //  92-工单未设定完成
                    case 92:
                        WriteScanData(BarCodeStatus);
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            WMsgBox wMsgBox = new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true);
                            wMsgBox.ShowDialog();
                        }));
                        infoAlarmLog.AlarmCode = "92";
                        infoAlarmLog.AlarmMsg = "A0012";
                        break;
                    //  93-工单未开启
                    case 93:
                        WriteScanData(BarCodeStatus);
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            WMsgBox wMsgBox = new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true);
                            wMsgBox.ShowDialog();
                        }));
                        infoAlarmLog.AlarmCode = "93";
                        infoAlarmLog.AlarmMsg = "A0013";
                        break;
                    //  94-物料和桶不匹配
                    case 94:
                        WriteScanData(BarCodeStatus);
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            WMsgBox wMsgBox = new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true);
                            wMsgBox.ShowDialog();
                        }));
                        infoAlarmLog.AlarmCode = "94";
                        infoAlarmLog.AlarmMsg = "A0014";
                        break;
                    default:

                        // Lids are then checked against the result. More than one open lid gives
                        // code 96, and no alarm log is written because AlarmCode stays unset. With
                        // no open lid, only the bucket number is written and the barcode is not
                        // recorded.
                        if (OpenedBucketQty1 + OpenedBucketQty2 > 1)
                        {
                            WriteScanData(96);
                            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                            {
                                WMsgBox wMsgBox = new WMsgBox("ALARM", "96:多个桶盖被打开", true);
                                wMsgBox.ShowDialog();
                            }));
                        }
                        else if (OpenedBucketQty1 + OpenedBucketQty2 == 1)
                        {
                            // Only the PLC holding the open lid has a nonzero bucket number. With
                            // bucket 6 open (No1=0, No2=6), a barcode for bucket 6 passes, while
                            // one for bucket 3 gives code 95.
                            if (BarCodeStatus != OpenedBucketNo1 && BarCodeStatus != OpenedBucketNo2)
                            {
                                WriteScanData(95);   //  光栅有检测到，但扫描的不是对应的桶
                                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                                {
                                    WMsgBox wMsgBox = new WMsgBox("ALARM", "95: " + Application.Current.FindResource("A0015").ToString(), true);
                                    wMsgBox.ShowDialog();
                                }));
                                infoAlarmLog.AlarmCode = "95";
                                infoAlarmLog.AlarmMsg = "A0015";
                            } 
                            else
                            {
                                // On a match, the bucket number is written, the barcode is
                                // recorded against the bucket, every automatic station reloads its
                                // stock, and a confirmation window shows the scanned data.
                                WriteScanData(BarCodeStatus);
                                BLLForm.AddBarcodeToBucketForManualScale(data);
                                a1.GetMaterialStock();
                                a2.GetMaterialStock();
                                a3.GetMaterialStock();
                                a4.GetMaterialStock();
                                a5.GetMaterialStock();
                                a6.GetMaterialStock();
                                a7.GetMaterialStock();
                                a8.GetMaterialStock();
                                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                                {
                                    WMsgBox wMsgBox = new WMsgBox(Application.Current.FindResource("A0047").ToString(), data);
                                    wMsgBox.ShowDialog();
                                }));
                            }
                        }
                        else
                        {
                            WriteScanData(BarCodeStatus);
                        }
                        break;
                }
                // Only cases 91-95 set AlarmCode, so only they add an alarm log entry.
                if (!string.IsNullOrEmpty(infoAlarmLog.AlarmCode)) BLLForm.AddAlarmLog(infoAlarmLog);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// For each PLC it writes two points: BarcodeScanComplete = 1, and BucketOpenNo = the code
        /// after Convert10To16 with width 4. Devices are looked up on every call, and a missing one
        /// throws; the error is logged and rethrown.
        /// </summary>
        private void WriteScanData(int i)
        {
            try
            {
                Device dd11 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                Device dd12 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                Device dd21 = gg2.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                Device dd22 = gg2.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                string[,] w1 = { { dd11.IO_Address, "1" }, { dd12.IO_Address, new Function().Convert10To16(i, 4) } };
                string[,] w2 = { { dd21.IO_Address, "1" }, { dd22.IO_Address, new Function().Convert10To16(i, 4) } };
                // Raising the counter before the writes lets a reset wait that is still running
                // see a newer scan and skip its reset.
                Interlocked.Increment(ref ScanSeq);
                // The first PLC is written only for codes up to 4, which are its buckets 1-4. The
                // second PLC gets every code, including 5-8 and the alarm codes 91-96.
                if (i <= 4) 
                {
                    fpBarcodeWrite11.WriteMixedData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.MixedWrite, w1);
                }
                fpBarcodeWrite21.WriteMixedData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, CommandCode.MixedWrite, w2);

                // Clearing this ends any running reset wait early, so that wait does not clear the
                // value just written.
                WaitingScan = false;
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.防呆装置);
                throw;
            }
        }

        /// <summary>
        /// Arms a timed reset for the first PLC only when the first value in the write result is
        /// "0". The wait runs on a task, but Wait blocks this handler's thread for up to about four
        /// seconds (4 × 1 s). It stops early if WaitingScan is cleared or ScanSeq moves on.
        /// </summary>
        private void fpBarcodeWrite11_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                WaitingScan = true;
                int seq = ScanSeq;
                using (Task task = new Task(() =>
                {
                    int waitingTime = 0;
                    while (waitingTime < 4 && WaitingScan && seq == ScanSeq)
                    {
                        Thread.Sleep(1000);
                        waitingTime++;
                    }

                }))
                {
                    task.Start();
                    task.Wait();
                }
                // The reset is sent only if no newer scan arrived. For example, a result written
                // with ScanSeq 5 is cleared after about 4 s, but a new scan at 2 s makes ScanSeq
                // 6, and this handler then sends nothing.
                if (WaitingScan == true && seq == ScanSeq)
                {
                    Device dd11 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    Device dd12 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                    // The reset sets BarcodeScanComplete to 0 and BucketOpenNo to zero, formatted
                    // the same way as in WriteScanData.
                    string[,] w = { { dd11.IO_Address, "0" }, { dd12.IO_Address, new Function().Convert10To16(0, 4) } };
                    fpBarcodeWrite12.WriteMixedData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.MixedWrite, w);
                }
            }
        }

        /// <summary>
        /// Same timed reset for the second PLC, using its own devices and fpBarcodeWrite22. Both
        /// handlers share WaitingScan and ScanSeq.
        /// </summary>
        private void fpBarcodeWrite21_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                WaitingScan = true;
                int seq = ScanSeq;
                using (Task task = new Task(() =>
                {
                    int waitingTime = 0;
                    while (waitingTime < 4 && WaitingScan && seq == ScanSeq)
                    {
                        Thread.Sleep(1000);
                        waitingTime++;
                    }
                   
                }))
                {
                    task.Start();
                    task.Wait();
                }
                if (WaitingScan == true && seq == ScanSeq)
                {
                    Device dd21 = gg2.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    Device dd22 = gg2.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                    string[,] w = { { dd21.IO_Address, "0" }, { dd22.IO_Address, new Function().Convert10To16(0, 4) } };
                    fpBarcodeWrite22.WriteMixedData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, CommandCode.MixedWrite, w);
                }
            }
        }

        #endregion

        #region 机台实时监控数据

        private void SWS1_MachineRun(string s)
        {
        }

        /// <summary>
        /// Starts metering for buckets 1-4 only when SWS1's PLC reports connected and that station
        /// is not already metering. Any other string is ignored. The null checks cover events that
        /// arrive before the constructor has run.
        /// </summary>
        private void SWS_MachineRun1(string s)
        {
            try
            {
                if (cs01 == null) { return; }
                if (!cs01.plcConnectionState.PLCState) { return; }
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
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Same rule for buckets 5-8, gated by SWS2's connection state.
        /// </summary>
        private void SWS_MachineRun2(string s)
        {
            try
            {
                if (cs02 == null) { return; }
                if (!cs02.plcConnectionState.PLCState) { return; }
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
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Starts the manual station when its PLC is connected. Unlike the automatic stations, it
        /// checks M1.meterFlag.Metering rather than workOrderFormula.Metering.
        /// </summary>
        private void MWS1_MachineRun()
        {
            try
            {
                if (cs03 == null) { return; }
                if (!cs03.plcConnectionState.PLCState) { return; }
                if (M1 != null)
                {
                    if (!M1.meterFlag.Metering)
                    {
                        M1.RunMetering();
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        #endregion
    }
}
