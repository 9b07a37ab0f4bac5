using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using Xunit;

namespace TcpTxRx.Tests
{
    public class DRTests
    {
        [Fact]
        public void RefreshNoticeFromMesReachesTheWindowHandler()
        {
            DR.Port = 16010;
            var got = new BlockingCollection<Function.MessageType>();
            var dr = new DR();
            dr.GetMessage += mt => got.Add(mt);

            using (var mes = new TcpClient("127.0.0.1", DR.Port))
            using (var w = new StreamWriter(mes.GetStream()))
            {
                // a line that names no message type is skipped; the link goes on
                w.WriteLine("hello");
                w.WriteLine("NoticeRefreshWO");
                w.WriteLine("2");
                w.Flush();
                Function.MessageType mt;
                Assert.True(got.TryTake(out mt, 5000));
                Assert.Equal(Function.MessageType.NoticeRefreshWO, mt);
                Assert.True(got.TryTake(out mt, 5000));
                Assert.Equal(Function.MessageType.Update, mt);
            }
        }
    }
}
