namespace Obledex.PLC.Network.Operator
{
    /// <summary>
    /// EtherCAT-specific operations of a network; none yet.
    /// </summary>
    public interface INetworkOperatorEcat
    {
    }
}
