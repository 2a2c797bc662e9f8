namespace EIPBuilder.Utility
{
    /// <summary>
    /// 節點使用的通訊協定 (EIP Builder 或 ECAT Builder 模式)
    /// </summary>
    public enum NodeProtocol
    {
        BASE,
        EIP,
        ECAT
    }
}
