namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// Public base of the nodes of a network, so that public types can refer to a node without its
    /// internal members.
    /// </summary>
    public abstract class NodeInfoShell
    {
    }
}
