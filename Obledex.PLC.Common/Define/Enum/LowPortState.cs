namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Link state of a rack's low port (the port that links an extension rack), as a scan reports it.
    /// </summary>
    public enum LowPortState
    {
        None,
        Link,
        NoLink,
        NotExist
    }
}
