/*
 * Sends a command over one lazily opened TCP connection and returns at once, and ReceiveCallback
 * hands the reply to NetComplete on a pool thread. Both take lockTCPClient. Before a new command,
 * Send waits up to ReceiveTimeout for the read started by the previous Send; if that read has not
 * completed, the link is disposed and the command is dropped. Each Send starts one read, and the
 * bytes of that single read are passed on as the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Net.Sockets;
namespace MIMETIA.Interface
{
    public class SubTCPClient<T> : IDisposable
    {
        #region 字段属性
        /// <summary>
        /// Created on the first Send and disposed on failure; the reference itself is never set to
        /// null here.
        /// </summary>
        private NetWork.TCPClient tcpClient;
        private NetworkStream networkStream;
        private object lockTCPClient = new object();
        /// <summary>
        /// The read started by the last Send. It stays set after completing, and waits on a
        /// completed read return at once.
        /// </summary>
        private IAsyncResult pendingRead;

        #endregion
        #region 事件委托
        /// <summary>
        /// Handlers get null as sender, the caller's NetCallback and the bytes of one read.
        /// </summary>
        public delegate void NetRespondHandler(object sender, NetWork.NetCallback<T> netCallback, byte[] data);
        public event NetRespondHandler NetComplete;
        #endregion
        #region 方法
        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="netServer">设施属性</param> 
        /// <param name="data">数据</param>
        /// <returns>返回值</returns>
        public void Send(NetWork.NetServer netServer, NetWork.NetCallback<T> netCallback, byte[] data)
        {
            try
            {
                lock (lockTCPClient)
                {
                    // A read still pending from the previous Send gets up to ReceiveTimeout for
                    // its reply; if none comes, the link is dropped and this command is not sent,
                    // so that read cannot take this Send's reply. The next Send connects again.
                    if (pendingRead != null && !pendingRead.AsyncWaitHandle.WaitOne(netServer.ReceiveTimeout, false))
                    {
                        tcpClient.Dispose();
                        return;
                    }
                    if (tcpClient == null)
                    {
                        tcpClient = new NetWork.TCPClient();
                    }
                    if (tcpClient.TcpClient == null)
                    {
                        tcpClient.TcpClient = new TcpClient();
                    }
                    // Connects only when the socket reports no connection and IsOnline agrees.
                    if (!tcpClient.TcpClient.Connected && !IsOnline(tcpClient.TcpClient))
                    {
                        tcpClient.TcpClient.Connect(netServer.RemoteIP, netServer.RemotePort);
                        // Keep-alive probes start after 3000 ms without traffic and repeat every
                        // 1000 ms.
                        tcpClient.TcpClient.Client.IOControl(IOControlCode.KeepAliveValues, this.KeepAlive(1, 3000, 1000), null);
                        tcpClient.ipLocalEndPoint = (IPEndPoint)tcpClient.TcpClient.Client.LocalEndPoint;
                        tcpClient.Name = tcpClient.ipLocalEndPoint.Port + "->" + tcpClient.TcpClient.Client.RemoteEndPoint.ToString();
                        this.networkStream = tcpClient.TcpClient.GetStream();
                        // Only a positive ReceiveTimeout changes the stream's read timeout.
                        if (netServer.ReceiveTimeout > 0)
                            this.networkStream.ReadTimeout = netServer.ReceiveTimeout;
                    }
                    bool nline = this.IsOnline(tcpClient.TcpClient);
                    if (tcpClient.TcpClient.Connected & nline)
                    {
                        // Started before the write, with the NetCallback as state, so the reply
                        // lands in this caller's buffer.
                        pendingRead = this.networkStream.BeginRead(netCallback.buffer, 0, netCallback.buffer.Length, new AsyncCallback(this.ReceiveCallback), netCallback);                        
                        tcpClient.resultData = null;//设置初始参数
                        tcpClient.data = null;
                        this.networkStream.Write(data, 0, data.Length);//一定要传入命令给设备

                    }
                    // A link that failed the online check is disposed, and the command was not
                    // written.
                    if (!nline)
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
                // Failures in Connect, IOControl or Write dispose the link and are logged; the
                // caller sees no exception.
                if (tcpClient != null)
                {
                    tcpClient.Dispose();
                }
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Error);
            }
        }

        #region 返回值处理
        /// <summary>
        /// Runs when the read completes, under the same lock. A zero-byte read, an offline link or
        /// an exception disposes the connection.
        /// </summary>
        void ReceiveCallback(IAsyncResult iAsyncResult)//客户端接收服务器的返回值时只需获取一次，此处是获取大面的值
        {
            try
            {
                lock (lockTCPClient)
                {
                    if (iAsyncResult == null || iAsyncResult.AsyncState == null || this.networkStream == null || this.tcpClient == null || tcpClient.TcpClient == null)
                    {
                        return;
                    }
                    NetWork.NetCallback<T> netCallback = (NetWork.NetCallback<T>)iAsyncResult.AsyncState;
                    if (netCallback == null)
                        return;
                    try
                    {
                        if (tcpClient.TcpClient.Connected && IsOnline(tcpClient.TcpClient))
                        {
                            byte[] data = new byte[networkStream.EndRead(iAsyncResult)];
                            if (data.Count() > 0)
                            {
                                // Only the bytes this read delivered are copied, and they replace
                                // netCallback.data rather than being appended.
                                Array.Copy(netCallback.buffer, data, data.Length);
                                netCallback.data = data;

                                if (NetComplete != null)
                                {
                                    // BeginInvoke runs the handler on a pool thread. The handler
                                    // keeps its reference to the array, so clearing
                                    // netCallback.data afterwards does not affect it.
                                    NetComplete.BeginInvoke(null, netCallback, netCallback.data, null, null);
                                }
                                netCallback.data = null;
                            }
                            else
                            {
                                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(new Exception("服务器链接中断"), MIMETIA.Interface.Log.Log.LogType.System);

                                tcpClient.Dispose();
                            }
                        }
                        else
                        {
                            MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(new Exception("ERROR  返回值是异常,可能链接中断"), MIMETIA.Interface.Log.Log.LogType.System);
                            tcpClient.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Error);
                        tcpClient.Dispose();
                    }

                }

            }
            catch (Exception ex)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Three Int32s in machine byte order at offsets 0, 4 and 8, holding the on/off flag, the
        /// idle time and the probe interval in milliseconds, as IOControlCode.KeepAliveValues
        /// expects.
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
        public bool IsOnline(TcpClient c)
        {
            // Poll waits up to 100 microseconds; readable with nothing available means the peer
            // closed, which gives false, as do null input or any exception.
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
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Closes the wrapper and logs errors instead of throwing; the finalizer calls it too.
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
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Error);
            }
        }

        ~SubTCPClient()
        {
            this.Dispose();
        }
        #endregion
    }
}
