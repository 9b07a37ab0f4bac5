/*
 * A WPF user control that holds the PLC links for one weighing station and shows its run state on
 * the start button. Its fields group the Fatek protocol commands, device groups and handshakes by
 * purpose: system start and reset, automatic download and upload of weighing data, manual
 * weighing, repair, and formula updates pushed from the PC to the PLC. MState stores the state and
 * then switches the start button's caption and colours on the UI thread. In the same step it
 * copies the state to the static RealTimeValue.runningState and to RunningState, so both stay in
 * step with the button.
 */
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using DeviceService;
using DeviceService.Device;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Timers;
using AutoScale.BLL;
using AutoScale.BarcodePrint;
using Common;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// MicroScale.xaml 的交互逻辑
    /// </summary>
    public partial class MicroScale : UserControl
    {
        #region 全局变量

        //所有的称
        private MasterMonitor MMReadPLC;//读PLC状态

        //系统启动
        private AutoScale.Business.Common.SystemClass.Group StartupGroup, ResetGroup;//系统启动、系统复位
        private MasterNotify MNStartup, MNReset;//系统启动
        private FatekProtocol FpSystemReset;//复位信号

        //自动称重信号接受
        private DeviceService.Device.Group DownLoadReceiveGroup;
        /// <summary>
        /// The download, upload and manual-upload channels each pair a device group with a
        /// PLC-request handshake. These handshake fields are public, so code outside the control
        /// can reach them.
        /// </summary>
        public PLCRepuestHandshake H_DownLoad;
        private FatekProtocol FpDownLoad;
        /// <summary>
        /// The protected setpoint commands can be used by subclasses as well as by this class.
        /// </summary>
        protected FatekProtocol FpDownLoadSetValue, FpDownLoadSpeed2, FpDownLoadSpeed3, FpDownLoadInch, FpDownLoadDrop, FpDownLoadOverproof, FpDownLoadWorkOrder, FpDownLoadBatch;//设定值
        protected FatekProtocol FpDownLoadM_Set, FpDownLoadM_Tolerance, FpDownLoadM_M, FpDownLoadFlag;
        /// <summary>
        /// Paused on and off are two separate command objects, not one command with a parameter.
        /// </summary>
        private FatekProtocol FpDownLoadON, FpDownLoadOFF;//paused
        private AutoScale.Business.Common.SystemClass.Device DownloadDevice;
        private ReceiveNotify RNDownloadDevice;

        //自动称重称重信号上报
        private DeviceService.Device.Group UpLoadReceiveGroup;
        public PLCRepuestHandshake H_UpLoad;
        private FatekProtocol FpUpLoad;
        private FatekProtocol FpUpLoadON, FpUpLoadOFF;//paused
        private FatekProtocol FpNextFlag;
        private AutoScale.Business.Common.SystemClass.Device UploadDevice;
        private ReceiveNotify RNUploadDevice;

        /// <summary>
        /// 手动称重信号上报
        /// </summary>
        protected DeviceService.Device.Group UpLoadReceiveGroup_M;
        public PLCRepuestHandshake H_UpLoad_M;
        /// <summary>
        /// These commands cover the live status values, such as weighing, system ready, connection
        /// and alarm, plus the PC rest and un-rest pair.
        /// </summary>
        private FatekProtocol FpRealTimeWeighing, FpRealTimeMeasurement, FpSystemReady, FpFoolProofing, FpConnectionStatus, FpAlarm, FpPCRest, FpPCUnRest;//实时称重

        //握手信号接受
        private ReadMoreMonitor RMMDownloadSignal_Handshake, RMMUploadSignal_Handshake;//握手接受

        //PLC暂停信号
        private FatekProtocol FpPauseON, FpPauseOFF;//暂停信号

        //维修信号
        private DeviceService.Device.Group AbnormalReceiveGroup;
        public PLCRepuestHandshake H_Abnormal;
        private DeviceService.Device.Group RepairReceiveGroup;
        /// <summary>
        /// The repair channel uses a PC-request handshake type, unlike the PLC-request handshakes
        /// used by the download, upload and abnormal channels.
        /// </summary>
        public DeviceService.Handshake.PCRequestHandshake H_Repair;

        private AbnormalRepairPA WinAr;
        private AbnormalRepairData ard;

        //手动单称
        private FatekProtocol FpKeepON,FpKeepOFF,FpAutoManual;
        private ManualMode mm;

        //上位机实时更新
        private AutoScale.Business.Common.SystemClass.Group  FormulaUptGroup;
        private MasterNotify MNFormulaUpt;
        private FatekProtocol FpFormulaUptSpeed2, FpFormulaUptSpeed3, FpFormulaUptInch, FpFormulaUptDrop, FpFormulaUptOverproof, FpFormulaScaleFlag;

        //上位机发送至PLC有修改公式消息
        private FatekProtocol FpPCAlarmON, FpPCAlarmOFF;

        // PLC暂停到显示模式  读取PLC运行状态
        private ReadMonitor RMPLCRest, RMPLCRUNNING, RMPAUSE,RMPLCManual,RMPLCAuto;

        /// <summary>
        /// 大量数据收集及上传处理（暂存、写边框、生成条码、打印）
        /// </summary>
        protected AutoScale.Business.Common.SystemClass.DeviceService deviceService;

        /// <summary>
        /// 打印任务处理
        /// </summary>
        private PrintBarcode printService, printErrorService;

        /// <summary>
        /// 公司共用的条码打印服务
        /// </summary>
        protected Printer barcodePrinter;
        protected ScaleSchedulingNotify ScaleModel;


        /// <summary>
        /// Writing this property does two things: it stores the state in the control's dependency
        /// property and it redraws the start button.
        /// </summary>
        public StateMachine MState
        {
            get
            {
                return (StateMachine)this.GetValue(xStateMachine);
            }
            set
            {
                // The value is stored before the UI update. This matters because the switch below
                // reads MState back instead of using value.
                this.SetValue(xStateMachine, value);
                // Dispatcher.Invoke runs the update on the button's UI thread and waits for it to
                // finish. So the setter can be called from a non-UI thread, such as a timer
                // callback, and returns only after the button has changed.
                btnStart.Dispatcher.Invoke((Action)(() =>
                {
                    // Each case sets the static RealTimeValue.runningState and the instance
                    // RunningState, and applies a caption from a dynamic resource reference, so
                    // the text follows resource dictionary changes. A state outside these four
                    // cases is stored, but the button and both copies of the state are left
                    // unchanged.
                    switch (MState)
                    {
                        // For IDLE, the button shows white text on orange.
                        case StateMachine.IDLE:
                            AutoScale.Business.Common.SystemClass.RealTimeValue.runningState = StateMachine.IDLE;
                            RunningState = StateMachine.IDLE;
                            btnStart.SetResourceReference(Button.ContentProperty, "W0510");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Colors.Orange);
                            break;
                        // For Ready, the button shows white text on blue.
                        case StateMachine.Ready:
                            AutoScale.Business.Common.SystemClass.RealTimeValue.runningState = StateMachine.Ready;
                            RunningState = StateMachine.Ready;
                            btnStart.SetResourceReference(Button.ContentProperty, "W0511");
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Colors.Blue);
                            break;
                        // For RUNNING, the button shows white text on green.
                        case StateMachine.RUNNING:
                            btnStart.SetResourceReference(Button.ContentProperty, "W0512");
                            AutoScale.Business.Common.SystemClass.RealTimeValue.runningState = StateMachine.RUNNING;
                            RunningState = StateMachine.RUNNING;
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Colors.Green);
                            break;
                        // Pause uses the same green colours as RUNNING. Only the caption resource
                        // tells the two states apart.
                        case StateMachine.Pause:
                            btnStart.SetResourceReference(Button.ContentProperty, "W0513");
                            AutoScale.Business.Common.SystemClass.RealTimeValue.runningState = StateMachine.Pause;
                            RunningState = StateMachine.Pause;
                            btnStart.IsEnabled = true;
                            btnStart.Foreground = new SolidColorBrush(Colors.White);
                            btnStart.Background = new SolidColorBrush(Colors.Green);
                            break;
                     
                    }

                })); 
            }
        }

        /// <summary>
        /// 机台状态通知
        /// </summary>
        public MachineNotify MachineRealTime { get; set; }
        #endregion

        #region Method
        /// <summary>
        /// 管理刷写输出/接收通道ID
        /// </summary>
        private string[] strChannelNo;
        /// <summary>
        /// 增加物理地址偏移量
        /// </summary>
        public static int[] ScaleIndex;

        #endregion
    }
}
