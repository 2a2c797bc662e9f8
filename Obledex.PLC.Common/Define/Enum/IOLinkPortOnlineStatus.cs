namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// State of an IO-Link port as the master reports it, or as the project shows it offline.
    /// </summary>
    public enum IOLinkPortOnlineStatus
    {
        NONE = 0,
        OK,
        WARN,
        ERROR,
        Offline,
        DisConnect
    }
}
