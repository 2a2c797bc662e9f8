namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Start and length of the process data of one IO-Link port.
    /// </summary>
    public class PortAddress
    {
        public ushort StartValue { get; set; }

        public ushort Length { get; set; }
    }
}
