namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// Link state of a CPU network port.
    /// </summary>
    public class AhLowPortStatus
    {
        public bool IsLinkOn { get; set; }

        public bool IsUsing { get; set; }
    }
}
