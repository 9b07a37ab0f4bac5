using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using MIMETIA.Interface.NetWork;
using System.Threading;
using MIMETIA.Interface;
using MIMETIA.Interface.Log;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using SubEnum = MIMETIA.Interface.SubEnum;

namespace MIMETIA.Mitsubishi.SLMP
{
    /// <summary>
    /// 无连接操作
    /// </summary>
    public class Operation : IDisposable
    {
        /// <summary>
        /// 设备
        /// </summary>
        protected Device DeviceItem;
        /// <summary>
        /// 网络连接
        /// </summary>
        protected NetServer netServer;
        /// <summary>
        /// 网络连接
        /// </summary>
        protected SynNetTCPClient<Node> netTcpClient;
        /// <summary>
        /// 线程处理数据
        /// </summary>
        Thread threadRW;
        /// <summary>
        /// ID标识
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 读标识
        /// </summary>
        protected bool RFlag { get; set; }
        /// <summary>
        /// 写标识
        /// </summary>
        protected bool WFlag { get; set; }
        /// <summary>
        /// 读写
        /// </summary>
        protected bool Read_OR_Write { get; set; }

        /// <summary>
        /// Wraps to 0 at 65535 so that the logged execution counter stays within 0..65534.
        /// </summary>
        private int _ExecuteCount = 0;
        /// <summary>
        /// 执行次数
        /// </summary>
        protected int ExecuteCount
        {
            get
            {
                return _ExecuteCount;
            }
            set
            {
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

        protected object lockAOperation = new object();

        public Operation(Device DeviceItem)
        {
            try
            {
                this.DeviceItem = DeviceItem;
                // With a null device nothing is created and no thread is started. netTcpClient
                // then stays null, which Dispose allows for.
                if (this.DeviceItem != null)
                {
                    netServer = new NetServer();
                    netServer.RemoteIP = this.DeviceItem.RemoteIP;
                    netServer.RemotePort = this.DeviceItem.RemotePort;
                    netServer.DeviceNo = this.DeviceItem.DeviceNo;
                    // The receive timeout is never set below 50, whatever RequestTimeout is
                    // configured on the device.
                    netServer.ReceiveTimeout = this.DeviceItem.RequestTimeout > 50 ? this.DeviceItem.RequestTimeout : 50;
                    netServer.Delay = 5;
                    netTcpClient = new SynNetTCPClient<Node>(netServer);
                    netTcpClient.ConnectServer();

                    ID = Guid.NewGuid().ToString();
                    // The load is logged before the thread starts, so the log entry comes before
                    // any traffic from this instance.
                    InitLoadItems();
                    threadRW = new Thread(new ParameterizedThreadStart(RWBitRegsiterThread));
                    threadRW.Start();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 加载变量对象
        /// </summary>
        protected void InitLoadItems()
        {
            try
            {
                ArrayList alLog_info = new ArrayList();
                alLog_info.Add($"加载 {ID},{DeviceItem.Name},IP{DeviceItem.RemoteIP},PORT{DeviceItem.RemotePort},StationNo{DeviceItem.StationNo}");
                Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 线程执行读写
        /// </summary>
        /// <param name="Value"></param>
        private void RWBitRegsiterThread(object Value)
        {
            try
            {
                // OperationFlag[0] keeps the poller alive and is checked once per cycle. Clearing
                // it ends the thread after the current sleep. An empty flag list stops the loop at
                // once.
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    // The inner try keeps one failed cycle from ending the thread. The error is
                    // logged and polling resumes after ScanRate.
                    try
                    {
                        //记录收发日志
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            //记录收发日志
                            netServer.IsLog = true;
                            ArrayList alLog_info = new ArrayList();
                            alLog_info.Add($"执行{ExecuteCount++}");
                            Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                        }
                        else
                        {
                            //记录收发日志
                            netServer.IsLog = false;
                        }
                        OperationRW();
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex);
                    }
                    // ScanRate is the pause between cycles. Each cycle does one batch, either a
                    // read or a write.
                    Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// 读写处理变量
        /// </summary>
        private void OperationRW()
        {
            try
            {

                // All frame building and tag updates for this instance happen under this lock, one
                // batch at a time.
                lock (lockAOperation)
                {
                    if (DeviceItem != null)
                    {
                        // Milliseconds since 1970 taken from the local clock (DateTime.Now). Items
                        // use this value to decide whether they are still inside the device
                        // Timeout window, and it is stored as the read timestamp.
                        TimeSpan ts = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                        Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;
                        // Read_OR_Write starts false, so the first pass after start-up serves
                        // pending writes before any read. The mode flips only when a pass finds no
                        // item left whose OperationFlag equals the current RFlag or WFlag.
                        if (Read_OR_Write)
                        {
                            //读取数据执行
                            List<Node> ReadItems_temp = DeviceItem.SubItems.Where(rItem => rItem.Read || (rItem.ReadTimeline >= CurrentTimes - DeviceItem.Timeout || !(rItem.ReadTimeSpan < CurrentTimes - DeviceItem.Timeout))).Select(rItem => (Node)rItem).OrderBy(ob => ob.SoftElement).ThenBy(ob => ob.QAddressNumber).ToList();
                            // Every item that is answered gets OperationFlag = !RFlag, which takes
                            // it out of this match. Each cycle therefore reads one batch until
                            // nothing with OperationFlag == RFlag is left.
                            Node StartItem = ReadItems_temp.Where(o => o.OperationFlag == RFlag).FirstOrDefault();
                            if (StartItem != null)
                            {
                                if (StartItem.DataType == TypeCode.Boolean)
                                {
                                    BuildReadBit(StartItem, ReadItems_temp);
                                }
                                else
                                {
                                    BuildReadByte(StartItem, ReadItems_temp);
                                }
                            }
                            else
                            {
                                // Once no item is left to read, the mode switches to writing and
                                // RFlag is inverted. The items that were already answered (flag =
                                // old !RFlag) now equal RFlag again, so the next read round covers
                                // them all.
                                Read_OR_Write = !Read_OR_Write;
                                RFlag = !RFlag;
                            }
                        }
                        else
                        {
                            //写入数据执行
                            List<Node> WriteItems_temp = DeviceItem.SubItems.Where(rItem => rItem.Write && !(rItem.WriteTimeSpan < CurrentTimes - DeviceItem.Timeout)).Select(rItem => (Node)rItem).OrderBy(ob => ob.SoftElement).ThenBy(ob => ob.QAddressNumber).ToList();
                            Node StartItem = WriteItems_temp.Where(o => o.OperationFlag == WFlag).FirstOrDefault();
                            if (StartItem != null)
                            {
                                if (StartItem.DataType == TypeCode.Boolean)
                                {
                                    BuildWriteRandomBit(StartItem, WriteItems_temp);
                                }
                                else
                                {
                                    BuildWriteRandomByte(StartItem, WriteItems_temp);
                                }
                            }
                            else
                            {
                                // Same hand-over as for reads. Written items carry !WFlag, and
                                // inverting WFlag makes them eligible again in the next write
                                // round.
                                Read_OR_Write = !Read_OR_Write;
                                WFlag = !WFlag;
                            }
                        }
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.INFOR);
            }
            finally
            {
            }
        }

        #region 读取数据操作
        /// <summary>
        /// 拼造读[0x00 0x01],成功收到暂不处理,不成功打印日志:0.12读取X1Port
        /// 
        /// </summary>
        /// <param name="StartItem"></param>
        /// <param name="Items"></param>
        private void BuildReadBit(Node StartItem, List<Node> Items)
        {
            try
            {
                // Only items of the same element type as StartItem that are still unread in this
                // round go into one batch, because a batch read addresses a single element range.
                List<Node> AllItems_temp = Items.Where(o => o.OperationFlag == RFlag && o.SoftElement == StartItem.SoftElement).ToList();
                // readMax is the highest pending address. It caps the length later so that the
                // request does not run past the last tag that is needed.
                int readMax = AllItems_temp.Max(m => m.QAddressNumber);
                //X Input
                if (StartItem.SoftElement == Soft_3E_Enum.X || StartItem.SoftElement == Soft_3E_Enum.Y)
                {
                    // The length is capped so the batch ends at the top of the element range.
                    // Example: start 1000 gives 1000+1792 >= 2047, so the length becomes 2048-1000
                    // = 1048.
                    if ((StartItem.QAddressNumber + 1792) >= 2047)
                    {
                        StartItem.OperationLength = 2048 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 1792;
                    }
                }//L LinkRelay S SteppingRelay M Internal F annunciator
                else if (StartItem.SoftElement == Soft_3E_Enum.L || StartItem.SoftElement == Soft_3E_Enum.S)
                {
                    if ((StartItem.QAddressNumber + 1792) >= 8191)
                    {
                        StartItem.OperationLength = 8192 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 1792;
                    }
                }
                else if (StartItem.SoftElement == Soft_3E_Enum.M)
                {
                    // M is handled as two ranges: 0..8191 and 8192..9215.
                    if (StartItem.QAddressNumber <= 8191)
                    {
                        if ((StartItem.QAddressNumber + 1792) >= 8191)
                        {
                            StartItem.OperationLength = 8192 - StartItem.QAddressNumber;
                        }
                        else
                        {
                            StartItem.OperationLength = 1792;
                        }
                    }
                    else if (StartItem.QAddressNumber >= 8192 && StartItem.QAddressNumber <= 9215)
                    {
                        if ((StartItem.QAddressNumber + 1792) >= 9215)
                        {
                            StartItem.OperationLength = 9216 - StartItem.QAddressNumber;
                        }
                        else
                        {
                            StartItem.OperationLength = 1792;
                        }
                    }
                    else if (StartItem.QAddressNumber > 9215)
                    {
                        StartItem.OperationLength = 1792;
                    }
                    else
                    {
                        StartItem.OperationLength = 0;
                    }
                }
                else if (StartItem.SoftElement == Soft_3E_Enum.F || StartItem.SoftElement == Soft_3E_Enum.TS || StartItem.SoftElement == Soft_3E_Enum.TC)
                {
                    if ((StartItem.QAddressNumber + 1792) >= 2047)
                    {
                        StartItem.OperationLength = 2048 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 1792;
                    }
                }
                else if (StartItem.SoftElement == Soft_3E_Enum.CC || StartItem.SoftElement == Soft_3E_Enum.CS)
                {
                    if ((StartItem.QAddressNumber + 1792) >= 1023)
                    {
                        StartItem.OperationLength = 1024 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 1792;
                    }
                }
                else if (StartItem.SoftElement == Soft_3E_Enum.B)
                {
                    if ((StartItem.QAddressNumber + 1792) >= 4095)
                    {
                        StartItem.OperationLength = 4096 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 1792;
                    }
                }
                else
                {
                    StartItem.OperationLength = 0;
                }
                if (StartItem.OperationLength <= 0)
                {
                    StartItem.OperationFlag = !RFlag;
                    return;
                }
                //调整部分如果超出范围去掉，导致读取时长与实际时长不匹配
                if (readMax < (StartItem.QAddressNumber + StartItem.OperationLength - 1))
                {
                    StartItem.OperationLength = readMax - StartItem.QAddressNumber + 1;
                }

                byte[] Command_Golbal = { 0x50, 0x00, 0x00, 0xff, 0xff, 0x03, 0x00, /*数据长度(指令起始)*/ 0x0C, 0x00, /*定时器*/ 0x10, 0x00/*网络0 PLC编号1*/, 0x01, 0x04, /*指令成批读取*/ 0x01, 0x00/*软元件字类型0*/  /* 软元件起始地址*/};
                //W|X Input|Y Output|M Internal relay|L latch relay / annunciator| Link relay T  C   B|D  W|
                //1  1     1        1               1              F           1   1   1|1  1  1|
                //整理成16进制的表示
                String StartQITem_temp = Convert.ToString(StartItem.QAddressNumber, 16).PadLeft(6, '0');
                //分割成16进制
                Match[] mc = Regex.Matches(StartQITem_temp, "\\w{" + 2 + "}").Cast<Match>().ToArray();
                byte[] mcToArray = new byte[mc.Length];
                for (int ii = 0; ii < mc.Length; ii++)
                {
                    mcToArray[ii] = Convert.ToByte(Convert.ToInt32(mc[ii].ToString(), 16));
                }
                Array.Reverse(mcToArray);
                //软元件代码
                int element = (int)StartItem.SoftElement;
                byte 软元件代码 = (byte)element;
                //软元件点数
                byte[] WAddress = BitConverter.GetBytes(Int16.Parse(StartItem.OperationLength.ToString()));
                //整合内容
                byte[] newBytes = new byte[Command_Golbal.Length + mcToArray.Length + 1 + WAddress.Length];
                Command_Golbal.CopyTo(newBytes, 0);
                mcToArray.CopyTo(newBytes, Command_Golbal.Length);
                newBytes[Command_Golbal.Length + mcToArray.Length] = 软元件代码;
                WAddress.CopyTo(newBytes, Command_Golbal.Length + mcToArray.Length + 1);
                string newBytes_temp = BitConverter.ToString(newBytes);
                //构造对象
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { 0x01, 0x04, 0x01, 0x00, };
                netCallBack.Length = StartItem.OperationLength;
                netCallBack.buffer = new byte[0];
                // A detached copy of the start address and the batch items is made, so matching
                // the reply does not depend on the live nodes that were used to build the request.
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.SoftElement = StartItem.SoftElement;
                netCallBack.StartItem.QAddressNumber = StartItem.QAddressNumber;
                netCallBack.ItemValues = new List<Node>();
                // Items up to start+OperationLength are included. The reply only fills addresses
                // start..start+OperationLength-1, so an item at the upper bound never matches and
                // stays pending.
                foreach (Node n in AllItems_temp.Where(ma => ma.QAddressNumber <= (StartItem.QAddressNumber + StartItem.OperationLength)))
                {
                    netCallBack.ItemValues.Add(new Node() { Address = n.Address, DataType = n.DataType, QAddress = n.QAddress, QAddressNumber = n.QAddressNumber, SoftElement = n.SoftElement, NodeId = n.NodeId });
                }

                //发送
                NetCallback<Node> netCallBackReturn = netTcpClient.Send(newBytes);
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    //处理返回值情况
                    ArrayList alLog_info = new ArrayList();
                    alLog_info.Add("读取返回状态:" + netCallBackReturn.RetrunCode.ToString());
                    Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                }
                // The reply is decoded only when the transport reports success. Otherwise the
                // items keep their flag and are tried again in a later cycle.
                if (netCallBackReturn.RetrunCode == SubEnum.RetrunCode.STATUS_SUCCEED)
                {
                    //处理返回值情况
                    ReturnReadBit(netCallBack, netCallBackReturn);
                }
               
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 处理返回值
        /// </summary>
        private void ReturnReadBit(NetCallback<Node> netCallBack, NetCallback<Node> netCallBackReturn)
        {
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    //处理返回值情况
                    string content = BitConverter.ToString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data);
                    ArrayList alLog_info = new ArrayList();
                    alLog_info.Add("Return:" + content);
                    alLog_info.Add("Return:" + Encoding.UTF8.GetString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data));
                    Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                }
                // Replies of 11 bytes or fewer carry no data and are ignored. Bytes 9-10 are the
                // end code, and 00 00 means the device accepted the request.
                if (netCallBackReturn.data != null && netCallBackReturn.data.Length > 11)
                {
                    string comCodesStr = Encoding.UTF8.GetString(netCallBack.ComCodes);
                    List<Node> RItems = new List<Node>();
                    if (netCallBackReturn.data[9] == 0x00 && netCallBackReturn.data[10] == 0x00)
                    {
                        // The data after byte 11 becomes one hex string without separators. Each
                        // hex digit stands for one point, so character i belongs to address
                        // start+i, and '1' means the point is on.
                        string strRec = Regex.Replace(BitConverter.ToString(netCallBackReturn.data, 11), "-", "");
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            //处理返回值情况

                            ArrayList alLog_info = new ArrayList();
                            alLog_info.Add("Return:Value Code" + strRec);
                            Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                        }
                        TimeSpan ts = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                        Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;
                        // The system node with NodeId 65501 gets its timestamp set on every
                        // successful exchange. It marks the time of the last good reply from the
                        // device.
                        var tNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)SubEnum.DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                        if (tNode != null)
                        {
                            tNode.Timestamp = CurrentTimes;
                        }
                        //逻辑按位读取，所有返回值是一样，但是要以每个位匹配
                        for (int i = 0; i < strRec.Length; i++)
                        {
                            foreach (Node item in netCallBack.ItemValues)
                            {
                                if (netCallBack.StartItem.QAddressNumber + i == item.QAddressNumber && netCallBack.StartItem.SoftElement == item.SoftElement)
                                {
                                    List<Node> BItem_temp = DeviceItem.SubItems.Where(p_item => p_item.NodeId == item.NodeId).Cast<Node>().ToList();
                                    if (BItem_temp != null && BItem_temp.Count > 0)
                                    {
                                        if (BItem_temp != null && BItem_temp.Count() > 0)
                                        {
                                            BItem_temp.ForEach(vu =>
                                            {
                                                vu.Value = strRec[i] == '1' ? true : false;
                                                // Setting OperationFlag to !RFlag marks the item as
                                                // done for this read round. Read = false clears a
                                                // one-shot read request.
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
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            string content = BitConverter.ToString(netCallBackReturn.data, 9, 2);
                            //处理返回值情况
                            ArrayList alLog_info = new ArrayList();
                            alLog_info.Add("Return:Error Code" + content);
                            Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.INFOR);
            }
        }

        /// <summary>
        /// 拼造读,(只适合<=65536变量,不拆分读取)
        /// 0.12读取X1Port
        /// </summary>
        /// <param name="StartItem"></param>
        /// <param name="Items"></param>
        private void BuildReadByte(Node StartItem, List<Node> Items)
        {
            try
            {
                List<Node> AllItems_temp = Items.Where(o => o.OperationFlag == RFlag && o.SoftElement == StartItem.SoftElement).ToList();
                int readMax = AllItems_temp.Max(m => m.QAddressNumber);

                if (StartItem.SoftElement == Soft_3E_Enum.D)
                {
                    if (StartItem.QAddressNumber <= 8191)
                    {
                        // Word reads of D are capped at 900 words in 0..8191 and at 460 words from
                        // 8192.
                        if ((StartItem.QAddressNumber + 900) >= 8191)
                        {
                            StartItem.OperationLength = 8192 - StartItem.QAddressNumber;
                        }
                        else
                        {
                            StartItem.OperationLength = 900;
                        }
                    }
                    else if (StartItem.QAddressNumber >= 8192)
                    {
                        // Example: start 9100 gives 9100+460 >= 9255, so the length becomes
                        // 9256-9100 = 156 words.
                        if ((StartItem.QAddressNumber + 460) >= 9255)
                        {
                            StartItem.OperationLength = 9256 - StartItem.QAddressNumber;
                        }
                        else
                        {
                            StartItem.OperationLength = 460;
                        }
                    }
                    else
                    {
                        StartItem.OperationLength = 0;
                    }
                }
                else if (StartItem.SoftElement == Soft_3E_Enum.R || StartItem.SoftElement == Soft_3E_Enum.W)//R File Register|W Link Register
                {
                    if ((StartItem.QAddressNumber + 900) >= 8191)
                    {
                        StartItem.OperationLength = 8192 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 900;
                    }
                }
                else if (StartItem.SoftElement == Soft_3E_Enum.ZR)
                {
                    // The ZR range runs up to 524287. Its address needs all three address bytes.
                    if ((StartItem.QAddressNumber + 460) >= 524287)
                    {
                        StartItem.OperationLength = 524288 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 460;
                    }
                }
                else if (StartItem.SoftElement == Soft_3E_Enum.TN)//TS|TC
                {
                    if ((StartItem.QAddressNumber + 460) >= 2047)
                    {
                        StartItem.OperationLength = 2048 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 460;
                    }
                }
                else if (StartItem.SoftElement == Soft_3E_Enum.CN)//CS|CC
                {
                    if ((StartItem.QAddressNumber + 460) >= 1023)
                    {
                        StartItem.OperationLength = 1024 - StartItem.QAddressNumber;
                    }
                    else
                    {
                        StartItem.OperationLength = 460;
                    }
                }
                else
                {
                    StartItem.OperationLength = 0;
                }

                if (StartItem.OperationLength <= 0)
                {
                    StartItem.OperationFlag = !RFlag;
                    return;
                }
                //构造对象
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { 0x01, 0x04, 0x00, 0x00 };
                netCallBack.buffer = new byte[] { };
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.SoftElement = StartItem.SoftElement;
                netCallBack.StartItem.QAddressNumber = StartItem.QAddressNumber;
                netCallBack.ItemValues = new List<Node>();
                Node n_2 = null;
                // The batch items come sorted by address, so after the loop n_2 is the highest
                // address in the batch.
                foreach (Node n in AllItems_temp.Where(ma => ma.QAddressNumber <= (StartItem.QAddressNumber + StartItem.OperationLength)))
                {
                    n_2 = new Node();
                    n_2.Address = n.Address;
                    n_2.DataType = n.DataType;
                    n_2.QAddress = n.QAddress;
                    n_2.QAddressNumber = n.QAddressNumber;
                    n_2.SoftElement = n.SoftElement;
                    n_2.NodeId = n.NodeId;
                    netCallBack.ItemValues.Add(n_2);
                }
                //计算单个变量长度
                if (n_2 != null)
                {
                    // A 32-bit value (Int32, UInt32, Single) takes two words, so the read is
                    // extended by one word past its address. Example: start 100 with the last
                    // Int32 at 110 gives 110+2-100 = 12 words.
                    if (n_2.DataType == TypeCode.Int32 || n_2.DataType == TypeCode.UInt32 || (n_2.DataType == System.TypeCode.Single))
                    {
                        //获取最大数据长度2位补齐1位
                        if (StartItem.OperationLength >= (n_2.QAddressNumber + 2 - StartItem.QAddressNumber))
                        {
                            StartItem.OperationLength = n_2.QAddressNumber + 2 - StartItem.QAddressNumber;
                        }
                    }
                    else
                    {
                        //获取最大数据长度
                        if (StartItem.OperationLength >= (n_2.QAddressNumber + 1 - StartItem.QAddressNumber))
                        {
                            StartItem.OperationLength = n_2.QAddressNumber + 1 - StartItem.QAddressNumber;
                        }
                    }
                }
                netCallBack.Length = StartItem.OperationLength;
                // Same frame layout as the bit read. Only the subcommand byte differs, which makes
                // the count mean words instead of points.
                byte[] Command_Golbal = { 0x50, 0x00, 0x00, 0xff, 0xff, 0x03, 0x00, /*数据长度(指令起始)*/ 0x0C, 0x00, /*定时器*/ 0x10, 0x00/*网络0 PLC编号1*/, 0x01, 0x04, /*指令成批读取*/ 0x00, 0x00/*软元件字类型1*/  /* 软元件起始地址 */};
                //D Data|R File Register|ZR File Register|TN Current value of the timer|CN Current value of the counter
                //1         1              1             1                               1
                //整理成16进制的表示
                String StartQITem_temp = Convert.ToString(StartItem.QAddressNumber, 16).PadLeft(6, '0');
                //分割成16进制
                Match[] mc = Regex.Matches(StartQITem_temp, "\\w{" + 2 + "}").Cast<Match>().ToArray();
                byte[] mcToArray = new byte[mc.Length];
                for (int ii = 0; ii < mc.Length; ii++)
                {
                    mcToArray[ii] = Convert.ToByte(Convert.ToInt32(mc[ii].ToString(), 16));
                }
                Array.Reverse(mcToArray);
                //软元件代码
                int element = (int)StartItem.SoftElement;
                byte 软元件代码 = (byte)element;
                //软元件点数
                byte[] WAddress = BitConverter.GetBytes(Int16.Parse(StartItem.OperationLength.ToString()));
                //整合内容
                byte[] newBytes = new byte[Command_Golbal.Length + mcToArray.Length + 1 + WAddress.Length];
                Command_Golbal.CopyTo(newBytes, 0);
                mcToArray.CopyTo(newBytes, Command_Golbal.Length);
                newBytes[Command_Golbal.Length + mcToArray.Length] = 软元件代码;
                WAddress.CopyTo(newBytes, Command_Golbal.Length + mcToArray.Length + 1);
                string newBytes_temp = BitConverter.ToString(newBytes);
                //发送
                NetCallback<Node> netCallBackReturn = netTcpClient.Send(newBytes);
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    //处理返回值情况
                    ArrayList alLog_info = new ArrayList();
                    alLog_info.Add("读取返回状态:" + netCallBackReturn.RetrunCode.ToString());
                    Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                }
                if (netCallBackReturn.RetrunCode == SubEnum.RetrunCode.STATUS_SUCCEED)
                {
                    //处理返回值情况
                    ReturnReadByte(netCallBack, netCallBackReturn);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 处理返回值
        /// </summary>
        private void ReturnReadByte(NetCallback<Node> netCallBack, NetCallback<Node> netCallBackReturn)
        {
            try
            {
                List<Node> RItems = new List<Node>();
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    //处理返回值情况
                    string content = BitConverter.ToString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data);
                    ArrayList alLog_info = new ArrayList();
                    alLog_info.Add("Return:" + content);
                    alLog_info.Add("Return:" + Encoding.UTF8.GetString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data));
                    Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                }
                if (netCallBackReturn.data != null && netCallBackReturn.data.Length > 11)
                {
                    if (netCallBackReturn.data[9] == 0x00 && netCallBackReturn.data[10] == 0x00)
                    {
                        string strRec = Regex.Replace(BitConverter.ToString(netCallBackReturn.data, 11), "-", "");
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            //处理返回值情况
                            ArrayList alLog_info = new ArrayList();
                            alLog_info.Add("Return:Value Code" + strRec);
                            Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                        }
                        TimeSpan ts = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                        Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;
                        var tNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)SubEnum.DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                        if (tNode != null)
                        {
                            tNode.Timestamp = CurrentTimes;
                        }
                        //请求长度与返回长度比较,相等的时候才使用区别对待
                        byte[] strRec_notable = netCallBackReturn.data.Skip(11).ToArray();
                        if (strRec_notable.Count() == (netCallBack.Length * 2))
                        {
                            foreach (Node item in netCallBack.ItemValues)
                            {
                                //每个输入变量偏移量，以字为单位的
                                int Before = (item.QAddressNumber - netCallBack.StartItem.QAddressNumber) * 2;
                                //读取这些变量节点
                                List<Node> BItem_temp = DeviceItem.SubItems.Where(ritem => ritem.NodeId == item.NodeId).Cast<Node>().ToList();
                                if (BItem_temp != null && BItem_temp.Count > 0)
                                {
                                    // Items with a type other than Int16, UInt16, Int32, UInt32 or
                                    // Single are not decoded; they are only marked done for this round.
                                    if (item.DataType == TypeCode.Int16)
                                    {
                                        // Each type checks that its 2 or 4 bytes lie inside the
                                        // payload before decoding. Values are read little-endian
                                        // through BitConverter, and a 32-bit value spans the item
                                        // word and the next one.
                                        if (strRec_notable.Length >= (Before + 2))
                                        {
                                            Int16 iValue = BitConverter.ToInt16(strRec_notable, Before);
                                            BItem_temp.ForEach(vu =>
                                            {
                                                vu.Value = iValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (item.DataType == TypeCode.UInt16)
                                    {
                                        if (strRec_notable.Length >= (Before + 2))
                                        {
                                            UInt16 iValue = BitConverter.ToUInt16(strRec_notable, Before);
                                            BItem_temp.ForEach(vu =>
                                            {
                                                vu.Value = iValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (item.DataType == TypeCode.Int32)
                                    {
                                        if (strRec_notable.Length >= (Before + 4))
                                        {
                                            Int32 iValue = BitConverter.ToInt32(strRec_notable, Before);
                                            BItem_temp.ForEach(vu =>
                                            {
                                                vu.Value = iValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (item.DataType == TypeCode.UInt32)
                                    {
                                        if (strRec_notable.Length >= (Before + 4))
                                        {
                                            UInt32 iValue = BitConverter.ToUInt32(strRec_notable, Before);
                                            BItem_temp.ForEach(vu =>
                                            {
                                                vu.Value = iValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else if (item.DataType == TypeCode.Single)
                                    {
                                        if (strRec_notable.Length >= (Before + 4))
                                        {
                                            float iValue = BitConverter.ToSingle(strRec_notable, Before);
                                            BItem_temp.ForEach(vu =>
                                            {
                                                vu.Value = iValue;
                                                vu.OperationFlag = !RFlag;
                                                vu.Timestamp = CurrentTimes;
                                                vu.Read = false;
                                            });
                                        }
                                    }
                                    else
                                    {
                                        BItem_temp.ForEach(vu => vu.OperationFlag = !RFlag);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                            {
                                //处理返回值情况
                                ArrayList alLog_info = new ArrayList();
                                alLog_info.Add("Return:返回数据长度错误" + strRec);
                                Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                            }
                        }
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            string content = BitConverter.ToString(netCallBackReturn.data, 9, 2);
                            //处理返回值情况
                            ArrayList alLog_info = new ArrayList();
                            alLog_info.Add("Return:Error Code" + content);
                            Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SR");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion 读取数据操作

        #region 写入数据操作
        /// <summary>
        /// 写[0x00 0x02]
        /// 
        /// </summary>
        private void BuildWriteRandomBit(Node StartItem, List<Node> Items)
        {
            try
            {
                //构造对象
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { 0x02, 0x14, 0x01, 0x00, };
                netCallBack.buffer = new byte[] { };
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.SoftElement = StartItem.SoftElement;
                netCallBack.StartItem.QAddressNumber = StartItem.QAddressNumber;
                netCallBack.ItemValues = new List<Node>();
                Node n_2 = null;
                // All Boolean write items are sent in one random-write frame, even if their
                // element types differ. Each entry carries its own element code.
                foreach (Node n in Items.Where(ma => ma.DataType == TypeCode.Boolean).OrderBy(qan => qan.QAddressNumber))
                {
                    // The batch is capped at 188 entries. The rest stay pending and go out in a
                    // later write cycle.
                    if (netCallBack.ItemValues.Count < 188)
                    {
                        n_2 = new Node();
                        n_2.Address = n.Address;
                        n_2.DataType = n.DataType;
                        n_2.QAddress = n.QAddress;
                        n_2.QAddressNumber = n.QAddressNumber;
                        n_2.SoftElement = n.SoftElement;
                        n_2.NodeId = n.NodeId;
                        bool bolTemp = false;
                        // A null value is written as 0. "True"/"False" map to 1/0. Any other text
                        // maps to 1 only if it is exactly "1".
                        bool parsed = bool.TryParse(n.WriteValue == null ? "0" : n.WriteValue.ToString(), out bolTemp);
                        n_2.WriteValue = parsed ? (bolTemp == true ? 1 : 0) : ((n.WriteValue != null && n.WriteValue.ToString() == "1") ? 1 : 0);
                        netCallBack.ItemValues.Add(n_2);
                    }
                    else
                    {
                        break;
                    }
                }
                byte[] Command_Golbal = { 0x50, 0x00, 0x00, 0xff, 0xff, 0x03, 0x00 };
                byte[] Command_End = { 0x10, 0x00, 0x02, 0x14, 0x01, 0x00, };
                //长度
                List<byte> head_temp = new List<byte>();
                // The length field counts the bytes after it: 6 bytes of Command_End, 1 count
                // byte, and 5 bytes per entry (3 address, 1 code, 1 value). Example: 3 entries
                // give 3*5+7 = 22.
                byte[] length = BitConverter.GetBytes(Int16.Parse((netCallBack.ItemValues.Count * 5 + 7).ToString()));
                head_temp.AddRange(Command_Golbal);
                head_temp.AddRange(length);
                head_temp.AddRange(Command_End);
                //构造 软元件字类型
                byte 软元件操作个数 = (byte)(netCallBack.ItemValues.Count);
                List<byte> write_temp = new List<byte>();
                foreach (Node n in netCallBack.ItemValues)
                {
                    //整理成16进制的表示
                    String StartQITem_temp = Convert.ToString(n.QAddressNumber, 16).PadLeft(6, '0');
                    //分割成16进制
                    Match[] mc = Regex.Matches(StartQITem_temp, "\\w{" + 2 + "}").Cast<Match>().ToArray();
                    byte[] mcToArray = new byte[mc.Length];
                    for (int ii = 0; ii < mc.Length; ii++)
                    {
                        mcToArray[ii] = Convert.ToByte(Convert.ToInt32(mc[ii].ToString(), 16));
                    }
                    Array.Reverse(mcToArray);
                    //软元件代码
                    int element = (int)n.SoftElement;
                    byte 软元件代码 = (byte)element;
                    // WriteValue is already 0 or 1 here, so the hex parse returns the same byte.
                    byte newValue = Convert.ToByte(n.WriteValue.ToString(), 16);
                    //整合内容
                    write_temp.AddRange(mcToArray);
                    write_temp.Add(软元件代码);
                    write_temp.Add(newValue);
                }
                //整合内容
                byte[] newBytes = new byte[head_temp.Count + 1 + write_temp.Count];
                head_temp.CopyTo(newBytes, 0);
                newBytes[head_temp.Count] = 软元件操作个数;
                write_temp.CopyTo(newBytes, head_temp.Count + 1);
                NetCallback<Node> netCallBackReturn = netTcpClient.Send(newBytes);
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    //处理返回值情况
                    ArrayList alLog_info = new ArrayList();
                    alLog_info.Add("写返回状态:" + netCallBackReturn.RetrunCode.ToString());
                    Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SW");
                }
                // The success path sets Value from the value that was sent, so the tag shows the
                // written value without waiting for a read-back.
                if (netCallBackReturn.RetrunCode == SubEnum.RetrunCode.STATUS_SUCCEED)
                {
                    //处理返回值情况
                    ReturnWriteRandomBit(netCallBack, netCallBackReturn);
                }
               
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 处理返回值
        /// </summary>
        private void ReturnWriteRandomBit(NetCallback<Node> netCallBack, NetCallback<Node> netCallBackReturn)
        {
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    //处理返回值情况
                    string content = BitConverter.ToString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data);
                    ArrayList alLog_info = new ArrayList();
                    alLog_info.Add("Return:" + content);
                    alLog_info.Add("Return:" + Encoding.UTF8.GetString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data));
                    Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SW");
                }
                // A write reply is exactly 11 bytes. With end code 00 00 the write counts as done.
                // A longer reply is treated as an error, and the items keep Write set.
                if (netCallBackReturn.data != null && netCallBackReturn.data.Length == 11)
                {
                    string comCodesStr = Encoding.UTF8.GetString(netCallBack.ComCodes);
                    List<Node> RItems = new List<Node>();
                    if (netCallBackReturn.data[9] == 0x00 && netCallBackReturn.data[10] == 0x00)
                    {
                        TimeSpan ts = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                        Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;
                        var tNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)SubEnum.DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                        if (tNode != null)
                        {
                            tNode.Timestamp = CurrentTimes;
                        }
                        foreach (Node item in netCallBack.ItemValues)
                        {
                            List<Node> BItem_temp = DeviceItem.SubItems.Where(p_item => p_item.NodeId == item.NodeId).Cast<Node>().ToList();
                            if (BItem_temp != null && BItem_temp.Count > 0)
                            {
                                BItem_temp.ForEach(vu =>
                                {
                                    // OperationFlag = !WFlag takes the item out of this write
                                    // round. Clearing Write and WritePriority ends the pending
                                    // request.
                                    vu.OperationFlag = !WFlag;
                                    vu.WritePriority = 0;
                                    vu.Value = item.WriteValue.ToString() == "1";
                                    vu.Write = false;
                                });
                            }
                        }
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            string content = BitConverter.ToString(netCallBackReturn.data, 9, 2);
                            //处理返回值情况
                            ArrayList alLog_info = new ArrayList();
                            alLog_info.Add("Return:Error Code" + content);
                            Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SW");
                        }
                    }
                }
                else if (netCallBackReturn.data != null && netCallBackReturn.data.Length > 11)
                {
                    //给所有数据写入错误
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        string content = BitConverter.ToString(netCallBackReturn.data, 9, 2);
                        //处理返回值情况
                        ArrayList alLog_info = new ArrayList();
                        alLog_info.Add("Return:Error Code" + content);
                        Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SW");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.INFOR);
            }
        }

        /// <summary>
        /// 拼造写[0x00 0x04] ,每次写一个变量，但是可以同时写多个
        /// 
        /// length =2
        /// </summary>
        private void BuildWriteRandomByte(Node StartItem, List<Node> Items)
        {
            try
            {
                //构造对象
                NetCallback<Node> netCallBack = new NetCallback<Node>();
                netCallBack.ComCodes = new byte[] { 0x02, 0x14, 0x00, 0x00, };
                netCallBack.buffer = new byte[] { };
                netCallBack.StartItem = new Node();
                netCallBack.StartItem.SoftElement = StartItem.SoftElement;
                netCallBack.StartItem.QAddressNumber = StartItem.QAddressNumber;
                netCallBack.ItemValues = new List<Node>();
                Node n_2 = null;
                // All non-Boolean write items share one frame, split into word entries and
                // double-word entries. Types outside Int16, UInt16, Int32, UInt32 and Single match
                // no case and are dropped from the frame.
                foreach (Node n in Items.Where(ma => !(ma.DataType == TypeCode.Boolean)).OrderBy(qan => qan.QAddressNumber))
                {
                    // The batch is capped at 130 entries. The rest wait for a later write cycle.
                    if (netCallBack.ItemValues.Count < 130)
                    {
                        n_2 = new Node();
                        n_2.Address = n.Address;
                        n_2.DataType = n.DataType;
                        n_2.QAddress = n.QAddress;
                        n_2.QAddressNumber = n.QAddressNumber;
                        n_2.SoftElement = n.SoftElement;
                        n_2.NodeId = n.NodeId;
                        // A null value is written as 0.
                        n_2.WriteValue = n.WriteValue == null ? "0" : n.WriteValue;
                        netCallBack.ItemValues.Add(n_2);
                    }
                    else
                    {
                        break;
                    }
                }

                byte[] Command_Golbal = { 0x50, 0x00, 0x00, 0xff, 0xff, 0x03, 0x00 };
                byte[] Command_End = { 0x10, 0x00, 0x02, 0x14, 0x00, 0x00 };
                //长度
                List<byte> head_temp = new List<byte>();
                List<List<byte>> write_dword_temp = new List<List<byte>>();
                List<List<byte>> write_word_temp = new List<List<byte>>();
                List<byte> write_temp = new List<byte>();
                foreach (Node n in netCallBack.ItemValues)
                {
                    //整理成16进制的表示
                    String StartQITem_temp = Convert.ToString(n.QAddressNumber, 16).PadLeft(6, '0');
                    //分割成16进制
                    Match[] mc = Regex.Matches(StartQITem_temp, "\\w{" + 2 + "}").Cast<Match>().ToArray();
                    byte[] mcToArray = new byte[mc.Length];
                    for (int ii = 0; ii < mc.Length; ii++)
                    {
                        mcToArray[ii] = Convert.ToByte(Convert.ToInt32(mc[ii].ToString(), 16));
                    }
                    Array.Reverse(mcToArray);
                    //软元件代码
                    int element = (int)n.SoftElement;
                    byte 软元件代码 = (byte)element;
                    // Int16 and UInt16 entries take 3 address + 1 code + 2 value = 6 bytes. Int32,
                    // UInt32 and Single entries take 3+1+4 = 8 bytes. Values are converted from
                    // their text form, so unparsable text throws and the whole batch is skipped
                    // for this cycle.
                    switch (n.DataType)
                    {
                        case TypeCode.Int16:
                            List<byte> write_word_int16_area = new List<byte>();
                            write_word_int16_area.AddRange(mcToArray);
                            write_word_int16_area.Add(软元件代码);
                            write_word_int16_area.AddRange(BitConverter.GetBytes(Convert.ToInt16(n.WriteValue.ToString())));
                            write_word_temp.Add(write_word_int16_area);
                            break;
                        case TypeCode.UInt16:
                            List<byte> write_word_uint16_area = new List<byte>();
                            write_word_uint16_area.AddRange(mcToArray);
                            write_word_uint16_area.Add(软元件代码);
                            write_word_uint16_area.AddRange(BitConverter.GetBytes(Convert.ToUInt16(n.WriteValue.ToString())));
                            write_word_temp.Add(write_word_uint16_area);
                            break;
                        case TypeCode.Int32:
                            List<byte> write_dword_int16_area = new List<byte>();
                            write_dword_int16_area.AddRange(mcToArray);
                            write_dword_int16_area.Add(软元件代码);
                            write_dword_int16_area.AddRange(BitConverter.GetBytes(Convert.ToInt32(n.WriteValue.ToString())));
                            write_dword_temp.Add(write_dword_int16_area);
                            break;
                        case TypeCode.UInt32:
                            List<byte> write_dword_uint16_area = new List<byte>();
                            write_dword_uint16_area.AddRange(mcToArray);
                            write_dword_uint16_area.Add(软元件代码);
                            write_dword_uint16_area.AddRange(BitConverter.GetBytes(Convert.ToUInt32(n.WriteValue.ToString())));
                            write_dword_temp.Add(write_dword_uint16_area);
                            break;
                        case TypeCode.Single:
                            List<byte> write_dword_Single_area = new List<byte>();
                            write_dword_Single_area.AddRange(mcToArray);
                            write_dword_Single_area.Add(软元件代码);
                            write_dword_Single_area.AddRange(BitConverter.GetBytes(Convert.ToSingle(n.WriteValue.ToString())));
                            write_dword_temp.Add(write_dword_Single_area);
                            break;

                    }
                }
                // The length covers 6 bytes of Command_End, the word and double-word count bytes,
                // and the entries. Example: 2 words and 1 dword give 2*6+1*8+8 = 28.
                byte[] length = BitConverter.GetBytes(Int16.Parse((write_word_temp.Count * 6 + write_dword_temp.Count * 8 + 8).ToString()));
                head_temp.AddRange(Command_Golbal);
                head_temp.AddRange(length);
                head_temp.AddRange(Command_End);
                //构造 软元件字类型
                byte 字软元件操作个数 = (byte)(write_word_temp.Count);
                byte 双字软元件操作个数 = (byte)(write_dword_temp.Count);
                // All word entries have to come before all double-word entries, in the same order
                // as the two count bytes.
                foreach (List<byte> b in write_word_temp)
                {
                    write_temp.AddRange(b);
                }
                foreach (List<byte> b in write_dword_temp)
                {
                    write_temp.AddRange(b);
                }
                // The buffer size is the header plus 2 count bytes plus the entry bytes.
                byte[] newBytes = new byte[head_temp.Count + 2 + write_word_temp.Count * 6 + write_dword_temp.Count * 8];
                head_temp.CopyTo(newBytes, 0);
                newBytes[head_temp.Count] = 字软元件操作个数;
                newBytes[head_temp.Count + 1] = 双字软元件操作个数;
                write_temp.CopyTo(newBytes, head_temp.Count + 2);
                NetCallback<Node> netCallBackReturn = netTcpClient.Send(newBytes);
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    //处理返回值情况
                    ArrayList alLog_info = new ArrayList();
                    alLog_info.Add("写返回状态:" + netCallBackReturn.RetrunCode.ToString());
                    Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SW");
                }
                if (netCallBackReturn.RetrunCode == SubEnum.RetrunCode.STATUS_SUCCEED)
                {
                    //处理返回值情况
                    ReturnWriteRandomByte(netCallBack, netCallBackReturn);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 处理返回值
        /// </summary>
        private void ReturnWriteRandomByte(NetCallback<Node> netCallBack, NetCallback<Node> netCallBackReturn)
        {
            try
            {
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    //处理返回值情况
                    string content = BitConverter.ToString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data);
                    ArrayList alLog_info = new ArrayList();
                    alLog_info.Add("Return:" + content);
                    alLog_info.Add("Return:" + Encoding.UTF8.GetString(netCallBackReturn.data == null ? new byte[] { } : netCallBackReturn.data));
                    Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SW");
                }
                if (netCallBackReturn.data != null && netCallBackReturn.data.Length == 11)
                {
                    string comCodesStr = Encoding.UTF8.GetString(netCallBack.ComCodes);
                    List<Node> RItems = new List<Node>();
                    if (netCallBackReturn.data[9] == 0x00 && netCallBackReturn.data[10] == 0x00)
                    {
                        TimeSpan ts = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0));
                        Int64 CurrentTimes = (Int64)ts.TotalMilliseconds;
                        var tNode = DeviceItem.SystemItems.Where(item => item.NodeId == (uint)SubEnum.DevNodeIDEnum.Timestamp).Cast<Node>().FirstOrDefault();
                        if (tNode != null)
                        {
                            tNode.Timestamp = CurrentTimes;
                        }
                        foreach (Node item in netCallBack.ItemValues)
                        {
                            //读取这些变量节点
                            List<Node> BItem_temp = DeviceItem.SubItems.Where(p_item => p_item.NodeId == item.NodeId).Cast<Node>().ToList();
                            if (BItem_temp != null && BItem_temp.Count > 0)
                            {
                                if (BItem_temp != null && BItem_temp.Count > 0)
                                {
                                    BItem_temp.ForEach(vu =>
                                    {
                                        // Items that matched no case were not sent. They only
                                        // leave this write round and keep their pending write.
                                        vu.OperationFlag = !WFlag;
                                        if (item.DataType == TypeCode.Int16 || item.DataType == TypeCode.UInt16 || item.DataType == TypeCode.Int32 || item.DataType == TypeCode.UInt32 || item.DataType == TypeCode.Single)
                                        {
                                            vu.WritePriority = 0;
                                            vu.Value = item.WriteValue;
                                            vu.Write = false;
                                        }
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                        {
                            string content = BitConverter.ToString(netCallBackReturn.data, 9, 2);
                            //处理返回值情况
                            ArrayList alLog_info = new ArrayList();
                            alLog_info.Add("Return:Error Code" + content);
                            Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SW");
                        }
                    }
                }
                else if (netCallBackReturn.data != null && netCallBackReturn.data.Length > 11)
                {
                    //给所有数据写入错误
                    if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                    {
                        string content = BitConverter.ToString(netCallBackReturn.data, 9, 2);
                        //处理返回值情况
                        ArrayList alLog_info = new ArrayList();
                        alLog_info.Add("Return:Error Code" + content);
                        Log.GetIns().WriteReadmeLog(alLog_info, Log.LogType.INFOR, $"{DeviceItem.Name}{DeviceItem.DeviceNo}SW");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.INFOR);
            }
        }
        #endregion

        public void Dispose()
        {
            try
            {
                // The thread is aborted only when its state is exactly Running, and the client is
                // disposed in either case.
                if (threadRW != null && threadRW.ThreadState == ThreadState.Running)
                {
                    threadRW.Abort();
                }
                netTcpClient?.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
    }
}
