namespace EIPBuilder
{
    /// <summary>
    /// Result of one monitor run of a data exchange table.
    /// </summary>
    public enum FailureCategory : ushort
    {
        NO_ERROR = 0,
        EXCEPTION,
        NO_ACK,
        OFFLINE,
        DIFFERENT,
        STOP,
        OUT_OF_SYNC
    }
}
