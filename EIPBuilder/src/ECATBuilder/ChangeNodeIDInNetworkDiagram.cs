using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace ECATBuilder
{
    /// <summary>
    /// Shows a changed node id in the network diagram: an EtherCAT slave's station is labelled with
    /// its node id (the CPU module name), and renaming the module makes the diagram redraw it.
    /// </summary>
    public class ChangeNodeIDInNetworkDiagram
    {
        public ChangeNodeIDInNetworkDiagram(ChangeNodeID changeNodeID)
        {
            changeNodeID.NodeIDChanged += new ChangeNodeID.NodeIDChangedHandler(NodeIDChanged);
        }

        private void NodeIDChanged(string newNodeId, string stationId)
        {
            BaseOperator op = ProjectInfo.GetOperator();
            foreach (int nodeId in op.GetAllNodeId())
            {
                NodeInfo nodeInfo = op.GetNode(nodeId);
                if (nodeInfo.CpuModule.CreateTime == stationId)
                {
                    op.SetModuleName(nodeId, nodeInfo.CpuModule, newNodeId);
                    return;
                }
            }
        }
    }
}
