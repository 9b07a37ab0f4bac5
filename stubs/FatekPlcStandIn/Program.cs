// Fatek PLC stand-in, console entry: FatekPlcStandIn.exe <port>
// Serves the Fatek ASCII protocol on 127.0.0.1:<port> (see FatekPlc.cs) until Enter is pressed,
// or forever when standard input is closed (run as a background service).
using System;
using System.Threading;

namespace FatekPlcStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var plc = new FatekPlc(int.Parse(args[0])))
            {
                plc.Start();
                Console.WriteLine("Fatek PLC stand-in on 127.0.0.1:" + plc.Port);
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
