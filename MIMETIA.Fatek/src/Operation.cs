/*
 * Runs a background loop that exchanges ASCII-hex request frames with a controller over TCP. It
 * reads bit and word elements into the device's node list and writes pending node values back. The
 * constructor wires a DuFunction and two NetTCPClient instances, configures the NetServer
 * endpoint, then starts a thread that calls OperationRW every ScanRate milliseconds while
 * OperationFlag[0] is true. OperationRW picks nodes, builds a frame through Read or
 * WriteBitRegsiter and CheckSumLRC, and sends it. The matching NetComplete handler parses the
 * reply under lockAOperation, updates the nodes, and stops duROW's timer so the next request can
 * go out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;

namespace MIMETIA.Fatek
{
    /// <summary>
    /// Holds one device's connection and polling state. Work runs on the thread started by the
    /// constructor and on the two network callbacks, and both serialise on lockAOperation. When the
    /// Device passed in is null, nothing is created and no thread starts, so the other members
    /// assume DeviceItem, duROW and the clients exist.
    /// </summary>
    public class Operation : IDisposable
    {
        /// <summary>
        /// Source of all configuration: endpoint, station number, timeouts and scan rate. It also
        /// holds the SubItems and SystemItems node lists, which request building reads and reply
        /// parsing mutates. OperationFlag[0] keeps the poll loop alive. OperationFlag[1], when
        /// present and true, switches on the diagnostic log lines written throughout.
        /// </summary>
        protected Device DeviceItem = null;
        public string ID { get; set; }

        public string DeviceName { get; set; }

        /// <summary>
        /// Outstanding-request guard and pass state. Its timer being enabled means a request is in
        /// flight. FunctionCode says whether the current pass reads or writes. RFlag and WFlag mark
        /// which nodes were already handled in the current pass, which OperationRW relies on to
        /// walk through the nodes.
        /// </summary>
        private DuFunction duROW = null;

        /// <summary>
        /// Taken by OperationRW and by both NetComplete handlers. This keeps node selection, the
        /// toggling of duROW flags and the applying of replies to the same Node objects from
        /// interleaving.
        /// </summary>
        protected object lockAOperation = new object();
        protected object lockRead = new object();
        protected object lockWrite = new object();

        /// <summary>
        /// Endpoint description passed to every Send call; InitLoadItems fills it in once.
        /// </summary>
        protected NetServer netServer;
        /// <summary>
        /// Reads and writes use separate clients, so each reply arrives at the handler that knows
        /// how to parse that command.
        /// </summary>
        protected NetTCPClient<Node> netTcpClientRead;
        protected NetTCPClient<Node> netTcpClientWrite;
        private Thread threadRW;
        /// <summary>
        /// The order matters: duROW and the clients are wired first, and ID is set before
        /// InitLoadItems because its log line includes the ID. The thread starts last, so the
        /// endpoint is configured before the first request. Any exception is logged and swallowed,
        /// and the caller still gets the object.
        /// </summary>
        public Operation(Device DeviceItem)
        {
            try
            {
                this.DeviceItem = DeviceItem;
                if (this.DeviceItem != null)
                {
                    // Every instance starts in read mode. RequestTimeout is handed to DuFunction
                    // as its timeout, and when it elapses DuROW_TimeElapsedComplete is raised.
                    duROW = new DuFunction("ROW", FCodeEnum.ReadBitRegsiter, DeviceItem.RequestTimeout);
                    duROW.TimeElapsedComplete += DuROW_TimeElapsedComplete;

                    netTcpClientRead = new NetTCPClient<Node>();
                    // Each client raises NetComplete with the NetCallback that was passed to its
                    // Send. That is how a reply finds the request's ComCodes, StartItem and
                    // ItemValues.
                    netTcpClientRead.NetComplete += NetTcpClientRead_NetComplete;

                    netTcpClientWrite = new NetTCPClient<Node>();
                    netTcpClientWrite.NetComplete += netTcpClientWrite_NetComplete;
                    ID = Guid.NewGuid().ToString();
                    InitLoadItems();
                    //重读写螺线管
                    threadRW = new Thread(new ParameterizedThreadStart(RWBitRegsiterThread));
                    // Started without an argument, so RWBitRegsiterThread receives null, which it
                    // does not use.
                    threadRW.Start();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }

        /// <summary>
        /// D8000 寄存器 R 超时事件
        /// </summary>
        /// <param name="duName"></param>
        private void DuROW_TimeElapsedComplete(string duName)
        {
            // With diagnostics on, writes a timeout line naming the DuFunction and the
            // FunctionCode at that moment, so the log shows whether a read or a write pass
            // stalled. It does not stop the timer, resend or change the pass state. The Count() >
            // 1 check guards the index into OperationFlag.
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList strSendHexData = new ArrayList();
                    strSendHexData.Add(string.Format("{0}:超时,{1}", duName, duROW.FunctionCode.ToString()));

                    // The log channel key is the device name plus the device number plus a suffix.
                    // Other suffixes below separate the send, read and write traces for the same
                    // device.
                    Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }




        /// <summary>
        /// D8004 寄存器 写 超时事件
        /// </summary>
        /// <param name="duName"></param>
        private void DuWriteBit_TimeElapsedComplete(string duName)
        {
            try
            {

                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList strSendHexData = new ArrayList();
                    strSendHexData.Add(string.Format("{0}:超时", duName));

                    Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }

        }

        private void DuReadBitRegsiter_TimeElapsedComplete(string duName)
        {
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList strSendHexData = new ArrayList();
                    strSendHexData.Add(string.Format("{0}:超时", duName));

                    Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");





                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }
        protected void InitLoadItems()
        {
            // Logs a load line carrying the generated ID and device name, then copies the device's
            // address, port and number into a fresh NetServer. An exception is logged and leaves
            // netServer in whatever state it had reached.
            try
            {
                ArrayList tmpArraylist = new ArrayList();
                tmpArraylist.Add(string.Format("加载 {0},{1}", ID, DeviceItem.Name));
                Log.GetIns().WriteReadmeLog(tmpArraylist, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo);

                netServer = new MIMETIA.Interface.NetWork.NetServer();
                netServer.RemoteIP = DeviceItem.RemoteIP;
                netServer.RemotePort = DeviceItem.RemotePort;
                netServer.DeviceNo = DeviceItem.DeviceNo;
                // The receive timeout is floored at 50. RequestTimeout 30 gives 50 and 200 stays
                // 200, so a zero or tiny configured value does not reach the socket.
                netServer.ReceiveTimeout = DeviceItem.RequestTimeout > 50 ? DeviceItem.RequestTimeout : 50;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }


        #region 重新读写报警
        private void RWBitRegsiterThread(object Value)
        {
            try
            {
                // The condition is checked once per cycle, so clearing OperationFlag[0] ends the
                // thread after the current sleep, and an empty OperationFlag ends it at once. An
                // exception from one cycle is logged and the loop continues.
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    try
                    {
                        OperationRW();


                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);

                    }

                    // ScanRate is the pause between cycles in milliseconds. While a request is
                    // outstanding, OperationRW returns without sending, so such a cycle only
                    // waits.
                    Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception ex)
            {
                // Reached only when the loop condition itself throws; the thread then ends after
                // logging.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);

            }
            finally
            {
            }

        }
        #endregion
        #region 读 线圈 输入 输出 之 报警
        private void ReadBitRegsiterThread(object Value)
        {
            try
            {
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    try
                    {
                        OperationRead();


                    }
                    catch (Exception ex)
                    {


                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
                    }

                    Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
            finally
            {
            }

        }
        #endregion
        #region 写 线圈 输入 输出 之 报警
        private void WriteBitRegsiterThread(object Value)
        {
            try
            {
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    try
                    {
                        OperationWrite();
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
                    }

                    Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            {


                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
            finally
            {
            }

        }
        #endregion

        private void OperationRW()
        {
            // Sends at most one request per call, and only when duROW's timer is not enabled,
            // meaning no earlier request is still awaiting its reply. It starts the timer before
            // choosing nodes. The branches that find no nodes stop the timer again so the next
            // cycle is not blocked. Pending priority writes always pre-empt the current read or
            // write pass.
            try
            {
                lock (lockAOperation)
                {
                    if (duROW.timersTimer.Enabled == false)
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList strSendHexData = new ArrayList();
                            // Diagnostic trace of the guard state and the current pass before
                            // anything is chosen.
                            strSendHexData.Add("duROWState:" + duROW.timersTimer.Enabled.ToString());
                            strSendHexData.Add("FunctionCode:" + duROW.FunctionCode.ToString());

                            Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");
                        }
                        // Milliseconds since 1970-01-01, computed from local DateTime.Now. The
                        // reply handlers compute Timestamp the same way.
                        TimeSpan ts2 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        long CurrentTimes = (long)ts2.TotalMilliseconds;

                        // Marks a request as outstanding before node selection. Stop comes from a
                        // reply handler or from one of the no-work branches below.
                        duROW.Start();



                        // Only nodes whose WriteTimeSpan lies inside the last DeviceItem.Timeout
                        // milliseconds are considered. With now = 1,000,000 and Timeout = 5,000, a
                        // node qualifies when WriteTimeSpan >= 995,000.
                        var WNodeAll = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();

                        // Priority writes need a defined SoftElement, Write set and WritePriority
                        // above 0. They are sent ahead of the FunctionCode pass, whatever that
                        // pass currently is.
                        var WNode = WNodeAll.Where(item => item.SoftElement > SoftElementEnum.未定义 && item.Write && item.WritePriority > 0).ToList();
                        if (WNode != null && WNode.Count() > 0)
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                ArrayList strSendHexData = new ArrayList();
                                strSendHexData.Add("duROWState:" + duROW.timersTimer.Enabled.ToString());
                                strSendHexData.Add("FunctionCode:" + duROW.FunctionCode.ToString());
                                strSendHexData.Add("WritePriority:" + WNode.Count());

                                Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");
                            }
                            // Above 32 nodes the set is split by WriteFlag. A successful write
                            // sets each written node's WriteFlag to !WFlag. Sending the nodes that
                            // still equal WFlag therefore works through them batch by batch. When
                            // none match, WFlag flips and the other group becomes current, which
                            // is never empty at that point because every node then equals the new
                            // WFlag.
                            if (WNode.Count() > 32)
                            {



                                var rewriteItemss = WNode.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                if (rewriteItemss.Count > 0)
                                {
                                    SendWrite(rewriteItemss);
                                }
                                else
                                {
                                    duROW.WFlag = !duROW.WFlag;
                                    SendWrite(WNode.Where(item => item.WriteFlag == duROW.WFlag).ToList());

                                }

                            }
                            else
                            {
                                // With 32 or fewer nodes all are offered. SendWrite still stops at
                                // 32 register words, so for example 20 Int32 nodes send only the
                                // first 16.
                                SendWrite(WNode);
                            }

                        }
                        else
                        {
                            // No priority write is pending, so the current pass decides the
                            // request.
                            switch (duROW.FunctionCode)
                            {
                                case FCodeEnum.ReadBitRegsiter:
                                    // A node is a read candidate when either ReadTimeline or
                                    // ReadTimeSpan lies in the Timeout window. The filter that
                                    // follows keeps nodes explicitly flagged with Read, plus those
                                    // not yet read in this pass. A successful read sets ReadFlag
                                    // to !RFlag and Read to false, which removes the node until
                                    // RFlag flips.
                                    var RNodeAll = DeviceItem.SubItems.Where(item => item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout || item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    var RNode = RNodeAll.Where(item => item.SoftElement > SoftElementEnum.未定义 && (item.Read || (item.ReadFlag == duROW.RFlag))).ToList();

                                    if (RNode != null && RNode.Count() > 0)
                                    {
                                        // SendRead sends only the nodes that share the first
                                        // node's SoftElement. Other element kinds wait for later
                                        // cycles of the same pass.
                                        SendRead(RNode);
                                    }
                                    else
                                    {

                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList strSendHexData = new ArrayList();
                                            strSendHexData.Add("Read Stop:");
                                            Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");
                                        }

                                        // Nothing is left to read. Stop the timer started above,
                                        // and flip RFlag so every node read in this pass matches
                                        // the filter again. Then switch to the write pass.
                                        // Example: with RFlag false, a read node gets ReadFlag
                                        // true, and after the flip RFlag is true, so the node is
                                        // eligible in the next read pass.
                                        duROW.Stop();
                                        duROW.RFlag = !duROW.RFlag;
                                        duROW.FunctionCode = FCodeEnum.WriteBitRegsiter;
                                    }
                                    break;
                                case FCodeEnum.WriteBitRegsiter:
                                    // The same time window as the priority writes, but any node
                                    // with Write set and a defined SoftElement qualifies, whatever
                                    // its WritePriority.
                                    var WNodeAlll = DeviceItem.SubItems.Where(item => item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Cast<Node>().ToList();
                                    var WNodel = WNodeAlll.Where(item => item.SoftElement > SoftElementEnum.未定义 && item.Write).ToList();
                                    if (WNodel != null && WNodel.Count() > 0)
                                    {
                                        // The same WriteFlag batching as the priority branch
                                        // applies when more than 32 nodes are pending.
                                        if (WNodel.Count() > 32)
                                        {



                                            var rewriteItemss = WNodel.Where(item => item.WriteFlag == duROW.WFlag).ToList();
                                            if (rewriteItemss.Count > 0)
                                            {
                                                SendWrite(rewriteItemss);
                                            }
                                            else
                                            {
                                                duROW.WFlag = !duROW.WFlag;
                                                SendWrite(WNodel.Where(item => item.WriteFlag == duROW.WFlag).ToList());

                                            }

                                        }
                                        else
                                        {
                                            SendWrite(WNodel);
                                        }

                                    }
                                    else
                                    {

                                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                        {
                                            ArrayList strSendHexData = new ArrayList();
                                            strSendHexData = new ArrayList();
                                            strSendHexData.Add("Write Stop:");
                                            Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");

                                        }
                                        // The write pass is done. Stop the timer, flip WFlag so
                                        // nodes written in this pass fall into the current group
                                        // again, and return to reading.
                                        duROW.Stop();
                                        duROW.WFlag = !duROW.WFlag;
                                        duROW.FunctionCode = FCodeEnum.ReadBitRegsiter;
                                    }
                                    break;
                                default:
                                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                                    {
                                        ArrayList strSendHexData = new ArrayList();
                                        strSendHexData = new ArrayList();
                                        strSendHexData.Add("default Stop:");
                                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");
                                    }
                                    // Any other FunctionCode value is reset to reading, and the
                                    // timer is stopped so the next cycle can send.
                                    duROW.FunctionCode = FCodeEnum.ReadBitRegsiter;
                                    duROW.Stop();
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }

        private void OperationRead()
        {
            try
            {
                lock (lockAOperation)
                {


                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }


        private void OperationWrite()
        {
            try
            {
                lock (lockAOperation)
                {


                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }


        protected void SendRead(List<Node> BitNodes)
        {
            // Builds and sends one read request covering nodes of a single SoftElement, starting
            // at their lowest address. The ItemValues copies made here carry identity and type but
            // no values, and travel with the callback. NetTcpClientRead_NetComplete maps reply
            // positions back to them through StartItem.AddressNumber.
            try
            {
                


                // OperationRW passes a non-empty list. An empty one makes rFirst null and ends in
                // the catch below without sending.
                var rFirst = BitNodes.FirstOrDefault();
                SoftElementEnum FirstComCode = rFirst.SoftElement;
               
                List<Node> RItems = BitNodes.Where(ncc => ncc.SoftElement == FirstComCode).ToList();

                // True when the element code lies between T_R绝对地址 and Y_R绝对地址 in enum order. It
                // picks both the reply command expected in ComCodes and the frame length accepted
                // below.
                bool IsWoedAddr = FirstComCode >= SoftElementEnum.T_R绝对地址 && FirstComCode <= SoftElementEnum.Y_R绝对地址;
                int MaxAddr;
                int MinAddr;
                int RecLength;
                // Read returns the frame and four values. ReadLength is the number of points
                // requested and RecLength is the byte size of the expected reply. MinAddr and
                // MaxAddr give the address span the request covers.
                byte[] buffer = Read(RItems, out int ReadLength, out RecLength, out MinAddr, out MaxAddr);



                
                NetCallback<Node> netCallback = new NetCallback<Node>();
                // These are the ASCII bytes of the command the reply must echo: 0x34 0x34 is "44"
                // and 0x34 0x36 is "46". The completion handler compares them, decoded as text,
                // with reply bytes 3 and 4.
                netCallback.ComCodes = IsWoedAddr ? new byte[] { 0x34, 0x34 } : new byte[] { 0x34, 0x36 };
                netCallback.Length = ReadLength;
                // The buffer is sized for the reply that Read predicts.
                netCallback.buffer = new byte[RecLength]; ;
                netCallback.StartItem = new Node();
                netCallback.StartItem.SoftElement = FirstComCode;
                netCallback.StartItem.AddressNumber = MinAddr;
                netCallback.ItemValues = new List<Node>();
                // Only nodes up to MaxAddr are attached, matching the span the request covers.
                // Nodes beyond it keep ReadFlag equal to RFlag and stay candidates for a later
                // cycle.
                foreach (var item in RItems.Where(ma => ma.AddressNumber <= MaxAddr))
                {
                    netCallback.ItemValues.Add(new Node
                    {
                        Address = item.Address,
                        DataType = item.DataType,
                        AddressNumber = item.AddressNumber,
                        SoftElement = item.SoftElement,
                        NodeId = item.NodeId,
                        FatekAddress = item.FatekAddress
                    }
                    );
                }

                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList strSendHexData = new ArrayList();
                    strSendHexData.Add("duROWState:" + duROW.timersTimer.Enabled.ToString());
                    strSendHexData.Add("Send_BR_Start:" + MinAddr);
                    strSendHexData.Add("Send_BR_Element:" + FirstComCode.ToString());
                    strSendHexData.Add("Send_BR:" + BitConverter.ToString(buffer));
                    // The text form shows the frame as readable characters, because every byte
                    // between the framing bytes is an ASCII hex digit.
                    strSendHexData.Add("Send_BR:" + Encoding.UTF8.GetString(buffer));
                    Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read_BitRegsiter");
                    Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");

                }
                // The frame is 10 bytes plus the FatekAddress length: start byte, two station
                // characters, two command characters, two count characters, the address, two
                // checksum characters and the end byte. So only 5-character addresses are sent in
                // the IsWoedAddr range and 6-character ones otherwise. Any other length, including
                // the empty frame from a failed Read, is not sent and is logged only with
                // diagnostics on.
                if (buffer.Length == (IsWoedAddr ? 15 : 16))
                {

                    netTcpClientRead.Send(netServer, netCallback, buffer);
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {

                        ArrayList strSendHexData = new ArrayList();
                        strSendHexData.Add(string.Format("Send:指令{0},错误{1}", Encoding.UTF8.GetString(netCallback.ComCodes), BitConverter.ToString(buffer)));
                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read_BitRegsiter");





                    }
                }



            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }
        protected void SendWrite(List<Node> RegsiterNode)
        {
            // Packs pending node values into one write request of at most 32 register words. Each
            // value is converted to the hex text that WriteBitRegsiter embeds. Each packed entry
            // keeps its WriteValue, so the reply handler can store exactly what was written.
            try
            {


                NetCallback<Node> netCallback = new NetCallback<Node>();
                netCallback.ComCodes = new byte[] { 0x34, 0x39 };
                netCallback.StartItem = new Node();
                netCallback.ItemValues = new List<Node>();






                foreach (var item in RegsiterNode)
                {
                    // Words already packed, where Int32, UInt32 and Single count 2 and the rest
                    // count 1. A 32-bit item fits while addLen < 31, and a 16-bit or Boolean item
                    // while addLen < 32, so a frame never exceeds 32 words. Example: after 15
                    // Int32 (30 words) a 16th is taken, since 30 < 31, giving 32, and the 17th
                    // ends the loop.
                    var addLen = netCallback.ItemValues.Select(wl => wl.DataType == TypeCode.Int32 || wl.DataType == TypeCode.UInt32 || wl.DataType == TypeCode.Single ? 2 : 1).Sum();

                    if (!(((item.DataType == TypeCode.Int32 || item.DataType == TypeCode.UInt32 || item.DataType == TypeCode.Single) && addLen < 31)
                        || ((item.DataType == TypeCode.UInt16 || item.DataType == TypeCode.Int16 || item.DataType == TypeCode.Boolean) && addLen < 32)))
                    {
                        // The first node that does not fit, or whose DataType is none of the six
                        // handled types, ends packing. The nodes after it stay pending for a later
                        // cycle even if they are smaller.
                        break;
                    }

                    // WriteValue must be non-null and its runtime type name must equal the
                    // TypeCode name. For example, a boxed int is named "Int32" and matches
                    // TypeCode.Int32. Nodes that fail are skipped without being counted, and the
                    // unboxing casts below match the boxed type.
                    if (item.WriteValue != null && item.WriteValue.GetType().Name == item.DataType.ToString())
                    {
                        if (item.DataType == TypeCode.Boolean)
                        {

                            // A Boolean becomes the integer 1 or 0 and is later written as the
                            // single character "1" or "0".
                            netCallback.ItemValues.Add(new Node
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
                            Int16 Value = (Int16)item.WriteValue;

                            // Four hex digits in two's complement: 500 gives "01F4" and -1 gives
                            // "FFFF".
                            string tmpHexLocation = Value.ToString(string.Format("X{0}", 4));

                            netCallback.ItemValues.Add(new Node
                            {
                                Address = item.Address,
                                FatekAddress = item.FatekAddress,
                                AddressNumber = item.AddressNumber,
                                SoftElement = item.SoftElement,
                                NodeId = item.NodeId,
                                DataType = item.DataType,
                                Value = tmpHexLocation,
                                WriteValue = item.WriteValue
                            });
                        }
                        else if (item.DataType == TypeCode.UInt16)
                        {

                            UInt16 Value = (UInt16)item.WriteValue;
                            // Same four-digit form as Int16; 65535 gives "FFFF".
                            string tmpHexLocation = Value.ToString(string.Format("X{0}", 4));

                            netCallback.ItemValues.Add(new Node
                            {
                                Address = item.Address,
                                FatekAddress = item.FatekAddress,
                                AddressNumber = item.AddressNumber,
                                SoftElement = item.SoftElement,
                                NodeId = item.NodeId,
                                DataType = item.DataType,
                                Value = tmpHexLocation,
                                WriteValue = item.WriteValue
                            });
                        }
                        else if (item.DataType == TypeCode.Int32)
                        {

                            Int32 Value = (Int32)item.WriteValue;

                            // Eight hex digits with the high word first: 70000 gives "00011170".
                            string tmpHexLocation1 = Value.ToString(string.Format("X{0}", 8));

                            netCallback.ItemValues.Add(new Node
                            {
                                Address = item.Address,
                                FatekAddress = item.FatekAddress,
                                AddressNumber = item.AddressNumber,
                                SoftElement = item.SoftElement,
                                NodeId = item.NodeId,
                                DataType = item.DataType,
                                Value = tmpHexLocation1,
                                WriteValue = item.WriteValue
                            });
                        }
                        else if (item.DataType == TypeCode.UInt32)
                        {
                            UInt32 Value = (UInt32)item.WriteValue;
                            string tmpHexLocation1 = Value.ToString(string.Format("X{0}", 8));

                            netCallback.ItemValues.Add(new Node
                            {
                                Address = item.Address,
                                FatekAddress = item.FatekAddress,
                                AddressNumber = item.AddressNumber,
                                SoftElement = item.SoftElement,
                                NodeId = item.NodeId,
                                DataType = item.DataType,
                                Value = tmpHexLocation1,
                                WriteValue = item.WriteValue
                            });
                        }
                        else if (item.DataType == TypeCode.Single)
                        {

                            float Value = (float)item.WriteValue;

                            // The float's IEEE 754 bit pattern as eight hex digits, so 1.0f gives
                            // "3F800000". The read handler reverses this.
                            string tmpHexLocation1 = BitConverter.ToUInt32(BitConverter.GetBytes(Value), 0).ToString(string.Format("X{0}", 8));

                            netCallback.ItemValues.Add(new Node
                            {
                                Address = item.Address,
                                FatekAddress = item.FatekAddress,
                                AddressNumber = item.AddressNumber,
                                SoftElement = item.SoftElement,
                                NodeId = item.NodeId,
                                DataType = item.DataType,
                                Value = tmpHexLocation1,
                                WriteValue = item.WriteValue
                            });
                        }
                    }
                }

                // When no node could be packed, no frame is built or sent.
                if (netCallback.ItemValues.Count > 0)
                {
                    int ComLength;
                    int RecLength;
                    // WriteBitRegsiter returns the frame, the entry count and the expected reply
                    // size of 9 bytes.
                    byte[] buffer = WriteBitRegsiter(netCallback, out ComLength, out RecLength);
                    netCallback.Length = ComLength;
                    netCallback.buffer = new byte[RecLength]; ;


                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList strSendHexData = new ArrayList();

                        strSendHexData.Add("duROWState:" + duROW.timersTimer.Enabled.ToString());
                        strSendHexData.Add("Send_W_W:" + BitConverter.ToString(buffer));
                        strSendHexData.Add("Send_W_W:" + Encoding.UTF8.GetString(buffer));
                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Write_BitRegsiter");
                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");

                    }
                    // The frame length is 10 plus the text of the entries. Anything under 16,
                    // including the empty array returned when building fails, is not sent.
                    if (buffer.Length >= 16)
                    {
                        netTcpClientWrite.Send(netServer, netCallback, buffer);
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {

                            ArrayList strSendHexData = new ArrayList();
                            strSendHexData.Add(string.Format("Send:指令{0},错误{1}", "49 Byte", BitConverter.ToString(buffer)));
                            Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Write_BitRegsiter");
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }






        /// <summary>
        /// 读取
        /// </summary>
        /// <param name="RItems">读取的节点</param>
        /// <param name="ComLength">读取点数</param>
        /// <param name="RecLength">返回长度</param>
        /// <param name="MinAddr">起始地址</param>
        /// <param name="MaxAddr">结束地址</param>
        /// <returns></returns>
        byte[] Read(List<Node> RItems, out int ComLength, out int RecLength, out int MinAddr, out int MaxAddr)
        {
            ///samplecode 
            //ds Request Read Data Format
            // [Station][Command][ ][elementNO.][ReadPoints][check sum][CR]
            //01         44           0   0     1           03

            //ds D register Sample Code
            //D0 = 0001H
            //D1 = 0002H
            //D2 = 0003H
            //D3 = 0004H
            //Request:
            // 01 44 046403<cr>
            // 
            //Response:
            // 01 06 44 FF 34 00 01 00 02 00 03 00 04 43<cr> For PLC Response NAK
            // or
            // 01 06 44 FF 34 00 01 00 02 00 03 00 04 43<cr> For PLC Response ACK and
            //Data.

            ////Range = 1 ~ (64-128) Points 64 for S. 128 for S1
            try
            {
                // Builds one read request from the lowest address upward. The element kind of the
                // lowest node selects a bit read ("44", one reply byte per point) or a word read
                // ("46", four reply characters per register). CheckSumLRC then frames the request.
                byte[] tmpBuffer = new byte[0];

                // All RItems share one SoftElement, so ordering by AddressNumber gives the start
                // address. An empty list throws, and the catch returns zero lengths and an empty
                // frame.
                var MinNode = RItems.OrderBy(mna => mna.AddressNumber).FirstOrDefault();
                MinAddr = MinNode.AddressNumber;

                int ItemLength = 1;
                ushort ReadValue = 1;
                var halfRItems = RItems;

                // 判断元件代码,线圈、内部输入、定时器触点、计数器触点、 I/O 的触点 
                switch (MinNode.SoftElement)
                {
                    case SoftElementEnum.X_R绝对地址:
                    case SoftElementEnum.Y_R绝对地址:
                    case SoftElementEnum.M相对地址触点:
                    case SoftElementEnum.S阶段地址触点:
                    case SoftElementEnum.T_R绝对地址:
                    case SoftElementEnum.C_R绝对地址:
                        // Nodes within 256 addresses of the start are covered, and the highest of
                        // them sets MaxAddr. Example: nodes at 10, 12 and 20 give ReadValue 11,
                        // sent as "0B", and RecLength 20, which is one byte per point plus 9.
                        var node = halfRItems.Where(mnd => mnd.AddressNumber < MinNode.AddressNumber + 256).OrderBy(mna => mna.AddressNumber).LastOrDefault();

                        MaxAddr = node.AddressNumber;
                        ReadValue = (ushort)(node.AddressNumber - MinNode.AddressNumber + 1);
                        if (ReadValue > 0)
                        {
                            // The filter caps the span at 256, and a full 256-point span is sent
                            // as count "00" with 265 reply bytes expected.
                            if (ReadValue >= 256)
                            {
                                ItemLength = 0;
                            }
                            else
                            {
                                ItemLength = ReadValue;
                            }
                        }
                        else
                        {
                            ItemLength = 1;
                        }
                        RecLength = ItemLength == 0 ? 256 + 9 : ItemLength + 9;
                        //插入指令：



                        //ds Request Read Data Format
                        // [Station][Command][ ][elementNO.][ReadPoints][check sum][CR]
                        //01         44           0   0     1           03
                        var strSend = (DeviceItem.StationNo).ToString("X2") + "44" + ItemLength.ToString("X2") + MinNode.FatekAddress;

                        // The request text is the station in two hex digits, "44", the count in
                        // two hex digits and the start node's FatekAddress. CheckSumLRC adds the
                        // framing bytes and the checksum.
                        tmpBuffer = CheckSumLRC(strSend);
                        break;
                    case SoftElementEnum.T_R当前值:
                    case SoftElementEnum.C_R当前值:
                    case SoftElementEnum.DT当前值:
                    case SoftElementEnum.DC当前值:
                    case SoftElementEnum.D相对地址:

                        // Nodes within 63 registers of the start are included, so even a 32-bit
                        // node at the last address needs at most 64 words, the count cap below.
                        var tmpRItem = halfRItems.Where(mnd => mnd.AddressNumber < MinNode.AddressNumber + 63).OrderBy(mna => mna.AddressNumber).ToList();
                        var lasttmpRItem = tmpRItem.LastOrDefault();



                        MaxAddr = lasttmpRItem.AddressNumber;
                        //ds Read 双字对定时/计数器当前值和D寄存器
                        //[Station][Command][ ][HEAD NO . of element][No . of points][check sum][CR] 

                        if (lasttmpRItem.DataType == TypeCode.Int32 || lasttmpRItem.DataType == TypeCode.UInt32 || lasttmpRItem.DataType == TypeCode.Single)
                        {
                            // A 32-bit last node occupies its own address and the next one, hence
                            // the extra 1. Example: a start at 100 and an Int32 last node at 110
                            // give ReadValue 12, sent as "0C". RecLength is then 12*4+9 = 57.
                            ReadValue = (ushort)(lasttmpRItem.AddressNumber + 1 - MinNode.AddressNumber + 1);

                        }
                        else
                        {
                            ReadValue = (ushort)(lasttmpRItem.AddressNumber - MinNode.AddressNumber + 1);
                        }

                        if (ReadValue > 0)
                        {
                            if (ReadValue >= 64)
                            {
                                ItemLength = 64;
                            }
                            else
                            {
                                ItemLength = ReadValue;
                            }

                        }
                        else
                        {
                            ItemLength = 1;
                        }
                        RecLength = ItemLength * 4 + 9;
                        // Same layout as the bit request, with command "46" and the register
                        // count.
                        var strSend2 = (DeviceItem.StationNo).ToString("X2") + "46" + ItemLength.ToString("X2") + MinNode.FatekAddress;


                        tmpBuffer = CheckSumLRC(strSend2);
                        break;
                    default:
                        // Unlisted element kinds produce an empty frame with zero reply length
                        // while ComLength stays 1. SendRead then declines to send because the
                        // length check fails.
                        MaxAddr = 0;
                        RecLength = 0;
                        break;
                }

                ComLength = ItemLength;

                return tmpBuffer;



            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
                ComLength = 0;
                RecLength = 0;
                MinAddr = 0;
                MaxAddr = 0;
                return new byte[0];
            }
        }
        byte[] WriteBitRegsiter(NetCallback<Node> netCallBack, out int ComLength, out int RecLength)
        {
            try
            {
                ///samplecode 
                //md Request Write Data Format
                // [Station][Command][ ][elementNO.][WritePoints] .. [Data(s)] .. [check sum][CR]
                //01         49           1   Y     1               0 1          03

                //ds D(word elements) and T/C current value Sample Code
                //D0 = 0001H, D1 = 0002H, D2 ~ D100 = 0000H
                //Write D0 and D1 only
                //Request:
                // 01 49 03 44 0002 0001 0002 0003 6B <cr>
                //  
                // Response:
                // 01 03 49 FF B A <cr> For PLC Response NAK
                // or
                // 01 03 49 FA 23<cr> For PLC Response ACK. (ACK - Acknowledgement O.K.)

                byte[] tmpBuffer = new byte[0];

                int WritePoints = 1;

                string tmpDataStr = "";

                WritePoints = (ushort)netCallBack.ItemValues.Count;
                string[] tempwValue = new string[netCallBack.ItemValues.Count];
                for (int Index = 0; Index < tempwValue.Count(); Index++)
                {
                    tempwValue[Index] = string.Format("{0}{1}{2}",
                        (netCallBack.ItemValues[Index].DataType == TypeCode.Int32 || netCallBack.ItemValues[Index].DataType == TypeCode.UInt32 || netCallBack.ItemValues[Index].DataType == TypeCode.Single) ? "D" : "",
                        netCallBack.ItemValues[Index].FatekAddress, netCallBack.ItemValues[Index].Value);
                }



                tmpDataStr = (DeviceItem.StationNo).ToString("X2") + "49" + WritePoints.ToString("X2") + string.Join("", tempwValue);
                tmpBuffer = CheckSumLRC(tmpDataStr);
                ComLength = WritePoints;
                RecLength = 9;

                return tmpBuffer;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
                ComLength = 0;
                RecLength = 0;
                return new byte[0];
            }
        }


        public byte[] CheckSumLRC(string strValue)
        {
            // Frames a request as the byte 0x02, the bytes of strValue, two ASCII hex characters
            // of the checksum, and the byte 0x03. The checksum is the sum of every preceding byte,
            // including 0x02, modulo 256. On an exception the error is logged and an empty array
            // is returned, which the callers' length checks reject.
            try
            {
                // Each byte becomes two hex characters, so the nibbles can be summed column by
                // column below.
                byte[] byteValues = Encoding.Default.GetBytes(strValue);
                StringBuilder stringValues = new StringBuilder();
                for (int i = 0; i < byteValues.Length; i++)
                {
                    stringValues.AppendFormat("{0:X2}", byteValues[i]);
                }
                string xss = stringValues.ToString();

                //建立二维数组，每个元素保存两个16进制数
                char[,] ch = new char[(xss.Length / 2) + 1, 2];
                //第一个元素的第一个位置填入ASCII码2
                ch[0, 0] = '0';
                ch[0, 1] = '2';

                //然后进行数据拷贝
                for (int x = 0; x < xss.Length; x++)
                {
                    //如果x为偶数
                    if (x % 2 == 0)
                    {
                        ch[(x / 2) + 1, 0] = xss[x];
                    }
                    else
                    {
                        ch[(x / 2) + 1, 1] = xss[x];
                    }
                }

                char[,] tailStr = new char[1, 2];
                if (ch.GetLength(1) == 2)
                {
                    string lYNum = "";
                    string hYNum = "";
                    int yVal = 0;
                    // The low-nibble column is summed first. Its sum mod 16 is the low checksum
                    // digit, and sum / 16 carries into the high-nibble column, whose sum mod 16 is
                    // the high digit; together this is the byte sum mod 256. Example: strValue
                    // "01" gives bytes 02 30 31. The low column is 2+0+1 = 3 and the high column
                    // is 0+3+3 = 6, so the checksum is "63", equal to 0x02+0x30+0x31.
                    for (int n = ch.GetLength(1) - 1; n >= 0; n--)
                    {
                        for (int y = 0; y < ch.GetLength(0); y++)
                        {
                            //逐个将二维数组的值进行转换
                            yVal += int.Parse(ch[y, n].ToString(), System.Globalization.NumberStyles.HexNumber);
                        }
                        //如果是低位
                        if (n == 1)
                        {
                            //进行除16取余操作
                            lYNum = (yVal % 16).ToString("X");
                            yVal = yVal / 16;
                        }
                        else
                        {
                            hYNum = (yVal % 16).ToString("X");
                        }
                    }
                    // Last() keeps one digit each, and the mod-16 step has already made every
                    // digit a single character.
                    tailStr[0, 0] = hYNum.ToCharArray().Last();
                    tailStr[0, 1] = lYNum.ToCharArray().Last();
                }

                // There is room for every row as a byte, plus two checksum characters and the end
                // byte. For "01" that is 3 + 3 = 6 bytes: 02 30 31 36 33 03.
                byte[] tmpBytes = new byte[ch.GetLength(0) + 3];
                //然后将十六进制的byte完成转换
                for (int n = 0; n < ch.GetLength(0); n++)
                {
                    tmpBytes[n] = Convert.ToByte(ch[n, 0].ToString() + ch[n, 1].ToString(), 16);
                }

                //进行结尾验证，增加结束码
                var asciiEndStr = Encoding.Default.GetBytes(tailStr[0, 0].ToString() + tailStr[0, 1].ToString());
                int num = 3;
                foreach (var item in asciiEndStr)
                {
                    //将十进制的asc码转换为16进制，再转换为byte
                    tmpBytes[tmpBytes.Length - num] = Convert.ToByte(Convert.ToString(item, 16), 16);
                    num -= 1;
                    if (num == 1)
                    {
                        break;
                    }
                }
                //最后赋值一个03
                tmpBytes[tmpBytes.Length - 1] = Convert.ToByte("03", 16);

                return tmpBytes;

            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.Local);
                return new byte[0];
            }

        }
        private void netTcpClientWrite_NetComplete(object sender, NetCallback<Node> netCallback, byte[] data, bool Error)
        {
            // Handles a write reply under lockAOperation. The two characters at reply bytes 3–4
            // must equal the ComCodes the request was sent with. Only then are the nodes updated
            // and duROW's timer stopped, so a short or unmatched reply leaves the timer running.
            try
            {

                lock (lockAOperation)
                {
                    // With diagnostics on, the raw reply goes to both the write log and the shared
                    // Send_Read log, interleaved with the request lines.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList strSendHexData = new ArrayList();
                        strSendHexData.Add("Return:" + BitConverter.ToString(data));
                        strSendHexData.Add("Return:" + Encoding.UTF8.GetString(data));
                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Write_BitRegsiter");
                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");

                    }

                    // 9 bytes is the reply size WriteBitRegsiter predicts. The command is read
                    // from bytes 3–4 and the error digit from byte 5, so anything shorter is
                    // ignored.
                    if (data.Length >= 9)
                    {
                        string tmpAgreement = Encoding.UTF8.GetString(netCallback.ComCodes);
                        byte[] tmpAgreement1 = new byte[2];
                        Array.Copy(data, 3, tmpAgreement1, 0, tmpAgreement1.Length);
                        string revTAgreement = Encoding.UTF8.GetString(tmpAgreement1);

                        if (tmpAgreement == revTAgreement)
                        {
                            ///samplecode 
                            //md Request Write Data Format
                            // [Station][Command][ ][elementNO.][WritePoints] .. [Data(s)] .. [check sum][CR]
                            //01         49           1   Y     1               0 1          03

                            //ds D(word elements) and T/C current value Sample Code
                            //D0 = 0001H, D1 = 0002H, D2 ~ D100 = 0000H
                            //Write D0 and D1 only
                            //Request:
                            // 01 49 03 44 0002 0001 0002 0003 6B <cr>
                            //  
                            // Response:
                            // 01 03 49 FF B A <cr> For PLC Response NAK
                            // or
                            // 01 03 49 FA 23<cr> For PLC Response ACK. (ACK - Acknowledgement O.K.)
                            int ErrorCode = 0;


                            //元件代码

                            if (revTAgreement == "49")
                            {
                                TimeSpan ts2 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                long CurrentTimes = (long)ts2.TotalMilliseconds;
                                // Records the time of the last reply on the
                                // InputIsReadCommunicationReturn system node, if one is
                                // configured. This happens for every matching reply, even one
                                // carrying an error code.
                                var tNodeAll = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)SystemElementEnum.InputIsReadCommunicationReturn).Cast<Node>().FirstOrDefault();
                                if (tNodeAll != null)
                                {
                                    tNodeAll.Timestamp = CurrentTimes;
                                }

                                // Byte 5 is parsed as one decimal digit. 0 means success, and any
                                // other digit is only logged.
                                ErrorCode = int.Parse(((char)data[5]).ToString());
                                if (ErrorCode == 0)
                                {
                                    //写入返回正确
                                    foreach (var Witem in netCallback.ItemValues)
                                    {
                                        var wNodeAll = DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>().ToList();
                                        if (wNodeAll != null && wNodeAll.Count() > 0)
                                        {
                                            wNodeAll.ForEach(vu =>
                                            {
                                                // Success finishes each written node. WriteFlag =
                                                // !WFlag moves it out of the current write group,
                                                // and WritePriority 0 with Write false drops it from
                                                // future write selections. Value takes the written
                                                // value. Every SubItems entry sharing the NodeId is
                                                // updated.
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
                                    ArrayList strSendHexData = new ArrayList();
                                    strSendHexData.Add(string.Format("错误标记：{0}", ErrorCode));
                                    Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Write_BitRegsiter");
                                }
                            }
                            duROW.Stop();


                        }
                    }
                    // The callback is disposed whether or not the reply matched.
                    netCallback.Dispose();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
            finally
            {
            }
        }
        private void NetTcpClientRead_NetComplete(object sender, NetCallback<Node> netCallback, byte[] data, bool Error)
        {

            // Handles a read reply under lockAOperation. After the command check it decodes a bit
            // reply ("44") or a word reply ("46") into every SubItems entry that shares a
            // requested node's NodeId. Any run that reaches the end of the lock block stops
            // duROW's timer and disposes the callback, matched or not.
            try
            {
                lock (lockAOperation)
                {

                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ArrayList strSendHexData = new ArrayList();
                        strSendHexData.Add("Return:" + BitConverter.ToString(data));
                        strSendHexData.Add("Return:" + Encoding.UTF8.GetString(data));
                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read_BitRegsiter");
                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read");
                    }

                    // A reply shorter than 9 bytes skips decoding but still reaches Stop and
                    // Dispose below.
                    if (data != null)
                        if (data.Length >= 9)
                        {
                            string tmpAgreement = Encoding.UTF8.GetString(netCallback.ComCodes);
                            byte[] tmpAgreement1 = new byte[2];
                            Array.Copy(data, 3, tmpAgreement1, 0, tmpAgreement1.Length);
                            string revTAgreement = Encoding.UTF8.GetString(tmpAgreement1);

                            if (tmpAgreement == revTAgreement)
                            {
                                ///samplecode 
                                //ds Request Read Data Format
                                // [Station][Command][ ][elementNO.][ReadPoints][check sum][CR]
                                //01         44           0   0     1           03

                                //ds D register Sample Code
                                //D0 = 0001H
                                //D1 = 0002H
                                //D2 = 0003H
                                //D3 = 0004H
                                //Request:
                                // 01 44 046403<cr>
                                // 
                                //Response:
                                // 01 06 44 FF 34 00 01 00 02 00 03 00 04 43<cr> For PLC Response NAK
                                // or
                                // 01 06 44 FF 34 00 01 00 02 00 03 00 04 43<cr> For PLC Response ACK and
                                //Data.
                                int ErrorCode = 0;





                                //元件代码
                                if (revTAgreement == "44")
                                {
                                    TimeSpan ts2 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                    long CurrentTimes = (long)ts2.TotalMilliseconds;
                                    // Refreshes the last-reply time on the system node before the
                                    // error digit is examined.
                                    var tNodeAll = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)SystemElementEnum.InputIsReadCommunicationReturn).Cast<Node>().FirstOrDefault();
                                    if (tNodeAll != null)
                                    {
                                        tNodeAll.Timestamp = CurrentTimes;
                                    }



                                    ErrorCode = int.Parse(((char)data[5]).ToString());
                                    if (ErrorCode == 0)
                                    {
                                        const int GetStIndex = 6;
                                        // Data bytes run from index 6 to Length - 4, and the last
                                        // three bytes are the checksum and end byte. Byte 6 + k
                                        // belongs to address StartItem.AddressNumber + k, and 0x31
                                        // ('1') means set. Example: with start 10 and data "101",
                                        // address 10 becomes true, 11 false and 12 true. Addresses
                                        // with no requested node are skipped.
                                        for (int i = GetStIndex; i < data.Length - 3; i++)
                                        {
                                            //这个只有读到才会在返回中存在，顺序不会颠倒
                                            var Itemsrc = netCallback.ItemValues.Where(item => item.SoftElement == (netCallback.StartItem.SoftElement) && item.AddressNumber == (netCallback.StartItem.AddressNumber + (i - GetStIndex))).FirstOrDefault();

                                            if (Itemsrc != null)
                                            {
                                                var wNode = DeviceItem.SubItems.Where(item => item.NodeId == Itemsrc.NodeId).Cast<Node>().ToList();

                                                if (wNode != null && wNode.Count() > 0)
                                                {
                                                    wNode.ForEach(vu =>
                                                    {
                                                        vu.Value = data[i] == 0x31;
                                                        // ReadFlag = !RFlag marks the node as read in this
                                                        // pass, so OperationRW's filter passes over it until
                                                        // RFlag flips.
                                                        vu.ReadFlag = !duROW.RFlag;
                                                        vu.Timestamp = CurrentTimes;
                                                        vu.Read = false;
                                                    }
                                                    );
                                                }



                                            }



                                        }
                                    }
                                    else
                                    {
                                        ArrayList strSendHexData = new ArrayList();
                                        strSendHexData.Add(string.Format("错误标记：{0}", revTAgreement));
                                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read_BitRegsiter");
                                    }



                                }
                                else if (revTAgreement == "46")
                                {


                                    ////D(word elements) and T/C current value Sample Code
                                    ////D0 = 0001H; D1 = 0002H 
                                    ////Request:
                                    //// 01 46 02 44 01 7B<cr>
                                    ////Response:
                                    //// 01 06 46 FF B E<cr> For PLC Response NAK
                                    //// or
                                    //// 01 0A 46 FA 00000001 00000002 44<cr> For PLC Response ACK and Data.

                                    TimeSpan ts2 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                    long CurrentTimes = (long)ts2.TotalMilliseconds;
                                    var tNodeAll = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)SystemElementEnum.InputIsReadCommunicationReturn).Cast<Node>().FirstOrDefault();
                                    if (tNodeAll != null)
                                    {
                                        tNodeAll.Timestamp = CurrentTimes;
                                    }

                                    ErrorCode = int.Parse(((char)data[5]).ToString());
                                    if (ErrorCode == 0)
                                    {
                                        // Word data is four hex characters per register, between
                                        // the 6-byte header and the 3-byte trailer. A data length
                                        // that is not a positive multiple of 4 is logged as a
                                        // format error and decodes nothing.
                                        int ValueLength = data.Length - 9;
                                        if (ValueLength >= 4 && ValueLength % 4 == 0)
                                        {

                                            byte[] returnCData = new byte[ValueLength];
                                            char[] returnCDataNew = new char[ValueLength];

                                            Array.Copy(data, 6, returnCData, 0, returnCData.Length);

                                            for (int i = 0; i < returnCData.Count(); i++)
                                            {
                                                returnCDataNew[i] = (char)returnCData[i];
                                            }

                                            int valueLength = (int)Math.Floor((double)returnCDataNew.Count() / 4);

                                            // These are the requested nodes whose address falls
                                            // within the returned registers. For each one, n is
                                            // its register offset from the start and n*4 its
                                            // character offset.
                                            var RItems = netCallback.ItemValues.Where(item => item.SoftElement == (netCallback.StartItem.SoftElement) && item.AddressNumber < (netCallback.StartItem.AddressNumber + valueLength)).ToArray();

                                            foreach (var RItem in RItems)
                                            {

                                                var n = RItem.AddressNumber - netCallback.StartItem.AddressNumber;

                                                var wNode = DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId).Cast<Node>().ToList();
                                                if (wNode != null && wNode.Count() > 0)
                                                {
                                                    if (RItem.DataType == TypeCode.Int16)
                                                    {
                                                        int tsLength = n * 4;
                                                        if (returnCDataNew.Length >= tsLength + 4)
                                                        {

                                                            char[] tmpReturnHex = new char[4];
                                                            Array.Copy(returnCDataNew, tsLength, tmpReturnHex, 0, 4);


                                                            // Convert.ToInt16 in base 16 reads "FFFF" as -1,
                                                            // matching the two's-complement text SendWrite
                                                            // produces.
                                                            Int16 HexValue = Convert.ToInt16(String.Join("", tmpReturnHex), 16);

                                                            wNode.ForEach(vu =>
                                                            {
                                                                vu.Value = HexValue;
                                                                vu.ReadFlag = !duROW.RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            }
                                                            );
                                                        }
                                                    }
                                                    else if (RItem.DataType == TypeCode.UInt16)
                                                    {
                                                        int tsLength = n * 4;
                                                        if (returnCDataNew.Length >= tsLength + 4)
                                                        {

                                                            char[] tmpReturnHex = new char[4];
                                                            Array.Copy(returnCDataNew, tsLength, tmpReturnHex, 0, 4);


                                                            UInt16 HexValue = Convert.ToUInt16(String.Join("", tmpReturnHex), 16);

                                                            wNode.ForEach(vu =>
                                                            {
                                                                vu.Value = HexValue;
                                                                vu.ReadFlag = !duROW.RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            }
                                                            );

                                                        }
                                                    }
                                                    else if (RItem.DataType == TypeCode.Int32)
                                                    {

                                                        int tsLength = n * 4;
                                                        if (returnCDataNew.Length >= tsLength + 8)
                                                        {

                                                            char[] tmpReturnHex = new char[8];
                                                            // A 32-bit value spans registers n and n+1. The
                                                            // first register's four characters form the low half
                                                            // of the hex string and the second's the high half.
                                                            // Example: "0001" followed by "0002" gives
                                                            // "00020001", which is 131073. The length check
                                                            // requires both registers to be present.
                                                            Array.Copy(returnCDataNew, tsLength, tmpReturnHex, 4, 4);
                                                            Array.Copy(returnCDataNew, tsLength + 4, tmpReturnHex, 0, 4);

                                                            Int32 HexValue = Convert.ToInt32(String.Join("", tmpReturnHex), 16);



                                                            wNode.ForEach(vu =>
                                                            {
                                                                vu.Value = HexValue;
                                                                vu.ReadFlag = !duROW.RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            }
                                                            );

                                                        }

                                                    }
                                                    else if (RItem.DataType == TypeCode.UInt32)
                                                    {
                                                        int tsLength = n * 4;
                                                        if (returnCDataNew.Length >= tsLength + 8)
                                                        {

                                                            char[] tmpReturnHex = new char[8];
                                                            Array.Copy(returnCDataNew, tsLength, tmpReturnHex, 4, 4);
                                                            Array.Copy(returnCDataNew, tsLength + 4, tmpReturnHex, 0, 4);

                                                            UInt32 HexValue = Convert.ToUInt32(String.Join("", tmpReturnHex), 16);


                                                            wNode.ForEach(vu =>
                                                            {
                                                                vu.Value = HexValue;
                                                                vu.ReadFlag = !duROW.RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            }
                                                            );
                                                        }
                                                    }
                                                    else if (RItem.DataType == TypeCode.Single)
                                                    {
                                                        int tsLength = n * 4;
                                                        if (returnCDataNew.Length >= tsLength + 8)
                                                        {
                                                            char[] tmpReturnHex = new char[8];
                                                            Array.Copy(returnCDataNew, tsLength, tmpReturnHex, 4, 4);
                                                            Array.Copy(returnCDataNew, tsLength + 4, tmpReturnHex, 0, 4);

                                                            // The reassembled 32 bits are reinterpreted as an
                                                            // IEEE 754 float through the byte array, the reverse
                                                            // of SendWrite's Single encoding, so "3F800000"
                                                            // gives 1.0f.
                                                            var f = UInt32.Parse(String.Join("", tmpReturnHex), System.Globalization.NumberStyles.AllowHexSpecifier);
                                                            byte[] vv = BitConverter.GetBytes(f);

                                                            var f1 = BitConverter.ToSingle(vv, 0);

                                                            wNode.ForEach(vu =>
                                                            {
                                                                vu.Value = f1;
                                                                vu.ReadFlag = !duROW.RFlag;
                                                                vu.Timestamp = CurrentTimes;
                                                                vu.Read = false;
                                                            }
                                                            );

                                                        }
                                                    }

                                                }



                                            }

                                        }
                                        else
                                        {
                                            ArrayList strSendHexData = new ArrayList();
                                            strSendHexData.Add(string.Format("字返回格式错误：{0}", "46"));
                                            Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read_BitRegsiter");
                                        }

                                    }
                                    else
                                    {
                                        ArrayList strSendHexData = new ArrayList();
                                        strSendHexData.Add(string.Format("错误标记：{0}", ErrorCode));
                                        Log.GetIns().WriteReadmeLog(strSendHexData, Log.LogType.Local, DeviceItem.Name + DeviceItem.DeviceNo + "Send_Read_BitRegsiter");
                                    }

                                }
                            }
                        }


                    // Stop runs for every reply that gets this far, so the next OperationRW cycle
                    // can send.
                    duROW.Stop();

                    netCallback?.Dispose();

                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
            finally
            {
            }
        }

        public void Dispose()
        {
            // Ends the poll thread if it is reported as running, then disposes both TCP clients.
            // Clearing OperationFlag[0] is the other way the loop ends.
            try
            {
                if (threadRW != null && threadRW.ThreadState == System.Threading.ThreadState.Running)
                {
                    threadRW.Abort();
                }
                netTcpClientRead?.Dispose();
                netTcpClientWrite?.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Local);
            }
        }
    }
}
