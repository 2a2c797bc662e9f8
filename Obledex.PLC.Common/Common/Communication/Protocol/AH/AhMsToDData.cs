namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// A module parameter (MS number) mapped onto Size D registers from DNumber on.
    /// </summary>
    public class AhMsToDData
    {
        public uint MsNumber { get; set; }

        public uint DNumber { get; set; }

        public ushort Size { get; set; }
    }
}
