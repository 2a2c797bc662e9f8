namespace IPManager
{
    /// <summary>
    /// One BOOTP/DHCP request as clsDHCP received it, and the answer that the handler fills in
    /// dData before it calls SendDHCPMessage.
    /// </summary>
    public class cDHCPStruct
    {
        public struct DHCPData
        {
            public string IPAddr;
            public string MyIP;
            public string SubnetMask;
            public string Router;
            public string PrimaryDNS;
            public string SecondDNS;
            public string DomainName;
            public uint LeaseTime;
        }

        public DHCPData dData;

        /// <summary>
        /// The request packet. The reply copies its hardware type and length, transaction id,
        /// flags, client address, relay address and client hardware address.
        /// </summary>
        public byte[] dPacket;

        public cDHCPStruct(byte[] packet)
        {
            dPacket = packet;
        }
    }
}
