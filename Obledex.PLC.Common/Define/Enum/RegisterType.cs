namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Register type of a legacy data exchange row (the address type code of the HWCONFIG files).
    /// </summary>
    public enum RegisterType
    {
        X = 0,
        W,
        Word = W,
        Constant,
        Y,
        M,
        AH500_EC_Ex = 18
    }
}
