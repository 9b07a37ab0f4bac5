/*
 * Opens one ConnectionMultiplexer to the given host in the constructor and keeps it with an
 * IServer for port 6379. It hands out RedisDatabaseEx wrappers over numbered databases. A failed
 * connection is only logged, which leaves conn null. RemoveAllKey opens its own admin-enabled
 * connection to flush a database.
 */
using System;
using StackExchange.Redis;

namespace RedisService.Redis
{
    public class RedisServer
    {
        public ConnectionMultiplexer conn { get; set; }

        public IServer server { get; set; }


        public RedisServer(string IP)
        {
            Connect(IP);
        }

        /// <summary>
        /// 連接redis
        /// </summary>
        private void Connect(string IP)
        {
            try
            {
                // Connects only when no multiplexer exists yet, then attaches handlers for the
                // multiplexer's events; the handlers are empty, so these events have no effect
                // here.
                if (conn == null)
                {
                    if (conn == null || !conn.IsConnected)
                    {
                        conn = StackExchange.Redis.ConnectionMultiplexer.Connect(IP);
                    }
                    conn.ConnectionFailed += MuxerConnectionFailed;
                    conn.ConnectionRestored += MuxerConnectionRestored;
                    conn.ErrorMessage += MuxerErrorMessage;
                    conn.ConfigurationChanged += MuxerConfigurationChanged;
                    conn.HashSlotMoved += MuxerHashSlotMoved;
                    conn.InternalError += MuxerInternalError;
                    // Appends port 6379 to IP, so IP must be a bare host name or address, not a
                    // full configuration string.
                    server = conn.GetServer(IP + ":6379");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }


        private void MuxerInternalError(object sender, InternalErrorEventArgs e)
        {
        }

        private void MuxerHashSlotMoved(object sender, HashSlotMovedEventArgs e)
        {
        }

        private void MuxerConfigurationChanged(object sender, EndPointEventArgs e)
        {
        }

        private void MuxerErrorMessage(object sender, RedisErrorEventArgs e)
        {
        }

        private void MuxerConnectionRestored(object sender, ConnectionFailedEventArgs e)
        {
        }

        private void MuxerConnectionFailed(object sender, ConnectionFailedEventArgs e)
        {
        }


        /// <summary>
        /// 取得某個Database實例
        /// </summary>
        public RedisDatabaseEx GetDataBase(int Index)
        {
            // Returns a new wrapper over database Index on each call; if the connection failed,
            // conn is null, the call throws, and null is returned after logging.
            try
            {
                RedisDatabaseEx db = new RedisDatabaseEx();
                db.RedisDatabase = conn.GetDatabase(Index);
                return db;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return null;
            }
        }



        /// <summary>
        /// 清空二级缓存库数据 
        /// </summary>        
        /// <param name="IP">服务器IP</param>
        public void RemoveAllKey(string IP, int Index)
        {
            // Opens a separate connection with allowAdmin=true, since FLUSHDB is an admin command
            // in StackExchange.Redis, then clears every key of database Index on port 6379; unlike
            // the other methods, this one does not catch exceptions.
            var connMulti = ConnectionMultiplexer.Connect(string.Format("{0},allowAdmin=true", IP));
            var server = connMulti.GetServer(IP, 6379);
            server.FlushDatabase(Index);
        }
  
    }
}
