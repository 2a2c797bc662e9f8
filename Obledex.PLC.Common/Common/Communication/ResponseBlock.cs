namespace Obledex.PLC.Common.Communication
{
    /// <summary>
    /// Fields of the last response that a packet factory unpacked. Each function fills the fields
    /// it carries and leaves the rest in Data; an exception answer fills FuncCode and ExceptCode.
    /// </summary>
    public class ResponseBlock
    {
        /// <summary>Function code, with 0x8000 set (0xC2xx) in an exception answer.</summary>
        public ushort FuncCode { get; set; }

        public ushort ExceptCode { get; set; }

        /// <summary>What follows the function's fields.</summary>
        public byte[] Data { get; set; } = new byte[0];

        public ushort WordCount { get; set; }

        public ushort Status { get; set; }

        public ushort AccessCode { get; set; }

        public ushort AutoDetectStatus { get; set; }

        public ushort CheckStatus { get; set; }

        public ushort RestoreQuantity { get; set; }

        public ushort RackCount { get; set; }

        public ushort RackLinkStatus { get; set; }

        public ushort PortStateCount { get; set; }

        public ushort RackNo { get; set; }

        public ushort RackId { get; set; }

        public ushort PowerId { get; set; }

        public ushort PowerModuleID { get; set; }

        public byte MpuModuleAmount { get; set; }

        public ushort BID { get; set; }

        public ushort SID { get; set; }

        public ushort IOTableChecksum { get; set; }

        public uint IOTableCode { get; set; }

        public ushort IOConfigChecksum { get; set; }

        public ushort IOConfigQuantity { get; set; }

        public ushort IOMStoDChecksum { get; set; }

        public ushort IOMStoDQuantity { get; set; }

        public ushort MsToDAmount { get; set; }

        public ushort ConfigDataLength { get; set; }

        public ushort ConfigDataChecksum { get; set; }

        public ushort ConfigurationWay { get; set; }

        public ushort NoOfRecords { get; set; }

        /// <summary>Model code of the second protocol's 0x67 answer.</summary>
        public ushort ModelCode { get; set; }
    }
}
