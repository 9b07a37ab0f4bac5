using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TcpTxRx
{
    /// <summary>
    /// The MES link: listens on TCP (port from appSettings "TcpTxRxPort") and raises GetMessage for
    /// every line a MES client sends that names a Function.MessageType, by name or by number
    /// (e.g. "NoticeRefreshWO" or "0"). Other lines are skipped.
    /// </summary>
    public class DR
    {
        public delegate void GetMessageArgs(Function.MessageType mt);

        public event GetMessageArgs GetMessage;

        /// <summary>
        /// Port the link listens on; read from appSettings "TcpTxRxPort" on first use.
        /// </summary>
        public static int Port { get; set; } = int.Parse(ConfigurationManager.AppSettings["TcpTxRxPort"] ?? "6000");

        private readonly TcpListener listener;

        public DR()
        {
            listener = new TcpListener(IPAddress.Any, Port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Receive(client)) { IsBackground = true }.Start();
            }
        }

        private void Receive(TcpClient client)
        {
            try
            {
                using (client)
                using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Function.MessageType mt;
                        if (Enum.TryParse(line.Trim(), out mt) && Enum.IsDefined(typeof(Function.MessageType), mt))
                            GetMessage?.Invoke(mt);
                    }
                }
            }
            catch (IOException) { }
        }
    }
}
