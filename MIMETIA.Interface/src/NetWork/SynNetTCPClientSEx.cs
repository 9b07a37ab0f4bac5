/*
 * Keeps one TCP connection to the NetServer given to the constructor, reconnects after failures
 * and offers a blocking request-reply Send. ConnectServer starts an asynchronous connect. Its
 * callback, Lianjie, either retries through ReConnect or opens the stream and starts a read loop
 * in AynTcpClientEndRead. That loop stores each received chunk in EndReceives and signals
 * _AutoResetEvent; Send resets the event, writes the command and waits on it for the reply.
 * IsConnect marks a connect in progress so Send does not start a second one. Close drops the
 * wrapper, so the next ConnectServer builds a new socket.
 */
using System;
using MIMETIA.Interface.Log;

namespace MIMETIA.Interface.NetWork
{
    /// <summary>
    /// 异常自动重连TCPClient
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SynNetTCPClientSEx<T> : IDisposable
    {
        #region 字段属性
        /// <summary>
        /// Set to null by Close; ConnectServer creates a new one when it is null.
        /// </summary>
        public TCPClient tcpClient;//客服端
        /// <summary>
        /// Set in Lianjie once a connect succeeds; AynTcpClientEndRead ends each read on it.
        /// </summary>
        private System.Net.Sockets.NetworkStream networkStream;//数据流

        /// <summary>
        /// Supplies the address, port, ReceiveTimeout and Delay used throughout.
        /// </summary>
        private NetServer netServer;//服务端

        /// <summary>
        /// Set by the read loop for each chunk and reset by Send before it writes.
        /// </summary>
        System.Threading.AutoResetEvent _AutoResetEvent;//防止工位未重置出现设备问题
        #endregion
        /// <summary>
        /// The last chunk read; each read replaces it, and Send returns it once the event fires.
        /// </summary>
        private byte[] EndReceives { get; set; }
        /// <summary>
        /// ReConnect adds 1 to it on every retry. Once it reaches 60000 it wraps back to 10000.
        /// </summary>
        protected int ExecuteCount
        {
            get
            {
                return _ExecutePort;
            }
            set
            {
                if (value >= 60000)
                {
                    _ExecutePort = 10000;
                }
                else
                {
                    _ExecutePort = value;
                }
            }
        }
        /// <summary>
        /// Backing field for ExecuteCount, starting at 10000.
        /// </summary>
        private int _ExecutePort = 10000;

        /// <summary>
        /// IP与锁
        /// </summary>
        private object lockTCPClient = new object();
        /// <summary>
        /// 是否在发送，为了防止消息堆积
        /// </summary> 
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// 连接表示
        /// </summary>
        private bool IsConnect { get; set; } = false;
        /// <summary>
        /// 重连时间(毫秒)
        /// </summary>
        public int ReConnectTime { get; set; } = 3000;

        /// <summary>
        /// The event starts unsignaled. No connection is made until ConnectServer runs, either
        /// directly or through ReConnect from Send.
        /// </summary>
        public SynNetTCPClientSEx(NetServer netServer)
        {
            this.netServer = netServer;
            _AutoResetEvent = new System.Threading.AutoResetEvent(false);
        }
        /// <summary>
        /// 连接服务端
        /// </summary>
        public void ConnectServer()
        {
            try
            {
                if (tcpClient == null)
                {
                    tcpClient = new TCPClient();
                }
                if (tcpClient.TcpClient == null)
                {
                    tcpClient.TcpClient = new System.Net.Sockets.TcpClient();
                }
                // Only an unconnected socket starts a connect. IsConnect stays true until Lianjie
                // succeeds or Close clears it. Exceptions here are swallowed without logging.
                if (!tcpClient.TcpClient.Connected)
                {
                    IsConnect = true;
                    // Lianjie gets the wrapper as state and runs when the attempt ends, whether it
                    // succeeded or not.
                    tcpClient.TcpClient.BeginConnect(netServer.RemoteIP, netServer.RemotePort, new AsyncCallback(Lianjie), tcpClient);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 重连
        /// </summary>
        private void ReConnect()
        {
            // Runs on the calling thread. With Enabled true it closes, sleeps ReConnectTime (3000
            // ms by default) and starts a new connect, so failed attempts repeat about every
            // ReConnectTime. With Enabled false it only closes and leaves IsConnect true, so Send
            // will not try again.
            try
            {
                if (Enabled)
                {
                    Close();
                    // Set before the sleep so a Send during the wait does not start another
                    // reconnect.
                    IsConnect = true;
                    System.Threading.Thread.Sleep(ReConnectTime);
                    ExecuteCount++;
                    ConnectServer();//用重新生成的连接替换
                }
                else
                {
                    Close();
                    IsConnect = true;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// A failed attempt goes back to ReConnect. On success it clears IsConnect, completes the
        /// connect, takes the stream and starts the first read into the wrapper's buffer.
        /// </summary>
        private void Lianjie(System.IAsyncResult ar)
        {
            try
            {
                TCPClient _tcpClient = (TCPClient)ar.AsyncState;
                if (!_tcpClient.TcpClient.Connected)
                {
                    ReConnect();
                }
                else
                {
                    IsConnect = false;
                    _tcpClient.TcpClient.EndConnect(ar);
                    networkStream = _tcpClient.TcpClient.GetStream();//获取网络流
                    networkStream.BeginRead(_tcpClient.buffer, 0, _tcpClient.buffer.Length, new AsyncCallback(AynTcpClientEndRead), _tcpClient);
                    // A ReceiveTimeout of 0 or less sets 200 ms.
                    if (netServer.ReceiveTimeout > 0)
                        this.networkStream.ReadTimeout = netServer.ReceiveTimeout;
                    else
                        this.networkStream.ReadTimeout = 200;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #region 发送数据
        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>返回值</returns>
        public NetCallback<T> Send(byte[] data)
        {
            // Every path returns this object; RetrunCode tells Receive, TimeOut and Error apart.
            NetCallback<T> netCallback = new NetCallback<T>();
            try
            {
                lock (lockTCPClient)
                {
                    // The wrapper is null after Close; the result is then Error, and a reconnect
                    // starts unless one is already pending.
                    if (tcpClient != null && tcpClient.TcpClient != null && tcpClient.TcpClient.Connected)
                    {
                        bool nline = this.IsOnline(tcpClient.TcpClient);
                        if (nline)
                        {
                            // The event stays signaled after a chunk that no Send was waiting for;
                            // resetting it here means only data arriving after this write can end
                            // the wait.
                            _AutoResetEvent.Reset();
                            tcpClient.resultData = null;//设置初始参数
                            tcpClient.data = null;
                            // The socket reports Connected before the connect callback has set
                            // networkStream, so the stream is taken from the client itself.
                            tcpClient.TcpClient.GetStream().Write(data, 0, data.Length);//一定要传入命令给设备
                            // A ReceiveTimeout of 0 waits the 200 ms the read is given.
                            if (_AutoResetEvent.WaitOne(netServer.ReceiveTimeout > 0 ? netServer.ReceiveTimeout : 200))
                            {
                                netCallback.RetrunCode = SubEnum.RetrunCode.Receive;
                                netCallback.data = EndReceives;
                            }
                            else
                            {
                                netCallback.RetrunCode = SubEnum.RetrunCode.TimeOut;
                                netCallback.data = new byte[] { };
                                // The reply may still come after the next request is written, where
                                // it would be taken as that request's reply; dropping the link
                                // stops it, and the next Send reconnects.
                                Close();
                            }
                        }
                        else
                        {
                            netCallback.RetrunCode = SubEnum.RetrunCode.Error;
                            if (!IsConnect)
                            {
                                // ReConnect runs here, inside the lock, so when Enabled is true
                                // this Send returns only after the ReConnectTime sleep.
                                ReConnect();
                            }
                        }
                    }
                    else
                    {
                        netCallback.RetrunCode = SubEnum.RetrunCode.Error;
                        if (!IsConnect)
                        {
                            ReConnect();
                        }
                    }
                    return netCallback;
                }
            }
            catch (Exception ex)
            {
                // Any exception closes the link and returns Error with empty data. IsConnect is
                // then false, so the next failing Send starts a reconnect.
                Close();
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                netCallback.RetrunCode = SubEnum.RetrunCode.Error;
                netCallback.data = new byte[] { };
                return netCallback;
            }
            finally
            {

            }
        }
        #endregion
        /// <summary>
        /// 返回值
        /// </summary>
        /// <param name="ar"></param>
        private void AynTcpClientEndRead(System.IAsyncResult ar)
        {
            // Each completed read with data is copied into EndReceives, signals Send and starts
            // the next read on the wrapper's buffer. A zero-byte read, a link that is not online
            // or any exception closes the connection, which ends the loop; a Send waiting at that
            // moment runs into its timeout.
            try
            {
                TCPClient _tcpClient = ar.AsyncState as TCPClient;
                if (_tcpClient.TcpClient.Connected)
                {
                    bool nline = this.IsOnline(_tcpClient.TcpClient);
                    if (nline)
                    {
                        // Sleeps netServer.Delay ms before ending the read, which delays the
                        // signal to Send by that much.
                        System.Threading.Thread.Sleep(netServer.Delay);
                        byte[] data = new byte[networkStream.EndRead(ar)];
                        Array.Copy(_tcpClient.buffer, data, data.Length);
                        if (data.Length != 0)
                        {
                            // A copy, so the next read into the shared buffer does not change what
                            // Send returns.
                            EndReceives = new byte[data.Length];
                            data.CopyTo(EndReceives, 0);
                            _AutoResetEvent.Set();
                            networkStream.BeginRead(tcpClient.buffer, 0, tcpClient.buffer.Length, new AsyncCallback(AynTcpClientEndRead), tcpClient);
                        }
                        else
                        {
                            Close();
                        }
                    }
                    else
                    {
                        Close();
                    }
                }
                else
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                Close();
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
            finally
            {

            }
        }
        /// <summary>
        /// TCP是否掉线
        /// </summary>
        /// <returns></returns>
        private bool IsOnline(System.Net.Sockets.TcpClient c)
        {
            try
            {
                if (c != null && c.Client != null)
                {
                    // Poll waits up to 1000 microseconds; readable with nothing available means
                    // the peer closed, which gives false.
                    bool part1 = c.Client.Poll(1000, System.Net.Sockets.SelectMode.SelectRead);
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
        public void Close()
        {
            // Clears IsConnect, then closes the wrapper and drops both references, so the next
            // ConnectServer creates a fresh TcpClient instead of reusing a closed socket.
            // Exceptions are swallowed.
            try
            {
                IsConnect = false;
                if (tcpClient != null && tcpClient.TcpClient != null)
                {
                    tcpClient.Close();
                    tcpClient.TcpClient = null;
                    tcpClient = null;
                }
            }
            catch (Exception ex)
            {
            }
        }
        public void Dispose()
        {
            // Dispose and the finalizer both only call Close.
            try
            {
                Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 析构
        /// </summary>
        ~SynNetTCPClientSEx()
        {
            this.Dispose();
        }
    }
}
