// Stand-in for the OPC UA SDK's client side (Opc.Ua.Client, and the endpoint types of Opc.Ua):
// sessions, discovery, reconnect and subscriptions, with only the members 007 calls, working on
// an InMemoryServer found by its endpoint URL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Opc.Ua.Client;

namespace Opc.Ua
{
    public class EndpointDescription
    {
        public string EndpointUrl { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
        public string SecurityPolicyUri { get; set; }
    }
    public class EndpointConfiguration
    {
        public int OperationTimeout { get; set; }
        public static EndpointConfiguration Create(ApplicationConfiguration configuration)
        {
            return new EndpointConfiguration { OperationTimeout = configuration?.TransportQuotas?.OperationTimeout ?? 0 };
        }
    }
    public class ConfiguredEndpoint
    {
        public EndpointDescription Description { get; }
        public EndpointConfiguration Configuration { get; }
        public ConfiguredEndpoint(object collection, EndpointDescription description, EndpointConfiguration configuration)
        {
            Description = description ?? throw new ArgumentNullException(nameof(description));
            Configuration = configuration;
        }
    }

    public class DiscoveryClient
    {
        readonly Uri uri;
        DiscoveryClient(Uri uri) { this.uri = uri; }
        public static DiscoveryClient Create(Uri discoveryUrl) { return new DiscoveryClient(discoveryUrl); }
        /// <summary>The server's endpoints: the stand-in offers one, with the server's SecurityMode.</summary>
        public EndpointDescriptionCollection GetEndpoints(IList<string> profileUris)
        {
            InMemoryServer server = InMemoryServer.Find(uri.ToString());
            return new EndpointDescriptionCollection { new EndpointDescription { EndpointUrl = server.Url, SecurityMode = server.SecurityMode,
                SecurityPolicyUri = "http://opcfoundation.org/UA/SecurityPolicy#" + (server.SecurityMode == MessageSecurityMode.None ? "None" : "Basic256Sha256") } };
        }
    }

    public class MonitoredItemNotification { public DataValue Value { get; set; } }
}

namespace Opc.Ua.Client
{
    public static class CoreClientUtils
    {
        public static EndpointDescription SelectEndpoint(string discoveryUrl, bool useSecurity, int operationTimeout)
        {
            var endpoints = DiscoveryClient.Create(new Uri(discoveryUrl)).GetEndpoints(null);
            return endpoints.FirstOrDefault(e => useSecurity == (e.SecurityMode != MessageSecurityMode.None)) ?? endpoints.First();
        }
    }

    public class KeepAliveEventArgs : EventArgs
    {
        public ServiceResult Status { get; }
        public DateTime CurrentTime { get; }
        public KeepAliveEventArgs(ServiceResult status, DateTime currentTime) { Status = status; CurrentTime = currentTime; }
    }
    public delegate void KeepAliveEventHandler(Session session, KeepAliveEventArgs e);

    public class NodeCache
    {
        readonly Session session;
        internal NodeCache(Session session) { this.session = session; }
        public INode Find(NodeId nodeId) { return session.Server().FindNode(nodeId); }
    }

    public class Session : IDisposable
    {
        InMemoryServer server;
        bool closed;
        readonly Timer keepAliveTimer;
        readonly List<Subscription> subscriptions = new List<Subscription>();

        public ConfiguredEndpoint Endpoint { get; }
        public string SessionName { get; }
        public double SessionTimeout { get; }
        public NodeCache NodeCache { get; }
        public bool Connected { get { return !closed && server.Running; } }
        /// <summary>The keep-alive period in ms; each period KeepAlive reports Good or BadNotConnected.</summary>
        public int KeepAliveInterval { get { return keepAliveInterval; } set { keepAliveInterval = value; keepAliveTimer.Change(value, value); } }
        int keepAliveInterval = 5000;
        public event KeepAliveEventHandler KeepAlive;
        public IEnumerable<Subscription> Subscriptions { get { lock (subscriptions) { return subscriptions.ToArray(); } } }

        Session(ConfiguredEndpoint endpoint, string sessionName, uint sessionTimeout)
        {
            Endpoint = endpoint;
            SessionName = sessionName;
            SessionTimeout = sessionTimeout;
            server = InMemoryServer.Find(endpoint.Description.EndpointUrl);
            NodeCache = new NodeCache(this);
            keepAliveTimer = new Timer(_ =>
            {
                if (!closed) KeepAlive?.Invoke(this, new KeepAliveEventArgs(new ServiceResult(server.Running ? StatusCodes.Good : StatusCodes.BadNotConnected), DateTime.Now));
            }, null, keepAliveInterval, keepAliveInterval);
        }

        public static Task<Session> Create(ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, bool updateBeforeConnect, bool checkDomain,
            string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales)
        {
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));
            return Task.Run(() => new Session(endpoint, sessionName, sessionTimeout));
        }

        internal InMemoryServer Server()
        {
            if (closed || !server.Running) throw new ServiceResultException(StatusCodes.BadNotConnected, Endpoint.Description.EndpointUrl);
            return server;
        }
        /// <summary>Activates the session again on the server now running at its URL.</summary>
        internal void Reconnect() { server = InMemoryServer.Find(Endpoint.Description.EndpointUrl); closed = false; }

        public void Browse(object requestHeader, object view, uint maxReferencesPerNode, BrowseDescriptionCollection nodesToBrowse,
            out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            InMemoryServer s = Server();
            results = new BrowseResultCollection();
            results.AddRange(nodesToBrowse.Select(s.Browse));
            diagnosticInfos = new DiagnosticInfoCollection();
        }

