namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// IO-Link role of a device description (master or device).
    /// </summary>
    public enum IOLinkType
    {
        MASTER = 0,
        DEVICE
    }
}
