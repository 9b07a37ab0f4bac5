/*
 * Polls one device's holding registers over the OperationTcp base, sending at most one read or
 * write request per OperationRW call and decoding the matching reply in IndParsingCode.
 * OperationRW sends priority writes first. Otherwise it steps a read/write state machine kept in
 * duROW.FunctionCode. Each request carries only nodes on the station of the first eligible node.
 * Before each send, {1 for write or 2 for read, station} is stored in duROW.OperationFlag, and
 * DuROW_TimeElapsedComplete uses it to release that station's nodes. A node is eligible while its
 * ReadFlag or WriteFlag equals the round flag duROW.RFlag or duROW.WFlag. A reply or timeout sets
 * the node's flag to the opposite value, and flipping the round flag makes every handled node
 * eligible again. Communication logging throughout depends on DeviceItem.OperationFlag[1].
 */
using System;
using System.Linq;
using System.Collections;
using System.CodeDom;
using MIMETIA.Interface;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.Log;

namespace MIMETIA.Modbus
{
    /// <summary>
    /// This is the register driver for one Device. The base OperationTcp supplies duROW, the timer
    /// and state holder that decides which request goes next and which round flags apply.
    /// </summary>
    public class Operation_CS800_D700_New : OperationTcp, IDisposable
    {
        /// <summary>
        /// Only hands DeviceItem to the OperationTcp base. The DeviceItem and duROW members used by
        /// the methods below are inherited, not set here.
        /// </summary>
        public Operation_CS800_D700_New(Device DeviceItem) : base(DeviceItem)
        {
            try
            {

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Dispose);
            }


        }


