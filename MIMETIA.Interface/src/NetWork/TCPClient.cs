/*
 * Wraps a TcpClient together with the name, endpoints, transaction ID, length and data buffers
 * used around one connection. It releases the socket through Close, which both Dispose and the
 * finalizer call.
 */
using System;
using System.Net.Sockets;
using System.Net;
using MIMETIA.Interface.Log;

namespace MIMETIA.Interface.NetWork
{
    public class TCPClient
    {
        private string _Name = "";
        private TcpClient _TcpClient = null;
        private IPEndPoint _ipLocalEndPoint;
        public string Name
        {
            get
            {
                return _Name;

            }
            set { _Name = value; }
        }
        public string LinkEndPoint { get; set; }

        public ISubNode StartItem { get; set; }

        public int Length { get; set; }

        public int TransactionID { get; set; }

        public IPEndPoint ipLocalEndPoint { get => _ipLocalEndPoint; set => _ipLocalEndPoint = value; }
        public TcpClient TcpClient { get => _TcpClient; set => _TcpClient = value; }

       

        // 以字节数组为单位来发送
        public byte[] data { get; set; }

        /// <summary>
        /// A fixed 8 * 1024 = 8192-byte array, public so callers can read into it directly.
        /// </summary>
        public byte[] buffer = new byte[8 * 1024];

        // 以字符串为单位来发送
        public string resultData { get; set; }

        public void Close()
        {
            try
            {

                // Any existing client is closed, whether or not it is still connected.
                if (TcpClient != null)
                {

                    TcpClient.Close();

                    Name = "";

                    // Clearing the reference makes later calls from Dispose or the finalizer skip
                    // the close, so Close can run more than once.
                    TcpClient = null;
                }

            }
            catch (Exception ex)
            {
                // Failures while closing are written to the system error log rather than rethrown.
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.System);
            }
        }

        public void Dispose()
        {
            Close();
        }

        ~TCPClient()
        {
            Close();
        }
    }

  
}
