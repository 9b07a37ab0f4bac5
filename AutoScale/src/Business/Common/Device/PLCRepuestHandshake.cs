/*
 * Drives the handshake between a weighing station and a Fatek PLC. It forces the station's
 * "Receive" output bit on or off over the network. It retries that write each time a countdown
 * expires before the write reports completion. It also turns changes of the Start, Request,
 * Receive and Complete signals into events for the caller. GetRequestOFF and the value-change
 * handler share the RequestOFFBack flag: if Request is still high at the call, the request-cleared
 * event is deferred until the signals show Request dropped while Start, Receive and Complete are
 * high.
 */
using Common;
using DeviceService;
using DeviceService.Device;
using DeviceService.NetWork;
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;

namespace AutoScale.Business.Common.Device
{
    /// <summary> PLC  握手信号 </summary>
    public class PLCRepuestHandshake
    {
        /// <summary> 启动计时 </summary>
        Dountdown dountdown;

        /// <summary>
        /// Separate protocol objects carry the ON and OFF writes, so each WriteSeriesDataComplete
        /// handler knows which direction finished without inspecting its arguments.
        /// </summary>
        FatekProtocol FpReceiveON;
        FatekProtocol FpReceiveOFF;

        #region 委托(事件)
        /// <summary> 工作完成委托 ==> 参数:是否确认完成  true:完成判定 false:未完成判定 如果是已完成 执行表单刷新界面 </summary>
        public event DeviceActionEventArgs DeviceActionComplete;
        /// <summary> 请求磅站编号信号清0</summary>
        public event DeviceActionEventArgs RequestActionComplete;

        /// <summary> 到达时候 通知车牌字符集识别完成</summary>
        public event DeviceActionEventArgs ReceiveActionStart;

        /// <summary> 对接完成的时候 通知允许刷卡</summary>
        public event DeviceActionEventArgs ReceiveActionComplete;

        /// <summary>
        /// Every event in this class passes the string "0" as its argument.
        /// </summary>
        public delegate void DeviceActionEventArgs(object ActionEventArgs);
        #endregion

        /// <summary> PLC 组 </summary>
        Group NotifyGroup = null;
        /// <summary> 组名 </summary>
        string GroupName = "";
        /// <summary> IP </summary>
        string IP = "";
        /// <summary> Port </summary>
        int Port = 500;
        /// <summary> 站号 </summary>
        string StationNo = "";

        /// <summary> 握手信号 获取 设置 实体 </summary>
        public HandshakeValue handshakeValue { get; }
        /// <summary> PLC 启动 / 请求 信号, 由读取的 PLC 位写入 </summary>
        public bool Start { get { return handshakeValue.Start; } set { handshakeValue.Start = value; } }
        /// <summary>
        /// Both properties read and write through to handshakeValue, so this Request is the same
        /// flag that GetRequestOFF and the change handler test.
        /// </summary>
        public bool Request { get { return handshakeValue.Request; } set { handshakeValue.Request = value; } }
        ArrayList arrLog = new ArrayList();

        /// <summary>
        /// Set by GetRequestOFF when Request was still high, meaning RequestActionComplete is owed
        /// once the PLC drops Request.
        /// </summary>
        bool RequestOFFBack = false;

        public PLCRepuestHandshake(Group NotifyGroup, string GroupName, string IP, int Port, string StationNo)
        {
            try
            {
                this.NotifyGroup = NotifyGroup;
                this.IP = IP;
                this.Port = Port;
                this.StationNo = StationNo;
                this.GroupName = GroupName;

                handshakeValue = new HandshakeValue();
                // Every Start, Request, Receive or Complete change reported by handshakeValue is
                // routed to HandshakeValue_ValueChange.
                handshakeValue.ValueChange += new HandshakeValue.ValueChangeEventArgs(HandshakeValue_ValueChange);

                FpReceiveON = new FatekProtocol();
                ((FatekProtocolYH)FpReceiveON).WriteSeriesDataComplete += FpReceiveON_WriteSeriesDataComplete;
                FpReceiveOFF = new FatekProtocol();
                ((FatekProtocolYH)FpReceiveOFF).WriteSeriesDataComplete += FpReceiveOFF_WriteSeriesDataComplete;

                // One countdown is shared by the ON and OFF writes. Whichever write completes
                // stops it, and its expiry handler picks the write to retry from the number passed
                // to Start.
                dountdown = new Dountdown(30);
                dountdown.TimeElapsedComplete += Dountdown_TimeElapsedComplete;

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }

        }

