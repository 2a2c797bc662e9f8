namespace Obledex.PLC.Common.Logger
{
    /// <summary>
    /// Severity of a log line. The parts spell some levels differently; the aliases share one value.
    /// </summary>
    public enum Level
    {
        Debug,
        Verbose = Debug,
        MESSAGE,
        Info = MESSAGE,
        Warn,
        Warning = Warn,
        WARN = Warn,
        Error,
        ERROR = Error,
        Err = Error,
        Fatal
    }
}
