namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// PLC register (device) type, from the DDF register keyword; the name is the address prefix. The
    /// numbers are the PLC's device type codes (X 0, Y 1, D 5; 0xFFFF none), as its I/O table and the
    /// EtherNet/IP RTU files keep them. Bit and word spellings of the same register are aliases; the display name of each register is its prefix.
    /// </summary>
    public enum DataType
    {
        Invalid = 0xFFFF,
        None = Invalid,
        NONE = Invalid,
        NULL = Invalid,
        NO_USED = Invalid,
        UNDEFINED = Invalid,
        unknown = Invalid,
        未指定 = Invalid,
        [System.ComponentModel.DataAnnotations.Display(Name = "X")]
        X = 0,
        Bit = X,
        I = X,
        TYPE_X = X,
        xDx = X,
        InputBit = X,
        readWriteBool = X,
        [System.ComponentModel.DataAnnotations.Display(Name = "Y")]
        Y = 1,
        Coil = Y,
        Bool = Y,
        Q = Y,
        TYPE_Y = Y,
        yDy = Y,
        OutputBit = Y,
        readOnlyBool = Y,
        [System.ComponentModel.DataAnnotations.Display(Name = "M")]
        M = 2,
        [System.ComponentModel.DataAnnotations.Display(Name = "D")]
        D = 5,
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
        R = 6,
        INXX,
        指定元件
    }
}
