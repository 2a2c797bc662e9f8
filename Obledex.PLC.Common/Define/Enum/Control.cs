namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// What an AssocPar rule does to its destination parameter; the DDF names it in the Control attribute.
    /// </summary>
    public enum Control
    {
        AssocShow,
        AssocHide,
        AssocReadOnly,
        AssocWritable,
        AssocRating
    }
}
