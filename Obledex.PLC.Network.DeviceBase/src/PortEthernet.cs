/*
 * Ethernet port holding its IP settings as uint values, with helpers that convert the address and
 * mask to and from strings; the file also declares an IO-Link port type.
 */
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using System;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class PortEthernet : PhysicalPortBase
    {
        #region Constructor

        public PortEthernet(PortConnectionType frontType = PortConnectionType.SinglePort) : base(frontType)
        {
            // Random.Next(10, 200) gives an offset from 10 to 199. It is added to the base
            // constant so that new ports tend to get differing default addresses. For example, an
            // offset of 10 makes the address 3232235531.
            long hash = new Random().Next(10, 200);

            InterfaceType = InterfaceType.Ethernet;

            // IpMode starts at 1, and HostName starts empty rather than null.
            IpMode = 1;
            IpAddress = 3232235521 + (uint)hash;
            SubnetMask = 4294967040;
            GatewayAddress = 3232235777;
            HostName = string.Empty;
        }

        #endregion Constructor

        #region Property

        public uint IpMode { get; set; }

        public uint IpAddress { get; set; }

        public uint SubnetMask { get; set; }

        public uint GatewayAddress { get; set; }

        public string HostName { get; set; }

        #endregion Property

        #region Method

        public string GetStringIpAddress()
        {
            return IpAddress.ToIpAddressString();
        }

        public string GetStringMask()
        {
            return SubnetMask.ToIpAddressString();
        }

        public void SetStringIpAddress(string ip)
        {
            IpAddress = ip.IpAddressStringToUint();
        }

        public void SetStringMask(string mask)
        {
            SubnetMask = mask.IpAddressStringToUint();
        }

        #endregion Method
    }

    internal class PortIOLink : PhysicalPortBase
    {
        #region Constructor

        public PortIOLink() : base(PortConnectionType.SinglePort)
        {
            // Only fixes InterfaceType to IOLink; Id stays -1 until assigned.
            InterfaceType = InterfaceType.IOLink;
        }

        #endregion Constructor
    }
}
