using System;
using System.Net;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// IP address helpers.
    /// </summary>
    public static class IPAddressExtension
    {
        /// <summary>
        /// The IPv4 address as the number that new IPAddress(long) takes back: the address bytes
        /// in their order, read as a little-endian number.
        /// </summary>
        public static uint ToUint(this IPAddress address)
        {
            return BitConverter.ToUInt32(address.GetAddressBytes(), 0);
        }
    }
}
