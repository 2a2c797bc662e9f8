namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Error state of a module in a scan.
    /// Only its number is used by the communication parts; named values come with the parts that name them.
    /// </summary>
    public enum ModuleErrorCode
    {
    }
}
