/*
 * Wraps one OPC UA client session to a configured server. It connects, watches keep-alives,
 * reconnects, and browses the server's address space into an OpcuaNode tree. Create is the usual
 * entry point: it serializes attempts on a semaphore shared by all instances, connects through
 * ConnectAsync with security requested, and after a failure retries itself every 10 seconds until
 * it succeeds or Dispose runs. Once connected, Session_KeepAlive hands a failing session to a
 * SessionReconnectHandler, and Server_ReconnectComplete adopts the session that handler ends with.
 * Many methods log exceptions through the shared Log instance instead of throwing them.
 */
using Opc.Ua.Client;
using Opc.Ua.Reference.Client.Config.RealTimeConfig;
using Opc.Ua.Reference.Client.Device;
using Opc.Ua.Reference.Client.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Opc.Ua.Reference.Client.Event.ReceiveEvent;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// The connect, keep-alive, reconnect and disconnect paths all replace or clear m_session and
    /// m_reconnectHandler, so any code reading those fields must expect them to change or become
    /// null between calls.
    /// </summary>
    public class OpcuaSession : IOpcuaSession, IDisposable
    {
        /// <summary>
        /// Signature of SessionKeepAlive; the keep-alive handler raises it only after a good
        /// keep-alive, so listeners receive true.
        /// </summary>
        public delegate void KeepAliveStatusArgs(bool Status);
        public event KeepAliveStatusArgs SessionKeepAlive;

        /// <summary>
        /// The default session timeout.
        /// </summary>
        public static readonly uint DefaultSessionTimeout = 30000;

        /// <summary>
        /// The default period for reconnect attempts.
        /// </summary>
        public static readonly int DefaultReconnectPeriod = 10;

        /// <summary>
        /// The default discover timeout.
        /// </summary>
        public static readonly int DefaultDiscoverTimeout = 30000;

        /// <summary>
        /// Its config member supplies the application configuration for endpoint setup and
        /// Session.Create, and its ApplicationName becomes the session name when SessionName is
        /// empty.
        /// </summary>
        public OpcuaConfig opcuaConfig { get; }

        /// <summary>
        /// Its url is the address Create connects to, and Connect falls back to it when no URL is
        /// passed.
        /// </summary>
        public Device.Server server { get; }

        /// <summary>
        /// Prefixed to every log line written by this class and passed to Session.Create; when
        /// empty, the application name is used instead.
        /// </summary>
        public string SessionName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the domain check is disabled for a connection.
        /// </summary>
        public bool DisableDomainCheck { get; set; } = false;

        /// <summary>
        /// Passed unchanged to Session.Create on every connect, so it must be set before connecting
        /// to take effect.
        /// </summary>
        public IUserIdentity UserIdentity { get; set; }

        /// <summary>
        /// Gets or sets the preferred locales.
        /// </summary>
        /// <value>The preferred locales.</value>
        public string[] PreferredLocales { get; set; }

        /// <summary>
        /// Returns the public m_session field; it is null before the first connect and after
        /// InternalDisconnect.
        /// </summary>
        public Session Session { get { return m_session; } }

        /// <summary>
        /// Raised by DoConnectComplete after Create or ConnectSync succeeds; it is only ever raised
        /// with true.
        /// </summary>
        public event Opc.Ua.Reference.Client.Event.ReceiveEvent.SessionEventArgs ConnectComplete;

        /// <summary>
        /// Raised together with ConnectComplete, but it also passes this session as the sender.
        /// </summary>
        public event Opc.Ua.Reference.Client.Event.ReceiveEvent.SessionConnectCompleteEventArgs ConnectCompleteEx;

        /// <summary>
        /// Gets or sets the reconnect period.
        /// </summary>
        /// <value>The reconnect period.</value>
        public int ReconnectPeriod { get; set; } = DefaultReconnectPeriod;

        /// <summary>
        /// Only ConnectSync passes this to CoreClientUtils.SelectEndpoint; Connect runs its own
        /// discovery without it.
        /// </summary>
        public int DiscoverTimeout { get; set; } = DefaultDiscoverTimeout;

        /// <summary>
        /// Gate for Create: it starts true and becomes false after the first successful Create and
        /// in Dispose, so later calls and pending retries then do nothing.
        /// </summary>
        private bool IsConnect { get; set; } = true;

        /// <summary>
        /// Static, so a single semaphore guards Create across all OpcuaSession instances; the
        /// keep-alive handler takes it too, so starting a reconnect waits for any Create in
        /// progress.
        /// </summary>
        private static System.Threading.SemaphoreSlim _mutexlockConnection = new System.Threading.SemaphoreSlim(1);

        /// <summary>
        /// Non-null only while a reconnect is running. Session_KeepAlive checks it to avoid
        /// starting a second reconnect, and Server_ReconnectComplete ignores callbacks from any
        /// other handler.
        /// </summary>
        private SessionReconnectHandler m_reconnectHandler;

        /// <summary>
        /// Set by Connect, ConnectSync and Server_ReconnectComplete, and cleared by
        /// InternalDisconnect.
        /// </summary>
        public Session m_session;
        /// <summary>
        /// Reference types followed when browsing; ExpandNode builds one BrowseDescription per
        /// entry, and only HierarchicalReferences is set, with subtypes included.
        /// </summary>
        private NodeId[] m_referenceTypeIds;
        /// <summary>
        /// Starting node for BrowseNode and the default browse origin in ExpandNode.
        /// </summary>
        private NodeId m_rootId;
        /// <summary>
        /// Used whenever a connect is called with sessionTimeout 0.
        /// </summary>
        private uint m_sessionTimeout = DefaultSessionTimeout;

        /// <summary>
        /// OpcuaSession构造
        /// </summary>
        /// <param name="opcuaConfig">OPC UA客户端配置</param>
        /// <param name="server">OPC服务端点</param>
        /// <param name="SessionName">会话标识名称</param>
        public OpcuaSession(IOpcuaConfig opcuaConfig, Opc.Ua.Reference.Client.Device.Server server, string SessionName = "")
        {
            // An exception here is logged rather than thrown. Any field assigned after the failing
            // statement stays unset, and m_sessionTimeout keeps its 30000 default.
            try
            {
                this.SessionName = SessionName;
                m_rootId = Opc.Ua.ObjectIds.ObjectsFolder;
                m_referenceTypeIds = new NodeId[] { ReferenceTypeIds.HierarchicalReferences };
                // The cast throws if the argument is a different IOpcuaConfig; in that case
                // opcuaConfig and server both stay null and only the log records the failure.
                this.opcuaConfig = (OpcuaConfig)opcuaConfig;
                this.server = server;
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// OpcuaSession构造
        /// </summary>
        /// <param name="opcuaConfig">OPC UA客户端配置</param>
        /// <param name="server">OPC服务端点</param>
        /// <param name="sessionTimeout">会话超时时间</param>
        public OpcuaSession(OpcuaConfig opcuaConfig, Device.Server server, uint sessionTimeout)
        {
            try
            {
                m_rootId = Opc.Ua.ObjectIds.ObjectsFolder;
                m_referenceTypeIds = new NodeId[] { ReferenceTypeIds.HierarchicalReferences };
                // Zero means "use the default": 0 becomes 30000, while 60000 is kept as 60000.
                m_sessionTimeout = sessionTimeout == 0 ? DefaultSessionTimeout : sessionTimeout;
                this.opcuaConfig = opcuaConfig;
                this.server = server;
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        public bool GetConnected()
        {
            try
            {
                // Before any connect Session is null, so the resulting NullReferenceException
                // lands in the catch and yields false.
                return Session.Connected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public OpcuaNode BrowseNode()
        {
            // If the cache returns null for the Objects folder, BrowseNodeId returns null and
            // nothing is browsed.
            var d = m_session.NodeCache.Find(m_rootId);

            return BrowseNodeId(d);
        }

        /// <summary>
        /// 浏览指定节点的下一级节点
        /// </summary>
        /// <param name="node"> 指定的节点</param>
        /// <returns>节点集合</returns>
        public OpcuaNode BrowseNodeId(INode node)
        {
            // A null node yields a null result with no server calls.
            OpcuaNode OPCuaNode = null;
            if (node != null)
            {
                ReferenceDescription reference = new ReferenceDescription();
                reference.NodeId = node.NodeId;
                reference.NodeClass = node.NodeClass;
                reference.BrowseName = node.BrowseName;
                reference.DisplayName = node.DisplayName;
                reference.TypeDefinition = node.TypeDefinitionId;
                // The root entry is built from the INode's attributes. The ReferenceDescription is
                // kept so that ExpandNode browses from its NodeId.
                OPCuaNode = new OpcuaNode();
                OPCuaNode.OpcuaNodes = new List<OpcuaNode>();
                OPCuaNode.NodeClass = reference.NodeClass;
                OPCuaNode.NodeId = reference.NodeId;
                OPCuaNode.BrowseName = reference.BrowseName;
                OPCuaNode.DisplayName = reference.DisplayName;
                OPCuaNode.NodeIdEx = reference.NodeId.ToString();
                OPCuaNode.BrowseNameEx = reference.BrowseName.ToString();
                OPCuaNode.DisplayNameEx = reference.DisplayName.ToString();
                OPCuaNode.Reference = reference;
                // Fills OpcuaNodes depth-first with synchronous Browse calls, so the whole tree is
                // built before this method returns.
                ExpandNode(reference, OPCuaNode);
            }
            return OPCuaNode;
        }

        /// <summary>
        /// Browses the forward children of reference.NodeId, adds each one under opcuaNode, and
        /// recurses into every child that is not a Variable. Each level catches its own exceptions,
        /// so a failure ends only the expansion of the node where it occurred; the caller's level
        /// goes on with its remaining children.
        /// </summary>
        private void ExpandNode(ReferenceDescription reference, OpcuaNode opcuaNode)
        {
            try
            {
                BrowseDescriptionCollection nodesToBrowse = new BrowseDescriptionCollection();
                //从根节点开始遍历
                for (int ii = 0; ii < m_referenceTypeIds.Length; ii++)
                {
                    BrowseDescription nodeToBrowse = new BrowseDescription();
                    nodeToBrowse.NodeId = m_rootId;                                                                                   //Objects 文件夹
                    nodeToBrowse.BrowseDirection = BrowseDirection.Forward;                                                           //正向引用
                    nodeToBrowse.ReferenceTypeId = m_referenceTypeIds[ii];                                                            //引用类型：通过层次引用(其它的引用类型有：HasProperty，HasType，Organises等等)
                    nodeToBrowse.IncludeSubtypes = true;                                                                              //返回子类型
                    nodeToBrowse.NodeClassMask = 0;                                                                                   //返回所有类型的节点
                    nodeToBrowse.ResultMask = (uint)BrowseResultMask.All;                                                             //返回全部信息

                    if (reference != null)
                    {
                        // Both callers pass a non-null reference, so the browse starts from its
                        // node rather than m_rootId; the explicit cast turns the ExpandedNodeId
                        // into a NodeId.
                        nodeToBrowse.NodeId = (NodeId)reference.NodeId;
                    }
                    nodesToBrowse.Add(nodeToBrowse);
                }
                // 遍历子节点
                ReferenceDescriptionCollection children = BrowseReferences(nodesToBrowse, false);
                // Each child is added to the parent's list before recursing, so an exception
                // deeper down still leaves the nodes gathered so far in the tree.
                for (int jj = 0; children != null && jj < children.Count; jj++)
                {
                    OpcuaNode item = new OpcuaNode();
                    item.OpcuaNodes = new List<OpcuaNode>();
                    item.NodeClass = children[jj].NodeClass;
                    item.BrowseName = children[jj].BrowseName;
                    item.DisplayName = children[jj].DisplayName;
                    item.NodeId = children[jj].NodeId;
                    item.BrowseNameEx = children[jj].BrowseName.ToString();
                    item.DisplayNameEx = children[jj].DisplayName.ToString();
                    item.NodeIdEx = children[jj].NodeId.ToString();
                    item.Reference = children[jj];
                    opcuaNode.OpcuaNodes.Add(item);

                    // Variables are leaves: their attributes are read but their children are never
                    // browsed.
                    if (item.NodeClass == NodeClass.Variable)
                    {
                        ReadAttributes((NodeId)item.NodeId);
                    }
                    else
                    {
                        ExpandNode(children[jj], item);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 浏览一组节点 的下一级节点
        /// </summary>
        /// <param name="nodesToBrowse">需要浏览的节点</param>
        /// <param name="throwOnError">在浏览时出现错误时是否引发异常</param>
        /// <returns>节点集合</returns>
        private ReferenceDescriptionCollection BrowseReferences(BrowseDescriptionCollection nodesToBrowse, bool throwOnError)
        {
            // Each pass of the outer loop makes one Browse call. Operations that fail with
            // BadNoContinuationPoints are queued in unprocessedOperations and retried as the next
            // pass's input, so the loop ends on the first pass that queues nothing.
            ReferenceDescriptionCollection references = new ReferenceDescriptionCollection();
            BrowseDescriptionCollection unprocessedOperations = new BrowseDescriptionCollection();
            while (nodesToBrowse.Count > 0)
            {
                BrowseResultCollection results = null;
                DiagnosticInfoCollection diagnosticInfos = null;
                // A null view and a maxReferencesToReturn of 0 ask for every reference with no
                // client-side limit per node.
                Session.Browse(null, null, 0, nodesToBrowse, out results, out diagnosticInfos);

                // ValidateResponse throws when the result count differs from the request count;
                // that check is what makes indexing results[i] by the request index valid below.
                ClientBase.ValidateResponse(results, nodesToBrowse);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToBrowse);

                ByteStringCollection continuationPoints = new ByteStringCollection();

                for (int i = 0; i < nodesToBrowse.Count; i++)
                {
                    //错误的操作
                    if (StatusCode.IsBad(results[i].StatusCode))
                    {
                        //操作"需要后续操作，在下一个调用中继续"，则把该操作记录下来
                        if (results[i].StatusCode == StatusCodes.BadNoContinuationPoints)
                        {
                            unprocessedOperations.Add(nodesToBrowse[i]);
                        }
                        // Any other bad status drops that node without an error.
                        continue;
                    }
                    //无子节点
                    if (results[i].References.Count == 0)
                    {
                        continue;
                    }
                    //有子节点
                    references.AddRange(results[i].References);
                    //如果有ContinuationPoints，则把它保存到下一次调用的集合中
                    if (results[i].ContinuationPoint != null)
                    {
                        continuationPoints.Add(results[i].ContinuationPoint);
                    }
                }
                ByteStringCollection revisedContinuationPoints = new ByteStringCollection();
                // Follows continuation points until the server stops returning them. Example: a
                // node with 2500 references and a server returning 1000 per call gives Browse with
                // 1000 plus a point, BrowseNext with 1000 plus a point, then BrowseNext with 500
                // and no point, which ends the loop.
                while (continuationPoints.Count > 0)
                {
                    // false asks for the next batch instead of releasing the continuation points.
                    Session.BrowseNext(null, false, continuationPoints, out results, out diagnosticInfos);
                    ClientBase.ValidateResponse(results, continuationPoints);
                    ClientBase.ValidateDiagnosticInfos(diagnosticInfos, continuationPoints);

                    for (int i = 0; i < continuationPoints.Count; i++)
                    {
                        if (StatusCode.IsBad(results[i].StatusCode))
                        {
                            continue;
                        }

                        if (results[i].References.Count == 0)
                        {
                            continue;
                        }

                        references.AddRange(results[i].References);

                        if (results[i].ContinuationPoint != null)
                        {
                            revisedContinuationPoints.Add(results[i].ContinuationPoint);
                        }
                    }
                    // Only the points returned in this round are followed next, which ends the
                    // loop once every node's references are exhausted.
                    continuationPoints = revisedContinuationPoints;
                    revisedContinuationPoints = new ByteStringCollection();
                }
                nodesToBrowse = unprocessedOperations;
                unprocessedOperations = new BrowseDescriptionCollection();
            }
            // A flat list holding the references of every browsed node; with the single reference
            // type, that is the children of one node.
            return references;
        }

        /// <summary>
        /// 读取指定节点的属性
        /// </summary>
        /// <param name="nodeId"> 需要读取的节点</param>
        private void ReadAttributes(NodeId nodeId)
        {
            try
            {
                // A null id returns at once without sending a request.
                if (NodeId.IsNull(nodeId))
                {
                    return;
                }
                ReadValueIdCollection attributesToRead = new ReadValueIdCollection();
                // Requests every attribute id the library defines in one Read call; ids that do
                // not apply to the node come back as BadAttributeIdInvalid.
                foreach (var attrId in Attributes.GetIdentifiers())
                {
                    ReadValueId attributeToRead = new ReadValueId();
                    attributeToRead.NodeId = nodeId;
                    attributeToRead.AttributeId = attrId;
                    attributesToRead.Add(attributeToRead);
                }
                DataValueCollection values = null;
                DiagnosticInfoCollection diagnosticInfos = null;
                // TimestampsToReturn.Neither requests only values and status codes.
                m_session.Read(
                    null,
                    0,
                    TimestampsToReturn.Neither,
                    attributesToRead,
                    out values,
                    out diagnosticInfos);
                ClientBase.ValidateResponse(values, attributesToRead);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, attributesToRead);

                for (int ii = 0; ii < values.Count; ii++)
                {
                    if (StatusCode.IsBad(values[ii].StatusCode))
                    {
                        if (values[ii].StatusCode == StatusCodes.BadAttributeIdInvalid)
                        {
                            continue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 使用用户配置连接服务器
        /// </summary>
        /// <param name="serverUrl">需要连接的OPC服务端点，默认为RealTime定义</param>
        /// <param name="useSecurity">连接时是否使用安全策略</param>
        /// <param name="sessionTimeout">连接时等待超时时间</param>
        /// <returns>返回连接会话存储</returns>
        public async Task<Session> ConnectAsync(string serverUrl = null, bool useSecurity = false, uint sessionTimeout = 0)
        {
            // Runs Connect on the thread pool. Task.Run unwraps the inner Task<Session>, so the
            // caller awaits the session itself and receives any exception Connect throws.
            return await Task.Run(() => Connect(serverUrl, useSecurity, sessionTimeout));
        }

        /// <summary>
        /// Closes any previous session first, so each call replaces the session rather than adding
        /// one. Failures in discovery or Session.Create are thrown to the caller.
        /// </summary>
        private async Task<Session> Connect(string serverUrl, bool useSecurity, uint sessionTimeout = 0)
        {
            // disconnect any existing session.
            InternalDisconnect();

            // A null serverUrl falls back to server.url, and a malformed address throws here.
            Uri uri = new Uri(serverUrl ?? server.url);
            DiscoveryClient client = DiscoveryClient.Create(uri);
            EndpointDescriptionCollection endpoints = client.GetEndpoints(null);
            // Without security, the first None endpoint is picked, otherwise the first endpoint of
            // any kind. Example: from [Sign, SignAndEncrypt] it picks Sign.
            EndpointDescription endpointDescription = endpoints.Where(s => s.SecurityMode == Opc.Ua.MessageSecurityMode.None).FirstOrDefault() ?? endpoints.FirstOrDefault();
            // With security asked for, the most secure endpoint is taken; a server with no secure endpoint keeps the unsecured one above.
            if (useSecurity)
                endpointDescription = endpoints.Where(s => s.SecurityMode != Opc.Ua.MessageSecurityMode.None).OrderByDescending(s => s.SecurityMode).FirstOrDefault() ?? endpointDescription;

            EndpointConfiguration endpointConfiguration = EndpointConfiguration.Create(opcuaConfig.config);
            ConfiguredEndpoint endpoint = new ConfiguredEndpoint(null, endpointDescription, endpointConfiguration);
            // false skips updating the endpoint before connecting, and the fourth argument keeps
            // the domain check on unless DisableDomainCheck is set.
            m_session = await Session.Create(
                opcuaConfig.config,
                endpoint,
                false,
                !DisableDomainCheck,
                string.IsNullOrEmpty(SessionName) ? opcuaConfig.config.ApplicationName : SessionName,
                sessionTimeout == 0 ? m_sessionTimeout : sessionTimeout,
                this.UserIdentity,
                PreferredLocales);
            // Subscribes after the session exists; InternalDisconnect removes this same handler
            // before closing.
            m_session.KeepAlive += Session_KeepAlive;

            // Raises no connect event itself; Create calls DoConnectComplete after ConnectAsync
            // returns.
            DoUpdateStatus(false, DateTime.Now, "Connected");
            return m_session;
        }

        /// <summary>
        /// Being async void, it returns to the caller at the first await, so the caller cannot
        /// await completion or catch exceptions from Session.Create. The endpoint comes from
        /// CoreClientUtils.SelectEndpoint, bounded by DiscoverTimeout.
        /// </summary>
        public async void ConnectSync(string serverUrl, bool useSecurity, uint sessionTimeout = 0)
        {
            // disconnect any existing session.
            InternalDisconnect();

            EndpointDescription endpointDescription = Opc.Ua.Client.CoreClientUtils.SelectEndpoint(serverUrl, useSecurity, DiscoverTimeout);
            // Without security, the chosen endpoint's mode and policy are overwritten to None,
            // whatever the server offered for it.
            if (!useSecurity)
            {
                endpointDescription.SecurityMode = Opc.Ua.MessageSecurityMode.None;
                endpointDescription.SecurityPolicyUri = "http://opcfoundation.org/UA/SecurityPolicy#None";
            }

            EndpointConfiguration endpointConfiguration = EndpointConfiguration.Create(opcuaConfig.config);
            ConfiguredEndpoint endpoint = new ConfiguredEndpoint(null, endpointDescription, endpointConfiguration);
            m_session = await Session.Create(
                opcuaConfig.config,
                endpoint,
                false,
                !DisableDomainCheck,
                string.IsNullOrEmpty(SessionName) ? opcuaConfig.config.ApplicationName : SessionName,
                sessionTimeout == 0 ? m_sessionTimeout : sessionTimeout,
                this.UserIdentity,
                PreferredLocales);
            m_session.KeepAlive += Session_KeepAlive;

            // Unlike Connect, this path raises ConnectComplete itself.
            DoConnectComplete(true);
            DoUpdateStatus(false, DateTime.Now, "Connected");
        }

        /// <summary>
        /// Handles a certificate validation error.
        /// </summary>
        private void CertificateValidator_CertificateValidation(CertificateValidator sender, CertificateValidationEventArgs e)
        {
        }

        /// <summary>
        /// Disconnects from the UA server.
        /// </summary>
        private void InternalDisconnect()
        {
            try
            {
                // After the handler is cleared, any later completion callback from it fails the
                // ReferenceEquals check in Server_ReconnectComplete and is ignored.
                if (m_reconnectHandler != null)
                {
                    m_reconnectHandler.Dispose();
                    m_reconnectHandler = null;
                }

                if (m_session != null)
                {
                    // Unhooked before Close, so keep-alive events from the closing session never
                    // reach Session_KeepAlive and cannot start a reconnect.
                    m_session.KeepAlive -= Session_KeepAlive;

                    // 100 is the close timeout in milliseconds.
                    m_session.Close(100);
                    m_session = null;
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 重连完成时触发的事件
        /// </summary>
        private void Server_ReconnectComplete(object sender, EventArgs e)
        {
            try
            {
                // ignore callbacks from discarded objects.
                if (!Object.ReferenceEquals(sender, m_reconnectHandler))
                {
                    return;
                }

                // Adopts the session the handler ended with, then disposes and clears the handler
                // so that a later bad keep-alive can start a new reconnect.
                m_session = m_reconnectHandler.Session;
                m_reconnectHandler.Dispose();
                m_reconnectHandler = null;

                // Only logs "Reconnected"; neither ConnectComplete nor ConnectCompleteEx is raised
                // after a reconnect.
                DoReconnectComplete(this, e);
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Logs every call, but raises both events only when state is true.
        /// </summary>
        private void DoConnectComplete(bool state)
        {
            System.Collections.ArrayList descList = new System.Collections.ArrayList();
            // Example: SessionName "Line1" with state true logs "Line1:DoConnectComplete:True".
            descList.Add(SessionName + ":" + "DoConnectComplete:" + state);
            Log.Log.GetIns().WriteReadmeLog(descList, Log.Log.LogType.Handshake, "DoUpdateStatus", null);
            if (state)
            {
                ConnectComplete?.Invoke(state); ConnectCompleteEx?.Invoke(this, state);
            }
        }

        private void DoReconnectComplete(object sender, EventArgs e)
        {
            System.Collections.ArrayList descList = new System.Collections.ArrayList();
            descList.Add(SessionName + ":" + "DoReconnectComplete:" + "true");
            Log.Log.GetIns().WriteReadmeLog(descList, Log.Log.LogType.Handshake, "DoUpdateStatus", null);

            DoUpdateStatus(false, System.DateTime.Now, "Reconnected");
        }

        private void DoKeepAliveComplete(object sender, EventArgs e)
        {

        }

        private void DoReconnectStarting(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// status is a composite format string filled from args. Example: SessionName "A", status
        /// "Connected", error false logs "A:Connected====Error:False"; a format error is logged
        /// instead.
        /// </summary>
        private void DoUpdateStatus(bool error, DateTime time, string status, params object[] args)
        {
            try
            {
                System.Collections.ArrayList descList = new System.Collections.ArrayList();
                descList.Add(SessionName + ":" + (string.Format(status, args) + "====Error:" + error));
                Log.Log.GetIns().WriteReadmeLog(descList, Log.Log.LogType.Handshake, "DoUpdateStatus", null);
            }
            catch (System.Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 创建与服务器的连接。
        /// </summary>
        public async void Create()
        {
            // Every attempt, including the delayed retries, waits here, so attempts from any
            // instance run one at a time.
            await _mutexlockConnection.WaitAsync();
            // create the client.
            try
            {
                if (IsConnect)
                {
                    // Security is requested, so the most secure endpoint is used when the server
                    // offers one.
                    await ConnectAsync(server.url, true);

                    // Cleared only after success, so a failed attempt leaves IsConnect true and
                    // the retry connects again.
                    IsConnect = false;
                    DoConnectComplete(true);
                }
            }
            catch (Exception)
            {
                // The finally block still releases the semaphore, well before the retry wakes ten
                // seconds later.
                Lianjie();
                return;
            }
            finally
            {
                _mutexlockConnection.Release();
            }
        }

        /// <summary>
        /// Starts a task that sleeps 10 seconds and then calls Create. Each failed Create schedules
        /// one such task, so retries form a chain that ends when a connect succeeds or Dispose
        /// clears IsConnect.
        /// </summary>
        private void Lianjie()
        {
            try
            {
                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                {
                    try
                    {
                        System.Threading.Thread.Sleep(10 * 1000);
                        Create();
                    }
                    catch
                    {

                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Handles a keep alive event from a session.
        /// </summary>
        private void Session_KeepAlive(Session session, KeepAliveEventArgs e)
        {
            try
            {
                // Ignores keep-alives from any session other than the current one, such as one
                // already replaced or closed.
                if (!Object.ReferenceEquals(session, m_session))
                {
                    return;
                }

                // start reconnect sequence on communication error.
                if (ServiceResult.IsBad(e.Status))
                {
                    // A ReconnectPeriod of 0 or less turns automatic reconnect off; the
                    // communication error is only logged.
                    if (ReconnectPeriod <= 0)
                    {
                        DoUpdateStatus(true, e.CurrentTime, "Communication Error ({0})", e.Status);
                        return;
                    }

                    // 保持连接状态丢失
                    DoUpdateStatus(true, e.CurrentTime, "Reconnecting in {0}s, Communication Error ({1})", this.ReconnectPeriod, e.Status);

                    // 重连手柄未Null则表示已经激活或为清理，禁止反复重连，所以为Null在重连 | 激活后清理
                    if (m_reconnectHandler == null)
                    {
                        // 开始重连状态机
                        DoReconnectStarting(this, e);

                        // A blocking wait on the keep-alive callback's thread; it waits for any
                        // Create running in any instance.
                        _mutexlockConnection.Wait();
                        // 尝试开启新的重连状态机
                        try
                        {
                            m_reconnectHandler = new SessionReconnectHandler();
                            // The period is given in seconds, so the default of 10 becomes 10000
                            // ms; Server_ReconnectComplete is called when the handler finishes.
                            m_reconnectHandler.BeginReconnect(m_session, this.ReconnectPeriod * 1000, Server_ReconnectComplete);
                        }
                        finally
                        {
                            //重连 | 激活后清理
                            _mutexlockConnection.Release();
                        }
                    }
                    // Every bad status returns at this point or earlier, so the code below runs
                    // only for good keep-alives.
                    return;
                }

                // 保持激活状态触发事件
                SessionKeepAlive?.Invoke(ServiceResult.IsBad(e.Status) ? false : true);
                DoKeepAliveComplete(this, e);
                // After a good keep-alive, if the first RealTimeDevice item's value is true, the
                // session is closed; no reconnect follows from here, because the closed session is
                // no longer hooked to this handler.
                if (RealTimeDevice.Items != null)
                {
                    if ((bool)RealTimeDevice.Items.FirstOrDefault().Value)
                    {
                        InternalDisconnect(); ;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 创建一个订阅组并置入服务器数据,订阅需要时删除
        /// </summary>
        /// <param name="Items">包含要订阅的信号集合成的列表，列表是用户指定的内容</param>
        /// <param name="GroupName">组名称认为是用户指定</param>
        public IOpcuaGroup CreateGroup(List<Device.Item> Items, string GroupName)
        {
            // The new group is bound to this session along with the caller's item list and name.
            IOpcuaGroup subscriptionGroup = new OpcuaGroup(this, Items, GroupName);
            return subscriptionGroup;
        }

        /// <summary>
        /// 根据Rt的组创建相同一个订阅组，用于两个采集系统分开订阅。
        /// </summary>
        /// <param name="group">从Rt定义文件获得组</param>
        public IOpcuaGroup CreateGroup(Group group)
        {
            // Copies the items and name from an Rt-defined group, so a second acquisition system
            // can subscribe to the same signals separately.
            IOpcuaGroup subscriptionGroup = new OpcuaGroup(this, group.Items, group.Name);
            return subscriptionGroup;
        }

        /// <summary>
        /// 创建一个订阅组实例
        /// </summary>
        public IOpcuaGroup CreateGroup()
        {
            // Created with a null item list and an empty name.
            IOpcuaGroup subscriptionGroup = new OpcuaGroup(this, null, "");
            return subscriptionGroup;
        }

        /// <summary>
        /// Calls ApplyChanges on each subscription in the current session, then logs the count; it
        /// does nothing when there is no session.
        /// </summary>
        private void SubscriptionApplyChanges()
        {
            // 对会话中的所有订阅应用更改
            if (m_session != null && m_session.Subscriptions != null)
            {
                System.Collections.ArrayList descList = new System.Collections.ArrayList();
                descList.Add("ApplyChanges Subscriptions:" + m_session.Subscriptions.Count());
                foreach (Opc.Ua.Client.Subscription subscription in m_session.Subscriptions)
                {
                    subscription.ApplyChanges();
                }
                Log.Log.GetIns().WriteReadmeLog(descList, Log.Log.LogType.Handshake, "Subscriptions", null);
            }
        }

        /// <summary>
        ///  释放所有非托管资源,释放当前资源
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Cleared first so that any pending Create retry returns without connecting.
                this.IsConnect = false;
                if (m_session != null && m_session.Subscriptions != null)
                {
                    System.Collections.ArrayList descList = new System.Collections.ArrayList();
                    descList.Add("Subscriptions:" + m_session.Subscriptions.Count());
                    // Removes subscriptions from the front until none remain; the log records the
                    // count from before removal.
                    while (m_session.Subscriptions.Count() > 0)
                    {
                        m_session.RemoveSubscription(m_session.Subscriptions.FirstOrDefault());
                    }
                    Log.Log.GetIns().WriteReadmeLog(descList, Log.Log.LogType.Handshake, "Subscriptions", null);
                }
                // Closes the session and disposes any reconnect handler only after the
                // subscriptions are gone.
                InternalDisconnect();
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
    }
}
