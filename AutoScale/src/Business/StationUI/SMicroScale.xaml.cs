/*
 * Declares the state a WPF user control keeps for talking to a PLC. It holds protocol objects,
 * handshakes, monitors and groups, laid out under region comments by direction (PC to PLC and PLC
 * to PC) and by signal: startup, reset, recipe write and read, abnormality and repair, pause and
 * alarm. Every instance field starts null or default, so code using one must assign it first. The
 * one piece of behaviour here is MState. It stores the run state in a dependency property, then,
 * on the button's dispatcher, copies that state into SRealTimeValue.runningState and RunningState
 * and restyles btnStart to match.
 */
using AutoScale.BarcodePrint;
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using DataBackupRestore;
using DeviceService;
using DeviceService.Device;
using System.Data.OleDb;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using Common;
namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// SMicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class SMicroScale : System.Windows.Controls.UserControl
    {
        #region 宣告區域
        MasterMonitor MMReadPLC = null;

        // PC->PLC 啟動
        AutoScale.Business.Common.SystemClass.Group StartupGroup = null;
        MasterNotify MNStartup = null;
        // PC->PLC 換模
        AutoScale.Business.Common.SystemClass.Group ResetGroup = null;
        MasterNotify MNReset = null;
        FatekProtocol FpSystemReset = null;
        // PLC->PC 配方寫入
        DeviceService.Device.Group DownLoadReceiveGroup = null;
        /// <summary>
        /// H_DownLoad, H_UpLoad and H_Abnormal are public, so other classes can reach these
        /// handshakes directly; H_Repair is the only PCRequestHandshake declared here.
        /// </summary>
        public PLCRepuestHandshake H_DownLoad = null;
        FatekProtocol FpDownLoad;
        FatekProtocol FpDownLoadSetValue;
        /// <summary>
        /// One FatekProtocol per recipe parameter; the FormulaUpt fields mirror these names for the
        /// PC to PLC direction.
        /// </summary>
        FatekProtocol FpDownLoadSpeed2, FpDownLoadSpeed3, FpDownLoadInch, FpDownLoadDrop, FpDownLoadOverproof, FpDownLoadON, FpDownLoadOFF;
        AutoScale.Business.Common.SystemClass.Device DownloadDevice = null;
        ReceiveNotify RNDownloadDevice = null;
        // PLC->PC 配方讀取
        DeviceService.Device.Group UpLoadReceiveGroup = null;
        public PLCRepuestHandshake H_UpLoad = null;
        FatekProtocol FpUpLoad;
        FatekProtocol FpUpLoadON, FpUpLoadOFF;
        AutoScale.Business.Common.SystemClass.Device UploadDevice = null;
        ReceiveNotify RNUploadDevice = null;
        // 工重回饋下位
        FatekProtocol FpNextFlag = null;
        FatekProtocol FpRealTimeWeighing = null;
        FatekProtocol FpRealTimeMeasurement = null;
        FatekProtocol FpSystemReady = null;
        FatekProtocol FpFoolProofing = null;
        FatekProtocol FpConnectionStatus = null;
        FatekProtocol FpAlarm = null;
        /// <summary>
        /// Signals here come in ON/OFF pairs, each kept as two separate protocol objects for
        /// setting and for clearing.
        /// </summary>
        FatekProtocol FpPCRest, FpPCUnRest;
        ReadMoreMonitor RMMDownloadSignal_Handshake = null;
        ReadMoreMonitor RMMUploadSignal_Handshake = null;
        // 暫停
        FatekProtocol FpPauseON;
        FatekProtocol FpPauseOFF;

        /// <summary>
        /// PLC系统异常到PC做处理，PC接收到异常号按照之前的方式输出，PC输出完成回复OK给异常进行反馈，PLC收到OK消除异常
        /// </summary>
        DeviceService.Device.Group AbnormalReceiveGroup = null;
        public PLCRepuestHandshake H_Abnormal = null;

        /// <summary>
        /// PC系统异常解除到PLC做处理，PLC接收到异常号按照之前的方式处理，PLC处理完后回复OK给异常进行反馈，PC收到OK消除异常
        /// </summary>
        DeviceService.Device.Group RepairReceiveGroup = null;
        public DeviceService.Handshake.PCRequestHandshake H_Repair = null;
        private AbnormalRepairData ard = null;

        FatekProtocol FpKeepON, FpKeepOFF, FpAutoManual;
        // PC->PLC 配方寫入
        AutoScale.Business.Common.SystemClass.Group FormulaUptGroup = null;
        MasterNotify MNFormulaUpt = null;
        FatekProtocol FpFormulaUptSpeed2, FpFormulaUptSpeed3, FpFormulaUptInch, FpFormulaUptDrop, FpFormulaUptOverproof, FpFormulaScaleFlag;
        // ON OFF
        FatekProtocol FpPCAlarmON;
        FatekProtocol FpPCAlarmOFF;

        /// <summary>
        /// Four separate read monitors are declared, one per PLC condition named in the field.
        /// </summary>
        ReadMonitor RMPLCRest = null;
        ReadMonitor RMPLCRUNNING = null;
        ReadMonitor RMPLCManual = null;
        ReadMonitor RMPLCAuto = null;
        #endregion

        AutoScale.Business.Common.SystemClass.DeviceService deviceService = null;
        AutoScale.Business.Common.SystemClass.PrintBarcode printService = null;
        AutoScale.Business.Common.SystemClass.PrintBarcode printErrorService = null;
        BarcodePrint.Printer barcodePrinter = null;
        ScaleSchedulingNotify ScaleModel = null;

        private string[] strChannelNo;
        /// <summary>
        /// Static, so one array is shared by every SMicroScale instance; a value written through
        /// one control is seen by all the others.
        /// </summary>
        public static int[] ScaleIndex;
        private AbnormalRepairPA WinAr;
        private ManualMode mm;


        /// <summary>
        /// Only assignments through this CLR property run the UI update; bindings, styles or direct
        /// SetValue calls on xStateMachine change the value without running this setter, so
        /// btnStart and RunningState would not follow.
        /// </summary>
        public StateMachine MState
        {
            get
            {
                // Unboxes the stored value; with no default metadata, an unset property yields the
                // enum's zero value.
                return (StateMachine)GetValue(xStateMachine);
            }
            set
            {
                SetValue(xStateMachine, value);
                // Invoke runs synchronously on the button's UI thread, so the caller waits until
                // the restyle finishes.
                btnStart.Dispatcher.Invoke(() =>
                {
                    // Reads back through GetValue instead of using value. With no default case,
                    // any state other than these four leaves the button,
                    // SRealTimeValue.runningState and RunningState unchanged.
                    switch (MState)
                    {
                        // Each case writes the same state to SRealTimeValue.runningState and
                        // RunningState; the order relative to the restyle differs between cases,
                        // but all writes happen inside one dispatcher call.
                        case StateMachine.IDLE:
                            SRealTimeValue.runningState = StateMachine.IDLE;
                            RunningState = StateMachine.IDLE;
                            btnStart.SetResourceReference(System.Windows.Controls.ContentControl.ContentProperty, "W0510");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                            // IDLE shows white text on orange (230, 146, 4); Ready uses white on
                            // dark blue (0, 51, 153).
                            btnStart.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 146, 4));
                            break;
                        case StateMachine.Ready:
                            SRealTimeValue.runningState = StateMachine.Ready;
                            RunningState = StateMachine.Ready;
                            btnStart.SetResourceReference(System.Windows.Controls.ContentControl.ContentProperty, "W0511");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                            btnStart.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 51, 153));
                            break;
                        case StateMachine.RUNNING:
                            btnStart.SetResourceReference(System.Windows.Controls.ContentControl.ContentProperty, "W0512");
                            SRealTimeValue.runningState = StateMachine.RUNNING;
                            RunningState = StateMachine.RUNNING;

                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                            btnStart.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(102, 204, 0));
                            break;
                        // Pause uses the same green background and black text as RUNNING, so only
                        // the W0513 resource content tells the two apart on screen.
                        case StateMachine.Pause:
                            btnStart.SetResourceReference(System.Windows.Controls.ContentControl.ContentProperty, "W0513");
                            SRealTimeValue.runningState = StateMachine.Pause;
                            RunningState = StateMachine.Pause;

                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                            btnStart.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(102, 204, 0));
                            break;
                    }
                });
            }
        }
        /// <summary>
        /// The registered name "MState" matches the CLR property, which XAML and bindings rely on
        /// to find it.
        /// </summary>
        public static readonly DependencyProperty xStateMachine = DependencyProperty.Register("MState", typeof(StateMachine), typeof(SMicroScale));
        /// <summary>
        /// A plain auto-property rather than a dependency property, so assigning it raises no
        /// change notification to bindings.
        /// </summary>
        public MachineNotify MachineRealTime { get; set; }
    }
}
