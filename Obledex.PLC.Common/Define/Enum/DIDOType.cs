namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Digital input/output choice of an IO-Link port.
    /// </summary>
    public enum DIDOType
    {
        NoSelect = 0,
        NO_SPECIFIC = NoSelect,
        DI
    }
}
