/*
 * Polls and writes a PLC over TCP with ASCII frames, using four background threads: one for bit
 * reads, one for register reads, one for bit writes and one for register writes. Each thread picks
 * pending Node entries from DeviceItem.SubItems, builds a frame and sends it on that channel's own
 * NetTCPClient. A channel's DuFunction timer is the gate: its Operation method works only while
 * the timer is not enabled and starts it before selecting nodes. The matching NetComplete handler
 * stops the timer once a reply echoes the expected command. Each handler takes its channel's lock,
 * updates every SubItems node sharing a NodeId, refreshes the device timestamp node, and flips
 * Flag when a sweep finishes. OperationFlag[0] keeps the threads running; OperationFlag[1] turns
 * on debug logging.
 */
using System;
using System.Collections;
using System.Text;
using System.Linq;
using MIMETIA.Interface.NetWork;
using System.Collections.Generic;
using System.Threading;
using MIMETIA.Interface.Log;
using MIMETIA.Interface;
using MIMETIA.Interface.SubEnum;

namespace MIMETIA.Fatek
{
    /// <summary>
    /// 富士操作类
    /// </summary>
    public class OperationOLD:IDisposable
    {
        //富士采集的设备
        protected Device DeviceItem;
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        //远程IP
        protected NetServer netServer;
        //锁定操作对象
        protected object lockAOperation = new object();
        //锁定读位对象
        protected object lockReadBit = new object();
        //锁定读字对象
        protected object lockReadRegsiter = new object();
        //锁定写位对象
        protected object lockWriteBit = new object();
        //锁定写字对象
        protected object lockWriteRegsiter = new object();
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
        //操作定时器
        DuFunction duOperation = null;
        //读Bit定时器
        DuFunction duReadBit = null;
        //读字定时器
        DuFunction duReadRegsiter = null;
        //写Bit定时器
        DuFunction duWriteBit = null;
        //写字定时器
        DuFunction duWriteRegsiter = null;
        //tcp客户端对象
        protected NetTCPClient<Node> netTcpClientReadBit;
        /// <summary>
        /// Each channel has its own client, so a read and a write can be outstanding together and
        /// each reply reaches only its own NetComplete handler.
        /// </summary>
        protected NetTCPClient<Node> netTcpClientReadRegsiter;
        protected NetTCPClient<Node> netTcpClientWriteBit;
        protected NetTCPClient<Node> netTcpClientWriteRegsiter;
        //超时时间
        private readonly int TimeOut = 2000;
        //线程分配
        Thread threadReadBit;
        /// <summary>
        /// There is one polling thread per channel. All four run the same loop shape on
        /// OperationFlag[0] and are created only in the constructor.
        /// </summary>
        Thread threadReadRegsiter;
        Thread threadWriteBit;
        Thread threadWriteRegsiter;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="DeviceItem">富士对象</param>
        public OperationOLD(Device DeviceItem)
        {
            // Everything below needs a non-null device. With a null device no timer, client or
            // thread is created and ID stays null, which is why Dispose checks each reference
            // before using it.
            try
            {
                this.DeviceItem = DeviceItem;
                if (this.DeviceItem != null)
                {
                    //已完成初始化
                    duReadBit = new DuFunction("ReadBit", FCodeEnum.ReadBitRegsiter, 500);
                    // Each timer's elapsed event only writes a debug log. What actually gates a
                    // channel is the timer's Enabled state, which the Operation methods check.
                    duReadBit.TimeElapsedComplete += DuReadBit_TimeElapsedComplete;
                    duReadRegsiter = new DuFunction("ReadRegsiter", FCodeEnum.ReadBitRegsiter, 500);
                    duReadRegsiter.TimeElapsedComplete += DuReadRegsiter_TimeElapsedComplete;
                    duWriteBit = new DuFunction("WriteBit", FCodeEnum.WriteBitRegsiter, 500);
                    duWriteBit.TimeElapsedComplete += DuWriteBit_TimeElapsedComplete;
                    duWriteRegsiter = new DuFunction("WriteRegsiter", FCodeEnum.WriteBitRegsiter, 500);
                    duWriteRegsiter.TimeElapsedComplete += DuWriteRegsiter_TimeElapsedComplete;
                    //初始化TCP
                    netTcpClientReadBit = new NetTCPClient<Node>();
                    // Each completion handler is attached here, before any thread exists, so no
                    // reply can arrive without a handler.
                    netTcpClientReadBit.NetComplete += NetTcpClientReadBit_NetComplete;
                    netTcpClientReadRegsiter = new NetTCPClient<Node>();
                    netTcpClientReadRegsiter.NetComplete += NetTcpClientReadRegsiter_NetComplete;
                    netTcpClientWriteBit = new NetTCPClient<Node>();
                    netTcpClientWriteBit.NetComplete += NetTcpClientWriteBit_NetComplete;
                    netTcpClientWriteRegsiter = new NetTCPClient<Node>();
                    netTcpClientWriteRegsiter.NetComplete += NetTcpClientWriteRegsiter_NetComplete;
                    //生成不重复ID
                    ID = Guid.NewGuid().ToString();
                    //加载子节点
                    InitLoadItems();
                    //添加线程
                    threadReadBit = new Thread(ReadBitThread);
                    // ID is assigned and InitLoadItems has built netServer before this point. The
                    // threads pass netServer to every Send, and InitLoadItems logs the ID, so
                    // starting the threads earlier could send with a null endpoint.
                    threadReadBit.Start();
                    threadReadRegsiter = new Thread(ReadRegsiterThread);
                    threadReadRegsiter.Start();
                    threadWriteBit = new Thread(WriteBitThread);
                    threadWriteBit.Start();
                    threadWriteRegsiter = new Thread(WriteRegsiterThread);
                    threadWriteRegsiter.Start();
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
        }
        /// <summary>
        /// 写字倒计时处理完毕
        /// </summary>
        private void DuWriteRegsiter_TimeElapsedComplete(string duName)
        {
            // The handler only logs, and only when OperationFlag has a second entry that is true.
            // It neither stops the timer nor touches any node, so pending register writes keep
            // their Write flag.
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logs = new ArrayList();
                    logs.Add(string.Format("{0}:超时", duName));
                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "TimeOut");
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
        }
        /// <summary>
        /// 写位倒计时处理完毕
        /// </summary>
        private void DuWriteBit_TimeElapsedComplete(string duName)
        {
            // This is the same debug-only timeout log for the bit-write timer. The Count() check
            // keeps a one-element OperationFlag from throwing on index 1.
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logs = new ArrayList();
                    logs.Add(string.Format("{0}:超时", duName));
                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "TimeOut");
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
        }
        /// <summary>
        /// 读字倒计时处理完毕
        /// </summary>
        private void DuReadRegsiter_TimeElapsedComplete(string duName)
        {
            // When debug logging is on, the register-read timeout is logged. Register nodes keep
            // their ReadFlag, so they are selected again once the timer is no longer enabled.
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logs = new ArrayList();
                    logs.Add(string.Format("{0}:超时", duName));
                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "TimeOut");
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
        }
        /// <summary>
        /// 读BIT倒计时处理完毕
        /// </summary>
        private void DuReadBit_TimeElapsedComplete(string duName)
        {
            // This handles the bit-read timer. All four handlers write to the same log name: the
            // device name with TimeOut appended.
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logs = new ArrayList();
                    logs.Add(string.Format("{0}:超时", duName));
                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "TimeOut");
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
        }
        /// <summary>
        /// 初始化加载
        /// </summary>
        protected void InitLoadItems()
        {
            // Builds the one netServer endpoint shared by all four clients from the device's
            // remote IP, port and device number. It is called only once, from the constructor,
            // after ID is set.
            try
            {
                ArrayList logs = new ArrayList();
                logs.Add(string.Format("加载 {0},{1}", ID,DeviceItem.Name));
                Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name);
                //初始化服务器
                netServer = new NetServer();
                netServer.RemoteIP = DeviceItem.RemoteIP;
                netServer.RemotePort = DeviceItem.RemotePort;
                netServer.DeviceNo = DeviceItem.DeviceNo;
                // ReceiveTimeout is fixed at 300. It is set separately from the 2000 TimeOut
                // window used for node selection and from the 500 passed to each DuFunction.
                netServer.ReceiveTimeout = 300;
            }
            catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
        }
        /// <summary>
        /// 读类型1，线程方法
        /// </summary>
        private void ReadBitThread(object Value)
        {
            try
            {
                // The flag is re-read on every pass, so clearing OperationFlag[0] ends the loop
                // after the current call and sleep. An empty OperationFlag ends it at once.
                while (DeviceItem.OperationFlag.Count()>0&& DeviceItem.OperationFlag[0])
                {                    
                    // The inner catch keeps one failed pass from ending the thread: the exception
                    // is logged and polling carries on.
                    try { OperationReadBit(); }catch(Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
                 
                    // While a request is outstanding, each pass returns almost at once because the
                    // timer is enabled, so this sleep sets how often the gate is checked.
                    Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
            finally { }
        }
        /// <summary>
        /// 读类型2，线程方法
        /// </summary>
        private void ReadRegsiterThread(object Value)
        {
            try
            {
                // This is the register-read loop, under the same run flag as the other three
                // threads.
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    // If OperationReadRegsiter throws, the error is logged and the loop continues.
                    try { OperationReadRegsiter(); }catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
                    Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
            finally { }
        }
        /// <summary>
        /// 写类型1，线程方法
        /// </summary>
        private void WriteBitThread(object Value)
        {
            try
            {
                // The bit-write loop stops on the same OperationFlag[0] check as the read loops.
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    // A failure inside OperationWriteBit is logged without stopping the thread.
                    try { OperationWriteBit(); }catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
               
                    Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
            finally { }
        }
        /// <summary>
        /// 写类型2，线程方法
        /// </summary>
        private void WriteRegsiterThread(object Value)
        {
            try
            {
                // This is the register-write loop; clearing OperationFlag[0] ends it like the
                // others.
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    // A failure inside OperationWriteRegsiter is logged and the next pass runs
                    // after the sleep.
                    try { OperationWriteRegsiter(); }catch (Exception ex) { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
                    Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            { Log.GetIns().WriteErrorLog(ex, Log.LogType.Hide); }
            finally { }
        }
        /// <summary>
        /// 具体操作读Bit
        /// </summary>
        private void OperationReadBit()
        {
            // Selects the bit nodes due for reading and sends one read request for them, but only
            // when no bit read is outstanding.
            try
            {
                // lockReadBit is shared with NetTcpClientReadBit_NetComplete, so node selection
                // never runs while a bit-read reply is being applied to the same nodes.
                lock (lockReadBit)
                {
                    //设置定时器
                    if (!duReadBit.timersTimer.Enabled)
                    {
                        // Starting the timer before selecting marks the channel busy. If no node
                        // qualifies, it is stopped again below; otherwise it stays enabled until
                        // the reply handler calls Stop.
                        duReadBit.Start();
                        //获取时间偏移量 
                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        // This is milliseconds since 1970 taken from local DateTime.Now, not UTC.
                        // The reply handlers write Timestamp with the same formula, so the values
                        // agree with each other.
                        long CurrentTimes = (long)ts.TotalMilliseconds;
                        //Where读位未读取典型性超时器过滤，Cast转换类型，ToList然后转成结果集
                        List<Node> NodesTimeOutFilter = DeviceItem.SubItems.Where(item => item.ReadTimeline >= CurrentTimes - TimeOut || (item.ReadTimeline < CurrentTimes - TimeOut && item.ReadTimeSpan >= CurrentTimes - TimeOut)).Cast<Node>().ToList();
                        //Where软元件类型过滤，Cast转换类型，ToList转成结果集
                        List<Node> NodesElement = NodesTimeOutFilter.Where(item => ((int)item.SoftElement >= 10 && (int)item.SoftElement <= 15) && (item.Read || item.ReadFlag == duReadBit.Flag)).ToList();
                        // A node qualifies when ReadTimeline or ReadTimeSpan lies within the last
                        // TimeOut (2000) ms, its SoftElement value is 10 to 15, and Read is set or
                        // ReadFlag still equals duReadBit.Flag. Example: at now 1,000,000 the
                        // cutoff is 998,000. ReadTimeline 990,000 with ReadTimeSpan 999,000
                        // qualifies; both at 990,000 do not.
                        if (NodesElement != null && NodesElement.Count() > 0)
                        {
                            // Each pass sends one group. When nothing qualifies, the else branch
                            // stops the timer and flips Flag, which makes nodes already marked
                            // !Flag by replies eligible again. Example: with Flag false, A and B
                            // read in turn get ReadFlag true. The next pass finds none, Flag
                            // becomes true, and both match again.
                            SendReadBit(NodesElement);
                        }
                        else { duReadBit.Stop(); duReadBit.Flag = !duReadBit.Flag; }
                    }
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
        }
        /// <summary>
        /// 具体操作读Regsiter
        /// </summary>
        private void OperationReadRegsiter()
        {
            // Mirrors OperationReadBit for register nodes (SoftElement 10 to 15 becomes 20 to 30),
            // with duReadRegsiter's Flag and timer.
            try
            {
                // lockReadRegsiter is shared with the register-read reply handler, so selection
                // and decoding never overlap.
                lock (lockReadRegsiter)
                {
                    //设置定时器
                    if (!duReadRegsiter.timersTimer.Enabled)
                    {
                        // The timer marks a register read as in flight until
                        // NetTcpClientReadRegsiter_NetComplete stops it, or until the else branch
                        // below finds nothing to read.
                        duReadRegsiter.Start();
                        //获取时间偏移量 
                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        // The time source is the same as in the bit path, so the 2000 window means
                        // the same here.
                        long CurrentTimes = (long)ts.TotalMilliseconds;
                        //Where读位未读取典型性超时器过滤，Cast转换类型，ToList然后转成结果集
                        List<Node> NodesTimeOutFilter = DeviceItem.SubItems.Where(item => item.ReadTimeline >= CurrentTimes - TimeOut || (item.ReadTimeline < CurrentTimes - TimeOut && item.ReadTimeSpan >= CurrentTimes - TimeOut)).Cast<Node>().ToList();
                        //Where软元件类型过滤，Cast转换类型，ToList转成结果集
                        List<Node> NodesElement = NodesTimeOutFilter.Where(item => ((int)item.SoftElement >= 20 && (int)item.SoftElement <= 30) && (item.Read || item.ReadFlag == duReadRegsiter.Flag)).ToList();
                        // The same time filter and flag rule as the bit channel apply. Read then
                        // limits one request to the first node's SoftElement and a window of 63
                        // addresses from the lowest one.
                        if (NodesElement != null && NodesElement.Count() > 0)
                        {
                            // Nodes left outside the request keep their ReadFlag and are picked up
                            // by later passes. When none remain, Flag flips and the sweep starts
                            // over.
                            SendReadRegsiter(NodesElement);
                        }
                        else { duReadRegsiter.Stop(); duReadRegsiter.Flag = !duReadRegsiter.Flag; }
                    }
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
        }
        /// <summary>
        /// 具体操作写Bit
        /// </summary>
        private void OperationWriteBit()
        {
            // Selects pending bit writes and sends at most one write frame per pass, rotating
            // through large backlogs with duWriteBit.Flag.
            try
            {
                // lockWriteBit is the same lock the bit-write reply handler takes before it clears
                // Write on the nodes it confirms.
                lock (lockWriteBit)
                {
                    //设置定时器
                    if (!duWriteBit.timersTimer.Enabled)
                    {
                        // The timer stays enabled after a send until
                        // NetTcpClientWriteBit_NetComplete calls Stop, so no second write frame is
                        // built meanwhile.
                        duWriteBit.Start();
                        //获取时间偏移量 
                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        // Only WriteTimeSpan is compared with this value. A write request whose
                        // WriteTimeSpan is older than 2000 ms drops out even while Write is still
                        // set.
                        long CurrentTimes = (long)ts.TotalMilliseconds;
                        //Where读位未读取典型性超时器过滤，Cast转换类型，ToList然后转成结果集
                        List<Node> NodesTimeOutFilter = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - TimeOut).Cast<Node>().ToList();
                        //Where软元件类型过滤，Cast转换类型，ToList转成结果集
                        List<Node> NodesElement = NodesTimeOutFilter.Where(item => ((int)item.SoftElement >= 10 && (int)item.SoftElement <= 15) && ( item.Write)).ToList();
                        // Candidates are recent nodes with SoftElement 10 to 15 and Write true.
                        // The else branch (none found) stops the timer and flips Flag.
                        if (NodesElement != null && NodesElement.Count() > 0)
                        {
                            //一次性最大长度计算
                            if (NodesElement.Count() > 32)
                            {
                                // With more than 32 candidates, only those whose WriteFlag equals
                                // Flag go out. Example: with 40 pending, all WriteFlag false and
                                // Flag false, all 40 match. SendWriteBit takes the first 32, and
                                // their confirmed Write=false leaves 8 for the ≤32 branch.
                                List<Node> lstWrites = NodesElement.Where(item=>item.WriteFlag == duWriteBit.Flag) .ToList();
                                if (lstWrites.Count>0)
                                {
                                    SendWriteBit(lstWrites);
                                }
                                else
                                {
                                    // When no candidate carries the current Flag, Flag is flipped
                                    // first and the selection repeated, so the other half of the
                                    // backlog is sent instead of nothing.
                                    duWriteBit.Flag = !duWriteBit.Flag;
                                    SendWriteBit(NodesElement.Where(item => item.WriteFlag == duWriteBit.Flag).ToList());
                                }
                            }
                            else
                            {
                                // With 32 or fewer candidates, all are passed regardless of
                                // WriteFlag. SendWriteBit still skips non-bool values and caps at
                                // 32.
                                SendWriteBit(NodesElement);
                            }
                        }
                        else { duWriteBit.Stop(); duWriteBit.Flag = !duWriteBit.Flag; }
                    }
                    else
                    {
                        
                    }
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
        }
        /// <summary>
        /// 具体操作写Regsiter
        /// </summary>
        private void OperationWriteRegsiter()
        {
            // Selects pending register writes (SoftElement 20 to 30) with the same freshness, cap
            // and Flag rotation as the bit-write path, and sends one frame per pass.
            try
            {
                // This lock is shared with NetTcpClientWriteRegsiter_NetComplete.
                lock (lockWriteRegsiter)
                {
                    //设置定时器
                    if (!duWriteRegsiter.timersTimer.Enabled)
                    {
                        // The channel stays closed from here until the register-write reply stops
                        // the timer, or until the empty branch below stops it.
                        duWriteRegsiter.Start();
                        //获取时间偏移量 
                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        // Only WriteTimeSpan is checked against now − 2000 here; read timestamps
                        // play no part in write selection.
                        long CurrentTimes = (long)ts.TotalMilliseconds;
                        //Where读位未读取典型性超时器过滤，Cast转换类型，ToList然后转成结果集
                        List<Node> NodesTimeOutFilter = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - TimeOut).Cast<Node>().ToList();
                        //Where软元件类型过滤，Cast转换类型，ToList转成结果集
                        List<Node> NodesElement = NodesTimeOutFilter.Where(item => ((int)item.SoftElement >= 20 && (int)item.SoftElement <= 30) && (item.Write )).ToList();
                        // The node count here is not the word count. SendWriteByte applies the
                        // real limit of 32 words, so even a batch of 32 nodes may be cut shorter
                        // when it contains 32-bit values.
                        if (NodesElement != null && NodesElement.Count() > 0)
                        {
                            //一次性最大长度计算
                            if (NodesElement.Count() > 32)
                            {
                                // Above 32 nodes, the ones whose WriteFlag matches
                                // duWriteRegsiter.Flag are tried first.
                                List<Node> lstWrites = NodesElement.Where(item => item.WriteFlag == duWriteRegsiter.Flag).ToList();
                                if (lstWrites.Count > 0)
                                {
                                    // SendWriteByte may still send fewer nodes than lstWrites
                                    // holds. It stops at the word budget or at an unsupported
                                    // DataType.
                                    SendWriteByte(lstWrites);
                                }
                                else
                                {
                                    // If none carries the current Flag, Flag is flipped and the
                                    // other group is sent in the same pass.
                                    duWriteRegsiter.Flag = !duWriteRegsiter.Flag;
                                    SendWriteByte(NodesElement.Where(item => item.WriteFlag == duWriteRegsiter.Flag).ToList());
                                }
                            }
                            else { SendWriteByte(NodesElement); }
                        }
                        else { duWriteRegsiter.Stop(); duWriteRegsiter.Flag = !duWriteRegsiter.Flag; }
                    }
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
        }
        /// <summary>
        /// 读Bit，异步方法
        /// </summary>
        protected void SendReadBit(List<Node> BitNodes)
        {
            // Builds one "44" read request for the first node's SoftElement group, records which
            // node copies the reply covers, and sends it when the frame is 15 bytes long.
            try
            {
                //组装第一个节点对象
                Node FirstNode = BitNodes.FirstOrDefault();
                //从第一个获取对应软元件
                SoftElementEnum FirstComCode = FirstNode.SoftElement;
                //获取对应通讯码的列表
                List<Node> FCodeNodes = BitNodes.Where(ncc => ncc.SoftElement == FirstComCode).ToList();
                // FCodeNodes keeps only nodes of the first node's SoftElement, taken in SubItems
                // order rather than by address. Other elements in the list wait for later passes.
                int ComLength, RecLength, MinAddr, MaxAddr;
                //读Bit
                byte[] SendValue = Read(FCodeNodes, out ComLength, out RecLength, out MinAddr, out MaxAddr);
                // Read has returned the frame and set the count field (ComLength), the expected
                // reply size (RecLength) and the address range MinAddr..MaxAddr it covers.
                NetCallback<Node> netCallback = new NetCallback<Node>();
                netCallback.ComCodes = Encoding.UTF8.GetBytes("44");
                netCallback.Length = ComLength;
                //接收字节数组长度
                netCallback.buffer = new byte[RecLength];
                //设置起始Bit开始读的对象
                netCallback.StartItem = new Node() { SoftElement = FirstComCode, AddressNumber = MinAddr };
                //组装回调节点列表
                netCallback.ItemValues = new List<Node>();
                // Only nodes up to MaxAddr are added to the callback, as new Node copies. The
                // reply handler maps reply positions to these copies, then finds the live nodes by
                // NodeId. Example: addresses 0, 100 and 300 give MaxAddr 100, so the node at 300
                // waits.
                foreach (Node vds in FCodeNodes.Where(ma => ma.AddressNumber <= MaxAddr))
                {
                    netCallback.ItemValues.Add(new Node() { Address = vds.Address, DataType = vds.DataType, AddressNumber = vds.AddressNumber, SoftElement = vds.SoftElement, NodeId = vds.NodeId, FatekAddress = vds.FatekAddress });
                }
                // The debug log records the start address, the element and the frame both as hex
                // and as text.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logs = new ArrayList();
                    logs.Add("Send_B_Start:" + MinAddr);
                    logs.Add("Send_B_Element:" + FirstComCode.ToString());
                    logs.Add("Send_B:" +BitConverter.ToString(SendValue));
                    logs.Add("Send_B:" + Encoding.UTF8.GetString(SendValue));
                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Bit");
                }
                // A CheckSumLRC frame is the payload plus 4 bytes (0x02, two checksum characters,
                // 0x03). So 15 bytes means an 11-character payload: station (2), command (2),
                // count (2) and a 5-character start address. The empty array Read returns on
                // failure is rejected here.
                if (SendValue.Length == 15)
                {
                    netTcpClientReadBit.Send(netServer, netCallback, SendValue, 30, true);
                    return;
                }
                else
                {
                    // With a rejected frame nothing is sent, and the timer started by
                    // OperationReadBit stays enabled, so that method keeps skipping until the
                    // timer is no longer enabled.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logs = new ArrayList();
                        logs.Add(string.Format("Send:指令{0},错误{1}", "44", BitConverter.ToString(SendValue)));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Bit");
                    }
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
        }
        /// <summary>
        /// 读Regsiter，异步方法
        /// </summary>
        protected virtual void SendReadRegsiter(List<Node> RegsiterNode)
        {
            // Builds one "46" register read for the first node's SoftElement group. It fills the
            // callback with node copies up to MaxAddr and sends only a 16-byte frame.
            try
            {
                //组装第一个节点对象
                Node FirstNode = RegsiterNode.FirstOrDefault();
                //从第一个获取对应软元件
                SoftElementEnum FirstComCode = FirstNode.SoftElement;
                //获取对应通讯码的列表
                List<Node> FCodeNodes = RegsiterNode.Where(ncc => ncc.SoftElement == FirstComCode).ToList();
                // Read sets ComLength to the word count in the request and RecLength to 9 + 4 ×
                // words, the size the reply handler's 4-character word decoding expects.
                int ComLength, RecLength, MinAddr, MaxAddr;
                //读Regsiter
                byte[] SendValue = Read(FCodeNodes, out ComLength, out RecLength, out MinAddr, out MaxAddr);
                NetCallback<Node> netCallback = new NetCallback<Node>();
                // NetTcpClientReadRegsiter_NetComplete compares this code with bytes 3 and 4 of
                // the reply before decoding anything.
                netCallback.ComCodes = Encoding.UTF8.GetBytes("46");
                netCallback.Length = ComLength;
                //接收字节数组长度
                netCallback.buffer = new byte[RecLength];

                //设置起始Bit开始读的对象
                netCallback.StartItem = new Node() { SoftElement = FirstComCode, AddressNumber = MinAddr };
                //组装回调节点列表
                netCallback.ItemValues = new List<Node>();
                // Nodes beyond MaxAddr (63 or more addresses past the start) are not included, so
                // they keep their ReadFlag and are read in a later pass.
                foreach (Node vds in FCodeNodes.Where(ma => ma.AddressNumber <= MaxAddr))
                {
                    netCallback.ItemValues.Add(new Node() { Address = vds.Address, DataType = vds.DataType, AddressNumber = vds.AddressNumber, SoftElement = vds.SoftElement, NodeId = vds.NodeId, FatekAddress = vds.FatekAddress });
                }
                // Same debug log as the bit read, with R in place of B.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logs = new ArrayList();
                    logs.Add("Send_R_Start:" + MinAddr);
                    logs.Add("Send_R_Element:" + FirstComCode.ToString());
                    logs.Add("Send_R:" + BitConverter.ToString(SendValue));
                    logs.Add("Send_R:" + Encoding.UTF8.GetString(SendValue));
                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Byte");
                }
                // 16 bytes is a 12-character payload, so this path needs a six-character
                // FatekAddress on the lowest node. Any other length is only logged, and the timer
                // remains enabled.
                if (SendValue.Length == 16)
                {
                    netTcpClientReadRegsiter.Send(netServer, netCallback, SendValue, 30, true);
                    return;
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logs = new ArrayList();
                        logs.Add(string.Format("Send:指令{0},错误{1}", "46", BitConverter.ToString(SendValue)));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Byte");
                    }
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
        }

        /// <summary>
        /// 写Bit，异步方法
        /// </summary>
        protected void SendWriteBit(List<Node> BitNodes)
        {
            // Collects up to 32 nodes with a bool WriteValue into a "49" write frame and sends it
            // on the bit-write client.
            try
            {
                int ComLength, RecLength;
                //组装回调节点列表
                NetCallback<Node> netCallback = new NetCallback<Node>();
                // Bit and register writes both use "49", and both reply handlers check for that
                // echo.
                netCallback.ComCodes = Encoding.UTF8.GetBytes("49");
                netCallback.StartItem = new Node();
                //个数定死，不需要初始化
                netCallback.ItemValues = new List<Node>();
                foreach (Node NodeW in BitNodes)
                {
                     // The cap is checked before each node, so collection stops at the first node
                     // seen after 32 are held. Nodes with a null or non-bool WriteValue are passed
                     // over without counting and keep their Write flag.
                     if (netCallback.ItemValues.Count < 32)
                    {
                        //要求类型为Bool类型
                        if (NodeW.WriteValue != null && NodeW.WriteValue.GetType().Name == TypeCode.Boolean.ToString())
                        {
                            // The copy carries WriteValue as Value. WriteBit reads Value, and the
                            // reply handler uses NodeId to find the live nodes to clear.
                            netCallback.ItemValues.Add(new Node() { Address = NodeW.Address, FatekAddress = NodeW.FatekAddress, AddressNumber = NodeW.AddressNumber, SoftElement = NodeW.SoftElement, NodeId = NodeW.NodeId, DataType = NodeW.DataType, Value = NodeW.WriteValue });
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                // If nothing was collected, no frame is sent and the bit-write timer started by
                // OperationWriteBit stays enabled.
                if (netCallback.ItemValues.Count > 0)
                {
                    // ComLength becomes the item count and RecLength 9, the reply size for a
                    // write.
                    byte[] SendValue = WriteBit(netCallback, out ComLength, out RecLength);
                    netCallback.Length = ComLength;
                    netCallback.buffer = new byte[RecLength];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logs = new ArrayList();
                        logs.Add("Send_W_B:" + BitConverter.ToString(SendValue));
                        logs.Add("Send_W_B:" + Encoding.UTF8.GetString(SendValue));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Write_Bit");
                    }
                    // At least 16 bytes means a payload of at least 12 characters: 6 header
                    // characters, then per item an address and one digit. A single item therefore
                    // needs a FatekAddress of five or more characters.
                    if (SendValue.Length >= 16)
                    {
                        netTcpClientWriteBit.Send(netServer, netCallback, SendValue, 30, true);
                        return;
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logs = new ArrayList();
                            logs.Add(string.Format("Send:指令{0},错误{1}", "49 Bit", BitConverter.ToString(SendValue)));
                            Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Write_Bit");
                        }
                    }
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
        }
        /// <summary>
        /// 写Regsiter，异步方法
        /// </summary>
        protected void SendWriteByte(List<Node> RegsiterNode)
        {
            // Packs register writes into one "49" frame within a budget of 32 words. Each value is
            // converted to the hex text WriteByte embeds, then sent on the register-write client.
            try
            {
                int ComLength, RecLength;
                //组装回调节点列表
                NetCallback<Node> netCallback = new NetCallback<Node>();
                netCallback.ComCodes = Encoding.UTF8.GetBytes("49");
                netCallback.StartItem = new Node();
                //个数定死，不需要初始化
                netCallback.ItemValues = new List<Node>();
                // theValue counts words already used, 2 for Int32, UInt32 and Single and 1 for
                // 16-bit types. A 32-bit node needs fewer than 31 used words, a 16-bit node fewer
                // than 32, so a frame never exceeds 32. Example: 15 Int32 use 30, a 16th fits
                // (32), and the next node stops the loop.
                foreach (Node NodeW in RegsiterNode)
                {
                    //计算出我们已经存储的位置，不可以超过32
                    int theValue = netCallback.ItemValues.Select(wl => (wl.DataType == TypeCode.Int32 || wl.DataType == TypeCode.UInt32 || wl.DataType == TypeCode.Single ? 2 : 1)).Sum();
                    //要求类长度不操作8字位
                    if (((NodeW.DataType == TypeCode.Int32 || NodeW.DataType == TypeCode.UInt32 || NodeW.DataType == TypeCode.Single) && (theValue < 31))
                        ||
                        ((NodeW.DataType == TypeCode.Int16 || NodeW.DataType == TypeCode.UInt16) && (theValue < 32))
                        )
                    {
                        //要求类型
                        if (NodeW.WriteValue != null && NodeW.WriteValue.GetType().Name == NodeW.DataType.ToString())
                        {
                            //根据不同类型转义
                            if (NodeW.DataType == TypeCode.Int16)
                            {
                                // The type-name check above lets only a boxed Int16 reach this
                                // cast. X4 prints four hex digits in two's complement, so -5
                                // becomes FFFB.
                                var IValue = (short)NodeW.WriteValue;
                                string valStr = IValue.ToString(string.Format("X{0}", 4));
                                netCallback.ItemValues.Add(new Node() { Address = NodeW.Address, FatekAddress = NodeW.FatekAddress, AddressNumber = NodeW.AddressNumber, SoftElement = NodeW.SoftElement, NodeId = NodeW.NodeId, DataType = NodeW.DataType, Value = valStr });
                            }
                            else if (NodeW.DataType == TypeCode.UInt16)
                            {
                                // A boxed UInt16 is printed as four hex digits, so 1000 becomes
                                // 03E8.
                                var IValue = (ushort)NodeW.WriteValue;
                                string valStr = IValue.ToString(string.Format("X{0}", 4));
                                netCallback.ItemValues.Add(new Node() { Address = NodeW.Address, FatekAddress = NodeW.FatekAddress, AddressNumber = NodeW.AddressNumber, SoftElement = NodeW.SoftElement, NodeId = NodeW.NodeId, DataType = NodeW.DataType, Value = valStr });
                            }
                            else if (NodeW.DataType == TypeCode.Int32)
                            {
                                // Int32 is printed as eight hex digits and the two 4-digit halves
                                // are swapped, so the low word goes first. Example: 0x12345678
                                // becomes 56781234, and -1 stays FFFFFFFF.
                                var IValue = (int)NodeW.WriteValue;
                                string valStr = IValue.ToString(string.Format("X{0}", 8));
                                string Value = valStr.Substring(4) + valStr.Substring(0, 4);
                                netCallback.ItemValues.Add(new Node() { Address = NodeW.Address, FatekAddress = NodeW.FatekAddress, AddressNumber = NodeW.AddressNumber, SoftElement = NodeW.SoftElement, NodeId = NodeW.NodeId, DataType = NodeW.DataType, Value = Value });
                            }
                            else if (NodeW.DataType == TypeCode.UInt32)
                            {
                                // UInt32 is sent with the same half swap as Int32, so 0x0001FFFF
                                // becomes FFFF0001.
                                var IValue = (uint)NodeW.WriteValue;
                                string valStr = IValue.ToString(string.Format("X{0}", 8));
                                string Value = valStr.Substring(4) + valStr.Substring(0, 4);
                                netCallback.ItemValues.Add(new Node() { Address = NodeW.Address, FatekAddress = NodeW.FatekAddress, AddressNumber = NodeW.AddressNumber, SoftElement = NodeW.SoftElement, NodeId = NodeW.NodeId, DataType = NodeW.DataType, Value = Value });
                            }
                            else if (NodeW.DataType == TypeCode.Single)
                            {
                                var IValue = (float)NodeW.WriteValue;
                                //按IEEE754位模式转十六进制
                                string valStr = BitConverter.ToUInt32(BitConverter.GetBytes(IValue), 0).ToString(string.Format("X{0}", 8));
                                // The float's bit pattern goes out low word first, like the
                                // integers: 1.0f has pattern 3F800000 and is sent as 00003F80. The
                                // reply handler undoes the swap the same way.
                                string Value = valStr.Substring(4) + valStr.Substring(0, 4);
                                netCallback.ItemValues.Add(new Node() { Address = NodeW.Address, FatekAddress = NodeW.FatekAddress, AddressNumber = NodeW.AddressNumber, SoftElement = NodeW.SoftElement, NodeId = NodeW.NodeId, DataType = NodeW.DataType, Value = Value });
                            }
                        }
                    }
                    else
                    {
                        // A node that would exceed the word budget, or whose DataType is none of
                        // the five handled types, ends collection. It and every node after it wait
                        // for a later pass.
                        break;
                    }
                }
                // An empty collection sends nothing and leaves the register-write timer enabled.
                if (netCallback.ItemValues.Count > 0)
                {
                    // ComLength is the item count, not the word count; RecLength is 9.
                    byte[] SendValue = WriteByte(netCallback, out ComLength, out RecLength);
                    netCallback.Length = ComLength;
                    netCallback.buffer = new byte[RecLength];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList logs = new ArrayList();
                        logs.Add("Send_W_W:" + BitConverter.ToString(SendValue));
                        logs.Add("Send_W_W:" + Encoding.UTF8.GetString(SendValue));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG,DeviceItem.Name + "Send_Write_Byte");
                    }
                    // Shorter frames, such as the empty array WriteByte returns on an exception,
                    // are only logged.
                    if (SendValue.Length >= 16)
                    {
                        netTcpClientWriteRegsiter.Send(netServer, netCallback, SendValue, 30, true);
                        return;
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList logs = new ArrayList();
                            logs.Add(string.Format("Send:指令{0},错误{1}", "49 Byte", BitConverter.ToString(SendValue)));
                            Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Write_Byte");
                        }
                    }
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
        }

        /// <summary>
        /// 读类型拼接
        /// </summary>
        byte[] Read(List<Node> RItems, out int ComLength, out int RecLength, out int MinAddr, out int MaxAddr)
        {
            // Works out the address range of one read request and returns the framed request; the
            // out values feed the callback that parses the reply. SoftElement 10 to 15 builds a
            // "44" frame with a count in bits, and 20 to 30 builds a "46" frame with a count in
            // words.
            try
            {
                byte[] ValueBytes = new byte[0];
                //获取最小值的标签对象
                Node MinNode = RItems.OrderBy(mna => mna.AddressNumber).FirstOrDefault();
                // An empty list makes MinNode null, so this line throws into the catch, which
                // zeroes every out value and returns an empty frame.
                MinAddr = MinNode.AddressNumber;
                //长度计算
                int theSrt = 1;
                ushort theLength = 1;
                //硬件字符串
                string theValue = "";
                // In the bit branch, at most 256 consecutive addresses starting at MinAddr are
                // covered.
                if ((int)MinNode.SoftElement >= 10 && (int)MinNode.SoftElement <= 15)
                {
                    //获取最大值的节点对象
                    Node MaxNode = RItems.Where(mnd => mnd.AddressNumber < MinNode.AddressNumber + 256).OrderBy(mna => mna.AddressNumber).LastOrDefault();
                    // MaxNode is the highest address below MinAddr + 256, so theLength is at most
                    // 256.
                    MaxAddr = MaxNode.AddressNumber;
                    // Example: MinAddr 10 and MaxAddr 17 give theLength 8; addresses in between
                    // without a node are still requested.
                    theLength = (ushort)(MaxNode.AddressNumber - MinNode.AddressNumber + 1);
                    if (theLength > 0)
                    {
                        // The count field has two hex digits, so a full 256 is sent as 0. Example:
                        // MinAddr 0 and MaxAddr 255 give theLength 256 and count "00".
                        if (theLength >= 256)
                        { theSrt = 0; }/*超过255，强制设置0;*/
                        else { theSrt = theLength; }/*不超过255，取本身*/
                    }
                    else { theSrt = 1; }
                    // The reply is 6 head bytes, one character per bit and 3 trailer bytes: 8 bits
                    // give 17 and a count of 0 gives 265.
                    RecLength = theSrt == 0 ? 9 + 256 : 9 + theSrt;
                    // The payload is station number (two hex digits), "44", the count (two hex
                    // digits) and the lowest node's FatekAddress, then CheckSumLRC frames it.
                    theValue = DeviceItem.StationNo.ToString("X2") + "44" + theSrt.ToString("X2") + MinNode.FatekAddress;
                    ValueBytes = CheckSumLRC(theValue);
                }
                else if ((int)MinNode.SoftElement >= 20 && (int)MinNode.SoftElement <= 30)
                {
                    // The register window is addresses below MinAddr + 63, sorted so that the last
                    // entry is the highest address.
                    var RTModeNodes = RItems.Where(mnd => mnd.AddressNumber < MinNode.AddressNumber + 63 ).OrderBy(mna => mna.AddressNumber).ToList();
                    //获取最大值的节点对象
                    Node MaxNode = RTModeNodes.LastOrDefault();
                    MaxAddr = MaxNode.AddressNumber;
                    //如果最大类型是UInt32或者是Int32或者是Single类型
                    if (MaxNode.DataType == TypeCode.UInt32 || MaxNode.DataType == TypeCode.Int32|| MaxNode.DataType == TypeCode.Single)
                    {
                        // A 32-bit node at the top occupies two words, so one extra word is
                        // requested. Example: MinAddr 100 and an Int32 at 110 give 12 words
                        // instead of 11.
                        theLength = (ushort)(MaxNode.AddressNumber + 1 - MinNode.AddressNumber + 1);
                    }
                    else
                    {
                        theLength = (ushort)(MaxNode.AddressNumber - MinNode.AddressNumber + 1);
                    }
                    if (theLength > 0)
                    {
                        // The largest possible count is 64: an address of MinAddr + 62 holding a
                        // 32-bit value. It is sent as "40".
                        if (theLength >= 64)
                        { theSrt = 64; }/*超过63，强制设置64;*/
                        else { theSrt = theLength; }/*不超过63，取本身*/
                    }
                    else { theSrt = 1; }
                    // Each word comes back as 4 hex characters: 11 words give a 53-byte reply.
                    RecLength = 9 + theSrt * 4;
                    theValue = DeviceItem.StationNo.ToString("X2") + "46" + theSrt.ToString("X2") + MinNode.FatekAddress;
                    ValueBytes = CheckSumLRC(theValue);
                }
                else
                {
                    // A SoftElement outside both ranges gives no frame and RecLength 0, while
                    // ComLength keeps theSrt's initial 1. The caller's frame-length check then
                    // rejects the empty array.
                    MaxAddr = 0;
                    RecLength = 0;
                }
                ComLength = theSrt;
                return ValueBytes;
            }
            catch (Exception vex)
            {
                Log.GetIns().WriteErrorLog(vex, Log.LogType.Hide);
                ComLength = 0;
                RecLength = 0;
                MinAddr = 0;
                MaxAddr = 0;
                return new byte[0];
            }
        }
        /// <summary>
        /// 写类型拼接Bit
        /// </summary>
        byte[] WriteBit(NetCallback<Node> netCallBack, out int ComLength, out int RecLength)
        {
            // Turns the collected bit items into a "49" payload and frames it with CheckSumLRC.
            try
            {
                byte[] ValueBytes = new byte[0];
                //长度计算
                ushort theLength = 1;
                //硬件字符串
                string theValue = "";
                // The count field is the number of items, printed as two hex digits, so at most 32
                // ("20") from SendWriteBit.
                theLength = (ushort)netCallBack.ItemValues.Count;
                string[] strSplits = new string[netCallBack.ItemValues.Count];
                for (int i = 0; i < strSplits.Count(); i++)
                {
                    // Each item is its FatekAddress followed by 1 or 0. The cast to bool relies on
                    // SendWriteBit admitting only bool WriteValues.
                    strSplits[i] = string.Format("{0}{1}", netCallBack.ItemValues[i].FatekAddress, (bool)netCallBack.ItemValues[i].Value ? 1 : 0);
                }
                // Example: station 1 and items with addresses a1 (true) and a2 (false) give "01" +
                // "49" + "02" + a1 + "1" + a2 + "0".
                theValue = DeviceItem.StationNo.ToString("X2") + "49" + theLength.ToString("X2") + string.Join("", strSplits);
                ValueBytes = CheckSumLRC(theValue);
                ComLength = theLength;
                // A write reply carries no data, only the 6 head bytes the handlers index and the
                // 3 trailer bytes, so 9.
                RecLength = 9;
                return ValueBytes;
            }
            catch (Exception vex)
            {
                Log.GetIns().WriteErrorLog(vex, Log.LogType.Hide);
                ComLength = 0;
                RecLength = 0;
                return new byte[0];
            }
        }
        /// <summary>
        /// 写类型拼接Byte
        /// </summary>
        byte[] WriteByte(NetCallback<Node> netCallBack, out int ComLength, out int RecLength)
        {
            try
            {
                byte[] ValueBytes = new byte[0];
                //长度计算
                ushort theLength = 1;
                //硬件字符串
                string theValue = "";
                // The count is the number of items, not words. Example: three Int32 and two Int16
                // give "05" although they fill 8 words.
                theLength = (ushort)netCallBack.ItemValues.Count;
                string[] strSplits = new string[netCallBack.ItemValues.Count];
                for (int i = 0; i < strSplits.Count(); i++)
                {
                    // 32-bit items get a leading "D" before the address, and Value already holds
                    // the hex text SendWriteByte prepared (low word first for 32-bit types).
                    strSplits[i] = string.Format("{0}{1}{2}", netCallBack.ItemValues[i].DataType == TypeCode.Int32 || netCallBack.ItemValues[i].DataType == TypeCode.UInt32 || netCallBack.ItemValues[i].DataType == TypeCode.Single ? "D" : "", netCallBack.ItemValues[i].FatekAddress, netCallBack.ItemValues[i].Value);
                }
                // The layout is the same as in WriteBit: station, "49", item count, then the item
                // strings, framed by CheckSumLRC.
                theValue = DeviceItem.StationNo.ToString("X2") + "49" + theLength.ToString("X2") + string.Join("", strSplits);
                ValueBytes = CheckSumLRC(theValue);
                ComLength = theLength;
                RecLength = 9;
                return ValueBytes;
            }
            catch (Exception vex)
            {
                Log.GetIns().WriteErrorLog(vex, Log.LogType.Hide);
                ComLength = 0;
                RecLength = 0;
                return new byte[0];
            }
        }
        /// <summary>
        /// Lrc校验
        /// </summary>
        public byte[] CheckSumLRC(string strValue)
        {
            // Frames an ASCII payload as 0x02, the payload bytes, two hex checksum characters and
            // 0x03. The checksum is the sum of 0x02 and every payload byte, mod 256.
            try
            {
                byte[] bytes = Encoding.Default.GetBytes(strValue);
                StringBuilder log = new StringBuilder(bytes.Length * 2);
                // Each payload byte becomes two hex digits, so that the array below holds one
                // nibble per cell.
                foreach (byte b in bytes) log.AppendFormat("{0:X2}", b);
                strValue= log.ToString();
                // Data has one row per payload byte plus row 0. Row 0 is preset to the digits of
                // the start byte 0x02, so that byte is included in the sum.
                char[,] Data = new char[(strValue.Length / 2) + 1, 2];
                Data[0, 0] = '0';
                Data[0, 1] = '2';
                // Digit pairs are stored by row: even positions go to column 0 (high nibble) and
                // odd positions to column 1 (low nibble).
                for (int index = 0; index < strValue.Length; index++)
                {
                    if (index % 2 == 0)
                    {
                        Data[(index / 2) + 1, 0] = strValue[index];
                    }
                    else
                    {
                        Data[(index / 2) + 1, 1] = strValue[index];
                    }
                }
                char[,] LrcValue = new char[1, 2];
                if (Data.GetLength(1) == 2)
                {
                    string strL = "";
                    string strH = "";
                    int iSum = 0;
                    // Column 1 is summed first. Its sum mod 16 is the low checksum digit, and sum
                    // / 16 carries into the high-nibble sum, so the two digits form the byte sum
                    // mod 256. Example: payload "01" is 0x30 0x31; the low nibbles 2+0+1 give 3
                    // and the high nibbles 0+3+3 give 6, so the checksum is "63".
                    for (int index = Data.GetLength(1) - 1; index >= 0; index--)
                    {
                        for (int index1 = 0; index1 < Data.GetLength(0); index1++)
                        {
                            iSum += int.Parse(Data[index1, index].ToString(), System.Globalization.NumberStyles.HexNumber);
                        }
                        if (index == 1)
                        {
                            strL = (iSum % 16).ToString("X");
                            iSum = iSum / 16;
                        }
                        else
                        {
                            strH = (iSum % 16).ToString("X");
                        }
                    }
                    // strH and strL each hold a single hex digit after the mod 16, so Last()
                    // returns that digit.
                    LrcValue[0, 0] = strH.ToCharArray().Last();
                    LrcValue[0, 1] = strL.ToCharArray().Last();
                }
                // The output is the payload length + 4: the start byte and payload from Data, then
                // three slots for the two checksum characters and 0x03.
                byte[] byteData = new byte[Data.GetLength(0) + 3];
                for (int index = 0; index < Data.GetLength(0); index++)
                {
                    // Each row's digit pair is parsed back into a byte, giving 0x02 followed by
                    // the original payload bytes.
                    byteData[index] = Convert.ToByte(Data[index, 0].ToString() + Data[index, 1].ToString(), 16);
                }
                strValue = Encoding.Default.GetString(byteData);
                byte[] hexLrc = Encoding.Default.GetBytes(LrcValue[0, 0].ToString() + LrcValue[0, 1].ToString());
                int x = 3;
                // The ASCII codes of the two checksum characters go to Length−3 and Length−2.
                // Formatting with "X" and parsing as hex returns the same byte, and the loop stops
                // when x reaches 1.
                foreach (byte b in hexLrc)
                {
                    byteData[byteData.Length - x] = Convert.ToByte(b.ToString("X"), 16);
                    x -= 1;
                    if (x == 1) { break; }
                }
               
                // The last byte is the end marker 0x03.
                byteData[byteData.Length - 1] = Convert.ToByte("03", 16);
                strValue = Encoding.Default.GetString(byteData);
                return byteData;
            }
            catch (Exception vex)
            {
                // On failure the empty array fails every sender's frame-length check, so nothing
                // is sent.
                Log.GetIns().WriteErrorLog(vex);
                return new byte[0];
            }
        }

         /// <summary>
        /// 客户端返回的WriteRegsiter
        /// </summary>
        private void NetTcpClientWriteRegsiter_NetComplete(object sender, NetCallback<Node> netCallback, byte[] data, bool Error)
        {
            // Confirms register writes. It matches the echoed command and, on status 0, clears the
            // write request on every live node that was in the frame, then stops the channel's
            // timer.
            try
            {
                // The lock is the one OperationWriteRegsiter holds while selecting, so confirmed
                // nodes cannot be re-selected mid-update. The Error argument is not consulted.
                lock (lockWriteRegsiter)
                {
                    // The raw reply is logged as hex and as text when debug logging is on.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        string strValue = BitConverter.ToString(data);
                        ArrayList logs = new ArrayList();
                        logs.Add("Return:" + strValue);
                        logs.Add("Return:" + Encoding.UTF8.GetString(data));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Write_Byte");
                    }
                    //长度检测
                    if (data.Length >= 9)
                    {
                        //指令回传验证
                        string strComCode = Encoding.UTF8.GetString(netCallback.ComCodes);
                        // Bytes 3 and 4 must repeat the sent command. With fewer than 9 bytes, or
                        // a different echo, no node changes and the timer stays enabled.
                        byte[] bComCode = new byte[2];
                        Array.Copy(data, 3, bComCode, 0, bComCode.Length);
                        string strCheckComCode = Encoding.UTF8.GetString(bComCode);
                        //指令验证正确
                        if (strComCode == strCheckComCode)
                        {
                            int theRValue = 0;
                            //富士正常返回指令
                            if (strCheckComCode == "49")
                            {
                                //获取时间偏移量 
                                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                // This uses the same local-time milliseconds as node selection.
                                long CurrentTimes = (long)ts.TotalMilliseconds;
                                //修改设备的状态
                                Node theDeviceConnectedNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                                // Any "49" echo refreshes the device's timestamp node, whatever
                                // the status digit. The node is the SystemItems entry whose NodeId
                                // is DevNodeIDEnum.Timestamp; if none exists, this step is
                                // skipped.
                                if (theDeviceConnectedNode != null)
                                {
                                    theDeviceConnectedNode.Timestamp = CurrentTimes;
                                }
                                // Byte 5 is read as one decimal digit. A non-digit makes int.Parse
                                // throw, the outer catch logs it, and both the Stop and
                                // netCallback.Dispose below are skipped.
                                theRValue = int.Parse(((char)data[5]).ToString());
                                //读成功表示
                                if (theRValue == 0)
                                {
                                    // On status 0, every SubItems node sharing a NodeId with a
                                    // written item gets Write cleared, which removes it from
                                    // selection. Its WriteFlag is set opposite to
                                    // duWriteRegsiter.Flag.
                                    foreach (Node Witem in netCallback.ItemValues)
                                    {
                                        List<Node> WINodes = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                        if (WINodes != null && WINodes.Count > 0)
                                        {
                                            WINodes.ForEach(vu => { vu.WriteFlag = !duWriteRegsiter.Flag; vu.Write = false; });
                                        }
                                    }
                                }
                                else
                                {
                                    ArrayList logs = new ArrayList();
                                    logs.Add(string.Format("错误标记：{0}", theRValue));
                                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Write_Byte");
                                }
                                // Stop runs for success and error codes alike and reopens the
                                // channel. After an error the nodes keep Write set and are sent
                                // again while their WriteTimeSpan is recent.
                                duWriteRegsiter.Stop();
                            }
                        }
                    }
                    // The callback is disposed on every path that reaches here, including a short
                    // reply or a wrong echo.
                    netCallback.Dispose();
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
            finally
            {
                
            }
        }

        /// <summary>
        /// 客户端返回的WriteBit
        /// </summary>
        private void NetTcpClientWriteBit_NetComplete(object sender, NetCallback<Node> netCallback, byte[] data, bool Error)
        {
            // Confirms bit writes with the same echo, status and timer handling as the
            // register-write handler, under lockWriteBit.
            try
            {
                // The lock is shared with OperationWriteBit, so the Write flags cleared below
                // cannot change while that method selects nodes.
                lock (lockWriteBit)
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        string strValue = BitConverter.ToString(data);
                        ArrayList logs = new ArrayList();
                        logs.Add("Return:" + strValue);
                        logs.Add("Return:" + Encoding.UTF8.GetString(data));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Write_Bit");
                    }
                    //长度检测
                    if (data.Length >= 9)
                    {
                        //指令回传验证
                        string strComCode = Encoding.UTF8.GetString(netCallback.ComCodes);
                        byte[] bComCode = new byte[2];
                        // The command echo is read from bytes 3 and 4 and compared with the "49"
                        // stored in the callback.
                        Array.Copy(data, 3, bComCode, 0, bComCode.Length);
                        string strCheckComCode = Encoding.UTF8.GetString(bComCode);
                        //指令验证正确
                        if (strComCode == strCheckComCode)
                        {
                            int theRValue = 0;
                            //富士正常返回指令
                            if (strCheckComCode == "49")
                            {
                                //获取时间偏移量 
                                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                long CurrentTimes = (long)ts.TotalMilliseconds;
                                //修改设备的状态
                                Node theDeviceConnectedNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                                if (theDeviceConnectedNode != null)
                                {
                                    theDeviceConnectedNode.Timestamp = CurrentTimes;
                                }
                                // The status digit is parsed the same way; a non-digit throws and
                                // leaves the timer enabled and the callback undisposed.
                                theRValue = int.Parse(((char)data[5]).ToString());
                                //读成功表示
                                if (theRValue == 0)
                                {
                                    foreach (Node Witem in netCallback.ItemValues)
                                    {
                                        List<Node> WINodes = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                        if (WINodes != null && WINodes.Count > 0)
                                        {
                                            // Write is cleared so the node leaves
                                            // OperationWriteBit's selection; WriteFlag here is set
                                            // opposite to duReadBit.Flag.
                                            WINodes.ForEach(vu => { vu.WriteFlag = !duReadBit.Flag; vu.Write = false; });
                                        }
                                    }
                                }
                                else
                                {
                                    ArrayList logs = new ArrayList();
                                    logs.Add(string.Format("错误标记：{0}", theRValue));
                                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Write_Bit");
                                }
                                // The bit-write channel opens for the next pass whether the status
                                // was 0 or an error code.
                                duWriteBit.Stop();
                            }
                        }
                    }
                    // The callback is released here, after the lock has covered all node updates.
                    netCallback.Dispose();
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
            finally
            {
               
            }
        }
        /// <summary>
        /// 客户端返回的ReadRegsiter
        /// </summary>
        private void NetTcpClientReadRegsiter_NetComplete(object sender, NetCallback<Node> netCallback, byte[] data, bool Error)
        {
            // Decodes a register-read reply into Int16, UInt16, Int32, UInt32 or Single values and
            // stores them on every live node sharing a NodeId with a covered item.
            try
            {
                // This lock is shared with OperationReadRegsiter.
                lock (lockReadRegsiter)
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        string strValue = BitConverter.ToString(data);
                        ArrayList logs = new ArrayList();
                        logs.Add("Return:" + strValue);
                        logs.Add("Return:" + Encoding.UTF8.GetString(data));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Byte");
                    }
                    //长度检测
                    if (data.Length >= 9)
                    {
                        //指令回传验证
                        string strComCode = Encoding.UTF8.GetString(netCallback.ComCodes);
                        byte[] bComCode = new byte[2];
                        Array.Copy(data, 3, bComCode, 0, bComCode.Length);
                        // The echo must be "46" for decoding; any other echo leaves the timer
                        // enabled.
                        string strCheckComCode = Encoding.UTF8.GetString(bComCode);
                        //指令验证正确
                        if (strComCode == strCheckComCode)
                        {
                            int theRValue = 0;
                            //富士正常返回指令
                            if (strCheckComCode == "46")
                            {
                                //获取时间偏移量 
                                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                long CurrentTimes = (long)ts.TotalMilliseconds;
                                //修改设备的状态
                                Node theDeviceConnectedNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                                if (theDeviceConnectedNode != null)
                                {
                                    theDeviceConnectedNode.Timestamp = CurrentTimes;
                                }
                                // The status digit is at byte 5. The data characters start at byte
                                // 6.
                                theRValue = int.Parse(((char)data[5]).ToString());
                                //读成功表示
                                if (theRValue == 0)
                                {
                                    // theBitLength is the number of characters between the 6 head
                                    // bytes and the 3 trailer bytes, and must be a whole number of
                                    // 4-character words. Example: a 53-byte reply leaves 44
                                    // characters, which is 11 words.
                                    int theBitLength = data.Length - 9;
                                    if (theBitLength >= 4 && theBitLength % 4 == 0)
                                    {
                                        byte[] ValueBytes = new byte[theBitLength];
                                        char[] ValueChars = new char[theBitLength];
                                        // The data characters are copied from byte 6 and turned
                                        // into chars one by one.
                                        Array.Copy(data, 6, ValueBytes, 0, ValueBytes.Length);
                                        for (int x = 0; x < ValueBytes.Count(); x++)
                                        {
                                            ValueChars[x] = (char)ValueBytes[x];
                                        }
                                        //富士返回是以4单位为一次值
                                        int valueLength = (int)Math.Floor(Convert.ToDouble(ValueChars.Count()) / 4);
                                        //获取当前最小的开始Address获取对应的Node节点
                                        Node[] RItems = netCallback.ItemValues.Where(item => item.SoftElement == netCallback.StartItem.SoftElement && item.AddressNumber < netCallback.StartItem.AddressNumber + valueLength).ToArray();
                                        // Only callback items inside the returned word count are
                                        // decoded. ValueIndex is the word offset from the request
                                        // start, so the value's text begins at 4 × ValueIndex
                                        // characters.
                                        foreach (Node RItem in RItems)
                                        {
                                            int ValueIndex = RItem.AddressNumber - netCallback.StartItem.AddressNumber;
                                            List<Node> RINodes = DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId).Cast<Node>().ToList();
                                            if (RINodes != null && RINodes.Count > 0)
                                            {
                                                #region 数据类型处理
                                                if (RItem.DataType == TypeCode.Int16)
                                                {
                                                    // Example: address 103 in a request starting at 100
                                                    // reads characters 12 to 15.
                                                    int aValueIndex = ValueIndex * 4;
                                                    if (ValueChars.Length >= aValueIndex + 4)
                                                    {
                                                        char[] QueryValue = new char[4];
                                                        Array.Copy(ValueChars, aValueIndex, QueryValue, 0, 4);
                                                        // Four hex characters are parsed in two's
                                                        // complement, so FFFB becomes -5.
                                                        Int16 IValue = Convert.ToInt16(string.Join("", QueryValue), 16);
                                                        // ReadFlag is set opposite to duReadRegsiter.Flag,
                                                        // which takes the node out of the sweep until Flag
                                                        // flips; Read is cleared and Timestamp updated.
                                                        RINodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duReadRegsiter.Flag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                                    }
                                                }
                                                else if (RItem.DataType == TypeCode.UInt16)
                                                {
                                                    int aValueIndex = ValueIndex * 4;
                                                    if (ValueChars.Length >= aValueIndex + 4)
                                                    {
                                                        char[] QueryValue = new char[4];
                                                        Array.Copy(ValueChars, aValueIndex, QueryValue, 0, 4);
                                                        // The same four characters are read unsigned, so
                                                        // FFFB becomes 65531.
                                                        ushort IValue = Convert.ToUInt16(string.Join("", QueryValue), 16);
                                                        RINodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duReadRegsiter.Flag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                                    }
                                                }
                                                else if (RItem.DataType == TypeCode.Int32)
                                                {
                                                    int aValueIndex = ValueIndex * 4;
                                                    // A 32-bit value needs two words. If the reply ends
                                                    // after its first word, the node is skipped and
                                                    // keeps its ReadFlag.
                                                    if (ValueChars.Length >= aValueIndex + 8)
                                                    {
                                                        char[] QueryValue = new char[8];
                                                        // The first word is the low half, so it goes to the
                                                        // second position in the hex string. Example: the
                                                        // reply text 56781234 becomes 12345678.
                                                        Array.Copy(ValueChars, aValueIndex, QueryValue, 4, 4);
                                                        Array.Copy(ValueChars, aValueIndex + 4, QueryValue, 0, 4);
                                                        int IValue = Convert.ToInt32(string.Join("", QueryValue), 16);
                                                        RINodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duReadRegsiter.Flag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                                    }
                                                }
                                                else if (RItem.DataType == TypeCode.UInt32)
                                                {
                                                    int aValueIndex = ValueIndex * 4;
                                                    if (ValueChars.Length >= aValueIndex + 8)
                                                    {
                                                        char[] QueryValue = new char[8];
                                                        // The halves are swapped the same way and parsed as
                                                        // unsigned.
                                                        Array.Copy(ValueChars, aValueIndex, QueryValue, 4, 4);
                                                        Array.Copy(ValueChars, aValueIndex + 4, QueryValue, 0, 4);
                                                        uint IValue = Convert.ToUInt32(string.Join("", QueryValue), 16);
                                                        RINodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duReadRegsiter.Flag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                                    }
                                                }
                                                else if (RItem.DataType == TypeCode.Single)
                                                {
                                                    int aValueIndex = ValueIndex * 4;
                                                    if (ValueChars.Length >= aValueIndex + 8)
                                                    {
                                                        char[] QueryValues = new char[8];
                                                        Array.Copy(ValueChars, aValueIndex, QueryValues, 4, 4);
                                                        Array.Copy(ValueChars, aValueIndex + 4, QueryValues, 0, 4);
                                                        // The swapped hex is parsed as the float's bit
                                                        // pattern. 00003F80 becomes 3F800000, which is 1.0f.
                                                        var IValueBase=uint.Parse(new string(QueryValues), System.Globalization.NumberStyles.AllowHexSpecifier);
                                                        byte[] byteValues = BitConverter.GetBytes(IValueBase);
                                                        var val=BitConverter.ToSingle(byteValues, 0);
                                                        float IValue = val;
                                                        RINodes.ForEach(vu => { vu.Value = IValue; vu.ReadFlag = !duReadRegsiter.Flag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                                    }
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A data length that is not a positive multiple of 4 is
                                        // logged, no node changes, and the timer is still stopped
                                        // below.
                                        ArrayList logs = new ArrayList();
                                        logs.Add(string.Format("字返回格式错误：{0}", "46"));
                                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Byte");
                                    }
                                }
                                else
                                {
                                    // A nonzero status digit is logged and no value changes.
                                    ArrayList logs = new ArrayList();
                                    logs.Add(string.Format("错误标记：{0}", theRValue));
                                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Byte");
                                }
                                // The timer is stopped whenever the echo was "46", so the next
                                // register read can start.
                                duReadRegsiter.Stop();
                            }
                        }
                    }
                    // The callback is disposed after all node updates have completed under the
                    // lock.
                    netCallback.Dispose();
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
            finally
            {
                
            }
        }

        /// <summary>
        /// 客户端返回的回调ReadBit
        /// </summary>
        private void NetTcpClientReadBit_NetComplete(object sender, NetCallback<Node> netCallback, byte[] data, bool Error)
        {
            // Decodes a bit-read reply, one character per address, and stores true or false on
            // every live node sharing a NodeId with a covered item.
            try
            {
                // lockReadBit is shared with OperationReadBit.
                lock (lockReadBit)
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        string strValue = BitConverter.ToString(data);
                        ArrayList logs = new ArrayList();
                        logs.Add("Return:" + strValue);
                        logs.Add("Return:" + Encoding.UTF8.GetString(data));
                        Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Bit");
                    }
                    //长度检测
                    if (data.Length >= 9)
                    {
                        //指令回传验证
                        string strComCode = Encoding.UTF8.GetString(netCallback.ComCodes);
                        byte[] bComCode = new byte[2];
                        Array.Copy(data, 3, bComCode, 0, bComCode.Length);
                        // The echo bytes are decoded with UTF-8 and compared with the "44" stored
                        // by SendReadBit.
                        string strCheckComCode = Encoding.UTF8.GetString(bComCode);
                        //指令验证正确
                        if (strComCode == strCheckComCode)
                        {
                            int theRValue=0;
                            if (strCheckComCode == "44")
                            {
                                //富士正常返回指令
                                //获取时间偏移量 
                                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                long CurrentTimes = (long)ts.TotalMilliseconds;
                                //修改设备的状态
                                Node theDeviceConnectedNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                                if (theDeviceConnectedNode!=null)
                                {
                                    theDeviceConnectedNode.Timestamp = CurrentTimes;
                                }
                                // The status digit is parsed from byte 5; a non-digit throws into
                                // the outer catch before the timer is stopped.
                                theRValue = int.Parse(((char)data[5]).ToString());
                                //读成功表示
                                if (theRValue == 0)
                                {
                                    //从6单位开始是数据,到Length数据中十六进制表示的长度
                                    for (int i = 6; i < data.Length - 3; i++)
                                    {
                                        //获取当前最小的开始Address获取对应的Node节点
                                        //通过相对位置获取
                                        Node Itemsrc = netCallback.ItemValues.Where(item => item.SoftElement == netCallback.StartItem.SoftElement && item.AddressNumber == netCallback.StartItem.AddressNumber + (i - 6)).FirstOrDefault();
                                        // Each character from index 6 up to the 3 trailer bytes is
                                        // one bit, at address StartItem.AddressNumber + (i − 6).
                                        // Positions with no node in the callback are skipped.
                                        // Example: start 10 and the characters 1, 0 set address 10
                                        // true and 11 false.
                                        if (Itemsrc != null)
                                        {
                                            //List<Node>得到全部相同对象值的Node
                                            List<Node> nodes = DeviceItem.SubItems.Where(item => item.NodeId == Itemsrc.NodeId).Cast<Node>().ToList();
                                                  
                                            if (nodes != null && nodes.Count > 0)
                                            {
                                                // Byte 49 is the ASCII digit 1, and any other byte
                                                // reads as false. ReadFlag is set opposite to
                                                // duReadBit.Flag, which removes the node from the
                                                // sweep until Flag flips.
                                                nodes.ForEach(vu=> { vu.Value = data[i] == 49; vu.ReadFlag = !duReadBit.Flag; vu.Timestamp = CurrentTimes; vu.Read = false; });
                                            }
                                            else
                                            {
                                            }
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                                else
                                {
                                    // On a nonzero status no node changes.
                                    ArrayList logs = new ArrayList();
                                    logs.Add(string.Format("错误标记：{0}", strCheckComCode));
                                    Log.GetIns().WriteReadmeLog(logs, Log.LogType.DEBUG, DeviceItem.Name + "Send_Read_Bit");
                                }
                                // The bit-read channel is reopened after both success and error
                                // statuses.
                                duReadBit.Stop();
                            }
                        }
                    }
                    netCallback.Dispose();
                }
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex); }
            finally
            {
              
            }
        }
        /// <summary>
        /// 释放函数
        /// </summary>
        public void Dispose()
        {
            // Aborts each polling thread that is still alive at the moment of the check, including
            // one in its sleep, then releases the four TCP clients.
            try
            {
                // The threads are null when the constructor got a null device.
                if (threadReadBit != null && threadReadBit.IsAlive) { threadReadBit.Abort(); }
                if (threadReadRegsiter != null && threadReadRegsiter.IsAlive) { threadReadRegsiter.Abort(); }
                if (threadWriteBit != null && threadWriteBit.IsAlive) { threadWriteBit.Abort(); }
                if (threadWriteRegsiter != null && threadWriteRegsiter.IsAlive) { threadWriteRegsiter.Abort(); }
                // ?. covers the same null-device case for the clients.
                netTcpClientReadBit?.Dispose();
                netTcpClientReadRegsiter?.Dispose();
                netTcpClientWriteBit?.Dispose();
                netTcpClientWriteRegsiter?.Dispose();
            }
            catch (Exception vex)
            { Log.GetIns().WriteErrorLog(vex, Log.LogType.Hide); }
        }
    }
}
