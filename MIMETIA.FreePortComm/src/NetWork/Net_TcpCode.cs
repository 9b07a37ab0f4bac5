/*
 * Serves Modbus TCP requests from one client connection by reading and writing point values held
 * in a memory-mapped view. ActionRun posts the first asynchronous read. TCPCallBack gathers the
 * arriving bytes and hands them to ReturnCode on a thread-pool thread. ReturnCode dispatches on
 * the function code, builds a reply from the subDevice point table and the mapped memory, fixes
 * the MBAP header and sends it. ReturnFinishedCallback then posts the next read, so each
 * connection handles one request at a time; a closed, lost or failing connection disposes the
 * client and raises NetDisConnect.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.MemoryMappedFiles;
using System.Runtime.Remoting.Messaging;
using System.Net.Sockets;
using MIMETIA.FreePortComm.NodeView;

using LogEx;

namespace MIMETIA.FreePortComm.NetWork
{
    /// <summary>
    /// TcpClient and buffer are inherited from Net_TcpClient. Every handler reads the same request
    /// layout: bytes 0-6 are the MBAP header, byte 7 is the function code, and bytes 8-9 and 10-11
    /// hold the start address and the quantity or value, both big-endian.
    /// </summary>
    internal class Net_TcpCode : Net_TcpClient
    {
        /// <summary>
        /// Point table: MdSoft selects the area (coil, input coil, holding or input register),
        /// AddressNumber is the Modbus address and Position is the offset of the value in the
        /// mapped view.
        /// </summary>
        SubDevice subDevice;
        /// <summary>
        /// Register bytes are copied to and from this view without swapping, so the view keeps each
        /// register in the big-endian order used on the wire.
        /// </summary>
        MemoryMappedViewAccessor accessor;
        public delegate void ConnectChangeEventArgs();
        /// <summary>
        /// Wraps ReturnCode so TCPCallBack can start it with BeginInvoke on a thread-pool thread;
        /// ReturnFinishedCallback takes it back from the AsyncResult to call EndInvoke.
        /// </summary>
        private delegate void OperationDelegate(byte[] Data);
        /// <summary>
        /// Raised with no arguments on every disconnect path, always after Dispose has already run.
        /// </summary>
        public event ConnectChangeEventArgs NetDisConnect;
        private LogEx.Log LogWrite = new LogEx.Log("Slave_Code");
        /// <summary>
        /// The point table and view are only stored here; the connection itself must be set up
        /// through the base class before ActionRun is called.
        /// </summary>
        public Net_TcpCode(SubDevice subDevice, MemoryMappedViewAccessor accessor)
        {
            this.subDevice = subDevice;
            this.accessor = accessor;
        }

        /// <summary>
        /// Call once the base TcpClient is connected. Passing this as the async state lets
        /// TCPCallBack reach the instance, and every later read is posted from
        /// ReturnFinishedCallback.
        /// </summary>
        public void ActionRun()
        {
            try
            {
                TcpClient.GetStream().BeginRead(buffer, 0, buffer.Length, new AsyncCallback(TCPCallBack), this);
                // Enables TCP keep-alive with the first probe after 1000 ms idle and further
                // probes every 3000 ms, so a peer that drops silently can still fail the pending
                // read and lead to the disconnect path.
                TcpClient.Client.IOControl(IOControlCode.KeepAliveValues, KeepAlive(1, 1000, 3000), null);
            }
            catch (Exception ex)
            {
                // Failures here are only logged: NetDisConnect is not raised, and if BeginRead
                // itself threw, no read is pending afterwards.
                LogWrite.WriteErrorLog(ex, LogEx.Log.LogType.Common);
            }
        }

        /// <summary>
        ///  接收完成
        /// </summary>
        /// <param name="ar"></param>
        private void TCPCallBack(IAsyncResult ar)
        {
            try
            {
                // The state is the instance that passed itself to BeginRead.
                Net_TcpCode netTcpClient = (Net_TcpCode)ar.AsyncState;
                //判断是否已经断开网络
                if (netTcpClient.TcpClient.Connected)
                {
                    //同步读取
                    System.Net.Sockets.NetworkStream networkStream = netTcpClient.TcpClient.GetStream();
                    //一直循环读取直到读到数据
                    int len = networkStream.EndRead(ar);
                    // EndRead returning 0 means the peer closed its side; that case takes the else
                    // branch below.
                    if (len > 0)
                    {

                        // The first chunk is copied out of the shared buffer before the buffer is
                        // reused for further reads.
                        List<byte> byteSource = new List<byte>();
                        //判断还有数据可读，直到没有数据再处理收到的数据
                        byte[] dataTemp = new byte[len];
                        Array.Copy(buffer, dataTemp, dataTemp.Length);
                        byteSource.AddRange(dataTemp);
                        // After each chunk the code waits 15 ms and then appends whatever
                        // DataAvailable reports. This lets a request split over several segments
                        // reach ReturnCode as one array. Everything gathered in one pass is
                        // treated as a single request.
                        Thread.Sleep(15);
                        while (networkStream.DataAvailable)
                        {
                            // The literal count 8192 requires the inherited buffer to be at least
                            // 8192 bytes long.
                            len = networkStream.Read(buffer, 0, 8192);
                            if (len > 0)
                            {
                                dataTemp = new byte[len];
                                Array.Copy(buffer, dataTemp, dataTemp.Length);
                                byteSource.AddRange(dataTemp);
                                Thread.Sleep(15);
                            }
                        }
                        OperationDelegate CodeDelegate = new OperationDelegate(ReturnCode);
                        // No new read is posted on this path; ReturnFinishedCallback posts it
                        // after the reply has been sent, so requests on this connection never
                        // overlap.
                        IAsyncResult asyncResult = CodeDelegate.BeginInvoke(byteSource.ToArray(), new AsyncCallback(ReturnFinishedCallback), null);
                    }
                    else
                    {
                        // Orderly close by the peer: dispose, notify, and post no further read.
                        netTcpClient.Dispose();
                        if (NetDisConnect != null)
                        {
                            NetDisConnect();
                        }
                    }
                }
                else
                {
                    // The client already reports itself as not connected, so it is treated the
                    // same as a close.
                    netTcpClient.Dispose();
                    if (NetDisConnect != null)
                    {
                        NetDisConnect();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWrite.WriteErrorLog(ex, LogEx.Log.LogType.Common);
                // 读取出错（如对端复位）后不再续读，按断开处理
                Dispose();
                if (NetDisConnect != null)
                {
                    NetDisConnect();
                }
            }
        }

        /// <summary>
        /// Writes synchronously on the caller's thread, which is the pool thread running
        /// ReturnCode. Returns false when there is no client, it is not connected, or Write throws
        /// (the exception is logged). ReturnCode does not check the result.
        /// </summary>
        public bool SendData(byte[] data)
        {
            try
            {
                if (TcpClient != null && TcpClient.Connected)
                {
                    TcpClient.GetStream().Write(data, 0, data.Length);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogWrite.WriteErrorLog(ex, LogEx.Log.LogType.Common);
                return false;
            }
        }

        private void ReturnCode(byte[] data)
        {

            try
            {
                // Frames shorter than 12 bytes get no reply at all; reading still resumes through
                // ReturnFinishedCallback.
                if (data.Count() < 12) return;
                byte[] returnCode;
                // Standard Modbus function codes: 0x01 coils, 0x02 input coils, 0x03 holding
                // registers, 0x04 input registers, 0x05 single coil write, 0x06 single register
                // write, 0x0F multiple coils, 0x10 multiple registers; anything else goes to
                // ErrorCode.
                switch (data[7])
                {
                    case 0x01:
                        returnCode = ReadCoil(data);
                        break;
                    case 0x02:
                        returnCode = ReadInputCoil(data);
                        break;
                    case 0x03:
                        returnCode = ReadHoldingRegsiter(data);
                        break;
                    case 0x04:
                        returnCode = ReadInputRegsiter(data);
                        break;
                    case 0x05:
                        returnCode = WriteSingleCoil(data);
                        break;
                    case 0x06:
                        returnCode = WriteSingleHoldingRegsiter(data);
                        break;
                    case 0x0f:
                        returnCode = WriteCoil(data);
                        break;
                    case 0x10:
                        returnCode = WriteHoldingRegsiter(data);
                        break;
                    default:
                        returnCode = ErrorCode(data);
                        break;
                }
                // 异常应答为 MBAP + (功能码|0x80) + 异常码：各分支在请求功能码后接 0x8X，这里改为标准格式
                if (returnCode.Length == 10 && returnCode[8] >= 0x80)
                {
                    // Example: a 0x03 request that fails the range check makes the handler return
                    // 8 header bytes plus 0x83,0x03 (10 bytes). This keeps bytes 0-6 and appends
                    // 0x83 (0x03|0x80) and 0x03, giving 9 bytes. Only the handler's second tail
                    // byte survives. No successful reply matches here: register reads are odd in
                    // length, a 10-byte coil reply has byte count 1 at index 8, and write replies
                    // are 12 bytes.
                    returnCode = returnCode.Take(7).Concat(new byte[] { (byte)(data[7] | 0x80), returnCode[9] }).ToArray();
                }
                // MBAP 长度（大端）= 单元标识符起的字节数
                returnCode[4] = (byte)((returnCode.Length - 6) >> 8);
                // Example: an 11-byte coil reply gets length 5, written as 0x00,0x05, and a 9-byte
                // exception gets 3. These bytes replace whatever little-endian length a handler
                // stored at bytes 4-5.
                returnCode[5] = (byte)(returnCode.Length - 6);
                SendData(returnCode);
            }
            catch (Exception ex)
            {
                // An exception from a handler or from sending is logged, and that request gets no
                // reply.
                LogWrite.WriteErrorLog(ex, LogEx.Log.LogType.Common);
            }
        }
        /// <summary>
        /// Success returns the request's first 8 bytes, a byte count and the packed coils. The
        /// request must be exactly 12 bytes, a coil must be configured at the start address, and
        /// the last requested address (start + quantity - 1) must not exceed the highest configured
        /// coil address.
        /// </summary>
        private byte[] ReadCoil(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            #region 判断数据长度是否正常
            if (Data.Length == 12)
            {
                byte[] StartAdrrBt = new byte[2];
                byte[] calBt = new byte[2];
                Array.Copy(Data, 8, StartAdrrBt, 0, 2);
                Array.Copy(Data, 10, calBt, 0, 2);
                // The wire fields are big-endian; reversing them first gives the right value from
                // BitConverter on a little-endian host. For example, 0x00,0x0A becomes quantity
                // 10.
                Array.Reverse(StartAdrrBt);
                Array.Reverse(calBt);
                UInt16 StartAddr = BitConverter.ToUInt16(StartAdrrBt, 0);
                UInt16 cal = BitConverter.ToUInt16(calBt, 0);
                var md1 = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.Coil && addr.AddressNumber == StartAddr)
                    .FirstOrDefault();
                if (md1 != null)
                {
                    // Only the highest address is checked. The read then takes consecutive
                    // elements from md1.Position, so the configured coils must sit back to back in
                    // the view.
                    var md = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.Coil).Max((addrm) => addrm.AddressNumber);
                    //数组溢出
                    if (md >= StartAddr + cal - 1)
                    {
                        // Example: quantity 10 gives totalcal 2 and a 16-element array. The first
                        // 10 elements are read and the other 6 stay false. BitArray packs them
                        // into 2 bytes with the start coil in bit 0 of the first byte, giving a
                        // reply of 8 + 1 + 2 = 11 bytes.
                        byte totalcal = (byte)Math.Ceiling((float)cal / 8);
                        bool[] returndata = new bool[totalcal * 8];
                        int count = accessor.ReadArray<bool>(md1.Position, returndata, 0, cal);
                        // A count below cal means the view could not supply every requested coil.
                        if (count == cal)
                        {
                            // This length is provisional; ReturnCode rewrites bytes 4-5 from the
                            // final size.
                            byte len = (byte)(totalcal + 4);
                            byte[] lenBt = BitConverter.GetBytes((short)len);
                            Array.Copy(lenBt, 0, returnCode, 4, 2);
                            BitArray bit1 = new BitArray(returndata);
                            byte[] bytes = new byte[totalcal];
                            bit1.CopyTo(bytes, 0);
                            buffer.AddRange(returnCode);
                            buffer.Add(totalcal);
                            buffer.AddRange(bytes);
                            return buffer.ToArray();
                        }
                        else
                        {
                            // Tail 0x80,0x04 for a short read; ReturnCode replaces 0x80 with the
                            // request's function code ORed with 0x80.
                            UInt16 erro = 3;
                            byte[] erroBt = BitConverter.GetBytes(erro);
                            Array.Copy(erroBt, 0, returnCode, 4, 2);
                            byte[] erro1 = { 0x80, 0x04 };
                            buffer.AddRange(returnCode);
                            buffer.AddRange(erro1);
                            return buffer.ToArray();
                        }

                    }
                    else
                    {
                        // Exception code 0x03 when the requested range runs past the highest
                        // configured coil.
                        UInt16 erro = 3;
                        byte[] erroBt = BitConverter.GetBytes(erro);
                        Array.Copy(erroBt, 0, returnCode, 4, 2);
                        byte[] erro1 = { 0x80, 0x03 };
                        buffer.AddRange(returnCode);
                        buffer.AddRange(erro1);
                        return buffer.ToArray();
                    }
                }
                else
                {
                    // Exception code 0x02 when no coil is configured at the start address.
                    UInt16 erro = 3;
                    byte[] erroBt = BitConverter.GetBytes(erro);
                    Array.Copy(erroBt, 0, returnCode, 4, 2);
                    byte[] erro1 = { 0x80, 0x02 };
                    buffer.AddRange(returnCode);
                    buffer.AddRange(erro1);
                    return buffer.ToArray();
                }
            }
            else
            {
                // Exception code 0x04 when the request is not exactly 12 bytes.
                UInt16 erro = 3;
                byte[] erroBt = BitConverter.GetBytes(erro);
                Array.Copy(erroBt, 0, returnCode, 4, 2);
                byte[] erro1 = { 0x80, 0x04 };
                buffer.AddRange(returnCode);
                buffer.AddRange(erro1);
                return buffer.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// Same steps as ReadCoil, run against the InputCoil items of the table. The 0x82 in its
        /// exception tails is replaced in ReturnCode, so only the second byte (0x02, 0x03 or 0x04)
        /// reaches the client.
        /// </summary>
        private byte[] ReadInputCoil(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            #region 判断数据长度是否正常
            if (Data.Length == 12)
            {
                byte[] StartAdrrBt = new byte[2];
                byte[] calBt = new byte[2];
                Array.Copy(Data, 8, StartAdrrBt, 0, 2);
                Array.Copy(Data, 10, calBt, 0, 2);
                Array.Reverse(StartAdrrBt);
                Array.Reverse(calBt);
                UInt16 StartAddr = BitConverter.ToUInt16(StartAdrrBt, 0);
                UInt16 cal = BitConverter.ToUInt16(calBt, 0);
                // The start address must match an InputCoil item; coils are not accepted here.
                var md1 = subDevice.Items.Where((addr) => (addr.MdSoft == MdSoftEnum.InputCoil)
                && addr.AddressNumber == StartAddr)
                    .FirstOrDefault();
                if (md1 != null)
                {
                    var md = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.InputCoil).Max((addrm) => addrm.AddressNumber);
                    //数组溢出
                    if (md >= StartAddr + cal - 1)
                    {
                        byte totalcal = (byte)Math.Ceiling((float)cal / 8);
                        bool[] returndata = new bool[totalcal * 8];
                        // Reads cal consecutive bool elements starting at the start item's
                        // Position, as in ReadCoil.
                        int count = accessor.ReadArray<bool>(md1.Position, returndata, 0, cal);
                        if (count == cal)
                        {
                            byte len = (byte)(totalcal + 4);
                            byte[] lenBt = BitConverter.GetBytes((short)len);
                            Array.Copy(lenBt, 0, returnCode, 4, 2);
                            BitArray bit1 = new BitArray(returndata);
                            byte[] bytes = new byte[totalcal];
                            bit1.CopyTo(bytes, 0);
                            buffer.AddRange(returnCode);
                            buffer.Add(totalcal);
                            buffer.AddRange(bytes);
                            return buffer.ToArray();
                        }
                        else
                        {
                            UInt16 erro = 3;
                            byte[] erroBt = BitConverter.GetBytes(erro);
                            Array.Copy(erroBt, 0, returnCode, 4, 2);
                            byte[] erro1 = { 0x82, 0x04 };
                            buffer.AddRange(returnCode);
                            buffer.AddRange(erro1);
                            return buffer.ToArray();
                        }

                    }
                    else
                    {
                        UInt16 erro = 3;
                        byte[] erroBt = BitConverter.GetBytes(erro);
                        Array.Copy(erroBt, 0, returnCode, 4, 2);
                        byte[] erro1 = { 0x82, 0x03 };
                        buffer.AddRange(returnCode);
                        buffer.AddRange(erro1);
                        return buffer.ToArray();
                    }
                }
                else
                {
                    UInt16 erro = 3;
                    byte[] erroBt = BitConverter.GetBytes(erro);
                    Array.Copy(erroBt, 0, returnCode, 4, 2);
                    byte[] erro1 = { 0x82, 0x02 };
                    buffer.AddRange(returnCode);
                    buffer.AddRange(erro1);
                    return buffer.ToArray();
                }
            }
            else
            {
                UInt16 erro = 3;
                byte[] erroBt = BitConverter.GetBytes(erro);
                Array.Copy(erroBt, 0, returnCode, 4, 2);
                byte[] erro1 = { 0x82, 0x04 };
                buffer.AddRange(returnCode);
                buffer.AddRange(erro1);
                return buffer.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// Writes one coil and echoes the 12-byte request unchanged as the reply. Exception 0x02
        /// means no coil at the address; 0x04 means the length is not 12.
        /// </summary>
        private byte[] WriteSingleCoil(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            #region 判断数据长度是否正常
            if (Data.Length == 12)
            {
                byte[] StartAdrrBt = new byte[2];
                byte[] calBt = new byte[2];
                Array.Copy(Data, 8, StartAdrrBt, 0, 2);
                Array.Copy(Data, 10, calBt, 0, 2);
                Array.Reverse(StartAdrrBt);
                UInt16 WriteAddr = BitConverter.ToUInt16(StartAdrrBt, 0);
                var md1 = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.Coil && addr.AddressNumber == WriteAddr)
                    .FirstOrDefault();
                if (md1 != null)
                {
                    // Only Data[10] is examined: 0xFF stores true and any other value stores
                    // false. Data[11] is not read.
                    bool write = Data[10] == 0xff;
                    // Stores the single bool at the matched coil's Position in the mapped view.
                    accessor.Write(md1.Position, ref write);
                    buffer.AddRange(Data);
                    return buffer.ToArray();
                }
                else
                {
                    UInt16 erro = 3;
                    byte[] erroBt = BitConverter.GetBytes(erro);
                    Array.Copy(erroBt, 0, returnCode, 4, 2);
                    byte[] erro1 = { 0x85, 0x02 };
                    buffer.AddRange(returnCode);
                    buffer.AddRange(erro1);
                    return buffer.ToArray();
                }
            }
            else
            {
                UInt16 erro = 3;
                byte[] erroBt = BitConverter.GetBytes(erro);
                Array.Copy(erroBt, 0, returnCode, 4, 2);
                byte[] erro1 = { 0x85, 0x04 };
                buffer.AddRange(returnCode);
                buffer.AddRange(erro1);
                return buffer.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// Request layout after the header: start address, quantity, byte count at index 12, and
        /// packed coil bits from index 13.
        /// </summary>
        private byte[] WriteCoil(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            #region 判断数据长度是否正常
            // Fourteen bytes is the smallest frame with a byte count and at least one data byte.
            if (Data.Length >= 14)
            {
                byte[] sendlenBt = new byte[2];
                byte[] StartAdrrBt = new byte[2];
                byte[] calBt = new byte[2];
                Array.Copy(Data, 4, sendlenBt, 0, 2);
                Array.Copy(Data, 8, StartAdrrBt, 0, 2);
                Array.Copy(Data, 10, calBt, 0, 2);
                Array.Reverse(sendlenBt);
                Array.Reverse(StartAdrrBt);
                Array.Reverse(calBt);
                
                UInt16 sendlen = BitConverter.ToUInt16(sendlenBt, 0);
                UInt16 StartAddr = BitConverter.ToUInt16(StartAdrrBt, 0);
                UInt16 cal = BitConverter.ToUInt16(calBt, 0);
                byte deg = Data[12];
                // Example: quantity 10 needs ceil(10/8) = 2 data bytes.
                UInt16 lens = (UInt16)Math.Ceiling(cal / 8d);
                // Both declared lengths must match the actual frame. For 10 coils in 2 bytes the
                // frame is 15 bytes, the MBAP length must be 9 (15-6) and the byte count 2
                // (15-13); otherwise exception 0x03 is returned.
                if (Data.Length == sendlen + 6 && Data.Length==deg+13 )
                {
                    var md1 = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.Coil && addr.AddressNumber == StartAddr)
                        .FirstOrDefault();
                    var md = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.Coil).Max((addrm) => addrm.AddressNumber);
                    // The byte count must equal the computed packed size, the range must end at or
                    // below the highest configured coil, and the quantity must not exceed
                    // subDevice.CoilLength; any failure gives exception 0x02.
                    if (md1 != null && lens == deg && md >= StartAddr + cal - 1 && cal <= subDevice.CoilLength)
                    {
                        // BitArray takes bits least-significant first within each byte, so bit 0
                        // of byte 13 becomes the coil at the start address. Only the first cal
                        // bits are copied, so padding bits in the last byte are dropped.
                        BitArray bits = new BitArray((Data.Skip(13)).ToArray());
                        bool[] AA = new bool[cal];
                        for (int i = 0; i < cal; i++)
                        {
                            AA[i] = bits[i];
                        }
                        // Writes cal consecutive bool elements from the start coil's Position,
                        // which relies on the configured coils being contiguous in the view.
                        accessor.WriteArray<bool>(md1.Position, AA, 0, cal);

                        UInt16 len = 6;
                        byte[] lenBt = BitConverter.GetBytes(len);
                        Array.Copy(lenBt, 0, returnCode, 4, 2);
                        buffer.AddRange(returnCode);
                        // The reply is the 8 header bytes plus the echoed start address and
                        // quantity, 12 bytes in all, which gives MBAP length 6.
                        buffer.AddRange(Data.Skip(8).Take(4));
                        return buffer.ToArray();
                    }
                    else
                    {
                        UInt16 erro = 3;
                        byte[] erroBt = BitConverter.GetBytes(erro);
                        Array.Copy(erroBt, 0, returnCode, 4, 2);
                        byte[] erro1 = { 0x8f, 0x02 };
                        buffer.AddRange(returnCode);
                        buffer.AddRange(erro1);
                        return buffer.ToArray();
                    }
                }
                else
                {
                    UInt16 erro = 3;
                    byte[] erroBt = BitConverter.GetBytes(erro);
                    Array.Copy(erroBt, 0, returnCode, 4, 2);
                    byte[] erro1 = { 0x8f, 0x03 };
                    buffer.AddRange(returnCode);
                    buffer.AddRange(erro1);
                    return buffer.ToArray();
                }
            }
            else
            {
                UInt16 erro = 3;
                byte[] erroBt = BitConverter.GetBytes(erro);
                Array.Copy(erroBt, 0, returnCode, 4, 2);
                byte[] erro1 = { 0x8f, 0x04 };
                buffer.AddRange(returnCode);
                buffer.AddRange(erro1);
                return buffer.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// Copies cal*2 raw bytes from the view, so each register must already be stored high byte
        /// first. Example: quantity 3 gives 6 data bytes, byte count 6 and a reply of 8 + 1 + 6 =
        /// 15 bytes (MBAP length 9).
        /// </summary>
        private byte[] ReadHoldingRegsiter(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            #region 判断数据长度是否正常
            if (Data.Length == 12)
            {
                byte[] StartAdrrBt = new byte[2];
                byte[] calBt = new byte[2];
                Array.Copy(Data, 8, StartAdrrBt, 0, 2);
                Array.Copy(Data, 10, calBt, 0, 2);
                Array.Reverse(StartAdrrBt);
                Array.Reverse(calBt);

                UInt16 StartAddr = BitConverter.ToUInt16(StartAdrrBt, 0);
                UInt16 cal = BitConverter.ToUInt16(calBt, 0);

                // The start address must match a HoldingRegsiter item.
                var md1 = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.HoldingRegsiter
                && addr.AddressNumber == StartAddr)
                    .FirstOrDefault();
                if (md1 != null)
                {
                    var md = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.HoldingRegsiter).Max((addrm) => addrm.AddressNumber);
                    //数组溢出
                    if (md >= StartAddr + cal - 1)
                    {
                        //返回数据
                        byte[] returndata = new byte[cal * 2];
                        // A count below cal*2 sends exception code 0x04.
                        int count = accessor.ReadArray<byte>(md1.Position, returndata, 0, cal * 2);
                        if (count == cal * 2)
                        {
                            byte len = (byte)(cal * 2 + 3);
                            byte deg = (byte)(cal * 2);
                            byte[] lenBt = BitConverter.GetBytes((short)len);
                            Array.Copy(lenBt, 0, returnCode, 4, 2);
                            buffer.AddRange(returnCode);
                            buffer.Add(deg);
                            buffer.AddRange(returndata);
                            return buffer.ToArray();
                        }
                        else
                        {
                            UInt16 erro = 3;
                            byte[] erroBt = BitConverter.GetBytes(erro);
                            Array.Copy(erroBt, 0, returnCode, 4, 2);
                            byte[] erro1 = { 0x84, 0x04 };
                            buffer.AddRange(returnCode);
                            buffer.AddRange(erro1);
                            return buffer.ToArray();
                        }

                    }
                    else
                    {
                        // Range past the highest configured register gives exception code 0x03.
                        UInt16 erro = 3;
                        byte[] erroBt = BitConverter.GetBytes(erro);
                        Array.Copy(erroBt, 0, returnCode, 4, 2);
                        byte[] erro1 = { 0x83, 0x03 };
                        buffer.AddRange(returnCode);
                        buffer.AddRange(erro1);
                        return buffer.ToArray();
                    }
                }
                else
                {
                    // No register at the start address gives exception code 0x02; a wrong request
                    // length gives 0x04.
                    UInt16 erro = 3;
                    byte[] erroBt = BitConverter.GetBytes(erro);
                    Array.Copy(erroBt, 0, returnCode, 4, 2);
                    byte[] erro1 = { 0x82, 0x02 };
                    buffer.AddRange(returnCode);
                    buffer.AddRange(erro1);
                    return buffer.ToArray();
                }
            }
            else
            {
                UInt16 erro = 3;
                byte[] erroBt = BitConverter.GetBytes(erro);
                Array.Copy(erroBt, 0, returnCode, 4, 2);
                byte[] erro1 = { 0x84, 0x04 };
                buffer.AddRange(returnCode);
                buffer.AddRange(erro1);
                return buffer.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// Same steps as ReadHoldingRegsiter, run against InputRegsiter items. Only the second byte
        /// of each exception tail (0x02, 0x03 or 0x04) reaches the client.
        /// </summary>
        private byte[] ReadInputRegsiter(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            #region 判断数据长度是否正常
            if (Data.Length == 12)
            {
                byte[] StartAdrrBt = new byte[2];
                byte[] calBt = new byte[2];
                Array.Copy(Data, 8, StartAdrrBt, 0, 2);
                Array.Copy(Data, 10, calBt, 0, 2);
                Array.Reverse(StartAdrrBt);
                Array.Reverse(calBt);

                UInt16 StartAddr = BitConverter.ToUInt16(StartAdrrBt, 0);
                UInt16 cal = BitConverter.ToUInt16(calBt, 0);

                var md1 = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.InputRegsiter
                && addr.AddressNumber == StartAddr)
                    .FirstOrDefault();
                if (md1 != null)
                {
                    var md = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.InputRegsiter).Max((addrm) => addrm.AddressNumber);
                    //数组溢出
                    if (md >= StartAddr + cal - 1)
                    {
                        //返回数据
                        byte[] returndata = new byte[cal * 2];
                        // Raw big-endian bytes are copied from the view without conversion.
                        int count = accessor.ReadArray<byte>(md1.Position, returndata, 0, cal * 2);
                        if (count == cal * 2)
                        {
                            byte len = (byte)(cal * 2 + 3);
                            byte deg = (byte)(cal * 2);
                            byte[] lenBt = BitConverter.GetBytes((short)len);
                            Array.Copy(lenBt, 0, returnCode, 4, 2);
                            buffer.AddRange(returnCode);
                            buffer.Add(deg);
                            buffer.AddRange(returndata);
                            return buffer.ToArray();
                        }
                        else
                        {
                            UInt16 erro = 3;
                            byte[] erroBt = BitConverter.GetBytes(erro);
                            Array.Copy(erroBt, 0, returnCode, 4, 2);
                            byte[] erro1 = { 0x84, 0x04 };
                            buffer.AddRange(returnCode);
                            buffer.AddRange(erro1);
                            return buffer.ToArray();
                        }

                    }
                    else
                    {
                        UInt16 erro = 3;
                        byte[] erroBt = BitConverter.GetBytes(erro);
                        Array.Copy(erroBt, 0, returnCode, 4, 2);
                        byte[] erro1 = { 0x83, 0x03 };
                        buffer.AddRange(returnCode);
                        buffer.AddRange(erro1);
                        return buffer.ToArray();
                    }
                }
                else
                {
                    UInt16 erro = 3;
                    byte[] erroBt = BitConverter.GetBytes(erro);
                    Array.Copy(erroBt, 0, returnCode, 4, 2);
                    byte[] erro1 = { 0x82, 0x02 };
                    buffer.AddRange(returnCode);
                    buffer.AddRange(erro1);
                    return buffer.ToArray();
                }
            }
            else
            {
                UInt16 erro = 3;
                byte[] erroBt = BitConverter.GetBytes(erro);
                Array.Copy(erroBt, 0, returnCode, 4, 2);
                byte[] erro1 = { 0x84, 0x04 };
                buffer.AddRange(returnCode);
                buffer.AddRange(erro1);
                return buffer.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// Writes one register and echoes the 12-byte request unchanged as the reply.
        /// </summary>
        private byte[] WriteSingleHoldingRegsiter(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            #region 判断数据长度是否正常
            if (Data.Length == 12)
            {
                byte[] StartAdrrBt = new byte[2];
                byte[] calBt = new byte[2];
                Array.Copy(Data, 8, StartAdrrBt, 0, 2);
                Array.Copy(Data, 10, calBt, 0, 2);
                // Only the address is reversed. calBt keeps the value in the order received, so
                // the view stores it big-endian, matching the raw copy used by the register reads.
                Array.Reverse(StartAdrrBt);
                UInt16 WriteAddr = BitConverter.ToUInt16(StartAdrrBt, 0);
                var md1 = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.HoldingRegsiter
                && addr.AddressNumber == WriteAddr)
                    .FirstOrDefault();
                if (md1 != null)
                {
                    // Writes the two value bytes at the matched register's Position.
                    accessor.WriteArray<byte>(md1.Position, calBt, 0, 2);
                    buffer.AddRange(Data);
                    return buffer.ToArray();
                }
                else
                {
                    UInt16 erro = 3;
                    byte[] erroBt = BitConverter.GetBytes(erro);
                    Array.Copy(erroBt, 0, returnCode, 4, 2);
                    // Exception code 0x02 for an unknown address; a wrong length gives 0x04.
                    byte[] erro1 = { 0x82, 0x02 };
                    buffer.AddRange(returnCode);
                    buffer.AddRange(erro1);
                    return buffer.ToArray();
                }
            }
            else
            {
                UInt16 erro = 3;
                byte[] erroBt = BitConverter.GetBytes(erro);
                Array.Copy(erroBt, 0, returnCode, 4, 2);
                byte[] erro1 = { 0x84, 0x04 };
                buffer.AddRange(returnCode);
                buffer.AddRange(erro1);
                return buffer.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// Request layout after the header: start address, quantity, byte count at index 12, and
        /// register bytes from index 13.
        /// </summary>
        private byte[] WriteHoldingRegsiter(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            #region 判断数据长度是否正常
            // A valid frame is 13 bytes plus an even byte count, so it has odd length and at least
            // 15 bytes for one register.
            if (Data.Length >= 15 && Data.Length % 2 == 1)
            {
                byte[] sendlenBt = new byte[2];
                byte[] StartAdrrBt = new byte[2];
                byte[] calBt = new byte[2];
                Array.Copy(Data, 4, sendlenBt, 0, 2);
                Array.Copy(Data, 8, StartAdrrBt, 0, 2);
                Array.Copy(Data, 10, calBt, 0, 2);
                Array.Reverse(sendlenBt);
                Array.Reverse(StartAdrrBt);
                Array.Reverse(calBt);
                UInt16 sendlen = BitConverter.ToUInt16(sendlenBt, 0);
                UInt16 StartAddr = BitConverter.ToUInt16(StartAdrrBt, 0);
                UInt16 cal = BitConverter.ToUInt16(calBt, 0);
                byte deg = Data[12];
                // Example: 2 registers carry byte count 4, so the frame is 17 bytes with MBAP
                // length 11. Either mismatch gives exception 0x03.
                if (Data.Length == sendlen + 6 && Data.Length == deg + 13)
                {
                    var md1 = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.HoldingRegsiter
                   && addr.AddressNumber == StartAddr)
                    .FirstOrDefault();
                    var md = subDevice.Items.Where((addr) => addr.MdSoft == MdSoftEnum.HoldingRegsiter).Max((addrm) => addrm.AddressNumber);
                    // The byte count must be exactly twice the quantity, the range must end at or
                    // below the highest configured register, and the quantity must not exceed
                    // subDevice.RegsiterLength; any failure gives exception 0x02.
                    if (md1 != null && cal * 2 == deg && md >= StartAddr + cal - 1 && cal <= subDevice.RegsiterLength)
                    {
                        // Copies deg bytes starting at offset 13 straight into the view, keeping
                        // wire byte order.
                        accessor.WriteArray<byte>(md1.Position, Data, 13, deg);
                        UInt16 len = 6;
                        byte[] lenBt = BitConverter.GetBytes(len);
                        Array.Copy(lenBt, 0, returnCode, 4, 2);
                        buffer.AddRange(returnCode);
                        // The reply echoes the start address and quantity: 12 bytes, MBAP length
                        // 6.
                        buffer.AddRange(Data.Skip(8).Take(4));
                        return buffer.ToArray();
                    }
                    else
                    {
                        UInt16 erro = 3;
                        byte[] erroBt = BitConverter.GetBytes(erro);
                        Array.Copy(erroBt, 0, returnCode, 4, 2);
                        byte[] erro1 = { 0x82, 0x02 };
                        buffer.AddRange(returnCode);
                        buffer.AddRange(erro1);
                        return buffer.ToArray();
                    }
                }
                else
                {
                    UInt16 erro = 3;
                    byte[] erroBt = BitConverter.GetBytes(erro);
                    Array.Copy(erroBt, 0, returnCode, 4, 2);
                    byte[] erro1 = { 0x83, 0x03 };
                    buffer.AddRange(returnCode);
                    buffer.AddRange(erro1);
                    return buffer.ToArray();
                }
            }
            else
            {
                UInt16 erro = 3;
                byte[] erroBt = BitConverter.GetBytes(erro);
                Array.Copy(erroBt, 0, returnCode, 4, 2);
                byte[] erro1 = { 0x84, 0x04 };
                buffer.AddRange(returnCode);
                buffer.AddRange(erro1);
                return buffer.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// Reply for any function code without a handler. After ReturnCode rewrites it, the client
        /// gets function code | 0x80 followed by exception code 0x01.
        /// </summary>
        private byte[] ErrorCode(byte[] Data)
        {
            byte[] returnCode = new byte[8];
            Array.Copy(Data, 0, returnCode, 0, 8);
            List<byte> buffer = new List<byte>();
            UInt16 erro = 3;
            byte[] erroBt = BitConverter.GetBytes(erro);
            Array.Copy(erroBt, 0, returnCode, 4, 2);
            byte[] erro1 = { 0x80, 0x01 };
            buffer.AddRange(returnCode);
            buffer.AddRange(erro1);
            return buffer.ToArray();
        }

        /// <summary>
        /// task完成
        /// </summary>
        /// <param name="ar"></param>
        private void ReturnFinishedCallback(IAsyncResult ar)
        {
            try
            {
                if (ar == null) return;
                // ar is the AsyncResult created by the delegate's BeginInvoke, which gives back
                // the delegate needed for EndInvoke. ReturnCode catches its own exceptions, so
                // this call mostly just completes the invocation.
                AsyncResult recevieArr = (AsyncResult)ar;
                OperationDelegate del = (OperationDelegate)recevieArr.AsyncDelegate;
                del.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                LogWrite.WriteErrorLog(ex, LogEx.Log.LogType.Common);
            }
            finally
            {
                try
                {
                    // Reading resumes here in finally, so the next request is read even if
                    // EndInvoke fails. This is the only place a read is posted after a request.
                    TcpClient.GetStream().BeginRead(buffer, 0, buffer.Length, new AsyncCallback(TCPCallBack), this);
                }
                catch (Exception ex)
                {
                    // 处理期间连接已断开或已释放：按断开处理，异常不留给线程池
                    LogWrite.WriteErrorLog(ex, LogEx.Log.LogType.Common);
                    // If this point is reached, no read is pending anymore, so the connection is
                    // also reported as closed.
                    Dispose();
                    if (NetDisConnect != null)
                    {
                        NetDisConnect();
                    }
                }
            }
        }

        /// <summary>
        /// 保活套接字包体
        /// </summary>
        /// <param name="onOff">是否启用Keep-Alive</param>
        /// <param name="keepAliveTime">多长时间后开始第一次探测</param>
        /// <param name="keepAliveInterval">探测时间间隔</param>
        /// <returns></returns>
        private byte[] KeepAlive(int onOff, int keepAliveTime, int keepAliveInterval)
        {
            // Lays out the three 4-byte integers that IOControlCode.KeepAliveValues expects, in
            // host byte order from BitConverter: the on/off flag at offset 0, the idle time before
            // the first probe in ms at 4, and the probe interval in ms at 8.
            byte[] inOptionValues = new byte[12];
            BitConverter.GetBytes(onOff).CopyTo(inOptionValues, 0);
            BitConverter.GetBytes(keepAliveTime).CopyTo(inOptionValues, 4);
            BitConverter.GetBytes(keepAliveInterval).CopyTo(inOptionValues, 8);
            return inOptionValues;

        }
    }
}
