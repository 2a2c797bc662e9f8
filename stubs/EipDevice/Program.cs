// Stand-in for an EtherNet/IP device: it is no device (see Device.cs). It serves on the address
// given as its first argument, 127.0.0.1 when there is none, until it is ended.
using System;
using System.Net;
using System.Threading;

namespace EipDevice
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            IPAddress address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            new Device(address).Start();
            Console.WriteLine("EtherNet/IP device stand-in on {0}:{1}", address, Device.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
