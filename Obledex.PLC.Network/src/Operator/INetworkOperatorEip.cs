namespace Obledex.PLC.Network.Operator
{
    /// <summary>
    /// EtherNet/IP-specific operations of a network; none yet.
    /// </summary>
    public interface INetworkOperatorEip
    {
    }
}
