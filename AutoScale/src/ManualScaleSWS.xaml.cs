/*
 * Builds a two-row, four-column grid of eight ManualAutoScale panels, all sharing one
 * ManualAutoScaleState object. A ConnectionState writes its connection result into that shared
 * state and drives the M1State indicator. On load it starts a one-second clock refresh, subscribes
 * to work-order refresh events keyed by machine number, reads bucket materials from a table, and
 * creates a barcode scan control when configured. After rendering it wires authority delegates,
 * loads the menu, logs in and sets the visibility of two menu items. Menu clicks routed through
 * OnMenuAfterMenuClick either re-read bucket materials or refresh stock on all eight panels.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using AutoScale.Business.StationUI.Manual;
using AutoScale.Business.CustomModel;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using System.Threading;
using AutoScale.Business.CustomMachine;
using System.Configuration;
using ConnectionState = AutoScale.Business.StationUI.Manual.ConnectionState;

namespace AutoScale
{
    /// <summary>
    /// ManualScaleSWS.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class ManualScaleSWS : BaseWindow
    {
        /*固化的控制或数据变量
         * 一个新人员站只初始化一次状态类变量
         */
        #region 变量
        ConnectionState cs01;
        ManualAutoScale mas01;//机台组件01
        ManualAutoScale mas02;//机台组件02
        ManualAutoScale mas03;//机台组件03
        ManualAutoScale mas04;//机台组件04
        ManualAutoScale mas05;//机台组件05
        ManualAutoScale mas06;//机台组件06
        ManualAutoScale mas07;//机台组件07
        ManualAutoScale mas08;//机台组件08
        /// <summary>
        /// The one instance is handed to all eight panels, so the PlcConnection value written in
        /// cs01_ConnectionComplete lands in the state object every panel holds.
        /// </summary>
        ManualAutoScaleState mass01;//机台状态
        UserAuthority.BLL.B_Api bu = new UserAuthority.BLL.B_Api();

        /// <summary>
        /// Assigned only in Window_Loaded when the FoolProofing setting is "Y"; otherwise it stays
        /// null.
        /// </summary>
        UserControls.BarcodeScanSWS bss;//条码扫描控件

        #endregion
        public ManualScaleSWS()
        {
            InitializeComponent();
            
            // An exception here is only logged, and the constructor returns normally. Panels after
            // the failing step stay null, yet Window_Loaded and the menu handlers dereference
            // them.
            try
            {
                mass01 = new ManualAutoScaleState();
                // Each panel n gets MachineID n, deviceServiceName "1n", BucketNo n and category
                // "S". Panels 1–4 fill row 0, columns 0–3, and panels 5–8 fill row 1, columns 0–3;
                // for example, mas06 sits at row 1, column 1.
                mas01 = new ManualAutoScale(new ManualAutoScaleParameter()
                {
                    MachineID = "1",//机台唯一标识
                    deviceServiceName = "11"//设备服务名，对应WinFrom的设备名
                }, mass01);
                mas01.BucketNo = "1";
                mas01.BlankingCategory = "S";
                GridSWS.Children.Add(mas01);
                Grid.SetRow(mas01, 0);
                Grid.SetColumn(mas01, 0);

                mas02 = new ManualAutoScale(new ManualAutoScaleParameter()
                {
                    MachineID = "2",//机台唯一标识
                    deviceServiceName = "12"//设备服务名，对应WinFrom的设备名
                }, mass01);
                mas02.BucketNo = "2";
                mas02.BlankingCategory = "S";
                GridSWS.Children.Add(mas02);
                Grid.SetRow(mas02, 0);
                Grid.SetColumn(mas02, 1);

                mas03 = new ManualAutoScale(new ManualAutoScaleParameter()
                {
                    MachineID = "3",//机台唯一标识
                    deviceServiceName = "13"//设备服务名，对应WinFrom的设备名
                }, mass01);
                mas03.BucketNo = "3";
                mas03.BlankingCategory = "S";
                GridSWS.Children.Add(mas03);
                Grid.SetRow(mas03, 0);
                Grid.SetColumn(mas03, 2);

                mas04 = new ManualAutoScale(new ManualAutoScaleParameter()
                {
                    MachineID = "4",//机台唯一标识
                    deviceServiceName = "14"//设备服务名，对应WinFrom的设备名
                }, mass01);
                mas04.BucketNo = "4";
                mas04.BlankingCategory = "S";
                GridSWS.Children.Add(mas04);
                Grid.SetRow(mas04, 0);
                Grid.SetColumn(mas04, 3);

                mas05 = new ManualAutoScale(new ManualAutoScaleParameter()
                {
                    MachineID = "5",//机台唯一标识
                    deviceServiceName = "15"//设备服务名，对应WinFrom的设备名
                }, mass01);
                mas05.BucketNo = "5";
                mas05.BlankingCategory = "S";
                GridSWS.Children.Add(mas05);
                Grid.SetRow(mas05, 1);
                Grid.SetColumn(mas05, 0);

                mas06 = new ManualAutoScale(new ManualAutoScaleParameter()
                {
                    MachineID = "6",//机台唯一标识
                    deviceServiceName = "16"//设备服务名，对应WinFrom的设备名
                }, mass01);
                mas06.BucketNo = "6";
                mas06.BlankingCategory = "S";
                GridSWS.Children.Add(mas06);
                Grid.SetRow(mas06, 1);
                Grid.SetColumn(mas06, 1);

                mas07 = new ManualAutoScale(new ManualAutoScaleParameter()
                {
                    MachineID = "7",//机台唯一标识
                    deviceServiceName = "17"//设备服务名，对应WinFrom的设备名
                }, mass01);
                mas07.BucketNo = "7";
                mas07.BlankingCategory = "S";
                GridSWS.Children.Add(mas07);
                Grid.SetRow(mas07, 1);
                Grid.SetColumn(mas07, 2);

                mas08 = new ManualAutoScale(new ManualAutoScaleParameter()
                {
                    MachineID = "8",//机台唯一标识
                    deviceServiceName = "18"//设备服务名，对应WinFrom的设备名
                }, mass01);
                mas08.BucketNo = "8";
                mas08.BlankingCategory = "S";
                GridSWS.Children.Add(mas08);
                Grid.SetRow(mas08, 1);
                Grid.SetColumn(mas08, 3);


                // Only one ConnectionState is created, on the same service name as mas01. Its
                // result reaches every panel through the shared state rather than through a
                // per-panel connection.
                cs01 = new ConnectionState("11");
                cs01.ConnectionComplete += new ConnectionState.StateCompleteEventArgs(cs01_ConnectionComplete);
                // The indicator binds to the connection object's own state property, so it shows
                // that object's state rather than the PlcConnection copy kept in mass01.
                M1State.DataContext = cs01.plcConnectionState;

            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Scanner);
            }
        }

        #region 事件
        /// <summary>
        /// cs0的状态事件处理
        /// </summary>
        /// <param name="state"></param>
        private void cs01_ConnectionComplete(bool state)
        {
            try
            {
                // This runs whenever cs01 raises ConnectionComplete and overwrites the shared flag
                // with the latest result.
                mass01.PlcConnection = state;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Scanner);
            }
        }
        /// <summary>
        /// 加载页面，
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The task runs on a pool thread and loops without end. Each pass marshals through
                // GridTime's Dispatcher, because the date and time texts may only be touched on
                // the UI thread. Invoke waits until the update has run before the one-second sleep
                // starts.
                Task evTask01 = new Task(() =>
                {
                    while (true)
                    {
                        GridTime.Dispatcher.Invoke(new Action(() =>
                        {
                            DateTime dt = System.DateTime.Now;
                            EquipDate.Text = dt.ToString("yyyy/MM/dd");
                            EquipTime.Text = dt.ToString("HH:mm:ss");
                        }));
                        Thread.Sleep(1000);
                    }
                });
                evTask01.Start();
                // The payload's ToString picks the panel by machine number "1" to "8". Any other
                // value matches no case and is ignored.
                B_MainForm.RefreshSWSWorkOrder += new B_MainForm.AddWorkOrderEventArgs(delegate (object obj)
                {
                    switch (obj.ToString())
                    {
                        case "1":
                            mas01.GetWorkOrderSchedule();
                            break;
                        case "2":
                            mas02.GetWorkOrderSchedule();
                            break;
                        case "3":
                            mas03.GetWorkOrderSchedule();
                            break;
                        case "4":
                            mas04.GetWorkOrderSchedule();
                            break;
                        case "5":
                            mas05.GetWorkOrderSchedule();
                            break;
                        case "6":
                            mas06.GetWorkOrderSchedule();
                            break;
                        case "7":
                            mas07.GetWorkOrderSchedule();
                            break;
                        case "8":
                            mas08.GetWorkOrderSchedule();
                            break;

                    }
                });
                // Runs after the event subscription, so a refresh event may arrive before material
                // numbers are bound.
                BindBucketsInfo();

                // If the FoolProofing key is absent, the lookup returns null and ToString throws.
                // That exception goes to the catch below, which shows the message, and bss is
                // never created.
                if (ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y")
                {
                    bss = new UserControls.BarcodeScanSWS(); 
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        
        //给桶绑定物料信息
        private void BindBucketsInfo()
        {
            try
            {
                // A new business object and table are fetched on every call, so each
                // menu-triggered rebind reflects current data.
                B_ManualScale b_ManualScale = new B_ManualScale();
                DataTable dtBucket = b_ManualScale.GetBucketsInfo();
                DataView dv = new DataView(dtBucket);
                // The filter compares BucketNo as a quoted string and MachineCode as a number,
                // pairing bucket n with machine n. Only the first matching row's PartNo is used.
                // For example, if no row has BucketNo '3' with MachineCode 3, mas03.MaterialNo
                // becomes an empty string.
                dv.RowFilter = "BucketNo='1' and MachineCode=1";
                mas01.MaterialNo = dv.Count>0? dv[0]["PartNo"].ToString():"";
                dv.RowFilter = "BucketNo='2' and MachineCode=2";
                mas02.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='3' and MachineCode=3";
                mas03.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='4' and MachineCode=4";
                mas04.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='5' and MachineCode=5";
                mas05.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='6' and MachineCode=6";
                mas06.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='7' and MachineCode=7";
                mas07.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                dv.RowFilter = "BucketNo='8' and MachineCode=8";
                mas08.MaterialNo = dv.Count > 0 ? dv[0]["PartNo"].ToString() : "";
                
            }
            catch (Exception ex)
            {
                // A failure part way through leaves earlier panels with new values and later
                // panels with their previous ones.
                MessageBox.Show(ex.Message);
            }
        }
        private void Menu1_AfterMenuClick(string MenuCode)
        {
            switch (MenuCode)
            {
                case "MaterialAndBucket":
                    // The rebind is marshalled to GridSWS's UI thread. The stock branch below
                    // instead calls each panel directly on whatever thread raised the menu event.
                    GridSWS.Dispatcher.Invoke(new Action(() =>
                    {
                        BindBucketsInfo();
                    }));
                    break;
                case "BucketStock":
                    // Stock is refreshed for every panel in order 1 to 8. An exception in one
                    // panel stops the remaining calls, since this method has no catch.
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
        private void WindowRendered(object sender, EventArgs e)
        {
            try
            {
                // Both the check delegate and the init delegate point to deleg1. They are
                // registered before MenuLoad and Login, so the callbacks are in place when those
                // run.
                bu.SetFormAuthCheckDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                bu.SetFormAuthInitDelegentEvent(new UserAuthority.DAL.D_Api.DelegEvent(deleg1));
                Menu1.MenuLoad();
                bu.Login();
                // Menu M041 is hidden when Mtd.FoolProofing is true. Menu M073 is shown only when
                // Mtd.PrintBarcode is true. The null checks skip menus that GetMenu does not
                // return.
                MenuItem mi = bu.GetMenu("M041");
                if (mi != null)
                    mi.Visibility = Mtd.FoolProofing?Visibility.Collapsed:Visibility.Visible;
                MenuItem mi2 = bu.GetMenu("M073");

                if (mi2 != null)
                    mi2.Visibility = Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                
                 
    
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is shown here, unlike the
                // other handlers, which show only the message.
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Fetches the authority list for menu M037 and rethrows any exception, so failures reach
        /// whatever invoked the delegate.
        /// </summary>
        private void deleg1(string[] p)
        {
            try
            {
                List<UserAuthority.Model.AuthModel> listAuth = bu.GetAuthByMenuNo("M037");

            }
            catch (Exception)
            {
                throw;
            }
        }
        private void MenuClickEvent(string pMenuNo, List<UserAuthority.Model.AuthModel> pListAuth)
        {
            // Passes the menu number and authority list straight to the base window's handling.
            base.OnMenuClickEvent(pMenuNo, pListAuth);
        }
        protected override void OnChangeLanguage(string LanguageCode)
        {
            // Language changes are forwarded only to Menu1. The empty Menu1_ChangeLang does
            // nothing.
            Menu1._changeLanguage(LanguageCode);
        }
        protected override void OnMenuAfterMenuClick(string MenuCode)
        {
            // Menu clicks handled by the base window reach the same switch as Menu1's own event.
            Menu1_AfterMenuClick(MenuCode);
        }
        #endregion
    }
}
