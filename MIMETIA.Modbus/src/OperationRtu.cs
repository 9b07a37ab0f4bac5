using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MIMETIA.Interface;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using LogType = MIMETIA.Interface.Log.Log.LogType;

namespace MIMETIA.Modbus
{
    /// <summary>
    /// Each instance drives one Device. DeviceItem, netServer, netTcpClient, duROW, lockAOperation,
    /// threadRW and NetRs232 are not declared in this class, so they come from Operation; this
    /// class adds the serial transport, the polling thread and the reply decoding that updates
    /// DeviceItem's nodes.
    /// </summary>
    public class OperationRtu : Operation, IDisposable
    {
        /// <summary>
        /// 当前请求: the serial reply is decoded against the last request sent
        /// </summary>
        private NetCallback<Node> netCallbackRtu;
        #region 构造函数        
        /// <summary>
        /// The port is opened and the poll thread started only when a device is supplied. Any
        /// failure is only logged, so an instance can exist with no open port or no running thread.
        /// </summary>
        public OperationRtu(Device DeviceItem)
            : base(DeviceItem)
        {
            // The try covers port creation, Open, the handler subscription and the thread start in
            // that order, so a throw at any step skips every later step: a failed Open leaves no
            // receive handler attached and no poll thread running.
            try 
            {
           
            // The test reads this.DeviceItem after the base constructor has run, so a null device
            // gives an object for which this constructor never assigns NetRs232 or threadRW.
            if (this.DeviceItem != null)
            {
                #region 通道模式
                // The serial channel is built from netServer, the same object that the MBAP send
                // paths pass to netTcpClient.Send.
                this.NetRs232 = new NetRs232(netServer);
                // Open comes before the thread starts, so the first holding-register request can
                // only go out after the port has opened without throwing.
                this.NetRs232.Open();
                // Replies arrive on this event and are decoded under the same lock as request
                // selection.
                this.NetRs232.DataReceived += NetRs232_DataReceived;
                #endregion

                #region 设备读写
                // A thread created with new Thread is a foreground thread by default, so while
                // OperationFlag[0] stays true this loop keeps the process alive; clearing that
                // flag is the way to let it end.
                threadRW = new Thread(new ParameterizedThreadStart(RWBitRegsiterThread));
                // Start is called with no argument, so the Value parameter of RWBitRegsiterThread
                // receives null and the method never reads it.
                threadRW.Start();
                #endregion
            }
           }
            catch(Exception ex)
            {
                // The exception is not rethrown, so the caller gets a constructed object either
                // way and can only learn of the failure from the log.
                Log.GetIns().WriteErrorLog(ex, LogType.通信异常);
            }
         
        } 

        #endregion

        #region 数据交互                
        #region 扩展方法
        #region 拓展方法 ReadWrite
        /// <summary>
        /// Polling thread. It runs while OperationFlag[0] is true, so clearing that flag ends the
        /// thread after at most one ScanRate sleep.
        /// </summary>
        private void RWBitRegsiterThread(object Value)
        {
            // The outer try handles failures outside OperationRW, such as the flag check or
            // Thread.Sleep throwing; one of those ends the thread after a single log entry, unlike
            // the per-cycle catch inside the loop.
            try
            {
                // The flag list is evaluated again on every pass. An empty OperationFlag ends the
                // loop at once, and a flag cleared while OperationRW runs only takes effect after
                // the current cycle and its sleep.
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    try
                    {
                        // An exception in one cycle is logged and the loop continues, so one bad
                        // cycle does not stop polling.
                        OperationRW();
                    }
                    catch (Exception ex)
                    {
                        // OperationRW catches its own exceptions, so this handler only sees what
                        // escapes that catch, and it writes the entry under the
                        // communication-exception log type rather than the operation type.
                        Log.GetIns().WriteErrorLog(ex, LogType.通信异常);
                    }
                    // ScanRate is in milliseconds and sets the gap between request attempts, not
                    // between replies.
                    Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception ex)
            {
                // Reaching this handler means polling has stopped for good, because nothing in
                // this class starts the thread again.
                Log.GetIns().WriteErrorLog(ex, LogType.通信异常);
            }
        }

