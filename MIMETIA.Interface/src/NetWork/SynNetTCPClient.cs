/*
 * Keeps one TCP connection to the host and port in a NetServer and offers a blocking request–reply
 * Send over it. ConnectServer starts an asynchronous connect whose callback, Lianjie, either
 * retries through ReConnect (close, wait three seconds, connect again) or opens the stream and
 * starts a read loop. Each completed read stores its bytes in EndReceives, sets an AutoResetEvent
 * and begins the next read. Send writes under a lock, resets the event and waits on it before
 * returning the bytes in a NetCallback. The caller's thread and the socket callback threads share
 * tcpClient, networkStream, EndReceives and the IsConnect flag, which keeps Send from starting a
 * reconnect while a connect is pending; a Send with no connection returns Error and starts one
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace MIMETIA.Interface.NetWork
{
    // 同步TCP客户端，适用于不需要异步处理的场景。
    //
    // 同步阻塞：SynNetTCPClient采用同步方式发送数据并等待服务器响应，
    // 当调用Send方法时，当前线程会阻塞等待直到收到响应数据。

    // 断线重连：提供了自动重连机制，当检测到连接断开时，客户端会尝试重新连接服务器。

    // 资源管理：实现了IDisposable接口，用于释放资源。
    //
    // 日志记录：集成了日志功能，可以记录连接、读写操作和错误信息，
    // 便于调试和监控。
    public class SynNetTCPClient<T> : IDisposable
    {
        /// <summary>
        /// Holds the socket (TcpClient), the receive buffer and reply fields. Close sets it to null
        /// and ConnectServer rebuilds it when null, so each use first checks it and its TcpClient
        /// for null.
        /// </summary>
        public TCPClient tcpClient;
        /// <summary>
        /// Set only in the connect callback after a successful connect. The read loop ends its
        /// reads on this stream, while Send writes through the client's own stream.
        /// </summary>
        private NetworkStream networkStream;
        private CancellationTokenSource _cts;
        /// <summary>
        /// Bytes of the most recent completed read. The read callback writes it before it signals
        /// _AutoResetEvent, and Send reads it after the wait. Each read replaces it with a new
        /// array.
        /// </summary>
        private byte[] EndReceives { get; set; }
        /// <summary>
        /// Only Send takes this lock, so concurrent callers write and wait one at a time, and each
        /// request gets its own wait on the event.
        /// </summary>
        private object lockTCPClient = new object();
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// 是否正在连接
        /// </summary>
        private bool IsConnect { get; set; } = false;
        private readonly int _heartbeatInterval = 3000;
        /// <summary>
        /// 服务器参数
        /// </summary>
        NetServer netServer;

        /// <summary>
        /// 读取完成事件
        /// </summary>
        private AutoResetEvent _AutoResetEvent;
        /// <summary>
        /// Only stores the settings and creates the reply event unsignaled; no socket exists until
        /// ConnectServer runs, either directly or through the reconnect that Send starts.
        /// </summary>
        public SynNetTCPClient(NetServer netServer)
        {
            this.netServer = netServer;
            _AutoResetEvent = new AutoResetEvent(false);
        }
        /// <summary>
        /// 启动通讯检查
        /// </summary>
        public void Start()
        {
        }

        public void Stop()
        {
        }
        private async Task SendHeartbeatsAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    byte[] data = System.Text.Encoding.UTF8.GetBytes("ABCDE");
                    await tcpClient.TcpClient.GetStream().WriteAsync(data, 0, data.Length, cancellationToken);

                    await Task.Delay(_heartbeatInterval, cancellationToken);
                }
                catch (Exception ex) when (ex is TaskCanceledException || ex is System.IO.IOException)
                {
                    Console.WriteLine("Heartbeat failed: " + ex.Message);
                    break;
                }
            }
        }
        /// <summary>
        /// 连接服务器
        /// </summary>
        public void ConnectServer()
        {
            try
            {
                if (netServer.IsLog)
                {
                    // Logging happens only when IsLog is set, and each entry goes under a name
                    // made from the IP, an underscore and the port, so port 502 gives a name
                    // ending in _502.
                    ArrayList ArrayList_RecMessage = new ArrayList();
                    ArrayList_RecMessage.Add("连接服务器");
                    Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                }

                // Each level is created only when it is missing. After Close, which nulls both,
                // this builds a new wrapper and a new socket, while on a live, connected socket
                // the method does nothing.
                if (tcpClient == null)
                {
                    if (netServer.IsLog)
                    {
                        ArrayList ArrayList_RecMessage = new ArrayList();
                        ArrayList_RecMessage.Add("连接服务器创建对象");
                        Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                    }

                    tcpClient = new TCPClient();
                }
                if (tcpClient.TcpClient == null)
                {
                    if (netServer.IsLog)
                    {
                        ArrayList ArrayList_RecMessage = new ArrayList();
                        ArrayList_RecMessage.Add("连接服务器创建对象1");
                        Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                    }

                    tcpClient.TcpClient = new TcpClient();
                }
                if (!tcpClient.TcpClient.Connected)
                {
                    if (netServer.IsLog)
                    {
                        ArrayList ArrayList_RecMessage = new ArrayList();
                        ArrayList_RecMessage.Add("执行连接服务器");
                        Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                    }
                    // Set before BeginConnect so that a Send that finds the link dead while this
                    // attempt is pending does not start a second reconnect. The connect callback
                    // clears it on success, and Close clears it too.
                    IsConnect = true;
                    // Returns at once. The attempt finishes on a thread-pool thread in Lianjie,
                    // which gets the wrapper as its state object.
                    tcpClient.TcpClient.BeginConnect(netServer.RemoteIP, netServer.RemotePort, Lianjie, tcpClient);
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
        /// <summary>
        /// Tears down the current socket, waits three seconds and starts a new asynchronous
        /// connect. Called from Lianjie after a failed attempt, this forms a retry loop with about
        /// one attempt every three seconds until the host accepts.
        /// </summary>
        private void ReConnect()
        {
            try
            {
                this.Close(); // ← 必须先Close，释放资源
                // Close has just cleared IsConnect, so the flag is set again at once; this keeps
                // Send from starting its own reconnect during the three-second wait.
                IsConnect = true;
                Thread.Sleep(3000); // ← 可选：等待资源释放
                ConnectServer();
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
        /// <summary>
        /// Runs when an asynchronous connect finishes. On failure it retries through ReConnect; on
        /// success it completes the connect, keeps the stream and starts the read loop that feeds
        /// Send's replies.
        /// </summary>
        private void Lianjie(IAsyncResult ar)
        {

            try
            {
                TCPClient client1 = (TCPClient)ar.AsyncState;
                if (!client1.TcpClient.Connected) //如果没有连接成功就重新连接
                {
                    if (netServer.IsLog)
                    {
                        ArrayList ArrayList_RecMessage = new ArrayList();
                        ArrayList_RecMessage.Add("服务器未开启，尝试重连。。。。。。");
                        Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                    }
                    this.ReConnect();
                }
                else
                {
                    IsConnect = false;
                    if (netServer.IsLog)
                    {
                        ArrayList ArrayList_RecMessage = new ArrayList();
                        ArrayList_RecMessage.Add("服务器连接上了");
                        Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                    }
                    // EndConnect completes the pending operation. GetStream works only on a
                    // connected socket, so the stream is taken and the first read started only
                    // after this call.
                    client1.TcpClient.EndConnect(ar);
                    networkStream = client1.TcpClient.GetStream();
                    // The read completes as soon as any bytes arrive, so one reply may come in one
                    // read or in several; AynTcpClientEndRead continues the loop from here.
                    networkStream.BeginRead(client1.buffer, 0, client1.buffer.Length, AynTcpClientEndRead, client1);
                    // A ReceiveTimeout of zero or less becomes 200 ms, the same default that Send
                    // uses for its wait.
                    if (netServer.ReceiveTimeout > 0)
                        networkStream.ReadTimeout = netServer.ReceiveTimeout;
                    else
                        networkStream.ReadTimeout = 200;

                }

            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }


        /// <summary>
        /// 发送一个tcp包 网络最小单位
        /// </summary>
        /// <param name="data"></param>
        //连接中断，开启异步连接，连接成功后重新开启read异步，捕获异常

        public NetCallback<T> Send(byte[] data)
        {
            // Each branch below sets the RetrunCode. Data is filled only on receive, timeout or
            // exception, so the two Error branches for a dead link return null data.
            NetCallback<T> netCallback = new NetCallback<T>();
            try
            {
                Enabled = false;
                // Holding the lock across both the write and the wait keeps a second caller from
                // resetting the event while this request waits.
                lock (lockTCPClient)
                {

                    if (tcpClient != null && tcpClient.TcpClient != null && tcpClient.TcpClient.Connected)
                    {
                        // Connected reflects only the last socket operation, so IsOnline also
                        // probes the socket before anything is written.
                        bool IsOnlineTest = IsOnline(tcpClient.TcpClient);
                        if (IsOnlineTest)
                        {
                            // Reset clears any signal left by data that came unasked, so WaitOne
                            // waits for the response to this request.
                            _AutoResetEvent.Reset();
                            // Clears the wrapper's reply fields. The reply this method returns is
                            // taken from EndReceives, not from these fields.
                            tcpClient.resultData = null;
                            tcpClient.data = null;
                            // The socket reports Connected before the connect callback has set
                            // networkStream, so the stream is taken from the client itself.
                            tcpClient.TcpClient.GetStream().Write(data, 0, data.Length);
                            if (netServer.IsLog)
                            {
                                ArrayList ArrayList_RecMessage = new ArrayList();
                                ArrayList_RecMessage.Add("发送数据" + BitConverter.ToString(data).Replace('-', ' '));
                                Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                            }

                            //等待读取完成，ReceiveTimeout为0时与读取一样等200ms
                            if (_AutoResetEvent.WaitOne(netServer.ReceiveTimeout > 0 ? netServer.ReceiveTimeout : 200))
                            {
                                // The read callback stored EndReceives before setting the event,
                                // so this is the bytes of the latest read, handed over as that
                                // same array.
                                netCallback.RetrunCode = MIMETIA.Interface.SubEnum.RetrunCode.Receive;
                                netCallback.data = EndReceives;
                            }
                            else
                            {
                                if (netServer.IsLog)
                                {
                                    ArrayList ArrayList_RecMessage = new ArrayList();
                                    ArrayList_RecMessage.Add("接收超时");
                                    Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                                }
                                netCallback.RetrunCode = MIMETIA.Interface.SubEnum.RetrunCode.TimeOut;
                                netCallback.data = new byte[0];
                                // The reply may still come after the next request is written, where
                                // it would be taken as that request's reply; dropping the link
                                // stops it, and the next Send reconnects.
                                Close();
                            }
                        }
                        else
                        {
                            //连接中断
                            netCallback.RetrunCode = MIMETIA.Interface.SubEnum.RetrunCode.Error;
                            // While a connect is pending (IsConnect true), no reconnect is started
                            // and Error returns at once. Otherwise ReConnect runs here inside the
                            // lock, so this call takes at least three seconds.
                            if (!IsConnect)
                            {
                                if (netServer.IsLog)
                                {
                                    ArrayList ArrayList_RecMessage = new ArrayList();
                                    ArrayList_RecMessage.Add("断线重连1");
                                    Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                                }
                                this.ReConnect();
                            }
                        }
                    }
                    else
                    {
                        //连接中断
                        netCallback.RetrunCode = MIMETIA.Interface.SubEnum.RetrunCode.Error;
                        // The same rule covers a missing wrapper or socket, as after Close or
                        // before the first connect: that Send starts the connect and returns
                        // Error.
                        if (!IsConnect)
                        {
                            if (netServer.IsLog)
                            {
                                ArrayList ArrayList_RecMessage = new ArrayList();
                                ArrayList_RecMessage.Add("断线重连2");
                                Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                            }
                            this.ReConnect();
                        }
                    }
                    return netCallback;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a write on a reset socket, drops the link and clears
                // IsConnect, so the next Send reconnects. This caller gets Error with empty data.
                Close();
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                netCallback.RetrunCode = MIMETIA.Interface.SubEnum.RetrunCode.Error;
                netCallback.data = new byte[0];
                return netCallback;
            }
        }

        /// <summary>
        /// For each completed read it stores the bytes, signals Send and starts a new read. A
        /// zero-byte read, a failed probe, a lost connection or any exception closes the link
        /// instead, which ends the loop.
        /// </summary>
        private void AynTcpClientEndRead(IAsyncResult ar)//读取数据完成，如果正常的话，处理后继续开启异步读取，否则捕获异常
        {
            try
            {
                TCPClient client1 = (TCPClient)ar.AsyncState;
                if (client1.TcpClient.Connected)
                {
                    bool IsOnlineTest = IsOnline(client1.TcpClient);
                    if (IsOnlineTest)
                    {

                        // Waits Delay milliseconds before ending the read; with Delay 0 it only
                        // gives up the time slice. Both the signal to Send and the next read are
                        // delayed by the same amount.
                        System.Threading.Thread.Sleep(netServer.Delay);
                        // EndRead gives this read's byte count. A count of 12 gives a 12-byte
                        // array filled from the first 12 bytes of the buffer, and a count of 0
                        // means the peer closed its side.
                        byte[] bytes = new byte[networkStream.EndRead(ar)];
                        Array.Copy(client1.buffer, bytes, bytes.Length);
                        if (bytes.Length != 0)
                        {
                            // Made as a new array for each read, so an array already returned to a
                            // caller by Send is not changed by later reads.
                            EndReceives = new byte[bytes.Length];
                            bytes.CopyTo(EndReceives, 0);
                            if (netServer.IsLog)
                            {
                                ArrayList ArrayList_RecMessage = new ArrayList();
                                ArrayList_RecMessage.Add("返回数据" + BitConverter.ToString(EndReceives).Replace('-', ' '));
                                Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                            }
                            //通知读取完成
                            _AutoResetEvent.Set();
                            // The next read reuses the same buffer, which is why the received
                            // bytes are copied out before it starts.
                            networkStream.BeginRead(tcpClient.buffer, 0, tcpClient.buffer.Length, AynTcpClientEndRead, tcpClient);
                        }
                        else
                        {
                            if (netServer.IsLog)
                            {
                                ArrayList ArrayList_RecMessage = new ArrayList();
                                ArrayList_RecMessage.Add("远程服务器断开");
                                Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                            }
                            Close();
                        }
                    }
                    else
                    {
                        if (netServer.IsLog)
                        {
                            ArrayList ArrayList_RecMessage = new ArrayList();
                            ArrayList_RecMessage.Add("远程服务器断开1");
                            Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                        }
                        Close();
                    }
                }
                else
                {
                    if (netServer.IsLog)
                    {
                        ArrayList ArrayList_RecMessage = new ArrayList();
                        ArrayList_RecMessage.Add("远程服务器断开2");
                        Log.Log.GetIns().WriteReadmeLog(ArrayList_RecMessage, Log.Log.LogType.System, netServer.RemoteIP + "_" + netServer.RemotePort);
                    }
                    Close();
                }
            }
            catch (Exception ex)
            {
                Close();
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }


        /// <summary>
        /// Probes the socket itself instead of trusting TcpClient.Connected. Returns false for a
        /// null client or socket and for any exception, and blocks for up to 1 ms.
        /// </summary>
        private bool IsOnline(TcpClient c)
        {
            try
            {
                if (c != null && c.Client != null)
                {
                    // 检测 ESTABLISHED 状态
                    bool part1 = c.Client.Poll(1000, SelectMode.SelectRead);
                    bool part2 = (c.Client.Available == 0);
                    // Poll(1000, SelectRead) is true when data is waiting or when the peer has
                    // closed, so readable with Available 0 means closed. After the peer's FIN both
                    // parts are true and the result is false; with 5 bytes waiting, part2 is false
                    // and the socket's Connected value decides.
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
      
        /// <summary>
        /// 关闭网络
        /// </summary>
        public void Close()
        {
            try
            {
                // Clears IsConnect first so that a later Send may start a reconnect, then closes
                // the wrapper and nulls both references. ConnectServer's null checks rebuild them,
                // and a call with nothing open only clears the flag.
                IsConnect = false;
                Stop();
                if (tcpClient != null && tcpClient.TcpClient != null)
                {
                    tcpClient.Close();
                    tcpClient.TcpClient = null; // ← 释放TcpClient对象
                    tcpClient = null; // ← 释放TCPClient容器
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
      
        #region 销毁关闭   

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            try
            {
                Close();
                
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
        /// <summary>
        /// 析构函数
        /// </summary>
        ~SynNetTCPClient()
        {
            // Runs Dispose, and so Close, when the object is collected without an explicit Dispose
            // call.
            Dispose();
        }
        #endregion
    }
}
