/*
 * Polls one controller over TCP with ASCII request frames, alternating between reading bit and
 * word points and writing pending values held in DeviceItem.SubItems. The constructor sets up a
 * NetServer, connects a SynNetTCPClient and starts a background thread that calls OperationRW once
 * per ScanRate while OperationFlag[0] stays true. OperationRW picks a phase from FunctionCode;
 * SendRead or SendWrite builds a frame through Read or WriteBitRegsiter and CheckSumLRC, sends it,
 * and ReturnRead or ReturnWrite parse the reply and update SubItems by NodeId. RFlag and WFlag,
 * compared with each node's ReadFlag and WriteFlag, mark which points were already served in the
 * current round.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Collections;
using System.Linq;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.SubEnum;

namespace MIMETIA.Fatek
{
    /// <summary>
    /// Each instance owns one connection and one polling thread for one device; Dispose aborts the
    /// thread and disposes the client.
    /// </summary>
    public class OperationNewEx : IDisposable
    {
        /// <summary>
        /// A new GUID string is assigned in the constructor only when DeviceItem is non-null,
        /// before InitLoadItems logs it.
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// Device settings and point lists read by the polling thread; SubItems and SystemItems
        /// entries are changed in place from replies.
        /// </summary>
        protected Device DeviceItem = null;
        /// <summary>
        /// Connection settings handed to the TCP client; IsLog is switched on or off every cycle
        /// from OperationFlag[1].
        /// </summary>
        protected NetServer netServer = null;
        /// <summary>
        /// Held for a whole OperationRW cycle, so building a request, sending it and applying its
        /// reply are not interleaved with another cycle on this instance.
        /// </summary>
        protected object lockAOperation = new object();
        /// <summary>
        /// Send returns the reply packet directly, so each cycle sends a request and applies its
        /// answer before the lock is released.
        /// </summary>
        protected SynNetTCPClient<Node> netTcpClient = null;
        /// <summary>
        /// Runs RWBitRegsiterThread; started by the constructor and aborted in Dispose.
        /// </summary>
        Thread threadRW = null;

        /// <summary>
        /// Phase of the read/write state machine in OperationRW; a value other than ReadBitRegsiter
        /// or WriteBitRegsiter falls to the default case, which resets it to ReadBitRegsiter
        /// without sending.
        /// </summary>
        FCodeEnum FunctionCode { get; set; }

        /// <summary>
        /// 读取的Bool变化标记
        /// </summary>
        protected bool RFlag { get; set; }

        /// <summary>
        /// 写入的Bool变化标记
        /// </summary>
        protected bool WFlag { get; set; }
        /// <summary>
        /// 执行次序计数
        /// </summary>
        private int _ExecuteCount = 0;

        /// <summary>
        /// Wraps before 65535: incrementing from 65534 stores 0, so the logged count runs from 0 to
        /// 65534.
        /// </summary>
        protected int ExecuteCount { get { return _ExecuteCount; } set { if (value >= 65535) _ExecuteCount = 0; else _ExecuteCount = value; } }
        /// <summary>
        /// With a null DeviceItem no connection, ID or thread is created; an exception during setup
        /// is logged and leaves the instance partly built.
        /// </summary>
        public OperationNewEx(Device DeviceItem)
        {
            try
            {
                this.DeviceItem = DeviceItem;
                if (this.DeviceItem != null)
                {
                    netServer = new MIMETIA.Interface.NetWork.NetServer();
                    netServer.RemoteIP = this.DeviceItem.RemoteIP;
                    netServer.RemotePort = this.DeviceItem.RemotePort;
                    netServer.DeviceNo = this.DeviceItem.DeviceNo;
                    // The receive timeout never drops below 50: a RequestTimeout of 20 or 50
                    // yields 50, while 200 stays 200.
                    netServer.ReceiveTimeout = DeviceItem.RequestTimeout > 50 ? DeviceItem.RequestTimeout : 50;
                    netServer.Delay = 5;
                    netTcpClient = new SynNetTCPClient<Node>(netServer);
                    // The connection attempt is made before the polling thread starts, so the
                    // first cycle runs after it.
                    netTcpClient.ConnectServer();
                    // ID has to be set before InitLoadItems because the load log line prints it.
                    ID = Guid.NewGuid().ToString();
                    InitLoadItems();
                    // Polling runs on its own thread, so the constructor returns right after
                    // starting it.
                    threadRW = new Thread(new ParameterizedThreadStart(RWBitRegsiterThread));
                    threadRW.Start();
                }
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Run);
            }
        }

        /// <summary>
        /// Writes one debug line with ID, device name, endpoint and station number into the log
        /// named by Name plus DeviceNo; a failure is only logged.
        /// </summary>
        protected void InitLoadItems()
        {
            try
            {
                ArrayList logitems = new ArrayList();
                logitems.Add(string.Format("加载 {0},{1},IP{2},PORT{3},StationNo{4}", ID, DeviceItem.Name, DeviceItem.RemoteIP, DeviceItem.RemotePort, DeviceItem.StationNo));
                MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo);

            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Run);
            }
        }

        /// <summary>
        /// The loop tests OperationFlag[0] before every cycle, so clearing it ends the thread after
        /// the current sleep, and an empty OperationFlag ends it at once. An exception inside a
        /// cycle is logged and the loop goes on after the sleep; an exception from the condition or
        /// the sleep ends the thread through the outer catch.
        /// </summary>
        private void RWBitRegsiterThread(object Value)
        {
            try
            {
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    try
                    {
                        // OperationFlag[1] is the verbose switch used throughout this class: it
                        // turns on NetServer logging and writes the cycle counter; otherwise
                        // NetServer logging is switched off.
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1]) { netServer.IsLog = true; ArrayList logitems = new ArrayList(); logitems.Add(string.Format("执行{0}", ExecuteCount++)); MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR"); }
                        else netServer.IsLog = false;

                        // Each cycle sends at most one frame, either a write or a read.
                        OperationRW();
                    }
                    catch (Exception ex)
                    {
                        MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Run);
                    }
                    // ScanRate is the pause in milliseconds between cycles, so the request rate is
                    // about one per ScanRate plus the round-trip time.
                    Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Run);
            }
            finally { }
        }

        /// <summary>
        /// One step of the state machine. Priority writes go first; otherwise the read phase reads
        /// until every due point has been read this round, then flips RFlag and enters the write
        /// phase in the same cycle, and the write phase writes until no pending write remains, then
        /// flips WFlag and returns to reading on the next cycle.
        /// </summary>
        private void OperationRW()
        {
            try
            {
                // Every step below runs under the lock, including the network round trip inside
                // SendRead or SendWrite.
                lock (lockAOperation)
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logitems = new ArrayList();
                        logitems.Add("开始 FunctionCode:" + FunctionCode.ToString());
                        MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                    }
                    // Milliseconds since the Unix epoch taken from local DateTime.Now; the node
                    // stamps WriteTimeSpan, ReadTimeline and ReadTimeSpan are compared on this
                    // same scale.
                    TimeSpan timeSpan = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long CurrentTimes = (Int64)timeSpan.TotalMilliseconds;
                    // Only points stamped within the last DeviceItem.Timeout milliseconds are
                    // active: with Timeout 5000 and now 1000000, a point stamped 994999 is left
                    // out and one stamped 995000 is kept.
                    var SubAll = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                    // Writes with WritePriority above zero pre-empt reads; ReturnWrite sets
                    // WritePriority to 0 on success, so a point leaves this list once written.
                    var SendW = SubAll.Where(item => item.SoftElement > 0 && item.Write && item.WritePriority > 0).ToList();
                    if (SendW != null && SendW.Count() > 0)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logitems = new ArrayList();
                            logitems.Add("FunctionCode:" + FunctionCode.ToString());
                            logitems.Add("WritePriority:" + SendW.Count());
                            MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                        // With more than 32 pending writes only the points whose WriteFlag equals
                        // WFlag are sent; once none match, WFlag is flipped and the other group is
                        // sent. ReturnWrite gives written points WriteFlag = !WFlag, so they leave
                        // the current group until the flag flips.
                        if (SendW.Count() > 32)
                        {
                            var FSendW = SendW.Where(item => item.WriteFlag == WFlag).ToList();
                            if (FSendW.Count > 0)
                            {
                                SendWrite(FSendW);
                            }
                            else
                            {
                                WFlag = !WFlag;
                                // After the flip the filter selects the points that were excluded
                                // before, so both groups are reached in turn.
                                SendWrite(SendW.Where(item => item.WriteFlag == WFlag).ToList());
                            }
                        }
                        else
                            SendWrite(SendW);
                    }
                    else
                    {
                        // No priority writes are pending, so the current phase continues.
                        switch (FunctionCode)
                        {
                            case FCodeEnum.ReadBitRegsiter:
                                {
                                    // Read activity uses ReadTimeline or ReadTimeSpan instead of
                                    // WriteTimeSpan; either being recent is enough.
                                    var SubAllR = DeviceItem.SubItems.Where(item => item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout || item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    // A point is due when Read asks for a one-off read or its
                                    // ReadFlag still equals RFlag, meaning it has not been read
                                    // this round; ReturnRead sets ReadFlag to !RFlag after storing
                                    // a value.
                                    var SendR = SubAllR.Where(item => item.SoftElement > 0 && (item.Read || item.ReadFlag == RFlag)).ToList();
                                    if (SendR != null && SendR.Count() > 0)
                                    {
                                        // SendRead covers one element type and one address window
                                        // per call; the remaining points stay due and are taken on
                                        // later cycles.
                                        SendRead(SendR);
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList logitems = new ArrayList();
                                            logitems.Add("Read Stop:");
                                            MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                                        }
                                        // Every due point has been read, so flipping RFlag makes
                                        // all points that were read this round due again for the
                                        // next round.
                                        RFlag = !RFlag;
                                        FunctionCode = FCodeEnum.WriteBitRegsiter;
                                        // Enters the write phase within the same cycle, so a
                                        // pending write goes out without waiting one more
                                        // ScanRate.
                                        goto case FCodeEnum.WriteBitRegsiter;
                                    }
                                }
                                break;
                            case FCodeEnum.WriteBitRegsiter:
                                {
                                    // Same activity window as the priority filter, but any point
                                    // with Write set is sent regardless of WritePriority.
                                    var SubAllW = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    var SendWW = SubAllW.Where(item => item.SoftElement > 0 && item.Write).ToList();
                                    if (SendWW != null && SendWW.Count() > 0)
                                    {
                                        // Same 32-point grouping on WFlag as the priority path.
                                        if (SendWW.Count() > 32)
                                        {
                                            var FSendW = SendWW.Where(item => item.WriteFlag == WFlag).ToList();
                                            if (FSendW.Count > 0)
                                            {
                                                SendWrite(FSendW);
                                            }
                                            else
                                            {
                                                WFlag = !WFlag;
                                                SendWrite(SendWW.Where(item => item.WriteFlag == WFlag).ToList());
                                            }
                                        }
                                        else
                                            SendWrite(SendWW);
                                    }
                                    else
                                    {
                                        // The write phase ends only when no active point has Write
                                        // set.
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList logitems = new ArrayList();
                                            logitems = new ArrayList();
                                            logitems.Add("Write Stop:");
                                            MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                                        }
                                        // No writes are pending: WFlag is flipped so the next
                                        // batch of more than 32 starts from the other group, and
                                        // the next cycle reads again.
                                        WFlag = !WFlag;
                                        FunctionCode = FCodeEnum.ReadBitRegsiter;
                                    }
                                }
                                break;
                            default:
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList logitems = new ArrayList();
                                        logitems = new ArrayList();
                                        logitems.Add("default Stop:");
                                        MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                                    }
                                    // Any other FunctionCode value restarts reading on the next
                                    // cycle; nothing is sent in this one.
                                    FunctionCode = FCodeEnum.ReadBitRegsiter;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps a failed cycle from reaching the loop, which then sleeps and
                // runs the next cycle.
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// 发送读命令
        /// </summary>
        /// <param name="BitNodes"></param>Regsiter点位
        protected void SendRead(List<Node> BitNodes)
        {
            // Builds one read request for the element type of the first node, sends it, and passes
            // a TRUE reply with a description of the requested window to ReturnRead.
            try
            {
                int maxAddr;
                // With an empty list node is null, the next line throws, and the catch only logs
                // it; OperationRW calls this only with a non-empty list.
                Node node = BitNodes.FirstOrDefault();

                SoftElementEnum FirstComCode = node.SoftElement;

                // Only nodes with the same SoftElement as the first node join this request; other
                // element types wait for later cycles.
                var WNodes = BitNodes.Where(ncc => ncc.SoftElement == FirstComCode).ToList();
                int recLenght = 0, minAddr = 0;
                int length;
                // Read returns the framed request and reports the count field, the expected reply
                // length, and the lowest and highest addresses it covers.
                var btSend = Read(WNodes, out length, out recLenght, out minAddr, out maxAddr);

                // Bit elements are those ordered from X to C in SoftElementEnum; anything else is
                // handled here as a word element.
                bool isBit = FirstComCode >= SoftElementEnum.X && FirstComCode <= SoftElementEnum.C;
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                // ComCodes hold the command code as ASCII digits, "44" for bits and "46" for
                // words, which ReturnRead compares with bytes 3 and 4 of the reply.
                netCallBack.ComCodes = isBit ? new byte[] { 0x34, 0x34 } : new byte[] { 0x34, 0x36 };
                netCallBack.Length = length;
                // Sized to the expected reply length from Read, for example 265 bytes for a full
                // 256-bit window.
                netCallBack.buffer = new byte[recLenght];
                // StartItem records the element and lowest address, so ReturnRead can map each
                // reply position back to an address offset.
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.SoftElement = FirstComCode;
                netCallBack.StartItem.AddressNumber = minAddr;

                netCallBack.ItemValues = new List<Node>();
                // Copies only nodes up to maxAddr, the last address that fitted into the window;
                // nodes above it get no value from this reply and remain due.
                foreach (var item in WNodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallBack.ItemValues.Add(new Node() { Address = item.Address, DataType = item.DataType, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, FatekAddress = item.FatekAddress });
                }

                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logitems = new ArrayList();
                    logitems.Add("Send_BR_Start:" + minAddr);
                    logitems.Add("Send_BR_Element:" + FirstComCode.ToString());
                    logitems.Add("Send_BR:" + BitConverter.ToString(btSend).Replace('-', ' '));
                    logitems.Add("Send_BR:" + Encoding.UTF8.GetString(btSend));
                    MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                }

                // A frame is the command text plus four bytes: a leading 0x02, two checksum
                // characters and a trailing 0x03. With a two-digit station and count, 15 bytes
                // means an 11-character command, so a five-character FatekAddress for bits, and 16
                // bytes a six-character one for words. An empty frame from a failed build does not
                // pass either and is only logged.
                if (btSend.Length == (isBit ? 15 : 16))
                {
                    // Blocking round trip; the returned data holds the raw reply frame that
                    // ReturnRead parses.
                    NetCallback<Node> netCallBackReturn = netTcpClient.Send(btSend);
                    //Fatek 每一个寄存器最大是16位
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logitems = new ArrayList();
                        logitems.Add("读取返回状态:" + netCallBackReturn.RetrunCode);
                        MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                    }
                    // Only a TRUE return code is parsed; otherwise the points keep their ReadFlag
                    // and are requested again on a later cycle.
                    if (netCallBackReturn.RetrunCode == RetrunCode.TRUE)
                    {
                        ReturnRead(netCallBack, netCallBackReturn);
                    }
                }
                else { if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1]) { ArrayList logitems = new ArrayList(); logitems.Add(string.Format("Send:指令{0},错误{1}", Encoding.UTF8.GetString(netCallBack.ComCodes), BitConverter.ToString(btSend))); MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR"); } }
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// 返回读取命令
        /// </summary>
        /// <param name="netCallBack"></param>发送包
        /// <param name="netCallBackReturn"></param>接收包
        private void ReturnRead(NetCallback<Node> netCallBack, NetCallback<Node> netCallBackReturn)
        {
            // Checks the reply header and stores decoded values in SubItems. Bytes 3 and 4 must
            // echo the command code, byte 5 is the error digit, data starts at byte 6 and the last
            // three bytes are never read as data, so 9 bytes is the shortest reply accepted.
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    var logitem = BitConverter.ToString((netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data));
                    ArrayList logitems = new ArrayList();
                    logitems.Add("Return:" + logitem);
                    logitems.Add("Return:" + Encoding.UTF8.GetString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data));
                    MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                }
                // A missing or shorter reply is dropped without any change, apart from the verbose
                // log above.
                if (netCallBackReturn.data != null && netCallBackReturn.data.Length >= 9)
                {
                    string ComCode = Encoding.UTF8.GetString(netCallBack.ComCodes);
                    byte[] flag = new byte[2];
                    // Bytes 3 and 4 hold the command code echoed by the device.
                    Array.Copy(netCallBackReturn.data, 3, flag, 0, flag.Length);
                    string rcode = Encoding.UTF8.GetString(flag);
                    // A reply whose code differs from the request is discarded and its points stay
                    // due.
                    if (ComCode == rcode)
                    {
                        int FlagError = 0;
                        if (rcode == "44")
                        {
                            // Each accepted 44 reply stores the current time on the system point
                            // whose NodeId is DevNodeIDEnum.Timestamp, if that point exists, even
                            // when the error digit is not 0.
                            TimeSpan timeSpan = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                            long CurrentTimes = (Int64)timeSpan.TotalMilliseconds;
                            var SystemItem = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                            if (SystemItem != null)
                            {
                                SystemItem.Timestamp = CurrentTimes;
                            }
                            //错误码
                            FlagError = Int32.Parse(((char)netCallBackReturn.data[5]).ToString());
                            // Byte 5 is parsed as one decimal digit; a non-digit makes Int32.Parse
                            // throw into the catch. Only 0 lets values through; any other digit is
                            // logged.
                            if (FlagError == 0)
                            {
                                // Each data byte is one bit, and byte i maps to address
                                // StartItem.AddressNumber + (i - 6): a 13-byte reply with start
                                // address 100 carries bytes 6 to 9 for addresses 100 to 103.
                                for (int i = 6; i < netCallBackReturn.data.Length - 3; i++)
                                {
                                    // Addresses in the window without a requested node, such as
                                    // gaps between points, are skipped.
                                    var Itemsrc = netCallBack.ItemValues.Where(item => item.SoftElement == netCallBack.StartItem.SoftElement && item.AddressNumber == (netCallBack.StartItem.AddressNumber + (i - 6))).FirstOrDefault();
                                    if (Itemsrc != null)
                                    {
                                        // Every SubItem sharing that NodeId is updated, so
                                        // duplicate ids receive the same value.
                                        var itemTemp = DeviceItem.SubItems.Where(item => item.NodeId == Itemsrc.NodeId).Cast<Node>().ToList();
                                        if (itemTemp != null && itemTemp.Count > 0)
                                        {
                                            itemTemp.ForEach(vu =>
                                            {
                                                // A byte equal to 0x31, the ASCII digit 1, gives
                                                // true; any other byte gives false.
                                                vu.Value = netCallBackReturn.data[i] == 0x31 ? true : false;
                                                // ReadFlag = !RFlag takes the point out of the due
                                                // set until RFlag flips, and Read = false clears a
                                                // one-off request.
                                                vu.ReadFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }

                                }
                            }
                            else
                            {
                                ArrayList logitems = new ArrayList();
                                logitems.Add(string.Format("错误标记：{0}", FlagError));
                                MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                            }
                        }
                        else if (rcode == "46")
                        {
                            TimeSpan timeSpan = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                            long CurrentTimes = (Int64)timeSpan.TotalMilliseconds;
                            var SystemItem = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();

                            if (SystemItem != null)
                            {
                                SystemItem.Timestamp = CurrentTimes;
                            }
                            //错误码
                            FlagError = Int32.Parse(((char)netCallBackReturn.data[5]).ToString());
                            if (FlagError == 0)
                            {
                                // Data length is the reply minus 6 header bytes and 3 trailing
                                // bytes; each register is four hex characters, so a length that is
                                // not a positive multiple of 4 is logged as a format error.
                                int valueLength = (netCallBackReturn.data.Length - 9);
                                if (valueLength >= 4 && valueLength % 4 == 0)
                                {
                                    byte[] RValues = new byte[valueLength];
                                    // Each data byte is widened to a char so register digits can
                                    // be joined into strings for hex parsing.
                                    char[] ichars = new char[valueLength];
                                    Array.Copy(netCallBackReturn.data, 6, RValues, 0, RValues.Length);
                                    for (int i = 0; i < RValues.Count(); i++)
                                    {
                                        ichars[i] = (Char)RValues[i];
                                    }
                                    // valueLength now counts registers returned: 16 characters
                                    // give 4.
                                    valueLength = (int)Math.Floor(ichars.Count() / 4.0);

                                    // Selects nodes that start inside the returned registers; a
                                    // 32-bit node starting on the last register is selected but
                                    // then skipped by the 8-character length check.
                                    var ItemArr = netCallBack.ItemValues.Where(item => item.SoftElement == netCallBack.StartItem.SoftElement && item.AddressNumber < (netCallBack.StartItem.AddressNumber + valueLength)).ToArray();
                                    foreach (var RItem in ItemArr)
                                    {
                                        // Offset of the node's first register in the reply; its
                                        // text starts at offset * 4, so address 105 with start 100
                                        // reads characters 20 to 23.
                                        int iStartindex = RItem.AddressNumber - netCallBack.StartItem.AddressNumber;
                                        var itemTemp = DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId).Cast<Node>().ToList();
                                        if (itemTemp != null && itemTemp.Count > 0)
                                        {
                                            if (RItem.DataType == System.TypeCode.Int16)
                                            {
                                                int valuestartindex = iStartindex * 4;
                                                // A node whose characters would fall past the end of
                                                // the reply keeps its old value and stays due.
                                                if (ichars.Length >= valuestartindex + 4)
                                                {
                                                    char[] IValues = new char[4];
                                                    Array.Copy(ichars, valuestartindex, IValues, 0, 4);
                                                    // Parsed as 16-bit two's complement: "FFFF" gives -1
                                                    // and "7FFF" gives 32767.
                                                    short IValue = Convert.ToInt16((String.Join("", IValues)), 16);
                                                    itemTemp.ForEach(vu =>
                                                    {
                                                        vu.Value = IValue;
                                                        vu.ReadFlag = !RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                            }
                                            else if (RItem.DataType == System.TypeCode.UInt16)
                                            {

                                                int valuestartindex = iStartindex * 4;
                                                if (ichars.Length >= valuestartindex + 4)
                                                {
                                                    char[] IValues = new char[4];
                                                    Array.Copy(ichars, valuestartindex, IValues, 0, 4);
                                                    // Same four characters read unsigned: "FFFF" gives
                                                    // 65535.
                                                    ushort IValue = Convert.ToUInt16((String.Join("", IValues)), 16);
                                                    itemTemp.ForEach(vu =>
                                                    {
                                                        vu.Value = IValue;
                                                        vu.ReadFlag = !RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                            }
                                            else if (RItem.DataType == System.TypeCode.Int32)
                                            {
                                                int valuestartindex = iStartindex * 4;
                                                if (ichars.Length >= valuestartindex + 8)
                                                {
                                                    // A 32-bit value spans two registers, with the
                                                    // lower-addressed register holding the low word:
                                                    // characters "5678" then "1234" are reordered to
                                                    // "12345678", which gives 0x12345678.
                                                    char[] IValues = new char[8];
                                                    Array.Copy(ichars, valuestartindex, IValues, 4, 4);
                                                    Array.Copy(ichars, valuestartindex + 4, IValues, 0, 4);
                                                    int IValue = Convert.ToInt32(String.Join("", IValues), 16);
                                                    itemTemp.ForEach(vu =>
                                                    {
                                                        vu.Value = IValue;
                                                        vu.ReadFlag = !RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                            }
                                            else if (RItem.DataType == System.TypeCode.UInt32)
                                            {

                                                int valuestartindex = iStartindex * 4;
                                                if (ichars.Length >= valuestartindex + 8)
                                                {
                                                    char[] IValues = new char[8];
                                                    Array.Copy(ichars, valuestartindex, IValues, 4, 4);
                                                    Array.Copy(ichars, valuestartindex + 4, IValues, 0, 4);
                                                    uint IValue = Convert.ToUInt32(String.Join("", IValues), 16);
                                                    itemTemp.ForEach(vu =>
                                                    {
                                                        vu.Value = IValue;
                                                        vu.ReadFlag = !RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                            }
                                            else if (RItem.DataType == System.TypeCode.Single)
                                            {
                                                int valuestartindex = iStartindex * 4;
                                                if (ichars.Length >= valuestartindex + 8)
                                                {
                                                    char[] IValues = new char[8];
                                                    Array.Copy(ichars, valuestartindex, IValues, 4, 4);
                                                    Array.Copy(ichars, valuestartindex + 4, IValues, 0, 4);
                                                    // Uses the same word order, then reinterprets the 32
                                                    // bits as an IEEE-754 float: "0000" then "3F80"
                                                    // becomes "3F800000", which gives 1.0f.
                                                    uint IValue = uint.Parse(String.Join("", IValues), NumberStyles.AllowHexSpecifier);
                                                    byte[] bytes = BitConverter.GetBytes(IValue);
                                                    float f = BitConverter.ToSingle(bytes, 0);
                                                    itemTemp.ForEach(vu =>
                                                    {
                                                        vu.Value = f;
                                                        vu.ReadFlag = !RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    ArrayList logitems = new ArrayList();
                                    logitems.Add(string.Format("字返回格式错误：{0}", "46"));
                                    MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                                }

                            }
                            else
                            {
                                // This error line goes to the log name ending in Send_BitRegsiter
                                // instead of SR, unlike the bit branch.
                                ArrayList logitems = new ArrayList();
                                logitems.Add(string.Format("错误标记：{0}", FlagError));
                                MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "Send_BitRegsiter");
                            }
                        }
                        else
                        {
                            // SendRead only builds the 44 and 46 codes, so this branch is reached
                            // only if ComCodes holds some other matching code.
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logitems = new ArrayList();
                                logitems.Add(string.Format("返回指令{0} 无效", Encoding.UTF8.GetString(flag)));
                                MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                            }
                        }
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logitems = new ArrayList();
                            logitems.Add(string.Format("Send:指令{0},返回指令{1} 不一至", ComCode, Encoding.UTF8.GetString(flag)));
                            MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// 发送写命令
        /// </summary>
        /// <param name="RegsiterNode"></param>写点位
        protected void SendWrite(List<Node> RegsiterNode)
        {
            // Packs pending writes into one multi-point write request, turning each value into the
            // text the frame carries, sends it, and passes a TRUE reply to ReturnWrite.
            try
            {
                int length;
                int recLenght;
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                // ComCodes hold "49" as ASCII digits, the code ReturnWrite expects to be echoed.
                netCallBack.ComCodes = new byte[] { 0x34, 0x39 };
                netCallBack.StartItem = new Node();
                netCallBack.ItemValues = new List<Node>();
                foreach (var item in RegsiterNode)
                {
                    // Words already queued: Int32, UInt32 and Single count 2; Boolean, Int16 and
                    // UInt16 count 1.
                    int DCountSize = netCallBack.ItemValues.Select(wl => (wl.DataType == System.TypeCode.Int32 || wl.DataType == System.TypeCode.UInt32 || wl.DataType == System.TypeCode.Single) ? 2 : 1).Sum();
                    // The loop stops, instead of skipping, at the first point that would not fit
                    // into 32 words or has another DataType, so later points wait for another
                    // cycle. With 30 words queued an Int32 still fits (30 < 31) and brings the
                    // total to 32.
                    if ((item.DataType == System.TypeCode.Int32 || item.DataType == System.TypeCode.UInt32 || item.DataType == System.TypeCode.Single) && DCountSize >= 31)
                        break;
                    if ((item.DataType == System.TypeCode.Int16 || item.DataType == System.TypeCode.UInt16 || item.DataType == System.TypeCode.Boolean) && DCountSize >= 32)
                        break;
                    if (!(item.DataType == System.TypeCode.Int32 || item.DataType == System.TypeCode.UInt32 || item.DataType == System.TypeCode.Single || item.DataType == System.TypeCode.Int16 || item.DataType == System.TypeCode.UInt16 || item.DataType == System.TypeCode.Boolean))
                        break;
                    // A point is added only when the boxed WriteValue's type name equals
                    // DataType's name; an Int32 value on an Int16 point is passed over without a
                    // log and keeps its Write flag.
                    if (item.WriteValue != null && item.WriteValue.GetType().Name == item.DataType.ToString())
                    {
                        if (item.DataType == System.TypeCode.Boolean)
                        {
                            // Booleans are queued as 1 or 0, which WriteBitRegsiter prints as one
                            // digit.
                            netCallBack.ItemValues.Add(new Node() { Address = item.Address, FatekAddress = item.FatekAddress, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, DataType = item.DataType, Value = ((bool)item.WriteValue) ? 1 : 0, WriteValue = item.WriteValue });
                        }
                        else if (item.DataType == System.TypeCode.Int16)
                        {
                            var IValue = (Int16)item.WriteValue;
                            // Value holds four upper-case hex digits: -1 becomes "FFFF" and 10
                            // becomes "000A".
                            var sendAddress = IValue.ToString(String.Format("X{0}", 4));
                            netCallBack.ItemValues.Add(new Node() { Address = item.Address, FatekAddress = item.FatekAddress, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, DataType = item.DataType, Value = sendAddress, WriteValue = item.WriteValue });
                        }
                        else if (item.DataType == System.TypeCode.UInt16)
                        {
                            var IValue = (UInt16)item.WriteValue;
                            var sendAddress = IValue.ToString(String.Format("X{0}", 4));
                            netCallBack.ItemValues.Add(new Node() { Address = item.Address, FatekAddress = item.FatekAddress, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, DataType = item.DataType, Value = sendAddress, WriteValue = item.WriteValue });
                        }
                        else if (item.DataType == System.TypeCode.Int32)
                        {
                            var IValue = (Int32)item.WriteValue;
                            // Eight hex digits, highest first: 305419896 becomes "12345678".
                            var sendAddressTemp = IValue.ToString(String.Format("X{0}", 8));
                            netCallBack.ItemValues.Add(new Node() { Address = item.Address, FatekAddress = item.FatekAddress, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, DataType = item.DataType, Value = sendAddressTemp, WriteValue = item.WriteValue });
                        }
                        else if (item.DataType == System.TypeCode.UInt32)
                        {
                            var IValue = (UInt32)item.WriteValue;
                            var sendAddressTemp = IValue.ToString(String.Format("X{0}", 8));
                            netCallBack.ItemValues.Add(new Node() { Address = item.Address, FatekAddress = item.FatekAddress, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, DataType = item.DataType, Value = sendAddressTemp, WriteValue = item.WriteValue });
                        }
                        else if (item.DataType == System.TypeCode.Single)
                        {
                            var IValue = (float)item.WriteValue;
                            // The float's IEEE-754 bit pattern is sent as eight hex digits: 1.0f
                            // becomes "3F800000".
                            var sendAddressTemp = BitConverter.ToUInt32(BitConverter.GetBytes(IValue), 0).ToString(String.Format("X{0}", 8));
                            netCallBack.ItemValues.Add(new Node() { Address = item.Address, FatekAddress = item.FatekAddress, AddressNumber = item.AddressNumber, SoftElement = item.SoftElement, NodeId = item.NodeId, DataType = item.DataType, Value = sendAddressTemp, WriteValue = item.WriteValue });
                        }
                    }
                }
                // Nothing is sent when no point qualified.
                if (netCallBack.ItemValues.Count > 0)
                {
                    // Length and expected reply size come from the frame builder; the reply buffer
                    // is sized from the latter.
                    var btSend = WriteBitRegsiter(netCallBack, out length, out recLenght);
                    netCallBack.Length = length;
                    netCallBack.buffer = new byte[recLenght];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logitems = new ArrayList();
                        logitems.Add("Send_W_W:" + BitConverter.ToString(btSend));
                        logitems.Add("Send_W_W:" + Encoding.UTF8.GetString(btSend));
                        MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                    }
                    // Frames under 16 bytes, including the empty one returned on a build error,
                    // are logged instead of sent.
                    if (btSend.Length >= 16)
                    {
                        NetCallback<Node> netCallBackReturn = netTcpClient.Send(btSend);
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logitems = new ArrayList();
                            logitems.Add("写入返回状态:" + netCallBackReturn.RetrunCode);
                            MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                        // A failed round trip leaves Write set on every point, so the same points
                        // are retried on later cycles.
                        if (netCallBackReturn.RetrunCode == RetrunCode.TRUE)
                        {
                            ReturnWrite(netCallBack, netCallBackReturn);
                        }
                    }
                    else { if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1]) { ArrayList logitems = new ArrayList(); logitems.Add(string.Format("Send:指令{0},错误{1}", "49 Byte", BitConverter.ToString(btSend))); MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR"); } }
                }
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// 返回写命令
        /// </summary>
        /// <param name="netCallBack"></param>发送包
        /// <param name="netCallBackReturn"></param>接收包
        private void ReturnWrite(NetCallback<Node> netCallBack, NetCallback<Node> netCallBackReturn)
        {
            // Checks a write reply with the same header layout as ReturnRead and, when the error
            // digit is 0, commits every point that was in the request.
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    var logitem = BitConverter.ToString((netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data));
                    ArrayList logitems = new ArrayList();
                    logitems.Add("Return:" + logitem);
                    logitems.Add("Return:" + Encoding.UTF8.GetString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data));
                    MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                }
                if (netCallBackReturn.data != null && netCallBackReturn.data.Length >= 9)
                {
                    // The request code text, "49" for frames built by SendWrite.
                    string Send = Encoding.UTF8.GetString(netCallBack.ComCodes);
                    byte[] flag = new byte[2];
                    Array.Copy(netCallBackReturn.data, 3, flag, 0, flag.Length);
                    string rcode = Encoding.UTF8.GetString(flag);
                    if (Send == rcode)
                    {
                        int FlagError = 0;
                        if (rcode == "49")
                        {

                            TimeSpan timeSpan = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                            long CurrentTimes = (Int64)timeSpan.TotalMilliseconds;
                            // Accepted 49 replies refresh the Timestamp system point like read
                            // replies do.
                            var SystemItem = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                            if (SystemItem != null)
                            {
                                SystemItem.Timestamp = CurrentTimes;
                            }
                            //错误码
                            FlagError = Int32.Parse(((char)netCallBackReturn.data[5]).ToString());
                            if (FlagError == 0)
                            {
                                // All points in the request are committed together because the
                                // reply holds one error digit for the whole frame.
                                foreach (var Witem in netCallBack.ItemValues)
                                {
                                    var itemTemp = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                    if (itemTemp != null && itemTemp.Count > 0)
                                    {
                                        itemTemp.ForEach(vu =>
                                        {
                                            // WriteFlag = !WFlag moves the point out of the
                                            // current 32-point group, WritePriority 0 removes it
                                            // from the priority path, and Write = false stops
                                            // further sends.
                                            vu.WriteFlag = !WFlag;
                                            vu.WritePriority = 0;
                                            // Value is taken from the sent WriteValue, not read
                                            // back, and stays so until a later read replaces it.
                                            vu.Value = Witem.WriteValue;
                                            vu.Write = false;
                                        });
                                    }
                                }
                            }
                            else
                            {
                                ArrayList logitems = new ArrayList();
                                logitems.Add(string.Format("错误标记：{0}", FlagError));
                                MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                            }
                        }
                        else
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList logitems = new ArrayList();
                                logitems.Add(string.Format("返回指令{0} 无效", Encoding.UTF8.GetString(flag)));
                                MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                            }
                        }
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logitems = new ArrayList();
                            logitems.Add(string.Format("Send:指令{0},返回指令{1} 不一至", Send, Encoding.UTF8.GetString(flag)));
                            MIMETIA.Interface.Log.Log.GetIns().WriteReadmeLog(logitems, MIMETIA.Interface.Log.Log.LogType.Debug, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="RItems"></param>
        /// <param name="ComLength"></param>
        /// <param name="RecLength"></param>
        /// <param name="MinAddr"></param>
        /// <param name="MaxAddr"></param>
        /// <returns></returns>
        private byte[] Read(List<Node> RItems, out int ComLength, out int RecLength, out int MinAddr, out int MaxAddr)
        {
            // Works out one read window starting at the lowest address in RItems and frames it
            // with CheckSumLRC; MinAddr and MaxAddr report which addresses the reply covers.
            try
            {
                byte[] ReadB = new byte[] { };
                Node MinNode = RItems.OrderBy(mna => mna.AddressNumber).FirstOrDefault();
                MinAddr = MinNode.AddressNumber;
                int Len = 1;
                ushort Count = 1;
                string SendCommand = "";
                SoftElementEnum Element = MinNode.SoftElement;
                if (Element >= SoftElementEnum.X && Element <= SoftElementEnum.C)
                {
                    // Bit windows span at most 256 addresses: with a lowest address of 10, nodes
                    // up to 265 are included.
                    Node MaxNode = RItems.Where(mnd => mnd.AddressNumber < MinNode.AddressNumber + 256).OrderBy(mna => mna.AddressNumber).LastOrDefault();
                    MaxAddr = MaxNode.AddressNumber;
                    // Count covers the lowest to the highest included address, gaps included:
                    // nodes at 10, 12 and 40 give 31.
                    Count = (ushort)(MaxNode.AddressNumber - MinNode.AddressNumber + 1);
                    // A full window of 256 is sent with count 0 and expects a 256 + 9 = 265 byte
                    // reply; smaller counts expect Count + 9 bytes.
                    if (Count > 0)
                        Len = Count < 256 ? Count : 0;
                    else
                        Len = 1;
                    RecLength = Len == 0 ? 265 : Len + 9;
                    // Request text: station as two hex digits, command "44", count as two hex
                    // digits, then the lowest node's FatekAddress.
                    SendCommand = DeviceItem.StationNo.ToString("X2") + "44" + Len.ToString("X2") + MinNode.FatekAddress;
                    ReadB = CheckSumLRC(SendCommand);
                }
                else if (Element >= SoftElementEnum.WX && Element <= SoftElementEnum.F)
                {
                    // Word windows take nodes less than 63 registers past the lowest address: with
                    // a lowest address of 0, nodes 0 to 62.
                    var RNodes = RItems.Where(mnd => mnd.AddressNumber < MinNode.AddressNumber + 63).OrderBy(mna => mna.AddressNumber).ToList();
                    Node MaxNode = RNodes.LastOrDefault();
                    MaxAddr = MaxNode.AddressNumber;
                    // A 32-bit last node occupies two registers, so one more is requested: nodes
                    // at 0 and 62 with the last being Int32 give Count 64.
                    if (MaxNode.DataType == System.TypeCode.Int32 || MaxNode.DataType == System.TypeCode.UInt32 || MaxNode.DataType == System.TypeCode.Single)
                        Count = (ushort)(MaxNode.AddressNumber + 1 - MinNode.AddressNumber + 1);
                    else
                        Count = (ushort)(MaxNode.AddressNumber - MinNode.AddressNumber + 1);
                    // Count is capped at 64 registers of four hex characters each, so RecLength is
                    // Len * 4 + 9 and 64 registers expect 265 bytes.
                    if (Count > 0)
                        Len = Count < 64 ? Count : 64;
                    else
                        Len = 1;
                    RecLength = Len * 4 + 9;
                    SendCommand = DeviceItem.StationNo.ToString("X2") + "46" + Len.ToString("X2") + MinNode.FatekAddress;
                    ReadB = CheckSumLRC(SendCommand);
                }
                else
                {
                    // Elements outside both ranges give an empty frame, which SendRead's length
                    // check does not send.
                    MaxAddr = 0;
                    RecLength = 0;
                }
                ComLength = Len;
                return ReadB;
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Run);
                // On failure every out value is zeroed and an empty frame is returned, which the
                // caller's length check does not send.
                ComLength = 0;
                RecLength = 0;
                MinAddr = 0;
                MaxAddr = 0;
                return new byte[] { };
            }
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="netCallBack"></param>
        /// <param name="ComLength"></param>
        /// <param name="RecLength"></param>
        /// <returns></returns>
        private byte[] WriteBitRegsiter(NetCallback<Node> netCallBack, out int ComLength, out int RecLength)
        {
            // Builds the write request: station, command "49", point count, then for each point an
            // optional "D" prefix for 32-bit types, its FatekAddress and its hex or 0/1 value
            // text.
            try
            {
                byte[] WriteB = new byte[] { };
                int Len = 1;
                string SendCommand = "";
                // The count field is the number of points, not words: one Int32 and two Boolean
                // points give "03".
                Len = (UInt16)netCallBack.ItemValues.Count;
                string[] sDatas = new string[netCallBack.ItemValues.Count];
                for (int i = 0; i < sDatas.Count(); i++)
                {
                    sDatas[i] = string.Format("{0}{1}{2}", (netCallBack.ItemValues[i].DataType == System.TypeCode.Int32 || netCallBack.ItemValues[i].DataType == System.TypeCode.UInt32 || netCallBack.ItemValues[i].DataType == System.TypeCode.Single) ? "D" : "", netCallBack.ItemValues[i].FatekAddress, netCallBack.ItemValues[i].Value);
                }

                SendCommand = DeviceItem.StationNo.ToString("X2") + "49" + Len.ToString("X2") + String.Join("", sDatas);

                WriteB = CheckSumLRC(SendCommand);
                ComLength = Len;
                // The expected reply is a 9-byte acknowledgement with no data, the shortest length
                // ReturnWrite accepts.
                RecLength = 9;
                return WriteB;
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Run);
                ComLength = 0;
                RecLength = 0;
                return new byte[] { };
            }
        }

        /// <summary>
        /// LRC校验码
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public byte[] CheckSumLRC(string strValue)
        {
            // Frames ASCII command text: a 0x02 byte, the command bytes, two ASCII hex characters
            // of the checksum, then 0x03. The checksum is the sum of all bytes including the
            // leading 0x02, modulo 256. For "01" the bytes are 02 30 31, their sum 0x63 gives
            // characters "63", and the result is 02 30 31 36 33 03.
            try
            {
                // For the ASCII command text built in this class each character becomes one byte
                // under the default encoding.
                byte[] temp1 = System.Text.Encoding.Default.GetBytes(strValue);
                StringBuilder strb = new StringBuilder();
                //转换成16进制
                for (int i = 0; i < temp1.Length; i++)
                {
                    // Each byte becomes two upper-case hex digits: '0', byte 0x30, gives "30".
                    strb.AppendFormat("{0:X2}", temp1[i]);
                }

                string strValueTemp = strb.ToString();
                char[,] Values;
                // Each row holds the two hex digits of one byte; row 0 is preset to the 0x02 start
                // byte, so rows = bytes + 1.
                Values = new char[strValueTemp.Length / 2 + 1, 2];
                Values[0, 0] = '0';
                Values[0, 1] = '2';
                for (int i = 0; i < strValueTemp.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        // Even positions fill the high digit of row i/2 + 1 and odd positions its
                        // low digit.
                        Values[i / 2 + 1, 0] = strValueTemp[i];
                    }
                    else
                    {
                        Values[i / 2 + 1, 1] = strValueTemp[i];
                    }
                }
                char[,] CheckOut;
                CheckOut = new char[1, 2];
                // True for the two-column array built above.
                if (Values.GetLength(1) == 2) //如果是二维数组
                {
                    String tempNum = "";
                    String lastTempNum = "";  //保存进位信息
                    int total = 0;
                    // Column 1, the low digits, is summed first: its total mod 16 is the
                    // checksum's low digit and total/16 carries into the sum of column 0, whose
                    // total mod 16 is the high digit. Higher carries are dropped, which makes the
                    // result the byte sum modulo 256.
                    for (int j = Values.GetLength(1) - 1; j >= 0; j--)
                    {

                        for (int i = 0; i < Values.GetLength(0); i++)
                        {
                            total += int.Parse(Values[i, j].ToString(), System.Globalization.NumberStyles.HexNumber);
                        }
                        if (j == 1)
                        {
                            tempNum = (total % 16).ToString("X");
                            total = total / 16;
                        }
                        else
                        {
                            lastTempNum = (total % 16).ToString("X");
                        }
                    }
                    // Each string is a single hex digit because both were taken mod 16.
                    CheckOut[0, 0] = lastTempNum.ToCharArray().Last();
                    CheckOut[0, 1] = tempNum.ToCharArray().Last();
                }
                // Output length is rows + 3: one byte per row, then two checksum characters and
                // the end byte.
                byte[] bReturn = new byte[Values.GetLength(0) + 3];
                for (int i = 0; i < Values.GetLength(0); i++)
                {
                    bReturn[i] = System.Convert.ToByte((Values[i, 0].ToString() + Values[i, 1].ToString()), 16);
                }
                var CheckOutTemp = System.Text.Encoding.Default.GetBytes(CheckOut[0, 0].ToString() + CheckOut[0, 1].ToString());
                // index goes 3 then 2, placing the two checksum characters just before the last
                // byte, and the loop stops before the end-byte slot.
                var index = 3;
                foreach (var item in CheckOutTemp)
                {
                    // Formatting as hex and parsing base 16 returns the same byte, so each
                    // checksum character is stored as its ASCII code.
                    bReturn[bReturn.Length - index] = System.Convert.ToByte(item.ToString("X"), 16);
                    index--;
                    if (index == 1)
                        break;
                }
                bReturn[bReturn.Length - 1] = System.Convert.ToByte("03", 16);
                return bReturn;

            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Debug);
                // An empty array on failure makes the callers' frame length checks hold the
                // request back.
                return new byte[] { };
            }
        }


        public void Dispose()
        {
            // Aborts the polling thread only when its state is exactly Running, then disposes the
            // TCP client if one was created; errors are logged.
            try
            {
                if (threadRW != null && threadRW.ThreadState == ThreadState.Running)
                    threadRW.Abort();
                netTcpClient?.Dispose();
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, Log.LogType.Run);
            }

        }
    }

}
