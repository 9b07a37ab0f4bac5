/*
 * Polls a PLC over TCP for one Device. A background thread builds ASCII request frames and sends
 * them through a NetTCPClientEx, and the NetComplete callback parses each reply into the device's
 * SubItems. Each cycle sends pending priority writes first. Otherwise it switches between a read
 * phase (command 44 for bit elements, 46 for word elements) and a write phase (command 49), moving
 * on when a phase has no eligible nodes left. ExecuteCount links the loop and the callback: a
 * reply resets it so the next request goes out at once, and a missing reply lets it grow until a
 * timeout fires.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using System.Collections.Generic;
using static MIMETIA.Interface.Log.Log;
using MIMETIA.Interface;
using MIMETIA.Interface.SubEnum;
using System.Collections;

namespace MIMETIA.Fatek
{
    /// <summary>
    /// Owns one worker thread and one TCP client for a single Device, so each device gets its own
    /// polling loop.
    /// </summary>
    public class OperationNew : IDisposable
    {
        /// <summary>
        /// 设备基类
        /// </summary>
        protected Device DeviceItem;

        /// <summary>
        /// 对象ID
        /// </summary>
        public string ID { get; set; }

        #region NetTcpClient
        /// <summary>
        /// NetTcpClient
        /// </summary>
        protected NetServer netServer;
        /// <summary>
        /// This single client carries every request. Replies arrive through
        /// NetTcpClient_NetComplete, which the constructor subscribes before the worker thread
        /// starts sending.
        /// </summary>
        protected NetTCPClientEx<Node> netTcpClient;
        #endregion

        #region format FATEK FUN
        /// <summary>
        /// FATEK功能码
        /// </summary>
        private FCodeEnum FunctionCode { get; set; }
        #endregion

        #region ThreadRW

        /// <summary>
        /// ThreadRW
        /// </summary>
        private Thread threadRW;
        /// <summary>
        /// Pass marker for reads. A node whose ReadFlag equals RFlag, or whose Read is set, is
        /// still due in the current read pass. A successful reply sets the node's ReadFlag to
        /// !RFlag. RFlag flips once nothing is left, which makes every node due again.
        /// </summary>
        protected bool RFlag { get; set; }
        /// <summary>
        /// Pass marker for writes. It splits more than 32 pending writes into alternating batches
        /// by comparing each node's WriteFlag, which a successful write sets to !WFlag.
        /// </summary>
        protected bool WFlag { get; set; }
        /// <summary>
        /// 执行计次
        /// </summary>
        protected int ExecuteCount { get; set; }
        /// <summary>
        /// 执行超时计次
        /// </summary>
        protected int TimeOutTimes { get; set; }
        #endregion


        #region StackBlock

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="DeviceItem"></param>
        public OperationNew(Device DeviceItem)
        {
            // Nothing is created when DeviceItem is null, so such an instance has no client, no
            // NetServer and no worker. An exception during setup is logged, not thrown.
            try
            {
                this.DeviceItem = DeviceItem;
                if (this.DeviceItem != null)
                {
                    //加载网络
                    netTcpClient = new NetTCPClientEx<Node>();
                    netTcpClient.NetComplete += NetTcpClient_NetComplete;
                    // ID must be set before InitLoadItems, because InitLoadItems writes it into
                    // its startup log line.
                    ID = Guid.NewGuid().ToString();
                    //线程
                    InitLoadItems();
                    // The worker starts at once and loops only while OperationFlag[0] is true. If
                    // that flag is false at this moment, the thread ends immediately and nothing
                    // here starts another one.
                    threadRW = new Thread(new ParameterizedThreadStart(RWBitRegsiterThread));
                    threadRW.Start();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ERROR);
            }
        }

        /// <summary>
        /// 超时超次停止
        /// </summary>
        private void TimeElapsedComplete()
        {
            try
            {
                // OperationFlag[1] is the debug-log switch checked throughout this class. The
                // array length is tested first so that a one-element array does not throw.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    var msg = new ArrayList();
                    msg.Add(string.Format("{0}:超时,{1}", DeviceItem.DeviceNo, FunctionCode.ToString()));
                    Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");
                }
                // TimeOutTimes counts consecutive timeouts since the last request that was
                // actually sent. Once it reaches 6, the client is set back to Enabled, which the
                // loop requires before it will send again.
                if (TimeOutTimes > 5)
                {
                    netTcpClient.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ERROR);
            }
        }

        /// <summary>
        /// 初始化子项
        /// </summary>
        protected void InitLoadItems()
        {
            try
            {
                var msg = new ArrayList();
                msg.Add(string.Format("加载 {0},{1}", ID, DeviceItem.Name));
                Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo);
                // Connection settings are copied from the device into a new NetServer that every
                // later Send uses.
                netServer = new NetServer();
                netServer.RemoteIP = DeviceItem.RemoteIP;
                netServer.RemotePort = DeviceItem.RemotePort;
                netServer.DeviceNo = DeviceItem.DeviceNo;
                // The receive timeout has a floor of 50. A RequestTimeout of 30 gives 50; one of
                // 200 stays 200.
                netServer.ReceiveTimeout = DeviceItem.RequestTimeout > 50 ? DeviceItem.RequestTimeout : 50;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ERROR);
            }
        }
        #endregion

        #region RW
        /// <summary>
        /// 计次读写循环
        /// </summary>
        /// <param name="Value"></param>
        private void RWBitRegsiterThread(object Value)
        {
            try
            {
                // The condition is checked again on every cycle, so clearing OperationFlag[0]
                // stops the worker. An empty flag array also ends it.
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    try
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            var msg = new ArrayList();
                            msg.Add(string.Format("ExecuteCount:{0},&& netTcpClient.Enabled{1},TimeOutTimes{2}", ExecuteCount, netTcpClient.Enabled, TimeOutTimes));
                            Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                        // ExecuteCount is the cycle clock. 0 means ready to send; a positive value
                        // counts ScanRate sleeps since the last send. -1, set by TimeOutStop or by
                        // the timeout branch, becomes 0 after the increment below, so the next
                        // request goes out without sleeping.
                        if (ExecuteCount == 0 && netTcpClient.Enabled)
                        {
                            TimeOutTimes = 0;
                            // A request is sent only while the client is Enabled. Otherwise
                            // ExecuteCount keeps growing until the timeout branch fires, which is
                            // how TimeElapsedComplete can re-enable the client.
                            OperationRW();
                        }
                        else if (ExecuteCount * DeviceItem.ScanRate > DeviceItem.RequestTimeout * 2)
                        {
                            // Reached once the loop has waited more than twice RequestTimeout.
                            // With ScanRate 100 and RequestTimeout 1000, ExecuteCount 21 gives
                            // 2100 > 2000, which is about two seconds of sleeps after the send.
                            TimeOutTimes++;
                            TimeElapsedComplete();
                            // Set to -1 so that the increment below lands on 0 and the next cycle
                            // tries to send immediately.
                            ExecuteCount = -1;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, LogType.ERROR);
                    }
                    ExecuteCount++;
                    // Skipping the sleep when the count has just become 0 lets a finished or
                    // timed-out request be followed at once by the next one.
                    if (ExecuteCount != 0)
                    {
                        Thread.Sleep(DeviceItem.ScanRate);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ERROR);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Chooses and sends at most one request per call. It runs under lockAOperation so it never
        /// overlaps with the reply handler, which changes the same node flags, RFlag, WFlag and
        /// FunctionCode.
        /// </summary>
        private void OperationRW()
        {
            try
            {
                lock (lockAOperation)
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        var msg = new ArrayList();
                        msg.Add("netTcpClient.Enabled:" + netTcpClient.Enabled.ToString());
                        msg.Add("FunctionCode:" + FunctionCode.ToString());
                        Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    // Local time in milliseconds since 1970. The WriteTimeSpan, ReadTimeSpan and
                    // ReadTimeline values of the nodes are compared against it, so they are read
                    // as values on this same clock.
                    System.TimeSpan cha = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                    var CurrentTimes = (long)cha.TotalMilliseconds;

                    #region Get Prior Level Write 优先级写入项
                    // Priority writes are nodes whose WriteTimeSpan lies within the last
                    // DeviceItem.Timeout milliseconds, with a positive SoftElement, Write set and
                    // WritePriority above 0. While any exist, the read/write phase below is not
                    // entered.
                    var WItems = (from item in DeviceItem.SubItems
                                  where item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout
                                  select item).Cast<Node>().ToList();
                    var OperationWItems = (from item in WItems
                                           where (int)item.SoftElement > 0 && item.Write && item.WritePriority > 0
                                           select item).ToList();
                    #endregion
                    if (OperationWItems != null && OperationWItems.Count() > 0)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            var msg = new ArrayList();
                            msg.Add("netTcpClient.Enabled:" + netTcpClient.Enabled.ToString());
                            msg.Add("FunctionCode:" + FunctionCode.ToString());
                            msg.Add("WritePriority:" + OperationWItems.Count());
                            Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                        // More than 32 pending items are sent in batches keyed on WriteFlag ==
                        // WFlag. SendWrite also trims any list to 32 register words.
                        if (OperationWItems.Count() > 32)
                        {
                            var WriteWItems = (from item in OperationWItems
                                           where item.WriteFlag == WFlag
                                           select item).ToList();
                            if (WriteWItems.Count > 0)
                            {
                                SendWrite(WriteWItems);
                            }
                            else
                            {

                                // No node in the current batch is left, so WFlag flips and the
                                // other group is sent in this same call.
                                WFlag = !WFlag;
                                SendWrite((from item in OperationWItems
                                           where item.WriteFlag == WFlag
                                           select item).ToList());
                            }
                        }
                        else
                        {
                            SendWrite(OperationWItems);
                        }
                    }
                    else
                    {
                        // Phase state machine. Reading goes on until no node is due, then falls
                        // through to the write phase within the same call. Writing goes on until
                        // nothing is pending, then returns to reading. FunctionCode is not changed
                        // after a send, so the same phase repeats on the next cycle.
                        switch (FunctionCode)
                        {
                            case FCodeEnum.ReadBitRegsiter:
                                    // Read candidates have a ReadTimeline or ReadTimeSpan no older
                                    // than Timeout milliseconds. The second test is the same as
                                    // ReadTimeSpan >= now - Timeout.
                                    var CodeByBit = (from item in DeviceItem.SubItems
                                                     where item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout
                                                     || !(item.ReadTimeSpan < CurrentTimes - DeviceItem.Timeout)
                                                     select item).Cast<Node>().ToList();
                                    // A node is due when Read is requested or its ReadFlag still
                                    // equals RFlag. Example: RFlag is false and nodes A and B have
                                    // ReadFlag false, so both are due. After their replies set
                                    // ReadFlag to true neither is due, RFlag flips to true, and
                                    // both become due in the next pass.
                                    var Read = (from item in CodeByBit
                                               where (int)item.SoftElement > 0 &&
                                               (item.Read || item.ReadFlag == RFlag)
                                               select item).ToList();
                                    if (Read != null && Read.Count() > 0)
                                    {
                                        //主动调用读
                                        SendRead(Read.ToList());
                                    }
                                    else
                                    {
                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            var msg = new ArrayList();
                                            msg.Add("Read Stop:");
                                            Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                        // Flipping RFlag makes every node read in this pass due
                                        // again the next time reading starts.
                                        RFlag = !RFlag;
                                        FunctionCode = FCodeEnum.WriteBitRegsiter;
                                        // goto lets the write phase run in this same cycle instead
                                        // of spending a cycle with no request.
                                        goto case FCodeEnum.WriteBitRegsiter;
                                    }
                                break;
                            case FCodeEnum.WriteBitRegsiter:
                                // Write candidates have a WriteTimeSpan within Timeout
                                // milliseconds, a positive SoftElement and Write set. A successful
                                // reply clears Write, so a node drops out once it is written.
                                var CodeByWord = (from item in DeviceItem.SubItems
                                                 where item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout
                                                 select item).Cast<Node>().ToList();
                                var Write = (from item in CodeByWord
                                            where (int)item.SoftElement > 0 && item.Write
                                            select item).ToList();
                                if (Write != null && Write.Count() > 0)
                                {
                                    
                                    // Uses the same WriteFlag batching as the priority path above.
                                    if (Write.Count() > 32)
                                    {
                                        var WriteWord = (from item in Write
                                                         where item.WriteFlag == WFlag
                                                         select item).ToList();
                                        if (WriteWord.Count > 0)
                                        {
                                            SendWrite(WriteWord);
                                        }
                                        else
                                        {
                                            WFlag = !WFlag;
                                            SendWrite((from item in Write
                                                       where item.WriteFlag == WFlag
                                                       select item).ToList());
                                        }
                                    }
                                    else
                                    {
                                        SendWrite(Write.ToList());
                                    }
                                }
                                else
                                {
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        var msgw = new ArrayList();
                                        msgw = new ArrayList();
                                        msgw.Add("Write Stop:");
                                        Log.GetIns().WriteReadmeLog(msgw, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                    // With nothing to write, WFlag flips, reading resumes, and
                                    // ExecuteCount becomes -1. The loop therefore issues the first
                                    // read on its next pass without sleeping or waiting for a
                                    // reply.
                                    WFlag = !WFlag;
                                    FunctionCode = FCodeEnum.ReadBitRegsiter;
                                    TimeOutStop(-1);
                                }
                                break;
                            default:
                                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                {
                                    var msgd = new ArrayList();
                                    msgd = new ArrayList();
                                    msgd.Add("default Stop:");
                                    Log.GetIns().WriteReadmeLog(msgd, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                }
                                // Any FunctionCode other than the two phases is reset to reading.
                                // TimeOutStop(-1) is used again because no request was sent that
                                // could bring a reply.
                                FunctionCode = FCodeEnum.ReadBitRegsiter;
                                TimeOutStop(-1);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Builds one bit read (44) or word read (46) for the element of the first node. Element
        /// values 10..15 count as bits here and in Read; 20..30 count as words. An empty list
        /// leaves FirstHeader null, and the exception that follows is logged without sending.
        /// </summary>
        protected void SendRead(List<Node> BitNodes)
        {
            try
            {
                var FirstHeader = BitNodes.FirstOrDefault();
                var FirstComCode = FirstHeader.SoftElement;
                // Only nodes with the same SoftElement as the first one go into the frame, because
                // one frame addresses a single element.
                var SoftElementItems = (from ncc in BitNodes
                                        where ncc.SoftElement == FirstComCode
                                        select ncc).ToList();

                int R_Length, _BYTE, MinAddr, MaxAddr;
                byte[] _R = Read(SoftElementItems, out R_Length, out _BYTE, out MinAddr, out MaxAddr);
                // This must match the bit range tested in Read so that the command code and the
                // expected frame length agree.
                var IsBit = (int)FirstComCode >= 10 && (int)FirstComCode <= 15;
                //初始化NetCallBack
                var netCallBack = new NetCallback<Node>();
                // The stored command code is compared with bytes 3..4 of the reply in
                // NetTcpClient_NetComplete, which uses it to choose how to parse.
                netCallBack.ComCodes = IsBit ? new byte[] { (byte)'4', (byte)'4' } : new byte[] { (byte)'4', (byte)'6' };
                // Length holds the point count written into the frame. The buffer is sized to the
                // reply length that Read expects.
                netCallBack.Length = R_Length;
                netCallBack.buffer = new byte[_BYTE];
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.SoftElement = FirstComCode;
                netCallBack.StartItem.AddressNumber = MinAddr;//使用最小地址作为回显起始地址

                netCallBack.ItemValues = new List<Node>();
                // The callback receives copies limited to addresses up to MaxAddr. It finds the
                // live SubItems again by NodeId.
                foreach (var item in (from ma in SoftElementItems
                                      where ma.AddressNumber <= MaxAddr
                                      select ma).ToList())
                {
                    netCallBack.ItemValues.Add(new Node
                    {
                        Address = item.Address,
                        DataType = item.DataType,
                        AddressNumber = item.AddressNumber,
                        SoftElement = item.SoftElement,
                        NodeId = item.NodeId,
                        FatekAddress = item.FatekAddress
                    });
                }
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    var msg = new ArrayList();
                    msg.Add("netTcpClient.Enabled:" + netTcpClient.Enabled.ToString());
                    msg.Add("Send_BR_Start:" + MinAddr);
                    msg.Add("Send_BR_Element:" + FirstComCode.ToString());

                    msg.Add("Send_BR:" + BitConverter.ToString(_R));
                    msg.Add("Send_BR:" + Encoding.UTF8.GetString(_R));
                    Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }
                // A frame is 1 start byte, 2 station, 2 command, 2 count, the address, 2 checksum
                // and 1 end byte. So 15 bytes for bits or 16 for words means a 5- or 6-character
                // FatekAddress.
                if (_R.Length == (IsBit ? 15 : 16))
                {
                     netTcpClient.Send(netServer, netCallBack, _R, 30, true);
                }
                else
                {
                    // An unsent frame leaves ExecuteCount alone, so the loop waits out its timeout
                    // before trying again. This includes the empty frame produced for an
                    // unsupported element.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        var msg = new ArrayList();
                        msg.Add(string.Format("Send:指令{0},错误{1}", Encoding.UTF8.GetString(netCallBack.ComCodes), BitConverter.ToString(_R)));
                        Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Packs as many nodes as fit into one command 49 frame, in list order, and sends it. The
        /// capacity is 32 register words, where Int32, UInt32 and Single count as two.
        /// </summary>
        protected void SendWrite(List<Node> RegsiterNode)
        {
            try
            {
                int W_Length, W_Byte;
                //初始化NetCallBack
                var netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { (byte)'4', (byte)'9' };
                netCallBack.StartItem = new Node();
                netCallBack.ItemValues = new List<Node>();
                foreach (var item in RegsiterNode)
                {
                    // Sum is the number of words already packed. After one Int32 and three Int16
                    // nodes it is 2 + 3 = 5.
                    var Sum = netCallBack.ItemValues.Select(wl => wl.DataType == TypeCode.Int32 || wl.DataType == TypeCode.UInt32 || wl.DataType == TypeCode.Single ? 2 : 1).Sum();

                    // A 32-bit node needs Sum < 31 so that it ends at or before word 32; a 16-bit
                    // or Boolean node needs Sum < 32. The first node that does not fit ends the
                    // packing even if smaller nodes follow, and a node with any other DataType
                    // ends it as well.
                    if ((item.DataType == TypeCode.Int32 || item.DataType == TypeCode.UInt32 || item.DataType == TypeCode.Single) && Sum < 31 || ((item.DataType == TypeCode.Int16 || item.DataType == TypeCode.UInt16 | item.DataType == TypeCode.Boolean) && Sum < 32))
                    {
                        // The boxed WriteValue must have exactly the runtime type named by
                        // DataType, such as short for Int16 or float for Single. Otherwise the
                        // node is left out of this frame and its Write flag is not cleared by the
                        // reply.
                        if (item.WriteValue != null && item.WriteValue.GetType().Name == item.DataType.ToString())
                        {
                            if (item.DataType == TypeCode.Boolean)
                            {
                                // Booleans are stored as the integer 1 or 0, which becomes the
                                // single character 1 or 0 in the frame text.
                                netCallBack.ItemValues.Add(new Node
                                {
                                    Address = item.Address,
                                    FatekAddress = item.FatekAddress,
                                    AddressNumber = item.AddressNumber,
                                    SoftElement = item.SoftElement,
                                    NodeId = item.NodeId,
                                    DataType = item.DataType,
                                    Value = (bool)item.WriteValue ? 1 : 0,
                                    WriteValue = item.WriteValue
                                });
                            }
                            else if (item.DataType == TypeCode.Int16)
                            {
                                // Signed 16-bit values become four hex digits of their two's
                                // complement: -1 is FFFF and 500 is 01F4.
                                var FValue = ((short)item.WriteValue).ToString(string.Format("X{0}", 4));
                                netCallBack.ItemValues.Add(new Node
                                {
                                    Address = item.Address,
                                    FatekAddress = item.FatekAddress,
                                    AddressNumber = item.AddressNumber,
                                    SoftElement = item.SoftElement,
                                    NodeId = item.NodeId,
                                    DataType = item.DataType,
                                    Value = FValue,
                                    WriteValue=item.WriteValue
                                });
                            }
                            else if (item.DataType == TypeCode.UInt16)
                            {
                                var FValue = ((ushort)item.WriteValue).ToString(string.Format("X{0}", 4));
                                netCallBack.ItemValues.Add(new Node
                                {
                                    Address = item.Address,
                                    FatekAddress = item.FatekAddress,
                                    AddressNumber = item.AddressNumber,
                                    SoftElement = item.SoftElement,
                                    NodeId = item.NodeId,
                                    DataType = item.DataType,
                                    Value = FValue,
                                    WriteValue = item.WriteValue
                                });
                            }
                            else if (item.DataType == TypeCode.Int32)
                            {
                                // 32-bit integers become eight hex digits, so 131073 is 00020001.
                                // WriteBitRegsiter puts D in front of these.
                                var FValue = ((int)item.WriteValue).ToString(string.Format("X{0}", 8));
                                netCallBack.ItemValues.Add(new Node
                                {
                                    Address = item.Address,
                                    FatekAddress = item.FatekAddress,
                                    AddressNumber = item.AddressNumber,
                                    SoftElement = item.SoftElement,
                                    NodeId = item.NodeId,
                                    DataType = item.DataType,
                                    Value = FValue,
                                    WriteValue = item.WriteValue
                                });
                            }
                            else if (item.DataType == TypeCode.UInt32)
                            {
                                var FValue = ((uint)item.WriteValue).ToString(string.Format("X{0}", 8));
                                netCallBack.ItemValues.Add(new Node
                                {
                                    Address = item.Address,
                                    FatekAddress = item.FatekAddress,
                                    AddressNumber = item.AddressNumber,
                                    SoftElement = item.SoftElement,
                                    NodeId = item.NodeId,
                                    DataType = item.DataType,
                                    Value = FValue,
                                    WriteValue = item.WriteValue
                                });
                            }
                            else if (item.DataType == TypeCode.Single)
                            {
                                // Single is sent as its IEEE 754 bit pattern, so 1.0f gives
                                // 0x3F800000 and the text 3F800000. GetBytes and ToUInt32 use the
                                // same byte order, so the bits are unchanged.
                                var FBits = BitConverter.ToUInt32(BitConverter.GetBytes((float)item.WriteValue), 0);
                                var FValue = FBits.ToString(string.Format("X{0}", 8));
                                netCallBack.ItemValues.Add(new Node
                                {
                                    Address = item.Address,
                                    FatekAddress = item.FatekAddress,
                                    AddressNumber = item.AddressNumber,
                                    SoftElement = item.SoftElement,
                                    NodeId = item.NodeId,
                                    DataType = item.DataType,
                                    Value = FValue,
                                    WriteValue = item.WriteValue
                                });
                            }
                        }
                    }
                    else
                        break;
                }
                // When no node passed the checks, nothing is sent. ExecuteCount is then not reset
                // and the loop waits for its timeout.
                if (netCallBack.ItemValues.Count > 0)
                {
                    var _WComd = WriteBitRegsiter(netCallBack, out W_Length, out W_Byte);
                    netCallBack.Length = W_Length;
                    netCallBack.buffer = new byte[W_Byte];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        var msg = new ArrayList();
                        msg.Add("netTcpClient.Enabled:" + netTcpClient.Enabled.ToString());
                        msg.Add("Send_W_W:" + BitConverter.ToString(_WComd));
                        msg.Add("Send_W_W:" + Encoding.UTF8.GetString(_WComd));
                        Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    // The fixed framing around station, command, count and checksum is 10 bytes.
                    // At least 16 bytes therefore means at least six characters of address and
                    // value text.
                    if (_WComd.Length >= 16)
                    {
                        netTcpClient.Send(netServer, netCallBack, _WComd, 30, true);
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            var msg = new ArrayList();
                            msg.Add(string.Format("Send:指令{0},错误{1}", "49 Byte", BitConverter.ToString(_WComd)));
                            Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        /// <summary>
        /// FETEK 读数据
        /// </summary>
        /// <param name="RItems"></param>
        /// <param name="ComLength"></param>
        /// <param name="RecLength"></param>
        /// <param name="MinAddr"></param>
        /// <param name="MaxAddr"></param>
        /// <returns></returns>
        private byte[] Read(List<Node> RItems, out int ComLength, out int RecLength, out int MinAddr, out int MaxAddr)
        {
            // Builds the read frame for nodes of one element. It reports the point count
            // (ComLength), the expected reply length (RecLength) and the address window. An empty
            // RItems makes MinNode null, and the catch then returns zeros and an empty frame.
            try
            {
                byte[] b = new byte[0];
                var MinNode = (from mna in RItems
                               orderby mna.AddressNumber
                               select mna).FirstOrDefault();
                MinAddr = MinNode.AddressNumber;
                int As = 1;
                UInt16 length = 1;
                var tem = "";
                var FirstElement = MinNode.SoftElement;
                // For bit elements the window holds up to 256 consecutive addresses, starting at
                // the lowest one.
                if ((int)FirstElement >= 10 && (int)FirstElement <= 15)
                {
                    var MaxNode = (from mna in RItems
                                   orderby mna.AddressNumber
                                   select mna).Where(mnd => mnd.AddressNumber < MinNode.AddressNumber + 256).LastOrDefault();
                    MaxAddr = MaxNode.AddressNumber;
                    // Example: nodes at 10, 12 and 17 give length 8, As 8, count text 08 and
                    // RecLength 8 + 9 = 17. A node at 266 or above falls outside and waits for a
                    // later frame.
                    length = (UInt16)(MaxNode.AddressNumber - MinNode.AddressNumber + 1);
                    if (length > 0)
                    {
                        if (length >= 256)
                        {
                            // A full 256-point window is written as count 00, and its reply is 256
                            // + 9 = 265 bytes.
                            As = 0;
                        }
                        else
                        {
                            As = length;
                        }
                    }
                    else
                    {
                        As = 1;
                    }
                    // Nine reply bytes surround the data: start, two station, two command, one
                    // error digit, two checksum and end. A bit reply has one character per point.
                    RecLength = As==0? 265: As + 9;
                    tem = string.Format("{0}44{1}{2}", DeviceItem.StationNo.ToString("X2"), As.ToString("X2"), MinNode.FatekAddress);
                    b = CheckSumLRC(tem);
                }
                else if ((int)FirstElement >= 20 && (int)FirstElement <= 30)
                {
                    // For word elements the window is 63 addresses from the lowest, so MaxNode is
                    // the highest node below MinAddr + 63.
                    var Items = (from mna in RItems
                                 where mna.AddressNumber < MinNode.AddressNumber + 63
                                 orderby mna.AddressNumber
                                 select mna).ToList();
                    var MaxNode = Items.LastOrDefault();
                    MaxAddr = MaxNode.AddressNumber;
                    if (MaxNode.DataType == TypeCode.Int32 || MaxNode.DataType == TypeCode.UInt32 || MaxNode.DataType == TypeCode.Single)
                    {
                        // A 32-bit last node takes one more register. With a minimum of 100 and an
                        // Int32 at 103, the count is 103 + 1 - 100 + 1 = 5 registers.
                        length = (UInt16)(MaxNode.AddressNumber + 1 - MinNode.AddressNumber + 1);
                    }
                    else
                    {
                        length = (UInt16)(MaxNode.AddressNumber - MinNode.AddressNumber + 1);
                    }
                    if (length > 0)
                    {
                        // The count can reach at most 64 (62 + 2 when the last node is 32-bit),
                        // which this cap still allows.
                        if (length >= 64)
                        {
                            As = 64;
                        }
                        else
                        {
                            As = length;
                        }
                    }
                    else
                    {
                        As = 1;
                    }
                    // Each register comes back as four hex characters, so 5 registers give 5 * 4 +
                    // 9 = 29 bytes.
                    RecLength = As * 4 + 9;
                    tem = string.Format("{0}46{1}{2}", DeviceItem.StationNo.ToString("X2"), As.ToString("X2"), MinNode.FatekAddress);
                    b = CheckSumLRC(tem);
                }
                else
                {
                    // An unsupported element gives an empty frame with ComLength 1, which
                    // SendRead's length check rejects.
                    MaxAddr = 0;
                    RecLength = 0;
                }

                ComLength = As;
                return b;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ERROR);
                ComLength = 0;
                RecLength = 0;
                MinAddr = 0;
                MaxAddr = 0;
                return new byte[0];
            }
        }

        /// <summary>
        /// FETEK 写BitRegsiter
        /// </summary>
        /// <param name="netCallBack"></param>
        /// <param name="ComLength"></param>
        /// <param name="RecLength"></param>
        /// <returns></returns>
        private byte[] WriteBitRegsiter(NetCallback<Node> netCallBack, out int ComLength, out int RecLength)
        {
            // Joins the packed nodes into one command 49 text: the station as two hex digits, then
            // 49, then the node count as two hex digits. Each node then adds an optional D, its
            // FatekAddress and its Value text.
            try
            {
                byte[] b = new byte[0];
                int As = 1;
                string _rST = "";
                // As is the node count, not the word count. One Int32 and two Int16 nodes give
                // count 03 although they fill four words.
                As = (UInt16)netCallBack.ItemValues.Count;
                string[] _W = new string[netCallBack.ItemValues.Count];
                for (int i = 0; i < _W.Count(); i++)
                {
                    // Example: an Int16 node with value 500 adds its FatekAddress followed by
                    // 01F4. An Int32 node with value 131073 adds D, its FatekAddress and 00020001.
                    _W[i] = string.Format("{0}{1}{2}", netCallBack.ItemValues[i].DataType == TypeCode.Int32 || netCallBack.ItemValues[i].DataType == TypeCode.UInt32 || netCallBack.ItemValues[i].DataType == TypeCode.Single ? "D" : "", netCallBack.ItemValues[i].FatekAddress, netCallBack.ItemValues[i].Value);
                }
                _rST = string.Format("{0}49{1}{2}", DeviceItem.StationNo.ToString("X2"), As.ToString("X2"), string.Join("", _W));
                b = CheckSumLRC(_rST);
                ComLength = As;
                // A write reply carries no data, only the nine framing bytes.
                RecLength = 9;
                return b;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ERROR);
                ComLength = 0;
                RecLength = 0;
                return new byte[0];
            }
        }

        /// <summary>
        /// Frames a command text: puts byte 0x02 in front and appends two ASCII hex checksum
        /// characters and byte 0x03. The checksum is the sum of all bytes, including 0x02, modulo
        /// 256, high digit first. Example: text 01 (bytes 0x30, 0x31) sums with 0x02 to 0x63, so
        /// the frame is 02 30 31 36 33 03.
        /// </summary>
        public byte[] CheckSumLRC(string strValue)
        {
            try
            {
                // Encoding.Default turns the text into bytes; for ASCII text each character gives
                // one byte.
                byte[] strEncoded = System.Text.Encoding.Default.GetBytes(strValue);
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < strEncoded.Length; i++)
                {
                    builder.AppendFormat("{0:X2}", strEncoded[i]);
                }
                string strASC = builder.ToString();
                // Row 0 holds the hex digits 0 and 2 of the start byte. Row k+1 holds the two hex
                // digits of encoded byte k.
                char[,] cSUMArray = new char[strASC.Length / 2 + 1, 2];
                cSUMArray[0, 0] = '0';
                cSUMArray[0, 1] = '2';
                for (int i = 0; i < strASC.Length; i++)
                {
                    if (i % 2 == 0)
                        cSUMArray[i / 2 + 1, 0] = strASC[i];
                    else
                        cSUMArray[i / 2 + 1, 1] = strASC[i];
                }
                char[,] cCRCArray = new char[1, 2];
                if (cSUMArray.GetLength(1) == 2)
                {
                    string xH = "";
                    string xL = "";
                    int a = 0;
                    // The low digits in column 1 are summed first. Their remainder mod 16 is the
                    // low checksum digit, and the quotient carries into the sum of the high digits
                    // in column 0, whose remainder mod 16 is the high digit. Despite the names, xH
                    // gets the low digit and xL the high one. With 0x02, 0x30, 0x31 the low digits
                    // sum to 3 with no carry and the high digits to 6, giving 63.
                    for (int i = cSUMArray.GetLength(1) - 1; i >= 0; i--)
                    {
                        for (int j = 0; j < cSUMArray.GetLength(0); j++)
                            a += int.Parse(cSUMArray[j, i].ToString(), System.Globalization.NumberStyles.HexNumber);
                        if (i == 1)
                        {
                            xH = (a % 16).ToString("X");
                            a = a / 16;
                        }
                        else
                            xL = (a % 16).ToString("X");
                    }
                    cCRCArray[0, 0] = xL.ToCharArray().Last();
                    cCRCArray[0, 1] = xH.ToCharArray().Last();
                }
                #region send Array
                // The three extra slots hold the two checksum characters and the 0x03 end byte.
                byte[] bArray = new byte[cSUMArray.GetLength(0) + 3];
                for (int i = 0; i < cSUMArray.GetLength(0); i++)
                {
                    bArray[i] = Convert.ToByte(cSUMArray[i, 0].ToString() + cSUMArray[i, 1].ToString(), 16);
                }
                byte[] tArray = System.Text.Encoding.Default.GetBytes(cCRCArray[0, 0].ToString() + cCRCArray[0, 1].ToString());

                int next = 3;
                // Formatting with X and parsing in base 16 gives back each byte unchanged. The two
                // ASCII checksum characters go to positions Length-3 and Length-2, and the break
                // stops after the second one.
                foreach (var ba in tArray)
                {
                    bArray[bArray.Length - next] = Convert.ToByte(ba.ToString("X"), 16);
                    next--;
                    if (next == 1)
                        break;
                }
                // The last byte is always 0x03, the end marker.
                bArray[bArray.Length - 1] = Convert.ToByte("03", 16);
                #endregion
                return bArray;
            }
            catch (Exception ex)
            {
                // Any error returns an empty array, which the callers' length checks reject.
                Log.GetIns().WriteErrorLog(ex);
                return new byte[0];
            }
        }

        /// <summary>
        /// Makes OperationRW and NetTcpClient_NetComplete run one at a time. ExecuteCount is
        /// changed outside this lock by the worker loop and by TimeOutStop.
        /// </summary>
        protected object lockAOperation = new object();

        /// <summary>
        /// NetTcpClient 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="netCallback"></param>
        /// <param name="data"></param>
        /// <param name="SendData"></param>
        /// <param name="Error"></param>
        private void NetTcpClient_NetComplete(object sender, NetCallback<Node> netCallback, Byte[] data, Byte[] SendData, bool Error)
        {
            // Handles the reply or error for a request sent by SendRead or SendWrite and writes
            // the results into DeviceItem.SubItems.
            try
            {
                lock (lockAOperation)
                {
                    // On Error, ExecuteCount becomes -1, so the loop goes straight to its next
                    // request instead of waiting for the timeout.
                    if (Error)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            var temp_str = BitConverter.ToString(data);
                            var msg = new ArrayList();
                            msg.Add("Return:Error");
                            Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                        TimeOutStop(-1);
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            var temp_str = BitConverter.ToString(data);
                            var msg = new ArrayList();
                            msg.Add("Return:" + temp_str);
                            msg.Add("Return:" + Encoding.UTF8.GetString(data));
                            Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                        // A reply holds a start byte, two station characters, the command at
                        // offsets 3..4, an error digit at 5, the payload from 6, two checksum
                        // characters and an end byte. Replies shorter than nine bytes are ignored,
                        // and the loop waits for its timeout.
                        if (data.Length >= 9)
                        {

                            var cc = System.Text.Encoding.UTF8.GetString(netCallback.ComCodes);
                            var com = new byte[2];
                            Array.Copy(data, 3, com, 0, com.Length);
                            var ccb = Encoding.UTF8.GetString(com);

                            // A reply whose command differs from the one sent is not parsed, but
                            // ExecuteCount is still reset below.
                            if (cc == ccb)
                            {
                                System.TimeSpan cha = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                                var CurrentTimes = (long)cha.TotalMilliseconds;
                                int s = 0;
                                if (ccb == "44")
                                {
                                    // Every matched reply refreshes the Timestamp of the device's
                                    // system node whose NodeId is Timestamp.
                                    var firstH = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                                    if (firstH != null)
                                    {
                                        firstH.Timestamp = CurrentTimes;
                                    }
                                    // data[5] must be a decimal digit. 0 means success and any
                                    // other digit is logged. A non-digit throws, the outer catch
                                    // logs it, and the loop then waits for its timeout.
                                    s = int.Parse(Convert.ToChar(data[5]).ToString());
                                    if (s == 0)
                                    {
                                        // The bit payload has one character per point, where '1'
                                        // means on. Payload byte i belongs to address
                                        // StartItem.AddressNumber + (i - 6); with start 10, the
                                        // byte at index 8 is address 12. Addresses without a node
                                        // in ItemValues are skipped.
                                        for (int i = 6; i < data.Length - 3; i++)
                                        {
                                            var Itemsrc = netCallback.ItemValues.Where(item => item.SoftElement == netCallback.StartItem.SoftElement && item.AddressNumber == netCallback.StartItem.AddressNumber + (i - 6)).FirstOrDefault();
                                            if (Itemsrc != null)
                                            {
                                                var Items = (from item in DeviceItem.SubItems
                                                             where item.NodeId == Itemsrc.NodeId
                                                             select item).Cast<Node>().ToList();
                                                if (Items != null && Items.Count > 0)
                                                {
                                                    // Every SubItem sharing the NodeId is updated.
                                                    // ReadFlag = !RFlag marks it as done for this read
                                                    // pass, and Read is cleared.
                                                    Items.ForEach(vu =>
                                                    {
                                                        vu.Value = data[i] == (byte)'1';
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
                                        var msg = new ArrayList();
                                        msg.Add(string.Format("错误标记：{0}", ccb));
                                        Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                                else if (ccb == "46")
                                {
                                    // Word replies refresh the same system Timestamp node as bit
                                    // replies.
                                    var firstL = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                                    if (firstL != null)
                                    {
                                        firstL.Timestamp = CurrentTimes;
                                    }
                                    s = int.Parse(Convert.ToChar(data[5]).ToString());
                                    if (s == 0)
                                    {
                                        // The word payload must be a whole number of
                                        // four-character registers. Cnt registers then cover
                                        // StartItem.AddressNumber through StartItem.AddressNumber
                                        // + Cnt - 1.
                                        var valueLength = data.Length - 9;
                                        if (valueLength >= 4 && valueLength % 4 == 0)
                                        {
                                            byte[] m_value = new byte[valueLength];
                                            char[] c_value = new char[valueLength];

                                            Array.Copy(data, 6, m_value, 0, m_value.Length);
                                            for (int i = 0; i < m_value.Count(); i++)
                                            {
                                                c_value[i] = Convert.ToChar(m_value[i]);
                                            }
                                            // Cnt is the number of registers returned; with 29
                                            // reply bytes the payload is 20 characters, so Cnt is
                                            // 5.
                                            var Cnt = (int)Math.Floor(c_value.Count() / 4d);

                                            var Items = from item in netCallback.ItemValues
                                                        where item.SoftElement == netCallback.StartItem.SoftElement
                                                        && item.AddressNumber < netCallback.StartItem.AddressNumber + Cnt
                                                        select item;
                                            foreach (var RItem in Items.ToArray())
                                            {
                                                //桥接
                                                var CurrentAddr = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                                // The offset from the start address times four gives
                                                // the character position. With start 100, a node at
                                                // 102 reads characters 8..11.
                                                var drItems = (from item in DeviceItem.SubItems
                                                               where item.NodeId == RItem.NodeId
                                                               select item).Cast<Node>().ToList();
                                                if (drItems != null && drItems.Count > 0)
                                                {
                                                    if (RItem.DataType == TypeCode.Int16)
                                                    {
                                                        var next = CurrentAddr * 4;
                                                        if (c_value.Length >= next + 4)
                                                        {
                                                            char[] bv = new char[4];
                                                            Array.Copy(c_value, next, bv, 0, 4);
                                                            // Convert.ToInt16 in base 16 reads the four digits
                                                            // as two's complement, so FFFF gives -1.
                                                            var IValue = Convert.ToInt16(string.Join("", bv), 16);
                                                            drItems.ForEach(vu =>
                                                            {
                                                                vu.Value = IValue;
                                                                vu.ReadFlag = !RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            });
                                                        }
                                                    }
                                                    else if (RItem.DataType == TypeCode.UInt16)
                                                    {
                                                        var next = CurrentAddr * 4;
                                                        if (c_value.Length >= next + 4)
                                                        {
                                                            char[] bv = new char[4];
                                                            Array.Copy(c_value, next, bv, 0, 4);
                                                            var IValue = Convert.ToUInt16(string.Join("", bv), 16);
                                                            drItems.ForEach(vu =>
                                                            {
                                                                vu.Value = IValue;
                                                                vu.ReadFlag = !RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            });
                                                        }
                                                    }
                                                    else if (RItem.DataType == TypeCode.Int32)
                                                    {
                                                        var next = CurrentAddr * 4;
                                                        if (c_value.Length >= next + 8)
                                                        {
                                                            // A 32-bit value takes two registers, with the
                                                            // second one as the high word. Registers 0001 then
                                                            // 0002 give 00020001, which is 131073. A value that
                                                            // would run past the payload is skipped.
                                                            char[] bv = new char[8];
                                                            Array.Copy(c_value, next, bv, 4, 4);
                                                            Array.Copy(c_value, next + 4, bv, 0, 4);
                                                            var IValue = Convert.ToInt32(string.Join("", bv), 16);
                                                            drItems.ForEach(vu =>
                                                            {
                                                                vu.Value = IValue;
                                                                vu.ReadFlag = !RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            });
                                                        }
                                                    }
                                                    else if (RItem.DataType == TypeCode.UInt32)
                                                    {
                                                        var next = CurrentAddr * 4;
                                                        if (c_value.Length >= next + 8)
                                                        {
                                                            char[] bv = new char[8];
                                                            Array.Copy(c_value, next, bv, 4, 4);
                                                            Array.Copy(c_value, next + 4, bv, 0, 4);
                                                            var IValue = Convert.ToUInt32(string.Join("", bv), 16);
                                                            drItems.ForEach(vu =>
                                                            {
                                                                vu.Value = IValue;
                                                                vu.ReadFlag = !RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            });
                                                        }
                                                    }
                                                    else if (RItem.DataType == TypeCode.Single)
                                                    {
                                                        var next = CurrentAddr * 4;
                                                        if (c_value.Length >= next + 8)
                                                        {
                                                            char[] bv = new char[8];
                                                            Array.Copy(c_value, next, bv, 4, 4);
                                                            Array.Copy(c_value, next + 4, bv, 0, 4);
                                                            // Uses the same word order, then the bits are read
                                                            // as a float. Registers 0000 then 3F80 give
                                                            // 0x3F800000, which is 1.0.
                                                            var IValue = uint.Parse(string.Join("", bv), System.Globalization.NumberStyles.AllowHexSpecifier);
                                                            Byte[] byteString = BitConverter.GetBytes(IValue);
                                                            Single f = BitConverter.ToSingle(byteString, 0);

                                                            drItems.ForEach(vu =>
                                                            {
                                                                vu.Value = f;
                                                                vu.ReadFlag = !RFlag; ;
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
                                            var msg = new ArrayList();
                                            msg.Add(string.Format("字返回格式错误：{0}", ccb));
                                            Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                        }
                                    }
                                    else
                                    {
                                        var msg = new ArrayList();
                                        msg.Add(string.Format("错误标记：{0}", s));
                                        Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send_BitRegsiter");
                                    }
                                }
                                else if (ccb == "49")
                                {
                                    // Write replies also refresh the system Timestamp node.
                                    var secondW = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                                    if (secondW != null)
                                    {
                                        secondW.Timestamp = CurrentTimes;
                                    }
                                    s = int.Parse(Convert.ToChar(data[5]).ToString());
                                    if (s == 0)
                                    {
                                        // On write success, each packed node's SubItems take
                                        // WriteValue as their Value, because the reply carries no
                                        // data. Write and WritePriority are cleared and WriteFlag
                                        // becomes !WFlag.
                                        foreach (var Witem in netCallback.ItemValues)
                                        {
                                            var Items = (from item in DeviceItem.SubItems
                                                         where item.NodeId == Witem.NodeId
                                                         select item).Cast<Node>().ToList();
                                            if (Items != null && Items.Count > 0)
                                            {
                                                Items.ForEach(vu =>
                                                {
                                                    vu.WriteFlag = !WFlag;
                                                    vu.WritePriority = 0;
                                                    vu.Value = Witem.WriteValue;
                                                    vu.Write = false;
                                                });
                                            }
                                        }
                                    }
                                    else
                                    {
                                        var msg = new ArrayList();
                                        msg.Add(string.Format("错误标记：{0}", s));
                                        Log.GetIns().WriteReadmeLog(msg, LogType.DEBUG, DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                                    }
                                }
                            }
                            // Any reply of nine bytes or more lets the loop send the next request
                            // at once, whether or not its command matched and whether or not its
                            // error digit was 0.
                            TimeOutStop(-1);
                        }
                        netCallback.Dispose();
                    }
                }



            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }


        /// <summary>
        /// Sets the worker's cycle counter. Callers pass -1 so that the loop's next increment makes
        /// it 0 and sends the next request without a sleep.
        /// </summary>
        protected void TimeOutStop(int Times = 0)
        {
            ExecuteCount = Times;
        }

        /// <summary>
        /// Diposse..
        /// </summary>
        public void Dispose()
        {
            // The worker is aborted only when its ThreadState is exactly Running. While it is
            // inside Thread.Sleep it reports WaitSleepJoin and keeps looping until
            // OperationFlag[0] turns false. The client is disposed in either case.
            try
            {
                if (threadRW != null && threadRW.ThreadState == System.Threading.ThreadState.Running)
                {
                    threadRW.Abort();
                }
                netTcpClient?.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.ERROR);
            }
        }
    }
}
