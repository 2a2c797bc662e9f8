namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// CIP 連線參數中的連線種類 (bit 13-14)
    /// </summary>
    public enum PrmDefinition : ushort
    {
        kCrCnxnTypeMulticast = 0x2000,
        kCrCnxnTypePointToPoint = 0x4000
    }
}
