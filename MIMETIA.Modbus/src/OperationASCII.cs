using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.SubEnum;

namespace MIMETIA.Modbus
{
    /// <summary>
    /// Adds the ASCII framing variant on top of the TCP operation logic. The polling state machine
    /// and reply decoding below are all that it overrides.
    /// </summary>
    public class OperationASCII : OperationTcp, IDisposable
    {
        public OperationASCII(Device DeviceItem) : base(DeviceItem)
        {

            try
            {

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Sends at most one request per call. duROW.FunctionCode holds the current step, which
        /// cycles ReadCoil → ReadInputCoil → ReadHoldingRegsiter → ReadInputRegsiter → WriteCoil →
        /// WriteHoldingRegsiter and back to ReadCoil. A step with nothing to send stops the timer
        /// and falls through to the next step in the same call via goto case.
        /// </summary>
        override internal void OperationRW()
        {
            try
            {
                // Serialises this method against other users of lockAOperation, so the step and
                // flag changes below are not interleaved.
                lock (lockAOperation)
                {
                    // A running duROW timer means a request is still outstanding. Nothing new is
                    // sent until the timer is stopped, either by a step with no work or by code
                    // outside this method.
                    if (duROW.timersTimer.Enabled == false)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList arrayList = new ArrayList();
                            arrayList.Add("duROWState:" + duROW.timersTimer.Enabled.ToString());
                            arrayList.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                            arrayList.Add("duROW.WFlag:" + duROW.WFlag.ToString());
                            arrayList.Add("duROW.RFlag:" + duROW.RFlag.ToString());

                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }

                        // Builds a millisecond epoch timestamp from local time. Every Timestamp
                        // compared here is expected to use the same base, so it must stay local,
                        // not UTC, unless all writers change together.
                        var timeSpan = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        long CurrentTimes = (long)timeSpan.TotalMilliseconds;

                        // The timer is started before any send. If no branch sends and none stops
                        // it, it stays running and blocks the next call until it is stopped
                        // elsewhere.
                        duROW.Start();

                        // Only nodes whose WriteTimeSpan lies within the last DeviceItem.Timeout
                        // milliseconds are candidates for writing. For example, with Timeout 3000
                        // and now 10000, a node stamped 7000 qualifies and one stamped 6999 does
                        // not.
                        List<Node> iterItems = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();

                        // Urgent writes are those with WritePriority > 0. They pre-empt the whole
                        // read/write cycle without changing duROW.FunctionCode, so the cycle
                        // resumes where it left off once they are gone.
                        List<Node> itemsWP = iterItems.Where(item => (SoftElementEnum.Coil == item.SoftElement || SoftElementEnum.HoldingRegister == item.SoftElement) && item.Write == true && item.WritePriority > 0).ToList();

                        if (itemsWP != null && itemsWP.Count() > 0)
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList arrayList = new ArrayList();
                                arrayList.Add("duROWState:" + duROW.timersTimer.Enabled.ToString());
                                arrayList.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                                arrayList.Add("WritePriority:" + itemsWP.Count());

                                Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                            // WriteFlag == WFlag selects nodes not yet written in the current
                            // pass. A successful write sets a node's WriteFlag to !WFlag, which
                            // removes it from this selection.
                            List<Node> itemsWC = itemsWP.Where(item => SoftElementEnum.Coil == item.SoftElement && item.WriteFlag == duROW.WFlag).ToList();
                            List<Node> itemsWHR = itemsWP.Where(item => SoftElementEnum.HoldingRegister == item.SoftElement && item.WriteFlag == duROW.WFlag).ToList();
                            // Coils are sent before holding registers. Only one request goes out
                            // per call, so holding registers wait until no matching coil remains.
                            if (itemsWC.Count > 0 || itemsWHR.Count > 0)
                            {
                                if (itemsWC.Count > 0)
                                {
                                    SendWriteCoil(itemsWC, duROW.LiFlag++, DeviceItem.StationNo);
                                }
                                else if (itemsWHR.Count > 0)
                                {
                                    SendWriteHoldingRegsiter(itemsWHR, duROW.LiFlag++, DeviceItem.StationNo);
                                }
                            }
                            else
                            {
                                // Every urgent node already carries the other flag value. Flipping
                                // WFlag starts a new pass so those nodes become selectable again;
                                // otherwise urgent writes would never be retried.
                                duROW.WFlag = !duROW.WFlag;
                                itemsWC = itemsWP.Where(item => SoftElementEnum.Coil == item.SoftElement && item.WriteFlag == duROW.WFlag).ToList();
                                itemsWHR = itemsWP.Where(item => SoftElementEnum.HoldingRegister == item.SoftElement && item.WriteFlag == duROW.WFlag).ToList();
                                if (itemsWC.Count > 0)
                                {
                                    SendWriteCoil(itemsWC, duROW.LiFlag++, DeviceItem.StationNo);
                                }
                                else if (itemsWHR.Count > 0)
                                {
                                    SendWriteHoldingRegsiter(itemsWHR, duROW.LiFlag++, DeviceItem.StationNo);
                                }
                            }




                        }
                        else
                        {
                            // The cyclic path runs only when no urgent write is pending.
                            switch (duROW.FunctionCode)
                            {
                                case FCodeEnum.ReadCoil:

                                    // A node is due for reading if it is within Timeout and its
                                    // last Timestamp is at least ReadInterval old, or if its
                                    // ReadTimeSpan was set within Timeout. For example, with
                                    // ReadInterval 1000 and now 10000, a node last read at 9000
                                    // qualifies and one read at 9001 does not.
                                    List<Node> items = DeviceItem.SubItems.Where(item => (item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout && item.Timestamp <= CurrentTimes - item.ReadInterval) || item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    // Read == true forces a read. ReadFlag == RFlag selects nodes
                                    // not yet read in this pass, because a decoded reply sets
                                    // ReadFlag to !RFlag.
                                    List<Node> itemsC = items.Where(item => SoftElementEnum.Coil == item.SoftElement && (item.Read == true || item.ReadFlag == duROW.RFlag)).ToList();

                                    if (itemsC != null && itemsC.Count() > 0)
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add(string.Format("ReadCoil Read:Nodes{0}", items != null ? items.Count() : 0));

                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        SendReadCoil(itemsC, duROW.LiFlag++, DeviceItem.StationNo);
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add(string.Format("ReadCoil Stop:Nodes{0}", items != null ? items.Count() : 0));
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }

                                        // The timer is stopped before falling through, so the next
                                        // step can send and restart it. Each fall-through
                                        // re-filters with the same CurrentTimes.
                                        duROW.Stop();
                                        duROW.FunctionCode = FCodeEnum.ReadInputCoil;
                                        goto case FCodeEnum.ReadInputCoil;
                                    }

                                    break;
                                case FCodeEnum.ReadInputCoil:
                                    List<Node> items1 = DeviceItem.SubItems.Where(item => (item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout && item.Timestamp <= CurrentTimes - item.ReadInterval) || item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();

                                    List<Node> itemsIC = items1.Where(item => SoftElementEnum.InputStatus == item.SoftElement && (item.Read == true || item.ReadFlag == duROW.RFlag)).ToList();
                                    if (itemsIC != null && itemsIC.Count() > 0)
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add("ReadInputCoil Read:");
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        SendReadInputCoil(itemsIC, duROW.LiFlag++, DeviceItem.StationNo);
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add(string.Format("ReadInputCoil Stop:Nodes{0}", items1 != null ? items1.Count() : 0));
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }

                                        duROW.Stop();
                                        duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                        goto case FCodeEnum.ReadHoldingRegsiter;
                                    }
                                    break;
                                case FCodeEnum.ReadHoldingRegsiter:
                                    List<Node> items2 = DeviceItem.SubItems.Where(item => (item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout && item.Timestamp <= CurrentTimes - item.ReadInterval) || item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    List<Node> itemsHR = items2.Where(item => SoftElementEnum.HoldingRegister == item.SoftElement && (item.Read == true || item.ReadFlag == duROW.RFlag)).ToList();
                                    if (itemsHR != null && itemsHR.Count() > 0)
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add("ReadHoldingRegsiter Read:");
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        SendReadHoldingRegsiter(itemsHR, duROW.LiFlag++, DeviceItem.StationNo);
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add(string.Format("ReadHoldingRegsiter Stop:Nodes{0}", items2 != null ? items2.Count() : 0));
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }

                                        duROW.Stop();
                                        duROW.FunctionCode = FCodeEnum.ReadInputRegsiter;
                                        goto case FCodeEnum.ReadInputRegsiter;
                                    }
                                    break;
                                case FCodeEnum.ReadInputRegsiter:
                                    List<Node> items3 = DeviceItem.SubItems.Where(item => (item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout && item.Timestamp <= CurrentTimes - item.ReadInterval) || item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    List<Node> itemsIHR = items3.Where(item => SoftElementEnum.InputRegister == item.SoftElement && (item.Read == true || item.ReadFlag == duROW.RFlag)).ToList();
                                    if (itemsIHR != null && itemsIHR.Count() > 0)
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add("ReadInputRegsiter Read:");
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        SendReadInputRegsiter(itemsIHR, duROW.LiFlag++, DeviceItem.StationNo);
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add(string.Format("ReadInputRegsiter Stop:Nodes{0}", items3 != null ? items3.Count() : 0));
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        duROW.Stop();
                                        // After the last read step, RFlag is flipped. Every node
                                        // marked as read in this pass then matches ReadFlag ==
                                        // RFlag again, which lets the next pass re-read them.
                                        duROW.RFlag = !duROW.RFlag;
                                        duROW.FunctionCode = FCodeEnum.WriteCoil;
                                        goto case FCodeEnum.WriteCoil;

                                    }
                                    break;
                                case FCodeEnum.WriteCoil:
                                    // The cyclic writes use the same WriteTimeSpan window as
                                    // urgent writes, but they also require Write == true and
                                    // ignore WritePriority.
                                    List<Node> itemsC2 = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    List<Node> itemsWC = itemsC2.Where(item => SoftElementEnum.Coil == item.SoftElement && (item.Write == true && item.WriteFlag == duROW.WFlag)).ToList();
                                    if (itemsWC != null && itemsWC.Count() > 0)
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add("WriteCoil Write:");
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        SendWriteCoil(itemsWC, duROW.LiFlag++, DeviceItem.StationNo);
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList = new ArrayList();
                                            arrayList.Add(string.Format("WriteCoil Stop:Nodes{0}", itemsC2 != null ? itemsC2.Count() : 0));
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        duROW.Stop();
                                        duROW.FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                        goto case FCodeEnum.WriteHoldingRegsiter;
                                    }
                                    break;
                                case FCodeEnum.WriteHoldingRegsiter:

                                    List<Node> itemsHR1 = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    List<Node> itemsWHR = itemsHR1.Where(item => SoftElementEnum.HoldingRegister == item.SoftElement && (item.Write == true && item.WriteFlag == duROW.WFlag)).ToList();
                                    if (itemsWHR != null && itemsWHR.Count() > 0)
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add("WriteHoldingRegsiter Write:");
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        SendWriteHoldingRegsiter(itemsWHR, duROW.LiFlag++, DeviceItem.StationNo);
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList = new ArrayList();
                                            arrayList.Add(string.Format("WriteHoldingRegsiter Stop:Nodes{0}", itemsHR1 != null ? itemsHR1.Count() : 0));
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        duROW.Stop();
                                        // Ending the write steps flips WFlag so that nodes written
                                        // in this pass become eligible in the next one. No goto
                                        // follows; ReadCoil is picked up on the next call.
                                        duROW.WFlag = !duROW.WFlag;
                                        duROW.FunctionCode = FCodeEnum.ReadCoil;
                                    }
                                    break;
                                // Any other function code resets the cycle to ReadCoil and
                                // releases the timer without sending anything.
                                default:
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList arrayList = new ArrayList();
                                        arrayList = new ArrayList();
                                        arrayList.Add("default Stop:");
                                        Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                    duROW.FunctionCode = FCodeEnum.ReadCoil;
                                    duROW.Stop();
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. The timer may have been started already, so
                // its state after a failure depends on where the exception was thrown.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Trace);
            }
        }

        /// <summary>
        /// Decodes one reply into node values. data is laid out as station, function code, then
        /// payload; for reads, data[2] is the byte count. netCallback describes the request:
        /// StartItem is its first node, Length is its quantity and ItemValues are the nodes it
        /// covered.
        /// </summary>
        override internal void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
                var timeSpan = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long CurrentTimes = (long)timeSpan.TotalMilliseconds;
                // The system item with NodeId 65501 gets its Timestamp refreshed on every reply,
                // whatever the function code and whether or not decoding succeeds.
                Node node = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                if (node != null)
                {
                    node.Timestamp = CurrentTimes;
                }
                switch (Fcode)
                {
                    case FCodeEnum.ReadCoil: //读线圈
                        {

                            // Three header bytes plus the byte count must equal the whole array
                            // exactly. Any extra trailing bytes, such as a check value, make the
                            // reply count as malformed.
                            if (data[2] + 3 == data.Length)
                            {

                                byte[] dataS = new byte[data[2]];
                                Array.Copy(data, 3, dataS, 0, dataS.Length);//分包
                                // The bytes are reversed, each is written most-significant bit
                                // first, and then the whole character array is reversed. This
                                // makes CValue[i] the state of coil StartItem + i,
                                // least-significant bit of the first byte first. For example,
                                // payload 0x05 0x01 gives "1010000010000000", so coils 0, 2 and 8
                                // are on.
                                Array.Reverse(dataS);
                                string outS = string.Empty;
                                foreach (var byteitem in dataS)
                                {
                                    outS += Convert.ToString(byteitem, 2).PadLeft(8, '0');
                                }
                                char[] CValue = outS.ToCharArray();
                                Array.Reverse(CValue);

                                // The reply must carry at least as many bits as were requested.
                                // Padding bits beyond Length are harmless, because they match no
                                // node in ItemValues.
                                if (CValue.Length >= netCallback.Length)
                                {
                                    for (int i = 0; i < CValue.Length; i++)
                                    {
                                        // Nodes are matched by address offset from StartItem.
                                        // Every SubItem with the same NodeId receives the value,
                                        // so duplicated nodes stay in sync.
                                        Node Itemsrc = netCallback.ItemValues.Where(item => SoftElementEnum.Coil == item.SoftElement && item.AddressNumber == netCallback.StartItem.AddressNumber + i).FirstOrDefault();
                                        if (Itemsrc != null)
                                        {
                                            List<Node> values = DeviceItem.SubItems.Where(item => item.NodeId == Itemsrc.NodeId).Cast<Node>().ToList();
                                            if (values != null && values.Count() > 0)
                                            {
                                                values.ForEach(vu =>
                                                {
                                                    vu.Value = CValue[i] == '1';
                                                    // Setting ReadFlag to !RFlag marks the node as read
                                                    // for this pass, and clearing Read cancels any
                                                    // forced read.
                                                    vu.ReadFlag = !this.duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList arrayList = new ArrayList();
                                        arrayList.Add("返回错误格式");
                                        arrayList.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }

                                }

                            }
                            else
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList arrayList = new ArrayList();
                                    arrayList.Add("返回错误格式");
                                    arrayList.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }

                            }
                        }
                        break;
                    case FCodeEnum.ReadInputCoil: //读离散输入
                        {

                            // Same layout and bit order as the coil branch, but only InputStatus
                            // nodes are matched.
                            if (data[2] + 3 == data.Length)
                            {

                                byte[] dataS = new byte[data[2]];
                                Array.Copy(data, 3, dataS, 0, dataS.Length);//分包
                                Array.Reverse(dataS);
                                string outS = string.Empty;
                                foreach (var byteitem in dataS)
                                {
                                    outS += Convert.ToString(byteitem, 2).PadLeft(8, '0');
                                }
                                char[] CValue = outS.ToCharArray();
                                Array.Reverse(CValue);

                                if (CValue.Length >= netCallback.Length)
                                {

                                    for (int i = 0; i < CValue.Length; i++)
                                    {
                                        Node Itemsrc = netCallback.ItemValues.Where(item => item.SoftElement == SoftElementEnum.InputStatus && item.AddressNumber == netCallback.StartItem.AddressNumber + i).FirstOrDefault();
                                        if (Itemsrc != null)
                                        {
                                            List<Node> values = DeviceItem.SubItems.Where(item => item.NodeId == Itemsrc.NodeId).Cast<Node>().ToList();

                                            if (values != null && values.Count() > 0)
                                            {
                                                values.ForEach(vu =>
                                                {
                                                    vu.Value = CValue[i] == '1';
                                                    vu.ReadFlag = !this.duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList arrayList = new ArrayList();
                                        arrayList.Add("返回错误格式");
                                        arrayList.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }

                            }
                            else
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList arrayList = new ArrayList();
                                    arrayList.Add("返回错误格式");
                                    arrayList.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }

                            }
                        }
                        break;
                    case FCodeEnum.ReadHoldingRegsiter: //读线保持寄存器
                    case FCodeEnum.ReadInputRegsiter: //读线输入寄存器
                        {
                            if (data[2] + 3 == data.Length)
                            {
                                // Each register is two bytes, so the register count is byteCount /
                                // 2, rounded down. Nodes at addresses from StartItem + valueLength
                                // upward are not covered by the reply and are skipped.
                                int valueLength = (int)Math.Floor(data[2] / 2d);
                                Node[] Items = netCallback.ItemValues.Where(item => item.SoftElement == (Fcode == FCodeEnum.ReadHoldingRegsiter ? SoftElementEnum.HoldingRegister : SoftElementEnum.InputRegister
                                    ) && item.AddressNumber < netCallback.StartItem.AddressNumber + valueLength).ToArray();

                                foreach (var RItem in Items)
                                {

                                    // A node's byte offset in data is skipLength * 2 + 3. For
                                    // example, with StartItem at 40001 and a node at 40003, the
                                    // node's data starts at byte 7.
                                    int skipLength = RItem.AddressNumber - netCallback.StartItem.AddressNumber;

                                    List<Node> values = DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId).Cast<Node>().ToList();
                                    if (values != null && values.Count() > 0)
                                    {

                                        // Only Int16, UInt16, Int32, UInt32 and Single are
                                        // decoded. Nodes of any other DataType are left unchanged
                                        // without a log entry.
                                        if (RItem.DataType == TypeCode.Int16)//int16
                                        {
                                            int llength = skipLength * 2 + 3;
                                            // Bounds check: a node whose bytes extend past the end
                                            // of the reply is skipped silently.
                                            if (data.Length >= llength + 2)
                                            {
                                                byte[] dataN = new byte[2];
                                                Array.Copy(data, llength, dataN, 0, 2);
                                                short? value = null;
                                                // DeviceItem.Format lists byte positions in the
                                                // device's order. If 0 appears before 1, the pair is
                                                // big-endian on the wire and is reversed for
                                                // BitConverter, which reads in host (little-endian)
                                                // order. A position missing from Format gives
                                                // IndexOf -1, which counts as coming first.
                                                int v0 = DeviceItem.Format.ToList().IndexOf(0);
                                                int v1 = DeviceItem.Format.ToList().IndexOf(1);
                                                if (v0 < v1)
                                                {
                                                    Array.Reverse(dataN);
                                                }
                                                value = BitConverter.ToInt16(dataN, 0);
                                                values.ForEach(vu =>
                                                {
                                                    vu.Value = value;
                                                    vu.ReadFlag = !this.duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }
                                        }
                                        else if (RItem.DataType == TypeCode.UInt16)//uint16
                                        {
                                            int llength = skipLength * 2 + 3;
                                            if (data.Length >= llength + 2)
                                            {
                                                byte[] dataN = new byte[2];
                                                Array.Copy(data, llength, dataN, 0, 2);
                                                ushort? value = null;
                                                int v0 = DeviceItem.Format.ToList().IndexOf(0);
                                                int v1 = DeviceItem.Format.ToList().IndexOf(1);
                                                if (v0 < v1)
                                                {
                                                    Array.Reverse(dataN);
                                                }
                                                value = BitConverter.ToUInt16(dataN, 0);
                                                values.ForEach(vu =>
                                                {
                                                    vu.Value = value;
                                                    vu.ReadFlag = !this.duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }

                                        }
                                        else if (RItem.DataType == TypeCode.Int32)//int32
                                        {
                                            int llength = skipLength * 2 + 3;
                                            if (data.Length >= llength + 4)
                                            {
                                                byte[] dataN = new byte[4];
                                                byte[] dataV = new byte[2];
                                                byte[] dataV1 = new byte[2];
                                                int v0 = DeviceItem.Format.ToList().IndexOf(0);
                                                int v1 = DeviceItem.Format.ToList().IndexOf(1);
                                                int v2 = DeviceItem.Format.ToList().IndexOf(2);
                                                // For 32-bit values, v0 < v2 means the word carrying
                                                // byte 0 arrives first and becomes the high word.
                                                // Within each word, v0 < v1 decides whether the two
                                                // bytes are swapped.
                                                if (v0 < v2)
                                                {
                                                    if (v0 < v1)
                                                    {
                                                        Array.Copy(data, llength, dataV, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV1, 0, 2);
                                                        Array.Reverse(dataV1);
                                                        Array.Reverse(dataV);

                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, llength, dataV, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV1, 0, 2);
                                                    }
                                                }
                                                else
                                                {
                                                    if (v0 < v1)
                                                    {
                                                        Array.Copy(data, llength, dataV1, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV, 0, 2);
                                                        Array.Reverse(dataV1);
                                                        Array.Reverse(dataV);
                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, llength, dataV1, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV, 0, 2);
                                                    }
                                                }
                                                // dataV1 fills the low half and dataV the high half
                                                // of the little-endian result. For example, wire
                                                // bytes 00 01 00 02 with both orders big-endian give
                                                // dataN 02 00 01 00, which is 65538.
                                                Array.Copy(dataV1, 0, dataN, 0, 2);
                                                Array.Copy(dataV, 0, dataN, 2, 2);

                                                int? value = BitConverter.ToInt32(dataN, 0);
                                                values.ForEach(vu =>
                                                {
                                                    vu.Value = value;
                                                    vu.ReadFlag = !this.duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }
                                        }
                                        else if (RItem.DataType == TypeCode.UInt32)//uint32
                                        {
                                            int llength = skipLength * 2 + 3;
                                            if (data.Length >= llength + 4)
                                            {
                                                byte[] dataN = new byte[4];
                                                byte[] dataV = new byte[2];
                                                byte[] dataV1 = new byte[2];
                                                int v0 = DeviceItem.Format.ToList().IndexOf(0);
                                                int v1 = DeviceItem.Format.ToList().IndexOf(1);
                                                int v2 = DeviceItem.Format.ToList().IndexOf(2);
                                                // Same word and byte ordering as Int32; only the
                                                // final conversion differs.
                                                if (v0 < v2)
                                                {
                                                    if (v0 < v1)
                                                    {
                                                        Array.Copy(data, llength, dataV, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV1, 0, 2);
                                                        Array.Reverse(dataV1);
                                                        Array.Reverse(dataV);

                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, llength, dataV, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV1, 0, 2);
                                                    }
                                                }
                                                else
                                                {
                                                    if (v0 < v1)
                                                    {
                                                        Array.Copy(data, llength, dataV1, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV, 0, 2);
                                                        Array.Reverse(dataV1);
                                                        Array.Reverse(dataV);
                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, llength, dataV1, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV, 0, 2);
                                                    }
                                                }
                                                Array.Copy(dataV1, 0, dataN, 0, 2);
                                                Array.Copy(dataV, 0, dataN, 2, 2);

                                                uint? value = BitConverter.ToUInt32(dataN, 0);
                                                values.ForEach(vu =>
                                                {
                                                    vu.Value = value;
                                                    vu.ReadFlag = !this.duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }
                                        }
                                        else if (RItem.DataType == TypeCode.Single)//float
                                        {
                                            int llength = skipLength * 2 + 3;
                                            if (data.Length >= llength + 4)
                                            {
                                                byte[] dataN = new byte[4];
                                                byte[] dataV = new byte[2];
                                                byte[] dataV1 = new byte[2];
                                                int v0 = DeviceItem.Format.ToList().IndexOf(0);
                                                int v1 = DeviceItem.Format.ToList().IndexOf(1);
                                                int v2 = DeviceItem.Format.ToList().IndexOf(2);
                                                // Same word and byte ordering as Int32; the four
                                                // bytes are reinterpreted as an IEEE single.
                                                if (v0 < v2)
                                                {
                                                    if (v0 < v1)
                                                    {
                                                        Array.Copy(data, llength, dataV, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV1, 0, 2);
                                                        Array.Reverse(dataV1);
                                                        Array.Reverse(dataV);

                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, llength, dataV, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV1, 0, 2);
                                                    }
                                                }
                                                else
                                                {
                                                    if (v0 < v1)
                                                    {
                                                        Array.Copy(data, llength, dataV1, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV, 0, 2);
                                                        Array.Reverse(dataV1);
                                                        Array.Reverse(dataV);
                                                    }
                                                    else
                                                    {
                                                        Array.Copy(data, llength, dataV1, 0, 2);
                                                        Array.Copy(data, llength + 2, dataV, 0, 2);
                                                    }
                                                }
                                                Array.Copy(dataV1, 0, dataN, 0, 2);
                                                Array.Copy(dataV, 0, dataN, 2, 2);

                                                float? value = BitConverter.ToSingle(dataN, 0);
                                                values.ForEach(vu =>
                                                {
                                                    vu.Value = value;
                                                    vu.ReadFlag = !this.duROW.RFlag;
                                                    vu.Timestamp = CurrentTimes;
                                                    vu.Read = false;
                                                });
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Logged when a covered node has no SubItem with the same
                                        // NodeId.
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add(string.Format("读 NodeID{0}:不存在", RItem.NodeId));
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                    }

                                }
                            }
                            else
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList arrayList = new ArrayList();
                                    arrayList.Add("读返回的命令长度不正确");
                                    arrayList.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        break;
                    case FCodeEnum.WriteHoldingRegsiter: //写保持寄存器
                    case FCodeEnum.WriteCoil: //写线圈
                        {
                            // A write reply here is exactly six bytes: station, function code, a
                            // two-byte start address and a two-byte quantity, both big-endian,
                            // hence the reversals.
                            if (data.Length == 6)
                            {
                                byte[] Startdata = data.Skip(2).Take(2).ToArray();
                                byte[] Valuedata = data.Skip(4).Take(2).ToArray();

                                Array.Reverse(Startdata);
                                Array.Reverse(Valuedata);
                                ushort Startvalue = BitConverter.ToUInt16(Startdata, 0);
                                ushort Valuevalue = BitConverter.ToUInt16(Valuedata, 0);
                                // The wire address is zero-based, while AddressNumber is one
                                // higher. For example, a reply start of 99 matches a StartItem at
                                // 100.
                                if (Startvalue + 1 == netCallback.StartItem.AddressNumber)
                                {
                                    // The echoed quantity must equal the requested Length, or
                                    // nothing is marked as written.
                                    if (Valuevalue == netCallback.Length)
                                    {
                                        netCallback.ItemValues.ForEach(Witem =>
                                                        {
                                                            List<Node> values = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();

                                                            if (values != null && values.Count() > 0)
                                                            {
                                                                values.ForEach(vu =>
                                                                {
                                                                    // Confirms the write: WriteFlag is flipped out of
                                                                    // the current pass, WritePriority is cleared so the
                                                                    // node leaves the urgent path, the written value is
                                                                    // adopted as Value, and the Write request is
                                                                    // cleared.
                                                                    vu.WriteFlag = !this.duROW.WFlag;
                                                                    vu.WritePriority = 0;
                                                                    vu.Value = Witem.WriteValue;
                                                                    vu.Write = false;
                                                                });
                                                            }
                                                        });

                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList arrayList = new ArrayList();
                                            arrayList.Add("写入地址长度和返回地址长度不匹配");
                                            arrayList.Add(string.Format("{0}:数据格式错误", data[1]));
                                            Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                    }
                                }
                                else
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList arrayList = new ArrayList();
                                        arrayList.Add("写入起始地址和返回起始地址不匹配");
                                        arrayList.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList arrayList = new ArrayList();
                                    arrayList.Add("写入返回的命令长度不正确");
                                    arrayList.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(arrayList, Log.LogType.Trace, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        break;
                    // Other function codes are ignored after the 65501 timestamp update.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a reply shorter than three bytes, is logged and the reply
                // is dropped. Node updates already made before the exception are kept.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
    }
}
