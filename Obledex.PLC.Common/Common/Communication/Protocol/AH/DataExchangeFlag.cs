namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// Flag word of an AH5x0 data exchange entry.
    /// </summary>
    public enum DataExchangeFlag
    {
        Enable = 1
    }
}
