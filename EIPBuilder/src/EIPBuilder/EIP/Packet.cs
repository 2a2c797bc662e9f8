/*
 * Plain value type holding one packet's driver name, time, endpoint addresses and raw bytes.
 */
using System;

namespace EIPBuilder.EIP
{
    public struct Packet
    {
        public string DriverName;
        public DateTime Time;
        public string SourceIP;
        public string DestinationIP;
        public byte[] Data;
    }

}
