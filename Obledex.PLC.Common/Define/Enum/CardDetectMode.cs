namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// How a CPU detects the function card in a slot (value of the card detect mode parameter).
    /// </summary>
    public enum CardDetectMode
    {
        Partition = 0,
        Unused,
        AS_B_Series_Only_Detect_AcceptedFunCards
    }
}
