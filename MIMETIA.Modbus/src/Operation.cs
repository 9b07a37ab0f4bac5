/*
 * Base class for one Modbus device: it keeps the device template and builds the request frames
 * that subclasses send. The constructor stores the Device. It then creates the "ROW" DuFunction
 * timer, hooks its timeout event, assigns a fresh ID and runs InitLoadItems to set up a NetServer
 * from the template. Read, WriteBits and WriteRegsiters each return a bare frame that starts with
 * a station (or Sort) byte and the function code. A caller then wraps that frame, either with
 * Crc16 for serial links or with MBAP for a TCP-style header. OperationRW, the Send* methods and
 * IndParsingCode are empty virtual hooks that subclasses fill in. Dispose tears down the worker
 * thread and the TCP and serial clients.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;

namespace MIMETIA.Modbus
{
    public class Operation : IDisposable
    {
        protected object lockAOperation = new object();
        protected object lockRead = new object();
        protected object lockWrite = new object();

        /// <summary>
        /// 设备唯一标志
        /// </summary>
        protected string ID { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        protected string DeviceName { get; set; }

        /// <summary>
        /// 设备模板
        /// </summary>
        protected Device DeviceItem;

        /// <summary>
        /// 功能器ROW
        /// </summary>
        internal DuFunction duROW = null;

        /// <summary>
        /// 线程读写
        /// </summary>
        protected Thread threadRW;

        /// <summary>
        /// 正在读 true 读完改成false
        /// </summary>
        protected bool RFlag { get; set; }

        /// <summary>
        /// 正在写 true 写完改成false
        /// </summary>
        protected bool WFlag { get; set; }

        /// <summary>
        /// 功能码
        /// </summary>
        internal FCodeEnum FunctionCode { get; set; }

        /// <summary>
        /// 操作标志  
        /// 0 读 1 写 2 读写
        /// </summary>
        protected int[] OperationFlag { get; set; }

        /// <summary>
        /// r r_count:设备地址数量 maxcount：每次读所要读取的地址数 
        /// w w_count:设备地址数量 maxcount：每次发送的地址数
        /// </summary>
        protected int ExecuteCount { get; set; }

        /// <summary>
        /// 超时次数
        /// </summary>
        protected int TimeOutTimes { get; set; }
        /// <summary>
        /// The setter wraps 0xFF to 0x00, so the stored value stays in 0 to 254; for example,
        /// assigning 0xFF stores 0x00, and assigning 0xFE stores 0xFE.
        /// </summary>
        protected byte LiFlag { get { return _LiFlag; } set { if (value >= 0xFF) { _LiFlag = 0x00; } else _LiFlag = value; } }

        private byte _LiFlag = 0x00;

        /// <summary>
        /// Transport objects: netServer is built in InitLoadItems, and Dispose disposes only
        /// netTcpClient and NetRs232 of these three.
        /// </summary>
        protected NetServer netServer;
        protected NetTCPClientEx<Node> netTcpClient;
        protected NetRs232 NetRs232;


        /// <summary>
        /// 构造实例。
        /// </summary>
        /// <param name="DeviceItem">设备模板</param>
        public Operation(Device DeviceItem)
        {
            // Exceptions are logged and not rethrown, so a constructed instance can be only partly
            // initialised; a null DeviceItem leaves duROW, ID and netServer unset.
            try
            {


                this.DeviceItem = DeviceItem;
                if (this.DeviceItem != null)
                {
                    //初始化功能器
                    this.duROW = new DuFunction("ROW", FCodeEnum.Default, this.DeviceItem.RequestTimeout + 50);
                    this.duROW.TimeElapsedComplete += DuROW_TimeElapsedComplete;

                    // The ID is a new GUID on every construction, so two Operation instances for
                    // the same Device never share an ID.
                    this.ID = Guid.NewGuid().ToString();
                    // This must run after ID is set, because InitLoadItems writes ID into its load
                    // log line.
                    InitLoadItems();
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }

        protected virtual void DuROW_TimeElapsedComplete(string duName, bool result)
        {
            try
            {
                // The timeout is logged only when the template's OperationFlag has at least two
                // entries and its second entry is true; otherwise the event is ignored.
                if (DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1])
                {
                    ArrayList logMsgArray = new ArrayList();
                    logMsgArray.Add(string.Format("{0}:超时,{1}", duName, this.duROW.FunctionCode.ToString()));
                    // Timeout entries go to a log named from the device name, the device number
                    // and the suffix "TimeOut", which keeps them apart from the plain load log
                    // written in InitLoadItems.
                    Log.GetIns().WriteReadmeLog(logMsgArray, Log.LogType.normal, DeviceItem.Name + DeviceItem.DeviceNo + "TimeOut");

                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        protected void InitLoadItems()
        {
            try
            {
                ArrayList logMsgArray = new ArrayList();
                logMsgArray.Add(string.Format("加载 {0},{1}", ID, DeviceItem.Name));
                Log.GetIns().WriteReadmeLog(logMsgArray, Log.LogType.normal, DeviceItem.Name + DeviceItem.DeviceNo);
                // A new NetServer is created on every call and replaces any earlier one, taking
                // its network and timing settings straight from the template.
                netServer = new NetServer();
                netServer.RemoteIP = DeviceItem.RemoteIP;
                netServer.RemotePort = DeviceItem.RemotePort;
                netServer.DeviceNo = DeviceItem.DeviceNo;
                netServer.ReceiveTimeout = DeviceItem.RequestTimeout;
                netServer.Delay = DeviceItem.Delay;
                // Serial settings are applied only when SerialPort has exactly five entries, in
                // the order port name, baud rate, parity, data bits and stop bits. With any other
                // count, the serial fields keep their defaults.
                if (DeviceItem.SerialPort != null && DeviceItem.SerialPort.Count() == 5)
                {
                    netServer.PortName = DeviceItem.SerialPort[0];
                    netServer.BaudRate = int.Parse(DeviceItem.SerialPort[1]);
                    // Parity and stop bits are parsed as integers and cast to the System.IO.Ports
                    // enums, so the template must hold their numeric values. A non-numeric entry
                    // throws, and the settings applied before it remain on netServer.
                    netServer.Parity = (System.IO.Ports.Parity)int.Parse(DeviceItem.SerialPort[2]);
                    netServer.DataBits = int.Parse(DeviceItem.SerialPort[3]);
                    netServer.StopBits = (System.IO.Ports.StopBits)int.Parse(DeviceItem.SerialPort[4]);
                }



            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 读写
        /// </summary>
        internal virtual void OperationRW()
        {
            // The base implementation does nothing; subclasses override it with their read/write
            // cycle.
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.normal);
            }
        }

        /// <summary>
        /// FC 01 读线圈状态 
        /// </summary>
        /// <param name="Nodes">地址表</param>
        /// <param name="Sort">MBAP排序码</param>
        protected virtual void SendReadCoil(List<Node> Nodes, byte Sort, byte Station)
        {

        }

        /// <summary>
        /// FC 02 读离散量
        /// </summary>
        /// <param name="Nodes">地址表</param>
        /// <param name="Sort">MBAP排序码</param>
        protected virtual void SendReadInputCoil(List<Node> Nodes, byte Sort, byte Station)
        {

        }

        /// <summary>
        /// FC 03 读保持寄存器
        /// </summary>
        /// <param name="Nodes">地址表</param>
        /// <param name="Sort">MBAP排序码</param>
        protected virtual void SendReadHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {

        }

        /// <summary>
        /// FC 04 读输入寄存器
        /// </summary>
        /// <param name="Nodes">地址表</param>
        /// <param name="Sort">MBAP排序码</param>
        protected virtual void SendReadInputRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
        }

        /// <summary>
        /// FC 05 写线圈
        /// </summary>
        /// <param name="Nodes">地址表</param>
        /// <param name="Sort">MBAP排序码</param>
        protected virtual void SendWriteCoil(List<Node> Nodes, byte Sort, byte Station)
        {
        }

        /// <summary>
        /// FC 06 写保持寄存器
        /// </summary>
        /// <param name="Nodes">地址表</param>
        /// <param name="Sort">MBAP排序码</param>
        protected virtual void SendWriteHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station)
        {
        }

        /// <summary>
        /// 生成CRC16校验数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal byte[] Crc16(byte[] data)
        {
            // Modbus CRC-16 uses start value 0xFFFF and the reflected polynomial 0xA001, processed
            // least significant bit first over every byte.
            int len = data.Count();
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc = (ushort)(crc ^ (data[i]));
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            // BitConverter gives the host byte order, which on little-endian hosts puts the CRC
            // low byte first, the order Modbus RTU puts on the wire. The result is the input frame
            // with these two bytes appended.
            byte[] buffer = BitConverter.GetBytes(crc);
            byte[] data1 = new byte[data.Length + buffer.Length];
            data.CopyTo(data1, 0);
            buffer.CopyTo(data1, data.Length);
            return data1;
        }

        /// <summary>
        /// The CRC loop is the same as in Crc16, but here the raw value is returned so a caller can
        /// compare it against the checksum bytes of a received frame.
        /// </summary>
        internal ushort ReturnCrc16Check(byte[] data)
        {
            int len = data.Count();
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc = (ushort)(crc ^ (data[i]));
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }

            return crc;
        }

        /// <summary>
        /// Modbus应用协议头（MBAP）
        /// </summary>
        /// <param name="data"></param>
        internal byte[] MBAP(FCodeEnum Fcode, byte[] data, byte Sort)
        {
            try
            {
                // The first two header bytes are the function code and Sort, followed by two zero
                // bytes. After them comes the big-endian length of data, then data itself. For
                // example, a 6-byte data with Sort 1 gives header length bytes 0x00 0x06.
                byte[] MBAPcode = { (byte)Fcode, Sort, 0x00, 0x00 };
                ushort m = (ushort)data.Length;
                byte[] length = BitConverter.GetBytes(m);
                Array.Reverse(length);
                byte[] data1 = new byte[MBAPcode.Length + length.Length + data.Length];
                MBAPcode.CopyTo(data1, 0);
                length.CopyTo(data1, MBAPcode.Length);
                data.CopyTo(data1, MBAPcode.Length + length.Length);
                return data1;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                // On failure an empty array is returned, so callers must check the length before
                // sending.
                return new byte[] { };
            }
        }

        /// <summary>
        /// 发送 读请求
        /// </summary>
        /// <param name="Fcode">功能码</param>
        /// <param name="StartAddr">起始寄存器</param>
        /// <param name="Station">站号</param>
        /// <param name="Nodes">地址表</param>
        /// <returns></returns>
        internal byte[] Read(FCodeEnum Fcode, List<Node> Nodes, out int StartAddr, out int MaxAddr, out int ComLength, out int RecLength, byte Station, UInt16 MaxLength)
        {
            try
            {
                // The frame starts with the station number and function code; no checksum or
                // header is added here.
                byte[] ReadStationCode = new byte[] { Station, (byte)Fcode };
                //判断起始地址和结束地址
                StartAddr = Nodes.Min(mna => mna.AddressNumber);

                MaxAddr = Nodes.Max(mna => mna.AddressNumber);

                // The node addresses are one-based, and the wire address is zero-based, hence the
                // minus one. SG is then the inclusive span: nodes at 5 and 12 give intaddr 4 and
                // SG 8, covering addresses 5 through 12.
                ushort intaddr = (ushort)(StartAddr - 1);
                byte[] Address = BitConverter.GetBytes(intaddr);
                Array.Reverse(Address);
                ushort intlength = 1;
                ushort SG = (ushort)(MaxAddr - intaddr);
                int recebuflength = 0;
                switch (Fcode)
                {
                    case FCodeEnum.ReadCoil:        //01 读线圈
                    case FCodeEnum.ReadInputCoil:   //02 读输入线圈
                        if (SG > 0)
                        {
                            // Capping at MaxLength also moves MaxAddr down so the caller knows
                            // where this request ends. For example, nodes 1 to 200 with MaxLength
                            // 125 give a count of 125 and MaxAddr 125, leaving 126 onward for a
                            // later request.
                            if (SG > MaxLength)
                            {
                                intlength = MaxLength;
                                MaxAddr = intaddr + intlength;
                            }
                            else
                            {
                                intlength = SG;
                            }
                        }
                        else
                        {
                            // When SG is zero, a single item is requested and MaxAddr is set to
                            // just that address.
                            intlength = 1;
                            MaxAddr = intaddr + intlength;
                        }
                        // Coil and discrete input replies pack eight bits per byte, so 10 coils
                        // expect ceil(10/8) = 2 data bytes.
                        recebuflength = (int)System.Math.Ceiling((double)intlength / 8);
                        break;
                    case FCodeEnum.ReadHoldingRegisters:    //03 读保持寄存器
                    case FCodeEnum.ReadInputRegisters:      //04 读输入寄存器
                        if (SG > 0)
                        {
                            if (SG > MaxLength)
                            {
                                intlength = MaxLength;
                                MaxAddr = intaddr + intlength;
                            }
                            else
                            {
                                intlength = SG;
                            }
                        }
                        else
                        {
                            intlength = 1;
                            MaxAddr = intaddr + intlength;
                        }
                        // This finds the node sitting at the last address in the request, after
                        // any cap has been applied.
                        Node lastNode = Nodes.Where(addr => addr.AddressNumber == (intlength + intaddr)).OrderBy(cas => cas.AddressNumber).LastOrDefault();
                        if(lastNode!=null)
                        {
                            // A Single, Int32 or UInt32 value spans two registers. If the last
                            // requested address holds one, the count grows by one so its second
                            // word is read too, which can take the count to one above MaxLength.
                            if (lastNode.DataType == System.TypeCode.Single || lastNode.DataType == System.TypeCode.Int32 || lastNode.DataType == System.TypeCode.UInt32)
                            {
                                intlength = (ushort)(intlength + 1);
                                MaxAddr = intaddr + intlength;
                            }
                        }

                        // Each register is two bytes, so 8 registers expect a 16-byte reply
                        // payload.
                        recebuflength = intlength * 2;
                        break;
                    // Any other function code keeps a count of 1 and an expected reply length of
                    // 0.
                    default:

                        break;
                }




                ComLength = intlength;
                RecLength = recebuflength;
                // The count is written big-endian, giving a 6-byte frame: station, function code,
                // address high and low, and count high and low.
                byte[] ReadByteCount = BitConverter.GetBytes(intlength);
                Array.Reverse(ReadByteCount);

                byte[] data = new byte[ReadStationCode.Length + Address.Length + ReadByteCount.Length];
                ReadStationCode.CopyTo(data, 0);
                Address.CopyTo(data, ReadStationCode.Length);
                ReadByteCount.CopyTo(data, ReadStationCode.Length + Address.Length);

                return data;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                ComLength = 0;
                RecLength = 0;
                StartAddr = 0;
                MaxAddr = 0;
                return new byte[] { };
            }

        }

        /// <summary>
        /// 发送 写bit
        /// </summary>
        /// <param name="Fcode">功能码</param>
        /// <param name="StartAddr">起始寄存器</param>
        /// <param name="Value">写入值</param>
        /// <param name="Sort">排序码</param>
        /// <returns></returns>
        internal byte[] WriteBits(FCodeEnum Fcode, UInt16 StartAddr, List<char> Value, out int ComLength, out int RecLength, byte Sort)
        {
            try
            {
                // The first byte is the Sort parameter, placed where the station number goes in
                // Read and WriteRegsiters.
                byte[] WriteCode = new byte[] { Sort, (byte)Fcode };

                UInt16 intaddr = (ushort)(StartAddr - 1);
                byte[] Addr = BitConverter.GetBytes(intaddr);
                Array.Reverse(Addr);
                ushort len = (ushort)Value.Count;
                int len0 = (int)System.Math.Ceiling((double)Value.Count / 8);
                // The values are characters '0' or '1', one per coil, padded with '0' to a whole
                // number of bytes. For example, "1101" becomes "11010000".
                string out2 = string.Join("", Value).PadRight(len0 * 8, '0');
                // This builds the pattern \w{8}, which splits the padded string into 8-character
                // groups, one per output byte.
                string r = string.Format("\\w{1}{0}{2}", 8, "{", "}");
                Match[] matches = Regex.Matches(out2, r).Cast<Match>().ToArray<Match>();
                byte[] retvalue = new byte[matches.Length];
                for (int j = 0; j < matches.Length; j++)
                {
                    char[] buffer2 = matches[j].ToString().ToCharArray();
                    // Each group is reversed so the first coil lands in the least significant bit.
                    // "11010000" reverses to "00001011", which is 0x0B. A character other than 0
                    // or 1 makes the base-2 parse throw, which is caught below.
                    Array.Reverse(buffer2);
                    retvalue[j] = Convert.ToByte(Convert.ToUInt16(new string(buffer2), 2));
                }

                // ComLength reports the coil count, not the byte count; RecLength is 0 because no
                // reply payload length is computed for writes.
                ComLength = len;
                byte[] numArray3 = BitConverter.GetBytes(len);
                Array.Reverse(numArray3);
                // 字节数 = packed bytes, ceil(coils / 8)
                byte len1 = (byte)len0;
                // The frame layout is station byte, function code, address, coil quantity, one
                // byte count, then the packed bytes, so 4 coils give a 7 + 1 = 8 byte frame.
                byte[] data = new byte[((WriteCode.Length + Addr.Length) + numArray3.Length) + 1 + len0];
                WriteCode.CopyTo(data, 0);
                Addr.CopyTo(data, WriteCode.Length);
                numArray3.CopyTo(data, WriteCode.Length + Addr.Length);
                data[(WriteCode.Length + Addr.Length) + numArray3.Length] = len1;
                retvalue.CopyTo(data, ((WriteCode.Length + Addr.Length) + numArray3.Length) + 1);
                RecLength = 0;

                return data;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                ComLength = 0;
                RecLength = 0;
                return new byte[] { };
            }
        }

        /// <summary>
        /// 发送 写Regsiters
        /// </summary>
        /// <param name="Fcode">功能码</param>
        /// <param name="StartAddr">起始寄存器</param>
        /// <param name="Value">写入值</param>
        /// <param name="Station">站号</param>
        /// <returns></returns>
        internal byte[] WriteRegsiters(FCodeEnum Fcode, UInt16 StartAddr, List<byte> Value, out int ComLength, out int RecLength, byte Station)
        {
            try
            {
                byte[] WriteCode = new byte[] { Station, (byte)Fcode };
                UInt16 intaddr = (ushort)(StartAddr - 1);
                byte[] Addr = BitConverter.GetBytes(intaddr);
                Array.Reverse(Addr);
                // Value holds raw register bytes, so the register count is the byte count divided
                // by two, rounded up. For example, 4 bytes give 2 registers, and 5 bytes give 3.
                UInt16 len = (ushort)Math.Ceiling((double)Value.Count / 2);
                ComLength = len;
                byte[] numArray3 = BitConverter.GetBytes(len);
                Array.Reverse(numArray3);
                // The byte count field is a single byte, so Value.Count is cast to byte and the
                // copied payload is exactly Value as given.
                byte len1 = (byte)Value.Count;
                // The frame layout is station, function code, address, register quantity, byte
                // count, then the data bytes; for 4 data bytes the frame is 11 bytes long.
                byte[] data = new byte[((WriteCode.Length + Addr.Length) + numArray3.Length) + 1 + Value.Count];
                WriteCode.CopyTo(data, 0);
                Addr.CopyTo(data, WriteCode.Length);
                numArray3.CopyTo(data, WriteCode.Length + Addr.Length);
                data[(WriteCode.Length + Addr.Length) + numArray3.Length] = len1;
                Value.CopyTo(data, (WriteCode.Length + Addr.Length) + numArray3.Length + 1);
                RecLength = 0;
                return data;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                ComLength = 0;
                RecLength = 0;
                return new byte[] { };
            }
        }

        /// <summary>
        /// This is a hook for decoding a reply into the callback; the base version does nothing.
        /// </summary>
        internal virtual void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }


        public void Dispose()
        {
            try
            {
                // The worker thread is aborted only when its state is exactly Running, so a thread
                // that is sleeping or blocked in a wait is left alone.
                if (threadRW != null) {
                    if (threadRW.ThreadState == System.Threading.ThreadState.Running) {
                        threadRW.Abort();
                    }
                }
                
                // Both transport clients are disposed when present; netServer is not touched here.
                this.netTcpClient?.Dispose();
                if (this.NetRs232 != null)
                {
                    this.NetRs232.Dispose();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
    }

}
