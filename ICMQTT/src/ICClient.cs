using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace ICMQTT
{
    /// <summary>
    /// MQTT 3.1.1 publisher, QoS 0 (the program only publishes). The connection is made on the first
    /// Publish, after the caller has hooked Connected/Disconnected, and made again on the next Publish
    /// after it was lost. A Publish without a connection throws, so the caller logs the send as failed.
    /// </summary>
    public class ICClient
    {
        public delegate void ConnectedArgs();

        public delegate void DisconnectedArgs();

        public event ConnectedArgs Connected;

        /// <summary>
        /// Raised when a connection is refused or lost (once, until the next successful connect).
        /// </summary>
        public event DisconnectedArgs Disconnected;

        private readonly ClientOptions options;
        private readonly object sync = new object();
        private TcpClient client;
        private Stream stream;
        private bool failed;

        public ICClient(ClientOptions options)
        {
            this.options = options;
        }

        /// <summary>
        /// Sends payload (UTF-8) to topic, QoS 0, not retained.
        /// </summary>
        public void Publish(string topic, string payload)
        {
            lock (sync)
            {
                if (stream == null)
                    Connect();
                var body = new MemoryStream();
                WriteString(body, topic);
                byte[] data = Encoding.UTF8.GetBytes(payload ?? "");
                body.Write(data, 0, data.Length);
                try
                {
                    Send(0x30, body.ToArray());
                }
                catch (Exception)
                {
                    Lost();
                    throw;
                }
            }
        }

        private void Connect()
        {
            try
            {
                client = new TcpClient(options.IP, options.port);
                stream = client.GetStream();
                client.ReceiveTimeout = 5000;

                bool user = !string.IsNullOrEmpty(options.uid);
                bool pass = user && options.pwd != null;
                var body = new MemoryStream();
                WriteString(body, "MQTT");
                body.WriteByte(4);                                                 // protocol level 3.1.1
                body.WriteByte((byte)(0x02 | (user ? 0x80 : 0) | (pass ? 0x40 : 0))); // clean session
                body.WriteByte(0); body.WriteByte(0);                              // keep alive off
                WriteString(body, options.clientId ?? "");
                if (user) WriteString(body, options.uid);
                if (pass) WriteString(body, options.pwd);
                Send(0x10, body.ToArray());

                byte[] ack = new byte[4];
                for (int n = 0, r; n < 4; n += r)
                    if ((r = stream.Read(ack, n, 4 - n)) == 0)
                        throw new IOException("MQTT broker closed the connection");
                if (ack[0] != 0x20)
                    throw new IOException("MQTT broker answered no CONNACK");
                if (ack[3] != 0)
                    throw new IOException("MQTT broker refused the connection, return code " + ack[3]);
            }
            catch (Exception)
            {
                Lost();
                throw;
            }
            failed = false;
            Connected?.Invoke();
        }

        private void Lost()
        {
            client?.Close();
            client = null;
            stream = null;
            if (failed) return;
            failed = true;
            Disconnected?.Invoke();
        }

        private void Send(byte type, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte(type);
            int len = body.Length;
            do
            {
                byte b = (byte)(len % 128);
                len /= 128;
                packet.WriteByte(len > 0 ? (byte)(b | 0x80) : b);
            } while (len > 0);
            packet.Write(body, 0, body.Length);
            stream.Write(packet.ToArray(), 0, (int)packet.Length);
        }

        private static void WriteString(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.WriteByte((byte)(b.Length >> 8));
            s.WriteByte((byte)b.Length);
            s.Write(b, 0, b.Length);
        }
    }
}
