namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// A power supply of a rack.
    /// </summary>
    public class AhSeriesPowerInfo
    {
        public ushort PowerId { get; set; }

        public ushort Status { get; set; }
    }
}
