namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>What an IO-Link master port's scan found.</summary>
    public enum ScanDeviceStatus
    {
        Exist,
        StatusOk = Exist,
        NotExist,
        StatusNotFound = NotExist,
        Scanning
    }
}
