/*
 * Waits for a single PLC point to reach an expected value. DeviceAction starts a task that reads
 * NotifyDevice's address every 100 ms and blocks the caller until the read handler sees the value
 * equal PointValue. The handler then sets isReceive and raises DeviceActionComplete with "0". With
 * no NotifyDevice, DeviceAction raises "1" at once instead. InitLoad also sets isReceive, which
 * ends a wait in progress without raising the event.
 */
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoScale.Business.Common.SystemClass;
using Common;
namespace AutoScale.Business.Common.Device
{
    /// <summary>
    /// 通知接收
    /// </summary>
    public class ReceiveNotify
    {
        /// <summary>
        /// Require获取
        /// </summary>
        private FatekProtocol FpReceive;

        /// <summary>
        /// 通知接收设备配置
        /// </summary>
        private SystemClass.Device NotifyDevice = null;
        /// <summary>
        /// 服务IP
        /// </summary>
        private string IP = "";
        /// <summary>
        /// 端口
        /// </summary>
        private string Port = "";
        /// <summary>
        /// 站号
        /// </summary>
        private string StationNo = "";
        /// <summary>
        /// 读值判断
        /// </summary>
        private string PointValue = "0";
        /// <summary>
        /// 日志记录
        /// </summary>
        private ArrayList arrLog = new ArrayList();

        /// <summary>
        /// 执行完毕后的回调函数
        /// </summary>
        /// <param name="ActionEventArgs">返回值：: 0 接收成功 1 未配置通知设备</param>
        public delegate void DeviceActionEventArgs(string ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;

        /// <summary>
        /// 初始化通知接收的配置
        /// </summary>
        /// <param name="NotifyDevice">通知接收设备配置</param>
        /// <param name="IP">块服务器IP</param>
        /// <param name="Port">端口</param>
        /// <param name="StationNo">站号</param>
        /// <param name="PointValue">读值判断</param>
        public ReceiveNotify(SystemClass.Device NotifyDevice, string IP, string Port, string StationNo, string PointValue)
        {
            this.NotifyDevice = NotifyDevice;
            this.IP = IP;
            this.Port = Port;
            this.StationNo = StationNo;
            // Compared as text with the first value of each read result, so it must be written
            // exactly as the read returns it.
            this.PointValue = PointValue;
            FpReceive = new FatekProtocol();
            ((FatekProtocolYH)FpReceive).ReadSeriesDataComplete += FpReceive_ReadSeriesDataComplete;
        }

        /// <summary>
        /// 发起通知接收
        /// </summary>
        public void DeviceAction()
        {
            try
            {
                if (NotifyDevice != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(NotifyDevice.Title + "=>" + string.Format("Start"));
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                    GetReceiveON();
                }
                else
                {
                    // Invoked without a null check, so with no subscriber this throws, and the
                    // catch below only logs it.
                    DeviceActionComplete.Invoke("1");
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void InitLoad()
        {
            isReceive = true;
        }
        /// <summary>
        /// 获取Require ON
        /// </summary>
        private void GetReceiveON()
        {
            try
            {
                // Cleared before the task starts, so the loop runs until the read handler or
                // InitLoad sets it again.
                isReceive = false;
                //对象实例化
                using (Task taskReceive = new Task(() =>
                {

                    while (true)
                    {
                        // Checked at the top of each pass, so the loop ends on the pass after the
                        // handler or InitLoad sets the flag.
                        if (isReceive) break;

                        ((FatekProtocolYH)FpReceive).ReadSeriesData(IP, int.Parse(Port), StationNo, CommandCode.RR, NotifyDevice.IO_Address, 1);
                        System.Threading.Thread.Sleep(100);
                    }

                }))
                {
                    taskReceive.Start();
                    // Blocks the thread that called DeviceAction until the loop ends. There is no
                    // timeout, so a point that never reaches PointValue keeps the caller waiting
                    // until InitLoad is called.
                    taskReceive.Wait();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }
        /// <summary>
        /// Starts true, meaning no wait is running; GetReceiveON sets it false for the duration of
        /// a wait.
        /// </summary>
        private bool  isReceive = true;
        /// <summary>
        /// Require读取成功，主动停止线程
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="pointValue">读值</param>
        private void FpReceive_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue.Count > 0)
            {
                if (pointValue[pointValue.First().Key] == PointValue)
                {
                   
                    // Only the first matching read raises the event; later reads already in flight
                    // that also match are ignored.
                    if (!isReceive)
                    {
                        isReceive = true;
                        arrLog = new ArrayList();
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                        DeviceActionComplete.Invoke("0");
                    }
                }
            }
        }
    }
}
