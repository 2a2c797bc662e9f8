namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// Hardware configuration data of an AS series PLC, as scanned, uploaded or downloaded.
    /// The description-file parts only name the type; its members come with the communication parts.
    /// </summary>
    public class AsSeriesInfo
    {
    }
}
