/*
 * Runs a PC-side handshake with a controller over four points of a notify group: Start, Request,
 * Receive and Complete. DeviceAction writes Start and Request ON. The class then waits on
 * HandshakeValue.ValueChange: once all four points are ON it writes Request OFF, and once Receive
 * and Complete drop while Start is still ON it writes Start OFF and raises DeviceActionComplete
 * with "0". Each write runs on its own task and arms a Dountdown first; the write's completion
 * handler stops that countdown, and its elapsed handler repeats the same write. Dispose only stops
 * the three countdowns.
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
    /// 控制器与PC握手
    /// </summary>
    public class PCRequestHandshake : IDisposable
    {

        /// <summary>
        /// Start写入ON
        /// </summary>
        private FatekProtocol FpStartON;
        /// <summary>
        /// Start写入OFF
        /// </summary>
        private FatekProtocol FpStartOFF;
        /// <summary>
        /// Request写入ON
        /// </summary>
        private FatekProtocol FpRequestON;
        /// <summary>
        /// Request写入OFF
        /// </summary>
        private FatekProtocol FpRequestOFF;
        /// <summary>
        /// Require获取
        /// </summary>
        private FatekProtocol FpReceive;
        /// <summary>
        /// Complete写入ON
        /// </summary>
        private FatekProtocol FpComplete;
        /// <summary>
        /// StartRequestON倒计时
        /// </summary>
        private Dountdown dountdown;
        /// <summary>
        /// StartOFF倒计时
        /// </summary>
        private Dountdown dountdownStart;
        /// <summary>
        /// RequestOFF倒计时
        /// </summary>
        private Dountdown dountdownRequest;
        /// <summary>
        /// 握手状态实体类
        /// </summary>
        public HandshakeValue handshakeValue { get; }

        /// <summary>
        /// 通知组配置
        /// </summary>
        private Group NotifyGroup = null;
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
        /// 日志记录
        /// </summary>
        private ArrayList arrLog = new ArrayList();

        /// <summary>
        /// 执行完毕后的回调函数
        /// </summary>
        /// <param name="ActionEventArgs">返回值：0 握手成功 </param>
        public delegate void DeviceActionEventArgs(string ActionEventArgs);
        /// <summary>
        /// Raised with "0" only after Start OFF has been written, the last step of the handshake;
        /// no other value is raised by this class.
        /// </summary>
        public event DeviceActionEventArgs DeviceActionComplete;

        /// <summary>
        /// y控制器与PC握手
        /// </summary>
        /// <param name="NotifyGroup">通知组信息</param>
        /// <param name="IP">通知器IP</param>
        /// <param name="Port">通知器Port</param>
        /// <param name="StationNo">通知器Device</param>
        public PCRequestHandshake(Group NotifyGroup, string IP, string Port, string StationNo)
        {
            this.NotifyGroup = NotifyGroup;
            this.IP = IP;
            this.Port = Port;
            this.StationNo = StationNo;
            // Nothing in this class sets the point states of handshakeValue; it only reacts to
            // their changes through ValueChange.
            handshakeValue = new HandshakeValue();
            handshakeValue.ValueChange += HandshakeValue_ValueChange;
            // Each write step has its own FatekProtocol, so its WriteSeriesDataComplete handler
            // knows which step finished and which countdown to stop.
            FpStartON = new FatekProtocol();
            ((FatekProtocolYH)FpStartON).WriteSeriesDataComplete += FpStartON_WriteSeriesDataComplete;
            FpStartOFF = new FatekProtocol();
            ((FatekProtocolYH)FpStartOFF).WriteSeriesDataComplete += FpStartOFF_WriteSeriesDataComplete;
            FpRequestOFF = new FatekProtocol();
            ((FatekProtocolYH)FpRequestOFF).WriteSeriesDataComplete += FpRequestOFF_WriteSeriesDataComplete;
            // One countdown per write step; each elapsed handler logs a timeout and retries only
            // its own step.
            dountdown = new Dountdown(3);
            dountdown.TimeElapsedComplete += Dountdown_TimeElapsedComplete;
            dountdownStart = new Dountdown(3);
            dountdownStart.TimeElapsedComplete += DountdownStart_TimeElapsedComplete;
            dountdownRequest = new Dountdown(3);
            dountdownRequest.TimeElapsedComplete += DountdownRequest_TimeElapsedComplete;
        }

        /// <summary>
        /// 视觉系统握手 发起握手请求
        /// </summary>
        public void DeviceAction()
        {
            try
            {
                // The group must hold at least four devices, one per handshake point; a smaller or
                // missing device list only logs a configuration error.
                if (NotifyGroup != null && NotifyGroup.listDevices != null && NotifyGroup.listDevices.Count >= 4)
                {
                    // While Start and Request are both ON, no write is issued, so calling
                    // DeviceAction again mid-handshake does not rewrite them.
                    if (handshakeValue.Start && handshakeValue.Request)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start Request 当前状态为ON 不执行Start Request ON写入"));
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start ON"));
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                        StartRequestON();
                    }
                }
                else
                {
                    // When NotifyGroup itself is null, reading its Name here throws, and the catch
                    // below logs that exception instead of this message.
                    arrLog = new ArrayList();
                    arrLog.Add(NotifyGroup.Name + "=>点位配置错误");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// Start Request写入ON
        /// </summary>
        private void StartRequestON()
        {
            try
            {

                // The write runs on a separate task, so DeviceAction returns before the PLC
                // answers; the outcome arrives through FpStartON's completion handler or through
                // the countdown.
                Task taskStartRequestON = new Task(() =>
                {
                    try
                    {
                        // The write sends two consecutive values of 1 starting at this device's
                        // address. If no device is titled "Start", FirstOrDefault gives null and
                        // reading IO_Address throws, which is logged below. The countdown was
                        // already started just before the write, so it is left armed and its
                        // elapsed handler can call StartRequestON again.
                        SystemClass.Device notifyDevice = NotifyGroup.listDevices.Where(t => t.Title == "Start").FirstOrDefault();
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start Request  开始写入ON"));
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                        //开启倒计时
                        dountdown.Start(11);
                        ((FatekProtocolYH)FpStartON).WriteSeriesData(IP, int.Parse(Port), StationNo, CommandCode.RW, notifyDevice.IO_Address, new string[] { "1", "1" });
                    }
                    catch (Exception ex)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
                    }
                });
                taskStartRequestON.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// Request写入OFF
        /// </summary>
        private void RequestOFF()
        {
            try
            {

                // Same pattern as StartRequestON, but it targets the device titled "Request",
                // writes a single 0 and arms dountdownRequest.
                Task taskRequestOFF = new Task(() =>
                {
                    try
                    {
                        SystemClass.Device notifyDevice = NotifyGroup.listDevices.Where(t => t.Title == "Request").FirstOrDefault();
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Request  开始写入OFF"));
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                        //开启倒计时
                        dountdownRequest.Start(20);
                        ((FatekProtocolYH)FpRequestOFF).WriteSeriesData(IP, int.Parse(Port), StationNo, CommandCode.RW, notifyDevice.IO_Address, new string[] { "0" });
                    }
                    catch (Exception ex)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
                    }
                });
                taskRequestOFF.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// Start写入OFF
        /// </summary>
        private void StartOFF()
        {
            try
            {
                // Writes a single 0 to the "Start" device's address and arms dountdownStart;
                // success of this write is the only path that raises DeviceActionComplete.
                Task taskStart = new Task(() =>
                {
                    try
                    {
                        SystemClass.Device notifyDevice = NotifyGroup.listDevices.Where(t => t.Title == "Start").FirstOrDefault();
                        ArrayList arrLog = new ArrayList();
                        arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start Request  开始写入OFF"));
                        global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                        //开启倒计时
                        dountdownStart.Start(10);
                        ((FatekProtocolYH)FpStartOFF).WriteSeriesData(IP, int.Parse(Port), StationNo, CommandCode.RW, notifyDevice.IO_Address, new string[] { "0" });
                    }
                    catch (Exception ex)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
                    }

                });
                taskStart.Start();

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// StartRequestON倒计时时间到触发，重试StartRequestON操作
        /// </summary>
        /// <param name="ActionEventArgs">图册回调值</param>
        private void Dountdown_TimeElapsedComplete(object[] ActionEventArgs)
        {
            // No retry limit is kept: each timeout calls StartRequestON, which arms the countdown
            // again before writing.
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start Request 写入ON 超时"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                //重试
                StartRequestON();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// RequestOFF倒计时时间到触发，重试RequestOFF操作
        /// </summary>
        /// <param name="ActionEventArgs">图册回调值</param>
        private void DountdownRequest_TimeElapsedComplete(object[] ActionEventArgs)
        {
            // Same retry pattern for Request OFF; RequestOFF arms dountdownRequest again on each
            // attempt.
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Request 写入OFF 超时"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                //重试
                RequestOFF();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// StartOFF倒计时时间到触发，重试StartOFF操作
        /// </summary>
        /// <param name="ActionEventArgs">图册回调值</param>
        private void DountdownStart_TimeElapsedComplete(object[] ActionEventArgs)
        {
            // Same retry pattern for Start OFF; StartOFF arms dountdownStart again on each
            // attempt.
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start 写入OFF 超时"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                //重试
                StartOFF();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// StartON写入成功
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="pointValue">写入值</param>
        private void FpStartON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Stopping the countdown ends the retries for this step. This handler does not move
            // the handshake on; that waits for the controller to report Receive and Complete
            // through ValueChange.
            try
            {
                //关闭倒计时
                dountdown.Stop();
                ArrayList arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start Request 写入ON 成功"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// RequestOFF写入成功
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="pointValue">写入值</param>
        private void FpRequestOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Ends the Request OFF retries; the next step is again driven by ValueChange, when
                // the controller clears Receive and Complete.
                dountdownRequest.Stop();
                ArrayList arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Request 写入OFF 成功"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// StartOFF写入成功
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="pointValue">写入值</param>
        private void FpStartOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                dountdownStart.Stop();
                ArrayList arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start 写入OFF 成功"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                // The null-conditional call lets a handshake with no subscriber still finish
                // without error.
                DeviceActionComplete?.Invoke("0");
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }

        /// <summary>
        /// 有点位状态发生了变化
        /// </summary>
        /// <param name="AttributeIndex">点位值索引</param>
        /// <param name="Value">点位值</param>
        private void HandshakeValue_ValueChange(int AttributeIndex, bool Value)
        {
            // In the log text, AttributeIndex 1 to 4 maps to Start, Request, Receive and Complete;
            // any other index logs an empty name.
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add(NotifyGroup.Name + "=>" + string.Format("{0}值{1}", AttributeIndex == 1 ? "Start" : (AttributeIndex == 2 ? "Request" : AttributeIndex == 3 ? "Receive" : AttributeIndex == 4 ? "Complete" : ""), Value));
                arrLog.Add(NotifyGroup.Name + "=>" + string.Format("Start{0}, Request:{1}, Receive:{2}, Complete:{3}", handshakeValue.Start, handshakeValue.Request, handshakeValue.Receive, handshakeValue.Complete));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.PlcCommLog);
                //回调OFF
                if (handshakeValue.Start && handshakeValue.Request && handshakeValue.Receive && handshakeValue.Complete && Value)
                {
                    // Fires when the change is to ON and all four points are ON, meaning the
                    // controller has answered with Receive and Complete. Every later ON change in
                    // that state writes Request OFF again.
                    RequestOFF();
                }
                else if ((AttributeIndex == 3 || AttributeIndex == 4) && (handshakeValue.Start && !handshakeValue.Receive && !handshakeValue.Complete) && !Value)
                {
                    // Fires only when Receive or Complete changes to OFF, Start is still ON and
                    // both are now OFF; Request is not checked. For example, if Receive drops
                    // first, Complete is still ON and nothing happens; when Complete drops next,
                    // StartOFF runs.
                    StartOFF();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.NormalWarning);
            }
        }
        /// <summary>
        /// Stops only the three countdowns; event subscriptions and any write task already running
        /// are left as they are.
        /// </summary>
        public void Dispose()
        {
            dountdown.Stop();
            dountdownRequest.Stop();
            dountdownStart.Stop();
        }
    }
}
