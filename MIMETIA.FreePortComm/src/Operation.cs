/*
 * Builds Modbus-style request frames for one configured device and holds what a polling cycle
 * works with: the device, a TCP client, a worker thread and a lock. Read turns a set of nodes into
 * a read request, and WriteBits and WriteRegsiters build multi-coil and multi-register writes.
 * Each of these returns the station, function code and fields, which MBAP can prefix for TCP or
 * Crc16 can close with a checksum. The cycle, send, parse and write-return hooks are virtual with
 * empty bodies here. Dispose ends the worker thread if it is running and releases the TCP client.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Threading;
using MIMETIA.Interface.Log;
using MIMETIA.Interface;
using MIMETIA.Interface.NetWork;
using System.Collections.Generic;

namespace MIMETIA.FreePortComm
{
    /// <summary>
    /// 操作调度类
    /// </summary>
    public class Operation : IDisposable
    {
        /// <summary>
        /// Supplies the name and number that tag log entries; when it is null the constructor skips
        /// all setup.
        /// </summary>
        protected Device DeviceItem;
        protected NetServer netServer;
        protected SynNetTCPClient<Node> netTcpClient;
        /// <summary>
        /// A per-instance lock object, separate from the device's own lockAOperation property.
        /// </summary>
        protected object lockAOperation = new object();
        /// <summary>
        /// Dispose aborts this thread only when its state is exactly Running.
        /// </summary>
        protected Thread threadRW;
        /// <summary>
        /// 唯一标识
        /// </summary>
        protected string ID { get; set; }
        /// <summary>
        /// 读标志
        /// </summary>
        protected bool RFlag { get; set; }
        /// <summary>
        /// 写标志
        /// </summary>
        protected bool WFlag { get; set; }
        /// <summary>
        /// 起始编号
        /// </summary>
        protected ushort StartAddress = 0;

        /// <summary>
        /// Holds the current step's function code; the constructor starts it at ReadCoil.
        /// </summary>
        internal FCodeEnum FunctionCode
        {
            get;
            set;
        }
        protected int ExecuteCount
        {
            get;
            set;
        }
        private byte _LiFlag = 0;
        /// <summary>
        /// The setter wraps 255 to 0, so values cycle through 0 to 254.
        /// </summary>
        protected byte LiFlag
        {
            get { return _LiFlag; }
            set { if (value >= 255) _LiFlag = 0; else _LiFlag = value; }
        }

        /// <summary>
        /// With a null device, no ID, function code or load log is set; any exception is logged
        /// rather than thrown.
        /// </summary>
        public Operation(Device DeviceItem)
        {
            try
            {
                this.DeviceItem = DeviceItem;
                if ((this.DeviceItem) != null)
                {
                    FunctionCode = FCodeEnum.ReadCoil;
                    // A fresh GUID per instance identifies this operation in the load log.
                    ID = Guid.NewGuid().ToString();
                    InitLoadItems();
                }
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
            }
        }

        protected void InitLoadItems()
        {
            try
            {

                ArrayList aList = new ArrayList(); //消息对象数组
                aList.Add(string.Format("加载 {0},{1}", ID, DeviceItem.Name));
                // The log key is the name joined to the device number; for example, "Pump" and 3
                // give "Pump3".
                Log.GetIns().WriteReadmeLog(aList, Log.LogType.INFO, DeviceItem.Name + DeviceItem.DeviceNo, null);
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// The base cycle does nothing; errors here are logged at INFO level, not ERROR.
        /// </summary>
        internal virtual void OperationRW()
        {
            try
            {

            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.INFO);
            }
        }

        /// <summary>
        /// The send hooks take the nodes to request, a Sort byte and the station number; every one
        /// is a no-op in this class.
        /// </summary>
        protected virtual void SendReadCoil(List<Node> Nodes, byte Sort, byte Station) { }

        protected virtual void SendReadInputCoil(List<Node> Nodes, byte Sort, byte Station) { }

        protected virtual void SendReadHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station) { }

        protected virtual void SendReadInputRegsiter(List<Node> Nodes, byte Sort, byte Station) { }

        protected virtual void SendWriteCoil(List<Node> Nodes, byte Sort, byte Station) { }

        protected virtual void SendWriteHoldingRegsiter(List<Node> Nodes, byte Sort, byte Station) { }

        /// <summary>
        /// Computes CRC-16 with initial value 0xFFFF and reflected polynomial 0xA001. Each byte is
        /// XORed into the low bits, then the value is shifted eight times. The result is a new
        /// array holding the input followed by the two CRC bytes. Empty input leaves the CRC at
        /// 0xFFFF.
        /// </summary>
        internal byte[] Crc16(byte[] data)
        {
            int length = data.Count();
            ushort crc16 = 0XFFFF;
            for (int i = 0; i < length; i++)
            {
                crc16 ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    if ((crc16 & 1) == 1)
                    {
                        crc16 >>= 1;
                        crc16 ^= 0xA001;
                    }
                    else
                    {
                        crc16 >>= 1;
                    }
                }
            }
            // On little-endian hosts BitConverter emits the low byte first, which is the order
            // Modbus serial frames carry their CRC.
            byte[] bt = System.BitConverter.GetBytes(crc16);
            byte[] InData = new byte[data.Length + bt.Length];
            data.CopyTo(InData, 0);
            bt.CopyTo(InData, data.Length);
            return InData;
        }

        /// <summary>
        /// Runs the same loop as Crc16 but returns the raw value for comparison. Run over a frame
        /// whose last two bytes are its correct CRC, low byte first, it yields 0.
        /// </summary>
        internal ushort ReturnCrc16Check(byte[] data)
        {
            int length = data.Count();
            ushort crc16 = 0XFFFF;
            for (int i = 0; i < length; i++)
            {
                crc16 ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    if ((crc16 & 1) == 1)
                    {
                        crc16 >>= 1;
                        crc16 ^= 0xA001;
                    }
                    else
                    {
                        crc16 >>= 1;
                    }
                }
            }
            return (crc16);
        }

        /// <summary>
        /// Prepends six bytes to data: Fcode and Sort, a zero pair, then the byte count of data.
        /// For example, a 6-byte read request gets a length of 00 06, for a 12-byte frame. Any
        /// exception yields an empty array.
        /// </summary>
        internal byte[] MBAP(FCodeEnum Fcode, byte[] data, byte Sort)
        {
            try
            {
                byte[] Nul = new byte[] { (byte)Fcode, Sort, 0x00, 0x00 };
                ushort myLength = (ushort)data.Length;//报文的字节数
                byte[] b1 = System.BitConverter.GetBytes(myLength);
                // BitConverter gives host byte order, which is little-endian on common hosts;
                // reversing it gives the big-endian order that Modbus fields use, as is done for
                // every address and count below.
                Array.Reverse(b1);
                byte[] dataNew = new byte[Nul.Length + b1.Length + data.Length];
                Nul.CopyTo(dataNew, 0);
                b1.CopyTo(dataNew, Nul.Length);
                data.CopyTo(dataNew, Nul.Length + b1.Length);
                return dataNew;
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
                return new byte[] { };
            }
        }

        /// <summary>
        /// Returns six bytes: station, function code, start address and count. The out values
        /// report the lowest and highest address covered, the count requested and the data bytes
        /// expected back. Nodes must be non-empty: Min on an empty list throws, which is caught, so
        /// every out value is 0 and the array is empty.
        /// </summary>
        internal byte[] Read(FCodeEnum Fcode, List<Node> Nodes,
                    out int StartAddr, out int MaxAddr, out int ComLength, out int RecLength, byte Station, ushort MaxLength)
        {
            try
            {
                byte[] Nul = new byte[] { Station, (byte)Fcode };
                StartAddr = Nodes.Min(mna => mna.AddressNumber);
                MaxAddr = Nodes.Max(mna => mna.AddressNumber);
                //数据地址
                ushort intaddr = (ushort)(StartAddr - StartAddress);
                byte[] b1 = System.BitConverter.GetBytes(intaddr);
                Array.Reverse(b1);
                //数据数量
                ushort intlength = 1;
                ushort length = (ushort)(MaxAddr - intaddr);
                // Gives the inclusive span; for example, nodes at 10 and 14 with StartAddress 0
                // give intaddr 10 and length 14 - 10 + 1 = 5.
                length = (ushort)(length + 1 - StartAddress);
                //计算返回数值数量
                int RLength = 0;
                switch (Fcode)
                {
                    
                    // The coil count is capped at MaxLength and MaxAddr moves to intaddr plus the
                    // cap; a zero span falls back to 1. Each response byte carries 8 coils, so 5
                    // coils give 1 byte and 20 give 3.
                    case FCodeEnum.ReadCoil:
                    case FCodeEnum.ReadInputCoil:
                        //线圈读取上限2000，即250个字节
                        if (length > 0)
                        {
                            if (length > MaxLength)
                            {
                                intlength = MaxLength;
                                MaxAddr = intaddr + intlength;
                            }
                            else
                            {
                                intlength = length;
                            }
                        }
                        else
                        {
                            intlength = 1;
                            MaxAddr = intaddr + intlength;
                        }
                        RLength = (int)Math.Ceiling((decimal)intlength / 8);
                        break;

                    // Registers use the same cap and zero fallback as coils.
                    case FCodeEnum.ReadHoldingRegsiter:
                    case FCodeEnum.ReadInputRegsiter:
                        //线圈读取上限125，即2*125=250个字节
                        if (length > 0)
                        {
                            if (length > MaxLength)
                            {
                                intlength = MaxLength;
                                MaxAddr = intaddr + intlength;
                            }
                            else
                            {
                                intlength = length;
                            }
                        }
                        else
                        {
                            intlength = 1;
                            MaxAddr = intaddr + intlength;
                        }
                        //double转换，进入下一个地址编号（最后一个读取的地址是32位时多读一个）
                        var lastNode = Nodes.Where(addr => addr.AddressNumber == intlength + intaddr - 1).OrderBy(cas => cas.AddressNumber).LastOrDefault();
                        // When the node at the last requested register is a Single, Int32 or
                        // UInt32, it spans two registers, so one more is read. For example, 10 to
                        // 14 with a 32-bit value at 14 gives 6 registers and RecLength 12.
                        if (lastNode != null)
                        {
                            if (lastNode.DataType == TypeCode.Single || lastNode.DataType == TypeCode.Int32 || lastNode.DataType == TypeCode.UInt32)
                            {
                                intlength += 1;
                                MaxAddr = intaddr + intlength;
                            }
                        }
                        // Each register returns two bytes.
                        RLength = intlength * 2;
                        break;

                    // Any other code keeps a count of 1 and expects 0 bytes back.
                    default:
                        break;
                }
                // ComLength is the count actually written into the frame, after the cap and any
                // extra register.
                ComLength = intlength;
                RecLength = RLength;
                byte[] b2 = System.BitConverter.GetBytes(intlength);
                Array.Reverse(b2);
                byte[] Pat = new byte[Nul.Length + b1.Length + b2.Length];
                Nul.CopyTo(Pat, 0);
                b1.CopyTo(Pat, Nul.Length);
                b2.CopyTo(Pat, Nul.Length + b1.Length);
                return Pat;
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
                ComLength = 0;
                RecLength = 0;
                StartAddr = 0;
                MaxAddr = 0;
                return new byte[] { };
            }
        }
        /// <summary>
        /// 批量写
        /// </summary>
        /// <param name="Sort"></param>
        /// <returns></returns>
        internal byte[] WriteBits(FCodeEnum Fcode, ushort StartAddr, List<char> Value, out int ComLength, out int RecLength, byte Sort)
        {
            // Lays out the frame as Sort, Fcode, start address, coil count (one per char), byte
            // count and the packed bits. RecLength is always 0; any exception yields an empty
            // array with zero out values.
            try
            {
                //站号功能码
                byte[] FN = new byte[] { Sort, (byte)Fcode };
                //起始地址
                ushort intaddr = (ushort)(StartAddr - StartAddress);
                byte[] b1 = System.BitConverter.GetBytes(intaddr);
                Array.Reverse(b1);
                //输出的线圈数 最大0x07B0
                ushort length = (ushort)Value.Count;
                ComLength = length;
                //分组，一字节8位
                int Bytelength = (int)Math.Ceiling((decimal)Value.Count / 8);
                // Pads with '0' to whole bytes; an empty list gives zero data bytes and a count of
                // 0.
                string takeValue = string.Join("", Value).PadRight(Bytelength * 8, '0');
                Match[] takeValueByte = (from Match m in Regex.Matches(takeValue, @"\w{" + 8 + "}") select m).ToArray();
                byte[] Bytes = new byte[takeValueByte.Length];
                for (int i = 0; i < takeValueByte.Length; i++)
                {
                    char[] bitvalues = takeValueByte[i].ToString().ToCharArray();
                    // Reversing each 8-char group makes the first char bit 0. For example, "101"
                    // pads to "10100000", reverses to "00000101" and becomes 0x05. A char other
                    // than '0' or '1' makes Convert throw, which the catch turns into an empty
                    // array.
                    Array.Reverse(bitvalues);
                    Bytes[i] = (byte)Convert.ToUInt16(new string(bitvalues), 2);
                }
                //数据量
                byte[] b2 = System.BitConverter.GetBytes(length);
                Array.Reverse(b2);
                //字节数
                byte b3 = (byte)Bytes.Length;
                //拼接报文
                byte[] Pat = new byte[FN.Length + b1.Length + b2.Length + 1 + Bytes.Length];
                FN.CopyTo(Pat, 0);
                b1.CopyTo(Pat, FN.Length);
                b2.CopyTo(Pat, FN.Length + b1.Length);
                // The byte count follows the coil count directly, before the packed data.
                Pat[FN.Length + b1.Length + b2.Length] = b3;
                Bytes.CopyTo(Pat, FN.Length + b1.Length + b2.Length + 1);
                RecLength = 0;
                return Pat;
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
                ComLength = 0;
                RecLength = 0;
                return new byte[] { };
            }
        }

        internal byte[] WriteRegsiters(FCodeEnum Fcode, ushort StartAddr, List<byte> Value,
            out int ComLength, out int RecLength, byte Station)
        {
            // The register count is the byte count halved and rounded up, while the byte-count
            // field is Value.Count. For example, 4 bytes give 2 registers and 4, and 3 bytes give
            // 2 registers and 3. The bytes are copied in the given order, so the caller supplies
            // each register's bytes in wire order.
            try
            {
                //站号功能码
                byte[] FN = new byte[] { Station, (byte)Fcode };
                //起始地址
                ushort intaddr = (ushort)(StartAddr - StartAddress);
                byte[] b1 = System.BitConverter.GetBytes(intaddr);
                Array.Reverse(b1);
                //输出的寄存器数
                ushort length = (ushort)Math.Ceiling(Value.Count / 2d);
                ComLength = length;
                byte[] b2 = System.BitConverter.GetBytes(length);
                Array.Reverse(b2);
                //字节个数
                byte b3 = (byte)Value.Count;
                //拼接报文
                byte[] Pat = new byte[FN.Length + b1.Length + b2.Length + 1 + Value.Count];
                FN.CopyTo(Pat, 0);
                b1.CopyTo(Pat, FN.Length);
                b2.CopyTo(Pat, FN.Length + b1.Length);
                Pat[FN.Length + b1.Length + b2.Length] = b3;
                Value.CopyTo(Pat, FN.Length + b1.Length + b2.Length + 1);
                RecLength = 0;
                return Pat;
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
                ComLength = 0;
                RecLength = 0;
                return new byte[] { };
            }
        }

        /// <summary>
        /// 具体解析
        /// </summary>
        /// <param name="Fcode"></param>
        /// <param name="netCallback"></param>
        /// <param name="data"></param>
        /// <param name="Station"></param>
        internal virtual void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            // The base parser is empty; it receives the function code, callback, raw reply and
            // station.
            try
            {

            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 执行写操作的返回
        /// </summary>
        /// <param name="netCallBack"></param>
        /// <param name="netCallBackReturn"></param>
        internal virtual void ReturnWrite(NetCallback<Node> netCallBack, NetCallback<Node> netCallBackReturn)
        {
            // The base write-reply handler is empty.
            try
            {

            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
            }
        }

        public void Dispose()
        {
            try
            {
                // A thread that is sleeping, waiting or already stopped is left alone.
                if (threadRW != null && threadRW.ThreadState == ThreadState.Running)
                {
                    threadRW.Abort();
                }
                // Releases the TCP client even when the thread was not aborted; errors from either
                // step are logged, not thrown.
                if (netTcpClient != null)
                {
                    netTcpClient.Dispose();
                }
            }
            catch (Exception er)
            {
                Log.GetIns().WriteErrorLog(er, Log.LogType.ERROR);
            }
        }
    }
}
