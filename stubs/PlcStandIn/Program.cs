// Stand-in for the PLC (an S7 device reached by ISO-on-TCP on 127.0.0.1): a device, not rebuilt.
// Usage: PlcStandIn <port> [<db number>:<size in bytes> ...]; port 0 takes a free port.
using System;
using System.Collections.Generic;
using System.Threading;

namespace PlcStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;

            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: PlcStandIn <port> [<db number>:<size in bytes> ...]");
                return 2;
            }

            Dictionary<int, int> dataBlocks = null;

            for (int i = 1; i < args.Length; i++)
            {
                string[] parts = args[i].Split(':');
                dataBlocks = dataBlocks ?? new Dictionary<int, int>();
                dataBlocks[int.Parse(parts[0])] = int.Parse(parts[1]);
            }

            using (var server = new PlcServer(dataBlocks))
            {
                server.Start(port);
                Console.WriteLine("PLC stand-in listening on 127.0.0.1:" + server.Port);

                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }

            return 0;
        }
    }
}
