namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Place of a function card slot in its box: four rows, left and right.
    /// </summary>
    public enum FunctionCardPosition
    {
        FirstRowLeft,
        FirstRowRight,
        SecondRowLeft,
        SecondRowRight,
        ThirdRowLeft,
        ThirdRowRight,
        FourthRowLeft,
        FourthRowRight
    }
}