        /// <summary>
        /// This handles a read or write timeout for the request last sent. OperationFlag holds {1
        /// for write or 2 for read, station number}, set just before each send in OperationRW. Only
        /// that station's nodes are touched.
        /// </summary>
        protected override void DuROW_TimeElapsedComplete(string duName, bool result)
        {
            try
            {
                // The pair read here is whatever OperationRW stored just before its last send. An
                // array with fewer than two entries does not throw: it only skips the station
                // lookup below and logs station 0.
                int[] OperationFlag = duROW.OperationFlag;

                // Communication logging is gated on DeviceItem.OperationFlag[1]. The Count() > 1
                // test keeps a shorter sequence from throwing, so {false, true} enables logging
                // while {true} alone does not. The same gate comes before every log call in this
                // class.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList arr = new ArrayList();
                    // Records the timer state, the current FunctionCode and the station. It falls
                    // back to 0 when the stored pair is too short to hold a station.
                    arr.Add($"名称{duName},状态{(duROW.timersTimer.Enabled ? true : false)}:超时,{duROW.FunctionCode.ToString()},站号{(OperationFlag.Count() > 1 ? OperationFlag[1] : 0)}");
                    // The log name is the device name and number plus the suffix TimeOut, while
                    // the send and reply paths use Send or ErrorNodes suffixes.
                    Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");
                }

                if (OperationFlag.Count() > 1)
                {
                    // Nodes are chosen by station number alone, not by the nodes carried in the
                    // timed-out request. So every node on that station is affected, including ones
                    // that were not part of the request.
                    var SubItem = DeviceItem.SubItems.Where(s => s.StationNo == OperationFlag[1])
                                            .Cast<Node>()
                                            .ToList();
                    // Kind 1 is stored by both write sends and kind 2 by the read send. Any other
                    // value leaves every node unchanged.
                    if (OperationFlag[0] == 1)
                    {
                        //写超时              
                        var Witems = SubItem
                                    .Where(item => item.Write)
                                    .ToList();

                        // On a write timeout, the station's pending writes are marked done by
                        // flipping WriteFlag and zeroing WritePriority. That stops the same batch
                        // from being retried in a loop. These writes are not resent unless they
                        // are queued again.
                        Witems.ForEach(w =>
                        {
                            w.WriteFlag = !duROW.WFlag;
                            // Write stays true and WriteTimeSpan is untouched. So after WFlag next
                            // flips, the node's WriteFlag again equals WFlag. If WriteTimeSpan is
                            // still within DeviceItem.Timeout, the node then matches the normal
                            // write case filter in OperationRW once more.
                            w.WritePriority = 0;
                        });
                    }
                    else if (OperationFlag[0] == 2)
                    {
                        //读超时  
                        var ROW = SubItem
                                    .ToList();
                        // Every node on the station is flipped, whatever its SoftElement. Value,
                        // Timestamp and Read keep their previous contents, so the last good value
                        // stays visible.
                        ROW.ForEach(r =>
                        {
                            // On a read timeout, every node of the station has its ReadFlag
                            // flipped away from RFlag. This removes them from the ReadFlag match
                            // in the next read pass, so one dead station cannot block the rest.
                            r.ReadFlag = !duROW.RFlag;
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, so a failure here does not leave this
                // handler.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Dispose);
            }
        }

        /// <summary>
        /// This runs one poll step and sends at most one request. It does nothing while duROW's
        /// timer is running, meaning a reply or timeout is still pending. Priority writes go first,
        /// then the FunctionCode state moves between reading and writing.
        /// </summary>
        internal override void OperationRW()
        {
            try
            {
                // The body runs only while duROW's timer is not enabled. Every send below follows
                // duROW.Start() in the same call, so no further request goes out from here until
                // the timer is no longer enabled.
                if (!duROW.timersTimer.Enabled)
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList arr = new ArrayList();
                        arr.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled);
                        arr.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                        arr.Add("duROW.WFlag:" + duROW.WFlag);
                        arr.Add("duROW.RFlag:" + duROW.RFlag);
                        // This snapshot of the timer, FunctionCode and both round flags is taken
                        // before any choice is made. It shows the state that led to the request
                        // that follows.
                        Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    // This is wall-clock milliseconds since 1970 based on local DateTime.Now. It
                    // must match how the nodes' Timestamp, ReadTimeline and WriteTimeSpan values
                    // were stamped.
                    TimeSpan TSpan = (DateTime.Now - new DateTime
                                                (1970, 1, 1, 0, 0, 0, 0));
                    // The cast drops fractional milliseconds. Every time window below subtracts
                    // DeviceItem.Timeout or a node's ReadInterval from this one value, so all
                    // filters in this call share a single instant.
                    long CurrentTimes = (long)TSpan.TotalMilliseconds;

                    // Station 0 is excluded from polling, so only nodes with a positive station
                    // number are sent.
                    var SubItem = DeviceItem.SubItems.Where(s => s.StationNo > 0)
                                                    .Cast<Node>()
                                                    .ToList();
                    // If no node has a positive station number, the call does nothing. duROW is
                    // not started, and FunctionCode and both round flags stay as they are.
                    if (SubItem.Count() > 0)
                    {
                        //启动轮询
                        duROW.Start();
                        //变动定时
                        var SubItemTimeSpans = SubItem.Where(item => 
                                                            item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout)
                                                    .Cast<Node>()
                                                    .ToList();
                        // Priority writes are holding-register nodes with Write set and a positive
                        // WritePriority. While any exist, the FunctionCode switch is skipped
                        // entirely. Reads wait until the priority nodes are confirmed, released by
                        // a timeout, or fall out of the time window.
                        var WPriorityItems = SubItemTimeSpans
                                        .Where(item => item.SoftElement == SoftElementEnum.HoldingRegister
                                                        && item.Write
                                                        && item.WritePriority > 0
                                                        ).ToList();
                        // Priority sends do not change FunctionCode. When they run out, the switch
                        // resumes in whatever state it was left.
                        if (WPriorityItems != null && WPriorityItems.Count() > 0)
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList arr = new ArrayList();
                                arr.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled);
                                arr.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                                // Only the number of priority nodes is logged, not the station
                                // that will be sent.
                                arr.Add("WritePriority:" + WPriorityItems.Count());
                                Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                            // The batch uses WFlag to match only nodes not yet handled in this
                            // round. If none match, WFlag is flipped once and the other half is
                            // tried. That starts a new round without losing queued writes.
                            var WItems = WPriorityItems
                                                .Where(item => item.WriteFlag == duROW.WFlag
                                                        ).ToList();
                            // If some priority nodes still match WFlag, they are sent in this
                            // round without flipping it.
                            if (WItems.Count > 0)
                            {
                                // FirstOrDefault cannot be null here because WItems is not empty.
                                // The first node in SubItems order decides the station. With
                                // matching nodes on stations 3, 1 and 3 in that order, both
                                // station 3 nodes are sent now and station 1 goes on a later call.
                                Node WItemsFristHoldingRegsiter = WItems.FirstOrDefault();
                                // Only nodes on the first node's station go into one request.
                                // Other stations wait for the next poll step.
                                var WItemsHoldingRegsiter = WItems.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo)
                                                                .ToList();
                                // The operation kind and station are recorded before sending, so
                                // the timeout handler knows which nodes to release.
                                duROW.OperationFlag = new int[] { 1, WItemsFristHoldingRegsiter.StationNo };
                                // LiFlag++ passes the current counter and then increments it. A
                                // counter of 7 sends 7 and leaves 8 for the next request.
                                SendWriteHoldingRegsiter(WItemsHoldingRegsiter, (duROW.LiFlag++), WItemsFristHoldingRegsiter.StationNo);
                            }
                            else
                            {
                                // This flips the same round flag the normal write case uses. The
                                // next non-priority write round therefore starts from the new
                                // value as well.
                                duROW.WFlag = !duROW.WFlag;
                                var WItems1 = WPriorityItems.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                if (WItems1.Count > 0)
                                {
                                    // Same grouping by the first node's station, same stored kind
                                    // 1 and same counter handling as the first branch.
                                    Node WItemsFristHoldingRegsiter = WItems1.FirstOrDefault();
                                    var WItemsHoldingRegsiter = WItems1.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo)
                                                                    .ToList();
                                    duROW.OperationFlag = new int[] { 1, WItemsFristHoldingRegsiter.StationNo };
                                    SendWriteHoldingRegsiter(WItemsHoldingRegsiter, (duROW.LiFlag++), WItemsFristHoldingRegsiter.StationNo);
                                }

                            }
                        }
                        else
                        {


                            // Only one case runs per call. The exception is when the read case
                            // finds nothing and jumps into the write case.
                            switch (duROW.FunctionCode)
                            {
                                //read hoding
                                case FCodeEnum.ReadHoldingRegsiter:
                                    {
                                        //定时变动的节点，1，正在写的节点，正在写的节点读时间不生效
                                        var RSubItem = SubItem
                                        .Where(item => (item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout
                                                      && item.Timestamp <= CurrentTimes - item.ReadInterval)
                                                      || (item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout)
                                                      )
                                        .Cast<Node>()
                                        .ToList();

                                        // RSubItem keeps a node when its ReadTimeline is within
                                        // Timeout and at least ReadInterval has passed since its
                                        // Timestamp. It also keeps a node when its ReadTimeSpan is
                                        // within Timeout, whatever the interval. With CurrentTimes
                                        // 100000, Timeout 3000 and ReadInterval 1000, ReadTimeline
                                        // 98000 with Timestamp 98500 is due, because 98500 <=
                                        // 99000; Timestamp 99500 is not. RItems then keeps the
                                        // holding registers not yet answered in this round.
                                        var RItems = RSubItem
                                                        .Where(item => item.SoftElement == SoftElementEnum.HoldingRegister
                                                                        && item.ReadFlag == duROW.RFlag
                                                                        ).ToList();
                                        if (RItems != null && RItems.Count() > 0)
                                        {
                                            // The first matching node decides the station, as in
                                            // the write paths. Nodes on other stations are read on
                                            // later calls while FunctionCode stays on reading.
                                            Node FristNode = RItems.FirstOrDefault();

                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList arr = new ArrayList();
                                                arr.Add("ReadHoldingRegsiter Read:");
                                                Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // Every due node on that station goes into one
                                            // request, even if their addresses are far apart.
                                            var switemsHoldingRegsiter = RItems.Where(item => item.StationNo == FristNode.StationNo)
                                                                                     .ToList();
                                            // Kind 2 tells the timeout handler to flip ReadFlag
                                            // for every node on this station.
                                            duROW.OperationFlag = new int[] { 2, FristNode.StationNo };
                                            SendReadHoldingRegsiter(switemsHoldingRegsiter, (duROW.LiFlag++), FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList arr = new ArrayList();
                                                // The count logged is the number of due nodes before
                                                // the holding-register and RFlag filter removed
                                                // them.
                                                arr.Add($"ReadHoldingRegsiter Stop:Nodes{RSubItem?.Count}");
                                                arr.Add($"Current FCodeEnum:{duROW.FunctionCode}");
                                                Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // When there is nothing left to read, RFlag is flipped
                                            // to start a new read round. Control then falls
                                            // straight into the write case in the same call, so a
                                            // write can go out without waiting for another tick.
                                            duROW.FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                            duROW.RFlag = !duROW.RFlag;
                                            // The write case may also find nothing. In that case a
                                            // single call flips RFlag, flips WFlag, resets
                                            // FunctionCode to reading and stops duROW.
                                            goto case FCodeEnum.WriteHoldingRegsiter;
                                        }
                                    }
                                    // Reached only after a read request was sent. FunctionCode
                                    // stays on reading, so the next call continues the same read
                                    // round.
                                    break;
                                //write hoding
                                case FCodeEnum.WriteHoldingRegsiter:
                                    {
                                        // Uses the same Timeout window as the priority filter but
                                        // does not require WritePriority. Priority nodes that
                                        // still match WFlag are picked up here as well.
                                        var WSubItem = SubItem.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout)
                                                                .Cast<Node>()
                                                                .ToList();

                                        var WItems = WSubItem
                                                        .Where(item => item.SoftElement == SoftElementEnum.HoldingRegister
                                                                        && item.Write
                                                                        && item.WriteFlag == duROW.WFlag
                                                                        ).ToList();
                                        // A node confirmed by IndParsingCode has Write cleared, so
                                        // it is excluded here whatever its WriteFlag.
                                        if (WItems != null && WItems.Count() > 0)
                                        {
                                            Node FristNode = WItems.FirstOrDefault();
                                            // Nodes on other stations stay pending with WriteFlag
                                            // equal to WFlag. They are sent on later calls while
                                            // FunctionCode remains on writing.
                                            var switemsHoldingRegsiter = WItems.Where(item => item.StationNo == FristNode.StationNo)
                                                                                   .ToList();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList arr = new ArrayList();
                                                arr.Add("WriteHoldingRegsiter Write:");
                                                Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // Kind 1 lets the timeout handler release this
                                            // station's Write nodes.
                                            duROW.OperationFlag = new int[] { 1, FristNode.StationNo };
                                            SendWriteHoldingRegsiter(switemsHoldingRegsiter, (duROW.LiFlag++), FristNode.StationNo);

                                        }
                                        else
                                        {
                                            // Reached when no node in the window is still waiting
                                            // to be written in this round. This includes the case
                                            // where SubItem has no Write nodes at all.
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList arr = new ArrayList();
                                                arr = new ArrayList();
                                                arr.Add($"WriteHoldingRegsiter Stop:Nodes{WSubItem?.Count}");
                                                arr.Add($"Current FCodeEnum:{duROW.FunctionCode}");
                                                Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // When nothing is left to write, WFlag is flipped, the
                                            // state returns to reading, and duROW is stopped until
                                            // the next external trigger.
                                            duROW.WFlag = !duROW.WFlag;
                                            duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                            duROW.Stop();
                                        }
                                    }
                                    break;
                                default:
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arr = new ArrayList();
                                            arr = new ArrayList();
                                            arr.Add("default Stop:");
                                            Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        // Any unexpected FunctionCode resets the state machine to
                                        // reading and stops polling.
                                        duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                        duROW.Stop();
                                    }
                                    break;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions from selection or sending are logged under the Commun type and not
                // rethrown. OperationFlag, LiFlag or the round flags may already have changed when
                // the error is recorded.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Commun);
            }

        }