        /// <summary>
        /// 读写设备
        /// </summary>
        internal override void OperationRW()
        {

            // The try sits outside the lock, so an exception unwinds through the lock statement
            // first, which releases lockAOperation and lets a waiting receive handler proceed.
            try
            {
                // This lock is shared with the receive handler. Request selection and reply
                // decoding never interleave, so the WFlag/RFlag bookkeeping stays consistent.
                lock (lockAOperation)
                {
                    // Only one request may be outstanding. duROW.Start() below marks a request as
                    // pending, and a CRC-valid reply or a Stop() in the switch below clears it.
                    if (!duROW.timersTimer.Enabled)
                    {                   
                        // OperationFlag[1] turns on the detailed communication log throughout this
                        // class.
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            // This snapshot is taken before any node is selected, so it shows the
                            // phase and round flags that the selection below will act on.
                            ArrayList Exs = new ArrayList();
                            Exs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                            Exs.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                            Exs.Add("duROW.WFlag:" + duROW.WFlag.ToString());
                            Exs.Add("duROW.RFlag:" + duROW.RFlag.ToString());
                            Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                        // Milliseconds since 1970, counted from local time. It is compared with
                        // node timestamps that are set by the same calculation in IndParsingCode,
                        // so both sides use the same clock.
                        var timeSpan = DateTime.Now - new DateTime(1970, 1, 1);
                        // The cast drops the fractional milliseconds. The Timeout, ReadInterval
                        // and WriteTimeSpan comparisons below are all made against this single
                        // value, so every filter in one cycle sees the same moment.
                        long CurrentTimes = (long)timeSpan.TotalMilliseconds;
                        // Only nodes with a station number above zero are polled.
                        List<Node> Nodes = DeviceItem.SubItems.Where(s => s.StationNo > 0).Cast<Node>().ToList();
                        // With no polled node, duROW is never started and FunctionCode is left as
                        // it was, so the phase resumes unchanged once nodes with a station number
                        // appear.
                        if (Nodes.Count() > 0)
                        {
                            // The status-node loop runs before duROW.Start and before selection,
                            // so a station's status node exists before the first reply from that
                            // station is decoded.
                            foreach (Node item in Nodes)
                            {
                                // Each polled station gets one Boolean system node with NodeId
                                // 65500 + StationNo. For example, station 3 gets node 65503. The
                                // node is added once; later cycles find it and skip the add.
                                if (DeviceItem.SystemItems.Count(se => se.NodeId == 65500 + item.StationNo) == 0)
                                {
                                    // The id is computed again here as ushort for the new node;
                                    // the existence check above compares NodeId with the int sum
                                    // 65500 + StationNo.
                                    ushort NodeId = (ushort)(65500 + item.StationNo);
                                    // The node goes into SystemItems, not SubItems, so it never
                                    // becomes part of Nodes and is never polled; IndParsingCode
                                    // only looks it up by NodeId to refresh its Timestamp.
                                    DeviceItem.SystemItems.Add(new Node() { DataType = TypeCode.Boolean, NodeId = NodeId });
                                }
                            }

                            // Marks a request as pending before anything is sent. If no branch
                            // below sends, the Read/Write state machine calls Stop() itself.
                            duROW.Start();


                            #region 获取需写入操作的数据
                            // A write is pending while its WriteTimeSpan lies within
                            // DeviceItem.Timeout milliseconds of now. Older write requests are
                            // dropped from selection.
                            var Ws = Nodes.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                            // Priority writes are holding-register writes with WritePriority above
                            // zero. They pre-empt the normal read/write cycle below.
                            var WItems = Ws.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write && item.WritePriority > 0).ToList();
                            #endregion

                            #region 操作判断 优先写入
                            // Any priority write in the window skips the whole normal switch for
                            // this cycle and leaves duROW.FunctionCode unchanged, so the normal
                            // cycle resumes in the same phase once the priority list is empty.
                            if (WItems != null && WItems.Count() > 0)
                            {
                                // The entry records how many priority writes were found, before
                                // the round filter below narrows them.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList Exs = new ArrayList();
                                    Exs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                                    Exs.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                                    Exs.Add("WritePriority:" + WItems.Count());
                                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                                // WFlag marks the current write round. A node whose WriteFlag
                                // equals WFlag is still due, and a confirmed write sets WriteFlag
                                // to !WFlag so the node drops out until the round flips.
                                var ItemsF = WItems.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                // While the current round still has due priority nodes, one
                                // request goes out and WFlag stays as it is until the round runs
                                // dry.
                                if (ItemsF.Count > 0)
                                {
                                    // Count is above zero here, so FirstOrDefault returns a node.
                                    // The list keeps SubItems order, not address order, and the
                                    // station of whichever node comes first decides which station
                                    // is served in this cycle.
                                    Node WItemsFristHoldingRegsiter = ItemsF.FirstOrDefault();
                                    // One RTU frame addresses one station, so only the nodes on
                                    // the first node's station go into this request. Other
                                    // stations wait for later cycles.
                                    var ItemW = ItemsF.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                    // LiFlag is post-incremented, so the current value is sent and
                                    // the next request gets the following one.
                                    SendWriteHoldingRegsiter(ItemW, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                }
                                else
                                {
                                    // If no priority node is due in this round, the round flag is
                                    // flipped and the same list is tried again. This picks up
                                    // nodes that were already marked done in the previous round.
                                    duROW.WFlag = !duROW.WFlag;
                                    // After the flip the filter selects the nodes whose WriteFlag
                                    // equals the new WFlag, that is, the nodes the first filter
                                    // did not match. For example, with WFlag true and two priority
                                    // nodes whose WriteFlag is false, the first filter is empty,
                                    // WFlag becomes false and both match here.
                                    var ItemsF2 = WItems.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                    // When a node matches, the request goes out exactly as in the
                                    // branch above, and the flipped WFlag is kept for later
                                    // cycles.
                                    if (ItemsF2.Count > 0)
                                    {
                                        // The same leader rule applies: the first matching node in
                                        // list order fixes the station for this write.
                                        Node WItemsFristHoldingRegsiter = ItemsF2.FirstOrDefault();
                                        var ItemW = ItemsF2.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                        SendWriteHoldingRegsiter(ItemW, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                    }
                                }

                            }
                            #endregion

                            #region 正常操作                                                 
                            else
                            {
                                #region 旧操作
                                // The normal cycle alternates two phases. It reads holding
                                // registers until none are due, then writes until none are due,
                                // then returns to reading and stops the timer.
                                switch (duROW.FunctionCode)
                                {
                                    // The read phase is the state that FunctionCode holds after
                                    // the write phase finishes or after the default branch resets
                                    // it.
                                    case FCodeEnum.ReadHoldingRegsiter:
                                        #region 已读
                                        // A node is due for reading if it was requested within
                                        // Timeout and its last value is older than ReadInterval,
                                        // or if ReadTimeSpan alone is within Timeout.
                                        List<Node> RItems = Nodes.Where(item => (item.ReadTimeline >= (CurrentTimes - DeviceItem.Timeout) && item.Timestamp <= (CurrentTimes - item.ReadInterval)) || item.ReadTimeSpan >= (CurrentTimes - DeviceItem.Timeout)).Cast<Node>().ToList();
                                        // Among due holding-register nodes, those with Read set or
                                        // with ReadFlag equal to RFlag are read. Decoding sets
                                        // ReadFlag to !RFlag, so each node is read once per round.
                                        var Rs = RItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && (item.Read || item.ReadFlag == duROW.RFlag)).ToList();
                                        #endregion

                                        #region  判断项
                                        // Where followed by ToList always yields a list, so only
                                        // the count decides; an empty list moves the cycle on to
                                        // writing.
                                        if (Rs != null && Rs.Count() > 0)
                                        {
                                            // The first due node in list order fixes the station
                                            // for this read.
                                            Node FristNode = Rs.FirstOrDefault();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList Exs = new ArrayList();
                                                Exs.Add("ReadHoldingRegsiter Read:");
                                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // All due nodes of that station are passed on.
                                            // SendReadHoldingRegsiter drops any node above the
                                            // maxAddr that Read reports, and those nodes keep
                                            // ReadFlag equal to RFlag, so they are selected again
                                            // by a later read.
                                            List<Node> Item = Rs.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                            // LiFlag advances for every request sent, whether it
                                            // comes from the read phase, the write phase or the
                                            // priority branch.
                                            SendReadHoldingRegsiter(Item, duROW.LiFlag++, FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList Exs = new ArrayList();
                                                // RItems counts the nodes in the time window, before
                                                // the holding-register and round filters were
                                                // applied.
                                                Exs.Add(string.Format("ReadHoldingRegsiter Stop:Nodes{0}", RItems == null ? 0 : RItems.Count));
                                                Exs.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // Nothing is left to read. The cycle moves to the
                                            // write phase, and RFlag is flipped so every node's
                                            // ReadFlag matches again for the next read round.
                                            duROW.FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                            duROW.RFlag = !duROW.RFlag;
                                            // Jumps straight into the write phase within the same
                                            // locked cycle, so the pending timer started above is
                                            // used by the write or stopped there.
                                            goto case FCodeEnum.WriteHoldingRegsiter;
                                        }
                                        #endregion
                                        break;
                                    // This case is entered directly when FunctionCode is
                                    // WriteHoldingRegsiter, or through the goto from the read case
                                    // within the same call.
                                    case FCodeEnum.WriteHoldingRegsiter:
                                        #region 已读
                                        // Normal writes use the same Timeout window as priority
                                        // writes, but they ignore WritePriority.
                                        List<Node> Ns = Nodes.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                        // This branch runs only when the priority list was empty,
                                        // so no node here has Write set with WritePriority above
                                        // zero in the window; WriteFlag == WFlag limits the list
                                        // to the current write round.
                                        var Ws1 = Ns.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write && item.WriteFlag == duROW.WFlag).ToList();
                                        #endregion

                                        #region  判断项
                                        // A non-empty list sends one write and leaves FunctionCode
                                        // at WriteHoldingRegsiter, so later cycles keep writing
                                        // until this list comes back empty.
                                        if (Ws1 != null && Ws1.Count() > 0)
                                        {
                                            // The first node in list order fixes the station, and
                                            // nodes of other stations wait for later cycles.
                                            Node FristNode = Ws1.FirstOrDefault();
                                            // Only this station's nodes are passed on, and the
                                            // builder may still send just one contiguous part of
                                            // them.
                                            List<Node> Items = Ws1.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList Exs = new ArrayList();
                                                Exs.Add("WriteHoldingRegsiter Write:");
                                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // The write request carries the current LiFlag value
                                            // as its Sort argument.
                                            SendWriteHoldingRegsiter(Items, duROW.LiFlag++, FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList Exs = new ArrayList();
                                                Exs = new ArrayList();
                                                Exs.Add(string.Format("WriteHoldingRegsiter Stop:Nodes{0}", Ns == null ? 0 : Ns.Count));
                                                Exs.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // The write round is finished. WFlag is flipped so
                                            // nodes confirmed in this round become eligible again,
                                            // and the cycle returns to reading with no request
                                            // pending.
                                            duROW.WFlag = !duROW.WFlag;
                                            // Returning to the read phase here means the next
                                            // cycle starts with reads, and Stop clears the Start
                                            // made before the switch because no request went out.
                                            duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                            duROW.Stop();
                                        }
                                        #endregion
                                        break;
                                    // This branch is reached when FunctionCode holds any value
                                    // other than the two holding-register codes, for example a
                                    // coil or input code; the next cycle then starts in the read
                                    // phase.
                                    default:
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList Exs = new ArrayList();
                                            Exs = new ArrayList();
                                            Exs.Add("default Stop:");
                                            Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        // Any other function-code state resets the cycle to the
                                        // read phase and clears the pending request.
                                        duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                        // Stop undoes the Start made before the switch, so no
                                        // request counts as pending while nothing was sent.
                                        duROW.Stop();
                                        break;
                                }
                                #endregion                                
                            }
                            #endregion
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the method returns; if duROW was already started in
                // this cycle, it stays started until something stops it.
                Log.GetIns().WriteErrorLog(ex, LogType.操作通信);
            }
        }
        #endregion

        #region 拓展方法 SendRead
        /// <summary>
        /// 01读取线圈状态
        /// </summary>
        /// <param name="Nodes">点位</param>
        protected override void SendReadCoil(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                #region 指令
                // maxAddr receives the highest node address the request from Read covers; nodes
                // above it are left out of the callback below.
                int maxAddr;
                int StartAdress, Length, Coil;
                // Read also reports the start address, a Length that the decoder later compares
                // with the number of returned bits, and a size in Coil used for the reply buffer;
                // CoilLength is passed in with the nodes and the station.
                byte[] buffer = Read(FCodeEnum.ReadCoil, Nodes, out StartAdress, out maxAddr, out Length, out Coil, Station, this.DeviceItem.CoilLength);
                // The response buffer is the requested byte count plus 9 header and trailer bytes.
                Coil = Coil + 9;
                // MBAP wraps the body for the network client, with the caller's Sort value passed
                // in.
                byte[] sends = MBAP(FCodeEnum.ReadCoil, buffer, Sort);
                #endregion

                #region 请求数据包
                // The callback records what was asked for: the function code, the expected Length,
                // a reply buffer, the start address and copies of the requested nodes.
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { (byte)FCodeEnum.ReadCoil };//tcp方式的错误码
                netCallBack.Length = Length;//要返回的报文长度
                // The reply buffer is sized from Coil after the +9 step above, so its size follows
                // the value Read reported.
                netCallBack.buffer = new byte[Coil];
                // StartItem carries only the element type and the start address; decoding maps bit
                // i of the reply to address StartAdress + i.
                netCallBack.StartItem = new Node() { SoftElement = SoftElementEnum.CoilStatus, AddressNumber = StartAdress };
                netCallBack.ItemValues = new List<Node>();
                // Filtering by maxAddr keeps only the nodes the request actually covers, so each
                // callback entry lies within the returned range.
                foreach (var item in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    // The copies carry identity fields and no value; decoded values are written to
                    // the SubItems nodes found by NodeId, not to these copies.
                    netCallBack.ItemValues.Add(new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId });
                }
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList Exs = new ArrayList();
                    Exs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                    Exs.Add("Send_BR_Start:" + StartAdress);
                    Exs.Add("Send_BR_Element:" + netCallBack.StartItem.SoftElement.ToString());
                    Exs.Add("Send_BR:" + BitConverter.ToString(sends));
                    Exs.Add("Station:" + Station);
                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }
                #endregion

                #region 发送数据
                // A framed read request is 12 bytes: a 7-byte header followed by function code,
                // start address and quantity (1 + 2 + 2). Any other length is only logged and not
                // sent.
                if (sends.Length == 12)
                {
                    // This path hands the callback and the frame to netTcpClient and leaves
                    // netCallbackRtu untouched.
                    netTcpClient.Send(netServer, netCallBack, sends, 30);
                }
                else
                {
                    // Nothing is sent, and the duROW timer that a caller may have started is not
                    // stopped here.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList Exs = new ArrayList();
                        Exs.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadCoil.ToString(), BitConverter.ToString(sends)));
                        Exs.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // A failure in Read or MBAP ends the method here, so no request goes out for these
                // nodes.
                Log.GetIns().WriteErrorLog(ex, LogType.操作通信);
            }
        }
        /// <summary>
        /// 02读离散输入状态
        /// </summary>
        /// <param name="Nodes">点位</param>
        protected override void SendReadInputCoil(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                #region 指令
                int maxAddr;
                int StartAdress, Length, Coil;
                // Discrete inputs pass the same CoilLength setting as coils when Read builds the
                // request.
                byte[] buffer = Read(FCodeEnum.ReadInputCoil, Nodes, out StartAdress, out maxAddr, out Length, out Coil, Station, this.DeviceItem.CoilLength);
                // The same +9 rule as for coil reads sizes the reply buffer.
                Coil = Coil + 9;
                // The request is framed with MBAP for the network client, like the coil read.
                byte[] sends = MBAP(FCodeEnum.ReadInputCoil, buffer, Sort);
                #endregion

                #region 请求数据包
                // Apart from the function code and the element, the callback is built exactly as
                // in the coil read.
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { (byte)FCodeEnum.ReadInputCoil };//tcp方式的错误码
                netCallBack.Length = Length;//要返回的报文长度
                netCallBack.buffer = new byte[Coil];
                // InputStatus is the element that the discrete-input decoder filters on, so the
                // copied nodes must carry the same element to be matched.
                netCallBack.StartItem = new Node() { SoftElement = SoftElementEnum.InputStatus, AddressNumber = StartAdress };
                netCallBack.ItemValues = new List<Node>();
                // Nodes above maxAddr are not in the request and are left out of the callback.
                foreach (var item in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallBack.ItemValues.Add(new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId });
                }
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList Exs = new ArrayList();
                    Exs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                    Exs.Add("Send_BR_Start:" + StartAdress);
                    Exs.Add("Send_BR_Element:" + netCallBack.StartItem.SoftElement.ToString());
                    Exs.Add("Send_BR:" + BitConverter.ToString(sends));
                    Exs.Add("Station:" + Station);
                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }
                #endregion

