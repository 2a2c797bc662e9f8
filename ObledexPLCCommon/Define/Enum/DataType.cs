namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// PLC register (device) type, from the DDF register keyword; the name is the address prefix. Bit and word spellings of the same register are aliases.
    /// </summary>
    public enum DataType
    {
        Invalid,
        None = Invalid,
        X,
        Bit = X,
        I = X,
        Y,
        Coil = Y,
        Bool = Y,
        Q = Y,
        M,
        D,
        Word = D,
        W = D,
        ST = D,
        R,
        INXX
    }
}