        /// <summary>
        /// Decodes one reply frame for the request described by netCallback, whose StartItem,
        /// ItemValues and Length belong to that request. data begins with the station byte and the
        /// function code. A frame shorter than three bytes fails at data[2] in the read case and
        /// ends in the catch with only a log entry. Fcode selects the layout.
        /// </summary>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
                TimeSpan TSpan = (DateTime.Now - new DateTime
                                           (1970, 1, 1, 0, 0, 0, 0));
                // Uses the same epoch-millisecond scale as OperationRW, so each Timestamp written
                // below is what the read filter compares against ReadInterval.
                long CurrentTimes = (long)TSpan.TotalMilliseconds;
                // The per-station system node is found by NodeId 65535 - 35 + Station, so station
                // 1 matches NodeId 65501. Its Timestamp is refreshed on every reply, whatever the
                // function code or the frame length.
                var ErrorNodes = DeviceItem.SystemItems.Where(item => item.NodeId == (UInt16.MaxValue - 35) + Station)
                                                .Cast<Node>()
                                                .FirstOrDefault();
                // A station without a matching system node still has its reply decoded; only the
                // timestamp refresh is skipped.
                if (ErrorNodes != null)
                {
                    ErrorNodes.Timestamp = CurrentTimes;
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList arr = new ArrayList();
                        arr.Add($"站号{Station},时间{ErrorNodes.Timestamp}");
                        Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "_" + Station + "ErrorNodes");
                    }
                }

                // An Fcode other than the two cases changes no node beyond the system node's
                // timestamp.
                switch (Fcode)
                {
                    case FCodeEnum.ReadHoldingRegsiter:
                        {
                            // A read reply is laid out as station, function code, byte count, then
                            // the register bytes, so a frame is complete only when its length
                            // equals the byte count plus three. For example, a count of 8 needs an
                            // 11-byte frame. Any other length drops the whole reply and only logs
                            // it.
                            if (data[2] + 3 == data.Length)
                            {
                                byte[] RValue = new byte[data[2]];

                                // This is the number of whole registers returned. For example, a
                                // count of 8 gives 4 registers, so only nodes whose address is
                                // below the start address plus 4 are decoded.
                                int valueLength = (int)Math.Floor((double)data[2] / 2);
                                // Nodes are taken from the request's own ItemValues, bounded only
                                // by the number of returned registers. An odd byte count is
                                // floored, so a count of 7 gives 3 registers. A 32-bit node that
                                // starts on the last returned register passes this filter but
                                // fails its length check below. With count 8 and start 100, a node
                                // at 103 needs bytes 9 to 12 of an 11-byte frame and is left
                                // unchanged.
                                var RItems = netCallback.ItemValues
                                                    .Where(item => item.SoftElement == SoftElementEnum.HoldingRegister
                                                        && item.AddressNumber < netCallback.StartItem.AddressNumber + valueLength
                                                        ).ToArray();
                                foreach (Node RItem in RItems)
                                {

                                    // This is the register offset from the first node of the
                                    // request. Each register is two bytes after the three-byte
                                    // header, so offset 2 starts at byte 2*2+3 = 7.
                                    int Offset = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                    // Values are written to every SubItem with the same NodeId,
                                    // not to the ItemValues entry itself. Duplicate NodeIds
                                    // therefore all receive the reading.
                                    var RItemsNode = DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId)
                                                                    .Cast<Node>()
                                                                    .ToList();
                                    // A DataType other than Int16, UInt16, Int32, UInt32 or Single
                                    // matches no branch below. That node is neither decoded nor
                                    // logged and keeps its ReadFlag, so it stays due in this
                                    // round.
                                    if (RItemsNode != null && RItemsNode.Count() > 0)
                                    {
                                        //byteInt16
                                        if (RItem.DataType == TypeCode.Int16)
                                        {
                                            int StartLoca = (Offset * 2) + 3;
                                            // A node whose two bytes lie past the end of the frame
                                            // is skipped without a log entry. It keeps ReadFlag
                                            // equal to RFlag, so it is requested again in this
                                            // round.
                                            if (data.Length >= StartLoca + 2)
                                            {
                                                byte[] byteShortValue = new byte[2];
                                                Array.Copy(data, StartLoca, byteShortValue, 0, 2);

                                                // The byte order comes from where 0 and 1 sit in
                                                // DeviceItem.Format. When 0 comes first, the two
                                                // register bytes are reversed before BitConverter
                                                // reads them. BitConverter reads the host order,
                                                // which is little-endian on .NET Framework.
                                                var FormatIndex1 = DeviceItem.Format.ToList().IndexOf(0);
                                                var FormatIndex2 = DeviceItem.Format.ToList().IndexOf(1);
                                                // If 0 or 1 is missing from Format, IndexOf gives
                                                // -1, which counts as coming first. With 0 before 1,
                                                // wire bytes 01 02 are reversed to 02 01 and read as
                                                // 258 on a little-endian host. With 1 before 0 they
                                                // are read as 513.
                                                if (FormatIndex1 < FormatIndex2)
                                                {
                                                    Array.Reverse(byteShortValue);
                                                }
                                                // Wire bytes FF FE, reversed, read as -2.
                                                Int16 IValue = BitConverter.ToInt16(byteShortValue, 0);
                                                // Every SubItem sharing this NodeId gets the value.
                                                // ReadFlag is set to the opposite of the current
                                                // RFlag so that the node drops out of the read
                                                // filter until RFlag flips. Clearing Read ends any
                                                // one-shot read request.
                                                RItemsNode.ForEach(vu =>
                                                {
                                                    vu.Value = IValue;
                                                    vu.ReadFlag = !duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }


                                        }
                                        //byteUInt16
                                        else if (RItem.DataType == TypeCode.UInt16)
                                        {
                                            int StartLoca = (Offset * 2) + 3;
                                            if (data.Length >= StartLoca + 2)
                                            {
                                                byte[] byteShortValue = new byte[2];
                                                Array.Copy(data, StartLoca, byteShortValue, 0, 2);
                                                var FormatIndex1 = DeviceItem.Format.ToList().IndexOf(0);
                                                var FormatIndex2 = DeviceItem.Format.ToList().IndexOf(1);
                                                if (FormatIndex1 < FormatIndex2)
                                                {
                                                    Array.Reverse(byteShortValue);
                                                }
                                                // Uses the same byte-order rule as Int16. The
                                                // unsigned read turns wire bytes FF FE into 65534
                                                // instead of -2.
                                                UInt16 IValue = BitConverter.ToUInt16(byteShortValue, 0);
                                                RItemsNode.ForEach(vu =>
                                                {
                                                    vu.Value = IValue;
                                                    vu.ReadFlag = !duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }
                                        }
                                        //byteInt32
                                        else if (RItem.DataType == TypeCode.Int32)
                                        {
                                            int StartLoca = (Offset * 2) + 3;
                                            // A 32-bit node needs four bytes from StartLoca. In an
                                            // 11-byte frame, offset 1 reads bytes 5 to 8 and
                                            // passes. Offset 3 would need bytes 9 to 12 and is
                                            // skipped.
                                            if (data.Length >= StartLoca + 4)
                                            {
                                                byte[] byteIntValue = new byte[4];
                                                byte[] tempbyte1 = new byte[2];
                                                byte[] tempbyte2 = new byte[2];
                                                //low-high
                                                var FormatIndex1 = DeviceItem.Format.ToList().IndexOf(0);
                                                var FormatIndex2 = DeviceItem.Format.ToList().IndexOf(1);
                                                var FormatIndex3 = DeviceItem.Format.ToList().IndexOf(2);
                                                var FormatIndex4 = DeviceItem.Format.ToList().IndexOf(3);
                                                // Whether 0 comes before 2 in Format decides the
                                                // word order. If it does, the first register on the
                                                // wire becomes the high word, placed in bytes 2-3.
                                                // If not, the first register becomes the low word,
                                                // placed in bytes 0-1. Whether 0 comes before 1
                                                // separately decides whether each word's two bytes
                                                // are swapped.
                                                if (FormatIndex1 < FormatIndex3)
                                                {
                                                    if (FormatIndex1 < FormatIndex2)
                                                    {
                                                        // With Format 0,1,2,3 and wire bytes 00 01 00 02,
                                                        // tempbyte1 becomes 01 00 and tempbyte2 becomes 02
                                                        // 00. The assembled bytes are 02 00 01 00, which
                                                        // read as 65538.
                                                        Array.Copy(data, StartLoca, tempbyte1, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte2, 0, 2);

                                                        Array.Reverse(tempbyte2);
                                                        Array.Reverse(tempbyte1);
                                                    }
                                                    else
                                                    {
                                                        // With Format 1,0,3,2 the bytes are used as sent.
                                                        // Wire bytes 01 00 02 00 give 02 00 01 00 and the
                                                        // same 65538.
                                                        Array.Copy(data, StartLoca, tempbyte1, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte2, 0, 2);

                                                    }
                                                }
                                                //high-low
                                                else
                                                {
                                                    if (FormatIndex1 < FormatIndex2)
                                                    {
                                                        // With Format 2,3,0,1 the first register is the low
                                                        // word. Wire bytes 00 02 00 01 give tempbyte2 02 00
                                                        // and tempbyte1 01 00, again 65538.
                                                        Array.Copy(data, StartLoca, tempbyte2, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte1, 0, 2);

                                                        Array.Reverse(tempbyte2);
                                                        Array.Reverse(tempbyte1);
                                                    }
                                                    else
                                                    {
                                                        // With Format 3,2,1,0 nothing is reversed. Wire
                                                        // bytes 02 00 01 00 are taken byte for byte as
                                                        // 65538.
                                                        Array.Copy(data, StartLoca, tempbyte2, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte1, 0, 2);
                                                    }

                                                }

                                                // tempbyte2 always fills bytes 0-1 and tempbyte1
                                                // fills bytes 2-3. The branches above only choose
                                                // which wire register lands in each, so BitConverter
                                                // always sees low word then high word.
                                                Array.Copy(tempbyte2, 0, byteIntValue, 0, 2);
                                                Array.Copy(tempbyte1, 0, byteIntValue, 2, 2);

                                                Int32 IValue = BitConverter.ToInt32(byteIntValue, 0);
                                                RItemsNode.ForEach(vu =>
                                                {
                                                    vu.Value = IValue;
                                                    vu.ReadFlag = !duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });






                                            }


                                        }
                                        //byteUInt32
                                        else if (RItem.DataType == TypeCode.UInt32)
                                        {
                                            int StartLoca = (Offset * 2) + 3;
                                            if (data.Length >= StartLoca + 4)
                                            {
                                                byte[] byteIntValue = new byte[4];
                                                byte[] tempbyte1 = new byte[2];
                                                byte[] tempbyte2 = new byte[2];
                                                //low-high
                                                var FormatIndex1 = DeviceItem.Format.ToList().IndexOf(0);
                                                var FormatIndex2 = DeviceItem.Format.ToList().IndexOf(1);
                                                var FormatIndex3 = DeviceItem.Format.ToList().IndexOf(2);
                                                var FormatIndex4 = DeviceItem.Format.ToList().IndexOf(3);
                                                if (FormatIndex1 < FormatIndex3)
                                                {
                                                    // This is the same word and byte order logic as the
                                                    // Int32 branch. Keep all three 32-bit branches
                                                    // identical, or the same Format will decode
                                                    // differently by type.
                                                    if (FormatIndex1 < FormatIndex2)
                                                    {
                                                        Array.Copy(data, StartLoca, tempbyte1, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte2, 0, 2);

                                                        Array.Reverse(tempbyte2);
                                                        Array.Reverse(tempbyte1);
                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, StartLoca, tempbyte1, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte2, 0, 2);

                                                    }
                                                }
                                                //high-low
                                                else
                                                {
                                                    if (FormatIndex1 < FormatIndex2)
                                                    {
                                                        Array.Copy(data, StartLoca, tempbyte2, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte1, 0, 2);

                                                        Array.Reverse(tempbyte2);
                                                        Array.Reverse(tempbyte1);
                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, StartLoca, tempbyte2, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte1, 0, 2);

                                                    }

                                                }

                                                Array.Copy(tempbyte2, 0, byteIntValue, 0, 2);
                                                Array.Copy(tempbyte1, 0, byteIntValue, 2, 2);
                                                // Assembled bytes FE FF FF FF read as 4294967294
                                                // here, where the Int32 branch gives -2 for the same
                                                // data.
                                                UInt32 UValue = BitConverter.ToUInt32(byteIntValue, 0);
                                                RItemsNode.ForEach(vu =>
                                                {
                                                    vu.Value = UValue;
                                                    vu.ReadFlag = !duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }


                                        }
                                        //byteFoat
                                        else if (RItem.DataType == TypeCode.Single)
                                        {
                                            int StartLoca = (Offset * 2) + 3;
                                            if (data.Length >= StartLoca + 4)
                                            {
                                                byte[] byteFloatValue = new byte[4];
                                                byte[] tempbyte1 = new byte[2];
                                                byte[] tempbyte2 = new byte[2];
                                                //low-high
                                                var FormatIndex1 = DeviceItem.Format.ToList().IndexOf(0);
                                                var FormatIndex2 = DeviceItem.Format.ToList().IndexOf(1);
                                                var FormatIndex3 = DeviceItem.Format.ToList().IndexOf(2);
                                                var FormatIndex4 = DeviceItem.Format.ToList().IndexOf(3);
                                                // This is the same word and byte order logic as the
                                                // integer branches, applied to the IEEE
                                                // single-precision bytes.
                                                if (FormatIndex1 < FormatIndex3)
                                                {
                                                    if (FormatIndex1 < FormatIndex2)
                                                    {
                                                        Array.Copy(data, StartLoca, tempbyte1, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte2, 0, 2);

                                                        Array.Reverse(tempbyte2);
                                                        Array.Reverse(tempbyte1);
                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, StartLoca, tempbyte1, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte2, 0, 2);

                                                    }
                                                }
                                                //high-low
                                                else
                                                {
                                                    if (FormatIndex1 < FormatIndex2)
                                                    {
                                                        Array.Copy(data, StartLoca, tempbyte2, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte1, 0, 2);

                                                        Array.Reverse(tempbyte2);
                                                        Array.Reverse(tempbyte1);
                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, StartLoca, tempbyte2, 0, 2);
                                                        Array.Copy(data, StartLoca + 2, tempbyte1, 0, 2);

                                                    }

                                                }

                                                Array.Copy(tempbyte2, 0, byteFloatValue, 0, 2);
                                                Array.Copy(tempbyte1, 0, byteFloatValue, 2, 2);
                                                // With Format 0,1,2,3, wire bytes 3F 80 00 00 become
                                                // 00 00 80 3F and read as 1.0f.
                                                float UValue = BitConverter.ToSingle(byteFloatValue, 0);
                                                RItemsNode.ForEach(vu =>
                                                {
                                                    vu.Value = UValue;
                                                    vu.ReadFlag = !duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arr = new ArrayList();
                                            // A requested node whose NodeId no longer exists in
                                            // SubItems is only logged. Nothing else changes for
                                            // it.
                                            arr.Add($"读 NodeID{RItem.NodeId}:不存在");
                                            Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // On a length mismatch no node is touched. Every requested node
                                // keeps ReadFlag equal to RFlag and is asked for again. For
                                // example, a byte count of 8 in a 10-byte frame ends here.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList arr = new ArrayList();
                                    arr.Add("读返回的命令长度不正确");
                                    arr.Add($"{data[1]}:数据格式错误");
                                    Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        break;
                    case FCodeEnum.WriteHoldingRegsiter:
                        {
                            // A write reply is six bytes. The big-endian start address and the
                            // register count sit at bytes 2-3 and 4-5 and are reversed into host
                            // order before conversion.
                            if (data.Length == 6)
                            {
                                //起始地址    
                                byte[] startaddress = data.Skip(2).Take(2).ToArray();
                                // 写入数量   
                                byte[] quantity = data.Skip(4).Take(2).ToArray();
                                Array.Reverse(startaddress);
                                Array.Reverse(quantity);
                                // Echo bytes 00 63 00 02 give Staddress 99 and Length 2.
                                UInt16 Staddress = BitConverter.ToUInt16(startaddress, 0);
                                UInt16 Length = BitConverter.ToUInt16(quantity, 0);

                                // The echoed address is zero-based, while AddressNumber is
                                // one-based, hence the +1. For example, a reply address of 99
                                // matches AddressNumber 100.
                                if (Staddress + 1 == netCallback.StartItem.AddressNumber)
                                {
                                    // The echoed register count must equal the request's Length. A
                                    // mismatch leaves every node of the request pending.
                                    if (Length == netCallback.Length)
                                    {
                                        // Every node carried by the request is confirmed, whatever
                                        // its SoftElement. ReadFlag and Timestamp are left
                                        // unchanged, so a written node still follows its own read
                                        // schedule.
                                        foreach (Node Witem in netCallback.ItemValues)
                                        {
                                            var item = DeviceItem.SubItems.Where(s => s.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                            if (item != null && item.Count() > 0)
                                            {
                                                item.ForEach(vu =>
                                                {
                                                    // A confirmed write flips WriteFlag away from the
                                                    // current WFlag and clears WritePriority and Write,
                                                    // so the node is not sent again. The written value
                                                    // is kept as the node's current Value.
                                                    vu.WriteFlag = !duROW.WFlag;
                                                    vu.WritePriority = 0;
                                                    vu.Value = Witem.WriteValue;
                                                    vu.Write = false;
                                                });
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The nodes keep Write, WriteFlag and WritePriority, so
                                        // OperationRW selects them again on a later call.
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arr = new ArrayList();
                                            arr.Add("写入地址长度和返回地址长度不匹配");
                                            arr.Add($"{data[1]}:数据格式错误");
                                            Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                    }
                                }
                                else
                                {
                                    // A different echoed address leaves every pending write as it
                                    // was, with the same effect as a count mismatch.
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList arr = new ArrayList();
                                        arr.Add("写入起始地址和返回起始地址不匹配");
                                        arr.Add($"{data[1]}:数据格式错误");
                                        Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                // A reply that is not exactly six bytes is logged and ignored. The
                                // request's nodes stay pending for a later write.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList arr = new ArrayList();
                                    arr.Add("写入返回的命令长度不正确");
                                    arr.Add($"{data[1]}:数据格式错误");
                                    Log.GetIns().WriteReadmeLog(arr, Log.LogType.Commun, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged under the Dispose type and not rethrown. One example is a
                // read frame too short for the index reads above.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Dispose);
            }
        }

    }
}
