namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>Scan state of one IO-Link master port.</summary>
    public class ScanStatus
    {
        public ScanDeviceStatus DeviceStatus { get; set; } = ScanDeviceStatus.Scanning;
    }
}
