namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>How the device answered an ISDU request.</summary>
    public enum IsduCommunicateStatus
    {
        Sucess,
        Error
    }
}
