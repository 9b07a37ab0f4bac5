/*
 * Schedules, encodes and decodes holding-register traffic for one device's nodes over Modbus TCP,
 * one station per request. OperationRW takes one step under the device lock. It sends either a
 * priority write or the next request of the phase held in duROW.FunctionCode, which cycles read,
 * then write, then read again. SendWriteHoldingRegsiter packs a contiguous run into one
 * write-multiple-registers frame, IndParsingCode applies replies, and DuROW_TimeElapsedComplete
 * retires the recorded station's nodes when the timer elapses. All of them share duROW's timer,
 * phase, OperationFlag record, LiFlag counter and WFlag/RFlag bits, and each node's WriteFlag and
 * ReadFlag are compared against those bits to mark it pending or done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using LogType = MIMETIA.Interface.Log.Log.LogType;

namespace MIMETIA.Modbus
{
    /// <summary>
    /// Driver for a weighing terminal that reads and writes holding registers per station over TCP.
    /// Each request covers one station. Pending state is tracked on every node with the WFlag/RFlag
    /// generation bits.
    /// </summary>
    public class Operation_IND131 : OperationTcp, IDisposable
    {
        private int sort = 0;

        /// <summary>
        /// Construction is handed to the OperationTcp base with the same Device.
        /// </summary>
        public Operation_IND131(Device DeviceItem) : base(DeviceItem)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.SystemRunningLog);
            }
        }

        /// <summary>
        /// Runs when the duROW timer finishes without a completed exchange. duROW.OperationFlag
        /// holds the last request as {kind, station}, where kind 1 is a write and kind 2 is a read.
        /// Both are set just before each send in OperationRW.
        /// </summary>
        protected override void DuROW_TimeElapsedComplete(string duName, bool result)
        {
            try
            {
                // Read once into a local, so the kind and station checks below all refer to the
                // same recorded request. Each send assigns a fresh array to duROW.OperationFlag
                // rather than changing the old one.
                int[] OperationFlag = duROW.OperationFlag;
                // Diagnostic logs in this class are written only when the device's OperationFlag
                // has a second entry and that entry is true. An array shorter than two entries
                // disables them.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList list = new ArrayList();
                    // The placeholders are used out of order: {0} is the timer's name, {1} the
                    // current phase, {2} the recorded station (or 0 when no request was recorded),
                    // and {3} whether the duROW timer is still enabled at this moment.
                    list.Add(string.Format("名称{0},状态{3}:超时,{1},站号{2}", duName, duROW.FunctionCode.ToString(), OperationFlag.Count() > 1 ? OperationFlag[1] : 0, duROW.timersTimer.Enabled));
                    // The third argument names the log stream. Timeout entries for this device go
                    // under its Name and DeviceNo followed by TimeOut, apart from the Send entries
                    // written by the other methods of this class.
                    Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");
                }
                // If no request has been recorded yet, OperationFlag has fewer than two entries
                // and no node is touched.
                if (OperationFlag.Count() > 1)
                {
                    // Station numbers are matched against every sub-item with no SoftElement or
                    // StationNo filter. Every node configured on the recorded station is therefore
                    // a candidate, whatever register kind it is.
                    List<Node> nodes = DeviceItem.SubItems.Where(s => s.StationNo == OperationFlag[1]).Cast<Node>().ToList();
                    // Kind 1 is recorded by both write paths in OperationRW and kind 2 by the read
                    // phase. Any other first entry leaves every node as it was.
                    if (OperationFlag[0] == 1)
                    {
                        // Nodes packed into the last request had Write cleared when they were
                        // packed. Unless something has set Write again, the nodes reached here are
                        // the station's writes that were still waiting in the queue.
                        var WNodes = nodes.Where(item => item.Write).ToList();
                        // Setting WriteFlag to the opposite of the current WFlag retires these
                        // writes for this generation. The scheduler only picks nodes whose
                        // WriteFlag equals WFlag, so a timed-out write is not resent in the same
                        // pass.
                        WNodes.ForEach(w =>
                        {
                            w.WriteFlag = !duROW.WFlag;
                            // Clearing WritePriority also keeps these nodes out of the priority
                            // path in OperationRW, which only takes nodes whose priority is above
                            // zero.
                            w.WritePriority = 0;
                        });
                    }
                    else if (OperationFlag[0] == 2)
                    {
                        var RNodes = nodes.ToList();
                        // Every node of the station is retired for the current read generation in
                        // the same way. This applies to all of its nodes, not only holding
                        // registers.
                        RNodes.ForEach(r => r.ReadFlag = !duROW.RFlag);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here go to the system running log. Nothing is retried, and node flags
                // keep whatever was set before the exception.
                Log.GetIns().WriteErrorLog(ex, LogType.SystemRunningLog);
            }
        }

        /// <summary>
        /// One scheduling step, taken only while the duROW timer is idle. Priority writes go first.
        /// Otherwise the step runs the current phase: read, then write, then back to read. Only the
        /// first matching station's nodes are sent per step.
        /// </summary>
        internal override void OperationRW()
        {

            // An exception from any part of the step is caught below and logged to the connection
            // log, including one from value parsing inside the write send. The lock statement
            // still releases the device lock when that happens.
            try
            {
                // The device lock serialises this step with other users of the same device, so the
                // flags and node states read here do not change mid-decision.
                lock (DeviceItem.lockAOperation)
                {
                    // A running timer means a request is still in flight. Nothing new is sent
                    // until it completes or times out.
                    if (!duROW.timersTimer.Enabled)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList list = new ArrayList();
                            // These entries record the timer and both generation bits at the start
                            // of every step that is allowed to send.
                            list.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                            list.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                            list.Add("duROW.WFlag:" + duROW.WFlag.ToString());
                            list.Add("duROW.RFlag:" + duROW.RFlag.ToString());
                            Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }

                        // Milliseconds since 1970, built from the local clock. Node timestamps
                        // compared below must use the same base, which IndParsingCode also uses.
                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        // The cast drops fractional milliseconds, so two steps within the same
                        // millisecond see the same value. Every window below is a plain
                        // subtraction from this number.
                        long CurrentTimes = (long)ts.TotalMilliseconds;

                        // Station numbers of 0 or less mark nodes that are never polled.
                        var Nodes = DeviceItem.SubItems.Where(s => s.StationNo > 0).Cast<Node>().ToList();
                        // If the device has no node with a positive station number, the step ends
                        // here. The timer is not started, no flag changes, and the phase stays as
                        // it was.
                        if (Nodes.Count() > 0)
                        {
                            // The timer starts before any send. If no send happens, each branch
                            // below either sends (the send path stops the timer) or calls Stop
                            // itself.
                            duROW.Start();
                            // Only nodes written within the last DeviceItem.Timeout milliseconds
                            // count as pending writes. For example, with a Timeout of 3000, a node
                            // last set 5000 ms ago is ignored.
                            var nodes = Nodes.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                            // A WritePriority above zero lets a write jump ahead of the current
                            // read phase.
                            var WItems = nodes.Where(item => (item.SoftElement == SoftElementEnum.HoldingRegister) && item.Write && item.WritePriority > 0).ToList();
                            // The priority path neither reads nor changes duROW.FunctionCode.
                            // After a priority write, the next step resumes the read or write
                            // phase where it was left.
                            if (WItems != null && WItems.Count() > 0)
                            {
                                // The count logged is the number of priority writes pending across
                                // all stations, taken before one station is chosen.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList list = new ArrayList();
                                    list.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                                    list.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                                    list.Add("WritePriority:" + WItems.Count());
                                    Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                                // Pending writes carry the current WFlag. If none match, the
                                // generation is flipped once and the set is searched again. This
                                // picks up writes queued under the other flag value.
                                var SWItems = WItems.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                // SubItems order decides which pending write goes first.
                                // FirstOrDefault takes the first match in that order, not the
                                // lowest address or station number.
                                if (SWItems.Count > 0)
                                {
                                    var WItemsFristHoldingRegsiter = SWItems.FirstOrDefault();
                                    // Only nodes sharing the first node's station are passed on.
                                    // The send then keeps only the contiguous run that starts at
                                    // the lowest of their addresses, so some of them may wait for
                                    // a later step.
                                    var WItemsHoldingRegsiters = SWItems.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                    // Recorded so that a timeout can retire exactly this station's
                                    // write nodes.
                                    duROW.OperationFlag = new int[] { 1, WItemsFristHoldingRegsiter.StationNo };
                                    // LiFlag is cast to a byte before being used as the
                                    // transaction number, so it wraps 255 → 0. Replies are matched
                                    // on its low eight bits only.
                                    SendWriteHoldingRegsiter(WItemsHoldingRegsiters, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                }
                                else
                                {
                                    // WriteFlag is a bool and every item in WItems failed to match
                                    // the old WFlag, so after this flip every one of them matches.
                                    // The search below therefore always finds a node to send. The
                                    // flip also changes which generation the write phase and later
                                    // confirmations treat as current.
                                    duROW.WFlag = !duROW.WFlag;
                                    var SSWItems = WItems.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                    if (SSWItems.Count > 0)
                                    {
                                        var WItemsFristHoldingRegsiter = SSWItems.FirstOrDefault();
                                        var WItemsHoldingRegsiters = SSWItems.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                        duROW.OperationFlag = new int[] { 1, WItemsFristHoldingRegsiter.StationNo };
                                        SendWriteHoldingRegsiter(WItemsHoldingRegsiters, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                    }
                                }
                            }
                            else
                            {
                                // Each step sends at most one request. The read case either sends
                                // or moves on into the write case, which either sends or ends the
                                // round.
                                switch (duROW.FunctionCode)
                                {
                                    case FCodeEnum.ReadHoldingRegsiter:
                                        // A node is due for reading in two cases. First, it was
                                        // requested within the timeout window and its last value
                                        // is older than its ReadInterval. Second, it has a
                                        // ReadTimeSpan within the timeout window. For example,
                                        // with ReadInterval 1000, a Timestamp taken 1500 ms ago is
                                        // due again.
                                        var RNodes = DeviceItem.SubItems.Where(item => item.StationNo > 0).Cast<Node>()
                                          .Where(item => (((item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout) &&
                                          (item.Timestamp <= CurrentTimes - item.ReadInterval)) ||
                                          (item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout))).Cast<Node>().ToList();
                                        // A due node is sent if it still carries the current RFlag
                                        // generation, meaning it has not been answered in this
                                        // round; a node with Read set waits for the next round.
                                        var read = RNodes.Where(item => (item.SoftElement == SoftElementEnum.HoldingRegister) && (item.ReadFlag == duROW.RFlag)).ToList();
                                        if (read != null && read.Count() > 0)
                                        {
                                            // As with writes, the first due node in SubItems order
                                            // picks the station for this request.
                                            var FristNode = read.FirstOrDefault();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList list = new ArrayList();
                                                list.Add("ReadHoldingRegsiter Read:");
                                                Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // Nodes of other stations stay due with their ReadFlag
                                            // unchanged. Later steps in the same phase reach them
                                            // one station at a time.
                                            var ReadHoldingRegsiters = read.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                            // Recorded so that a timeout can retire this station's
                                            // read nodes.
                                            duROW.OperationFlag = new int[] { 2, FristNode.StationNo };
                                            // LiFlag++ passes the current value and then advances
                                            // it, so consecutive requests carry consecutive
                                            // transaction numbers.
                                            SendReadHoldingRegsiter(ReadHoldingRegsiters, duROW.LiFlag++, FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList list = new ArrayList();
                                                // RNodes?.Count() logs how many nodes were due at
                                                // all. That includes nodes of other register kinds
                                                // and nodes already answered in this round, which is
                                                // why it can be non-zero while nothing is sent.
                                                list.Add(string.Format("ReadHoldingRegsiter Stop:Nodes{0}",RNodes?.Count()));
                                                list.Add(string.Format("Current FCodeEnum:{0}",duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // When nothing is left to read, the read generation is
                                            // flipped and the step falls straight into the write
                                            // phase. This avoids wasting a timer tick.
                                            duROW.FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                            // Example: with RFlag true, nodes answered in this
                                            // round carry ReadFlag false. After the flip RFlag is
                                            // false, so those nodes match again and are read in
                                            // the next read phase once their ReadInterval has
                                            // passed.
                                            duROW.RFlag = !duROW.RFlag;
                                            // C# allows no implicit fall-through, so goto case is
                                            // the way to continue into the write phase.
                                            goto case FCodeEnum.WriteHoldingRegsiter;
                                        }
                                        // Reached only after a read was sent. FunctionCode stays
                                        // on reading, so the next step reads the next due station.
                                        break;
                                    // Entered either directly when the phase is writing, or by the
                                    // goto after an empty read phase. In the second case RFlag has
                                    // already been flipped.
                                    case FCodeEnum.WriteHoldingRegsiter:
                                        // Unlike the priority path, this picks any pending write
                                        // of the current generation regardless of WritePriority.
                                        var WNodes = DeviceItem.SubItems.Where(item => item.StationNo > 0).Cast<Node>()
                                        .Where(item => (item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout)).Cast<Node>().ToList();
                                        // A write older than DeviceItem.Timeout falls out of the
                                        // window and is not sent here, even though its Write stays
                                        // set.
                                        var write = WNodes.Where(item => (item.SoftElement == SoftElementEnum.HoldingRegister) && item.Write && (item.WriteFlag == duROW.WFlag)).ToList();
                                        if (write != null && write.Count() > 0)
                                        {
                                            var FristNode = write.FirstOrDefault();
                                            // Only the first node's station is sent, as in the
                                            // read case. Pending writes of other stations keep
                                            // their WriteFlag and are picked on later steps of
                                            // this phase.
                                            var WriteHoldingRegsiters = write.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList list = new ArrayList();
                                                list.Add("WriteHoldingRegsiter Write:");
                                                Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // Kind 1 is recorded here too, so a timeout in the
                                            // write phase is handled the same way as a timed-out
                                            // priority write.
                                            duROW.OperationFlag = new int[] { 1, FristNode.StationNo };
                                            SendWriteHoldingRegsiter(WriteHoldingRegsiters, duROW.LiFlag++, FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList list = new ArrayList();
                                                list = new ArrayList();
                                                list.Add(string.Format("WriteHoldingRegsiter Stop:Nodes{0}", WNodes?.Count()));
                                                list.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // With no writes left, the round is complete. The
                                            // write generation flips and the phase returns to
                                            // reading. Stop leaves the timer idle so the next call
                                            // can start a new round.
                                            duROW.WFlag = !duROW.WFlag;
                                            // Confirmed nodes now carry the current WFlag again,
                                            // but they are only picked once Write is set again and
                                            // their WriteTimeSpan falls within the window.
                                            // Together with the RFlag flip at the end of reading,
                                            // both generation bits have turned once per round.
                                            duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                            duROW.Stop();
                                        }
                                        break;
                                    default:
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList list = new ArrayList();
                                            list = new ArrayList();
                                            list.Add("default Stop:");
                                            Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        // Any other function code resets the cycle to reading.
                                        duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                        duROW.Stop();
                                        break;
                                }
                            }
                        }
                    }
                }

                if (sort > 2147400000)
                    sort = 0;
            }
            catch (Exception ex)
            {
                // Step failures go to the connection log, unlike the timeout handler and the reply
                // parser, which log to the system running log.
                Log.GetIns().WriteErrorLog(ex, LogType.ComConnectionLog);
            }
        }

        /// <summary>
        /// Builds and sends one write-multiple-registers request (function 0x10). It covers the
        /// longest run of consecutive addresses, starting at the lowest address among the given
        /// nodes, all on one station.
        /// </summary>
        protected override void SendWriteHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                // DByte collects the register data bytes in wire order. Its count is both the size
                // limit and the sign that the opening node has already been packed.
                List<byte> DByte = new List<byte>();
                // Set once a node can no longer extend the run. The loop then stops, and that node
                // and every higher address stay queued for a later request.
                bool IsBreak = false;
                // EndAddressNumber holds the AddressNumber of the most recently packed node. That
                // is the first register of its value, not its last; AddNumber supplies the width.
                int EndAddressNumber = 0;
                // AddNumber is the register width of the previously packed node: 1 for 16-bit
                // types and 2 for 32-bit and Single. A node continues the run only if its address
                // equals EndAddressNumber + AddNumber.
                int AddNumber = 1;
                // The callback carries what IndParsingCode needs to check the reply. It holds the
                // function code, StartItem with only the run's first address, ItemValues with one
                // detached copy per packed node, and later Length and buffer.
                NetCallback<Node> netCallback = new NetCallback<Node>()
                {
                    ComCodes = new byte[] { (byte)FCodeEnum.WriteHoldingRegsiter },
                    StartItem = new Node() { },
                    ItemValues = new List<Node>()
                };
                // Sorting by address is what makes the contiguity test below work.
                foreach (Node item in Nodes.OrderBy(ma => ma.AddressNumber))
                {
                    // An empty DByte means this node opens the run. Every later node takes the
                    // else branch and must be contiguous with the run to join it.
                    if (DByte.Count == 0)
                    {
                        // Value takes the requested value at packing time, before any reply
                        // arrives. IndParsingCode sets it again from the callback copy once the
                        // device confirms.
                        item.Value = item.WriteValue;
                        // Each node packed into the request is marked as written and cleared from
                        // the queue.
                        item.WriteFlag = !duROW.WFlag;
                        item.WritePriority = 0;
                        item.Write = false;
                        // The run's start goes into StartItem. It is passed to WriteRegsiters and
                        // later compared with the start address the device echoes.
                        netCallback.StartItem.AddressNumber = item.AddressNumber;
                        EndAddressNumber = item.AddressNumber;
                        // A detached copy goes into the callback, so the reply can later be
                        // matched to these exact values by NodeId.
                        Node IItem = new Node()
                        {
                            Address = item.Address,
                            DataType = item.DataType,
                            AddressNumber = item.AddressNumber,
                            SoftElement = item.SoftElement,
                            NodeId = item.NodeId,
                            WriteValue = item.WriteValue
                        };
                        netCallback.ItemValues.Add(IItem);
                        // Format lists the device's byte positions. If byte 0 comes before byte 1,
                        // the device is big-endian. BitConverter yields the host's little-endian
                        // order here, so the pair is reversed. Example: 0x1234 → {34,12} → sent as
                        // {12,34}.
                        if (item.DataType == TypeCode.Int16)//s int16 普通两字节byte
                        {
                            // WriteValue is parsed from its text, so out-of-range or non-numeric
                            // text throws. The node was already marked written above, so it stays
                            // cleared, the catch logs the error, and no request is sent.
                            Int16 IValue = Int16.Parse(item.WriteValue.ToString());
                            IItem.Value = IValue;
                            byte[] values = BitConverter.GetBytes(IValue);
                            // IndexOf returns -1 for a value missing from Format, which then
                            // counts as coming before every position that is present.
                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                            if (IndexByteA < IndexByteB)
                            {
                                Array.Reverse(values);
                            }
                            DByte.AddRange(values);
                            // AddNumber 1 means the next node must sit at the very next address to
                            // join the run.
                            AddNumber = 1;
                        }
                        // This test opens a new if rather than continuing the Int16 one. Int16
                        // matches none of the conditions in this chain, so only one encoding runs
                        // per node.
                        if (item.DataType == TypeCode.UInt16)
                        {
                            UInt16 IValue = UInt16.Parse(item.WriteValue.ToString());
                            IItem.Value = IValue;
                            byte[] values = BitConverter.GetBytes(IValue);
                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                            if (IndexByteA < IndexByteB)
                            {
                                Array.Reverse(values);
                            }
                            DByte.AddRange(values);
                            AddNumber = 1;
                        }
                        else if (item.DataType == TypeCode.Int32)//双字节byte
                        {
                            Int32 IValue = Int32.Parse(item.WriteValue.ToString());
                            IItem.Value = IValue;
                            byte[] BValue = BitConverter.GetBytes(IValue);
                            // BitConverter gives little-endian bytes, so BAValue holds the low
                            // word and BBValue the high word, each with its low byte first.
                            byte[] BAValue = BValue.Take(2).ToArray();
                            byte[] BBValue = BValue.Skip(2).ToArray();
                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                            int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                            int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                            // The four layouts follow from the order of positions 0, 1 and 2 in
                            // Format. For 0x12345678, bytes {78,56,34,12}: Format {0,1,2,3} sends
                            // {12,34,56,78}, {1,0,3,2} sends {34,12,78,56}, {2,3,0,1} sends
                            // {56,78,12,34}, and {3,2,1,0} sends {78,56,34,12}.
                            if (IndexByteA > IndexByteC)
                            {
                                if (IndexByteA > IndexByteB)
                                {
                                    // Low word first with each word's bytes as BitConverter
                                    // produced them, so the four bytes leave in fully
                                    // little-endian order.
                                    DByte.AddRange(BAValue);
                                    DByte.AddRange(BBValue);

                                }
                                else
                                {
                                    // Reversing each half makes every word big-endian while
                                    // keeping the low word first.
                                    Array.Reverse(BAValue);
                                    Array.Reverse(BBValue);
                                    DByte.AddRange(BAValue);
                                    DByte.AddRange(BBValue);

                                }
                            }
                            else
                            {
                                if (IndexByteA > IndexByteB)
                                {
                                    // High word first, with each word's bytes as BitConverter
                                    // produced them.
                                    DByte.AddRange(BBValue);
                                    DByte.AddRange(BAValue);

                                }
                                else
                                {
                                    // Both halves are reversed and the high word goes first, which
                                    // puts all four bytes in big-endian order.
                                    Array.Reverse(BAValue);
                                    Array.Reverse(BBValue);
                                    DByte.AddRange(BBValue);
                                    DByte.AddRange(BAValue);

                                }
                            }
                            // AddNumber 2 because a 32-bit value fills two registers. A node at
                            // the next-but-one address continues the run.
                            AddNumber = 2;
                        }
                        else if (item.DataType == TypeCode.UInt32)//双字节byte
                        {
                            // UInt32 follows the same parse rule as Int32, so negative text or a
                            // value above the unsigned range throws before anything is added to
                            // DByte.
                            UInt32 IValue = UInt32.Parse(item.WriteValue.ToString());
                            IItem.Value = IValue;
                            byte[] BValue = BitConverter.GetBytes(IValue);
                            byte[] BAValue = BValue.Take(2).ToArray();
                            byte[] BBValue = BValue.Skip(2).ToArray();
                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                            int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                            int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                            if (IndexByteA > IndexByteC)
                            {
                                if (IndexByteA > IndexByteB)
                                {
                                    DByte.AddRange(BAValue);
                                    DByte.AddRange(BBValue);

                                }
                                else
                                {
                                    Array.Reverse(BAValue);
                                    Array.Reverse(BBValue);
                                    DByte.AddRange(BAValue);
                                    DByte.AddRange(BBValue);

                                }
                            }
                            else
                            {
                                if (IndexByteA > IndexByteB)
                                {
                                    DByte.AddRange(BBValue);
                                    DByte.AddRange(BAValue);

                                }
                                else
                                {
                                    Array.Reverse(BAValue);
                                    Array.Reverse(BBValue);
                                    DByte.AddRange(BBValue);
                                    DByte.AddRange(BAValue);

                                }
                            }
                            AddNumber = 2;
                        }
                        else if (item.DataType == TypeCode.Single)//双字节byte
                        {
                            // This cast unboxes, so WriteValue must already be a boxed Single. A
                            // boxed double or a string throws here, and the catch logs the
                            // failure. The integer types, by contrast, parse the value's text.
                            Single IValue = (Single)item.WriteValue;
                            IItem.Value = IValue;
                            // The float's four bytes are split and ordered exactly as for Int32,
                            // so a Single and a 32-bit integer under the same Format share one
                            // word layout.
                            byte[] BValue = BitConverter.GetBytes((Single)IValue);
                            byte[] BAValue = BValue.Take(2).ToArray();
                            byte[] BBValue = BValue.Skip(2).ToArray();
                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                            int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                            int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                            if (IndexByteA > IndexByteC)
                            {
                                if (IndexByteA > IndexByteB)
                                {
                                    DByte.AddRange(BAValue);
                                    DByte.AddRange(BBValue);

                                }
                                else
                                {
                                    Array.Reverse(BAValue);
                                    Array.Reverse(BBValue);
                                    DByte.AddRange(BAValue);
                                    DByte.AddRange(BBValue);

                                }
                            }
                            else
                            {
                                if (IndexByteA > IndexByteB)
                                {
                                    DByte.AddRange(BBValue);
                                    DByte.AddRange(BAValue);

                                }
                                else
                                {
                                    Array.Reverse(BAValue);
                                    Array.Reverse(BBValue);
                                    DByte.AddRange(BBValue);
                                    DByte.AddRange(BAValue);

                                }
                            }
                            AddNumber = 2;
                        }
                    }
                    else
                    {
                        // Requests stop growing once 120 data bytes (60 registers) are packed. The
                        // check comes before the next node is added, so one more 32-bit node can
                        // push the total to 124 bytes.
                        if (DByte.Count() < 120)
                        {
                            // Example: nodes at 100 (Int16), 101 (Int32), 103 (UInt16) and 105.
                            // 100 opens the run, 101 = 100 + 1 joins and sets AddNumber 2, 103 =
                            // 101 + 2 joins, and 105 is not 103 + 1. The loop stops there and 105
                            // stays queued.
                            if ((EndAddressNumber + AddNumber) == item.AddressNumber)
                            {
                                // Joined nodes are marked exactly as the opening one was. Value,
                                // WriteFlag, WritePriority and Write are all set before the frame
                                // is built, so a failure later in this method leaves them already
                                // cleared.
                                item.Value = item.WriteValue;
                                item.WriteFlag = !duROW.WFlag;
                                item.WritePriority = 0;
                                item.Write = false;
                                // The run end moves to this node. AddNumber is updated below to
                                // this node's width before the next node is tested.
                                EndAddressNumber = item.AddressNumber;
                                Node IItem = new Node()
                                {
                                    Address = item.Address,
                                    DataType = item.DataType,
                                    AddressNumber = item.AddressNumber,
                                    SoftElement = item.SoftElement,
                                    NodeId = item.NodeId,
                                    WriteValue = item.WriteValue
                                };
                                netCallback.ItemValues.Add(IItem);
                                // Each joined node is encoded with the same Format rules as the
                                // opening node, so one request can mix 16-bit and 32-bit values in
                                // a single byte stream.
                                if (item.DataType == TypeCode.Int16)//双字节byte
                                {
                                    Int16 IValue = Int16.Parse(item.WriteValue.ToString());
                                    IItem.Value = IValue;
                                    byte[] values = BitConverter.GetBytes(IValue);
                                    int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                    if (IndexByteA < IndexByteB)
                                    {
                                        Array.Reverse(values);
                                    }
                                    DByte.AddRange(values);
                                    AddNumber = 1;
                                }
                                if (item.DataType == TypeCode.UInt16)
                                {
                                    UInt16 IValue = UInt16.Parse(item.WriteValue.ToString());
                                    IItem.Value = IValue;
                                    byte[] values = BitConverter.GetBytes(IValue);
                                    int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                    if (IndexByteA < IndexByteB)
                                    {
                                        Array.Reverse(values);
                                    }
                                    DByte.AddRange(values);
                                    AddNumber = 1;
                                }
                                else if (item.DataType == TypeCode.Int32)//双字节byte
                                {
                                    Int32 IValue = Int32.Parse(item.WriteValue.ToString());
                                    IItem.Value = IValue;
                                    byte[] BValue = BitConverter.GetBytes(IValue);
                                    byte[] BAValue = BValue.Take(2).ToArray();
                                    byte[] BBValue = BValue.Skip(2).ToArray();
                                    int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                    int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                                    int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                                    if (IndexByteA > IndexByteC)
                                    {
                                        if (IndexByteA > IndexByteB)
                                        {
                                            DByte.AddRange(BAValue);
                                            DByte.AddRange(BBValue);

                                        }
                                        else
                                        {
                                            Array.Reverse(BAValue);
                                            Array.Reverse(BBValue);
                                            DByte.AddRange(BAValue);
                                            DByte.AddRange(BBValue);

                                        }
                                    }
                                    else
                                    {
                                        if (IndexByteA > IndexByteB)
                                        {
                                            DByte.AddRange(BBValue);
                                            DByte.AddRange(BAValue);

                                        }
                                        else
                                        {
                                            Array.Reverse(BAValue);
                                            Array.Reverse(BBValue);
                                            DByte.AddRange(BBValue);
                                            DByte.AddRange(BAValue);

                                        }
                                    }
                                    AddNumber = 2;
                                }
                                else if (item.DataType == TypeCode.UInt32)//双字节byte
                                {
                                    UInt32 IValue = UInt32.Parse(item.WriteValue.ToString());
                                    IItem.Value = IValue;
                                    byte[] BValue = BitConverter.GetBytes(IValue);
                                    byte[] BAValue = BValue.Take(2).ToArray();
                                    byte[] BBValue = BValue.Skip(2).ToArray();
                                    int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                    int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                                    int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                                    if (IndexByteA > IndexByteC)
                                    {
                                        if (IndexByteA > IndexByteB)
                                        {
                                            DByte.AddRange(BAValue);
                                            DByte.AddRange(BBValue);

                                        }
                                        else
                                        {
                                            Array.Reverse(BAValue);
                                            Array.Reverse(BBValue);
                                            DByte.AddRange(BAValue);
                                            DByte.AddRange(BBValue);

                                        }
                                    }
                                    else
                                    {
                                        if (IndexByteA > IndexByteB)
                                        {
                                            DByte.AddRange(BBValue);
                                            DByte.AddRange(BAValue);

                                        }
                                        else
                                        {
                                            Array.Reverse(BAValue);
                                            Array.Reverse(BBValue);
                                            DByte.AddRange(BBValue);
                                            DByte.AddRange(BAValue);

                                        }
                                    }
                                    AddNumber = 2;
                                }
                                else if (item.DataType == TypeCode.Single)//双字节byte
                                {
                                    // The same unboxing rule as for the opening node applies here.
                                    Single IValue = (Single)item.WriteValue;
                                    IItem.Value = IValue;
                                    byte[] BValue = BitConverter.GetBytes(IValue);
                                    byte[] BAValue = BValue.Take(2).ToArray();
                                    byte[] BBValue = BValue.Skip(2).ToArray();
                                    int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                    int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                                    int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                                    if (IndexByteA > IndexByteC)
                                    {
                                        if (IndexByteA > IndexByteB)
                                        {
                                            DByte.AddRange(BAValue);
                                            DByte.AddRange(BBValue);

                                        }
                                        else
                                        {
                                            Array.Reverse(BAValue);
                                            Array.Reverse(BBValue);
                                            DByte.AddRange(BAValue);
                                            DByte.AddRange(BBValue);

                                        }
                                    }
                                    else
                                    {
                                        if (IndexByteA > IndexByteB)
                                        {
                                            DByte.AddRange(BBValue);
                                            DByte.AddRange(BAValue);

                                        }
                                        else
                                        {
                                            Array.Reverse(BAValue);
                                            Array.Reverse(BBValue);
                                            DByte.AddRange(BBValue);
                                            DByte.AddRange(BAValue);

                                        }
                                    }
                                    AddNumber = 2;
                                }
                            }
                            else if (EndAddressNumber == item.AddressNumber)
                            {
                                // A second node at the same address counts as written with the first.
                                item.Value = item.WriteValue;
                                // This node's own WriteValue is not encoded. Only the bytes of the
                                // first node at this address go on the wire, while this node's
                                // Value is set to its own WriteValue.
                                item.WriteFlag = !duROW.WFlag;
                                item.WritePriority = 0;
                                item.Write = false;
                                // continue skips the break check. IsBreak is still false here, so
                                // the loop simply moves on to the next node.
                                continue;
                            }
                            else
                                IsBreak = true;
                        }
                        else
                        {
                            // Past the size limit the run ends even when the next node is
                            // contiguous. That node is left for a later request.
                            IsBreak = true;
                        }
                    }
                    if (IsBreak)
                        break;
                }
                // With an empty Nodes list nothing is packed and no frame is built.
                if (netCallback.ItemValues.Count > 0)
                {
                    int Len;
                    int pageSize;
                    // The reply to a write-multiple request is 12 bytes on Modbus TCP: a 7-byte
                    // MBAP header, then function, start address and quantity. The receive buffer
                    // is fixed to that size, whatever WriteRegsiters returned.
                    byte[] DB = WriteRegsiters(FCodeEnum.WriteHoldingRegsiter, (ushort)netCallback.StartItem.AddressNumber, DByte, out Len, out pageSize, Station);
                    pageSize = 12;
                    // The transaction number chosen by OperationRW goes into the frame through
                    // Sort.
                    byte[] Snd = MBAP(FCodeEnum.WriteHoldingRegsiter, DB, Sort);
                    // Len is kept so that the quantity echoed by the device can be checked against
                    // it in IndParsingCode.
                    netCallback.Length = Len;
                    netCallback.buffer = new byte[pageSize];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList list = new ArrayList();
                        list.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                        // The whole frame is logged in hex, followed by the addresses and
                        // requested values of the packed nodes in packing order.
                        list.Add("Send_W_W:" + BitConverter.ToString(Snd));
                        list.Add("Send_W_A:" + string.Join(",", netCallback.ItemValues.Select(n => n.Address)));
                        list.Add("Send_W_V:" + string.Join(",", netCallback.ItemValues.Select(n => n.WriteValue)));
                        list.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    // On Modbus TCP, a 0x10 frame has 13 bytes of header and write fields before
                    // any register data. Only frames longer than that are sent; shorter ones are
                    // only logged.
                    if (Snd.Length > 13)
                    {
                        // The callback travels with the frame, so the reply can be parsed against
                        // the nodes packed here; DeviceItem.ScanRate is passed along with it.
                        netTcpClient.Send(netServer, netCallback, Snd, DeviceItem.ScanRate);
                        // The timer stops once the request is handed to the client, so the next
                        // step is not blocked while the reply is awaited.
                        duROW.Stop();
                    }
                    else
                    {
                        // duROW is not stopped on this path, so the timer started by the
                        // scheduling step keeps running until it elapses.
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList list = new ArrayList();
                            list.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteCoil.ToString(), BitConverter.ToString(Snd)));
                            list.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse or send failure ends here. Nodes already packed keep the written marks
                // set above.
                Log.GetIns().WriteErrorLog(ex, LogType.ComConnectionLog);
            }
        }

        /// <summary>
        /// Applies a reply to the nodes it covers. data starts at the station byte, followed by the
        /// function code, so data[2] is the byte count for reads. Every reply, even a malformed
        /// one, refreshes the station's heartbeat first.
        /// </summary>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                // Timestamps written below feed the ReadInterval test in the read phase of
                // OperationRW.
                long CurrentTimes = (long)ts.TotalMilliseconds;
                // The heartbeat node of each station sits in SystemItems under NodeId 65500 plus
                // the station number. For example, station 3 uses 65503.
                Node Node = DeviceItem.SystemItems.Where(item => item.NodeId == (65500 + Station)).Cast<Node>().FirstOrDefault();
                // A station without a heartbeat node is skipped silently, and the reply is still
                // parsed.
                if (Node != null)
                {
                    Node.Timestamp = CurrentTimes;
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList list = new ArrayList();
                        list.Add(string.Format("站号{0},时间{1}", Station, Node.Timestamp));
                        Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "_" + Station + "ErrorNodes");
                    }
                }
                switch (Fcode)
                {
                    case FCodeEnum.ReadHoldingRegsiter:
                        // A valid read reply is station, function, count, then count data bytes.
                        // For example, 4 registers give count 8 and a total length of 11.
                        if ((data[2] + 3) == data.Length)
                        {
                            byte[] DByte = new byte[data[2]];
                            // Only nodes whose address lies within the returned register count are
                            // updated. Nodes past the end of a short reply keep their old values
                            // and flags.
                            int valueLength = (int)Math.Floor(data[2] / 2.00);
                            // Example: start 100 with a count byte of 6 gives valueLength 3, so
                            // copies at 100, 101 and 102 qualify. The floor drops a trailing odd
                            // byte.
                            Node[] RItems = netCallback.ItemValues.Where(item => (item.SoftElement == SoftElementEnum.HoldingRegister) && item.AddressNumber < netCallback.StartItem.AddressNumber + valueLength).ToArray();
                            foreach (Node RItem in RItems)
                            {
                                // Index is the register offset from the request's first address.
                                // It comes from the callback copy, not from the live node.
                                int Index = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                // All live sub-items sharing the copy's NodeId receive the value,
                                // so duplicates of one node stay in step.
                                List<Node> Nodes = DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId).Cast<Node>().ToList();
                                if (Nodes != null && Nodes.Count() > 0)
                                {
                                    if (RItem.DataType == TypeCode.Int16)//s int16 普通两字节byte
                                    {
                                        // Register data starts at offset 3, two bytes per
                                        // register. For example, with start address 100, a node at
                                        // 102 reads bytes 7 and 8.
                                        int startindex = Index * 2 + 3;
                                        // The length check guards against a node whose data would
                                        // run past the reply, such as a 32-bit value on the last
                                        // register.
                                        if (!(data.Length < (startindex + 2)))
                                        {
                                            byte[] DData = new byte[2];
                                            Array.Copy(data, startindex, DData, 0, 2);
                                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                            // The same 16-bit rule as when writing applies:
                                            // reversing when position 0 comes before position 1
                                            // turns the register into host order. Example: {12,34}
                                            // becomes 0x1234.
                                            if (IndexByteA < IndexByteB)
                                            {
                                                Array.Reverse(DData);
                                            }
                                            // Example with the reversal: bytes {FF,FE} become
                                            // {FE,FF}, which reads as -2.
                                            Int16 IValue = BitConverter.ToInt16(DData, 0);
                                            Nodes.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                // Flipping ReadFlag away from the current RFlag
                                                // marks the node as answered for this round. The
                                                // Timestamp restarts its ReadInterval wait.
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.UInt16)
                                    {
                                        int startindex = Index * 2 + 3;
                                        if (!(data.Length < (startindex + 2)))
                                        {
                                            byte[] DData = new byte[2];
                                            Array.Copy(data, startindex, DData, 0, 2);
                                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                            if (IndexByteA < IndexByteB)
                                            {
                                                Array.Reverse(DData);
                                            }
                                            // The same bytes as the Int16 case but unsigned:
                                            // {FF,FE} gives 65534 here instead of -2.
                                            UInt16 IValue = BitConverter.ToUInt16(DData, 0);
                                            Nodes.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.Int32)//双字节byte
                                    {
                                        int startindex = Index * 2 + 3;
                                        // Example: count 4 gives length 7. A 32-bit node at offset
                                        // 1 starts at byte 5 and needs 9 bytes in total, so it is
                                        // skipped and keeps its old value and flags.
                                        if (!(data.Length < (startindex + 4)))
                                        {
                                            byte[] DData = new byte[4];
                                            byte[] DDataA = new byte[2];
                                            byte[] DDataB = new byte[2];
                                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                            int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                                            int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                                            // This mirrors the write packing. DDataB ends up as
                                            // the low word and DDataA as the high word of the
                                            // little-endian DData. Example: a big-endian device
                                            // sending {12,34,56,78} takes the first branch and
                                            // gives DData {78,56,34,12} = 0x12345678.
                                            if (IndexByteA < IndexByteC)
                                            {
                                                if (IndexByteA < IndexByteB)
                                                {
                                                    Array.Copy(data, startindex, DDataA, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataB, 0, 2);
                                                    Array.Reverse(DDataB);
                                                    Array.Reverse(DDataA);

                                                }
                                                else
                                                {
                                                    // The words arrive high word first, each with its
                                                    // low byte first. For Format {1,0,3,2}, the reply
                                                    // {34,12,78,56} gives DData {78,56,34,12} =
                                                    // 0x12345678.
                                                    Array.Copy(data, startindex, DDataA, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataB, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                // The words arrive low word first, each big-endian.
                                                // For Format {2,3,0,1}, the reply {56,78,12,34}
                                                // gives DData {78,56,34,12}.
                                                if (IndexByteA < IndexByteB)
                                                {
                                                    Array.Copy(data, startindex, DDataB, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataA, 0, 2);
                                                    Array.Reverse(DDataB);
                                                    Array.Reverse(DDataA);
                                                }
                                                else
                                                {
                                                    // A fully little-endian device: for Format
                                                    // {3,2,1,0}, the four bytes already arrive as
                                                    // {78,56,34,12} and only the halves are placed.
                                                    Array.Copy(data, startindex, DDataB, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataA, 0, 2);
                                                }
                                            }
                                            // DData is assembled low word first, the order
                                            // BitConverter reads on a little-endian host. These
                                            // four layouts undo the four produced when writing.
                                            Array.Copy(DDataB, 0, DData, 0, 2);
                                            Array.Copy(DDataA, 0, DData, 2, 2);
                                            Int32 IValue = BitConverter.ToInt32(DData, 0);
                                            Nodes.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.UInt32)//双字节byte
                                    {
                                        int startindex = Index * 2 + 3;
                                        if (!(data.Length < (startindex + 4)))
                                        {
                                            byte[] DData = new byte[4];
                                            byte[] DDataA = new byte[2];
                                            byte[] DDataB = new byte[2];
                                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                            int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                                            int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                                            if (IndexByteA < IndexByteC)
                                            {
                                                if (IndexByteA < IndexByteB)
                                                {
                                                    Array.Copy(data, startindex, DDataA, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataB, 0, 2);
                                                    Array.Reverse(DDataB);
                                                    Array.Reverse(DDataA);

                                                }
                                                else
                                                {
                                                    Array.Copy(data, startindex, DDataA, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataB, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (IndexByteA < IndexByteB)
                                                {
                                                    Array.Copy(data, startindex, DDataB, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataA, 0, 2);
                                                    Array.Reverse(DDataB);
                                                    Array.Reverse(DDataA);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, startindex, DDataB, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataA, 0, 2);
                                                }
                                            }
                                            Array.Copy(DDataB, 0, DData, 0, 2);
                                            Array.Copy(DDataA, 0, DData, 2, 2);
                                            UInt32 IValue = BitConverter.ToUInt32(DData, 0);
                                            Nodes.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.Single)
                                    {
                                        int startindex = Index * 2 + 3;
                                        if (!(data.Length < (startindex + 4)))
                                        {
                                            byte[] DData = new byte[4];
                                            byte[] DDataA = new byte[2];
                                            byte[] DDataB = new byte[2];
                                            int IndexByteA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexByteB = DeviceItem.Format.ToList().IndexOf(1);
                                            int IndexByteC = DeviceItem.Format.ToList().IndexOf(2);
                                            int IndexByteD = DeviceItem.Format.ToList().IndexOf(3);
                                            if (IndexByteA < IndexByteC)
                                            {
                                                if (IndexByteA < IndexByteB)
                                                {
                                                    Array.Copy(data, startindex, DDataA, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataB, 0, 2);
                                                    Array.Reverse(DDataB);
                                                    Array.Reverse(DDataA);

                                                }
                                                else
                                                {
                                                    Array.Copy(data, startindex, DDataA, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataB, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (IndexByteA < IndexByteB)
                                                {
                                                    Array.Copy(data, startindex, DDataB, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataA, 0, 2);
                                                    Array.Reverse(DDataB);
                                                    Array.Reverse(DDataA);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, startindex, DDataB, 0, 2);
                                                    Array.Copy(data, startindex + 2, DDataA, 0, 2);
                                                }
                                            }
                                            Array.Copy(DDataB, 0, DData, 0, 2);
                                            Array.Copy(DDataA, 0, DData, 2, 2);
                                            // Example: a big-endian device sending {3F,80,00,00}
                                            // takes the first branch, gives DData {00,00,80,3F},
                                            // and yields 1.0.
                                            Single f = BitConverter.ToSingle(DData, 0);
                                            Nodes.ForEach(vu =>
                                            {
                                                vu.Value = f;
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                }
                                else
                                {
                                    // No live node carries this NodeId, so the value is dropped
                                    // and only logged.
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList list = new ArrayList();
                                        list.Add(string.Format("读 NodeID{0}:不存在", RItem.NodeId));
                                        Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A read reply whose count byte disagrees with its length updates no
                            // node. Their ReadFlag still equals RFlag, so the read phase can pick
                            // them again.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList list = new ArrayList();
                                list.Add("读返回的命令长度不正确");
                                // data[1] is the reply's function code byte.
                                list.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        break;
                    case FCodeEnum.WriteHoldingRegsiter:
                        // A write reply is station, function, start address and quantity, all
                        // big-endian, which is why each pair is reversed before conversion.
                        if (data.Length == 6)
                        {
                            byte[] DateA = data.Skip(2).Take(2).ToArray();
                            byte[] DateB = data.Skip(4).Take(2).ToArray();
                            Array.Reverse(DateA);
                            Array.Reverse(DateB);
                            // Example: {01,10,00,64,00,04} gives StartIndex 100 and NodesLength 4.
                            // That passes both checks when the request started at AddressNumber
                            // 101 with a recorded Length of 4.
                            UInt16 StartIndex = BitConverter.ToUInt16(DateA, 0);
                            UInt16 NodesLength = BitConverter.ToUInt16(DateB, 0);
                            // The device echoes a zero-based start address, while AddressNumber
                            // counts from one. For example, AddressNumber 101 is echoed as 100.
                            if (StartIndex + 1 == netCallback.StartItem.AddressNumber)
                            {
                                // The echoed quantity must equal the Len recorded at send time.
                                // Otherwise no node is confirmed, and the mismatch is only logged.
                                if (NodesLength == netCallback.Length)
                                {
                                    // Confirmation goes by NodeId from the callback copies, so
                                    // every live sub-item carrying one of those ids is marked
                                    // written.
                                    foreach (Node Witem in netCallback.ItemValues)
                                    {
                                        List<Node> items = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                        if (items != null && items.Count() > 0)
                                        {
                                            items.ForEach(vu =>
                                            {
                                                // WriteFlag and WritePriority were already set this
                                                // way when the node was packed. Setting them again
                                                // gives the same result unless WFlag flipped in
                                                // between.
                                                vu.WriteFlag = !duROW.WFlag;
                                                vu.WritePriority = 0;
                                                // Confirmed nodes take the value that was actually
                                                // sent, from the callback copy, rather than any
                                                // newer WriteValue set since.
                                                vu.Value = Witem.WriteValue;
                                                vu.Write = false;
                                            });
                                        }
                                    }
                                }
                                else
                                {
                                    // On a quantity mismatch the nodes keep the marks they got
                                    // when packed, so they are not resent even though no value was
                                    // confirmed.
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList list = new ArrayList();
                                        list.Add("写入地址长度和返回地址长度不匹配");
                                        list.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                // An echoed start address other than the one sent is handled the
                                // same way: it is only logged, and no node changes.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList list = new ArrayList();
                                    list.Add("写入起始地址和返回起始地址不匹配");
                                    list.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        else
                        {
                            // A write reply of any other length is rejected without touching any
                            // node.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList list = new ArrayList();
                                list.Add("写入返回的命令长度不正确");
                                list.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(list, LogType.ComConnectionLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        break;
                    // Other function codes change nothing beyond the heartbeat refreshed above.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Parsing errors, such as a reply shorter than three bytes reaching data[2], go to
                // the system running log. Nodes already updated before the failure keep their new
                // values.
                Log.GetIns().WriteErrorLog(ex, LogType.SystemRunningLog);
            }
        }
    }
}
