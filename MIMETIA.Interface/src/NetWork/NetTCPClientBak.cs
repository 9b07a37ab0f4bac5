/*
 * Sends a command over one lazily opened TCP connection and delivers the reply through the
 * NetComplete event. Send holds a lock it shares with ReceiveCallback while it does its work. It
 * connects when the socket is down, starts an asynchronous read into the caller's NetCallback
 * buffer, writes the command and, when requestWait is true, blocks until that read completes or
 * the wait runs out. ReceiveCallback runs when the read completes: it ends the read, appends the
 * bytes to the callback's data and raises NetComplete on a pool thread. readResult carries the
 * last read from one Send to the next, so a new command first waits for the previous reply. Dead
 * links, timeouts and exceptions caught in Send dispose the connection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Linq;

namespace MIMETIA.Interface.NetWork
{
    public class NetTCPClientBak<T> : IDisposable
    {

        #region 字段属性
        /// <summary>
        /// Wrapper around the socket, created on the first Send and disposed when a send or read
        /// fails; the reference itself is not cleared when it is disposed.
        /// </summary>
        private TCPClient tcpClient;
        /// <summary>
        /// Replaced each time Send opens a connection; ReceiveCallback ends its read on whichever
        /// stream is current.
        /// </summary>
        private NetworkStream networkStream;
        /// <summary>
        /// Taken by both Send and ReceiveCallback for their whole bodies, so a reply is never
        /// processed while a command is being set up or written.
        /// </summary>
        private object lockTCPClient = new object();
        /// <summary>
        /// Set by Send on every BeginRead and waited on by the next Send before it starts another
        /// read.
        /// </summary>
        private IAsyncResult readResult;//最近一次读取
        /// <summary>
        /// Starts false; ReceiveCallback sets it false again after it hands a reply to NetComplete.
        /// </summary>
        public bool Enabled { get; set; } = false;
        #endregion
        #region 事件委托
        public delegate void DountdownEventArgs(string NetName, bool result);
        /// <summary>
        /// Handlers get null as sender, the NetCallback passed to Send and the reply bytes gathered
        /// in ReceiveCallback.
        /// </summary>
        public delegate void NetRespondHandler(object sender, NetCallback<T> netCallback, byte[] data);
        private delegate bool OperationTimersTimer();
        public event NetRespondHandler NetComplete;
        public event DountdownEventArgs TimeElapsedComplete;
        #endregion
        #region 方法
        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="netServer">设施属性</param> 
        /// <param name="data">数据</param>
        /// <returns>返回值</returns>
        public void Send(NetServer netServer, NetCallback<T> netCallback, byte[] data, bool requestWait = true)
        {
            try
            {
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
                    // Connects only when the socket reports no connection and IsOnline agrees; a
                    // link the server closed while the socket still reports Connected is caught by
                    // the IsOnline check below instead.
                    if (!tcpClient.TcpClient.Connected && !IsOnline(tcpClient.TcpClient))
                    {
                        tcpClient.TcpClient.Connect(netServer.RemoteIP, netServer.RemotePort);
                        // Keep-alive probes start after 3000 ms without traffic and repeat every
                        // 1000 ms; KeepAlive builds the byte layout.
                        tcpClient.TcpClient.Client.IOControl(IOControlCode.KeepAliveValues, this.KeepAlive(1, 3000, 1000), null);
                        tcpClient.ipLocalEndPoint = (IPEndPoint)tcpClient.TcpClient.Client.LocalEndPoint;
                        // The name has the form localPort->remoteAddress:remotePort and identifies
                        // the link.
                        tcpClient.Name = tcpClient.ipLocalEndPoint.Port + "->" + tcpClient.TcpClient.Client.RemoteEndPoint.ToString();
                        this.networkStream = tcpClient.TcpClient.GetStream();
                        // With a ReceiveTimeout of 0 or less the stream keeps its default read
                        // timeout.
                        if (netServer.ReceiveTimeout > 0)
                            this.networkStream.ReadTimeout = netServer.ReceiveTimeout;
                    }
                    // Checked once here, then used both to gate the read and to decide below
                    // whether to drop the link.
                    bool nline = this.IsOnline(tcpClient.TcpClient);
                    bool IsSuccess = false;
                    // A ReceiveTimeout of 0 waits the 200 ms the synchronous clients give their read.
                    int wait = netServer.ReceiveTimeout > 0 ? netServer.ReceiveTimeout : 200;
                    // A read still pending from a Send that did not wait is waited for first, so only
                    // one read is outstanding on the stream and each reply reaches its own callback.
                    bool idle = readResult == null || readResult.AsyncWaitHandle.WaitOne(wait, false);
                    if (tcpClient.TcpClient.Connected & nline & idle)
                    {
                        // The read is started before the write, and the NetCallback rides along as
                        // its state, so the reply lands in this caller's buffer; the result is
                        // also kept in readResult for the next Send.
                        IAsyncResult iAsyncResult = readResult = this.networkStream.BeginRead(netCallback.buffer, 0, netCallback.buffer.Length, new AsyncCallback(this.ReceiveCallback), netCallback);
                        tcpClient.resultData = null;//设置初始参数
                        tcpClient.data = null;
                        networkStream.Write(data, 0, data.Length);
                        // With requestWait false Send returns right after the write; the reply
                        // still reaches NetComplete later, and the next Send waits for it through
                        // readResult.
                        if (requestWait)
                        {
                            IsSuccess = iAsyncResult.AsyncWaitHandle.WaitOne(wait, false);//表示等待返回数据时间，在未超时前：没收完数据会在Receivecallback中收，收完数据会返回true，在超时前返回数据有误
                        }
                    }
                    // A dead link, or a wait that ran out, drops the connection. With requestWait
                    // false, only a dead link or an earlier reply that did not come does.
                    if (!nline || !idle || (requestWait && !IsSuccess))
                    {
                        if (tcpClient != null)
                        {
                            tcpClient.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in Connect, IOControl or Write land here: the link is disposed and the
                // error logged, and the caller gets neither an exception nor a result.
                if (tcpClient != null)
                {
                    tcpClient.Dispose();
                }
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        #region 返回值处理
        /// <summary>
        /// Runs when a read started by Send completes; it takes the same lock, so it waits while a
        /// Send holds it.
        /// </summary>
        void ReceiveCallback(IAsyncResult iAsyncResult)//客户端接收服务器的返回值时只需获取一次，此处是获取大面的值
        {
            try
            {
                lock (lockTCPClient)
                {
                    // Without a stream or client the read cannot be ended, so the callback returns
                    // without touching the NetCallback.
                    if (iAsyncResult == null || iAsyncResult.AsyncState == null || this.networkStream == null || this.tcpClient == null || tcpClient.TcpClient == null)
                    {
                        return;
                    }
                    NetCallback<T> netCallback = (NetCallback<T>)iAsyncResult.AsyncState;
                    if (netCallback == null)
                    {
                        return;
                    }
                    
                    try
                    {
                        // A closed or broken link skips EndRead and disposes the connection.
                        if (tcpClient.TcpClient.Connected && IsOnline(tcpClient.TcpClient))
                        {
                            // EndRead gives the number of bytes read into netCallback.buffer; zero
                            // means the server closed the connection.
                            byte[] data = new byte[networkStream.EndRead(iAsyncResult)];
                            if (data.Count() > 0)
                            {
                                Array.Copy(netCallback.buffer, data, data.Length);
                                // Bytes already held in netCallback.data come first: with 4 held
                                // and 6 new, NewData is 10 bytes, the old ones followed by the
                                // new.
                                byte[] NewData = new byte[data.Length + (netCallback.data != null ? netCallback.data.Length : 0)];
                                if (netCallback.data != null)
                                {
                                    netCallback.data.CopyTo(NewData, 0);
                                    data.CopyTo(NewData, netCallback.data.Length);
                                }
                                else
                                {
                                    data.CopyTo(NewData, 0);
                                }
                                netCallback.data = NewData;
                                if (NetComplete != null)
                                {
                                    // BeginInvoke runs the handler on a pool thread, so this
                                    // callback does not wait for it. The handler gets the NewData
                                    // array itself, so clearing netCallback.data afterwards does
                                    // not empty what it sees.
                                    NetComplete.BeginInvoke(null, netCallback, netCallback.data, null, null);
                                    Enabled = false;
                                }
                                // Cleared so the next reply read into this NetCallback starts
                                // empty instead of being appended to this one.
                                netCallback.data = null;
                            }
                            else
                            {
                                // A zero-byte read is logged as a lost link, and the connection is
                                // disposed.
                                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(new Exception("服务器链接中断"),Log.Log.LogType.System);

                                tcpClient.Dispose();
                            }
                        }
                        else
                        {
                            MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(new Exception("ERROR  返回值是异常,可能链接中断"), Log.Log.LogType.System);
                            tcpClient.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from EndRead or from starting the handler is logged and
                        // drops the link.
                        MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                        tcpClient.Dispose();
                    }
                    finally
                    {

                    }
                }

            }
            catch (Exception ex)
            {
                // The outer catch only logs; it also covers a Dispose that throws inside the inner
                // catch.
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Builds the 12-byte value for IOControlCode.KeepAliveValues: three Int32s in machine byte
        /// order at offsets 0, 4 and 8, holding the on/off flag, the idle time before the first
        /// probe and the interval between probes, both in milliseconds.
        /// </summary>
        private byte[] KeepAlive(int onOff, int keepAliveTime, int keepAliveInterval)
        {
            byte[] buffer = new byte[12];
            BitConverter.GetBytes(onOff).CopyTo(buffer, 0);
            BitConverter.GetBytes(keepAliveTime).CopyTo(buffer, 4);
            BitConverter.GetBytes(keepAliveInterval).CopyTo(buffer, 8);
            return buffer;
        }

        #endregion
        /// <summary>
        /// TCP是否掉线
        /// </summary>
        /// <returns></returns>
        private bool IsOnline(TcpClient c)
        {
            try
            {
                if (c != null && c.Client != null)
                {
                    bool part1 = c.Client.Poll(100, SelectMode.SelectRead);
                    bool part2 = (c.Client.Available == 0);
                    return !((part1 && part2) || !c.Client.Connected);
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return false;
            }
        }


        /// <summary>
        /// Closes the wrapper; errors are logged, not thrown.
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
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
        /// <summary>
        /// Runs Dispose when the object is collected without having been disposed.
        /// </summary>
        ~NetTCPClientBak()
        {
            this.Dispose();
        }
        #endregion
    }
}
