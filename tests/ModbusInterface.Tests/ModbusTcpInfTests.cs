using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace ModbusInterface.Tests
{
    public class ModbusTcpInfTests
    {
        /// <summary>Sends one Modbus TCP request (PDU) and returns the reply's PDU</summary>
        static byte[] Request(NetworkStream stream, params byte[] pdu)
        {
            byte[] frame = new byte[7 + pdu.Length];
            frame[0] = 0x12; frame[1] = 0x34; frame[5] = (byte)(pdu.Length + 1); frame[6] = 1;
            pdu.CopyTo(frame, 7);
            stream.Write(frame, 0, frame.Length);
            byte[] head = new byte[7];
            for (int n = 0; n < 7;) n += stream.Read(head, n, 7 - n);
            Assert.Equal(0x34, head[1]);
            byte[] reply = new byte[head[5] - 1];
            for (int n = 0; n < reply.Length;) n += stream.Read(reply, n, reply.Length - n);
            return reply;
        }

        [Fact]
        public void ServesBucketStocksAndRaisesTheRefreshRequest()
        {
            // as 001's ModbusServer.StartModbusTcpServer starts it
            using (var mti = new ModbusTcpInf(2, "AWS01"))
            using (var client = new TcpClient("127.0.0.1", 15160))
            {
                int refreshed = 0;
                mti.CustomFunCodeRefreshWOEvent += () => Interlocked.Increment(ref refreshed);
                mti.SetBucketQty(1, 1234);
                mti.SetBucketQty(2, 70000);
                mti.SetBucketQty(3, 5);

                // read input registers 0..3: TankStock01 and TankStock02, high word first
                Assert.Equal(new byte[] { 0x04, 8, 0, 0, 0x04, 0xD2, 0, 1, 0x11, 0x70 }, Request(client.GetStream(), 0x04, 0, 0, 0, 4));
                // the client's refresh request (custom function code 0x41)
                Assert.Equal(new byte[] { 0x41 }, Request(client.GetStream(), 0x41));
                Assert.Equal(1, refreshed);
                // a function the server does not serve: exception 01
                Assert.Equal(new byte[] { 0x86, 0x01 }, Request(client.GetStream(), 0x06, 0, 0, 0, 1));
            }
        }
    }
}
