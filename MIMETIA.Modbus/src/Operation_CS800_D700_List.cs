using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using LogType = MIMETIA.Interface.Log.Log.LogType;

namespace MIMETIA.Modbus
{
   public class Operation_CS800_D700_List : OperationTcp ,IDisposable
    {
       public Operation_CS800_D700_List(Device DeviceItem) : base(DeviceItem)
       {
           try
           {


           }
           catch (Exception ex)
           {
               Log.GetIns().WriteErrorLog(ex, LogType.ExceptionLog);
           }
       }
        /// <summary>
        /// Runs when the pending request times out. The nodes of the station that timed out are put
        /// back in their finished state, with the flag moved away from the current round flag, so
        /// the same request is not sent again straight after the timeout.
        /// </summary>
        protected override void DuROW_TimeElapsedComplete(string duName, bool result)
        {
            try
            {
                var curOperationFlag = duROW.OperationFlag;
                // Element 1 of the device OperationFlag turns on the communication trace; every
                // logging block in this class checks it in the same way.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logList = new ArrayList();
                    logList.Add(string.Format("名称{0},状态{3}:超时,{1},站号{2}", duName, duROW.FunctionCode.ToString(), curOperationFlag.Count()>1? curOperationFlag[1]:0,duROW.timersTimer.Enabled));//写日志
                    Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");
                }
                if (curOperationFlag.Count()>1)
                {
                    lock (DeviceItem.lockAOperation)
                    {
                        // The station number stored at element 1 of the operation flag limits the
                        // reset to the nodes that were part of the failed request.
                        List<Node> CurNodes = DeviceItem.Items.Where(s => s.StationNo == curOperationFlag[1]).Cast<Node>().ToList();
                        if (curOperationFlag[0] == (int)FCodeEnum.WriteHoldingRegsiter)
                        {
                            //变成初始状态 要不然超时后会在写一次。
                            var CurWriteNodes = CurNodes.Where(item => item.Write).ToList();
                            CurWriteNodes.ForEach(w =>
                            {
                                // Zeroing the priority also takes these nodes out of the
                                // high-priority write path in OperationRW.
                                w.WriteFlag = !duROW.WFlag;
                                w.WritePriority = 0;
                            });
                        }
                        else if (curOperationFlag[0] == (int)FCodeEnum.ReadHoldingRegsiter)
                        {
                            //变成初始状态 要不然超时后会在读一次。
                            var CurRNoedes = CurNodes.ToList();
                            CurRNoedes.ForEach(r =>
                            {
                                r.ReadFlag = !duROW.RFlag;
                            });
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ExceptionLog);
            }
        }

        /// <summary>
        /// Starts one request when none is pending, under the device lock. Writes with priority
        /// above zero always come first; after that the timer state alternates between a read round
        /// and a write round, and a round is only over once no nodes in it still carry the current
        /// flag.
        /// </summary>
        internal override void OperationRW()
        {
            try
            {
                lock (DeviceItem.lockAOperation)
                {
                    // An enabled timer means a request is still waiting for its reply or for its
                    // timeout, and sending now would overlap it.
                    if (!duROW.timersTimer.Enabled)
                    { 
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logList = new ArrayList();
                            logList.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                            logList.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                            logList.Add("duROW.WFlag:" + duROW.WFlag.ToString());
                            logList.Add("duROW.RFlag:" + duROW.RFlag.ToString());
                            Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                        }


                        // DateTime.Now is local time, so this count is measured from the Unix
                        // epoch in local time; it is only compared with timestamps taken the same
                        // way.
                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        long CurrentTimes = (long)ts.TotalMilliseconds;//现在时间距离1970年的毫秒数

                        // Nodes with a station number of 0 or below never take part in polling.
                        var Nodes = DeviceItem.Items.Where(s => s.StationNo > 0).Cast<Node>().ToList();//获取站号大于0的所有节点
                        if (Nodes.Count() > 0)
                        {
                            //可以写的项
                            duROW.Start();//重启通讯请求
                            // A node whose WriteTimeSpan is older than the device timeout is
                            // skipped, so a write that has been waiting too long is not sent.
                            var nNodes = Nodes.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();//排除超时未上传的数据
                            var WItemsHoldingRegsiter = nNodes.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write && item.WritePriority > 0).ToList();//获取下一次写的优先级>0的
                             
                            if (WItemsHoldingRegsiter!=null && WItemsHoldingRegsiter.Count()>0)
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList logList = new ArrayList();
                                    logList.Add("duROW.timersTimer.Enabled:" + duROW.timersTimer.Enabled.ToString());
                                    logList.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                                    logList.Add("WritePriority:" + WItemsHoldingRegsiter.Count());
                                    Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                }
                                // When no prioritized node carries the current WFlag, the flag is
                                // flipped and the search runs again, so nodes that were already
                                // written this round can come back once the round is finished.
                                var WItems = WItemsHoldingRegsiter.Where(item => item.WriteFlag == duROW.WFlag).ToList();//优先级大于零的项中，先写写标志一样的
                                if (WItems.Count > 0)
                                {
                                    //临时 下次写的第一个节点
                                    Node WItemsFristHoldingRegsiter = WItems.FirstOrDefault();//获取下一次写的其中一个节点
                                    // One request covers a single station, the one of the first
                                    // matching node; the other stations wait for later calls.
                                    List<Node> wItems = WItems.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();//获取公共头

                                    // The operation and station are kept so that the timeout
                                    // handler knows which nodes to reset.
                                    duROW.OperationFlag = new int[2] { (int)FCodeEnum.WriteHoldingRegsiter, WItemsFristHoldingRegsiter.StationNo };
                                    // LiFlag goes up by one with every request sent.
                                    SendWriteHoldingRegsiter(wItems, duROW.LiFlag++, WItemsFristHoldingRegsiter.StationNo);

                                }
                                else
                                {

                                    duROW.WFlag = !duROW.WFlag;//反转
                                    var WWItems = WItemsHoldingRegsiter.Where(item => item.WriteFlag == duROW.WFlag).ToList();//优先级大于零的项中，先写写标志一样的
                                    if (WWItems.Count > 0)
                                    {
                                        Node WItemsFristHoldingRegsiter = WWItems.FirstOrDefault();//获取下一次写的其中一个节点

                                        List<Node> wItems = WWItems.Where(item => item.StationNo == WItemsFristHoldingRegsiter.StationNo).ToList();//获取公共头

                                        duROW.OperationFlag = new int[2] { (int)FCodeEnum.WriteHoldingRegsiter, WItemsFristHoldingRegsiter.StationNo };
                                        SendWriteHoldingRegsiter(wItems, duROW.LiFlag++,WItemsFristHoldingRegsiter.StationNo);

                                    }
                                }
                            }
                            else
                            {
                                switch (duROW.FunctionCode)
                                {
                                    case FCodeEnum.ReadHoldingRegsiter:
                                        // A node is due either when it was active within the
                                        // timeout and its ReadInterval has passed since its last
                                        // timestamp, or when its ReadTimeSpan is recent, which
                                        // works as an explicit read request.
                                        var RItems = Nodes.Where(item => (item.ReadTimeline >= (CurrentTimes - DeviceItem.Timeout) && item.Timestamp <= CurrentTimes - item.ReadInterval) || (item.ReadTimeSpan >= (CurrentTimes - DeviceItem.Timeout))).Cast<Node>().ToList();//获取间隔时间到达，读一次
                                        // A node that still carries the current RFlag has not been
                                        // read yet in this round; a node with Read set waits for the
                                        // next round like the rest.
                                        var nRItems = RItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.ReadFlag == duROW.RFlag).ToList();


                                        if (nRItems != null && nRItems.Count() > 0)//获取公共头
                                        {
                                            Node FristNode = nRItems.FirstOrDefault();
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logList = new ArrayList();
                                                logList.Add("ReadHoldingRegsiter Read:");
                                                Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                            }

                                            List<Node> nItems = nRItems.Where(item => item.StationNo == FristNode.StationNo).ToList();//获取公共头
                                            duROW.OperationFlag = new int[2] { (int)FCodeEnum.ReadHoldingRegsiter, FristNode.StationNo };
                                            SendReadHoldingRegsiter(nItems, duROW.LiFlag++,FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logList = new ArrayList();
                                                logList.Add(string.Format("ReadHoldingRegsiter Stop:Nodes{0}", RItems!=null?RItems.Count:0));//写日志
                                                logList.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                            }
                                            // When nothing is left to read, RFlag is flipped to
                                            // start a new read round and control falls straight
                                            // through to the write case in the same call.
                                            duROW.FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                            duROW.RFlag = !duROW.RFlag;//反转
                                            goto case FCodeEnum.WriteHoldingRegsiter;
                                        }
                                        break;
                                    case FCodeEnum.WriteHoldingRegsiter:
                                        var WItems = Nodes.Where(item => item.WriteTimeSpan >= (CurrentTimes - DeviceItem.Timeout)).Cast<Node>().ToList();
                                        var nWItems = WItems.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.Write && item.WriteFlag == duROW.WFlag).ToList();//优先级大于零的项中，先写写标志一样的
                                        if (nWItems != null && nWItems.Count() > 0)
                                        {
                                            //临时 下次写的第一个节点
                                            Node FristNode = nWItems.FirstOrDefault();
                                            List<Node> nItems = nWItems.Where(item => item.StationNo == FristNode.StationNo).ToList();//获取公共头
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logList = new ArrayList();
                                                logList.Add("WriteHoldingRegsiter Write:");
                                                Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                            }
                                            duROW.OperationFlag = new int[2] { (int)FCodeEnum.WriteHoldingRegsiter, FristNode.StationNo };
                                            SendWriteHoldingRegsiter(nItems,duROW.LiFlag++,FristNode.StationNo);
                                        }
                                        else
                                        {
                                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                            {
                                                ArrayList logList = new ArrayList();
                                                logList.Add(string.Format("WriteHoldingRegsiter Stop:Nodes{0}",WItems!=null? WItems.Count:0));//写日志
                                                logList.Add(string.Format("Current FCodeEnum:{0}", duROW.FunctionCode));
                                                 Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                            }
                                            // When nothing is left to write, WFlag is flipped and
                                            // the next round starts with reads; stopping the timer
                                            // lets the next call start it again.
                                            duROW.WFlag = !duROW.WFlag;//反转
                                            duROW.FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                            duROW.Stop();
                                        }
                                        break;
                                    default:
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList logList = new ArrayList();
                                            logList.Add("default Stop:");//写日志
                                            Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                        }
                                        // Any other function code puts the cycle back on reading.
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
                Log.GetIns().WriteErrorLog(ex, LogType.CommnunicationLog);
            }
        }


        /// <summary>
        /// Decodes a reply for the given function code, updates the matching device nodes and
        /// stamps the station's system node. Every exception is caught and logged, so a bad frame
        /// never stops polling.
        /// </summary>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, Byte[] data, byte Station)
        {
            try
            {
                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long CurrentTimes = (long)ts.TotalMilliseconds;//现在时间距离1970年的毫秒数
 

                // Each station has a system node with NodeId 65500 plus the station number, so
                // station 3 maps to node 65503; stamping it on every reply records that the
                // station answered.
                Node n = DeviceItem.SystemItems.Where(item => item.NodeId == 65500 + Station).Cast<Node>().FirstOrDefault();
                if (n != null)
                {
                    n.Timestamp = CurrentTimes;//刷新时间戳
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logList = new ArrayList();
                        logList.Add(string.Format("站号{0},时间{1}", Station, n.Timestamp));
                        Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "_" + Station + "ErrorNodes");//写日志
                    }
                }

                switch (Fcode)
                {
                    case FCodeEnum.ReadHoldingRegsiter: 
                       // A read reply is decoded only when its byte count plus the 3 header bytes
                       // equals the frame length; any other length is only logged, and every node
                       // keeps its previous value.
                       if (data[2] + 3 == data.Length)
                       {
                            byte[] recData = new byte[data[2]];
                            // The byte count is halved to a register count and rounded down, so an
                            // odd trailing byte is ignored; for example a byte count of 8 gives 4
                            // registers.
                            int valueLength = (int)Math.Floor(data[2] / 2.0);
                            // Only items whose address lies inside the returned register window
                            // are decoded; an item whose address is at or past
                            // StartItem.AddressNumber + valueLength keeps its old value and read
                            // flag.
                            Node[] RItems = netCallback.ItemValues.Where(item => item.SoftElement == SoftElementEnum.HoldingRegister && item.AddressNumber < (netCallback.StartItem.AddressNumber + valueLength)).ToArray();
                            foreach (var RItem in RItems)
                            {
                                int currenNode = RItem.AddressNumber - netCallback.StartItem.AddressNumber;

                                List<Node> nodes = DeviceItem.Items.Where(item => item.NodeId == RItem.NodeId).Cast<Node>().ToList();// 查找出相应的节点
                                if (nodes != null && nodes.Count() > 0)//PLC返回来的节点存在
                                {
                                    if (RItem.DataType == System.TypeCode.Int16)
                                    {

                                        // Registers start after the 3-byte header (station,
                                        // function code, byte count) and take 2 bytes each; for
                                        // example an item 2 registers past the start item begins
                                        // at byte 2 * 2 + 3 = 7.
                                        int indexNode = currenNode * 2 + 3;//数据开始位置

                                        if (data.Length >= (indexNode + 2))
                                        {
                                            byte[] diff = new byte[2];
                                            Array.Copy(data, indexNode, diff, 0, 2);

                                            int HeighIndex = DeviceItem.Format.ToList().IndexOf(0);
                                            int LowIndex = DeviceItem.Format.ToList().IndexOf(1);
                                            if (HeighIndex < LowIndex)//低位字节在前
                                            {
                                                Array.Reverse(diff);
                                            }

                                            short IValue = BitConverter.ToInt16(diff, 0);
                                            // Marking the node with the opposite of the current
                                            // RFlag takes it out of the read selection for this
                                            // round until RFlag flips again; Read is cleared so a
                                            // one-off read request is dropped once it has been
                                            // served.
                                            nodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }


                                    }
                                    // The UInt16 path decodes exactly like the Int16 path above
                                    // and differs only in the BitConverter call, so a fix to the
                                    // byte-order test belongs in both.
                                    if (RItem.DataType == System.TypeCode.UInt16)
                                    {
                                        int indexNode = currenNode * 2 + 3;//数据开始位置

                                        if (data.Length >= (indexNode + 2))
                                        {
                                            byte[] diff = new byte[2];
                                            Array.Copy(data, indexNode, diff, 0, 2);

                                            int HeighIndex = DeviceItem.Format.ToList().IndexOf(0);
                                            int LowIndex = DeviceItem.Format.ToList().IndexOf(1);
                                            if (HeighIndex < LowIndex)//低位字节在前
                                            {
                                                Array.Reverse(diff);
                                            }

                                            UInt16 IValue = BitConverter.ToUInt16(diff, 0);
                                            nodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }
                                    }
                                    if (RItem.DataType == System.TypeCode.Int32)
                                    {

                                        int indexNode = currenNode * 2 + 3;//数据开始位置

                                        if (data.Length >= (indexNode + 4))
                                        {
                                            //CDAB
                                            byte[] diff = new byte[4];
                                            byte[] diff0;
                                            byte[] diff1;
                                            diff0 = new byte[2];
                                            diff1 = new byte[2];

                                            int BeighIndex = DeviceItem.Format.ToList().IndexOf(0);
                                            int BLowIndex = DeviceItem.Format.ToList().IndexOf(1);

                                            int AeighIndex = DeviceItem.Format.ToList().IndexOf(2);
                                            int ALowIndex = DeviceItem.Format.ToList().IndexOf(3);

                                            // The relative position of byte codes 0 and 2 in
                                            // Format decides which register of the pair lands in
                                            // the low half of the assembled value; codes 1 and 3
                                            // are looked up but never used in the decision.
                                            if (BeighIndex < AeighIndex)
                                            {

                                                // Code 0 placed before code 1 in Format means each
                                                // register's two bytes are reversed before assembly,
                                                // exactly as in the 16-bit cases.
                                                if (BeighIndex < BLowIndex)//低位字节在前
                                                {
                                                    Array.Copy(data, indexNode, diff1, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff0, 0, 2);
                                                    Array.Reverse(diff0);
                                                    Array.Reverse(diff1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, indexNode, diff1, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff0, 0, 2);
                                                }

                                            }
                                            else
                                            {
                                                if (BeighIndex < BLowIndex)//低位字节在前
                                                {
                                                    Array.Copy(data, indexNode, diff0, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff1, 0, 2);
                                                    Array.Reverse(diff0);
                                                    Array.Reverse(diff1);
                                                }
                                                else
                                                {

                                                    Array.Copy(data, indexNode, diff0, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff1, 0, 2);
                                                }
                                            }
                                            // The buffer handed to BitConverter is always diff0
                                            // followed by diff1, so the branches above decide the
                                            // final word order only by which source register goes
                                            // into each of them.
                                            Array.Copy(diff0, 0, diff, 0, 2);
                                            Array.Copy(diff1, 0, diff, 2, 2);

                                            // BitConverter follows the machine byte order, so this
                                            // assembly assumes a little-endian host; on such a
                                            // host diff0 becomes the low 16 bits.
                                            int IValue = BitConverter.ToInt32(diff, 0);
                                            nodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }
                                    }

                                    // The UInt32 and Single paths repeat the Int32 word and byte
                                    // handling exactly and differ only in the BitConverter call,
                                    // so a change to one of the three must be repeated in the
                                    // others.
                                    if (RItem.DataType == System.TypeCode.UInt32)
                                    {

                                        int indexNode = currenNode * 2 + 3;//数据开始位置

                                        if (data.Length >= (indexNode + 4))
                                        {
                                            byte[] diff = new byte[4];
                                            byte[] diff0;
                                            byte[] diff1;

                                            diff0 = new byte[2];
                                            diff1 = new byte[2];
                                            int BeighIndex = DeviceItem.Format.ToList().IndexOf(0);
                                            int BLowIndex = DeviceItem.Format.ToList().IndexOf(1);

                                            int AeighIndex = DeviceItem.Format.ToList().IndexOf(2);
                                            int ALowIndex = DeviceItem.Format.ToList().IndexOf(3);

                                            if (BeighIndex < AeighIndex)
                                            {

                                                if (BeighIndex < BLowIndex)//低位字节在前
                                                {
                                                    Array.Copy(data, indexNode, diff1, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff0, 0, 2);
                                                    Array.Reverse(diff0);
                                                    Array.Reverse(diff1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, indexNode, diff1, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff0, 0, 2);
                                                }

                                            }
                                            else
                                            {
                                                if (BeighIndex < BLowIndex)//低位字节在前
                                                {
                                                    Array.Copy(data, indexNode, diff0, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff1, 0, 2);
                                                    Array.Reverse(diff0);
                                                    Array.Reverse(diff1);
                                                }
                                                else
                                                {

                                                    Array.Copy(data, indexNode, diff0, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff1, 0, 2);
                                                }
                                            } 
  
                                            Array.Copy(diff0, 0, diff, 0, 2);
                                            Array.Copy(diff1, 0, diff, 2, 2);

                                            UInt32 UValue = BitConverter.ToUInt32(diff, 0);

                                            nodes.ForEach(vu => { vu.Value = UValue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }
                                    }
                                    if (RItem.DataType == System.TypeCode.Single)
                                    {

                                        int indexNode = currenNode * 2 + 3;//数据开始位置

                                        if (data.Length >= (indexNode + 4))
                                        {
                                            byte[] diff = new byte[4];
                                            byte[] diff0;
                                            byte[] diff1;

                                            diff0 = new byte[2];
                                            diff1 = new byte[2];
                                            int BeighIndex = DeviceItem.Format.ToList().IndexOf(0);
                                            int BLowIndex = DeviceItem.Format.ToList().IndexOf(1);

                                            int AeighIndex = DeviceItem.Format.ToList().IndexOf(2);
                                            int ALowIndex = DeviceItem.Format.ToList().IndexOf(3);

                                            if (BeighIndex < AeighIndex)
                                            {

                                                if (BeighIndex < BLowIndex)//低位字节在前
                                                {
                                                    Array.Copy(data, indexNode, diff1, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff0, 0, 2);
                                                    Array.Reverse(diff0);
                                                    Array.Reverse(diff1);
                                                }
                                                else
                                                {
                                                    Array.Copy(data, indexNode, diff1, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff0, 0, 2);
                                                }

                                            }
                                            else
                                            {
                                                if (BeighIndex < BLowIndex)//低位字节在前
                                                {
                                                    Array.Copy(data, indexNode, diff0, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff1, 0, 2);
                                                    Array.Reverse(diff0);
                                                    Array.Reverse(diff1);
                                                }
                                                else
                                                {

                                                    Array.Copy(data, indexNode, diff0, 0, 2);
                                                    Array.Copy(data, indexNode + 2, diff1, 0, 2);
                                                }
                                            }

                                            Array.Copy(diff0, 0, diff, 0, 2);
                                            Array.Copy(diff1, 0, diff, 2, 2);

                                            float Fvalue = BitConverter.ToSingle(diff, 0);
                                            nodes.ForEach(vu => { vu.Value = Fvalue; vu.ReadFlag = !duROW.RFlag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                        }
                                    }
                                }
                                else
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList logList = new ArrayList();
                                        logList.Add(string.Format("读 NodeID{0}:不存在", RItem.NodeId));//写日志
                                        Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                    }
                                }

                            }
                        }
                       else
                       {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logList = new ArrayList();
                                logList.Add("读返回的命令长度不正确");//写日志
                                logList.Add(string.Format("{0}:数据格式错误", data[1]));//写日志
                                Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                            }
                        }
                        break;
                    case FCodeEnum.WriteHoldingRegsiter:
                        // A reply to the write is expected to hold 6 bytes: station, function
                        // code, then the big-endian start address and register count, which the
                        // reversals turn into host order.
                        if (data.Length == 6)
                        {
                            byte[] Starts = data.Skip(2).Take(2).ToArray();//起始位
                            byte[] Lenths = data.Skip(4).Take(2).ToArray();//长度

                            Array.Reverse(Starts);
                            Array.Reverse(Lenths);
                            UInt16 IStart = BitConverter.ToUInt16(Starts, 0);
                            UInt16 ILenth = BitConverter.ToUInt16(Lenths, 0);
                            // The reply address is zero-based while AddressNumber is one-based, so
                            // address 0 in the reply matches item address 1.
                            if (IStart + 1 == netCallback.StartItem.AddressNumber)
                            {
                                if (ILenth == netCallback.Length)
                                {
                                    foreach (var Witem in netCallback.ItemValues)
                                    {
                                        List<Node> Witems = DeviceItem.Items.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();//查找相应的节点
                                        if (Witems != null && Witems.Count() > 0)
                                        {
                                            Witems.ForEach(vu =>
                                            {
                                                // An acknowledged write takes the same reset a
                                                // timed-out write gets: the flag is moved away from
                                                // WFlag and the priority is zeroed, so the node
                                                // leaves both selections; the written value is also
                                                // kept as the node's value.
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
                                        ArrayList logList = new ArrayList();
                                        logList.Add("写入地址长度和返回地址长度不匹配");//写日志
                                        logList.Add(string.Format("{0}:数据格式错误", data[1]));//写日志
                                        Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                    }
                                }
                            }
                            else
                            {
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    ArrayList logList = new ArrayList();
                                    logList.Add("写入起始地址和返回起始地址不匹配");//写日志
                                    logList.Add(string.Format("{0}:数据格式错误", data[1]));//写日志
                                    Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                                }
                            }

                        }
                        else
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logList = new ArrayList();
                                logList.Add("写入返回的命令长度不正确");//写日志
                                logList.Add(string.Format("{0}:数据格式错误", data[1]));//写日志
                                Log.GetIns().WriteReadmeLog(logList, LogType.CommnunicationLog, DeviceItem.Name + DeviceItem.DeviceNo + "Send");//写日志
                            }
                        }
                        break;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ExceptionLog);
            }

        }

    }
}