        /// <summary>The stand-in returns every reference at once, so no continuation point is valid.</summary>
        public void BrowseNext(object requestHeader, bool releaseContinuationPoints, ByteStringCollection continuationPoints,
            out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            Server();
            results = new BrowseResultCollection();
            results.AddRange(continuationPoints.Select(c => new BrowseResult { StatusCode = StatusCodes.BadContinuationPointInvalid }));
            diagnosticInfos = new DiagnosticInfoCollection();
        }

        public void Read(object requestHeader, double maxAge, TimestampsToReturn timestampsToReturn, ReadValueIdCollection nodesToRead,
            out DataValueCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            InMemoryServer s = Server();
            results = new DataValueCollection();
            results.AddRange(nodesToRead.Select(s.Read));
            diagnosticInfos = new DiagnosticInfoCollection();
        }

        public void Write(object requestHeader, WriteValueCollection nodesToWrite, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            InMemoryServer s = Server();
            results = new StatusCodeCollection();
            results.AddRange(nodesToWrite.Select(s.Write));
            diagnosticInfos = new DiagnosticInfoCollection();
        }

        public bool AddSubscription(Subscription subscription)
        {
            lock (subscriptions) { subscription.Session = this; subscriptions.Add(subscription); }
            return true;
        }
        public bool RemoveSubscription(Subscription subscription)
        {
            subscription.Delete();
            lock (subscriptions) { return subscriptions.Remove(subscription); }
        }

        public void Close(int timeout)
        {
            closed = true;
            keepAliveTimer.Dispose();
            foreach (Subscription s in Subscriptions) s.Delete();
        }
        public void Dispose() { Close(0); }
    }

    public class SessionReconnectHandler : IDisposable
    {
        Timer timer;
        public Session Session { get; private set; }

        /// <summary>Tries every reconnectPeriod ms to activate the session again; calls back once it is.</summary>
        public void BeginReconnect(Session session, int reconnectPeriod, EventHandler callback)
        {
            timer = new Timer(_ =>
            {
                try
                {
                    session.Reconnect();
                    Session = session;
                    callback(this, EventArgs.Empty);
                }
                catch (ServiceResultException)
                {
                    timer?.Change(reconnectPeriod, Timeout.Infinite);
                }
            }, null, reconnectPeriod, Timeout.Infinite);
        }
        public void Dispose() { timer?.Dispose(); }
    }

    public class MonitoredItemStatus { public ServiceResult Error { get; internal set; } }
    public class MonitoredItemNotificationEventArgs : EventArgs
    {
        public object NotificationValue { get; }
        public MonitoredItemNotificationEventArgs(object notificationValue) { NotificationValue = notificationValue; }
    }
    public delegate void MonitoredItemNotificationEventHandler(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e);

    public class MonitoredItem
    {
        public NodeId StartNodeId { get; set; }
        public uint AttributeId { get; set; }
        public string DisplayName { get; set; }
        public MonitoringMode MonitoringMode { get; set; }
        public int SamplingInterval { get; set; }
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; }
        public object Handle { get; set; }
        public MonitoredItemStatus Status { get; } = new MonitoredItemStatus();
        public object LastValue { get; internal set; }
        public event MonitoredItemNotificationEventHandler Notification;
        internal bool Created;

        internal void Report(DataValue value)
        {
            var last = LastValue as MonitoredItemNotification;
            if (last != null && Equals(last.Value.Value, value.Value) && last.Value.StatusCode == value.StatusCode) return;
            LastValue = new MonitoredItemNotification { Value = value };
            Notification?.Invoke(this, new MonitoredItemNotificationEventArgs(LastValue));
        }
    }

    public class Subscription
    {
        readonly List<MonitoredItem> items = new List<MonitoredItem>();
        Timer timer;
        public Session Session { get; internal set; }
        public bool PublishingEnabled { get; set; }
        public int PublishingInterval { get; set; }
        public uint KeepAliveCount { get; set; }
        public uint LifetimeCount { get; set; }
        public uint MaxNotificationsPerPublish { get; set; }
        public byte Priority { get; set; }
        public IEnumerable<MonitoredItem> MonitoredItems { get { lock (items) { return items.ToArray(); } } }

        /// <summary>Creates the subscription on the server: from now on it publishes every PublishingInterval.</summary>
        public void Create()
        {
            if (Session == null) throw new ServiceResultException(StatusCodes.BadNotConnected, "subscription has no session");
            Session.Server();
            timer = new Timer(_ => Publish(), null, PublishingInterval, PublishingInterval);
        }
        public void AddItem(MonitoredItem monitoredItem) { lock (items) { items.Add(monitoredItem); } }

        /// <summary>Creates the items added since the last call; an unknown node gets Status.Error.</summary>
        public void ApplyChanges()
        {
            InMemoryServer server = Session.Server();
            foreach (MonitoredItem item in MonitoredItems.Where(i => !i.Created))
            {
                item.Created = true;
                item.Status.Error = server.FindNode(item.StartNodeId) == null ? new ServiceResult(StatusCodes.BadNodeIdUnknown) : null;
            }
        }

        /// <summary>Reports each reporting item whose value or status changed since its last report.</summary>
        void Publish()
        {
            try
            {
                if (!PublishingEnabled) return;
                InMemoryServer server = Session.Server();
                foreach (MonitoredItem item in MonitoredItems.Where(i => i.Created && i.Status.Error == null && i.MonitoringMode == MonitoringMode.Reporting))
                    item.Report(server.Read(new ReadValueId { NodeId = item.StartNodeId, AttributeId = item.AttributeId }));
            }
            catch (ServiceResultException) { }
        }
        internal void Delete() { timer?.Dispose(); }
    }
}
