/*
 * Runs a WPF station window for eight bucket scales in two PLC-linked groups plus one manual
 * weighing station, and ties them to work-order schedules, a serial barcode scanner and a
 * permission menu. The constructor builds the eight ManualAutoScale controls and binds the MWS1
 * panel to M1's formula and metering flags. Buckets 1–4 share one state object and buckets 5–8
 * another, each fed by its own ConnectionState. Window_Loaded then starts a clock, loads bucket
 * materials and the MWS schedule, and, depending on settings, opens the scanner and hooks batch
 * uploads. A scanned barcode goes from nrs_DataReceived into QueryBarcode, which picks a result
 * code from the open bucket lids and sends it to the PLCs in WriteScanData; the completion
 * handlers clear that signal after a short wait unless a newer scan arrives first. WindowRendered
 * logs in and adjusts the menu, and MenuClickEvent turns menu clicks into dialogs, language
 * changes or display refreshes.
 */
using AutoScale.Business.CustomMachine;
using AutoScale.Business.CustomModel;
using AutoScale.Business.StationUI.Manual;
using AutoScale.Forms;
using AutoScale.Model;
using DataBackupRestore;
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using Microsoft.Reporting.WinForms;
using OPC.MicroScale;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using UserAuthority.BLL;
using ConnectionState = AutoScale.Business.StationUI.Manual.ConnectionState;

namespace AutoScale
{
    /// <summary>
    /// ManualScaleEPLA.xaml 的互動邏輯
    /// </summary>
    public partial class ManualScaleEPLA : System.Windows.Window
    {
        /// <summary>
        /// Drives the manual weighing station shown in MWS1; its workOrderFormula and meterFlag
        /// objects are the binding sources set up in the constructor, and the schedule, switch and
        /// metering commands below act on it with machine number 0.
        /// </summary>
        Business.StationUI.Manual.ManualScale M1;
        /// <summary>
        /// cs01 and cs02 report the PLC links of the two scale groups and push changes into mass01
        /// and mass02; cs03 has no completion handler and is only shown in M3State and checked
        /// before MWS metering starts.
        /// </summary>
        ConnectionState cs01, cs02, cs03;
        /// <summary>
        /// One control per bucket, 1 to 8. The work-order refresh, the stock refresh and the
        /// post-scan refresh all pick among them with a number switch, so adding a bucket means
        /// extending each of those switches as well.
        /// </summary>
        ManualAutoScale mas01;
        ManualAutoScale mas02;
        ManualAutoScale mas03;
        ManualAutoScale mas04;
        ManualAutoScale mas05;
        ManualAutoScale mas06;
        ManualAutoScale mas07;
        ManualAutoScale mas08;
        /// <summary>
        /// Shared connection state: mas01–mas04 all receive mass01 and mas05–mas08 receive mass02,
        /// so one PlcConnection change updates four controls at once.
        /// </summary>
        ManualAutoScaleState mass01, mass02;
        /// <summary>
        /// The "BucketsAndBarcode" groups of SWS1 and SWS2. They are set only in Window_Loaded when
        /// FoolProofing is "Y" and stay null otherwise; WriteScanData and both completion handlers
        /// read them without a check.
        /// </summary>
        AutoScale.Business.Common.SystemClass.Group gg1;
        AutoScale.Business.Common.SystemClass.Group gg2;
        /// <summary>
        /// Resolved once when the window object is built, from the device list loaded before it; a
        /// name not in that list leaves the field null. These supply IP, port and station number
        /// for every barcode write.
        /// </summary>
        private AutoScale.Business.Common.SystemClass.DeviceService ds1 = AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SWS1").FirstOrDefault();
        private AutoScale.Business.Common.SystemClass.DeviceService ds2 = AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SWS2").FirstOrDefault();
        /// <summary>
        /// 11 and 21 send scan results to SWS1 and SWS2 and get completion handlers; 12 and 22 send
        /// only the reset writes and get none, so a reset never re-enters a completion handler.
        /// </summary>
        FatekProtocol fpBarcodeWrite11;
        FatekProtocol fpBarcodeWrite12;
        FatekProtocol fpBarcodeWrite21;
        FatekProtocol fpBarcodeWrite22;
        /// <summary>
        /// Serial scanner link opened by scan(); its DataReceived event starts the barcode path.
        /// </summary>
        NetRs232 nrs;
        #region ---Variable---
        /// <summary>
        /// Scratch results of the lid count in QueryBarcode; reset at the start of each non-alarm
        /// scan and filled inside a synchronous UI-thread call before they are read.
        /// </summary>
        int OpenedBucketQty = 0;
        int OpenedBucketNo = 0;
        bool SWS1OnLine = true;
        bool SWS2OnLine = true;
        /// <summary>
        /// Cleared by WriteScanData and set by the completion handlers; when it is still true and
        /// ScanSeq unchanged at the end of a handler's wait, that handler resets the PLC signal.
        /// </summary>
        bool WaitingScan = true;
        /// <summary>
        /// The completion handlers copy it before waiting and compare afterwards, so any newer
        /// WriteScanData cancels an older pending reset.
        /// </summary>
        int ScanSeq = 0; //每次写入扫码结果时递增
        #endregion

        #region <---Authority--->
        /// <summary>
        /// Permission and menu API: login, logout, menu lookup by code and the form-authority
        /// callbacks all go through this one instance.
        /// </summary>
        UserAuthority.BLL.B_Api bu = new UserAuthority.BLL.B_Api();
        #endregion