                #region 发送数据
                // This is the same 12-byte check as in the coil read, since a framed read of this
                // kind has a fixed size whatever the quantity.
                if (sends.Length == 12)
                {
                    // The callback goes to netTcpClient with the frame, and netCallbackRtu is not
                    // changed.
                    netTcpClient.Send(netServer, netCallBack, sends, 30);
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList Exs = new ArrayList();
                        Exs.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadInputCoil.ToString(), BitConverter.ToString(sends)));
                        Exs.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.操作通信);
            }
        }
        /// <summary>
        /// 03读保持寄存器
        /// </summary>
        /// <param name="Nodes">点位</param>
        protected override void SendReadHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                #region 指令
                // maxAddr limits which nodes the callback records; nodes above it are not part of
                // this request.
                int maxAddr;
                int StartAdress, Length, Register;
                // Read builds the request body for the station and reports the start address, the
                // Length the decoder compares against and a size used for the reply buffer;
                // RegsiterLength is passed where the coil reads pass CoilLength.
                byte[] buffer = Read(FCodeEnum.ReadHoldingRegsiter, Nodes, out StartAdress, out maxAddr, out Length, out Register, Station, this.DeviceItem.RegsiterLength);
                // The response buffer size is the register byte count plus 9.
                Register = Register + 9;
                // Holding-register reads go out on the serial line as RTU frames with a CRC, not
                // through the network client.
                byte[] sends = Crc16(buffer);
                #endregion

                #region 请求数据包
                // This callback is the reply context, and for the serial path it becomes
                // netCallbackRtu only if the frame is sent.
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { (byte)FCodeEnum.ReadHoldingRegsiter };//tcp方式的错误码
                netCallBack.Length = Length;//要返回的报文长度
                // The buffer is sized from Register after the +9 step above.
                netCallBack.buffer = new byte[Register];
                // HoldingRegister must match the element filter that the register decoder applies
                // to ReadHoldingRegsiter replies.
                netCallBack.StartItem = new Node() { SoftElement = SoftElementEnum.HoldingRegister, AddressNumber = StartAdress };
                netCallBack.ItemValues = new List<Node>();
                // Nodes beyond maxAddr get no callback entry, so their ReadFlag is not flipped by
                // this reply and a later read picks them up.
                foreach (var item in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    // The copy's DataType decides how many register bytes the decoder consumes for
                    // it: two for 16-bit types, four for 32-bit types and Single.
                    netCallBack.ItemValues.Add(new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId });
                }
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList Exs = new ArrayList();

                    Exs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                    Exs.Add("Send_BR_Start:" + StartAdress);
                    Exs.Add("Send_BR_Element:" + netCallBack.StartItem.SoftElement.ToString());
                    Exs.Add("Send_BR:" + BitConverter.ToString(sends));
                    Exs.Add("Station:" + Station);
                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }
                #endregion

                #region 发送数据
                // An RTU read frame is 8 bytes: station, function code, start address (2),
                // quantity (2) and CRC (2). Any other length is not sent.
                if (sends.Length == 8)
                {
                    // This is set right before sending so the next CRC-valid reply decodes against
                    // this request; a reply raised on another thread waits for lockAOperation,
                    // which the poll thread still holds during this call.
                    netCallbackRtu = netCallBack;
                    // SendData puts the 8-byte CRC frame on the serial port; the reply is handled
                    // in NetRs232_DataReceived.
                    NetRs232.SendData(sends);
                }
                else
                {
                    // If Crc16 returns any other length, nothing is sent and netCallbackRtu still
                    // refers to the previous request.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList Exs = new ArrayList();
                        Exs.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadHoldingRegsiter.ToString(), BitConverter.ToString(sends)));
                        Exs.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // A failure from Read or Crc16 is logged and nothing is sent for these nodes.
                Log.GetIns().WriteErrorLog(ex, LogType.操作通信);
            }
        }
        /// <summary>
        /// 04读输入寄存器
        /// </summary>
        /// <param name="Nodes">点位</param>
        protected override void SendReadInputRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                #region 指令
                int maxAddr;
                int StartAdress, Length, Register;
                // Input registers pass the same RegsiterLength setting as holding registers.
                byte[] buffer = Read(FCodeEnum.ReadInputRegsiter, Nodes, out StartAdress, out maxAddr, out Length, out Register, Station, this.DeviceItem.RegsiterLength);
                // The same +9 sizing as the other reads gives the reply buffer size.
                Register = Register + 9;
                // Unlike holding-register reads, input-register reads are framed with MBAP for the
                // network client rather than sent on the serial line.
                byte[] sends = MBAP(FCodeEnum.ReadInputRegsiter, buffer, Sort);
                #endregion

                #region 请求数据包
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { (byte)FCodeEnum.ReadInputRegsiter };//tcp方式的错误码
                netCallBack.Length = Length;//要返回的报文长度
                netCallBack.buffer = new byte[Register];
                // InputRegister matches the element filter the register decoder applies to
                // ReadInputRegsiter replies.
                netCallBack.StartItem = new Node() { SoftElement = SoftElementEnum.InputRegister, AddressNumber = StartAdress };
                netCallBack.ItemValues = new List<Node>();
                foreach (var item in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallBack.ItemValues.Add(new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId });
                }
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList Exs = new ArrayList();
                    Exs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                    Exs.Add("Send_BR_Start:" + StartAdress);
                    Exs.Add("Send_BR_Element:" + netCallBack.StartItem.SoftElement.ToString());
                    Exs.Add("Send_BR:" + BitConverter.ToString(sends));
                    Exs.Add("Station:" + Station);
                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }
                #endregion

                #region 发送数据
                // A 12-byte MBAP read frame is required; the callback goes to netTcpClient and
                // netCallbackRtu is unchanged.
                if (sends.Length == 12)
                {
                    netTcpClient.Send(netServer, netCallBack, sends, 30);
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList Exs = new ArrayList();
                        Exs.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadInputRegsiter.ToString(), BitConverter.ToString(sends)));
                        Exs.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.操作通信);
            }
        }
        #endregion

        #region 拓展方法 SendWrite
        /// <summary>
        /// 15写多个线圈
        /// </summary>
        /// <param name="Nodes">写入点位</param>
        protected override void SendWriteCoil(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                #region 指令

                // WriteItems holds one '1' or '0' per coil in request order, and its count is the
                // run length tested against the 1968 limit.
                List<char> WriteItems = new List<char>();
                // blBreak stops the scan once the run cannot grow any further.
                bool blBreak = false;
                // ItemAddress tracks the last address added; for coils WriteAdd stays 1, so the
                // next coil must be exactly one address higher.
                int ItemAddress = 0, WriteAdd = 1;
                int StartAdress, ValueLength;
                // The callback is filled during the scan, so it ends up holding exactly the coils
                // placed in the request.
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { (byte)FCodeEnum.WriteCoil };//tcp方式的错误码
                // StartItem receives the first coil's address below, and the write echo is later
                // compared with it.
                netCallBack.StartItem = new Node();
                netCallBack.ItemValues = new List<Node>();
                // Nodes are sorted by address so that one request can carry one contiguous run.
                foreach (Node item in Nodes.OrderBy(ma => ma.AddressNumber))
                {
                    // The first node after sorting always starts the run, whatever its address.
                    if (WriteItems.Count == 0)
                    {
                        ItemAddress = item.AddressNumber;
                        // This address, not the StartAdress out value, is what goes to WriteBits
                        // and what the write echo is checked against.
                        netCallBack.StartItem.AddressNumber = item.AddressNumber;
                        // The WriteValue of a coil node must be a boxed bool. Any other type makes
                        // the cast throw, and the exception is caught and logged below.
                        netCallBack.ItemValues.Add(new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, Value = (bool)item.WriteValue ? 1 : 0, WriteValue = item.WriteValue });
                        // For example, sorted coils at 10, 11 and 13 with values true, false, true
                        // give WriteItems '1','0'; the gap before 13 ends the run, and that coil
                        // waits for a later cycle.
                        WriteItems.Add((bool)item.WriteValue ? '1' : '0');
                    }
                    else
                    {
                        // A single multiple-coil request carries at most 1968 coils, and once the
                        // run is full the loop stops.
                        if (WriteItems.Count < 1968)
                        {
                            // Only a coil at the next address extends the run. A repeated address
                            // is skipped, and a gap ends the run, leaving the remaining coils for
                            // later cycles.
                            if (ItemAddress + WriteAdd == item.AddressNumber)
                            {
                                // Only the last address moves forward, while the run stays
                                // anchored at StartItem's address.
                                ItemAddress = item.AddressNumber;
                                netCallBack.ItemValues.Add(new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, Value = (bool)item.WriteValue ? 1 : 0, WriteValue = item.WriteValue });
                                // Each appended character extends the request by one coil, in the
                                // same order as the callback entries.
                                WriteItems.Add((bool)item.WriteValue ? '1' : '0');
                            }
                            else if (ItemAddress == item.AddressNumber)
                            {
                                // A later node with a repeated address is neither sent nor added
                                // to the callback, so this request does not mark its write as
                                // done.
                                continue;
                            }
                            else
                            {
                                blBreak = true;
                            }
                        }
                        else
                        {
                            // At 1968 coils the run is full even if more contiguous coils follow.
                            blBreak = true;
                        }
                    }
                    if (blBreak)
                    {
                        // Breaking here, rather than continuing, ends the scan at the first node
                        // that cannot join the run.
                        break;
                    }
                }
                // The count is zero only when Nodes is empty, since the first node always starts
                // the run; then nothing is built or sent.
                if (netCallBack.ItemValues.Count > 0)
                {
                    #region 发送数据
                    // The start address is cast to ushort. WriteBits returns the request body and,
                    // through StartAdress, the value recorded as Length below.
                    byte[] buffer = WriteBits(FCodeEnum.WriteCoil, (ushort)netCallBack.StartItem.AddressNumber, WriteItems, out StartAdress, out ValueLength, Station);
                    // This overrides the out value, so the buffer for the write reply is always 12
                    // bytes.
                    ValueLength = 12;
                    // MBAP framing uses the caller's Sort, as for the MBAP reads.
                    byte[] sends = MBAP(FCodeEnum.WriteCoil, buffer, Sort);
                    #endregion

                    #region 请求数据包
                    // The Length for the reply check is the StartAdress out value from WriteBits,
                    // and it is compared with the echoed quantity when the reply is decoded.
                    netCallBack.Length = StartAdress;//要返回的报文长度
                    // The reply buffer takes the fixed size set just above.
                    netCallBack.buffer = new byte[ValueLength];

                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList Exs = new ArrayList();
                        Exs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                        Exs.Add("Send_W_W:" + BitConverter.ToString(sends));
                        Exs.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    #endregion

                    #region 发送数据
                    // A framed multiple-write request must be longer than 13 bytes (a 7-byte
                    // header, function code, address, quantity and byte count) so that it carries
                    // at least one data byte.
                    if (sends.Length > 13)
                    {
                        // Coil writes go through netTcpClient, so this method does not set
                        // netCallbackRtu.
                        netTcpClient.Send(netServer, netCallBack, sends, 30);
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList Exs = new ArrayList();
                            Exs.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteCoil.ToString(), BitConverter.ToString(sends)));
                            Exs.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any cast or framing failure ends here, and nothing is sent for the whole run.
                Log.GetIns().WriteErrorLog(ex, LogType.操作通信);
            }
        }
        /// <summary>
        /// 16写保持寄存器
        /// </summary>
        /// <param name="Nodes">写入点位</param>
        protected override void SendWriteHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                #region 指令

                // WriteItems collects the register bytes in wire order, and its byte count is what
                // the 120-byte limit tests.
                List<byte> WriteItems = new List<byte>();
                bool blBreak = false;
                // WriteAdd is overwritten by each value's width, so the contiguity test always
                // uses the previous node's type.
                int ItemAddress = 0, WriteAdd = 1;
                int StartAdress, ValueLength;
                // As for coils, the callback holds exactly the nodes encoded into the request.
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { (byte)FCodeEnum.WriteHoldingRegsiter };//tcp方式的错误码
                netCallBack.StartItem = new Node();
                netCallBack.ItemValues = new List<Node>();
                // Registers are packed in address order so the run is contiguous. WriteAdd holds
                // the register width of the previous node: 1 for 16-bit values and 2 for 32-bit
                // values.
                foreach (Node item in Nodes.OrderBy(ma => ma.AddressNumber))
                {
                    // The first node after sorting starts the run unconditionally.
                    if (WriteItems.Count == 0)
                    {
                        // This address is what WriteRegsiters receives and what the write echo is
                        // checked against.
                        netCallBack.StartItem.AddressNumber = item.AddressNumber;
                        ItemAddress = item.AddressNumber;
                        // The copy keeps WriteValue so that the confirmed value can be copied back
                        // onto the device nodes, and its Value is set below from the parsed
                        // number.
                        Node s = new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, WriteValue = item.WriteValue };
                        netCallBack.ItemValues.Add(s);
                        // Parsing goes through ToString, so a boxed number or a numeric string
                        // both work; a value outside -32768 to 32767 throws OverflowException and
                        // the whole run is dropped.
                        if (item.DataType == TypeCode.Int16)
                        {
                            short values = short.Parse(item.WriteValue.ToString());
                            s.Value = values;
                            // BitConverter.GetBytes yields host byte order, low byte first on
                            // common little-endian hosts, so 0x1234 gives 34 12.
                            byte[] bytes = BitConverter.GetBytes(values);
                            // Format lists the byte order. The positions of 0 (high byte) and 1
                            // (low byte) decide whether the little-endian bytes from BitConverter
                            // are reversed into big-endian order.
                            int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                            // Only the positions of 0 and 1 in Format matter for a 16-bit value.
                            int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                            // For example, a Format beginning 0,1 reverses 34 12 into 12 34, high
                            // byte first. If 0 is absent, IndexOf returns -1 and the bytes are
                            // also reversed.
                            if (ByteHigh < ByteLow)
                            {
                                Array.Reverse(bytes);
                            }
                            // Two bytes make one register.
                            WriteItems.AddRange(bytes);
                            WriteAdd = 1;
                        }
                        // UInt16 values go through the same byte handling as Int16 but are parsed
                        // as unsigned.
                        if (item.DataType == TypeCode.UInt16)
                        {
                            // A negative or too-large number throws OverflowException here, which
                            // is caught at the end of the method.
                            ushort values = ushort.Parse(item.WriteValue.ToString());
                            s.Value = values;
                            byte[] bytes = BitConverter.GetBytes(values);
                            int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                            int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                            if (ByteHigh < ByteLow)
                            {
                                Array.Reverse(bytes);
                            }
                            // These two bytes are appended in the order the Format test chose.
                            WriteItems.AddRange(bytes);
                            WriteAdd = 1;
                        }
                        else if (item.DataType == TypeCode.Int32)
                        {
                            // int.Parse accepts values from -2147483648 to 2147483647; anything
                            // else throws and is logged at the end of the method.
                            int values = int.Parse(item.WriteValue.ToString());
                            s.Value = values;
                            // For example, 0x11223344 gives the bytes 44 33 22 11, so the first
                            // two bytes are the low word and the last two the high word.
                            byte[] bytes = BitConverter.GetBytes(values);
                            // The low and high halves of the value come from the little-endian
                            // bytes. The positions of 0 and 2 in Format (high byte and high word)
                            // decide the word order on the wire.
                            byte[] bytes1 = bytes.Take(2).ToArray();
                            byte[] bytes2 = bytes.Skip(2).ToArray();
                            int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                            int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                            int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                            int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                            // With Format 0,1,2,3 this test is false, so the else branch sends
                            // 0x11223344 as 11 22 33 44: high word first, high byte first.
                            if (ByteHigh > WordHigh)
                            {
                                // Format 3,2,1,0 lands here with both tests true and sends 44 33
                                // 22 11 unchanged.
                                if (ByteHigh > ByteLow)
                                {
                                    WriteItems.AddRange(bytes1);
                                    WriteItems.AddRange(bytes2);
                                }
                                else
                                {
                                    // Format 2,3,0,1 takes this path: each word is turned high
                                    // byte first and the low word goes first, giving 33 44 11 22.
                                    Array.Reverse(bytes1);
                                    Array.Reverse(bytes2);
                                    WriteItems.AddRange(bytes1);
                                    WriteItems.AddRange(bytes2);
                                }
                            }
                            else
                            {
                                // Format 1,0,3,2 takes this path and sends the high word first
                                // with each word low byte first, giving 22 11 44 33.
                                if (ByteHigh > ByteLow)
                                {
                                    WriteItems.AddRange(bytes2);
                                    WriteItems.AddRange(bytes1);
                                }
                                else
                                {
                                    Array.Reverse(bytes1);
                                    Array.Reverse(bytes2);
                                    WriteItems.AddRange(bytes2);
                                    WriteItems.AddRange(bytes1);
                                }
                            }
                            // A 32-bit value fills two registers, so the next node in the run must
                            // start two addresses on.
                            WriteAdd = 2;
                        }
                        else if (item.DataType == TypeCode.UInt32)
                        {
                            // uint.Parse rejects negative numbers with OverflowException.
                            uint values = uint.Parse(item.WriteValue.ToString());
                            s.Value = values;
                            // The unsigned value then goes through the same word and byte ordering
                            // as Int32.
                            byte[] bytes = BitConverter.GetBytes(values);
                            byte[] bytes1 = bytes.Take(2).ToArray();
                            byte[] bytes2 = bytes.Skip(2).ToArray();
                            int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                            int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                            int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                            int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                            if (ByteHigh > WordHigh)
                            {
                                if (ByteHigh > ByteLow)
                                {
                                    WriteItems.AddRange(bytes1);
                                    WriteItems.AddRange(bytes2);
                                }
                                else
                                {
                                    Array.Reverse(bytes1);
                                    Array.Reverse(bytes2);
                                    WriteItems.AddRange(bytes1);
                                    WriteItems.AddRange(bytes2);
                                }
                            }
                            else
                            {
                                if (ByteHigh > ByteLow)
                                {
                                    WriteItems.AddRange(bytes2);
                                    WriteItems.AddRange(bytes1);
                                }
                                else
                                {
                                    Array.Reverse(bytes1);
                                    Array.Reverse(bytes2);
                                    WriteItems.AddRange(bytes2);
                                    WriteItems.AddRange(bytes1);
                                }
                            }
                            // Two registers again, as for the other 32-bit types.
                            WriteAdd = 2;
                        }
                        else if (item.DataType == TypeCode.Single)
                        {
                            // A direct unboxing cast, so WriteValue must be a boxed float. A
                            // double or a string throws, and the exception is caught and logged at
                            // the end of the method.
                            float values = (float)item.WriteValue;
                            // Value keeps the float. Single uses the same four-byte ordering as
                            // Int32, so with Format 0,1,2,3 the value 1.0f goes out as 3F 80 00
                            // 00.
                            s.Value = values;
                            byte[] bytes = BitConverter.GetBytes(values);
                            byte[] bytes1 = bytes.Take(2).ToArray();
                            byte[] bytes2 = bytes.Skip(2).ToArray();
                            int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                            int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                            int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                            int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                            if (ByteHigh > WordHigh)
                            {
                                if (ByteHigh > ByteLow)
                                {
                                    WriteItems.AddRange(bytes1);
                                    WriteItems.AddRange(bytes2);
                                }
                                else
                                {
                                    Array.Reverse(bytes1);
                                    Array.Reverse(bytes2);
                                    WriteItems.AddRange(bytes1);
                                    WriteItems.AddRange(bytes2);
                                }
                            }
                            else
                            {
                                if (ByteHigh > ByteLow)
                                {
                                    WriteItems.AddRange(bytes2);
                                    WriteItems.AddRange(bytes1);
                                }
                                else
                                {
                                    Array.Reverse(bytes1);
                                    Array.Reverse(bytes2);
                                    WriteItems.AddRange(bytes2);
                                    WriteItems.AddRange(bytes1);
                                }
                            }
                            WriteAdd = 2;
                        }
                    }
                    else
                    {
                        // The limit of 120 bytes is checked before a value is appended, so a final
                        // 32-bit value can bring the request to 124 bytes (62 registers).
                        if (WriteItems.Count < 120)
                        {
                            // The next node must start right after the previous value. For
                            // example, a 32-bit value at 10 means the next node must be at 12.
                            if (ItemAddress + WriteAdd == item.AddressNumber)
                            {
                                // The run advances by whole values, so a 32-bit value at 10 and a
                                // 16-bit value at 12 are packed back to back.
                                ItemAddress = item.AddressNumber;
                                Node s = new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, WriteValue = item.WriteValue };
                                netCallBack.ItemValues.Add(s);
                                // Each type is encoded exactly as in the first-node branch above,
                                // so a change to one encoding has to be made in both places.
                                if (item.DataType == TypeCode.Int16)
                                {
                                    // short.Parse throws OverflowException for out-of-range input,
                                    // which drops the whole run, including the nodes already
                                    // encoded.
                                    short values = short.Parse(item.WriteValue.ToString());
                                    s.Value = values;
                                    byte[] bytes = BitConverter.GetBytes(values);
                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                    if (ByteHigh < ByteLow)
                                    {
                                        Array.Reverse(bytes);
                                    }
                                    WriteItems.AddRange(bytes);
                                    // A 16-bit value moves the expected next address on by one.
                                    WriteAdd = 1;
                                }
                                else if (item.DataType == TypeCode.UInt16)
                                {
                                    // The same unsigned parse as in the first-node branch applies,
                                    // so a negative value throws.
                                    ushort values = ushort.Parse(item.WriteValue.ToString());
                                    s.Value = values;
                                    byte[] bytes = BitConverter.GetBytes(values);
                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                    if (ByteHigh < ByteLow)
                                    {
                                        Array.Reverse(bytes);
                                    }
                                    WriteItems.AddRange(bytes);
                                    WriteAdd = 1;
                                }
                                else if (item.DataType == TypeCode.Int32)
                                {
                                    // This uses the same four-byte encoding as the first-node
                                    // Int32 branch.
                                    int values = int.Parse(item.WriteValue.ToString());
                                    s.Value = values;
                                    byte[] bytes = BitConverter.GetBytes(values);
                                    byte[] bytes1 = bytes.Take(2).ToArray();
                                    byte[] bytes2 = bytes.Skip(2).ToArray();
                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                    int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                                    int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                                    if (ByteHigh > WordHigh)
                                    {
                                        if (ByteHigh > ByteLow)
                                        {
                                            WriteItems.AddRange(bytes1);
                                            WriteItems.AddRange(bytes2);
                                        }
                                        else
                                        {
                                            Array.Reverse(bytes1);
                                            Array.Reverse(bytes2);
                                            WriteItems.AddRange(bytes1);
                                            WriteItems.AddRange(bytes2);
                                        }
                                    }
                                    else
                                    {
                                        if (ByteHigh > ByteLow)
                                        {
                                            WriteItems.AddRange(bytes2);
                                            WriteItems.AddRange(bytes1);
                                        }
                                        else
                                        {
                                            Array.Reverse(bytes1);
                                            Array.Reverse(bytes2);
                                            WriteItems.AddRange(bytes2);
                                            WriteItems.AddRange(bytes1);
                                        }
                                    }
                                    // Two registers again, so the run now expects its next node at
                                    // ItemAddress + 2.
                                    WriteAdd = 2;
                                }
                                else if (item.DataType == TypeCode.UInt32)
                                {
                                    // uint.Parse applies here as well, with OverflowException for
                                    // a negative value.
                                    uint values = uint.Parse(item.WriteValue.ToString());
                                    s.Value = values;
                                    byte[] bytes = BitConverter.GetBytes(values);
                                    byte[] bytes1 = bytes.Take(2).ToArray();
                                    byte[] bytes2 = bytes.Skip(2).ToArray();
                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                    int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                                    int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                                    if (ByteHigh > WordHigh)
                                    {
                                        if (ByteHigh > ByteLow)
                                        {
                                            WriteItems.AddRange(bytes1);
                                            WriteItems.AddRange(bytes2);
                                        }
                                        else
                                        {
                                            Array.Reverse(bytes1);
                                            Array.Reverse(bytes2);
                                            WriteItems.AddRange(bytes1);
                                            WriteItems.AddRange(bytes2);
                                        }
                                    }
                                    else
                                    {
                                        if (ByteHigh > ByteLow)
                                        {
                                            WriteItems.AddRange(bytes2);
                                            WriteItems.AddRange(bytes1);
                                        }
                                        else
                                        {
                                            Array.Reverse(bytes1);
                                            Array.Reverse(bytes2);
                                            WriteItems.AddRange(bytes2);
                                            WriteItems.AddRange(bytes1);
                                        }
                                    }
                                    WriteAdd = 2;
                                }
                                else if (item.DataType == TypeCode.Single)
                                {
                                    // The direct unboxing is repeated here, so a WriteValue that
                                    // is not a boxed float throws and the run is dropped.
                                    float values = (float)item.WriteValue;
                                    s.Value = values;
                                    byte[] bytes = BitConverter.GetBytes(values);
                                    byte[] bytes1 = bytes.Take(2).ToArray();
                                    byte[] bytes2 = bytes.Skip(2).ToArray();
                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                    int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                                    int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                                    if (ByteHigh > WordHigh)
                                    {
                                        if (ByteHigh > ByteLow)
                                        {
                                            WriteItems.AddRange(bytes1);
                                            WriteItems.AddRange(bytes2);
                                        }
                                        else
                                        {
                                            Array.Reverse(bytes1);
                                            Array.Reverse(bytes2);
                                            WriteItems.AddRange(bytes1);
                                            WriteItems.AddRange(bytes2);
                                        }
                                    }
                                    else
                                    {
                                        if (ByteHigh > ByteLow)
                                        {
                                            WriteItems.AddRange(bytes2);
                                            WriteItems.AddRange(bytes1);
                                        }
                                        else
                                        {
                                            Array.Reverse(bytes1);
                                            Array.Reverse(bytes2);
                                            WriteItems.AddRange(bytes2);
                                            WriteItems.AddRange(bytes1);
                                        }
                                    }
                                    WriteAdd = 2;
                                }
                            }
                            else if (ItemAddress == item.AddressNumber)
                            {
                                // A node that repeats the last address is skipped without a
                                // callback entry and stays due.
                                continue;
                            }
                            else
                            {
                                // A gap ends the run. Nodes after the gap stay pending and go out
                                // in a later cycle.
                                blBreak = true;
                            }
                        }
                        else
                        {
                            // Once 120 or more bytes are collected, the next node ends the run.
                            blBreak = true;
                        }
                    }
                    if (blBreak)
                    {
                        break;
                    }
                }
                // Zero entries occur only when Nodes is empty; otherwise at least the first node
                // is in the callback.
                if (netCallBack.ItemValues.Count > 0)
                {
                    #region 发送数据
                    // WriteRegsiters builds the body from the first address, the collected bytes
                    // and the station, and its StartAdress out value becomes Length.
                    byte[] buffer = WriteRegsiters(FCodeEnum.WriteHoldingRegsiter, (ushort)netCallBack.StartItem.AddressNumber, WriteItems, out StartAdress, out ValueLength, Station);
                    // This overrides the out value, so the buffer for the write reply is always 12
                    // bytes.
                    ValueLength = 12;
                    // The CRC-framed result is what goes out on the serial line.
                    byte[] sends = Crc16(buffer);
                    #endregion

                    #region 请求数据包
                    // The reply must echo this quantity before the written nodes are marked done.
                    netCallBack.Length = StartAdress;//要返回的报文长度
                    // The reply buffer takes the fixed size set above.
                    netCallBack.buffer = new byte[ValueLength];

                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList Exs = new ArrayList();
                        Exs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                        Exs.Add("Send_W_W:" + BitConverter.ToString(sends));
                        Exs.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    #endregion

                    #region 发送数据
                    // An RTU multiple-register frame with no data would be 9 bytes: station,
                    // function code, address (2), quantity (2), byte count and CRC (2). More than
                    // 9 means at least one data byte.
                    if (sends.Length > 9)
                    {
                        // netCallbackRtu is replaced only when the frame is actually sent, so a
                        // rejected frame leaves the previous request as the reply context.
                        netCallbackRtu = netCallBack;
                        // The reply is decoded in NetRs232_DataReceived under lockAOperation,
                        // which OperationRW still holds while this method runs on the poll thread.
                        NetRs232.SendData(sends);
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList Exs = new ArrayList();
                            // This failure log labels the request with WriteCoil's name, although
                            // the frame is a holding-register write.
                            Exs.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteCoil.ToString(), BitConverter.ToString(sends)));
                            Exs.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Parse, cast and framing failures end here; duROW, if the caller started it, is
                // not stopped.
                Log.GetIns().WriteErrorLog(ex, LogType.操作通信);
            }
        }
        #endregion

        #region 数据解析
        /// <summary>
        /// 串口返回解析
        /// </summary>
        /// <param name="sender">返回对象</param>
        /// <param name="data">返回数据</param>
        private void NetRs232_DataReceived(object sender, byte[] data)
        {
            // This runs on whatever thread NetRs232 raises DataReceived from, and the lock below
            // puts it in sequence with OperationRW.
            try
            {
                // Taking the lock means a reply cannot be decoded while OperationRW is still
                // selecting or sending; it waits until that cycle leaves the lock.
                lock (lockAOperation)
                {
                    #region 显示数据
                    // Raw bytes are logged before any check, so frames that fail the CRC still
                    // appear in the detailed log.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList Exs = new ArrayList();
                        Exs.Add("Return:" + BitConverter.ToString(data));
                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    #endregion

                    // Reply handling needs at least 5 bytes, the length of an exception reply (a
                    // single-register read reply is 7). Anything shorter is only logged, the
                    // pending-request timer stays running, and the poll loop sends nothing new
                    // until that timer is stopped.
                    if (data.Length > 4)
                    {
                        #region 校验返回数据
                        // The CRC is computed over every byte except the last two, which hold the
                        // CRC the station sent.
                        ushort Ccrc16 = ReturnCrc16Check(data.Skip(0).Take(data.Length - 2).ToArray());
                        // BitConverter reads in machine byte order. On a little-endian host the
                        // first of the two trailing bytes is the low byte of the received CRC.
                        ushort MCrc16 = BitConverter.ToUInt16(data, data.Length - 2);
                        // On a mismatch nothing is decoded and duROW keeps running, so the request
                        // stays pending.
                        if (Ccrc16 == MCrc16)
                        {
                            // Exception replies carry a function code that matches no case here,
                            // so they go to the default branch. In that branch data[2] is logged
                            // as the exception code.
                            switch ((FCodeEnum)data[1])
                            {
                                // Every case decodes against netCallbackRtu, which is the last
                                // request set by a serial send, whatever function code that
                                // request had.
                                case FCodeEnum.ReadCoil:
                                    // Reads: the byte-count field (data[2]) and its data[2] bytes;
                                    // writes: station, code, address, quantity. The station address
                                    // data[0] is passed separately.
                                    IndParsingCode(FCodeEnum.ReadCoil, netCallbackRtu, data.Skip(2).Take(data[2] + 1).ToArray(), data[0]);
                                    break;
                                // Discrete-input replies take the same slice as the other read
                                // replies.
                                case FCodeEnum.ReadInputCoil:
                                    IndParsingCode(FCodeEnum.ReadInputCoil, netCallbackRtu, data.Skip(2).Take(data[2] + 1).ToArray(), data[0]);
                                    break;
                                case FCodeEnum.ReadHoldingRegsiter:
                                    // For example, the frame 01 03 04 00 0A 00 0B followed by a
                                    // CRC has data[2] = 4, so the five bytes 04 00 0A 00 0B are
                                    // passed with station 1.
                                    IndParsingCode(FCodeEnum.ReadHoldingRegsiter, netCallbackRtu, data.Skip(2).Take(data[2] + 1).ToArray(), data[0]);
                                    break;
                                case FCodeEnum.ReadInputRegsiter:
                                    // Input-register replies share the register decoder in
                                    // IndParsingCode with holding-register replies.
                                    IndParsingCode(FCodeEnum.ReadInputRegsiter, netCallbackRtu, data.Skip(2).Take(data[2] + 1).ToArray(), data[0]);
                                    break;
                                case FCodeEnum.WriteCoil:
                                    // A write echo frame is eight bytes, and Take(6) drops the two
                                    // CRC bytes; data[0] is passed separately and also stays
                                    // inside the six bytes.
                                    IndParsingCode(FCodeEnum.WriteCoil, netCallbackRtu, data.Take(6).ToArray(), data[0]);
                                    break;
                                case FCodeEnum.WriteHoldingRegsiter:
                                    // For example, 01 10 00 64 00 02 followed by a CRC gives the
                                    // six bytes 01 10 00 64 00 02, which IndParsingCode reads as
                                    // address 100 and quantity 2.
                                    IndParsingCode(FCodeEnum.WriteHoldingRegsiter, netCallbackRtu, data.Take(6).ToArray(), data[0]);
                                    break;
                                // Function codes outside these six, exception replies included,
                                // are decoded nowhere, and only the log records them.
                                default:
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList Exs = new ArrayList();
                                        Exs.Add("返回错误格式");
                                        Exs.Add("错误码:" + BitConverter.ToString(data, 1, 1));
                                        Exs.Add("异常码:" + BitConverter.ToString(data, 2, 1));
                                        Exs.Add("异常信息:" + TypeHelper.GetDescription((ErrorEnum)(int)data[2]));
                                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                    break;
                            }
                            // Any reply with a matching CRC, including an exception reply, stops
                            // the pending-request timer. OperationRW only sends while that timer
                            // is stopped, so this releases the next request.
                            duROW.Stop();
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Exs = new ArrayList();
                                Exs.Add("Return:点位赋值结束End");
                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        else
                        {
                            // A CRC mismatch leaves netCallbackRtu as it is, so a later valid
                            // reply is still checked against the same request.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Exs = new ArrayList();
                                Exs.Add("Return:返回的CRC校验码不一致");
                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList Exs = new ArrayList();
                            Exs.Add("Return:数据返回长度不正确");
                            Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // IndParsingCode catches its own exceptions, so this mostly covers the logging and
                // CRC steps; if one of them throws before duROW.Stop, the request stays pending.
                Log.GetIns().WriteErrorLog(ex, LogType.通信异常);
            }
        }
        /// <summary>
        /// 解析返回值
        /// </summary>
        /// <param name="data">通信应答报文</param>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            // This runs inside lockAOperation when called from NetRs232_DataReceived, so node
            // flags only change while OperationRW is not selecting.
            try
            {
                #region 计时器
                // Timestamps use the same millisecond clock as the selection in OperationRW, so
                // ReadInterval comparisons stay consistent.
                var timeSpan = DateTime.Now - new DateTime(1970, 1, 1);
                // Every node decoded from this reply gets this same timestamp, which the next read
                // selection compares with ReadInterval.
                long CurrentTimes = (long)timeSpan.TotalMilliseconds;
                // Node 65500 + Station is the system node of the station that sent the reply
                // (65501 for station 1). Its timestamp is refreshed on every decoded reply.
                Node Status = DeviceItem.SystemItems.Where(item => item.NodeId == 65500 + Station).Cast<Node>().FirstOrDefault();
                // Status is null when no status node exists for the reply's station, for example a
                // station number that no polled node carries; then only the data nodes are
                // updated.
                if (Status != null)
                {
                    // The timestamp is refreshed before the payload is checked, so even a reply
                    // whose payload is rejected below still counts as activity from the station.
                    Status.Timestamp = CurrentTimes;
                }
                #endregion
                // netCallback may belong to a request with a different function code from Fcode;
                // the checks below compare only addresses, lengths and elements.
                switch (Fcode)
                {
                    // Coil replies are decoded bit by bit against the callback's start address.
                    case FCodeEnum.ReadCoil:
                        #region 保持线圈
                        // The payload must be exactly one byte-count byte followed by that many
                        // bytes.
                        if (data[0] + 1 == data.Length)
                        {
                            #region 数组赋值和返回值解析
                            // ByteValue holds only the packed coil bytes without the count byte,
                            // and a count of 0 gives an empty array and no bits.
                            byte[] ByteValue = new byte[data[0]];
                            // Starting the copy at index 1 skips the count byte at data[0].
                            Array.Copy(data, 1, ByteValue, 0, ByteValue.Length);
                            // The bytes are reversed, then each is written as 8 binary digits with
                            // the high bit first, and finally the whole string is reversed. This
                            // leaves CValue[i] as coil i from the start address, low bit of the
                            // first byte first. For example, the payload 01 80 gives CValue[0] =
                            // '1' and CValue[15] = '1'.
                            Array.Reverse(ByteValue);
                            // One 8-digit group is appended per byte, so a count byte of N yields
                            // 8N characters.
                            string CValueAll = "";
                            foreach (byte item in ByteValue)
                            {
                                // Convert.ToString with base 2 drops leading zeros, so PadLeft
                                // restores each byte to exactly 8 digits; 0x05 becomes 00000101.
                                CValueAll += Convert.ToString(item, 2).PadLeft(8, '0');
                            }
                            var CValue = CValueAll.ToCharArray();
                            // Reversing the characters after reversing the bytes puts the least
                            // significant bit of the first byte at index 0.
                            Array.Reverse(CValue);
                            #endregion
                            // There must be at least as many bits as were requested. Padding bits
                            // beyond the request match no node and are skipped.
                            if (CValue.Length >= netCallback.Length)
                            {
                                // The loop visits every returned bit, including padding bits of
                                // the last byte; a bit only takes effect if a copied node sits at
                                // start + i.
                                for (int i = 0; i < CValue.Length; i++)
                                {
                                    #region 查看已读点是否匹配
                                    // This compares SoftElement with enum value 0, while the
                                    // discrete-input branch below compares with InputStatus by
                                    // name.
                                    var Itemsrc = netCallback.ItemValues.Where(item => item.SoftElement == 0 && item.AddressNumber == netCallback.StartItem.AddressNumber + i).FirstOrDefault();
                                    // A bit with no requested node at its address is skipped.
                                    if (Itemsrc != null)
                                    {
                                        #region  通道点内没有设备
                                        // All SubItems nodes with that NodeId are updated, so
                                        // nodes sharing an id share one decoded value.
                                        var RNodes = DeviceItem.SubItems.Where(item => item.NodeId == Itemsrc.NodeId).Cast<Node>().ToList();
                                        if (RNodes != null && RNodes.Count() > 0)
                                        {
                                            RNodes.ForEach(vu =>
                                            {
                                                // The decoded bit is stored as a boxed bool, while
                                                // the register branches store numeric types.
                                                vu.Value = CValue[i] == '1' ? true : false;
                                                // ReadFlag = !RFlag marks the node as read for this
                                                // round, so the read selection skips it until RFlag
                                                // flips.
                                                vu.ReadFlag = !duROW.RFlag;
                                                // This timestamp is what the ReadInterval check in
                                                // OperationRW measures from.
                                                vu.Timestamp = CurrentTimes;
                                                // Clearing Read ends a one-off read request; after
                                                // that only the ReadFlag round and ReadInterval
                                                // decide when the node is read again.
                                                vu.Read = false;
                                            });
                                        }
                                        #endregion
                                    }
                                    #endregion
                                }
                            }
                            else
                            {
                                // With fewer bits than requested nothing is assigned, the nodes
                                // keep ReadFlag equal to RFlag, and a later read selects them
                                // again.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList Exs = new ArrayList();
                                    Exs.Add("返回错误格式");
                                    Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        else
                        {
                            // A count byte that disagrees with the payload length rejects the
                            // whole reply without touching any node.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Exs = new ArrayList();
                                Exs.Add("返回错误格式");
                                Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        #endregion
                        break;
                    // Discrete inputs are decoded exactly like coils, except for the element
                    // filter.
                    case FCodeEnum.ReadInputCoil:
                        #region 读离散输入
                        // The count byte must again account for every remaining byte of the
                        // payload.
                        if (data[0] + 1 == data.Length)
                        {
                            #region 数组赋值和返回值解析
                            byte[] ByteValue = new byte[data[0]];
                            Array.Copy(data, 1, ByteValue, 0, ByteValue.Length);
                            // The same byte and character reversal as for coils maps bit i to
                            // address start + i.
                            Array.Reverse(ByteValue);
                            string CValueAll = "";
                            foreach (byte item1 in ByteValue)
                            {
                                CValueAll += Convert.ToString(item1, 2).PadLeft(8, '0');
                            }
                            var CValue = CValueAll.ToCharArray();
                            Array.Reverse(CValue);
                            #endregion
                            // As for coils, there must be at least as many bits as were requested.
                            if (CValue.Length >= netCallback.Length)
                            {
                                for (int i = 0; i < CValue.Length; i++)
                                {
                                    #region 查看已读点是否匹配
                                    // Only input-status entries at start + i are matched. Bits
                                    // with no node are ignored.
                                    var Itemsrc = netCallback.ItemValues.Where(item => item.SoftElement == SoftElementEnum.InputStatus && item.AddressNumber == netCallback.StartItem.AddressNumber + i).FirstOrDefault();
                                    if (Itemsrc != null)
                                    {
                                        #region  通道点内没有设备
                                        // Each matched entry updates all SubItems nodes with its
                                        // NodeId.
                                        var RNodes = DeviceItem.SubItems.Where(item => item.NodeId == Itemsrc.NodeId).Cast<Node>().ToList();
                                        if (RNodes != null && RNodes.Count() > 0)
                                        {
                                            RNodes.ForEach(vu =>
                                            {
                                                // The input bit is stored as a boxed bool, and the
                                                // node is marked read for this round below.
                                                vu.Value = CValue[i] == '1' ? true : false;
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                        #endregion
                                    }
                                    #endregion
                                }
                            }
                            else
                            {
                                // Too few bits leave the nodes unchanged and still due.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList Exs = new ArrayList();
                                    Exs.Add("返回错误格式");
                                    Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        else
                        {
                            // A payload whose length disagrees with its count byte is rejected
                            // without updating any node.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Exs = new ArrayList();
                                Exs.Add("返回错误格式");
                                Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        #endregion
                        break;
                    // Both register reads share one decoder, and the function code only picks the
                    // element the callback entries must carry.
                    case FCodeEnum.ReadHoldingRegsiter:
                    case FCodeEnum.ReadInputRegsiter:
                        #region 读保持寄存器/读输入寄存器
                        // The count byte plus the data must fill the payload exactly, matching the
                        // data[2] + 1 bytes taken in NetRs232_DataReceived; a truncated frame
                        // fails this test.
                        if (data[0] + 1 == data.Length)
                        {
                            #region 数组赋值和返回值解析
                            // The register count is half the byte count, rounded down. For
                            // example, 8 bytes give 4 registers, so only nodes with an address
                            // below start + 4 are decoded.
                            int valueLength = (int)Math.Floor(data[0] / 2d);
                            // The element type is chosen by function code, so one branch serves
                            // both holding and input registers.
                            foreach (var RItem in netCallback.ItemValues.Where(item => item.SoftElement == (Fcode == FCodeEnum.ReadHoldingRegsiter ? SoftElementEnum.HoldingRegister : SoftElementEnum.InputRegister) && item.AddressNumber < netCallback.StartItem.AddressNumber + valueLength).ToArray())
                            {
                                // This is the node's register offset from the start of the
                                // request, not a byte offset.
                                int ByteIndex = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                #region 查看已读点是否匹配
                                if (RItem != null)
                                {
                                    #region  通道点内没有设备
                                    // Values go to every SubItems node that carries the copy's
                                    // NodeId.
                                    var RNodes = DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId).Cast<Node>().ToList();
                                    if (RNodes != null && RNodes.Count() > 0)
                                    {
                                        // DataStart is computed again in each type branch, and all
                                        // types use the same register-to-byte mapping.
                                        int DataStart;
                                        // The node's DataType decides how many bytes are consumed:
                                        // two for 16-bit types, four for 32-bit types and Single.
                                        switch (RItem.DataType)
                                        {
                                            case TypeCode.Int16:
                                                // The offset is doubled for two bytes per register,
                                                // plus one to skip the byte-count byte. For example,
                                                // start 100 and node 102 give DataStart = 5.
                                                DataStart = (ByteIndex * 2) + 1;
                                                // A value that would run past the end of the payload
                                                // is left undecoded, and the node keeps its old
                                                // value and timestamp.
                                                if (data.Length >= DataStart + 2)
                                                {
                                                    byte[] HBytes = new byte[2];
                                                    Array.Copy(data, DataStart, HBytes, 0, 2);
                                                    // Only the positions of 0 and 1 in Format matter for
                                                    // a 16-bit value.
                                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                                    // If the high byte comes before the low byte in
                                                    // Format, the register is big-endian on the wire. It
                                                    // is reversed here for little-endian BitConverter.
                                                    if (ByteHigh < ByteLow)
                                                    {
                                                        Array.Reverse(HBytes);
                                                    }
                                                    // For example, with a Format beginning 0,1 the
                                                    // payload bytes 01 2C become 2C 01 and decode to
                                                    // 300, and FF FE decodes to -2.
                                                    short HValue = BitConverter.ToInt16(HBytes, 0);
                                                    // Every node with the matching NodeId receives the
                                                    // same value, flag and timestamp.
                                                    RNodes.ForEach(vu =>
                                                    {
                                                        vu.Value = HValue;
                                                        vu.ReadFlag = !duROW.RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                                break;
                                            case TypeCode.UInt16:
                                                // This uses the same offset rule as Int16.
                                                DataStart = (ByteIndex * 2) + 1;
                                                if (data.Length >= DataStart + 2)
                                                {
                                                    byte[] HBytes = new byte[2];
                                                    Array.Copy(data, DataStart, HBytes, 0, 2);
                                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                                    if (ByteHigh < ByteLow)
                                                    {
                                                        Array.Reverse(HBytes);
                                                    }
                                                    // The same two bytes FF FE that read as -2 in the
                                                    // Int16 branch read as 65534 here.
                                                    ushort HValue = BitConverter.ToUInt16(HBytes, 0);
                                                    RNodes.ForEach(vu =>
                                                    {
                                                        vu.Value = HValue;
                                                        vu.ReadFlag = !duROW.RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                                break;
                                            case TypeCode.Int32:
                                                DataStart = (ByteIndex * 2) + 1;
                                                // A 32-bit value spans two registers; with start 100
                                                // and node 102, DataStart is 5, so the payload must
                                                // hold at least 9 bytes.
                                                if (data.Length >= DataStart + 4)
                                                {
                                                    byte[] HBytes = new byte[4];
                                                    byte[] HBytesF = new byte[2];
                                                    byte[] HBytesL = new byte[2];
                                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                                    int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                                                    int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                                                    // Format index 0 is the high byte and 2 is the high
                                                    // word. HBytesF ends up as the high word and HBytesL
                                                    // as the low word, each in little-endian order, and
                                                    // they are combined below.
                                                    if (ByteHigh < WordHigh)
                                                    {
                                                        // With Format 0,1,2,3 this path runs: the payload 11
                                                        // 22 33 44 gives HBytesF 22 11 and HBytesL 44 33,
                                                        // which combine to 0x11223344.
                                                        if (ByteHigh < ByteLow)
                                                        {
                                                            Array.Copy(data, DataStart, HBytesF, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesL, 0, 2);
                                                            Array.Reverse(HBytesL);
                                                            Array.Reverse(HBytesF);
                                                        }
                                                        else
                                                        {
                                                            // Here the bytes are already low byte first within
                                                            // each word; with Format 1,0,3,2 the payload 22 11
                                                            // 44 33 again reads back as 0x11223344.
                                                            Array.Copy(data, DataStart, HBytesF, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesL, 0, 2);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The low word comes first on the wire: with Format
                                                        // 2,3,0,1 the payload 33 44 11 22 reads back as
                                                        // 0x11223344, the same layout
                                                        // SendWriteHoldingRegsiter produces for that Format.
                                                        if (ByteHigh < ByteLow)
                                                        {
                                                            Array.Copy(data, DataStart, HBytesL, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesF, 0, 2);
                                                            Array.Reverse(HBytesL);
                                                            Array.Reverse(HBytesF);
                                                        }
                                                        else
                                                        {
                                                            // Low word first with bytes already low first, as
                                                            // with Format 3,2,1,0, so 44 33 22 11 is used as it
                                                            // stands.
                                                            Array.Copy(data, DataStart, HBytesL, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesF, 0, 2);
                                                        }
                                                    }
                                                    // The low word is placed first and the high word
                                                    // second, because BitConverter.ToInt32 expects the
                                                    // whole value little-endian on this host.
                                                    Array.Copy(HBytesL, 0, HBytes, 0, 2);
                                                    Array.Copy(HBytesF, 0, HBytes, 2, 2);
                                                    // ToInt32 reinterprets the four bytes, so a high
                                                    // word of 0xFFFF gives a negative value; the UInt32
                                                    // branch reads the same bytes as unsigned.
                                                    Int32 HValue = BitConverter.ToInt32(HBytes, 0);
                                                    RNodes.ForEach(vu =>
                                                    {
                                                        vu.Value = HValue;
                                                        vu.ReadFlag = !duROW.RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                                break;
                                            // The word and byte ordering is the same as for Int32,
                                            // and only the final conversion differs.
                                            case TypeCode.UInt32:
                                                DataStart = (ByteIndex * 2) + 1;
                                                if (data.Length >= DataStart + 4)
                                                {
                                                    byte[] HBytes = new byte[4];
                                                    byte[] HBytesF = new byte[2];
                                                    byte[] HBytesL = new byte[2];
                                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                                    int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                                                    int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                                                    if (ByteHigh < WordHigh)
                                                    {
                                                        if (ByteHigh < ByteLow)
                                                        {
                                                            Array.Copy(data, DataStart, HBytesF, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesL, 0, 2);
                                                            Array.Reverse(HBytesL);
                                                            Array.Reverse(HBytesF);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, DataStart, HBytesF, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesL, 0, 2);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (ByteHigh < ByteLow)
                                                        {
                                                            Array.Copy(data, DataStart, HBytesL, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesF, 0, 2);
                                                            Array.Reverse(HBytesL);
                                                            Array.Reverse(HBytesF);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, DataStart, HBytesL, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesF, 0, 2);
                                                        }
                                                    }
                                                    Array.Copy(HBytesL, 0, HBytes, 0, 2);
                                                    Array.Copy(HBytesF, 0, HBytes, 2, 2);
                                                    UInt32 HValue = BitConverter.ToUInt32(HBytes, 0);
                                                    RNodes.ForEach(vu =>
                                                    {
                                                        vu.Value = HValue;
                                                        vu.ReadFlag = !duROW.RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                                break;
                                            // Single uses the same ordering, and the four bytes
                                            // are reinterpreted as an IEEE 754 float; with Format
                                            // 0,1,2,3 the payload 3F 80 00 00 decodes to 1.0.
                                            case TypeCode.Single:
                                                DataStart = (ByteIndex * 2) + 1;
                                                if (data.Length >= DataStart + 4)
                                                {
                                                    byte[] HBytes = new byte[4];
                                                    byte[] HBytesF = new byte[2];
                                                    byte[] HBytesL = new byte[2];
                                                    int ByteHigh = DeviceItem.Format.ToList().IndexOf(0);
                                                    int ByteLow = DeviceItem.Format.ToList().IndexOf(1);
                                                    int WordHigh = DeviceItem.Format.ToList().IndexOf(2);
                                                    int WordLow = DeviceItem.Format.ToList().IndexOf(3);
                                                    if (ByteHigh < WordHigh)
                                                    {
                                                        if (ByteHigh < ByteLow)
                                                        {
                                                            Array.Copy(data, DataStart, HBytesF, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesL, 0, 2);
                                                            Array.Reverse(HBytesL);
                                                            Array.Reverse(HBytesF);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, DataStart, HBytesF, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesL, 0, 2);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (ByteHigh < ByteLow)
                                                        {
                                                            Array.Copy(data, DataStart, HBytesL, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesF, 0, 2);
                                                            Array.Reverse(HBytesL);
                                                            Array.Reverse(HBytesF);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, DataStart, HBytesL, 0, 2);
                                                            Array.Copy(data, DataStart + 2, HBytesF, 0, 2);
                                                        }
                                                    }
                                                    Array.Copy(HBytesL, 0, HBytes, 0, 2);
                                                    Array.Copy(HBytesF, 0, HBytes, 2, 2);
                                                    Single HValue = BitConverter.ToSingle(HBytes, 0);
                                                    RNodes.ForEach(vu =>
                                                    {
                                                        vu.Value = HValue;
                                                        vu.ReadFlag = !duROW.RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                                break;
                                            // Any other DataType, such as Boolean, is skipped, and
                                            // the node's value and flags are left as they were.
                                            default:
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // The callback entry has no matching device node, so its
                                        // value is dropped and only logged.
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList Exs = new ArrayList();
                                            Exs.Add(string.Format("读 NodeID{0}:不存在", RItem.NodeId));
                                            Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                    }
                                    #endregion
                                }
                                #endregion
                            }

                            #endregion
                        }
                        else
                        {
                            // A count byte that disagrees with the payload length rejects the
                            // whole reply, and the nodes stay due for the next read.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Exs = new ArrayList();
                                Exs.Add("读返回的命令长度不正确");
                                Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }

                        #endregion
                        break;
                    // This confirms a coil write; the reply only echoes address and quantity, so
                    // the written values are taken from the callback copies.
                    case FCodeEnum.WriteCoil:
                        #region 控制线圈
                        // A write reply payload here is 6 bytes. After the two leading bytes it
                        // holds the echoed start address and quantity, both big-endian, which is
                        // why they are reversed below.
                        if (data.Length == 6)
                        {
                            // data[0] and data[1] are the station and function code of the echo,
                            // since NetRs232_DataReceived passes the first six frame bytes.
                            byte[] HBytesF = data.Skip(2).Take(2).ToArray();
                            byte[] HBytesL = data.Skip(4).Take(2).ToArray();
                            Array.Reverse(HBytesF);
                            Array.Reverse(HBytesL);
                            // For example, the echo 01 0F 00 64 00 03 gives StartAdd 100 and WNum
                            // 3.
                            UInt16 StartAdd = BitConverter.ToUInt16(HBytesF, 0);
                            UInt16 WNum = BitConverter.ToUInt16(HBytesL, 0);
                            // The echoed wire address is one less than the node's AddressNumber.
                            // For example, node address 101 is echoed as 100.
                            if (StartAdd + 1 == netCallback.StartItem.AddressNumber)
                            {
                                // The echoed quantity must equal the Length recorded when the
                                // request was built.
                                if (WNum == netCallback.Length)
                                {
                                    // Every copied entry is marked, because the builder only
                                    // copied the nodes that went into the request.
                                    foreach (Node Witem in netCallback.ItemValues)
                                    {
                                        #region  通道点内没有设备
                                        // Each entry updates every SubItems node with the same
                                        // NodeId.
                                        var WNodes = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                        if (WNodes != null && WNodes.Count() > 0)
                                        {
                                            WNodes.ForEach(vu =>
                                            {
                                                // WriteFlag = !WFlag removes the node from the
                                                // current write round. WritePriority 0 takes it out
                                                // of the priority list, and Value takes the
                                                // confirmed write value.
                                                vu.WriteFlag = !duROW.WFlag;
                                                vu.WritePriority = 0;
                                                vu.Value = Witem.WriteValue;
                                                // Write = false ends the node's write request, so
                                                // the write filters in OperationRW skip it until
                                                // Write is set again.
                                                vu.Write = false;
                                            });
                                        }
                                        #endregion
                                    }
                                }
                                else
                                {
                                    // On a quantity mismatch no node is marked, so they keep
                                    // WriteFlag equal to WFlag and are sent again in a later
                                    // cycle; the handler still stops duROW.
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList Exs = new ArrayList();
                                        Exs.Add("写入地址长度和返回地址长度不匹配");
                                        Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                // A different echoed address is handled the same way: nothing is
                                // marked and the nodes stay due.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList Exs = new ArrayList();
                                    Exs.Add("写入起始地址和返回起始地址不匹配");
                                    Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }

                        }
                        else
                        {
                            // A payload of other than six bytes, for example from a five-byte
                            // frame, is rejected here.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Exs = new ArrayList();
                                Exs.Add("写入返回的命令长度不正确");
                                Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        #endregion
                        break;
                    case FCodeEnum.WriteHoldingRegsiter:
                        #region 写保持寄存
                        // This has the same 6-byte echo layout as the coil write reply above.
                        if (data.Length == 6)
                        {
                            // Bytes 2 and 3 hold the echoed address and bytes 4 and 5 the
                            // quantity, each reversed below for BitConverter.
                            byte[] HBytesF = data.Skip(2).Take(2).ToArray();
                            byte[] HBytesL = data.Skip(4).Take(2).ToArray();
                            Array.Reverse(HBytesF);
                            Array.Reverse(HBytesL);
                            // For example, the echo 01 10 00 64 00 02 gives StartAdd 100 and WNum
                            // 2, so a node address of 101 and a recorded Length of 2 confirm the
                            // write.
                            UInt16 StartAdd = BitConverter.ToUInt16(HBytesF, 0);
                            UInt16 WNum = BitConverter.ToUInt16(HBytesL, 0);
                            // Again, the echoed wire address is one less than the node's
                            // AddressNumber.
                            if (StartAdd + 1 == netCallback.StartItem.AddressNumber)
                            {
                                // The quantity check uses the Length recorded from WriteRegsiters'
                                // StartAdress out value.
                                if (WNum == netCallback.Length)
                                {
                                    // Each callback copy stands for a value that went into the
                                    // confirmed request.
                                    foreach (Node Witem in netCallback.ItemValues)
                                    {
                                        #region  通道点内没有设备
                                        var WNodes = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                        if (WNodes != null && WNodes.Count() > 0)
                                        {
                                            WNodes.ForEach(vu =>
                                            {
                                                vu.WriteFlag = !duROW.WFlag;
                                                vu.WritePriority = 0;
                                                // Value takes the requested value without reading
                                                // the register back from the device.
                                                vu.Value = Witem.WriteValue;
                                                // Clearing Write removes the node from both the
                                                // priority and the normal write filters.
                                                vu.Write = false;
                                            });
                                        }
                                        #endregion
                                    }
                                }
                                else
                                {
                                    // With a quantity mismatch nothing is marked, and the nodes
                                    // are written again in a later cycle.
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList Exs = new ArrayList();
                                        Exs.Add("写入地址长度和返回地址长度不匹配");
                                        Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                // With an address mismatch nothing is marked either.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList Exs = new ArrayList();
                                    Exs.Add("写入起始地址和返回起始地址不匹配");
                                    Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }

                        }
                        else
                        {
                            // A payload of other than six bytes is rejected without changing any
                            // node.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Exs = new ArrayList();
                                Exs.Add("写入返回的命令长度不正确");
                                Exs.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(Exs, LogType.操作通信, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        #endregion
                        break;
                    // Any other code leaves the nodes as they are, and only the status timestamp
                    // above was refreshed.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // This catch does not rethrow, so NetRs232_DataReceived still goes on to run
                // duROW.Stop after a decoding failure.
                Log.GetIns().WriteErrorLog(ex, LogType.通信异常);
            }
        }

        #endregion

        #endregion
        #endregion

    }
}
