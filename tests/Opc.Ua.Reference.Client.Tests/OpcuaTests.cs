using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua.Reference.Client.Device;
using Xunit;

namespace Opc.Ua.Reference.Client.Tests
{
    public class OpcuaTests
    {
        [Fact]
        public void SessionConnectsBrowsesReadsWritesAndSubscribes()
        {
            var plc = InMemoryServer.Start("opc.tcp://127.0.0.1:15150");
            plc.AddFolder(ObjectIds.ObjectsFolder, "ns=2;s=Scale", "Scale");
            plc.AddVariable("ns=2;s=Scale", "ns=2;s=Scale.Weight", "Weight", 12.5);
            plc.AddVariable("ns=2;s=Scale", "ns=2;s=Scale.Run", "Run", false);
            var server = new Server { url = plc.Url };
            var session = new OpcuaSession(new OpcuaConfig(server), server, "test");
            var connected = new BlockingCollection<bool>();
            session.ConnectComplete += s => connected.Add(s);
            session.Create();
            Assert.True(connected.TryTake(out bool ok, 5000) && ok && session.GetConnected());

            OpcuaNode scale = session.BrowseNode().OpcuaNodes.Single();
            Assert.Equal(new[] { "Weight", "Run" }, scale.OpcuaNodes.Select(n => n.DisplayNameEx));

            var items = new List<Item> { new Item { NodeId = "ns=2;s=Scale.Weight", ClientHandle = 1, DisplayName = "Weight" } };
            IOpcuaGroup group = session.CreateGroup(items, "g");
            Item[] w = group.SyncWrite(new[] { new Item { NodeId = "ns=2;s=Scale.Weight", Value = 20.0 }, new Item { NodeId = "ns=2;s=Scale.Run", Value = 1 } });
            Assert.Equal(new[] { "Good", "BadTypeMismatch" }, w.Select(i => i.StatusCode));
            Assert.Equal(new object[] { 20.0, false }, group.SyncRead(new[] { items[0], new Item { NodeId = "ns=2;s=Scale.Run" } }).Select(i => i.Value));

            var changes = new BlockingCollection<object>();
            new OpcuaSubscription(session, items, "sub", (changed, name) => changes.Add(changed.Single().Value));
            Assert.True(changes.TryTake(out object first, 5000));
            plc.SetValue("ns=2;s=Scale.Weight", 30.5);
            Assert.True(changes.TryTake(out object next, 5000));
            Assert.Equal(new object[] { 20.0, 30.5 }, new[] { first, next });

            session.Dispose();
            Assert.False(session.GetConnected());
            plc.Stop();
        }

        [Fact]
        public void ConnectAsyncTakesTheUrlGivenAnEndpointItOffersAndTheSessionTimeout()
        {
            var plc = InMemoryServer.Start("opc.tcp://127.0.0.1:15151");
            plc.SecurityMode = MessageSecurityMode.SignAndEncrypt;
            plc.AddFolder(ObjectIds.ObjectsFolder, "ns=2;s=Line", "Line");
            var other = new Server { url = "opc.tcp://127.0.0.1:15152" };
            var session = new OpcuaSession(new OpcuaConfig(other), other, 60000u);
            session.ConnectAsync(plc.Url).Wait();
            Assert.Equal(60000, session.Session.SessionTimeout);
            Assert.Equal("Line", session.BrowseNode().OpcuaNodes.Single().DisplayNameEx);
            session.Dispose();
            plc.Stop();
        }
    }
}
