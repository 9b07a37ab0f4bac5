using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.SubEnum;
using Xunit;

namespace MIMETIA.Interface.Tests
{
    public class INIHelperTests
    {
        [Fact]
        public void WriteThenReadBack_AndMissingKeyIsEmpty()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            INIHelper.Write("DeviceOperationFlag", "3", "1,0,0,0,0,0,0,0,0,0", path);
            INIHelper.Write("DeviceOperationFlag", "4", "0,1", path);
            INIHelper.Write("DeviceOperationFlag", "3", "0,0", path);
            Assert.Equal("0,0", INIHelper.Read("DeviceOperationFlag", "3", path));
            Assert.Equal("0,1", INIHelper.Read("DeviceOperationFlag", "4", path));
            Assert.Equal("", INIHelper.Read("DeviceOperationFlag", "5", path));
            Assert.Equal("", INIHelper.Read("Other", "3", path));
            Assert.Equal("", INIHelper.Read("DeviceOperationFlag", "3", path + ".none"));
            File.Delete(path);
        }
    }

    public class SynNetTCPClientTests
    {
        [Fact]
        public void SendReturnsTheListenersReply()
        {
            SendGetsThePeersReply(server => new SynNetTCPClient<int>(server), c => c.ConnectServer(), c => c.tcpClient?.TcpClient?.Connected ?? false, (c, data) => c.Send(data));
        }

        [Fact]
        public void ReconnectingClientConnectsToTheServersPortAndReturnsTheReply()
        {
            SendGetsThePeersReply(server => new SynNetTCPClientSEx<int>(server), c => c.ConnectServer(), c => c.tcpClient?.TcpClient?.Connected ?? false, (c, data) => c.Send(data));
        }

        [Fact]
        public void AReplyThatComesAfterItsRequestTimedOutIsNotTakenAsTheNextRequestsReply()
        {
            SendGetsThePeersReply(server => new SynNetTCPClient<int>(server), c => c.ConnectServer(), c => c.tcpClient?.TcpClient?.Connected ?? false, (c, data) => c.Send(data), true);
            SendGetsThePeersReply(server => new SynNetTCPClientSEx<int>(server), c => c.ConnectServer(), c => c.tcpClient?.TcpClient?.Connected ?? false, (c, data) => c.Send(data), true);
        }

        // With late, the peer holds its reply to a first request until the second has come.
        private static void SendGetsThePeersReply<TClient>(Func<NetServer, TClient> create, Action<TClient> connect, Func<TClient, bool> connected, Func<TClient, byte[], NetCallback<int>> send, bool late = false)
            where TClient : IDisposable
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(() =>
            {
                using (var peer = listener.AcceptTcpClient())
                {
                    var s = peer.GetStream();
                    var buf = new byte[16];
                    int n = s.Read(buf, 0, buf.Length);
                    if (late)
                    {
                        var held = new byte[] { 0xAA, (byte)n, buf[0] };
                        n = s.Read(buf, 0, buf.Length);
                        s.Write(held, 0, 3);
                        Thread.Sleep(100);
                    }
                    s.Write(new byte[] { 0xAA, (byte)n, buf[0] }, 0, 3);
                    Thread.Sleep(500);
                }
            });
            TClient client = create(new NetServer { RemoteIP = "127.0.0.1", RemotePort = port, ReceiveTimeout = late ? 300 : 2000 });
            connect(client);
            for (int i = 0; i < 100 && !connected(client); i++) Thread.Sleep(20);
            Thread.Sleep(100);
            if (late)
                Assert.Equal(RetrunCode.TimeOut, send(client, new byte[] { 0x01 }).RetrunCode);
            var reply = send(client, new byte[] { 0x05, 0x06 });
            if (late)
                Assert.NotEqual(new byte[] { 0xAA, 1, 0x01 }, reply.data);
            else
            {
                Assert.Equal(RetrunCode.Receive, reply.RetrunCode);
                Assert.Equal(new byte[] { 0xAA, 2, 0x05 }, reply.data);
            }
            client.Dispose();
            listener.Stop();
        }

        [Fact]
        public void SendWithNothingListeningReportsError()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var client = new SynNetTCPClient<int>(new NetServer { RemoteIP = "127.0.0.1", RemotePort = port, ReceiveTimeout = 500 });
            client.ConnectServer();
            Thread.Sleep(300);
            Assert.Equal(RetrunCode.Error, client.Send(new byte[] { 1 }).RetrunCode);
            client.Dispose();
        }
    }

    public class NetTCPClientBakTests
    {
        // The peer answers, in one write, every one-byte request that came within 50 ms.
        private static NetServer Peer(int receiveTimeout)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                using (var peer = listener.AcceptTcpClient())
                {
                    var s = peer.GetStream();
                    var buf = new byte[16];
                    for (int n; (n = s.Read(buf, 0, buf.Length)) > 0;)
                    {
                        Thread.Sleep(50);
                        if (s.DataAvailable) n += s.Read(buf, n, buf.Length - n);
                        var reply = new byte[2 * n];
                        for (int i = 0; i < n; i++) { reply[2 * i] = 0xAA; reply[2 * i + 1] = buf[i]; }
                        s.Write(reply, 0, reply.Length);
                    }
                }
                listener.Stop();
            });
            return new NetServer { RemoteIP = "127.0.0.1", RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port, ReceiveTimeout = receiveTimeout };
        }

        [Fact]
        public void WaitingSendWithReceiveTimeoutZeroGetsTheReply()
        {
            var server = Peer(0);
            var client = new NetTCPClientBak<int>();
            var replies = new BlockingCollection<byte[]>();
            client.NetComplete += (sender, netCallback, data) => replies.Add(data);
            client.Send(server, new NetCallback<int>(), new byte[] { 1 });
            Assert.True(replies.TryTake(out var reply, 1000));
            Assert.Equal(new byte[] { 0xAA, 1 }, reply);
            client.Dispose();
        }

        [Fact]
        public void TwoSendsThatDoNotWaitEachGetTheirOwnReply()
        {
            var server = Peer(2000);
            var client = new NetTCPClientBak<int>();
            var replies = new ConcurrentDictionary<NetCallback<int>, byte[]>();
            var done = new CountdownEvent(2);
            client.NetComplete += (sender, netCallback, data) => { replies[netCallback] = data; done.Signal(); };
            NetCallback<int> first = new NetCallback<int>(), second = new NetCallback<int>();
            client.Send(server, first, new byte[] { 1 }, false);
            client.Send(server, second, new byte[] { 2 }, false);
            Assert.True(done.Wait(2000));
            Assert.Equal(new byte[] { 0xAA, 1 }, replies[first]);
            Assert.Equal(new byte[] { 0xAA, 2 }, replies[second]);
            client.Dispose();
        }
    }

    public class NetTCPClientTests
    {
        [Fact]
        public void SendAfterThePeerResetTheLinkReportsItAndTheNextSendConnectsAgain()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new NetServer { RemoteIP = "127.0.0.1", RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port, ReceiveTimeout = 2000 };
            var client = new NetTCPClient<int>();
            bool error = false;
            byte[] reply = null;
            var done = new AutoResetEvent(false);
            client.NetComplete += (sender, netCallback, data, Error) => { error = Error; reply = data; done.Set(); };
            client.Send(server, new NetCallback<int>(), new byte[] { 1 }, 30, false);
            Assert.True(client.Enabled);
            using (var first = listener.AcceptTcpClient())
                first.Client.LingerState = new LingerOption(true, 0);
            Thread.Sleep(100);
            client.Send(server, new NetCallback<int>(), new byte[] { 2 });
            Assert.True(done.WaitOne(1000));
            Assert.True(error);
            Assert.True(client.Enabled);
            Task.Run(() =>
            {
                using (var peer = listener.AcceptTcpClient())
                {
                    var s = peer.GetStream();
                    var buf = new byte[16];
                    s.Read(buf, 0, buf.Length);
                    s.Write(new byte[] { 0xAA, buf[0] }, 0, 2);
                    Thread.Sleep(500);
                }
            });
            client.Send(server, new NetCallback<int>(), new byte[] { 3 });
            Assert.True(done.WaitOne(3000));
            Assert.False(error);
            Assert.Equal(new byte[] { 0xAA, 3 }, reply);
            client.Dispose();
            listener.Stop();
        }

        [Fact]
        public void ExClientIsEnabledAgainAfterAFailedConnectAndDropsALateReply()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var server = new NetServer { RemoteIP = "127.0.0.1", RemotePort = ((IPEndPoint)probe.LocalEndpoint).Port, ReceiveTimeout = 200 };
            probe.Stop();
            var client = new NetTCPClientEx<int>();
            client.Send(server, new NetCallback<int>(), new byte[] { 1 });
            Assert.True(client.Enabled);
            var listener = new TcpListener(IPAddress.Loopback, server.RemotePort);
            listener.Start();
            Task.Run(() =>
            {
                using (var peer = listener.AcceptTcpClient())
                {
                    var s = peer.GetStream();
                    var buf = new byte[16];
                    s.Read(buf, 0, buf.Length);
                    Thread.Sleep(400);
                    s.Write(new byte[] { 0xA1 }, 0, 1);
                    s.Read(buf, 0, buf.Length);
                    s.Write(new byte[] { 0xA2 }, 0, 1);
                    Thread.Sleep(500);
                }
            });
            bool error = false;
            byte[] reply = null;
            var done = new AutoResetEvent(false);
            client.NetComplete += (sender, netCallback, data, sent, Error) => { error = Error; reply = data; done.Set(); };
            client.Send(server, new NetCallback<int>(), new byte[] { 2 });
            Assert.True(done.WaitOne(2000));
            Assert.True(error);
            Thread.Sleep(400);
            client.Send(server, new NetCallback<int>(), new byte[] { 3 });
            Assert.True(done.WaitOne(2000));
            Assert.Equal(new byte[] { 0xA2 }, reply);
            client.Dispose();
            listener.Stop();
        }
    }

    public class SubTCPClientTests
    {
        [Fact]
        public void EachSendWritesOnceAndAnUnansweredSendCannotTakeTheNextReply()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new NetServer { RemoteIP = "127.0.0.1", RemotePort = ((IPEndPoint)listener.LocalEndpoint).Port, ReceiveTimeout = 300 };
            Task.Run(() =>
            {
                var buf = new byte[16];
                using (var peer = listener.AcceptTcpClient())
                {
                    var s = peer.GetStream();
                    Thread.Sleep(200);
                    s.Write(new byte[] { 0xAA, (byte)s.Read(buf, 0, buf.Length) }, 0, 2);
                    s.Read(buf, 0, buf.Length);
                    if (s.Read(buf, 0, buf.Length) > 0) s.Write(new byte[] { 0xCC, buf[0] }, 0, 2);
                    Thread.Sleep(300);
                }
                using (var peer = listener.AcceptTcpClient())
                {
                    var s = peer.GetStream();
                    s.Read(buf, 0, buf.Length);
                    s.Write(new byte[] { 0xDD, buf[0] }, 0, 2);
                    Thread.Sleep(500);
                }
            });
            var client = new SubTCPClient<int>();
            var replies = new System.Collections.Concurrent.ConcurrentDictionary<NetCallback<int>, byte[]>();
            var done = new AutoResetEvent(false);
            client.NetComplete += (sender, netCallback, data) => { replies[netCallback] = data; done.Set(); };
            NetCallback<int> a = new NetCallback<int>(), b = new NetCallback<int>(), c = new NetCallback<int>(), d = new NetCallback<int>();
            client.Send(server, a, new byte[] { 1, 2 });
            Assert.True(done.WaitOne(2000));
            Assert.Equal(new byte[] { 0xAA, 2 }, replies[a]);
            client.Send(server, b, new byte[] { 3 });
            client.Send(server, c, new byte[] { 4 });
            Thread.Sleep(300);
            client.Send(server, d, new byte[] { 5 });
            Assert.True(done.WaitOne(2000));
            Thread.Sleep(100);
            Assert.Equal(new byte[] { 0xDD, 5 }, replies[d]);
            Assert.Single(replies.Keys, k => k != a);
            client.Dispose();
            listener.Stop();
        }
    }
}
