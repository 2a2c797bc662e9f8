namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// PLC register (device) type, from the DDF register keyword; the display name is the address prefix.
    /// </summary>
    public enum DataType
    {
        Invalid,
        X,
        Y,
        M,
        D
    }
}
