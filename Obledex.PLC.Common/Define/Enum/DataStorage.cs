namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Data storage setting of an IO-Link port.
    /// </summary>
    public enum DataStorage
    {
        Disable = 0,
        DISABLE = Disable
    }
}
