/*
 * Runs a serial barcode scanner while the control is loaded and turns each scanned string into
 * either an alarm or a bucket entry. On load, scan reads port settings from a comma-separated
 * string, opens the port and attaches nrs_DataReceived; on unload, the handler is detached and the
 * port closed. Each received string goes to QueryBarcode, which asks B_MainForm to validate it.
 * Codes 91 to 94 show a modal alarm on the UI dispatcher and write an alarm row. Any other result
 * adds the barcode to a bucket, raises AfterFeedinTanks and shows a confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AutoScale.Business.Common.SystemClass;
using DeviceService;
using System.Windows.Threading;
using Common;
using UserAuthority.Common;
using AutoScale.BLL;
using AutoScale.Model;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucBarcodeScanNoPLC.xaml 的互動邏輯
    /// </summary>
    public partial class ucBarcodeScanNoPLC : UserControl
    {
        #region "Event delegate"
        public delegate void FeedinTanks();
        /// <summary>
        /// Raised only after a barcode has passed validation and been added to a bucket, and before
        /// the confirmation dialog is shown.
        /// </summary>
        public event FeedinTanks AfterFeedinTanks;
        #endregion
        #region "Global variable"
        /// <summary>
        /// Null until scan creates it, and reset to null by Unloaded.
        /// </summary>
        NetRs232 nrs;
        #endregion
        public ucBarcodeScanNoPLC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded can fire more than once, and each time a new port object is created and the
        /// handler is attached again; Unloaded closes the previous one.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            scan();
        }

        /// <summary>
        /// Closes the serial port so that a later load can open it again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (nrs != null)
            {
                // The handler is detached before closing so this control stops handling data from
                // a port it no longer owns. Nulling the field makes a repeated unload skip this
                // block.
                nrs.DataReceived -= nrs_DataReceived;
                nrs.Close();
                nrs = null;
            }
        }
        private void scan()
        {
            try
            {
                List<string> liMessage = new List<string>();
                //（1）初试化
                string[] aryReceivedata = SysteSetting.ScanBarcodeCOM.Split(',');
                // Fewer than five fields skips scanner setup without any log entry. For example,
                // "COM3,9600,0,8,1" gives port COM3, 9600, Parity.None, 8 and StopBits.One. A
                // field that is not a number makes int.Parse throw, which is logged below.
                if (aryReceivedata.Count() < 5) return;
                nrs = new NetRs232(aryReceivedata[0], int.Parse(aryReceivedata[1]), (System.IO.Ports.Parity)int.Parse(aryReceivedata[2]), int.Parse(aryReceivedata[3]), (System.IO.Ports.StopBits)int.Parse(aryReceivedata[4]));
                nrs.DataReceived += new DeviceService.NetWork.ReceiveEvent.StringDataReceivedHandler(nrs_DataReceived);//注册返回数据事件
                // A failed open returns false rather than throwing, so it is only logged as FALSE,
                // and the handler stays attached.
                bool strResult = nrs.Open();
                liMessage.Add("条码扫描RS232端口开启结果:" + strResult.ToString().ToUpper());
                Log.GetIns().WriteReadmeLog(liMessage, Log.LogType.条码扫描);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.条码扫描);
            }
        }

        /// <summary>
        /// Exceptions rethrown by QueryBarcode end here: they are shown to the operator and logged.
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
                Log.GetIns().WriteErrorLog(ex, Log.LogType.条码扫描);
            }
        }

        /// <summary>
        /// Public, so a barcode string can also be passed in directly rather than only from the
        /// port handler.
        /// </summary>
        public void QueryBarcode(string data)
        {
            // AlarmCode stays null unless a rejection case below sets it, and that null check
            // decides whether an alarm row is written at the end.
            AlarmModel alarmModel = new AlarmModel();
            alarmModel.AlarmNote = data;
            alarmModel.AlarmGroup = "E3";
            try
            {
                //1、扫描条码的有效性
                B_MainForm bMainForm = new B_MainForm();
                int iResult = bMainForm.IsValidBarcode(data);
                #region "解析IsValidBarcode返回结果"
                switch (iResult)
                {
                    case 91://条码不存在
                        // Invoke waits for the delegate to finish, and ShowDialog returns only
                        // when the dialog is closed. So the alarm row is written only after the
                        // operator dismisses this alarm.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            new WMsgBox("ALARM", "91: " + Application.Current.FindResource("A0011").ToString(), true).ShowDialog();
                        });
                        alarmModel.AlarmCode = "91";
                        // The resource key is stored here, not the translated text shown in the
                        // dialog.
                        alarmModel.AlarmMsg = "A0011";
                        break;
                    case 92://条码不在仓库中
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            new WMsgBox("ALARM", "92: " + Application.Current.FindResource("A0012").ToString(), true).ShowDialog();
                        });
                        alarmModel.AlarmCode = "92";
                        alarmModel.AlarmMsg = "A0012";
                        break;
                    case 93://条码已被使用
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            new WMsgBox("ALARM", "93: " + Application.Current.FindResource("A0013").ToString(), true).ShowDialog();
                        });
                        alarmModel.AlarmCode = "93";
                        alarmModel.AlarmMsg = "A0013";
                        break;
                    case 94://超出料仓物料领用时间
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            new WMsgBox("ALARM", "94: " + Application.Current.FindResource("A0014").ToString(), true).ShowDialog();
                        });
                        alarmModel.AlarmCode = "94";
                        alarmModel.AlarmMsg = "A0014";
                        break;
                    // Every result other than 91 to 94 is treated as a valid barcode.
                    default:
                        //4、把条码加入到关联的BUCKET
                        MaterialBarcodeModel materialBarcodeModel = new MaterialBarcodeModel();
                        materialBarcodeModel.Barcode = data;
                        materialBarcodeModel.op1 = UserAuthority.Common.Mtd.UserName;
                        bMainForm.AddBarcodeToBucket(materialBarcodeModel);
                        //5、通知界面投料
                        if (AfterFeedinTanks != null)
                            AfterFeedinTanks();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            new WMsgBox(Application.Current.FindResource("A0047").ToString(), data).ShowDialog();
                        });
                        break;
                }
                #endregion

                //2、插入报警日志表
                if (!string.IsNullOrEmpty(alarmModel.AlarmCode))
                    bMainForm.AddAlarmLog(alarmModel);
            }
            catch { throw; }
        }
    }
}
