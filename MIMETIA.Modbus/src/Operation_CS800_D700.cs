/*
 * Polls a set of stations over one TCP device connection with a custom holding-register protocol.
 * It alternates per station between a read stage and a write stage, with priority writes handled
 * before either. OperationRW sends at most one request per call, chosen from the device's
 * sub-items, and only while duROW's timer is not enabled. IndParsingCode takes each reply, decodes
 * register values into every node with a matching NodeId, and flips the read or write flags on
 * those nodes. Ind_Station, Stations and duROW's FunctionCode, RFlag and WFlag carry the polling
 * position from one call to the next.
 */
using System;
using System.Threading;
using System.Net.NetworkInformation;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using MIMETIA.Interface;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.SubEnum;

#region CS800 自定义协议
namespace MIMETIA.Modbus
{
    public class Operation_CS800_D700:OperationTcp, IDisposable
    {
        /// <summary>
        /// Zero means no station is chosen yet; OperationRW then calls SetCurrentStation, which
        /// moves to the lowest configured station, because station numbers below 1 are filtered out
        /// of the node list.
        /// </summary>
        private byte _Ind_Station = 0;
        public byte Ind_Station
        {
            get { return _Ind_Station; }
            set { _Ind_Station = value; }
        }
        /// <summary>
        /// The try block returns at once, so all setup of DeviceItem and duROW happens in the base
        /// constructor.
        /// </summary>
        public Operation_CS800_D700(Device DeviceItem) : base(DeviceItem)
        {
            try
            {
                return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Modbus);
            }
        }

        /// <summary>
        /// 设置当前站号
        /// </summary>
        private void SetCurrentStation()
        {
            // Moves to the next higher station number and wraps to the lowest after the highest.
            // With Stations {3,1,5}: 0 goes to 1, 1 to 3, 3 to 5, and 5 wraps to 1. Where(sn >
            // Ind_Station).Min() always finds a value, because that branch runs only when
            // Ind_Station is below the maximum.
            if (Stations != null)
            {
                if (Ind_Station < Stations.Max())
                {
                    Ind_Station = Stations.Where(sn => sn > Ind_Station).Min();
                }
                else
                {
                    Ind_Station = Stations.Min();
                }
            }
            else
            {
                Ind_Station = 0;
            }
        }

        /// <summary>
        /// Distinct station numbers of the current sub-items, rebuilt on every OperationRW pass
        /// that finds nodes. It stays null until that happens, and SetCurrentStation then sets
        /// station 0.
        /// </summary>
        byte[] Stations { get; set; }

