/*
 * Polls and writes the tags of one Siemens S7 PLC through S7.Net on a dedicated thread. The
 * constructor builds the Plc client, starts a task that retries Open every 3 seconds, and starts a
 * loop that calls OperationRW once per ScanRate while DeviceItem.OperationFlag[0] holds. Under
 * lockAOperation, OperationRW alternates a read phase and a write phase. Each pass sends one frame
 * starting at the first pending item, and a Return method stores the results in
 * DeviceItem.SubItems and flips each item's OperationFlag away from RFlag or WFlag. When nothing
 * is pending, the phase and its flag toggle, and a failed request closes the link and restarts
 * reconnection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MIMETIA.Interface;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.SubEnum;
 
namespace MIMETIA.Siemens
{
    /// <summary>
    /// 西门子S7 操作对象
    /// </summary>
    public class Operation : IDisposable
    {
        /// <summary>
        /// 
        /// 设备对象，saga之后缓存于该对象中
        /// 每个操作对象只缓存一个设备对象
        /// </summary>
        protected Device DeviceItem;
        /// <summary>
        /// 
        /// 通讯唯一ID
        /// </summary>
        public string ID { get; set; }
       /// <summary>
       /// 西门子plc连接状态
       /// </summary>
        protected bool S7_plc_Connection { get; set; }



        /// <summary>
        /// 
        /// 操作互斥锁
        /// </summary>
        protected object lockAOperation = new object();
        /// <summary>
        /// 
        /// 操作读写标记
        /// </summary>
        protected bool RFlag { get; set; }
        /// <summary>
        /// 
        /// 操作写标记
        /// </summary>
        protected bool WFlag { get; set; }
        /// <summary>
        ///
        /// 读写切换标记
        /// </summary>
        protected bool Read_OR_Write { get; set; }
        /// <summary>
        /// 采集线程
        /// </summary>
        Thread threadRW;
        /// <summary>
        /// 广播服务
        /// </summary>
        protected NetServer netServer;
        
        /// <summary>
        /// Backing field for ExecuteCount; the setter keeps it within 0..65534.
        /// </summary>
        private int _ExecuteCount = 0;
        /// <summary>
        /// 执行读取或写入的计数
        /// </summary>
        protected int ExecuteCount
        {
            get
            {
                return _ExecuteCount;
            }
            set
            {
                // Wraps instead of growing. With the field at 65534, ExecuteCount++ assigns 65535,
                // which stores 0, so the counter cycles through 0..65534 and can never overflow an
                // int.
                if (value >= 65535)
                {
                    _ExecuteCount = 0;
                }
                else
                {
                    _ExecuteCount = value;
                }
                
            }
        }
        /// <summary>
        /// 
        /// 构造
        /// </summary>
        /// <param name="DeviceItem">设备数据对象</param>
        public Operation(Device DeviceItem)
        {
            // Any exception here is logged and swallowed, so an object can come back with S7_plc,
            // ID or the scan thread still unset. With a null DeviceItem nothing is built and no
            // thread starts.
            try
            {
                
            this.DeviceItem = DeviceItem;
            if (this.DeviceItem != null)
            {
                // netServer takes the device's address, port and number, a receive timeout with a
                // floor, and a fixed Delay of 5.
                netServer = new NetServer();
                netServer.RemoteIP = this.DeviceItem.RemoteIP;
                netServer.RemotePort = this.DeviceItem.RemotePort;
                netServer.DeviceNo = DeviceItem.DeviceNo;
                // Timeout floor of 50: a RequestTimeout of 30 gives 50, while 200 stays 200.
                netServer.ReceiveTimeout = this.DeviceItem.RequestTimeout > 50 ? this.DeviceItem.RequestTimeout : 50;
                netServer.Delay = 5;

                // The device's CpuType number is cast straight to the S7.Net CpuType enum, so it
                // must hold one of that enum's values; the cast itself does not check.
                S7.Net.CpuType lcpType = (S7.Net.CpuType)DeviceItem.CpuType;
                    
                // This client is used for every read and write; Rack and Slot pass through
                // together with the remote IP and port.
                S7_plc =new S7.Net.Plc(lcpType, DeviceItem.RemoteIP, this.DeviceItem.RemotePort,this.DeviceItem.Rack,this.DeviceItem.Slot);
               

                //尝试连接
                OpenContinue();
                    


                // ID is assigned after the connect task has started but before InitLoadItems,
                // which writes it into the load log line.
                ID = Guid.NewGuid().ToString();
                InitLoadItems();

                // The scan thread starts last, once netServer, S7_plc and ID exist.
                // S7_plc_Connection stays false until the connect task succeeds, so the first
                // scans send no requests.
                threadRW = new Thread(RWBitRegsiterThread);
                threadRW.Start();
            }
            }
            catch (Exception ex)
            {
                // Errors are logged at WARN only; the caller never sees an exception from the
                // constructor.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }
        }

        /// <summary>
        /// Single S7.Net client shared across threads: Open runs on the connect task, ReadBytes,
        /// WriteBytes and Write run on the scan thread, and Close runs from DisConeect.
        /// </summary>
        private S7.Net.Plc S7_plc;


        /// <summary>
        /// Tries one Open. On success it sets S7_plc_Connection to true and returns true; on any
        /// exception it returns false and leaves the flag as it was.
        /// </summary>
        private bool OnConeect()
        {
        
            bool logValue = false;
         
            
           
            try
            {
                S7_plc.Open();
                S7_plc_Connection = true;
                logValue = true;
            }
            catch (Exception)
            {
            }
         
            return logValue;

        }

        /// <summary>
        /// 关闭PLC连接
        /// </summary>
        private void DisConeect()
        {
            // The flag is cleared before Close so the Build methods stop sending even if Close
            // throws; any exception is swallowed.
            try
            {
                S7_plc_Connection = false;
                S7_plc.Close();
            }
            catch { }
        }

        /// <summary>
        /// 
        /// 启动连接动作
        /// </summary>
        public  void OpenContinue()
        {
            // Returns at once. The connect loop runs on its own Task, so neither the constructor
            // nor a failing Build method waits for the PLC.
            try
            {
                Task ConeectTask = new Task(() =>
                {
                    try
                    {
                        bool lValue = false;
                        // Retries Open every 3 seconds until it succeeds. There is no retry limit,
                        // so an unreachable PLC keeps the task looping.
                        do
                        {

                            lValue = OnConeect();
                            if (!lValue)
                                Thread.Sleep(3000);
                            else
                            {
                                break;
                            }


                        } while (!lValue);
                    }
                    catch { }
                });

                // Each call starts a new task. The Build methods call OpenContinue after every
                // failed request, right after DisConeect.
                ConeectTask.Start();
             
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }
        }


        /// <summary>
        /// 
        /// 记录PLC设备加载信息
        /// </summary>
        protected void InitLoadItems()
        {
            // Writes one INFO line to the log named by device name plus DeviceNo, holding ID,
            // name, IP, port, station number, rack and slot. A failure is logged as WARN.
            try
            {
                ArrayList stringMessage = new ArrayList();
                stringMessage.Add(string.Format("加载 {0},{1},IP{2},PORT{3},StationNo{4},Rack {5},Slot {6}", ID, DeviceItem.Name, DeviceItem.RemoteIP, DeviceItem.RemotePort, DeviceItem.StationNo, DeviceItem.Rack, DeviceItem.Slot));
                Log.GetIns().WriteReadmeLog(stringMessage,  Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }
         
        }
        /// <summary>
        /// 采集线程
        /// </summary>
        private void RWBitRegsiterThread(object Value)
        {
            // Body of threadRW. OperationFlag[0] is checked again before every scan, so clearing
            // it, or emptying the list, ends the loop after the current scan and its sleep, and
            // the thread then exits.
            try
            {
                try
                {
                    while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                    {
                        try
                        {
                            //记录执行动作测试是否运行  
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                // OperationFlag[1] is the trace switch. When it is set, netServer
                                // logging is on and every scan, send and return is written to the
                                // device's "SR" or "SW" log. A list with only one element counts
                                // as off.
                                netServer.IsLog = true;
                                ArrayList pInfoMSG = new ArrayList();
                                // Post-increment logs the value before the increment, so the first
                                // scan logs 0 and the logged number wraps after 65534.
                                pInfoMSG.Add(string.Format("执行{0}", ExecuteCount++));
                                Log.GetIns().WriteReadmeLog(pInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                            }
                            else
                            {
                                netServer.IsLog = false;
                            }
                            // An exception from one scan is logged and the loop continues, so a
                            // single bad pass does not stop polling.
                            OperationRW();
                        }
                        catch (Exception oex)
                        {
                            Log.GetIns().WriteErrorLog(oex, Log.LogType.WARN);
                        }
                        // ScanRate is the pause between scans in milliseconds. It applies after
                        // every pass, whether the pass sent a frame or only toggled the phase.
                        Thread.Sleep(DeviceItem.ScanRate);
                    }

                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// 
        /// 设备通讯对象维护
        /// </summary>
        private void OperationRW()
        {
            // One pass makes at most one PLC request. Read_OR_Write starts false, so the first
            // pass is a write phase. Each phase repeats on later passes until its pending set is
            // empty, and then hands over to the other phase.
            try
            {
                // Everything below runs inside this lock, including the PLC request and the Return
                // update of SubItems.
                lock (lockAOperation)
                {
                    if (DeviceItem != null)
                    {
                        // Milliseconds since 1970 are computed from local DateTime.Now, not UTC.
                        // The Return methods stamp results with the same formula, so the Timeout
                        // windows compare like with like.
                        var timeSpan = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        var CurrentTimes = (long)timeSpan.TotalMilliseconds;
                        
                        //操作读过程判定 
                        if (Read_OR_Write)
                        {
                            //筛选读数据
                            var rBititems = DeviceItem.SubItems.Where( rItem => rItem.Read || (rItem.ReadTimeline >= CurrentTimes - DeviceItem.Timeout || rItem.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout))
                                .Select(rItem => (Node)rItem)
                                .OrderBy(ob => ob.NodeType)
                                .ThenBy(ob => ob.ByteAddress);

                            // An item is a read candidate if its Read request is set, or if
                            // ReadTimeline or ReadTimeSpan lies within the last Timeout ms.
                            // Example: with CurrentTimes 100000 and Timeout 5000, stamps of 95000
                            // or later qualify. Sorting by NodeType and then ByteAddress makes the
                            // first pending item the lowest address of the lowest area type.
                            List<Node> ReadItems = rBititems.ToList();
                       
                            //读数据不存在交换
                            var readitem = ReadItems.Where(o => o.OperationFlag == RFlag).FirstOrDefault();
                            // Pending means the item's own OperationFlag, not the device list of
                            // the same name, equals RFlag. A Return method sets handled items to
                            // !RFlag, so FirstOrDefault returns null once every candidate has been
                            // read in this round.
                            if (readitem != null)
                            {
                                // Dispatch is by area. DataBlock frames are also limited to the
                                // start item's DBNumber, while the other areas take any pending
                                // item of the same type. Other NodeType values send nothing on
                                // this pass and leave the phase unchanged.
                                if (readitem.NodeType == (ushort)S7.Net.DataType.DataBlock)
                                {
                                    //发送数据块数据
                                    BuildReadDB(readitem, ReadItems);
                                }
                                else if (readitem.NodeType == (ushort)S7.Net.DataType.Memory)
                                {
                                    //发送内存数据
                                    BuildReadMemory(readitem, ReadItems);
                                }
                                else if (readitem.NodeType == (ushort)S7.Net.DataType.Input)
                                {
                                    //发送输入数据
                                    BuildReadInput(readitem, ReadItems);
                                }
                                else if (readitem.NodeType == (ushort)S7.Net.DataType.Output)
                                {
                                    //发送输出数据
                                    BuildReadOutput(readitem, ReadItems);
                                }
                                else
                                {
                                }
                            }
                            //读取数据已经交换完毕
                            else
                            {
                                //交换读写状态标志
                                Read_OR_Write = !Read_OR_Write;
                                // Flipping RFlag makes every item marked !RFlag in this round
                                // pending again, so the next read phase rereads them all without
                                // touching each item. Example: RFlag is false and all read items
                                // were set to true; after the flip RFlag is true and they match
                                // again.
                                RFlag = !RFlag;
                            }
                        }
                        //操作写过程判定
                        else
                        {

                            //获取只写数据
                            var wBititems = DeviceItem.SubItems.Where(rItem => rItem.Write && rItem.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).Select(rItem => (Node)rItem).OrderBy(ob => ob.NodeType).ThenBy(ob => ob.ByteAddress);
                            // Write candidates need Write set and a WriteTimeSpan no older than
                            // Timeout ms; unlike reads, there is no timeline alternative.
                            List<Node> WriteItems = wBititems.ToList();

                            //写数据不存在交换
                            var writeitem = WriteItems.Where(o => o.OperationFlag == WFlag).FirstOrDefault();
                            // Pending writes are those whose flag matches WFlag; ReturnWriteRandom
                            // sets confirmed items to !WFlag and clears Write.
                            if (writeitem != null)
                            {
                                // The first pending write becomes the start item. BuildWriteRandom
                                // receives the whole candidate list, including candidates whose
                                // flag is already !WFlag.
                                BuildWriteRandom(writeitem, WriteItems);
                            }
                            else
                            {
                                //交换读写状态标志
                                Read_OR_Write = !Read_OR_Write;
                                // Same two-flag handover as on the read side, applied to WFlag.
                                WFlag = !WFlag;
                            }
                        }
                    }
                    //设备为空
                    else
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                // An error in a pass is logged at INFO. The phase flags are only changed by the
                // toggle lines, so the same step is tried again on the next scan.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.INFO);
            }
            finally
            {
            }
        }

        /// <summary>
        /// 构造数据块读取
        /// </summary>
        /// <param name="StartItem"></param>
        /// <param name="Items"></param>
        private void BuildReadDB(Node StartItem, List<Node> Items)
        {
            // Reads one contiguous byte range of a data block, from StartItem's ByteAddress to
            // just past the last pending item of the same DB, and hands it to ReturnReadDB.
            // StartItem passes its own filter, so the frame always contains it at offset 0, and
            // gaps between items are read as well.
            try
            {
                
                // Only items not yet read in this sweep, of the same area type and in StartItem's DB
                // are taken, since the frame is read from StartItem's DB.
                List<Node> readitems = Items.Where(o => o.OperationFlag == RFlag && o.NodeType == StartItem.NodeType && o.DBNumber == StartItem.DBNumber).ToList();
                  // The callback carries its own copy of the start address and, for each item, the
                  // type, address and NodeId, which ReturnReadDB uses to locate each value in the
                  // reply.
                  NetCallback<Node> netCallBack = new NetCallback<Node>();
                  netCallBack.ComCodes = new byte[] { 0x01, 0x04, 0x01, 0x00 };
                  netCallBack.Length = StartItem.OperationLength;
                  netCallBack.buffer = new byte[0];
                  netCallBack.StartItem = new Node();
                  netCallBack.StartItem.NodeType = StartItem.NodeType;
                  netCallBack.StartItem.ByteAddress = StartItem.ByteAddress;
                  netCallBack.StartItem.BitAddress = StartItem.BitAddress;
                  netCallBack.ItemValues = new List<Node>();
                  // pNode ends up as the last item added, and that item fixes the frame length.
                  Node pNode = null;

                //组建某帧数据
                List<Node> readBiItems = readitems.OrderBy(adr => adr.ByteAddress).ToList();
                // Items are taken in address order until one starts more than 196 bytes past
                // StartItem. Since the last item needs at most 4 bytes, a frame never exceeds 200
                // bytes. Items beyond the limit stay pending and are picked up by a later pass.
                foreach (var item in readBiItems)
                {
                    //单帧读取长度限制
                    if (item.ByteAddress - StartItem.ByteAddress > 196)
                    {
                        break;
                    }
                    pNode = new Node();
                    pNode.NodeType = item.NodeType;
                    pNode.DataType = item.DataType;
                    pNode.ByteAddress = item.ByteAddress;
                    pNode.BitAddress = item.BitAddress;
                    pNode.NodeId = item.NodeId;
                    netCallBack.ItemValues.Add(pNode);
                }

                


                //配置长度
                if (pNode!=null)
                {
                    // Length covers the last item: 4 bytes for Int32, UInt32 and Single, otherwise
                    // 2. Example: a start at 10 with a last Int32 at 20 gives 20 - 10 + 4 = 14
                    // bytes, and a last Boolean at 20 gives 12.
                    if (pNode.DataType == TypeCode.Int32 || pNode.DataType == TypeCode.UInt32 ||
     pNode.DataType == TypeCode.Single)
                    {
                        StartItem.OperationLength = pNode.ByteAddress - StartItem.ByteAddress + 4;
                    }
                    else
                    {
                        StartItem.OperationLength = pNode.ByteAddress - StartItem.ByteAddress + 2;
                    }
                   
                }
                // The request length is taken from StartItem.OperationLength after it was updated
                // above.
                netCallBack.Length = StartItem.OperationLength;
                //设置连接状态标记
                if (S7_plc_Connection)
                {
                    // When not connected, nothing is sent and the items stay pending, so the read
                    // phase retries this frame on every scan until the connect task succeeds.
                    try
                    {
                        
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            // The trace lists each requested address as byte.bit joined by dashes,
                            // for example "10.0-12.0-20.0".
                            string vmessage = string.Join("-", netCallBack.ItemValues.Select(addr => $"{addr.ByteAddress}.{addr.BitAddress}"));
                            ArrayList rInfoMSG = new ArrayList();
                            rInfoMSG.Add("DataBlock Send:" + vmessage);
                            Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                        // ReadBytes takes the area, DB number, start byte and byte count;
                        // ReturnReadDB checks the reply against the requested length.
                        byte[] callBack = S7_plc.ReadBytes(S7.Net.DataType.DataBlock, StartItem.DBNumber, StartItem.ByteAddress, netCallBack.Length);
                        //应答数据块 设置
                        ReturnReadDB(netCallBack, callBack);
                    }
                    catch
                    {
                        // Any read error clears the connection flag and starts a new reconnect
                        // task. The items stay pending and are retried once connected.
                        DisConeect();
                        //重新尝试连接
                        OpenContinue();
                    }
                }
                else
                {

                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }

        }

        /// <summary>
        /// Decodes a data block reply into DeviceItem.SubItems. Values are stored only when the
        /// reply length equals the requested length; otherwise the trace gets a length error line
        /// and the items stay pending. Items are matched by NodeId, so every SubItem with that id
        /// receives the value.
        /// </summary>
        private void ReturnReadDB(NetCallback<Node> netCallBack, byte[] ReturnBytes)
        { 
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {

                    // Null is replaced by an empty array so the trace formatting cannot throw. The
                    // hex form looks like "01-02-0A", followed by a UTF-8 rendering of the same
                    // bytes.
                    string ReturnFrame = BitConverter.ToString(ReturnBytes != null ? ReturnBytes : new byte[0]);
                    ArrayList rInfoMSG = new ArrayList();
                    rInfoMSG.Add("DataBlock Return:" + ReturnFrame);
                    rInfoMSG.Add("DataBlock Return:" + Encoding.UTF8.GetString(ReturnBytes != null ? ReturnBytes : new byte[0]));
                    Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                }
                if (ReturnBytes != null && ReturnBytes.Length == netCallBack.Length)
                    {
                        // One timestamp is shared by all values in this reply. It is also written
                        // to the system node with the Timestamp id, if the device has one.
                        var timeSpan1 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        var CurrentTimes = (long)timeSpan1.TotalMilliseconds;
                        var dx_node = DeviceItem.SystemItems.Where(item=>item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                        if (dx_node != null)
                        {
                            dx_node.Timestamp = CurrentTimes;

                        }
                        foreach (var item in netCallBack.ItemValues)
                        {
                            //通道异常判定 
                            {
                                //read的相关功能
                                int Offunit = item.ByteAddress - netCallBack.StartItem.ByteAddress;

                                // The lookup runs over all SubItems, not only the read candidates;
                                // if nothing matches, the item is left unchanged.
                                var ritems = DeviceItem.SubItems.Where(ritem => ritem.NodeId == item.NodeId).Cast<Node>().ToList();
                                if (ritems != null && ritems.Count > 0)
                                {
                                    // Only Boolean, Int16, UInt16, Int32, UInt32 and Single are
                                    // decoded; an item of any other type keeps its flag at RFlag.
                                    if (item.DataType == TypeCode.Boolean)
                                    {
                                        // The bit is taken from the single byte at Offunit.
                                        // BitArray numbers bits from the least significant, so
                                        // BitAddress 0 is 0x01 and 7 is 0x80. A BitAddress of 8 or
                                        // more fails the length check, and the item is not
                                        // updated.
                                        byte ibitvalue = ReturnBytes[Offunit];
                                        var barray = new BitArray(new byte[] { ibitvalue });
                                        if (barray.Length > item.BitAddress)
                                            ritems.ForEach(vu =>
                                            {
                                                // Each update marks the item done for this round
                                                // with !RFlag, stamps it and clears its one-shot
                                                // Read request.
                                                vu.Value = barray.Get(item.BitAddress);
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;



                                            });
                                    }
                                   else if (item.DataType == TypeCode.Int16)
                                    {
                                        // S7 stores words high byte first, and reversing the two
                                        // bytes lets BitConverter read them on a little-endian
                                        // host. Example: 0x01 0x02 gives 258. The length check
                                        // skips a value whose bytes fall outside the reply.
                                        if (ReturnBytes.Length >= Offunit + 2)
                                        {
                                            byte[] ibitvalue = new byte[2];
                                            Array.Copy(ReturnBytes, Offunit, ibitvalue, 0, ibitvalue.Length);
                                            Array.Reverse(ibitvalue);
                                            short IValue = BitConverter.ToInt16(ibitvalue, 0);
                                            ritems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;



                                            });
                                        }
                                    }
                                    else if (item.DataType == TypeCode.UInt16)
                                    {
                                        // Same as Int16 but unsigned: 0xFF 0xFE gives 65534 here
                                        // instead of -2.
                                        if (ReturnBytes.Length >= Offunit + 2)
                                        {
                                            byte[] ibitvalue = new byte[2];
                                            Array.Copy(ReturnBytes, Offunit, ibitvalue, 0, ibitvalue.Length);
                                            Array.Reverse(ibitvalue);
                                            UInt16 IValue = BitConverter.ToUInt16(ibitvalue, 0);
                                            ritems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (item.DataType == TypeCode.Int32)
                                    {
                                        // Four bytes are reversed for a double word: 0x00 0x00
                                        // 0x01 0x00 gives 256.
                                        if (ReturnBytes.Length >= Offunit + 4)
                                        {
                                            byte[] ibitvalue = new byte[4];
                                            Array.Copy(ReturnBytes, Offunit, ibitvalue, 0, ibitvalue.Length);
                                            Array.Reverse(ibitvalue);
                                            Int32 IValue = BitConverter.ToInt32(ibitvalue, 0);
                                            ritems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;


                                            });
                                        }
                                    }
                                    else if (item.DataType == TypeCode.UInt32)
                                    {
                                        // Unsigned double word: 0xFF 0xFF 0xFF 0xFF gives
                                        // 4294967295 here, where Int32 would give -1.
                                        if (ReturnBytes.Length >= Offunit + 4)
                                        {
                                            byte[] ibitvalue = new byte[4];
                                            Array.Copy(ReturnBytes, Offunit, ibitvalue, 0, ibitvalue.Length);
                                            Array.Reverse(ibitvalue);
                                            UInt32 IValue = BitConverter.ToUInt32(ibitvalue, 0);
                                            ritems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;


                                            });
                                        }
                                    }
                                    else if (item.DataType == TypeCode.Single)
                                    {
                                        // The same four bytes are read as an IEEE 754 float: 0x3F
                                        // 0x80 0x00 0x00 gives 1.0.
                                        if (ReturnBytes.Length >= Offunit + 4)
                                        {
                                            byte[] ibitvalue = new byte[4];
                                            Array.Copy(ReturnBytes, Offunit, ibitvalue, 0, ibitvalue.Length);
                                            Array.Reverse(ibitvalue);
                                            Single IValue = BitConverter.ToSingle(ibitvalue, 0);
                                            ritems.ForEach(vu =>
                                            {
                                                vu.Value = IValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;


                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A short, long or null reply changes nothing, so the whole frame is
                        // retried on a later pass. The message is written only when tracing is on.
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {

                            string ReturnFrame = BitConverter.ToString(ReturnBytes != null ? ReturnBytes : new byte[0]);
                            ArrayList rInfoMSG = new ArrayList();
                            rInfoMSG.Add("Return:返回数据长度错误" + ReturnFrame);
                            Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");


                        }
                    }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.INFO);
            }
        }


        /// <summary>
        /// Reads one byte range of the Memory area, from StartItem's address up to the last pending
        /// Memory item, and decodes it with ReturnReadMemoryIO. There is no DB filter, and the
        /// length allows one byte for the last item.
        /// </summary>
        private void BuildReadMemory(Node StartItem, List<Node> Items)
        {
            try
            {
                // Filtering is by area only, so every pending Memory item qualifies whatever its
                // DBNumber.
                List<Node> readitems = Items.Where(o => o.OperationFlag == RFlag && o.NodeType == StartItem.NodeType).ToList();
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { 0x01, 0x04, 0x01, 0x00 };
                netCallBack.Length = StartItem.OperationLength;
                netCallBack.buffer = new byte[0];
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.NodeType = StartItem.NodeType;
                netCallBack.StartItem.ByteAddress = StartItem.ByteAddress;
                netCallBack.StartItem.BitAddress = StartItem.BitAddress;
                netCallBack.ItemValues = new List<Node>();
                Node pNode = null;

                //组建某帧数据
                List<Node> readBiItems = readitems.OrderBy(adr => adr.ByteAddress).ToList();
                // The 198-byte offset limit plus one byte for the last item caps a frame at 199
                // bytes.
                foreach (var item in readBiItems)
                {
                    //单帧读取长度限制
                    if (item.ByteAddress - StartItem.ByteAddress > 198)
                    {
                        break;
                    }
                    pNode = new Node();
                    pNode.NodeType = item.NodeType;
                    pNode.DataType = item.DataType;
                    pNode.ByteAddress = item.ByteAddress;
                    pNode.BitAddress = item.BitAddress;
                    pNode.NodeId = item.NodeId;
                    netCallBack.ItemValues.Add(pNode);
                }




                //配置长度
                if (pNode != null)
                {
                    // Length reaches one byte past the last item: a start at 0 with a last item at
                    // 5 reads 6 bytes.
                    StartItem.OperationLength = pNode.ByteAddress - StartItem.ByteAddress + 1;
                }
                netCallBack.Length = StartItem.OperationLength;
                //设置连接状态标记
                if (S7_plc_Connection)
                {
                    try
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList rInfoMSG = new ArrayList();
                            rInfoMSG.Add("Memory Send:" + string.Join("-", netCallBack.ItemValues.Select(addr => $"{addr.ByteAddress}.{addr.BitAddress}")));
                            Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                        // Retry behaviour is the same as in BuildReadDB: with no connection
                        // nothing is sent, and a failed read restarts reconnection.
                        byte[] callBack = S7_plc.ReadBytes(S7.Net.DataType.Memory,StartItem.DBNumber, StartItem.ByteAddress, netCallBack.Length);
                        //应答数据块 设置
                        ReturnReadMemoryIO(netCallBack, callBack);
                    }
                    catch
                    {
                        DisConeect();
                        //重新尝试连接
                        OpenContinue();
                    }
                }
                else
                {

                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }

        }

        /// <summary>
        /// Same framing as BuildReadMemory, for the Input area: items up to 198 bytes past the
        /// start item, a length one byte past the last item, and decoding by ReturnReadMemoryIO.
        /// </summary>
        private void BuildReadInput(Node StartItem, List<Node> Items)
        {
            try
            {
                List<Node> readitems = Items.Where(o => o.OperationFlag == RFlag && o.NodeType == StartItem.NodeType).ToList();
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { 0x01, 0x04, 0x01, 0x00 };
                netCallBack.Length = StartItem.OperationLength;
                netCallBack.buffer = new byte[0];
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.NodeType = StartItem.NodeType;
                netCallBack.StartItem.ByteAddress = StartItem.ByteAddress;
                netCallBack.StartItem.BitAddress = StartItem.BitAddress;
                netCallBack.ItemValues = new List<Node>();
                Node pNode = null;

                //组建某帧数据
                List<Node> readBiItems = readitems.OrderBy(adr => adr.ByteAddress).ToList();
                foreach (var item in readBiItems)
                {
                    //单帧读取长度限制
                    if ((item.ByteAddress - StartItem.ByteAddress) > 198)
                    {
                        break;
                    }
                    pNode = new Node();
                    pNode.NodeType = item.NodeType;
                    pNode.DataType = item.DataType;
                    pNode.ByteAddress = item.ByteAddress;
                    pNode.BitAddress = item.BitAddress;
                    pNode.NodeId = item.NodeId;
                    netCallBack.ItemValues.Add(pNode);
                }




                //配置长度
                if (pNode != null)
                {
                    // Example: a start at 2 with a last input at 3 gives a 2-byte read.
                    StartItem.OperationLength = pNode.ByteAddress - StartItem.ByteAddress + 1;
                }
                netCallBack.Length = StartItem.OperationLength;
                //设置连接状态标记
                if (S7_plc_Connection)
                {
                    try
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList rInfoMSG = new ArrayList();
                            rInfoMSG.Add("Input Send:" + string.Join("-", netCallBack.ItemValues.Select(addr => $"{addr.ByteAddress}.{addr.BitAddress}")));
                            Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                        byte[] callBack = S7_plc.ReadBytes(S7.Net.DataType.Input,StartItem.DBNumber, StartItem.ByteAddress, netCallBack.Length);
                        //应答数据块 设置
                        ReturnReadMemoryIO(netCallBack, callBack);
                    }
                    catch
                    {
                        // After a failed read the input items keep RFlag, so the same frame is
                        // requested again once reconnected.
                        DisConeect();
                        //重新尝试连接
                        OpenContinue();
                    }
                }
                else
                {

                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }

        }

        /// <summary>
        /// Output-area copy of BuildReadInput, with the trace line tagged Output.
        /// </summary>
        private void BuildReadOutput(Node StartItem, List<Node> Items)
        {
            try
            {
                List<Node> readitems = Items.Where(o => o.OperationFlag == RFlag && o.NodeType == StartItem.NodeType).ToList();
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { 0x01, 0x04, 0x01, 0x00 };
                netCallBack.Length = StartItem.OperationLength;
                netCallBack.buffer = new byte[0];
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.NodeType = StartItem.NodeType;
                netCallBack.StartItem.ByteAddress = StartItem.ByteAddress;
                netCallBack.StartItem.BitAddress = StartItem.BitAddress;
                netCallBack.ItemValues = new List<Node>();
                Node pNode = null;

                //组建某帧数据
                List<Node> readBiItems = readitems.OrderBy(adr => adr.ByteAddress).ToList();
                foreach (var item in readBiItems)
                {
                    //单帧读取长度限制
                    if ((item.ByteAddress-StartItem.ByteAddress)>198)
                    {
                        break;
                    }
                    pNode = new Node();
                    pNode.NodeType = item.NodeType;
                    pNode.DataType = item.DataType;
                    pNode.ByteAddress = item.ByteAddress;
                    pNode.BitAddress = item.BitAddress;
                    pNode.NodeId = item.NodeId;
                    netCallBack.ItemValues.Add(pNode);
                }




                //配置长度
                if (pNode != null)
                {
                    // Example: a single pending output at byte 0 gives a 1-byte read.
                    StartItem.OperationLength = pNode.ByteAddress - StartItem.ByteAddress + 1;
                }
                netCallBack.Length = StartItem.OperationLength;
                //设置连接状态标记
                if (S7_plc_Connection)
                {
                    try
                    {
                        
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList rInfoMSG = new ArrayList();
                            rInfoMSG.Add("Output Send:" + string.Join("-", netCallBack.ItemValues.Select(addr => $"{addr.ByteAddress}.{addr.BitAddress}")));
                            Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                        }
                        byte[] callBack = S7_plc.ReadBytes(S7.Net.DataType.Output,StartItem.DBNumber, StartItem.ByteAddress, netCallBack.Length);
                        //应答数据块 设置
                        ReturnReadMemoryIO(netCallBack, callBack);
                    }
                    catch
                    {
                        DisConeect();
                        //重新尝试连接
                        OpenContinue();
                    }
                }
                else
                {

                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }

        }
        /// <summary>
        /// Decodes Memory, Input and Output replies, and the trace is labelled Memory for all
        /// three. Only Boolean items are decoded; items of other types are left pending.
        /// </summary>
        private void ReturnReadMemoryIO(NetCallback<Node> netCallBack, byte[] ReturnBytes)
        {
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                  
                    string ReturnFrame = BitConverter.ToString(ReturnBytes != null ? ReturnBytes : new byte[0]);
                    ArrayList rInfoMSG = new ArrayList();
                    rInfoMSG.Add("Memory Return:" + ReturnFrame);
                    rInfoMSG.Add("Memory Return:" + Encoding.UTF8.GetString(ReturnBytes != null ? ReturnBytes : new byte[0]));
                    Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                }
                // The length rule is the same as in ReturnReadDB: only a reply of exactly
                // netCallBack.Length bytes is applied.
                if (ReturnBytes != null && ReturnBytes.Length == netCallBack.Length)
                    {
                        var timeSpan1 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        var CurrentTimes = (long)timeSpan1.TotalMilliseconds;
                        var dx_node = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                        if (dx_node != null)
                        {
                            dx_node.Timestamp = CurrentTimes;

                        }
                        foreach (var item in netCallBack.ItemValues)
                        {
                            //通道异常判定 
                            {
                                //read的相关功能
                                int Offunit = item.ByteAddress - netCallBack.StartItem.ByteAddress;


                                var ritems = DeviceItem.SubItems.Where(ritem => ritem.NodeId == item.NodeId).Cast<Node>().ToList();
                                if (ritems != null && ritems.Count > 0)
                                {
                                    if (item.DataType == TypeCode.Boolean)
                                    {
                                        byte ibitvalue = ReturnBytes[Offunit];
                                        var barray = new BitArray(new byte[] { ibitvalue });
                                        // A BitAddress of 0..7 passes; the item is then marked
                                        // !RFlag, stamped, and its Read request is cleared.
                                        if (barray.Length > item.BitAddress)
                                            ritems.ForEach(vu =>
                                            {
                                                vu.Value = barray.Get(item.BitAddress);
                                                vu.OperationFlag = !RFlag;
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
                        // A length mismatch leaves every item of the frame pending and only writes
                        // a trace line.
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {

                            string ReturnFrame = BitConverter.ToString(ReturnBytes != null ? ReturnBytes : new byte[0]);
                            ArrayList rInfoMSG = new ArrayList();
                            rInfoMSG.Add("Return:返回数据长度错误" + ReturnFrame);
                            Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SR");


                        }
                    }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.INFO);
            }
        }
        /// <summary>
        /// 构造写数据
        /// </summary>
        /// <param name="StartItem">起始节点</param>
        /// <param name="Items">对应节点数据</param>
        private void BuildWriteRandom(Node StartItem, List<Node> Items)
        {
            // Writes pending values in one of two ways. A first pass collects a run of adjacent
            // non-Boolean DataBlock items, beginning at StartItem, into a big-endian byte block. A
            // second pass builds S7.Net DataItems for up to ten items of any area. A run of more
            // than ten items is sent as the block with WriteBytes; otherwise the DataItems go out
            // in one Write call.
            try
            {
                //数据类型开始处理
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { 0x01, 0x04, 0x01, 0x00 };

                netCallBack.buffer = new byte[0];
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.NodeType = StartItem.NodeType;
                netCallBack.StartItem.ByteAddress = StartItem.ByteAddress;
                netCallBack.StartItem.BitAddress = StartItem.BitAddress;
                netCallBack.ItemValues = new List<Node>();


                //连续查询写出
                Node pNode = null;
                // preitem is a copy of the last item added to the run; its ByteAddress plus
                // OperationLength is where the next item must start.
                Node preitem = null;
                //一次连串写数据
                List<Node> dbi = new List<Node>();
                // flag stays true while the run can still grow. Once an item breaks the run, the
                // first pass skips every later item.
                bool flag = true;

                List<S7.Net.Types.DataItem> datas = new List<S7.Net.Types.DataItem>();
                S7.Net.Types.DataItem dataitem;

                List<byte> dbBytes = new List<byte>();
                ///写入数据对齐操作 DB数据块地址对齐
                var writeallitems = Items.OrderBy(ob => ob.NodeType)
                    .ThenBy(odb => odb.DBNumber)
                    .ThenBy(ob => ob.ByteAddress)
                    .ToList();
                // Sorting by area, DB number and address puts the items of one DB in address
                // order, which the adjacency test depends on.
                foreach (var item in writeallitems)
                {
                    if (flag )
                    {
                        // The run holds only DataBlock items that are not Boolean; any other item
                        // reached while flag is true ends the run.
                        if (item.NodeType == (ushort)S7.Net.DataType.DataBlock && item.DataType != TypeCode.Boolean)
                        {
                            // The first item seen must be StartItem itself, with the same NodeId
                            // and DB. If another item sorts ahead of it, flag turns false and no
                            // run is built.
                            if ((dbi.Count == 0 && StartItem.NodeId == item.NodeId && StartItem.DBNumber == item.DBNumber) || dbi.Count > 0)
                            {
                                // After the first item, an item joins only if it is in StartItem's
                                // DB and starts exactly where the previous one ended. Example: an
                                // Int16 at 10 (length 2) followed by an Int32 at 12 joins; an
                                // Int32 at 14 does not.
                                if (preitem == null || preitem != null && (StartItem.DBNumber == item.DBNumber && preitem.ByteAddress + preitem.OperationLength == item.ByteAddress))
                                {
                                    preitem = new Node();
                                    preitem.Address = item.Address;
                                    preitem.DataType = item.DataType;
                                    preitem.NodeType = item.NodeType;
                                    preitem.DBNumber = item.DBNumber;
                                    preitem.ByteAddress = item.ByteAddress;
                                    preitem.BitAddress = item.BitAddress;
                                    preitem.NodeId = item.NodeId;
                                    preitem.WriteValue = item.WriteValue;

                                    switch (item.DataType)
                                    {
                                        case TypeCode.Int16:


                                            // Convert turns a null WriteValue into 0, but text
                                            // that does not parse throws and ends the whole method
                                            // in the outer catch with nothing written. GetBytes
                                            // plus Reverse gives the big-endian order the PLC
                                            // uses: 258 becomes 0x01 0x02.
                                            byte[] iByteValue = BitConverter.GetBytes(Convert.ToInt16(item.WriteValue == null ? "0" : item.WriteValue.ToString()));
                                            Array.Reverse(iByteValue);
                                            preitem.OperationLength = 2;
                                            dbBytes.AddRange(iByteValue);
                                            dbi.Add(preitem);
                                            break;
                                        case TypeCode.UInt16:
                                            byte[] uiByteValue = BitConverter.GetBytes(Convert.ToUInt16(item.WriteValue == null ? "0" : item.WriteValue.ToString()));
                                            Array.Reverse(uiByteValue);
                                            preitem.OperationLength = 2;
                                            dbBytes.AddRange(uiByteValue);
                                            dbi.Add(preitem);
                                            break;
                                        case TypeCode.Int32:
                                            // Double words take four bytes the same way: 256
                                            // becomes 0x00 0x00 0x01 0x00.
                                            byte[] diByteValue = BitConverter.GetBytes(Convert.ToInt32(item.WriteValue == null ? "0" : item.WriteValue.ToString()));
                                            Array.Reverse(diByteValue);
                                            preitem.OperationLength = 4;
                                            dbBytes.AddRange(diByteValue);
                                            dbi.Add(preitem);
                                            break;
                                        case TypeCode.UInt32:
                                            byte[] duByteValue = BitConverter.GetBytes(Convert.ToUInt32(item.WriteValue == null ? "0" : item.WriteValue.ToString()));
                                            Array.Reverse(duByteValue);
                                            preitem.OperationLength = 4;
                                            dbBytes.AddRange(duByteValue);
                                            dbi.Add(preitem);
                                            break;
                                        //extened adaptation
                                        case TypeCode.Single:
                                            // A Single is encoded as IEEE 754, high byte first:
                                            // 1.0 becomes 0x3F 0x80 0x00 0x00.
                                            byte[] sByteValue = BitConverter.GetBytes(Convert.ToSingle(item.WriteValue == null ? "0" : item.WriteValue.ToString()));
                                            Array.Reverse(sByteValue);
                                            preitem.OperationLength = 4;
                                            dbBytes.AddRange(sByteValue);
                                            dbi.Add(preitem);
                                            break;
                                        // An unsupported type adds no bytes and no run entry. With
                                        // a length of 0, the next item joins only if it has the
                                        // same ByteAddress.
                                        default:
                                            //不支持的数据类型
                                            preitem.OperationLength = 0;
                                            break;
                                    }
                                    // The check runs after the bytes are added, so the block can
                                    // reach 200 bytes. Example: 49 Int32 values give 196 and
                                    // continue; the 50th gives 200 and ends the first pass, but it
                                    // stays in the run.
                                    if (dbBytes.Count > 196)
                                    {
                                        preitem.OperationLength = 0;
                                        break;
                                    }

                                }
                                else
                                {
                                    flag = false;
                                }

                            }
                            else
                            {
                                flag = false;
                            }
                        }
                        else
                        {
                            flag = false;
                        }

                    }
                    else
                    {
                        //跳过后面的缓存，下次还需要执行
                    }




                }

                //多数据写入

                foreach (var item in writeallitems)
                {

                    // The second pass takes items from the same sorted list and stops once ten
                    // have been added; items of unsupported types are not counted.
                    if (netCallBack.ItemValues.Count < 10)
                    {

                        pNode = new Node();
                        pNode.Address = item.Address;
                        pNode.DataType = item.DataType;
                        pNode.NodeType = item.NodeType;
                        pNode.DBNumber = item.DBNumber;
                        pNode.ByteAddress = item.ByteAddress;
                        pNode.BitAddress = item.BitAddress;
                        pNode.NodeId = item.NodeId;
                        pNode.WriteValue = item.WriteValue;

                        // Each DataItem addresses one value at the item's byte and bit address.
                        dataitem = new S7.Net.Types.DataItem();
                        dataitem.Count = 1;
                        dataitem.StartByteAdr = item.ByteAddress;
                        dataitem.BitAdr = (byte)item.BitAddress;


                        switch (item.NodeType)
                        {
                            // Input, Output and Memory items are always written as single bits
                            // with DB 0. Boolean.TryParse accepts only true/false text, so null
                            // (tried as "0") or "1" writes false.
                            case (ushort)S7.Net.DataType.Input:

                                dataitem.DataType = S7.Net.DataType.Input;
                                dataitem.DB = 0;
                                dataitem.VarType = S7.Net.VarType.Bit;
                                bool inputBit = false;
                                Boolean.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out inputBit);
                                dataitem.Value = inputBit;
                                pNode.Value = dataitem.Value;
                                datas.Add(dataitem);
                                netCallBack.ItemValues.Add(pNode);
                                break;
                            case (ushort)S7.Net.DataType.Output:
                                dataitem.DataType = S7.Net.DataType.Output;
                                dataitem.DB = 0;
                                dataitem.VarType = S7.Net.VarType.Bit;
                                bool outputBit = false;
                                Boolean.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out outputBit);
                                dataitem.Value = outputBit;
                                pNode.Value = dataitem.Value;
                                datas.Add(dataitem);
                                netCallBack.ItemValues.Add(pNode);
                                break;
                            case (ushort)S7.Net.DataType.Memory:
                                dataitem.DataType = S7.Net.DataType.Memory;
                                dataitem.DB = 0;
                                dataitem.VarType = S7.Net.VarType.Bit;
                                bool memoryBit = false;
                                Boolean.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out memoryBit);
                                dataitem.Value = memoryBit;
                                pNode.Value = dataitem.Value;
                                datas.Add(dataitem);
                                netCallBack.ItemValues.Add(pNode);
                                break;
                            // DataBlock items use their own DBNumber, and the VarType is chosen by
                            // DataType: Bit, Int, Word, DInt, DWord or Real. Other types add no
                            // DataItem.
                            case (ushort)S7.Net.DataType.DataBlock:
                                dataitem.DataType = S7.Net.DataType.DataBlock;
                                dataitem.DB = item.DBNumber;

                                switch (item.DataType)
                                {
                                    case TypeCode.Boolean:
                                        dataitem.VarType = S7.Net.VarType.Bit;
                                        bool dbBit = false;
                                        Boolean.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out dbBit);
                                        dataitem.Value = dbBit;
                                        pNode.Value = dataitem.Value;
                                        datas.Add(dataitem);
                                        netCallBack.ItemValues.Add(pNode);
                                        break;

                                    case TypeCode.Int16:
                                        dataitem.VarType = S7.Net.VarType.Int;
                                        short dbInt16 = 0;
                                        // TryParse gives 0 for text it cannot parse, for example
                                        // "abc", or "70000", which is out of range for Int16.
                                        short.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out dbInt16);
                                        dataitem.Value = dbInt16;
                                        pNode.Value = dataitem.Value;
                                        pNode.OperationLength = 2;
                                        datas.Add(dataitem);
                                        netCallBack.ItemValues.Add(pNode);

                                        break;
                                    case TypeCode.UInt16:
                                        dataitem.VarType = S7.Net.VarType.Word;
                                        ushort dbUInt16 = 0;
                                        ushort.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out dbUInt16);
                                        dataitem.Value = dbUInt16;
                                        pNode.Value = dataitem.Value;
                                        pNode.OperationLength = 2;
                                        datas.Add(dataitem);
                                        netCallBack.ItemValues.Add(pNode);
                                        break;
                                    case TypeCode.Int32:
                                        dataitem.VarType = S7.Net.VarType.DInt;
                                        int dbInt32 = 0;
                                        int.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out dbInt32);
                                        dataitem.Value = dbInt32;
                                        pNode.Value = dataitem.Value;
                                        pNode.OperationLength = 4;
                                        datas.Add(dataitem);
                                        netCallBack.ItemValues.Add(pNode);
                                        break;
                                    case TypeCode.UInt32:
                                        dataitem.VarType = S7.Net.VarType.DWord;
                                        uint dbUInt32 = 0;
                                        uint.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out dbUInt32);
                                        dataitem.Value = dbUInt32;
                                        pNode.Value = dataitem.Value;
                                        pNode.OperationLength = 4;
                                        datas.Add(dataitem);
                                        netCallBack.ItemValues.Add(pNode);
                                        break;
                                    
                                    //extened adaptation
                                    case TypeCode.Single:
                                        dataitem.VarType = S7.Net.VarType.Real;
                                        float dbSingle = 0;
                                        // float.TryParse without a culture argument uses the
                                        // current culture, so whether "1.5" or "1,5" parses
                                        // depends on it.
                                        float.TryParse(item.WriteValue == null ? "0" : item.WriteValue.ToString(), out dbSingle);
                                        dataitem.Value = dbSingle;
                                        pNode.Value = dataitem.Value;
                                        pNode.OperationLength = 4;
                                        datas.Add(dataitem);
                                        netCallBack.ItemValues.Add(pNode);
                                        break;
                                }


                                break;
                        }
                    }
                    else
                    {
                        // The loop stops once ten DataItems have been collected; the remaining
                        // items stay pending for the next write pass.
                        break;
                    }

                }

                //设置连接状态标记

                if (datas.Count > 0 && S7_plc_Connection)
                {
                    // Nothing is sent if the second pass found nothing writable or the PLC is
                    // offline. The items then keep WFlag, and the write phase tries again on the
                    // next scan.
                    try
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            ArrayList rInfoMSG = new ArrayList();
                            // The trace shows byte.bit:value for each DataItem, for example
                            // "10.0:5-12.0:True".
                            rInfoMSG.Add("Write Send:" + string.Join("-", netCallBack.ItemValues.Select(addr => $"{addr.ByteAddress}.{addr.BitAddress}:{addr.Value}")));
                            Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SW");
                        }
                        // The byte block is used only for a run of more than ten items. Example:
                        // twelve adjacent Int16 values go out as one 24-byte WriteBytes, while a
                        // run of ten or fewer uses the DataItem list.
                        if (dbi.Count > 10)
                        {
                            // Confirmation then covers the run items, which can number up to
                            // fifty, instead of the ten DataItems.
                            netCallBack.ItemValues = dbi;

                            // The block starts at StartItem's DB and ByteAddress, which is the
                            // first entry of the run.
                            S7_plc.WriteBytes(S7.Net.DataType.DataBlock, StartItem.DBNumber, StartItem.ByteAddress, dbBytes.ToArray());
                        }
                        else
                        {
                            // Write sends all collected DataItems in one call, and they may mix
                            // areas and DB numbers.
                            S7_plc.Write(datas.ToArray());
                        }
                        // This is reached only if the write call returned without an exception;
                        // the sent items are then marked as written.
                        ReturnWriteRandom(netCallBack);
                    }
                    catch (Exception)
                    {
                        // A failed write leaves the items pending, clears the connection flag and
                        // restarts reconnection.
                        DisConeect();
                        //重新尝试连接
                        OpenContinue();
                    }
                }
                else
                {


                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }
        }
        #region 写取返回数据类型   

        /// <summary>
        /// Marks confirmed writes in DeviceItem.SubItems. Every SubItem sharing a confirmed NodeId
        /// gets OperationFlag = !WFlag, WritePriority 0, Value = the requested WriteValue and Write
        /// = false. The value comes from the request, not from a read-back, and the device
        /// Timestamp node gets the current time.
        /// </summary>
        private void ReturnWriteRandom(NetCallback<Node> netCallBack)
        { 
            
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList rInfoMSG = new ArrayList();
                    rInfoMSG.Add("Write Return:" + string.Join("-", netCallBack.ItemValues.Select(addr => $"{addr.ByteAddress}.{addr.BitAddress}:{addr.Value}")));
                    Log.GetIns().WriteReadmeLog(rInfoMSG, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo + "SW");
                }


                var timeSpan = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                var CurrentTimes = (long)timeSpan.TotalMilliseconds;
                var dx_node = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                if (dx_node != null)
                {
                    dx_node.Timestamp = CurrentTimes;

                }

                foreach (var item in netCallBack.ItemValues)
                {
                    //精确定位数据，
                   var ritems = DeviceItem.SubItems.Where(p_item => p_item.NodeId == item.NodeId).Cast<Node>().ToList();

                    if (ritems != null && ritems.Count > 0)
                    {
                        if (ritems != null && ritems.Count > 0)
                            ritems.ForEach(vu =>
                            {
                                // !WFlag marks the item done for this round; clearing Write
                                // removes it from the write candidates of later passes.
                                vu.OperationFlag = !WFlag;
                                vu.WritePriority = 0;
                                vu.Value = item.WriteValue;
                                vu.Write = false;
                            });
                    }
                }


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.INFO);
            }
        }

       
       
        #endregion


        #region IDisposable
      
        /// <summary>
        /// Dispose stops the collection thread, only if it is in the Running state at that moment,
        /// and closes the PLC connection.
        /// </summary>
        public void Dispose()
        {
            // Stops the scan thread and closes the connection; errors are logged, not thrown.
            try
            {
                // Between scans the thread is inside Thread.Sleep, where ThreadState reports
                // WaitSleepJoin rather than Running.
                if (threadRW != null && threadRW.ThreadState == ThreadState.Running)
                {
                    threadRW.Abort();

                }
                DisConeect();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }
        }
        #endregion



    }
}
