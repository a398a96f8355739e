// A .NET program's calls on the core: an end point on 127.0.0.1, a connection to the virtual
// device with its state changes, the connection's status and one trace line.
// Usage: CoreExample <port>
using System;
using System.Net;
using WelveTia.Advanced;

namespace CoreExample
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;

            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: CoreExample <port>");
                return 2;
            }

            try
            {
                var endPoint = new IPDeviceEndPoint(IPAddress.Loopback);
                endPoint.Port = port;
                Console.WriteLine("End point: " + endPoint);

                var device = new VirtualDevice(endPoint);

                // The library writes its trace entries through WriteEntry; creating the
                // connection writes one.
                PlcTrace.WriteEntry = (level, message) => Console.WriteLine("Trace (" + level + "): " + message);
                PlcTrace.Level = PlcTraceLevel.All;
                PlcTrace.IsEnabled = true;

                using (PlcDeviceConnection connection = device.CreateConnection(false))
                {
                    connection.StateChanged += (sender, e) => Console.WriteLine("State: " + e.NewState);
                    connection.Open();
                    connection.Connect();
                    connection.Close();
                    Console.WriteLine("Status: " + connection.Status);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
