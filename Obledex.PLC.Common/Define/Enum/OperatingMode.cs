namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Operating mode of an IO-Link master port.
    /// </summary>
    public enum OperatingMode
    {
        None = 0,
        Standard = None,
        DigitalInput,
        DigitalOutput,
        COM3,
        IOLINK_4
    }
}
