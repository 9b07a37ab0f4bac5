using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using static MIMETIA.Interface.Log.Log;
using System.Timers;
using MIMETIA.Modbus;
using MIMETIA.Interface.NetWork;
namespace MIMETIA.Modbus
{
    /// <summary>
    /// IND131 仪表 Modbus TCP 通讯（超时处理）
    /// </summary>
    public class Operation_IND131_TimeOutNew : OperationTcp, IDisposable
    {
        
        int sort = 0;
        /// <summary>
        /// The constructor does nothing beyond the base setup. Connection and timing settings come
        /// from the Device passed in.
        /// </summary>
        public Operation_IND131_TimeOutNew(Device DeviceItem)
            : base(DeviceItem)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.IndDeviceError);
            }
        }
        //单超时存储功能
        private void TimeElapsedComplete()
        {
            try
            {
                // Logging only happens when the device's second OperationFlag entry is set. The
                // first entry keeps the worker loop in RWBitRegsiterThread running.
                if (( DeviceItem.OperationFlag.Count()) > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logList = new ArrayList();
                    logList.Add(string.Format(" 状态{2}:超时,{0},站号{1}"
                    , FunctionCode.ToString(), (OperationFlag.Count() > 1 ? OperationFlag[1] : 0), ExecuteCount));
                    Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");
                }
                // Releases the nodes of the station that did not answer. Writes are marked as
                // handled with priority 0, and reads are marked as done for this round, so a
                // silent station cannot hold up the alternation.
                if (OperationFlag != null && OperationFlag.Count() > 1)
                {
                    List<Node> Items = DeviceItem.SubItems.Where(s => s.StationNo == OperationFlag[1]).Cast<Node>().ToList();
                    if (OperationFlag[0] == 1)
                    {
                        // Every node on that station that still has Write set is released, not
                        // only the nodes that went out in the timed-out request.
                        List<Node> WItems = Items.Where(item => item.Write == true).ToList();
                        WItems.ForEach(w =>
                        {
                            w.WriteFlag = !WFlag;
                            w.WritePriority = 0;
                        });
                    }
                    else if (OperationFlag[0] == 2)
                    {
                        List<Node> RItems = Items.ToList();
                        RItems.ForEach(r =>   r.ReadFlag = !RFlag);
                    }
                }
                // After more than five consecutive timeouts the client is set enabled again.
                // TimeOutTimes is cleared only when a send goes ahead.
                if (TimeOutTimes > 5)
                {
                    netTcpClient.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.IndDeviceError);
            }
        }

        /// <summary>
        /// Reg读写线程
        /// </summary>
        protected override void RWBitRegsiterThread(object Value)
        {
            try
            {
                {
                    // The thread runs as long as the device's first OperationFlag entry is true.
                    // Each pass either sends a request, counts one tick of waiting or handles a
                    // timeout.
                    while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                    {
                        // Exceptions are caught per pass, so one bad node or frame does not end
                        // the polling thread.
                        try
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logList = new ArrayList();
                                logList.Add(string.Format("ExecuteCount:{0},&& netTcpClient.Enabled{1},TimeOutTimes{2}",
                                ExecuteCount, netTcpClient.Enabled, TimeOutTimes));
                                Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo+"Send_RW");
                            }
                            // A request is sent only when the cycle is idle and the client reports
                            // itself enabled. TimeOutTimes counts consecutive timeouts and is
                            // cleared on every send attempt.
                            if (ExecuteCount == 0 && netTcpClient.Enabled)
                            {
                                TimeOutTimes = 0;
                                OperationRW();
                            }
                            else
                            {
                                // The wait is measured in ticks, so the timeout fires once
                                // ExecuteCount times ScanRate exceeds RequestTimeout. For example,
                                // with ScanRate 50 and RequestTimeout 1000, the 21st tick after a
                                // send counts as a timeout. Setting ExecuteCount to -1 afterwards
                                // lets the increment below bring it back to 0.
                                if (ExecuteCount * DeviceItem.ScanRate > DeviceItem.RequestTimeout)
                                {
                                    TimeOutTimes = TimeOutTimes + 1;
                                    TimeElapsedComplete();
                                    ExecuteCount = -1;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, LogType.IndDeviceError);
                        }
                        // ExecuteCount is the cycle state. A value of 0 means the next pass may
                        // send. Any positive value counts ticks spent waiting for a reply. -1, set
                        // by TimeOutStop or after a timeout, becomes 0 here, so the following pass
                        // acts at once.
                        ExecuteCount++;
                        // The sleep is skipped when the count has just returned to 0, so a new
                        // request goes out straight after a reply, a timeout or an idle round,
                        // without waiting a full ScanRate.
                        if (ExecuteCount !=0)
                        {
                            Thread.Sleep(DeviceItem.ScanRate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.IndDeviceError);
            }
            finally
            {

            }
        }


        /// <summary>
        /// 执行读写
        /// </summary>
        internal override void OperationRW()
        {
            try
            {
                // The device lock keeps node selection and flag changes from overlapping with
                // other users of the same DeviceItem.
                lock (DeviceItem.lockAOperation)
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logList = new ArrayList();
                        logList.Add("ExecuteCount:" + ExecuteCount);
                        logList.Add("FunctionCode:" + FunctionCode.ToString());
                        logList.Add("WFlag:" + WFlag.ToString());
                        logList.Add("RFlag:" + RFlag.ToString());
                        Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }

                    // CurrentTimes is local wall-clock time in milliseconds since 1970-01-01. All
                    // node timestamps and windows in this class use this same scale.
                    TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;
                    List<Node> StationNodes = DeviceItem.SubItems.Where(s => s.StationNo > 0).Cast<Node>().ToList();
                    if (StationNodes.Count() > 0)
                    {
                        // WriteTimeSpan is compared against the same Unix-millisecond clock as
                        // CurrentTimes. A write older than DeviceItem.Timeout is left out of every
                        // write selection.
                        List<Node> StrItems = StationNodes.Where(item => item.WriteTimeSpan >= (CurrentTimes - DeviceItem.Timeout)).ToList();
                        //写保持寄存器自己优先，不管是当前功能块还是自己，如果自己事先就执行
                        List<Node> WItems = StrItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write == true && item.WritePriority > 0).ToList();
                        if ((WItems != null) && WItems.Count() > 0)
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logList = new ArrayList();
                                logList.Add("ExecuteCount:" + ExecuteCount);
                                logList.Add("FunctionCode:" + FunctionCode.ToString());
                                logList.Add("WritePriority:" + WItems.Count());
                                Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                            // A node is pending in this round while its WriteFlag equals WFlag.
                            // Sending or timing out sets it to the opposite value, so the same
                            // node is not picked again until WFlag is flipped.
                            List<Node> items = WItems.Where(item => item.WriteFlag == WFlag).ToList();
                            if (items.Count > 0)
                            {
                                Node WItemsFristHoldingRegsiter = items.FirstOrDefault();
                                List<Node> nodes = items.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                // This class's OperationFlag records the pending request as {kind,
                                // station}, with 1 for a write and 2 for a read.
                                // TimeElapsedComplete relies on this pair to know which nodes to
                                // release when no reply arrives.
                                OperationFlag = new int[2] { 1, WItemsFristHoldingRegsiter.StationNo };
                                // LiFlag is a byte and goes out as the frame's Sort value. After
                                // 255 it wraps to 0.
                                SendWriteHoldingRegsiter(nodes, LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                            }
                            else
                            {
                                // No urgent write matched the current flag, so the round is
                                // flipped. The nodes already handled become eligible again, but
                                // only those that still carry Write and a positive priority are
                                // picked.
                                WFlag = !WFlag;
                                List<Node> Newitems = WItems.Where(item => item.WriteFlag == WFlag).ToList();
                                if (Newitems.Count > 0)
                                {
                                    Node WItemsFristHoldingRegsiter = Newitems.FirstOrDefault();
                                    List<Node> nodes = Newitems.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                    OperationFlag = new int[2] { 1, WItemsFristHoldingRegsiter.StationNo };
                                    SendWriteHoldingRegsiter(nodes, LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                }
                            }
                        }
                        else
                        {
                            //写保持寄存器优先，保持寄存器优先结束
                            switch (FunctionCode)
                            {
                                case FCodeEnum.ReadHoldingRegsiter:
                                    {
                                        // A node is read if its ReadTimeline or ReadTimeSpan falls
                                        // within the last DeviceItem.Timeout milliseconds. The
                                        // second test is written as a negation, so it holds for
                                        // any ReadTimeSpan that is not older than the window.
                                        List<Node> RSItems = StationNodes.Where(item => (item.ReadTimeline >= (CurrentTimes - DeviceItem.Timeout)) || !(item.ReadTimeSpan < (CurrentTimes - DeviceItem.Timeout))).Cast<Node>().ToList();
                                        // A holding register qualifies when its ReadFlag still
                                        // equals the current RFlag, also when Read is set. A
                                        // successful parse or a timeout sets ReadFlag to !RFlag,
                                        // which drops the node until RFlag flips at the end of
                                        // the round.
                                        List<Node> Items_ReadHoldingRegsiter = RSItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.ReadFlag == RFlag).ToList();
                                        if ((Items_ReadHoldingRegsiter != null) && Items_ReadHoldingRegsiter.Count() > 0)
                                        {
                                            Node FristNode = Items_ReadHoldingRegsiter.FirstOrDefault();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logList = new ArrayList();
                                                logList.Add("ReadHoldingRegsiter Read:");
                                                Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // Each request covers only one station: the station of
                                            // the first eligible node. Nodes on other stations
                                            // wait for later passes.
                                            List<Node> nodes = Items_ReadHoldingRegsiter.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                            OperationFlag = new int[2] { 2, FristNode.StationNo };
                                            SendReadHoldingRegsiter(nodes, LiFlag++, FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logList = new ArrayList();
                                                logList.Add($"ReadHoldingRegsiter Stop:Nodes{(RSItems == null ? 0 : RSItems.Count)}");
                                                logList.Add($"StationNodes Count:{StationNodes.Count}");
                                                logList.Add($"ReadHoldingRegsiterNodes Count:{RSItems.Count}");
                                                logList.Add($"Items_ReadHoldingRegsiter Count:{Items_ReadHoldingRegsiter.Count}");
                                                logList.Add($"Current FCodeEnum:{FunctionCode}");
                                                Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // Once nothing is left to read, the cycle switches to
                                            // writes and flips RFlag so that every node becomes
                                            // readable in the next read round. goto runs the write
                                            // case in this same call, so no tick is lost.
                                            FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                            RFlag = !RFlag;
                                            goto case FCodeEnum.WriteHoldingRegsiter;
                                        }
                                        break;
                                    }
                                case FCodeEnum.WriteHoldingRegsiter:
                                    {
                                        List<Node> StrItem = StationNodes.Where(item => item.WriteTimeSpan >= (CurrentTimes - DeviceItem.Timeout)).Cast<Node>().ToList();
                                        List<Node> Items_WriteHoldingRegsiter = StrItem.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write == true && item.WriteFlag == WFlag).ToList();
                                        if ((Items_WriteHoldingRegsiter != null) && Items_WriteHoldingRegsiter.Count() > 0)
                                        {
                                            Node FristNode = Items_WriteHoldingRegsiter.FirstOrDefault();
                                            List<Node> nodes = Items_WriteHoldingRegsiter.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logList = new ArrayList();
                                                logList.Add("WriteHoldingRegsiter Write:");
                                                Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            OperationFlag = new int[2] { 1, FristNode.StationNo };
                                            SendWriteHoldingRegsiter(nodes, LiFlag++, FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logList = new ArrayList();
                                                logList = new ArrayList();
                                                logList.Add($"WriteHoldingRegsiter Stop:Nodes{(StrItem == null ? 0 : StrItem.Count)}");
                                                logList.Add($"StationNodes Count:{StationNodes.Count}");
                                                logList.Add($"Current FCodeEnum:{FunctionCode}");
                                                Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // With nothing left to write, WFlag is flipped and the
                                            // cycle returns to reads. TimeOutStop(-1) makes the
                                            // loop poll again on the next pass instead of waiting
                                            // for a reply that was never requested.
                                            WFlag = !WFlag;
                                            FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                            TimeOutStop(-1);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList logList = new ArrayList();
                                            logList = new ArrayList();
                                            logList.Add("default Stop:" );
                                            Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        // Any other function code is forced back to reads, so the
                                        // alternation always restarts from a known state.
                                        FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                        TimeOutStop(-1);
                                        break;
                                    }
                            }
                        }
                    }
                }
                // sort is wrapped back to 0 just short of int.MaxValue (2147483647) to keep it
                // from overflowing.
                if (sort > 2147400000)
                    sort = 0;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.IndDevice);
            }
        }
        /// <summary>
        /// 发送写保持寄存器
        /// </summary>
        protected override void SendWriteHoldingRegsiter(List<Node> Nodes, byte Sort, Byte Station)
        {
                try
                {
                    List<byte> sendBuff = new List<byte>();
                    bool writeInEnd = false;
                    int currentAddress = 0;
                    int quantity = 1;
                    var netCallback = new NetCallback<Node>();
                    netCallback.ComCodes = new byte[] { (byte)FCodeEnum.WriteHoldingRegsiter };
                    netCallback.StartItem = new Node();
                    netCallback.ItemValues = new List<Node>();
                    // Nodes are taken in address order so that contiguous registers can be packed
                    // into one multi-register write starting at the lowest address.
                    foreach (var item in Nodes.OrderBy(ma => ma.AddressNumber))
                    {
                        // These flags are cleared before the node is checked for batching. They
                        // change even for a node that is skipped as a duplicate; a node that ends
                        // the batch gets its earlier state back below.
                        var oldValue = item.Value;
                        var oldPriority = item.WritePriority;
                        item.Value = item.WriteValue;
                        item.WriteFlag = !WFlag;
                        item.WritePriority = 0;
                        item.Write = false;
                        // The first node fixes the start address of the request. Each node's
                        // register count is kept in quantity, so the next node is contiguous only
                        // at currentAddress + quantity.
                        if (sendBuff.Count == 0)
                        {
                            netCallback.StartItem.AddressNumber = item.AddressNumber;
                            currentAddress = item.AddressNumber;
                            var node = new Node()
                            {
                                Address = item.Address,
                                DataType = item.DataType,
                                AddressNumber = item.AddressNumber,
                                SoftElement = item.SoftElement,
                                NodeId = item.NodeId,
                                WriteValue = item.WriteValue
                            };
                            netCallback.ItemValues.Add(node);
                            if (item.DataType == TypeCode.Int16)
                            {
                                var temValue = Int16.Parse(item.WriteValue.ToString());
                                node.Value = temValue;
                                Byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                // Format lists the wire order of the value's bytes. If byte 0
                                // comes before byte 1, the pair is reversed. For example, 0x1234
                                // comes from BitConverter as 34 12 on a little-endian host and is
                                // sent as 12 34.
                                int swap1 = DeviceItem.Format.ToList().IndexOf(0);
                                int swap2 = DeviceItem.Format.ToList().IndexOf(1);
                                if (swap1 < swap2)
                                {
                                    Array.Reverse(Valuebyte);
                                }
                                sendBuff.AddRange(Valuebyte);
                                quantity = 1;
                            }
                            // This is a separate if rather than else-if. An Int16 node fails every
                            // later type test in this chain, so only one encoding is appended per
                            // node.
                            if (item.DataType == TypeCode.UInt16)
                            {
                                var temValue = UInt16.Parse(item.WriteValue.ToString());
                                node.Value = temValue;
                                Byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                int swap1 = DeviceItem.Format.ToList().IndexOf(0);
                                int swap2 = DeviceItem.Format.ToList().IndexOf(1);
                                if (swap1 < swap2)
                                {
                                    Array.Reverse(Valuebyte);
                                }
                                sendBuff.AddRange(Valuebyte);
                                quantity = 1;
                            }
                            else if (item.DataType == TypeCode.Int32)
                            {
                                var temValue = Int32.Parse(item.WriteValue.ToString());
                                node.Value = temValue;
                                byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                // qian holds the first two bytes from BitConverter and hou the
                                // last two. Format decides which half goes first and whether each
                                // half is byte-swapped.
                                byte[] qian = Valuebyte.Take(2).ToArray();
                                byte[] hou = Valuebyte.Skip(2).ToArray();
                                int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                // If Format places byte 0 after byte 2, the qian half is sent
                                // first. Otherwise hou is sent first. Inside each case, byte 1
                                // placed after byte 0 reverses both halves.
                                if (qianSwap > houSwap)
                                {
                                    if (qianSwap > qianSwap2)
                                    {
                                        sendBuff.AddRange(qian);
                                        sendBuff.AddRange(hou);
                                    }
                                    else
                                    {
                                        Array.Reverse(qian);
                                        Array.Reverse(hou);
                                        sendBuff.AddRange(qian);
                                        sendBuff.AddRange(hou);
                                    }
                                }
                                else
                                {
                                    if (qianSwap > qianSwap2)
                                    {
                                        sendBuff.AddRange(hou);
                                        sendBuff.AddRange(qian);
                                    }
                                    else
                                    {
                                        Array.Reverse(qian);
                                        Array.Reverse(hou);
                                        sendBuff.AddRange(hou);
                                        sendBuff.AddRange(qian);
                                    }
                                }
                                // A 32-bit value takes two registers, so the next contiguous node
                                // must start two addresses later. For example, an Int32 at 100 is
                                // followed by a node at 102.
                                quantity = 2;
                            }
                            else if (item.DataType == TypeCode.UInt32)
                            {
                                var temValue = UInt32.Parse(item.WriteValue.ToString());
                                node.Value = temValue;
                                byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                byte[] qian = Valuebyte.Take(2).ToArray();
                                byte[] hou = Valuebyte.Skip(2).ToArray();
                                int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                if (qianSwap > houSwap)
                                {
                                    if (qianSwap > qianSwap2)
                                    {
                                        sendBuff.AddRange(qian);
                                        sendBuff.AddRange(hou);
                                    }
                                    else
                                    {
                                        Array.Reverse(qian);
                                        Array.Reverse(hou);
                                        sendBuff.AddRange(qian);
                                        sendBuff.AddRange(hou);
                                    }
                                }
                                else
                                {
                                    if (qianSwap > qianSwap2)
                                    {
                                        sendBuff.AddRange(hou);
                                        sendBuff.AddRange(qian);
                                    }
                                    else
                                    {
                                        Array.Reverse(qian);
                                        Array.Reverse(hou);
                                        sendBuff.AddRange(hou);
                                        sendBuff.AddRange(qian);
                                    }
                                }
                                quantity = 2;
                            }
                            else if (item.DataType == TypeCode.Single)
                            {
                                // This is an unboxing cast, so WriteValue must hold a boxed float.
                                // Any other boxed type throws, and the catch below then drops the
                                // whole request.
                                float temValue = (float)item.WriteValue;
                                node.Value = temValue;
                                byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                byte[] qian = Valuebyte.Take(2).ToArray();
                                byte[] hou = Valuebyte.Skip(2).ToArray();
                                int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                if (qianSwap > houSwap)
                                {
                                    if (qianSwap > qianSwap2)
                                    {
                                        sendBuff.AddRange(qian);
                                        sendBuff.AddRange(hou);
                                    }
                                    else
                                    {
                                        Array.Reverse(qian);
                                        Array.Reverse(hou);
                                        sendBuff.AddRange(qian);
                                        sendBuff.AddRange(hou);
                                    }
                                }
                                else
                                {
                                    if (qianSwap > qianSwap2)
                                    {

                                        sendBuff.AddRange(hou);
                                        sendBuff.AddRange(qian);
                                    }
                                    else
                                    {
                                        Array.Reverse(qian);
                                        Array.Reverse(hou);
                                        sendBuff.AddRange(hou);
                                        sendBuff.AddRange(qian);
                                    }
                                }
                                quantity = 2;
                            }
                        }
                        else
                        {
                            // A request is limited to about 120 data bytes, roughly 60 registers.
                            // The check is done before the node is added, so the last node can
                            // take the buffer a few bytes past 120.
                            if (sendBuff.Count < 120)
                            {
                                // A node is added only if it starts exactly where the previous one
                                // ended. A gap ends the batch, and the remaining nodes stay
                                // pending for later passes.
                                if ((currentAddress + quantity) == item.AddressNumber)
                                {
                                    currentAddress = item.AddressNumber;
                                    var node = new Node()
                                    {
                                        Address = item.Address,
                                        DataType = item.DataType,
                                        AddressNumber = item.AddressNumber,
                                        SoftElement = item.SoftElement,
                                        NodeId = item.NodeId,
                                        WriteValue = item.WriteValue
                                    };
                                    netCallback.ItemValues.Add(node);
                                    if (item.DataType == TypeCode.Int16)
                                    {
                                        var temValue = Int16.Parse(item.WriteValue.ToString());
                                        node.Value = temValue;
                                        Byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                        int swap1 = DeviceItem.Format.ToList().IndexOf(0);
                                        int swap2 = DeviceItem.Format.ToList().IndexOf(1);
                                        if (swap1 < swap2)
                                        {
                                            Array.Reverse(Valuebyte);
                                        }
                                        sendBuff.AddRange(Valuebyte);
                                        quantity = 1;
                                    }
                                    if (item.DataType == TypeCode.UInt16)
                                    {
                                        var temValue = UInt16.Parse(item.WriteValue.ToString());
                                        node.Value = temValue;
                                        Byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                        int swap1 = DeviceItem.Format.ToList().IndexOf(0);
                                        int swap2 = DeviceItem.Format.ToList().IndexOf(1);
                                        if (swap1 < swap2)
                                        {
                                            Array.Reverse(Valuebyte);
                                        }
                                        sendBuff.AddRange(Valuebyte);
                                        quantity = 1;
                                    }
                                    else if (item.DataType == TypeCode.Int32)
                                    {
                                        var temValue = Int32.Parse(item.WriteValue.ToString());
                                        node.Value = temValue;
                                        byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                        byte[] qian = Valuebyte.Take(2).ToArray();
                                        byte[] hou = Valuebyte.Skip(2).ToArray();
                                        int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                        int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                        int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                        int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                        if (qianSwap > houSwap)
                                        {
                                            if (qianSwap > qianSwap2)
                                            {
                                                sendBuff.AddRange(qian);
                                                sendBuff.AddRange(hou);
                                            }
                                            else
                                            {
                                                Array.Reverse(qian);
                                                Array.Reverse(hou);
                                                sendBuff.AddRange(qian);
                                                sendBuff.AddRange(hou);
                                            }
                                        }
                                        else
                                        {
                                            if (qianSwap > qianSwap2)
                                            {
                                                sendBuff.AddRange(hou);
                                                sendBuff.AddRange(qian);
                                            }
                                            else
                                            {
                                                Array.Reverse(qian);
                                                Array.Reverse(hou);
                                                sendBuff.AddRange(hou);
                                                sendBuff.AddRange(qian);
                                            }
                                        }
                                        quantity = 2;
                                    }
                                    else if (item.DataType == TypeCode.UInt32)
                                    {
                                        var temValue = UInt32.Parse(item.WriteValue.ToString());
                                        node.Value = temValue;
                                        byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                        byte[] qian = Valuebyte.Take(2).ToArray();
                                        byte[] hou = Valuebyte.Skip(2).ToArray();
                                        int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                        int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                        int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                        int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                        if (qianSwap > houSwap)
                                        {
                                            if (qianSwap > qianSwap2)
                                            {
                                                sendBuff.AddRange(qian);
                                                sendBuff.AddRange(hou);
                                            }
                                            else
                                            {
                                                Array.Reverse(qian);
                                                Array.Reverse(hou);
                                                sendBuff.AddRange(qian);
                                                sendBuff.AddRange(hou);
                                            }
                                        }
                                        else
                                        {
                                            if (qianSwap > qianSwap2)
                                            {
                                                sendBuff.AddRange(hou);
                                                sendBuff.AddRange(qian);
                                            }
                                            else
                                            {
                                                Array.Reverse(qian);
                                                Array.Reverse(hou);
                                                sendBuff.AddRange(hou);
                                                sendBuff.AddRange(qian);
                                            }
                                        }
                                        quantity = 2;
                                    }
                                    else if (item.DataType == TypeCode.Single)
                                    {
                                        float temValue = (float)item.WriteValue;
                                        node.Value = temValue;
                                        byte[] Valuebyte = BitConverter.GetBytes(temValue);
                                        byte[] qian = Valuebyte.Take(2).ToArray();
                                        byte[] hou = Valuebyte.Skip(2).ToArray();
                                        int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                        int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                        int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                        int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                        if (qianSwap > houSwap)
                                        {
                                            if (qianSwap > qianSwap2)
                                            {
                                                sendBuff.AddRange(qian);
                                                sendBuff.AddRange(hou);
                                            }
                                            else
                                            {
                                                Array.Reverse(qian);
                                                Array.Reverse(hou);
                                                sendBuff.AddRange(qian);
                                                sendBuff.AddRange(hou);
                                            }
                                        }
                                        else
                                        {
                                            if (qianSwap > qianSwap2)
                                            {
                                                sendBuff.AddRange(hou);
                                                sendBuff.AddRange(qian);
                                            }
                                            else
                                            {
                                                Array.Reverse(qian);
                                                Array.Reverse(hou);
                                                sendBuff.AddRange(hou);
                                                sendBuff.AddRange(qian);
                                            }
                                        }
                                        quantity = 2;
                                    }
                                }
                                else
                                {
                                    // A second node at the same start address as the last one
                                    // added is skipped, so the register is written only once.
                                    if (currentAddress == item.AddressNumber)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        writeInEnd = true;
                                    }
                                }
                            }
                            else
                            {
                                writeInEnd = true;
                            }
                        }
                        if (writeInEnd)
                        {
                            item.Value = oldValue;
                            item.WriteFlag = WFlag;
                            item.WritePriority = oldPriority;
                            item.Write = true;
                            break;
                        }
                    }
                    if (netCallback.ItemValues.Count > 0)
                    {
                        // WriteRegsiters builds the function 16 body from the start address, the
                        // packed bytes and the station, and reports the register count in length.
                        byte[] OperationBytes = WriteRegsiters(FCodeEnum.WriteHoldingRegsiter, (UInt16)netCallback.StartItem.AddressNumber, sendBuff, out int length, out int buffLength, Station);
                        // The reply buffer is fixed at 12 bytes, the size of a function 16 reply:
                        // a 7-byte MBAP header plus function code, start address and quantity.
                        buffLength = 12;
                        byte[] ItemSendBuff = MBAP(FCodeEnum.WriteHoldingRegsiter, OperationBytes, Sort);
                        // netCallback keeps the register count and the copied nodes so the reply
                        // can be checked against them and the written values applied to the live
                        // nodes.
                        netCallback.Length = length;
                        netCallback.buffer = new byte[buffLength];
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logList = new ArrayList();
                            logList.Add("ExecuteCount:" + ExecuteCount);
                            logList.Add("Send_W_W:" + BitConverter.ToString(ItemSendBuff));
                            logList.Add("Send_W_A:" + String.Join(",", netCallback.ItemValues.Select(n => n.Address)));
                            logList.Add("Send_W_V:" + String.Join(",", netCallback.ItemValues.Select(n => n.WriteValue)));
                            logList.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                        // A frame of 13 bytes or fewer is not sent and is only logged.
                        // ExecuteCount then stays as it is, and the wait runs on until the timeout
                        // releases the nodes.
                        if (ItemSendBuff.Length > 13)
                        {
                            netTcpClient.Send(netServer, netCallback, ItemSendBuff, DeviceItem.ScanRate, false);
                            // Right after sending, the cycle is put back to -1, and the loop's
                            // increment returns it to 0.
                            TimeOutStop(-1);
                        }
                        else
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logList = new ArrayList();
                                logList.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteCoil.ToString(), BitConverter.ToString(ItemSendBuff)));
                                logList.Add("Station:" + Station);
                                Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, LogType.IndDevice);
                }
            }

      

        /// <summary>
        /// 小仪表解析
        /// </summary>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, Byte Station)
        {
            try
            {
                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;
                // Each station has a system node with NodeId 65500 + station, whose Timestamp
                // records the last reply. For example, station 3 uses node 65503.
                Node Items = DeviceItem.SystemItems.Where(item => item.NodeId == (65500 + Station)).Cast<Node>().FirstOrDefault();
                if (Items != null)
                {
                    Items.Timestamp = CurrentTimes;
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList Logs = new ArrayList();
                        Logs.Add(string.Format("站号{0},时间{1}", Station, Items.Timestamp));
                        Log.GetIns().WriteReadmeLog(Logs, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "_" + Station + "ErrorNodes");
                    }
                }
                
                switch (Fcode)
                {
                    case FCodeEnum.ReadHoldingRegsiter:
                        {
                            // data starts after the MBAP header. data[2] is the byte count, so a
                            // read reply is accepted only when its length is exactly count + 3.
                            if (data[2] + 3 == data.Length)
                            {
                                byte[] RefreshValue = new byte[data[2]];
                                // valueLength is the number of registers returned. Only requested
                                // nodes whose address lies inside that range are decoded.
                                int valueLength = (int)Math.Floor((double)data[2] / 2);
                                Node[] items = netCallback.ItemValues.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.AddressNumber < (netCallback.StartItem.AddressNumber + valueLength)).ToArray();
                                foreach (var RItem in items)
                                {
                                    // A register's data starts at itemIndex * 2 + 3. For example,
                                    // with a start address of 100, the node at 102 is read from
                                    // byte 7.
                                    int itemIndex = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                    // The value goes to every sub node with the same station and
                                    // NodeId, not to the copy kept in netCallback.
                                    var Nodes = DeviceItem.SubItems.Where(node => node.StationNo == Station && node.NodeId == RItem.NodeId).Cast<Node>().ToList();
                                    if (Nodes != null && Nodes.Count() > 0)
                                    {
                                        {
                                            if (RItem.DataType == TypeCode.Int16)
                                            {
                                                int InputStatus = ((itemIndex * 2) + 3);
                                                // A node is decoded only if all its bytes are in the
                                                // frame. A short frame leaves the node without a new
                                                // value or timestamp.
                                                if (data.Length >= InputStatus + 2)
                                                {
                                                    byte[] RefreshValue2 = new byte[2];
                                                    Array.Copy(data, InputStatus, RefreshValue2, 0, 2);

                                                    int swap1 = DeviceItem.Format.ToList().IndexOf(0);
                                                    int swap2 = DeviceItem.Format.ToList().IndexOf(1);
                                                    if (swap1 < swap2)
                                                    {
                                                        Array.Reverse(RefreshValue2);
                                                    }
                                                    short IValue = BitConverter.ToInt16(RefreshValue2, 0);
                                                    // A decoded node gets its value and timestamp, and
                                                    // ReadFlag is set to !RFlag, so it is not read again
                                                    // until RFlag flips.
                                                    Nodes.ForEach(node => { node.Value = IValue; node.ReadFlag = !RFlag; node.Timestamp = CurrentTimes; node.Read = false; });
                                                }
                                            }
                                            else if (RItem.DataType == TypeCode.UInt16)
                                            {
                                                int InputStatus = ((itemIndex * 2) + 3);
                                                if (data.Length >= InputStatus + 2)
                                                {
                                                    byte[] RefreshValue2 = new byte[2];
                                                    Array.Copy(data, InputStatus, RefreshValue2, 0, 2);

                                                    int swap1 = DeviceItem.Format.ToList().IndexOf(0);
                                                    int swap2 = DeviceItem.Format.ToList().IndexOf(1);
                                                    if (swap1 < swap2)
                                                    {
                                                        Array.Reverse(RefreshValue2);
                                                    }
                                                    UInt16 IValue = BitConverter.ToUInt16(RefreshValue2, 0);
                                                    Nodes.ForEach(node => { node.Value = IValue; node.ReadFlag = !RFlag; node.Timestamp = CurrentTimes; node.Read = false; });
                                                }
                                            }
                                            else if (RItem.DataType == TypeCode.Int32)
                                            {
                                                int InputStatus = ((itemIndex * 2) + 3);
                                                if (data.Length >= InputStatus + 4)
                                                {
                                                    byte[] RefreshValue2 = new byte[4];

                                                    byte[] RefreshValue3 = new byte[2];
                                                    byte[] RefreshValue4 = new byte[2];

                                                    int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                                    int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                                    int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                                    int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                                    // Reads undo the same Format rules used for writes.
                                                    // RefreshValue4 ends up as the low half and
                                                    // RefreshValue3 as the high half of the
                                                    // little-endian buffer built below.
                                                    if (qianSwap < houSwap)
                                                    {
                                                        if (qianSwap < qianSwap2)
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue3, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue4, 0, 2);
                                                            Array.Reverse(RefreshValue4);
                                                            Array.Reverse(RefreshValue3);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue3, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue4, 0, 2);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (qianSwap < qianSwap2)
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue4, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue3, 0, 2);
                                                            Array.Reverse(RefreshValue4);
                                                            Array.Reverse(RefreshValue3);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue4, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue3, 0, 2);
                                                        }
                                                    }
                                                    // The low half goes in bytes 0 and 1 and the high
                                                    // half in bytes 2 and 3, the layout BitConverter
                                                    // expects on a little-endian host.
                                                    Array.Copy(RefreshValue4, 0, RefreshValue2, 0, 2);
                                                    Array.Copy(RefreshValue3, 0, RefreshValue2, 2, 2);
                                                    int IValue = BitConverter.ToInt32(RefreshValue2, 0);
                                                    Nodes.ForEach(node => { node.Value = IValue; node.ReadFlag = !RFlag; node.Timestamp = CurrentTimes; node.Read = false; });
                                                }
                                            }
                                            else if (RItem.DataType == TypeCode.UInt32)
                                            {
                                                int InputStatus = ((itemIndex * 2) + 3);
                                                if (data.Length >= InputStatus + 4)
                                                {
                                                    byte[] RefreshValue2 = new byte[4];

                                                    byte[] RefreshValue3 = new byte[2];
                                                    byte[] RefreshValue4 = new byte[2];

                                                    int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                                    int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                                    int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                                    int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                                    if (qianSwap < houSwap)
                                                    {
                                                        if (qianSwap < qianSwap2)
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue3, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue4, 0, 2);
                                                            Array.Reverse(RefreshValue4);
                                                            Array.Reverse(RefreshValue3);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue3, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue4, 0, 2);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (qianSwap < qianSwap2)
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue4, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue3, 0, 2);
                                                            Array.Reverse(RefreshValue4);
                                                            Array.Reverse(RefreshValue3);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue4, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue3, 0, 2);
                                                        }
                                                    }
                                                    Array.Copy(RefreshValue4, 0, RefreshValue2, 0, 2);
                                                    Array.Copy(RefreshValue3, 0, RefreshValue2, 2, 2);
                                                    UInt32 IValue = BitConverter.ToUInt32(RefreshValue2, 0);
                                                    Nodes.ForEach(node => { node.Value = IValue; node.ReadFlag = !RFlag; node.Timestamp = CurrentTimes; node.Read = false; });
                                                }
                                            }
                                            else if (RItem.DataType == TypeCode.Single)
                                            {
                                                int InputStatus = ((itemIndex * 2) + 3);
                                                if (data.Length >= InputStatus + 4)
                                                {
                                                    byte[] RefreshValue2 = new byte[4];

                                                    byte[] RefreshValue3 = new byte[2];
                                                    byte[] RefreshValue4 = new byte[2];

                                                    int qianSwap = DeviceItem.Format.ToList().IndexOf(0);
                                                    int qianSwap2 = DeviceItem.Format.ToList().IndexOf(1);
                                                    int houSwap = DeviceItem.Format.ToList().IndexOf(2);
                                                    int houSwap2 = DeviceItem.Format.ToList().IndexOf(3);
                                                    if (qianSwap < houSwap)
                                                    {
                                                        if (qianSwap < qianSwap2)
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue3, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue4, 0, 2);
                                                            Array.Reverse(RefreshValue4);
                                                            Array.Reverse(RefreshValue3);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue3, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue4, 0, 2);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (qianSwap < qianSwap2)
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue4, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue3, 0, 2);
                                                            Array.Reverse(RefreshValue4);
                                                            Array.Reverse(RefreshValue3);
                                                        }
                                                        else
                                                        {
                                                            Array.Copy(data, InputStatus, RefreshValue4, 0, 2);
                                                            Array.Copy(data, InputStatus + 2, RefreshValue3, 0, 2);
                                                        }
                                                    }
                                                    Array.Copy(RefreshValue4, 0, RefreshValue2, 0, 2);
                                                    Array.Copy(RefreshValue3, 0, RefreshValue2, 2, 2);
                                                    float IValue = BitConverter.ToSingle(RefreshValue2, 0);
                                                    Nodes.ForEach(node => { node.Value = IValue; node.ReadFlag = !RFlag; node.Timestamp = CurrentTimes; node.Read = false; });
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList logList = new ArrayList();
                                            logList.Add(string.Format("读 NodeID{0}:不存在", RItem.NodeId));
                                            Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList logList = new ArrayList();
                                    logList.Add("读返回的命令长度不正确");
                                    logList.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        break;

                    case FCodeEnum.WriteHoldingRegsiter:
                        {
                            // A write reply holds six bytes after the MBAP header: unit, function,
                            // 2-byte start address and 2-byte quantity, all big-endian. They are
                            // reversed here for BitConverter.
                            if (data.Length == 6)
                            {
                                byte[] Address = data.Skip(2).Take(2).ToArray();
                                byte[] Quantity = data.Skip(4).Take(2).ToArray();
                                Array.Reverse(Address);
                                Array.Reverse(Quantity);
                                UInt16 add = BitConverter.ToUInt16(Address, 0);
                                UInt16 qua = BitConverter.ToUInt16(Quantity, 0);
                                // The echoed address plus one must equal the requested start
                                // address number. For example, an echo of 99 matches a start
                                // address of 100.
                                if ((add + 1) == netCallback.StartItem.AddressNumber)
                                {
                                    // The echoed quantity must match the register count that was
                                    // sent. Only then are the written values applied to the live
                                    // nodes.
                                    if (qua == netCallback.Length)
                                    {
                                        foreach (Node Witem in netCallback.ItemValues)
                                        {
                                            var Nodes = DeviceItem.SubItems.Where(node => node.StationNo == Station && node.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                            if (Nodes != null && Nodes.Count() > 0)
                                            {
                                                // A confirmed node takes its written value and is
                                                // marked done. Write and priority are cleared so
                                                // that it leaves both write selections.
                                                Nodes.ForEach(node => { node.WriteFlag = !WFlag; node.WritePriority = 0; node.Value = (Witem.WriteValue); node.Write = false; });
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList logList = new ArrayList();
                                            logList.Add("写入地址长度和返回地址长度不匹配");
                                            logList.Add(string.Format("{0}:数据格式错误", data[1]));
                                            Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                    }
                                }
                                else
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList logList = new ArrayList();
                                        logList.Add("写入起始地址和返回起始地址不匹配");
                                        logList.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList logList = new ArrayList();
                                    logList.Add("写入返回的命令长度不正确");
                                    logList.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(logList, LogType.IndDevice, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.IndDeviceError);
            }
        }

        /// <summary>
        /// 超时停止
        /// </summary>
        protected override void TimeOutStop(int Times = 0)
        {
            // This sets the cycle counter directly. -1 means "poll again on the next pass" and 0
            // means "send now".
            ExecuteCount = Times;
        }


    }
}
