namespace Obledex.PLC.Network.Operator
{
    /// <summary>
    /// IO-Link-specific operations of a network; none yet.
    /// </summary>
    public interface INetworkOperatorIolink
    {
    }
}
