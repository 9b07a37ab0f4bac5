// Stand-in Mitsubishi PLC as a program: MitsubishiPlcStandIn.exe <port> serves PlcServer on
// 127.0.0.1:<port> until the process is ended.
using System;
using System.Threading;

namespace MitsubishiPlcStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5000;
            using (new PlcServer(port))
            {
                Console.WriteLine($"Mitsubishi PLC stand-in on 127.0.0.1:{port}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
