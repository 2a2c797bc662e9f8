namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Error state of a module in a scan.
    /// </summary>
    public enum ModuleErrorCode
    {
        Run = 0,
        Alarm = 1,
        Error = 2
    }
}
