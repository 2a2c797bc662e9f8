namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Unit of a data exchange item, from the DDF DataUnit keyword.
    /// </summary>
    public enum DataUnit
    {
        Bit_1,
        Bit = Bit_1,
        Bit_16,
        Bit_32
    }
}
