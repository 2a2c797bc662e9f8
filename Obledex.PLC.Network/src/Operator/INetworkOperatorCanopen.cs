namespace Obledex.PLC.Network.Operator
{
    /// <summary>
    /// CANopen-specific operations of a network; none yet.
    /// </summary>
    public interface INetworkOperatorCanopen
    {
    }
}