        /// <summary>
        /// 读写数据包超时事件
        /// </summary>
        protected override void DuROW_TimeElapsedComplete(string duName, bool result)
        {
            // Writes the timeout entry only when OperationFlag has a second element and that
            // element is true. The same test gates every diagnostic log in this class.
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList Logrecord = new ArrayList();
                    Logrecord.Add(string.Format("站号{0},名称{1}:超时,{2}", Ind_Station, duName, this.duROW.FunctionCode.ToString()));
                    Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Modbus);
            }
        }
        internal override void OperationRW()
        {
            try
            {
                // lockAOperation makes each select-and-send pass run alone, so two callers cannot
                // both find the timer disabled and send.
                lock (lockAOperation)
                {
                    // An enabled duROW timer is taken to mean a request is still in flight, so the
                    // pass does nothing. duROW.Start below enables it again, and the Stop calls in
                    // the idle branches release it.
                    if (!this.duROW.timersTimer.Enabled)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList Logrecord = new ArrayList();
                            Logrecord.Add("duROWState:" + duROW.timersTimer.Enabled.ToString());
                            Logrecord.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                            Logrecord.Add("duROW.WFlag:" + duROW.WFlag.ToString());
                            Logrecord.Add("duROW.RFlag:" + duROW.RFlag.ToString());
                            Logrecord.Add("当前站号:" + Ind_Station);
                            Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                        // Milliseconds since 1970-01-01 on the local clock. Every node timestamp
                        // in this class is compared against this value and written with it, so
                        // they all share one unit and clock.
                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;

                        // Only items with a station number above zero take part in polling. If
                        // none exist, the pass ends without touching Stations or the timer.
                        List<Node> Nodes = DeviceItem.SubItems.Where(s => s.StationNo > 0).Cast<Node>().ToList();//获取设备里面的所有item信息
                        if (Nodes.Count() > 0)
                        {
                            Stations = Nodes.Select(sn => sn.StationNo).Distinct().ToArray();
                            // On the first pass Ind_Station is 0, so the lowest station becomes
                            // current before any request is built.
                            if (Ind_Station == 0)
                            {
                                SetCurrentStation();
                            }
                            // The timer starts before any branch decides whether to send. Branches
                            // that send nothing call duROW.Stop so that later passes can run,
                            // except the priority branch when neither flag group has nodes.
                            this.duROW.Start();

                            // Keeps nodes whose write was requested inside the timeout window.
                            // With Timeout 3000 at time 10000, only nodes with WriteTimeSpan >=
                            // 7000 remain.
                            List<Node> TimeoutNodes = Nodes.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();//去掉超时的写入操作
                            // Priority writes are holding-register nodes still marked Write with
                            // WritePriority above zero. They are served on every pass before any
                            // read, whatever the current station is.
                            List<Node> WorkingNodes = TimeoutNodes.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write && item.WritePriority > 0).ToList();

                            // WritePriority 制定写操作优先级
                            if (WorkingNodes != null && WorkingNodes.Count() > 0)
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList Logrecord = new ArrayList();
                                    Logrecord.Add("duROWState:" + duROW.timersTimer.Enabled.ToString());
                                    Logrecord.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                                    Logrecord.Add("WritePriority:" + WorkingNodes.Count());
                                    Logrecord.Add("当前站号:" + Ind_Station);
                                    Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }



                                // Only nodes whose WriteFlag matches duROW.WFlag are sent. A
                                // confirmed write sets a node's WriteFlag to !WFlag and its
                                // WritePriority to 0, so the node drops out of this selection.
                                List<Node> NodeGroup = WorkingNodes.Where(item => item.WriteFlag == duROW.WFlag).ToList();

                                if (NodeGroup.Count>0)  // 当前站号有任务
                                {
                                    Node WItemsFristHoldingRegsiter = NodeGroup.FirstOrDefault();
                                    // Takes the station of the first matching node and sends all
                                    // of that station's matching nodes as one request addressed to
                                    // it. Nodes of other stations wait for later passes.
                                    List<Node> WItemsFristHoldingRegsiterGroup = NodeGroup.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                    // LiFlag++ passes the current value and then advances it, so
                                    // each request gets a new value.
                                    SendWriteHoldingRegsiter(WItemsFristHoldingRegsiterGroup, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                }
                                else  //当前站号无任务  切换到0  
                                {
                                    // No node matches the current WFlag, so the flag is flipped
                                    // and left flipped. This lets nodes that still carry the other
                                    // flag value, such as ones set before the last flip, be sent.
                                    duROW.WFlag = !duROW.WFlag;
                                    List<Node> NodeGroupAnother = WorkingNodes.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                    if (NodeGroupAnother.Count > 0)  //切换到备用
                                    {
                                        Node WItemsFristHoldingRegsiter = NodeGroupAnother.FirstOrDefault();
                                        List<Node> WItemsFristHoldingRegsiterGroup = NodeGroupAnother.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();
                                        SendWriteHoldingRegsiter(WItemsFristHoldingRegsiterGroup, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);
                                    }
                                }
                            }
                            else   //任务切换到读取
                            {
                                List<Node> RNodes, RNodesG, WNodes, WNodesG;

                                // FunctionCode stores the stage across calls: ReadHoldingRegsiter
                                // for reads of the current station, WriteHoldingRegsiter for its
                                // queued writes. Any other value resets to reading.
                                switch (duROW.FunctionCode)
                                {
                                    case FCodeEnum.ReadHoldingRegsiter:
                                        // Keeps items of the current station that are due:
                                        // ReadTimeline inside the timeout window and last
                                        // Timestamp older than ReadInterval. It also keeps any
                                        // item of the current station whose ReadTimeSpan is
                                        // inside the timeout window. With ReadInterval 1000, an item
                                        // read 400 ms ago is not due.
                                        RNodes = Nodes.Cast<Node>().Where(item => item.StationNo == Ind_Station && (!(item.StationNo != Ind_Station || item.ReadTimeline < CurrentTimes - DeviceItem.Timeout || item.Timestamp > CurrentTimes - item.ReadInterval) || !(item.ReadTimeSpan < CurrentTimes - DeviceItem.Timeout))).ToList(); //去掉没到读取时间的
                                        // An item is read when its Read flag forces it or when its
                                        // ReadFlag equals duROW.RFlag. A successful decode sets
                                        // ReadFlag to !RFlag and clears Read, so each item is read
                                        // once until RFlag flips.
                                        RNodesG = RNodes.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && (item.Read || item.ReadFlag == duROW.RFlag)).ToList();

                                        if (RNodesG != null && RNodesG.Count() > 0)
                                        {//强制读取，只读取1次
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList Logrecord = new ArrayList();
                                                Logrecord.Add("ReadHoldingRegsiter Read:");
                                                Logrecord.Add("当前站号:" + Ind_Station);
                                                Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // The read request is sent to Ind_Station, which owns
                                            // every selected item.
                                            SendReadHoldingRegsiter(RNodesG, duROW.LiFlag++, Ind_Station);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList Logrecord = new ArrayList();
                                                Logrecord.Add(string.Format("ReadHoldingRegsiter Stop:Nodes{0}", RNodes != null ? RNodes.Count : 0));
                                                Logrecord.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // With no reads due, this station moves to its write
                                            // stage in the same pass. If this is the highest
                                            // station, RFlag flips so every item becomes readable
                                            // again in the next round.
                                            duROW.FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                            if (Ind_Station >= Stations.Max())
                                            {
                                                duROW.RFlag = !duROW.RFlag;
                                            }
                                            // Jumps straight into the write case, so the same call
                                            // can still send a write for this station.
                                            goto case FCodeEnum.WriteHoldingRegsiter;
                                        }
                                        break;
                                    case FCodeEnum.WriteHoldingRegsiter:
                                        // Only writes addressed to the current station and still
                                        // inside the timeout window are taken here.
                                        WNodes = TimeoutNodes.Cast<Node>().Where(item => item.StationNo == Ind_Station).Where(item => !(item.WriteTimeSpan < CurrentTimes - DeviceItem.Timeout)).ToList(); //去掉超时的写入操作

                                        // Nodes must still be marked Write and carry the current
                                        // WFlag. A confirmed write flips WriteFlag away from
                                        // WFlag, which ends this stage after the last pending
                                        // write.
                                        WNodesG = WNodes.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write && item.WriteFlag == duROW.WFlag).ToList();
                                        if (WNodesG != null && WNodesG.Count() > 0)
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList Logrecord = new ArrayList();
                                                Logrecord.Add("WriteHoldingRegsiter Write:");
                                                Logrecord.Add("当前站号:" + Ind_Station);
                                                Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            SendWriteHoldingRegsiter(WNodesG, duROW.LiFlag++, Ind_Station);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList Logrecord = new ArrayList();
                                                Logrecord = new ArrayList();
                                                Logrecord.Add(string.Format("WriteHoldingRegsiter Stop:Nodes{0}", WNodes != null ? WNodes.Count : 0));
                                                Logrecord.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                            }
                                            // Flipping WFlag only after the highest station means
                                            // writes confirmed during this round become selectable
                                            // again only in the next round.
                                            if (Ind_Station >= Stations.Max())
                                            {
                                                duROW.WFlag = !duROW.WFlag;
                                            }
                                            // Nothing left to write, so the current station's turn
                                            // ends. Reading restarts, the next station (wrapping
                                            // after the highest) becomes current, and the timer is
                                            // stopped so the next call can send.
                                            duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                            SetCurrentStation();
                                            duROW.Stop();
                                        }
                                        break;
                                    default:
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList Logrecord = new ArrayList();
                                            Logrecord = new ArrayList();
                                            Logrecord.Add("default Stop:");
                                            Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        // An unknown stage falls back to reading and releases the
                                        // timer without advancing the station.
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
                // Failures while building a request are logged and the pass ends. duROW may then
                // be left started, and the guard at the top skips passes while its timer stays
                // enabled.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Input);
            }
        }


        /// <summary>
        /// 解析返回命令
        /// </summary>
        /// <param name="Fcode">功能码</param>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
                // Uses the same epoch milliseconds as OperationRW, so Timestamp values set here
                // can be compared against ReadInterval there.
                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;

                #region 更改系统时间
                // Every reply, read or write and valid or not, first stamps the device's system
                // Timestamp node with the arrival time.
                Node dataNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                if (dataNode != null)
                {
                    dataNode.Timestamp = CurrentTimes;
                }
                #endregion

                switch (Fcode)
                {
                    case FCodeEnum.ReadHoldingRegsiter:
                        // The read reply is valid only when the byte count at index 2 plus the
                        // three leading bytes equals the whole length. Two registers give data[2]
                        // = 4 and length 7.
                        if ((data[2] + 3) == data.Length)
                        {
                            #region 读取数据校验正确
                            byte[] FData = new byte[data[2]];
                            //对每个item进行处理
                            int valueLength = (int)Math.Floor((double)data[2] / 2);
                            // Keeps requested holding-register items whose address falls before
                            // StartItem.AddressNumber plus the register count. Items beyond the
                            // returned registers are not updated.
                            Node[] RItems= netCallback.ItemValues.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.AddressNumber < netCallback.StartItem.AddressNumber + valueLength).ToArray();
                            foreach (var RItem in RItems)   
                            {
                                // Register offset from the request start. With start 100, an item
                                // at 102 has i = 2 and its bytes begin at data[2*2+3] = data[7].
                                int i = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                // Every sub-item with the same NodeId receives the decoded value,
                                // not just the requested item.
                                List<Node> Nodes = DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId).Cast<Node>().ToList();

                                if (Nodes != null && Nodes.Count() > 0)
                                {
                                    if (RItem.DataType == TypeCode.Int16)  // 16 位带符号整数
                                    {
                                        int FDatai = i * 2 + 3;
                                        // The length check skips an item whose bytes would run
                                        // past the reply.
                                        if (data.Length >= FDatai + 2)
                                        {
                                            byte[] ValueBytes = new byte[2];
                                            Array.Copy(data, FDatai, ValueBytes, 0, 2);
                                            int FirstBit = DeviceItem.Format.ToList().IndexOf(0);
                                            int SecondBit = DeviceItem.Format.ToList().IndexOf(1);
                                            // When 0 comes before 1 in Format, the two bytes are
                                            // reversed before BitConverter. On a little-endian
                                            // host the first received byte then becomes the high
                                            // byte: 0x01 0x02 gives 258.
                                            if (FirstBit < SecondBit)
                                            {
                                                Array.Reverse(ValueBytes);
                                            }
                                            short IValue = BitConverter.ToInt16(ValueBytes, 0);
                                            // The value, the arrival time and ReadFlag = !RFlag
                                            // are stored together. Clearing Read ends a forced
                                            // read, and the flipped ReadFlag keeps the item out of
                                            // RNodesG until RFlag flips at the end of a round.
                                            Nodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.UInt16)  // 16 位无符号整数
                                    {
                                        // Same offset, length check and byte order as Int16, read
                                        // as unsigned: 0xFF 0xFE gives 65534 where Int16 would
                                        // give -2.
                                        int FDatai = i * 2 + 3;
                                        if (data.Length >= FDatai + 2)
                                        {
                                            byte[] ValueBytes = new byte[2];
                                            Array.Copy(data, FDatai, ValueBytes, 0, 2);
                                            int FirstBit = DeviceItem.Format.ToList().IndexOf(0);
                                            int SecondBit = DeviceItem.Format.ToList().IndexOf(1);
                                            if (FirstBit < SecondBit)
                                            {
                                                Array.Reverse(ValueBytes);
                                            }
                                            ushort IValue = BitConverter.ToUInt16(ValueBytes, 0);
                                            Nodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.Int32) //32位带符号整数
                                    {
                                        // A 32-bit value takes two registers, so four bytes from
                                        // the item's offset are needed.
                                        int FDatai = i * 2 + 3;
                                        if (data.Length >= FDatai + 4)
                                        {
                                            byte[] ValueBytes = new byte[4];
                                            byte[] ValueBytes1 = new byte[2];
                                            byte[] ValueBytes2 = new byte[2];
                                            int FirstBit = DeviceItem.Format.ToList().IndexOf(0);
                                            int SecondBit = DeviceItem.Format.ToList().IndexOf(1);
                                            int ThirdBit = DeviceItem.Format.ToList().IndexOf(2);
                                            // The position of 0 relative to 2 in Format sets word
                                            // order. When 0 comes first, the first register goes
                                            // to ValueBytes1, which becomes the high half of the
                                            // value. Otherwise the first register becomes the low
                                            // half.
                                            if (FirstBit < ThirdBit)
                                            {
                                                // The position of 0 relative to 1 decides whether
                                                // bytes are swapped inside each register, as in the
                                                // 16-bit case.
                                                if (FirstBit < SecondBit)
                                                {//无顺序交换
                                                    Array.Copy(data, FDatai, ValueBytes1, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes2, 0, 2);
                                                    Array.Reverse(ValueBytes2);
                                                    Array.Reverse(ValueBytes1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes1, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes2, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (FirstBit < SecondBit)
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes2, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes1, 0, 2);
                                                    Array.Reverse(ValueBytes2);
                                                    Array.Reverse(ValueBytes1);

                                                }
                                                else
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes2, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes1, 0, 2);
                                                }
                                            }
                                            // BitConverter reads ValueBytes in little-endian order
                                            // on such hosts, so ValueBytes2 is the low word. With
                                            // 0 before 1 and 2 in Format, data 00 01 00 02 becomes
                                            // ValueBytes 02 00 01 00, which is 65538.
                                            Array.Copy(ValueBytes2, 0, ValueBytes, 0, 2);
                                            Array.Copy(ValueBytes1, 0, ValueBytes, 2, 2);
                                            int IValue = BitConverter.ToInt32(ValueBytes, 0);
                                            Nodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }
                                    }
                                    else if (RItem.DataType == TypeCode.UInt32)
                                    {
                                        // Uses the same register and byte ordering as Int32, read
                                        // as unsigned.
                                        int FDatai = i * 2 + 3;
                                        if (data.Length >= FDatai + 4)
                                        {
                                            byte[] ValueBytes = new byte[4];
                                            byte[] ValueBytes1 = new byte[2];
                                            byte[] ValueBytes2 = new byte[2];


                                            int FirstBit = DeviceItem.Format.ToList().IndexOf(0);
                                            int SecondBit = DeviceItem.Format.ToList().IndexOf(1);
                                            int ThirdBit = DeviceItem.Format.ToList().IndexOf(2);
                                            if (FirstBit < ThirdBit)
                                            {
                                                if (FirstBit < SecondBit)
                                                {//无顺序交换
                                                    Array.Copy(data, FDatai, ValueBytes1, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes2, 0, 2);
                                                    Array.Reverse(ValueBytes2);
                                                    Array.Reverse(ValueBytes1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes1, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes2, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (FirstBit < SecondBit)
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes2, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes1, 0, 2);
                                                    Array.Reverse(ValueBytes2);
                                                    Array.Reverse(ValueBytes1);

                                                }
                                                else
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes2, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes1, 0, 2);
                                                }
                                            }
                                            Array.Copy(ValueBytes2, 0, ValueBytes, 0, 2);
                                            Array.Copy(ValueBytes1, 0, ValueBytes, 2, 2);
                                            uint UValue = BitConverter.ToUInt32(ValueBytes, 0);
                                            Nodes.ForEach(vu => { vu.Value = UValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }

                                    }
                                    else if (RItem.DataType == TypeCode.Single)
                                    {
                                        // Uses the same four-byte ordering as Int32 and reads the
                                        // bits as an IEEE single-precision float.
                                        int FDatai = i * 2 + 3;
                                        if (data.Length >= FDatai + 4)
                                        {
                                            byte[] ValueBytes = new byte[4];
                                            byte[] ValueBytes1 = new byte[2];
                                            byte[] ValueBytes2 = new byte[2];


                                            int FirstBit = DeviceItem.Format.ToList().IndexOf(0);
                                            int SecondBit = DeviceItem.Format.ToList().IndexOf(1);
                                            int ThirdBit = DeviceItem.Format.ToList().IndexOf(2);
                                            if (FirstBit < ThirdBit)
                                            {
                                                if (FirstBit < SecondBit)
                                                {//无顺序交换
                                                    Array.Copy(data, FDatai, ValueBytes1, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes2, 0, 2);
                                                    Array.Reverse(ValueBytes2);
                                                    Array.Reverse(ValueBytes1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes1, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes2, 0, 2);
                                                }
                                            }
                                            else
                                            {
                                                if (FirstBit < SecondBit)
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes2, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes1, 0, 2);
                                                    Array.Reverse(ValueBytes2);
                                                    Array.Reverse(ValueBytes1);

                                                }
                                                else
                                                {
                                                    Array.Copy(data, FDatai, ValueBytes2, 0, 2);
                                                    Array.Copy(data, FDatai + 2, ValueBytes1, 0, 2);
                                                }
                                            }
                                            Array.Copy(ValueBytes2, 0, ValueBytes, 0, 2);
                                            Array.Copy(ValueBytes1, 0, ValueBytes, 2, 2);
                                            float UValue = BitConverter.ToSingle(ValueBytes, 0);
                                            Nodes.ForEach(vu => { vu.Value = UValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }
                                    }
                                }
                                else
                                {
                                    // A requested item with no matching sub-item is only logged.
                                    // Its value and flags are left as they were.
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList Logrecord = new ArrayList();
                                        Logrecord.Add(string.Format("读 NodeID{0}:不存在", RItem.NodeId));
                                        Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }

                                }
                            }
                            #endregion
                        }
                        else
                        {
                            // A read reply of the wrong length only gets logged. Nodes keep their
                            // ReadFlag, so OperationRW selects them again and sends the read
                            // again.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Logrecord = new ArrayList();
                                Logrecord.Add("读返回的命令长度不正确");
                                Logrecord.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }


                        }

                        break;
                    case FCodeEnum.WriteHoldingRegsiter:
                        // A write confirmation must be exactly six bytes, with the start address
                        // in bytes 2–3 and the register count in bytes 4–5.
                        if (data.Length == 6)
                        {
                            byte[] startAddr = data.Skip(2).Take(2).ToArray(); byte[] dlength = data.Skip(4).Take(2).ToArray();
                            // Both fields are reversed before BitConverter, so they are read with
                            // the first byte as the high byte on a little-endian host.
                            Array.Reverse(startAddr); Array.Reverse(dlength);
                            ushort startAddrI = BitConverter.ToUInt16(startAddr, 0);
                            ushort dlengthi = BitConverter.ToUInt16(dlength, 0);
                            // The echoed address is one below AddressNumber. An echo of 99 matches
                            // a request whose StartItem.AddressNumber is 100.
                            if (startAddrI + 1 == netCallback.StartItem.AddressNumber)
                            {
                                // The echoed register count must equal the request's Length.
                                // Otherwise nothing is marked written.
                                if (dlengthi == netCallback.Length)
                                {
                                    foreach (var Witem in netCallback.ItemValues)
                                    {
                                        List<Node> WNodes = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList(); ;
                                        if (WNodes != null && WNodes.Count() > 0)
                                        {
                                            // A confirmed write puts the written value in the
                                            // node, clears Write and WritePriority, and sets
                                            // WriteFlag to !WFlag. The node then leaves both the
                                            // priority and station write selections.
                                            WNodes.ForEach(vu => { vu.WriteFlag = !duROW.WFlag; vu.WritePriority = 0; vu.Value = Witem.WriteValue; vu.Write = false; });//写入后清空优先级别
                                        }
                                    }
                                }
                                else
                                {
                                    // A count mismatch leaves the nodes pending. OperationRW picks
                                    // them again while their WriteTimeSpan stays inside the
                                    // timeout window.
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList Logrecord = new ArrayList();

                                        Logrecord.Add("写入地址长度和返回地址长度不匹配");
                                        Logrecord.Add(string.Format("{0}:数据格式错误", data[1]));
                                        Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            else
                            {
                                // An address mismatch is handled the same way: only logged, with
                                // the nodes left pending.
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList Logrecord = new ArrayList();

                                    Logrecord.Add("写入起始地址和返回起始地址不匹配");
                                    Logrecord.Add(string.Format("{0}:数据格式错误", data[1]));
                                    Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                            }
                        }
                        else
                        {
                            // A confirmation of the wrong length is logged and marks nothing as
                            // written.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList Logrecord = new ArrayList();

                                Logrecord.Add("写入返回的命令长度不正确");
                                Logrecord.Add(string.Format("{0}:数据格式错误", data[1]));
                                Log.GetIns().WriteReadmeLog(Logrecord, Log.LogType.Input, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception while decoding is logged, and nodes not yet updated keep their
                // previous values and flags.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Modbus);
            }
        }



    }
}
#endregion