        /// <summary> 调用 OK按钮或自动到达确认 到达过磅 提升信号 为开始过磅 开始那个callback</summary>
        public void ReceiveONAction()
        {
            try
            {
                //启动30 秒计时
                dountdown.Start(31);

                // The 31 passed to Start above marks this as the ON write. If the countdown
                // expires before FpReceiveON reports completion, Dountdown_TimeElapsedComplete
                // matches 31 and calls this method again, restarting the countdown.
                Task task = new Task(() =>
                {
                    try
                    {
                        // Takes the first device titled "Receive" in the group. If there is none,
                        // dev is null and the next line throws; that is only logged here, while
                        // the running countdown later triggers a retry.
                        DeviceService.Device.Device dev = NotifyGroup.listDevices.Where(t => t.Title == "Receive").FirstOrDefault();
                        ((FatekProtocolYH)FpReceiveON).WriteSeriesData(IP, Port, StationNo, CommandCode.Force_Set_Bit, dev.IO_Address, new string[] { "1", "1" });  //通多Y口写true
                        
                        ArrayList LogList = new ArrayList();
                        // This logs only that the write was sent; success is logged by
                        // FpReceiveON_WriteSeriesDataComplete.
                        LogList.Add(GroupName + $"=>Receive Complete  开始写入ON");
                        global::Common.Log.GetIns().WriteReadmeLog(LogList, Log.LogType.Device, GroupName);
                    }
                    catch (Exception ex)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex);
                    }
                });

                // The PLC write runs on a thread-pool task, so the method returns before the write
                // is sent, and failures inside are logged by the inner catch rather than thrown to
                // the caller.
                task.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary> 调用 OK按钮或自动到达确认 到达过磅 提升信号 为正在过磅 开始那个callback</summary>
        public void ReceiveOFFAction()
        {
            try
            {
                //启动30 秒计时
                dountdown.Start(30);

                // Same flow as ReceiveONAction, but tagged 30 and writing "0" to the Receive bit
                // through FpReceiveOFF. Its completion raises ReceiveActionComplete instead of
                // ReceiveActionStart.
                Task task = new Task(() =>
                {
                    try
                    {
                        DeviceService.Device.Device dev = NotifyGroup.listDevices.Where(t => t.Title == "Receive").FirstOrDefault();
                        ((FatekProtocolYH)FpReceiveOFF).WriteSeriesData(IP, Port, StationNo, CommandCode.Force_Set_Bit, dev.IO_Address, new string[] { "0", "0" });
                        
                        ArrayList LogList = new ArrayList();
                        LogList.Add(GroupName + $"=>Receive Complete 开始写入OFF");
                        global::Common.Log.GetIns().WriteReadmeLog(LogList, Log.LogType.Device, GroupName);
                    }
                    catch (Exception ex)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex);
                    }
                });

                task.Start();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary> 获取请求停止标志</summary>
        public void GetRequestOFF()
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                arrLog.Add(GroupName + $"=>开始 获取 GetRequestOFF"); global::Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device, GroupName);

