namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Yes/no flag as the DDF writes it.
    /// </summary>
    public enum _YesOrNo
    {
        NO,
        YES
    }
}
