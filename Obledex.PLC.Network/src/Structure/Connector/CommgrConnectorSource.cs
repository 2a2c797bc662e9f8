using System;

namespace Obledex.PLC.Network.Structure.Connector
{
    /// <summary>
    /// Connection through a driver of the communication manager (COMMGR): the driver's settings as the
    /// project .ini keeps them. The connector that this source makes sends each request through the
    /// communication manager to the driver's target address.
    /// </summary>
    public sealed class CommgrConnectorSource : ConnectorSource
    {
        public sealed class IpAddressInfo
        {
            public string IpAddress { get; set; } = string.Empty;

            public int Port { get; set; } = 502;
        }

        public override ConnectorType Type => ConnectorType.COMMGR;

        public override bool IsSimulator => false;

        public int DriverId { get; set; }

        public string DriverName { get; set; } = string.Empty;

        public int ComNumber { get; set; }

        public int ConInterface { get; set; }

        public int IsNnu { get; set; }

        public string FirstStation { get; set; } = "0";

        public string EthCardName { get; set; } = string.Empty;

        public string EthCardMacAddress { get; set; } = string.Empty;

        public IpAddressInfo TargetIpAddressInfo { get; set; } = new IpAddressInfo();

        /// <summary>
        /// The first driver, station 0, no target address.
        /// </summary>
        public void SetSourceToDefault()
        {
            DriverId = 0;
            DriverName = "Driver0";
            ComNumber = 0;
            ConInterface = 0;
            IsNnu = 0;
            FirstStation = "0";
            EthCardName = string.Empty;
            EthCardMacAddress = string.Empty;
            TargetIpAddressInfo = new IpAddressInfo();
            SlaveID = 0;
            Description = "COMMGR: " + DriverName;
        }

        public override (bool valid, string message) IsSettingValid()
        {
            if (!System.Net.IPAddress.TryParse(TargetIpAddressInfo.IpAddress, out var address)
                || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return (false, "The driver has no target IP address");
            }

            return (true, string.Empty);
        }

        public override Common.Communication.Connector.IConnector GenerateConnector() =>
            new Common.Communication.Connector.COMMGR(DriverId, Common.Utility.Extension.IPAddressExtension.ToUint(System.Net.IPAddress.Parse(TargetIpAddressInfo.IpAddress)), TargetIpAddressInfo.Port, 3000);
    }
}
