/*
 * Sends byte requests to one TCP server over a connection that is opened on first use and kept
 * open. Replies come back through the NetComplete event rather than as a return value. Send takes
 * lockTCPClient, connects if needed, discards stale input and writes the request. It then runs
 * SendWaitOne on a pool thread through a delegate BeginInvoke. SendWaitOne polls the shared
 * networkStream and gathers the reply, or counts a timeout in TimeOutTimes. SendFinishedCallback
 * then raises NetComplete and sets Enabled back to true, which Send cleared to mark a request in
 * flight.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Threading;

namespace MIMETIA.Interface.NetWork
{
    /// <summary>
    /// 基于TCP的通讯类
    /// </summary>
    public class NetTCPClient<T> : IDisposable
    {

        /// <summary>
        /// Created lazily by Send, which also fills its TcpClient, Name and LinkEndPoint. Timeouts
        /// and exceptions dispose it without setting it to null, so the next Send checks its
        /// TcpClient and Connected state again.
        /// </summary>
        public TCPClient tcpClient;
        /// <summary>
        /// Taken from the socket only when a new connection is made. The drain, the write,
        /// SendWaitOne's polling and ReceiveCallback all share it.
        /// </summary>
        private NetworkStream networkStream;

        /// <summary>
        /// False while a request is in flight. It is set true again when no reply is wanted, when
        /// the connection is missing, in Send's catch, and in SendFinishedCallback once the reply
        /// wait ends.
        /// </summary>
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// 连续等待超时次数
        /// </summary>
        int TimeOutTimes { get; set; } = 0;
        #region 事件

        public delegate void DountdownEventArgs(string NetName, bool result);

        public event DountdownEventArgs TimeElapsedComplete;

        /// <summary>
        /// This is raised with Error=true and null callback and data when no reply arrives within
        /// the timeout.
        /// </summary>
        public delegate void NetRespondHandler(object                   sender, NetCallback<T> netCallback, byte[] data, bool Error);
        /// <summary>
        /// On success, sender is null, netCallback is the object passed to Send, and data is the
        /// full gathered reply. The event is raised on the pool thread that finished SendWaitOne,
        /// or on the caller's thread when Send itself throws.
        /// </summary>
        public event NetRespondHandler NetComplete;


        #endregion


        /// <summary>
        /// 发送一个tcp包 网络最小单位
        /// </summary>
        /// <param name="netServer"></param>
        /// <param name="netCallback"></param>
        /// <param name="data"></param>
        /// <param name="ScanRate"></param>
        /// <param name="Receive"></param>
        public void Send(NetServer netServer, NetCallback<T> netCallback, byte[] data, int ScanRate = 30, bool Receive = true)
        {
            // Send returns as soon as the request is written. Any failure in connecting or writing
            // lands in the catch below, which reports an error through NetComplete.
            try
            {
                // This is cleared before waiting on the lock, so a second caller sees the client
                // as busy even while the first still holds the lock.
                Enabled = false;

                // The lock covers only connect, drain and write. The reply wait runs later on
                // another thread, so a second Send can write before the first reply has been read.
                lock (lockTCPClient)
                {
                    if (tcpClient == null)
                    {
                        tcpClient = new TCPClient();
                    }
                    
                    if (tcpClient.TcpClient == null)
                    {
                        tcpClient.TcpClient = new TcpClient();
                    }

                    if (!tcpClient.TcpClient.Connected)
                    {
                        // Connect blocks until the connection is made or an exception is thrown.
                        // An exception goes to the outer catch, which disposes the holder.
                        tcpClient.TcpClient.Connect(netServer.RemoteIP, netServer.RemotePort);

                        // 设置TcpKeepAlive
                        tcpClient.TcpClient.Client.IOControl(IOControlCode.KeepAliveValues, KeepAlive(1, 3000, 1000), null);

                      
                        tcpClient.ipLocalEndPoint = (IPEndPoint)tcpClient.TcpClient.Client.LocalEndPoint;
                        // Built from the local port, then "->", then the remote endpoint text. It
                        // is used in the timeout log messages.
                        tcpClient.Name = tcpClient.ipLocalEndPoint.Port + "->" + tcpClient.TcpClient.Client.RemoteEndPoint.ToString();
                        // Dots and colons are turned into underscores because this value, with
                        // "_TimeOut" appended, names the timeout log.
                        tcpClient.LinkEndPoint = tcpClient.TcpClient.Client.RemoteEndPoint.ToString().Replace('.', '_').Replace(':', '_');
                        networkStream = tcpClient.TcpClient.GetStream();

                        // A ReadTimeout is set only for a positive value. SendWaitOne reads only
                        // after DataAvailable is true, so its reads return bytes already buffered.
                        if(netServer.ReceiveTimeout>0)
                        networkStream.ReadTimeout = netServer.ReceiveTimeout;


                    }

                    if (tcpClient.TcpClient.Connected)
                    {
                        // Clears the holder's result fields before each new request.
                        tcpClient.resultData = null;
                        tcpClient.data = null;
                        try
                        {
                            // Stale bytes left from an earlier timed-out reply are drained here,
                            // so they are not taken as the answer to this request. At most one
                            // 8192-byte read is discarded.
                            if (networkStream.DataAvailable)
                            {
                                //接收
                                byte[] buffer2 = new byte[8192];
                                int Count2 = 0;

                                // The byte count is not used. The bytes are simply thrown away.
                                Count2 = networkStream.Read(buffer2, 0, buffer2.Length);
                            }
                        }
                        catch { }

                        // If the write throws, Send's catch raises NetComplete with Error true and
                        // disposes the holder.
                        networkStream.Write(data, 0, data.Length);




                        // With Receive false, nothing waits for a reply and NetComplete is not
                        // raised for this request.
                        if (Receive)
                        {
                            // BeginInvoke runs SendWaitOne on a pool thread. SendFinishedCallback
                            // receives its result through EndInvoke.
                            AsyncOperation op = new AsyncOperation(SendWaitOne);

                            // The callback's SendFinishedCallback raises NetComplete and restores
                            // Enabled.
                            IAsyncResult iAsyncResult = op.BeginInvoke(netCallback, netServer.ReceiveTimeout, data, ScanRate, null, SendFinishedCallback, null);
                        }
                        else
                        {
                            Enabled = true;
                        }
                    }
                    else
                    {
                        Enabled = true;
                    }
                }
                // On the Receive path, Enabled is still false here. SendFinishedCallback restores
                // it later.
                return;
            }
            catch (Exception ex)
            {
                Enabled = true;
                // The error event is raised only when the caller asked for a reply, which matches
                // the success path.
                if (Receive && NetComplete != null)
                {
                    NetComplete(null, null, null, true);
                }
                if (tcpClient != null)
                {
                    tcpClient.Dispose();
                }

                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }

        }

       
        /// <summary>
        /// Has the same signature as SendWaitOne. Send always passes null for the last argument.
        /// </summary>
        delegate NetCallback<T> AsyncOperation(NetCallback<T> netCallback, int ReceiveTimeout, byte[] data, int ScanRate, IAsyncResult result);



        /// <summary>
        /// This polls DataAvailable every ScanRate ms until ReceiveTimeout. For example, with 30 ms
        /// and 1000 ms that is about 34 checks. After the first bytes it keeps reading while more
        /// arrive within ScanRate ms, and it returns null on timeout.
        /// </summary>
        private NetCallback<T> SendWaitOne(NetCallback<T> netCallback, int ReceiveTimeout, byte[] data, int ScanRate, IAsyncResult result)
        {
            // Any exception is logged and null is returned, which SendFinishedCallback reports as
            // an error.
            try
            {
                int TimeOutCount = 0;//超时次数
                int bytesRead = 0;

                // The first read goes into netCallback.buffer, so netCallback and its buffer must
                // not be null. Later reads of the same reply use this 8192-byte buffer.
                byte[] buffer2 = new byte[8192];
                List<byte> byteArray = new List<byte>();

                // This first sleep comes before the first check, so the real wait is about one
                // ScanRate longer than the polling budget.
                System.Threading.Thread.Sleep(ScanRate);
                string LogData = string.Empty;
                string LogDataEnd = string.Empty;
                // A zero or negative ReceiveTimeout skips polling entirely, so the call counts as
                // a timeout.
                while (TimeOutCount * ScanRate < ReceiveTimeout && bytesRead == 0)
                {
                    if (networkStream.DataAvailable)
                    {
                        DateTime dateTime = DateTime.Now;
                        LogData = "[" + dateTime.ToString("yyyy-MM-dd HH:mm:ss:") + dateTime.Millisecond + "] ";


                        // Reads at most one buffer's length. A return of 0, meaning the peer
                        // closed, leaves bytesRead at 0 and leads to the timeout path below.
                        bytesRead = networkStream.Read(netCallback.buffer, 0, netCallback.buffer.Length);


                        DateTime dateTimeEnd = DateTime.Now;
                        LogDataEnd = "[" + dateTimeEnd.ToString("yyyy-MM-dd HH:mm:ss:") + dateTimeEnd.Millisecond + "] ";
                        break;
                    }
                    TimeOutCount++;

                    if (TimeOutCount != 0)
                    {
                        System.Threading.Thread.Sleep(ScanRate);
                    }
                }

                if (bytesRead > 0)
                {
                    byte[] byte1 = new byte[bytesRead];
                    // Only the filled part of the buffer is copied. Bytes left from earlier reads
                    // are never included.
                    Array.Copy(netCallback.buffer, byte1, byte1.Length);
                    byteArray.AddRange(byte1);
                    // The wait lets the rest of a segmented reply arrive. A gap longer than
                    // ScanRate ends the reply early.
                    System.Threading.Thread.Sleep(ScanRate);
                    // Each pass reads what has arrived and then sleeps ScanRate. For example, with
                    // a ScanRate of 30, three segments each 20 ms apart are all gathered, but a 40
                    // ms gap ends the reply.
                    while (networkStream.DataAvailable)
                    {
                        bytesRead = networkStream.Read(buffer2, 0, buffer2.Length);
                        if (bytesRead > 0)
                        {
                            byte[] byte2 = new byte[bytesRead];
                            Array.Copy(buffer2, byte2, byte2.Length);
                            byteArray.AddRange(byte2);
                        }
                        System.Threading.Thread.Sleep(ScanRate);
                    }
                    netCallback.data = byteArray.ToArray();
                    // A successful reply resets the counter of consecutive timeouts.
                    TimeOutTimes = 0;
                    return netCallback;
                }

                // This counter is shared across calls. Only a successful reply here or a
                // ReceiveCallback completion resets it to zero.
                TimeOutTimes++;
                ArrayList ArrayList_RecMessage = new ArrayList();
                // The message holds the connection Name and the current count of consecutive
                // timeouts.
                ArrayList_RecMessage.Add(string.Format("Error{0},TimeOutTimes{1}", tcpClient.Name, TimeOutTimes));

                Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, tcpClient.LinkEndPoint + "_TimeOut");

                #region 关闭连接
                // The connection is dropped on the sixth timeout in a row, which forces a
                // reconnect on the next Send.
                if (TimeOutTimes > 5)
                {
                    ArrayList_RecMessage = new ArrayList();
                    ArrayList_RecMessage.Add(string.Format("关闭连接{0}", tcpClient.Name));
                    Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, tcpClient.LinkEndPoint + "_TimeOut");
                    if (tcpClient != null)
                    {
                        tcpClient.Dispose();
                    }
                }
                #endregion


                // Null makes SendFinishedCallback raise NetComplete with Error true.
                return null;

            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return null;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Waits up to ReceiveTimeout on the wait handle of a pending asynchronous read. On timeout
        /// it ends that read, counts and logs the timeout, and closes after six in a row. It
        /// returns whether the read finished in time and always restores Enabled.
        /// </summary>
        private bool SendWaitOnebak(NetCallback<T> netCallback, int ReceiveTimeout, byte[] data, IAsyncResult result)
        {
            try
            {
                DateTime dateTime = DateTime.Now;

                string Log1 = "[" + dateTime.ToString("yyyy-MM-dd HH:mm:ss:") + dateTime.Millisecond + "] ";

                bool success = result.AsyncWaitHandle.WaitOne(ReceiveTimeout, false);

                DateTime dateTimeEnd = DateTime.Now;
                string Log2 = "[" + dateTimeEnd.ToString("yyyy-MM-dd HH:mm:ss:") + dateTimeEnd.Millisecond + "] ";

                if (!success)
                {
                    int EndReadBytesNumber = 0;
                    if (networkStream.CanRead)
                    {
                        EndReadBytesNumber = networkStream.EndRead(result);
                    }
                    TimeOutTimes++;
                    ArrayList ArrayList_RecMessage = new ArrayList();
                    string strReqStr = BitConverter.ToString(data);

                    // Placeholders 5 and 7 give the start and end times of the wait. Placeholder 1
                    // is the request as hex, and placeholder 6 is the byte count from EndRead.
                    ArrayList_RecMessage.Add(string.Format("连接{0}超时,设置时间{4},时间{5}-{7},命令{1},Connected{2},连续超时次数{3},结束读取{6}",
                                            tcpClient.Name, strReqStr, tcpClient.TcpClient.Connected, TimeOutTimes, ReceiveTimeout, Log1, EndReadBytesNumber, Log2));

                    Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, tcpClient.LinkEndPoint + "_TimeOut");
                }

                #region 关闭连接
                if (!success && TimeOutTimes > 5)
                {
                    ArrayList ArrayList_RecMessage = new ArrayList();
                    ArrayList_RecMessage.Add(string.Format("关闭连接{0}", tcpClient.Name));
                    Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, tcpClient.LinkEndPoint + "_TimeOut");
                    if (tcpClient != null)
                    {
                        tcpClient.Dispose();
                    }
                }
                #endregion


                return success;
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return false;
            }
            finally
            {
                Enabled = true;
            }
        }

        /// <summary>
        /// EndInvoke needs the original delegate, so it is taken from the AsyncResult wrapper
        /// passed to a delegate BeginInvoke callback.
        /// </summary>
        private void SendFinishedCallback(IAsyncResult ar)
        {

            try
            {
                try
                {
                    AsyncResult result = (AsyncResult)ar;
                    AsyncOperation caller = (AsyncOperation)result.AsyncDelegate;

                    // Returns SendWaitOne's result, which is a filled netCallback or null.
                    NetCallback<T> NetCallback = caller.EndInvoke(ar);
                    if (NetComplete != null)
                    {

                        if (NetCallback != null)
                        {

                            NetComplete(null, NetCallback, NetCallback.data, false);
                        }
                        else
                        {
                            NetComplete(null, null, null, true);

                        }

                    }
                }
                catch (Exception ex)
                {
                    Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                }
            }
            finally
            {

                // This is restored whether the reply came, timed out or threw, so a caller polling
                // Enabled is not blocked.
                Enabled = true;
            }


        }
        /// <summary>
        /// Shared by Send and ReceiveCallback, so connect and write never overlap with handling a
        /// read completion.
        /// </summary>
        private object lockTCPClient = new object();
        /// <summary>
        /// Handles a BeginRead completion whose state is a NetCallback&lt;T&gt; with its buffer. It
        /// copies the received bytes, resets the timeout counter and raises NetComplete. It
        /// disposes the holder when zero bytes arrive, when the socket is no longer connected, or
        /// when anything throws.
        /// </summary>
        private void ReceiveCallback(IAsyncResult iAsyncResult)
        {
            try
            {
                try
                {
                    lock (lockTCPClient)
                    {
                        // Any missing piece ends the callback silently, with no event and no
                        // change to Enabled.
                        if (iAsyncResult == null || iAsyncResult.AsyncState == null || networkStream == null || tcpClient == null || tcpClient.TcpClient == null)
                            return;

                        NetCallback<T> State = (NetCallback<T>)iAsyncResult.AsyncState;
                        if (State == null)
                        {
                            return;
                        }
                        try
                        {
                            TimeOutTimes = 0; //设定为0，不等待了
                            if (tcpClient.TcpClient.Connected)
                            {
                                if (networkStream.CanRead)
                                {
                                    // EndRead returns the number of bytes read, so the array is
                                    // sized exactly to the data received.
                                    byte[] bytes = new byte[networkStream.EndRead(iAsyncResult)];
                                    if (bytes.Count() > 0)
                                    {
                                        //读取返回值

                                        Array.Copy(State.buffer, bytes, bytes.Length);

                                        byte[] data1 = new byte[bytes.Length + (State.data != null ? State.data.Length : 0)];
                                        if (State.data != null)
                                        {
                                            bytes.CopyTo(data1, State.data.Length);
                                        }
                                        else
                                        {
                                            bytes.CopyTo(data1, 0);
                                        }

                                        State.data = data1;
                                        if (NetComplete != null)
                                        {
                                            // A delegate BeginInvoke needs exactly one target, so
                                            // this path needs a single NetComplete subscriber. The
                                            // handler runs on a pool thread.
                                            NetComplete.BeginInvoke(null, State, State.data, false, null, null);
                                            // Enabled is restored only when a handler is attached.
                                            Enabled = true;
                                        }

                                        // State.data is cleared after the event is started. The
                                        // BeginInvoke handler gets its own reference to the array,
                                        // passed as an argument.
                                        State.data = null;
                                    }
                                    else
                                    {
                                        Log.Log.GetIns().WriteErrorLog(new Exception("服务器链接中断,获取字节小于0"), Log.Log.LogType.System);
                                        // A zero-byte read means the peer closed the connection,
                                        // so the holder is disposed.
                                        tcpClient.Dispose();
                                    }
                                }
                            }
                            else
                            {
                                Log.Log.GetIns().WriteErrorLog(new Exception("ERROR  返回值是异常,可能链接中断"), Log.Log.LogType.System);
                                tcpClient.Dispose();
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                            tcpClient.Dispose();
                        }
                        finally
                        {


                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                }
            }
            finally
            {

            }
        }

   
        //KeepAlive
        private byte[] KeepAlive(int onOff, int keepAliveTime, int keepAliveInterval)
        {
            // Builds the 12-byte keep-alive settings block that IOControlCode.KeepAliveValues
            // expects. It holds three 4-byte integers in host byte order: on or off, idle time in
            // ms, and probe interval in ms. Send passes 1, 3000 and 1000, so keep-alive is on, the
            // first probe goes out after 3 s idle, and later probes every 1 s.
            byte[] inValue = new byte[12];
            BitConverter.GetBytes(onOff).CopyTo(inValue, 0);
            BitConverter.GetBytes(keepAliveTime).CopyTo(inValue, 4);
            BitConverter.GetBytes(keepAliveInterval).CopyTo(inValue, 8);
            return inValue;
        }

        /// <summary>
        /// This is the same half-closed check as in SynNetTCPClient: readable with nothing
        /// available means the peer closed the connection.
        /// </summary>
        private bool IsOnline(TcpClient c)
        {
            try
            {
                if (c != null && c.Client != null)
                {
                    // Traces as follows. When the peer has closed, Poll is true and Available is
                    // 0, so the result is false. When data is waiting, Poll is true and Available
                    // is above 0, so the result is true. When the line is idle, Poll is false, so
                    // the result comes from Connected.
                    bool part1 = c.Client.Poll(1000, SelectMode.SelectRead);
                    bool part2 = (c.Client.Available == 0);
                    bool Connected = !(part1 && part2) && c.Client.Connected;
                    return Connected;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return false;
            }

        }


        #region 销毁关闭   

        /// <summary>
        /// Closes the holder but keeps the tcpClient and networkStream references. The finalizer
        /// calls this too, on the finalizer thread, so errors are only logged.
        /// </summary>
        public void Dispose()
        {
            try
            {


                if (tcpClient != null)
                {

                    tcpClient.Close();
                }



            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
        /// <summary>
        /// 析构函数
        /// </summary>
        ~NetTCPClient()
        {
            Dispose();
        }
        #endregion
    }
}
