namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// The tags, groups and comments that the CPU stores for the project, as raw bytes.
    /// </summary>
    public class TagRawData
    {
        public byte[] TotalTagRawData { get; set; } = new byte[0];

        public bool IsAllTagEmpty { get; set; } = true;
    }
}
