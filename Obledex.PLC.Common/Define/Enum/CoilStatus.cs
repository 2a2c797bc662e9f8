namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// State of a forced coil, as the PLC reports it.
    /// Only its number is used by the communication parts; named values come with the parts that name them.
    /// </summary>
    public enum CoilStatus
    {
    }
}
