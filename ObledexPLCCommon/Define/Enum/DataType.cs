namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// PLC register (device) type, from the DDF register keyword; the name is the address prefix. Bit and word spellings of the same register are aliases.
    /// </summary>
    public enum DataType
    {
        Invalid,
        None = Invalid,
        NONE = Invalid,
        NULL = Invalid,
        NO_USED = Invalid,
        UNDEFINED = Invalid,
        unknown = Invalid,
        未指定 = Invalid,
        X,
        Bit = X,
        I = X,
        TYPE_X = X,
        xDx = X,
        InputBit = X,
        readWriteBool = X,
        Y,
        Coil = Y,
        Bool = Y,
        Q = Y,
        TYPE_Y = Y,
        yDy = Y,
        OutputBit = Y,
        readOnlyBool = Y,
        M,
        D,
        Word = D,
        W = D,
        ST = D,
        TYPE_D = D,
        DM = D,
        DWORD = D,
        DWord = D,
        UINT = D,
        O = D,
        readWriteWord = D,
        R,
        INXX,
        指定元件
    }
}
