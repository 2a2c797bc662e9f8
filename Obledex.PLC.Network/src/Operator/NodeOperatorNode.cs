/*
 * Gives read access to one node's identity, type and master flag, and a way to clear it, each
 * taken directly from the wrapped NodeInfoBase.
 */
using Obledex.PLC.Network.Structure;
using System;

namespace Obledex.PLC.Network.Operator
{
    public class NodeOperatorNode
    {
        private readonly NodeInfoBase _nodeInfo;

        internal NodeOperatorNode(NodeInfoBase nodeInfo)
        {
            _nodeInfo = nodeInfo;
        }

        public INodeInfoNotify NodeInfoNotify => _nodeInfo;

        public Guid NodeId => _nodeInfo.Id;

        public string NodeName => string.IsNullOrWhiteSpace(_nodeInfo.Name) ? string.Empty : _nodeInfo.Name;

        /// <summary>
        /// The blank check looks at Name, not Type, so a node with a blank name reports an empty
        /// product type even when Type is set.
        /// </summary>
        public string NodeProductType => string.IsNullOrWhiteSpace(_nodeInfo.Name) ? string.Empty : _nodeInfo.Type;

        public bool IsMasterNode()
        {
            return _nodeInfo.IsMaster;
        }

        public INodeInfo GetNodeInfo()
        {
            return _nodeInfo;
        }

        public void ClearNode()
        {
            _nodeInfo.ClearAll();
        }
    }
}
