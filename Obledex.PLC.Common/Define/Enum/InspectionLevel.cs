namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// How strictly an IO-Link master checks the device on a port.
    /// </summary>
    public enum InspectionLevel
    {
        NoCheck = 0,
        CompatibleCheck
    }
}
