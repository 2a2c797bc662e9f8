namespace Obledex.PLC.Common.Communication
{
    /// <summary>
    /// The request that a packet factory's last Set...FuncParams call prepared.
    /// </summary>
    public class RequestBlock
    {
        public int SlaveId { get; set; }

        public ushort FuncCode { get; set; }

        /// <summary>Words that the request reads or writes; 0 when it names none.</summary>
        public ushort WordCount { get; set; }

        /// <summary>The request's parameter fields as sent, big-endian.</summary>
        public byte[] Parameters { get; set; } = new byte[0];
    }
}
