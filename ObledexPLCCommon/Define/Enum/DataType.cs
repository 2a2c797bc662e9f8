namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// PLC register (device) type, from the DDF register keyword; the name is the address prefix. Bit and word spellings of the same register are aliases; the display name of each register is its prefix.
    /// </summary>
    public enum DataType
    {
        Invalid,
        None = Invalid,
        [System.ComponentModel.DataAnnotations.Display(Name = "X")]
        X,
        Bit = X,
        I = X,
        [System.ComponentModel.DataAnnotations.Display(Name = "Y")]
        Y,
        Coil = Y,
        Bool = Y,
        Q = Y,
        [System.ComponentModel.DataAnnotations.Display(Name = "M")]
        M,
        [System.ComponentModel.DataAnnotations.Display(Name = "D")]
        D,
        Word = D,
        W = D,
        ST = D,
        R,
        INXX
    }
}
