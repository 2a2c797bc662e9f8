namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// MS/NS 燈號代表的狀態 (與 LedStatus 的碼相同)
    /// </summary>
    public enum NetworkStatus
    {
        Operational = LedStatus.GREEN,
        Failure = LedStatus.RED
    }
}
