namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of device on an IO-Link port.
    /// </summary>
    public enum IoLinkPortType
    {
        PortA = 0,
        IoLinkDevice,
        IOLINK
    }
}
