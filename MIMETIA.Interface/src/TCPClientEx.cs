/*
 * Holds a TcpClient with an 8 KB read buffer and a name of the form localPort->remoteAddress:port,
 * computed when the client is assigned through NetWork; DisConnect closes its stream and socket.
 */
using System;
using System.Net.Sockets;

namespace MIMETIA.Interface
{
    class TCPClientEx
    {
        /// <summary>
        /// Kept until a connected client is assigned through NetWork.
        /// </summary>
        private string _Name = "未定义";

        public byte[] buffer = new byte[8 * 1024];
        
        /// <summary>
        /// Name命名规则：本地Port+"->"+远程IP+远程Port
        /// </summary>
        public string Name
        {
            get 
            {
                return _Name;
            }
        }

        /// <summary>
        /// Leaves the name unchanged while the client is not connected.
        /// </summary>
        public void SetName()
        {
            if (_NetWork.Connected)
            {
                System.Net.IPEndPoint ip = (System.Net.IPEndPoint)_NetWork.Client.RemoteEndPoint;
                System.Net.IPEndPoint ip1 = (System.Net.IPEndPoint)_NetWork.Client.LocalEndPoint;
                _Name = ip1.Port + "->" + ip.ToString();
            }
        }

        private TcpClient _NetWork = null;
        /// <summary>
        /// The setter must not be given null, because SetName reads Connected on the new value.
        /// </summary>
        public TcpClient NetWork
        {
            set
            {
                this._NetWork = value;
                this.SetName();
            }
            get
            {
                return this._NetWork;
            }
        }
        /// <summary>
        /// Does nothing for a null or unconnected client; exceptions are swallowed.
        /// </summary>
        public void DisConnect()
        {
            try
            {
                if (_NetWork != null && _NetWork.Connected)
                {
                    NetworkStream NetStream = _NetWork.GetStream();
                    NetStream.Close();
                    _NetWork.Close();
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
