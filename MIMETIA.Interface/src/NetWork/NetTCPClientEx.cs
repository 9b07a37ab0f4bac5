/*
 * Sends commands over one lazily opened TCP connection and reads replies by polling the stream on
 * a pool thread. Send takes a lock, connects when needed, discards bytes already waiting and
 * writes the command. When Receive is true it then starts SendWaitOne through the AsyncOperation
 * delegate, with SendFinishedCallback as its completion; SendWaitOne runs after Send has left the
 * lock. SendWaitOne polls every ScanRate ms until data arrives or ReceiveTimeout is used up, then
 * keeps reading for as long as more data arrives. SendFinishedCallback then raises NetComplete
 * with either the reply or an error flag. TimeOutTimes counts consecutive timeouts across calls
 * and drops the link once it passes five.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using MIMETIA.Interface.Log;

namespace MIMETIA.Interface.NetWork
{
    public class NetTCPClientEx<T> : IDisposable
    {
        #region 字段属性
        /// <summary>
        /// Wrapper created on the first Send; SendWaitOne uses its Name and LinkEndPoint in timeout
        /// logs and disposes it after repeated timeouts.
        /// </summary>
        public TCPClient tcpClient;
        /// <summary>
        /// Set when Send opens a connection, then read by both Send and SendWaitOne.
        /// </summary>
        private NetworkStream networkStream;
        private object lockTCPClient = new object();
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// Consecutive timeouts: any reply resets it to 0, and the sixth timeout in a row disposes
        /// the link.
        /// </summary>
        private int TimeOutTimes { get; set; } = 0;
        #endregion
        public NetTCPClientEx()
        {
        }

        /// <summary>
        /// Signature of SendWaitOne so it can be run through BeginInvoke; Send passes null as the
        /// last argument.
        /// </summary>
        private delegate NetCallback<T> AsyncOperation(NetCallback<T> netCallback, int ReceiveTimeout, byte[] data, int ScanRate, IAsyncResult result);
        #region 事件委托
        /// <summary>
        /// On success handlers get the NetCallback, the reply and the sent bytes with Error false;
        /// on failure they get only the sent bytes, with Error true.
        /// </summary>
        public delegate void NetRespondHandler(object sender, NetCallback<T> netCallback, byte[] data, byte[] SendData, bool Error);
        public event NetRespondHandler NetComplete;
        public delegate void DountdownEventArgs(string NetName, bool result);
        public event DountdownEventArgs TimeElapsedComplete;
        #endregion
        #region 方法
        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="netServer">设施属性</param> 
        /// <param name="data">数据</param>
        /// <returns>返回值</returns>
        public void Send(NetServer netServer, NetCallback<T> netCallback, byte[] data, int ScanRate = 30, bool Receive = true)
        {
            try
            {
                // Cleared before the lock is taken; it is set back by SendFinishedCallback, or at
                // once when the link is not connected, Receive is false or Send throws.
                Enabled = false;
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
                    // Only Connected decides whether to connect; no IsOnline check is made here.
                    if (!tcpClient.TcpClient.Connected)
                    {
                        tcpClient.TcpClient.Connect(netServer.RemoteIP, netServer.RemotePort);
                        tcpClient.TcpClient.Client.IOControl(IOControlCode.KeepAliveValues, this.KeepAlive(1, 3000, 1000), null);
                        tcpClient.ipLocalEndPoint = (IPEndPoint)tcpClient.TcpClient.Client.LocalEndPoint;
                        tcpClient.Name = tcpClient.ipLocalEndPoint.Port + "->" + tcpClient.TcpClient.Client.RemoteEndPoint.ToString();
                        // The remote address with dots and colons turned into underscores, used to
                        // name the timeout log.
                        tcpClient.LinkEndPoint = tcpClient.TcpClient.Client.RemoteEndPoint.ToString().Replace(".", "_").Replace(":", "_");
                        this.networkStream = tcpClient.TcpClient.GetStream();
                        if (netServer.ReceiveTimeout > 0)
                            this.networkStream.ReadTimeout = netServer.ReceiveTimeout;
                    }
                    if (tcpClient.TcpClient.Connected)
                    {
                        tcpClient.resultData = null;//设置初始参数
                        tcpClient.data = null;
                        // Bytes of a reply that came after its timeout are read off first, so
                        // they are not taken as the answer to this command.
                        if (networkStream.DataAvailable)
                        {
                            // A single read discards at most 8192 bytes; anything beyond that
                            // stays in the stream.
                            networkStream.Read(new byte[8192], 0, 8192);
                        }
                        networkStream.Write(data, 0, data.Length);
                        if (Receive)
                        {
                            // The delegate runs SendWaitOne on a pool thread; SendFinishedCallback
                            // gets the delegate back through AsyncResult to end it.
                            AsyncOperation ao = new AsyncOperation(this.SendWaitOne);//定义委托
                            IAsyncResult ar = ao.BeginInvoke(netCallback, netServer.ReceiveTimeout, data, ScanRate, null, SendFinishedCallback, null);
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
            }
            catch (Exception ex)
            {
                Enabled = true;
                if (tcpClient != null)
                {
                    tcpClient.Dispose();
                }
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Returns the same NetCallback with reslut set. SendData is filled first, so a failed
        /// exchange still reports what was sent.
        /// </summary>
        private NetCallback<T> SendWaitOne(NetCallback<T> netCallback, int ReceiveTimeout, byte[] data, int ScanRate, IAsyncResult result)
        {
            try
            {
                int Count = 0;//尝试次数统计
                int ReadLen = 0;//接受数据  

                byte[] bufef = new byte[8192];
                List<byte> ByteList = new List<byte>();
                netCallback.SendData = data;
                // Waits ScanRate ms before the first check, then one more ScanRate after each
                // empty check while Count * ScanRate stays below ReceiveTimeout. With
                // ReceiveTimeout 100 and ScanRate 30, checks run at Count 0 to 3 and the wait ends
                // after 150 ms. With ReceiveTimeout 0 no check runs and the call counts as a
                // timeout.
                Thread.Sleep(ScanRate);
                // With ScanRate 0 and a positive ReceiveTimeout the condition stays true until
                // data arrives.
                while (Count * ScanRate < ReceiveTimeout && ReadLen == 0)
                {
                    if (networkStream.DataAvailable)
                    {
                        ReadLen = networkStream.Read(bufef, 0, bufef.Length);
                        break;
                    }
                    else
                    {
                        ++Count;
                        if (Count != 0)
                        {
                            Thread.Sleep(ScanRate);
                        }
                    }

                }
                // The first read ends the wait. The loop below keeps reading while more bytes
                // appear within ScanRate ms of the last read, so a reply split across packets is
                // joined in ByteList.
                if (ReadLen > 0)
                {
                    byte[] w = new byte[ReadLen];

                    Array.Copy(bufef, w, w.Length);
                    ByteList.AddRange(w);
                    Thread.Sleep(ScanRate);
                    while (networkStream.DataAvailable)
                    {
                        ReadLen = networkStream.Read(bufef, 0, bufef.Length);
                        if (ReadLen > 0)
                        {
                            w = new byte[ReadLen];
                            Array.Copy(bufef, w, w.Length);
                            ByteList.AddRange(w);
                        }
                        Thread.Sleep(ScanRate);
                    }
                    netCallback.data = ByteList.ToArray();
                    TimeOutTimes = 0;
                    netCallback.reslut = true;
                    return netCallback;
                }
                else
                {
                    // Each timeout writes the link name and the running count to a log named after
                    // LinkEndPoint with a _TimeOut suffix.
                    TimeOutTimes++;
                    ArrayList list = new ArrayList();
                    list.Add($"Error{tcpClient.Name},TimeOutTimes{TimeOutTimes}");
                    Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, tcpClient.LinkEndPoint + "_TimeOut");
                    if (TimeOutTimes > 5)
                    {
                        ArrayList collectMsgs = new ArrayList();
                        collectMsgs.Add($"关闭连接{tcpClient.Name}");
                        Log.Log.GetIns().WriteReadmeLog(collectMsgs, Log.Log.LogType.System, tcpClient.LinkEndPoint + "_TimeOut");
                        if (tcpClient != null)
                        {
                            tcpClient.Dispose();
                        }
                    }
                    netCallback.reslut = false;
                    return netCallback;
                }

            }
            catch (Exception ex)
            {
                // Any exception, such as a Read on a stream closed by Dispose, gives reslut false.
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(ex, MIMETIA.Interface.Log.Log.LogType.Error);
                netCallback.reslut = false;
                return netCallback;
            }

            finally
            {

            }
        }
        /// <summary>
        /// Runs on the pool thread when SendWaitOne finishes and gets its result through EndInvoke.
        /// NetComplete is invoked synchronously here. Enabled goes back to true in finally, even
        /// when a handler throws.
        /// </summary>
        private void SendFinishedCallback(IAsyncResult ar)
        {
            try
            {
                //获取委托对象    
                AsyncResult result = (AsyncResult)ar;
                AsyncOperation ao = (AsyncOperation)result.AsyncDelegate;
                NetCallback<T> netCallback = ao.EndInvoke(ar);
                if (NetComplete != null)
                {
                    if (netCallback.reslut)
                    {
                        NetComplete(null, netCallback, netCallback.data, netCallback.SendData, false);
                    }
                    else
                    {
                        NetComplete(null, null, null, netCallback.SendData, true);
                    }
                }
            }
            catch (Exception e)
            {
                MIMETIA.Interface.Log.Log.GetIns().WriteErrorLog(e, Log.Log.LogType.Error);
            }
            finally
            {
                Enabled = true;
            }
        }
        /// <summary>
        /// Same KeepAliveValues layout as the other clients: the on/off flag, the idle time and the
        /// probe interval as Int32s at offsets 0, 4 and 8.
        /// </summary>
        private byte[] KeepAlive(int onOff, int keepAliveTime, int keepAliveInterval)
        {
            byte[] buffer = new byte[12];
            BitConverter.GetBytes(onOff).CopyTo(buffer, 0);
            BitConverter.GetBytes(keepAliveTime).CopyTo(buffer, 4);
            BitConverter.GetBytes(keepAliveInterval).CopyTo(buffer, 8);
            return buffer;
        }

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
                    bool part1 = c.Client.Poll(1000, SelectMode.SelectRead);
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

        ~NetTCPClientEx()
        {
            this.Dispose();
        }
        #endregion
    }
}
