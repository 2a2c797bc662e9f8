/*
 * Empty serializable base of the protocol-specific node settings types NodeEIP and NodeECAT.
 */
using System;

namespace EIPBuilder
{
    [Serializable]
    public class NodeBase
    {
        public NodeBase()
        {
        }
    }
}
