namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 監控工作 (Monitor) 的結果
    /// </summary>
    public enum JobStatusType
    {
        None,
        PingFailed,
        QIPFailed,
        QIPSuccess
    }
}
