// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): a slave's Ethernet over EtherCAT settings.
using System.Net;

namespace EcEniEngine
{
    public class EcEniSlaveEoe
    {
        public class EoeSettings
        {
            public bool VirtualSwitchPortEnabled { get; set; }
            public bool UserdefinedMacAddress { get; set; }
            public byte[] MacAddress { get; set; } = new byte[6];
            public bool TimeStampSupported { get; set; }
            public bool IpAddressAssigned { get; set; }
            public bool EoESetIpRequest { get; set; }
            public IPAddress IpAddress { get; set; }
            public IPAddress SubnetMask { get; set; }
            public IPAddress DefaultGateway { get; set; }
            public IPAddress DnsServerIpAddress { get; set; }
            public string DnsName { get; set; }

            internal EoeSettings Clone()
            {
                var copy = (EoeSettings)MemberwiseClone();
                copy.MacAddress = (byte[])MacAddress.Clone();
                return copy;
            }
        }

        /// <summary>
        /// The settings to edit; they take effect through Write.
        /// </summary>
        public EoeSettings Settings { get; private set; } = new EoeSettings();

        /// <summary>
        /// The settings written; null while none are.
        /// </summary>
        internal EoeSettings WrittenSettings { get; private set; }

        public void Write(EoeSettings settings)
        {
            WrittenSettings = settings.Clone();
        }
    }
}
