using System;
using System.Collections.Generic;
using System.Collections;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using System.Collections.Concurrent;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using MIMETIA.Interface.NetWork;

namespace MIMETIA.Modbus
{
    public class Operation_IND131_List : OperationTcp, IDisposable
    {
        public Operation_IND131_List(Device DeviceItem) : base(DeviceItem)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.重要);
            }
        }
        /// <summary>
        /// Runs when a request's timer expires. The station recorded in OperationFlag has its nodes
        /// put back so they are retried in the next pass.
        /// </summary>
        protected override void DuROW_TimeElapsedComplete(string duName, bool result)
        {
            try
            {
                int[] OperationFlag = duROW.OperationFlag;
                // Diagnostic logging runs only when the device's second operation flag is set. The
                // same check guards every log below.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logs = new ArrayList();
                    logs.Add(string.Format("名称{0},状态{3}:超时,{1},站号{2}", duName, duROW.FunctionCode.ToString(), OperationFlag.Count() > 1 ? OperationFlag[1] : 0, duROW.timersTimer.Enabled));
                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");

                }
                lock (DeviceItem.lockAOperation)
                {
                    // OperationFlag needs both the kind and the station. With fewer entries
                    // nothing is reset.
                    if (OperationFlag.Count() > 1)
                    {
                        List<Node> stationNodes = DeviceItem.Items.Where(s => s.StationNo == OperationFlag[1]).Cast<Node>().ToList();
                        if (OperationFlag[0] == 1)
                        {
                            List<Node> writeNodes = stationNodes.Where(item => item.Write == true).ToList();
                            writeNodes.ForEach(w =>
                            {
                                // Write nodes are moved out of the current pass and their priority
                                // cleared. They are retried only when WFlag flips back to their
                                // value.
                                w.WriteFlag = !duROW.WFlag;
                                w.WritePriority = 0;
                            });
                        }
                        else if (OperationFlag[0] == 2)
                        {
                            List<Node> readNodes = stationNodes.ToList();
                            // Every node of the station is set opposite to RFlag, not only holding
                            // registers. This puts them in the pass that becomes current after the
                            // next flip.
                            readNodes.ForEach(r => r.ReadFlag = !duROW.RFlag);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.重要);
            }
        }
        /// <summary>
        /// Runs one polling step: it either writes pending registers for one station, reads due
        /// registers for one station, or ends the pass and stops the timer.
        /// </summary>
        internal override void OperationRW()
        {
            try
            {
                // lockAOperation serialises polling with the timeout handler, so the flags and
                // OperationFlag are not changed from two threads at once.
                lock (DeviceItem.lockAOperation)
                {
                    // A new request is issued only while the timer is idle, so only one request
                    // per device is outstanding at a time.
                    if (!duROW.timersTimer.Enabled)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logs = new ArrayList();
                            logs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                            logs.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                            logs.Add("duROW.WFlag:" + duROW.WFlag.ToString());
                            logs.Add("duROW.RFlag:" + duROW.RFlag.ToString());
                            Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }

                        // This is local time measured from the 1970 epoch, in milliseconds. The
                        // node timestamps it is compared with use the same basis.
                        TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        var CurrentTimes = (long)span.TotalMilliseconds;//当前毫秒时间戳
                        // Only items with a station number above zero take part in polling.
                        List<MIMETIA.Modbus.Node> Nodes = DeviceItem.Items.Where(s => s.StationNo > 0).Cast<MIMETIA.Modbus.Node>().ToList();
                        if (Nodes.Count > 0)
                        {
                            duROW.Start();
                            // A node is writable in this cycle only if its WriteTimeSpan lies
                            // within the device Timeout of now, in milliseconds since 1970.
                            List<Node> NodeItems = Nodes.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();//当前毫秒时间戳                                
                            // Pending holding-register writes with a priority above zero take
                            // precedence over the read/write rotation below.
                            List<Node> WItems = NodeItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write == true && item.WritePriority > 0).ToList();
                            if (WItems != null && WItems.Count() > 0)
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList logs = new ArrayList();
                                    logs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                                    logs.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                                    logs.Add("WritePriority:" + WItems.Count());
                                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }

                                // Nodes whose WriteFlag matches the current WFlag belong to the
                                // current pass. Only the first node's station is served per cycle.
                                List<Node> WItemsHoldingRegsiter = WItems.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                if (WItemsHoldingRegsiter.Count > 0)
                                {
                                    MIMETIA.Modbus.Node WItemsFristHoldingRegsiter = WItemsHoldingRegsiter.FirstOrDefault();
                                    List<Node> NodesHoldingRegsiter = WItemsHoldingRegsiter.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                    // OperationFlag records the kind of operation (1 for write, 2
                                    // for read) and the station. The timeout handler reads it to
                                    // know which nodes to reset.
                                    duROW.OperationFlag = new int[] { 1, WItemsFristHoldingRegsiter.StationNo };
                                    // LiFlag is incremented after each use and truncated to a
                                    // byte, so the transaction id wraps from 255 to 0.
                                    SendWriteHoldingRegsiter(NodesHoldingRegsiter, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                }
                                else
                                {
                                    // When the current pass has no nodes, WFlag flips and the
                                    // other pass is tried. The flip stays even if that pass is
                                    // also empty.
                                    duROW.WFlag = !duROW.WFlag;
                                    List<Node> WItemsHoldingRegsiterOld = WItems.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                    if (WItemsHoldingRegsiterOld.Count > 0)
                                    {
                                        MIMETIA.Modbus.Node WItemsFristHoldingRegsiter = WItemsHoldingRegsiterOld.FirstOrDefault();
                                        List<Node> NodesHoldingRegsiter = WItemsHoldingRegsiterOld.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                        duROW.OperationFlag = new int[] { 1, WItemsFristHoldingRegsiter.StationNo };
                                        SendWriteHoldingRegsiter(NodesHoldingRegsiter, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                    }
                                }
                            }
                            else
                            {
                                switch (duROW.FunctionCode)
                                {
                                    case FCodeEnum.ReadHoldingRegsiter:
                                        // A node is due for reading when its ReadTimeline is
                                        // recent and its last value is older than its
                                        // ReadInterval, or when its ReadTimeSpan is recent.
                                        List<MIMETIA.Modbus.Node> Nodes_HoldingRegsiter = Nodes.Cast<MIMETIA.Modbus.Node>().Where(item => (item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout && item.Timestamp <= (CurrentTimes - item.ReadInterval)) || item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout).ToList();
                                        // Nodes still carrying the current RFlag, meaning not yet
                                        // read in this pass, are included; a node with Read set
                                        // waits for the next pass.
                                        List<MIMETIA.Modbus.Node> RItemsHoldingRegsiter = Nodes_HoldingRegsiter.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.ReadFlag == duROW.RFlag).ToList();
                                        if (RItemsHoldingRegsiter != null && RItemsHoldingRegsiter.Count() > 0)
                                        {
                                            MIMETIA.Modbus.Node FristNode = RItemsHoldingRegsiter.FirstOrDefault();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logs = new ArrayList();
                                                logs.Add("ReadHoldingRegsiter Read:");

                                                Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // 执行相应的 Modbus 功能码处理逻辑

                                            List<MIMETIA.Modbus.Node> NodesHoldingRegsiter = RItemsHoldingRegsiter.Where(item => item.StationNo == FristNode.StationNo).ToList();

                                            duROW.OperationFlag = new int[] { 2, FristNode.StationNo };
                                            SendReadHoldingRegsiter(NodesHoldingRegsiter, duROW.LiFlag++, FristNode.StationNo);
                                        }
                                        else
                                        {

                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logs = new ArrayList();
                                                logs.Add(string.Format("ReadHoldingRegsiter Stop:Nodes{0}", Nodes_HoldingRegsiter != null ? Nodes_HoldingRegsiter.Count() : 0));
                                                logs.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }

                                            // With nothing left to read, the pass ends: RFlag
                                            // flips so the read nodes become due again, and the
                                            // same cycle falls through to writing.
                                            duROW.FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                            duROW.RFlag = !duROW.RFlag;// 改变读标志
                                            goto case FCodeEnum.WriteHoldingRegsiter;
                                        }
                                        break;
                                    case FCodeEnum.WriteHoldingRegsiter:
                                        List<MIMETIA.Modbus.Node> Nodes_WHoldingRegsiter = Nodes.Cast<MIMETIA.Modbus.Node>().Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).ToList();
                                        List<MIMETIA.Modbus.Node> WItemsHoldingRegsiter = Nodes_WHoldingRegsiter.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write == true && item.WriteFlag == duROW.WFlag).ToList();
                                        if (WItemsHoldingRegsiter != null && WItemsHoldingRegsiter.Count() > 0)
                                        {
                                            MIMETIA.Modbus.Node FristNode = WItemsHoldingRegsiter.FirstOrDefault();
                                            List<MIMETIA.Modbus.Node> NodesHoldingRegsiter = WItemsHoldingRegsiter.Where(item => item.StationNo == FristNode.StationNo).ToList();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logs = new ArrayList();
                                                logs.Add("WriteHoldingRegsiter Write:");
                                                Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            duROW.OperationFlag = new int[] { 1, FristNode.StationNo };
                                            SendWriteHoldingRegsiter(NodesHoldingRegsiter, duROW.LiFlag++, FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logs = new ArrayList();
                                                logs = new ArrayList();
                                                logs.Add(string.Format("WriteHoldingRegsiter Stop:Nodes{0}", Nodes_WHoldingRegsiter != null ? Nodes_WHoldingRegsiter.Count() : 0));
                                                logs.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // With nothing left to write, WFlag flips, the state
                                            // returns to reading, and the timer stops until the
                                            // next start.
                                            duROW.WFlag = !duROW.WFlag;// 改变写标志
                                            duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                            duROW.Stop();
                                        }

                                        break;
                                    default:
                                        // 处理未知的 Modbus 功能码
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList logs = new ArrayList();
                                            logs = new ArrayList();
                                            logs.Add("default Stop:");
                                            Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        // An unexpected function code resets the state to reading
                                        // and stops the timer.
                                        duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                        duROW.Stop();
                                        break;
                                }             
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.日常);
            }
        }
        /// <summary>
        /// Builds one write-multiple-registers request for a single station from nodes sorted by
        /// address. Encoding stops at 120 bytes or at the first address gap.
        /// </summary>
        protected override void SendWriteHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
            try
            {
                List<byte> Datashow = new List<byte>();
                bool Stop = false;
                int Addnumber_Old = 0;//传递前一次的寄存器地址
                int DataLength = 1;
                int Sendcommandlength;
                int Sendcommandlength2;
                // The callback carries the start address, the nodes actually encoded, and the
                // expected register count, so the acknowledgement can be matched in
                // IndParsingCode.
                NetCallback<Node> temp = new NetCallback<Node>()
                { ComCodes = new byte[] { (byte)FCodeEnum.WriteHoldingRegsiter }, StartItem = new Node(), ItemValues = new List<Node>() };
                // Sorting by address lets consecutive registers be packed into one multi-register
                // write, with 0x10 as the function code.
                foreach (Node node in Nodes.OrderBy(ma => ma.AddressNumber))
                {
                    // The node is moved out of the current write pass before the frame is built.
                    // Write stays set until the station's reply confirms it, so a node that is not
                    // sent or not answered is tried again in a later pass.
                    node.WriteFlag = !duROW.WFlag;
                    node.WritePriority = 0;
                    if (Datashow.Count == 0)
                    {
                        temp.StartItem.AddressNumber = node.AddressNumber;
                        //此时传输出去的地址就是开始的地址  
                        Addnumber_Old = node.AddressNumber;
                        //传递第一个地址下去确认按照顺序增加 所以从第一个开始而不是从第二个开始
                        Node item = new Node()
                        {
                            Address = node.Address,
                            DataType = node.DataType,
                            AddressNumber = node.AddressNumber,
                            SoftElement = node.SoftElement,
                            NodeId = node.NodeId,
                            WriteValue = node.WriteValue
                        };
                        temp.ItemValues.Add(item);
                        if (node.DataType == TypeCode.Int16)
                        {
                            // Integer write values go through their string form, so any boxed
                            // numeric type that parses in range works. An out-of-range value
                            // throws, and the request is abandoned.
                            short temp_short = short.Parse(node.WriteValue.ToString());
                            item.Value = temp_short;
                            byte[] data = BitConverter.GetBytes(temp_short);

                            // Format lists the device's byte positions. Byte 0 placed before byte
                            // 1 means high byte first, so the little-endian bytes from
                            // BitConverter are reversed.
                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                            if (IndexA < IndexB)
                                Array.Reverse(data);
                            Datashow.AddRange(data);
                            DataLength = 1;
                        }
                        if (node.DataType == TypeCode.UInt16)
                        {
                            ushort temp_uint16 = ushort.Parse(node.WriteValue.ToString());
                            item.Value = temp_uint16;
                            byte[] data = BitConverter.GetBytes(temp_uint16);

                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                            if (IndexA < IndexB)
                                Array.Reverse(data);
                            Datashow.AddRange(data);
                            DataLength = 1;
                        }
                        else if (node.DataType == TypeCode.Int32)
                        {
                            int temp_int32 = int.Parse(node.WriteValue.ToString());
                            item.Value = temp_int32;
                            byte[] data = BitConverter.GetBytes(temp_int32);
                            // dataA is the low word and dataB the high word of the little-endian
                            // value from BitConverter.
                            byte[] dataA = data.Take(2).ToArray();
                            byte[] dataB = data.Skip(2).ToArray();

                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                            int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                            int IndexD = DeviceItem.Format.ToList().IndexOf(3);

                            // For 32-bit values, the relative order of bytes 0 and 2 in Format
                            // decides which 16-bit half is sent first. The order of bytes 0 and 1
                            // decides whether each half has its bytes swapped.
                            if (IndexA > IndexC)
                            {
                                if (IndexA > IndexB)
                                {
                                    Datashow.AddRange(dataA);
                                    Datashow.AddRange(dataB);
                                }
                                else
                                {
                                    Array.Reverse(dataA);
                                    Array.Reverse(dataB);
                                    Datashow.AddRange(dataA);
                                    Datashow.AddRange(dataB);
                                }
                            }
                            else
                            {
                                if (IndexA > IndexB)
                                {
                                    Datashow.AddRange(dataB);
                                    Datashow.AddRange(dataA);
                                }
                                else
                                {
                                    Array.Reverse(dataA);
                                    Array.Reverse(dataB);
                                    Datashow.AddRange(dataB);
                                    Datashow.AddRange(dataA);
                                }
                            }
                            DataLength = 2;
                        }
                        else if (node.DataType == TypeCode.UInt32)
                        {
                            uint temp_uint32 = uint.Parse(node.WriteValue.ToString());
                            item.Value = temp_uint32;
                            byte[] data = BitConverter.GetBytes(temp_uint32);
                            byte[] dataA = data.Take(2).ToArray();
                            byte[] dataB = data.Skip(2).ToArray();

                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                            int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                            int IndexD = DeviceItem.Format.ToList().IndexOf(3);

                            if (IndexA > IndexC)
                            {
                                if (IndexA > IndexB)
                                {
                                    Datashow.AddRange(dataA);
                                    Datashow.AddRange(dataB);
                                }
                                else
                                {
                                    Array.Reverse(dataA);
                                    Array.Reverse(dataB);
                                    Datashow.AddRange(dataA);
                                    Datashow.AddRange(dataB);
                                }
                            }
                            else
                            {
                                if (IndexA > IndexB)
                                {
                                    Datashow.AddRange(dataB);
                                    Datashow.AddRange(dataA);
                                }
                                else
                                {
                                    Array.Reverse(dataA);
                                    Array.Reverse(dataB);
                                    Datashow.AddRange(dataB);
                                    Datashow.AddRange(dataA);
                                }
                            }
                            DataLength = 2;
                        }
                        else if (node.DataType == TypeCode.Single)
                        {
                            // The write value is unboxed straight to float, so it must already be
                            // boxed as a float. Any other boxed type throws, and the whole send is
                            // dropped into the error log.
                            float temp_float = (float)node.WriteValue;
                            item.Value = temp_float;
                            byte[] data = BitConverter.GetBytes(temp_float);
                            byte[] dataA = data.Take(2).ToArray();
                            byte[] dataB = data.Skip(2).ToArray();

                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                            int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                            int IndexD = DeviceItem.Format.ToList().IndexOf(3);

                            if (IndexA > IndexC)
                            {
                                if (IndexA > IndexB)
                                {
                                    Datashow.AddRange(dataA);
                                    Datashow.AddRange(dataB);
                                }
                                else
                                {
                                    Array.Reverse(dataA);
                                    Array.Reverse(dataB);
                                    Datashow.AddRange(dataA);
                                    Datashow.AddRange(dataB);
                                }
                            }
                            else
                            {
                                if (IndexA > IndexB)
                                {
                                    Datashow.AddRange(dataB);
                                    Datashow.AddRange(dataA);
                                }
                                else
                                {
                                    Array.Reverse(dataA);
                                    Array.Reverse(dataB);
                                    Datashow.AddRange(dataB);
                                    Datashow.AddRange(dataA);
                                }
                            }
                            DataLength = 2;
                        }
                    }
                    else
                    {
                        // A single request stops growing once 120 data bytes are queued. That is
                        // 60 registers. The remaining nodes stay pending for a later cycle.
                        if (Datashow.Count < 120)
                        {
                            //地址是连贯的才会传输多个数据  
                            if (Addnumber_Old + DataLength == node.AddressNumber)
                            {
                                Addnumber_Old = node.AddressNumber;

                                Node item = new Node() { Address = node.Address, DataType = node.DataType, AddressNumber = node.AddressNumber, SoftElement = node.SoftElement, NodeId = node.NodeId, WriteValue = node.WriteValue };
                                temp.ItemValues.Add(item);
                                if (node.DataType == TypeCode.Int16)
                                {
                                    short temp_short = short.Parse(node.WriteValue.ToString());
                                    item.Value = temp_short;
                                    byte[] data = BitConverter.GetBytes(temp_short);

                                    int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                    if (IndexA < IndexB)
                                        Array.Reverse(data);
                                    Datashow.AddRange(data);
                                    DataLength = 1;
                                }
                                if (node.DataType == TypeCode.UInt16)
                                {
                                    ushort temp_uint16 = ushort.Parse(node.WriteValue.ToString());
                                    item.Value = temp_uint16;
                                    byte[] data = BitConverter.GetBytes(temp_uint16);

                                    int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                    if (IndexA < IndexB)
                                        Array.Reverse(data);
                                    Datashow.AddRange(data);
                                    DataLength = 1;
                                }
                                else if (node.DataType == TypeCode.Int32)
                                {
                                    int temp_int32 = int.Parse(node.WriteValue.ToString());
                                    item.Value = temp_int32;
                                    byte[] data = BitConverter.GetBytes(temp_int32);
                                    byte[] dataA = data.Take(2).ToArray();
                                    byte[] dataB = data.Skip(2).ToArray();

                                    int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                    int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                                    int IndexD = DeviceItem.Format.ToList().IndexOf(3);

                                    if (IndexA > IndexC)
                                    {
                                        if (IndexA > IndexB)
                                        {
                                            Datashow.AddRange(dataA);
                                            Datashow.AddRange(dataB);
                                        }
                                        else
                                        {
                                            Array.Reverse(dataA);
                                            Array.Reverse(dataB);
                                            Datashow.AddRange(dataA);
                                            Datashow.AddRange(dataB);
                                        }
                                    }
                                    else
                                    {
                                        if (IndexA > IndexB)
                                        {
                                            Datashow.AddRange(dataB);
                                            Datashow.AddRange(dataA);
                                        }
                                        else
                                        {
                                            Array.Reverse(dataA);
                                            Array.Reverse(dataB);
                                            Datashow.AddRange(dataB);
                                            Datashow.AddRange(dataA);
                                        }
                                    }
                                    DataLength = 2;
                                }
                                else if (node.DataType == TypeCode.UInt32)
                                {
                                    uint temp_uint32 = uint.Parse(node.WriteValue.ToString());
                                    item.Value = temp_uint32;
                                    byte[] data = BitConverter.GetBytes(temp_uint32);
                                    byte[] dataA = data.Take(2).ToArray();
                                    byte[] dataB = data.Skip(2).ToArray();

                                    int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                    int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                                    int IndexD = DeviceItem.Format.ToList().IndexOf(3);

                                    if (IndexA > IndexC)
                                    {
                                        if (IndexA > IndexB)
                                        {
                                            Datashow.AddRange(dataA);
                                            Datashow.AddRange(dataB);
                                        }
                                        else
                                        {
                                            Array.Reverse(dataA);
                                            Array.Reverse(dataB);
                                            Datashow.AddRange(dataA);
                                            Datashow.AddRange(dataB);
                                        }
                                    }
                                    else
                                    {
                                        if (IndexA > IndexB)
                                        {
                                            Datashow.AddRange(dataB);
                                            Datashow.AddRange(dataA);
                                        }
                                        else
                                        {
                                            Array.Reverse(dataA);
                                            Array.Reverse(dataB);
                                            Datashow.AddRange(dataB);
                                            Datashow.AddRange(dataA);
                                        }
                                    }
                                    DataLength = 2;
                                }
                                else if (node.DataType == TypeCode.Single)
                                {
                                    float temp_float = (float)node.WriteValue;
                                    item.Value = temp_float;
                                    byte[] data = BitConverter.GetBytes(temp_float);
                                    byte[] dataA = data.Take(2).ToArray();
                                    byte[] dataB = data.Skip(2).ToArray();

                                    int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                    int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                    int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                                    int IndexD = DeviceItem.Format.ToList().IndexOf(3);

                                    if (IndexA > IndexC)
                                    {
                                        if (IndexA > IndexB)
                                        {
                                            Datashow.AddRange(dataA);
                                            Datashow.AddRange(dataB);
                                        }
                                        else
                                        {
                                            Array.Reverse(dataA);
                                            Array.Reverse(dataB);
                                            Datashow.AddRange(dataA);
                                            Datashow.AddRange(dataB);
                                        }
                                    }
                                    else
                                    {
                                        if (IndexA > IndexB)
                                        {
                                            Datashow.AddRange(dataB);
                                            Datashow.AddRange(dataA);
                                        }
                                        else
                                        {
                                            Array.Reverse(dataA);
                                            Array.Reverse(dataB);
                                            Datashow.AddRange(dataB);
                                            Datashow.AddRange(dataA);
                                        }
                                    }
                                    DataLength = 2;
                                }
                            }
                            else
                            {
                                //表示之前状态下的只有开始的地址为之后传输的
                                if (Addnumber_Old == node.AddressNumber)
                                {
                                    // A second node at the same address counts as written with the first.
                                    node.Value = node.WriteValue;
                                    node.Write = false;
                                    continue;
                                }
                                //如果地址不连续了 那么就直接下发全部
                                else
                                    Stop = true;
                            }

                        }
                        else
                        {
                            //下标达到120后直接发送不再继续判断
                            Stop = true;
                        }
                    }
                    //设备字符长度最大120
                    if (Stop)
                        break;
                }
                // Nothing is sent when no node was encoded.
                if (temp.ItemValues.Count > 0)
                {
                    byte[] command = WriteRegsiters(FCodeEnum.WriteHoldingRegsiter, (ushort)temp.StartItem.AddressNumber, Datashow, out Sendcommandlength, out Sendcommandlength2, Station);
                    // This overrides the second length returned by WriteRegsiters. The reply
                    // buffer is always sized at 12 bytes for a write request.
                    Sendcommandlength2 = 12;
                    byte[] Sendcommand = MBAP(FCodeEnum.WriteHoldingRegsiter, command, Sort);
                    temp.Length = Sendcommandlength;
                    temp.buffer = new byte[Sendcommandlength2];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logs = new ArrayList();
                        logs.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                        logs.Add("Send_W_W:" + BitConverter.ToString(Sendcommand));
                        logs.Add("Send_W_A:" + string.Join(",", temp.ItemValues.Select(n => n.Address)));
                        logs.Add("Send_W_V:" + string.Join(",", temp.ItemValues.Select(n => n.WriteValue)));
                        logs.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    // Only a frame longer than 13 bytes is sent. A shorter one is logged as
                    // malformed, and the timer is left running so the timeout handler can reset
                    // the station's flags.
                    if (Sendcommand.Length > 13)
                    {
                        netTcpClient.Send(netServer, temp, Sendcommand, DeviceItem.ScanRate);
                        // The cycle timer stops once a request is on the wire, so OperationRW does
                        // not issue another request until the timer is started again.
                        duROW.Stop();
                    }
                    else
                    {
                        //指令格式不正确
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logs = new ArrayList();
                            logs.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteCoil.ToString(), BitConverter.ToString(Sendcommand)));
                            logs.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.日常);
            }
        }
        /// <summary>
        /// Decodes a station's reply for a read or write request and updates every matching device
        /// item. Any exception is logged, and no retry is made here.
        /// </summary>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
                TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                var CurrentTimes = (long)span.TotalMilliseconds;//当前毫秒时间戳
                // Station heartbeat nodes use NodeId 65500 plus the station number. Any reply from
                // the station refreshes its timestamp, even when the reply is later rejected.
                MIMETIA.Modbus.Node node1 = DeviceItem.SystemItems.Where(item => item.NodeId == 65500 + Station).Cast<MIMETIA.Modbus.Node>().FirstOrDefault();
                if (node1 != null)
                {
                    node1.Timestamp = CurrentTimes;
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logs = new ArrayList();
                        logs.Add(string.Format("站号{0},时间{1}", Station, node1.Timestamp));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "_" + Station + "ErrorNodes");
                    }
                }
                switch (Fcode)
                {
                    case FCodeEnum.ReadHoldingRegsiter:
                        // A read reply is accepted only when its byte count at index 2, plus the
                        // three leading bytes, equals the whole reply length. For example, a byte
                        // count of 8 needs an 11-byte reply. Any other length is only logged, and
                        // no tag changes.
                        if (data[2] + 3 == data.Length)
                        {
                            // This is the number of whole registers in the reply. An odd byte
                            // count rounds down, so a trailing half register never selects a node.
                            int valueLength = (int)Math.Floor(data[2] / 2.0);
                            // Only nodes whose address falls inside the returned register span are
                            // decoded. Nodes past the end keep their old value and read flag, so
                            // they are picked up again on a later poll.
                            MIMETIA.Modbus.Node[] nodes = netCallback.ItemValues.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.AddressNumber < netCallback.StartItem.AddressNumber + valueLength).ToArray();
                            foreach (MIMETIA.Modbus.Node RItem in nodes)
                            {
                                int Addressnumber = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                // Every device item sharing the NodeId receives the decoded value,
                                // not just the one in the request.
                                List<MIMETIA.Modbus.Node> dwItems = DeviceItem.Items.Where(item => item.NodeId == RItem.NodeId).Cast<MIMETIA.Modbus.Node>().ToList();
                                if (dwItems != null && dwItems.Count > 0)
                                {
                                    // 获取整个数据包中本Tag的HEX值的起始位置
                                    if (RItem.DataType == TypeCode.Int16)
                                    {
                                        // Each register takes two bytes after the three leading
                                        // bytes, so a node's offset from the start address maps to
                                        // byte offset × 2 + 3. For example, offset 2 starts at
                                        // byte 7.
                                        int value_Pos = Addressnumber * 2 + 3;
                                        if (data.Length >= value_Pos + 2)
                                        {
                                            byte[] myArr = new byte[2];
                                            Array.Copy(data, value_Pos, myArr, 0, 2);

                                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                            if (IndexA < IndexB)
                                                Array.Reverse(myArr);
                                            Int16 IValue = BitConverter.ToInt16(myArr, 0);
                                            dwItems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                // A decoded node's ReadFlag is set opposite to the
                                                // current RFlag, and Read is cleared, so the same
                                                // read pass does not pick it again.
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.UInt16)
                                    {
                                        int value_Pos = Addressnumber * 2 + 3;
                                        if (data.Length >= value_Pos + 2)
                                        {
                                            byte[] myArr = new byte[2];
                                            Array.Copy(data, value_Pos, myArr, 0, 2);

                                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                            if (IndexA < IndexB)
                                                Array.Reverse(myArr);
                                            UInt16 IValue = BitConverter.ToUInt16(myArr, 0);
                                            dwItems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.Int32)
                                    {
                                        int value_Pos = Addressnumber * 2 + 3;
                                        if (data.Length >= value_Pos + 4)
                                        {
                                            byte[] fourbyte = new byte[4];
                                            byte[] twobyte = new byte[2];
                                            byte[] temptwobyte = new byte[2];

                                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                            int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                                            int IndexD = DeviceItem.Format.ToList().IndexOf(3);
                                            // 正确的顺序：2互换1
                                            if (IndexA < IndexC)
                                            {
                                                if (IndexA < IndexB)
                                                {
                                                    Array.Copy(data, value_Pos, twobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, temptwobyte, 0, 2);
                                                    Array.Reverse(temptwobyte);
                                                    Array.Reverse(twobyte);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, value_Pos, twobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, temptwobyte, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (IndexA < IndexB)
                                                {
                                                    Array.Copy(data, value_Pos, temptwobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, twobyte, 0, 2);
                                                    Array.Reverse(temptwobyte);
                                                    Array.Reverse(twobyte);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, value_Pos, temptwobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, twobyte, 0, 2);
                                                }
                                            }
                                            // The assembled buffer is laid out as low word then
                                            // high word, in the little-endian order BitConverter
                                            // expects on this platform.
                                            Array.Copy(temptwobyte, 0, fourbyte, 0, 2);
                                            Array.Copy(twobyte, 0, fourbyte, 2, 2);
                                            Int32 IValue = BitConverter.ToInt32(fourbyte, 0);
                                            dwItems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.UInt32)
                                    {
                                        int value_Pos = Addressnumber * 2 + 3;
                                        if (data.Length >= value_Pos + 4)
                                        {
                                            byte[] fourbyte = new byte[4];
                                            byte[] twobyte = new byte[2];
                                            byte[] temptwobyte = new byte[2];

                                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                            int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                                            int IndexD = DeviceItem.Format.ToList().IndexOf(3);
                                            // 正确的顺序：2互换1
                                            if (IndexA < IndexC)
                                            {
                                                if (IndexA < IndexB)
                                                {
                                                    Array.Copy(data, value_Pos, twobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, temptwobyte, 0, 2);
                                                    Array.Reverse(temptwobyte);
                                                    Array.Reverse(twobyte);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, value_Pos, twobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, temptwobyte, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (IndexA < IndexB)
                                                {
                                                    Array.Copy(data, value_Pos, temptwobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, twobyte, 0, 2);
                                                    Array.Reverse(temptwobyte);
                                                    Array.Reverse(twobyte);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, value_Pos, temptwobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, twobyte, 0, 2);
                                                }
                                            }
                                            Array.Copy(temptwobyte, 0, fourbyte, 0, 2);
                                            Array.Copy(twobyte, 0, fourbyte, 2, 2);

                                            UInt32 UValue = BitConverter.ToUInt32(fourbyte, 0);
                                            dwItems.ForEach(vu =>
                                            {
                                                vu.Value = UValue;
                                                vu.ReadFlag = !duROW.RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.Single)
                                    {
                                        int value_Pos = Addressnumber * 2 + 3;
                                        if (data.Length >= value_Pos + 4)
                                        {
                                            byte[] fourbyte = new byte[4];
                                            byte[] twobyte = new byte[2];
                                            byte[] temptwobyte = new byte[2];

                                            int IndexA = DeviceItem.Format.ToList().IndexOf(0);
                                            int IndexB = DeviceItem.Format.ToList().IndexOf(1);
                                            int IndexC = DeviceItem.Format.ToList().IndexOf(2);
                                            int IndexD = DeviceItem.Format.ToList().IndexOf(3);
                                            // 正确的顺序：2互换1
                                            if (IndexA < IndexC)
                                            {
                                                if (IndexA < IndexB)
                                                {
                                                    Array.Copy(data, value_Pos, twobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, temptwobyte, 0, 2);
                                                    Array.Reverse(temptwobyte);
                                                    Array.Reverse(twobyte);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, value_Pos, twobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, temptwobyte, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (IndexA < IndexB)
                                                {
                                                    Array.Copy(data, value_Pos, temptwobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, twobyte, 0, 2);
                                                    Array.Reverse(temptwobyte);
                                                    Array.Reverse(twobyte);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, value_Pos, temptwobyte, 0, 2);
                                                    Array.Copy(data, value_Pos + 2, twobyte, 0, 2);
                                                }
                                            }
                                            Array.Copy(temptwobyte, 0, fourbyte, 0, 2);
                                            Array.Copy(twobyte, 0, fourbyte, 2, 2);

                                            float IValue = BitConverter.ToSingle(fourbyte, 0);
                                            dwItems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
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
                                        ArrayList logs = new ArrayList();
                                        logs.Add(string.Format("读 NodeID{0}:不存在", RItem.NodeId));
                                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                        }
                        else
                        {
                            //返回的不是正确格式数据
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logs = new ArrayList();
                                logs.Add("读返回的命令长度不正确");
                                logs.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }

                        break;
                    case FCodeEnum.WriteHoldingRegsiter:
                        //判断硬件返回的地址和个数是否完全写入了 方便进行一次写入多个寄存器
                        if (data.Length == 6)
                        {
                            byte[] temp_address = data.Skip(2).Take(2).ToArray();
                            byte[] temp_length = data.Skip(4).Take(2).ToArray();
                            // The address and count arrive high byte first. They are reversed
                            // because BitConverter reads the platform's byte order, which on .NET
                            // Framework is little-endian.
                            Array.Reverse(temp_address);
                            Array.Reverse(temp_length);
                            ushort Address = BitConverter.ToUInt16(temp_address, 0);
                            ushort Length = BitConverter.ToUInt16(temp_length, 0);
                            //判断地址最初的地址一样
                            if (Address + 1 == netCallback.StartItem.AddressNumber)
                            {
                                //判断数据长度和最后返回的数据长度相同
                                if (Length == netCallback.Length)
                                {
                                    foreach (var Witem in netCallback.ItemValues)
                                    {
                                        List<MIMETIA.Modbus.Node> dItem = DeviceItem.Items.Where(item => item.NodeId == Witem.NodeId).Cast<MIMETIA.Modbus.Node>().ToList();
                                        if (dItem != null && dItem.Count > 0)
                                        {
                                            dItem.ForEach(vu =>
                                            {
                                                // Setting WriteFlag to the opposite of the current
                                                // WFlag takes the node out of the current write
                                                // pass. Clearing WritePriority and Write keeps it
                                                // from being selected again until new data is
                                                // queued.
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
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList logs = new ArrayList();
                                        logs.Add("写入地址长度和返回地址长度不匹配");
                                        logs.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList logs = new ArrayList();
                                    logs.Add("写入起始地址和返回起始地址不匹配");
                                    logs.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        else
                        {
                            //返回的不是正确格式数据
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logs = new ArrayList();
                                logs.Add("写入返回的命令长度不正确");
                                logs.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(logs, Log.LogType.日常, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.重要);
            }
        }

    }
}