        public ManualScaleEPLA()
        {
            // Must run first so GridSWS, MWS1 and the M1State–M3State elements exist before the
            // code below uses them.
            InitializeComponent();

            // Any exception here is only logged, so the window still opens with whatever was built
            // before the failure and later handlers then meet null fields.
            try
            {
                #region---Create Manual Scale---
                mass01 = new ManualAutoScaleState();
                mass02 = new ManualAutoScaleState();

                // BucketNo equals MachineID for every bucket, a pairing that BindBucketsInfo's
                // filters and QueryBarcode's stock refresh rely on. Buckets 1–4 fill row 0 and
                // buckets 5–8 row 1, columns 0 to 3.
                mas01 = new ManualAutoScale(new ManualAutoScaleParameter() { MachineID = "1", deviceServiceName = "1" }, mass01);
                mas01.BucketNo = "1";
                mas01.BlankingCategory = "S";
                GridSWS.Children.Add(mas01);
                Grid.SetRow(mas01, 0);
                Grid.SetColumn(mas01, 0);
                mas02 = new ManualAutoScale(new ManualAutoScaleParameter() { MachineID = "2", deviceServiceName = "2" }, mass01);
                mas02.BucketNo = "2";
                mas02.BlankingCategory = "S";
                GridSWS.Children.Add(mas02);
                Grid.SetRow(mas02, 0);
                Grid.SetColumn(mas02, 1);
                mas03 = new ManualAutoScale(new ManualAutoScaleParameter() { MachineID = "3", deviceServiceName = "3" }, mass01);
                mas03.BucketNo = "3";
                mas03.BlankingCategory = "S";
                GridSWS.Children.Add(mas03);
                Grid.SetRow(mas03, 0);
                Grid.SetColumn(mas03, 2);
                mas04 = new ManualAutoScale(new ManualAutoScaleParameter() { MachineID = "4", deviceServiceName = "4" }, mass01);
                mas04.BucketNo = "4";
                mas04.BlankingCategory = "S";
                GridSWS.Children.Add(mas04);
                Grid.SetRow(mas04, 0);
                Grid.SetColumn(mas04, 3);
                // From bucket 5 on the controls get mass02, which ties them to cs02's link state
                // instead of cs01's.
                mas05 = new ManualAutoScale(new ManualAutoScaleParameter() { MachineID = "5", deviceServiceName = "5" }, mass02);
                mas05.BucketNo = "5";
                mas05.BlankingCategory = "S";
                GridSWS.Children.Add(mas05);
                Grid.SetRow(mas05, 1);
                Grid.SetColumn(mas05, 0);
                mas06 = new ManualAutoScale(new ManualAutoScaleParameter() { MachineID = "6", deviceServiceName = "6" }, mass02);
                mas06.BucketNo = "6";
                mas06.BlankingCategory = "S";
                GridSWS.Children.Add(mas06);
                Grid.SetRow(mas06, 1);
                Grid.SetColumn(mas06, 1);
                mas07 = new ManualAutoScale(new ManualAutoScaleParameter() { MachineID = "7", deviceServiceName = "7" }, mass02);
                mas07.BucketNo = "7";
                mas07.BlankingCategory = "S";
                GridSWS.Children.Add(mas07);
                Grid.SetRow(mas07, 1);
                Grid.SetColumn(mas07, 2);
                mas08 = new ManualAutoScale(new ManualAutoScaleParameter() { MachineID = "8", deviceServiceName = "8" }, mass02);
                mas08.BucketNo = "8";
                mas08.BlankingCategory = "S";
                GridSWS.Children.Add(mas08);
                Grid.SetRow(mas08, 1);
                Grid.SetColumn(mas08, 3);
                #endregion

                #region---PLC Connection State---
                // Group one is watched through machine "1" and group two through machine "5", the
                // first bucket of each four-bucket row.
                cs01 = new ConnectionState("1");
                cs01.ConnectionComplete += new ConnectionState.StateCompleteEventArgs(cs01_ConnectionComplete);

                cs02 = new ConnectionState("5");
                cs02.ConnectionComplete += new ConnectionState.StateCompleteEventArgs(cs02_ConnectionComplete);

                // The lamps bind to the plcConnectionState objects directly, so they follow the
                // link without going through the completion handlers.
                M1State.DataContext = cs01.plcConnectionState;
                M2State.DataContext = cs02.plcConnectionState;
                #endregion

                #region---MWS---
                // The manual station uses machine number 0, the same value that filters the MWS
                // rows in BindBucketsInfo and bindWOSchedule and that CheckSwitchWO and
                // EndWorkOrderForManualScale receive.
                M1 = new Business.StationUI.Manual.ManualScale("0");
                cs03 = new ConnectionState("0");
                M3State.DataContext = cs03.plcConnectionState;

                // Binds MWS1's dependency properties to properties of M1.workOrderFormula by name;
                // in WPF a path that doesn't exist on the source leaves the target unset instead
                // of throwing, so a renamed property fails silently.
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xCurrentBatch, new System.Windows.Data.Binding("CurrentBatch") { Source = M1.workOrderFormula });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xBatch, new System.Windows.Data.Binding("Batch") { Source = M1.workOrderFormula });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xFormulaNo, new System.Windows.Data.Binding("ProductNo") { Source = M1.workOrderFormula });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xSetValue, new System.Windows.Data.Binding("SetValue") { Source = M1.workOrderFormula });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xRealScaleValue, new System.Windows.Data.Binding("RealScaleValue") { Source = M1.workOrderFormula });
                // The overall Metering flag feeds xScaleState and the per-bucket Metering_NO_01 to
                // Metering_NO_08 flags feed xScaleState1 to xScaleState8.
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState, new System.Windows.Data.Binding("Metering") { Source = M1.meterFlag });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState1, new System.Windows.Data.Binding("Metering_NO_01") { Source = M1.meterFlag });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState2, new System.Windows.Data.Binding("Metering_NO_02") { Source = M1.meterFlag });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState3, new System.Windows.Data.Binding("Metering_NO_03") { Source = M1.meterFlag });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState4, new System.Windows.Data.Binding("Metering_NO_04") { Source = M1.meterFlag });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState5, new System.Windows.Data.Binding("Metering_NO_05") { Source = M1.meterFlag });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState6, new System.Windows.Data.Binding("Metering_NO_06") { Source = M1.meterFlag });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState7, new System.Windows.Data.Binding("Metering_NO_07") { Source = M1.meterFlag });
                System.Windows.Data.BindingOperations.SetBinding(MWS1, UserControls.ucMWS.xScaleState8, new System.Windows.Data.Binding("Metering_NO_08") { Source = M1.meterFlag });
                #endregion
            }
            catch (Exception ex)
            {
                // Only logged under WPF_UI; the operator gets no dialog for a constructor failure.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WPF_UI);
            }
        }

        /// <summary>
        /// Runs on whatever thread ConnectionState raises the event on; an exception from the
        /// PlcConnection setter is logged and dropped.
        /// </summary>
        void cs01_ConnectionComplete(bool state)
        {
            try
            {
                mass01.PlcConnection = state;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WPF_UI);
            }
        }

        /// <summary>
        /// Same as cs01_ConnectionComplete, for the lower row's shared state mass02.
        /// </summary>
        void cs02_ConnectionComplete(bool state)
        {
            try
            {
                mass02.PlcConnection = state;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WPF_UI);
            }
        }

        /// <summary>
        /// Starts everything that needs the loaded window: clock, schedule refresh hook, bucket
        /// data, scanner and MES upload. One try covers all steps, so a failure at any step shows
        /// its message and skips every step after it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region---DateTime Display---
                // Endless loop on a thread-pool task, so it doesn't keep the process alive; each
                // second it hops onto the UI thread with a synchronous Invoke because the text
                // blocks belong to that thread.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime dt = DateTime.Now;
                            EquipDate.Text = dt.ToString("yyyy/MM/dd");
                            EquipTime.Text = dt.ToString("HH:mm:ss");
                        }));
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                task.Start();
                #endregion

                #region---Refresh WorkOrder in Mas---
                // Other parts raise this static event with a machine number: "1" to "8" reload
                // that bucket's schedule, "0" reloads the MWS schedule and any other value is
                // ignored. Because of obj.ToString(), a null argument throws inside the handler.
                AutoScale.BLL.B_MainForm.RefreshSWSWorkOrder += new AutoScale.BLL.B_MainForm.AddWorkOrderEventArgs((object obj) =>
                {
                    switch (obj.ToString())
                    {
                        case "1": mas01.GetWorkOrderSchedule(); break;
                        case "2": mas02.GetWorkOrderSchedule(); break;
                        case "3": mas03.GetWorkOrderSchedule(); break;
                        case "4": mas04.GetWorkOrderSchedule(); break;
                        case "5": mas05.GetWorkOrderSchedule(); break;
                        case "6": mas06.GetWorkOrderSchedule(); break;
                        case "7": mas07.GetWorkOrderSchedule(); break;
                        case "8": mas08.GetWorkOrderSchedule(); break;
                        case "0": bindWOSchedule(); break;
                    }
                });
                #endregion

                #region---Create Bucket Info---
                // Bucket materials load before the schedule; both only read the database and fill
                // controls.
                BindBucketsInfo();
                #endregion

                #region---MWS Schedule---
                bindWOSchedule();
                #endregion

                #region---Scan Windows Control Init---
                // Only the exact string "Y" enables the scanner path. If the key is absent,
                // ToString() on null throws, the catch shows the message and the MES setup below
                // is skipped too.
                if (System.Configuration.ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    fpBarcodeWrite11 = new FatekProtocol();
                    fpBarcodeWrite11.WriteMixedDataComplete += fpBarcodeWrite11_WriteMixedDataComplete;
                    fpBarcodeWrite12 = new FatekProtocol();
                    fpBarcodeWrite21 = new FatekProtocol();
                    fpBarcodeWrite21.WriteMixedDataComplete += fpBarcodeWrite21_WriteMixedDataComplete;
                    fpBarcodeWrite22 = new FatekProtocol();

                    // Both groups are resolved before scan() opens the port, because the first
                    // barcode can reach WriteScanData at once; a null ds1 or ds2 throws here and
                    // leaves the scanner closed.
                    gg1 = ds1.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();
                    gg2 = ds2.listGroups.Where(d => d.Name == "BucketsAndBarcode").FirstOrDefault();

                    scan();
                }
                #endregion

                #region--- UploadData ---
                // With MES present, every finished batch on any of the nine scales is handed to
                // the upload code, and the MWS schedule is reloaded every 15 seconds.
                if (Common.Mtd.MESExist)
                {
                    #region--- 电子秤下料包装信息上传 ---
                    mas01.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        // A new Class1 per finished batch, passing the work order and batch number
                        // straight through; the same body is attached to all eight buckets and M1.
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo,Batch);
                    };
                    mas02.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    mas03.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    mas04.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    mas05.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    mas06.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    mas07.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    mas08.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    M1.BatchComplete += (string WorkOrderNo, int Batch) =>
                    {
                        Forms.Class1 MO = new Class1();
                        MO.MicroScale_BatchComplete(WorkOrderNo, Batch);
                    };
                    #endregion

                    // Sleeps first, so the first periodic reload comes 15 s after loading; the
                    // loop never ends and each pass starts a new BackgroundWorker through
                    // bindWOSchedule.
                    Task task2 = new Task(() =>
                    {
                        while (true)
                        {
                            System.Threading.Thread.Sleep(15000);
                            bindWOSchedule();
                        }
                    });
                    task2.Start();
                }
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads all bucket rows once and re-filters the same DataView for each slot. SWS rows
        /// match when BucketNo equals MachineID, for example bucket '3' on machine 3; MWS rows are
        /// buckets 1 to 8 on machine 0. No match shows an empty material, and with several matches
        /// the first row wins.
        /// </summary>
        private void BindBucketsInfo()
        {
            try
            {
                AutoScale.BLL.Forms.B_ManualScale b = new AutoScale.BLL.Forms.B_ManualScale();
                DataTable dt = b.GetBucketsInfo();
                DataView dv = new DataView(dt);
                #region<---SWS Device--->
                dv.RowFilter = "BucketNo='1' and MachineID=1";
                mas01.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='2' and MachineID=2";
                mas02.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='3' and MachineID=3";
                mas03.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='4' and MachineID=4";
                mas04.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='5' and MachineID=5";
                mas05.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='6' and MachineID=6";
                mas06.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='7' and MachineID=7";
                mas07.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='8' and MachineID=8";
                mas08.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                #endregion

                #region<---MWS Device--->
                // The manual station's eight buckets share MachineID 0 and differ only by
                // BucketNo, filling MaterialNo1 to MaterialNo8.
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
                #endregion
            }
            catch (Exception ex)
            {
                // An error shows as a message box; materials already set before it stay as they
                // are.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Loads the MWS schedule on a BackgroundWorker thread, then fills the three MWS1 slots on
        /// the UI thread, and returns at once, so callers see the new values only later. The try
        /// covers only starting the worker: an exception in DoWork is kept by BackgroundWorker for
        /// RunWorkerCompleted, which has no handler here.
        /// </summary>
        private void bindWOSchedule()
        {
            try
            {
                System.ComponentModel.BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new System.ComponentModel.DoWorkEventHandler((send, args) =>
                {
                    // Runs on the worker thread, keeping the database query off the UI thread.
                    AutoScale.BLL.Forms.B_ManualScale b = new AutoScale.BLL.Forms.B_ManualScale();
                    DataTable dt = b.GetWOSchedule();
                    DataView dv = new DataView(dt);
                    // Invoke blocks the worker until the UI update finishes; the DataView built on
                    // the worker thread is filtered and read on the UI thread.
                    GridMWS.Dispatcher.Invoke(new System.Action(() =>
                    {
                        // All three slots are blanked first so a shorter schedule leaves no stale
                        // order numbers; the colors are not reset, so an emptied slot keeps its
                        // last color.
                        MWS1.WO1_Value = ""; MWS1.WO1_Batch = ""; MWS1.WO2_Value = ""; MWS1.WO2_Batch = ""; MWS1.WO3_Value = ""; MWS1.WO3_Batch = "";
                        dv.RowFilter = "MachineID=0";
                        // Highest OrderState first. Rows with states 1, 3 and 2 fill WO1 with the
                        // state-3 order (Finished), WO2 with state 2 (Running) and WO3 with state
                        // 1 (Waiting). Rows past the third are not shown, and a state other than 1
                        // to 3 keeps the slot's previous color.
                        dv.Sort = "OrderState desc";
                        for (int i = 0; i < dv.Count; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    MWS1.WO1_Value = dv[i]["WorkOrderNo"].ToString();
                                    MWS1.WO1_Batch = dv[i]["BatchNum"].ToString();
                                    switch (dv[i]["OrderState"].ToString())
                                    {
                                        case "3": MWS1.WO1_Color = UserControls.uc.WoScheduleColor.Finished; break;
                                        case "2": MWS1.WO1_Color = UserControls.uc.WoScheduleColor.Running; break;
                                        case "1": MWS1.WO1_Color = UserControls.uc.WoScheduleColor.Waiting; break;
                                    }
                                    break;
                                case 1:
                                    MWS1.WO2_Value = dv[i]["WorkOrderNo"].ToString();
                                    MWS1.WO2_Batch = dv[i]["BatchNum"].ToString();
                                    switch (dv[i]["OrderState"].ToString())
                                    {
                                        case "3": MWS1.WO2_Color = UserControls.uc.WoScheduleColor.Finished; break;
                                        case "2": MWS1.WO2_Color = UserControls.uc.WoScheduleColor.Running; break;
                                        case "1": MWS1.WO2_Color = UserControls.uc.WoScheduleColor.Waiting; break;
                                    }
                                    break;
                                case 2:
                                    MWS1.WO3_Value = dv[i]["WorkOrderNo"].ToString();
                                    MWS1.WO3_Batch = dv[i]["BatchNum"].ToString();
                                    switch (dv[i]["OrderState"].ToString())
                                    {
                                        case "3": MWS1.WO3_Color = UserControls.uc.WoScheduleColor.Finished; break;
                                        case "2": MWS1.WO3_Color = UserControls.uc.WoScheduleColor.Running; break;
                                        case "1": MWS1.WO3_Color = UserControls.uc.WoScheduleColor.Waiting; break;
                                    }
                                    break;
                            }
                        }
                    }));
                });
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Refresh requests by name: "MaterialAndBucket" reloads the materials and "BucketStock"
        /// reloads stock on all eight bucket controls; any other code matches no case and changes
        /// nothing.
        /// </summary>
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    // Going through the dispatcher keeps BindBucketsInfo on the UI thread even
                    // when the request comes from a dialog callback; when already on the UI
                    // thread, Invoke runs it inline.
                    GridSWS.Dispatcher.Invoke(new Action(() =>
                    {
                        BindBucketsInfo();
                    }));
                    break;
                case "BucketStock":
                    mas01.GetMaterialStock();
                    mas02.GetMaterialStock();
                    mas03.GetMaterialStock();
                    mas04.GetMaterialStock();
                    mas05.GetMaterialStock();
                    mas06.GetMaterialStock();
                    mas07.GetMaterialStock();
                    mas08.GetMaterialStock();
                    break;
            }
        }

        private void Menu1_ChangeLang(string MenuCode)
        {
        }

        /// <summary>
        /// Inserts a pending order for the given bucket ahead of the running one. Returns false
        /// with a message when no order is running or GetSwitchWorkOrder finds nothing, and true
        /// only after SwitchWorkOrder ran with the first row's id and SortID. Parse and database
        /// errors reach the caller.
        /// </summary>
        private bool CheckSwitchWO(string WO, int BucketNo)
        {
            try
            {
                AutoScale.BLL.AWS.B_WorkOrder b = new AutoScale.BLL.AWS.B_WorkOrder();
                // Checked before any database call, so nothing is switched when no order is
                // running.
                if (string.IsNullOrEmpty(WO))
                {
                    MessageBox.Show("当前无工单在生产");
                    return false;
                }
                DataTable dt = b.GetSwitchWorkOrder(BucketNo);
                int id = 0;
                int sortid = 0;
                if (dt.Rows.Count > 0)
                {
                    // Only the first returned row is used; id and SortID must be integer text or
                    // int.Parse throws.
                    id = int.Parse(dt.Rows[0]["id"].ToString());
                    sortid = int.Parse(dt.Rows[0]["SortID"].ToString());
                    b.SwitchWorkOrder(WO, id, sortid);
                }
                else
                {
                    MessageBox.Show("无新工单需要插单");
                    return false;
                }
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// After confirmation, tries the switch for machine 0 with M1's current order. Metering
        /// stops only when a switch happened, while the schedule is reloaded either way.
        /// </summary>
        private void MWS_SwitchWorkOrder()
        {
            try
            {
                if (MessageBox.Show("确定插单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
                if (CheckSwitchWO(M1.workOrderFormula.WorkOrderNo, 0))
                    M1.MeteringStop();
                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Ends the running manual-station order in the database first, then stops metering and
        /// reloads the schedule; if the database call throws, metering keeps running and the error
        /// is shown.
        /// </summary>
        private void MWS_ForceEndingWorkOrder()
        {
            try
            {
                if (MessageBox.Show("确定结束正在生产的工单?", "Message", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
                AutoScale.BLL.AWS.B_WorkOrder b = new AutoScale.BLL.AWS.B_WorkOrder();
                b.EndWorkOrderForManualScale(0);
                M1.MeteringStop();
                bindWOSchedule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region<---Barcode&Buckets Funcitons--->
        /// <summary>
        /// ScanBarcodeCOM holds comma-separated port name, baud rate, parity, data bits and stop
        /// bits, with parity and stop bits as enum numbers. For example "COM3,9600,0,8,1" opens
        /// COM3 at 9600 baud with Parity.None, 8 data bits and StopBits.One. Fewer than five parts
        /// opens nothing; extra parts are ignored.
        /// </summary>
        private void scan()
        {
            try
            {
                string[] sa = AutoScale.Business.Common.SystemClass.SysteSetting.ScanBarcodeCOM.Split(',');
                if (sa.Count() < 5) return;
                nrs = new NetRs232(sa[0], int.Parse(sa[1]), (System.IO.Ports.Parity)int.Parse(sa[2]), int.Parse(sa[3]), (System.IO.Ports.StopBits)int.Parse(sa[4]));
                nrs.DataReceived += new DeviceService.NetWork.ReceiveEvent.StringDataReceivedHandler(nrs_DataReceived);
                bool ss = nrs.Open();
            }
            catch (Exception ex)
            {
                // A non-numeric part or an open failure is shown and logged, and the window keeps
                // running without a scanner.
                MessageBox.Show(ex.Message);
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WPF_UI);
            }
        }

        /// <summary>
        /// Entry point of every scan. Errors from QueryBarcode, including those rethrown from
        /// WriteScanData, end here as a message box plus an error log, so one bad scan doesn't stop
        /// later ones.
        /// </summary>
        private void nrs_DataReceived(object sender, string data)
        {
            try
            {
                QueryBarcode(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WPF_UI);
            }
        }

        /// <summary>
        /// Turns one barcode into a PLC result code and, when allowed, stores it in a bucket.
        /// IsValidBarcode returns either an alarm code 91 to 94, sent as is, or a bucket number
        /// checked against the open lids: several open gives 96, one open but another bucket gives
        /// 95, one matching stores the barcode, none open just sends the number.
        /// </summary>
        private void QueryBarcode(string data)
        {
            // Prepared before the check so every branch can fill in code and message; a row is
            // written only when AlarmCode gets set, so codes 91 to 95 are logged and 96 is not.
            AlarmModel alarm = new AlarmModel();
            alarm.AlarmNote = data;
            alarm.AlarmGroup = "E3";
            try
            {
                AutoScale.BLL.B_MainForm b = new AutoScale.BLL.B_MainForm();
                int k = b.IsValidBarcode(data);
                switch (k)
                {
                    // For 91 to 94 the code goes to the PLC before the dialog, so the line gets
                    // the signal while the modal box waits for the operator; Invoke blocks this
                    // thread until the box is closed.
                    case 91:
                        WriteScanData(k);
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // FindResource throws when the key is not in the application
                            // resources; that exception leaves Invoke and ends in
                            // nrs_DataReceived's catch, after the PLC write but before the alarm
                            // log.
                            WMsgBox msg = new WMsgBox("ALARM", "91: " + System.Windows.Application.Current.FindResource("A0011").ToString(), true);
                            msg.ShowDialog();
                        });

                        alarm.AlarmCode = "91"; alarm.AlarmMsg = "A0011";
                        break;
                    case 92:
                        WriteScanData(k);
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            WMsgBox msg = new WMsgBox("ALARM", "92: " + System.Windows.Application.Current.FindResource("A0012").ToString(), true);
                            msg.ShowDialog();
                        });

                        alarm.AlarmCode = "92"; alarm.AlarmMsg = "A0012";
                        break;
                    case 93:
                        WriteScanData(k);
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            WMsgBox msg = new WMsgBox("ALARM", "93: " + System.Windows.Application.Current.FindResource("A0013").ToString(), true);
                            msg.ShowDialog();
                        });

                        alarm.AlarmCode = "93"; alarm.AlarmMsg = "A0013";
                        break;
                    case 94:
                        WriteScanData(k);
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            WMsgBox msg = new WMsgBox("ALARM", "94: " + System.Windows.Application.Current.FindResource("A0014").ToString(), true);
                            msg.ShowDialog();
                        });

                        alarm.AlarmCode = "94"; alarm.AlarmMsg = "A0014";
                        break;
                    default:
                        // Reset because these fields outlive each call; the loop below rebuilds
                        // them from the current lids.
                        OpenedBucketQty = 0;
                        OpenedBucketNo = 0;

                        List<string> lt = new List<string>();
                        // The controls are read on the UI thread; Invoke is synchronous, so the
                        // counts are final when the checks below run.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            foreach (var item in GridSWS.Children)
                            {
                                // The cast assumes GridSWS holds only ManualAutoScale controls, as
                                // the constructor builds it; any other child would throw.
                                ManualAutoScale mt = (ManualAutoScale)item;
                                // A bucket with BucketIsLock set counts as an opened lid; with
                                // several, OpenedBucketNo ends as the last one in child order.
                                if (mt.manualAutoScaleAttribute.BucketIsLock)
                                {
                                    lt.Clear();
                                    lt.Add(string.Format("扫原料条码入桶库存，料桶{0}已锁", mt.BucketNo));
                                    Common.Log.GetIns().WriteReadmeLog(lt, Common.Log.LogType.WPF_UI_50);
                                    OpenedBucketQty++;
                                    OpenedBucketNo = int.Parse(mt.BucketNo);
                                }
                            }
                            lt.Clear();
                            lt.Add(string.Format("扫原料条码入桶库存，料桶打开个数{0},桶号为{1}", OpenedBucketQty,OpenedBucketNo));
                            Common.Log.GetIns().WriteReadmeLog(lt, Common.Log.LogType.WPF_UI_50);
                        });

                        if (OpenedBucketQty > 1)
                        {
                            WriteScanData(96);
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                WMsgBox msg = new WMsgBox("ALARM", "96:多个桶盖被打开", true);
                                msg.ShowDialog();
                            });
                        }
                        else if (OpenedBucketQty == 1)
                        {
                            // k is the bucket IsValidBarcode matched. With lid 3 open, k = 3
                            // stores the barcode and refreshes mas03, while k = 5 sends 95
                            // instead.
                            if (k != OpenedBucketNo)
                            {
                                WriteScanData(95);
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    WMsgBox msg = new WMsgBox("ALARM", "95: " + System.Windows.Application.Current.FindResource("A0015").ToString(), true);
                                    msg.ShowDialog();
                                });
                                alarm.AlarmCode = "95"; alarm.AlarmMsg = "A0015";
                            }
                            else
                            {
                                // The matching bucket number goes to the PLC before the barcode is
                                // stored, so a failed write skips the storage step.
                                WriteScanData(k);

                                lt.Clear();
                                lt.Add(string.Format("扫原料条码入桶库存，LED屏显示{0}", OpenedBucketNo));
                                Common.Log.GetIns().WriteReadmeLog(lt, Common.Log.LogType.WPF_UI_50);

                                // Stores the barcode against the bucket; the stock refresh below
                                // then reads the new amount.
                                b.AddBarcodeToBucketForManualScale(data);

                                lt.Clear();
                                lt.Add(string.Format("扫原料条码入桶库存，4口4/手工磅添加条码资料入桶，执行成功"));
                                Common.Log.GetIns().WriteReadmeLog(lt, Common.Log.LogType.WPF_UI_50);

                                #region

                                // Only buckets 1 to 8 have controls; any other number skips the
                                // refresh.
                                switch (OpenedBucketNo)
                                {
                                    case 1: mas01.GetMaterialStock(); break;
                                    case 2: mas02.GetMaterialStock(); break;
                                    case 3: mas03.GetMaterialStock(); break;
                                    case 4: mas04.GetMaterialStock(); break;
                                    case 5: mas05.GetMaterialStock(); break;
                                    case 6: mas06.GetMaterialStock(); break;
                                    case 7: mas07.GetMaterialStock(); break;
                                    case 8: mas08.GetMaterialStock(); break;
                                }

                                lt.Clear();
                                lt.Add(string.Format("扫原料条码入桶库存，桶号{0}存量刷新成功", OpenedBucketNo));
                                Common.Log.GetIns().WriteReadmeLog(lt, Common.Log.LogType.WPF_UI_50);
                                #endregion

                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    lt.Clear();
                                    lt.Add(string.Format("扫原料条码入桶库存，原料条码{0}存量入桶成功", data));
                                    Common.Log.GetIns().WriteReadmeLog(lt, Common.Log.LogType.WPF_UI_50);

                                    // A0047 is the title and the barcode the message, using the
                                    // two-argument WMsgBox constructor rather than the alarm form.
                                    WMsgBox msg = new WMsgBox(System.Windows.Application.Current.FindResource("A0047").ToString(), data);
                                    msg.ShowDialog();
                                });
                            }
                        }
                        else
                        {
                            // No lid open: the bucket number is still sent to the PLC, but nothing
                            // is stored.
                            WriteScanData(k);
                        }
                        break;
                }
                // b is created inside the try, so the alarm row is written only when the branches
                // above finished without throwing.
                if (!string.IsNullOrEmpty(alarm.AlarmCode))
                    b.AddAlarmLog(alarm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends result code i as two points per PLC: BarcodeScanComplete set to "1" and
        /// BucketOpenNo set to Convert10To16(i, 4). SWS1 gets it only for i up to 4 and SWS2
        /// always, so buckets 1 to 4 reach both PLCs while buckets 5 to 8 and codes 91 to 96 reach
        /// only SWS2.
        /// </summary>
        private void WriteScanData(int i)
        {
            try
            {
                // FirstOrDefault yields null if the device XML lacks one of these titles. The
                // following IO_Address read then throws, and the catch below logs it and passes it
                // on, so the PLC never gets the signal and QueryBarcode stores nothing after it.
                var v1 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                var v2 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                var v3 = gg2.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                var v4 = gg2.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();

                // Row 0 raises the scan-complete flag and row 1 carries the code; both go out in
                // one mixed-point write per PLC.
                string[,] tuples1 = new string[2, 2] { {  v1.IO_Address,"1"},
                                                     {  v2.IO_Address,new Common.Function().Convert10To16(i,4) }  };
                string[,] tuples2 = new string[2, 2] { {  v3.IO_Address,"1"},
                                                     {  v4.IO_Address,new Common.Function().Convert10To16(i,4) }  };
                // Counting up before the writes makes any completion handler still waiting see a
                // changed sequence and drop its reset, so a newer signal is not cleared by an
                // older timer.
                Interlocked.Increment(ref ScanSeq);
                if (i <= 4)
                {
                    fpBarcodeWrite11.WriteMixedData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.WriteMixedPoint, tuples1);
                }
                fpBarcodeWrite21.WriteMixedData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, CommandCode.WriteMixedPoint, tuples2);

                // Also ends the completion handlers' wait loop early; both handlers share this
                // flag.
                WaitingScan = false;
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.WPF_UI);
                throw;
            }
        }

        /// <summary>
        /// Runs when a write on fpBarcodeWrite11 completes and acts only when the first reported
        /// point value is "0". It waits up to four seconds in one-second steps, leaving early once
        /// WaitingScan is cleared or ScanSeq changes, and if neither happened writes "0" and code 0
        /// back to SWS1's two points. The wait blocks the raising thread throughout.
        /// </summary>
        void fpBarcodeWrite11_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                WaitingScan = true;
                // Snapshot of the sequence; a WriteScanData during the wait makes the two differ.
                int seq = ScanSeq;
                using (Task task = new Task(() =>
                {
                    int i = 0;
                    // At most four sleeps, so an uncancelled reset goes out about 4 s after the
                    // event.
                    while (i < 4 && WaitingScan && seq == ScanSeq)
                    {
                        Thread.Sleep(1000);
                        i++;
                    }
                }))
                { task.Start(); task.Wait(); }

                if (WaitingScan && seq == ScanSeq)
                {
                    var v1 = gg1.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    var v2 = gg1.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                    string[,] tuples = new string[2, 2] { {  v1.IO_Address,"0"},
                                                     {  v2.IO_Address,new Common.Function().Convert10To16(0,4) }  };
                    // Sent through fpBarcodeWrite12, which has no completion handler, so this
                    // write can't start another wait.
                    fpBarcodeWrite12.WriteMixedData(ds1.IP, int.Parse(ds1.Port), ds1.StationNo, CommandCode.WriteMixedPoint, tuples);
                }
            }

        }

        /// <summary>
        /// Same wait-and-reset logic as the SWS1 handler, using SWS2's group and connection and
        /// resetting through fpBarcodeWrite22.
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
                        Thread.Sleep(1000);
                        i++;
                    }
                }))
                { task.Start(); task.Wait(); }

                if (WaitingScan && seq == ScanSeq)
                {
                    var v1 = gg2.listDevices.Where(p => p.Title == "BarcodeScanComplete").FirstOrDefault();
                    var v2 = gg2.listDevices.Where(p => p.Title == "BucketOpenNo").FirstOrDefault();
                    string[,] tuples = new string[2, 2] { {  v1.IO_Address,"0"},
                                                     {  v2.IO_Address,new Common.Function().Convert10To16(0,4) }  };
                    fpBarcodeWrite22.WriteMixedData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, CommandCode.WriteMixedPoint, tuples);
                }
            }

        }
        #endregion

        /// <summary>
        /// Starts MWS metering only when cs03 exists, its PLC state is connected, M1 exists and no
        /// metering is running; in every other case it returns without a message, so repeated
        /// presses while metering do nothing.
        /// </summary>
        private void MWS1_MachineRun()
        {
            try
            {
                if (cs03 == null)
                    return;
                if (!cs03.plcConnectionState.PLCState)
                {
                    return;
                }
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

        #region--- 权限相关 ---

        /// <summary>
        /// Runs after the window is drawn: registers deleg1 for both form-authority callbacks,
        /// loads the menu, logs in automatically, then sets the visibility of three menu items.
        /// Each GetMenu result is checked for null, so a code absent from the loaded menu is
        /// skipped.
        /// </summary>
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                bu.SetFormAuthCheckDelegentEvent(deleg1);
                bu.SetFormAuthInitDelegentEvent(deleg1);
                Menu1.MenuLoad();

                /// 自动登录
                bu.Login();

                //用料追溯
                System.Windows.Controls.MenuItem mi = bu.GetMenu("M007");
                if (mi != null)
                {
                    // M007 and M041 are opposites: FoolProofing shows M007 and hides M041,
                    // otherwise the reverse, so one of the two is always visible. This reads
                    // Common.Mtd.FoolProofing, not the app setting Window_Loaded checks.
                    mi.Visibility = !Common.Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                }

                System.Windows.Controls.MenuItem mi1 = bu.GetMenu("M041");
                if (mi1 != null)
                {
                    mi1.Visibility = Common.Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                }


                System.Windows.Controls.MenuItem mi2 = bu.GetMenu("M073");
                if (mi2 != null)
                {
                    // M073 appears only when PrintBarcode is set.
                    mi2.Visibility = Common.Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() includes the stack trace, unlike the ex.Message boxes elsewhere in
                // this window.
                MessageBox.Show(ex.ToString());
            }
        }

        private void deleg1(string[] p)
        {
            try
            {
                //1.窗體權限
                List<UserAuthority.Model.AuthModel> listAuth = bu.GetAuthByMenuNo("M037");
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Maps a menu code to its action. Most codes open a modal dialog and return when it
        /// closes, and empty cases do nothing. Some dialogs call back into Menu1_AfterMenuClick so
        /// the bucket display matches what they changed; any exception shows in a box with its
        /// stack trace.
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
                        // pListAuth carries the clicked menu's permissions into the dialog; its
                        // callback reloads bucket materials.
                        frm_MaterialAndBucket fma = new frm_MaterialAndBucket();
                        fma.listAuthModel = pListAuth;
                        fma.doDelegCommon += new AutoScale.Forms.frmTemplates.FrmTemp.DelegCommon(p =>
                        {
                            Menu1_AfterMenuClick("MaterialAndBucket");
                        });
                        fma.ShowDialog();
                        break;
                    case "M004":
                        frm_Formula ff = new frm_Formula();
                        ff.ShowDialog();
                        break;
                    case "M005":
                        // Closes Application.Current.MainWindow, whichever window that is, rather
                        // than this window directly.
                        Application.Current.MainWindow.Close();
                        break;
                    case "M006":
                        break;
                    case "M007"://用料追溯
                        frm_MaterialBarcode fm7 = new frm_MaterialBarcode();
                        fm7.ShowDialog();
                        break;
                    case "M008":
                        // The stock-adjust dialog's callback reloads stock on all eight buckets.
                        frm_BucketStockAdjust fm8 = new frm_BucketStockAdjust();
                        fm8.doDelegCommon += new AutoScale.Forms.frmTemplates.FrmTemp.DelegCommon(p =>
                        {
                            Menu1_AfterMenuClick("BucketStock");
                        });
                        fm8.ShowDialog();
                        break;
                    case "M009":
                        break;
                    case "M010":
                        frm_WorkOrder fpa = new frm_WorkOrder();
                        fpa.ShowDialog();
                        break;
                    case "M011":
                        frm_FinishWorkOrder ffpa = new frm_FinishWorkOrder();
                        ffpa.ShowDialog();
                        break;
                    case "M012":
                        break;
                    case "M013":
                        frm_Rpt_WeighingRecord fm02 = new frm_Rpt_WeighingRecord();
                        fm02.ShowDialog();
                        break;
                    case "M014":
                        frm_WeighingBarcode fmbl = new frm_WeighingBarcode();
                        fmbl.ShowDialog();
                        break;
                    case "M015":
                        frm_Rpt_ErrorLog fmg4 = new frm_Rpt_ErrorLog();
                        fmg4.ShowDialog();
                        break;
                    case "M016":
                        frm_Rpt_BucketStockAdjust fmbsa = new frm_Rpt_BucketStockAdjust();
                        fmbsa.ShowDialog();
                        break;
                    case "M017":
                        frm_Rpt_WorkOrderCostAnalysis fmg5 = new frm_Rpt_WorkOrderCostAnalysis();
                        fmg5.ShowDialog();
                        break;
                    case "M018":
                        frm_Rpt_BucketStockInRecord fmg6 = new frm_Rpt_BucketStockInRecord();
                        fmg6.ShowDialog();
                        break;
                    case "M019":
                        break;
                    case "M020":
                        frm_Rpt_ManualWeighingInquiry fm03 = new frm_Rpt_ManualWeighingInquiry();
                        fm03.ShowDialog();
                        break;
                    case "M021":
                        break;
                    case "M022":
                        UserAuthority.FormsStyle2.frm_UserChangePassword frmCP = new UserAuthority.FormsStyle2.frm_UserChangePassword();
                        frmCP.ShowDialog();
                        break;
                    case "M023":
                        break;

                    case "M024": 
                        // Sets the language both in the shared UserAuthority setting and on the
                        // menu; M024 to M028 differ only in the culture name.
                        UserAuthority.Common.Mtd.Language = "zh-CN";
                        this.Menu1._changeLanguage("zh-CN");
                        break;
                    case "M025": 
                        UserAuthority.Common.Mtd.Language = "zh-TW";
                        this.Menu1._changeLanguage("zh-TW");
                        break;
                    case "M026": 
                        UserAuthority.Common.Mtd.Language = "en-US";
                        this.Menu1._changeLanguage("en-US");
                        break;
                    case "M027":
                        UserAuthority.Common.Mtd.Language = "id-ID";
                        this.Menu1._changeLanguage("id-ID");
                        break;
                    case "M028":
                        UserAuthority.Common.Mtd.Language = "vi-VN";
                        this.Menu1._changeLanguage("vi-VN");
                        break;
                    case "M029"://SystemConfig:
                        // CommType 0 opens the config dialog here, 1 hands the code to
                        // Menu1_AfterMenuClick instead, and any other value does nothing.
                        if (Common.Mtd.CommType == 0)
                        {
                            frm_SystemConfig fm29 = new frm_SystemConfig();
                            fm29.ShowDialog();
                        }
                        else if (Common.Mtd.CommType == 1)
                            Menu1_AfterMenuClick("SystemConfig");
                        break;
                    case "M030":
                        if (Common.Mtd.CommType == 0)
                        {
                            frm_FactoryConfig fm3 = new frm_FactoryConfig();
                            // After edits the dialog forwards "FactoryParaConf" to
                            // Menu1_AfterMenuClick.
                            fm3.ModifyFactoryConfig += new frm_FactoryConfig.ParamEventArgs(() =>
                            {
                                Menu1_AfterMenuClick("FactoryParaConf");
                            });
                            fm3.ShowDialog();
                        }
                        else if (Common.Mtd.CommType == 1)
                            Menu1_AfterMenuClick("FactoryParaConf");
                        break;
                    case "M031"://登出
                        // Logout and login use the same bu instance WindowRendered logged in with.
                        bu.Logout();
                        break;
                    case "M032"://登入
                        bu.Login();
                        break;
                    case "M033":
                        break;
                    case "M034":
                        UserAuthority.FormsStyle2.frm_UserGroup fu01 = new UserAuthority.FormsStyle2.frm_UserGroup();
                        fu01.ShowDialog();
                        break;
                    case "M035":
                        UserAuthority.FormsStyle2.frm_GroupAuthUserWinform fu02 = new UserAuthority.FormsStyle2.frm_GroupAuthUserWinform();
                        fu02.ShowDialog();
                        break;
                    case "M036":
                        break;
                    case "M037":
                        break;
                    case "M038":
                        UserAuthority.FormsStyle2.frm_User fu04 = new UserAuthority.FormsStyle2.frm_User();
                        fu04.ShowDialog();
                        break;
                    case "M039":
                        UserAuthority.FormsStyle2.frm_UserGroupMapping fu05 = new UserAuthority.FormsStyle2.frm_UserGroupMapping();
                        fu05.ShowDialog();
                        break;
                    case "M040": //BatchReport
                        frm_Rpt_BatchReport fm40 = new frm_Rpt_BatchReport();
                        fm40.ShowDialog();
                        break;

                    case "M041":
                        frm_TankStorageAdd fm41 = new frm_TankStorageAdd();
                        // Same stock refresh as M008; M041 is the item WindowRendered shows only
                        // when FoolProofing is off.
                        fm41.doDelegCommon += new AutoScale.Forms.frmTemplates.FrmTemp.DelegCommon(p =>
                        {
                            Menu1_AfterMenuClick("BucketStock");
                        });
                        fm41.ShowDialog();
                        break;
                    case "M042": //Init
                        UserAuthority.FormsStyle2.frm_Init fm42_07 = new UserAuthority.FormsStyle2.frm_Init();
                        fm42_07.ShowDialog();
                        break;

                    case "M043":
                        frm_FormulaGroup fm43 = new frm_FormulaGroup();
                        fm43.ShowDialog();
                        break;
                    case "M044":
                        frm_MFG_InterfaceLog fm44 = new frm_MFG_InterfaceLog();
                        fm44.ShowDialog();
                        break;
                    case "M045":
                        PCDataBackRestore fm45 = new PCDataBackRestore(Common.Mtd.Language);
                        fm45.ShowDialog();
                        break;
                    case "M046":
                        frm_Material fm46 = new frm_Material();
                        fm46.ShowDialog();
                        break;
                    case "M047":
                        Forms.ReportsForms.frm_Rpt_DataAnalyse fm47 = new Forms.ReportsForms.frm_Rpt_DataAnalyse();
                        fm47.ShowDialog();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        #endregion
    }
}
