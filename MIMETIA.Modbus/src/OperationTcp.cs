/*
 * Polls a Modbus TCP device from a dedicated thread and builds, sends and matches request frames
 * for it. The constructor creates a NetTCPClientEx<Node>, subscribes to its NetComplete event and
 * starts RWBitRegsiterThread. That thread calls OperationRW at the start of each request cycle and
 * counts ScanRate intervals against RequestTimeout. The Send* overrides turn a list of Node items
 * into one frame through the base Read, WriteBits, WriteRegsiters and MBAP helpers, then pass it
 * to netTcpClient.Send with a NetCallback holding copies of the covered nodes. Replies reach
 * NetTcpClient_NetComplete, which runs under DeviceItem.lockAOperation, checks transaction and
 * station bytes against the sent frame, hands the payload to IndParsingCode and stops duROW
 * through TimeOutStop. DeviceItem.OperationFlag[0] keeps the loop alive, and OperationFlag[1]
 * gates most of the trace logging.
 */
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MIMETIA.Interface.Helper;

namespace MIMETIA.Modbus
{
    /// <summary>
    /// Modbus TCP flavour of Operation. Its settings all come from DeviceItem: ScanRate and
    /// RequestTimeout pace the polling loop, CoilLength and RegsiterLength cap read requests,
    /// Format fixes the byte order of register writes, and lockAOperation serialises reply handling
    /// with any other code that takes the same lock.
    /// </summary>
    public class OperationTcp : Operation
    {
        private Task tRealTime;
        /// <summary>
        /// Builds the transport and starts polling only when DeviceItem is not null; otherwise
        /// netTcpClient and threadRW stay unset. The NetComplete handler is attached before the
        /// thread starts, so a request issued on the thread's first pass already has a subscriber
        /// for its reply.
        /// </summary>
        public OperationTcp(Device DeviceItem) : base(DeviceItem)
        {
            // Any failure during setup is logged as E_IMPORTANT and swallowed, and the constructor
            // still returns the object.
            try
            {
                if (this.DeviceItem != null)
                {
                    #region 初始化网络连接

                    netTcpClient = new NetTCPClientEx<Node>();
                    netTcpClient.NetComplete += new NetTCPClientEx<Node>.NetRespondHandler(NetTcpClient_NetComplete);

                    #endregion 初始化网络连接

                    // Start() is called without an argument, so RWBitRegsiterThread receives null
                    // for Value. The thread keeps the default foreground setting, so it keeps the
                    // process alive until OperationFlag[0] turns false or the loop exits through
                    // its outer catch.
                    threadRW = new Thread(new ParameterizedThreadStart(RWBitRegsiterThread));
                    threadRW.Start();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_IMPORTANT);
            }
        }

        #region 方法

        /// <summary>
        /// Writes a trace line naming duName and duROW's current function code, and only while
        /// OperationFlag[1] is set. It changes no counter and does not touch the connection, so it
        /// stays separate from the counting and re-enabling done by RWBitRegsiterThread and
        /// TimeElapsedComplete.
        /// </summary>
        protected override void DuROW_TimeElapsedComplete(string duName, bool result)
        {
            try
            {
                // Count() > 1 is tested before the index, so a one-element OperationFlag cannot
                // throw here; every trace log in this class uses the same guard.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList fi = new ArrayList();
                    fi.Add(string.Format("{0}:超时,{1}", duName, duROW.FunctionCode.ToString()));
                    // Timeout traces go to a log named from DeviceItem.Name and DeviceNo plus the
                    // suffix TimeOut, kept apart from the Send trace log.
                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut"), null);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_IMPORTANT);
            }
        }

