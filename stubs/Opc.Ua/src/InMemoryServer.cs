// Stand-in for an OPC UA server: an in-memory node space registered under an endpoint URL
// (e.g. "opc.tcp://127.0.0.1:15140"). The stand-in client (Session, DiscoveryClient) finds it by
// that URL in this process; no socket is opened. The space starts with the Objects folder (i=85).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua
{
    public class InMemoryServer
    {
        class Node : INode
        {
            public NodeId NodeId { get; set; }
            public NodeClass NodeClass { get; set; }
            public string BrowseName { get; set; }
            public string DisplayName { get; set; }
            public NodeId TypeDefinitionId { get; set; }
            public object Value;
            public List<Node> Children = new List<Node>();
        }

        static readonly Dictionary<string, InMemoryServer> running = new Dictionary<string, InMemoryServer>();
        readonly Dictionary<NodeId, Node> nodes = new Dictionary<NodeId, Node>();
        public string Url { get; }
        /// <summary>The security of the one endpoint the server offers; none unless set.</summary>
        public MessageSecurityMode SecurityMode { get; set; } = MessageSecurityMode.None;

        InMemoryServer(string url)
        {
            Url = url;
            nodes[ObjectIds.ObjectsFolder] = new Node { NodeId = ObjectIds.ObjectsFolder, NodeClass = NodeClass.Object, BrowseName = "Objects", DisplayName = "Objects" };
        }

        /// <summary>Starts a server with an empty Objects folder at the URL.</summary>
        public static InMemoryServer Start(string url)
        {
            lock (running) { return running[Key(url)] = new InMemoryServer(url); }
        }
        /// <summary>Stops the server: clients see BadNotConnected from now on.</summary>
        public void Stop() { lock (running) { running.Remove(Key(Url)); } }
        public bool Running { get { lock (running) { return running.TryGetValue(Key(Url), out InMemoryServer s) && s == this; } } }

        internal static InMemoryServer Find(string url)
        {
            lock (running)
            {
                if (url != null && running.TryGetValue(Key(url), out InMemoryServer s)) return s;
                throw new ServiceResultException(StatusCodes.BadNotConnected, "no server at " + url);
            }
        }
        static string Key(string url) { return new Uri(url).Authority.ToLowerInvariant(); }

        public void AddFolder(NodeId parent, NodeId nodeId, string name) { Add(parent, nodeId, name, NodeClass.Object, null); }
        public void AddVariable(NodeId parent, NodeId nodeId, string name, object value) { Add(parent, nodeId, name, NodeClass.Variable, value); }
        void Add(NodeId parent, NodeId nodeId, string name, NodeClass nodeClass, object value)
        {
            lock (nodes)
            {
                var node = new Node { NodeId = nodeId, NodeClass = nodeClass, BrowseName = name, DisplayName = name, Value = value };
                nodes[parent].Children.Add(node);
                nodes[nodeId] = node;
            }
        }

        /// <summary>Sets a variable's value on the server side (as a device behind it would).</summary>
        public void SetValue(NodeId nodeId, object value) { lock (nodes) { nodes[nodeId].Value = value; } }

        internal INode FindNode(NodeId nodeId) { lock (nodes) { return nodeId != null && nodes.TryGetValue(nodeId, out Node n) ? n : null; } }

        internal BrowseResult Browse(BrowseDescription description)
        {
            lock (nodes)
            {
                if (description.NodeId == null || !nodes.TryGetValue(description.NodeId, out Node n))
                    return new BrowseResult { StatusCode = StatusCodes.BadNodeIdUnknown };
                var result = new BrowseResult();
                if (description.BrowseDirection != BrowseDirection.Inverse)
                    result.References.AddRange(n.Children.Select(c => new ReferenceDescription { NodeId = c.NodeId, NodeClass = c.NodeClass, BrowseName = c.BrowseName, DisplayName = c.DisplayName, TypeDefinition = c.TypeDefinitionId }));
                return result;
            }
        }

        internal DataValue Read(ReadValueId read)
        {
            lock (nodes)
            {
                if (read.NodeId == null || !nodes.TryGetValue(read.NodeId, out Node n)) return new DataValue(null, StatusCodes.BadNodeIdUnknown);
                switch (read.AttributeId)
                {
                    case Attributes.NodeId: return new DataValue(n.NodeId);
                    case Attributes.NodeClass: return new DataValue(n.NodeClass);
                    case Attributes.BrowseName: return new DataValue(n.BrowseName);
                    case Attributes.DisplayName: return new DataValue(n.DisplayName);
                    case Attributes.Value when n.NodeClass == NodeClass.Variable: return new DataValue(n.Value);
                    default: return new DataValue(null, StatusCodes.BadAttributeIdInvalid);
                }
            }
        }

        /// <summary>Writes a variable's value; the value must have the type the variable holds.</summary>
        internal StatusCode Write(WriteValue write)
        {
            lock (nodes)
            {
                if (write.NodeId == null || !nodes.TryGetValue(write.NodeId, out Node n)) return StatusCodes.BadNodeIdUnknown;
                if (write.AttributeId != Attributes.Value || n.NodeClass != NodeClass.Variable) return StatusCodes.BadAttributeIdInvalid;
                object value = write.Value?.Value;
                if (n.Value != null && (value == null || value.GetType() != n.Value.GetType())) return StatusCodes.BadTypeMismatch;
                n.Value = value;
                return StatusCodes.Good;
            }
        }
    }
}
