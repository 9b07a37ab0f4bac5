/*
 * Holds one TcpClient together with endpoint and address strings and a public 8192-byte buffer,
 * and releases the client through Close, which both Dispose and the finalizer call.
 */
using System;
using System.Net.Sockets;
using LogEx;

namespace MIMETIA.FreePortComm.NetWork
{
    class Net_TcpClient
    {
        LogEx.Log LogWrite = new LogEx.Log("Slave_Client");

        TcpClient _TcpClient = null;

        public string[] RemoteEndPoint { get; set; }

        public string[] LocalEndPoint { get; set; }

        public string RemoteIP { get; set; }

        public byte[] buffer = new byte[8192];

        public TcpClient TcpClient
        {
            get
            {
                return _TcpClient;
            }

            set
            {
                _TcpClient = value;
            }
        }

        public void Close()
        {
            try
            {
                // The client is closed and cleared whenever it is set, whether or not it is
                // still connected.
                if (TcpClient != null)
                {
                    TcpClient.Close();
                    // Clearing the field turns later calls into no-ops, such as the finalizer
                    // running after Dispose.
                    TcpClient = null;
                }
            }
            catch (Exception ex)
            {
                LogWrite.WriteErrorLog(ex, LogEx.Log.LogType.Custom);
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Runs Close during garbage collection; any exception there is logged, not thrown.
        /// </summary>
        ~Net_TcpClient()
        {
            Close();
        }
    }
}
