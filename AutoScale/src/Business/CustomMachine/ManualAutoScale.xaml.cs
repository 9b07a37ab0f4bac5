using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.CustomModel;
using Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoScale.Business.CustomMachine
{
    /// <summary>
    /// Interaction logic for ManualAutoScale.xaml: one bucket position of the Fatek (CommType 0)
    /// manual-feed scale line, the counterpart of ManualAutoScale_OPC. The PLC work (formula
    /// download, weighing records, labels, stock) is done by StationUI.Manual.AutoScale for
    /// MachineID on the device service deviceServiceName; this tile shows it, the bucket and the
    /// machine's work order queue, and reads the bucket lid from the device service.
    /// </summary>
    public partial class ManualAutoScale : UserControl
    {
        #region 字段
        private ManualAutoScaleParameter parameter;
        private ManualAutoScaleState state;
        private StationUI.Manual.AutoScale scale;
        private Common.SystemClass.DeviceService deviceService;
        private DeviceService.FatekProtocol FpBucketOpen;
        private B_ManualScale b_ManualScale = new B_ManualScale();
        SolidColorBrush OrderState1 = new SolidColorBrush(Color.FromRgb((byte)230, (byte)146, (byte)4));
        SolidColorBrush OrderState2 = new SolidColorBrush(Color.FromRgb((byte)102, (byte)204, (byte)0));
        SolidColorBrush OrderState3 = new SolidColorBrush(Colors.Black);
        BitmapImage LockBucketImageSource = new BitmapImage(new Uri(@"/AutoScale;component/Images/Lock2.png", UriKind.Relative));
        BitmapImage UnLockBucketImageSource = new BitmapImage(new Uri(@"/AutoScale;component/Images/UnLock2.png", UriKind.Relative));
        public ManualAutoScaleAttribute manualAutoScaleAttribute = new ManualAutoScaleAttribute();
        /// <summary>
        /// Raised after each saved batch of this position (on a background thread); ManualScaleEPLA
        /// uploads it to MES.
        /// </summary>
        public event StationUI.Manual.AutoScale.BatchCompleteEventArgs BatchComplete;
        #endregion

        #region 属性
        public string BucketNo
        {
            get { return manualAutoScaleAttribute.BucketNo; }
            set { manualAutoScaleAttribute.BucketNo = value; }
        }
        public string BlankingCategory
        {
            get { return manualAutoScaleAttribute.BlankingCategory; }
            set { manualAutoScaleAttribute.BlankingCategory = value; }
        }
        public string MaterialNo
        {
            get { return manualAutoScaleAttribute.MaterialNo; }
            set { manualAutoScaleAttribute.MaterialNo = value; }
        }
        #endregion

        #region 构造
        public ManualAutoScale(ManualAutoScaleParameter parameter, ManualAutoScaleState state)
        {
            InitializeComponent();
            this.parameter = parameter;
            this.state = state;
            HeadGrid.DataContext = manualAutoScaleAttribute;
            tbMaterialNo.DataContext = manualAutoScaleAttribute;
            workorderGrid.DataContext = manualAutoScaleAttribute;

            scale = new StationUI.Manual.AutoScale(parameter.MachineID, parameter.deviceServiceName);
            PLCStateGrid.Children.Add(scale);
            FormulaPanel.DataContext = scale.workOrderFormula;
            scale.BatchComplete += (string WorkOrderNo, int Batch) =>
            {
                BatchComplete?.Invoke(WorkOrderNo, Batch);
                GetWorkOrderSchedule();
            };
            // A PLC that goes offline leaves no lid counted as open.
            state.ConnectionComplete += (bool connected) => { if (!connected) SetBucketOpen(false); };

            deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == parameter.deviceServiceName).FirstOrDefault();
            BucketOpenMonitor();
            Task t = new Task(() => { GetWorkOrderSchedule(); });
            t.Start();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 获取物料存量 (shown through the formula's MaterialStock)
        /// </summary>
        public void GetMaterialStock()
        {
            scale.GetMaterialStock();
        }

        /// <summary>
        /// 工单列表: the first three orders of this machine, coloured by OrderState (1 waiting,
        /// 2 running, other finished). The station takes the orders itself when the PLC drops Ready.
        /// </summary>
        public void GetWorkOrderSchedule()
        {
            try
            {
                DataSet ds = b_ManualScale.GetWorkOrderSchedule(parameter.MachineID);
                Dispatcher.Invoke(() =>
                {
                    string[] no = { "", "", "" };
                    string[] batch = { "", "", "" };
                    int[] orderState = { 0, 0, 0 };
                    if (ds.Tables.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count && i < 3; i++)
                        {
                            DataRow r = ds.Tables[0].Rows[i];
                            no[i] = r["WorkOrderNo"].ToString();
                            batch[i] = r["BatchNum"].ToString();
                            string s = r["OrderState"].ToString();
                            orderState[i] = s == "1" ? 1 : s == "2" ? 2 : 3;
                        }
                    }
                    manualAutoScaleAttribute.WorkOrderNo_01 = no[0];
                    manualAutoScaleAttribute.WorkBatch_01 = batch[0];
                    manualAutoScaleAttribute.WorkOrderState_01 = orderState[0];
                    manualAutoScaleAttribute.WorkColor_01 = OrderColor(orderState[0]);
                    manualAutoScaleAttribute.WorkOrderNo_02 = no[1];
                    manualAutoScaleAttribute.WorkBatch_02 = batch[1];
                    manualAutoScaleAttribute.WorkOrderState_02 = orderState[1];
                    manualAutoScaleAttribute.WorkColor_02 = OrderColor(orderState[1]);
                    manualAutoScaleAttribute.WorkOrderNo_03 = no[2];
                    manualAutoScaleAttribute.WorkBatch_03 = batch[2];
                    manualAutoScaleAttribute.WorkOrderState_03 = orderState[2];
                    manualAutoScaleAttribute.WorkColor_03 = OrderColor(orderState[2]);
                });
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.诊断日志);
            }
        }

        private Brush OrderColor(int orderState)
        {
            return orderState == 1 ? OrderState1 : orderState == 2 ? OrderState2 : OrderState3;
        }

        /// <summary>
        /// Polls the "IsBucketOpen" point of the "BucketsAndBarcode" group of this position's
        /// device service once a second; without that point nothing is polled and the lid counts
        /// as closed.
        /// </summary>
        private void BucketOpenMonitor()
        {
            try
            {
                Device device = deviceService?.listGroups?.Where(g => g.Name == "BucketsAndBarcode").FirstOrDefault()?
                    .listDevices?.Where(d => d.Title == "IsBucketOpen").FirstOrDefault();
                if (device == null)
                    return;
                FpBucketOpen = new DeviceService.FatekProtocol();
                FpBucketOpen.ReadSeriesDataComplete += (object sender, Dictionary<string, string> pointValue) =>
                {
                    if (pointValue.Count > 0)
                        SetBucketOpen(pointValue[pointValue.Keys.First()] == "1");
                };
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        try
                        {
                            if (state.PlcConnection)
                                FpBucketOpen.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read44FUpToPC, device.IO_Address, 1);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.运行日志);
            }
        }

        /// <summary>
        /// An open lid sets BucketIsLock (the window's barcode scan counts it as the opened
        /// bucket) and shows the unlocked image, as ManualAutoScale_OPC does.
        /// </summary>
        private void SetBucketOpen(bool open)
        {
            manualAutoScaleAttribute.BucketIsLock = open;
            scale.workOrderFormula.BucketLocking = !open;
            Dispatcher.Invoke(() =>
            {
                manualAutoScaleAttribute.BucketLock = open ? UnLockBucketImageSource : LockBucketImageSource;
            });
        }
        #endregion
    }
}
