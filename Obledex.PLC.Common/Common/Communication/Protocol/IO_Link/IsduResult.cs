namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>The answer to an ISDU request; no answer yet while IsduAnswer is null.</summary>
    public class IsduResult
    {
        public IsduCommunicateStatus? IsduAnswer { get; set; }

        public byte[] Data { get; set; } = new byte[0];
    }
}