        /// <summary>
        /// Runs on the polling thread once per detected timeout, after TimeOutTimes has already
        /// been incremented. Every new request cycle clears TimeOutTimes, so the counter only
        /// climbs while netTcpClient stays disabled. On the sixth such timeout in a row,
        /// TimeOutTimes is 6, which is greater than 5, and the client is enabled again so polling
        /// can resume.
        /// </summary>
        private void TimeElapsedComplete()
        {
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList fi = new ArrayList();
                    // Placeholder {2} takes ExecuteCount and {0} takes FunctionCode. {1} takes the
                    // second entry of the OperationFlag member (not DeviceItem.OperationFlag) when
                    // that member has more than one entry, otherwise 0.
                    fi.Add(string.Format(" 状态{2}:超时,{0},站号{1}", FunctionCode.ToString(), (OperationFlag?.Count() > 1 ? OperationFlag[1] : 0), ExecuteCount));
                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut"), null);
                }
                if (TimeOutTimes > 5)
                {
                    // With Enabled true again, the next pass that finds ExecuteCount at 0 calls
                    // OperationRW and clears TimeOutTimes. Worked pace: with ScanRate 100 and
                    // RequestTimeout 1000, each timeout takes about 1.1 s of sleep, so roughly 6.6
                    // s pass with the client disabled before this line runs.
                    netTcpClient.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_IMPORTANT);
            }
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="Value"></param>
        protected virtual void RWBitRegsiterThread(object Value)
        {
            // The outer try catches whatever escapes the per-pass try. Examples are reading a null
            // DeviceItem.OperationFlag in the loop condition or passing an invalid value to
            // Thread.Sleep. In that case the thread logs once and ends for good.
            try
            {
                // OperationFlag[0] is the run switch. The loop continues while it is true, and
                // clearing it, or emptying the array, ends the thread after the current pass and
                // its sleep.
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    try
                    {
                        // Per-pass trace of ExecuteCount, netTcpClient.Enabled and TimeOutTimes,
                        // written to the Send_RW log when OperationFlag[1] is set. It adds one
                        // entry every ScanRate, so this is the busiest log of the class.
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList fi = new ArrayList();
                            fi.Add(string.Format("ExecuteCount:{0},&& netTcpClient.Enabled{1},TimeOutTimes{2}", ExecuteCount, netTcpClient.Enabled, TimeOutTimes));
                            Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send_RW"), null);
                        }
                        // ExecuteCount counts ScanRate intervals since the current request cycle
                        // began. At 0 with the client enabled, a new cycle starts: TimeOutTimes is
                        // cleared and OperationRW issues the request. At 0 with the client
                        // disabled, neither branch fires, because 0 is never above a non-negative
                        // RequestTimeout, so counting just continues toward the next timeout.
                        if (ExecuteCount == 0 && netTcpClient.Enabled)
                        {
                            TimeOutTimes = 0;
                            OperationRW();
                        }
                        else if ((ExecuteCount * DeviceItem.ScanRate) > DeviceItem.RequestTimeout)
                        {
                            // Elapsed time is estimated as ExecuteCount times ScanRate, in
                            // milliseconds, because ScanRate is what Thread.Sleep receives.
                            // Example with ScanRate 100 and RequestTimeout 1000: counts 1 to 10
                            // give at most 1000, which is not greater, and count 11 gives 1100.
                            // The timeout therefore fires after eleven sleeps, about 1.1 s.
                            TimeOutTimes++;
                            TimeElapsedComplete();
                            // Setting -1 makes the increment below land on 0. That skips the sleep
                            // and lets the very next pass start a fresh cycle. Within this class,
                            // this is the only path that brings ExecuteCount back to 0.
                            ExecuteCount = -1;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing pass is logged and the loop carries on. The increment below
                        // still runs, so a pass whose OperationRW throws still moves the count
                        // toward a timeout.
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.E_IMPORTANT);
                    }
                    ExecuteCount += 1;
                    // Right after a timeout reset the count is 0 and the sleep is skipped, so the
                    // retry is issued at once instead of one ScanRate later.
                    if (ExecuteCount != 0)
                    {
                        // Thread.Sleep takes milliseconds. A ScanRate of 0 only yields the time
                        // slice, -1 blocks this thread indefinitely, and any other negative value
                        // throws, which the outer catch turns into the end of the thread.
                        Thread.Sleep(DeviceItem.ScanRate);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_IMPORTANT);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Called by the polling loop at the start of each request cycle, and only when
        /// ExecuteCount is 0 and netTcpClient.Enabled is true.
        /// </summary>
        internal override void OperationRW()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        #region 调度

        #region 读功能码

        /// <summary>
        /// 编译发送协议,读取线圈
        /// sort是事务标识符
        /// </summary>
        protected override void SendReadCoil(List<Node> Nodes, byte Sort, byte Station)
        {
            // Builds one read-coils request for Nodes on station Station, tagged with Sort, and
            // hands it to netTcpClient together with a callback that describes the request. The
            // three other read methods below follow the same steps with a different function code,
            // memory area and length limit.
            try
            {
                int maxAddr = 0;
                int startAddress, adderNumber, sendlength = 0;
                // The base Read helper builds the request body for these Nodes, bounded by
                // DeviceItem.CoilLength. Through its out parameters it reports the start address,
                // the highest AddressNumber it covers (maxAddr), the value stored as the
                // callback's Length (adderNumber) and sendlength, and these values shape the
                // callback below.
                byte[] bytes = Read(FCodeEnum.ReadCoil, Nodes, out startAddress, out maxAddr, out adderNumber, out sendlength, Station, DeviceItem.CoilLength);
                // The reply buffer is sendlength plus 9. Nine is the fixed part of a Modbus TCP
                // read reply: the 7-byte MBAP header, the function code and the byte count.
                sendlength += 9;
                // MBAP adds the Modbus TCP header to the body. NetTcpClient_NetComplete later
                // pairs the reply with this frame by comparing index 1 (transaction identifier)
                // and index 6 (unit identifier) of both frames.
                byte[] bytesend = MBAP(FCodeEnum.ReadCoil, bytes, Sort);
                // The callback goes to netTcpClient.Send along with the frame and arrives again as
                // the netCallback argument of NetTcpClient_NetComplete. It holds the function
                // code, the length, the reply buffer, the start item and the node list for this
                // request.
                NetCallback<Node> netCallbackUser = new NetCallback<Node>();
                netCallbackUser.ComCodes = new byte[] { (byte)FCodeEnum.ReadCoil };
                netCallbackUser.Length = adderNumber;

                netCallbackUser.buffer = new byte[sendlength];
                netCallbackUser.StartItem = new Node();
                netCallbackUser.StartItem.SoftElement = SoftElementEnum.CoilStatus;
                netCallbackUser.StartItem.AddressNumber = startAddress;
                netCallbackUser.ItemValues = new List<Node>();
                // Only nodes up to maxAddr are attached, so nodes beyond the range Read covered
                // are left out of this request. Each entry is a new Node with Address, DataType,
                // AddressNumber, SoftElement and NodeId copied, so the callback holds no reference
                // to the caller's Node objects.
                foreach (Node n in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallbackUser.ItemValues.Add(new Node() { Address = n.Address, DataType = n.DataType, AddressNumber = n.AddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId });
                }

                // Send_R_R is the full frame in hex and Send_R_A lists the addresses carried by
                // the callback. Together they let a request be paired with the Return line that
                // NetTcpClient_NetComplete logs for the reply.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList fi = new ArrayList();
                    fi.Add("ExecuteCount:" + ExecuteCount);
                    fi.Add("Send_R_R:" + BitConverter.ToString(bytesend));
                    fi.Add("Send_R_A:" + string.Join(",", netCallbackUser.ItemValues.Select(n => n.Address)));
                    fi.Add("Station:" + Station);
                    fi.Add("netTcpClient Name:" + netTcpClient.tcpClient?.Name);
                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                }

                // A Modbus TCP read request is exactly 12 bytes: the 7-byte MBAP header, the
                // function code, a 2-byte start address and a 2-byte quantity. A frame of any
                // other length is only traced and never sent, so no reply arrives and the polling
                // loop eventually times the cycle out.
                if (bytesend.Length == 12)
                {
                    netTcpClient.Send(netServer, netCallbackUser, bytesend, 30, true);
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList fi = new ArrayList();
                        fi.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadCoil.ToString(), BitConverter.ToString(bytesend)));
                        fi.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                    }
                }
            }
            catch (Exception ex)
            {
                // If Read, MBAP or Send throws, the exception is logged without a LogType and
                // nothing is sent for this call.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 读取输入离散量
        /// </summary>
        protected override void SendReadInputCoil(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                int maxAddr = 0;
                int startAddress, adderNumber, sendlength = 0;
                // Same sequence as SendReadCoil. Input coils share the CoilLength limit with
                // coils, and the callback's StartItem is tagged InputStatus instead of CoilStatus.
                byte[] bytes = Read(FCodeEnum.ReadInputCoil, Nodes, out startAddress, out maxAddr, out adderNumber, out sendlength, Station, DeviceItem.CoilLength);
                // The 9-byte fixed part of the reply is the same for every read, so the buffer
                // rule matches the coil read.
                sendlength += 9;
                byte[] bytesend = MBAP(FCodeEnum.ReadInputCoil, bytes, Sort);

                NetCallback<Node> netCallbackUser = new NetCallback<Node>();
                netCallbackUser.ComCodes = new byte[] { (byte)FCodeEnum.ReadInputCoil };
                netCallbackUser.Length = adderNumber;

                netCallbackUser.buffer = new byte[sendlength];
                netCallbackUser.StartItem = new Node();
                netCallbackUser.StartItem.SoftElement = SoftElementEnum.InputStatus;
                netCallbackUser.StartItem.AddressNumber = startAddress;
                netCallbackUser.ItemValues = new List<Node>();
                // As with coils, nodes above maxAddr stay out of this request's callback.
                foreach (Node n in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallbackUser.ItemValues.Add(new Node() { Address = n.Address, DataType = n.DataType, AddressNumber = n.AddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId });
                }

                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList fi = new ArrayList();
                    fi.Add("ExecuteCount:" + ExecuteCount);
                    fi.Add("Send_R_R:" + BitConverter.ToString(bytesend));
                    fi.Add("Send_R_A:" + string.Join(",", netCallbackUser.ItemValues.Select(n => n.Address)));
                    fi.Add("Station:" + Station);
                    fi.Add("netTcpClient Name:" + netTcpClient.tcpClient?.Name);
                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                }

                // The same 12-byte frame rule as every read request applies, and other lengths
                // only reach the Send trace log.
                if (bytesend.Length == 12)
                {
                    netTcpClient.Send(netServer, netCallbackUser, bytesend, 30, true);
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList fi = new ArrayList();
                        fi.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadInputCoil.ToString(), BitConverter.ToString(bytesend)));
                        fi.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 读寄存器
        /// </summary>
        protected override void SendReadHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                int maxAddr = 0;
                int startAddress, adderNumber, sendlength = 0;
                // Register reads are bounded by DeviceItem.RegsiterLength instead of CoilLength.
                // The frame, the callback and the 12-byte check otherwise match SendReadCoil, with
                // StartItem tagged HoldingRegister.
                byte[] bytes = Read(FCodeEnum.ReadHoldingRegsiter, Nodes, out startAddress, out maxAddr, out adderNumber, out sendlength, Station, DeviceItem.RegsiterLength);
                sendlength += 9;
                byte[] bytesend = MBAP(FCodeEnum.ReadHoldingRegsiter, bytes, Sort);

                NetCallback<Node> netCallbackUser = new NetCallback<Node>();
                netCallbackUser.ComCodes = new byte[] { (byte)FCodeEnum.ReadHoldingRegsiter };
                netCallbackUser.Length = adderNumber;

                netCallbackUser.buffer = new byte[sendlength];
                netCallbackUser.StartItem = new Node();
                netCallbackUser.StartItem.SoftElement = SoftElementEnum.HoldingRegister;
                netCallbackUser.StartItem.AddressNumber = startAddress;
                netCallbackUser.ItemValues = new List<Node>();
                // Nodes above maxAddr are dropped from the callback exactly as in the coil reads.
                foreach (Node n in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallbackUser.ItemValues.Add(new Node() { Address = n.Address, DataType = n.DataType, AddressNumber = n.AddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId });
                }

                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList fi = new ArrayList();
                    fi.Add("ExecuteCount:" + ExecuteCount);
                    fi.Add("Send_R_R:" + BitConverter.ToString(bytesend));
                    fi.Add("Send_R_A:" + string.Join(",", netCallbackUser.ItemValues.Select(n => n.Address)));
                    fi.Add("Station:" + Station);
                    fi.Add("netTcpClient Name:" + netTcpClient.tcpClient?.Name);
                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                }

                // A holding-register read frame must also be 12 bytes long before it is sent.
                if (bytesend.Length == 12)
                {
                    netTcpClient.Send(netServer, netCallbackUser, bytesend, 30, true);
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList fi = new ArrayList();
                        fi.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadHoldingRegsiter.ToString(), BitConverter.ToString(bytesend)));
                        fi.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Reads input registers the same way SendReadHoldingRegsiter reads holding registers:
        /// RegsiterLength limit, StartItem tagged InputRegister, 12-byte frame check, and a
        /// trace-only path for any other length.
        /// </summary>
        protected override void SendReadInputRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                int maxAddr = 0;
                int startAddress, adderNumber, sendlength = 0;
                byte[] bytes = Read(FCodeEnum.ReadInputRegsiter, Nodes, out startAddress, out maxAddr, out adderNumber, out sendlength, Station, DeviceItem.RegsiterLength);
                sendlength += 9;
                byte[] bytesend = MBAP(FCodeEnum.ReadInputRegsiter, bytes, Sort);

                NetCallback<Node> netCallbackUser = new NetCallback<Node>();
                netCallbackUser.ComCodes = new byte[] { (byte)FCodeEnum.ReadInputRegsiter };
                netCallbackUser.Length = adderNumber;

                netCallbackUser.buffer = new byte[sendlength];
                netCallbackUser.StartItem = new Node();
                netCallbackUser.StartItem.SoftElement = SoftElementEnum.InputRegister;
                netCallbackUser.StartItem.AddressNumber = startAddress;
                netCallbackUser.ItemValues = new List<Node>();
                foreach (Node n in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallbackUser.ItemValues.Add(new Node() { Address = n.Address, DataType = n.DataType, AddressNumber = n.AddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId });
                }

                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList fi = new ArrayList();
                    fi.Add("ExecuteCount:" + ExecuteCount);
                    fi.Add("Send_R_R:" + BitConverter.ToString(bytesend));
                    fi.Add("Send_R_A:" + string.Join(",", netCallbackUser.ItemValues.Select(n => n.Address)));
                    fi.Add("Station:" + Station);
                    fi.Add("netTcpClient Name:" + netTcpClient.tcpClient?.Name);
                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                }

                // A frame of the wrong length is logged under the Send log but never reaches the
                // wire, so this request cycle ends only through the polling loop's timeout.
                if (bytesend.Length == 12)
                {
                    netTcpClient.Send(netServer, netCallbackUser, bytesend, 30, true);
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList fi = new ArrayList();
                        fi.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadInputRegsiter.ToString(), BitConverter.ToString(bytesend)));
                        fi.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        #endregion 读功能码

        #region 写功能码

        /// <summary>
        /// Sends only the first contiguous run of coils from Nodes, in address order, as one write
        /// frame. Example: AddressNumbers 10, 11, 11, 12, 15 with values true, false, true, true,
        /// false start at 10 with bits '1', '0', '1'. The second 11 is skipped as a duplicate, and
        /// 15 breaks the run, so it is not sent by this call.
        /// </summary>
        protected override void SendWriteCoil(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                // boolValue holds one '1' or '0' character per coil, in address order, and is
                // handed to WriteBits as the payload.
                List<char> boolValue = new List<char>();
                bool AddressNumberBreak = false;
                int oldAN = 0;
                // step stays 1 for coils, because each coil occupies exactly one address.
                int step = 1;
                int startAddress, adderNumber;
                NetCallback<Node> netCallbackUser = new NetCallback<Node>();
                netCallbackUser.ComCodes = new byte[] { (byte)FCodeEnum.WriteCoil };
                netCallbackUser.StartItem = new Node();
                netCallbackUser.ItemValues = new List<Node>();
                #region 编辑数据
                // OrderBy is stable, so among nodes with the same AddressNumber the one earliest
                // in Nodes is kept, and later duplicates are skipped by the continue below.
                foreach (Node n in Nodes.OrderBy(ma => ma.AddressNumber))
                {
                    if (boolValue.Count == 0)
                    {
                        oldAN = n.AddressNumber;
                        netCallbackUser.StartItem.AddressNumber = n.AddressNumber;
                        // (bool)n.WriteValue needs a boxed bool. A null or any other type throws,
                        // the outer catch logs it, and the whole write is abandoned. Value mirrors
                        // the flag as 1 or 0 on the copied node.
                        netCallbackUser.ItemValues.Add(new Node() { Address = n.Address, DataType = n.DataType, AddressNumber = n.AddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId, Value = ((bool)n.WriteValue) ? 1 : 0, WriteValue = n.WriteValue });
                        boolValue.Add(((bool)n.WriteValue) ? '1' : '0');
                    }
                    else
                    {
                        // 1968 is the Modbus limit on coils in one write-multiple-coils request.
                        // Once that many bits are queued the loop stops, and the remaining nodes
                        // are not sent by this call.
                        if (boolValue.Count < 1968)
                        {
                            if (oldAN + step == n.AddressNumber)
                            {
                                oldAN = n.AddressNumber;
                                netCallbackUser.ItemValues.Add(new Node() { Address = n.Address, DataType = n.DataType, AddressNumber = n.AddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId, Value = ((bool)n.WriteValue) ? 1 : 0, WriteValue = n.WriteValue });
                                boolValue.Add(((bool)n.WriteValue) ? '1' : '0');
                            }
                            else
                            {
                                // A repeat of the address just taken is skipped without breaking
                                // the run; the first value for that address stays.
                                if (oldAN == n.AddressNumber)
                                {
                                    continue;
                                }
                                // Any other gap ends the run here, even if later nodes would form
                                // another contiguous block.
                                AddressNumberBreak = true;
                            }
                        }
                        else
                        {
                            AddressNumberBreak = true;
                        }
                    }

                    if (AddressNumberBreak)
                    {
                        break;
                    }
                }
                #endregion 编辑数据

                // An empty Nodes list leaves ItemValues empty, so nothing is built or sent.
                if (netCallbackUser.ItemValues.Count > 0)
                {
                    // WriteBits turns the start address and the bit characters into the request
                    // body for the given station.
                    byte[] bytes = WriteBits(FCodeEnum.WriteCoil, (ushort)netCallbackUser.StartItem.AddressNumber, boolValue, out startAddress, out adderNumber, Station);
                    // A write-multiple reply is 12 bytes: the 7-byte MBAP header, the function
                    // code, and the echoed 2-byte start address and 2-byte quantity.
                    int sendbuffer = 9 + 3;//写成功Station

                    byte[] bytesend = MBAP(FCodeEnum.WriteCoil, bytes, Sort);

                    netCallbackUser.Length = startAddress;

                    netCallbackUser.buffer = new byte[sendbuffer];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList fi = new ArrayList();
                        fi.Add("ExecuteCount:" + ExecuteCount);
                        fi.Add("Send_W_W:" + BitConverter.ToString(bytesend));
                        fi.Add("Send_W_A:" + string.Join(",", netCallbackUser.ItemValues.Select(n => n.Address)));
                        fi.Add("Send_W_V:" + string.Join(",", netCallbackUser.ItemValues.Select(n => n.WriteValue)));
                        fi.Add("Station:" + Station);
                        fi.Add("netTcpClient Name:" + netTcpClient.tcpClient?.Name);
                        Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                    }

                    // A write-multiple request has at least 14 bytes: 7 header bytes, the function
                    // code, 2 start bytes, 2 quantity bytes, a byte count and at least one data
                    // byte. Shorter frames are only traced.
                    if (bytesend.Length > 13)
                    {
                        netTcpClient.Send(netServer, netCallbackUser, bytesend, 30, true);
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList fi = new ArrayList();
                            fi.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteCoil.ToString(), BitConverter.ToString(bytesend)));
                            fi.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here, including the bool cast above, is logged without a LogType and
                // nothing is sent.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Encodes the first contiguous run of register values from Nodes, in address order, into
        /// one write frame. Each node takes one register for Int16 and UInt16 and two registers for
        /// Int32, UInt32 and Single. Its bytes are ordered according to DeviceItem.Format.
        /// </summary>
        protected override void SendWriteHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                // boolValue collects the raw register bytes in the order they go on the wire, two
                // bytes per register.
                List<byte> boolValue = new List<byte>();
                bool AddressNumberBreak = false;
                int oldAN = 0;
                int step = 1;
                int startAddress, adderNumber;
                NetCallback<Node> netCallbackUser = new NetCallback<Node>();
                netCallbackUser.ComCodes = new byte[] { (byte)FCodeEnum.WriteHoldingRegsiter };
                netCallbackUser.StartItem = new Node();
                netCallbackUser.ItemValues = new List<Node>();
                #region 编辑数据
                // As for coils, the stable sort keeps the earliest node in Nodes among equal
                // addresses, and later duplicates are skipped further down.
                foreach (Node n in Nodes.OrderBy(ma => ma.AddressNumber))
                {
                    if (boolValue.Count == 0)
                    {
                        netCallbackUser.StartItem.AddressNumber = n.AddressNumber;

                        oldAN = n.AddressNumber;
                        Node nd = new Node() { Address = n.Address, DataType = n.DataType, AddressNumber = n.AddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId, WriteValue = n.WriteValue };
                        netCallbackUser.ItemValues.Add(nd);
                        // BitConverter returns the host's byte order, which is low byte first on a
                        // little-endian host. The pair is reversed when 0 sits before 1 in Format.
                        // Example: 0x1234 with Format starting 0,1 is sent as 12 34, and with
                        // Format starting 1,0 it stays 34 12.
                        if (n.DataType == TypeCode.Int16)
                        {
                            // short.Parse reads the text of WriteValue, so any boxed number or
                            // string works if its text fits Int16. Out-of-range text throws
                            // OverflowException and non-numeric text throws FormatException, and
                            // either one abandons the whole write in the outer catch.
                            short _WriteValue = short.Parse(n.WriteValue.ToString());
                            nd.Value = _WriteValue;
                            byte[] bs = BitConverter.GetBytes(_WriteValue);
                            // IndexOf returns -1 for a value missing from Format, and that -1 then
                            // takes part in the comparison like any other position.
                            int formata = DeviceItem.Format.ToList().IndexOf(0);
                            int formatb = DeviceItem.Format.ToList().IndexOf(1);
                            if (formata < formatb)
                                Array.Reverse(bs);
                            boolValue.AddRange(bs);
                            // step is the number of registers the last node used. The next
                            // node must start exactly at oldAN plus that count.
                            step = 1;
                        }
                        else if (n.DataType == TypeCode.UInt16)
                        {
                            // ushort.Parse rejects negative text with OverflowException; otherwise
                            // the bytes are ordered exactly like Int16.
                            ushort _WriteValue = ushort.Parse(n.WriteValue.ToString());
                            nd.Value = _WriteValue;
                            byte[] bs = BitConverter.GetBytes(_WriteValue);
                            int formata = DeviceItem.Format.ToList().IndexOf(0);
                            int formatb = DeviceItem.Format.ToList().IndexOf(1);
                            if (formata < formatb)
                                Array.Reverse(bs);
                            boolValue.AddRange(bs);
                            step = 1;
                        }
                        else if (n.DataType == TypeCode.Int32)
                        {
                            // The 32-bit text must fit Int32, or Parse throws and the outer catch
                            // abandons the write.
                            int _WriteValue = int.Parse(n.WriteValue.ToString());
                            nd.Value = _WriteValue;
                            byte[] bss = BitConverter.GetBytes(_WriteValue);
                            // a takes the first two bytes from BitConverter and b the last two; on
                            // a little-endian host these are the low word and the high word.
                            byte[] a = bss.Take(2).ToArray();
                            byte[] b = bss.Skip(2).ToArray();
                            int formata = DeviceItem.Format.ToList().IndexOf(0);
                            int formatb = DeviceItem.Format.ToList().IndexOf(1);
                            int formatc = DeviceItem.Format.ToList().IndexOf(2);
                            int formatd = DeviceItem.Format.ToList().IndexOf(3);
                            // Four layouts follow from Format, shown for 0x12345678. Format
                            // 0,1,2,3 sends 12 34 56 78. Format 3,2,1,0 sends 78 56 34 12. Format
                            // 2,3,0,1 sends 56 78 12 34. Format 1,0,3,2 sends 34 12 78 56. The
                            // position of 0 against 2 decides the word order, and the position of
                            // 0 against 1 decides whether each word is reversed.
                            if (formata > formatc)
                            {
                                if (formata > formatb)
                                {
                                    boolValue.AddRange(a);
                                    boolValue.AddRange(b);
                                }
                                else
                                {
                                    Array.Reverse(a);
                                    Array.Reverse(b);
                                    boolValue.AddRange(a);
                                    boolValue.AddRange(b);
                                }
                            }
                            else
                            {
                                if (formata > formatb)
                                {
                                    boolValue.AddRange(b);
                                    boolValue.AddRange(a);
                                }
                                else
                                {
                                    Array.Reverse(a);
                                    Array.Reverse(b);
                                    boolValue.AddRange(b);
                                    boolValue.AddRange(a);
                                }
                            }
                            step = 2;
                        }
                        else if (n.DataType == TypeCode.UInt32)
                        {
                            // Same word and byte ordering as Int32; only the parse differs, and
                            // uint.Parse rejects negative text.
                            uint _WriteValue = uint.Parse(n.WriteValue.ToString());
                            nd.Value = _WriteValue;
                            byte[] bss = BitConverter.GetBytes(_WriteValue);
                            byte[] a = bss.Take(2).ToArray();
                            byte[] b = bss.Skip(2).ToArray();
                            int formata = DeviceItem.Format.ToList().IndexOf(0);
                            int formatb = DeviceItem.Format.ToList().IndexOf(1);
                            int formatc = DeviceItem.Format.ToList().IndexOf(2);
                            int formatd = DeviceItem.Format.ToList().IndexOf(3);
                            if (formata > formatc)
                            {
                                if (formata > formatb)
                                {
                                    boolValue.AddRange(a);
                                    boolValue.AddRange(b);
                                }
                                else
                                {
                                    Array.Reverse(a);
                                    Array.Reverse(b);
                                    boolValue.AddRange(a);
                                    boolValue.AddRange(b);
                                }
                            }
                            else
                            {
                                if (formata > formatb)
                                {
                                    boolValue.AddRange(b);
                                    boolValue.AddRange(a);
                                }
                                else
                                {
                                    Array.Reverse(a);
                                    Array.Reverse(b);
                                    boolValue.AddRange(b);
                                    boolValue.AddRange(a);
                                }
                            }
                            step = 2;
                        }
                        else if (n.DataType == TypeCode.Single)
                        {
                            // Unlike the integer branches this is a direct unbox, so WriteValue
                            // must hold a boxed float. A boxed double, an int or a string throws
                            // InvalidCastException and the whole write is abandoned. The IEEE 754
                            // bytes are then split and ordered exactly as for Int32.
                            float _WriteValue = (float)n.WriteValue;
                            nd.Value = _WriteValue;
                            byte[] bss = BitConverter.GetBytes(_WriteValue);
                            byte[] a = bss.Take(2).ToArray();
                            byte[] b = bss.Skip(2).ToArray();
                            int formata = DeviceItem.Format.ToList().IndexOf(0);
                            int formatb = DeviceItem.Format.ToList().IndexOf(1);
                            int formatc = DeviceItem.Format.ToList().IndexOf(2);
                            int formatd = DeviceItem.Format.ToList().IndexOf(3);
                            if (formata > formatc)
                            {
                                if (formata > formatb)
                                {
                                    boolValue.AddRange(a);
                                    boolValue.AddRange(b);
                                }
                                else
                                {
                                    Array.Reverse(a);
                                    Array.Reverse(b);
                                    boolValue.AddRange(a);
                                    boolValue.AddRange(b);
                                }
                            }
                            else
                            {
                                if (formata > formatb)
                                {
                                    boolValue.AddRange(b);
                                    boolValue.AddRange(a);
                                }
                                else
                                {
                                    Array.Reverse(a);
                                    Array.Reverse(b);
                                    boolValue.AddRange(b);
                                    boolValue.AddRange(a);
                                }
                            }
                            step = 2;
                        }
                    }
                    else
                    {
                        // 120 bytes is 60 registers. The check runs before a node is added and the
                        // byte count stays even, so the largest frame comes from 118 bytes plus
                        // one 4-byte value: 122 bytes, or 61 registers. That is still under the
                        // Modbus limit of 123 registers for one write-multiple-registers request.
                        if (boolValue.Count < 120)
                        {
                            // A node joins the run only if it starts right after the previous
                            // node's registers. Example: after an Int32 at 100 the next node must
                            // be at 102, and a node at 101 breaks the run.
                            if (oldAN + step == n.AddressNumber)
                            {
                                oldAN = n.AddressNumber;

                                Node nd = new Node() { Address = n.Address, DataType = n.DataType, AddressNumber = n.AddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId, WriteValue = n.WriteValue };
                                netCallbackUser.ItemValues.Add(nd);
                                // Inside the run each type is encoded exactly as for the first
                                // node above, so any change to parsing or byte order has to be
                                // made in both copies.
                                if (n.DataType == TypeCode.Int16)
                                {
                                    short _WriteValue = short.Parse(n.WriteValue.ToString());
                                    nd.Value = _WriteValue;
                                    byte[] bs = BitConverter.GetBytes(_WriteValue);
                                    int formata = DeviceItem.Format.ToList().IndexOf(0);
                                    int formatb = DeviceItem.Format.ToList().IndexOf(1);
                                    if (formata < formatb)
                                        Array.Reverse(bs);
                                    boolValue.AddRange(bs);
                                    step = 1;
                                }
                                else if (n.DataType == TypeCode.UInt16)
                                {
                                    ushort _WriteValue = ushort.Parse(n.WriteValue.ToString());
                                    nd.Value = _WriteValue;
                                    byte[] bs = BitConverter.GetBytes(_WriteValue);
                                    int formata = DeviceItem.Format.ToList().IndexOf(0);
                                    int formatb = DeviceItem.Format.ToList().IndexOf(1);
                                    if (formata < formatb)
                                        Array.Reverse(bs);
                                    boolValue.AddRange(bs);
                                    step = 1;
                                }
                                else if (n.DataType == TypeCode.Int32)
                                {
                                    int _WriteValue = int.Parse(n.WriteValue.ToString());
                                    nd.Value = _WriteValue;
                                    byte[] bss = BitConverter.GetBytes(_WriteValue);
                                    byte[] a = bss.Take(2).ToArray();
                                    byte[] b = bss.Skip(2).ToArray();
                                    int formata = DeviceItem.Format.ToList().IndexOf(0);
                                    int formatb = DeviceItem.Format.ToList().IndexOf(1);
                                    int formatc = DeviceItem.Format.ToList().IndexOf(2);
                                    int formatd = DeviceItem.Format.ToList().IndexOf(3);
                                    if (formata > formatc)
                                    {
                                        if (formata > formatb)
                                        {
                                            boolValue.AddRange(a);
                                            boolValue.AddRange(b);
                                        }
                                        else
                                        {
                                            Array.Reverse(a);
                                            Array.Reverse(b);
                                            boolValue.AddRange(a);
                                            boolValue.AddRange(b);
                                        }
                                    }
                                    else
                                    {
                                        if (formata > formatb)
                                        {
                                            boolValue.AddRange(b);
                                            boolValue.AddRange(a);
                                        }
                                        else
                                        {
                                            Array.Reverse(a);
                                            Array.Reverse(b);
                                            boolValue.AddRange(b);
                                            boolValue.AddRange(a);
                                        }
                                    }
                                    step = 2;
                                }
                                else if (n.DataType == TypeCode.UInt32)
                                {
                                    uint _WriteValue = uint.Parse(n.WriteValue.ToString());
                                    nd.Value = _WriteValue;
                                    byte[] bss = BitConverter.GetBytes(_WriteValue);
                                    byte[] a = bss.Take(2).ToArray();
                                    byte[] b = bss.Skip(2).ToArray();
                                    int formata = DeviceItem.Format.ToList().IndexOf(0);
                                    int formatb = DeviceItem.Format.ToList().IndexOf(1);
                                    int formatc = DeviceItem.Format.ToList().IndexOf(2);
                                    int formatd = DeviceItem.Format.ToList().IndexOf(3);
                                    if (formata > formatc)
                                    {
                                        if (formata > formatb)
                                        {
                                            boolValue.AddRange(a);
                                            boolValue.AddRange(b);
                                        }
                                        else
                                        {
                                            Array.Reverse(a);
                                            Array.Reverse(b);
                                            boolValue.AddRange(a);
                                            boolValue.AddRange(b);
                                        }
                                    }
                                    else
                                    {
                                        if (formata > formatb)
                                        {
                                            boolValue.AddRange(b);
                                            boolValue.AddRange(a);
                                        }
                                        else
                                        {
                                            Array.Reverse(a);
                                            Array.Reverse(b);
                                            boolValue.AddRange(b);
                                            boolValue.AddRange(a);
                                        }
                                    }
                                    step = 2;
                                }
                                else if (n.DataType == TypeCode.Single)
                                {
                                    // The same boxed-float requirement holds for later nodes in
                                    // the run.
                                    float _WriteValue = (float)n.WriteValue;
                                    nd.Value = _WriteValue;
                                    byte[] bss = BitConverter.GetBytes(_WriteValue);
                                    byte[] a = bss.Take(2).ToArray();
                                    byte[] b = bss.Skip(2).ToArray();
                                    int formata = DeviceItem.Format.ToList().IndexOf(0);
                                    int formatb = DeviceItem.Format.ToList().IndexOf(1);
                                    int formatc = DeviceItem.Format.ToList().IndexOf(2);
                                    int formatd = DeviceItem.Format.ToList().IndexOf(3);
                                    if (formata > formatc)
                                    {
                                        if (formata > formatb)
                                        {
                                            boolValue.AddRange(a);
                                            boolValue.AddRange(b);
                                        }
                                        else
                                        {
                                            Array.Reverse(a);
                                            Array.Reverse(b);
                                            boolValue.AddRange(a);
                                            boolValue.AddRange(b);
                                        }
                                    }
                                    else
                                    {
                                        if (formata > formatb)
                                        {
                                            boolValue.AddRange(b);
                                            boolValue.AddRange(a);
                                        }
                                        else
                                        {
                                            Array.Reverse(a);
                                            Array.Reverse(b);
                                            boolValue.AddRange(b);
                                            boolValue.AddRange(a);
                                        }
                                    }
                                    step = 2;
                                }
                            }
                            else
                            {
                                // Only a repeat of the previous node's own address counts as a
                                // duplicate. After an Int32 at 100, a node at 101 is a gap, not a
                                // duplicate.
                                if (oldAN == n.AddressNumber)
                                {
                                    continue;
                                }
                                AddressNumberBreak = true;
                            }
                        }
                        else
                        {
                            // Reaching 120 bytes stops the run, and the remaining nodes are not
                            // sent by this call.
                            AddressNumberBreak = true;
                        }
                    }

                    if (AddressNumberBreak)
                    {
                        break;
                    }
                }
                #endregion 编辑数据

                if (netCallbackUser.ItemValues.Count > 0)
                {
                    // WriteRegsiters builds the request body from the start address and the
                    // collected bytes for the given station.
                    byte[] bytes = WriteRegsiters(FCodeEnum.WriteHoldingRegsiter, (ushort)netCallbackUser.StartItem.AddressNumber, boolValue, out startAddress, out adderNumber, Station);
                    // The expected reply has the same 12-byte layout as the coil write reply.
                    int sendbuffer = 9 + 3;//写成功Station

                    byte[] bytesend = MBAP(FCodeEnum.WriteHoldingRegsiter, bytes, Sort);

                    netCallbackUser.Length = startAddress;

                    netCallbackUser.buffer = new byte[sendbuffer];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList fi = new ArrayList();
                        fi.Add("ExecuteCount:" + ExecuteCount);
                        fi.Add("Send_W_W:" + BitConverter.ToString(bytesend));
                        fi.Add("Send_W_A:" + string.Join(",", netCallbackUser.ItemValues.Select(n => n.Address)));
                        fi.Add("Send_W_V:" + string.Join(",", netCallbackUser.ItemValues.Select(n => n.WriteValue)));
                        fi.Add("Station:" + Station);
                        fi.Add("netTcpClient Name:" + netTcpClient.tcpClient?.Name);
                        Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                    }

                    // Only frames longer than 13 bytes are sent; shorter ones end in the trace log
                    // and the cycle ends by timeout.
                    if (bytesend.Length > 13)
                    {
                        netTcpClient.Send(netServer, netCallbackUser, bytesend, 30, true);
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList fi = new ArrayList();
                            fi.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteHoldingRegsiter.ToString(), BitConverter.ToString(bytesend)));
                            fi.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse and cast failures from the encoding above end here: the exception is
                // logged and nothing is sent.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        #endregion 写功能码

        #region 交互

        /// <summary>
        /// netTcpClient 返回数据
        /// </summary>
        /// <param name="netCallback"></param>
        /// <param name="data"></param>
        private void NetTcpClient_NetComplete(object sender, NetCallback<Node> netCallback, byte[] data, byte[] SendData, bool Error)
        {
            // Handles every reply or transport error that netTcpClient reports for a request sent
            // above. SendData is the frame that was sent and data is the frame received. A matched
            // reply is dispatched by function code, and the connection is torn down when the
            // transaction or station bytes disagree.
            try
            {
                // On Error only a trace entry is written, and duROW is stopped through
                // TimeOutStop; data is not inspected.
                if (Error)
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList fi = new ArrayList();
                        fi.Add("Return:返回错误，超时");
                        Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                    }
                    TimeOutStop(0);
                }
                else
                {
                    // Reply handling for this device runs under DeviceItem.lockAOperation. The
                    // lock statement releases the lock even if parsing throws, and the outer catch
                    // then logs the exception.
                    lock (DeviceItem.lockAOperation)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            string s_data = BitConverter.ToString(data);
                            ArrayList fi = new ArrayList();
                            fi.Add("Return:" + s_data);
                            Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                        }
                        // More than 8 bytes means the MBAP header, the function code and at least
                        // one more byte are present. This guarantees that indexes 7 and 8 used
                        // below exist.
                        if (data.Length > 8)
                        {
                            // Only index 1 of the transaction identifier is compared. A mismatch
                            // goes to the branch that disposes the connection.
                            if (SendData.Count() > 2 && data.Count() > 2 && SendData[1] == data[1])//事务标识符
                            {
                                // Index 6 is the MBAP unit identifier, so a reply from a different
                                // station fails this check.
                                if (SendData.Count() > 6 && data.Count() > 6 && SendData[6] == data[6])//站号识别
                                {
                                    // The case is chosen from data[0], the first byte of the
                                    // reply's transaction identifier, read as an FCodeEnum. Each
                                    // case then requires data[7], the reply's function code byte,
                                    // to equal the same code before parsing.
                                    switch ((FCodeEnum)data[0])
                                    {
                                        case FCodeEnum.ReadCoil:
                                            if (data[7] == (byte)FCodeEnum.ReadCoil)
                                            {
                                                // IndParsingCode receives the reply from the unit
                                                // identifier onward: index 0 is the station and
                                                // index 1 the function code. The station is also
                                                // passed as its own argument.
                                                IndParsingCode(FCodeEnum.ReadCoil, netCallback, data.Skip(6).ToArray(), data[6]);
                                            }
                                            else
                                            {
                                                // A Modbus exception reply sets the high bit of the
                                                // function code, for example 0x83 for function code
                                                // 3, so it lands here. Its exception code at index 8
                                                // is looked up in ErrorEnum for the trace.
                                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                                {
                                                    ArrayList fi = new ArrayList();
                                                    fi.Add("返回错误格式");
                                                    fi.Add("错误码:" + BitConverter.ToString(data, 7, 1));
                                                    fi.Add("异常码:" + BitConverter.ToString(data, 8, 1));
                                                    fi.Add("异常信息:" + ((ErrorEnum)data[8]).GetDescription<ErrorEnum>());
                                                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                                                }
                                            }
                                            break;

                                        case FCodeEnum.ReadInputCoil:
                                            if (data[7] == (byte)FCodeEnum.ReadInputCoil)
                                            {
                                                IndParsingCode(FCodeEnum.ReadInputCoil, netCallback, data.Skip(6).ToArray(), data[6]);
                                            }
                                            else
                                            {
                                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                                {
                                                    ArrayList fi = new ArrayList();
                                                    fi.Add("返回错误格式");
                                                    fi.Add("错误码:" + BitConverter.ToString(data, 7, 1));
                                                    fi.Add("异常码:" + BitConverter.ToString(data, 8, 1));
                                                    fi.Add("异常信息:" + ((ErrorEnum)data[8]).GetDescription<ErrorEnum>());
                                                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                                                }
                                            }
                                            break;

                                        case FCodeEnum.ReadHoldingRegsiter:
                                            if (data[7] == (byte)FCodeEnum.ReadHoldingRegsiter)
                                            {
                                                IndParsingCode(FCodeEnum.ReadHoldingRegsiter, netCallback, data.Skip(6).ToArray(), data[6]);
                                            }
                                            else
                                            {
                                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                                {
                                                    ArrayList fi = new ArrayList();
                                                    fi.Add("返回错误格式");
                                                    fi.Add("错误码:" + BitConverter.ToString(data, 7, 1));
                                                    fi.Add("异常码:" + BitConverter.ToString(data, 8, 1));
                                                    fi.Add("异常信息:" + ((ErrorEnum)data[8]).GetDescription<ErrorEnum>());
                                                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                                                }
                                            }
                                            break;

                                        case FCodeEnum.ReadInputRegsiter:
                                            if (data[7] == (byte)FCodeEnum.ReadInputRegsiter)
                                            {
                                                IndParsingCode(FCodeEnum.ReadInputRegsiter, netCallback, data.Skip(6).ToArray(), data[6]);
                                            }
                                            else
                                            {
                                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                                {
                                                    ArrayList fi = new ArrayList();
                                                    fi.Add("返回错误格式");
                                                    fi.Add("错误码:" + BitConverter.ToString(data, 7, 1));
                                                    fi.Add("异常码:" + BitConverter.ToString(data, 8, 1));
                                                    fi.Add("异常信息:" + ((ErrorEnum)data[8]).GetDescription<ErrorEnum>());
                                                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                                                }
                                            }
                                            break;

                                        // Write replies pass the same test: the function code at
                                        // index 7 must echo the request's code before
                                        // IndParsingCode sees them.
                                        case FCodeEnum.WriteCoil:
                                            if (data[7] == (byte)FCodeEnum.WriteCoil)
                                            {
                                                IndParsingCode(FCodeEnum.WriteCoil, netCallback, data.Skip(6).ToArray(), data[6]);
                                            }
                                            else
                                            {
                                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                                {
                                                    ArrayList fi = new ArrayList();
                                                    fi.Add("返回错误格式");
                                                    fi.Add("错误码:" + BitConverter.ToString(data, 7, 1));
                                                    fi.Add("异常码:" + BitConverter.ToString(data, 8, 1));
                                                    fi.Add("异常信息:" + ((ErrorEnum)data[8]).GetDescription<ErrorEnum>());
                                                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                                                }
                                            }
                                            break;

                                        case FCodeEnum.WriteHoldingRegsiter:
                                            if (data[7] == (byte)FCodeEnum.WriteHoldingRegsiter)
                                            {
                                                IndParsingCode(FCodeEnum.WriteHoldingRegsiter, netCallback, data.Skip(6).ToArray(), data[6]);
                                            }
                                            else
                                            {
                                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                                {
                                                    ArrayList fi = new ArrayList();
                                                    fi.Add("返回错误格式");
                                                    fi.Add("错误码:" + BitConverter.ToString(data, 7, 1));
                                                    fi.Add("异常码:" + BitConverter.ToString(data, 8, 1));
                                                    fi.Add("异常信息:" + ((ErrorEnum)data[8]).GetDescription<ErrorEnum>());
                                                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                                                }
                                            }
                                            break;

                                        // A data[0] that matches none of the six codes is only
                                        // traced, and TimeOutStop still runs below.
                                        default:
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList fi = new ArrayList();
                                                fi.Add("返回错误格式");
                                                fi.Add("错误码:" + BitConverter.ToString(data, 7, 1));
                                                fi.Add("异常码:" + BitConverter.ToString(data, 8, 1));
                                                fi.Add("异常信息:" + ((ErrorEnum)data[8]).GetDescription<ErrorEnum>());
                                                Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                                            }
                                            break;
                                    }
                                    // Every reply that passed the transaction and station checks
                                    // stops duROW, whether or not it was parsed.
                                    TimeOutStop(0);
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        string s_data = BitConverter.ToString(data);
                                        ArrayList fi = new ArrayList();
                                        fi.Add("Return:点位赋值结束End");
                                        Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                                    }
                                }
                                else
                                {
                                    // A station mismatch is logged to the StationCompare log even
                                    // when tracing is off. TimeOutStop is not called on this path.
                                    string s_data = BitConverter.ToString(data);
                                    string s_sdata = BitConverter.ToString(SendData);
                                    ArrayList fi = new ArrayList();
                                    fi.Add("发送接收站号不匹配");
                                    fi.Add("Send:" + s_sdata);
                                    fi.Add("Return:" + s_data);
                                    fi.Add("关闭连接");
                                    Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "StationCompare"), null);
                                    // The whole netTcpClient is disposed here, not just this
                                    // callback.
                                    netTcpClient.Dispose();
                                }
                            }
                            else
                            {
                                // A transaction mismatch is handled like a station mismatch:
                                // logged to StationCompare regardless of OperationFlag[1],
                                // followed by disposal of the client.
                                string s_data = BitConverter.ToString(data);
                                string s_sdata = BitConverter.ToString(SendData);
                                ArrayList fi = new ArrayList();
                                fi.Add("发送接收不匹配");
                                fi.Add("Send:" + s_sdata);
                                fi.Add("Return:" + s_data);
                                fi.Add("关闭连接");
                                Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "StationCompare"), null);
                                netTcpClient.Dispose();
                            }
                        }
                        else
                        {
                            // A reply of 8 bytes or fewer is only traced, and duROW is not stopped
                            // on this path.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                string s_data = BitConverter.ToString(data);
                                ArrayList fi = new ArrayList();
                                fi.Add("Return:数据返回长度不正确");
                                Log.GetIns().WriteReadmeLog(fi, Log.LogType.E_Fatal, (DeviceItem.Name + DeviceItem.DeviceNo + "Send"), null);
                            }
                        }

                        // The callback is disposed on every path inside the lock unless an
                        // exception escapes first, so it must not be used after this handler
                        // returns.
                        netCallback.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from parsing or logging are caught here, which keeps the client's
                // event from seeing them.
                Log.GetIns().WriteErrorLog(ex);
            }
            finally
            {
            }
        }

        #endregion 交互

        /// <summary>
        /// 超时
        /// </summary>
        protected virtual void TimeOutStop(int Times = 0)
        {
            // Stops duROW. Called both when the client reports an error and when a matched reply
            // has been handled; subclasses can override it.
            duROW.Stop();
        }



        /// <summary>
        /// Receives a reply that passed the transaction, station and function-code checks, trimmed
        /// to start at the unit identifier, together with the callback built by the matching Send*
        /// method.
        /// </summary>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_IMPORTANT);
            }
        }

        #endregion 调度
    }
    #endregion 方法
}
