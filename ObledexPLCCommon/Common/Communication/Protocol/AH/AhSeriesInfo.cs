namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// Hardware configuration data of an AH series PLC, as scanned, uploaded or downloaded.
    /// The description-file parts only name the type; its members come with the communication parts.
    /// </summary>
    public class AhSeriesInfo
    {
    }
}
