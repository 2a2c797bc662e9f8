namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Test of an AssocPar rule on its source value; the DDF names it in the Condition attribute.
    /// </summary>
    public enum Condition
    {
        Equal,
        EQ = Equal,
        NotEqual,
        NE = NotEqual,
        GreaterThan,
        GT = GreaterThan,
        GreaterThanOrEqual,
        GE = GreaterThanOrEqual,
        LessThan,
        LT = LessThan,
        LessThanOrEqual,
        LE = LessThanOrEqual,
        InRange,
        Etween = InRange,
        OutRange,
        NotBetween = OutRange
    }
}
