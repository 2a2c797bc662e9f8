// Stand-in for a PLC (a device, not rebuilt): starts the Modbus TCP server.
using System;
using System.IO;
using System.Threading;

namespace PlcSimulator
{
    /// <summary>
    /// Reads the port and an optional configuration path, starts the loopback server and blocks
    /// until Ctrl+C; a missing or non-numeric port returns 2.
    /// </summary>
    internal static class Program
    {
        /// <summary>PlcSimulator.exe PORT [CONFIG.json]; the configuration defaults to plc.json beside the program.</summary>
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: PlcSimulator.exe PORT [CONFIG.json]");
                return 2;
            }
            string config = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plc.json");
            using (PlcServer server = PlcServer.Load(config))
            {
                port = server.Start(port);
                Console.WriteLine($"PLC stand-in on 127.0.0.1:{port}: AS CPU at slave id {server.AS?.SlaveId}, AH CPU at slave id {server.AH?.SlaveId}, AH RTU at slave id {server.Rtu?.SlaveId}. Ctrl+C stops it.");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
