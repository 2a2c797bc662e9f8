// Stand-in for the communication manager (COMMGR), the maker's local service (not rebuilt): starts it.
using System;
using System.Linq;
using System.Threading;

namespace Commgr
{
    internal static class Program
    {
        /// <summary>Commgr.exe PORT [TARGET_IP:PORT=IP:PORT ...]: each route sends a target's requests elsewhere.</summary>
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port) || args.Skip(1).Any(x => !x.Contains("=")))
            {
                Console.Error.WriteLine("usage: Commgr.exe PORT [TARGET_IP:PORT=IP:PORT ...]");
                return 2;
            }
            using (CommgrServer server = new CommgrServer(args.Skip(1).ToDictionary(x => x.Split('=')[0], x => x.Split('=')[1])))
            {
                port = server.Start(port);
                Console.WriteLine($"COMMGR stand-in on 127.0.0.1:{port}. Ctrl+C stops it.");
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
