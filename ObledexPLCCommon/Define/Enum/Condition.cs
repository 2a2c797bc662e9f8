namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Test of an AssocPar rule on its source value; the DDF names it in the Condition attribute.
    /// </summary>
    public enum Condition
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        InRange,
        OutRange
    }
}
