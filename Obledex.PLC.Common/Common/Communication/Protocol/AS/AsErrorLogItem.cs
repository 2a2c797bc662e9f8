namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// One error log record; no time when none was stored.
    /// </summary>
    public class AsErrorLogItem
    {
        public ushort ErrorCode { get; set; }

        public byte BID { get; set; }

        public byte SID { get; set; }

        public ushort ModuleID { get; set; }

        public System.DateTime? DateTime { get; set; }
    }
}
