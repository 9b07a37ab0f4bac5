/*
 * Builds Modbus TCP request frames for one device and sends them over a synchronous TCP client.
 * Each normal reply goes to ReturnWrite together with a NetCallback that describes what was asked
 * for. The constructor copies the device's endpoint and timeout into a NetServer, wraps it in the
 * TCP client that every Send* method shares, and starts a background thread. Each read override
 * gets a request body from Read, wraps it with MBAP, and sends it only when the framed request is
 * exactly 12 bytes. The two write overrides collect one run of contiguous, address-sorted nodes,
 * encode their values, and send only when the frame is longer than 13 bytes. Diagnostic logging
 * everywhere is switched on by DeviceItem.OperationFlag[1], and exceptions are written to the
 * error log instead of reaching the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.SubEnum;

namespace MIMETIA.FreePortComm
{
    /// <summary>
    /// Each Send* override finishes its whole exchange before it returns, because the reply is
    /// taken straight from the return value of netTcpClient.Send and used at once on the same
    /// thread.
    /// </summary>
    public class OperationTcp : Operation
    {
        /// <summary>
        /// Connection setup runs only when DeviceItem is non-null. With a null device nothing
        /// inside the if runs, so this constructor creates no client and starts no thread.
        /// </summary>
        public OperationTcp( Device DeviceItem)
            : base(DeviceItem)
        {
            // A failure while building the client or starting the thread is only logged. The
            // object is still constructed, and the caller cannot tell from the constructor that
            // setup failed.
            try
            {
                if (this.DeviceItem != null)
                {
                    
                    // All settings are assigned before the SynNetTCPClient is constructed from
                    // this object. Keep that order when adding settings, so the client is never
                    // built from a half-filled NetServer.
                    netServer = new NetServer();
                    // Endpoint and device number are copied from the device configuration as they
                    // are, with no validation at this point.
                    netServer.RemoteIP = this.DeviceItem.RemoteIP;
                    netServer.RemotePort = this.DeviceItem.RemotePort;
                    netServer.DeviceNo = this.DeviceItem.DeviceNo;
                    // The receive timeout is floored at 50. A configured RequestTimeout of 30
                    // gives 50, exactly 50 gives 50, and 200 is kept as 200; only values strictly
                    // above 50 pass through unchanged.
                    netServer.ReceiveTimeout = this.DeviceItem.RequestTimeout > 50 ? this.DeviceItem.RequestTimeout : 50;
                    // Delay is fixed at 5 for every device and is not taken from the device
                    // configuration.
                    netServer.Delay = 5;
                    // One client per instance: all six Send* methods below send through this same
                    // object, and its generic argument matches the NetCallback<Node> that Send
                    // returns.
                    netTcpClient = new SynNetTCPClient<Node>(netServer);
                    // The method group binds to ParameterizedThreadStart because
                    // RWBitRegsiterThread takes an object. Start is then called with no argument,
                    // so the thread receives null as Value.
                    threadRW = new System.Threading.Thread(RWBitRegsiterThread);
                    threadRW.Start();
                }
            }
            catch (Exception ex)
            {
                // Constructor errors are written with the Debug log type. The Send* methods below
                // call WriteErrorLog without a type.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Debug);
            }
        }

        /// <summary>
        /// 读写线程
        /// </summary>
        protected virtual void RWBitRegsiterThread(object Value)
        {

            try
            {
                
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Debug);
            }
            finally
            {

            }
        }
      
  /// <summary>
        /// 操作读写
        /// </summary>
        internal override void OperationRW()
        {

            try
            {
               
               
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }

      

        /// <summary>
        /// Reads a block of coils in one request. Read chooses the start address, item count and
        /// highest covered address from Nodes, bounded by DeviceItem.CoilLength. Only nodes up to
        /// that highest address are attached to the callback, so nodes above it are not part of
        /// this request.
        /// </summary>
        protected override void SendReadCoil(List<Node> Nodes, byte Sort, byte Station)
        {

            try
            {
                // startAddr, length and bufferLen are all filled by Read. bufferLen is then
                // enlarged to the full reply size before it sizes the receive buffer.
                int startAddr, length, bufferLen;
                byte[] datas = Read(FCodeEnum.ReadCoil, Nodes, out startAddr, out int maxAddr, out length, out bufferLen, Station, DeviceItem.CoilLength);
                // Adds the 9 bytes a Modbus TCP read reply carries before its data: the 7-byte
                // MBAP header, the function code and the byte count. For example, if Read reports
                // 2 data bytes, the receive buffer becomes 11 bytes.
                bufferLen = bufferLen + 9;
                // Wraps the request body in the MBAP header for this function code. Sort is passed
                // only to MBAP and is not used anywhere else in this method.
                byte[] sendBytes = MBAP(FCodeEnum.ReadCoil, datas, Sort);
                // The callback tells ReturnWrite what reply to expect: the function code to match,
                // the item count from Read, a receive buffer of the computed size, and a start
                // item placed in the coil status area at the first requested address.
                NetCallback<Node> netCallback = new NetCallback<Node>()
                {
                    ComCodes = new byte[] { (byte)FCodeEnum.ReadCoil },
                    Length = length,
                    buffer = new byte[bufferLen],
                    StartItem = new Node()
                    {
                        SoftElement = SoftElementEnum.CoilStatus,
                        AddressNumber = startAddr
                    },
                    ItemValues = new List<Node>()
                };
                // Nodes above maxAddr are left out of this callback. For example, with maxAddr
                // 120, nodes at 100, 110 and 130 produce callback entries for 100 and 110 only.
                foreach (Node node in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    // Fresh Node objects carrying only identity and type fields are stored.
                    // Whatever ReturnWrite later does to ItemValues therefore acts on these
                    // copies, not on the caller's Node objects.
                    netCallback.ItemValues.Add(new Node()
                    {
                        Address = node.Address,
                        DataType = node.DataType,
                        AddressNumber = node.AddressNumber,
                        SoftElement = node.SoftElement,
                        NodeId = node.NodeId
                    });
                }

                // The Count check guards the index. An OperationFlag with zero or one element
                // skips logging instead of throwing on OperationFlag[1].
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ///单次发送记录
                    ArrayList sendArray = new ArrayList();
                    sendArray.Add("ExecuteCount:" + ExecuteCount);
                    // BitConverter.ToString renders the frame as hyphen-separated hex pairs, such
                    // as 00-01-00-00, so the logged text shows the exact bytes handed to Send.
                    sendArray.Add("Send_R_R:" + BitConverter.ToString(sendBytes));
                    sendArray.Add("Send_R_A:" + string.Join(",", netCallback.ItemValues.Select(n => n.Address)));
                    sendArray.Add("Station:" + Station);
                    sendArray.Add("netTcpClient Name:" + netTcpClient.tcpClient.Name);
                    // The log name joins device name, device number and a suffix. Send records
                    // (suffix Send) and reply records (suffix SR) of each device are therefore
                    // kept apart by name.
                    Log.GetIns().WriteReadmeLog(sendArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }

                // A Modbus TCP read request is 12 bytes: a 7-byte MBAP header, the function code,
                // a 2-byte start address and a 2-byte quantity. Any other length is treated as a
                // bad frame; nothing is sent, and it is logged only when diagnostics are on.
                if (sendBytes.Length == 12)
                {
                    // SendData keeps the exact request bytes on the callback, so ReturnWrite
                    // receives the request next to the reply.
                    netCallback.SendData = sendBytes;
                  
                    // Send returns the reply object directly, so this method waits here until it
                    // comes back. Its RetrunCode decides what happens next.
                    NetCallback<Node> receive = netTcpClient.Send(sendBytes);

                    ///记录返回
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList receiveArray = new ArrayList();
                        receiveArray.Add("写入返回状态:" + receive.RetrunCode.ToString());
                        Log.GetIns().WriteReadmeLog(receiveArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                    }
                    // Only a reply with RetrunCode.正常返回 is handed on. With any other code the
                    // method ends after the optional log entry, and ReturnWrite is not called.
                    if (receive.RetrunCode == RetrunCode.正常返回)
                    {
                        ReturnWrite(netCallback, receive);
                    }
                }
                else
                {
                    // Reached only when the frame is not 12 bytes. The frame is logged in hex with
                    // the function code name and the station, and nothing is retried.
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList callBackArray = new ArrayList();
                        callBackArray.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadCoil.ToString(), BitConverter.ToString(sendBytes)));
                        callBackArray.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(callBackArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from Read, MBAP or Send, is logged and swallowed,
                // so the caller gets no signal that the read failed.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Runs the same exchange as SendReadCoil for the input status area. It asks Read with
        /// FCodeEnum.ReadInputCoil, still bounded by DeviceItem.CoilLength, and tags the start item
        /// as InputStatus.
        /// </summary>
        protected override void SendReadInputCoil(List<Node> Nodes, byte Sort, byte Station)
        {

            try
            {
                int startAddr, length, bufferLen;
                byte[] datas = Read(FCodeEnum.ReadInputCoil, Nodes, out startAddr, out int maxAddr, out length, out bufferLen, Station, DeviceItem.CoilLength);
                // 3 + 6 is the same 9-byte allowance the other reads add for the MBAP header,
                // function code and byte count.
                bufferLen = bufferLen+3+6;
                byte[] sendBytes = MBAP(FCodeEnum.ReadInputCoil, datas, Sort);
                NetCallback<Node> netCallback = new NetCallback<Node>()
                {
                    ComCodes = new byte[] { (byte)FCodeEnum.ReadInputCoil },
                    Length = length,
                    buffer = new byte[bufferLen],
                    StartItem = new Node()
                    {
                        SoftElement = SoftElementEnum.InputStatus,
                        AddressNumber = startAddr
                    },
                    ItemValues = new List<Node>()
                };
                // As in the other reads, only nodes at or below maxAddr are copied into the
                // callback. The copies are new objects, so the caller's nodes are not altered
                // through ItemValues.
                foreach (Node node in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallback.ItemValues.Add(new Node()
                    {
                        Address = node.Address,
                        DataType = node.DataType,
                        AddressNumber = node.AddressNumber,
                        SoftElement = node.SoftElement,
                        NodeId = node.NodeId
                    });
                }
                // The same OperationFlag[1] switch controls the send record, the reply-status
                // record and the bad-frame record, so all three appear together or not at all.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ///单次发送记录
                    ArrayList sendArray = new ArrayList();
                    sendArray.Add("ExecuteCount:" + ExecuteCount);
                    sendArray.Add("Send_R_R:" + BitConverter.ToString(sendBytes));
                    sendArray.Add("Send_R_A:" + string.Join(",", netCallback.ItemValues.Select(n => n.Address)));
                    sendArray.Add("Station:" + Station);
                    sendArray.Add("netTcpClient Name:" + netTcpClient.tcpClient.Name);
                    Log.GetIns().WriteReadmeLog(sendArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }
                // 12 bytes is the only accepted request length. Anything else is logged as a bad
                // frame when diagnostics are on, and it is not sent.
                if (sendBytes.Length == 12)
                {
                    netCallback.SendData = sendBytes;
                    NetCallback<Node> receive = netTcpClient.Send(sendBytes);
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList receiveArray = new ArrayList();
                        receiveArray.Add("写入返回状态:" + receive.RetrunCode.ToString());
                        Log.GetIns().WriteReadmeLog(receiveArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                    }
                    // The callback and reply reach ReturnWrite only on RetrunCode.正常返回. Other
                    // codes leave the method after the optional status log.
                    if (receive.RetrunCode == RetrunCode.正常返回)
                    {
                        ReturnWrite(netCallback, receive);
                    }
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList callBackArray = new ArrayList();
                        callBackArray.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadInputCoil.ToString(), BitConverter.ToString(sendBytes)));
                        callBackArray.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(callBackArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from Read, MBAP, Send or the logging calls all end here and are not
                // rethrown.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Reads a block of holding registers. Unlike the coil reads, Read is bounded by
        /// DeviceItem.RegsiterLength, and the start item is tagged HoldingRegister, so the reply is
        /// tied to that area.
        /// </summary>
        protected override void SendReadHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {

            try
            {
                int startAddr, length, bufferLen;
                byte[] datas = Read(FCodeEnum.ReadHoldingRegsiter, Nodes, out startAddr, out int maxAddr, out length, out bufferLen, Station, DeviceItem.RegsiterLength);
                // The reply size is Read's bufferLen plus 9 header bytes. If Read reports 4, the
                // receive buffer is 13 bytes.
                bufferLen = bufferLen + 9;
                byte[] sendBytes = MBAP(FCodeEnum.ReadHoldingRegsiter, datas, Sort);
                NetCallback<Node> netCallback = new NetCallback<Node>()
                {
                    ComCodes = new byte[] { (byte)FCodeEnum.ReadHoldingRegsiter },
                    Length = length,
                    buffer = new byte[bufferLen],
                    StartItem = new Node()
                    {
                        SoftElement = SoftElementEnum.HoldingRegister,
                        AddressNumber = startAddr
                    },
                    ItemValues = new List<Node>()
                };
                // Nodes whose AddressNumber exceeds maxAddr are not part of this request and get
                // no callback entry.
                foreach (Node node in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallback.ItemValues.Add(new Node()
                    {
                        Address = node.Address,
                        DataType = node.DataType,
                        AddressNumber = node.AddressNumber,
                        SoftElement = node.SoftElement,
                        NodeId = node.NodeId
                    });
                }
               

                // Logs ExecuteCount, the hex frame, the requested addresses, the station and the
                // client name before sending, so a logged request can be matched with the SR
                // record that follows it.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ///单次发送记录
                    ArrayList sendArray = new ArrayList();
                    sendArray.Add("ExecuteCount:" + ExecuteCount);
                    sendArray.Add("Send_R_R:" + BitConverter.ToString(sendBytes));
                    sendArray.Add("Send_R_A:" + string.Join(",", netCallback.ItemValues.Select(n => n.Address)));
                    sendArray.Add("Station:" + Station);
                    sendArray.Add("netTcpClient Name:" + netTcpClient.tcpClient.Name);
                    Log.GetIns().WriteReadmeLog(sendArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }

                // Same 12-byte rule as the other reads: a 7-byte MBAP header plus function code,
                // start address and quantity.
                if (sendBytes.Length == 12)
                {
                    netCallback.SendData = sendBytes;
                    NetCallback<Node> receive = netTcpClient.Send(sendBytes);
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList receiveArray = new ArrayList();
                        receiveArray.Add("写入返回状态:" + receive.RetrunCode.ToString());
                        Log.GetIns().WriteReadmeLog(receiveArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                    }
                    // Only a normal return code passes the reply on to ReturnWrite.
                    if (receive.RetrunCode == RetrunCode.正常返回)
                    {
                        ReturnWrite(netCallback, receive);
                    }
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList callBackArray = new ArrayList();
                        callBackArray.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadHoldingRegsiter.ToString(), BitConverter.ToString(sendBytes)));
                        callBackArray.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(callBackArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in building, sending or logging is logged and swallowed here.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Reads the input register area with the same steps as SendReadHoldingRegsiter, bounded by
        /// DeviceItem.RegsiterLength. The start item's SoftElement is InputRegister.
        /// </summary>
        protected override void SendReadInputRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {

            try
            {
                int startAddr, length, bufferLen;
                byte[] datas = Read(FCodeEnum.ReadInputRegsiter, Nodes, out startAddr, out int maxAddr, out length, out bufferLen, Station, DeviceItem.RegsiterLength);
                // Adds the 9-byte allowance for the MBAP header, function code and byte count to
                // the data length from Read.
                bufferLen = bufferLen + 9;
                byte[] sendBytes = MBAP(FCodeEnum.ReadInputRegsiter, datas, Sort);
                NetCallback<Node> netCallback = new NetCallback<Node>()
                {
                    ComCodes = new byte[] { (byte)FCodeEnum.ReadInputRegsiter },
                    Length = length,
                    buffer = new byte[bufferLen],
                    StartItem = new Node()
                    {
                        SoftElement = SoftElementEnum.InputRegister,
                        AddressNumber = startAddr
                    },
                    ItemValues = new List<Node>()
                };
                // Only nodes up to maxAddr are copied into ItemValues for this request.
                foreach (Node node in Nodes.Where(ma => ma.AddressNumber <= maxAddr))
                {
                    netCallback.ItemValues.Add(new Node()
                    {
                        Address = node.Address,
                        DataType = node.DataType,
                        AddressNumber = node.AddressNumber,
                        SoftElement = node.SoftElement,
                        NodeId = node.NodeId
                    });
                }
                // Diagnostic send record, written only when OperationFlag has a second element and
                // that element is true.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ///单次发送记录
                    ArrayList sendArray = new ArrayList();
                    sendArray.Add("ExecuteCount:" + ExecuteCount);
                    sendArray.Add("Send_R_R:" + BitConverter.ToString(sendBytes));
                    sendArray.Add("Send_R_A:" + string.Join(",", netCallback.ItemValues.Select(n => n.Address)));
                    sendArray.Add("Station:" + Station);
                    sendArray.Add("netTcpClient Name:" + netTcpClient.tcpClient.Name);
                    Log.GetIns().WriteReadmeLog(sendArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                }
                // Frames of any length other than 12 are not sent.
                if (sendBytes.Length == 12)
                {
                    netCallback.SendData = sendBytes;
                    NetCallback<Node> receive = netTcpClient.Send(sendBytes);
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList receiveArray = new ArrayList();
                        receiveArray.Add("写入返回状态:" + receive.RetrunCode.ToString());
                        Log.GetIns().WriteReadmeLog(receiveArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                    }
                    // ReturnWrite receives the callback built above only when the reply code is
                    // normal.
                    if (receive.RetrunCode == RetrunCode.正常返回)
                    {
                        ReturnWrite(netCallback, receive);
                    }
                }
                else
                {
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList callBackArray = new ArrayList();
                        callBackArray.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.ReadInputRegsiter.ToString(), BitConverter.ToString(sendBytes)));
                        callBackArray.Add("Station:" + Station);
                        Log.GetIns().WriteReadmeLog(callBackArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged without a log type and are not rethrown to the caller.
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        //***********************************************************************************写入**************************************************************************//
        #region 
        protected override void SendWriteCoil(List<Node> Nodes, byte Sort, byte Station)
        {

            // Writes one run of consecutive coils in a single request. Nodes are sorted by
            // address, and the first one sets the start address. Each following node is taken only
            // if it is exactly one address after the last one taken. The first gap, or reaching
            // 1968 coils, ends the run, and the nodes after that point are not written by this
            // call.
            try
            {
                // Holds one '1' or '0' per coil, in address order, and is handed to WriteBits. An
                // empty list also marks that the run has not started yet.
                List<char> list = new List<char>();
                // Once set, the loop breaks at its next check, so the node that set it is not
                // written.
                bool writeOver = false;
                // address is the last coil address taken. step never changes from 1, because each
                // coil takes exactly one address.
                int address = 0;
                int step = 1;
                // Length and buffer are left unset here and are filled only after the run is
                // known.
                NetCallback<Node> netCallback = new NetCallback<Node>()
                {
                    ComCodes = new byte[] { (byte)FCodeEnum.WriteCoil },
                    StartItem = new Node(),
                    ItemValues = new List<Node>()
                };
                // Sorting turns contiguity into a simple neighbour check. For example, addresses
                // 12, 10, 11, 14 are visited as 10, 11, 12, 14, giving a run of 10 to 12 that
                // stops at 14.
                foreach (Node node in Nodes.OrderBy(ma => ma.AddressNumber))
                {
                    // No coil taken yet, so this node starts the run and fixes the start address
                    // for the whole request.
                    if (list.Count == 0)
                    {
                        address = node.AddressNumber;
                        netCallback.StartItem.AddressNumber = node.AddressNumber;
                        // Value mirrors WriteValue as 1 or 0. The (bool) unboxing cast needs a
                        // boxed bool; a boxed int or a string throws InvalidCastException, which
                        // the outer catch logs, and then nothing is sent.
                        netCallback.ItemValues.Add(new Node()
                        {
                            Address = node.Address,
                            DataType = node.DataType,
                            AddressNumber = node.AddressNumber,
                            SoftElement = node.SoftElement,
                            NodeId = node.NodeId,
                            Value = (bool)node.WriteValue ? 1 : 0,
                            WriteValue = node.WriteValue
                        });
                        list.Add((bool)node.WriteValue ? '1' : '0');
                    }
                    else
                    {
                        // The count is checked before adding, so a run holds at most 1968 coils,
                        // the Modbus limit for one write-multiple-coils request. At 1967 one more
                        // coil is taken; at 1968 the run ends.
                        if (list.Count < 1968)
                        {
                            // Only the address directly after the last one taken continues the
                            // run. With address 10, a node at 11 is taken.
                            if ((address + step) == node.AddressNumber)
                            {
                                address = node.AddressNumber;
                               
                                netCallback.ItemValues.Add(new Node()
                                {
                                    Address = node.Address,
                                    DataType = node.DataType,
                                    AddressNumber = node.AddressNumber,
                                    SoftElement = node.SoftElement,
                                    NodeId = node.NodeId,
                                    Value = (bool)node.WriteValue ? 1 : 0,
                                    WriteValue = node.WriteValue
                                });
                                list.Add((bool)node.WriteValue ? '1' : '0');
                            }
                            else if (address != node.AddressNumber)
                            {
                                // A node at a higher, non-adjacent address ends the run. A node
                                // with the same address as the last one taken sets nothing and is
                                // skipped. OrderBy is stable, so among duplicates the node
                                // earliest in Nodes supplies the written value.
                                writeOver = true;
                            }
                        }
                        else
                        {
                            // The run already holds 1968 coils, so this node and everything after
                            // it wait for another call.
                            writeOver = true;
                        }
                    }

                    if (writeOver)
                    {
                        // Breaking here leaves every later node in the sorted order unsent by this
                        // call.
                        break;
                    }

                }
                // With an empty Nodes nothing is built, logged or sent.
                if (netCallback.ItemValues.Count > 0)
                {
                    // WriteBits builds the request body from the start address and the bit list.
                    // Its bufferLen output is replaced on the next line.
                    byte[] bytes = WriteBits(FCodeEnum.WriteCoil, (ushort)netCallback.StartItem.AddressNumber, list, out int length, out int bufferLen, Station);
                    // A write-multiple reply echoes the start address and quantity, so it is
                    // always 12 bytes: a 7-byte MBAP header, the function code, a 2-byte address
                    // and a 2-byte quantity.
                    bufferLen = 12;
                    byte[] sendBytes = MBAP(FCodeEnum.WriteCoil, bytes, Sort);
                    // Length and the 12-byte receive buffer are set only now, because the run size
                    // is known only after the loop.
                    netCallback.Length = length;
                    netCallback.buffer = new byte[bufferLen];
                   
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList sendArray = new ArrayList();
                        sendArray.Add("ExecuteCount:" + ExecuteCount);
                        sendArray.Add("Send_W_W:" + BitConverter.ToString(sendBytes));
                        sendArray.Add("Send_W_A:" + string.Join(",", netCallback.ItemValues.Select(n => n.Address)));
                        // Values are logged from WriteValue, the requested values as given, not
                        // from the 1 or 0 stored in Value.
                        sendArray.Add("Send_W_V:" + string.Join(",", netCallback.ItemValues.Select(n => n.WriteValue)));
                        sendArray.Add("Station:" + Station);
                        sendArray.Add("netTcpClient Name:" + netTcpClient.tcpClient.Name);
                        Log.GetIns().WriteReadmeLog(sendArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    // A write-multiple request has 13 bytes before its data: 7 MBAP bytes, the
                    // function code, address, quantity and byte count. Requiring more than 13
                    // therefore means at least one data byte is present; one coil packed into one
                    // byte gives a 14-byte frame.
                    if (sendBytes.Length > 13)
                    {
                        netCallback.SendData = sendBytes;
                        // Synchronous send; the reply's RetrunCode is checked immediately below.
                        NetCallback<Node> receive = netTcpClient.Send(sendBytes);
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ///单次发送记录
                            ArrayList receiveArray = new ArrayList();
                            receiveArray.Add("写入返回状态:" + receive.RetrunCode.ToString());
                            Log.GetIns().WriteReadmeLog(receiveArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                        if (receive.RetrunCode == RetrunCode.正常返回)
                        {
                            // Only a normal reply reaches ReturnWrite with the callback that lists
                            // the written nodes and their values.
                            ReturnWrite(netCallback, receive);
                        }
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ///单次发送记录
                            ArrayList callBackArray = new ArrayList();
                            // A frame of 13 bytes or fewer is only logged, with the function code
                            // name and hex bytes, and is never sent.
                            callBackArray.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteCoil.ToString(), BitConverter.ToString(sendBytes)));
                            callBackArray.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(callBackArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed cast, an error in WriteBits or MBAP, or a send error all end here, and
                // nothing is rethrown.
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Writes one run of contiguous holding registers in a single request. Each node's
        /// WriteValue is encoded as 16-bit or 32-bit data in the byte and word order given by
        /// DeviceItem.Format. The run grows while each next node starts exactly where the previous
        /// value ended, skips repeated addresses, and ends at the first gap or once 120 bytes are
        /// collected.
        /// </summary>
        protected override void SendWriteHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {

            try
            {
                // Encoded register bytes, two per register, in the order they are sent. list.Count
                // serves both as the run-started test and as the size limit.
                List<byte> list = new List<byte>();
                bool writeOver = false;
                int address = 0;
                // step is the width in registers of the last value taken: 1 after a 16-bit value
                // and 2 after an Int32, UInt32 or Single. The next node must therefore start at
                // address + step.
                int step = 1;
                NetCallback<Node> netCallback = new NetCallback<Node>()
                {
                    ComCodes = new byte[] { (byte)FCodeEnum.WriteHoldingRegsiter },
                    StartItem = new Node(),
                    ItemValues = new List<Node>()
                };
                // Sorted by address, so contiguity only needs a comparison with the last value
                // taken.
                foreach (Node node in Nodes.OrderBy(ma => ma.AddressNumber))
                {
                    // Starts the run. A node whose DataType is not Int16, UInt16, Int32, UInt32 or
                    // Single is still added to ItemValues but contributes no bytes. As a first
                    // node, this leaves list empty, so the next node also enters this branch and
                    // replaces the start address.
                    if (list.Count == 0)
                    {
                        netCallback.StartItem.AddressNumber = node.AddressNumber;
                        address = node.AddressNumber;
                        // The copy is added to ItemValues before encoding. If encoding throws, the
                        // exception goes to the outer catch and nothing is sent.
                        Node nd = new Node()
                        {
                            Address = node.Address,
                            DataType = node.DataType,
                            AddressNumber = node.AddressNumber,
                            SoftElement = node.SoftElement,
                            NodeId = node.NodeId,
                            WriteValue = node.WriteValue,
                        };
                        netCallback.ItemValues.Add(nd);
                        // Int16 is tested with a plain if, not inside the else-if chain below. An
                        // Int16 node also runs through that chain but matches none of its types,
                        // so it is encoded only once.
                        if (node.DataType == TypeCode.Int16)
                        {
                            // Parsing the text form accepts any WriteValue whose ToString is an
                            // integer in the short range. A value like 1.5 throws FormatException
                            // and 40000 throws OverflowException, and either one aborts the batch.
                            short tempVal = short.Parse(node.WriteValue.ToString());
                            nd.Value = tempVal;
                            byte[] tempByte = BitConverter.GetBytes(tempVal);
                            // Format is searched for the values 0 and 1; if 0 comes first, the two
                            // bytes from BitConverter are swapped. On a little-endian host, 0x1234
                            // gives 34 12: a Format starting 0,1 sends 12 34, and a Format
                            // starting 1,0 sends 34 12. If 0 is absent but 1 is present, IndexOf
                            // returns -1 and the bytes are swapped.
                            int index1 = DeviceItem.Format.ToList().IndexOf(0);
                            int index2 = DeviceItem.Format.ToList().IndexOf(1);
                            if (index1 < index2)
                            {
                                Array.Reverse(tempByte);
                            }
                            list.AddRange(tempByte);
                            step = 1;
                        }
                        // Same two-byte encoding as Int16, but parsed as ushort. A value such as
                        // 40000 fits, while -1 makes Parse throw OverflowException.
                        if (node.DataType == TypeCode.UInt16)
                        {
                            ushort tempVal = ushort.Parse(node.WriteValue.ToString());
                            nd.Value = tempVal;
                            byte[] tempByte = BitConverter.GetBytes(tempVal);
                            int index1 = DeviceItem.Format.ToList().IndexOf(0);
                            int index2 = DeviceItem.Format.ToList().IndexOf(1);
                            if (index1 < index2)
                            {
                                Array.Reverse(tempByte);
                            }
                            list.AddRange(tempByte);
                            step = 1;
                        }
                        else if (node.DataType == TypeCode.Int32)
                        {
                            // A 32-bit value fills two registers. int.Parse rejects text outside
                            // the int range, which aborts the batch.
                            int tempVal = int.Parse(node.WriteValue.ToString());
                            nd.Value = tempVal;
                            byte[] tempByte = BitConverter.GetBytes(tempVal);
                            // first holds BitConverter bytes 0-1 and second holds bytes 2-3, which
                            // are the low and high words on a little-endian host. ToArray makes
                            // separate arrays, so reversing them below leaves tempByte unchanged.
                            byte[] first = tempByte.Take(2).ToArray();
                            byte[] second = tempByte.Skip(2).ToArray();
                            int index1 = DeviceItem.Format.ToList().IndexOf(0);
                            int index2 = DeviceItem.Format.ToList().IndexOf(1);
                            int index3 = DeviceItem.Format.ToList().IndexOf(2);
                            int index4 = DeviceItem.Format.ToList().IndexOf(3);
                            // Word order and byte order are chosen separately. If 0 comes after 2
                            // in Format, the low word goes first; otherwise the high word does. If
                            // 0 comes after 1, each word keeps BitConverter's byte order;
                            // otherwise both words are byte-swapped. For 0x12345678 on a
                            // little-endian host (bytes 78 56 34 12), Format 0,1,2,3 gives 12 34
                            // 56 78, Format 3,2,1,0 gives 78 56 34 12, and Format 2,3,0,1 gives 56
                            // 78 12 34.
                            if (index1 > index3)
                            {
                                // 0 after 1: the bytes within each word stay as BitConverter
                                // produced them.
                                if (index1 > index2)
                                {
                                    list.AddRange(first);
                                    list.AddRange(second);
                                }
                                else
                                {
                                    // 0 before 1: both words are byte-swapped, and the low word
                                    // still goes first.
                                    Array.Reverse(first);
                                    Array.Reverse(second);
                                    list.AddRange(first);
                                    list.AddRange(second);
                                }
                            }
                            else
                            {
                                // High word first. Format 1,0,3,2 lands here and sends 34 12 78 56
                                // for 0x12345678 on a little-endian host.
                                if (index1 > index2)
                                {
                                    list.AddRange(second);
                                    list.AddRange(first);
                                }
                                else
                                {
                                    // High word first with both words byte-swapped, which is the
                                    // Format 0,1,2,3 case.
                                    Array.Reverse(first);
                                    Array.Reverse(second);
                                    list.AddRange(second);
                                    list.AddRange(first);
                                }
                            }
                            // The value spans two addresses, so the next node must start two
                            // addresses later.
                            step = 2;
                        }
                        else if (node.DataType == TypeCode.UInt32)
                        {
                            // UInt32 uses the same word and byte ordering as Int32, and uint.Parse
                            // rejects negative text with OverflowException.
                            uint tempVal = uint.Parse(node.WriteValue.ToString());
                            nd.Value = tempVal;
                            byte[] tempByte = BitConverter.GetBytes(tempVal);
                            byte[] first = tempByte.Take(2).ToArray();
                            byte[] second = tempByte.Skip(2).ToArray();
                            int index1 = DeviceItem.Format.ToList().IndexOf(0);
                            int index2 = DeviceItem.Format.ToList().IndexOf(1);
                            int index3 = DeviceItem.Format.ToList().IndexOf(2);
                            int index4 = DeviceItem.Format.ToList().IndexOf(3);
                            if (index1 > index3)
                            {
                                if (index1 > index2)
                                {
                                    list.AddRange(first);
                                    list.AddRange(second);
                                }
                                else
                                {
                                    Array.Reverse(first);
                                    Array.Reverse(second);
                                    list.AddRange(first);
                                    list.AddRange(second);
                                }
                            }
                            else
                            {
                                if (index1 > index2)
                                {
                                    list.AddRange(second);
                                    list.AddRange(first);
                                }
                                else
                                {
                                    Array.Reverse(first);
                                    Array.Reverse(second);
                                    list.AddRange(second);
                                    list.AddRange(first);
                                }
                            }
                            step = 2;
                        }
                        else if (node.DataType == TypeCode.Single)
                        {
                            // Unlike the integer branches, this is an unboxing cast, not a parse.
                            // WriteValue must be a boxed float, so a boxed double or a string such
                            // as 1.5 throws InvalidCastException and the batch is abandoned.
                            float tempVal = (float)node.WriteValue;
                            nd.Value = tempVal;
                            // The four IEEE 754 bytes follow the same Format rules as Int32. 1.0f
                            // has the bits 0x3F800000, so Format 0,1,2,3 sends 3F 80 00 00 on a
                            // little-endian host.
                            byte[] tempByte = BitConverter.GetBytes(tempVal);
                            byte[] first = tempByte.Take(2).ToArray();
                            byte[] second = tempByte.Skip(2).ToArray();
                            int index1 = DeviceItem.Format.ToList().IndexOf(0);
                            int index2 = DeviceItem.Format.ToList().IndexOf(1);
                            int index3 = DeviceItem.Format.ToList().IndexOf(2);
                            int index4 = DeviceItem.Format.ToList().IndexOf(3);
                            if (index1 > index3)
                            {
                                if (index1 > index2)
                                {
                                    list.AddRange(first);
                                    list.AddRange(second);
                                }
                                else
                                {
                                    Array.Reverse(first);
                                    Array.Reverse(second);
                                    list.AddRange(first);
                                    list.AddRange(second);
                                }
                            }
                            else
                            {
                                if (index1 > index2)
                                {
                                    list.AddRange(second);
                                    list.AddRange(first);
                                }
                                else
                                {
                                    Array.Reverse(first);
                                    Array.Reverse(second);
                                    list.AddRange(second);
                                    list.AddRange(first);
                                }
                            }
                            // A float spans two registers, like the 32-bit integers.
                            step = 2;
                        }
                    }
                    else
                    {
                        // The byte count is checked before a value is added, so a run can go past
                        // 120 bytes. At 118 bytes a 4-byte value is still taken, giving 122 bytes,
                        // or 61 registers.
                        if (list.Count < 120)
                        {
                            // The node must start right after the last value. After an Int32 at
                            // 100 (step 2), the next node must be at 102; a node at 101 falls
                            // inside that value and ends the run.
                            if ((address + step) == node.AddressNumber)
                            {
                                address = node.AddressNumber;
                                Node nd = new Node()
                                {
                                    Address = node.Address,
                                    DataType = node.DataType,
                                    AddressNumber = node.AddressNumber,
                                    SoftElement = node.SoftElement,
                                    NodeId = node.NodeId,
                                    WriteValue = node.WriteValue
                                };
                                netCallback.ItemValues.Add(nd);
                                // The encoding below repeats the first-node branch: the same parse
                                // or cast, the same Format-driven byte and word order, and the
                                // same step update for the next comparison.
                                if (node.DataType == TypeCode.Int16)
                                {
                                    short tempVal = short.Parse(node.WriteValue.ToString());
                                    nd.Value = tempVal;
                                    byte[] tempByte = BitConverter.GetBytes(tempVal);
                                    int index1 = DeviceItem.Format.ToList().IndexOf(0);
                                    int index2 = DeviceItem.Format.ToList().IndexOf(1);
                                    if (index1 < index2)
                                    {
                                        Array.Reverse(tempByte);
                                    }
                                    list.AddRange(tempByte);
                                    step = 1;
                                }
                                if (node.DataType == TypeCode.UInt16)
                                {
                                    ushort tempVal = ushort.Parse(node.WriteValue.ToString());
                                    nd.Value = tempVal;
                                    byte[] tempByte = BitConverter.GetBytes(tempVal);
                                    int index1 = DeviceItem.Format.ToList().IndexOf(0);
                                    int index2 = DeviceItem.Format.ToList().IndexOf(1);
                                    if (index1 < index2)
                                    {
                                        Array.Reverse(tempByte);
                                    }
                                    list.AddRange(tempByte);
                                    step = 1;
                                }
                                else if (node.DataType == TypeCode.Int32)
                                {
                                    int tempVal = int.Parse(node.WriteValue.ToString());
                                    nd.Value = tempVal;
                                    byte[] tempByte = BitConverter.GetBytes(tempVal);
                                    byte[] first = tempByte.Take(2).ToArray();
                                    byte[] second = tempByte.Skip(2).ToArray();
                                    int index1 = DeviceItem.Format.ToList().IndexOf(0);
                                    int index2 = DeviceItem.Format.ToList().IndexOf(1);
                                    int index3 = DeviceItem.Format.ToList().IndexOf(2);
                                    int index4 = DeviceItem.Format.ToList().IndexOf(3);
                                    if (index1 > index3)
                                    {
                                        if (index1 > index2)
                                        {
                                            list.AddRange(first);
                                            list.AddRange(second);
                                        }
                                        else
                                        {
                                            Array.Reverse(first);
                                            Array.Reverse(second);
                                            list.AddRange(first);
                                            list.AddRange(second);
                                        }
                                    }
                                    else
                                    {
                                        if (index1 > index2)
                                        {
                                            list.AddRange(second);
                                            list.AddRange(first);
                                        }
                                        else
                                        {
                                            Array.Reverse(first);
                                            Array.Reverse(second);
                                            list.AddRange(second);
                                            list.AddRange(first);
                                        }
                                    }
                                    step = 2;
                                }
                                else if (node.DataType == TypeCode.UInt32)
                                {
                                    uint tempVal = uint.Parse(node.WriteValue.ToString());
                                    nd.Value = tempVal;
                                    byte[] tempByte = BitConverter.GetBytes(tempVal);
                                    byte[] first = tempByte.Take(2).ToArray();
                                    byte[] second = tempByte.Skip(2).ToArray();
                                    int index1 = DeviceItem.Format.ToList().IndexOf(0);
                                    int index2 = DeviceItem.Format.ToList().IndexOf(1);
                                    int index3 = DeviceItem.Format.ToList().IndexOf(2);
                                    int index4 = DeviceItem.Format.ToList().IndexOf(3);
                                    if (index1 > index3)
                                    {
                                        if (index1 > index2)
                                        {
                                            list.AddRange(first);
                                            list.AddRange(second);
                                        }
                                        else
                                        {
                                            Array.Reverse(first);
                                            Array.Reverse(second);
                                            list.AddRange(first);
                                            list.AddRange(second);
                                        }
                                    }
                                    else
                                    {
                                        if (index1 > index2)
                                        {
                                            list.AddRange(second);
                                            list.AddRange(first);
                                        }
                                        else
                                        {
                                            Array.Reverse(first);
                                            Array.Reverse(second);
                                            list.AddRange(second);
                                            list.AddRange(first);
                                        }
                                    }
                                    step = 2;
                                }
                                else if (node.DataType == TypeCode.Single)
                                {
                                    float tempVal = (float)node.WriteValue;
                                    nd.Value = tempVal;
                                    byte[] tempByte = BitConverter.GetBytes(tempVal);
                                    byte[] first = tempByte.Take(2).ToArray();
                                    byte[] second = tempByte.Skip(2).ToArray();
                                    int index1 = DeviceItem.Format.ToList().IndexOf(0);
                                    int index2 = DeviceItem.Format.ToList().IndexOf(1);
                                    int index3 = DeviceItem.Format.ToList().IndexOf(2);
                                    int index4 = DeviceItem.Format.ToList().IndexOf(3);
                                    if (index1 > index3)
                                    {
                                        if (index1 > index2)
                                        {
                                            list.AddRange(first);
                                            list.AddRange(second);
                                        }
                                        else
                                        {
                                            Array.Reverse(first);
                                            Array.Reverse(second);
                                            list.AddRange(first);
                                            list.AddRange(second);
                                        }
                                    }
                                    else
                                    {
                                        if (index1 > index2)
                                        {
                                            list.AddRange(second);
                                            list.AddRange(first);
                                        }
                                        else
                                        {
                                            Array.Reverse(first);
                                            Array.Reverse(second);
                                            list.AddRange(second);
                                            list.AddRange(first);
                                        }
                                    }
                                    step = 2;
                                }
                            }
                            else if (address == node.AddressNumber)
                            {
                                // A repeated address is skipped without ending the run. OrderBy is
                                // stable, so the node earliest in Nodes supplies the value written
                                // for that address.
                                continue;
                            }
                            else
                            {
                                // Any other address, a gap or one inside the last 32-bit value,
                                // ends the run here.
                                writeOver = true;
                            }
                        }
                        else
                        {
                            // The byte limit has been reached, so this node and the ones after it
                            // are not written by this call.
                            writeOver = true;
                        }
                    }

                    if (writeOver)
                    {
                        // Breaking leaves every later node in the sorted order unsent by this
                        // call.
                        break;
                    }

                }
                // With no nodes taken, nothing is built, logged or sent.
                if (netCallback.ItemValues.Count > 0)
                {
                    // Builds the request body from the start address and the encoded bytes. Its
                    // length output goes onto the callback, and its bufferLen is replaced on the
                    // next line.
                    byte[] bytes = WriteRegsiters(FCodeEnum.WriteHoldingRegsiter, (ushort)netCallback.StartItem.AddressNumber, list, out int length, out int bufferLen, Station);
                    // The write-multiple reply is a fixed 12 bytes: a 7-byte MBAP header, the
                    // function code, the start address and the quantity.
                    bufferLen = 12;
                    byte[] sendBytes = MBAP(FCodeEnum.WriteHoldingRegsiter, bytes, Sort);
                    netCallback.Length = length;
                    netCallback.buffer = new byte[bufferLen];
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        ///单次发送记录
                        ArrayList sendArray = new ArrayList();
                        sendArray.Add("ExecuteCount:" + ExecuteCount);
                        sendArray.Add("Send_W_W:" + BitConverter.ToString(sendBytes));
                        sendArray.Add("Send_W_A:" + string.Join(",", netCallback.ItemValues.Select(n => n.Address)));
                        sendArray.Add("Send_W_V:" + string.Join(",", netCallback.ItemValues.Select(n => n.WriteValue)));
                        sendArray.Add("Station:" + Station);
                        sendArray.Add("netTcpClient Name:" + netTcpClient.tcpClient.Name);
                        Log.GetIns().WriteReadmeLog(sendArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                    }
                    // More than 13 bytes means at least one data byte follows the 13-byte write
                    // header. A single 16-bit register gives a 15-byte frame.
                    if (sendBytes.Length > 13)
                    {
                        netCallback.SendData = sendBytes;
                        NetCallback<Node> receive = netTcpClient.Send(sendBytes);
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ///单次发送记录
                            ArrayList receiveArray = new ArrayList();
                            receiveArray.Add("写入返回状态:" + receive.RetrunCode.ToString());
                            Log.GetIns().WriteReadmeLog(receiveArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                        if (receive.RetrunCode == RetrunCode.正常返回)
                        {
                            // ReturnWrite receives the callback listing each written node with its
                            // parsed Value, but only on a normal return code.
                            ReturnWrite(netCallback, receive);
                        }
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ///单次发送记录
                            ArrayList callBackArray = new ArrayList();
                            callBackArray.Add(string.Format("Send:指令{0},错误{1}", FCodeEnum.WriteHoldingRegsiter.ToString(), BitConverter.ToString(sendBytes)));
                            callBackArray.Add("Station:" + Station);
                            Log.GetIns().WriteReadmeLog(callBackArray, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "Send");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse, overflow and cast errors from any node end here, so one bad value stops
                // the whole run from being sent.
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion

        //************************************************************************************解析**************************************************************************//
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {

            try
            {
               
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Debug);

            }
        }

       
    }
}
