// Stand-in for the maker's Delta.Communication.Pinger, written from how the suite calls it: an ICMP
// echo through System.Net.NetworkInformation.Ping.
using System;
using System.Net.NetworkInformation;

namespace Delta.Communication
{
    public class Pinger
    {
        private Ping ping;

        public void Open()
        {
            ping = new Ping();
        }

        /// <summary>The round trip time, or TimeSpan.MaxValue when no reply came within timeout.</summary>
        public TimeSpan Send(string ip, TimeSpan timeout)
        {
            try
            {
                PingReply reply = ping.Send(ip, (int)timeout.TotalMilliseconds);
                return reply.Status == IPStatus.Success ? TimeSpan.FromMilliseconds(reply.RoundtripTime) : TimeSpan.MaxValue;
            }
            catch (Exception)
            {
                return TimeSpan.MaxValue;
            }
        }

        public void Close()
        {
            if (ping != null)
            {
                ping.Dispose();
                ping = null;
            }
        }
    }
}
