/*
 * Polls the holding registers of a Modbus TCP device one station at a time, decodes the replies
 * into the device's nodes, and moves on past stations that do not answer in time.
 * RWBitRegsiterThread is the loop. When ExecuteCount is 0 it calls OperationRW to send one
 * request; otherwise it counts scan intervals until RequestTimeout is passed and then calls
 * TimeElapsedComplete. OperationRW sends writes that carry a priority first, then steps through
 * read passes and write passes, and records the kind of request and its station in OperationFlag.
 * IndParsingCode checks each reply, stores values or write results in the matching SubItems and
 * marks them done for the pass. RFlag, WFlag, the nodes' ReadFlag and WriteFlag, ExecuteCount and
 * OperationFlag are the state these methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MIMETIA.Interface;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.Log;
using System.Collections;

namespace MIMETIA.Modbus
{
    /// <summary>
    /// Works only on nodes whose SoftElement is HoldingRegister and handles only the read and write
    /// holding register codes; any other FunctionCode falls to the default branch of OperationRW,
    /// which restarts the cycle with a read.
    /// </summary>
    public class Operation_CS800_D700_TimeOutNew : OperationTcp, IDisposable
    {
        /// <summary>
        /// The device passed in supplies the SubItems, SystemItems, Format, timing values and bool
        /// flag array that every method below reads.
        /// </summary>
        public Operation_CS800_D700_TimeOutNew(Device DeviceItem)
            : base(DeviceItem)
        {
            try
            {
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.TxRx);
            }
        }
        /// <summary>
        /// Runs when a request has gone unanswered for longer than RequestTimeout. It reads
        /// OperationFlag, which OperationRW sets to {kind, station} with kind 1 for a write and 2
        /// for a read. It then marks every node of that station as handled in the current pass, so
        /// the next OperationRW call picks another station instead of asking the silent one again.
        /// </summary>
        private void TimeElapsedComplete()
        {
            try
            {
                #region 解决设备重连后，指令还是上一个状态，从而导致后续逻辑不再执行
                // OperationFlag is null until a first request is sent, and with fewer than two
                // entries there is no station to release, so nothing is marked.
                if (OperationFlag != null && OperationFlag.Count() > 1)
                {
                    // Index 1 of the device's bool OperationFlag switches on the detailed text
                    // logs used throughout this class; index 0 is the run flag of the polling
                    // loop.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList readmeLog = new ArrayList();
                        // ExecuteCount in this entry is the number of scan intervals counted since
                        // the send, which shows how long the station stayed silent.
                        readmeLog.Add(string.Format(" 状态{2}:超时,{0},站号{1}",
                                          FunctionCode.ToString(), OperationFlag.Count() > 1 ? OperationFlag[1] : 0, ExecuteCount));
                        Log.GetIns().WriteReadmeLog(readmeLog, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");
                    }

                    //重新 执行下一个监听的地址，向下一个地址
                    List<Node> FHItems = DeviceItem.SubItems.Where(s => s.StationNo == OperationFlag[1]).Cast<Node>().ToList();

                    // For a timed-out write, WriteFlag = !WFlag takes the nodes out of the current
                    // write pass and WritePriority = 0 drops them from the priority branch of
                    // OperationRW. Write stays set, so once WFlag flips at the end of the pass the
                    // same nodes are eligible and are written again.
                    if (OperationFlag[0] == 1)
                    {
                        List<Node> WItems = FHItems.Where(item => item.Write).ToList();
                        WItems.ForEach(w =>
                        {
                            w.WriteFlag = !WFlag;
                            w.WritePriority = 0;
                        });
                    }
                    else if (OperationFlag[0] == 2)
                    {
                        // For a timed-out read, the nodes get ReadFlag = !RFlag so the ReadFlag ==
                        // RFlag test skips them in this pass. Read stays set until a reply comes.
                        List<Node> RItems = FHItems.ToList();
                        RItems.ForEach(r => r.ReadFlag = !RFlag);
                    }
                }


                // TimeOutTimes counts timeouts since the last send, because RWBitRegsiterThread
                // clears it only when it sends. At the sixth timeout in a row the client is set
                // enabled again, and the loop needs that because it sends only while
                // netTcpClient.Enabled is true.
                if (TimeOutTimes > 5)                
                    netTcpClient.Enabled = true;                      
                
                #endregion
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.TxRx);
            }
        }
        

        /// <summary>
        /// Polling loop that runs while index 0 of the device's bool OperationFlag is true.
        /// ExecuteCount counts scan intervals since the last send: at 0 a request goes out, and
        /// once ExecuteCount * ScanRate exceeds RequestTimeout the request counts as lost. Example
        /// with ScanRate 100 and RequestTimeout 1000: at 10 the product 1000 is not greater, so the
        /// timeout fires at 11, after eleven sleeps or about 1.1 s. Exceptions are logged per
        /// iteration so one failure does not end the loop.
        /// </summary>
        protected override void RWBitRegsiterThread(object Value)
        {
            try
            {
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    #region 4
                    try
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logReadme = new ArrayList();
                            logReadme.Add(string.Format("ExecuteCount:{0},&& netTcpClient.Enabled{1},TimeOutTimes{2}", ExecuteCount, netTcpClient.Enabled, TimeOutTimes));
                            Log.GetIns().WriteReadmeLog(logReadme, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send_RW");
                        }

                        // ExecuteCount reaches 0 after a timeout or after TimeOutStop(-1), through
                        // the increment below. If the client is disabled at 0, nothing is sent and
                        // the count keeps climbing, so the timeout branch still runs and can
                        // enable the client again.
                        if ((ExecuteCount == 0) && (netTcpClient.Enabled))
                        {
                            // Sending ends the run of timeouts that TimeElapsedComplete uses to
                            // decide when to enable the client.
                            TimeOutTimes = 0;
                            OperationRW();//首先执行参数数据
                        }
                        else if ((ExecuteCount * DeviceItem.ScanRate > DeviceItem.RequestTimeout))
                        {
                            TimeOutTimes++;
                            TimeElapsedComplete();
                            // The increment below turns -1 into 0, and the sleep is skipped at 0,
                            // so the next iteration sends to another station at once.
                            ExecuteCount = -1;
                        }
                    }
                    catch (Exception err)
                    {
                        Log.GetIns().WriteErrorLog(err, Log.LogType.TxRx);
                    }
                    #endregion 
                    ExecuteCount++;

                    // After a send the count becomes 1 and the thread sleeps one ScanRate. At 0
                    // the sleep is skipped, so a request that follows a timeout or a finished pass
                    // is not delayed.
                    if (ExecuteCount != 0)
                        Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.TxRx);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Sends at most one request per call. Writes with Write set and WritePriority above 0 go
        /// first; otherwise FunctionCode steps through a read pass and then a write pass. Each
        /// request holds every selected node at the station of the first selected node.
        /// OperationFlag records {1, station} for a write or {2, station} for a read, so
        /// TimeElapsedComplete knows which nodes to release.
        /// </summary>
        internal override void OperationRW()
        {
            try
            {
                #region 6
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logReadme = new ArrayList();
                    logReadme.Add("ExecuteCount:" + ExecuteCount);
                    logReadme.Add("FunctionCode:" + FunctionCode.ToString());
                    logReadme.Add("WFlag:" + WFlag.ToString()); logReadme.Add("RFlag:" + RFlag.ToString());
                    Log.GetIns().WriteReadmeLog(logReadme, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }

                // Milliseconds since 1970 taken from local DateTime.Now, not UTC. IndParsingCode
                // uses the same formula for Timestamp, and the node times tested below are
                // compared on this scale.
                TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long CurrentTimes = (long)span.TotalMilliseconds;


                // Only nodes with a station number above 0 are polled; the rest never appear in
                // any request from this class.
                List<Node> FHItems = DeviceItem.SubItems.Where(s => s.StationNo > 0).Cast<Node>().ToList();

                #region 开始规划站号,写数据
                if (FHItems.Count() > 0)
                {
                    // A node qualifies for writing only while its WriteTimeSpan lies within
                    // DeviceItem.Timeout ms of now. For example, with Timeout 5000 a write stamped
                    // 6 s ago is left out.
                    List<Node> WSItems = FHItems.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();

                    // Writes with a WritePriority above 0 take the whole call ahead of both the
                    // read pass and the ordinary write pass.
                    List<Node> WItems1 = WSItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write && item.WritePriority > 0).ToList();

                    if ((WItems1 != null) && (WItems1.Count() > 0))
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logReadme = new ArrayList();
                            logReadme.Add("ExecuteCount:" + ExecuteCount);
                            logReadme.Add("FunctionCode:" + FunctionCode.ToString());
                            logReadme.Add("WritePriority:" + WItems1.Count());
                            Log.GetIns().WriteReadmeLog(logReadme, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }

                        // Only nodes whose WriteFlag equals WFlag belong to the current write
                        // pass; a node written or timed out in this pass holds !WFlag.
                        List<Node> DSWItems = WItems1.Where(item => item.WriteFlag == WFlag).ToList();
                        if (DSWItems.Count > 0)
                        {
                            Node WItemsFristHoldingRegsiter = DSWItems.FirstOrDefault();
                            List<Node> WItems = DSWItems.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                            OperationFlag = new int[] { 1, WItemsFristHoldingRegsiter.StationNo };
                            // LiFlag++ passes the current value and then advances it, so every
                            // request sent from this class carries a new number.
                            SendWriteHoldingRegsiter(WItems, LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                        }
                        else
                        {
                            // Every priority write already holds !WFlag, so WFlag is flipped to
                            // start a new write pass. The flip stays even when nothing then
                            // matches, and it also changes which nodes the ordinary write case
                            // selects.
                            WFlag = !WFlag;
                            List<Node> DSWItems1 = WItems1.Where(item => item.WriteFlag == WFlag).ToList();
                            if (DSWItems1.Count > 0)
                            {
                                Node WItemsFristHoldingRegsiter = DSWItems1.FirstOrDefault();
                                List<Node> WItems = DSWItems1.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();

                                OperationFlag = new int[] { 1, WItemsFristHoldingRegsiter.StationNo };
                                SendWriteHoldingRegsiter(WItems, LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                            }
                        }
                    }
                    else
                    {
                        // FunctionCode keeps the phase from call to call. It stays
                        // ReadHoldingRegsiter until no node is left to read in the pass, then
                        // WriteHoldingRegsiter until no write is left, and then it returns to
                        // reading.
                        switch (FunctionCode)
                        {
                            #region 功能码--读
                            //0x03  读多个保持寄存器  读一个或多个保持寄存器的内容。
                            //0x01  读多个线圈  读逻辑线圈的当前状态（ON/OFF）。
                            //0x02  读多个离散输入  读离散输入的通断状态（ON/OFF）。
                            //0x04  读输入寄存器  读一个或多个输入寄存器的内容。
                            //0x05  强制单线圈  强制一个逻辑线圈的通断状态。 
                            //0x0F  强制多个线圈  强制一串连续逻辑线圈的通断状态。 
                            case FCodeEnum.ReadHoldingRegsiter:
                                // A node is readable while either its ReadTimeline or its
                                // ReadTimeSpan lies within DeviceItem.Timeout ms of now; the
                                // second test, !(a < b), is the same as a >= b.
                                List<Node> RSItems = FHItems.Where(item => item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout || !(item.ReadTimeSpan < (CurrentTimes - DeviceItem.Timeout))).Cast<Node>().ToList();
                                // A node is chosen if it has not yet been read in this pass
                                // (ReadFlag == RFlag). A node with Read set waits for the next pass
                                // like the rest, so a station that does not answer holds up no other.
                                List<Node> RItems = RSItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.ReadFlag == RFlag).ToList();

                                if ((RItems != null) && (RItems.Count() > 0))
                                {
                                    Node FristNode = RItems.FirstOrDefault();

                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList logReadme = new ArrayList();
                                        logReadme.Add("ReadHoldingRegsiter Read:");
                                        Log.GetIns().WriteReadmeLog(logReadme, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                    // Every selected node at the first node's station goes into
                                    // one request, and nodes of other stations wait for later
                                    // calls.
                                    List<Node> RItemsFristHoldingRegsiter = RItems.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                    // Kind 2 marks a read, so that on a timeout
                                    // TimeElapsedComplete releases this station's nodes by their
                                    // ReadFlag.
                                    OperationFlag = new int[] { 2, FristNode.StationNo };
                                    SendReadHoldingRegsiter(RItemsFristHoldingRegsiter, LiFlag++, FristNode.StationNo);
                                }
                                else
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList logReadme = new ArrayList();
                                        logReadme.Add(string.Format("ReadHoldingRegsiter Stop:Nodes{0}", RSItems != null ? RSItems.Count : 0));
                                        logReadme.Add(string.Format("Current FCodeEnum:{0}", FunctionCode));
                                        Log.GetIns().WriteReadmeLog(logReadme, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }

                                    // Every readable node was either read or given up in this
                                    // pass. Flipping RFlag makes the nodes that hold !RFlag equal
                                    // RFlag again, so the next read phase starts a full pass.
                                    // Example: with RFlag false, the finished nodes hold true;
                                    // after the flip RFlag is true and all of them are selected
                                    // again.
                                    FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                    RFlag = !RFlag;
                                    // goto runs the write case within this same call, so when the
                                    // phase changes a waiting write is sent at once instead of one
                                    // call later.
                                    goto case FCodeEnum.WriteHoldingRegsiter;
                                }

                                break;
                            #endregion
                            #region 功能码--写
                            //0x06  预设单寄存器  把具体二进制值装入一个保持寄存器。 
                            //0x10  预设多寄存器  把具体的二进制值装入一串连续的保持寄存器
                            case FCodeEnum.WriteHoldingRegsiter:

                                // Same recency rule as the priority writes, but WritePriority is
                                // not checked here, so ordinary writes are served too.
                                List<Node> WTItems = FHItems.Where(item => item.WriteTimeSpan >= (CurrentTimes - DeviceItem.Timeout)).Cast<Node>().ToList();
                                List<Node> WItems = WTItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write && item.WriteFlag == WFlag).ToList();
                                if ((WItems != null) && (WItems.Count() > 0))
                                {
                                    Node FristNode = WItems.FirstOrDefault();
                                    List<Node> WItemsFristHoldingRegsiter = WItems.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList logReadme = new ArrayList();
                                        logReadme.Add("WriteHoldingRegsiter Write:");
                                        Log.GetIns().WriteReadmeLog(logReadme, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                    // Kind 1 marks a write, so that on a timeout
                                    // TimeElapsedComplete releases this station's nodes by their
                                    // WriteFlag.
                                    OperationFlag = new int[] { 1, FristNode.StationNo };
                                    SendWriteHoldingRegsiter(WItemsFristHoldingRegsiter, LiFlag++, FristNode.StationNo);
                                }
                                else
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList logReadme = new ArrayList();
                                        logReadme = new ArrayList();
                                        logReadme.Add(string.Format("WriteHoldingRegsiter Stop:Nodes{0}", WTItems != null ? WTItems.Count : 0));
                                        logReadme.Add(string.Format("Current FCodeEnum:{0}", FunctionCode));
                                        Log.GetIns().WriteReadmeLog(logReadme, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                    // The write pass is over. Flipping WFlag makes the nodes still
                                    // marked Write eligible again, and the next phase is reading.
                                    // TimeOutStop(-1) sets ExecuteCount to -1, so the loop's
                                    // increment brings it to 0 and the next read is sent without
                                    // waiting a scan interval.
                                    WFlag = !WFlag;
                                    FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                    TimeOutStop(-1);

                                }
                                break;
                            #endregion
                            default:
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList logReadme = new ArrayList();
                                    logReadme = new ArrayList();
                                    logReadme.Add("default Stop:");
                                    Log.GetIns().WriteReadmeLog(logReadme, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                                // Any other FunctionCode restarts the cycle with a read, in the
                                // same way as the end of a write pass.
                                FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                TimeOutStop(-1);
                                break;
                        }

                    }
                }

                #endregion
                #endregion 1
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.TxRx);
            }

        }

        /// <summary>
        /// Handles one reply from Station, where netCallback carries the request's nodes
        /// (ItemValues, StartItem and Length). It first stamps the station's system node, whatever
        /// the reply holds. For a read it decodes each register value into the matching SubItems
        /// and marks them read for the pass. For a write it checks the echoed address and count
        /// before marking the nodes written. A reply that fails a check only produces a log entry
        /// and changes no data node, and exceptions are caught and logged.
        /// </summary>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
                #region 记录最后通讯时间

                TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long CurrentTimes = (long)span.TotalMilliseconds;

                // The per-station system node has NodeId 65500 + Station, so station 3 gives
                // 65503. Its Timestamp records the time of the last reply from that station.
                Node ErrorNode = DeviceItem.SystemItems.Where(item => item.NodeId == 65500 + Station).Cast<Node>().FirstOrDefault();
                if (ErrorNode != null)
                {
                    ErrorNode.Timestamp = CurrentTimes;
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList readmeLog2 = new ArrayList();
                        readmeLog2.Add(string.Format("站号{0},时间{1}", Station, ErrorNode.Timestamp));
                        Log.GetIns().WriteReadmeLog(readmeLog2, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "_" + Station + "ErrorNodes");
                    }
                }
                #endregion
                // Function codes other than the two handled below change nothing beyond that
                // timestamp.
                switch (Fcode)
                {
                    #region 功能码--读
                    //0x03  读多个保持寄存器  读一个或多个保持寄存器的内容。
                    //0x01  读多个线圈  读逻辑线圈的当前状态（ON/OFF）。
                    //0x02  读多个离散输入  读离散输入的通断状态（ON/OFF）。
                    //0x04  读输入寄存器  读一个或多个输入寄存器的内容。
                    //0x05  强制单线圈  强制一个逻辑线圈的通断状态。 
                    //0x0F  强制多个线圈  强制一串连续逻辑线圈的通断状态。 
                    case FCodeEnum.ReadHoldingRegsiter:
                        // The reply starts with the station, the function code and a byte count,
                        // so a byte count N must come with N + 3 bytes in all. For example, four
                        // registers give data[2] = 8 and a length of 11. A reply shorter than 3
                        // bytes throws here, and the catch below logs it.
                        if (data[2] + 3 == data.Length)
                        {
                            // Number of whole registers returned; an odd byte count drops its last
                            // byte, so 7 gives 3.
                            int valueLength = (int)Math.Floor((double)data[2] / 2);
                            // Nodes whose address lies past the returned registers are skipped;
                            // with StartItem at 40 and 4 registers, only addresses below 44 are
                            // kept. A 32-bit node on the last register still passes this test and
                            // is stopped by the length check inside its branch.
                            Node[] RItems = netCallback.ItemValues.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.AddressNumber < (netCallback.StartItem.AddressNumber + valueLength)).ToArray();//只取安全的长度
                            foreach (Node RItem in RItems)
                            {
                                // Offset in registers from the first address of the request.
                                int AddressLength = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                // The decoded value goes to every SubItem that has this station
                                // and NodeId.
                                List<Node> RItemsR = DeviceItem.SubItems.Where(item => item.StationNo == Station && item.NodeId == RItem.NodeId).Cast<Node>().ToList();
                                if ((RItemsR != null) && (RItemsR.Count() > 0))
                                {
                                    // Only Int16, UInt16, Int32, UInt32 and Single are decoded; a
                                    // node of any other DataType is left unchanged.
                                    if (RItem.DataType == TypeCode.Int16)
                                    {

                                        #region M1Q3  0x03  读多个保持寄存器  读一个或多个保持寄存器的内容。

                                        // Each register takes 2 bytes after the 3-byte header, so
                                        // offset 2 starts at byte 7.
                                        int startIndex = (AddressLength * 2) + 3;
                                        if (data.Length >= (startIndex + 2))//只计算有效数据
                                        {
                                            byte[] ByteStart = new byte[2];
                                            Array.Copy(data, startIndex, ByteStart, 0, 2);

                                            // When 0 comes before 1 in Format, or 0 is missing so
                                            // that IndexOf gives -1, the two bytes are reversed
                                            // before BitConverter. On a little-endian host
                                            // BitConverter reads the first byte as the low one.
                                            // Example: bytes 0x01 0x02 then give 0x0102 = 258, and
                                            // without the reversal they give 0x0201 = 513.
                                            int Int1 = DeviceItem.Format.ToList().IndexOf(0);
                                            int Int2 = DeviceItem.Format.ToList().IndexOf(1);
                                            if (Int1 < Int2)
                                                Array.Reverse(ByteStart);
                                            short IValue = BitConverter.ToInt16(ByteStart, 0);

                                            // ReadFlag = !RFlag takes the node out of the current
                                            // read pass. Read is cleared and Timestamp is set to
                                            // the time of the reply.
                                            RItemsR.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.ReadFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }

                                        #endregion
                                    }
                                    else if (RItem.DataType == TypeCode.UInt16)
                                    {
                                        #region M2Q3  0x03  读多个保持寄存器  读一个或多个保持寄存器的内容。

                                        int startIndex = (AddressLength * 2) + 3;
                                        if (data.Length >= (startIndex + 2))//只计算有效数据
                                        {
                                            byte[] ByteStart = new byte[2];
                                            Array.Copy(data, startIndex, ByteStart, 0, 2);

                                            int Int1 = DeviceItem.Format.ToList().IndexOf(0);
                                            int Int2 = DeviceItem.Format.ToList().IndexOf(1);
                                            if (Int1 < Int2)
                                                Array.Reverse(ByteStart);
                                            // Same byte handling as the Int16 branch, read as
                                            // unsigned, so bytes 0xFF 0xFE give 65534 instead of
                                            // -2.
                                            ushort IValue = BitConverter.ToUInt16(ByteStart, 0);

                                            RItemsR.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.ReadFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                        #endregion
                                    }
                                    else if (RItem.DataType == TypeCode.Int32)
                                    {
                                        #region M3Q3  0x03  读多个保持寄存器  读一个或多个保持寄存器的内容。

                                        // A 32-bit value spans two registers, so 4 bytes from
                                        // startIndex must be present.
                                        int startIndex = (AddressLength * 2) + 3;
                                        if (data.Length >= (startIndex + 4))//只计算有效数据
                                        {
                                            byte[] ByteStart = new byte[4];
                                            byte[] ByteStart1 = new byte[2];
                                            byte[] ByteStart2 = new byte[2];

                                            int Int1 = DeviceItem.Format.ToList().IndexOf(0);
                                            int Int2 = DeviceItem.Format.ToList().IndexOf(1);
                                            int Int3 = DeviceItem.Format.ToList().IndexOf(2);

                                            // Int1 < Int3 (0 before 2 in Format) puts the first
                                            // register into ByteStart1, which becomes the high
                                            // half of the result; otherwise the first register is
                                            // the low half. Int1 < Int2 reverses the bytes inside
                                            // each register, as in the 16-bit case.
                                            if (Int1 < Int3)
                                            {
                                                if (Int1 < Int2)
                                                {
                                                    Array.Copy(data, startIndex, ByteStart1, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart2, 0, 2);
                                                    Array.Reverse(ByteStart2);
                                                    Array.Reverse(ByteStart1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, startIndex, ByteStart1, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart2, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (Int1 < Int2)
                                                {
                                                    Array.Copy(data, startIndex, ByteStart2, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart1, 0, 2);
                                                    Array.Reverse(ByteStart2);
                                                    Array.Reverse(ByteStart1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, startIndex, ByteStart2, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart1, 0, 2);
                                                }
                                            }
                                            // ByteStart holds the low register and then the high
                                            // register, which is the order BitConverter reads on a
                                            // little-endian host. Example with both tests true:
                                            // wire bytes 00 01 00 02 give ByteStart1 01 00 and
                                            // ByteStart2 02 00, so ByteStart is 02 00 01 00, which
                                            // reads as 0x00010002 = 65538.
                                            Array.Copy(ByteStart2, 0, ByteStart, 0, 2);
                                            Array.Copy(ByteStart1, 0, ByteStart, 2, 2);

                                            int IValue = BitConverter.ToInt32(ByteStart, 0);

                                            RItemsR.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.ReadFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                        #endregion
                                    }
                                    else if (RItem.DataType == TypeCode.UInt32)
                                    {
                                        #region M4Q3  0x03  读多个保持寄存器  读一个或多个保持寄存器的内容。

                                        // Same word order and byte order as the Int32 branch; only
                                        // the result is read as unsigned.
                                        int startIndex = (AddressLength * 2) + 3;
                                        if (data.Length >= (startIndex + 4))//只计算有效数据
                                        {
                                            byte[] ByteStart = new byte[4];
                                            byte[] ByteStart1 = new byte[2];
                                            byte[] ByteStart2 = new byte[2];

                                            int Int1 = DeviceItem.Format.ToList().IndexOf(0);
                                            int Int2 = DeviceItem.Format.ToList().IndexOf(1);
                                            int Int3 = DeviceItem.Format.ToList().IndexOf(2);

                                            if (Int1 < Int3)
                                            {
                                                if (Int1 < Int2)
                                                {
                                                    Array.Copy(data, startIndex, ByteStart1, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart2, 0, 2);
                                                    Array.Reverse(ByteStart2);
                                                    Array.Reverse(ByteStart1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, startIndex, ByteStart1, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart2, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (Int1 < Int2)
                                                {
                                                    Array.Copy(data, startIndex, ByteStart2, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart1, 0, 2);
                                                    Array.Reverse(ByteStart2);
                                                    Array.Reverse(ByteStart1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, startIndex, ByteStart2, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart1, 0, 2);
                                                }
                                            }
                                            Array.Copy(ByteStart2, 0, ByteStart, 0, 2);
                                            Array.Copy(ByteStart1, 0, ByteStart, 2, 2);

                                            uint UValue = BitConverter.ToUInt32(ByteStart, 0);

                                            RItemsR.ForEach(vu =>
                                            {
                                                vu.Value = UValue;
                                                vu.ReadFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                        #endregion
                                    }
                                    else if (RItem.DataType == TypeCode.Single)
                                    {
                                        #region M5Q3  0x03  读多个保持寄存器  读一个或多个保持寄存器的内容。

                                        // Same ordering as the Int32 branch, with the four bytes
                                        // then read as an IEEE 754 single. Example with both tests
                                        // true: registers 3F 80 and 00 00 give ByteStart 00 00 80
                                        // 3F, which reads as 1.0.
                                        int startIndex = (AddressLength * 2) + 3;
                                        if (data.Length >= (startIndex + 4))//只计算有效数据
                                        {
                                            byte[] ByteStart = new byte[4];
                                            byte[] ByteStart1 = new byte[2];
                                            byte[] ByteStart2 = new byte[2];

                                            int Int1 = DeviceItem.Format.ToList().IndexOf(0);
                                            int Int2 = DeviceItem.Format.ToList().IndexOf(1);
                                            int Int3 = DeviceItem.Format.ToList().IndexOf(2);

                                            if (Int1 < Int3)
                                            {
                                                if (Int1 < Int2)
                                                {
                                                    Array.Copy(data, startIndex, ByteStart1, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart2, 0, 2);
                                                    Array.Reverse(ByteStart2);
                                                    Array.Reverse(ByteStart1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, startIndex, ByteStart1, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart2, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (Int1 < Int2)
                                                {
                                                    Array.Copy(data, startIndex, ByteStart2, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart1, 0, 2);
                                                    Array.Reverse(ByteStart2);
                                                    Array.Reverse(ByteStart1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, startIndex, ByteStart2, 0, 2);
                                                    Array.Copy(data, startIndex + 2, ByteStart1, 0, 2);
                                                }
                                            }
                                            Array.Copy(ByteStart2, 0, ByteStart, 0, 2);
                                            Array.Copy(ByteStart1, 0, ByteStart, 2, 2);

                                            float IValue = BitConverter.ToSingle(ByteStart, 0);

                                            RItemsR.ForEach(item =>
                                            {
                                                item.Value = IValue;
                                                item.ReadFlag = !RFlag;
                                                item.Timestamp = CurrentTimes;
                                                item.Read = false;
                                            });
                                        }
                                        #endregion
                                    }
                                }
                                else
                                {
                                    // The node in the request has no SubItem at this station, so
                                    // only a log entry is written.
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList readmeLog2 = new ArrayList();
                                        readmeLog2.Add(string.Format("读 NodeID{0}:不存在", RItem.NodeId));
                                        Log.GetIns().WriteReadmeLog(readmeLog2, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                        }
                        else
                        {
                            //报文错误
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList readmeLog1 = new ArrayList();
                                readmeLog1.Add("读返回的命令长度不正确");
                                // data[1] is the function code byte of the reply.
                                readmeLog1.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(readmeLog1, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        break;
                    #endregion
                    #region 功能码--写
                    //0x06  预设单寄存器  把具体二进制值装入一个保持寄存器。 
                    //0x10  预设多寄存器  把具体的二进制值装入一串连续的保持寄存器
                    case FCodeEnum.WriteHoldingRegsiter:
                        // A write multiple registers reply holds the station, the function code,
                        // the start address and the register count, 6 bytes in all.
                        if (data.Length == 6)
                        {
                            byte[] WBytestartAddress = data.Skip(2).Take(2).ToArray();
                            byte[] WByteOutPutValue = data.Skip(4).Take(2).ToArray();

                            // Both fields are high byte first on the wire, and reversing them
                            // suits BitConverter on a little-endian host; for example 00 0A gives
                            // 10.
                            Array.Reverse(WBytestartAddress);
                            Array.Reverse(WByteOutPutValue);

                            ushort WstartAddress = BitConverter.ToUInt16(WBytestartAddress, 0);
                            ushort OutPutValue = BitConverter.ToUInt16(WByteOutPutValue, 0);
                            // Node addresses sit one above the wire address, so wire address 0
                            // matches a StartItem whose AddressNumber is 1.
                            if (WstartAddress + 1 == netCallback.StartItem.AddressNumber)
                            {
                                // The echoed register count must equal the Length of the request.
                                if (OutPutValue == netCallback.Length)
                                {
                                    #region   //写入成功

                                    foreach (Node Witem in netCallback.ItemValues)
                                    {
                                        List<Node> ItemFlag = DeviceItem.SubItems.Where(item => item.StationNo == Station && item.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                        if ((ItemFlag != null) && (ItemFlag.Count() > 0))
                                        {
                                            ItemFlag.ForEach(vu =>
                                            {
                                                // Each written node is marked done for the write
                                                // pass, its priority is dropped and Write is
                                                // cleared. It takes WriteValue as its Value without
                                                // the register being read back.
                                                vu.WriteFlag = !WFlag;
                                                vu.WritePriority = 0;
                                                vu.Value = Witem.WriteValue;
                                                vu.Write = false;
                                            });
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    //板卡返回数据不正确
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList readmeLog0 = new ArrayList();
                                        readmeLog0.Add(string.Format("写入地址长度和返回地址长度不匹配"));
                                        readmeLog0.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(readmeLog0, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                //板卡返回数据不正确
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList readmeLog0 = new ArrayList();
                                    readmeLog0.Add(string.Format("写入起始地址和返回起始地址不匹配"));
                                    readmeLog0.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(readmeLog0, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        else
                        {
                            //报文错误
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList readmeLog1 = new ArrayList();
                                readmeLog1.Add("写入返回的命令长度不正确");
                                readmeLog1.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(readmeLog1, Log.LogType.TxRx, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        break;
                    #endregion
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.TxRx);
            }
        }

        /// <summary>
        /// Sets ExecuteCount, the scan-interval counter of RWBitRegsiterThread. With 0 the loop
        /// sends at its next check, after any sleep in progress. With -1 the increment that follows
        /// brings the count to 0 and the sleep is skipped.
        /// </summary>
        protected override void TimeOutStop(int Times = 0)
        {
            ExecuteCount = Times;
        }
    }
}
