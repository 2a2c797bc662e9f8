/*
 * Builds a veth pair with the ip tool, so the program under test and a simulated device talk over
 * a real link on one machine, one end here and the other in a named network namespace. The
 * constructor clears leftovers, creates and addresses both ends, then waits for the local end to
 * come up. Dispose deletes both without failing when they are absent. Every command goes through
 * Ip.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace IPManager.Tests
{
    /// <summary>
    /// An Ethernet link that stays on this machine: adapter ipm0 (198.51.100.1/24) here, its
    /// other end ipm1 (198.51.100.2/24) in the network namespace ipmtest, where the test's
    /// DHCP client stands for the devices. Needs root and iproute2.
    /// </summary>
    public sealed class TestLink : IDisposable
    {
        public const string Adapter = "ipm0";
        public const string Namespace = "ipmtest";
        public const string Broadcast = "198.51.100.255";

        public TestLink()
        {
            // Removes a link or namespace left from an earlier run, since "add" fails when they
            // already exist.
            Dispose();
            Ip("netns add " + Namespace);
            Ip("link add " + Adapter + " type veth peer name ipm1 netns " + Namespace);
            Ip("addr add 198.51.100.1/24 dev " + Adapter);
            Ip("link set " + Adapter + " up");
            Ip("-n " + Namespace + " addr add 198.51.100.2/24 dev ipm1");
            Ip("-n " + Namespace + " link set ipm1 up");
            // Waits up to five seconds, pumping form messages, until the kernel reports the local
            // end up.
            FormDriver.Pump(() => File.ReadAllText("/sys/class/net/" + Adapter + "/operstate").Trim() == "up", 5000);
        }

        /// <summary>A device takes the address it was given: it answers ping there.</summary>
        public void AddDeviceAddress(string ip)
        {
            Ip("-n " + Namespace + " addr add " + ip + "/24 dev ipm1");
        }

        /// <summary>A socket on the client port 68 inside the namespace, made on a thread that enters it.</summary>
        public UdpClient Client()
        {
            UdpClient client = null;
            Exception error = null;
            // setns switches only the calling thread, so a throwaway thread enters the namespace;
            // the socket it creates stays bound there after the thread ends.
            Thread thread = new Thread(() =>
            {
                try
                {
                    using (FileStream ns = new FileStream("/var/run/netns/" + Namespace, FileMode.Open, FileAccess.Read))
                    {
                        if (setns(ns.SafeFileHandle.DangerousGetHandle().ToInt32(), 0x40000000) != 0)
                        {
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                    }
                    // Port 68 is the DHCP client port; broadcast is enabled because Dhcp.Send
                    // addresses the link's broadcast address.
                    client = new UdpClient(new IPEndPoint(IPAddress.Any, 68)) { EnableBroadcast = true };
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.Start();
            // After Join, client and error are safe to read, and a failure on the thread is
            // rethrown here.
            thread.Join();
            if (error != null)
            {
                throw error;
            }
            return client;
        }

        public void Dispose()
        {
            Ip("link del " + Adapter, false);
            Ip("netns del " + Namespace, false);
        }

        private static void Ip(string arguments, bool check = true)
        {
            ProcessStartInfo start = new ProcessStartInfo("ip", arguments) { UseShellExecute = false, RedirectStandardError = true };
            using (Process ip = Process.Start(start))
            {
                // Reading stderr to the end before WaitForExit keeps the child from blocking on a
                // full pipe.
                string error = ip.StandardError.ReadToEnd();
                ip.WaitForExit();
                if (check && ip.ExitCode != 0)
                {
                    throw new InvalidOperationException("ip " + arguments + " (the tests need root): " + error);
                }
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int setns(int fd, int nstype);
    }
}
