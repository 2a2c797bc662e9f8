/*
 * Marks a connection on the network diagram as failing, either for a duplicate IP or for a failed
 * data exchange.
 */
namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 網路圖上連線的錯誤標示
    /// </summary>
    public enum ConnectionStatus
    {
        IPDup,
        DataEXFailed
    }
}
