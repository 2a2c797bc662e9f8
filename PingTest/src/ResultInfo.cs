/*
 * Carries one host's result: its address as text and as an unsigned integer, name, MAC, success
 * flag and sort number.
 */
namespace PingTest
{
    public class ResultInfo
    {
        public string IPAddress { get; set; }

        public string HostName { get; set; }

        public string MACAddress { get; set; }

        public bool Succeeed { get; set; }

        public int sortNum { get; set; }

        public uint uintIPAddress { get; set; }
    }
}