                // If the PLC still shows Request high, the clear cannot be confirmed yet. The flag
                // is set, and HandshakeValue_ValueChange raises RequestActionComplete once Request
                // drops while Start, Receive and Complete are high.
                if (handshakeValue.Request)
                {
                    RequestOFFBack = true;
                }
                else
                {
                    // Request is already low, so any pending deferral is cancelled and the event
                    // is raised right away.
                    RequestOFFBack = false;

                    if (RequestActionComplete != null)
                    {
                        // Subscribers run on a BackgroundWorker, so the caller is not blocked by
                        // them; with no subscriber, nothing is raised at all.
                        using (System.ComponentModel.BackgroundWorker bgw = new System.ComponentModel.BackgroundWorker())
                        {
                            bgw.DoWork += (send, args) =>
                            {
                                try
                                {
                                    arrLog = new ArrayList();
                                    arrLog.Add(GroupName + $"=>Get Request OFF Complete"); global::Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device, GroupName);

                                    RequestActionComplete("0");
                                }
                                catch (Exception ex)
                                {
                                    global::Common.Log.GetIns().WriteErrorLog(ex);
                                }
                            };
                            bgw.RunWorkerCompleted += (send, args) =>
                            {
                                bgw.Dispose();
                            };
                            bgw.RunWorkerAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }
        #region 事件
        private void FpReceiveON_WriteSeriesDataComplete(object sender, System.Collections.Generic.Dictionary<string, string> pointValue)
        {
            try
            {
                // Stopping the shared countdown here is what ends the retry loop started by
                // ReceiveONAction.
                dountdown.Stop();

                ArrayList LogList = new ArrayList();
                LogList.Add(GroupName + $"=>Receive Complete 写入ON 成功");
                global::Common.Log.GetIns().WriteReadmeLog(LogList, Log.LogType.Device, GroupName);

                // Tells subscribers the Receive bit has been written on.
                ReceiveActionStart?.Invoke("0");
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void FpReceiveOFF_WriteSeriesDataComplete(object sender, System.Collections.Generic.Dictionary<string, string> pointValue)
        {
            try
            {
                // Stops the same countdown that ReceiveOFFAction started, ending its retries.
                dountdown.Stop();

                ArrayList LogList = new ArrayList();
                LogList.Add(GroupName + $"=>Receive Complete 写入OFF 成功");
                global::Common.Log.GetIns().WriteReadmeLog(LogList, Log.LogType.Device, GroupName);
                
                // Raised only after the OFF write is confirmed by the protocol.
                ReceiveActionComplete?.Invoke("0");
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        #region 倒计时终了
        private void Dountdown_TimeElapsedComplete(object[] ActionEventArgs)
        {
            try
            {
                // The first element is compared with the values 31 and 30 that ReceiveONAction and
                // ReceiveOFFAction pass to dountdown.Start. Any other value, or an empty array,
                // does nothing.
                if (ActionEventArgs.Count() > 0)
                {
                    switch ((int)ActionEventArgs[0])
                    {
                        case 31:
                             { ArrayList LogList = new ArrayList();
                        LogList.Add(GroupName + $"=>Receive Complete 写入ON 超时");
                        global::Common.Log.GetIns().WriteReadmeLog(LogList, Log.LogType.Device, GroupName);}

                            // Retrying re-sends the write and restarts the countdown, so this
                            // repeats on every timeout until a write completes.
                            ReceiveONAction();
                            break;
                        case 30:
                             { ArrayList LogList1 = new ArrayList();
                        LogList1.Add(GroupName + $"=>Receive Complete 写入OFF 超时");
                        global::Common.Log.GetIns().WriteReadmeLog(LogList1, Log.LogType.Device, GroupName); }

                            // Same retry loop for the OFF write, repeating until FpReceiveOFF
                            // reports completion.
                            ReceiveOFFAction();
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        private void HandshakeValue_ValueChange(int AttributeIndex, bool Value)
        {
            try
            {
                ArrayList arrLog = new ArrayList();
                // Index 1 to 4 maps to Start, Request, Receive and Complete for the log; any other
                // index logs an empty name.
                arrLog.Add(GroupName + $"=>{(AttributeIndex == 1 ? "Start" : AttributeIndex == 2 ? "Request" : AttributeIndex == 3 ? "Receive" : AttributeIndex == 4 ? "Complete" : "")}值{Value}");
                arrLog.Add(GroupName + $"=>Start{handshakeValue.Start}, Request:{handshakeValue.Request}, Receive:{handshakeValue.Receive}, Complete:{handshakeValue.Complete}");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device, GroupName);

                // DeviceActionComplete fires on a rising edge of Start or Request once both are
                // high. For example, with Start already true, Request going from false to true
                // fires it, but Start going true while Request is false does not. Falling edges
                // and Receive or Complete changes never fire it here.
                if ((AttributeIndex == 1 || AttributeIndex == 2) & Value)
                {
                    if (handshakeValue.Start && handshakeValue.Request)
                    {
                        DeviceActionComplete?.Invoke("0");
                    }
                }

                //发生信号切断
                if (handshakeValue.Start && !handshakeValue.Request && handshakeValue.Receive && handshakeValue.Complete)
                {
                    // Only a deferral set by GetRequestOFF lets this fire. The flag is cleared
                    // first, so the same signal state reported again does not raise the event
                    // twice.
                    if (RequestOFFBack)
                    {
                        RequestOFFBack = false;

                        if (RequestActionComplete != null)
                        {
                            // Unlike the immediate path in GetRequestOFF, this raises the event
                            // synchronously on the thread that reported the change.
                            RequestActionComplete("0");
                            arrLog = new ArrayList();
                            arrLog.Add(GroupName + $"=>Change Request OFF Complete"); global::Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Device, GroupName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        #endregion
    }
}
