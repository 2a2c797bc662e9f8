/*
 * Declares node operations keyed by nullable or plain Guids: name and product type lookup, master
 * check, adding by device id, copying, removing, counting, listing, and reaching each node's
 * NodeOperator.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.Network.Operator
{
    public interface INetworkOperatorNode {
        string GetNodeName(Guid? nodeId);
        string GetNodeProductType(Guid? nodeId);
        bool IsMasterNode(Guid nodeId);
        Guid? AddNode(int deviceId, Guid loadSaveFileNodeId = new Guid());
        Guid? MultipleAddNode(Guid? nodeId);
        bool RemoveNode(Guid? nodeId);
        int GetAllNodeCount();
        List<Guid> GetAllNodeId();
        NodeOperator GetNodeOperator(Guid nodeId);
        bool HasNodes();
    }
}
