namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// One error log record; no time when the module stored none.
    /// </summary>
    public class AhErrorLogItem
    {
        public ushort ErrorCode { get; set; }

        public System.DateTime? DateTime { get; set; }
    }
}
