/*
 * Runs a TCP slave for one sub-device whose node values live in a named shared memory map. The
 * constructor sizes and opens the map, seeds or clears each node's slot, then starts listening on
 * the given port. Each accepted connection becomes a Net_TcpCode that gets the same subDevice and
 * view accessor, so all clients work on one shared memory region. Acceptor queues the next accept
 * after each connection, and both it and the disconnect handler prune dead clients from lstClient
 * before logging the client count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MIMETIA.FreePortComm.NodeView;
using System.IO.MemoryMappedFiles;
using LogEx;
using System.Security.AccessControl;

namespace MIMETIA.FreePortComm.NetWork
{
    internal class Net_TcpServer
    {
        Log LogWrite;
        /// <summary>
        /// 通讯
        /// </summary>
        TcpListener tcpsever = null;
        /// <summary>
        /// 从站配置
        /// </summary>
        SubDevice subDevice;

        /// <summary>
        /// Live client handlers. Entries whose socket is null or no longer connected are removed at
        /// each accept and at each disconnect notice.
        /// </summary>
        internal List<Net_TcpCode> lstClient = new List<Net_TcpCode>();
        /// <summary>
        /// View over the whole map, created in the constructor and passed to every client handler.
        /// It stays null if opening the map fails, and handlers then receive null.
        /// </summary>
        MemoryMappedViewAccessor accessor;

        int Position = 0;
        int FileSize = 0;

        MemoryMappedFile memoryFile = null;
        FileStream fs = null;
        MemoryMappedFileSecurity security = new MemoryMappedFileSecurity();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="subDevice"></param>
        /// <param name="Port"></param>
        public Net_TcpServer(SubDevice subDevice, string FilePath, int Port = 9999)
        {
            LogWrite = new Log("Slave_Tcp");
            try
            {
                this.subDevice = subDevice;
                try
                {
                    // Grants full control on the map to the "everyone" account. A failure here is
                    // logged and does not stop setup.
                    AccessRule<MemoryMappedFileRights> accessRule = new AccessRule<MemoryMappedFileRights>("everyone", MemoryMappedFileRights.FullControl, AccessControlType.Allow);
                    security.AddAccessRule(accessRule);
                }
                catch (Exception e)
                {
                    // Mono 不能映射 "everyone" 账户（IdentityNotMappedException），记录后照常建共享内存和监听
                    LogWrite.WriteErrorLog(e, Log.LogType.Error);
                }
                // Without a device or a node list no map is created, but the listener below still
                // starts.
                if (this.subDevice != null && this.subDevice.Items != null)
                {
                    // Map name joins device Name, DeviceNo and Port, so Name "Pump", DeviceNo 2
                    // and Port 502 give "Pump2502". Any process opening that name shares the same
                    // memory.
                    var MapName = $"{subDevice.Name}{subDevice.DeviceNo}{subDevice.Port}";
                    ArrayList list = new ArrayList();
                    list.Add(MapName);
                    LogWrite.WriteReadmeLog(list, Log.LogType.Info, this.subDevice.Name + subDevice.DeviceNo);

                    // Size is the highest node offset plus two bytes for a register value. Nodes
                    // at 0, 4 and 10 give 12 bytes, and a register at 10 uses bytes 10 and 11. An
                    // empty Items makes Max throw; the outer catch logs it and the listener is
                    // then not started.
                    FileSize = this.subDevice.Items.Max(np => np.Position) + 2;
                    try
                    {
                        // 打开现有共享内存文件或创建新的文件
                        memoryFile = MemoryMappedFile.CreateOrOpen(MapName, FileSize);

                        accessor = memoryFile.CreateViewAccessor();
                        list = new ArrayList();
                        list.Add("创建 " + MapName);
                        LogWrite.WriteReadmeLog(list, Log.LogType.Info, this.subDevice.Name + subDevice.DeviceNo);

                        if (accessor != null)
                        {
                            // If the map already existed, its bytes survive from earlier use.
                            // Holding nodes take the stored value and write it back, and all other
                            // nodes are reset to zero.
                            foreach (var node in this.subDevice.Items)
                            {
                                // Coils use one bool byte at Position; registers use two raw bytes
                                // there.
                                if (node.MdSoft == MdSoftEnum.Coil || node.MdSoft == MdSoftEnum.InputCoil)
                                {
                                    Boolean v = false;
                                    accessor.Read(node.Position, out v);
                                    if (node.Holding)
                                    {
                                        node.Value = v;
                                        accessor.Write(node.Position, v);
                                    }
                                    else
                                    {
                                        Boolean f = false;
                                        accessor.Write(node.Position, f);
                                    }
                                }
                                else if (node.MdSoft == MdSoftEnum.InputRegsiter || node.MdSoft == MdSoftEnum.HoldingRegsiter)
                                {
                                    byte[] v = new byte[2];
                                    accessor.ReadArray(node.Position, v, 0, 2);
                                    if (node.Holding)
                                    {
                                        node.Value = v;
                                        accessor.WriteArray(node.Position, v, 0, 2);
                                    }
                                    else
                                    {
                                        byte[] f = new byte[2];
                                        accessor.WriteArray(node.Position, f, 0, 2);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogWrite.WriteErrorLog(e, Log.LogType.Error);
                    }
                }
                tcpsever = new TcpListener(IPAddress.Any, Port);
                tcpsever.Start();
                // Only the first accept is queued here; Acceptor queues each later one.
                tcpsever.BeginAcceptTcpClient(Acceptor, tcpsever);
            }
            catch (Exception e)
            {
                LogWrite.WriteErrorLog(e, Log.LogType.Error);
            }
        }
        /// <summary>
        /// new  连接
        /// </summary>
        /// <param name="o"></param>
        void Acceptor(IAsyncResult o)
        {
            TcpListener listener = o.AsyncState as TcpListener;
            bool rearmed = false;
            try
            {
                //清空连接失败
                lstClient.RemoveAll(c => c.TcpClient == null || !c.TcpClient.Client.Connected);
                // Each handler gets the shared accessor rather than a view of its own.
                Net_TcpCode newClient = new Net_TcpCode(subDevice, accessor);
                newClient.TcpClient = listener.EndAcceptTcpClient(o);
                newClient.RemoteIP = newClient.TcpClient.Client.RemoteEndPoint.ToString().Split(':')[0];
                // The count leaves out the new client, so up to eleven connections per address are
                // kept. The twelfth is closed at once and never added.
                if (lstClient.Count(rp => rp.RemoteIP == newClient.RemoteIP) > 10)
                {
                    newClient.TcpClient.Close();
                }
                else
                {
                    lstClient.Add(newClient);
                    newClient.NetDisConnect += NewClient_NetDisConnect;
                    newClient.LocalEndPoint = newClient.TcpClient.Client.LocalEndPoint.ToString().Split('.', ':');
                    newClient.RemoteEndPoint = newClient.TcpClient.Client.RemoteEndPoint.ToString().Split('.', ':');
                    newClient.RemoteIP = newClient.TcpClient.Client.RemoteEndPoint.ToString().Split(':')[0];
                    newClient.ActionRun();
                }
                // The next accept is queued only after this connection is handled. If anything
                // throws before this point, the catch queues it instead.
                listener.BeginAcceptTcpClient(Acceptor, listener);
                // Marks the accept as queued, so a failure in the logging below does not queue a
                // second one.
                rearmed = true;

                ArrayList list = new ArrayList();
                list.Add($"connect ->Count{lstClient.Count},client:{String.Join(",", lstClient.Select(c => c.RemoteIP))}");
                LogWrite.WriteReadmeLog(list, Log.LogType.Info, "ClientCount");
            }
            catch (ObjectDisposedException oe)
            {
                LogWrite.WriteErrorLog(oe, Log.LogType.Error);
                // A disposed listener is re-armed too. If BeginAcceptTcpClient then throws, Rearm
                // logs it and accepting stops.
                if (!rearmed) Rearm(listener);
            }
            catch (Exception e)
            {
                LogWrite.WriteErrorLog(e, Log.LogType.Error);
                if (!rearmed) Rearm(listener);
            }
        }

        /// <summary>
        /// Queues the next accept from a catch path. Its own failure is only logged, since nothing
        /// else would queue another accept.
        /// </summary>
        private void Rearm(TcpListener listener)
        {
            try
            {
                listener.BeginAcceptTcpClient(Acceptor, listener);
            }
            catch (Exception e)
            {
                LogWrite.WriteErrorLog(e, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Client断开通知
        /// </summary>
        private void NewClient_NetDisConnect()
        {
            try
            {
                //清空连接失败
                lstClient.RemoveAll(c => c.TcpClient == null || !c.TcpClient.Client.Connected);

                ArrayList list = new ArrayList();
                list.Add($"DisConnect ->Count{lstClient.Count},client:{String.Join(",", lstClient.Select(c => c.RemoteIP))}");
                LogWrite.WriteReadmeLog(list, Log.LogType.Info, "ClientCount");
            }
            catch (Exception e)
            {
                LogWrite.WriteErrorLog(e, Log.LogType.Error);
            }
        }
    }
}
